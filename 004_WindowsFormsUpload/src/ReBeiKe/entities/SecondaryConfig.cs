/*
 * Plain settings holder for a session with no behaviour of its own. It keeps the server address,
 * the OSS bucket and access id, storage paths, the upload clients, login and teacher data, and two
 * fixed relative endpoint paths. Signature is a JSON contract for one file's signature entry.
 */
#region
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.Serialization;
using WindowsFormsUpload.Entities;
using WindowsFormsUpload.Interfaces;
using WindowsFormsUpload.Interface;
#endregion

namespace WindowsFormsUpload.ReBeiKe.entities
{
    public class SecondaryConfig
    {
        public string GlobalIp = string.Empty;

        /*记录登录信息*/
        public LastLogin_list LastLogin;

        /*是否使用Base64加密 签名*/
        public bool UseBase64Signature;

        /*判断是否阿里 OSS服务器*/
        public bool UseAliyunOss = true;

        /// <summary>
        /// Left null until assigned; unlike HttpUploadClient it is not created here.
        /// </summary>
        public DsAliyunSDK OssClient;
        public HttpUploadFile HttpUploadClient = new HttpUploadFile();
        public string Policy = string.Empty;
        public string BucketName = string.Empty;
        public string OssAccessId = string.Empty;
        public string QuesParsedPath = string.Empty;
        public string QuestPngPath = string.Empty;
        public string QuesPrimitivePath = string.Empty;
        public string ResourcePath = string.Empty;
        public string OssPath = string.Empty;

        //二次编辑名称
        public string SecondaryUpdatePath = @"evredor_yy/ypt/secondary/secondaryUpdateResOrBeike";
        /// <summary>
        /// Two slots, both null until filled.
        /// </summary>
        public string[] UserMsg = new string[2];

        //返回登录教师相关配置参数
        public BTeacherInfo TeacherInfo = new BTeacherInfo();
        public string _selectTreeNodePath;

        public string PersonId;

        public string IdentityId;

        //二次编辑试卷功能名称
        public string SecondaryUpdatePaperPath = @"evredor_yy/ypt/secondary/secondaryUpdatePaper";
    }

    [DataContract]
    public class Signature
    {
        /// <summary>
        /// DataMember on the fields makes file_name, signature and date_time the JSON keys.
        /// SignatureDetail exposes the signature key.
        /// </summary>
        [DataMember] private string file_name;
        [DataMember] private string signature;
        [DataMember] private string date_time;


        public string FileName
        {
            get { return file_name; }
            set { file_name = value; }
        }


        public string SignatureDetail
        {
            get { return signature; }
            set { signature = value; }
        }

        public string Date_Time
        {
            get { return date_time; }
            set { date_time = value; }
        }
    }
}
