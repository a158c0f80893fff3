/*
 * Shows a horizontal panel of picture tiles (ExplainPicItem), one per picture, and lets the
 * teacher end, leave or manage an explanation session for a picture-collect, picture-share or
 * question activity. A caller fills the six parallel lists and Type, then calls SetData, which
 * rebuilds the tiles and registers the window with the main window's minimize handler. The tiles
 * in m_stupanel are the only shared store: the like, close, download, explain and page-turn
 * methods find a tile by PicName, or by StuUser joined with PicID, and act on it or on the shared
 * full-screen viewer. Outgoing close and like-permission messages are sent as the same JSON to
 * three MQTT topics. Closing is always cancelled, so the single instance is hidden and reused, and
 * m_type decides which source window each exit path resets and shows again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.SyreMex.Data;
using RalvaRia.ObteRix;
using RalvaRia.SyreMex.Tool.NetTools;
using MahApps.Metro.Controls;
using RalvaRia.SyreMex.Tool.CommonTools;
using Newtonsoft.Json.Linq;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
    /// <summary>
    /// SubExplainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SubExplainWindow : Window
    {
        #region 成员变量
        /**
         * 讲解列表
         * */
        private List<BitmapSource> m_piclist;
        /**
         * 讲解名称列表
         * */
        private List<string> m_itemnamelist;
        /**
         * 学生账号列表
         * */
        private List<String> m_stuuserlist;
        /**
         * 学生名称列表
         * */
        private List<string> m_stunamelist;
        /**
         * 讲解图片id列表
         * */
        private List<string> m_picidlist;
        /**
         * 讲解图片名称列表
         * */
        private List<string> m_picnamelist;
        /**
         * 窗体类型
         * 区分采集图片窗体和分享图片窗体以及问答题窗体
         * */
        private string m_type;
        /**
         * Item最小开始地方
         * */
        private int m_minlength;
        /**
         * 讲解Item左边距
         * */
        private double m_rowlength;
        /**
         * 讲解ItemItem长度
         * */
        private int m_itemlength;
        /**
         * Panel左边距
         * */
        private double m_panelleft;
        /**
         * 是否是双击操作
         * */
        private bool m_doubleclick;
        /**
         * 允许点赞
         * */
        private bool m_iscanlike;
        #endregion

        #region 公共属性
        /**
         * 窗体类型
         * */
        public string Type
        {
            // m_type is compared against SysInfoData constants to pick the title, the minimize
            // category and the window that each exit path returns to, so set it before SetData.
            get { return m_type; }
            set { m_type = value; }
        }
        /**
         * 讲解列表
         * */
        public List<BitmapSource> PicList
        {
            // The setter keeps the caller's list object itself, so changes the caller makes to it
            // later are seen by the next SetData. Its Count decides how many tiles SetData builds,
            // and the other five lists are read at the same index.
            get { return m_piclist; }
            set { m_piclist = value; }
        }
        /**
         * 讲解图片Id列表
         * */
        public List<string> PicIDList
        {
            // Each ID is joined with the StuUser at the same index to form the key that
            // ReceviedStuLike and GetPicPathWithPictureId match tiles against.
            get { return m_picidlist; }
            set { m_picidlist = value; }
        }
        /**
         * 讲解图片名称列表
         * */
        public List<string> PicNameList
        {
            // The picture name is the tile key for DownloadPic, ShowLikePerson, ExplainPic and
            // TurnPage. TurnPage also uses it as a file name under the upload path.
            get { return m_picnamelist; }
            set { m_picnamelist = value; }
        }
        /**
         * 讲解名称列表
         * */
        public List<string> ItemNameList
        {
            // Each item name becomes the tile's ItemName. TurnPage later reads it back from the
            // tile's label to build the viewer title.
            get { return m_itemnamelist; }
            set { m_itemnamelist = value; }
        }
        /**
         * 学生账号列表
         * */
        public List<String> StuUserList
        {
            // Each account becomes the tile's StuUser, the first half of the key that incoming
            // likes are matched on.
            get { return m_stuuserlist; }
            set { m_stuuserlist = value; }
        }
        /**
        * 学生名字列表
        * */
        public List<String> StuNameList
        {
            // Each name becomes the tile's StuName. TurnPage reads the student name label to start
            // the full-screen title.
            get { return m_stunamelist; }
            set { m_stunamelist = value; }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// Sets the layout constants used by CalculateItemsLength: tiles are 180 wide, the right
        /// gap is at least 7, and the panel is offset 20 from the left. m_rowlength starts at the
        /// minimum gap until the first size change computes a wider one.
        /// </summary>
        public SubExplainWindow()
        {
            m_piclist = new List<BitmapSource>();
            m_itemnamelist = new List<string>();
            m_stuuserlist = new List<string>();
            m_stunamelist = new List<string>();
            m_picidlist = new List<string>();
            m_picnamelist = new List<string>();
            // An empty type instead of null lets the Equals calls in SetData and the exit paths
            // run before Type is set. It then falls into the question branches.
            m_type = "";
            m_minlength = 7;
            m_rowlength = 7;
            m_itemlength = 180;
            m_panelleft = 20;
            // InitializeComponent has to run before any method touches m_stupanel, m_titlelab or
            // m_unlikebtn.
            InitializeComponent();
            // A failure to load the icon is swallowed, so the window still opens, just without
            // that icon.
            try
            {
                this.Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region 讲解数据
        /**
         * 设置数据
         * */
        public void SetData()
        {
            // Clears the panel, then builds one tile per entry of m_piclist. If any other list is
            // shorter, indexing throws, the error is logged, and the tiles added before that index
            // stay in the panel.
            try
            {
                m_stupanel.Children.Clear();
                for(int i= 0;i<m_piclist.Count;i++)
                {
                    ExplainPicItem item = new ExplainPicItem();
                    // The tile's right margin is set to the current m_rowlength, so new tiles
                    // match the spacing that OnSizeChanged_Window last computed.
                    item.Margin = new Thickness(item.Margin.Left, item.Margin.Top, m_rowlength, item.Margin.Bottom);
                    item.Picture = m_piclist[i];
                    item.ItemName = m_itemnamelist[i];
                    item.StuUser = m_stuuserlist[i];
                    item.StuName = m_stunamelist[i];
                    item.PicID = m_picidlist[i];
                    item.PicName = m_picnamelist[i];
                    m_stupanel.Children.Add(item);
                }
                // Both branches set the title to the type text with 讲解 appended.
                if(m_type.Equals(SysInfoData.Type_CollectPic)|| m_type.Equals(SysInfoData.Type_SharePic))
                {
                    m_titlelab.Content = m_type + "讲解";
                }
                else
                {
                    m_titlelab.Content =m_type + "讲解";
                }
                // Each SetData resets the like toggle to the 禁止点赞 label with m_iscanlike false.
                // The first press of the like button after that sends CanLikeOrNot(1).
                m_unlikebtn.Content = "禁止点赞";
                m_iscanlike = false;
                // Registers this window with the main window under the minimize category that
                // matches the type. Any type other than collect or share is registered as
                // QUESTION.
                if (m_type == SysInfoData.Type_CollectPic)
                {
                    ManageWindows.m_staticmanagewindows.m_mainwindow.MiniMizeDelegate(this, MiniMizeWindowType.COLLECTPICTURE);
                }
                else if (m_type == SysInfoData.Type_SharePic)
                {
                    ManageWindows.m_staticmanagewindows.m_mainwindow.MiniMizeDelegate(this, MiniMizeWindowType.SHAREPICTURE);
                }
                else
                {
                    ManageWindows.m_staticmanagewindows.m_mainwindow.MiniMizeDelegate(this, MiniMizeWindowType.QUESTION);
                }
                
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the caller cannot tell that the tiles may
                // be incomplete.
                InfoLog.write("讲解出现异常，异常：" + ex.Message, true);
            }
        }
        #endregion

        #region 移动窗体
        /**
         * 左键按下移动窗体
         * */
        private void OnMouseLeftButtonDown_Titlelab(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove is only called while the button is still down and the window is not
                // maximized. Dragging out of the maximized state is handled in
                // OnMouseMove_Titlelab.
                if(e.ButtonState==MouseButtonState.Pressed && this.WindowState!=WindowState.Maximized)
                {
                    this.DragMove();
                }
            }
            catch(Exception ex)
            {
                InfoLog.write("按下鼠标左键移动窗体出现异常，异常：" + ex.Message, true);
            }
        }
        /**
         * 移动窗体
         * */
        private void OnMouseMove_Titlelab(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // m_doubleclick is set by OnMouseDoubleClick_Titlelab. The first pressed mouse
                    // move after a double-click only clears it, so the maximize done by the
                    // double-click is not undone at once by the restore-on-drag below.
                    if (m_doubleclick)
                    {
                        m_doubleclick = false;
                    }
                    else
                    {
                        // Restores a maximized window and centers it horizontally on the cursor at
                        // the top of the screen before dragging. Example: cursor X 500 and Width
                        // 800 give Left 100. Cursor X 300 gives -100, which is clamped to 0.
                        if (this.WindowState == WindowState.Maximized)
                        {
                            this.WindowState = WindowState.Normal;
                            ManageWindows.POINT cursorlist;
                            ManageWindows.GetCursorPos(out cursorlist);
                            double left = cursorlist.X - this.Width / 2;
                            if (left < 0)
                            {
                                this.Left = 0;
                            }
                            else
                            {
                                this.Left = left;
                            }
                            this.Top = 0;//标题栏在最上面
                            this.DragMove();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("移动窗体出现异常，异常" + ex.Message, true);
            }
        }
        #endregion

        #region 关闭窗体
        /**
         * 关闭窗体
         * */
        private void OnClick_Closebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog is stored in m_alertwindow so that ReceivedCloseInfo can close it if
                // a close message arrives while it is still open.
                DsConfirmWindow window = new DsConfirmWindow("结束讲解么", "结束讲解", "");
                ManageWindows.m_staticmanagewindows.m_alertwindow = window;
                window.ShowDialog();
                // Only on confirmation: clear the tiles, hide, send CloseCollPicRequire(true) to
                // all three topics, clear the stored restore message, then reset the source window
                // with true and raise that activity's click event. The question branch uses
                // m_subquestionWindow and ClickQuestion(3).
                if (window.Sure)
                {
                    m_stupanel.Children.Clear();
                    this.Hide();
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.Mqtt_topic_requestcomm, JsonTool.m_staticjsontool.CloseCollPicRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.Mqtt_topic_requestraise, JsonTool.m_staticjsontool.CloseCollPicRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.Mqtt_topic_requestanswer,JsonTool.m_staticjsontool.CloseCollPicRequire(true));
                    MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                    if (this.m_type.Equals(SysInfoData.Type_CollectPic))
                    {
                        ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.ResetFormData(true);
                        ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickCollectPic(0, null, null);
                    }
                    else if (this.m_type.Equals(SysInfoData.Type_SharePic))
                    {
                        ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.ResetFormData(true);
                        ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickSharePic(0, "");
                    }
                    else
                    {
                        ManageWindows.m_staticmanagewindows.m_subquestionWindow.ResetFormData(true);
                        ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(3);
                    }
                }
                // Close runs whether or not the teacher confirmed, so the dialog is disposed on
                // both paths.
                window.Close();
            }
            catch(Exception ex)
            {
                InfoLog.write("关闭讲解窗体出现异常，异常：" + ex.Message, true);
            }
        }
        #endregion

        #region 学生自行讲解
        /**
         * 接收到学生点赞
         * */
        public void ReceviedStuLike(string json)
        {
            try
            {
                // Reads the like message. A missing key gives a null reference on ToString, which
                // is caught and logged before any tile changes.
                JObject jsonobj = JObject.Parse(json);
                string requestid = jsonobj["request_id"].ToString();
                string stu_name = jsonobj["stu_name"].ToString();
                string like_pic_stu_user = jsonobj["like_pic_stu_user"].ToString();
                string like_pic_id = jsonobj["like_pic_id"].ToString();
                string act = jsonobj["act"].ToString();
                // The tile search and update run later on the panel's dispatcher through
                // BeginInvoke. This method returns before the counts change, and the surrounding
                // try covers only the parsing.
                m_stupanel.Dispatcher.BeginInvoke(new Action(delegate () {
                    IEnumerator child = m_stupanel.Children.GetEnumerator();
                    while(child.MoveNext())
                    {
                        ExplainPicItem item = (ExplainPicItem)child.Current;
                        // A tile matches when its StuUser followed by its PicID equals the liked
                        // picture's owner account followed by the picture ID.
                        if(item.StuUser + item.PicID==like_pic_stu_user+like_pic_id)
                        {
                            // A cancel only decrements when the count is at least 1, so the count
                            // never goes below zero. A like always increments and records the
                            // liker's name. Any other act value changes nothing, but the display
                            // is still refreshed.
                            if(act==SysInfoData.CancelLike && item.LikeCount-1>=0)
                            {
                                item.LikeCount -= 1;
                                item.LikePersonList.Remove(stu_name);
                            }
                            if(act==SysInfoData.Like)
                            {
                                item.LikeCount += 1;
                                item.LikePersonList.Add(stu_name);
                            }
                            // The label text and any open like-list window for this tile are
                            // refreshed on the tile's own dispatcher. Those are the values that
                            // TurnPage and the like window read.
                            item.Dispatcher.BeginInvoke(new Action(delegate () {
                                item.LikeNum = item.LikeCount.ToString();
                                if(item.LikeWindow!=null)
                                {
                                    item.LikeWindow.SetData();
                                }
                            }), null);
                            // Keeps the full-screen viewer's count in step, but only while it is
                            // visible and showing this same picture.
                            if(ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility==Visibility.Visible && 
                                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_picname==item.PicName)
                            {
                                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.LikeNum = item.LikeCount;
                            }
                            // Only the first matching tile is updated.
                            break;
                        }
                    }
                }));
            }catch(Exception ex)
            {
                InfoLog.write("接收到学生自行讲解的点赞出现异常，异常" + ex.Message, true);
            }
        }
        /**
         * 教师禁止点赞
         * */
        public void ReceviedTeaLikeOrNotInfo(string json)
        {
            try
            {
                JObject jsonobj = JObject.Parse(json);
                string type = jsonobj["type"].ToString();
                // Sets the button label and m_iscanlike as the same pair that OnClick_UnLikebtn
                // uses, so the next press sends the opposite choice. Unlike the other receivers it
                // touches the button directly, on the caller's thread.
                if(type.Equals(SysInfoData.Can_like))
                {
                    m_unlikebtn.Content = "禁止点赞";
                    m_iscanlike = false;
                }else
                {
                    m_unlikebtn.Content = "可以点赞";
                    m_iscanlike = true;
                }
            }
            catch(Exception ex)
            {
                InfoLog.write("收到教师禁止点赞么的信息出现异常，异常：" + ex.Message, true);
            }
        }
        /**
         * 收到听课端已关闭讲解
         * */
        public void ReceivedCloseInfo(string json)
        {
            try
            {
                JObject jsonobj = JObject.Parse(json);
                // bool.Parse accepts only true or false text, ignoring case. Anything else throws
                // and is logged, and nothing is closed.
                bool isclose = bool.Parse(jsonobj["close"].ToString());
                // All closing work is queued to the main window's dispatcher, so it runs after
                // this method returns.
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(delegate () {
                    // Closes a pending confirmation dialog opened by OnClick_Closebtn, so it
                    // cannot act on a session that has already ended.
                    if (ManageWindows.m_staticmanagewindows.m_alertwindow != null)
                    {
                        ManageWindows.m_staticmanagewindows.m_alertwindow.Close();
                    }
                    // For each tile: if the full-screen viewer is visible it is hidden, otherwise
                    // that tile's like-list window is closed with IsRightCloseWindow set first.
                    foreach (ExplainPicItem item in m_stupanel.Children)
                    {
                        if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                        {
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                        }
                        else if (item.LikeWindow != null)
                        {
                            item.LikeWindow.IsRightCloseWindow = true;
                            item.LikeWindow.Close();
                        }
                    }
                    // If the explain-together window is showing, it is first maximized when
                    // minimized, and the main window's DoEvents is called before its OnClose runs.
                    if (ManageWindows.m_staticmanagewindows.m_explaintogether != null && ManageWindows.m_staticmanagewindows.m_explaintogether.Visibility == Visibility.Visible)
                    {
                        if (ManageWindows.m_staticmanagewindows.m_explaintogether.WindowState == WindowState.Minimized)
                        {
                            ManageWindows.m_staticmanagewindows.m_explaintogether.WindowState = WindowState.Maximized;
                            ManageWindows.m_staticmanagewindows.m_mainwindow.DoEvents();
                        }
                        ManageWindows.m_staticmanagewindows.m_explaintogether.OnClose();
                    }
                    // The window is hidden and emptied before the source window is reset with
                    // false and shown again, chosen by m_type.
                    this.Hide();
                    m_stupanel.Children.Clear();
                    if (m_type.Equals(SysInfoData.Type_CollectPic))
                    {
                        ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.ResetFormData(false);
                        ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.Show();
                        ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.WindowState = WindowState.Normal;
                    }
                    else if (m_type.Equals(SysInfoData.Type_SharePic))
                    {
                        ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.ResetFormData(false);
                        ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.Show();
                        ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.WindowState = WindowState.Normal;
                    }
                    else if (m_type.Equals(SysInfoData.Question_Subjective))
                    {
                        ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.ResetFormData(false);
                        ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.Show();
                        ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.WindowState = WindowState.Normal;
                    }
                    else if (isclose)
                    {
                        ManageWindows.m_staticmanagewindows.m_subquestionWindow.ReceivedCloseInfo(json);
                    }
                    else
                    {
                        ManageWindows.m_staticmanagewindows.m_subquestionWindow.ResetFormData(false);
                        ManageWindows.m_staticmanagewindows.m_subquestionWindow.Show();
                    }
                }));
            }catch(Exception ex)
            {
                InfoLog.write("收到听课端关闭讲解窗体信息出现异常，异常：" + ex.Message, true);
            }
        }
        #endregion

        #region 隐藏窗体
        /**
         * 隐藏窗体
         * */
        public void HideWindow()
        {
            try
            {
                // Does the same cleanup of the viewer and like-list windows as ReceivedCloseInfo,
                // but on the caller's thread and without sending any message.
                foreach (ExplainPicItem item in m_stupanel.Children)
                {
                    if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                    {
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                    }
                    else if (item.LikeWindow != null)
                    {
                        item.LikeWindow.IsRightCloseWindow = true;
                        item.LikeWindow.Close();
                    }
                }
                this.Hide();
                m_stupanel.Children.Clear();
                // Unlike the return path, the source window is reset with true and the activity's
                // click event is raised. Any type other than collect or share resets
                // m_subjectivequestionwindow and calls ClickQuestion(0).
                if (m_type == SysInfoData.Type_CollectPic)
                {
                    ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.ResetFormData(true);
                    ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickCollectPic(0, null, null);
                }
                else if (m_type == SysInfoData.Type_SharePic)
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
            catch(Exception ex)
            {
                InfoLog.write("隐藏讲解响页面出现异常，异常：" + ex.Message, true);
            }
        }
        #endregion

        #region 返回采集选择页
        /**
         *  返回采集选择窗体
         * */
        private void OnClick_Returnbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Leaves the session but keeps the activity: it sends CloseCollPicRequire(false)
                // to the three topics instead of true.
                m_stupanel.Children.Clear();
                this.Hide();
                MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.Mqtt_topic_requestcomm, JsonTool.m_staticjsontool.CloseCollPicRequire(false));
                MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.Mqtt_topic_requestraise, JsonTool.m_staticjsontool.CloseCollPicRequire(false));
                MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.Mqtt_topic_requestanswer, JsonTool.m_staticjsontool.CloseCollPicRequire(false));
                // The explain-together window is closed in the same way as in ReceivedCloseInfo:
                // restored from minimized, events pumped, then OnClose.
                if (ManageWindows.m_staticmanagewindows.m_explaintogether != null && ManageWindows.m_staticmanagewindows.m_explaintogether.Visibility == Visibility.Visible)
                {
                    if (ManageWindows.m_staticmanagewindows.m_explaintogether.WindowState == WindowState.Minimized)
                    {
                        ManageWindows.m_staticmanagewindows.m_explaintogether.WindowState = WindowState.Maximized;
                        ManageWindows.m_staticmanagewindows.m_mainwindow.DoEvents();
                    }
                    ManageWindows.m_staticmanagewindows.m_explaintogether.OnClose();
                }
                // The source window for the type is reset with false and shown again in normal
                // state. Question types other than subjective go back to m_subquestionWindow.
                if (this.m_type.Equals(SysInfoData.Type_CollectPic))
                {
                    ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.ResetFormData(false);
                    ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.Show();
                    ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.WindowState = WindowState.Normal;
                }
                else if (this.m_type.Equals(SysInfoData.Type_SharePic))
                {
                    ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.ResetFormData(false);
                    ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.Show();
                    ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.WindowState = WindowState.Normal;
                }
                else if(this.m_type.Equals(SysInfoData.Question_Subjective))
                {
                    ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.ResetFormData(false);
                    ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.Show();
                    ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.WindowState = WindowState.Normal;
                }
                else
                {
                    ManageWindows.m_staticmanagewindows.m_subquestionWindow.ResetFormData(false);
                    ManageWindows.m_staticmanagewindows.m_subquestionWindow.Show();
                }
                // This path ends with ClearCode35_37, while the close and end paths call
                // ClearRestoreMessage.
                MQTTTool.m_staticmqtttool.ClearCode35_37();
            }
            catch(Exception ex)
            {
                InfoLog.write("打开采集、分享选择窗体出现异常，异常：" + ex.Message, true);
            }
        }
        #endregion

        #region 关闭
        /**
         * 结束所有问答流程
         * */
        public void EndAllAnswer_SubExplain()
        {
            try
            {
                // Ends the whole flow: the main window's CurrntFun is emptied, the close message
                // with false goes to all three topics, and the stored restore message is cleared.
                // No source window is shown again.
                ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
                m_stupanel.Children.Clear();
                MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.Mqtt_topic_requestcomm, JsonTool.m_staticjsontool.CloseCollPicRequire(false));
                MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.Mqtt_topic_requestraise, JsonTool.m_staticjsontool.CloseCollPicRequire(false));
                MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.Mqtt_topic_requestanswer, JsonTool.m_staticjsontool.CloseCollPicRequire(false));
                MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                this.Hide();
            }
            catch(Exception ex)
            {
                InfoLog.write("结束讲解出现异常，" + ex.Message, true);
            }
        }
        #endregion

        #region 窗体位置调整
        /**
         * 关闭窗体
         * */
        private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Every close request on this window is cancelled, including Close calls from code.
            // The instance stays alive, and every exit path uses Hide instead.
            e.Cancel = true;
        }
        /**
         * 窗体大小变化调整
         * */
        private void OnSizeChanged_Window(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // The new right gap is applied to every tile only when it differs from the current
                // one. It is then kept in m_rowlength for the tiles SetData builds later.
                var dRowLength = CalculateItemsLength();
                if (dRowLength != m_rowlength)
                {
                    foreach (ExplainPicItem item in m_stupanel.Children)
                    {
                        item.Margin = new Thickness(item.Margin.Left, item.Margin.Top, dRowLength, item.Margin.Bottom);
                    }
                    m_rowlength = dRowLength;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("窗体大小改变出现异常，异常" + ex.Message, true);
            }
        }
        /**
         * 最大化或者正常
         * */
        private void OnMouseClickMaxBtn(object sender,RoutedEventArgs e)
        {
            // Switches between maximized and normal. The size change that follows recomputes the
            // tile spacing.
            this.MaximizeOrRestore();
        }
        /**
         * 最小化
         * */
        private void OnMouseClickMinBtn(object sender,RoutedEventArgs e)
        {
            try { 
                this.WindowState = WindowState.Minimized;
            }catch(Exception ex)
            {
                InfoLog.write("窗体最小化出现异常，异常" + ex.Message, true);
            }
        }
        /**
         * 双击最大化或者恢复
         * */
        private void OnMouseDoubleClick_Titlelab(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.MaximizeOrRestore();
                // The flag is set after the toggle so that OnMouseMove_Titlelab skips exactly one
                // pressed move.
                m_doubleclick = true;
            }catch(Exception ex)
            {
                InfoLog.write("双击调整窗体大小出现异常，异常"+ex.Message, true);
            }
        }
        /**
         * 最大化或者正常化
         * */
        private void MaximizeOrRestore()
        {
            try
            {
                if (this.WindowState != WindowState.Maximized)
                {
                    this.WindowState = WindowState.Maximized;
                }
                else
                {
                    this.WindowState = WindowState.Normal;
                }
            }catch(Exception ex)
            {
                InfoLog.write("调整最大化和恢复窗体出现异常，异常：" + ex.Message, true);
            }
        }
        /**
         * 计算ItemsLeft长度
         * */
        private double CalculateItemsLength()
        {
            // Uses the Width property and not the rendered width, minus the 20 left offset and the
            // left and right borders.
            double panelwidth = this.Width - m_panelleft - this.BorderThickness.Left - this.BorderThickness.Right;
            // The cast truncates, so only whole tile-plus-minimum-gap slots count as columns.
            int columnCount = (int)(panelwidth / (m_itemlength + m_minlength));
            double restwidth = panelwidth - columnCount * (m_itemlength + m_minlength);
            // This spreads the leftover width evenly as extra right margin on each tile. Example:
            // Width 1000 with no border gives panelwidth 980, and columnCount = 980 / 187 = 5. The rest is
            // 980 - 935 = 45, so the result is 7 + 45/5 = 16. If the window is narrower than one
            // tile plus gap, columnCount is 0 and the division gives infinity or NaN.
            return m_minlength + restwidth / columnCount;
        }
        #endregion

        #region 禁止点赞
        /**
         * 允许点赞
         * */
        private void OnClick_UnLikebtn(object sender,RoutedEventArgs e)
        {
            try
            {
                // Flips the student like permission. When m_iscanlike is true it sends
                // CanLikeOrNot(0) and goes back to 禁止点赞, otherwise it sends CanLikeOrNot(1). The
                // same message goes to all three topics before the label and flag change.
                if (m_iscanlike)
                {
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.Mqtt_topic_requestcomm, JsonTool.m_staticjsontool.CanLikeOrNot(0));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.Mqtt_topic_requestraise, JsonTool.m_staticjsontool.CanLikeOrNot(0));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.Mqtt_topic_requestanswer, JsonTool.m_staticjsontool.CanLikeOrNot(0));
                    m_unlikebtn.Content = "禁止点赞";
                    m_iscanlike = false;
                }
                else
                {
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.Mqtt_topic_requestcomm, JsonTool.m_staticjsontool.CanLikeOrNot(1));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.Mqtt_topic_requestraise, JsonTool.m_staticjsontool.CanLikeOrNot(1));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.Mqtt_topic_requestanswer, JsonTool.m_staticjsontool.CanLikeOrNot(1));
                    m_unlikebtn.Content = "可以点赞";
                    m_iscanlike = true;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("禁止学生点赞出现异常，异常" + ex.Message, true);
            }
        }
        #endregion

        #region 讲解

        /**
         * 查看图片路径
         * */
        public string GetPicPathWithPictureId(string user,string picid)
        {
            // The picture name of a matching tile is returned, not a full path, and an empty
            // string is returned when no tile matches.
            string path = "";
            // Invoke is synchronous, so path is filled before the method returns. The loop does
            // not break, so if several tiles share the key the last one wins.
            m_stupanel.Dispatcher.Invoke(new Action(delegate () {
                foreach (ExplainPicItem item in m_stupanel.Children)
                {
                    if (item.StuUser + item.PicID == user + picid)
                    {
                        path = item.PicName;
                    }
                }
            }));
            return path;
        }
        /**
         * 下载图片
         * */
        public void DownloadPic(string picname)
        {
            try
            {
                // Finds the first tile with exactly this picture name and runs its download
                // handler with null arguments, as a click would. If no tile matches, nothing
                // happens.
                foreach (ExplainPicItem item in m_stupanel.Children)
                {
                    if (item.PicName == picname)
                    {
                        item.OnMouseLeftButtonDown_DownloadBtn(null, null);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("收到图片下载命令出现异常，异常："+ex.Message+",堆栈："+ex.StackTrace, true);
            }
        }
        /**
         * 显示点赞记录
         * */
        public void ShowLikePerson(string picname)
        {
            try
            {
                // Same lookup as DownloadPic, but opens the tile's like-list through its like
                // button handler.
                foreach (ExplainPicItem item in m_stupanel.Children)
                {
                    if (item.PicName == picname)
                    {
                        item.OnMouseLeftButtonDown_LikeBtn(null, null);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("收到显示点赞记录命令出现异常，异常：" + ex.Message + ",堆栈：" + ex.StackTrace, true);
            }
        }
        /**
         * 讲解图片
         * */
        public void ExplainPic(string picname)
        {
            try
            {
                // Same lookup as DownloadPic, but starts the tile's explain-together action.
                foreach(ExplainPicItem item in m_stupanel.Children)
                {
                    if(item.PicName==picname)
                    {
                        item.onExplainTogether(null, null);
                        break;
                    }
                }
            }catch(Exception ex)
            {
                InfoLog.write("收到开始讲解命令信息，异常："+ex.Message+",堆栈："+ex.StackTrace, true);
            }
        }
        /**
         * 前一张、后一张
         * */
        public void TurnPage(int dicrect,string picname)
        {
            try
            {
                m_stupanel.Dispatcher.Invoke(new Action(delegate () {
                    // Finds the first tile whose picture name contains picname, which is a
                    // substring match and not equality.
                    int index = 0;
                    for (index = 0; index < m_stupanel.Children.Count; index++)
                    {
                        if (((ExplainPicItem)(m_stupanel.Children[index])).PicName.ToString().IndexOf(picname) > -1)
                        {
                            break;
                        }
                    }
                    // Direction 0 moves to the previous tile and wraps from the first to the last.
                    // Any other value moves to the next tile and wraps from the last to the first.
                    // Example with 4 tiles: index 0 with direction 0 gives 3, and index 3 with
                    // direction 1 gives 0.
                    if (dicrect.Equals(0))
                    {
                        //向下翻页
                        if (index == 0)
                        {
                            index = m_stupanel.Children.Count - 1;
                        }
                        else
                        {
                            //减一张加载
                            index--;
                        }
                    }
                    else
                    {
                        //向上翻页
                        if (index == m_stupanel.Children.Count - 1)
                        {
                            index = 0;
                        }
                        else
                        {
                            index++;
                        }
                    }
                    ExplainPicItem item = (ExplainPicItem)m_stupanel.Children[index];
                    string filepath = SysInfoData.m_staticsysinfodata.m_sysuploadpath;
                    // The viewer is only updated when the target picture's file exists under the
                    // upload path. Otherwise the viewer keeps showing the previous picture.
                    if (System.IO.File.Exists(filepath + "\\" + item.PicName))
                    {
                        // The viewer is reset first, then given the decoded image, the title
                        // (student name, 的, item name), the picture name that ReceviedStuLike
                        // compares against, the explain panel type, and a download button enabled
                        // only if the tile is not yet downloaded.
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.ResetData(true);
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.BackImg = WebUtil.WebpToImage(filepath + "\\" + item.PicName);
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Title = item.m_stunamelab.Content.ToString() + "的" + item.m_itemname.Content.ToString();
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_picname = item.PicName;
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Panel_Type = FullScreenPicWindow.Panel_Type.TYPE_EXPLAIN;
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.DownloadBtnState = !item.m_downloaded;
                        // The count is parsed back from the tile's LikeNum text, which
                        // ReceviedStuLike writes from LikeCount.
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.LikeNum = int.Parse(item.LikeNum);
                    }
                }));
            }
            catch(Exception ex)
            {
                InfoLog.write("收到前一张后一张命令出现异常，异常：" + ex.Message + ",堆栈：" + ex.StackTrace, true);
            }
        }
        #endregion
    }
}
