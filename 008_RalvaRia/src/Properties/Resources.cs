using System.Drawing;

namespace RalvaRia.Properties
{
    /// <summary>
    /// The program's embedded resources. Each picture is a blank
    /// placeholder of the size the toolbar icons use. The two texts are the pen-hint message box's.
    /// </summary>
    internal static class Resources
    {
        public static string BrushHintStr { get { return "BrushHintStr"; } }
        public static string TipStr { get { return "TipStr"; } }

        public static Bitmap defaultPhoto { get { return Blank(); } }
        public static Bitmap btn_help { get { return Blank(); } }
        public static Bitmap dspl_close_normal1 { get { return Blank(); } }
        public static Bitmap dspl_subjecttools { get { return Blank(); } }
        public static Bitmap dspl_insert_exe { get { return Blank(); } }
        public static Bitmap dspl_insert_word { get { return Blank(); } }
        public static Bitmap dspl_insert_url { get { return Blank(); } }
        public static Bitmap dspl_insert_Excel { get { return Blank(); } }
        public static Bitmap dspl_insert_txt { get { return Blank(); } }
        public static Bitmap dspl_insert_qt { get { return Blank(); } }
        public static Bitmap dspl_insert_zip { get { return Blank(); } }
        public static Bitmap dspl_insert_SWF { get { return Blank(); } }
        public static Bitmap dspl_insert_3d { get { return Blank(); } }
        public static Bitmap dspl_insert_Que { get { return Blank(); } }
        public static Bitmap dspl_insert_HTML { get { return Blank(); } }
        public static Bitmap score1 { get { return Blank(); } }
        public static Bitmap score2 { get { return Blank(); } }
        public static Bitmap score3 { get { return Blank(); } }
        public static Bitmap score4 { get { return Blank(); } }
        public static Bitmap score5 { get { return Blank(); } }

        private static Bitmap Blank()
        {
            return new Bitmap(32, 32);
        }
    }
}
