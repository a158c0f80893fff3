using System.Windows;
using System.Windows.Controls;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// The teaching window's "test is loading" panel (m_topdownloadclasstestwiat), shown while a
    /// class test page comes up; its own bottom bar (topdownloadclasstestbottombarindependent) is
    /// hidden when the test window brings its own.
    /// </summary>
    public class TopDownloadClassTestWait : UserControl
    {
        public Grid topdownloadclasstestbottombarindependent = new Grid { Height = 60, VerticalAlignment = VerticalAlignment.Bottom };

        public TopDownloadClassTestWait()
        {
            Grid root = new Grid();
            root.Children.Add(new TextBlock { Text = "正在加载测验…", HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center });
            root.Children.Add(topdownloadclasstestbottombarindependent);
            Content = root;
        }
    }
}
