/*
 * Closes the PowerPoint presentations hosted in the window's tab, asks the user whether to save
 * unsaved ones, and then either closes or hides the window depending on whether recording is in
 * progress. Both close paths use the same per-presentation sequence: read the Saved flag, prompt
 * if it is unsaved, optionally SaveAs through a file dialog bracketed by tab.RecordSaved and
 * tab.RecoverSaved, force Saved to true, then ask tab.ParsingMessage to close it with the PPTCLOSE
 * code. The shared state is tab (its pptApp, list_Control and cur_control), close_flag, and the
 * global AppState. Window maximizing and a hard shutdown of the PowerPoint process for teaching
 * mode sit alongside this.
 */
#pragma warning disable 0105
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Input;

using System.Web;


using System.Windows.Controls;
using Timers = System.Timers;
using Microsoft.Win32;
using Newtonsoft.Json;

using System.Linq;

using WinForms = System.Windows.Forms;

using RalvaRia.PelleMex.DSPLMain;
using RalvaRia.PelleMex.DSPLPPT;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;

using ZalviRen;
using RalvaRia.Enumeration;
using System.Windows.Automation;
using System.Drawing.Imaging;
using RalvaRia.WindowsAPI;
using Microsoft.Office.Interop.PowerPoint;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using CefSharp;
using Microsoft.Office.Core;
using System.IO.MemoryMappedFiles;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Image = System.Windows.Controls.Image;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using Path = System.IO.Path;
using System.Windows.Interop;


using RalvaRia.PelleMex.DSPLWindow;
using System.Net.Http;

namespace RalvaRia
{
    /// <summary>
    /// PelleMexWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PelleMexWindow : Window, IDisposable
    {
        /// <summary>
        /// Closes every hosted presentation whose OpenType.Type is 1, prompting to save only while
        /// the window is visible, and afterwards puts back the original Saved flag on any controls
        /// still left in list_Control. Every failure is logged or swallowed, so the method never
        /// throws to its caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CloseALLControlFromOpenType()
        {
            // Alerts are turned off first so PowerPoint itself raises no save or close dialogs
            // while presentations are closed from code. A failure here is only logged and the
            // close still goes ahead.
            try
            {
                if (tab != null)
                    if (tab.pptApp != null)
                        tab.pptApp.DisplayAlerts = PpAlertLevel.ppAlertsNone;
            }
            catch (Exception e)
            {
                InfoLog.write("强制关闭所有窗口弹出窗口的提醒出现异常:" + e.Message);
            }
            try
            {
                int ppt_num = 0;
                foreach (UserControl uc in tab.list_Control)
                {
                    if (uc is PPTUserControl)
                        ppt_num += 1;
                }
                int count = 0;

                if (count == 0)
                {
                    // Maps each processed control's Guid to the Saved state it had on entry, so
                    // the final loop can restore it on controls that were not closed.
                    Dictionary<string, MsoTriState> d_saved = new Dictionary<string, MsoTriState>();
                    // The loop runs over a copied array. Closing a presentation through
                    // ParsingMessage may change list_Control, and enumerating that collection
                    // directly while it changes would fail.
                    UserControl[] ALL_uc = new UserControl[tab.list_Control.Count];
                    tab.list_Control.CopyTo(ALL_uc);
                    foreach (UserControl _uc in ALL_uc)
                    {
                        if (_uc is PPTUserControl)
                        {
                            PPTUserControl _ppt_uc = _uc as PPTUserControl;

                            // Only controls with OpenType.Type equal to 1 are touched here. Every
                            // other kind of control stays open and keeps its Saved flag.
                            if (_ppt_uc.OpenType.Type == 1)
                                try
                                {
                                    // If reading Saved throws, the recorded value falls back to
                                    // msoFalse, so a later restore marks that presentation as
                                    // unsaved.
                                    MsoTriState s = MsoTriState.msoFalse;
                                    try
                                    {
                                        s = _ppt_uc.Pres.Saved;
                                    }
                                    catch
                                    {
                                    }
                                    // Dictionary.Add throws on a repeated Guid. The surrounding
                                    // catch is empty, so a second control with the same Guid is
                                    // skipped without being closed.
                                    d_saved.Add(_ppt_uc.Guid, s);
                                    string name = _ppt_uc.Pres.Name;
                                    try
                                    {
                                        // With this set to msoFalse, a later SaveAs keeps the
                                        // document's personal information. The property can throw,
                                        // for example on a read-only presentation, so its failure
                                        // is ignored.
                                        _ppt_uc.Pres.RemovePersonalInformation = MsoTriState.msoFalse;
                                    }
                                    catch
                                    {
                                    }
                                    // An already saved presentation is closed straight away with
                                    // no prompt.
                                    if (_ppt_uc.Pres.Saved == MsoTriState.msoTrue)
                                    {
                                        try
                                        {
                                            if (_ppt_uc.Pres.Saved == MsoTriState.msoFalse)
                                                _ppt_uc.Pres.Saved = MsoTriState.msoTrue;
                                        }
                                        catch (Exception e)
                                        {
                                            InfoLog.write(("强制关闭or退出pptsaved时出现异常:") + e.Message);
                                        }
                                     // The first argument is the numeric value of
                                     // CloseType.PPTCLOSE as a string, and the second is the
                                     // control's Guid, which tells tab which presentation to
                                     // close.
                                     tab.ParsingMessage(((int)CloseType.PPTCLOSE).ToString(), _ppt_uc.Guid.ToString(), "", true);
                                    }
                                    else
                                    {//是否保存的提示
                                        // The save prompt appears only while this window is
                                        // visible. When hidden, the branch skips straight to
                                        // forcing Saved to true, so unsaved changes are dropped
                                        // without asking.
                                        if (this.Visibility == Visibility.Visible)
                                        {
                                            CloseSavePromptWindow csp = new CloseSavePromptWindow(name);
                                            csp.Owner = this;
                                            csp.ShowDialog();
                                            // Any answer other than YES falls through to the
                                            // forced close below, so declining also discards the
                                            // changes.
                                            if (csp.Statesbtn == CloseStates.YES)
                                            {
                                                try
                                                {
                                                    if (tab != null)
                                                        tab.RecordSaved();
                                                    string filename = _ppt_uc.Pres.FullName;
                                                    // The suffix is everything after the last dot of the
                                                    // full path. For "D:\decks\plan.pptx" it gives
                                                    // "pptx". With no dot, LastIndexOf returns -1 and
                                                    // the whole path becomes the suffix.
                                                    string suffix = filename.Substring(filename.LastIndexOf(".") + 1, filename.Length - (filename.LastIndexOf(".") + 1));
                                                    // The dialog opens with the presentation's name and
                                                    // suffix, and the filter index it starts on depends
                                                    // on whether the suffix contains the given marker
                                                    // text. If the user cancels the dialog, nothing is
                                                    // saved and the presentation is still closed below.
                                                    Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
                                                    string Savefilename = "";
                                                    sfd.Filter = "word_excel_ppt_word";
                                                    sfd.FileName = name;
                                                    sfd.DefaultExt = suffix;
                                                    sfd.AddExtension = true;
                                                    if (suffix.Contains("word_ppt2003"))
                                                        sfd.FilterIndex = 1;
                                                    else
                                                        sfd.FilterIndex = 2;
                                                    sfd.RestoreDirectory = true;
                                                    if (sfd.ShowDialog() == true)
                                                    {
                                                        Savefilename = sfd.FileName.ToString();
                                                        string ff = Savefilename.Substring(Savefilename.LastIndexOf(".") + 1, Savefilename.Length - (1 + Savefilename.LastIndexOf(".")));
                                                        // SaveAs writes in the application's default format
                                                        // with fonts not embedded. The presentation then
                                                        // refers to the new path.
                                                        _ppt_uc.Pres.SaveAs(Savefilename, PowerPoint.PpSaveAsFileType.ppSaveAsDefault, MsoTriState.msoFalse);
                                                        // Blocks the UI thread for one second after saving,
                                                        // before tab.RecoverSaved runs.
                                                        Thread.Sleep(1000);
                                                        if (tab != null)
                                                            tab.RecoverSaved();
                                                    }
                                                }
                                                catch (Exception ee)
                                                {
                                                    InfoLog.write(("保存PPT时出现异常:") + ee.Message);
                                                    // A failed save skips this control entirely: it is
                                                    // neither marked saved nor closed, and its original
                                                    // Saved flag is restored in the final loop.
                                                    continue;
                                                }
                                            }
                                        }
                                        // Saved is forced to true before closing so that
                                        // PowerPoint has no pending-changes state to act on when
                                        // the presentation goes away.
                                        try
                                        {
                                            if (_ppt_uc.Pres.Saved == MsoTriState.msoFalse)
                                                _ppt_uc.Pres.Saved = MsoTriState.msoTrue;
                                        }
                                        catch (Exception e)
                                        {
                                            InfoLog.write(("强制关闭or退出pptsaved时出现异常:") + e.Message);
                                        }
                                        tab.ParsingMessage(((int)CloseType.PPTCLOSE).ToString(), _ppt_uc.Guid.ToString(), "", true);
                                    }
                                }
                                catch (Exception e)
                                {

                                }
                        }
                    }
                    // After closing, the remaining controls are matched to d_saved by Guid. Those
                    // still present, such as one whose save threw, get back the Saved value
                    // recorded on entry.
                    ALL_uc = null;
                    foreach (UserControl _uc in tab.list_Control)
                    {
                        if (_uc is PPTUserControl)
                        {
                            PPTUserControl _ppt_uc = _uc as PPTUserControl;
                            foreach (KeyValuePair<string, MsoTriState> item in d_saved)
                            {
                                // Keys are compared with string Equals against the control's Guid,
                                // so a match needs the same string value.
                                if (item.Key.Equals(_ppt_uc.Guid))
                                    _ppt_uc.Pres.Saved = item.Value;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Catches failures outside the per-control try, such as a null tab or an error
                // while restoring Saved, and only logs them.
                InfoLog.write(("强制关闭or退出时出现异常:") + e.Message);
            }
        }

        /// <summary>
        /// 强制关闭
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ExitClose()
        {
            // While recording, the window really closes and a marker value of "1" is written
            // first. Otherwise it is only hidden and close_flag stays false.
            InfoLog.write("强制关闭窗口时，开始");
            if (StaticVariableEnum.s_appstate_enum == AppState.RECORD_STATE)
            {
                InfoLog.write("强制关闭窗口时，正在录制");
                StaticFunctionHelper.WriteIsSafeClose("1");
                close_flag = true;
                this.Close();
            }
            else
            {
                // Each non-recording call adds a new DSAddButton, wired to Btn1_Click1, to _spanel
                // before the window is hidden.
                DSAddButton sab = new DSAddButton();
                sab.btn_add.Click += Btn1_Click1;
                _spanel.Children.Add(sab);
                InfoLog.write("强制关闭窗口时，正在打开演示工具");
                close_flag = false;
                this.Visibility = Visibility.Hidden;
            }
            InfoLog.write("强制关闭窗口时，结束");
        }
        /// <summary>
        /// 关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing while CheckPptAppIsLive reports false. The window stays as it is.
            if (this.CheckPptAppIsLive() == false)
                return;
            try
            {
                tab.pptApp.DisplayAlerts = PpAlertLevel.ppAlertsNone;
            }
            catch (Exception ee)
            {
                InfoLog.write(("关闭程序的时候设置不显示PPT弹框时出现异常:") + ee.Message);
            }
            try
            {
                // The number of PPT controls picks the flow: one gives a single prompt for the
                // current presentation, more than one first asks whether to close the current one
                // or all of them, and zero goes straight to hiding or closing the window.
                int ppt_num = 0;
                foreach (UserControl uc in tab.list_Control)
                {
                    if (uc is PPTUserControl)
                        ppt_num += 1;
                }
                if (ppt_num == 1)
                {
                    // The current control is used even if it is not the one PPT control counted.
                    // When cur_control is not a PPTUserControl, nothing is closed, but the window
                    // is still hidden or closed below.
                    PPTUserControl ppt = tab.cur_control as PPTUserControl;
                    if (ppt != null)
                    {
                        string name = ppt.Pres.Name;
                        if (ppt.Pres.Saved == MsoTriState.msoTrue)
                        {
                            try
                            {
                                if (ppt.Pres.Saved == MsoTriState.msoFalse)
                                    ppt.Pres.Saved = MsoTriState.msoTrue;
                            }
                            catch (Exception ee)
                            {
                                InfoLog.write(("强制关闭or退出pptsaved时出现异常:") + ee.Message);
                            }
                            // In this handler the close is keyed by _cur_btn.Tag, the button of
                            // the current tab, and not by the control's Guid.
                            tab.ParsingMessage(((int)CloseType.PPTCLOSE).ToString(), _cur_btn.Tag.ToString(), "", true);
                        }
                        else
                        {
                            // The prompt's C_type decides the next step. YES saves through the
                            // dialog and then closes, NO closes without saving, and any other
                            // result returns so the window stays open.
                            ClosePromptWindow post = new ClosePromptWindow(name, "weibaocun");     //关闭提示
                            post.Owner = this;
                            post.ShowDialog();
                            switch (post.C_type)
                            {
                                case CloseStates.YES: 
                                    try
                                    {
                                        if (tab != null)
                                            tab.RecordSaved();
                                        string filename = ppt.Pres.FullName;
                                        string suffix = filename.Substring(filename.LastIndexOf(".") + 1, filename.Length - (filename.LastIndexOf(".") + 1));
                                        Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
                                        string Savefilename = "";
                                        sfd.Filter = "word_excel_ppt_word";
                                        sfd.FileName = name;
                                        sfd.DefaultExt = suffix;
                                        sfd.AddExtension = true;
                                        if (suffix.Contains("word_ppt2003"))
                                            sfd.FilterIndex = 1;
                                        else
                                            sfd.FilterIndex = 2;
                                        sfd.RestoreDirectory = true;
                                        if (sfd.ShowDialog() == true)
                                        {
                                            Savefilename = sfd.FileName.ToString();
                                            string ff = Savefilename.Substring(Savefilename.LastIndexOf(".") + 1, Savefilename.Length - (1 + Savefilename.LastIndexOf(".")));
                                            ppt.Pres.SaveAs(Savefilename, PowerPoint.PpSaveAsFileType.ppSaveAsDefault, MsoTriState.msoFalse);
                                            Thread.Sleep(1000);
                                            if (tab != null)
                                                tab.RecoverSaved();
                                        }
                                    }
                                    catch (Exception ee)
                                    {
                                        InfoLog.write(("保存PPT时出现异常:") + ee.Message);
                                        // A failed save returns before the window is hidden. The
                                        // finally block still runs its garbage collection first.
                                        return;
                                    }
                                    break;
                                // Declining closes the presentation without setting Saved to true
                                // first, unlike the forced path in CloseALLControlFromOpenType.
                                case CloseStates.NO: break;
                                default: return;
                            }
                            tab.ParsingMessage(((int)CloseType.PPTCLOSE).ToString(), _cur_btn.Tag.ToString(), "", true);
                        }
                    }
               }
                else if (ppt_num > 1)
                {
                    // With several presentations open, the tip window returns CURRENT, ALL or some
                    // other CloseType. Any other value returns without closing anything.
                    CloseTipPromptWindow tip = new CloseTipPromptWindow();
                    tip.Owner = this;
                    tip.ShowDialog();
                    CloseType type = tip.C_type;
                    // ppt is only dereferenced in the CURRENT branch. The ALL branch walks the
                    // whole list instead.
                    PPTUserControl ppt = tab.cur_control as PPTUserControl;
                    if (type == CloseType.CURRENT)//保存当前一个 
                    {
                        // Same sequence as the single-presentation case: close if saved; otherwise
                        // prompt, then save, discard or cancel.
                        string name = ppt.Pres.Name;
                        if (ppt.Pres.Saved == MsoTriState.msoTrue)
                        {
                            try
                            {
                                if (ppt.Pres.Saved == MsoTriState.msoFalse)
                                    ppt.Pres.Saved = MsoTriState.msoTrue;
                            }
                            catch (Exception ee)
                            {
                                InfoLog.write(("强制关闭or退出pptsaved时出现异常:") + ee.Message);
                            }
                            tab.ParsingMessage(((int)CloseType.PPTCLOSE).ToString(), _cur_btn.Tag.ToString(), "", true);
                        }
                        else
                        {
                            ClosePromptWindow post = new ClosePromptWindow(name, "weibaocun");     //关闭提示
                            post.Owner = this;
                            post.ShowDialog();
                            switch (post.C_type)
                            {
                                case CloseStates.YES: 
                                    try
                                    {
                                        if (tab != null)
                                            tab.RecordSaved();
                                        string filename = ppt.Pres.FullName;
                                        string suffix = filename.Substring(filename.LastIndexOf(".") + 1, filename.Length - (filename.LastIndexOf(".") + 1));
                                        Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
                                        string Savefilename = "";
                                        sfd.Filter = "word_excel_ppt_word";
                                        sfd.FileName = name;
                                        sfd.DefaultExt = suffix;
                                        sfd.AddExtension = true;
                                        if (suffix.Contains("word_ppt2003"))
                                            sfd.FilterIndex = 1;
                                        else
                                            sfd.FilterIndex = 2;
                                        sfd.RestoreDirectory = true;
                                        if (sfd.ShowDialog() == true)
                                        {
                                            Savefilename = sfd.FileName.ToString();
                                            string ff = Savefilename.Substring(Savefilename.LastIndexOf(".") + 1, Savefilename.Length - (1 + Savefilename.LastIndexOf(".")));
                                            ppt.Pres.SaveAs(Savefilename, PowerPoint.PpSaveAsFileType.ppSaveAsDefault, MsoTriState.msoFalse);
                                            Thread.Sleep(1000);
                                            if (tab != null)
                                                tab.RecoverSaved();
                                        }
                                    }
                                    catch (Exception ee)
                                    {
                                        InfoLog.write(("保存PPT时出现异常:") + ee.Message);
                                        return;
                                    }
                                    break;
                                case CloseStates.NO: break;
                                default: return;
                            }
                            tab.ParsingMessage(((int)CloseType.PPTCLOSE).ToString(), _cur_btn.Tag.ToString(), "", true);
                        }
                        // Closing only the current presentation returns here, so the window stays
                        // visible with the others still open. Only the finally block's collection
                        // runs.
                        return;
                    }
                    else if (type == CloseType.ALL)//所有
                    {
                        // Closing all works on a snapshot array for the same reason as above. Each
                        // control has its own try, so a failure on one does not stop the rest; a
                        // failed save ends the close and the window stays open.
                        UserControl[] ALL_uc = new UserControl[tab.list_Control.Count];
                        // Unlike CloseALLControlFromOpenType, every PPTUserControl is included
                        // whatever its OpenType, and the prompt appears whatever the window's
                        // visibility.
                        tab.list_Control.CopyTo(ALL_uc);
                        foreach (UserControl _uc in ALL_uc)
                        {
                            if (_uc is PPTUserControl)
                            {
                                PPTUserControl _ppt_uc = _uc as PPTUserControl;
                                try
                                {
                                    string name = _ppt_uc.Pres.Name;
                                    try
                                    {
                                        _ppt_uc.Pres.RemovePersonalInformation = MsoTriState.msoFalse;
                                    }
                                    catch { }
                                    if (_ppt_uc.Pres.Saved == MsoTriState.msoTrue)
                                    {
                                        try
                                        {
                                            if (_ppt_uc.Pres.Saved == MsoTriState.msoFalse)
                                                _ppt_uc.Pres.Saved = MsoTriState.msoTrue;
                                        }
                                        catch (Exception ee)
                                        {
                                            InfoLog.write(("强制关闭or退出pptsaved时出现异常:") + ee.Message);
                                        }
                                        tab.ParsingMessage(((int)CloseType.PPTCLOSE).ToString(), _ppt_uc.Guid.ToString(), "", true);
                                    }
                                    else
                                    {
                                        // A non-YES answer here discards the changes. The code
                                        // below forces Saved to true and closes this presentation
                                        // anyway.
                                        CloseSavePromptWindow csp = new CloseSavePromptWindow(name);
                                        csp.Owner = this;
                                        csp.ShowDialog();
                                        if (csp.Statesbtn == CloseStates.YES)
                                        {
                                                try
                                                {
                                                    if (tab != null)
                                                        tab.RecordSaved();
                                                    string filename = _ppt_uc.Pres.FullName;
                                                    string suffix = filename.Substring(filename.LastIndexOf(".") + 1, filename.Length - (filename.LastIndexOf(".") + 1));
                                                    Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
                                                    string Savefilename = "";
                                                    sfd.Filter = "word_excel_ppt_word";
                                                    sfd.FileName = name;
                                                    sfd.DefaultExt = suffix;
                                                    sfd.AddExtension = true;
                                                    if (suffix.Contains("word_ppt2003"))
                                                        sfd.FilterIndex = 1;
                                                    else
                                                        sfd.FilterIndex = 2;
                                                    sfd.RestoreDirectory = true;
                                                    if (sfd.ShowDialog() == true)
                                                    {
                                                        Savefilename = sfd.FileName.ToString();
                                                        string ff = Savefilename.Substring(Savefilename.LastIndexOf(".") + 1, Savefilename.Length - (1 + Savefilename.LastIndexOf(".")));
                                                        _ppt_uc.Pres.SaveAs(Savefilename, PowerPoint.PpSaveAsFileType.ppSaveAsDefault, MsoTriState.msoFalse);
                                                        Thread.Sleep(1000);
                                                        if (tab != null)
                                                            tab.RecoverSaved();
                                                    }
                                                }
                                                catch (Exception ee)
                                                {
                                                    InfoLog.write(("保存PPT时出现异常:") + ee.Message);
                                                    return;
                                                }
                                        }
                                        try
                                        {
                                            if (_ppt_uc.Pres.Saved == MsoTriState.msoFalse)
                                                _ppt_uc.Pres.Saved = MsoTriState.msoTrue;
                                        }
                                        catch (Exception ee)
                                        {
                                            InfoLog.write(("强制关闭or退出pptsaved时出现异常:") + ee.Message);
                                        }
                                        // The control's Guid is the key here, because each
                                        // presentation in the loop is closed individually and not
                                        // through the current button.
                                        tab.ParsingMessage(((int)CloseType.PPTCLOSE).ToString(), _ppt_uc.Guid.ToString(), "", true);
                                    }
                                }
                                catch (Exception ee)
                                {

                                }
                            }
                        }
                        ALL_uc = null;
                    }
                    else
                        return;
                }
            }
            catch (Exception ee)
            {
                InfoLog.write(("点击关闭程序出现异常:") + ee.Message);
            }
            finally
            {
                // finally also runs on every early return inside the try, so this happens even
                // when the user cancels. Collecting, waiting for finalizers and collecting again
                // lets released COM wrappers for PowerPoint objects be finalized, then reclaims
                // what those finalizers freed.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }

            InfoLog.write("关闭程序后，准备最小化窗体或者销毁窗体");
            // Reached after ALL, after a single close, or with no presentations. While recording,
            // the window closes for real; otherwise it is hidden.
            if (StaticVariableEnum.s_appstate_enum == AppState.RECORD_STATE)
            {
                InfoLog.write("正在录制后，准备最小化窗体或者销毁窗体");
                StaticFunctionHelper.WriteIsSafeClose("1");
                close_flag = true;
                this.Close();
            }
            else
            {
                InfoLog.write("没有录制", true);
                close_flag = false;
                this.Visibility = Visibility.Hidden;
                try
                {
                    // The owner window is shown normally again only if it is already visible. A
                    // failure is logged with its stack trace and does not stop the hide.
                    if (OwnerWindow != null)
                        if (Win32APIS.IsWindowVisible(OwnerWindow.Handle))
                        {
                       Win32APIS.ShowWindow(OwnerWindow.Handle, (int)Win32APIS.ShowWindowCommands.Normal);
                        }
                }
                catch (Exception ex)
                {
                    InfoLog.write("显示工具窗体失败-------------" + ex.Message + "-------" + ex.StackTrace);
                }
            }
            InfoLog.write("关闭程序后，准备最小化窗体或者销毁窗体--结束");
        }
        /// <summary>
        /// 最大化初始化
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MaxInitial(double left, double top)
        {
            // Acts only from the Normal state, so calling it while already maximized just
            // refreshes the layout.
            try
            {
                if (state == WindowState.Normal)
                {
                    state = WindowState.Maximized;
                    // rcnormal keeps the passed position and the current _width and _height so a
                    // later restore can return to them.
                    rcnormal = new Rect(left, top, _width, _height);
                    this.Left = s_workarealef;
                    this.Top = s_workareatop;
                    this.Width = s_workareaw;
                    this.Height = s_workareah;
                    m_maxpath.Visibility = Visibility.Collapsed;
                    m_restorepath.Visibility = Visibility.Visible;
                    // Capping MaxHeight at the work-area height keeps the maximized window from
                    // covering more than the work area.
                    this.MaxHeight = s_workareah;
                    // The StateChanged handler is detached while WindowState is set and then
                    // reattached, so Window_StateChanged does not run for this change made from
                    // code.
                    StateChanged -= Window_StateChanged;
                    WindowState = WindowState.Maximized;
                    StateChanged += Window_StateChanged;
                    // The child window behind set_handle is positioned in pixels scaled by
                    // s_scale. With s_scale 1.5 this gives x 1552 (1552.5 truncated by the int
                    // cast), y 315, width 120 and height 60.
                    MoveWindow(set_handle, (int)(1035 * StaticVariableEnum.s_scale), (int)(210 * StaticVariableEnum.s_scale), (int)(80 * StaticVariableEnum.s_scale), (int)(40 * StaticVariableEnum.s_scale), true);
                    // That window is shown and raised only if it is already visible, so a hidden
                    // one stays hidden.
                    if (Win32APIS.IsWindowVisible(set_handle))
                    {
                        ShowWindow(set_handle, (int)Win32APIS.ShowWindowCommands.Normal);
                        BringWindowToTop(set_handle);
                    }
                }
                this.UpdateLayout();
            }
            catch (Exception ex)
            {
                InfoLog.write(("设置工具最大化出错，Message为:") + ex.Message);
            }
            // This second UpdateLayout runs even when the try threw partway through, so the layout
            // reflects whatever changes were applied.
            this.UpdateLayout();
        }

        /// <summary>
        /// 关闭当前PPT
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ClosePPTForTeaching()
        {
            // Returns when tab is null. After this check, tab.pptApp is used without a null check.
            if (tab == null)
                return;
            // PowerPoint's main window is hidden and moved under the desktop window before
            // WM_CLOSE, which detaches it from any host window first.
            ShowWindow((IntPtr)tab.pptApp.HWND, (uint)Win32APIS.ShowWindowCommands.Hide);
            SetParent((IntPtr)tab.pptApp.HWND, GetDesktopWindow());
            // SendMessage blocks until PowerPoint's window procedure returns. A return value of 0
            // sets op_flag, which leads to the process kill below.
            int result = SendMessage(tab.pptApp.HWND, (int)Win32APIS.WMessages.WM_CLOSE, 0, 0);
            bool op_flag = false;
            if (result == 0)
            {
                op_flag = true;
            }
            try
            {
                if (tab != null)
                    if (op_flag || tab.open_close_flag == true)
                    {
                        System.Diagnostics.Process[] p = System.Diagnostics.Process.GetProcesses();
                        for (int i = 0; i < p.Length; i++)
                        {
                            // Process names are compared in lower case, so "POWERPNT" matches. The
                            // break means at most one matching process is killed, the first in
                            // GetProcesses order.
                            if (p[i].ProcessName.ToLower().Contains("powerpnt"))
                            {
                                InfoLog.write("结束PPT进程");
                                p[i].Kill();
                                break;
                            }
                        }
                    }
                InfoLog.write("关闭PPT进程-------");
            }
            catch (Exception ee)
            {
                // Kill can throw, for example if the process has already exited or access is
                // denied. Such failures are only logged.
                InfoLog.write("结束PPT进程异常" + ee.Message);
            }
        }
    }
}
