/*
 * List item for an uploaded file. When loaded, it labels itself with the current time and the file
 * name taken from strName, and picks a fixed thumbnail according to stateEnum.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// UCUploadItem.xaml 的交互逻辑
    /// </summary>
    public partial class UCUploadItem : UserControl
    {
        public UCUploadItem()
        {
            strName = "";
            InitializeComponent();
            this.Loaded += UCUploadItem_Loaded;
        }
        public string strName;
        /// <summary>
        /// strName and stateEnum are read only here, so the owner must set them before the control
        /// loads; later changes are not shown.
        /// </summary>
        private void UCUploadItem_Loaded(object sender, RoutedEventArgs e)
        {
            string dt = System.DateTime.Now.ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(126680));
            LFileName.Content = dt + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(128380) + System.IO.Path.GetFileName(strName);
            // MOVIE selects one built-in thumbnail, and every other state selects the other.
            if (stateEnum == FileStateEnum.MOVIE)//视频文件
            {
                try
                {
                    Imgthumb.Source = new BitmapImage(new Uri(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(140212)));
                }
                catch (Exception error)
                {
                    // A failed image load is logged with its message and stack trace and leaves
                    // the thumbnail unchanged.
                    DSUtil.InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(140336) + error.Message + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(476) + error.StackTrace, true);
                }
            }
            else//资源文件
            {
                try
                {
                    Imgthumb.Source = new BitmapImage(new Uri(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(140408)));
                }
                catch (Exception error)
                {
                    DSUtil.InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(140336) + error.Message + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(476) + error.StackTrace, true);
                }
            }
        }
        public FileStateEnum stateEnum;
    }
}
