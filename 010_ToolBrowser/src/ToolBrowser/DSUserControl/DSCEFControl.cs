/*
 * Hosts a CefSharp ChromiumWebBrowser inside a WinForms user control, creating it on the control's
 * first Load and docking it into an inner panel. Load attaches the handler objects, binds one
 * script object and subscribes to two browser events. When CEF reports the browser initialized,
 * the page is reloaded and repainted. Callers can then run or evaluate script, navigate, bind more
 * objects and force repaints. Frame load completion refocuses the browser on the UI thread and is
 * passed on through OnLoadEnd, and the parameterless Dispose closes the CEF browser before
 * disposing the control.
 */
using CefSharp;
using CefSharp.WinForms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ToolBrowser.ObteRix;

namespace ToolBrowser.DSUserControl
{
    ///<summary>
    ///后台浏览器组件
    /// </summary>
    public class DSCEFControl : UserControl
    {
        /// <summary>
        /// Stays null until the first Load, so LoadURL, RegJavascript and IsDispose check it, and
        /// the other members expect Load to have run.
        /// </summary>
        public ChromiumWebBrowser web_browser;

        /// <summary>
        /// Read only when the browser is created in Load, so setting it afterwards has no effect;
        /// use LoadURL to navigate later.
        /// </summary>
        public string URL = "about:blank";


        public delegate void DUCFrameLoadEnd();
        /// <summary>
        /// Raised once from Load, after the handlers and bindings are set but before the browser is
        /// added to the panel.
        /// </summary>
        public event DUCFrameLoadEnd UCFrameLoadEnd;

        public delegate void DOnLoadEnd(Object browserControl, FrameLoadEndEventArgs frameLoadEndArgs);
        /// <summary>
        /// Subscribers run on the thread CefSharp raises FrameLoadEnd on, because the forwarding in
        /// Wb_FrameLoadEnd is not marshalled to the UI thread.
        /// </summary>
        public event DOnLoadEnd OnLoadEnd;

        public DSCEFControl()
        {
            InitializeComponent();
            // Creation waits for Load rather than the constructor so that the control exists in a
            // parent before the browser is built.
            this.Load += new EventHandler(Form1_Load);
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // The null check keeps the browser and its handlers from being created twice if Load
            // fires again.
            if (this.web_browser == null)
            {
                // Passing null for the request context leaves the choice of context to CefSharp.
                web_browser = new ChromiumWebBrowser(URL, null)
                {
                    Dock = DockStyle.Fill,
                };
                web_browser.LifeSpanHandler = new RalvaRia.CalteLor.Hander.LifeSpanHandler();
                web_browser.LoadHandler = new RalvaRia.CalteLor.Hander.LoadHandler();
                web_browser.RequestHandler = new Hander.RequestHandler();
                web_browser.DragHandler = new RalvaRia.CalteLor.Hander.DragHandler();
                web_browser.DisplayHandler = new LessonPreparationToolAddIn.Hander.DisplayHandller();
                web_browser.JsDialogHandler = new RalvaRia.CalteLor.Hander.JsDialogHandler();
                web_browser.MenuHandler = new Hander.MenuHandler();
                web_browser.DownloadHandler = new RalvaRia.CalteLor.Hander.DownloadHandler();
                web_browser.IsBrowserInitializedChanged +=Web_browser_IsBrowserInitializedChanged;
                web_browser.FrameLoadEnd += Wb_FrameLoadEnd;
                // With CamelCaseJavascriptNames off, script sees the bound object's .NET member
                // names exactly as written.
                web_browser.RegisterJsObject("GYCJSEvent", new Hander.JSEvent(), new BindingOptions { CamelCaseJavascriptNames = false });


                if (UCFrameLoadEnd != null)
                {
                    UCFrameLoadEnd();
                }

                // Adding the browser to the panel is what puts it on screen; everything above is
                // configured before that point.
                broswer_grid.Controls.Add(web_browser);
            }
        }




        private void Web_browser_IsBrowserInitializedChanged(object sender, IsBrowserInitializedChangedEventArgs e)
        {
            try
            {
                bool inited = e.IsBrowserInitialized;
                InfoLog.write("Web_browser_IsBrowserInitializedChanged:" + inited.ToString(),true);
                if (inited) //已经初始化,需要重新加载,这样才会打开给定的URL
                {
                    ChromiumWebBrowser currentBrowser = sender as ChromiumWebBrowser;
                    InfoLog.write("当前的URL是:" + currentBrowser.Address, true); 
                    // The reload runs on the browser sender, and the invalidate then asks CEF to
                    // repaint the whole view.
                    currentBrowser.GetBrowser().Reload();
                    web_browser.GetBrowser().GetHost().Invalidate(PaintElementType.View);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, so a page that cannot load leaves the control blank
                // rather than throwing.
                InfoLog.write("当前页面无法加载:"+ex.Message+"Error:"+ex.StackTrace,true);
            }
        }



        /// <summary>
        /// 执行脚本并返回脚本内容
        /// </summary>
        /// <param name="s">脚本</param>
        /// <param name="callBack">回掉事件</param>
        public async void EvaluateJavaScript(string s, DEvaluateCallBack callBack)
        {
            // Because the method is async void, callers cannot await it, and exceptions are logged
            // instead of reaching the caller; on an exception the callback is never called.
            try
            {
                var response_asz = await this.web_browser.EvaluateScriptAsync(s);
                // If the script evaluates to a JS function, that function is called once with a
                // fixed string argument, and its response replaces the original.
                if (response_asz.Success && response_asz.Result is IJavascriptCallback)
                {
                    response_asz = await ((IJavascriptCallback)response_asz.Result).ExecuteAsync("response_asz Result IJavascriptCallback");
                }
                // On success a non-null result becomes its ToString, for example "1+2" gives "3";
                // a null result gives the placeholder "Result Is Null"; on failure the CEF error
                // message is passed instead.
                string res = response_asz.Success ? (response_asz.Result != null ? response_asz.Result.ToString() : "Result Is Null") : response_asz.Message;
                if (callBack != null)
                {
                    callBack(res);
                }
                
            }
            catch (Exception ex)
            {
                InfoLog.write("EvaluateJavaScript[执行脚本并返回脚本内容]:" + ex.Message, true);
                InfoLog.write("EvaluateJavaScript[执行脚本并返回脚本内容]:" + ex.Message, true);
            }
        }


        public delegate void DEvaluateCallBack(string res);


        /// <summary>
        /// 执行脚本并返回脚本内容
        /// </summary>
        /// <param name="s">脚本</param>
        /// <param name="callBack">回掉事件</param>
        public async void EvaluateJavaScriptObj(string s, DEvaluateCallBackObj callBack)
        {
            try {
                var response_asz = await this.web_browser.EvaluateScriptAsync(s);
                // Same three cases as EvaluateJavaScript, but the raw result object is passed on
                // and a returned function is not called.
                object res = response_asz.Success ? (response_asz.Result != null ? response_asz.Result : "Result Is Null") : response_asz.Message;
                if (callBack != null)
                {
                    callBack(res);
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("EvaluateJavaScript[执行脚本并返回脚本内容]:" + ex.Message, true);
            }
        }


        public delegate void DEvaluateCallBackObj(object res);


		
		/// <summary>
        /// 执行JS脚本
        /// </summary>
        /// <param name="s"></param>
        public void ExecuteJavascript(String s)
        {
            try
            {
                    // Invoke blocks until the delegate has run on the UI thread.
                    web_browser.Invoke(new Action(()=>
                { 
                    // Before initialization the script is dropped without any log entry.
                    if (web_browser != null && web_browser.IsBrowserInitialized)//判断浏览器
                    {
                        try
                        {
                            // Fire-and-forget: no result or script error comes back to the caller.
                            web_browser.ExecuteScriptAsync(s);

                        }
                        catch (Exception ex)
                        {
                            InfoLog.write("ExecuteScriptAsync:" + ex.Message, true);
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                InfoLog.write("StackTrace未处理异常:" + ex.Message, true);
                InfoLog.write("StackTrace未处理异常:" + ex.Message, true);
            }
        }


        public void LoadURL(string url)
        {
            if (web_browser != null)
            {
                web_browser.Load(url);
            }
        }

        public void RegJavascript(string jsObject, Object CallClass)
        {
            if (web_browser != null)
            {
                web_browser.RegisterJsObject(jsObject, CallClass, new BindingOptions { CamelCaseJavascriptNames = false });
            }
        }

        

        public void NotiyMoveOrResizeStarted()
        {
            // Forces a full repaint of the view; there is no null check, so it may only be called
            // after Load.
            web_browser.GetBrowser().GetHost().Invalidate(PaintElementType.View);
        }
        
        public void Dispose()
        {

            // Runs on the UI thread. It first stops loading and asks CEF to close the browser
            // without forcing it, then disposes the WinForms control.
            this.Invoke(new Action(() =>
            {
                try
                {
                    try
                    {
                      
                        if (web_browser.GetBrowser() != null)
                        {
                            web_browser.GetBrowser().StopLoad();
                            web_browser.GetBrowser().CloseBrowser(false);
                        }
                       
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("Dispose2，受虐异常：" + ex.Message, true);
                    }
                    // Kept outside the inner try so the control is disposed even if stopping or
                    // closing threw.
                    web_browser.Dispose();
                }
                catch (Exception ex)
                {
                    InfoLog.write("Dispose未处理异常:" + ex.Message, true);
                    InfoLog.write("Dispose未处理异常:" + ex.Message, true);
                }
            }));
        }

        /// <summary>
        /// 当前浏览器是否DIPOSE
        /// </summary>
        /// <returns></returns>
        public bool IsDispose()
        {
            // Also true before Load, when no browser has been created yet.
            return web_browser == null || web_browser.IsDisposed;
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void UpdataBroswer()
        {
            if (web_browser != null)
            {
                try
                {
                    // Tells CEF the view was resized and is shown, then repaints and focuses it,
                    // so the browser redraws after its host changes.
                    web_browser.GetBrowserHost().WasResized();
                    web_browser.GetBrowserHost().WasHidden(false);
                    web_browser.GetBrowser().GetHost().Invalidate(PaintElementType.View);
                    web_browser.Focus();
                }
                catch (Exception ex)
                {
                    InfoLog.write("DSCEFControlTimer updata:[:" + ex.Message + "--" + ex.StackTrace, true);
                }
            }
        }




        ///<summary>
        ///当所有的Frame加载结束
        /// </summary>
        private void Wb_FrameLoadEnd(object s, FrameLoadEndEventArgs args)
        {
            ChromiumWebBrowser browser = s as ChromiumWebBrowser;
            // Skips the focus call on a disposed browser, since BeginInvoke on a disposed control
            // would throw.
            if (browser != null && !browser.IsDisposed)
            {
                // BeginInvoke moves Focus onto the UI thread without blocking the CEF thread that
                // raised the event.
                browser.BeginInvoke(new Action(() =>
                {
                    browser.Focus();
                }));
            }
            if (OnLoadEnd != null)
            {
                OnLoadEnd(s, args);
            }
        }
        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Fills the whole control and is the parent that Load adds the browser to.
        /// </summary>
        private System.Windows.Forms.Panel broswer_grid;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is released here; the browser is released by the
            // parameterless Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.broswer_grid = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // broswer_grid
            // 
            this.broswer_grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.broswer_grid.Location = new System.Drawing.Point(0, 0);
            this.broswer_grid.Name = "broswer_grid";
            this.broswer_grid.Size = new System.Drawing.Size(780, 464);
            this.broswer_grid.TabIndex = 0;
            // 
            // DSCEFControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.broswer_grid);
            this.Name = "DSCEFControl";
            this.Size = new System.Drawing.Size(780, 464);
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
