namespace RalvaRia.CalteLor
{
    partial class BaseForm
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
            this.m_titleblock = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_titleblock
            // 
            this.m_titleblock.AutoSize = true;
            this.m_titleblock.Font = new System.Drawing.Font("", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.m_titleblock.ForeColor = System.Drawing.SystemColors.Control;
            this.m_titleblock.Location = new System.Drawing.Point(7, 3);
            this.m_titleblock.Margin = new System.Windows.Forms.Padding(0);
            this.m_titleblock.Name = "m_titleblock";
            this.m_titleblock.Size = new System.Drawing.Size(74, 21);
            this.m_titleblock.TabIndex = 2;
            this.m_titleblock.Text = "";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = global::RalvaRia.Properties.Resources.dspl_close_normal1;
            this.pictureBox1.Location = new System.Drawing.Point(615, 1);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(25, 25);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox2_MouseDown);
            this.pictureBox1.MouseEnter += new System.EventHandler(this.pictureBox2_MouseEnter);
            this.pictureBox1.MouseLeave += new System.EventHandler(this.pictureBox2_MouseLeave);
            // 
            // BaseForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(49, 168, 250);
            this.ClientSize = new System.Drawing.Size(640, 280);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.m_titleblock);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "BaseForm";
            this.ShowInTaskbar = false;
            this.Text = "BaseForm";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public System.Windows.Forms.Label m_titleblock;
        public System.Windows.Forms.PictureBox pictureBox1;
    }
}
