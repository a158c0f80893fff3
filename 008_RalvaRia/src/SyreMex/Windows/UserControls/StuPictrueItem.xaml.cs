/*
 * A tile for one student's handed-in work in a class answer view. It holds the student's name,
 * account and pen MAC, a list of handed-in pictures with a current index, and, for choice
 * questions, the chosen option with a right/wrong mark. AddPhoto appends pictures, ShowPhoto loads
 * them from disk or a URI, and TurnPage steps through the list. In a robot-pen classroom, clicking
 * the picture first opens or focuses a per-pen floating preview in whichever answer window is
 * visible, up to three previews; then, if a picture is shown, it opens the shared full-screen
 * window on the file named in StuPic. Setting Submit in that mode marks the name label and raises
 * a static event shared by all tiles, Loaded raises a per-tile event, and StartTimerAnimation
 * fades the tile in after a delay.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RalvaRia.SyreMex.Tool.CommonTools;
using Newtonsoft.Json.Linq;
using log4net;
using System.IO;
using RalvaRia.ObteRix;
using RalvaRia.SyreMex.Data;
using System.Windows.Threading;
using System.Drawing;

using RalvaRia.SyreMex.Windows.InteractionWindow;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion;
using RalvaRia.SyreMex.Tool;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// StuPictrue.xaml 的交互逻辑
    /// </summary>
    public partial class StuPictrueItem : UserControl
    {
        /// <summary>
        /// Signature of the static submit notification, which carries the pen's MAC and the
        /// student's name.
        /// </summary>
        public delegate void EVENT_CubmitChangeInfo(string sMac, string stuname);

        public delegate void EVENT_PicLoadedComplete();

        private string m_stuuser;

        private string m_stuname;

        /// <summary>
        /// JSON text whose "b" field names the picture file under the upload folder; it is read
        /// when the picture is clicked.
        /// </summary>
        private JToken m_stupictrue;

        /// <summary>
        /// Set by AddPhoto to the item id, and overwritten by the click handler with StuPic's "b"
        /// value.
        /// </summary>
        private string m_picname;

        /// <summary>
        /// Pen MAC, empty until assigned and also reachable through m_name. It is used to match a
        /// tile to its floating preview and to that preview's saved window state.
        /// </summary>
        public string m_MAC;

        /// <summary>
        /// 是否已经提交机器人机器人的状态
        /// </summary>
        private bool submit;

        /// <summary>
        /// Static, so one subscription hears submits from every tile, and no sender tile is passed.
        /// </summary>
        public static event EVENT_CubmitChangeInfo CubmitChangeInfoHandler;

        public event EVENT_PicLoadedComplete EVENT_PicLoadedCompleteHandler;


        public bool Submit
        {
            get
            {
                return submit;
            }

            set
            {
                try
                {
                    submit = value;

                    // Only a true value in a robot-pen classroom recolours the name and raises the
                    // event. A false value stores the flag but leaves the colour as it was. The
                    // event is raised each time true is set, so setting true twice notifies twice.
                    if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom && submit)
                    {
                        m_namelab.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 49, 168, 250));
                        CubmitChangeInfoHandler?.Invoke(m_MAC, m_stuname);
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("StuPictrueItem--Submit:" + ex.Message, true);
                }
            }
        }

        public string StuUser
        {
            get
            {
                return m_stuuser;
            }

            set
            {
                m_stuuser = value;
            }
        }

        public string StuName
        {
            get
            {
                return m_stuname;
            }

            set
            {
                m_stuname = value;
                m_namelab.Content = value;
            }
        }

        public JToken StuPic
        {
            get
            {
                return m_stupictrue;
            }

            set
            {
                m_stupictrue = value;
            }
        }

        /// <summary>
        /// The setter only rebinds the field that the click handler reads; the checkbox placed by
        /// the markup stays where it is on screen.
        /// </summary>
        public CheckBox CheckItem
        {
            get
            {
                return m_checkBox;
            }

            set
            {
                m_checkBox = value;
            }
        }

        public BitmapSource Picture
        {
            get
            {
                // A null source passes the cast, but a source that is not a BitmapSource throws
                // here.
                return (BitmapSource)this.image.Source;
            }

            set
            {
                this.image.Source = value;
            }
        }

        private string _uploadTime;
        public string UploadTime
        {
            get
            {
                return _uploadTime;
            }

            set
            {
                _uploadTime = value;
            }
        }

        public StuPictrueItem()
        {
            InitializeComponent();
            // Check is created by a field initializer, which runs before this body, so it already
            // exists here to be placed in the choice panel.
            Sp_chioce.Children.Add(Check);
            // Empty defaults keep the string comparisons and concatenations on these fields away
            // from null.
            m_picname = "";
            m_MAC = "";
            _uploadTime = "";
        }

        private void OnMouseLeftButtonDown_Image(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //判断是否是机器人笔课堂
                if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom)
                {
                    //判断在答题中的窗口
                    if (ManageWindows.m_staticmanagewindows.m_subquestionWindow.Visibility == Visibility.Visible)
                    {
                        //判断是否已经打开相同的mac
                        bool m_bIsOpen = false;
                        // A pen already shown in a preview is only focused, not opened twice. The
                        // match is by MAC, so tiles still holding the empty default MAC match one
                        // another's previews.
                        foreach (var item in ManageWindows.m_staticmanagewindows.m_subquestionWindow.m_RobotSinglewindowsList)
                        {
                            if (item.m_mac == this.m_MAC)
                            {
                                item.Focus();
                                m_bIsOpen = true;
                                break;
                            }
                        }
                        if (!m_bIsOpen)
                        {

                            // Each answer window allows three previews. A fourth pen gets a modal
                            // alert, and the click ends there without the full-screen view below.
                            if (ManageWindows.m_staticmanagewindows.m_subquestionWindow.m_RobotSinglewindowsList.Count >=
                                3)
                            {
                                DsAlertWindow m_alertWindow =
                                    new DsAlertWindow("", "笔管数量超过3只，不支持同时预览", "");
                                // Stored on the shared window manager so other code can reach the
                                // open alert.
                                ManageWindows.m_staticmanagewindows.m_alertwindow = m_alertWindow;
                                m_alertWindow.ShowDialog();
                                return;
                            }


                            InClassTestRobotSingleWindow InClassTeacherSingleWindow = new InClassTestRobotSingleWindow();
                            InClassTeacherSingleWindow.m_mac = this.m_MAC;
                            InClassTeacherSingleWindow.m_StuName.Content = this.m_stuname;
                            InClassTeacherSingleWindow.m_submit = this.submit;
                            // For a pen that has already submitted, the preview is also given the
                            // MAC and name through ClickStuPictrueItem before it is shown.
                            if (this.submit)
                            {
                                InClassTeacherSingleWindow.m_submit = true;
                                InClassTeacherSingleWindow.ClickStuPictrueItem(this.m_MAC, this.m_stuname);
                            }
                            InClassTeacherSingleWindow.Show();
                            //如果上次已经打开过关闭过
                            if (ManageWindows.m_staticmanagewindows.m_subquestionWindow.m_keyValuePairs.ContainsKey(m_MAC))
                            {
                                //设置悬浮窗的宽度和高度，以及缩放级别
                                InClassTeacherSingleWindow.Restore(ManageWindows.m_staticmanagewindows.m_subquestionWindow.m_keyValuePairs[m_MAC]);
                            }
                            // The duplicate search and the cap both read this list, so every
                            // opened preview has to be added here.
                            ManageWindows.m_staticmanagewindows.m_subquestionWindow.m_RobotSinglewindowsList.Add(InClassTeacherSingleWindow);
                        }
                    }
                    //判断在答题中的窗口是智能笔e30的窗口
                    else if ((ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Visibility == Visibility.Visible))
                    {
                        if (ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Visibility ==
                            Visibility.Visible)
                        {
                            //判断是否已经打开相同的mac
                            bool m_bIsOpen = false;
                            foreach (var item in ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow
                                .m_RobotSinglewindowsList)
                            {
                                if (item.m_mac == this.m_MAC)
                                {
                                    item.Focus();
                                    m_bIsOpen = true;
                                    break;
                                }
                            }

                            if (!m_bIsOpen)
                            {
                                if (ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow
                                        .m_RobotSinglewindowsList.Count >= 3)
                                {
                                    DsAlertWindow m_alertWindow =
                                        new DsAlertWindow("", "笔管数量超过3只，不支持同时预览", "");
                                    ManageWindows.m_staticmanagewindows.m_alertwindow = m_alertWindow;
                                    m_alertWindow.ShowDialog();
                                    return;
                                }

                                RobotSingleWindow InClassTeacherSingleWindow = new RobotSingleWindow();
                                InClassTeacherSingleWindow.m_mac = this.m_MAC;
                                InClassTeacherSingleWindow.m_StuName.Content = this.m_stuname;
                                InClassTeacherSingleWindow.m_submit = this.submit;
                                if (this.submit)
                                {
                                    InClassTeacherSingleWindow.m_submit = true;
                                    InClassTeacherSingleWindow.ClickStuPictrueItem(this.m_MAC, this.m_stuname);
                                }

                                // An owned WPF window stays above its owner and closes when the
                                // owner closes.
                                InClassTeacherSingleWindow.Owner =
                                    ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow;
                                InClassTeacherSingleWindow.Show();
                                //如果上次已经打开过关闭过
                                if (ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_keyValuePairs
                                    .ContainsKey(m_MAC))
                                {
                                    //设置悬浮窗的宽度和高度，以及缩放级别
                                    InClassTeacherSingleWindow.Restore(
                                        ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow
                                            .m_keyValuePairs[m_MAC]);
                                }

                                ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow
                                    .m_RobotSinglewindowsList.Add(InClassTeacherSingleWindow);
                            }
                        }
                    }
                }
                // Runs on every click, robot-pen or not. With no picture shown, the click is left
                // unhandled and nothing more happens.
                if (this.image.Source == null)
                {
                    return;
                }

                e.Handled = true;
                string m_UploadPath = SysInfoData.m_staticsysinfodata.m_sysuploadpath;
                // StuPic must be JSON text with a "b" field; if it is null or lacks that field,
                // the exception lands in the catch below and is only logged.
                m_picname = JObject.Parse(this.StuPic.ToString())["b"].ToString();

                // A missing file does nothing. The full-screen image is read as WebP from the
                // upload folder, not taken from the tile's image.
                if (System.IO.File.Exists(m_UploadPath + "\\" + m_picname))
                {
                    // The shared window is shown and reset before being refilled with this tile's
                    // image, title, file name and check state, so nothing from a previous tile
                    // remains.
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Show();
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.ResetData(false);
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.BackImg = WebUtil.WebpToImage(m_UploadPath + "\\" + m_picname);
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Panel_Type = FullScreenPicWindow.Panel_Type.TYPE_CHOOSE;
                    // The title is the student's name, three spaces, then the checkbox's content.
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Title = m_namelab.Content.ToString() + "   " + m_checkBox.Content.ToString();
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_picname = m_picname;
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_CheckboxIsChecked = m_checkBox.IsChecked.Value;
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.UpdateLayout();
                    // A minimized full-screen window is brought back maximized so the click has a
                    // visible result.
                    if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.WindowState == WindowState.Minimized)
                    {
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.WindowState = WindowState.Maximized;
                    }

                }
            }
            catch (Exception ex)
            {
                InfoLog.write("StuPictrueItem--OnMouseLeftButtonDown_Image:" + ex.Message, true);
            }
        }

        private void OnMouseLeftButtonDown_Img(object sender, MouseButtonEventArgs e)
        {
            ((((((sender as System.Windows.Controls.Image).Parent as Border).Parent) as Grid).Parent) as Window).Close();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Raised on every Loaded event, which WPF can fire again when the tile is re-added to
            // the visual tree.
            this.EVENT_PicLoadedCompleteHandler?.Invoke();
        }

        /// <summary>The pictures a student handed in for this tile and the one shown.</summary>
        public class ItemPicture
        {
            /// <summary>
            /// Null until the first AddPhoto, and kept in hand-in order.
            /// </summary>
            public List<string> pictureArry;
            public int currentindex;
        }

        public class StuPictureInfo
        {
            public ItemPicture m_itempicture = new ItemPicture();
        }

        /// <summary>
        /// Each tile owns its own picture list and index.
        /// </summary>
        public StuPictureInfo PictureInfo = new StuPictureInfo();

        /// <summary>Id of the student's latest picture on the server.</summary>
        public string m_pictureid;

        /// <summary>Seconds the student took to answer.</summary>
        public double picturetime;

        /// <summary>Address of the student's device.</summary>
        public string m_ip;

        /// <summary>Whether the tile takes part in the current random pick.</summary>
        public bool m_num;

        /// <summary>The right/wrong mark of a choice answer, under the chosen option.</summary>
        public readonly AnswerCheckMark Check = new AnswerCheckMark { HorizontalAlignment = HorizontalAlignment.Center };

        /// <summary>The option the student chose (choice questions).</summary>
        public string ChoiceSelect
        {
            get { return m_choicetext.Text; }
            set { m_choicetext.Text = value; }
        }

        /// <summary>The pen tiles are looked up by the pen's MAC under this name.</summary>
        public string m_name
        {
            get { return m_MAC; }
            set { m_MAC = value; }
        }

        /// <summary>
        /// Adds a handed-in picture (local path or address) and shows it; time is the answer time
        /// in seconds.
        /// </summary>
        public void AddPhoto(string itemId, string path, bool show, double time = 0)
        {
            try
            {
                // Created lazily, so a tile with no pictures keeps a null list, which TurnPage
                // treats as nothing to turn.
                if (PictureInfo.m_itempicture.pictureArry == null)
                {
                    PictureInfo.m_itempicture.pictureArry = new List<string>();
                }
                PictureInfo.m_itempicture.pictureArry.Add(path);
                m_picname = itemId;
                // A time of zero or less keeps the earlier answer time.
                if (time > 0)
                {
                    picturetime = time;
                }
                // With show false, the picture is stored but the current index and the displayed
                // image stay put. With show true, the new picture becomes current; for example,
                // adding a third picture sets currentindex to 2.
                if (show)
                {
                    PictureInfo.m_itempicture.currentindex = PictureInfo.m_itempicture.pictureArry.Count - 1;
                    ShowPhoto(path);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("StuPictrueItem--AddPhoto:" + ex.Message, true);
            }
        }

        private void ShowPhoto(string path)
        {
            // A local file goes through the helper; any other path is taken as an absolute URI,
            // such as a web address, and loaded by BitmapImage.
            if (File.Exists(path))
            {
                Picture = StaticFunctionHelper.GetBitmapImageFromPath(path);
            }
            else
            {
                Picture = new BitmapImage(new Uri(path));
            }
        }

        /// <summary>
        /// Turns to the previous (0) or next (1) picture of this tile; false when there is none that way.
        /// </summary>
        public bool TurnPage(int dicrect)
        {
            List<string> list = PictureInfo.m_itempicture.pictureArry;
            if (list == null)
            {
                return false;
            }
            // dicrect 0 steps back and any other value steps forward. Example: with three pictures
            // at index 2, stepping forward gives 3, which is out of range, so the method returns
            // false and nothing changes.
            int index = PictureInfo.m_itempicture.currentindex + (dicrect == 0 ? -1 : 1);
            if (index < 0 || index >= list.Count)
            {
                return false;
            }
            PictureInfo.m_itempicture.currentindex = index;
            ShowPhoto(list[index]);
            return true;
        }

        /// <summary>Hides the tile and fades it in after delay milliseconds (the staggered reveal).</summary>
        public void StartTimerAnimation(int delay)
        {
            // Hidden first so the tile does not flash before its turn in the reveal.
            this.Opacity = 0;
            // Clamped to at least 1 ms so that a zero or negative delay still gives a valid
            // interval.
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(Math.Max(delay, 1)) };
            timer.Tick += (s, e) =>
            {
                // Stopped on the first tick so the fade runs once; each call creates its own
                // timer.
                timer.Stop();
                // Fades from 0 to 1 over 500 ms. The animation's final value then takes precedence
                // over the local Opacity set above.
                this.BeginAnimation(OpacityProperty, new System.Windows.Media.Animation.DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(500)));
            };
            timer.Start();
        }
    }

    /// <summary>The right/wrong mark of a choice answer tile.</summary>
    public class AnswerCheckMark : TextBlock
    {
        public void CheckResult(bool right)
        {
            // A true result shows one mark glyph in green, and a false result shows another in
            // red.
            Text = right ? "\u2714" : "\u2718";
            Foreground = right ? System.Windows.Media.Brushes.Green : System.Windows.Media.Brushes.Red;
        }
    }
}
