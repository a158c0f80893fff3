/*
 * Displays one student's row in an appraisal list: name, score, photo and a rank medal. The row
 * also stores appraisal counters such as stars, marks, medal text, likes and alerts. Setters for
 * displayed values store the value and then update the UI through Dispatcher.Invoke, which runs
 * synchronously on the UI thread. The counter setters only store their value. Order picks the
 * medal from the rank, and it reads the counters and Score, so those must be set before Order. The
 * like and warn clicks play an animation on the shared appraisal main window before raising
 * CommentOneStudentHandler; the comment click raises it without an animation.
 */
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.ObteRix;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// StuAppraiseItem.xaml 的交互逻辑
    /// </summary>
    public partial class StuAppraiseItem : UserControl
    {
        /// <summary>
        /// The handlers below pass type 0 for a like, 1 for a warning and 2 for a comment, together
        /// with this row.
        /// </summary>
        public delegate void CommentOneStudent(int type, StuAppraiseItem sender);
        public event CommentOneStudent CommentOneStudentHandler;
        /// <summary>
        /// Nothing in this class updates these public counters; the Order setter reads them to
        /// decide whether the student has any appraisal activity.
        /// </summary>
        public int LikeNum;
        public int AlertNum;

        public StuAppraiseItem()
        {
            InitializeComponent();
        }


        private string stu_User = "";

        private int index = 1;
        public int Order
        {
            get { return index; }
            set
            {
                index = value;
                this.Dispatcher.Invoke(() =>
                {
                    // Any nonzero counter or non-empty medal text counts as activity. For example,
                    // LikeNum 2 with Score "5" gives silver at Order 2, the default medal at Order
                    // 5, and the default medal at Order 2 if Score is "0".
                    if (Star_Num != 0 || Mark_Num != 0 || Medal_String != "" || LikeNum != 0 || AlertNum != 0)
                    {
                        // Because the default score is an empty string and int.Parse throws on
                        // non-numeric text, Score must hold an integer before Order is set on a
                        // row with activity.
                        if (int.Parse(Score) > 0)
                        {
                            if (value == 1)
                            {
                                SetMedal(1);
                            }
                            else if (value == 2)
                            {
                                SetMedal(2);
                            }
                            else if (value == 3)
                            {
                                SetMedal(3);
                            }
                            else
                            {
                                SetMedal(4);
                            }
                        }
                        else
                        {
                            SetMedal(4);
                        }
                    }
                    else
                    {
                        SetMedal(4);
                    }
                });

            }
        }
        private string stuName = "";
        public string StuName
        {
            get { return stuName; }
            set
            {
                stuName = value;
                // The caller is blocked until the text block is updated, so the change is visible
                // once the setter returns.
                this.Dispatcher.Invoke(() =>
                {
                    Text_Stuname.Text = stuName;
                });
            }
        }

        private string score = "";
        public string Score
        {
            get { return score; }
            set
            {
                score = value;
                this.Dispatcher.Invoke(() =>
                {
                    Text_Score.Text = score;
                });
            }
        }

        private int star_Num = 0;
        /// <summary>
        /// Star_Num, Mark_Num, Medal_String and Comments_String only store their values and redraw
        /// nothing; changing them does not recompute the medal until Order is set again.
        /// </summary>
        public int Star_Num
        {
            get { return star_Num; }
            set
            {
                star_Num = value;
            }
        }
        private int mark_Num = 0;
        public int Mark_Num
        {
            get { return mark_Num; }
            set
            {
                mark_Num = value;
            }
        }
        private string medal_String = "";
        public string Medal_String
        {
            get { return medal_String; }
            set
            {
                medal_String = value;
            }
        }
        private string comments_String = "";
        public string Comments_String
        {
            get { return comments_String; }
            set
            {
                comments_String = value;
            }
        }

        public string Stu_User
        {
            get { return stu_User; }
            set
            {
                stu_User = value;
            }
        }


        private void OnGiveALike(object sender, MouseButtonEventArgs e)
        {
            // The static ManageWindows instance and its appraisal window must exist before this
            // click, and the clicked element serves as the animation's starting point.
            ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.SetAnimation("Common/praise_show_popup.png", ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.Grid_Animation, (FrameworkElement)sender, "AppraiseToLeft");
            // 点赞
            CommentOneStudentHandler?.Invoke(0, this);
        }
        private void OnWarn(object sender, MouseButtonEventArgs e)
        {
            ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.SetAnimation("Common/warn_show_popup.png", ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.Grid_Animation, (FrameworkElement)sender, "AppraiseToLeft");
            // 警告
            CommentOneStudentHandler?.Invoke(1, this);
        }
        /// <summary>
        /// Unlike a like or a warning, a comment plays no animation.
        /// </summary>
        private void OnComment(object sender, MouseButtonEventArgs e)
        {
            // 批语
            CommentOneStudentHandler?.Invoke(2, this);
        }

        private void SetMedal(int type)
        {
            // 1 gold 2 silver 3 copper 4 default
            Medal_Gold.Visibility = Visibility.Hidden;
            Medal_Silver.Visibility = Visibility.Hidden;
            Medal_Copper.Visibility = Visibility.Hidden;
            Medal_Default.Visibility = Visibility.Hidden;
            switch (type)
            {
                case 1:
                    Medal_Gold.Visibility = Visibility.Visible;
                    break;
                case 2:
                    Medal_Silver.Visibility = Visibility.Visible;
                    break;
                case 3:
                    Medal_Copper.Visibility = Visibility.Visible;
                    break;
                case 4:
                    Medal_Default.Visibility = Visibility.Visible;
                    break;
            }
        }


        private string userPhoto = "";
        public string UserPhoto
        {
            get { return userPhoto; }
            set
            {
                // Errors from loading the image surface through Dispatcher.Invoke and are logged
                // here rather than thrown to the caller. userPhoto is assigned first, so it keeps
                // the new path even when the load fails.
                try
                {
                    userPhoto = value;
                    this.Dispatcher.Invoke(() =>
                    {
                        Img_Photo.ImageSource = StaticFunctionHelper.GetBitmapImageFromPath(value);
                    });
                }
                catch (Exception ex)
                {
                    InfoLog.write("设置学生头像异常 " + ex.Message + " " + ex.StackTrace, true);
                }
            }
        }

        private bool isShowPhoto = true;
        public bool IsShowPhoto
        {
            get { return isShowPhoto; }
            set
            {
                try
                {
                    isShowPhoto = value;
                    // This setter and UserPhoto capture value rather than the backing field, so
                    // the UI applies exactly what was passed in.
                    this.Dispatcher.Invoke(() =>
                    {
                        if (value)
                        {
                            img_PhotoContainer.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            // Hidden still reserves the photo's layout space, so the row keeps the
                            // same alignment whether or not the photo is shown.
                            img_PhotoContainer.Visibility = Visibility.Hidden;
                        }
                    });
                }
                catch (Exception ex)
                {
                    InfoLog.write("控制学生头像显示异常 " + ex.Message + " " + ex.StackTrace, true);
                }
            }
        }

    }
}
