/*
 * Supplies the browser's display callbacks, mostly as no-ops, so only console messages, title
 * changes and tooltips get custom handling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CefSharp;
using CefSharp.Structs;

namespace RalvaRia.CalteLor.Hander
{
    class DisplayHandller : IDisplayHandler
    {
        public void OnAddressChanged(IWebBrowser browserControl, AddressChangedEventArgs addressChangedArgs)
        {
        }

        public bool OnAutoResize(IWebBrowser chromiumWebBrowser, IBrowser browser, Size newSize)
        {
            return false;
        }

        public bool OnConsoleMessage(IWebBrowser browserControl, ConsoleMessageEventArgs consoleMessageArgs)
        {
            // Only messages containing "createanswer", compared case-insensitively after trimming,
            // are written to the log together with their source line. Returning true keeps every
            // message out of the browser's own console output.
            if (consoleMessageArgs.Message.Trim().ToLower().Contains("createanswer"))
            {
                DSUtil.InfoLog.write(consoleMessageArgs.Message + "," + consoleMessageArgs.Line, true);
            }
            return true;
        }

        public void OnFaviconUrlChange(IWebBrowser browserControl, IBrowser browser, IList<string> urls)
        {
            
        }

        public void OnFullscreenModeChange(IWebBrowser browserControl, IBrowser browser, bool fullscreen)
        {
           
        }

      

        public void OnLoadingProgressChange(IWebBrowser chromiumWebBrowser, IBrowser browser, double progress)
        {
            
        }

        public void OnStatusMessage(IWebBrowser browserControl, StatusMessageEventArgs statusMessageArgs)
        {
        
        }

        public void OnTitleChanged(IWebBrowser browserControl, TitleChangedEventArgs titleChangedArgs)
        {
            try
            {
                // Stops when no browser object exists yet. Otherwise, for popups only, an action
                // is dispatched through the WinForms control's Invoke, which runs it on the
                // control's UI thread and blocks until it finishes. Any exception, including a
                // failed cast to the WinForms control, is caught and logged.
                if (browserControl.GetBrowser() == null)
                {
                    return;
                }
                else if (browserControl.GetBrowser().IsPopup)
                {
                    CefSharp.WinForms.ChromiumWebBrowser control = (CefSharp.WinForms.ChromiumWebBrowser)browserControl;
                    control.Invoke(new Action(() =>
                    {
                    }));
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("列表按键点击异常:" + ex.Message, true);
            }
        }

        public bool OnTooltipChanged(IWebBrowser browserControl, ref string text)
        {
            // Returning true tells CEF the tooltip is handled here, so the default tooltip is not
            // shown.
            return true;
        }
    }
}
