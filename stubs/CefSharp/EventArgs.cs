// Stand-in for CefSharp's event argument classes (not the real library).
using System;

namespace CefSharp
{
    public partial class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(IBrowser browser, IFrame frame, int httpStatusCode)
        {
            Browser = browser; Frame = frame; HttpStatusCode = httpStatusCode;
            Url = frame == null ? null : frame.Url;
        }
        public IBrowser Browser { get; private set; }
        public IFrame Frame { get; private set; }
        public string Url { get; private set; }
        public int HttpStatusCode { get; private set; }
    }

    public partial class IsBrowserInitializedChangedEventArgs : EventArgs
    {
        public IsBrowserInitializedChangedEventArgs(bool isBrowserInitialized) { IsBrowserInitialized = isBrowserInitialized; }
        public bool IsBrowserInitialized { get; private set; }
    }

    public partial class ConsoleMessageEventArgs : EventArgs
    {
        public string Message { get; set; }
        public int Line { get; set; }
    }

    public partial class TitleChangedEventArgs : EventArgs { public string Title { get; set; } }
    public partial class AddressChangedEventArgs : EventArgs { public string Address { get; set; } }
    public partial class StatusMessageEventArgs : EventArgs { }
    public partial class FrameLoadStartEventArgs : EventArgs { }
    public partial class LoadErrorEventArgs : EventArgs { }
    public partial class LoadingStateChangedEventArgs : EventArgs { }
}
