/*
 * Exposes AddInUtilities to COM only through IAddInUtilities; OpenL just shows a fixed message
 * box.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace LessonPreparationToolAddIn.ObteRix
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class AddInUtilities : IAddInUtilities
    {

        public void OpenL()
        {

            MessageBox.Show("11234568");
        }
    }
}
