/*
 * Runs the teacher side of a sub-question test: it queues students' picture uploads, paces them
 * over MQTT, mirrors thumbnail checkbox and paging events, and starts appraisal actions for the
 * shown student. Upload requests go into m_WaitingList in arrival order. m_index marks the next
 * waiting entry that has not been dispatched. m_UplodingList holds the entries now uploading,
 * capped at m_MaxUploadPersonNum. A finish message or an offline event frees a slot, and StartSend
 * then dispatches the entry at m_index, so at most the cap's number of students upload at once.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObteRix;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
    /// <summary>
    /// SubQuestionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SubQuestionWindow : Window
    {
        /// <summary>
        /// 接收图片
        /// </summary>
        /// <param name="json"></param>
        public void OnNewRevicePic(string json)
        {
            // Any parse or lookup failure in the message lands in the catch and is only logged, so
            // a bad message leaves the queues as they were.
            try
            {
                // Messages that arrive while the window is hidden are dropped and never queued.
                if (Visibility != Visibility.Visible)
                    return;
                // Only the "code" answer type uses the upload queue; any other type ignores these
                // messages.
                if (m_anstype != "code")
                    return;
                // The lock serializes the changes this method makes to both lists and m_index,
                // because one step reads all three and then updates them.
                lock (lockobj)
                {
                    string user = JObject.Parse(json)["upload_person"].ToString();
                    // upload_num picks the action: 1 queues a new upload request, 2 frees the
                    // sender's slot, and any other value does nothing.
                    int type = int.Parse(JObject.Parse(json)["upload_num"].ToString());
                    if (type == 1)
                    {
                        // If upload_picarrays is missing or not an array, picList is null and is
                        // still stored and passed on to SendStartUpload.
                        JArray picList = JObject.Parse(json)["upload_picarrays"] as JArray;
                        UploadStruct us = new UploadStruct();
                        us.isupload = false; //没有上传不用设置 
                        us.upload_person = user;
                        us.m_picList = picList;

                        //是否要清空上传序列 
                        if (m_WaitingList.Count == 0)
                            m_index = 0;

                        // The entry is always appended to the waiting list, even when no slot is
                        // free; StartSend decides whether it goes out now.
                        m_WaitingList.Add(us);

                        // With a cap of 2 and requests from A, B and C: A and B are sent and
                        // m_index becomes 2, while C waits because m_index stays at 2.
                        StartSend(us);
                    }
                    else if (type == 2)
                    {
                        //这里做清除动作
                        for (int i = 0; i < m_UplodingList.Count; i++)
                        {
                            var upload = m_UplodingList[i];
                            if (upload.upload_person == user)
                            {
                                upload.isupload = true;
                                // Removing while indexing is fine here because the loop breaks
                                // right after, and only the first matching entry is removed.
                                m_UplodingList.RemoveAt(i);
                                Console.WriteLine("###########################################################Remove  1同意完毕===");
                                // m_index equal to the waiting count means every queued entry has
                                // already been dispatched, so there is nothing to start.
                                if (m_index >= m_WaitingList.Count)
                                    break;
                                // In the A, B, C example, A's finish message frees a slot,
                                // StartSend(C) sends C, and m_index moves to 3.
                                StartSend(m_WaitingList[m_index]);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("===更改上传状态报错=== " + ex.Message, true);
            }
        }

        /// <summary>
        /// 启动发送 
        /// </summary>
        /// <param name="us"></param>
        private void StartSend(UploadStruct us)
        {
            // When the cap is reached it returns before m_index++, so the entry stays at m_index
            // and is sent later when a slot frees.
            if (m_UplodingList.Count >= m_MaxUploadPersonNum)
                return;

            // An entry already flagged as uploaded is not sent again, but m_index still advances
            // past it.
            if (us.isupload == false)
            {
                // The start-upload message goes to the topic named after the student's user name.
                MQTTTool.m_staticmqtttool.SendMsgToTopic(us.upload_person, JsonTool.m_staticjsontool.SendStartUpload(us.m_picList));
                m_UplodingList.Add(us);
            }

            m_index++;
        }


        /// <summary>
        /// 学生离线状态 
        /// </summary>
        /// <param name="json"></param>
        public void StudentLineChange(string json)
        {
            // "online" is read from the message root, while the user name comes from the nested
            // "data" object.
            var model = JObject.Parse(json)["data"];
            bool state = (bool)JObject.Parse(json)["online"];
            string user = JObject.Parse(model.ToString())["username"].ToString();
            if (state == true)
            {
                // Only entries before m_index are rechecked, because those are the ones already
                // dispatched; later entries still wait their turn through StartSend.
                for (int i = 0; i < m_index; i++)
                {
                    // This bounds check skips positions past the end of the waiting list, where
                    // m_index would point outside it.
                    if (i >= m_WaitingList.Count)
                        continue;
                    // An entry is resent only if it is not flagged as uploaded and is not in the
                    // uploading list, so a student who returns after dropping out gets the request
                    // again. This resend does not check the upload cap.
                    if (m_WaitingList[i].upload_person == user && m_WaitingList[i].isupload == false
                        && !m_UplodingList.Contains(m_WaitingList[i]))
                    {
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(m_WaitingList[i].upload_person, JsonTool.m_staticjsontool.SendStartUpload(m_WaitingList[i].m_picList));
                        m_UplodingList.Add(m_WaitingList[i]);
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_UplodingList.Count; i++)
                {
                    if (m_UplodingList[i].upload_person == user)
                    {
                        // A student who goes offline gives up their slot, and the next waiting
                        // entry is started in the same way as on a finish message.
                        m_UplodingList.RemoveAt(i);
                        if (m_index >= m_WaitingList.Count)
                            break;
                        StartSend(m_WaitingList[m_index]);
                        break;
                    }
                }
            }
        }


        private bool IsOnLine(string user)
        {
            // Scans the online list by login name and returns true on the first match; an empty
            // list gives false.
            foreach (var model in SysInfoData.m_staticsysinfodata.m_onlinestulist)
            {
                if (model.Login_Name == user)
                {
                    return true;
                }
            }
            return false;
        }



        /// <summary>
        /// 学生截图答题卡视图，选中回调
        /// </summary>
        /// <param name="ischecked"></param>
        /// <param name="picname"></param>
        public void CheckBoxChanged(bool ischecked, string picname)
        {
            try
            {
                // Dispatcher.Invoke runs the update on the panel's UI thread and waits for it to
                // finish, so this callback may come from another thread.
                m_stupanel.Dispatcher.Invoke(new Action(() =>
                {
                    foreach (StuPictrueItem ctrl in m_stupanel.Children)
                    {
                        // picname is matched to a thumbnail through the MAC that GetScreenMac
                        // gives, and only the first matching item is updated.
                        if (StaticFunctionHelper.GetScreenMac(picname) == ctrl.m_MAC)
                        {
                            ctrl.m_checkBox.IsChecked = ischecked;
                            break;
                        }
                    }

                    // The master checkbox is ticked only if every thumbnail is ticked. With no
                    // thumbnails the loop does nothing and it ends up ticked.
                    bool isall = true;
                    for (int i = 0; i < m_stupanel.Children.Count; i++)
                    {
                        StuPictrueItem ctrl = m_stupanel.Children[i] as StuPictrueItem;
                        if ((bool)ctrl.m_checkBox.IsChecked == false)
                        {
                            isall = false;
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    m_checkbox.IsChecked = isall;
                }));
            }
            catch (System.Exception ex)
            {
                InfoLog.write("===检测checkbox是否选中====" + ex.Message + ";  " + ex.StackTrace, true);
            }

        }

        /// <summary>
        /// 翻页
        /// </summary>
        /// <param name="dicrect"></param>
        public void TurnPage(int dicrect, string picname)
        {
            try
            {
                // This works like CheckBoxChanged: it finds thumbnails by the MAC taken from
                // picname and does the paging on the UI thread.
                m_stupanel.Dispatcher.Invoke(new Action(() =>
                {
                    foreach (StuPictrueItem ctrl in m_stupanel.Children)
                    {
                        if (StaticFunctionHelper.GetScreenMac(picname) == ctrl.m_MAC)
                        {
                            // Matching items are tried in order, and the loop stops at the first
                            // whose TurnPage returns true. If none does, every match is tried.
                            if (ctrl.TurnPage(dicrect))
                            {
                                break;
                            }
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                InfoLog.write("===检测checkbox是否选中====" + ex.Message + ";  " + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 关闭窗口 
        /// </summary>
        public void EndClassTest()
        {
            // Ending the test reuses the reset button's handler with no sender or args.
            OnClick_Resetbtn(null, null);
        }



        /// <summary>
        /// 点赞
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnGiveALike(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The display name in m_nametextblock is mapped back to a user name. An empty
                // result, or no appraisal window, turns the click into a no-op.
                string username = StaticFunctionHelper.GetUserByName(m_nametextblock.Text);
                if (username != "" && ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
                {
                    List<string> users = new List<string>();
                    users.Add(username);
                    // m_type is set to 1 before each appraisal call, as in the warn and comment
                    // handlers.
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.GiveALike(users);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("===点赞====" + ex.Message + ";  " + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 警告
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWarn(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Same flow as the like handler, but it sends a warning for the single displayed
                // student.
                string username = StaticFunctionHelper.GetUserByName(m_nametextblock.Text);
                if (username != "" && ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
                {
                    List<string> users = new List<string>();
                    users.Add(username);
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.GiveAlert(users);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("===警告====" + ex.Message + ";  " + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 评论
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnComment(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Unlike like and warn, this passes both the display name and the user name, with
                // the fixed argument "9", to open the comments window.
                string username = StaticFunctionHelper.GetUserByName(m_nametextblock.Text);
                if (username != "" && ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
                {
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.onShowAppraiseCommentsWindowFormOutside(m_nametextblock.Text, username, "9");
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("===评论====" + ex.Message + ";  " + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Hides the answer details and the appraisal panel, and shows an empty random-name label
        /// ready for ChangeText to fill.
        /// </summary>
        private void ChangeToRandom()
        {
            m_namegrid.Visibility = Visibility.Hidden;
            m_timegrid.Visibility = Visibility.Hidden;
            m_answergrid.Visibility = Visibility.Hidden;
            Panel_Appraise.Visibility = Visibility.Hidden;

            m_stunamelab.Visibility = Visibility.Visible;
            m_stunamelab.Text = "";
        }

        /// <summary>
        ///改变文本数据
        /// </summary>
        private void ChangeText()
        {
            Random rd = new Random();
            // Random.Next excludes its upper bound, so pick is 1..Count. With 30 online students,
            // pick is 1..30 and the index pick - 1 is 0..29.
            int pick = rd.Next(1, SysInfoData.m_staticsysinfodata.m_onlinestulist.Count + 1);
            Trace.WriteLine(pick);
            // This check only fails when no student is online: Next(1, 1) returns 1, 1 is greater
            // than 0, and the display stays as it was.
            if (pick <= SysInfoData.m_staticsysinfodata.m_onlinestulist.Count)
            {
                m_namegrid.Visibility = Visibility.Hidden;
                m_timegrid.Visibility = Visibility.Hidden;
                m_answergrid.Visibility = Visibility.Hidden;
                Panel_Appraise.Visibility = Visibility.Hidden;

                m_stunamelab.Visibility = Visibility.Visible;
                // The label shows the student's display name, while m_randomuser keeps the login
                // name of the same pick.
                m_stunamelab.Text = SysInfoData.m_staticsysinfodata.m_onlinestulist[pick - 1].Student_Name;
                m_randomuser = SysInfoData.m_staticsysinfodata.m_onlinestulist[pick - 1].Login_Name;
            }
        }

        /// <summary>
        /// Pushes root_Load1 below root_lesson so the lesson canvas is on top; ChangeToImage does
        /// the same with root_Load instead.
        /// </summary>
        private void ChangeToQuestionConvas()
        {
            // root_Load的Z序
            Panel.SetZIndex(root_Load1, -1);
            // convasTool的Z序
            Panel.SetZIndex(root_lesson, 0);
        }

        private void ChangeToImage()
        {
            // root_Load的Z序
            Panel.SetZIndex(root_Load, -1);
            // convasTool的Z序
            Panel.SetZIndex(root_lesson, 0);
        }

        /// <summary>
        /// Adds one thumbnail for every student in the full class list, not just those online, with
        /// each checkbox hidden at first.
        /// </summary>
        private void AddPicItem()
        {
            for (int i = 0; i < SysInfoData.m_staticsysinfodata.m_allstulist.Count; i++)
            {
                StuPictrueItem pictureitem = new StuPictrueItem();
                // Only the right margin is replaced, with m_rowlength, which sets the gap between
                // items in a row.
                pictureitem.Margin = new Thickness(pictureitem.Margin.Left, pictureitem.Margin.Top, m_rowlength, pictureitem.Margin.Bottom);
                pictureitem.CheckItem.Content = "";
                pictureitem.StuUser = SysInfoData.m_staticsysinfodata.m_allstulist[i].Login_Name;
                pictureitem.StuName = SysInfoData.m_staticsysinfodata.m_allstulist[i].Student_Name;
                pictureitem.CheckItem.Click += OnClick_CheckItem;
                pictureitem.m_checkBox.Visibility = Visibility.Hidden;
                m_stupanel.Children.Add(pictureitem);
                // The master checkbox is cleared again for each item added, so it is unticked once
                // the panel is filled.
                m_checkbox.IsChecked = false;
                DispatcherHelper.DoEvents();
            }
        }

        /// <summary>
        /// Hands off to the explain window: it clears this window's minimized-bar entry, hides this
        /// window, then sets up and shows the explain window.
        /// </summary>
        private void ShowDiscussWindow()
        {
            ManageWindows.m_staticmanagewindows.m_mainwindow.ForceRemoveEvent(MiniMizeWindowType.QUESTION);
            this.Visibility = Visibility.Hidden;
            // Type is assigned before SetData, so SetData runs with the current answer type
            // already in place.
            ManageWindows.m_staticmanagewindows.m_Subexplainwindow.Type = m_anstype;
            ManageWindows.m_staticmanagewindows.m_Subexplainwindow.SetData();

            ManageWindows.m_staticmanagewindows.m_Subexplainwindow.WindowState = WindowState.Maximized;

            //防止拖进去
            ManageWindows.m_staticmanagewindows.m_Subexplainwindow.ResizeMode = ResizeMode.NoResize;

            ManageWindows.m_staticmanagewindows.m_Subexplainwindow.Show();
        }
    }
}
