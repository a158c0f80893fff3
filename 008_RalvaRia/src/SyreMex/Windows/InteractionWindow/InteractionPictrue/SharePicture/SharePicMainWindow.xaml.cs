/*
 * Drives a window where the user picks up to five local JPG or PNG pictures, shows them as
 * numbered tiles in m_stupanel, and pushes them to the class or to selected groups. Tiles are
 * added through AddPic and removed through the tile's own removal event, DeletePic or ResetData,
 * and each removal renumbers the labels and refreshes the add button. Sending goes through
 * StartSharePic, which makes thumbnails, announces the share over MQTT topics, opens the collect
 * window, writes full-size copies into the upload folder, archives them and starts the upload.
 * Group sending first detours through the shared group-send window, whose callbacks return here
 * and are detached after one use. The full-screen picture window is kept in step by TurnPage and
 * DeletePic, and the window is only ever hidden, never closed.
 */
namespace RalvaRia.SyreMex.Windows.InteractionWindow.InteractionPictrue.SharePicture
{
    using RalvaRia.SyreMex.Data;
    using RalvaRia.SyreMex.Tool.CommonTools;
    using RalvaRia.SyreMex.Tool.NetTools;
    using RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow;
    using RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend;
    using RalvaRia.SyreMex.Windows.UserControls;
    using RalvaRia.ObvoTor;
    using RalvaRia.ObteRix;
    using RalvaRia.WindowsAPI;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Shapes;

    public partial class SharePicMainWindow : Window
    {
        /// <summary>
        /// Plain list holders exposed through the properties below; the constructor starts them
        /// empty and nothing else in this class reads or fills them.
        /// </summary>
        private List<string> m_namelist;
        private List<string> m_userlist;
        public List<string> PicNameList
        {
            get { return m_picnamelist; }
            set { m_picnamelist = value; }
        }
        public List<string> NameList
        {
            get { return m_namelist; }
            set { m_namelist = value; }
        }
        public List<string> UserList
        {
            get { return m_userlist; }
            set { m_userlist = value; }
        }

        private List<string> m_picnamelist;
        private string m_uploadurl;
        /// <summary>
        /// Spacing inputs for CalculateItemsLength: minimum gap (7), nominal tile width (180) and
        /// left inset of the panel (20).
        /// </summary>
        private int m_minlength;
        private double m_rowlength;
        private int m_itemlength;
        private double m_panelleft;
        /// <summary>
        /// Set by a title-bar double-click and cleared again by the next drag movement over the
        /// title.
        /// </summary>
        private bool m_doubleclick;
        /// <summary>
        /// Width of one picture tile, derived from screen width in the constructor; tile height is
        /// always five sixths of this.
        /// </summary>
        private double itemw;

        public SharePicMainWindow()
        {
            m_namelist = new List<string>();
            m_userlist = new List<string>();
            m_picnamelist = new List<string>();
            m_uploadurl = "";
            m_minlength = 7;
            m_rowlength = 7;
            m_itemlength = 180;
            m_panelleft = 20;
            InitializeComponent();
            // Sizes the window from the screen: on a 1920-pixel-wide screen a tile is about (1920
            // - 80) / 6 = 306 wide, the window about 306 * 4 + 55 = 1279 wide and 1279 * 3 / 4 +
            // 10, roughly 969, high, so four tiles fit across.
            itemw = (SysInfoData.m_staticsysinfodata.m_ScreenWidth - 80) / 6;
            Width = (itemw * 4) + 55;
            Height = (Width * 3 / 4) + 10;
            // InitializeComponent must run first because ResetData touches the named panel and add
            // button it creates; failures here are logged and the window is still constructed.
            try
            {
                ResetData();
                Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception ex)
            {
                InfoLog.write("SharePicMainWindow创建异常："+ex.Message);
            }
        }

        private void OnMouseLeftButtonDown_Titlelab(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Dragging is skipped while maximized, and only a pressed left button starts
                // DragMove, which throws if called without one.
                if (e.ButtonState == MouseButtonState.Pressed && WindowState != System.Windows.WindowState.Maximized)
                {
                    DragMove();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SharePicMainWindow.OnMouseLeftButtonDown_Titlelab异常:" + ex.Message);
            }
        }

        private void OnMouseMove_Titlelab(object sender, MouseEventArgs e)
        {
            try
            {
                // Any drag after a double-click resets the flag, so it only marks a double-click
                // that was not followed by movement.
                if (e.LeftButton == MouseButtonState.Pressed && m_doubleclick == true)
                {
                    m_doubleclick = false;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SharePicMainWindow.OnMouseMove_Titlelab异常:" + ex.Message);
            }
        }

        private void OnClick_Closebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Tells the shared event manager that sharing ended (code 0, empty name) before
                // the panel is cleared and the window hidden.
                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickSharePic(0, ""); 
                ResetData();
                Hide();
                GC.Collect();
                // Focus goes back to the main window only when it exists and is visible; a hidden
                // main window is left alone.
                if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                {
                    if (ManageWindows.m_staticmanagewindows.m_mainwindow.Visibility == Visibility.Visible)
                    {
                        Win32APIS.SetFocus(ManageWindows.m_staticmanagewindows.m_mainwindow.Handle);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SharePicMainWindow.OnClick_Closebtn异常:" + ex.Message);
            }
        }

        /// <summary>
        /// Clears every picture tile and re-enables adding; used on construction, hide, close and
        /// after a share finishes.
        /// </summary>
        private void ResetData()
        {
            m_stupanel.Children.Clear();
            m_addbtn.IsEnabled = true;
        }

        private void OnClick_AddBtn(object sender, RoutedEventArgs e)
        {
            AddPic();
        }

        /// <summary>
        /// Keeps the panel at no more than five tiles: it refuses when five exist, otherwise opens
        /// a multi-select file dialog asking for the remaining count.
        /// </summary>
        private void AddPic()
        {
            try
            {
                int picnum = 0;
                // Count above 4 means five tiles are present, the limit named in the alert.
                if (m_stupanel.Children.Count > 4)
                {
                    //图片叠加数量不能大于5
                    DsAlertWindow m_alertwindow = new DsAlertWindow(ManageWindows.ms_DialogTitle, "图片叠加数量不能大于5", ManageWindows.ms_IKnow);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = m_alertwindow;
                    m_alertwindow.ShowDialog();
                    return;
                }
                // Remaining slots; with three tiles present this is 2 and the dialog title asks
                // for 2 pictures.
                picnum = 5 - m_stupanel.Children.Count;
                var dialog = new System.Windows.Forms.OpenFileDialog();
                dialog.Multiselect = true;
                dialog.Title = "请选择" + picnum + "张图片";
                dialog.Filter = "JPG图片(*.jpg;*.png)|*.jpg;*.png";
                dialog.CheckFileExists = true;
                dialog.CheckPathExists = true;
                if (System.Windows.Forms.DialogResult.OK == dialog.ShowDialog())
                {
                    // The window may have been hidden while the modal dialog was open; the
                    // selection is then dropped.
                    if (this.Visibility == Visibility.Hidden)
                    {
                        return;
                    }
                    var fpath = dialog.FileNames;
                    int fileCount = 0;
                    // Too many files rejects the whole selection: with picnum 2 and three files
                    // chosen the alert asks for 2 and AddPic runs again to reopen the dialog,
                    // repeating until the count fits or the dialog is cancelled.
                    if (fpath.Count() <= picnum)
                    {
                        fileCount = fpath.Count();
                        for (int i = 0; i < fileCount; i++)
                        {
                            // Each tile gets a new GUID that names every file derived from it
                            // later: cache copy, thumbnail, upload file and archive file.
                            var fguid = System.Guid.NewGuid();
                            SharePicItem newitem = new SharePicItem();
                            newitem.Margin = new Thickness(0, 0, 0, 4);
                            newitem.RemoveCurruntItem += OnRemoveCurruntItem_SPI;
                            newitem.PicPath = fpath[i];
                            newitem.GuidFileName = fguid.ToString();
                            newitem.Width = itemw;
                            newitem.Height = (newitem.Width * 5 / 6);
                            newitem.Pic = ManageWindows.m_staticmanagewindows.LocalPath2BitmapSource(fpath[i]);
                            // When the picture cannot be loaded directly, a compressed JPG is
                            // written to the cache folder under the GUID and the tile switches its
                            // PicPath to that copy, so later steps read the cached file.
                            if (newitem.Pic == null)
                            {
                                WebUtil.CreateCompressPic(newitem.PicPath, SysInfoData.m_staticsysinfodata.m_syscachepath + fguid + ".jpg", SysInfoData.m_staticsysinfodata.m_MaxWidth, SysInfoData.m_staticsysinfodata.m_MaxHeight);
                                newitem.Pic = ManageWindows.m_staticmanagewindows.LocalPath2BitmapSource(SysInfoData.m_staticsysinfodata.m_syscachepath + fguid + ".jpg");
                                newitem.PicPath = SysInfoData.m_staticsysinfodata.m_syscachepath + fguid + ".jpg";
                            }
                            // The label number uses the count before this tile is added, so labels
                            // continue 1, 2, 3 in panel order.
                            newitem.StuNameText = "叠加图片" + (m_stupanel.Children.Count + 1).ToString();
                            m_stupanel.Children.Add(newitem);
                        }
                    }
                    else
                    {
                        DsAlertWindow m_alertwindow = new DsAlertWindow(ManageWindows.ms_DialogTitle, "请继续选择 " + picnum + " 张图片", ManageWindows.ms_IKnow);
                        ManageWindows.m_staticmanagewindows.m_alertwindow = m_alertwindow;
                        m_alertwindow.ShowDialog();
                        AddPic();
                    }
                    // Runs after both branches, but in the rejection branch the recursive AddPic
                    // has already refreshed the button.
                    AddBtnIsEnadle();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SharePicMainWindow.OnClick_AddBtn异常:" + ex.Message);
            }
        }

        /// <summary>
        /// Add is allowed only while fewer than five tiles exist; five disables it.
        /// </summary>
        private void AddBtnIsEnadle()
        {
            if (m_stupanel.Children.Count < 5)
            {
                m_addbtn.IsEnabled = true;
            }
            else
            {
                m_addbtn.IsEnabled = false;
            }
        }

        /// <summary>
        /// Handler for a tile asking to be removed; also called directly by DeletePic.
        /// </summary>
        private void OnRemoveCurruntItem_SPI(SharePicItem sender)
        {
            try
            {
                m_stupanel.Children.Remove(sender);
                // After removal the remaining tiles are relabelled by their new 1-based positions,
                // so removing tile 2 of 3 turns the old tile 3 into tile 2.
                for (int i = 0; i < m_stupanel.Children.Count; i++)
                {
                    SharePicItem item = (SharePicItem)m_stupanel.Children[i];
                    item.StuNameText = "叠加图片" + (i + 1).ToString();
                }
                AddBtnIsEnadle();
            }
            catch (Exception ex)
            {
                InfoLog.write("SharePicMainWindow.OnRemoveCurruntItem_SPI异常:" + ex.Message);
            }
        }

        private void OnClick_Sendbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sending needs at least one connected receiver and at least one picture; either
                // missing shows an alert and sends nothing.
                if (SysInfoData.m_staticsysinfodata.m_onlinestulist.Count == 0)
                {
                    //当前班级还没连接投送端,请稍后操作
                    DsAlertWindow m_alertwindow = new DsAlertWindow(ManageWindows.ms_DialogTitle, "当前班级还没连接投送端,请稍后操作", ManageWindows.ms_IKnow);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = m_alertwindow;
                    m_alertwindow.ShowDialog();
                }
                else
                {
                    if (m_stupanel.Children.Count == 0)
                    {
                        //请至少选择一张图片
                        DsAlertWindow m_alertwindow = new DsAlertWindow(ManageWindows.ms_DialogTitle, "请至少选择一张图片", ManageWindows.ms_IKnow);
                        ManageWindows.m_staticmanagewindows.m_alertwindow = m_alertwindow;
                        m_alertwindow.ShowDialog();
                    }
                    else
                    {
                        // Null student and group lists select the whole-class path in
                        // StartSharePic.
                        StartSharePic(null, null);
                    }
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("SharePicMainWindow.OnClick_Sendbtn异常:" + ex.Message);
            }
        }

        /// <summary>
        /// Writes the tile's picture, compressed to the system maximum size, into the upload folder
        /// as GUID.jpg; StartSharePic later copies and uploads files from this same path.
        /// </summary>
        private void SendImage(object Item)
        {
            try
            {
                SharePicItem item = (SharePicItem)Item;
                WebUtil.CreateCompressPic(item.PicPath, SysInfoData.m_staticsysinfodata.m_sysuploadpath + item.GuidFileName + ".jpg", SysInfoData.m_staticsysinfodata.m_MaxWidth, SysInfoData.m_staticsysinfodata.m_MaxHeight);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                InfoLog.write("SharePicMainWindow:SendImage:" + ex.Message);
                InfoLog.write("SharePicWindow:SendImage1:" + ex.Message);
            }
        }

        /// <summary>
        /// Returns a base64 JPEG thumbnail at quality 25 on a 363 x 274 canvas, or an empty string
        /// when anything fails, including a null result from GetPicThumbnail, which makes the
        /// base64 conversion throw.
        /// </summary>
        private string GetPicData(System.Drawing.Image img)
        {
            try
            {
                return Convert.ToBase64String(this.GetPicThumbnail(img, 274, 363, 25, ""));
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message);
                InfoLog.write("SharePicMainWindow:GetPicData:" + ex.Message);
                return "";
            }

        }
        /// <summary>
        /// Fits the source inside a dWidth x dHeight canvas, keeping aspect ratio and never
        /// enlarging, centres it on a WhiteSmoke background and encodes it as JPEG with flag as the
        /// quality value. With a non-empty LocalFilePath the JPEG is written there and null is
        /// returned; with an empty one the encoded bytes are returned. Any failure returns null.
        /// </summary>
        public byte[] GetPicThumbnail(System.Drawing.Image iSource, int dHeight, int dWidth, int flag, String LocalFilePath)
        {
            try
            {
                var aaa = iSource.RawFormat;
                int toHeight = 0;
                int toWidth = 0;
                System.Drawing.Size tempSize = new System.Drawing.Size(iSource.Width, iSource.Height);
                // Only images larger than the canvas in either direction are scaled; smaller ones
                // keep their size and are just centred.
                if (tempSize.Height > dHeight || tempSize.Width > dWidth)
                {
                    // Cross-multiplication compares aspect ratios without division: a 1000 x 500
                    // source against 363 x 274 gives 1000 * 274 = 274000 > 500 * 363 = 181500, so
                    // width is the limit and the result is 363 x 181.
                    if ((tempSize.Width * dHeight) > (tempSize.Height * dWidth))
                    {
                        toWidth = dWidth;
                        toHeight = (dWidth * tempSize.Height) / tempSize.Width;
                    }
                    else
                    {
                        toHeight = dHeight;
                        toWidth = (tempSize.Width * dHeight) / tempSize.Height;
                    }
                }
                else
                {
                    toWidth = tempSize.Width;
                    toHeight = tempSize.Height;
                }
                Bitmap bit = new Bitmap(dWidth, dHeight);
                Graphics g = Graphics.FromImage(bit);
                g.Clear(System.Drawing.Color.WhiteSmoke);
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                // Centring offsets follow from the leftover space: for 363 x 181 on a 363 x 274
                // canvas the image starts at (0, 46).
                g.DrawImage(iSource, new System.Drawing.Rectangle((dWidth - toWidth) / 2, (dHeight - toHeight) / 2, toWidth, toHeight), 0, 0, iSource.Width, iSource.Height, GraphicsUnit.Pixel);
                g.Dispose();
                EncoderParameters parms = new EncoderParameters();
                long[] qua = new long[1];
                qua[0] = flag;
                EncoderParameter param = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qua);
                parms.Param[0] = param;
                try
                {
                    ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
                    ImageCodecInfo imageCodecInfo = null;
                    for (int i = 0; i < encoders.Length; i++)
                    {
                        // Picks the first installed encoder described as JPEG; the Quality
                        // parameter above applies to it.
                        if (encoders[i].FormatDescription.Equals("JPEG"))
                        {
                            imageCodecInfo = encoders[i];
                            break;
                        }
                    }
                    if (!LocalFilePath.Equals(""))
                    {
                        bit.Save(LocalFilePath, imageCodecInfo, parms);
                        return null;
                    }
                    else
                    {
                        MemoryStream outms = new MemoryStream();
                        bit.Save(outms, imageCodecInfo, parms);
                        byte[] bytes = outms.GetBuffer();
                        outms.Close();
                        return bytes;
                    }

                }
                catch (System.Exception er)
                {
                    // On an encoding failure both the caller's source image and the canvas are
                    // disposed before returning null.
                    iSource.Dispose();
                    bit.Dispose();
                    System.Diagnostics.Trace.WriteLine(er.Message);
                    return null;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("ShareControls.GetPicThumbnail异常:" + ex.Message + "\r\n" + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Public way to dismiss the window: closes the full-screen viewer if it is showing, hides,
        /// clears the tiles and reports sharing ended with code 0.
        /// </summary>
        public void HideWindow()
        {
            try
            {
                if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                }
                Hide();
                GC.Collect();
                ResetData();
                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickSharePic(0, "");
            }
            catch (Exception ex)
            {
                InfoLog.write("SharePicMainWindow.HideWindow:" + ex.Message);
            }
        }

        private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is always cancelled so this window object stays alive and can be shown
            // again; it is dismissed by hiding instead.
            e.Cancel = true;
        }

        private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
        {
            MaximizeOrRestore();
        }

        private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                WindowState = System.Windows.WindowState.Minimized;

            }
            catch (Exception ex)
            {
                InfoLog.write("SharePicMainWindow.OnMouseClickMinBtn异常:" + ex.Message);
            }
        }

        /// <summary>
        /// Double-clicking the title toggles maximized state, the same as the maximize button.
        /// </summary>
        private void OnMouseDoubleClick_Titlelab(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MaximizeOrRestore();
                m_doubleclick = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("SharePicMainWindow.OnMouseDoubleClick_Titlelab异常:" + ex.Message);
            }
        }

        /// <summary>
        /// Empty handler; resizing has no effect beyond layout.
        /// </summary>
        private void OnSizeChanged_Window(object sender, SizeChangedEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                InfoLog.write("SharePicMainWindow.OnSizeChanged_Window异常:" + ex.Message);
            }
        }

        /// <summary>
        /// Computes the gap between tiles so whole tiles fill the row evenly: with Width 1279 and
        /// no border the row is 1259, (int)1259 / 187 gives 6 tiles, the leftover 1259 - 1122 = 137
        /// is shared out, and the gap is 7 + 137 / 6, about 29.8.
        /// </summary>
        private double CalculateItemsLength()
        {
            try
            {
                double mpw = this.Width - m_panelleft;
                double l = mpw - BorderThickness.Left;
                double r = l - BorderThickness.Right;
                int Num = (int)r / (m_itemlength + m_minlength);
                double temp = r - (Num * (m_itemlength + m_minlength));
                double realMinHeight = m_minlength + temp / Num;
                return realMinHeight;
            }
            catch (Exception ex)
            {
                InfoLog.write("SharePicMainWindow.CalculateItemsLength异常:" + ex.Message + "\r\n" + ex.StackTrace);
            }
            return 0;
        }

        /// <summary>
        /// Toggles maximized and normal, swapping the button icon from window resources and showing
        /// the middle toolbar only while maximized; a missing resource throws and is only logged.
        /// </summary>
        private void MaximizeOrRestore()
        {
            try
            {
                if (!WindowState.Equals(System.Windows.WindowState.Maximized))
                {
                    this.WindowState = System.Windows.WindowState.Maximized;
                    m_maxpath.Data = (Geometry)(this.FindResource("GeometryWindowMaximized"));
                    m_waistToolbar.Visibility = Visibility.Visible;
                }
                else
                {
                    this.WindowState = System.Windows.WindowState.Normal;
                    m_maxpath.Data = (Geometry)(this.FindResource("GeometryWindowNormal"));
                    m_waistToolbar.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SharePicMainWindow.MaximizeOrRestore异常:" + ex.Message);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Steps the full-screen viewer to the previous (dicrect 0) or next (any other value)
        /// picture, wrapping at both ends; the work runs through the panel's Dispatcher so it can
        /// be called from another thread.
        /// </summary>
        public void TurnPage(int dicrect, string picname)
        {
            try
            {
                m_stupanel.Dispatcher.Invoke((Action)(() =>
                {
                    int currentindex = 0;
                    for (currentindex = 0; currentindex < m_stupanel.Children.Count; currentindex++)
                    {
                        // Matches by substring: the first tile whose PicPath contains picname is
                        // taken as the current one.
                        if (((SharePicItem)m_stupanel.Children[currentindex]).PicPath.IndexOf(picname) > -1)
                        {
                            break;
                        }
                    }
                    if (dicrect.Equals(0))
                    {
                        // Wrapping: with three tiles, going back from index 0 lands on 2 and going
                        // forward from 2 lands on 0.
                        if (currentindex == 0)
                        {
                            currentindex = m_stupanel.Children.Count - 1;
                        }
                        else
                        {
                            currentindex--;
                        }
                    }
                    else
                    {
                        if (currentindex == (m_stupanel.Children.Count - 1))
                        {
                            currentindex = 0;
                        }
                        else
                        {
                            currentindex++;
                        }
                    }
                    SharePicItem item = (SharePicItem)m_stupanel.Children[currentindex];
                    // The viewer is refreshed only when the target file still exists and the
                    // viewer is showing; otherwise nothing visible changes.
                    if (File.Exists(item.PicPath))
                    {
                        if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                        {
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.ResetData(true);
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.BackImg = ManageWindows.m_staticmanagewindows.LocalPath2BitmapSource(item.PicPath);
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Title = item.m_stunamelab.Content.ToString();
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Panel_Type = FullScreenPicWindow.Panel_Type.TYPE_DELETE;
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_picname = item.PicPath;
                        }
                    }
                }));

            }
            catch (Exception ex)
            {
                InfoLog.write("SharePicMainWindow.TurnPage:" + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Removes the tile whose PicPath equals picname exactly and moves the full-screen viewer
        /// to a neighbouring picture, or hides the viewer when the last picture goes.
        /// </summary>
        public void DeletePic(string picname)
        {
            try
            {
                for (int i = 0; i < m_stupanel.Children.Count; i++)
                {
                    var item = ((SharePicItem)m_stupanel.Children[i]);
                    if (item.PicPath == picname)
                    {
                        // Deleting the only tile closes the viewer first, since nothing remains to
                        // show.
                        if (m_stupanel.Children.Count == 1)
                        {
                            if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.ResetData(false);
                                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Hide();
                            }
                            OnRemoveCurruntItem_SPI(item);
                            break;
                        }
                        else
                        {
                            // The neighbour is chosen before removal because removal shifts
                            // indexes: with three tiles, deleting index 1 shows the old index 2
                            // and deleting index 2 wraps to index 0.
                            int currentPicTure2Index = i + 1;
                            if (currentPicTure2Index >= m_stupanel.Children.Count)
                            {
                                currentPicTure2Index = 0;
                            }
                            var item1 = (SharePicItem)m_stupanel.Children[currentPicTure2Index];
                            OnRemoveCurruntItem_SPI(item);
                            if (File.Exists(item1.PicPath))
                            {
                                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.ResetData(true);
                                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.BackImg = ManageWindows.m_staticmanagewindows.LocalPath2BitmapSource(item1.PicPath);
                                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Title = item1.m_stunamelab.Content.ToString();
                                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Panel_Type = FullScreenPicWindow.Panel_Type.TYPE_DELETE;
                                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_picname = item1.PicPath;
                                // A minimized viewer is brought back to maximized so the next
                                // picture is actually seen.
                                if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.WindowState == System.Windows.WindowState.Minimized)
                                {
                                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.WindowState = System.Windows.WindowState.Maximized;
                                }

                            }
                            // Only the first matching tile is handled; the loop stops after it.
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SharePicMainWindow.DeletePic:" + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Group send: checks receivers and pictures like the class send, then hands off to the
        /// shared group-send window, whose callbacks continue in StartSharePic or bring this window
        /// back.
        /// </summary>
        private void OnClick_SendGroupBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SysInfoData.m_staticsysinfodata.m_onlinestulist.Count == 0)
                {
                    //当前班级还没连接投送端,请稍后操作
                    DsAlertWindow m_alertwindow = new DsAlertWindow(ManageWindows.ms_DialogTitle, "当前班级还没连接投送端,请稍后操作", ManageWindows.ms_IKnow);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = m_alertwindow;
                    m_alertwindow.ShowDialog();
                }
                else
                {
                    if (m_stupanel.Children.Count == 0)
                    {
                        //请至少选择一张图片
                        DsAlertWindow m_alertwindow = new DsAlertWindow(ManageWindows.ms_DialogTitle, "请至少选择一张图片", ManageWindows.ms_IKnow);
                        ManageWindows.m_staticmanagewindows.m_alertwindow = m_alertwindow;
                        m_alertwindow.ShowDialog();
                    }
                    else
                    {
                        if (SysInfoData.m_staticsysinfodata.m_grouplist.Count == 1)
                        {
                            // When the only group has ID "-8" group sending is refused with an
                            // alert instead of opening the group window.
                            if (SysInfoData.m_staticsysinfodata.m_grouplist[0].GroupID == "-8")
                            {
                                DsAlertWindow m_alertwindow = new DsAlertWindow(ManageWindows.ms_DialogTitle, "当前组内没有学生,无法进行组内发送", ManageWindows.ms_IKnow);
                                ManageWindows.m_staticmanagewindows.m_alertwindow = m_alertwindow;
                                m_alertwindow.ShowDialog();
                                return;
                            }
                            else
                            {
                                // Each handler is removed before being added, so repeated clicks
                                // leave exactly one subscription and the callback runs once per
                                // selection.
                                ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler -= new GroupSendWindow.SelectGroupStudent(M_GroupSendWindow_SelectGroupStudentHandler);
                                ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler += new GroupSendWindow.SelectGroupStudent(M_GroupSendWindow_SelectGroupStudentHandler);

                                ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler -= new GroupSendWindow.SelectGroupWindowClose(M_GroupSendWindow_SelectGroupWindowCloseHandler);
                                ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler += new GroupSendWindow.SelectGroupWindowClose(M_GroupSendWindow_SelectGroupWindowCloseHandler);

                                ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SetData();
                                ManageWindows.m_staticmanagewindows.m_GroupSendWindow.Show();
                                // This window hides while the group window is open; the close
                                // callback shows it again.
                                this.Hide();
                                return;
                            }
                        }
                        else
                        {
                            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler -= new GroupSendWindow.SelectGroupStudent(M_GroupSendWindow_SelectGroupStudentHandler);
                            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler += new GroupSendWindow.SelectGroupStudent(M_GroupSendWindow_SelectGroupStudentHandler);

                            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler -= new GroupSendWindow.SelectGroupWindowClose(M_GroupSendWindow_SelectGroupWindowCloseHandler);
                            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler += new GroupSendWindow.SelectGroupWindowClose(M_GroupSendWindow_SelectGroupWindowCloseHandler);

                            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SetData();
                            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.Show();
                            this.Hide();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SharePicMainWindow.OnClick_SendGroupBtn异常:" + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Group window closed without a selection: both callbacks are detached so they fire once
        /// per opening, and this window is shown again.
        /// </summary>
        private void M_GroupSendWindow_SelectGroupWindowCloseHandler()
        {
            try
            {
                ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler -= new GroupSendWindow.SelectGroupStudent(M_GroupSendWindow_SelectGroupStudentHandler);
                ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler -= new GroupSendWindow.SelectGroupWindowClose(M_GroupSendWindow_SelectGroupWindowCloseHandler);
                Show();
            }
            catch (Exception ex)
            {
                InfoLog.write("SharePicMainWindow:M_GroupSendWindow_SelectGroupWindowCloseHandler异常:" + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Group window returned students and group IDs: both callbacks are detached first, then
        /// the share starts for those groups.
        /// </summary>
        private void M_GroupSendWindow_SelectGroupStudentHandler(List<StudentInfo> stulist, List<string> groupids)
        {
            try
            {
                ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler -= new GroupSendWindow.SelectGroupStudent(M_GroupSendWindow_SelectGroupStudentHandler);
                ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler -= new GroupSendWindow.SelectGroupWindowClose(M_GroupSendWindow_SelectGroupWindowCloseHandler);
                StartSharePic(stulist, groupids);
            }
            catch (Exception ex)
            {
                InfoLog.write("SharePicMainWindow:SelectGroupStudentHandler异常:" + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs a share: null groupids means the whole class, otherwise only the listed groups.
        /// Thumbnails and the picture list are built first, the share is announced over MQTT, the
        /// collect window is opened, and only then are full-size files written, archived and queued
        /// for upload before the panel is cleared.
        /// </summary>
        private void StartSharePic(List<StudentInfo> stulist, List<string> groupids)
        {
            try
            {
                bool bIsGroupFlag = groupids != null;
                ManageWindows.m_staticmanagewindows.RemovePCBroadCast();
                JArray sjl = new JArray();
                UploadStruct uploadstruct = new UploadStruct();
                uploadstruct.upload_person = UserInfo.s_login_name;
                uploadstruct.m_picList = new JArray();
                // Per tile, a 256 x 192 thumbnail goes to the upload folder, and one JSON entry
                // records its names, an isremove flag of false and a 1-based position, so the
                // third tile gets piclocation 3.
                for (int i = 0; i < m_stupanel.Children.Count; i++)
                {
                    JObject jOb = new JObject();
                    var item = (SharePicItem)m_stupanel.Children[i];
                    string img = SysInfoData.m_staticsysinfodata.m_sysuploadpath + "/" + item.GuidFileName + ".jpg";
                    DSUtil.WebUtil.CreateCompressPic(item.PicPath, img, 256, 192);
                    jOb["picname"] = "/" + item.GuidFileName + ".jpg";
                    jOb["picfilename"] = item.GuidFileName + ".jpg";
                    jOb["isremove"] = false;
                    jOb["piclocation"] = i + 1;
                    uploadstruct.m_picList.Add(item.GuidFileName + ".jpg");
                    sjl.Add(jOb);
                }
                int nGroupFlag=0;
                List<GroupInfo> groupinfolist = null;
                // Group IDs are turned into GroupInfo objects by matching the current group list;
                // an ID with no match is skipped, and the statistics call gets flag 1 with that
                // list, or 0 with null for a class share.
                if (groupids!=null)
                {
                    nGroupFlag =1;
                    groupinfolist = new List<GroupInfo>();
                    foreach (string item in groupids)
                    {
                        foreach (GroupInfo item2 in SysInfoData.m_staticsysinfodata.m_grouplist)
                        {
                            if (item2.GroupID==item)
                            {
                                groupinfolist.Add(item2);
                                break;
                            }
                        }
                    }
                }
                DataStatisticsController.m_DataStatisticsController.AddNewSharePic(nGroupFlag, groupinfolist);

                // The string flag "true" is switched off before sharing and the change is
                // announced to three topics and reflected in the main window, so the share is not
                // sent while that mode is on.
                if (SysInfoData.m_staticsysinfodata.m_listencarefully == "true")
                {
                    SysInfoData.m_staticsysinfodata.m_listencarefully = "false";
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.ms_SendDataTopic,
                     JsonTool.m_staticjsontool.SendListencarefullyToTea());
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.ms_TTopic,
                          JsonTool.m_staticjsontool.SendListencarefullyToTea());

                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.ms_GroupTopic,
                           JsonTool.m_staticjsontool.SendListencarefullyToClass());
                    ManageWindows.m_staticmanagewindows.m_mainwindow.RefreshListencareState();
                }
                JArray accessClassIds = new JArray();
                // Group mode sends the request to each group's own topic, then once to the
                // send-data topic with the group IDs attached; class mode sends it to the group
                // topic and the send-data topic without them. Both modes also send to ms_TTopic
                // below.
                if (bIsGroupFlag)
                {
                    //组内发送
                    //通知投送端进行组内发送
                    foreach (string groupid in groupids)
                    {
                        accessClassIds.Add(groupid);
                    }
                    foreach (string item in groupids)
                    {
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(item,
                                  JsonTool.m_staticjsontool.SharePicRequire(sjl, bIsGroupFlag, accessClassIds, null));
                    }
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.ms_SendDataTopic,
                       JsonTool.m_staticjsontool.SharePicRequire(sjl, bIsGroupFlag, accessClassIds, groupids));
                }
                else
                {
                    //通知投送端进行发送
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.ms_GroupTopic,
                         JsonTool.m_staticjsontool.SharePicRequire(sjl, bIsGroupFlag, accessClassIds, null));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.ms_SendDataTopic,
                       JsonTool.m_staticjsontool.SharePicRequire(sjl, bIsGroupFlag, accessClassIds, null));
                }
                MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.ms_TTopic,
                     JsonTool.m_staticjsontool.SharePicRequire(sjl, bIsGroupFlag, accessClassIds, null));
                //隐藏
                if (bIsGroupFlag == false)
                {
                    this.Hide();
                }
                GC.Collect();
                // The collect window receives the same student and group lists, both null for a
                // class share.
                ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.SetData(stulist, groupids);
                ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.Show();
                ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.WindowState = WindowState.Normal;
          
                // Full-size copies are written only after the share messages went out.
                foreach (SharePicItem item in m_stupanel.Children)
                {
                    SendImage(item);
                }
                // Each upload file is copied into an archive folder built from the user's name,
                // current class name, start time and a fixed label, with the user's name prefixed
                // to the file; the folder is created when missing.
                foreach (var item in uploadstruct.m_picList)
                {
                    var fname = (string)item;
                    var filename = SysInfoData.m_staticsysinfodata.m_sysuploadpath + fname;
                    string Classname = UserInfo.s_person_name;
                    string currentclasname = SysInfoData.m_staticsysinfodata.m_currentclassname;
                    string name = "叠加图片";
                    var dirpath = SysInfoData.m_staticsysinfodata.m_sysfilepath + Classname + "/" + currentclasname + "/" + SysInfoData.m_staticsysinfodata.m_DTStartTime + "/" + name;
                    if (!Directory.Exists(dirpath))
                    {
                        Directory.CreateDirectory(dirpath);
                    }
                    string fi = dirpath + "/" + UserInfo.s_person_name + "_" + fname;
                    FileCopyTool.m_FileCopyTool.StartCopy(filename, fi,false);
                }
                //启动文件上传线程
                Windows.InteractionWindow.CommonWindow.UploadPicClass.m_UploadPicClass.StartUpload(uploadstruct);
                ResetData();
            }
            catch (Exception ex)
            {
                InfoLog.write("SharePicMainWindow:StartSharePic异常:" + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Re-evaluated on every show or hide: the group send button is only offered when not in
        /// offline mode.
        /// </summary>
        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (SystemConfigInfo.s_IsOffline)
            {
                m_sendGroupBtn.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_sendGroupBtn.Visibility = Visibility.Visible;
            }
        }
    }
}
