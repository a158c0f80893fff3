/*
 * Shows one group's tile in a random-selection window. Before a draw it shows the group name.
 * During a draw it cycles student names and photos every 200 ms, then settles on a randomly picked
 * student. The parent window's start and stop events, hooked up in SetParent, drive each draw:
 * start builds the candidate list from the group's students (all of them, or only the online ones)
 * and starts the timer, and stop halts the timer and picks the winner. Timer ticks arrive on
 * another thread, so UI changes go through Dispatcher.Invoke. Clicking toggles a selected
 * background, but only while a real student name is shown.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.ObteRix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using System.Timers;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// RandomSelectGroupItem.xaml 的交互逻辑
    /// </summary>
    public partial class RandomSelectGroupItem : UserControl
    {
        /// <summary>
        /// Placeholder names shown in txt_StuName; IsSelected compares the text against both so
        /// that an empty result can never be selected.
        /// </summary>
        const string NoStudentText = "无学生";
        const string NoOnlineStudentText = "NoOnlineStudent";

        GroupInfo m_GroupInfo = null; 
        RandomSelectionWindow m_rswindow = null;

        
        /// <summary>
        /// The setter silently drops the change while the parent reports m_isTaking, before the
        /// first draw (group-name view still visible), or while a placeholder name is shown;
        /// otherwise it stores the flag and swaps the background image.
        /// </summary>
        public bool IsSelected
        {
          get => isSelected;
          set {
                try
                {
                    if (m_rswindow.m_isTaking)
                    {
                        return;
                    }
                    if (this.txt_Default.Visibility == Visibility.Visible)
                    {
                        return;
                    }
                    if (this.txt_StuName.Text == NoOnlineStudentText || this.txt_StuName.Text == NoStudentText)
                    {
                        return;
                    }
                    // The flag is stored before the image swap, so the getter reflects the new
                    // value even if the image load throws.
                    isSelected = value;
                    this.Dispatcher.Invoke(new Action(() => {
                        if (value)
                        {
                            this.img_BG.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Image/RandomSelect/ImageSelected.png", UriKind.Relative));
                        }
                        else
                        {

                            this.img_BG.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Image/RandomSelect/ImageNoSelected.png", UriKind.Relative));
                        }
                    }));
                }
                catch (Exception ex)
                {
                    InfoLog.write($"设置选中状态异常,{ex.Message}{ex.StackTrace}",true);
                }
          }
        }
        bool isSelected = false;
        System.Timers.Timer m_randomTimer = null;
        System.Random m_ran = null;
        /// <summary>
        /// 0 builds the list from all students, 1 from online students only; any other value leaves
        /// m_sourceList as the previous start left it.
        /// </summary>
        int m_rangeType = 0;

        /// <summary>
        /// Null means the group has no students; an empty list means online mode found no online
        /// member.
        /// </summary>
        List<StudentInfo> m_sourceList = null;
        /// <summary>
        /// Set by the stop handler and cleared at every start, so it is null until a draw has
        /// finished with a non-empty list.
        /// </summary>
        public StudentInfo m_SelectStudentInfo = null;

        //滚动到当前 读取学生列表 的 第几个
        int index = 0;
        // 学生头像
        string userPhoto = "";
        public string UserPhoto
        {
          get => userPhoto;
          set
          {
            try
            {
              userPhoto = value;
              this.Dispatcher.Invoke(new Action(() =>
              {
                this.Img_Photo.ImageSource = StaticFunctionHelper.GetBitmapImageFromPath(value);
              }));
            }
            catch (Exception ex)
            {
              InfoLog.write($"设置学生头像异常,{ex.Message}{ex.StackTrace}",true);
            }
          }
        }
        // 是否显示皇冠
        public bool IsShowCrown
        {
          get => isShowCrown;
          set
          {
            try
            {
              isShowCrown = value;
              this.Dispatcher.Invoke(new Action(() =>
              {
                if (value)
                {
                  this.m_Crown.Visibility = Visibility.Visible;
                }
                else
                {
                  this.m_Crown.Visibility = Visibility.Collapsed;
                }
              }));
            }
            catch (Exception ex)
            {
              InfoLog.write($"设置皇冠显示异常,{ex.Message}{ex.StackTrace}",true);
            }
          }
        }
        bool isShowCrown = false;

        public RandomSelectGroupItem()
        {
            InitializeComponent();
            // Created but not started; AutoReset keeps it firing every 200 ms until Stop is
            // called.
            m_randomTimer = new Timer();
            m_ran = new Random();
            m_randomTimer.Interval = 200;
            m_randomTimer.AutoReset = true;
            m_randomTimer.Elapsed += M_randomTimer_Elapsed;
        }
        private void M_randomTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Elapsed is raised on a thread-pool thread, so all work is marshaled to the UI
                // thread.
                this.Dispatcher.Invoke(new Action(() => {
                    // A tick already queued when Stop ran would still execute; this check drops it
                    // so it cannot overwrite the chosen student's name.
                    if (!m_randomTimer.Enabled)
                    {
                        return;
                    }
                    // Wraps around, and also covers a list that shrank between draws: with 3
                    // students index goes 0, 1, 2, then 3 resets to 0.
                    if (index >= m_sourceList.Count)
                    {
                        index = 0;
                    }
                    this.txt_StuName.Text = m_sourceList[index].Student_Name;

                    // The UserPhoto setter invokes the dispatcher again; called from the UI
                    // thread, Invoke runs the work directly.
                    UserPhoto = GetLocalPhoto(m_sourceList[index].AvatarFileLocalPath);

                    index++;
                }));
            }
            catch (Exception ex)
            {
                InfoLog.write($"随机定时器异常，跳过,{ex.Message}{ex.StackTrace}",true);
                return;
            }
        }
        /// <summary>
        /// 设置父窗口
        /// </summary>
        /// <param name="rswindow"></param>
        public void SetParent(RandomSelectionWindow rswindow,GroupInfo GI)
        {
            try {
                m_rswindow = rswindow;
                m_GroupInfo = GI;
                // Each call adds another subscription to both parent events.
                m_rswindow.StartRandomEventHandler += M_StartRandomEventHandler;
                m_rswindow.StopRandomEventHandler += M_rswindow_StopRandomEventHandler;
                ///分组名字
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Until a draw starts, only the group name is visible and the random grid
                    // stays hidden.
                    this.txt_Default.Visibility = Visibility.Visible;
                    this.grid_Random.Visibility = Visibility.Hidden;
                    // A name of 10 characters or fewer gets size 23; a 12-character name gets 18.
                    if (m_GroupInfo.GroupName.Length <= 10)
                    {
                        txt_Default.FontSize = 23;
                    }
                    else
                    {
                        txt_Default.FontSize = 18;
                    }
                    this.txt_Default.Text = m_GroupInfo.GroupName;
                }));
            }
            catch (Exception ex)
            {
                InfoLog.write($"设置父窗口 异常,{ex.Message}{ex.StackTrace}",true);
            }
        }

        private void M_rswindow_StopRandomEventHandler()
        {
            try
            {
                // Stopping first keeps later ticks from changing the name after the pick.
                m_randomTimer.Stop();
                // With a null or empty list nothing is picked, and m_SelectStudentInfo stays null
                // from the start handler.
                if (m_sourceList != null && m_sourceList.Count > 0)
                {
                    // This local index hides the field; the winner is drawn uniformly from the
                    // whole list and does not depend on the name last shown during cycling.
                    int index = m_ran.Next(0, m_sourceList.Count);
                    m_SelectStudentInfo = m_sourceList[index];
                    IsShowPhoto = true;
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.txt_StuName.Text = m_SelectStudentInfo.Student_Name;
                    }));
                    UserPhoto = GetLocalPhoto(m_SelectStudentInfo.AvatarFileLocalPath);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write($"随机定时器-开始事件异常,{ex.Message}{ex.StackTrace}",true);
            }
        }

        public void M_StartRandomEventHandler(int rangetype)
        {
            try
            {
                this.m_rangeType = rangetype;
                // Visual reset for a new draw; the IsSelected guards can still ignore this, for
                // example before the first draw, when the group-name view is visible.
                IsSelected = false;
                IsShowPhoto = true;
                IsShowCrown = false;
                if (this.m_rangeType == 0)
                {
                    //所有学生
                    if(m_GroupInfo.StuList.Count>0)
                    {
                        // The existing list is reused and cleared rather than replaced.
                        if(this.m_sourceList==null)
                        {
                            this.m_sourceList = new List<StudentInfo>();
                        }
                        else
                        {
                            this.m_sourceList.Clear();
                        }
                        foreach (var si in m_GroupInfo.StuList)
                        {
                            m_sourceList.Add(si);
                        }
                    }
                    else
                    {

                        this.m_sourceList = null;
                    }
                   
                }
                else if (this.m_rangeType == 1)
                {
                    //在线学生
                    if (m_GroupInfo.StuList.Count == 0)
                    {
                        this.m_sourceList = null;
                    }
                    else
                    {
                        if (this.m_sourceList == null)
                        {
                            this.m_sourceList = new List<StudentInfo>();
                        }
                        else
                        {
                            this.m_sourceList.Clear();
                        }
                    }
                    // A student is added once for each online entry with the same Person_ID. When
                    // StuList is empty this loop does not run, so the null list is never touched.
                    foreach(var si in m_GroupInfo.StuList)
                    {
                        foreach(StudentInfo msi in SysInfoData.m_staticsysinfodata.m_onlinestulist)
                        {
                            if(msi.Person_ID==si.Person_ID)
                            {
                                m_sourceList.Add(si);
                            }
                        }
                    }

                }
                if(m_sourceList!=null)
                {
                    //显示 随机动画开始
                    this.Dispatcher.Invoke(new Action(() => {
                        // Only reachable in online mode, when the group has students but none is
                        // online.
                        if (m_sourceList.Count == 0)
                        {
                            this.txt_StuName.Text = NoOnlineStudentText;
                        }
                        else
                        {
                            // The first name appears on the first tick 200 ms later; until then
                            // txt_StuName keeps its previous text.
                            m_randomTimer.Start();
                        }
                        this.txt_Default.Visibility = Visibility.Hidden;
                        this.grid_Random.Visibility = Visibility.Visible;
                        this.txt_GroupName.Text = m_GroupInfo.GroupName;
                    }));
                    
                }
                else
                {
                    //显示 空分组
                    this.Dispatcher.Invoke(new Action(() => {
                        // A group with no students at all shows the placeholder and never starts
                        // the timer.
                        this.txt_Default.Visibility = Visibility.Hidden;
                        this.grid_Random.Visibility = Visibility.Visible;
                        this.txt_StuName.Text = NoStudentText;
                        this.txt_GroupName.Text = m_GroupInfo.GroupName;
                    }));
                    
                }
                // Cleared last, so a stale winner from the previous draw is never kept.
                this.m_SelectStudentInfo = null;
            }
            catch (Exception ex)
            {
                InfoLog.write($"开始随机事件异常,{ex.Message}{ex.StackTrace}",true);
            }
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Goes through the guarded setter, so clicks during a draw or on a placeholder do
            // nothing.
            IsSelected = !IsSelected;
        }

        string GetLocalPhoto(string userphoto)
        {
            string defphoto="/Image/PhotoTemp.png";
            try
            {
                // A photo is used only if the path is non-empty, the file exists, and neither
                // sibling file with ".GTlog" or ".dat" appended exists. For example, if
                // "a.png.dat" is present, "a.png" falls back to the default.
                if (!string.IsNullOrEmpty(userphoto)
                && System.IO.File.Exists(userphoto)
                && !System.IO.File.Exists(userphoto + ".GTlog")
                && !System.IO.File.Exists(userphoto + ".dat")
                )
                {
                    return userphoto;
                }
            }catch(Exception ex)
            {
                InfoLog.write($"获取本地 用户头像 异常,{ex.Message}{ex.StackTrace}",true);
            }
            // Also returned when the file checks throw, after the exception is logged.
            return defphoto;
        }
        // 显示学生头像
        public bool IsShowPhoto
        {
          get => isShowPhoto;
          set
          {
            try
            {
              isShowPhoto = value;
              this.Dispatcher.Invoke(new Action(() =>
              {
                if (value)
                {
                  this.img_PhotoContainer.Visibility = Visibility.Visible;
                }
                else
                {
                  // Hidden keeps the container's layout space, while the crown uses Collapsed and
                  // gives its space up.
                  this.img_PhotoContainer.Visibility = Visibility.Hidden;
                }
              }));
            }
            catch (Exception ex)
            {
              InfoLog.write($"设置头像显示异常,{ex.Message}{ex.StackTrace}",true);
            }
          }
        }
        bool isShowPhoto = false;
    }
}
