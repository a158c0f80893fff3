/*
 * Wraps a media element named MediaPlayer with play and stop buttons and a pair of play and pause
 * images. Clicking one image starts or pauses playback and swaps which image is visible, so only
 * one shows at a time. The pause image dims to 0.3 opacity when the mouse leaves it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RalvaRia.CalteLor
{
    /// <summary>
    /// MediaUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class MediaUserControl : UserControl
    {
        /// <summary>
        /// Empty until MediaSource is set.
        /// </summary>
        string mediaSource;

        public MediaUserControl()
        {
            mediaSource = string.Empty;
            InitializeComponent();
        }

        public string MediaSource
        {
            get
            {
                return mediaSource;
            }
            set
            {
                mediaSource = value;
                // The field is assigned first, so if new Uri throws on a null or relative string,
                // the getter still returns the value that failed.
                MediaPlayer.Source = new Uri(value);
            }
        }

        private void ButtonPlay_Click(object sender, RoutedEventArgs e)
        {
            MediaPlayer.Play();
        }

        private void ButtonStop_Click(object sender, RoutedEventArgs e)
        {
            // Stop leaves the play and pause images as they are; only the image handlers swap
            // them.
            MediaPlayer.Stop();
        }

        private void MediaPlayer_MediaOpened(object sender, RoutedEventArgs e)
        {
            TimeSpan ts = MediaPlayer.NaturalDuration.TimeSpan;
            int second = ts.Seconds;
        }

        private void Image_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            MediaPlayer.Play();
            m_btn_play.Visibility = Visibility.Hidden;
            m_btn_pause.Visibility = Visibility.Visible;
        }

        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            // Paired with m_btn_pause_MouseLeave, which sets the opacity back to 0.3.
            m_btn_pause.Opacity = 1;
        }

        private void m_btn_pause_MouseLeave(object sender, MouseEventArgs e)
        {
            m_btn_pause.Opacity = 0.3;
        }

        private void m_btn_pause_MouseUp(object sender, MouseButtonEventArgs e)
        {
            MediaPlayer.Pause();
            m_btn_pause.Visibility = Visibility.Hidden;
            m_btn_play.Visibility = Visibility.Visible;
        }
    }
}
