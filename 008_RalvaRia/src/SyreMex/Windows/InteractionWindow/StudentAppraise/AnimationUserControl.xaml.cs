/*
 * Shows a text message that fades out and then removes itself from its host panel. When the
 * control loads, a one-shot one-second timer starts. When the timer fires, the handler switches to
 * the UI thread and runs a half-second opacity animation from 1 to 0. When the animation
 * completes, the control is removed from m_container and the timer and container references are
 * dropped.
 */
namespace RalvaRia.SyreMex.Windows.InteractionWindow.StudentAppraise
{
    using RalvaRia.ObteRix;
    using System;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    public partial class AnimationUserControl : UserControl
    {
        /// <summary>
        /// The control removes itself only if the caller sets this to the panel holding it; left
        /// null, the control stays after fading.
        /// </summary>
        public Panel m_container;
        private string _text = "";
        private Timer m_timer;

        public AnimationUserControl()
        {
            this.InitializeComponent();
            this.m_timer = new Timer();
            this.m_timer.Interval = 1000.0;
            // With AutoReset false the timer fires once, so each load starts only one fade.
            this.m_timer.AutoReset = false;
            this.m_timer.Elapsed += new ElapsedEventHandler(this.M_timer_Elapsed);
        }

        private void Ani_Completed(object sender, EventArgs e)
        {
            try
            {
                if ((this.m_container != null) && this.m_container.Children.Contains(this))
                {
                    this.m_container.Children.Remove(this);
                    this.m_timer.Elapsed -= new ElapsedEventHandler(this.M_timer_Elapsed);
                    this.m_timer = null;
                    this.m_container = null;
                }
            }
            catch (Exception exception)
            {
                InfoLog.write("【Error】output fail!" + exception.Message + "\n" + exception.StackTrace, true);
            }
        }

        private void M_timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the animation has to
            // start through the dispatcher.
            base.Dispatcher.Invoke(delegate {
                DoubleAnimation animation = new DoubleAnimation(1.0, 0.0, new Duration(TimeSpan.FromSeconds(0.5)));
                animation.Completed += new EventHandler(this.Ani_Completed);
                this.BeginAnimation(OpacityProperty, animation);
            });
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.m_timer.Start();
        }

        public string SetText
        {
            get
            {
                return this._text;
            }
            set
            {
                this._text = value;
                base.Dispatcher.Invoke(() => {
                    this.Text_Content.Text = this._text;
                });
            }
        }
    }
}
