/*
 * Provides a pen-settings panel. Two slider handlers pass new width and alpha values to
 * subscribers, and ten color buttons act as a single-choice palette. Picking a color does four
 * things: it restores every button to its plain image, gives the chosen button its "n_"
 * highlighted image, records the choice in the shared
 * SysInfoData.m_staticsysinfodata.m_SelectPenColor, and raises ChangePenColEvent with a
 * System.Drawing.Color. SetSelectColor sends a 0-based index through the same click handlers from
 * code, while the InitColor setter only moves the highlight and uses a 1-based index. Exceptions
 * in the color code are caught and written to InfoLog rather than propagated.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Forms.Integration;
using RalvaRia.SyreMex.Data;
using RalvaRia.ObteRix;
using System.Diagnostics;
using Color = System.Drawing.Color;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// PenChildern.xaml 的交互逻辑
    /// </summary>
    public partial class PenChildern : UserControl
    {
        /// <summary>
        /// Subscribers receive the slider's new value exactly as the slider reports it; nothing
        /// here scales, rounds or clamps it.
        /// </summary>
        public delegate void ChangePenWidthDelegate(double width);
        public event ChangePenWidthDelegate ChangePenWidthEvent;
        /// <summary>
        /// Raised with the second slider's new value, passed through unchanged in the same way as
        /// the width event.
        /// </summary>
        public delegate void ChangePenAlphDelegate(double alp);
        public event ChangePenAlphDelegate ChangePenAlphEvent;
        /// <summary>
        /// The payload is the System.Drawing.Color aliased in the usings, not a WPF color. Each
        /// handler below builds it with the three-argument Color.FromArgb, so every value sent is
        /// fully opaque.
        /// </summary>
        public delegate void ChangePenColhDelegate(Color col);
        public event ChangePenColhDelegate ChangePenColEvent;
        /// <summary>
        /// Backing field for InitColor, defaulting to 1. The constructor does not run the setter,
        /// so this default alone changes no button image.
        /// </summary>
        int m_initcolor = 1;
        /// <summary>
        /// Moves the highlight by 1-based position; for example, 3 resets all buttons and then
        /// shows n_red on m_colbtn_3. Unlike a click, it does not write SysInfoData and does not
        /// raise ChangePenColEvent, so subscribers are not told about the color.
        /// </summary>
        public int InitColor
        {
            set
            {
                // The value is stored before the switch runs. An out-of-range value such as 0 or
                // 11 is therefore kept and returned by the getter, while the button images stay as
                // they were.
                m_initcolor = value;
                try
                {
                    switch (m_initcolor)
                    {
                        case 1:
                            // Every case resets all ten buttons before highlighting one, so at
                            // most one button shows its "n_" image afterwards.
                            ChangeColToNormal();
                            m_colbtn_1.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/n_black.png", UriKind.Relative)));
                            break;
                        case 2:
                            ChangeColToNormal();
                            m_colbtn_2.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/n_grey.png", UriKind.Relative)));
                            break;
                        case 3:
                            ChangeColToNormal();
                            m_colbtn_3.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/n_red.png", UriKind.Relative)));
                            break;
                        case 4:
                            ChangeColToNormal();
                            m_colbtn_4.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/n_orange.png", UriKind.Relative)));
                            break;
                        case 5:
                            ChangeColToNormal();
                            m_colbtn_5.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/n_pink.png", UriKind.Relative)));
                            break;
                        case 6:
                            ChangeColToNormal();
                            m_colbtn_6.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/n_yellow.png", UriKind.Relative)));
                            break;
                        case 7:
                            ChangeColToNormal();
                            m_colbtn_7.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/n_green.png", UriKind.Relative)));
                            break;
                        case 8:
                            ChangeColToNormal();
                            m_colbtn_8.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/n_blue.png", UriKind.Relative)));
                            break;
                        case 9:
                            ChangeColToNormal();
                            m_colbtn_9.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/n_purplish.png", UriKind.Relative)));
                            break;
                        case 10:
                            ChangeColToNormal();
                            m_colbtn_10.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/n_white.png", UriKind.Relative)));
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // An image load that throws lands here and is logged with its stack trace.
                    // Because ChangeColToNormal catches its own errors, the reset may already have
                    // run even when the highlight did not.
                    InfoLog.write("InitColor异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
                }
            }
            get
            {
                return m_initcolor;
            }
        }
        /// <summary>
        /// InitializeComponent creates the m_colbtn_ elements and sliders from the XAML, so the
        /// color members below depend on it having run.
        /// </summary>
        public PenChildern()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Width slider handler. The null check matters because invoking an event with no
        /// subscribers would throw NullReferenceException.
        /// </summary>
        void PenWidthSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (ChangePenWidthEvent != null)
            {
                ChangePenWidthEvent(e.NewValue);
            }
        }
        /// <summary>
        /// Alpha slider handler, with the same null check and the same pass-through of e.NewValue.
        /// </summary>
        void PenAlpSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (ChangePenAlphEvent != null)
            {
                ChangePenAlphEvent(e.NewValue);
            }
        }
        /// <summary>
        /// Assigns each of the ten buttons a new ImageBrush with its plain image from a relative
        /// pack URI into the CourseModel assembly.
        /// </summary>
        void ChangeColToNormal()
        {
            // If one image fails to load, the buttons after it keep their old images. The error is
            // logged here, and the caller still goes on to apply its own highlight.
            try
            {
                m_colbtn_1.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/black.png", UriKind.Relative)));
                m_colbtn_2.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/grey.png", UriKind.Relative)));
                m_colbtn_3.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/red.png", UriKind.Relative)));
                m_colbtn_4.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/orange.png", UriKind.Relative)));
                m_colbtn_5.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/pink.png", UriKind.Relative)));
                m_colbtn_6.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/yellow.png", UriKind.Relative)));
                m_colbtn_7.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/green.png", UriKind.Relative)));
                m_colbtn_8.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/blue.png", UriKind.Relative)));
                m_colbtn_9.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/purplish.png", UriKind.Relative)));
                m_colbtn_10.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/white.png", UriKind.Relative)));
            }
            catch (Exception ex)
            {
                InfoLog.write("ChangeColToNormal异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Handler for the first button. The order is reset all, record the shared selection,
        /// highlight this button, then notify. Neither sender nor e is read, which is why
        /// SetSelectColor can call it with nulls.
        /// </summary>
        private void OnMouseClick_colbtn1(object sender, RoutedEventArgs e)
        {
            try
            {
                ChangeColToNormal();
                // Writes the enum value as an int into shared static state, so other code reading
                // m_SelectPenColor sees this choice even if nobody subscribes to
                // ChangePenColEvent.
                SysInfoData.m_staticsysinfodata.m_SelectPenColor = (int)PenColor.黑笔;
                m_colbtn_1.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/n_black.png", UriKind.Relative)));
                if (ChangePenColEvent != null)
                {
                    // With three arguments, FromArgb sets alpha to 255, so (0, 0, 0) is opaque
                    // black.
                    ChangePenColEvent(Color.FromArgb(0, 0, 0));
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClick_colbtn1异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }

        }
        /// <summary>
        /// Second button; it follows the same four steps as the first.
        /// </summary>
        private void OnMouseClick_colbtn2(object sender, RoutedEventArgs e)
        {
            try
            {
                ChangeColToNormal();
                SysInfoData.m_staticsysinfodata.m_SelectPenColor = (int)PenColor.灰笔;
                m_colbtn_2.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/n_grey.png", UriKind.Relative)));
                if (ChangePenColEvent != null)
                {
                    // Gives alpha 255 with red, green and blue all 137, an opaque mid grey.
                    ChangePenColEvent(Color.FromArgb(137, 137, 137));
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClick_colbtn2异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Third button; it records PenColor.红笔 and shows n_red.
        /// </summary>
        private void OnMouseClick_colbtn3(object sender, RoutedEventArgs e)
        {
            try
            {
                ChangeColToNormal();
                SysInfoData.m_staticsysinfodata.m_SelectPenColor = (int)PenColor.红笔;
                m_colbtn_3.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/n_red.png", UriKind.Relative)));
                if (ChangePenColEvent != null)
                {
                    // Opaque RGB (230, 0, 18).
                    ChangePenColEvent(Color.FromArgb(230, 0, 18));
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClick_colbtn3异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Fourth button, with the same reset, record, highlight and notify sequence.
        /// </summary>
        private void OnMouseClick_colbtn4(object sender, RoutedEventArgs e)
        {
            try
            {
                ChangeColToNormal();
                SysInfoData.m_staticsysinfodata.m_SelectPenColor = (int)PenColor.橙笔;
                m_colbtn_4.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/n_orange.png", UriKind.Relative)));
                if (ChangePenColEvent != null)
                {
                    ChangePenColEvent(Color.FromArgb(235, 97, 0));
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClick_colbtn4异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Fifth button; the n_pink image pairs with PenColor.粉笔.
        /// </summary>
        private void OnMouseClick_colbtn5(object sender, RoutedEventArgs e)
        {
            try
            {
                ChangeColToNormal();
                SysInfoData.m_staticsysinfodata.m_SelectPenColor = (int)PenColor.粉笔;
                m_colbtn_5.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/n_pink.png", UriKind.Relative)));
                if (ChangePenColEvent != null)
                {
                    ChangePenColEvent(Color.FromArgb(228, 0, 127));
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClick_colbtn5异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Sixth button; it sends opaque (255, 241, 0).
        /// </summary>
        private void OnMouseClick_colbtn6(object sender, RoutedEventArgs e)
        {
            try
            {
                ChangeColToNormal();
                SysInfoData.m_staticsysinfodata.m_SelectPenColor = (int)PenColor.黄笔;
                m_colbtn_6.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/n_yellow.png", UriKind.Relative)));
                if (ChangePenColEvent != null)
                {
                    ChangePenColEvent(Color.FromArgb(255, 241, 0));
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClick_colbtn6异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Seventh button, with the same sequence of steps.
        /// </summary>
        private void OnMouseClick_colbtn7(object sender, RoutedEventArgs e)
        {
            try
            {
                ChangeColToNormal();
                SysInfoData.m_staticsysinfodata.m_SelectPenColor = (int)PenColor.绿笔;
                m_colbtn_7.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/n_green.png", UriKind.Relative)));
                if (ChangePenColEvent != null)
                {
                    ChangePenColEvent(Color.FromArgb(0, 153, 68));
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClick_colbtn7异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Eighth button. The image name, the PenColor member and the RGB value are each set
        /// separately here; nothing derives one from another.
        /// </summary>
        private void OnMouseClick_colbtn8(object sender, RoutedEventArgs e)
        {
            try
            {
                ChangeColToNormal();
                SysInfoData.m_staticsysinfodata.m_SelectPenColor = (int)PenColor.青笔;
                m_colbtn_8.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/n_blue.png", UriKind.Relative)));
                if (ChangePenColEvent != null)
                {
                    ChangePenColEvent(Color.FromArgb(0, 160, 233));
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClick_colbtn8异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Ninth button; it pairs n_purplish with PenColor.蓝笔 and sends (0, 71, 157).
        /// </summary>
        private void OnMouseClick_colbtn9(object sender, RoutedEventArgs e)
        {
            try
            {
                ChangeColToNormal();
                SysInfoData.m_staticsysinfodata.m_SelectPenColor = (int)PenColor.蓝笔;
                m_colbtn_9.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/n_purplish.png", UriKind.Relative)));
                if (ChangePenColEvent != null)
                {
                    ChangePenColEvent(Color.FromArgb(0, 71, 157));
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClick_colbtn9异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Tenth button, the last in the palette.
        /// </summary>
        private void OnMouseClick_colbtn10(object sender, RoutedEventArgs e)
        {
            try
            {
                ChangeColToNormal();
                SysInfoData.m_staticsysinfodata.m_SelectPenColor = (int)PenColor.白笔;
                m_colbtn_10.Background = new ImageBrush(new BitmapImage(new Uri("/CourseModel;component/Image/schoolteaching/n_white.png", UriKind.Relative)));
                if (ChangePenColEvent != null)
                {
                    // Opaque white (255, 255, 255). On a white surface, strokes in this color
                    // would not be visible against the background.
                    ChangePenColEvent(Color.FromArgb(255, 255, 255));
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseClick_colbtn10异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Selects a color from code by 0-based index: 0 maps to m_colbtn_1 and 9 to m_colbtn_10.
        /// Index n here therefore matches InitColor n + 1. Unlike InitColor, it goes through the
        /// full click path, so the shared selection is written and ChangePenColEvent fires as if
        /// the user had clicked.
        /// </summary>
        public void SetSelectColor(int colorindex)
        {
            switch (colorindex)
            {
                // Any other index, such as -1 or 10, is ignored: the highlight, the shared state
                // and subscribers are all left unchanged.
                default:
                    break;
                case 0:
                    // The nulls are harmless because the handlers never read their arguments, and
                    // any exception is caught and logged inside the handler.
                    OnMouseClick_colbtn1(null, null);
                    break;
                case 1:
                    OnMouseClick_colbtn2(null, null);
                    break;
                case 2:
                    OnMouseClick_colbtn3(null, null);
                    break;
                case 3:
                    OnMouseClick_colbtn4(null, null);
                    break;
                case 4:
                    OnMouseClick_colbtn5(null, null);
                    break;
                case 5:
                    OnMouseClick_colbtn6(null, null);
                    break;
                case 6:
                    OnMouseClick_colbtn7(null, null);
                    break;
                case 7:
                    OnMouseClick_colbtn8(null, null);
                    break;
                case 8:
                    OnMouseClick_colbtn9(null, null);
                    break;
                case 9:
                    // The last valid index, 9, selects white, which completes the 0 to 9 range.
                    OnMouseClick_colbtn10(null, null);
                    break;
            }
        }
    }
}
