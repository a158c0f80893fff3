/*
 * Collects respondents' answers to a selection question and shows them as charts in a window that
 * is hidden instead of closed. Each JSON answer supplies a name and a chosen option, which update
 * three index-aligned lists: option texts in sorted order, answer counts, and '%'-terminated name
 * strings. The first answer for an option inserts a new entry and redraws the bar and pie charts
 * on the chart dispatcher. A repeat answer only changes the existing chart values in place.
 * SetLittleData splits the counts into right and wrong totals for a second pie, clicking a bar or
 * slice lists the names behind it, and ResetData clears everything for reuse.
 */
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Windows.InteractionWindow.Vote;
using RalvaRia.ObteRix;
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.Question.SelectQuestion
{
    /// <summary>
    /// QuestionStatisticalWindow.xaml 的交互逻辑
    /// </summary>
    public partial class QuestionStatisticalWindow : Window
    {
        /// <summary>
        /// Answer count per option, at the same index as the option text in m_quesitems. Every
        /// insert, add or clear touches all three parallel lists together, so the indexes stay
        /// aligned.
        /// </summary>
        private List<int> m_AnsNum;
        /// <summary>
        /// Names that picked each option, at the same index as m_quesitems. Each name is followed
        /// by '%', so "a%b%" holds two names; readers split on '%' and drop blank pieces.
        /// </summary>
        private List<string> m_voteitempersons;
        /// <summary>
        /// Distinct option texts in the order that string.Compare gives. The bar chart's columns
        /// and the pie chart's series follow this order.
        /// </summary>
        private List<string> m_quesitems;
        /// <summary>
        /// Raised by one on the chart dispatcher for every received answer and set back to 0 by
        /// ResetData.
        /// </summary>
        private int m_count;
        /// <summary>
        /// True while the pie view is selected. After a new option is redrawn, this flag decides
        /// whether the pie chart or the bar chart is made visible.
        /// </summary>
        private bool m_piepress;
        /// <summary>
        /// Set only after a chart click has shown the vote persons window, so the hide paths touch
        /// that window only once it has been opened from here.
        /// </summary>
        private VotePersonsWindow m_vpw;
        /// <summary>
        /// Label, brush and count for the first slice of the small right/wrong pie. It is a struct
        /// field, so SetLittleData can change personnum in place without replacing the value.
        /// </summary>
        private LittlePieInfo LittlePieInfoCorrent;
        private LittlePieInfo LittlePieInfoError;
        /// <summary>
        /// Allocated in the constructor; nothing else in this class reads or writes it.
        /// </summary>
        private List<LittlePieInfo> littlePies;
        /// <summary>
        /// Holds the data for one slice of the small pie: its title text, its fill brush and the
        /// number of people it counts.
        /// </summary>
        private struct LittlePieInfo
        {
            public string isRight;
            public SolidColorBrush solidColorBrush;
            public int personnum;
        }
        public QuestionStatisticalWindow()
        {
            // The lists are created before InitializeComponent and ResetData, because ResetData
            // clears them.
            m_AnsNum = new List<int>();
            m_voteitempersons = new List<string>();
            m_quesitems = new List<string>();
            // Opaque green fill, used for the first slice of the small pie.
            LittlePieInfoCorrent = new LittlePieInfo()
            {
                isRight = Encoding.UTF8.GetString(Convert.FromBase64String("5q2j56Gu")),
                personnum = 0,
                solidColorBrush = new SolidColorBrush(Color.FromArgb(255, 0, 255, 0)),
            };

            // Opaque red fill, used for the second slice of the small pie.
            LittlePieInfoError = new LittlePieInfo()
            {
                isRight = Encoding.UTF8.GetString(Convert.FromBase64String("6ZSZ6K+v")),
                personnum = 0,
                solidColorBrush = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0)),
            };
            littlePies = new List<LittlePieInfo>();
            InitializeComponent();
            // If the icon cannot be loaded, the exception is ignored and the window still opens,
            // just without an icon.
            try
            {
                this.Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception e)
            {
            }
            // Must run after InitializeComponent, because it reaches into the chart and button
            // controls built from the XAML.
            this.ResetData();
        }
        /// <summary>
        /// 图表绑定数据
        /// </summary>
        public void SetDat()
        {
            // Clears the bar, pie and small-pie series and hides the bar chart. A failure is
            // logged and swallowed instead of thrown to the caller.
            try
            {
                // Only the bar chart's Series is checked for null here; the two pie charts are
                // cleared without a check, so an exception from them lands in the catch below.
                if (cartesianChart1.Series != null)
                    cartesianChart1.Series.Clear();
                pieChart1.Series.Clear();
                pieChart2.Series.Clear();
                cartesianChart1.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                InfoLog.write("清除柱状图数据失败 " + ex.Message + "  " + ex.StackTrace, true);
            }
        }
        public void ResetData()
        {
            try
            {
                // Returns the window to its empty state: counter and pie flag cleared, all charts
                // and tooltips hidden, bar axes and series removed, and the three parallel lists
                // emptied.
                m_count = 0;
                m_piepress = false;
                this.cartesianChart1.Visibility = Visibility.Hidden;
                this.pieChart1.Visibility = Visibility.Hidden;
                this.pieChart2.Visibility = Visibility.Hidden;
                this.cartesianChart1.DataTooltip.Visibility = Visibility.Hidden;
                this.pieChart1.DataTooltip.Visibility = Visibility.Hidden;
                this.pieChart2.DataTooltip.Visibility = Visibility.Hidden;
                this.cartesianChart1.Series.Clear();
                this.cartesianChart1.AxisX.Clear();
                this.cartesianChart1.AxisY.Clear();
                this.m_voteitempersons.Clear();
                this.m_quesitems.Clear();
                this.m_AnsNum.Clear();
                // State 0 highlights the bar-chart button, which matches m_piepress being false.
                SetBtnsState(0);
            }
            catch (Exception e)
            {
                InfoLog.write("统计重置数据失败 " + e.Message + "  " + e.StackTrace, true);
            }
        }

        public void CloseQuestion()
        {
            try
            {
                // Queued on the main window's dispatcher so that the windows are hidden on its UI
                // thread. The call returns before this work runs.
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() => {
                    try
                    {
                        // Hides the vote persons window, but only if a chart click has opened it
                        // from here and it is not already hidden.
                        if (m_vpw != null && m_vpw.Visibility != Visibility.Hidden)
                            m_vpw.Hide();
                        if (ManageWindows.m_staticmanagewindows.m_alertwindow != null)
                            ManageWindows.m_staticmanagewindows.m_alertwindow.Close();
                        Hide();
                        GC.Collect();
                        // The reset runs after Hide, so the emptied charts are never shown.
                        // ClickQuestion(0) is called last, once this window's state is cleared.
                        ResetData();
                        ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
                    }
                    catch (Exception e)
                    {
                        InfoLog.write("统计题隐藏统计出错 " + e.Message + "  " + e.StackTrace, true);
                    }
                }));
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message);
                InfoLog.write("关闭选择题时出错：" + e.Message + "  " + e.StackTrace, true);
            }
        }

        #region =====界面相关事件=======================================================
        private void OnClick_Barchartbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Selects the bar view. Drawing happens only if the bar chart already has a
                // series, which is created when the first answer adds an option; before that, only
                // the button styling changes.
                SetBtnsState(0);
                m_piepress = false;
                if (cartesianChart1.Series.Count != 0)
                {
                    // Rebuilds the columns from the current lists, because in-place updates only
                    // keep the chart current while it exists.
                    DrawBarchart();
                    cartesianChart1.Visibility = Visibility.Visible;
                    pieChart1.Visibility = Visibility.Hidden;
                }
            }
            catch(Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                InfoLog.write("显示柱状图出错：" + ex.Message + "  " + ex.StackTrace, true);
            }

        }

        private void SetBtnsState(int state)
        {
            try
            {
                // State 0 gives the bar button the dark background with a white icon and label,
                // and gives the pie button the light style. Any other value swaps the two styles.
                if (state == 0)
                {
                    m_barchartbtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#555454"));
                    m_barcharticon.Fill = Brushes.White;
                    m_barchartlab.Foreground = Brushes.White;
                    m_piechartbtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F3F4F5"));
                    m_piecharticon.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#555454"));
                    m_piechartlab.Foreground = Brushes.Black;
                }
                else
                {
                    m_piechartbtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#555454"));
                    m_piecharticon.Fill = Brushes.White;
                    m_piechartlab.Foreground = Brushes.White;
                    m_barchartbtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F3F4F5"));
                    m_barcharticon.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#555454"));
                    m_barchartlab.Foreground = Brushes.Black;
                }
            }
            catch(Exception ex)
            {
                InfoLog.write("统计界面设置按钮状态出错：" + ex.Message + "  " + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 生成柱状图
        /// </summary>
        private void DrawBarchart()
        {
            try
            {
                // Clears the series and both axes first, so each call rebuilds exactly one column
                // series and one X and one Y axis. The in-place update path depends on that single
                // series at Series[0].
                this.cartesianChart1.Series.Clear();
                this.cartesianChart1.AxisX.Clear();
                this.cartesianChart1.AxisY.Clear();
                List<string> info = new List<string>();
                ChartValues<ObservableValue> chartValues = new ChartValues<ObservableValue>();
                // Sets how many label characters fit on one line before a break, narrowing as
                // options grow. For example, 4 options give 12 characters per line, 10 give 4, and
                // 11 or more fall to the default of 3.
                int length = 4;
                int totalselect = this.m_quesitems.Count;
                switch (totalselect)
                {
                    case 1:
                        length = 20;
                        break;
                    case 2:
                        length = 15;
                        break;
                    case 3:
                        length = 15;
                        break;
                    case 4:
                        length = 12;
                        break;
                    case 5:
                        length = 9;
                        break;
                    case 6:
                        length = 8;
                        break;
                    case 7:
                        length = 7;
                        break;
                    case 8:
                        length = 6;
                        break;
                    case 9:
                        length = 5;
                        break;
                    case 10:
                        length = 4;
                        break;
                    default:
                        length = 3;
                        break;
                }

                // Column values are ObservableValue objects, so the in-place path can later set
                // Value and the chart updates without a rebuild.
                for (int i = 0; i < this.m_quesitems.Count; i++)
                {
                    ObservableValue ov = new ObservableValue(this.m_AnsNum[i]);
                    chartValues.Add(ov);
                    string it = m_quesitems[i];
                    // Only labels longer than the limit are wrapped. A label exactly `length` long
                    // would otherwise get a line break after its last character from CutString.
                    if (it.Length > length)
                    {
                        it = CutString(it, length);
                    }
                    info.Add(it);
                }
                this.cartesianChart1.Series.Add(new ColumnSeries
                {
                    Values = chartValues,
                    DataLabels = true,
                    LabelPoint = delegate (ChartPoint point)
                    {
                        // Shows the raw count above each column.
                        return point.Y.ToString();
                    },
                    Title = Encoding.UTF8.GetString(Convert.FromBase64String("5bim5a2m5Lq65pWw"))
                });
                // Step 1 gives every column its own label, in the same order as m_quesitems.
                cartesianChart1.AxisX.Add(new Axis
                {
                    Labels = info,
                    Separator = new Separator
                    {
                        Step = 1,
                        IsEnabled = true
                    },
                    LabelsRotation = 0
                });
                // A Y step of 1 with a minimum of 0 gives whole-number count gridlines. The
                // receive path later sets MaxValue.
                this.cartesianChart1.AxisY.Add(new Axis
                {
                    LabelFormatter = delegate (double value)
                    {
                        return value.ToString();
                    },
                    MinValue = 0.0,
                    Separator = new Separator
                    {
                        Step = 1,
                        IsEnabled = true
                    }
                });
            }
            catch (Exception ex)
            {
                InfoLog.write("统计界面画柱状图出错准备失败：" + ex.Message + "  " + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Inserts a line break after every charNo-th character. For example, "abcdefg" with charNo
        /// 3 becomes "abc", "def", "g" on three lines. The i &gt; 0 test only matters when charNo
        /// is 1, where it keeps a break from following the first character. On an exception the
        /// message is logged and an empty string is returned.
        /// </summary>
        private string CutString(string sourceString, int charNo)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < sourceString.Length; i++)
                {
                    if ((i > 0) && ((i + 1) % charNo == 0))
                    {
                        sb.Append(sourceString[i].ToString()).Append(Environment.NewLine);
                    }
                    else
                    {
                        sb.Append(sourceString[i]);
                    }
                }
                return sb.ToString();
            }
            catch (Exception e)
            {
                InfoLog.write("统计界面切割字符串出错：" + e.Message + "  " + e.StackTrace, true);
            }
            return "";
        }
        

        private void OnClick_Piechartbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Selects the pie view. Redrawing happens only once the pie chart has series,
                // which the receive path creates the first time a new option arrives.
                SetBtnsState(1);
                m_piepress = true;
                if (pieChart1.Series.Count != 0)
                {
                    DrawPiechart();
                    cartesianChart1.Visibility = Visibility.Hidden;
                    pieChart1.Visibility = Visibility.Visible;
                }
            }
            catch(Exception ex)
            {
                InfoLog.write("绘制饼状图出错：" + ex.Message + "  " + ex.StackTrace, true);
            }

        }

        private void DrawPiechart()
        {
            try
            {
                // Builds one series per option, each with a single value, titled with the option
                // text. A slice click later finds the option by matching this title.
                var pieSeries = new SeriesCollection();
                for (int i = 0; i < m_quesitems.Count; i++)
                {
                    // Options with a zero count get no data label, so empty slices add no label.
                    // The in-place update turns the label on once the count becomes nonzero.
                    bool haspeo = true;
                    //判断该选项有无人，无人则不赋值

                    if (m_AnsNum[i] <= 0)
                    {
                        haspeo = false;
                    }

                    var ps = new PieSeries
                    {
                        Title = m_quesitems[i],
                        Values = new ChartValues<double> { m_AnsNum[i] },
                        DataLabels = haspeo,
                        LabelPoint = delegate (ChartPoint chartPoint)
                        {
                            // Produces the count, then its share of the whole as a percentage in
                            // brackets, then the option title in brackets. For example, 3 of 6
                            // answers on "A" gives 3, 50% and A.
                            return string.Format("{0}({1:P})({2})", chartPoint.Y, chartPoint.Participation, chartPoint.SeriesView.Title);
                        }
                    };
                    pieSeries.Add(ps);
                }
                // Replaces the whole collection, so series indexes match m_quesitems. The in-place
                // update relies on that when it indexes pieChart1.Series[i].
                pieChart1.Series = pieSeries;
                this.pieChart1.LegendLocation = LiveCharts.LegendLocation.Bottom;
            }
            catch (Exception e)
            {
                InfoLog.write("统计界面画饼图出错准备失败：" + e.Message, true);
            }

        }

        /// <summary>
        /// 绘制正确和错误
        /// </summary>
        private void DrawLittlePieChart()
        {
            try
            {
                // Always two slices, the first (green) and then the second (red), sized by the
                // counts that SetLittleData has just computed.
                var pieSeries = new SeriesCollection();
                var ps = new PieSeries
                {
                    Title = LittlePieInfoCorrent.isRight,
                    Values = new ChartValues<double> { LittlePieInfoCorrent.personnum },
                    DataLabels = true,
                    LabelPoint = delegate (ChartPoint chartPoint)
                    {
                        return string.Format("{0}({1:P})", chartPoint.Y, chartPoint.Participation);
                    },
                    Fill = LittlePieInfoCorrent.solidColorBrush
                };
                pieSeries.Add(ps);

                ps = new PieSeries
                {
                    Title = LittlePieInfoError.isRight,
                    Values = new ChartValues<double> { LittlePieInfoError.personnum },
                    DataLabels = true,
                    LabelPoint = delegate (ChartPoint chartPoint)
                    {
                        return string.Format("{0}({1:P})", chartPoint.Y, chartPoint.Participation);
                    },
                    Fill = LittlePieInfoError.solidColorBrush
                };
                pieSeries.Add(ps);
                pieChart2.Series = pieSeries;
                this.pieChart2.LegendLocation = LiveCharts.LegendLocation.Bottom;
            }
            catch (Exception ex)
            {
                InfoLog.write("统计界面绘制小饼图出错：" + ex.Message + "  " + ex.StackTrace, true);
            }

        }
        /// <summary>
        /// 按正确答案统计正确和错误人数
        /// </summary>
        /// <param name="ans"></param>
        public void SetLittleData(string ans)
        {
            try
            {
                // An empty answer hides the small pie and leaves the earlier right/wrong counts as
                // they were.
                if (ans.Equals(""))
                {
                    this.pieChart2.Visibility = Visibility.Hidden;
                    return;
                }
                // Both totals restart from zero on every call, so calling again with a new answer
                // recomputes them instead of adding to the old totals.
                LittlePieInfoError.personnum = 0;
                LittlePieInfoCorrent.personnum = 0;
                for (int i = 0; i < this.m_quesitems.Count; i++)
                {
                    // Option texts are distinct, so at most one entry matches and is assigned;
                    // every other option's count goes to the error total. For example, options A,
                    // B, C with counts 3, 2, 1 and answer "B" give 2 right and 4 wrong.
                    if (this.m_quesitems[i] == ans)
                    {
                        LittlePieInfoCorrent.personnum = this.m_AnsNum[i];
                    }
                    else
                    {
                        LittlePieInfoError.personnum += this.m_AnsNum[i];
                    }
                }
                this.pieChart2.Visibility = Visibility.Visible;
                DrawLittlePieChart();
            }
            catch (Exception ex)
            {
                InfoLog.write("统计界面设置正确错误人数出错：" + ex.Message + "  " + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 接收学生答题信息
        /// </summary>
        /// <param name="json"></param>
        public void ReceviedStuQuestionInfo(string json)
        {
            try
            {
                // Reads "name" as the responder and "data" as the chosen option text. The list
                // updates below run on the calling thread, while chart work is queued to the
                // dispatcher.
                string str = JObject.Parse(json)["oper"].ToString();
                string name = JObject.Parse(json)["name"].ToString();
                string opts = JObject.Parse(json)["data"].ToString();
                bool alreadyhavedat = false;
                // A known option gets its count raised and the name appended with a '%'
                // terminator. alreadyhavedat then selects the cheap in-place chart update further
                // down.
                for (int i = 0; i < this.m_quesitems.Count; i++)
                {
                    if (opts == this.m_quesitems[i].ToString())
                    {
                        this.m_AnsNum[i]++;
                        this.m_voteitempersons[i] = this.m_voteitempersons[i] + name + "%";
                        alreadyhavedat = true;
                    }
                }

                // If the vote persons window is open on this same option, the new name is added to
                // its list right away. The list is read, extended and assigned back, so the
                // property setter runs before SetData refreshes the view.
                if (ManageWindows.m_staticmanagewindows.m_votepersonswindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_votepersonswindow.Dispatcher.BeginInvoke(new Action(() => {
                        #region 优化显示性能

                        try
                        {
                            if (ManageWindows.m_staticmanagewindows.m_votepersonswindow.VoteTitle == opts)
                            {
                                List<string> list = ManageWindows.m_staticmanagewindows.m_votepersonswindow.VotePersonList;
                                list.Add(name);
                                ManageWindows.m_staticmanagewindows.m_votepersonswindow.VotePersonList = list;
                                ManageWindows.m_staticmanagewindows.m_votepersonswindow.SetData(Encoding.UTF8.GetString(Convert.FromBase64String("5L2g6YCJ6IigLi4u")), false, null);
                            }
                        }
                        catch (Exception e)
                        {
                            InfoLog.write("统计界面刷新选择人员列表失败：" + e.Message + "  " + e.StackTrace, true);
                        }

                        #endregion
                    }));
                }
                // A new option is placed before the first existing text that string.Compare ranks
                // higher. For example, inserting "B" into A, C gives A, B, C, while "D" ranks
                // above both and is appended by the fallback below. Insert also moves later
                // entries, which is why the three lists are changed together.
                if (!alreadyhavedat)
                {
                    bool inserted = false;
                    for (int i = 0; i < this.m_quesitems.Count; i++)
                    {
                        // inserted stops further inserts in later iterations once the option has
                        // been placed.
                        if (string.Compare(opts, this.m_quesitems[i].ToString()) < 0 && !inserted)
                        {
                            this.m_quesitems.Insert(i, opts);
                            this.m_voteitempersons.Insert(i, name + "%");
                            this.m_AnsNum.Insert(i, 1);

                            inserted = true;
                        }
                    }
                    if (!inserted)
                    {
                        this.m_quesitems.Add(opts);
                        this.m_voteitempersons.Add(name + "%");
                        this.m_AnsNum.Add(1);
                    }

                    // A new option changes the number of columns and slices, so both charts are
                    // fully rebuilt. The view chosen by m_piepress is then made visible.
                    this.cartesianChart1.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        #region 为了减少卡顿感，减少调用方法次数,适应25人同时作答效果，优化显示性能
                        try
                        {
                            if (m_piepress)
                            {
                                this.DrawBarchart();
                                this.DrawPiechart();
                                pieChart1.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                this.DrawBarchart();
                                this.DrawPiechart();
                                cartesianChart1.Visibility = Visibility.Visible;
                            }
                            // The Y axis top is set to the largest count plus one, leaving one
                            // gridline of headroom. For example, counts 2, 5, 1 give a maximum of
                            // 6.
                            this.cartesianChart1.AxisY.First().MinValue = 0.0;
                            double tempvalue = m_AnsNum[0];
                            for(int i = 0; i < m_AnsNum.Count; i++)
                            {
                                if(tempvalue < m_AnsNum[i])
                                {
                                    tempvalue = m_AnsNum[i];
                                }
                            }
                            this.cartesianChart1.AxisY.First().MaxValue = tempvalue + 1;
                        }
                        catch (Exception e)
                        {
                            System.Diagnostics.Trace.WriteLine(e.Message);
                            InfoLog.write("统计界面接收学生回答绘制图表失败：" + e.Message + "  " + e.StackTrace, true);
                        }
                        #endregion
                    }));


                }
                else
                {
                    // The option set is unchanged, so only values are updated. The column's
                    // ObservableValue at index i and, if the pie is showing, the pie series at
                    // index i both receive the new count.
                    this.cartesianChart1.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        #region 为了减少卡顿感，减少调用方法次数,适应25人同时作答效果，优化显示性能

                        try
                        {
                            for (int i = 0; i < this.m_quesitems.Count; i++)
                            {
                                ((LiveCharts.Defaults.ObservableValue)((LiveCharts.Wpf.Series)this.cartesianChart1.Series[0]).Values[i]).Value = this.m_AnsNum[i];
                                // A hidden pie is not updated here. It picks up current counts
                                // when the pie button calls DrawPiechart.
                                if (pieChart1.Visibility == Visibility.Visible)
                                {
                                    ((ChartValues<double>)((LiveCharts.Wpf.PieSeries)this.pieChart1.Series[i]).Values)[0] = this.m_AnsNum[i];
                                    if (m_AnsNum[i] != 0)
                                    {
                                        ((LiveCharts.Wpf.PieSeries)((LiveCharts.Wpf.Series)this.pieChart1.Series[i])).DataLabels = true;
                                    }
                                }
                            }
                            // The Y formatter and the step-1 separator are assigned again on every
                            // update, and then the same largest-count-plus-one maximum is applied
                            // as for a new option.
                            this.cartesianChart1.AxisY.First().LabelFormatter = delegate (double value)
                            {
                                return value.ToString();
                            };
                            this.cartesianChart1.AxisY.First().Separator = new Separator
                            {
                                Step = 1,
                                IsEnabled = true
                            };
                            this.cartesianChart1.AxisY.First().MinValue = 0.0;
                            double tempvalue = m_AnsNum[0];
                            for (int i = 0; i < m_AnsNum.Count; i++)
                            {
                                if (tempvalue < m_AnsNum[i])
                                {
                                    tempvalue = m_AnsNum[i];
                                }
                            }
                            this.cartesianChart1.AxisY.First().MaxValue = tempvalue + 1;
                        }
                        catch(Exception e)
                        {
                            System.Diagnostics.Trace.WriteLine(e.Message);
                            InfoLog.write("统计界面接收学生回答刷新Y轴数据失败：" + e.Message + "  " + e.StackTrace, true);
                        }



                        #endregion
                    }));
                }
                // Queued after the chart work, so the counter goes up on the dispatcher in the
                // same order as the redraws.
                this.cartesianChart1.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ++m_count;
                }));
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                InfoLog.write("统计界面接收学生回答数据出错" + ex.Message, true);
            }

        }
        /// <summary>
        /// 隐藏答题统计窗口
        /// </summary>
        public void HideWindow()
        {
            // Like CloseQuestion, but this path also hides the full-screen picture window if it is
            // visible, and it does not call ClickQuestion.
            ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() => {
                try
                {
                    this.Hide();
                    GC.Collect();
                    if (m_vpw != null && m_vpw.Visibility != Visibility.Hidden)
                        m_vpw.Hide();
                    if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                    {
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                    }
                    if (ManageWindows.m_staticmanagewindows.m_alertwindow != null)
                        ManageWindows.m_staticmanagewindows.m_alertwindow.Close();
                    ResetData();
                }
                catch (Exception e)
                {
                    InfoLog.write("统计面板隐藏结果界面失败 " + e.Message + "  " + e.StackTrace, true);
                }
               
            }));

        }
        #endregion




        #region ---图形绑定的相关事件---

        /// <summary>
        /// 点击直方图上的色块
        /// </summary>
        private void OnDataClick_CartesianChart(object sender, ChartPoint chartPoint)
        {
            try
            {
                #region 优化点击对象页面的显示速度
                // The bar series holds one value per option in m_quesitems order, so the point's
                // Key serves as the option index for both the title and the names.
                ManageWindows.m_staticmanagewindows.m_votepersonswindow.VoteTitle = this.m_quesitems[(int)chartPoint.Key];
                List<string> names = new List<string>();
                string str = this.m_voteitempersons[(int)chartPoint.Key];
                // Splitting "a%b%" on '%' gives "a", "b" and a trailing empty piece, and the Trim
                // test drops that empty piece.
                foreach (string it in str.Split('%'))
                {
                    if (it.Trim() != "")
                    {
                        names.Add(it);
                    }
                }
                ManageWindows.m_staticmanagewindows.m_votepersonswindow.VotePersonList = names;
                ManageWindows.m_staticmanagewindows.m_votepersonswindow.SetData(Encoding.UTF8.GetString(Convert.FromBase64String("5L2g6YCJ6IigLi4u")), false, null);
                ManageWindows.m_staticmanagewindows.m_votepersonswindow.Show();
                #endregion

                // Recorded here so that CloseQuestion and HideWindow know the vote persons window
                // may need hiding.
                m_vpw = ManageWindows.m_staticmanagewindows.m_votepersonswindow;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                InfoLog.write("点击答题柱状图出错" + ex.Message, true);
            }

        }

        /// <summary>
        /// 点击饼图的块区域
        /// </summary>
        private void OnDataClick_PieChart(object sender, ChartPoint chartPoint)
        {
            try
            {
                #region 优化点击对象页面的显示速度

                // Pie series are titled with the option text, so the option is found by matching
                // that title against m_quesitems. If nothing matches, the window shows an empty
                // list.
                ManageWindows.m_staticmanagewindows.m_votepersonswindow.VoteTitle = chartPoint.SeriesView.Title;
                List<string> names = new List<string>();
                for (int i = 0; i < this.m_quesitems.Count; i++)
                {
                    if (ManageWindows.m_staticmanagewindows.m_votepersonswindow.VoteTitle == this.m_quesitems[i])
                    {
                        string str = this.m_voteitempersons[i];
                        foreach (string it in str.Split('%'))
                        {
                            if (it.Trim() != "")
                            {
                                names.Add(it);
                            }
                        }
                        break;
                    }
                }
                ManageWindows.m_staticmanagewindows.m_votepersonswindow.VotePersonList = names;
                ManageWindows.m_staticmanagewindows.m_votepersonswindow.SetData(Encoding.UTF8.GetString(Convert.FromBase64String("5L2g6YCJ6IigLi4u")), false, null);
                ManageWindows.m_staticmanagewindows.m_votepersonswindow.Show();

                #endregion

                m_vpw = ManageWindows.m_staticmanagewindows.m_votepersonswindow;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                InfoLog.write("点击答题饼状图出错" + ex.Message, true);
            }

        }

        #endregion

        #region----窗口相关事件-----------------

        /// <summary>
        /// 关闭窗口事件
        /// </summary>
        private void OnMouseClickCloseBtn_Close(object sender, RoutedEventArgs e)
        {
            // The close button only hides the window; its data stays until ResetData runs.
            this.Hide();
            GC.Collect();
        }


        /// <summary>
        /// 窗口关闭事件
        /// </summary>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Cancelling the close keeps this instance alive for reuse, so a Close call from
            // elsewhere only leaves the window as it is.
            e.Cancel = true;
        }
        /// <summary>
        /// 鼠标左键拖动窗口
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is called only while the left button is still pressed, which lets the
            // borderless grid move the window.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        #endregion
    }
}
