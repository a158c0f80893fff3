/*
 * Defines the data contracts for a batch of questions, and TestForm, a maximized form that hosts a
 * DSCEFControl loading url. On Load the form computes a centered 1200x720 normal rectangle from
 * the scaled working area, creates the browser, and sends two messages through
 * StaticFunctionHelper.SendMsg. When the browser signals a frame load end, a TestHandle is passed
 * to RegJavascript under the name TeachTool. Its add callback sends a questionInsert JSON message
 * with code "-6" and then closes the form, and its size callback returns the slide size.
 * InsertQuestion builds the same message shape from a QuestionCollection.
 */
using CefSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using ToolBrowser.DSUserControl;
using ToolBrowser.ObteRix;
using ToolBrowser.Hander;

namespace ToolBrowser.CommanForm
{
	/// <summary>
	/// DataMember sits on the private fields, so a DataContract serializer reads and writes those
	/// fields directly; the properties are plain accessors over them, and isEdit is a public field
	/// with no property.
	/// </summary>
	[DataContract]
	public class QuestionCollection
	{
		[DataMember]
		private string success;

		[DataMember]
		private string type;

		[DataMember]
		private string editUrl;

		[DataMember]
		private string jiheID;

		[DataMember]
		private string showUrl;

		[DataMember]
		private List<Question> list;

		[DataMember]
		private string queTotalNum;

		[DataMember]
		public bool isEdit;

		public string Success
		{
			get
			{
				return success;
			}
			set
			{
				success = value;
			}
		}

		public string Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		public string EditUrl
		{
			get
			{
				return editUrl;
			}
			set
			{
				editUrl = value;
			}
		}

		public string JiheID
		{
			get
			{
				return jiheID;
			}
			set
			{
				jiheID = value;
			}
		}

		public List<Question> List
		{
			get
			{
				return list;
			}
			set
			{
				list = value;
			}
		}

		public string ShowUrl
		{
			get
			{
				return showUrl;
			}
			set
			{
				showUrl = value;
			}
		}

		public string QueTotalNum
		{
			get
			{
				return queTotalNum;
			}
			set
			{
				queTotalNum = value;
			}
		}
	}

	/// <summary>
	/// InsertQuestion reads PngData and ShowUrl from each entry; it sends StaticParam slide sizes
	/// rather than PngWidth and PngHeight.
	/// </summary>
	[DataContract]
	public class Question
	{
		[DataMember]
		private string editUrl;

		[DataMember]
		private string jiheID;

		[DataMember]
		private string pngData;

		[DataMember]
		private string pngWidth;

		[DataMember]
		private string pngHeight;

		[DataMember]
		private string showUrl;

		public string JiheID
		{
			get
			{
				return jiheID;
			}
			set
			{
				jiheID = value;
			}
		}

		public string PngData
		{
			get
			{
				return pngData;
			}
			set
			{
				pngData = value;
			}
		}

		public string PngWidth
		{
			get
			{
				return pngWidth;
			}
			set
			{
				pngWidth = value;
			}
		}

		public string PngHeight
		{
			get
			{
				return pngHeight;
			}
			set
			{
				pngHeight = value;
			}
		}

		public string ShowUrl
		{
			get
			{
				return showUrl;
			}
			set
			{
				showUrl = value;
			}
		}

		public string EditUrl
		{
			get
			{
				return editUrl;
			}
			set
			{
				editUrl = value;
			}
		}
	}

	public class TestForm : BaseForm
	{
		/// <summary>
		/// Mirrors the Win32 FLASHWINFO structure, so the fields must keep this order for
		/// marshaling.
		/// </summary>
		public struct FLASHWINFO
		{
			public uint cbSize;

			public IntPtr hwnd;

			public uint dwFlags;

			public uint uCount;

			public uint dwTimeout;
		}

		/// <summary>
		/// Values go into FLASHWINFO.dwFlags; FLASHW_ALL is CAPTION | TRAY (1 | 2).
		/// </summary>
		public enum flashType : uint
		{
			FLASHW_STOP = 0u,
			FALSHW_CAPTION = 1u,
			FLASHW_TRAY = 2u,
			FLASHW_ALL = 3u,
			FLASHW_PARAM1 = 4u,
			FLASHW_PARAM2 = 0xCu,
			FLASHW_TIMER = 6u,
			FLASHW_TIMERNOFG = 0xEu
		}

		public int s_workareaw;

		public int s_workareah;

		public int s_workareatop;

		public int s_workarealef;

		public int _width = 1200;

		public int _height = 720;

		/// <summary>
		/// Holds the restore rectangle for the normal state; Load and MaxInitial both set it.
		/// </summary>
		private Rectangle rcnormal;

		private DSCEFControl cef_browser;

		public string url = "";

		/// <summary>
		/// Copied from WindowState at the end of Load; MaxInitial acts only while it is Normal.
		/// </summary>
		public FormWindowState state;

		/// <summary>
		/// keybd_event flags: 0 sends a press, and 2 sends a key release.
		/// </summary>
		public const int KEYEVENTF_EXTENDEDKEY = 0;

		public const int KEYEVENTF_KEYUP = 2;

		private Panel panel_broswer;

		private IContainer components;

		[DllImport("user32.dll")]
		public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

		[DllImport("user32.dll")]
		public static extern bool FlashWindowEx(ref FLASHWINFO pwfi);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern void FlashWindow(IntPtr hwnd, bool bInvert);

		public TestForm()
		{
			InitializeComponent();
			this.s_workareaw = (int)(SystemInformation.WorkingArea.Width / 1.0);
			this.s_workareah = (int)(SystemInformation.WorkingArea.Height / 1.0);
			base.Location = new System.Drawing.Point(Convert.ToInt32(this.s_workareaw / 2 - this.Width / 2), Convert.ToInt32(this.s_workareah / 2 - this.Height / 2));
			base.Load += TestForm_Load;
		}

		/// <summary>
		/// Records left/top with the default size as the restore rectangle, then moves the form to
		/// s_workarealef/s_workareatop and marks the state Maximized.
		/// </summary>
		private void MaxInitial(double left, double top)
		{
			try
			{
				if (this.state == FormWindowState.Normal)
				{
					this.state = FormWindowState.Maximized;
					this.rcnormal = new Rectangle((int)left, (int)top, this._width, this._height);
					this.Left = this.s_workarealef;
					this.Top = this.s_workareatop;
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("解除锁屏异常" + ex.Message, true);
			}
		}

		private void TestForm_Load(object sender, EventArgs e)
		{
			this._width = 1200;
			this._height = 720;
			// Dividing by s_scale gives unscaled units. For example, a width of 1920 at scale 1.5
			// gives 1280, so x = (1280-1200)/2 = 40.
			this.s_workareaw = (int)(SystemInformation.WorkingArea.Width / StaticParam.s_scale);
			this.s_workareah = (int)(SystemInformation.WorkingArea.Height / StaticParam.s_scale);
			int x = (this.s_workareaw - this._width) / 2;
			int y = (this.s_workareah - this._height) / 2;
			this.rcnormal = new Rectangle(x, y, this._width, this._height);
			// Both handlers are attached before the control is added, so the frame-load callback
			// can register the script object.
			if (this.cef_browser == null)
			{
				this.cef_browser = new DSCEFControl();
				this.cef_browser.Width = base.Width;
				this.cef_browser.Height = base.Height;
				this.cef_browser.URL = this.url;
				this.cef_browser.UCFrameLoadEnd += Web_browser_UCFrameLoadEnd;
				this.cef_browser.OnLoadEnd += Cef_browser_OnLoadEnd;
				this.cef_browser.Dock = DockStyle.Fill;
				this.panel_broswer.Controls.Add(this.cef_browser);
			}
			this.state = this.WindowState;
			// These go out only after the browser exists; the second message carries this window's
			// handle as decimal text.
			StaticFunctionHelper.SendMsg("-2", "");
			StaticFunctionHelper.SendMsg("-4", base.Handle.ToString());
		}

		private void Cef_browser_OnLoadEnd(object browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
		{
		}

		/// <summary>
		/// Returns "width*height" from StaticParam; the 720*576 defaults are returned only if
		/// reading StaticParam throws.
		/// </summary>
		private string TestHandle_GetWidthAndHightHandle()
		{
			int width = 720;
			int height = 576;
			try
			{
				width = StaticParam.SlideWidth;
				height = StaticParam.SlideHeight;
				return width + "*" + height;
			}
			catch (Exception)
			{
				return width + "*" + height;
			}
		}

		/// <summary>
		/// Sends a single-item list whose showUrl is questionData and whose jiheID is the fixed
		/// text "questionID".
		/// </summary>
		private void Subjecttoolcall_addTesthandler(string questionData)
		{
			try
			{
				try
				{
					JObject message = new JObject();
					message.Add("opCode", "questionInsert");
					message.Add("type", 2);
					message.Add("editUrl", "");
					JArray questionList = new JArray();
					JObject questionItem = new JObject();
					questionItem.Add("showUrl", questionData);
					questionItem.Add("jiheID", "questionID");
					questionItem.Add("pngData", "");
					questionItem.Add("editUrl", "");
					questionList.Add(questionItem);
					message.Add("list", questionList);
					string content = message.ToString();
					StaticFunctionHelper.SendMsg("-6", content);
				}
				catch (Exception ex)
				{
					InfoLog.write("习题加载异常" + ex.Message, true);
				}
				// Invoke runs Close on the form's UI thread. The close happens even if building or
				// sending the message failed, because the inner catch only logs.
				Invoke(new Action(action));
			}
			catch (Exception ex2)
			{
				InfoLog.write("习题加载异常" + ex2.Message, true);
			}
		}

		/// <summary>
		/// obj must be a non-null QuestionCollection with a non-null List; otherwise the as-cast or
		/// the loop throws, and the catch only logs.
		/// </summary>
		public void InsertQuestion(object obj)
		{
			QuestionCollection questionCollection = obj as QuestionCollection;
			try
			{
				JObject message = new JObject();
				message.Add("opCode", "questionInsert");
				message.Add("type", questionCollection.Type);
				message.Add("editUrl", "");
				JArray questionList = new JArray();
				// One GUID per call, so every picture in the batch is written with the same
				// pngfilepath argument.
				string pngfilepath = Guid.NewGuid().ToString();
				foreach (Question item in questionCollection.List)
				{
					string pictureFile = StaticFunctionHelper.GetPictureFile(item.PngData, pngfilepath);
					string showUrl = item.ShowUrl;
					JObject questionItem = new JObject();
					questionItem.Add("showUrl", showUrl);
					// jiheID carries the path returned by GetPictureFile, not the incoming JiheID.
					questionItem.Add("jiheID", pictureFile);
					questionItem.Add("pngHeight", StaticParam.SlideHeight);
					questionItem.Add("pngWidth", StaticParam.SlideWidth);
					questionItem.Add("pngData", "");
					questionItem.Add("editUrl", "");
					questionList.Add(questionItem);
				}
				message.Add("list", questionList);
				string content = message.ToString();
				StaticFunctionHelper.SendMsg("-6", content);
			}
			catch (Exception ex)
			{
				InfoLog.write("InsertQuestion" + ex.Message + "\r\n" + ex.StackTrace, true);
			}
		}

		/// <summary>
		/// cbSize must equal the structure size for the API to accept it. A uCount of uint.MaxValue
		/// with a dwTimeout of 0 flashes the window that many times at the default cursor blink
		/// rate.
		/// </summary>
		public static bool FlashWindowEx(IntPtr hWnd, flashType type)
		{
			FLASHWINFO pwfi = default(FLASHWINFO);
			pwfi.cbSize = Convert.ToUInt32(Marshal.SizeOf((object)pwfi));
			pwfi.hwnd = hWnd;
			pwfi.dwFlags = (uint)type;
			pwfi.uCount = uint.MaxValue;
			pwfi.dwTimeout = 0u;
			return FlashWindowEx(ref pwfi);
		}

		/// <summary>
		/// Each frame-load end creates a fresh TestHandle and registers it again under TeachTool,
		/// with this form as its owner window.
		/// </summary>
		private void Web_browser_UCFrameLoadEnd()
		{
			TestHandle testHandle = new TestHandle();
			testHandle.OwnerWindow = this;
			testHandle.addTesthandler += Subjecttoolcall_addTesthandler;
			testHandle.GetWidthAndHightHandle += TestHandle_GetWidthAndHightHandle;
			this.cef_browser.RegJavascript("TeachTool", testHandle);
		}

		private void TestForm_SizeChanged(object sender, EventArgs e)
		{
		}

		private void button1_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Despite its name, this does not call the Win32 flash API. It repaints the form and
		/// refreshes the browser, so cef_browser must already exist (created on Load).
		/// </summary>
		public void FlashWindow()
		{
			Update();
			this.cef_browser.UpdataBroswer();
		}

		private void TestForm_Shown(object sender, EventArgs e)
		{
		}

		private void TestForm_FormClosing(object sender, FormClosingEventArgs e)
		{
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolBrowser.CommanForm.TestForm));
			this.panel_broswer = new System.Windows.Forms.Panel();
			base.SuspendLayout();
			this.panel_broswer.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.panel_broswer.Location = new System.Drawing.Point(0, 0);
			this.panel_broswer.Name = "panel_broswer";
			this.panel_broswer.Size = new System.Drawing.Size(1184, 681);
			this.panel_broswer.TabIndex = 0;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(1184, 681);
			base.Controls.Add(this.panel_broswer);
			this.DoubleBuffered = true;
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			base.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			base.Name = "TestForm";
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "九天授课神器";
			base.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			base.FormClosing += TestForm_FormClosing;
			base.Shown += TestForm_Shown;
			base.SizeChanged += TestForm_SizeChanged;
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Run through Invoke by Subjecttoolcall_addTesthandler to close the form once the question
		/// message has been attempted.
		/// </summary>
		private void action()
		{
			Close();
		}
	}
}
