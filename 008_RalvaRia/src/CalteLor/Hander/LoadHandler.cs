using CefSharp;

namespace RalvaRia.CalteLor.Hander
{
    /// <summary>
    /// Every load event is ignored; the handler is empty, so attaching it adds no behaviour to
    /// frame loads, errors or loading-state changes.
    /// </summary>
    public class LoadHandler : ILoadHandler
    {
        #region ILoadHandler Members

        /// <summary>
        ///   <para>框架完整接收到浏览器时调用渲染方法中。</para>
        /// </summary>
        /// <param name="browserControl">生成事件的浏览器控件。</param>
        /// <param name="frameLoadEndArgs">与事件相关的参数对象。</param>
        void ILoadHandler.OnFrameLoadEnd(IWebBrowser browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {
        }

        /// <summary>
        ///   <para>框架开始加载浏览器中其中一个框架时调用方法。</para>
        /// </summary>
        /// <param name="browserControl">生成事件的浏览器控件。</param>
        /// <param name="frameLoadStartArgs">与事件相关的参数对象。</param>
        void ILoadHandler.OnFrameLoadStart(IWebBrowser browserControl, FrameLoadStartEventArgs frameLoadStartArgs)
        {
        }

        /// <summary>
        ///   <para>当 CEF 显示加载错误页面时调用方法。</para>
        /// </summary>
        /// <param name="browserControl">生成事件的浏览器控件。</param>
        /// <param name="loadErrorArgs">与事件相关的参数对象。</param>
        void ILoadHandler.OnLoadError(IWebBrowser browserControl, LoadErrorEventArgs loadErrorArgs)
        {
        }

        /// <summary>
        ///   <para>浏览器状态改变时调用方法。</para>
        /// </summary>
        /// <param name="browserControl">生成事件的浏览器控件。</param>
        /// <param name="loadingStateChangedArgs">与事件相关的参数对象。</param>
        void ILoadHandler.OnLoadingStateChange(IWebBrowser browserControl, LoadingStateChangedEventArgs loadingStateChangedArgs)
        {
        }

        #endregion
    }
}
