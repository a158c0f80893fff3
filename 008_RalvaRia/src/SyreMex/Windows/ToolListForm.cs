/*
 * Shows a browser control inside a panel on a form that is centred horizontally near the bottom of
 * its screen. On Load the form is placed and ResetCEF runs. ResetCEF builds the browser control
 * only when there is none or the current one reports it is disposed; otherwise it reloads the same
 * subject tool URL. Each frame-load-end registers a fresh SZJSEvent as dsSzJSEvent, which sends
 * its events to the main window's handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RalvaRia.CalteLor;
using RalvaRia.CalteLor.Hander;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;

namespace RalvaRia.SyreMex.Windows
{
    public class ToolListForm : BaseForm
    {
        private UCCEFControl m_coursecefcontrol;
        private IContainer components;
        private Panel panel_broswer;

        public ToolListForm()
        {
            InitializeComponent();
            Load += new EventHandler(SetGroupForm_Load);
            Shown += new EventHandler(SetGroupForm_Shown);
        }

        private void SetGroupForm_Shown(object sender, EventArgs e)
        {
        }

        private void SetGroupForm_Load(object sender, EventArgs e)
        {
            try
            {
                Rectangle rectangle = Screen.GetBounds(this);
                int width = rectangle.Width;
                int height = rectangle.Height;
                // Worked example: a 1920x1080 screen, a 732x592 form and a scale of 1.0 give x =
                // (1920-732)/2 = 594 and y = 1080-592-70 = 418. GetBounds gives the full screen
                // bounds, not the working area.
                int yOffset = (int)(70 * StaticVariableEnum.s_scale);
                int x = (width - Width) / 2;
                int y = height - Height - yOffset;
                Location = new Point(x, y);
                ResetCEF();
            }
            catch (Exception ex)
            {
                InfoLog.write("ToolListForm SetGroupForm_Load " + ex.Message + " " + ex.StackTrace, true);
            }
        }

        public void ResetCEF(string tag = "")
        {
            try
            {
                if (m_coursecefcontrol == null || m_coursecefcontrol.IsDispose())
                {
                    // Clearing first drops the disposed control, so the panel holds only one
                    // browser.
                    panel_broswer.Controls.Clear();
                    m_coursecefcontrol = new UCCEFControl();
                    // The handler is subscribed only when a control is built, so a LoadURL reload
                    // uses the existing subscription.
                    m_coursecefcontrol.UCFrameLoadEnd +=
                        Cef_lesson_UCFrameLoadEnd;
                    m_coursecefcontrol.strUrl = StaticURL.strSubjectToolURL;
                    m_coursecefcontrol.Dock = DockStyle.Fill;
                    panel_broswer.Controls.Add(m_coursecefcontrol);
                }
                else
                {
                    m_coursecefcontrol.LoadURL(StaticURL.strSubjectToolURL);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("ToolListForm ResetCEF " + ex.Message, true);
            }
        }

        private void Cef_lesson_UCFrameLoadEnd()
        {
            try
            {
                try
                {
                    SZJSEvent sZJSEvent = new SZJSEvent();
                    // Goes through the static main-window reference; any failure here is caught
                    // and logged by the inner handler.
                    sZJSEvent.ViewFileEvent += ManageWindows.m_staticmanagewindows.m_mainwindow.SzJS_ViewFileEvent;
                    sZJSEvent.ExitLoginEvent += ManageWindows.m_staticmanagewindows.m_mainwindow.SzJS_ExitLoginEvent;
                    m_coursecefcontrol?.RegJavascript("dsSzJSEvent", sZJSEvent);
                }
                catch (Exception ex)
                {
                    InfoLog.write("ToolListForm Cef_lesson_UCFrameLoadEnd  " + ex.Message, true);
                }
            }
            catch (Exception e)
            {
                InfoLog.write("ToolListForm Cef_lesson_UCFrameLoadEnd " + e.Message, true);
            }
        }

        public void HideWindow()
        {
            try
            {
                // Invoke needs a window handle, so before one exists the hide is skipped. Invoke
                // also blocks the caller until Hide has run.
                if (this.IsHandleCreated)
                {
                    this.Invoke(new Action(() =>
                    {
                        Hide();
                    }));
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("ToolListForm HideWindow " + ex.Message, true);
            }
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            HideWindow();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Each SetChildIndex(…, 0) moves that control to the front, so panel_broswer, set last,
        /// ends on top.
        /// </summary>
        private void InitializeComponent()
        {
            panel_broswer = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_titleblock
            // 
            m_titleblock.Location = new System.Drawing.Point(6, 9);
            m_titleblock.Text = "工具";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(703, 8);
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // panel_broswer
            // 
            this.panel_broswer.BackColor = System.Drawing.SystemColors.Control;
            this.panel_broswer.Location = new System.Drawing.Point(1, 39);
            this.panel_broswer.Name = "panel_broswer";
            this.panel_broswer.Size = new System.Drawing.Size(730, 551);
            this.panel_broswer.TabIndex = 4;
            // 
            // ToolListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(732, 592);
            this.Controls.Add(panel_broswer);
            this.Name = "ToolListForm";
            this.Text = "ToolListForm";
            this.Controls.SetChildIndex(this.m_titleblock, 0);
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            this.Controls.SetChildIndex(this.panel_broswer, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
