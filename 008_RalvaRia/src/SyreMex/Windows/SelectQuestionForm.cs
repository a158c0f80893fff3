namespace RalvaRia.SyreMex
{
    /// <summary>
    /// The WinForms twin of the question-bank picker (SelectQuestionWindow), used when the
    /// program runs its windows as forms.
    /// </summary>
    public class SelectQuestionForm : System.Windows.Forms.Form
    {
        public void HideWindow()
        {
            Hide();
        }
    }
}
