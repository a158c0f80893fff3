/*
 * Places a histogram page and a pie page in two tabs and provides two toggle buttons that switch
 * the tab and restyle themselves. It also computes the percentage of students who chose the
 * correct option and shows it in a label. The caller creates both chart pages and passes them in,
 * and this page only hosts them as tab content.
 */
using LiveCharts;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using RalvaRia.ObteRix;
using LiveCharts.Wpf;
using RalvaRia.SyreMex.Data;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SelectQuestion.Pages
{
    /// <summary>
    /// StatisticalPage.xaml 的交互逻辑
    /// </summary>
    public partial class StatisticalPage : Page
    {
        public StatisticalPage(HistogramPage histogram, PiePage pie)
        {
            InitializeComponent();
            Histogram.Content = histogram;
            Pie.Content = pie;
        }
        /// <summary>
        /// 条形图按钮被点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_Barchartbtn(object sender, RoutedEventArgs e)
        {
            // The state value passed to SetBtnsState equals the tab index, so 0 selects the bar
            // chart and 1 selects the pie chart.
            SetBtnsState(0);
            TabCtrl.SelectedIndex = 0;
        }
        /// <summary>
        /// 饼图按钮被点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_Piechartbtn(object sender, RoutedEventArgs e)
        {
            SetBtnsState(1);
            TabCtrl.SelectedIndex = 1;
        }

        /// <summary>
        /// 设置（条形、饼形）按钮背景颜色
        /// </summary>
        /// <param name="state"></param>
        private void SetBtnsState(int state)
        {
            try
            {
                // State 0 highlights the bar button and dims the pie button; any other value does
                // the reverse.
                if (state == 0)
                {
                    m_barchartbtn.Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#3399ff"));
                    m_barcharticon.Fill = System.Windows.Media.Brushes.White;
                    m_barchartlab.Foreground = System.Windows.Media.Brushes.White;
                    m_piechartbtn.Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#bcdafe"));
                    m_piecharticon.Fill = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#3399ff"));
                    m_piechartlab.Foreground = System.Windows.Media.Brushes.Black;
                }
                else
                {
                    m_piechartbtn.Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#3399ff"));
                    m_piecharticon.Fill = System.Windows.Media.Brushes.White;
                    m_piechartlab.Foreground = System.Windows.Media.Brushes.White;
                    m_barchartbtn.Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#bcdafe"));
                    m_barcharticon.Fill = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#3399ff"));
                    m_barchartlab.Foreground = System.Windows.Media.Brushes.Black;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 计算正确率
        /// </summary>
        /// <param name="m_quesitems"></param>
        /// <param name="m_AnsNum"></param>
        /// <param name="RightAns"></param>
        /// <param name="personnum"></param>
        /// <returns></returns>
        public String CalculateCorrectRate(List<string> m_quesitems, List<int> m_AnsNum, string RightAns, int personnum)
        {
            // In these classroom modes, the long answer words are mapped to their one-character
            // forms so that they can equal option titles written that way.
            if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
            {
                if (RightAns == "正确")
                {
                    RightAns = "对";
                }
                else if (RightAns == "错误")
                {
                    RightAns = "错";
                }
            }
            // If the correct answer is not one of the options, the label shows a pending message
            // and "0" is returned.
            if (m_quesitems.Contains(RightAns))
            {
                // The rate is the count for the first option titled RightAns, times 100, divided
                // by personnum, rounded to two decimals; for example, 7 of 9 gives 77.78. Because
                // the division is in double, a personnum of 0 does not throw; it gives Infinity,
                // or NaN when the count is also 0.
                double correctrate = Math.Round((double)((double)m_AnsNum[m_quesitems.IndexOf(RightAns)] * 100.0 / (double)personnum), 2);
                Correct.Content = "正确率:" + correctrate + "%";
                // The same rounded value is returned as text, formatted with the current culture.
                return correctrate.ToString();
            }
            else
            {
                Correct.Content = "正确率:<请较后查看>";
                return "0";
            }

        }
    }
}
