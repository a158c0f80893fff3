using System;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json.Linq;
using RalvaRia.ObvoTor;
using RalvaRia.SyreMex.Windows;
using Xunit;

namespace RalvaRia.Tests
{
    /// <summary>
    /// The class report the teaching window (SyreMex/Windows) posts, run through the window's own
    /// UploadClassInfo (TeachingMainWindows.7) against stubs/PlatformServer on 127.0.0.1. The window
    /// is WPF: it is made without its constructor, its fields typed with the WPF look-alikes.
    /// </summary>
    public class TeachingWindowTests
    {
        // The report timer hands the serialized report to UploadClassInfo on a thread of its own;
        // UploadClassInfo posts it to s_server + the statistics path through WebUtil. The stand-in
        // keeps the class_id of each report and answers a report with how many it keeps.
        [Fact]
        public void ClassReportIsPostedToTheStatisticsPath()
        {
            using (new StandInServer())
            {
                int before = ReportedClasses();
                var window = (TeachingMainWindows)FormatterServices.GetUninitializedObject(typeof(TeachingMainWindows));
                typeof(TeachingMainWindows).GetMethod("UploadClassInfo", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(window, new object[] { "{\"class_id\":\"" + Guid.NewGuid().ToString("N") + "\",\"online_num\":3}" });
                Assert.Equal(before + 1, ReportedClasses());
            }
        }

        /// <summary>How many classes the stand-in keeps a report for, as it answers a report of class "probe".</summary>
        static int ReportedClasses()
        {
            using (var web = new WebClient())
                return (int)JObject.Parse(web.UploadString(SystemConfigInfo.s_server + UrlConfig.UrlDate.c_UrlDateStr, "{\"class_id\":\"probe\"}"))["count"];
        }
    }
}
