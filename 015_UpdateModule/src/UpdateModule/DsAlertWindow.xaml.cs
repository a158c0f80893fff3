/*
 * Shows an alert with a title, a message and one button, and closes it when the button is clicked,
 * when Return is pressed, or when its size changes. The constructor fills the controls and wires
 * the Loaded and key handlers. Loaded then stores the native window handle in a static field
 * shared by all instances.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Interop;

namespace UpdateModule
{
    /// <summary>
    /// DsAlertWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DsAlertWindow
    {
        /// <summary>
        /// Each alert that loads overwrites this field, so it holds the most recently loaded
        /// window's handle and stays zero until the first Loaded.
        /// </summary>
        public static IntPtr hwnd = IntPtr.Zero;

        public double _width = 0;
        public double _height = 0;

        public DsAlertWindow(string title, string text, string btntext = "确定")
        {
            InitializeComponent();
            try
            {
                // 初始化按钮文字
                this.m_surebtn.Content = btntext;
                // The title is written both to the header label and to the window's own Title.
                this.m_title.Content = title;
                this.m_textblock.Text = text;
                this.Title = title;

                this.Loaded += DsAlertWindow_Loaded;

                // 注册按键处理事件
                this.PreviewKeyDown += OnPreviewKeyUp_DsAlertWindow;
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the window can still open with only
                // some of its controls filled.
                InfoLog.write("DORVILOR_ERROR_1301" + ex.Message, true);
            }
        }

        private void DsAlertWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The handle is read here because the native window does not exist yet while the
            // constructor runs.
            hwnd = new WindowInteropHelper(this).Handle;
        }

        // 按下回车键关闭窗口
        private void OnPreviewKeyUp_DsAlertWindow(object sender, KeyEventArgs e)
        {
            try
            {
                // This handler runs on key down, despite its name, and marks every key as handled.
                // So no key press reaches the window's controls, not only Return.
                e.Handled = true;
                // 关闭
                if (e.Key == Key.Return && this.Visibility == Visibility.Visible)
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("DORVILOR_ERROR_1302" + ex.Message, true);
            }
        }

        // 关闭窗口
        private void OnClickSureBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                InfoLog.write("DORVILOR_ERROR_1303" + ex.Message, true);
            }
        }

        // 窗口大小改变事件
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                InfoLog.write("DORVILOR_ERROR_1304" + ex.Message, true);
            }
        }

    }
}
