/*
 * WPF list item for one download that shows the DownModel's name and a progress bar. Its
 * play/stop, delete and open buttons are turned into StartOrStopTaskTaskEvent, DeleteTaskEvent and
 * OpenTaskEvent calls to whoever subscribed. The owner drives it back through SetPercent and
 * BComplete, which both marshal onto the UI thread, so they can be called from a download worker
 * thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// UCDownItem.xaml 的交互逻辑
    /// </summary>
    public partial class UCDownItem : UserControl
    {
        public delegate void DStartOrStopTask(UCDownItem item, bool start);

        public delegate void DDeleteTask(UCDownItem item);
        public delegate void DOpenTask(UCDownItem item);

        private DownModel downModel;
        public DownModel DownModel
        {
            get { return downModel; }
            set { downModel = value; }
        }

        bool bComplete = false;

        public bool BComplete
        {
            get { return bComplete; }
            // Only a true assignment changes the UI, hiding the play/stop group and showing the
            // open button; assigning false later leaves them as they are. Dispatcher.Invoke blocks
            // the caller until the UI thread has applied the change.
            set { bComplete = value;
                if(bComplete==true)this.Dispatcher.Invoke(new Action(() => { SPGroup.Visibility = Visibility.Collapsed;  BtnOpen.Visibility = Visibility.Visible;}));
            }
        }

        private DStartOrStopTask StartOrStopTaskTask;
        private DDeleteTask DeleteTask;

        private DOpenTask OpenTask;

        public UCDownItem()
        {
            downModel = new DownModel();
            InitializeComponent();

            this.Loaded += UCDownItem_Loaded;
        }

        /// <summary>
        /// Loaded can fire again when the control re-enters the visual tree, which resets the bar
        /// to 0 and re-reads Name at that moment.
        /// </summary>
        private void UCDownItem_Loaded(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() => {
                LFileName.Content = downModel.Name;
                ProDown.Value = 0;
            }));
        }

        public event DStartOrStopTask StartOrStopTaskTaskEvent
        {
            add { StartOrStopTaskTask += value; }
            remove { StartOrStopTaskTask -= value; }
        }

        /// <summary>
        /// The visible grid decides the direction: if the play grid shows, it swaps to the stop
        /// grid and reports true; otherwise it swaps back and reports false.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() => {
                if (gridPlay.Visibility == Visibility.Visible)
                {
                    gridStop.Visibility = Visibility.Visible;
                    gridPlay.Visibility = Visibility.Hidden;
                    if (StartOrStopTaskTask != null)
                        StartOrStopTaskTask(this, true);
                }
                else
                {
                    gridStop.Visibility = Visibility.Hidden;
                    gridPlay.Visibility = Visibility.Visible;
                    if (StartOrStopTaskTask != null)
                        StartOrStopTaskTask(this, false);
                }
            }));
        }
        public event DDeleteTask DeleteTaskEvent
        {
            add { DeleteTask += value; }
            remove { DeleteTask -= value; }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (DeleteTask != null)
                DeleteTask(this);
        }

        /// <summary>
        /// The float goes straight into the progress bar value, so its scale has to match the bar's
        /// range.
        /// </summary>
        public void SetPercent(float percent)
        {
            this.Dispatcher.Invoke(new Action(() => { ProDown.Value = percent; }));
        }

        public event DOpenTask OpenTaskEvent
        {
            add { OpenTask += value; }
            remove { OpenTask -= value; }
        }

        private void BtnOpen_Click(object sender, RoutedEventArgs e)
        {
            if (OpenTask != null)
                OpenTask(this);
        }
    }
}
