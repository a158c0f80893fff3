/*
 * Hosts a CefSharp WinForms browser inside this WPF user control through the host element
 * wf_broswer. The browser is created once, on the first Loaded event, with the URL and
 * DownloadHandler set beforehand. Its load-start, load-end and loading-state events are passed on
 * through the control's own events. Callers then load addresses, run script with or without a
 * result callback, register .NET objects for script, reload, stop, zoom and dispose through this
 * control. LTLoadedComplete is set whenever a frame finishes loading and is cleared by ResetValue.
 * Methods that use web_browser without a null check need Loaded to have created it first.
 */
using CefSharp;
using System;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Threading;
using RalvaRia.CalteLor.Hander;
using CefSharp.WinForms;
using RalvaRia.ObteRix;

namespace RalvaRia.CalteLor
{
    /// <summary>
    /// DSCEFControl.xaml 的交互逻辑
    /// </summary>
    public partial class DSCEFControl : UserControl
    {
        /// <summary>
        /// Stays null until UserControl_Loaded creates it; the null check there means a second
        /// Loaded event does not build another browser.
        /// </summary>
        public ChromiumWebBrowser web_browser;
        /// <summary>
        /// Passed to the browser constructor only, so it must be set before the control loads;
        /// after that, use LoadURL to change the page.
        /// </summary>
        public string URL;
        public DSCEFControl()
        {

            // An empty address creates the browser without a page to load.
            this.URL = string.Empty;
            InitializeComponent();

        }
        /// <summary>
        /// UCFrameLoadEnd is raised once, during creation in UserControl_Loaded, right after the
        /// handlers are wired; it is not tied to the browser's FrameLoadEnd.
        /// </summary>
        public delegate void DUCFrameLoadEnd();
        public event DUCFrameLoadEnd UCFrameLoadEnd;
        /// <summary>
        /// OnLoadEnd is raised from the browser's FrameLoadEnd for every frame that finishes,
        /// sub-frames included, on CefSharp's thread rather than the WPF dispatcher, so subscribers
        /// must marshal before they touch WPF elements.
        /// </summary>
        public delegate void DOnLoadEnd(object browserControl, FrameLoadEndEventArgs frameLoadEndArgs);
        public event DOnLoadEnd OnLoadEnd;
        /// <summary>
        /// Builds and wires the browser on first load; order matters because every handler and the
        /// script object are attached before the browser is placed in the host and shown.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (web_browser == null)
                {
                    InfoLog.write("init begin.", true);

                    this.web_browser = new ChromiumWebBrowser(this.URL);

                    // 设置事件处理器等功能
                    web_browser.LifeSpanHandler = new LifeSpanHandler();
                    web_browser.LoadHandler = new LoadHandler();
                    web_browser.RequestHandler = new RequestHandler();
                    web_browser.DragHandler = new DragHandler();
                    web_browser.DisplayHandler = new DisplayHandller();
                    web_browser.JsDialogHandler = new JsDialogHandler();
                    web_browser.MenuHandler = new MenuHandler();
                    // Uses the owner's handler when it implements IDownloadHandler; any other
                    // value, null included, falls back to a new DownloadHandler.
                    web_browser.DownloadHandler = DownloadHandler as IDownloadHandler ?? new DownloadHandler();
                    //加载事件
                    web_browser.FrameLoadStart += Web_browser_FrameLoadStart;
                    web_browser.IsBrowserInitializedChanged += Web_browser_IsBrowserInitializedChanged1;
                    // FrameLoadEnd arrives off the UI thread, so focus is given through the
                    // WinForms control's Invoke, and only while the browser is not disposed.
                    web_browser.FrameLoadEnd += (s, args) =>
                    {
                        ChromiumWebBrowser browser = s as ChromiumWebBrowser;
                        if (browser != null && !browser.IsDisposed)
                        {
                            browser.Invoke(new Action(() =>
                            {
                                browser.Focus();
                            }));

                        }
                        // Set for each frame, so a finished sub-frame also marks the page as
                        // loaded.
                        LTLoadedComplete = true;
                        if (OnLoadEnd != null)
                        {
                            OnLoadEnd(s, args);
                        }
                    };
                    if (UCFrameLoadEnd != null)
                    {
                        UCFrameLoadEnd();
                    }

                    // Exposes a JSEvent instance to page script as DSCEFApp, with member names
                    // kept exactly as written in .NET; this is done before the browser enters the
                    // host, that is before its underlying browser exists.
                    web_browser.RegisterJsObject("DSCEFApp", new JSEvent(), new BindingOptions() { CamelCaseJavascriptNames = false });

                    this.web_browser.Dock = System.Windows.Forms.DockStyle.Fill;

                    //用于浏览器显示
                    this.wf_broswer.Child = this.web_browser;
                    web_browser.LoadingStateChanged += Web_browser_LoadingStateChanged;
                }
                else
                {
                    InfoLog.write("already init!!", true);
                }
            }
            catch (Exception ce)
            {
                // Failures are only logged; if web_browser was already assigned, a later Loaded
                // will not try the setup again.
                InfoLog.write("cef init error." + ce.Message, true);
            }
        }

        /// <summary>
        /// Once the browser reports it is initialized, it logs the address, reloads the page and
        /// asks for a repaint of the view; a false value only logs.
        /// </summary>
        private void Web_browser_IsBrowserInitializedChanged1(object sender, IsBrowserInitializedChangedEventArgs e)
        {
            try
            {
                bool newValue = e.IsBrowserInitialized;

                InfoLog.write("Web_browser_IsBrowserInitializedChanged:" + newValue.ToString(), true);

                if (newValue)
                {
                  
                    // sender is expected to be the browser; if the cast gives null, the next line
                    // throws and the catch logs it.
                    ChromiumWebBrowser browser = sender as ChromiumWebBrowser;
                    InfoLog.write("URL" + browser.Address, true);
                    var frameRate = browser.GetBrowserHost().WindowlessFrameRate;
                    browser.GetBrowser().Reload();
                    //重绘浏览器
                    web_browser.GetBrowser().GetHost().Invalidate(PaintElementType.View);
                }
            }
            catch (Exception ce)
            {
                InfoLog.write("cef Web_browser_IsBrowserInitializedChanged error." + ce.Message + "," + ce.StackTrace, true);
            }
        }
        public delegate void DLoadingStateChanged(object sender, LoadingStateChangedEventArgs e);
        public event DLoadingStateChanged LoadingStateChangedEvent;
        /// <summary>
        /// Passes the browser's loading-state change on unchanged, with the original sender, on the
        /// thread the browser raised it.
        /// </summary>
        private void Web_browser_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            if (LoadingStateChangedEvent != null)
            {
                LoadingStateChangedEvent(sender, e);
            }
        }
        public delegate void DOnLoadStart(object sender, FrameLoadStartEventArgs e);
        public event DOnLoadStart OnLoadStart;
        /// <summary>
        /// Same steps as the handler above, but it reads the new value by parsing its text, so only
        /// "True" or "False" pass; any other value throws and is logged.
        /// </summary>
        private void Web_browser_IsBrowserInitializedChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            try
            {
                bool newValue = bool.Parse(e.NewValue.ToString());

                InfoLog.write("Web_browser_IsBrowserInitializedChanged:" + newValue.ToString(), true);

                if (newValue)
                {
                    ChromiumWebBrowser browser = sender as ChromiumWebBrowser;
                    InfoLog.write("URL" + browser.Address, true);
                    var frameRate = browser.GetBrowserHost().WindowlessFrameRate;
                    browser.GetBrowser().Reload();
                    //重绘浏览器
                    web_browser.GetBrowser().GetHost().Invalidate(PaintElementType.View);
                }
            }
            catch (Exception ce)
            {
                InfoLog.write("cef Web_browser_IsBrowserInitializedChanged error." + ce.Message + "," + ce.StackTrace, true);
            }
        }
        /// <summary>
        /// Passes frame-load start on to OnLoadStart subscribers with the browser as sender.
        /// </summary>
        private void Web_browser_FrameLoadStart(object sender, FrameLoadStartEventArgs e)
        {
            if (OnLoadStart != null)
            {
                OnLoadStart(sender, e);
            }
        }
        /// <summary>
        /// 返回浏览器初始化状态
        /// </summary>
        public bool IsBrowserInitialized()
        {
            // Needs UserControl_Loaded to have created the browser first.
            return web_browser.IsBrowserInitialized;
        }

        /// <summary>
        /// //输入字体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnPreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            try
            {
                string text = e.Text;
                for (int i = 0; i < text.Length; i++)
                { //字符串处理
                    char ch = text[i];
                }
                // Marking the event handled stops this text input from travelling on to later
                // handlers.
                e.Handled = true;
            }
            catch (Exception ce)
            {
                InfoLog.write("openjs error." + ce.Message, true);
            }
        }
        /// <summary>
        /// 判断是否为中文
        /// </summary>
        /// <param name="Text"></param>
        public bool IsChinese(string Text)
        {
            // For example, "ab" gives 2 bytes for 2 characters and returns false, while under a
            // double-byte code page such as 936, "a中" gives 3 bytes for 2 characters and returns
            // true; a null Text throws.
            byte[] bytes = System.Text.Encoding.Default.GetBytes(Text);
            // True when the text takes more bytes than characters in the system default code page,
            // that is when it holds a character of two or more bytes, such as a Chinese one; the result
            // depends on that code page.
            if (bytes.Length > Text.Length)
            {
                return true;
            }
            return false;
        }
        //执行js
        public delegate void DEvaluateCallBack(string res);

        /// <summary>
        /// Being async void, callers cannot await it and it reports only through callBack; errors
        /// are logged, not thrown. If the script returns a function, that function is called once
        /// with a fixed string and its result is reported instead. A failed run reports the error
        /// message, and a null result reports the text "null".
        /// </summary>
        public async void EvaluateJavaScript(string s, DEvaluateCallBack callBack)
        {
            try
            {
                JavascriptResponse res = await web_browser.EvaluateScriptAsync(s);
                if (res.Success && res.Result is IJavascriptCallback)
                {
                    res = await ((IJavascriptCallback)res.Result).ExecuteAsync("callback data!");
                }
                string resstr;
                if (!res.Success)
                    resstr = res.Message;
                else
                    resstr = (res.Result == null) ? "null" : res.Result.ToString();
                if (callBack != null)
                    callBack(resstr);
            }
            catch (Exception ce)
            {
                InfoLog.write("EvaluateJavaScript:" + ce.Message, true);
                InfoLog.write("EvaluateJavaScript:" + ce.Message, true);
            }
        }

        //执行js
        public delegate void DEvaluateCallBackObj(object res);

        /// <summary>
        /// Like EvaluateJavaScript, but it hands back the result object as CefSharp converted it,
        /// with no call of returned functions; failure gives the message string and null gives the
        /// string "null", so the callback cannot tell these apart from real strings.
        /// </summary>
        public async void EvaluateJavaScriptObj(string s, DEvaluateCallBackObj callBack)
        {
            try
            {
                JavascriptResponse res = await web_browser.EvaluateScriptAsync(s);

                object resstr;
                if (!res.Success)
                    resstr = res.Message;
                else
                    resstr = (res.Result == null) ? "null" : res.Result;
                if (callBack != null)
                    callBack(resstr);
            }
            catch (Exception ce)
            {
                InfoLog.write("EvaluateJavaScript:" + ce.Message, true);
            }
        }

        public void ExecuteJavascript(string s)
        {
            try
            {
                // Invoke runs the block on the control's dispatcher and waits for it, so this can
                // be called from any thread; the script is dropped without notice until the
                // browser exists and is initialized.
                this.Dispatcher.Invoke(new Action(() => {
                    if (web_browser != null && web_browser.IsBrowserInitialized)
                    {
                        try
                        {
                            // Fire-and-forget: no result comes back, and script errors stay inside
                            // the page.
                            web_browser.ExecuteScriptAsync(s);
                        }
                        catch (Exception ce)
                        {
                            InfoLog.write("JscRecord invoke error." + ce.Message, true);
                        }
                    }
                }));

            }
    catch (Exception ce)
            {
                InfoLog.write("ExecuteJavascript invoke error." + ce.Message, true);
                InfoLog.write("ExecuteJavascript invoke error." + ce.Message, true);
            }
        }


        /// <summary>
        /// 加载地址
        /// </summary>
        /// <param name="url"></param>
        public void LoadURL(string url)
        {
            // Does nothing before the browser is initialized; set URL instead before the control
            // loads.
            if (web_browser != null && web_browser.IsBrowserInitialized)
            {
                   web_browser.Load(url);
            }
        }
        /// <summary>
        /// 注册事件
        /// </summary>
        /// <param name="jsObject"></param>
        /// <param name="CallClass"></param>
        public void RegJavascript(String jsObject, object CallClass)
        {
            // Does nothing when the browser has not been created yet.
            if (web_browser != null)
            {
                web_browser.RegisterJsObject(jsObject, CallClass, new CefSharp.BindingOptions() { CamelCaseJavascriptNames = false });
            }
        }
        //移动时刷新
        public void NotiyMoveOrResizeStarted()
        {
            // Forces a repaint of the view; needs the browser to exist.
            web_browser.GetBrowser().GetHost().Invalidate(PaintElementType.View);
        }
        /// <summary>
        /// 销毁
        /// </summary>
        public void Dispose()
        {
            // Queued at Background priority, but Invoke still blocks the caller until the block
            // has run on the dispatcher.
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate {
                try
                {
                    try
                    {
                        // It stops loading, closes the browser without forcing it, and then
                        // disposes the control; nothing happens when the browser was never
                        // created.
                        if (web_browser != null && web_browser.GetBrowser()!=null)
                        {
                            web_browser.GetBrowser().StopLoad();
                            web_browser.GetBrowser().CloseBrowser(false);
                            web_browser.Dispose();
                        }
                    }
                    catch (Exception ce)
                    {
                        InfoLog.write("web_browser.Dispose:" + ce.Message, true);
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("Dispose invoke error." + ex.Message, true);
                    InfoLog.write("Dispose invoke error." + ex.Message, true);
                }
           
            }));
        }
        /// <summary>
        /// 判断浏览器是否已经回收了
        /// </summary>
        /// <returns></returns>
        public bool IsDispose()
        {
            // An uncreated browser counts as disposed.
            if (web_browser == null)
            {
                return true;
            }
            else
            {
                return web_browser.IsDisposed;
            }
        }

        /// <summary>
        /// Copies the control's Height and Width, cut to whole numbers (300.7 becomes 300), onto
        /// both the host and the browser.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if(web_browser != null)
            {
                wf_broswer.Height = (int)Height;
                wf_broswer.Width = (int)Width;
                web_browser.Height = (int)Height;
                web_browser.Width = (int)Width;
            }
        }

        /// <summary>
        /// 更新浏览器
        /// </summary>
        public void UpdataBroswer()
        {
            // Tells CEF the view was resized and is shown again, repaints it and gives it focus;
            // errors are logged.
            if (web_browser != null)
            {
                try
                {
                    web_browser.GetBrowserHost().WasResized();
                    web_browser.GetBrowserHost().WasHidden(false);

                    //重绘浏览器
                    web_browser.GetBrowser().GetHost().Invalidate(PaintElementType.View);

                    web_browser.Focus();
                }
                catch (Exception ce)
                {
                    InfoLog.write("web_browser update:" + ce.Message + "," + ce.StackTrace, true);
                }
            }
        }

        /// <summary>
        /// 结束当前界面的加载
        /// </summary>
        public void StopLoad()
        {
            try
            {
                // Needs the browser to exist; the exception is logged otherwise.
                web_browser.Stop();
            }
            catch (Exception ce)
            {
                InfoLog.write("web_browser StopLoad:" + ce.Message, true);
            }
        }
        /// <summary>
        /// 重新加载
        /// </summary>
        public void ReLoad()
        {
            try
            {
                // A normal reload that may use cached content.
                web_browser.Reload();
            }
            catch (Exception ce)
            {
                InfoLog.write("web_browser StopLoad:" + ce.Message, true);
            }
        }
        /// <summary>
        /// 重新加载
        /// </summary>
        public void ReLoad(bool flag)
        {
            try
            {
                // Reloads while bypassing the cache.
                web_browser.Reload(true);
            }
            catch (Exception ce)
            {
                InfoLog.write("web_browser StopLoad:" + ce.Message, true);
            }
        }
        /// <summary>
        /// 定制浏览器缩放比例
        /// </summary>
        /// <param name="value"></param>
        public void Zoom(double value)
        {
            if (web_browser != null)
            {
                // Sets the CEF zoom level, where 0 is the default size; it does nothing before the
                // browser is created.
                web_browser.SetZoomLevel(value);
            }
        }
        /// <summary>The download handler the owner gives the browser before it is created (the
        /// browser keeps its own DownloadHandler when this is not an IDownloadHandler).</summary>
        public object DownloadHandler { get; set; }

        /// <summary>True once a page has finished loading; the owner clears it with ResetValue.</summary>
        public bool LTLoadedComplete { get; set; }

        /// <summary>Loads the page again from its start, for the next round.</summary>
        public void ResetValue()
        {
            // The flag is cleared before reloading, so the FrameLoadEnd that follows the reload
            // sets it again.
            LTLoadedComplete = false;
            ReLoad();
        }

        /// <summary>Passes a message (JSON with the function and its parameter) to the page.</summary>
        public void JsExecute(string json)
        {
            // The JSON is inserted as is, so {"a":1} becomes NotifyFrameMessage({"a":1}); it must
            // be a valid script expression, and it is dropped before the browser is initialized.
            ExecuteJavascript("NotifyFrameMessage(" + json + ")");
        }

        /// <summary>
        /// Only passes rendering on to the base control.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
        }
    }
}
