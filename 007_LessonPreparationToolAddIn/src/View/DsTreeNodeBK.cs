/*
 * Plain tree node for a directory-like structure: six string fields plus a list of Structure
 * entries, all behind read-write properties. There is no constructor, so every member, the list
 * included, starts null.
 */
using System.Collections.Generic;

namespace LessonPreparationToolAddIn.View
{
    public class DsTreeNodeBK
    {
        private string structureId;//目录ID

        private string structureName;//目录名称

        private string parentId;//父级目录ID

        /// <summary>
        /// A string here while BaseStructure keeps has_children as a bool, so copying between the
        /// two needs a conversion such as bool.ToString().
        /// </summary>
        private string hasChildren;//是否有子节点

        private string level;//级次

        private string nodeType;//节点类型

        /// <summary>
        /// Null until assigned; callers must create it, e.g. Structure_List = new
        /// List&lt;Structure&gt;(), before adding entries.
        /// </summary>
        private List<Structure> structureList;

        public string Structure_id
        {
            get
            {
                return structureId;
            }

            set
            {
                structureId = value;
            }
        }

        public string Structure_name
        {
            get
            {
                return structureName;
            }

            set
            {
                structureName = value;
            }
        }

        public string Parent_id
        {
            get
            {
                return parentId;
            }

            set
            {
                parentId = value;
            }
        }

        public string Has_children
        {
            get
            {
                return hasChildren;
            }

            set
            {
                hasChildren = value;
            }
        }

        public string Level
        {
            get
            {
                return level;
            }

            set
            {
                level = value;
            }
        }

        public string Node_type
        {
            get
            {
                return nodeType;
            }

            set
            {
                nodeType = value;
            }
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, so additions through it change this node.
        /// </summary>
        public List<Structure> Structure_List
        {
            get
            {
                return structureList;
            }

            set
            {
                structureList = value;
            }
        }
    }
}
