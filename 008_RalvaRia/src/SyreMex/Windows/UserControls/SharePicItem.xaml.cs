/*
 * Shows one shared picture with a name label and lets the user either open it full screen or ask
 * its owner to remove it. Clicking the image loads the file at PicPath into the single full-screen
 * window held by CommonTools.ManageWindows and shows it. The trash area and the delete button both
 * raise RemoveCurruntItem with this item, so the subscriber carries out the removal.
 */
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;
using CommonTools = RalvaRia.SyreMex.Tool.CommonTools;
using System.Windows;

namespace RalvaRia.SyreMex.Windows.UserControls
{
	/// <summary>
	/// SharePicItem.xaml 的交互逻辑
	/// </summary>
	public partial class SharePicItem : UserControl
	{
        public delegate void RemoveCurruntItemDelegate(SharePicItem sender);
        public event RemoveCurruntItemDelegate RemoveCurruntItem;
        /// <summary>
        /// PicPath is the file that the image click checks and opens, while GuidFileName is only
        /// stored and returned here.
        /// </summary>
        private string m_picpath     = null;
        private string m_guidfilename = null;
        public string PicPath
        {
            get { return m_picpath; }
            set { m_picpath = value; }
        }
        public string GuidFileName
        {
            get { return m_guidfilename; }
            set { m_guidfilename = value; }
        }
        public BitmapSource Pic
        { 
            // The cast requires the image source to be a BitmapSource, so reading it throws when
            // any other ImageSource type is set.
            get { return (BitmapSource)image.Source; } 
            set { image.Source = value; } 
        }
        public string StuNameText
        { 
            get { return m_stunamelab.Content.ToString(); }
            set { m_stunamelab.Content = value; }
        }
		public SharePicItem()
		{
			this.InitializeComponent();
		}
        private void OnMouseLeftButtonDown_Image(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Marking the event handled stops it from bubbling to ancestor elements. Nothing opens
            // when the path is null or the file is missing, since File.Exists returns false in
            // both cases.
            e.Handled = true;
            if (File.Exists(m_picpath))
            {
                // The shared window is reset first. Then the picture, the title taken from the
                // label, the delete-mode panel and the path are assigned, and the window is shown
                // and raised from minimized to maximized.
                CommonTools.ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.ResetData(false);
                CommonTools.ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.BackImg = CommonTools.ManageWindows.m_staticmanagewindows.LocalPath2BitmapSource(m_picpath);
                CommonTools.ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Title = m_stunamelab.Content.ToString();
                CommonTools.ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Panel_Type = FullScreenPicWindow.Panel_Type.TYPE_DELETE;
                CommonTools.ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_picname = m_picpath;
                CommonTools.ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Show();
                if (CommonTools.ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.WindowState == System.Windows.WindowState.Minimized)
                    CommonTools.ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.WindowState = System.Windows.WindowState.Maximized;
            }
        }

        /// <summary>
        /// Expects the clicked image to sit in a Grid whose parent is a Window, and closes that
        /// window.
        /// </summary>
        private void OnMouseLeftButtonDown_Img(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ((Window)((Grid)((Image)sender).Parent).Parent).Close();
        }

        private void OnMouseLeftButtonDown_TrashGrid(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            RemoveCurruntItem(this);//通知删除
        }
        private void OnClick_Deletebtn(object sender, System.Windows.RoutedEventArgs e)
        {
            RemoveCurruntItem(this);//通知删除
        }
	}
}
