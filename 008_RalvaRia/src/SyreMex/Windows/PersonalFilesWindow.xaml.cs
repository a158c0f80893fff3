/*
 * Shows the user's local files for the current class session and uploads that folder's contents to
 * the server. m_filepath holds the current folder. Each navigation handler changes it and then
 * calls GetPathInformation, which normalises it with PathFormatCorrect, rebuilds the breadcrumb
 * bar and tiles, and pumps the dispatcher with DoEvents after each tile. Uploads ask
 * CheckFileExist first, then send new content through DSFileUp or register known content with
 * SaveEntityInterface. Finished uploads come back through ChangeProgressBar1 to ClassReview on a
 * task, and failures gather in blDownItem under objlock. Closing is cancelled, so the window is
 * only hidden and reused.
 */
using ZalviRen;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.ServerInterface;
using RalvaRia.UpLoadAndDownLoad;
using VelvaRix.Interfaces;
using Lierda.WPFHelper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using static RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow.UploadPicClass;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// PersonalFilesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PersonalFilesWindow : Window
    {
        #region 声明变量
        public delegate void ClickCloseDelegate();
        public event ClickCloseDelegate ClickCloseEvent;
        #endregion

        #region 变量
        /// <summary>
        /// Hash codes of the folder and file arrays that the running GetPathInformation is drawing.
        /// A nested GetPathInformation started during DoEvents overwrites them, and the outer loops
        /// stop once their own array no longer matches.
        /// </summary>
        private int m_paintfilehash;
        private int m_paintfoderhash;
        /// <summary>
        /// Each brush is created once and reused, so the tile handlers can spot the selected state
        /// by comparing Background with m_Deepbluebackround by reference.
        /// </summary>
        private SolidColorBrush m_garyArrow;
        private SolidColorBrush m_bluebackround;
        private SolidColorBrush m_Deepbluebackround;
        private SolidColorBrush m_Orangebackround;
        private SolidColorBrush m_transparent;
        private SolidColorBrush m_write;
        private SolidColorBrush m_red;
        /// <summary>
        /// Previously and currently selected tiles. Each tile click shifts m_nowclickbtn into
        /// m_lastclickbtn so the old selection can be collapsed.
        /// </summary>
        private FileInformationItem m_lastclickbtn;
        private FileInformationItem m_nowclickbtn;
        /// <summary>
        /// Current folder shown in the window. Navigation, opening and upload all read it, and the
        /// breadcrumb code expects it to begin with the personal root built from m_sysfilepath and
        /// s_person_name.
        /// </summary>
        public string m_filepath;
        private DispatcherTimer m_dispatcherTimer;
        /// <summary>
        /// Set while Alt is held, so Window_PreviewKeyDown can recognise Alt+F4.
        /// </summary>
        private bool AltDown;
        #region 变量-记录临时文件
        string tempFilesPath = "";
        //线程问题，加一个线程锁；
        private static object objlock = new object();
        #endregion
        #endregion

        #region 构造函数
        public PersonalFilesWindow()
        {
            m_garyArrow = new SolidColorBrush(Color.FromArgb(255, 180, 180, 180));
            m_bluebackround = new SolidColorBrush(Color.FromArgb(255, 229, 243, 255));
            m_Deepbluebackround = new SolidColorBrush(Color.FromArgb(255, 126, 206, 244));
            m_Orangebackround = new SolidColorBrush(Color.FromArgb(255, 1, 120, 224));
            m_transparent = new SolidColorBrush(Colors.Transparent);
            m_write = new SolidColorBrush(Colors.White);
            m_red = new SolidColorBrush(Color.FromArgb(255, 239, 117, 138));
            m_dispatcherTimer = new DispatcherTimer();
            InitializeComponent();
            // The icon is loaded inside a try, so a bad or missing s_Teaching_ICon URI leaves the
            // default window icon and does not stop construction.
            try
            {
                this.Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region 事件
        #region Window_PreviewKeyDown 窗口事件-KeyDown
        /// <summary>
        /// 窗口事件-KeyDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // While Alt is held, WPF reports keys through SystemKey rather than Key, so both
                // Alt and F4 are tested there.
                if (e.SystemKey == System.Windows.Input.Key.LeftAlt || e.SystemKey == System.Windows.Input.Key.RightAlt)
                {
                    AltDown = true;
                }
                else if (e.SystemKey == System.Windows.Input.Key.F4 && AltDown)
                {
                    // Marking Alt+F4 as handled keeps the keystroke from closing the window;
                    // Window_Closing also cancels any close that still gets through.
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->Window_KeyDown->异常..." + ex.Message, true);
            }
        }
        #endregion

        #region Window_PreviewKeyUp 窗口事件-KeyUp
        /// <summary>
        /// 窗口事件-KeyUp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.SystemKey == System.Windows.Input.Key.LeftAlt || e.SystemKey == System.Windows.Input.Key.RightAlt)
                {
                    // Releasing Alt clears the flag, so a later F4 on its own is not swallowed.
                    AltDown = false;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->Window_KeyUp->异常..." + ex.Message, true);
            }
        }
        #endregion
        #region OnMouseClickCloseBtn 关闭按钮事件-MouseUp
        /// <summary>
        /// 关闭按钮事件-MouseUp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Hides rather than closes, then re-reads the current folder so the tiles are
                // current the next time the window is shown. DoEvents lets that redraw finish
                // before focus moves on.
                this.Hide();
                GetPathInformation();
                DoEvents();
                if (ManageWindows.m_staticmanagewindows.m_mainwindow != null && ManageWindows.m_staticmanagewindows.m_mainwindow.Visibility == Visibility.Visible)
                {
                    // Focus goes back to the main window through the Win32 SetFocus call on its
                    // handle, but only when that window exists and is visible.
                    WindowsAPI.Win32APIS.SetFocus(ManageWindows.m_staticmanagewindows.m_mainwindow.Handle);
                }
                System.GC.Collect();
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilessWindow->OnMouseClickCloseBtn->异常..." + ex.Message, true);
            }
        }
        #endregion
        #region RefreshPersonalFilesWindow 刷新个人文件窗口
        /// <summary>
        /// 刷新个人文件窗口
        /// </summary>
        public void RefreshPersonalFilesWindow()
        {
            string personname = ObvoTor.UserInfo.s_person_name;
            string classname = SysInfoData.m_staticsysinfodata.m_currentclassname;
            // Folder for the current class session: root + person + "\" + class + "\" +
            // m_DTStartTime. m_sysfilepath is joined to the person name with no separator, the
            // same way every root comparison in this class builds it, so the two stay comparable.
            // Example: "D:\Files\" + "User1" + "\ClassA\" + "Lesson1" gives
            // "D:\Files\User1\ClassA\Lesson1".
            m_filepath = SysInfoData.m_staticsysinfodata.m_sysfilepath + personname + @"\" + classname + @"\" + SysInfoData.m_staticsysinfodata.m_DTStartTime;
            GetPathInformation();
            DoEvents();
        }
        #endregion
        #region m_closebtn_MouseEnter 关闭按钮事件-MouseEnter
        /// <summary>
        /// 关闭按钮事件-MouseEnter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_closebtn_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // The close icon turns red while hovered and goes back to white on leave.
                m_pathclosebtn.Fill = m_red;
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->m_closebtn_MouseEnter->异常..." + ex.Message, true);
            }
        }

        private void m_closebtn_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                m_pathclosebtn.Fill = m_write;
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->m_closebtn_MouseLeave->异常..." + ex.Message, true);
            }
        }
        #endregion

        #region m_filebtn_MouseEnter 文件按钮事件-MouseEnter
        /// <summary>
        /// 文件按钮事件-MouseEnter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_filebtn_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // The same enter and leave handlers serve two buttons, told apart by Tag.
                // "computer" highlights m_pathfilebtn2; any other tag highlights m_pathfilebtn and
                // m_pathfilebtn1, in the same colour as m_Orangebackround.
                if ((sender as Button).Tag.ToString().Equals("computer"))
                {
                    m_pathfilebtn2.Fill = new SolidColorBrush(Color.FromArgb(255, 1, 120, 224));
                }
                else
                {
                    m_pathfilebtn.Fill = new SolidColorBrush(Color.FromArgb(255, 1, 120, 224));
                    m_pathfilebtn1.Fill = new SolidColorBrush(Color.FromArgb(255, 1, 120, 224));
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->m_filebtn_MouseEnter->异常..." + ex.Message, true);
            }
        }
        #endregion
        #region m_filebtn_MouseLeave 文件按钮事件-MouseLeave
        /// <summary>
        /// 文件按钮事件-MouseLeave
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_filebtn_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // Leaving either button resets all three shapes, so no highlight is left behind
                // whichever button was hovered.
                m_pathfilebtn.Fill = m_write;
                m_pathfilebtn1.Fill = m_write;
                m_pathfilebtn2.Fill = m_write;
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->m_filebtn_MouseLeave->异常..." + ex.Message, true);
            }
        }
        #endregion

        #region OnPaint_PathStackPanel 路径栏，绘制事件
        /// <summary>
        /// Rebuilds the breadcrumb bar from the part of m_filepath below the personal root: one
        /// clickable Label per folder segment, with a small arrow Path between segments. Example:
        /// with root "D:\Files\User1" and m_filepath "D:\Files\User1\ClassA\Lesson1", the remainder
        /// "\ClassA\Lesson1" becomes "ClassA\Lesson1" and gives Label ClassA, arrow, Label Lesson1.
        /// m_filepath must start with the root and be at least as long, otherwise Remove throws.
        /// The error is then only logged, and the bar stays empty because it was already cleared.
        /// </summary>
        private void OnPaint_PathStackPanel()
        {
            try
            {
                //清空栏
                m_PathStackPanel.Children.Clear();
                //个人根目录路径
                string personal_rootpath = PathFormatCorrect(SysInfoData.m_staticsysinfodata.m_sysfilepath + ObvoTor.UserInfo.s_person_name);
                //取得当下的路径
                string nowpath = m_filepath.Remove(0, personal_rootpath.Length);
                // At the root nothing remains, so the arrow after the fixed personal-files entry
                // is hidden. Splitting the empty string still yields one empty segment, so one
                // empty Label is added.
                if (nowpath == "")
                {
                    m_PersonalArrowPath.Visibility = Visibility.Hidden;
                }
                else
                {
                    m_PersonalArrowPath.Visibility = Visibility.Visible;
                }
                //去除头部的\
                if (nowpath.Length != 0)
                {
                    nowpath = nowpath.Remove(0, 1);
                }
                string[] pathforeach = nowpath.Split('\\');
                for (int i = 0; i < pathforeach.Length; i++)
                {
                    Label name = new Label();
                    name.Foreground = m_write;
                    name.FontFamily = new FontFamily("微软雅黑 Light");
                    name.FontSize = 15;
                    name.Content = pathforeach[i];
                    name.MouseEnter += Label_MouseEnter;
                    name.MouseLeave += Label_MouseLeave;
                    name.MouseLeftButtonDown += Label_MouseLeftButtonDown;
                    name.Cursor = Cursors.Hand;
                    name.Height = 45;
                    name.VerticalContentAlignment = VerticalAlignment.Center;
                    name.VerticalAlignment = VerticalAlignment.Center;
                    m_PathStackPanel.Children.Add(name);
                    // Breaking after the last Label keeps an arrow from trailing the final
                    // segment.
                    if (i == pathforeach.Length - 1)
                    {
                        break;
                    }
                    System.Windows.Shapes.Path path = new System.Windows.Shapes.Path();
                    path.Data = Geometry.Parse("M 0 8 L 6 4 L 0 0");
                    path.Width = 6;
                    path.Height = 8;
                    path.Stretch = Stretch.Fill;
                    path.Fill = m_write;
                    m_PathStackPanel.Children.Add(path);
                }
                // UpdateLayout forces a measure so ActualWidth reflects the new Labels. When the
                // bar is wider than its container it is right-aligned, which keeps the deepest
                // folders in view.
                this.UpdateLayout();
                if (m_PathStackPanel.ActualWidth > m_pathstrackpanel.ActualWidth)
                {
                    m_PathStackPanel.HorizontalAlignment = HorizontalAlignment.Right;
                }
                else
                {
                    m_PathStackPanel.HorizontalAlignment = HorizontalAlignment.Left;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->OnPaint_PathStackPanel->异常..." + ex.Message, true);
            }
        }
        #endregion
        #region Label_MouseLeftButtonDown_1 点击上传文件事件
        private void Label_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            // Clicking this label starts an upload. With a null sender, OnMouseClickFileBtn skips
            // its "computer" branch and goes straight to uploading.
            OnMouseClickFileBtn(null, null);
        }
        #endregion
        #region Label_MouseLeftButtonDown 点击路径进入事件
        /// <summary>
        /// 点击路径进入事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The "个人文件" label jumps to the personal root. Any other label cuts m_filepath
                // right after the first occurrence of its text. Example: with m_filepath
                // "D:\Files\User1\ClassA\Lesson1", clicking "ClassA" finds index 15; 15 + 6 = 21
                // is less than 29, so the path becomes "D:\Files\User1\ClassA". Clicking the last
                // segment leaves the path unchanged but still refreshes.
                if ((sender as Label).Content.ToString() == "个人文件")
                {
                    m_filepath = SysInfoData.m_staticsysinfodata.m_sysfilepath + ObvoTor.UserInfo.s_person_name;
                }
                else
                {
                    int index = m_filepath.IndexOf((sender as Label).Content.ToString());
                    if (index + (sender as Label).Content.ToString().Length < m_filepath.Length)
                    {
                        m_filepath = m_filepath.Remove(index + (sender as Label).Content.ToString().Length);
                    }
                }
                GetPathInformation();
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->Label_MouseLeftButtonDown->异常..." + ex.Message, true);
            }
        }
        #endregion
        #region Label_MouseLeave 路径栏Label事件-MouseLeave
        /// <summary>
        /// 路径栏Label事件-MouseLeave
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hover colours for breadcrumb labels. The sender is always a Label because
            // OnPaint_PathStackPanel attaches these handlers to each Label it creates.
            try
            {
                (sender as Label).Foreground = m_write;
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->Label_MouseLeave->异常..." + ex.Message, true);
            }
        }
        #endregion
        #region Label_MouseEnter 路径栏Label事件-MouseEnter
        /// <summary>
        /// 路径栏Label事件-MouseEnter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover turns the label to the m_Orangebackround colour; Label_MouseLeave restores
            // white.
            try
            {
                (sender as Label).Foreground = m_Orangebackround;
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->Label_MouseEnter->异常..." + ex.Message, true);
            }
        }
        #endregion

        #region GetPathInformation 获得路径信息
        /// <summary>
        /// 获得路径信息,并刷新文件与文件夹，最多绘制512个文件。
        /// </summary>
        public void GetPathInformation()
        {
            try
            {
                //若为空
                if (m_filepath == null)
                {
                    // With no current folder there is nothing to show, and the tiles from the last
                    // call stay as they are.
                    return;
                }
                //路劲组成后端矫正
                m_filepath = PathFormatCorrect(m_filepath);
                //若当前路径无效，创建该路径
                if (!Directory.Exists(m_filepath))
                {
                    // A missing folder is created rather than reported, so a new class session
                    // folder shows up empty instead of failing.
                    Directory.CreateDirectory(m_filepath);
                }
                //判定当前路径为个人根目录路径
                if (m_filepath == PathFormatCorrect(SysInfoData.m_staticsysinfodata.m_sysfilepath + ObvoTor.UserInfo.s_person_name))
                {
                    // At the personal root the return button is disabled and its arrow greyed, so
                    // the user cannot use it to step above the root.
                    m_returnbtn.IsEnabled = false;
                    //改变Arrow的颜色
                    m_arrowpath.Fill = m_garyArrow;
                    m_arrowrectangle.Fill = m_garyArrow;
                }
                else
                {
                    m_returnbtn.IsEnabled = true;
                    //改变Arrow的颜色
                    m_arrowpath.Fill = m_write;
                    m_arrowrectangle.Fill = m_write;
                }
                //清空子窗口控件栏
                m_wrappanel.Children.Clear();
                // Old tiles are removed and the view scrolled to the top before the new listing is
                // drawn.
                m_adminscrollviewer.ScrollToTop();
                //打印文件路径
                DirectoryInfo folder = new DirectoryInfo(m_filepath);
                //获取文件与文件夹
                DirectoryInfo[] childFolder = folder.GetDirectories();
                FileInfo[] childFile = folder.GetFiles();

                // Both loops compare these stored hashes. A nested call made during DoEvents
                // stores hashes of its own new arrays, which makes this call's loops break, so
                // only the newest listing keeps adding tiles.
                m_paintfoderhash = childFolder.GetHashCode();
                m_paintfilehash = childFile.GetHashCode();

                //绘制路径编辑框
                OnPaint_PathStackPanel();
                //遍历文件夹统一绘制
                foreach (DirectoryInfo info in childFolder)
                {
                    if (childFolder.GetHashCode() != m_paintfoderhash)
                    {
                        break;
                    }
                    // Hidden and system entries are skipped. All folders get the same default icon
                    // from the DSImage resources.
                    if ((info.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden || (info.Attributes & FileAttributes.System) == FileAttributes.System)
                    {
                        continue;
                    }
                    AddFolderControl(new BitmapImage(new Uri(@"\DSImage\ClassPersonalFile\default.png", UriKind.Relative)), info.Name);
                    // DoEvents after each tile lets the window paint and take input while a large
                    // folder loads. It is also what lets the nested call described above happen.
                    DoEvents();
                }
                //文件遍历
                int tempCount = 0;
                foreach (System.IO.FileInfo NextFile in childFile)
                {
                    if (childFile.GetHashCode() != m_paintfilehash)
                    {
                        break;
                    }
                    if ((NextFile.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden || (NextFile.Attributes & FileAttributes.System) == FileAttributes.System)
                    {
                        continue;
                    }
                    //过滤掉empty文件
                    if (NextFile.Extension == "" && NextFile.Name == ".empty")
                    {
                        continue;
                    }

                    // Image files, matched only by the exact extensions .JPG, .PNG and .jpg, show
                    // a thumbnail of the file itself. If building the tile throws, the btn_help
                    // resource bitmap is shown instead.
                    if (NextFile.Extension == ".JPG" || NextFile.Extension == ".PNG" || NextFile.Extension == ".jpg")
                    {
                        try
                        {
                            AddFileControl(GetBitmapImageFromPath(NextFile.DirectoryName + @"\" + NextFile), NextFile.Name);
                        }
                        catch (Exception)
                        {
                            var myImageSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Properties.Resources.btn_help.GetHbitmap(), IntPtr.Zero,
                                        System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                            AddFileControl(myImageSource, NextFile.Name);
                        }

                        DoEvents();
                        // Image tiles and icon tiles share this counter, so at most 512 files in
                        // total are drawn; folders are not counted.
                        tempCount++;
                        //当文件大于512个的时候，只绘制前512个
                        if (tempCount == 512)
                        {
                            tempCount = 0;
                            break;
                        }
                        System.GC.Collect();
                        continue;
                    }
                    // Other files show a shell icon. The handle from StaticIconTool.GetJumboIcon
                    // for the file's icon index is cloned into an Icon, turned into a GDI bitmap,
                    // and then copied into a WPF BitmapSource.
                    IntPtr hJumboIcon = StaticIconTool.GetJumboIcon(StaticIconTool.GetIconIndex(NextFile.FullName));
                    ImageSource myImageSource1;
                    using (System.Drawing.Icon jumboIcon = (System.Drawing.Icon)System.Drawing.Icon.FromHandle(hJumboIcon).Clone())
                    using (System.Drawing.Bitmap jumboBitmap = jumboIcon.ToBitmap())
                    {
                        IntPtr hJumboBitmap = jumboBitmap.GetHbitmap();
                        try
                        {
                            myImageSource1 = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hJumboBitmap, IntPtr.Zero,
            System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                        }
                        finally
                        {
                            // GetHbitmap allocates a GDI bitmap that CreateBitmapSourceFromHBitmap
                            // copies but does not free. DeleteObject in finally releases it even
                            // if the conversion throws.
                            WindowsAPI.Win32APIS.DeleteObject(hJumboBitmap);
                        }
                    }
                    AddFileControl(myImageSource1, NextFile.Name);
                    DoEvents();
                    tempCount++;
                    //当文件大于512个的时候，只绘制前512个
                    if (tempCount == 512)
                    {
                        tempCount = 0;
                        break;
                    }
                    System.GC.Collect();
                }
                System.GC.Collect();
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindows->GetPathInformation->异常..." + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Loads an image fully into memory. OnLoad reads the file during EndInit, so the file is
        /// not held open afterwards, and Freeze makes the bitmap read-only and usable across
        /// threads. On failure the error is logged and the BitmapImage is returned as it stands.
        /// </summary>
        private BitmapImage GetBitmapImageFromPath(string path)
        {
            BitmapImage img = new BitmapImage();
            try
            {
                img.BeginInit();
                img.CacheOption = BitmapCacheOption.OnLoad;
                img.UriSource = new Uri(path);
                img.EndInit();
                img.Freeze();
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->GetBitmapImageFromPath异常...Path：" + path + " 异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
            return img;
        }
        #endregion

        #region DoEvents 强制刷新页面
        /// <summary>
        /// 强制刷新页面
        /// </summary>
        public void DoEvents()
        {
            try
            {
                // Runs a nested message loop until the dispatcher reaches ExitFrames, which is
                // queued at Background priority. Pending work of higher priority, such as input,
                // layout and rendering, runs first. Event handlers, including navigation that
                // calls GetPathInformation, can therefore run inside this call.
                DispatcherFrame frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), frame);
                // PushFrame throws InvalidOperationException when dispatcher processing is
                // disabled or shutting down. That case is ignored, and the call returns without
                // pumping.
                try { Dispatcher.PushFrame(frame); }
                catch (InvalidOperationException) { }
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->DoEvents()->异常..." + ex.Message, true);
            }
        }
        #endregion
        #region DoEvents 强制刷新页面-执行退出
        /// <summary>
        /// 强制刷新页面-执行退出
        /// </summary>
        /// <param name="frame"></param>
        /// <returns></returns>
        private object ExitFrames(object frame)
        {
            // Setting Continue to false is what makes the PushFrame in DoEvents return.
            try
            {
                ((DispatcherFrame)frame).Continue = false;
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->ExitFrames->异常..." + ex.Message + "\r\n" + ex.StackTrace, true);
            }
            return null;
        }
        #endregion

        #region AddFileControl 二次封装FileInformationItem，创建文件命令
        /// <summary>
        /// 二次封装FileInformationItem，创建文件命令
        /// </summary>
        /// <param name="myImageSource"></param>
        /// <param name="filename"></param>
        private void AddFileControl(ImageSource myImageSource, string filename)
        {
            try
            {
                var TempFI = new FileInformationItem(myImageSource, filename);
                m_wrappanel.Children.Add(TempFI);
                //挂载事件
                TempFI.MouseEnter += MouseEnter_FI;
                TempFI.MouseLeave += MouseLeave_FI;
                // Files and folders use the same tile control and hover handlers; only the click
                // and double-click handlers differ. AddFolderControl wires the folder versions,
                // and that is how a tile knows whether it opens a file or enters a folder.
                TempFI.MouseDown += MouseDown_FileFI;
                TempFI.MouseDoubleClick += MouseDoubleClick_FileFI;
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->AddFileControl->异常..." + ex.Message, true);
            }
        }
        #endregion
        #region AddFolderControl 二次封装FileInformationItem，创建文件夹命令
        /// <summary>
        /// 二次封装FileInformationItem，创建文件夹命令
        /// </summary>
        /// <param name="myImageSource"></param>
        /// <param name="filename"></param>
        private void AddFolderControl(ImageSource myImageSource, string filename)
        {
            try
            {
                var TempFI = new FileInformationItem(myImageSource, filename);
                m_wrappanel.Children.Add(TempFI);
                //挂载事件
                TempFI.MouseEnter += MouseEnter_FI;
                TempFI.MouseLeave += MouseLeave_FI;
                TempFI.MouseDown += MouseDown_ForderFI;
                TempFI.MouseDoubleClick += MouseDoubleClick_FolderFI;
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->AddFolderControl->异常..." + ex.Message, true);
            }
        }
        #endregion
        #region MouseLeave_FI 文件与文件夹，MouseLeave事件
        /// <summary>
        /// 文件与文件夹，MouseLeave事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseLeave_FI(object sender, MouseEventArgs e)
        {
            // A tile whose Background is the selection brush keeps it on hover and on leave. The
            // test is by reference, so only the m_Deepbluebackround instance itself counts as
            // selected.
            try
            {
                //如果点击后，背景颜色即失去影响。
                if ((sender as FileInformationItem).Background == m_Deepbluebackround)
                {
                    return;
                }
                (sender as FileInformationItem).Background = m_transparent;
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->MouseLeave->异常..." + ex.Message, true);
            }
        }
        #endregion
        #region MouseEnter_FI 文件与文件夹，MouseEnter事件
        /// <summary>
        /// 文件与文件夹，MouseEnter事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseEnter_FI(object sender, MouseEventArgs e)
        {
            // Hover tint, skipped for the selected tile for the same reason as in MouseLeave_FI.
            try
            {
                //如果点击后，背景颜色即失去影响。
                if ((sender as FileInformationItem).Background == m_Deepbluebackround)
                {
                    return;
                }
                (sender as FileInformationItem).Background = m_bluebackround;
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->MouseEnter->异常..." + ex.Message, true);
            }
        }
        #endregion
        #region MouseDown_FileFI 文件MouseDown事件
        /// <summary>
        /// 文件MouseDown事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseDown_FileFI(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Selects the clicked tile and shows its full name. Trimming is switched off,
                // DoEvents lets layout measure the untrimmed name, and the tile height becomes
                // that height - 20 + 87. Example: a name 60 high gives a tile 127 high.
                m_lastclickbtn = m_nowclickbtn;
                m_nowclickbtn = (FileInformationItem)sender;
                (sender as FileInformationItem).Background = m_Deepbluebackround;
                (sender as FileInformationItem).m_filename.TextTrimming = TextTrimming.None;
                // Without this layout pass, m_filename.ActualHeight would still report the trimmed
                // height.
                DoEvents();
                (sender as FileInformationItem).Height = (sender as FileInformationItem).m_filename.ActualHeight - 20 + 87;
                // The previous tile goes back to ellipsis trimming and height 87. Clicking the
                // already selected tile again skips this step, so that tile stays expanded.
                if (m_lastclickbtn != m_nowclickbtn && m_lastclickbtn != null)
                {
                    m_lastclickbtn.Background = m_transparent;
                    m_lastclickbtn.m_filename.TextTrimming = TextTrimming.WordEllipsis;
                    DoEvents();
                    m_lastclickbtn.Height = 87;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->MouseDown_FileFI->异常..." + ex.Message, true);
            }
        }
        #endregion
        #region MouseDown_ForderFI 文件夹MouseDown事件
        /// <summary>
        /// 文件夹MouseDown事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void MouseDown_ForderFI(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Same selection logic as MouseDown_FileFI, using the same two fields, so files
                // and folders share one selection.
                m_lastclickbtn = m_nowclickbtn;
                m_nowclickbtn = (FileInformationItem)sender;
                (sender as FileInformationItem).Background = m_Deepbluebackround;
                (sender as FileInformationItem).m_filename.TextTrimming = TextTrimming.None;
                DoEvents();
                (sender as FileInformationItem).Height = (sender as FileInformationItem).m_filename.ActualHeight - 20 + 87;
                if (m_lastclickbtn != m_nowclickbtn && m_lastclickbtn != null)
                {
                    m_lastclickbtn.Background = m_transparent;
                    m_lastclickbtn.m_filename.TextTrimming = TextTrimming.WordEllipsis;
                    DoEvents();
                    m_lastclickbtn.Height = 87;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->MouseDown_ForderFI->异常..." + ex.Message, true);
            }
        }
        #endregion
        #region MouseDoubleClick_FileFI 文件MouseDoubleClick事件
        /// <summary>
        /// 文件MouseDoubleClick事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseDoubleClick_FileFI(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only a left-button double click does anything. Process.Start hands the path to
                // the shell, which opens it with the associated program, and the window then hides
                // through OnMouseClickCloseBtn.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    try
                    {
                        System.Diagnostics.Process.Start(m_filepath + @"\" + (sender as FileInformationItem).m_filename.Text);
                        OnMouseClickCloseBtn(null, null);
                    }
                    catch (Exception)
                    {
                        // If opening fails, the message depends on whether the file is still on
                        // disk; either way the window stays open.
                        if (!File.Exists(m_filepath + @"\" + (sender as FileInformationItem).m_filename.Text))
                        {
                            MessageBox.Show("无法打开文件：请检查该文件是否被其他程序所占用导致无法读取。有时文件只是显示出来确不能被读写，同时该软件可能存在BUG。");
                            return;
                        }
                        MessageBox.Show("无法打开文件：请检查该文件是否被其他程序所占用导致无法读取。有时文件只是显示出来确不能被读写。");
                    }

                }
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->MouseDoubleClick_FileFI->异常..." + ex.Message, true);
            }
        }
        #endregion
        #region MouseDoubleClick_FolderFI 文件夹MouseDoubleClick事件
        /// <summary>
        /// 文件夹MouseDoubleClick事件
        /// 双击进入该文件夹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseDoubleClick_FolderFI(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // An empty m_filepath takes the folder from the tile text: the two characters
                    // after the first backslash, plus a backslash. Example: text "X\C:" gives
                    // "C:\". m_filepath is set before the existence check, but the tiles are
                    // redrawn only if that folder exists.
                    if (m_filepath == string.Empty)
                    {
                        string path = (sender as FileInformationItem).m_filename.Text;
                        path = path.Substring(path.IndexOf('\\') + 1, 2) + "\\";
                        m_filepath = path;
                        if (!Directory.Exists(m_filepath))
                        {
                            return;
                        }
                        GetPathInformation();
                    }
                    else
                    {
                        m_filepath = PathFormatCorrect(m_filepath);
                        // Listing the target's contents works as a probe. If it throws because the
                        // folder is gone or cannot be read, a message is shown and m_filepath
                        // stays at the current folder.
                        try
                        {
                            DirectoryInfo folder = new DirectoryInfo(m_filepath + @"\" + (sender as FileInformationItem).m_filename.Text);
                            DirectoryInfo[] childFolder = folder.GetDirectories();
                            FileInfo[] childFile = folder.GetFiles();
                        }
                        catch (Exception)
                        {
                            if (!File.Exists(m_filepath + @"\" + (sender as FileInformationItem).m_filename.Text))
                            {
                                MessageBox.Show("该文件夹可能已被删除，请刷新该文件夹。");
                                return;
                            }
                            MessageBox.Show("该文件可能已被删除，请刷新该文件夹。");
                            return;
                        }
                        // The folder name is appended and the listing redrawn only after the probe
                        // succeeds.
                        m_filepath = m_filepath + @"\" + (sender as FileInformationItem).m_filename.Text;
                        GetPathInformation();
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->MouseDoubleClick_FolderFI->异常..." + ex.Message, true);
            }
        }
        #endregion

        #region OnClick_returnbtn 点击返回一级目录事件
        /// <summary>
        /// 点击返回一级目录事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_returnbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                m_filepath = PathFormatCorrect(m_filepath);
                // Going up drops the last segment: "D:\Files\User1\ClassA" becomes
                // "D:\Files\User1". With no backslash, LastIndexOf gives -1, Substring throws, and
                // the handler returns without redrawing. After any other exception the listing is
                // still redrawn, because GetPathInformation sits outside the try.
                int FILEPATHLAST = m_filepath.LastIndexOf(@"\");
                try
                {
                    m_filepath = m_filepath.Substring(0, FILEPATHLAST);
                }
                catch
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->OnClick_returnbtn->异常..." + ex.Message, true);
            }
            GetPathInformation();
        }
        #endregion

        #region PathFormatCorrect 路径组织矫正
        /// <summary>
        /// 路径组织矫正
        /// </summary>
        /// <param name="filepath"></param>
        private string PathFormatCorrect(string filepath)
        {
            // Normalises a path so that paths built in different ways compare equal. It
            // upper-cases the first character, turns forward slashes into backslashes, makes one
            // pass replacing each pair of backslashes with one, and strips trailing backslashes.
            // Example: "d:/Files//User1/" becomes "D:\Files\User1". A null or empty path makes the
            // indexing throw; the error is logged and the input is returned unchanged.
            try
            {
                //首字符大写
                filepath = filepath[0].ToString().ToUpper() + filepath.Substring(1, filepath.Length - 1);
                filepath = filepath.Replace(@"/", @"\");
                filepath = filepath.Replace(@"\\", @"\");
                //去除路径中的结尾\
                while (filepath.EndsWith(@"\"))
                {
                    filepath = filepath.Substring(0, filepath.Length - 1);
                }
                return filepath;
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->PathFormatCorrect->异常..." + ex.Message + "\r\n" + ex.StackTrace, true);
                return filepath;
            }
        }
        #endregion

        #region Window_MouseDown 窗口移动
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove moves the window while the left button is held. A press of another
                // button makes DragMove throw, and that is only logged.
                if (e.ButtonState == MouseButtonState.Pressed)
                {
                    this.DragMove();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->Window_MouseDown->异常..." + ex.Message, true);
            }
        }
        #endregion

        #region HideWindow 隐藏窗口
        /// <summary>
        /// 隐藏窗口
        /// </summary>
        public void HideWindow()
        {
            try
            {
                // Hides the window without the refresh and refocus that OnMouseClickCloseBtn
                // performs.
                this.Hide();
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->HideWindow->异常..." + ex.Message, true);
            }
        }
        #endregion

        #region Window_ContentRendered 窗口刷新
        /// <summary>
        /// 窗口刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                // When the window's content is rendered, the view resets to the current class
                // session folder, built the same way as in RefreshPersonalFilesWindow.
                string personname = ObvoTor.UserInfo.s_person_name;
                string classname = SysInfoData.m_staticsysinfodata.m_currentclassname;
                m_filepath = SysInfoData.m_staticsysinfodata.m_sysfilepath + personname + @"\" + classname + @"\" + SysInfoData.m_staticsysinfodata.m_DTStartTime;
                GetPathInformation();
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->Window_ContentRendered->异常..." + ex.Message, true);
            }
        }
        #endregion

        #region Window_Closing
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Closing is always cancelled, so the window object survives and is reused through
                // Hide and Show.
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->Window_Closing->异常..." + ex.Message, true);
            }
        }
        #endregion

        #region OnMouseClickFileBtn 文件按钮事件-MouseUp
        /// <summary>
        /// 文件按钮事件-MouseUp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickFileBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // The "computer" button opens Explorer at the current folder and hides the window.
                // A null sender, as sent from Label_MouseLeftButtonDown_1, skips this branch and
                // uploads.
                if (sender != null && (sender as Button).Tag.ToString().Equals("computer"))
                {
                    System.Diagnostics.Process.Start("explorer.exe", m_filepath);
                    this.OnMouseClickCloseBtn(null, null);
                    return;
                }
                // Upload gathers every file under the current folder and its subfolders. It then
                // drops any whose full path contains Replay.png, Thumbnail, _thumb, Share.png,
                // CropTemp or an \Annex\ folder. The list is walked backwards so RemoveAt does not
                // shift entries that are still to be checked.
                string[] files = Directory.GetFiles(m_filepath, "*", SearchOption.AllDirectories);

                ArrayList arrayList = new ArrayList(files);
                for (int i = arrayList.Count - 1; i > -1; i--)
                {
                    string str = (string)arrayList[i];
                    if (str.IndexOf("Replay.png") != -1 || str.IndexOf("Thumbnail") != -1 || str.IndexOf("_thumb") != -1 || str.IndexOf("Share.png") != -1 || str.IndexOf("CropTemp") != -1 || str.IndexOf(@"\Annex\") != -1)
                    {
                        arrayList.RemoveAt(i);
                    }
                }
                files = (string[])arrayList.ToArray(typeof(string));
                // If no file is left, an alert is shown and nothing is uploaded.
                if (files.Length == 0)
                {
                    DsAlertWindow tmp = new DsAlertWindow("确定", "没有需要上传的文件", "取消");
                    tmp.ShowDialog();
                    return;
                }
                else
                {
                    foreach (string path in files)
                    {
                        // Files whose extension starts with .DsDesktopInfo are not uploaded;
                        // SaveEntityInterface reads their names as the background image instead.
                        if (Path.GetExtension(path).StartsWith(".DsDesktopInfo"))
                        {
                            continue;
                        }
                        ChangeProgressBar1 temppChangeProgressBar1 = new ChangeProgressBar1(ChangeProgressBar1);
                        string md5 = "";
                        // The MD5 is taken through a stream opened with FileShare.ReadWrite, so a
                        // file that another program still has open for writing can still be read.
                        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            md5 = StaticFunctionHelper.Base64Md5(stream);
                        }
                        // The server is asked whether content with this MD5 already exists. New
                        // content is uploaded in the background by DSFileUp, which reports
                        // progress to ChangeProgressBar1. Known content is not sent again and is
                        // only registered through SaveEntityInterface.
                        ExistInfo tempi = CheckFileExist(md5, path);
                        if (!tempi.isexist)
                        {
                            DSFileUp tempe = new DSFileUp();
                            tempe.StartUpSZ(temppChangeProgressBar1, SystemConfigInfo.s_prococol, SystemConfigInfo.s_server, UserInfo.s_token, path, true, 3, md5, 5242880L, false);
                            // upfile is reached through the type, so the handler is removed before
                            // it is added. That keeps a single subscription however many files or
                            // clicks pass through here.
                            DSFileUp.upfile.UpdateUIEvent -= DSFileUp_UpdateUIEvent;
                            DSFileUp.upfile.UpdateUIEvent += DSFileUp_UpdateUIEvent;
                        }
                        else
                        {
                            string temppath = "";
                            string tempid = "";
                            // A null filename means CheckFileExist saw a fileinfo_id of "null", so
                            // the name and id are fetched with GetFileInfo instead.
                            if (tempi.filename == null)
                            {
                                //说明文件已经存在;
                                ExistInfo a = GetFileInfo(md5, path);
                                temppath = a.filename;
                                tempid = a.fileinfoid;
                            }
                            else
                            {
                                temppath = tempi.filename;
                                tempid = tempi.fileinfoid;
                            }
                            //tempi.filename 的extension可能和后缀名不对应。
                            //这边加个重试三次，手动机制。
                            int retrytimes = 3;
                            // retrytimes-- != 0 runs the body for 3, 2 and 1, so there are at most
                            // three attempts, stopping at the first success.
                            while (retrytimes-- != 0)
                            {
                                if (SaveEntityInterface(tempid, Path.GetFileNameWithoutExtension(temppath), Path.GetExtension(temppath))) break;
                            }
                        }
                    }
                    // This alert appears once the uploads have been started, before they finish.
                    DsAlertWindow tmp = new DsAlertWindow("确定", "上传文件任务已经进行！后台运行中...", "取消");
                    tmp.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->OnMouseClickFileBtn->异常..." + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Only failures are recorded. Successes are handled through ChangeProgressBar1. The lock
        /// serialises this handler with ClassReview and with the list clearing in
        /// btnReupload_Click. Dispatcher.BeginInvoke is needed because the BindingList is bound to
        /// m_listbox and must be changed on the UI thread.
        /// </summary>
        private void DSFileUp_UpdateUIEvent(bool succ, string text, string fileID)
        {
            lock (objlock)
            {
                if (succ)
                {
                    return;
                }
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    UCUploadItem tmp = new UCUploadItem();
                    tmp.strName = fileID;
                    // The extension match is exact: .mp4, .avi and .wmv are listed as MOVIE, and
                    // anything else as PHOTO. fileID is stored as strName, which btnReupload_Click
                    // later opens as a file path.
                    if (Path.GetExtension(fileID) == ".mp4" || Path.GetExtension(fileID) == ".avi" || Path.GetExtension(fileID) == ".wmv")
                    {
                        tmp.stateEnum = FileStateEnum.MOVIE;
                    }
                    else
                    {
                        tmp.stateEnum = FileStateEnum.PHOTO;
                    }
                    blDownItem.Add(tmp);
                }));
            }
        }
        /// <summary>
        /// 用一个线程来应付，探测传输状态，上传完毕自动保存数据库，并改UI；
        /// 无论成功失败，上传一次停止轮询一次。
        /// </summary>
        /// <param name="total"></param>
        /// <param name="value"></param>
        /// <param name="json"></param>
        public void ChangeProgressBar1(string total, double value, string json)
        {
            // Only completion (a value of at least 100) matters. ClassReview runs on a task, so
            // the upload callback returns at once while the HTTP save is in progress.
            if (value >= 100)
            {
                Task.Factory.StartNew(() =>
                {
                    ClassReview(json);
                });
            }
        }
        /// <summary>
        /// 处理班级评论
        /// </summary>
        /// <param name="json"></param>
        private void ClassReview(string json)
        {
            // A null or empty reply leaves nothing to save.
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            try
            {
                lock (objlock)
                {
                    // Up to three passes. Each pass parses the reply again and, when result is
                    // "T", saves its data fileinfo_id, filename and fileExt through
                    // SaveEntityInterface, stopping at the first success. A reply whose result is
                    // not "T" simply uses up the passes. A parse or missing-key error is caught
                    // and logged.
                    int retry = 3;
                    while (retry-- != 0)
                    {
                        JObject jsonObject = JObject.Parse(json);
                        if (jsonObject["result"].ToString().Equals("T"))
                        {
                            if(SaveEntityInterface(jsonObject["data"]["fileinfo_id"].ToString(),
                                            jsonObject["data"]["filename"].ToString(),
                                            jsonObject["data"]["fileExt"].ToString()))
                            {
                                break;
                            }
                        }
                    }                  
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->ClassReview->异常..." + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 文件传输结束后需要将该文件的存储信息保存到服务端，以用于个人文档的回退显示;
        /// 这样做目的是为了在上传文件时后台不受影响，可以继续操作系统。
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="fileName"></param>
        /// <param name="extension"></param>
        /// <returns></returns>
        private bool SaveEntityInterface(string fileId, string fileName, string extension)
        {
            bool retval = true;
            string backgroundPicName = "";
            //固定属性要到上传的文件夹的图片上去找
            try
            {
                // The background image name comes from a .DsDesktopInfo file. For each file under
                // m_filepath whose name without extension occurs in fileName, the folder one level
                // above that file's folder is searched, and the first .DsDesktopInfo there
                // supplies the name. Later matches overwrite earlier ones; with no match the name
                // stays empty. Example: "...\ClassA\Lesson1\Pics\a.png" matching "a" searches
                // "...\ClassA\Lesson1".
                string[] files = Directory.GetFiles(m_filepath, "*", SearchOption.AllDirectories);

                foreach (string item in files)
                {
                    string tempfilename = Path.GetFileNameWithoutExtension(item);
                    if (fileName.Contains(tempfilename))
                    {
                        string[] files1 = Directory.GetFiles(Path.GetDirectoryName(item).Substring(0,
                         Path.GetDirectoryName(item).LastIndexOf(@"\")));
                        foreach (string tempitem in files1)
                        {
                            if (Path.GetExtension(tempitem) == ".DsDesktopInfo")
                            {
                                backgroundPicName = Path.GetFileNameWithoutExtension(tempitem); break;
                            }
                        }
                    }
                }
                JObject js = new JObject();
                js.Add("backgroundImage", backgroundPicName);

                JArray jarr = new JArray();
                JObject childjson = new JObject();
                string filetype = "file";
                // file_type: names starting with GroupScreenRecord_ become ScreenRecordVideos when
                // the extension is in UploadControl.VideoFormat, and ScreenRecordSounds otherwise.
                // Other names become videos when the extension is in VideoFormat, and file
                // otherwise.
                if (fileName.StartsWith("GroupScreenRecord_"))
                {
                    if (UploadControl.VideoFormat.Contains(extension))
                    {
                        filetype = "ScreenRecordVideos";
                    }
                    else
                    {
                        filetype = "ScreenRecordSounds";
                    }
                }
                else if (UploadControl.VideoFormat.Contains(extension))
                {
                    filetype = "videos";
                }
                childjson.Add("file_type", filetype);
                childjson.Add("fileInfoId", fileId);
                childjson.Add("filename", fileName);
                jarr.Add(childjson);
                js.Add("fileInfoData", jarr);

                string url = SystemConfigInfo.s_server + @"/appclass/open/new/saveEntity";
                // The body sent is {"backgroundImage": name, "fileInfoData": [{"file_type",
                // "fileInfoId", "filename"}]}, posted with Outtimer 15000. Success needs an empty
                // Errormsg and a reply whose result is "T". Every other outcome, exceptions
                // included, returns false, which lets the callers' retry loops try again.
                HttpParamsModel model = new HttpParamsModel { Outtimer = 15000, Url = url, Method = "POST", Content = js.ToString() };
                string strret = WebUtil.HttpWebRequestAPI(model);
                if (model.Errormsg.Trim().Equals(""))
                {
                    //解析返回的Json
                    JObject ret = JObject.Parse(strret);
                    if (ret["result"].ToString() != "T")
                    {
                        InfoLog.write("files/saveEntity-Error：" + url, true);
                        retval = false;
                    }
                    else
                    {
                        InfoLog.write("files/saveEntity succ：" + url + @"数据库已经按要求保存了。", true);
                        retval = true;
                    }
                }
                else
                {
                    InfoLog.write("files/saveEntity-Error：" + strret, true);
                    retval = false;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("files/saveEntity-exce：" + ex.Message + "\r\n" + ex.StackTrace, true);
                retval = false;
            }
            return retval;
        }
        /// <summary>
        /// 验证Md5
        /// </summary>
        /// <param name="md5"></param>
        /// <returns></returns>
        private ExistInfo CheckFileExist(string md5, string filename)
        {
            ExistInfo tempstu = new ExistInfo();
            try
            {
                string url = SystemConfigInfo.s_server + @"/appfile/open/new/checkfile";
                HttpParamsModel model = new HttpParamsModel();
                model.Outtimer = 15000;
                model.Url = url;
                model.Method = "POST";
                // filename is the full local path split on dots: part 0 is sent as filename and
                // part 1 as fileExt. Example: "D:\Files\a.png" sends "D:\Files\a" and "png". A
                // path with no dot makes index 1 throw; the exception is logged and the ExistInfo
                // is returned as constructed.
                string[] temstring = filename.Split('.');
                JObject js = new JObject();
                js["Md5"] = md5;
                js["fileExt"] = temstring[1];
                js["filename"] = temstring[0];
                model.Content = js.ToString();
                string strret = WebUtil.HttpWebRequestAPI(model);
                if (model.Errormsg.Trim().Equals(""))
                {
                    //解析返回的Json
                    JObject ret = JObject.Parse(strret);
                    if (ret["result"].ToString() != "T")
                    {
                        InfoLog.write("files/checkfile fail：" + strret, true);
                        tempstu.isexist = false;
                    }
                    else
                    {
                        JObject retdata = JObject.Parse(ret["data"].ToString());
                        // Reading the reply: flag "2" means the content is not present. Flag "1"
                        // with fileinfo_id equal to the text "null" means present but with no name
                        // or id, which sends the caller on to GetFileInfo. Flag "1" with
                        // fileinfo_baseentity gives the name as "filename.fileExt" and the id.
                        // Flag "1" with no fileinfo_id, or with neither case, means not present.
                        // Any other flag leaves the result as constructed.
                        if (retdata["flag"].ToString() == "2")
                        {
                            tempstu.isexist = false;
                        }
                        else if (retdata["flag"].ToString() == "1")
                        {
                            if (retdata.Property("fileinfo_id") != null)
                            {
                                if (retdata["fileinfo_id"].ToString() == "null")
                                {
                                    tempstu.isexist = true;
                                }
                                else if (retdata.Property("fileinfo_baseentity") != null)
                                {
                                    JObject childdata = JObject.Parse(retdata["fileinfo_baseentity"].ToString());
                                    tempstu.isexist = true;
                                    tempstu.filename = childdata["filename"].ToString() + "." + childdata["fileExt"].ToString();
                                    tempstu.fileinfoid = childdata["fileinfo_id"].ToString();
                                }
                                else
                                {
                                    tempstu.isexist = false;
                                }
                            }
                            else
                            {
                                tempstu.isexist = false;
                            }
                        }
                    }
                }
                else
                {
                    InfoLog.write("checkMd5-Error：" + model.Errormsg, true);
                    tempstu.isexist = false;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("checkMd5-exce：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
            return tempstu;
        }
        /// <summary>
        /// 获取Md5
        ///主要是为了解决：如果Md5已经存在于系统中，但是该用户没有上传过该文件，则ile_baseentity比拼为空，最坏的结果就是，
        ///该用户文件上传管理那拿不到文件，那么当其他用户进行转储/分享之类的功能时就会报错。
        ///如file_baseentity有数据，则证明该用户保存过，直接调该接口查看数据库是否还留有数据，数据存在则不会新建数据
        ///
        ///或系统者数据库中存在，也保存在系统中，该用户也有file_baseentity的字段，调用该接口，还是会返回数据事件
        ///那么该接口的原理是什么，反正，只有文件存在且在中还有数据库信息即可调用转发成功,但是数据库里看不到有新建任何条目；
        ///
        ///还要考虑到如果文件在系统中不存在，而file_baseentity里的数据还有信息(不知道为什么数据库会这样)，
        ///那么该接口因该返回找不到数据的状态(前提存在file_baseentity存在且在数据库中找不到信息，在系统文件存在)，
        ///而通过这种所谓的转发则会新建数据，而且企图转发的文件在系统中是不存在的
        /// </summary>
        /// <param name="md5"></param>
        /// <returns></returns>
        private ExistInfo GetFileInfo(string md5, string filename)
        {
            ExistInfo tempstu = new ExistInfo();
            try
            {
                string url = SystemConfigInfo.s_server + @"/appfile/open/new/getFileUserInfo";
                HttpParamsModel model = new HttpParamsModel();
                model.Outtimer = 15000;
                model.Url = url;
                model.Method = "POST";
                // Sends the same split name and MD5 as CheckFileExist. A "T" reply that carries a
                // data object yields the name as "filename.fileExt" and the id, which
                // OnMouseClickFileBtn passes on to SaveEntityInterface.
                string[] temstring = filename.Split('.');
                JObject js = new JObject();
                js["Md5"] = md5;
                js["fileExt"] = temstring[1];
                js["filename"] = temstring[0];
                model.Content = js.ToString();
                string strret = WebUtil.HttpWebRequestAPI(model);
                if (model.Errormsg.Trim().Equals(""))
                {
                    //解析返回的Json
                    JObject ret = JObject.Parse(strret);
                    if (ret["result"].ToString() != "T")
                    {
                        InfoLog.write("getFileUserInfo fail：" + strret, true);
                        tempstu.isexist = false;
                    }
                    else if (ret.Property("data") != null)
                    {
                        JObject retdata = JObject.Parse(ret["data"].ToString());
                        tempstu.isexist = true;
                        tempstu.filename = retdata["filename"].ToString() + "." + retdata["fileExt"].ToString();
                        tempstu.fileinfoid = retdata["fileinfo_id"].ToString();
                    }
                    else
                    {
                        tempstu.isexist = false;
                    }
                }
                else
                {
                    InfoLog.write("getFileUserInfo-Error：" + model.Errormsg, true);
                    tempstu.isexist = false;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("getFileUserInfo-exce：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
            return tempstu;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // On load the window moves 80 units down, and the failed-upload list is bound to
            // m_listbox.
            Top += 80;
            m_listbox.ItemsSource = blDownItem;
        }
        /// <summary>
        /// Failed uploads, one item per failure with its path in strName. DSFileUp_UpdateUIEvent
        /// adds to it on the UI thread, and btnReupload_Click empties it.
        /// </summary>
        public BindingList<UCUploadItem> blDownItem = new BindingList<UCUploadItem>();
        private void btnsynRecord_Click(object sender, RoutedEventArgs e)
        {
            // Shows or hides the failed-upload popup on each click.
            popup_record.IsOpen = !popup_record.IsOpen;
        }

        private void btnReupload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The list is copied and then cleared under objlock. Failures reported by the new
                // uploads land in the emptied list, while the loop works from the copy.
                ArrayList arrayList = new ArrayList(blDownItem.ToList());
                lock (objlock)
                {
                    blDownItem.Clear();
                }
                foreach (UCUploadItem path in arrayList)
                {
                    // Each failed path is uploaded again directly, without the CheckFileExist
                    // lookup used by OnMouseClickFileBtn. A path that no longer exists makes
                    // FileStream throw, which ends the loop and is logged.
                    string paths = path.strName;
                    ChangeProgressBar1 temppChangeProgressBar1 = new ChangeProgressBar1(ChangeProgressBar1);
                    string md5 = "";
                    using (FileStream stream = new FileStream(paths, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        md5 = StaticFunctionHelper.Base64Md5(stream);
                    }
                    DSFileUp tempe = new DSFileUp();
                    tempe.StartUpSZ(temppChangeProgressBar1, SystemConfigInfo.s_prococol, SystemConfigInfo.s_server, UserInfo.s_token, paths, true, 3, md5, 5242880L, false);
                    // Same single-subscription handling as in OnMouseClickFileBtn.
                    DSFileUp.upfile.UpdateUIEvent -= DSFileUp_UpdateUIEvent;
                    DSFileUp.upfile.UpdateUIEvent += DSFileUp_UpdateUIEvent;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("PersonalFilesWindow->btnReupload_Click->异常..." + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            popup_record.IsOpen = false;
        }

        private void Label_MouseLeftButtonDown_2(object sender, MouseButtonEventArgs e)
        {
            // Opens Explorer at the current folder, hides the window through OnMouseClickCloseBtn,
            // and then activates the main window.
            System.Diagnostics.Process.Start("explorer.exe", m_filepath);
            this.OnMouseClickCloseBtn(null, null);
            ManageWindows.m_staticmanagewindows.m_mainwindow.Activate();
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Every show or hide checks s_IsOffline again. When offline, the sync-record button,
            // the upload button and lClond are collapsed, so no upload can be started from this
            // window.
            if (ObvoTor.SystemConfigInfo.s_IsOffline)
            {
                btnsynRecord.Visibility = Visibility.Collapsed;
                m_filebtn.Visibility = Visibility.Collapsed;
                lClond.Visibility = Visibility.Collapsed;
            }
            else
            {
                btnsynRecord.Visibility = Visibility.Visible;
                m_filebtn.Visibility = Visibility.Visible;
                lClond.Visibility = Visibility.Visible;
            }
        }
    }
    #endregion
    #endregion
}
