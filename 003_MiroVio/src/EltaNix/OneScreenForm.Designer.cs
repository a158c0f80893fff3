using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MiroVio.OneScreen;

namespace MiroVio.EltaNix
{
    public partial class OneScreenForm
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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.RemoteScreen = new MiroVio.OneScreen.OneScreenPicBox();
            this.SuspendLayout();
            // 
            // RemoteScreen
            // 
            this.RemoteScreen.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.RemoteScreen.Location = new System.Drawing.Point(0, 0);
            this.RemoteScreen.Name = "RemoteScreen";
            this.RemoteScreen.Size = new System.Drawing.Size(620, 323);
            this.RemoteScreen.TabIndex = 0;
            // 
            // OneScreenForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(620, 323);
            this.ControlBox = false;
            this.Controls.Add(this.RemoteScreen);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "OneScreenForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "理想推屏";
            this.TopMost = true;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ClosingSelf);
            this.ResumeLayout(false);

        }

        #endregion

        public OneScreenPicBox RemoteScreen;
    }
}
