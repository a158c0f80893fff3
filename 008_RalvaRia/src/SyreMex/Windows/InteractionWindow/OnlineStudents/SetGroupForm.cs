/*
 * Hosts a browser control, in a draggable form, that shows the group-member page for the current
 * class. The page URL is built from a static base address plus the current class ID when the form
 * loads. When first shown, the form is centred in the working area scaled by a global factor. Both
 * the close picture and the confirm button dispose and close the form.
 */
using RalvaRia.CalteLor;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.OnlineStudents
{
  public partial class SetGroupForm : BaseForm {
    private UCCEFControl m_coursecefcontrol;
    public SetGroupForm() {
      InitializeComponent();
      this.Load += new EventHandler(SetGroupForm_Load);
      this.Shown += new EventHandler(SetGroupForm_Shown);
    }

    /// <summary>
    /// 窗体加载后事件
    /// （加载后显示到主窗体中间）
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void SetGroupForm_Shown(object sender, EventArgs e) {
      try {
        // Working-area pixels are divided by the scale before centring; for example, a 1920-wide
        // area at scale 1.25 gives 1536, so a 960-wide form gets x = 288. Nothing clamps the
        // result, so a form larger than the scaled area gets a negative coordinate.
        double ResultWidth = SystemInformation.WorkingArea.Width / StaticVariableEnum.s_scale;
        double ResultHeight = SystemInformation.WorkingArea.Height / StaticVariableEnum.s_scale;
        int x = (int)((ResultWidth - this.Width) / 2);
        int y = (int)((ResultHeight - this.Height) / 2);
        this.Location = new Point(x, y);
      }
      catch (Exception ex) {
        InfoLog.write("SetGroupForm_Load:" + ex.Message + "\r\n" + ex.StackTrace, true);
      }
    }

    /// <summary>
    /// 窗体加载事件
    /// 加载组员页面
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void SetGroupForm_Load(object sender, EventArgs e) {
      try {
        // The panel is emptied first so it holds only this browser. strUrl is set before the
        // control joins the panel.
        panel_broswer.Controls.Clear();
        m_coursecefcontrol = new UCCEFControl();
        m_coursecefcontrol.strUrl = StaticURL.strGroupStudent + "?classID=" + SysInfoData.m_staticsysinfodata.m_currentclassid;
        m_coursecefcontrol.Dock = DockStyle.Fill;
        panel_broswer.Controls.Add(m_coursecefcontrol);
      }
      catch (Exception ex) {
        InfoLog.write("SetGroupForm_Load:" + ex.Message + "\r\n" + ex.StackTrace, true);
      }
    }

    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void pictureBox1_Click(object sender, EventArgs e) {
      // Close and confirm act the same: neither passes a result back, and both dispose before
      // closing.
      this.Dispose(true);
      this.Close();
    }
    /// <summary>
    /// 点击确定按钮
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void button1_Click(object sender, EventArgs e) {
      this.Dispose(true);
      this.Close();
    }


    #region 设置窗体能拖动
    /// <summary>    
    /// 窗体鼠标按下事件(窗体能拖动)     
    /// </summary>   
    private Point DragStart = Point.Empty;
    public bool Dragging = false;

    private void MainForm_MouseDown(object sender, MouseEventArgs e) {
      Control c = sender as System.Windows.Forms.Control;
      this.Dragging = true;
      // DragStart holds the cursor's offset inside the form, and capture keeps mouse moves coming
      // to the sender even if the cursor leaves it.
      this.DragStart = new Point(e.X, e.Y);
      c.Capture = true;
    }

    private void MainForm_MouseMove(object sender, MouseEventArgs e) {
      if (this.Dragging) {
        // The new corner is the cursor position minus the saved offset, clamped at 0. For example,
        // with offset (10,5), form at (100,100) and the mouse at X=30, Left becomes 30+100-10 =
        // 120.
        this.Location = new Point(Math.Max(0, e.X + this.Left - this.DragStart.X), Math.Max(0, e.Y + this.Top - this.DragStart.Y));
      }
    }

    private void MainForm_MouseUp(object sender, MouseEventArgs e) {
      Control ct = sender as System.Windows.Forms.Control;
      this.Dragging = false;
      // Releasing capture ends the drag that MainForm_MouseDown started.
      ct.Capture = false;
    }

    #endregion

    #region 窗体关闭优化
    /// <summary>
    /// 释放窗体所有控件
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing) {
      // The container is disposed only when disposing and when it exists; the base form then
      // releases its own controls.
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private IContainer components = null;


    /// <summary>
    /// 初始化窗体
    /// </summary>
    private void InitializeComponent() {
      this.panel_broswer = new System.Windows.Forms.Panel();
      this.panel1 = new System.Windows.Forms.Panel();
      this.button1 = new System.Windows.Forms.Button();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_titleblock
      // 
      this.m_titleblock.Location = new System.Drawing.Point(7, 6);
      this.m_titleblock.Text = "组员设置";
      // 
      // pictureBox1
      // 
      this.pictureBox1.Location = new System.Drawing.Point(932, 3);
      this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
      // 
      // panel_broswer
      // 
      this.panel_broswer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.panel_broswer.BackColor = System.Drawing.SystemColors.Control;
      this.panel_broswer.Location = new System.Drawing.Point(1, 32);
      this.panel_broswer.Name = "panel_broswer";
      this.panel_broswer.Size = new System.Drawing.Size(958, 708);
      this.panel_broswer.TabIndex = 4;
      // 
      // panel1
      // 
      this.panel1.BackColor = System.Drawing.SystemColors.Control;
      this.panel1.Controls.Add(this.button1);
      this.panel1.Location = new System.Drawing.Point(1, 735);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(958, 44);
      this.panel1.TabIndex = 5;
      // 
      // button1
      // 
      this.button1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(168)))), ((int)(((byte)(250)))));
      this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.button1.ForeColor = System.Drawing.SystemColors.ControlLightLight;
      this.button1.Location = new System.Drawing.Point(870, 7);
      this.button1.Margin = new System.Windows.Forms.Padding(0);
      this.button1.Name = "button1";
      this.button1.Size = new System.Drawing.Size(75, 30);
      this.button1.TabIndex = 0;
      this.button1.Text = "确定";
      this.button1.UseVisualStyleBackColor = false;
      this.button1.Click += new System.EventHandler(this.button1_Click);
      // 
      // SetGroupForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(960, 780);
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.panel_broswer);
      this.Name = "SetGroupForm";
      this.Text = "组员设置";
      this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseDown);
      this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseMove);
      this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseUp);
      this.Controls.SetChildIndex(this.m_titleblock, 0);
      this.Controls.SetChildIndex(this.pictureBox1, 0);
      this.Controls.SetChildIndex(this.panel_broswer, 0);
      this.Controls.SetChildIndex(this.panel1, 0);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    private Panel panel_broswer;
    private Panel panel1;
    private Button button1;
    #endregion
  }
}
