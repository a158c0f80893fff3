/*
 * Keeps the login window's list of saved accounts in the XML config file and shows that list as a
 * paged row of photo tiles. SaveConfig writes the signed-in account as the last Login element and
 * restores that account's classroom preferences into the shared system info. AddLastPersonList
 * draws one page of m_LastPersons, where a page holds as many tiles as the grid has columns. The
 * tiles call UserHandleOnePerson to fill in the login fields or delete the entry, and the Index
 * setter works out which page arrows may show for the mouse-enter handler. GetTeaClassinfo fills
 * the shared class id-to-name table from the server.
 */
#pragma warning disable CS1591

namespace RalvaRia.Login
{
    using RalvaRia.SyreMex.Data;
    using RalvaRia.ObvoTor;
    using RalvaRia.ObteRix;
    using RalvaRia.Login.CustomUserControl;
    using RalvaRia.ServerInterface;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Xml;

    /// <summary>
    /// LoginWin.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWin : Window, IDisposable
    {
        #region Methods

        /// <summary>
        /// 保存帐号到配置文件
        /// </summary>
        private void SaveConfig(string photo, string person_name,bool isQRlogin=false)
        {
            // When save_flag is set the config file is left untouched.
            if (save_flag)
            {
                return    ;
            }
           string username = "";
            string pwd = "";
            bool rememberPwd = false;
            bool autoLogin = false;
            try
            {
                // The control values are read through each control's Dispatcher, so this method
                // can run off the UI thread; the locals are filled before any XML work starts.
                m_rememberPwd.Dispatcher.Invoke(new Action(() =>
                {
                    rememberPwd = m_rememberPwd.IsChecked;
                }));
                m_UserLabel.Dispatcher.Invoke(new Action(() =>
                {
                    username = m_UserLabel.Text;
                }));
                m_PwdLabel.Dispatcher.Invoke(new Action(() =>
                {
                    pwd = m_PwdLabel.Password;
                }));
                // Without a config file nothing is saved and the error is only logged.
                if (!File.Exists(SystemConfigInfo.s_ConfigXmlPath))
                {
                    InfoLog.write(Define.language_manager.GetString("ConfigFileNoExists2") + SystemConfigInfo.s_ConfigXmlPath, true);
                    return;
                }
                XmlDocument doc = new XmlDocument();
                doc.Load(SystemConfigInfo.s_ConfigXmlPath);
                XmlElement root = doc.DocumentElement;
                XmlNodeList nodeSeq = root.GetElementsByTagName("Login");
                bool bisSame = false;
                int nIndex = 0;
                // Only the first Login element whose PersonId matches the current user is acted
                // on, because both branches below break out of the loop.
                foreach (XmlElement subNode in nodeSeq)
                {
                    if (subNode.GetAttribute("PersonId") == UserInfo.s_person_id)
                    {
                        //增加记住课堂背景、笔色、文件保存 参数
                        if (subNode.HasAttribute("SelectBackgroud"))
                        {
                            // int.Parse throws on a non-numeric attribute, which ends the save
                            // through the catch below with the file left unsaved.
                            SysInfoData.m_staticsysinfodata.m_SelectBackgroud = int.Parse(subNode.GetAttribute("SelectBackgroud"));
                        }
                        else
                        {
                            // A missing attribute falls back to a fixed default of 1 for
                            // background, 9 for pen colour and 7 for the file setting.
                            SysInfoData.m_staticsysinfodata.m_SelectBackgroud = 1;
                        }
                        if (subNode.HasAttribute("SelectPenColor"))
                        {
                            SysInfoData.m_staticsysinfodata.m_SelectPenColor = int.Parse(subNode.GetAttribute("SelectPenColor"));
                        }
                        else
                        {
                            SysInfoData.m_staticsysinfodata.m_SelectPenColor = 9;
                        }
                        if (subNode.HasAttribute("DeleteClassFileSetting"))
                        {
                            SysInfoData.m_staticsysinfodata.m_DeleteClassFileSetting = int.Parse(subNode.GetAttribute("DeleteClassFileSetting"));
                        }
                        else
                        {
                            SysInfoData.m_staticsysinfodata.m_DeleteClassFileSetting = 7;
                        }


                        // The current user's element is kept at the end of the list. If it is
                        // already last it is updated in place. Otherwise it is removed and
                        // appended again below. Example: with A, B, C saved and B signing in, B is
                        // at index 1 of 3, so the file becomes A, C, B.
                        if (nIndex == nodeSeq.Count - 1)
                        {
                            bisSame = true;
                            // The password is stored encrypted only when remember is ticked;
                            // otherwise an empty string is written.
                            subNode.SetAttribute("PassWord", rememberPwd ? DesCodec.m_desCodec.DESEnCode(pwd, DesCodec.m_desCodec.DES_Key) : "");
                            // A QR-code login keeps whatever remember flag the entry already had.
                            if (!isQRlogin)
                            {
                                subNode.SetAttribute("RemeberPwd", rememberPwd ? "TRUE" : "FALSE");
                            }
                            subNode.SetAttribute("AutoLogin", "FALSE");//首次短信登录没有保护自动登录选项，默认覆盖为不自动登录
                            subNode.SetAttribute("Photo", photo);
                            subNode.SetAttribute("PersonName", person_name);
                            subNode.SetAttribute("IsYuAccountLogin", m_isYuAccountLogin ? "TRUE" : "FALSE");
                            break;
                        }
                        else
                        {
                            // Removing from the live node list is followed at once by break, so
                            // the loop never moves on to a shifted node.
                            root.RemoveChild(subNode);
                            bisSame = false;
                            break;
                        }
                    }

                    nIndex++;
                }
                // LastPersonID on the root records who signed in last, whichever branch ran.
                root.SetAttribute("LastPersonID", UserInfo.s_person_id);

                if (!bisSame)
                {
                    // The new element takes its preference attributes from the shared system info.
                    // When the user had a matching entry, these are the values just read from it.
                    // It carries no DeleteClassFileSetting, so the next save falls back to 7.
                    XmlElement subElement = doc.CreateElement("Login");
                    subElement.SetAttribute("LoginName", username);
                    subElement.SetAttribute("PassWord", rememberPwd ? DesCodec.m_desCodec.DESEnCode(pwd, DesCodec.m_desCodec.DES_Key) : "");
                    subElement.SetAttribute("RemeberPwd", rememberPwd ? "TRUE" : "FALSE");
                    // autoLogin is never changed after being set to false above, so a new entry is
                    // always written as not auto-login.
                    subElement.SetAttribute("AutoLogin", autoLogin ? "TRUE" : "FALSE");
                    subElement.SetAttribute("IsYuAccountLogin", m_isYuAccountLogin ? "TRUE" : "FALSE");
                    subElement.SetAttribute("Photo", photo);
                    subElement.SetAttribute("PersonName", person_name);

                    subElement.SetAttribute("PersonId", UserInfo.s_person_id);
                    //记录上次登录的班级id和机器人笔状态
                    subElement.SetAttribute("LastClassId", SysInfoData.m_staticsysinfodata.m_lastclassid);
                    subElement.SetAttribute("LastRobotPen", SysInfoData.m_staticsysinfodata.m_LastRobotPen.ToString().ToLower());
                    subElement.SetAttribute("SelectBackgroud", SysInfoData.m_staticsysinfodata.m_SelectBackgroud.ToString());
                    subElement.SetAttribute("SelectPenColor", SysInfoData.m_staticsysinfodata.m_SelectPenColor.ToString());

                    root.AppendChild(subElement);
                }
                doc.Save(SystemConfigInfo.s_ConfigXmlPath);
            }
            catch (Exception e)
            {
                InfoLog.write("SaveConfig error! Msg:" + e.Message + ";StackTrace:" + e.StackTrace, true);
            }
        }

        /// <summary>
        /// Shows page startIndex of the saved accounts. With 4 columns and 10 accounts, page 1
        /// covers items 4 to 7 in columns 0 to 3, and page 2 covers items 8 and 9 in columns 0 and
        /// 1.
        /// </summary>
        private void AddLastPersonList(int startIndex)
        {
            try
            {
                //删除上一次添加的控件
                for (int i = m_personGrid.Children.Count - 1; i > -1; i--)
                {
                    // Only tile controls are removed, and the loop runs backwards so a removal
                    // does not shift the children still to be checked.
                    if (m_personGrid.Children[i] is CustomImage)
                    {
                        m_personGrid.Children.RemoveAt(i);
                    }
                }

                //添加当前一页的控件
                for (int i = startIndex * m_personGrid.ColumnDefinitions.Count; i < m_LastPersons.Count; i++)
                {
                    // Stops once a full page of tiles has been added.
                    if (i - startIndex * m_personGrid.ColumnDefinitions.Count >= m_personGrid.ColumnDefinitions.Count)
                    {
                        break;
                    }

                    LastPersonInfo persion_info = (LastPersonInfo)m_LastPersons[i];

                    CustomImage img = new CustomImage();
                    img.PhotoPath = persion_info.photo;
                    img.LoginName = persion_info.login_name;
                    img.PersonName = persion_info.person_name;
                    img.m_person_id = persion_info.person_id;
                    // Each tile reports its clicks and delete requests back through
                    // UserHandleOnePerson.
                    img.UserHandleOnePerson += UserHandleOnePerson;
                    m_personGrid.Children.Add(img);
                    img.SetValue(Grid.ColumnProperty, i - (startIndex * m_personGrid.ColumnDefinitions.Count));
                    // The width is based on every child of the grid, not only tiles, and is
                    // changed only when at least one tile is added.
                    personListStackPanel.Width = m_personGrid.Children.Count * 60;
                }
            }
            catch (Exception e)
            {
                InfoLog.write("AddLastPersonList.ArrayList. error! Msg:" + e.Message + ";StackTrace:" + e.StackTrace, true);
            }
        }

        /// <summary>
        /// Acts only when the person id is in m_LastPersons and a matching Login element is in the
        /// config file. Otherwise nothing changes.
        /// </summary>
        private void UserHandleOnePerson(object sender, string type, string photopath, string personname, string loginname, string personid)
        {
            try
            {
                for (int i = 0; i < m_LastPersons.Count; i++)
                {
                    if (((LastPersonInfo)m_LastPersons[i]).person_id == personid)
                    {
                        if (!File.Exists(SystemConfigInfo.s_ConfigXmlPath))
                        {
                            InfoLog.write("ConfigXmlPath not exists. path:" + SystemConfigInfo.s_ConfigXmlPath, true);
                            return;
                        }
                        XmlDocument doc = new XmlDocument();
                        doc.Load(SystemConfigInfo.s_ConfigXmlPath);
                        XmlElement root = doc.DocumentElement;
                        XmlNodeList nodeSeq = root.GetElementsByTagName("Login");
                        foreach (XmlElement subNode in nodeSeq)
                        {
                            if (subNode.GetAttribute("PersonId") == personid)
                            {
                                // A delete removes the entry from the list, redraws the current
                                // page and drops the element from the file.
                                if (type == "DELETE_ONE_PERSON")
                                {
                                    m_LastPersons.RemoveAt(i);
                                    // Clamps the page to the new last page, which is ceil(count /
                                    // columns) - 1. The decimal cast avoids integer division,
                                    // which would not round up. Example: with 4 columns, deleting
                                    // one of 5 entries while on page 1 leaves ceil(4/4) - 1 = 0,
                                    // so the view moves to page 0.
                                    if (Index > Math.Ceiling((decimal)m_LastPersons.Count / m_personGrid.ColumnDefinitions.Count) - 1)
                                    {
                                        Index = (int)Math.Ceiling((decimal)m_LastPersons.Count / m_personGrid.ColumnDefinitions.Count) - 1;
                                        if (Index < 0)
                                        {
                                            // With no entries left, the formula gives -1, so the
                                            // page is held at 0.
                                            Index = 0;
                                        }
                                    }
                                    // Assigning Index to itself runs the setter again, so the
                                    // arrow flags are recomputed for the shorter list even when
                                    // the page did not change.
                                    Index = Index;
                                    AddLastPersonList(Index);

                                    root.RemoveChild(subNode);

                                    doc.Save(SystemConfigInfo.s_ConfigXmlPath);

                                    break;
                                }
                                else if (type == "CLICK_ONE_PERSON")
                                {
                                    this.m_UserLabel.Text = loginname;
                                    // Any value other than exactly "FALSE" counts as remembered,
                                    // including a missing attribute, which GetAttribute returns as
                                    // an empty string.
                                    bool b_remainPWD = subNode.GetAttribute("RemeberPwd") == "FALSE" ? false : true;
                                    if (b_remainPWD)
                                    {
                                        // The stored password is decrypted with the same key
                                        // SaveConfig used to encrypt it.
                                        this.m_PwdLabel.Password = DesCodec.m_desCodec.DESDeCode(subNode.GetAttribute("PassWord"), DesCodec.m_desCodec.DES_Key);
                                    }
                                    else
                                    {
                                        this.m_PwdLabel.Password = "";
                                    }

                                    this.m_rememberPwd.IsChecked = b_remainPWD;
                                    if (subNode.HasAttribute("IsYuAccountLogin"))
                                    {
                                        // The saved login type is applied so the window matches
                                        // how this account last signed in.
                                        SetLoginType(subNode.GetAttribute("IsYuAccountLogin"));
                                    }
                                    else
                                    {
                                        //兼容旧版
                                        SetLoginType("FALSE");
                                    }
                                    break;
                                }
                                else
                                {
                                    // Other request types do nothing.
                                    break;
                                }
                            }
                        }

                        break;
                    }
                }
            }
            catch (Exception e)
            {
                InfoLog.write("OnePerson_HandleOnePerson.ArrayList. error! Msg:" + e.Message + ";StackTrace:" + e.StackTrace, true);
            }
        }

        /// <summary>
        /// Shows the previous page of saved accounts. The event argument is null when the mouse
        /// wheel calls this, hence the check before marking it handled.
        /// </summary>
        private void onPrePage(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    e.Handled = true;
                }
                // Page 0 is the first page, so nothing happens there.
                if (Index == 0)
                {
                    return;
                }
                else
                {
                    Index--;
                }
                AddLastPersonList(Index);
            }
            catch (Exception ex)
            {
                InfoLog.write("onPrePage" + ".ArrayList. error! Msg:" + ex.Message + ";StackTrace:" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Shows the next page, up to the last page ceil(count / columns) - 1. Example: 10 accounts
        /// and 4 columns give ceil(2.5) - 1 = 2.
        /// </summary>
        private void onNextPage(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    e.Handled = true;
                }
                // With an empty list the last page works out to -1, so this returns at once.
                if (Index >= Math.Ceiling((decimal)m_LastPersons.Count / m_personGrid.ColumnDefinitions.Count) - 1)
                {
                    return;
                }
                else
                {
                    Index++;
                }
                AddLastPersonList(Index);
            }
            catch (Exception ex)
            {
                InfoLog.write("onNextPage" + ".ArrayList. error!Msg:" + ex.Message + ";StackTrace:" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// A positive wheel delta goes to the previous page. Zero or a negative delta goes to the
        /// next one.
        /// </summary>
        private void OnPersonGridMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                if (e.Delta > 0)
                {
                    onPrePage(this, null);
                }
                else
                {
                    onNextPage(this, null);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnPersonGridMouseWheel" + ".ArrayList. error! Msg:" + ex.Message + ";StackTrace:" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Current page number of the saved-account tiles. Setting it does not redraw the tiles;
        /// callers follow it with AddLastPersonList.
        /// </summary>
        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
                // When every account fits on one page, neither arrow is ever allowed.
                if (m_LastPersons.Count <= m_personGrid.ColumnDefinitions.Count)
                {
                    m_leftBtnCanShow = false;
                    m_rightBtnCanShow = false;
                    // Visibility changes at once only while the pointer is over the grid.
                    // Otherwise the CanShow flags are kept for the mouse-enter handler to use
                    // later.
                    if (m_isOnLastPerson)
                    {
                        m_leftBtn.Visibility = Visibility.Hidden;
                        m_rightBtn.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    if (_index == 0)
                    {
                        m_leftBtnCanShow = false;
                        m_rightBtnCanShow = true;
                        if (m_isOnLastPerson)
                        {
                            m_leftBtn.Visibility = Visibility.Hidden;
                            m_rightBtn.Visibility = Visibility.Visible;
                        }
                    }
                    else if (_index == (int)Math.Ceiling((decimal)m_LastPersons.Count / m_personGrid.ColumnDefinitions.Count) - 1)
                    {
                        m_rightBtnCanShow = false;
                        m_leftBtnCanShow = true;
                        if (m_isOnLastPerson)
                        {
                            m_rightBtn.Visibility = Visibility.Hidden;
                            m_leftBtn.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        m_rightBtnCanShow = true;
                        m_leftBtnCanShow = true;
                        if (m_isOnLastPerson)
                        {
                            m_leftBtn.Visibility = Visibility.Visible;
                            m_rightBtn.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // Only marks the window as disposed and suppresses finalization.
            this.IsDisposed = true;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Closing the window always runs Dispose, and any exception from it is logged.
                this.Dispose();
            }
            catch (Exception ex)
            {
                InfoLog.write("Dispose" + ".ArrayList. error!Msg:" + ex.Message + ";StackTrace:" + ex.StackTrace, true);
            }
        }

        private void m_personGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            // Shows only the arrows the Index setter last allowed for the current page.
            m_isOnLastPerson = true;
            if (m_leftBtnCanShow)
            {
                m_leftBtn.Visibility = Visibility.Visible;
            }
            if (m_rightBtnCanShow)
            {
                m_rightBtn.Visibility = Visibility.Visible;
            }
        }

        private void m_personGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            // Both arrows are hidden whenever the pointer leaves the tile area, whatever the
            // current page.
            m_isOnLastPerson = false;
            m_leftBtn.Visibility = Visibility.Hidden;
            m_rightBtn.Visibility = Visibility.Hidden;
        }

        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void Image_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void OnBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void OnBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void OnClick_MinBtn(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void OnClick_CloseBtn(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            // The login is marked as not successful before the window closes.
            m_bLoginSuccess = false;
            this.Close();
        }

        private void OnClick_SettingBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                e.Handled = true;

                // The settings window is created once, owned by this window, and reused on later
                // clicks. ShowDialog blocks until it is closed.
                if (m_setting_win == null)
                {
                    m_setting_win = new SettingWin();
                    m_setting_win.Owner = this;
                }

                m_setting_win.ShowDialog();
            }
            catch (Exception ex)
            {
                InfoLog.write("OnClick_SettingBtn" + ".ArrayList. error!Msg:" + ex.Message + ";StackTrace:" + ex.StackTrace, true);
            }
        }

        #endregion
        #region Methods

        private void m_rememberPwd_OnCheckBoxChanged()
        {
            bool bCheked = m_rememberPwd.IsChecked;
        }

        private void m_autoLogin_OnCheckBoxChanged()
        {
        }

        private void onRemeberGrid_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Space toggles the remember-password box from the keyboard. Any exception here is
                // ignored.
                if (e.Key == Key.Space)
                {
                    this.m_rememberPwd.IsChecked = !this.m_rememberPwd.IsChecked;
                    this.m_rememberPwd_OnCheckBoxChanged();
                }
            }
            catch (Exception)
            {
            }
        }

        private void onAutoLoginGrid_PreviewKeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Loads the signed-in teacher's classes into the shared class table. The success flag and
        /// the table are cleared first, so any failure leaves them false and empty.
        /// </summary>
        private void GetTeaClassinfo()
        {
            try
            {
                ObvoTor.UserInfo.s_bGetClassInfo = false;
                ObvoTor.UserInfo.m_ClassIDNameDic.Clear();
                // Asks only for the first page of at most 100 classes for the current person id.
                string s_serverurl = SystemConfigInfo.s_server + SysInfoData.m_staticsysinfodata.m_teaclassinterface + "?depId=" + UserInfo.s_person_id + "&pageNo=1&pageSize=100";
                HttpParamsModel httpparamsmodel = new HttpParamsModel();
                httpparamsmodel.Outtimer = 10000;
                httpparamsmodel.Url = s_serverurl;
                string getclassinforesult = DSUtil.WebUtil.HttpWebRequestAPI(httpparamsmodel);

                // An empty error message after trimming is taken as a successful request.
                if (httpparamsmodel.Errormsg.Trim().Equals(""))
                {
                    DSUtil.InfoLog.write(Define.language_manager.GetString("GetTeaClassTipOK"), true);
                    // The JSON field names and the expected status value come from the language
                    // manager's strings. The status is lower-cased before it is compared.
                    JToken jtokenresult = (JToken)JsonConvert.DeserializeObject(getclassinforesult);
                    string successflag = jtokenresult[Define.language_manager.GetString("GetTeaClass_status")].ToString().ToLower();
                    if (!successflag.Equals(Define.language_manager.GetString("GetTeaClass_success")))
                    {
                        DSUtil.InfoLog.write(Define.language_manager.GetString("GetTeaClassTipFail1") + successflag.ToString(), true);
                    }
                    else
                    {
                        // The flag is set before the loop, so a bad item that throws leaves it
                        // true, with only the classes read so far in the table and the exception
                        // ignored.
                        ObvoTor.UserInfo.s_bGetClassInfo = true;
                        foreach (JToken onejtoken in (JArray)jtokenresult[Define.language_manager.GetString("GetTeaClass_classInfo")])
                        {
                            string className = onejtoken[Define.language_manager.GetString("GetTeaClass_className")].ToString();
                            int classid = int.Parse(onejtoken[Define.language_manager.GetString("GetTeaClass_classId")].ToString());
                            // For a repeated class id the first name is kept.
                            if (!ObvoTor.UserInfo.m_ClassIDNameDic.Keys.Contains(classid))
                            {
                                ObvoTor.UserInfo.m_ClassIDNameDic.Add(classid, className);
                            }
                        }
                    }
                }
                else
                {
                    DSUtil.InfoLog.write(Define.language_manager.GetString("GetTeaClassTipFail2") + httpparamsmodel.Errormsg, true);
                }
            }
            catch (Exception)
            {
            }
        }

        private void GetCoursewareType()
        {
        }

        #endregion
    }
}
#pragma warning restore CS1591
