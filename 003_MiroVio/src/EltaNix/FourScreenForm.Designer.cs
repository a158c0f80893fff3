namespace MiroVio.EltaNix
{
    partial class FourScreenForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.RemoteLabel_1 = new System.Windows.Forms.Label();
            this.RemoteLabel_2 = new System.Windows.Forms.Label();
            this.RemoteLabel_3 = new System.Windows.Forms.Label();
            this.RemoteLabel_4 = new System.Windows.Forms.Label();
            this.BackImageBox = new System.Windows.Forms.PictureBox();
            this.RemoteScreen_1 = new MiroVio.FourScreens.FourScreenPicBox_1();
            this.RemoteScreen_2 = new MiroVio.FourScreens.FourScreenPicBox_2();
            this.RemoteScreen_3 = new MiroVio.FourScreens.FourScreenPicBox_3();
            this.RemoteScreen_4 = new MiroVio.FourScreens.FourScreenPicBox_4();
            ((System.ComponentModel.ISupportInitialize)(this.BackImageBox)).BeginInit();
            this.SuspendLayout();
            // 
            // RemoteLabel_1
            // 
            this.RemoteLabel_1.BackColor = System.Drawing.Color.Transparent;
            this.RemoteLabel_1.Font = new System.Drawing.Font("微软雅黑", 11F, System.Drawing.FontStyle.Bold);
            this.RemoteLabel_1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(1)))), ((int)(((byte)(1)))), ((int)(((byte)(52)))));
            this.RemoteLabel_1.Location = new System.Drawing.Point(100, 200);
            this.RemoteLabel_1.Name = "RemoteLabel_1";
            this.RemoteLabel_1.Size = new System.Drawing.Size(100, 18);
            this.RemoteLabel_1.TabIndex = 10;
            this.RemoteLabel_1.Text = "\u007F等待推屏……";
            this.RemoteLabel_1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // RemoteLabel_2
            // 
            this.RemoteLabel_2.BackColor = System.Drawing.Color.Transparent;
            this.RemoteLabel_2.Font = new System.Drawing.Font("微软雅黑", 11F, System.Drawing.FontStyle.Bold);
            this.RemoteLabel_2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(1)))), ((int)(((byte)(1)))), ((int)(((byte)(52)))));
            this.RemoteLabel_2.Location = new System.Drawing.Point(603, 200);
            this.RemoteLabel_2.Name = "RemoteLabel_2";
            this.RemoteLabel_2.Size = new System.Drawing.Size(100, 18);
            this.RemoteLabel_2.TabIndex = 13;
            this.RemoteLabel_2.Text = "\u007F等待推屏……";
            this.RemoteLabel_2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // RemoteLabel_3
            // 
            this.RemoteLabel_3.BackColor = System.Drawing.Color.Transparent;
            this.RemoteLabel_3.Font = new System.Drawing.Font("微软雅黑", 11F, System.Drawing.FontStyle.Bold);
            this.RemoteLabel_3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(1)))), ((int)(((byte)(1)))), ((int)(((byte)(52)))));
            this.RemoteLabel_3.Location = new System.Drawing.Point(100, 440);
            this.RemoteLabel_3.Name = "RemoteLabel_3";
            this.RemoteLabel_3.Size = new System.Drawing.Size(100, 18);
            this.RemoteLabel_3.TabIndex = 15;
            this.RemoteLabel_3.Text = "\u007F等待推屏……";
            this.RemoteLabel_3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // RemoteLabel_4
            // 
            this.RemoteLabel_4.BackColor = System.Drawing.Color.Transparent;
            this.RemoteLabel_4.Font = new System.Drawing.Font("微软雅黑", 11F, System.Drawing.FontStyle.Bold);
            this.RemoteLabel_4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(1)))), ((int)(((byte)(1)))), ((int)(((byte)(52)))));
            this.RemoteLabel_4.Location = new System.Drawing.Point(603, 440);
            this.RemoteLabel_4.Name = "RemoteLabel_4";
            this.RemoteLabel_4.Size = new System.Drawing.Size(100, 18);
            this.RemoteLabel_4.TabIndex = 16;
            this.RemoteLabel_4.Text = "\u007F等待推屏……";
            this.RemoteLabel_4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // BackImageBox
            // 
            this.BackImageBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BackImageBox.Image = global::MiroVio.Properties.Resources.FourScreenBack;
            this.BackImageBox.Location = new System.Drawing.Point(-1, -1);
            this.BackImageBox.Name = "BackImageBox";
            this.BackImageBox.Size = new System.Drawing.Size(875, 535);
            this.BackImageBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.BackImageBox.TabIndex = 18;
            this.BackImageBox.TabStop = false;
            // 
            // RemoteScreen_1
            // 
            this.RemoteScreen_1.BackColor = System.Drawing.Color.Black;
            this.RemoteScreen_1.Location = new System.Drawing.Point(43, 27);
            this.RemoteScreen_1.Name = "RemoteScreen_1";
            this.RemoteScreen_1.Size = new System.Drawing.Size(207, 151);
            this.RemoteScreen_1.TabIndex = 11;
            // 
            // RemoteScreen_2
            // 
            this.RemoteScreen_2.BackColor = System.Drawing.Color.Black;
            this.RemoteScreen_2.Location = new System.Drawing.Point(540, 31);
            this.RemoteScreen_2.Name = "RemoteScreen_2";
            this.RemoteScreen_2.Size = new System.Drawing.Size(210, 147);
            this.RemoteScreen_2.TabIndex = 12;
            // 
            // RemoteScreen_3
            // 
            this.RemoteScreen_3.BackColor = System.Drawing.Color.Black;
            this.RemoteScreen_3.Location = new System.Drawing.Point(43, 270);
            this.RemoteScreen_3.Name = "RemoteScreen_3";
            this.RemoteScreen_3.Size = new System.Drawing.Size(207, 153);
            this.RemoteScreen_3.TabIndex = 14;
            // 
            // RemoteScreen_4
            // 
            this.RemoteScreen_4.BackColor = System.Drawing.Color.Black;
            this.RemoteScreen_4.Location = new System.Drawing.Point(540, 278);
            this.RemoteScreen_4.Name = "RemoteScreen_4";
            this.RemoteScreen_4.Size = new System.Drawing.Size(223, 145);
            this.RemoteScreen_4.TabIndex = 17;
            // 
            // FourScreenForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::MiroVio.Properties.Resources.FourScreenWait;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(874, 533);
            this.Controls.Add(this.RemoteLabel_4);
            this.Controls.Add(this.RemoteLabel_3);
            this.Controls.Add(this.RemoteLabel_2);
            this.Controls.Add(this.RemoteLabel_1);
            this.Controls.Add(this.BackImageBox);
            this.Controls.Add(this.RemoteScreen_1);
            this.Controls.Add(this.RemoteScreen_2);
            this.Controls.Add(this.RemoteScreen_3);
            this.Controls.Add(this.RemoteScreen_4);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FourScreenForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "理想推屏";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ClosingSelf);
            ((System.ComponentModel.ISupportInitialize)(this.BackImageBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label RemoteLabel_1;
        public FourScreens.FourScreenPicBox_1 RemoteScreen_1;
        public FourScreens.FourScreenPicBox_2 RemoteScreen_2;
        private System.Windows.Forms.Label RemoteLabel_2;
        public FourScreens.FourScreenPicBox_3 RemoteScreen_3;
        private System.Windows.Forms.Label RemoteLabel_3;
        private System.Windows.Forms.Label RemoteLabel_4;
        public FourScreens.FourScreenPicBox_4 RemoteScreen_4;
        private System.Windows.Forms.PictureBox BackImageBox;
    }
}
