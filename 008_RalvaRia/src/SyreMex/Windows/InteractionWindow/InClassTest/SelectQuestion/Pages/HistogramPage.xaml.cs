/*
 * Draws per-option answer counts for a selection question as a LiveCharts column chart, and opens
 * the shared vote-persons window with the students behind a column when a ChartPoint arrives at
 * the click handler. UpdateChart either rewrites the existing column values in place or rebuilds
 * the series and axes. It then stores the option texts and the '%'-separated name strings, which
 * the click handler indexes by column position. UpdateVoteList must supply the student list before
 * a click can resolve names, and SetParent optionally sets the popup's owner. Chart changes go
 * through the chart's Dispatcher, and most failures in the update and click paths are caught
 * instead of propagated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;
using RalvaRia.SyreMex.Windows.InteractionWindow.Vote;
using LiveCharts;
using LiveCharts.Wpf;
using LiveCharts.Defaults;
using RalvaRia.ObteRix;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Data;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SelectQuestion.Pages
{
    /// <summary>
    /// HistogramPage.xaml 的交互逻辑
    /// </summary>
    public partial class HistogramPage : Page
    {
        /// <summary>
        /// Optional owner for the vote-persons popup; stays null until SetParent is called, in
        /// which case the popup's Owner is left untouched.
        /// </summary>
        private Window m_parent_window = null;

        /// <summary>
        /// One string per option, in column order, holding that option's voter names separated by
        /// '%'; null until the first UpdateChart.
        /// </summary>
        private List<string> m_voteitempersons;

        /// <summary>
        /// Option texts in column order, used as the popup title; starts empty, so a click before
        /// UpdateChart fails on the index and is logged.
        /// </summary>
        private List<string> m_quesitems;

        /// <summary>
        /// Reference to the shared vote-persons window taken after it is shown.
        /// </summary>
        private VotePersonsWindow m_vpw;

        /// <summary>
        /// Students that a clicked column's names are matched against; null until UpdateVoteList is
        /// called.
        /// </summary>
        private List<StuNameAndTimeItem> _stulist;
        public List<StuNameAndTimeItem> Stulist
        {
            get
            {
                return _stulist;
            }
            private set
            {
                _stulist = value;
            }
        }

        /// <summary>
        /// Uses the clicked point's Key as the column index into both stored lists, so both must be
        /// in the same order as the series values.
        /// </summary>
        private void OnDataClick_CartesianChart(object sender, ChartPoint chartPoint)
        {
            try
            {
                ManageWindows.m_staticmanagewindows.m_votepersonswindow.VoteTitle = m_quesitems[(int)chartPoint.Key];
                List<string> candynames = new List<string>();
                // Split always yields at least one segment, so a null Stulist throws on the first
                // pass of the inner loop and ends up in the catch below.
                string[] split = m_voteitempersons[(int)chartPoint.Key].Split('%');
                List<StuNameAndTimeItem> candynames1 = new List<StuNameAndTimeItem>();
                // Names are matched exactly and blank segments are skipped. Results follow the
                // order of the '%' string, and a name that appears twice, or that matches two
                // students, adds one item per match.
                foreach (string s in split)
                {
                    foreach (StuNameAndTimeItem timeitem in Stulist)
                    {
                        if (s.Trim() != "" && s == timeitem.StuName)
                        {
                            candynames1.Add(timeitem);
                        }
                    }
                }

                if (m_parent_window != null)
                {
                    ManageWindows.m_staticmanagewindows.m_votepersonswindow.Owner = m_parent_window;
                }

                
                // The visible names reach the window through SetData with the matched items, while
                // VotePersonList receives the empty list built above.
                ManageWindows.m_staticmanagewindows.m_votepersonswindow.VotePersonList = candynames;
                ManageWindows.m_staticmanagewindows.m_votepersonswindow.SetData("",true,candynames1);
                if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                {
                    if (ManageWindows.m_staticmanagewindows.m_votepersonswindow != null && !ManageWindows.m_staticmanagewindows.m_votepersonswindow.IsDisposed)
                    {
                        ManageWindows.m_staticmanagewindows.m_votepersonswindow.Show();
                    }
                }
                else
                {
                    if (ManageWindows.m_staticmanagewindows.m_votepersonswindow != null && !ManageWindows.m_staticmanagewindows.m_votepersonswindow.IsDisposed)
                    {
                        ManageWindows.m_staticmanagewindows.m_votepersonswindow.Show();
                    }
                }

                // Assigned only after a successful Show path; an exception earlier leaves the
                // previous reference in place.
                m_vpw = ManageWindows.m_staticmanagewindows.m_votepersonswindow;
            }
            catch (Exception err)
            {
                InfoLog.write("CloseLabel_MouseLeftButtonDown" + err.Message, true);
            }
        }

        /// <summary>
        /// Inserts a line break after every charNo-th character so long option labels wrap under
        /// narrow columns. For example, "ABCDEFG" with charNo 3 becomes "ABC", "DEF", "G" on three
        /// lines, and "ABCDEF" ends with a trailing break. The i &gt; 0 test only matters when
        /// charNo is 1.
        /// </summary>
        private string CutString(string sourceString, int charNo)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < sourceString.Length; i++)
            {
                if (i > 0 && (i + 1) % charNo == 0)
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
        public HistogramPage()
        {
            m_quesitems = new List<string>();
            InitializeComponent();
        }

        /// <summary>
        /// quesitems, m_AnsNum and vs are parallel per-option lists. When IsAddOption is false, the
        /// chart must already have a first series with at least quesitems.Count ObservableValue
        /// points, such as one built by an earlier call with IsAddOption true.
        /// </summary>
        public void UpdateChart(List<string> quesitems, List<int> m_AnsNum,bool IsAddOption, List<string> vs)
        {
            try
            {
                if (!IsAddOption)
                {
                    // Dispatcher.Invoke runs the delegate synchronously on the chart's UI thread,
                    // so the fields assigned after it are set only once the chart work has
                    // finished or failed.
                    this.cartesianChart1.Dispatcher.Invoke(delegate
                    {
                        try
                        {
                            // Updating each ObservableValue in place lets the existing columns
                            // change height without recreating the series; m_AnsNum must have at
                            // least quesitems.Count entries.
                            for (int i = 0; i < quesitems.Count; i++)
                            {
                                ((ObservableValue)((ColumnSeries)this.cartesianChart1.Series.First()).Values[i]).Value = m_AnsNum[i];
                            }

                            this.cartesianChart1.AxisY.First().LabelFormatter = value =>
                            {
                                return value + "";
                            };
                            cartesianChart1.AxisY.First().Separator = new LiveCharts.Wpf.Separator()
                            {
                                StrokeThickness = 1,
                                Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 204, 206, 219)),
                                Step = 1,
                                IsEnabled = true
                            };
                            cartesianChart1.AxisY.First().MinValue = 0;
                            // Seeding from the first count means an empty m_AnsNum throws here and
                            // is logged.
                            int iMaxValue = m_AnsNum[0];
                            for (int i = 0; i < m_AnsNum.Count; i++)
                            {
                                if (iMaxValue < m_AnsNum[i])
                                {
                                    iMaxValue = m_AnsNum[i];
                                }
                            }
                            // One above the largest count leaves headroom for the data label on
                            // the tallest column; counts [2, 5, 3] give an axis from 0 to 6 with a
                            // gridline at each whole step.
                            this.cartesianChart1.AxisY.First().MaxValue = iMaxValue + 1;
                        }
                        catch (Exception err)
                        {
                            InfoLog.write("HistogramPage.UpdateChart " + err.Message, true);
                        }
                    });

                }
                else
                {
                    this.cartesianChart1.Dispatcher.Invoke(delegate
                    {
                        try
                        {
                            // Clearing the series and both axes first guarantees that
                            // AxisY.First() below refers to the axis added in this call, not to
                            // one left by InitChart or a previous update.
                            cartesianChart1.Series.Clear();
                            cartesianChart1.AxisX.Clear();
                            cartesianChart1.AxisY.Clear();

                            cartesianChart1.DataTooltip.Visibility = System.Windows.Visibility.Hidden;

                            List<String> labels = new List<String>();
                            ChartValues<ObservableValue> cv = new ChartValues<ObservableValue>();
                            // Fewer options leave wider columns, so longer labels are allowed
                            // before wrapping. For example, 4 options wrap at 12 characters and 10
                            // at 4, while 0 or more than 10 options fall to the default of 3.
                            int iMaxLen = 4;
                            switch (quesitems.Count)
                            {
                                case 1:
                                    iMaxLen = 20;
                                    break;
                                case 2:
                                    iMaxLen = 15;
                                    break;
                                case 3:
                                    iMaxLen = 15;
                                    break;
                                case 4:
                                    iMaxLen = 12;
                                    break;
                                case 5:
                                    iMaxLen = 9;
                                    break;
                                case 6:
                                    iMaxLen = 8;
                                    break;
                                case 7:
                                    iMaxLen = 7;
                                    break;
                                case 8:
                                    iMaxLen = 6;
                                    break;
                                case 9:
                                    iMaxLen = 5;
                                    break;
                                case 10:;
                                    iMaxLen = 4;
                                    break;
                                default:
                                    iMaxLen = 3;
                                    break;
                            }
                            for (int i = 0; i < quesitems.Count; i++)
                            {
                                ObservableValue value = new ObservableValue(m_AnsNum[i]);
                                cv.Add(value);
                                string st = quesitems[i];
                                // CutString is applied only when the label is longer than the
                                // limit, so a 12-character label with 4 options stays on one line.
                                if (st.Length > iMaxLen)
                                {
                                    st = CutString(st, iMaxLen);
                                }
                                labels.Add(st);
                            }
                            

                            // Data labels show each column's count as its plain Y value.
                            cartesianChart1.Series.Add(new ColumnSeries
                            {
                                Values = cv,
                                DataLabels = true,
                                LabelPoint = point => point.Y.ToString(),
                                Title = "iAnsNum",
                                FontSize=20
                            });
                            cartesianChart1.AxisX.Add(new Axis
                            { 
                                Labels = labels,
                                FontSize = 20,
                                Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 0, 0)),
                                Separator = new LiveCharts.Wpf.Separator()
                                {
                                    StrokeThickness = 1,
                                    Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 204, 206, 219)),
                                    Step = 1,
                                    IsEnabled = true
                                },
                                // Rotation
                                LabelsRotation = 0
                            });
                            cartesianChart1.AxisY.Add(new Axis
                            {
                                FontSize = 20,
                                LabelFormatter = value =>
                                {
                                    return value + "";
                                },
                                MinValue = 0,
                                Separator = new LiveCharts.Wpf.Separator()
                                {
                                    StrokeThickness = 1,
                                    Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 204, 206, 219)),
                                    Step = 1,
                                    IsEnabled = true
                                },
                            });

                            cartesianChart1.AxisY.First().MinValue = 0;
                            int iMaxValue = m_AnsNum[0];
                            for (int i = 0; i < m_AnsNum.Count; i++)
                            {
                                if (iMaxValue < m_AnsNum[i])
                                {
                                    iMaxValue = m_AnsNum[i];
                                }
                            }
                            this.cartesianChart1.AxisY.First().MaxValue = iMaxValue + 1;
                        }
                        catch (Exception err)
                        {
                            InfoLog.write("HistogramPage.UpdateChart add option " + err.Message, true);
                        }
                    });
                }

                // Stored even if the delegate above failed and logged, so the click handler may
                // see lists that do not match what is drawn.
                m_voteitempersons = vs;
                m_quesitems = quesitems;
            }
            catch (Exception err)
            {

            }
        }

        public void AddOption(List<string> m_quesitems,List<int> m_AnsNum)
        {
            
        }

        /// <summary>
        /// Removes the series and both axes; a later in-place UpdateChart then fails until a
        /// rebuild with IsAddOption true recreates them.
        /// </summary>
        internal void ClearData()
        {
            if (cartesianChart1.Series != null)
            {
                cartesianChart1.Series.Clear();
                cartesianChart1.AxisX.Clear();
                cartesianChart1.AxisY.Clear();
            }

        }

        /// <summary>
        /// Replaces the student list that click handling searches, without touching the chart.
        /// </summary>
        internal void UpdateVoteList(List<StuNameAndTimeItem> stuslist)
        {
            Stulist = stuslist;
        }

        /// <summary>
        /// Adds a Y axis that starts at 0 and shows values as plain numbers; a rebuild in
        /// UpdateChart clears this axis and adds its own.
        /// </summary>
        public void InitChart()
        {
            cartesianChart1.AxisY.Add(new Axis
            {
                LabelFormatter = value =>
                {
                    return value + "";
                },
                MinValue = 0,
                Separator = new LiveCharts.Wpf.Separator()
            });
        }

        /// <summary>
        /// When set, the parent becomes the vote-persons window's Owner on each column click.
        /// </summary>
        public void SetParent(Window par)
        {
            m_parent_window = par;
        }
    }

}
