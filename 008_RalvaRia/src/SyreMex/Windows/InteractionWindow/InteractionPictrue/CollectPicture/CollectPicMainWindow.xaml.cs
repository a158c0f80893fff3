/*
 * Runs one photo-collection session: it asks students over MQTT to submit photos, shows each
 * submitted picture as a tile, lets the teacher select tiles, and sends the selection out as an
 * explain request. SetData starts a session by choosing flat or per-group layout, resetting the
 * counters and publishing the request. ReceviedStuPic and AddPic form a producer/consumer pair
 * around m_PicQueue. Each tile finishing its image load triggers the next AddPic, with a
 * one-second timer pause every few tiles. OnNewRevicePic, StartSend and StudentLineChange limit
 * how many students upload at once, using m_WaitingList, m_UplodingList and the m_index cursor.
 * ResetData clears both pipelines, and the window is hidden rather than closed so the same
 * instance can be reused.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RalvaRia.ObteRix;
using System.IO;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObvoTor;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using Newtonsoft.Json.Linq;
using System.Windows.Input;
using RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow;
using static RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow.UploadStruct;
using RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InteractionPictrue.CollectPicture
{
    /// <summary>
    /// CollectPicMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CollectPicMainWindow : Window
    {
        private bool m_isOpened;
        /// <summary>
        /// Count shown in m_countlab. OnClick_CheckItem adjusts it by one per click, and it is
        /// recomputed from the panels when the master checkbox is used or when every tile becomes
        /// checked.
        /// </summary>
        private int m_selectedcount;
        /// <summary>
        /// Full path of the last bitmap saved by SetItemData; if a save fails, the previous value
        /// is kept.
        /// </summary>
        private string m_imagepath;
        /// <summary>
        /// One received picture waiting in m_PicQueue. user and name come from the top of the
        /// student's message, item is the raw picture entry later kept as the tile's StuPic, and
        /// bitmapString holds the entry's "base64" field, which AddPic appends to the upload path
        /// as a file name instead of decoding it.
        /// </summary>
        private struct PicObject
        {
            public string user;
            public string name;
            public JObject item;
            public string bitmapString;
            public string picture_id;
        }



        /// <summary>
        /// Layout numbers read only by CalculateItemsLength: m_itemlength is a tile width and
        /// m_minlength is the smallest gap between tiles.
        /// </summary>
        private int m_minlength;
        private double m_rowlength;
        private int m_itemlength;

        private double m_panelleft;
        /// <summary>
        /// Set by a title-bar double-click and cleared by OnMouseMove_Titlelab when the mouse moves
        /// with the left button held.
        /// </summary>
        private bool m_doubleclick;

        /// <summary>
        /// Submission counters shown in Txt_AlreadySubmit and Txt_UnSubmit. SetStudentSubmit seeds
        /// them, ReceviedStuPic moves one unit per student message, and ResetData zeroes them.
        /// </summary>
        private int m_alreadySubmitNum;
        private int m_unSubmitNum;

        /// <summary>
        /// Width of one picture tile, and of each group panel's tiles. It is fixed once in the
        /// constructor from the screen width and is not recomputed when the window is resized.
        /// </summary>
        private double itemw;

        /// <summary>
        /// Chooses between the flat panel m_stupanel and the per-group panels in m_stupanel_group.
        /// Almost every method branches on it, so it must be set by CheckIsGroup before any picture
        /// arrives.
        /// </summary>
        private bool isgroupSend;

        /// <summary>
        /// m_SendList holds the selected GroupInfo objects themselves. m_UnSubmitList holds copies
        /// of them whose StuList shrinks as students submit, so the shared group list is never
        /// changed.
        /// </summary>
        private List<GroupInfo> m_SendList;
        private List<GroupInfo> m_UnSubmitList;

        public UnSubmitWindow m_UnSubmitWindow;

        /// <summary>
        /// One-shot timer that resumes AddPic after a pause. Its Elapsed event runs on a
        /// thread-pool thread, which AddPic allows because it touches controls only inside
        /// Dispatcher.BeginInvoke.
        /// </summary>
        private System.Timers.Timer m_timer = new System.Timers.Timer();

        public CollectPicMainWindow()
        {

            InitializeComponent();

            m_minlength = 7;
            m_rowlength = 7;
            m_itemlength = 180;

            m_panelleft = 20;

            m_SendList = new List<GroupInfo>();
            m_UnSubmitList = new List<GroupInfo>();
            m_UnSubmitWindow = new UnSubmitWindow();

            // Worked example: with a screen width of 1880, itemw = 1800 / 6 = 300. The window is
            // then 300 * 4 + 55 = 1255 wide and 1255 * 3 / 4 + 10 = 951.25 high, room for about
            // four tiles per row.
            itemw = (SysInfoData.m_staticsysinfodata.m_ScreenWidth - 80) / 6;
            this.Width = itemw * 4 + 55;
            this.Height = this.Width * 3 / 4 + 10;

            try
            {
                // ResetData touches named XAML elements, so it can only run after
                // InitializeComponent has created them. Any exception here, including from the
                // icon load, is logged and the constructor still goes on to set up the timer.
                ResetData();
                this.Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));

            }
            catch (Exception ex)
            {
                InfoLog.write("CollectPicMainWindow() error:" + ex.Message, true);
            }

            // With AutoReset off, each Start gives exactly one Elapsed and then one AddPic call.
            // Each pause therefore resumes a single step of the tile chain rather than firing
            // every second.
            m_timer.AutoReset = false;
            m_timer.Interval = 1000;
            m_timer.Elapsed += DelayAddPicTimerEvent;
        }

        /// <summary>
        /// Resumes the picture chain after the pause started by SPI_EVENT_PicLoadedCompleteHandler,
        /// or after a tile failed to build in AddPic.
        /// </summary>
        private void DelayAddPicTimerEvent(object sender, System.Timers.ElapsedEventArgs e)
        {
            AddPic();
        }

        /// <summary>
        /// DragMove is only allowed while the left button is held, and dragging is skipped when
        /// maximized. Any exception that still comes out of DragMove is logged.
        /// </summary>
        private void OnMouseLeftButtonDown_Titlelab(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ButtonState == MouseButtonState.Pressed && WindowState != WindowState.Maximized)
                {
                    DragMove();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.OnMouseLeftButtonDown_Titlelab() error:" + ex.Message, true);
            }
        }

        private void OnMouseMove_Titlelab(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed && m_doubleclick)
                    m_doubleclick = false;
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.OnMouseMove_Titlelab() error:" + ex.Message, true);
            }

        }

        /// <summary>
        /// Close button: asks for confirmation and, only if the teacher confirms, ends the session.
        /// The dialog is closed on both paths.
        /// </summary>
        private void OnClick_Closebtn(object sender, RoutedEventArgs e)
        {
            try
            {

                DsConfirmWindow win = new DsConfirmWindow("确认结束拍照吗？", "确认", "");
                // Storing the dialog in m_alertwindow lets ReceivedCloseInfo close it if a remote
                // close arrives while the dialog is still waiting for an answer.
                ManageWindows.m_staticmanagewindows.m_alertwindow = win;
                win.ShowDialog();

                if (win.Sure)
                {
                    // The same close request goes to the class topic SendID("0"), the broadcast
                    // topic and private_. SetData and OnClick_Explainbtn publish to the same three
                    // destinations.
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DSMQTTConstants.SendID("0"), JsonTool.m_staticjsontool.CloseCollPicRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DSMQTTConstants.矛盾调研和案例分析教师广播主题, JsonTool.m_staticjsontool.CloseCollPicRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DSMQTTConstants.private_, JsonTool.m_staticjsontool.CloseCollPicRequire(true));

                    MQTTTool.m_staticmqtttool.ClearRestoreMessage();

                    ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickCollectPic(0, null, null);
                    // Hide rather than Close keeps this instance alive, since OnWindowClosing
                    // cancels every close. ResetData empties the tiles and queues so the next
                    // SetData starts clean.
                    ResetData();
                    Hide();

                    GC.Collect();
                    GC.Collect();
                }

                win.Close();

            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.OnClick_Closebtn() error:" + ex.Message, true);
            }

        }


        /// <summary>
        /// Handles one student submission message. It is ignored unless the window is visible. The
        /// lock keeps concurrent messages from interleaving their pictures in m_PicQueue. Counters
        /// and the unsubmitted list are updated synchronously on the UI thread, and then each
        /// picture is queued for AddPic.
        /// </summary>
        public void ReceviedStuPic(string json)
        {
            try
            {
                if (this.Visibility != Visibility.Visible)
                {
                    return;
                }
                lock (receiveobj)
                {
                    // The message must carry "userid", "username" and a "pictures" array of
                    // objects with "base64" and "picture_id". A missing key makes ToString throw,
                    // and the outer catch then drops the whole message.
                    string user = JObject.Parse(json)["userid"].ToString();
                    string name = JObject.Parse(json)["username"].ToString();
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        try
                        {
                            // Each message counts as one submission, however many pictures it
                            // carries. Example: with 30 students, the first message gives 1 and
                            // 29. Repeat messages keep raising the submitted count, while the
                            // clamp keeps the unsubmitted count from going below 0.
                            m_alreadySubmitNum = m_alreadySubmitNum + 1;
                            m_unSubmitNum = m_unSubmitNum - 1;
                            if (m_unSubmitNum < 0)
                            {
                                m_unSubmitNum = 0;
                            }
                            Txt_AlreadySubmit.Text = "已交作品（" + m_alreadySubmitNum + "）";
                            Txt_UnSubmit.Text = "未交作品（" + m_unSubmitNum + "）";
                            // The name plus a trailing space is passed to
                            // StaticFunctionHelper.ReplaceFirstStr with an empty replacement. This
                            // matches the "name " pieces that SetStudentSubmit appends to
                            // Txt_NameList.
                            Txt_NameList.Text = StaticFunctionHelper.ReplaceFirstStr(Txt_NameList.Text, name + " ", "");


                            // Group mode only: drops the student from every group copy in
                            // m_UnSubmitList. The break leaves only the inner loop, so every group
                            // is still checked, and the reverse index keeps RemoveAt from skipping
                            // entries.
                            if (isgroupSend)
                            {
                                foreach (GroupInfo item in m_UnSubmitList)
                                {
                                    for (int i = item.StuList.Count - 1; i > -1; i--)
                                    {
                                        if (item.StuList[i].Login_Name == user)
                                        {
                                            item.StuList.RemoveAt(i);
                                            // The unsubmitted window is refreshed only while it is
                                            // shown; OnClick_UnSubmit reloads it from
                                            // m_UnSubmitList whenever it opens.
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
                            InfoLog.write("CollectPicMainWindow.ReceviedStuPic() update error:" + ex.Message + "\r\n" + ex.StackTrace, true);
                        }

                    }));

                    // Each picture entry becomes one PicObject, and the entry itself is kept so
                    // its "picture_name" and "picture_id" can be read later from the tile's
                    // StuPic.
                    JToken[] pic_arr = JObject.Parse(json)["pictures"].ToArray();

                    foreach (JObject item in pic_arr)
                    {
                        string name_pic = JObject.Parse(item.ToString())["base64"].ToString();
                        string picture_id = JObject.Parse(item.ToString())["picture_id"].ToString();
                        PicObject picObject = new PicObject
                        {
                            bitmapString = name_pic,
                            picture_id = picture_id,
                            user = user,
                            name = name,
                            item = item
                        };
                        m_PicQueue.Enqueue(picObject);

                    }

                    // The chain is started only when the queue holds exactly this message's
                    // pictures and no tile is being built. Example: 3 pictures into an empty idle
                    // queue gives Count 3 == 3, so AddPic runs on a worker. Otherwise the running
                    // load-complete chain or the timer drains the new entries.
                    if(m_PicQueue.Count == pic_arr.Length && m_bIsAdding == false)
                    {
                        Task.Run(()=> { AddPic(); });
                    }
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("CollectPicMainWindow.ReceviedStuPic() error:" + ex.Message, true);
            }
        }
        /// <summary>
        /// True from the moment AddPic takes an entry until that tile is placed in a panel, so
        /// AddPic builds one tile at a time.
        /// </summary>
        private bool m_bIsAdding = false;
        /// <summary>
        /// Takes one queued picture and builds its tile on the UI thread. It returns without doing
        /// anything if a tile is already in progress or the queue is empty. The next call comes
        /// from the tile's EVENT_PicLoadedCompleteHandler via SPI_EVENT_PicLoadedCompleteHandler,
        /// so tiles appear one after another as their images finish loading.
        /// </summary>
        private void AddPic()
        {
            if (m_bIsAdding)
            {
                return;
            }
            PicObject picobj;
            if (!m_PicQueue.TryDequeue(out picobj))
            {
                return;
            }
            m_bIsAdding = true;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                StuPictrueItem item = new StuPictrueItem();

                try
                {

                    item.Margin = new Thickness(0, 0, 0, 4);
                    // Online mode hands the path to BitmapImage as a Uri; offline mode builds the
                    // image through StaticFunctionHelper.GetBitmapImageFromPath. In both modes the
                    // path is m_sysuploadpath followed by the picture's file name.
                    if (!SystemConfigInfo.s_IsOffline)
                    {
                        item.Picture = new BitmapImage(new Uri(SysInfoData.m_staticsysinfodata.m_sysuploadpath + picobj.bitmapString));
                    }
                    else
                    {
                        item.Picture = StaticFunctionHelper.GetBitmapImageFromPath(SysInfoData.m_staticsysinfodata.m_sysuploadpath + picobj.bitmapString);
                    }
                    // The label has the form 第<picture_id>张. ReceivedExplainInfo finds tiles by
                    // comparing against this exact text, so the two formats must stay in sync.
                    item.CheckItem.Content = "第" + picobj.picture_id + "张";

                    item.StuUser = picobj.user;
                    item.StuName = picobj.name;
                    item.StuPic = picobj.item;
                    item.Width = itemw;
                    item.Height = item.Width * 5 / 6;
                    // Check clicks feed the selection count. The load-complete event drives the
                    // next AddPic, so a tile whose image never finishes loading stops the chain
                    // until the timer or a new message restarts it.
                    item.CheckItem.Click += OnClick_CheckItem;
                    item.EVENT_PicLoadedCompleteHandler += SPI_EVENT_PicLoadedCompleteHandler;
                }
                catch (Exception ex)
                {
                    // A failed build is logged and the one-shot timer is started so the chain
                    // still moves on to the next queued picture after a second.
                    InfoLog.write("新的照片处理发生问题error:" + ex.Message + "\r\n" + ex.StackTrace, true);
                    m_timer.Start();
                }



                // Group mode: the tile goes into the panel of the group
                // StaticFunctionHelper.GetGroupInfoByUser returns for the sender. A new panel,
                // sized to the current window width, is created on that group's first picture.
                if (isgroupSend)
                {
                    GroupInfo info = StaticFunctionHelper.GetGroupInfoByUser(picobj.user);
                    try
                    {
                        bool isadd = false;
                        foreach (GroupPanelUserControl panel in m_stupanel_group.Children)
                        {
                            if (panel.m_GroupInfo.GroupID == info.GroupID)
                            {
                                isadd = true;
                                // m_bIsAdding is cleared before panel.AddPic, so a load-complete
                                // event raised during the add finds AddPic free.
                                m_bIsAdding = false;
                                panel.AddPic(item);
                                // A new tile starts unchecked, so the master "select all" checkbox
                                // can no longer be true.
                                m_checkbox.IsChecked = false;                        
                            }
                        }

                        if (!isadd)
                        {
                            GroupPanelUserControl newpanel = new GroupPanelUserControl();
                            newpanel.SetWidth(Width);
                            newpanel.SetGroupInfo(info);

                            m_bIsAdding = false;
                            newpanel.AddPic(item);
                            m_stupanel_group.Children.Add(newpanel);

                        }                   
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("新的照片处理发生问题1error:" + ex.Message + "\r\n" + ex.StackTrace, true);
                        m_bIsAdding = false;
                    }
                }
                else
                {
                    try
                    {
                        m_stupanel.Children.Add(item);
                        m_checkbox.IsChecked = false;
                        m_bIsAdding = false;
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("新的照片处理发生问题2error:" + ex.Message + "\r\n" + ex.StackTrace, true);
                        m_bIsAdding = false;
                    }
                }

            }));

        }
        /// <summary>
        /// Steps the full-screen viewer to the previous picture (dicrect 0) or the next one (any
        /// other value), wrapping at both ends. The current picture is found by searching each
        /// tile's StuPic JSON text for picname. In group mode all panels' tiles are flattened in
        /// panel order first. The viewer is updated only if the target file exists and the viewer
        /// is visible.
        /// </summary>
        public void TurnPage(int dicrect, string picname)
        {
            try
            {
                m_stupanel.Dispatcher.Invoke(new Action(() =>
                 {
                     StuPictrueItem item = null;
                     if (isgroupSend)
                     {
                         List<StuPictrueItem> list = new List<StuPictrueItem>();
                         foreach (GroupPanelUserControl item_temp in m_stupanel_group.Children)
                         {
                             List<StuPictrueItem> list_temp = item_temp.GetAllItems();
                             list.AddRange(list_temp);

                         }
                         int index = 0;
                         for (; index < list.Count; index++)
                         {
                             if (list[index].StuPic.ToString().IndexOf(picname) > -1)
                             {
                                 break;
                             }

                         }
                         // Wrap example with 5 tiles: index 0 going back becomes 4, index 4 going
                         // forward becomes 0, and index 2 goes to 1 or 3.
                         if (dicrect.Equals(0))
                         {
                             if (index == 0)
                             {
                                 index = list.Count - 1;
                             }
                             else
                             {
                                 index = index - 1;
                             }
                         }
                         else
                         {
                             if (index == list.Count - 1)
                             {
                                 index = 0;
                             }
                             else
                             {
                                 index = index + 1;
                             }
                         }
                         item = list[index];
                     }
                     else
                     {
                         int index = 0;
                         for (; index < m_stupanel.Children.Count; index++)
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
                                 index = index - 1;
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
                                 index = index + 1;
                             }
                         }
                         item = (StuPictrueItem)m_stupanel.Children[index];
                     }



                     string path = SysInfoData.m_staticsysinfodata.m_sysuploadpath;
                     // The file name comes from the tile's StuPic "picture_name" field and is
                     // joined to the upload path with "/". WebUtil.WebpToImage then loads it as
                     // the viewer's background.
                     string imgname = JObject.Parse(item.StuPic.ToString())["picture_name"].ToString();

                     if (File.Exists(path + "/" + imgname) && ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                     {

                         ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.ResetData(true);
                         ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.BackImg = WebUtil.WebpToImage(path + "/" + imgname);

                         ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Title = item.m_namelab.Content.ToString() + " - " + item.m_checkBox.Content.ToString();
                         ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_picname = imgname;

                         // The viewer's checkbox mirrors the tile, so a toggle there comes back
                         // through CheckBoxChanged.
                         ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_CheckboxIsChecked = (bool)item.CheckItem.IsChecked;

                         ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Panel_Type = FullScreenPicWindow.Panel_Type.TYPE_CHOOSE;
                         ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.UpdateLayout();
                     }


                 }));
            }
            catch (Exception ex)
            {
                InfoLog.write("CollectPictureWindow.TurnPage() error:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }

        }
        /// <summary>
        /// Called by the full-screen viewer to set the check state of the tile whose StuPic text
        /// contains picname. Setting IsChecked in code does not raise the WPF Click event, so
        /// OnClick_CheckItem is called directly to keep m_selectedcount and the master checkbox in
        /// step. Only the first matching tile changes; return and break end the search.
        /// </summary>
        public void CheckBoxChanged(bool ischecked, string picname)
        {
            try
            {
                if (isgroupSend)
                {

                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        foreach (GroupPanelUserControl item in m_stupanel_group.Children)
                        {
                            List<StuPictrueItem> list = item.GetAllItems();
                            foreach (StuPictrueItem citem in list)
                            {
                                if (citem.StuPic.ToString().IndexOf(picname) > -1)
                                {
                                    citem.CheckItem.IsChecked = ischecked;
                                    OnClick_CheckItem(citem.CheckItem, null);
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
                InfoLog.write("CollectPictureWindow.CheckBoxChanged() error:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }

        }

        /// <summary>
        /// Fires after each tile's image loads and decides when the next AddPic runs. Flat mode
        /// pauses one second whenever the panel holds a multiple of 25 tiles (after the 25th, 50th,
        /// ...) and otherwise continues at once. Group mode tests m_alreadySubmitNum, the number of
        /// submitting students, instead of tiles. While that number stays at a multiple of 8, every
        /// load waits for the timer.
        /// </summary>
        private void SPI_EVENT_PicLoadedCompleteHandler()
        {
            try
            {
                if (!isgroupSend)
                {
                    if (m_stupanel.Children.Count % 25 == 0)
                    {
                        m_timer.Start();
                    }
                    else
                    {
                        AddPic();
                    }
                }
                else
                {
                    if (m_alreadySubmitNum % 8 == 0)
                    {
                        m_timer.Start();
                    }
                    else
                    {
                        AddPic();
                    }
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("CollectPictureWindow.PicLoadedComplete() error:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }

        }

        /// <summary>
        /// Handles a remote explain request. It closes the full-screen viewer, refills the explain
        /// window's six parallel lists from tiles matching each requested picture, then hides this
        /// window and shows the explain window. It does nothing if this window is hidden.
        /// </summary>
        public void ReceivedExplainInfo(String json)
        {
            try
            {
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

                ManageWindows.m_staticmanagewindows.m_explainwindow.PicList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.ItemNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.StuUserList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.PicNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.StuNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.PicIDList.Clear();
                // Each entry needs "userid", "username" and "picture". "picture" holds an object
                // that is serialised and parsed again for "base64", "picture_id" and
                // "picture_name".
                JToken[] jsons = JObject.Parse(json)["pictures"].ToArray();
                foreach (JToken item in jsons)
                {
                    string user = JObject.Parse(item.ToString())["userid"].ToString();
                    string name = JObject.Parse(item.ToString())["username"].ToString();
                    string pic = JObject.Parse(item.ToString())["picture"].ToString();
                    string base64 = JObject.Parse(pic.ToString())["base64"].ToString();
                    string picture_id = JObject.Parse(pic.ToString())["picture_id"].ToString();
                    string picName = JObject.Parse(pic.ToString())["picture_name"].ToString();
                    // Group mode fills the lists synchronously with Invoke. Flat mode queues its
                    // fill with BeginInvoke, and the final show step below is queued afterwards
                    // with BeginInvoke on the main window's dispatcher.
                    if (isgroupSend)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {

                            foreach (GroupPanelUserControl panel in m_stupanel_group.Children)
                            {
                                List<StuPictrueItem> list = panel.GetAllItems();

                                foreach (StuPictrueItem uc in list)
                                {
                                    // Tiles are matched by label text and display name, not by
                                    // user id, and only the first match in each panel is added.
                                    if (uc.CheckItem.Content.ToString() == "第" + picture_id + "张" && uc.StuName == name)
                                    {
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.PicList.Add(uc.Picture);
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.ItemNameList.Add(uc.CheckItem.Content.ToString());
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.StuUserList.Add(uc.StuUser);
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
                            foreach (StuPictrueItem uc in m_stupanel.Children)
                            {
                                if (uc.CheckItem.Content.ToString() == "第" + picture_id + "张" && uc.StuName == name)
                                {
                                    ManageWindows.m_staticmanagewindows.m_explainwindow.PicList.Add(uc.Picture);
                                    ManageWindows.m_staticmanagewindows.m_explainwindow.ItemNameList.Add(uc.CheckItem.Content.ToString());
                                    ManageWindows.m_staticmanagewindows.m_explainwindow.StuUserList.Add(uc.StuUser);
                                    ManageWindows.m_staticmanagewindows.m_explainwindow.StuNameList.Add(name);
                                    ManageWindows.m_staticmanagewindows.m_explainwindow.PicNameList.Add(picName);
                                    ManageWindows.m_staticmanagewindows.m_explainwindow.PicIDList.Add(picture_id);
                                    break;
                                }
                            }
                        }));
                    }
                }

                // Removing the COLLECTPICTURE entry from the main window and hiding this window
                // moves the session into the explain window. That window is given collectPicTopic
                // as its Type before SetData, so it knows where its lists came from.
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ManageWindows.m_staticmanagewindows.m_mainwindow.ForceRemoveEvent(MiniMizeWindowType.COLLECTPICTURE);
                    this.Hide();
                    GC.Collect();

                    ManageWindows.m_staticmanagewindows.m_explainwindow.Type = DSMQTTConstants.collectPicTopic;
                    ManageWindows.m_staticmanagewindows.m_explainwindow.SetData();
                    ManageWindows.m_staticmanagewindows.m_explainwindow.Show();
                    ManageWindows.m_staticmanagewindows.m_explainwindow.WindowState = WindowState.Normal;
                }));
            }
            catch (Exception ex)
            {
                InfoLog.write("CollectPictureWindow.ReceivedExplainInfo() error:" + ex.Message, true);
            }

        }

        /// <summary>
        /// Decodes a base64 image and saves it as a BMP file under the cache path. Files go into a
        /// per-day folder named yyyyMMdd, and each file name is yyyyMMdd_HHmmss_fff followed by "_"
        /// and name. The millisecond timestamp keeps repeated names apart. Any failure, such as bad
        /// base64, is logged and leaves m_imagepath unchanged.
        /// </summary>
        private void SetItemData(string name, string imgbase64)
        {
            try
            {
                //将base64转换为bitmap
                MemoryStream ms = new MemoryStream(Convert.FromBase64String(imgbase64));

                System.Drawing.Bitmap image = new System.Drawing.Bitmap(ms);
                string path1 = DateTime.Now.ToString("yyyyMMdd");
                if (!Directory.Exists(SysInfoData.m_staticsysinfodata.m_syscachepath + path1))
                {
                    Directory.CreateDirectory(SysInfoData.m_staticsysinfodata.m_syscachepath + path1);
                }
                string path2 = DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + "_" + name;

                string path = SysInfoData.m_staticsysinfodata.m_syscachepath + path1 + "/" + path2;
                image.Save(path, System.Drawing.Imaging.ImageFormat.Bmp);
                ms.Close();

                m_imagepath = path;

            }
            catch (Exception ex)
            {
                InfoLog.write("CollectPictureWindow.SetItemData() error:" + ex.Message, true);
            }


        }
        /// <summary>
        /// Keeps m_selectedcount and the master checkbox in step with one tile's checkbox. sender
        /// must be a CheckBox, and e may be null because CheckBoxChanged calls this directly.
        /// Setting m_checkbox.IsChecked here does not raise its Click, so OnClick_CheckBox does not
        /// run as a side effect.
        /// </summary>
        private void OnClick_CheckItem(object sender, EventArgs e)
        {
            try
            {
                if (((CheckBox)sender).IsChecked == false)
                {
                    if (m_checkbox.IsChecked == true)
                    {
                        m_checkbox.IsChecked = false;
                    }
                    m_selectedcount--;
                }
                else
                {
                    bool isall = true;
                    if (isgroupSend)
                    {
                        foreach (GroupPanelUserControl item in m_stupanel_group.Children)
                        {
                            if (!item.GetIsAllSelect())
                            {
                                isall = false;
                            }
                        }
                    }
                    else
                    {
                        foreach (StuPictrueItem item in m_stupanel.Children)
                        {
                            if (item.CheckItem.IsChecked == false)
                            {
                                isall = false;
                            }
                        }
                    }


                    // Example with 10 tiles: checking the 9th gives 9 by increment. Checking the
                    // 10th makes every tile checked, so the count is recounted from the panels as
                    // 10, which also corrects any drift in the running count.
                    if (isall)
                    {
                        m_checkbox.IsChecked = true;
                        if (isgroupSend)
                        {
                            m_selectedcount = 0;
                            foreach (GroupPanelUserControl item in m_stupanel_group.Children)
                            {
                                m_selectedcount = m_selectedcount + item.GetItemNum();
                            }
                        }
                        else
                        {
                            m_selectedcount = m_stupanel.Children.Count;
                        }
                    }
                    else
                    {
                        m_selectedcount++;
                    }
                }
                m_countlab.Content = "共已选择（" + m_selectedcount + "）个";
            }
            catch (Exception ex)
            {
                InfoLog.write("CollectPictureWindow.OnClick_CheckItem() error:" + ex.Message, true);
            }

        }

        public void ReceviedPicDone(string json)
        {
        }
        /// <summary>
        /// Master checkbox: sets every tile to the master state and recomputes the count. Group
        /// mode adds up what each panel's SetAllSelect returns and uses 0 when unchecking. Flat
        /// mode sets the count inside the loop, so with no tiles the count is left as it was.
        /// </summary>
        private void OnClick_CheckBox(object sender, RoutedEventArgs e)
        {
            try
            {
                if (isgroupSend)
                {
                    int n = 0;
                    foreach (GroupPanelUserControl item in m_stupanel_group.Children)
                    {
                        n = n + item.SetAllSelect((bool)m_checkbox.IsChecked);
                    }
                    if (m_checkbox.IsChecked == false)
                    {
                        n = 0;
                    }
                    m_selectedcount = n;
                }
                else
                {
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


                m_countlab.Content = "共已选择（" + m_selectedcount + "）个";
            }
            catch (Exception ex)
            {
                InfoLog.write("CollectPictureWindow.OnClick_CheckBox() error:" + ex.Message, true);
            }

        }

        /// <summary>
        /// With isClear true, removes every tile and runs ResetData. With isClear false, keeps the
        /// tiles but unchecks them all. Both paths zero the count and put the "no pictures yet"
        /// text back into m_countlab.
        /// </summary>
        public void ResetFormData(bool isClear)
        {
            try
            {
                if (isClear)
                {
                    m_stupanel.Children.Clear();
                    m_stupanel_group.Children.Clear();
                    m_selectedcount = 0;
                    m_countlab.Content = "暂无收到图片";
                    m_checkbox.IsChecked = false;

                    ResetData();
                }
                else
                {
                    if (isgroupSend)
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
                    m_countlab.Content = "暂无收到图片";
                    m_checkbox.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("CollectPictureWindow.ResetFormData() error:" + ex.Message, true);
            }

        }

        /// <summary>
        /// Handles a remote stop message. "isstoppage" must hold text that bool.Parse accepts; a
        /// JSON boolean prints as True or False, which it does. Anything else throws
        /// FormatException, which is logged. On true, all UI work runs on the main window's
        /// dispatcher: pending dialogs and the viewer are closed, the window is hidden and cleared,
        /// and the main window is told to drop its COLLECTPICTURE entry.
        /// </summary>
        public void ReceivedCloseInfo(String json)
        {
            try
            {
                string isclose = JObject.Parse(json)["isstoppage"].ToString();
                bool close = bool.Parse(isclose);
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        if (close)
                        {
                            //停止拍照
                            if (ManageWindows.m_staticmanagewindows.m_alertwindow != null)
                            {
                                ManageWindows.m_staticmanagewindows.m_alertwindow.Close();
                            }

                            if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                            }
                            this.Hide();
                            GC.Collect();
                            m_stupanel.Children.Clear();
                            m_stupanel_group.Children.Clear();
                            m_selectedcount = 0;
                            m_countlab.Content = "暂无收到图片";
                            m_checkbox.IsChecked = false;

                            ResetData();


                            ManageWindows.m_staticmanagewindows.m_mainwindow.ForceRemoveEvent(MiniMizeWindowType.COLLECTPICTURE);

                            ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickCollectPic(0, null, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("CollectPictureWindow.ReceivedCloseInfo() close error:" + ex.Message + "\r\n" + ex.StackTrace, true);
                    }
                }));

            }
            catch (Exception ex)
            {
                InfoLog.write("CollectPictureWindow.ReceivedCloseInfo() error:" + ex.Message, true);
            }

        }

        /// <summary>
        /// Starts a session. CheckIsGroup must run before SetStudentSubmit so the mode and the
        /// group copies exist before counts are shown. SetStudentSubmit appends to Txt_NameList, so
        /// ResetData must have run since the previous session or names pile up. A null groupids
        /// means the whole class, and list falls back to every student in the class.
        /// </summary>
        public void SetData(List<StudentInfo> list = null, List<string> groupids = null)
        {
            try
            {
                CheckIsGroup(list, groupids);
                SetStudentSubmit(list);

                // If the listen-carefully state is off, it is switched on and announced to
                // AllClassGroup, private_ and the class topic before the collect request is sent.
                if (SysInfoData.m_staticsysinfodata.m_listencarefully == DSMQTTConstants.listencarefully_false)
                {
                    SysInfoData.m_staticsysinfodata.m_listencarefully = DSMQTTConstants.listencarefully_true;
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DSMQTTConstants.AllClassGroup, JsonTool.m_staticjsontool.SendListencarefullyToTea());
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DSMQTTConstants.private_, JsonTool.m_staticjsontool.SendListencarefullyToTea());
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DSMQTTConstants.SendID("0"), JsonTool.m_staticjsontool.SendListencarefullyToClass());
                }

                SysInfoData.m_staticsysinfodata.m_collectPicNum++;

                JArray sendlist = new JArray();
                if (groupids != null)
                {
                    isgroupSend = true;
                    // sendlist grows by one id before each send, so when the k-th group's topic is
                    // sent to it holds the first k ids. The broadcast after the loop gets the full
                    // list plus groupids.
                    foreach (string item in groupids)
                    {
                        sendlist.Add(item);
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(item, JsonTool.m_staticjsontool.CollectPicRequire(isgroupSend, sendlist));

                    }
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DSMQTTConstants.矛盾调研和案例分析教师广播主题, JsonTool.m_staticjsontool.CollectPicRequire(isgroupSend, sendlist, groupids));


                }
                else
                {
                    // Class mode sends to the class topic SendID("0") and the broadcast topic with
                    // an empty sendlist, because isgroupSend is false.
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DSMQTTConstants.SendID("0"), JsonTool.m_staticjsontool.CollectPicRequire(isgroupSend, sendlist));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DSMQTTConstants.矛盾调研和案例分析教师广播主题, JsonTool.m_staticjsontool.CollectPicRequire(isgroupSend, sendlist));


                }

                MQTTTool.m_staticmqtttool.SendMsgToTopic(DSMQTTConstants.private_, JsonTool.m_staticjsontool.CollectPicRequire(isgroupSend, sendlist));

                ManageWindows.m_staticmanagewindows.m_mainwindow.RefreshListencareState();

            }
            catch (Exception ex)
            {
                InfoLog.write("CollectPictureWindow.SetData() error:" + ex.Message, true);
            }

        }

        /// <summary>
        /// Sets isgroupSend from groupids and rebuilds m_SendList and m_UnSubmitList. For each
        /// requested id, only the first group in m_grouplist with that GroupID is used, and ids
        /// with no matching group are skipped. It also switches the grouped or flat grid and the
        /// unsubmitted button to match the mode.
        /// </summary>
        public void CheckIsGroup(List<StudentInfo> list = null, List<string> groupids = null)
        {
            try
            {
                m_SendList.Clear();
                m_UnSubmitList.Clear();
                if (groupids != null)
                {
                    isgroupSend = true;
                    foreach (string item in groupids)
                    {
                        foreach (GroupInfo group in SysInfoData.m_staticsysinfodata.m_grouplist)
                        {
                            if (group.GroupID == item)
                            {
                                m_SendList.Add(group);

                                GroupInfo newgroup = new GroupInfo();
                                newgroup.GroupName = group.GroupName;
                                newgroup.GroupID = group.GroupID;
                                foreach (StudentInfo info in group.StuList)
                                {

                                    // Each student is copied field by field into a new
                                    // StudentInfo. Removing submitted students in ReceviedStuPic
                                    // then only shrinks these copies, never the groups in
                                    // m_grouplist.
                                    StudentInfo instu = new StudentInfo() { Login_Name = info.Login_Name, AppAvatarFileid = info.AppAvatarFileid, AvatarFileLocalPath = info.AvatarFileLocalPath, AvatarFileid = info.AvatarFileid, Class_ID = info.Class_ID, Online = info.Online, Person_ID = info.Person_ID, Sex = info.Sex, Student_Name = info.Student_Name, Mac = info.Mac, IsChecked = info.IsChecked };
                                    newgroup.StuList.Add(instu);
                                }
                                m_UnSubmitList.Add(newgroup);
                                break;
                            }
                        }

                    }
                }
                else
                {
                    isgroupSend = false;

                }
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
            catch (Exception ex)
            {
                InfoLog.write("CollectPictureWindow.CheckIsGroup() error:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }

        }
        /// <summary>
        /// Seeds the counters for a new session: zero submitted, and the list size as unsubmitted.
        /// Each student's name is appended to Txt_NameList with a trailing space. Example: for
        /// three students A, B, C the text becomes "A B C " and the unsubmitted count shows 3.
        /// </summary>
        public void SetStudentSubmit(List<StudentInfo> list = null)
        {
            if (list == null)
            {
                list = SysInfoData.m_staticsysinfodata.m_allstulist;//班级全部学生
            }

            m_titlelab.Content = "   拍照上传";
            m_alreadySubmitNum = 0;
            m_unSubmitNum = list.Count;
            Txt_AlreadySubmit.Text = "已交作品（0）";
            Txt_UnSubmit.Text = "未交作品（" + m_unSubmitNum + "）";
            foreach (StudentInfo item in list)
            {
                Txt_NameList.Text = Txt_NameList.Text + item.Student_Name + " ";
            }

        }

        /// <summary>
        /// Hides the viewer, the unsubmitted window and this window, then clears all session state.
        /// Unlike ReceivedCloseInfo it sends nothing to students.
        /// </summary>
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
                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickCollectPic(0, null, null);
            }
            catch (Exception ex)
            {
                InfoLog.write("CollectPictureWindow.HideWindow() error:" + ex.Message, true);
            }

        }



        /// <summary>
        /// Sends the checked tiles out as an explain request. Each checked tile adds one entry to
        /// each of the explain window's six parallel lists in the same order, so index i refers to
        /// the same picture in every list. It also adds a {userid, username, picture} object to
        /// explainPics. More than 18 selections, or none, show an alert and send nothing. The
        /// explain lists have already been refilled by then.
        /// </summary>
        private void OnClick_Explainbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                JArray explainPics = new JArray();
                int n = 0;
                ManageWindows.m_staticmanagewindows.m_explainwindow.PicList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.ItemNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.StuUserList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.PicNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.StuNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_explainwindow.PicIDList.Clear();

                if (isgroupSend)
                {
                    foreach (GroupPanelUserControl item in m_stupanel_group.Children)
                    {
                        List<StuPictrueItem> list = item.GetAllItems();

                        if (list.Count != 0)
                        {
                            foreach (StuPictrueItem uc in list)
                            {
                                if (uc.CheckItem.IsChecked == true)
                                {
                                    string picture_id = JObject.Parse(uc.StuPic.ToString())["picture_id"].ToString();
                                    string picName = JObject.Parse(uc.StuPic.ToString())["picture_name"].ToString();
                                    ManageWindows.m_staticmanagewindows.m_explainwindow.PicList.Add(uc.Picture);
                                    ManageWindows.m_staticmanagewindows.m_explainwindow.ItemNameList.Add(uc.CheckItem.Content.ToString());
                                    ManageWindows.m_staticmanagewindows.m_explainwindow.StuUserList.Add(uc.StuUser);
                                    ManageWindows.m_staticmanagewindows.m_explainwindow.StuNameList.Add(uc.StuName);
                                    ManageWindows.m_staticmanagewindows.m_explainwindow.PicNameList.Add(picName);
                                    ManageWindows.m_staticmanagewindows.m_explainwindow.PicIDList.Add(picture_id);
                                    JObject jsonobj = new JObject();
                                    jsonobj["userid"] = uc.StuUser;
                                    jsonobj["username"] = uc.StuName;
                                    jsonobj["picture"] = uc.StuPic;

                                    explainPics.Add(jsonobj);
                                    n++;
                                }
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
                            string picture_id = JObject.Parse(item.StuPic.ToString())["picture_id"].ToString();
                            string picName = JObject.Parse(item.StuPic.ToString())["picture_name"].ToString();
                            ManageWindows.m_staticmanagewindows.m_explainwindow.PicList.Add(item.Picture);
                            ManageWindows.m_staticmanagewindows.m_explainwindow.ItemNameList.Add(item.CheckItem.Content.ToString());
                            ManageWindows.m_staticmanagewindows.m_explainwindow.StuUserList.Add(item.StuUser);
                            ManageWindows.m_staticmanagewindows.m_explainwindow.StuNameList.Add(item.StuName);
                            ManageWindows.m_staticmanagewindows.m_explainwindow.PicNameList.Add(picName);
                            ManageWindows.m_staticmanagewindows.m_explainwindow.PicIDList.Add(picture_id);
                            JObject jsonobj = new JObject();
                            jsonobj["userid"] = item.StuUser;
                            jsonobj["username"] = item.StuName;
                            jsonobj["picture"] = item.StuPic;

                            explainPics.Add(jsonobj);
                            n++;
                        }
                    }
                }
                if (n > 18)
                {
                    DsAlertWindow win = new DsAlertWindow("确认", "展示作品不能超过18张。", "确认");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = win;
                    win.ShowDialog();
                    return;
                }
                else
                {
                    if (explainPics.Count != 0)
                    {
                        // The same payload goes to the class topic, the broadcast topic and
                        // private_, and the window then hands over to the explain window exactly
                        // as ReceivedExplainInfo does.
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(DSMQTTConstants.SendID("0"), JsonTool.m_staticjsontool.ExplainPicRequire(explainPics, 94));

                        MQTTTool.m_staticmqtttool.SendMsgToTopic(DSMQTTConstants.矛盾调研和案例分析教师广播主题, JsonTool.m_staticjsontool.ExplainPicRequire(explainPics, 94));
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(DSMQTTConstants.private_, JsonTool.m_staticjsontool.ExplainPicRequire(explainPics, 94));
                        Hide();
                        GC.Collect();
                        ManageWindows.m_staticmanagewindows.m_explainwindow.Type = DSMQTTConstants.collectPicTopic;
                        ManageWindows.m_staticmanagewindows.m_explainwindow.SetData();
                        ManageWindows.m_staticmanagewindows.m_explainwindow.Show();
                        ManageWindows.m_staticmanagewindows.m_explainwindow.WindowState = WindowState.Normal;
                    }
                    else
                    {
                        DsAlertWindow win = new DsAlertWindow("确认", "请在下面学生窗口选择学生的图片再进行放大展示", "确认");
                        ManageWindows.m_staticmanagewindows.m_alertwindow = win;
                        win.ShowDialog();
                        return;
                    }

                }

                // Reached only after a successful send, because both alert branches return before
                // it.
                ManageWindows.m_staticmanagewindows.RemovePCBroadCast();
            }
            catch (Exception ex)
            {
                InfoLog.write("CollectPictureWindow.OnClick_Explainbtn() error:" + ex.Message, true);
            }

        }

        /// <summary>
        /// Returns the window to an empty session. It removes every tile, drains m_PicQueue, and
        /// clears m_bIsAdding so the next ReceviedStuPic can start AddPic. It also empties the
        /// upload waiting and uploading lists, resets m_index, and zeroes the counters and the name
        /// list. m_SendList, m_UnSubmitList and isgroupSend are left for CheckIsGroup to rebuild.
        /// </summary>
        private void ResetData()
        {
            try
            {
                {
                    m_isOpened = false;
                    m_selectedcount = 0;
                    m_countlab.Content = "暂无收到图片";
                    m_checkbox.IsChecked = false;
                    m_stupanel.Children.Clear();
                    m_stupanel_group.Children.Clear();
                    PicObject picObj;
                    // TryDequeue is looped until it fails because ConcurrentQueue is emptied one
                    // item at a time here.
                    while (m_PicQueue.TryDequeue(out picObj))
                    {
                    }
                    m_bIsAdding = false;

                    m_index = 0;
                    m_WaitingList.Clear();
                    m_UplodingList.Clear();

                    m_alreadySubmitNum = 0;
                    m_unSubmitNum = 0;
                    Txt_AlreadySubmit.Text = "已交作品（" + 0 + "）";
                    Txt_UnSubmit.Text = "未交作品（" + 0 + "）";
                    Txt_NameList.Text = "";

                }
            }
            catch (Exception ex)
            {
                InfoLog.write("CollectPictureWindow.ResetData() error:" + ex.Message, true);
            }


        }

        /// <summary>
        /// Cancelling every close keeps this single instance alive, so closing always ends in Hide
        /// and the window can be shown again.
        /// </summary>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }
        private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                WindowState = WindowState.Minimized;
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.OnMouseClickMinBtn() error:" + ex.Message, true);
            }
        }

        private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
        {
            MaximizeOrRestore();
        }

        private void OnMouseDoubleClick_Titlelab(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MaximizeOrRestore();
                m_doubleclick = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.OnMouseDoubleClick_Titlelab() error:" + ex.Message, true);
            }
        }

        /// <summary>
        /// Switches between maximized and normal, swapping the button's geometry resource and
        /// showing the waist toolbar only while maximized. Group panels are then given the window's
        /// Width again so their rows match the new size.
        /// </summary>
        private void MaximizeOrRestore()
        {
            try
            {
                if (WindowState != WindowState.Maximized)
                {
                    WindowState = WindowState.Maximized;
                    m_maxpath.Data = (Geometry)this.FindResource("Geometry_Restore");
                    m_waistToolbar.Visibility = Visibility.Visible;
                }
                else
                {
                    WindowState = WindowState.Normal;
                    m_maxpath.Data = (Geometry)this.FindResource("Geometry_Maximize");
                    m_waistToolbar.Visibility = Visibility.Collapsed;
                }

                if (isgroupSend)
                {
                    foreach (GroupPanelUserControl item in m_stupanel_group.Children)
                    {
                        item.SetWidth(Width);
                    }
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.MaximizeOrRestore() error:" + ex.Message, true);
            }
        }

        private void OnSizeChanged_Window(object sender, SizeChangedEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.OnSizeChanged_Window() error:" + ex.Message, true);
            }
        }

        /// <summary>
        /// Returns the spacing that spreads whole tiles evenly across the usable width. Example:
        /// Width 1255 with no border gives 1235 usable. The cast to int makes 1235 / 187 an integer
        /// division, so result is 6. The leftover is 1235 - 1122 = 113, and the return value is 7 +
        /// 113 / 6 ≈ 25.83. If under 187 fits, result is 0 and the double division gives infinity
        /// instead of throwing.
        /// </summary>
        private double CalculateItemsLength()
        {
            try
            {
                int result = 0;
                double itemWidth = (Width - m_panelleft - BorderThickness.Left - BorderThickness.Right);

                result = (int)itemWidth / (m_itemlength + m_minlength);
                double tempWidth = itemWidth - result * (m_itemlength + m_minlength);
                return m_minlength + (tempWidth / result);
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.CalculateItemsLength() error:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
            return 0;
        }



        /// <summary>
        /// Shared by ReceviedStuPic, which enqueues under receiveobj, and AddPic, which dequeues
        /// from the UI, worker and timer threads. A ConcurrentQueue lets those threads use it
        /// without a shared lock.
        /// </summary>
        ConcurrentQueue<PicObject> m_PicQueue = new ConcurrentQueue<PicObject>();
        object receiveobj = new Object();
        /// <summary>
        /// Coordinates student uploads under lockobj. Type 1 is an upload request: it is added to
        /// m_WaitingList and passed to StartSend, which starts it only if an upload slot is free.
        /// Type 2 is a finished upload: the student's entry leaves m_UplodingList, the files are
        /// archived and uploaded, and the next waiting entry at m_index is started.
        /// </summary>
        public void OnNewRevicePic(string json)
        {
            try
            {
                lock (lockobj)
                {
                    String name = JObject.Parse(json)["username"].ToString();
                    int type = Int32.Parse(JObject.Parse(json)["type"].ToString());
                    InfoLog.write("等待发送ing队列长度:" + m_WaitingList.Count, true);
                    InfoLog.write("正在发送ing队列长度:" + m_UplodingList.Count, true);
                    InfoLog.write("当前发送ing//循环index:" + m_index, true);
                    string waitingstr = "";
                    for (int i = 0; i < m_WaitingList.Count; i++)
                    {
                        waitingstr = waitingstr + m_WaitingList[i].upload_person + ",";
                    }
                    InfoLog.write("等待发送ing队列:" + waitingstr, true);
                    string uplodingstr = "";
                    for (int i = 0; i < m_UplodingList.Count; i++)
                    {
                        uplodingstr = uplodingstr + m_UplodingList[i].upload_person + ",";
                    }
                    InfoLog.write("正在发送ing队列:" + uplodingstr, true);


                    if (type == 1)
                    {
                        JArray picarray = JObject.Parse(json)["imgname"] as JArray;
                        UploadStruct us = new UploadStruct();
                        us.isupload = false;
                        us.upload_person = name;

                        us.m_picList = picarray;

                        // When nothing is waiting, the cursor goes back to 0 so the new entry at
                        // index 0 is the next to dispatch.
                        if (m_WaitingList.Count == 0)
                        {
                            m_index = 0;
                        }
                        m_WaitingList.Add(us);
                        StartSend(us);
                    }
                    else if (type == 2)
                    {
                        // Every path that reaches Remove ends in break, so the enumeration never
                        // advances after the list changes, which would otherwise throw
                        // InvalidOperationException.
                        foreach (UploadStruct us in m_UplodingList)
                        {
                            if (us.upload_person == name)
                            {
                                // Assigning a field of a foreach variable compiles only for a
                                // reference type, so UploadStruct is a class. This flag is
                                // therefore also seen by the same entry in m_WaitingList, which
                                // StudentLineChange checks.
                                us.isupload = true;
                                m_UplodingList.Remove(us);

                                InfoLog.write("发送完成 ： " + name, true);

                                string name1 = StaticFunctionHelper.GetUsernameByUser(name);
                                {
                                    foreach (string files in us.m_picList)
                                    {
                                        // Each name from the student's imgname array is appended
                                        // to local paths, so absolute or ".." names are logged and
                                        // skipped rather than copied.
                                        if (!IsRelativeFileName(files))
                                        {
                                            InfoLog.write("CollectPictureWindow.OnNewRevicePic() invalid file name:" + files, true);
                                            continue;
                                        }

                                        string newfilepath = SysInfoData.m_staticsysinfodata.m_sysuploadpath + files;

                                        string name2 = UserInfo.s_person_name;

                                        string path1 = SysInfoData.m_staticsysinfodata.m_currentclassname;

                                        string path2 = DSMQTTConstants.collectPicTopic;

                                        // Archive layout: file root, then the teacher's name, the
                                        // class name, the session start time and the collect
                                        // topic. Each copy is named after the student's display
                                        // name, "_", and the original file name.
                                        string foldpath = SysInfoData.m_staticsysinfodata.m_sysfilepath + name2 + "/" + path1 + "/" + SysInfoData.m_staticsysinfodata.m_DTStartTime + "/" + path2;

                                        if (!Directory.Exists(foldpath))
                                        {
                                            Directory.CreateDirectory(foldpath);

                                        }

                                        string newfilepath1 = foldpath + "/" + name1 + "_" + files;

                                        FileCopyTool.m_FileCopyTool.StartCopy(newfilepath, newfilepath1, true);
                                    }
                                }

                                UploadPicClass.m_UploadPicClass.StartUpload(us);

                                // m_index can already be past the last waiting entry when everyone
                                // has been dispatched; then nothing more is started.
                                if (m_index >= m_WaitingList.Count)//避免数组index越界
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
            catch (Exception ex)
            {
                InfoLog.write("CollectPictureWindow.OnNewRevicePic() error:" + ex.Message, true);
            }
        }

        object lockobj = new object();

        /// <summary>
        /// Returns true only for a non-empty, non-rooted name with no invalid path characters and
        /// no segment exactly equal to "..", splitting on both slash kinds. Examples: "a/b.jpg"
        /// passes; "../x.jpg", "a\\..\\x" and a rooted "C:\\x" fail; "a..b.jpg" passes because no
        /// segment is exactly "..".
        /// </summary>
        private static bool IsRelativeFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || fileName.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || Path.IsPathRooted(fileName))
            {
                return false;
            }
            return !fileName.Split('/', '\\').Any(part => part == "..");
        }

        /// <summary>
        /// 开始发送
        /// </summary>
        /// <param name="us"> 维护 </param>
        private void StartSend(UploadStruct us)
        {
            // When every slot is taken, the entry stays in m_WaitingList and m_index does not
            // move, so a later StartSend(m_WaitingList[m_index]) picks it up. Example with a limit
            // of 2: A and B start and m_index becomes 2; C waits; when A reports done, C at index
            // 2 starts and m_index becomes 3.
            if (m_UplodingList.Count >= m_MaxUploadPersonNum)
            {
                return;
            }
            InfoLog.write("ING-准备发送图片：" + us.upload_person, true);

            // Sending the start command to the student's own topic and then adding the entry to
            // m_UplodingList takes one slot until a type 2 message or a disconnect frees it.
            if (us.isupload == false)
            {
                MQTTTool.m_staticmqtttool.SendMsgToTopic(us.upload_person, JsonTool.m_staticjsontool.SendStartUpload(us.m_picList));
                m_UplodingList.Add(us);
                InfoLog.write("ING-发送学生 ： " + us.upload_person + "  图片", true);
            }
            else if (us.isupload == true)
            {
                InfoLog.write("ING-已发送，维护数组出错", true);
            }
            m_index++;
        }


        /// <summary>
        /// Handles a student going online or offline during collection. The message needs
        /// "studentinfo" holding "userid", and a boolean "line". Online: entries before m_index for
        /// that student that are neither uploaded nor in m_UplodingList are sent their start
        /// command again; this path adds to m_UplodingList without the slot check StartSend
        /// applies. Offline: the student's slot is freed and the next waiting entry is started.
        /// </summary>
        public void StudentLineChange(string json)
        {
            JToken jo = JObject.Parse(json)["studentinfo"];
            bool b = (bool)JObject.Parse(json)["line"];
            string user = JObject.Parse(jo.ToString())["userid"].ToString();
            if (b)//true为在线，发送开始
            {
                for (int i = 0; i < m_index; i++)
                {
                    if (i < m_WaitingList.Count)
                    {
                        if (m_WaitingList[i].upload_person == user && m_WaitingList[i].isupload == false
                            && !m_UplodingList.Contains(m_WaitingList[i]))
                        {
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(m_WaitingList[i].upload_person, JsonTool.m_staticjsontool.SendStartUpload(m_WaitingList[i].m_picList));
                            m_UplodingList.Add(m_WaitingList[i]);
                            InfoLog.write("ING-连线之前发送学生 ： " + user + "  图片", true);
                        }

                    }
                }
            }
            else //掉线，发送下一个
            {
                for (int i = 0; i < m_UplodingList.Count; i++)
                {
                    if (m_UplodingList[i].upload_person == user)
                    {
                        // The entry stays in m_WaitingList with isupload false, which is what lets
                        // the online branch resend it when the student reconnects.
                        m_UplodingList.RemoveAt(i);
                        InfoLog.write("ING-学生掉线 ： " + user, true);

                        if (m_index >= m_WaitingList.Count)
                        {
                            break;
                        }
                        StartSend(m_WaitingList[m_index]);

                        return;
                    }
                }
            }

        }

        /// <summary>
        /// Linear search of the online student list by Login_Name; returns false when the list is
        /// empty.
        /// </summary>
        private bool IsOnLine(string user)
        {
            foreach (StudentInfo info in SysInfoData.m_staticsysinfodata.m_onlinestulist)
            {
                if (info.Login_Name == user)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Exchanges the entries at index1 and index2 in place; both indexes must be within the
        /// list.
        /// </summary>
        private void swap(List<UploadStruct> list, int index1, int index2)
        {
            UploadStruct temp = list[index1];

            list[index1] = list[index2];
            list[index2] = temp;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 等待发送ing队列：m_WaitingList
        /// 正在发送ing队列：m_UplodingList 
        /// 当前发送ing//循环index：m_index
        /// </summary>
        List<UploadStruct> m_WaitingList = new List<UploadStruct>();
        /// <summary>
        /// Holds at most m_MaxUploadPersonNum entries when filled through StartSend. Entries leave
        /// it on a type 2 message, on a disconnect, or through ResetData.
        /// </summary>
        List<UploadStruct> m_UplodingList = new List<UploadStruct>();
        bool m_bRunning = false;
        /// <summary>
        /// Read once when the instance is created from SystemConfigInfo.m_CollectPicMaxNum, so a
        /// later change to the setting does not affect this window.
        /// </summary>
        private int m_MaxUploadPersonNum = SystemConfigInfo.m_CollectPicMaxNum;
        /// <summary>
        /// Cursor into m_WaitingList: entries before it have already had a send attempt, and the
        /// entry at it is the next to start.
        /// </summary>
        private int m_index;

        /// <summary>
        /// Opens the unsubmitted-students window owned by this window so it stays above it. It is
        /// loaded with the current m_UnSubmitList on each open, and ReceviedStuPic keeps it current
        /// while it is shown.
        /// </summary>
        private void OnClick_UnSubmit(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_UnSubmitWindow.Visibility != Visibility.Visible)
                {
                    m_UnSubmitWindow.Owner = this;
                    m_UnSubmitWindow.SetData(m_UnSubmitList);
                    m_UnSubmitWindow.Show();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("CollectPictureWindow.OnClick_UnSubmit() error:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }



        }

    }
}
