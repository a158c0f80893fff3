/*
 * Declares an empty internal Command class with no fields or methods.
 */
using System.Web.Script.Serialization;

namespace LessonPreparationToolAddIn.ObteRix
{
    class Command
    {
    }
}
