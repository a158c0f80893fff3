/*
 * Shows the results of a vote as a column chart or a pie chart inside a custom-chromed window.
 * SetData must run first: it clears both charts, resets the total label and sizes the per-item
 * count arrays to the vote items held in SysInfoData. The two checked handlers then redraw the
 * chosen chart from m_VoteNum and each item's "content" text, and switch which chart is visible.
 * Window closing is always cancelled, so the window is only hidden; the close button also
 * broadcasts a close-vote message over MQTT before hiding it on the dispatcher thread.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.ObteRix;
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using MahApps.Metro.Controls;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.Vote
{
    /// <summary>
    /// VoteStatisticalWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VoteStatisticalWindow : Window
    {
        /// <summary>
        /// One vote count per vote item, indexed in the same order as m_voteitems; both draw
        /// methods read it by that index, so its length must match the item count.
        /// </summary>
        private int[] m_VoteNum;
        private string[] m_voteitempersons;

        /// <summary>
        /// Maps a 1-based index to an RGB byte triple; SetData clears and refills it with 14
        /// entries each time it runs.
        /// </summary>
        private Dictionary<int, byte[]> m_colordic;
        private bool m_piepress;

        //统计总和
        private int m_count;
        public VoteStatisticalWindow()
        {
            // Created before InitializeComponent so the dictionary exists before any
            // XAML-triggered handler can run.
            m_colordic = new Dictionary<int, byte[]>();
            InitializeComponent();
            try
            {
                this.Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception) { /*用户未生成图标，忽略*/ }
        }

        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            // Nothing is sent or hidden unless the user confirms with OK.
            if (MessageBox.Show("确定关闭投票统计页面？", "提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                CloseVoteResultForm();
                MQTTTool.m_staticmqtttool.ClearRestoreMessage();
            }
        }

        /// <summary>
        /// 关闭分发投票,顺带关闭结果页面操作(内部执行)
        /// </summary>
        public void CloseVoteResultForm()
        {
            //通知白板和学生端关闭结果页面
            MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.TPCLASSDEVICED, JsonTool.m_staticjsontool.SendCloseVoteRequire());
            // The same close-vote payload is built and sent separately to each of the three
            // topics, then passed to a second MQTT tool instance.
            MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.TPCLASSDEVICEW, JsonTool.m_staticjsontool.SendCloseVoteRequire());
            MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.TPDSDESKTOPANDWIDGET, JsonTool.m_staticjsontool.SendCloseVoteRequire());
            CalteLio.Tools.NetTools.MQTTTool.m_staticmqtttool.SendCloseVote(JsonTool.m_staticjsontool.SendCloseVoteRequire());

            // BeginInvoke queues the hide on the window's dispatcher thread, so this method can be
            // called from a non-UI thread, such as a network callback.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Hide();
                GC.Collect();
                pieChart1.Visibility = Visibility.Hidden;
                cartesianChart1.Visibility = Visibility.Hidden;
            }));
        }
        /// <summary>
        /// 初始化投票结果数据
        /// </summary>
        public void SetData()
        {
            // Series is checked for null only here; the later Series.Clear calls assume the charts
            // already have a collection.
            if (this.cartesianChart1.Series != null)
                this.cartesianChart1.Series.Clear();
            this.pieChart1.Series.Clear();

            cartesianChart1.Visibility = Visibility.Hidden;
            pieChart1.Visibility = Visibility.Hidden;
            // Tooltips are hidden as well, so a tooltip left open from the previous result does
            // not stay on screen.
            cartesianChart1.DataTooltip.Visibility = Visibility.Hidden;
            pieChart1.DataTooltip.Visibility = Visibility.Hidden;
            m_piepress = false;
            m_count = 0;
            m_countlab.Content = "共有：" + m_count;

            // A new array is allocated at the current item count, so every count starts at zero.
            // For 4 items, m_VoteNum is {0,0,0,0}.
            m_VoteNum = new int[SysInfoData.m_staticsysinfodata.m_voteitems.Count];
            m_voteitempersons = new string[SysInfoData.m_staticsysinfodata.m_voteitems.Count];

            Rect rect = SystemParameters.WorkArea; //获取工作区大小
            // MaxHeight bounds the maximized size. For a work area 1040 units tall, MaxHeight
            // becomes 1052.
            this.MaxHeight = rect.Height + (10 + 2);//wpf工作区大小使用的单位是逻辑像素 +10后比实际小一个大小 +2判定点位置 <- 未知原因显示的比实际大 猜测10不适配

            #region 初始化颜色数组
            //初始化
            m_colordic.Clear();
            m_colordic.Add(1, new byte[] { 0x47, 0xc2, 0xc2 });
            m_colordic.Add(2, new byte[] { 0xd1, 0x75, 0x75 });
            m_colordic.Add(3, new byte[] { 0x75, 0xd1, 0xd1 });
            m_colordic.Add(4, new byte[] { 0xc2, 0x47, 0x47 });
            m_colordic.Add(5, new byte[] { 0x99, 0x66, 0x33 });
            m_colordic.Add(6, new byte[] { 0x99, 0x33, 0x66 });
            m_colordic.Add(7, new byte[] { 0x99, 0x33, 0x99 });
            m_colordic.Add(8, new byte[] { 0x99, 0x99, 0x33 });
            m_colordic.Add(9, new byte[] { 0x66, 0x33, 0x99 });
            m_colordic.Add(10, new byte[] { 0x33, 0x99, 0x33 });
            m_colordic.Add(11, new byte[] { 0x33, 0x33, 0x99 });
            m_colordic.Add(12, new byte[] { 0x33, 0x99, 0x66 });
            m_colordic.Add(13, new byte[] { 0x33, 0x66, 0x99 });
            m_colordic.Add(14, new byte[] { 0x33, 0x99, 0x99 });
            #endregion
        }
        /// <summary>
        /// 阻止窗口关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Cancelling means the instance is never disposed by a close; it can only be hidden,
            // through CloseVoteResultForm or HideWindow.
            e.Cancel = true;
        }

        #region 以下自制窗口功能
        /// <summary>
        /// Set on a title double-click and cleared by the next mouse move with the left button
        /// held.
        /// </summary>
        bool m_doubleclick = false;
        /// <summary>
        /// 双击标题事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseDoubleClick_TitleLab(object sender, MouseButtonEventArgs e)
        {
            MaximizeOrRestore();//放大或者回退
            m_doubleclick = true;
        }
        /// <summary>
        /// 双击状态切换
        /// </summary>
        private void MaximizeOrRestore()
        {
            if (this.WindowState != WindowState.Maximized)
            {
                this.WindowState = WindowState.Maximized;
                // The button icon tracks the state: Restore while maximized, Maximize otherwise.
                // The icons are looked up with FindResource, which throws if a key is missing.
                m_maxpath.Data = (System.Windows.Media.Geometry)FindResource("IconRestore");
            }
            else
            {
                this.WindowState = WindowState.Normal;
                m_maxpath.Data = (System.Windows.Media.Geometry)FindResource("IconMaximize");
            }
        }
        /// <summary>
        /// 标题处鼠标移动事件转换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseMove_TitleName(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && this.m_doubleclick)
            {
                m_doubleclick = false;
            }
        }
        /// <summary>
        /// 窗体大小事件（用来矫正）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSizeChanged_Window(object sender, SizeChangedEventArgs e)
        {
            // Only the maximized case is handled here, covering maximizes that do not go through
            // MaximizeOrRestore; switching back to the Maximize icon happens only in
            // MaximizeOrRestore.
            if (this.WindowState == WindowState.Maximized)
            {
                m_maxpath.Data = (System.Windows.Media.Geometry)FindResource("IconRestore");
            }
        }
        /// <summary>
        /// 关闭窗口操作,但是要将本投票统计表放给垃圾回收器回收,因为投票统计结果,每次都会新创建一个投票统计窗体
        /// </summary>
        public void HideWindow()
        {
            pieChart1.Visibility = Visibility.Hidden;
            cartesianChart1.Visibility = Visibility.Hidden;
            this.Hide();
            System.GC.Collect();//由于隐藏不会被GC直接回收所以这里手动回收下,这样每次关闭也能将本窗体释放
        }

        /// <summary>
        /// 点击事件最大化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
        {
            MaximizeOrRestore();
        }

        /// <summary>
        /// 点击事件最小化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        #endregion
        /// <summary>
        /// 展示柱状图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnChecked_ShowCartesianChart(object sender, RoutedEventArgs e)
        {
            m_piepress = false;

            // The bar chart is drawn and shown only when its series collection already holds
            // entries; otherwise the check does nothing and the visibility stays unchanged.
            if (this.cartesianChart1.Series.Count != 0)
            {
                this.DrawBarchart();
                cartesianChart1.Visibility = Visibility.Visible;
                pieChart1.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 绘制条形图
        /// </summary>
        private void DrawBarchart()
        {
            // Series and both axes are cleared first, so repeated redraws replace the previous
            // chart instead of stacking columns and axes.
            this.cartesianChart1.Series.Clear();
            this.cartesianChart1.AxisX.Clear();
            this.cartesianChart1.AxisY.Clear();

            #region 声明值
            List<string> keys = new List<string>();//投票选项对应的值
            ChartValues<ObservableValue> values = new ChartValues<ObservableValue>();//结果对应的值
            int labelwidth = 4;//选项长度
            int itemcount = SysInfoData.m_staticsysinfodata.m_voteitems.Count;
            // Fewer items leave more room per label, so the truncation width shrinks as the count
            // grows. For 5 items the width is 9; 11 or more items use 3.
            switch (itemcount)
            {
                case 1:
                    labelwidth = 20;
                    break;
                case 2:
                    labelwidth = 15;
                    break;
                case 3:
                    labelwidth = 15;
                    break;
                case 4:
                    labelwidth = 12;
                    break;
                case 5:
                    labelwidth = 9;
                    break;
                case 6:
                    labelwidth = 8;
                    break;
                case 7:
                    labelwidth = 7;
                    break;
                case 8:
                    labelwidth = 6;
                    break;
                case 9:
                    labelwidth = 5;
                    break;
                case 10:
                    labelwidth = 4;
                    break;
                default:
                    labelwidth = 3;
                    break;
            }
            #endregion

            for (int i = 0; i < SysInfoData.m_staticsysinfodata.m_voteitems.Count; i++)
            {
                ObservableValue num = new ObservableValue(m_VoteNum[i]);
                values.Add(num);

                //设置标签字体数
                var key = SysInfoData.m_staticsysinfodata.m_voteitems[i]["content"].ToString();
                // A label longer than the width keeps its first labelwidth characters plus "...".
                // With width 9, a 12-character text becomes 9 characters followed by "...".
                if (key.Length > labelwidth)//设置下统一的长度
                    key = key.Substring(0, labelwidth) + "...";
                keys.Add(key);
            }
            #region 添加值
            SeriesCollection seriesCollection = this.cartesianChart1.Series;

            // One column series carries all items, with each value showing its count as a data
            // label above the column.
            var barSeries = new ColumnSeries
            {
                Values = values,
                DataLabels = true,
                LabelPoint = point => point.Y.ToString(),
                Title = "投票结果"
            };
            #endregion
            #region seriesCollection插入
            seriesCollection.Add(barSeries);
            #endregion
            #region 添加文字描述
            // Step 1 on the X axis gives every column its own label, matching keys one-to-one with
            // values.
            this.cartesianChart1.AxisX.Add(new Axis
            {
                Labels = keys,
                Separator = new Separator
                {
                    Step = 1,
                    IsEnabled = true
                },
                LabelsRotation = 0
            });
            // MinValue 0 with step 1 starts the Y axis at zero and places gridlines at whole
            // numbers of votes.
            this.cartesianChart1.AxisY.Add(new Axis
            {
                LabelFormatter = value => value + "",
                MinValue = 0,
                Separator = new LiveCharts.Wpf.Separator
                {
                    Step = 1,
                    IsEnabled = true
                }
            });
            #endregion
        }
        /// <summary>
        /// 展示饼状图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnChecked_PieChart(object sender, RoutedEventArgs e)
        {
            m_piepress = true;

            // As with the bar chart, the pie is redrawn and shown only when pieChart1 already has
            // series.
            if (this.pieChart1.Series.Count != 0)
            {
                this.DrawPiechart();
                cartesianChart1.Visibility = Visibility.Hidden;
                pieChart1.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 绘制饼图
        /// </summary>
        private void DrawPiechart()
        {
            // Each slice is labeled with its count followed by its share of the total, formatted
            // with P in the current culture. For example, a count of 3 with a Participation of
            // 0.25 is shown as 3 followed by 25 percent in parentheses.
            Func<ChartPoint, string> pointLabel = chartPoint =>
                string.Format("{0}({1:P})", chartPoint.Y, chartPoint.Participation);

            SeriesCollection seriesCollection = new SeriesCollection();
            for (int i = 0; i < SysInfoData.m_staticsysinfodata.m_voteitems.Count; i++)
            {
                // Each item gets its own PieSeries holding one value, so each slice has its own
                // legend entry titled with the full item text, not truncated as on the bar chart.
                PieSeries pieSeries = new PieSeries
                {
                    Title = SysInfoData.m_staticsysinfodata.m_voteitems[i]["content"].ToString(),
                    Values = new ChartValues<double> { m_VoteNum[i] },
                    DataLabels = true,
                    LabelPoint = pointLabel
                };
                seriesCollection.Add(pieSeries);
            }
            // The whole collection is replaced rather than cleared, so earlier slices are dropped.
            this.pieChart1.Series = seriesCollection;
            this.pieChart1.LegendLocation = LegendLocation.Bottom;
        }
        /// <summary>
        /// 左键按下事件标题(移动窗体)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftDown_TitleName(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be down, which the ButtonState check ensures.
            // Dragging is skipped while maximized.
            if (e.ButtonState == MouseButtonState.Pressed && this.WindowState != WindowState.Maximized)
            {
                this.DragMove();//拖动
            }
        }
    }
}
