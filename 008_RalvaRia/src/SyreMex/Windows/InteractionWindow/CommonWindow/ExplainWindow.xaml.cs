/*
 * Shows student pictures as a grid of tiles during an explanation session, and keeps their like
 * counts and the session's open or closed state in step with messages sent over MQTT. Callers fill
 * the six parallel lists and Type, then call SetData, which builds one ExplainPicItem per picture,
 * sets the title, turns likes off and registers the window with the main window's minimize
 * handling. Incoming message handlers update a matching tile's likes, switch likes on or off, or
 * tear the session down. The close and return buttons publish close messages to three topics
 * instead. m_type is the shared switch that decides which collection window is reset or shown
 * again afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObteRix;
using Newtonsoft.Json.Linq;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow
{
    /// <summary>
    /// ExplainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ExplainWindow : Window{
        /// <summary>
        /// Parallel lists indexed together: SetData reads entry i of every list for the i-th tile,
        /// so the other five must be at least as long as m_piclist; a shorter one throws, is caught
        /// and logged, and only the tiles built so far remain.
        /// </summary>
        List<BitmapSource> m_piclist = new List<BitmapSource>();
        List<string> m_itemnamelist = new List<string>();
        List<string> m_stuuserlist = new List<string>();
        List<string> m_stunamelist = new List<string>();
        List<string> m_picidlist = new List<string>();
        List<string> m_picnamelist = new List<string>();

        /// <summary>
        /// Compared against literal strings in SetData, the close paths and the return button, so
        /// the exact text decides the title suffix, the minimize category and which window is reset
        /// or reshown.
        /// </summary>
        public string Type{
            get { return m_type; }
            set { this.m_type = value; }
        }

        public List<BitmapSource> PicList
        {
            get { return m_piclist; }
            set { this.m_piclist = value; }
        }

        public List<string> PicIDList
        {
            get { return m_picidlist; }
            set { this.m_picidlist = value; }
        }

        public List<string> PicNameList
        {
            get { return m_picnamelist; }
            set { this.m_picnamelist = value; }
        }

        public List<string> ItemNameList
        {
            get { return m_itemnamelist; }
            set { this.m_itemnamelist = value; }
        }
        public List<string> StuUserList
        {
            get { return m_stuuserlist; }
            set { this.m_stuuserlist = value; }
        }
        public List<string> StuNameList
        {
            get { return m_stunamelist; }
            set { this.m_stunamelist = value; }
        }

        private string m_type = "";
        /// <summary>
        /// These layout values are read only by CalculateItemsLength: a nominal tile width of 180,
        /// a minimum gap of 7 and a left offset of 20.
        /// </summary>
        private int m_minlength = 7;
        private double m_rowlength = 7;
        private int m_itemlength = 180;
        private double m_panelleft = 20;
        /// <summary>
        /// Set by a title double-click and cleared by the next drag with the left button held.
        /// </summary>
        private bool m_doubleclick = false;
        /// <summary>
        /// Mirrors the text of m_unlikebtn: false goes with "不可点赞" and true with "可以点赞". SetData
        /// resets it, and both the toggle button and ReceviedTeaLikeOrNotInfo change it.
        /// </summary>
        private bool m_iscanlike = false;
        /// <summary>
        /// Tile width, computed once in the constructor and reused for every tile that SetData
        /// builds.
        /// </summary>
        double itemw;

        public ExplainWindow(){
            InitializeComponent();
            // The screen width minus 160 is split into six columns. With 1900 this gives 1740 / 6
            // = 290, a window width of 290 * 4 + 55 = 1215 (four tiles across) and a height of
            // 1215 * 3 / 4 + 10 = 921.25.
            itemw = (SysInfoData.m_staticsysinfodata.m_ScreenWidth - 160) / 6;
            this.Width = itemw * 4 + 55;
            this.Height = this.Width * 3 / 4 + 10;
            // A failed icon load is swallowed, so the window still opens, just without an icon.
            try
            {
                this.Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception)
            {
            }
        }

        public void SetData()
        {
            try
            {
                // Clearing first means calling SetData again replaces the tiles instead of adding
                // a second set.
                m_stupanel.Children.Clear();
                for (int i = 0; i < m_piclist.Count;i++ )
                {
                    ExplainPicItem pic = new ExplainPicItem();
                    pic.Margin = new Thickness(0, 0, 4, 4);
                    pic.Picture = m_piclist[i];
                    pic.ItemName = m_itemnamelist[i];
                    pic.StuUser = m_stuuserlist[i];
                    pic.StuName = m_stunamelist[i];
                    pic.PicID = m_picidlist[i];
                    pic.PicName = m_picnamelist[i];
                    pic.Width = itemw;
                    // Tiles use a 6:5 aspect ratio, so a 290-wide tile is about 241.7 high.
                    pic.Height = pic.Width * 5 / 6;
                    m_stupanel.Children.Add(pic);
                }

                // The two picture-collection types get "展示" as the title suffix; every other type
                // gets " 讲解".
                if (m_type.Equals("采集图片讲解") || m_type.Equals("共享图片讲解"))
                {
                    m_titlelab.Content = m_type + "展示";
                }
                else
                {
                    m_titlelab.Content = m_type + " 讲解";
                }
                // Each SetData call starts with likes disabled, whatever state a previous session
                // ended in, until the button or an incoming signal turns them on.
                m_unlikebtn.Content = "不可点赞";
                m_iscanlike = false;
                // Registers this window with the main window's minimize handling under a category.
                // Any type other than the two picture types falls into QUESTION, and the close
                // paths undo this registration with ForceRemoveEvent.
                switch (m_type)
                {
                    case "采集图片讲解":
                        ManageWindows.m_staticmanagewindows.m_mainwindow.MiniMizeDelegate(this, MiniMizeWindowType.COLLECTPICTURE);
                        break;
                    case "共享图片讲解":
                        ManageWindows.m_staticmanagewindows.m_mainwindow.MiniMizeDelegate(this, MiniMizeWindowType.SHAREPICTURE);
                        break;
                    default:
                        ManageWindows.m_staticmanagewindows.m_mainwindow.MiniMizeDelegate(this, MiniMizeWindowType.QUESTION);
                        break;
                }
            }
            catch (Exception e)
            {
                InfoLog.write("讲解--SetData--出现报错--" + e.Message, true);
            }
        }
        #region 精简后窗口操作
        /// <summary>
        /// 鼠标按下对窗体进行拖动操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnMouseLeftButtonDown_Titlelab(object sender, MouseButtonEventArgs e){
            try
            {
                // DragMove needs the left button to be held, and it is skipped while maximized so
                // a maximized window cannot be dragged out of place.
                if (e.ButtonState == MouseButtonState.Pressed && this.WindowState != WindowState.Maximized)
                    DragMove();
            }
            catch (Exception err)
            {
                InfoLog.write("讲解--OnMouseLeftButtonDown_Titlelab--出现报错--" + err.Message, true);
            }
        }
        /// <summary>
        /// 当双击Label后，不能进行窗体最大化操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnMouseMove_Titlelab(object sender, MouseEventArgs e)
        {
            try
            {
                // A drag with the left button down clears the flag that the double-click handler
                // set.
                if (e.LeftButton == MouseButtonState.Pressed && m_doubleclick == true)
                {
                    m_doubleclick = false;
                }
            }
            catch (Exception err)
            {
                InfoLog.write("讲解--OnMouseMove_Titlelab--出现报错--" + err.Message, true);
            }
        }
        /// <summary>
        /// 关闭按钮
        /// 采集图片事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnClick_Closebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog is stored as m_alertwindow so that ReceivedCloseInfo can close it if
                // a remote close arrives while the dialog is still open.
                DsConfirmWindow dcw = new DsConfirmWindow((string)m_titlelab.Content, "确定要关闭吗？", "");
                ManageWindows.m_staticmanagewindows.m_alertwindow = dcw;
                dcw.ShowDialog();
                // Only a confirmed close tears down. Tiles are cleared and the window hidden, then
                // CloseCollPicRequire(true) goes to all three topics whatever the type, and
                // retained messages are cleared.
                if (dcw.Sure)
                {
                    //关闭图片
                    m_stupanel.Children.Clear();
                    this.Hide();
                    System.GC.Collect();
                    //通知手机关闭
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SubScribeTopic.m_picturecollecttosubscribe, JsonTool.m_staticjsontool.CloseCollPicRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SubScribeTopic.m_sharepictiretosubscribe, JsonTool.m_staticjsontool.CloseCollPicRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SubScribeTopic.m_sceenrecordshowpictopublish, JsonTool.m_staticjsontool.CloseCollPicRequire(true));
                    //清空消息保留
                    MQTTTool.m_staticmqtttool.ClearRestoreMessage();

                    // After a confirmed close, the originating collection window is reset with
                    // true and its click event is fired with 0. This differs from the return
                    // button, which shows that window again.
                    if (m_type.Equals("采集图片讲解")) {
                        ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.ResetFormData(true);
                        ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickCollectPic(0, null, null);
                    }
                    else if (m_type.Equals("共享图片讲解")) {
                        ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.ResetFormData(true);
                        ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickSharePic(0, "");
                    }
                    else
                    {
                        ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.ResetFormData(true);
                        ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
                    }

                    // Runs after the reset, so any visible shared-explanation window is closed as
                    // well.
                    CloseExplainTogether();
                }
                // Reached whether or not the user confirmed, so the dialog is closed in both
                // cases.
                dcw.Close();
            }
            catch (Exception err)
            {
                InfoLog.write("讲解--OnClick_Closebtn--出现报错--" + err.Message, true);
            }
        }
        /// <summary>
        /// 获取到点赞信息
        /// </summary>
        /// <param name="json"></param>
        public void ReceviedStuLike(string json){
            // Each field is read by parsing the JSON again. A missing key makes ToString throw on
            // null, which is caught and logged before any tile changes.
            try
            {
                JObject.Parse(json)["stu_id"].ToString();
                var stu_name = JObject.Parse(json)["stu_name"].ToString();
                var like_pic_stu_user1 = JObject.Parse(json)["like_pic_stu_user"].ToString();
                var like_pic_id = JObject.Parse(json)["like_pic_id"].ToString();
                var act = JObject.Parse(json)["act"].ToString();
                // Tile changes are queued onto the panel's dispatcher, so they can touch UI
                // elements whatever thread delivered the message.
                m_stupanel.Dispatcher.BeginInvoke(new Action(() => {
                    try
                    {
                        foreach (ExplainPicItem item in m_stupanel.Children)
                        {
                            // A tile matches when its user and picture id, joined together, equal
                            // the incoming user and id joined the same way.
                            if (item.StuUser + item.PicID == like_pic_stu_user1 + like_pic_id)
                            {
                                // An act of "0" removes a like but never takes the count below
                                // zero. An act of "like" adds one. Any other act leaves the count
                                // alone but still refreshes the display below.
                                if (act == "0" && item.LikeCount - 1 >= 0)
                                {
                                    item.LikeCount = item.LikeCount - 1;
                                    item.LikePersonList.Remove(stu_name);
                                }
                                if (act == "like")
                                {
                                    item.LikeCount = item.LikeCount + 1;
                                    item.LikePersonList.Add(stu_name);
                                }
                                // Queues a second dispatcher job to copy the count into the tile's
                                // LikeNum text and refresh its like-list window if one is open.
                                item.Dispatcher.BeginInvoke(new Action(() => {
                                    item.LikeNum = item.LikeCount.ToString();
                                    if (item.LikeWindow != null)
                                        item.LikeWindow.SetData();
                                }));
                                // Keeps the full-screen viewer's count in step, but only while it
                                // is visible and showing this same picture, matched by PicName.
                                if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible && ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_picname == item.PicName) {
                                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.LikeNum = item.LikeCount;
                                }
                                // Stops at the first matching tile.
                                break;
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        InfoLog.write("讲解--ReceviedStuLike(1)--出现报错--" + err.Message + "\r\n" + err.StackTrace, true);
                    }
                })
                );
            }
            catch (Exception err)
            {
                InfoLog.write("讲解--ReceviedStuLike--出现报错--" + err.Message, true);
            }
        }
        /// <summary>
        /// 接收到点赞是否可点信息
        /// </summary>
        /// <param name="json"></param>
        public void ReceviedTeaLikeOrNotInfo(string json)
        {
            try
            {
                // The value "0" disables likes and any other value enables them. Only local state
                // changes here; nothing is published back.
                if (JObject.Parse(json)["like_or_dislike_pic_info"].ToString().Equals("0"))
                {
                    m_unlikebtn.Content = "不可点赞";
                    m_iscanlike = false;
                }
                else
                {
                    m_unlikebtn.Content = "可以点赞";
                    m_iscanlike = true;
                }
            }
            catch (Exception err)
            {
                InfoLog.write("讲解--ReceviedTeaLikeOrNotInfo--出现报错--" + err.Message, true);
            }
        }
        /// <summary>
        /// 收到关闭请求
        /// </summary>
        /// <param name="json"></param>
        public void ReceivedCloseInfo(string json)
        {
            try
            {
                //收到手机端关闭信令，需要同时关闭
                string isclosestr = JObject.Parse(json)["status"].ToString();
                // bool.Parse accepts only "true" or "false", ignoring case. Any other status
                // throws, is logged, and nothing is torn down.
                bool isclose = bool.Parse(isclosestr);
                MainWindow mainwindow = ManageWindows.m_staticmanagewindows.m_mainwindow;
                // Teardown runs on the main window's dispatcher. The status parsed above is
                // captured and decides below whether the activity ends (true) or returns to its
                // collection window (false).
                mainwindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        // Closes a pending confirm dialog from OnClick_Closebtn, so it does not
                        // outlive the window.
                        if (ManageWindows.m_staticmanagewindows.m_alertwindow != null)
                        {
                            ManageWindows.m_staticmanagewindows.m_alertwindow.Close();
                        }
                        // For each tile, a visible full-screen viewer is hidden; otherwise that
                        // tile's like window is closed. Once the viewer is hidden, later tiles
                        // fall to the like-window branch.
                        foreach (ExplainPicItem item in m_stupanel.Children) {
                            if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                            }
                            else { 
                                if(item.LikeWindow != null){
                                    item.LikeWindow.IsRightCloseWindow = true;
                                    item.LikeWindow.Close();
                                }
                            }
                        }
                        //关闭图片
                        if (this.WindowState == WindowState.Minimized)
                        {
                            // Restored from minimized before hiding, so it does not stay minimized
                            // the next time it is shown.
                            this.WindowState = WindowState.Normal;
                        }
                        CloseExplainTogether();

                        this.Hide();
                        System.GC.Collect();
                        m_stupanel.Children.Clear();

                        // With isclose true the collection window is reset and its click event
                        // fired with 0. With false it is shown again in the normal state. In both
                        // cases the minimize registration from SetData is removed.
                        if (m_type == "采集图片讲解")
                        {
                            ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.ResetFormData(isclose);
                            if (isclose)
                            {
                                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickCollectPic(0, null, null);
                            }
                            else
                            { 
                                ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.Show();
                                ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.WindowState = WindowState.Normal;
                            }
                            //撤销窗口固定
                            ManageWindows.m_staticmanagewindows.m_mainwindow.ForceRemoveEvent(MiniMizeWindowType.COLLECTPICTURE);
                        }
                        else if (m_type == "共享图片讲解")
                        {
                            ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.ResetFormData(isclose);
                            if (isclose)
                            {
                                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickSharePic(0,"");
                            }
                            else
                            {
                                ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.Show();
                                ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.WindowState = WindowState.Normal;
                            }
                            //撤销窗口固定
                            ManageWindows.m_staticmanagewindows.m_mainwindow.ForceRemoveEvent(MiniMizeWindowType.SHAREPICTURE);
                        }
                        else
                        {
                            ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.ResetFormData(isclose);
                            if (isclose)
                            {
                                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
                            }
                            else { 
                                ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.Show();
                                ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.WindowState = WindowState.Normal;
                            }
                            //撤销窗口固定
                            ManageWindows.m_staticmanagewindows.m_mainwindow.ForceRemoveEvent(MiniMizeWindowType.QUESTION);
                        }
                    }
                    catch (Exception err)
                    {
                        InfoLog.write("讲解--ReceivedCloseInfo头出现报错--" + err.Message + "\r\n" + err.StackTrace, true);
                    }
                }));

            }
            catch (Exception err)
            {
                InfoLog.write("讲解--ReceivedCloseInfo尾出现报错--" + err.Message, true);
            }
        }
        /// <summary>
        /// 隐藏图片预览页，用于讨论图片过渡
        /// </summary>
        public void HideWindow() {
            // Does the same local teardown as a remote close with status true, but closes no alert
            // dialog, sends no MQTT messages, calls neither CloseExplainTogether nor
            // ForceRemoveEvent, and does not restore a minimized state.
            try
            {
                foreach (ExplainPicItem item in m_stupanel.Children)
                {
                    if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                    {
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                    }
                    else
                    {
                        if (item.LikeWindow != null)
                        {
                            item.LikeWindow.IsRightCloseWindow = true;
                            item.LikeWindow.Close();
                        }
                    }
                }

                this.Hide();
                System.GC.Collect();
                m_stupanel.Children.Clear();
                
                if (m_type == "采集图片讲解")
                {
                    ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.ResetFormData(true);
                    ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickCollectPic(0, null, null);
                }
                else if (m_type == "共享图片讲解")
                {
                    ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.ResetFormData(true);
                    ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickSharePic(0, "");
                }
                else
                {
                    ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.ResetFormData(true);
                    ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
                }
            }
            catch (Exception err)
            {
                InfoLog.write("讲解--HideWindow头出现报错--" + err.Message, true);
            }
        }
        /// <summary>
        /// 返回按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnClick_Returnbtn(object sender, RoutedEventArgs e)
        {
            // Unlike the close button, this needs no confirmation, sends
            // CloseCollPicRequire(false), shows the originating window again instead of firing its
            // click event, and clears codes 35 to 37 instead of the retained messages.
            try
            {
                //关闭图片
                m_stupanel.Children.Clear();
                this.Hide();
                System.GC.Collect();
                //通知手机关闭
                MQTTTool.m_staticmqtttool.SendMsgToTopic(SubScribeTopic.m_picturecollecttosubscribe, JsonTool.m_staticjsontool.CloseCollPicRequire(false));
                MQTTTool.m_staticmqtttool.SendMsgToTopic(SubScribeTopic.m_sharepictiretosubscribe, JsonTool.m_staticjsontool.CloseCollPicRequire(false));
                MQTTTool.m_staticmqtttool.SendMsgToTopic(SubScribeTopic.m_sceenrecordshowpictopublish, JsonTool.m_staticjsontool.CloseCollPicRequire(false));
                // The shared-explanation window is closed before the originating window is shown
                // again.
                CloseExplainTogether();
                if (m_type.Equals("采集图片讲解"))
                {
                    
                    ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.ResetFormData(false);
                    ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.Show();
                    ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.WindowState = WindowState.Normal;
                }
                else if (m_type.Equals("共享图片讲解"))
                {
                    ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.ResetFormData(false);
                    ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.Show();
                    ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.WindowState = WindowState.Normal;
                }
                else if(m_type.Equals("主观题讲解") || m_type.Equals("讨论讲解") || m_type.Equals("图片讨论讲解（主观题）") || m_type.Equals("图片讨论讲解（讨论）"))
                {
                    ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.ResetFormData(false);
                    ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.Show();
                    ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.WindowState = WindowState.Normal;
                }
                else
                {
                    ManageWindows.m_staticmanagewindows.m_subquestionWindow.ResetFormData(false);
                    ManageWindows.m_staticmanagewindows.m_subquestionWindow.Show();
                    ManageWindows.m_staticmanagewindows.m_subquestionWindow.WindowState = WindowState.Normal;
                }
                    //清除自由图片执行信令
                    MQTTTool.m_staticmqtttool.ClearCode35_37();
            }
            catch (Exception err)
            {
                InfoLog.write("讲解--OnClick_Returnbtn--出现报错--" + err.Message, true);
            }
        }
        /// <summary>
        /// 取消关闭窗口操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Closing is always cancelled, so the window is only ever hidden and the same instance
            // can be filled again by SetData.
            e.Cancel = true;
        }
        /// <summary>
        /// 窗口大小发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnSizeChanged_Window(object sender, SizeChangedEventArgs e)
        {
            try
            {
            }
            catch (Exception err)
            {
                InfoLog.write("讲解--OnSizeChanged_Window--出现报错--" + err.Message, true);
            }
        }
        /// <summary>
        /// 窗体最大化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
        {
            MaximizeOrRestore();
        }
        /// <summary>
        /// 窗体最小化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                WindowState = System.Windows.WindowState.Minimized;
            }
            catch (Exception err)
            {
                InfoLog.write("讲解--OnMouseClickMinBtn--出现报错--" + err.Message, true);
            }
        }
        /// <summary>
        /// 双击Label进行窗体最大化与还原
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnMouseDoubleClick_Titlelab(object sender,MouseButtonEventArgs e)
        {
            try
            {
                MaximizeOrRestore();
                m_doubleclick = true;
            }
            catch (Exception err)
            {
                InfoLog.write("讲解--OnMouseDoubleClick_Titlelab--出现报错--" + err.Message, true);
            }
        }
        /// <summary>
        /// 窗体最大化与还原
        /// </summary>
        private void MaximizeOrRestore()
        {
            try
            {
                // Swaps the caption button's icon geometry and shows the waist toolbar only while
                // maximized. The "RestorePath" and "MaxPath" resources must be findable, or
                // FindResource throws and the error is logged.
                if (WindowState != System.Windows.WindowState.Maximized)
                {
                    WindowState = System.Windows.WindowState.Maximized;
                    m_maxpath.Data = (Geometry)this.FindResource("RestorePath");
                    m_waistToolbar.Visibility = Visibility.Visible;
                }
                else
                {
                    WindowState = System.Windows.WindowState.Normal;
                    m_maxpath.Data = (Geometry)this.FindResource("MaxPath");
                    m_waistToolbar.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception err)
            {
                InfoLog.write("讲解--MaximizeOrRestore--出现报错--" + err.Message, true);
            }
        }
        /// <summary>
        /// 计算每行元素个数，从而得到排序
        /// </summary>
        /// <returns></returns>
        private double CalculateItemsLength()
        {
            // Returns the extra spacing per tile that spreads leftover row width across a row. It
            // returns 0 if anything throws.
            try
            {
                // The window width minus the left offset and both side borders. With a width of
                // 1215 and no border this is 1195.
                double panelwidth = this.Width - m_panelleft - this.BorderThickness.Left - this.BorderThickness.Right;
                // The cast applies before the division, so this is integer division. With 1195 and
                // a slot of 180 + 7 = 187, it gives 6 tiles per row.
                int rowitemcount = (int)panelwidth / (m_itemlength + m_minlength);
                // 1195 - 6 * 187 = 73 pixels are left over.
                double lastwidth = panelwidth - rowitemcount * (m_itemlength + m_minlength);//剩余宽度
                // 7 + 73 / 6 ≈ 19.17: the minimum gap plus an equal share of the leftover for each
                // tile.
                double appendwidth = m_minlength + lastwidth / rowitemcount;//额外增加的宽度
                return appendwidth;
            }
            catch (Exception err)
            {
                InfoLog.write("讲解--CalculateItemsLength--出现报错--" + err.Message + "\r\n" + err.StackTrace, true);
            }
            return 0;
        }
        /// <summary>
        /// 操作点赞是否可用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnClick_UnLikebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Publishes the opposite state to all three topics: CanLikeOrNot(0) when likes are
                // on, CanLikeOrNot(1) when off. Local state flips only after the sends, so a
                // throwing send leaves the button unchanged.
                if (m_iscanlike)
                {
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SubScribeTopic.m_picturecollecttosubscribe, JsonTool.m_staticjsontool.CanLikeOrNot(0));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SubScribeTopic.m_sharepictiretosubscribe, JsonTool.m_staticjsontool.CanLikeOrNot(0));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SubScribeTopic.m_sceenrecordshowpictopublish, JsonTool.m_staticjsontool.CanLikeOrNot(0));
                    m_unlikebtn.Content = "不可点赞";
                    m_iscanlike = false;
                }
                else
                {
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SubScribeTopic.m_picturecollecttosubscribe, JsonTool.m_staticjsontool.CanLikeOrNot(1));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SubScribeTopic.m_sharepictiretosubscribe, JsonTool.m_staticjsontool.CanLikeOrNot(1));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SubScribeTopic.m_sceenrecordshowpictopublish, JsonTool.m_staticjsontool.CanLikeOrNot(1));
                    m_unlikebtn.Content = "可以点赞";
                    m_iscanlike = true;
                }
            }
            catch (Exception err)
            {
                InfoLog.write("讲解--点赞控制异常--" + err.Message, true);
            }
        }
        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 根据学生和图片id获取图片名称
        /// </summary>
        /// <param name="user"></param>
        /// <param name="picid"></param>
        /// <returns></returns>
        public string GetPicPathWithPictureId(string user,string picid){
            // Returns the matching tile's PicName, or an empty string when nothing matches.
            string path = "";
            // Invoke is synchronous, so path is assigned before the return below, whatever thread
            // calls this method.
            m_stupanel.Dispatcher.Invoke(new Action(() =>{
                foreach (ExplainPicItem item in m_stupanel.Children)
                {
                    // No break, so if several tiles match, the last one's name wins.
                    if (item.StuUser + item.PicID == user + picid)
                    {
                        path = item.PicName;
                    }
                }
            }
                ));
            return path;
        }
        /// <summary>
        /// 关掉讲解大盘窗口
        /// </summary>
        private void CloseExplainTogether()
        {
            try
            {
                // Acts only when that window exists and is visible; otherwise this method does
                // nothing.
                if (ManageWindows.m_staticmanagewindows.m_explaintogether != null && ManageWindows.m_staticmanagewindows.m_explaintogether.Visibility == System.Windows.Visibility.Visible)
                {
                    // A minimized window is maximized first, and DoEvents lets queued UI work run
                    // before OnClose is called.
                    if (ManageWindows.m_staticmanagewindows.m_explaintogether.WindowState == WindowState.Minimized)
                    {
                        ManageWindows.m_staticmanagewindows.m_explaintogether.WindowState = WindowState.Maximized;
                        ManageWindows.m_staticmanagewindows.m_mainwindow.DoEvents();
                    }
                    ManageWindows.m_staticmanagewindows.m_explaintogether.OnClose();
                }
            }
            catch (Exception err)
            {
                InfoLog.write("关闭大盘讲解窗口出现错误" + err.Message + "\r\n" + err.StackTrace, true);
            }
        }
        /// <summary>
        /// 保存单个图片至本地
        /// </summary>
        /// <param name="picname"></param>
        public void DownloadPic(string picname)
        {
            try
            {
                // Finds the first tile whose PicName equals picname exactly and runs its download
                // handler with null arguments. Without a dispatcher hop, Children must be read on
                // the UI thread; otherwise WPF throws, and the error is logged.
                foreach (ExplainPicItem item in m_stupanel.Children)
                {
                    if (item.PicName == picname)
                    {
                        item.OnMouseLeftButtonDown_DownloadBtn(null,null);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                InfoLog.write("保存单个图片至本地，出现错误" + err.Message + "\r\n" + err.StackTrace, true);
            }
        }
        /// <summary>
        /// 显示点赞人员
        /// </summary>
        /// <param name="picname"></param>
        public void ShowLikePerson(string picname)
        {
            try
            {
                // Finds the first tile whose PicName matches exactly and opens its like list
                // through the tile's own handler, passing null arguments.
                foreach (ExplainPicItem item in m_stupanel.Children)
                {
                    if (item.PicName == picname)
                    {
                        item.OnMouseLeftButtonDown_LikeBtn(null, null);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                InfoLog.write("显示点赞人员，出现错误" + err.Message + "\r\n" + err.StackTrace, true);
            }
        }
        /// <summary>
        /// 讲解个人图片
        /// </summary>
        /// <param name="picname"></param>
        public void ExplainPic(string picname)
        {
            try
            {
                // Finds the first tile whose PicName matches exactly and starts the shared
                // explanation of that picture through the tile's handler.
                foreach (ExplainPicItem item in m_stupanel.Children)
                {
                    if (item.PicName == picname)
                    {
                        item.onExplainTogether(null,null);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                InfoLog.write("讲解个人图片，出现错误" + err.Message + "\r\n" + err.StackTrace, true);
            }
        }
        /// <summary>
        /// 图片翻页
        /// </summary>
        /// <param name="dicrect"></param>
        /// <param name="picname"></param>
        public void TurnPage(int dicrect, string picname) {
            try
            {
                m_stupanel.Dispatcher.Invoke(new Action(() =>
                {
                    // Finds the first tile whose PicName contains picname as a substring, not as
                    // an exact match.
                    int i = 0;
                    for (i = 0; i < m_stupanel.Children.Count; i++)
                    {
                        if (((ExplainPicItem)m_stupanel.Children[i]).PicName.ToString().IndexOf(picname) > -1)
                        {
                            break;
                        }
                    }
                    // Direction 0 moves to the previous tile; any other value moves to the next
                    // one. Both wrap: with five tiles, going back from index 0 lands on 4, and
                    // going forward from 4 lands on 0.
                    if (dicrect.Equals(0))
                    {
                        if (i == 0)
                        {
                            i = m_stupanel.Children.Count - 1;
                        }
                        else {
                            i--;
                        }
                    }
                    else {
                        if (i == m_stupanel.Children.Count-1)
                        {
                            i = 0;
                        }
                        else
                        {
                            i++;
                        }
                    }
                    var item = (ExplainPicItem)m_stupanel.Children[i];
                    string uploadpath = SysInfoData.m_staticsysinfodata.m_sysuploadpath;
                    // The full-screen viewer is updated only if the picture file is in the upload
                    // folder; otherwise nothing changes on screen.
                    if (File.Exists(uploadpath + @"\" + item.PicName)){
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.ResetData(true);
                        // The viewer is reset, loaded with the decoded WebP file and given a title
                        // built from the tile's student-name label plus "的答题" plus the item label.
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.BackImg = DSUtil.WebUtil.WebpToImage(uploadpath + @"\" + item.PicName);
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Title = item.m_stunamelab.Content.ToString() + "的答题" + item.m_itemname.Content.ToString();
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_picname = item.PicName;
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Panel_Type = FullScreenPicWindow.Panel_Type.TYPE_EXPLAIN;
                        //下载按钮是否可用
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.DownloadBtnState = !item.m_downloaded;
                        //设置点赞数目
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.LikeNum = int.Parse(item.LikeNum);
                    }
                }));
            }
            catch (Exception err)
            {
                InfoLog.write("发送关闭分制页面的信令出现错误" + err.Message + "\r\n" + err.StackTrace, true);
            }
        }
    }
}
