using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using RalvaRia.CalteLor;
using RalvaRia.Enumeration;
using RalvaRia.ObteRix;
using RalvaRia.PelleMex.DSPLPPT;

namespace RalvaRia.PelleMex.DSPLMain
{
    /// <summary>
    /// The tabs of the lesson-preparation window (PowerPoint, browser, Word) and the PowerPoint
    /// application they share.
    /// </summary>
    public partial class DSTabControl : UserControl, IDisposable
    {
        public delegate void VisibelTeachingMainWindows();

        public VisibelTeachingMainWindows visibleteachingwindow;

        #region 窗口与状态
        public Microsoft.Office.Interop.PowerPoint.Application pptApp;
        public UserControl cur_control;
        public List<UserControl> list_Control = new List<UserControl>();
        public DSButtonItem cur_buttonitem;
        public PelleMexWindow Main_Window;
        public Grid Main_Grid;
        public Grid MainGrid;
        public Frame Frame_Control;
        public IntPtr MenuBarPtr;
        public IntPtr Frame_HWND;
        public IntPtr MainGrid_HWND;
        public string Frist_guid;
        public string StartLoadPPT;
        public int _startindex_currentppt;
        public bool show_flag_currentppt;
        public bool open_close_flag;
        public bool bInBegin;
        public bool isFirstActivePPT = true;
        public long pre_old_style;
        public Dictionary<string, DSControl.Image> item_ImageSet = new Dictionary<string, DSControl.Image>();
        #endregion

        private readonly Grid m_host = new Grid();
        private readonly Dictionary<Presentation, MsoTriState> m_saved = new Dictionary<Presentation, MsoTriState>();
        private Presentation m_pending;
        private bool m_adding;
        private bool m_notifySlideShowEnd = true;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_TOOLWINDOW = 0x80;
        private const int WS_CHILD = 0x40000000;

        public DSTabControl()
        {
            Content = m_host;
            // The deck the window was opened with (StartLoadPPT) gets the first tab once the
            // window is up, through the window's courseware command.
            Loaded += (s, e) =>
            {
                if (list_Control.Count == 0 && !string.IsNullOrEmpty(StartLoadPPT))
                {
                    Dispatcher.BeginInvoke(new Action(() => Main_Window?.CourseWareAPI(ControlType.PPT)));
                }
            };
            // PowerPoint's window is a child window, not a WPF element: it is placed again when
            // the tab's size changes.
            SizeChanged += (s, e) =>
            {
                try { if (cur_control is PPTUserControl) ParentPowerPoint(); }
                catch (Exception ex) { InfoLog.write("DSTabControl.SizeChanged: " + ex.Message, true); }
            };
            try
            {
                pptApp = new Microsoft.Office.Interop.PowerPoint.Application();
                // The same PowerPoint serves the teaching window's slide control (PPTManager).
                RalvaRia.SyreMex.Tool.CommonTools.PPTManager.m_staticpptmanager.m_pptapp = pptApp;
                pptApp.AfterNewPresentation += PptApp_PresentationOpened;
                pptApp.AfterPresentationOpen += PptApp_PresentationOpened;
                pptApp.SlideShowEnd += PptApp_SlideShowEnd;
            }
            catch (Exception ex)
            {
                InfoLog.write("DSTabControl: PowerPoint " + ex.Message, true);
            }
        }

        /// <summary>
        /// A presentation opened outside a tab (a file, a download, a new deck) gets a tab of its
        /// own through the window's courseware command, which comes back here as "PPT".
        /// </summary>
        private void PptApp_PresentationOpened(Presentation Pres)
        {
            if (m_adding || FindByPres(Pres) != null)
            {
                return;
            }
            m_pending = Pres;
            Dispatcher.Invoke(new Action(() => Main_Window?.CourseWareAPI(ControlType.PPT)));
        }

        private void PptApp_SlideShowEnd(Presentation Pres)
        {
            if (m_notifySlideShowEnd)
            {
                visibleteachingwindow?.Invoke();
            }
        }

        /// <summary>false while the program itself ends a show, true again afterwards.</summary>
        public void deleteSlideShowEnd(bool flag)
        {
            m_notifySlideShowEnd = flag;
        }

        public void RemoveEvents()
        {
            if (pptApp == null)
            {
                return;
            }
            pptApp.AfterNewPresentation -= PptApp_PresentationOpened;
            pptApp.AfterPresentationOpen -= PptApp_PresentationOpened;
            pptApp.SlideShowEnd -= PptApp_SlideShowEnd;
        }

        /// <summary>Keeps the window off the taskbar.</summary>
        public void SetHWNDToolWindow(IntPtr hwnd)
        {
            try
            {
                SetWindowLong(hwnd, GWL_EXSTYLE, GetWindowLong(hwnd, GWL_EXSTYLE) | WS_EX_TOOLWINDOW);
            }
            catch (Exception ex)
            {
                InfoLog.write("SetHWNDToolWindow: " + ex.Message, true);
            }
        }

        /// <summary>Notes each open presentation's Saved state before the program changes it.</summary>
        public void RecordSaved()
        {
            m_saved.Clear();
            foreach (UserControl uc in list_Control)
            {
                PPTUserControl ppt = uc as PPTUserControl;
                if (ppt != null && ppt.Pres != null)
                {
                    m_saved[ppt.Pres] = ppt.Pres.Saved;
                }
            }
        }

        /// <summary>Puts back the Saved states noted by RecordSaved.</summary>
        public void RecoverSaved()
        {
            foreach (KeyValuePair<Presentation, MsoTriState> item in m_saved)
            {
                try
                {
                    item.Key.Saved = item.Value;
                }
                catch (Exception ex)
                {
                    InfoLog.write("RecoverSaved: " + ex.Message, true);
                }
            }
        }

        public void ParsingMessage(PPTUserControl control)
        {
            Show(control);
        }

        /// <summary>
        /// The window's tab messages, keyed by the tab's Guid: a Guid with no control yet opens
        /// one of the current button's kind (a presentation, or url in the browser); the close
        /// messages close it; "document_unmodifiabled" marks it saved; any other message shows it.
        /// </summary>
        public void ParsingMessage(string type, string guid, string url, bool close_flag, bool isVisible = true)
        {
            UserControl control = Find(guid);
            if (type == "Message_Type_Close_Button" || type == ((int)CloseType.PPTCLOSE).ToString())
            {
                Close(control);
                return;
            }
            if (control == null)
            {
                control = Create(guid, url, cur_buttonitem == null ? ControlType.PPT : cur_buttonitem.ControlType);
                list_Control.Add(control);
            }
            else if (type == "document_unmodifiabled" && control is PPTUserControl)
            {
                (control as PPTUserControl).Pres.Saved = MsoTriState.msoTrue;
            }
            Show(control);
        }

        private UserControl Create(string guid, string url, ControlType type)
        {
            if (type == ControlType.CEF)
            {
                // The browser is created when the tab is shown; it opens URL then.
                CEFUserControl cef = new CEFUserControl { Guid = guid };
                cef.cef.URL = url;
                return cef;
            }
            PPTUserControl ppt = new PPTUserControl { Guid = guid, OpenType = new OpenType() };
            Presentation pres = m_pending;
            m_pending = null;
            if (pres == null)
            {
                m_adding = true;
                try
                {
                    pres = string.IsNullOrEmpty(StartLoadPPT) || !File.Exists(StartLoadPPT)
                        ? pptApp.Presentations.Add(MsoTriState.msoTrue)
                        : pptApp.Presentations.Open(StartLoadPPT, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
                    StartLoadPPT = null;
                }
                finally
                {
                    m_adding = false;
                }
            }
            ppt.Pres = pres;
            ppt.mCurrentIndex = _startindex_currentppt;
            return ppt;
        }

        /// <summary>
        /// Parents PowerPoint's window into the tab, without its frame bits and filling the tab:
        /// the reverse of the window's SetParent(pptApp.HWND, GetDesktopWindow()), which gives it
        /// back to the desktop with those bits when a deck closes. The style it had before it was
        /// first made a child is kept in pre_old_style, which ReleaseOffice writes back.
        /// </summary>
        private void ParentPowerPoint()
        {
            IntPtr hwnd = (IntPtr)pptApp.HWND;
            uint style = (uint)RalvaRia.WindowsAPI.Win32APIS.GetWindowLong(hwnd, RalvaRia.WindowsAPI.Win32APIS.GWL_STYLE);
            if ((style & WS_CHILD) == 0) pre_old_style = (int)style;
            RalvaRia.WindowsAPI.Win32APIS.SetWindowLong(hwnd, RalvaRia.WindowsAPI.Win32APIS.GWL_STYLE, (int)(style & ~0x80CF0000u) | WS_CHILD);
            RalvaRia.WindowsAPI.Win32APIS.SetParent(hwnd, Frame_HWND);
            // MoveWindow takes device pixels; the tab's place in the window is in WPF units.
            double scale = RalvaRia.ObvoTor.StaticVariableEnum.s_scale;
            System.Windows.Point origin = TranslatePoint(new System.Windows.Point(0, 0), System.Windows.Window.GetWindow(this));
            RalvaRia.WindowsAPI.Win32APIS.MoveWindow(hwnd, (int)(origin.X * scale), (int)(origin.Y * scale), (int)(ActualWidth * scale), (int)(ActualHeight * scale), true);
            RalvaRia.WindowsAPI.Win32APIS.ShowWindow(hwnd, 1);
        }

        private void Show(UserControl control)
        {
            if (control == null)
            {
                return;
            }
            m_host.Children.Clear();
            m_host.Children.Add(control);
            cur_control = control;
            if (control is PPTUserControl) ParentPowerPoint();
        }

        private UserControl Find(string guid)
        {
            foreach (UserControl uc in list_Control)
            {
                if ((uc as PPTUserControl)?.Guid == guid || (uc as CEFUserControl)?.Guid == guid)
                {
                    return uc;
                }
            }
            return null;
        }

        private PPTUserControl FindByPres(Presentation pres)
        {
            foreach (UserControl uc in list_Control)
            {
                if ((uc as PPTUserControl)?.Pres == pres)
                {
                    return uc as PPTUserControl;
                }
            }
            return null;
        }

        private void Close(UserControl control)
        {
            if (control == null)
            {
                return;
            }
            try
            {
                (control as PPTUserControl)?.Pres?.Close();
                (control as CEFUserControl)?.cef.Dispose();
            }
            catch (Exception ex)
            {
                InfoLog.write("DSTabControl.Close: " + ex.Message, true);
            }
            list_Control.Remove(control);
            m_host.Children.Remove(control);
            if (cur_control == control)
            {
                cur_control = list_Control.Count > 0 ? list_Control[list_Control.Count - 1] : null;
                Show(cur_control);
            }
        }

        public void CloseALLControl()
        {
            foreach (UserControl uc in list_Control.ToArray())
            {
                Close(uc);
            }
        }

        public void Clear()
        {
            list_Control.Clear();
            m_host.Children.Clear();
            cur_control = null;
            cur_buttonitem = null;
        }

        /// <summary>Deletes lesson preparation's temporary folder %TMP%\dstemp (the resource captures).</summary>
        public void ClearTempDirectory()
        {
            try
            {
                string dir = System.Environment.GetEnvironmentVariable("TMP") + "\\dstemp";
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("ClearTempDirectory: " + ex.Message, true);
            }
        }

        public void Dispose()
        {
            RemoveEvents();
            Clear();
        }
    }
}
