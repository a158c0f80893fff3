/*
 * Builds an upload from a command string. It takes a local file path out of the text, stores it in
 * the shared model's JSON and extends the resource id. It then serializes that JSON to base64 and
 * passes path and payload to the owning window's BeginSchoolAPI. The two methods differ only in
 * the suffix added to the resource id, and the second also adds the model's Res_format. Both null
 * s_webmodel.model and reset s_lock when done, so the model must be filled again before each call.
 */
using Lierda.WPFHelper;
using System;
using System.Windows;
using RalvaRia.CalteLor;
using RalvaRia.ObteRix;
using MahApps.Metro.Controls;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Pri.LongPath;
using Newtonsoft.Json;
using CefSharp;
using System.Runtime.CompilerServices;
using AxShockwaveFlashObjects;
using System.Windows.Forms.Integration;
using System.Net.Sockets;
using System.Management;
using System.Windows.Input.StylusPlugIns;
using LiveCharts.Defaults;
using LiveCharts;
using System.Windows.Resources;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using QRCoder;
using System.Drawing.Imaging;
using System.Web;
using log4net.Repository.Hierarchy;
using Microsoft.Win32;

namespace RalvaRia
{
    /// <summary>
    /// DSIdealSchoolWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EvreDorSchoolWindow : Window, IUdpParamAnalysis
    {
        private sealed partial class UploadContext
        {
            /// <summary>
            /// Command text; the path is the segment after the first separator, up to any second
            /// one, e.g. "x&lt;sep&gt;C:\a.doc" gives "C:\a.doc".
            /// </summary>
            public string text;

            /// <summary>
            /// Window whose BeginSchoolAPI receives the path and payload.
            /// </summary>
            public EvreDorSchoolWindow owner;

            internal void UploadConvertedDocument()
            {
                try
                {
                    // If the separator is missing, Split returns one element and [1] throws; the
                    // catch logs it and finally still clears the model.
                    string localFilePath = text.Split(new string[] { RalvaRia.ObteRix.EnumResClass.CentricbarConstant.dsdocCmdPath.KX0HrYNeb(263396) }, StringSplitOptions.None)[1];
                    s_webmodel.model.Json.Localfilepath = localFilePath;
                    // The += appends to the id already in the model, so a suffix would pile up if
                    // the same model were sent twice; finally nulls it to prevent that.
                    s_webmodel.model.Json.Resourceid += RalvaRia.ObteRix.EnumResClass.CentricbarConstant.dsdocCmdPath.KX0HrYNeb(13958);

                    //获取json数据
                    string base64 = RalvaRia.ObteRix.StaticFunctionHelper.strTobase64(RalvaRia.ObteRix.StaticFunctionHelper.ObjectToJson(s_webmodel.model.Json));
                    //开始学校api上传
                    owner.BeginSchoolAPI(localFilePath, base64);
                }
                catch (Exception ex)
                {
                    RalvaRia.ObteRix.InfoLog.write(RalvaRia.ObteRix.EnumResClass.CentricbarConstant.dsdocCmdPath.KX0HrYNeb(21180) + ex.Message + RalvaRia.ObteRix.EnumResClass.CentricbarConstant.dsdocCmdPath.KX0HrYNeb(21230) + ex.Message, true);
                }
                finally
                {
                    // Runs on success and on failure alike, so each model is used for one upload
                    // and s_lock is released either way.
                    s_webmodel.model = null;

                    s_lock = false;
                }
            }

            internal void UploadWithResFormat()
            {
                try
                {
                    string localFilePath = text.Split(new string[] { RalvaRia.ObteRix.EnumResClass.CentricbarConstant.dsdocCmdPath.KX0HrYNeb(263396) }, StringSplitOptions.None)[1];
                    s_webmodel.model.Json.Localfilepath = localFilePath;
                    // Same steps as UploadConvertedDocument, but the suffix is followed by the
                    // model's Res_format.
                    s_webmodel.model.Json.Resourceid += RalvaRia.ObteRix.EnumResClass.CentricbarConstant.dsdocCmdPath.KX0HrYNeb(16832) + s_webmodel.model.Res_format;

                    //获取json数据
                    string base64 = RalvaRia.ObteRix.StaticFunctionHelper.strTobase64(RalvaRia.ObteRix.StaticFunctionHelper.ObjectToJson(s_webmodel.model.Json));
                    //开始学校api上传
                    owner.BeginSchoolAPI(localFilePath, base64);
                }
                catch (Exception ex)
                {
                    RalvaRia.ObteRix.InfoLog.write(RalvaRia.ObteRix.EnumResClass.CentricbarConstant.dsdocCmdPath.KX0HrYNeb(21180) + ex.Message + RalvaRia.ObteRix.EnumResClass.CentricbarConstant.dsdocCmdPath.KX0HrYNeb(21230) + ex.Message, true);
                }
                finally
                {
                    // Same cleanup as UploadConvertedDocument; a second call without a new model
                    // throws on the null model and is only logged.
                    s_webmodel.model = null;

                    s_lock = false;
                }
            }
        }
    }
}
