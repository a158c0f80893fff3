/*
 * Handles student picture uploads for a sub-question window and keeps its student grid, selection
 * count and embedded browsers in step. An upload message is parsed under a lock and, depending on
 * the answer mode in m_anstype, either updates the matching StuPictrueItem in m_stupanel on the UI
 * thread or publishes a done notice over MQTT. Once uploads are done, each submitted item's timer
 * animation is started. The delays are either evenly spaced or, in a robot pen classroom, ordered
 * by submit time through SortCompareSubmit. The close notice resets the selection state before
 * switching the button state, and the two CEF loaders either create a browser or reload the
 * existing one, with their loading events restoring the progress grid and z-order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Web;
using System.Diagnostics;
using System.Windows.Documents;
using System.Windows.Media.Effects;

using RalvaRia.CalteLor;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObteRix;
using MahApps.Metro.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WinForms = System.Windows.Forms;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
    public partial class SubQuestionWindow : System.Windows.Window
    {
        /// <summary>
        /// 添加item
        /// </summary>
        /// <param name="loginname"></param>
        /// <param name="stuname"></param>
        /// <param name="submit"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddItem2(string loginname, string stuname, bool submit,int index,string Mac)
        {
            try
            {
                // The child at index must already exist, since AddItem2 overwrites that child's
                // identity instead of adding a new one. A position outside m_stupanel.Children or
                // a child that is not a StuPictrueItem throws, and that is only logged below.
                StuPictrueItem item = (StuPictrueItem)this.m_stupanel.Children[index];
                item.StuUser = loginname;
                item.StuName = stuname;
                item.m_MAC = Mac;
                item.Submit = submit;
            }
            catch (Exception ex)
            {
                InfoLog.write("AddItem2 失败了：" + ex.Message);
            }
        }
        /// <summary>
        /// 收到学生图片
        /// </summary>
        /// <param name="json"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReceviedStuPic(string json,double ResoponsTime)
        {
            // Parsing and dispatch run under lockobject, so uploads that arrive together are
            // handled one at a time. Work queued with BeginInvoke below still runs later, after
            // the lock is released.
            try
            {
                lock (lockobject)
                {
                    // Only Hidden returns early; a Collapsed window still processes the upload.
                    if (this.Visibility == System.Windows.Visibility.Hidden)
                    {
                        return;
                    }

                    RalvaRia.ObteRix.InfoLog.write("收到学生上传：", true);
                    // The message must carry username, name and picture. For a missing key the
                    // JObject indexer yields null and ToString throws, which ends in the outer
                    // catch.
                    string user = JObject.Parse(json)["username"].ToString();
                    string name = JObject.Parse(json)["name"].ToString();
                    dynamic picture = JObject.Parse(json)["picture"];
                    InfoLog.write("收到学生上传101", true);

                    // The picture value is re-read as JSON text: resource_path becomes AddPhoto's
                    // second argument, hcwsurl its first, and picture_id is kept on the item in
                    // question mode.
                    string bitmapString = JObject.Parse(picture.ToString())["resource_path"].ToString();
                    string itemId = JObject.Parse(picture.ToString())["hcwsurl"].ToString();
                    string picture_id = JObject.Parse(picture.ToString())["picture_id"].ToString();
                    InfoLog.write("测试：收到学生上传", true);

                    // Any m_anstype other than the four handled here leaves the upload ignored
                    // after parsing.
                    if (m_anstype == "question") //回答单题
                    {
                        // Invoke blocks this thread, still holding the lock, until the matching
                        // item has been updated on the UI thread.
                        m_stupanel.Dispatcher.Invoke(new Action(() =>
                        {
                            DSUtil.InfoLog.write("正在加载答题图片", true);

                            int index = 0;
                            // Only the first child whose StuUser equals the uploaded username is
                            // updated. A child that fails the cast or the update is logged, and
                            // the scan goes on.
                            foreach (object item in this.m_stupanel.Children)
                            {
                                try
                                {
                                    StuPictrueItem stuitem = (StuPictrueItem)item;
                                    string LoginName = stuitem.StuUser;
                                    if (user == LoginName)
                                    {
                                        // Only this mode passes the response time to AddPhoto and
                                        // records the picture id. Hiding the check box here is
                                        // what later lets OnClick_CheckItem count an unchecked box
                                        // as known rather than as missing.
                                        stuitem.AddPhoto(itemId, bitmapString, true, ResoponsTime);
                                        stuitem.CheckItem.Visibility = Visibility.Hidden;
                                        stuitem.Submit = true;
                                        stuitem.m_pictureid = picture_id;
                                        break;
                                    }
                                    index++;
                                }
                                catch (Exception ex1)
                                {

                                    InfoLog.write("received fail: m_stupanel.ds_isopen:" + ex1.Message);
                                }

                            }
                        }));
                    }
                    else if (m_anstype == "sumanswer")
                    {
                        // m_answersed lets only the first upload in this mode act. Later uploads
                        // neither touch the panel nor send anything.
                        if (!m_answersed)
                        {
                            m_answersed = true;
                            BHavedQD = true;
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                m_progressgird.Visibility = Visibility.Hidden;
                                m_showquestionbtn.Content = "搜索中";
                            }));
                            m_isfirstanswer = false;
                            if (!m_isOpened)
                            {
                                // Unless m_isOpened is set, the same first-answer-done message for
                                // this student is published to three topics; the middle topic
                                // comes from ClientInfoData.m_broadcast.
                                MQTTTool.m_staticmqtttool.SendMsgToTopic(@"truetone/teacherbroadcast", JsonTool.m_staticjsontool.SendFirstAnswerDoneRequire(user, name, ""));
                                MQTTTool.m_staticmqtttool.SendMsgToTopic(ClientInfoData.m_broadcast, JsonTool.m_staticjsontool.SendFirstAnswerDoneRequire(user, name, ""));

                                MQTTTool.m_staticmqtttool.SendMsgToTopic(@"schooltvmqttservice/teacherbroadcast", JsonTool.m_staticjsontool.SendFirstAnswerDoneRequire(user, name, ""));
                            }
                        }
                    }
                    else if (m_anstype == "question2")
                    {
                        // BeginInvoke only queues the panel update, so the flag reset and
                        // broadcasts below go out before it runs.
                        this.m_stupanel.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // AddItem2 first writes this username into the child at the index
                            // SearchStuByName returns for the display name, which lets the scan
                            // below match by username. stu_mac is read from the picture object
                            // here, on the UI thread.
                            AddItem2(user, name, true, SearchStuByName(name), JObject.Parse(picture.ToString())["stu_mac"].ToString());

                            int index = 0;
                            foreach (object item in this.m_stupanel.Children)
                            {
                                try
                                {
                                    StuPictrueItem stuitem = (StuPictrueItem)item;
                                    string LoginName = stuitem.StuUser;
                                    // A child whose pictureArry is still null is passed over, so
                                    // the photo is added only to an item whose picture data
                                    // already exists. If no child qualifies, nothing is added.
                                    if (user == LoginName &&
                                        stuitem.PictureInfo.m_itempicture.pictureArry != null //20240402,修复学生提交并显示白板图，刷新图片后，提示无法获取原始尺寸的bug
                                        )
                                    {
                                        stuitem.AddPhoto(itemId, bitmapString, true);
                                        break;
                                    }
                                    index++;
                                }
                                catch (Exception ex1)
                                {

                                    InfoLog.write("ReceviedStuPic received fail:" + ex1.Message);
                                }
                            }


                        }));

                        // These run on the calling thread right away, regardless of what the
                        // queued update later does.
                        m_israndomanswer = false;
                        if (!m_isOpened)
                        {
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(@"truetone/teacherbroadcast", JsonTool.m_staticjsontool.SendRandomDoneRequire(user, name));
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(ClientInfoData.m_broadcast, JsonTool.m_staticjsontool.SendRandomDoneRequire(user, name));

                            MQTTTool.m_staticmqtttool.SendMsgToTopic(@"schooltvmqttservice/teacherbroadcast", JsonTool.m_staticjsontool.SendRandomDoneRequire(user, name));

                        }
                    }
                    else if (m_anstype == "new")
                    {
                        this.m_stupanel.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            int index = 0;
                            // There is no per-item try in this mode. The first child whose StuUser
                            // matches gets the photo, without a response time.
                            foreach (StuPictrueItem item in this.m_stupanel.Children)
                            {
                                string LoginName = item.StuUser;
                                bool submit = item.Submit;
                                if (user == LoginName)
                                {
                                    InfoLog.write("new找到上传图片的学生：" + user + name);
                                    item.AddPhoto(itemId, bitmapString, true);
                                    break;
                                }
                                index++;
                            }

                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs failures from parsing, from the Invoke call, which passes exceptions back
                // to this thread, and from the broadcasts. Actions queued with BeginInvoke fail
                // outside this catch.
                RalvaRia.ObteRix.InfoLog.write("收到学生上传图片异常：" + ex.Message+"\r\n"+ex.StackTrace);
            }
        }



        /// <summary>
        /// 1130新增功能，3秒一随机递增
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int SortCompareSubmit(StudentSubInfo item1, StudentSubInfo item2)
        {
            // Comparison for List.Sort, where a negative result puts item1 first. Nulls go before
            // non-null items and submitted before unsubmitted. Two submitted items are ordered by
            // ascending time only in a robot pen classroom; every other pair is equal.
            try
            {
                if (item1 == null && item2 == null)
                {
                    return 0;
                }
                else if (item1 != null && item2 == null)
                {
                    return 1;
                }
                else if (item1 == null && item2 != null)
                {
                    return -1;
                }
                else
                {
                    //不同 未上传图片
                    if (item1.Submit && !item2.Submit)
                    {
                        return -1;
                    }
                    else if (!item1.Submit && item2.Submit)
                    {
                        return 1;
                    }
                    else if (item1.Submit && item2.Submit)
                    {
                        //使用1130新的排序 按时间先后
                        if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom)
                        {
                            // Example: item1.time 5 against item2.time 3 returns 1, so the item
                            // with time 3 comes first.
                            if (item1.time > item2.time)
                            {
                                return 1;
                            }
                            else if (item1.time < item2.time)
                            {
                                return -1;
                            }
                        }

                        // Equal times, or any submitted pair outside a robot pen classroom,
                        // compare as equal. List.Sort is not stable, so such items may not keep
                        // their panel order.
                        return 0;


                    }
                    else
                    {
                        return 0;
                    }

                }
            }
            catch (Exception ex)
            {
                // A failure inside the comparison is logged and treated as equal, so the sort can
                // continue.
                RalvaRia.ObteRix.InfoLog.write("测评学生待排序时抛出异常："+ex.Message);
                return 0;
            }

        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReceviedPicDone(string json)
        {
            // Unlike ReceviedStuPic, any state other than Visible returns here, including
            // Collapsed.
            if (this.Visibility != Visibility.Visible)
            {
                return;
            }
            try
            {
                // In the single-question mode nothing is animated here.
                if (m_anstype != "question")
                {
                    // Invoke runs the scheduling on the panel's UI thread and passes any exception
                    // back to the catch below.
                    this.m_stupanel.Dispatcher.Invoke(new Action(() =>
                    {
                        int itemCount = m_stupanel.Children.Count;
                        // Even spacing over all children, submitted or not. With 8 children the
                        // step is 15, so submitted items below get delays 0, 15, 30 and so on.
                        // With an empty panel this division throws.
                        int time = 120 / itemCount;
                        int index = 0;

                        List<StudentSubInfo> allstu = new List<StudentSubInfo>();

                        // Snapshots each submitted item. Both time and picturetime take the item's
                        // picturetime, and time is what SortCompareSubmit compares.
                        foreach (StuPictrueItem item in this.m_stupanel.Children)
                        {
                            if (item.Submit)
                            {
                                allstu.Add(new StudentSubInfo
                                {
                                    time = item.picturetime,
                                    User = item.StuUser,
                                    StuName = item.StuName,
                                    Submit = item.Submit,
                                    picturetime = item.picturetime,
                                    ip = item.m_ip,
                                });
                            }
                        }


                        //如果是机器人课堂，直接排序
                        if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom)
                        {
                            #region  1119修改为每次发题按时间顺序提交

                            DSUtil.InfoLog.write("排序前：" + JsonConvert.SerializeObject(allstu));
                            // Every entry here is submitted, so the sort reduces to ascending
                            // time.
                            allstu.Sort(new Comparison<StudentSubInfo>(SortCompareSubmit));



                            DSUtil.InfoLog.write("排序后：" + JsonConvert.SerializeObject(allstu));

                            //如果是机器人按时间排序方式 新的排序规则

                            int timeindex = 1;
                            foreach (var item in allstu)
                            {
                                // delayindex copies the counter, so each queued action keeps its
                                // own position rather than the final value of timeindex.
                                int delayindex = timeindex;
                                // These actions queue behind the Invoke that is running, so they
                                // start only after it returns. The n-th entry in sorted order
                                // animates with a delay of n times 3000, i.e. 3000, 6000, 9000.
                                this.m_stupanel.Dispatcher.BeginInvoke(new Action(new System.Action(() =>
                                {
                                    // The child is found by display name, not username, so with
                                    // two students of the same name the first such child is
                                    // animated.
                                    StuPictrueItem a = (StuPictrueItem)this.m_stupanel.Children
                                       .Cast<object>()
                                       .Where(x =>
                                       {
                                           StuPictrueItem stu = ((StuPictrueItem)x);
                                           return stu.StuName == item.StuName;
                                       })
                                       .FirstOrDefault();

                                    a.StartTimerAnimation(delayindex * 3000);

                                })));
                                timeindex++;
                            }
                            #endregion
                        }
                        else
                        {
                            // Panel order is used as it stands: submitted items get 0, time,
                            // 2*time and so on, and unsubmitted items take no slot.
                            foreach (StuPictrueItem item in this.m_stupanel.Children)
                            {
                                if (item.Submit)
                                {
                                    item.StartTimerAnimation(index * time);
                                    index++;
                                }
                            }
                        }

                    }));

                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                RalvaRia.ObteRix.InfoLog.write("收到学生上传图片 ReceviedPicDone异常：" + ex.Message);
            }
        }


        #region 重置页面数据
        /// <summary>
        /// 重置弹窗
        /// </summary>
        /// <param name="isClear"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ResetFormData(bool isClear)
        {
            try
            {
                // With isClear, every item is removed and ResetData is called, so the panel must
                // be filled again afterwards. Otherwise the items stay and only their selection is
                // cleared.
                if (isClear)
                {
                    this.m_stupanel.Children.Clear();
                    this.m_selectedcount = 0;
                    // The label returns to its initial text; OnClick_CheckItem later replaces it
                    // with a selected count.
                    this.m_countlab.Content = "0/所有";
                    this.m_checkbox.IsChecked = false;
                    ResetData();
                }
                else
                {
                    // Every child is cast here, so any child that is not a StuPictrueItem throws
                    // and is logged below.
                    foreach (StuPictrueItem item in this.m_stupanel.Children)
                    {
                        if (item.CheckItem.IsChecked == true)
                        {
                            item.CheckItem.IsChecked = false;
                        }
                    }
                    // The count, label and all-checkbox are reset to match the now unchecked
                    // items. This branch also hides m_commonbtn and the student name border, which
                    // the clearing branch does not touch here.
                    this.m_selectedcount = 0;
                    this.m_countlab.Content = "0/所有";
                    this.m_checkbox.IsChecked = false;
                    m_commonbtn.Visibility = Visibility.Collapsed;
                    this.m_stunameborder.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                RalvaRia.ObteRix.InfoLog.write("初始化失败2：" + ex.Message);
            }
        }
        #endregion
        /// <summary>
        /// 如果checkbox默认不选中，则选中的时候加1，否则蜂鸣器按钮不能随学生选中与否变为高亮状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnClick_CheckItem(object sender, EventArgs e)
        {
            try
            {
                // sender must be a CheckBox. Unchecking one box subtracts one and clears the
                // all-checkbox; checking one either adds one or, when every visible box is
                // checked, recounts from scratch.
                if (((System.Windows.Controls.CheckBox)sender).IsChecked == false)
                {
                    if (this.m_checkbox.IsChecked == true)
                    {
                        this.m_checkbox.IsChecked = false;
                    }
                    m_selectedcount--;
                }
                else
                {
                    // Unchecked boxes that are not Visible, such as those hidden in question mode
                    // once a student's upload arrives, go into KnownCheckOn instead of blocking
                    // the all-checked state.
                    bool allVisibleChecked = true;
                    byte KnownCheckOn = 0;

                    foreach (StuPictrueItem item in this.m_stupanel.Children)
                    {
                        if (item.CheckItem.IsChecked == false)
                        {
                            if (item.CheckItem.Visibility != Visibility.Visible)
                            {
                                KnownCheckOn++;
                            }
                            else
                            {
                                allVisibleChecked = false;//有一个未选中，就为false
                            }
                        }
                    }
                    if (allVisibleChecked)
                    {
                        this.m_checkbox.IsChecked = true;
                        // Example: 10 items, 3 with hidden unchecked boxes and the other 7
                        // checked, gives 10 - 3 = 7 and ticks the all-checkbox.
                        this.m_selectedcount = m_stupanel.Children.Count - KnownCheckOn;
                    }
                    else
                    {
                        m_selectedcount++;
                    }
                }
                // Both branches end with this label text, which differs from the 0/所有 that
                // ResetFormData sets.
                this.m_countlab.Content = "已选择" + m_selectedcount + "人";
            }
            catch (Exception ex)
            {
                RalvaRia.ObteRix.InfoLog.write("Click_CheckItem异常：" + ex.Message);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReceivedCloseInfo(string json)
        {
            try
            {
                // isclose is read as text and parsed with bool.Parse, which accepts True or False
                // in any case. A missing key or any other text throws and is logged below.
                string isclosevalue = JObject.Parse(json)["isclose"].ToString();
                bool isclose = bool.Parse(isclosevalue);

                // The UI work is queued on the main window's dispatcher, so it runs later on the
                // UI thread, outside this try.
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Question mode only switches between the two photo states. Other modes first
                    // clear every selection with ResetFormData(false) and then pick the search
                    // state.
                    if (m_anstype == "question")
                    {

                        if (isclose)
                        {
                            ChangeState("拍照搜题", "photo");
                        }
                        else
                        {
                            ChangeState("拍照回答", "photo");
                        }
                    }
                    else
                    {
                        ResetFormData(false);
                        if (isclose)
                        {
                            ChangeState("搜索停止答题人", "searchno");
                        }
                        else
                        {
                            ChangeState("搜索未答题人", "search");
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                RalvaRia.ObteRix.InfoLog.write("ReceivedCloseInfo：" + ex.Message);
            }
        }


        #region lesson1

        /// <summary>
        /// 重新加载地址
        /// </summary>
        /// <param name="url"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Resetlesson1CEF(string url = "")
        {
            try
            {
                // In question mode the progress grid is shown unless the button already reads 搜索,
                // and 搜索未答题 is widened to 搜索未答题人. Cef_lesson_LoadingStateChangedEvent1 hides the
                // grid again when loading ends.
                if (m_anstype == "question")  //回答单题
                {
                    if (m_showquestionbtn.Content.ToString() != "搜索")
                    {
                        m_progressgird.Visibility = Visibility.Visible;
                        if (m_showquestionbtn.Content.ToString() == "搜索未答题")
                        {
                            m_showquestionbtn.Content = "搜索未答题人";
                        }
                    }
                }

                // A new browser is built only when none exists or the old one is disposed;
                // otherwise the existing one is reused with the new address.
                if (cef_lesson1 == null || cef_lesson1.IsDispose())
                {


                    cef_lesson1 = new DSCEFControl();

                    cef_lesson1.URL = url;
                    // m_strURL is updated only when a browser is created, not on a reload in the
                    // branch below.
                    m_strURL = url;
                    cef_lesson1.LoadingStateChangedEvent += Cef_lesson_LoadingStateChangedEvent1;
                    // Sized from the grid's ActualWidth and ActualHeight, which stay 0 until the
                    // grid has been laid out.
                    cef_lesson1.Width = m_testquestionGrid1.ActualWidth;
                    cef_lesson1.Height = m_testquestionGrid1.ActualHeight;
                    cef_lesson1.Visibility = Visibility.Visible;
                    m_testquestionGrid1.Visibility = Visibility.Visible;
                    sp_borswer.Children.Add(cef_lesson1);

                }
                else
                {
                    // Gives root_Load1 a higher z-index than sp_borswer before the new address
                    // loads.
                    Panel.SetZIndex(root_Load1, 0);
                    Panel.SetZIndex(sp_borswer, -1);
                    cef_lesson1.Visibility = Visibility.Visible;
                    m_testquestionGrid1.Visibility = Visibility.Visible;
                    cef_lesson1.LoadURL(url);
                    return;
                }
            }
            catch (Exception ex)
            {
                RalvaRia.ObteRix.InfoLog.write("加载lesson1时抛出异常：" + ex.Message);
            }
        }
        /// <summary>
        /// 加载事件
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Cef_lesson_LoadingStateChangedEvent1(object sender, CefSharp.LoadingStateChangedEventArgs e) 
        {
            // Only the end of loading acts; browser1_Loading is therefore only ever set to false
            // here.
            if (!e.IsLoading)
            {
                this.browser1_Loading = e.IsLoading;
               
                // The controls are updated through the window's dispatcher, since they can only be
                // touched on its thread; Invoke waits for that update.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    m_progressgird.Visibility = Visibility.Hidden;
                    m_showquestionbtn.Content = "搜索中";
                }));

            }
        }


        #endregion


        #region lesson

        /// <summary>
        /// 重新加载地址
        /// </summary>
        /// <param name="url"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ResetlessonCEF(string url = "")
        {
            try
            {
                // As in Resetlesson1CEF, a browser is created only when none exists or it is
                // disposed. This one also subscribes OnLoadEnd and UCFrameLoadEnd.
                if (cef_lesson == null || cef_lesson.IsDispose())
                {
                    cef_lesson = new DSCEFControl();
                    cef_lesson.URL = url;
                    cef_lesson.OnLoadEnd += Cef_lesson_OnLoadEnd;
                    cef_lesson.UCFrameLoadEnd += Cef_lesson_UCFrameLoadEnd;
                    cef_lesson.LoadingStateChangedEvent += Cef_lesson_LoadingStateChangedEvent;
                    cef_lesson.Width = root_lesson.ActualWidth;
                    // Height falls back to the window height minus 100 while rd2 has no layout
                    // height. A window 900 high gives 800, while an rd2 of 600 gives 640.
                    cef_lesson.Height = rd2.ActualHeight == 0 ? this.Height - 100 : rd2.ActualHeight + 40;
                    cef_lesson.Visibility = Visibility.Visible;
                    root_lesson.Children.Add(cef_lesson);
                }
                else
                {
                    // Unlike Resetlesson1CEF, this reload branch changes no visibility; it only
                    // raises root_Load above root_lesson and loads the address.
                    Panel.SetZIndex(root_Load, 0);
                    Panel.SetZIndex(root_lesson, -1);
                    cef_lesson.LoadURL(url);
                }
            }
            catch (Exception ex)
            {
                RalvaRia.ObteRix.InfoLog.write("加载题板lesson时抛出异常：" + ex.Message);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Cef_lesson_LoadingStateChangedEvent(object sender, CefSharp.LoadingStateChangedEventArgs e)
        {
            // When loading ends, the same z-order as the reload branch is applied again, keeping
            // root_Load above root_lesson. browser_Loading is only ever set to false here.
            if (!e.IsLoading)
            {
                this.browser_Loading = e.IsLoading;
                this.Dispatcher.Invoke(new Action(() =>
                {
                    Panel.SetZIndex(root_Load, 0);
                    Panel.SetZIndex(root_lesson, -1);
                }));
            }
        }    
        #endregion
    }
}
