// Stand-in for the CefSharp focus, keyboard and scheme-handler types the main program (008)
// implements or calls (not the real library). Nothing calls the handlers, and nothing reads a
// ResourceHandler: it keeps nothing of what it is given.
using System.IO;
using System.Net;

namespace CefSharp
{
    public enum KeyType { RawKeyDown, KeyDown, KeyUp, Char }

    [System.Flags]
    public enum CefEventFlags { None = 0, ShiftDown = 2, ControlDown = 4, AltDown = 8 }

    public enum CefFocusSource { FocusSourceNavigation, FocusSourceSystem }

    public partial interface IFocusHandler
    {
        void OnGotFocus(IWebBrowser chromiumWebBrowser, IBrowser browser);
        bool OnSetFocus(IWebBrowser chromiumWebBrowser, IBrowser browser, CefFocusSource source);
        void OnTakeFocus(IWebBrowser chromiumWebBrowser, IBrowser browser, bool next);
    }

    public partial interface IKeyboardHandler
    {
        bool OnKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey);
        bool OnPreKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut);
    }

    public partial interface IResourceHandler { }

    public partial interface ISchemeHandlerFactory
    {
        IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request);
    }

    public partial class ResourceHandler : IResourceHandler
    {
        public static IResourceHandler FromStream(Stream stream, string mimeType, bool autoDisposeStream)
        {
            return new ResourceHandler();
        }

        public static IResourceHandler ForErrorMessage(string error, HttpStatusCode statusCode)
        {
            return new ResourceHandler();
        }

        public static string GetMimeType(string extension)
        {
            switch ((extension ?? "").TrimStart('.').ToLowerInvariant())
            {
                case "html": case "htm": return "text/html";
                case "js": return "application/javascript";
                case "css": return "text/css";
                case "png": return "image/png";
                case "jpg": case "jpeg": return "image/jpeg";
                case "json": return "application/json";
                default: return "application/octet-stream";
            }
        }
    }
}
