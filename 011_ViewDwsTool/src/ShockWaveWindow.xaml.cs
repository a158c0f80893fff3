/*
 * Hosts a ShockWaveUserControl inside a Windows Forms host. Main fills the public resource fields
 * before Run, and Window_Loaded reads them once to name the window and start the movie. The
 * remaining handlers drag the window and toggle between a saved size and 1.5 times it.
 * Button_Click deletes an unpacked temporary movie copy and ends the process. AddinButton_Click
 * writes the control's package XML and image data to two fixed template files under TEMP, then
 * closes the window. CompressString2File is the inverse of App.DecompressFile2String: UTF-8 text
 * gzipped to a file.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Input;
using System.Windows.Interop;
using System.Xml;

namespace ViewDwsTool
{
    /// <summary>
    /// ShockWaveWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ShockWaveWindow : Window
    {

        /// <summary>
        /// NOR until Max_Btn_Click enlarges the window, then MAX. Each click flips it.
        /// </summary>
        public DSWindowState state = DSWindowState.NOR;
        /// <summary>
        /// Created in Window_Loaded, so it is null until the window has loaded.
        /// </summary>
        public ShockWaveUserControl control = null;
       
        public SourceType resource_type = SourceType.DWS;
        public String resource_serial = "";
        public String resource_path;
        public String resource_name="视频窗口";
        public String strLinkURL = "";
        public string strResID="";
        private bool bFinsh = false;
        /// <summary>
        /// Hold the size saved when the window is enlarged, and restore uses them. They are written
        /// only on the NOR-to-MAX step.
        /// </summary>
        private double dswidth = 0.0;
        private double dsheight = 0.0;
        public ShockWaveWindow()
        {
            InitializeComponent();
        }



        private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The second press of a double click returns here, so it does not start another
                // drag.
                if (e.ClickCount == 2)
                {
                    return;
                }
                // DragMove throws when the left button is no longer down, and the catch discards
                // that.
                this.DragMove();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Stays IntPtr.Zero until Window_Loaded stores the Win32 handle.
        /// </summary>
        private IntPtr m = IntPtr.Zero;
        public IntPtr Handle {
            get
            {
                return m;
            }
            internal set
            {
                m = value;
            }
        }


        /// <summary>
        /// Screen bounds come in physical pixels. Dividing by DPI/96 turns them into WPF
        /// device-independent units. At 144 DPI the factor is 1.5, so a 1920-pixel-wide screen is
        /// 1280 units.
        /// </summary>
        static public void SetWindowInCenterOwner(Window subWindow, Window parentWindow)
        {
            try
            {
                if (subWindow.WindowState == WindowState.Maximized)
                {
                    Screen targetScreen = Screen.FromHandle(new WindowInteropHelper(parentWindow).Handle);
                    Graphics g = Graphics.FromHwnd(new WindowInteropHelper(parentWindow).Handle);
                    double horizontalNowDpi = g.DpiX / 96.0;//水平DPI
                    double verticalNowDpi = g.DpiY / 96.0;//垂直DPI
                    subWindow.Left = targetScreen.Bounds.Left /horizontalNowDpi;
                    subWindow.Top = targetScreen.Bounds.Top / verticalNowDpi;
                }

                // A maximized parent centres the sub window on the parent's screen instead. For
                // example, a 400-unit-wide window on that 1280-unit screen gets Left = 0 + (1280 -
                // 400) / 2 = 440.
                if (parentWindow.WindowState == WindowState.Maximized)
                {
                    Screen targetScreen = Screen.FromHandle(new WindowInteropHelper(parentWindow).Handle);
                    Graphics g = Graphics.FromHwnd(new WindowInteropHelper(parentWindow).Handle);
                    double horizontalNowDpi = g.DpiX / 96.0;//水平DPI
                    double verticalNowDpi = g.DpiY / 96.0;//垂直DPI
                    subWindow.Left = targetScreen.Bounds.Left / horizontalNowDpi + (targetScreen.Bounds.Width / horizontalNowDpi - subWindow.ActualWidth) / 2.0;
                    subWindow.Top = targetScreen.Bounds.Top / verticalNowDpi + (targetScreen.Bounds.Height / verticalNowDpi - subWindow.ActualHeight) / 2.0;
                }
                else
                {
                    // Otherwise the sub window is centred over the parent. A parent at Left 100
                    // that is 800 wide, with a 400-wide sub window, gives Left = 100 + (800 - 400)
                    // / 2 = 300.
                    subWindow.Left = parentWindow.Left + (parentWindow.ActualWidth - subWindow.ActualWidth) / 2.0;
                    subWindow.Top = parentWindow.Top + (parentWindow.ActualHeight - subWindow.ActualHeight) / 2.0;
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // PresentationSource.FromVisual gives a source only once the window is connected
                // to its Win32 window, so the handle is read here rather than in the constructor.
                Handle = ((HwndSource)PresentationSource.FromVisual(this)).Handle;

                swftxtname.Text = resource_name;
                Title = resource_name;

                control = new ShockWaveUserControl();

                control.OwnerWindow  = this;
                control.OwnerBorder = this.border1;
                // Passes the type, path and serial that Main set before Run.
                control.SetMovie(resource_type,resource_path,resource_serial);

                //将myControl置为Winform控件宿主的子控件。

                hostform.Child = control;
                this.UpdateLayout();
            }
            catch (Exception ex)
            {
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            //尝试删除临时文件
            // Only an unpacked copy is temporary: a movie that was not wrapped plays from the
            // user's own file (realpath == resource_path), and that file and its folder stay.
            if (ShockWaveUserControl.realpath != resource_path)
            {
                try
                {
                    if (System.IO.File.Exists(ShockWaveUserControl.realpath))
                        System.IO.File.Delete(ShockWaveUserControl.realpath);


                    // Removes the temporary copy's whole folder recursively, together with
                    // anything else in it.
                    String sPath = System.IO.Path.GetDirectoryName(ShockWaveUserControl.realpath);
                    if (System.IO.Directory.Exists(sPath))
                        System.IO.Directory.Delete(sPath, true);
                }
                catch { }
            }

            // Ends the process at once, so the code after app_platform.Run in Main does not run.
            System.Environment.Exit(0);
        }


        private void AddinButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {


                // The package XML must have a root package with a path attribute, a resource/item
                // whose inner text is itself XML, and config/capacity with count and totaltime. A
                // missing node or attribute throws, and the outer catch skips both files, but the
                // window still closes.
                string pack_xml = control.GetXmlData("get_package");
                string sResType = "Movie";
                XmlDocument pack_doc = new XmlDocument();
                XmlDocument content_doc = new XmlDocument();
                pack_doc.LoadXml(pack_xml);

                XmlNode node = pack_doc.SelectSingleNode("package");
                String resname = node.Attributes["path"].Value;
                string package_type = "";
                if (node.Attributes["type"] != null)
                {
                    package_type = node.Attributes["type"].Value;
                }

                resname = resname.ToLower();
                node = pack_doc.SelectSingleNode("package/resource/item");
                string content_xml = node.InnerText;
                content_doc.LoadXml(content_xml);
                string imageData = control.GetImageData();

                node = pack_doc.SelectSingleNode("package/config/capacity");
                int resource_count = Convert.ToInt32(node.Attributes["count"].Value);
                int total_timelength = Convert.ToInt32(node.Attributes["totaltime"].Value);

                string rmname = "";
                // The comparison is on the lowercased path, so "Movie" matches too. Any path other
                // than movie or default keeps the initial "Movie".
                if (resname.Equals("movie"))
                {
                    sResType = "Movie";
                }
                else
                    if (resname.Equals("default")) 
                {
                    sResType = "Display";
                }

                // Base64 text contains no ']' character, so it cannot end the CDATA section early.
                string dtemplate = Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(content_xml));

                string parse_xml = @"<package control=""Dialog"" xres=""true""  category=""docx"">" +
                                   @"<content><![CDATA["
                                               + dtemplate
                                   + @"]]></content>"
                                   + @"<objects>"
                                   + @"<object type = """ + sResType + @""" level=""1"" file=""" + rmname + @""" name = """
                                       + resource_name + @"""/>"
                                   + @"</objects>"
                                   + @"<label>"
                                   + resource_name
                                   + @"</label>"
                                   + @"</package>";

                // The fixed file names mean each export replaces the previous one.
                string tempPath = Environment.GetEnvironmentVariable("TEMP");
                string filepath = tempPath + "/" + "pp.object-template.template";
                if (System.IO.File.Exists(filepath))
                    System.IO.File.Delete(filepath);

                System.IO.FileStream fs = null;
                System.IO.StreamWriter wri = null;

                // This inner catch only closes what was opened. Execution then goes on, so a
                // failed first file does not stop the assets file from being written.
                try
                {
                    if (System.IO.File.Exists(filepath))
                        System.IO.File.Delete(filepath);

                    fs = new System.IO.FileStream(filepath, System.IO.FileMode.Create);
                    wri = new System.IO.StreamWriter(fs, Encoding.UTF8);
                    wri.WriteLine(parse_xml);
                    wri.Flush();
                    wri.Close();
                    fs.Close();
                }
                catch
                {
                    if (wri != null)
                    {
                        wri.Close();
                    }

                    if (fs != null)
                    {
                        fs.Close();
                    }
                }

                string path_2 = Environment.GetEnvironmentVariable("TEMP");
                string filepath_2 = path_2 + "/" + "pp.object-assets.template";
                if (System.IO.File.Exists(filepath_2))
                    System.IO.File.Delete(filepath_2);

                System.IO.FileStream fi = null;
                System.IO.StreamWriter wr = null;

                try
                {
                    if (System.IO.File.Exists(filepath_2))
                        System.IO.File.Delete(filepath_2);

                    fi = new System.IO.FileStream(filepath_2, System.IO.FileMode.Create);
                    wr = new System.IO.StreamWriter(fi, Encoding.UTF8);
                    // The image data returned by the control is written as a single line of UTF-8
                    // text.
                    wr.WriteLine(imageData);
                    wr.Flush();
                    wr.Close();
                    fi.Close();
                }
                catch
                {
                    if (wr != null)
                    {
                        wr.Close();
                    }

                    if (fi != null)
                    {
                        fi.Close();
                    }
                }
            }
            catch (Exception ex)
            {
            }

            // Runs whether the export succeeded or not.
            this.Close();
        }

        /// <summary>
        /// Strips a JPEG data-URI prefix, decodes the Base64 and writes the bytes to a new
        /// GUID-named .jpg under TEMP. It returns that path. When decoding throws, it returns "",
        /// and a PNG data URI is one input that makes decoding throw, because its prefix is left in
        /// place.
        /// </summary>
        private String getPictureFile(string imgStr)
        {
            String strRe = "";
            try
            {
                string picStr = imgStr.Replace("data:image/jpeg;base64,", "");
                byte[] buffer = Convert.FromBase64String(picStr);
                string path = Environment.GetEnvironmentVariable("TEMP");
                strRe = path + "//" + "dordavia" + Guid.NewGuid().ToString() + ".jpg"; ;

                // CreateNew throws if the file already exists, and the GUID makes that unlikely.
                FileStream fileStream = new FileStream(strRe, FileMode.CreateNew, FileAccess.ReadWrite);
                BinaryWriter writer = new BinaryWriter(fileStream);
                writer.Write(buffer);

                writer.Flush();
                writer.Close();

                fileStream.Close();
            }
            catch (Exception ex)
            {

            }
            return strRe;
        }





        private void ButtonMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                // A sender that is not a Button, or a null Tag, throws here, and the catch ignores
                // it.
                System.Windows.Controls.Button btn = (sender as System.Windows.Controls.Button);
                if (btn.Tag.Equals("close"))
                {
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void ButtonMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                System.Windows.Controls.Button btn = (sender as System.Windows.Controls.Button);
                if (btn.Tag.Equals("close"))
                {
                }
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Mirrors Decompress, with 1 KB chunks and leaveOpen true so dest stays open. Disposing
        /// the GZipStream writes the gzip trailer, so the output is complete only after this using
        /// block ends.
        /// </summary>
        private static void Compress(Stream source, Stream dest)
        {
            using (System.IO.Compression.GZipStream cmps = new System.IO.Compression.GZipStream(dest, System.IO.Compression.CompressionMode.Compress, true))
            {
                byte[] buffer = new byte[1024];
                int baseSize = -1;
                while ((baseSize = source.Read(buffer, 0, buffer.Length)) > 0)
                    cmps.Write(buffer, 0, baseSize);
            }
        }

        /// <summary>
        /// 将一个字符串经GZip压缩后存为文件
        /// </summary>
        /// <param name="strSource">字符串</param>
        /// <param name="fileName">SB3文件</param>
        public static void CompressString2File(string strSource, string fileName)
        {
            // UTF-8 matches the decoding in App.DecompressFile2String, so a string round-trips
            // through the two.
            using (MemoryStream input = new MemoryStream(Encoding.UTF8.GetBytes(strSource)))
            {
                // FileMode.Create truncates any existing file.
                using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
                {
                    Compress(input, fileStream);
                }
            }
        }

        


        #region 最大化处理函数

        private void Max_Btn_Click(object sender, RoutedEventArgs e)
        {
            if (state == DSWindowState.NOR)
            {
                this.m_maxpath.Visibility = Visibility.Collapsed;
                this.m_restorepath.Visibility = Visibility.Visible;

                // An 800x600 window becomes 1200x900. Restoring returns it to 800x600, the size
                // saved at the last enlarge.
                dswidth = this.Width;
                dsheight = this.Height;

                this.state = DSWindowState.MAX;
                this.Top = -10000;
                this.Width = 0;
                this.Height = 0;

                this.Width = dswidth * 1.5;
                this.Height = dsheight * 1.5;
            }
            else
            {
                this.m_maxpath.Visibility = Visibility.Visible;
                this.m_restorepath.Visibility = Visibility.Collapsed;

                this.state = DSWindowState.NOR;
                this.Top = -10000;
                this.Width = 0;
                this.Height = 0;

                this.Width = dswidth;
                this.Height = dsheight;
            }

            // Called after both directions of the toggle.
            control.MaxControl();
            this.UpdateLayout();

        }
        #endregion
    }
}
