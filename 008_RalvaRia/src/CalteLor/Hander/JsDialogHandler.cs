using CefSharp;

namespace RalvaRia.CalteLor.Hander
{
    /// <summary>
    ///     在实现用于手动处理JS对话框的方法的类。如果未提供处理程序，则返回任何对话框的请求将返回true，并允许CEF以其默认值处理它。
    /// </summary>
    public class JsDialogHandler : IJsDialogHandler
    {
        #region IJsDialogHandler Members

        /// <summary>
        ///   <para>当打开弹出窗口上的对话框的方法返回 false 默认处理，如果他们没有处理它。 }</para>
        /// </summary>
        /// <returns>
        ///   <para>如果你处置了dialogcallback返回true。</para>
        /// </returns>
        /// <param name="chromiumWebBrowser"> 是否为浏览器控件。 </param>
        /// <param name="browser"> 如果返回 false 引起对话框的浏览器实例。失败 cefjsdialogcallback 适当随。 </param>
        /// <param name="messageText"> 是包含在对话框表示消息。 </param>
        /// <param name="isReload"> 表示该页面是重新实例是否已被用户关闭。 </param>
        /// <param name="callback"> 是用于继续或取消对话框的回调。 </param>
        public bool OnBeforeUnloadDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, string messageText,
            bool isReload, IJsDialogCallback callback)
        {
            // Returning false leaves the before-unload prompt to CEF's default handling; the
            // callback is not kept or invoked here.
            return false;
        }

        /// <summary>
        ///   <para>当对话框关闭时调用。</para>
        /// </summary>
        /// <param name="browserControl"> 是否为浏览器控件。 </param>
        /// <param name="browser"> 显示对话框的浏览器实例。 </param>
        public void OnDialogClosed(IWebBrowser browserControl, IBrowser browser)
        {
        }

        /// <summary>
        ///   <para>打开弹出窗口上的onbeforeunload 对话框的方法时调用。返回 false 默认处理，如果他们没有处理它。 }</para>
        /// </summary>
        /// <returns>
        ///   <para>如果你处置了dialogcallback返回true。</para>
        /// </returns>
        /// <param name="browserControl"> 是否为浏览器控件。 </param>
        /// <param name="browser"> 如果返回 false 引起对话框的浏览器实例。失败 cefjsdialogcallback 适当随。 </param>
        /// <param name="message"> 是包含在对话框表示消息。如果该参数为< null >，这就意味着“leave该网站”对话框，并用于确认用户希望离开该页面。 </param>
        /// <param name="isReload"> 表示该页面是重新实例是否已被用户关闭。 </param>
        /// <param name="callback"> 是用于继续或取消对话框的回调。 </param>
        public bool OnJSBeforeUnload(IWebBrowser browserControl, IBrowser browser, string message, bool isReload,
            IJsDialogCallback callback)
        {
            // Same as above: false means the default dialog is shown and this handler never
            // touches the callback.
            return false;
        }

        /// <summary>
        ///   <para>当一个警报、确认或提示弹出对话框调用时调用。{方法}{返回 false 默认处理，如果他们没有处理它。}</para>
        /// </summary>
        /// <returns>
        ///   <para>如果回叫已经执行弹窗，返回true。如果弹出的对话框被取消默认处理，返回 false}。</para>
        /// </returns>
        /// <param name="browserControl"> 是否为浏览器控件。 </param>
        /// <param name="browser"> 引起对话框的浏览器实例。 </param>
        /// <param name="originUrl"> 是源地址 porting 的对话框。 </param>
        /// <param name="dialogType"> 是弹跳框的类型。 </param>
        /// <param name="messageText"> 是包含在对话框表示消息。 </param>
        /// <param name="defaultPromptText"> 是包含在对话框表示消息。 </param>
        /// <param name="callback"> 是用于继续或取消对话框的回调。 </param>
        /// <param name="suppressMessage"> 设置 true 如果控制台和所有功能程序停止生成此对话框。 </param>
        public bool OnJSDialog(IWebBrowser browserControl, IBrowser browser, string originUrl,
            CefJsDialogType dialogType, string messageText, string defaultPromptText, IJsDialogCallback callback,
            ref bool suppressMessage)
        {
            // Alerts, confirms and prompts all fall through to CEF's default dialogs because this
            // returns false; suppressMessage is left unchanged, so no dialog is silenced.
            return false;
        }

        /// <summary>
        ///   <para>当中止由浏览器进程对话框状态被调用时调用。</para>
        /// </summary>
        /// <param name="browserControl"> 是否为浏览器控件。 </param>
        /// <param name="browser"> 的浏览器实例。 </param>
        public void OnResetDialogState(IWebBrowser browserControl, IBrowser browser)
        {
        }

        #endregion
    }
}
