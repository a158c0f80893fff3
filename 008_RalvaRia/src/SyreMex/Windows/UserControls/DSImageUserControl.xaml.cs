/*
 * Shows the PNGs in the object subfolder of the material path as clickable tiles, highlights the
 * clicked tile and passes the click on through ClickEvent. The constructor builds the list once.
 * The add and remove methods then copy the current ItemsSource, change the copy and assign it
 * back, because a plain List raises no change notifications. Load failures are logged rather than
 * thrown, which leaves the tiles empty.
 */
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// DSImageUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class DSImageUserControl : UserControl
    {
        public delegate void ClickEventDelegate(object sender, RoutedEventArgs e);
        public event ClickEventDelegate ClickEvent = null;

        /// <summary>
        /// The StackPanel of the highlighted tile, or null before the first click; its borders are
        /// reset when another tile is picked.
        /// </summary>
        public StackPanel spl = null;

        public class ImageModel
        {
            private string id;
            public string Id
            {
                get
                {
                    return id;
                }
                set
                {
                    id = value;
                }
            }
            private BitmapImage filepath;
            public BitmapImage Filepath
            {
                get
                {
                    return filepath;
                }
                set
                {
                    filepath = value;
                }
            }

            public ImageModel()
            {
                id = "0";
            }
        }

        public DSImageUserControl()
        {
            InitializeComponent();
            try
            {
                String filepath = SystemConfigInfo.s_MaterialPath + "\\object";
                // A missing folder is logged and ItemsSource is left null.
                if (!Directory.Exists(filepath))
                {
                    InfoLog.write("物体分割图片路径 " + filepath + " 不存在", true);
                    return;
                }

                List<ImageModel> list = new List<ImageModel>();

                IEnumerable<string> entryInfos = Directory.EnumerateFiles(filepath, "*.png");
                foreach (string path in entryInfos)
                {
                    ImageModel image = new ImageModel();
                    image.Id = System.IO.Path.GetFileNameWithoutExtension(path);
                    image.Filepath = StaticFunctionHelper.GetBitmapImageFromPath(path);
                    list.Add(image);
                }

                // Sorts by the numeric value of each name, so 2.png precedes 10.png, where a
                // string sort would not. A name that is not an integer makes int.Parse throw; the
                // catch logs it and no tiles are shown.
                list.Sort((x, y) => int.Parse(x.Id).CompareTo(int.Parse(y.Id)));

                imageItems.ItemsSource = list;
            }
            catch (Exception e)
            {
                InfoLog.write("设置切图区图片发生异常：" + e.Message + e.StackTrace, true);
            }
        }

        private void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (spl != null)
            {
                foreach (UIElement uie in spl.Children)
                {
                    // Resets the previous tile's borders to light gray before highlighting the new
                    // one, so at most one tile looks selected.
                    if (uie is Border)
                        (uie as Border).BorderBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 211, 211, 211));
                }
            }

            spl = sender as StackPanel;
            foreach (UIElement uie in spl.Children)
            {
                if (uie is Border)
                    (uie as Border).BorderBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 239, 117, 138));
            }

            // ClickEvent is invoked without a null check, so a handler must be attached before the
            // first click.
            ClickEvent(sender, e);
        }

        public void DisposePic()
        {
            // Drops the list and its bitmaps from the control; the add and remove methods treat a
            // null source as an empty list.
            imageItems.ItemsSource = null;
        }

        /// <summary>Lets the thumbnails go when the teaching window drops its thumbnail strip.</summary>
        public void Release()
        {
            DisposePic();
        }

        /// <summary>A picture added to the presentation joins the tiles.</summary>
        public void InputFileMessageEvent(string filePath)
        {
            // Dispatcher.Invoke runs the change on the UI thread and waits for it. The new tile is
            // appended at the end without re-sorting, and its name is not parsed as a number.
            Dispatcher.Invoke(() =>
            {
                List<ImageModel> list = new List<ImageModel>((imageItems.ItemsSource as IEnumerable<ImageModel>) ?? new List<ImageModel>());
                ImageModel image = new ImageModel();
                image.Id = System.IO.Path.GetFileNameWithoutExtension(filePath);
                image.Filepath = StaticFunctionHelper.GetBitmapImageFromPath(filePath);
                list.Add(image);
                imageItems.ItemsSource = list;
            });
        }

        /// <summary>A picture taken from the presentation leaves the tiles.</summary>
        public void UnInputFileMessageEvent(string filePath)
        {
            Dispatcher.Invoke(() =>
            {
                List<ImageModel> list = new List<ImageModel>((imageItems.ItemsSource as IEnumerable<ImageModel>) ?? new List<ImageModel>());
                // Matches on the name without extension, so every tile with that name is removed,
                // whatever its folder or extension.
                list.RemoveAll(image => image.Id == System.IO.Path.GetFileNameWithoutExtension(filePath));
                imageItems.ItemsSource = list;
            });
        }
    }
}
