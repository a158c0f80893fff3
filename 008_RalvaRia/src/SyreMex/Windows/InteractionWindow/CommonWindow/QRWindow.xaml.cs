/*
 * Full-screen window that shows one QR code, generated from a string, in two image elements at
 * once. The constructor sizes and places the window from the screen working area scaled by
 * s_scale, then maximizes it, and SetData renders the code. Every way of leaving (Escape, the
 * close button, HideWindow or a Closing event) clears both images and hides the window instead of
 * closing it, so the same instance can be shown again.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using QRCoder;
using System.Drawing;
using static RalvaRia.SyreMex.Tool.CommonTools.ManageWindows;
using ZalviRen;
using System.Diagnostics;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using RalvaRia.ObteRix;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow
{
    /// <summary>
    /// QRWindow.xaml 的交互逻辑
    /// </summary>
    public partial class QRWindow : Window
    {
        public QRWindow()
        {
            InitializeComponent();
            try
            {
                double width = 1200;
                double height = 720;

                // Working area in pixels divided by s_scale; for example, 1920 x 1040 at a scale
                // of 1.5 gives 1280 x 693.33.
                double realwidth = System.Windows.Forms.SystemInformation.WorkingArea.Width / ObvoTor.StaticVariableEnum.s_scale;
                double realheight = System.Windows.Forms.SystemInformation.WorkingArea.Height / ObvoTor.StaticVariableEnum.s_scale;
                double screenTop = System.Windows.Forms.SystemInformation.WorkingArea.Top;
                double screenleft = System.Windows.Forms.SystemInformation.WorkingArea.Left;
                if (realwidth < width)
                {
                    width = realwidth;
                }
                if (realheight < height)
                {
                    height = realheight;
                }
                this.MaxWidth = realwidth;
                this.MaxHeight = realheight;
                // In that example the default width of 1200 fits, so left is (1280 - 1200) / 2 =
                // 40, while height is clamped to 693.33 and top becomes 0.
                double left = (realwidth - width) / 2;
                double top = (realheight - height) / 2;
                this.Left = left;
                this.Top = top;
                // The size then goes to the full working width and to 30 less than the working
                // height, which is the same limit MaxHeight takes next.
                this.Width = realwidth;
                this.Height = realheight-30;
                this.MaxHeight = realheight - 30;
                this.WindowState = WindowState.Maximized;
            }
            catch (Exception ex)
            {
                InfoLog.write("QRWindow:" + ex.Message +"\n"+ ex.StackTrace, true);
            }
            this.UpdateLayout();
        }

        public void SetData(String content)
        {
            try
            {

     
                // Uses error correction level Q; each module is drawn as 20 by 20 pixels in the
                // bitmap.
                using (QRCodeGenerator qrGenerator = new QRCodeGenerator())
                using (QRCodeData qrCodeData = qrGenerator.CreateQrCode(content, QRCodeGenerator.ECCLevel.Q))
                using (QRCode qrCode = new QRCode(qrCodeData))
                {
                    Bitmap qrCodeImage = qrCode.GetGraphic(20);
                    BitmapImage img = BitmapToBitmapImage(qrCodeImage);
                    // One image object feeds both the large and the small display.
                    m_bigQR.Source = img;
                    m_smallQR.Source = img;
                    qrCodeImage.Dispose();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("FaceRecognitionWindow[SetData]:" + ex.Message+ "\n" + ex.StackTrace, true);
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.m_bigQR.Source = null;
                this.m_smallQR.Source = null;
                this.Hide();
            }
        }

        private void OnClick_Closebtn(object sender, RoutedEventArgs e)
        {
            this.m_bigQR.Source = null;
            this.m_smallQR.Source = null;
            this.Hide();
        }

        public void HideWindow() {
            try
            {
                this.m_bigQR.Source = null;
                this.m_smallQR.Source = null;
                this.Hide();
            }
            catch (Exception)
            {
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closing is always cancelled; the window is only hidden and its images released.
            e.Cancel = true;
            HideWindow();
        }
    }
}
