/*
 * Keeps one shared instance that chooses which pen or board backend serves the current class, and
 * passes answer-round and server-connection calls to it through IHandWriteBoardUnifiedInterface.
 * StartHandWriteBoardTool has to run first. It reads the classroom flags and the pen type, creates
 * the RobotPenTool, PenDoPenTool or ZZXYAnswer backend on first use, attaches that backend's
 * student-info event to the management window and makes it the active interface. With no class, it
 * installs an empty implementation instead. The later calls pass through only when at least one
 * real backend has been created, and they log exceptions rather than throwing them.
 */
using Amib.Threading;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.ServerInterface;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using static RalvaRia.SyreMex.Tool.NetTools.HandWeiteBoardUnifiedInterface;

namespace RalvaRia.SyreMex.Tool.NetTools
{
    /// <summary>
    /// 手写板工具类
    /// </summary>
    public class HandWriteBoardTool
    {
        /// <summary>
        /// Shared instance used by callers; StartHandWriteBoardTool also reaches the newly created
        /// backends through this field when it attaches their events.
        /// </summary>
        public static HandWriteBoardTool m_HandWriteBoardTool = new HandWriteBoardTool();
        /// <summary>
        /// Active backend that every passed-on call goes to; it stays null until
        /// StartHandWriteBoardTool has run, and it is replaced whenever that method picks a
        /// different backend or the empty class.
        /// </summary>
        public IHandWriteBoardUnifiedInterface m_handWriteBoardUnifiedInterface = null;
        public PaperPenAnswerTypeEnum m_paperPenAnswerTypeEnum;
        /// <summary>
        /// Cached backends, each created at most once; the passing-on methods test whether these
        /// are non-null, not whether the active interface is set.
        /// </summary>
        public RobotPenTool m_robotPenTool = null;
        public PenDoPenTool m_PenDoPenTool = null;
        public ZZXYAnswer m_ZZXYAnswer = null;
        /// <summary>
        /// Set while a swipe (card) answer round is under way; the teaching window clears it once
        /// a quiz starts.
        /// </summary>
        public bool IsSwipeClick = false;
        /// <summary>
        /// Reused placeholder installed when there is no class, so the active interface can be set
        /// without a real board.
        /// </summary>
        public IHandWriteBoardUnifiedInterfaceEmptyClass m_ihandWriteBoardUnifiedInterfaceEmptyClass=null;
        /// <summary>
        /// 为了方便调用此处与IHandWriteBoardUnifiedInterface统一使用
        /// </summary>
        public List<StudentData> m_BoardCollection
        {
            get
            {
                // Reads the active backend's list, so it throws a NullReferenceException if
                // StartHandWriteBoardTool has not set a backend yet.
                return m_handWriteBoardUnifiedInterface.m_BoardCollection;
            }
            set
            {
                m_handWriteBoardUnifiedInterface.m_BoardCollection = value;
            }

        }
        /// <summary>
        /// 开启手写板工具
        /// </summary>
        /// <param name="ishaveclass"></param>
        public void StartHandWriteBoardTool(bool ishaveclass)
        {
            try
            {
                if (ishaveclass)
                {
                    // Both pen branches require the robot-pen classroom flag and differ only in
                    // pen type; the cloud-classroom branch is tried only when neither pen branch
                    // matched.
                    if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom && StaticVariableEnum.m_PenType == Enumeration.PenType.RobotPen)
                    {
                        // Reusing the cached backend keeps its event subscription single; only the
                        // active pointer is switched back to it.
                        if (m_robotPenTool != null)
                        {
                            if (m_handWriteBoardUnifiedInterface != m_robotPenTool)
                            {
                                m_handWriteBoardUnifiedInterface = m_robotPenTool;
                            }
                        }
                        else
                        {
                            // First use only: create the backend and subscribe the management
                            // window to its student-info changes, so repeated starts never add a
                            // second handler.
                            m_robotPenTool = new RobotPenTool();
                            m_handWriteBoardUnifiedInterface = m_robotPenTool;
                            HandWriteBoardTool.m_HandWriteBoardTool.m_robotPenTool.EVENT_StudentInfoHandler += ManageWindows.m_staticmanagewindows.RobotPenStuChange;
                        }
                    }
                    else if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom && StaticVariableEnum.m_PenType == Enumeration.PenType.PendoPen)
                    {
                        if (m_PenDoPenTool != null)
                        {
                            if (m_handWriteBoardUnifiedInterface != m_PenDoPenTool)
                            {
                                m_handWriteBoardUnifiedInterface = m_PenDoPenTool;
                            }
                        }
                        else
                        {
                            m_PenDoPenTool = new PenDoPenTool();
                            m_handWriteBoardUnifiedInterface = m_PenDoPenTool;
                            HandWriteBoardTool.m_HandWriteBoardTool.m_PenDoPenTool.EVENT_PenDoStudentInfoHandler += ManageWindows.m_staticmanagewindows.PenDoPenStuChange;
                        }
                    }
                    else if (SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                    {
                        if (m_ZZXYAnswer != null)
                        {
                            if (m_handWriteBoardUnifiedInterface != m_ZZXYAnswer)
                            {
                                m_handWriteBoardUnifiedInterface = m_ZZXYAnswer;
                            }
                        }
                        else
                        {
                            m_ZZXYAnswer = new ZZXYAnswer();
                            m_handWriteBoardUnifiedInterface = m_ZZXYAnswer;
                            HandWriteBoardTool.m_HandWriteBoardTool.m_ZZXYAnswer.EVENT_ZZXYStudentInfoHandler += ManageWindows.m_staticmanagewindows.ZZXYStuChange;
                        }
                    }
                }
                else
                {
                    // Without a class, fall back to the empty implementation; the cached real
                    // backends are kept, so a later start with a class reuses them and their
                    // existing subscriptions.
                    if(m_ihandWriteBoardUnifiedInterfaceEmptyClass == null)
                    {
                        m_ihandWriteBoardUnifiedInterfaceEmptyClass = new IHandWriteBoardUnifiedInterfaceEmptyClass();
                    }
                    m_handWriteBoardUnifiedInterface = m_ihandWriteBoardUnifiedInterfaceEmptyClass;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("HandWriteBoardTool----StartHandWriteBoardTool" + ex.Message, true);             
            }
        }

        /// <summary>
        /// 结束作答
        /// </summary>
        public void EndAnswer()
        {
            try
            {
                // The vote-persons window is hidden even when no backend exists.
                if (ManageWindows.m_staticmanagewindows.m_votepersonswindow != null)
                {
                    ManageWindows.m_staticmanagewindows.m_votepersonswindow.Visibility = Visibility.Hidden;
                }

                // The guard tests the cached backends, not the active one, so once any backend
                // exists the call goes to whatever is active, including the empty class after a
                // start without a class.
                if (m_robotPenTool!=null|| m_PenDoPenTool!=null|| m_ZZXYAnswer!=null)
                {
                    m_handWriteBoardUnifiedInterface.EndAnswer(); 
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("HandWriteBoardTool----EndAnswer" + ex.Message, true); 
            }
        }
        /// <summary>
        /// 开始作答
        /// </summary>
        public void StartAnswer(PaperPenAnswerTypeEnum paperPenAnswerTypeEnum,string Mac="",bool iszujuan=false)
        {
            try
            {
                // When iszujuan is set, the flag is passed on only if a Pendo backend has been
                // created; with only a robot or cloud backend cached, the call leaves it out, so
                // the interface default false applies. In both cases the call goes to the active
                // interface.
                if (iszujuan)
                {
                    if (m_PenDoPenTool != null)
                    {
                        m_handWriteBoardUnifiedInterface.StartAnswerQuestion(paperPenAnswerTypeEnum, Mac, iszujuan);
                    }
                    else if (m_robotPenTool != null || m_ZZXYAnswer != null)
                    {
                        m_handWriteBoardUnifiedInterface.StartAnswerQuestion(paperPenAnswerTypeEnum, Mac);
                    }
                }
                else if (m_robotPenTool != null || m_PenDoPenTool != null || m_ZZXYAnswer != null)
                {
                    m_handWriteBoardUnifiedInterface.StartAnswerQuestion(paperPenAnswerTypeEnum,Mac);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("HandWriteBoardTool----StartAnswer" + ex.Message, true);
            }
        }
        /// <summary>
        /// Starts the subjective round on the board of one picked student (by login name); a student
        /// with no board (no MAC) is skipped.
        /// </summary>
        public void UploadStudentAccounts(string account)
        {
            // Looks the student up by login name in the full student list; Find returns null when
            // no student matches, and the next check handles that.
            StudentInfo stu = SysInfoData.m_staticsysinfodata.m_allstulist.Find(item => item.Login_Name == account);
            if (stu != null && !string.IsNullOrEmpty(stu.Mac))
            {
                // Passing the MAC aims the subjective round at that student's board; StartAnswer's
                // backend guards still apply.
                StartAnswer(PaperPenAnswerTypeEnum.SubjectiveQuestions, stu.Mac);
            }
        }

        /// <summary>
        /// 现在教师端主观题加载页面
        /// </summary>
        public void SubjectiveQuestionsLoadControl()
        {

        }

        /// <summary>
        /// 开启手写板连接服务器
        /// </summary>
        public void StartConnectServer()
        {
            try
            {
                // Same guard as EndAnswer: once any real backend exists, the active interface
                // connects.
                if (m_robotPenTool!=null|| m_PenDoPenTool!=null|| m_ZZXYAnswer!=null)
                {
                    m_handWriteBoardUnifiedInterface.StartConnectServer();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("HandWriteBoardTool----StartConnectServer" + ex.Message, true);
            }
        }
        /// <summary>
        /// 停止手写板连接服务器
        /// </summary>
        public void StopConnectServer()
        {
            try
            {
                // Once any real backend exists, the call goes to the active interface, which may
                // differ from the backend that connected earlier.
                if (m_robotPenTool != null || m_PenDoPenTool != null || m_ZZXYAnswer != null)
                {
                    m_handWriteBoardUnifiedInterface.StopConnectServer();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("HandWriteBoardTool----StopConnectServer" + ex.Message, true);
            }
        }
    }
}
