/*
 * A ListBoxItem that keeps a class ID string beside its shown content, which serves as the class
 * name.
 */
using System.Windows.Controls;

namespace RalvaRia.SyreMex.Tool.CommonTools
{
    public class NewListBoxItem : ListBoxItem
    {
        private string classID;
        public string ClassID
        {
            get { return classID; }
            set { classID = value; }
        }
        public string ClassName
        {
            // ClassName reads and writes Content, so setting it changes the text the item shows.
            get { return this.Content.ToString(); }
            set { this.Content = value; }
        }
        public NewListBoxItem()
            : base()
        {
            // ClassID defaults to the text getLanguageText returns for this key.
            classID = DsLanguage.getIns().getLanguageText("所有班级", System.Windows.Application.Current);
        }
    }
}
