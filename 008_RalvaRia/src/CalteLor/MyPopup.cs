using RalvaRia.ObteRix;
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace RalvaRia.CalteLor
{
    /// <summary>
    /// 此类是为了解决如果在本应用程序进程外创建的窗体如果不能获得输入焦点
    /// 比如如果一个进程启动一个弹出窗体，弹出的窗体永远都不会获取输入焦点
    /// 
    /// </summary>
    public class MyPopup : Popup
    {
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr SetActiveWindow(IntPtr hWnd);

        public MyPopup()
        {
            // Register a class handler to listen for keyboard
            // focus events on any instance of a Popup somewhere.
            EventManager.RegisterClassHandler(
                typeof(MyPopup),
                UIElement.PreviewGotKeyboardFocusEvent,
                new KeyboardFocusChangedEventHandler(
                    MyPopup.OnPreviewGotKeyboardFocus), true);
        }

        private static void OnPreviewGotKeyboardFocus(
            object sender,
            KeyboardFocusChangedEventArgs e)
        {
            try
            {
                System.Windows.Media.Visual focused = e.NewFocus as System.Windows.Media.Visual;
                System.Windows.Interop.HwndSource source = focused == null ? null : PresentationSource.FromVisual(focused) as System.Windows.Interop.HwndSource;

                // If the newly focused element is hosted in a window,
                // activate its window
                if (source != null)
                {
                    //设置一个窗口为前台窗口
                    SetActiveWindow(source.Handle);
                }
            }
            catch (Exception ex){
                InfoLog.write("OnPreviewGotKeyboardFocus() =" + ex.Message, true);
            }
        }
    }
}
