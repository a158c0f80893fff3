using System.Windows.Controls;

namespace RalvaRia.SyreMex.Tool.CommonTools
{
    /// <summary>A link to one student's answer picture: its text, the student, the picture id and address.</summary>
    public class TextHyperLink : TextBlock
    {
        public string name;
        public string picture_id;
        public string url;
    }
}
