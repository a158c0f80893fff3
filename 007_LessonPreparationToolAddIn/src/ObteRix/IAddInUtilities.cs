using System.Runtime.InteropServices;

namespace LessonPreparationToolAddIn.ObteRix
{
    /// <summary>The COM interface of the add-in's automation object (AddInUtilities).</summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAddInUtilities
    {
        void OpenL();
    }
}
