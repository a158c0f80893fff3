/*
 * Records a pen device's hand-in, steps through students' answer pictures in the full-screen
 * viewer, and passes a chosen picture to the explanation window. AddStuPicture holds the
 * PenPaperobj5 lock for its whole run. Under it, the method marks the matching StudentSubInfo as
 * submitted with its answer time, re-sorts the list, redraws every item through the panel's
 * dispatcher, and refreshes the progress texts. ChangeStuPicture and JumpPerStuDemo both find an
 * item by searching each panel child's StuPic text for a picture name, and they cast every child
 * of m_stupanel to StuPictrueItem.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObteRix;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using RalvaRia.SyreMex.Tool;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
    /// <summary>
    /// SubQuestionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SubQuestionWindow : Window
    {
        #region 结构体与类定义

        /// <summary>
        /// These match the arguments given to AddItem2 without and with the device Mac, but
        /// AddStuPicture calls AddItem2 directly inside a dispatcher lambda instead of through
        /// these delegates.
        /// </summary>
        private delegate void AddItemDelegate1(string loginname, string stuname, bool submit, int index);

        private delegate void AddItemDelegate2(string loginname, string stuname, bool submit, int index, string Mac);

        /// <summary>
        /// AddStuPicture appends one of these to m_sps for each hand-in, with p set to how many
        /// entries m_keyValuePairs holds for that Mac at that moment.
        /// </summary>
        public struct SubmitPonitSum
        {
            public int p;
            public string Mac;
        }

        /// <summary>
        /// AddStuPicture ignores a hand-in unless its Mac appears among these entries in
        /// m_stuPictureItemsList.
        /// </summary>
        public struct stuPictureItemsList
        {
            public string Mac;
            public bool submit;
        }

        /// <summary>
        /// 笔迹点属性定义
        /// </summary>
        public struct PointInfo
        {
            public ushort us;              //吸笔状态
            public Point pt;           //手写笔尖当前位置
            public int TimeGranules;
        };

        #endregion 结构体与类定义

        #region 放大说题中用到的事件

        /// <summary>
        /// 上一题选中项选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ExplainPerText_Click(object sender, RoutedEventArgs e)
        {
            // The sender must be a TextHyperLink, and its url is compared with each item's
            // StuUser. Only the first match is appended, one value to each of the explanation
            // window's six lists, so the same index refers to one picture in all of them.
            foreach (StuPictrueItem sitem in m_stupanel.Children)
            {
                if (sitem.StuUser == ((RalvaRia.SyreMex.Tool.CommonTools.TextHyperLink)sender).url)
                {
                    ManageWindows.m_staticmanagewindows.m_Subexplainwindow.PicList.Add(sitem.Picture);
                    ManageWindows.m_staticmanagewindows.m_Subexplainwindow.ItemNameList.Add(sitem.CheckItem.Content.ToString());
                    ManageWindows.m_staticmanagewindows.m_Subexplainwindow.StuUserList.Add(sitem.StuUser);
                    ManageWindows.m_staticmanagewindows.m_Subexplainwindow.PicNameList.Add(((TextHyperLink)sender).Text);
                    ManageWindows.m_staticmanagewindows.m_Subexplainwindow.StuNameList.Add(((TextHyperLink)sender).name);
                    ManageWindows.m_staticmanagewindows.m_Subexplainwindow.PicIDList.Add(((TextHyperLink)sender).picture_id);
                    break;
                }
            }
        }

        #endregion 放大说题中用到的事件

        #region 操作图片

        /// <summary>
        /// 查看学生上一题作答结果
        /// </summary>
        /// <param name="picname"></param>
        /// <param name="ischecked"></param>
        void JumpPerStuDemo(string picname, bool ischecked)
        {
            // The first item whose StuPic text contains picname is used. Its check box is set, and
            // then OnClick_CheckItem runs with a null event argument, reusing the click handler as
            // if the user had clicked.
            for (var i = 0; i < m_stupanel.Children.Count; i++)
            {
                StuPictrueItem temp = (StuPictrueItem)m_stupanel.Children[i];
                if (temp.StuPic.ToString().IndexOf(picname) > -1)
                {
                    temp.CheckItem.IsChecked = ischecked;
                    OnClick_CheckItem(temp.CheckItem, null);
                    break;
                }
            }
        }

        /// <summary>
        /// 全屏查看时切换到上一张或下一张学生作答
        /// </summary>
        /// <param name="picname">当前图片名</param>
        /// <param name="dicrect">0上一张，其他下一张</param>
        public void ChangeStuPicture(string picname, int dicrect)
        {
            int index = 0;
            for (; index < m_stupanel.Children.Count; index++)
            {
                StuPictrueItem temp = (StuPictrueItem)m_stupanel.Children[index];
                if (temp.Picture != null && temp.StuPic.ToString().IndexOf(picname) > -1)
                {
                    break;
                }
            }

            // If no item matched, index equals Count. The walk below still lands inside the panel,
            // because backward gives last and forward gives 0.
            int current = index;
            int last = m_stupanel.Children.Count - 1;
            if (dicrect == 0)
            {
                do
                {
                    // The walk wraps around and skips items without a Picture. For example, with
                    // five items, starting at 0 and going backward tries 4, then 3, and so on.
                    index = index == 0 ? last : index - 1;
                } while (((StuPictrueItem)m_stupanel.Children[index]).Picture == null);
            }
            else
            {
                do
                {
                    index = index >= last ? 0 : index + 1;
                } while (((StuPictrueItem)m_stupanel.Children[index]).Picture == null);
            }

            // Coming back to the start means no other item has a picture, so the viewer is left as
            // it is.
            if (index == current)
            {
                return;
            }

            StuPictrueItem target = (StuPictrueItem)m_stupanel.Children[index];
            string uploadpath = SysInfoData.m_staticsysinfodata.m_sysuploadpath;
            // The file name is read from a key in the JSON text of StuPic and joined to the upload
            // folder with "/".
            string picfile = JObject.Parse(target.StuPic.ToString())["UNREADABLE_PIC_KEY"].ToString();
            string picpath = uploadpath + "/" + picfile;

            FullScreenPicWindow fullwindow = ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow;
            // The viewer is refreshed only when the file exists and the window is already showing;
            // otherwise nothing changes.
            if (File.Exists(picpath) && fullwindow.Visibility == Visibility.Visible)
            {
                fullwindow.ResetData(true);
                fullwindow.BackImg = WebUtil.WebpToImage(picpath);
                fullwindow.m_Title = target.m_namelab.Content.ToString() + "(" + target.m_checkBox.Content.ToString();
                fullwindow.m_picname = picfile;
                fullwindow.m_CheckboxIsChecked = target.CheckItem.IsChecked.Value;
                fullwindow.m_Panel_Type = FullScreenPicWindow.Panel_Type.TYPE_CHOOSE;
                fullwindow.UpdateLayout();
            }
        }

        #endregion 操作图片

        #region 显示学生提交

        /// <summary>
        /// 接收消息调用该函数添加学生提交的作业
        /// </summary>
        /// <param name="sMac"></param>
        /// <param name="isautomatic"></param>
        public unsafe void AddStuPicture(string sMac, bool isautomatic)
        {
            try
            {
                lock (PenPaperobj5)
                {
                    // With no students loaded, a hand-in is dropped.
                    if (m_stuPictrueList.Count == 0)
                    {
                        return;
                    }

                    bool isListed = false;
                    // The loop does not stop at the first match, so every matching entry adds to
                    // m_sps. m_RBsubmitsum keeps each Mac only once, so its Count is the number of
                    // distinct devices that handed in.
                    for (int i = 0; i < m_stuPictureItemsList.Count; i++)
                    {
                        if (m_stuPictureItemsList[i].Mac == sMac)
                        {
                            isListed = true;
                            if (!m_RBsubmitsum.Exists((x) => x == sMac))
                            {
                                m_RBsubmitsum.Add(sMac);
                            }

                            SubmitPonitSum temp = new SubmitPonitSum();
                            temp.Mac = sMac;
                            temp.p = this.m_keyValuePairs[m_stuPictureItemsList[i].Mac].Count;
                            m_sps.Add(temp);
                        }
                    }
                    if (!isListed)
                    {
                        return;
                    }

                    double time;
                    // In automatic mode the answer time is the timer's m_sumtime. Otherwise it is
                    // the seconds since m_InterActionSendTime, rounded to one decimal and, during
                    // a countdown, capped at m_sumtime. For example, 75.36 s with a 60 s countdown
                    // becomes 60.
                    if (isautomatic)
                    {
                        time = ManageWindows.m_staticmanagewindows.m_timerWindow.m_sumtime;
                    }
                    else
                    {
                        time = Math.Round((DateTime.Now - SysInfoData.m_staticsysinfodata.m_InterActionSendTime).TotalSeconds, 1);
                        if (ManageWindows.m_staticmanagewindows.m_timerWindow.m_iscountdown)
                        {
                            if (time > ManageWindows.m_staticmanagewindows.m_timerWindow.m_sumtime)
                            {
                                time = ManageWindows.m_staticmanagewindows.m_timerWindow.m_sumtime;
                            }
                        }
                    }

                    // Only the first matching student gets the time. If that student already
                    // submitted, the loop stops, so a repeat hand-in does not append a second
                    // "(12.5s)"-style suffix to the name.
                    foreach (StudentSubInfo item in m_stuPictrueList)
                    {
                        if (item.Mac == sMac)
                        {
                            if (item.Submit)
                            {
                                break;
                            }
                            item.time = time;
                            item.Student_Name += "(" + time.ToString() + "s)";
                            break;
                        }
                    }

                    // If no student has this Mac, Find returns null, and the resulting exception
                    // is caught and logged below.
                    m_stuPictrueList.Find((x) =>
                    {
                        return x.Mac == sMac;
                    }).Submit = true;

                    // Sorting comes before the redraw, so the index passed to AddItem2 is the
                    // position after sorting.
                    m_stuPictrueList.Sort(SortCompareSubmit);

                    // Invoke blocks until the UI thread has redrawn the whole list at Background
                    // priority, while the lock is still held.
                    m_stupanel.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                    {
                        foreach (StudentSubInfo item in m_stuPictrueList)
                        {
                            AddItem2(item.Login_Name, item.Student_Name, item.Submit, this.m_stuPictrueList.IndexOf(item), item.Mac);
                        }
                    }));

                    // Progress counts distinct devices against the board collection's size. The
                    // not-submitted figure subtracts that count from m_stuPictureItems.Count.
                    m_SubmissionTotal = m_RBsubmitsum.Count;

                    m_stupanel.Dispatcher.Invoke(new Action(() =>
                    {
                        m_personprogress.Value = m_SubmissionTotal;
                        m_personblock.Text = "进度：" + m_SubmissionTotal + "/" + HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count;
                        m_Submittedtextblock.Text = "已提交（" + m_SubmissionTotal + "）";
                        m_NoSubmittedtextblock.Text = "未提交（" + (m_stuPictureItems.Count - m_SubmissionTotal) + "）";
                    }));
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged with this prefix and not rethrown, so the caller
                // never sees a failed hand-in.
                InfoLog.write("AddStuPicture2 Exception:" + ex.Message, true);
            }
        }

        #endregion 显示学生提交
    }
}
