/*
 * Shows one picture in a window sized to the primary screen, with zoom, 90-degree rotation,
 * drag-panning through a ScrollViewer, and ink drawing on an InkCanvas. Setting BackImg computes
 * the fitted size m_maximgsize, and ScaleImage, RotatePicture and ResetData all size the picture
 * container from it. The scroll position is kept as fractions (hOffSetRate, vOffSetRate), so a
 * zoom keeps the same relative spot in view. Toolbar clicks raise events that carry m_picname for
 * the host to handle. Closing is cancelled, so the window is only hidden and reused; HideWindow
 * and the close button first call ResetData, which returns zoom, rotation, ink and toolbar to
 * their defaults.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RalvaRia.ObteRix;
using System.Windows.Media.Imaging;

namespace RalvaRia.SyreMex.Windows
{
    public partial class FullScreenPicWindow : Window
    {
        /// <summary>
        /// Picture size fitted to the primary screen at scale 1 for the current rotation. The
        /// container size is always this size times the zoom, so BackImg, ResetData and
        /// RotatePicture must recompute it whenever the picture or its orientation changes.
        /// </summary>
        private Size m_maximgsize;//最大支持图片
        /// <summary>
        /// Copy of the fitted size, taken only when BackImg is set. Rotation and zoom do not change
        /// it, so ConvertToInitSize can map container coordinates back to this fixed frame.
        /// </summary>
        private Size m_InitSize;//根据屏幕比例调整后的图片大小
        /// <summary>
        /// Backing field for m_candraw. It starts true, but the constructor does not set the canvas
        /// EditingMode from it.
        /// </summary>
        private bool _candraw = true;
        /// <summary>
        /// Backing field for Scale. The zoom buttons keep it between 1 and 5 in steps of 0.5.
        /// </summary>
        private double scale = 1.0;//缩放比例
        /// <summary>
        /// Last picture assigned through BackImg. ResetData skips refitting while this is null, and
        /// RotatePicture reads its Width and Height.
        /// </summary>
        private ImageSource m_pic=null;//全屏图片
        /// <summary>
        /// Name sent with every toolbar event so the host knows which picture the action is for.
        /// The host sets it directly, since it is a public field.
        /// </summary>
        public string m_picname = "";//全屏图片名
        /// <summary>
        /// Rotation in degrees. RotatePicture cycles it through 0, 90, 180 and 270, and ResetData
        /// sets it back to 0.
        /// </summary>
        private int m_rotate_angle = 0;
        /// <summary>
        /// One shared transform. The constructor installs it as the container's LayoutTransform, so
        /// changing only its Angle rotates the picture.
        /// </summary>
        private RotateTransform m_rotateTransform = new RotateTransform();
        #region //底部多功能面板字体颜色和背景设置
        /// <summary>
        /// Shared brushes for the selected and unselected states of the arrow and pen buttons.
        /// SetArrowSelected and SetPensSelected reuse these instances rather than creating new
        /// brushes on each click.
        /// </summary>
        private SolidColorBrush SelectedBackgroundColor = new SolidColorBrush(Color.FromArgb(0xf0,0xb5,0xb5,0xb5));
        private SolidColorBrush UnSelectedBackgroundColor = new SolidColorBrush(Color.FromArgb(0xf0, 0xee, 0xee, 0xee));
        private SolidColorBrush SelectedPathColor = new SolidColorBrush(Color.FromArgb(0xff, 0xff, 0xff, 0xff));
        private SolidColorBrush UnSelectedPathColor = new SolidColorBrush(Color.FromArgb(0xff, 0x59, 0x57, 0x57));
        private SolidColorBrush SelectedTextColor = new SolidColorBrush(Color.FromArgb(0xff, 0xff, 0xff, 0xff));
        private SolidColorBrush UnSelectedTextColor = new SolidColorBrush(Color.FromArgb(0xff, 0xa0, 0xa0, 0xa0));
        #endregion

        #region//返回全屏图片
        /// <summary>
        /// 返回全屏图片
        /// </summary>
        public ImageSource BackImg
        {
                // Returns what the Image control shows. The setter below keeps this equal to
                // m_pic.
                get
                {
                    return m_image.Source;
                }
                set
                {
                try
                {
                    // Source and m_pic are assigned before any size math. With a null value the
                    // picture is cleared, m_pic becomes null, and reading its Width then throws;
                    // the catch logs it and the fitted sizes stay as they were.
                    m_image.Source = value;
                    m_pic = value;
                        // rate is the factor that fills the screen width and rate1 the factor that
                        // fills the height. The smaller factor wins so the whole picture fits.
                        // Example: on a 1920x1080 screen an 800x600 picture gives rate 2.4 and
                        // rate1 1.8, so the size becomes 1440x1080. A 1000x200 picture gives rate
                        // 1.92 and rate1 5.4, so it becomes 1920x384.
                        double rate = SystemParameters.PrimaryScreenWidth / m_pic.Width;
                        double rate1 = SystemParameters.PrimaryScreenHeight / m_pic.Height;
                        if (rate >= rate1)
                        {
                            m_maximgsize.Width = m_pic.Width * rate1;
                            m_maximgsize.Height =SystemParameters.PrimaryScreenHeight;
                        }
                        else
                        {
                            m_maximgsize.Width = SystemParameters.PrimaryScreenWidth;
                            m_maximgsize.Height = m_pic.Height * rate;
                        }
                        // The ink canvas is sized to the fitted size, and m_InitSize records the
                        // same numbers as the reference frame for ConvertToInitSize.
                        m_canvas.Width = m_maximgsize.Width;
                        m_canvas.Height = m_maximgsize.Height;
                        m_InitSize.Width = m_maximgsize.Width;
                        m_InitSize.Height = m_maximgsize.Height;
                        // Resets the zoom value and its percentage label. The container is then
                        // set straight to the fitted size, without going through ScaleImage, so
                        // stored scroll fractions are not reapplied here.
                        Scale = 1;
                        m_picContainer.Width=m_maximgsize.Width;
                        m_picContainer.Height = m_maximgsize.Height;
                    
                }
                catch (Exception ex)
                {
                    // Errors are only logged, so a failed assignment leaves the window showing
                    // whatever state was reached before the exception.
                    InfoLog.write("设置BackImg出错！" + ex.Message + " " + ex.StackTrace);
                }
            }
        }
        #endregion

        #region//画图使能
        /// <summary>
        /// 画图使能
        /// </summary>
        public bool m_candraw
        {
            set
            {
                try
                {
                    // The flag is stored before dispatching, so the getter returns the new value
                    // as soon as the setter returns.
                    _candraw = value;       
                    // Dispatcher.Invoke runs the change synchronously on the canvas's UI thread,
                    // so this setter may be called from other threads. On the UI thread itself the
                    // action simply runs inline.
                    this.m_canvas.Dispatcher.Invoke(new Action(() =>
                    {
                        // Ink mode lets the pointer draw strokes; None makes the canvas ignore
                        // drawing input.
                        if (_candraw)
                        {
                            this.m_canvas.EditingMode = InkCanvasEditingMode.Ink;
                        }
                        else
                        {
                            this.m_canvas.EditingMode = InkCanvasEditingMode.None;

                        }
                    }));      
                }
                catch (Exception ex)
                {
                    InfoLog.write("设置m_candraw出错！" + ex.Message + " " + ex.StackTrace);
                }
            }
            get
            {
                return _candraw;
            }
        }
        #endregion

        #region//缩放比例
        /// <summary>
        /// 缩放比例
        /// </summary>
        public double Scale
        {
            set
            {
                try
                {
                    // Only the value and the label change here. Resizing the picture is left to
                    // ScaleImage, which the zoom handlers call after setting this.
                    scale = value;
                    // The label shows a whole percentage, for example 1.5 becomes "150%". The text
                    // is built before dispatching and then applied on the UI thread.
                    string _text = Math.Round(scale * 100).ToString();
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.m_Txt_Scale.Text = _text + "%";
                    }));
                }
                catch (Exception ex)
                {
                    InfoLog.write("设置Scale出错！" + ex.Message + " " + ex.StackTrace);
                }
            }
            get
            {
                return scale;
            }
        }
        #endregion

        #region//控制选中按钮
        /// <summary>
        /// Backing field for m_CheckboxIsChecked. It is toggled by the choose button and can also
        /// be set by the host.
        /// </summary>
        private bool checkboxIsChecked;
        /// <summary>
        ///  //控制选中按钮
        /// </summary>
        public bool m_CheckboxIsChecked
        {
            get
            {
                return checkboxIsChecked;
            }
            set
            {
                try
                {
                    checkboxIsChecked = value;
                    // Repaints the choose button on the UI thread so it matches the stored state,
                    // whichever thread set it.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        SetChooseBtnState(checkboxIsChecked);
                    }));
                    
                }
                catch (Exception ex)
                {
                    InfoLog.write("设置m_CheckboxIsChecked出错！" + ex.Message + " " + ex.StackTrace);
                }
            }
        }

        //选择状态
        private void SetChooseBtnState(bool ischecked)
        {
            try
            {
                // The checked state builds new brushes each time, while the unchecked state reuses
                // the shared unselected brushes.
                if (ischecked)
                {
                    this.m_Btn_Choose.Background=new SolidColorBrush(Color.FromArgb(0xff,0x00,0xa0,0xea));
                    this.m_Btn_Choose.Foreground = new SolidColorBrush(Color.FromArgb(0xff, 0xff, 0xff, 0xff));
                    this.m_Path_Choose.Fill = new SolidColorBrush(Color.FromArgb(0xff, 0xff, 0xff, 0xff));
                }
                else
                {
                    this.m_Btn_Choose.Background = UnSelectedBackgroundColor;
                    this.m_Btn_Choose.Foreground = UnSelectedTextColor;
                    this.m_Path_Choose.Fill = UnSelectedPathColor;
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("设置SetChooseBtnState出错！" + ex.Message + " " + ex.StackTrace);
            }
        }

        #endregion

        #region//全屏图片工具栏面板类型
        /// <summary>
        /// 全屏图片工具栏面板类型
        /// </summary>
        public enum Panel_Type
        {
            /// <summary>
            /// Each value selects which toolbar buttons the m_Panel_Type setter collapses and what
            /// width the toolbar gets.
            /// </summary>
            TYPE_EXPLAIN,//辅导
            TYPE_DELETE,//删除
            TYPE_CHOOSE,//选择
            TYPE_SINGLE //单独出现
        }

        /// <summary>
        /// Backing field for m_Panel_Type.
        /// </summary>
        private Panel_Type m_panel_type;
        public Panel_Type m_Panel_Type
        {
            set
            {
                try
                {
                    // Each case below only collapses buttons and never makes any visible again.
                    // Only ResetData restores every button and the 950 width, so a new panel type
                    // should be set after a reset. A value with no matching case changes nothing.
                    m_panel_type =value;
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        switch(m_panel_type)
                        {
                            case Panel_Type.TYPE_EXPLAIN:
                                // Explain mode hides choose and delete, and keeps explain,
                                // download and like in an 808-wide toolbar.
                                m_ToolBar.Width = 808;
                                m_Btn_Choose.Visibility = Visibility.Collapsed;
                                m_Bor_Choose.Visibility = Visibility.Collapsed;
                                m_Btn_Delete.Visibility = Visibility.Collapsed;
                                m_Bor_Delete.Visibility = Visibility.Collapsed;
                                break;
                            case Panel_Type.TYPE_DELETE:
                                // Delete mode keeps delete as the only action button, in a
                                // 666-wide toolbar.
                                m_ToolBar.Width = 666;
                                m_Btn_Explain.Visibility = Visibility.Collapsed;
                                m_Bor_Explain.Visibility = Visibility.Collapsed;
                                m_Btn_Download.Visibility = Visibility.Collapsed;
                                m_Bor_Download.Visibility = Visibility.Collapsed;
                                m_Btn_Like.Visibility = Visibility.Collapsed;
                                m_Bor_Like.Visibility = Visibility.Collapsed;
                                m_Btn_Choose.Visibility = Visibility.Collapsed;
                                m_Bor_Choose.Visibility = Visibility.Collapsed;
                                break;
                            case Panel_Type.TYPE_CHOOSE:
                                // Choose mode keeps choose as the only action button, also in a
                                // 666-wide toolbar.
                                m_ToolBar.Width = 666;
                                m_Btn_Explain.Visibility = Visibility.Collapsed;
                                m_Bor_Explain.Visibility = Visibility.Collapsed;
                                m_Btn_Download.Visibility = Visibility.Collapsed;
                                m_Bor_Download.Visibility = Visibility.Collapsed;
                                m_Btn_Like.Visibility = Visibility.Collapsed;
                                m_Bor_Like.Visibility = Visibility.Collapsed;
                                m_Btn_Delete.Visibility = Visibility.Collapsed;
                                m_Bor_Delete.Visibility = Visibility.Collapsed;
                                break;
                            case Panel_Type.TYPE_SINGLE:
                                // Single mode removes every action button and both page-turn
                                // arrows, and narrows the toolbar to 595.
                                m_ToolBar.Width = 595;
                                m_Btn_Explain.Visibility = Visibility.Collapsed;
                                m_Bor_Explain.Visibility = Visibility.Collapsed;
                                m_Btn_Download.Visibility = Visibility.Collapsed;
                                m_Bor_Download.Visibility = Visibility.Collapsed;
                                m_Btn_Like.Visibility = Visibility.Collapsed;
                                m_Bor_Like.Visibility = Visibility.Collapsed;
                                m_Btn_Delete.Visibility = Visibility.Collapsed;
                                m_Bor_Delete.Visibility = Visibility.Collapsed;
                                m_Btn_Choose.Visibility = Visibility.Collapsed;
                                m_Bor_Choose.Visibility = Visibility.Collapsed;
                                m_Btn_TurnPage_Forward.Visibility = Visibility.Collapsed;
                                m_Btn_TurnPage_Backward.Visibility = Visibility.Collapsed;
                                break;
                        }
                    }));
                   
                }
                catch (Exception ex)
                {
                    InfoLog.write("设置m_Panel_Type出错！" + ex.Message + " " + ex.StackTrace);
                }
            }
            get
            {
                return m_panel_type;
            }
        }
        #endregion

        #region//点赞数
        int likeNum = 0;
        public int LikeNum
        {
            set
            {
                try
                {
                    // LikeNum only displays the count. Neither this window's like click nor any
                    // other code here changes the value.
                    likeNum = value;
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // A zero count hides the badge with Hidden, which keeps its layout space.
                        // Any other value, negative included, shows it. The text is set to the
                        // number in both cases.
                        if(likeNum==0)
                        {
                            m_Tip_Like.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            m_Tip_Like.Visibility = Visibility.Visible;
                        }
                        this.m_Txt_Like.Text =likeNum.ToString();
                    }));
                    
                }
                catch (Exception ex)
                {
                    InfoLog.write("设置LikeNum出错！" + ex.Message + " " + ex.StackTrace);
                }
            }
            get
            {
                return likeNum;
            }
        }
        #endregion

        #region//下载按钮状态
        /// <summary>
        /// 下载按钮状态
        /// </summary>
        /// 

        bool downloadBtnState = true;
        public bool DownloadBtnState
        {
            set
            {
                try
                {
                    // This setter touches controls without going through the Dispatcher, so it
                    // must be called on the UI thread. On another thread the access throws, and
                    // the error is only logged.
                    downloadBtnState =value;
                    // An enabled button gets the shared unselected background. A disabled one gets
                    // a new brush with the same ARGB values as SelectedBackgroundColor.
                    if(downloadBtnState)
                    {
                        this.m_Btn_Download.Background = UnSelectedBackgroundColor;
                    }
                    else
                    {
                        this.m_Btn_Download.Background = new SolidColorBrush(Color.FromArgb(0xf0, 0xb5, 0xb5, 0xb5));
                    }
                    // IsEnabled follows the flag, so a disabled button ignores clicks until
                    // someone sets this back to true.
                    this.m_Btn_Download.IsEnabled = downloadBtnState;
                }
                catch (Exception ex)
                {
                    InfoLog.write("设置DownloadBtnState出错！" + ex.Message + " " + ex.StackTrace);
                }
            }
            get
            {
                return downloadBtnState;
            }
        }
        #endregion

        #region//标题
        /// <summary>
        /// 标题
        /// </summary>
        private string title1 = "";
        public string m_Title
        {
            get
            {
              return title1;
            }
            set
            {
                try
                {
                    title1 = value;
                    // An empty string collapses the whole title bar. null is not equal to "", so
                    // it takes the else branch and shows the bar with no text.
                    if(title1=="")
                    {
                        this.m_Grid_title.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        m_Grid_title.Visibility = Visibility.Visible;
                        this.m_Txt_title.Text = title1;
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("设置m_Title出错！" + ex.Message + " " + ex.StackTrace);
                }
            }
        }
        #endregion

        /// <summary>
        /// Set by a left-button press on the view and cleared on mouse up. MouseMove pans only
        /// while it is set.
        /// </summary>
        bool isMouseDown = false;
        /// <summary>
        /// Last pointer position in window coordinates. Each move pans by the difference from this
        /// point, then stores the new one.
        /// </summary>
        double m_mousePositionX = 0;
        double m_mousePositionY = 0;


        #region//全屏图片左右翻页
        /// <summary>
        /// 全屏图片上下页切换
        /// </summary>
        public delegate void FullWin_TurnPage_EVENT(int dicrect, string picname);
        /// <summary>
        /// Subscribers receive a direction, 0 from the previous-page button and 1 from the
        /// next-page button, together with the current picture name.
        /// </summary>
        public event FullWin_TurnPage_EVENT FullWin_TurnPage_EVENT_Handler;
        private void onPrePage(object sender, RoutedEventArgs e)
        {
            // With no subscriber the click does nothing.
            if (FullWin_TurnPage_EVENT_Handler != null)
            {
                FullWin_TurnPage_EVENT_Handler(0, m_picname);
            }
        }
        private void onNextPage(object sender, RoutedEventArgs e)
        {
            if (FullWin_TurnPage_EVENT_Handler != null)
            {
                FullWin_TurnPage_EVENT_Handler(1, m_picname);
            }
        }
        #endregion

        #region//选中图片
        /// <summary>
        /// 选中图片
        /// </summary>
        public delegate void FullWin_Checked_EVENT(bool ischecked, string picname);
        public event FullWin_Checked_EVENT FullWin_Checked_EVENT_Handler;
        private void M_checkbox_Click(object sender, RoutedEventArgs e)
        {
            // The state is flipped first, which also repaints the button, so the event carries the
            // new checked value.
            m_CheckboxIsChecked =!m_CheckboxIsChecked;
            if (FullWin_Checked_EVENT_Handler != null)
            {
                FullWin_Checked_EVENT_Handler(m_CheckboxIsChecked, m_picname);
            }
           
        }
        #endregion

        #region//删除图片
        /// <summary>
        /// 删除图片
        /// </summary>
        /// <param name="picname"></param>
        public delegate void FullWin_Delete_EVENT(string picname);
        /// <summary>
        /// Raised with the current picture name when the delete button is clicked. Nothing is
        /// removed in this window itself.
        /// </summary>
        public event FullWin_Delete_EVENT FullWin_Delete_EVENT_Handler;
        private void onDeletePic(object sender, RoutedEventArgs e)
        {
            if (FullWin_Delete_EVENT_Handler != null)
            {
                FullWin_Delete_EVENT_Handler(m_picname);
            }
        }
        #endregion

        #region//辅导
        /// <summary>
        /// 辅导
        /// </summary>
        /// <param name="picname"></param>
        public delegate void FullWin_Explain_EVENT(string picname);
        /// <summary>
        /// Raised with the current picture name when the explain button is clicked.
        /// </summary>
        public event FullWin_Explain_EVENT FullWin_Explain_EVENT_Handler;

        private void M_Btn_Explain_Click(object sender, RoutedEventArgs e)
        {
            if (FullWin_Explain_EVENT_Handler != null)
            {
                FullWin_Explain_EVENT_Handler(m_picname);
            }
        }
        #endregion

        #region//下载
        /// <summary>
        /// 下载
        /// </summary>
        /// <param name="picname"></param>
        public delegate void FullWin_Download_EVENT(string picname);
        /// <summary>
        /// Raised with the current picture name when the download button is clicked.
        /// </summary>
        public event FullWin_Download_EVENT FullWin_Download_EVENT_Handler;

        private void M_Btn_Download_Click(object sender, RoutedEventArgs e)
        {
            if (FullWin_Download_EVENT_Handler != null)
            {
                FullWin_Download_EVENT_Handler(m_picname);
            }
            // The button is disabled after every click, whether or not a handler exists. It is
            // re-enabled only when DownloadBtnState is set to true, and ResetData does not do
            // that.
            DownloadBtnState = false;
        }
        #endregion

        #region//点赞
        /// <summary>
        /// 点赞
        /// </summary>
        /// <param name="picname"></param>
        public delegate void FullWin_Like_EVENT(string picname);
        /// <summary>
        /// Raised with the picture name. The like count shown here changes only when the host sets
        /// LikeNum.
        /// </summary>
        public event FullWin_Like_EVENT FullWin_Like_EVENT_Handler;

        private void M_Btn_Like_Click(object sender, RoutedEventArgs e)
        {
            if (FullWin_Like_EVENT_Handler != null)
            {
                FullWin_Like_EVENT_Handler(m_picname);
            }
        }
        #endregion

        #region//关闭窗体，只是隐藏
        private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling every Closing request keeps the window object alive for reuse. A system
            // close request has no effect, so the window is hidden only through HideWindow or the
            // close button.
            e.Cancel = true;
        }
        #endregion

        #region//构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public FullScreenPicWindow()
        {
            // Must run first because it creates the named controls used below and everywhere else
            // in the class.
            InitializeComponent();
            try
            {
                this.Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
                // A LayoutTransform, rather than a render transform, makes the rotated bounds take
                // part in layout, so the ScrollViewer's extents follow the rotated size.
                m_picContainer.LayoutTransform = m_rotateTransform;
            }
            catch (Exception ex)
            {
                InfoLog.write("FullScreenPicWindow中构造函数中出错！" + ex.Message + " " + ex.StackTrace);
            }
            
        }
        #endregion

        #region//重置
        /// <summary>
        /// With isTurnPage true, the current tool, pen or pointer, is kept so drawing mode carries
        /// over to the next picture. Otherwise the pointer tool is selected.
        /// </summary>
        public void ResetData(bool isTurnPage=false)
        {
            try
            {
                // Zoom and rotation go back to defaults first so the refit below uses the
                // unrotated screen orientation.
                Scale = 1;
                m_rotate_angle = 0;
                m_rotateTransform.Angle = m_rotate_angle;
                // Without a picture the previous fitted size is kept, which is 0x0 if BackImg was
                // never set.
                if (m_pic != null)
                {
                    double rate = SystemParameters.PrimaryScreenWidth / m_pic.Width;
                    double rate1 = SystemParameters.PrimaryScreenHeight / m_pic.Height;
                    if (rate >= rate1)
                    {
                        m_maximgsize.Width = m_pic.Width * rate1;
                        m_maximgsize.Height = SystemParameters.PrimaryScreenHeight;
                    }
                    else
                    {
                        m_maximgsize.Width = SystemParameters.PrimaryScreenWidth;
                        m_maximgsize.Height = m_pic.Height * rate;
                    }
                }
                
                // All UI changes run synchronously on the UI thread. Container size, ink, toolbar
                // buttons and width, like count and title all return to defaults. The host must
                // therefore set panel type, title and likes after calling this. The nested LikeNum
                // and m_Title setters dispatch again, which runs inline on this same thread.
                this.Dispatcher.Invoke(new Action(()=> {
                    m_picContainer.Width = m_maximgsize.Width;
                    m_picContainer.Height = m_maximgsize.Height;
                    ClearAll();
                    m_ToolBar.Width = 950;
                    m_Btn_Explain.Visibility = Visibility.Visible;
                    m_Bor_Explain.Visibility = Visibility.Visible;
                    m_Btn_Download.Visibility = Visibility.Visible;
                    m_Bor_Download.Visibility = Visibility.Visible;
                    m_Btn_Like.Visibility = Visibility.Visible;
                    m_Bor_Like.Visibility = Visibility.Visible;
                    m_Btn_Delete.Visibility = Visibility.Visible;
                    m_Bor_Delete.Visibility = Visibility.Visible;
                    m_Btn_Choose.Visibility = Visibility.Visible;
                    m_Bor_Choose.Visibility = Visibility.Visible;
                    m_Btn_TurnPage_Forward.Visibility = Visibility.Visible;
                    m_Btn_TurnPage_Backward.Visibility = Visibility.Visible;
                    LikeNum = 0;
                    m_Title = "";
                }));
                // "picClick1" is the pointer tool: ink off, arrow button highlighted and pen
                // button dimmed.
                if(!isTurnPage)
                {
                    SetPenColor("picClick1");
                }
               
            }
            catch (Exception ex)
            {

                InfoLog.write("FullScreenPicWindow中构造函数中出错！" + ex.Message +"=======" + ex.StackTrace);
            }
        }
        #endregion

        #region//隐藏全屏图片窗体
        /// <summary>
        /// 隐藏全屏图片窗体
        /// </summary>
        public void HideWindow()
        {
            try
            {
                // Resetting before hiding means the next time the window is shown it starts at
                // scale 1, with no rotation, no ink and the full toolbar.
                ResetData();
                this.Hide();
            }
            catch (Exception ex)
            {
                InfoLog.write("FullScreenPicWindow中隐藏窗体出错！" + ex.Message + "=======" + ex.StackTrace);
            }
        }
        #endregion

        #region//关闭全屏图片
        /// <summary>
        /// 关闭全屏图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same reset and hide as HideWindow, followed by a forced garbage collection once
                // the picture state has been reset.
                ResetData();
                this.Hide();
                GC.Collect();
            }
            catch (Exception ex)
            {
                InfoLog.write("FullScreenPicWindow中OnMouseClickCloseBtn出错！" + ex.Message + "=======" + ex.StackTrace);
            }
        }
        #endregion

        #region//全屏图片拖动
        /// <summary>
        /// 全屏图片拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void m_viewbox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The position is taken relative to the window, not the scrolled content, so drag
                // deltas are in screen space and do not depend on the current scroll offset.
                Point pt = e.GetPosition(this);
                m_mousePositionX = pt.X;
                m_mousePositionY = pt.Y;
                // Shows a hand cursor while the drag lasts; mouse up restores the arrow.
                this.Cursor = Cursors.Hand;
                isMouseDown = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("FullScreenPicWindow中m_viewbox_MouseLeftButtonDown出错！" + ex.Message + " " + ex.StackTrace);
            }
        }

        private void m_viewbox_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // If the button was released where MouseUp was not seen, moves are ignored, but
                // isMouseDown stays set until the next mouse up.
                if (e.LeftButton != MouseButtonState.Pressed) return;
                if (isMouseDown)
                {
                    Point pt = e.GetPosition(this);
                    // Example: from (500,300) to (520,290), dx is 20 and dy is -10. PictureMove
                    // then scrolls left by 20 and down by 10, so the picture follows the pointer.
                    double dx = pt.X - m_mousePositionX;
                    double dy = pt.Y - m_mousePositionY;
                    m_mousePositionX = pt.X;
                    m_mousePositionY = pt.Y;
                    PictureMove(dx, dy);
                    // Finds the visible center in container coordinates and expresses it as a
                    // fraction of the container. When the content is scrollable and fully at the
                    // start edge the fraction is pinned to 0.1, and at the far edge to 0.9.
                    Point centerpt = GetCenterPt();
                    Point ptcenterrate = new Point();
                    if (m_scrollViewer.ScrollableWidth > 0 && hOffSetRate == 0)
                    {
                        ptcenterrate.X = 0.1;
                    }
                    else if (m_scrollViewer.ScrollableWidth > 0 && hOffSetRate == 1)
                    {
                        ptcenterrate.X = 0.9;
                    }
                    else
                    {
                        ptcenterrate.X = centerpt.X / m_picContainer.Width;
                    }

                    if (m_scrollViewer.ScrollableHeight > 0 && vOffSetRate == 0)
                    {
                        ptcenterrate.Y = 0.1;
                    }
                    else if (m_scrollViewer.ScrollableHeight > 0 && vOffSetRate == 1)
                    {
                        ptcenterrate.Y = 0.9;
                    }
                    else
                    {
                        ptcenterrate.Y = centerpt.Y / m_picContainer.Height;
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("FullScreenPicWindow中m_viewbox_MouseMove出错！" + ex.Message + " " + ex.StackTrace);
            }
        }

        private void m_viewbox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Ends any drag wherever the button was released over the view, and restores the
                // normal cursor.
                isMouseDown = false; ;
                this.Cursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                InfoLog.write("FullScreenPicWindow中m_viewbox_MouseUp出错！" + ex.Message + " " + ex.StackTrace);
            }
        }
        #endregion

        #region//缩小放大

        /// <summary>
        /// 图片放大缩小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onScaleMinus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes the pen popup before zooming. The popup is closed even when the zoom is
                // already at its limit.
                HidePopPen();
                // At the minimum of 1 nothing changes.
                if (Scale <= 1)
                {
                    return;
                }
                // Steps down by 0.5 through the Scale setter, which also updates the label, then
                // clamps at 1. For example 5 becomes 4.5, and 1.5 becomes 1.
                Scale -= 0.5;
                if (Scale < 1)
                {
                    Scale = 1;
                }
                // ScaleImage resizes the container from the fitted size and keeps the same
                // relative scroll position.
                ScaleImage(Scale);
            }
            catch (Exception ex)
            {
                InfoLog.write("FullScreenPicWindow中onMinusScale出错！" + ex.Message + " " + ex.StackTrace);
            }
        }

        private void onScalePlus(object sender, RoutedEventArgs e)
        {
            try
            {
                HidePopPen();
                // At the maximum of 5 nothing changes. The clamp below only matters if Scale was
                // set to an off-step value elsewhere, since 0.5 steps from 1 land exactly on 5.
                if (Scale >= 5)
                {
                    return;
                }
                Scale += 0.5;
                if (Scale > 5)
                {
                    Scale = 5;
                }
                ScaleImage(Scale);
            }
            catch (Exception ex)
            {
                InfoLog.write("FullScreenPicWindow中onPlusScale出错！" + ex.Message+ " " + ex.StackTrace);
            }
        }
        #endregion

        #region//画笔

        #region//选择颜色画图
        /// <summary>
        /// 设置红笔
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickRedBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // "penClick1", "penClick2" and "penClick3" are the three pen keys handled by
                // SetPenColor. Each selects ink mode and a fixed stroke color.
                SetPenColor("penClick1");
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClickRedBtn出错！" + ex.Message + " " + ex.StackTrace);
            }
        }
        /// <summary>
        /// 设置绿笔
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickGreenBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                SetPenColor("penClick2");
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClickGreenBtn出错！" + ex.Message + " " + ex.StackTrace);
            }
        }
        /// <summary>
        /// 设置蓝笔
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickBlueBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                SetPenColor("penClick3");
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClickBlueBtn出错！" + ex.Message + " " + ex.StackTrace);
            }
        }
        /// <summary>
        /// 设置指针
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickChooseBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Switches back to the pointer tool, the same state that ResetData selects.
                SetPenColor("picClick1");
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClickMovePicBtn出错！" + ex.Message + " " + ex.StackTrace);
            }
        }

        #endregion

        #region//画笔面板显示隐藏
        /// <summary>
        /// 画笔面板显示隐藏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onClickPenBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Toggles the pen popup. SetPenColor and HidePopPen also close it.
                if (m_Popup_Pens.IsOpen)
                {
                    m_Popup_Pens.IsOpen = false;
                }
                else
                {
                    m_Popup_Pens.IsOpen = true;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("onClickPenBtn出错！" + ex.Message + " " + ex.StackTrace);
            }
        }
        #endregion

        #region//画笔撤销
        /// <summary>
        /// 撤销最近一次画笔
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickUndoBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                HidePopPen();
                // Removes only the most recently added stroke; an empty canvas is left unchanged.
                Undo();
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClickUndoBtn出错！" + ex.Message + " " + ex.StackTrace);
            }
        }
        #endregion

        #region//清除画笔
        /// <summary>
        /// 清除所有画笔
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickClearBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                HidePopPen();
                // Removes every stroke at once.
                ClearAll();
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClickClearBtn出错！" + ex.Message + " " + ex.StackTrace);
            }
        }
        #endregion

        #endregion

        #region//旋转图片

        /// <summary>
        /// 旋转图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_rotateBtn_Click(object sender, RoutedEventArgs e)
        {
            HidePopPen();
            // Rotating also resets the zoom to 1, because RotatePicture refits the container to
            // the screen.
            RotatePicture();
        }

        #endregion

        #region//相对定位
        #region//平移图片
        /// <summary>
        /// 平移图片
        /// </summary>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        public void PictureMove(double dx, double dy)
        {
            try
            {
                // ScrollViewer coerces offsets into the range 0 to the scrollable size.
                // Subtracting the pointer delta makes the content move in the same direction as
                // the pointer. A zero delta skips that axis.
                if (dx != 0)
                {
                    m_scrollViewer.ScrollToHorizontalOffset(m_scrollViewer.HorizontalOffset - dx);
                }
                if (dy != 0)
                {
                    m_scrollViewer.ScrollToVerticalOffset(m_scrollViewer.VerticalOffset - dy);
                }
                // Records the new position as fractions so a later zoom can restore the same
                // relative spot.
                GetOffSetRate();
            }
            catch (Exception ex)
            {
                InfoLog.write("图片平移出错！" + ex.Message + " " + ex.StackTrace);
            }
        }
        #endregion
        #region//获取窗体中心点击位置
        /// <summary>
        /// 获取窗体中心点击位置
        /// </summary>
        /// <returns></returns>
        private Point GetCenterPt()
        {
            Point pt = new Point();
            try
            {
                double x = 0, y = 0, centerX = 0, centerY = 0;
                // When the window is at least as wide as the container nothing is scrolled, so the
                // offset is 0. Otherwise the offset is the overflow times the stored fraction.
                if (this.Width >= m_picContainer.Width)
                {
                    x = 0;
                }
                else
                {
                    x = (m_picContainer.Width - this.Width) * hOffSetRate;
                }
                if (this.Height >= m_picContainer.Height)
                {
                    y = 0;
                }
                else
                {
                    y = (m_picContainer.Height - this.Height) * vOffSetRate;
                }
                // The center is half of the visible extent, the smaller of window and container,
                // plus the offset. Example: container 2880 wide, window 1920 wide, fraction 0.5
                // gives an offset of 480 and a centerX of 1440.
                centerX = (m_picContainer.Width > this.Width ? this.Width : m_picContainer.Width) / 2 + x;
                centerY = (m_picContainer.Height > this.Height ? this.Height : m_picContainer.Height) / 2 + y;
                pt.X = centerX;
                pt.Y = centerY;
            }
            catch (Exception ex)
            {
                InfoLog.write("FullScreenPicWindow中获取窗体中点位置出错！" + ex.Message + " " + ex.StackTrace);
            }
            return pt;
        }
        #endregion
        #region//计算滚动条位置比例
        /// <summary>
        /// Horizontal and vertical scroll positions as fractions from 0 at the start edge to 1 at
        /// the far edge. Each keeps its last value while its axis has nothing to scroll.
        /// </summary>
        double hOffSetRate = 0;
        double vOffSetRate = 0;
        /// <summary>
        /// 计算滚动条位置比例
        /// </summary>
        private void GetOffSetRate()
        {
            try
            {
                // The guard avoids dividing by zero when the content fits. Example: an offset of
                // 480 with 960 scrollable gives 0.5.
                if (m_scrollViewer.ScrollableWidth > 0)
                {
                    double offsetw = m_scrollViewer.HorizontalOffset;
                    hOffSetRate = offsetw / m_scrollViewer.ScrollableWidth;
                }
                if (m_scrollViewer.ScrollableHeight > 0)
                {
                    double offseth = m_scrollViewer.VerticalOffset;
                    vOffSetRate = offseth / m_scrollViewer.ScrollableHeight;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("FullScreenPicWindow中获取滚动条位置比例出错！" + ex.Message + " " + ex.StackTrace);
            }
        }
        #endregion
        #region//根据位置比例重新计算
        /// <summary>
        /// 根据位置比例重新计算
        /// </summary>
        private void SetOffSetByRate()
        {
            try
            {
                // Forces measure and arrange so ScrollableWidth and ScrollableHeight already
                // reflect the new container size. Without this the fractions would be applied to
                // the old extents.
                this.UpdateLayout();
                if (m_scrollViewer.ScrollableWidth > 0)
                {
                    // Example: a fraction of 0.5 with a new scrollable width of 1920 scrolls to
                    // 960.
                    double offsetw =(hOffSetRate ) * m_scrollViewer.ScrollableWidth;
                    m_scrollViewer.ScrollToHorizontalOffset(offsetw);
                }
                if (m_scrollViewer.ScrollableHeight > 0)
                {
                    double offseth = (vOffSetRate ) * m_scrollViewer.ScrollableHeight;
                    m_scrollViewer.ScrollToVerticalOffset(offseth);
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("SetOffSetByRate出错！" + ex.Message + " " + ex.StackTrace);
            }
        }
        #endregion
        #endregion


        #region//图片等比例缩放

        /// <summary>
        /// 图片等比缩放
        /// </summary>
        /// <param name="scale">缩放比例</param>
        private void ScaleImage(double scale)
        {
            try
            {
                // The fractions must be read before resizing, because resizing changes the extents
                // they are measured against.
                GetOffSetRate();
                // The size is always computed from the fitted size, not the current one, so the
                // scale is absolute. Example: fitted 1440x1080 at scale 2 becomes 2880x2160.
                m_picContainer.Width = m_maximgsize.Width*scale;
                m_picContainer.Height = m_maximgsize.Height * scale;
                SetOffSetByRate();
            }
            catch (Exception ex)
            {
                InfoLog.write("ScaleImage出错！" + ex.Message + " " + ex.StackTrace);
            }
        }

        #endregion

        #region//内容旋转代码
        /// <summary>
        /// 内容旋转代码
        /// </summary>
        public void RotatePicture()
        {
            try
            {
                // Resets the zoom value and label. The container is set straight to the new fitted
                // size below, without restoring scroll fractions.
                Scale = 1;
                m_rotate_angle += 90;
                // The angle wraps around, so 270 plus 90 becomes 0.
                if (m_rotate_angle >= 360)
                {
                    m_rotate_angle = 0;
                }
                m_rotateTransform.Angle = m_rotate_angle;
                // At 90 and 270 degrees the layout transform swaps the container's on-screen width
                // and height, so the picture is fitted against swapped screen dimensions. Example:
                // on a 1920x1080 screen an 800x600 picture gives rate 1.35 and rate1 3.2, so the
                // container is 1080x810 and shows as 810 wide by 1080 tall.
                if (m_rotate_angle == 90 || m_rotate_angle == 270)
                {
                    double rate = SystemParameters.PrimaryScreenHeight / m_pic.Width;
                    double rate1 = SystemParameters.PrimaryScreenWidth / m_pic.Height;
                    if (rate >= rate1)
                    {
                        m_maximgsize.Width = m_pic.Width * rate1;
                        m_maximgsize.Height = SystemParameters.PrimaryScreenWidth;
                    }
                    else
                    {
                        m_maximgsize.Width = SystemParameters.PrimaryScreenHeight;
                        m_maximgsize.Height = m_pic.Height * rate;
                    }
                }
                else
                {
                    // At 0 and 180 degrees the fit is the same as in BackImg. With no picture,
                    // m_pic is null and this read throws after the angle has already changed; the
                    // error is logged.
                    double rate = SystemParameters.PrimaryScreenWidth / m_pic.Width;
                    double rate1 = SystemParameters.PrimaryScreenHeight / m_pic.Height;
                    if (rate >= rate1)
                    {
                        m_maximgsize.Width = m_pic.Width * rate1;
                        m_maximgsize.Height = SystemParameters.PrimaryScreenHeight;
                    }
                    else
                    {
                        m_maximgsize.Width = SystemParameters.PrimaryScreenWidth;
                        m_maximgsize.Height = m_pic.Height * rate;
                    }
                }
                m_picContainer.Width = m_maximgsize.Width;
                m_picContainer.Height = m_maximgsize.Height;
            }
            catch (Exception ex)
            {
                InfoLog.write("RotatePicture出错！" + ex.Message + " " + ex.StackTrace);
            }
        }
        #endregion

        #region//坐标系转换
        /// <summary>
        /// 坐标系转换
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        private Point ConvertToInitSize(Point pt)
        {
            Point pt1 = new Point();
            try
            {
                // Scales a point from the current container size back to m_InitSize. Example: an
                // initial width of 1440 with a container 2880 wide maps x=1000 to 500. Double
                // division does not throw, so a zero-size container gives infinity or NaN instead
                // of a logged error.
                pt1.X = pt.X * m_InitSize.Width / m_picContainer.Width;
                pt1.Y = pt.Y * m_InitSize.Height / m_picContainer.Height;
            }
            catch (Exception ex)
            {
                InfoLog.write("ConvertToInitSize" + ex.Message + " " + ex.StackTrace);
            }
            return pt1;
        }
        #endregion

        #region//设置画笔
        /// <summary>
        /// 设置画笔
        /// </summary>
        /// <param name="pen"></param>
        private void SetPenColor(string pen)
        {
            try
            {
                // Every tool choice closes the pen popup first. An unknown key does nothing else.
                this.m_Popup_Pens.IsOpen = false;
                switch (pen)
                {
                    // Pointer tool: ink is turned off, the arrow button is highlighted and the pen
                    // button is dimmed.
                    case "picClick1":
                        this.m_canvas.EditingMode = InkCanvasEditingMode.None;
                        m_candraw = false;
                        SetArrowSelected(true);
                        SetPensSelected(false);
                        break;
                    case "penClick1":
                        // Pen tool: ink mode, pen button highlighted, arrow dimmed, and the canvas
                        // default drawing color is set for strokes drawn from now on. The three
                        // pen cases differ only in that color.
                        this.m_canvas.EditingMode = InkCanvasEditingMode.Ink;
                        this.m_candraw = true;
                        SetArrowSelected(false);
                        SetPensSelected(true);
                        this.m_canvas.DefaultDrawingAttributes.Color = Color.FromArgb(0xFF, 0xFF, 0x74, 0x5F);
                        break;
                    case "penClick2":
                        this.m_canvas.EditingMode = InkCanvasEditingMode.Ink;
                        this.m_candraw = true;
                        SetArrowSelected(false);
                        SetPensSelected(true);
                        this.m_canvas.DefaultDrawingAttributes.Color = Color.FromArgb(0xFF, 0x8C, 0xD0, 0x4B);
                        break;
                    case "penClick3":
                        this.m_canvas.EditingMode = InkCanvasEditingMode.Ink;
                        this.m_candraw = true;
                        SetArrowSelected(false);
                        SetPensSelected(true);
                        this.m_canvas.DefaultDrawingAttributes.Color = Color.FromArgb(0xFF, 0x63, 0x99, 0xEE);
                        break;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SetPenColor：" + ex.Message + " " + ex.StackTrace);
            }
        }
        #endregion

        #region//设置箭头按钮颜色
        /// <summary>
        /// 设置箭头按钮颜色
        /// </summary>
        /// <param name="isSelected"></param>
        private void SetArrowSelected(bool isSelected)
        {
            try
            {
                // Arrow and pen highlights are always set to opposite states by SetPenColor, so
                // exactly one of the two appears selected after any tool change.
                if (isSelected)
                {
                    this.m_Btn_Arrow.Background = SelectedBackgroundColor;
                    this.m_Btn_Arrow.Foreground = SelectedTextColor;
                    this.m_Path_Arrow.Fill = SelectedPathColor;
                }
                else
                {
                    this.m_Btn_Arrow.Background = UnSelectedBackgroundColor;
                    this.m_Btn_Arrow.Foreground = UnSelectedTextColor;
                    this.m_Path_Arrow.Fill = UnSelectedPathColor;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("设置箭头按钮颜色出错！" + ex.Message + " " + ex.StackTrace);
            }
        }
        #endregion

        #region//设置画笔按钮颜色

        /// <summary>
        /// 设置画笔按钮
        /// </summary>
        /// <param name="isSelected"></param>
        private void SetPensSelected(bool isSelected)
        {
            try
            {
                // Same pattern as SetArrowSelected, applied to the pen button and its icon path.
                if (isSelected)
                {
                    this.m_Btn_Pens.Background = SelectedBackgroundColor;
                    this.m_Btn_Pens.Foreground = SelectedTextColor;
                    this.m_Path_Pens.Fill = SelectedPathColor;
                }
                else
                {
                    this.m_Btn_Pens.Background = UnSelectedBackgroundColor;
                    this.m_Btn_Pens.Foreground = UnSelectedTextColor;
                    this.m_Path_Pens.Fill = UnSelectedPathColor;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("设置画笔按钮颜色出错！" + ex.Message + " " + ex.StackTrace);
            }
        }


        #endregion

        #region//撤销最近一次画笔
        /// <summary>
        /// 撤销最近一次画笔
        /// </summary>
        private void Undo()
        {
            try
            {
                // Strokes are kept in the order they were added, so removing the last index undoes
                // the latest stroke. The count check makes an empty canvas a no-op.
                if (m_canvas.Strokes.Count > 0)
                {
                    m_canvas.Strokes.RemoveAt(m_canvas.Strokes.Count - 1);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("撤销最近一次笔迹出错！" + ex.Message + " " + ex.StackTrace);
            }
        }
        #endregion

        #region//清除所有画笔
        /// <summary>
        /// 清除所有画笔
        /// </summary>
        private void ClearAll()
        {
            try
            {
                // Called by the clear button and by ResetData, so a reset always discards all ink.
                m_canvas.Strokes.Clear();
            }
            catch (Exception ex)
            {
                InfoLog.write("清除屏幕出错！" + ex.Message + " " + ex.StackTrace);
            }
        }
        #endregion

        #region//隐藏画笔弹出菜单
        /// <summary>
        /// 隐藏画笔弹出菜单
        /// </summary>
        private void HidePopPen()
        {
            try
            {
                // Dispatches so this can be called from any thread. The zoom, undo, clear and
                // rotate handlers call it before acting.
                this.Dispatcher.Invoke(new Action(()=> {
                    m_Popup_Pens.IsOpen = false;
                }));
                
            }
            catch (Exception ex)
            {
                InfoLog.write("清除屏幕出错！" + ex.Message + " " + ex.StackTrace);
            }
        }
        #endregion

        #region//禁用鼠标滑动滚动条滚动事件
        /// <summary>
        /// 禁用鼠标滑动滚动条滚动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_scrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the wheel handled in the tunnelling preview stops the ScrollViewer from
            // scrolling on the wheel. Panning is then only by dragging, and zooming only by the
            // buttons.
            e.Handled = true;
        }
        #endregion

       
    }
}
