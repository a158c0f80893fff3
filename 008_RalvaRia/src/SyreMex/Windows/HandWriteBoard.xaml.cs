/*
 * Runs a multi-page handwriting window built around an InkCanvas. Toolbar buttons switch between
 * select, pen and point-erase modes and highlight the chosen button. The pen and eraser pop-up
 * panels send colour, opacity, width and clear-all changes back through events wired in the Loaded
 * handler. Pages live in memory as a list of stroke collections, one per 1-based page number. The
 * canvas is copied into that list before every page change and restored from it afterwards. The
 * window opens and hides through storyboards, and a screenshot button writes a screen bitmap into
 * a per-user, per-class folder.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Linq;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// HandWriteBoard.xaml 的交互逻辑
    /// </summary>
    public partial class HandWriteBoard : Window
    {
        /// <summary>
        /// Pen state shared by the toolbar and panel handlers: the current mode (NORMAL, BALLPEN,
        /// ERASER), the colour, the alpha and the width. The canvas DefaultDrawingAttributes colour
        /// is rebuilt from the stored alpha and colour whenever either of them changes.
        /// </summary>
        private PenInfoData     m_peninfo;  
        //保存手写板文件的路径
        private string m_SaveHandWritingPath;
        //用于保存手写板的数据
        private List<StrokeCollection>  m_strokes;
        /// <summary>
        /// Total pages created so far. It starts at 1, grows by one on each AddPage click up to the
        /// 99-page limit, and ClearAllStrokes sets it back to 1.
        /// </summary>
        private int     m_PageCount;            //  页数
        /// <summary>
        /// 1-based number of the page on the canvas. Once that page has been saved, its strokes sit
        /// in m_strokes[m_PageCurrent - 1].
        /// </summary>
        private int     m_PageCurrent;          //  当前页

        private Dictionary<int, Stroke>     m_currentCanvasStrokes;
        private IncrementalStrokeHitTester  m_strokeHitTester;
        private Stroke                      m_addingStroke;
        #region 构造
        /// <summary>
        /// Pen and page state are set before InitializeComponent, so they are ready before any
        /// XAML-wired handler such as Loaded runs. The window starts on page 1 of 1 with nothing
        /// saved in m_strokes.
        /// </summary>
        public HandWriteBoard()
        {
            m_peninfo = new PenInfoData();
            // The .ink helpers build file paths as this string followed directly by the page
            // number and ".ink". Any folder separator must therefore already be at the end of it.
            m_SaveHandWritingPath = SysInfoData.m_staticsysinfodata.m_syshandwritepath;
            m_strokes = new List<StrokeCollection>();
            m_PageCount = 1;
            m_PageCurrent = 1;
            
            InitializeComponent();

            string _windowIconUrl = StaticFunctionHelper.s_Teaching_ICon;
            // A bad URI or image load failure is swallowed, so the window still opens, just
            // without the custom icon.
            try
            {
                Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri(_windowIconUrl));
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region 按钮事件
        
        /// <summary>
        /// Select mode closes both pop-up panels, highlights only the choose button and lets the
        /// user pick and move strokes. The state is set to NORMAL so that the next pen click
        /// re-enters ink mode instead of toggling the pen panel.
        /// </summary>
        private void OnMouseClick_Choosebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                HideAllChildrenUIs();
                OnMouseClickAnyBtn(1, 0, 0, 0);

                m_inkcanvas.EditingMode = InkCanvasEditingMode.Select;
                m_peninfo.m_statestyle = PenInfoData.StateTypeEnum.NORMAL;
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClick_Choosebtn:" + ex.Message, true);
            }
        }

        /// <summary>
        /// The first click coming from another tool switches to ink mode and reapplies the stored
        /// colour and alpha. A click while already in BALLPEN mode instead toggles the pen settings
        /// panel, fading it in when it opens.
        /// </summary>
        private void OnMouseClick_Penbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // The pen button is highlighted on every click, including clicks that only toggle
                // the panel.
                OnMouseClickAnyBtn(0, 1, 0, 0);
                if (m_peninfo.m_statestyle != PenInfoData.StateTypeEnum.BALLPEN)
                {
                    HideAllChildrenUIs();

                    m_peninfo.m_statestyle = PenInfoData.StateTypeEnum.BALLPEN;
                    m_inkcanvas.EditingMode = InkCanvasEditingMode.Ink;
                    // The colour is built from the stored alpha plus the stored RGB, so an opacity
                    // chosen in the panel survives a switch to another tool and back.
                    m_inkcanvas.DefaultDrawingAttributes.Color = Color.FromArgb((byte)m_peninfo.m_alpha, (byte)m_peninfo.m_color.R, (byte)m_peninfo.m_color.G, (byte)m_peninfo.m_color.B);
                }
                else
                {
                    if (m_penchildrenUI.Visibility == Visibility.Visible)
                    {
                        m_penchildrenUI.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        m_penchildrenUI.Visibility = Visibility.Visible;
                        // Opacity goes from 0 to 1 over 0.25 seconds each time the panel opens,
                        // and holds at 1 once the animation ends.
                        System.Windows.Media.Animation.DoubleAnimation OpenDoubleAnimation = new System.Windows.Media.Animation.DoubleAnimation(0.0, 1, new Duration(TimeSpan.FromSeconds(0.25)));
                        m_penchildrenUI.BeginAnimation(UIElement.OpacityProperty, OpenDoubleAnimation);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClick_Penbtn:" + ex.Message, true);
            }
        }
        #endregion

        #region 其他函数
        /// <summary>
        /// Each flag sets one toolbar button's background: 0 gives a fully transparent brush (alpha
        /// 0) and 1 gives an opaque blue highlight. Any other value leaves that button as it is.
        /// For example, (0, 1, 0, 0) highlights only the pen button.
        /// </summary>
        private void OnMouseClickAnyBtn(int choose, int pen, int eraser, int removeall)
        {
            try
            {
                if (choose == 0)
                {
                    m_choosebtn.Background = new SolidColorBrush(Color.FromArgb(0, 92, 186, 251));
                }
                else if (choose == 1)
                {
                    m_choosebtn.Background = new SolidColorBrush(Color.FromArgb(255, 0, 120, 223));
                }

                if (pen == 0)
                {
                    m_penbtn.Background = new SolidColorBrush(Color.FromArgb(0, 92, 186, 251));
                }
                else if (pen == 1)
                {
                    m_penbtn.Background = new SolidColorBrush(Color.FromArgb(255, 0, 120, 223));
                }

                if (eraser == 0)
                {
                    m_rubberbtn.Background = new SolidColorBrush(Color.FromArgb(0, 92, 186, 251));
                }
                else if (eraser == 1)
                {
                    m_rubberbtn.Background = new SolidColorBrush(Color.FromArgb(255, 0, 120, 223));
                }

                if (removeall == 0)
                {
                    m_removeallbtn.Background = new SolidColorBrush(Color.FromArgb(0, 92, 186, 251));
                }
                else if (removeall == 1)
                {
                    m_removeallbtn.Background = new SolidColorBrush(Color.FromArgb(255, 0, 120, 223));
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClickAnyBtn:" + ex.Message, true);
            }
        }
        /// <summary>
        /// Switches to point erasing, which cuts through strokes instead of deleting whole strokes.
        /// Clicking again while already in ERASER mode only re-highlights the button and leaves the
        /// panels and eraser shape untouched.
        /// </summary>
        private void OnMouseClick_Rubberbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                OnMouseClickAnyBtn(0, 0, 1, 0);

                if (m_peninfo.m_statestyle != PenInfoData.StateTypeEnum.ERASER)
                {
                    HideAllChildrenUIs();

                    m_peninfo.m_statestyle = PenInfoData.StateTypeEnum.ERASER;
                    // Arguments are width 60, height 100 and a rotation of 0 degrees, giving an
                    // upright eraser rectangle taller than it is wide.
                    m_inkcanvas.EraserShape = new RectangleStylusShape(60, 100, 0);
                    m_inkcanvas.EditingMode = InkCanvasEditingMode.EraseByPoint;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClick_Rubberbtn:" + ex.Message, true);
            }
        }

        /// <summary>
        /// Only toggles the eraser panel, fading it in when shown; the editing mode and button
        /// highlights stay as they were. The actual clearing happens when that panel raises
        /// ClearAllEvent, which is bound to EraserchildrenUIClearAll.
        /// </summary>
        private void OnMouseClick_Removeallbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_eraserchildrenUI.Visibility == Visibility.Visible)
                {
                    m_eraserchildrenUI.Visibility = Visibility.Hidden;
                }
                else
                {
                    m_eraserchildrenUI.Visibility = Visibility.Visible;
                    System.Windows.Media.Animation.DoubleAnimation OpenDoubleAnimation = new System.Windows.Media.Animation.DoubleAnimation(0.0, 1, new Duration(TimeSpan.FromSeconds(0.25)));
                    m_eraserchildrenUI.BeginAnimation(UIElement.OpacityProperty, OpenDoubleAnimation);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClick_Removeallbtn:" + ex.Message, true);
            }
        }

        private void OnMouseClick_savepicbtn(object sender, RoutedEventArgs e)
        {
            SaveScreenCut();
        }

        /// <summary>
        /// 截屏保存
        /// </summary>
        private void SaveScreenCut()
        {
            // The target folder is built as the system file path, then the user name, "/", the
            // class name and "/手写板截屏", and it is created along with any missing parents. The
            // screen bitmap is written there, and success or failure is reported in a modal alert.
            // Errors before the save, such as in building the path, are only logged, with no
            // alert.
            try
            {
                //文件路径
                string userName = UserInfo.s_person_name;
                string className = SysInfoData.m_staticsysinfodata.m_currentclassname;
                string dir_name_handwrite_controll = "手写板截屏";
                string folder = SysInfoData.m_staticsysinfodata.m_sysfilepath + userName + "/" + className + "/" + dir_name_handwrite_controll;
                //如果不存在就创建file文件夹
                if (!System.IO.Directory.Exists(folder))
                {
                    System.IO.Directory.CreateDirectory(folder);
                }

                //获取当前时间作为文件名字
                string time = System.DateTime.Now.ToString("yyyy-MM-dd");
                string timenow = "";
                // Splitting the "HH:mm:ss" text on ':' and joining the parts drops the colons,
                // which Windows file names cannot hold. For example, 14:05:09 becomes 140509 and
                // is appended after the yyyy-MM-dd part and an underscore.
                foreach (string a in System.DateTime.Now.ToString("HH:mm:ss").Split(new char[] { ':' }))
                {
                    timenow = timenow + a;//取消掉时间中的:  不然会报错
                }
                string fileName = "截屏" + time + "_" + timenow + ".jpg";//存储文件名
                try
                {
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        // A new Bitmap is built from the returned image, saved under the folder
                        // with that copy's RawFormat, and disposed straight after saving.
                        System.Drawing.Bitmap bitmap1
                       = new System.Drawing.Bitmap(SyreMex.Tool.CommonTools.ManageWindows.GetCurrentScreenBitmap());
                        //保存截图
                        bitmap1.Save(folder + "/" + fileName, bitmap1.RawFormat);
                        bitmap1.Dispose();//用完就释放资源
                    }

                    //显示保存成功
                    DsAlertWindow d = new DsAlertWindow("提示", "保存成功", "false");
                    // ShowDialog blocks until the user closes the alert.
                    d.ShowDialog();
                }
                catch (Exception ex)
                {
                    InfoLog.write("HandWriteBoard.SaveScreenCut.Exception0:" + ex.Message, true);

                    DsAlertWindow d = new DsAlertWindow("提示", "保存失败", "false");
                    d.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                InfoLog.write("HandWriteBoard.SaveScreenCut.Exception0:" + ex.Message, true);
            }
        }

        /// <summary>
        /// Runs the close storyboard. While the window is visible, Storyboard_Completed is detached
        /// and reattached so that repeated clicks never stack a second handler. ClearAllStrokes
        /// also calls this with null arguments, which are not read.
        /// </summary>
        private void OnMouseClick_Closebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // FindResource throws when the key is not found, and the catch below logs that.
                Storyboard storyboard1 = (Storyboard)this.FindResource("storyboardclosewindow");//storyboard for closing window.  
                if (this.Visibility == System.Windows.Visibility.Visible)//If the window is closing   
                {
                    //when the closing animation is completed, the window will be hidden.  
                    storyboard1.Completed -= Storyboard_Completed;
                    storyboard1.Completed += Storyboard_Completed;
                }
                storyboard1.Begin(this);//begin the closing animation 
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClick_Closebtn error:" + ex.Message, true);
            }
        }

        /// <summary>
        /// Runs once the close animation finishes. The window is hidden rather than closed, so the
        /// instance and its pages in m_strokes remain for the next ShowWindowWithAnimotion. The
        /// main window is shown again only when a reference to it exists and the current class id
        /// is not "-99".
        /// </summary>
        private void Storyboard_Completed(object sender, EventArgs e)
        {
            try
            {
                //When the closing animation is completed, the window will be hidden.
                if (this.Visibility == System.Windows.Visibility.Visible)//If the window is closing   
                {
                    Hide();
                    if (SysInfoData.m_staticsysinfodata.m_currentclassid != "-99")
                    {
                        if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                        {
                            ManageWindows.m_staticmanagewindows.m_mainwindow.Show();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClick_Closebtn error:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        
        /// <summary>
        ///前一页 
        /// </summary>
        private void OnClick_LeftBtn(object sender, RoutedEventArgs e)
        {

            // Goes back one page: the canvas is saved into the current slot, the page number
            // drops, the earlier page is loaded, and the next-page button replaces the add-page
            // button because the user is no longer on the last page. On page 1 pre is 0 and
            // nothing changes.
            try
            {
                int pre = m_PageCurrent - 1;
                if (pre > 0)
                {
                    SavaCurrentHandWritingToList(m_PageCurrent);
                    m_PageCurrent--;
                    UpdateCurrentPageNumber(m_PageCurrent, m_PageCount);
                    OpenCurrentHandWritingFromList(m_PageCurrent);
                    ControlVisible(false);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("点击前一页手写失败" + ex.Message, true);
            }
        }

        /// <summary>
        /// left控件的可用性
        /// </summary>
        /// <param name="used"></param>
        private void LeftBtnConditon(bool used)
        {
            // Enables or greys out the previous-page button. Its arrow path is filled white when
            // usable and grey (177, 181, 181) when not.
            try
            {
                if (used)
                {
                    Path_PageLeft.Fill = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                    m_leftbtn.IsEnabled = true;
                }
                else
                {
                    Path_PageLeft.Fill = new SolidColorBrush(Color.FromArgb(255, 177, 181, 181));
                    m_leftbtn.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("点击前一页手写失败" + ex.Message, true);
            }
        }


        /// <summary>
        /// right控件的可用性
        /// </summary>
        /// <param name="used"></param>
        private void RightBtnConditon(bool used)
        {
            // Same scheme for the add-page button only; the separate next-page button is left as
            // it is.
            try
            {
                if (used)
                {
                    Path_AddPage.Fill = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                    m_addpagebtn.IsEnabled = true;
                }
                else
                {
                    Path_AddPage.Fill = new SolidColorBrush(Color.FromArgb(255, 177, 181, 181));
                    m_addpagebtn.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("点击前一页手写失败" + ex.Message, true);
            }
        }
        /// <summary>
        /// 增加页面
        /// </summary>
        private void OnClick_AddPage(object sender, RoutedEventArgs e)
        {
            // Appends a blank page at the end. The canvas is saved into its slot and cleared, then
            // count and current both become the old count plus one, so 3/3 turns into 4/4. On page
            // 99 an alert is shown and nothing else happens.
            try
            {
                if (m_PageCurrent == 99)
                {
                    DsAlertWindow d = new DsAlertWindow("提示", "最多支持99页", "false");
                    d.ShowDialog();
                    return;
                }
                SavaCurrentHandWritingToList(m_PageCurrent);
                m_inkcanvas.Strokes.Clear();
                // Pre-increment means the new, larger count is also the new current page.
                m_PageCurrent = ++m_PageCount;
                UpdateCurrentPageNumber(m_PageCurrent, m_PageCount);
            }
            catch (Exception ex)
            {
                InfoLog.write("点击增加一页手写失败" + ex.Message, true);
            }
        }
        /// <summary>
        ///  后一页
        /// </summary>
        private void OnClick_RightBtn(object sender, RoutedEventArgs e)
        {
            // Moves forward one page when a later one exists: the canvas is saved, the page number
            // rises, and the next page is loaded. Arriving on the last page, for example going
            // from 2/3 to 3/3, brings the add-page button back in place of the next-page button.
            try
            {
                if (m_PageCurrent + 1 <= m_PageCount)
                {
                    SavaCurrentHandWritingToList(m_PageCurrent);
                    m_PageCurrent++;
                    UpdateCurrentPageNumber(m_PageCurrent, m_PageCount);
                    OpenCurrentHandWritingFromList(m_PageCurrent);
                    if (m_PageCurrent == m_PageCount)
                        ControlVisible(true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("点击后一页手写失败" + ex.Message, true);
            }
        }
        #endregion

        #region   这部分函数好用，但可能没用上了，
        /// <summary>
        /// 保存当前笔迹到文件
        /// </summary>
        /// <param name="index"></param>
        private void SavaCurrentHandWritingToFile(int index)
        {
            // Writes the canvas strokes in ink serialized format to the path prefix plus index
            // plus ".ink". FileMode.Create overwrites any earlier file for that index, and errors
            // appear in a message box titled with the window title.
            string fs = m_SaveHandWritingPath + index.ToString() + ".ink";
            // 如果目录不存在则创建。
            if (!System.IO.Directory.Exists(m_SaveHandWritingPath))
                System.IO.Directory.CreateDirectory(m_SaveHandWritingPath);
            try
            {
                // 创建文件流并保存
                using (System.IO.FileStream fStream = new System.IO.FileStream(fs, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
                    m_inkcanvas.Strokes.Save(fStream);
                    fStream.Close();
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, Title);
            }
        }

        /// <summary>
        /// 通过文件方式打开当前手写
        /// </summary>
        /// <param name="index"></param>
        private void OpenCurrentHandWritingFromFile(int index)
        {
            // Loads strokes written by SavaCurrentHandWritingToFile for the same index, replacing
            // the canvas collection with a new one read from the stream.
            string fs = m_SaveHandWritingPath + index.ToString() + ".ink";
            if (!System.IO.File.Exists(fs))
            {
                System.Windows.MessageBox.Show("没有写手写");
            }

            try
            {
                // 创建文件流并读取
                m_inkcanvas.Strokes.Clear();
                using (System.IO.FileStream fStream = new System.IO.FileStream(fs, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    m_inkcanvas.Strokes = new StrokeCollection(fStream);
                    fStream.Close();
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, Title);
            }
        }
        #endregion
        /// <summary>
        ///  打开之前保存的手写
        /// </summary>
        /// <param name="PageIndex"> 第几页</param>
        private void OpenCurrentHandWritingFromList(int PageIndex)
        {
            // Replaces the canvas strokes with a fresh collection built from the saved page, where
            // PageIndex 1 maps to m_strokes[0]. Edits made afterwards therefore leave the saved
            // copy alone until the next save. If fewer pages are stored than PageIndex, a notice
            // is shown and the canvas keeps its strokes.
            try
            {
                if (m_strokes.Count >= PageIndex)
                {
                    m_inkcanvas.Strokes.Clear();
                    m_inkcanvas.Strokes = new StrokeCollection(m_strokes[PageIndex - 1]);
                }
                else
                {
                    System.Windows.MessageBox.Show("没有写手写");
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, Title);
                InfoLog.write("OpenCurrentHandWritingFromList Error" + ex.Message, true);
            }
        }

        /// <summary>
        ///  保存当前的笔迹
        /// </summary>
        /// <param name="PageIndex">第几页</param>
        private void SavaCurrentHandWritingToList(int PageIndex)
        {
            // Stores a copy of the canvas strokes for a 1-based page. When the list is shorter
            // than PageIndex the copy is appended; otherwise it overwrites slot PageIndex - 1.
            // Trace from 1/1 with nothing saved: AddPage saves page 1 by appending (Count 0 to 1).
            // Going back from the new page 2 appends it (Count 1 to 2). Later saves of either page
            // overwrite their slot.
            try
            {
                if (m_strokes.Count < PageIndex)
                {
                    m_strokes.Add(new StrokeCollection(m_inkcanvas.Strokes));
                }
                else
                {
                    m_strokes[PageIndex - 1] = new StrokeCollection(m_inkcanvas.Strokes);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SavaCurrentHandWritingToList Error" + ex.Message, true);
            }
        }
        //真正关掉UI的地方，所有的UI合集都关闭
        private void HideAllChildrenUIs()
        {
            // Closes both pop-up panels; this runs when switching to a new tool and whenever the
            // canvas is pressed.
            m_eraserchildrenUI.Visibility = Visibility.Hidden;
            m_penchildrenUI.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 进入UI的时候，所有子逻辑的UI全部关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseDown_inkcanvas(object sender, MouseButtonEventArgs e)
        {
            // Pressing the canvas shuts any open pen or eraser panel before writing starts.
            try
            {
                HideAllChildrenUIs();
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseDown_inkcanvas:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 清空板子内容，子逻辑
        /// </summary>
        public void EraserchildrenUIClearAll()
        {
            // Clears only the strokes on the canvas. This page's saved copy in m_strokes stays as
            // it was until the next page change saves the now-empty canvas over it.
            try
            {
                m_inkcanvas.Strokes.Clear();
            }
            catch (Exception ex)
            {
                InfoLog.write("HandWriteBoard.EraserchildrenUIClearAll.Exception:" + ex.Message, true);
            }
        }

        //删除所有笔迹记录 
        public void ClearAllStrokes()
        {
            // Resets to one blank page: count and current go back to 1, the label reads "1/1", the
            // add-page button is shown, and both the canvas and every saved page are emptied. The
            // window then plays its close animation.
            try
            {
                //我们默认初始化就是1页白纸
                m_PageCount = 1;
                m_PageCurrent = 1;
                UpdateCurrentPageNumber(m_PageCurrent, m_PageCount);
                ControlVisible(true);
                m_inkcanvas.Strokes.Clear();
                m_strokes.Clear();
                //关闭自身
                OnMouseClick_Closebtn(null, null);
            }
            catch (Exception ex)
            {
                InfoLog.write("ClearAllStrokes Error" + ex.Message, true);
            }
        }
        #region  控制页面
        /// <summary>
        /// 增加最后一页的页面
        /// </summary>
        /// <param name="isvisible"></param>
        private void ControlVisible(bool isvisible)
        {
            // The add-page and next-page buttons take turns in the same place. true shows the add
            // button, used on the last page; false shows the next button. Collapsed takes the
            // other button out of layout entirely.
            try
            {
                if (isvisible)
                {
                    m_addpagebtn.Visibility = Visibility.Visible;
                    m_rightbtn.Visibility = Visibility.Collapsed;
                }
                else
                {
                    m_rightbtn.Visibility = Visibility.Visible;
                    m_addpagebtn.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("ControlVisible失败" + ex.Message, true);
            }
        }

        /// <summary>
        /// 更新当页可用性按钮
        /// </summary>
        /// <param name="current"></param>
        /// <param name="count"></param>
        private void UpdateCurrentPageNumber(int current, int count)
        {
            // The label shows "current/count", so (3, 5) gives "3/5". Page 1 disables the previous
            // button, page 99 disables the add-page button, and every other page enables both.
            try
            {
                //第一页，左边按钮不可用
                //最后一页的时候，右边的需要增加一页
                m_pagelabel.Content = current + "/" + count;
                if (current == 1)
                {
                    LeftBtnConditon(false);
                }
                else
                {
                    LeftBtnConditon(true);
                }
                if (current == 99)
                {
                    RightBtnConditon(false);
                }
                else
                {
                    RightBtnConditon(true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("UpdateCurrentPageNumber失败" + ex.Message, true);
            }
        }

        /// <summary>
        /// window打开的动画
        /// </summary>
        public void ShowWindowWithAnimotion()
        {
            try
            {
                // The window is shown first, then the opening storyboard runs on it. The
                // completion handler is detached before being attached, so repeated openings keep
                // just one handler. That handler gives the canvas keyboard focus when the
                // animation ends.
                Show();
                Storyboard storyboardOpenWindow = (Storyboard)this.FindResource("storyboardcloseopenwindow");//storyboard to open window
                storyboardOpenWindow.Completed -= StartOverStoryboard_Completed;
                storyboardOpenWindow.Completed += StartOverStoryboard_Completed;
                storyboardOpenWindow.Begin(this);
            }
            catch (Exception ex)
            {
                InfoLog.write("ShowWindowWithAnimotion Error" + ex.Message, true);
            }
        }

        /// <summary>
        /// 打开动画完成之后，调用get focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void StartOverStoryboard_Completed(object sender, EventArgs e)
        {
            try
            {
                //After the starting animation Completed, focus
                this.m_inkcanvas.Focus();
            }
            catch (Exception ex)
            {
                InfoLog.write("StartOverStoryboard_Completed Error" + ex.Message, true);
            }
        }
        #endregion
    
        //window加载的时调用的
        private void OnWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // With pressure ignored, every stroke keeps the configured width however hard the
                // stylus presses.
                m_inkcanvas.DefaultDrawingAttributes.IgnorePressure = true;// 忽略压感  
                m_inkcanvas.DefaultDrawingAttributes.StylusTip = StylusTip.Ellipse;
                m_inkcanvas.DefaultDrawingAttributes.Width = 2.0f;
                m_inkcanvas.DefaultDrawingAttributes.Height = 2.0f;

                //  可以调整图形画笔的方向
                m_inkcanvas.DefaultDrawingAttributes.StylusTipTransform = new Matrix(3, 0.08, 2, 4, 0, 0);
                // Pen mode is the starting tool, so the pen button is highlighted and the state
                // set to BALLPEN to match the Ink editing mode.
                OnMouseClickAnyBtn(0, 1, 0, 0);

                m_inkcanvas.EditingMode = InkCanvasEditingMode.Ink;
                m_peninfo.m_statestyle = PenInfoData.StateTypeEnum.BALLPEN;
                //在滑动条上， ，，滑动到某一个初始化值，然后背景色就是白色
                {
                    // m_color is a System.Drawing.Color while the canvas needs a
                    // System.Windows.Media.Color. That is why every handler rebuilds the canvas
                    // colour byte by byte from the stored alpha and R, G and B.
                    m_peninfo.m_color = System.Drawing.Color.White;
                    m_inkcanvas.DefaultDrawingAttributes.Color = Color.FromArgb((byte)m_peninfo.m_alpha, (byte)255, (byte)255, (byte)255);
                    m_penchildrenUI.InitColor = 10;
                 }

                // All three touch handlers have empty bodies, so these subscriptions change
                // nothing about how the canvas takes ink.
                m_inkcanvas.TouchDown += OnTouchDown;
                m_inkcanvas.TouchUp += OnTouchUp;
                m_inkcanvas.TouchMove += OnTouchMove;

                m_currentCanvasStrokes = new Dictionary<int, Stroke>();

                //绑定四个事件
                m_penchildrenUI.ChangePenWidthEvent+=new PenChildern.ChangePenWidthDelegate(PenchildrenUIChangePenWidth);
                m_penchildrenUI.ChangePenAlphEvent+=new PenChildern.ChangePenAlphDelegate(PenchildrenUIChangePenAlph);
                m_penchildrenUI.ChangePenColEvent+=new PenChildern.ChangePenColhDelegate(PenchildrenUIChangePenCol);
                m_eraserchildrenUI.ClearAllEvent+=new EraserChildren.ClearAllDelegate(EraserchildrenUIClearAll);

                //我们默认初始化就是1页白纸
                UpdateCurrentPageNumber(1, 1);
            }
            catch (Exception ex)
            {
                InfoLog.write("OnWindow_Loaded:" + ex.Message, true);
            }
        }
        // 处理触屏的笔下下事件
        private void OnTouchDown(object sender, TouchEventArgs touchEventArgs)
        {
        }

        // 处理触屏的笔抬起事件
        private void OnTouchUp(object sender, TouchEventArgs touchEventArgs)
        {

        }

        private bool IsNearbyPoint(Stroke stroke, Point point)
        {
            // Returns true when any stylus point of the stroke lies within 1 unit of the given
            // point on both axes, which is a 2×2 box centred on it. For example, a stylus point at
            // (10.5, 20) matches (11, 19.2), since the gaps are 0.5 and 0.8.
            return stroke.StylusPoints.Any(p => (Math.Abs(p.X - point.X) <= 1 && Math.Abs(p.Y - point.Y) <= 1));
        }

        // 处理触屏的移动事件
        private void OnTouchMove(object sender, TouchEventArgs touchEventArgs)
        {
        }

        #region 控件事件
        /// <summary>
        /// 设置笔的颜色
        /// </summary>
        /// <param name="col"></param>
        private void PenchildrenUIChangePenCol(System.Drawing.Color col)
        {
            try
            {
                // Only the RGB part is taken from the chosen colour; its own alpha channel is
                // ignored and the stored alpha is kept.
                m_peninfo.m_color = col;
                m_inkcanvas.DefaultDrawingAttributes.Color = Color.FromArgb((byte)m_peninfo.m_alpha, (byte)col.R, (byte)col.G, (byte)col.B);
            }
            catch (Exception ex)
            {
                InfoLog.write("PenchildrenUIChangePenCol Error" + ex.Message, true);
            }
        }

        /// <summary>
        /// 设置笔的透明度
        /// </summary>
        /// <param name="alp"></param>
        private void PenchildrenUIChangePenAlph(double alp)
        {
            try
            {
                // The panel value is inverted into alpha: 0 gives 255 (opaque) and 55 gives 200,
                // so a larger value makes the ink more transparent. The stored RGB is reused
                // unchanged.
                m_peninfo.m_alpha = (int)(255 - alp);
                m_inkcanvas.DefaultDrawingAttributes.Color = Color.FromArgb((byte)m_peninfo.m_alpha, (byte)m_peninfo.m_color.R, (byte)m_peninfo.m_color.G, (byte)m_peninfo.m_color.B);
            }
            catch (Exception ex)
            {
                InfoLog.write("PenchildrenUIChangePenAlph Error" + ex.Message, true);
            }
        }
        /// <summary>
        /// 设置笔直径的大小
        /// </summary>
        /// <param name="width"></param>
        private void PenchildrenUIChangePenWidth(double width)
        {
            try
            {
                // m_peninfo keeps a truncated integer (3.7 is stored as 3) while the canvas
                // receives the exact value. Equal width and height keep the tip round before the
                // tip transform is applied.
                m_peninfo.m_penwidth = (int)width;
                m_inkcanvas.DefaultDrawingAttributes.Width = width;
                m_inkcanvas.DefaultDrawingAttributes.Height = width;
            }
            catch (Exception ex)
            {
                InfoLog.write("PenchildrenUIChangePenWidth Error" + ex.Message, true);
            }
        }
        #endregion

        private void OnEraserStrokeHit(object o, StrokeHitEventArgs argsHitTester)
        {
            // Handles a stroke hit by point erasing. GetPointEraseResults yields the pieces of the
            // hit stroke that lie outside the eraser. The original stroke is removed and those
            // pieces are added in its place, so only the erased part disappears.
            StrokeCollection results = argsHitTester.GetPointEraseResults();
            m_inkcanvas.Strokes.Remove(argsHitTester.HitStroke);

            m_inkcanvas.Strokes.Add(results);

        }

    }
}
