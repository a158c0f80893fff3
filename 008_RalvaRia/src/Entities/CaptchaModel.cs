/*
 * Data contract for a captcha response: a status, a message and a data part carrying a captcha key
 * together with the captcha image as a base64 string. As with the other entities, the private
 * fields are the serialized members and the properties only wrap them.
 */
using System.Runtime.Serialization;

namespace RalvaRia.Entities
{
    /// <summary>获取验证码</summary>
    [DataContract]
    public class CaptchaModel
    {
         [DataMember]
        private string status;
         [DataMember]
        private string message;
        [DataMember]
        private CaptchaData data;
        public string Status
        {
            get { return status; }
            set { status = value; }
        }
        public string Message
        {
            get { return message; }
            set { message = value; }
        }
        public CaptchaData Data
        {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// Every string starts empty, and Data starts as an empty CaptchaData rather than null.
        /// </summary>
        public CaptchaModel() {
            status = "";
            message = "";
            data = new CaptchaData();
        }
    }

    [DataContract]
    public class CaptchaData
    {
        [DataMember]
        private string captchaKey;
        /// <summary>
        /// base64 图片
        /// </summary>
        [DataMember]
        private string imageBase;

        public string CaptchaKey
        {
            get { return captchaKey; }
            set { captchaKey = value; }
        }
        public string ImageBase
        {
            get { return imageBase; }
            set { imageBase = value; }
        }
        public CaptchaData() {
            captchaKey = "";
            imageBase = "";
        }
    }
}
