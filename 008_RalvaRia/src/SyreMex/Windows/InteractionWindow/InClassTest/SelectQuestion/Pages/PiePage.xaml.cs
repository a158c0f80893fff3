/*
 * Shows per-option answer counts as a LiveCharts pie chart and, when a slice is clicked, opens a
 * shared popup window listing the students who chose that option. UpdateChart either rebuilds one
 * PieSeries per option or rewrites the single value of each existing series. In both cases it then
 * stores the option titles and the per-option name strings that the click handler looks up later.
 * UpdateVoteList supplies the student list those names are matched against, and SetParent supplies
 * the window used as the popup's owner. The click handler depends on UpdateChart and
 * UpdateVoteList having run first, because it indexes m_voteitempersons and iterates Stulist.
 */
using LiveCharts;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using LiveCharts.Wpf;
using LiveCharts.Defaults;
using RalvaRia.SyreMex.Windows.InteractionWindow.Vote;
using RalvaRia.ObteRix;
using System.Windows;
using System.Windows.Media;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Windows.UserControls;
using CommonTools = RalvaRia.SyreMex.Tool.CommonTools;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SelectQuestion.Pages
{
    /// <summary>
    /// PiePage.xaml 的交互逻辑
    /// </summary>
    public partial class PiePage : Page
    {
        private Window m_parent_window;
        /// <summary>
        /// One string per option, in the same order as m_quesitems, holding student names separated
        /// by '%'; replaced on every UpdateChart call.
        /// </summary>
        private List<string> m_voteitempersons;
        /// <summary>
        /// Option titles that equal the pie series titles; starts empty, so a click before any
        /// update matches nothing and the popup opens with an empty list.
        /// </summary>
        private List<string> m_quesitems;
        private VotePersonsWindow m_vpw;
        private List<StuNameAndTimeItem> Stulist;
        /// <summary>
        /// Ten RGB rows used for slice fills; a slice picks its row by option index modulo the row
        /// count, so an eleventh option reuses the first row.
        /// </summary>
        byte[,] m_colorList = new byte[,] { { 51, 153, 255 }, { 247, 150, 70 }, { 146, 208, 80 }, { 255, 124, 128 }, { 147, 205, 221 }, { 255, 192, 0 }, { 215, 228, 189 }, { 230, 185, 184 }, { 252, 213, 181 }, { 204, 102, 255 } };
        public PiePage()
        {
            m_quesitems = new List<string>();
            InitializeComponent();
        }
        private void OnDataClick_PieChart(object sender, ChartPoint chartPoint)
        {
            try
            {
                // The clicked slice's series title identifies the option; it is stored on the
                // shared window and then compared with m_quesitems to find that option's index and
                // its name string.
                CommonTools.ManageWindows.m_staticmanagewindows.m_votepersonswindow.VoteTitle = chartPoint.SeriesView.Title;
                List<string> sss = new List<string>();
                List<StuNameAndTimeItem> AnsList = new List<StuNameAndTimeItem>();
                for (int i = 0; i < m_quesitems.Count; i++)
                {
                    if (CommonTools.ManageWindows.m_staticmanagewindows.m_votepersonswindow.VoteTitle == m_quesitems[i])
                    {
                        // For example "A%B%" splits into "A", "B" and "", and the empty piece is
                        // skipped by the Trim check below.
                        string[] srd = m_voteitempersons[i].Split('%');
                        foreach (string sd in srd)
                        {
                            // Every name is compared with every student, so a name repeated in the
                            // string, or several students sharing a name, adds more than one entry
                            // to AnsList.
                            foreach (StuNameAndTimeItem item in Stulist)
                            {
                                if (sd.Trim() != "")
                                {
                                    if (sd == item.StuName)
                                    {
                                        AnsList.Add(item);
                                    }
                                }
                            }

                        }
                        // Only the first option whose title matches the clicked slice is used.
                        break;
                    }
                }
                if (m_parent_window != null)
                    CommonTools.ManageWindows.m_staticmanagewindows.m_votepersonswindow.Owner = m_parent_window;
                CommonTools.ManageWindows.m_staticmanagewindows.m_votepersonswindow.VotePersonList = sss;
                CommonTools.ManageWindows.m_staticmanagewindows.m_votepersonswindow.SetData("单选题", true, AnsList);
                if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                {
                    if (CommonTools.ManageWindows.m_staticmanagewindows.m_votepersonswindow != null && !CommonTools.ManageWindows.m_staticmanagewindows.m_votepersonswindow.IsDisposed)
                        CommonTools.ManageWindows.m_staticmanagewindows.m_votepersonswindow.Show();
                }
                else
                {
                    if (CommonTools.ManageWindows.m_staticmanagewindows.m_votepersonswindow != null && !CommonTools.ManageWindows.m_staticmanagewindows.m_votepersonswindow.IsDisposed)
                        CommonTools.ManageWindows.m_staticmanagewindows.m_votepersonswindow.Show();
                }
                m_vpw = CommonTools.ManageWindows.m_staticmanagewindows.m_votepersonswindow;
            }
            catch (Exception es)
            {
                // Any exception, for example Stulist still being null because UpdateVoteList was
                // never called, is only logged, and the popup is not shown for that click.
                InfoLog.write("VotePage.OnDataClick_PieChart:" + es.Message, true);
            }
        }
        /// <summary>
        /// With IsAddOption true, all series are rebuilt from quesitems and m_AnsNum; with false,
        /// only the values of existing series are overwritten, which assumes the existing series
        /// already match quesitems in count and order. Both paths run synchronously on the chart's
        /// dispatcher thread through Invoke.
        /// </summary>
        public void UpdateChart(List<string> quesitems, List<int> m_AnsNum, bool IsAddOption, List<string> vs)
        {
            try
            {
                if (!IsAddOption)
                {
                    pieChart1.Dispatcher.Invoke(() =>
                    {
                        try
                        {
                            for (int i = 0; i < quesitems.Count; i++)
                            {
                                // While the chart is not visible, its values are left unchanged.
                                // When it is visible, each series' single value is set to its
                                // count, and data labels are hidden for zero counts so empty
                                // slices show no label text.
                                if (pieChart1.Visibility == Visibility.Visible)
                                {
                                    ((ChartValues<double>)((PieSeries)this.pieChart1.Series[i]).Values)[0] = m_AnsNum[i];
                                    //百分比控制显示
                                    if (m_AnsNum[i] != 0)
                                    {
                                        ((PieSeries)this.pieChart1.Series[i]).DataLabels = true;
                                    }
                                    else if (m_AnsNum[i] == 0)
                                    {
                                        ((PieSeries)this.pieChart1.Series[i]).DataLabels = false;
                                    }
                                }
                            }

                        }
                        catch (Exception e)
                        {
                            InfoLog.write("PiePage.UpdateChart:" + e.Message, true);
                        }
                    });
                }
                else
                {
                    pieChart1.Dispatcher.Invoke(() =>
                    {
                        try
                        {
                            // The tooltip is hidden because clicking a slice opens the popup
                            // window instead.
                            pieChart1.DataTooltip.Visibility = Visibility.Hidden;
                            SeriesCollection ListOfSeries = new SeriesCollection();
                            for (int i = 0; i < quesitems.Count; i++)
                            {
                                bool isH = true;
                                // Options with zero or negative counts get no data label, so an
                                // empty slice does not show a "0" label.
                                if (m_AnsNum[i] <= 0)
                                {
                                    isH = false;
                                }
                                // The label shows the count followed by the slice's share of the
                                // total; for example, 3 answers out of 12 give "3" followed by
                                // 25.00 percent in the current culture's percent format.
                                PieSeries ps = new PieSeries
                                {
                                    FontSize = 18,
                                    Title = quesitems[i],
                                    Values = new ChartValues<double> { m_AnsNum[i] },
                                    DataLabels = isH,
                                    LabelPoint = delegate (ChartPoint chartPoint) { return string.Format("{0} ({1:P})", chartPoint.Y, chartPoint.Participation, chartPoint.SeriesView.Title); },//饼状图显示百分比
                                    Fill = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, m_colorList[i % (m_colorList.Length / 3), 0], m_colorList[i % (m_colorList.Length / 3), 1], m_colorList[i % (m_colorList.Length / 3), 2]))
                                };
                                // Row choice for the fill: m_colorList.Length is 30, so Length / 3
                                // gives 10 rows, and option index 12 uses row 2.
                                ListOfSeries.Add(ps);
                            }
                            // The whole collection is replaced rather than appended to, so options
                            // from a previous question do not remain.
                            this.pieChart1.Series = ListOfSeries;
                            pieChart1.LegendLocation = LegendLocation.Bottom;
                        }
                        catch (Exception e)
                        {
                            InfoLog.write("PiePage.UpdateChart:" + e.Message + "\r\n" + e.StackTrace, true);
                        }
                    }
                    );
                }
                // These are stored even if the chart update inside the lambda failed, because its
                // exceptions are caught and logged there.
                m_voteitempersons = vs;
                m_quesitems = quesitems;
            }
            catch (Exception e)
            {
                InfoLog.write("PiePage.UpdateChart" + e.Message, true);
            }
        }
        /// <summary>
        /// 清除数据
        /// </summary>
        internal void ClearData()
        {
            // Both checks are needed because ClearData may be called before the XAML chart exists
            // or before any series has been assigned.
            if (pieChart1 != null && pieChart1.Series != null)
            {
                pieChart1.Series.Clear();

            }
        }
        /// <summary>
        /// 更新学生列表（用于弹出窗，查询答题人姓名）
        /// </summary>
        /// <param name="stuslist"></param>
        internal void UpdateVoteList(List<StuNameAndTimeItem> stuslist)
        {
            Stulist = stuslist;
        }
        /// <summary>
        /// 设置parent窗体，弹出窗layout会根据算法自动规定弹出窗位置，导致振幅动画播放完后弹出窗位置会有跳动，设定弹出窗的Owner为此window则弹出窗位置不会根据算法自动生成
        /// </summary>
        /// <param name="par"></param>
        public void SetParent(Window par)
        {
            // Only stored here; the click handler assigns it as the popup's Owner if it is not
            // null.
            m_parent_window = par;
        }
    }
}
