/*
 * Draws pen strokes on an ink canvas, either live from pen events or by replaying a saved list of
 * points. Each incoming device point is rotated and scaled by compressPoint, then either starts a
 * new Stroke through AddNewStroke or is appended to the canvas's last stroke. The choice depends
 * on the previous state value: m_lastState for live input, the preceding list entry for replay.
 * The two buttons switch modes: the picture button stops live input and redraws m_LIST, and the
 * real-time button re-enables live input.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Media;
using RalvaRia.ObteRix;
using System.Windows.Ink;
using System.Windows.Input;
using RalvaRia.SyreMex.Windows.InteractionWindow.PaperPenClass;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.PaperPenClass.UserControls
{
    /// <summary>
    /// PaPerPenClassDrawingUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class PaPerPenClassDrawingUserControl : UserControl
    {
        public PaPerPenClassDrawingUserControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 重构后 最终利用压缩法来将笔记的坐标系统换至显示屏上面 iPad纸上的坐标系统为800*600 x是笔与纸接触的长度 y是笔与纸接触高度
        /// 真实世界纸的尺寸长宽比为sqart 2/2 这时候 x的真实值是 y*sqrt2/2  y的真实值是x*sqrt2/2
        /// </summary>
        int m_nDeviceW = 22600;//真实宽度
        /// <summary>
        /// Device extents in pen coordinates. compressPoint uses m_nDeviceW to flip the rotated Y
        /// axis, and uses both values to derive the scale factor.
        /// </summary>
        int m_nDeviceH = 16650;//真实高度
        /// <summary>
        /// 保存机器的MAC坐标
        /// </summary>
        public string m_mac = "";
        /// <summary>
        /// 是否允许写入
        /// </summary>
        public bool m_AllowPaint = false;
        /// <summary>
        /// 上一次状态机
        /// </summary>
        private int m_lastState = 0;
        /// <summary>
        /// 保存点信息的集合
        /// </summary>
        public List<PaperPenClassSubQuestionWindow.PointInfo> m_LIST = new List<PaperPenClassSubQuestionWindow.PointInfo>();
        /// <summary>
        /// 定义深蓝色
        /// </summary>
        SolidColorBrush m_DeepBlue = new SolidColorBrush(Color.FromArgb(255, 1,120,234));
        /// <summary>
        /// 定义浅蓝色
        /// </summary>
        SolidColorBrush m_ShallowBlue = new SolidColorBrush(Color.FromArgb(255, 49, 168, 250));
        #region 实时书写的方法
        /// <summary>
        /// 触发的方法
        /// </summary>
        /// <param name="sMac"></param>
        /// <param name="us"></param>
        /// <param name="ux"></param>
        /// <param name="uy"></param>
        /// <param name="up"></param>
        private void EVENT_RobotPenInfoHandler(String sMac, UInt16 us, UInt16 ux, UInt16 uy, UInt16 up) 
        {
            try
            {
                // A zero pressure value ends the current stroke by resetting m_lastState, so the
                // next pressed point starts a fresh stroke. This happens before the MAC and
                // permission checks, so it applies to every pen.
                if (up <= 0)//笔抬起来的情况
                {
                    m_lastState = 0;
                    return;
                }
                #region 有值和有压力情况
                // Events from a pen whose address differs from m_mac, or that arrive while
                // painting is disabled, are ignored and leave m_lastState untouched.
                if (sMac == m_mac && m_AllowPaint)
                {
                    // Only state 0x11 draws. Any other non-zero state is still stored in
                    // m_lastState below, so a later 0x11 point appends to the last stroke instead
                    // of starting a new one.
                    if (us == 0x11)//正写
                    {
                        //坐标转换
                        Point pt = new Point(ux, uy);
                        compressPoint(ref pt);
                        // A zero last state means no stroke is in progress for this pen-down, so a
                        // new stroke is created with this point as its first point.
                        if (m_lastState == 0)//第一个点 
                        {
                            //第一个点 需要创建笔迹
                            AddNewStroke(pt);
                        }
                        else
                        {
                            //在对应的笔迹点上面增加一个对应的点
                            m_canvas.Dispatcher.Invoke(new Action(delegate
                            {
                                // Dispatcher.Invoke runs this on the canvas's thread and blocks
                                // until it finishes. The point goes onto the most recently added
                                // stroke, which the previous non-zero state is expected to have
                                // created.
                                int nCount = m_canvas.Strokes.Count;
                                StylusPoint s = new StylusPoint(pt.X, pt.Y);
                                m_canvas.Strokes[nCount - 1].StylusPoints.Add(s);
                            }));
                        }
                    }
                    // Recording the state after the point is handled is what lets the next event
                    // tell a continuation from a pen-down.
                    m_lastState = us;
                }
                #endregion
            }
            catch (Exception es)
            {
                InfoLog.write("笔迹书写视图触发事件出现异常：" + es.Message, true);
            }
        }
        /// <summary>
        /// 方法用于实现当前数据多批次重绘制
        /// </summary>
        /// <param name="list"></param>
        public void Restore(List<PaperPenClassSubQuestionWindow.PointInfo> list)  
        {
            try
            {
                for(int i =0;i<list.Count;i++)
                {
                    //获取点跟状态机
                    PaperPenClassSubQuestionWindow.PointInfo ptinfo = list[i];
                    // Entries with state 0 mark pen-up gaps. They draw nothing, but they make the
                    // next drawn entry start a new stroke.
                    if (ptinfo.us != 0x00)//正写
                    {
                        //如果状态机不为0的情况才会显示相关的图像信息
                        compressPoint(ref ptinfo.pt);
                        if (i == 0)//说明第一笔是需要进行绘制的
                        {
                            AddNewStroke(ptinfo.pt);
                        }
                        else
                        {
                            // The previous entry's state decides continuity. For example, states
                            // 0x11, 0x11, 0, 0x11 produce two strokes: the first has two points
                            // and the second has one.
                            if (list[i - 1].us == 0)//上一个状态机为空的情况  这时候表示需要重绘制的高体
                            {
                                //增加新笔迹操作
                                AddNewStroke(ptinfo.pt);
                            }
                            else
                            {
                                //在对应的笔迹点上面增加一个对应的点
                                m_canvas.Dispatcher.Invoke(new Action(delegate
                                {
                                    int nCount = m_canvas.Strokes.Count;
                                    StylusPoint s = new StylusPoint(ptinfo.pt.X, ptinfo.pt.Y);
                                    m_canvas.Strokes[nCount - 1].StylusPoints.Add(s);
                                }));
                            }
                        }
                    }
                }
            }
            catch (Exception es)
            {
                InfoLog.write("笔迹书写视图重构画像出现异常：" + es.Message, true);
            }
        }
        /// <summary>
        ///  方法用于增加一个新笔迹
        /// </summary>
        /// <param name="point"></param>
        private void AddNewStroke(Point point) 
        {
            try
            {
                StylusPoint s= new StylusPoint(point.X, point.Y);
                StylusPointCollection spc = new StylusPointCollection();
                spc.Add(s);
                // The point collection is built on the calling thread, and the stroke is added on
                // the canvas's thread. Cloning the default drawing attributes gives each stroke
                // its own copy, so later changes to the defaults do not restyle strokes that are
                // already drawn.
                m_canvas.Dispatcher.Invoke(new Action(delegate
                {
                    //获得画笔属性
                    DrawingAttributes da = m_canvas.DefaultDrawingAttributes.Clone();
                    //新生成一个笔迹
                    Stroke stroke = new Stroke(spc, da);
                    //增加进去
                    m_canvas.Strokes.Add(stroke);
                }));
            }
            catch (Exception es)
            {
                InfoLog.write("笔迹书写视图添加新笔迹出现异常：" + es.Message, true);
            }
        }
        /// <summary>
        /// 方法用于处理坐标点信息 
        /// 先处理旋转事宜
        /// 然后再压缩坐标
        /// </summary>
        /// <param name="point"></param>
        private void compressPoint(ref Point point) 
        {
            try
            {
                #region 旋转坐标系
                // Rotates the point by 90 degrees: the new X is the old Y, and the new Y is the
                // device width minus the old X. For example, (22600, 0) becomes (0, 0), and (0,
                // 16650) becomes (16650, 22600).
                double tmp = point.Y;
                point.Y = m_nDeviceW - point.X;
                point.X = tmp;
                #endregion
                #region 坐标系压缩  传入的坐标均是以此号纸的坐标系
                double m_nCompressW = 0, m_nCompressH = 0;
                double m_nCompress = 0;
                //高度要*600 宽度要*800系统要获取显示屏的宽 和高 然后找到 最小的一边 就是坐标压缩的指标
                this.Dispatcher.Invoke(new Action(delegate
                {
                    // The candidate factors are 16650/600 = 27.75 and 22600/800 = 28.25. The
                    // smaller one, 27.75, is used, so both axes are divided by the same factor and
                    // the aspect ratio is preserved.
                    m_nCompressW = m_nDeviceH / 600.0;
                    m_nCompressH = m_nDeviceW / 800.0;
                }));
                // Choosing the smaller factor yields the larger scaled output. Continuing the
                // example, (16650, 22600) maps to (600, about 814.4), so the rotated height runs
                // past 800.
                if (m_nCompressW > m_nCompressH)
                {
                    m_nCompress = m_nCompressH;
                }
                else
                {
                    m_nCompress = m_nCompressW;
                }
                #endregion
                // The results pass through float before being stored back, which drops some
                // precision from the double coordinates.
                float f2 = (float)(point.X / m_nCompress);
                float f3 = (float)(point.Y / m_nCompress);
                point.X = f2;
                point.Y = f3;
            }
            catch (Exception es)
            {
                InfoLog.write("笔迹书写视图坐标转换出现异常：" + es.Message, true);
            }
        }
        #endregion

        #region 界面上面的两个按钮事件
        /// <summary>
        /// 点击后自身变成深 另一个变成浅
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_PicBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                m_PicBtn.Background = m_DeepBlue;
                m_RealTimeBtn.Background = m_ShallowBlue;
                // Live input is switched off before the canvas is cleared and m_LIST is replayed,
                // so pen events cannot add points during the redraw.
                m_AllowPaint = false;
                m_canvas.Strokes.Clear();
                //开始绘制集合
                Restore(m_LIST);
            }
            catch (Exception es)
            {
                InfoLog.write("笔迹书写视图触发点击图片按钮出现异常：" + es.Message, true);
            }
        }
        /// <summary>
        /// 点击后自身变成深 另一个变成浅
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_RealTimeBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                m_PicBtn.Background = m_ShallowBlue;
                m_RealTimeBtn.Background = m_DeepBlue;
                // Resetting m_lastState makes the first live point start a new stroke instead of
                // being appended to the last replayed stroke.
                m_AllowPaint = true;
                m_lastState = 0;
            }
            catch (Exception es)
            {
                InfoLog.write("笔迹书写视图触发点击图片按钮出现异常：" + es.Message, true);
            }
        }
        #endregion
    }
}
