/*
 * Wraps a native pen-device network library so that pens on the local network can connect and send
 * answers. The constructor initializes the RbtNet instance, collects the host's IPv4 addresses and
 * prepares a 5-second timer. StartConnectServer starts the library and the timer and attaches the
 * device callbacks. Each timer tick points the library at the address reported by the device-IP
 * callback, or else cycles through the local addresses. Name and disconnect callbacks maintain
 * m_RobotPenCollection under a shared lock and raise add and remove events. StartAnswerQuestion
 * encodes a question type into bytes and sends a start-answer command, and answer results are
 * decoded into option letters and routed to whichever answer window is visible until EndAnswer
 * clears the answer flag.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.ObteRix;
using static RalvaRia.SyreMex.Tool.NetTools.HandWeiteBoardUnifiedInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Timers;
using static robotpenetdevice_cs.RbtNet;

namespace RalvaRia.SyreMex.Tool.NetTools
{
    /// <summary>
    /// Both outside callers and library callbacks change this state; the pen collection and the
    /// answer list are guarded by the static lock objects below.
    /// </summary>
    public class RobotPenTool : IHandWriteBoardUnifiedInterface
    {
        private robotpenetdevice_cs.RbtNet m_rbtNet = null;            // 奥星设备类
        /// <summary>
        /// Exposes the same list object as m_RobotPenCollection, so assigning a new list makes
        /// later name and disconnect callbacks work on that new list.
        /// </summary>
        public List<StudentData> m_BoardCollection
        {
            get
            {
                return m_RobotPenCollection;
            }
            set
            {
                m_RobotPenCollection = value;
            }
        }

        private List<StudentData> m_RobotPenCollection = new List<StudentData>();
        /// <summary>
        /// IPv4 addresses of this host, filled once in the constructor; the timer cycles through
        /// them while no sender IP is known.
        /// </summary>
        private List<string> m_IpList = new List<string>();
        /// <summary>
        /// Fires every 5 seconds and repeats, but only after StartConnectServer starts it.
        /// </summary>
        private Timer m_swicthTimer = new Timer();
        /// <summary>
        /// Index into m_IpList of the next address to try; the timer handler wraps it back to 0.
        /// </summary>
        private int m_index;                                                  //换IP的值

        /// <summary>
        /// Static, so every instance shares them; PenPaperobj2 guards the pen collection in the
        /// name and disconnect callbacks, and PenPaperobj4 guards answer handling.
        /// </summary>
        public static object PenPaperobj2 = new object();
        public static object PenPaperobj3 = new object();
        public static object PenPaperobj4 = new object();
        /// <summary>
        /// Answer results are dropped while this is false; StartAnswerQuestion sets it, and
        /// EndAnswer or the first accepted answer in the first-answer window clears it.
        /// </summary>
        private bool m_isPromiseAnswer = false;

        /// <summary>
        /// MACs that already sent an empty (size 0) result this round, so each pen counts once;
        /// EndAnswer clears it.
        /// </summary>
        public List<string> m_RobotSinglewindowsList = new List<string>();
        /// <summary>
        /// Stays empty until the device-IP callback reports a sender address; after that the timer
        /// uses it instead of cycling, and StopConnectServer resets it.
        /// </summary>
        private string m_RightSendIp = string.Empty;


        /// <summary>
        /// Carries the pen MAC and the four UInt16 values exactly as the library passed them.
        /// </summary>
        public delegate void EVENT_RobotPenInfo(string sMac, ushort us, ushort ux, ushort uy, ushort up);
        public event EVENT_RobotPenInfo EVENT_RobotPenInfoHandler;

        /// <summary>
        /// stype is "EVENT_ADAUNIT" when a pen is added and "EVENT_DELAUNIT" when it is removed.
        /// </summary>
        public delegate void EVENT_StudentInfo(StudentData stu, string stype);
        public event EVENT_StudentInfo EVENT_StudentInfoHandler;

        public delegate void EVENT_KeyDownInfo(string sMac, int keyValue);
        public event EVENT_KeyDownInfo EVENT_KeyDownInfoHandler;

        /// <summary>
        /// Initializes the library with optimize turned off; resolving the host name through Dns
        /// can throw if resolution fails, and nothing here catches that.
        /// </summary>
        public RobotPenTool()
        {
            m_rbtNet = new robotpenetdevice_cs.RbtNet();
            robotpenetdevice_cs.Init_Param initParam = new robotpenetdevice_cs.Init_Param();
            initParam.optimize = false;
            m_rbtNet.init(ref initParam, true);

            // Only InterNetwork (IPv4) addresses are kept, so on an IPv6-only host m_IpList stays
            // empty.
            IPHostEntry hostEntry = Dns.GetHostEntry(Dns.GetHostName());
            for (int i = 0; i < hostEntry.AddressList.Length; i++)
            {
                if (hostEntry.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                {
                    m_IpList.Add(hostEntry.AddressList[i].ToString());
                }
            }

            // The handler is attached here, but the timer stays idle until StartConnectServer.
            m_swicthTimer.AutoReset = true;
            m_swicthTimer.Interval = 5000;
            m_swicthTimer.Elapsed += new ElapsedEventHandler(M_swicthTimer_Elapsed);
        }

        /// <summary>
        /// Sets the answer flag first, so results that arrive right after the start command are
        /// accepted.
        /// </summary>
        public void StartAnswerQuestion(PaperPenAnswerTypeEnum paperPenAnswerTypeEnum, string mac = "", bool iszujuan = false)
        {
            try
            {
                m_isPromiseAnswer = true;

                if (paperPenAnswerTypeEnum == PaperPenAnswerTypeEnum.SubjectiveQuestions)
                {
                    // The subjective branch sends type 0 with a topic count of 0 and returns
                    // before the send time or the global answer type is recorded.
                    StartAnswer(0, 0, Marshal.AllocHGlobal(1), "");
                    return;
                }

                // Answer handling elsewhere reads the type from this one shared tool instance.
                HandWriteBoardTool.m_HandWriteBoardTool.m_paperPenAnswerTypeEnum = paperPenAnswerTypeEnum;  // 给手写板批改，全局唯一

                // The answer handler subtracts this time from the arrival time to get the seconds
                // each pen took.
                SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                int nLength = 1;
                byte[] byt;
                int optionType = 0;
                // Only the default value, SingleSelection and MultipleSelection are mapped; any
                // other type leaves optionType at 0, the same as the default.
                if (paperPenAnswerTypeEnum == default(PaperPenAnswerTypeEnum))
                {
                    optionType = 0;
                }
                else if (paperPenAnswerTypeEnum == PaperPenAnswerTypeEnum.SingleSelection)
                {
                    optionType = 1;
                }
                else if (paperPenAnswerTypeEnum == PaperPenAnswerTypeEnum.MultipleSelection)
                {
                    optionType = 2;
                }

                // Each case builds an array whose length must equal nLength, because both are
                // handed to the library together; for example, MultipleSelection gives optionType
                // 2, so byt is {3} and nLength is 1.
                switch (optionType)
                {
                    case 0:
                        // 判断
                        byt = new byte[nLength];
                        byt[0] = 1;
                        break;
                    case 1:
                        // 单选
                        byt = new byte[nLength];
                        byt[0] = 2;
                        break;
                    case 2:
                        // 多选
                        byt = new byte[nLength];
                        byt[0] = 3;
                        break;
                    case 3:
                        nLength = 1 * 5;  //自定义
                        byt = new byte[nLength];
                        byt[0] = 3;
                        byt[1] = 2;
                        byt[2] = 1;
                        byt[3] = 1;
                        byt[4] = 1;
                        break;
                    default:                                // 试卷
                        nLength = 3;
                        byt = new byte[nLength];
                        byt[0] = 1;
                        byt[1] = 2;
                        byt[2] = 3;
                        break;
                }

                // Copies the managed bytes into an unmanaged block of nLength bytes, then starts
                // answering with type 1 and nLength topics, optionally for the one given MAC.
                IntPtr pType = Marshal.AllocHGlobal(nLength);
                Marshal.Copy(byt, 0, pType, nLength);
                StartAnswer(1, nLength, pType, mac);
            }
            catch (Exception ex)
            {
                // Errors are only logged; the answer flag set above stays true.
                InfoLog.write("奥星互动错误信息：Form_PaperPen 45： " + ex.Message, true);
            }
        }

        /// <summary>
        /// Each handler is removed before it is added, so repeated calls leave one subscription per
        /// event, since removing a handler that was never attached does nothing for standard
        /// events.
        /// </summary>
        public void StartConnectServer()
        {
            try
            {
                if (m_rbtNet != null)
                {
                    m_rbtNet.start();
                    // Starting the timer means the first configNet call happens about 5 seconds
                    // later.
                    m_swicthTimer.Start();
                    m_rbtNet.deviceNameEvt_ -= new robotpenetdevice_cs.onDeviceName(M_rbtNet_deviceNameEvt_);
                    m_rbtNet.deviceDisconnectEvt_ -= new robotpenetdevice_cs.onDeviceDisconnect(M_rbtNet_deviceDisconnectEvt_);
                    m_rbtNet.deviceOriginDataEvt_ -= new robotpenetdevice_cs.onOriginData(M_rbtNet_deviceOriginDataEvt_);
                    m_rbtNet.deviceAnswerResultEvt_ -= new robotpenetdevice_cs.onDeviceAnswerResult(M_rbtNet_deviceAnswerResultEvt_);
                    m_rbtNet.deviceError_ -= new robotpenetdevice_cs.onError(M_rbtNet_deviceError_);
                    m_rbtNet.deviceKeyPressEvt_ -= new robotpenetdevice_cs.onDeviceKeyPress(M_rbtNet_deviceKeyPressEvt_);
                    m_rbtNet.DeviceIpEvt_ -= new robotpenetdevice_cs.onDeviceIp(M_rbtNet_DeviceIpEvt_);

                    m_rbtNet.deviceNameEvt_ += new robotpenetdevice_cs.onDeviceName(M_rbtNet_deviceNameEvt_);
                    m_rbtNet.deviceDisconnectEvt_ += new robotpenetdevice_cs.onDeviceDisconnect(M_rbtNet_deviceDisconnectEvt_);
                    m_rbtNet.deviceOriginDataEvt_ += new robotpenetdevice_cs.onOriginData(M_rbtNet_deviceOriginDataEvt_);
                    m_rbtNet.deviceAnswerResultEvt_ += new robotpenetdevice_cs.onDeviceAnswerResult(M_rbtNet_deviceAnswerResultEvt_);
                    m_rbtNet.deviceError_ += new robotpenetdevice_cs.onError(M_rbtNet_deviceError_);
                    m_rbtNet.deviceKeyPressEvt_ += new robotpenetdevice_cs.onDeviceKeyPress(M_rbtNet_deviceKeyPressEvt_);
                    m_rbtNet.DeviceIpEvt_ += new robotpenetdevice_cs.onDeviceIp(M_rbtNet_DeviceIpEvt_);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("奥星互动错误信息：Form_PaperPen 84： " + ex.Message, true);
            }
        }

        /// <summary>
        /// Only the sender IP is kept; the MAC and device IP are ignored, and once this is set the
        /// timer keeps using it.
        /// </summary>
        private void M_rbtNet_DeviceIpEvt_(IntPtr ctx, string pMac, string ip, string sendip)
        {
            m_RightSendIp = sendip;
        }

        /// <summary>
        /// With no sender IP and m_IpList {A, B}, successive ticks configure A, B, A and so on:
        /// m_index goes 1, 2, is reset to 0 at 2, and so on; port 6001 is used every time.
        /// </summary>
        private void M_swicthTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (m_rbtNet != null)
            {
                if (m_RightSendIp != string.Empty)
                {
                    m_rbtNet.configNet(m_RightSendIp, 6001, false, true, "");
                    // Returning here leaves m_index unchanged, so cycling resumes from the same
                    // place if the sender IP is cleared.
                    return;
                }
                else
                {
                    if (m_index >= m_IpList.Count)
                    {
                        m_index = 0;
                    }

                    m_rbtNet.configNet(m_IpList[m_index], 6001, false, true, "");
                    m_index = m_index + 1;
                }
            }
        }

        /// <summary>
        /// Ends any answer round first, while the library is still running, then stops the timer
        /// and clears the sender IP so that the next start cycles through local addresses again.
        /// </summary>
        public void StopConnectServer()
        {
            try
            {
                EndAnswer();
                m_swicthTimer.Stop();
                m_RightSendIp = string.Empty;
                if (m_rbtNet != null)
                {
                    m_rbtNet.deviceNameEvt_ -= new robotpenetdevice_cs.onDeviceName(M_rbtNet_deviceNameEvt_);
                    m_rbtNet.deviceDisconnectEvt_ -= new robotpenetdevice_cs.onDeviceDisconnect(M_rbtNet_deviceDisconnectEvt_);
                    m_rbtNet.deviceOriginDataEvt_ -= new robotpenetdevice_cs.onOriginData(M_rbtNet_deviceOriginDataEvt_);
                    m_rbtNet.deviceAnswerResultEvt_ -= new robotpenetdevice_cs.onDeviceAnswerResult(M_rbtNet_deviceAnswerResultEvt_);
                    m_rbtNet.deviceError_ -= new robotpenetdevice_cs.onError(M_rbtNet_deviceError_);
                    m_rbtNet.deviceKeyPressEvt_ -= new robotpenetdevice_cs.onDeviceKeyPress(M_rbtNet_deviceKeyPressEvt_);
                    m_rbtNet.stop();
                }

                // For each pen removed, one entry is also removed from the front of the global
                // online-student list.
                while (m_RobotPenCollection.Count > 0)
                {
                    m_RobotPenCollection.RemoveAt(0);
                    SysInfoData.m_staticsysinfodata.m_onlinestulist.RemoveAt(0);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("奥星互动错误信息：Form_PaperPen 102： " + ex.Message, true);
            }
        }

        /// <summary>
        /// Calls unInit directly; an exception is logged instead of being raised to the caller.
        /// </summary>
        public void DisposeServer()
        {
            try
            {
                m_rbtNet.unInit();
            }
            catch (Exception ex)
            {
                InfoLog.write("奥星互动错误信息：Form_PaperPen 120： " + ex.Message, true);
            }
        }

        /// <summary>
        /// Returns the library's result, or false when the call throws.
        /// </summary>
        public Boolean StartAnswer(int type, int totalTopic, IntPtr pTopicType, string mac = "")
        {
            try
            {
                return m_rbtNet.sendStartAnswer(type, totalTopic, pTopicType, mac);
            }
            catch (Exception ex)
            {
                InfoLog.write("奥星互动错误信息：Form_PaperPen 134： " + ex.Message, true);
                return false;
            }
        }

        /// <summary>
        /// Clears the flag and the per-round list before sending the end command with an empty MAC
        /// string, so late results are dropped even if the send fails.
        /// </summary>
        public void EndAnswer()
        {
            try
            {
                m_isPromiseAnswer = false;
                m_RobotSinglewindowsList.Clear();
                m_rbtNet.sendEndAnswer("");
            }
            catch (Exception ex)
            {
                InfoLog.write("奥星互动错误信息：Form_PaperPen 77： " + ex.Message, true);
            }
        }

        #region [ 奥星设备相应]
        /// <summary>
        /// Name reports for MACs that the window manager cannot name are ignored, and a MAC already
        /// in the collection is not added twice.
        /// </summary>
        private void M_rbtNet_deviceNameEvt_(IntPtr ctx, string strDeviceMac, string strDeviceName)
        {
            try
            {
                if (RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.FindNameByMac(strDeviceMac) == "")
                {
                    return;
                }

                Console.WriteLine("id：" + strDeviceMac + "  name： " + strDeviceName);
                lock (PenPaperobj2)
                {
                    if (m_RobotPenCollection.Where(r => r.MAC == strDeviceMac).Count() == 0)
                    {
                        StudentData data = new StudentData();                                        //相当于临时学生数据类
                        data.MAC = strDeviceMac;
                        data.STUDENT_NAME = strDeviceName;
                        m_RobotPenCollection.Add(data);                                              //加入集合
                        // The event is raised while PenPaperobj2 is still held, so subscribers run
                        // inside the lock.
                        EVENT_StudentInfoHandler?.Invoke(data, "EVENT_ADAUNIT");                     //添加到学生端集合中
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("奥星互动错误信息：Form_PaperPen 213： " + ex.Message, true);
            }
        }

        /// <summary>
        /// Converts the native MAC string with PtrToStringAnsi, then scans the collection from the
        /// end and removes only the first match found.
        /// </summary>
        private void M_rbtNet_deviceDisconnectEvt_(IntPtr ctx, IntPtr strDeviceMac)
        {
            try
            {
                string sMac = Marshal.PtrToStringAnsi(strDeviceMac);
                InfoLog.write("学生下线:" + ManageWindows.m_staticmanagewindows.FindNameByMac(sMac), true);
                Console.WriteLine("下线：" + sMac);
                lock (PenPaperobj2)
                {
                    for (int i = m_RobotPenCollection.Count - 1; i > -1; i--)
                    {
                        StudentData studentData = m_RobotPenCollection[i];             //右键model取下线
                        if (studentData.MAC == sMac)
                        {
                            m_RobotPenCollection.RemoveAt(i);
                            // If no entry matches the MAC, no remove event is raised.
                            EVENT_StudentInfoHandler?.Invoke(studentData, "EVENT_DELAUNIT"); //触發下線
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("奥星互动错误信息：Form_PaperPen 256： " + ex.Message, true);
            }
        }

        /// <summary>
        /// Forwards every data point with no lock or MAC filter, including pens that were never
        /// added to the collection.
        /// </summary>
        private void M_rbtNet_deviceOriginDataEvt_(IntPtr ctx, IntPtr strDeviceMac, UInt16 us, UInt16 ux, UInt16 uy, UInt16 up)
        {
            try
            {
                string sMac = Marshal.PtrToStringAnsi(strDeviceMac);
                Console.WriteLine(sMac + ":x:" + ux + "y:" + uy);
                EVENT_RobotPenInfoHandler?.Invoke(sMac, us, ux, uy, up);
            }
            catch (Exception ex)
            {
                InfoLog.write("奥星互动错误信息：Form_PaperPen 185： " + ex.Message, true);
            }
        }

        /// <summary>
        /// Results are dropped while no answer round is open or when the MAC has no known name.
        /// </summary>
        private void M_rbtNet_deviceAnswerResultEvt_(IntPtr ctx, IntPtr strDeviceMac, int resID, IntPtr result, int nResultSize)
        {
            try
            {
                if (!m_isPromiseAnswer)
                {
                    return;
                }

                string sMac = Marshal.PtrToStringAnsi(strDeviceMac);

                if (ManageWindows.m_staticmanagewindows.FindNameByMac(sMac) == "")
                {
                    return;
                }

                System.Diagnostics.Trace.WriteLine(ManageWindows.m_staticmanagewindows.FindNameByMac(sMac));

                InfoLog.write("奥星互动的Mac地址为:" + ManageWindows.m_staticmanagewindows.FindNameByMac(sMac), true);
                lock (PenPaperobj4)
                {
                    // A size of 0 marks a subjective submission: it is recorded once per MAC, then
                    // sent to the class subjective window if visible, otherwise to the subquestion
                    // window if that is visible.
                    if (nResultSize == 0)
                    {
                        foreach (string item in m_RobotSinglewindowsList)
                        {
                            if (item == sMac)
                            {
                                return;
                            }
                        }

                        m_RobotSinglewindowsList.Add(sMac);
                        if (ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Visibility == System.Windows.Visibility.Visible)
                        {
                            ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.SubjectiveSubmissionReceived(sMac, resID);
                            return;
                        }

                        if (ManageWindows.m_staticmanagewindows.m_subquestionWindow.Visibility == System.Windows.Visibility.Visible)
                        {
                            ManageWindows.m_staticmanagewindows.m_subquestionWindow.SubjectiveSubmissionReceived(sMac, resID, false);
                        }


                        return;
                    }

                    // A non-empty result is decoded into symbols, and li_results pairs the
                    // student's name with that text.
                    string strResult = GetResultKey1(resID, result, nResultSize);
                    List<string> li_results = new List<string>() { RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.FindNameByMac(sMac), strResult };

                    // A result that decodes to an empty string is dropped without reaching any
                    // window.
                    if (string.Empty == strResult)
                    {
                        return;
                    }

                    // Rounded to tenths of a second; for example, a send at 10:00:00.00 and an
                    // arrival at 10:00:12.34 give 12.3.
                    double useTime = Math.Round((DateTime.Now - SysInfoData.m_staticsysinfodata.m_InterActionSendTime).TotalSeconds, 1);
                    // Only the first visible window in this order receives the result.
                    if (ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Visibility == System.Windows.Visibility.Visible)
                    {
                        ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.ReceviedStuQuestionInfo(useTime, li_results);
                    }
                    else if (ManageWindows.m_staticmanagewindows.m_paperPenFirstAnswerWindow.Visibility == System.Windows.Visibility.Visible)
                    {
                        // Clearing the flag here means only the first answer reaches the
                        // first-answer window; later answers are dropped until the next
                        // StartAnswerQuestion.
                        m_isPromiseAnswer = false;
                        ManageWindows.m_staticmanagewindows.m_paperPenFirstAnswerWindow.ReceviedPaperPenClassInfo(useTime, li_results);
                    }
                    else if (ManageWindows.m_staticmanagewindows.m_classTestMainWindow != null && ManageWindows.m_staticmanagewindows.m_classTestMainWindow.Visibility == System.Windows.Visibility.Visible)
                    {
                    }
                    else if (ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.Visibility == System.Windows.Visibility.Visible)
                    {
                        ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.ReceviedPaperPenClassInfo(useTime, li_results);
                    }


                }
            }
            catch (Exception ex)
            {
                InfoLog.write("奥星互动错误信息：Form_PaperPen 358： " + ex.Message, true);
            }
        }

        /// <summary>
        /// Copies nResultSize bytes out of the native buffer; a result ID other than 110 decodes
        /// the whole buffer as one answer.
        /// </summary>
        private string GetResultKey1(int resID, IntPtr result, int nResultSize)
        {
            try
            {
                string strResult = Marshal.PtrToStringAnsi(result);

                byte[] receiveBytes = new byte[nResultSize];
                Marshal.Copy(result, receiveBytes, 0, nResultSize);
                string sValue = string.Empty;
                if (resID != 110)
                {
                    sValue = GetResultKey2(resID, receiveBytes);
                    return sValue;
                }

                // For ID 110 the buffer holds 8-byte records: the first 2 bytes of each are
                // skipped and the other 6 decoded, each followed by "&". For example, 16 bytes
                // give two records and text such as "A&BC&"; with 20 bytes the last 4 are ignored.
                int nCount = nResultSize / 8;
                for (int i = 0; i < nCount; i++)
                {
                    byte[] cBuffer = new byte[6];
                    Array.Copy(receiveBytes, i * 8 + 2, cBuffer, 0, 6);

                    sValue = sValue + GetResultKey2(i + 1, cBuffer) + "&";
                }

                return sValue;
            }
            catch (Exception ex)
            {
                InfoLog.write("奥星互动错误信息：Form_PaperPen 457： " + ex.Message, true);
                return "";
            }
        }

        /// <summary>
        /// Appends one symbol for each byte that matches a listed key value, in byte order; bytes
        /// that match none add nothing, so for example bytes for A then C give "AC".
        /// </summary>
        private string GetResultKey2(int resultId, byte[] strResult)
        {
            try
            {
                string sValue = "";

                foreach (byte b in strResult)
                {
                    switch ((robotpenetdevice_cs.keyPressEnum)b)
                    {
                        case robotpenetdevice_cs.keyPressEnum.ENUM_OPTION_DECIDE:
                            sValue += "✓";
                            break;
                        case robotpenetdevice_cs.keyPressEnum.ENUM_OPTION_ERROR:
                            sValue += "✕";
                            break;
                        case robotpenetdevice_cs.keyPressEnum.ENUM_OPTION_A:
                            sValue += "A";
                            break;
                        case robotpenetdevice_cs.keyPressEnum.ENUM_OPTION_B:
                            sValue += "B";
                            break;
                        case robotpenetdevice_cs.keyPressEnum.ENUM_OPTION_C:
                            sValue += "C";
                            break;
                        case robotpenetdevice_cs.keyPressEnum.ENUM_OPTION_D:
                            sValue += "D";
                            break;
                        case robotpenetdevice_cs.keyPressEnum.ENUM_OPTION_E:
                            sValue += "E";
                            break;
                        case robotpenetdevice_cs.keyPressEnum.ENUM_OPTION_F:
                            sValue += "F";
                            break;
                        case robotpenetdevice_cs.keyPressEnum.ENUM_OPTION_G:
                            sValue += "G";
                            break;
                        case robotpenetdevice_cs.keyPressEnum.ENUM_OPTION_H:
                            sValue += "H";
                            break;
                    }
                }

                return sValue;
            }
            catch (Exception ex)
            {
                InfoLog.write("奥星互动错误信息：Form_PaperPen 483： " + ex.Message, true);
                return "";
            }
        }

        /// <summary>
        /// Logs the command and message; the MAC is not used.
        /// </summary>
        private void M_rbtNet_deviceError_(IntPtr ctx, string pmac, int cmd, string msg)
        {
            Console.WriteLine(string.Format("{0}, {1}", cmd.ToString(), msg));
            InfoLog.write("奥星互动错误信息：Form_PaperPen 259： " + string.Format("{0}, {1}", cmd.ToString(), msg), true);
        }

        /// <summary>
        /// Converts the MAC and forwards the key value unchanged to subscribers.
        /// </summary>
        private void M_rbtNet_deviceKeyPressEvt_(IntPtr ctx, IntPtr strDeviceMac, int keyValue)
        {
            try
            {
                string sMac = Marshal.PtrToStringAnsi(strDeviceMac);
                EVENT_KeyDownInfoHandler?.Invoke(sMac, keyValue);
            }
            catch (Exception ex)
            {
                InfoLog.write("奥星互动错误信息：Form_PaperPen 392： " + ex.Message, true);
            }
        }
        #endregion
    }
}
