/*
 * Shows the current class roster in one window with two views: a flat panel of every student, and
 * a grouped panel with a header row per group that shows its online count. SetAllStuData rebuilds
 * the child controls of both panels from the shared SysInfoData lists. SetData then rewrites those
 * existing controls in place by position, so SetAllStuData must have run, with lists of the same
 * size, before SetData can reach the right children. Closing only hides the window. After the
 * group editor (a WinForms form or a WPF window, chosen by SystemConfigInfo.s_bUseForm) is
 * confirmed, the groups are reloaded, sorted with online students first, redrawn and sent out over
 * MQTT.
 */
namespace RalvaRia.SyreMex.Windows.InteractionWindow.OnlineStudents
{
    using RalvaRia.SyreMex.Data;
    using RalvaRia.SyreMex.Tool.CommonTools;
    using RalvaRia.SyreMex.Tool.NetTools;
    using RalvaRia.SyreMex.Windows.UserControls;
    using RalvaRia.ObvoTor;
    using RalvaRia.ObteRix;
    using RalvaRia.WindowsAPI;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// ClassMemberShowWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ClassMemberShowWindow : Window
    {
        /// <summary>
        /// Signature of the notification raised after the close button has hidden the window.
        /// </summary>
        public delegate void ClickCloseDelegate();

        private delegate void AddItemDelegate(string stuid, string stuname, bool online, int index);

        /// <summary>
        /// Backing field for ClickCloseEvent; OnMouseClickCloseBtn invokes it directly once the
        /// window is hidden and focus is handed back.
        /// </summary>
        private ClickCloseDelegate m_ClickCloseEvent;

        /// <summary>
        /// Explicit add and remove accessors combine subscribers into m_ClickCloseEvent, so all
        /// handlers run in the order they subscribed.
        /// </summary>
        public event ClickCloseDelegate ClickCloseEvent
        {
            add
            {
                m_ClickCloseEvent += value;
            }
            remove
            {
                m_ClickCloseEvent -= value;
            }
        }

        #region 数据项

        Newtonsoft.Json.Linq.JArray m_userlist = new Newtonsoft.Json.Linq.JArray();
        Newtonsoft.Json.Linq.JArray m_username = new Newtonsoft.Json.Linq.JArray();

        // 单元项控件最小间距

        int m_minlength = 18;

        // 单元项控件间距

        double m_length = 18;

        // 单元项控件尺寸

        int m_itemlength = 100;

        // Grid左边距

        double m_panelleft = 18.4;

        // 双击标记

        bool m_doubleclick = false;

        /// <summary>
        /// Held by SetData only while it queues its dispatcher work; the queued delegates run later
        /// on the UI thread, outside this lock.
        /// </summary>
        private object setDataLock = new object();
        /// <summary>
        /// Taken inside the queued online-count update so the two list counts are read under one
        /// lock.
        /// </summary>
        private object onlineCountLock = new object();

        #endregion
        /// <summary>
        /// Builds the XAML tree, then empties both panels and loads the icon; a failure here is
        /// logged and not rethrown, so the window still gets constructed.
        /// </summary>
        public ClassMemberShowWindow()
        {
            InitializeComponent();

            try
            {
                //重置数据
                ResetData();

                //设置窗体的ico
                Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri(DSUtil.StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ClassMemberShowWindow ClassMemberShowWindow(): " + ex.Message, true);
            }
        }

        /// <summary>
        /// 点击关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickCloseBtn(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Hides instead of closing, so this instance and its built panels stay alive for
                // the next time it is shown.
                Hide();
                System.GC.Collect();

                // Focus goes back to the main window only when it exists and is visible; otherwise
                // focus is left alone.
                if (Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow != null &&
                    Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.Visibility == System.Windows.Visibility.Visible)
                {
                    Win32APIS.SetFocus(SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.Handle);
                }

                // Subscribers are notified only after the window is hidden and focus has moved.
                m_ClickCloseEvent();
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ClassMemberShowWindow OnMouseClickCloseBtn(): " + ex.Message, true);
            }
        }

        /// <summary>
        /// 窗体关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Every close request is cancelled, which keeps this instance reusable; the window
            // only disappears through Hide in the close button and HideWindow.
            e.Cancel = true;
        }

        /// <summary>
        /// 窗体按下鼠标左键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonDown_TitleName(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // DragMove needs the left button held, and dragging is skipped while maximized so
                // a maximized window is not pulled out of place.
                if (e.ButtonState == MouseButtonState.Pressed && this.WindowState != WindowState.Maximized)
                {
                    DragMove();
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ClassMemberShowWindow OnMouseLeftButtonDown_TitleName(): " + ex.Message, true);
            }
        }

        /// <summary>
        /// 窗体移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseMove_TitleName(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                // A move with the left button down clears the flag that
                // OnMouseDoubleClick_TitleName sets right after toggling maximize.
                if (e.LeftButton == MouseButtonState.Pressed && m_doubleclick == true)
                {
                    m_doubleclick = false;
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ClassMemberShowWindow OnMouseMove_TitleName(): " + ex.Message, true);
            }
        }

        /// <summary>
        /// 窗体松开鼠标左键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonUp_TitleName(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 重置数据
        /// </summary>
        private void ResetData()
        {
            // Removing every child from both panels leaves nothing for SetData's index-based
            // updates, so SetAllStuData has to rebuild the panels before SetData is used again.
            try
            {
                m_stupanel.Children.Clear();
                m_groupstupanel.Children.Clear();
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ClassMemberShowWindow ResetData(): " + ex.Message, true);
            }
        }

        /// <summary>
        /// Despite its name this adds nothing: it overwrites the StuShowItem already at index in
        /// m_stupanel. An index past the children that SetAllStuData built, or a child that is not
        /// a StuShowItem, throws, and the exception is caught and logged.
        /// </summary>
        private void AddItem(string stuid, string stuname, bool online, int index, string avatarfilelpath = "")
        {
            try
            {
                ((StuShowItem)m_stupanel.Children[index]).Margin = new Thickness(0, 0, m_length, 15);
                ((StuShowItem)m_stupanel.Children[index]).StuID = stuid;
                ((StuShowItem)m_stupanel.Children[index]).StuName = stuname;
                ((StuShowItem)m_stupanel.Children[index]).OnLine = online;
                ((StuShowItem)m_stupanel.Children[index]).AvatarFileLocalPath = avatarfilelpath;
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ClassMemberShowWindow AddItem(): " + ex.Message, true);
            }
        }

        /// <summary>
        /// With isallupdate false only the title label is refreshed; with true the flat tiles, the
        /// overall online count and every group's tiles and header count are refreshed as well.
        /// </summary>
        public void SetData(bool isallupdate=true)
        {
            try
            {
                lock (setDataLock)
                {
                    // The title is copied to the TitleName label on the UI thread at Background
                    // priority, so it appears after pending higher-priority UI work.
                    m_stupanel.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        TitleName.Content = Title;
                    }), System.Windows.Threading.DispatcherPriority.Background, null);

                    // Returning here still releases setDataLock, because the return leaves the
                    // lock block.
                    if (!isallupdate)
                    {
                        return;
                    }

                    // Each student's tile is found with IndexOf, so the k-th entry of m_allstulist
                    // writes into m_stupanel.Children[k]. For example, the third student updates
                    // child 2. If one StudentInfo appears twice, both passes write into the tile
                    // of its first position.
                    m_stupanel.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        foreach(StudentInfo stu in SysInfoData.m_staticsysinfodata.m_allstulist){
                            AddItem(stu.Person_ID, stu.Student_Name, stu.Online, SysInfoData.m_staticsysinfodata.m_allstulist.IndexOf(stu), stu.AvatarFileLocalPath);
                        }

                    }), System.Windows.Threading.DispatcherPriority.Background, null);

                    //设置在线人数
                        this.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            try
                            {
                                lock (onlineCountLock)
                                {
                                    // The label reads the online list size over the full list
                                    // size; for example, 12 online out of 30 gives "在线人数 12/30".
                                    m_countlab.Content = "在线人数 " + SysInfoData.m_staticsysinfodata.m_onlinestulist.Count.ToString() + "/" + SysInfoData.m_staticsysinfodata.m_allstulist.Count.ToString();
                                }
                            }
                            catch
                            {

                            }

                        }), System.Windows.Threading.DispatcherPriority.Background, null);

                    //设置GroupList
                    m_groupstupanel.Dispatcher.BeginInvoke((Action)(() => {
                        try
                        {
                            // For each group the matching WrapPanel is found by its Tag, which
                            // SetAllStuData set to the GroupID.
                            for (int i = 0; i < SysInfoData.m_staticsysinfodata.m_grouplist.Count; i++)
                            {
                                //根据GroupID，寻找界面中对应的Grid和WrapPanel,然后调整WrapPanel中学生状态
                                GroupInfo group_info = SysInfoData.m_staticsysinfodata.m_grouplist[i];
                                string GroupID = group_info.GroupID;
                                // SetAllStuData adds a header Grid and then a WrapPanel for each
                                // group, and both carry the same GroupID tag, so the type test is
                                // what picks the panel.
                                for (int j = 0; j < m_groupstupanel.Children.Count; j++)
                                {
                                    //如果此控件的Tag是对应的GroupID
                                    if (m_groupstupanel.Children[j] is WrapPanel && ((WrapPanel)m_groupstupanel.Children[j]).Tag.ToString() == GroupID)
                                    {
                                        // Counts the group's online members while its tiles are
                                        // rewritten; the total is then written to the group
                                        // header.
                                        int online_count = 0;
                                        WrapPanel group_wrappanel = m_groupstupanel.Children[j] as WrapPanel;
                                        //设置WrapPanel中学员状态
                                        for (int k = 0; k < group_info.StuList.Count; k++)
                                        {
                                            // Tiles are rewritten by position, so child k of the
                                            // panel shows StuList[k]; StuList must not have grown
                                            // since the panel was built.
                                            StudentInfo stu_info = group_info.StuList[k];
                                            ((StuShowItem)group_wrappanel.Children[k]).StuID = stu_info.Person_ID;
                                            ((StuShowItem)group_wrappanel.Children[k]).StuName = stu_info.Student_Name;
                                            ((StuShowItem)group_wrappanel.Children[k]).OnLine = stu_info.Online;

                                            if (!string.IsNullOrEmpty(stu_info.AvatarFileLocalPath))
                                            {
                                                ((StuShowItem)group_wrappanel.Children[k]).AvatarFileLocalPath = stu_info.AvatarFileLocalPath;
                                            }
                                            else
                                            {
                                                ((StuShowItem)group_wrappanel.Children[k]).AvatarFileLocalPath = stu_info.AvatarFileLocalPath;
                                            }

                                            // Only students whose Online flag is true add to the
                                            // group's online count.
                                            if (stu_info.Online == true)
                                            {
                                                ++online_count;
                                            }
                                        }

                                        //设置在线人数
                                        for (int m = 0; m < m_groupstupanel.Children.Count; m++)
                                        {
                                            //Tag是对应的GroupID
                                            if (m_groupstupanel.Children[m] is Grid && ((Grid)m_groupstupanel.Children[m]).Tag.ToString() == GroupID)
                                            {
                                                // Inside the header Grid, the count TextBlock is the
                                                // only child tagged with the GroupID. The name
                                                // TextBlock has no Tag, so the null check skips it.
                                                Grid zuan_grid = (Grid)m_groupstupanel.Children[m];
                                                for (int n = 0; n < zuan_grid.Children.Count; n++)
                                                {
                                                    // For example, 3 online members in a group of 5
                                                    // gives "在线 3 / 学生 5".
                                                    if (zuan_grid.Children[n] is TextBlock && ((TextBlock)zuan_grid.Children[n]).Tag != null &&
                                                        (((TextBlock)zuan_grid.Children[n]).Tag.ToString() == GroupID))
                                                    {
                                                        ((TextBlock)zuan_grid.Children[n]).Text = "在线 " + online_count.ToString() + " / 学生 " + group_info.StuList.Count.ToString();
                                                        // Inner breaks stop at the first matching count
                                                        // TextBlock and the first matching header Grid.
                                                        break;
                                                    }
                                                }
                                                break;
                                            }
                                        }
                                        // Stops at the first WrapPanel tagged with this GroupID,
                                        // so each group updates only one panel.
                                        break;
                                    }
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            DSUtil.InfoLog.write("ClassMemberShowWindow SetData(): " + ex.Message, true);
                        }

                    }), System.Windows.Threading.DispatcherPriority.Background, null);

                    // Called while setDataLock is still held, after all four dispatcher jobs have
                    // been queued.
                    DSUtil.DispatcherHelper.DoEvents();
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ClassMemberShowWindow SetData(): " + ex.Message, true);
            }
        }

        /// <summary>
        /// Rebuilds both panels from scratch: one StuShowItem per student in m_allstulist, plus a
        /// header Grid and a WrapPanel of StuShowItems for each group.
        /// </summary>
        public void SetAllStuData()
        {
            try
            {
                // The flat panel is queued with BeginInvoke, but the group panel below uses
                // Invoke. The method therefore returns only after the groups are rebuilt, while
                // the flat rebuild may still be waiting in the queue.
                m_stupanel.Dispatcher.BeginInvoke((Action)(() =>
                {
                    m_stupanel.Children.Clear();
                    // Until SetData runs, the label shows only the total number of students, with
                    // no online figure.
                    m_countlab.Content = "在线人数 " + SysInfoData.m_staticsysinfodata.m_allstulist.Count;

                    foreach (StudentInfo stu_info in SysInfoData.m_staticsysinfodata.m_allstulist)
                    {
                        StuShowItem stu_item = new StuShowItem();
                        // New tiles take the current m_length, so they match the spacing from the
                        // most recent resize.
                        stu_item.Margin = new Thickness(0, 0, m_length, 15);
                        stu_item.StuID = stu_info.Person_ID;
                        stu_item.StuName = stu_info.Student_Name;
                        stu_item.OnLine = stu_info.Online;

                        // The rebuild sets AvatarFileid, whereas SetData and AddItem set
                        // AvatarFileLocalPath on the same tiles.
                        stu_item.AvatarFileid = stu_info.AvatarFileid;

                        m_stupanel.Children.Add(stu_item);
                    }

                }), System.Windows.Threading.DispatcherPriority.Background, null);

                //设置GroupList
                m_groupstupanel.Dispatcher.Invoke((Action)(() =>
                {
                    // For each group two children are appended in order, a header Grid and then a
                    // WrapPanel, both tagged with GroupID; SetData's lookups depend on these tags.
                    m_groupstupanel.Children.Clear();
                    foreach (GroupInfo group_info in SysInfoData.m_staticsysinfodata.m_grouplist)
                    {
                        Grid group;
                        WrapPanel wrappanel;

                        group = NewGrid();
                        group.Tag = group_info.GroupID;
                        group.Margin = new Thickness(10, 0, 0, 0);

                        TextBlock grname = NewTextBlock();
                        grname.Text = group_info.GroupName;
                        grname.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                        group.Children.Add(grname);

                        TextBlock grcount = NewTextBlock();
                        grcount.Margin = new Thickness(0, 0, 18, 0);
                        // The header starts at 0 online; SetData writes the real count later.
                        grcount.Text = "在线 " + 0 + " / 学生 " + group_info.StuList.Count.ToString();
                        grcount.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                        // This tag is how SetData finds the count TextBlock; the name TextBlock
                        // next to it stays untagged.
                        grcount.Tag = group_info.GroupID;
                        group.Children.Add(grcount);

                        m_groupstupanel.Children.Add(group);

                        wrappanel = NewWrapPanel();

                        wrappanel.Tag = group_info.GroupID;
                        wrappanel.Margin = new Thickness(10, 10, 0, 0);

                        //设置WrapPanel中学员状态
                        for (int k = 0; k < group_info.StuList.Count; k++)
                        {
                            StudentInfo stu_info = group_info.StuList[k];
                            StuShowItem stu_item = new StuShowItem();

                            stu_item.Margin = new Thickness(0, 0, m_length, 15);
                            stu_item.StuID = stu_info.Person_ID;
                            stu_item.StuName = stu_info.Student_Name;
                            stu_item.OnLine = stu_info.Online;

                            stu_item.AvatarFileid = stu_info.AvatarFileid;

                            wrappanel.Children.Add(stu_item);
                        }

                        m_groupstupanel.Children.Add(wrappanel);

                    }

                    // The new-group element is shown only when m_ClassType is 0 and collapsed for
                    // any other value.
                    m_newgroup.Visibility = SysInfoData.m_staticsysinfodata.m_ClassType == 0 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                }), System.Windows.Threading.DispatcherPriority.Background, null);
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ClassMemberShowWindow SetAllStuData(): " + ex.Message, true);
            }
        }

        private TextBlock NewTextBlock()
        {
            TextBlock tb = new TextBlock();
            tb.FontSize = 12;
            tb.TextAlignment = System.Windows.TextAlignment.Left;

            return tb;
        }

        private Grid NewGrid()
        {
            Grid grid = new Grid();
            // Each header Grid takes the panel's Width, so the right-aligned count sits at the
            // panel's right edge.
            grid.Width = m_groupstupanel.Width;

            return grid;
        }

        private WrapPanel NewWrapPanel()
        {
            WrapPanel wrappanel = new WrapPanel();

            return wrappanel;
        }

        /// <summary>
        /// Closes any open group editor, hides this window and clears both panels. Errors while
        /// closing the editor are swallowed so that hiding still goes ahead.
        /// </summary>
        public void HideWindow()
        {
            try
            {
                if (SystemConfigInfo.s_bUseForm)
                {
                    if (setGroup != null && setGroup.Visible)
                    {
                        // Setting bMqttClose first tells OnMouseClickSetGroupBtn, which is still
                        // blocked in ShowDialog on this form, to skip its reload and broadcast
                        // when the dialog returns.
                        bMqttClose = true;
                        this.setGroup.Dispose();                      
                        this.setGroup.Close();
                    }
                }
                else
                {
                    if (w_setgroup != null && w_setgroup.Visibility == System.Windows.Visibility.Visible)
                    {
                        this.w_setgroup.Hide();
                    }
                }
                
            }
            catch
            {
                
            }            

            Hide();

            System.GC.Collect();

            // After this clear, SetAllStuData must run again before SetData.
            ResetData();
        }

        private void OnMouseClickMaxBtn(object sender, System.Windows.RoutedEventArgs e)
        {
            MaximizeOrRestore();
        }

        private void OnMouseClickMinBtn(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                WindowState = System.Windows.WindowState.Minimized;
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ClassMemberShowWindow OnMouseClickMinBtn(): " + ex.Message, true);
            }
        }

        private void OnSizeChanged_Window(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // A maximize from any source switches the button to the Posture2 geometry and
                // shows the toolbar. Leaving maximized here only hides the toolbar;
                // MaximizeOrRestore sets Posture1.
                if (WindowState == WindowState.Maximized)
                {
                    m_maxpath.Data = (System.Windows.Media.Geometry)FindResource("Posture2");
                    m_waistToolbar.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    m_waistToolbar.Visibility = System.Windows.Visibility.Collapsed;
                }

                //根据窗体大小，重置子单元间距

                double length = CalculateItemsLength();

                // Unchanged spacing skips the margin pass. Only tiles in m_stupanel are respaced;
                // tiles in the group panels keep the margin they were built with.
                if (length == m_length)
                {
                    return;
                }

                //设置新间距
                foreach (StuShowItem item in m_stupanel.Children)
                {
                    item.Margin = new Thickness(item.Margin.Left, item.Margin.Top, length, item.Margin.Bottom);
                }

                m_length = length;
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ClassMemberShowWindow OnSizeChanged_Window(): " + ex.Message, true);
            }
        }

        /// <summary>
        /// Spreads the width left over after whole tiles across the gaps. For example, a Width of
        /// 900 with 1+1 border gives 879.6. Then 879 / 118 gives 7 tiles, the leftover is 879.6 -
        /// 826 = 53.6, and the result is 18 + 53.6 / 7, about 25.66.
        /// </summary>
        private double CalculateItemsLength()
        {
            double width = this.Width - m_panelleft - (this.BorderThickness.Left + this.BorderThickness.Right);

            // The cast applies to width before the division, so this is integer division and
            // counts whole tile-plus-gap slots.
            int count = (int)width / (m_itemlength + m_minlength);

            System.Double yu = width - (count * (m_itemlength + m_minlength));

            return m_minlength + (yu / count);
        }

        private void MaximizeOrRestore()
        {
            try
            {
                // Toggles between normal and maximized, swapping the button geometry resource and
                // the toolbar visibility to match.
                if (WindowState == WindowState.Maximized)
                {
                    WindowState = WindowState.Normal;
                    m_maxpath.Data = (System.Windows.Media.Geometry)FindResource("Posture1");
                    m_waistToolbar.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    WindowState = WindowState.Maximized;
                    m_maxpath.Data = (System.Windows.Media.Geometry)FindResource("Posture2");
                    m_waistToolbar.Visibility = System.Windows.Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ClassMemberShowWindow MaximizeOrRestore(): " + ex.Message, true);
            }
        }

        private void OnMouseDoubleClick_TitleName(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                MaximizeOrRestore();
                // Set after the toggle; the next drag-move over the title clears it.
                m_doubleclick = true;
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ClassMemberShowWindow OnMouseDoubleClick_TitleName(): " + ex.Message, true);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A primary screen 730 pixels tall or less gets a 720 height, and any taller screen
            // gets 853.
            if (Screen.PrimaryScreen.Bounds.Height <= 730)
            {
                this.Height = 720;
            }
            else
            {
                this.Height = 853;
            }

            // Centering runs after the height is set, so it uses the new height.
            MaxInitial();

            this.UpdateLayout();
        }

        #region 最大化数据初始化

        /// <summary>
        /// 最大化数据初始化处理
        /// </summary>
        private void MaxInitial()
        {
            //计算窗口位置
            try
            {
                // Working-area pixels are divided by s_scale to compare with the window's size in
                // WPF units. The clamped w and h are used only for the position and are never
                // written back to Width or Height.
                double w = this.Width, h = this.Height;
                double sw = (System.Windows.Forms.SystemInformation.WorkingArea.Width / StaticVariableEnum.s_scale);
                double sh = (System.Windows.Forms.SystemInformation.WorkingArea.Height / StaticVariableEnum.s_scale);
                double rsh = System.Windows.Forms.SystemInformation.WorkingArea.Top;

                double rsw = System.Windows.Forms.SystemInformation.WorkingArea.Left;

                if (sw < w)
                {
                    w = sw;
                }
                if (sh < h)
                {
                    h = sh;
                }


                // Centres in the scaled area. For example, sw 1536 and w 1000 give x = 268; a
                // window larger than the area clamps to it and gets 0.
                double x = (sw - w) / 2;
                double y = (sh - h) / 2;


                Left = x;
                Top = y;


                this.UpdateLayout();
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("Error MainWindow-MaxInitial:" + ex.Message, true);
            }

            this.UpdateLayout();


        }
        #endregion


        /// <summary>
        /// Shows the all-students view and hides the group view; the tab highlight is swapped
        /// first.
        /// </summary>
        private void OnClickAllStudent(object sender, RoutedEventArgs e)
        {
            ChangeButtonCondition(true);
            this.Grid_AllStudent.Visibility = Visibility.Visible;
            this.Grid_Group.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the group view and hides the all-students view.
        /// </summary>
        private void OnClickGroup(object sender, RoutedEventArgs e)
        {
            ChangeButtonCondition(false);
            this.Grid_AllStudent.Visibility = Visibility.Collapsed;
            this.Grid_Group.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// With selected true the all-students button gets the highlight fill and white text, and
        /// the group button the light fill and black text; false swaps the two.
        /// </summary>
        private void ChangeButtonCondition(bool selected)
        {
            try
            {
                if (selected)
                {
                    Btn_AllStudent.Background = new SolidColorBrush(Color.FromArgb(255, 49, 168, 250));
                    Btn_AllStudent.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                    Btn_Group.Background = new SolidColorBrush(Color.FromArgb(255, 242, 242, 244));
                    Btn_Group.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                }
                else
                {
                    Btn_AllStudent.Background = new SolidColorBrush(Color.FromArgb(255, 242, 242, 244));
                    Btn_AllStudent.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                    Btn_Group.Background = new SolidColorBrush(Color.FromArgb(255, 49, 168, 250));
                    Btn_Group.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ClassMemberShowWindow ChangeButtonCondition(): " + ex.Message, true);
            }
        }

        /// <summary>
        /// The WPF editor is created once with this window and reused on every click, while the
        /// WinForms form is recreated on each click.
        /// </summary>
        public SetGroupWindow w_setgroup = new SetGroupWindow();

        public SetGroupForm setGroup;

        private void OnMouseClickSetGroupBtn(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // While the main window reports a non-empty CurrntFun, only a modal alert naming
                // it is shown and no group editor opens.
                if (ManageWindows.m_staticmanagewindows.m_mainwindow != null && ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun != "")
                {
                    DsAlertWindow temp = new DsAlertWindow("提示", "正在使用 " + ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun + " 功能，请关闭后再操作", "确认");
                    temp.ShowDialog();
                }
                else
                {
                    if (SystemConfigInfo.s_bUseForm)
                    {
                        this.setGroup = new SetGroupForm();
                        // Modal; the owner comes from ManageWindows.SetFormOwer, and this call
                        // blocks until the form closes.
                        this.setGroup.ShowDialog( ManageWindows.SetFormOwer(this));

                        // A true bMqttClose means HideWindow or HideSetGroupWindow closed the
                        // form, so the reload is skipped. The flag is reset to false on both
                        // branches.
                        if (bMqttClose == false)
                        {
                            SZSelectClassWindow classwindow = new SZSelectClassWindow("CommonHandle");
                            // Reloads the current class's groups into the shared list, then
                            // rebuilds both panels from it.
                            SysInfoData.m_staticsysinfodata.m_grouplist = classwindow.GetGroupList(SysInfoData.m_staticsysinfodata.m_currentclassid);
                            SetAllStuData();

                            //分组学生按照在线不在 然后按照名称排序
                            for (int j = 0; j < SysInfoData.m_staticsysinfodata.m_grouplist.Count; j++)
                            {
                                GroupInfo group_info = SysInfoData.m_staticsysinfodata.m_grouplist[j];
                                // Each group's StuList is sorted with SortCompareName, putting
                                // online students first and then ordering by name.
                                for (int m = 0; m < group_info.StuList.Count; m++)
                                {
                                    //按照在线优先 然后名称排序
                                    group_info.StuList.Sort(this.SortCompareName);
                                }
                            }
                            // The panels were built before sorting, but sorting keeps each list's
                            // size, so SetData's position-based rewrite shows the sorted order in
                            // the existing tiles.
                            SetData();
                            classwindow.SetGroupInfoToMQTTServer();
                            // The same group payload is sent to two topics.
                            MQTTTool.m_staticmqtttool.SendMsgToTopic("$ids//sub/", JsonTool.m_staticjsontool.SendGroupInfoToTea());
                            MQTTTool.m_staticmqtttool.SendMsgToTopic("$t//sub/", JsonTool.m_staticjsontool.SendGroupInfoToTea());
                            // The appraise window's group list is refreshed only when that window
                            // exists.
                            if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
                            {
                                ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.ResetGroupList();
                            }
                            classwindow = null;
                            DispatcherHelper.DoEvents();
                            DispatcherHelper.DoEvents1();
                            DispatcherHelper.DoEvents2();
                            GC.Collect();

                            bMqttClose = false;
                        }
                        else
                        {
                            bMqttClose = false;
                        }
                    }
                    else
                    {
                        // Set to Hidden before ShowDialog with this window as owner; the reload
                        // runs only when the editor reports m_SureClose.
                        w_setgroup.Visibility = Visibility.Hidden;
                        w_setgroup.Owner = this;
                        w_setgroup.ShowDialog();
                        if (w_setgroup.m_SureClose == true)
                        {
                            SZSelectClassWindow classwindow = new SZSelectClassWindow("CommonHandle");
                            SysInfoData.m_staticsysinfodata.m_grouplist = classwindow.GetGroupList(SysInfoData.m_staticsysinfodata.m_currentclassid);
                            SetAllStuData();

                            //分组学生按照在线不在 然后按照名称排序
                            for (int j = 0; j < SysInfoData.m_staticsysinfodata.m_grouplist.Count; j++)
                            {
                                GroupInfo group_info = SysInfoData.m_staticsysinfodata.m_grouplist[j];
                                for (int m = 0; m < group_info.StuList.Count; m++)
                                {
                                    //按照在线优先 然后名称排序
                                    group_info.StuList.Sort(this.SortCompareName);
                                }
                            }
                            SetData();
                            classwindow.SetGroupInfoToMQTTServer();
                            MQTTTool.m_staticmqtttool.SendMsgToTopic("$ids//sub/", JsonTool.m_staticjsontool.SendGroupInfoToTea());
                            MQTTTool.m_staticmqtttool.SendMsgToTopic("$t//sub/", JsonTool.m_staticjsontool.SendGroupInfoToTea());
                            if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
                            {
                                ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.ResetGroupList();
                            }
                            classwindow = null;
                            DispatcherHelper.DoEvents();
                            DispatcherHelper.DoEvents1();
                            DispatcherHelper.DoEvents2();
                            GC.Collect();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ClassMemberShowWindow OnMouseClickSetGroupBtn(): " + ex.Message, true);
            }
        }

        /// <summary>
        /// Set by HideWindow and HideSetGroupWindow, then read and reset in OnMouseClickSetGroupBtn
        /// after its dialog returns.
        /// </summary>
        bool bMqttClose = false;//点击mqtt形式的关闭时，mqtt功能也会关闭，这里要禁止关闭

        /// <summary>
        /// Closes or hides whichever group editor is open, as HideWindow does, but leaves this
        /// window showing and logs errors instead of swallowing them.
        /// </summary>
        public void HideSetGroupWindow()
        {
            try
            {
                if (SystemConfigInfo.s_bUseForm)
                {
                    if (setGroup != null && setGroup.Visible)
                    {
                        bMqttClose = true;
                        this.setGroup.Dispose();

                        this.setGroup.Close();
                    }
                }
                else
                {
                    if (w_setgroup != null && w_setgroup.Visibility == System.Windows.Visibility.Visible)
                    {
                        this.w_setgroup.Hide();
                    }
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ClassMemberShowWindow HideSetGroupWindow(): " + ex.Message, true);
            }
        }

        //在线学生优先 然后按照名称排序
        private int SortCompareName(StudentInfo item1, StudentInfo item2)
        {
            // Null entries sort before non-null ones, online students come before offline ones,
            // and names decide the rest. For example, an online "Li" against an offline "An"
            // returns -1, so "Li" comes first.
            if (null == item1 && null == item2)
            {
                return 0;
            }

            if (null != item1 && null == item2)
            {
                return 1;
            }

            if (null == item1 && null != item2)
            {
                return -1;
            }

            if (item1.Online && !item2.Online)
            {
                return -1;
            }

            if (!item1.Online && item2.Online)
            {
                return 1;
            }

            // string.Compare with two strings uses the current culture, and a null name sorts
            // before any non-null name.
            return string.Compare(item1.Student_Name, item2.Student_Name);
        }

        /// <summary>
        /// Runs on both show and hide. The group tab button is collapsed whenever
        /// SystemConfigInfo.s_IsOffline is true and shown otherwise.
        /// </summary>
        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (SystemConfigInfo.s_IsOffline)
            {
                Btn_Group.Visibility = Visibility.Collapsed;
            }
            else
            {
                Btn_Group.Visibility = Visibility.Visible;
            }
        }
    }
}
