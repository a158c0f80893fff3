using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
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
        // UploadClassInfo posts it to s_server + the statistics path through WebUtil.
        [Fact]
        public void ClassReportIsPostedToTheStatisticsPath()
        {
            using (var standIn = new StandInServer())
            {
                var log = standIn.Log;
                var window = (TeachingMainWindows)FormatterServices.GetUninitializedObject(typeof(TeachingMainWindows));
                typeof(TeachingMainWindows).GetMethod("UploadClassInfo", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(window, new object[] { "{\"class_id\":\"c1\",\"online_num\":3}" });
                // The stand-in logs a request once its answer has gone out.
                for (int i = 0; i < 50 && !log.ToString().Contains(UrlConfig.UrlDate.c_UrlDateStr); i++) System.Threading.Thread.Sleep(100);
                Assert.Contains("POST " + UrlConfig.UrlDate.c_UrlDateStr + " -> 200", log.ToString());
            }
        }
    }
}
