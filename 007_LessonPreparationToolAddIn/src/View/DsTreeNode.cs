/*
 * Plain tree-node record of six strings behind properties, with no data-contract attributes and no
 * constructor, so every field is null until assigned.
 */
namespace LessonPreparationToolAddIn.View
{
    public class DsTreeNode
    {
        private string schemeId;//阶段方案ID

        private string parentId;//上级节点ID

        private string nodeId;//节点ID

        private string nodeName;//节点名称

        /// <summary>
        /// Held as a string rather than bool, and nothing here fixes the spelling for true, so code
        /// that writes and reads the node must agree on the text.
        /// </summary>
        private string isParent;//是否为父级节点

        private string structureCode;//结构码

        /// <summary>
        /// Wraps schemeId under a differently shaped name, so a search for SchemeId will not reach
        /// this accessor.
        /// </summary>
        public string TreeNode_Scheme_id
        {
            get
            {
                return schemeId;
            }

            set
            {
                schemeId = value;
            }
        }

        public string ParentID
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

        public string ID
        {
            get
            {
                return nodeId;
            }

            set
            {
                nodeId = value;
            }
        }

        public string Name
        {
            get
            {
                return nodeName;
            }

            set
            {
                nodeName = value;
            }
        }

        public string IsParent
        {
            get
            {
                return isParent;
            }

            set
            {
                isParent = value;
            }
        }

        public string Structure_code
        {
            get
            {
                return structureCode;
            }

            set
            {
                structureCode = value;
            }
        }
    }
}
