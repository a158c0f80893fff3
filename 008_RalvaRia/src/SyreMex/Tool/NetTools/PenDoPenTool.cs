/*
 * Connects a native pen-and-pad controller library to the application. The constructor hands
 * managed callbacks to the DLL, which then reports pen connection changes, button presses, scanned
 * codes and pen coordinates through them. Connection reports add or remove entries in the shared
 * StudentData list and raise the student event. Button presses become objective answers or
 * subjective submissions, routed to whichever answer window is visible. Coordinates are either
 * forwarded raw to the classroom-test recorder or reduced to 50-unit cell changes and raised as an
 * event. Callers run StartConnectServer, then StartAnswerQuestion, then EndAnswer or
 * StopConnectServer; the assembled-paper flag and the answer permit decide which path each
 * callback takes.
 */
#pragma warning disable CS0067, CS0219, CS0108, CS0109, CS0162
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Data;
using RalvaRia.ObteRix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using RalvaRia.SyreMex.Tool.ClassroomTestHWBRecTool;
using static RalvaRia.SyreMex.Tool.NetTools.HandWeiteBoardUnifiedInterface;

namespace RalvaRia.SyreMex.Tool.NetTools
{
    /// <summary>
    /// Implements the shared hand-writing board interface. Instance members hold per-session state,
    /// while the callback delegates and the two lock objects are static and therefore shared by
    /// every instance.
    /// </summary>
    public class PenDoPenTool : IHandWriteBoardUnifiedInterface
    {
        /// <summary>
        /// 以下为手触笔对接代码
        /// </summary>
        #region
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressCallBackForStopRoutingComplete();
        /// <summary>
        /// Static references keep each delegate reachable after the constructor passes it to native
        /// code; without them the garbage collector could reclaim a delegate the DLL still calls.
        /// </summary>
        private static ProgressCallBackForStopRoutingComplete stProgressCallbackForStopRoutingComplete;

        /// <summary>
        /// The library reports a pen's MAC text, a connection state and a signal strength; the
        /// handler below acts only on state 2 (add) and state 0 (remove).
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressCallBackForBTA4State(string macAddr, int macState, int deviceRSSI);
        private static ProgressCallBackForBTA4State stProgressCallbackForBTA4State;

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressCallbackForPenData(string macAddr, int x, int y, int preasure);
        private static ProgressCallbackForPenData stProgressCallbackForPenData;

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressCallbackForButton(string macAddr, int buttonValue);
        private static ProgressCallbackForButton stProgressCallbackForButton;

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressCallbackForOnlineDeviceState(string macAddr, int state, int rssi);
        private static ProgressCallbackForOnlineDeviceState stProgressCallbackForOnlineDeviceState;

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressCallbackForDeviceInfo(string macAddr, int deviceState);
        private static ProgressCallbackForDeviceInfo stProgressCallbackForDeviceInfo;

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressCallbackForBreakConnected();
        private static ProgressCallbackForBreakConnected stProgressCallbackForBreakConnected;

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressCallbackForDataRange(string macAddr, int length, int width, int pressureRange);
        private static ProgressCallbackForDataRange stProgressCallbackForDataRange;

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressCallbackForScanBinaryCode(string macAddr, int lBinaryCode);
        private static ProgressCallbackForScanBinaryCode stProgressCallbackForScanBinaryCode;

        public delegate void ProgressCallbackForUpgradeFirmWare(int percent);
        private static ProgressCallbackForUpgradeFirmWare stProgressCallbackForUpgradeFirmWare;

        /// <summary>
        /// Assembled-paper mode, set by StartAnswerQuestion. While it is true, button presses are
        /// handled on a background task, and once answers are permitted, pen points go straight to
        /// the classroom-test recorder.
        /// </summary>
        private bool m_iszujuan = false;  //是否为组卷
        /// <summary>
        /// Last x, y and pressure seen for each pen, indexed by GetMacIndex; the stored pressure
        /// decides whether the next sample continues a stroke or starts one.
        /// </summary>
        int[] preX;
        int[] preY;
        int[] preP;
        static long pretime = 0;
        static long nowtime = 0;
        static int tot = 0;
        static int sum = 0;
        static int iLastNum = 0;
        int[] APMacLastRecord;
        string[] APMacOccureTime;
        int[] APMacOccureNum;
        static string lasttime = "";
        int tt;

        string strMac = "";
        int NowTime = 0, LastTime = 0;
        int state;
        int num = 0;
        /// <summary>
        /// Guards m_PenDoCollection while the connection callback adds or removes pens.
        /// </summary>
        public static object PenPaperobj6 = new object();   //申请一个对象锁 提交答案处理
        /// <summary>
        /// Serializes the normal-mode button path, so two presses never update
        /// m_RobotSinglewindowsList or the answer windows at the same time.
        /// </summary>
        public static object PenPaperobj7 = new object();   //申请一个对象锁 加载处理
        /// <summary>
        /// Answer permit. StartAnswerQuestion sets it directly in normal mode, a 512 press sets it
        /// in assembled-paper mode, and EndAnswer clears it. Normal-mode button answers and
        /// assembled-mode point forwarding both require it.
        /// </summary>
        private bool m_isPromiseAnswer = false;    //是否允许提交答案  答题温习

        /// <summary>
        /// Raised with a pen's MAC and its point (x, y, pressure) when the pen moves into another
        /// 50-unit cell, or when it lifts or hovers.
        /// </summary>
        public delegate void EVENT_PenDoInfo(string sMac,int ux,int uy,int up);
        /// <summary>
        /// The stype argument is "连接" when a pen is added and "断开连接" when it is removed.
        /// </summary>
        public delegate void EVENT_PenDoStudentInfo(StudentData stu, string stype);

        /// <summary>
        /// Pens currently connected, matched by MAC; entries are created with only the MAC filled
        /// in and an empty STUDENT_NAME.
        /// </summary>
        private List<StudentData> m_PenDoCollection = new List<StudentData>();
    
        /// <summary>
        /// MACs that already submitted with button 512 in the current session. A second 512 from
        /// the same pen is ignored until EndAnswer clears the list.
        /// </summary>
        public List<string> m_RobotSinglewindowsList=new List<string>();    //机器人单句听写的mac地址集合
        private EVENT_PenDoInfo m_penDoInfoHandler;

        /// <summary>
        /// Custom accessors keep subscription lock-free. Each one retries until
        /// Interlocked.CompareExchange finds the handler unchanged since it was read, so concurrent
        /// add and remove calls never lose a subscriber.
        /// </summary>
        public event EVENT_PenDoInfo EVENT_PenDoInfoHandler
        {
            add
            {
                EVENT_PenDoInfo current;
                EVENT_PenDoInfo updated;
                do
                {
                    // Takes a snapshot of the current chain. Delegate.Combine builds a new chain
                    // and leaves the snapshot untouched, which is what makes the compare-and-swap
                    // retry valid.
                    current = this.m_penDoInfoHandler;
                    updated = (EVENT_PenDoInfo)Delegate.Combine(current, value);
                }
                while ((object)Interlocked.CompareExchange<EVENT_PenDoInfo>(ref this.m_penDoInfoHandler, updated, current) != (object)current);
            }
            remove
            {
                EVENT_PenDoInfo current;
                EVENT_PenDoInfo updated;
                do
                {
                    current = this.m_penDoInfoHandler;
                    // Delegate.Remove drops the last matching occurrence and returns null once the
                    // chain is empty; the null checks before each invocation cover that case.
                    updated = (EVENT_PenDoInfo)Delegate.Remove(current, value);
                }
                while ((object)Interlocked.CompareExchange<EVENT_PenDoInfo>(ref this.m_penDoInfoHandler, updated, current) != (object)current);
            }
        }

        private EVENT_PenDoStudentInfo m_penDoStudentInfoHandler;

        /// <summary>
        /// Uses the same compare-and-swap subscription scheme as EVENT_PenDoInfoHandler, here for
        /// connect and disconnect notices.
        /// </summary>
        public event EVENT_PenDoStudentInfo EVENT_PenDoStudentInfoHandler
        {
            add
            {
                EVENT_PenDoStudentInfo current;
                EVENT_PenDoStudentInfo updated;
                do
                {
                    current = this.m_penDoStudentInfoHandler;
                    updated = (EVENT_PenDoStudentInfo)Delegate.Combine(current, value);
                }
                while ((object)Interlocked.CompareExchange<EVENT_PenDoStudentInfo>(ref this.m_penDoStudentInfoHandler, updated, current) != (object)current);
            }
            remove
            {
                EVENT_PenDoStudentInfo current;
                EVENT_PenDoStudentInfo updated;
                do
                {
                    current = this.m_penDoStudentInfoHandler;
                    updated = (EVENT_PenDoStudentInfo)Delegate.Remove(current, value);
                }
                while ((object)Interlocked.CompareExchange<EVENT_PenDoStudentInfo>(ref this.m_penDoStudentInfoHandler, updated, current) != (object)current);
            }
        }

        /// <summary>
        /// Exposes the same list object, not a copy; assigning a new list makes the callbacks work
        /// on that list from then on.
        /// </summary>
        public List<StudentData> m_BoardCollection
        {
            get
            {
                return this.m_PenDoCollection;
            }
            set
            {
                this.m_PenDoCollection = value;
            }
        }

        /// <summary>
        /// Maps '0'-'9' to 0-9 and, by subtracting 55 from the character code, 'A'-'F' to 10-15;
        /// the formula assumes the character is a digit or an uppercase hex letter.
        /// </summary>
        public int HexToDec(char ch)
        {
            if (ch >= 48 && ch <= 57)
            {
                return (int)(ch - 48);
            }
            return (int)(ch - 65 + 10);
        }

        /// <summary>
        /// Builds a 16-bit index from the last two bytes of a colon-separated address, characters
        /// 12-13 and 15-16. For "12:34:56:78:9A:BC", the nibbles 9, A, B and C give 0x9ABC = 39612.
        /// Uppercase hex keeps the result in 0..65535.
        /// </summary>
        public int GetMacIndex(string macAddr)
        {
            int index = 0;
            index = (index << 4) + HexToDec(macAddr[12]);
            index = (index << 4) + HexToDec(macAddr[13]);
            index = (index << 4) + HexToDec(macAddr[15]);
            index = (index << 4) + HexToDec(macAddr[16]);
            return index;
        }

        /// <summary>
        /// Allocates the per-pen history arrays, then registers every managed callback with the
        /// native library.
        /// </summary>
        public PenDoPenTool()
        {
            // 100000 slots cover every index GetMacIndex produces from uppercase hex, 0 to 65535.
            preX = new int[100000];
            preY = new int[100000];
            preP = new int[100000];
            APMacLastRecord = new int[100000];
            APMacOccureTime = new String[100000];
            APMacOccureNum = new int[100000];

            // If the DLL cannot be loaded or an entry point is missing, the first failing
            // registration throws and the rest are skipped. The error is only logged, so
            // construction still succeeds.
            try
            {
                // Each delegate is stored in its static field before it is passed to the DLL;
                // creating another instance overwrites these fields with that instance's
                // delegates.
                PenDoPenTool.stProgressCallbackForStopRoutingComplete = new ProgressCallBackForStopRoutingComplete(ProgressCallBackForStopRoutingCompleteCSharp);
                SetCallBackForStopRoutingComplete(stProgressCallbackForStopRoutingComplete);

                PenDoPenTool.stProgressCallbackForBTA4State = new ProgressCallBackForBTA4State(ProgressCallBackForBTA4StateCSharp);
                SetCallBackForBTA4State(stProgressCallbackForBTA4State);

                PenDoPenTool.stProgressCallbackForPenData = new ProgressCallbackForPenData(ProgressCallbackForPenDataCSharp);
                SetCallBackForPenData(stProgressCallbackForPenData);

                PenDoPenTool.stProgressCallbackForButton = new ProgressCallbackForButton(ProgressCallbackForButtonCSharp);
                SetCallBackForButton(stProgressCallbackForButton);

                PenDoPenTool.stProgressCallbackForOnlineDeviceState = new ProgressCallbackForOnlineDeviceState(ProgressCallbackForOnlineDeviceStateCSharp);
                SetCallBackForOnlineDeviceState(stProgressCallbackForOnlineDeviceState);

                PenDoPenTool.stProgressCallbackForDeviceInfo = new ProgressCallbackForDeviceInfo(ProgressCallbackForDeviceInfoCSharp);
                SetCallBackForDeviceInfo(stProgressCallbackForDeviceInfo);

                PenDoPenTool.stProgressCallbackForDataRange = new ProgressCallbackForDataRange(ProgressCallbackForDataRangeCSharp);
                SetCallBackForDataRange(stProgressCallbackForDataRange);

                PenDoPenTool.stProgressCallbackForScanBinaryCode = new ProgressCallbackForScanBinaryCode(ProgressCallbackForScanBinaryCodeCSharp);
                SetCallBackForScanBinaryCode(stProgressCallbackForScanBinaryCode);

                PenDoPenTool.stProgressCallbackForBreakConnected = new ProgressCallbackForBreakConnected(ProgressCallbackForBreakConnectedCSharp);
                SetCallBackForBreakConnected(stProgressCallbackForBreakConnected);

                PenDoPenTool.stProgressCallbackForUpgradeFirmWare = new ProgressCallbackForUpgradeFirmWare(ProgressCallbackForUpgradeFirmWareCSharp);
                SetCallBackForUpgradeFirmWare(stProgressCallbackForUpgradeFirmWare);
            }
            catch (Exception e)
            {
                RalvaRia.ObteRix.InfoLog.write("远程端上层调用手触笔动态链接库错误：" + e.Message, true);
            }
        }

        /// <summary>
        /// 停止连接服务端时停止路由完成
        /// </summary>
        public void ProgressCallBackForStopRoutingCompleteCSharp()
        {

        }

        /// <summary>
        /// 设备扫描
        /// </summary>
        /// <param name="macAddr">mac地址</param>
        /// <param name="macState">链接状态</param>
        /// <param name="deviceRSSI">信号强度</param>
        public void ProgressCallBackForBTA4StateCSharp(string macAddr, int macState, int deviceRSSI)
        {
            string sMac = macAddr;
            try
            {
                // Pens whose MAC maps to an empty name in the window manager are ignored entirely,
                // so they never enter m_PenDoCollection.
                string name = ManageWindows.m_staticmanagewindows.FindNameByMac(sMac);
                if (name == "")
                {
                    return;
                }
                Console.WriteLine("ProgressCallBackForBTA4StateCSharp   " + sMac + "       ");
                //连接状态改变
                byte[] bytes = Encoding.Default.GetBytes(sMac);
                int largevalue = 0;
                // Every reported state change from a known pen first sets that pen's display to 0;
                // the MAC bytes are passed as a reference to their first element.
                setMonitorNumV2(ref bytes[0], ref largevalue);

                lock (PenPaperobj6)
                {
                    // State 2 adds the pen once. A repeated 2 for a MAC already in the list
                    // changes nothing and raises no event.
                    if (macState == 2)
                    {
                        if (m_PenDoCollection.Where(r => r.MAC == sMac).Count() == 0)
                        {
                            StudentData stu = default(StudentData);
                            stu.MAC = sMac;
                            stu.STUDENT_NAME = "";
                            m_PenDoCollection.Add(stu);
                            if (this.m_penDoStudentInfoHandler != null)
                            {
                                this.m_penDoStudentInfoHandler(stu, "连接");
                            }
                        }

                    }
                    else
                    {
                        // State 0 removes the first matching entry and reports it; the scan runs
                        // from the end so RemoveAt cannot shift unvisited items. All other states
                        // are ignored.
                        if (macState == 0)
                        {
                            for (int i = m_PenDoCollection.Count - 1; i > -1; --i)
                            {
                                StudentData pCollection = m_PenDoCollection[i];
                                if (pCollection.MAC == sMac)
                                {
                                    m_PenDoCollection.RemoveAt(i);
                                    if (this.m_penDoStudentInfoHandler != null)
                                    {
                                        this.m_penDoStudentInfoHandler(pCollection, "断开连接");
                                    }
                                    break;
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("扫描A4后发生的异常报错=》\r\n" + ex.Message, true);
            }
        }

        /// <summary>
        /// 监听电子笔的按键事件
        /// </summary>
        public void ProgressCallbackForButtonCSharp(string macAddr, int buttonValue)
        {
            string sMac = macAddr;
            int temp = buttonValue;
            try
            {
                Console.WriteLine("按键组合数值：" + sMac + "    " + temp);
                // In assembled-paper mode the press is handled on a task and the callback returns
                // at once, so the Thread.Sleep pauses below do not block it. Only 512 and 128 do
                // anything on that path.
                if (m_iszujuan)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        if (buttonValue.Equals(512))
                        {
                            // The permit is a single flag, not kept per MAC, so one pen's 512
                            // opens point forwarding for every pen.
                            m_isPromiseAnswer = true;   //开启该设备的手写答案接收
                            // This step runs only when the recorder reports a scanned code for
                            // this pen. It marks the pen, counts 3, 2, 1 on the pen's display one
                            // second apart, and ends on 999.
                            if (ClassroomTestHWBRecTool.ClassroomTestHWBRecTool.m_CTHWBRTool.IsSetScanBinary(macAddr))
                            {
                                ClassroomTestHWBRecTool.ClassroomTestHWBRecTool.m_CTHWBRTool.SetMacBinaryCode(macAddr);  //记录扫描过的mac的绘制二维码
                                byte[] bylw = Encoding.Default.GetBytes(macAddr);
                                int lv = 4;
                                // lv-- tests first and then decrements: 4>1 shows 3, 3>1 shows 2,
                                // 2>1 shows 1, and 1>1 stops the loop with lv at 0.
                                while (lv-- > 1)
                                {
                                    setMonitorNumV2(ref bylw[0], ref lv);
                                    Thread.Sleep(1000);
                                }
                                lv = 999;
                                setMonitorNumV2(ref bylw[0], ref lv);
                            }
                            return;
                        }
                        if (buttonValue.Equals(128))
                        {
                            //做二维码绘制的一个预处理环节   确保整个过程能按步骤完成
                            int v = 0;
                            byte[] buffertemp = Encoding.Default.GetBytes(macAddr);
                            // Shows 0, then requests the scan; the result arrives later through
                            // ProgressCallbackForScanBinaryCodeCSharp.
                            setMonitorNumV2(ref buffertemp[0], ref v);

                            scanBinaryCode(ref buffertemp[0]);
                            return;
                        }
                    });
                    return;
                }
                // Outside assembled-paper mode, no press is accepted until StartAnswerQuestion has
                // set the permit.
                if (!this.m_isPromiseAnswer)
                {
                    return;
                }

                lock (PenPaperobj7)
                {
                    #region  逻辑判断

                    // Values of 1024 or more and the single bits 4 through 256 carry no answer
                    // here and are dropped. Because 128 is among them, the scan request works only
                    // in assembled-paper mode.
                    if (buttonValue >= 1024 || buttonValue == 4 || buttonValue == 8 || buttonValue == 16
                         || buttonValue == 32 || buttonValue == 64 || buttonValue == 128 || buttonValue == 256)
                    {
                        return;
                    }
                    else if (buttonValue == 512)    //按键键值为512时，为提交手绘本上的手写答案。
                    {
                        //如果已经对该mac提交过答案则不再处理
                        foreach (string item in m_RobotSinglewindowsList)
                        {
                            if (item == macAddr)
                            {
                                return;
                            }
                        }

                        // The MAC is recorded before dispatch, so even if no subjective window is
                        // visible, this pen's later 512 presses are ignored until EndAnswer.
                        m_RobotSinglewindowsList.Add(macAddr);
                        // The null test runs before Visibility is read, so a window not yet
                        // created is skipped and the next one is tried.
                        if (ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow != null &&
                            ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Visibility == System.Windows.Visibility.Visible)
                        {
                            ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.PenDoSubjectiveSubmissionReceived(macAddr, 512);
                        }
                        else if (ManageWindows.m_staticmanagewindows.m_subquestionWindow != null &&
                            ManageWindows.m_staticmanagewindows.m_subquestionWindow.Visibility == System.Windows.Visibility.Visible)
                        {
                            ManageWindows.m_staticmanagewindows.m_subquestionWindow.PenDoSubjectiveSubmissionReceived(macAddr, 512,false);
                        }
                        return;
                    }

                    #endregion  逻辑判断

                    // Turns the remaining codes into an answer string; 513 and 514 map to the
                    // configured all-wrong and all-right strings.
                    string paramStr = AnalysisObjectiveQuestionsAnswer(buttonValue);

                    // The payload sent to the windows is a two-item list: the student name, then
                    // the answer text.
                    List<string> primary = new List<string>()
                        {
                        ManageWindows.m_staticmanagewindows.FindNameByMac (sMac),
                        paramStr
                        };

                    //若蓝牙段发过来的信息为空，那么将不进行下一步操作。    //无用户名的数值
                    if (paramStr == string.Empty)
                        return;

                    // Seconds since StartAnswerQuestion stamped m_InterActionSendTime, rounded to
                    // one decimal place; for example, 12.34 s becomes 12.3.
                    double iseconds = Math.Round((DateTime.Now - SysInfoData.m_staticsysinfodata.m_InterActionSendTime).TotalSeconds, 1);
                    // Only the first visible window receives the answer. They are tested in this
                    // order: the all-answers window, the first-answer window, the class-test
                    // window (which takes nothing), then the multi-choice window.
                    if (ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Visibility == System.Windows.Visibility.Visible)
                    {
                        ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.ReceviedStuQuestionInfo(iseconds, primary);

                    }
                    else if (ManageWindows.m_staticmanagewindows.m_paperPenFirstAnswerWindow.Visibility == System.Windows.Visibility.Visible)
                    {
                        ManageWindows.m_staticmanagewindows.m_paperPenFirstAnswerWindow.ReceviedPaperPenClassInfo(iseconds, primary);
                    }
                    else if (ManageWindows.m_staticmanagewindows.m_classTestMainWindow != null
                        && ManageWindows.m_staticmanagewindows.m_classTestMainWindow.Visibility == System.Windows.Visibility.Visible)
                    {
                    }
                    else if (ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.Visibility == System.Windows.Visibility.Visible)  //多选检测
                    {
                        ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.ReceviedPaperPenClassInfo(iseconds, primary);
                    }

                }
            }
            catch (Exception e)
            {
                // Exceptions from the synchronous path end here, including those from the answer
                // parser. This block does not catch exceptions thrown inside the assembled-mode
                // task.
                InfoLog.write("回调函数中的异常：" + e.Message, true);
            }
        }
        /// <summary>
        /// 解析按键提交的客观题答案
        /// </summary>
        /// <param name="OValue"></param>
        private string AnalysisObjectiveQuestionsAnswer(int OValue)
        {
            // Codes 514 and 513 are checked before any bit parsing.
            if (OValue == 514)  //全对
            {
                return SysInfoData.m_staticsysinfodata.m_RightAnswerStr;
            }
            else if (OValue == 513)  //全错
            {
                return SysInfoData.m_staticsysinfodata.m_WrongAnswerStr;
            }

            // Convert.ToString(value, 2) gives binary digits with no leading zeros, so each
            // digit's position depends on the value's length. The loop reads positions 1 to 7 from
            // the left, and a value below 128 has too few digits, which makes Substring throw.
            string sBinary = Convert.ToString(OValue, 2);           //二进制字符串     
            string sAlphabet = SysInfoData.m_staticsysinfodata.m_StudentAnswerStr;//初始化字母表     

            // Each '0' at position i removes letter i-1; walking i downward keeps lower letter
            // positions valid after each Remove. For 704 (1011000000) and an alphabet of
            // "ABCDEFG", positions 7-4 drop G, F, E and D, positions 3 and 2 keep C and B, and
            // position 1 drops A, leaving "BC".
            for (int i = 7; i > 0; i--)
            {
                if (sBinary.Substring(i, 1) == "0")
                {
                    sAlphabet = sAlphabet.Remove(i - 1, 1);
                }
            }

            // The kept letters are reversed, so "BC" is returned as "CB".
            char[] arr = sAlphabet.ToCharArray();
            Array.Reverse(arr);
            return new string(arr);
        }
        /// <summary>
        /// 监听手触笔的批量连接状态改变事件
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>

        public void ProgressCallbackForOnlineDeviceStateCSharp(string macAddr, int state, int rssi)
        {

        }
        /// <summary>
        /// 监听设备信息状态
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>

        public void ProgressCallbackForDeviceInfoCSharp(string macAddr, int deviceState)
        {

        }


        /// <summary>
        /// 监听By笔数据的边界值间
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        public void ProgressCallbackForDataRangeCSharp(string macAddr, int length, int width, int pressureRange)
        {

        }

        /// <summary>
        /// 监听By笔的二维码数据
        /// </summary>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        public void ProgressCallbackForScanBinaryCodeCSharp(string macAddr, int BinaryCode)
        {
            string sMac = macAddr;
            int curBinaryCode = BinaryCode;
            Console.WriteLine("收到扫描绘制结果" + sMac + "    " + BinaryCode);
            if (curBinaryCode >= 1)
            {
                Console.WriteLine("收到扫描绘制结果" + sMac + "    " + curBinaryCode);
                InfoLog.write("收到扫描绘制结果" + sMac + "    " + curBinaryCode, true);
                // The callback returns at once; the task sleeps 4 s, then shows the code on the
                // pen and records it against this MAC in the classroom-test recorder.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    Thread.Sleep(4000);  //等待之前连续的waitting的时间，避免初始值显示
                    byte[] byte_mac = Encoding.Default.GetBytes(sMac);
                    //设置显示的二维码结果
                    int value = curBinaryCode;
                    setMonitorNumV2(ref byte_mac[0], ref value);

                    ClassroomTestHWBRecTool.ClassroomTestHWBRecTool.m_CTHWBRTool.SetScanBinary(sMac, curBinaryCode);
                });
            }
        }

        /// <summary>
        /// 监听手触笔的连接断开事件
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        public void ProgressCallbackForBreakConnectedCSharp()
        {

        }

        /// <summary>
        /// 监听手触笔升级进度
        /// </summary>
        /// <returns>
        /// 升级进度为0~100的整数
        /// </returns>

        public void ProgressCallbackForUpgradeFirmWareCSharp(int percent)
        {

        }
        /// <summary>
        /// 监听电子钢笔的坐标点数
        /// </summary>
        /// <param name="macAddr">mac地址</param>
        /// <param name="x">拆字后X轴第一个数</param>
        /// <param name="y">y轴第一个数</param>
        /// <param name="preasure">压力值，如果该值大于0且前一个坐标点的压力值不大于0，用户可以认为笔按下落笔状态；如果该值等于0且前一个坐标点的压力值大于0，用户可以认为笔抬起状态；如果该值等于0且前一个坐标点的压力值等于0，用户可以认为笔是在悬空状态。</param>

        public void ProgressCallbackForPenDataCSharp(string macAddr, int x, int y, int preasure)
        {
            try
            {
                // Raw forwarding needs both flags. Every sample, including hover and lift, goes to
                // the recorder unfiltered, and the per-pen history is left untouched.
                if (m_iszujuan && m_isPromiseAnswer)
                {
                    ClassroomTestHWBRecTool.ClassroomTestHWBRecTool.m_CTHWBRTool.AddWritePointData(macAddr, x, y, preasure);
                    return;
                }
                // Per-pen history is keyed by the last two bytes of the address, so two pens with
                // the same last two bytes share one slot.
                int index = GetMacIndex(macAddr);//ProgressCallbackForPenDataCSharp 数据处理很耗时间

                // A touching sample that follows a touching sample continues a stroke. The first
                // touching sample after a lift only seeds the history and raises no event.
                if (preasure > 0)
                {
                    if (preP[index] > 0)
                    {
                        // Integer division groups coordinates into 50-unit cells. (120, 260) and
                        // (149, 299) both fall in cell (2, 5) and raise nothing, while (150, 260)
                        // is in cell (3, 5) and raises the event.
                        int x0 = preX[index] / 50;//预置坐标-->拆字
                        int y0 = preY[index] / 50;

                        int x1 = x / 50;//现在坐标-->拆字
                        int y1 = y / 50;

                        // The history is updated on every touching sample, so the next comparison
                        // uses the latest point, not the last point reported.
                        preX[index] = x;//预置X  Y  P
                        preY[index] = y;
                        preP[index] = preasure;

                        // Only cell changes are reported, and the handler receives the raw x and
                        // y, not the cell.
                        if (x0 != x1 || y0 != y1)
                        {
                            string key = Convert.ToString(x0) + Convert.ToString(y0) + Convert.ToString(x1) + Convert.ToString(y1);
                            if (m_penDoInfoHandler != null)
                            {
                                m_penDoInfoHandler.Invoke(macAddr, x, y, preasure);
                            }
                        }
                    }
                    else
                    {
                        preX[index] = x;//预置X  Y  P
                        preY[index] = y;
                        preP[index] = preasure;
                    }
                }
                else
                {
                    // A sample with zero or lower pressure is always raised, so handlers see every
                    // lift and hover point. Storing it also makes the next touch start a new
                    // stroke.
                    if (m_penDoInfoHandler != null)
                    {
                        m_penDoInfoHandler.Invoke(macAddr, x, y, preasure);
                    }

                    preX[index] = x;//预置X  Y  P
                    preY[index] = y;
                    preP[index] = preasure;
                }
            }
            catch (Exception e)
            {
                InfoLog.write("【远程端】获取手触笔书写点数异常：" + e.Message, true);
            }
        }

    
 
        #region 导入手触笔动态链接库接口，参数的顺序如无特殊注明皆为
        /// <summary>
        /// 设置当连接状态发生断开时的通知函数
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "SetCallBackForStopRoutingComplete")]
        public extern static void SetCallBackForStopRoutingComplete([MarshalAs(UnmanagedType.FunctionPtr)] ProgressCallBackForStopRoutingComplete stProgressCallbackForStopRoutingComplete);

        /// <summary>
        /// 设置当连接状态发生改变进度时的通知函数
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "SetCallBackForBTA4State")]
        public extern static void SetCallBackForBTA4State([MarshalAs(UnmanagedType.FunctionPtr)] ProgressCallBackForBTA4State stProgressCallBackForBTA4State);

        /// <summary>
        /// 设置当书写状态发生改变进度时的通知函数
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "SetCallBackForPenData")]
        public extern static void SetCallBackForPenData([MarshalAs(UnmanagedType.FunctionPtr)] ProgressCallbackForPenData stProgressCallbackForPenData);

        /// <summary>
        /// 打开手教本
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "openPort")]
        public extern static int openPort();

        /// <summary>
        /// 手教本连接后台
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "connectDevice")]
        public extern static int connectDevice();

        /// <summary>
        /// 手教本断开后台
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "disconnectDevice")]
        public extern static int disconnectDevice();

        /// <summary>
        /// 获取蓝牙模块的主控版本号。主控版本号的范围为 0x00~0xFF，不同的版本代表了不同的固件支持范围
        /// </summary>
        /// <returns>
        /// 返回值为 SUCCESS 代表调用成功；其他值为版本号
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "getAPMasterVersion")]
        public extern static int getAPMasterVersion(ref byte APMasterVersion);

        /// <summary>
        /// 获取蓝牙模块的协方处理器的版本号。版本号的范围为 0x00~0xFF
        /// </summary>
        /// <returns>
        /// 返回值为 SUCCESS 代表调用成功；其他值为版本号
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "getAPSlaveVersion")]
        public extern static int getAPSlaveVersion(ref byte APSlaveVersion);

        /// <summary>
        /// 复位手教本
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "resetAP")]
        public extern static int resetAP();

        /// <summary>
        /// 启动蓝牙核心
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "initAP")]
        public extern static int initAP();

        /// <summary>
        /// 启动蓝牙核心
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "startRouting")]
        public extern static int startRouting();

        /// <summary>
        /// 停止蓝牙核心
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "stopRouting")]
        public extern static int stopRouting();

        /// <summary>
        /// 添加手教笔连接白名单
        /// </summary>
        /// <param name="macAddr">MAC地址</param>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "addAuthorizedMacAddr")]
        public extern static int addAuthorizedMacAddr(ref byte macAddr);

        /// <summary>
        /// 移除手教笔连接白名单
        /// </summary>
        /// <param name="macAddr">MAC地址</param>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "deleteAuthorizedMacAddr")]
        public extern static int deleteAuthorizedMacAddr(ref byte macAddr);

        /// <summary>
        /// 查询蓝牙笔的连接状态
        /// </summary>
        /// <param name="macAddr">MAC地址</param>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "getBTA4State")]
        public extern static int getBTA4State(ref byte macAddr);

        /// <summary>
        /// 查询蓝牙协方处理器状态
        /// </summary>
        /// <param name="BTAPStatus">状态</param>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "getBTAPStatus")]
        public extern static int getBTAPStatus(ref uint BTAPStatus);

        /// <summary>
        /// 查询蓝牙协方处理器固件版本
        /// </summary>
        /// <param name="BTAPFirmwareVersion">版本字符串</param>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "getBTAPFirmwareVersion")]
        public extern static int getBTAPFirmwareVersion(ref byte BTAPFirmwareVersion);

        /// <summary>
        /// 查询蓝牙模块的MAC地址
        /// </summary>
        /// <param name="BTMoudleMAC">地址字符串</param>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "getBTMoudleMAC")]
        public extern static int getBTMoudleMAC(ref byte BTMoudleMAC);

        /// <summary>
        /// 查询蓝牙模块的模块固件版本
        /// </summary>
        /// <param name="BTModuleFirmWareVersio">版本字符串</param>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "getBTModuleFirmWareVersion")]
        public extern static int getBTModuleFirmWareVersion(ref byte BTModuleFirmWareVersio);

        /// <summary>
        /// 获得当前连接的手触笔的个数
        /// </summary>
        /// <param name="BTMoudleMAC">连接蓝牙手触笔的个数,如果不足10个，蓝牙手触笔连接的个数为10</param>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "getAPNum")]
        public extern static int getAPNum(ref int BTMoudleMAC);

        /// <summary>
        /// 开启多选题目测试
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "turnonMultiChoice")]
        public extern static int turnonMultiChoice(ref byte macAddr);
        /// <summary>
        /// 开启多选题目测试
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "turnonMultiChoiceV2")]
        public extern static int turnonMultiChoiceV2(ref byte macAddr, ref int iMode,ref int iValue);

        /// <summary>
        /// 开启多选题目测试
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "turnonMultiChoiceV3")]
        public extern static int turnonMultiChoiceV3(ref byte macAddr, ref int iScreamNum, ref int iMode, ref int iValue);

        /// <summary>
        /// 设置蓝牙模块固件升级的进度回调
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "SetCallBackForUpgradeFirmWare")]
        public extern static void SetCallBackForUpgradeFirmWare([MarshalAs(UnmanagedType.FunctionPtr)] ProgressCallbackForUpgradeFirmWare stProgressCallbackForUpgradeFirmWare);

        /// <summary>
        /// 设置手教笔显示的数值
        /// </summary>
        /// <param name="macAddr">MAC地址</param>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "setMonitorNum")]
        public extern static int setMonitorNum(ref byte macAddr, ref int value1, ref int value2);

        /// <summary>
        /// 设置手教笔显示的数值
        /// </summary>
        /// <param name="macAddr">MAC地址</param>
        /// <returns>
        /// value 数值设置	为[0--1024]
        /// return  返回0
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "setMonitorNumV2")]
        public extern static int setMonitorNumV2(ref byte macAddr, ref int value);

        /// <summary>
        /// 关闭多选题目测试
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "turnoffMultiChoice")]
        public extern static int turnoffMultiChoice(ref byte macAddr);
        /// <summary>
        /// 关闭多选题目测试
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "turnoffMultiChoiceV2")]
        public extern static int turnoffMultiChoiceV2(ref byte macAddr);

        /// <summary>
        /// 关闭多选题目测试
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "turnoffMultiChoiceV3")]
        public extern static int turnoffMultiChoiceV3(ref byte macAddr);

        /// <summary>
        /// 固件的升级
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "upgradeFirmWare")]
        public extern static int upgradeFirmWare(ref byte path);

        /// <summary>
        /// 查手触笔是否连接上server
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "getOnlineDeviceState")]
        public extern static int getOnlineDeviceState();

        /// <summary>
        /// 蓝牙模块固件升级
        /// target：0 为控制固件，1为蓝牙核心固件，2为蓝牙连接固件
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </summary>
        [DllImport("USBAPController.dll", EntryPoint = "upgradeBluetoochModule")]
        public extern static int upgradeBluetoochModule(ref int target);

        /// <summary>
        /// 获取手触笔连接信息
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "getA4DeviceInfo")]
        public extern static int getA4DeviceInfo(ref byte macAddr);


        /// <summary>
        /// These imports, like the other per-pen calls, take the address as a reference to the
        /// first byte of its text and return an int status.
        /// </summary>
        [DllImport("USBAPController.dll", EntryPoint = "testOnCircle")]
        public extern static int testOnCircle(ref byte macAddr);

        [DllImport("USBAPController.dll", EntryPoint = "testOffCircle")]
        public extern static int testOffCircle(ref byte macAddr);
        [DllImport("USBAPController.dll", EntryPoint = "testOnLigh")]
        public extern static int testOnLigh(ref byte macAddr);

        [DllImport("USBAPController.dll", EntryPoint = "testOffLigh")]
        public extern static int testOffLigh(ref byte macAddr);

        /// int iNum 连接成功的手触笔数量 
        [DllImport("USBAPController.dll", EntryPoint = "getConnectSuccessA4Num")]
        public extern static int getConnectSuccessA4Num(ref int iNum);

        /// 值为设置的亮度值[0--10]
        [DllImport("USBAPController.dll", EntryPoint = "setLight")]
        public extern static int setLight(ref byte macAddr,ref int iLightValuue);

        /// 值为设置的亮度值[0--10]
        [DllImport("USBAPController.dll", EntryPoint = "setMonitorNumAndLight")]
        public extern static int setMonitorNumAndLight(ref byte macAddr, ref int iScreenValue, ref int iLightValuue);

        /// <summary>
        /// Takes no arguments and returns an int status; as with the other calls, a negative value
        /// can be passed to WriteErrorLog.
        /// </summary>
        [DllImport("USBAPController.dll", EntryPoint = "disableBlueModule")]
        public extern static int disableBlueModule();

        /// <summary>
        /// 扫描手触笔的二维码绘制字段
        /// </summary>
        /// <param name="macAddr">MAC地址</param>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "scanBinaryCode")]
        public extern static int scanBinaryCode(ref byte macAddr);
        /// <summary>
        /// 连接前根据某些应用场景先设置连接的手触笔
        /// </summary>
        /// <returns></returns>
        [DllImport("USBAPController.dll", EntryPoint = "searchDeviceForBundleUse")]
        public extern static int searchDeviceForBundleUse();


        /// <summary>
        /// 设置当监听电子钢笔的按键事件的通知函数
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "SetCallBackForButton")]
        public extern static void SetCallBackForButton([MarshalAs(UnmanagedType.FunctionPtr)] ProgressCallbackForButton stProgressCallbackForButton);

        /// <summary>
        /// 监听手触笔的批量连接状态改变事件，当手触笔的状态连接发生改变后，通知给上层应用，同时也会返回信号强度
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "SetCallBackForOnlineDeviceState")]
        public extern static void SetCallBackForOnlineDeviceState([MarshalAs(UnmanagedType.FunctionPtr)] ProgressCallbackForOnlineDeviceState stProgressCallbackForOnlineDeviceState);

        /// <summary>
        /// 监听设备信息状态
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "SetCallBackForDeviceInfo")]
        public extern static void SetCallBackForDeviceInfo([MarshalAs(UnmanagedType.FunctionPtr)] ProgressCallbackForDeviceInfo stProgressCallbackForDeviceInfo);

        /// <summary>
        /// 监听By笔的边界值，也就是纸张的大小等
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "SetCallBackForDataRange")]
        public extern static void SetCallBackForDataRange([MarshalAs(UnmanagedType.FunctionPtr)] ProgressCallbackForDataRange stProgressCallbackForDataRange);

        /// <summary>
        /// 配合扫描手触笔的二维码绘制字段，绘制的二维码字段将会回调给上层
        /// </summary>
        /// <returns>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        /// </returns>
        [DllImport("USBAPController.dll", EntryPoint = "SetCallBackForScanBinaryCode")]
        public extern static void SetCallBackForScanBinaryCode([MarshalAs(UnmanagedType.FunctionPtr)] ProgressCallbackForScanBinaryCode stProgressCallbackForScanBinaryCode);




        /// <summary>
        /// 设置当监听手触笔的连接断开事件
        /// </summary>
        /// 返回值为是否调用成功 -1：USBAPControll DLL未初始化
        [DllImport("USBAPController.dll", EntryPoint = "SetCallBackForBreakConnected")]
        public extern static void SetCallBackForBreakConnected([MarshalAs(UnmanagedType.FunctionPtr)] ProgressCallbackForBreakConnected stProgressCallbackForBreakConnected);

        #endregion

        /// <summary>
        /// 启动时连接手触笔
        /// </summary>
        public void StartConnectServer()
        {
            try
            {
                // A negative result is logged, but the whitelist and routing steps still run.
                int result = connectDevice();

                if (result < 0)
                {
                    WriteErrorLog(result);
                }

                // Every student MAC except the string "00:00:00:00:00:00" goes through the
                // whitelist step.
                foreach (StudentInfo item in SysInfoData.m_staticsysinfodata.m_allstulist)
                {
                    if (item.Mac != "00:00:00:00:00:00")
                    {
                        string strMac = item.Mac;
                        byte[] bytesMacAddr = Encoding.Default.GetBytes(strMac);
                        int macIndex = 0;
                        // 0x12 = 18 bytes: 17 address characters plus a final byte that stays
                        // zero, so the DLL receives a NUL-terminated string.
                        byte[] Address = new byte[0x12];
                        for (int k = 0; k < bytesMacAddr.Length; k++)
                        {
                            // Only '0'-'9', uppercase 'A'-'F', '-' and ':' are copied, so
                            // lowercase addresses never reach 17 kept
                            // characters and are never whitelisted.
                            if ((bytesMacAddr[k] >= 0x30 && bytesMacAddr[k] <= 0x39) ||
                                (bytesMacAddr[k] >= 0x41 && bytesMacAddr[k] <= 0x46) ||
                                bytesMacAddr[k] == 0x2D || bytesMacAddr[k] == 0x3A)
                            {
                                Address[macIndex] = bytesMacAddr[k];
                                macIndex++;
                            }
                            // Once 17 characters are kept, the address is whitelisted and the
                            // counter restarts; any further characters in the same string would
                            // refill the buffer from the start.
                            if (macIndex == 17)
                            {
                                // 将手触笔添加为蓝牙白名单
                                addAuthorizedMacAddr(ref Address[0]);
                                macIndex = 0;
                            }
                        }
                    }
                }

                // Routing starts only after every student address has been offered to the
                // whitelist.
                result = startRouting();

                if (result < 0)
                {
                    WriteErrorLog(result);
                }
            }
            catch (Exception ex)
            {
                RalvaRia.ObteRix.InfoLog.write("手触笔启动时错误捕获：" + ex.Message, true);
            }
        }
        /// <summary>
        /// 根据错误码打印错误日志
        /// </summary>
        /// <param name="ret">函数调用返回的错误码</param>
        void WriteErrorLog(int ret)
        {
            // Codes -1 to -3 get a generic message with the code, and -4 reports that Bluetooth is
            // not running. All other values, including non-negative ones, log nothing.
            switch (ret)
            {
                case -1:
                    RalvaRia.ObteRix.InfoLog.write("手触笔接口调用失败，错误码：-1", true);
                    break;
                case -2:
                    RalvaRia.ObteRix.InfoLog.write("手触笔接口调用失败，错误码：-2", true);
                    break;
                case -3:
                    RalvaRia.ObteRix.InfoLog.write("手触笔接口调用失败，错误码：-3", true);
                    break;
                case -4:
                    RalvaRia.ObteRix.InfoLog.write("检测到蓝牙设备没有启动，请检查蓝牙设备是否可用", true);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 开启客户端
        /// </summary>
        /// <param name="problemtype">题型 </param>
        /// <param name="mac">mac地址</param>
        public void StartMultiChoice(int problemtype,string mac)
        {
            try
            {
                // An empty MAC becomes the same "00:00:00:00:00:00" string that EndAnswer and
                // StopConnectServer pass.
                if (mac == "")
                {
                    mac = "00:00:00:00:00:00";
                }
                state = 1; //正在答题
                int largevalue = 0;
                // problemtype becomes iMode (StartAnswerQuestion sends 1 for true/false, 2 for
                // single choice, 3 for multiple choice) and iValue is 0. The MAC's bytes are
                // passed as a reference to their first element.
                int ret = turnonMultiChoiceV2(ref Encoding.Default.GetBytes(mac)[0], ref problemtype, ref largevalue);
                if (ret < 0)
                {
                    WriteErrorLog(ret);
                }
            }
            catch (Exception ex)
            {
                RalvaRia.ObteRix.InfoLog.write("手触笔连接服务端时发生的异常报错=》\r\n" + ex.Message, true);
            }
        }

        /// <summary>
        /// 关闭客户端
        /// </summary>
        public void EndAnswer()
        {
            try
            {
                // Clearing the permit stops both normal-mode answers and assembled-mode point
                // forwarding; clearing the list lets each pen submit with 512 again in the next
                // session.
                m_isPromiseAnswer = false;
                m_RobotSinglewindowsList.Clear();
                byte[] m_buf = Encoding.Default.GetBytes("00:00:00:00:00:00");
                int largevalue = 0;
                // Resets the display to 0 before the V2 choice mode is turned off.
                setMonitorNumV2(ref m_buf[0], ref largevalue);
                turnoffMultiChoiceV2(ref m_buf[0]);
            }
            catch(Exception ex)
            {
                InfoLog.write("【远程端】关闭手触笔连接服务端时异常：" + ex.Message, true);
            }
        }

        /// <summary>
        /// 开启手写答题模式
        /// </summary>
        /// <param name="paperPenAnswerTypeEnum"></param>
        public void StartAnswerQuestion(PaperPenAnswerTypeEnum paperPenAnswerTypeEnum, string mac = "",bool iszujuan=false)
        {
            try
            {
                // The mode flag is set first, so callbacks that arrive during the rest of this
                // method already follow the new path.
                m_iszujuan = iszujuan;
                if (iszujuan)
                {
                    // Assembled mode shows 111 on every connected pen and leaves the permit to
                    // each 512 press.
                    foreach (var item in m_PenDoCollection)
                    {
                        byte[] byte_mac = Encoding.Default.GetBytes(item.MAC);
                        int largevalue = 111;
                        setMonitorNumV2(ref byte_mac[0], ref largevalue);
                    }
                }
                else
                {
                    // Normal mode opens the permit immediately.
                    m_isPromiseAnswer = true;
                }
                // Subjective questions stop here, so the answer type, the send time and the pen's
                // choice mode are not set; 512 submissions still pass through the permit.
                if (paperPenAnswerTypeEnum == PaperPenAnswerTypeEnum.SubjectiveQuestions)
                {
                    return;
                }
                HandWriteBoardTool.m_HandWriteBoardTool.m_paperPenAnswerTypeEnum = paperPenAnswerTypeEnum;
                // This timestamp is the zero point for the answer times computed in the button
                // callback.
                SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;

                // Answer types without a mapping below fall back to 1.
                int type = 1;
                if (paperPenAnswerTypeEnum == PaperPenAnswerTypeEnum.Subject)
                {
                    type = 1;//判断题
                }
                else if (paperPenAnswerTypeEnum == PaperPenAnswerTypeEnum.SingleSelection)
                {
                    type = 2;//单选
                }
                else if (paperPenAnswerTypeEnum == PaperPenAnswerTypeEnum.MultipleSelection)
                {
                    type = 3;//多选
                }
                // StartMultiChoice receives the MAC given by the caller; the default empty string
                // is replaced there.
                StartMultiChoice(type,mac);
            }
            catch (Exception ex)
            {
                InfoLog.write("开启手触笔手写答题模式异常报错=》\r\n" + ex.Message, true);
            }
        }

        /// <summary>
        /// 停止连接服务端
        /// </summary>
        public void StopConnectServer()
        {
            try
            {
                // EndAnswer runs first, clearing the permit and the display. This method then
                // turns off the older choice mode, removes the whitelist entry for the same
                // address string and stops routing.
                EndAnswer(); //服务端提示断开连接

                byte[] m_buf = Encoding.Default.GetBytes("00:00:00:00:00:00");
                int ret = turnoffMultiChoice(ref m_buf[0]);

                if (ret < 0)
                {
                    WriteErrorLog(ret);
                }
                deleteAuthorizedMacAddr(ref m_buf[0]);

                stopRouting();

                // Each removed pen also removes the first entry of m_onlinestulist. If that list
                // is shorter, RemoveAt throws, the exception is logged, and the remaining pens
                // stay listed.
                while (m_PenDoCollection.Count > 0)
                {
                    m_PenDoCollection.RemoveAt(0);
                    SysInfoData.m_staticsysinfodata.m_onlinestulist.RemoveAt(0);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("关闭手触笔停止连接服务端的异常报错=》\r\n" + ex.Message, true);
            }
        }
        #endregion
    }
}
