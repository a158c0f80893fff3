// Stand-in for CefSharp's browser, frame, callback and handler interfaces (not the real library):
// only the members the project's code calls or implements.
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace CefSharp
{
    public partial interface IWebBrowser
    {
        string Address { get; }
        IBrowser GetBrowser();
    }

    public partial interface IBrowser : IDisposable
    {
        bool IsDisposed { get; }
        bool IsPopup { get; }
        IFrame MainFrame { get; }
        void Reload(bool ignoreCache = false);
        IBrowserHost GetHost();
        void StopLoad();
        void CloseBrowser(bool forceClose);
    }

    public partial interface IBrowserHost
    {
        void Invalidate(PaintElementType type);
        void WasResized();
        void WasHidden(bool hidden);
    }

    public partial interface IFrame
    {
        string Url { get; }
        void LoadUrl(string url);
    }

    public partial interface IRequest { string Url { get; } }
    public partial interface IResponse { }
    public partial interface IResponseFilter { }
    public partial interface ISslInfo { }
    public partial interface IPopupFeatures { }
    public partial interface IBrowserSettings { }
    public partial interface IDragData { }
    public partial interface IWindowInfo { void SetAsChild(IntPtr parentHandle, int left, int top, int right, int bottom); }
    public partial interface IContextMenuParams { }
    public partial interface IMenuModel { bool Clear(); }

    public partial interface IRequestCallback : IDisposable { bool IsDisposed { get; } }
    public partial interface IAuthCallback : IDisposable { }
    public partial interface ISelectClientCertificateCallback : IDisposable { }
    public partial interface IJsDialogCallback : IDisposable { }
    public partial interface IDownloadItemCallback : IDisposable { }
    public partial interface IBeforeDownloadCallback : IDisposable
    {
        bool IsDisposed { get; }
        void Continue(string downloadPath, bool showDialog);
    }

    public partial interface IJavascriptCallback : IDisposable
    {
        Task<JavascriptResponse> ExecuteAsync(params object[] parms);
    }

    public partial class JavascriptResponse
    {
        public bool Success { get; set; }
        public object Result { get; set; }
        public string Message { get; set; }
    }

    public partial class Cookie { }
    public partial class DraggableRegion { }
    public partial class DownloadItem { public string SuggestedFileName { get; set; } }

    public enum PaintElementType { View, Popup }
    public enum CefReturnValue { Cancel, Continue, ContinueAsync }
    public enum UrlRequestStatus { Unknown, Success, IoPending, Canceled, Failed }
    public enum WindowOpenDisposition { Unknown, CurrentTab, SingletonTab, NewForegroundTab, NewBackgroundTab, NewPopup, NewWindow }
    public enum CefErrorCode { None = 0, Failed = -2 }
    public enum CefTerminationStatus { AbnormalTermination, ProcessWasKilled, ProcessCrashed }
    public enum CefJsDialogType { Alert, Confirm, Prompt }

    public partial interface IRequestHandler
    {
        bool OnOpenUrlFromTab(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture);
        bool OnCertificateError(IWebBrowser browserControl, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback);
        void OnPluginCrashed(IWebBrowser browserControl, IBrowser browser, string pluginPath);
        CefReturnValue OnBeforeResourceLoad(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback);
        bool GetAuthCredentials(IWebBrowser browserControl, IBrowser browser, IFrame frame, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback);
        bool OnSelectClientCertificate(IWebBrowser browserControl, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback);
        void OnRenderProcessTerminated(IWebBrowser browserControl, IBrowser browser, CefTerminationStatus status);
        bool OnQuotaRequest(IWebBrowser browserControl, IBrowser browser, string originUrl, long newSize, IRequestCallback callback);
        void OnResourceRedirect(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response, ref string newUrl);
        bool OnProtocolExecution(IWebBrowser browserControl, IBrowser browser, string url);
        void OnRenderViewReady(IWebBrowser browserControl, IBrowser browser);
        bool OnResourceResponse(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response);
        IResponseFilter GetResourceResponseFilter(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response);
        void OnResourceLoadComplete(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response, UrlRequestStatus status, long receivedContentLength);
        bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect);
        bool CanGetCookies(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request);
        bool CanSetCookie(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, Cookie cookie);
    }

    public partial interface IDisplayHandler
    {
        void OnAddressChanged(IWebBrowser browserControl, AddressChangedEventArgs addressChangedArgs);
        bool OnAutoResize(IWebBrowser chromiumWebBrowser, IBrowser browser, Structs.Size newSize);
        bool OnConsoleMessage(IWebBrowser browserControl, ConsoleMessageEventArgs consoleMessageArgs);
        void OnFaviconUrlChange(IWebBrowser browserControl, IBrowser browser, IList<string> urls);
        void OnFullscreenModeChange(IWebBrowser browserControl, IBrowser browser, bool fullscreen);
        void OnLoadingProgressChange(IWebBrowser chromiumWebBrowser, IBrowser browser, double progress);
        void OnStatusMessage(IWebBrowser browserControl, StatusMessageEventArgs statusMessageArgs);
        void OnTitleChanged(IWebBrowser browserControl, TitleChangedEventArgs titleChangedArgs);
        bool OnTooltipChanged(IWebBrowser browserControl, ref string text);
    }

    public partial interface ILifeSpanHandler
    {
        bool DoClose(IWebBrowser browserControl, IBrowser browser);
        void OnAfterCreated(IWebBrowser browserControl, IBrowser browser);
        void OnBeforeClose(IWebBrowser browserControl, IBrowser browser);
        bool OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser);
    }

    public partial interface ILoadHandler
    {
        void OnFrameLoadEnd(IWebBrowser browserControl, FrameLoadEndEventArgs frameLoadEndArgs);
        void OnFrameLoadStart(IWebBrowser browserControl, FrameLoadStartEventArgs frameLoadStartArgs);
        void OnLoadError(IWebBrowser browserControl, LoadErrorEventArgs loadErrorArgs);
        void OnLoadingStateChange(IWebBrowser browserControl, LoadingStateChangedEventArgs loadingStateChangedArgs);
    }

    public partial interface IDragHandler
    {
        bool OnDragEnter(IWebBrowser chromiumWebBrowser, IBrowser browser, IDragData dragData, Enums.DragOperationsMask mask);
        void OnDraggableRegionsChanged(IWebBrowser browserControl, IBrowser browser, IList<DraggableRegion> regions);
    }

    public partial interface IJsDialogHandler
    {
        bool OnBeforeUnloadDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, string messageText, bool isReload, IJsDialogCallback callback);
        void OnDialogClosed(IWebBrowser browserControl, IBrowser browser);
        bool OnJSDialog(IWebBrowser browserControl, IBrowser browser, string originUrl, CefJsDialogType dialogType, string messageText, string defaultPromptText, IJsDialogCallback callback, ref bool suppressMessage);
        void OnResetDialogState(IWebBrowser browserControl, IBrowser browser);
    }

    public partial interface IDownloadHandler
    {
        void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);
        void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
    }

    public partial interface IContextMenuHandler
    {
        void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model);
    }
}

namespace CefSharp.Structs
{
    public partial struct Size { public int Width; public int Height; }
}

namespace CefSharp.Enums
{
    [Flags]
    public enum DragOperationsMask : uint { None = 0, Copy = 1, Link = 2, Move = 16, Every = uint.MaxValue }
}
