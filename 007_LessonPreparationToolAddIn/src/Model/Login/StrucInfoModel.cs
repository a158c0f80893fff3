/*
 * Models a two-level tree: StrucInfoModel holds a success string and a list of Section, and each
 * Section holds its own list of Structure nodes. Section and Structure repeat the same node fields
 * (ids, parent id, level, sort id, has-children value, name), all kept as strings, so any numeric
 * or boolean meaning must be parsed by the caller. Only the private [DataMember] fields are
 * serialized, under their own names.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LessonPreparationToolAddIn.Model.Login
{
    [DataContract]
    public class StrucInfoModel
    {
        [DataMember]
        private string success;
        /// <summary>
        /// new gives an empty list, but input without section_list leaves it null because a data
        /// contract serializer skips the constructor, so check for null before iterating.
        /// </summary>
        [DataMember]
        private List<Section> section_list;

        public string Success
        {
            get { return success; }
            set { success = value; }
        }

        public List<Section> Section_list
        {
            get { return section_list; }
            set { section_list = value; }
        }

        public StrucInfoModel()
        {
            success = "";
            section_list = new List<Section>();
        }
    }

    [DataContract]
    public class Section
    {
        /// <summary>
        /// Text, not a bool; in the object graph the nesting comes from structure_list, not from
        /// this value.
        /// </summary>
        [DataMember]
        private string has_children;

        public string Has_children
        {
            get { return has_children; }
            set { has_children = value; }
        }

        [DataMember]
        private string parent_id;

        public string Parent_id
        {
            get { return parent_id; }
            set { parent_id = value; }
        }
        /// <summary>
        /// Held as a string, so ordering by it as text would put "10" before "9"; parse it first
        /// for numeric order.
        /// </summary>
        [DataMember]
        private string sort_id;

        public string Sort_id
        {
            get { return sort_id; }
            set { sort_id = value; }
        }

        /// <summary>
        /// Children of this section; Structure has no list of its own, so the object tree stops at
        /// this second level.
        /// </summary>
        [DataMember]
        private List<Structure> structure_list;

        public List<Structure> Structure_list
        {
            get { return structure_list; }
            set { structure_list = value; }
        }

        [DataMember]
        private string structure_id;

        public string Structure_id
        {
            get { return structure_id; }
            set { structure_id = value; }
        }

        [DataMember]
        private string level;

        public string Level
        {
            get { return level; }
            set { level = value; }
        }

        [DataMember]
        private string structure_name;

        public string Structure_name
        {
            get { return structure_name; }
            set { structure_name = value; }
        }


        /// <summary>
        /// Every string starts as "" and structure_list as an empty list, so a section built with
        /// new has no nulls.
        /// </summary>
        public Section()
        {
            has_children = "";
            parent_id = "";
            sort_id = "";
            structure_list = new List<Structure>();
            structure_id = "";
            level = "";
            structure_name = "";
        }
    }
    [DataContract]
    public class Structure
    {
        [DataMember]
        private string parent_id;

        public string Parent_id
        {
            get { return parent_id; }
            set { parent_id = value; }
        }

        [DataMember]
        private string level;

        public string Level
        {
            get { return level; }
            set { level = value; }
        }

        [DataMember]
        private string has_children;

        public string Has_children
        {
            get { return has_children; }
            set { has_children = value; }
        }

        [DataMember]
        private string sort_id;

        public string Sort_id
        {
            get { return sort_id; }
            set { sort_id = value; }
        }

        [DataMember]
        private string structure_id;

        public string Structure_id
        {
            get { return structure_id; }
            set { structure_id = value; }
        }

        [DataMember]
        private string structure_name;

        public string Structure_name
        {
            get { return structure_name; }
            set { structure_name = value; }
        }

        /// <summary>
        /// Sets all six strings to ""; Structure has no collection to create.
        /// </summary>
        public Structure()
        {
            parent_id = "";
            level = "";
            has_children = "";
            sort_id = "";
            structure_id = "";
            structure_name = "";
        }
    }
}
