/*
 * Shows up to six screen images in one window. Each slot pairs an image, a name label whose Tag
 * holds the user and a Level_State, and is addressed by an index from 0 to 5. AddScreenData and
 * ClearWithScreen fill slots by queuing work on the window's Dispatcher. The close handlers reset
 * slots and raise events carrying the user from the label Tag, and they also clear the matching
 * m_six_N_mark flag on ManageScreen.m_mangeScreen. OverSizeScreen, OnClick_OnePerson and
 * BelowSizeScreen switch between the six-image grid and a single enlarged image, and all of them
 * go through SetBtnSelect, which moves Image elements between panels.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using System.Drawing;

namespace NewScreenTool
{
    /// <summary>
    /// ScreenWindow_Six.xaml 的交互逻辑
    /// </summary>
    public partial class ScreenWindow_Six : Window
    {
        public bool m_can_show;

        /// <summary>
        /// Raised with the user string taken from a slot's name label Tag. The close button raises
        /// it once per occupied slot, and the single-slot close raises it once, possibly with an
        /// empty string.
        /// </summary>
        public delegate void SixScreenCloseEvent(string user);
        public event SixScreenCloseEvent SixScreenCloseEventHandler;

        /// <summary>
        /// Raised once by the close button handler, after all per-slot close events and before the
        /// window hides.
        /// </summary>
        public delegate void SixScreenAllCloseEvent();
        public event SixScreenAllCloseEvent SixScreenAllCloseEventHandler;

        /// <summary>
        /// Raised by the push screen button with no arguments, so subscribers decide what to push.
        /// </summary>
        public delegate void SixPushScreenEvent();
        public event SixPushScreenEvent SixPushScreenEventHandler;

        /// <summary>
        /// One Level_State per slot, in slot order one to six (indexes 0 to 5). Each is the
        /// DataContext of the matching name label, and AddScreenData writes its m_Level_State.
        /// </summary>
        public Level_State m_one_level = new Level_State();
        public Level_State m_two_level = new Level_State();
        public Level_State m_three_level = new Level_State();
        public Level_State m_four_level = new Level_State();
        public Level_State m_five_level = new Level_State();
        public Level_State m_six_level = new Level_State();

        /// <summary>
        /// Background of the highlighted slot button in the single view. It is opaque (alpha 255).
        /// </summary>
        System.Windows.Media.SolidColorBrush m_BtnSelectColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 34, 53));
        /// <summary>
        /// The same colour as m_BtnSelectColor but with alpha 0, so buttons that are not selected
        /// have a fully transparent background.
        /// </summary>
        System.Windows.Media.SolidColorBrush m_BtnUnSelectColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 0, 34, 53));

        /// <summary>
        /// Index of the slot whose image currently sits in Grid_SingleImage, or -1 when every image
        /// is in its own grid cell. SetBtnSelect relies on it to know which image to move back.
        /// </summary>
        int m_SelectIndex = -1;
        public ScreenWindow_Six()
        {
            InitializeComponent();

            try
            {
                // Any exception here is swallowed, so if one assignment fails, the labels after it
                // keep no DataContext.
                SetConfig();
                // Gives each name label its slot's Level_State, so bindings on that label resolve
                // against that slot's level.
                m_one_name.DataContext = m_one_level;
                m_two_name.DataContext = m_two_level;
                m_three_name.DataContext = m_three_level;
                m_four_name.DataContext = m_four_level;
                m_five_name.DataContext = m_five_level;
                m_six_name.DataContext = m_six_level;
            }
            catch (Exception) { }
        }

        private void SetConfig()
        {

        }

        /// <summary>
        /// Fills one slot from data.Local, which must be "0" to "5". Any other value matches no
        /// case and is ignored.
        /// </summary>
        public void AddScreenData(ScreenData data)
        {
            try
            {
                // Updates are dropped while the window is not visible. Because of this, the
                // placeholder reset in CloseOneScreenEvent also has no effect on a hidden window.
                if (this.IsVisible)
                {
                    switch (data.Local)
                    {
                        case "0":
                            // BeginInvoke queues the change on the UI thread and returns at once,
                            // so the slot changes after this method returns, using the data object
                            // captured by the closure.
                            this.Dispatcher.BeginInvoke(new Action(delegate
                            {
                                m_one_image.Source = data.m_bitmapimage;
                                m_one_name.Content = data.ShowName;
                                // The single-view button for this slot shows the same name as the
                                // grid label, so both views stay in step.
                                this.Btn_Single_OneName.Content = data.ShowName;
                                // The Tag stores the user, and the close handlers read it back
                                // from here to raise SixScreenCloseEventHandler.
                                m_one_name.Tag = data.User;
                                m_one_level.m_Level_State = data.Level;
                            }));
                            break;
                        case "1":
                            this.Dispatcher.BeginInvoke(new Action(delegate
                            {
                                m_two_image.Source = data.m_bitmapimage;
                                m_two_name.Content = data.ShowName;
                                this.Btn_Single_TwoName.Content = data.ShowName;
                                m_two_name.Tag = data.User;
                                m_two_level.m_Level_State = data.Level;
                            }));
                            break;
                        case "2":
                            this.Dispatcher.BeginInvoke(new Action(delegate
                            {
                                m_three_image.Source = data.m_bitmapimage;
                                m_three_name.Content = data.ShowName;
                                this.Btn_Single_ThreeName.Content = data.ShowName;
                                m_three_name.Tag = data.User;
                                m_three_level.m_Level_State = data.Level;
                            }));
                            break;
                        case "3":
                            this.Dispatcher.BeginInvoke(new Action(delegate
                            {
                                m_four_image.Source = data.m_bitmapimage;
                                m_four_name.Content = data.ShowName;
                                this.Btn_Single_FourName.Content = data.ShowName;
                                m_four_name.Tag = data.User;
                                m_four_level.m_Level_State = data.Level;
                            }));
                            break;
                        case "4":
                            this.Dispatcher.BeginInvoke(new Action(delegate
                            {
                                m_five_image.Source = data.m_bitmapimage;
                                m_five_name.Content = data.ShowName;
                                this.Btn_Single_FiveName.Content = data.ShowName;
                                m_five_name.Tag = data.User;
                                m_five_level.m_Level_State = data.Level;
                            }));
                            break;
                        case "5":
                            this.Dispatcher.BeginInvoke(new Action(delegate
                            {
                                m_six_image.Source = data.m_bitmapimage;
                                m_six_name.Content = data.ShowName;
                                this.Btn_Single_SixName.Content = data.ShowName;
                                m_six_name.Tag = data.User;
                                m_six_level.m_Level_State = data.Level;
                            }));
                            break;
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Puts the same data into all six slots, forces every level back to 0 whatever data.Level
        /// holds, and returns to the six-image grid. Unlike AddScreenData, it runs whether or not
        /// the window is visible.
        /// </summary>
        public void ClearWithScreen(ScreenData data)
        {
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                try
                {
                    m_one_image.Source = data.m_bitmapimage;
                    m_one_name.Content = data.ShowName;
                    m_one_name.Tag = data.User;
                    this.Btn_Single_OneName.Content = data.ShowName;
                    this.m_one_level.m_Level_State = 0;

                    m_two_image.Source = data.m_bitmapimage;
                    m_two_name.Content = data.ShowName;
                    m_two_name.Tag = data.User;
                    this.Btn_Single_TwoName.Content = data.ShowName;
                    this.m_two_level.m_Level_State = 0;

                    m_three_image.Source = data.m_bitmapimage;
                    m_three_name.Content = data.ShowName;
                    m_three_name.Tag = data.User;
                    this.Btn_Single_ThreeName.Content = data.ShowName;
                    this.m_three_level.m_Level_State = 0;

                    m_four_image.Source = data.m_bitmapimage;
                    m_four_name.Content = data.ShowName;
                    m_four_name.Tag = data.User;
                    this.Btn_Single_FourName.Content = data.ShowName;
                    this.m_four_level.m_Level_State = 0;

                    m_five_image.Source = data.m_bitmapimage;
                    m_five_name.Content = data.ShowName;
                    m_five_name.Tag = data.User;
                    this.Btn_Single_FiveName.Content = data.ShowName;
                    this.m_five_level.m_Level_State = 0;

                    m_six_image.Source = data.m_bitmapimage;
                    m_six_name.Content = data.ShowName;
                    m_six_name.Tag = data.User;
                    this.Btn_Single_SixName.Content = data.ShowName;
                    this.m_six_level.m_Level_State = 0;

                    this.Grid_Total.Visibility = Visibility.Visible;
                    this.Grid_Single.Visibility = Visibility.Hidden;

                    // Passing -1 moves any enlarged image back into its own grid cell and removes
                    // every button highlight, so the grid shows all six images again.
                    this.SetBtnSelect(-1);
                }
                catch (Exception) { }
            }));
        }

        /// <summary>
        /// Escape minimizes the window. It does not close it, so no close events are raised.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                try { this.WindowState = WindowState.Minimized; }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// 最小化窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickSmallBtn(object sender, RoutedEventArgs e)
        {
            try { this.WindowState = WindowState.Minimized; }
            catch (Exception) { }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // While m_isBRobScreen is set, closing does nothing at all, so no events are
                // raised and the window is not hidden.
                if (ManageScreen.m_mangeScreen.m_isBRobScreen) return;

                // A slot whose label still reads "等待推屏" is treated as empty and skipped. For each
                // other slot, the user in its Tag is reported and its m_six_N_mark flag is
                // cleared. If a label's Content or Tag is null, the exception ends this handler in
                // the catch, so the remaining slots, the all-close event and Hide are skipped.
                if (m_one_name.Content.ToString() != "等待推屏")
                {
                    SixScreenCloseEventHandler?.Invoke(m_one_name.Tag.ToString());
                    ManageScreen.m_mangeScreen.m_six_1_mark = false;
                }
                if (m_two_name.Content.ToString() != "等待推屏")
                {
                    SixScreenCloseEventHandler?.Invoke(m_two_name.Tag.ToString());
                    ManageScreen.m_mangeScreen.m_six_2_mark = false;
                }
                if (m_three_name.Content.ToString() != "等待推屏")
                {
                    SixScreenCloseEventHandler?.Invoke(m_three_name.Tag.ToString());
                    ManageScreen.m_mangeScreen.m_six_3_mark = false;
                }
                if (m_four_name.Content.ToString() != "等待推屏")
                {
                    SixScreenCloseEventHandler?.Invoke(m_four_name.Tag.ToString());
                    ManageScreen.m_mangeScreen.m_six_4_mark = false;
                }
                if (m_five_name.Content.ToString() != "等待推屏")
                {
                    SixScreenCloseEventHandler?.Invoke(m_five_name.Tag.ToString());
                    ManageScreen.m_mangeScreen.m_six_5_mark = false;
                }
                if (m_six_name.Content.ToString() != "等待推屏")
                {
                    SixScreenCloseEventHandler?.Invoke(m_six_name.Tag.ToString());
                    ManageScreen.m_mangeScreen.m_six_6_mark = false;
                }

                SixScreenAllCloseEventHandler?.Invoke();
                // Hide keeps the window object alive so it can be shown again. Slot contents are
                // not reset here.
                this.Hide();
                GC.Collect();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 关闭一个窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseOneScreenEvent(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Same guard as the close button: while m_isBRobScreen is set, no slot can be
                // closed.
                if (ManageScreen.m_mangeScreen.m_isBRobScreen) return;
                // The clicked Image carries a Tag from "onename" to "sixname" that names its slot.
                // Any other tag matches no case, and the event is still raised with an empty user.
                var tag = ((System.Windows.Controls.Image)sender).Tag.ToString();
                string user = "";
                switch (tag)
                {
                    case "onename":
                        // The user is read from the Tag before the reset is queued, and the reset
                        // writes "" into that Tag. An empty Tag leaves user as "".
                        if (this.m_one_name.Tag.ToString() != "") user = this.m_one_name.Tag.ToString();
                        // Resets the slot through AddScreenData with slot code "0", the shared
                        // m_backbmpbyte, the text "等待推屏", an empty string and 0. This restores the
                        // placeholder that the close button later checks for.
                        AddScreenData(new ScreenData("0", ManageScreen.m_mangeScreen.m_backbmpbyte, "等待推屏", "", 0));
                        ManageScreen.m_mangeScreen.m_six_1_mark = false;
                        break;
                    case "twoname":
                        if (this.m_two_name.Tag.ToString() != "") user = this.m_two_name.Tag.ToString();
                        AddScreenData(new ScreenData("1", ManageScreen.m_mangeScreen.m_backbmpbyte, "等待推屏", "", 0));
                        ManageScreen.m_mangeScreen.m_six_2_mark = false;
                        break;
                    case "threename":
                        if (this.m_three_name.Tag.ToString() != "") user = this.m_three_name.Tag.ToString();
                        AddScreenData(new ScreenData("2", ManageScreen.m_mangeScreen.m_backbmpbyte, "等待推屏", "", 0));
                        ManageScreen.m_mangeScreen.m_six_3_mark = false;
                        break;
                    case "fourname":
                        if (this.m_four_name.Tag.ToString() != "") user = this.m_four_name.Tag.ToString();
                        AddScreenData(new ScreenData("3", ManageScreen.m_mangeScreen.m_backbmpbyte, "等待推屏", "", 0));
                        ManageScreen.m_mangeScreen.m_six_4_mark = false;
                        break;
                    case "fivename":
                        if (this.m_five_name.Tag.ToString() != "") user = this.m_five_name.Tag.ToString();
                        AddScreenData(new ScreenData("4", ManageScreen.m_mangeScreen.m_backbmpbyte, "等待推屏", "", 0));
                        ManageScreen.m_mangeScreen.m_six_5_mark = false;
                        break;
                    case "sixname":
                        if (this.m_six_name.Tag.ToString() != "") user = this.m_six_name.Tag.ToString();
                        AddScreenData(new ScreenData("5", ManageScreen.m_mangeScreen.m_backbmpbyte, "等待推屏", "", 0));
                        ManageScreen.m_mangeScreen.m_six_6_mark = false;
                        break;
                }
                // Raised once for whichever slot was clicked, after that slot's mark flag has been
                // cleared.
                SixScreenCloseEventHandler?.Invoke(user);
            }
            catch (Exception) { }
        }

        private void onMouseClickPushScreen(object sender, RoutedEventArgs e)
        {
            // Unlike the other handlers, this call is not wrapped in try/catch, so an exception
            // from a subscriber reaches WPF.
            SixPushScreenEventHandler?.Invoke();
        }

        /// <summary>
        /// 放大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OverSizeScreen(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The Viewbox Tag must hold a slot index from "0" to "5". The grids are switched
                // before parsing, so a Tag that is not a number leaves the single view showing
                // with nothing moved into it.
                var index = ((System.Windows.Controls.Viewbox)sender).Tag.ToString();
                Grid_Total.Visibility = Visibility.Hidden;
                Grid_Single.Visibility = Visibility.Visible;

                SetBtnSelect(int.Parse(index));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 缩小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BelowSizeScreen(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Returns to the six-image grid. SetBtnSelect(-1) then puts the enlarged image
                // back where it belongs.
                Grid_Total.Visibility = Visibility.Visible;
                Grid_Single.Visibility = Visibility.Hidden;

                SetBtnSelect(-1);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Moves at most one image into Grid_SingleImage and keeps m_SelectIndex in step with it.
        /// It first returns the previous image to its own grid at 632x490, then enlarges the new
        /// one to 1920x1000. For example, going from 2 to 4 sends m_three_image back into
        /// Grid_Three, moves m_five_image into Grid_SingleImage and sets m_SelectIndex to 4. An
        /// index of -1, or any value outside 0 to 5, only restores the previous image and
        /// highlights nothing.
        /// </summary>
        private void SetBtnSelect(int index)
        {
            try
            {
                // Selecting the slot that is already selected does nothing. Without this check,
                // the image would be removed and then added back to the same panel.
                if (this.m_SelectIndex == index) return;

                // All six buttons are cleared first, so at most one is highlighted after the call.
                this.Btn_Single_OneName.Background = m_BtnUnSelectColor;
                this.Btn_Single_TwoName.Background = m_BtnUnSelectColor;
                this.Btn_Single_ThreeName.Background = m_BtnUnSelectColor;
                this.Btn_Single_FourName.Background = m_BtnUnSelectColor;
                this.Btn_Single_FiveName.Background = m_BtnUnSelectColor;
                this.Btn_Single_SixName.Background = m_BtnUnSelectColor;

                // Uses the old index, before it is overwritten, to find which image is still in
                // the single panel.
                switch (this.m_SelectIndex)
                {
                    case 0:
                        // The image is removed before it is added elsewhere, because a WPF element
                        // can have only one parent panel, and adding it while it is still a child
                        // of another panel throws.
                        this.Grid_SingleImage.Children.Remove(this.m_one_image);
                        this.Grid_One.Children.Add(this.m_one_image);
                        this.m_one_image.Width = 632;
                        this.m_one_image.Height = 490;
                        break;
                    case 1:
                        this.Grid_SingleImage.Children.Remove(this.m_two_image);
                        this.Grid_Two.Children.Add(this.m_two_image);
                        this.m_two_image.Width = 632;
                        this.m_two_image.Height = 490;
                        break;
                    case 2:
                        this.Grid_SingleImage.Children.Remove(this.m_three_image);
                        this.Grid_Three.Children.Add(this.m_three_image);
                        this.m_three_image.Width = 632;
                        this.m_three_image.Height = 490;
                        break;
                    case 3:
                        this.Grid_SingleImage.Children.Remove(this.m_four_image);
                        this.Grid_Four.Children.Add(this.m_four_image);
                        this.m_four_image.Width = 632;
                        this.m_four_image.Height = 490;
                        break;
                    case 4:
                        this.Grid_SingleImage.Children.Remove(this.m_five_image);
                        this.Grid_Five.Children.Add(this.m_five_image);
                        this.m_five_image.Width = 632;
                        this.m_five_image.Height = 490;
                        break;
                    case 5:
                        this.Grid_SingleImage.Children.Remove(this.m_six_image);
                        this.Grid_Six.Children.Add(this.m_six_image);
                        this.m_six_image.Width = 632;
                        this.m_six_image.Height = 490;
                        break;
                }
                // Stored before the new image moves. If the move fails inside the catch, the index
                // can name a slot whose image never reached Grid_SingleImage.
                this.m_SelectIndex = index;
                switch (index)
                {
                    case 0:
                        this.Btn_Single_OneName.Background = this.m_BtnSelectColor;

                        this.m_one_image.Width = 1920;
                        this.m_one_image.Height = 1000;
                        // The image leaves its grid cell before joining Grid_SingleImage, for the
                        // same single-parent rule.
                        this.Grid_One.Children.Remove(this.m_one_image);
                        this.Grid_SingleImage.Children.Add(this.m_one_image);
                        break;
                    case 1:
                        this.Btn_Single_TwoName.Background = this.m_BtnSelectColor;
                        this.m_two_image.Width = 1920;
                        this.m_two_image.Height = 1000;
                        this.Grid_Two.Children.Remove(this.m_two_image);
                        this.Grid_SingleImage.Children.Add(this.m_two_image);
                        break;
                    case 2:
                        this.Btn_Single_ThreeName.Background = this.m_BtnSelectColor;
                        this.m_three_image.Width = 1920;
                        this.m_three_image.Height = 1000;
                        this.Grid_Three.Children.Remove(this.m_three_image);
                        this.Grid_SingleImage.Children.Add(this.m_three_image);
                        break;
                    case 3:
                        this.Btn_Single_FourName.Background = this.m_BtnSelectColor;
                        this.m_four_image.Width = 1920;
                        this.m_four_image.Height = 1000;
                        this.Grid_Four.Children.Remove(this.m_four_image);
                        this.Grid_SingleImage.Children.Add(this.m_four_image);
                        break;
                    case 4:
                        this.Btn_Single_FiveName.Background = this.m_BtnSelectColor;
                        this.m_five_image.Width = 1920;
                        this.m_five_image.Height = 1000;
                        this.Grid_Five.Children.Remove(this.m_five_image);
                        this.Grid_SingleImage.Children.Add(this.m_five_image);
                        break;
                    case 5:
                        this.Btn_Single_SixName.Background = this.m_BtnSelectColor;
                        this.m_six_image.Width = 1920;
                        this.m_six_image.Height = 1000;
                        this.Grid_Six.Children.Remove(this.m_six_image);
                        this.Grid_SingleImage.Children.Add(this.m_six_image);
                        break;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The single-view name buttons carry their slot index in Tag. Clicking one swaps which
        /// image is enlarged without leaving the single view. A Tag that is not a number is
        /// swallowed by the catch and leaves the selection unchanged.
        /// </summary>
        private void OnClick_OnePerson(object sender, RoutedEventArgs e)
        {
            try
            {
                var index = int.Parse(((System.Windows.Controls.Button)sender).Tag.ToString());
                SetBtnSelect(index);
            }
            catch (Exception) { }
        }
    }
}
