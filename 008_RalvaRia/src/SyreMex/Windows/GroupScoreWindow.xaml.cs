/*
 * Hosts a list of group score rows in a stack panel and lets the user add or remove rows, starting
 * from six. Every row's change event, and every add or delete, sets Change_Flag. On each
 * false-to-true change of that flag, Change_Flag increments the shared m_groupScoreNum counter.
 * Closing is cancelled, so the window is only hidden: the close button hides it and clears the
 * flag, and HideWindow also resets to six rows. Window height is 640 when there are more than six
 * rows, otherwise 350.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Windows.UserControls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// GroupScoreWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GroupScoreWindow : Window
    {
        

        

       

       
       
        /// <summary>
        /// Backing field for Change_Flag; set it only through the property so the shared counter
        /// stays in step.
        /// </summary>
        private bool change_flag=false;
        
        public LabelCount count1 = new LabelCount();
        public LabelCount count2 = new LabelCount();
        public LabelCount count3 = new LabelCount();
        public LabelCount count4 = new LabelCount();

        public GroupCount g_count = new GroupCount();
        public GroupScoreWindow()
        {
            InitializeComponent();
            
        }

        /// <summary>
        /// Every load builds the default six rows.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            InitialUserControl(6);
        }

        /// <summary>
        /// Clears the panel and adds _count fresh rows numbered from 1; it changes neither height
        /// nor Change_Flag.
        /// </summary>
        public void InitialUserControl(int _count)
        {
            numberedItemsStackPanel.Children.Clear();
            for (int i = 0; i < _count; i++)
            {
                GroupScoreUserControl uc = new GroupScoreUserControl();
                // Any edit inside a row marks the whole window as changed.
                uc.ChangeEventObject += GroupScore_ChangeEventObject;

                // The number comes from the current child count, so after Clear six rows are
                // numbered "1" through "6".
                uc.groupCount.Count = (numberedItemsStackPanel.Children.Count + 1).ToString();
                numberedItemsStackPanel.Children.Add(uc);
            }
        }

       

        private void GroupScore_ChangeEventObject(object sender, RoutedEventArgs e)
        {
            this.Change_Flag = true;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user drag the window by pressing on its surface.
            if (e.LeftButton == MouseButtonState.Pressed) { this.DragMove();  }
        }

        private void Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Invoke runs the delegate synchronously on the window's dispatcher thread, so
                // this can be called off the UI thread.
                this.Dispatcher.Invoke(new Action(delegate
                {
                    Hide();
                    this.Change_Flag = false;
                }));
            }
            catch (Exception ex)
            {

            }
        }

        public void HideWindow()
        {
            try
            {
                // Same as the close button, but also rebuilds the default rows for the next time
                // the window is shown.
                this.Dispatcher.Invoke(new Action(delegate
                {
                    Hide();
                    this.Change_Flag = false;
                    // The handler ignores its arguments, so nulls are passed.
                    Re_Btn_Click(null, null);
                }));
            }
            catch (Exception ex)
            {

            }
        }

        private void Min_Btn_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }
        private void M_minimizebtn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                Button button = sender as Button;
                // A Tag of "Min" highlights Path3 and "Resize" highlights Path4; anything else
                // highlights Path in a reddish tint. Errors, such as a sender that is not a
                // Button, are ignored.
                if (button.Tag.Equals("Min"))
                {
                    Path3.Fill = new SolidColorBrush(Color.FromArgb(255, 182, 182, 182));
                }
                else if (button.Tag.Equals("Resize"))
                {
                    Path4.Fill = new SolidColorBrush(Color.FromArgb(255, 182, 182, 182));
                }
                else
                {
                    Path.Fill = new SolidColorBrush(Color.FromArgb(255, 249, 180, 175));
                }
            }
            catch
            {

            }
        }

        private void M_minimizebtn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                Button button = sender as Button;
                // Restores the same Tag-selected path to the neutral grey.
                if (button.Tag.Equals("Min"))
                {
                    Path3.Fill = new SolidColorBrush(Color.FromArgb(255, 228, 228, 228));
                }
                else if (button.Tag.Equals("Resize"))
                {
                    Path4.Fill = new SolidColorBrush(Color.FromArgb(255, 228, 228, 228));
                }
                else
                {
                    Path.Fill = new SolidColorBrush(Color.FromArgb(255, 228, 228, 228));
                }
                
            }
            catch
            {

            }
        }

       

        public bool Change_Flag
        {
            get
            {
                return change_flag;
            }

            set
            {
                // The counter rises only on a false-to-true change. From false, setting true adds
                // 1, a second true adds nothing, and after hiding resets it to false the next true
                // adds 1 again.
                if (!change_flag)
                {
                    if (value)
                    {
                        SysInfoData.m_staticsysinfodata.m_groupScoreNum++;
                    }

                }
                change_flag = value;

            }
        }

        private void Add_Button_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void Del_Button_Click(object sender, RoutedEventArgs e)
        {
           
        }

        private void Re_Btn_Click(object sender, RoutedEventArgs e)
        {
            InitialUserControl(6);

            try
            {
                // Right after InitialUserControl(6) the count is exactly 6, so this always picks
                // 350 here.
                if (numberedItemsStackPanel.Children.Count > 6)
                {
                    this.Height = 640;
                }
                else
                {
                    this.Height = 350;
                }
            }
            catch
            {

            }

        }

        private void Scrolls_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scrollViewer = sender as ScrollViewer;
            // Each wheel notch moves two lines instead of the default scroll, and marking the
            // event handled stops the default scroll.
            if (e.Delta > 0)
            {
                scrollViewer.LineUp();
                scrollViewer.LineUp();
            }
            else
            {
                scrollViewer.LineDown();
                scrollViewer.LineDown();
            }
            e.Handled = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        private void Add_DelGroupButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                //删除组
                if (Convert.ToInt32((sender as Button).Tag) == 0)
                {
                    // At least one row always remains; deleting at one row does nothing.
                    if (numberedItemsStackPanel.Children.Count > 1)
                    {
                        // Rows are removed from the end, so the remaining numbers stay
                        // consecutive.
                        numberedItemsStackPanel.Children.RemoveAt(numberedItemsStackPanel.Children.Count - 1);
                        scrolls.ScrollToBottom();
                    }
                    
                }
                //创建一个组
                else
                {
                    try
                    {
                        // Without the student list no row can be added.
                        if (SysInfoData.m_staticsysinfodata == null || SysInfoData.m_staticsysinfodata.m_allstulist == null)
                        {
                            return;
                        }

                        // Adding stops only when the count reaches both the student count and six,
                        // so the cap is the larger of the two. With 3 students, adding stops at 6
                        // rows; with 10 students, it stops at 10.
                        if (numberedItemsStackPanel.Children.Count >= SysInfoData.m_staticsysinfodata.m_allstulist.Count && numberedItemsStackPanel.Children.Count >= 6)
                        {
                            return;
                        }
                    }
                    catch
                    {

                    }

                    GroupScoreUserControl uc = new GroupScoreUserControl();
                    uc.ChangeEventObject += GroupScore_ChangeEventObject;

                    uc.groupCount.Count = (numberedItemsStackPanel.Children.Count + 1).ToString();
                    numberedItemsStackPanel.Children.Add(uc);
                    scrolls.ScrollToBottom();
                }

                // This runs after any delete, even one that removed nothing, and after any add
                // that did not return early.
                this.Change_Flag = true;



                // Seven or more rows get the taller layout.
                if (numberedItemsStackPanel.Children.Count > 6)
                {
                    this.Height = 640;
                }
                else
                {
                    this.Height = 350;
                }
            }
            catch (Exception ex)
            {
                
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling keeps the window instance alive so it can be shown again; the buttons
            // hide it instead.
            e.Cancel = true;
        }
    }

    /// <summary>
    /// An int counter that raises PropertyChanged for "Count" on every set, even when the value is
    /// unchanged, so bindings refresh.
    /// </summary>
    public class LabelCount : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;



        private int count;

        public int Count
        {
            get
            {
                return count;
            }

            set
            {
                count = value;

                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Count"));
                }
            }
        }
    }
}
