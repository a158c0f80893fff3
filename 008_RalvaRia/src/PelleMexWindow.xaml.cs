/*
 * Provides the code behind the lesson-preparation main window: shared interface state, Win32
 * imports and constants, and the close-time handling of the PowerPoint presentations held by a
 * static tab control. The constructor builds the XAML components first and then loads the two tab
 * background brushes. When the window moves, the popup is placed again through reflection, and
 * when the window closes, the lesson browser control is disposed. CloseALLControl walks the tab's
 * PowerPoint controls. While the window is visible, it asks about each unsaved presentation and
 * may open a save-as dialog. It then marks each presentation as saved, reports it to the tab with
 * a document_unmodifiabled message, and finally sets close_flag.
 */
using RalvaRia.CalteLor;
using RalvaRia.CalteLor.Hander;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.PelleMex;
using RalvaRia.PelleMex.DSPLMain;
using RalvaRia.PelleMex.DSPLPPT;
using RalvaRia.PelleMex.DSPLWindow;
using RalvaRia.SyreMex.Windows;
using log4net;
using MahApps.Metro.Controls;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Path = System.Windows.Shapes.Path;
using File = System.IO.File;
namespace RalvaRia
{
    /// <summary>
    /// PelleMexWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PelleMexWindow : Window,IDisposable
    {
        #region 加载PPT时关闭进程PowerPoint(dll引用ZalviRen.dll)
        private ClosePPT closepptapp;
        #endregion

        #region 界面状态
        /// <summary>
        /// Static, so every instance of this window reads and writes the same control-type values.
        /// </summary>
        public static Enumeration.ControlType type;
        public static Enumeration.ControlType cur_type;
        /// <summary>
        /// Opaque white (255,255,255); the next colour is light grey (211,211,211) with the same
        /// value in all three channels.
        /// </summary>
        public System.Windows.Media.Color c_btn_color = System.Windows.Media.Color.FromRgb(255, 255, 255);
        public System.Windows.Media.Color n_btn_color = System.Windows.Media.Color.FromRgb(211, 211, 211);
        public DSButtonItem _cur_btn;
        /// <summary>
        /// Static and shared by all instances. CloseALLControl reads its pptApp, list_Control and
        /// cur_control, and returns early without setting close_flag when it is null.
        /// </summary>
        public static DSTabControl tab;
        public List<DSButtonItem> list_btn = new List<DSButtonItem>();
        /// <summary>
        /// Both brushes start empty and get their images and Fill stretch in the constructor, so
        /// anything using them before the constructor has run sees no image.
        /// </summary>
        public ImageBrush imageBrush = new ImageBrush();
        public ImageBrush imageBrush_select = new ImageBrush();
        private bool off_on = true;
        #endregion

        #region SetWindowPos不激活调用window
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(System.IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern bool BringWindowToTop(System.IntPtr hWnd); 

        #endregion
        #region  获得外部窗口句柄，将其绑定到TAB页上
        /// <summary>
        /// Win32 imports that re-parent, move, show and restyle a native window by its handle.
        /// GetWindowLong and SetWindowLong take GWL_STYLE as the index for reading or writing the
        /// style bits.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int SetParent(IntPtr hWndChild, IntPtr hWndParent);
        [DllImport("user32.dll")]
        public static extern int MoveWindow(IntPtr hWnd, int x, int y, int nWidth, int nHeight, bool BRePaint);
        [DllImport("user32.dll", SetLastError = true)]
        private static extern int ShowWindow(IntPtr hWnd, uint nCmdShow);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetDesktopWindow();
        [DllImport("user32.dll")]
        public static extern void SetWindowLong(IntPtr handle, int oldStyle, IntPtr newStyle);
        [DllImport("user32.dll")]
        public static extern long GetWindowLong(IntPtr handle, int style);
        #endregion

        #region SendKey
        /// <summary>
        /// Overload taking int parameters. The later private overload differs only in taking uint
        /// parameters, so the C# compiler picks between them by the argument types at each call
        /// site.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int SendMessage(int hWnd, // handle to destination window
  int msg, // message
  int wParam, // first message parameter
  int lparam // second message parameter
  );
        [DllImport("user32.dll")]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        /// <summary>
        /// Synthesizes a single key event. A key press needs one call without KEYEVENTF_KEYUP and a
        /// second call with it to release the key.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern void keybd_event(
byte bVk, // virtual-key code
byte bScan, // hardware scan code
int dwFlags, // flags specifying various function options
int dwExtraInfo // additional data associated with keystroke
);
        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int SendMessage(
int hWnd, // handle to destination window
int wMsg, // message
uint wParam, // first message parameter
uint lParam); // second message parameter
        #endregion
        #region  设置背景
        /// <summary>
        /// GDI background mode for text and hatched drawing on a device context. TRANSPARENT (1)
        /// and OPAQUE (2) below are the mode values it accepts.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern int SetBkMode(IntPtr hdc, int iBkMode);
        [DllImport("gdi32.dll")]
        //用来设置指定绘图环境的当前背景颜色
        private static extern uint SetBkColor(IntPtr hdc, int crColor);

        public const int TRANSPARENT = 1;
        public const int OPAQUE = 2;
        #endregion
        #region "常量"
        /// <summary>
        /// Message id for system-menu commands. SC_MAXIMIZE and SC_MOVE in this class are wParam
        /// values sent with it.
        /// </summary>
        public const int WM_SYSCOMMAND = 0x112;
        #endregion

        #region 设置触控窗体透明度
        //设置层级窗口透明值
        [DllImport("user32", EntryPoint = "SetLayeredWindowAttributes")]
        public static extern int SetLayeredWindowAttributes(IntPtr Handle, int crKey, byte bAlpha, int dwFlags);
        #endregion
        #region  识别最上层的窗口
        //用于View激活窗口
        [DllImport("User32.dll")]
        private static extern IntPtr SetActiveWindow(IntPtr hWnd);

        /// <summary>
        /// Together with GetCursorPos, this finds the native window under the mouse from screen
        /// coordinates.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr WindowFromPoint(int xPoint, int yPoint);

        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(out WindowsAPI.POINT lpPoint);
        #endregion
        #region 定时器
        /// <summary>
        /// Static timer and lock object, shared by all instances of the window.
        /// </summary>
        private static System.Timers.Timer aTimer;//定时器
        private static object loker = new object();
        #endregion
        #region  备课桌面设置窗口
        public static PelleMex.DSPLWindow.SetWindow set_win;
        #endregion
        /// <summary>
        /// 显示选择学科界面
        /// </summary>
        internal void ShowSelectSubject() {
            try {
            
                SelectSubjectWindow dp = new SelectSubjectWindow() {
                    Owner = this
                };
                dp.Show();
            } catch (Exception ex) {
                InfoLog.write("选择学科窗口无法显示：" + ex.Message);
            }
        }

        /// <summary>
        /// InitializeComponent must run first so the named XAML elements exist before anything else
        /// touches them.
        /// </summary>
        public PelleMexWindow() {
            InitializeComponent();
            StaticFunctionHelper.InitializationStaticVariableUtil();
            // Pack URIs with application:,,, resolve to resources compiled into the application
            // assembly, not to files on disk.
            imageBrush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/tab_normal.png", UriKind.Absolute));
            imageBrush.Stretch = Stretch.Fill;
            imageBrush_select.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/tab_select.png", UriKind.Absolute));
            imageBrush_select.Stretch = Stretch.Fill;
        }
        #region  窗口

        private IntPtr m_handle;
        private string m_startLoadPPT;
        private EvreDorSchoolWindow m_ownerWindow;
        private int m_resourceId;
        /// <summary>
        /// Static handles, shared by all window instances rather than kept per window.
        /// </summary>
        public static IntPtr wd_handle;
        public static IntPtr set_handle;

        /// <summary>
        /// Same bit value as WS_THICKFRAME further down (0x00040000), the style bit that gives a
        /// window a resizable border.
        /// </summary>
        public const int WS_SIZEBOX = 0x00040000;

        public double _width = (double)(1200), _height = (double)(720);//演示窗口的大小 分辨率最低要求是1200*720
        public double s_workareaw, s_workareah, s_workareatop, s_workarealef;//获取窗口工作区的大小
        public Microsoft.Office.Interop.PowerPoint.ShapeRange psp_dws;
        public System.Windows.Forms.Screen screen1;
        public static int max_flag = 0;

        /// <summary>
        /// System-menu command value for maximizing, sent as wParam with WM_SYSCOMMAND.
        /// </summary>
        public int SC_MAXIMIZE = 0xF030;

        public List<int> msglist = new List<int>();
        /// <summary>
        /// Static lock object, so locking on it serializes across all instances, not only within
        /// one window.
        /// </summary>
        public static object lock_obj = new object();

        public bool open_flag_sync = false;
        #endregion
        #region   窗体拖拽管理
        /// <summary>
        /// 窗体拖拽管理
        /// </summary>
        public Button addbtn_temp;//最上层的窗口
        #endregion
        #region  窗体拖拽
        /// <summary>
        /// Starting point and flag kept between mouse events while the window is dragged.
        /// </summary>
        private Point DragStart = new Point(0, 0);
        public bool Dragging = false;
        #endregion
        #region  变量
        private DoubleAnimation c_daListAnimation;
        public bool c_bState;//弹出框是否隐藏
        public ObservableCollection<object> ObservableObj = new ObservableCollection<object>();//写入工具列表界面的动态加载
        #endregion
        #region 模拟按下热键
        /// <summary>
        /// Win32 virtual-key codes. The letter keys share their ASCII upper-case values, so A=65,
        /// C=67, Y=89 and Z=90, and vbKeyZ repeats VK_Z.
        /// </summary>
        public const int VK_Z = 0x5A; // 90 Z键
        public const int VK_CONTROL = 0x11; // 17 CTRL键
        public const int VK_DOWN = 40; // 方向键↓
        public const int VK_UP = 38;// 方向键↑
        public const int KEYEVENTF_EXTENDEDKEY = 0;//键盘事件，如果指定了KEYEVENTF_EXTENDEDKEY标志，且dwExtraInfo中的参数不为空
        public const int KEYEVENTF_KEYUP = 2;//键盘事件，如果指定了KEYEVENTF_KEYUP标志，说明此时按键是放开，如果没有指定此键，那么此时按键是按下
        public const int VK_ESCAPE = 27;
        public const int VK_LCONTROL = 162;
        public const Int32 A = 65;
        public const Int32 C = 67;
        public const Int32 Z = 90;
        public const Byte vbKeyY = 89;
        public const byte vbKeyControl = 17;
        public const byte vbKeyZ = 90;
        #endregion
        #region 打开文件跳转界面

        public static RalvaRia.PelleMex.DSPLWindow.WindowOpen open_wd;
        public static RalvaRia.PelleMex.DSPLWindow.WindowOpenForAddCourseware open_course;
        public static RalvaRia.PelleMex.DSPLWindow.SubjectToolEditWindow open_edit;
        #endregion
        #region 关闭全部的界面
        //所有的私有变量
        private System.Windows.Window window;
        /// <summary>
        /// WS_CHILD marks a window as a child of its parent. GWL_STYLE (-16) is the GetWindowLong
        /// and SetWindowLong index for the normal style word.
        /// </summary>
        public const Int64 WS_CHILD = 0x40000000L;
        public const int GWL_STYLE = (-16);
        public const int SC_MOVE = 0xF010;
        #endregion
        #region  关闭提示信息
        private New_CourseWareWin newCourseWare;
        #endregion
        #region 支持多种格式打开路径
        public static Process proc;
        public bool del_flag;//判断是否删除原图片


        public System.Drawing.Image pic_dws;

        #endregion

        #region 系统资源管理
        public string imgFile = "";
        private string strLinkURL = "";
        private string strResID = "";
        private string strResName = "";
        private bool bFinsh;
        public PLWJsEvent pLWJsEvent = new PLWJsEvent();
        public RalvaRia.CalteLor.DSListViewSubjectToolUserControl listview;
        private bool bJSFunHave = false;
        private RalvaRia.CalteLor.DSCEFControl lession_broswer;
        private RalvaRia.CalteLor.DSCEFControl Res_broswer;
        private string strURLType = "";
        #endregion
        #region 公用方式
        /// <summary>
        /// Opaque brushes (alpha 255): a strong blue (1,120,224) for a pressed button, a light blue
        /// (126,206,244) for hover, and a fully transparent brush.
        /// </summary>
        SolidColorBrush m_BtnDownBlue = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, (byte)1, (byte)120, (byte)224));

        SolidColorBrush m_BtnEnterBlue = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 126, 206, 244));
        SolidColorBrush m_transparent = new SolidColorBrush(System.Windows.Media.Colors.Transparent);


        #endregion
        public Button cur_mainbtn;
        #region   受控允许监听变量
        public bool bEdit = true;
        #endregion
        #region 强制销毁
        public bool IsDisposed;
        #endregion
        #region 任务栏监听
        /// <summary>
        /// Extended style bit 0x80. A window that has it is not shown on the taskbar.
        /// </summary>
        public int WS_EX_TOOLWINDOW = 0x00000080;
        #endregion
        #region 教室教学
        public TeachingMainWindows teach_mainwindow;
        #endregion
        #region 显示抽题PPT
        internal bool show_flag_currentppt = false;
        internal int _startindex_currentppt = 0;
        #endregion
        #region 绘图板资源
        public string resourceName;
        #endregion
        #region 移除最大化和最小化按钮
        public const int MF_BYCOMMAND = 0x00000000;

        public const int GW_CHILD = 5;
        /// <summary>
        /// 8388608 is 0x00800000, the thin-border style bit. WS_CAPTION (0x00C00000) contains it
        /// together with the dialog-frame bit.
        /// </summary>
        public const int WS_BORDER = 8388608; // the window has a thin-line border
        public int old_style;
        public int pre_old_style;

        public const int WS_CAPTION = 0x00C00000; // WS_BORDER | WS_DLGFRAME  
        public const int WS_EX_WINDOWEDGE = 0x00000100;
        public const int WS_THICKFRAME = 0x00040000;
        public const int WS_OVERLAPPED = 0x00000000;
        #endregion

        #region 关闭确认弹出框

        /// <summary>
        /// Set to true at the end of CloseALLControl, after every presentation has been handled or
        /// the handling has failed.
        /// </summary>
        public bool close_flag = false;//判断是否显示窗口

        public bool close_flag_sure = false;//判断是否打开最后关闭确认框

        public bool isclose_welcome = true;//判断是否自动打开欢迎界面
        #endregion

        #region 窗口还原
        /// <summary>
        /// Holds the restored-size rectangle and the window state.
        /// </summary>
        private Rect rcnormal;
        public System.Windows.WindowState state;
        #endregion

        /// <summary>
        /// A WPF Popup does not follow its owner window when that window moves. Calling Popup's
        /// non-public HandleOpening on popup_source makes WPF work out the popup's position again.
        /// </summary>
        private void MainWindow_LocationChanged(object sender, EventArgs e) {
            try {
                // If the method cannot be found, GetMethod returns null and Invoke throws. The
                // catch below then logs the error and forces a layout pass instead.
                typeof(System.Windows.Controls.Primitives.Popup).GetMethod("HandleOpening", System.Reflection.BindingFlags.NonPublic |
                                                                     System.Reflection.BindingFlags.Instance).Invoke(this.popup_source, null);
            } catch (Exception ex) {
                InfoLog.write("弹出窗口显示位置监听命令执行：" + ex.Message);
                this.UpdateLayout();//如果失败的话强制更新监听窗口
            }
        }
        /// <summary>
        /// Only the lesson browser is disposed here. A failure during dispose is logged and does
        /// not stop the window from closing.
        /// </summary>
        private void MainWindow_Closed(object sender, EventArgs e) {
            try {
                if (lession_broswer != null) {
                    lession_broswer.Dispose();
                }
            } catch (Exception ex) {
                DSUtil.InfoLog.write("备课主界面强制销毁浏览器控件执行：" + ex.Message);
            }
        }

        /// <summary>
        /// 获取应用程序当前目录
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentDirectory() {
            // Returns the directory of the running executable, or an empty string if reading the
            // main module fails. For example, an executable at C:\App\bin\x.exe gives C:\App\bin.
            string sticsLocalPath = "";
            try {
                sticsLocalPath = Process.GetCurrentProcess().MainModule.FileName;
                //获取的上级目录就是这种stics\bin\debug
                sticsLocalPath = Directory.GetParent(sticsLocalPath).FullName;
            } catch (Exception ex) {
                DSUtil.InfoLog.write("执行获取当前运行目录方法时：" + ex.Message);
            }
            return sticsLocalPath;
        }
        #region 受控关闭时调用的方法
        /// <summary>
        /// 受控关闭时调用的方法
        /// </summary>
        public void CloseALLControl() {

            #region 判断是否为空
            // With no tab there are no presentations to check. The method returns before
            // close_flag is set.
            try {
                if (tab == null) {
                    DSUtil.InfoLog.write("备课界面关闭tab条时为空");
                    return;
                }
                if (tab != null && tab.pptApp != null) {
                    // Turns off PowerPoint's own alert dialogs, so only this window's prompts
                    // appear while presentations are checked and saved.
                    tab.pptApp.DisplayAlerts = PpAlertLevel.ppAlertsNone;
                }
            } catch (Exception ex) {
                DSUtil.InfoLog.write("执行备课主界面关闭方法准备时执行：" + ex.Message);
            }
            #endregion

            try {
                // Counts the presentations so the method can choose between the
                // single-presentation prompt and the per-presentation loop. With zero
                // presentations, neither branch runs.
                int pptCount = 0;
                foreach (var item in tab.list_Control) {
                    if (item is PPTUserControl) {
                        ++pptCount;
                    }
                }
                if (pptCount == 1) {
                    // With a single presentation the current control is checked first. If the
                    // current control is not a PPTUserControl, the one presentation in the list is
                    // used instead.
                    PPTUserControl pptC = tab.cur_control as PPTUserControl ?? tab.list_Control.OfType<PPTUserControl>().FirstOrDefault();

                    if (pptC != null) {
                        string ss = tab.pptApp.Name;
                        string name = pptC.Pres.Name;
                        #region 判断PPT是否是保存的
                        // PowerPoint's Saved flag is msoTrue when the presentation has no unsaved
                        // changes. In that case no prompt is shown and the presentation is
                        // reported straight away.
                        if (pptC.Pres.Saved == MsoTriState.msoTrue)//如果不是的话将会让进行保存
                        {
                            try {
                                if (pptC.Pres.Saved == MsoTriState.msoFalse) {
                                    pptC.Pres.Saved = MsoTriState.msoTrue;
                                }
                            } catch (Exception ex) {
                                InfoLog.write("切换ppt到事件：" + ex.Message);
                            }

                            // The single-presentation path identifies the document to the tab host
                            // by the Tag of _cur_btn when it is the current control, and otherwise
                            // by its Guid, as the multi-presentation path does.
                            tab.ParsingMessage("document_unmodifiabled", (pptC == tab.cur_control ? (_cur_btn).Tag.ToString() : pptC.Guid.ToString()), "", true);
                        } else {
                            // The prompt only appears while the window is visible. A hidden window
                            // skips it and drops through to marking the presentation saved, so
                            // unsaved changes are not offered for saving.
                            if (this.Visibility == Visibility.Visible)//当是显示状态时显示监听窗口，如果是隐藏/不显示状态是将不在打开窗口
                            {
                                ClosePromptWindow dp = new ClosePromptWindow(name, "这是谁的课件，你想") {
                                    Owner = this
                                };

                                dp.ShowDialog();
                                // Only the YesOrNo choice leads to the save-as dialog. Any other
                                // result goes straight to marking the presentation saved.
                                if (dp.C_type == Enumeration.CloseStates.YesOrNo) {
                                    try {
                                        if (tab != null) {
                                            //标记文档已经保存过
                                            tab.RecordSaved();
                                            ;
                                        }
                                        string nf = pptC.Pres.FullName;
                                        // Takes the text after the last backslash. For example,
                                        // D:\a\lesson.pptx has its last backslash at index 4, so
                                        // the result is lesson.pptx.
                                        string nm = nf.Substring(nf.LastIndexOf("\\") + 1, nf.Length - nf.LastIndexOf("\\") - 1);
                                        Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
                                        string filename = "";
                                        // FilterIndex is 1-based: index 1 selects *.pptx and index
                                        // 2 selects *.ppt. A name containing pptx picks the first
                                        // filter, and any other name picks the second.
                                        sfd.Filter = "PowerPoint演示文稿(*.pptx)|*.pptx|PowerPoint 演示文稿(*.ppt)|*.ppt";
                                        sfd.FileName = name;
                                        sfd.DefaultExt = nm;
                                        sfd.AddExtension = true;
                                        if (nm.Contains("pptx")) {
                                            sfd.FilterIndex = 1;
                                        } else {
                                            sfd.FilterIndex = 2;
                                        }
                                        sfd.RestoreDirectory = true;
                                        bool? result = sfd.ShowDialog();
                                        if (result == true) {
                                            filename = sfd.FileName.ToString();
                                            string fileext = filename.Substring(filename.LastIndexOf("\\") + 1, filename.Length - filename.LastIndexOf("\\") - 1);
                                            // The third SaveAs argument is EmbedTrueTypeFonts, set
                                            // to false here. ppSaveAsDefault lets PowerPoint
                                            // choose the format.
                                            pptC.Pres.SaveAs(filename, Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType.ppSaveAsDefault, Microsoft.Office.Core.MsoTriState.msoFalse);

                                            //让PPT线程停1秒
                                            System.Threading.Thread.Sleep(1000);
                                            if (tab != null) {
                                                tab.RecoverSaved();
                                            }
                                        }
                                    } catch (Exception ex) {
                                        // Save failures are logged and shown to the user.
                                        // Execution then continues to mark the presentation saved.
                                        InfoLog.write("课件另存为失败：" + ex.Message);
                                        System.Windows.MessageBox.Show("课件保存失败：" + ex.Message);
                                    }
                                }
                            }
                            // Sets PowerPoint's Saved flag so the presentation counts as
                            // unmodified whether or not the user saved it. The tab is then told
                            // with document_unmodifiabled.
                            try {
                                if (pptC.Pres.Saved == MsoTriState.msoFalse) {
                                    pptC.Pres.Saved = MsoTriState.msoTrue;
                                }
                            } catch (Exception ex) {
                                InfoLog.write("切换ppt到事件：" + ex.Message);
                            }
                            // The current presentation is identified by the Tag of _cur_btn, so a
                            // null _cur_btn here throws and is handled by the outer catch.
                            tab.ParsingMessage("document_unmodifiabled", (pptC == tab.cur_control ? (_cur_btn).Tag.ToString() : pptC.Guid.ToString()), "", true);
                        }
                        #endregion
                    }
                }
                #region  判断当前PPT为多个时
                else if (pptCount > 1) {
                    int count = 0;//判断一下是否为显示还是隐藏
                    object obj = tab.cur_control;
                    if (count == 0)//如果显示到前台的话会一个个的进行提示
                    {
                        // Loops over an array copy of list_Control. Changes made to the list while
                        // presentations are handled then cannot break a foreach over the list
                        // itself.
                        UserControl[] pptlist = new UserControl[tab.list_Control.Count];
                        tab.list_Control.CopyTo(pptlist);
                        foreach (var item in pptlist) {
                            if (item is PPTUserControl) {
                                PPTUserControl pptC_temp = item as PPTUserControl;
                                try {
                                    string tempstr = pptC_temp.Pres.Name;
                                    #region "论文中需要删除批注影响我们打开文件时触发，默认为否"
                                    try {
                                        // Sets RemovePersonalInformation to false. Errors are
                                        // ignored so that one presentation rejecting this does not
                                        // stop the rest of its handling.
                                        pptC_temp.Pres.RemovePersonalInformation = MsoTriState.msoFalse;
                                    } catch {}
                                    #endregion
                                    #region 判断是否是保存过的
                                    // Presentations without unsaved changes are reported at once,
                                    // and the loop moves on to the next one without any prompt.
                                    if (pptC_temp.Pres.Saved == MsoTriState.msoTrue)//当PPT文档没有保存过的时候将不在弹出弹框
                                    {
                                        try {
                                            if (pptC_temp.Pres.Saved == MsoTriState.msoFalse) {
                                                pptC_temp.Pres.Saved = MsoTriState.msoTrue;
                                            }
                                        } catch (Exception ex) {
                                            InfoLog.write("切换ppt到事件：" + ex.Message);
                                        }
                                        tab.ParsingMessage("document_unmodifiabled", (pptC_temp).Guid.ToString(), "", true);
                                        continue;
                                    }
                                    // As in the single-presentation path, a hidden window gets no
                                    // prompt. Each unsaved presentation is then only marked saved
                                    // and reported.
                                    if (this.Visibility == Visibility.Visible)//当是显示状态时显示监听窗口，如果是隐藏/不显示状态是将不在打开窗口
                                    {
                                        // One prompt is shown per unsaved presentation, in list
                                        // order. Each dialog is modal, so the next one appears
                                        // only after the previous one closes.
                                        var dp = new CloseSavePromptWindow(tempstr) {
                                            Owner = this
                                        };
                                        dp.ShowDialog();
                                        // Only YES (the sure button) opens the save-as dialog. Other
                                        // choices fall through to the forced Saved flag and the report below.
                                        if (dp.Statesbtn == Enumeration.CloseStates.YES) {
                                            try {
                                                if (tab != null) {
                                                    //标记文档已经保存过
                                                    tab.RecordSaved();
                                                    ;
                                                }
                                                // Works out the current file name and extension in
                                                // the same way as the single-presentation path. This
                                                // decides whether the dialog preselects the pptx or
                                                // the ppt filter.
                                                string nf = pptC_temp.Pres.FullName;
                                                string nm = nf.Substring(nf.LastIndexOf("\\") + 1, nf.Length - nf.LastIndexOf("\\") - 1);
                                                Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
                                                string filename = "";
                                                sfd.Filter = "PowerPoint演示文稿(*.pptx)|*.pptx|PowerPoint 演示文稿(*.ppt)|*.ppt";
                                                sfd.FileName = tempstr;
                                                sfd.DefaultExt = nm;
                                                sfd.AddExtension = true;
                                                if (nm.Contains("pptx")) {
                                                    sfd.FilterIndex = 1;
                                                } else {
                                                    sfd.FilterIndex = 2;
                                                }
                                                sfd.RestoreDirectory = true;
                                                bool? result = sfd.ShowDialog();
                                                if (result == true) {
                                                    filename = sfd.FileName.ToString();
                                                    string fileext = filename.Substring(filename.LastIndexOf("\\") + 1, filename.Length - filename.LastIndexOf("\\") - 1);
                                                    // Saves to the chosen path without embedding
                                                    // TrueType fonts. The one-second sleep follows
                                                    // before RecoverSaved is called.
                                                    pptC_temp.Pres.SaveAs(filename, Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType.ppSaveAsDefault, Microsoft.Office.Core.MsoTriState.msoFalse);
                                                    //让PPT线程停1秒
                                                    System.Threading.Thread.Sleep(1000);
                                                    if (tab != null) {
                                                        tab.RecoverSaved();
                                                    }
                                                }
                                            } catch (Exception ex) {
                                                InfoLog.write("课件另存为失败：" + ex.Message);
                                                System.Windows.MessageBox.Show("课件保存失败：" + ex.Message);
                                            }
                                        }
                                    }

                                    // Marks the presentation unmodified whatever the user chose.
                                    // An error here is logged, and the presentation is still
                                    // reported below.
                                    try {
                                        if (pptC_temp.Pres.Saved == MsoTriState.msoFalse) {
                                            pptC_temp.Pres.Saved = MsoTriState.msoTrue;
                                        }
                                    } catch (Exception ex) {
                                        InfoLog.write("切换ppt到事件：" + ex.Message);
                                    }
                                    // Unlike the single-presentation path, each presentation here
                                    // is identified by its Guid only. An exception anywhere for
                                    // one presentation is caught silently, and the loop carries on
                                    // with the next.
                                    tab.ParsingMessage("document_unmodifiabled", (pptC_temp).Guid.ToString(), "", true);
                                    #endregion
                                }
                                #region  异常监听忽略
                                catch (Exception) {
                                    //形如“<Error> RPC 调用已取消。”的异常代码为用户取消无需提示
                                }
                                #endregion
                            }
                        }
                        // Drops the snapshot array once every presentation has been processed.
                        pptlist = null;
                    }
                }
                #endregion
            }
            #region 异常监听
            catch (Exception ex) {
                // Catches failures from counting, the single-presentation path and the loop setup,
                // so execution still reaches close_flag below.
                InfoLog.write("执行监听每个PPT文档是否关闭并发送错误:" + ex.Message);
            }
            #endregion
            #region  关闭监听
            // Reached after the checks finish or an exception is caught, but not after the early
            // return taken when tab is null.
            close_flag = true;
            #endregion
        }
        #endregion
    }
}
