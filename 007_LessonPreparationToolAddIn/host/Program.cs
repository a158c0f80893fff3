using System;
using System.Threading;
using LessonPreparationToolAddIn;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace AddInHost
{
    /// <summary>
    /// Loads the add-in as the host does: PowerPoint (the stand-in) with the deck given as argument
    /// open, then the VSTO calls Initialize, InitializeDataBindings and FinishInitialization (which
    /// raises Startup). Then it stays up as PowerPoint does and takes its user's actions, one line
    /// each, from the console: clicking a ribbon control by its label, selecting a slide, the
    /// slide-show buttons, and closing (the add-in's Shutdown). The add-in's log goes to the console.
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

        const string Commands = "commands: ribbon | click LABEL | select N | show | next | prev | goto N | end | shapes | quit";

        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: AddInHost deck.pptx");
                return 1;
            }
            log4net.Config.BasicConfigurator.Configure();
            Application app = new Application();
            app.Presentations.Open(args[0]);
            HostServices services = new HostServices(app);
            IEntryPoint addin = new ThisAddIn(new Microsoft.Office.Tools.Factory(), services);
            addin.Initialize(services);
            addin.InitializeDataBindings();
            addin.FinishInitialization();
            PrintRibbon();
            Console.WriteLine(Commands);

            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                string[] cmd = line.Trim().Split(new[] { ' ' }, 2);
                try
                {
                    switch (cmd[0])
                    {
                        case "": break;
                        case "ribbon": PrintRibbon(); break;
                        case "click" when cmd.Length > 1: Click(cmd[1]); break;
                        case "select" when cmd.Length > 1: app.ActivePresentation.Slides[int.Parse(cmd[1])].Select(); break;
                        case "show": app.ActivePresentation.BeginSlideShow(); break;
                        case "next": app.ActivePresentation.SlideShowWindow.View.Next(); break;
                        case "prev": app.ActivePresentation.SlideShowWindow.View.Previous(); break;
                        case "goto" when cmd.Length > 1: app.ActivePresentation.SlideShowWindow.View.GotoSlide(int.Parse(cmd[1])); break;
                        case "end": app.ActivePresentation.SlideShowWindow.View.Exit(); break;
                        case "shapes": PrintShapes(app.ActivePresentation); break;
                        default: Console.WriteLine(Commands); break;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(line + ": " + e.Message);
                }
            }
            addin.OnShutdown();
            return 0;
        }

        static void PrintRibbon()
        {
            Console.WriteLine("Ribbon tab: " + ThisAddIn.tab.Label);
            foreach (RibbonGroup group in ThisAddIn.tab.Groups)
            {
                Console.WriteLine("  group " + group.Label + (group.Visible ? "" : " (hidden)"));
                foreach (RibbonControl control in group.Items)
                    Console.WriteLine("    " + control.Label + (control.Visible ? "" : " (hidden)"));
            }
        }

        /// <summary>
        /// Clicks the first shown ribbon control with that label, on a UI thread of its own as the
        /// ribbon's would be; a handler that opens a window leaves it open and the host carries on
        /// after 5 seconds.
        /// </summary>
        static void Click(string label)
        {
            RibbonControlItem found = null;
            foreach (RibbonGroup group in ThisAddIn.tab.Groups)
                foreach (RibbonControl control in group.Items)
                    if (found == null && group.Visible && control.Visible && control.Label == label) found = (RibbonControlItem)control;
            if (found == null)
            {
                Console.WriteLine("no shown ribbon control " + label);
                return;
            }
            Thread ui = new Thread(() =>
            {
                try { found.PerformClick(); }
                catch (Exception e) { Console.WriteLine("click " + label + ": " + e.GetType().Name + ": " + e.Message); }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            if (!ui.Join(5000)) Console.WriteLine("click " + label + ": its window is still open");
        }

        static void PrintShapes(Presentation deck)
        {
            foreach (Slide slide in deck.Slides)
            {
                Console.WriteLine("slide " + slide.SlideIndex + " (" + deck.PageSetup.SlideWidth + "x" + deck.PageSetup.SlideHeight + ")");
                foreach (Shape shape in slide.Shapes)
                    Console.WriteLine("  " + shape.Name + " " + shape.Type + " at " + shape.Left + "," + shape.Top + " size " + shape.Width + "x" + shape.Height
                        + " link " + shape.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address);
            }
        }
    }
}
