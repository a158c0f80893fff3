/*
 * Shows a full-screen red trail that follows a pointer and fades away. SetPoint takes "down",
 * "move" and "up" commands from any thread and queues them onto the canvas dispatcher. Each move
 * adds a short highlighter stroke from the previous point, caps the number of strokes and rescales
 * their widths so older segments are thinner. A 20 ms timer, switched on by "down", removes the
 * oldest stroke on each tick and hides the circle marker once none remain. m_start holds the
 * previous point, with X == -100 meaning there is none.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RalvaRia.ObteRix;
using System.Timers;
using System.Windows.Input;
using System.Windows.Ink;

namespace RalvaRia.CalteLio.ShowWindows
{
    public partial class LaserPen : Window
    {
        Stroke stroks;
        StylusPointCollection spc;
        int m_w;
        double minScale, minAlpha;
        StylusPoint m_start;
        int ptNum;
        /// <summary>
        /// System.Timers raises Elapsed on a pool thread, so RemovePt has to go through the
        /// dispatcher to touch the canvas.
        /// </summary>
        Timer t = new Timer(20);
        public LaserPen()
        {
            InitializeComponent();
            this.Width = LaserPenCanvas.Width = SystemParameters.PrimaryScreenWidth;
            this.Height = LaserPenCanvas.Height = SystemParameters.PrimaryScreenHeight;
            m_w = 15;
            minScale = 0.4;
            minAlpha = 0.7;
            // (-100, -100) means no previous point; only X is tested against it.
            m_start = new StylusPoint(-100, -100);
            // Strokes are trimmed before each add once the count exceeds this value, so at most 36
            // remain after a move.
            ptNum = 35;
            t.Elapsed += new ElapsedEventHandler(RemovePt);
            t.AutoReset = true;
            this.Closed += (s, e) => { t.Stop(); t.Dispose(); };
        }
        public void SetPoint(string control, Point pt)
        {
            try
            {
                StylusPoint _pt = new StylusPoint(pt.X, pt.Y);
                // The delegate runs later on the UI thread, so the surrounding catch only sees
                // failures from building the point or queueing it.
                this.LaserPenCanvas.Dispatcher.BeginInvoke(new Action(
                    delegate ()
                    {
                        if (control == "down")
                        {
                            if (m_start.X == -100)
                                m_start = _pt;
                            t.Enabled = true;
                        }
                        else if (control == "move")
                        {
                            // The first move after a reset only records its point; a segment needs
                            // two ends.
                            if (m_start.X == -100)
                            {
                                m_start = _pt;
                                return;
                            }
                            // One stroke is dropped per move once the cap is passed, so the trail
                            // length stays bounded.
                            if (LaserPenCanvas.Strokes.Count > ptNum)
                            {
                                LaserPenCanvas.Strokes.RemoveAt(0);
                            }
                            if (myCircle.Visibility == Visibility.Hidden)
                            {
                                myCircle.Visibility = System.Windows.Visibility.Visible;
                            }
                            // Moves the marker 9 units up and left of the pointer.
                            myCircle.Margin = new Thickness(pt.X - 9, pt.Y - 9, 0, 0);
                            spc = new StylusPointCollection();
                            spc.Add(m_start);
                            spc.Add(_pt);
                            stroks = new Stroke(spc);
                            stroks.DrawingAttributes.IsHighlighter = true;
                            stroks.DrawingAttributes.Color = Color.FromArgb((byte)255, (byte)255, 0, 0);
                            LaserPenCanvas.Strokes.Add(stroks);
                            // Width scales with position, clamped below. With 10 strokes, i = 9
                            // gives 15 * 0.9 = 13.5, and i = 2 gives 0.2, raised to 0.4, so 6.
                            for (int i = LaserPenCanvas.Strokes.Count - 1; i > -1; i--)
                            {
                                double z = (double)i / LaserPenCanvas.Strokes.Count;
                                if (z < minScale)
                                    z = minScale;
                                LaserPenCanvas.Strokes[i].DrawingAttributes.Width =
                                LaserPenCanvas.Strokes[i].DrawingAttributes.Height = m_w * z;
                            }
                            // The next segment starts where this one ended.
                            m_start = _pt;
                        }
                        else if (control == "up")
                        {
                            // Resets the sentinel so the next gesture does not join onto this one.
                            m_start.X = m_start.Y = -100;
                            if (Visibility == Visibility.Visible)
                            {
                                Close();
                            }
                        }
                    }));
            }
            catch (Exception ex)
            {
                InfoLog.write("激光笔错误：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// One stroke goes per tick, so a 36-stroke trail clears in about 0.72 s.
        /// </summary>
        private void RemovePt(object source, ElapsedEventArgs e)
        {
            LaserPenCanvas.Dispatcher.BeginInvoke(new Action(
                 delegate ()
                 {
                     if (LaserPenCanvas.Strokes.Count > 0)
                         if (LaserPenCanvas.Strokes.Count > 0)
                             try
                             {
                                 LaserPenCanvas.Strokes.RemoveAt(0);
                                 if (LaserPenCanvas.Strokes.Count == 0)
                                     myCircle.Visibility = Visibility.Hidden;
                             }
                             catch (Exception ex)
                             {
                             }
                 }));
        }

        /// <summary>
        /// Acts directly on the canvas, so it must be called on the UI thread.
        /// </summary>
        public void Clear()
        {
            myCircle.Visibility = Visibility.Hidden;
            while (LaserPenCanvas.Strokes.Count > 0)
            {
                LaserPenCanvas.Strokes.RemoveAt(0);
            }
        }
    }
}
