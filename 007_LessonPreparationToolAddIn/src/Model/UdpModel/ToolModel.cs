
/*
 * Holds one lesson-preparation tool's name, ids, editor type, file name and URL in public fields.
 */
namespace LessonPreparationToolAddIn.Model.UdpModel
{
    public class ToolModel
    {
        public string toolname;//备课分类icon的name
        public string toolid;//备课分类icon的id
        public string file_id;//备课分类icon的文件id
        public string editor_type;//备课分类的工具类型
        public string fullname;//备课分类icon的文件名
        public string url;//备课分类icon的文件url
        public string toolpath;

        /// <summary>
        /// Sets every field except toolpath to ""; toolpath stays null until assigned.
        /// </summary>
        public ToolModel()
        {
            toolname = "";
            toolid = "";
            file_id = "";
            editor_type = "";
            fullname = "";
            url = "";
        }
    }
}
