/*
 * An empty internal class with no members or behavior.
 */
namespace RalvaRia.SyreMex.Windows.InteractionWindow.PaperPenClass
{
    class PaperPenClass
    {
    }
}
