/*
 * Runs a whole-class answer session in a window that sits as a thin strip near the bottom of the
 * primary screen and can expand to full screen for statistics. SetData, after an optional
 * QuestionImage, lists every student as unanswered and positions the strip. Each
 * ReceviedStuQuestionInfo call moves a student to the answered panel and updates three
 * index-aligned lists: option text, answer counts and voter names. Finishing, by button or by the
 * progress bar reaching the class size, drops empty options and pushes the tallies to the
 * histogram and pie pages. Ticking option boxes sets the correct answer through RAT, which
 * refreshes the statistics and hero list; the close paths reset everything and hide the window
 * rather than closing it.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SelectQuestion.Pages;
using RalvaRia.SyreMex.Windows.InteractionWindow.Vote;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObteRix;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.PaperPenClass
{
    /// <summary>
    /// 全部作答考题窗口
    /// </summary>
    public partial class PaperPenClassAllAnsWindow : Window
    {
        #region 属性
        /// <summary>
        /// 回复考题的学生姓名
        /// </summary>
        private List<string> m_voteitempersons = new List<string>();
        /// <summary>
        /// Vote result window; CloseQuestion hides it when it is not already hidden.
        /// </summary>
        VotePersonsWindow m_vpw;

        /// <summary>
        /// 饼状图和柱状图的颜色
        /// </summary>
        private Dictionary<int, byte[]> m_colordic = new Dictionary<int, byte[]>();


        private bool m_piepress = false;

        /// <summary>
        /// 选项答案数量
        /// </summary>
        private List<int> m_AnsNum = new List<int>();
        /// <summary>
        /// 选项按钮
        /// </summary>
        private List<string> m_quesitems = new List<string>();
        /// <summary>
        /// 无线表决器考题
        /// </summary>
        private System.Drawing.Image m_questionpic;
        /// <summary>
        /// 回复学生数量
        /// </summary>
        private int m_count = 0;
        /// <summary>
        /// 选项位置列表
        /// </summary>
        private List<CheckBox> OptionsCheckBoxes = new List<CheckBox>();
        /// <summary>
        /// 统计页
        /// </summary>
        private StatisticalPage m_StatisticalPage;
        /// <summary>
        /// 英雱榜页面数据
        /// </summary>
        List<HeroInfo> m_heroInfolist = new List<HeroInfo>();

        /// <summary>
        /// 枚举选项类型
        /// </summary>
        public enum RightAnsType
        {
            /// <summary>
            /// 字母选项
            /// </summary>
            [Description("字母")]
            Letter,
            /// <summary>
            /// 对选项
            /// </summary>
            [Description("对")]
            Right,
            /// <summary>
            /// 错选项
            /// </summary>
            [Description("错")]
            Error,
            /// <summary>
            /// 默认选项
            /// </summary>
            [Description("默认选项")]
            None
        }

        /// <summary>
        /// 选项类型，在勾选之后将改变值类型
        /// </summary>
        private RightAnsType m_rat = RightAnsType.None;

        /// <summary>
        /// 禁止打开英雄榜
        /// </summary>
        private RightAnsType RAT
        {
            get
            {
                return m_rat;
            }
            // Assigning RAT, even to its current value, reruns everything below. It enables the
            // hero button unless the type is None, and shows or hides the Correct marker on the
            // displayed statistics page to match. It then rebuilds the correct-answer string from
            // the ticked boxes and recomputes correct rates on both statistics page instances and
            // the open hero list. ResetData writes m_rat directly so these effects are skipped.
            set
            {
                m_rat = value;

                m_herobtn.IsEnabled = true;
                // For Right and Error, every one of the eight option boxes, the true/false pair
                // included, is unchecked before the answer string is built below.
                switch (m_rat)
                {
                    case RightAnsType.None:
                        m_herobtn.IsEnabled = false;
                        break;
                    case RightAnsType.Letter:

                        break;
                    case RightAnsType.Right:
                    case RightAnsType.Error:

                        option_a.IsChecked = false;
                        option_b.IsChecked = false;
                        option_c.IsChecked = false;
                        option_d.IsChecked = false;
                        option_e.IsChecked = false;
                        option_f.IsChecked = false;
                        option_dui.IsChecked = false;
                        option_cuo.IsChecked = false;

                        break;
                    default:
                        break;
                }

                // StaticPage may hold an older StatisticalPage than m_StatisticalPage, because
                // SetData creates a new page on each call but only installs it while StaticPage is
                // empty.
                if (StaticPage.Content != null)
                {
                    StatisticalPage _Page = StaticPage.Content as StatisticalPage;
                    if (m_herobtn.IsEnabled)
                    {
                        _Page.Correct.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        _Page.Correct.Visibility = Visibility.Hidden;
                    }
                }
                #region 更新统计页的页面

                // The answer is the concatenated Content of every ticked box, in OptionsCheckBoxes
                // order; for example, boxes showing A and C give "AC", and no ticked box gives an
                // empty string.
                string rightans = "";
                foreach (System.Windows.Controls.CheckBox box in OptionsCheckBoxes)
                {
                    if (box.IsChecked == true)
                    {
                        rightans += box.Content.ToString();
                    }
                }
                // The question statistics window gets the same string first and synchronously,
                // before the queued page updates run.
                ManageWindows.m_staticmanagewindows.m_questionstatisticalwindow.SetLittleData(rightans);

                if (m_StatisticalPage != null)
                {
                    // The queued recalculation reads the shared option, count and answered-panel
                    // lists when it runs, not when it was queued; the number of answering students
                    // is taken as the child count of m_stupanel2.
                    m_StatisticalPage.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        try
                        {
                            m_StatisticalPage.CalculateCorrectRate(m_quesitems, m_AnsNum, rightans, m_stupanel2.Children.Count);
                        }
                        catch (Exception e)
                        {
                            InfoLog.write("更新统计页数据的过程中出现问题" + e.Message);
                        }
                    }));
                }

                // Both page instances are recalculated, so the page shown in StaticPage stays in
                // step even when it is not m_StatisticalPage.
                if (StaticPage.Content != null)
                {
                    this.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        try
                        {
                            ((StatisticalPage)StaticPage.Content).CalculateCorrectRate(m_quesitems, m_AnsNum, rightans, m_stupanel2.Children.Count);

                        }
                        catch (Exception e)
                        {
                            InfoLog.write("更新统计页数据的过程中出现问题" + e.Message);
                        }
                    }));
                }
                // The hero list is only refreshed while it is visible; a hidden or never-opened
                // list is left alone.
                if (m_herosList != null && m_herosList.Visibility == Visibility.Visible)
                {
                    m_herosList.ReFreshData(rightans);
                }
                #endregion
            }
        }
        /// <summary>
        /// 设置图片
        /// </summary>
        public System.Drawing.Image QuestionImage
        {
            // Read only by SetData, so it must be set before that call to be shown; SetData passes
            // it on after casting it with as to Bitmap.
            set
            {
                m_questionpic = value;
            }
        }
        /// <summary>
        /// 判断是否双击击的字段
        /// </summary>
        private bool m_doubleclick = false;

        /// <summary>
        /// 保存当前之前请求的是做题模式还是答题模式
        /// </summary>
        private PaperPenAnswerTypeEnum m_paperPenAnswerType = PaperPenAnswerTypeEnum.Select;

        /// <summary>
        /// 饼状图超图
        /// </summary>
        PiePage m_PiePage = new PiePage();
        /// <summary>
        /// 柱状图超图
        /// </summary>
        HistogramPage m_HistogramPage = new HistogramPage();

        /// <summary>
        /// 英雄榜窗口
        /// </summary>
        public HerosListWindow m_herosList;

        #endregion

        #region 方法
        /// <summary>
        /// 构造函数
        /// </summary>
        public PaperPenClassAllAnsWindow()
        {
            InitializeComponent();

            // A failure to load the icon is swallowed so that construction continues.
            try
            {
                //   图标URI路径，绝对路径

                this.Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception e)
            {
            }

            // ResetData runs before the chart pages are given this window as parent, so their
            // ClearData calls happen first; it also fills OptionsCheckBoxes, which RAT and the
            // hero button depend on.
            ResetData();
            m_PiePage.SetParent(this);
            m_HistogramPage.SetParent(this);

        }
        /// <summary>
        /// 鼠标点击窗口标题事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonDown_TitleLable(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove needs the left button to be held, so the ButtonState check keeps it
                // from being called otherwise; the maximized check keeps a full-screen window in
                // place.
                if (e.ButtonState == MouseButtonState.Pressed && WindowState != WindowState.Maximized)
                {
                    DragMove();
                }
            }
            catch (Exception oe)
            {
                InfoLog.write("PaperPenWindow.OnMouseLeftButtonDown_TitleLable:异常:" + oe.Message);
            }
        }
        /// <summary>
        /// 鼠标点击窗口titlelable控件，并且移动，双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseMove_Titlelabel(object sender, MouseEventArgs e)
        {
            try
            {
                // A move with the button held after a double click only clears the double-click
                // flag; no drag is started here.
                if (e.LeftButton == MouseButtonState.Pressed && m_doubleclick == true)
                {
                    m_doubleclick = false;
                }
            }
            catch (Exception oe)
            {
                InfoLog.write("PaperPenWindow.OnMouseMove_Titlelabel:异常" + oe.Message);
            }
        }
        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="paperPenAnswerType"></param>
        public void SetData(PaperPenAnswerTypeEnum paperPenAnswerType)
        {
            try
            {
                // Without a question image, the tips label is collapsed for the two classroom
                // types checked here; otherwise it keeps its current visibility.
                if (m_questionpic != null)
                {
                    m_questionimage.Source = ManageWindows.BitmapToBitmapImage(m_questionpic as Bitmap);
                }
                else
                {
                    if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                    {
                        m_TipsLab.Visibility = Visibility.Collapsed;
                    }
                }

                // The mode is remembered so that OnClick_FinishQuesBtn can decide which option
                // boxes to hide.
                this.m_paperPenAnswerType = paperPenAnswerType;
                // All eight option boxes are made visible again, undoing the collapsing done by a
                // previous finish.
                option_a.Visibility = Visibility.Visible;
                option_b.Visibility = Visibility.Visible;
                option_c.Visibility = Visibility.Visible;
                option_d.Visibility = Visibility.Visible;
                option_e.Visibility = Visibility.Visible;
                option_f.Visibility = Visibility.Visible;
                option_dui.Visibility = Visibility.Visible;
                option_cuo.Visibility = Visibility.Visible;

                // The progress maximum is the class size, so when the reply count reaches it,
                // OnValueChanged_PersonProgress finishes the session automatically; a class of N
                // students starts at 0/N.
                m_personprogress.Maximum = SysInfoData.m_staticsysinfodata.m_allstulist.Count;
                m_personprogress.Value = 0;
                m_personblock.Text = @"0/" + SysInfoData.m_staticsysinfodata.m_allstulist.Count;
                // The dictionary is cleared before the fourteen entries with keys 1 to 14 are
                // added, because Dictionary.Add throws on an existing key and SetData can run for
                // many sessions.
                m_colordic.Clear();
                m_colordic.Add(1, new byte[] { 71, 194, 194 });
                m_colordic.Add(2, new byte[] { 209, 117, 117 });
                m_colordic.Add(3, new byte[] { 117, 209, 209 });
                m_colordic.Add(4, new byte[] { 194, 71, 71 });
                m_colordic.Add(5, new byte[] { 153, 102, 51 });
                m_colordic.Add(6, new byte[] { 153, 51, 102 });
                m_colordic.Add(7, new byte[] { 153, 51, 153 });
                m_colordic.Add(8, new byte[] { 153, 153, 51 });
                m_colordic.Add(9, new byte[] { 102, 51, 153 });
                m_colordic.Add(10, new byte[] { 51, 153, 51 });
                m_colordic.Add(11, new byte[] { 51, 51, 153 });
                m_colordic.Add(12, new byte[] { 51, 153, 102 });
                m_colordic.Add(13, new byte[] { 51, 102, 153 });
                m_colordic.Add(14, new byte[] { 51, 153, 153 });
                //发送时间
                SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                // Both panels are rebuilt from the full student list, as in ResetData, so every
                // student starts unanswered with a time of 0.0 seconds.
                m_stupanel1.Children.Clear();
                m_stupanel2.Children.Clear();
                foreach (StudentInfo staffpersonal in SysInfoData.m_staticsysinfodata.m_allstulist)
                {
                    StuNameAndTimeItem examTimeButton = new StuNameAndTimeItem()
                    {
                        StuName = staffpersonal.Student_Name,
                        StuTime = @"0.0秒",
                        Margin = new Thickness(0, 0, 14, 14)
                    };
                    m_stupanel1.Children.Add(examTimeButton);
                }

                // The panel headings carry the counts, and ReceviedStuQuestionInfo rewrites them
                // after each move.
                text1.Text = "未提交答案的学生(" + m_stupanel1.Children.Count + "人)";

                text2.Text = "已提交答案的学生(" + m_stupanel2.Children.Count + "人)";

                // A new statistics page is created on each call, but it only becomes the displayed
                // content while StaticPage is still empty; otherwise the first page stays
                // displayed and RAT updates both.
                m_StatisticalPage = new StatisticalPage(m_HistogramPage, m_PiePage);
                if (StaticPage.Content == null)
                {
                    StaticPage.Content = m_StatisticalPage;
                }

                //统计页高度
                ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Height = 60;
                // The window registered in ManageWindows becomes a 60-pixel strip 10 pixels wider
                // than the primary screen; with Left at -5, it overhangs each side by 5 pixels.
                ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Width = SystemParameters.PrimaryScreenWidth + 10;

                if (ManageWindows.m_staticmanagewindows.m_mainwindow != null && ManageWindows.m_staticmanagewindows.m_mainwindow.IsDeskTop)
                {
                    // In desktop mode the strip's Top is 95 pixels above the screen height,
                    // otherwise 55; on a 1080-pixel screen, Top is 985 or 1025.
                    ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Top = SystemParameters.PrimaryScreenHeight - 95;
                }
                else
                {
                    ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Top = SystemParameters.PrimaryScreenHeight - 55;
                }
                ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Left = -5;
            }
            catch (Exception oe)
            {
                InfoLog.write("PaperPenClassAllAnsWindow.SetData:异常" + oe.Message);
            }
        }

        /// <summary>
        /// 变换位置
        /// </summary>
        public void ChangeLocation()
        {
            // Applies the same placement rule as SetData, but only Top changes; width, height and
            // Left are kept.
            if (ManageWindows.m_staticmanagewindows.m_mainwindow != null && ManageWindows.m_staticmanagewindows.m_mainwindow.IsDeskTop)
            {
                ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Top = SystemParameters.PrimaryScreenHeight - 95;
            }
            else
            {
                ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Top = SystemParameters.PrimaryScreenHeight - 55;
            }
        }

        /// <summary>
        /// 结束答题按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnClick_FinishQuesBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing is finished while no answer has been recorded: an alert is shown and the
                // method returns, leaving the lists and buttons untouched.
                if (m_heroInfolist.Count == 0)
                {
                    DsAlertWindow askw = new DsAlertWindow("提示", "已经有学生回复了，请停止答题", "确定");
                    askw.ShowDialog();
                    return;
                }
                // Options nobody chose are removed from all three aligned lists. The loop walks
                // backwards so that removing index i does not shift indices still to be visited;
                // for counts [2,0,1], the middle entry goes and [2,1] remains.
                for (int i = m_quesitems.Count - 1; i >= 0; i--)
                {
                    if (m_AnsNum[i] == 0)
                    {
                        m_quesitems.RemoveAt(i);
                        m_AnsNum.RemoveAt(i);
                        m_voteitempersons.RemoveAt(i);
                    }
                }
                // The finish button gives way to the statistics button, the hero button and the
                // option panel, which ResetData hides again.
                m_finishquestionbtn.Visibility = Visibility.Collapsed;

                m_statisticalbtn.Visibility = Visibility.Visible;
                m_herobtn.Visibility = Visibility.Visible; ;
                m_selectionspanel.Visibility = Visibility.Visible;
                HandWriteBoardTool.m_HandWriteBoardTool.EndAnswer();
                // The commas that separate voter entries are removed before charting, so
                // ",S1：,S2：" becomes "S1：S2：".
                for (int i = 0; i < m_voteitempersons.Count; i++)
                {
                    m_voteitempersons[i] = m_voteitempersons[i].Replace(",", "");
                }
                m_HistogramPage.UpdateChart(m_quesitems, m_AnsNum, true, m_voteitempersons);
                m_PiePage.UpdateChart(m_quesitems, m_AnsNum, true, m_voteitempersons);

                // In Select mode, option_a through option_f are collapsed and the person grid gets
                // a right margin of 430; in any other mode, the two true/false boxes are collapsed
                // and the margin is 550.
                if (m_paperPenAnswerType == PaperPenAnswerTypeEnum.Select)
                {
                    option_a.Visibility = Visibility.Collapsed;
                    option_b.Visibility = Visibility.Collapsed;
                    option_c.Visibility = Visibility.Collapsed;
                    option_d.Visibility = Visibility.Collapsed;
                    option_e.Visibility = Visibility.Collapsed;
                    option_f.Visibility = Visibility.Collapsed;
                    m_personGrid.Margin = new Thickness(0, 0, 430, 0);
                }
                else
                {
                    option_dui.Visibility = Visibility.Collapsed;
                    option_cuo.Visibility = Visibility.Collapsed;
                    m_personGrid.Margin = new Thickness(0, 0, 550, 0);
                }

                //复制学生名单列表
                List<StuNameAndTimeItem> item1 = new List<StuNameAndTimeItem>();
                List<StuNameAndTimeItem> item2 = new List<StuNameAndTimeItem>();

                foreach (StuNameAndTimeItem item in m_stupanel1.Children)
                {
                    StuNameAndTimeItem _item = new StuNameAndTimeItem()
                    {
                        StuName = item.StuName,
                        StuTime = item.StuTime,
                        StuSubCondition = item.StuSubCondition,
                        Margin = new Thickness(0, 0, 14, 14)
                    };
                    item1.Add(_item);
                }

                foreach (StuNameAndTimeItem item in m_stupanel2.Children)
                {
                    StuNameAndTimeItem _item = new StuNameAndTimeItem()
                    {
                        StuName = item.StuName,
                        StuTime = item.StuTime,
                        StuSubCondition = item.StuSubCondition,
                        Margin = new Thickness(0, 0, 14, 14)
                    };
                    item2.Add(_item);
                }

                // Only the answered students are passed to the histogram and pie pages.
                m_HistogramPage.UpdateVoteList(item2);
                m_PiePage.UpdateVoteList(item2);
                // For the two classroom types checked here, the timer window is closed as the
                // session ends.
                if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                {
                    ManageWindows.m_staticmanagewindows.m_timerWindow.OnMouseClickCloseBtn(null, null);
                }
            }
            catch (Exception oe)
            {
                InfoLog.write("PaperPenClassAllAnsWindow.OnClick_FinishQuesBtn:异常" + oe.Message);
            }
        }


        /// <summary>
        /// 关闭按钮事件，会向后台发哦送主动关闭消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickCloseBtn_Close(object sender, RoutedEventArgs e)
        {
            try
            {
                // The confirm dialog is registered as the shared alert window, so CloseQuestion
                // can close it if the question is closed from elsewhere while the dialog is open.
                DsConfirmWindow dcfw = new DsConfirmWindow("考试正在结束，是否关闭试题并进行数据处理？", "提示", "确定");
                ManageWindows.m_staticmanagewindows.m_alertwindow = dcfw;
                dcfw.ShowDialog();
                // Only a confirmed dialog closes the session; the dialog itself is closed either
                // way.
                if (dcfw.Sure)
                {
                    CloseAllAnswerWindows();
                }

                dcfw.Close();
            }
            catch (Exception oe)
            {
                InfoLog.write("PaperPenClassAllAnsWindow.OnMouseClickCloseBtn_Close:异常" + oe.Message);
            }
        }

        /// <summary>
        /// 关闭全部作答考题窗口
        /// </summary>
        public void CloseAllAnswerWindows()
        {
            //点击关闭事件触发
            if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
            {
                // For these two classroom types, the hand-writing board answer is ended here as
                // well, not only on finish.
                HandWriteBoardTool.m_HandWriteBoardTool.EndAnswer();
            }
            // The expanded-view rectangle and title are hidden and the data is reset before
            // hiding, so the window is already in its strip layout when it is next shown.
            m_rect.Visibility = Visibility.Hidden;
            m_titleLab.Visibility = Visibility.Hidden;
            ResetData();
            this.InvalidateMeasure();
            this.UpdateLayout();
            DispatcherHelper.DoEvents();

            // Hiding goes through Dispatcher.Invoke, which waits for it to complete before the
            // other windows are closed.
            this.Dispatcher.Invoke(new Action(delegate
            {
                this.Hide();
            }));
            if (ManageWindows.m_staticmanagewindows.m_questionstatisticalwindow.Visibility == Visibility.Visible)
                ManageWindows.m_staticmanagewindows.m_questionstatisticalwindow.HideWindow();

            if (m_herosList != null && m_herosList.Visibility == Visibility.Visible)
            {
                m_herosList.Close();
            }
            // ClickQuestion(0) and the timer close run on every close, whatever the classroom
            // type.
            ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
            ManageWindows.m_staticmanagewindows.m_timerWindow.OnMouseClickCloseBtn(null, null);

            // The statistics button text is its toggle state, so it is restored to the exact text
            // OnClick_Statisticalbtn expects for the collapsed view, including the space.
            m_statisticalbtn.Content = "统 计";
            // The window returns to the same strip geometry that SetData sets.
            if (ManageWindows.m_staticmanagewindows.m_mainwindow != null && ManageWindows.m_staticmanagewindows.m_mainwindow.IsDeskTop)
            {
                ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Top = SystemParameters.PrimaryScreenHeight - 95;
            }
            else
            {
                ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Top = SystemParameters.PrimaryScreenHeight - 55;
            }
            ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Left = -5;
            ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Height = 60;
            ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Width = SystemParameters.PrimaryScreenWidth + 10;
            this.UpdateLayout();
            DispatcherHelper.DoEvents();
        }

        /// <summary>
        /// 提交学生考题信息
        /// </summary>
        /// <param name="ResoponsTime"></param>
        /// <param name="vs"></param>
        public void ReceviedStuQuestionInfo(double ResoponsTime, List<string> vs = null)
        {
            try
            {
                // vs must hold the student name at index 0 and the chosen option at index 1; when
                // it is null or shorter, the indexing throws and the catch only logs, so nothing
                // is recorded.
                var name = "";

                string choose = "";

                name = vs[0];
                choose = vs[1];

                // A resubmission replaces the student's earlier hero entry, so the list keeps one
                // entry per name with the latest answer and time. The break right after Remove
                // ends the foreach before the changed list is enumerated again.
                foreach (HeroInfo item in m_heroInfolist)
                {
                    if (item.StuName == name)
                    {   //存在相同，移除相同的加入新数据，
                        m_heroInfolist.Remove(item);
                        break;
                    }
                }
                HeroInfo heroInfo = new HeroInfo()
                {
                    StuName = name,
                    StuAns = choose,
                    StuAnsTime = ResoponsTime
                };

                m_heroInfolist.Add(heroInfo);

                // Panel updates are queued to the UI thread, while the tallies below are updated
                // at once on the calling thread.
                this.Dispatcher.BeginInvoke(new Action(delegate
                {
                    try
                    {
                        // A student already in the answered panel only gets a new time, and the
                        // return skips the reply count, so a resubmission does not raise the
                        // progress.
                        foreach (StuNameAndTimeItem item in m_stupanel2.Children)
                        {
                            if (item.StuName == name)
                            {
                                item.StuTime = ResoponsTime.ToString() + @"秒";
                                return;
                            }
                        }

                        // A first submission marks the item as submitted and moves it from the
                        // unanswered panel to the answered one; the break avoids enumerating the
                        // collection after it has changed.
                        foreach (StuNameAndTimeItem item in m_stupanel1.Children)
                        {
                            if (item.StuName == name)
                            {
                                item.StuSubCondition = true;
                                item.StuTime = ResoponsTime.ToString() + @"秒";

                                m_stupanel1.Children.Remove(item);
                                m_stupanel2.Children.Add(item);
                                break;
                            }
                        }
                        // The count rises once for each queued update that reaches here, which
                        // includes a name found in neither panel. Setting the progress value can
                        // trigger the automatic finish.
                        m_count++;
                        m_personblock.Text = @"回复:" + m_count + @"/" + SysInfoData.m_staticsysinfodata.m_allstulist.Count;
                        m_personprogress.Value = m_count;
                        text1.Text = "未提交答案的学生(" + m_stupanel1.Children.Count + "人)";
                        text2.Text = "已提交答案的学生(" + m_stupanel2.Children.Count + "人)";
                    }
                    catch (Exception e)
                    {
                        InfoLog.write("更新统计页数据的过程中出现问题" + e.Message);
                    }
                }));

                // Worked case with lists ["A","C"], counts [2,1] and voters [",S1：,S2：", ",S3："].
                // If S1 now submits C, the first loop strips ",S1：" from index 0 and lowers that
                // count to 1; the second loop raises C to 2 and appends ",S1：" there.
                bool hase = false;

                for (int i = 0; i < m_voteitempersons.Count; i++)
                {
                    // The marker is the name between a comma and a full-width colon, and only the
                    // first entry holding it is changed.
                    if (m_voteitempersons[i].ToString().Contains("," + name + "："))
                    {
                        m_voteitempersons[i] = m_voteitempersons[i].Replace("," + name + "：", "");

                        m_AnsNum[i] = m_AnsNum[i] - 1;
                        break;
                    }
                }

                // Every option whose text equals the choice is incremented, and hase records
                // whether any such option existed.
                for (int i = 0; i < m_quesitems.Count; i++)
                {
                    if (choose == m_quesitems[i].ToString())
                    {
                        m_AnsNum[i] = m_AnsNum[i] + 1;
                        m_voteitempersons[i] += "," + name + "：";
                        hase = true;
                    }
                }
                // For a new option, a choice of B is turned into 对 for the placement comparison
                // below and turned back into B just before it is stored, so the stored text stays
                // B.
                if (hase == false)
                {
                    if (choose == "B")
                    {
                        choose = "对";
                    }

                    bool insert = false;

                    // The new option goes in front of the first existing option that
                    // string.Compare ranks after it; with ["A","C","E"], a choice of D is inserted
                    // at index 2. The insert flag stops further inserts as the loop continues over
                    // the grown list.
                    for (int i = 0; i < m_quesitems.Count; i++)
                    {
                        if (string.Compare(choose, m_quesitems[i].ToString()) < 0 && insert == false)
                        {
                            // A choice of 其他 leaves the loop without inserting, so the block below
                            // appends it at the end.
                            if (choose == "其他")
                            {
                                break;
                            }
                            else if (choose == "对")
                            {
                                choose = "B";
                            }
                            m_quesitems.Insert(i, choose);
                            m_voteitempersons.Insert(i, "," + name + "：");
                            m_AnsNum.Insert(i, 1);
                            insert = true;
                        }
                    }
                    // A choice that ranks after every existing option, or is 其他, is appended with
                    // a count of 1.
                    if (insert == false)
                    {
                        if (choose == "对")
                            choose = "B";
                        m_quesitems.Add(choose);
                        m_voteitempersons.Add("," + name + "：");
                        m_AnsNum.Add(1);
                    }
                }
            }
            catch (Exception oe)
            {
                System.Diagnostics.Trace.WriteLine(oe.Message);
                InfoLog.write("PaperPenClassAllAnsWindow.ReceviedStuQuestionInfo:异常" + oe.Message);
            }
        }

        /// <summary>
        /// 重置数据
        /// </summary>
        private void ResetData()
        {
            try
            {
                // Sets the common starting state used by the constructor, CloseAllAnswerWindows
                // and CloseQuestion: reply count zero, lists empty, only the finish button showing
                // and the statistics view collapsed.
                m_count = 0;

                m_scr.ScrollToTop();

                m_imageover.Visibility = Visibility.Collapsed;
                m_voteitempersons.Clear();
                m_quesitems.Clear();
                m_AnsNum.Clear();

                m_finishquestionbtn.Visibility = Visibility.Visible;

                m_statisticalbtn.Visibility = Visibility.Collapsed;
                m_herobtn.Visibility = Visibility.Collapsed;
                popAbout.IsOpen = false;
                m_selectionspanel.Visibility = Visibility.Collapsed;
                StaticPage.Visibility = Visibility.Collapsed;

                //类型设置
                m_rat = RightAnsType.None;
                m_heroInfolist.Clear();

                // OptionsCheckBoxes is rebuilt in a fixed order, letter boxes first and then the
                // true/false pair, and this is the order the answer string is built in. Clearing
                // first keeps repeated resets from adding duplicates.
                OptionsCheckBoxes.Clear();
                OptionsCheckBoxes.Add(option_a);
                OptionsCheckBoxes.Add(option_b);
                OptionsCheckBoxes.Add(option_c);
                OptionsCheckBoxes.Add(option_d);
                OptionsCheckBoxes.Add(option_e);
                OptionsCheckBoxes.Add(option_f);
                OptionsCheckBoxes.Add(option_dui);
                OptionsCheckBoxes.Add(option_cuo);

                // All boxes start unticked, so no correct answer is set for the next session.
                foreach (CheckBox box in OptionsCheckBoxes)
                {
                    box.IsChecked = false;
                }

                // The question statistics window is only reset when the ManageWindows instance
                // exists.
                if (ManageWindows.m_staticmanagewindows != null)
                {
                    ManageWindows.m_staticmanagewindows.m_questionstatisticalwindow.ResetData();
                }

                m_stupanel1.Children.Clear();
                m_stupanel2.Children.Clear();

                foreach (StudentInfo staffpersonal in SysInfoData.m_staticsysinfodata.m_allstulist)
                {
                    StuNameAndTimeItem examTimeButton = new StuNameAndTimeItem()
                    {
                        StuName = staffpersonal.Student_Name,
                        StuTime = @"0.0秒",
                        Margin = new Thickness(0, 0, 14, 14)
                    };
                    m_stupanel1.Children.Add(examTimeButton);
                }
                // The chart pages are cleared, and the person grid returns to the right margin of
                // 150 used before any finish.
                m_HistogramPage.ClearData();
                m_PiePage.ClearData();
                m_personprogress.Value = 0;
                m_personGrid.Margin = new Thickness(0, 0, 150, 0);
                this.UpdateLayout();
                DispatcherHelper.DoEvents();
            }
            catch (Exception oe)
            {
                InfoLog.write("PaperPenClassAllAnsWindow.ResetData:异常" + oe.Message);
            }
        }

        /// <summary>
        /// 关闭考题
        /// </summary>
        public void CloseQuestion()
        {
            try
            {
                // The work is queued on the main window's dispatcher, so this method returns
                // before the windows are actually hidden.
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(delegate
                 {
                     try
                     {
                         //投票结果关闭
                         if (m_vpw != null && m_vpw.Visibility != Visibility.Hidden)
                         {
                             m_vpw.Hide();
                         }
                         //隐藏全屏图片窗口
                         if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                         {
                             ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                         }
                         // Closes whichever alert window was last registered in ManageWindows,
                         // such as the confirm dialog from the close button.
                         if (ManageWindows.m_staticmanagewindows.m_alertwindow != null)
                         {
                             ManageWindows.m_staticmanagewindows.m_alertwindow.Close();
                         }
                         if (m_herosList != null && m_herosList.Visibility == Visibility.Visible)
                         {
                             m_herosList.Close();
                         }
                         // Here Hide comes before ResetData, the reverse of CloseAllAnswerWindows,
                         // and this path neither restores the strip geometry nor closes the timer
                         // window.
                         Hide();
                         ResetData();
                         ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
                     }
                     catch (Exception e)
                     {
                         InfoLog.write("PaperPenClassAllAnsWindow.CloseQuestion:异常" + e.Message);
                     }
                 }));
            }
            catch (Exception oe)
            {
                System.Diagnostics.Trace.WriteLine(oe.Message);
                InfoLog.write("StudentPenAnswerWindow.CloseAnswerWindow:异常" + oe.Message);
            }
        }
        /// <summary>
        /// 隐藏窗口
        /// </summary>
        public void HideWindow()
        {
            // Behaves exactly as CloseQuestion, including its deferred execution.
            CloseQuestion();
        }
        /// <summary>
        /// 关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            try
            {
                // Every close request is cancelled, so the window instance survives and is reused;
                // the session-closing methods hide it instead.
                e.Cancel = true;
            }
            catch (Exception oe)
            {
                InfoLog.write("PaperPenClassAllAnsWindow.OnWindowClosing:异常" + oe.Message);
            }

        }

        /// <summary>
        /// 鼠标点击最大化按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
        {
            MaximizeOrRestore();
        }

        /// <summary>
        /// 鼠标点击最小化按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                WindowState = WindowState.Minimized;
            }
            catch (Exception oe)
            {
                InfoLog.write("PaperPenClassAllAnsWindow.OnMouseClickMinBtn:异常" + oe.Message);
            }
        }

        /// <summary>
        /// 鼠标双击标题事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseDoubleClick_TitleLable(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The flag set after toggling is cleared by the next move over the title with the
                // left button held.
                MaximizeOrRestore();
                m_doubleclick = true;
            }
            catch (Exception oe)
            {
                InfoLog.write("PaperPenClassAllAnsWindow.OnMouseDoubleClick_TitleLable:异常" + oe.Message);
            }
        }

        /// <summary>
        /// 改变窗口大小事件
        /// </summary>
        private void MaximizeOrRestore()
        {
            try
            {
                // The maximize button's icon geometry is swapped to match the new state;
                // FindResource throws when a key is missing, and the catch logs it.
                if (WindowState != WindowState.Maximized)
                {
                    WindowState = WindowState.Maximized;
                    m_maxpath.Data = (Geometry)this.FindResource("RestoreGeometry");
                }
                else
                {
                    WindowState = WindowState.Normal;
                    m_maxpath.Data = (Geometry)this.FindResource("MaximizeGeometry");
                }
            }
            catch (Exception oe)
            {
                InfoLog.write("PaperPenClassAllAnsWindow.MaximizeOrRestore:异常" + oe.Message);
            }
        }

        /// <summary>
        /// 值改改变事件——进度条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnValueChanged_PersonProgress(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // Reaching the maximum means the reply count equals the class size, so the session
                // is finished as if the finish button were clicked, with null sender and
                // arguments.
                if (e.NewValue == m_personprogress.Maximum)
                {
                    OnClick_FinishQuesBtn(null, null);
                }
            }
            catch (Exception oe)
            {
                InfoLog.write("PaperPenClassAllAnsWindow.OnValueChanged_PersonProgress:异常" + oe.Message);
            }
        }

        /// <summary>
        /// 单击统计按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_Statisticalbtn(object sender, RoutedEventArgs e)
        {
            // The button's text doubles as the view state: 统 计 expands, 返回答题 collapses, and any
            // other text does nothing. The as cast expects the sender to be a Button.
            Button senderbtn = sender as Button;

            if (senderbtn.Content.ToString() == "统 计")
            {
                try
                {

                    // The expanded view covers the primary screen with a 5-pixel overhang on every
                    // side, shows the statistics page and switches the text to the collapse label.
                    m_rect.Visibility = Visibility.Visible;
                    ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Width = SystemParameters.PrimaryScreenWidth + 10;
                    ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Height = SystemParameters.PrimaryScreenHeight + 10;
                    ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Top = -5;
                    ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Left = -5;
                    m_titleLab.Visibility = Visibility.Visible;
                    senderbtn.Content = "返回答题";
                    StaticPage.Visibility = Visibility.Visible;
                }
                catch (Exception oe)
                {
                    InfoLog.write("PaperPenClassAllAnsWindow.OnClick_Statisticalbtn:异常." + oe.Message);
                }
            }
            else if (senderbtn.Content.ToString() == "返回答题")
            {
                try
                {
                    m_rect.Visibility = Visibility.Hidden;
                    m_titleLab.Visibility = Visibility.Hidden;
                    // Collapsing restores the bottom strip geometry used by SetData and hides the
                    // statistics page.
                    ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Height = 60;
                    ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Width = SystemParameters.PrimaryScreenWidth + 10;
                    if (ManageWindows.m_staticmanagewindows.m_mainwindow != null && ManageWindows.m_staticmanagewindows.m_mainwindow.IsDeskTop)
                    {
                        ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Top = SystemParameters.PrimaryScreenHeight - 95;
                    }
                    else
                    {
                        ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Top = SystemParameters.PrimaryScreenHeight - 55;
                    }
                    ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Left = -5;
                    senderbtn.Content = "统 计";
                    StaticPage.Visibility = Visibility.Collapsed;
                }
                catch (Exception oe)
                {
                    InfoLog.write("PaperPenClassAllAnsWindow.OnClick_Statisticalbtn:异常." + oe.Message);
                }
            }
        }

        /// <summary>
        /// 单击英雄榜按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_Herobtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // The correct answer is built the same way as in RAT, from the ticked boxes in
                // list order.
                string right = "";
                foreach (CheckBox box in OptionsCheckBoxes)
                {
                    if (box.IsChecked == true)
                    {
                        right += box.Content.ToString();
                    }
                }
                // The new window is kept in m_herosList so that RAT can refresh it and the close
                // paths can close it; ShowDialog blocks until it closes, with this window as
                // owner.
                m_herosList = new HerosListWindow(right, m_heroInfolist, false);
                m_herosList.Owner = this;
                popAbout.IsOpen = false;
                m_herosList.ShowDialog();
            }
            catch (Exception oe)
            {
                InfoLog.write("PaperPenClassAllAnsWindow.OnClick_Herobtn点击英雄榜后出现问题" + oe.Message);
            }
        }

        #region 选项改变后，
        private void OnChecked_Letter(object sender, RoutedEventArgs e)
        {
            // Ticking the box showing 其他 unticks option_dui, and ticking the one showing B unticks
            // option_cuo, before the type is set to Letter.
            if (((System.Windows.Controls.CheckBox)sender).Content.ToString() == "其他")
            {
                option_dui.IsChecked = false;
            }
            else if (((System.Windows.Controls.CheckBox)sender).Content.ToString() == "B")
            {
                option_cuo.IsChecked = false;
            }
            RAT = RightAnsType.Letter; ;
        }

        private void OnChecked_Right(object sender, RoutedEventArgs e)
        {
            // Right and Error both make the RAT setter untick all eight boxes.
            RAT = RightAnsType.Right;
        }

        private void OnChecked_Error(object sender, RoutedEventArgs e)
        {
            RAT = RightAnsType.Error;
        }
        /// <summary>
        /// 选项没选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUnchecked_Options(object sender, RoutedEventArgs e)
        {
            try
            {
                // If any box is still ticked, RAT is reassigned its own value only to rerun the
                // setter's refresh with the reduced answer. When none is left, the type becomes
                // None, which disables the hero button.
                foreach (CheckBox box in OptionsCheckBoxes)
                {
                    if (box.IsChecked == true)
                    {
                        RAT = RAT;
                        return;
                    }
                }
                RAT = RightAnsType.None;
            }
            catch (Exception oe)
            {
                InfoLog.write("PaperPenClassAllAnsWindow.OnUnchecked_Options选项没被选中的按钮" + oe.Message);
            }
        }


        #endregion

        #region 关闭弹出框

        private void OnClick_Popup(object sender, RoutedEventArgs e)
        {
            // Closes the submission-details popup.
            popAbout.IsOpen = false;
        }
        #endregion

        /// <summary>
        /// 将打开的状态切换，同时禁止弹出框出现。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void M_personprogress_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Clicking the progress bar toggles the submission-details popup, the same toggle
                // as M_SubmissionDetailsbtn_Click.
                if (popAbout.IsOpen)
                {
                    popAbout.IsOpen = false;
                }
                else
                {
                    popAbout.IsOpen = true;
                }
            }
            catch (Exception oe)
            {
                InfoLog.write("PaperPenClassAllAnsWindow.M_personprogress_MouseDown 触发弹出框:异常" + oe.Message);
            }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The subscription is added on each Loaded event; the handler only closes the popup.
            ManageWindows.m_staticmanagewindows.SchoolTeachingStateChangedHandler += M_staticmanagewindows_SchoolTeachingStateChangedHandler;
        }
        /// <summary>
        /// 更改模式取消弹出框
        /// </summary>
        /// <param name="targetMode"></param>
        private void M_staticmanagewindows_SchoolTeachingStateChangedHandler(string targetMode)
        {
            try
            {

                // Switching to the SchoolStandBook mode closes an open popup; other modes leave it
                // as it is.
                if (targetMode == "SchoolStandBook" && popAbout.IsOpen)
                {
                    popAbout.IsOpen = false;
                }
            }
            catch (Exception oe)
            {
                InfoLog.write("PaperPenClassAllAnsWindow.M_staticmanagewindows_SchoolTeachingStateChangedHandler:异常" + oe.Message);
            }
        }

        private void M_SubmissionDetailsbtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Toggles the popup the same way as clicking the progress bar.
                if (popAbout.IsOpen)
                {
                    popAbout.IsOpen = false;
                }
                else
                {
                    popAbout.IsOpen = true;
                }
            }
            catch (Exception oe)
            {
                InfoLog.write("PaperPenClassAllAnsWindow.OnClick_SubmissionDetailsbtn:" + oe.Message);
            }
        }
        #endregion
    }
}
