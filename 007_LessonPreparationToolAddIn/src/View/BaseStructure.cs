/*
 * Holds one node of a structure tree for a data-contract serializer, and is the base of Structure,
 * which adds nothing. The DataMember attributes sit on the private fields, so their Name values
 * are the wire keys and the properties are plain accessors the serializer never sees.
 */
using System.Runtime.Serialization;

namespace LessonPreparationToolAddIn.View
{
    /// <summary>
    /// Renaming a property leaves the wire format unchanged, but changing a Name value stops it
    /// matching existing payloads.
    /// </summary>
    [DataContract]
    public class BaseStructure
    {
        #region 属性

        /// <summary>
        /// No constructor sets defaults, so any string member absent from a payload stays null.
        /// </summary>
        [DataMember(Name = "sort_id")]
        private string sort_id;

        [DataMember(Name = "parent_id")]
        private string parent_id;

        [DataMember(Name = "has_children")]
        private bool has_children;

        [DataMember(Name = "structure_name")]
        private string structure_name;

        [DataMember(Name = "structure_id")]
        private string structure_id;

        /// <summary>
        /// Kept as a string, so numeric use needs parsing, and a text comparison puts "10" before
        /// "9".
        /// </summary>
        [DataMember(Name = "level")]
        private string level;
#endregion

        #region 属性访问器

        public string SortId
        {
            get
            {
                return this.sort_id;
            }
            set
            {
                sort_id = value;
            }
        }

        public string ParentId
        {
            get
            {
                return this.parent_id;
            }
            set
            {
                parent_id = value;
            }
        }


        public bool HasChildren
        {
            get
            {
                return this.has_children;
            }
            set
            {
                has_children = value;
            }
        }

        public string StructureName
        {
            get
            {
                return this.structure_name;
            }
            set
            {
                structure_name = value;
            }
        }

        public string StructureId
        {
            get
            {
                return this.structure_id;
            }
            set
            {
                structure_id = value;
            }
        }


        public string Level
        {
            get
            {
                return this.level;
            }
            set
            {
                level = value;
            }
        }
        #endregion

    }
}
