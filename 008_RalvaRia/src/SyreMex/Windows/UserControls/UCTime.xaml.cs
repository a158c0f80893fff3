/*
 * Elapsed-time display that counts seconds, minutes and hours from a one-second
 * System.Timers.Timer started through IsStartTiming. Each tick updates the counters on the timer's
 * thread and then writes them into the labels through the dispatcher. The hours label and its
 * separator appear only once an hour has passed. Dispose stops the timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// UcTime.xaml 的交互逻辑
    /// </summary>
    public partial class UCTime : UserControl,IDisposable
    {
        /// <summary>
        /// Font size dependency property with a default of 20.
        /// </summary>
        public static readonly DependencyProperty IFontSizeProperty = DependencyProperty.Register(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(140116), typeof(int), typeof(UCTime), new System.Windows.UIPropertyMetadata(20));
        public int IFontSize
        {
            get { return (int)GetValue(IFontSizeProperty); }
            set { SetValue(IFontSizeProperty, value); }
        }
        private bool isStartTiming;
        public DateTime dtInitTime;

        public bool IsStartTiming
        {
            get
            {
                return isStartTiming;
            }

            // Every assignment stops the current timer; a true assignment replaces it with a new
            // one-second timer.
            set
            {
                isStartTiming = value;
                if (timer != null)
                {
                    timer.Stop();
                }
                // The counters are not reset here, so starting again continues from the previous
                // count.
                if (isStartTiming)
                {
                    if (timer != null)
                    {
                        timer.Dispose();
                    }
                    timer = new System.Timers.Timer(1000);
                    timer.Elapsed += Timer_Elapsed;
                    timer.Start();
                }
            }
        }
        public System.Timers.Timer timer;

        private int iSecondCount;
        private int iMinuteCount;
        private int iHoursCount;
        public UCTime()
        {
            dtInitTime = DateTime.MinValue;
            InitializeComponent();
            this.Loaded += UCTime_Loaded;
        }

        private void UCTime_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on a thread-pool thread, not the UI thread. The carries cascade in order: 60
        /// seconds become a minute, 60 minutes an hour, and 24 hours wrap everything to zero. For
        /// example, a tick at 0:59:59 makes seconds 60, then 0 with minutes 60, then minutes 0 with
        /// hours 1.
        /// </summary>
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            iSecondCount++;
            if (iSecondCount == 60)
            {
                iSecondCount = 0;
                iMinuteCount++;
            }
            if (iMinuteCount == 60)
            {
                iHoursCount++;
                iMinuteCount = 0;
            }
            if (iHoursCount == 24)
            {
                iSecondCount = 0;
                iMinuteCount = 0;
                iHoursCount = 0;
            }
            // Invoke blocks the timer thread until the UI thread has written the labels;
            // exceptions raised there are logged rather than propagated.
            this.Dispatcher.Invoke(new Action(() => {
                try
                {
                    m_countdownonesecondlabel.Content = iSecondCount.ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(140138));

                    m_countdownoneminutelabel.Content = iMinuteCount.ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(140138));

                    //小时存在时才显示小时部分。
                    if (iHoursCount != 0)
                    {
                        // Nothing in the class hides these again, so after the 24-hour wrap they
                        // stay visible showing zero hours.
                        m_countdownonehourslabel.Visibility = Visibility.Visible;
                        spsetop.Visibility = Visibility.Visible;
                    }

                    m_countdownonehourslabel.Content = iHoursCount.ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(140138));
                    
                }
                catch (Exception error)
                {
                    DSUtil.InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(140146) + error.Message, true);
                }
            }));
        }

        /// <summary>
        /// If timing was never started, timer is null; the resulting exception is caught and
        /// logged.
        /// </summary>
        public void Dispose()
        {
            try
            {
                timer.Stop();
            }
            catch (System.Exception error)
            {
                DSUtil.InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(139894) + error.Message, true);
            }
        }
    }
}
