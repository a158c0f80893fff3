/*
 * Lets the user give a rating of one to five stars, filling every star up to the one clicked. A
 * click first repaints all five star images as unlit. Unless the clicked star equals the current
 * rating, it then stores the star's position in m_Num and lights stars 1 through that position.
 * Clicking the current rating clears it to 0 with no star lit. Reset with its default argument
 * also clears m_Num, and callers read m_Num for the chosen rating.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using RalvaRia.SyreMex.Tool.CommonTools;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.StudentAppraise.UserPages.SingleStudentComments
{
    /// <summary>
    /// StarPage.xaml 的交互逻辑
    /// </summary>
    public partial class StarPage : Page
    {
        /// <summary>
        /// Pack URIs for the unlit and lit star pictures; every repaint builds a fresh BitmapImage
        /// from one of them.
        /// </summary>
        private string m_source_unselected;
        private string m_source_selected;
        /// <summary>
        /// Current rating: 0 for none, otherwise 1 to 5, taken from the Tag xingStar_1 to
        /// xingStar_5 of the last image clicked.
        /// </summary>
        public int m_Num;
        public StarPage()
        {
            m_source_unselected = "pack://application:,,,/image/StudentAppraise/UserPages/xing.xing.noa.png";
            m_source_selected = "pack://application:,,,/image/StudentAppraise/UserPages/xing.xing.noa2.png";
            InitializeComponent();
        }
        private void onClickStar(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Passing false unlights all stars but keeps m_Num, so the toggle checks below
                // compare against the previous rating. It also means a lower new rating leaves no
                // stale lit stars above it.
                Reset(false);

                // An image with no Tag throws here, and the catch logs it, with the stars already
                // unlit and m_Num unchanged.
                string ClickId = ((Image)sender).Tag.ToString();
                switch (ClickId)
                {
                    case "xingStar_1":
                        // Picking the same rating twice toggles it off: with m_Num at 1, clicking
                        // xingStar_1 gives 0 and no lit star.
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
                    case "xingStar_2":
                        if (m_Num == 2)
                        {
                            m_Num = 0;
                        }
                        else
                        {
                            m_Num = 2;
                            Img_first.Source = new BitmapImage(new Uri(m_source_selected));
                            Img_second.Source = new BitmapImage(new Uri(m_source_selected));
                        }
                        break;
                    case "xingStar_3":
                        if (m_Num == 3)
                        {
                            m_Num = 0;
                        }
                        else
                        {
                            m_Num = 3;
                            Img_first.Source = new BitmapImage(new Uri(m_source_selected));
                            Img_second.Source = new BitmapImage(new Uri(m_source_selected));
                            Img_third.Source = new BitmapImage(new Uri(m_source_selected));
                        }
                        break;
                    // Each case lights every star up to its own. Going from 2 to 4 first unlights
                    // all stars, then lights Img_first through Img_fourth and sets m_Num to 4.
                    case "xingStar_4":
                        if (m_Num == 4)
                        {
                            m_Num = 0;
                        }
                        else
                        {
                            m_Num = 4;
                            Img_first.Source = new BitmapImage(new Uri(m_source_selected));
                            Img_second.Source = new BitmapImage(new Uri(m_source_selected));
                            Img_third.Source = new BitmapImage(new Uri(m_source_selected));
                            Img_fourth.Source = new BitmapImage(new Uri(m_source_selected));
                        }
                        break;
                    case "xingStar_5":
                        if (m_Num == 5)
                        {
                            m_Num = 0;
                        }
                        else
                        {
                            m_Num = 5;
                            Img_first.Source = new BitmapImage(new Uri(m_source_selected));
                            Img_second.Source = new BitmapImage(new Uri(m_source_selected));
                            Img_third.Source = new BitmapImage(new Uri(m_source_selected));
                            Img_fourth.Source = new BitmapImage(new Uri(m_source_selected));
                            Img_fifth.Source = new BitmapImage(new Uri(m_source_selected));
                        }
                        break;
                    // An unknown Tag leaves m_Num unchanged but all stars unlit.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("杀手星级界面打分异常：" + ex.Message + "|" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Repaints all five stars unlit, and the default isallreset of true also zeroes m_Num for
        /// a fresh rating, while onClickStar passes false. If an image load fails, the error is
        /// logged and m_Num is not reset.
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
                DSUtil.InfoLog.write("杀手星级Reset异常：" + ex.Message + "|" + ex.StackTrace, true);
            }
        }

    }
}
