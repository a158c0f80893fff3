/*
 * Serves as the CefSharp display handler for a browser control, and most of its callbacks have
 * empty bodies. Only two of them act: console messages are checked for one marker and logged
 * through InfoLog, and title changes in popup browsers are copied onto the caption of the form
 * that hosts them, on the UI thread. The other callbacks return fixed values that tell CefSharp
 * whether to apply its own default handling.
 */
using CefSharp;
using CefSharp.WinForms;
using CefSharp.WinForms.Internals;
using ToolBrowser.ObteRix;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;

using System.Windows;
using System.Windows.Forms;

namespace LessonPreparationToolAddIn.Hander
{
    class DisplayHandller : IDisplayHandler
    {
        /// <summary>
        /// 地址栏发生变化
        /// </summary>
        /// <param name="browserControl"></param>
        /// <param name="addressChangedArgs"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnAddressChanged(IWebBrowser browserControl, AddressChangedEventArgs addressChangedArgs)
        {
        
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OnAutoResize(IWebBrowser chromiumWebBrowser, IBrowser browser, CefSharp.Structs.Size newSize)
        {
            // Returning false leaves the resize to CefSharp's default handling.
            return false;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OnConsoleMessage(IWebBrowser browserControl, ConsoleMessageEventArgs consoleMessageArgs)
        {
            // The message is trimmed and lowercased before the substring test, so the match
            // ignores case and surrounding whitespace; for example, "  MSG=WB.CanRepeat.Undefined
            // " matches.
            if (consoleMessageArgs.Message.Trim().ToLower().Contains("msg=wb.canrepeat.undefined"))
            {
                // The source line number is appended so that the log entry points back to the
                // script location.
                InfoLog.write(consoleMessageArgs.Message + " " + consoleMessageArgs.Line);
            }

            // Returning true marks every console message as handled, logged or not, so CefSharp
            // does not also print it.
            return true;
        }

        /// <summary>
        /// 目标收藏夹URL更改了。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnFaviconUrlChange(IWebBrowser browserControl, IBrowser browser, IList<string> urls)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnFullscreenModeChange(IWebBrowser browserControl, IBrowser browser, bool fullscreen)
        {
        }

        /// <summary>
        ///进度改变
        /// </summary>
        /// <param name="chromiumWebBrowser"></param>
        /// <param name="browser"></param>
        /// <param name="progress"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnLoadingProgressChange(IWebBrowser chromiumWebBrowser, IBrowser browser, double progress)
        {
        }



        /// <summary>
        /// 提示信息改变
        /// </summary>
        /// <param name="browserControl"></param>
        /// <param name="statusMessageArgs"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnStatusMessage(IWebBrowser browserControl, StatusMessageEventArgs statusMessageArgs)//页面提示信息改变
        {
        }

        /// <summary>
        /// 标题改变
        /// </summary>
        /// <param name="browserControl"></param>
        /// <param name="titleChangedArgs"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnTitleChanged(IWebBrowser browserControl, TitleChangedEventArgs titleChangedArgs)
        {
            try
            {
                // Only popup browsers get their caption updated.
                if (browserControl.GetBrowser().IsPopup)
                {
                    // This hard cast throws on any IWebBrowser that is not a WinForms
                    // ChromiumWebBrowser, and the outer catch logs that.
                    ChromiumWebBrowser chromiumWebBrowser = (ChromiumWebBrowser)browserControl;

                    // WinForms properties such as Form.Text must be set on the thread that owns
                    // the control, so the update is marshalled there.
                    chromiumWebBrowser.InvokeOnUiThreadIfRequired(() =>
                    {
                        try
                        {
                            // When the browser sits directly on a form, its grandparent is null
                            // and Parent is the form; when it sits inside a container such as a
                            // panel, the grandparent is used. If the chosen control is not a Form,
                            // the 'as' cast gives null and the assignment throws into the inner
                            // catch.
                            if (chromiumWebBrowser.Parent.Parent == null)
                            {
                                (chromiumWebBrowser.Parent as Form).Text = titleChangedArgs.Title;
                            }
                            else
                            {
                                (chromiumWebBrowser.Parent.Parent as Form).Text = titleChangedArgs.Title;
                            }
                        }
                        catch (Exception ex)
                        {
                            // This separate prefix tells failures inside the UI-thread delegate
                            // apart from those before it.
                            InfoLog.write("OnTitleChanged Invoke" + ex.Message);
                        }

                    });
                }
            
            }
            catch (Exception ex)
            {
                InfoLog.write("OnTitleChanged" + ex.Message);
            }
        }


        /// <summary>
        /// 提示 发生改变当鼠标在显示需要的工具提示文本的网页上盘旋
        /// </summary>
        /// <param name="browserControl"></param>
        /// <param name="text"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OnTooltipChanged(IWebBrowser browserControl, ref string text)
        {
            // Returning true tells CefSharp the tooltip is handled here, so the browser shows no
            // tooltip of its own.
            return true;
        }
    }
}
