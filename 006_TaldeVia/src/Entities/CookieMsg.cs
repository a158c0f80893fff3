/*
 * Holds a person's id, name, identity and token as a serializable data contract, with one public
 * get/set property over each field.
 */
using System.Runtime.Serialization;

namespace TaldeVia.Entities
{
    [DataContract]
    public class CookieMsg
    {
        /// <summary>
        /// The data contract attributes sit on the private fields, so serialization goes through
        /// the fields and never calls the property accessors.
        /// </summary>
        [DataMember] private string person_id;
        [DataMember] private string person_name;
        [DataMember] private string identity;
        [DataMember] private string token;

        public string Person_id
        {
            get { return person_id; }
            set { person_id = value; }
        }

        public string Person_name
        {
            get { return person_name; }
            set { person_name = value; }
        }

        public string Identity
        {
            get { return identity; }
            set { identity = value; }
        }

        public string Token
        {
            get { return token; }
            set { token = value; }
        }
    }
}
