/*
 * Shows a maximized form whose whole client area is one DSCEFControl pointed at strURL. The
 * browser control is built in the Load handler, so strURL must be set after construction and
 * before the form is first shown; changing it later does not reach the control.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ToolBrowser.DSUserControl;
using ToolBrowser.ObteRix;
using ToolBrowser.Hander;

namespace ToolBrowser.CommanForm
{
	public class TeachPerViewForm : BaseForm
	{
		public double s_workareaw;

		public double s_workareah;

		private DSCEFControl cef_browser;

		private Panel panel_broswer;

		public string strURL = "";

		public string strType = "";

		private IContainer components;

		public TeachPerViewForm()
		{
			InitializeComponent();
			base.Load += TestForm_Load;
			this.s_workareaw = (int)(SystemInformation.WorkingArea.Width / 1.0);
			this.s_workareah = (int)(SystemInformation.WorkingArea.Height / 1.0);
			// Centers the form on the working area before maximizing. For example, a 1920x1040
			// area and the 800x450 designer size give (960-400, 520-225) = (560, 295).
			base.Location = new System.Drawing.Point(Convert.ToInt32(this.s_workareaw / 2.0 - this.Width / 2), Convert.ToInt32(this.s_workareah / 2.0 - this.Height / 2));
			this.WindowState = FormWindowState.Maximized;
		}

		private void TestForm_Load(object sender, EventArgs e)
		{
			// The null check keeps Load from adding a second browser if it runs again.
			if (this.cef_browser == null)
			{
				this.cef_browser = new DSCEFControl();
				this.cef_browser.Width = base.Width;
				this.cef_browser.Height = base.Height;
				this.cef_browser.URL = this.strURL;
				this.cef_browser.Dock = DockStyle.Fill;
				this.panel_broswer.Controls.Add(this.cef_browser);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.panel_broswer = new System.Windows.Forms.Panel();
			base.SuspendLayout();
			this.panel_broswer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel_broswer.Location = new System.Drawing.Point(0, 0);
			this.panel_broswer.Name = "panel_broswer";
			this.panel_broswer.Size = new System.Drawing.Size(800, 450);
			this.panel_broswer.TabIndex = 0;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(800, 450);
			base.Controls.Add(this.panel_broswer);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "TestForm";
			base.ShowInTaskbar = false;
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "教师文档浏览器";
			base.ResumeLayout(false);
		}
	}
}
