/*
 * Bridges a DsAnswerManager answer device to the classroom answer windows through the
 * IHandWriteBoardUnifiedInterface contract. StartConnectServer builds the student list from valid
 * MACs, raises an "online" event for each student and loads the MAC list into the manager.
 * StartAnswerQuestion records the question type and send time and opens the gate.
 * AM_AnswerKeyPress then parses each key-press message into a student name, answer and response
 * time and hands it to whichever answer window is visible. EndAnswer closes the gate, and
 * StopConnectServer empties the lists and releases the manager.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.ObteRix;
using ZalviRen.AnswerControls;
using ZalviRen.AnswerControls.AnswerInterface;
using ZalviRen.AnswerControls.Config;
using ZalviRen.AnswerControls.Entities;
using static RalvaRia.SyreMex.Tool.NetTools.HandWeiteBoardUnifiedInterface;

namespace RalvaRia.SyreMex.Tool.NetTools
{
    /// <summary>
    /// Holds one DsAnswerManager per instance, and the static lock objects below are shared by all
    /// instances.
    /// </summary>
    public class ZZXYAnswer : IHandWriteBoardUnifiedInterface
    {
        private DsAnswerManager m_dsAnswerManager;
        /// <summary>
        /// Gate read by AM_AnswerKeyPress; while false, every key press is ignored.
        /// </summary>
        private bool m_isPromiseAnswer;
        public List<StudentData> m_ZZXYCollection = new List<StudentData>();

        /// <summary>
        /// Lock taken when StartConnectServer adds students to m_ZZXYCollection.
        /// </summary>
        public static object ZZXYobj1 = new object();
        /// <summary>
        /// Lock that serialises the parsing and dispatch in AM_AnswerKeyPress.
        /// </summary>
        public static object ZZXYobj2 = new object();
        
        /// <summary>
        /// Answer mode is set to MulToSingel in the constructor, and this same object is passed to
        /// StartAnswer on each question.
        /// </summary>
        private ZZXYJLAnswerConfig m_ZZXYLAnswerConfig=new ZZXYJLAnswerConfig();
        /// <summary>
        /// When non-empty, only the student with this MAC is accepted; it is reset after that
        /// student's first accepted press, and in EndAnswer.
        /// </summary>
        private string m_Mac = "";

        public ZZXYAnswer()
        {
            try
            {
                if (m_dsAnswerManager == null)
                {
                    m_dsAnswerManager = new DsAnswerManager();
                }
                // The handler is attached before InitAnswer, so events raised during
                // initialisation are not missed; failures are only logged, leaving the instance in
                // place.
                m_dsAnswerManager.AnswerKeyPress += AM_AnswerKeyPress;
                m_dsAnswerManager.InitAnswer();
                m_ZZXYLAnswerConfig.AnswerMode = AnswerUtil.JLModeDef.MulToSingel;
            }
            catch (Exception ex)
            {
                InfoLog.write("答题组件初始化失败" + ex.Message, true);
            }
        }

        void AM_AnswerKeyPress(object sender, AnswerKeyEventArgs e)
        {
            try
            {
                if (m_isPromiseAnswer == false)
                {
                    return;
                }
                lock (ZZXYobj2)
                {


                    // Decodes the raw device bytes with the system default code page; only
                    // messages that contain the good-click marker are processed.
                    string msg = Encoding.Default.GetString(e.Msg.DeviceLParam);

                    if (msg.Contains("ThisIsGoodClickStudent"))
                    {
                        // Cuts the text at "SourceIDForGoodClick" and drops a fixed 12-character
                        // prefix, so the remainder starts with the student's MAC followed by
                        // "ClickAnswer".
                        msg = msg.Substring(0, msg.IndexOf("SourceIDForGoodClick")).Remove(0, 12);
                        string StudentMac = msg.Substring(0, msg.IndexOf("ClickAnswer"));
                        if (m_Mac != "")
                        {
                            if (StudentMac != m_Mac)
                            {
                                return;
                            }
                            else
                            {
                                m_Mac = "";//重置
                            }
                        }

                        // Drops a fixed 25 characters and strips "StuAnswer" to leave the raw
                        // answer; the left and right buttons LB and RB are then mapped to A and B.
                        string answer = msg.Remove(0, 25).Replace("StuAnswer", "");
                        if (answer == "LB")
                        {
                            answer = "A";
                        }
                        else if (answer == "RB")
                        {
                            answer = "B";
                        }

                        // Filters by the question type set in StartAnswerQuestion: Judge keeps
                        // only A or B, both selection types drop A and B, and SingleSelection also
                        // drops answers that are not one character long.
                        switch (HandWriteBoardTool.m_HandWriteBoardTool.m_paperPenAnswerTypeEnum)
                        {
                            case PaperPenAnswerTypeEnum.Judge:
                                if (answer != "B" && answer != "A")//过滤答错的班级（答错学生不用回显）
                                {
                                    return;
                                }
                                break;
                            case PaperPenAnswerTypeEnum.SingleSelection:
                                if (answer == "B" || answer == "A" || answer.Length != 1)
                                {
                                    return;
                                }
                                break;
                            case PaperPenAnswerTypeEnum.MultipleSelection:
                                if (answer == "B" || answer == "A")
                                {
                                    return;
                                }
                                break;
                        }

                        List<string> answerlist = new List<string>();
                        answerlist.Add(ManageWindows.m_staticmanagewindows.FindNameByMac(StudentMac));
                        answerlist.Add(answer);
                        // An empty answer is discarded here, after the name lookup has already
                        // run.
                        if (answer == string.Empty)
                        {
                            return;
                        }
                        // Seconds since StartAnswerQuestion stamped the send time, rounded to one
                        // decimal; for example, 12.34 s gives 12.3.
                        double restime =
                            Math.Round((DateTime.Now - SysInfoData.m_staticsysinfodata.m_InterActionSendTime)
                                .TotalSeconds, 1);



                        // Only the first visible window in this order receives the answer:
                        // whole-class, then first-answer, then multi-choice, and multi-choice only
                        // when the class test main window is absent or hidden.
                        if (
                            ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Visibility ==
                            Visibility.Visible)
                        {
                            ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.ReceviedStuQuestionInfo(
                                restime, answerlist);

                        }
                        else if (
                            ManageWindows.m_staticmanagewindows.m_paperPenFirstAnswerWindow.Visibility ==
                            Visibility.Visible)
                        {
                            // Closes the gate so that only the first answer reaches the
                            // first-answer window.
                            m_isPromiseAnswer = false;
                            ManageWindows.m_staticmanagewindows.m_paperPenFirstAnswerWindow.ReceviedPaperPenClassInfo(
                                restime, answerlist);
                        }
                        else if (ManageWindows.m_staticmanagewindows.m_classTestMainWindow == null ||
                                 ManageWindows.m_staticmanagewindows.m_classTestMainWindow.Visibility !=
                                 Visibility.Visible)
                        {
                            if (
                                ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.Visibility ==
                                Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.
                                    ReceviedPaperPenClassInfo(
                                        restime, answerlist);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("课堂答题(纸笔/遥控)接收错误：" + ex.Message, true);
            }
        }

        /// <summary>
        /// Exposes the same list as m_ZZXYCollection, so setting it replaces the list used by the
        /// connect and disconnect methods.
        /// </summary>
        public List<StudentData> m_BoardCollection
        {
            set { this.m_ZZXYCollection = value; }
            get { return this.m_ZZXYCollection; }
        }

        public void StartConnectServer()//连接上视讯后台
        {
            try
            {
                // Initialises the manager again, even though the constructor already did so.
                m_dsAnswerManager.InitAnswer();

                string mac = "";
                foreach (StudentInfo stuinfo in SysInfoData.m_staticsysinfodata.m_allstulist)
                {
                    // Accepts only 10-character alphanumeric MACs; others are skipped without a
                    // log entry.
                    if (stuinfo.Mac != "00-00-00-00-00-00" && stuinfo.Mac.Length == 10 && Regex.IsMatch(stuinfo.Mac, @"^[a-zA-Z0-9]+$"))
                    {
                        lock (ZZXYobj1)
                        {
                            string mac_ = stuinfo.Mac.ToString();
                            // Builds an underscore-terminated list, e.g. "A1B2C3D4E5" and
                            // "F6G7H8I9J0" give "A1B2C3D4E5_F6G7H8I9J0_", which is passed to
                            // LoadWriteList.
                            mac = mac + mac_ + "_";
                            StudentData ResponderStu = new StudentData();
                            ResponderStu.MAC = mac_;
                            ResponderStu.STUDENT_NAME =
                                "";
                            m_ZZXYCollection.Add(ResponderStu);
                        }
                    }
                }
                // Raises "online" for every student in the collection, including any already
                // present before this call, because the list is not cleared here.
                foreach (StudentData stu in m_ZZXYCollection)
                {
                    EVENT_ZZXYStudentInfoHandler?.Invoke(stu, "online");
                }

                if (m_dsAnswerManager != null)
                {
                    m_dsAnswerManager.LoadWriteList(mac);

                }
            }
            catch (Exception ex)
            {
                InfoLog.write("载入纸笔课堂学生链表错误:" + ex.Message, true);
                return;
            }
        }

        public void StopConnectServer() //断开与视讯后台
        {
            try
            {
                // Removes one entry from the collection and one from the global online list on
                // each pass; if the online list empties first, RemoveAt throws, and the catch logs
                // it and skips the stop, clear and release calls.
                while (m_ZZXYCollection.Count > 0)//网络断开后原来的学生列表清空
                {
                    m_ZZXYCollection.RemoveAt(0);
                    SysInfoData.m_staticsysinfodata.m_onlinestulist.RemoveAt(0);
                }
                m_dsAnswerManager.StopAnswer();
                m_dsAnswerManager.ClearAnswer();
                m_dsAnswerManager.ReleaseAnswer();
            }
            catch (Exception ex)
            {
                InfoLog.write("断开答题服务器错误:" + ex.Message, true);
            }
        }

        /// <summary>
        /// An empty mac leaves any earlier single-student filter in place, because only EndAnswer
        /// clears it.
        /// </summary>
        public void StartAnswerQuestion(PaperPenAnswerTypeEnum paperPenAnswerTypeEnum, string mac = "",bool iszujuan=false)//开始答题
        {
            try
            {
                if (mac != "")
                {
                    m_Mac = mac;
                }
                HandWriteBoardTool.m_HandWriteBoardTool.m_paperPenAnswerTypeEnum = paperPenAnswerTypeEnum;
                // The send time and question type are set before the gate opens, so the handler
                // never sees a stale time or type.
                SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                m_isPromiseAnswer = true;
                m_dsAnswerManager.StartAnswer(m_ZZXYLAnswerConfig);

            }
            catch (Exception ex)
            {
                InfoLog.write("开始课堂答题错误：" + ex.Message, true);
            }
        }

        /// <summary>
        /// An empty class that combines JLAnswerConfig with IConfig so it can be passed to
        /// StartAnswer.
        /// </summary>
        public class ZZXYJLAnswerConfig : JLAnswerConfig, IConfig
        {
        }

        public void EndAnswer()
        {
            try
            {
                // The gate and the single-student filter are cleared before StopAnswer, so no
                // press arriving during shutdown is dispatched.
                m_isPromiseAnswer = false;
                m_Mac = "";
                m_dsAnswerManager.StopAnswer();
            }
            catch (Exception ex)
            {
                InfoLog.write("课堂答题结束错误：" + ex.Message, true);
            }
        }

        public delegate void EVENT_StudentInfo(StudentData stu, string stype);

        /// <summary>
        /// Raised with "online" for each student in StartConnectServer.
        /// </summary>
        public event EVENT_StudentInfo EVENT_ZZXYStudentInfoHandler;
    }
}
