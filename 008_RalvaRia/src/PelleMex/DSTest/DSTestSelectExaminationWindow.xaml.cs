/*
 * Shows a web page in a hosted browser control, handles the page's question-insertion callbacks
 * and manages its own maximize, restore and drag behavior. Url must be set before the window
 * loads, because Window_Loaded copies it into the browser it creates. When a frame finishes
 * loading, a TestHandle object is exposed to page scripts. The page then calls back with base64
 * JSON question data, which is deserialized into QuestionCollection and passed to
 * AddResourceControl, after which the window closes itself. The `state` field and `rcnormal` track
 * maximized state and restore bounds separately from the WPF WindowState, and all resize paths
 * keep the browser's size in step with the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Forms;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.Enumeration;
using System.Runtime.Serialization;
using RalvaRia.CalteLor.Hander;
using Microsoft.Office.Interop.PowerPoint;
using RalvaRia.VSTOEditer;
using RalvaRia.CalteLor;
using System.Web;
using CefSharp;
using ICSharpCode.SharpZipLib.Zip;


namespace RalvaRia.PelleMex.DSTest
{
    /// <summary>
    /// Interaction logic for DSTestSelectExaminationWindow.xaml
    /// </summary>
    public partial class DSTestSelectExaminationWindow : Window
    {
        /// <summary>
        /// 初始化宽高
        /// </summary>
        public double s_workareaw;
        /// <summary>
        /// The constructor divides width and height by StaticVariableEnum.s_scale, but stores top
        /// and left as raw working-area values.
        /// </summary>
        public double s_workareah;
        public double s_workareatop;
        public double s_workarealef;
        /// <summary>
        /// 窗体未最大化前宽高
        /// </summary>
        public double _width = 1200;
        /// <summary>
        /// Preferred restore size, 1200x720, reduced in the constructor when the working area is
        /// smaller.
        /// </summary>
        public double _height = 720;
        /// <summary>
        /// 窗体未最大化前的范围
        /// </summary>
        private Rect rcnormal;
        /// <summary>
        /// 窗体放大状态
        /// </summary>
        public WindowState state;

        /// <summary>
        /// 加载的网页URL
        /// </summary>
        private string _url = "";


        /// <summary>
        /// 网页类
        /// </summary>
        public CalteLor.DSCEFControl web_browser;

        /// <summary>
        /// 本窗口句柄
        /// </summary>
        private IntPtr _handle;

        /// <summary>
        /// 添加课堂检测调用插入题目
        /// </summary>
        private AddResourceControl addResourceControl = null;

        /// <summary>
        /// 是否页面加载完成
        /// </summary>
        private bool browser_Loading = true;

        /// <summary>
        /// Measures the working area, fits the preferred size into it and centres a restore
        /// rectangle in it, then starts the window maximized. Example: a 1920x1040 working area at
        /// scale 1.5 gives 1280x693.33, so the width stays 1200, the height becomes 693.33, left is
        /// (1280-1200)/2 = 40 and top is 0.
        /// </summary>
        public DSTestSelectExaminationWindow()
        {
            InitializeComponent();
            _width = 1200;
            _height = 720;
            s_workareaw = System.Windows.Forms.SystemInformation.WorkingArea.Width / StaticVariableEnum.s_scale;
            s_workareah = System.Windows.Forms.SystemInformation.WorkingArea.Height / StaticVariableEnum.s_scale;
            s_workareatop = System.Windows.Forms.SystemInformation.WorkingArea.Top;
            s_workarealef = System.Windows.Forms.SystemInformation.WorkingArea.Left;
            m_maxpath.Visibility = Visibility.Hidden;
            m_restorepath.Visibility = Visibility.Visible;
            // Each dimension is clamped separately, so the restore rectangle never exceeds the
            // working area.
            if (s_workareaw < _width)
            {
                _width = s_workareaw;
            }
            if (s_workareah < _height)
            {
                _height = s_workareah;
            }
            // Caps the window at the scaled working area, so it cannot be resized beyond the space
            // the maximized layout uses.
            this.MaxWidth = s_workareaw;
            this.MaxHeight = s_workareah;
            // Centres the restore rectangle; after clamping, an offset is zero in any dimension
            // where the working area was smaller.
            double left = (s_workareaw - _width) / 2;
            double top = (s_workareah - _height) / 2;
            rcnormal = new Rect(left, top, _width, _height);
            // `state` still holds its default, WindowState.Normal, here, so MaxInitial always
            // takes its maximize branch on construction.
            MaxInitial(left, top);
        }
        /// <summary>
        /// 最大化初始
        /// </summary>
        /// <param name="left"></param>
        /// <param name="top"></param>
        private void MaxInitial(double left, double top)
        {
            try
            {
                // Fills the working area by setting Left/Top/Width/Height directly instead of
                // WindowState. The title bar shows the restore icon, and the next toggle returns
                // to rcnormal.
                if (state == WindowState.Normal)
                {
                    state = WindowState.Maximized;
                    rcnormal = new Rect(left, top, _width, _height);
                    this.Left = s_workarealef;
                    this.Top = s_workareatop;
                    this.Width = s_workareaw;
                    this.Height = s_workareah;
                    m_maxpath.Visibility = Visibility.Hidden;
                    m_restorepath.Visibility = Visibility.Visible;
                    this.MaxHeight = s_workareah;
                }
                this.UpdateLayout();
            }
            catch (Exception ex)
            {
                InfoLog.write("题目选择窗口最大化初始异常" + ex.Message, true);
            }
            // Runs even when the block above threw, so layout is refreshed either way.
            this.UpdateLayout();
        }

        /// <summary>
        /// 当宽高改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // web_browser exists only after Window_Loaded, so size changes before that only resize
            // the window.
            if (web_browser != null)
            {
                web_browser.Width = this.Width;
                web_browser.Height = this.Height;
            }
        }

        /// <summary>
        /// Also compared with StaticURL.strClassroomTestURL in the question callback. Changing it
        /// after load does not reach the browser.
        /// </summary>
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        /// <summary>
        /// Zero until Window_Loaded reads it from the window's HwndSource.
        /// </summary>
        public IntPtr Handle
        {
            get { return _handle; }
            internal set { _handle = value; }
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The HwndSource exists only once the window is shown, which is why this is done
                // in Loaded and not in the constructor.
                Handle = ((HwndSource)PresentationSource.FromVisual(this)).Handle;
                web_browser = new CalteLor.DSCEFControl();
                web_browser.URL = Url;
                web_browser.Margin = new Thickness(0, 0, 0, 0);
                web_browser.Width = this.Width;
                // Division binds before subtraction, so 25/s_scale is removed. At scale 1.25 the
                // browser is 20 units shorter than the window.
                web_browser.Height = this.Height - 25 /StaticVariableEnum.s_scale;
                // The frame-load-end event is what registers the script object, so the page cannot
                // call back before it fires.
                web_browser.UCFrameLoadEnd += Web_browser_UCFrameLoadEnd;
                web_browser.OnLoadEnd += Web_browser_OnLoadEnd;
                web_browser.LoadingStateChangedEvent += Web_browser_LoadingStateChangedEvent;
                sp_broswer.Children.Add(web_browser);
                // Both question handlers use this instance, so it must exist before the page
                // invokes them.
                addResourceControl = new AddResourceControl();
            }
            catch (Exception ex)
            {
                InfoLog.write("题目选择窗口加载异常" + ex.Message, true);
            }
        }
        /// <summary>
        /// 页面加载绑定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Web_browser_LoadingStateChangedEvent(object sender, LoadingStateChangedEventArgs e)
        {
            // Mirrors the browser's IsLoading flag on every loading-state change.
            browser_Loading = e.IsLoading;
        }
        /// <summary>
        /// 页面加载完成事件
        /// </summary>
        /// <param name="browserControl"></param>
        /// <param name="frameLoadEndArgs"></param>
        private void Web_browser_OnLoadEnd(object browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {
        }

        /// <summary>
        /// 客户端加载完成后调用API接口（添加课堂检测题目）
        /// </summary>
        private void Web_browser_UCFrameLoadEnd()
        {
            // A new handle is built and registered on each frame-load-end, wired to this window's
            // two callbacks.
            TestHandle handle = new TestHandle();
            handle.OwnerWindow = this;
            handle.addTesthandler += Subjecttoolcall_addTesthandler;
            handle.GetWidthAndHightHandle += TestHandle_GetWidthAndHightHandle;
            // Page scripts reach the handle under the name "TestHandle".
            web_browser.RegJavascript("TestHandle", handle);
        }

        /// <summary>
        /// 获取课件的宽高
        /// </summary>
        /// <returns></returns>
        private string TestHandle_GetWidthAndHightHandle()
        {
            // Fallback 720x576 is returned whenever the presentation cannot be read, because the
            // catch below swallows the failure.
            int height = 576;
            int width = 720;
            try
            {
                // The casts truncate fractional slide sizes. For example, 960.0 by 540.0 returns
                // "960,540".
                width = (int)PelleMexWindow.tab.pptApp.ActivePresentation.PageSetup.SlideWidth;
                height = (int)PelleMexWindow.tab.pptApp.ActivePresentation.PageSetup.SlideHeight;
            }
            catch (Exception e)
            {
            }
            return width + "," + height;
        }
        /// <summary>
        /// 课堂D的添加课堂检测事件绑定
        /// </summary>
        /// <param name="questionData">题目数据</param>
        private void Subjecttoolcall_addTesthandler(string questionData)
        {
            try
            {
                // Decodes the base64 argument to a string, then deserializes that string as JSON
                // into a QuestionCollection.
                var questions = (QuestionCollection)StaticFunctionHelper.Serializerjson(StaticFunctionHelper.Base64ToStr(questionData), typeof(QuestionCollection));
                // A null Type throws here and lands in the catch, so nothing is inserted and the
                // window stays open.
                if (questions.Type.Equals("nomargin"))
                {
                    //查看课堂检测
                    if (Url.Equals(StaticURL.strClassroomTestURL))
                    {
                        // Only for the classroom-test URL: the collection's ShowUrl is inserted as
                        // a PNG hyperlink of type QUESTION. For other URLs this branch inserts
                        // nothing but still closes the window.
                        string ShowUrl = questions.ShowUrl;
                        InfoLog.write("查看课堂检测地址" + ShowUrl, true);
                        addResourceControl.AddinPngHyperLinkAPI(ShowUrl, SourceType.QUESTION);
                    }
                }
                else
                {
                    // InsertQuestion runs on a pool task, and this thread blocks until it
                    // finishes. That task in turn waits on the dispatcher, so WaitAll returns only
                    // after insertion completes.
                    List<Task> taskList = new List<Task>();
                    Task InsertQuestionTask = Task.Factory.StartNew(InsertQuestion, questions.List);
                    taskList.Add(InsertQuestionTask);
                    Task.WaitAll(taskList.ToArray());
                }
                // Closing is queued at Background priority after either branch. It is skipped if
                // any step above throws.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(delegate
                {
                    this.UpdateLayout();
                    this.Close();
                }));
            }
            catch (Exception ex)
            {
                InfoLog.write("课件题目调用接口添加课堂检测异常：" + ex.Message, true);
            }
        }
        /// <summary>
        /// 插入课堂检测题目方法
        /// </summary>
        /// <param name="obj"></param>
        public void InsertQuestion(object obj)
        {
            // `as` yields null when the state object is not a List<Question>, and that null is
            // passed on as is.
            List<Question> lque = obj as List<Question>;
            // Invoke is synchronous, so the calling task stays blocked until the UI thread has run
            // the insertion.
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate
            {
                addResourceControl.AddinInsertTestHyperLinkAPI(lque);
            }));
        }
        private void Border_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void Window_StateChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 放大按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Max_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Toggles on the `state` field, not WindowState. Maximizing first saves the current
            // bounds into rcnormal, and restoring puts exactly those bounds back. The browser is
            // resized in both directions.
            if (this.state == WindowState.Normal)
            {
                state = WindowState.Maximized;
                rcnormal = new Rect(this.Left, this.Top, this.Width, this.Height);
                this.Left = s_workarealef;
                this.Top = s_workareatop;
                this.Width = s_workareaw;
                this.Height = s_workareah;
                web_browser.Width = this.Width;
                web_browser.Height = this.Height;
                m_maxpath.Visibility = Visibility.Hidden;
                m_restorepath.Visibility = Visibility.Visible;
                // WindowState is set after the manual bounds so the window reports the matching
                // state.
                this.WindowState = System.Windows.WindowState.Maximized;
            }
            else if (this.state == WindowState.Maximized)
            {
                state = WindowState.Normal;
                this.Left = this.rcnormal.Left;
                this.Top = this.rcnormal.Top;
                this.Width = this.rcnormal.Width;
                this.Height = this.rcnormal.Height;
                web_browser.Width = this.Width;
                web_browser.Height = this.Height;
                m_maxpath.Visibility = Visibility.Visible;
                m_restorepath.Visibility = Visibility.Hidden;
                this.WindowState = System.Windows.WindowState.Normal;
            }
            this.UpdateLayout();
        }

        //关闭按钮
        private void Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Closing raises Window_Closing, which disposes the browser.
            this.Close();
        }

        //缩小按钮
        private void Min_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Leaves the `state` field unchanged, so after un-minimizing the maximize toggle
            // continues from the earlier state.
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        ///放大窗口方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _menu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A double-click toggles exactly like Max_Btn_Click. A single press only arms
            // dragging, and only while the window is in the Normal state.
            if (e.ClickCount == 2)
            {
                if (this.state == WindowState.Normal)
                {
                    state = WindowState.Maximized;
                    rcnormal = new Rect(this.Left, this.Top, this.Width, this.Height);
                    this.Left = s_workarealef;
                    this.Top = s_workareatop;
                    this.Width = s_workareaw;
                    this.Height = s_workareah;
                    web_browser.Width = this.Width;
                    web_browser.Height = this.Height;
                    m_maxpath.Visibility = Visibility.Hidden;
                    m_restorepath.Visibility = Visibility.Visible;
                    this.WindowState = System.Windows.WindowState.Maximized;
                }
                else if (this.state == WindowState.Maximized)
                {
                    state = WindowState.Normal;
                    this.Left = this.rcnormal.Left;
                    this.Top = this.rcnormal.Top;
                    this.Width = this.rcnormal.Width;
                    this.Height = this.rcnormal.Height;
                    web_browser.Width = this.Width;
                    web_browser.Height = this.Height;
                    m_maxpath.Visibility = Visibility.Visible;
                    m_restorepath.Visibility = Visibility.Hidden;
                    this.WindowState = System.Windows.WindowState.Normal;
                }
                this.UpdateLayout();
            }
            else
            {
                if (e.ButtonState == MouseButtonState.Pressed && this.state == System.Windows.WindowState.Normal)
                {
                    // Read by DockPanel_MouseMove and cleared when the left button is released
                    // over the title bar.
                    Dragging = true;
                }
            }
        }

        //标题栏鼠标弹起状态
        private void DockPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Dragging = false;
        }

        //拖动窗体
        private void DockPanel_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // DragMove needs the left button held, so both the button check and the flag are
            // required. Any exception it still throws is logged instead of propagating.
            if (e.LeftButton == MouseButtonState.Pressed && Dragging)
            {
                try
                {
                    this.DragMove();
                }
                catch (Exception ex)
                {
                    InfoLog.write("题目选择窗口拖动异常" + ex.Message, true);
                }
            }
        }

        /// <summary>
        /// Set by a single title-bar press in the Normal state and cleared on mouse-up.
        /// </summary>
        public bool Dragging;

        /// <summary>
        /// 窗口关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // If Loaded failed before creating the browser, web_browser is null, and the
                // resulting exception is caught and logged here.
                web_browser.Dispose();
            }
            catch (Exception ex)
            {
                InfoLog.write("题目窗口关闭异常" + ex.Message, true);
            }
        }
    }
    /// <summary>
    /// DataMember sits on the private fields, so a data-contract serializer maps the JSON keys to
    /// the lowercase field names. The public properties only wrap those fields.
    /// </summary>
    [DataContract]
    public class QuestionCollection
    {
        [DataMember]
        private string success;
        [DataMember]
        private string type;
        [DataMember]
        private string editUrl;
        [DataMember]
        private string jiheID;
        [DataMember]
        private string showUrl;
        [DataMember]
        private List<Question> list;
        [DataMember]
        private string queTotalNum;

        public string Success { get => success; set => success = value; }
        public string Type { get => type; set => type = value; }
        public string EditUrl { get => editUrl; set => editUrl = value; }
        public string JiheID { get => jiheID; set => jiheID = value; }
        public List<Question> List { get => list; set => list = value; }
        public string ShowUrl { get => showUrl; set => showUrl = value; }
        public string QueTotalNum { get => queTotalNum; set => queTotalNum = value; }
    }

    /// <summary>
    /// One question entry, mapped by the same field-level contract. Its sizes arrive as strings,
    /// not numbers.
    /// </summary>
    [DataContract]
    public class Question
    {
        [DataMember]
        private string editUrl;
        [DataMember]
        private string jiheID;
        [DataMember]
        private string pngData;
        [DataMember]
        private string pngWidth;
        [DataMember]
        private string pngHeight;
        [DataMember]
        private string showUrl;

        public string JiheID { get => jiheID; set => jiheID = value; }
        public string PngData { get => pngData; set => pngData = value; }
        public string PngWidth { get => pngWidth; set => pngWidth = value; }
        public string PngHeight { get => pngHeight; set => pngHeight = value; }
        public string ShowUrl { get => showUrl; set => showUrl = value; }
        public string EditUrl { get => editUrl; set => editUrl = value; }
    }
}
