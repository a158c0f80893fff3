/*
 * Turns a JSON string into an object of a type chosen at run time, reporting failure through a
 * numeric code and a message instead of an exception.
 */
using System;
using TaldeVia.Signatures;
using System.Runtime.Serialization.Json;

namespace TaldeVia.Utils
{
    public class SerializeUtils
    {
        /// <summary>
        /// Returns 0 with obj set on success. Returns 1 for null or empty json, leaving obj
        /// untouched. Returns 5 when reading fails, with obj null and errMsg holding the exception
        /// text.
        /// </summary>
        public static int Serialize(string json, Type typeSerialize, ref object obj, ref string errMsg)
        {
            if (string.IsNullOrEmpty(json))
            {
                errMsg = "JsonSerialize: ErrorNullParameters";
                return 1;
            }
            int result = 0;

           

            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeSerialize);

            System.IO.StreamWriter sw = new System.IO.StreamWriter(ms);

            try
            {
                InfoLog.Write("Serialize: 开始=>" + json.Length, false);
                sw.Write(json);

                // Flush pushes the buffered text into ms, and rewinding to 0 lets ReadObject start
                // at the first byte; without either step it would read an empty or exhausted
                // stream.
                sw.Flush();
                ms.Position = 0;
                obj = serializer.ReadObject(ms);
                InfoLog.Write("Serialize: 结束=<" , false);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                obj = null;
                InfoLog.Write("Serialize: 异常=>" + ex.Message, false);
                result = 5;
            }
            return result;
        }
    }

    
}
