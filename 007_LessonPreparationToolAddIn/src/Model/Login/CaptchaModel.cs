/*
 * Holds a captcha response for data-contract serialization: a status, a message and a nested
 * CaptchaData with a key and an image string. Only the private fields are [DataMember]s, so the
 * wire keys are the field names and the properties merely wrap them.
 */
using System.Runtime.Serialization;
namespace LessonPreparationToolAddIn.Model.Login
{
    [DataContract]
   public class CaptchaModel
    {
        [DataMember]
        private string status = "";

        public string Status
        {
            get { return status; }
            set { status = value; }
        }
        [DataMember]
        private string message = "";

        public string Message
        {
            get { return message; }
            set { message = value; }
        }
        /// <summary>
        /// Deserialization skips this initializer, so a payload without data leaves it null.
        /// </summary>
        [DataMember]
        private CaptchaData data = new CaptchaData();

        public CaptchaData Data
        {
            get { return data; }
            set { data = value; }
        }
    }
    [DataContract]
    public class CaptchaData
    {
        [DataMember]
        private string captchaKey = "";

        public string CaptchaKey
        {
            get { return captchaKey; }
            set { captchaKey = value; }
        }
        [DataMember]
        private string imageBase = "";

        public string ImageBase
        {
            get { return imageBase; }
            set { imageBase = value; }
        }
    }
}
