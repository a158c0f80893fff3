/*
 * Declares an empty public class with no members.
 */
using System.CodeDom;
namespace LessonPreparationToolAddIn.Model
{
    public class ObjectClass
    {
    }
}
