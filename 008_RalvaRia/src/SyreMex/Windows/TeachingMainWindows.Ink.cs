/*
 * Runs the teaching window's ink annotation layer and some of its window handling. One InkCanvas
 * is shared by three ink stores: whiteboard strokes, desktop strokes, and an array with one slot
 * per PowerPoint slide. Save methods copy the canvas strokes into a store, and open methods clear
 * the canvas and load a copy of a store. StartWindow allocates the slide array, SlideShowNextClick
 * saves the slide being left and restores the slide being entered, and EndPPT drops the array and
 * returns to desk ink, all through the window's dispatcher. Pop-up pen panels change the canvas's
 * default drawing attributes, and further handlers block Alt+F4, confirm closing, and apply
 * downloaded student avatars.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Ink;
using System.Windows.Input;
using System.ComponentModel;
using ObviBex;
using System.Collections.Generic;
using RalvaRia.SyreMex.Data;

using System.Threading;
using System.Windows.Threading;
using RalvaRia.ObteRix;
using System.Windows.Media;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.SyreMex.Tool;
using RalvaRia.ObvoTor;
using System.Linq;
using CommonTools = RalvaRia.SyreMex.Tool.CommonTools;
namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// TeachingMainWindows.xaml 的交互逻辑
    /// </summary>
    public partial class TeachingMainWindows : System.Windows.Window, IDisposable
    {

        #region 批注成员
        /// <summary>
        /// Suppresses finalization, then forces a collection, waits for pending finalizers and
        /// collects again. IsDisposed is set only if these steps finish without throwing.
        /// Window_Closed calls this when the window closes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            try
            {
                GC.SuppressFinalize(this);
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                IsDisposed = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("TeachingMainWindows___Dispose__" + ex.Message,true);
            }
        }
        #endregion

        #region 批注加载,销毁和响应

        ///<summary>
        /// 启动到白板状态
        ///</summary>
        ///
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenWhiteBoardHandWriting()
        {
            try
            {
                // The canvas is cleared first, so with no saved whiteboard ink (null) the board
                // opens empty.
                m_inkcanvas.Strokes.Clear();
                if(null!=m_WhiteBoardStrokes)
                {
                    // The canvas gets a new collection built from the saved strokes. Adding or
                    // removing strokes on the canvas then leaves m_WhiteBoardStrokes unchanged
                    // until SaveWhiteBoardHandWriting copies the canvas back.
                    m_inkcanvas.Strokes = new StrokeCollection(m_WhiteBoardStrokes);
                }
            }
            catch (Exception e)
            {
                InfoLog.write("OpenWhiteBoardHandWriting error:"+e.Message,true);
            }
        }
        ///<summary>
        /// 启动到桌面状态
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenDeskHandWriting()
        {
            try
            {
                // Same pattern as the whiteboard: clear the canvas, then load a separate
                // collection built from m_DeskStrokes if one exists.
                m_inkcanvas.Strokes.Clear();
                if(null!=m_DeskStrokes)
                {
                    m_inkcanvas.Strokes = new StrokeCollection(m_DeskStrokes);
                }
            }
            catch (Exception e)
            {
                InfoLog.write("OpenDeskHandWriting error:" + e.Message, true);
            }
        }
        ///<summary>
        /// 保存PPT第PageIndex页的批注记录
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SavePPTHandWritingToList(int PageIndex)
        {
            try
            {
                // Nothing is stored while m_strokesarray is null, which is the case after EndPPT
                // or before StartWindow.
                if (null != m_inkcanvas.Strokes && null!=m_strokesarray)
                {
                    // PageIndex is 1-based. Saving page 3 writes slot 2.
                    m_strokesarray[PageIndex - 1] = new StrokeCollection(m_inkcanvas.Strokes);
                }
            }
            catch (Exception e)
            {
                InfoLog.write("SavePPTHandWritingToList error:" + e.Message + "  stacktrace:"+e.StackTrace, true);

            }
        }
        ///<summary>
        /// 关闭白板批注，并保存批注记录
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveWhiteBoardHandWriting()
        {
            try
            {
                if (null != m_inkcanvas.Strokes)
                {
                    // Stores a separate collection, so later canvas edits don't change the saved
                    // whiteboard ink.
                    m_WhiteBoardStrokes = new StrokeCollection(m_inkcanvas.Strokes);
                }
            }
            catch (Exception e)
            {
                InfoLog.write("SaveWhiteBoardHandWriting error:" + e.Message, true);
            }
        }
        ///<summary>
        /// 关闭桌面批注，并保存批注记录
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveDeskHandWriting()
        {
            try
            {
                // m_DeskStrokes is always non-null after a successful call: an empty canvas stores
                // a new empty collection, not null.
                if (m_inkcanvas.Strokes.Count != 0)
                {
                    m_DeskStrokes = new StrokeCollection(m_inkcanvas.Strokes);
                }
                else
                {
                    m_DeskStrokes = new StrokeCollection();
                }
            }
            catch (Exception e)
            {
                InfoLog.write("SaveDeskHandWriting error:" + e.Message, true);
            }
        }
        /// <summary>
        /// Clicking on the canvas closes whichever pen or eraser pop-up panel is showing, so
        /// drawing starts with no panel covering the board.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseDown_inkcanvas(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (Visibility.Visible == m_penchildrenUI.Visibility)
                {
                    m_penchildrenUI.Visibility = Visibility.Hidden;
                }
                if (Visibility.Visible == m_eraserchildrenUI.Visibility)
                {
                    m_eraserchildrenUI.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseDown_inkcanvas error:" + ex.Message, true);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseClickAnyBtn(int choose,int pen,int eraser)
        {
        }
        /// <summary>
        /// 隐藏所有的子UI
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HideAllChildrenUIs()
        {
            try
            {
                // Hiding every pop-up is delegated entirely to CloseThreeToolGrid, and any
                // exception from it is logged here.
                CloseThreeToolGrid();
            }
            catch (Exception ex)
            {
                InfoLog.write("HideAllChildrenUIs error:" + ex.Message, true);
            }
        }
        /// <summary>
        /// 设置画笔批注的一些初始化参数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetPen()
        {
            try
            {
                // Fixed starting pen: pressure ignored, curve fitting on, and a round 5x5 tip. The
                // pen panel's width, alpha and colour handlers below change these defaults later.
                m_inkcanvas.DefaultDrawingAttributes.IgnorePressure = true;
                m_inkcanvas.DefaultDrawingAttributes.FitToCurve = true;
                m_inkcanvas.DefaultDrawingAttributes.StylusTip = StylusTip.Ellipse;
                m_inkcanvas.DefaultDrawingAttributes.Width = 5;
                m_inkcanvas.DefaultDrawingAttributes.Height = 5;
                this.OnMouseClickAnyBtn(1, 0, 0);
                m_inkcanvas.EditingMode = InkCanvasEditingMode.Ink;
                m_peninfo.m_statestyle = PenInfoData.StateTypeEnum.NORMAL;
                // Resetting the pen also wipes whatever ink is on the canvas.
                m_inkcanvas.Strokes.Clear();
                // Handlers are attached with +=, so each call to ResetPen adds another
                // subscription to these touch and panel events.
                m_inkcanvas.TouchDown += OnTouchDown;
                m_inkcanvas.TouchUp += OnTouchUp;
                m_inkcanvas.TouchMove += OnTouchMove;
                // A new, empty stroke dictionary keyed by int replaces any earlier one.
                m_currentCanvasStrokes = new Dictionary<int, Stroke>();
                this.m_penchildrenUI.ChangePenWidthEvent += PenchildrenUIChangePenWidth;
                this.m_penchildrenUI.ChangePenAlphEvent += PenchildrenUIChangePenAlph;
                this.m_penchildrenUI.ChangePenColEvent += PenchildrenUIChangePenCol;
                this.m_eraserchildrenUI.ClearAllEvent += EraserchildrenUIClearAll;
            }
            catch (Exception ex)
            {
                InfoLog.write("ResetPen error:" + ex.Message, true);
            }
        }
        /// <summary>
        /// 改变画笔的颜色
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PenchildrenUIChangePenCol(System.Drawing.Color col)
        {
            try
            {
                this.m_peninfo.m_color = col;
                // The current alpha is kept and only the RGB changes. With alpha 200 and pure red,
                // the pen becomes ARGB(200,255,0,0).
                this.m_inkcanvas.DefaultDrawingAttributes.Color = System.Windows.Media.Color.FromArgb((byte)this.m_peninfo.m_alpha, col.R, col.G, col.B);
            }
            catch (Exception ex)
            {
                InfoLog.write("PenchildrenUIChangePenCol error:" + ex.Message, true);
            }
        }
        /// <summary>
        ///  改变画笔的Alph
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PenchildrenUIChangePenAlph(double alp)
        {
            try
            {
                // The panel value is inverted into an alpha. For example, alp 55 gives alpha 200,
                // alp 0 gives fully opaque 255, and alp 255 gives alpha 0.
                this.m_peninfo.m_alpha = (int)(255 - alp);
                // The new alpha is combined with the stored RGB, so a later colour change keeps
                // this transparency.
                this.m_inkcanvas.DefaultDrawingAttributes.Color = System.Windows.Media.Color.FromArgb((byte)this.m_peninfo.m_alpha, m_peninfo.m_color.R, m_peninfo.m_color.G, m_peninfo.m_color.B);
            }
            catch (Exception ex)
            {
                InfoLog.write("PenchildrenUIChangePenAlph error:" + ex.Message, true);
            }
        }
        /// <summary>
        /// 改变画笔宽度
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PenchildrenUIChangePenWidth(double width)
        {
            try
            {
                // The integer record truncates the value, so 7.6 is stored as 7, while the canvas
                // tip uses the exact 7.6 for both width and height.
                m_peninfo.m_penwidth = (int)width;
                m_inkcanvas.DefaultDrawingAttributes.Width = width;
                m_inkcanvas.DefaultDrawingAttributes.Height = width;
            }
            catch (Exception ex)
            {
                InfoLog.write("PenchildrenUIChangePenWidth error:" + ex.Message, true);
            }
        }
        /// <summary>
        /// 收到PPT翻页的消息
        /// </summary>
        /// <param name="slideIndex">当前PPT翻页的页码</param>
        /// <param name="slidesCount">当前PPT的总页码</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SlideShowNextClick(int slideIndex, int slidesCount)
        {
            try
            {
                // Slide changes are ignored entirely while the current class id is "-1001".
                if (Data.SysInfoData.m_staticsysinfodata.m_currentclassid == "-1001")
                    return;
                // A report of the page that is already showing does nothing, so the canvas is not
                // saved and reloaded for the same slide.
                if (m_PageCurrent != slideIndex)
                {
                    // The save and restore run later on the window's dispatcher. This method
                    // returns before the canvas changes, and exceptions inside the delegate are
                    // not caught by the surrounding try.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
                    {
                        // After EndPPT sets the array to null, slide changes leave the canvas
                        // untouched.
                        if (null != m_strokesarray)
                        {
                            // Page indices are 1-based, so slot m_PageCurrent - 1 holds that page.
                            // A copy of the canvas collection is stored here.
                            m_strokesarray[m_PageCurrent - 1] = new StrokeCollection(m_inkcanvas.Strokes);
                            m_PageCurrent = slideIndex;
                            // Anything past the last slide (slideIndex > slidesCount) always
                            // starts with an empty canvas and never restores saved ink.
                            if (slideIndex <= slidesCount)
                            {
                                // The array grows when the show reports more slides than were
                                // allocated. For example, 10 slots and slidesCount 12 give a new
                                // 12-slot array with the first 10 copied, so slides 11 and 12
                                // start empty.
                                if (m_strokesarray.Length < slidesCount)
                                {
                                    StrokeCollection[] tmp = m_strokesarray;
                                    m_strokesarray = new StrokeCollection[slidesCount];
                                    for (int i = 0; i < tmp.Length; i++)
                                    {
                                        m_strokesarray[i] = tmp[i];
                                    }
                                    tmp = null;
                                }
                                // A saved slide is restored as a separate copy, so drawing on it
                                // does not change the stored collection until the next page change
                                // saves it.
                                if (null != m_strokesarray[m_PageCurrent - 1]) //如果此页有数据
                                {
                                    m_inkcanvas.Strokes = new StrokeCollection(m_strokesarray[m_PageCurrent - 1]);
                                }
                                else
                                {
                                    m_inkcanvas.Strokes.Clear();
                                }
                            }
                            else
                            {
                                m_inkcanvas.Strokes.Clear();
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("TeachingMainWindows_SlideShowNextClick" + ex.Message, true);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetMonitor(bool ismainscreen)
        {
        }
        //开始放映ppt
        /// <summary>
        /// 消息通知PPT开始放映
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartWindow(int count,int currentpage)
        {
            // Invoke is synchronous, so the caller waits until this setup has finished on the UI
            // thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                // The add-in's slide show runs in the one PowerPoint on the machine: a new
                // Application object attaches to the running one.
                RalvaRia.SyreMex.Tool.CommonTools.PPTManager.m_staticpptmanager.m_pptapp = new Microsoft.Office.Interop.PowerPoint.Application();
                //启动PPT并进入白板状态
                if (null != RalvaRia.SyreMex.Tool.CommonTools.PPTManager.m_staticpptmanager.m_pptapp && null != RalvaRia.SyreMex.Tool.CommonTools.PPTManager.m_staticpptmanager.m_pptapp.SlideShowWindow)
                {
                    // The page number, the per-slide array of count slots and the switch to the
                    // whiteboard are set up only when a slide show window is present. Otherwise
                    // the previous state is left as it was.
                    m_PageCurrent = currentpage;
                    m_strokesarray = new StrokeCollection[count];
                    // Passes a placeholder sender and null event args to reuse the whiteboard
                    // button's click handler.
                    OnClick_WhiteBoardOpenbtn(new object(), null);
                }
            }));
        }
        ///<summary>
        /// 关闭PPT放映
        ///</summary>
        ///
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndPPT()
        {
            try
            {
                // As in SlideShowNextClick, the end of a show is ignored while the current class
                // id is "-1001".
                if (Data.SysInfoData.m_staticsysinfodata.m_currentclassid == "-1001")
                    return;
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
                {
                    //关闭画笔批注
                    if (Visibility.Hidden != m_penchildrenUI.Visibility)
                    {
                        m_penchildrenUI.Visibility = Visibility.Hidden;
                    }
                    //删除支持批注的数据记录
                    if (null != m_strokesarray)
                    {
                        // Dropping the array discards every slide's saved ink for this show.
                        m_strokesarray = null;
                    }
                    // Switches to desktop annotation only when the teaching window registered in
                    // ManageWindows exists and is visible.
                    if (null != RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_teachingmainwindows && RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_teachingmainwindows.Visibility == System.Windows.Visibility.Visible)
                    {
                        OnClick_DeskOpenbtn(new object(), null);//桌面批注
                    }
                });
            }
            catch (Exception ex)
            {
                InfoLog.write("TeachingMainWindows_EndPPT" + ex.Message, true);
            }
        }
        /// <summary>
        /// 触摸开始事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTouchDown(object sender, TouchEventArgs touchEventArgs)
        {
        }
        /// <summary>
        /// 触摸结束事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTouchUp(object sender, TouchEventArgs touchEventArgs)
        {
        }
        /// <summary>
        /// 触摸点移动事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTouchMove(object sender, TouchEventArgs touchEventArgs)
        {
        }
        /// <summary>
        /// 此笔迹是否邻近笔迹
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsNearbyPoint(Stroke stroke, System.Drawing.Point point)
        {
            // The stroke counts as near when any of its stylus points lies inside an open 10x10
            // box around the point. For point (100,100), a stylus point at X 104 matches but one
            // at X 105 does not, because the bounds are strict.
            return stroke.StylusPoints.Any(stylusPoint => stylusPoint.X > point.X - 5
                 && stylusPoint.X < point.X + 5
                 && stylusPoint.Y > point.Y - 5
                 && stylusPoint.Y < point.Y + 5);

        }

        /// <summary>
        /// 处理清除全部批注的事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EraserchildrenUIClearAll()
        {
            try
            {
                // After the canvas is cleared, the arrow button's choose handler is run as if the
                // arrow button had been clicked.
                m_inkcanvas.Strokes.Clear();
                this.OnMouseClick_choosebtn(m_ArrowBtn, null);
            }
            catch (Exception ex)
            {
                InfoLog.write("TeachingMainWindows_EraserchildrenUIClearAll" + ex.Message, true);
            }
        }

        #endregion

        #region Override

        /// <summary>
        /// 处理Window类的PreviewKeyDown事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // While Alt is held, WPF reports the pressed key through SystemKey, so both Alt
                // and Alt+F4 are detected on that property.
                if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
                {
                    this.AltDown = true;
                }
                else if (e.SystemKey == Key.F4 && AltDown)
                {
                    // Marking Alt+F4 handled stops the system from closing the window through that
                    // shortcut.
                    e.Handled = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("TeachingMainWindows_Window_PreviewKeyDown" + ex.Message, true);
            }
        }
        /// <summary>
        /// 处理Window类的PreviewKeyUp事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
                {
                    // AltDown is cleared on Alt release, so F4 pressed after releasing Alt is not
                    // blocked.
                    this.AltDown = false;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("TeachingMainWindows_Window_PreviewKeyUp" + ex.Message, true);
            }
        }

        public EvreDorSchoolWindow OwnerWindow
        {
            get { return m_ownerWindow; }

            // Readable by any caller but settable only within this assembly. The same holds for
            // Handle below.
            internal set { m_ownerWindow = value; }
        }

        public IntPtr Handle
        {
            get { return m_handle; }

            internal set { m_handle = value; }
        }
        #endregion

        #region Override
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_Closed(object sender, EventArgs e)
        {
            Dispose();
        }
        /// <summary>
        /// 窗体关闭事件处理
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            try
            {
                // Closing asks for confirmation only when the class id in DsUseParam is not
                // "-1001". For that id the close goes ahead without a dialog.
                if (ObviBex.DsUseParam.m_staticuseparam.m_classid != "-1001")
                {
                    string content = "";
                    if (SystemConfigInfo.s_IsOffline)
                    {
                        content = "";
                    }
                    // The dialog is registered in ManageWindows as the current alert window, and
                    // ShowDialog blocks until the user answers.
                    DsConfirmWindow confirmWindow = new DsConfirmWindow(content, "", "");
                    CommonTools.ManageWindows.m_staticmanagewindows.m_alertwindow = confirmWindow;
                    confirmWindow.ShowDialog();
                    if (confirmWindow.Sure == false)
                    {
                        // Cancelling the dialog cancels the close and leaves the window open.
                        // Confirming runs the class-over button's handler before the window
                        // closes.
                        e.Cancel = true;
                    }
                    else
                    {
                        this.OnClick_m_ClessOverBtn(new object(), null);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("TeachingMainWindows_OnWindowClosing" + ex.Message, true);
            }
        }

        /// <summary>
        /// 设置学生头像
        /// </summary>
        /// <param name="msg"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NotifyProce(MutThreadDownLoadFile.DownMsg msg)
        {
            try
            {
                // Only acts when msg.size converts to 100. Any other value is ignored.
                if (Convert.ToInt16(msg.size) == 100)
                {
                    // avatar_lock_flag serializes concurrent notifications, so the student list
                    // and the refreshed windows are updated by one call at a time.
                    lock (avatar_lock_flag)
                    {
                        // msg.strfilename is used as the person id and msg.tag as the local avatar
                        // path.
                        string personid = msg.strfilename;
                        string avatarFilePath = msg.tag;
                        foreach (StudentInfo i in SysInfoData.m_staticsysinfodata.m_allstulist)
                        {
                            if (i.Person_ID.Equals(personid))
                            {
                                i.AvatarFileLocalPath = avatarFilePath;
                                // Only the first student with a matching Person_ID gets the new
                                // path.
                                break;
                            }
                        }
                        //刷新学生上课状态主窗体
                        if (null != CommonTools.ManageWindows.m_staticmanagewindows.m_classmembershowwindow && CommonTools.ManageWindows.m_staticmanagewindows.m_classmembershowwindow.Visibility == System.Windows.Visibility.Visible)
                        {
                            CommonTools.ManageWindows.m_staticmanagewindows.m_classmembershowwindow.SetData(true);
                        }
                        //刷新推屏主窗体
                        if (null != CommonTools.ManageWindows.m_staticmanagewindows.m_PushScreenWindow && CommonTools.ManageWindows.m_staticmanagewindows.m_PushScreenWindow.Visibility == System.Windows.Visibility.Visible)
                        {
                            CommonTools.ManageWindows.m_staticmanagewindows.m_PushScreenWindow.SetData(true);
                        }
                        //刷新导出窗体
                        if (null != CommonTools.ManageWindows.m_staticmanagewindows.m_SingleSendWindow && CommonTools.ManageWindows.m_staticmanagewindows.m_SingleSendWindow.Visibility == System.Windows.Visibility.Visible)
                        {
                            CommonTools.ManageWindows.m_staticmanagewindows.m_SingleSendWindow.SetData();
                        }
                        //刷新数据统计窗口
                        foreach (DataStatisticsItem i in DataStatisticsController.m_DataStatisticsController.m_StuList)
                        {
                            if (i.Stu_Person_Id.Equals(personid))
                            {
                                i.AvatarFileLocalPath = avatarFilePath;
                                break;
                            }
                        }
                        //刷新点评窗口学生列表
                        if (null != CommonTools.ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_AppraiseCommentsWindow && CommonTools.ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_AppraiseCommentsWindow.Visibility == this.Visibility
                            && CommonTools.ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_AppraiseCommentsWindow.Page_Content.Content == CommonTools.ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_AppraiseCommentsWindow.m_AllStudentFrame)
                        {
                            CommonTools.ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_AppraiseCommentsWindow.m_AllStudentPage.RefreshOnlineState();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("TeachingMainWindows_NotifyProce" + ex.Message, true);
            }
        }

        #endregion
    }
}
