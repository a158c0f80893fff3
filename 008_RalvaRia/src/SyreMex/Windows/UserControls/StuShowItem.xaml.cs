/*
 * Shows one student as a name label with an avatar and selection marks, and reports presses to the
 * owner through StudentClickEventHandler. Setting OnLine recolors the label on the dispatcher and,
 * when the student goes offline, clears IsChecked. IsChecked then draws the selection in the style
 * chosen by m_BtnType. AvatarFileLocalPath loads the picture on the dispatcher through
 * GetBitmapImageFromPath, and a press raises the event only while the item is online.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// StuShowItem.xaml 的交互逻辑
    /// </summary>
    public partial class StuShowItem : UserControl
    {
        /// <summary>
        /// Raised only from Grid_MouseDown. The handler gets the current IsChecked value, not a
        /// toggled one, with needsendmsg true and isforce false, and decides what to change.
        /// </summary>
        public event StudentClickEvent StudentClickEventHandler;

        public delegate void StudentClickEvent(string stuname, string stuid, string user, bool ischecked, StuShowItem sender,
            bool needsendmsg, bool isforce);

        /// <summary>
        /// Only 0 and 1 change visuals in IsChecked; any other value stores the flag with no
        /// visible change. It is read when IsChecked is set, so assign it before setting the check
        /// state.
        /// </summary>
        public int m_BtnType = 0;  // 0：点名  1：举手发言 2、抢答

        private bool m_online = false;
        public bool OnLine
        {
            set
            {
                m_online = value;
                // Queued at Background priority, so the colors change after the setter returns.
                // The callback reads m_online when it runs, so two quick sets both paint the last
                // value.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => { 
                    try
                    {
                        if (this.m_online)
                        {
                            this.m_stunamelab.Background = new SolidColorBrush(Color.FromArgb(255, 49, 168, 250)); //设置背景颜色为浅蓝
                            this.m_stunamelab.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255)); // 设置前景色 为 白色
                        }
                        else
                        {
                            this.m_stunamelab.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230)); //设置背景颜色为灰色

                            this.m_stunamelab.Foreground = new SolidColorBrush(Color.FromArgb(255, 122, 122, 122));// 设置前景色 为 深灰色

                            // Going offline also drops the selection. This runs on the UI thread,
                            // so the Dispatcher.Invoke inside IsChecked runs at once.
                            this.IsChecked = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        DSUtil.InfoLog.write("StuShowItem 函数 OnLine 设置出错" + ex.Message,true);
                    }
                }));
            }
            get
            {
                return m_online;
            }
        }
        
        private string m_avatarfile = "";
        public string AvatarFileLocalPath
        {
            set
            {
                this.m_avatarfile = value;
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    try
                    {
                        // Loads only an existing file that has no sibling with .temp or .file
                        // appended. Otherwise the previous image stays, though the path is still
                        // stored.
                        if (!string.IsNullOrEmpty(this.m_avatarfile) && File.Exists(m_avatarfile)
                                        && !File.Exists(this.m_avatarfile + ".temp") && !File.Exists(this.m_avatarfile + ".file"))
                        {
                            BitmapSource tempimg = GetBitmapImageFromPath(this.m_avatarfile);
                            if (tempimg != null)
                                online_avatarfileid.Source = tempimg;
                        }
                    }
                    catch (Exception ex)
                    {
                        DSUtil.InfoLog.write("AvatarFileLocalPath 函数设置异常：" + ex.Message + " | " + ex.StackTrace, true);
                    }
                }));
            }
            get
            {
                return m_avatarfile;
            }
        }

        private BitmapImage GetBitmapImageFromPath(string path)
        {
            BitmapImage bitmapImage = new BitmapImage();
            try
            {
                bitmapImage.BeginInit();
                // OnLoad reads the whole file during EndInit, so the file is not kept open. Freeze
                // makes the image immutable, so it can be used from any thread.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                // new Uri needs an absolute path; a relative one throws, which is logged and
                // returns null, leaving the old image in place.
                bitmapImage.UriSource = new Uri(path);
                bitmapImage.EndInit();
                bitmapImage.Freeze();
                return bitmapImage;
            }
            catch (Exception ex)
            {
                bitmapImage = null;
                DSUtil.InfoLog.write("GetBitmapImageFromPath 函数异常：" + ex.Message + " | " + ex.StackTrace, true);
            }
            return null;
        }

        public string StuName
        {
            set
            {
                m_stunamelab.Content = value;
            }
            get
            {
                // Content starts unset, so set StuName before reading it.
                return m_stunamelab.Content.ToString();
            }
        }

        private string m_stuid;
        public string StuID
        {
            set
            {
                m_stuid = value;
            }
            get
            {
                return m_stuid;
            }
        }

        private bool _checked = false;
        public bool IsChecked
        {
            set
            {
                _checked = value;
                // Invoke blocks the caller until the visuals are updated. _checked is stored
                // first, so the getter reflects the new value even before that.
                this.Dispatcher.Invoke(new Action(() => { 
                try
                {
                    if (m_BtnType == 0)
                    {
                        if (this._checked)
                        {
                            m_checkbtn.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            m_checkbtn.Visibility = Visibility.Collapsed;
                        }
                    }
                    else if (m_BtnType == 1)
                    {
                        if (this._checked)
                        {
                            rect_border.Stroke = new SolidColorBrush(Color.FromArgb(255, 49, 168, 250));
                            Img_Select.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            rect_border.Stroke = new SolidColorBrush(Color.FromArgb(255, 220, 220, 220));
                            Img_Select.Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                }
                catch (Exception ex)
                {
                    DSUtil.InfoLog.write("StuShowItem 函数 Checked 设置出错" + ex.Message,true);
                }
                
                }));
            }
            get
            {
                return _checked;
            }
        }
        public string User { set; get; }

        public string AvatarFileid
        {
            internal set; get;
        }

        public StuShowItem()
        {
            // Set before InitializeComponent so these properties hold empty strings rather than
            // null.
            this.m_avatarfile = "";
            User = "";
            InitializeComponent();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Offline items ignore presses, so only online students can be selected.
            if (!OnLine)
                return;
            if (StudentClickEventHandler != null)
                StudentClickEventHandler(this.StuName, this.StuID, this.User, this.IsChecked, this, true, false);
        }
    }
}
