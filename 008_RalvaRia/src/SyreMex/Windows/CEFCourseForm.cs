/*
 * Shows one of three embedded browser controls inside a borderless, maximized window, swapping
 * which one fills panel_broswer according to the tag passed to ResetCEF. Each control is created
 * on first use, or again after it is disposed, and is reused otherwise. The same tag is stored in
 * strTag so that, when a frame finishes loading, Cef_lesson_UCFrameLoadEnd registers a "DSClass"
 * script object on the matching control and routes its events to the main window. The form hides
 * itself when the shared window manager reports a switch to "courselearning", and clicking any of
 * the three picture boxes hides it and activates the main window.
 */
using CefSharp;

using CefSharp.WinForms;

using RalvaRia.CalteLor;

using RalvaRia.CalteLor.Hander;

using RalvaRia.SyreMex.Tool.CommonTools;

using RalvaRia.ObvoTor;

using RalvaRia.ObteRix;

using System;

using System.ComponentModel;

using System.Drawing;

using System.Windows.Forms;



namespace RalvaRia.SyreMex.Windows


{


    public class CEFCourseForm : System.Windows.Forms.Form
        
    {


        /// <summary>
        /// Control for the "CoursePackage" tag. SendClassIsOver and SendClosePreviewWindow script
        /// only this control, and it is the only one created without an OnLoadEnd handler.
        /// </summary>
        private RalvaRia.CalteLor.UCCEFControl m_coursecefcontrol;


        /// <summary>
        /// Control for the "CoursePackage1" tag.
        /// </summary>
        private RalvaRia.CalteLor.UCCEFControl m_coursecefcontrol1;


        /// <summary>
        /// Control for every other tag, including the default empty tag.
        /// </summary>
        private RalvaRia.CalteLor.UCCEFControl m_coursecefcontrol2;


        public string URL;


        /// <summary>
        /// Last tag given to ResetCEF. Cef_lesson_UCFrameLoadEnd reads it when the event fires to
        /// choose which control receives DSClass, so it must be set before the page loads.
        /// </summary>
        public string strTag;


        private System.ComponentModel.IContainer components = null;


        private System.Windows.Forms.Label m_titleblock;


        private System.Windows.Forms.PictureBox pictureBox1;


        private System.Windows.Forms.PictureBox pictureBox2;


        /// <summary>
        /// Holds at most one browser control at a time, because ResetCEF clears it before each add.
        /// </summary>
        public System.Windows.Forms.Panel panel_broswer;


        private System.Windows.Forms.PictureBox pictureBox3;



        public CEFCourseForm()
        {

            this.URL = string.Empty;
            this.strTag = "";
            this.InitializeComponent();
            // Load is subscribed after InitializeComponent, so the child controls already exist
            // when CEFCourseForm_Load runs.
            base.Load += new System.EventHandler(this.CEFCourseForm_Load);
        }


        private void CEFCourseForm_Load(object sender, System.EventArgs e)
        {

            try
            {
                this.MaxInitial();
                ManageWindows.m_staticmanagewindows.SchoolTeachingStateChangedHandler += new RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.SchoolTeachingStateChanged(this.M_staticmanagewindows_SchoolTeachingStateChangedHandler);
                // InitializeComponent starts the title hidden, so it only appears after the window
                // has been sized.
                this.m_titleblock.Visible = true;
            }
            catch (System.Exception ex)
            {
                InfoLog.write("窗口加载错误:" + ex.Message + ",StackTrace:" + ex.StackTrace, true);
            }
        }


        /// <summary>
        /// Reacts to only one mode, and only while the form is visible. Every other mode string
        /// leaves the window as it is.
        /// </summary>
        private void M_staticmanagewindows_SchoolTeachingStateChangedHandler(string targetMode)
        {

            if (targetMode == "courselearning" && base.Visible)
            {
                base.Visible = false;
            }
        }


        private void MaxInitial()
        {

            try
            {
                // Uses the bounds of the screen the form is on, not the primary screen.
                Rectangle bounds = Screen.GetBounds(this);
                int width = bounds.Width;
                int height = bounds.Height;
                int bottomGap = 70;
                base.Location = new System.Drawing.Point(0, -240);
                // Caps the maximized height so a scaled strip stays free at the bottom. For
                // example, a 1080-pixel-high screen with s_scale 1.25 gives 1080 - (int)87.5 =
                // 993.
                base.MaximumSize = new System.Drawing.Size(width, height - (int)((double)bottomGap * StaticVariableEnum.s_scale));
                base.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            }
            catch (System.Exception ex)
            {
                InfoLog.write("窗口最大化加载错误:" + ex.Message, true);
            }
        }


        /// <summary>
        /// Chooses a title, control and start URL by exact, case-sensitive tag match. A null tag
        /// throws inside the try and is only logged. Controls.Clear detaches the previous control
        /// without disposing it, so switching tags keeps each control alive for reuse.
        /// </summary>
        public void ResetCEF(string tag = "")
        {

            try
            {
                this.strTag = tag;
                if (tag.Equals("CoursePackage"))
                {
                    this.m_titleblock.Text = "克课包";
                    RalvaRia.CalteLor.UCCEFControl ucceffControl = this.m_coursecefcontrol;
                    if (ucceffControl == null || ucceffControl.IsDispose())
                    {
                        this.panel_broswer.Controls.Clear();
                        this.m_coursecefcontrol = new RalvaRia.CalteLor.UCCEFControl();
                        // Handlers are attached only when a control is created, so reusing a
                        // control does not subscribe them twice.
                        this.m_coursecefcontrol.UCFrameLoadEnd += new RalvaRia.CalteLor.UCCEFControl.DUCFrameLoadEnd(this.Cef_lesson_UCFrameLoadEnd);
                        this.m_coursecefcontrol.strUrl = StaticURL.strKCBURL;
                        this.m_coursecefcontrol.Dock = System.Windows.Forms.DockStyle.Fill;
                        this.panel_broswer.Controls.Add(this.m_coursecefcontrol);
                    }
                    else
                    {
                        // A reused control is re-added after Clear and gets its URL assigned
                        // again. It keeps its earlier Dock setting.
                        this.panel_broswer.Controls.Clear();
                        this.m_coursecefcontrol.strUrl = StaticURL.strKCBURL;
                        this.panel_broswer.Controls.Add(this.m_coursecefcontrol);
                    }
                }
                else if (tag.Equals("CoursePackage1"))
                {
                    this.m_titleblock.Text = "在线作业";
                    RalvaRia.CalteLor.UCCEFControl ucceffControl2 = this.m_coursecefcontrol1;
                    if (ucceffControl2 == null || ucceffControl2.IsDispose())
                    {
                        this.panel_broswer.Controls.Clear();
                        this.m_coursecefcontrol1 = new RalvaRia.CalteLor.UCCEFControl();
                        this.m_coursecefcontrol1.UCFrameLoadEnd += new RalvaRia.CalteLor.UCCEFControl.DUCFrameLoadEnd(this.Cef_lesson_UCFrameLoadEnd);
                        this.m_coursecefcontrol1.OnLoadEnd += new RalvaRia.CalteLor.UCCEFControl.DOnLoadEnd(this.M_coursecefcontrol_OnLoadEnd);
                        this.m_coursecefcontrol1.strUrl = StaticURL.strWorkURL;
                        this.m_coursecefcontrol1.Dock = System.Windows.Forms.DockStyle.Fill;
                        this.panel_broswer.Controls.Add(this.m_coursecefcontrol1);
                    }
                    else
                    {
                        this.panel_broswer.Controls.Clear();
                        this.m_coursecefcontrol1.strUrl = StaticURL.strWorkURL;
                        this.panel_broswer.Controls.Add(this.m_coursecefcontrol1);
                    }
                }
                else
                {
                    // Any tag other than the two named ones, including "", falls through to this
                    // third control.
                    this.m_titleblock.Text = "SC搭窝";
                    RalvaRia.CalteLor.UCCEFControl ucceffControl3 = this.m_coursecefcontrol2;
                    if (ucceffControl3 == null || ucceffControl3.IsDispose())
                    {
                        this.panel_broswer.Controls.Clear();
                        this.m_coursecefcontrol2 = new RalvaRia.CalteLor.UCCEFControl();
                        this.m_coursecefcontrol2.UCFrameLoadEnd += new RalvaRia.CalteLor.UCCEFControl.DUCFrameLoadEnd(this.Cef_lesson_UCFrameLoadEnd);
                        this.m_coursecefcontrol2.OnLoadEnd += new RalvaRia.CalteLor.UCCEFControl.DOnLoadEnd(this.M_coursecefcontrol_OnLoadEnd);
                        this.m_coursecefcontrol2.strUrl = StaticURL.strStageURL;
                        this.m_coursecefcontrol2.Dock = System.Windows.Forms.DockStyle.Fill;
                        this.panel_broswer.Controls.Add(this.m_coursecefcontrol2);
                    }
                    else
                    {
                        this.panel_broswer.Controls.Clear();
                        this.m_coursecefcontrol2.strUrl = StaticURL.strStageURL;
                        this.panel_broswer.Controls.Add(this.m_coursecefcontrol2);
                    }
                }
            }
            catch (System.Exception ex)
            {
                InfoLog.write("页面恢复:" + ex.Message, true);
            }
        }


        private void M_coursecefcontrol_OnLoadStart(object sender, LoadingStateChangedEventArgs e)
        {

            // CefSharp raises loading events off the UI thread, so Invoke moves the z-order change
            // onto the form's thread.
            if (!e.IsLoading)
            {
                this.Invoke(new Action(this.BringCloseButtonToFrontOnLoadStart));
            }
        }


        private void M_coursecefcontrol_OnLoadEnd(object browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {

            // Brings pictureBox2 above the panel again after a load, so the page does not end up
            // covering it.
            this.Invoke(new Action(this.BringCloseButtonToFrontOnLoadEnd));
        }


        public void FlashAll()
        {

            // The null-conditional calls skip any control that has not been created yet.
            this.m_coursecefcontrol?.LoadURL(StaticURL.strKCBURL);
            this.m_coursecefcontrol1?.LoadURL(StaticURL.strWorkURL);
            this.m_coursecefcontrol2?.LoadURL(StaticURL.strStageURL);
        }


        private void Cef_lesson_UCFrameLoadEnd()
        {

            try
            {
                // A fresh bridge object is built on every frame-load-end, and all eight of its
                // events are forwarded to handlers on the main window.
                SZJSEvent szjsevent = new SZJSEvent();
                szjsevent.DownFileEvent += new SZJSEvent.dDownFile(ManageWindows.m_staticmanagewindows.m_mainwindow.SzJS_DownFileEvent);
                szjsevent.ViewFileEvent += new SZJSEvent.dViewFile(ManageWindows.m_staticmanagewindows.m_mainwindow.SzJS_ViewFileEvent);
                szjsevent.ExitLoginEvent += new SZJSEvent.dExitLogin(ManageWindows.m_staticmanagewindows.m_mainwindow.SzJS_ExitLoginEvent);
                szjsevent.StartLessionFromIDEvent += new SZJSEvent.dStartLessionFromID(ManageWindows.m_staticmanagewindows.m_mainwindow.SzJS_StartLessionFromIDEvent);
                szjsevent.GetSectionEvent += new SZJSEvent.dGetSection(ManageWindows.m_staticmanagewindows.m_mainwindow.SzJS_GetSectionEvent);
                szjsevent.StartSectionTimeEvent += new SZJSEvent.dStartSectionTime(ManageWindows.m_staticmanagewindows.m_mainwindow.SzJS_StartSectionTimeEvent);
                szjsevent.GetOfflineDataPathEvent += new SZJSEvent.dGetOfflineDataPath(ManageWindows.m_staticmanagewindows.m_mainwindow.SzJS_GetOfflineDataPathEvent);
                szjsevent.SetResourseUseInfoEvent += new SZJSEvent.dSetResourseUseInfo(ManageWindows.m_staticmanagewindows.m_mainwindow.SzJS_SetResourseUseInfoEvent);
                // Picks the target from strTag at the moment the event fires, not from the control
                // that raised it.
                if (this.strTag.Equals("CoursePackage"))
                {
                    this.m_coursecefcontrol?.RegJavascript("DSClass", szjsevent);
                }
                else if (this.strTag.Equals("CoursePackage1"))
                {
                    this.m_coursecefcontrol1?.RegJavascript("DSClass", szjsevent);
                }
                else
                {
                    this.m_coursecefcontrol2?.RegJavascript("DSClass", szjsevent);
                }
            }
            catch (System.Exception ex)
            {
                InfoLog.write("DSClass 注册失败:" + ex.Message, true);
            }
        }


        public void SendClassIsOver()
        {

            // Does nothing if the "CoursePackage" control has never been created.
            if (this.m_coursecefcontrol != null)
            {
                this.m_coursecefcontrol.ExecuteJavascript("JSClassOver();");
            }
        }


        public void SendClosePreviewWindow(string resourceid)
        {

            if (this.m_coursecefcontrol != null)
            {
                // Escapes backslashes first so the later escapes are not doubled. For example, a'b
                // becomes a\'b, which keeps the single-quoted script literal intact. A null id
                // concatenates as an empty string, giving ''.
                string safeResourceId = resourceid?.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
                this.m_coursecefcontrol.ExecuteJavascript("JSCloseOpenresourcewinbyIDClient('" + safeResourceId + "');");
            }
        }


        public void HideWindow()
        {

            try
            {
                // Invoke needs a window handle, so calls made before the handle exists are
                // skipped. This method can be called from any thread.
                if (base.IsHandleCreated)
                {
                    this.Invoke(new Action(this.HideAndActivateMainWindow));
                }
            }
            catch (System.Exception ex)
            {
                InfoLog.write("隐藏当前窗口错误:" + ex.Message, true);
            }
        }


        private void Web_browser_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {

            if (!e.IsLoading)
            {
                this.Invoke(new System.Action(delegate
                {
                }));
            }
        }


        private void pictureBox1_Click(object sender, System.EventArgs e)
        {

            this.HideWindow();
        }


        private void pictureBox2_Click(object sender, System.EventArgs e)
        {

            this.HideWindow();
        }


        /// <summary>
        /// The three hover handlers are shared by all three picture boxes. Enter and press show two
        /// shades of red, and leave restores the form's blue background colour.
        /// </summary>
        private void pictureBox2_MouseEnter(object sender, System.EventArgs e)
        {

            (sender as System.Windows.Forms.PictureBox).BackColor = System.Drawing.Color.FromArgb(204, 82, 82);
        }


        private void pictureBox2_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            (sender as System.Windows.Forms.PictureBox).BackColor = System.Drawing.Color.FromArgb(179, 71, 71);
        }


        private void pictureBox2_MouseLeave(object sender, System.EventArgs e)
        {

            (sender as System.Windows.Forms.PictureBox).BackColor = System.Drawing.Color.FromArgb(49, 168, 250);
        }


        protected override void Dispose(bool disposing)
        {

            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// The panel is anchored on all four sides, so it grows when the window is maximized. The
        /// picture boxes are anchored to the top-right, bottom-left and bottom-right corners.
        /// Because they are added before the label and the panel, they start above those in
        /// z-order.
        /// </summary>
        private void InitializeComponent()
        {

            this.panel_broswer = new System.Windows.Forms.Panel();
            this.m_titleblock = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox3).BeginInit();
            base.SuspendLayout();
            this.panel_broswer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.panel_broswer.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.panel_broswer.Location = new System.Drawing.Point(1, 28);
            this.panel_broswer.Name = "panel_broswer";
            this.panel_broswer.Size = new System.Drawing.Size(796, 572);
            this.panel_broswer.TabIndex = 0;
            this.m_titleblock.AutoSize = true;
            this.m_titleblock.BackColor = System.Drawing.Color.FromArgb(49, 168, 250);
            this.m_titleblock.Font = new System.Drawing.Font("MS Reference Sans Serif", 11.5f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.m_titleblock.ForeColor = System.Drawing.SystemColors.Control;
            this.m_titleblock.Location = new System.Drawing.Point(7, 3);
            this.m_titleblock.Margin = new System.Windows.Forms.Padding(0);
            this.m_titleblock.Name = "m_titleblock";
            this.m_titleblock.Size = new System.Drawing.Size(74, 21);
            this.m_titleblock.TabIndex = 2;
            this.m_titleblock.Text = "克课包";
            this.m_titleblock.Visible = false;
            this.pictureBox1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.pictureBox1.Image = RalvaRia.Properties.Resources.dspl_close_normal1;
            this.pictureBox1.Location = new System.Drawing.Point(770, 1);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(25, 25);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox2_MouseDown);
            this.pictureBox1.MouseEnter += new System.EventHandler(this.pictureBox2_MouseEnter);
            this.pictureBox1.MouseLeave += new System.EventHandler(this.pictureBox2_MouseLeave);
            this.pictureBox2.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.pictureBox2.Image = RalvaRia.Properties.Resources.dspl_close_normal1;
            this.pictureBox2.Location = new System.Drawing.Point(4, 383);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(30, 30);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 0;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
            this.pictureBox2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox2_MouseDown);
            this.pictureBox2.MouseEnter += new System.EventHandler(this.pictureBox2_MouseEnter);
            this.pictureBox2.MouseLeave += new System.EventHandler(this.pictureBox2_MouseLeave);
            this.pictureBox3.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.pictureBox3.Image = RalvaRia.Properties.Resources.dspl_close_normal1;
            this.pictureBox3.Location = new System.Drawing.Point(765, 383);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(30, 30);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox3.TabIndex = 4;
            this.pictureBox3.TabStop = false;
            this.pictureBox3.Click += new System.EventHandler(this.pictureBox2_Click);
            this.pictureBox3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox2_MouseDown);
            this.pictureBox3.MouseEnter += new System.EventHandler(this.pictureBox2_MouseEnter);
            this.pictureBox3.MouseLeave += new System.EventHandler(this.pictureBox2_MouseLeave);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(49, 168, 250);
            base.ClientSize = new System.Drawing.Size(800, 600);
            base.Controls.Add(this.pictureBox1);
            base.Controls.Add(this.pictureBox2);
            base.Controls.Add(this.pictureBox3);
            base.Controls.Add(this.m_titleblock);
            base.Controls.Add(this.panel_broswer);
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            base.MinimizeBox = false;
            base.Name = "CefTestForm";
            base.ShowInTaskbar = false;
            this.Text = "CefTestForm";
            ((System.ComponentModel.ISupportInitialize)this.pictureBox1).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox2).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox3).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }


        /// <summary>
        /// Runs through Invoke from the load handlers, so it always executes on the UI thread.
        /// </summary>
        private void BringCloseButtonToFrontOnLoadStart()
        {

            this.pictureBox2.BringToFront();
        }


        private void BringCloseButtonToFrontOnLoadEnd()
        {

            this.pictureBox2.BringToFront();
        }


        /// <summary>
        /// Hides the window first, then activates the main window so focus goes back to it.
        /// </summary>
        private void HideAndActivateMainWindow()
        {

            this.Hide();
            ManageWindows.m_staticmanagewindows.m_mainwindow.Activate();
        }
    }
}
