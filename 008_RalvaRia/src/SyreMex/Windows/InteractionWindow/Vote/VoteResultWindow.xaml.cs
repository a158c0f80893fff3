/*
 * Shows the live result of a classroom vote as a column chart or a pie chart, and lets the user
 * open the list of voters for each option. ReceviedTeaSendVote fills the shared option list in
 * SysInfoData. SetData then sizes the per-option count and voter arrays from that list and resets
 * both charts. Each later ReceviedStuVoteInfo call adds one ballot to those arrays and posts a
 * chart refresh to the UI thread. The first refresh draws both charts. Closing sends a close-vote
 * message on several MQTT topics and hides the window; it is not destroyed, because
 * OnWindowClosing always cancels the close.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.ObteRix;
using LiveCharts.Wpf.Charts.Base;
using MahApps.Metro.Controls;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
namespace RalvaRia.SyreMex.Windows.InteractionWindow.Vote
{
    public partial class VoteResultWindow : System.Windows.Window
    {
        /// <summary>
        /// Vote count per option, indexed in the same order as SysInfoData's m_voteitems; SetData
        /// sizes it, so it is only valid after the option list is set.
        /// </summary>
        private int[] m_VoteNum;
        /// <summary>
        /// Voter names per option, each name followed by a '%' separator, for example "Ann%Bob%";
        /// the click handlers split this back into a list.
        /// </summary>
        private string[] m_voteitempersons;
        /// <summary>
        /// Remembers the voter-list window once a chart click has shown it, so HideWindow and
        /// CloseVoteResultForm can hide it again; stays null until the first click.
        /// </summary>
        private VotePersonsWindow m_vpw;
        /// <summary>
        /// Rebuilt by SetData with fourteen RGB entries keyed 1 to 14.
        /// </summary>
        private Dictionary<int, byte[]> m_colordic;
        /// <summary>
        /// True after the pie button was pressed; ReceviedStuVoteInfo reads it on the first ballot
        /// to choose which chart to make visible.
        /// </summary>
        private bool m_piepress;
        /// <summary>
        /// Number of ballot messages received since the last SetData; each message adds one,
        /// however many options it selects.
        /// </summary>
        private int m_count;
        /// <summary>
        /// Set by a title double-click and cleared by the next mouse move with the left button
        /// down.
        /// </summary>
        private bool m_doubleclick;
        /// <summary>
        /// Ten RGB rows; DrawPiechart picks row i % 10 for option i, so the eleventh option reuses
        /// the first row.
        /// </summary>
        private byte[,] m_colorList;
        /// <summary>
        /// Builds the colour table before InitializeComponent and marks the bar-chart button as
        /// active; a failure loading the icon is logged, and the window is still built.
        /// </summary>
        public VoteResultWindow()
        {
            m_colordic = new Dictionary<int, byte[]>();
            m_colorList = new byte[10, 3]
            {
     { 51, 153, 255 },
     { 247,150,70 },
     { 146,208,80 },
     { 255,124,128 },
     { 147,205,221 },
     { 255,192,0 },
     { 215,228,189 },
     { 230,185,184 },
     { 252,213,181 },
     { 204,102,255 }
            };
            InitializeComponent();
            try
            {
                // The bar chart is the default view, so its button starts highlighted.
                SetBtnsState(0);
                Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception ex)
            {
                InfoLog.write("VoteResultWindow构造出错：" + ex.Message, true);
            }
        }
        /// <summary>
        /// Cancels every close request, so the window outlives the vote and can be reused; closing
        /// is done by hiding it in HideWindow or CloseVoteResultForm.
        /// </summary>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            try
            {
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("VoteResultWindow_OnWindowClosing出错：" + ex.Message, true);
            }
        }
        /// <summary>
        /// Resets the window for a new vote. It must run after ReceviedTeaSendVote has filled
        /// m_voteitems, because m_VoteNum and m_voteitempersons take their length from that list.
        /// If the list changes afterwards, ballots index past the arrays and the error is only
        /// logged.
        /// </summary>
        public void SetData()
        {
            try
            {
                // Both chart series are cleared here. ReceviedStuVoteInfo treats an empty column
                // series as "not drawn yet" and redraws both charts on the next ballot.
                if (cartesianChart1.Series != null)
                {
                    cartesianChart1.Series.Clear();
                }

                pieChart1.Series.Clear();
                cartesianChart1.Visibility = Visibility.Collapsed;
                pieChart1.Visibility = Visibility.Collapsed;
                // Tooltips are hidden together with the charts, so a tooltip from the previous
                // vote does not stay on screen.
                cartesianChart1.DataTooltip.Visibility = Visibility.Collapsed;
                pieChart1.DataTooltip.Visibility = Visibility.Collapsed;
                SetBtnsState(0);
                m_piepress = false;
                m_count = 0;
                // The label's counter restarts at zero together with m_count.
                m_countlab.Content = "男：0 女：0 共" + m_count;
                // Adds one to the global vote counter for every vote this window is prepared for.
                SysInfoData.m_staticsysinfodata.m_voteNum++;
                // New arrays start at zero counts and null voter strings; string concatenation
                // treats null as empty, so the first name appends without a leading separator.
                m_VoteNum = new int[SysInfoData.m_staticsysinfodata.m_voteitems.Count];
                m_voteitempersons = new string[SysInfoData.m_staticsysinfodata.m_voteitems.Count];
                // Cleared first, because Add throws on a duplicate key if SetData runs a second
                // time.
                m_colordic.Clear();
                m_colordic.Add(1, new byte[3]
                {
         71,
         194,
         194
                });
                m_colordic.Add(2, new byte[3]
                {
         209,
         117,
         117
                });
                m_colordic.Add(3, new byte[3]
                {
         117,
         209,
         209
                });
                m_colordic.Add(4, new byte[3]
                {
         194,
         71,
         71
                });
                m_colordic.Add(5, new byte[3]
                {
         153,
         102,
         51
                });
                m_colordic.Add(6, new byte[3]
                {
         153,
         51,
         102
                });
                m_colordic.Add(7, new byte[3]
                {
         153,
         51,
         153
                });
                m_colordic.Add(8, new byte[3]
                {
         153,
         153,
         51
                });
                m_colordic.Add(9, new byte[3]
                {
         102,
         51,
         153
                });
                m_colordic.Add(10, new byte[3]
                {
         51,
         153,
         51
                });
                m_colordic.Add(11, new byte[3]
                {
         51,
         51,
         153
                });
                m_colordic.Add(12, new byte[3]
                {
         51,
         153,
         102
                });
                m_colordic.Add(13, new byte[3]
                {
         51,
         102,
         153
                });
                m_colordic.Add(14, new byte[3]
                {
         51,
         153,
         153
                });
            }
            catch (Exception ex)
            {
                InfoLog.write("VoteResultWindow_SetData出错：" + ex.Message, true);
            }
        }
        /// <summary>
        /// State 0 highlights the bar button and dims the pie button. Any other value does the
        /// mirror image, so the two buttons always show opposite states.
        /// </summary>
        private void SetBtnsState(int state)
        {
            try
            {
                if (state == 0)
                {
                    m_barchartbtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#80FFFFFF"));
                    m_barcharticon.Fill = Brushes.White;
                    m_barchartlab.Foreground = Brushes.White;
                    m_piechartbtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CEE5F5"));
                    m_piecharticon.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0099FF"));
                    m_piechartlab.Foreground = Brushes.Black;
                }
                else
                {
                    m_piechartbtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#80FFFFFF"));
                    m_piecharticon.Fill = Brushes.White;
                    m_piechartlab.Foreground = Brushes.White;
                    m_barchartbtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CEE5F5"));
                    m_barcharticon.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0099FF"));
                    m_barchartlab.Foreground = Brushes.Black;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("VoteResultWindow_SetBtnsState出错：" + ex.Message, true);
            }
        }
        /// <summary>
        /// Switches to the column chart. Before the first ballot the series is empty, so only the
        /// button state and m_piepress change; the chart appears when the first ballot arrives.
        /// </summary>
        private void OnClick_Barchartbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                SetBtnsState(0);
                m_piepress = false;
                // The series stays empty until the first ballot triggers DrawBarchart, so this
                // check stops an empty chart from being shown.
                if (cartesianChart1.Series.Count != 0)
                {
                    cartesianChart1.Visibility = Visibility.Visible;
                    pieChart1.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                InfoLog.write("VoteResultWindow_OnClick_Barchartbtn出错：" + ex.Message, true);
            }
        }
        /// <summary>
        /// Breaks a string into lines of charNo characters by appending a newline after every
        /// character whose 1-based position is a multiple of charNo. Example: "abcdefghij" with
        /// charNo 4 becomes "abcd", "efgh", "ij" on three lines. A length that is an exact multiple
        /// of charNo also gets a trailing newline.
        /// </summary>
        private string CutString(string sourceString, int charNo)
        {
            try
            {
                StringBuilder stringBuilder = new StringBuilder();
                for (int i = 0; i < sourceString.Length; i++)
                {
                    // The i > 0 test only matters when charNo is 1; in that case the first two
                    // characters stay together on the first line.
                    if (i > 0 && (i + 1) % charNo == 0)
                    {
                        stringBuilder.Append(sourceString[i].ToString()).Append(Environment.NewLine);
                    }
                    else
                    {
                        stringBuilder.Append(sourceString[i]);
                    }
                }
                return stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                InfoLog.write("VoteResultWindow_CutString出错：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
            // Reached only after an exception; the caller then gets an empty label.
            return "";
        }
        /// <summary>
        /// Rebuilds the column chart from scratch: one ObservableValue per option in option order,
        /// wrapped axis labels, and axes that count in whole votes. ReceviedStuVoteInfo later
        /// updates these same ObservableValue objects in place and reads them by index, so their
        /// order must match m_voteitems.
        /// </summary>
        private void DrawBarchart()
        {
            try
            {
                cartesianChart1.Series.Clear();
                cartesianChart1.AxisX.Clear();
                cartesianChart1.AxisY.Clear();
                List<string> labels = new List<string>();
                LiveCharts.ChartValues<LiveCharts.Defaults.ObservableValue> chartValues = new LiveCharts.ChartValues<LiveCharts.Defaults.ObservableValue>();
                // lineLength is the number of characters per line of an axis label; fewer options leave
                // wider columns, so longer lines are allowed. For 5 options a 20-character name
                // wraps every 9 characters.
                int lineLength = 4;
                // Fewer options leave wider columns, so the wrap width falls as the option count
                // rises; the default of 3 covers more than ten options and also an empty list.
                int count = SysInfoData.m_staticsysinfodata.m_voteitems.Count;
                switch (count)
                {
                    case 1:
                        lineLength = 20;
                        break;
                    case 2:
                        lineLength = 15;
                        break;
                    case 3:
                        lineLength = 15;
                        break;
                    case 4:
                        lineLength = 12;
                        break;
                    case 5:
                        lineLength = 9;
                        break;
                    case 6:
                        lineLength = 8;
                        break;
                    case 7:
                        lineLength = 7;
                        break;
                    case 8:
                        lineLength = 6;
                        break;
                    case 9:
                        lineLength = 5;
                        break;
                    case 10:
                        lineLength = 4;
                        break;
                    default:
                        lineLength = 3;
                        break;
                }
                // Every label is built in the same loop as its value, so label k always belongs to
                // column k.
                for (int i = 0; i < SysInfoData.m_staticsysinfodata.m_voteitems.Count; i++)
                {
                    LiveCharts.Defaults.ObservableValue observableValue = new LiveCharts.Defaults.ObservableValue(m_VoteNum[i]);
                    chartValues.Add(observableValue);
                    // Each option is a JObject whose "voteitemnamae" field holds the display name;
                    // the same key is used everywhere options are matched.
                    string label = ((JObject)SysInfoData.m_staticsysinfodata.m_voteitems[i])["voteitemnamae"].ToString();
                    // Names no longer than the wrap width are kept as they are, which avoids the
                    // trailing newline CutString adds at exact multiples.
                    if (label.Length > lineLength)
                    {
                        label = CutString(label, lineLength);
                    }
                    labels.Add(label);
                }
                LiveCharts.SeriesCollection series = cartesianChart1.Series;
                // Data labels show the raw vote count on top of each column.
                LiveCharts.Wpf.ColumnSeries item = new LiveCharts.Wpf.ColumnSeries
                {
                    Values = chartValues,
                    DataLabels = true,
                    LabelPoint = ((LiveCharts.ChartPoint point) => point.Y.ToString()),
                    Title = "选项",
                    FontSize = 20.0
                };
                series.Add(item);
                // Step 1 draws a separator and label for every option on the X axis; rotation 0
                // keeps the wrapped labels horizontal.
                cartesianChart1.AxisX.Add(new LiveCharts.Wpf.Axis
                {
                    Labels = labels,
                    FontSize = 20.0,
                    Separator = new LiveCharts.Wpf.Separator
                    {
                        StrokeThickness = 1.0,
                        Stroke = new SolidColorBrush(Color.FromArgb(byte.MaxValue, 204, 206, 219)),
                        Step = 1.0,
                        IsEnabled = true
                    },
                    LabelsRotation = 0.0
                });
                // MinValue 0 and Step 1 give whole-vote gridlines. The upper bound is set from the
                // largest count on every refresh in ReceviedStuVoteInfo.
                cartesianChart1.AxisY.Add(new LiveCharts.Wpf.Axis
                {
                    FontSize = 20.0,
                    LabelFormatter = ((double value) => value.ToString()),
                    MinValue = 0.0,
                    Separator = new LiveCharts.Wpf.Separator
                    {
                        StrokeThickness = 1.0,
                        Stroke = new SolidColorBrush(Color.FromArgb(byte.MaxValue, 204, 206, 219)),
                        Step = 1.0,
                        IsEnabled = true
                    }
                });
            }
            catch (Exception ex)
            {
                InfoLog.write("VoteResultWindow_DrawBarchart出错：" + ex.Message, true);
            }
        }
        /// <summary>
        /// Marks the pie view as chosen and redraws the pie from the current counts. The switch
        /// only happens once a pie has been drawn, that is, after the first ballot.
        /// </summary>
        private void OnClick_Piechartbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                SetBtnsState(1);
                m_piepress = true;
                // DrawPiechart swaps in a new SeriesCollection, so the chart is drawn again from
                // the latest counts, not from stale slices.
                if (pieChart1.Series.Count != 0)
                {
                    DrawPiechart();
                    cartesianChart1.Visibility = Visibility.Collapsed;
                    pieChart1.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                InfoLog.write("VoteResultWindow_OnClick_Piechartbtn出错：" + ex.Message, true);
            }
        }
        /// <summary>
        /// Builds one PieSeries per option, each holding a single value, and replaces the pie's
        /// whole series collection. Its series index therefore matches the option index, which
        /// ReceviedStuVoteInfo relies on when it updates pieChart1.Series[k].
        /// </summary>
        private void DrawPiechart()
        {
            try
            {
                LiveCharts.SeriesCollection seriesCollection = new LiveCharts.SeriesCollection();
                for (int i = 0; i < SysInfoData.m_staticsysinfodata.m_voteitems.Count; i++)
                {
                    bool dataLabels = true;
                    // Options with no votes get no data label, so no empty label is drawn for a
                    // zero-size slice; labels are turned on later when a count becomes non-zero.
                    if (m_VoteNum[i] <= 0)
                    {
                        dataLabels = false;
                    }
                    // The label reads "(count, percent%, title)". For example, 3 votes out of 12
                    // gives Participation 0.25, which is shown as written. The colour row is i %
                    // (30 / 3), that is i % 10.
                    LiveCharts.Wpf.PieSeries series = new LiveCharts.Wpf.PieSeries
                    {
                        Title = ((JObject)SysInfoData.m_staticsysinfodata.m_voteitems[i])["voteitemnamae"].ToString(),
                        Values = new LiveCharts.ChartValues<double>
                {
                    m_VoteNum[i]
                },
                        DataLabels = dataLabels,
                        LabelPoint = ((LiveCharts.ChartPoint chartPoint) => string.Format("({0}, {1}%, {2})", chartPoint.Y, chartPoint.Participation, chartPoint.SeriesView.Title)),
                        Fill = new SolidColorBrush(Color.FromArgb(byte.MaxValue, m_colorList[i % (m_colorList.Length / 3), 0], m_colorList[i % (m_colorList.Length / 3), 1], m_colorList[i % (m_colorList.Length / 3), 2]))
                    };
                    seriesCollection.Add(series);
                }
                // Assigning the collection replaces any slices from an earlier draw.
                pieChart1.Series = seriesCollection;
                pieChart1.LegendLocation = LiveCharts.LegendLocation.Bottom;
            }
            catch (Exception ex)
            {
                InfoLog.write("VoteResultWindow_OnClick_Piechartbtn出错：" + ex.Message, true);
            }
        }
        /// <summary>
        /// Asks for confirmation before ending the running vote. Only a confirmed answer closes the
        /// result window and clears the stored message.
        /// </summary>
        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                DsConfirmWindow dsConfirmWindow = new DsConfirmWindow("当前正在投票，是否关闭？", "确定", "");
                // Registered as the global alert window, so CloseVoteResultForm can close it if
                // the vote ends from elsewhere while the dialog is open.
                ManageWindows.m_staticmanagewindows.m_alertwindow = dsConfirmWindow;
                dsConfirmWindow.ShowDialog();
                // Sure is read after ShowDialog returns, once the user has answered.
                if (dsConfirmWindow.Sure)
                {
                    CloseVoteResultForm();
                    MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                }
                else
                {
                    dsConfirmWindow.Close();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("VoteResultWindow_OnMouseClickCloseBtn出错：" + ex.Message, true);
            }
        }
        /// <summary>
        /// Records one ballot message that has a voter "name" and a "returnResult" array of chosen
        /// option names. Every option whose name matches a choice gets one more vote and the
        /// voter's name. The chart refresh is posted to the UI thread, because the window's
        /// controls are not touched directly here. A missing field throws, and the message is
        /// logged and dropped.
        /// </summary>
        public void ReceviedStuVoteInfo(string json)
        {
            try
            {
                string name = JObject.Parse(json)["name"].ToString();
                JToken[] choices = JObject.Parse(json)["returnResult"].ToArray();
                // The raw ballot goes to the statistics controller before counting, so its record
                // does not depend on whether a choice matches an option.
                DataStatisticsController.m_DataStatisticsController.RefreshVoteDate(json);
                for (int i = 0; i < choices.Length; i++)
                {
                    string opt = choices[i].ToString();
                    // Matching is by exact display name. A choice that matches no option is
                    // ignored, and two options with the same name would both be counted.
                    for (int j = 0; j < SysInfoData.m_staticsysinfodata.m_voteitems.Count; j++)
                    {
                        if (opt == ((JObject)SysInfoData.m_staticsysinfodata.m_voteitems[j])["voteitemnamae"].ToString())
                        {
                            m_VoteNum[j]++;
                            // The trailing '%' ends each name, so splitting "Ann%Bob%" gives
                            // "Ann", "Bob" and a blank entry, which the click handlers drop.
                            m_voteitempersons[j] = m_voteitempersons[j] + name + "%";
                        }
                    }
                    // Reads the voter-list window's visibility synchronously on its own
                    // dispatcher, because this method can run on another thread. It is checked
                    // once per choice.
                    if (ManageWindows.m_staticmanagewindows.m_votepersonswindow.Dispatcher.Invoke(() => ManageWindows.m_staticmanagewindows.m_votepersonswindow.Visibility) == Visibility.Visible)
                    {
                        // opt and name are declared inside the loop body, so each posted delegate
                        // captures the values of its own iteration. The open list grows only when
                        // it is showing this exact option.
                        ManageWindows.m_staticmanagewindows.m_votepersonswindow.Dispatcher.BeginInvoke(method: new Action(delegate
                        {
                            if (ManageWindows.m_staticmanagewindows.m_votepersonswindow.VoteTitle == opt)
                            {
                                List<string> list = ManageWindows.m_staticmanagewindows.m_votepersonswindow.VotePersonList;
                                list.Add(name);
                                ManageWindows.m_staticmanagewindows.m_votepersonswindow.VotePersonList = list;
                                ManageWindows.m_staticmanagewindows.m_votepersonswindow.SetData("投票详情", false, null);
                            }
                        }));
                    }
                }
                // One per message, so a ballot that picks two options still adds one to the total.
                m_count++;
                // Chart objects belong to the UI thread; the refresh is queued there and reads
                // m_VoteNum as it is when the delegate runs.
                cartesianChart1.Dispatcher.BeginInvoke(method: new Action(delegate
                {
                    try
                    {
                        m_countlab.Content = "男：0 女：0 共" + m_count;
                        // An empty column series means this is the first ballot since SetData, so
                        // both charts are built. Only the one chosen by m_piepress is made
                        // visible.
                        if (cartesianChart1.Series.Count == 0)
                        {
                            if (m_piepress)
                            {
                                DrawBarchart();
                                DrawPiechart();
                                pieChart1.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                DrawBarchart();
                                DrawPiechart();
                                cartesianChart1.Visibility = Visibility.Visible;
                            }
                        }
                        double maxVotes;
                        // The column values are updated in place through their ObservableValue
                        // objects. Pie slices are updated only while the pie is visible; otherwise
                        // they are rebuilt by DrawPiechart when the pie button is pressed.
                        for (int k = 0; k < SysInfoData.m_staticsysinfodata.m_voteitems.Count; k++)
                        {
                            ((LiveCharts.Defaults.ObservableValue)((LiveCharts.Wpf.ColumnSeries)cartesianChart1.Series.First()).Values[k]).Value = (double)m_VoteNum[k];
                            if (pieChart1.Visibility == Visibility.Visible)
                            {
                                ((LiveCharts.ChartValues<double>)((LiveCharts.Wpf.PieSeries)pieChart1.Series[k]).Values)[0] = m_VoteNum[k];
                                // Turns a slice's label on once it has votes; labels are never
                                // turned off again here.
                                if (m_VoteNum[k] != 0)
                                {
                                    ((LiveCharts.Wpf.PieSeries)pieChart1.Series[k]).DataLabels = true;
                                }
                            }
                        }
                        // The maximum is recomputed on every refresh. For counts [3, 0, 5] the
                        // axis runs from 0 to 6, which leaves headroom above the tallest column's
                        // label.
                        cartesianChart1.AxisY.First().MinValue = 0.0;
                        // Starting from m_VoteNum[0] needs at least one option; with none, the
                        // index throws and the refresh is only logged.
                        maxVotes = m_VoteNum[0];
                        for (int k = 0; k < m_VoteNum.Length; k++)
                        {
                            if (maxVotes < (double)m_VoteNum[k])
                            {
                                maxVotes = m_VoteNum[k];
                            }
                        }
                        cartesianChart1.AxisY.First().MaxValue = maxVotes + 1.0;
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.Message);
                        InfoLog.write("VoteResultWindow_RefreshVoteChart出错：" + ex.Message, true);
                    }
                }));
            }
            catch (Exception ex)
            {
                InfoLog.write("VoteResultWindow_ReceviedStuVoteInfo出错：" + ex.Message, true);
            }
        }
        /// <summary>
        /// Replaces the whole value list of the first column series with fresh ObservableValue
        /// objects built from the current counts. It needs DrawBarchart to have run first, or
        /// Series[0] throws and the error is logged.
        /// </summary>
        private void UpdateBarchart()
        {
            try
            {
                LiveCharts.ChartValues<LiveCharts.Defaults.ObservableValue> chartValues = new LiveCharts.ChartValues<LiveCharts.Defaults.ObservableValue>();
                for (int i = 0; i < SysInfoData.m_staticsysinfodata.m_voteitems.Count; i++)
                {
                    LiveCharts.Defaults.ObservableValue observableValue = new LiveCharts.Defaults.ObservableValue(m_VoteNum[i]);
                    chartValues.Add(observableValue);
                }
                ((LiveCharts.Wpf.ColumnSeries)cartesianChart1.Series[0]).Values = chartValues;
            }
            catch (Exception ex)
            {
                InfoLog.write("VoteResultWindow_UpdateBarchart出错：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Handles the vote-definition message. The message's "returnResult" array replaces the
        /// global option list, and its "toId" and "from" fields must parse as integers. SetData
        /// must run after this method, because it sizes its arrays from the list filled here.
        /// </summary>
        public void ReceviedTeaSendVote(string json)
        {
            try
            {
                // The substring check comes before parsing, because indexing a missing "type" key
                // yields null and calling ToString on it would throw. A "teaStop" message is
                // forwarded unchanged to the same three topics that CloseVoteResultForm uses.
                if (json.IndexOf("type") != -1 && JObject.Parse(json)["type"].ToString() == "teaStop")
                {
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("V1_SEND", json);
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("SCREEN_SEND", json);
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("FILE_SEND", json);
                }
                // Each returnResult element is cast to JObject by the foreach; a non-object
                // element throws and leaves the option list only partly filled.
                JToken[] voteItems = JObject.Parse(json)["returnResult"].ToArray();
                SysInfoData.m_staticsysinfodata.m_voteitems.Clear();
                List<string> itemNames = new List<string>();
                foreach (JObject item in voteItems)
                {
                    SysInfoData.m_staticsysinfodata.m_voteitems.Add(item);
                    itemNames.Add(item["voteitemnamae"].ToString());
                }
                // int.Parse throws on a non-numeric id, so the new vote is not registered, but the
                // option list has already been replaced.
                int toId = int.Parse(JObject.Parse(json)["toId"].ToString());
                int fromId = int.Parse(JObject.Parse(json)["from"].ToString());
                DataStatisticsController.m_DataStatisticsController.AddNewVote(toId, fromId, itemNames.Count, itemNames);
            }
            catch (Exception ex)
            {
                InfoLog.write("VoteResultWindow_ReceviedTeaSendVote出错：" + ex.Message, true);
            }
        }
        /// <summary>
        /// Ends the vote: it sends the close request on three topics plus the separate MQTT client,
        /// then hides everything on the main window's dispatcher. The messages go out first and
        /// synchronously; the UI teardown runs later on the UI thread.
        /// </summary>
        public void CloseVoteResultForm()
        {
            try
            {
                // SendCloseVoteRequire is called once per topic, so each send gets its own freshly
                // built message.
                MQTTTool.m_staticmqtttool.SendMsgToTopic("V1_SEND", JsonTool.m_staticjsontool.SendCloseVoteRequire());
                MQTTTool.m_staticmqtttool.SendMsgToTopic("SCREEN_SEND", JsonTool.m_staticjsontool.SendCloseVoteRequire());
                MQTTTool.m_staticmqtttool.SendMsgToTopic("FILE_SEND", JsonTool.m_staticjsontool.SendCloseVoteRequire());
                CalteLio.Tools.NetTools.MQTTTool.m_staticmqtttool.SendCloseVote(JsonTool.m_staticjsontool.SendCloseVoteRequire());
                // Marshalled to the main window's dispatcher, because this method may be called
                // from a non-UI thread, for example from a message handler.
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(method: new Action(delegate
                {
                    try
                    {
                        if (m_vpw != null && m_vpw.Visibility != Visibility.Hidden)
                        {
                            m_vpw.Hide();
                        }
                        // Closes the confirmation dialog, if one was registered, so it does not
                        // stay open over a vote that has already ended.
                        if (ManageWindows.m_staticmanagewindows.m_alertwindow != null)
                        {
                            ManageWindows.m_staticmanagewindows.m_alertwindow.Close();
                        }
                        pieChart1.Visibility = Visibility.Collapsed;
                        cartesianChart1.Visibility = Visibility.Collapsed;
                        // Layout is flushed and pending dispatcher work is pumped before hiding,
                        // so the collapsed charts are applied first.
                        InvalidateMeasure();
                        UpdateLayout();
                        DispatcherHelper.DoEvents();
                        Hide();
                        GC.Collect();
                        // The same two calls close the flow in HideWindow; CloseVoteResultForm
                        // also removes the minimised-vote entry from the main window.
                        ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickVote(0);
                        ManageWindows.m_staticmanagewindows.m_mainwindow.ForceRemoveEvent(MiniMizeWindowType.VOTE);
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("VoteResultWindow_CloseVoteResultForm出错：" + ex.Message + "\r\n" + ex.StackTrace, true);
                    }
                }));
            }
            catch (Exception ex)
            {
                InfoLog.write("VoteResultWindow_CloseVoteResultForm出错：" + ex.Message, true);
            }
        }
        /// <summary>
        /// Opens the voter list for the clicked column. chartPoint.Key is the point's index in the
        /// single column series, which equals the option index, so it can index m_voteitems and
        /// m_voteitempersons directly.
        /// </summary>
        private void OnDataClick_CartesianChart(object sender, LiveCharts.ChartPoint chartPoint)
        {
            try
            {
                ManageWindows.m_staticmanagewindows.m_votepersonswindow.VoteTitle = ((JObject)SysInfoData.m_staticsysinfodata.m_voteitems[chartPoint.Key])["voteitemnamae"].ToString();
                List<string> list = new List<string>();
                // Before the first vote for an option, its entry is null and Split throws; the
                // error is logged and no list is shown.
                string[] voters = m_voteitempersons[chartPoint.Key].Split('%');
                foreach (string voter in voters)
                {
                    // Drops the blank entry left by the trailing '%' and any whitespace-only
                    // names.
                    if (voter.Trim() != "")
                    {
                        list.Add(voter);
                    }
                }
                ManageWindows.m_staticmanagewindows.m_votepersonswindow.VotePersonList = list;
                ManageWindows.m_staticmanagewindows.m_votepersonswindow.SetData("投票详情", false, null);
                ManageWindows.m_staticmanagewindows.m_votepersonswindow.Show();
                // Owner is set after Show, so the list stays above this window. It is remembered
                // in m_vpw so the hide paths can hide it.
                ManageWindows.m_staticmanagewindows.m_votepersonswindow.Owner = this;
                m_vpw = ManageWindows.m_staticmanagewindows.m_votepersonswindow;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                InfoLog.write("VoteResultWindow_OnDataClick_CartesianChart出错：" + ex.Message, true);
            }
        }
        /// <summary>
        /// Opens the voter list for a clicked pie slice. Each slice is its own series, so the
        /// option is found by comparing the series title with each option name. The first match
        /// wins; if nothing matches, an empty list is shown.
        /// </summary>
        private void OnDataClick_PieChart(object sender, LiveCharts.ChartPoint chartPoint)
        {
            try
            {
                ManageWindows.m_staticmanagewindows.m_votepersonswindow.VoteTitle = chartPoint.SeriesView.Title;
                List<string> list = new List<string>();
                for (int i = 0; i < SysInfoData.m_staticsysinfodata.m_voteitems.Count; i++)
                {
                    // VoteTitle was set just above, so it holds the clicked slice's title during
                    // this loop.
                    if (ManageWindows.m_staticmanagewindows.m_votepersonswindow.VoteTitle == ((JObject)SysInfoData.m_staticsysinfodata.m_voteitems[i])["voteitemnamae"].ToString())
                    {
                        string[] voters = m_voteitempersons[i].Split('%');
                        foreach (string voter in voters)
                        {
                            if (voter.Trim() != "")
                            {
                                list.Add(voter);
                            }
                        }
                        break;
                    }
                }
                ManageWindows.m_staticmanagewindows.m_votepersonswindow.VotePersonList = list;
                ManageWindows.m_staticmanagewindows.m_votepersonswindow.SetData("投票详情", false, null);
                ManageWindows.m_staticmanagewindows.m_votepersonswindow.Show();
                ManageWindows.m_staticmanagewindows.m_votepersonswindow.Owner = this;
                m_vpw = ManageWindows.m_staticmanagewindows.m_votepersonswindow;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                InfoLog.write("VoteResultWindow_OnDataClick_PieChart出错：" + ex.Message, true);
            }
        }
        /// <summary>
        /// Hides the window and its voter list without sending any close message. The vote data
        /// stays in the arrays until the next SetData.
        /// </summary>
        public void HideWindow()
        {
            try
            {
                // m_vpw is only set after a chart click, so it can be null here.
                if (m_vpw != null && m_vpw.Visibility != Visibility.Hidden)
                {
                    m_vpw.Hide();
                }
                pieChart1.Visibility = Visibility.Collapsed;
                cartesianChart1.Visibility = Visibility.Collapsed;
                Hide();
                GC.Collect();
                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickVote(0);
            }
            catch (Exception ex)
            {
                InfoLog.write("VoteResultWindow_HideWindow出错：" + ex.Message, true);
            }
        }
        /// <summary>
        /// Maximize and restore share one path, so the icon and the toolbar stay consistent whether
        /// the button or a title double-click triggered them.
        /// </summary>
        private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
        {
            MaximizeOrRestore();
        }
        private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// Toggles the window size and raises the flag that the next pressed-button mouse move
        /// clears.
        /// </summary>
        private void OnMouseDoubleClick_TitleLab(object sender, MouseButtonEventArgs e)
        {
            MaximizeOrRestore();
            m_doubleclick = true;
        }
        /// <summary>
        /// DragMove is only allowed while the button is pressed and the window is not maximized;
        /// otherwise it would move the window out of its maximized position.
        /// </summary>
        private void OnMouseMove_TitleName(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ButtonState == MouseButtonState.Pressed && WindowState != WindowState.Maximized)
                {
                    DragMove();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("VoteResultWindow_OnMouseMove_TitleName出错：" + ex.Message, true);
            }
        }
        /// <summary>
        /// Only clears m_doubleclick, on the first move with the left button held after a
        /// double-click.
        /// </summary>
        private void OnMouseMove_TitleName(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed && m_doubleclick)
                {
                    m_doubleclick = false;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("VoteResultWindow_OnMouseMove_TitleName出错：" + ex.Message, true);
            }
        }
        /// <summary>
        /// Switches between maximized and normal, changes the button's icon to the matching
        /// geometry resource, and shows the waist toolbar only while maximized. FindResource throws
        /// if a key is missing, and the error is logged.
        /// </summary>
        private void MaximizeOrRestore()
        {
            try
            {
                if (WindowState != WindowState.Maximized)
                {
                    WindowState = WindowState.Maximized;
                    m_maxpath.Data = (Geometry)FindResource("UipathWindowMaximize");
                    m_waistToolbar.Visibility = Visibility.Visible;
                }
                else
                {
                    WindowState = WindowState.Normal;
                    m_maxpath.Data = (Geometry)FindResource("UipathWindowMaximize2");
                    m_waistToolbar.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("VoteResultWindow_MaximizeOrRestore出错：" + ex.Message, true);
            }
        }
        /// <summary>
        /// Keeps the toolbar in step with the window state when the size changes by other means.
        /// The icon is only set here on the maximized branch.
        /// </summary>
        private void OnSizeChanged_Window(object sender, SizeChangedEventArgs e)
        {
            try
            {
                if (WindowState == WindowState.Maximized)
                {
                    m_maxpath.Data = (Geometry)FindResource("UipathWindowMaximize");
                    m_waistToolbar.Visibility = Visibility.Visible;
                }
                else
                {
                    m_waistToolbar.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("VoteResultWindow_OnSizeChanged_Window出错：" + ex.Message, true);
            }
        }
        /// <summary>
        /// Moves the window 80 device-independent units down from its placed position once it has
        /// loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Top += 80.0;
        }
    }
}
