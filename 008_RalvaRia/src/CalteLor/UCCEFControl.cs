/*
 * Hosts a Chromium browser inside a WinForms user control and wraps it with navigation, script,
 * zoom, repaint and disposal methods. The browser is not built in the constructor but in the Load
 * handler, using strUrl as its start address, with a set of handler objects attached and a script
 * object registered under "RealDesk". Browser events are passed on to subscribers through custom
 * events backed by private delegate fields. Most methods work on web_browser, which stays null
 * until Load has run, so several of them check for null or initialization first and do nothing
 * otherwise.
 */
using CefSharp;
using CefSharp.WinForms;
using RalvaRia.CalteLor.Hander;
using RalvaRia.ObteRix;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Windows.Forms;

namespace RalvaRia.CalteLor
{
    /// <summary>
    /// 这个控件实现google的内核控件
    /// </summary>
    public class UCCEFControl : UserControl
    {
        /// <summary>
        /// 网页加载完之后的通知
        /// </summary>
        public delegate void DOnLoadEnd(object browserControl, FrameLoadEndEventArgs frameLoadEndArgs);
        /// <summary>
        /// Null until UserControl4_Load creates it, so IsDispose reports true and the null-checked
        /// methods do nothing before the control is first loaded.
        /// </summary>
        private ChromiumWebBrowser web_browser;
        /// <summary>
        /// Read only once, when Load creates the browser; changing it afterwards has no effect, and
        /// later navigation goes through LoadURL.
        /// </summary>
        public string strUrl = "about:blank";

        public delegate void DUCFrameLoadEnd();
        /// <summary>
        /// Backs UCFrameLoadEnd, which in this code is raised once from the Load handler and not
        /// when a page finishes loading.
        /// </summary>
        DUCFrameLoadEnd dOnLoadEnd;
        public event DUCFrameLoadEnd UCFrameLoadEnd
        {
            add
            {
                dOnLoadEnd += value;
            }
            remove
            {
                dOnLoadEnd -= value;
            }
        }

        /// <summary>
        /// Backs OnLoadEnd and is invoked from GenetrateFameLoadEnd. CefSharp raises FrameLoadEnd
        /// once per frame and on its own thread, so a page with iframes notifies several times and
        /// subscribers that touch WinForms controls need to marshal with Invoke.
        /// </summary>
        DOnLoadEnd dOnLoadEnd1;
        public event DOnLoadEnd OnLoadEnd
        {
            add
            {
                dOnLoadEnd1 += value;
            }
            remove
            {
                dOnLoadEnd1 -= value;
            }
        }

        public UCCEFControl()
        {
            InitializeComponent();
            // Load fires once, before the control is first shown, which delays creating the
            // browser until the control is about to appear.
            this.Load += UserControl4_Load;
            
        }

        private void UserControl4_Load(object sender, EventArgs e)
        {
            web_browser = new ChromiumWebBrowser(strUrl)
            {
                Dock = DockStyle.Fill
            };
            // Each handler below replaces CefSharp's default behaviour for that area with the
            // project's own class.
            web_browser.LifeSpanHandler = new LifeSpanHandler();
            web_browser.LoadHandler = new LoadHandler();
            web_browser.RequestHandler = new RequestHandler();
            web_browser.DragHandler = new DragHandler();
            web_browser.DisplayHandler = new DisplayHandller();
            web_browser.JsDialogHandler = new JsDialogHandler();
            web_browser.MenuHandler = new MenuHandler();
            web_browser.DownloadHandler = new DownloadHandler();
            web_browser.IsBrowserInitializedChanged += Web_browser_IsBrowserInitializedChanged;
            web_browser.LoadingStateChanged += Web_browser_LoadingStateChanged;
            web_browser.FrameLoadEnd += GenetrateFameLoadEnd;
            // CamelCaseJavascriptNames = false keeps the .NET member names unchanged, so a method
            // Foo is called as RealDesk.Foo from page script.
            web_browser.RegisterJsObject("RealDesk", new JSEvent(), new CefSharp.BindingOptions { CamelCaseJavascriptNames = false });
            // Runs synchronously while the browser exists but has not yet been added to panel1 or
            // initialized, so subscribers cannot yet run scripts or load pages through it.
            if (dOnLoadEnd != null)
            {
                dOnLoadEnd();
            }
            web_browser.Dock = DockStyle.Fill;
            // Adding the browser to the panel gives it a parent and a handle; the native browser
            // is created from that point, and IsBrowserInitializedChanged reports when it is
            // ready.
            this.panel1.Controls.Add(web_browser);
        }
        /// <summary>
        /// 网页加载完之后产生的通知
        /// </summary>
        /// <param name="s"></param>
        /// <param name="args"></param>
        private void GenetrateFameLoadEnd(object s, FrameLoadEndEventArgs args)
        {
            if (dOnLoadEnd1 != null)
            {
                dOnLoadEnd1(s, args);
            }
        }
        public delegate void DOnLoadingStateChanged(object sender, LoadingStateChangedEventArgs e);
        DOnLoadingStateChanged dOnLoadingStateChanged;
        public event DOnLoadingStateChanged OnLoadingStateChanged
        {
            add
            {
                dOnLoadingStateChanged += value;
            }
            remove
            {
                dOnLoadingStateChanged -= value;
            }
        }
        /// <summary>
        /// LoadingStateChanged fires when loading starts and again when it stops, so subscribers
        /// check e.IsLoading to tell the two apart.
        /// </summary>
        private void Web_browser_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            if (dOnLoadingStateChanged != null)
            {
                dOnLoadingStateChanged(sender, e);
            }
        }

        /// <summary>
        /// 控件初始化完成的通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Web_browser_IsBrowserInitializedChanged(object sender, IsBrowserInitializedChangedEventArgs e)
        {
            try
            {
                // The event args carry the new state, so the false case is only logged.
                bool bIntializeEnd = e.IsBrowserInitialized;
                DSUtil.InfoLog.write("控件创建状态：" + bIntializeEnd.ToString(), true);
                if (bIntializeEnd)
                {
                    var browser = sender as ChromiumWebBrowser;
                    DSUtil.InfoLog.write("Web_browser_IsBrowserInitializedChanged：" + browser.Address, true);
                    // Reloads whatever address the browser already holds, which loads the start
                    // page a second time, and then forces a repaint of the view.
                    browser.GetBrowser().Reload();
                    web_browser.GetBrowser().GetHost().Invalidate(PaintElementType.View);
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("<exe Web_browser_IsBrowserInitializedChanged：" + ex.Message + "\n" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Being async void, this cannot be awaited and does not throw to the caller; the result
        /// arrives only through callBack and errors are just logged.
        /// </summary>
        public async void EvaluateJavaScript(string s, DSCEFControl.DEvaluateCallBack callBack)
        {
            try
            {
                var response = await web_browser.EvaluateScriptAsync(s);
                // If the script evaluates to a function, it is called once with a single string
                // argument and its response replaces the first one.
                if (response.Success && response.Result is IJavascriptCallback)
                {
                    IJavascriptCallback javascriptCallback = (IJavascriptCallback)response.Result;
                    response = await javascriptCallback.ExecuteAsync("js call error");

                }
                // For example, "1+2" gives "3", a script yielding null or undefined gives "", and
                // a script error gives the error message, so callers cannot tell an error from a
                // string result by its type.
                string strResult = response.Success ? (response.Result == null ? "" : response.Result.ToString()) : response.Message;
                if (callBack != null)
                    callBack?.Invoke(strResult);
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("EvaluateJavaScript：" + ex.Message, true);
                DSUtil.InfoLog.write("<exe EvaluateJavaScript：" + ex.Message, true);
            }

        }
        /// <summary>
        /// js执行以后回调，可以返回多种类型数据
        /// </summary>
        /// <param name="s"></param>
        /// <param name="callBack"></param>
        public async void EvaluateJavaScriptObj(string s, DSCEFControl.DEvaluateCallBackObj callBack)
        {
            try
            {
                var response = await web_browser.EvaluateScriptAsync(s);

                // Unlike EvaluateJavaScript the raw result object is passed on, but null still
                // becomes "" and a failure becomes the message string.
                object objr = response.Success ? (response.Result == null ? "" : response.Result) : response.Message;
                if (callBack != null)
                    callBack(objr);

            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("EvaluateJavaScript：" + ex.Message, true);
            }

        }
        /// <summary>
        /// 执行JS函数
        /// </summary>
        /// <param name="s"></param>
        public void ExecuteJavascript(string s)
        {
            try
            {
                // Invoke blocks the caller until the lambda has run on the browser's UI thread;
                // the script itself then runs asynchronously and its result is discarded.
                this.web_browser.Invoke((Action)(() =>
                {
                    // Before initialization the script is dropped silently rather than queued.
                    if (this.web_browser != null && this.web_browser.IsBrowserInitialized)
                    {
                        try
                        {
                            web_browser.ExecuteScriptAsync(s);
                        }
                        catch (Exception ex)
                        {
                            DSUtil.InfoLog.write("ExecuteJavascript：" + ex.Message, true);
                        }
                    }
                }));

            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ExecuteJavascript：" + ex.Message, true);
                DSUtil.InfoLog.write("DSCefControl ExecuteJavascript：" + ex.Message, true);
            }

        }
        /// <summary>
        /// 加载URL网页
        /// </summary>
        /// <param name="url"></param>
        public void LoadURL(string url)
        {
            // Calls made before initialization are ignored, so the browser keeps showing strUrl.
            if (this.web_browser != null && this.web_browser.IsBrowserInitialized)
            {
                this.web_browser.Load(url);
            }
        }
        /// <summary>
        /// 注册js组件
        /// </summary>
        /// <param name="jsObject">js调用的时候的组件名称</param>
        /// <param name="CallClass">.NEt的类对象</param>
        public void RegJavascript(string jsObject, object CallClass)
        {
            // Before Load has run, web_browser is null and the registration is skipped.
            if (this.web_browser !=null)
            {
                this.web_browser.RegisterJsObject(jsObject, CallClass, new CefSharp.BindingOptions { CamelCaseJavascriptNames = false });
            }
        }
        /// <summary>
        /// 当拉伸当前控件的时候，需要通知CEF窗口，调用该函数
        /// </summary>
        public void NotiyMoveOrResizeStarted()
        {
            // No null check, so this must only be called after Load has created web_browser.
            web_browser.GetBrowser().GetHost().Invalidate(PaintElementType.View);

        }
        /// <summary>
        /// 释放CEF控件
        /// </summary>
        public void Dispose()
        {
            // Declared without override, so it runs only when called through a UCCEFControl
            // reference; a call through IDisposable reaches Component.Dispose instead. Without a
            // window handle, nothing is done.
            if (this.IsHandleCreated)
            {
                this.Invoke((Action)(() =>
                {
                    try
                    {
                        web_browser.GetBrowser();
                    }
                    catch (Exception ex)
                    {
                        DSUtil.InfoLog.write("UCCEFControl.Dispose前期处理：" + ex.Message, true);
                    }

                    try
                    {
                        // Goes to the Dispose(bool) override below, which disposes the designer
                        // components and then the control tree, including panel1 and the browser
                        // inside it.
                        base.Dispose(true);
                    }
                    catch (Exception ex)
                    {
                        DSUtil.InfoLog.write("UCCEFControl.Dispose：" + ex.Message, true);
                        DSUtil.InfoLog.write("<exe UCCEFControl.Dispose：" + ex.Message, true);
                    }
                    finally
                    {
                        // A full collection, a wait for finalizers, then a collection of
                        // generations 0 and 1 run after every disposal attempt, even a failed one.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        GC.Collect(1);
                    }

                }));
            }
        }
        /// <summary>
        /// 判断是否已经卸载了控件
        /// </summary>
        /// <returns></returns>
        public bool IsDispose()
        {
            // True both when the browser was never created and when it has been disposed.
            if ((web_browser == null) || (web_browser.IsDisposed))
            {
                return true;
            }
            else
                return false;
        }

        public void SetZoomLevel(double vlaue)
        {
            if (web_browser !=null)
            {
                // CEF zoom levels are relative, where 0 is the default size and positive values
                // enlarge the page.
                web_browser.SetZoomLevel(vlaue);
            }
        }
        /// <summary>
        /// 更新，适配父窗口大小变化
        /// </summary>
        public void UpdataBroswer()
        {
            if (web_browser !=null)
            {
                try
                {
                    // Tells CEF that the size changed and that the view is visible, asks for a
                    // full repaint, and then moves keyboard focus to the browser, in that order.
                    web_browser.GetBrowserHost().WasResized();
                    web_browser.GetBrowserHost().WasHidden(false);
                    web_browser.GetBrowser().GetHost().Invalidate(PaintElementType.View);
                    web_browser.Focus();
                }
                catch (Exception ex)
                {
                    DSUtil.InfoLog.write("<exe UpdataBroswer：" + ex.Message + "\r\n" + ex.StackTrace, true);
                }
            }
        }

        private void UCCEFControl_SizeChanged(object sender, EventArgs e)
        {

        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer's components first, then lets the base class dispose the child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(150, 150);
            this.panel1.TabIndex = 0;
            // 
            // UCCEFControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "UCCEFControl";
            this.SizeChanged += new System.EventHandler(this.UCCEFControl_SizeChanged);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Transparent panel docked to fill the control; the browser is added to it at Load.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
    }
}
