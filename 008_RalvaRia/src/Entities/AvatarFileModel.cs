/*
 * Data contract classes for an avatar file listing: a status string plus a data object holding
 * rows, each pairing an avatar file id with a base user id. The private fields are the serialized
 * members, so their names are the member names in the serialized form, and the public properties
 * only wrap them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RalvaRia.Entities
{
    [DataContract]
    public class AvatarFileModel
    {
        [DataMember]
        private string status;
        [DataMember]
        private AvatarFileData data;

        public string Status
        {
            get { return status; }
            set { status = value; }
        }

        public AvatarFileData Data
        {
            get { return data; }
            set { data = value; }
        }
        /// <summary>
        /// Defaults to an empty status and an empty data object, so Data.Rows on a freshly built
        /// instance can be walked without null checks.
        /// </summary>
        public AvatarFileModel() {
            status = "";
            data = new AvatarFileData();
        }
    }

    [DataContract]
    public class AvatarFileData 
    {
        [DataMember]
        private List<AvatarFileRows> rows;

        public List<AvatarFileRows> Rows
        {
            get { return rows; }
            set { rows = value; }
        }
        public AvatarFileData() {
             
            rows = new List<AvatarFileRows>();
         }

    }

    [DataContract]
    public class AvatarFileRows
    {
        [DataMember]
        private string avatarFileid;
        [DataMember]
        private string baseUserId;

        public string AvatarFileid
        {
            get { return avatarFileid; }
            set { avatarFileid = value; }
        }

        public string BaseUserId
        {
            get { return baseUserId; }
            set { baseUserId = value; }
        }
        public AvatarFileRows() {
            avatarFileid = "";
            baseUserId = "";
        }
    }
}
