namespace RalvaRia.SyreMex.Windows.InteractionWindow
{
    /// <summary>The question-bank page's bridge (registered on the embedded browser).</summary>
    public class SelectQuestionHandler
    {
    }
}
