/*
 * Collects the pictures students submit during a picture-sharing round, shows them as checkable
 * thumbnails, and lets the teacher pick pictures to explain or follow remote commands. Submission
 * messages are parsed in ReceviedStuPic and put into m_PicQueue. AddPic then builds one item at a
 * time on the UI thread, and each item's load-complete event pulls the next one. A separate path
 * (OnNewRevicePic, StartSend, StudentLineChange) limits how many students upload at once, using a
 * waiting list, an uploading list and the cursor m_index, all under lockobj. CheckIsGroup, called
 * from SetData, sets isgroupSend, which decides whether every other method works on the flat
 * m_stupanel or the per-group m_stupanel_group.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.SyreMex.Windows.InteractionWindow.InteractionPictrue.SharePicture;
using RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend;
using RalvaRia.ObteRix;
using Lierda.WPFHelper;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow;
using RalvaRia.ObvoTor;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InteractionPictrue.SharePicture
{
    public partial class SharePicCollectWindow : Window
    {
        private bool m_isOpened = false;//弹框是否打开
        /// <summary>
        /// Number of checked pictures shown in m_countlab. OnClick_CheckItem adjusts it by one, the
        /// select-all paths recompute it from totals, and the reset paths set it back to zero.
        /// </summary>
        private int m_selectedcount = 0;//被选择数量
        /// <summary>
        /// Full path of the last bitmap written by SetItemData.
        /// </summary>
        private string m_imagepath;

        /// <summary>
        /// Layout inputs read only by CalculateItemsLength: the minimum gap, the item width it
        /// assumes, and the panel's left offset.
        /// </summary>
        private int m_minlength = 7;//横纵竖方向最小间距
        private double m_rowlength = 7;//横向方向默认间距
        private int m_itemlength = 180;//图片宽度

        private double m_panelleft = 20;//panel左侧到窗体左侧距离
        /// <summary>
        /// Set after a title double-click and cleared by OnMouseMove_Titlelab once the left button
        /// is held during a move.
        /// </summary>
        private bool m_doubleclick = false;

        /// <summary>
        /// Submit counters shown in Txt_AlreadySubmit and Txt_UnSubmit. SetData starts
        /// m_unSubmitNum at the student count, each matched submission moves one from it to
        /// m_alreadySubmitNum, and it is clamped at zero.
        /// </summary>
        private int m_alreadySubmitNum = 0;//已经提交数量
        private int m_unSubmitNum = 0;//未提交数量  

        /// <summary>
        /// Thumbnail width, one sixth of the screen width less 80. For a 1920-pixel screen: (1920 -
        /// 80) / 6 ≈ 306.67. The window size is also derived from it.
        /// </summary>
        private double itemw;

        /// <summary>
        /// Chosen by CheckIsGroup: true only when group ids were passed. It switches every method
        /// between the flat panel and the grouped panels.
        /// </summary>
        private bool isgroupSend = false;
        /// <summary>
        /// m_SendList holds the selected groups as found in the global group list. m_UnSubmitList
        /// holds copies of them whose StuList shrinks as members submit, and it feeds
        /// m_UnSubmitWindow.
        /// </summary>
        List<GroupInfo> m_SendList=new List<GroupInfo>();
        List<GroupInfo> m_UnSubmitList=new List<GroupInfo>();
        /// <summary>
        /// One instance, created with the window and reused for every round; OnClick_UnSubmit shows
        /// it.
        /// </summary>
        public UnSubmitWindow m_UnSubmitWindow = new UnSubmitWindow();

       
        /// <summary>
        /// Submissions waiting to be turned into thumbnails. m_bIsAdding is true while AddPic has
        /// one build in flight, so builds happen one after another in arrival order.
        /// </summary>
        ConcurrentQueue<PicObject> m_PicQueue = new ConcurrentQueue<PicObject>();
        bool m_bIsAdding = false;
        /// <summary>
        /// Serializes ReceviedStuPic so parsing, UI counter updates and enqueueing for one message
        /// finish before the next message starts.
        /// </summary>
        private object receiveobj = new object();
        /// <summary>
        /// One parsed submission: login user, display name, the MQTTMessageBody token, the
        /// thumbnail file name and the picture id.
        /// </summary>
        struct PicObject
        {
            public string user;
            public string name;
            public JToken item;
            public string bitmapString;
            public string picture_id;
        }

        //图片发送队列控制
        List<UploadStruct> m_WaitingList = new List<UploadStruct>();
        List<UploadStruct> m_UplodingList = new List<UploadStruct>();
        bool m_bRunning = false;
        int m_MaxUploadPersonNum = SystemConfigInfo.m_SharePicMaxNum;
        int m_index = 0;
       
        /// <summary>
        /// Guards m_WaitingList, m_UplodingList and m_index across OnNewRevicePic and
        /// StudentLineChange.
        /// </summary>
        private object lockobj = new object();

        /// <summary>
        /// Sizes the window from itemw: width = itemw * 4 + 55 and height = width * 3 / 4 + 10. For
        /// itemw ≈ 306.67 this gives about 1281.67 by 971.25.
        /// </summary>
        public SharePicCollectWindow()
        {
            InitializeComponent();

            itemw = (SysInfoData.m_staticsysinfodata.m_ScreenWidth - 80) / 6;
            this.Width = itemw * 4 + 55;
            this.Height = this.Width * 3 / 4 + 10;

            try
            {
                // Clears panels, queues and counters before first use. ResetData catches its own
                // exceptions, so the icon is still loaded if it fails.
                ResetData();
                this.Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception ex)
            {
                InfoLog.write("推送界面初始化异常:" + ex.Message);
            }
        }

     
        //标题点击
        private void OnMouseLeftButtonDown_Titlelab(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be down, and it is skipped while maximized so a
            // maximized window is not dragged.
            try
            {
                if (e.ButtonState == MouseButtonState.Pressed && WindowState != WindowState.Maximized)
                {
                    DragMove();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("标题已按下时异常:" + ex.Message);
            }

        }
        //标题移动
        private void OnMouseMove_Titlelab(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed && m_doubleclick)
                {
                    m_doubleclick = false;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("移动最大化和还原窗体时异常:" + ex.Message);
            }

        }

        //关闭
        private void OnClick_Closebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog is stored in m_alertwindow so that ReceivedCloseInfo can close it if
                // a remote close arrives while it is open.
                DsConfirmWindow alert = new DsConfirmWindow("是否终止推送？", "提醒", "");
                ManageWindows.m_staticmanagewindows.m_alertwindow = alert;
                alert.ShowDialog();
                //判断弹窗是否成功
                if (alert.Sure)
                {
                    // On confirmation, the close request goes to all three broadcast topics and
                    // the stored messages are cleared. The manager is then notified with (0, "")
                    // and the window is reset and hidden rather than closed, since OnWindowClosing
                    // cancels closing.
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("controller/.broadcast", JsonTool.m_staticjsontool.CloseCollPicRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("ysten/.broadcast", JsonTool.m_staticjsontool.CloseCollPicRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("teacher/.broadcast", JsonTool.m_staticjsontool.CloseCollPicRequire(true));
                    MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                    ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickSharePic(0, "");
                    ResetData();
                    this.Hide();
                    GC.Collect();
                }
                // The dialog is closed whether or not the user confirmed.
                alert.Close();
            }
            catch (Exception ex)
            {
                InfoLog.write("关闭推送窗体时异常:" + ex.Message);
            }

        }

        //接受到学生图片信息
        public void ReceviedStuPic(string json)
        {
            //收到一个加一个
            try
            {
                lock (receiveobj)
                {
                    // Submissions that arrive while the window is not visible are dropped and
                    // never queued.
                    if (this.Visibility != Visibility.Visible)
                    {
                        return;
                    }
                    // The message must carry top-level "user" and "name". A missing key throws,
                    // and the exception is logged by the outer catch.
                    string user = JObject.Parse(json)["user"].ToString();
                    string name = JObject.Parse(json)["name"].ToString();

                    // Invoke blocks this thread, while it still holds receiveobj, until the UI
                    // counters are updated, so counter updates keep message order.
                    this.Dispatcher.Invoke(() =>
                    {
                        try
                        {
                            //统计已提交和总数
                            if (Txt_NameList.Text.IndexOf(name) != -1)
                            {
                                m_alreadySubmitNum = m_alreadySubmitNum + 1;
                                m_unSubmitNum = m_unSubmitNum - 1;
                                if (m_unSubmitNum < 0) { m_unSubmitNum = 0; }
                                Txt_AlreadySubmit.Text = "已提交(" + m_alreadySubmitNum + "人)";
                                Txt_UnSubmit.Text = "未提交(" + m_unSubmitNum + "人)";
                                Txt_NameList.Text = Txt_NameList.Text.ReplaceFirstStr(name + "、", "");
                            }

                            // Group mode also removes the student, by login name, from the copied
                            // group lists. The scan runs backwards so RemoveAt does not shift
                            // entries still to be checked. After the first match in a group it
                            // moves to the next group, and refreshes the unsubmitted window if it
                            // is open.
                            if (isgroupSend)
                            {
                                foreach (GroupInfo group in m_UnSubmitList)
                                {
                                    for (int i = group.StuList.Count - 1; i > -1; i--)
                                    {
                                        if (group.StuList[i].Login_Name == user)
                                        {
                                            group.StuList.RemoveAt(i);
                                            if (m_UnSubmitWindow.Visibility == Visibility.Visible)
                                            {
                                                m_UnSubmitWindow.SetData(m_UnSubmitList);
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            InfoLog.write("更新提交名单异常" + ex.Message + "\n" + ex.StackTrace);
                        }
                    });

                    // MQTTMessageBody carries the thumbnail file name and picture_id. It is kept
                    // whole on the item and later resent in explain requests.
                    JToken item = JObject.Parse(json)["MQTTMessageBody"];
                    string bitmapString = JObject.Parse(item.ToString())["thumbnail_picture_name"].ToString();
                    string picture_id = JObject.Parse(item.ToString())["picture_id"].ToString();
                    PicObject picobj;
                    picobj.bitmapString = bitmapString;
                    picobj.picture_id = picture_id;
                    picobj.user = user;
                    picobj.name = name;
                    picobj.item = item;
                    //添加到队列里面
                    m_PicQueue.Enqueue(picobj);
                    if (m_PicQueue.Count == 1 && m_bIsAdding == false)
                    {
                        //启动
                        System.Threading.Tasks.Task.Run(() =>
                        {
                            AddPic();
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("信息接受失败" + ex.Message);
            }
        }

        /// <summary>
        /// Takes one queued submission and builds its StuPictrueItem on the UI thread. The chain
        /// continues when the item raises EVENT_PicLoadedCompleteHandler, which calls AddPic again,
        /// and it stops when the queue is empty.
        /// </summary>
        private void AddPic()
        {
            PicObject picobj;
            // A second caller backs off while a build is in flight. The in-flight build's load
            // event will call AddPic again later.
            if (m_bIsAdding == true)//如果正在添加 则不再添加
            {
                return;
            }

            if (!m_PicQueue.TryDequeue(out picobj))//没成功不启动
            {
                return;
            }
            // Set before posting to the dispatcher, so the guard above already holds while the
            // build waits to run.
            m_bIsAdding = true;
            //开始构建图片
            this.Dispatcher.BeginInvoke(new Action(()=> {
                StuPictrueItem item = new StuPictrueItem();
                try
                {
                    item.Margin = new Thickness(0, 0, 0, 4);
                    // Online, the image is loaded from a URI made of the upload path plus the
                    // thumbnail name. Offline, a helper reads it from the same combined path.
                    if (!SystemConfigInfo.s_IsOffline)
                    {
                        item.Picture = new BitmapImage(new Uri(SysInfoData.m_staticsysinfodata.m_sysuploadpath + picobj.bitmapString));
                    }
                    else
                    {
                        item.Picture = StaticFunctionHelper.GetBitmapImageFromPath(SysInfoData.m_staticsysinfodata.m_sysuploadpath + picobj.bitmapString);
                    }

                    // The caption "作业{id}号" is matched exactly in ReceivedExplainInfo to find this
                    // item again, so both places must use the same format.
                    item.CheckItem.Content = "作业" + picobj.picture_id + "号";
                    item.StuUser = picobj.user;
                    item.StuName = picobj.name;
                    item.StuPic = picobj.item;
                    item.Width = itemw;
                    // Item height is 5/6 of its width, about 255.56 for a width of 306.67.
                    item.Height = item.Width * 5 / 6;
                    // A checkbox click updates the selection count, and the load-complete event
                    // continues the build chain.
                    item.CheckItem.Click += OnClick_CheckItem;
                    item.EVENT_PicLoadedCompleteHandler += SPI_EVENT_PicLoadedCompleteHandler;
                }
                catch (Exception ex)
                {
                    InfoLog.write("添加学生图片到界面发生异常:" + ex.Message + "\n" + ex.StackTrace);
                    // Posts another AddPic to the dispatcher. The current delegate still places
                    // the item below and clears m_bIsAdding on every branch, so the posted call is
                    // not blocked by the guard when it runs.
                    this.Dispatcher.BeginInvoke(new Action(AddPic));
                }

                if (isgroupSend)
                {
                    // The student's group is looked up by login. The item joins the panel with the
                    // same GroupID, or a new panel sized to the window width is created for it.
                    GroupInfo info = StaticFunctionHelper.GetGroupInfoByUser(picobj.user);
                    try
                    {
                        bool isfindlist = false;
                        foreach (GroupPanelUserControl groupPanel in m_stupanel_group.Children)
                        {
                            //如果找到对应的ID，则直接添加就可以
                            if (groupPanel.m_GroupInfo.GroupID == info.GroupID)
                            {
                                isfindlist = true;

                                // Cleared before the panel's AddPic. If the item's load-complete
                                // event fires during that call, the next AddPic is then not
                                // rejected by the guard.
                                m_bIsAdding = false;//提前清除
                                    //添加到这个面板里面
                                    groupPanel.AddPic(item);
                                // A newly added item is unchecked, so the select-all box can no
                                // longer be checked.
                                m_checkbox.IsChecked = false;
                            }
                        }
                        if (isfindlist == false)
                        {
                            GroupPanelUserControl temppanel = new GroupPanelUserControl();
                            temppanel.SetWidth(this.Width);
                            temppanel.SetGroupInfo(info);

                            m_bIsAdding = false;//提前清除
                                //不存在
                                temppanel.AddPic(item);
                            //添加到组件里面
                            m_stupanel_group.Children.Add(temppanel);
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("添加学生图片到界面发生异常:" + ex.Message + "\n" + ex.StackTrace);
                        m_bIsAdding = false;
                    }
                }
                else
                {
                    try
                    {
                        // Flat mode: the item goes straight into m_stupanel, select-all is
                        // cleared, and the builder is released.
                        m_stupanel.Children.Add(item);
                        m_checkbox.IsChecked = false;
                        m_bIsAdding = false;

                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("添加学生图片到界面发生异常:" + ex.Message + "\n" + ex.StackTrace);
                        m_bIsAdding = false;
                    }
                }
            }));
        }

        /// <summary>
        /// The loaded item triggers the next queued build.
        /// </summary>
        private void SPI_EVENT_PicLoadedCompleteHandler()
        {
            AddPic();
        }

        //设置data数据
        private void SetItemData(string name,string imgbase64)
        {
            // Decodes base64 image data and saves it as a BMP under the cache path, in a folder
            // named by the current yyyyMMdd. The file name is a yyyyMMddmmss timestamp, "_" and
            // the given name. The resulting path is kept in m_imagepath.
            try
            {
                byte[] bytes = Convert.FromBase64String(imgbase64);
                MemoryStream memoryStream = new MemoryStream(bytes);
                System.Drawing.Bitmap decodedImage = new System.Drawing.Bitmap(memoryStream);
                //判断学生文件夹在不在
                string time = System.DateTime.Now.ToString("yyyyMMdd");
                if (!Directory.Exists(SysInfoData.m_staticsysinfodata.m_syscachepath + time))
                {
                    Directory.CreateDirectory(SysInfoData.m_staticsysinfodata.m_syscachepath + time);
                }
                //日期 + name = imgName
                string filename = System.DateTime.Now.ToString("yyyyMMddmmss") + "_" + name;
                //缩略图的路径为 当前路径/DSTeaching/Cache/SharePic/yyyyMMdd/name
                string path = SysInfoData.m_staticsysinfodata.m_syscachepath + time + "\\" + filename;
                decodedImage.Save(path, System.Drawing.Imaging.ImageFormat.Bmp);
                memoryStream.Close();
                m_imagepath = path;
            }
            catch (Exception ex)
            {
                InfoLog.write("设置缓存图片异常" + ex.Message);
            }

        }


        //图片选择
        private void OnClick_CheckItem(Object sender,EventArgs e)
        {
            try
            {
                // Unchecking lowers the count by one and clears select-all. Checking scans every
                // item; if all are now checked, the count is recomputed from totals, otherwise it
                // goes up by one. Example: 3 items with 1 checked; checking a second gives 2,
                // checking the third finds all checked and sets 3.
                if (((System.Windows.Controls.CheckBox)sender).IsChecked == false)
                {
                    if (m_checkbox.IsChecked == true) { m_checkbox.IsChecked = false; }
                    m_selectedcount--;
                }
                else
                {
                    bool isselect = true;
                    //判断图片是否全选
                    if (isgroupSend)
                    {
                        // In group mode, each panel reports whether all of its items are checked.
                        foreach (GroupPanelUserControl control in m_stupanel_group.Children)
                        {
                            if (control.GetIsAllSelect() == false)
                            {
                                isselect = false;
                            }
                        }
                    }
                    else
                    {
                        foreach (StuPictrueItem item in m_stupanel.Children)
                        {
                            if (item.CheckItem.IsChecked == false)
                            {
                                isselect = false;
                            }
                        }
                    }
                    
                    if (isselect)
                    {
                        m_checkbox.IsChecked = true;

                        if (isgroupSend)
                        {
                            m_selectedcount = 0;
                            foreach (GroupPanelUserControl control in m_stupanel_group.Children)
                            {
                                m_selectedcount+=control.GetItemNum();
                            }

                        }
                        else
                        {
                            // When everything is checked in flat mode, the count equals the number
                            // of thumbnails.
                            m_selectedcount = m_stupanel.Children.Count;
                        }
                    }
                    else
                    {
                        m_selectedcount++;    
                    }
                }
                m_countlab.Content = "已选择" + m_selectedcount + "份";
            }
            catch(Exception ex)
            {
                InfoLog.write("图片选择异常" + ex.Message);
            }



        }

        //占全部图片
        private void OnClick_CheckBox(object sender, RoutedEventArgs e)
        {
            try
            {
                // Group mode adds up what each panel's SetAllSelect returns, and uses 0 when
                // select-all was just cleared.
                if (isgroupSend)
                {
                    int counter = 0;
                    foreach (GroupPanelUserControl control in m_stupanel_group.Children)
                    {
                        counter+=control.SetAllSelect((bool)m_checkbox.IsChecked);
                    }

                    if (m_checkbox.IsChecked == false)
                    {
                        counter = 0;
                    }
                    m_selectedcount = counter;
                }
                else
                {
                    // Flat mode sets each item and rewrites the count on every pass. With an empty
                    // panel the loop never runs and the count keeps its previous value.
                    foreach (StuPictrueItem item in m_stupanel.Children)
                    {
                        if (m_checkbox.IsChecked == true)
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
                m_countlab.Content = "已选择" + m_selectedcount + "份";
            }
            catch (Exception ex)
            {
                InfoLog.write("全选按钮异常" + ex.Message);
            }

        }
        //发送完成
        public void ReceviedPicDone(string json)
        {

        }

        /// <summary>
        /// isClear = true empties both panels and runs ResetData. false only unchecks every picture
        /// and zeroes the selection, leaving thumbnails and submit counters as they are.
        /// </summary>
        public void ResetFormData(bool isClear)
        {
            try
            {
                if (isClear)
                {
                    m_stupanel.Children.Clear();
                    m_stupanel_group.Children.Clear();
                    this.m_selectedcount = 0;
                    m_countlab.Content = "已选择0份";
                    m_checkbox.IsChecked = false;
                    ResetData();//全部清除
                }
                else
                {
                    if (isgroupSend)
                    {
                        foreach (GroupPanelUserControl control in m_stupanel_group.Children)
                        {
                            control.SetAllSelect(false);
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
                    this.m_selectedcount = 0;
                    m_countlab.Content = "已选择0份";
                    m_checkbox.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("重置推送信息异常" + ex.Message);
            }






        }

        /// <summary>
        /// Handles a remote end-of-round message. "isClose" must parse with bool.Parse, otherwise
        /// the exception is logged. The work runs on the main window's dispatcher because this call
        /// can come from a non-UI thread.
        /// </summary>
        public void ReceivedCloseInfo(string json)
        {
            try
            {
                string isclosetemp = JObject.Parse(json)["isClose"].ToString();
                bool isclose = bool.Parse(isclosetemp);
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() => {
                    try
                    {
                        // On close, open dialogs and the full-screen viewer are dismissed, then
                        // the window is hidden and cleared. Its minimized entry is removed and the
                        // manager is notified with (0, "").
                        if (isclose)
                        {

                            //关闭所有对话框
                            if (ManageWindows.m_staticmanagewindows.m_alertwindow != null)
                            {
                                ManageWindows.m_staticmanagewindows.m_alertwindow.Close();
                            }
                            //关闭图片放大窗口
                            if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                            }
                            this.Hide();
                            GC.Collect();
                            m_stupanel.Children.Clear();
                            m_stupanel_group.Children.Clear();
                            this.m_selectedcount = 0;
                            m_countlab.Content = "已选择0份";
                            m_checkbox.IsChecked = false;
                            ResetData();//全部清除
                            ManageWindows.m_staticmanagewindows.m_mainwindow.ForceRemoveEvent(MiniMizeWindowType.SHAREPICTURE);

                            //推送已关闭，可以打开下一个
                            ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickSharePic(0, "");
                        }

                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("关闭推送界面异常" + ex.Message + "\n" + ex.StackTrace);
                    }
                }));

            }
            catch (Exception ex)
            {
                InfoLog.write("接受到推送结束信号异常:" + ex.Message);
            }


        }

        //设置数据
        public void SetData(List<StudentInfo> list = null, List<string> groupids = null)
        {
            // Without a list, every student is expected to submit. CheckIsGroup runs first so the
            // panels match the send mode before any picture arrives.
            if (list == null)
            {
                list = SysInfoData.m_staticsysinfodata.m_allstulist;
            }
            CheckIsGroup(list,groupids);
            //设置Title
            m_titlelab.Content = "作业推送";
            m_alreadySubmitNum = 0;
            m_unSubmitNum = list.Count;
            Txt_AlreadySubmit.Text = "已提交(0人)";
            Txt_UnSubmit.Text = "未提交(" + m_unSubmitNum + "人)";
            // Names are appended to the existing text, so the list relies on a previous ResetData
            // having emptied it. Each name ends with "、", which the submit match in ReceviedStuPic
            // depends on.
            foreach (StudentInfo item in list)
            {
                this.Txt_NameList.Text += item.Student_Name + "、";
            }
            // Counts how many rounds were started.
            SysInfoData.m_staticsysinfodata.m_sharePicNum++;

        }

        /// <summary>
        /// Each group id is matched against the global group list. Ids with no match are skipped,
        /// and a repeated id adds its group again. A null groupids means flat mode.
        /// </summary>
        public void CheckIsGroup(List<StudentInfo> list = null,List<string> groupids = null)
        {
            try
            {
                m_SendList.Clear();
                m_UnSubmitList.Clear();
                if (groupids != null)//如果id不为空则直接使用
                {
                    isgroupSend = true;

                    foreach (string id in groupids)
                    {
                        foreach (GroupInfo groupinfo in SysInfoData.m_staticsysinfodata.m_grouplist)
                        {
                            if (groupinfo.GroupID == id)
                            {
                                m_SendList.Add(groupinfo);//将发送列表添加
                                //深拷贝一个对象用来判断发送列表
                                GroupInfo tempgroup = new GroupInfo();
                                tempgroup.GroupName = groupinfo.GroupName;
                                tempgroup.GroupID = groupinfo.GroupID;
                                foreach (StudentInfo item in groupinfo.StuList)
                                {
                                    StudentInfo stu = new StudentInfo()
                                    {
                                        Login_Name = item.Login_Name,
                                        AppAvatarFileid = item.AppAvatarFileid,
                                        AvatarFileLocalPath = item.AvatarFileLocalPath,
                                        AvatarFileid = item.AvatarFileid,
                                        Class_ID = item.Class_ID,
                                        Online = item.Online,
                                        Person_ID = item.Person_ID,
                                        Sex = item.Sex,
                                        Student_Name = item.Student_Name,
                                        Mac = item.Mac,
                                        IsChecked = item.IsChecked
                                    };
                                    tempgroup.StuList.Add(stu);
                                }
                                m_UnSubmitList.Add(tempgroup);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    isgroupSend = false;
                }

                //设定界面状态
                if (isgroupSend)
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
            catch(Exception ex)
            {
                InfoLog.write("检查是否分组异常" + ex.Message + "\n" + ex.StackTrace);
            }

        }

        //隐藏窗体
        public void HideWindow()
        {
            try
            {
                if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                }
                if (m_UnSubmitWindow.Visibility == Visibility.Visible)
                {
                    m_UnSubmitWindow.Hide();
                }
                this.Hide();
                GC.Collect();
                ResetData();
                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickSharePic(0, "");
            }
            catch (Exception ex)
            {
                InfoLog.write("从主窗体隐藏分享界面" + ex.Message);
            }




        }

        //讲解
        private void OnClick_Explainbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each checked picture adds one entry at the same position in each of the six
                // lists on the explain window, so index i means the same picture in every list.
                // The lists are cleared first so earlier entries cannot shift that alignment.
                JArray explainPics = new JArray();
                int itemnum = 0;
                ManageWindows.m_staticmanagewindows.m_explainwindow.PicList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.ItemNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.StuUserList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.PicNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.StuNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.PicIDList.Clear();
                if (isgroupSend)
                {
                    foreach (GroupPanelUserControl g in m_stupanel_group.Children)
                    {
                        List<StuPictrueItem> items = g.GetAllItems();
                        if (items.Count == 0) { continue; }
                        foreach (StuPictrueItem item in items)
                        {
                            if (item.CheckItem.IsChecked == true)
                            {
                                // The picture id and thumbnail name are read back from the
                                // MQTTMessageBody kept on the item.
                                string pic_id = JObject.Parse(item.StuPic.ToString())["picture_id"].ToString();
                                string name = JObject.Parse(item.StuPic.ToString())["thumbnail_picture_name"].ToString();

                                ManageWindows.m_staticmanagewindows.m_explainwindow.PicList.Add(item.Picture);
                                ManageWindows.m_staticmanagewindows.m_explainwindow.ItemNameList.Add(item.CheckItem.Content.ToString());
                                ManageWindows.m_staticmanagewindows.m_explainwindow.StuUserList.Add(item.StuUser);
                                ManageWindows.m_staticmanagewindows.m_explainwindow.StuNameList.Add(item.StuName);
                                ManageWindows.m_staticmanagewindows.m_explainwindow.PicNameList.Add(name);
                                ManageWindows.m_staticmanagewindows.m_explainwindow.PicIDList.Add(pic_id);
                                // Each request entry has the same shape as an incoming submission:
                                // user, name, MQTTMessageBody.
                                JObject temppic = new JObject();
                                temppic["user"] = item.StuUser;
                                temppic["name"] = item.StuName;
                                temppic["MQTTMessageBody"] = item.StuPic;
                                explainPics.Add(temppic);
                                itemnum++;
                            }

                        }
                    }
                }
                else
                {
                    foreach (StuPictrueItem item in m_stupanel.Children)
                    {
                        if (item.CheckItem.IsChecked == true)
                        {
                            string pic_id = JObject.Parse(item.StuPic.ToString())["picture_id"].ToString();
                            string name = JObject.Parse(item.StuPic.ToString())["thumbnail_picture_name"].ToString();
                            ManageWindows.m_staticmanagewindows.m_explainwindow.PicList.Add(item.Picture);
                            ManageWindows.m_staticmanagewindows.m_explainwindow.ItemNameList.Add(item.CheckItem.Content.ToString());
                            ManageWindows.m_staticmanagewindows.m_explainwindow.StuUserList.Add(item.StuUser);
                            ManageWindows.m_staticmanagewindows.m_explainwindow.StuNameList.Add(item.StuName);
                            ManageWindows.m_staticmanagewindows.m_explainwindow.PicNameList.Add(name);
                            ManageWindows.m_staticmanagewindows.m_explainwindow.PicIDList.Add(pic_id);
                            JObject temppic = new JObject();
                            temppic["user"] = item.StuUser;
                            temppic["name"] = item.StuName;
                            temppic["MQTTMessageBody"] = item.StuPic;
                            Trace.WriteLine(item.StuPic);
                            explainPics.Add(temppic);
                            itemnum++;
                        }

                    }
                }

                // More than 18 pictures stops the action with an alert. The explain lists filled
                // above are kept until the next explain.
                if (itemnum > 18)
                {
                    DsAlertWindow alert = new DsAlertWindow("提醒", "超出允许展示的最大张数", "确定");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alert;
                    alert.ShowDialog();
                    return;
                }

                // With at least one picture, the explain request goes to the three broadcast
                // topics, this window hides, and the explain window is filled and shown. With
                // none, the user gets an alert.
                if (explainPics.Count != 0)
                {
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("controller/.broadcast", JsonTool.m_staticjsontool.ExplainPicRequire(explainPics, 94));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("ysten/.broadcast", JsonTool.m_staticjsontool.ExplainPicRequire(explainPics, 94));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("teacher/.broadcast", JsonTool.m_staticjsontool.ExplainPicRequire(explainPics, 94));
                    this.Hide();
                    GC.Collect();
                    //各个窗体发命令进入放大界面
    
                    ManageWindows.m_staticmanagewindows.m_explainwindow.Type = ExplainWindowType.NORMAL;
                    ManageWindows.m_staticmanagewindows.m_explainwindow.SetData();
                    ManageWindows.m_staticmanagewindows.m_explainwindow.Show();
                    ManageWindows.m_staticmanagewindows.m_explainwindow.WindowState = WindowState.Normal;
                }
                else
                {
                    DsAlertWindow alert = new DsAlertWindow("提醒", "请先选择讲解的图片", "确定");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alert;
                    alert.ShowDialog();
                    return;
                }
                // Reached only when the explain went ahead, since both alert branches return
                // before this point.
                ManageWindows.m_staticmanagewindows.RemovePCBroadCast();
            }
            catch (Exception ex)
            {
                InfoLog.write("收到讲解图片命令异常" + ex.Message);
            }
        }

        //讲解
        public void ReceivedExplainInfo(string json)
        {
            try
            {
                // Only a Hidden window ignores the command; any other visibility state goes on.
                if (this.Visibility == Visibility.Hidden)
                {
                    return;
                }
                m_stupanel.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                    {
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                    }
                }));
                // The same six lists are rebuilt from the remote command, in the order given by
                // picInfoArray.
                ManageWindows.m_staticmanagewindows.m_explainwindow.PicList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.ItemNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.StuUserList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.PicNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.StuNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.PicIDList.Clear();
                JToken[] picInfos = JObject.Parse(json)["picInfoArray"].ToArray();
                foreach (JToken item in picInfos)
                {
                    // Each entry holds user, name and MQTTMessageBody, and the body holds
                    // picture_id and thumbnail_picture_name.
                    string user = JObject.Parse(item.ToString())["user"].ToString();
                    string name = JObject.Parse(item.ToString())["name"].ToString();
                    string pic = JObject.Parse(item.ToString())["MQTTMessageBody"].ToString();
                    string picture_id = JObject.Parse(pic.ToString())["picture_id"].ToString();
                    string pic_name = JObject.Parse(pic.ToString())["thumbnail_picture_name"].ToString();
                    if (isgroupSend)
                    {
                        // An item matches when its caption equals "作业{id}号" and its student name
                        // equals the entry's name. Group mode searches with Invoke, so it finishes
                        // before the next entry is read.
                        this.Dispatcher.Invoke(() =>
                        {
                            foreach (GroupPanelUserControl g in m_stupanel_group.Children)
                            {
                                List<StuPictrueItem> items = g.GetAllItems();
                                foreach (StuPictrueItem item2 in items)
                                {
                                    if (item2.CheckItem.Content.ToString() == "作业" + picture_id + "号" && item2.StuName == name)
                                    {
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.PicList.Add(item2.Picture);
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.ItemNameList.Add(item2.CheckItem.Content.ToString());
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.StuUserList.Add(item2.StuUser);
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.StuNameList.Add(name);
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.PicNameList.Add(pic_name);
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.PicIDList.Add(picture_id);
                                        break;
                                    }
                                }
                            }
                        });
                    }
                    else
                    {
                        // Flat mode posts the search with BeginInvoke, and each match adds one
                        // entry to every list.
                        m_stupanel.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                foreach (StuPictrueItem item2 in m_stupanel.Children)
                                {
                                    if (item2.CheckItem.Content.ToString() == "作业" + picture_id + "号" && item2.StuName == name)
                                    {
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.PicList.Add(item2.Picture);
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.ItemNameList.Add(item2.CheckItem.Content.ToString());
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.StuUserList.Add(item2.StuUser);
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.PicNameList.Add(pic_name);
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.StuNameList.Add(name);
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.PicIDList.Add(picture_id);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                InfoLog.write("接受到讲解命令异常" + ex.Message + "\n" + ex.StackTrace);
                            }
                        }));
                    }


                }
                // Calls posted with BeginInvoke to one dispatcher run in posting order. When this
                // window and the main window share a dispatcher, the flat-mode searches therefore
                // finish before SetData reads the lists.
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() => {
                    try
                    {
                        ManageWindows.m_staticmanagewindows.m_mainwindow.ForceRemoveEvent(MiniMizeWindowType.SHAREPICTURE);
                        this.Hide();
                        GC.Collect();
                        //各个窗体发命令进入放大界面
                        ManageWindows.m_staticmanagewindows.m_explainwindow.Type = ExplainWindowType.NORMAL;
                        ManageWindows.m_staticmanagewindows.m_explainwindow.SetData();
                        ManageWindows.m_staticmanagewindows.m_explainwindow.Show();
                        ManageWindows.m_staticmanagewindows.m_explainwindow.WindowState = WindowState.Normal;
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("打开讲解界面异常" + ex.Message + "\n" + ex.StackTrace);
                    }
                }));
            }
            catch (Exception ex)
            {
                InfoLog.write("接受到讲解命令异常" + ex.Message);
            }
        }




        //重置数据
        private void ResetData()
        {
            // Returns the window to an empty round: selection and submit counters, name list, both
            // panels, the pending picture queue and the upload lists and cursor. isgroupSend and
            // the group lists are left for the next CheckIsGroup.
            try
            {
                m_isOpened = false;
                m_selectedcount = 0;
                m_countlab.Content = "已选择0份";
                m_checkbox.IsChecked = false;
                m_stupanel.Children.Clear();
                m_stupanel_group.Children.Clear();
                PicObject picobj;
                // Drains the queue. Clearing m_bIsAdding below lets the next submission start a
                // new build chain.
                while (m_PicQueue.TryDequeue(out picobj)) { }

                m_bIsAdding = false;
                m_index = 0;
                m_WaitingList.Clear();
                m_UplodingList.Clear();
                //清空图片发送队列
                m_alreadySubmitNum = 0;
                m_unSubmitNum = 0;
                Txt_AlreadySubmit.Text = "已提交(0人)";
                Txt_UnSubmit.Text = "未提交(0人)";
                Txt_NameList.Text = "";
            }
            catch (Exception ex)
            {
                InfoLog.write("清除推送数据异常" + ex.Message);
            }


        }

        //控件事件
        private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is always cancelled, so the same instance lives on and is reused through
            // Hide and ResetData.
            e.Cancel = true;
        }
        //标题最小化按钮
        private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
        {
            try
            {

                // Minimizing keeps all state.
                this.WindowState = WindowState.Minimized;
            }
            catch (Exception ex)
            {
                InfoLog.write("标题的最小化按钮异常" + ex.Message);
            }

        }
        //标题最大化按钮
        private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
        {
            MaximizeOrRestore();
        }
        //标题栏双击，最大化和还原
        private void OnMouseDoubleClick_Titlelab(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MaximizeOrRestore();
                // Marks that the last title action was a double-click, for OnMouseMove_Titlelab.
                m_doubleclick = true;

            }
            catch (Exception ex)
            {
                InfoLog.write("标题双击最大化和还原窗体时异常:" + ex.Message);
            }
        }
        //窗体大小改变
        private void OnSizeChanged_Window(object sender, SizeChangedEventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                InfoLog.write("窗体大小改变时异常:" + ex.Message);
            }
        }
        //窗体最大化和还原
        private void MaximizeOrRestore()
        {
            try
            {
                // Toggles the window state, swaps the title button icon between the
                // "Button_Restore" and "Button_Maximize" resources, and shows the waist toolbar
                // only while maximized.
                if (this.WindowState != WindowState.Maximized)
                {
                    this.WindowState = WindowState.Maximized;
                    m_maxpath.Data = (Geometry)this.FindResource("Button_Restore");
                    m_waistToolbar.Visibility = Visibility.Visible;
                }
                else
                {

                    this.WindowState = WindowState.Normal;
                    m_maxpath.Data = (Geometry)this.FindResource("Button_Maximize");
                    m_waistToolbar.Visibility = Visibility.Collapsed;
                }
                // Group panels are resized to this.Width after every toggle.
                if (isgroupSend)
                {
                    //发送宽度更新信息
                    foreach (GroupPanelUserControl control in m_stupanel_group.Children)
                    {
                        control.SetWidth(this.Width);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("标题栏实现最大化和还原窗体成果，但是组件发生异常:" + ex.Message);
            }
        }

        //计算多余像素
        private double CalculateItemsLength()
        {
            try
            {
                // Works out how many items of m_itemlength plus the minimum gap fit across the
                // panel, then spreads the leftover pixels evenly as extra gap. Example: Width
                // 1281.67, left 20, no border gives 1261.67; (int)1261 / 187 = 6 columns; rest =
                // 1261.67 - 1122 = 139.67; gap ≈ 7 + 23.28 = 30.28.
                double rightlength = this.Width - this.m_panelleft;
                double temp_width = rightlength - this.BorderThickness.Left - this.BorderThickness.Right;
                //最大列数
                int maxcolum = (int)(temp_width) / (m_itemlength + m_minlength);

                //剩余像素
                double rest = temp_width - maxcolum * (m_itemlength + m_minlength);
                // If not even one column fits, maxcolum is 0. The division is done in double, so
                // it gives infinity or NaN instead of throwing.
                double minlength = m_minlength + rest / (maxcolum);
                return minlength;
            }
            catch (Exception ex)
            {
                InfoLog.write("计算子元素间距时报错:" + ex.Message + "\n" + ex.StackTrace);
            }


            return 0;

        }

        //新客户端接受到图片
        public void OnNewRevicePic(string json)
        {
            lock (lockobj)
            {
                try
                {
                    // "type" 1 means a student is starting an upload and 2 means one has finished.
                    // The first picture name in picInfoArray identifies the upload in both cases.
                    string user = JObject.Parse(json)["user"].ToString();
                    int type = int.Parse(JObject.Parse(json)["type"].ToString());
                    JArray picarray = JObject.Parse(json)["picInfoArray"] as JArray;
                    InfoLog.write("当前等待数量为" + m_WaitingList.Count);
                    InfoLog.write("当前上传数量为" + m_UplodingList.Count);
                    InfoLog.write("当前操作下标为" + m_index);
                    string tempuplod = "";
                    for (int i = 0; i < m_UplodingList.Count; i++)
                    {
                        tempuplod += m_UplodingList[i].upload_person + "\n";
                    }
                    InfoLog.write("当前上传人为" + tempuplod);
                    // A new entry joins the waiting list with "000000" as its flag when there are
                    // no pictures. The cursor is reset when the list was empty, and StartSend
                    // tries to start the entry at once, doing nothing if the cap is reached.
                    if (type == 1)//学生开始上传
                    {
                        //将学生信息放入学生队列
                        UploadStruct us = new UploadStruct();
                        us.isupload = false;
                        us.upload_person = user;
                        us.m_picList = picarray;
                        if(picarray.Count > 0)
                        {
                            us.theonly_flag = picarray[0].ToString();
                        }
                        else
                        {
                            us.theonly_flag = "000000";
                            InfoLog.write("图片队列没有任何图片" + json);
                        }
                        
                        if (m_WaitingList.Count == 0) { m_index = 0; }
                        m_WaitingList.Add(us);
                        StartSend(us);
                    }
                    else if (type == 2)
                    {
                        //移除当前上传队列
                        string flag = "";
                        if (picarray.Count > 0)
                        {
                            flag = picarray[0].ToString();
                        }
                        else
                        {
                            flag = "000000";
                            InfoLog.write("图片队列没有任何图片" + json);
                        }
                        
                        // A finished upload is found by its flag and leaves the uploading list.
                        // Its pictures are copied into the per-teacher, per-class, per-start-time
                        // folder, and the entry is passed to UploadPicClass.
                        for (int i = 0; i < m_UplodingList.Count; i++)
                        {
                            if (m_UplodingList[i].theonly_flag == flag)
                            {
                                UploadStruct us = m_UplodingList[i];
                                us.isupload = true;
                                m_UplodingList.RemoveAt(i);

                                InfoLog.write("客户端完成上传，开始下载" + user);
                                string username = StaticFunctionHelper.GetUsernameByUser(user);
                                foreach (JToken item in us.m_picList)
                                {
                                    string temppicname = (string)item;
                                    // Names with directory separators, other invalid file-name
                                    // characters, "." or ".." are skipped. Each copy therefore
                                    // reads and writes only directly inside the upload and save
                                    // folders.
                                    if (!IsPlainFileName(temppicname))
                                    {
                                        InfoLog.write("图片名称无效，跳过" + temppicname);
                                        continue;
                                    }
                                    string picname = SysInfoData.m_staticsysinfodata.m_sysuploadpath + temppicname;
                                    string name = UserInfo.s_person_name;
                                    string classname = SysInfoData.m_staticsysinfodata.m_currentclassname;
                                    // The folder name is the value of ExplainWindowType.NORMAL.
                                    string foldername = ExplainWindowType.NORMAL;
                                    string StandardClassroomTime = SyreMex.Data.SysInfoData.m_staticsysinfodata.m_DTStartTime;
                                    string savepath = SysInfoData.m_staticsysinfodata.m_sysfilepath + name + @"/" + classname + @"/" + StandardClassroomTime + @"/" + foldername;
                                    if (!Directory.Exists(savepath))
                                    {
                                        Directory.CreateDirectory(savepath);
                                    }
                                    // The saved copy is prefixed with the student's user name, for
                                    // example "username_picture".
                                    string savepath1 = savepath + @"/" + username + "_" + temppicname;
                                    FileCopyTool.m_FileCopyTool.StartCopy(picname,savepath1, true);
                                }
                                UploadPicClass.m_UploadPicClass.StartUpload(us);
                                // The freed slot goes to the waiting entry at the cursor. If the
                                // cursor is already past the end, no one else is waiting.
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
                catch (Exception ex)
                {
                    InfoLog.write("新队列获取图片异常" + ex.Message);
                }
            }

        }
        //准备该学生开始接收图片
        private void StartSend(UploadStruct us)
        {
            // At the cap, it returns without moving m_index, so the same entry is tried again when
            // a slot frees. Example: cap 2, waiting [A, B, C]; A and B start (m_index 2), C waits;
            // when A finishes, StartSend(waiting[2]) starts C and m_index becomes 3.
            if (m_UplodingList.Count >= m_MaxUploadPersonNum)
            {
                return;
            }
            InfoLog.write("开始上传的人为" + us.upload_person);
            if (!us.isupload)
            {
                //更改为老师发送 不是FullBroadCast
                MQTTTool.m_staticmqtttool.SendMsgToTopic(us.upload_person, JsonTool.m_staticjsontool.SendStartUpload(us.m_picList));
                m_UplodingList.Add(us);
                InfoLog.write("老师发送通知，学生确实不在线所以无反馈，但是开始上传该学生的图片信息" + us.upload_person);
                
            }
            else
            {
                InfoLog.write("该学生已上传完成，跳过该学生");
            }
            // The cursor moves on whether the entry was started or skipped as already uploaded.
            m_index++;
        }

        //学生上线状态发生变化
        public void StudentLineChange(string json)
        {
            try
            {
                // The message needs "studentInfo" with a "user", and a boolean "IsOnline".
                JToken studentInfo = JObject.Parse(json)["studentInfo"];
                bool IsOnline = (bool)JObject.Parse(json)["IsOnline"];
                string user = JObject.Parse(studentInfo.ToString())["user"].ToString();
                lock (lockobj)
                {
                    //判断是否为上线推送
                    if (IsOnline)
                    {
                        // Coming online, the student's entries that the cursor has already passed,
                        // that are not finished and not currently uploading, get the start command
                        // again and rejoin the uploading list.
                        for (int i = 0; i < this.m_index; i++)
                        {
                            if ((i < this.m_WaitingList.Count) && (this.m_WaitingList[i].upload_person == user) && (this.m_WaitingList[i].isupload == false)
                                && !this.m_UplodingList.Contains(this.m_WaitingList[i]))
                            {
                                //发送上线命令
                                MQTTTool.m_staticmqtttool.SendMsgToTopic(this.m_WaitingList[i].upload_person, JsonTool.m_staticjsontool.SendStartUpload(this.m_WaitingList[i].m_picList));
                                this.m_UplodingList.Add(this.m_WaitingList[i]);
                                InfoLog.write("检测到上线信号" + user);
                            }
                        }
                    }
                    else
                    {
                        //下线
                        //判断正在上传队列是否有该用户
                        int counter = 0;
                        // Going offline removes every uploading entry for the student, scanning
                        // backwards so RemoveAt is safe, and counts the freed slots.
                        for (int i = this.m_UplodingList.Count - 1; i > -1; i--)
                        {
                            if (this.m_UplodingList[i].upload_person == user)
                            {
                                this.m_UplodingList.RemoveAt(i);
                                InfoLog.write("检测到下线信号" + user);
                                counter++;
                            }
                        }

                        // Starts waiting entries from other students at the cursor and skips the
                        // rest. StartSend and the skip both advance m_index, and the bound m_index
                        // + counter is re-read each pass. The scan therefore continues until
                        // StartSend stops advancing at the cap or i passes the end of the list.
                        for (int i = m_index; i < m_index + counter; i++)
                        {
                            if (i >= m_WaitingList.Count)
                            {
                                continue;
                            }
                            if ((m_WaitingList[i].upload_person != user) && (m_WaitingList[i].isupload == false))
                            {
                                StartSend(m_WaitingList[i]);
                            }
                            else
                            {
                                m_index++;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("学生线上状态检查异常" + ex.Message + "\n" + ex.StackTrace);
            }

        }

        /// <summary>
        /// Rejects null or empty names, "." and "..", and any name with a character that is invalid
        /// in a file name, which includes directory separators.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return !string.IsNullOrEmpty(name) && name != "." && name != ".."
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// Linear search of the online student list by login name.
        /// </summary>
        private bool IsOnLine(string user)
        {
            foreach (StudentInfo item in SysInfoData.m_staticsysinfodata.m_onlinestulist)
            {
                if (item.Login_Name == user)
                {
                    return true;
                }
            }
            return false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        public void CheckBoxChanged(bool ischecked, string picname)
        {
            try
            {
                // Finds the first item whose picture JSON text contains picname and sets its
                // checkbox. It then runs OnClick_CheckItem so the count and select-all stay
                // consistent. Invoke makes the update finish before returning, and return stops
                // after the first match.
                if (isgroupSend)
                {
                    //遍历组
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        foreach (GroupPanelUserControl g in m_stupanel_group.Children)
                        {
                            List<StuPictrueItem> items = g.GetAllItems();
                            foreach (StuPictrueItem item in items)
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
                    this.m_stupanel.Dispatcher.Invoke(new Action(() =>
                    {
                        for (int i = 0; i < m_stupanel.Children.Count; i++)
                        {
                            StuPictrueItem control = (StuPictrueItem)m_stupanel.Children[i];
                            if (control.StuPic.ToString().IndexOf(picname) > -1)
                            {

                                control.CheckItem.IsChecked = ischecked;
                                OnClick_CheckItem(control.CheckItem, null);
                                return;
                            }
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("选中图片处理异常" + ex.Message + "\n" + ex.StackTrace);
            }

        }

        //图片收到翻页的命令
        public void TurnPage(int dicrect, string picname)
        {
            // Moves to the previous item when dicrect is 0 and to the next item otherwise,
            // wrapping at both ends. Example with 5 items: index 0 backward gives 4, index 4
            // forward gives 0. If no item matches, pagenum ends at Count; going back then picks
            // the last item, and going forward throws and is logged.
            m_stupanel.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    StuPictrueItem control = null;
                    int pagenum = 0;
                    //判断当前是否在全屏模式
                    if (isgroupSend)
                    {
                        // Group mode pages through all groups' items joined in panel order.
                        List<StuPictrueItem> allitems = new List<StuPictrueItem>();
                        foreach (GroupPanelUserControl g in m_stupanel_group.Children)
                        {
                            List<StuPictrueItem> items = g.GetAllItems();
                            allitems.AddRange(items);
                        }

                        //查找当前的序列

                        for (pagenum = 0; pagenum < allitems.Count; pagenum++)
                        {
                            if (allitems[pagenum].StuPic.ToString().IndexOf(picname) > -1)
                            {
                                break;
                            }
                        }

                        if (dicrect.Equals(0))
                        {
                            if (pagenum == 0)
                            {
                                pagenum = allitems.Count - 1;
                            }
                            else
                            {
                                pagenum--;
                            }
                        }
                        else
                        {
                            if (pagenum == allitems.Count - 1)
                            {
                                pagenum = 0;
                            }
                            else
                            {
                                pagenum++;
                            }
                        }
                        control = allitems[pagenum];
                    }
                    else
                    {
                        for (pagenum = 0; pagenum < m_stupanel.Children.Count; pagenum++)
                        {
                            StuPictrueItem temp = (StuPictrueItem)m_stupanel.Children[pagenum];
                            if (temp.StuPic.ToString().IndexOf(picname) > -1)
                            {
                                break;
                            }
                        }

                        if (dicrect.Equals(0))
                        {
                            if (pagenum == 0)
                            {
                                pagenum = m_stupanel.Children.Count - 1;
                            }
                            else
                            {
                                pagenum--;
                            }
                        }
                        else
                        {
                            if (pagenum == m_stupanel.Children.Count - 1)
                            {
                                pagenum = 0;
                            }
                            else
                            {
                                pagenum++;
                            }
                        }
                        control = (StuPictrueItem)m_stupanel.Children[pagenum];
                    }

                    // Only refreshes the full-screen viewer when it is visible and the thumbnail
                    // file exists. It then loads the picture and sets the title, file name, check
                    // state and panel type to match the new item.
                    string path = SysInfoData.m_staticsysinfodata.m_sysuploadpath;
                    string filename = JObject.Parse(control.StuPic.ToString())["thumbnail_picture_name"].ToString();
                    string filepath = path + @"/" + filename;
                    if (File.Exists(filepath))
                    {
                        if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                        {
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.ResetData();
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.BackImg = WebUtil.WebpToImage(path + @"/" + filename);
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Title = control.m_namelab.Content.ToString() + "  " + control.m_checkBox.Content.ToString();
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_picname = filename;
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_CheckboxIsChecked = (bool)control.CheckItem.IsChecked;
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Panel_Type = FullScreenPicWindow.Panel_Type.TYPE_CHOOSE;
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.UpdateLayout();
                        }
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("收到插入命令翻页异常" + ex.Message + "\n" + ex.StackTrace);
                }
            }));

        }

        //查看未提交的名单
        private void OnClick_UnSubmit(object sender, RoutedEventArgs e)
        {
            try
            {
                // Shows the unsubmitted list, owned by this window, only if it is not already
                // visible. ReceviedStuPic refreshes it while it stays open.
                if (this.m_UnSubmitWindow.Visibility != Visibility.Visible)
                {
                    m_UnSubmitWindow.Owner = this;
                    m_UnSubmitWindow.SetData(m_UnSubmitList);
                    m_UnSubmitWindow.Show();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("查看未提交名单异常" + ex.Message + "\n" + ex.StackTrace);
            }
        }
    }
}
