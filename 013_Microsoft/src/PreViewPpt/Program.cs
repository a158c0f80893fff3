/*
 * Opens the presentation named by the first command-line argument in PowerPoint and starts its
 * slide show, logging each step through InfoLog. The PowerPoint Application comes from GetObject,
 * or is created from a fixed CLSID when that call returns null.
 */
using System;
using Microsoft.Office.Core;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.PowerPoint;
using DrasaNix.Utils;
using Ppt = Microsoft.Office.Interop.PowerPoint.Application;


namespace PreViewPpt
{
    class Program
    {
      static Microsoft.Office.Interop.PowerPoint.Application app;
        static void Main(string[] args)
        {
            try
            {
                var appName = "PowerPoint.Application";
                object objApp = Microsoft.VisualBasic.Interaction.GetObject("", appName);               
                DrasaNix.Utils.InfoLog.Write("Main进来");
                if (objApp == null)//如果返回空表示没有启动
                {
                    app = (Microsoft.Office.Interop.PowerPoint.Application)System.Activator.CreateInstance(System.Type.GetTypeFromCLSID(new System.Guid("91493441-5A91-11CF-8700-00AA0060263B")));
                }
                else//启动
                {
                    app = (Microsoft.Office.Interop.PowerPoint.Application)objApp;
                }
                // With no arguments, args[0] throws IndexOutOfRangeException, and the catch below
                // only logs it.
                DrasaNix.Utils.InfoLog.Write("文件路径" + args[0]);
                // The file is opened read-only, untitled and without a document window.
                Microsoft.Office.Interop.PowerPoint.Presentation presentation = app.Presentations.Open(args[0], Microsoft.Office.Core.MsoTriState.msoTrue, Microsoft.Office.Core.MsoTriState.msoTrue, MsoTriState.msoFalse);

                presentation.SlideShowSettings.Run();
                DrasaNix.Utils.InfoLog.Write("Main结束");
            }
            catch (Exception ex)
            {
                // This call omits the force flag, so the error is dropped whenever Debugflag is
                // not "1".
                DrasaNix.Utils.InfoLog.Write("异常信息：" + ex.Message);
            }
        }
    }
}
