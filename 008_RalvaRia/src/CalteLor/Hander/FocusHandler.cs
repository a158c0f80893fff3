using CefSharp;

namespace RalvaRia.CalteLor.Hander
{
    /// <summary>
    ///   <para>实现IFocusHandler接口的类的实例。</para>
    /// </summary>
    public class FocusHandler : IFocusHandler
    {
        #region IFocusHandler Members

        /// <summary>
        ///     当输入元素即将捕获焦点时调用。焦点属事件将被取消。有关较完整的焦点总体方法，请参见OnGotFocus。
        /// </summary>
        /// <param name="chromiumWebBrowser">生成事件的浏览器控件。</param>
        /// <param name="browser">具有引起该事件的焦点的浏览器实例。</param>
        public void OnGotFocus(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }

        /// <summary>
        ///   <para>当一个浏览器或BrowserHost试图设置焦点时调用。</para>
        /// </summary>
        /// <remarks>
        ///   <para>在某些情况下，设置该焦点可能会失败（当创建时，当所有UI已想要将其设置为无焦点时）或因其他原因而被抑制。这样在多数情况下还会导致无焦点设置。在OnGotFocus中设置焦点也会造成无限递归。</para>
        /// </remarks>
        /// <param name="chromiumWebBrowser">生成事件的浏览器控件。</param>
        /// <param name="browser">正尝试设置焦点的浏览器实例。</param>
        /// <param name="source">
        ///   <para>焦点试图由IBrowser.FocusedFrame或UI与用户交互而不能设置。得到和设置焦点的屏蔽或权限。</para>
        /// </param>
        public bool OnSetFocus(IWebBrowser chromiumWebBrowser, IBrowser browser, CefFocusSource source)
        {
            // Returning true cancels every focus request from any source, so the browser never
            // takes focus on its own; returning false would let CEF move focus into the page.
            return true;
        }

        /// <summary>
        ///   <para>处理从控件中获取对下一个/上一个控件的键盘事件时执行的操作。</para>
        /// </summary>
        /// <remarks>
        ///   <para>当用户通过Tab/shift+Tab离开该控件时调用。</para>
        /// </remarks>
        /// <param name="chromiumWebBrowser">生成事件的浏览器控件。</param>
        /// <param name="browser">引起turn显示的浏览器实例。</param>
        /// <param name="next">如果减少焦点，则为true（表示向后移动）为false。</param>
        public void OnTakeFocus(IWebBrowser chromiumWebBrowser, IBrowser browser, bool next)
        {
        }

        #endregion
    }
}
