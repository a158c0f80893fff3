/*
 * Holds the data for one download entry: URL, name, progress percent, thumbnail path, ID,
 * extension, a GUID string and a downloader instance. The setters only store their values, and
 * PropertyChanged is raised only when a caller invokes OnPropertyChanged.
 */
using System.ComponentModel;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    public class DownModel
    {
        private string downUrl;
        public string DownUrl
        {
            get { return downUrl; }
            set { downUrl = value; }
        }
        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private double percent;
        public double Percent
        {
            get { return percent; }
            set { percent = value; }
        }
        private string thumbPath;
        public string ThumbPath
        {
            get { return thumbPath; }
            set { thumbPath = value; }
        }

        private string id;

        public string ID
        {
            get { return id; }
            set { id = value; }
        }

        private string extension;

        public string Extension
        {
            get { return extension; }
            set { extension = value; }
        }

        private string strguid;

        public string strGUID
        {
            get { return strguid; }
            set { strguid = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given arguments if anyone has subscribed; none of the
        /// setters in this class call it.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        /// <summary>
        /// A public field rather than a property, so assigning it never goes through any
        /// notification.
        /// </summary>
        public LorreLix.MutThreadDownLoadFile.FileDownloader Downloader;
    }
}
