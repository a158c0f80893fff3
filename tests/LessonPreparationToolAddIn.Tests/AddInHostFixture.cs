using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using LessonPreparationToolAddIn.UDPHandler;
using LessonPreparationToolAddIn.UDPHandler.UDPProtocol;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace LessonPreparationToolAddIn.Tests
{
    /// <summary>
    /// The stand-in PowerPoint with a five-slide 16:9 deck open and the add-in started as the host
    /// starts it; disposing closes the add-in's UDP port (38321).
    /// </summary>
    public class AddInHostFixture : IServiceProvider, IDisposable
    {
        public readonly Application App = new Application();
        public readonly Presentation Deck;
        readonly string deck = Path.Combine(Path.GetTempPath(), "addin007-" + Guid.NewGuid().ToString("N") + ".pptx");

        public AddInHostFixture()
        {
            using (ZipArchive zip = ZipFile.Open(deck, ZipArchiveMode.Create))
            {
                using (StreamWriter w = new StreamWriter(zip.CreateEntry("ppt/presentation.xml").Open()))
                    w.Write("<p:presentation xmlns:p=\"http://schemas.openxmlformats.org/presentationml/2006/main\"><p:sldSz cx=\"12192000\" cy=\"6858000\"/></p:presentation>");
                for (int i = 1; i <= 5; i++) zip.CreateEntry("ppt/slides/slide" + i + ".xml");
            }
            Deck = App.Presentations.Open(deck);
            IEntryPoint addin = new ThisAddIn(new Microsoft.Office.Tools.Factory(), this);
            addin.Initialize(this);
            addin.InitializeDataBindings();
            addin.FinishInitialization();
            Wait(() => DsUdpSend.m_DsUdpSend != null && DsUdpReceive.m_DsUdpReceive != null);
        }

        public object GetService(Type serviceType) { return serviceType == typeof(Application) ? App : null; }

        public static bool Wait(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(50);
            return done();
        }

        public void Dispose()
        {
            PreLessonAssistantHandler.UnstallUdp();
            File.Delete(deck);
        }
    }
}
