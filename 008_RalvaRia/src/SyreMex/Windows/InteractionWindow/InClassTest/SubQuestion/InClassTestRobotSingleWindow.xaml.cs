/*
 * Shows one device's handwriting in a movable window as a static picture, as live drawing from pen
 * events, or as timed playback. Pen events for m_mac are scaled by compressPoint, then start or
 * extend a stroke. Restore rebuilds the canvas from the list SubQuestionWindow keeps for m_mac.
 * Playback instead runs a timer whose ticks draw, on the UI thread, each point with TimeGranules
 * at or below m_TimeGranules. Its buttons stop the timer, shift that value or the point indices,
 * and restart it. A static submit event freezes live drawing and sets m_SubmitPointSum, which caps
 * what is drawn.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Threading;
using System.Timers;
using System.Windows.Media;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using System.Windows.Media.Imaging;
using RalvaRia.ObvoTor;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObteRix;
using RalvaRia.Enumeration;
using Form = System.Windows.Forms.Form;
using Cursor = System.Windows.Input.Cursor;
using Cursors = System.Windows.Input.Cursors;
using Point = System.Drawing.Point;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
    public partial class InClassTestRobotSingleWindow : Window
    {
        /// <summary>
        /// Raw extents used only by the RobotPen branch of compressPoint. After the axes are
        /// swapped, m_nDeviceW mirrors the new Y. Both values also set the scale divisor.
        /// </summary>
        private int m_nDeviceW = 22600;
        private int m_nDeviceH = 16650;
        /// <summary>
        /// Device key compared with the sMac argument of each pen and submit event, so drawing from
        /// other devices is ignored. It also keys the stored point list and the submit-count lookup
        /// in SubQuestionWindow.
        /// </summary>
        public string m_mac = "";
        /// <summary>
        /// Set when the matching submit event first arrives. It stops that event from being handled
        /// twice and selects the white close-icon colour on mouse leave.
        /// </summary>
        public bool m_submit = false;
        /// <summary>
        /// Contact state of the previous live pen sample. A value of 0 means the pen was lifted, so
        /// the next drawn point opens a new stroke instead of extending the last one.
        /// </summary>
        private int m_lastState;
        /// <summary>
        /// m_downcolor marks the selected tab, the selected speed or a pressed button, and
        /// m_defaultcolor is the hover and enabled blue. Hover and leave handlers compare
        /// Foreground against these exact brush instances, not their colour values, so recreating a
        /// brush elsewhere would break those checks.
        /// </summary>
        SolidColorBrush m_defaultcolor = new SolidColorBrush(Color.FromArgb(255, 49, 168, 250));                //默认颜色
        SolidColorBrush m_downcolor = new SolidColorBrush(Color.FromArgb(255, 1, 120, 224));                   //鼠标按下颜色
        /// <summary>
        /// Gray is the disabled look for back off and forward while playback is paused or after it
        /// ends.
        /// </summary>
        SolidColorBrush m_graycolor = new SolidColorBrush(Color.FromArgb(255, 229, 229, 229));                 //灰色
        SolidColorBrush m_black = new SolidColorBrush(Colors.Black);                                   //黑色
        /// <summary>
        /// Speed buttons only set this value to 200, 100, 50, 33, 25 or 17. At 25 and 17 the timer still
        /// fires every 50 ms, and each tick advances the granule by 2 or 3 instead. For example,
        /// 3.0X means 3 granules per 50 ms tick.
        /// </summary>
        int m_timecycle = 50;                                                                         //1倍播放，50ms轮询；2倍播放，25ms轮询；1.5倍播放， 33ms轮询
        /// <summary>
        /// Number of points the device submitted, read from SubQuestionWindow.m_sps by the submit
        /// handlers; it stays -1 until then. While m_AllowPaint is false, Restore stops at this
        /// index and playback ends when it reaches it.
        /// </summary>
        int m_SubmitPointSum = -1;                                                                    //提交的点的总数
        /// <summary>
        /// m_nDeviceW2 and m_nDeviceH2 are used only by the PendoPen branch of compressPoint.
        /// </summary>
        private int m_nDeviceW2 = 31000;                                                              //机器人笔的宽
        private int m_nDeviceH2 = 22500;                                                              //机器人笔的高
        private double m_windowtop = 0;
        private double m_windowleft = 0;
        SolidColorBrush m_DeepBlue = new SolidColorBrush(Color.FromArgb(255, 1, 120, 234));
        SolidColorBrush m_ShallowBlue = new SolidColorBrush(Color.FromArgb(255, 49, 168, 250));
        /// <summary>
        /// True while live pen samples may draw. The real-time tab sets it; the picture tab, the
        /// playback tab and submission clear it. When false, it also turns on the m_SubmitPointSum
        /// cutoff in Restore and PlayBackRestore.
        /// </summary>
        public bool m_AllowPaint = true;                                                                      //使用允许画笔
        // 主页面结构体信息
        public List<SubQuestionWindow.PointInfo> m_LIST = new List<SubQuestionWindow.PointInfo>();

        //回放标志
        bool m_isPlayBackTurnOn = false;
        //创建定时器
        System.Threading.Timer m_HandWBPointtimer;
        //是否开始播放
        bool m_isstart = true;
        /// <summary>
        /// Playback clock, in the same unit as PointInfo.TimeGranules. Each tick draws everything
        /// up to it and then adds 1, 2 or 3. Forward adds 200 and back off subtracts 200.
        /// </summary>
        int m_TimeGranules = 0; //当前时间颗粒
        /// <summary>
        /// Pause/resume toggle for the play button; true while playing.
        /// </summary>
        bool m_isContinueDraw = true; //是否是继续画
        /// <summary>
        /// Set by back off so that the next PlayBackRestore call restarts its loop at
        /// m_backoffstructs instead of m_AlreadyPaintPoint. PlayBackRestore clears it after using
        /// it once.
        /// </summary>
        bool m_BackoffBtnBool = false;
        /// <summary>
        /// True after playback reaches the last submitted record. The play button then replays from
        /// the start instead of toggling pause.
        /// </summary>
        bool m_Isoverplayback = false;

        /// <summary>
        /// Index of the first stored record playback has not drawn yet. PlayBackRestore starts from
        /// it and writes the new value back when it meets a record later than the clock.
        /// </summary>
        public int m_AlreadyPaintPoint = 0; //已经画的点
        /// <summary>
        /// Count of records playback has consumed, raised once per record processed. Back off
        /// subtracts the records it walked over, and the next tick resumes at this index.
        /// </summary>
        int m_backoffstructs = 0; //回退时减掉的点

        public bool m_isclick = false;
        public int m_pointpoint = 0;

        /// <summary>
        /// Lock objects: back off takes SingleWinobj1 and PlayBackRestore takes SingleWinobj2. In
        /// this class both are taken inside Dispatcher.Invoke callbacks.
        /// </summary>
        public object SingleWinobj1 = new object();
        public object SingleWinobj2 = new object();

        /// <summary>
        /// Sets the window icon, creates the playback timer stopped, and subscribes the pen event
        /// that matches the configured pen type. It then selects the picture tab and 1.0X speed and
        /// subscribes to the static submit event. Any exception is swallowed without logging, so a
        /// failing step silently skips every step after it. The constructor itself draws nothing.
        /// </summary>
        public InClassTestRobotSingleWindow()
        {
            InitializeComponent();
            // A due time and period of -1 (Timeout.Infinite) create the timer stopped. Playback
            // starts it with Change, and every mode switch stops it again with Change(-1, -1).
            try
            {
                //加载logo
                this.Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
                //声明回放定时器
                m_HandWBPointtimer = new System.Threading.Timer(DetectionDisk, null, -1, -1);
                //判断笔类型，加载相应的事件
                if (StaticVariableEnum.m_PenType == PenType.RobotPen)
                {
                    //事件销毁
                    HandWriteBoardTool.m_HandWriteBoardTool.m_robotPenTool.EVENT_RobotPenInfoHandler -=
                        EVENT_RobotPenInfoHandler;
                    // The removal just before this add leaves a single subscription even if this
                    // handler was already attached to the shared tool instance, so no sample is
                    // drawn twice.
                    HandWriteBoardTool.m_HandWriteBoardTool.m_robotPenTool.EVENT_RobotPenInfoHandler +=
                        EVENT_RobotPenInfoHandler;
                }
                else if (StaticVariableEnum.m_PenType == PenType.PendoPen)
                {
                    // Same remove-then-add pattern for the PendoPen source. With any other pen
                    // type no pen event is subscribed, and the window shows only stored and
                    // played-back points.
                    HandWriteBoardTool.m_HandWriteBoardTool.m_PenDoPenTool.EVENT_PenDoInfoHandler -=
                        EVENT_PenDoInfoHandler;
                    HandWriteBoardTool.m_HandWriteBoardTool.m_PenDoPenTool.EVENT_PenDoInfoHandler +=
                        EVENT_PenDoInfoHandler;
                }

                #region bottom部分

                // Initial tab state matches what OnClick_PicBtn sets: picture label selected and
                // its underline shown, the other two labels black with their lines hidden.
                m_PicLine.Visibility = Visibility.Visible; //设置底部导航下划线可见
                m_RealTimeTextBlock.TextDecorations = null;
                m_RealTimeLine.Visibility = Visibility.Hidden;
                m_PlayBackTextBlock.TextDecorations = null;
                m_PlayBackLine.Visibility = Visibility.Hidden;

                m_PicTextBlock.Foreground = m_downcolor;
                m_RealTimeTextBlock.Foreground = m_black;
                m_PlayBackTextBlock.Foreground = m_black;

                #region 按钮设置

                // 1.0X starts selected, which matches the initial m_timecycle of 50.
                m_1_0TextB.TextDecorations = System.Windows.TextDecorations.Underline;
                m_0_25TextB.TextDecorations = null;
                m_0_5TextB.TextDecorations = null;
                m_1_5TextB.TextDecorations = null;
                m_2_0TextB.TextDecorations = null;
                m_3_0TextB.TextDecorations = null;

                m_1_0TextB.Foreground = m_downcolor;
                m_0_25TextB.Foreground = m_black;
                m_0_5TextB.Foreground = m_black;
                m_1_5TextB.Foreground = m_black;
                m_2_0TextB.Foreground = m_black;
                m_3_0TextB.Foreground = m_black;

                #endregion

                #endregion

                // This is a static event, so the removal in Window_Closed is what stops the
                // publisher from calling and holding this window after it closes.
                StuPictrueItem.CubmitChangeInfoHandler -= StuPictrueItem_CubmitChangeInfoHandler;
                StuPictrueItem.CubmitChangeInfoHandler += StuPictrueItem_CubmitChangeInfoHandler;

            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Handles a PendoPen sample: ux and uy are raw device coordinates and up is the contact
        /// value. A non-positive up resets m_lastState. A positive up on this window's device,
        /// while painting is allowed, draws the scaled point.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void EVENT_PenDoInfoHandler(string sMac, int ux, int uy, int up)
        {
            try
            {
                //优拓笔处理
                if (up <= 0)
                {
                    // A lift ends the stroke, so the next contact calls AddNewStroke instead of
                    // appending.
                    m_lastState = 0;
                    return;
                }
                if (sMac == m_mac)
                {
                    if (m_AllowPaint)
                    {
                        // The raw position is scaled in place into canvas coordinates before it is
                        // drawn; compressPoint shows the numbers.
                        System.Windows.Point pt = new System.Windows.Point(ux, uy);
                        compressPoint(ref pt);

                        // The first point after a lift opens a one-point stroke, and each later
                        // point extends the newest stroke.
                        if (m_lastState == 0)
                        {
                            AddNewStroke(pt);
                        }
                        else
                        {
                            // Canvas strokes are only touched through the dispatcher. If the
                            // canvas was emptied mid-stroke, count - 1 is -1 and the indexer
                            // throws. Dispatcher.Invoke passes that exception back to the catch
                            // below, which logs it. OnClick_RealTimeBtn resets m_lastState after
                            // clearing, so the next sample there starts a new stroke.
                            m_canvas.Dispatcher.Invoke(new Action(() =>
                            {
                                int count = m_canvas.Strokes.Count;
                                //点队列中增加点
                                StylusPoint p = new StylusPoint(pt.X, pt.Y);
                                m_canvas.Strokes[count - 1].StylusPoints.Add(p);
                            }));

                        }
                        // Storing the positive contact value makes the next sample extend this
                        // stroke.
                        m_lastState = up;

                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("EVENT_PenDoInfoHandler:" + ex.Message);
            }

        }

        /// <summary>
        /// Runs in every open window for each submit; only the window whose m_mac matches reacts,
        /// and only the first time. It stops live drawing, shows the three-button row unless the
        /// playback panel is open, and recolours the header. It then copies this device's submitted
        /// point count and the student name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StuPictrueItem_CubmitChangeInfoHandler(string sMac, string stuname)
        {
            try
            {
                //提交后处理
                if (sMac == m_mac)
                {
                    // Second and later submit events for the same device are ignored, so
                    // m_SubmitPointSum keeps its first value.
                    if(m_submit) return;

                    m_submit = true;
                    m_AllowPaint = false;

                    // 修改三个按钮显示位置
                    if (m_PlayBackGrid.Visibility == Visibility.Hidden)
                    {
                        // This happens only while the playback panel is hidden; with playback
                        // shown, the row is left as it is.
                        m_ThreeBtnGrid.Visibility = Visibility.Visible;
                    }
                    // 设置窗体样式
                    m_labborder.Background = new SolidColorBrush(Color.FromArgb(255, 49, 168, 250));
                    m_StuName.Foreground = new SolidColorBrush(Colors.White);
                    m_pathclosebtn.Fill = new SolidColorBrush(Colors.White);

                    // Scans the whole submit list. If several entries share this device, the last
                    // one wins. With no match, m_SubmitPointSum stays -1 and the name is left
                    // unchanged.
                    foreach (SubQuestionWindow.SubmitPonitSum sp in ManageWindows.m_staticmanagewindows.m_subquestionWindow.m_sps)
                    {
                        if (sp.Mac == m_mac)
                        {
                            this.m_SubmitPointSum = sp.p;
                            m_StuName.Content = stuname;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("StuPictrueItem_CubmitChangeInfoHandler" + ex.Message);
            }
        }

        /// <summary>
        /// Same effect as the submit handler but without the m_submit guard. Each call reapplies
        /// the styling and rereads the point count from m_sps. Its catch logs under the submit
        /// handler's name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ClickStuPictrueItem(string sMac, string stuname)
        {
            try
            {
                //提交后处理
                if (sMac == m_mac)
                {
                    m_submit = true;
                    m_AllowPaint = false;

                    // 修改三个按钮显示位置
                    if (m_PlayBackGrid.Visibility == Visibility.Hidden)
                    {
                        m_ThreeBtnGrid.Visibility = Visibility.Visible;
                    }
                    // 设置窗体样式
                    m_labborder.Background = new SolidColorBrush(Color.FromArgb(255, 49, 168, 250));
                    m_StuName.Foreground = new SolidColorBrush(Colors.White);
                    m_pathclosebtn.Fill = new SolidColorBrush(Colors.White);

                    foreach (SubQuestionWindow.SubmitPonitSum sp in ManageWindows.m_staticmanagewindows.m_subquestionWindow.m_sps)
                    {
                        if (sp.Mac == m_mac)
                        {
                            this.m_SubmitPointSum = sp.p;
                            m_StuName.Content = stuname;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("StuPictrueItem_CubmitChangeInfoHandler" + ex.Message);
            }
        }



        /// <summary>
        /// Handles a RobotPen sample: us is a status code, ux and uy are raw coordinates, up is a
        /// contact value. A non-positive up resets m_lastState. Otherwise, for this device while
        /// painting is allowed, only status 17 draws a point, and m_lastState takes us whatever its
        /// value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void EVENT_RobotPenInfoHandler(string sMac, ushort us, ushort ux, ushort uy, ushort up)
        {
            try
            {
                if (up <= 0)
                {
                    m_lastState = 0;
                    return;
                }
                if (sMac == m_mac)
                {
                    if (m_AllowPaint)
                    {
                        if (us == 17)
                        {
                            System.Windows.Point pt = new System.Windows.Point(ux, uy);
                            compressPoint(ref pt);

                            if (m_lastState == 0)
                            {
                                AddNewStroke(pt);
                            }
                            else
                            {
                                m_canvas.Dispatcher.Invoke(new Action(() =>
                                {
                                    int count = m_canvas.Strokes.Count;
                                    //点队列中增加点
                                    StylusPoint p = new StylusPoint(pt.X, pt.Y);
                                    m_canvas.Strokes[count - 1].StylusPoints.Add(p);
                                }));

                            }
                        }
                        // Stored for every status, not only 17. Only a stored 0 makes the next
                        // drawing sample start a new stroke, so a different nonzero status in
                        // between does not break the stroke.
                        m_lastState = us;
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("EVENT_RobotPenInfoHandler" + ex.Message);
            }
        }
        /// <summary>
        /// 回复快照画面
        /// </summary>
        /// <param name="list"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Restore(List<SubQuestionWindow.PointInfo> list)
        {
            // Walks the stored records in order. Records with us == 0 act as separators and draw
            // nothing. A drawing record at index 0 or right after a separator starts a stroke; any
            // other drawing record extends the newest one.
            try
            {
                //遍历所有点集
                for (int i = 0; i < list.Count; i++)
                {
                    //如果不允许画了，提交后不画了
                    if (!m_AllowPaint)
                    {
                        // With painting off, only the first m_SubmitPointSum records are drawn.
                        // For example, with 150 stored and 120 submitted, indices 0 to 119 are
                        // drawn and the loop returns at 120. When painting is allowed, or the cap
                        // is still -1, the whole list is drawn.
                        if (m_SubmitPointSum == i)
                        {
                            return;
                        }
                    }
                    // 取得点信息
                    SubQuestionWindow.PointInfo ptinfo = list[i];

                    if (ptinfo.us != 0)
                    {
                        // 点压缩
                        compressPoint(ref ptinfo.pt);
                        // i == 0 is tested first so that list[i - 1] is never read at index -1.
                        if (i == 0)
                        {
                            AddNewStroke(ptinfo.pt);
                        }
                        else if (list[i - 1].us == 0)
                        {
                            AddNewStroke(ptinfo.pt);
                        }
                        else
                        {
                            // Invoke waits until the point is added, so the next iteration sees
                            // the stroke count this one produced.
                            m_canvas.Dispatcher.Invoke(new Action(() =>
                            {
                                int count = m_canvas.Strokes.Count;
                                //点队列中增加点
                                StylusPoint p = new StylusPoint(ptinfo.pt.X, ptinfo.pt.Y);
                                m_canvas.Strokes[count - 1].StylusPoints.Add(p);
                            }));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("Restore" + ex.Message);
            }
        }

        /// <summary>
        /// Creates a stroke holding only this point and appends it on the UI thread. The default
        /// drawing attributes are cloned, so each stroke keeps the pen settings that were in force
        /// when it was created.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddNewStroke(System.Windows.Point point)
        {
            try
            {
                //点队列增加点
                StylusPoint sp = new StylusPoint(point.X, point.Y);
                StylusPointCollection stylusPointCollection = new StylusPointCollection();
                stylusPointCollection.Add(sp);
                m_canvas.Dispatcher.Invoke(new Action(() =>
                {
                    var drawingAttributes = m_canvas.DefaultDrawingAttributes.Clone();
                    Stroke stroke = new Stroke(stylusPointCollection, drawingAttributes);
                    m_canvas.Strokes.Add(stroke);
                }));

            }
            catch (Exception ex)
            {
                InfoLog.write("AddNewStroke" + ex.Message);
            }
        }

        /// <summary>
        /// 点压缩
        /// </summary>
        /// <param name="point"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void compressPoint(ref System.Windows.Point point)
        {
            // Converts a raw pen position to canvas coordinates in place. Pen types other than
            // RobotPen and PendoPen leave the point unchanged. An exception is logged, and the
            // point keeps whatever values it had reached.
            try
            {
                // RobotPen first rotates the point by swapping axes: new X = raw Y and new Y =
                // m_nDeviceW - raw X. It divides both by the smaller of 16650/600 = 27.75 and
                // 22600/810 ≈ 27.90, then scales Y by 0.99. Raw (10000, 5000) becomes (5000,
                // 12600), then about (180.2, 454.1), then Y ≈ 449.5.
                if (StaticVariableEnum.m_PenType == PenType.RobotPen)
                {
                    double temp = point.Y;
                    point.Y = m_nDeviceW - point.X;
                    point.X = temp;

                    double m_nCompressW = 0;
                    double m_nCompressH = 0;
                    double m_nCompressS = 0;

                    // The ratios are computed inside a synchronous dispatcher call into captured
                    // locals, so they are set before the comparison below reads them.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        m_nCompressW = (double)m_nDeviceH / 600;
                        m_nCompressH = (double)m_nDeviceW / 810;
                    }));

                    // Dividing by the smaller ratio applies one scale to both axes, keeping the
                    // drawing's aspect ratio.
                    m_nCompressS = m_nCompressW > m_nCompressH ? m_nCompressH : m_nCompressW;

                    // The float casts round to single precision before the results go back into
                    // the double fields.
                    float f_point_x = (float)(point.X / m_nCompressS);
                    float f_point_y = (float)(point.Y / m_nCompressS);

                    point.X = (double)(f_point_x);
                    point.Y = (f_point_y) * 0.99;

                }
                else if (StaticVariableEnum.m_PenType == PenType.PendoPen)
                {
                    // PendoPen has no rotation. The divisor is the smaller of 22500/600 = 37.5 and
                    // 31000/800 = 38.75, and X is then scaled by 1.07. Raw (3750, 7500) becomes
                    // (100, 200), then (107, 200).
                    double m_nCompressW = 0;
                    double m_nCompressH = 0;
                    double m_nCompressS = 0;

                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        m_nCompressW = (double)m_nDeviceH2 / 600;
                        m_nCompressH = (double)m_nDeviceW2 / 800;
                    }));

                    m_nCompressS = m_nCompressW > m_nCompressH ? m_nCompressH : m_nCompressW;

                    float f_point_x = (float)(point.X / m_nCompressS);
                    float f_point_y = (float)(point.Y / m_nCompressS);

                    point.X = f_point_x * 1.07;
                    point.Y = (double)(f_point_y);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("compressPoint" + ex.Message);
            }
        }


        /// <summary>
        /// Disposes the playback timer and detaches this window from the pen source and the static
        /// submit event, so those publishers stop calling it after close. The handler removed is
        /// chosen by the current pen type. That type must match the one the constructor saw for the
        /// right handler to be removed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {

                m_HandWBPointtimer.Dispose();

                if (StaticVariableEnum.m_PenType == PenType.RobotPen)
                {
                    //事件销毁
                    HandWriteBoardTool.m_HandWriteBoardTool.m_robotPenTool.EVENT_RobotPenInfoHandler -=
                        EVENT_RobotPenInfoHandler;
                }
                else if (StaticVariableEnum.m_PenType == PenType.PendoPen)
                {
                    HandWriteBoardTool.m_HandWriteBoardTool.m_PenDoPenTool.EVENT_PenDoInfoHandler -=
                        EVENT_PenDoInfoHandler;
                }
                StuPictrueItem.CubmitChangeInfoHandler -= StuPictrueItem_CubmitChangeInfoHandler;
            }
            catch (Exception ex)
            {
                InfoLog.write("RobotSingleWindow已关闭" + ex.Message);
            }
        }



        // 窗口拖动
        private Point m_tOldPoint = new Point();        //记录旧坐标
        /// <summary>
        /// Drag state uses screen positions from Windows Forms, hence System.Drawing.Point.
        /// m_tOldPoint holds the last position already applied to the window.
        /// </summary>
        private Point m_tNewPoint = new Point();        //记录新坐标
        /// <summary>
        /// Set on mouse down and cleared on mouse up; moves without it are ignored.
        /// </summary>
        private bool m_AllowMove = false;               //允许移动

        /// <summary>
        /// Starts a window drag from anywhere in the window. Capturing the mouse keeps move and up
        /// events arriving here even when a fast drag leaves the window.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //允许窗口移动
                m_AllowMove = true;
                m_windowtop = this.Top;
                m_windowleft = this.Left;
                m_tOldPoint = System.Windows.Forms.Control.MousePosition;
                this.CaptureMouse();//捕获当前窗体光标

            }
            catch (Exception ex)
            {
                InfoLog.write("Window_MouseDown:" + ex.Message);
            }
        }
        /// <summary>
        /// Moves the window by the cursor's screen delta since the last event, then makes the
        /// current position the new reference so deltas are not applied twice. Example: old (100,
        /// 200) and new (110, 195) move the window 10 right and 5 up.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                //不允许窗体移动
                if (!m_AllowMove)
                {
                    return;
                }
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // 窗口移动计算
                    m_tNewPoint = System.Windows.Forms.Control.MousePosition;
                    double left = m_tNewPoint.X - m_tOldPoint.X;
                    double top = m_tNewPoint.Y - m_tOldPoint.Y;
                    this.Top += top;
                    this.Left += left;
                    m_tOldPoint = m_tNewPoint;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("RobotSingleWindow窗体移动Window_MouseMove:" + ex.Message);
            }
        }
        /// <summary>
        /// Ends the drag and releases the capture taken on mouse down.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //窗体移动标志赋值false
                m_AllowMove = false;
                this.ReleaseMouseCapture();//停止捕获当前窗体光标

            }
            catch (Exception ex)
            {
                InfoLog.write("RobotSingleWindow窗体移动Window_MouseUp:" + ex.Message);
            }
        }

        /// <summary>
        /// Hover colour for the close icon.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void m_closebtn_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                //关闭按钮鼠标进入，绘制变色
                m_pathclosebtn.Fill = new SolidColorBrush(Color.FromArgb(255, 239, 117, 138));
            }
            catch (Exception ex)
            {
                InfoLog.write("m_closebtn_MouseEnter" + ex.Message);
            }

        }

        /// <summary>
        /// Restores the icon colour for the header state: black on the default header, white once
        /// submitted, because the submit handlers paint the header blue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void m_closebtn_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                if (m_submit == false)
                {
                    m_pathclosebtn.Fill = new SolidColorBrush(Colors.Black);
                }
                else
                {
                    m_pathclosebtn.Fill = new SolidColorBrush(Colors.White);
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("m_closebtn_MouseLeave" + ex.Message);
            }
        }

        /// <summary>
        /// Runs the close sequence through the dispatcher; called from the UI thread, Invoke runs
        /// it immediately.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            //跨线程，使用同步
            this.Dispatcher.Invoke(new Action(DoCloseBtn));
        }

        /// <summary>
        /// Removes this window from the parent's list, stops the timer and zeroes the clock and
        /// index, then closes the window. The GC calls that follow force a full collection and wait
        /// for pending finalizers before returning.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void DoCloseBtn()
        {
            try
            {
                ManageWindows.m_staticmanagewindows.m_subquestionWindow.m_RobotSinglewindowsList.Remove(this);
                m_HandWBPointtimer.Change(-1, -1);
                m_TimeGranules = 0;
                m_AlreadyPaintPoint = 0;
                this.Close();
                GC.SuppressFinalize(this);//回收函数
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            catch (Exception ex)
            {
                InfoLog.write("单个教鞭绘制界面关闭失败:" + ex.Message);
            }
        }
        /// <summary>
        /// 最上侧按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnClick_PicBtn(object sender, RoutedEventArgs e)
        {
            // Picture tab: stops playback, turns off live drawing and redraws the stored records
            // from scratch. Because m_AllowPaint is false, Restore stops at m_SubmitPointSum once
            // a count is known. A device with no stored list leaves the canvas empty.
            try
            {
                m_TimeGranules = 0; //回复画面，将播放进度置0
                m_AlreadyPaintPoint = 0;
                m_HandWBPointtimer.Change(-1, -1);
                m_AllowPaint = false;
                // Leaving playback hides its panel and resets the play/pause icon to its playing
                // look for the next visit.
                if (m_PlayBackGrid.Visibility == Visibility.Visible)
                {
                    m_isPlayBackTurnOn = false;
                    m_PlayBackGrid.Visibility = Visibility.Hidden;
                    m_StartCanvas.Visibility = Visibility.Hidden;
                    m_StopCanvs.Visibility = Visibility.Visible;
                }

                m_PicTextBlock.Foreground = m_downcolor;
                m_RealTimeTextBlock.Foreground = m_black;
                m_PlayBackTextBlock.Foreground = m_black;

                m_PicLine.Visibility = Visibility.Visible; //设置底部导航下划线可见
                m_RealTimeTextBlock.TextDecorations = null;
                m_RealTimeLine.Visibility = Visibility.Hidden;
                m_PlayBackTextBlock.TextDecorations = null;
                m_PlayBackLine.Visibility = Visibility.Hidden;

                m_canvas.Strokes.Clear();
                if (ManageWindows.m_staticmanagewindows.m_subquestionWindow.m_keyValuePairs.ContainsKey(m_mac))
                {
                    Restore(ManageWindows.m_staticmanagewindows.m_subquestionWindow.m_keyValuePairs[m_mac]);
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("RobotSingleWindow画面回复失败：" + ex.Message);
            }
        }



        /// <summary>
        /// 实时画面单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnClick_RealTimeBtn(object sender, RoutedEventArgs e)
        {
            // Real-time tab: stops playback, turns live drawing back on and redraws every stored
            // record, with no submit cap since m_AllowPaint is now true. Unlike the picture tab,
            // it does not check for the device's entry. A missing entry throws in the indexer
            // after the canvas was cleared, and the catch logs it.
            try
            {
                m_TimeGranules = 0; //回复画面，将播放进度置0
                m_AlreadyPaintPoint = 0;
                m_HandWBPointtimer.Change(-1, -1);
                m_AllowPaint = true;
                if (m_PlayBackGrid.Visibility == Visibility.Visible)
                {
                    m_isPlayBackTurnOn = false;
                    m_PlayBackGrid.Visibility = Visibility.Hidden;
                    m_StartCanvas.Visibility = Visibility.Hidden;
                    m_StopCanvs.Visibility = Visibility.Visible;
                }
                m_PlayBackGrid.Visibility = Visibility.Hidden;

                m_PicTextBlock.Foreground = m_black;
                m_RealTimeTextBlock.Foreground = m_downcolor;
                m_PlayBackTextBlock.Foreground = m_black;

                m_PicTextBlock.TextDecorations = null;
                m_PicLine.Visibility = Visibility.Hidden;
                m_RealTimeLine.Visibility = Visibility.Visible;
                m_PlayBackTextBlock.TextDecorations = null;
                m_PlayBackLine.Visibility = Visibility.Hidden;

                m_canvas.Strokes.Clear();
                Restore(ManageWindows.m_staticmanagewindows.m_subquestionWindow.m_keyValuePairs[m_mac]);
                // The canvas was rebuilt, so the next live sample must open a new stroke rather
                // than extend one from before the rebuild.
                m_lastState = 0;
            }
            catch (Exception ex)
            {
                InfoLog.write("RobotSingleWindow画面回复失败：" + ex.Message);
            }
        }

        /// <summary>
        /// 回放画面单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnClick_PlayBackBtn(object sender, RoutedEventArgs e)
        {
            // Opens the playback panel and starts from the first record: it clears the canvas,
            // zeroes the point indices and resets the button states. Setting m_isstart makes the
            // first tick jump the clock to the first recorded granule. m_TimeGranules itself is
            // not zeroed here; the other tabs, reset and the end of playback zero it.
            m_isPlayBackTurnOn = true;

            m_PlayBackGrid.Visibility = Visibility.Visible;
            m_HandWBPointtimer.Change(-1, -1);
            m_AlreadyPaintPoint = 0;
            m_backoffstructs = 0;

            m_Isoverplayback = false;

            // 回放打开，快放和轮询时间恢复，回放复位
            m_isPlayBackTurnOn = true;
            m_isstart = true;
            m_PicTextBlock.Foreground = m_black;
            m_RealTimeTextBlock.Foreground = m_black;
            m_PlayBackTextBlock.Foreground = m_downcolor;

            m_PicTextBlock.TextDecorations = null;
            m_PicLine.Visibility = Visibility.Hidden;
            m_RealTimeTextBlock.TextDecorations = null;
            m_RealTimeLine.Visibility = Visibility.Hidden;
            m_PlayBackLine.Visibility = Visibility.Visible;


            // Live pen samples must not draw into the canvas while it replays.
            m_AllowPaint = false;
            m_PlayBackTurnPath1.Fill = m_defaultcolor;
            m_PlayBackTurnPath3.Fill = m_defaultcolor;
            m_PlayBackTurnPath4.Fill = m_defaultcolor;
            m_PlayBackTurnBtn.IsEnabled = true;

            m_BackOffPath1.Stroke = m_defaultcolor;
            m_BackOffPath2.Foreground = m_defaultcolor;
            m_BackOffPath3.Stroke = m_defaultcolor;
            m_BackOffPath4.Stroke = m_defaultcolor;
            m_BackOffBtn.IsEnabled = true;

            m_ForwardPath1.Stroke = m_defaultcolor;
            m_ForwardPath2.Foreground = m_defaultcolor;
            m_ForwardPath3.Stroke = m_defaultcolor;
            m_ForwardPath4.Stroke = m_defaultcolor;
            m_ForwardBtn.IsEnabled = true;

            m_canvas.Strokes.Clear();

            // 2.0X and 3.0X keep the 50 ms period and only change the step per tick; other speeds
            // use m_timecycle as the period. A due time of 0 fires the first tick at once.
            if (m_timecycle == 17 || m_timecycle == 25)
            {
                m_HandWBPointtimer.Change(0, 50);
            }
            else
            {
                m_HandWBPointtimer.Change(0, m_timecycle);
            }
        }
        /// <summary>
        /// Timer callback on a thread-pool thread. It only forwards to DoDetectionDisk on the UI
        /// thread and waits until that tick finishes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DetectionDisk(Object sender)
        {
            this.Dispatcher.Invoke(new Action(DoDetectionDisk));
        }
        /// <summary>
        /// One playback step. On the first tick after a start, the clock moves to the first stored
        /// TimeGranules above it, which skips idle time before any writing. Then everything up to
        /// the clock is drawn and the clock advances by 1, by 2 at 2.0X or by 3 at 3.0X.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DoDetectionDisk()
        {
            try
            {
                if (m_isstart)
                {
                    // Example: records at granules 0, 0, 140, 141 with the clock at 0 set the
                    // clock to 140. The first tick then draws every drawing record among the first
                    // three at once.
                    for (int i = 0;
                        i < ManageWindows.m_staticmanagewindows.m_subquestionWindow.m_keyValuePairs[m_mac].Count;
                        i++)
                    {
                        if (ManageWindows.m_staticmanagewindows.m_subquestionWindow
                            .m_keyValuePairs[m_mac][i].TimeGranules > m_TimeGranules)
                        {
                            this.m_TimeGranules = ManageWindows.m_staticmanagewindows.m_subquestionWindow
                                .m_keyValuePairs[m_mac][i].TimeGranules;
                            break;
                        }
                    }

                    m_isstart = false;
                }

                // A device without a stored list throws in the indexer; the catch logs it and the
                // clock is not advanced.
                PlayBackRestore(ManageWindows.m_staticmanagewindows.m_subquestionWindow.m_keyValuePairs[m_mac],
                    m_TimeGranules);

                if (m_timecycle == 25)
                {
                    m_TimeGranules += 2;
                }
                else if (m_timecycle == 17)
                {
                    m_TimeGranules += 3;
                }
                else
                {
                    m_TimeGranules += 1;
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("RobotSingleWindow：获取绘图点数信息失败" + ex.Message + ex.StackTrace);

            }
        }

        /// <summary>
        /// Draws stored records from m_AlreadyPaintPoint onwards until it meets one later than
        /// time, then saves that index as the resume point. It runs under SingleWinobj2 on the UI
        /// thread, so the canvas calls inside need no further dispatch. While painting is off, it
        /// also ends playback when the submitted count is reached.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PlayBackRestore(List<SubQuestionWindow.PointInfo> list, int time)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                lock (SingleWinobj2)
                {
                    try
                    {
                        for (int i = m_AlreadyPaintPoint; i < list.Count; i++)
                        {

                            // Keeps the saved resume index at or above zero.
                            if (m_AlreadyPaintPoint < 0)
                            {
                                m_AlreadyPaintPoint = 0;
                            }

                            // Steps the saved index back below the submit count one at a time:
                            // with m_SubmitPointSum 40 and an index of 42, it ends at 39.
                            if (m_AlreadyPaintPoint >= m_SubmitPointSum)
                            {
                                do
                                {
                                    m_AlreadyPaintPoint = m_AlreadyPaintPoint - 1;
                                } while (m_AlreadyPaintPoint >= m_SubmitPointSum);
                            }


                            // On the first call after back off, the loop index jumps to
                            // m_backoffstructs, clamped the same way. When that record is a
                            // separator, it jumps to the one before instead. The flag is then
                            // cleared, so the jump happens once.
                            if (m_BackoffBtnBool == true)
                            {


                                if (m_backoffstructs < 0)
                                {
                                    m_backoffstructs = 0;
                                }

                                if (m_backoffstructs >= m_SubmitPointSum)
                                {
                                    do
                                    {
                                        m_backoffstructs = m_backoffstructs - 1;
                                    } while (m_backoffstructs >= m_SubmitPointSum);
                                }

                                if (list[m_backoffstructs].us == 0)
                                {
                                    i = m_backoffstructs - 1;
                                    m_BackoffBtnBool = false;
                                }
                                else
                                {
                                    i = m_backoffstructs;
                                    m_BackoffBtnBool = false;
                                }
                            }

                            // A record later than the clock ends this tick. Saving i lets the next
                            // tick resume here instead of rescanning records already drawn.
                            if (list[i].TimeGranules > time)
                            {
                                this.m_AlreadyPaintPoint = i;
                                return;
                            }
                            else
                            {

                                // Submitted or review mode: an empty submission draws nothing, and
                                // reaching the last submitted record ends playback.
                                if (m_AllowPaint == false)
                                {
                                    if (m_SubmitPointSum == 0)
                                    {
                                        return;
                                    }

                                    // Example: with 120 submitted, the tick that reaches i = 119
                                    // shows the play icon, greys back off and forward, stops the
                                    // timer and zeroes the clock and index. m_Isoverplayback then
                                    // makes the next play press replay from the start.
                                    if (this.m_SubmitPointSum == i + 1)
                                    {
                                        m_Isoverplayback = true;
                                        m_StartCanvas.Visibility = Visibility.Visible;
                                        m_StopCanvs.Visibility = Visibility.Hidden;
                                        m_PlayBackTurnPath1.Fill = m_defaultcolor;
                                        m_PlayBackTurnPath3.Fill = m_defaultcolor;
                                        m_PlayBackTurnPath4.Fill = m_defaultcolor;
                                        m_PlayBackTurnBtn.IsEnabled = true;

                                        m_BackOffPath1.Stroke = m_graycolor;
                                        m_BackOffPath2.Foreground = m_graycolor;
                                        m_BackOffPath3.Stroke = m_graycolor;
                                        m_BackOffPath4.Stroke = m_graycolor;
                                        m_BackOffBtn.IsEnabled = false;

                                        m_ForwardPath1.Stroke = m_graycolor;
                                        m_ForwardPath2.Foreground = m_graycolor;
                                        m_ForwardPath3.Stroke = m_graycolor;
                                        m_ForwardPath4.Stroke = m_graycolor;
                                        m_ForwardBtn.IsEnabled = false;

                                        m_isPlayBackTurnOn = false;
                                        m_HandWBPointtimer.Change(-1, -1);
                                        m_TimeGranules = 0;
                                        m_AlreadyPaintPoint = 0;

                                        return;
                                    }
                                }

                                // Counts this record as consumed, so back off can work out where
                                // to resume.
                                m_backoffstructs++;
                                SubQuestionWindow.PointInfo ptinfo = list[i];
                                // Same stroke rule as Restore: separators draw nothing, and a
                                // drawing record starts a stroke at index 0 or after a separator.
                                if (ptinfo.us != 0)
                                {
                                    compressPoint(ref ptinfo.pt);
                                    if (i == 0)
                                    {
                                        AddNewStroke(ptinfo.pt);
                                    }
                                    else if (list[i - 1].us == 0)
                                    {
                                        AddNewStroke(ptinfo.pt);
                                    }
                                    else
                                    {
                                        // Appended directly, because this code already runs on the
                                        // UI thread inside the dispatcher call.
                                        int count = m_canvas.Strokes.Count;
                                        //点队列中增加点s
                                        StylusPoint p = new StylusPoint(ptinfo.pt.X, ptinfo.pt.Y);
                                        m_canvas.Strokes[count - 1].StylusPoints.Add(p);

                                        if (m_lastState == 0)
                                        {
                                            AddNewStroke(ptinfo.pt);
                                        }                              
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("PlayBackRestore" + ex.Message + ex.StackTrace);
                    }
                }
            }));
        }

        //回放，快退快进暂停播放
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnClick_PlayBackTurnBtn(object sender, RoutedEventArgs e)
        {
            // Once playback has ended, the button replays from the beginning through reset.
            if (m_Isoverplayback == true)
            {
                m_Isoverplayback = false;
                OnClick_ResetBtn(null, null);
                return;
            }

            // Any later live sample starts a fresh stroke.
            m_lastState = 0;
            // Pause stops the timer without touching the clock or resume index, so resuming picks
            // up where it stopped. Back off and forward are disabled while paused, and speed
            // buttons only store their value.
            if (m_isContinueDraw == true)//暂停
            {
                m_isPlayBackTurnOn = false;
                m_isContinueDraw = false;
                m_HandWBPointtimer.Change(-1, -1);
                m_StartCanvas.Visibility = Visibility.Visible;
                m_StopCanvs.Visibility = Visibility.Hidden;

                m_BackOffPath1.Stroke = m_graycolor;
                m_BackOffPath2.Foreground = m_graycolor;
                m_BackOffPath3.Stroke = m_graycolor;
                m_BackOffPath4.Stroke = m_graycolor;
                m_BackOffBtn.IsEnabled = false;

                m_ForwardPath1.Stroke = m_graycolor;
                m_ForwardPath2.Foreground = m_graycolor;
                m_ForwardPath3.Stroke = m_graycolor;
                m_ForwardPath4.Stroke = m_graycolor;
                m_ForwardBtn.IsEnabled = false;
            }
            else//继续
            {
                // Resume restarts the timer at once with the current speed, including one chosen
                // while paused, and enables back off and forward again.
                m_isPlayBackTurnOn = true;
                m_isContinueDraw = true;
                if (m_timecycle == 17 || m_timecycle == 25)
                {
                    m_HandWBPointtimer.Change(0, 50);
                }
                else
                {
                    m_HandWBPointtimer.Change(0, m_timecycle);
                }

                m_StartCanvas.Visibility = Visibility.Hidden;
                m_StopCanvs.Visibility = Visibility.Visible;

                m_BackOffPath1.Stroke = m_defaultcolor;
                m_BackOffPath2.Foreground = m_defaultcolor;
                m_BackOffPath3.Stroke = m_defaultcolor;
                m_BackOffPath4.Stroke = m_defaultcolor;
                m_BackOffBtn.IsEnabled = true;

                m_ForwardPath1.Stroke = m_defaultcolor;
                m_ForwardPath2.Foreground = m_defaultcolor;
                m_ForwardPath3.Stroke = m_defaultcolor;
                m_ForwardPath4.Stroke = m_defaultcolor;
                m_ForwardBtn.IsEnabled = true;
            }
        }

        //回放，后退
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnClick_BackOffBtn(object sender, RoutedEventArgs e)
        {
            // Moves playback back 200 granules. It counts the drawn points in that span and erases
            // that many stylus points from the newest strokes. It sets m_backoffstructs and
            // m_BackoffBtnBool so the next tick resumes from the right record, then lowers the
            // clock and restarts the timer.
            this.Dispatcher.Invoke(new Action(() =>
            {
                lock (SingleWinobj1)
                {
                    try
                    {
                        m_HandWBPointtimer.Change(-1, -1);
                        m_BackoffBtnBool = true;
                        int backoffstrards = 0;
                        int n = 0;
                        int m = 0;
                        // Target clock: at 450 the target is 250. At 150 it is negative, and
                        // playback restarts from the beginning instead.
                        int backofftimestruds = m_TimeGranules - 200;

                        if (backofftimestruds < 0)
                        {
                            m_Isoverplayback = false;
                            OnClick_ResetBtn(null, null);
                            return;
                        }

                        // RobotPen only: if the next undrawn record is later than the clock, the
                        // clock first moves up to that record's granule, so counting back starts
                        // there.
                        if (StaticVariableEnum.m_PenType == PenType.RobotPen)
                        {
                            if (ManageWindows.m_staticmanagewindows.m_subquestionWindow
                                .m_keyValuePairs[m_mac][m_AlreadyPaintPoint].TimeGranules >
                                m_TimeGranules)
                            {
                                m_TimeGranules = ManageWindows.m_staticmanagewindows.m_subquestionWindow
                                    .m_keyValuePairs[m_mac][m_AlreadyPaintPoint].TimeGranules;
                            }
                        }

                        // Walks granules from the clock down to just above the target, checking at
                        // most 15 records per granule while moving backwards from the resume
                        // index. Separators are passed and counted in n, and a record at granule i
                        // is counted for erasing. A record at another granule earlier than the
                        // clock stops the scan for that granule. n never passes the resume index.
                        for (int i = m_TimeGranules; i > backofftimestruds; i--)
                        {
                            for (int j = 0; j < 15; j++)
                            {
                                if (n >= m_AlreadyPaintPoint)
                                {
                                    break;
                                }

                                if (ManageWindows.m_staticmanagewindows.m_subquestionWindow
                                    .m_keyValuePairs[m_mac][m_AlreadyPaintPoint - n].us == 0)
                                {
                                    n++;
                                    m++;
                                }
                                else
                                {
                                    if (ManageWindows.m_staticmanagewindows.m_subquestionWindow
                                        .m_keyValuePairs[m_mac][m_AlreadyPaintPoint - n].TimeGranules == i)
                                    {
                                        backoffstrards++;
                                    }
                                    else if (ManageWindows.m_staticmanagewindows.m_subquestionWindow
                                        .m_keyValuePairs[m_mac][m_AlreadyPaintPoint - n].TimeGranules < m_TimeGranules)
                                    {
                                        break;
                                    }

                                    n++;
                                }
                            }
                        }

                        // The resume index is cleared. Through the back-off flag, the next tick
                        // starts from m_backoffstructs, which moves back by every record walked.
                        m_AlreadyPaintPoint = 0;
                        m_backoffstructs -= n;

                        // Erases backoffstrards points, starting from the newest stroke. A stroke
                        // no longer than the remaining count is removed, and the count drops by
                        // its size minus one. Otherwise points are trimmed from its end. Example:
                        // 5 to erase over last strokes of 3 and 10 points removes the 3-point
                        // stroke, leaving 3, and trims the 10-point one to 7.
                        for (int l = m_canvas.Strokes.Count; l > 0; l--)
                        {
                            if (backoffstrards - m_canvas.Strokes[l - 1].StylusPoints.Count >= 0)
                            {
                                backoffstrards = backoffstrards - m_canvas.Strokes[l - 1].StylusPoints.Count + 1;
                                m_canvas.Strokes.RemoveAt(l - 1);
                            }
                            else if (backoffstrards - m_canvas.Strokes[l - 1].StylusPoints.Count < 0)
                            {
                                for (int k = m_canvas.Strokes[l - 1].StylusPoints.Count; k > 0; k--)
                                {
                                    if (m_canvas.Strokes[l - 1].StylusPoints.Count == 1)
                                    {
                                        break;
                                    }

                                    m_canvas.Strokes[l - 1].StylusPoints.RemoveAt(k - 1);
                                    backoffstrards--;
                                    if (backoffstrards == 0)
                                    {
                                        break;
                                    }
                                }
                            }

                            // Stops once nothing is left to erase, so older strokes are untouched.
                            if (backoffstrards <= 0)
                            {
                                break;
                            }
                        }

                        // The clock drops by the full 200 whatever was found. The timer restarts
                        // with no delay, so the first tick redraws from the resume record up to
                        // the new clock.
                        m_TimeGranules -= 200;

                        if (m_timecycle == 17 || m_timecycle == 25)
                        {
                            m_HandWBPointtimer.Change(0, 50);
                        }
                        else
                        {
                            m_HandWBPointtimer.Change(0, m_timecycle);
                        }

                        return;
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("BackOffBtn" + ex.Message + ex.StackTrace);
                    }
                }
            }));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        //回放，快进
        private void OnClick_ForwardBtn(object sender, RoutedEventArgs e)
        {
            // Jumps ahead 200 granules. The immediate restart makes the next tick draw every
            // record up to the new clock in one pass: at 300 the clock becomes 500, and records at
            // granules 301 to 500 appear together. The submit cap in PlayBackRestore still ends
            // playback at the last submitted record.
            this.Dispatcher.Invoke(new Action(() =>
            {
                m_HandWBPointtimer.Change(-1, -1);
                m_TimeGranules += 200;

                if (m_timecycle == 17 || m_timecycle == 25)
                {
                    m_HandWBPointtimer.Change(0, 50);
                }
                else
                {
                    m_HandWBPointtimer.Change(0, m_timecycle);
                }
            }));
        }

        /// <summary>
        /// Full restart: clears the canvas, zeroes the clock and indices, and sets m_isstart so the
        /// first tick jumps to the first granule. It restores the playing look and enabled buttons
        /// and starts the timer at once at the current speed. The play button after the end and
        /// back off near the start also come here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        //回放，重播
        private void OnClick_ResetBtn(object sender, RoutedEventArgs e)
        {
            //时间与点参数复位
            m_AlreadyPaintPoint = 0;
            m_backoffstructs = 0;
            m_HandWBPointtimer.Change(-1, -1);
            m_Isoverplayback = false;

            // 回放打开，快放和轮询时间恢复，回放复位
            m_isPlayBackTurnOn = true;
            m_isstart = true;
            m_isContinueDraw = true;

            m_StartCanvas.Visibility = Visibility.Hidden;
            m_StopCanvs.Visibility = Visibility.Visible;
            m_PlayBackTurnPath1.Fill = m_defaultcolor;
            m_PlayBackTurnPath3.Fill = m_defaultcolor;
            m_PlayBackTurnPath4.Fill = m_defaultcolor;
            m_PlayBackTurnBtn.IsEnabled = true;

            m_BackOffPath1.Stroke = m_defaultcolor;
            m_BackOffPath2.Foreground = m_defaultcolor;
            m_BackOffPath3.Stroke = m_defaultcolor;
            m_BackOffPath4.Stroke = m_defaultcolor;
            m_BackOffBtn.IsEnabled = true;

            m_ForwardPath1.Stroke = m_defaultcolor;
            m_ForwardPath2.Foreground = m_defaultcolor;
            m_ForwardPath3.Stroke = m_defaultcolor;
            m_ForwardPath4.Stroke = m_defaultcolor;
            m_ForwardBtn.IsEnabled = true;

            m_canvas.Strokes.Clear();

            // Zeroed after the canvas is cleared, so the first tick redraws from the first record.
            m_TimeGranules = 0;
            m_AlreadyPaintPoint = 0;

            if (m_timecycle == 17 || m_timecycle == 25)
            {
                m_HandWBPointtimer.Change(0, 50);
            }
            else
            {
                m_HandWBPointtimer.Change(0, m_timecycle);
            }
        }






        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_PlayBackTurnBtn_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_PlayBackTurnBtn_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_PlayBackTurnBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_PlayBackTurnBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Press feedback for back off: darker blue until mouse up or leave restores the enabled
        /// blue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_BackOffBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            m_BackOffPath1.Stroke = m_downcolor;
            m_BackOffPath2.Foreground = m_downcolor;
            m_BackOffPath3.Stroke = m_downcolor;
            m_BackOffPath4.Stroke = m_downcolor;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_BackOffBtn_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_BackOffBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            m_BackOffPath1.Stroke = m_defaultcolor;
            m_BackOffPath2.Foreground = m_defaultcolor;
            m_BackOffPath3.Stroke = m_defaultcolor;
            m_BackOffPath4.Stroke = m_defaultcolor;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_BackOffBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            m_BackOffPath1.Stroke = m_defaultcolor;
            m_BackOffPath2.Foreground = m_defaultcolor;
            m_BackOffPath3.Stroke = m_defaultcolor;
            m_BackOffPath4.Stroke = m_defaultcolor;
        }

        /// <summary>
        /// Press feedback for forward, undone on mouse up or leave only while the button is
        /// enabled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_ForwardBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            m_ForwardPath1.Stroke = m_downcolor;
            m_ForwardPath2.Foreground = m_downcolor;
            m_ForwardPath3.Stroke = m_downcolor;
            m_ForwardPath4.Stroke = m_downcolor;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_ForwardBtn_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Restores the enabled blue only while forward is enabled, so a greyed button stays grey.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_ForwardBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            if (m_ForwardBtn.IsEnabled)
            {
                m_ForwardPath1.Stroke = m_defaultcolor;
                m_ForwardPath2.Foreground = m_defaultcolor;
                m_ForwardPath3.Stroke = m_defaultcolor;
                m_ForwardPath4.Stroke = m_defaultcolor;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_ForwardBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (m_ForwardBtn.IsEnabled)
            {
                m_ForwardPath1.Stroke = m_defaultcolor;
                m_ForwardPath2.Foreground = m_defaultcolor;
                m_ForwardPath3.Stroke = m_defaultcolor;
                m_ForwardPath4.Stroke = m_defaultcolor;
            }
        }

        /// <summary>
        /// Greys the forward icon whenever the button becomes disabled; the code that enables it
        /// also recolours it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_ForwardBtn_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (m_ForwardBtn.IsEnabled == false)
            {
                m_ForwardPath1.Stroke = m_graycolor;
                m_ForwardPath2.Foreground = m_graycolor;
                m_ForwardPath3.Stroke = m_graycolor;
                m_ForwardPath4.Stroke = m_graycolor;
            }
        }

        /// <summary>
        /// Press feedback for reset, undone on mouse up or leave.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_ResetBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            m_ResetPath1.Stroke = m_downcolor;
            m_ResetPath2.Foreground = m_downcolor;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_ResetBtn_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_ResetBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            m_ResetPath1.Stroke = m_defaultcolor;
            m_ResetPath2.Foreground = m_defaultcolor;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_ResetBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            m_ResetPath1.Stroke = m_defaultcolor;
            m_ResetPath2.Foreground = m_defaultcolor;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_canvas_MouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_canvas_MouseMove(object sender, MouseEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        // 三大区域是否支持正常点击
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_PicBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The selected tab label is in m_downcolor, so hover and press colours are applied
            // only to labels not already in that brush.
            if (m_PicTextBlock.Foreground != m_downcolor)
            {
                m_PicTextBlock.Foreground = m_downcolor;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_PicBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (m_PicTextBlock.Foreground != m_downcolor)
            {
                m_PicTextBlock.Foreground = m_defaultcolor;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_PicBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            if (m_PicTextBlock.Foreground != m_downcolor)
            {
                m_PicTextBlock.Foreground = m_defaultcolor;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_PicBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leave restores black only when this tab's underline is hidden, which means it is not
            // the selected tab.
            if (m_PicLine.Visibility == Visibility.Hidden)
            {
                m_PicTextBlock.Foreground = m_black;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_RealTimeBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            if (m_RealTimeTextBlock.Foreground != m_downcolor)
            {
                m_RealTimeTextBlock.Foreground = m_defaultcolor;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_RealTimeBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            // Same rule for the real-time label: black again on leave unless its underline shows
            // it is selected.
            if (m_RealTimeLine.Visibility == Visibility.Hidden)
            {
                m_RealTimeTextBlock.Foreground = m_black;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_RealTimeBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (m_RealTimeTextBlock.Foreground != m_downcolor)
            {
                m_RealTimeTextBlock.Foreground = m_downcolor;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_RealTimeBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (m_RealTimeTextBlock.Foreground != m_downcolor)
            {
                m_RealTimeTextBlock.Foreground = m_defaultcolor;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_PlayBackBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            if (m_PlayBackTextBlock.Foreground != m_downcolor)
            {
                m_PlayBackTextBlock.Foreground = m_defaultcolor;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_PlayBackBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            // Same rule for the playback label, keyed on its underline visibility.
            if (m_PlayBackLine.Visibility == Visibility.Hidden)
            {
                m_PlayBackTextBlock.Foreground = m_black;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_PlayBackBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (m_PlayBackTextBlock.Foreground != m_downcolor)
            {
                m_PlayBackTextBlock.Foreground = m_downcolor;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_PlayBackBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (m_PlayBackTextBlock.Foreground == m_downcolor)
            {
                m_PlayBackTextBlock.Foreground = m_defaultcolor;
            }
        }


        /// <summary>
        /// Speed selection dispatched on the sender's Name, so the case strings must match the Name
        /// values of the speed buttons. Each case stores the tick period in m_timecycle and, if
        /// playback is running, restarts the timer at once. Otherwise the value takes effect the
        /// next time playback starts or resumes. The chosen label is underlined and set to
        /// m_downcolor.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string buttonName = ((System.Windows.Controls.Button)sender).Name.ToString();
            switch (buttonName)
            {
                // 0.25X: one granule every 200 ms, a quarter of the 1.0X rate.
                case "m_0_25Btn":
                    // m_isPlayBackTurnOn is false while paused or outside playback, and then only
                    // the period is stored.
                    if (m_isPlayBackTurnOn == true)
                    {
                        m_HandWBPointtimer.Change(0, 200);
                        m_timecycle = 200;
                    }
                    else
                    {
                        m_timecycle = 200;
                    }

                    m_0_25TextB.Foreground = m_downcolor;
                    m_0_5TextB.Foreground = m_black;
                    m_1_0TextB.Foreground = m_black;
                    m_1_5TextB.Foreground = m_black;
                    m_2_0TextB.Foreground = m_black;
                    m_3_0TextB.Foreground = m_black;

                    m_0_25TextB.TextDecorations = System.Windows.TextDecorations.Underline;
                    m_0_5TextB.TextDecorations = null;
                    m_1_0TextB.TextDecorations = null;
                    m_1_5TextB.TextDecorations = null;
                    m_2_0TextB.TextDecorations = null;
                    m_3_0TextB.TextDecorations = null;

                    break;

                // 0.5X: one granule every 100 ms.
                case "m_0_5Btn":
                    if (m_isPlayBackTurnOn == true)
                    {
                        m_HandWBPointtimer.Change(0, 100);
                        m_timecycle = 100;
                    }
                    else
                    {
                        m_timecycle = 100;
                    }

                    m_0_25TextB.Foreground = m_black;
                    m_0_5TextB.Foreground = m_downcolor;
                    m_1_0TextB.Foreground = m_black;
                    m_1_5TextB.Foreground = m_black;
                    m_2_0TextB.Foreground = m_black;
                    m_3_0TextB.Foreground = m_black;

                    m_0_25TextB.TextDecorations = null;
                    m_0_5TextB.TextDecorations = System.Windows.TextDecorations.Underline;
                    m_1_0TextB.TextDecorations = null;
                    m_1_5TextB.TextDecorations = null;
                    m_2_0TextB.TextDecorations = null;
                    m_3_0TextB.TextDecorations = null;

                    break;

                // 1.0X: one granule every 50 ms, the default.
                case "m_1_0Btn":
                    if (m_isPlayBackTurnOn == true)
                    {
                        m_HandWBPointtimer.Change(0, 50);
                        m_timecycle = 50;
                    }
                    else
                    {
                        m_timecycle = 50;
                    }

                    m_0_25TextB.Foreground = m_black;
                    m_0_5TextB.Foreground = m_black;
                    m_1_0TextB.Foreground = m_downcolor;
                    m_1_5TextB.Foreground = m_black;
                    m_2_0TextB.Foreground = m_black;
                    m_3_0TextB.Foreground = m_black;

                    m_0_25TextB.TextDecorations = null;
                    m_0_5TextB.TextDecorations = null;
                    m_1_0TextB.TextDecorations = System.Windows.TextDecorations.Underline;
                    m_1_5TextB.TextDecorations = null;
                    m_2_0TextB.TextDecorations = null;
                    m_3_0TextB.TextDecorations = null;

                    break;
                case "m_1_5Btn":
                    if (m_isPlayBackTurnOn == true)
                    {
                        m_HandWBPointtimer.Change(0, 38);
                        m_timecycle = 33;
                    }
                    else
                    {
                        m_timecycle = 33;
                    }

                    m_0_25TextB.Foreground = m_black;
                    m_0_5TextB.Foreground = m_black;
                    m_1_0TextB.Foreground = m_black;
                    m_1_5TextB.Foreground = m_downcolor;
                    m_2_0TextB.Foreground = m_black;
                    m_3_0TextB.Foreground = m_black;

                    m_0_25TextB.TextDecorations = null;
                    m_0_5TextB.TextDecorations = null;
                    m_1_0TextB.TextDecorations = null;
                    m_1_5TextB.TextDecorations = System.Windows.TextDecorations.Underline;
                    m_2_0TextB.TextDecorations = null;
                    m_3_0TextB.TextDecorations = null;

                    break;
                case "m_2_0Btn":
                    if (m_isPlayBackTurnOn == true)
                    {
                        m_HandWBPointtimer.Change(0, 50);
                        m_timecycle = 25;
                    }
                    else
                    {
                        m_timecycle = 25;
                    }

                    m_0_25TextB.Foreground = m_black;
                    m_0_5TextB.Foreground = m_black;
                    m_1_0TextB.Foreground = m_black;
                    m_1_5TextB.Foreground = m_black;
                    m_2_0TextB.Foreground = m_downcolor;
                    m_3_0TextB.Foreground = m_black;

                    m_0_25TextB.TextDecorations = null;
                    m_0_5TextB.TextDecorations = null;
                    m_1_0TextB.TextDecorations = null;
                    m_1_5TextB.TextDecorations = null;
                    m_2_0TextB.TextDecorations = System.Windows.TextDecorations.Underline;
                    m_3_0TextB.TextDecorations = null;

                    break;

                case "m_3_0Btn":
                    if (m_isPlayBackTurnOn == true)
                    {
                        m_HandWBPointtimer.Change(0, 50);
                        m_timecycle = 17;
                    }
                    else
                    {
                        m_timecycle = 17;
                    }

                    m_0_25TextB.Foreground = m_black;
                    m_0_5TextB.Foreground = m_black;
                    m_1_0TextB.Foreground = m_black;
                    m_1_5TextB.Foreground = m_black;
                    m_2_0TextB.Foreground = m_black;
                    m_3_0TextB.Foreground = m_downcolor;

                    m_0_25TextB.TextDecorations = null;
                    m_0_5TextB.TextDecorations = null;
                    m_1_0TextB.TextDecorations = null;
                    m_1_5TextB.TextDecorations = null;
                    m_2_0TextB.TextDecorations = null;
                    m_3_0TextB.TextDecorations = System.Windows.TextDecorations.Underline;
                    break;
            }
        }

        /// <summary>
        /// Hover colour for speed labels that are not already in m_downcolor, so the selected speed
        /// keeps its colour.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            string buttonName = ((System.Windows.Controls.Button)sender).Name.ToString();
            switch (buttonName)
            {
                case "m_0_25Btn":
                    if (m_0_25TextB.Foreground == m_downcolor)
                    {

                    }
                    else
                    {
                        m_0_25TextB.Foreground = m_defaultcolor;
                    }
                    break;
                case "m_0_5Btn":
                    if (m_0_5TextB.Foreground == m_downcolor)
                    {

                    }
                    else
                    {
                        m_0_5TextB.Foreground = m_defaultcolor;
                    }
                    break;
                case "m_1_0Btn":
                    if (m_1_0TextB.Foreground == m_downcolor)
                    {

                    }
                    else
                    {
                        m_1_0TextB.Foreground = m_defaultcolor;
                    }
                    break;
                case "m_1_5Btn":
                    if (m_1_5TextB.Foreground == m_downcolor)
                    {

                    }
                    else
                    {
                        m_1_5TextB.Foreground = m_defaultcolor;
                    }
                    break;
                case "m_2_0Btn":
                    if (m_2_0TextB.Foreground == m_downcolor)
                    {

                    }
                    else
                    {
                        m_2_0TextB.Foreground = m_defaultcolor;
                    }
                    break;
                case "m_3_0Btn":
                    if (m_3_0TextB.Foreground != m_downcolor)
                    {
                        m_3_0TextB.Foreground = m_defaultcolor;
                    }
                    break;
            }
        }

        /// <summary>
        /// The underline marks the selected speed, so a label without one goes back to black while
        /// the selected label keeps its colour.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            string buttonName = ((System.Windows.Controls.Button)sender).Name.ToString();
            switch (buttonName)
            {
                case "m_0_25Btn":
                    if (m_0_25TextB.TextDecorations == null)
                    {
                        m_0_25TextB.Foreground = m_black;
                    }
                    break;
                case "m_0_5Btn":
                    if (m_0_5TextB.TextDecorations == null)
                    {
                        m_0_5TextB.Foreground = m_black;
                    }
                    break;
                case "m_1_0Btn":
                    if (m_1_0TextB.TextDecorations == null)
                    {
                        m_1_0TextB.Foreground = m_black;
                    }
                    break;
                case "m_1_5Btn":
                    if (m_1_5TextB.TextDecorations == null)
                    {
                        m_1_5TextB.Foreground = m_black;
                    }
                    break;
                case "m_2_0Btn":
                    if (m_2_0TextB.TextDecorations == null)
                    {
                        m_2_0TextB.Foreground = m_black;
                    }
                    break;
                case "m_3_0Btn":
                    if (m_3_0TextB.TextDecorations == null)
                    {
                        m_3_0TextB.Foreground = m_black;
                    }
                    break;
            }
        }

        /// <summary>
        /// Press feedback: the pressed label turns m_downcolor, and Button_Click then recolours all
        /// labels for the chosen speed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            string buttonName = ((System.Windows.Controls.Button)sender).Name.ToString();
            switch (buttonName)
            {
                case "m_0_25Btn":
                    if (m_0_25TextB.Foreground == m_downcolor)
                    {

                    }
                    else
                    {
                        m_0_25TextB.Foreground = m_downcolor;
                    }
                    break;
                case "m_0_5Btn":
                    if (m_0_5TextB.Foreground == m_downcolor)
                    {

                    }
                    else
                    {
                        m_0_5TextB.Foreground = m_downcolor;
                    }
                    break;
                case "m_1_0Btn":
                    if (m_1_0TextB.Foreground == m_downcolor)
                    {

                    }
                    else
                    {
                        m_1_0TextB.Foreground = m_downcolor;
                    }
                    break;
                case "m_1_5Btn":
                    if (m_1_5TextB.Foreground == m_downcolor)
                    {

                    }
                    else
                    {
                        m_1_5TextB.Foreground = m_downcolor;
                    }
                    break;
                case "m_2_0Btn":
                    if (m_2_0TextB.Foreground == m_downcolor)
                    {

                    }
                    else
                    {
                        m_2_0TextB.Foreground = m_downcolor;
                    }
                    break;
                case "m_3_0Btn":
                    if (m_3_0TextB.Foreground != m_downcolor)
                    {
                        m_3_0TextB.Foreground = m_downcolor;
                    }
                    break;
            }
        }

        /// <summary>
        /// After a press the label is already in m_downcolor, so this leaves it for Button_Click.
        /// It only applies the hover blue to a label that has some other colour.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Button_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            string buttonName = ((System.Windows.Controls.Button)sender).Name.ToString();
            switch (buttonName)
            {
                case "m_0_25Btn":
                    if (m_0_25TextB.Foreground == m_downcolor)
                    {

                    }
                    else
                    {
                        m_0_25TextB.Foreground = m_defaultcolor;
                    }
                    break;
                case "m_0_5Btn":
                    if (m_0_5TextB.Foreground == m_downcolor)
                    {

                    }
                    else
                    {
                        m_0_5TextB.Foreground = m_defaultcolor;
                    }
                    break;
                case "m_1_0Btn":
                    if (m_1_0TextB.Foreground == m_downcolor)
                    {

                    }
                    else
                    {
                        m_1_0TextB.Foreground = m_defaultcolor;
                    }
                    break;
                case "m_1_5Btn":
                    if (m_1_5TextB.Foreground == m_downcolor)
                    {

                    }
                    else
                    {
                        m_1_5TextB.Foreground = m_defaultcolor;
                    }
                    break;
                case "m_2_0Btn":
                    if (m_2_0TextB.Foreground == m_downcolor)
                    {

                    }
                    else
                    {
                        m_2_0TextB.Foreground = m_defaultcolor;
                    }
                    break;
                case "m_3_0Btn":
                    if (m_3_0TextB.Foreground != m_downcolor)
                    {
                        m_3_0TextB.Foreground = m_defaultcolor;
                    }
                    break;
            }
        }
    }
}
