/*
 * Loading screen whose colours and background image are chosen in the constructor from the product
 * value. The constructor also works out the system DPI scale and stores it in the shared static
 * StaticVariableEnum.s_scale, which is never below 1. OnTimedEvent cycles the status label through
 * four hint texts on the UI thread, and Dispose stops the public dispatcherTimer field.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MahApps.Metro.Controls;
using System.Threading;
using System.Timers;
using RalvaRia.ObteRix;
using RalvaRia.ObvoTor;
using RalvaRia.Enumeration;

namespace RalvaRia.CalteLor
{
    public partial class LoadingControl : UserControl
    {
        public System.Timers.Timer dispatcherTimer;
        /// <summary>
        /// Four entries: an empty string, then three hint texts, picked in turn by OnTimedEvent.
        /// </summary>
        private List<string> lstrContent;
        private int iCount;

        public LoadingControl()
        {
            lstrContent = new List<string>() { "", StaticVariableEnum.systemVariables.hint.no_json, StaticVariableEnum.systemVariables.hint.init_pen, StaticVariableEnum.systemVariables.hint.discover_equipment };
            InitializeComponent();
            // The int cast also matches the enum's zero value, so a product value of 0 gets the
            // same white text and background as DSTEACHING.
            if ((int)StaticVariableEnum.app_product_enum == 0 || StaticVariableEnum.app_product_enum == ProductName.DSTEACHING)
            {
                this.loadtext.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                this.load.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                this.Background = new ImageBrush()
                {
                    ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Resources/image/xiexebeijingzhong@2x.png", UriKind.Relative))
                };
            }
            else if (StaticVariableEnum.app_product_enum == ProductName.DSCLASSROOM)
            {
                this.loadtext.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                this.load.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                this.pro_ring.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                this.Background = new ImageBrush()
                {
                    ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Resources/image/beijinJ.png", UriKind.Relative))
                };

                // Queued on the dispatcher instead of set directly in the constructor.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate{
                    this.img_bk.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Resources/image/beijinJ.png", UriKind.Relative));
                    this.img_ct.Visibility = Visibility.Hidden;
                }));
            }

            try
            {
                // DpiX divided by 96 gives the scale, e.g. 144 DPI gives 1.5.
                StaticVariableEnum.s_scale = System.Drawing.Graphics.FromHwnd(IntPtr.Zero).DpiX / 96;//获得当前真实系统缩放比例
                // Values below 1 are raised to 1, e.g. 72 DPI gives 0.75, which becomes 1.
                if (StaticVariableEnum.s_scale < 1)
                {
                    StaticVariableEnum.s_scale = 1;
                }
            }
            catch (Exception e)
            {
                InfoLog.write("获取系统缩放比例失败, 原因 = " + e.Message, true);
                // Falls back to 1, meaning no scaling, when the DPI can't be read.
                StaticVariableEnum.s_scale = 1;
            }
        }

        #region 页面加载
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            DispatcherHelper.DoEvents();
        }
        #endregion

        #region 定时器
        private void DispatcherTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
            {

            }));
        }
        #endregion

        #region 定时器事件
        private void OnTimedEvent(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
            {
                // Traced from 0: it shows the empty string, then the three hints, reaching 4; the
                // next call resets it to 0. The counter never goes above 4, and it is changed only
                // inside the dispatcher call.
                if (iCount % 4 == 0)
                    iCount = 0;
                this.load.Content = lstrContent[(iCount % 4)];
                iCount++;
            }));
        }
        #endregion
        #region 释放资源
        public void Dispose()
        {
            try
            {
                // Any exception from Stop, including one from an unassigned timer, is logged
                // rather than thrown.
                dispatcherTimer.Stop();
            }
            catch (Exception e)
            {
                InfoLog.write("释放无效资源 =" + e.Message, true);
            }
        }
        #endregion
    }
}
