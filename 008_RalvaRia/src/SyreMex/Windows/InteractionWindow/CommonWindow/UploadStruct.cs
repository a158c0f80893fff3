using Newtonsoft.Json.Linq;
using System;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow
{
    /// <summary>
    /// Strings start empty so they can be compared without null checks. m_picList stays null and
    /// isupload stays false until filled.
    /// </summary>
    public class UploadStruct
    {
        public Boolean isupload;
        public string upload_person;
        public JArray m_picList;
        public string theonly_flag;
        public string upload_time;
        /// <summary>The page key and message of a question whose pictures wait to be uploaded.</summary>
        public string pagenum;
        public string subjson;
        public UploadStruct()
        {
            upload_person = string.Empty;
            theonly_flag = string.Empty;
            upload_time = string.Empty;
        }

    }
}
