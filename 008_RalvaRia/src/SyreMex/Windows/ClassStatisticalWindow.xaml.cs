/*
 * Shows class statistics in an embedded browser, in a window that is hidden rather than closed
 * until IsDisposed is set. ResetCEF builds the page address from the shared current-class info,
 * then either creates the browser control or reloads the existing one. The loading-state handler
 * brings the page to the front and resizes it once loading ends. GetTimeChartData reads the
 * statistics JSON held by the main teaching window, and ExportExcel writes it to a tab-separated
 * file named after the user, the class and the time.
 */
using System;
using System.Web;
using RalvaRia.SyreMex.Data;
using RalvaRia.ObvoTor;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Threading;
using RalvaRia.CalteLor;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// ClassStatisticalWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ClassStatisticalWindow : Window
    {
        #region 成员变量

        /// <summary>
        /// Created by ResetCEF and reused by later calls; it is replaced only when it is null or
        /// reports itself disposed.
        /// </summary>
        DSCEFControl cef_lesson;

        private bool browser_Loading = true;

        #endregion 成员变量

        public ClassStatisticalWindow()
        {
            InitializeComponent();
        }

        #region 方法

        /// <summary>
        /// 根据当前课堂类型重置网页
        /// </summary>
        public void ResetCEF()
        {
            try
            {
                // Stays empty for class types other than "3" and "0", so the browser is then
                // created or reloaded with an empty address.
                string contentUrl = "";//内容Url

                if (SysInfoData.m_staticsysinfodata.m_currentclasstype == "3")//预习课
                {
                    // The name is URL-encoded so characters such as spaces or "&" cannot break the
                    // query; for example, "A&B" becomes "A%26B".
                    contentUrl = StaticURL.strStatisticsURL_Future + "?id=" + SysInfoData.m_staticsysinfodata.m_StartClassID + "&name=" + HttpUtility.UrlEncode(SysInfoData.m_staticsysinfodata.m_currentclassname) + "&classId=" + SysInfoData.m_staticsysinfodata.m_currentclassid;
                }
                else if (SysInfoData.m_staticsysinfodata.m_currentclasstype == "0")//课堂课
                {
                    contentUrl = StaticURL.strStatisticsURL + "?id=" + SysInfoData.m_staticsysinfodata.m_StartClassID + "&name=" + HttpUtility.UrlEncode(SysInfoData.m_staticsysinfodata.m_currentclassname) + "&classId=" + SysInfoData.m_staticsysinfodata.m_currentclassid;
                }

                // A disposed control cannot be reused, so a new one is built and added to
                // root_lesson. The loading handler is attached only here, once for each control
                // instance.
                if (cef_lesson == null || cef_lesson.IsDispose())
                {
                    cef_lesson = new DSCEFControl() { URL = contentUrl };
                    cef_lesson.LoadingStateChangedEvent += Cef_lesson_LoadingStateChangedEvent;
                    cef_lesson.Width = this.Width;
                    cef_lesson.Height = this.Height - 30;
                    cef_lesson.Visibility = Visibility.Visible;
                    root_lesson.Children.Add(cef_lesson);
                }
                else
                {
                    // On reload, the panel is sent behind other content and the control is shrunk
                    // to 1x1, so the old page stays hidden while the new address loads. The
                    // loading handler restores the z-index and size.
                    Panel.SetZIndex(root_lesson, -1);
                    cef_lesson.Width = 1;
                    cef_lesson.Height = 1;
                    cef_lesson.LoadURL(contentUrl);
                }

            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("Lesson.ResetCEF:窗口资源释放出现异常" + ex.Message);
            }
        }

        /// <summary>
        /// 课堂统计界面加载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cef_lesson_LoadingStateChangedEvent(object sender, CefSharp.LoadingStateChangedEventArgs e)
        {
            try
            {
                // The event fires both when a load starts and when it ends, and only the end is
                // acted on. It can arrive off the UI thread, hence the Dispatcher calls.
                if (!e.IsLoading)
                {
                    browser_Loading = e.IsLoading;

                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        //状态网页为最前端
                        Panel.SetZIndex(root_lesson, 0);
                    }));

                    // The resize is queued at Background priority, so it runs after pending layout
                    // work. root_lesson.ActualWidth is then the measured width.
                    Task.Factory.StartNew(() =>
                    {
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                        {
                            Thread.Sleep(500);
                            cef_lesson.Width = root_lesson.ActualWidth;
                            cef_lesson.Height = this.Height-30;
                        }));
                    });
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ClassStatisticalWindow.Cef_lesson_LoadingStateChangedEvent:加载出现异常" + ex.Message);
            }
        }

        /// <summary>
        /// 隐藏窗口
        /// </summary>
        public void HideWindow()
        {
            try
            {
                // Marshalled through the Dispatcher so callers on any thread can hide the window.
                this.Dispatcher.Invoke(new Action(() => { Hide(); }));
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ClassStatisticalWindow.HidewWindow:退出课堂统计窗口出现异常" + ex.Message);
            }
        }

        /// <summary>
        /// 关闭按钮的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            // The close button only hides the window, which keeps the browser alive for the next
            // ResetCEF.
            HideWindow();
        }

        /// <summary>
        /// 重置数据
        /// </summary>
        private void ResetData()
        {
        }

        /// <summary>
        /// 窗口关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // With IsDisposed false, the close is cancelled and the window survives. With it
                // true, the browser is released and closing proceeds, so it must be set before the
                // real close.
                if (IsDisposed)
                {
                    ResetData();
                    cef_lesson.Dispose();
                }
                else
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ClassStatisticalWindow.Window_Closing:退出课堂统计窗口出现异常" + ex.Message);
            }
        }

        /// <summary>
        /// The class report the export writes: the statistics text the teaching window last built
        /// (SendStatisticalInfo), with the copied upload files' new names (CopyFileToTempDir).
        /// </summary>
        public string GetTimeChartData()
        {
            TeachingMainWindows main = RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow;
            // Returns an empty string until the main window exists; ExportExcel then writes an
            // empty file.
            return main == null ? "" : main.StatictisData;
        }

        /// <summary>
        /// Writes the class report into the chosen folder as a sheet Excel opens (tab-separated
        /// .xls): one row per report field, arrays and objects as their JSON text.
        /// </summary>
        public void ExportExcel(string exportFilePath)
        {
            string data = GetTimeChartData();
            System.Text.StringBuilder sheet = new System.Text.StringBuilder();
            if (!string.IsNullOrEmpty(data))
            {
                // The data must be a JSON object. Any other text makes Parse throw before any file
                // is written, and the exception reaches the caller.
                foreach (Newtonsoft.Json.Linq.JProperty field in Newtonsoft.Json.Linq.JObject.Parse(data).Properties())
                {
                    // String values are written without quotes, e.g. Math rather than "Math";
                    // other tokens are written as compact JSON, e.g. [1,2].
                    string value = field.Value.Type == Newtonsoft.Json.Linq.JTokenType.String ? field.Value.ToString() : field.Value.ToString(Newtonsoft.Json.Formatting.None);
                    // Tabs and line breaks inside a value become spaces, so each field stays a
                    // single row of two cells.
                    sheet.Append(field.Name).Append('\t').Append(value.Replace('\t', ' ').Replace("\r", " ").Replace("\n", " ")).Append("\r\n");
                }
            }
            // The timestamp has one-second resolution, so two exports of the same class within one
            // second get the same name, and the later one overwrites the earlier.
            string fileName = UserInfo.s_person_name + "_" + SysInfoData.m_staticsysinfodata.m_currentclassname + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xls";
            // Encoding.Unicode writes UTF-16 little-endian with a byte-order mark.
            System.IO.File.WriteAllText(System.IO.Path.Combine(exportFilePath, fileName), sheet.ToString(), System.Text.Encoding.Unicode);
        }

        #endregion 方法

        #region 公开变量

        /// <summary>
        /// 根据窗口是否释放来区分选择关闭还是隐藏
        /// </summary>
        public bool IsDisposed = false;

        #endregion 公开变量
    }
}
