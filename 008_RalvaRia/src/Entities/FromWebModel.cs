/*
 * Data contract for a request coming from the web side. It carries ten string fields (person id,
 * two formats, ip, label, token, type, url, title and file id) plus a nested JsUploadModel under
 * the json member. Each private field is serialized under its own name, underscores included, and
 * each public property just reads and writes its field with no checking.
 */
using System;
using System.Runtime.Serialization;
using RalvaRia.CalteLor.DsCommModel;

namespace RalvaRia.Entities
{
    [DataContract]
    public class FromWebModel
    {
        /// <summary>
        /// No DataMember here gives a Name, so renaming one of these fields changes the member name
        /// the serialized data must use.
        /// </summary>
        [DataMember]
        private string person_id;
        [DataMember]
        private string format;
        [DataMember]
        private string res_format;
        [DataMember]
        private string ip;
        [DataMember]
        private string label;
        [DataMember]
        private string token;
        [DataMember]
        private string type;
        [DataMember]
        private string url;
        [DataMember]
        private string title;
        [DataMember]
        private string file_id;
        [DataMember]
        private JsUploadModel json;

        public string Format
        {
            get { return format; }
            set { format = value; }
        }

        public string Ip
        {
            get { return ip; }
            set { ip = value; }
        }
        public string Label
        {
            get { return label; }
            set { label = value; }
        }
        public string Token
        {
            get { return token; }
            set { token = value; }
        }
        public string Type
        {
            get { return type; }
            set { type = value; }
        }
        public JsUploadModel Json
        {
            get { return json; }
            set { json = value; }
        }
        public string Url
        {
            get { return url; }
            set { url = value; }
        }
        public string Title
        {
            get { return title; }
            set { title = value; }
        }
        public string File_id
        {
            get { return file_id; }
            set { file_id = value; }
        }

        public string Res_format
        {
            get { return res_format; }
            set { res_format = value; }
        }

        public string Person_id
        {
            get { return person_id; }
            set { person_id = value; }
        }

        /// <summary>
        /// All strings start empty and json starts as a new JsUploadModel, so a newly constructed
        /// instance has no null members until a setter assigns one.
        /// </summary>
        public FromWebModel() {
            person_id = "";
            format = "";
            res_format = "";
            ip = "";
            label = "";
            token = "";
            type = "";
            url = "";
            title = "";
            file_id = "";
            json = new JsUploadModel();
        }

        
    }
}
