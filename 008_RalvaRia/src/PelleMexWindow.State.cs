using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using RalvaRia.CalteLor.DsCommModel;
using RalvaRia.Enumeration;
using RalvaRia.ObteRix;
using RalvaRia.PelleMex.DSPLPPT;

namespace RalvaRia
{
    /// <summary>
    /// The state and small helpers of the lesson-preparation window that its other parts use
    /// (the fields of the class-screen host, the upload progress, the log texts).
    /// </summary>
    public partial class PelleMexWindow
    {
        public const int WM_CLOSE = 0x0010;

        /// <summary>True when the window is hosted by the class screen ("screenClass"), false
        /// when it is hosted by the teaching toolbar.</summary>
        public bool CommonUserControl;
        /// <summary>The class screen that hosts the slide show when CommonUserControl is set.</summary>
        public ClassScreenHost clswindow = new ClassScreenHost();
        /// <summary>Hides the class screen's escape grid again after a show is activated.</summary>
        private DispatcherTimer cls_timer { get { return m_clsTimer ?? (m_clsTimer = CreateClsTimer()); } }
        private DispatcherTimer m_clsTimer;
        private string appid = string.Empty;
        /// <summary>The window lesson preparation was embedded in (0 when none).</summary>
        public int HWnd;
        private bool open_flag;
        public bool open_close_flag;
        private bool torestore;
        private string strClassform = string.Empty;
        private bool closeTeach;
        public bool ReturnWindow = true;
        private bool m_bStateChanged;
        /// <summary>The progress of the resource upload started from the resource library.</summary>
        private UploadProgressWindow ubtn_courseware_ppt = new UploadProgressWindow();

        /// <summary>The window's log texts: each key stands for itself.</summary>
        private static readonly KeyTexts DAZZLE_LAN = new KeyTexts();

        public class KeyTexts
        {
            public string this[string key] { get { return key; } }
        }

        /// <summary>The class screen's slide surface and escape grid.</summary>
        public class ClassScreenHost
        {
            public IntPtr slideHandle;
            public bool IsPointerVisiable = true;
            public Grid grid_esc = new Grid();
        }

        /// <summary>Shows the upload progress text of a resource.</summary>
        public class UploadProgressWindow : Window
        {
            private readonly TextBlock m_text = new TextBlock();

            public UploadProgressWindow()
            {
                Content = m_text;
                SizeToContent = SizeToContent.WidthAndHeight;
            }

            public void SetProgressMsg(string msg)
            {
                m_text.Text = msg;
            }
        }

        private DispatcherTimer CreateClsTimer()
        {
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                clswindow.grid_esc.Visibility = Visibility.Collapsed;
            };
            return timer;
        }

        /// <summary>Uploads a downloaded resource again (its id is a new Guid).</summary>
        private bool update(string path, ref string errMsg)
        {
            return DoUpload(path, Guid.NewGuid().ToString(), Path.GetExtension(path).TrimStart('.'), ref errMsg);
        }

        private bool updatedws(string path, ref string errMsg)
        {
            return DoUploadDWS(path, Guid.NewGuid().ToString(), Path.GetExtension(path).TrimStart('.'), ref errMsg);
        }

        private void ReleaseLessionBroswer()
        {
            Dispatcher.Invoke(new Action(() => lession_broswer?.Dispose()));
        }

        private void ReleaseResBroswer()
        {
            Dispatcher.Invoke(new Action(() => Res_broswer?.Dispose()));
        }

        /// <summary>The lesson-preparation page has loaded: the resource-library bridge is registered on it.</summary>
        private void Ppt_broswer_EndLoad()
        {
            ppt_broswer?.RegJavascript("dsWins", pLWJsEvent);
        }

        /// <summary>Gives the current presentation the focus after it was opened.</summary>
        private void AfterOpenActive()
        {
            PPTUserControl ppt = tab?.cur_control as PPTUserControl;
            if (ppt != null)
            {
                tab.ParsingMessage(ppt);
                SetFocus(ppt.Pres_HWND);
            }
        }

        /// <summary>
        /// Opens a .dsek hand-off: appandstr is Base64 of either a resource (JSON of a
        /// JsUploadModel, whose local file is opened as a presentation) or a page address (opened
        /// in a browser tab).
        /// </summary>
        public void OpenDSEKFile(string path, string appandstr)
        {
            string text = string.IsNullOrEmpty(appandstr) ? string.Empty : StaticFunctionHelper.Base64ToStr(appandstr);
            JsUploadModel model = text.TrimStart().StartsWith("{") ? (JsUploadModel)StaticFunctionHelper.Serializerjson(text, typeof(JsUploadModel)) : null;
            if (model != null && File.Exists(model.Localfilepath))
            {
                OpenPPT(model.Localfilepath);
                PPTUserControl ppt = tab.cur_control as PPTUserControl;
                if (ppt != null)
                {
                    ppt.CurrentJsUploadModel = model;
                }
            }
            else if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                OpenPPT(path);
            }
            else if (!string.IsNullOrEmpty(text))
            {
                CourseWareAPI(ControlType.CEF, true, text);
            }
        }

        /// <summary>Back from the teaching window: the lesson-preparation window shows again.</summary>
        private void OpenIndexWindowFromTeaching(bool flag)
        {
            Visibility = Visibility.Visible;
            WindowState = WindowState.Maximized;
            Activate();
        }

        /// <summary>Closes every tab and its button.</summary>
        private void ClearAll(object sender, RoutedEventArgs e)
        {
            tab?.CloseALLControl();
            list_btn.Clear();
            _cur_btn = null;
        }
    }
}
