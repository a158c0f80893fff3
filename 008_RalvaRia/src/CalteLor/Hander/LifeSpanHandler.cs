using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Input;
using CefSharp;
using CefSharp.WinForms;
using RalvaRia.ObteRix;
using Control = System.Windows.Forms.Control;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;

namespace RalvaRia.CalteLor.Hander
{
    /// <summary>
    ///   <para>实现ILIFESPANHANDLER接口的当前处理程序是需要添加到浏览器实例以获得浏览器的生命周期方法。</para>
    /// </summary>
    public class LifeSpanHandler : ILifeSpanHandler
    {
        /// <summary>
        /// Set to zero in the constructor and not read anywhere in this class.
        /// </summary>
        private IntPtr intPtr;

        [DllImport("user32.dll")]
        private static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        /// <summary>
        /// 构造函数
        /// </summary>
        public LifeSpanHandler()
        {
            intPtr = IntPtr.Zero;
        }

        #region ILifeSpanHandler Members

        /// <summary>
        ///   <para>操作系统将要删除浏览器窗口的窗口组件时调用该方法。返回false允许操作系统继续处理，销毁窗口组件和浏览器；返回true则允许应用程序停止工作完成后自己的一些工作后依赖于浏览器进程（不要忘了最终调用Browserhost.Closebrowser销毁浏览器）。注意：仅当考虑无模式的窗口时应用程序才会处理时返回true，所以多数情况下只需返回false即可。</para>
        /// </summary>
        /// <returns>
        ///   <para>操作系统继续响应时返回false（推荐值）；应用程序将处理时返回true（参考CEF3备注中如何正确实现此方法）。</para>
        /// </returns>
        /// <param name="browserControl">生成事件的浏览器控件。</param>
        /// <param name="browser">将触发过程的浏览器实例。</param>
        public bool DoClose(IWebBrowser browserControl, IBrowser browser)
        {
            // False lets the OS and CEF destroy the window and browser on their own.
            return false;
        }

        /// <summary>
        ///   <para>浏览器窗口创建时调用。注意：此回调可能在除了UI线程以外的线程上执行。</para>
        /// </summary>
        /// <param name="browserControl">生成事件的浏览器控件。</param>
        /// <param name="browser">已经创建的浏览器实例。</param>
        public void OnAfterCreated(IWebBrowser browserControl, IBrowser browser)
        {
            // This callback may run off the UI thread, so any UI work added here has to be
            // marshalled.
            var _isPopUp = browser.IsPopup;
        }

        /// <summary>
        ///   <para>拦截文本输入，将事件标记为已处理。</para>
        /// </summary>
        protected void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // Marking the event handled swallows all text input that reaches this handler.
                e.Handled = true;
            }
            catch (Exception e1)
            {
                InfoLog.write("Error: OnPreviewTextInput: " + e1.Message, true);
            }
        }

        /// <summary>
        ///   <para>浏览器关闭前调用。</para>
        /// </summary>
        /// <param name="browserControl">触发关闭的浏览器控件。</param>
        /// <param name="browser">触发关闭的浏览实例。</param>
        public void OnBeforeClose(IWebBrowser browserControl, IBrowser browser)
        {
            // Disposed browsers are skipped so that reading IsPopup is only done on a live
            // instance.
            if (!browser.IsDisposed && browser.IsPopup)
            {
                var webBrowser = (ChromiumWebBrowser) browserControl;
            }
        }

        /// <summary>
        ///   <para>在已经新浏览器窗口OnBeforePopup方法发出请求。</para>
        ///   正常作为弹窗窗口的创建，CEF会Windows 窗体控件，CefSharp.WinForms.ChromiumWebBrowser。如果该方法被执行，WinFormsWindow不会创建 窗体。如果该方法未被执行，弹出窗口形成 windows窗口
        /// 返回为True时取消弹出窗口的创建，返回为False及默认弹窗正常行为时，阅览器控件会在新窗体进行展示。
        /// </summary>
        /// <param name="browserControl">弹出的浏览器原有控件。</param>
        /// <param name="browser">触发流行生命周期方法的浏览器实例。</param>
        /// <param name="frame">将生成弹出窗口的帧。</param>
        /// <param name="targetUrl">目标URL。</param>
        /// <param name="targetFrameName">目标帧名称。</param>
        /// <param name="targetDisposition">枚举1Current 2SingletonTab 3NewFrontTab 4NewWindow 5NewPopup 6NewBackgroundTab </param>
        /// <param name="userGesture">属性为真，如果一个态度是用户传达全面发展。</param>
        ///<param name="popupFeatures">弹出挡位如需改变，赋值即可
        ///<para>popupFeatures.width = 500 弹出窗体宽度</para>
        /// <para>popupFeatures.height = 500 弹出窗体高度 </para>
        /// <para>popupFeatures.x = 500 弹出窗体的X坐标</para>
        /// <para>popupFeatures.y = 500 弹出窗体的Y坐标</para>
        /// <para>popupFeatures.leftX = null 弹出窗体的左侧X坐标</para>
        /// <para>popupFeatures.topY = null弹出窗体的顶部Y坐标</para>
        /// <para>popupFeatures.widthSet = true/false 弹出窗体宽度有效性属性</para>
        /// <para>popupFeatures.heightSet = true/false  弹出窗体高度有效性属性</para>
        /// <para>popupFeatures.xSet = true/false  弹出窗体X坐标有效性属性</para>
        /// <para>popupFeatures.ySet = true/false  弹出窗体Y坐标有效性属性</para>
        /// <para>popupFeatures.topYSet = true/false 弹出窗体top坐标Y有效性属性</para>
        /// <para>popupFeatures.leftXSet = true/false  弹出窗体Left坐标X有效性属性 </para>
        /// <para>窗体不弹出，将窗体引入当前窗体。</para>
        /// <para>int index = 3；自定义参数列表的index号</para>
        /// <para>se. getArguments （It. Custom) index).SetValue （1，e.Handled）。例如在它创建Winform是使用</para>
        /// <para>se.getarguments()se.getarguments().setvalue (1,)e.handled）</para>
        ///</param> <param name="windowInfo"> 指定是否应该使用OSR。 </param>
        /// <param name="browserSettings"> 对象类型 Object Array，包含用于浏览器创建的自定义参数。您可以传递自定义参数，当创建程序在此构造函数之前。“您可以传递自定义参数在弹出浏览器创建，检查object[] 数组内容参考例子。提供使用的是这样的：
        /// <para>var formtest = new Form() 创建自定义WindowsForm串口</para>
        /// <para>formtest.StartPosition = FormStartPosition.CenterScreen;</para>
        /// <para>var Chro = new ChromiumWebBrowser("http://www.baidu.com")浏览器实例化</para>
        /// <para>browserSettings = new BrowserSettings() 弹出现标签有关参数设置</para>
        /// <para>browserSettings.ApplicationCache = CefState.Enabled; //应用程序缓存设置</para>
        /// <para>browserSettings.FileAccessFromFileUrls = CefState.Enabled; //文件浏览路径设置</para>
        /// <para>browserSettings.Plugins = CefState.Enabled; //释放允许的插件</para>
        /// <para>browserSettings.TabToLinks = CefState.Disabled; //标签链接允许设置</para>
        /// <para>browserSettings.TextAreaResize = CefState.Disabled; //Text框域大小调整</para>
        /// <para>browserSettings.UniversalAccessFromFileUrls = CefState.Enabled; //URL文件路径兼容设置</para>
        /// <para>browserSettings.WebSecurity = CefState.Disabled; //网站安全性设置</para>
        /// <para>browserSettings.DefaultEncoding = "UTF-8"; //默认编码设置</para>
        /// <para>browserSettings.FontSize = 5; //字体大小</para>
        /// <para>noJavaScriptAccess = true;实例化弹出浏览器时禁用Javascript程序的访问。</para>
        /// <para>newbrowser = Chro;新浏览器窗口初始化后的浏览器分配，我们在这里将刚才分配的实例化给新的浏览器实例完成操作</para>
        /// <para>formtest.Controls.add (newbrowser）；增加新的实例化渲染到winform表现出来</para>
        /// <para>reurn false; 返回false方便进行弹窗事件，默认弹跳窗体依然进行。</para>
        /// <para>***********关于newbrowser的初始化，通常情况下会新建一个新的ChomiumWebbrowser类定义实例化，将其分配给newbrowser分配给浏览器实例。如果需要在弹四框关闭时，关闭其亲代浏览器可以将初始实例化传递给新的ChromiumWebBrowser类定义，其构造函数第二个
        /// 参数为初始ChomiumWebBrowser实例参数。……如：ChromiumWebBrowser chrome=new ChromiumWebBrowser(columbus,null)；//initial
        /// newbrwoser = new ChromiumWebBrowser(targetUrl,chrome)//chrome         express the parent browser---parameter will be the parent browser adress.</para>
        ///</param>
        /// <param name="newBrowser">弹出窗口要使用的浏览器控件。</param>
        public bool OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl,
            string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture,
            IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings,
            ref bool noJavascriptAccess, out IWebBrowser newBrowser)
        {
            // Any exception returns true, so a failure cancels the pop-up instead of leaving a
            // half-built window.
            try
            {
                int windowX;
                int windowY;
                int windowWidth;
                int windowHeight;
                // The icon file must exist under the startup folder, or new Icon throws and the
                // pop-up is cancelled.
                string IconPath = System.Windows.Forms.Application.StartupPath + @"/DraraTiaClientPackage/favicon.ico";
                // This cast assumes the control is a WinForms ChromiumWebBrowser; any other
                // IWebBrowser throws and cancels the pop-up.
                ChromiumWebBrowser chromiumWeb = (ChromiumWebBrowser) browserControl;
                var chromiumTest = new ChromiumWebBrowser(targetUrl).Dock = DockStyle.Fill;
                // Centering uses the primary screen's working area, even when the parent window is
                // on another monitor.
                Rectangle r = Screen.PrimaryScreen.WorkingArea;
                int screenWidth = r.Width;
                int screenHeight = Screen.PrimaryScreen.WorkingArea.Height;
                // The pop-up takes the parent control's size. Example: 1920x1040 work area and
                // 1200x800 control put it at (360, 120).
                windowWidth = chromiumWeb.Width;
                windowHeight = chromiumWeb.Height;
                windowX = (screenWidth - windowWidth) / 2;
                // When the control is larger than the work area, these offsets become negative.
                windowY = (screenHeight - windowHeight) / 2;

                // Invoke runs synchronously on the control's UI thread, so the form and handle
                // exist before windowInfo is read below.
                chromiumWeb.Invoke(new Action(() =>
                {
                    var form = new Form()
                    {
                        Left = windowX,
                        Top = windowY,
                        Width = windowWidth,
                        Height = windowHeight,
                        Text = targetFrameName,
                        Icon = new Icon(IconPath)
                    };
                     // The handles must exist before the control can serve as the CEF parent
                     // window.
                     form.CreateControl();
                     Control ctrl = new Control();
                     ctrl.Dock = DockStyle.Fill;
                     ctrl.CreateControl();
                     form.Controls.Add(ctrl);
                    form.Show();
                    var rect = ctrl.ClientRectangle;
                    // CEF builds the pop-up as a child of ctrl, filling its client area, instead
                    // of opening its own top-level window.
                    windowInfo.SetAsChild(ctrl.Handle, rect.Left, rect.Top, rect.Right, rect.Bottom);
                    ctrl.Resize += (s, args) =>
                    {
                        // GW_CHILD = 5, SWP_NOZORDER = 0x0004
                        var child = GetWindow(ctrl.Handle, 5);
                        if (child != IntPtr.Zero)
                        {
                            SetWindowPos(child, IntPtr.Zero, 0, 0, ctrl.ClientSize.Width, ctrl.ClientSize.Height, 0x0004);
                        }
                    };
                }));
                // With newBrowser null and a false return, CEF creates the pop-up itself inside
                // the window given by windowInfo.
                newBrowser = null;
                return false;
            }
            catch (Exception e)
            {
                newBrowser = null;
                InfoLog.write("Error: CefSharp 窗口弹出事件 OnBeforePopup: " + e.Message, true);
            }
            return true; //取消弹窗
        }

        #endregion
    }
}
