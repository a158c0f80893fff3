/*
 * Implements CefSharp's request-handler callbacks for a browser control, mostly by accepting CEF's
 * defaults. Navigation and resource loads go ahead, cookies are allowed, and authentication,
 * client-certificate, certificate-error and quota requests are declined once their callback is
 * disposed. Only two callbacks take action: a terminated render process is logged and the page
 * reloaded with the cache ignored, and a failed load of certain requests sends the main frame to a
 * fixed resource page that carries the previous URL. Two interface methods forward to protected
 * virtual methods so a subclass can change them.
 */
using System;
using CefSharp;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
namespace ToolBrowser.Hander
{
    public class RequestHandler : IRequestHandler
    {
        /// <summary>
        /// Built once when the type initializes, from the version properties of the loaded CEF
        /// runtime; nothing in this class reads it.
        /// </summary>
        public static readonly string VersionNumberString = string.Format("Chromium: {0}, CEF: {1}, CefSharp: {2}", Cef.ChromiumVersion, Cef.CefVersion, Cef.CefSharpVersion);

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IRequestHandler.OnOpenUrlFromTab(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture)
        {
            // Routes through the protected virtual overload so a subclass can decide how a tab's
            // new-URL request is handled.
            return this.OnOpenUrlFromTab(browserControl, browser, frame, targetUrl, targetDisposition, userGesture);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual bool OnOpenUrlFromTab(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture)
        {
            // False leaves CEF to open the target as it normally would.
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IRequestHandler.OnCertificateError(IWebBrowser browserControl, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
        {
            ObteRix.InfoLog.write("OnCertificateError", true);
            // Returning false cancels the request that carries the bad certificate, so the
            // callback is disposed first unless it already is, since it will never be continued.
            if (!callback.IsDisposed)
            {
                using (callback)
                {

                }
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IRequestHandler.OnPluginCrashed(IWebBrowser browserControl, IBrowser browser, string pluginPath)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        CefReturnValue IRequestHandler.OnBeforeResourceLoad(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback)
        {
            if (callback.IsDisposed)
            {

            }
            // Every resource load proceeds unchanged, and the callback is neither used nor
            // disposed here.
            return CefReturnValue.Continue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IRequestHandler.GetAuthCredentials(IWebBrowser browserControl, IBrowser browser, IFrame frame, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
        {
            // Disposing the callback and returning false supplies no credentials, so the
            // authentication request is cancelled.
            callback.Dispose();
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IRequestHandler.OnSelectClientCertificate(IWebBrowser browserControl, IBrowser browser, bool isProxy, string host, int port, System.Security.Cryptography.X509Certificates.X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
        {
            // Forwards to the virtual overload so a subclass can pick a certificate.
            return this.OnSelectClientCertificate(browserControl, browser, isProxy, host, port, certificates, callback);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual bool OnSelectClientCertificate(IWebBrowser browserControl, IBrowser browser, bool isProxy, string host, int port, System.Security.Cryptography.X509Certificates.X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
        {
            // The base releases the callback without selecting anything, and false leaves the
            // choice to CEF's default handling.
            callback.Dispose();
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IRequestHandler.OnRenderProcessTerminated(IWebBrowser browserControl, IBrowser browser, CefTerminationStatus status)
        {
            // Logs the main frame's URL, then reloads with the cache ignored so the terminated
            // page is loaded again.
            ObteRix.InfoLog.write($"OnRenderProcessTerminated:{browserControl.GetMainFrame().Url}", true);
            browserControl.Reload(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IRequestHandler.OnQuotaRequest(IWebBrowser browserControl, IBrowser browser, string originUrl, long newSize, IRequestCallback callback)
        {
            // Returning false cancels the quota request, and the callback is disposed unless it
            // already was.
            if (!callback.IsDisposed)
            {
                using (callback)
                {

                }
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IRequestHandler.OnResourceRedirect(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response, ref string newUrl)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IRequestHandler.OnProtocolExecution(IWebBrowser browserControl, IBrowser browser, string url)
        {
            // External-protocol URLs are not passed on for execution.
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IRequestHandler.OnRenderViewReady(IWebBrowser browserControl, IBrowser browser)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IRequestHandler.OnResourceResponse(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            // Responses pass through unmodified, and with no filter returned below, their bodies
            // are not rewritten.
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IResponseFilter IRequestHandler.GetResourceResponseFilter(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IRequestHandler.OnResourceLoadComplete(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response, UrlRequestStatus status, long receivedContentLength)
        {
            // Cancelled and successful loads stop here; any other status, such as a failure, falls
            // to the default branch.
            switch (status)
            {
                case UrlRequestStatus.Canceled:
                    break;
							case UrlRequestStatus.Success:
								break;
							default:
                    try
                    {
                        // The main frame's current URL is the one carried to the resource page,
                        // and when it is empty the failing request's own URL is used instead.
                        string oldmainurl = browser.MainFrame.Url;
                        if (String.IsNullOrEmpty(oldmainurl))
                        {
                            oldmainurl = request.Url;
                        }
                        // Only failures of requests whose URL contains one of these three markers
                        // trigger the redirect; other failures are ignored.
                        if (request.Url.Contains("erp_updatemodel_usersubject") || request.Url.Contains("erp_manageopera") || request.Url.Contains("erp_addsubjection"))
                        {
                            ObteRix.InfoLog.write($"OnResourceLoadComplete update.main.oldUrl= {oldmainurl}", true);
                            // This check reads the live main-frame URL, not oldmainurl, so an
                            // empty main URL takes the first branch and carries the request URL.
                            if (!browser.MainFrame.Url.Contains("type=0"))
                            {
                                browser.MainFrame.LoadUrl("http://resources.example/tCtoo/static/resource.html?url=" + oldmainurl);
                            }
                            else
                            {
                                // Keeps only the text after the first "type=0". A main URL ending
                                // "...?type=0abc" splits into ["...?", "abc"] and loads the
                                // resource page with url=abc, and a second occurrence would cut
                                // that tail short.
                                string[] temp = browser.MainFrame.Url.Split(new string[] { "type=0" }, StringSplitOptions.None);
                                browser.MainFrame.LoadUrl("http://resources.example/tCtoo/static/resource.html?url=" + temp[1]);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception from reading the URLs or loading the page is logged here
                        // rather than passed back into CEF.
                        ObteRix.InfoLog.write($"OnResourceLoadComplete Exception:{e.Message}", true);
                    }
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
        {
            // False lets every navigation go ahead, redirects included.
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanGetCookies(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request)
        {
            // Every request may send cookies, and CanSetCookie below likewise accepts every
            // cookie.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanSetCookie(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, Cookie cookie)
        {
            return true;
        }
    }
}
