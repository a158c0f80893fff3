namespace MiroVio.SixScreens
{
    partial class SixScreenPicBox_6
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.OSPictureBox = new System.Windows.Forms.PictureBox();
            this.m_contextmenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_turnrightbtn = new System.Windows.Forms.ToolStripMenuItem();
            this.m_turnleftbtn = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.OSPictureBox)).BeginInit();
            this.m_contextmenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // OSPictureBox
            // 
            this.OSPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.OSPictureBox.BackColor = System.Drawing.Color.Black;
            this.OSPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.OSPictureBox.ContextMenuStrip = this.m_contextmenu;
            this.OSPictureBox.Location = new System.Drawing.Point(0, 0);
            this.OSPictureBox.Name = "OSPictureBox";
            this.OSPictureBox.Size = new System.Drawing.Size(792, 466);
            this.OSPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.OSPictureBox.TabIndex = 0;
            this.OSPictureBox.TabStop = false;
            // 
            // m_contextmenu
            // 
            this.m_contextmenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_turnrightbtn,
            this.m_turnleftbtn});
            this.m_contextmenu.Name = "m_contextmenu";
            this.m_contextmenu.Size = new System.Drawing.Size(153, 70);
            // 
            // m_turnrightbtn
            // 
            this.m_turnrightbtn.Name = "m_turnrightbtn";
            this.m_turnrightbtn.Size = new System.Drawing.Size(152, 22);
            this.m_turnrightbtn.Text = "右旋转";
            this.m_turnrightbtn.Click += new System.EventHandler(this.OnMouseClick_Rightbtn);
            // 
            // m_turnleftbtn
            // 
            this.m_turnleftbtn.Name = "m_turnleftbtn";
            this.m_turnleftbtn.Size = new System.Drawing.Size(152, 22);
            this.m_turnleftbtn.Text = "左旋转";
            this.m_turnleftbtn.Click += new System.EventHandler(this.OnMouseClick_Leftbtn);
            // 
            // SixScreenPicBox_6
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.OSPictureBox);
            this.Name = "OneScreenPicBox";
            this.Size = new System.Drawing.Size(792, 466);
            this.Resize += new System.EventHandler(this.ResizeSelf);
            ((System.ComponentModel.ISupportInitialize)(this.OSPictureBox)).EndInit();
            this.m_contextmenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        public System.Windows.Forms.PictureBox OSPictureBox;
        private System.Windows.Forms.ContextMenuStrip m_contextmenu;
        private System.Windows.Forms.ToolStripMenuItem m_turnrightbtn;
        private System.Windows.Forms.ToolStripMenuItem m_turnleftbtn;
    }
}
