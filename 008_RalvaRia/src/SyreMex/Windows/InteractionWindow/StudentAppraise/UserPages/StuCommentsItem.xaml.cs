/*
 * Renders one student tile in the appraisal list, showing the name, like, alert and comment
 * counts, and an avatar. Its click handlers raise CommentStudentHandler with an action code (0
 * like, 1 alert, 2 comment). For likes and alerts they also start an animation on the shared
 * appraise main window. Selection works in two steps: SetStartSelect shows the selection image,
 * and only while it is true do clicks toggle Selected. Selected raises SelectStudentHandler and
 * swaps the select image and borders. OnLine and AvatarFileLocalPath queue their UI work through
 * the dispatcher, while the name and count setters write to their controls directly and so need
 * the UI thread.
 */
using RalvaRia.ObteRix;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.StudentAppraise.UserPages
{
    /// <summary>
    /// StuCommentsItem.xaml 的交互逻辑
    /// </summary>
    public partial class StuCommentsItem : UserControl
    {
        /// <summary>
        /// Relative image paths that Selected swaps into Img_Select.
        /// </summary>
        private string m_source_unselected;

        private string m_source_selected;

        /// <summary>
        /// The type argument is 1 when the tile becomes selected and 0 when it is deselected.
        /// </summary>
        public delegate void SelectStudent(int type, string user);
        public event SelectStudent SelectStudentHandler;


        /// <summary>
        /// The type argument is 0 for a like, 1 for an alert and 2 for opening comments.
        /// </summary>
        public delegate void CommentStudent(int type, string user, string stuname);
        public event CommentStudent CommentStudentHandler;

        public StuCommentsItem()
        {
            m_source_unselected = "Images/StudentAppraise/students_none.png";
            m_source_selected = "Images/StudentAppraise/selectbg.png";

            stu_Name = "";
            stu_User = "";
            m_avatarfile = "";

            InitializeComponent();
        }
        private bool _onLine;
        /// <summary>
        /// The field updates immediately, but the recolor runs later at Background priority. It
        /// uses the captured value, so queued toggles apply in the order they were set. Online
        /// names get an opaque colored brush and offline names get black.
        /// </summary>
        public bool OnLine
        {
            get
            {
                return _onLine;
            }
            set
            {
                _onLine = value;
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background,new Action(
                    delegate {
                        try
                        {
                            if (value)
                            {
                                Text_StuName.Foreground = new SolidColorBrush(Color.FromArgb(255, 49, 168, 250));
                            }
                            else
                            {
                                Text_StuName.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                            }

                        }
                        catch (Exception ex)
                        {
                            InfoLog.write("StuCommentsItem OnLine Set Exception " + ex.Message, true);
                        }

                    }
                    ));
            }
        }

        private string stu_Name;
        /// <summary>
        /// Writes Text_StuName directly with no dispatcher, so this setter must run on the UI
        /// thread.
        /// </summary>
        public string Stu_Name
        {
            get
            {
                return stu_Name;
            }
            set
            {
                stu_Name = value;
                Text_StuName.Text = value;
            }
        }

        private string stu_User;
        public string Stu_User
        {
            get
            {
                return stu_User;
            }
            set
            {
                stu_User = value;
            }
        }


        private int getLike_Num;
        /// <summary>
        /// The setters for likes, alerts and comments each store the number and show its ToString()
        /// in the matching TextBlock. For example, 3 is shown as "3".
        /// </summary>
        public int GetLike_Num
        {
            get
            {
                return getLike_Num;
            }
            set
            {
                getLike_Num = value;
                Text_Like.Text = value.ToString();
            }
        }


        private int getAlert_Num;
        public int GetAlert_Num
        {
            get
            {
                return getAlert_Num;
            }
            set
            {
                getAlert_Num = value;
                Text_Alert.Text = value.ToString();
            }
        }


        /// <summary>
        /// Only stored; nothing in this control displays it.
        /// </summary>
        private int total_Score;
        public int Total_Score
        {
            get
            {
                return total_Score;
            }
            set
            {
                total_Score = value;
            }
        }

        private int _Comments;
        public int Comments
        {
            get
            {
                return _Comments;
            }

            set
            {
                _Comments = value;
                Text_Comments.Text = value.ToString();
            }
        }


        private void OnGiveALike(object sender, MouseButtonEventArgs e)
        {
            this.CommentStudentHandler?.Invoke(0, this.Stu_User, this.Stu_Name);
            // The event is raised before the animation starts. The cast requires this handler to
            // be attached to a Viewbox, or an InvalidCastException is thrown.
            Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.SetAnimation("Score_good", Grid_StuCommentsItem, (Viewbox)sender, "StuCommentsItem");
        }

        private void OnGiveAlert(object sender, MouseButtonEventArgs e)
        {
            this.CommentStudentHandler?.Invoke(1, this.Stu_User, this.Stu_Name);
            Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.SetAnimation("Score_adv", Grid_StuCommentsItem, (Viewbox)sender, "StuCommentsItem");
        }

        private void OnComments(object sender, MouseButtonEventArgs e)
        {
            this.CommentStudentHandler?.Invoke(2, this.Stu_User, this.Stu_Name);
        }

        private bool _startSelect;
        /// <summary>
        /// Uses the synchronous Dispatcher.Invoke, so the selection image is shown or hidden before
        /// the setter returns. Hidden keeps the image's layout space.
        /// </summary>
        public bool SetStartSelect
        {
            get
            {
                return _startSelect;
            }
            set
            {
                _startSelect = value;
                if (_startSelect)
                {
                    this.Dispatcher.Invoke(new Action(delegate {

                        Img_Select.Visibility = Visibility.Visible;

                    }));
                }
                else
                {
                    this.Dispatcher.Invoke(new Action(delegate {

                        Img_Select.Visibility = Visibility.Hidden;

                    }));
                }
            }
        }

        private bool _Selected;
        public bool Selected
        {
            get
            {
                return _Selected;
            }
            set
            {
                // The event fires before the visuals change and on every assignment, even when the
                // value is unchanged, so setting true twice raises (1, user) twice.
                _Selected = value;
                if (_Selected)
                {
                    this.SelectStudentHandler?.Invoke(1, this.Stu_User);
                    this.Dispatcher.Invoke(new Action(delegate {

                        // These paths are relative URIs resolved against the application base;
                        // because the work runs through Dispatcher.Invoke, any exception reaches
                        // the caller.
                        Img_Select.Source = new BitmapImage(new Uri(m_source_selected, UriKind.Relative));
                        Bor_Select.Visibility = Visibility.Visible;
                        Bor_UnSelect.Visibility = Visibility.Hidden;

                    }));
                }
                else
                {
                    this.SelectStudentHandler?.Invoke(0, this.Stu_User);
                    this.Dispatcher.Invoke(new Action(delegate {

                        Img_Select.Source = new BitmapImage(new Uri(m_source_unselected, UriKind.Relative));
                        Bor_Select.Visibility = Visibility.Hidden;
                        Bor_UnSelect.Visibility = Visibility.Visible;

                    }));
                }
            }
        }

        private void OnClick(object sender, MouseButtonEventArgs e)
        {
            // Marks the routed click as handled even when selection mode is off. For example, with
            // SetStartSelect true and Selected false, a click sets Selected to true and raises
            // SelectStudentHandler(1, Stu_User).
            e.Handled = true;
            if (!this.SetStartSelect)
            {
                return;
            }
            this.Selected = !Selected;
        }

        private string m_avatarfile;
        /// <summary>
        /// The path is stored at once, but the image loads in a later dispatcher callback that
        /// reads m_avatarfile at run time. Two quick assignments therefore both load the latest
        /// path. If the path is empty, or the file is missing, the previous avatar stays.
        /// </summary>
        public string AvatarFileLocalPath
        {
            get
            {
                return m_avatarfile;
            }
            set
            {
                m_avatarfile = value;
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new System.Threading.ThreadStart(delegate
                    {
                        try
                        {
                            if (!string.IsNullOrEmpty(m_avatarfile))
                            {
                                if (File.Exists(m_avatarfile))
                                {
                                    // The avatar is loaded only when neither path + ".0" nor path
                                    // + "#1" exists next to the file.
                                    if (!File.Exists(m_avatarfile + ".0"))
                                    {
                                        if (!File.Exists(m_avatarfile + "#1"))
                                        {
                                            BitmapSource bmp = this.GetBitmapImageFromPath(m_avatarfile);
                                            this.online_avatarfileid.Source = bmp;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            InfoLog.write("StuCommentsItem bitmap Source Exception " + ex.Message + " " + ex.StackTrace, true);
                        }

                    })
                );
            }
        }

        private BitmapImage GetBitmapImageFromPath(string path)
        {
            BitmapImage bit = new BitmapImage();
            try
            {
                bit.BeginInit();
                // OnLoad decodes the whole file during EndInit, so the file is not held open
                // afterwards. Freeze makes the bitmap immutable and usable from any thread.
                bit.CacheOption = BitmapCacheOption.OnLoad;
                // new Uri(path) needs an absolute path, and a relative one throws. Any failure is
                // logged, and the partly initialized BitmapImage is still returned.
                bit.UriSource = new Uri(path);
                bit.EndInit();
                bit.Freeze();
            }
            catch (Exception ex)
            {
                InfoLog.write("GetBitmapImageFromPath  Exception " + ex.Message + " " + ex.StackTrace, true);
            }
            return bit;
        }
    }
}
