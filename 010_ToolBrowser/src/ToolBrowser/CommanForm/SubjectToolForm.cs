using System;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using ToolBrowser.DSUserControl;
using ToolBrowser.Hander;
using ToolBrowser.ObteRix;

namespace ToolBrowser.CommanForm
{
    /// <summary>
    /// The subject-tool picker: its page reaches "pinfo" (PLWJsEvent, view type "1"), which previews
    /// through PerViewForm and opens the tool editor; a downloaded tool is inserted through the
    /// add-in ("InsertResource").
    /// </summary>
    public class SubjectToolForm : BaseForm
    {
        private DSCEFControl cef_browser = null;
        public string url = "";

        public SubjectToolForm()
        {
            Text = "学科工具";
            WindowState = FormWindowState.Maximized;
            Load += SubjectToolForm_Load;
        }

        private void SubjectToolForm_Load(object sender, EventArgs e)
        {
            if (cef_browser == null)
            {
                cef_browser = new DSCEFControl();
                cef_browser.URL = url;
                cef_browser.UCFrameLoadEnd += Web_browser_UCFrameLoadEnd;
                cef_browser.Dock = DockStyle.Fill;
                Controls.Add(cef_browser);
            }
        }

        private void Web_browser_UCFrameLoadEnd()
        {
            PLWJsEvent evtPLWCefJs = new PLWJsEvent();
            evtPLWCefJs.plw = this;
            evtPLWCefJs.strViewType = "1";
            evtPLWCefJs.DownFinsh = NotifyProce;
            cef_browser.RegJavascript("pinfo", evtPLWCefJs);
        }

        /// <summary>A finished download (size 100) is handed to the add-in for insertion.</summary>
        public void NotifyProce(LorreLix.MutThreadDownLoadFile.DownMsg msg)
        {
            try
            {
                JObject o = new JObject();
                o.Add("TypeID", "2");
                o.Add("Oper", "");
                o.Add("Addr", "");
                JArray array = new JArray();
                JObject o1 = new JObject();
                o1.Add("File", msg.tag);
                o1.Add("Path", "");
                o1.Add("Title", msg.strfilename);
                o1.Add("ResType", msg.strResType);
                o1.Add("Param", msg.AppendParam);
                array.Add(o1);
                o.Add("Resource", array);
                StaticFunctionHelper.SendMsg("InsertResource", o.ToString());
            }
            catch (Exception ex)
            {
                InfoLog.write("SubjectToolForm NotifyProce：" + ex.Message, true);
            }
        }
    }
}
