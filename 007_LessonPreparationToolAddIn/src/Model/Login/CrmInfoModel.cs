/*
 * Maps a CRM info response for data-contract serialization into a tree: a success string and a
 * result_info, whose product_list holds ProductList entries, each with its own ssvt_list and
 * module_list. The serialized members are the private snake_case fields, so their names are the
 * wire keys, and the properties wrap them under capitalized names. Every field starts as "" or an
 * empty object or list when built with new, but deserialization skips those initializers, so
 * absent keys come back null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace LessonPreparationToolAddIn.Model.Login
{
    [DataContract]
    public class CrmInfoModel
    {
        [DataMember]
        private string success = "";
        public string Success
        {
            get { return success; }
            set { success = value; }
        }
        [DataMember]
        private ResultInfo result_info = new ResultInfo();
        public ResultInfo Result_info
        {
            get { return result_info; }
            set { result_info = value; }
        }
    }
    [DataContract]
    public class ResultInfo
    {
        /// <summary>
        /// Starts as an empty list, so a ResultInfo built with new can be enumerated without a null
        /// check; a deserialized one lacking product_list holds null here.
        /// </summary>
        [DataMember]
        private List<ProductList> product_list = new List<ProductList>();
        public List<ProductList> Product_list
        {
            get { return product_list; }
            set { product_list = value; }
        }
    }
    [DataContract]
    public class ProductList
    {
        [DataMember]
        private string product_name = "";
        public string Product_name
        {
            get { return product_name; }
            set { product_name = value; }
        }
        [DataMember]
        private string version_type_id = "";
        public string Version_type_id
        {
            get { return version_type_id; }
            set { version_type_id = value; }
        }
        [DataMember]
        private string product_id = "";
        public string Product_id
        {
            get { return product_id; }
            set { product_id = value; }
        }
        [DataMember]
        private List<SsvtList> ssvt_list = new List<SsvtList>();

        public List<SsvtList> Ssvt_list
        {
            get { return ssvt_list; }
            set { ssvt_list = value; }
        }
        [DataMember]
        private string class_limit = "";
        public string Class_limit
        {
            get { return class_limit; }
            set { class_limit = value; }
        }
        /// <summary>
        /// Serialized under the key sys_type but exposed by no property, so it is reachable only
        /// through serialization.
        /// </summary>
        [DataMember]
        private string sys_type = "";//服务器类型
        [DataMember]
        private List<ModuleList> module_list = new List<ModuleList>();
        public List<ModuleList> Module_list
        {
            get { return module_list; }
            set { module_list = value; }
        }

    }
    [DataContract]
    public class ModuleList
    {
        [DataMember]
        private string module_name = "";
        public string Module_name
        {
            get { return module_name; }
            set { module_name = value; }
        }
        [DataMember]
        private string module_id = "";
        public string Module_id
        {
            get { return module_id; }
            set { module_id = value; }
        }
    }
}
