using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace NewScreenTool
{
    /// <summary>
    /// One picture for a slot of the screen window: the slot ("0" to "5"), the picture decoded from
    /// its bytes (frozen, so any thread may hand it to the window), the name shown under it, the
    /// user it belongs to and the level mark.
    /// </summary>
    public class ScreenData
    {
        public string Local;
        public ImageSource m_bitmapimage;
        public string ShowName;
        public string User;
        public int Level;

        public ScreenData(string local, byte[] img, string showName, string user, int level)
        {
            Local = local;
            ShowName = showName;
            User = user;
            Level = level;
            if (img != null && img.Length > 0)
            {
                var bmp = new BitmapImage();
                bmp.BeginInit();
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                bmp.StreamSource = new MemoryStream(img);
                bmp.EndInit();
                bmp.Freeze();
                m_bitmapimage = bmp;
            }
        }
    }
}
