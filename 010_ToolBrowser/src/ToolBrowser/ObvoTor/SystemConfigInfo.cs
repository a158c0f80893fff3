/*
 * Holds process-wide settings as mutable static fields that other code reads and writes: server
 * and login addresses, cloud-storage keys and paths, the subject list, picture limits and state
 * flags. ClearData resets the server, login, storage and interaction fields. It leaves the local
 * paths, the login and shutdown flags and the picture limits untouched.
 */
using log4net;
using System.Runtime.CompilerServices;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Web;
using System.Web.Script.Serialization;
using System.Windows.Forms;

using System.Management;

namespace ToolBrowser.ObvoTor
{
    public class SystemConfigInfo
    {
        public static string s_ver = "ver";
        public static string s_showVer = "showver";

        public static string s_server = "server.example";

        public static string s_AppDataPath = "";
        public static string s_Flag = "";
        public static string s_MaterialPath = "";
        public static string s_Path = "";
        public static string s_SubjectToolUrl = "";
        public static string s_prococol = "";
        public static string s_loginIp = "";
        public static string s_loginPort = "";

        public static string s_schoolServer = "";
        public static bool s_isCloud = false;
        public static bool s_isSchool = false;

        public static bool s_rememberpassword = false;
        public static bool s_autologin = false;

        public static bool s_bUseInner = true;

        public static string m_mac = string.Empty;

        public static string s_PhotoSavePath = "";

        public static string s_ConfigXmlPath = "";

        public static List<XD_Subject> s_CRM_XD_Subject = new List<XD_Subject>();

        public static bool s_bUseInteraction = false;
        public static bool s_bCanUseRobotPen = false; //是否可以使用笔尖作为鼠标

        public static string s_accesskey_id = "";
        public static string s_bucket_name = "";
        public static string s_oss_down_url = "";
        public static string s_oss_url = "";
        public static string s_resource_path = "resource";
        /// <summary>Path on the school server before s_resource_path (PLWJsEvent.DownFile).</summary>
        public static string s_mzresource_path = "/";
        public static string s_mqttserver_address = "203.0.113.1";
        /// <summary>
        /// Computed once at type initialization from the executable's folder, as m_sysupdatepath
        /// below is.
        /// </summary>
        public static string s_showwindowdownpath = Application.StartupPath + "\\showwindow";

        public static bool s_connectinteractser = false;
        public static string s_platShowVersion = string.Empty;

        public static string m_sysupdatepath = Application.StartupPath + "\\sysupdate";


		public static string s_innet_server = string.Empty;
		public static string s_outnet_server = string.Empty;

		/// <summary>
		/// One record per entry of s_CRM_XD_Subject. Because it is a value type, an element read
		/// from the list is a copy, and changing that copy leaves the list unchanged.
		/// </summary>
		public struct XD_Subject
        {
            public string xd_name;
            public string xd_id;
            public string xk_id;
            public string xk_name;
        }

		public static bool m_bLoginSuccess = false;
		public static bool m_bLastTimeIsSafeClosed = true;
		public static bool m_bMQTTServerSetUp = false;

        /// <summary>
        /// Each limit starts at 5, and ClearData does not reset it.
        /// </summary>
        public static int m_SharePicMaxNum = 5;
        public static int m_CollectPicMaxNum = 5;
        public static int m_SubjectiveMaxNum = 5;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearData()
		{		
			s_server = string.Empty;
			s_prococol = string.Empty;
			s_loginIp = string.Empty;
			s_loginPort = string.Empty;
			// The reset sets s_isCloud to true although its initializer is false, and s_server and
			// s_resource_path end empty rather than at their initial values.
			s_isCloud = true;
			s_isSchool = false;

			s_rememberpassword = false;
			s_autologin = false;

			s_bUseInner = true;

			// Empties the list in place, so any code holding a reference to it sees it empty.
			s_CRM_XD_Subject.RemoveRange(0, s_CRM_XD_Subject.Count);

			s_bUseInteraction = false;

			s_accesskey_id = string.Empty;
			s_bucket_name = string.Empty;
			s_oss_down_url = string.Empty;
			s_oss_url = string.Empty;
			s_resource_path = string.Empty;

			s_connectinteractser = false;
		}
    }
}
