/*
 * Runs the teacher-side window that chooses who fills the slots of a 1-, 4- or 6-slot push-screen
 * layout. It keeps the slot labels, the checked state of the teacher and student tiles, and the
 * shared student list in step with MQTT messages. Clicks, remote requests and layout changes all
 * reach the teacher and student click handlers. These either fill the first free slot that
 * GetLocation finds or clear the slot whose Tag matches a login name, then optionally publish the
 * change through SendPushScreenMessage. AddTeacherAndStudents builds the tiles that SetData later
 * updates by list index. Cross-thread entry points marshal onto the dispatcher and lock obj.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.WindowsAPI;
using ObviBex;
using MahApps.Metro.Controls;
using Newtonsoft.Json.Linq;
using NewScreenTool;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;



namespace RalvaRia.SyreMex.Windows.InteractionWindow.PushScreen
{
    /// <summary>
    /// PushScreenWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PushScreenWindow : Window
    {
        /// <summary>
        /// Opaque brush used as the background of the selected layout button and as the foreground
        /// of the buttons that are not selected.
        /// </summary>
        private SolidColorBrush m_bluebackground;
        /// <summary>
        /// Opaque white, used as the foreground of the selected layout button.
        /// </summary>
        private SolidColorBrush m_whitebackground;
        /// <summary>
        /// An alpha of zero makes this brush fully transparent; ChangeScreenNum gives it to the
        /// layout button that loses the selection.
        /// </summary>
        private SolidColorBrush m_defaultbackground;
        /// <summary>
        /// Lock object taken inside the dispatcher callbacks of ChangeScreenNum, SetPushScreen,
        /// SetData and CheckOfflinePushScreen, so their slot and tile updates run one at a time.
        /// Monitor locks are reentrant on the owning thread, so a nested call on the UI thread does
        /// not block itself.
        /// </summary>
        private object obj;
        /// <summary>
        /// Holds the active layout in ScreenType. Every branch in this class compares it with 1, 4
        /// or 6. It also serves as the DataContext of the left grid.
        /// </summary>
        private ScreenUIBinding m_ScreenUIBinding;

        /// <summary>
        /// Native window handle. It stays at its default value until Window_Loaded fills it, and
        /// the focus code passes it to SetFocus.
        /// </summary>
        public IntPtr Handle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set;
        }

        /// <summary>
        /// The brushes are built once per window and reused for every highlight change.
        /// InitializeComponent must run before Grid_LeftGrid is read, because named XAML elements
        /// are only assigned during that call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PushScreenWindow()
            : base()
        {
            this.m_bluebackground = new SolidColorBrush(Color.FromArgb(((byte)(255)), ((byte)(44)), ((byte)(131)), ((byte)(234))));
            this.m_whitebackground = new SolidColorBrush(Color.FromArgb(((byte)(255)), ((byte)(255)), ((byte)(255)), ((byte)(255))));
            this.m_defaultbackground = new SolidColorBrush(Color.FromArgb(((byte)(0)), ((byte)(0)), ((byte)(0)), ((byte)(0))));
            this.obj = new object();
            this.m_ScreenUIBinding = new ScreenUIBinding();
            this.InitializeComponent();
            this.Grid_LeftGrid.DataContext = this.m_ScreenUIBinding;
        }

        /// <summary>
        /// Turning Topmost off and then on again pushes the window back to the top of the z-order;
        /// setting it to true when it is already true would change nothing. Keyboard focus is then
        /// requested through the native handle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void M_screentool_WindowShowHandler()
        {
            this.Topmost = false;
            this.Topmost = true;
            
            Win32APIS.SetFocus(this.Handle);
        }

        /// <summary>
        /// Every close request is cancelled, so the single window instance survives and can be
        /// shown again. OnClick_Closebtn and HideWindow hide the window instead of closing it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddTeacherAndStudents()
        {
            try
            {
                // The three null checks skip the screen-tool wiring completely when any link in
                // the chain is missing.
                if (DsUseParam.m_staticuseparam != null)
                {
                    if (DsUseParam.m_staticuseparam.m_mqttthread != null)
                    {
                        if (DsUseParam.m_staticuseparam.m_mqttthread.m_screentool != null)
                        {
                            // Each handler is removed before it is added, so repeated calls never
                            // stack duplicate subscriptions; removing a handler that is not
                            // attached does nothing.
                            DsUseParam.m_staticuseparam.m_mqttthread.m_screentool.ShowPushScreenEventHandler -= new ManageScreen.ShowPushScreenEvent(this.M_screentool_ShowPushScreenEventHandler);
                            DsUseParam.m_staticuseparam.m_mqttthread.m_screentool.WindowShowHandler -= new ManageScreen.WindowShow(this.M_screentool_WindowShowHandler);
                            DsUseParam.m_staticuseparam.m_mqttthread.m_screentool.CloseAllScreenHandler -= new ManageScreen.CloseAllScreen(this.M_screentool_CloseAllScreenHandler);
                            DsUseParam.m_staticuseparam.m_mqttthread.m_screentool.CloseUserPushScreenHandler -= new ManageScreen.CloseUserPushScreen(this.M_screentool_CloseUserPushScreenHandler);
                            DsUseParam.m_staticuseparam.m_mqttthread.m_screentool.ShowPushScreenEventHandler += new ManageScreen.ShowPushScreenEvent(this.M_screentool_ShowPushScreenEventHandler);
                            DsUseParam.m_staticuseparam.m_mqttthread.m_screentool.WindowShowHandler += new ManageScreen.WindowShow(this.M_screentool_WindowShowHandler);
                            DsUseParam.m_staticuseparam.m_mqttthread.m_screentool.CloseAllScreenHandler += new ManageScreen.CloseAllScreen(this.M_screentool_CloseAllScreenHandler);
                            DsUseParam.m_staticuseparam.m_mqttthread.m_screentool.CloseUserPushScreenHandler += new ManageScreen.CloseUserPushScreen(this.M_screentool_CloseUserPushScreenHandler);
                        }
                    }
                }

                // The teacher tile uses the same remove-then-add pattern, so running this method
                // again still leaves one subscription.
                this.teacher.TeacherClickEventHandler -= new TeaShowItem.TeacherClickEvent(this.Teacher_TeacherClickEventHandler);
                this.teacher.TeacherClickEventHandler += new TeaShowItem.TeacherClickEvent(this.Teacher_TeacherClickEventHandler);
                // BeginInvoke queues the rebuild at Background priority and returns at once, so
                // the panel can still hold its old tiles when this method returns.
                this.m_stupanel.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                  {
                      // The panel is rebuilt from scratch in the order of m_allstulist, so child i
                      // belongs to list entry i. AddItem, called from SetData, relies on that
                      // positional match.
                      this.m_stupanel.Children.Clear();
                      this.teacher.TeaName = UserInfo.s_person_name;

                      // This label shows only the total count; SetData later replaces it with the
                      // online and total counts.
                      this.m_countlab.Content = "总人数：" + SysInfoData.m_staticsysinfodata.m_allstulist.Count;

                      foreach (StudentInfo stu in SysInfoData.m_staticsysinfodata.m_allstulist)
                      {
                          // Each tile copies the student's person id, name, online flag, login
                          // name and avatar path. IsChecked keeps the tile's default here, and
                          // SetData later restores it from the list.
                          StuShowItem show = new StuShowItem()
                          {
                              Margin = new Thickness(0, 0, 18, 15),
                              StuID = stu.Person_ID, //person_id
                              StuName = stu.Student_Name,
                              OnLine = stu.Online,
                              User = stu.Login_Name,
                              AvatarFileLocalPath = stu.AvatarFileLocalPath
                          };
                          // A newly created tile has no subscribers, so this removal changes
                          // nothing. Every tile routes clicks into SI_StudentClickEventHandler.
                          show.StudentClickEventHandler -= new StuShowItem.StudentClickEvent(this.SI_StudentClickEventHandler);
                          show.StudentClickEventHandler += new StuShowItem.StudentClickEvent(this.SI_StudentClickEventHandler);
                          this.m_stupanel.Children.Add(show);
                      }
                  }));

            }
            catch (Exception ex)
            {


                // Any failure during the wiring or the synchronous part is logged with its message
                // and stack trace instead of reaching the caller.
                InfoLog.write("ScreenTeacherAStuWindow / AddTeacherAndStudents() 错误 ：" + ex.Message + " /" + ex.StackTrace, true);

            }


        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void M_screentool_ShowPushScreenEventHandler()
        {
            try
            {
                // An already visible window is only restored from minimized and brought to the
                // front, with no network traffic.
                if (this.Visibility == Visibility.Visible)
                {
                    if (this.WindowState == WindowState.Minimized)
                    {
                        this.WindowState = WindowState.Normal;
                    }
                    this.Topmost = false;
                    this.Topmost = true;

                    // The handle is the one captured in Window_Loaded.
                    Win32APIS.SetFocus(this.Handle);
                }
                else
                {
                    // A hidden window is shown and also publishes the student-list request built
                    // by JsonTool on the teacher connect topic. Later calls while it stays visible
                    // skip this request.
                    this.Show();
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(Const_Topic.s_topic_TeacherConnent, JsonTool.m_staticjsontool.SendStuListRequire());
                }
            }
            catch (Exception ex)
            {


                InfoLog.write("ScreenTeacherAStuWindow / M_screentool_ShowPushScreenEventHandler() 错误 ：" + ex.Message + " /" + ex.StackTrace, true);

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void M_screentool_CloseUserPushScreenHandler(string user)
        {
            try
            {
                // The local login name identifies the teacher. The teacher handler is called with
                // ischecked true, which selects its removal branch, needsendmsg true so the
                // removal is published, and isforce false so the usual guards still apply.
                if (user == UserInfo.s_login_name)
                {
                    this.Teacher_TeacherClickEventHandler(UserInfo.s_person_name, true, this.teacher, true, false);
                }
                else
                {
                    // For a student, the tile and the shared list entry are unchecked first, and
                    // then the removal branch runs. The empty stuname argument is not read on that
                    // branch.
                    StuShowItem sender = this.GetPushScreenUser(user);
                    sender.IsChecked = false;
                    this.ChangeCheckedState(sender.StuID, false);
                    this.SI_StudentClickEventHandler("", sender.StuID, user, true, sender, true, false);
                }
            }
            catch (Exception ex)
            {


                InfoLog.write("ScreenTeacherAStuWindow / M_screentool_CloseUserPushScreenHandler() 错误 ：" + ex.Message + " /" + ex.StackTrace, true);

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void M_screentool_CloseAllScreenHandler()
        {
            // Closing every screen is done by switching to the single layout. That clears all
            // slots across all layouts and publishes the switch, even when the layout is already
            // 1.
            this.ChangeScreenNum(1, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Teacher_TeacherClickEventHandler(string teachername, bool ischecked, TeaShowItem sender, bool needsendmsg,bool isforce)
        {
            try
            {

                // Unless isforce is set, the request is ignored while m_bIsRobberScreen is true or
                // m_broadcastmark holds anything other than "0". CheckOfflinePushScreen passes
                // isforce to get past both guards.
                if (!isforce)
                {
                    if (DsUseParam.m_staticuseparam.m_bIsRobberScreen)
                    {
                        return;
                    }
                    if (DsUseParam.m_staticuseparam.m_broadcastmark != "0")
                    {
                        return;
                    }
                }

                // When ischecked is true, the teacher counts as pushed. The active layout is
                // searched for the first slot whose Tag equals the local login name, and only that
                // slot is cleared.
                if (ischecked)
                {
                    // In the single layout, the only slot is index 0.
                    if (this.m_ScreenUIBinding.ScreenType == 1)
                    {
                        // Tag is compared through ToString, so every slot needs a non-null Tag.
                        // SetTextBlockContent stores an empty string there when a slot is cleared.
                        if (this.Txt_OneName.Tag.ToString() == UserInfo.s_login_name)
                        {
                            this.SetTextBlockContent(this.Txt_OneName, "", "");
                           

                           

                            // The value 2 passed as on marks a removal, and the slot index tells
                            // receivers which position emptied. Add messages use 1.
                            if (needsendmsg)
                            {
                                this.SendPushScreenMessage(false, 2, 0, UserInfo.s_login_name);
                            }

                            // The tile is unchecked only when a matching slot was found. If the
                            // teacher sits in no slot of the active layout, IsChecked keeps its
                            // value.
                            sender.IsChecked = false;

                           

                        }
                    }
                    else if (this.m_ScreenUIBinding.ScreenType == 4)
                    {
                        // In the four layout, labels One to Four are tested in order and map to
                        // indexes 0 to 3 in the message.
                        if (this.Txt_FourName_One.Tag.ToString() == UserInfo.s_login_name)
                        {
                            this.SetTextBlockContent(this.Txt_FourName_One, "", "");
                           

                            if (needsendmsg)
                            {
                                this.SendPushScreenMessage(false, 2, 0, UserInfo.s_login_name);
                            }

                            sender.IsChecked = false;

                           

                        }
                        else if (this.Txt_FourName_Two.Tag.ToString() == UserInfo.s_login_name)
                        {
                            this.SetTextBlockContent(this.Txt_FourName_Two, "", "");
                            
                            if (needsendmsg)
                            {
                                this.SendPushScreenMessage(false, 2, 1, UserInfo.s_login_name);
                            }

                            sender.IsChecked = false;

                        }
                        else if (this.Txt_FourName_Three.Tag.ToString() == UserInfo.s_login_name)
                        {
                            this.SetTextBlockContent(this.Txt_FourName_Three, "", "");
                           
                            if (needsendmsg)
                            {
                                this.SendPushScreenMessage(false, 2, 2, UserInfo.s_login_name);
                            }
                            sender.IsChecked = false;


                        }
                        else if (this.Txt_FourName_Four.Tag.ToString() == UserInfo.s_login_name)
                        {
                            this.SetTextBlockContent(this.Txt_FourName_Four, "", "");
                          
                            if (needsendmsg)
                            {
                                this.SendPushScreenMessage(false, 2, 3, UserInfo.s_login_name);
                            }

                            sender.IsChecked = false;

                           

                        }
                    }
                    else if (this.m_ScreenUIBinding.ScreenType == 6)
                    {
                        // In the six layout, labels One to Six map to indexes 0 to 5, following
                        // the same pattern.
                        if (this.Txt_SixName_One.Tag.ToString() == UserInfo.s_login_name)
                        {
                            this.SetTextBlockContent(this.Txt_SixName_One, "", "");
                           
                            if (needsendmsg)
                            {
                                this.SendPushScreenMessage(false, 2, 0, UserInfo.s_login_name);
                            }

                            sender.IsChecked = false;

                           
                        }
                        else if (this.Txt_SixName_Two.Tag.ToString() == UserInfo.s_login_name)
                        {
                            this.SetTextBlockContent(this.Txt_SixName_Two, "", "");
                            
                            if (needsendmsg)
                            {
                                this.SendPushScreenMessage(false, 2, 1, UserInfo.s_login_name);
                            }

                            sender.IsChecked = false;

                           

                        }
                        else if (this.Txt_SixName_Three.Tag.ToString() == UserInfo.s_login_name)
                        {
                            this.SetTextBlockContent(this.Txt_SixName_Three, "", "");
                            
                            if (needsendmsg)
                            {
                                this.SendPushScreenMessage(false, 2, 2, UserInfo.s_login_name);
                            }

                            sender.IsChecked = false;

                          
                        }
                        else if (this.Txt_SixName_Four.Tag.ToString() == UserInfo.s_login_name)
                        {
                            this.SetTextBlockContent(this.Txt_SixName_Four, "", "");
                          
                            if (needsendmsg)
                            {
                                this.SendPushScreenMessage(false, 2, 3, UserInfo.s_login_name);
                            }

                            sender.IsChecked = false;

                           
                        }
                        else if (this.Txt_SixName_Five.Tag.ToString() == UserInfo.s_login_name)
                        {
                            this.SetTextBlockContent(this.Txt_SixName_Five, "", "");
                          
                            if (needsendmsg)
                            {
                                this.SendPushScreenMessage(false, 2, 4, UserInfo.s_login_name);
                            }

                            sender.IsChecked = false;

                          
                        }
                        else if (this.Txt_SixName_Six.Tag.ToString() == UserInfo.s_login_name)
                        {
                            this.SetTextBlockContent(this.Txt_SixName_Six, "", "");
                            
                            if (needsendmsg)
                            {
                                this.SendPushScreenMessage(false, 2, 5, UserInfo.s_login_name);
                            }

                            sender.IsChecked = false;


                        }
                    }

                    // After every removal attempt, CheckIsClear54 calls
                    // MQTTTool.ClearCode53_54(false) if every slot of the active layout is now
                    // empty.
                    this.CheckIsClear54();


                }
                else
                {
                    // When ischecked is false, this branch adds the teacher. GetLocation returns
                    // the first free slot index, or -1 when the layout is full.
                    int location = this.GetLocation();
                    if (location == -1)
                    {
                        // In the 4 and 6 layouts, a full screen refuses the add with a modal
                        // alert. In the single layout, -1 falls through to the switch below, which
                        // replaces the current occupant.
                        if (this.m_ScreenUIBinding.ScreenType != 1)
                        {
                            DsAlertWindow alert = new DsAlertWindow("推送屏幕", "屏幕数量不足", "关闭");

                            // The alert is stored in ManageWindows so ChangeScreenNum can close
                            // it. ShowDialog blocks this handler until the alert goes away.
                            ManageWindows.m_staticmanagewindows.m_alertwindow = alert;
                            alert.ShowDialog();

                            return;
                        }
                    }

                    switch (location)
                    {
                        case -1:
                            {
                                // When the single slot is full, its occupant is removed first
                                // through the matching handler with needsendmsg true, which
                                // publishes the removal. The teacher then takes slot 0. Example: a
                                // student holds slot 0 and the teacher clicks. The student handler
                                // clears the slot and sends on 2 for index 0, then this code
                                // writes the teacher's name and sends on 1 for index 0.
                                if (this.m_ScreenUIBinding.ScreenType == 1)
                                {
                                    if (this.Txt_OneName.Text != "")
                                    {
                                        if (this.Txt_OneName.Tag.ToString() == UserInfo.s_login_name)
                                        {
                                            // The teacher handler is re-entered with the tile's
                                            // current checked state. When IsChecked is true, that
                                            // takes the removal branch and empties the slot before
                                            // the teacher is written back.
                                            this.Teacher_TeacherClickEventHandler(this.Txt_OneName.Text, this.teacher.IsChecked, this.teacher, true, false);
                                        }
                                        else
                                        {
                                            // For a student occupant, the tile and the list entry
                                            // are unchecked, and the removal branch runs with
                                            // publishing turned on.
                                            StuShowItem sitem = this.GetPushScreenUser(this.Txt_OneName.Tag.ToString());
                                            sitem.IsChecked = false;
                                            this.ChangeCheckedState(sitem.StuID, false);
                                            this.SI_StudentClickEventHandler(this.Txt_OneName.Text, "", this.Txt_OneName.Tag.ToString(), true, sitem, true, false);
                                        }
                                    }

                                    // Tag receives the login name, which is how later lookups
                                    // recognise the teacher's slot.
                                    this.SetTextBlockContent(this.Txt_OneName, teachername, UserInfo.s_login_name);
                                   

                                    if (needsendmsg)
                                    {
                                        this.SendPushScreenMessage(false, 1, 0, UserInfo.s_login_name);
                                    }

                                }
                                break;
                            }
                        // Index 0 exists in every layout, so each layout writes its own first
                        // label.
                        case 0:
                            {
                                if (this.m_ScreenUIBinding.ScreenType == 1)
                                {
                                    this.SetTextBlockContent(this.Txt_OneName, teachername, UserInfo.s_login_name);
                                }
                                else if (this.m_ScreenUIBinding.ScreenType == 4)
                                {
                                    this.SetTextBlockContent(this.Txt_FourName_One, teachername, UserInfo.s_login_name);
                                }
                                else if (this.m_ScreenUIBinding.ScreenType == 6)
                                {
                                    this.SetTextBlockContent(this.Txt_SixName_One, teachername, UserInfo.s_login_name);
                                }


                               
                                if (needsendmsg)
                                {
                                    // The message carries location, the same index that
                                    // GetLocation picked.
                                    this.SendPushScreenMessage(false, 1, location, UserInfo.s_login_name);
                                }
                                break;
                            }
                        // Indexes 1 to 3 exist only in the 4 and 6 layouts; for layout 1,
                        // GetLocation returns only -1 or 0.
                        case 1:
                            {
                                if (this.m_ScreenUIBinding.ScreenType == 4)
                                {
                                    this.SetTextBlockContent(this.Txt_FourName_Two, teachername, UserInfo.s_login_name);
                                }
                                else if (this.m_ScreenUIBinding.ScreenType == 6)
                                {
                                    this.SetTextBlockContent(this.Txt_SixName_Two, teachername, UserInfo.s_login_name);

                                }



                             

                                if (needsendmsg)
                                {
                                    this.SendPushScreenMessage(false, 1, location, UserInfo.s_login_name);
                                }
                                break;
                            }
                        case 2:
                            {
                                if (this.m_ScreenUIBinding.ScreenType == 4)
                                {
                                    this.SetTextBlockContent(this.Txt_FourName_Three, teachername, UserInfo.s_login_name);
                                }
                                else if (this.m_ScreenUIBinding.ScreenType == 6)
                                {
                                    this.SetTextBlockContent(this.Txt_SixName_Three, teachername, UserInfo.s_login_name);

                                }


                                if (needsendmsg)
                                {
                                    this.SendPushScreenMessage(false, 1, location, UserInfo.s_login_name);
                                }

                                break;
                            }
                        case 3:
                            {
                                if (this.m_ScreenUIBinding.ScreenType == 4)
                                {
                                    this.SetTextBlockContent(this.Txt_FourName_Four, teachername, UserInfo.s_login_name);
                                }
                                else if (this.m_ScreenUIBinding.ScreenType == 6)
                                {
                                    this.SetTextBlockContent(this.Txt_SixName_Four, teachername, UserInfo.s_login_name);

                                }


                              

                                if (needsendmsg)
                                {
                                    this.SendPushScreenMessage(false, 1, location, UserInfo.s_login_name);
                                }

                                break;
                            }
                        // Indexes 4 and 5 exist only in the six layout, so the message is sent
                        // inside that check.
                        case 4:
                            {
                                if (this.m_ScreenUIBinding.ScreenType == 6)
                                {
                                    this.SetTextBlockContent(this.Txt_SixName_Five, teachername, UserInfo.s_login_name);

                                   

                                    if (needsendmsg)
                                    {
                                        this.SendPushScreenMessage(false, 1, location, UserInfo.s_login_name);
                                    }

                                }
                                
                                break;
                            }
                        case 5:
                            {
                                if (this.m_ScreenUIBinding.ScreenType == 6)
                                {
                                    this.SetTextBlockContent(this.Txt_SixName_Six, teachername, UserInfo.s_login_name);

                                   
                                    if (needsendmsg)
                                    {
                                        this.SendPushScreenMessage(false, 1, location, UserInfo.s_login_name);
                                    }
                                }
                                
                                break;
                            }
                        // GetLocation returns only values from -1 to 5, so this branch is not
                        // reached with its results.
                        default:
                            break;
                    } 

                    // The tile is marked checked after every add path, including the single-layout
                    // replacement.
                    sender.IsChecked = true;

                }
            }
            catch (Exception ex)
            {


                InfoLog.write("ScreenTeacherAStuWindow / Teacher_TeacherClickEventHandler() 错误 ：" + ex.Message + " /" + ex.StackTrace, true);

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SI_StudentClickEventHandler(string stuname, string stuid, string user, bool ischecked, StuShowItem sender, bool needsendmsg, bool isforce)
        {
            try
            {
                // The same robber-screen and broadcast-mark guards apply here as in the teacher
                // handler, and isforce bypasses both.
                if (!isforce)
                {
                    if (DsUseParam.m_staticuseparam.m_bIsRobberScreen)
                    {
                        return;
                    }
                    if (DsUseParam.m_staticuseparam.m_broadcastmark != "0")
                    {
                        return;
                    }
                }

                // The removal branch matches the slot by the user login name stored in Tag.
                // Besides clearing the label, it updates the student's StudentInfo entry through
                // ChangeCheckedState, so a later SetData does not bring the check back.
                if (ischecked)
                {
                    if (this.m_ScreenUIBinding.ScreenType == 1)
                    {
                        if (this.Txt_OneName.Tag.ToString() == user)
                        {
                            this.SetTextBlockContent(this.Txt_OneName, "", "");
                           

                            if (needsendmsg)
                            {
                                // The true first argument makes SendPushScreenMessage also publish
                                // to the topic named after the student's login name.
                                this.SendPushScreenMessage(true, 2, 0, user);
                            }

                            sender.IsChecked = false;

                            // The tile and the shared list are unchecked only when a slot matched,
                            // as in the teacher handler.
                            this.ChangeCheckedState(sender.StuID, false);

                        }
                    }
                    else if (this.m_ScreenUIBinding.ScreenType == 4)
                    {
                        if (this.Txt_FourName_One.Tag.ToString() == user)
                        {
                            this.SetTextBlockContent(this.Txt_FourName_One, "", "");
                            

                            if (needsendmsg)
                            {
                                this.SendPushScreenMessage(true, 2, 0, user);
                            }

                            sender.IsChecked = false;

                            this.ChangeCheckedState(sender.StuID, false);
                        }
                        else if (this.Txt_FourName_Two.Tag.ToString() == user)
                        {
                            this.SetTextBlockContent(this.Txt_FourName_Two, "", "");
                            
                            if (needsendmsg)
                            {
                                this.SendPushScreenMessage(true, 2, 1, user);
                            }

                            sender.IsChecked = false;

                            this.ChangeCheckedState(sender.StuID, false);
                        }
                        else if (this.Txt_FourName_Three.Tag.ToString() == user)
                        {
                            this.SetTextBlockContent(this.Txt_FourName_Three, "", "");
                           
                            if (needsendmsg)
                            {
                                this.SendPushScreenMessage(true, 2, 2, user);
                            }

                            sender.IsChecked = false;

                            this.ChangeCheckedState(sender.StuID, false);

                        }
                        else if (this.Txt_FourName_Four.Tag.ToString() == user)
                        {
                            this.SetTextBlockContent(this.Txt_FourName_Four, "", "");
                           
                            if (needsendmsg)
                            {
                                this.SendPushScreenMessage(true, 2, 3, user);
                            }

                            sender.IsChecked = false;

                            this.ChangeCheckedState(sender.StuID, false);
                        }
                    }
                    else if (this.m_ScreenUIBinding.ScreenType == 6)
                    {
                        if (this.Txt_SixName_One.Tag.ToString() == user)
                        {
                            this.SetTextBlockContent(this.Txt_SixName_One, "", "");
                           
                            if (needsendmsg)
                            {
                                this.SendPushScreenMessage(true, 2, 0, user);
                            }

                            sender.IsChecked = false;

                            this.ChangeCheckedState(sender.StuID, false);

                        }
                        else if (this.Txt_SixName_Two.Tag.ToString() == user)
                        {
                            this.SetTextBlockContent(this.Txt_SixName_Two, "", "");
                            
                            if (needsendmsg)
                            {
                                this.SendPushScreenMessage(true, 2, 1, user);
                            }

                            sender.IsChecked = false;

                            this.ChangeCheckedState(sender.StuID, false);

                        }
                        else if (this.Txt_SixName_Three.Tag.ToString() == user)
                        {
                            this.SetTextBlockContent(this.Txt_SixName_Three, "", "");
                            
                            if (needsendmsg)
                            {
                                this.SendPushScreenMessage(true, 2, 2, user);
                            }

                            sender.IsChecked = false;

                            this.ChangeCheckedState(sender.StuID, false);
                        }
                        else if (this.Txt_SixName_Four.Tag.ToString() == user)
                        {
                            this.SetTextBlockContent(this.Txt_SixName_Four, "", "");
                          
                            if (needsendmsg)
                            {
                                this.SendPushScreenMessage(true, 2, 3, user);
                            }
                            sender.IsChecked = false;

                            this.ChangeCheckedState(sender.StuID, false);
                        }
                        else if (this.Txt_SixName_Five.Tag.ToString() == user)
                        {
                            this.SetTextBlockContent(this.Txt_SixName_Five, "", "");
                           
                            if (needsendmsg)
                            {
                                this.SendPushScreenMessage(true, 2, 4, user);
                            }
                            sender.IsChecked = false;

                            this.ChangeCheckedState(sender.StuID, false);
                        }
                        else if (this.Txt_SixName_Six.Tag.ToString() == user)
                        {
                            this.SetTextBlockContent(this.Txt_SixName_Six, "", "");
                          
                            if (needsendmsg)
                            {
                                this.SendPushScreenMessage(true, 2, 5, user);
                            }
                            sender.IsChecked = false;

                            this.ChangeCheckedState(sender.StuID, false);
                        }
                    }

                    // The layout check runs even when no slot matched, so a call that finds
                    // nothing can still trigger ClearCode53_54(false) on an empty layout.
                    this.CheckIsClear54();
                }
                else
                {
                    // The add branch uses the same first-free-slot search, and the same alert
                    // refuses a full 4 or 6 layout.
                    int location = this.GetLocation();
                    if (location == -1)
                    {
                        if (this.m_ScreenUIBinding.ScreenType != 1)
                        {
                            DsAlertWindow alert = new DsAlertWindow("推送屏幕", "屏幕数量不足", "关闭");

                            ManageWindows.m_staticmanagewindows.m_alertwindow = alert;
                            alert.ShowDialog();


                            return;
                        }
                    }
                    switch (location)
                    {

                        case -1:
                            {
                                // A full single layout first removes its occupant, teacher or
                                // student, with publishing turned on, then writes this student
                                // into slot 0.
                                if (this.m_ScreenUIBinding.ScreenType == 1)
                                {
                                    if (this.Txt_OneName.Text != "")
                                    {
                                        if (this.Txt_OneName.Tag.ToString() == UserInfo.s_login_name)
                                        {
                                            this.Teacher_TeacherClickEventHandler(this.Txt_OneName.Text, this.teacher.IsChecked, this.teacher, true, false);
                                        }
                                        else
                                        {
                                            StuShowItem sitem = this.GetPushScreenUser(this.Txt_OneName.Tag.ToString());
                                            sitem.IsChecked = false;
                                            this.ChangeCheckedState(sitem.StuID, false);
                                            this.SI_StudentClickEventHandler(this.Txt_OneName.Text, "", this.Txt_OneName.Tag.ToString(), true, sitem, true, false);
                                        }
                                    }
                                    // Text receives the display name and Tag receives the login
                                    // name that later removals match against.
                                    this.SetTextBlockContent(this.Txt_OneName, stuname, user);
                                   
                                    if (needsendmsg)
                                    {
                                        this.SendPushScreenMessage(true, 1, 0, user);
                                    }

                                }

                                break;
                            }
                        // From here on, each case writes the label for the chosen index in the
                        // active layout, then publishes the add with that index.
                        case 0:
                            {
                                if (this.m_ScreenUIBinding.ScreenType == 1)
                                {
                                    this.SetTextBlockContent(this.Txt_OneName, stuname, user);
                                }
                                else if (this.m_ScreenUIBinding.ScreenType == 4)
                                {
                                    this.SetTextBlockContent(this.Txt_FourName_One, stuname, user);
                                }
                                else if (this.m_ScreenUIBinding.ScreenType == 6)
                                {
                                    this.SetTextBlockContent(this.Txt_SixName_One, stuname, user);
                                }

                              
                                if (needsendmsg)
                                {
                                    this.SendPushScreenMessage(true, 1, location, user);
                                }

                                break;
                            }
                        case 1:
                            {
                                if (this.m_ScreenUIBinding.ScreenType == 4)
                                {
                                    this.SetTextBlockContent(this.Txt_FourName_Two, stuname, user);
                                }
                                else if (this.m_ScreenUIBinding.ScreenType == 6)
                                {
                                    this.SetTextBlockContent(this.Txt_SixName_Two, stuname, user);
                                }
                               

                                if (needsendmsg)
                                {
                                    this.SendPushScreenMessage(true, 1, location, user);
                                }

                                break;
                            }
                        case 2:
                            {
                                if (this.m_ScreenUIBinding.ScreenType == 4)
                                {
                                    this.SetTextBlockContent(this.Txt_FourName_Three, stuname, user);
                                }
                                else if (this.m_ScreenUIBinding.ScreenType == 6)
                                {
                                    this.SetTextBlockContent(this.Txt_SixName_Three, stuname, user);
                                }

                               

                                if (needsendmsg)
                                {
                                    this.SendPushScreenMessage(true, 1, location, user);
                                }

                                break;
                            }
                        case 3:
                            {
                                if (this.m_ScreenUIBinding.ScreenType == 4)
                                {
                                    this.SetTextBlockContent(this.Txt_FourName_Four, stuname, user);
                                }
                                else if (this.m_ScreenUIBinding.ScreenType == 6)
                                {
                                    this.SetTextBlockContent(this.Txt_SixName_Four, stuname, user);
                                }
                                

                                if (needsendmsg)
                                {
                                    this.SendPushScreenMessage(true, 1, location, user);
                                }

                                break;
                            }
                        case 4:
                            {
                                if (this.m_ScreenUIBinding.ScreenType == 6)
                                {
                                    this.SetTextBlockContent(this.Txt_SixName_Five, stuname, user);
                                   
                                    if (needsendmsg)
                                    {
                                        this.SendPushScreenMessage(true, 1, location, user);
                                    }
                                }

                                break;
                            }
                        case 5:
                            {
                                if (this.m_ScreenUIBinding.ScreenType == 6)
                                {
                                    this.SetTextBlockContent(this.Txt_SixName_Six, stuname, user);
                                   
                                    if (needsendmsg)
                                    {
                                        this.SendPushScreenMessage(true, 1, location, user);
                                    }
                                }

                                break;
                            }
                        default:
                            break;
                    } 

                    // Both the tile and the shared list entry are marked checked, so SetData's
                    // rebuild keeps the state.
                    sender.IsChecked = true;

                    this.ChangeCheckedState(sender.StuID, true);

                }

            }
            catch (Exception ex)
            {


                InfoLog.write("ScreenTeacherAStuWindow / SI_StudentClickEventHandler() 错误 ：" + ex.Message + " /" + ex.StackTrace, true);

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendPushScreenMessage(bool isstu, int on, int location, string user)
        {
            try
            {
                // A student's payload goes to four topics, one of them named after the student's
                // login name. The teacher's payload goes to three topics, and its last
                // StudentPushScreen argument is true. Each send builds the JSON again.
                if (isstu)
                {
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(Const_Topic.s_topic_TeacherMonitorStu, JsonTool.m_staticjsontool.StudentPushScreen(on, location, user, false));

                    MQTTTool.m_staticmqtttool.SendMsgToTopic(user, JsonTool.m_staticjsontool.StudentPushScreen(on, location, user, false));

                    MQTTTool.m_staticmqtttool.SendMsgToTopic(Const_Topic.s_topic_WebScreenTeacherConnent, JsonTool.m_staticjsontool.StudentPushScreen(on, location, user, false));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(Const_Topic.s_topic_AssistTeachingConnent, JsonTool.m_staticjsontool.StudentPushScreen(on, location, user, false));
                    // Only pushes, where on is 1, are recorded by DataStatisticsController;
                    // removals are not counted.
                    if (on == 1)
                    {
                        DataStatisticsController.m_DataStatisticsController.AddNewPushScreenInfo(user, false);
                    }
                }
                else
                {
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(Const_Topic.s_topic_TeacherMonitorStu, JsonTool.m_staticjsontool.StudentPushScreen(on, location, user, true));

                    MQTTTool.m_staticmqtttool.SendMsgToTopic(Const_Topic.s_topic_WebScreenTeacherConnent, JsonTool.m_staticjsontool.StudentPushScreen(on, location, user, true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(Const_Topic.s_topic_AssistTeachingConnent, JsonTool.m_staticjsontool.StudentPushScreen(on, location, user, true));
                    if (on == 1)
                    {
                        DataStatisticsController.m_DataStatisticsController.AddNewPushScreenInfo(user,true);
                    }
                }
            }
            catch (Exception ex)
            {


                InfoLog.write("ScreenTeacherAStuWindow / SendPushScreenMessage() 错误 ：" + ex.Message + " /" + ex.StackTrace, true);

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetLocation()
        {
            try
            {
                // The scan returns the index of the first empty label in the active layout, or -1
                // when every label is filled or ScreenType is not 1, 4 or 6. Example: in the four
                // layout with One and Two filled, the result is 2 whether or not Four is empty.
                // With One empty and Two filled, the result is 0, so gaps fill before later slots.
                int location = -1;
                switch (this.m_ScreenUIBinding.ScreenType)
                {
                    case 1:
                        {
                            if (this.Txt_OneName.Text != "")
                            {
                                location = -1;
                            }
                            else
                            {
                                location = 0;
                            }
                            break;
                        }
                    case 4:
                        {
                            if (this.Txt_FourName_One.Text != "")
                            {
                                if (this.Txt_FourName_Two.Text != "")
                                {
                                    if (this.Txt_FourName_Three.Text != "")
                                    {
                                        if (this.Txt_FourName_Four.Text != "")
                                        {
                                            location = -1;
                                        }
                                        else
                                        {
                                            location = 3;
                                        }
                                    }
                                    else
                                    {
                                        location = 2;
                                    }
                                }
                                else
                                {
                                    location = 1;
                                }
                            }
                            else
                            {
                                location = 0;
                            }
                            break;
                        }
                    case 6:
                        {
                            if (this.Txt_SixName_One.Text != "")
                            {
                                if (this.Txt_SixName_Two.Text != "")
                                {
                                    if (this.Txt_SixName_Three.Text != "")
                                    {
                                        if (this.Txt_SixName_Four.Text != "")
                                        {
                                            if (this.Txt_SixName_Five.Text != "")
                                            {
                                                if (this.Txt_SixName_Six.Text != "")
                                                {
                                                    location = -1;
                                                }
                                                else
                                                {
                                                    location = 5;
                                                }
                                            }
                                            else
                                            {
                                                location = 4;
                                            }
                                        }
                                        else
                                        {
                                            location = 3;
                                        }
                                    }
                                    else
                                    {
                                        location = 2;
                                    }
                                }
                                else
                                {
                                    location = 1;
                                }
                            }
                            else
                            {
                                location = 0;
                            }
                            break;
                        }

                }

                return location;
            }
            catch (Exception ex)
            {


                InfoLog.write("ScreenTeacherAStuWindow / GetLocation() 错误 ：" + ex.Message + " /" + ex.StackTrace, true);

                // An error also yields -1, which callers treat as a full screen.
                return -1;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetTextBlockContent(TextBlock text, string content, string tag)
        {
            // Text carries the visible name and is what the emptiness checks test; Tag carries the
            // login name used for lookups. Clearing passes empty strings to both.
            text.Text = content;
            text.Tag = tag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MouseLeftButtonDown_Titlelab(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is held, so the press state is checked first.
            // A maximized window is not dragged.
            if (e.ButtonState == MouseButtonState.Pressed && this.WindowState != WindowState.Maximized)
            {
                DragMove();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClick_Closebtn(object sender, RoutedEventArgs e)
        {
            if (this.Visibility == Visibility.Visible)
            {
                // The window is hidden rather than closed, and a full garbage collection is forced
                // afterwards. The slots stay filled, unlike in HideWindow.
                this.Hide();

                GC.Collect();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
        {
            // Minimizing does not change any slot; the show handlers restore the window from this
            // state.
            this.WindowState = WindowState.Minimized;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClick_OneScreenBtn(object sender, RoutedEventArgs e)
        {
            // The layout buttons switch only when the choice differs. This avoids clearing every
            // slot and publishing a switch to the layout already in use.
            if (this.m_ScreenUIBinding.ScreenType != 1)
            {
                this.ChangeScreenNum(1, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClick_FourScreenBtn(object sender, RoutedEventArgs e)
        {
            if (this.m_ScreenUIBinding.ScreenType != 4)
            {
                this.ChangeScreenNum(4, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClick_SixScreenBtn(object sender, RoutedEventArgs e)
        {
            if (this.m_ScreenUIBinding.ScreenType != 6)
            {
                this.ChangeScreenNum(6, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendSwitchScreenMessage(int num)
        {
            // ClearCode53_54(true) runs before the switch payload is published to the monitor,
            // student connect, web screen and assist teaching topics. Unlike push messages, no
            // per-student topic is used here.
            MQTTTool.m_staticmqtttool.ClearCode53_54(true);
            MQTTTool.m_staticmqtttool.SendMsgToTopic(Const_Topic.s_topic_TeacherMonitorStu, JsonTool.m_staticjsontool.SwitchScreen(num));
            MQTTTool.m_staticmqtttool.SendMsgToTopic(Const_Topic.s_topic_StudentConnent, JsonTool.m_staticjsontool.SwitchScreen(num));
            MQTTTool.m_staticmqtttool.SendMsgToTopic(Const_Topic.s_topic_WebScreenTeacherConnent, JsonTool.m_staticjsontool.SwitchScreen(num));
            MQTTTool.m_staticmqtttool.SendMsgToTopic(Const_Topic.s_topic_AssistTeachingConnent, JsonTool.m_staticjsontool.SwitchScreen(num));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeScreenNum(int num, bool need_sendMsg = true)
        {
            try
            {
                // While m_bIsRobberScreen is set, nothing changes and no message is sent.
                if (DsUseParam.m_staticuseparam.m_bIsRobberScreen)
                {
                    return;
                }

                // Invoke runs synchronously on the UI thread, so the layout has already changed
                // when the switch message below is published from the calling thread.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    lock(this.obj)
                    {
                        try
                        {
                            // A refusal alert stored by the click handlers is closed first, and
                            // any exception from closing it is swallowed so the switch continues.
                            if (ManageWindows.m_staticmanagewindows.m_alertwindow != null)
                            {
                                ManageWindows.m_staticmanagewindows.m_alertwindow.Close();
                            }
                        }
                        catch (Exception)
                        {
                        }

                        // Every filled label of every layout is cleared, not just the active one,
                        // by simulating a click with null event args. Txt_MouseDown treats null as
                        // "do not publish", so each removal updates the tiles and the list
                        // quietly, and the single switch message speaks for all of them. The
                        // handlers' guards still apply, so while m_broadcastmark is not "0" the
                        // labels stay filled.
                        if (this.Txt_OneName.Text != "")
                        {
                            this.Txt_MouseDown(this.Txt_OneName, null);
                        }
                        if (this.Txt_FourName_One.Text != "")
                        {
                            this.Txt_MouseDown(this.Txt_FourName_One, null);
                        }
                        if (this.Txt_FourName_Two.Text != "")
                        {
                            this.Txt_MouseDown(this.Txt_FourName_Two, null);
                        }
                        if (this.Txt_FourName_Three.Text != "")
                        {
                            this.Txt_MouseDown(this.Txt_FourName_Three, null);
                        }
                        if (this.Txt_FourName_Four.Text != "")
                        {
                            this.Txt_MouseDown(this.Txt_FourName_Four, null);
                        }
                        if (this.Txt_SixName_One.Text != "")
                        {
                            this.Txt_MouseDown(this.Txt_SixName_One, null);
                        }
                        if (this.Txt_SixName_Two.Text != "")
                        {
                            this.Txt_MouseDown(this.Txt_SixName_Two, null);
                        }
                        if (this.Txt_SixName_Three.Text != "")
                        {
                            this.Txt_MouseDown(this.Txt_SixName_Three, null);
                        }
                        if (this.Txt_SixName_Four.Text != "")
                        {
                            this.Txt_MouseDown(this.Txt_SixName_Four, null);
                        }
                        if (this.Txt_SixName_Five.Text != "")
                        {
                            this.Txt_MouseDown(this.Txt_SixName_Five, null);
                        }
                        if (this.Txt_SixName_Six.Text != "")
                        {
                            this.Txt_MouseDown(this.Txt_SixName_Six, null);
                        }

                        // The old layout button loses its highlight only when the layout actually
                        // changes; otherwise it would be reset and set again below.
                        if (this.m_ScreenUIBinding.ScreenType != num)
                        {
                            if (this.m_ScreenUIBinding.ScreenType == 1)
                            {
                                this.Btn_OneName.Background = m_defaultbackground;
                                this.Btn_OneName.Foreground = m_bluebackground;
                            }
                            else if (this.m_ScreenUIBinding.ScreenType == 4)
                            {
                                this.Btn_FourName.Background = m_defaultbackground;
                                this.Btn_FourName.Foreground = m_bluebackground;
                            }
                            else if (this.m_ScreenUIBinding.ScreenType == 6)
                            {
                                this.Btn_SixName.Background = m_defaultbackground;
                                this.Btn_SixName.Foreground = m_bluebackground;
                            }
                        }

                        // The new layout's button gets a blue background and white text. That
                        // applies even when num equals the current layout, so its highlight is
                        // always set.
                        this.m_ScreenUIBinding.ScreenType = num;
                            if (this.m_ScreenUIBinding.ScreenType == 1)
                            {
                                this.Btn_OneName.Background = m_bluebackground;
                                this.Btn_OneName.Foreground = m_whitebackground;
                            }
                            else if (this.m_ScreenUIBinding.ScreenType == 4)
                            {
                                this.Btn_FourName.Background = m_bluebackground;
                                this.Btn_FourName.Foreground = m_whitebackground;
                            }
                            else if (this.m_ScreenUIBinding.ScreenType == 6)
                            {
                                this.Btn_SixName.Background = m_bluebackground;
                                this.Btn_SixName.Foreground = m_whitebackground;
                            }
                    }
                }));

                // When need_sendMsg is false, the switch happens only locally. Every call shown in
                // this class passes true.
                if (need_sendMsg)
                {
                    this.SendSwitchScreenMessage(num);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("ScreenTeacherAStuWindow / ChangeScreenNum() 错误 ：" + ex.Message + " /" + ex.StackTrace, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPushScreen(bool isstu, string user, string location, string on)
        {
            try
            {
                // The update runs synchronously on the UI thread under the lock. location and on
                // arrive as strings, not numbers.
                this.Dispatcher.Invoke(new Action(() => {

                    lock (this.obj)
                    {
                        string name = "";
                        string StudentID = "";
                        bool ischecked = false;

                        if (isstu)
                        {
                            // A student login that matches no tile ends the update early, so no
                            // label changes.
                            StuShowItem sitem = this.GetPushScreenUser(user);
                            if (sitem == null)
                            {
                                return;
                            }
                            // on "1" fills in the display name and login name and records a push
                            // statistic. on "2" empties them. Any other value keeps the empty
                            // defaults, so the label is still cleared, but CheckIsClear54 is not
                            // called afterwards.
                            if (on == "1")
                            {
                                name = sitem.StuName;
                                StudentID = user;
                                ischecked = true;

                                DataStatisticsController.m_DataStatisticsController.AddNewPushScreenInfo(user, false);
                            }
                            else if (on == "2")
                            {
                                name = "";
                                StudentID = "";
                                ischecked = false;
                            }

                            // The tile and the shared list follow the decided state.
                            sitem.IsChecked = ischecked;
                            this.ChangeCheckedState(sitem.StuID, sitem.IsChecked);
                        }
                        else
                        {
                            if (on == "1")
                            {
                                // The teacher's display name comes from the local profile, not
                                // from the message.
                                name = UserInfo.s_person_name;
                                StudentID = user;
                                ischecked = true;

                                DataStatisticsController.m_DataStatisticsController.AddNewPushScreenInfo(user, true);
                            }
                            else if (on == "2")
                            {
                                name = "";
                                StudentID = "";
                                ischecked = false;
                            }

                            this.teacher.IsChecked = ischecked;
                        }


                        if (this.m_ScreenUIBinding.ScreenType == 1)
                        {
                            // The single layout accepts only location "0". An occupied slot is
                            // emptied first by unchecking its teacher or student tile, and then
                            // the new content is written.
                            if (location == "0")
                            {
                                string user_str = this.Txt_OneName.Tag.ToString();
                                if (this.Txt_OneName.Text != "")
                                {
                                    if (user_str == UserInfo.s_login_name)
                                    {
                                        this.teacher.IsChecked = false;
                                    }
                                    else
                                    {
                                        StuShowItem sitem = this.GetPushScreenUser(user_str);
                                        sitem.IsChecked = false;
                                        this.ChangeCheckedState(sitem.StuID, false);
                                    }
                                    this.Txt_OneName.Text = "";
                                }
                                this.SetTextBlockContent(this.Txt_OneName, name, StudentID);
                                
                            }
                        }
                        else if (this.m_ScreenUIBinding.ScreenType == 4)
                        {
                            // In the 4 and 6 layouts, the label at the given index is overwritten
                            // directly, and the previous occupant's tile is not touched here. An
                            // index outside the layout hits default and leaves every label as it
                            // was.
                            switch (location)
                            {
                                case "0":
                                    {
                                        this.SetTextBlockContent(this.Txt_FourName_One, name, StudentID);
                                        break;
                                    }
                                case "1":
                                    {
                                        this.SetTextBlockContent(this.Txt_FourName_Two, name, StudentID);
                                        break;
                                    }
                                case "2":
                                    {
                                        this.SetTextBlockContent(this.Txt_FourName_Three, name, StudentID);
                                        break;
                                    }
                                case "3":
                                    {
                                        this.SetTextBlockContent(this.Txt_FourName_Four, name, StudentID);
                                        break;
                                    }
                                default:
                                    break;
                            }
                        }
                        else if (this.m_ScreenUIBinding.ScreenType == 6)
                        {
                            switch (location)
                            {
                                case "0":
                                    {
                                        this.SetTextBlockContent(this.Txt_SixName_One, name, StudentID);
                                        break;
                                    }
                                case "1":
                                    {
                                        this.SetTextBlockContent(this.Txt_SixName_Two, name, StudentID);
                                        break;
                                    }
                                case "2":
                                    {
                                        this.SetTextBlockContent(this.Txt_SixName_Three, name, StudentID);
                                        break;
                                    }
                                case "3":
                                    {
                                        this.SetTextBlockContent(this.Txt_SixName_Four, name, StudentID);
                                        break;
                                    }
                                case "4":
                                    {
                                        this.SetTextBlockContent(this.Txt_SixName_Five, name, StudentID);
                                        break;
                                    }
                                case "5":
                                    {
                                        this.SetTextBlockContent(this.Txt_SixName_Six, name, StudentID);
                                        break;
                                    }
                                default:
                                    break;
                            }
                        }

                        // After a removal, the empty-layout check runs, a collection is forced,
                        // and DispatcherHelper.DoEvents is called before the lock is released.
                        if (on == "2")
                        {
                            this.CheckIsClear54();

                            GC.Collect();

                            DispatcherHelper.DoEvents();
                        }

                    }

                }));
            }
            catch (Exception ex)
            {
                InfoLog.write("ScreenTeacherAStuWindow / SetPushScreen() 错误 ：" + ex.Message + " /" + ex.StackTrace, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetData(bool isallupdate = true)
        {
            try
            {
                // The first pass, at Background priority, refreshes the title label and the
                // teacher tile only.
                this.m_stupanel.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    lock(this.obj)
                    {
                        this.m_titlelab.Content = this.Title;

                        // The checked state is saved before TeaName and OnLine are reassigned, and
                        // it is written back only when m_teachername is not empty. In that case
                        // the tile is also marked online.
                        bool teaischecked = this.teacher.IsChecked;

                        this.teacher.OnLine = false;
                        this.teacher.TeaName = UserInfo.s_person_name;

                        if (!(DsUseParam.m_staticuseparam.m_teachername.Equals("")))
                        {

                            this.teacher.OnLine = true;
                            this.teacher.IsChecked = teaischecked;
                        }
                    }
                    
                }));

                // With isallupdate false, the student tiles and the count label are left
                // unchanged.
                if (!isallupdate)
                {
                    return;
                }

                this.m_stupanel.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    lock (this.obj)
                    {
                        // Tiles are updated in place by position, so the panel must have been
                        // built by AddTeacherAndStudents from a list in the same order. IndexOf
                        // gives the position of the first equal entry. A failing tile is logged
                        // inside AddItem, and the rest still update.
                        foreach (StudentInfo std in SysInfoData.m_staticsysinfodata.m_allstulist)
                        {
                            this.AddItem(std.Person_ID, std.Student_Name, std.Online, std.Login_Name, std.IsChecked, SysInfoData.m_staticsysinfodata.m_allstulist.IndexOf(std), std.AvatarFileLocalPath);
                        }


                        // The label shows both the online list count and the total list count.
                        this.m_countlab.Content = "在线学生人数：" + SysInfoData.m_staticsysinfodata.m_onlinestulist.Count.ToString() + "     总人数：" + SysInfoData.m_staticsysinfodata.m_allstulist.Count.ToString();
                    }
                    
                }));
               
            }
            catch (Exception ex)
            {
                InfoLog.write("ScreenTeacherAStuWindow / SetData() 错误 ：" + ex.Message + " / " + ex.StackTrace, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddItem(string stuid, string stuname, bool online, string user, bool isChecked, int index, string avatarfilelocalpath = "")
        {
            // The tile at index is overwritten in place; no tile is created. If the index is past
            // the panel's children or the child is not a StuShowItem, the assignment throws, and
            // the exception is logged.
            try
            {
                (this.m_stupanel.Children[index] as StuShowItem).Margin = new Thickness(0, 0, 18, 15);
                (this.m_stupanel.Children[index] as StuShowItem).StuID = stuid;
                (this.m_stupanel.Children[index] as StuShowItem).StuName = stuname;
                (this.m_stupanel.Children[index] as StuShowItem).OnLine = online;
                (this.m_stupanel.Children[index] as StuShowItem).User = user;
                (this.m_stupanel.Children[index] as StuShowItem).IsChecked = isChecked;
                (this.m_stupanel.Children[index] as StuShowItem).AvatarFileLocalPath = avatarfilelocalpath;

            }
            catch (Exception ex)
            {


                InfoLog.write("ScreenTeacherAStuWindow / AddItem() 错误 ：" + ex.Message + " / " + ex.StackTrace, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HideWindow()
        {
            // All slots are cleared and a switch to the single layout is published before the
            // window hides. A robber-screen state skips the clearing, but the window still hides.
            this.ChangeScreenNum(1, true);
            this.Hide();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Txt_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TextBlock txt = (TextBlock)sender;
                // Clicking an empty label does nothing.
                if (txt.Text == "")
                {
                    return;
                }

                bool sendMsg = false;
                // A null event means ChangeScreenNum made the call, so the removal is not
                // published; a real mouse press publishes it.
                if (e == null)
                {
                    sendMsg = false;
                }
                else
                {
                    sendMsg = true;
                }

                // The Tag login name decides whether the slot belongs to the teacher or to a
                // student.
                if (txt.Tag.ToString() == UserInfo.s_login_name)
                {
                    Teacher_TeacherClickEventHandler(txt.Text, true, this.teacher, sendMsg, false);
                }
                else
                {
                    // The student's tile and list entry are unchecked before the removal branch
                    // runs with ischecked true.
                    StuShowItem sitem = this.GetPushScreenUser(txt.Tag.ToString());
                    sitem.IsChecked = false;
                    this.ChangeCheckedState(sitem.StuID, false);
                    this.SI_StudentClickEventHandler(txt.Text, sitem.StuID, txt.Tag.ToString(), true, sitem, sendMsg, false);
                }

                // A full collection is forced, and then DispatcherHelper.DoEvents is called after
                // each removal.
                GC.Collect();
                DispatcherHelper.DoEvents();
            }
            catch (Exception ex)
            {


                InfoLog.write("ScreenTeacherAStuWindow / Txt_MouseDown() 错误 ：" + ex.Message + " /" + ex.StackTrace, true);

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private StuShowItem GetPushScreenUser(string user)
        {
            try
            {
                // The search is linear over the panel by the tile's User login name and returns
                // the first match, or null when none matches. A child that is not a StuShowItem
                // makes the hard cast throw, which is logged and also gives null.
                for (int i = 0; i < this.m_stupanel.Children.Count; i++)
                {
                    StuShowItem item = (StuShowItem)this.m_stupanel.Children[i];
                    if (item.User == user)
                    {
                        return item;
                    }
                }
            }
            catch (Exception ex)
            {


                InfoLog.write("ScreenTeacherAStuWindow / GetPushScreenUser() 错误 ：" + ex.Message + " /" + ex.StackTrace, true);

            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The HwndSource exists only once the window has loaded, which is why the handle is
            // captured here rather than in the constructor.
            this.Handle = ((HwndSource)HwndSource.FromVisual(this)).Handle;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckIsClear54()
        {
            // send becomes true only when every label of the active layout is empty. A layout
            // value other than 1, 4 or 6 never sends.
            bool send = false;
            switch (this.m_ScreenUIBinding.ScreenType)
            {
                case 1:
                    {
                        if (this.Txt_OneName.Text == "")
                        {
                            send = true;
                        }
                        break;
                    }
                case 4:
                    {
                        if (this.Txt_FourName_One.Text == "" && this.Txt_FourName_Two.Text == "" && this.Txt_FourName_Three.Text == "" && this.Txt_FourName_Four.Text == "")
                        {
                            send = true;
                        }
                        break;
                    }
                case 6:
                    {
                        if (this.Txt_SixName_One.Text == "" && this.Txt_SixName_Two.Text == "" && this.Txt_SixName_Three.Text == "" && this.Txt_SixName_Four.Text == "" && this.Txt_SixName_Five.Text == "" && this.Txt_SixName_Six.Text == "")
                        {
                            send = true;
                        }
                        break;
                    }
            }

            if (send)
            {
                // The false argument here contrasts with the true passed in
                // SendSwitchScreenMessage.
                MQTTTool.m_staticmqtttool.ClearCode53_54(false);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckOfflinePushScreen(string json)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    lock (this.obj)
                    {
                        // A missing Content-Type makes ToString throw, and the catch below logs
                        // it. The JSON text is parsed again for each field it reads.
                        string type = JToken.Parse(json)["Content-Type"].ToString();
                        string user = "";

                        if (type == "PushScreenList")
                        {
                            // A PushScreenList message always checks the teacher's own login name.
                            user = UserInfo.s_login_name;
                        }
                        else
                        {
                            // Other messages name the user in object_request.Query_Login_Name.
                            // When needreturn is true, nothing further happens.
                            JToken object_request = JToken.Parse(json)["object_request"];
                            bool needreturn = (bool)JToken.Parse(json)["needreturn"];
                            user = JToken.Parse(object_request.ToString())["Query_Login_Name"].ToString();
                            if (needreturn)
                            {
                                return;
                            }
                        }

                        // needclear53 is set when any label of the active layout has a Tag equal
                        // to the user. Labels of inactive layouts are not checked.
                        bool needclear53 = false;
                        switch (this.m_ScreenUIBinding.ScreenType)
                        {
                            case 1:
                                {
                                    if (this.Txt_OneName.Tag.ToString() == user)
                                    {
                                        needclear53 = true;
                                    }
                                    break;
                                }
                            case 4:
                                {
                                    if (this.Txt_FourName_One.Tag.ToString() == user || this.Txt_FourName_Two.Tag.ToString() == user || this.Txt_FourName_Three.Tag.ToString() == user || this.Txt_FourName_Four.Tag.ToString() == user)
                                    {
                                        needclear53 = true;
                                    }
                                    break;
                                }
                            case 6:
                                {
                                    if (this.Txt_SixName_One.Tag.ToString() == user || this.Txt_SixName_Two.Tag.ToString() == user || this.Txt_SixName_Three.Tag.ToString() == user || this.Txt_SixName_Four.Tag.ToString() == user || this.Txt_SixName_Five.Tag.ToString() == user || this.Txt_SixName_Six.Tag.ToString() == user)
                                    {
                                        needclear53 = true;
                                    }
                                    break;
                                }
                        }

                        if (needclear53)
                        {
                            if (user == UserInfo.s_login_name)
                            {
                                // The teacher tile is unchecked, and then the removal branch runs
                                // with isforce true, so the robber-screen and broadcast-mark
                                // guards cannot block it, and the removal is published.
                                this.teacher.IsChecked = false;
                                this.Teacher_TeacherClickEventHandler(UserInfo.s_person_name, true, this.teacher, true, true);
                            }
                            else
                            {
                                // A matching student is unchecked in the tile and the list, then
                                // forced out of its slot through the student handler, which
                                // publishes the removal.
                                StuShowItem sitem = this.GetPushScreenUser(user);
                                sitem.IsChecked = false;
                                this.ChangeCheckedState(sitem.StuID, false);
                                this.SI_StudentClickEventHandler(sitem.StuName, sitem.StuID, user, true, sitem, true, true);
                            }

                        }
                    }
                }
                catch (Exception ex)
                {


                    InfoLog.write("ScreenTeacherAStuWindow / CheckOfflinePushScreen() 错误 ：" + ex.Message + " / " + ex.StackTrace, true);
                }
            }));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChangeCheckedState(string id, bool ischecked)
        {
            try
            {
                // The search is linear by Person_ID and stops at the first match, so with
                // duplicate ids only the first entry changes. An unknown id changes nothing. The
                // list entry is what SetData's rebuild copies back into the tile.
                for (int i = 0; i < SysInfoData.m_staticsysinfodata.m_allstulist.Count; i++)
                {
                    StudentInfo stu = SysInfoData.m_staticsysinfodata.m_allstulist[i];
                    if (stu.Person_ID == id)
                    {
                        stu.IsChecked = ischecked;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {


                InfoLog.write("ScreenTeacherAStuWindow / ChangeCheckedState() 错误 ：" + ex.Message + " / " + ex.StackTrace, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetScreenType()
        {
            // Returns the current layout value from the binding object: 1, 4 or 6 when set through
            // ChangeScreenNum by the code shown.
            return this.m_ScreenUIBinding.ScreenType;
        }

        
    }
}
