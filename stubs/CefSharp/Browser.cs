// Stand-in for the CefSharp members the main program (008) calls on the browser, its host and
// the Cef class (not the real library). Nothing is rendered: the zoom is not kept, the frame rate
// is kept as a value, a load ends at once (LoadingStateChanged with IsLoading false follows
// FrameLoadEnd), the cookie manager holds no cookies.
using System;

namespace CefSharp
{
    public static partial class Cef
    {
        public static void Shutdown() { initialized = false; }

        public static ICookieManager GetGlobalCookieManager() { return new CookieManager(); }
    }

    public partial interface ICookieManager
    {
        bool DeleteCookies(string url = null, string name = null, IDeleteCookiesCallback callback = null);
    }

    public partial interface IDeleteCookiesCallback { }

    internal class CookieManager : ICookieManager
    {
        public bool DeleteCookies(string url = null, string name = null, IDeleteCookiesCallback callback = null) { return true; }
    }

    public partial interface IBrowserHost
    {
        int WindowlessFrameRate { get; set; }
    }

    public partial interface IBrowser
    {
        void ShowDevTools();
    }

    public partial class LoadingStateChangedEventArgs
    {
        public bool IsLoading { get; set; }
    }
}

namespace CefSharp.WinForms
{
    public partial class ChromiumWebBrowser
    {
        private EventHandler<LoadingStateChangedEventArgs> loadingStateChanged;
        private bool loadingStateHooked;

        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;

        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged
        {
            add
            {
                loadingStateChanged += value;
                if (loadingStateHooked) return;
                loadingStateHooked = true;
                FrameLoadEnd += (s, e) => loadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs { IsLoading = false });
            }
            remove { loadingStateChanged -= value; }
        }

        public void SetZoomLevel(double zoomLevel) { }

        public void Stop() { }

        partial class Browser
        {
            public int WindowlessFrameRate { get; set; } = 30;

            public void ShowDevTools() { }
        }
    }
}

namespace CefSharp
{
    public static partial class WebBrowserExtensions
    {
        public static void Reload(this IWebBrowser browser) { browser.GetBrowser().Reload(false); }
    }
}
