/*
 * Runs the main window's custom title bar and menus. A press on the title area sets Dragging, so
 * Window_MouseMove drags the window until the button is released. A double-click switches between
 * a normal size and a maximized size that fills the work area. The private `state` field records
 * which of the two is current. Each switch swaps the max/restore icons, sets WindowState while
 * StateChanged is detached, and moves the native window set_handle in pixels through s_scale.
 * Other handlers toggle the side-panel widths, size the DSButtonItem tabs, send Control chords to
 * the active PPT control, open overlay windows and read slide notes.
 */
using RalvaRia.CalteLor;
using RalvaRia.PelleMex.DSPLMain;
using RalvaRia.PelleMex.DSPLPPT;
using RalvaRia.PelleMex.DSPLWindow;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.WindowsAPI;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace RalvaRia
{
    /// <summary>
    /// PelleMexWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PelleMexWindow : Window
    {
        #region 函数
        #region 窗口动画开关
        /// <summary>
        /// Handles a press on the title area. A double-click toggles between maximized and normal;
        /// a single press only arms dragging. The switch is driven by the `state` field, not by
        /// WindowState, so it works whatever WindowState currently reports.
        /// </summary>
        private void _menu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only the second click of a double-click switches the size. The first click of
                // the pair has already passed through the single-press branch below and set
                // Dragging to true.
                if (e.ClickCount == 2)
                {
                    if (state == WindowState.Normal)
                    {
                        state = WindowState.Maximized;
                        // Saves the current normal bounds before they are overwritten, because the
                        // restore branch and the drag-out path in Window_MouseMove both rebuild
                        // the window from rcnormal.
                        rcnormal = new Rect(Left, Top, Width, Height);
                        Left = s_workarealef;
                        Top = s_workareatop;
                        Width = s_workareaw;
                        Height = s_workareah;
                        m_maxpath.Visibility = Visibility.Collapsed;
                        m_restorepath.Visibility = Visibility.Visible;
                        // Caps the height at the work-area height, so the maximized window cannot
                        // grow past the bounds set just above.
                        MaxHeight = s_workareah;
                        // Window_StateChanged is detached while WindowState is assigned, so that
                        // handler does not react to a change made here. It is attached again
                        // straight after.
                        this.StateChanged -= Window_StateChanged;
                        this.WindowState = WindowState.Maximized;
                        this.StateChanged += Window_StateChanged;
                        // Clears the flag set by the first click of this double-click, so a mouse
                        // move that follows does not start DragMove on the maximized window.
                        Dragging = false;
                        // MoveWindow takes physical pixels, so each device-independent value is
                        // multiplied by s_scale and truncated. At scale 1.5 the x of 1035 becomes
                        // 1552.
                        MoveWindow(set_handle, (int)((1035) * (StaticVariableEnum.s_scale)), (int)((210) * (StaticVariableEnum.s_scale)), (int)((80) * (StaticVariableEnum.s_scale)), (int)((40) * (StaticVariableEnum.s_scale)), true);
                        // set_handle is brought forward only when it is already visible; a hidden
                        // one stays hidden.
                        if (Win32APIS.IsWindowVisible(set_handle))
                        {
                            ShowWindow(set_handle, 1);
                            BringWindowToTop(set_handle);
                        }
                        UpdateLayout();
                    }
                    else if (state == WindowState.Maximized)
                    {
                        state = WindowState.Normal;
                        // Restoring also resets app_cls9 to the normal-state image. The maximize
                        // branch does not change this image.
                        app_cls9.Source = new BitmapImage(new Uri("/WPFStudioPlatform;component/Resources/Main/Main/Window_2.png", UriKind.Relative));

                        Left = rcnormal.Left;
                        Top = rcnormal.Top;
                        Width = rcnormal.Width;
                        Height = rcnormal.Height;
                        m_maxpath.Visibility = Visibility.Visible;
                        m_restorepath.Visibility = Visibility.Collapsed;
                        this.StateChanged -= Window_StateChanged;
                        this.WindowState = WindowState.Normal;
                        this.StateChanged += Window_StateChanged;
                        
                    }
                    UpdateLayout();
                    // Runs after either branch, so set_handle ends up 110 units in from the right
                    // edge of set_win.M_Frame. Example: a frame width of 1200 at scale 1.25 gives
                    // x = 1500 − 137.5 = 1362 after truncation, y = 262, width = 100 and height =
                    // 50.
                    MoveWindow(set_handle, (int)((set_win.M_Frame.ActualWidth * StaticVariableEnum.s_scale) - (110) * (StaticVariableEnum.s_scale)), (int)((210) * (StaticVariableEnum.s_scale)), (int)((80) * (StaticVariableEnum.s_scale)), (int)((40) * (StaticVariableEnum.s_scale)), true);
                    if (Win32APIS.IsWindowVisible(set_handle))
                    {
                        ShowWindow(set_handle, 1);
                        BringWindowToTop(set_handle);
                    }
                    UpdateLayout();
                }
                else
                {
                    // A single press only arms dragging. Window_MouseMove does the actual move,
                    // and _menu_MouseLeftButtonUp disarms it.
                    Dragging = true;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(DAZZLE_LAN["DSPrepare_2086"] + ex.Message, true);
            }
        }
        private void _menu_MouseMove(object sender, MouseEventArgs e)
        {
        }
        private void _menu_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Dragging = false;
        }
        #endregion
        #region 图标切换动画
        /// <summary>
        /// Flips c_bState and points c_daListAnimation between 0 and −300. When c_bState is true
        /// the range runs 0 → −300 and the flag becomes false; when it is false the range runs back
        /// −300 → 0.
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (c_bState)
            {
                c_bState = false;
                c_daListAnimation.From = 0;
                c_daListAnimation.To = -300;
            }
            else
            {
                c_bState = true;
                c_daListAnimation.From = -300;
                c_daListAnimation.To = 0;
            }
            UpdateLayout();
        }
        #endregion
        /// <summary>
        /// Fits the DSButtonItem tabs into _grid_item. Each tab is 200 wide unless 200 per tab plus
        /// 33 would overflow; then the width minus 35 is shared evenly. Example: 6 children in a
        /// 900-wide grid gives 200·5 + 33 = 1033 &gt; 900, so each tab becomes (900 − 35) / 5 =
        /// 173. Children that are not DSButtonItem keep their width.
        /// </summary>
        public void SetTabControlItem()
        {
            try
            {
                // The divisor is the child count minus one, so the width is shared among all
                // children but one.
                double width = (_grid_item.ActualWidth - 35) / (_spanel.Children.Count - 1);
                if ((200 * (_spanel.Children.Count - 1) + 33) > _grid_item.ActualWidth)
                {
                    foreach (UserControl item in _spanel.Children)
                    {
                        if (item is DSButtonItem)
                        {
                            item.Width = width;
                        }
                    }
                }
                else
                {
                    foreach (UserControl item in _spanel.Children)
                    {
                        if (item is DSButtonItem)
                        {
                            item.Width = 200;
                        }
                    }
                }
                _grid_item.UpdateLayout();
                _spanel.UpdateLayout();
                UpdateLayout();
            }
            catch (Exception ex)
            {
                InfoLog.write(DAZZLE_LAN["DSPrepare_2120"] + ex.Message, true);
            }

        }
        /// <summary>
        /// Applies the same sizing rule as SetTabControlItem whenever _spanel changes size, using
        /// the grid's current ActualWidth.
        /// </summary>
        private void _spanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                double width = (_grid_item.ActualWidth - 35) / (_spanel.Children.Count - 1);
                if ((200 * (_spanel.Children.Count - 1) + 33) > _grid_item.ActualWidth)
                {
                    foreach (UserControl item in _spanel.Children)
                    {
                        if (item is DSButtonItem)
                        {
                            item.Width = width;
                        }
                    }
                }
                else
                {
                    foreach (UserControl item in _spanel.Children)
                    {
                        if (item is DSButtonItem)
                        {
                            item.Width = 200;
                        }
                    }
                }
                _grid_item.UpdateLayout();
                _spanel.UpdateLayout();
                UpdateLayout();
            }
            catch (Exception ex)
            {
                InfoLog.write(DAZZLE_LAN["DSPrepare_2154"] + ex.Message, true);
            }

        }
        /// <summary>
        /// Same sizing rule, but it uses the width passed in instead of _grid_item.ActualWidth. A
        /// caller can therefore size the tabs for a width the grid has not measured yet. Example:
        /// _with = 700 with 4 children gives 633 &gt; 700 false, so every tab stays 200.
        /// </summary>
        public void ChangeWithForSpanel(double _with)
        {
            try
            {
                double width = (_with - 35) / (_spanel.Children.Count - 1);
                if ((200 * (_spanel.Children.Count - 1) + 33) > _with)
                {
                    foreach (UserControl item in _spanel.Children)
                    {
                        if (item is DSButtonItem)
                        {
                            item.Width = width;
                        }
                    }
                }
                else
                {
                    foreach (UserControl item in _spanel.Children)
                    {
                        if (item is DSButtonItem)
                        {
                            item.Width = 200;
                        }
                    }
                }
                _grid_item.UpdateLayout();
                _spanel.UpdateLayout();
                UpdateLayout();
            }
            catch (Exception ex)
            {
                InfoLog.write(DAZZLE_LAN["DSPrepare_2190"] + ex.Message, true);
            }
            UpdateLayout();

        }

        #region 添加课件按钮，弹出二级菜单
        /// <summary>
        /// Toggles the side panel. Closing moves the animation range to 0 → −500 and narrows column
        /// sp2 to 70. Opening reverses the range and widens sp2 to 500.
        /// </summary>
        private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (c_bState)
            {
                c_bState = false;
                c_daListAnimation.From = 0;
                c_daListAnimation.To = -500;
                sp2.Width = new GridLength(70);
            }
            else
            {
                c_bState = true;
                c_daListAnimation.From = -500;
                c_daListAnimation.To = 0;
                sp2.Width = new GridLength(500);
            }
            // Adds an anonymous Code/Action record to ObservableObj after every toggle, whichever
            // direction was taken.
            object oa = new { Code = "M0WX1", Action = "SAVE" };
            ObservableObj.Add(oa);
            UpdateLayout();
        }

        private void pop_window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }
        /// <summary>
        /// Moves the window while the left button is held and a single title press has armed
        /// Dragging. The button check matters because DragMove throws when the left button is not
        /// down.
        /// </summary>
        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && Dragging == true)
            {
                try
                {
                    if (this.state == WindowState.Maximized)
                    {
                        // If the window is maximized, dragging first restores it to the saved
                        // normal size. Left is placed so the cursor keeps the same fraction across
                        // the smaller window. Example: work-area width 1920, normal width 960 and
                        // mouse X 960 give curr = 480, so Left = 480 and the cursor stays at the
                        // middle.
                        Point mouse = Mouse.GetPosition(e.Source as FrameworkElement);
                        double curr = mouse.X / s_workareaw * rcnormal.Width;

                        if (mouse.X > curr)
                        {
                            this.Left = (mouse.X - curr);
                        }
                        else
                        {
                            this.Left = (curr - mouse.X);
                        }

                        // Repeats the restore steps from the double-click branch, but keeps Top as
                        // it is and sets Left from the cursor.
                        this.state = WindowState.Normal;
                        this.Width = rcnormal.Width;
                        this.Height = rcnormal.Height;
                        m_maxpath.Visibility = Visibility.Visible;
                        m_restorepath.Visibility = Visibility.Collapsed;
                        this.StateChanged -= Window_StateChanged;
                        this.WindowState = WindowState.Normal;
                        this.StateChanged += Window_StateChanged;
                        UpdateLayout();
                        MoveWindow(set_handle, (int)((set_win.M_Frame.ActualWidth * StaticVariableEnum.s_scale) - (110) * (StaticVariableEnum.s_scale)), (int)((210) * (StaticVariableEnum.s_scale)), (int)((80) * (StaticVariableEnum.s_scale)), (int)((40) * (StaticVariableEnum.s_scale)), true);
                        if (Win32APIS.IsWindowVisible(set_handle))
                        {
                            ShowWindow(set_handle, 1);
                            BringWindowToTop(set_handle);
                        }
                        UpdateLayout();
                    }

                }
                catch (Exception ex)
                {
                    InfoLog.write(DAZZLE_LAN["DSPrepare_2298"] + ex.Message, true);
                }
                // DragMove has its own try, so a failure while restoring is logged and the drag is
                // still attempted.
                try
                {
                    DragMove();
                }
                catch (Exception ex)
                {
                    InfoLog.write(DAZZLE_LAN["DSPrepare_2306"] + ex.Message, true);
                }

            }

        }

        /// <summary>
        /// Only opens the side panel: the same range and width as the opening case in
        /// Label_MouseLeftButtonDown. An already open panel stays open, yet the ObservableObj
        /// record is still added.
        /// </summary>
        private void DazzleTabItem_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (c_bState == false)
            {
                c_bState = true;
                c_daListAnimation.From = -500;
                c_daListAnimation.To = 0;
                sp2.Width = new GridLength(500);
            }
            object oa = new { Code = "M0WX1", Action = "SAVE" };
            ObservableObj.Add(oa);
            UpdateLayout();
        }

        /// <summary>
        /// Closes the panel to different numbers than the Label toggle: range 0 → −380 and column
        /// width 60.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            c_bState = false;
            c_daListAnimation.From = 0;
            c_daListAnimation.To = -380;
            sp2.Width = new GridLength(60);
            UpdateLayout();
        }
        /// <summary>
        /// Sends a Control chord with key code 90 to the presentation window of the current PPT
        /// control. It does nothing when no tab is current or the control is not a PPTUserControl.
        /// </summary>
        private void Revoke_btn_Click(object sender, RoutedEventArgs e)
        {
            IntPtr wnd = IntPtr.Zero;
            if (tab != null && tab.cur_control != null)
            {
                if (tab.cur_control is PPTUserControl)
                {

                    // Focus goes to Pres_HWND first, because keybd_event delivers input to
                    // whichever window has focus.
                    SetFocus(((PPTUserControl)tab.cur_control).Pres_HWND);
                    // The order is Control down, key down, key up, Control up. A flag of 2 is the
                    // Win32 key-up flag, so the key is pressed while Control is held and every key
                    // is released.
                    keybd_event(VK_LCONTROL, 0, 0, 0);
                    keybd_event(90, 0, 0, 0);
                    keybd_event(90, 0, 2, 0);
                    keybd_event(VK_LCONTROL, 0, 2, 0);
                }

            }
        }

        /// <summary>
        /// Same sequence as Revoke_btn_Click, but with key code 89.
        /// </summary>
        private void Recovery_btn_Click(object sender, RoutedEventArgs e)
        {
            IntPtr wnd = IntPtr.Zero;
            if (tab != null && tab.cur_control != null)
            {
                if (tab.cur_control is PPTUserControl)
                {

                    SetFocus(((PPTUserControl)tab.cur_control).Pres_HWND);
                    keybd_event(VK_LCONTROL, 0, 0, 0);
                    keybd_event(89, 0, 0, 0);
                    keybd_event(89, 0, 2, 0);
                    keybd_event(VK_LCONTROL, 0, 2, 0);
                }

            }
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Opens WindowOpenForAddCourseware as an owned window laid exactly over this one. wd_Flag
        /// is true only when the static cur_type is PPT. Errors are logged, and UpdateLayout runs
        /// either way.
        /// </summary>
        public void AddCoursewareAPI()
        {
            try
            {
                open_course = new WindowOpenForAddCourseware();
                open_course.courseware.Tag = open_course;
                open_course.ParentG = gird_main;
                open_course.MainWindowObject = this;
                open_course.ShowActivated = true;
                open_course.Show();
                if (PelleMexWindow.cur_type == Enumeration.ControlType.PPT)
                {
                    open_course.courseware.wd_Flag = true;
                }
                else
                {
                    open_course.courseware.wd_Flag = false;
                }
                // The native handle is read after Show. PresentationSource only exists once the
                // window has been shown, so reading it earlier would fail the cast.
                open_course.Handle_Ptr = ((HwndSource)PresentationSource.FromVisual(open_course)).Handle;
                UpdateLayout();
                open_course.Owner = this;
                // Converts this window's bounds to pixels with s_scale, so the new window covers
                // it exactly. Example: Left 100 at scale 1.5 gives x = 150.
                MoveWindow(open_course.Handle_Ptr, ((int)((Left) * StaticVariableEnum.s_scale)), ((int)((Top) * StaticVariableEnum.s_scale)), ((int)((ActualWidth) * StaticVariableEnum.s_scale)), ((int)((ActualHeight) * StaticVariableEnum.s_scale)), true);

                open_course.Visibility = Visibility.Visible;
                StaticFunctionHelper.ExtendAeroGlass(open_course);
            }
            catch (Exception ex)
            {
                InfoLog.write(DAZZLE_LAN["DSPrepare_2417"] + ex.Message, true);
            }
            UpdateLayout();
        }
        /// <summary>
        /// Same sequence as AddCoursewareAPI for WindowOpen, except that no MainWindowObject is
        /// set.
        /// </summary>
        public void OpenModalityAPI()
        {
            try
            {
                open_wd = new WindowOpen();
                open_wd.learning_segments.Tag = open_wd;
                open_wd.ParentG = gird_main;
                open_wd.ShowActivated = true;
                open_wd.Show();
                if (PelleMexWindow.cur_type == Enumeration.ControlType.PPT)
                {
                    open_wd.learning_segments.wd_Flag = true;
                }
                else
                {
                    open_wd.learning_segments.wd_Flag = false;
                }
                open_wd.Handle_Ptr = ((HwndSource)PresentationSource.FromVisual(open_wd)).Handle;
                UpdateLayout();
                open_wd.Owner = this;
                MoveWindow(open_wd.Handle_Ptr, ((int)((Left) * StaticVariableEnum.s_scale)), ((int)((Top) * StaticVariableEnum.s_scale)), ((int)((ActualWidth) * StaticVariableEnum.s_scale)), ((int)((ActualHeight) * StaticVariableEnum.s_scale)), true);
                open_wd.Visibility = Visibility.Visible;

                StaticFunctionHelper.ExtendAeroGlass(open_wd);
            }
            catch (Exception ex)
            {
                InfoLog.write(DAZZLE_LAN["DSPrepare_2464"] + ex.Message, true);
            }
            UpdateLayout();

        }
        #endregion
        /// <summary>
        /// Closes popup_source and opens SubjectToolEditWindow modally with the given URL, image,
        /// title, insert type, shape and image path. Once the dialog closes, it passes the current
        /// button's command to the tab, but only if the PowerPoint application still responds.
        /// </summary>
        public void OpenEditSubjectToolAPI(string url, string IMGUrl, string tittle = "学科工具", string type = "dws", Microsoft.Office.Interop.PowerPoint.ShapeRange psp = null, string imgpath = "")
        {
            try
            {
                popup_source.IsOpen = false;
                open_edit = new SubjectToolEditWindow();
                open_edit.TittleStr = tittle;
                open_edit.InsertType = type;
                open_edit.Url = url;
                open_edit.strDownIMG = IMGUrl;
                open_edit.Tag = open_edit;
                open_edit.ParentG = gird_main;
                open_edit.OwnerWindow = this;
                open_edit.Shape = psp;
                open_edit.strimgPath = imgpath;
                if (PelleMexWindow.cur_type == Enumeration.ControlType.PPT)
                {
                    open_edit.wd_Flag = true;
                }
                else
                {
                    open_edit.wd_Flag = false;
                }
                // ShowDialog blocks until the edit window closes, so the steps below run only
                // after editing has ended.
                open_edit.ShowDialog();

                try
                {
                    try
                    {
                        object flowWindowHwnd;
                        // Reads HWND only as a liveness probe; the value is thrown away. If the
                        // COM call throws, pptApp is cleared.
                        if (tab.pptApp != null)
                            flowWindowHwnd = tab.pptApp.HWND;
                    }
                    catch
                    {
                        tab.pptApp = null;
                    }
                    if (tab.pptApp == null)
                    {
                        // Leaving here also skips the UpdateLayout call at the end of the method.
                        return;
                    }
                    // The message id is the function id with _cur_btn.ControlType appended, and
                    // the button's Tag is the argument, so _cur_btn and its Tag must not be null.
                    tab.ParsingMessage(RalvaRia.WebCefApplication.Enumeration.ScriptAnalysisManagement.function_id_01 + _cur_btn.ControlType, _cur_btn.Tag.ToString(), "", true, false);
                }
                catch (Exception ex)
                {
                    InfoLog.write(DAZZLE_LAN["DSPrepare_2550"] + ex.Message, true);
                }

                UpdateLayout();

            }
            catch (Exception ex)
            {
                InfoLog.write(DAZZLE_LAN["DSPrepare_2555"] + ex.Message, true);
            }
        }
        #region 获取RGB颜色值
        /// <summary>
        /// Packs a colour into an integer laid out as 0x00BBGGRR. Example: R 0x12, G 0x34 and B
        /// 0x56 give 0x563412. The ushort cast keeps the green and red part to 16 bits.
        /// </summary>
        private int ParseRGB(Color color)
        {
            return (color.B << 16) | (ushort)(color.G << 8 | color.R);
        }
        #endregion
        #region 教学设计导相关
        private void _layer_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        private void Down_Btn_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Returns the text of a placeholder shape on the slide's notes page. It returns an empty
        /// string when there is no notes page or no match; on an error it logs and returns whatever
        /// was found before the error.
        /// </summary>
        private string GetNotes(Slide slide)
        {
            string notesTxt = string.Empty;
            try
            {
                if (slide.HasNotesPage == Microsoft.Office.Core.MsoTriState.msoFalse)
                {
                    return string.Empty;
                }
                SlideRange Annotation = slide.NotesPage;
                int index = 0;
                foreach (dynamic subshape in Annotation.Shapes)
                {
                    index++;
                    // Only placeholder shapes are read. Each match overwrites notesTxt, so the
                    // last match wins.
                    if (subshape.Type == Microsoft.Office.Core.MsoShapeType.msoPlaceholder)
                    {
                        Microsoft.Office.Interop.PowerPoint.TextFrame targetFrame = subshape.TextFrame;
                        try
                        {
                            if (targetFrame.HasText == Microsoft.Office.Core.MsoTriState.msoTrue)
                            {
                                dynamic targetRange = targetFrame.TextRange;
                                // The last shape is skipped because index then equals Count.
                                // Example: with three text placeholders, only the second one's
                                // text is returned.
                                if (index < Annotation.Shapes.Count)
                                {
                                    notesTxt = targetRange.Text;
                                }
                                // Each COM object taken from the loop is released, with the text
                                // frame released in finally, so an exception does not leave
                                // references open.
                                Marshal.ReleaseComObject(targetRange);
                            }
                        }
                        catch (Exception)
                        {

                        }
                        finally
                        {
                            Marshal.ReleaseComObject(targetFrame);
                        }
                    }
                    Marshal.ReleaseComObject(subshape);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(DAZZLE_LAN["DSPrepare_2680"] + ex.Message, true);
            }
            return notesTxt;
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Switches to PPT mode by setting both the static cur_type, which the open-window methods
        /// read for wd_Flag, and the instance type, then re-enables addbtn_temp and calls
        /// CourseWareAPI for PPT.
        /// </summary>
        private void ppt_btn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                cur_type = Enumeration.ControlType.PPT;
                type = Enumeration.ControlType.PPT;

                if (addbtn_temp != null)
                {
                    addbtn_temp.IsEnabled = true;
                }
                CourseWareAPI(type, false, "", true);
            }
            catch (Exception ex)
            {
                InfoLog.write(DAZZLE_LAN["DSPrepare_2820"] + ex.Message, true);
            }

        }
    }
}
