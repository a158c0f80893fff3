/*
 * Forwards calls to subscribed handlers through events, and the two getter methods return the
 * string the handler produces; OwnerWindow just holds a form set from inside the assembly.
 */
using System.Windows.Forms;
using System.Web;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace ToolBrowser.Hander
{
    class TestHandle
    {
        private Form form_owner;
        public Form OwnerWindow { [MethodImpl(MethodImplOptions.NoInlining)] get { return form_owner; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { form_owner = value; } }

        public delegate void AddTestEvent(string questionData);
        public event AddTestEvent addTesthandler;

        public delegate string DGetWidthAndHight();
        public event DGetWidthAndHight GetWidthAndHightHandle;

        public delegate string DSetQuesNum(string quesNum,string zg);
        public event DSetQuesNum SetQuesNumHandle;

        public delegate string DGetManageAnwsInfo();
        public event DGetManageAnwsInfo GetManageAnwsInfoHandle;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InsertTestFromJS(string questionData)
        {
            // Needs a subscriber, as GetWidthAndHight and GetManageAnwsInfo also do, because with
            // none attached the invocation throws NullReferenceException.
            addTesthandler(questionData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetWidthAndHight()
        {
            // When several handlers are subscribed, only the last handler's return value comes
            // back.
            return GetWidthAndHightHandle();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetQuesNum(string quesNum,string zg)
        {
            // This is the only method that tolerates a missing handler: with none it does nothing,
            // and the handler's returned string is discarded.
            if (SetQuesNumHandle != null)
            {
                SetQuesNumHandle(quesNum,zg);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetManageAnwsInfo()
        {
            return GetManageAnwsInfoHandle();
        }

    }
}
