/*
 * Passes tool-insertion calls on to whoever has subscribed: each public method raises its matching
 * event with the same arguments, and OwnerWindow only holds a form that code inside the assembly
 * sets.
 */
using System.Windows.Forms;
using System.Web;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace ToolBrowser.Hander
{
    public class SubjectToolHandler
    {
        private Form form_owner;
        public Form OwnerWindow { [MethodImpl(MethodImplOptions.NoInlining)] get { return form_owner; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { form_owner = value; } }

        public delegate void AddToolEvent(string xmldata, string pngdata, string urldata);
        public event AddToolEvent addhandler;

        public delegate void PptInsertToolEvent(string parambase64str);
        public event PptInsertToolEvent inserttoolhandler;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InsertToolFromJS(string xmldata, string pngdata, string urldata)
        {
            // The event is raised with no null check, so a subscriber must be attached first or
            // the call throws NullReferenceException; PptInsertTool below has the same
            // requirement.
            addhandler(xmldata, pngdata, urldata);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PptInsertTool(string parambase64str)
        {
            inserttoolhandler(parambase64str);
        }
    }
}
