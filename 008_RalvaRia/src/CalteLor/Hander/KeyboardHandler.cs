using System;
using System.Windows.Forms;
using CefSharp;

namespace RalvaRia.CalteLor.Hander
{
    /// <summary>
    ///   <para>实现IKeyboardHandler接码类的实例。</para>
    /// </summary>
    internal class KeyboardHandler : IKeyboardHandler
    {
        #region IKeyboardHandler Members

        /// <summary>
        ///   <para>处理RawKeyDown事件之后的键盘事件时调用。该键盘事件仅可用于调试用途。完全处理键盘事件可在OnPreKeyEvent()中处理。</para>
        /// </summary>
        /// <returns>
        ///   <para>如果该事件被进一步处理（如通过DefWindoProc）则返回true，如果不可以则返回false；返回true表示事件已被响应该处理程序处理并且不需要进一步处理。</para>
        /// </returns>
        /// <param name="chromiumWebBrowser">生成事件的浏览器控件。</param>
        /// <param name="browser">引起事件的浏览器实例。</param>
        /// <param name="type">KeyDown, KeyUp, Char.</param>
        /// <param name="windowsKeyCode">密钥代码窗口类型格式是虚拟键代码，<module>Winuser.h</module>中的VK_*常量。</param>
        /// <param name="nativeKeyCode">键盘按下时的系统密钥代码。</param>
        /// <param name="modifiers">
        ///   <para>Cefeventflags位掩码,包含了本次操作键盘的状态，比如shift ctrl 等是否被按下</para>
        /// </param>
        /// <param name="isSystemKey">此参数将会是true，如果Alt按钮在键盘上被按下（通常反映了窗口键盘消息）。</param>
        public bool OnKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode,
            int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey)
        {
            // Acting only on KeyUp makes each shortcut fire once per press; the IsDefined check
            // skips codes that have no Keys member.
            if (type == KeyType.KeyUp && Enum.IsDefined(typeof (Keys), windowsKeyCode))
            {
                var key = (Keys) windowsKeyCode;
                if (key == Keys.F5)
                {
                    // Ctrl+F5 must be the only modifier held. With Ctrl+Shift+F5 the flags differ,
                    // so it falls through to a normal reload.
                    if ((modifiers & (CefEventFlags.ControlDown | CefEventFlags.ShiftDown | CefEventFlags.AltDown)) == CefEventFlags.ControlDown)
                        browser.Reload(true);
                    else
                        browser.Reload();
                }
                // F12 opens developer tools for whichever browser raised the key event, pop-ups
                // included.
                if (key == Keys.F12)
                    browser.ShowDevTools();
            }
            // Returning false even after handling F5 or F12 lets the key continue to normal
            // processing.
            return false;
        }

        /// <summary>
        ///   <para>处理RawKeyDown事件之前的键盘事件时调用。键盘事件源自操作系统等本地生成的。返回true取消键盘事件。热键可以在这里处理，完全处理键盘事件及热键时可以更新isKeyboardShortcut为true。</para>
        /// </summary>
        /// <returns>
        ///   <para>如果该事件可被进一步处理请求OnKeyEvent（调用OnKeyEvent）；事件被处理时返回true如果该事件将不被处理。。返回true表示事件已被响应该处理程序处理并且不需要进一步处理。</para>
        /// </returns>
        /// <param name="chromiumWebBrowser">生成事件的浏览器控件。</param>
        /// <param name="browser">引起事件的浏览器实例。</param>
        /// <param name="type">KeyDown, KeyUp, Char.</param>
        /// <param name="windowsKeyCode">密钥代码窗口类型格式是虚拟键代码，<module>Winuser.h</module>中的VK_*常量。</param>
        /// <param name="nativeKeyCode">键盘按下时的系统密钥代码。</param>
        /// <param name="modifiers">
        ///   <para>Cefeventflags位掩码,包含了本次操作键盘的状态，比如shift ctrl 等是否被按下</para>
        /// </param>
        /// <param name="isSystemKey">此参数将会是true，如果Alt按钮在键盘上被按下（通常反映了窗口键盘消息）。</param>
        /// <param name="isKeyboardShortcut">
        ///   声明设置该值为true，隐藏该按键。如果该事件被作为一个热键事件浏览器将不会将他转换为char事件。
        /// </param>
        /// <remarks>
        ///   <para>处理WPF 中的热键事件时，返回前需设置 isKeyboardShortcut = true、 isKeyboardShortcut 可以防止该事件被使用 WPF Input Manager 再处理。在此上下文中，"keyboard shortcuts（键盘快捷方式）" 是任何按钮事件键降低情况下会跳过 WPF 正常的键盘处理。例如它报告给 OnKeyDown 和 OnKeyUp 事件.例如在WPF中Ctrl+C是热键。因此，需要设置 isKeyboardShortcut = true 阻止键盘处理和Ctrl+C 的传递。如果你不设置 isKeyboardShortcu，它将会编辑在你的IKeyboardHandler中中的任何一个热键。</para>
        ///   <para>注：需要粘贴热键，可以使用Executejavascript 或JavaScript在浏览器进程中来操控，例如示例中为document.execCommand("paste", true) ;</para>
        /// </remarks>
        public bool OnPreKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode,
            int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut)
        {
            // No key is intercepted before the page sees it, and isKeyboardShortcut is left
            // unchanged.
            return false;
        }

        #endregion
    }
}
