namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    partial class ClassTestMainForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClassTestMainForm));
            this.panel_broswer = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_listbox = new System.Windows.Forms.Panel();
            this.m_randans = new System.Windows.Forms.Button();
            this.m_robans = new System.Windows.Forms.Button();
            this.m_comans = new System.Windows.Forms.Button();
            this.m_closeansbtn = new System.Windows.Forms.Button();
            this.m_resetbtn = new System.Windows.Forms.Button();
            this.m_staticbtn = new System.Windows.Forms.Button();
            this.m_endbtn1 = new System.Windows.Forms.Button();
            this.m_startbtn = new System.Windows.Forms.Button();
            this.m_groupsendbtn = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.m_listbox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_titleblock
            // 
            this.m_titleblock.Location = new System.Drawing.Point(7, 6);
            this.m_titleblock.Text = "课堂检测";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(772, 3);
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
            this.panel_broswer.Size = new System.Drawing.Size(798, 522);
            this.panel_broswer.TabIndex = 4;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.m_listbox);
            this.panel1.Controls.Add(this.m_closeansbtn);
            this.panel1.Controls.Add(this.m_resetbtn);
            this.panel1.Controls.Add(this.m_staticbtn);
            this.panel1.Controls.Add(this.m_endbtn1);
            this.panel1.Controls.Add(this.m_startbtn);
            this.panel1.Controls.Add(this.m_groupsendbtn);
            this.panel1.Location = new System.Drawing.Point(1, 555);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(798, 44);
            this.panel1.TabIndex = 5;
            // 
            // m_listbox
            // 
            this.m_listbox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_listbox.Controls.Add(this.m_randans);
            this.m_listbox.Controls.Add(this.m_robans);
            this.m_listbox.Controls.Add(this.m_comans);
            this.m_listbox.Location = new System.Drawing.Point(10, 3);
            this.m_listbox.Name = "m_listbox";
            this.m_listbox.Size = new System.Drawing.Size(382, 38);
            this.m_listbox.TabIndex = 4;
            this.m_listbox.Visible = false;
            // 
            // m_randans
            // 
            this.m_randans.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_randans.BackColor = System.Drawing.SystemColors.Control;
            this.m_randans.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_randans.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_randans.Location = new System.Drawing.Point(170, 5);
            this.m_randans.Margin = new System.Windows.Forms.Padding(0);
            this.m_randans.Name = "m_randans";
            this.m_randans.Size = new System.Drawing.Size(75, 30);
            this.m_randans.TabIndex = 4;
            this.m_randans.Tag = "2";
            this.m_randans.Text = "随机";
            this.m_randans.UseVisualStyleBackColor = false;
            this.m_randans.Visible = false;
            // 
            // m_robans
            // 
            this.m_robans.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_robans.BackColor = System.Drawing.SystemColors.Control;
            this.m_robans.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_robans.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_robans.Location = new System.Drawing.Point(93, 5);
            this.m_robans.Margin = new System.Windows.Forms.Padding(0);
            this.m_robans.Name = "m_robans";
            this.m_robans.Size = new System.Drawing.Size(75, 30);
            this.m_robans.TabIndex = 5;
            this.m_robans.Tag = "1";
            this.m_robans.Text = "抢答";
            this.m_robans.UseVisualStyleBackColor = false;
            this.m_robans.Visible = false;
            // 
            // m_comans
            // 
            this.m_comans.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_comans.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(168)))), ((int)(((byte)(250)))));
            this.m_comans.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_comans.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_comans.Location = new System.Drawing.Point(16, 5);
            this.m_comans.Margin = new System.Windows.Forms.Padding(0);
            this.m_comans.Name = "m_comans";
            this.m_comans.Size = new System.Drawing.Size(75, 30);
            this.m_comans.TabIndex = 6;
            this.m_comans.Tag = "0";
            this.m_comans.Text = "普通";
            this.m_comans.UseVisualStyleBackColor = false;
            this.m_comans.Visible = false;
            // 
            // m_closeansbtn
            // 
            this.m_closeansbtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_closeansbtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(168)))), ((int)(((byte)(250)))));
            this.m_closeansbtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_closeansbtn.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_closeansbtn.Location = new System.Drawing.Point(425, 8);
            this.m_closeansbtn.Margin = new System.Windows.Forms.Padding(0);
            this.m_closeansbtn.Name = "m_closeansbtn";
            this.m_closeansbtn.Size = new System.Drawing.Size(75, 30);
            this.m_closeansbtn.TabIndex = 1;
            this.m_closeansbtn.Text = "收卷";
            this.m_closeansbtn.UseVisualStyleBackColor = false;
            this.m_closeansbtn.Visible = false;
            this.m_closeansbtn.Click += new System.EventHandler(this.OnClick_Closeansbtn);
            // 
            // m_resetbtn
            // 
            this.m_resetbtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_resetbtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(168)))), ((int)(((byte)(250)))));
            this.m_resetbtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_resetbtn.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_resetbtn.Location = new System.Drawing.Point(348, 8);
            this.m_resetbtn.Margin = new System.Windows.Forms.Padding(0);
            this.m_resetbtn.Name = "m_resetbtn";
            this.m_resetbtn.Size = new System.Drawing.Size(75, 30);
            this.m_resetbtn.TabIndex = 2;
            this.m_resetbtn.Text = "一键重做";
            this.m_resetbtn.UseVisualStyleBackColor = false;
            this.m_resetbtn.Visible = false;
            this.m_resetbtn.Click += new System.EventHandler(this.OnClick_Resetbtn);
            // 
            // m_staticbtn
            // 
            this.m_staticbtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_staticbtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(168)))), ((int)(((byte)(250)))));
            this.m_staticbtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_staticbtn.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_staticbtn.Location = new System.Drawing.Point(271, 8);
            this.m_staticbtn.Margin = new System.Windows.Forms.Padding(0);
            this.m_staticbtn.Name = "m_staticbtn";
            this.m_staticbtn.Size = new System.Drawing.Size(75, 30);
            this.m_staticbtn.TabIndex = 3;
            this.m_staticbtn.Text = "查看统计";
            this.m_staticbtn.UseVisualStyleBackColor = false;
            this.m_staticbtn.Visible = false;
            // 
            // m_endbtn1
            // 
            this.m_endbtn1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_endbtn1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(168)))), ((int)(((byte)(250)))));
            this.m_endbtn1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_endbtn1.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_endbtn1.Location = new System.Drawing.Point(657, 8);
            this.m_endbtn1.Margin = new System.Windows.Forms.Padding(0);
            this.m_endbtn1.Name = "m_endbtn1";
            this.m_endbtn1.Size = new System.Drawing.Size(75, 30);
            this.m_endbtn1.TabIndex = 0;
            this.m_endbtn1.Text = "结束";
            this.m_endbtn1.UseVisualStyleBackColor = false;
            this.m_endbtn1.Click += new System.EventHandler(this.button1_Click);
            // 
            // m_startbtn
            // 
            this.m_startbtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_startbtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(168)))), ((int)(((byte)(250)))));
            this.m_startbtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_startbtn.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_startbtn.Location = new System.Drawing.Point(579, 8);
            this.m_startbtn.Margin = new System.Windows.Forms.Padding(0);
            this.m_startbtn.Name = "m_startbtn";
            this.m_startbtn.Size = new System.Drawing.Size(75, 30);
            this.m_startbtn.TabIndex = 0;
            this.m_startbtn.Text = "发布测验";
            this.m_startbtn.UseVisualStyleBackColor = false;
            this.m_startbtn.Visible = false;
            this.m_startbtn.Click += new System.EventHandler(this.OnClick_Determinebtn);
            // 
            // m_groupsendbtn
            // 
            this.m_groupsendbtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_groupsendbtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(168)))), ((int)(((byte)(250)))));
            this.m_groupsendbtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_groupsendbtn.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_groupsendbtn.Location = new System.Drawing.Point(502, 8);
            this.m_groupsendbtn.Margin = new System.Windows.Forms.Padding(0);
            this.m_groupsendbtn.Name = "m_groupsendbtn";
            this.m_groupsendbtn.Size = new System.Drawing.Size(75, 30);
            this.m_groupsendbtn.TabIndex = 0;
            this.m_groupsendbtn.Text = "分组发送";
            this.m_groupsendbtn.UseVisualStyleBackColor = false;
            this.m_groupsendbtn.Visible = false;
            this.m_groupsendbtn.Click += new System.EventHandler(this.OnClick_GroupSendBtn);
            // 
            // ClassTestMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel_broswer);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ClassTestMainForm";
            this.Text = "";
            this.Controls.SetChildIndex(this.m_titleblock, 0);
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            this.Controls.SetChildIndex(this.panel_broswer, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.m_listbox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Panel panel_broswer;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button m_endbtn1;
        private System.Windows.Forms.Button m_staticbtn;
        private System.Windows.Forms.Panel m_listbox;
        private System.Windows.Forms.Button m_randans;
        private System.Windows.Forms.Button m_robans;
        private System.Windows.Forms.Button m_comans;
        public System.Windows.Forms.Button m_groupsendbtn;
        public System.Windows.Forms.Button m_startbtn;
        public System.Windows.Forms.Button m_closeansbtn;
        public System.Windows.Forms.Button m_resetbtn;
    }
}
