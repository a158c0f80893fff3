/*
 * Hosts a full-screen WPF InkCanvas for drawing on screen, with a pen tool and an eraser tool on a
 * 70-unit-high strip. Each tool button toggles its own options panel, and the events those panels
 * raise rewrite the canvas's DefaultDrawingAttributes. The current colour, alpha, width and mode
 * are kept in m_peninfo so they can be recombined whenever one of them changes. Two selection
 * flags restyle the buttons, and closing or hiding the window clears every stroke rather than
 * disposing the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

using RalvaRia.SyreMex.Windows.UserControls;
using System.Diagnostics;
using System.Windows.Threading;

using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Data;
using RalvaRia.ObteRix;


namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// Interaction logic for PenModeWindow.xaml
    /// </summary>
    public partial class PenModeWindow : Window
    {
        /// <summary>
        /// Brush pairs used by the two selection setters: one for the chosen tool's button and
        /// icon, one for the other button.
        /// </summary>
        SolidColorBrush SelectedBackgroundColor;
        SolidColorBrush UnSelectedBackgroundColor;

        SolidColorBrush SelectedPathColor;
        SolidColorBrush UnSelectedPathColor;

        SolidColorBrush SelectedTextColor;
        SolidColorBrush UnSelectedTextColor;

        /// <summary>
        /// Holds the pen state. Its colour is a System.Drawing.Color and its alpha is kept
        /// separately, so each colour or alpha change rebuilds the WPF colour from both.
        /// </summary>
        PenInfoData m_peninfo;

        public PenModeWindow()
        {
            SelectedBackgroundColor = new SolidColorBrush(Color.FromArgb(0xf0, 0xb5, 0xb5, 0xb5));
            UnSelectedBackgroundColor = new SolidColorBrush(Color.FromArgb(0xf0, 0xee, 0xee, 0xee));

            SelectedPathColor = new SolidColorBrush(Color.FromArgb(0xff, 0xff, 0xff, 0xff));
            UnSelectedPathColor = new SolidColorBrush(Color.FromArgb(0xff, 0x33, 0x33, 0x33));

            SelectedTextColor = new SolidColorBrush(Color.FromArgb(0xff, 0xff, 0xff, 0xff));
            UnSelectedTextColor = new SolidColorBrush(Color.FromArgb(0xff, 0xa0, 0xa0, 0xa0));

            m_peninfo = new PenInfoData();
            this.InitializeComponent();
            try
            {
                // These handlers are attached after InitializeComponent because the named panels
                // only exist once the XAML has loaded; if attaching fails, the error is logged and
                // the panels no longer affect the canvas.
                m_penchildrenUI.ChangePenWidthEvent += new UserControls.PenChildern.ChangePenWidthDelegate(PenchildrenUIChangePenWidth);
                m_penchildrenUI.ChangePenAlphEvent += new UserControls.PenChildern.ChangePenAlphDelegate(PenchildrenUIChangePenAlph);
                m_penchildrenUI.ChangePenColEvent += new UserControls.PenChildern.ChangePenColhDelegate(PenchildrenUIChangePenCol);
                m_eraserchildrenUI.ClearAllEvent += new UserControls.EraserChildren.ClearAllDelegate(EraserchildrenUIClearAll);
            }
            catch (Exception ex)
            {
                InfoLog.write("PenModeWindow.xaml.cs PenModeWindow " + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        private void OnMouseClick_penbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                Data.DataStatisticsController.m_DataStatisticsController.AddOperCode("2");

                // A second click on the pen button while its panel is open only hides the panel;
                // the selection and editing mode stay as they are.
                if (m_penchildrenUI.Visibility == Visibility.Visible)
                {
                    m_penchildrenUI.Visibility = Visibility.Hidden;
                    return;
                }
                // Runs before SetAllUnSelected so that CloseThreeToolGrid still sees which tool
                // was selected before.
                CloseThreeToolGrid();
                SetAllUnSelected();
                SetPaintBrushSelected = true;
                if (PenCanvas.Visibility != Visibility.Visible)
                {
                    PenCanvas.Visibility = Visibility.Visible;
                }
                // A non-null background lets the canvas receive input, while an alpha of 1 out of
                // 255 leaves it almost invisible.
                PenCanvas.Background = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));// 最后切换到背景的时候也要指定编辑模式为Ink
                PenCanvas.EditingMode = InkCanvasEditingMode.Ink;

                m_penchildrenUI.Visibility = Visibility.Visible;
                DoubleAnimation da = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromSeconds(0.25)));
                this.m_penchildrenUI.BeginAnimation(System.Windows.Controls.Control.OpacityProperty, da);
                PenCanvas.EditingMode = InkCanvasEditingMode.Ink;

                // Reapplies the stored colour with the stored alpha, so the pen resumes with the
                // last chosen colour and transparency.
                PenCanvas.DefaultDrawingAttributes.Color = Color.FromArgb((byte)m_peninfo.m_alpha, m_peninfo.m_color.R, m_peninfo.m_color.G, m_peninfo.m_color.B);
            }
            catch (Exception ex)
            {
                InfoLog.write("PenModeWindow.xaml.cs OnMouseClick_penbtn " + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        private void OnMouseClick_eraserbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                Data.DataStatisticsController.m_DataStatisticsController.AddOperCode("3");

                if (m_eraserchildrenUI.Visibility == Visibility.Visible)
                {
                    m_eraserchildrenUI.Visibility = Visibility.Hidden;
                    return;
                }

                CloseThreeToolGrid();
                SetAllUnSelected();
                SetRubberSelected = true;
                // The inner try blocks are separate, so a failure while showing the canvas is
                // logged and the eraser panel is still shown and switched on.
                try
                {
                    if (PenCanvas.Visibility != Visibility.Visible)
                    {
                        PenCanvas.Visibility = Visibility.Visible;
                    }
                    PenCanvas.Background = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));// 最后切换到背景的时候也要指定编辑模式为Ink
                }
                catch (Exception ex)
                {
                    InfoLog.write("PenModeWindow.xaml.cs OnMouseClick_eraserbtn IF " + ex.Message, true);
                }
                try
                {
                    m_eraserchildrenUI.Visibility = Visibility.Visible;
                    DoubleAnimation da = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromSeconds(0.25)));
                    this.m_eraserchildrenUI.BeginAnimation(System.Windows.Controls.Control.OpacityProperty, da);
                    m_peninfo.m_statestyle = PenInfoData.StateTypeEnum.ERASER;
                    // The eraser is a 60 by 100 rectangle with no rotation; EraseByPoint removes
                    // only the parts of strokes under it, not whole strokes.
                    PenCanvas.EraserShape = new RectangleStylusShape(60, 100, 0);
                    PenCanvas.EditingMode = InkCanvasEditingMode.EraseByPoint;
                }
                catch (Exception ex)
                {
                    InfoLog.write("PenModeWindow.xaml.cs OnMouseClick_eraserbtn " + ex.Message, true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("PenModeWindow.xaml.cs OnMouseClick_eraserbtn " + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        private void OnMouseClick_Closebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Strokes are cleared before the window is hidden, so reopening it starts with an
                // empty canvas.
                PenCanvas.Strokes.Clear();
                PenCanvas.UpdateLayout();//为了能及时刷新

                GC.Collect();
                DispatcherHelper.DoEvents();
                DispatcherHelper.DoEvents1();
                DispatcherHelper.DoEvents2();

                GC.Collect();

                // Invoke runs synchronously on the main window's thread, so its pen panel gets the
                // shared selected colour before this window hides.
                if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                    ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.Invoke((Action)(() =>
                    {
                        ManageWindows.m_staticmanagewindows.m_mainwindow.m_penchildrenUI.SetSelectColor(RalvaRia.SyreMex.Data.SysInfoData.m_staticsysinfodata.m_SelectPenColor);

                    }));

                // Hide keeps the window instance alive for later reuse instead of closing it.
                this.Hide();
            }
            catch (Exception ex)
            {
                InfoLog.write("PenModeWindow.xaml.cs OnMouseClick_Closebtn " + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        public void CloseThreeToolGrid()
        {
            try
            {
                // A panel is hidden if it is visible or if its tool is selected, so each call
                // leaves both panels hidden.
                if (m_penchildrenUI.Visibility == Visibility.Visible || SetPaintBrushSelected)
                {
                    m_penchildrenUI.Visibility = Visibility.Hidden;
                }

                if (m_eraserchildrenUI.Visibility == Visibility.Visible || SetRubberSelected)
                {
                    m_eraserchildrenUI.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("PenModeWindow.xaml.cs CloseThreeToolGrid " + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        private bool _PaintBrushSelected = false;
        /// <summary>
        /// Restyles the pen button only when the value actually changes; the backing field is
        /// assigned either way.
        /// </summary>
        private bool SetPaintBrushSelected
        {
            get { return _PaintBrushSelected; }
            set
            {
                if (_PaintBrushSelected != value)
                {
                    if (value == true)
                    {
                        this.m_PaintBrushBtn.Background = this.SelectedBackgroundColor;
                        this.m_PaintBrushBtn.Foreground = this.SelectedTextColor;
                        this.Path_Pen.Fill = this.SelectedPathColor;
                    }
                    else
                    {
                        this.m_PaintBrushBtn.Background = this.UnSelectedBackgroundColor;
                        this.m_PaintBrushBtn.Foreground = this.UnSelectedTextColor;
                        this.Path_Pen.Fill = this.UnSelectedPathColor;
                    }
                }
                _PaintBrushSelected = value;
            }
        }

        private bool _RubberSelected = false;
        /// <summary>
        /// Works the same way as the pen setter, but for the eraser button and its icon.
        /// </summary>
        private bool SetRubberSelected
        {
            get { return _RubberSelected; }
            set
            {
                if (_RubberSelected != value)
                {
                    if (value == true)
                    {
                        this.m_RubberBtn.Background = this.SelectedBackgroundColor;
                        this.m_RubberBtn.Foreground = this.SelectedTextColor;
                        this.Path_Rubber.Fill = this.SelectedPathColor;
                    }
                    else
                    {
                        this.m_RubberBtn.Background = this.UnSelectedBackgroundColor;
                        this.m_RubberBtn.Foreground = this.UnSelectedTextColor;
                        this.Path_Rubber.Fill = this.UnSelectedPathColor;
                    }
                }
                _RubberSelected = value;
            }
        }

        private void SetAllUnSelected()
        {
            // Clearing both flags before one is set to true makes the later setter see a change,
            // so only the chosen button ends up highlighted.
            SetRubberSelected = false;
            SetPaintBrushSelected = false;
        }

        private void Window_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                // The canvas covers the primary screen except for a 70-unit strip, which MainGrid
                // fills; on a 1920 by 1080 screen the canvas is 1920 by 1010.
                PenCanvas.Width = SystemParameters.PrimaryScreenWidth;
                PenCanvas.Height = SystemParameters.PrimaryScreenHeight - 70.0d;

                MainGrid.Width = SystemParameters.PrimaryScreenWidth;
                MainGrid.Height = 70.0d;
            }
            catch (Exception ex)
            {
                InfoLog.write("PenModeWindow.xaml.cs Window_Load " + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        // 仅给普通模式，不给擦除
        public void ResetPen()
        {
            try
            {
                // Sets a 5 by 5 ellipse tip that ignores pressure and smooths strokes into curves.
                PenCanvas.DefaultDrawingAttributes.IgnorePressure=true;
                PenCanvas.DefaultDrawingAttributes.FitToCurve = true;
                PenCanvas.DefaultDrawingAttributes.StylusTip = StylusTip.Ellipse;
                PenCanvas.DefaultDrawingAttributes.Width = 5;
                PenCanvas.DefaultDrawingAttributes.Height = 5;
                PenCanvas.EditingMode = InkCanvasEditingMode.Ink;
                m_peninfo.m_statestyle = PenInfoData.StateTypeEnum.NORMAL;

                // Reset also empties the canvas and marks the pen as the selected tool.
                PenCanvas.Strokes.Clear();

                SetAllUnSelected();
                SetPaintBrushSelected = true;

                m_penchildrenUI.SetSelectColor(RalvaRia.SyreMex.Data.SysInfoData.m_staticsysinfodata.m_SelectPenColor);
            }
            catch (Exception ex)
            {
                InfoLog.write("PenModeWindow.xaml.cs ResetPen " + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        private void EraserchildrenUIClearAll()
        {
            try
            {
                // Clearing strokes removes everything drawn; the eraser stays selected, and only
                // the panels close.
                PenCanvas.Strokes.Clear();
                CloseThreeToolGrid();
            }
            catch (Exception ex)
            {
                InfoLog.write("PenModeWindow.xaml.cs EraserchildrenUIClearAll " + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        private void PenchildrenUIChangePenCol(System.Drawing.Color col)
        {
            try
            {
                m_peninfo.m_color = col;
                // The new colour keeps the current alpha, because the canvas colour holds both
                // values in one.
                PenCanvas.DefaultDrawingAttributes.Color = Color.FromArgb((byte)m_peninfo.m_alpha, col.R, col.G, col.B);
            }
            catch (Exception ex)
            {
                InfoLog.write("PenModeWindow.xaml.cs PenchildrenUIChangePenCol " + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        private void PenchildrenUIChangePenAlph(double alp)
        {
            try
            {
                // The incoming value is inverted against 255, so a larger value gives a more
                // transparent pen; for example, 55 gives an alpha of 200.
                m_peninfo.m_alpha = (int)(255d - alp);
                PenCanvas.DefaultDrawingAttributes.Color = Color.FromArgb((byte)m_peninfo.m_alpha, m_peninfo.m_color.R, m_peninfo.m_color.G, m_peninfo.m_color.B);
            }
            catch (Exception ex)
            {
                InfoLog.write("PenModeWindow.xaml.cs PenchildrenUIChangePenAlph " + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        private void PenchildrenUIChangePenWidth(double width)
        {
            try
            {
                // The stored width is truncated to an int while the canvas gets the exact value;
                // for example, 7.6 is stored as 7 but drawn at 7.6.
                m_peninfo.m_penwidth = (int)width;
                // Width and height are set to the same value so the tip stays round.
                PenCanvas.DefaultDrawingAttributes.Width = width;
                PenCanvas.DefaultDrawingAttributes.Height = width;
            }
            catch (Exception ex)
            {
                InfoLog.write("PenModeWindow.xaml.cs PenchildrenUIChangePenWidth " + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        private void OnMouseDown_inkcanvas(object sender, MouseButtonEventArgs e)
        {
            // Touching the canvas only closes the options panels; the selected tool and its
            // editing mode carry on.
            CloseThreeToolGrid();
        }
        public void HideWindow()
        {
            try
            {
                // Dispatcher.Invoke lets other threads call this method, and it runs the clear and
                // hide on the window's own thread before returning.
                this.Dispatcher.Invoke((Action)(() =>
                {
                    PenCanvas.Strokes.Clear();
                    this.UpdateLayout();//为了能及时刷新
                    this.Hide();
                 }));
            }
            catch (Exception ex)
            {
                InfoLog.write("PenModeWindow.xaml.cs HideWindow " + ex.Message + "\r\n" + ex.StackTrace, true);
            }
            
        }
    }
}
