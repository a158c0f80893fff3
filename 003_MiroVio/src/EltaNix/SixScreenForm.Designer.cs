using MiroVio.SixScreens;

namespace MiroVio.EltaNix {
    partial class SixScreenForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label RemoteLabel_1;
        private System.Windows.Forms.Label RemoteLabel_2;
        private System.Windows.Forms.Label RemoteLabel_3;
        private System.Windows.Forms.Label RemoteLabel_4;
        private System.Windows.Forms.PictureBox BackImageBox;
        public SixScreenPicBox_1 RemoteScreen_1;
        public SixScreenPicBox_2 RemoteScreen_2;
        public SixScreenPicBox_3 RemoteScreen_3;
        public SixScreenPicBox_4 RemoteScreen_4;
        public SixScreenPicBox_5 RemoteScreen_5;
        public SixScreenPicBox_6 RemoteScreen_6;
        private System.Windows.Forms.Label RemoteLabel_5;
        private System.Windows.Forms.Label RemoteLabel_6;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.RemoteLabel_1 = new System.Windows.Forms.Label();
            this.RemoteLabel_2 = new System.Windows.Forms.Label();
            this.RemoteLabel_3 = new System.Windows.Forms.Label();
            this.RemoteLabel_4 = new System.Windows.Forms.Label();
            this.BackImageBox = new System.Windows.Forms.PictureBox();
            this.RemoteScreen_1 = new MiroVio.SixScreens.SixScreenPicBox_1();
            this.RemoteScreen_2 = new MiroVio.SixScreens.SixScreenPicBox_2();
            this.RemoteScreen_3 = new MiroVio.SixScreens.SixScreenPicBox_3();
            this.RemoteScreen_4 = new MiroVio.SixScreens.SixScreenPicBox_4();
            this.RemoteScreen_5 = new MiroVio.SixScreens.SixScreenPicBox_5();
            this.RemoteScreen_6 = new MiroVio.SixScreens.SixScreenPicBox_6();
            this.RemoteLabel_5 = new System.Windows.Forms.Label();
            this.RemoteLabel_6 = new System.Windows.Forms.Label();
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
            this.RemoteLabel_1.Text = "\u007f等待推屏……";
            this.RemoteLabel_1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // RemoteLabel_2
            // 
            this.RemoteLabel_2.BackColor = System.Drawing.Color.Transparent;
            this.RemoteLabel_2.Font = new System.Drawing.Font("微软雅黑", 11F, System.Drawing.FontStyle.Bold);
            this.RemoteLabel_2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(1)))), ((int)(((byte)(1)))), ((int)(((byte)(52)))));
            this.RemoteLabel_2.Location = new System.Drawing.Point(384, 200);
            this.RemoteLabel_2.Name = "RemoteLabel_2";
            this.RemoteLabel_2.Size = new System.Drawing.Size(100, 18);
            this.RemoteLabel_2.TabIndex = 13;
            this.RemoteLabel_2.Text = "\u007f等待推屏……";
            this.RemoteLabel_2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // RemoteLabel_3
            // 
            this.RemoteLabel_3.BackColor = System.Drawing.Color.Transparent;
            this.RemoteLabel_3.Font = new System.Drawing.Font("微软雅黑", 11F, System.Drawing.FontStyle.Bold);
            this.RemoteLabel_3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(1)))), ((int)(((byte)(1)))), ((int)(((byte)(52)))));
            this.RemoteLabel_3.Location = new System.Drawing.Point(672, 210);
            this.RemoteLabel_3.Name = "RemoteLabel_3";
            this.RemoteLabel_3.Size = new System.Drawing.Size(100, 18);
            this.RemoteLabel_3.TabIndex = 15;
            this.RemoteLabel_3.Text = "\u007f等待推屏……";
            this.RemoteLabel_3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // RemoteLabel_4
            // 
            this.RemoteLabel_4.BackColor = System.Drawing.Color.Transparent;
            this.RemoteLabel_4.Font = new System.Drawing.Font("微软雅黑", 11F, System.Drawing.FontStyle.Bold);
            this.RemoteLabel_4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(1)))), ((int)(((byte)(1)))), ((int)(((byte)(52)))));
            this.RemoteLabel_4.Location = new System.Drawing.Point(88, 462);
            this.RemoteLabel_4.Name = "RemoteLabel_4";
            this.RemoteLabel_4.Size = new System.Drawing.Size(100, 18);
            this.RemoteLabel_4.TabIndex = 16;
            this.RemoteLabel_4.Text = "\u007f等待推屏……";
            this.RemoteLabel_4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // BackImageBox
            // 
            this.BackImageBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.BackImageBox.Image = global::MiroVio.Properties.Resources.SixScreenBack;
            this.BackImageBox.Location = new System.Drawing.Point(0, 0);
            this.BackImageBox.Name = "BackImageBox";
            this.BackImageBox.Size = new System.Drawing.Size(875, 535);
            this.BackImageBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.BackImageBox.TabIndex = 18;
            this.BackImageBox.TabStop = false;
            // 
            // RemoteScreen_1
            // 
            this.RemoteScreen_1.Location = new System.Drawing.Point(53, 42);
            this.RemoteScreen_1.Name = "RemoteScreen_1";
            this.RemoteScreen_1.Size = new System.Drawing.Size(183, 126);
            this.RemoteScreen_1.TabIndex = 19;
            // 
            // RemoteScreen_2
            // 
            this.RemoteScreen_2.Location = new System.Drawing.Point(361, 42);
            this.RemoteScreen_2.Name = "RemoteScreen_2";
            this.RemoteScreen_2.Size = new System.Drawing.Size(165, 135);
            this.RemoteScreen_2.TabIndex = 20;
            // 
            // RemoteScreen_3
            // 
            this.RemoteScreen_3.Location = new System.Drawing.Point(664, 45);
            this.RemoteScreen_3.Name = "RemoteScreen_3";
            this.RemoteScreen_3.Size = new System.Drawing.Size(146, 132);
            this.RemoteScreen_3.TabIndex = 21;
            // 
            // RemoteScreen_4
            // 
            this.RemoteScreen_4.Location = new System.Drawing.Point(69, 305);
            this.RemoteScreen_4.Name = "RemoteScreen_4";
            this.RemoteScreen_4.Size = new System.Drawing.Size(167, 133);
            this.RemoteScreen_4.TabIndex = 22;
            // 
            // RemoteScreen_5
            // 
            this.RemoteScreen_5.Location = new System.Drawing.Point(354, 305);
            this.RemoteScreen_5.Name = "RemoteScreen_5";
            this.RemoteScreen_5.Size = new System.Drawing.Size(172, 128);
            this.RemoteScreen_5.TabIndex = 23;
            // 
            // RemoteScreen_6
            // 
            this.RemoteScreen_6.Location = new System.Drawing.Point(664, 305);
            this.RemoteScreen_6.Name = "RemoteScreen_6";
            this.RemoteScreen_6.Size = new System.Drawing.Size(165, 139);
            this.RemoteScreen_6.TabIndex = 24;
            // 
            // RemoteLabel_5
            // 
            this.RemoteLabel_5.BackColor = System.Drawing.Color.Transparent;
            this.RemoteLabel_5.Font = new System.Drawing.Font("微软雅黑", 11F, System.Drawing.FontStyle.Bold);
            this.RemoteLabel_5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(1)))), ((int)(((byte)(1)))), ((int)(((byte)(52)))));
            this.RemoteLabel_5.Location = new System.Drawing.Point(394, 447);
            this.RemoteLabel_5.Name = "RemoteLabel_5";
            this.RemoteLabel_5.Size = new System.Drawing.Size(100, 18);
            this.RemoteLabel_5.TabIndex = 25;
            this.RemoteLabel_5.Text = "\u007f等待推屏……";
            this.RemoteLabel_5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // RemoteLabel_6
            // 
            this.RemoteLabel_6.BackColor = System.Drawing.Color.Transparent;
            this.RemoteLabel_6.Font = new System.Drawing.Font("微软雅黑", 11F, System.Drawing.FontStyle.Bold);
            this.RemoteLabel_6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(1)))), ((int)(((byte)(1)))), ((int)(((byte)(52)))));
            this.RemoteLabel_6.Location = new System.Drawing.Point(672, 447);
            this.RemoteLabel_6.Name = "RemoteLabel_6";
            this.RemoteLabel_6.Size = new System.Drawing.Size(100, 18);
            this.RemoteLabel_6.TabIndex = 26;
            this.RemoteLabel_6.Text = "\u007f等待推屏……";
            this.RemoteLabel_6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SixScreenForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::MiroVio.Properties.Resources.SixScreenWait;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(874, 533);
            this.Controls.Add(this.RemoteLabel_3);
            this.Controls.Add(this.RemoteLabel_2);
            this.Controls.Add(this.RemoteLabel_5);
            this.Controls.Add(this.RemoteLabel_6);
            this.Controls.Add(this.RemoteLabel_4);
            this.Controls.Add(this.RemoteLabel_1);
            this.Controls.Add(this.BackImageBox);
            this.Controls.Add(this.RemoteScreen_6);
            this.Controls.Add(this.RemoteScreen_5);
            this.Controls.Add(this.RemoteScreen_4);
            this.Controls.Add(this.RemoteScreen_3);
            this.Controls.Add(this.RemoteScreen_2);
            this.Controls.Add(this.RemoteScreen_1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SixScreenForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "理想推屏";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ClosingSelf);
            ((System.ComponentModel.ISupportInitialize)(this.BackImageBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
