/*
 * Shows up to six remote screen sessions as a 3 by 2 grid of picture tiles, each with a caption
 * label below it. Start, stop and zoom commands for slots "1" to "6" arrive through the shared
 * Screen_Event_Tool.SixScreenState event. Each tile reports its own state through its ScreenState
 * event, and the form passes that back through Screen_Event_Tool.ScreenStateReturnBack. A tile is
 * shown by raising it above BackImageBox, the anchored picture box that covers the whole client
 * area, and hidden by sending it behind that box; Visible is not used. DynamicSize, Zoom_Big and
 * Zoom_Small all lay controls out from the form size stored in Screen_Event_Tool.MainTrueWidth and
 * MainTrueHeight.
 */
using MiroVio.Properties;
using MiroVio.SixScreens;
using static MiroVio.Tools.ScreenEventTool;

using System;
using System.Drawing;
using System.Windows.Forms;

namespace MiroVio.EltaNix {
    public partial class SixScreenForm : Form {
        /// <summary>
        /// True from tile 1's "success" report until its next "close", "closeerror" or "error". The
        /// "close" handler reads it to tell apart two cases: a session that connected and then
        /// ended is reported and reset, and a session that closed before connecting is started
        /// again. The flag is written on whatever thread raises the tile's event, and SetToPrepare
        /// does not clear it.
        /// </summary>
        private bool m_IsSuccess_1 = false;

        /// <summary>
        /// Same role as m_IsSuccess_1, for tile 2.
        /// </summary>
        private bool m_IsSuccess_2 = false;

        /// <summary>
        /// Same role as m_IsSuccess_1, for tile 3.
        /// </summary>
        private bool m_IsSuccess_3 = false;

        /// <summary>
        /// Same role as m_IsSuccess_1, for tile 4.
        /// </summary>
        private bool m_IsSuccess_4 = false;

        /// <summary>
        /// Same role as m_IsSuccess_1, for tile 5.
        /// </summary>
        private bool m_IsSuccess_5 = false;

        /// <summary>
        /// Same role as m_IsSuccess_1, for tile 6.
        /// </summary>
        private bool m_IsSuccess_6 = false;

        /// <summary>
        /// InitializeComponent has to run before Prepare, because Prepare uses the six RemoteScreen
        /// fields and subscribes to their events, and those controls are created there.
        /// </summary>
        public SixScreenForm() {
            InitializeComponent();
            Prepare();
        }

        /// <summary>
        /// The designer places controls for an 874 by 533 client area. The real grid is computed
        /// here, once the form has been shown. The designer sets WindowState to Maximized, so Width
        /// and Height at this point are those of the displayed window, and DynamicSize may store
        /// them as the shared layout size.
        /// </summary>
        protected override void OnShown(EventArgs e) {
            base.OnShown(e);
            DynamicSize();
        }

        /// <summary>
        /// The form has no border, so it has no caption buttons. Escape is caught here and
        /// minimizes the window. The key still goes to base.ProcessCmdKey, and its result is
        /// returned, so other Escape handling is not blocked.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            if (keyData.Equals(Keys.Escape)) {
                WindowState = FormWindowState.Minimized;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Turns on user painting with double buffering to limit flicker while tiles are redrawn.
        /// It then readies each tile and subscribes its handler. The shared command event is
        /// subscribed last, so a "start" command cannot reach a tile whose PrepareToStart has not
        /// run yet.
        /// </summary>
        private void Prepare() {
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            // Each tile gets its own handler, so the handler knows its slot from which method runs
            // rather than from the event data. Handler n always reports slot "n".
            RemoteScreen_1.PrepareToStart();
            RemoteScreen_1.ScreenState += RemoteScreen_ScreenState_1;

            RemoteScreen_2.PrepareToStart();
            RemoteScreen_2.ScreenState += RemoteScreen_ScreenState_2;

            RemoteScreen_3.PrepareToStart();
            RemoteScreen_3.ScreenState += RemoteScreen_ScreenState_3;

            RemoteScreen_4.PrepareToStart();
            RemoteScreen_4.ScreenState += RemoteScreen_ScreenState_4;

            RemoteScreen_5.PrepareToStart();
            RemoteScreen_5.ScreenState += RemoteScreen_ScreenState_5;

            RemoteScreen_6.PrepareToStart();
            RemoteScreen_6.ScreenState += RemoteScreen_ScreenState_6;

            // Screen_Event_Tool is reached through the "using static" import of ScreenEventTool.
            // Commands for all six slots come through this single event, and
            // Screen_Event_Tool_SixScreenState routes them by slot.
            Screen_Event_Tool.SixScreenState += Screen_Event_Tool_SixScreenState;
        }

        /// <summary>
        /// Returns the whole grid to its idle look. Every tile goes behind BackImageBox, which
        /// hides it. Every label gets the placeholder text and is raised above the picture box.
        /// Tile sizes, the m_IsSuccess flags and the tiles' own sessions are left unchanged. There
        /// are no InvokeRequired checks, so this has to be called on the UI thread.
        /// </summary>
        public void SetToPrepare() {
            // SendToBack moves a control to the end of the Controls z-order. That puts it behind
            // BackImageBox, which fills the client area.
            RemoteScreen_1.SendToBack();
            RemoteScreen_2.SendToBack();
            RemoteScreen_3.SendToBack();
            RemoteScreen_4.SendToBack();
            RemoteScreen_5.SendToBack();
            RemoteScreen_6.SendToBack();

            // The same placeholder literal is used in the designer, the state handlers and
            // CloseScreenWithoutAction. Label text is also where StartPushScreen stores the source
            // name, so this reset drops every stored name.
            RemoteLabel_1.Text = "\u007f等待推屏……";
            RemoteLabel_2.Text = "\u007f等待推屏……";
            RemoteLabel_3.Text = "\u007f等待推屏……";
            RemoteLabel_4.Text = "\u007f等待推屏……";
            RemoteLabel_5.Text = "\u007f等待推屏……";
            RemoteLabel_6.Text = "\u007f等待推屏……";

            // Labels are raised after the tiles are lowered. That keeps them above BackImageBox
            // and readable while the tiles are hidden.
            RemoteLabel_1.BringToFront();
            RemoteLabel_2.BringToFront();
            RemoteLabel_3.BringToFront();
            RemoteLabel_4.BringToFront();
            RemoteLabel_5.BringToFront();
            RemoteLabel_6.BringToFront();
        }

        /// <summary>
        /// Lays out the 3 by 2 grid. The first call stores the form's current size in the shared
        /// MainTrueWidth and MainTrueHeight. Later calls, and both zoom methods, use that stored
        /// size instead of the live size, so the grid does not follow later resizes of this form.
        /// </summary>
        public void DynamicSize() {
            // Zero means no size has been stored yet. Nothing in this class writes these two
            // values except the next two lines, so after the first store they stay fixed for as
            // long as this class is the only writer.
            if (Screen_Event_Tool.MainTrueWidth == 0) {
                Screen_Event_Tool.MainTrueWidth = Width;
                Screen_Event_Tool.MainTrueHeight = Height;
            }
            // Gaps and label height are fixed fractions of the stored size. For 1920 by 1080:
            // littleHLine = 1080 / 144 = 7 (integer division drops the .5), littleVLine = 1920 /
            // 256 = 7, and labelHeight = 1080 / 24 = 45.
            int littleHLine = Screen_Event_Tool.MainTrueHeight / (6 * 24);
            int littleVLine = Screen_Event_Tool.MainTrueWidth / (8 * 32);
            int labelHeight = Screen_Event_Tool.MainTrueHeight / 24;

            // Three columns share the width that remains after two vertical gaps. For 1920: (1920
            // - 14) / 3 = 635. The column x positions are then 0, 642 and 1284, and the third
            // column ends at x = 1919.
            int trueWidth = (Screen_Event_Tool.MainTrueWidth - 2 * littleVLine) / 3;
            // Each row gets half of what remains after the middle gap, minus room for its label.
            // For 1080: (1080 - 7) / 2 - 45 = 536 - 45 = 491.
            int trueHeight = (Screen_Event_Tool.MainTrueHeight - littleHLine) / 2 - labelHeight;
            // Bottom-row tiles are shortened by this amount. For 1080: 1073 / 288 = 3, so bottom
            // tiles are 488 pixels tall against 491 for the top row.
            int trueLittleHLine = (Screen_Event_Tool.MainTrueHeight - littleHLine) / (12 * 24);

            // The first cell sits at the origin, with its label directly below it at y =
            // trueHeight (491 in the 1920 by 1080 example).
            RemoteScreen_1.Size = new Size(trueWidth, trueHeight);
            RemoteScreen_1.Location = new Point(0, 0);
            RemoteLabel_1.Size = new Size(trueWidth, labelHeight);
            RemoteLabel_1.Location = new Point(0, trueHeight);
            // The font is rebuilt at 11 points here because Zoom_Big can raise it to 18. The
            // charset argument 134 is the same one used by every label font in this class.
            RemoteLabel_1.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point, 134);

            //第二
            RemoteScreen_2.Size = new Size(trueWidth, trueHeight);
            // Each column's x offset adds one gap per column to its left: trueWidth + littleVLine
            // for the middle column and 2 * trueWidth + 2 * littleVLine for the right column.
            RemoteScreen_2.Location = new Point(trueWidth + littleVLine, 0);
            RemoteLabel_2.Size = new Size(trueWidth, labelHeight);
            RemoteLabel_2.Location = new Point(trueWidth + littleVLine, trueHeight);
            RemoteLabel_2.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point, 134);


            //第三
            RemoteScreen_3.Size = new Size(trueWidth, trueHeight);
            // The right column starts at 2 * 635 + 2 * 7 = 1284 in the 1920 by 1080 example.
            RemoteScreen_3.Location = new Point(2 * trueWidth + 2 * littleVLine, 0);
            RemoteLabel_3.Size = new Size(trueWidth, labelHeight);
            RemoteLabel_3.Location = new Point(2 * trueWidth + 2 * littleVLine, trueHeight);
            RemoteLabel_3.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point, 134);


            //第四
            RemoteScreen_4.Size = new Size(trueWidth, trueHeight - trueLittleHLine);
            // The bottom row starts below the top tile, its label and the middle gap: 491 + 45 + 7
            // = 543 in the 1920 by 1080 example.
            RemoteScreen_4.Location = new Point(0, trueHeight + labelHeight + littleHLine);
            RemoteLabel_4.Size = new Size(trueWidth, labelHeight);
            // Bottom labels are placed from twice the row height plus labelHeight and
            // trueLittleHLine: 2 * 491 + 45 + 3 = 1030, so a 45-pixel label ends at 1075, inside
            // the 1080-pixel height.
            RemoteLabel_4.Location = new Point(0, 2 * trueHeight + labelHeight + trueLittleHLine);
            RemoteLabel_4.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point, 134);

            //第五
            RemoteScreen_5.Size = new Size(trueWidth, trueHeight - trueLittleHLine);
            // Same bottom-row y as the first bottom cell, combined with the middle column's x.
            RemoteScreen_5.Location = new Point(trueWidth + littleVLine, trueHeight + labelHeight + littleHLine);
            RemoteLabel_5.Size = new Size(trueWidth, labelHeight);
            RemoteLabel_5.Location = new Point(trueWidth + littleVLine, 2 * trueHeight + labelHeight + trueLittleHLine);
            RemoteLabel_5.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point, 134);

            //第六
            RemoteScreen_6.Size = new Size(trueWidth, trueHeight - trueLittleHLine);
            // Same bottom-row y as the first bottom cell, combined with the right column's x.
            RemoteScreen_6.Location = new Point(2 * trueWidth + 2 * littleVLine, trueHeight + labelHeight + littleHLine);
            RemoteLabel_6.Size = new Size(trueWidth, labelHeight);
            RemoteLabel_6.Location = new Point(2 * trueWidth + 2 * littleVLine, 2 * trueHeight + labelHeight + trueLittleHLine);
            RemoteLabel_6.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point, 134);

            // Setting Size and Location does not change the z-order, so the labels are raised
            // again. This keeps them above BackImageBox and above any tile raised earlier.
            RemoteLabel_1.BringToFront();
            RemoteLabel_2.BringToFront();
            RemoteLabel_3.BringToFront();
            RemoteLabel_4.BringToFront();
            RemoteLabel_5.BringToFront();
            RemoteLabel_6.BringToFront();
        }

        /// <summary>
        /// Routes one command from the shared event by its state string, with local naming the slot
        /// "1" to "6". IP is passed on only for "start". For "start", name becomes the label text.
        /// A state or slot that is not listed falls through without effect.
        /// </summary>
        private void Screen_Event_Tool_SixScreenState(string local, string state, string IP, string name) {
            // Any exception thrown while handling a command is caught and discarded here. The
            // raiser of SixScreenState never sees it, and one failed command does not stop later
            // ones.
            try {
                switch (state) {
                    case "start":
                        StartPushScreen(local, IP, name);
                        break;
                    // "stop" goes through CloseScreen, which calls the tile's own CloseScreen. The
                    // paths in the tile-state handlers only lower the tile, because there the tile
                    // itself reported the end.
                    case "stop":
                        CloseScreen(local);
                        break;
                    // Both zoom commands act only on the slot named by local; the other tiles are
                    // not moved.
                    case "zoom_big":
                        Zoom_Big(local, name);
                        break;
                    case "zoom_small":
                        Zoom_Small(local, name);
                        break;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Handles tile 1's own state reports and passes them on through ScreenStateReturnBack with
        /// slot "1". Handlers 2 to 6 below repeat this logic, each with its own tile, label, flag
        /// and slot, so a change made to one should be made to all six.
        /// </summary>
        private void RemoteScreen_ScreenState_1(string code) {
            switch (code) {
                // On "success" the flag is set at once on the event's thread. Raising the tile is
                // queued to the UI thread when needed. The report carries the tile's m_IP and an
                // empty name.
                case "success":
                    m_IsSuccess_1 = true;
                    // BeginInvoke queues the call and returns at once, so the report below can go
                    // out before the tile is actually raised.
                    if (RemoteScreen_1.InvokeRequired) {
                        RemoteScreen_1.BeginInvoke(new MethodInvoker(() => { RemoteScreen_1.BringToFront(); }));
                    }
                    else {
                        RemoteScreen_1.BringToFront();
                    }

                    Screen_Event_Tool.ScreenStateReturnBack("6", "1", "success", RemoteScreen_1.m_IP, "");
                    break;
                // A close before any success is treated as a failed connect, and the push is
                // started again for the same IP. Only a close that follows a success is reported
                // upward and resets the slot.
                case "close":
                    if (!m_IsSuccess_1) {
                        // The label text holds the name that StartPushScreen last stored, so the
                        // retry keeps the caption the slot had.
                        StartPushScreen("1", RemoteScreen_1.m_IP, RemoteLabel_1.Text);
                    }
                    else {
                        // The flag is cleared before reporting, so any further "close" from this
                        // tile takes the retry branch above.
                        m_IsSuccess_1 = false;
                        // This report is sent on the calling thread, before the UI reset is
                        // queued, and always with an empty name.
                        Screen_Event_Tool.ScreenStateReturnBack("6", "1", "close", RemoteScreen_1.m_IP, "");

                        // The label reset and the cell restore run together on the UI thread.
                        // CloseScreenWithoutAction puts the tile back in its grid cell and behind
                        // BackImageBox without calling the tile's CloseScreen, because here the
                        // tile reported the close itself.
                        if (RemoteLabel_1.InvokeRequired) {
                            RemoteLabel_1.BeginInvoke(new MethodInvoker(() => {
                                RemoteLabel_1.Text = "\u007f等待推屏……";
                                CloseScreenWithoutAction("1");
                            }));
                        }
                        else {
                            RemoteLabel_1.Text = "\u007f等待推屏……";
                            CloseScreenWithoutAction("1");
                        }
                    }
                    break;
                // "closeerror" and "error" are handled the same way. The flag is cleared, an
                // "error" report is sent with the label's current text as the name, and the slot
                // is reset as for a close.
                case "closeerror":
                    m_IsSuccess_1 = false;
                    if (RemoteLabel_1.InvokeRequired) {
                        RemoteLabel_1.BeginInvoke(new MethodInvoker(() => {
                            // The report runs inside the queued call and before the label reset,
                            // so it carries the source name rather than the placeholder. Swapping
                            // these two lines would send the placeholder instead.
                            Screen_Event_Tool.ScreenStateReturnBack("6", "1", "error", RemoteScreen_1.m_IP, RemoteLabel_1.Text);
                            RemoteLabel_1.Text = "\u007f等待推屏……";
                            CloseScreenWithoutAction("1");
                        }));
                    }
                    else {
                        Screen_Event_Tool.ScreenStateReturnBack("6", "1", "error", RemoteScreen_1.m_IP, RemoteLabel_1.Text);
                        RemoteLabel_1.Text = "\u007f等待推屏……";
                        CloseScreenWithoutAction("1");
                    }
                    break;
                // Same steps as "closeerror" above; both report the state upward as "error".
                case "error":
                    m_IsSuccess_1 = false;
                    if (RemoteLabel_1.InvokeRequired) {
                        RemoteLabel_1.BeginInvoke(new MethodInvoker(() => {
                            Screen_Event_Tool.ScreenStateReturnBack("6", "1", "error", RemoteScreen_1.m_IP, RemoteLabel_1.Text);
                            RemoteLabel_1.Text = "\u007f等待推屏……";
                            CloseScreenWithoutAction("1");
                        }));
                    }
                    else {
                        Screen_Event_Tool.ScreenStateReturnBack("6", "1", "error", RemoteScreen_1.m_IP, RemoteLabel_1.Text);
                        RemoteLabel_1.Text = "\u007f等待推屏……";
                        CloseScreenWithoutAction("1");
                    }
                    break;
            }
        }

        /// <summary>
        /// Same logic as RemoteScreen_ScreenState_1, for tile 2, label 2, m_IsSuccess_2 and slot
        /// "2".
        /// </summary>
        private void RemoteScreen_ScreenState_2(string code) {
            switch (code) {
                case "success":
                    m_IsSuccess_2 = true;
                    if (RemoteScreen_2.InvokeRequired) {
                        RemoteScreen_2.BeginInvoke(new MethodInvoker(() => { RemoteScreen_2.BringToFront(); }));
                    }
                    else {
                        RemoteScreen_2.BringToFront();
                    }

                    Screen_Event_Tool.ScreenStateReturnBack("6", "2", "success", RemoteScreen_2.m_IP, "");
                    break;
                case "close":
                    if (!m_IsSuccess_2) {
                        // Retry for slot 2 with the tile's last IP and the caption currently on
                        // label 2.
                        StartPushScreen("2", RemoteScreen_2.m_IP, RemoteLabel_2.Text);
                    }
                    else {
                        m_IsSuccess_2 = false;
                        Screen_Event_Tool.ScreenStateReturnBack("6", "2", "close", RemoteScreen_2.m_IP, "");

                        if (RemoteLabel_2.InvokeRequired) {
                            RemoteLabel_2.BeginInvoke(new MethodInvoker(() => {
                                RemoteLabel_2.Text = "\u007f等待推屏……";
                                CloseScreenWithoutAction("2");
                            }));
                        }
                        else {
                            RemoteLabel_2.Text = "\u007f等待推屏……";
                            CloseScreenWithoutAction("2");
                        }
                    }
                    break;
                case "closeerror":
                    m_IsSuccess_2 = false;
                    if (RemoteLabel_2.InvokeRequired) {
                        RemoteLabel_2.BeginInvoke(new MethodInvoker(() => {
                            Screen_Event_Tool.ScreenStateReturnBack("6", "2", "error", RemoteScreen_2.m_IP, RemoteLabel_2.Text);
                            RemoteLabel_2.Text = "\u007f等待推屏……";
                            CloseScreenWithoutAction("2");
                        }));
                    }
                    else {
                        Screen_Event_Tool.ScreenStateReturnBack("6", "2", "error", RemoteScreen_2.m_IP, RemoteLabel_2.Text);
                        RemoteLabel_2.Text = "\u007f等待推屏……";
                        CloseScreenWithoutAction("2");
                    }
                    break;
                case "error":
                    m_IsSuccess_2 = false;
                    if (RemoteLabel_2.InvokeRequired) {
                        RemoteLabel_2.BeginInvoke(new MethodInvoker(() => {
                            Screen_Event_Tool.ScreenStateReturnBack("6", "2", "error", RemoteScreen_2.m_IP, RemoteLabel_2.Text);
                            RemoteLabel_2.Text = "\u007f等待推屏……";
                            CloseScreenWithoutAction("2");
                        }));
                    }
                    else {
                        Screen_Event_Tool.ScreenStateReturnBack("6", "2", "error", RemoteScreen_2.m_IP, RemoteLabel_2.Text);
                        RemoteLabel_2.Text = "\u007f等待推屏……";
                        CloseScreenWithoutAction("2");
                    }
                    break;
            }
        }

        /// <summary>
        /// Same logic as RemoteScreen_ScreenState_1, for tile 3, label 3, m_IsSuccess_3 and slot
        /// "3".
        /// </summary>
        private void RemoteScreen_ScreenState_3(string code) {
            switch (code) {
                case "success":
                    m_IsSuccess_3 = true;
                    if (RemoteScreen_3.InvokeRequired) {
                        RemoteScreen_3.BeginInvoke(new MethodInvoker(() => { RemoteScreen_3.BringToFront(); }));
                    }
                    else {
                        RemoteScreen_3.BringToFront();
                    }

                    Screen_Event_Tool.ScreenStateReturnBack("6", "3", "success", RemoteScreen_3.m_IP, "");
                    break;
                case "close":
                    if (!m_IsSuccess_3) {
                        StartPushScreen("3", RemoteScreen_3.m_IP, RemoteLabel_3.Text);
                    }
                    else {
                        m_IsSuccess_3 = false;
                        Screen_Event_Tool.ScreenStateReturnBack("6", "3", "close", RemoteScreen_3.m_IP, "");

                        if (RemoteLabel_3.InvokeRequired) {
                            RemoteLabel_3.BeginInvoke(new MethodInvoker(() => {
                                RemoteLabel_3.Text = "\u007f等待推屏……";
                                CloseScreenWithoutAction("3");
                            }));
                        }
                        else {
                            RemoteLabel_3.Text = "\u007f等待推屏……";
                            CloseScreenWithoutAction("3");
                        }
                    }
                    break;
                case "closeerror":
                    m_IsSuccess_3 = false;
                    if (RemoteLabel_3.InvokeRequired) {
                        RemoteLabel_3.BeginInvoke(new MethodInvoker(() => {
                            Screen_Event_Tool.ScreenStateReturnBack("6", "3", "error", RemoteScreen_3.m_IP, RemoteLabel_3.Text);
                            RemoteLabel_3.Text = "\u007f等待推屏……";
                            CloseScreenWithoutAction("3");
                        }));
                    }
                    else {
                        Screen_Event_Tool.ScreenStateReturnBack("6", "3", "error", RemoteScreen_3.m_IP, RemoteLabel_3.Text);
                        RemoteLabel_3.Text = "\u007f等待推屏……";
                        CloseScreenWithoutAction("3");
                    }
                    break;
                case "error":
                    m_IsSuccess_3 = false;
                    if (RemoteLabel_3.InvokeRequired) {
                        RemoteLabel_3.BeginInvoke(new MethodInvoker(() => {
                            Screen_Event_Tool.ScreenStateReturnBack("6", "3", "error", RemoteScreen_3.m_IP, RemoteLabel_3.Text);
                            RemoteLabel_3.Text = "\u007f等待推屏……";
                            CloseScreenWithoutAction("3");
                        }));
                    }
                    else {
                        Screen_Event_Tool.ScreenStateReturnBack("6", "3", "error", RemoteScreen_3.m_IP, RemoteLabel_3.Text);
                        RemoteLabel_3.Text = "\u007f等待推屏……";
                        CloseScreenWithoutAction("3");
                    }
                    break;
            }
        }

        /// <summary>
        /// Same logic as RemoteScreen_ScreenState_1, for tile 4, label 4, m_IsSuccess_4 and slot
        /// "4".
        /// </summary>
        private void RemoteScreen_ScreenState_4(string code) {
            switch (code) {
                case "success":
                    m_IsSuccess_4 = true;
                    if (RemoteScreen_4.InvokeRequired) {
                        RemoteScreen_4.BeginInvoke(new MethodInvoker(() => { RemoteScreen_4.BringToFront(); }));
                    }
                    else {
                        RemoteScreen_4.BringToFront();
                    }

                    Screen_Event_Tool.ScreenStateReturnBack("6", "4", "success", RemoteScreen_4.m_IP, "");
                    break;
                case "close":
                    if (!m_IsSuccess_4) {
                        StartPushScreen("4", RemoteScreen_4.m_IP, RemoteLabel_4.Text);
                    }
                    else {
                        m_IsSuccess_4 = false;
                        Screen_Event_Tool.ScreenStateReturnBack("6", "4", "close", RemoteScreen_4.m_IP, "");

                        if (RemoteLabel_4.InvokeRequired) {
                            RemoteLabel_4.BeginInvoke(new MethodInvoker(() => {
                                RemoteLabel_4.Text = "\u007f等待推屏……";
                                CloseScreenWithoutAction("4");
                            }));
                        }
                        else {
                            RemoteLabel_4.Text = "\u007f等待推屏……";
                            CloseScreenWithoutAction("4");
                        }
                    }
                    break;
                case "closeerror":
                    m_IsSuccess_4 = false;
                    if (RemoteLabel_4.InvokeRequired) {
                        RemoteLabel_4.BeginInvoke(new MethodInvoker(() => {
                            Screen_Event_Tool.ScreenStateReturnBack("6", "4", "error", RemoteScreen_4.m_IP, RemoteLabel_4.Text);
                            RemoteLabel_4.Text = "\u007f等待推屏……";
                            CloseScreenWithoutAction("4");
                        }));
                    }
                    else {
                        Screen_Event_Tool.ScreenStateReturnBack("6", "4", "error", RemoteScreen_4.m_IP, RemoteLabel_4.Text);
                        RemoteLabel_4.Text = "\u007f等待推屏……";
                        CloseScreenWithoutAction("4");
                    }
                    break;
                case "error":
                    m_IsSuccess_4 = false;
                    if (RemoteLabel_4.InvokeRequired) {
                        RemoteLabel_4.BeginInvoke(new MethodInvoker(() => {
                            Screen_Event_Tool.ScreenStateReturnBack("6", "4", "error", RemoteScreen_4.m_IP, RemoteLabel_4.Text);
                            RemoteLabel_4.Text = "\u007f等待推屏……";
                            CloseScreenWithoutAction("4");
                        }));
                    }
                    else {
                        Screen_Event_Tool.ScreenStateReturnBack("6", "4", "error", RemoteScreen_4.m_IP, RemoteLabel_4.Text);
                        RemoteLabel_4.Text = "\u007f等待推屏……";
                        CloseScreenWithoutAction("4");
                    }
                    break;
            }
        }

        /// <summary>
        /// Same logic as RemoteScreen_ScreenState_1, for tile 5, label 5, m_IsSuccess_5 and slot
        /// "5".
        /// </summary>
        private void RemoteScreen_ScreenState_5(string code) {
            switch (code) {
                case "success":
                    m_IsSuccess_5 = true;
                    if (RemoteScreen_5.InvokeRequired) {
                        RemoteScreen_5.BeginInvoke(new MethodInvoker(() => { RemoteScreen_5.BringToFront(); }));
                    }
                    else {
                        RemoteScreen_5.BringToFront();
                    }

                    Screen_Event_Tool.ScreenStateReturnBack("6", "5", "success", RemoteScreen_5.m_IP, "");
                    break;
                case "close":
                    if (!m_IsSuccess_5) {
                        StartPushScreen("5", RemoteScreen_5.m_IP, RemoteLabel_5.Text);
                    }
                    else {
                        m_IsSuccess_5 = false;
                        Screen_Event_Tool.ScreenStateReturnBack("6", "5", "close", RemoteScreen_5.m_IP, "");

                        if (RemoteLabel_5.InvokeRequired) {
                            RemoteLabel_5.BeginInvoke(new MethodInvoker(() => {
                                RemoteLabel_5.Text = "\u007f等待推屏……";
                                CloseScreenWithoutAction("5");
                            }));
                        }
                        else {
                            RemoteLabel_5.Text = "\u007f等待推屏……";
                            CloseScreenWithoutAction("5");
                        }
                    }
                    break;
                case "closeerror":
                    m_IsSuccess_5 = false;
                    if (RemoteLabel_5.InvokeRequired) {
                        RemoteLabel_5.BeginInvoke(new MethodInvoker(() => {
                            Screen_Event_Tool.ScreenStateReturnBack("6", "5", "error", RemoteScreen_5.m_IP, RemoteLabel_5.Text);
                            RemoteLabel_5.Text = "\u007f等待推屏……";
                            CloseScreenWithoutAction("5");
                        }));
                    }
                    else {
                        Screen_Event_Tool.ScreenStateReturnBack("6", "5", "error", RemoteScreen_5.m_IP, RemoteLabel_5.Text);
                        RemoteLabel_5.Text = "\u007f等待推屏……";
                        CloseScreenWithoutAction("5");
                    }
                    break;
                case "error":
                    m_IsSuccess_5 = false;
                    if (RemoteLabel_5.InvokeRequired) {
                        RemoteLabel_5.BeginInvoke(new MethodInvoker(() => {
                            Screen_Event_Tool.ScreenStateReturnBack("6", "5", "error", RemoteScreen_5.m_IP, RemoteLabel_5.Text);
                            RemoteLabel_5.Text = "\u007f等待推屏……";
                            CloseScreenWithoutAction("5");
                        }));
                    }
                    else {
                        Screen_Event_Tool.ScreenStateReturnBack("6", "5", "error", RemoteScreen_5.m_IP, RemoteLabel_5.Text);
                        RemoteLabel_5.Text = "\u007f等待推屏……";
                        CloseScreenWithoutAction("5");
                    }
                    break;
            }
        }

        /// <summary>
        /// Same logic as RemoteScreen_ScreenState_1, for tile 6, label 6, m_IsSuccess_6 and slot
        /// "6". Its reports pass "6" both as the first argument, which is the same in every report
        /// from this form, and as the slot.
        /// </summary>
        private void RemoteScreen_ScreenState_6(string code) {
            switch (code) {
                case "success":
                    m_IsSuccess_6 = true;
                    if (RemoteScreen_6.InvokeRequired) {
                        RemoteScreen_6.BeginInvoke(new MethodInvoker(() => { RemoteScreen_6.BringToFront(); }));
                    }
                    else {
                        RemoteScreen_6.BringToFront();
                    }

                    Screen_Event_Tool.ScreenStateReturnBack("6", "6", "success", RemoteScreen_6.m_IP, "");
                    break;
                case "close":
                    if (!m_IsSuccess_6) {
                        StartPushScreen("6", RemoteScreen_6.m_IP, RemoteLabel_6.Text);
                    }
                    else {
                        m_IsSuccess_6 = false;
                        Screen_Event_Tool.ScreenStateReturnBack("6", "6", "close", RemoteScreen_6.m_IP, "");

                        if (RemoteLabel_6.InvokeRequired) {
                            RemoteLabel_6.BeginInvoke(new MethodInvoker(() => {
                                RemoteLabel_6.Text = "\u007f等待推屏……";
                                CloseScreenWithoutAction("6");
                            }));
                        }
                        else {
                            RemoteLabel_6.Text = "\u007f等待推屏……";
                            CloseScreenWithoutAction("6");
                        }
                    }
                    break;
                case "closeerror":
                    m_IsSuccess_6 = false;
                    if (RemoteLabel_6.InvokeRequired) {
                        RemoteLabel_6.BeginInvoke(new MethodInvoker(() => {
                            Screen_Event_Tool.ScreenStateReturnBack("6", "6", "error", RemoteScreen_6.m_IP, RemoteLabel_6.Text);
                            RemoteLabel_6.Text = "\u007f等待推屏……";
                            CloseScreenWithoutAction("6");
                        }));
                    }
                    else {
                        Screen_Event_Tool.ScreenStateReturnBack("6", "6", "error", RemoteScreen_6.m_IP, RemoteLabel_6.Text);
                        RemoteLabel_6.Text = "\u007f等待推屏……";
                        CloseScreenWithoutAction("6");
                    }
                    break;
                case "error":
                    m_IsSuccess_6 = false;
                    if (RemoteLabel_6.InvokeRequired) {
                        RemoteLabel_6.BeginInvoke(new MethodInvoker(() => {
                            Screen_Event_Tool.ScreenStateReturnBack("6", "6", "error", RemoteScreen_6.m_IP, RemoteLabel_6.Text);
                            RemoteLabel_6.Text = "\u007f等待推屏……";
                            CloseScreenWithoutAction("6");
                        }));
                    }
                    else {
                        Screen_Event_Tool.ScreenStateReturnBack("6", "6", "error", RemoteScreen_6.m_IP, RemoteLabel_6.Text);
                        RemoteLabel_6.Text = "\u007f等待推屏……";
                        CloseScreenWithoutAction("6");
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts a session on slot local. On the UI thread the tile's CloseScreen runs, the tile
        /// is raised above BackImageBox, StartPushScreen(IP) is called on it, and it is raised
        /// again. Separately, the label is set to name. When both parts are marshaled, they are
        /// queued in that order. A slot outside "1" to "6" does nothing. Both external "start"
        /// commands and the retries after an early close come here.
        /// </summary>
        private void StartPushScreen(string local, string IP, string name) {
            switch (local) {
                case "1":
                    if (RemoteScreen_1.InvokeRequired) {
                        RemoteScreen_1.BeginInvoke(new MethodInvoker(() => {
                            // CloseScreen runs before StartPushScreen on every start, retries
                            // included, so an occupied slot always goes through its tile's close
                            // first.
                            RemoteScreen_1.CloseScreen();
                            RemoteScreen_1.BringToFront();
                            RemoteScreen_1.StartPushScreen(IP);
                            RemoteScreen_1.BringToFront();
                        }));
                    }
                    else {
                        RemoteScreen_1.CloseScreen();
                        RemoteScreen_1.BringToFront();
                        RemoteScreen_1.StartPushScreen(IP);
                        RemoteScreen_1.BringToFront();
                    }

                    // The label text also serves as the stored source name. The state handlers
                    // read it back for retries and for "error" reports, and reset it to the
                    // placeholder when the slot ends.
                    if (RemoteLabel_1.InvokeRequired) {
                        RemoteLabel_1.BeginInvoke(new MethodInvoker(() => {
                            RemoteLabel_1.Text = name;
                        }));
                    }
                    else {
                        RemoteLabel_1.Text = name;
                    }
                    break;
                // Slots 2 to 6 repeat the slot 1 steps with their own tile and label.
                case "2":
                    if (RemoteScreen_2.InvokeRequired) {
                        RemoteScreen_2.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_2.CloseScreen();
                            RemoteScreen_2.BringToFront();
                            RemoteScreen_2.StartPushScreen(IP);
                            RemoteScreen_2.BringToFront();
                        }));
                    }
                    else {
                        RemoteScreen_2.CloseScreen();
                        RemoteScreen_2.BringToFront();
                        RemoteScreen_2.StartPushScreen(IP);
                        RemoteScreen_2.BringToFront();
                    }

                    if (RemoteLabel_2.InvokeRequired) {
                        RemoteLabel_2.BeginInvoke(new MethodInvoker(() => {
                            RemoteLabel_2.Text = name;
                        }));
                    }
                    else {
                        RemoteLabel_2.Text = name;
                    }
                    break;
                case "3":
                    if (RemoteScreen_3.InvokeRequired) {
                        RemoteScreen_3.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_3.CloseScreen();
                            RemoteScreen_3.BringToFront();
                            RemoteScreen_3.StartPushScreen(IP);
                            RemoteScreen_3.BringToFront();
                        }));
                    }
                    else {
                        RemoteScreen_3.CloseScreen();
                        RemoteScreen_3.BringToFront();
                        RemoteScreen_3.StartPushScreen(IP);
                        RemoteScreen_3.BringToFront();
                    }

                    if (RemoteLabel_3.InvokeRequired) {
                        RemoteLabel_3.BeginInvoke(new MethodInvoker(() => {
                            RemoteLabel_3.Text = name;
                        }));
                    }
                    else {
                        RemoteLabel_3.Text = name;
                    }
                    break;
                case "4":
                    if (RemoteScreen_4.InvokeRequired) {
                        RemoteScreen_4.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_4.CloseScreen();
                            RemoteScreen_4.BringToFront();
                            RemoteScreen_4.StartPushScreen(IP);
                            RemoteScreen_4.BringToFront();
                        }));
                    }
                    else {
                        RemoteScreen_4.CloseScreen();
                        RemoteScreen_4.BringToFront();
                        RemoteScreen_4.StartPushScreen(IP);
                        RemoteScreen_4.BringToFront();
                    }

                    if (RemoteLabel_4.InvokeRequired) {
                        RemoteLabel_4.BeginInvoke(new MethodInvoker(() => {
                            RemoteLabel_4.Text = name;
                        }));
                    }
                    else {
                        RemoteLabel_4.Text = name;
                    }
                    break;
                case "5":
                    if (RemoteScreen_5.InvokeRequired) {
                        RemoteScreen_5.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_5.CloseScreen();
                            RemoteScreen_5.BringToFront();
                            RemoteScreen_5.StartPushScreen(IP);
                            RemoteScreen_5.BringToFront();
                        }));
                    }
                    else {
                        RemoteScreen_5.CloseScreen();
                        RemoteScreen_5.BringToFront();
                        RemoteScreen_5.StartPushScreen(IP);
                        RemoteScreen_5.BringToFront();
                    }

                    if (RemoteLabel_5.InvokeRequired) {
                        RemoteLabel_5.BeginInvoke(new MethodInvoker(() => {
                            RemoteLabel_5.Text = name;
                        }));
                    }
                    else {
                        RemoteLabel_5.Text = name;
                    }
                    break;
                case "6":
                    if (RemoteScreen_6.InvokeRequired) {
                        RemoteScreen_6.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_6.CloseScreen();
                            RemoteScreen_6.BringToFront();
                            RemoteScreen_6.StartPushScreen(IP);
                            RemoteScreen_6.BringToFront();
                        }));
                    }
                    else {
                        RemoteScreen_6.CloseScreen();
                        RemoteScreen_6.BringToFront();
                        RemoteScreen_6.StartPushScreen(IP);
                        RemoteScreen_6.BringToFront();
                    }

                    if (RemoteLabel_6.InvokeRequired) {
                        RemoteLabel_6.BeginInvoke(new MethodInvoker(() => {
                            RemoteLabel_6.Text = name;
                        }));
                    }
                    else {
                        RemoteLabel_6.Text = name;
                    }
                    break;
            }
        }

        /// <summary>
        /// Used after a tile has reported its own end. It puts the tile back in its grid cell and
        /// behind BackImageBox but does not call the tile's CloseScreen. The label text is not
        /// touched; the callers reset it.
        /// </summary>
        private void CloseScreenWithoutAction(string local) {
            // Zoom_Small runs first. It restores the cell size and position and switches the form
            // back to the waiting background. From the state handlers this always runs on the UI
            // thread, so the InvokeRequired checks take the direct path.
            Zoom_Small(local, "\u007f等待推屏……");
            // Only the tile is lowered. Its label stays above BackImageBox, which keeps the
            // placeholder text visible.
            switch (local) {
                case "1":
                    if (RemoteScreen_1.InvokeRequired) {
                        RemoteScreen_1.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_1.SendToBack();
                        }));
                    }
                    else {
                        RemoteScreen_1.SendToBack();
                    }
                    break;
                case "2":
                    if (RemoteScreen_2.InvokeRequired) {
                        RemoteScreen_2.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_2.SendToBack();
                        }));
                    }
                    else {
                        RemoteScreen_2.SendToBack();
                    }
                    break;
                case "3":
                    if (RemoteScreen_3.InvokeRequired) {
                        RemoteScreen_3.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_3.SendToBack();
                        }));
                    }
                    else {
                        RemoteScreen_3.SendToBack();
                    }
                    break;
                case "4":
                    if (RemoteScreen_4.InvokeRequired) {
                        RemoteScreen_4.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_4.SendToBack();
                        }));
                    }
                    else {
                        RemoteScreen_4.SendToBack();
                    }
                    break;
                case "5":
                    if (RemoteScreen_5.InvokeRequired) {
                        RemoteScreen_5.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_5.SendToBack();
                        }));
                    }
                    else {
                        RemoteScreen_5.SendToBack();
                    }
                    break;
                case "6":
                    if (RemoteScreen_6.InvokeRequired) {
                        RemoteScreen_6.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_6.SendToBack();
                        }));
                    }
                    else {
                        RemoteScreen_6.SendToBack();
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles an external "stop". It shrinks the slot back to its cell, ends the tile's
        /// session through the tile's own CloseScreen, and lowers the tile behind BackImageBox. The
        /// label text and the m_IsSuccess flag are left as they are.
        /// </summary>
        private void CloseScreen(string local) {
            // The cell is restored first, so a tile that was zoomed is back at grid size before it
            // is hidden.
            Zoom_Small(local, "\u007f等待推屏……");
            switch (local) {
                case "1":
                    if (RemoteScreen_1.InvokeRequired) {
                        RemoteScreen_1.BeginInvoke(new MethodInvoker(() => {
                            // CloseScreen and SendToBack run in the same queued call, in that
                            // order, so the tile is hidden only after its close has been
                            // requested.
                            RemoteScreen_1.CloseScreen();
                            RemoteScreen_1.SendToBack();
                        }));
                    }
                    else {
                        RemoteScreen_1.CloseScreen();
                        RemoteScreen_1.SendToBack();
                    }
                    break;
                case "2":
                    if (RemoteScreen_2.InvokeRequired) {
                        RemoteScreen_2.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_2.CloseScreen();
                            RemoteScreen_2.SendToBack();
                        }));
                    }
                    else {
                        RemoteScreen_2.CloseScreen();
                        RemoteScreen_2.SendToBack();
                    }
                    break;
                case "3":
                    if (RemoteScreen_3.InvokeRequired) {
                        RemoteScreen_3.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_3.CloseScreen();
                            RemoteScreen_3.SendToBack();
                        }));
                    }
                    else {
                        RemoteScreen_3.CloseScreen();
                        RemoteScreen_3.SendToBack();
                    }
                    break;
                case "4":
                    if (RemoteScreen_4.InvokeRequired) {
                        RemoteScreen_4.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_4.CloseScreen();
                            RemoteScreen_4.SendToBack();
                        }));
                    }
                    else {
                        RemoteScreen_4.CloseScreen();
                        RemoteScreen_4.SendToBack();
                    }
                    break;
                case "5":
                    if (RemoteScreen_5.InvokeRequired) {
                        RemoteScreen_5.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_5.CloseScreen();
                            RemoteScreen_5.SendToBack();
                        }));
                    }
                    else {
                        RemoteScreen_5.CloseScreen();
                        RemoteScreen_5.SendToBack();
                    }
                    break;
                case "6":
                    if (RemoteScreen_6.InvokeRequired) {
                        RemoteScreen_6.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_6.CloseScreen();
                            RemoteScreen_6.SendToBack();
                        }));
                    }
                    else {
                        RemoteScreen_6.CloseScreen();
                        RemoteScreen_6.SendToBack();
                    }
                    break;
            }
        }

        /// <summary>
        /// Enlarges one tile to the full window width, with its label in a taller band below. The
        /// other tiles keep their place and are covered, because this tile and its label are raised
        /// above them. The size is taken from the size DynamicSize stored, so a zoom made while the
        /// form is minimized still fits the restored form.
        /// </summary>
        private void Zoom_Big(string local, string name) {
            // Falls back to the current form size when DynamicSize has not stored a size yet.
            int fullWidth = Screen_Event_Tool.MainTrueWidth == 0 ? Width : Screen_Event_Tool.MainTrueWidth;
            int fullHeight = Screen_Event_Tool.MainTrueHeight == 0 ? Height : Screen_Event_Tool.MainTrueHeight;
            // For a stored height of 1080: littleHLine = 7 and labelHeight2 = 1080 / 12 = 90,
            // twice the grid label height. The zoomed tile is then 1920 by 1080 - 7 - 90 = 983,
            // and its label fills y 983 to 1073.
            int littleHLine = fullHeight / (6 * 24);
            int labelHeight2 = fullHeight / 12;

            // Switches the form background for the zoomed view; Zoom_Small switches it back to the
            // waiting image. This runs on the calling thread, before any marshaling below.
            BackgroundImage = Resources.PushScreen;

            // Zooming one slot does not shrink a slot that is already zoomed. The tile raised most
            // recently is the one on top.
            switch (local) {
                case "1":
                    if (RemoteScreen_1.InvokeRequired) {
                        RemoteScreen_1.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_1.BringToFront();
                            // BringToFront comes first, so the tile covers BackImageBox and the
                            // other five tiles. After that only Location and Size change.
                            RemoteScreen_1.Location = new Point(0, 0);
                            RemoteScreen_1.Size = new Size(fullWidth, fullHeight - littleHLine - labelHeight2);
                        }));
                    }
                    else {
                        RemoteScreen_1.BringToFront();
                        RemoteScreen_1.Location = new Point(0, 0);
                        RemoteScreen_1.Size = new Size(fullWidth, fullHeight - littleHLine - labelHeight2);
                    }
                    if (RemoteLabel_1.InvokeRequired) {
                        RemoteLabel_1.BeginInvoke(new MethodInvoker(() => {
                            // The label is raised too; otherwise the enlarged tile would cover it.
                            RemoteLabel_1.BringToFront();
                            RemoteLabel_1.Location = new Point(0, fullHeight - littleHLine - labelHeight2);
                            RemoteLabel_1.Size = new Size(fullWidth, labelHeight2);
                            // The 18-point font stays until Zoom_Small or DynamicSize rebuilds the
                            // 11-point font for this label.
                            RemoteLabel_1.Font = new Font("微软雅黑", 18f, FontStyle.Bold, GraphicsUnit.Point, 134);
                        }));
                    }
                    else {
                        RemoteLabel_1.BringToFront();
                        RemoteLabel_1.Location = new Point(0, fullHeight - littleHLine - labelHeight2);
                        RemoteLabel_1.Size = new Size(fullWidth, labelHeight2);
                        RemoteLabel_1.Font = new Font("微软雅黑", 18f, FontStyle.Bold, GraphicsUnit.Point, 134);
                    }
                    break;
                // Slots 2 to 6 get the same full-width bounds as slot 1; only the tile and label
                // they act on differ.
                case "2":
                    if (RemoteScreen_2.InvokeRequired) {
                        RemoteScreen_2.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_2.BringToFront();
                            RemoteScreen_2.Location = new Point(0, 0);
                            RemoteScreen_2.Size = new Size(fullWidth, fullHeight - littleHLine - labelHeight2);
                        }));
                    }
                    else {
                        RemoteScreen_2.BringToFront();
                        RemoteScreen_2.Location = new Point(0, 0);
                        RemoteScreen_2.Size = new Size(fullWidth, fullHeight - littleHLine - labelHeight2);
                    }
                    if (RemoteLabel_2.InvokeRequired) {
                        RemoteLabel_2.BeginInvoke(new MethodInvoker(() => {
                            RemoteLabel_2.BringToFront();
                            RemoteLabel_2.Location = new Point(0, fullHeight - littleHLine - labelHeight2);
                            RemoteLabel_2.Size = new Size(fullWidth, labelHeight2);
                            RemoteLabel_2.Font = new Font("微软雅黑", 18f, FontStyle.Bold, GraphicsUnit.Point, 134);
                        }));
                    }
                    else {
                        RemoteLabel_2.BringToFront();
                        RemoteLabel_2.Location = new Point(0, fullHeight - littleHLine - labelHeight2);
                        RemoteLabel_2.Size = new Size(fullWidth, labelHeight2);
                        RemoteLabel_2.Font = new Font("微软雅黑", 18f, FontStyle.Bold, GraphicsUnit.Point, 134);
                    }
                    break;
                case "3":
                    if (RemoteScreen_3.InvokeRequired) {
                        RemoteScreen_3.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_3.BringToFront();
                            RemoteScreen_3.Location = new Point(0, 0);
                            RemoteScreen_3.Size = new Size(fullWidth, fullHeight - littleHLine - labelHeight2);
                        }));
                    }
                    else {
                        RemoteScreen_3.BringToFront();
                        RemoteScreen_3.Location = new Point(0, 0);
                        RemoteScreen_3.Size = new Size(fullWidth, fullHeight - littleHLine - labelHeight2);
                    }
                    if (RemoteLabel_3.InvokeRequired) {
                        RemoteLabel_3.BeginInvoke(new MethodInvoker(() => {
                            RemoteLabel_3.BringToFront();
                            RemoteLabel_3.Location = new Point(0, fullHeight - littleHLine - labelHeight2);
                            RemoteLabel_3.Size = new Size(fullWidth, labelHeight2);
                            RemoteLabel_3.Font = new Font("微软雅黑", 18f, FontStyle.Bold, GraphicsUnit.Point, 134);
                        }));
                    }
                    else {
                        RemoteLabel_3.BringToFront();
                        RemoteLabel_3.Location = new Point(0, fullHeight - littleHLine - labelHeight2);
                        RemoteLabel_3.Size = new Size(fullWidth, labelHeight2);
                        RemoteLabel_3.Font = new Font("微软雅黑", 18f, FontStyle.Bold, GraphicsUnit.Point, 134);
                    }
                    break;
                case "4":
                    if (RemoteScreen_4.InvokeRequired) {
                        RemoteScreen_4.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_4.BringToFront();
                            RemoteScreen_4.Location = new Point(0, 0);
                            RemoteScreen_4.Size = new Size(fullWidth, fullHeight - littleHLine - labelHeight2);
                        }));
                    }
                    else {
                        RemoteScreen_4.BringToFront();
                        RemoteScreen_4.Location = new Point(0, 0);
                        RemoteScreen_4.Size = new Size(fullWidth, fullHeight - littleHLine - labelHeight2);
                    }
                    if (RemoteLabel_4.InvokeRequired) {
                        RemoteLabel_4.BeginInvoke(new MethodInvoker(() => {
                            RemoteLabel_4.BringToFront();
                            RemoteLabel_4.Location = new Point(0, fullHeight - littleHLine - labelHeight2);
                            RemoteLabel_4.Size = new Size(fullWidth, labelHeight2);
                            RemoteLabel_4.Font = new Font("微软雅黑", 18f, FontStyle.Bold, GraphicsUnit.Point, 134);
                        }));
                    }
                    else {
                        RemoteLabel_4.BringToFront();
                        RemoteLabel_4.Location = new Point(0, fullHeight - littleHLine - labelHeight2);
                        RemoteLabel_4.Size = new Size(fullWidth, labelHeight2);
                        RemoteLabel_4.Font = new Font("微软雅黑", 18f, FontStyle.Bold, GraphicsUnit.Point, 134);
                    }
                    break;
                case "5":
                    if (RemoteScreen_5.InvokeRequired) {
                        RemoteScreen_5.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_5.BringToFront();
                            RemoteScreen_5.Location = new Point(0, 0);
                            RemoteScreen_5.Size = new Size(fullWidth, fullHeight - littleHLine - labelHeight2);
                        }));
                    }
                    else {
                        RemoteScreen_5.BringToFront();
                        RemoteScreen_5.Location = new Point(0, 0);
                        RemoteScreen_5.Size = new Size(fullWidth, fullHeight - littleHLine - labelHeight2);
                    }
                    if (RemoteLabel_5.InvokeRequired) {
                        RemoteLabel_5.BeginInvoke(new MethodInvoker(() => {
                            RemoteLabel_5.BringToFront();
                            RemoteLabel_5.Location = new Point(0, fullHeight - littleHLine - labelHeight2);
                            RemoteLabel_5.Size = new Size(fullWidth, labelHeight2);
                            RemoteLabel_5.Font = new Font("微软雅黑", 18f, FontStyle.Bold, GraphicsUnit.Point, 134);
                        }));
                    }
                    else {
                        RemoteLabel_5.BringToFront();
                        RemoteLabel_5.Location = new Point(0, fullHeight - littleHLine - labelHeight2);
                        RemoteLabel_5.Size = new Size(fullWidth, labelHeight2);
                        RemoteLabel_5.Font = new Font("微软雅黑", 18f, FontStyle.Bold, GraphicsUnit.Point, 134);
                    }
                    break;
                case "6":
                    if (RemoteScreen_6.InvokeRequired) {
                        RemoteScreen_6.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_6.BringToFront();
                            RemoteScreen_6.Location = new Point(0, 0);
                            RemoteScreen_6.Size = new Size(fullWidth, fullHeight - littleHLine - labelHeight2);
                        }));
                    }
                    else {
                        RemoteScreen_6.BringToFront();
                        RemoteScreen_6.Location = new Point(0, 0);
                        RemoteScreen_6.Size = new Size(fullWidth, fullHeight - littleHLine - labelHeight2);
                    }
                    if (RemoteLabel_6.InvokeRequired) {
                        RemoteLabel_6.BeginInvoke(new MethodInvoker(() => {
                            RemoteLabel_6.BringToFront();
                            RemoteLabel_6.Location = new Point(0, fullHeight - littleHLine - labelHeight2);
                            RemoteLabel_6.Size = new Size(fullWidth, labelHeight2);
                            RemoteLabel_6.Font = new Font("微软雅黑", 18f, FontStyle.Bold, GraphicsUnit.Point, 134);
                        }));
                    }
                    else {
                        RemoteLabel_6.BringToFront();
                        RemoteLabel_6.Location = new Point(0, fullHeight - littleHLine - labelHeight2);
                        RemoteLabel_6.Size = new Size(fullWidth, labelHeight2);
                        RemoteLabel_6.Font = new Font("微软雅黑", 18f, FontStyle.Bold, GraphicsUnit.Point, 134);
                    }
                    break;
            }
        }

        /// <summary>
        /// Puts the tile at position local back into its grid cell. It uses the same formulas and
        /// the same stored size as DynamicSize. The z-order is left alone; callers raise or lower
        /// the tile themselves.
        /// </summary>
        private void Zoom_Small(string local, string name) {
            // Uses the same fallback to the stored size as Zoom_Big. When a size has been stored,
            // the restored cell matches the grid DynamicSize built.
            int fullWidth = Screen_Event_Tool.MainTrueWidth == 0 ? Width : Screen_Event_Tool.MainTrueWidth;
            int fullHeight = Screen_Event_Tool.MainTrueHeight == 0 ? Height : Screen_Event_Tool.MainTrueHeight;
            int littleHLine = fullHeight / (6 * 24);
            int littleVLine = fullWidth / (8 * 32);
            int labelHeight = fullHeight / 24;

            // These formulas repeat those in DynamicSize. If the grid math changes there, it has
            // to change here too, or a tile coming back from zoom lands in a different cell than
            // the first layout gave it.
            int trueWidth = (fullWidth - 2 * littleVLine) / 3;
            int trueHeight = (fullHeight - littleHLine) / 2 - labelHeight;
            int trueLittleHLine = (fullHeight - littleHLine) / (12 * 24);

            // Any call restores the waiting background, even if another slot is still zoomed at
            // that moment.
            BackgroundImage = Resources.SixScreenWait;

            switch (local) {
                case "1":
                    if (RemoteScreen_1.InvokeRequired) {
                        RemoteScreen_1.BeginInvoke(new MethodInvoker(() => {
                            // Cell 1 sits at the origin, the same location as the zoomed state, so
                            // only its size changes: to 635 by 491 at 1920 by 1080.
                            RemoteScreen_1.Size = new Size(trueWidth, trueHeight);
                            RemoteScreen_1.Location = new Point(0, 0);
                        }));
                    }
                    else {
                        RemoteScreen_1.Size = new Size(trueWidth, trueHeight);
                        RemoteScreen_1.Location = new Point(0, 0);
                    }
                    if (RemoteLabel_1.InvokeRequired) {
                        RemoteLabel_1.BeginInvoke(new MethodInvoker(() => {
                            RemoteLabel_1.Size = new Size(trueWidth, labelHeight);
                            RemoteLabel_1.Location = new Point(0, trueHeight);
                            // Returns the label to the 11-point font that Zoom_Big replaced with
                            // 18 points.
                            RemoteLabel_1.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point, 134);
                        }));
                    }
                    else {
                        RemoteLabel_1.Size = new Size(trueWidth, labelHeight);
                        RemoteLabel_1.Location = new Point(0, trueHeight);
                        RemoteLabel_1.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point, 134);
                    }
                    break;
                case "2":
                    //第二
                    if (RemoteScreen_2.InvokeRequired) {
                        RemoteScreen_2.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_2.Size = new Size(trueWidth, trueHeight);
                            // The middle column's x is trueWidth + littleVLine, which is 642 at
                            // 1920 pixels wide.
                            RemoteScreen_2.Location = new Point(trueWidth + littleVLine, 0);
                        }));
                    }
                    else {
                        RemoteScreen_2.Size = new Size(trueWidth, trueHeight);
                        RemoteScreen_2.Location = new Point(trueWidth + littleVLine, 0);
                    }
                    if (RemoteLabel_2.InvokeRequired) {
                        RemoteLabel_2.BeginInvoke(new MethodInvoker(() => {
                            RemoteLabel_2.Size = new Size(trueWidth, labelHeight);
                            RemoteLabel_2.Location = new Point(trueWidth + littleVLine, trueHeight);
                            RemoteLabel_2.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point, 134);
                        }));
                    }
                    else {
                        RemoteLabel_2.Size = new Size(trueWidth, labelHeight);
                        RemoteLabel_2.Location = new Point(trueWidth + littleVLine, trueHeight);
                        RemoteLabel_2.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point, 134);
                    }
                    break;
                case "3":
                    //第三
                    if (RemoteScreen_3.InvokeRequired) {
                        RemoteScreen_3.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_3.Size = new Size(trueWidth, trueHeight);
                            // The right column's x is 2 * trueWidth + 2 * littleVLine, which is
                            // 1284 at 1920 pixels wide.
                            RemoteScreen_3.Location = new Point(2 * trueWidth + 2 * littleVLine, 0);
                        }));
                    }
                    else {
                        RemoteScreen_3.Size = new Size(trueWidth, trueHeight);
                        RemoteScreen_3.Location = new Point(2 * trueWidth + 2 * littleVLine, 0);
                    }
                    if (RemoteLabel_3.InvokeRequired) {
                        RemoteLabel_3.BeginInvoke(new MethodInvoker(() => {
                            RemoteLabel_3.Size = new Size(trueWidth, labelHeight);
                            RemoteLabel_3.Location = new Point(2 * trueWidth + 2 * littleVLine, trueHeight);
                            RemoteLabel_3.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point, 134);
                        }));
                    }
                    else {
                        RemoteLabel_3.Size = new Size(trueWidth, labelHeight);
                        RemoteLabel_3.Location = new Point(2 * trueWidth + 2 * littleVLine, trueHeight);
                        RemoteLabel_3.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point, 134);
                    }
                    break;
                case "4":
                    //第四
                    if (RemoteScreen_4.InvokeRequired) {
                        RemoteScreen_4.BeginInvoke(new MethodInvoker(() => {
                            // Bottom-row cells use the shortened height trueHeight -
                            // trueLittleHLine and start at y = trueHeight + labelHeight +
                            // littleHLine. At 1920 by 1080 that is 488 pixels tall starting at y =
                            // 543.
                            RemoteScreen_4.Size = new Size(trueWidth, trueHeight - trueLittleHLine);
                            RemoteScreen_4.Location = new Point(0, trueHeight + labelHeight + littleHLine);
                        }));
                    }
                    else {
                        RemoteScreen_4.Size = new Size(trueWidth, trueHeight - trueLittleHLine);
                        RemoteScreen_4.Location = new Point(0, trueHeight + labelHeight + littleHLine);
                    }
                    if (RemoteLabel_4.InvokeRequired) {
                        RemoteLabel_4.BeginInvoke(new MethodInvoker(() => {
                            RemoteLabel_4.Size = new Size(trueWidth, labelHeight);
                            // Same label y as DynamicSize uses for the bottom row: 2 * 491 + 45 +
                            // 3 = 1030 at 1080 pixels high.
                            RemoteLabel_4.Location = new Point(0, 2 * trueHeight + labelHeight + trueLittleHLine);
                            RemoteLabel_4.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point, 134);
                        }));
                    }
                    else {
                        RemoteLabel_4.Size = new Size(trueWidth, labelHeight);
                        RemoteLabel_4.Location = new Point(0, 2 * trueHeight + labelHeight + trueLittleHLine);
                        RemoteLabel_4.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point, 134);
                    }
                    break;
                case "5":
                    //第五
                    if (RemoteScreen_5.InvokeRequired) {
                        RemoteScreen_5.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_5.Size = new Size(trueWidth, trueHeight - trueLittleHLine);
                            RemoteScreen_5.Location = new Point(trueWidth + littleVLine, trueHeight + labelHeight + littleHLine);
                        }));
                    }
                    else {
                        RemoteScreen_5.Size = new Size(trueWidth, trueHeight - trueLittleHLine);
                        RemoteScreen_5.Location = new Point(trueWidth + littleVLine, trueHeight + labelHeight + littleHLine);
                    }
                    if (RemoteLabel_5.InvokeRequired) {
                        RemoteLabel_5.BeginInvoke(new MethodInvoker(() => {
                            RemoteLabel_5.Size = new Size(trueWidth, labelHeight);
                            RemoteLabel_5.Location = new Point(trueWidth + littleVLine, 2 * trueHeight + labelHeight + trueLittleHLine);

                            RemoteLabel_5.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point, 134);
                        }));
                    }
                    else {
                        RemoteLabel_5.Size = new Size(trueWidth, labelHeight);
                        RemoteLabel_5.Location = new Point(trueWidth + littleVLine, 2 * trueHeight + labelHeight + trueLittleHLine);

                        RemoteLabel_5.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point, 134);
                    }
                    break;
                case "6":
                    //第六
                    if (RemoteScreen_6.InvokeRequired) {
                        RemoteScreen_6.BeginInvoke(new MethodInvoker(() => {
                            RemoteScreen_6.Size = new Size(trueWidth, trueHeight - trueLittleHLine);
                            RemoteScreen_6.Location = new Point(2 * trueWidth + 2 * littleVLine, trueHeight + labelHeight + littleHLine);
                        }));
                    }
                    else {
                        RemoteScreen_6.Size = new Size(trueWidth, trueHeight - trueLittleHLine);
                        RemoteScreen_6.Location = new Point(2 * trueWidth + 2 * littleVLine, trueHeight + labelHeight + littleHLine);
                    }
                    if (RemoteLabel_6.InvokeRequired) {
                        RemoteLabel_6.BeginInvoke(new MethodInvoker(() => {
                            RemoteLabel_6.Size = new Size(trueWidth, labelHeight);
                            RemoteLabel_6.Location = new Point(2 * trueWidth + 2 * littleVLine, 2 * trueHeight + labelHeight + trueLittleHLine);
                            RemoteLabel_6.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point, 134);
                        }));
                    }
                    else {
                        RemoteLabel_6.Size = new Size(trueWidth, labelHeight);
                        RemoteLabel_6.Location = new Point(2 * trueWidth + 2 * littleVLine, 2 * trueHeight + labelHeight + trueLittleHLine);
                        RemoteLabel_6.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point, 134);
                    }
                    break;
            }
        }

        /// <summary>
        /// Works with the Escape handling in ProcessCmdKey. While the form is minimized, any close
        /// request that raises FormClosing is cancelled, so the form and its tile sessions stay
        /// alive. A close goes ahead only when the form is in the normal or maximized state.
        /// </summary>
        private void ClosingSelf(object sender, FormClosingEventArgs e) {
            if (WindowState == FormWindowState.Minimized) {
                e.Cancel = true;
            }
        }
    }
}
