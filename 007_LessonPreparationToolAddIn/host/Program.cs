using System;
using LessonPreparationToolAddIn;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace AddInHost
{
    /// <summary>
    /// Loads the add-in as the host does: PowerPoint (the stand-in) with the deck given as argument
    /// open, then the VSTO calls Initialize, InitializeDataBindings and FinishInitialization (which
    /// raises Startup). Prints the ribbon tab the add-in built.
    /// </summary>
    class Program
    {
        /// <summary>The host's services: the add-in asks it for the Application.</summary>
        class HostServices : IServiceProvider
        {
            private readonly Application app;
            public HostServices(Application app) { this.app = app; }
            public object GetService(Type serviceType) { return serviceType == typeof(Application) ? app : null; }
        }

        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: AddInHost deck.pptx");
                return 1;
            }
            Application app = new Application();
            app.Presentations.Open(args[0]);
            HostServices services = new HostServices(app);
            IEntryPoint addin = new ThisAddIn(new Microsoft.Office.Tools.Factory(), services);
            addin.Initialize(services);
            addin.InitializeDataBindings();
            addin.FinishInitialization();

            Console.WriteLine("Ribbon tab: " + ThisAddIn.tab.Label);
            foreach (RibbonGroup group in ThisAddIn.tab.Groups)
            {
                Console.WriteLine("  group " + group.Label + (group.Visible ? "" : " (hidden)"));
                foreach (RibbonControl control in group.Items)
                    Console.WriteLine("    " + control.Label + (control.Visible ? "" : " (hidden)"));
            }
            return 0;
        }
    }
}
