using System.CodeDom;
using LessonPreparationToolAddIn.net;
namespace LessonPreparationToolAddIn.Model
{
    /// <summary>
    /// This class declares no members.
    /// </summary>
    public class ObjectClass
    {
    }
}
