/*
 * Holds the fields of a login request for data-contract serialization. The serializer reads the
 * private fields, so their names (username, captchaKey and so on) become the serialized member
 * names, not the property names. The public properties only read and write those fields. The
 * constructor fills in defaults before a caller sets values.
 */
using System.Runtime.Serialization;

namespace LessonPreparationToolAddIn.View.Login {
    [DataContract]
    public class LoginParamsModel {

        /// <summary>
        /// DataMember是将变量声明为json关键字
        /// 建议就用源码的关键字
        /// </summary>
        [DataMember] private string username;
        [DataMember] private string password;
        [DataMember] private string code;
        [DataMember] private string type;
        [DataMember] private string loginType;
        [DataMember] private string equipmentType;
        [DataMember] private string captchaKey;
        [DataMember] private string captchaValue;


        /// <summary>
        /// The properties do no checks, so any value assigned, including null, is what gets
        /// serialized.
        /// </summary>
        public string Username {
            get {
                return username;
            }

            set {
                username = value;
            }
        }

        public string Password {
            get {
                return password;
            }

            set {
                password = value;
            }
        }

        public string Code {
            get {
                return code;
            }

            set {
                code = value;
            }
        }

        public string EquipmentType {
            get {
                return equipmentType;
            }

            set {
                equipmentType = value;
            }
        }

        public string LoginType {
            get {
                return loginType;
            }

            set {
                loginType = value;
            }
        }

        public string Type {
            get {
                return type;
            }

            set {
                type = value;
            }
        }

        public string CaptchaKey {
            get {
                return captchaKey;
            }

            set {
                captchaKey = value;
            }
        }

        public string CaptchaValue {
            get {
                return captchaValue;
            }

            set {
                captchaValue = value;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public LoginParamsModel() {
            // Text fields start as empty strings, not null, so a request sent without setting them
            // carries "" for each one.
            username = "";
            password = "";
            code = "";
            type = "";
            // These are the only fields with non-empty defaults: a phone login from a PC, unless
            // the caller overrides LoginType or EquipmentType.
            loginType = "PHONE";
            equipmentType = "PC";
            captchaKey = "";
            captchaValue = "";
        }


    }


}
