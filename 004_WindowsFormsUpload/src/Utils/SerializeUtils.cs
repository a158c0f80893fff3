/*
 * Deserializes a JSON string into the given data-contract type and reports the outcome as a code
 * plus errMsg.
 */
using System;
using System.Runtime.Serialization.Json;
using System.IO;

namespace WindowsFormsUpload.Utils
{
    public class SerializeUtils
    {
        /// <summary>
        /// Returns 1 for null or empty json with obj left as passed in, 4 on any exception inside
        /// the try with obj set to null, and 0 on success; obj then holds a typeSerialize instance.
        /// </summary>
        public static int Serialize(string json, Type typeSerialize, ref Object obj, ref string errMsg)
        {
            if (string.IsNullOrEmpty(json))
            {
                errMsg = "JsonSerialize: ErrorNullParameters";
                return 1;
            }

            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer dcjs = new DataContractJsonSerializer(typeSerialize);
            StreamWriter sw = new StreamWriter(ms);

            int ret = 0;
            try
            {
                InfoLog.write("Serialize: 开始=>" + json, true);
                sw.Write(json);
                // Flush moves buffered text into ms, and rewinding lets ReadObject read from the
                // first character.
                sw.Flush();
                ms.Position = 0;
                obj = dcjs.ReadObject(ms);  //从流中读取并反序列化对象

                InfoLog.write("Serialize: 结束=<", true);
            }
            catch (Exception e)
            {
                errMsg = e.Message;
                obj = null;
                InfoLog.write("Serialize: 异常=>" + e.Message, true);
                ret = 4;
            }
            return ret;
        }

    }
}
