using System;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using Newtonsoft.Json.Linq;
using RalvaRia.ObvoTor;
using RalvaRia.SyreMex.Windows;
using Xunit;

namespace RalvaRia.Tests
{
    /// <summary>
    /// The class report the teaching window (SyreMex/Windows) posts, run through the window's own
    /// UploadClassInfo (TeachingMainWindows.ClassState) against stubs/PlatformServer on 127.0.0.1. The window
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

        // The add-in's page messages reach SlideShowNextClick (TeachingMainWindows.Ink), which keeps
        // each slide's ink; the deck has 3 slides (StartWindow sized the store for them).
        static TeachingMainWindows ShowOnSlide(int slide, InkCanvas canvas)
        {
            var window = (TeachingMainWindows)FormatterServices.GetUninitializedObject(typeof(TeachingMainWindows));
            typeof(TeachingMainWindows).GetField("m_inkcanvas", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(window, canvas);
            typeof(TeachingMainWindows).GetField("m_strokesarray", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(window, new StrokeCollection[3]);
            typeof(TeachingMainWindows).GetField("m_PageCurrent", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(window, slide);
            return window;
        }

        // Ink drawn on slide 1 is there again after a visit to slide 2, which was never shown before.
        [Fact]
        public void InkOfASlideComesBackAfterANewSlide()
        {
            var canvas = new InkCanvas();
            TeachingMainWindows window = ShowOnSlide(1, canvas);
            canvas.Strokes.Add(new Stroke(new StylusPointCollection { new StylusPoint(5, 7) }));
            window.SlideShowNextClick(2, 3);
            Assert.Empty(canvas.Strokes);
            window.SlideShowNextClick(1, 3);
            Assert.Single(canvas.Strokes);
        }

        // Ink drawn on the last slide is there again when the teacher comes back to it.
        [Fact]
        public void InkOfTheLastSlideComesBack()
        {
            var canvas = new InkCanvas();
            TeachingMainWindows window = ShowOnSlide(1, canvas);
            window.SlideShowNextClick(3, 3);
            canvas.Strokes.Add(new Stroke(new StylusPointCollection { new StylusPoint(5, 7) }));
            window.SlideShowNextClick(1, 3);
            window.SlideShowNextClick(3, 3);
            Assert.Single(canvas.Strokes);
        }

        /// <summary>How many classes the stand-in keeps a report for, as it answers a report of class "probe".</summary>
        static int ReportedClasses()
        {
            using (var web = new WebClient())
                return (int)JObject.Parse(web.UploadString(SystemConfigInfo.s_server + UrlConfig.UrlDate.c_UrlDateStr, "{\"class_id\":\"probe\"}"))["count"];
        }
    }
}
