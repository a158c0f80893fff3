/*
 * Concrete node type; every serialized member comes from BaseStructure.
 */
using System.Runtime.Serialization;

namespace LessonPreparationToolAddIn.View
{
    [DataContract]
    public class Structure : BaseStructure
    {
        public Structure():base()
        {
        }
    }
}
