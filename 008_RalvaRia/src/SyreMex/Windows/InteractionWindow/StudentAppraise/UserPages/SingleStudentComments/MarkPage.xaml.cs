/*
 * Lets the user pick one score from five clickable grids, each showing an image that switches
 * between an unselected and a selected picture. A click first repaints all five images as
 * unselected, then lights only the clicked grid's image and stores its position, 1 to 5, in m_Num.
 * Clicking the grid that already holds the score clears m_Num to 0 and leaves every image
 * unselected. Reset with its default argument also clears m_Num, returning the page to no score.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Timers;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.StudentAppraise.UserPages.SingleStudentComments
{
    /// <summary>
    /// MarkPage.xaml 的交互逻辑
    /// </summary>
    public partial class MarkPage : Page
    {
        /// <summary>
        /// Current score: 0 for none, otherwise 1 to 5, matching the Tag mark_1 to mark_5 of the
        /// last grid clicked.
        /// </summary>
        public int m_Num;
        /// <summary>
        /// Pack URIs of the two images in the application's resources; each image update builds a
        /// new BitmapImage from one of them.
        /// </summary>
        private string m_source_unselected;
        private string m_source_selected;
        public MarkPage()
        {
            m_source_unselected = "pack://application:,,,/image/StudentAppraise/UserPages/ZW_score.png";
            m_source_selected = "pack://application:,,,/image/StudentAppraise/UserPages/ZW_score1.png";
            InitializeComponent();
        }
        private void OnClickMark(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Clearing every image first means at most one image is lit after a click, and a
                // toggle-off needs no extra repaint. Passing false keeps m_Num, so the comparisons
                // below can see the old score.
                Reset(false);

                // The grid's Tag picks the case. A Tag outside mark_1 to mark_5 falls to default,
                // which leaves m_Num unchanged and all images unselected.
                string ClickId = ((Grid)sender).Tag.ToString();
                switch (ClickId)
                {
                    case "mark_1":
                        // Clicking the current score toggles it off. With m_Num at 3, clicking
                        // mark_3 gives 0, while clicking mark_4 instead gives 4 and lights only
                        // Img_fourth.
                        if (m_Num == 1)
                        {
                            m_Num = 0;
                        }
                        else
                        {
                            m_Num = 1;
                            Img_first.Source = new BitmapImage(new Uri(m_source_selected));
                        }
                        break;
                    case "mark_2":
                        if (m_Num == 2)
                        {
                            m_Num = 0;
                        }
                        else
                        {
                            m_Num = 2;
                            Img_second.Source = new BitmapImage(new Uri(m_source_selected));
                        }
                        break;
                    case "mark_3":
                        if (m_Num == 3)
                        {
                            m_Num = 0;
                        }
                        else
                        {
                            m_Num = 3;
                            Img_third.Source = new BitmapImage(new Uri(m_source_selected));
                        }
                        break;
                    case "mark_4":
                        if (m_Num == 4)
                        {
                            m_Num = 0;
                        }
                        else
                        {
                            m_Num = 4;
                            Img_fourth.Source = new BitmapImage(new Uri(m_source_selected));
                        }
                        break;
                    case "mark_5":
                        if (m_Num == 5)
                        {
                            m_Num = 0;
                        }
                        else
                        {
                            m_Num = 5;
                            Img_fifth.Source = new BitmapImage(new Uri(m_source_selected));
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("评分·展示界面打分异常：" + ex.Message + "|" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Repaints all five images as unselected, and when isallreset is true also sets m_Num to
        /// 0. OnClickMark passes false so it can still check the old score. If a repaint throws,
        /// the catch logs it and m_Num is left as it was.
        /// </summary>
        public void Reset(bool isallreset = true)
        {
            try
            {
                Img_first.Source = new BitmapImage(new Uri(m_source_unselected));
                Img_second.Source = new BitmapImage(new Uri(m_source_unselected));
                Img_third.Source = new BitmapImage(new Uri(m_source_unselected));
                Img_fourth.Source = new BitmapImage(new Uri(m_source_unselected));
                Img_fifth.Source = new BitmapImage(new Uri(m_source_unselected));
                if (isallreset)
                {
                    m_Num = 0;
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("评分·Reset异常：" + ex.Message + "|" + ex.StackTrace, true);
            }
        }
    }
}
