/*
 * Drives a PowerPoint slideshow through Office interop and reports its progress over MQTT.
 * StartShowPPT has to run first: it borrows the application object held by PPTManager, attaches
 * the slide-change and show-end handlers, caches the active presentation, its slides and slide
 * count, and starts the show if none is running. The navigation methods and GetCurrentSlider then
 * act on the cached presentation's show window and swallow their exceptions, so before a start or
 * after the show closes they do nothing, and GetCurrentSlider gives 0. When a slide changes or the
 * show ends, the handlers publish JSON built by JSONTool to the topic named by the MQTT client ID.
 */
using RalvaRia.ObvoTor;
using RalvaRia.CalteLio.Tools.NetTools;
using RalvaRia.ObteRix;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Runtime.InteropServices;

namespace CalteLio.Tools.CommonTools
{
    internal class PPTTool
    {
        /// <summary>
        /// Shared instance; the event handlers read the slide position through it rather than
        /// through this.
        /// </summary>
        public static PPTTool m_PPTTool = new PPTTool();

        private Microsoft.Office.Interop.PowerPoint.Application m_pptApplication;

        private Presentation m_presentation;

        private Slides m_sliders;

        private Slide m_slide;

        /// <summary>
        /// Set by StartShowPPT and stays 0 until then, so CutPictureFromPPT rejects every range
        /// whose end is above 0 before a start.
        /// </summary>
        public int m_slidercount;

        /// <summary>
        /// Written only by CutPictureFromPPT when the requested end page is past the slide count.
        /// </summary>
        public string m_errormsg = "";

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags);

        [DllImport("user32.dll")]
        public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

        private void M_pptApplication_SlideShowNextClick(SlideShowWindow Wn, Microsoft.Office.Interop.PowerPoint.Effect nEffect)
        {
            Console.WriteLine("SlideShowNextClick");
        }

        private void M_pptApplication_SlideShowNextBuild(SlideShowWindow Wn)
        {
            Console.WriteLine("SlideShowNextBuild");
        }

        private void M_pptApplication_SlideShowOnNext(SlideShowWindow Wn)
        {
            Console.WriteLine("SlideShowOnNext");
        }

        private void M_pptApplication_SlideShowNextSlide(SlideShowWindow Wn)
        {
            Console.WriteLine("SlideShowNextSlide");
            // Publishes the new show position after each slide change, e.g. moving from slide 3 to
            // 4 sends GoToSlider("4").
            MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTool.m_staticmqtttool.m_clientID, CalteLio.Tools.NetTools.JSONTool.m_staticjsontool.GoToSlider(PPTTool.m_PPTTool.GetCurrentSlider().ToString()));
        }

        private void M_pptApplication_SlideShowOnPrevious(SlideShowWindow Wn)
        {
            Console.WriteLine("SlideShowOnPrevious");
            MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTool.m_staticmqtttool.m_clientID, CalteLio.Tools.NetTools.JSONTool.m_staticjsontool.GoToSlider(PPTTool.m_PPTTool.GetCurrentSlider().ToString()));
        }

        private void M_pptApplication_SlideShowEnd(Presentation Pres)
        {
            Console.WriteLine("SlideShowEnd");
            // Tells the MQTT topic that the show has finished.
            MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTool.m_staticmqtttool.m_clientID, CalteLio.Tools.NetTools.JSONTool.m_staticjsontool.ExitShowPPT());
        }

        private void M_pptApplication_SlideShowBegin(SlideShowWindow Wn)
        {
            Console.WriteLine("SlideShowBegin");
        }

        /// <summary>
        /// Takes the presentation open in the teaching window's PowerPoint (PPTManager) and runs its
        /// slideshow unless one is already running. False when there is no PowerPoint or no
        /// presentation, or the show cannot start.
        /// </summary>
        public bool StartShowPPT()
        {
            try
            {
                this.m_pptApplication = RalvaRia.SyreMex.Tool.CommonTools.PPTManager.m_staticpptmanager.m_pptapp;
                if (this.m_pptApplication == null)
                {
                    return false;
                }
                // Removing each handler before adding it keeps it attached once even when
                // StartShowPPT is called again; removing a handler that is not attached has no
                // effect.
                this.m_pptApplication.SlideShowBegin -= M_pptApplication_SlideShowBegin;
                this.m_pptApplication.SlideShowNextSlide -= M_pptApplication_SlideShowNextSlide;
                this.m_pptApplication.SlideShowEnd -= M_pptApplication_SlideShowEnd;
                this.m_pptApplication.SlideShowBegin += M_pptApplication_SlideShowBegin;
                this.m_pptApplication.SlideShowNextSlide += M_pptApplication_SlideShowNextSlide;
                this.m_pptApplication.SlideShowEnd += M_pptApplication_SlideShowEnd;
                // These cached objects are what every later navigation and export call works on.
                this.m_presentation = this.m_pptApplication.ActivePresentation;
                this.m_sliders = this.m_presentation.Slides;
                this.m_slidercount = this.m_sliders.Count;
                try
                {
                    // Throws when no show is running.
                    this.m_slide = this.m_presentation.SlideShowWindow.View.Slide;
                }
                catch (Exception)
                {
                    this.m_presentation.SlideShowSettings.Run();
                }
                return true;
            }
            catch (Exception ex)
            {
                InfoLog.write("StartShowPPT异常:" + ex.Message, true);
                return false;
            }
        }

        public void NextPage()
        {
            try
            {
                this.m_presentation.SlideShowWindow.View.Next();
            }
            catch (Exception)
            {
            }
        }

        public void LastPage()
        {
            try
            {
                this.m_presentation.SlideShowWindow.View.Previous();
            }
            catch (Exception)
            {
            }
        }

        public void ExitShowPPT()
        {
            try
            {
                this.m_presentation.SlideShowWindow.View.Exit();
            }
            catch (Exception value)
            {
                InfoLog.write("ExitShowPPT异常:" + value.Message, true);
            }
        }

        public void GoToSlider(string num)
        {
            try
            {
                int slideIndex = int.Parse(num);
                // A number that fails to parse or a slide index out of range throws and is
                // silently ignored; msoTrue is the ResetSlide argument.
                this.m_presentation.SlideShowWindow.View.GotoSlide(slideIndex, MsoTriState.msoTrue);
            }
            catch (Exception)
            {
            }
        }

        public void DoPrevious()
        {
            try
            {
                // With a single slide, nothing is done; LastPage makes the same Previous call
                // without this check.
                if (this.m_presentation.Slides.Count > 1)
                {
                    this.m_presentation.SlideShowWindow.View.Previous();
                }
            }
            catch (Exception)
            {
            }
        }

        public void DoNext()
        {
            try
            {
                this.m_presentation.SlideShowWindow.View.Next();
            }
            catch (Exception)
            {
            }
        }

        public bool CutPictureFromPPT(int startindex, int endindex)
        {
            bool result = false;
            bool result2;
            // Only the upper bound is checked against the cached count, e.g. with 10 slides,
            // endindex 11 fails here with the error message, while a start index below 1 fails
            // later inside the try and is logged.
            if (endindex > this.m_slidercount)
            {
                result = false;
                this.m_errormsg = "超出总页数";
                result2 = result;
            }
            else
            {
                try
                {
                    // Images go into a folder named by the download key under the show-window
                    // download path, created on first use.
                    if (!System.IO.Directory.Exists(SystemConfigInfo.s_showwindowdownpath + "/" + SystemConfigInfo.s_pptpicdownkey))
                    {
                        System.IO.Directory.CreateDirectory(SystemConfigInfo.s_showwindowdownpath + "/" + SystemConfigInfo.s_pptpicdownkey);
                    }
                    // Slide indices are 1-based and both ends are inclusive: startindex 3 and
                    // endindex 5 write 3.jpg, 4.jpg and 5.jpg at 260 by 150 pixels.
                    for (int i = startindex; i <= endindex; i++)
                    {
                        ((_Slide)this.m_presentation.Slides[i]).Export(string.Concat(new string[]
                        {
                            SystemConfigInfo.s_showwindowdownpath,
                            "/",
                            SystemConfigInfo.s_pptpicdownkey,
                            "/",
                            string.Format("{0}.jpg", i.ToString())
                        }), "JPG", 260, 150);
                    }
                    result = true;
                }
                catch (Exception ex)
                {
                    // An export that fails midway leaves the images already written in place and
                    // returns false.
                    InfoLog.write("从PPT中截图异常:" + ex.Message + "StackTrace:" + ex.StackTrace, true);
                    result = false;
                }
                result2 = result;
            }
            return result2;
        }

        public int GetCurrentSlider()
        {
            int result = 0;
            try
            {
                // Any failure, such as no running show or no presentation yet, leaves the result
                // at 0.
                result = this.m_presentation.SlideShowWindow.View.CurrentShowPosition;
            }
            catch (Exception)
            {
            }
            return result;
        }
    }
}
