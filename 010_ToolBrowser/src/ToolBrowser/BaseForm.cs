/*
 * Base window that keeps a shared registry of open forms in StaticParam.baseForms. When a form
 * loads, AddForm closes every form already registered and posts message 0x0010 to the main windows
 * of processes named "DSPPT", then registers the new form. FormClosing removes the form again.
 * Subclasses can also open the subject tool editor as a modal dialog.
 */
using ToolBrowser.ObteRix;
using ToolBrowser.CommanForm;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ToolBrowser
{
    /// <summary>
    /// 窗体顶层，Esc关闭窗体
    /// </summary>
    public partial class BaseForm : Form, Interface.ICollection
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BaseForm()
        {
            InitializeComponent();
            // Registration happens on Load rather than here, so a form that is built but never
            // shown stays out of the registry.
            this.Load += BaseForm_Load;
            this.FormClosing += BaseForm_FormClosing;
        }

        /// <summary>
        /// 加入窗口数据集
        /// </summary>
        /// <param name="baseForm"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddForm(BaseForm baseForm)
        {
            try
            {

                // The loop runs backwards because each Close normally raises that form's
                // FormClosing, which calls RemoveForm and shrinks this list. For example, with 3
                // forms, i runs 2, 1, 0, and the indexes still to come stay valid.
                for (int i = StaticParam.baseForms.Count - 1; i >= 0; i--)
                {
                    StaticParam.baseForms[i].Close();
                }

                foreach (var p in Process.GetProcessesByName("DSPPT"))
                {
                   // PostMessage only queues the message and returns, so the external windows may
                   // still be open when this form is added.
                   RalvaRia.WindowsAPI.Win32APIS.PostMessage(p.MainWindowHandle, 0x0010, 0, 0);
                }



                // The form is added after the closing loop so that it is not one of the forms
                // closed.
                StaticParam.baseForms.Add(baseForm);
            }
            catch (Exception ex)
            {
                InfoLog.write("AddForm()" + ex.Message + "--" + ex.StackTrace);
            }
        }

        /// <summary>
        /// 从 窗口集合  移除窗体
        /// </summary>
        /// <param name="baseForm"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveForm(BaseForm baseForm)
        {
            try
            {
                // This runs from FormClosing, so forms closed by AddForm also leave the registry.
                StaticParam.baseForms.Remove(baseForm);
            }
            catch (Exception ex)
            {
                InfoLog.write("RemoveForm()" + ex.Message + "--" + ex.StackTrace);
            }
        }

        #region
        /// <summary>
        /// 窗体关闭
        /// 从窗口集合移除窗体并记录日志
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BaseForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            RemoveForm(this);
            InfoLog.write(Name + "窗体关闭，退出应用程序");
        }
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BaseForm_Load(object sender, EventArgs e)
        {
            AddForm(this);

        }

        /// <summary>
        /// 打开专属学科工具编辑页面
        /// </summary>
        /// <param name="url"></param>
        /// <param name="IMGUrl"></param>
        /// <param name="tittle"></param>
        /// <param name="type"></param>
        /// <param name="imgpath"></param>
        public void OpenEditSubjectToolAPI(string url, string IMGUrl, string tittle = "学科工具", string type = "dws", string imgpath = "")
        {
            try
            {

                SubjectToolEditForm frm = new SubjectToolEditForm();
                frm.TittleStr = tittle;
                frm.InsertType = type;
                frm.url = url;
                frm.strDownIMG = IMGUrl;
                frm.Tag = frm;
                // The 'as' cast yields null when this form is not a SourceMaterialForm, and the
                // editor then gets no owner window.
                frm.OwnerWindow = this as SourceMaterialForm;
                frm.strimgPath = imgpath;
                // ShowDialog blocks until the editor closes; failures while the editor is set up
                // or shown are logged with the extra flag set.
                frm.ShowDialog();
            }
            catch (Exception ex)
            {
                InfoLog.write("打开专属学科工具编辑页面：" + ex.Message, true);
            }
        }
    }
}
