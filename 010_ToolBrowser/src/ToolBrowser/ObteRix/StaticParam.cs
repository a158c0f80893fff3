/*
 * Keeps mutable state shared across the whole process in static fields: an endpoint number, a
 * cookie string, slide width, height and scale, a list of BaseForm instances, and a user agent
 * read from language resources.
 */
namespace ToolBrowser.ObteRix
{
    using System.Resources;

    internal class StaticParam
    {
        public static int IEndPoint = 38321;
        public static string str_cookie = "";
        public static readonly string DefaultUserAgent;
        public static bool bUseObs = true;
        public static string strPreViewURL = "";
        public static Modle.BaseInfo baseInfo = null;
        public static System.Collections.Generic.List<BaseForm> baseForms = new System.Collections.Generic.List<BaseForm>();
        public static int SlideWidth = 720;
        public static int SlideHeight = 576;
        public static double s_scale = 1.0f;
        /// <summary>Storage folder of uploaded subject tools (SubjectToolEditForm), as HtmlToolForm names it.</summary>
        public static string str_global_folder = "datafile/";

        /// <summary>
        /// Runs once, before any member is first used, so the readonly DefaultUserAgent is fixed
        /// from the resource text from then on.
        /// </summary>
        static StaticParam()
        {
            DefaultUserAgent = LanguageHelper.GetResText("TE", "T2");
        }
    }
}
