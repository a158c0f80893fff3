/*
 * Hosts the WPF LoginUserControl inside this borderless WinForms form. The constructor builds the
 * designer layout, creates the control, gives it a back-reference to this form and places it in
 * the ElementHost.
 */
using System;
using System.Windows.Forms;

namespace LessonPreparationToolAddIn.View.Login
{
    /// <summary>
    /// 登录窗体
    /// </summary>
    public partial class LoginWin : Form
    {
        /// <summary>
        /// 用户控件
        /// </summary>
        public LoginUserControl LoginUserControl;

        /// <summary>
        /// 构造函数
        /// </summary>
        public LoginWin()
        {
            InitializeComponent();
            this.LoginUserControl = new LoginUserControl();
            this.LoginUserControl.ParentForm = this;
            this.elementHost1.Child = this.LoginUserControl;
        }

        private void LoginWin_Load(object sender, EventArgs e)
        {
        }
    }
}
