/*
 * Handles the class test window's events: choosing an answer mode and starting, paging through
 * questions, opening statistics, resetting, closing, and uploading students' answers. Closing
 * calls ResetData, closes a visible timer window, clears the main window's CurrntFun and hides
 * this window instead of closing it, because OnWindowClosing cancels a close until IsDisposed is
 * set. The close and reset buttons also broadcast close-all notices over MQTT. An embedded
 * browser, cef_lesson, shows the lesson page. ResetCEF puts it behind the loading layer and loads
 * strURL, and the loading-state handler brings it back to the front once loading stops. Paging
 * keeps m_currentpage one-based, while SetQuesIndex takes a zero-based index.
 */
using RalvaRia.CalteLor;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SelectQuestion;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using Newtonsoft.Json.Linq;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.ComponentModel;
using CommonTools = RalvaRia.SyreMex.Tool.CommonTools;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    /// <summary>
    /// ClassTestMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ClassTestMainWindow : Window
    {
        /// <summary>
        /// 在学生收题之后上传所填交的内容
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UploadInfo(List<TopUploadInfo> m_topUploadList, int subject, string userId, List<string> opts = null, string picname = "",string resource_title="")
        {
            // For each item in m_topUploadList, builds one submit record and one content entry,
            // then wraps them with the class and student into a single upload handed to
            // UpLoadThread. Any failure is caught and logged with its stack trace instead of being
            // thrown, including a null or too short opts list.
            try
            {
                string personId = UserInfo.s_person_id;
                string subjectId = UserInfo.s_subject_id;
                JArray submitlist = new JArray();
                JArray qtuploadlist = new JArray();
                foreach (TopUploadInfo itm in m_topUploadList)
                {
                    // Every submit record carries the same m_RightAns and fixed values: answerType
                    // 1, que_num 1, score -1, and empty ac_name_en and multipleAnswer arrays; only
                    // the question fields vary per item. The keys come from Default.GetString
                    // lookups, so renaming a key means changing that resource, not this line.
                    JObject submitobj = new JObject { { Default.GetString("question_id_char"), itm.question_id_char }, { Default.GetString("que_source"), itm.que_source }, { Default.GetString("subject"), itm.jy_subject_en_name }, { Default.GetString("rightAnswer"), m_RightAns }, { Default.GetString("qt_id"), itm.qt_id }, { Default.GetString("qt_name"), itm.qt_name }, { Default.GetString("qt_type"), itm.qt_type }, { Default.GetString("answerType"), 1 }, { Default.GetString("que_nd"), itm.que_nd }, { Default.GetString("que_num"), 1 }, { Default.GetString("score"), -1 }, { Default.GetString("ac_name_en"), new JArray() }, { Default.GetString("multipleAnswer"), new JArray() } };
                    submitlist.Add(submitobj);

                    // Each question's content goes into its own one-element array, so qtuploadlist
                    // becomes a list of one-element arrays, one per question, in the same order as
                    // submitlist.
                    JArray quesUploadobj = new JArray();
                    if (subject == 2)
                    {
                        // The stored filename drops the extension: "ans01.webp" becomes "ans01".
                        // Every ".webp" substring is removed, not only a trailing one. Since
                        // picname is one value for the whole call, every item in a subject 2
                        // upload points at the same picture.
                        string picname2 = picname.Replace(".webp", "");
                        JObject qtuploadobj = new JObject();
                        qtuploadobj["question_id_char"] = itm.question_id_char;
                        // A picture answer's content does not hold the image itself. It refers to
                        // the file by name and to the system upload path, with answer fixed at 2
                        // and type taken from the "load" resource.
                        qtuploadobj["content"] = new JObject
                        {
                            ["answer"] = 2,
                            ["filename"] = picname2,
                            ["id"] = Default.GetString("emptyString"),
                            ["json"] = "",
                            ["resourceId"] = 0,
                            ["loadpath"] = SysInfoData.m_staticsysinfodata.m_sysuploadpath,
                            ["type"] = Default.GetString("load"),
                            ["state"] = "",
                            ["upload"] = "",
                            ["extra"] = ""
                        };
                        quesUploadobj.Add(qtuploadobj);
                    }
                    else
                    {
                        JObject qtuploadobj2 = new JObject();
                        qtuploadobj2["question_id_char"] = itm.question_id_char.ToString();
                        // Other subjects take the answer text from opts at the item's position in
                        // m_topUploadList, so the third item uses opts[2] and opts must be at
                        // least as long as the list. IndexOf returns the first equal entry, so a
                        // list holding the same item twice reads the same opts entry for both.
                        qtuploadobj2["content"] = opts[m_topUploadList.IndexOf(itm)];
                        quesUploadobj.Add(qtuploadobj2);
                    }
                    qtuploadlist.Add(quesUploadobj);
                }
                // The envelope names the current class from SysInfoData and the student passed in
                // as userId, and it puts all content arrays under "content". It is serialized
                // alongside submitlist for the upload.
                JObject quesobj2 = new JObject(new JProperty("class_id", SysInfoData.m_staticsysinfodata.m_currentclassid), new JProperty("class_name", SysInfoData.m_staticsysinfodata.m_currentclassname), new JProperty("student_id", userId), new JProperty("content", qtuploadlist));
                string[] submitcontent1parm = { personId, subjectId, submitlist.ToString(), quesobj2.ToString() };
                string type = "";
                // Subject 2 sends seven parameters with the type "2", starting with the full local
                // image path, for example the upload path plus "ans01.webp". Every other subject
                // sends only the four text parameters with the ClassTest type.
                if (subject == 2)
                {
                    type = subject.ToString();
                    string picname2 = picname.Replace(".webp", "");
                    string[] submitcontent2parm = { SysInfoData.m_staticsysinfodata.m_sysuploadpath + picname2 + ".webp", picname2, Default.GetString("emptyString"), personId, subjectId, submitlist.ToString(), quesobj2.ToString() };
                    UpLoadThread(submitcontent2parm, type);
                }
                else
                {
                    type = Default.GetString("ClassTest");
                    UpLoadThread(submitcontent1parm, type);
                }
            }
            catch (System.Exception e)
            {
                InfoLog.write(Default.GetString("ClassTestMainWindow") + e.Message + " " + e.StackTrace, true);
            }
        }
        /// <summary>
        /// 班级测试结束后，该方法调用弹出的窗口前端恢复成加载前的主页面
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void ReShow()
        {
            try
            {
                // SetData runs before the window is made visible, so the window reappears with
                // refreshed content. CurrntFun on the main window is then cleared, as the close
                // paths also do.
                SetData();
                this.Visibility = Visibility.Visible;
                this.Activate();
                CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
            }
            catch (System.Exception e)
            {
                InfoLog.write(Default.GetString("ClassTestMainWindow") + e.Message, true);
            }
        }
        /// <summary>
        /// 普通作答被选中时出发该事件
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnSelected_Commonans(object sender, RoutedEventArgs e)
        {
            // Mode 0 only records the choice. Unlike modes 1 and 2, it waits for the start button.
            m_selected_type = 0;
        }
        /// <summary>
        /// 抢答被选中时触发该事件
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnSelected_Robans(object sender, RoutedEventArgs e)
        {
            // Choosing rush answering disables its own option so it cannot fire twice, stores mode
            // 1, and starts at once through StartBtn_Click with the original sender and arguments.
            m_robans.IsEnabled = false;
            m_selected_type = 1;
            StartBtn_Click(sender, e);
        }
        /// <summary>
        /// 轮询作答被选中所触发的事件
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnSelected_Randans(object sender, RoutedEventArgs e)
        {
            // Same steps as rush answering, but with mode 2: the option is disabled and the test
            // starts immediately.
            m_randans.IsEnabled = false;
            m_selected_type = 2;
            StartBtn_Click(sender, e);
        }
        /// <summary>
        /// 自定义作文被选中时触发该事件
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnSelected_Custom(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// 公有方法用于显示学生端的等待查看界面
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ShowWaitWindow()
        {
            // Dispatcher.Invoke runs synchronously on the window's thread, so a caller on another
            // thread returns only after the wait panel is shown. When a lesson browser exists, the
            // wait panel's independent bottom bar is collapsed.
            Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.m_topdownloadclasstestwiat.Visibility = Visibility.Visible;
                if (cef_lesson != null && CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.m_topdownloadclasstestwiat.Visibility == Visibility.Visible)
                {
                    CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.m_topdownloadclasstestwiat.topdownloadclasstestbottombarindependent.Visibility = Visibility.Collapsed;
                }
            });
        }
        /// <summary>
        /// Reuses the lesson browser while it is alive and builds a new one otherwise. Both
        /// branches load strURL, which callers set first, as OnClick_Resetbtn does.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ResetCEF(string url = "")
        {
            try
            {
                if (cef_lesson == null || cef_lesson.IsDispose())
                {
                    // A fresh browser gets both load handlers attached before it is added to
                    // root_lesson. Until rd2 has been laid out and reports ActualHeight 0, its
                    // height falls back to the window's Height minus 80, so a 720-high window
                    // gives 640.
                    cef_lesson = new DSCEFControl();
                    cef_lesson.URL = strURL;
                    cef_lesson.OnLoadEnd += Cef_lesson_OnLoadEnd;
                    cef_lesson.LoadingStateChangedEvent += Cef_lesson_LoadingStateChangedEvent;
                    cef_lesson.Width = this.ActualWidth;
                    cef_lesson.Height = rd2.ActualHeight == 0 ? this.Height - 80 : rd2.ActualHeight;
                    cef_lesson.Visibility = Visibility.Visible;
                    root_lesson.Children.Add(cef_lesson);
                }
                else
                {
                    // A reused browser is sent behind the loading layer and shrunk to 1 by 1
                    // before loading, so the old page stays out of sight during the load.
                    // Cef_lesson_LoadingStateChangedEvent undoes both once loading stops.
                    Panel.SetZIndex(root_Load, 0);
                    Panel.SetZIndex(root_lesson, -1);
                    cef_lesson.Width = 1;
                    cef_lesson.Height = 1;
                    cef_lesson.LoadURL(strURL);
                }
            }
            catch (Exception e)
            {
                InfoLog.write(Default.GetString("ClassTestMainWindow") + e.Message, true);
            }
        }

        /// <summary>
        /// Only the end of a load is handled; load starts are ignored. It sets browser_Loading to
        /// false, which lets ClearCEF dispose the browser, fills the loading bar, and brings the
        /// browser to the front at full size.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Cef_lesson_LoadingStateChangedEvent(object sender, CefSharp.LoadingStateChangedEventArgs e)
        {
            if (e.IsLoading == false)
            {
                browser_Loading = e.IsLoading;
                // The loading layer's progress bar jumps to 10 and then to its maximum 200 ms
                // later. The students' bar m_personprogress is left alone, since its maximum
                // closes answering.
                Dispatcher.Invoke(delegate { m_loadprogress.Value = 10; });
                // The second progress step runs on a background task, so the 200 ms wait does not
                // block the thread raising the event. Its update goes back through the Dispatcher.
                Task.Factory.StartNew(() =>
                {
                    Thread.Sleep(200);
                    Dispatcher.Invoke(delegate { m_loadprogress.Value = ((System.Windows.Controls.Primitives.RangeBase)m_loadprogress).Maximum; });
                });
                // Reverses ResetCEF's hiding: the lesson layer goes to z-index 0 above the loading
                // layer at -1. The size follows the same rule of rd2 height, or Height minus 80
                // while rd2 is unmeasured.
                Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate
                {
                    Panel.SetZIndex(root_lesson, 0);
                    Panel.SetZIndex(root_Load, -1);
                    cef_lesson.Focus();
                    cef_lesson.Width = this.ActualWidth;
                    cef_lesson.Height = rd2.ActualHeight == 0 ? this.Height - 80 : rd2.ActualHeight;
                    cef_lesson.Visibility = Visibility.Visible;
                });
            }
        }

        /// <summary>
        /// 用在主页面，关闭班级测试答题界面后，该方法调用将刷新后的界面返回到主页面
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            // ResetData runs first. A visible timer window is then closed through its own close
            // handler with null arguments.
            try
            {
                ResetData();
                if (CommonTools.ManageWindows.m_staticmanagewindows.m_timerWindow.Visibility == Visibility.Visible)
                {
                    CommonTools.ManageWindows.m_staticmanagewindows.m_timerWindow.OnMouseClickCloseBtn(null, null);
                }
                // The close-all notice goes to three topics, each with the same
                // SendCloseQuestionRequire payload. The ClassTest topic goes under the
                // "DraraTiaInteraction/" prefix, and the Examminassess topic goes under both the
                // head and the response prefixes. The restore message is cleared afterwards.
                MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTiaInteraction/" + DSTeachingToolMsgDefine.DSTeachingTool_Question_ClassTest_CloseAllQuestion, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                MQTTTool.m_staticmqtttool.SendMsgToTopic(DSTeachingToolMsgDefine.DSTeachingTool_Head_EduInteraction + DSTeachingToolMsgDefine.DSTeachingTool_Question_Examminassess_CloseAllQuestion, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                MQTTTool.m_staticmqtttool.SendMsgToTopic(DSTeachingToolMsgDefine.DSTeachingTool_Response_EduInteraction + DSTeachingToolMsgDefine.DSTeachingTool_Question_Examminassess_CloseAllQuestion, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                if (CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                {
                    CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
                }
                // The window is collapsed, not closed, so ReShow can bring it back.
                this.Visibility = Visibility.Collapsed;
            }
            catch (Exception exception)
            {
                InfoLog.write(Default.GetString("ClassTestMainWindow") + exception.Message, true);
            }
        }
        /// <summary>
        /// A click inside the popup only closes it. Opening is left to the progress bar and the
        /// submission details button.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnClick_Popup(object sender, RoutedEventArgs e)
        {
            popAbout.IsOpen = false;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnMouseDown_PersonProgress(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Toggles popAbout: an open popup is closed and the handler returns; otherwise the
            // popup opens.
            if (popAbout.IsOpen)
            {
                popAbout.IsOpen = false;
                return;
            }
            if (!popAbout.IsOpen)
            {
                popAbout.IsOpen = true;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnClick_Firstbtn(object sender, RoutedEventArgs e)
        {
            // The label shows the current page, the SplitingSign resource and the total. Page 1
            // maps to index 0 in SetQuesIndex.
            SetQuesIndex(0);
            m_currentpage = 1;
            m_currentpagelab.Content = m_currentpage + Default.GetString("SplitingSign") + m_totalpages;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnClick_Previousbtn(object sender, RoutedEventArgs e)
        {
            // Going back from page 3 calls SetQuesIndex(1), the index of page 2, and then sets the
            // page to 2. On page 1 nothing happens.
            if (m_currentpage > 1)
            {
                SetQuesIndex(m_currentpage - 1 - 1);
                m_currentpage--;
                m_currentpagelab.Content = m_currentpage + Default.GetString("SplitingSign") + m_totalpages;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnClick_Nextbtn(object sender, RoutedEventArgs e)
        {
            // Going forward from page 3 calls SetQuesIndex(3), the index of page 4, and then
            // increments the page. On the last page nothing happens.
            if (m_currentpage < m_totalpages)
            {
                SetQuesIndex(m_currentpage - 1 + 1);
                m_currentpage++;
                m_currentpagelab.Content = m_currentpage + Default.GetString("SplitingSign") + m_totalpages;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnClick_Endbtn(object sender, RoutedEventArgs e)
        {
            // The last page is index m_totalpages - 1, so with 12 pages this calls
            // SetQuesIndex(11) and the label shows 12 of 12.
            SetQuesIndex(m_totalpages - 1);
            m_currentpage = m_totalpages;
            m_currentpagelab.Content = m_currentpage + Default.GetString("SplitingSign") + m_totalpages;
        }
        /// <summary>
        /// 文本框跳转事件
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnClick_JumpBtn(object sender, RoutedEventArgs e)
        {
            if (m_PageTB.Text == "")
            {
                CommonTools.ManageWindows.m_staticmanagewindows.m_alertwindow = new DsAlertWindow(Default.GetString("M_alertwindow"), Default.GetString("PlzInputJumpNum"), Default.GetString("M_alertsurebtn"));
                CommonTools.ManageWindows.m_staticmanagewindows.m_alertwindow.ShowDialog();
                return;
            }
            // Each character must encode to an ASCII byte from 48 to 57, the digits '0' to '9'.
            // ASCIIEncoding turns any non-ASCII character into '?', which fails the check, so both
            // "3a" and a full-width digit raise the wrong-number alert.
            foreach (var str in new System.Text.ASCIIEncoding().GetBytes(m_PageTB.Text))
            {
                if (str < 48 || str > 57)
                {
                    CommonTools.ManageWindows.m_staticmanagewindows.m_alertwindow = new DsAlertWindow(Default.GetString("M_alertwindow"), Default.GetString("Pzl_InputRight_Number"), Default.GetString("M_alertsurebtn"));
                    CommonTools.ManageWindows.m_staticmanagewindows.m_alertwindow.ShowDialog();
                    return;
                }
            }
            int page;
            // Digits alone can still overflow int, as "99999999999" does; TryParse then fails, and
            // page -1 falls into the out-of-range alert below. "007" parses as 7.
            if (!int.TryParse(m_PageTB.Text, out page))
            {
                page = -1;
            }
            // A page from 1 to m_totalpages is opened, and asking for the current page does
            // nothing. 0, or a page past the end, shows the alert.
            if (page > 0 && page <= m_totalpages)
            {
                if (page == m_currentpage)
                {
                    return;
                }
                SetQuesIndex(page - 1);
                m_currentpage = page;
                m_currentpagelab.Content = m_currentpage + Default.GetString("SplitingSign") + m_totalpages;
            }
            else
            {
                CommonTools.ManageWindows.m_staticmanagewindows.m_alertwindow = new DsAlertWindow(Default.GetString("M_alertwindow"), Default.GetString("Pzl_InputRight_Number"), Default.GetString("M_alertsurebtn"));
                CommonTools.ManageWindows.m_staticmanagewindows.m_alertwindow.ShowDialog();
            }
        }
        /// <summary>
        /// 暴露给靠近作文作答返回时调用关闭本问题的结束
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void CloseQuestion()
        {
            // BeginInvoke on the main window's Dispatcher lets the call return at once from any
            // thread, with the closing done later on the UI thread. Exceptions inside are logged
            // there and never reach the caller.
            CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(delegate
            {
                try
                {
                    // Unchecks the submission details toggle on the top-layer class test window.
                    // It then takes the close button's reset, timer and hide steps, but sends no
                    // MQTT close notices.
                    CommonTools.ManageWindows.m_staticmanagewindows.m_classtesttoplayerclasstestwindow.m_SubmissionDetails.IsChecked = false;
                    ResetData();
                    if (CommonTools.ManageWindows.m_staticmanagewindows.m_timerWindow.Visibility == Visibility.Visible)
                    {
                        CommonTools.ManageWindows.m_staticmanagewindows.m_timerWindow.OnMouseClickCloseBtn(null, null);
                    }
                    if (CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                    {
                        CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
                    }
                    this.Visibility = Visibility.Collapsed;
                }
                catch (Exception exception)
                {
                    InfoLog.write(Default.GetString("ClassTestMainWindow") + exception.Message, true);
                }
            }));
        }
        /// <summary>
        /// Closing is cancelled, and the window stays alive, unless IsDisposed is set. Only then is
        /// the timer's countdown handler removed, ResetData run and the lesson browser disposed.
        /// The removal passes a new delegate for the same method, which works because delegate
        /// removal matches on target and method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OnWindowClosing(object sender, CancelEventArgs e)
        {
            try
            {
                if (IsDisposed)
                {
                    if (CommonTools.ManageWindows.m_staticmanagewindows.m_timerWindow != null)
                    {
                        CommonTools.ManageWindows.m_staticmanagewindows.m_timerWindow.CountdownOverBtnEvent -= new TimerWindow.CountdownOverBtnDelegate(TimerWindow_CountdownOverBtnEvent);
                    }
                    ResetData();
                    cef_lesson.Dispose();
                }
                else
                {
                    e.Cancel = true; //取消关闭
                }
            }
            catch (Exception exception)
            {
                InfoLog.write(Default.GetString("ClassTestMainWindow") + exception.Message, true);
            }
        }

        /// <summary>
        /// The statistics window is created on first use and reused afterwards. Each click reloads
        /// it with an empty URL, resets its browser and page view, makes this window its Owner and
        /// shows it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnClick_Staticbtn(object sender, RoutedEventArgs e)
        {
            if (handwritemanyQuestionStatic == null)
            {
                handwritemanyQuestionStatic = new HandWriteManyQuestionStaticWindow();
            }
            handwritemanyQuestionStatic.LoadURLData("");
            handwritemanyQuestionStatic.ResetlessonCEF();
            
            handwritemanyQuestionStatic.resetPageShow();
            handwritemanyQuestionStatic.Owner = this;
            handwritemanyQuestionStatic.Show();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnClick_Resetbtn(object sender, RoutedEventArgs e)
        {
            // Puts the start controls back: the start button is shown, and the close and reset
            // buttons are hidden. The restore message is cleared both before and after the three
            // close-all notices, which match the close button's. strURL is then set to m_showPage,
            // and the browser reloads it while the wait panel is shown.
            try
            {
                CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
                MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                m_startbtn.Visibility = Visibility.Visible;
                m_closeansbtn.Visibility = Visibility.Hidden;
                m_resetbtn.Visibility = Visibility.Hidden;
                MQTTTool.m_staticmqtttool.SendMsgToTopic("DraraTiaInteraction/" + DSTeachingToolMsgDefine.DSTeachingTool_Question_ClassTest_CloseAllQuestion, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                MQTTTool.m_staticmqtttool.SendMsgToTopic(DSTeachingToolMsgDefine.DSTeachingTool_Head_EduInteraction + DSTeachingToolMsgDefine.DSTeachingTool_Question_Examminassess_CloseAllQuestion, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                MQTTTool.m_staticmqtttool.SendMsgToTopic(DSTeachingToolMsgDefine.DSTeachingTool_Response_EduInteraction + DSTeachingToolMsgDefine.DSTeachingTool_Question_Examminassess_CloseAllQuestion, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                strURL = m_showPage;
                ResetCEF(strURL);
                ShowWaitWindow();
            }
            catch (Exception ex)
            {
                InfoLog.write(Default.GetString("ClassTestMainWindow") + ex.Message, true);
            }
        }
        /// <summary>
        /// 在连接端手动结束的时候触发
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void EndAllQuestion_ClassTest()
        {
            try
            {
                // Sets the students' progress to 0 and the completed count to "0" on the UI
                // thread. Dispatcher.Invoke blocks the caller until this is done.
                Dispatcher.Invoke(delegate
                {
                    m_personprogress.Value = 0;
                    m_completedcount.Text = "0";
                });
            }
            catch (System.Exception e)
            {
                InfoLog.write(Default.GetString("ClassTestMainWindow") + e.Message, true);
            }
        }
        /// <summary>
        /// 监听进度条变化从而触发不同动作
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnValueChanged_PersonProgress(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Reaching the bar's maximum closes answering through OnClick_Closeansbtn, called with
            // a null sender and null arguments instead of a real click.
            if (e.NewValue == m_personprogress.Maximum)
            {
                OnClick_Closeansbtn(null, null);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// 根据是否恢复消息设置底部栏是否可操作
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void BottomIsEnable(bool enable)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                try
                {
                }
                catch (System.Exception e)
                {
                    InfoLog.write(Default.GetString("ClassTestMainWindow") + e.Message, true);
                }
            });
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the browser at the window's width and the rd2 row's height on resize. The cast
            // assumes the first child of root_lesson is the DSCEFControl that ResetCEF adds.
            if (root_lesson.Children.Count != 0)
            {
                DSCEFControl cef = (DSCEFControl)root_lesson.Children[0];
                if (cef != null)
                {
                    cef.Width = this.ActualWidth;
                    cef.Height = rd2.ActualHeight;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ClearCEF()
        {
            // The lesson browser is removed from root_lesson before it is disposed, and only while
            // browser_Loading is false, so a browser that is still loading is left in place. The
            // two statistics windows, if created, clear their own browsers in either case.
            if (cef_lesson != null && browser_Loading == false)
            {
                root_lesson.Children.Clear();
                cef_lesson.Dispose();
            }
            if (manyQuestionStatic != null)
            {
                manyQuestionStatic.ClearCEF();
            }
            if (handwritemanyQuestionStatic != null)
            {
                handwritemanyQuestionStatic.ClearCEF();
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_SubmissionDetailsbtn_Click(object sender, RoutedEventArgs e)
        {
            // Toggles popAbout the same way the progress bar handler does.
            if(popAbout.IsOpen)
            {
                popAbout.IsOpen = false;
                return;
            }
            popAbout.IsOpen = true;
        }
        /// <summary>
        /// 从该界面可以知道班级测试的响应请求
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartClassTest()
        {
            // A start from outside takes the same path as the teacher's own start button
            // (m_startbtn, StartBtn_Click); the null sender skips the start notice to the pad.
            StartBtn_Click(null, null);
        }
        /// <summary>
        /// 从该界面可以知道班级测试的结束请求
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void EndClassTest()
        {
            // An end request from outside is handled like the teacher's reset button: close
            // notices are sent and m_showPage is reloaded.
            OnClick_Resetbtn(null, null);
        }
    }
}
