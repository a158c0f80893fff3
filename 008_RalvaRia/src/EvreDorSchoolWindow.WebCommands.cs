/*
 * Handles text commands sent to the main window from web pages and helper code: opening a web
 * resource, starting a class, showing the window, switching login type, opening 3D resources and
 * launching a tool after a download. ProcessWebOpenCommand decodes a Base64 payload into a
 * FromWebModel held in the shared s_webmodel. It checks that model against the configured servers
 * and the logged-in person, optionally downloads the file, and then passes a command string to
 * Analysis based on the model's Label, Type and Format. Both it and StartPreLessonAssistantFromWeb
 * clear s_webmodel.model and s_lock in a finally block, so every exit path releases that shared
 * state. A downloaded tool is started on the UI dispatcher after a short delay and runs until it
 * exits; only then is the tool-open flag cleared.
 */
#define LONGPORT
#region using namespace
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Timers;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using RalvaRia.CalteLor;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using System.Diagnostics.Eventing.Reader;
using RalvaRia.PelleMex.DSPLWindow;
using RalvaRia.SyreMex.Windows;
using CefSharp;
using RalvaRia.Entities;
using RalvaRia.Enumeration;
using LorreLix.MutThreadDownLoadFile;
using MahApps.Metro.Controls;
using LorreLix;
using RalvaRia.PelleMex.DSPreLessonAssistant;
using System.Net.NetworkInformation;
using Microsoft.Office.Interop.PowerPoint;
using System.Security.Cryptography;
using HCWebP;
using System.Windows.Media.TextFormatting;
using System.Windows.Interop;
using DsScreenRecord;
using NewScreenTool;
#endregion

namespace RalvaRia
{
    /// <summary>
    /// EvreDorSchoolWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EvreDorSchoolWindow : System.Windows.Window, CalteLor.IUdpParamAnalysis
    {
        private void ProcessWebOpenCommand(string text)
        {
            try
            {
                // Without a successful login the method only logs and returns, but the finally
                // block below still clears the shared model and s_lock.
                if (!SystemConfigInfo.m_bLoginSuccess)
                {
                    InfoLog.write("", true);
                    return;
                }
                object result = null;
                string error = "";
                // The second segment of the split text (index 1) is Base64-decoded and
                // deserialized. A missing segment throws and is logged by the outer catch. The
                // method continues only when Serialize returns 1 and sets a non-null result.
                if (WebUtil.Serialize(StaticFunctionHelper.Base64ToStr(text.Split(new string[] { "" }, StringSplitOptions.None)[1]), typeof(FromWebModel), ref result, ref error) == 1 && result != null)
                {
                    s_webmodel.model = result as FromWebModel;
                    string ip = s_webmodel.model.Ip;
                    if (!ip.Equals(SystemConfigInfo.s_innet_server) && !SystemConfigInfo.s_innet_server.Contains(ip)
                        && !ip.Equals(SystemConfigInfo.s_outnet_server) && !SystemConfigInfo.s_outnet_server.Contains(ip))
                    {
                        new DsAlertWindow("", "", "").ShowDialog();
                        InfoLog.write("", true);
                        return;
                    }
                    // Both IDs are trimmed, so surrounding whitespace alone does not cause a
                    // mismatch and the alert.
                    if (!s_webmodel.model.Person_id.Trim().Equals(UserInfo.s_person_id.Trim()))
                    {
                        new DsAlertWindow("", "", "").ShowDialog();
                        InfoLog.write("" + s_webmodel.model.Person_id, true);
                        return;
                    }
                    // A download is attempted only when Url is non-null and non-empty, and a false
                    // result from DownFileFromWeb aborts the command. Several branches below
                    // append s_webmodel.savepath, which they read after this step.
                    if (s_webmodel.model.Url != null && !s_webmodel.model.Url.Equals("") && !DownFileFromWeb())
                    {
                        InfoLog.write("", true);
                        return;
                    }
                    // Errors raised while dispatching are logged with their stack trace here and
                    // do not reach the outer catch.
                    try
                    {
                        // Label picks the group, and Type (plus Format in the second group) picks
                        // the command string given to Analysis. When no branch matches, nothing is
                        // dispatched and the command ends silently.
                        if (s_webmodel.model.Label.Equals(""))
                        {
                            if (s_webmodel.model.Type.Equals(""))
                            {
                                Analysis("" + s_webmodel.savepath);
                            }
                            else if (s_webmodel.model.Type.Equals(""))
                            {
                                Analysis("");
                            }
                            else if (s_webmodel.model.Type.Equals(""))
                            {
                                Analysis("");
                            }
                            else if (s_webmodel.model.Type.Equals(""))
                            {
                                Analysis("" + s_webmodel.savepath);
                            }
                        }
                        else if (s_webmodel.model.Label.Equals(""))
                        {
                            if (s_webmodel.model.Format.Equals("") && s_webmodel.model.Type.Equals(""))
                            {
                                Analysis("");
                            }
                            else if (s_webmodel.model.Format.Equals("") && s_webmodel.model.Type.Equals(""))
                            {
                                Analysis("" + s_webmodel.savepath);
                            }
                            else if (s_webmodel.model.Format.Equals("") && s_webmodel.model.Type.Equals(""))
                            {
                                Analysis("" + s_webmodel.savepath);
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        InfoLog.write("" + ex.Message + "" + ex.StackTrace, true);
                    }
                }
            }
            catch (System.Exception ex)
            {
                InfoLog.write("" + ex.Message + "" + ex.Message, true);
            }
            finally
            {
                // Runs on every exit, including the early returns and both catches, so a later web
                // command starts with no stale model.
                s_webmodel.model = null;
                s_lock = false;
            }
        }

        private void ProcessBeginClassCommand(string text)
        {
            InfoLog.write("", true);
            _ = text.Split(new string[] { "" }, StringSplitOptions.None)[1];
            // A class is started only when the current class type is ClassEND and the user is
            // logged in; in every other case this handler just logs.
            if (StaticVariableEnum.ctClassType == ClassType.ClassEND && SystemConfigInfo.m_bLoginSuccess)
            {
                BeginSchoolAPI("", "");
            }
            InfoLog.write("", true);
        }

        private void ProcessShowWindowCommand(string text)
        {
            InfoLog.write("", true);
            // The product enum is switched whenever the segment matches, even without a login;
            // only the Show call depends on login.
            if (text.Split(new string[] { "" }, StringSplitOptions.None)[1].Equals(""))
            {
                StaticVariableEnum.app_product_enum = ProductName.EVREDORSCHOOL;
                if (SystemConfigInfo.m_bLoginSuccess)
                {
                    Show();
                }
            }
            InfoLog.write("", true);
        }

        /// <summary>
        /// Turns off PowerPoint alerts on the shared tab's PowerPoint application and passes its
        /// window handle to ToChange. Any exception is ignored.
        /// </summary>
        private static void SuppressPowerPointAlerts()
        {
            try
            {
                PelleMexWindow.tab.pptApp.DisplayAlerts = PpAlertLevel.ppAlertsNone;
                StaticFunctionHelper.ToChange((IntPtr)PelleMexWindow.tab.pptApp.HWND, true);
            }
            catch (System.Exception)
            {
            }
        }

        private static void StartPreLessonAssistantFromWeb()
        {
            try
            {
                // The model's Json is serialized to JSON and Base64-encoded before being handed
                // over, so the shared model must still be set when this runs. A null model throws
                // and is logged. The finally block then clears the model and s_lock, as
                // ProcessWebOpenCommand does.
                PreLessonAssistantHandler.StartPreLessonAssistant(StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(s_webmodel.model.Json)), "");
            }
            catch (System.Exception ex)
            {
                InfoLog.write("" + ex.Message + "" + ex.Message, true);
            }
            finally
            {
                s_webmodel.model = null;
                s_lock = false;
            }
        }

        private static void ShowAlertDialog(string message)
        {
            DsAlertWindow alert = new DsAlertWindow("", message, "");
            alert.ShowDialog();
        }

        private static void StopDownloadProgress(DownLoadWindow dlw)
        {
            dlw.m_progress.IsActive = false;
        }

        /// <summary>
        /// The title and link arrive Base64-encoded. An existing local file is opened through its
        /// archive streams; otherwise the viewer is pointed at the decoded link.
        /// </summary>
        private static void OpenResource3DView(string titleEncode, string fileID, string linkUrlEncode, string localFilePath)
        {
            try
            {
                string title = StaticFunctionHelper.Base64ToStr(titleEncode);
                if (File.Exists(localFilePath))
                {
                    InfoLog.write("" + title, true);
                    WelcomeWindow.streamHandle.ZipName = fileID + "";
                    // The archive password comes from RSA-decrypting the configured tool key with
                    // the private key and then AES-encoding the result.
                    string password = StaticFunctionHelper.AESEnCode(StaticFunctionHelper.RSADecrypt(StaticFunctionHelper.PrivateKey, SystemConfigInfo.s_DSToolPrivateKey));
                    if (StaticVariableEnum.dicStream != null)
                    {
                        // Streams from the previously opened resource are closed before the
                        // dictionary is replaced. A failure on one stream is logged, and the loop
                        // moves on to the rest.
                        foreach (KeyValuePair<string, Stream> item in StaticVariableEnum.dicStream)
                        {
                            try
                            {
                                item.Value.Close();
                                item.Value.Dispose();
                            }
                            catch (System.Exception ex)
                            {
                                InfoLog.write("" + ex.Message + "" + ex.StackTrace, true);
                            }
                        }
                        StaticVariableEnum.dicStream.Clear();
                        // Forces a full collection, waits for pending finalizers, then collects
                        // generation 1 again. This lets objects released by the clear be finalized
                        // before the new archive is opened.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        GC.Collect(1);
                    }
                    StaticVariableEnum.dicStream = StaticFunctionHelper.GetZipStream(localFilePath, password);
                    // ShowDialog blocks until the viewer closes, and the viewer is given
                    // LocalResourcesURL rather than the link.
                    new Window3DView() { strURL = StaticVariableEnum.LocalResourcesURL, strTitle = title }.ShowDialog();
                }
                else
                {
                    InfoLog.write("" + title, true);
                    string linkUrl = StaticFunctionHelper.Base64ToStr(linkUrlEncode);
                    new Window3DView() { strURL = linkUrl, strTitle = title }.ShowDialog();
                }
            }
            catch (System.Exception ex)
            {
                InfoLog.write("" + ex.Message + "" + ex.StackTrace, true);
            }
        }

        private void RunToolAfterDownload(DownMsg msg, string savefile)
        {
            // Sleeps the calling thread for 500 ms and then queues the launch on the UI
            // dispatcher. If this were called on the UI thread, the window would freeze for that
            // time.
            Thread.Sleep(500);
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => LaunchDownloadedTool(msg, savefile)));
        }

        private void LaunchDownloadedTool(DownMsg msg, string savefile)
        {
            InfoLog.write("", true);
            try
            {
                InfoLog.write("", true);
                // The tool path is built from s_Path. The content (save path joined with the file
                // name) is compressed into a parameter file, and that file's path is the tool's
                // only argument.
                string toolPath = SystemConfigInfo.s_Path + "";
                ProcessStartInfo startInfo = new ProcessStartInfo(toolPath);
                startInfo.FileName = toolPath;
                InfoLog.write("", true);
                string paramFile = Environment.GetEnvironmentVariable("") + "";
                string content = savefile + "" + msg.strfilename;
                startInfo.Arguments = paramFile;
                // A directory occupying the parameter file path is removed first so the file can
                // be written. Directory.Delete is non-recursive, so a non-empty directory throws
                // and the outer catch logs it.
                if (Directory.Exists(paramFile))
                {
                    Directory.Delete(paramFile);
                    InfoLog.write("" + paramFile, true);
                }
                StaticFunctionHelper.CompressString2File(content, paramFile);
                InfoLog.write("", true);
                Process process = new Process();
                process.StartInfo = startInfo;
                process.Start();
                // Because this runs through the dispatcher, WaitForExit blocks the UI thread until
                // the tool exits.
                process.WaitForExit();
                InfoLog.write("", true);
                try
                {
                    if (process != null)
                    {
                        process.Close();
                        process.Dispose();
                    }
                }
                catch
                {
                }
            }
            catch (System.Exception ex)
            {
                InfoLog.write("" + ex.Message, true);
            }
            finally
            {
                InfoLog.write("", true);
                // Cleared on success and on failure, so another tool can be opened afterwards.
                CalteLor.Hander.DSWJsEvent.bToolOpen = false;
                UpdateLayout();
                InfoLog.write("", true);
            }
        }

        private void SetQuestionButtonVisible(bool flag)
        {
            if (flag)
            {
                m_questionbtn.Visibility = Visibility.Visible;
                return;
            }
            // Hidden keeps the button's layout space, unlike Collapsed.
            m_questionbtn.Visibility = Visibility.Hidden;
        }

        private void HandleLoginTypeCommand(string type)
        {
            try
            {
                // The type is lowercased before comparing. A null type throws and is logged.
                if (type.ToLower().Equals(""))
                {
                    strLoginType = "";
                    Close();
                }
                // The two checks are separate ifs rather than else-if, so this one is still
                // evaluated after Close has been called above.
                if (type.ToLower().Equals(""))
                {
                    ChangeUserFromOutSide(true, true);
                }
            }
            catch (System.Exception ex)
            {
                InfoLog.write("" + ex.Message + "" + ex.StackTrace, true);
            }
        }
    }
}
