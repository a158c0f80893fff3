// Stand-in for CefSharp.WinForms.ChromiumWebBrowser (not the real library): an empty control that
// keeps its address and the JS objects registered on it, and raises IsBrowserInitializedChanged
// and FrameLoadEnd (off the UI thread, as Chromium does) so the hosting code runs. It renders and
// runs nothing.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CefSharp
{
    public partial interface IRequestContext { }
}

namespace CefSharp.WinForms
{
    public partial class ChromiumWebBrowser : Control, IWebBrowser
    {
        readonly Dictionary<string, object> jsObjects = new Dictionary<string, object>();
        Browser browser;

        public ChromiumWebBrowser(string address, IRequestContext requestContext = null)
        {
            Address = address;
            browser = new Browser(this);
        }

        public string Address { get; private set; }
        public bool IsBrowserInitialized { get; private set; }

        public ILifeSpanHandler LifeSpanHandler { get; set; }
        public ILoadHandler LoadHandler { get; set; }
        public IRequestHandler RequestHandler { get; set; }
        public IDragHandler DragHandler { get; set; }
        public IDisplayHandler DisplayHandler { get; set; }
        public IJsDialogHandler JsDialogHandler { get; set; }
        public IContextMenuHandler MenuHandler { get; set; }
        public IDownloadHandler DownloadHandler { get; set; }

        public event EventHandler<IsBrowserInitializedChangedEventArgs> IsBrowserInitializedChanged;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public void RegisterJsObject(string name, object objectToBind, BindingOptions options = null)
        {
            jsObjects[name] = objectToBind;
        }

        public IBrowser GetBrowser() { return browser; }

        /// <summary>Keeps the address and reports the frame loaded; nothing is fetched.</summary>
        public void Load(string url)
        {
            Address = url;
            Task.Run(() =>
            {
                var args = new FrameLoadEndEventArgs(browser, browser.MainFrame, 200);
                LoadHandler?.OnFrameLoadEnd(this, args);
                FrameLoadEnd?.Invoke(this, args);
            });
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (IsBrowserInitialized) return;
            IsBrowserInitialized = true;
            Task.Run(() =>
            {
                LifeSpanHandler?.OnAfterCreated(this, browser);
                IsBrowserInitializedChanged?.Invoke(this, new IsBrowserInitializedChangedEventArgs(true));
                Load(Address);
            });
        }

        protected override void Dispose(bool disposing)
        {
            browser.IsDisposed = true;
            base.Dispose(disposing);
        }

        partial class Browser : IBrowser, IBrowserHost, IFrame
        {
            readonly ChromiumWebBrowser owner;
            public Browser(ChromiumWebBrowser owner) { this.owner = owner; }
            public bool IsDisposed { get; set; }
            public bool IsPopup { get { return false; } }
            public IFrame MainFrame { get { return this; } }
            public string Url { get { return owner.Address; } }
            public void Reload(bool ignoreCache = false) { owner.Load(owner.Address); }
            public IBrowserHost GetHost() { return this; }
            public void StopLoad() { }
            public void CloseBrowser(bool forceClose) { }
            public void Invalidate(PaintElementType type) { }
            public void WasResized() { }
            public void WasHidden(bool hidden) { }
            public void LoadUrl(string url) { owner.Load(url); }
            public void Dispose() { IsDisposed = true; }
        }
    }
}

namespace CefSharp.WinForms.Internals
{
    public static partial class ControlExtensions
    {
        public static void InvokeOnUiThreadIfRequired(this Control control, Action action)
        {
            if (control.InvokeRequired) control.Invoke(action);
            else action();
        }
    }
}

namespace CefSharp
{
    /// <summary>Stand-in for CefSharp.WebBrowserExtensions: no script engine, so evaluation answers
    /// an unsuccessful response and execution does nothing.</summary>
    public static partial class WebBrowserExtensions
    {
        public static Task<JavascriptResponse> EvaluateScriptAsync(this IWebBrowser browser, string script)
        {
            return Task.FromResult(new JavascriptResponse { Success = false, Message = "no script engine (CefSharp stand-in)" });
        }

        public static void ExecuteScriptAsync(this IWebBrowser browser, string script) { }
        public static IBrowserHost GetBrowserHost(this IWebBrowser browser) { return browser.GetBrowser().GetHost(); }
        public static IFrame GetMainFrame(this IWebBrowser browser) { return browser.GetBrowser().MainFrame; }
        public static void Reload(this IWebBrowser browser, bool ignoreCache) { browser.GetBrowser().Reload(ignoreCache); }
    }
}
