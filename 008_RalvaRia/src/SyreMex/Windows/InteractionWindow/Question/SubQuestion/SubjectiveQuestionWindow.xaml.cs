/*
 * Runs one reusable window for four kinds of student question rounds: free answers, a
 * first-to-answer race, a random pick and picked students submitting work. SetData chooses the
 * mode in m_anstype and the student scope (all students or given groups). Messages arrive through
 * the public Recevied*, OnNewRevicePic and StudentLineChange methods, often off the UI thread, and
 * their screen work is marshalled through a Dispatcher. Commands go out through MQTTTool to group
 * topics, the all-devices category and two broadcast topics. Free-answer pictures pass through a
 * queue that AddPic drains one at a time, and uploads are admitted through a waiting list and a
 * capped uploading list. The window is never really closed; it is hidden, and ResetData returns it
 * to a blank state for the next SetData.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow;
using RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using log4net;
using MahApps.Metro.Controls;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Timer = System.Timers.Timer;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.Question.SubQuestion
{
    /// <summary>
    /// SubjectiveQuestionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SubjectiveQuestionWindow : Window
    {
        /// <summary>
        /// One free-answer submission waiting in m_PicQueue. ReceviedStuPic fills it under its lock
        /// and AddPic turns it into a picture item. Here bitmapString is a file name that AddPic
        /// appends to the upload folder path, not encoded image bytes. time is the response time
        /// already formatted with two decimals.
        /// </summary>
        struct PicObject
        {
            public string user;
            public string name;
            /// <summary>
            /// The whole "picture" token from the message. It becomes the item's StuPic, which the
            /// explain, paging and check-sync code later re-read for picture_id and picname.
            /// </summary>
            public JToken item;
            public string time;
            public string bitmapString;
            public string picture_id;
        }
        /// <summary>
        /// When true, the first-to-answer and random-pick branches of ReceviedStuPic do not
        /// broadcast their results. It is set from outside through IsOpened, and ResetData puts it
        /// back to false.
        /// </summary>
        bool m_isOpened = false;

        public bool IsOpened
        {
            set { m_isOpened = value; }
        }
        /// <summary>
        /// Number of checked picture items shown in m_countlab. It is not recomputed from the
        /// panels on every change. OnClick_CheckBox and OnClick_CheckItem adjust it, and the reset
        /// paths zero it, so any new code that changes a check state must update it as well.
        /// </summary>
        int m_selectedcount = 0;
        /// <summary>
        /// Path of the BMP that SetItemData last wrote. The student-submit branch of ReceviedStuPic
        /// reads it right after calling SetItemData in the same UI callback. If SetItemData fails,
        /// the path keeps its previous value.
        /// </summary>
        string m_imagepath;
        /// <summary>
        /// Write-only picture of the question. OnClick_ShowQuestionBtn opens it full screen.
        /// SetData hides the show-question button when no picture has been set, so the picture must
        /// be assigned before SetData for the button to stay visible.
        /// </summary>
        public System.Drawing.Image QuestionImage
        {
            set { m_questionpic = value; }
        }
        /// <summary>
        /// OnMouseLeftButtonDown_QuestionImage opens this picture full screen, but only while it is
        /// non-null, and it casts the picture to Bitmap.
        /// </summary>
        System.Drawing.Image m_stuanspic = null;
        System.Drawing.Image m_questionpic = null;
        /// <summary>
        /// Current mode, compared against the PublicValue question constants in almost every
        /// handler. A value that matches none of them makes most handlers do nothing.
        /// </summary>
        public string m_anstype;
        /// <summary>
        /// Login name of the student shown by the latest RandomStu tick. When the teacher stops the
        /// pick, it is sent together with the displayed name.
        /// </summary>
        string m_randomuser;  //随机抽取的学生用户名
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, here every 100 ms while
        /// Enabled is true. That is why RandomStu hands all of its UI work to the dispatcher.
        /// Turning Enabled on or off starts or stops the rolling name display.
        /// </summary>
        Timer m_randomTimer = new Timer(100);//随机抽人计时器
        /// <summary>
        /// True while a random pick is rolling. OnClick_CommonBtn flips it, so clicks alternate
        /// between start and stop. A student result arriving in ReceviedStuPic sets it to false, so
        /// the next click starts a new pick.
        /// </summary>
        bool m_israndomanswer = false; //是否是随机回答
        /// <summary>
        /// Becomes true once a first-to-answer round has a winner or has been closed. While it is
        /// true, ReceviedStuPic ignores further answers. Setting it inside the lock means only one
        /// answer can win.
        /// </summary>
        public bool m_answersed = false; //是否已经抢答
        /// <summary>
        /// Toggle for the first-to-answer button. SetData sets it to true after opening a round.
        /// OnClick_CommonBtn flips it before acting, so true after the flip starts a new round and
        /// false ends the current one. A winning answer sets it to false, so the next click opens a
        /// fresh round.
        /// </summary>
        bool m_isfirstanswer;  //是否第一次提交答案
        /// <summary>
        /// Counts student-submit call rounds. It goes up on each confirmed selection, is sent with
        /// the call-name request, and is zeroed by ResetData.
        /// </summary>
        int m_answertime = 0;

        /// <summary>
        /// Layout numbers used by CalculateItemsLength: a minimum gap of 7, an assumed item width
        /// of 180 and a left padding of 20. m_rowlength is the right margin given to each
        /// student-submit item.
        /// </summary>
        int m_minlength = 7;
        double m_rowlength = 7;
        int m_itemlength = 180;
        double m_panelleft = 20;
        /// <summary>
        /// Set after a title double-click toggles maximize, and cleared as soon as the mouse moves
        /// over the title with the left button held.
        /// </summary>
        bool m_doubleclick = false;
        /// <summary>
        /// Picture name of the current winner in first-to-answer or random-pick mode.
        /// ReceviedPicDone only acts on a finished upload whose name equals this value. An empty
        /// string means no winner is pending.
        /// </summary>
        string m_stupicname = "";
        /// <summary>
        /// The winner's response time in seconds. It is reported with the finished picture and
        /// becomes the upload time.
        /// </summary>
        double m_resoponstime = 0;
        /// <summary>
        /// True when SetData received group ids. It chooses between the flat m_stupanel and the
        /// grouped m_stupanel_group, and between per-group topics and the all-devices category.
        /// </summary>
        bool m_isGroupSend = false;


        /// <summary>
        /// Students taking part in the round. In group mode this is the list passed to SetData,
        /// otherwise all students. Random picks are drawn from the online students in this list,
        /// matched by Person_ID.
        /// </summary>
        List<StudentInfo> m_StuInfoList;
        List<string> m_GroupIds;
        /// <summary>
        /// Group ids as a JArray for StartRandomAnswer. SetData sets it to null first and fills it
        /// only in group mode, so non-group calls pass null.
        /// </summary>
        JArray m_GroupIdJarr = new JArray();

        /// <summary>
        /// Submitted and unsubmitted counts for the free-answer mode. SetStudentSubmit seeds the
        /// unsubmitted count with the number of participants. Each arriving picture moves one
        /// student across, with the unsubmitted count kept at zero or above. For example, with 30
        /// students, two pictures give 2 submitted and 28 unsubmitted.
        /// </summary>
        int m_alreadySubmitNum = 0;
        int m_unSubmitNum = 0;
        /// <summary>
        /// Width of one picture tile: the screen width minus 80, divided by 6. The window itself is
        /// sized to four tiles.
        /// </summary>
        double itemw;
        bool m_bRunning = false;
        public SubjectiveQuestionWindow()
        {
            // Replaces the timer created by the field initializer. No handler has been attached
            // yet; ResetData at the end of the constructor attaches RandomStu to this instance.
            m_randomTimer = new Timer(100);
            InitializeComponent();
            // Worked example for a screen 1920 wide: itemw is (1920 - 80) / 6, about 306. Width is
            // 4 tiles plus 55, about 1280. Height is three quarters of that plus 10, about 970.
            itemw = (SysInfoData.m_staticsysinfodata.m_ScreenWidth - 80) / 6;
            this.Width = (itemw * 4) + 55;
            this.Height = (this.Width * 3 / 4) + 10;
            // If the icon cannot be loaded, the error is swallowed and the window keeps its
            // default icon.
            try
            {
                Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception e)
            {

            }
            // ResetData sets named XAML controls and attaches the timer handler, so it must run
            // after InitializeComponent.
            ResetData();
        }

        /// <summary>
        /// Every close request is cancelled, so the window object lives for the whole session. The
        /// close button, HideWindow and ReceivedCloseInfo hide it instead.
        /// </summary>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            try
            {
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@==StuAnswerWindow.xaml.cs=OnWindowClosing=" + ex.Message, true);
            }
        }

        private void OnMouseLeftButtonDown_Titlelab(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove is only valid while the left button is down. It is skipped when the
                // window is maximized, so a maximized window cannot be dragged by its title.
                if (e.ButtonState == MouseButtonState.Pressed && WindowState != System.Windows.WindowState.Maximized)
                {
                    DragMove();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@==SubjectiveQuestionWindow.xaml.cs=OnMouseLeftButtonDown_Titlelab=" + ex.Message, true);
            }
        }

        private void OnMouseMove_Titlelab(object sender, MouseEventArgs e)
        {
            try
            {
                // Any drag with the left button held clears the double-click flag that
                // OnMouseDoubleClick_Titlelab set.
                if (e.LeftButton == MouseButtonState.Pressed && m_doubleclick)
                {
                    m_doubleclick = false;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@==SubjectiveQuestionWindow.xaml.cs=OnMouseMove_Titlelab=" + ex.Message, true);
            }
        }

        private void OnClick_Closebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // The confirmation dialog is modal. Nothing is torn down unless the user confirms,
                // and the dialog is closed afterwards in both cases.
                DsConfirmWindow confirmwindow = new DsConfirmWindow("窗口正在使用，确定要关闭？", "提示", "");
                ManageWindows.m_staticmanagewindows.m_alertwindow = confirmwindow;
                confirmwindow.ShowDialog();
                if (confirmwindow.Sure)
                {
                    Hide();
                    GC.Collect();
                    // Stopping the timer ends the rolling name display before the reset. The next
                    // six sends deliver two close messages, one ending picture collection and one
                    // ending the subjective question, to each of three topics so that every kind
                    // of listener receives both.
                    m_randomTimer.Enabled = false;
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientController/SendPicToMaster",
                        JsonTool.m_staticjsontool.CloseCollPicRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientBroadcast", JsonTool.m_staticjsontool.CloseCollPicRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientController/ClientBroadcast", JsonTool.m_staticjsontool.CloseCollPicRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientController/SendPicToMaster",
                        JsonTool.m_staticjsontool.CloseSubRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientBroadcast",
                        JsonTool.m_staticjsontool.CloseSubRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientController/ClientBroadcast",
                        JsonTool.m_staticjsontool.CloseSubRequire(true));
                    // After the broadcasts, the stored restore message is cleared,
                    // ClickQuestion(0) is signalled, and ResetData empties the panels, the queue
                    // and the upload lists so the next SetData starts clean.
                    MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                    ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
                    ResetData();
                }
                confirmwindow.Close();
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@==StuAnswerWindow.xaml.cs=OnClick_Closebtn=" + ex.Message, true);
            }
        }

        private void OnClick_ShowQuestionBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no question picture the click does nothing. e.Handled is set only when the
                // full-screen window is actually opened.
                if (m_questionpic == null)
                {
                    return;
                }
                e.Handled = true;
                // The full-screen window is a shared instance. It is given this window as owner,
                // reset, loaded with the question picture in single-picture mode, shown, and
                // raised from minimized to maximized if needed.
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Owner = this;
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.ResetData(false);
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.BackImg = ManageWindows.BitmapToBitmapImage((Bitmap)m_questionpic);
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Panel_Type =
                    FullScreenPicWindow.Panel_Type.TYPE_SINGLE;
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Show();
                if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.WindowState == System.Windows.WindowState.Minimized)
                {
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.WindowState = System.Windows.WindowState.Maximized;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@==SubjectiveQuestionWindow.xaml.cs=OnClick_ShowQuestionBtn=" + ex.Message, true);
            }
        }

        private void OnClick_CheckBox(object sender, RoutedEventArgs e)
        {
            try
            {
                // In group mode, each group panel checks or unchecks all of its items, and the
                // values returned by SetAllSelect are summed as the new selected count. When
                // unchecking, the total is forced to 0 whatever the panels returned.
                if (m_isGroupSend)
                {
                    int allitemnum = 0;

                    foreach (GroupPanelUserControl item in m_stupanel_group.Children)
                    {
                        allitemnum += item.SetAllSelect((bool)m_checkbox.IsChecked);
                    }
                    if (m_checkbox.IsChecked == false)
                    {
                        allitemnum = 0;
                    }
                    m_selectedcount = allitemnum;
                }
                else
                {
                    // In flat mode every item is set to match the select-all box, and the count
                    // becomes the child count or 0. Both assignments sit inside the loop, so an
                    // empty panel leaves m_selectedcount unchanged.
                    foreach (StuPictrueItem item in m_stupanel.Children)
                    {

                        if ((bool)m_checkbox.IsChecked == true)
                        {
                            item.CheckItem.IsChecked = true;
                            m_selectedcount = m_stupanel.Children.Count;
                        }
                        else
                        {
                            item.CheckItem.IsChecked = false;
                            m_selectedcount = 0;
                        }
                    }
                }
                // The count label is refreshed from m_selectedcount in both modes.
                m_countlab.Content = "已选择" + m_selectedcount + "张";
                
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@==StuAnswerWindow.xaml.cs=OnClick_CheckBox=" + ex.Message, true);
            }
        }

        private void RandomStu(object source, ElapsedEventArgs e)
        {
            try
            {
                // Runs on a timer thread. When nobody is online, the name label is blanked on the
                // UI thread and the tick ends.
                if (SysInfoData.m_staticsysinfodata.m_onlinestulist.Count == 0)
                {
                    m_stupanel.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        m_namegrid.Visibility = Visibility.Collapsed;
                        m_timegrid.Visibility = Visibility.Collapsed;
                        Panel_Appraise.Visibility = Visibility.Collapsed;
                        m_stunamelab.Visibility = Visibility.Visible;
                        m_stunamelab.Text = "";
                    }));
                    return;
                }
                m_stupanel.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // In non-group mode isexist starts true, so only group mode can stop here.
                        // Group mode stops when none of the online students appears in
                        // m_StuInfoList by Person_ID, and blanks the display through a second
                        // dispatcher call.
                        bool isexist = false;
                        if(!m_isGroupSend)
                        {
                            isexist = true;
                        }
                        foreach (StudentInfo item1 in SysInfoData.m_staticsysinfodata.m_onlinestulist)
                        {
                            foreach (StudentInfo item2 in m_StuInfoList)
                            {
                                if (item1.Person_ID == item2.Person_ID)
                                {
                                    isexist = true;
                                    break;
                                }
                            }
                            if(isexist)
                            {
                                break;
                            }
                        }
                        if(!isexist)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                try
                                {
                                    m_namegrid.Visibility = Visibility.Collapsed;
                                    m_timegrid.Visibility = Visibility.Collapsed;
                                    Panel_Appraise.Visibility = Visibility.Collapsed;
                                    m_stunamelab.Visibility = Visibility.Visible;
                                    m_stunamelab.Text = "";
                                }
                                catch (Exception ex)
                                {
                                    InfoLog.write("@@@==SubjectiveQuestionWindow.xaml.cs=RandomStu=" + ex.Message + "==" + ex.StackTrace, true);
                                }
                            }));
                            
                            return;
                        }
                        // Candidates are the online students whose Person_ID appears in
                        // m_StuInfoList. A student is added once for every matching entry, so a
                        // duplicate in m_StuInfoList doubles that student's chance.
                        List<StudentInfo> List_onlinestu = new List<StudentInfo>();
                        foreach (StudentInfo item1 in SysInfoData.m_staticsysinfodata.m_onlinestulist)
                        {
                            foreach (StudentInfo item2 in m_StuInfoList)
                            {
                                if (item1.Person_ID == item2.Person_ID)
                                {
                                    List_onlinestu.Add(item1);
                                }
                            }
                        }



                        Random r = new Random();
                        // r.Next(1, Count + 1) returns 1 to Count, so index - 1 is always valid.
                        // For example, with 3 candidates it returns 1, 2 or 3, and 2 shows the
                        // second candidate. With no candidates, r.Next(1, 1) returns 1, which
                        // exceeds the count of 0, so nothing changes.
                        int index = r.Next(1, List_onlinestu.Count + 1);
                        Trace.WriteLine(index.ToString());
                        // The Enabled check drops ticks that were queued on the dispatcher before
                        // the timer was stopped, so a late tick cannot replace the name the
                        // teacher stopped on.
                        if (index <= List_onlinestu.Count && m_randomTimer.Enabled)
                        {
                            m_namegrid.Visibility = Visibility.Collapsed;
                            m_timegrid.Visibility = Visibility.Collapsed;
                            Panel_Appraise.Visibility = Visibility.Collapsed;
                            m_stunamelab.Visibility = Visibility.Visible;
                            // The shown name and its login are stored. OnClick_CommonBtn sends
                            // both when the pick is stopped.
                            m_stunamelab.Text = List_onlinestu[index - 1].Student_Name;
                            m_randomuser = List_onlinestu[index - 1].Login_Name;
                        }
                    }));
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@==StuAnswerWindow.xaml.cs=RandomStu=" + ex.Message, true);
                Trace.WriteLine(ex.Message);
            }
        }

        private void SetItemData(string name, string imgbase64)
        {
            try
            {
                // Decodes the base64 text into a Bitmap. Invalid base64 or image data throws, the
                // error is caught and logged, and m_imagepath keeps its previous value.
                System.IO.MemoryStream imgstream = new System.IO.MemoryStream(Convert.FromBase64String(imgbase64));
                System.Drawing.Bitmap img = new Bitmap(imgstream);
                //图片文件夹路径
                string path = DateTime.Now.ToString("yyyyMMdd");
                // Pictures go into a per-day subfolder of the cache path, named with the date in
                // yyyyMMdd form. The folder is created on first use.
                if (!Directory.Exists(SysInfoData.m_staticsysinfodata.m_syscachepath + path))
                {
                    Directory.CreateDirectory(SysInfoData.m_staticsysinfodata.m_syscachepath + path);
                }
                // The file name is the current time in HH_mm_ss form, a separator, then the given
                // name. Path.GetFileName strips any directory part of that string so the file
                // stays in the day folder. The data is saved as BMP whatever extension the name
                // has. Two pictures with the same name in the same second share a path, and the
                // second overwrites the first.
                string name1 = Path.GetFileName(DateTime.Now.ToString("HH_mm_ss") + "_'" + name);
                string strpath = SysInfoData.m_staticsysinfodata.m_syscachepath + path + @"\" + name1;
                img.Save(strpath, System.Drawing.Imaging.ImageFormat.Bmp);
                // The stream stays open until Save has run, because GDI+ may read a Bitmap's
                // source stream for as long as the Bitmap is in use.
                imgstream.Close();
                m_imagepath = strpath;
            }
            catch (Exception e)
            {
                InfoLog.write("@@@==StuAnswerWindow.xaml.cs=SetItemData=" + e.Message, true);
            }
        }
        
        public void ReceviedCommonFunOprate(string json)
        {
            // The code is read before the try block, so malformed json or a missing code field
            // throws to the caller. The code is compared as text against the PublicValue
            // constants, which are turned into strings with + "".
            string code = JObject.Parse(json)["code"].ToString();
            try
            {
                // All handling is queued on the main window's dispatcher, so this method returns
                // before anything changes.
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() => {
                    try
                    {
                        if (m_anstype == PublicValue.Question_Quicker)
                        {
                            // A first-to-answer round opened from elsewhere: the window returns to
                            // the waiting state and clears the answer image, then stamps the send
                            // time and calls CopyLastInfo, as a local start does.
                            if (code.Equals(PublicValue.Opt_OpenQuestion + ""))
                            {
                                m_answersed = false;
                                m_namegrid.Visibility = Visibility.Collapsed;
                                m_timegrid.Visibility = Visibility.Collapsed;
                                Panel_Appraise.Visibility = Visibility.Collapsed;
                                m_stunamelab.Visibility = Visibility.Visible;
                                m_stunamelab.Text = "最快1位学生";
                                m_recovertext.Visibility = Visibility.Visible;
                                m_questionimage.Source = null;
                                m_commonbtn.Content = "发起抢答";

                                SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                                DataStatisticsController.m_DataStatisticsController.CopyLastInfo();
                            }
                            else if (code.Equals(PublicValue.OPT_ClosedFirstAnswer + ""))
                            {
                                // A first-to-answer round closed from elsewhere: m_answersed
                                // becomes true, so ReceviedStuPic ignores any later answers.
                                m_namegrid.Visibility = Visibility.Collapsed;
                                m_timegrid.Visibility = Visibility.Collapsed;
                                Panel_Appraise.Visibility = Visibility.Collapsed;
                                m_stunamelab.Visibility = Visibility.Visible;
                                m_stunamelab.Text = "最快3位学生";
                                m_answersed = true;
                                m_commonbtn.Content = "结束抢答";
                            }
                        }
                        else if (m_anstype == PublicValue.Question_RandomOne)
                        {
                            if (code.Equals(PublicValue.OPT_StartRandomStu + ""))//开始随机抽人
                            {
                                // A random pick started from elsewhere mirrors a local start: the
                                // timer rolls names, the answer image is cleared and the
                                // online-student list is requested again.
                                m_randomTimer.Enabled = true;
                                m_stunameborder.Visibility = Visibility.Visible;
                                m_recovertext.Visibility = Visibility.Visible;
                                m_questionimage.Source = null;
                                m_commonbtn.Content = "强制停止";
                                m_israndomanswer = true;
                                //发送在线人员信息
                                MQTTTool.m_staticmqtttool.SendMsgToTopic(DeviceGroupNameData.m_categoryall, JsonTool.m_staticjsontool.SendStuListRequire());
                                
                                DataStatisticsController.m_DataStatisticsController.CopyLastInfo();
                            }
                            else if (code.Equals(PublicValue.OPT_RandomCallDone + ""))
                            {
                                // A random pick finished from elsewhere: the timer stops and the
                                // chosen name is read from the message's name field.
                                // m_israndomanswer is set to false so the next click starts again.
                                m_randomTimer.Enabled = false;
                                m_namegrid.Visibility = Visibility.Collapsed;
                                m_timegrid.Visibility = Visibility.Collapsed;
                                Panel_Appraise.Visibility = Visibility.Collapsed;
                                m_stunamelab.Visibility = Visibility.Visible;
                                m_stunamelab.Text = JObject.Parse(json)["name"].ToString();
                                m_commonbtn.Content = "开始抽人";
                                m_israndomanswer = false;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("@@@==SubjectiveQuestionWindow.xaml.cs=ReceviedCommonFunOprate=" + ex.Message + "==" + ex.StackTrace, true);
                    }
                }));
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                InfoLog.write("@@@==StuAnswerWindow.xaml.cs=ReceviedCommonFunOprate=" + ex.Message, true);
            }
        }


        public void ReceviedStuPic(string json, double ResoponsTime)
        {
            try
            {
                // A single lock makes incoming pictures go through this method one at a time.
                // Messages that arrive while the window is hidden are dropped.
                lock (lockobject)
                {
                    if (this.Visibility == Visibility.Hidden)
                    {
                        return;
                    }
                    // The message must hold user, name and a picture object with picture, picname
                    // and picture_id. A missing field yields a null token whose ToString throws;
                    // the catch below logs it and the picture is lost.
                    string user = JObject.Parse(json)["user"].ToString();
                    string name = JObject.Parse(json)["name"].ToString();

                    JToken picture = JObject.Parse(json)["picture"];
                    string bitmapString = JObject.Parse(picture.ToString())["picture"].ToString();
                    string picName = JObject.Parse(picture.ToString())["picname"].ToString();
                    string picture_id = JObject.Parse(picture.ToString())["picture_id"].ToString();
                    if (m_anstype == PublicValue.Question_StuAns)                       //自由回答
                    {
                        // Invoke is synchronous, so the counters and unsubmitted lists are updated
                        // before the picture is queued.
                        this.Dispatcher.Invoke(new Action(() =>
                        { 
                        m_alreadySubmitNum += 1;
                        m_unSubmitNum -= 1;
                        if (m_unSubmitNum < 0)
                            m_unSubmitNum = 0;
                        Txt_AlreadySubmit.Text = "已提交：" + m_alreadySubmitNum + "人";
                        Txt_UnSubmit.Text = "未提交：" + m_unSubmitNum + "人";
                            // Removes the first occurrence of this name plus a line break from the
                            // name list, which SetStudentSubmit built one name per line.
                            Txt_NameList.Text = StaticFunctionHelper.ReplaceFirstStr(Txt_NameList.Text, name+ "\r\n", "");
                            // In group mode the student is removed by login from every group's
                            // copy in m_UnSubmitList. The loop runs backwards so RemoveAt does not
                            // skip entries. An open unsubmitted window is refreshed after each
                            // removal.
                            if (m_isGroupSend)
                            {
                                foreach (GroupInfo item in m_UnSubmitList)
                                {
                                    for (int i = item.StuList.Count - 1; i > -1; i--)
                                    {
                                        if (item.StuList[i].Login_Name == user)
                                        {
                                            item.StuList.RemoveAt(i);
                                            if (m_UnSubmitWindow.Visibility == Visibility.Visible)
                                            {
                                                m_UnSubmitWindow.SetData(m_UnSubmitList);
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }));
                        // The picture is queued. Only a picture that makes the queue length 1
                        // while no add is running starts AddPic on the thread pool. Later pictures
                        // are taken by the load-complete chain. For example, if three pictures
                        // arrive quickly, the first starts AddPic and the second and third wait
                        // until the item before them finishes loading.
                        PicObject po = new PicObject();
                        po.bitmapString = bitmapString;
                        po.picture_id = picture_id;
                        po.user = user;
                        po.name = name;
                        po.item = picture;
                        po.time = ResoponsTime.ToString("F2");
                        m_PicQueue.Enqueue(po);
                        if(m_PicQueue.Count == 1 && !m_bIsAdding)
                            Task.Run(() => AddPic());
                    }
                    else if (m_anstype == PublicValue.Question_Quicker)     //抢答
                    {
                        // Only the first answer is taken. m_answersed is tested and set inside the
                        // lock, so two answers arriving together cannot both win.
                        if (!m_answersed)
                        {
                            m_answersed = true;
                            // Shows the winner's name and time, shows the appraisal panel only in
                            // online mode, and records the picture name and time that
                            // ReceviedPicDone will look for.
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                m_namegrid.Visibility = Visibility.Visible;
                                m_timegrid.Visibility = Visibility.Visible;
                                if (!ObvoTor.SystemConfigInfo.s_IsOffline)
                                {
                                    Panel_Appraise.Visibility = Visibility.Visible;
                                }
                                m_stunamelab.Visibility = Visibility.Collapsed;
                                m_stunamelab.Text = name + Environment.NewLine + ResoponsTime + "秒";
                                m_nametextblock.Text = name;
                                m_timetextblock.Text = ResoponsTime.ToString("F2") + "秒";
                                m_stupicname = JObject.Parse(picture.ToString())["picname"].ToString();
                                m_resoponstime = ResoponsTime;
                                m_commonbtn.Content = "结束抢答";
                            }));
                            // Clearing m_isfirstanswer means the teacher's next button click opens
                            // a new round instead of closing this one.
                            m_isfirstanswer = false;
                            // Unless m_isOpened is set, the result goes to each group topic or to
                            // the all-devices category, and then to both broadcast topics.
                            if (!m_isOpened)
                            {
                                if (m_isGroupSend) //如果分组发送
                                {
                                    foreach (string item in m_GroupIds)
                                    {
                                        MQTTTool.m_staticmqtttool.SendMsgToTopic(item, JsonTool.m_staticjsontool.SendFirstAnswerDoneRequire(user, name, ""));
                                    }
                                }
                                else
                                {
                                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DeviceGroupNameData.m_categoryall, JsonTool.m_staticjsontool.SendFirstAnswerDoneRequire(user, name, ""));
                                }
                                //发送topic内接收抢答学生学生
                                MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientBroadcast", JsonTool.m_staticjsontool.SendFirstAnswerDoneRequire(user, name, ""));
                                //发送抢到最快的学生至主控和答题收集窗口
                                MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientController/ClientBroadcast", JsonTool.m_staticjsontool.SendFirstAnswerDoneRequire(user, name, ""));
                            }
                        }
                    }
                    else if (m_anstype == PublicValue.Question_RandomOne)               //随机抽人
                    {
                        // BeginInvoke returns before the display changes. This branch has no
                        // first-only guard, so each picture received in this mode replaces the
                        // shown result.
                        m_stupanel.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            m_stunamelab.Text = name;
                            m_nametextblock.Text = name;
                            m_timetextblock.Text = ResoponsTime.ToString("F2") + "秒";
                            m_namegrid.Visibility = Visibility.Visible;
                            m_timegrid.Visibility = Visibility.Visible;
                            if (!ObvoTor.SystemConfigInfo.s_IsOffline)
                            {
                                Panel_Appraise.Visibility = Visibility.Visible;
                            }
                            m_stunamelab.Visibility = Visibility.Collapsed;
                            m_stupicname = JObject.Parse(picture.ToString())["picname"].ToString();
                            m_resoponstime = ResoponsTime;
                        }));

                        // The pick is over; the next click starts a new one.
                        m_israndomanswer = false;
                        // The result is broadcast unless m_isOpened is set, using the same topic
                        // choice as the first-to-answer branch.
                        if (!m_isOpened)
                        {
                            if (m_isGroupSend) //如果分组发送
                            {
                                foreach (string item in m_GroupIds)
                                {
                                    MQTTTool.m_staticmqtttool.SendMsgToTopic(item, JsonTool.m_staticjsontool.SendRandomDoneRequire(user, name));
                                }
                            }
                            else
                            {
                                MQTTTool.m_staticmqtttool.SendMsgToTopic(DeviceGroupNameData.m_categoryall,
                                    JsonTool.m_staticjsontool.SendRandomDoneRequire(user, name));
                            }
                            //发送topic内接收抢答学生学生
                                MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientBroadcast",
                                JsonTool.m_staticjsontool.SendRandomDoneRequire(user, name));
                            //发送抢到最快的学生至主控和答题收集窗口
                            MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientController/ClientBroadcast",
                                JsonTool.m_staticjsontool.SendRandomDoneRequire(user, name));

                        }
                        

                    }
                    else if (m_anstype == PublicValue.QUESTION_STUSUBMIT)       //学生主观题
                    {
                        // In this mode bitmapString is base64 image data. SetItemData writes it to
                        // a file, and the item reads it back from m_imagepath. The checkbox text
                        // "picture_id-mode" later serves as the item name in the explain lists.
                        // The select-all box is cleared because the new item arrives unchecked.
                        m_stupanel.Dispatcher.BeginInvoke(new Action(() => {
                            SetItemData(picName, bitmapString);
                            StuPictrueItem sp = new StuPictrueItem();
                            sp.Margin = new Thickness(sp.Margin.Left, sp.Margin.Top, m_rowlength, sp.Margin.Bottom);
                            sp.Picture = ManageWindows.m_staticmanagewindows.LocalPath2BitmapSource(m_imagepath);
                            sp.CheckItem.Content = picture_id + "-" + m_anstype;
                            sp.StuUser = user;
                            sp.StuName = name;
                            sp.StuPic = picture;
                            sp.CheckItem.Click += OnClick_CheckItem;
                            m_stupanel.Children.Add(sp);
                            m_checkbox.IsChecked = false;
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@==StuAnswerWindow.xaml.cs=ReceviedStuPic=" + ex.Message, true);
            }
        }

        /// <summary>
        /// lockobject serialises ReceviedStuPic, and lobj serialises ReceviedPicDone. They are
        /// separate objects, so the two methods do not block each other.
        /// </summary>
        object lockobject = new object();
        object lobj = new object();


        #region 新的图片排序显示逻辑

        /// <summary>
        /// Queue of free-answer pictures waiting to be shown. m_bIsAdding is true while one item is
        /// being built and added, which keeps the adding sequential.
        /// </summary>
        ConcurrentQueue<PicObject> m_PicQueue = new ConcurrentQueue<PicObject>();
        bool m_bIsAdding = false;
        private void AddPic()
        {
            // Returns while an add is already running. The flag is set only after a successful
            // dequeue, so an empty queue leaves it false and the next arriving picture can start a
            // new chain.
            if (m_bIsAdding != false)
                return;

            PicObject picobj;
            if (!m_PicQueue.TryDequeue(out picobj))
            {
                return;
            }
            m_bIsAdding = true;
            // The item is built on the UI thread. In online mode the picture loads from a URI made
            // of the upload path and file name, offline through a helper reading the same path.
            // The tile is itemw wide and five sixths as high. Its load-complete event calls AddPic
            // again, which takes the next queued picture.
            this.Dispatcher.BeginInvoke(new Action(() => {
                StuPictrueItem item1 = new StuPictrueItem();
                try
                {
                    item1.Margin = new Thickness(0, 0, 0, 4);
                    if (!ObvoTor.SystemConfigInfo.s_IsOffline)
                    {
                        item1.Picture = new BitmapImage(new Uri(SysInfoData.m_staticsysinfodata.m_sysuploadpath + picobj.bitmapString));
                    }
                    else
                    {
                        item1.Picture = DSUtil.StaticFunctionHelper.GetBitmapImageFromPath(SysInfoData.m_staticsysinfodata.m_sysuploadpath + picobj.bitmapString);
                    }
                    item1.CheckItem.Content = "";
                    item1.StuUser = picobj.user;
                    item1.UploadTime = picobj.time;
                    // The display name joins the student name, a fixed label and the response time
                    // in seconds.
                    item1.StuName = picobj.name + "收集时间" + picobj.time + "秒";
                    item1.StuPic = picobj.item;
                    item1.Width = itemw;
                    item1.Height = item1.Width * 5 / 6;
                    item1.CheckItem.Click += OnClick_CheckItem;
                    item1.EVENT_PicLoadedCompleteHandler += SPI_EVENT_PicLoadedCompleteHandler;
                }
                catch (Exception ins)
                {
                    // If building the item fails, the flag is cleared and AddPic is queued again
                    // so the queue keeps moving. Execution then continues below, and the partly
                    // built item is still added.
                    InfoLog.write("@@@==AddPic StuPictrueItem==false" + ins.Message + "==" + ins.StackTrace, true);   
                    m_bIsAdding = false;
                    this.Dispatcher.BeginInvoke(new Action(AddPic));
                }

                // In group mode the student's group is looked up. The item goes into that group's
                // panel, or into a new panel sized to the window width that is appended. The flag
                // is cleared before the panel's AddPic runs.
                if (m_isGroupSend)
                {
                    GroupInfo groupinfo = StaticFunctionHelper.GetGroupInfoByUser(picobj.user);
                    try
                    {
                        bool bisexit = false;
                        foreach (GroupPanelUserControl item in m_stupanel_group.Children)
                        {
                            if (item.m_GroupInfo.GroupID == groupinfo.GroupID)
                            {
                                bisexit = true;
                                m_bIsAdding = false;
                                item.AddPic(item1);
                                
                                //还原全选框
                                m_checkbox.IsChecked = false;
                            }
                        }
                        if (!bisexit)
                        {
                            GroupPanelUserControl newitem = new GroupPanelUserControl();
                            newitem.SetWidth(this.Width);
                            newitem.SetGroupInfo(groupinfo);
                            m_bIsAdding = false;
                            newitem.AddPic(item1);
                            m_stupanel_group.Children.Add(newitem);
                        }
                    }
                    catch (Exception ex)
                    {
                        // On failure the flag is cleared and AddPic is called directly to move on
                        // to the next queued picture.
                        InfoLog.write("@@@==AddPic ==false" + ex.Message + "==" + ex.StackTrace, true);
                        m_bIsAdding = false;
                        AddPic();
                    }
                }
                else
                {
                    // In flat mode the item is appended, the select-all box is cleared because the
                    // new item is unchecked, and the flag is released.
                    m_stupanel.Children.Add(item1);
                    m_checkbox.IsChecked = false;
                    m_bIsAdding = false;
                }

            }));

        }

        /// <summary>
        /// Each item that finishes loading pulls the next queued picture. This is what keeps the
        /// one-at-a-time chain going.
        /// </summary>
        private void SPI_EVENT_PicLoadedCompleteHandler()
        {
            AddPic();
        }
        #endregion

        public void ReceviedPicDone(string json)
        {
            // The visibility check runs before taking the lock; notices for a hidden window are
            // ignored.
            if (this.Visibility != Visibility.Visible)
            {
                return;
            }
            try
            {
                lock (lobj)
                {
                    // Free-answer mode is excluded; its uploads are handled by OnNewRevicePic.
                    if (m_anstype != PublicValue.Question_StuAns)
                    {
                        // Invoke runs the body on the UI thread and waits for it, while the lock
                        // is still held.
                        m_stupanel.Dispatcher.Invoke(new Action(() =>
                        {
                            try
                            {
                                string user = JObject.Parse(json)["upload_person"].ToString();
                                string bitmapString = JObject.Parse(json)["picname"].ToString();
                                string strTime = "";
                                if (JObject.Parse(json).Property("time") != null)
                                    strTime = JObject.Parse(json)["time"].ToString();

                                // An upload record for the single picture, carrying the winner's
                                // response time, is prepared before the name check.
                                UploadStruct p = new UploadStruct();
                                p.upload_person = user;
                                p.upload_time = m_resoponstime.ToString("F2");
                                p.m_picList = new JArray();
                                p.m_picList.Add(bitmapString);
                                // Only the current winner's picture counts. For example, if
                                // m_stupicname is a.webp and a notice for b.webp arrives, the
                                // method returns without sending anything.
                                if (bitmapString != this.m_stupicname)
                                {
                                    return;
                                }
                                //发送topic内抢答学生生成的图片信息至主控和答题收集窗口
                                MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientController/ClientBroadcast",
                                    JsonTool.m_staticjsontool.SendTimeToTeacher(user, m_resoponstime, bitmapString, ""));

                                MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientBroadcast",
                                    JsonTool.m_staticjsontool.SendTimeToTeacher(user, m_resoponstime, bitmapString, ""));

                                // The picture is displayed, copied and uploaded only while no
                                // image is shown. Repeated notices for the same picture only
                                // resend the time messages above.
                                if (m_questionimage.Source == null)
                                {
                                    string syspath = SysInfoData.m_staticsysinfodata.m_sysuploadpath;
                                    if (m_stupicname == "")
                                        return;
                                    // The file must exist under the upload path. It is shown
                                    // through WebpToImage, copied into the per-session folder, and
                                    // then handed to StartUpload.
                                    if (File.Exists(syspath + @"\" + m_stupicname))
                                    {
                                        m_recovertext.Visibility = Visibility.Collapsed;
                                        m_questionimage.Source = WebUtil.WebpToImage(syspath + @"\" + m_stupicname);
                                        string srcpath = SysInfoData.m_staticsysinfodata.m_sysuploadpath + m_stupicname;
                                        string str_stuname = UserInfo.s_person_name;
                                        string selectedclassname = SysInfoData.m_staticsysinfodata.m_currentclassname;
                                        string picpath = PublicValue.LOCALPATH_SPECITY_FILE;
                                        // Copy target: the system file path, then the signed-in
                                        // person's name, the current class name, the session start
                                        // time and a fixed subfolder. The folder is created if it
                                        // is missing.
                                        string Savepath = SysInfoData.m_staticsysinfodata.m_sysfilepath + str_stuname + @"\" + selectedclassname + @"\" + SysInfoData.m_staticsysinfodata.m_DTStartTime + @"\" + picpath;
                                        if (!Directory.Exists(Savepath))
                                        {
                                            Directory.CreateDirectory(Savepath);
                                        }
                                        // The copied file is named with the user and a separator
                                        // before the picture name. GetFileName keeps the result a
                                        // single file name.
                                        string Copypath = Savepath + @"\" + Path.GetFileName(user + @"——" + m_stupicname);
                                        FileCopyTool.m_FileCopyTool.StartCopy(srcpath, Copypath, true);
                                        //开始上传这个图片
                                        UploadPicClass.m_UploadPicClass.StartUpload(p);
                                    }
                                    else
                                    {
                                        // When the file is missing, a non-modal alert is shown and
                                        // the image stays empty, so a later matching notice can
                                        // try again.
                                        DsAlertWindow alertwindow = new DsAlertWindow("提示", "没有找到答案图片", "确定");
                                        ManageWindows.m_staticmanagewindows.m_alertwindow = alertwindow;
                                        alertwindow.Show();
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                InfoLog.write("@@@==DsAnswerWindow.xaml.cs=ReceviedPicDone=1=" + ex.Message + "==" + ex.StackTrace, true);
                            }
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                InfoLog.write("@@@==DsAnswerWindow.xaml.cs=ReceviedPicDone=1=" + ex.Message, true);
            }

        }

        //界面重设方法
        public void ResetFormData(bool isClear)
        {
            // isClear true wipes the panels and everything ResetData covers. false keeps the
            // pictures and only clears their checks, zeroes the count, hides the common button and
            // hides the name border.
            try
            {
                if (isClear)
                {
                    m_stupanel.Children.Clear();
                    m_stupanel_group.Children.Clear();
                    m_selectedcount = 0;
                    m_countlab.Content = "已选择0张";
                    m_checkbox.IsChecked = false;
                    ResetData();
                }
                else
                {
                    if (m_isGroupSend)
                    {
                        foreach (GroupPanelUserControl item in m_stupanel_group.Children)
                        {
                            item.SetAllSelect(false);
                        }
                    }
                    else
                    {
                        foreach (StuPictrueItem item in m_stupanel.Children)
                        {

                            if (item.CheckItem.IsChecked == true)
                            {
                                item.CheckItem.IsChecked = false;
                            }
                        }
                    }
                    m_selectedcount = 0;
                    m_countlab.Content = "已选择0张";
                    m_checkbox.IsChecked = false;
                    m_commonbtn.Visibility = Visibility.Collapsed;
                    m_stunameborder.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@@==SubjectiveQuestionWindow.xaml.cs=ResetFormData=" + ex.Message, true);
            }
        }

        private void OnClick_CheckItem(object sender, EventArgs e)
        {
            try
            {
                // The sender must be a CheckBox. Its state has already been flipped by the click
                // when this runs. Unchecking turns off the select-all box and lowers the count by
                // one.
                if(((CheckBox)sender).IsChecked == false)
                {
                    if ((bool)m_checkbox.IsChecked)
                    {
                        m_checkbox.IsChecked = false;
                    }
                    m_selectedcount -= 1;
                }
                else
                {
                    // Checking scans every item. If all are now checked, the select-all box is set
                    // and the count is recomputed from the totals; otherwise the count goes up by
                    // one. For example, with 5 items and 3 checked, checking a fourth gives 4, and
                    // checking the fifth makes all checked, so the count is set to 5.
                    bool allselect = true;
                    if (m_isGroupSend)
                    {
                        foreach (GroupPanelUserControl item in m_stupanel_group.Children)
                        {
                            if (!item.GetIsAllSelect())
                            {
                                allselect = false;
                            }
                        }
                    }
                    else
                    {
                        foreach (StuPictrueItem item in m_stupanel.Children)
                        {
                            if (item.CheckItem.IsChecked == false)
                            {
                                allselect = false;
                            }
                        }
                    }

                    if (allselect)
                    {
                        m_checkbox.IsChecked = true;
                        if (m_isGroupSend)
                        {
                            // In group mode the total is the sum of each panel's GetItemNum.
                            m_selectedcount = 0;
                            foreach (GroupPanelUserControl item in m_stupanel_group.Children)
                            {
                                m_selectedcount += item.GetItemNum();
                            }
                        }
                        else
                        {
                            m_selectedcount = m_stupanel.Children.Count;
                        }
                    }
                    else
                    {
                        m_selectedcount += 1;
                        
                    }
                }
                m_countlab.Content = "已选择" + m_selectedcount + "张";
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@==StuAnswerWindow.xaml.cs=OnClick_CheckItem=" + ex.Message, true);
            }
        }

        public void ReceivedCloseInfo(string json)
        {
            try
            {
                // IsClose is read with bool.Parse, which accepts true or false in any letter case.
                // Any other text throws, and the outer catch logs it. Only true closes the window.
                string isclose_str = JObject.Parse(json)["IsClose"].ToString();
                bool isclose = bool.Parse(isclose_str);
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        if (isclose)
                        {
                            // Closes the last alert dialog recorded in m_alertwindow and hides the
                            // student selection, full-screen and unsubmitted windows if they are
                            // showing.
                            if (ManageWindows.m_staticmanagewindows.m_alertwindow != null)
                            {
                                ManageWindows.m_staticmanagewindows.m_alertwindow.Close();
                            }
                            if (ManageWindows.m_staticmanagewindows.m_selectstudentswindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_selectstudentswindow.HideWindow();
                            }
                            if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                            }
                            if (m_UnSubmitWindow.Visibility == Visibility.Visible)
                            {
                                m_UnSubmitWindow.Hide();
                            }
                            // The window is hidden, its panels and count cleared, the timer
                            // stopped and ResetData run. Then the minimized-window entry is
                            // removed and ClickQuestion(0) is signalled.
                            Hide();
                            GC.Collect();
                            m_stupanel.Children.Clear();
                            m_stupanel_group.Children.Clear();
                            m_selectedcount = 0;
                            m_countlab.Content = "已选择0张";
                            m_checkbox.IsChecked = false;
                            m_randomTimer.Enabled = false;
                            ResetData();

                            ManageWindows.m_staticmanagewindows.m_mainwindow.ForceRemoveEvent(MiniMizeWindowType.QUESTION);

                            ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("@@@@==SubjectiveQuestionWindow.xaml.cs=ReceivedCloseInfo=" + ex.Message + "==" + ex.StackTrace, true);
                    }
                }));
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@@==SubjectiveQuestionWindow.xaml.cs=ReceivedCloseInfo=" + ex.Message, true);
            }
        }

        public void SetData(string anstype, List<StudentInfo> stulist = null, List<string> groupids = null)
        {
            try
            {
                // Group mode depends only on whether groupids is non-null. stulist is used as the
                // participant list only in group mode, though the free-answer branch also passes
                // it to SetStudentSubmit.
                m_isGroupSend = groupids != null;
                m_GroupIdJarr = null;
                if (m_isGroupSend)
                {
                    m_StuInfoList = stulist;
                    m_GroupIds = groupids;
                    m_GroupIdJarr = new JArray();
                    foreach (string item in m_GroupIds)
                    {
                        m_GroupIdJarr.Add(item);
                    }
                }
                else
                {
                    m_StuInfoList = SysInfoData.m_staticsysinfodata.m_allstulist;
                }
                m_anstype = anstype;
                // The question button is hidden when no question picture was set. ResetData makes
                // it visible again for the next round.
                if (m_questionpic == null)
                {
                    m_showquestionbtn.Visibility = Visibility.Collapsed;
                }
                // Free answer: CheckIsGroup builds the group lists and panel visibility, and
                // SetStudentSubmit seeds the counters and name list. The title gets a collecting
                // suffix, and the common button and name border are hidden.
                if (anstype == PublicValue.Question_StuAns)
                {
                    CheckIsGroup(stulist, groupids);
                    SetStudentSubmit(stulist);
                    m_commonbtn.Visibility = Visibility.Collapsed;
                    m_titlelab.Content = m_anstype + "(收集中...)";
                    m_stunameborder.Visibility = Visibility.Collapsed;
                    m_answersborder.Visibility = Visibility.Collapsed;
                    m_recovertext.Visibility = Visibility.Collapsed;
                    
                    Txt_AlreadySubmit.Visibility = Visibility.Visible;
                }
                else if (anstype == PublicValue.Question_Quicker)
                {
                    // First-to-answer: the selection and explain controls are hidden and a round
                    // opens at once. m_isfirstanswer is set to true, so the first button click
                    // ends this round.
                    m_commonbtn.Content = "结束抢答";
                    m_titlelab.Content = m_anstype;
                    m_answersed = false;
                    m_countlab.Visibility = Visibility.Collapsed;
                    m_UnSubmitBtn.Visibility = Visibility.Collapsed;
                    m_explainbtn.Visibility = Visibility.Collapsed;
                    m_checkbox.Visibility = Visibility.Collapsed;
                    grid_AllSend.Visibility = Visibility.Collapsed;
                    grid_GroupSend.Visibility = Visibility.Collapsed;
                    Txt_AlreadySubmit.Visibility = Visibility.Collapsed;
                    m_stunameborder.Visibility = Visibility.Visible;
                    m_answersborder.Visibility = Visibility.Visible;
                    m_recovertext.Visibility = Visibility.Visible;
                    m_namegrid.Visibility = Visibility.Collapsed;
                    m_timegrid.Visibility = Visibility.Collapsed;
                    Panel_Appraise.Visibility = Visibility.Collapsed;
                    m_stunamelab.Visibility = Visibility.Visible;
                    m_stunamelab.Text = "最快1位学生";
                    m_answersed = false;
                    m_commonbtn.Content = "发起抢答";
                    m_isfirstanswer = true;
                    // In group mode each group topic gets the plain request, while the client
                    // broadcast topic gets a version that carries the group ids. The controller
                    // topic always gets the plain request.
                    if (m_isGroupSend)
                    {
                        foreach (string item in m_GroupIds)
                        {
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(item, JsonTool.m_staticjsontool.SendFirstAnswerRequire());
                        }
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientBroadcast", JsonTool.m_staticjsontool.SendFirstAnswerRequire(m_GroupIds));
                    }
                    else
                    {
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(DeviceGroupNameData.m_categoryall, JsonTool.m_staticjsontool.SendFirstAnswerRequire());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientBroadcast", JsonTool.m_staticjsontool.SendFirstAnswerRequire());
                    }

                    MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientController/ClientBroadcast",  JsonTool.m_staticjsontool.SendFirstAnswerRequire());
                    // ClearCode19_22_28_21 runs after the requests are sent.
                    MQTTTool.m_staticmqtttool.ClearCode19_22_28_21();
                }
                else if (anstype == PublicValue.Question_RandomOne)
                {
                    // Random pick: the online-student list is requested and the start message is
                    // sent. The timer starts rolling at once, and m_israndomanswer is set to true
                    // so the first button click stops the pick.
                    m_commonbtn.Content = "开始抽人";
                    m_titlelab.Content = m_anstype;
                    m_countlab.Visibility = Visibility.Collapsed;
                    m_UnSubmitBtn.Visibility = Visibility.Collapsed;
                    m_explainbtn.Visibility = Visibility.Collapsed;
                    m_checkbox.Visibility = Visibility.Collapsed;
                    grid_AllSend.Visibility = Visibility.Collapsed;
                    grid_GroupSend.Visibility = Visibility.Collapsed;
                    Txt_AlreadySubmit.Visibility = Visibility.Collapsed;
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DeviceGroupNameData.m_categoryall, JsonTool.m_staticjsontool.SendStuListRequire());
                    if (m_isGroupSend)
                    {
                        // In group mode the client broadcast topic gets the group ids both as a
                        // JArray and as a list, and each group topic gets the JArray form.
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientBroadcast", JsonTool.m_staticjsontool.StartRandomAnswer(m_isGroupSend, m_GroupIdJarr ,m_GroupIds));
                        foreach (string item in m_GroupIds)
                        {
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(item, JsonTool.m_staticjsontool.StartRandomAnswer(m_isGroupSend, m_GroupIdJarr));
                        }
                    }
                    else
                    {
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientBroadcast", JsonTool.m_staticjsontool.StartRandomAnswer());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(DeviceGroupNameData.m_categoryall, JsonTool.m_staticjsontool.StartRandomAnswer(m_isGroupSend, m_GroupIdJarr));
                    }
                    
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientController/ClientBroadcast", JsonTool.m_staticjsontool.StartRandomAnswer());
                    // ClearCode997_18_22_28_47 runs after the start messages are sent.
                    MQTTTool.m_staticmqtttool.ClearCode997_18_22_28_47();
                    m_stunameborder.Visibility = Visibility.Visible;
                    m_answersborder.Visibility = Visibility.Visible;
                    m_recovertext.Visibility = Visibility.Visible;
                    m_randomTimer.Enabled = true;
                    m_commonbtn.Content = "强制停止";
                    m_israndomanswer = true;
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("@@@@==SubjectiveQuestionWindow.xaml.cs=SetData=" + ex.Message, true);
            }
            
        }


        /// <summary>
        /// 计算学生是否是分组的
        /// </summary>
        /// <param name="list"></param>
        public void CheckIsGroup(List<StudentInfo> list = null, List<string> groupids = null)
        {
            try
            {
                // Both lists are rebuilt on every call. Each group id takes the first matching
                // group in m_grouplist, and ids with no match are skipped.
                m_SendList.Clear();
                m_UnSubmitList.Clear();
                if (groupids != null)
                {
                    m_isGroupSend = true;
                    foreach (string groupid in groupids)
                    {
                        foreach (GroupInfo groupinfo in SysInfoData.m_staticsysinfodata.m_grouplist)
                        {
                            if (groupinfo.GroupID == groupid)
                            {
                                m_SendList.Add(groupinfo);

                                // The unsubmitted list holds copies of each group and of each
                                // student record. Removing submitted students from it therefore
                                // leaves the shared group list untouched.
                                GroupInfo gi = new GroupInfo();
                                gi.GroupName = groupinfo.GroupName;
                                gi.GroupID = groupinfo.GroupID;
                                foreach (StudentInfo stuinfo in groupinfo.StuList)
                                {
                                    StudentInfo stu = new StudentInfo();
                                    stu.Login_Name = stuinfo.Login_Name;
                                    stu.AppAvatarFileid = stuinfo.AppAvatarFileid;
                                    stu.AvatarFileLocalPath = stuinfo.AvatarFileLocalPath;
                                    stu.AvatarFileid = stuinfo.AvatarFileid;
                                    stu.Class_ID = stuinfo.Class_ID;
                                    stu.Online = stuinfo.Online;
                                    stu.Person_ID = stuinfo.Person_ID;
                                    stu.Sex = stuinfo.Sex;
                                    stu.Student_Name = stuinfo.Student_Name;
                                    stu.Mac = stuinfo.Mac;
                                    stu.IsChecked = stuinfo.IsChecked;
                                    gi.StuList.Add(stu);
                                }
                                m_UnSubmitList.Add(gi);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    m_isGroupSend = false;
                }
                // Group mode shows the grouped panel and the unsubmitted button; otherwise the
                // flat panel is shown.
                if (m_isGroupSend)
                {
                    grid_GroupSend.Visibility = Visibility.Visible;
                    grid_AllSend.Visibility = Visibility.Collapsed;
                    m_UnSubmitBtn.Visibility = Visibility.Visible;
                }
                else
                {
                    grid_GroupSend.Visibility = Visibility.Collapsed;
                    grid_AllSend.Visibility = Visibility.Visible;
                    m_UnSubmitBtn.Visibility = Visibility.Collapsed;
                }
                
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@@==SubjectiveQuestionWindow.xaml.cs=CheckIsGroup=" + ex.Message + "==" + ex.StackTrace, true);
            }

        }

        public void SetStudentSubmit(List<StudentInfo> list = null)
        {
            // A null list means all students. The unsubmitted count becomes the list size. Names
            // are appended one per line, so the name list relies on ResetData having emptied it
            // first.
            if(list == null)
            {
                list = SysInfoData.m_staticsysinfodata.m_allstulist;
            }
            m_alreadySubmitNum = 0;
            m_unSubmitNum = list.Count;
            Txt_AlreadySubmit.Text = "已提交：0人";
            Txt_UnSubmit.Text = "未提交：" + m_unSubmitNum + "人";
            foreach (StudentInfo item in list)
            {
                Txt_NameList.Text += item.Student_Name + "\r\n";
            }
        }

        public void HideWindow()
        {
            try
            {
                // Hides the child windows and this window, resets all state and signals
                // ClickQuestion(0). The random timer's Enabled state is left as it is.
                if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                }
                if (ManageWindows.m_staticmanagewindows.m_selectstudentswindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_selectstudentswindow.HideWindow();
                }
                if (m_UnSubmitWindow.Visibility == Visibility.Visible)
                {
                    m_UnSubmitWindow.Hide();
                }
                Hide();
                GC.Collect();
                
                ResetData();

                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
            }
            catch(Exception ex)
            {
                InfoLog.write("@@@==SubjectiveQuestionWindow.xaml.cs=HideWindow=" + ex.Message, true);
            }
        }

        public void ReceivedExplainInfo(string json)
        {
            try
            {
                // Ignored while the window is hidden.
                if (this.Visibility == Visibility.Hidden)
                {
                    return;
                }
                m_stupanel.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                        {
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("@@@==SubjectiveQuestionWindow.xaml.cs=ReceivedExplainInfo=3=" + ex.Message + "==" + ex.StackTrace, true);
                    }
                }));

                // The explain window keeps six parallel lists. Entries at the same index describe
                // the same picture, so they are cleared together and always filled together.
                ManageWindows.m_staticmanagewindows.m_explainwindow.PicList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.ItemNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.StuUserList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.PicNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.StuNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.PicIDList.Clear();
                // Each entry's picture field is JSON text that is parsed again for the file name,
                // id and picture name. An entry is matched to an existing item by user; if no item
                // matches, nothing is added for it.
                foreach (JToken DataItem in JObject.Parse(json)["MyDataArray"].ToArray())
                {
                    string user = JObject.Parse(DataItem.ToString())["user"].ToString();
                    string name = JObject.Parse(DataItem.ToString())["name"].ToString();
                    string picture = JObject.Parse(DataItem.ToString())["picture"].ToString();
                    string bitmapString = JObject.Parse(picture.ToString())["picture"].ToString();
                    string picture_id = JObject.Parse(picture.ToString())["picture_id"].ToString();
                    string picName = JObject.Parse(picture.ToString())["picname"].ToString();
                    
                    if(m_isGroupSend)
                    {
                        // The group path fills the lists synchronously with Invoke. The flat path
                        // queues its work with BeginInvoke and catches its own errors.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            foreach (GroupPanelUserControl item1 in m_stupanel_group.Children)
                            {
                                foreach (StuPictrueItem item in item1.GetAllItems())
                                {
                                    if (item.StuUser == user)
                                    {
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.PicList.Add(item.Picture);
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.ItemNameList.Add(item.CheckItem.Content.ToString());
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.StuUserList.Add(item.StuUser);
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.StuNameList.Add(name);
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.PicNameList.Add(picName);
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.PicIDList.Add(picture_id);
                                        break;
                                    }
                                }
                            }
                        }));
                    }
                    else
                    {

                        m_stupanel.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {

                                foreach (StuPictrueItem item in m_stupanel.Children)
                                {
                                    if (item.StuUser == user)
                                    {
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.PicList.Add(item.Picture);
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.ItemNameList.Add(item.CheckItem.Content.ToString());
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.StuUserList.Add(item.StuUser);
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.PicNameList.Add(picName);
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.StuNameList.Add(name);
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.PicIDList.Add(picture_id);
                                        break;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                InfoLog.write("@@@==SubjectiveQuestionWindow.xaml.cs=ReceivedExplainInfo=2=" + ex.Message, true);
                            }
                        }));
                    }
                    
                }
                // Queued on the main window's dispatcher: removes the minimized entry, hides this
                // window, sets Type before SetData, then shows the explain window in normal state.
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        ManageWindows.m_staticmanagewindows.m_mainwindow.ForceRemoveEvent(MiniMizeWindowType.QUESTION);
                        Hide();
                        GC.Collect();
                        ManageWindows.m_staticmanagewindows.m_explainwindow.Type = m_anstype;
                        ManageWindows.m_staticmanagewindows.m_explainwindow.SetData();
                        ManageWindows.m_staticmanagewindows.m_explainwindow.Show();
                        ManageWindows.m_staticmanagewindows.m_explainwindow.WindowState = WindowState.Normal;
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("@@@==SubjectiveQuestionWindow.xaml.cs=ReceivedExplainInfo=4=" + ex.Message + "==" + ex.StackTrace, true);
                    }
                }));
            }
            catch(Exception ex)
            {
                InfoLog.write("@@@==SubjectiveQuestionWindow.xaml.cs=ReceivedExplainInfo=1=" + ex.Message, true);
            }
        }

        private void OnClick_CommonBtn(object sender, RoutedEventArgs e)
        {
            try
            {

                // Every click stamps the interaction send time, whatever the mode.
                SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                if(m_anstype == PublicValue.Question_Quicker)
                {
                    // The winner's picture name is cleared before each toggle, so ReceviedPicDone
                    // ignores pictures from an earlier round.
                    m_stupicname = "";
                    m_resoponstime = 0;
                    // Flips the round state. Right after SetData the flag is true, so the first
                    // click flips it to false and ends the round. After a winner arrives it is
                    // false, so a click flips it to true and opens a new round.
                    m_isfirstanswer = !m_isfirstanswer;
                    if (m_isfirstanswer)
                    {
                        m_answersed = false;
                        m_commonbtn.Content = "发起抢答";
                        m_namegrid.Visibility = Visibility.Collapsed;
                        m_timegrid.Visibility = Visibility.Collapsed;
                        Panel_Appraise.Visibility = Visibility.Collapsed;
                        m_stunamelab.Visibility = Visibility.Visible;
                        m_stunamelab.Text = "最快1位学生";
                        m_recovertext.Visibility = Visibility.Visible;
                        m_questionimage.Source = null;
                        if (m_isGroupSend)
                        {
                            foreach (string item in m_GroupIds)
                            {
                                MQTTTool.m_staticmqtttool.SendMsgToTopic(item, JsonTool.m_staticjsontool.SendFirstAnswerRequire());
                            }
                            MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientBroadcast", JsonTool.m_staticjsontool.SendFirstAnswerRequire(m_GroupIds));
                        }
                        else
                        {
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(DeviceGroupNameData.m_categoryall, JsonTool.m_staticjsontool.SendFirstAnswerRequire());
                            MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientBroadcast", JsonTool.m_staticjsontool.SendFirstAnswerRequire());
                        }
                        
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientController/ClientBroadcast", JsonTool.m_staticjsontool.SendFirstAnswerRequire());
                        MQTTTool.m_staticmqtttool.ClearCode19_22_28_21();

                        // A new round also sends the requests to the group or all-devices topics
                        // and the broadcast topics, clears the stored codes, and calls
                        // CopyLastInfo.
                        DataStatisticsController.m_DataStatisticsController.CopyLastInfo();
                    }
                    else
                    {
                        // Ending the round sets m_answersed so later answers are ignored, and
                        // sends the close message to the same set of topics.
                        m_answersed = true;
                        m_commonbtn.Content = "结束抢答";
                        m_namegrid.Visibility = Visibility.Collapsed;
                        m_timegrid.Visibility = Visibility.Collapsed;
                        Panel_Appraise.Visibility = Visibility.Collapsed;
                        m_stunamelab.Visibility = Visibility.Visible;
                        m_stunamelab.Text = "最快3位学生";
                        if (m_isGroupSend)
                        {
                            foreach (string item in m_GroupIds)
                            {
                                MQTTTool.m_staticmqtttool.SendMsgToTopic(item, JsonTool.m_staticjsontool.CloseAnswerDoneRequire());
                            }
                            MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientBroadcast", JsonTool.m_staticjsontool.CloseAnswerDoneRequire(m_GroupIds));
                        }
                        else
                        {
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(DeviceGroupNameData.m_categoryall, JsonTool.m_staticjsontool.CloseAnswerDoneRequire());
                            MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientBroadcast", JsonTool.m_staticjsontool.CloseAnswerDoneRequire());
                        }
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientController/ClientBroadcast", JsonTool.m_staticjsontool.CloseAnswerDoneRequire());
                    }
                }
                else if(m_anstype == PublicValue.Question_RandomOne)
                {
                    m_stupicname = "";
                    m_resoponstime = 0;
                    // Flips between starting and stopping a random pick; the flag's new value
                    // chooses the branch.
                    m_israndomanswer = !m_israndomanswer;
                    if(m_israndomanswer)
                    {
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(DeviceGroupNameData.m_categoryall, JsonTool.m_staticjsontool.SendStuListRequire());
                        // With nobody online, an alert is shown modally and both flags are put
                        // back, so the next click tries to start again.
                        if(SysInfoData.m_staticsysinfodata.m_onlinestulist.Count == 0)
                        {
                            DsAlertWindow alertwindow = new DsAlertWindow("提示", "当前没有人员在线，无法进行此操作", "确定");
                            ManageWindows.m_staticmanagewindows.m_alertwindow = alertwindow;
                            alertwindow.ShowDialog();
                            m_israndomanswer = false;
                            m_randomTimer.Enabled = false;
                            return;
                        }
                        // In group mode at least one online student must appear in m_StuInfoList
                        // by Person_ID; otherwise the same alert-and-revert path runs.
                        if(m_isGroupSend)
                        {
                            bool isinclude = false;
                            foreach (StudentInfo item1 in SysInfoData.m_staticsysinfodata.m_onlinestulist)
                            {
                                foreach (StudentInfo item2 in m_StuInfoList)
                                {
                                    if (item1.Person_ID == item2.Person_ID)
                                    {
                                        isinclude = true;
                                        break;
                                    }
                                }
                                if(isinclude)
                                {
                                    break;
                                }
                            }
                            if (!isinclude)
                            {
                                DsAlertWindow alertwindow = new DsAlertWindow("提示", "当前没有参与此项活动的学生在线，无法进行此操作", "确定");
                                ManageWindows.m_staticmanagewindows.m_alertwindow = alertwindow;
                                alertwindow.ShowDialog();
                                m_randomTimer.Enabled = false;
                                m_israndomanswer = false;
                                return;
                            }
                        }
                       
                        // Starting: the timer begins rolling names, the answer image is cleared,
                        // and start messages go out with the group ids where needed.
                        m_randomTimer.Enabled = true;
                        m_stunameborder.Visibility = Visibility.Visible;
                        m_recovertext.Visibility = Visibility.Visible;
                        m_questionimage.Source = null;
                        m_commonbtn.Content = "强制停止";
                        if(m_isGroupSend)
                        {
                            foreach (string item in m_GroupIds)
                            {
                                MQTTTool.m_staticmqtttool.SendMsgToTopic(item, JsonTool.m_staticjsontool.StartRandomAnswer(m_isGroupSend, m_GroupIdJarr));
                            }
                            MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientBroadcast", JsonTool.m_staticjsontool.StartRandomAnswer(m_isGroupSend, m_GroupIdJarr, m_GroupIds));
                        }
                        else
                        {
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(DeviceGroupNameData.m_categoryall, JsonTool.m_staticjsontool.StartRandomAnswer(m_isGroupSend, m_GroupIdJarr));
                            MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientBroadcast", JsonTool.m_staticjsontool.StartRandomAnswer(m_isGroupSend, m_GroupIdJarr));
                        }
                        
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientController/ClientBroadcast", JsonTool.m_staticjsontool.StartRandomAnswer(m_isGroupSend, m_GroupIdJarr));
                        MQTTTool.m_staticmqtttool.ClearCode997_18_22_28_47();
                        
                        DataStatisticsController.m_DataStatisticsController.CopyLastInfo();
                    }
                    else
                    {
                        // Stopping: the name left on the label is the result.
                        m_randomTimer.Enabled = false;
                        m_commonbtn.Content = "开始抽人";
                        // With an empty label, only the controller topic is told, with the login
                        // from m_randomuser and an empty name. Otherwise the result goes to the
                        // group or all-devices topics, the client broadcast topic and the
                        // controller topic.
                        if(m_stunamelab.Text.ToString().Equals(""))
                        {
                            MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientController/ClientBroadcast", JsonTool.m_staticjsontool.SendRandomStuRequire(m_randomuser, m_stunamelab.Text.ToString()));
                        }
                        else
                        {
                            if (m_isGroupSend)
                            {
                                foreach (string item in m_GroupIds)
                                {
                                    MQTTTool.m_staticmqtttool.SendMsgToTopic(item, JsonTool.m_staticjsontool.SendRandomStuRequire(m_randomuser, m_stunamelab.Text.ToString()));
                                }
                                MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientBroadcast", JsonTool.m_staticjsontool.SendRandomStuRequire(m_randomuser, m_stunamelab.Text.ToString(), m_GroupIds));
                            }
                            else
                            {
                                MQTTTool.m_staticmqtttool.SendMsgToTopic(DeviceGroupNameData.m_categoryall, JsonTool.m_staticjsontool.SendRandomStuRequire(m_randomuser, m_stunamelab.Text.ToString()));
                                MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientBroadcast", JsonTool.m_staticjsontool.SendRandomStuRequire(m_randomuser, m_stunamelab.Text.ToString()));
                            }
                            MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientController/ClientBroadcast", JsonTool.m_staticjsontool.SendRandomStuRequire(m_randomuser, m_stunamelab.Text.ToString()));
                        }
                        
                    }
                }
                else if(m_anstype == PublicValue.QUESTION_STUSUBMIT)
                {
                    // Student submit: the student list is requested and the selection dialog is
                    // shown modally. Only a confirmed choice raises the round number and sends the
                    // call-name request to three topics.
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientBroadcast", JsonTool.m_staticjsontool.SendStuListRequire());
                    ManageWindows.m_staticmanagewindows.m_selectstudentswindow.SetData();
                    ManageWindows.m_staticmanagewindows.m_selectstudentswindow.ShowDialog();
                    if (ManageWindows.m_staticmanagewindows.m_selectstudentswindow.ClickSureBtn)
                    {
                        m_answertime++;
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(DeviceGroupNameData.m_categoryall, JsonTool.m_staticjsontool.SendCallNameRequire(m_answertime, ManageWindows.m_staticmanagewindows.m_selectstudentswindow.UserName));
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientController/ClientBroadcast", JsonTool.m_staticjsontool.SendCallNameRequire(m_answertime,ManageWindows.m_staticmanagewindows.m_selectstudentswindow.UserName));
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientBroadcast", JsonTool.m_staticjsontool.SendCallNameRequire(m_answertime, ManageWindows.m_staticmanagewindows.m_selectstudentswindow.UserName)); 
                    }
                }
                
                

            }
            catch (Exception ex)
            {
                InfoLog.write("@@@==SubjectiveQuestionWindow.xaml.cs=OnClick_CommonBtn=" + ex.Message, true);
            }
            
        }

        private void OnClick_Explainbtn(object sender, RoutedEventArgs e)
        {
            try
            {

                JArray picjarray = new JArray();
                int picnum = 0;
                // The explain lists are cleared first. They are then filled from the checked items
                // in panel order.
                ManageWindows.m_staticmanagewindows.m_explainwindow.PicList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.ItemNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.StuUserList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.PicNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.StuNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.PicIDList.Clear();


                // Each checked item adds one entry to each of the six lists and an object with
                // user, name and picture to picjarray. picture_id and picname are read again from
                // the item's StuPic.
                if (m_isGroupSend)
                {
                    List<StuPictrueItem> stulist;
                    foreach (GroupPanelUserControl item1 in m_stupanel_group.Children)
                    {
                        stulist = item1.GetAllItems();
                        if (stulist.Count != 0)
                        {
                            foreach (var item in stulist)
                            {
                                if ((bool)item.CheckItem.IsChecked)
                                {
                                    string picture_id = JObject.Parse(item.StuPic.ToString())["picture_id"].ToString();
                                    string picName = JObject.Parse(item.StuPic.ToString())["picname"].ToString();
                                    ManageWindows.m_staticmanagewindows.m_explainwindow.PicList.Add(item.Picture);
                                    ManageWindows.m_staticmanagewindows.m_explainwindow.ItemNameList.Add(item.CheckItem.Content.ToString());
                                    ManageWindows.m_staticmanagewindows.m_explainwindow.StuUserList.Add(item.StuUser);
                                    ManageWindows.m_staticmanagewindows.m_explainwindow.StuNameList.Add(item.StuName);
                                    ManageWindows.m_staticmanagewindows.m_explainwindow.PicNameList.Add(picName);
                                    ManageWindows.m_staticmanagewindows.m_explainwindow.PicIDList.Add(picture_id);
                                    JObject picjson = new JObject();
                                    picjson["user"] = item.StuUser;
                                    picjson["name"] = item.StuName;
                                    picjson["picture"] = item.StuPic;
                                    picjarray.Add(picjson);
                                    picnum++;
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (StuPictrueItem item in m_stupanel.Children)
                    {
                        if ((bool)item.CheckItem.IsChecked)
                        {
                            string picture_id = JObject.Parse(item.StuPic.ToString())["picture_id"].ToString();
                            string picName = JObject.Parse(item.StuPic.ToString())["picname"].ToString();
                            ManageWindows.m_staticmanagewindows.m_explainwindow.PicList.Add(item.Picture);
                            ManageWindows.m_staticmanagewindows.m_explainwindow.ItemNameList.Add(item.CheckItem.Content.ToString());
                            ManageWindows.m_staticmanagewindows.m_explainwindow.StuUserList.Add(item.StuUser);
                            ManageWindows.m_staticmanagewindows.m_explainwindow.PicNameList.Add(picName);
                            ManageWindows.m_staticmanagewindows.m_explainwindow.StuNameList.Add(item.StuName);
                            ManageWindows.m_staticmanagewindows.m_explainwindow.PicIDList.Add(picture_id);
                            JObject picjson = new JObject();
                            picjson["user"] = item.StuUser;
                            picjson["name"] = item.StuName;
                            picjson["picture"] = item.StuPic;
                            picjarray.Add(picjson);
                            picnum++;
                        }
                    }
                }
                
                // More than 18 checked pictures shows an alert and sends nothing. The explain
                // lists still hold the selection until they are next cleared.
                if(picnum > 18)
                {
                    DsAlertWindow alertwindow = new DsAlertWindow("提示", "讲解学生数量不能超过18人", "确定");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alertwindow;
                    alertwindow.ShowDialog();
                    return;
                }
                if (picjarray.Count != 0)
                {
                    // The mode is sent as a number: 1 free answer, 2 first-to-answer, 3 random
                    // pick, 4 student submit, and 0 for anything else.
                    int type = 0;
                    if(m_anstype == PublicValue.Question_StuAns)
                    {
                        type = 1;
                    }
                    else if(m_anstype == PublicValue.Question_Quicker)
                    {
                        type = 2;
                    }
                    else if(m_anstype == PublicValue.Question_RandomOne)
                    {
                        type = 3;
                    }
                    else if(m_anstype == PublicValue.QUESTION_STUSUBMIT)
                    {
                        type = 4;
                    }
                    // The timer is stopped, the explain request goes to three topics, this window
                    // is hidden and the explain window is shown with the current mode.
                    m_randomTimer.Enabled = false;

                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DeviceGroupNameData.m_categoryall, JsonTool.m_staticjsontool.ExplainPicRequire(picjarray, type));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientBroadcast", JsonTool.m_staticjsontool.ExplainPicRequire(picjarray, type));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTia/ClientController/ClientBroadcast", JsonTool.m_staticjsontool.ExplainPicRequire(picjarray, type));
                    Hide();
                    GC.Collect();
                    ManageWindows.m_staticmanagewindows.m_explainwindow.Type = m_anstype;
                    ManageWindows.m_staticmanagewindows.m_explainwindow.SetData();
                    ManageWindows.m_staticmanagewindows.m_explainwindow.Show();
                    ManageWindows.m_staticmanagewindows.m_explainwindow.WindowState = WindowState.Normal;
                }
                else
                {
                    DsAlertWindow alertwindow = new DsAlertWindow("提示", "请先选择学生提交的答案", "确定");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alertwindow;
                    alertwindow.ShowDialog();
                    return;
                }
                // Both other branches return early, so RemovePCBroadCast runs only after an
                // explain request has actually been sent.
                ManageWindows.m_staticmanagewindows.RemovePCBroadCast();
            }
            catch(Exception ex)
            {
                InfoLog.write("@@@==SubjectiveQuestionWindow.xaml.cs=OnClick_Explainbtn=" + ex.Message, true);
            }
           
        }

        private void ResetData()
        {
            try
            {
                // Removing and then adding the handler leaves exactly one RandomStu subscription,
                // however many times ResetData runs.
                m_randomTimer.Elapsed -= new ElapsedEventHandler(RandomStu);
                m_randomTimer.Elapsed += new ElapsedEventHandler(RandomStu);
                m_israndomanswer = false;
                m_answertime = 0;
                m_selectedcount = 0;
                m_countlab.Content = "已选择0张";
                // Every mode-specific control is returned to its default visibility, so SetData
                // only has to hide or show what its mode needs.
                m_stupanel.Children.Clear();
                m_stupanel_group.Children.Clear();
                m_selectedcount = 0;
                m_checkbox.IsChecked = false;
                m_isOpened = false;
                m_commonbtn.Visibility = Visibility.Visible;
                m_showquestionbtn.Visibility = Visibility.Visible;
                m_stunameborder.Visibility = Visibility.Hidden;
                m_countlab.Visibility = Visibility.Visible;
                m_UnSubmitBtn.Visibility = Visibility.Visible;
                m_explainbtn.Visibility = Visibility.Visible;
                m_checkbox.Visibility = Visibility.Visible;
                grid_AllSend.Visibility = Visibility.Visible;
                grid_GroupSend.Visibility = Visibility.Collapsed;
                m_recovertext.Visibility = Visibility.Collapsed;
                m_namegrid.Visibility = Visibility.Collapsed;
                m_timegrid.Visibility = Visibility.Collapsed;
                Panel_Appraise.Visibility = Visibility.Collapsed;
                m_stunamelab.Visibility = Visibility.Visible;
                m_stunamelab.Text = "";
                m_questionimage.Source = null;
                m_stupicname = "";
                m_resoponstime = 0;
                PicObject po;
                // Drains the picture queue and clears the busy flag, so the next picture starts a
                // fresh AddPic chain.
                while (m_PicQueue.TryDequeue(out po))
                {
                    ;
                }
                m_bIsAdding = false;
                // The upload cursor and both upload lists are cleared, so no upload bookkeeping
                // survives into the next round.
                m_index = 0;
                m_UplodingList.Clear();
                m_WaitingList.Clear();


                // The counters and name list are zeroed here because SetStudentSubmit only
                // appends.
                m_alreadySubmitNum = 0;
                m_unSubmitNum = 0;
                Txt_AlreadySubmit.Text = "已提交：0人";
                Txt_UnSubmit.Text = "未提交：0人";
                Txt_NameList.Text = "";
            }
            catch(Exception ex)
            {
                InfoLog.write("@@@==SubjectiveQuestionWindow.xaml.cs=ResetData=" + ex.Message, true);
            }
            
        }

        private void OnMouseLeftButtonDown_QuestionImage(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Acts only while m_stuanspic holds a picture, then opens it in the shared
                // full-screen window exactly as the question button does.
                if (m_stuanspic == null)
                {
                    return;
                }
                e.Handled = true;
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Owner = this;
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.ResetData(false);
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.BackImg = ManageWindows.BitmapToBitmapImage((Bitmap)m_stuanspic);
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Panel_Type =
                    FullScreenPicWindow.Panel_Type.TYPE_SINGLE;
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Show();
                if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.WindowState == System.Windows.WindowState.Minimized)
                {
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.WindowState = System.Windows.WindowState.Maximized;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@==SubjectiveQuestionWindow.xaml.cs=OnMouseLeftButtonDown_QuestionImage=" + ex.Message, true);
            }

        }

        private void OnSizeChanged_Window(object sender, SizeChangedEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@==SubjectiveQuestionWindow.xaml.cs=OnSizeChanged_Window=" + ex.Message, true);
            }
            
        }

        private void OnMouseDoubleClick_Titlelab(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Double-clicking the title toggles maximize and marks the double click, which the
                // next drag clears.
                MaximizeOrRestore();
                m_doubleclick = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@==SubjectiveQuestionWindow.xaml.cs=OnMouseDoubleClick_Titlelab=" + ex.Message, true);
            }
        }

        private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
        {
            MaximizeOrRestore();
        }

        private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                this.WindowState = System.Windows.WindowState.Minimized;
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@==SubjectiveQuestionWindow.xaml.cs=OnMouseClickMinBtn=" + ex.Message, true);
            }
        }

        private void MaximizeOrRestore()
        {
            try
            {
                // Toggles between maximized and normal. The button's path data is swapped between
                // the restore and max geometry resources, and the middle toolbar is shown only
                // when maximized.
                if (this.WindowState != System.Windows.WindowState.Maximized)
                {
                    this.WindowState = System.Windows.WindowState.Maximized;
                    m_maxpath.Data = (Geometry)this.FindResource("P_Restore");
                    m_waistToolbar.Visibility = Visibility.Visible;
                    // The appraisal icons are 40 wide and high when maximized. In normal state
                    // like and comment are 18 and alert is 20.
                    Viewbox_Like.Width = Viewbox_Like.Height = Viewbox_Alert.Width = Viewbox_Alert.Height = Viewbox_Comment.Width = Viewbox_Comment.Height = 40;
                }
                else
                {
                    this.WindowState = System.Windows.WindowState.Normal;
                    m_maxpath.Data = (Geometry)this.FindResource("P_Max");
                    m_waistToolbar.Visibility = Visibility.Collapsed;
                    Viewbox_Like.Width = Viewbox_Like.Height = Viewbox_Comment.Width = Viewbox_Comment.Height = 18;
                    Viewbox_Alert.Width = Viewbox_Alert.Height = 20;
                }
                // Group panels are re-laid out to this.Width after each toggle.
                if(m_isGroupSend)
                {
                    foreach (GroupPanelUserControl item in m_stupanel_group.Children)
                    {
                        item.SetWidth(this.Width);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@==SubjectiveQuestionWindow.xaml.cs=MaximizeOrRestore=" + ex.Message, true);
            }
        }

        /// <summary>
        /// Item间隔默认是7
        /// </summary>
        /// <returns></returns>
        private double CalculateItemsLength()
        {
            try
            {
                // Spreads the leftover width evenly over the gaps. Example: Width 800 with no
                // border gives 780 usable; 780 / 187 gives 4 columns using 748; the 32 left over
                // divided by 4 adds 8 to the gap of 7, returning 15.
                double totalwidth = Width - m_panelleft - BorderThickness.Left - BorderThickness.Right;
                int columnCount = (int)totalwidth / (m_itemlength + m_minlength);
                double itemleftnum = totalwidth - columnCount * (m_itemlength + m_minlength);
                // When not even one column fits, columnCount is 0. The double division then gives
                // infinity or NaN rather than throwing.
                return m_minlength + itemleftnum / columnCount;
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@==SubjectiveQuestionWindow.xaml.cs=CalculateItemsLength=" + ex.Message + "==" + ex.StackTrace, true);
                return 0;
            }
        }



        /// <summary>
        /// The maximum number of students allowed to upload at once. It is read from configuration
        /// once, when the window is created.
        /// </summary>
        int m_MaxUploadPersonNum = ObvoTor.SystemConfigInfo.m_SubjectiveMaxNum;

        public void OnNewRevicePic(string json)
        {
            try
            {
                // Only free-answer mode uses this upload flow.
                if (m_anstype != PublicValue.Question_StuAns)
                {
                    return;
                }
                // lockobj serialises requests and completions, so the cursor and both lists change
                // under one lock.
                lock (lockobj)
                {
                    string upload_person = JObject.Parse(json)["upload_person"].ToString();
                    int code = int.Parse(JObject.Parse(json)["code"].ToString()); //1-请求发送;2-完成发送
                    InfoLog.write("@@@SubjectiveQuestionWindow->m_WaitingList:" + m_WaitingList.Count, true);
                    InfoLog.write("@@@SubjectiveQuestionWindow->m_UplodingList:" + m_UplodingList.Count, true);
                    // Code 1 is a request to upload and code 2 is a finished upload. Any other
                    // code is ignored.
                    if (code == 1)
                    {
                        JArray pictureinfo = JObject.Parse(json)["picture_info"] as JArray;
                        UploadStruct us = new UploadStruct();
                        us.isupload = false;
                        us.upload_person = upload_person;
                        us.m_picList = pictureinfo;
                        // When the waiting list is empty, the cursor restarts at 0, so it points
                        // at the entry about to be added.
                        if (m_WaitingList.Count == 0)
                        {
                            m_index = 0;
                        }
                        m_WaitingList.Add(us);

                        // StartSend may defer the request; a deferred entry stays in the waiting
                        // list at the cursor.
                        StartSend(us);
                    }
                    else if (code == 2)
                    {
                        // Completion frees a slot. Example with a cap of 2: A and B are sent and
                        // the cursor is at 2. C waits because the uploading list is full. When A
                        // finishes it is removed, and StartSend is called on the waiting entry at
                        // index 2, which is C.
                        for (int i = 0; i < m_UplodingList.Count; i++)
                        {
                            UploadStruct us = m_UplodingList[i];
                            if (us.upload_person == upload_person)
                            {
                                us.isupload = true;
                                m_UplodingList.RemoveAt(i);
                                InfoLog.write("@@@SubjectiveQuestionWindow->完成发送" + upload_person, true);

                                // Each uploaded picture is copied into the per-session folder
                                // under the student's username, in the same layout ReceviedPicDone
                                // uses.
                                string username = StaticFunctionHelper.GetUsernameByUser(upload_person);
                                string upload_time = GetTimeFromUser(upload_person);
                                us.upload_time = upload_time;
                                foreach (JToken picitem in us.m_picList)
                                {
                                    string item = (string)picitem;
                                    string srcpath = SysInfoData.m_staticsysinfodata.m_sysuploadpath + item;
                                    string str_stuname = UserInfo.s_person_name;
                                    string selectedclassname = SysInfoData.m_staticsysinfodata.m_currentclassname;
                                    string picpath = PublicValue.LOCALPATH_SPECITY_FILE;
                                    string Savepath = SysInfoData.m_staticsysinfodata.m_sysfilepath + str_stuname + @"\" + selectedclassname + @"\" + SysInfoData.m_staticsysinfodata.m_DTStartTime + @"\" + picpath;
                                    if (!Directory.Exists(Savepath))
                                    {
                                        Directory.CreateDirectory(Savepath);
                                    }
                                    string Copypath = Savepath + @"\" + Path.GetFileName(username + @"——" + item);
                                    FileCopyTool.m_FileCopyTool.StartCopy(srcpath, Copypath, true);
                                }
                                // The upload record carries the response time taken from the
                                // student's picture item. Afterwards the entry at the cursor, if
                                // any, is offered the freed slot.
                                UploadPicClass.m_UploadPicClass.StartUpload(us);
                                if (m_index >= m_WaitingList.Count)
                                {
                                    break;
                                }
                                StartSend(m_WaitingList[m_index]);
                                break;
                            }
                        }
                    }
                    
                }
            }
            catch(Exception e)
            {
                InfoLog.write("@@@SubjectiveQuestionWindow->OnNewRevicePic=" + e.Message, true);
            }
        }

        //等待向组内发送的列表
        List<UploadStruct> m_WaitingList = new List<UploadStruct>();

        //组内已经开始上传的列表
        List<UploadStruct> m_UplodingList = new List<UploadStruct>();

        object lockobj = new object();
        /// <summary>
        /// Offers one waiting entry an upload slot. When the uploading list is at the cap, it
        /// returns without moving the cursor, so the same entry is offered again when a slot frees.
        /// </summary>
        private void StartSend(UploadStruct us)
        {
            try
            {
                if (m_UplodingList.Count >= m_MaxUploadPersonNum)
                {
                    return;
                }
                InfoLog.write("@@@SubjectiveQuestionWindow->开始发送" + us.upload_person, true);
                // An entry already marked as uploaded gets no start message, but the cursor still
                // moves past it.
                if (!us.isupload)
                {
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(us.upload_person,
                    JsonTool.m_staticjsontool.SendStartUpload(us.m_picList));
                    InfoLog.write("@@@SubjectiveQuestionWindow->发送指令" + us.upload_person, true);
                    m_UplodingList.Add(us);
                }
                m_index++;
            }
            catch (Exception e)
            {
                InfoLog.write("@@@==SubjectiveQuestionWindow->StartSend=" + e.Message, true);
            }
        }
        public void StudentLineChange(string json)
        {
            // isonline is read from the top level of the message and the user from its MyData
            // object. This method takes no lock.
            JToken lineChange = JObject.Parse(json);
            JToken MyData = lineChange["MyData"];
            bool isonline = (bool)JObject.Parse(json)["isonline"];
            string user = JObject.Parse(MyData.ToString())["user"].ToString();
            if (isonline)
            {
                // On reconnect, only entries before the cursor are considered, since they have
                // already been offered a slot. Each one for this user that is neither uploaded nor
                // in the uploading list gets the start message again and joins the uploading list
                // without the StartSend cap check.
                for (int i = 0; i < m_index; i++)
                {
                    if (i < m_WaitingList.Count)
                    {
                        if (m_WaitingList[i].upload_person == user && !m_WaitingList[i].isupload
                            && !m_UplodingList.Contains(m_WaitingList[i]))
                        {
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(m_WaitingList[i].upload_person,
                            JsonTool.m_staticjsontool.SendStartUpload(m_WaitingList[i].m_picList));
                            m_UplodingList.Add(m_WaitingList[i]);
                            InfoLog.write("@@@SubjectiveQuestionWindow->学生重新上线完成发送" + user, true);
                        }
                    }
                }
            }
            else
            {
                // On disconnect, the student's entry leaves the uploading list but stays in the
                // waiting list behind the cursor, so a reconnect can resend it. The freed slot
                // goes to the entry at the cursor.
                for (int i = 0; i < m_UplodingList.Count; i++)
                {
                    if (m_UplodingList[i].upload_person == user)
                    {
                        m_UplodingList.RemoveAt(i);
                        InfoLog.write("@@@SubjectiveQuestionWindow->学生下线" + user, true);
                        if (m_index >= m_WaitingList.Count)
                        {
                            break;
                        }
                        StartSend(m_WaitingList[m_index]);
                        break;
                    }
                }
            }
        }

        private bool IsOnLine(string user)
        {
            // Matches by login name against the current online list.
            foreach (StudentInfo item in SysInfoData.m_staticsysinfodata.m_onlinestulist)
            {
                if (item.Login_Name == user)
                {
                    return true;
                }
            }
            return false;
        }

        private string GetTimeFromUser(string user)
        {
            // Reads the upload time from the student's picture item on the UI thread with a
            // synchronous Invoke. Returns an empty string when no item matches. The return inside
            // the group lambda leaves both loops once a match is found.
            string time = "";
            if(m_isGroupSend)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    bool finded = false;
                    foreach (GroupPanelUserControl item1 in m_stupanel_group.Children)
                    {
                        foreach (StuPictrueItem item in item1.GetAllItems())
                        {
                            if (item.StuUser == user)
                            {
                                time = item.UploadTime;
                                finded = true;
                                break;
                            }
                        }
                        if (finded)
                        {
                            return;
                        }
                    }
                }));
            }
            else
            {
                m_stupanel.Dispatcher.Invoke(new Action(() =>
                {
                    for (int i = 0; i < m_stupanel.Children.Count; i++)
                    {
                        StuPictrueItem sp = (StuPictrueItem)m_stupanel.Children[i];
                        if (sp.StuUser == user)
                        {
                            time = sp.UploadTime;
                            break;
                        }
                    }
                }));
            }
            
            return time;
        }

        /// <summary>
        /// Cursor into m_WaitingList: the index of the next entry that has not yet been offered an
        /// upload slot.
        /// </summary>
        int m_index = 0;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }
        public void CheckBoxChanged(bool ischecked, string picname)
        {
            try
            {
                // Finds the first item whose serialized picture JSON contains picname as a
                // substring. Setting IsChecked from code raises no Click, so OnClick_CheckItem is
                // called directly to keep the count and the select-all box in step.
                if (m_isGroupSend)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        foreach (GroupPanelUserControl item1 in m_stupanel_group.Children)
                        {
                            foreach (StuPictrueItem item in item1.GetAllItems())
                            {
                                if (item.StuPic.ToString().IndexOf(picname) > -1)
                                {
                                    item.CheckItem.IsChecked = ischecked;
                                    OnClick_CheckItem(item.CheckItem, null);
                                    return;
                                }

                            }
                        }
                    }));
                }
                else
                {
                    m_stupanel.Dispatcher.Invoke(new Action(() =>
                    {
                        for (int i = 0; i < m_stupanel.Children.Count; i++)
                        {
                            StuPictrueItem item = (StuPictrueItem)m_stupanel.Children[i];
                            if (item.StuPic.ToString().IndexOf(picname) > -1)
                            {
                                item.CheckItem.IsChecked = ischecked;
                                OnClick_CheckItem(item.CheckItem, null);
                                break;
                            }
                        }
                    }));
                }
                


            }
            catch (Exception ex)
            {
                InfoLog.write("@@@==SubjectiveQuestionWindow.xaml.cs=CheckBoxChanged=" + ex.Message + "==" + ex.StackTrace, true);
            }
        }

        public void TurnPage(int dicrect, string picname)
        {
            try
            {
                m_stupanel.Dispatcher.Invoke(new Action(() =>
                {
                    StuPictrueItem spitem = null;
                    int index = 0;
                    // Group mode flattens all group panels into one list in panel order, so paging
                    // runs across groups.
                    if (m_isGroupSend)
                    {
                        List<StuPictrueItem> allitem = new List<StuPictrueItem>();
                        List<StuPictrueItem> templist;
                        foreach (GroupPanelUserControl item1 in m_stupanel_group.Children)
                        {
                            templist = item1.GetAllItems();
                            allitem.AddRange(templist);
                            templist = null;
                        }
                        // Finds the current picture by substring match on the serialized picture
                        // JSON.
                        for (index = 0; index < allitem.Count; index++)
                        {

                            if (allitem[index].StuPic.ToString().IndexOf(picname) > -1)
                            {
                                break;
                            }
                        }
                        // Direction 0 moves back and anything else moves forward, wrapping at both
                        // ends. For example, with 5 items, moving back from index 0 goes to 4, and
                        // moving forward from 4 goes to 0.
                        if (dicrect.Equals(0))
                        {
                            if (index == 0)
                            {
                                index = allitem.Count - 1;

                            }
                            else
                            {
                                index--;
                            }
                        }
                        else
                        {
                            if (index == allitem.Count - 1)
                            {
                                index = 0;
                            }
                            else
                            {
                                index++;
                            }
                        }
                        spitem = allitem[index];
                        allitem = null;
                    }
                    else
                    {
                        for (index = 0; index < m_stupanel.Children.Count; index++)
                        {
                            if (((StuPictrueItem)m_stupanel.Children[index]).StuPic.ToString().IndexOf(picname) > -1)
                            {
                                break;
                            }
                        }
                        if (dicrect.Equals(0))
                        {
                            if (index == 0)
                            {
                                index = m_stupanel.Children.Count - 1;

                            }
                            else
                            {
                                index--;
                            }
                        }
                        else
                        {
                            if (index == m_stupanel.Children.Count - 1)
                            {
                                index = 0;
                            }
                            else
                            {
                                index++;
                            }
                        }
                        spitem = (StuPictrueItem)m_stupanel.Children[index];
                    }
                    // The full-screen window is updated only if it is visible and the picture file
                    // exists under the upload path. Otherwise the call changes nothing.
                    string srcpath = SysInfoData.m_staticsysinfodata.m_sysuploadpath;
                    string imgname = JObject.Parse(((JToken)spitem.StuPic).ToString())["picname"].ToString();
                    if (File.Exists(srcpath + @"\" + imgname))
                    {
                        if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                        {
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.ResetData(true);
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.BackImg = WebUtil.WebpToImage(srcpath + @"\" + imgname);
                            // The title joins the item's name label and checkbox text. The picture
                            // name and check state are passed on so that later paging and check
                            // changes can find this item again.
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Title = spitem.m_namelab.Content.ToString() + '-' + spitem.m_checkBox.Content.ToString();
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_picname = imgname;
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_CheckboxIsChecked = (bool)spitem.CheckItem.IsChecked;
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Panel_Type =
                                FullScreenPicWindow.Panel_Type.TYPE_CHOOSE;
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.UpdateLayout();
                        }

                    }
                }));
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@==SubjectiveQuestionWindow.xaml.cs=TurnPage=" + ex.Message + "==" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 点赞
        /// 
        /// </summary>
        /// <param name="sender">点赞内容块</param>
        /// <param name="e"></param>
        private void OnGiveALike(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The animation plays first. The student's login is then resolved from the name on
                // display, and an empty result sends no like.
                Viewbox viewbox = sender as Viewbox;

                ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.SetAnimation(@"\DSAppraise\Like\LikeIconAni.png", Grid_Animation, viewbox, @"\DSAppraise\Like\AppraiseLike.mp3");

                string user = StaticFunctionHelper.GetUserByName(m_nametextblock.Text);
                if (user != "" && ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
                {
                    List<string> userlist = new List<string>();

                    userlist.Add(user);

                    // m_type is set to 1 before each appraisal call on the shared appraisal
                    // window.
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.GiveALike(userlist);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@SubjectiveQuestionWindow->OnGiveALike=" + ex.Message + "@@@==" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 警告
        /// </summary>
        /// <param name="sender">警告内容块</param>
        /// <param name="e"></param>
        private void OnWarn(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Follows the same steps as the like handler but sends an alert, with its own icon
                // animation.
                Viewbox viewbox = sender as Viewbox;

                ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.SetAnimation(@"\DSAppraise\Warn\WarnIconAni.png", Grid_Animation, viewbox, @"\DSAppraise\Like\AppraiseLike.mp3");

                string user = StaticFunctionHelper.GetUserByName(m_nametextblock.Text);
                if (user != "" && ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
                {
                    List<string> userlist = new List<string>();

                    userlist.Add(user);

                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.GiveAlert(userlist);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@SubjectiveQuestionWindow->OnWarn=" + ex.Message + "@@@==" + ex.StackTrace, true);
            }

        }


        /// <summary>
        /// 评论
        /// </summary>
        /// <param name="sender">评论内容块</param>
        /// <param name="e"></param>
        private void OnComment(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Opens the comment window for the displayed student, passing the name, the login
                // and the comment icon.
                string user = StaticFunctionHelper.GetUserByName(m_nametextblock.Text);
                if (user != "" && ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
                {

                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.onShowAppraiseCommentsWindowFormOutside(m_nametextblock.Text, user, @"\DSAppraise\Comments\CommentIconAni.png");
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@SubjectiveQuestionWindow->OnComment=" + ex.Message + "@@@==" + ex.StackTrace, true);
            }
        }

        private void OnClick_UnSubmit(object sender, RoutedEventArgs e)
        {
            try
            {
                // Shows the unsubmitted window only when it is not already visible, owned by this
                // window and loaded with the current m_UnSubmitList.
                if(m_UnSubmitWindow.Visibility != Visibility.Visible)
                {
                    m_UnSubmitWindow.Owner = this;
                    m_UnSubmitWindow.SetData(m_UnSubmitList);
                    m_UnSubmitWindow.Show();
                }
                
            }
            catch (Exception ex)
            {
                InfoLog.write("@@@SubjectiveQuestionWindow->OnClick_UnSubmit=" + ex.Message + "@@@==" + ex.StackTrace, true);
            }
        }

        
        /// <summary>
        /// m_SendList holds the shared group objects chosen for this round. m_UnSubmitList holds
        /// copies whose student lists shrink as answers arrive. The unsubmitted window is created
        /// once along with this window and reused.
        /// </summary>
        List<GroupInfo> m_SendList = new List<GroupInfo>();
        List<GroupInfo> m_UnSubmitList = new List<GroupInfo>();
        public UnSubmitWindow m_UnSubmitWindow = new UnSubmitWindow();
        
    }
}
