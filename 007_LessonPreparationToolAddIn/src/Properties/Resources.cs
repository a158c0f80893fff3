using System.Drawing;

namespace LessonPreparationToolAddIn.Properties
{
    /// <summary>
    /// The add-in's images (the icons AddResourceControl draws a resource's caption on, and the
    /// default teacher photo). Each is a blank 64x64 placeholder.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap Blank() { return new Bitmap(64, 64); }

        internal static Bitmap defaultPhoto { get { return Blank(); } }
        internal static Bitmap dspl_insert_3d { get { return Blank(); } }
        internal static Bitmap dspl_insert_Excel { get { return Blank(); } }
        internal static Bitmap dspl_insert_HTML { get { return Blank(); } }
        internal static Bitmap dspl_insert_Que { get { return Blank(); } }
        internal static Bitmap dspl_insert_SWF { get { return Blank(); } }
        internal static Bitmap dspl_insert_exe { get { return Blank(); } }
        internal static Bitmap dspl_insert_qt { get { return Blank(); } }
        internal static Bitmap dspl_insert_txt { get { return Blank(); } }
        internal static Bitmap dspl_insert_url { get { return Blank(); } }
        internal static Bitmap dspl_insert_word { get { return Blank(); } }
        internal static Bitmap dspl_insert_zip { get { return Blank(); } }
        internal static Bitmap dspl_subjecttools { get { return Blank(); } }
    }
}
