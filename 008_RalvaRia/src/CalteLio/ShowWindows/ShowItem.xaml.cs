/*
 * Shows one picture or video tile, which can be enlarged into a view for drawing, zooming, panning
 * and rotating. Actions taken on the enlarged picture are not applied elsewhere by this control;
 * they are announced through events such as SendPenInfoEvent, and SetPenInfo builds strokes on the
 * InkCanvas from "down", "move" and "up" points. Every add or remove on the stroke collection goes
 * onto an undo stack, and a flag stops Undo and Redo from recording their own changes. SetImage
 * must run before zoom, rotation or pointer conversion, because it computes the fitted picture
 * size and initial canvas size from the bitmap and the primary screen. The scroll position is kept
 * as 0..1 rates, so it survives resizing and can be read back under each of the four rotation
 * angles.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Ink;
using RalvaRia.CalteLio.ShowWindows;
using RalvaRia.ObteRix;
using System.IO;
using RalvaRia.CalteLio.Tools;

namespace RalvaRia.CalteLio.ShowWindows
{
    /// <summary>
    /// 远程展台演示面板的画笔历史节点
    /// </summary>
    public enum StrokesHistoryNodeType
    {
        /// <summary>
        /// 笔迹添加历史
        /// </summary>
        Added,

        /// <summary>
        /// 笔迹删除历史
        /// </summary>
        Removed
    }

    /// <summary>
    /// 远程展台演示面板的一次轨迹变化历史记录
    /// </summary>
    public class StrokesHistoryNode
    {
        /// <summary>
        /// 获取或设置这次轨迹变更的历史记录类型
        /// </summary>
        public StrokesHistoryNodeType Type { get; private set; }

        /// <summary>
        /// 获取或设置这次轨迹变化所影响的轨迹集合
        /// </summary>
        public StrokeCollection Strokes { get; private set; }

        /// <summary>
        /// 初始化历史记录节点
        /// </summary>
        /// <param name="strokes">笔迹集合数据</param>
        /// <param name="type">历史记录类型</param>
        public StrokesHistoryNode(StrokeCollection strokes, StrokesHistoryNodeType type)
        {
            // The stored collection is the same object later added to or removed from the canvas
            // by Undo and Redo. Type decides the direction: an Added node is undone by removing
            // its strokes, and a Removed node by adding them back.
            Strokes = strokes;
            Type = type;
        }
    }

    /// <summary>
    /// ShowItem.xaml 的交互逻辑
    /// </summary>
    public partial class ShowItem : UserControl
    {
        /// <summary>
        /// Raised with this tile's number and true when a press and release on the small tile asks
        /// to enlarge it. It is raised with false when the close button is used outside
        /// single-picture mode.
        /// </summary>
        public delegate void ShowItemDegate(int no, bool scale);
        public event ShowItemDegate ShowItemEvent;
        /// <summary>
        /// The point's meaning depends on the action name. For "down", "move" and "up" it is in
        /// initial-canvas coordinates. For "scale" it is a fraction of the container size. For
        /// "undo", "clear" and "rotate" it is (0,0). Every call also carries the current Scale and
        /// the fitted picture size.
        /// </summary>
        public delegate void SendPenInfo(string type, Point pt, double scale, Size picsize);
        public event SendPenInfo SendPenInfoEvent;
        /// <summary>
        /// Raised by the tool buttons with "type", a colour name ("black" means selection) and the
        /// alpha text "255".
        /// </summary>
        public delegate void SendPenType(string type, string penColor, string penAlpha);
        public event SendPenType SendPenTypeEvent;
        /// <summary>
        /// Raised with -1 for the previous page and 1 for the next page.
        /// </summary>
        public delegate void TurnPage(int type);
        public event TurnPage TurnPageEvent;
        /// <summary>
        /// Raised with "close" or "min".
        /// </summary>
        public delegate void CloseAndMin(string type);
        public event CloseAndMin CloseAndMinEvent;
        /// <summary>
        /// Backing value for BigState. True means the tile is shown enlarged with the drawing
        /// tools.
        /// </summary>
        private bool _isbig = false;
        /// <summary>
        /// Tile number that is reported back through ShowItemEvent.
        /// </summary>
        public int m_no = 0;
        private BitmapImage m_pic = null;
        private BitmapImage m_medal_pic = null;
        /// <summary>
        /// True after SetVideo. While it is set, a click on the small tile does not enlarge it.
        /// </summary>
        private bool m_isvideo = false;
        /// <summary>
        /// Path handed to Process.Start by PlayVideo.
        /// </summary>
        private string m_videopath = "";

        private int _mainnum = 1;
        /// <summary>
        /// Picture size fitted inside the primary screen with its aspect ratio kept. SetImage and
        /// RotatePicture recompute it, and the zoomed container size is this size multiplied by
        /// Scale.
        /// </summary>
        private Size m_maximgsize;
        private bool _candraw = true;

        /// <summary>
        /// Lets other code block the press that starts a small-tile click.
        /// </summary>
        public bool m_canMouseDown = true;

        /// <summary>
        /// Backing value for Scale. The zoom buttons keep it between 1 and 5 in steps of 0.5, but
        /// SetScale stores whatever value it is given.
        /// </summary>
        private double scale = 1;

        SolidColorBrush m_transparent;

        SolidColorBrush m_BtnDownBlue;//按钮按下去蓝色
        SolidColorBrush m_BtnEnterBlue;//鼠标滑过蓝色

        /// <summary>
        /// When true, the close button raises CloseAndMinEvent("close") instead of
        /// ShowItemEvent(m_no, false).
        /// </summary>
        public bool m_bSingleShowBig = false;
        /// <summary>
        /// Holds one of 0, 90, 180 or 270. It chooses which offset formulas SetScale, GetCenterPt
        /// and the drag handler use.
        /// </summary>
        private int m_rotate_angle = 0;
        /// <summary>
        /// This transform is applied as a LayoutTransform, so at 90 and 270 degrees the layout
        /// itself swaps width and height. That swap is why the scroll code compares the container
        /// width against this control's height.
        /// </summary>
        RotateTransform m_rotateTransform;
        /// <summary>
        /// Canvas size recorded by SetImage. ConvertToInitSize maps pointer positions into this
        /// space whatever the current zoom is.
        /// </summary>
        private Size m_InitSize;
        /// <summary>
        /// Last point seen by SetPenInfo. It is used to drop "move" points that repeat the previous
        /// position.
        /// </summary>
        private Point m_cachept;
        public ShowItem( int no)
        {
            InitializeComponent();
            m_videopath = "";
            m_cachept = new Point(0, 0);
            m_no = no;
            m_history = new Stack<StrokesHistoryNode>();
            m_redoHistory = new Stack<StrokesHistoryNode>();
            // Subscribing here, before any stroke exists, means every later add or remove reaches
            // the history.
            m_drawcanvas.Strokes.StrokesChanged += StrokesChanged;
            m_drawgrid.Visibility = Visibility.Hidden;
            m_videogrid.Visibility = Visibility.Hidden;
            m_transparent = new SolidColorBrush(Colors.Transparent);

            m_BtnDownBlue = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 1, 120, 224));
            m_BtnEnterBlue = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 126, 206, 244));
            m_rotateTransform = new RotateTransform();            
            // The transform is attached once; afterwards only its Angle is changed.
            m_picContainer.LayoutTransform = m_rotateTransform;
        }

        public void ClearALl()
        {
            // Returns the tile to an empty state: no image, tools hidden, zoom and rotation reset,
            // and strokes and history cleared.
            m_image.Source = null;
            m_drawgrid.Visibility = Visibility.Hidden;
            m_bSingleShowBig = false;
            // Going through the Scale property also refreshes the percentage text.
            Scale = 1;
            m_rotate_angle = 0;
            m_rotateTransform.Angle = 0;
            ClearAllStrokes();
        }

        public void ClearAllStrokes()
        {
            // Clear raises StrokesChanged, which pushes a Removed node and empties the redo stack.
            // ClearHistory then discards everything, so a clear cannot be undone.
            m_drawcanvas.Strokes.Clear();
            ClearHistory();
            m_videogrid.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 设置当前页是否为当前的主页面
        /// </summary>
        public int m_mainnum
        {
            get
            {
                return _mainnum;
            }
            set
            {
                _mainnum = value;
                // SetScaleNum only hides the drawing tools, whatever number it is given.
                SetScaleNum(_mainnum);
            }
        }

        /// <summary>
        /// 设置当前的页面是否可以进行绘画
        /// </summary>
        public bool m_candraw
        {
            get
            {
                return _candraw;
            }
            set
            {
                _candraw = value;
                // Ink mode lets the InkCanvas draw local strokes, and None blocks them. Shrinking
                // the tile and closing it both set this to false.
                if (_candraw)
                {
                    m_drawcanvas.EditingMode = InkCanvasEditingMode.Ink; 
                }
                else
                {
                    m_drawcanvas.EditingMode = InkCanvasEditingMode.None;                    
                }
            }
        }

        /// <summary>
        /// 设置当前页面是否是单画面
        /// </summary>
        /// <param name="big"></param>
        public void SetShowBig(bool big)
        {
            m_bSingleShowBig = big;
        }

        /// <summary>
        /// 设置当前画框的大小是放大的还是缩小的
        /// </summary>
        public bool BigState
        {
            get
            {                
                return _isbig;
            }
            set
            {
                // Enlarging resets the canvas to an identity scale and shows the tools. Shrinking
                // turns off ink and hides the tools through SetScaleNum.
                if (value)
                {
                    //放大
                    ScaleTransform widthtransform = new ScaleTransform(1.0, 1.0);
                    m_drawcanvas.LayoutTransform = widthtransform;
                    m_drawgrid.Visibility = Visibility.Visible;
                }
                else
                {
                    //缩小
                    m_drawcanvas.EditingMode = InkCanvasEditingMode.None;
                    SetScaleNum(1);
                    m_candraw = false;
                }
                // The container is resized before _isbig changes. It is fitted to the picture when
                // enlarging, and sized to the tile when shrinking.
                ResetPicture(value);
                _isbig = value;
            }
        }

        /// <summary>
        /// 当前页的缩放值
        /// </summary>
        public Double Scale
        {
            get
            {
                return scale;
            }
            set
            {
                scale = value;
                // For example, a scale of 1.5 gives the text "150%". Dispatcher.Invoke lets this
                // setter run from a non-UI thread and updates the text synchronously.
                string _text = Math.Round(scale * 100).ToString();
                m_scaleText.Dispatcher.Invoke(delegate { m_scaleText.Text = _text + "%"; });
            }
        }

        /// <summary>
        /// 设置书写区域的状态
        /// </summary>
        /// <param name="num"></param>
        private void SetScaleNum(int num)
        {
            m_drawgrid.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 客户端向服务器传递手写的笔迹等,共三种情况
        /// </summary>
        /// <param name="control"></param>
        /// <param name="pt"></param>
        public void SetPenInfo(string control,Point pt)
        {
            // This is the count before anything is added here, so index - 1 is the most recently
            // added stroke.
            int index = m_drawcanvas.Strokes.Count; //获取到集合中轨迹的总数  
                                                    // 点包括压感信息  
            StylusPoint sp = new StylusPoint(pt.X, pt.Y);
            // A "down" point starts a new stroke. Its attributes are a clone of the current
            // defaults, so later colour changes do not recolour it.
            if (control.Equals("down"))
            {
                m_cachept.X = pt.X;
                m_cachept.Y = pt.Y;
                var strokeCollection = new StylusPointCollection();
                // 多个笔迹集合  
                strokeCollection.Add(sp);
                // 设置绘制轨迹笔的属性  
                DrawingAttributes da = m_drawcanvas.DefaultDrawingAttributes.Clone();
                Stroke newStroke = new Stroke(strokeCollection, da);
                // Adding the stroke raises StrokesChanged, so each stroke built here becomes one
                // undo step. Points appended to it later do not fire that event.
                m_drawcanvas.Strokes.Add(newStroke);
            }
            else if (control.Equals("move"))
            {
                //两个有效点之间添加轨迹  
                if (m_cachept.X != pt.X || m_cachept.Y != pt.Y)
                {
                    m_cachept.X = pt.X;
                    m_cachept.Y = pt.Y;
                    // The index check means a "move" before any stroke exists is ignored.
                    // Otherwise the point goes onto the last stroke in the collection.
                    if (index != 0)
                        m_drawcanvas.Strokes[index - 1].StylusPoints.Add(sp);
                }
            }
            else if (control.Equals("up"))
            {
                // The final point is appended without the duplicate check and is not cached.
                // Control strings other than "down", "move" and "up" do nothing.
                if (index != 0)
                    m_drawcanvas.Strokes[index - 1].StylusPoints.Add(sp);
            }
        }

        /// <summary>
        /// 获取当前的图片的角度，如果有的话
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private Rotation GetTurn(string type)
        {
            // Maps the EXIF Orientation description text to a decoder rotation. Any other
            // description leaves Rotate0.
            Rotation _type = Rotation.Rotate0;
            switch (type)
            {
                case "Bottom, right side (Rotate 180)":
                    _type = Rotation.Rotate180;
                    break;
                case "Right side, top (Rotate 90 CW)":
                    _type = Rotation.Rotate90;
                    break;
                case "Left side, bottom (Rotate 270 CW)":
                    _type = Rotation.Rotate270;
                    break;
            }
            return _type;
        }

        /// <summary>
        /// 设置图片的路径
        /// </summary>
        /// <param name="URL"></param>
        public void SetImage(string URL)
        {
            m_isvideo = false;
            // Rotation only takes effect if it is set between BeginInit and EndInit, which is why
            // the metadata is read in the middle.
            m_pic = new BitmapImage();
            m_pic.BeginInit();
            m_pic.UriSource = new Uri(URL, UriKind.Absolute);
            //查找图片拍摄方向，进行图片旋转设置
            IEnumerable<MetadataExtractor.Directory> directories = MetadataExtractor.ImageMetadataReader.ReadMetadata(URL);
            foreach (var itemdirector in directories)
            {
                // Only the Orientation tag in the IFD0 directory is used. If more than one
                // matches, the last one wins.
                if (itemdirector.Name.Equals("Exif IFD0"))
                {
                    foreach (var itemtag in itemdirector.Tags)
                    {
                        if (itemtag.Name.Equals("Orientation"))
                        {
                            m_pic.Rotation = GetTurn(itemtag.Description);
                        }
                    }
                }
            }
            m_pic.EndInit();
            // A newly loaded picture starts with the layout rotation cleared.
            m_rotateTransform.Angle = 0;
            m_image.Source = m_pic;

            // Drawing stays off until a pen colour is chosen.
            m_drawcanvas.EditingMode = InkCanvasEditingMode.None;
            // Example with a 1920×1080 screen and a 4000×3000 picture: width_scale is 0.48 and
            // height_scale is 0.36. Height is the limiting side, so the fit is 1440×1080. The
            // bitmap's Width and Height are device-independent sizes.
            double width_scale = SystemParameters.PrimaryScreenWidth / m_pic.Width;
            double height_scale = SystemParameters.PrimaryScreenHeight / m_pic.Height;
            if (width_scale >= height_scale)
            {
                m_maximgsize.Width = m_pic.Width * height_scale;
                m_maximgsize.Height = SystemParameters.PrimaryScreenHeight;
            }
            else
            {
                m_maximgsize.Width = SystemParameters.PrimaryScreenWidth;
                m_maximgsize.Height = m_pic.Height * width_scale;
            }
            // The canvas and the initial size both take the fitted size. RotatePicture changes the
            // fitted size later, but not these two.
            m_drawcanvas.Width = m_maximgsize.Width;
            m_drawcanvas.Height = m_maximgsize.Height;
            m_InitSize.Width = m_maximgsize.Width;
            m_InitSize.Height = m_maximgsize.Height;
            Console.WriteLine("画布尺寸" + m_drawcanvas.Width + "--" + m_drawcanvas.Height);
        }

        /// <summary>
        /// 点击关闭大图事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            // In single-picture mode the whole view is closed; otherwise the tile only asks to be
            // shrunk.
            if (m_bSingleShowBig)
            {
                if (CloseAndMinEvent != null)
                {
                    CloseAndMinEvent("close");
                }
            }
            else
            {
                if (ShowItemEvent != null)
                {
                    ShowItemEvent(m_no, false);
                }
            }
            // Whichever branch runs, the tools are hidden and drawing is turned off.
            m_drawgrid.Visibility = Visibility.Hidden;
            m_candraw = false;
        }

        /// <summary>
        /// 设置视频的路径
        /// </summary>
        /// <param name="path"></param>
        public void SetVideo(string path)
        {
            // Builds the thumbnail path by replacing the last extension with ".png". For
            // "clip.a.mp4" the parts are clip, a and mp4, which gives "clip.a.png". A path with no
            // dot gives just ".png".
            m_videopath = path;
            string img_path = "";
            string[] path_list = m_videopath.Split('.');
            for (int i = 0; i < path_list.Length - 1; i++)
            {
                if (i == 0)
                {
                    img_path = path_list[0];
                }
                else
                {
                    img_path = img_path + '.' + path_list[i];
                }
            }
            img_path += ".png";

            // If no thumbnail exists, SetImage is skipped and whatever image was shown before
            // stays.
            if (File.Exists(img_path))
            {
                SetImage(img_path);
            }

            // This flag is set after SetImage because SetImage clears it.
            m_isvideo = true;
            m_videogrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 点击播放视频
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickPlayVideo(object sender, RoutedEventArgs e)
        {
            PlayVideo();
        }

        /// <summary>
        /// 直接播放视频
        /// </summary>
        public void PlayVideo()
        {
            try
            {
                // The process name is read from the Process object that Start returns. Any
                // exception while starting or inspecting the process is caught and logged below.
                string playedprocessname = System.Diagnostics.Process.Start(m_videopath).ProcessName;//获取开启进程的进程名   
                if (playedprocessname != null && playedprocessname != "")
                {
                    // The window of the first process found under that name is brought to the
                    // front.
                    System.Diagnostics.Process[] ps = System.Diagnostics.Process.GetProcessesByName(playedprocessname);//通过进程名获得该进程  
                    if (ps.Length > 0)
                        WindowsAPI.Win32APIS.SwitchToThisWindow(ps[0].MainWindowHandle, true);//将这个进程调到前台  
                }
            }
            catch (Exception vex)
            {
                RalvaRia.ObteRix.InfoLog.write("播放视频失败" + vex.Message,true);
            }
        }

        /// <summary>
        /// 设置画笔的颜色
        /// </summary>
        /// <param name="pen"></param>
        public void SetPenColor(string pen)
        {
            // The palette is hidden first. "black" switches to selection mode with no ink; the
            // three colours switch to ink and set the shade. Any other string changes only the
            // palette visibility.
            m_penceilsGrid.Visibility = Visibility.Hidden;
            switch (pen)
            {
                case "black":
                    m_drawcanvas.EditingMode = InkCanvasEditingMode.None;
                    m_candraw = false;
                    m_choosebtn.Background = m_BtnDownBlue;
                    m_pencil.Background = m_transparent;
                    break;
                case "red":
                    m_drawcanvas.EditingMode = InkCanvasEditingMode.Ink;
                    m_candraw = true;
                    m_pencil.Background = m_BtnDownBlue;
                    m_choosebtn.Background = m_transparent;
                    // Only DefaultDrawingAttributes change here, so strokes already drawn keep
                    // their own colour.
                    m_drawcanvas.DefaultDrawingAttributes.Color = System.Windows.Media.Color.FromArgb(255, 255, 116, 95);
                    break;
                case "green":
                    m_drawcanvas.EditingMode = InkCanvasEditingMode.Ink;
                    m_candraw = true;
                    m_pencil.Background = m_BtnDownBlue;
                    m_choosebtn.Background = m_transparent;
                    m_drawcanvas.DefaultDrawingAttributes.Color = System.Windows.Media.Color.FromArgb(255, 140, 208, 75);
                    break;
                case "blue":
                    m_drawcanvas.EditingMode = InkCanvasEditingMode.Ink;
                    m_candraw = true;
                    m_pencil.Background = m_BtnDownBlue;
                    m_choosebtn.Background = m_transparent;
                    m_drawcanvas.DefaultDrawingAttributes.Color = System.Windows.Media.Color.FromArgb(255, 99, 153, 238);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 用户手签文档改变事件的历史记录
        /// </summary>
        private readonly Stack<StrokesHistoryNode> m_history;

        /// <summary>
        /// 用户手签文档改变事件的重做记录
        /// </summary>
        private readonly Stack<StrokesHistoryNode> m_redoHistory;

        /// <summary>
        /// 是否忽略手签墨迹变化
        /// </summary>
        private bool m_ignoreStrokesChange;

        /// <summary>
        /// 将指定的笔迹集合信息添加到历史记录中
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="node"></param>
        private static void Push(Stack<StrokesHistoryNode> collection, StrokesHistoryNode node)
        {
            collection.Push(node);
        }

        /// <summary>
        /// 将指定的笔迹信息从记录中删除
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        private static StrokesHistoryNode Pop(Stack<StrokesHistoryNode> collection)
        {
            // Returns null on an empty stack instead of throwing. Undo and Redo check the count
            // first anyway.
            return collection.Count == 0 ? null : collection.Pop();
        }

        /// <summary>
        /// 查询历史记录中是否有数据
        /// </summary>
        /// <returns></returns>
        private bool CanUndo()
        {
            return m_history.Count != 0;
        }

        /// <summary>
        /// 查询以前的新增和修改笔迹集合中是否有记录
        /// </summary>
        /// <returns></returns>
        private bool CanRedo()
        {
            return m_redoHistory.Count != 0;
        }

        /// <summary>
        /// 清空所有的用户笔迹新增和修改记录
        /// </summary>
        /// <param name="collection"></param>
        private void ClearHistory(Stack<StrokesHistoryNode> collection)
        {
            // The null-conditional call makes a null stack a no-op.
            collection?.Clear();
        }

        /// <summary>
        /// 处理用户手签文档事件改变信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StrokesChanged(object sender, StrokeCollectionChangedEventArgs e)
        {
            if (m_ignoreStrokesChange)
                return;

            // One event can carry both added and removed strokes, for example a replace. They are
            // pushed Added then Removed, so Undo reverses the removal first.
            if (e.Added.Count != 0)
                Push(m_history, new StrokesHistoryNode(e.Added, StrokesHistoryNodeType.Added));
            if (e.Removed.Count != 0)
                Push(m_history, new StrokesHistoryNode(e.Removed, StrokesHistoryNodeType.Removed));

            // Any change made by the user or by SetPenInfo makes the redo steps stale, so they are
            // dropped.
            ClearHistory(m_redoHistory);
        }

        /// <summary>
        /// 涂鸦撤销操作
        /// </summary>
        public void Undo()
        {
            if (!CanUndo())
                return;

            StrokesHistoryNode node = Pop(m_history);
            // The flag is raised so that applying the inverse is not itself recorded.
            m_ignoreStrokesChange = true;

            // StrokeCollection.Remove throws if any stroke in the node is no longer on the canvas.
            if (node.Type == StrokesHistoryNodeType.Added)
                m_drawcanvas.Strokes.Remove(node.Strokes);
            else
                m_drawcanvas.Strokes.Add(node.Strokes);

            m_ignoreStrokesChange = false;
            // The undone node moves onto the redo stack, so Redo can reapply it in the same
            // direction it was first recorded.
            Push(m_redoHistory, node);
        }

        /// <summary>
        /// 涂鸦的重做操作
        /// </summary>
        public void Redo()
        {
            if (!CanRedo())
                return;

            StrokesHistoryNode node = Pop(m_redoHistory);
            m_ignoreStrokesChange = true;

            // Redo applies the node's original direction: an Added node adds its strokes, and a
            // Removed node removes them.
            if (node.Type == StrokesHistoryNodeType.Added)
                m_drawcanvas.Strokes.Add(node.Strokes);
            else
                m_drawcanvas.Strokes.Remove(node.Strokes);

            m_ignoreStrokesChange = false;
            // Returning the node to the undo stack keeps repeated Undo and Redo symmetric.
            Push(m_history, node);
        }

        /// <summary>
        /// 清空历史记录
        /// </summary>
        private void ClearHistory()
        {
            // Empties both stacks. ClearAllStrokes calls this right after clearing the canvas.
            ClearHistory(m_history);
            ClearHistory(m_redoHistory);
        }

        //////////////////////////////////////////////
        // 以下为图片缩放展台上画笔时需要处理的事件

        /// <summary>
        /// 点击撤销
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickUndoBtn(object sender, RoutedEventArgs e)
        {
            // Undoes locally, then announces "undo" with a (0,0) point.
            Undo();
            if (SendPenInfoEvent != null)
            {
                SendPenInfoEvent("undo", new Point(0, 0), Scale, m_maximgsize);
            }
        }

        /// <summary>
        /// 点击重做
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickRedoBtn(object sender, RoutedEventArgs e)
        {
            Redo();
        }

        /// <summary>
        /// 点击清空画布
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickClearBtn(object sender, RoutedEventArgs e)
        {
            // Clears locally, including history, then announces "clear".
            ClearAllStrokes();
            if (SendPenInfoEvent != null)
            {
                SendPenInfoEvent("clear", new Point(0, 0), Scale, m_maximgsize);
            }
        }

        /// <summary>
        /// 点击选择笔动作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickChooseBtn(object sender, RoutedEventArgs e)
        {
            // Switches to selection mode and announces a "black" pen. Each of the four tool
            // buttons also sets the shared TcpServerTool m_type to the same "control_choose"
            // value.
            SetPenColor("black");
            if (SendPenTypeEvent != null)
            {
                SendPenTypeEvent("type", "black", "255");
            }
            TcpServerTool.m_tcpservertool.m_type = "control_choose";
        }

        /// <summary>
        /// 点击红色画笔
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickRedBtn(object sender, RoutedEventArgs e)
        {
            // Same as the selection button, but with the red shade and ink mode.
            SetPenColor("red");
            if (SendPenTypeEvent != null)
            {
                SendPenTypeEvent("type", "red", "255");
            }
            TcpServerTool.m_tcpservertool.m_type = "control_choose";
        }

        /// <summary>
        /// 点击绿色画笔
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickGreenBtn(object sender, RoutedEventArgs e)
        {
            SetPenColor("green");
            if (SendPenTypeEvent != null)
            {
                SendPenTypeEvent("type", "green", "255");
            }
            TcpServerTool.m_tcpservertool.m_type = "control_choose";
        }

        /// <summary>
        /// 点击蓝色画笔
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickBlueBtn(object sender, RoutedEventArgs e)
        {
            SetPenColor("blue");
            if (SendPenTypeEvent != null)
            {
                SendPenTypeEvent("type", "blue", "255");
            }
            TcpServerTool.m_tcpservertool.m_type = "control_choose";
        }

        /// <summary>
        /// 鼠标左键按下设置为鼠标按下状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftBtnDown(object sender, MouseButtonEventArgs e)
        {
            // A press on the small tile is recorded only when the tile is not enlarged, is not a
            // video, and presses are allowed.
            if (BigState)
            {
                return;
            }
            if (m_isvideo)
            {
                return;
            }
            if (!m_canMouseDown)
            {
                return;
            }
            // Together with m_bisdown, this flag lets OnMouseLeftBtnUp tell a plain click apart
            // from other input.
            m_bismove = false;
            m_bisdown = true;
            // Windows Forms MousePosition is in screen pixels. The control's left and top margins
            // are subtracted from it.
            m_mousetoform.X = System.Windows.Forms.Control.MousePosition.X - this.Margin.Left;
            m_mousetoform.Y = System.Windows.Forms.Control.MousePosition.Y - this.Margin.Top;
        }

        private bool m_bismove;
        private bool m_bisdown;
        private Point m_mousetoform;

        /// <summary>
        /// 设置当前画面的奖章图片
        /// </summary>
        /// <param name="state"></param>
        public void onSetMedal(string state)
        {
            // "0" removes the medal image, "1" to "5" load the matching embedded image, and any
            // other value leaves it unchanged.
            switch (state)
            {
                case "0":
                    m_medalImage.Source = null;
                    break;
                case "1":
                    m_medalImage.Source = StaticFunctionHelper.BitmapToBitmapImageWithAlpha(RalvaRia.Properties.Resources.score1);
                    break;
                case "2":
                    m_medalImage.Source = StaticFunctionHelper.BitmapToBitmapImageWithAlpha(RalvaRia.Properties.Resources.score2);
                    break;
                case "3":
                    m_medalImage.Source = StaticFunctionHelper.BitmapToBitmapImageWithAlpha(RalvaRia.Properties.Resources.score3);
                    break;
                case "4":
                    m_medalImage.Source = StaticFunctionHelper.BitmapToBitmapImageWithAlpha(RalvaRia.Properties.Resources.score4);
                    break;
                case "5":
                    m_medalImage.Source = StaticFunctionHelper.BitmapToBitmapImageWithAlpha(RalvaRia.Properties.Resources.score5);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 鼠标手势在画布中按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseDownCanvas(object sender, MouseButtonEventArgs e)
        {
            if (BigState)
            {
                // The pen is marked down whenever the tile is enlarged, even with drawing off.
                // Only the point announcement depends on m_candraw. Local ink is drawn by the
                // InkCanvas itself.
                m_penisdown = true;
                if (m_candraw)
                {
                    // The position is taken relative to the zoomed container and scaled back to
                    // initial-canvas coordinates, so the receiver gets the same point at any zoom.
                    Point pt = ConvertToInitSize(e.GetPosition(m_picContainer));
                    Console.WriteLine("当前鼠标的点下下的坐标2--");
                    if (SendPenInfoEvent != null)
                    {
                        SendPenInfoEvent("down", new Point(pt.X, pt.Y), Scale, m_maximgsize);
                    }
                }
            }
        }

        /// <summary>
        /// 鼠标手势在画布中移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseMoveCanvas(object sender, MouseEventArgs e)
        {
            // A point is announced only while enlarged, pen down and drawing enabled.
            if (BigState)
            {
                if (m_penisdown)
                {
                    if (m_candraw)
                    {
                        Point pt = ConvertToInitSize(e.GetPosition(m_picContainer));
                        Console.WriteLine("当前鼠标的移动后的坐标2--");
                        if (SendPenInfoEvent != null)
                        {
                            SendPenInfoEvent("move", new Point(pt.X, pt.Y), Scale, m_maximgsize);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Example: with an initial size of 1440×1080 and the container zoomed to 2880×2160, the
        /// point (1000,500) becomes (500,250). The container needs an explicit Width and Height;
        /// ResetPicture, ScaleImage and RotatePicture set them.
        /// </summary>
        private Point ConvertToInitSize(Point pt)
        {
            Point retpt = new Point();
            retpt.X = pt.X * m_InitSize.Width / m_picContainer.Width;
            retpt.Y = pt.Y * m_InitSize.Height / m_picContainer.Height;
            return retpt;
        }

        /// <summary>
        /// Set by a canvas press and cleared by the left button release while enlarged. It gates
        /// the "move" announcements.
        /// </summary>
        private bool m_penisdown = false;

        /// <summary>
        /// 鼠标离开画布界面手势升起事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftBtnUp(object sender, MouseButtonEventArgs e)
        {
            // While enlarged, releasing ends the pen and announces "up". Otherwise the release may
            // complete a click on the small tile.
            if (BigState)
            {
                m_penisdown = false;
                if (m_candraw)
                {
                    Point pt = ConvertToInitSize(e.GetPosition(m_picContainer));
                    Console.WriteLine("当前鼠标的抬起的坐标2--");
                    if (SendPenInfoEvent != null)
                    {
                        SendPenInfoEvent("up", new Point(pt.X, pt.Y), Scale, m_maximgsize);
                    }
                }
            }
            else
            {
                if (m_isvideo)
                {
                    return;
                }
                // A click counts only if a press was recorded and no move was flagged. It shows
                // the tools and asks for this tile to be enlarged.
                if (m_bisdown && !m_bismove)
                {
                    m_drawgrid.Visibility = Visibility.Visible;
                    if (ShowItemEvent != null)
                    {
                        ShowItemEvent(m_no, true);
                    }
                }
                // The press state is cleared after every small-tile release, so the next click
                // needs a fresh press.
                m_bisdown = false;
                return;
            }
        }

        private void MainGridBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // The comparison is between brush instances, so a button showing the shared
                // pressed brush keeps it. A sender that is not a Button throws, and that is
                // logged.
                if ((sender as Button).Background != m_BtnDownBlue)
                {
                    (sender as Button).Background = m_BtnEnterBlue;
                }
            }
            catch (Exception vex)
            {
                RalvaRia.ObteRix.InfoLog.write("点击上一页按钮异常" + vex.Message,true);
            }
        }

        private void MainGridBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // Only the hover brush is turned back to transparent, so the pressed highlight
                // survives the pointer leaving.
                if ((sender as Button).Background == m_BtnEnterBlue)
                {
                    (sender as Button).Background = m_transparent;
                }
            }
            catch (Exception vex)
            {
                RalvaRia.ObteRix.InfoLog.write("点击下一页按钮异常" + vex.Message,true);
            }
        }

        /// <summary>
        /// 点击上一页，上一页下一页只在视角中控制，发起控制信令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onPrePage(object sender, RoutedEventArgs e)
        {
            // If drawing is on, selection mode is chosen first, which also announces the pen type,
            // and then the previous page is requested.
            if (m_candraw)
            {
                OnMouseClickChooseBtn(null, null);
            }
            if (TurnPageEvent != null)
            {
                TurnPageEvent(-1);
            }
        }

        /// <summary>
        /// 点击下一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onNextPage(object sender, RoutedEventArgs e)
        {
            // Same as the previous-page handler, but requests the next page with 1.
            if (m_candraw)
            {
                OnMouseClickChooseBtn(null, null);
            }
            if (TurnPageEvent != null)
            {
                TurnPageEvent(1);
            }
        }

        /// <summary>
        /// 设置当前画面的页码数量
        /// </summary>
        /// <param name="curPage"></param>
        /// <param name="totalPage"></param>
        public void SetPageIndex(int curPage, int totalPage)
        {
            // Invoke lets this run from another thread. For example, 3 and 10 show "3/10".
            m_pageindex.Dispatcher.Invoke(delegate {
                m_pageindex.Text = curPage.ToString() + "/" + totalPage.ToString(); ;
            });
        }

        /// <summary>
        /// 当前的展台的缩放状态状态，该函数执行在发送端
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onScalePlus(object sender, RoutedEventArgs e)
        {
            // Zoom rises in steps of 0.5 up to 5. At 4.5 it goes to 5, and at 5 nothing happens.
            if (Scale >= 5)
            {
                return;
            }
            Scale += 0.5;
            if (Scale > 5) Scale = 5;
            ScaleImage(Scale);

            // The view centre is sent as a fraction of the container. Example: a centre x of 1440
            // in a container 2880 wide sends 0.5.
            Point pt = GetCenterPt();
            Point relpt = new Point(pt.X / m_picContainer.Width,
                pt.Y / m_picContainer.Height);
            if (SendPenInfoEvent != null)
            {
                SendPenInfoEvent("scale", relpt, Scale, m_maximgsize);
            }
        }

        /// <summary>
        /// 点击展台缩小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onScaleMinus(object sender, RoutedEventArgs e)
        {
            // Zoom falls in steps of 0.5 down to 1. At 1 nothing happens.
            if (Scale <= 1)
            {
                return;
            }
            Scale -= 0.5;
            if (Scale < 1) Scale = 1;
            ScaleImage(Scale);

            Point pt = GetCenterPt();
            Point relpt = new Point(pt.X / m_picContainer.Width,
                pt.Y / m_picContainer.Height);
            if (SendPenInfoEvent != null)
            {
                SendPenInfoEvent("scale", relpt, Scale, m_maximgsize);
            }
        }

        /// <summary>
        /// 展台的缩放控制
        /// </summary>
        /// <param name="scale"></param>
        private void ScaleImage(double scale)
        {
            // The current offset rates are captured before the resize and reapplied after it. A
            // view scrolled halfway, rate 0.5, stays halfway at the new zoom.
            GetOffSetRate();
            m_picContainer.Width = m_maximgsize.Width * scale;
            m_picContainer.Height = m_maximgsize.Height * scale;    //缩放展台的尺寸
            SetOffSetByRate();
        }

        /// <summary>
        /// 设置当前的展台缩放状态
        /// </summary>
        /// <param name="scale"></param>
        /// <param name="scale_x"></param>
        /// <param name="scale_y"></param>
        public void SetScale(double scale, double scale_x, double scale_y)
        {
            // Applies a zoom and a centre fraction received from elsewhere, only while enlarged.
            // The fraction becomes an absolute centre; half the visible extent is subtracted to
            // get the top-left; dividing by the scrollable range gives the rate.
            if (!BigState)
                return;
            Scale = scale;
            ScaleImage(scale);
            // Example at 0°: container 2880×2160, view 1920×1080, scale_x 0.5. Then left_x is
            // 1440, x is 1440 - 960 = 480, and hOffSetRate is 480 / (2880 - 1920) = 0.5.
            double left_x = scale_x * m_picContainer.Width;
            double top_y = scale_y * m_picContainer.Height;
            double x = 0;
            double y = 0;
            if (m_rotate_angle == 90 || m_rotate_angle == 270)
            {
                // At 90° and 270° the layout swaps sides, so the container width is measured
                // against this control's height and the container height against its width.
                x = left_x - (m_picContainer.Width > this.Height ? this.Height : m_picContainer.Width) / 2;
                y = top_y - (m_picContainer.Height > this.Width ? this.Width : m_picContainer.Height) / 2;

                if (m_rotate_angle == 90)
                {
                    if (this.Height >= m_picContainer.Width)
                    {
                        // When the view is at least as large as the container on that axis, there
                        // is nothing to scroll and the rate is 0.
                        vOffSetRate = 0;
                    }
                    else
                    {
                        vOffSetRate = (x) / (m_picContainer.Width - this.Height);
                    }
                    if (this.Width >= m_picContainer.Height)
                    {
                        hOffSetRate = 0;
                    }
                    else
                    {
                        // At 90° the picture's vertical axis runs opposite to the horizontal
                        // scroll, hence 1 minus the fraction. At 270° the inversion moves to the
                        // other axis.
                        hOffSetRate = 1 - (y) / (m_picContainer.Height - this.Width);
                    }
                }
                else
                {
                    if (this.Height >= m_picContainer.Width)
                    {
                        vOffSetRate = 0;
                    }
                    else
                    {
                        vOffSetRate = 1 - (x) / (m_picContainer.Width - this.Height);
                    }
                    if (this.Width >= m_picContainer.Height)
                    {
                        hOffSetRate = 0;
                    }
                    else
                    {
                        hOffSetRate = (y) / (m_picContainer.Height - this.Width);
                    }
                }
            }
            else
            {
                // At 0° and 180° the sides are not swapped. At 180° both rates are inverted
                // because both scroll directions run against picture coordinates.
                x = left_x - (m_picContainer.Width > this.Width ? this.Width : m_picContainer.Width) / 2;
                y = top_y - (m_picContainer.Height > this.Height ? this.Height : m_picContainer.Height) / 2;

                if (m_rotate_angle == 0)
                {
                    if (this.Width >= m_picContainer.Width)
                    {
                        hOffSetRate = 0;
                    }
                    else
                    {
                        hOffSetRate = (x) / (m_picContainer.Width - this.Width);
                    }
                    if (this.Height >= m_picContainer.Height)
                    {
                        vOffSetRate = 0;
                    }
                    else
                    {
                        vOffSetRate = (y) / (m_picContainer.Height - this.Height);
                    }

                }
                else
                {
                    if (this.Width >= m_picContainer.Width)
                    {
                        hOffSetRate = 0;
                    }
                    else
                    {
                        hOffSetRate = 1 - (x) / (m_picContainer.Width - this.Width);
                    }
                    if (this.Height >= m_picContainer.Height)
                    {
                        vOffSetRate = 0;
                    }
                    else
                    {
                        vOffSetRate = 1 - (y) / (m_picContainer.Height - this.Height);
                    }
                }
            }
            // The ScrollViewer coerces offsets into range, so a centre near an edge cannot scroll
            // past it.
            SetOffSetByRate();
        }

        /// <summary>
        /// 鼠标左键点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_viewbox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging starts only while enlarged. Positions are relative to this control, and the
            // hand cursor is shown during the drag.
            if (!BigState)
                return;
            Point pt = e.GetPosition(this);
            m_mousePositionX = pt.X;
            m_mousePositionY = pt.Y;
            this.Cursor = Cursors.Hand;
            isMouseDown = true;
        }

        /// <summary>
        /// 点击拖动，只有在放大模式下才有效果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_viewbox_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
                return;
            if (isMouseDown)
            {
                Point pt = e.GetPosition(this);
                // The scroll moves by the negated delta. Dragging 30 units right lowers the
                // horizontal offset by 30, so the content follows the pointer.
                double deltaX = pt.X - m_mousePositionX;
                double deltaY = pt.Y - m_mousePositionY;
                m_mousePositionX = pt.X;
                m_mousePositionY = pt.Y;
                PictureMove(deltaX, deltaY);
                Point center = GetCenterPt();
                Point relativerpos = new Point();
                // Works out the centre fraction to announce. When the view sits exactly at a
                // scroll edge, rate 0 or 1, it sends 0.1 or 0.9 instead of the exact centre. Which
                // rate and which end apply depends on the angle.
                if (m_rotate_angle == 0)
                {
                    //控制当前位置的缩放位置
                    if (m_scrollViewer.ScrollableWidth > 0 && hOffSetRate == 0)
                    {
                        relativerpos.X = 0.1;
                    }
                    else if (m_scrollViewer.ScrollableWidth > 0 && hOffSetRate == 1)
                    {
                        relativerpos.X = 0.9;
                    }
                    else
                    {
                        relativerpos.X = center.X / m_picContainer.Width;
                    }
                    if (m_scrollViewer.ScrollableHeight > 0 && vOffSetRate == 0)
                    {
                        relativerpos.Y = 0.1;
                    }
                    else if (m_scrollViewer.ScrollableHeight > 0 && vOffSetRate == 1)
                    {
                        relativerpos.Y = 0.9;
                    }
                    else
                    {
                        relativerpos.Y = center.Y / m_picContainer.Height;
                    }
                }
                else if (m_rotate_angle == 90)
                {
                    // At 90° the announced X follows the vertical scroll. The horizontal scroll
                    // maps to Y with its ends swapped.
                    if (m_scrollViewer.ScrollableHeight > 0 && vOffSetRate == 0)
                    {
                        relativerpos.X = 0.1;
                    }
                    else if (m_scrollViewer.ScrollableHeight > 0 && vOffSetRate == 1)
                    {
                        relativerpos.X = 0.9;
                    }
                    else
                    {
                        relativerpos.X = center.X / m_picContainer.Width;
                    }
                    if (m_scrollViewer.ScrollableWidth > 0 && hOffSetRate == 1)
                    {
                        relativerpos.Y = 0.1;
                    }
                    else if (m_scrollViewer.ScrollableWidth > 0 && hOffSetRate == 0)
                    {
                        relativerpos.Y = 0.9;
                    }
                    else
                    {
                        relativerpos.Y = center.Y / m_picContainer.Height;
                    }
                }
                else if (m_rotate_angle == 180)
                {
                    // At 180° both axes keep their own scroll bar, but each edge maps to the
                    // opposite end.
                    if (m_scrollViewer.ScrollableWidth > 0 && hOffSetRate == 1)
                    {
                        relativerpos.X = 0.1;
                    }
                    else if (m_scrollViewer.ScrollableWidth > 0 && hOffSetRate == 0)
                    {
                        relativerpos.X = 0.9;
                    }
                    else
                    {
                        relativerpos.X = center.X / m_picContainer.Width;
                    }
                    if (m_scrollViewer.ScrollableHeight > 0 && vOffSetRate == 1)
                    {
                        relativerpos.Y = 0.1;
                    }
                    else if (m_scrollViewer.ScrollableHeight > 0 && vOffSetRate == 0)
                    {
                        relativerpos.Y = 0.9;
                    }
                    else
                    {
                        relativerpos.Y = center.Y / m_picContainer.Height;
                    }
                }
                else if (m_rotate_angle == 270)
                {
                    // At 270° X follows the vertical scroll with its ends reversed, and Y follows
                    // the horizontal scroll in its own order.
                    if (m_scrollViewer.ScrollableHeight > 0 && vOffSetRate == 1)
                    {
                        relativerpos.X = 0.1;
                    }
                    else if (m_scrollViewer.ScrollableHeight > 0 && vOffSetRate == 0)
                    {
                        relativerpos.X = 0.9;
                    }
                    else
                    {
                        relativerpos.X = center.X / m_picContainer.Width;
                    }
                    if (m_scrollViewer.ScrollableWidth > 0 && hOffSetRate == 0)
                    {
                        relativerpos.Y = 0.1;
                    }
                    else if (m_scrollViewer.ScrollableWidth > 0 && hOffSetRate == 1)
                    {
                        relativerpos.Y = 0.9;
                    }
                    else
                    {
                        relativerpos.Y = center.Y / m_picContainer.Height;
                    }
                }
                if (SendPenInfoEvent != null)
                {
                    // A "scale" message is sent on every drag step, even though the zoom itself is
                    // unchanged.
                    SendPenInfoEvent("scale", relativerpos, Scale, m_maximgsize);
                }
            }
        }

        /// <summary>
        /// 鼠标左键抬起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_viewbox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing ends the drag. This handler does not check BigState.
            isMouseDown = false;
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 图片的移动
        /// </summary>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        public void PictureMove(double dx, double dy)
        {
            // Scrolls by the negated delta, then refreshes the rates so a later zoom keeps the new
            // position.
            if (dx != 0)
            {
                m_scrollViewer.ScrollToHorizontalOffset(m_scrollViewer.HorizontalOffset - dx);
            }
            if (dy != 0)
            {
                m_scrollViewer.ScrollToVerticalOffset(m_scrollViewer.VerticalOffset - dy);
            }
            GetOffSetRate();
        }

        private void OnMinSize(object sender, RoutedEventArgs e)
        {
            if (CloseAndMinEvent != null)
            {
                CloseAndMinEvent("min");
            }
        }

        private void onClose(object sender, RoutedEventArgs e)
        {
            if (CloseAndMinEvent != null)
            {
                CloseAndMinEvent("close");
            }
        }

        private void onClickPenBtn(object sender, RoutedEventArgs e)
        {
            // Shows or hides the pen palette. SetPenColor hides it again once a colour is chosen.
            if (m_penceilsGrid.Visibility == Visibility.Visible)
            {
                m_penceilsGrid.Visibility = Visibility.Hidden;
            }
            else
            {
                m_penceilsGrid.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 获取当前中心位置,考虑旋转后变化
        /// </summary>
        /// <returns></returns>
        private Point GetCenterPt()
        {
            // Reverses SetScale's formulas: each rate becomes an offset over the scrollable range,
            // and half the visible extent is added. Example at 0°: container 2880, view 1920, rate
            // 0.5 gives offset 480 and centre 960 + 480 = 1440.
            double x = 0;
            double y = 0;
            double x2 = 0;
            double y2 = 0;
            if (m_rotate_angle == 90 || m_rotate_angle == 270)
            {
                if (m_rotate_angle == 90)
                {
                    if (this.Height >= m_picContainer.Width)
                    {
                        x = 0;
                    }
                    else
                    {
                        x = (m_picContainer.Width - this.Height) * vOffSetRate;
                    }
                    if (this.Width >= m_picContainer.Height)
                    {
                        y = 0;
                    }
                    else
                    {
                        y = (m_picContainer.Height - this.Width) * (1 - hOffSetRate);
                    }
                }
                else
                {
                    if (this.Height >= m_picContainer.Width)
                    {
                        x = 0;
                    }
                    else
                    {
                        x = (m_picContainer.Width - this.Height) * (1 - vOffSetRate);
                    }
                    if (this.Width >= m_picContainer.Height)
                    {
                        y = 0;
                    }
                    else
                    {
                        y = (m_picContainer.Height - this.Width) * hOffSetRate;
                    }
                }
                // The visible extent is the smaller of the container and the view. At 90° and 270°
                // the control's height pairs with the container width.
                x2 = (m_picContainer.Width > this.Height ? this.Height : m_picContainer.Width) / 2 + x;
                y2 = (m_picContainer.Height > this.Width ? this.Width : m_picContainer.Height) / 2 + y;
            }
            else//0 180
            {
                if (m_rotate_angle == 0)
                {
                    if (this.Width >= m_picContainer.Width)
                    {
                        x = 0;
                    }
                    else
                    {
                        x = (m_picContainer.Width - this.Width) * hOffSetRate;
                    }
                    if (this.Height >= m_picContainer.Height)
                    {
                        y = 0;
                    }
                    else
                    {
                        y = (m_picContainer.Height - this.Height) * vOffSetRate;
                    }
                }
                else
                {
                    if (this.Width >= m_picContainer.Width)
                    {
                        x = 0;
                    }
                    else
                    {
                        x = (m_picContainer.Width - this.Width) * (1 - hOffSetRate);
                    }
                    if (this.Height >= m_picContainer.Height)
                    {
                        y = 0;
                    }
                    else
                    {
                        y = (m_picContainer.Height - this.Height) * (1 - vOffSetRate);
                    }
                }
                x2 = (m_picContainer.Width > this.Width ? this.Width : m_picContainer.Width) / 2 + x;
                y2 = (m_picContainer.Height > this.Height ? this.Height : m_picContainer.Height) / 2 + y;
            }
            return new Point(x2, y2);
        }

        private double m_mousePositionX = 0;
        private double m_mousePositionY = 0;
        private double hOffSetRate = 0;
        private double vOffSetRate = 0;
        private bool isMouseDown = false;

        /// <summary>
        /// 根据偏移比例设置偏移
        /// </summary>
        private void SetOffSetByRate()
        {
            // UpdateLayout forces measure and arrange, so ScrollableWidth and ScrollableHeight
            // reflect the new container size before rates become offsets. Without it, the old
            // extent would be used.
            this.UpdateLayout();
            // An axis with nothing to scroll keeps its current offset.
            if (m_scrollViewer.ScrollableWidth > 0)
            {
                double hOffSet = hOffSetRate * m_scrollViewer.ScrollableWidth;
                m_scrollViewer.ScrollToHorizontalOffset(hOffSet);
            }
            if (m_scrollViewer.ScrollableHeight > 0)
            {
                double vOffSet = vOffSetRate * m_scrollViewer.ScrollableHeight;
                m_scrollViewer.ScrollToVerticalOffset(vOffSet);
            }
        }

        /// <summary>
        /// 获取偏移与偏移最大值的比例
        /// </summary>
        private void GetOffSetRate()
        {
            // Example: a horizontal offset of 300 with 960 scrollable gives a rate of 0.3125. When
            // an axis cannot scroll, its previous rate is kept rather than reset.
            if (m_scrollViewer.ScrollableWidth > 0)
            {
                hOffSetRate = m_scrollViewer.HorizontalOffset / m_scrollViewer.ScrollableWidth;
            }
            if (m_scrollViewer.ScrollableHeight > 0)
            {
                vOffSetRate = m_scrollViewer.VerticalOffset / m_scrollViewer.ScrollableHeight;
            }
        }

        /// <summary>
        /// 重置放大和缩小状态的图片尺寸
        /// </summary>
        /// <param name="isbig"></param>
        public void ResetPicture(bool isbig)
        {
            // Zoom returns to 1. Enlarged, the container takes the fitted picture size; otherwise
            // it takes the tile's own size, swapped at 90° and 270° because of the layout
            // rotation.
            Scale = 1;
            m_picContainer.Dispatcher.Invoke(delegate {

                if (isbig)
                {
                    m_picContainer.Width = m_maximgsize.Width;
                    m_picContainer.Height = m_maximgsize.Height;
                }
                else
                {
                    if (m_rotate_angle == 90 || m_rotate_angle == 270)
                    {
                        m_picContainer.Width = Height;
                        m_picContainer.Height = Width;
                    }
                    else
                    {
                        m_picContainer.Width = Width;
                        m_picContainer.Height = Height;
                    }
                }
            });
        }

        public void RotatePicture()
        {
            // The angle advances by 90 and wraps from 270 back to 0. Zoom is reset, and m_pic must
            // already be loaded by SetImage.
            Scale = 1;
            m_rotate_angle += 90;
            if (m_rotate_angle >= 360)
            {
                m_rotate_angle = 0;
            }
            m_rotateTransform.Angle = m_rotate_angle;
            if (m_rotate_angle == 90 || m_rotate_angle == 270)
            {
                //旋转后图片的宽度变小，高度变大，重新调整展台尺寸
                double width_scale = SystemParameters.PrimaryScreenHeight / m_pic.Width;
                double height_scale = SystemParameters.PrimaryScreenWidth / m_pic.Height;
                if (width_scale >= height_scale)
                {
                    m_maximgsize.Width = m_pic.Width * height_scale;
                    m_maximgsize.Height = SystemParameters.PrimaryScreenWidth;
                }
                else
                {
                    m_maximgsize.Width = SystemParameters.PrimaryScreenHeight;
                    m_maximgsize.Height = m_pic.Height * width_scale;
                }
            }
            else
            {
                // At 0° and 180° the fit is the same calculation SetImage uses.
                double width_scale = SystemParameters.PrimaryScreenWidth / m_pic.Width;
                double height_scale = SystemParameters.PrimaryScreenHeight / m_pic.Height;
                if (width_scale >= height_scale)
                {
                    m_maximgsize.Width = m_pic.Width * height_scale;
                    m_maximgsize.Height = SystemParameters.PrimaryScreenHeight;
                }
                else
                {
                    m_maximgsize.Width = SystemParameters.PrimaryScreenWidth;
                    m_maximgsize.Height = m_pic.Height * width_scale;
                }
            }
            // The container takes the new fitted size at zoom 1. The canvas size and m_InitSize
            // are not changed here.
            m_picContainer.Width = m_maximgsize.Width;
            m_picContainer.Height = m_maximgsize.Height;
        }

        private void m_rotateBtn_Click(object sender, RoutedEventArgs e)
        {
            // Rotates locally, then announces "rotate" with a (0,0) point, the reset Scale and the
            // new fitted size.
            RotatePicture();
            Point pt = new Point(0, 0);
            if (SendPenInfoEvent != null)
            {
                SendPenInfoEvent("rotate", pt, Scale, m_maximgsize);
            }
        }

        /// <summary>
        /// 屏蔽滚轮范围
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_scrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the wheel event handled stops the ScrollViewer from scrolling on the wheel,
            // so panning happens only by dragging.
            e.Handled = true;
        }
    }
}
