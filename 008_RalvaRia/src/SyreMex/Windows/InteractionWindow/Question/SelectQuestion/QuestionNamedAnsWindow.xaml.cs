/*
 * Runs the teacher-side window for a named-answer question. It shows the question image and an
 * optional answer text, and it lets the teacher pick students in a shared selection dialog. Each
 * round adds an answer card to a stack panel. The window announces rounds and closing to students
 * by publishing MQTT messages on three topics. It fills in answers arriving as JSON by matching a
 * round number and a student name. The window is reused rather than closed, so ResetData returns
 * it to its empty state each time it is hidden. The child count of m_stupanel is the round counter
 * that outgoing messages and incoming answers both depend on.
 */
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObteRix;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.Question.SelectQuestion
{
    /// <summary>
    /// 命名回答窗口
    /// </summary>
    public partial class QuestionNamedAnsWindow : Window
    {
        #region 成员变量

        /// <summary>
        /// 题目图片
        /// </summary>
        private System.Drawing.Image m_questionpic;

        /// <summary>
        /// 是否显示答案
        /// </summary>
        private Boolean m_isshowans;

        /// <summary>
        /// 答题次数
        /// </summary>
        private int m_answertime;

        /// <summary>
        /// 是否是双击按钮
        /// </summary>
        private Boolean m_doubleclick;

        #endregion 成员变量

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public QuestionNamedAnsWindow()
        {
            // InitializeComponent must run first, because ResetData and the rest of the class use
            // the named controls it creates.
            InitializeComponent();

            try
            {
                // Puts the window into its empty state. If this or the icon URI throws, the error
                // is only logged and the window is still constructed.
                ResetData();
                //设置程序图标
                Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri(DSUtil.StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (System.Exception ex)
            {
                InfoLog.write("命名回答窗口加载报错:" + ex.Message, true);
            }
        }

        #endregion 构造函数

        #region 外部属性

        /// <summary>
        /// 右边要显示的文本
        /// </summary>
        public string RightText
        {
            // SetData compares this label's text with an empty string to decide whether the answer
            // button is shown at all.
            get { return this.m_rightlab.Content.ToString(); }
            set { this.m_rightlab.Content = value; }
        }

        /// <summary>
        /// 图片
        /// </summary>
        public System.Drawing.Image QuestionImage
        {
            // This setter is write-only and only stores the image. The image is converted and
            // displayed only when SetData runs or when the teacher clicks it, so set it before
            // calling SetData.
            set
            {
                m_questionpic = value;
            }
        }

        #endregion 外部属性

        #region 窗口事件

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            try
            {
                // Every close request is cancelled so this single instance survives. The close
                // button, HideWindow and CloseQuestion hide it instead, and later questions reuse
                // it.
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("命名回答窗口关闭窗口报错" + ex.Message, true);
            }
        }

        /// <summary>
        /// 窗口拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonDown_Titlelab(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove needs the left button to be down, and it is skipped while maximized so
                // a maximized window cannot be dragged off its layout.
                if (e.ButtonState == MouseButtonState.Pressed && this.WindowState != WindowState.Maximized)
                {
                    this.DragMove();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("命名回答窗口拖动窗口报错" + ex.Message, true);
            }
        }

        /// <summary>
        /// 用户在最大化时拖动恢复窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseMove_Titlelab(object sender, MouseEventArgs e)
        {
            try
            {
                // Clears the flag that OnMouseDoubleClick_Titlelab sets, once the left button is
                // held while the mouse moves over the title.
                if (e.LeftButton == MouseButtonState.Pressed && this.m_doubleclick)
                {
                    this.m_doubleclick = false;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("命名回答窗口最大化时拖动恢复窗口报错" + ex.Message, true);
            }
        }

        /// <summary>
        /// 点击关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_Closebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog is stored in m_alertwindow so that CloseQuestion, which runs when the
                // question is closed from elsewhere, can close it while it is still open.
                DsConfirmWindow sure = new DsConfirmWindow("确定关闭题目吗", "提示", "");
                ManageWindows.m_staticmanagewindows.m_alertwindow = sure;
                sure.ShowDialog();
                // Nothing changes unless the teacher confirms. The window is first hidden and
                // reset and ClickQuestion(0) is raised. Then the same close message goes to the
                // teacher, answer and test-paper topics, and finally ClearRestoreMessage runs.
                if (sure.Sure)
                {
                    this.Hide();
                    GC.Collect();
                    ResetData();
                    ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);

                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DSCommonInformation.SyreMex.s_school_classsroom_teacher_topic, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DSCommonInformation.SyreMex.s_school_classroom_answer_topic, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DSCommonInformation.SyreMex.s_school_classroom_testpaper_answer_topic, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                    MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                }
                // Runs in both cases, so the confirmation window is closed whether or not the
                // teacher agreed.
                sure.Close();
            }
            catch (Exception ex)
            {
                InfoLog.write("命名回答窗口关闭报错" + ex.Message, true);
            }
        }

        /// <summary>
        /// 点击答案按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_ShowAnsBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // ResetData sets the flag to false, so the first click after a reset shows the
                // answer label and renames the button to hide it. The next click reverses both.
                m_isshowans = !m_isshowans;
                if (m_isshowans)
                {
                    m_showansbtn.Content = "隐藏答案";
                    m_rightlab.Visibility = Visibility.Visible;
                }
                else
                {
                    m_showansbtn.Content = "显示答案";
                    m_rightlab.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("命名回答窗口点击答案按钮报错" + ex.Message, true);
            }
        }

        /// <summary>
        /// 点击选择学生按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_SelectStusBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                //获取学生列表
                MQTTTool.m_staticmqtttool.SendMsgToTopic(DSCommonInformation.SyreMex.s_school_classroom_answer_topic, JsonTool.m_staticjsontool.SendStuListRequire());
                //展示匹配窗口
                ManageWindows.m_staticmanagewindows.m_selectstudentswindow.SetData();
                // A student-list request has just been published and the selection window has been
                // refreshed with SetData. ShowDialog then blocks here until that window closes.
                ManageWindows.m_staticmanagewindows.m_selectstudentswindow.ShowDialog();
                if (ManageWindows.m_staticmanagewindows.m_selectstudentswindow.ClickSureBtn == true)
                {
                    NamedAnswerItem item = new NamedAnswerItem();
                    // The round number is the card count before the add, plus one. For example,
                    // with two cards already shown the new card gets AnsTime 3 and the title
                    // 答题卡(3). After the add, m_answertime also becomes 3, and that number is sent
                    // in the call-name messages. ReceviedStuAns later subtracts one from it to
                    // find this card by index, so cards must never be removed or reordered between
                    // rounds.
                    item.AnsTime = m_stupanel.Children.Count + 1;
                    item.title = "答题卡(" + (m_stupanel.Children.Count + 1) + ")";
                    // The count comes from UserList, while the names shown on the card come from
                    // UserName.
                    item.Num = ManageWindows.m_staticmanagewindows.m_selectstudentswindow.UserList.Count;
                    item.StuNameList = ManageWindows.m_staticmanagewindows.m_selectstudentswindow.UserName;
                    m_stupanel.Children.Add(item);
                    m_answersborder.Visibility = Visibility.Visible;
                    m_answertime = m_stupanel.Children.Count;
                    m_scrollviewer.ScrollToEnd();
                    // The same call-name payload, with the round number and the selected names, is
                    // published to all three topics.
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DSCommonInformation.SyreMex.s_school_classsroom_teacher_topic, JsonTool.m_staticjsontool.SendCallNameRequire(m_answertime, ManageWindows.m_staticmanagewindows.m_selectstudentswindow.UserName));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DSCommonInformation.SyreMex.s_school_classroom_answer_topic, JsonTool.m_staticjsontool.SendCallNameRequire(m_answertime, ManageWindows.m_staticmanagewindows.m_selectstudentswindow.UserName));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DSCommonInformation.SyreMex.s_school_classroom_testpaper_answer_topic, JsonTool.m_staticjsontool.SendCallNameRequire(m_answertime, ManageWindows.m_staticmanagewindows.m_selectstudentswindow.UserName));
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("命名回答窗口点击匹配学生按钮报错" + ex.Message, true);
            }
        }

        /// <summary>
        /// 点击全部展开按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_TotalExpendBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                //全部展开
                foreach (Object item in m_stupanel.Children)
                {
                    NamedAnswerItem item1 = (NamedAnswerItem)item;
                    item1.FoldControl(false);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("展开命名回答报错" + ex.Message, true);
            }
        }

        #endregion 窗口事件

        #region 控件事件

        /// <summary>
        /// 改变大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSizeChanged_Stupanel(object sender, SizeChangedEventArgs e)
        {
            try
            {
                if (e.PreviousSize.Width == 0)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("命名回答窗口大小变化报错" + ex.Message, true);
            }
        }

        /// <summary>
        /// 鼠标单击时跳转到题目展示界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonDown_QuestionImage(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // With no image, the click is ignored and left unhandled, so it keeps routing as
                // normal.
                if (m_questionpic == null) return;
                // Marking the click handled stops it from reaching other handlers while the
                // full-screen viewer opens.
                e.Handled = true;
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Owner = this;
                // The shared viewer is reset and owned by this window before the image is
                // assigned. The cast to Bitmap throws for other Image types, and that error is
                // logged.
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.ResetData(false);
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.BackImg = ManageWindows.BitmapToBitmapImage((System.Drawing.Bitmap)this.m_questionpic);
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Panel_Type = FullScreenPicWindow.Panel_Type.TYPE_SINGLE;
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Show();
                // A viewer that was left minimized is maximized so the image actually becomes
                // visible.
                if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.WindowState == WindowState.Minimized)
                {
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.WindowState = WindowState.Maximized;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("选择题鼠标单击图片报错" + ex.Message, true);
            }
        }

        /// <summary>
        /// 鼠标单击窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonDown_Img(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //关闭图片界面，返回选择题窗口
                ((Window)((System.Windows.Controls.Grid)(((Border)((System.Windows.Controls.Image)sender).Parent).Parent)).Parent).Close();
            }
            catch (Exception ex)
            {
                InfoLog.write("关闭图片窗口报错" + ex.Message + "|" + ex.StackTrace, true);
            }
        }

        #endregion 控件事件

        #region 外部函数

        /// <summary>
        /// 收到学生回答的答案
        /// </summary>
        /// <param name="json"></param>
        public void ReceviedStuAns(string json)
        {
            try
            {
                // The fields name, opts and answerTime are read on the calling thread. A missing
                // key throws, and then the error is logged and no card is touched. The JSON is
                // parsed once per field.
                string name = JObject.Parse(json)["name"].ToString();
                string opts = JObject.Parse(json)["opts"].ToString();
                string answerTime = JObject.Parse(json)["answerTime"].ToString();
                // The card update is queued on the main window's dispatcher, so this method can be
                // called from a non-UI thread. Errors in the queued work are caught by the inner
                // handler.
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        // answerTime is the 1-based round number, so "2" selects Children[1]. A
                        // non-numeric value or a round with no card throws and is logged. Every
                        // entry whose Name matches gets "name------opts", so duplicate names are
                        // all updated.
                        foreach (StuAnswerItem item in ((NamedAnswerItem)m_stupanel.Children[int.Parse(answerTime) - 1]).StuAnswerItems)
                        {
                            if (name == item.Name)
                            {
                                item.StuAnsLabText = item.Name + "------" + opts;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("命名回答窗口关闭窗口异常" + ex.Message + "|" + ex.StackTrace, true);
                    }
                }));
            }
            catch (Exception ex)
            {
                InfoLog.write("命名回答窗口解析学生答案报错" + ex.Message, true);
            }
        }

        /// <summary>
        /// 关闭了题目窗口
        /// </summary>
        public void CloseQuestion()
        {
            try
            {
                // The cleanup is queued on the main window's dispatcher so that remote close
                // notices arriving on other threads can still touch the windows.
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        // A confirmation dialog that is still open from the close button is closed
                        // first.
                        if (ManageWindows.m_staticmanagewindows.m_alertwindow != null)
                        {
                            ManageWindows.m_staticmanagewindows.m_alertwindow.Close();
                        }
                        if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                        {
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                        }
                        if (ManageWindows.m_staticmanagewindows.m_selectstudentswindow.Visibility == Visibility.Visible)
                        {
                            ManageWindows.m_staticmanagewindows.m_selectstudentswindow.HideWindow();
                        }
                        // This is the same reset sequence as the close button, but no close
                        // messages are published here.
                        this.Hide();
                        GC.Collect();
                        ResetData();
                        ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("命名回答窗口关闭窗口异常" + ex.Message + "|" + ex.StackTrace, true);
                    }
                }));
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                InfoLog.write("CommonConfirmQuestionWindow关闭老师关闭题目的窗口异常" + ex.Message, true);
            }
        }

        /// <summary>
        /// 启动命名回答
        /// </summary>
        /// <param name="json"></param>
        public void StartNamedAnswer(string json)
        {
            // The code is parsed outside the try, so malformed JSON or a missing "code" key throws
            // to the caller instead of being logged.
            string code = JObject.Parse(json)["code"].ToString();
            try
            {
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        // Only the code "0000" adds a card. Any other code is silently ignored.
                        if (code.Equals("0000"))
                        {
                            // Every token in stuList is copied into a new JArray for the card. Num
                            // is the array length. Unlike the select-students path, this does not
                            // update m_answertime and does not publish anything.
                            Array stuList = JObject.Parse(json)["stuList"].ToArray();
                            JArray stunames = new JArray();
                            NamedAnswerItem item = new NamedAnswerItem();
                            item.AnsTime = m_stupanel.Children.Count + 1;
                            item.title = "答题卡(" + (m_stupanel.Children.Count + 1) + ")";
                            item.Num = stuList.Length;
                            //遍历数组
                            foreach (JToken items1 in stuList)
                            {
                                stunames.Add(items1);
                            }
                            item.StuNameList = stunames;

                            m_stupanel.Children.Add(item);

                            m_scrollviewer.ScrollToEnd();
                            m_answersborder.Visibility = Visibility.Visible;
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("命名回答窗口接收命名排序信息报错" + ex.Message + "|" + ex.StackTrace, true);
                    }
                }));
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                InfoLog.write("QuestionNameAnsewerWindow 窗口接收学生信息的窗口异常" + ex.Message, true);
            }
        }

        /// <summary>
        /// 设置数据
        /// </summary>
        public void SetData()
        {
            try
            {
                // The button starts hidden and then shows only when the answer label has text.
                this.m_showansbtn.Visibility = Visibility.Hidden;

                if (m_rightlab.Content.ToString() != "")
                {
                    m_showansbtn.Visibility = Visibility.Visible;
                }
                else
                {
                    m_showansbtn.Visibility = Visibility.Hidden;
                }

                //设置图片
                if (m_questionpic != null)
                {
                    // With an image, it is shown and the imageover element is hidden. Without one,
                    // imageover is shown in its place.
                    m_questionimage.Source = ManageWindows.BitmapToBitmapImage((System.Drawing.Bitmap)m_questionpic);
                    imageover.Visibility = Visibility.Hidden;
                    m_questionimage.Visibility = Visibility.Visible;
                }
                else
                {
                    imageover.Visibility = Visibility.Visible;
                    m_questionimage.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("CommonConfirmQuestionWindow设置数据报错" + ex.Message, true);
            }
        }

        /// <summary>
        /// 隐藏窗口
        /// </summary>
        public void HideWindow()
        {
            try
            {
                // This repeats CloseQuestion's cleanup synchronously on the calling thread, but it
                // does not close m_alertwindow.
                if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                }
                if (ManageWindows.m_staticmanagewindows.m_selectstudentswindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_selectstudentswindow.HideWindow();
                }
                this.Hide();
                GC.Collect();
                ResetData();
                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
            }
            catch (Exception ex)
            {
                InfoLog.write("命名回答窗口隐藏窗口报错" + ex.Message, true);
            }
        }

        #endregion 外部函数

        #region 私有函数

        /// <summary>
        /// 重置数据
        /// </summary>
        private void ResetData()
        {
            try
            {
                // Removing every card restarts round numbering at 1. m_questionpic and the answer
                // text are not cleared here and remain until they are set again.
                this.m_stupanel.Children.Clear();
                m_showansbtn.Content = "显示答案";
                m_showansbtn.Visibility = Visibility.Hidden;
                this.m_rightlab.Visibility = Visibility.Hidden;
                this.m_answersborder.Visibility = Visibility.Hidden;
                this.m_isshowans = false;
                this.m_answertime = 0;
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionNamedAnsWindow重置数据报错" + ex.Message, true);
            }
        }

        /// <summary>
        /// 改变窗口大小时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSizeChanged_Window(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Only the maximized case is handled here. The icon goes back to "maximize" only
                // through MaximizeOrRestore.
                if (this.WindowState == WindowState.Maximized)
                {
                    this.m_maxpath.Data = (Geometry)this.FindResource("resize");
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("命名回答窗口修改大小报错" + ex.Message, true);
            }
        }

        /// <summary>
        /// 双击标题栏时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseDoubleClick_Titlelab(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // This toggles the window state and then sets the flag that OnMouseMove_Titlelab
                // clears when a drag follows.
                this.MaximizeOrRestore();
                this.m_doubleclick = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("命名回答窗口双击按钮时报错" + ex.Message, true);
            }
        }

        /// <summary>
        /// 如果最大化则恢复，如果恢复则最大化
        /// </summary>
        private void MaximizeOrRestore()
        {
            try
            {
                // Each call flips between maximized and normal and swaps the button's path to the
                // matching "resize" or "maximize" resource. A missing resource makes FindResource
                // throw, and that error is logged.
                if (this.WindowState != WindowState.Maximized)
                {
                    this.WindowState = WindowState.Maximized;
                    this.m_maxpath.Data = (Geometry)this.FindResource("resize");
                }
                else
                {
                    this.WindowState = WindowState.Normal;
                    m_maxpath.Data = (Geometry)this.FindResource("maximize");
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("命名回答窗口最大化时恢复窗口报错" + ex.Message, true);
            }
        }

        /// <summary>
        /// 鼠标单击最大化按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
        {
            // This has no try block because MaximizeOrRestore catches and logs its own errors.
            this.MaximizeOrRestore();
        }

        /// <summary>
        /// 鼠标单击最小化按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                this.WindowState = WindowState.Minimized;
            }
            catch (Exception ex)
            {
                InfoLog.write("命名回答窗口最小化窗口报错" + ex.Message, true);
            }
        }

        #endregion 私有函数
    }
}
