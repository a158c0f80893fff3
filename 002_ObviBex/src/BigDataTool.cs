/*
 * Sends class-record events to the server and keeps an offset between the server clock and the
 * local clock. Both HTTP calls take their base address from
 * DsUseParam.m_staticuseparam.m_serveraddress, so that instance and address must be set before
 * either runs. GetServerTime stores the offset in m_timevalue and sets it to zero on any failure.
 * AddData wraps one record in a one-element JSON array and hands it to a new background thread.
 * That thread runs SendData, which posts the array and writes the reply to trace output.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using System.Globalization;

namespace ObviBex
{
    public class BigDataTool
    {
        /// <summary>
        /// One shared instance, created when the type is first used, so callers read the same
        /// offset.
        /// </summary>
        public static BigDataTool m_staticbigdatatool = new BigDataTool();
        public int m_teaperson_id = 0;
        /// <summary>
        /// The value is server time minus local time in 10-microsecond units, so it is positive
        /// when the server clock is ahead; for example, a server 5 s ahead gives 50,000,000 ticks /
        /// 100 = 500,000.
        /// </summary>
        public long m_timevalue = 0; //服务器时间和客户端时间的差值
        public Dictionary<string, int> m_datakey = new Dictionary<string, int>();
        private string m_gettimeURL = "/evredor_yy/space/class_record/get_cur_time";
        private string m_postdataURL = "/evredor_yy/space/class_record/create";
        public BigDataTool()
        {
        }
        public void GetServerTime()
        {
            try
            {
                using (var MyClient = new HttpClient())
                {
                    MyClient.BaseAddress = new Uri(DsUseParam.m_staticuseparam.m_serveraddress);
                    // Blocks the calling thread with .Result until the reply arrives.
                    var responseTask = MyClient.GetAsync(m_gettimeURL);
                    var responseString = responseTask.Result.Content.ReadAsStringAsync().Result;
                    // Newtonsoft renders a JSON boolean true as "True". A missing "success" or
                    // "cur_time" key throws, which the catch turns into a zero offset.
                    if (JObject.Parse(responseString)["success"].ToString().Equals("True"))
                    {
                        // Expected in a "yyyy-MM-dd HH:mm:ss" shape; stripping the separators
                        // leaves 14 digits.
                        string Servertime = JObject.Parse(responseString)["cur_time"].ToString();
                        // Stripping separators turns the server time into a digit string, and the
                        // five appended zeros pad it to the same 19-digit layout as the local
                        // "yyyyMMddHHmmssfffff" string, so both parse with the same DateTime format.
                        Servertime = Servertime.Replace(":", string.Empty).Replace(" ", string.Empty).Replace("-", string.Empty) + "00000";
                        string nowervertime = DateTime.Now.ToString("yyyyMMddHHmmssfffff");
                        // The difference is taken as real elapsed time, in units of the last
                        // digit of the "fffff" layout (100 ticks), so crossing a minute, hour or
                        // day boundary still gives an exact duration.
                        m_timevalue = (DateTime.ParseExact(Servertime, "yyyyMMddHHmmssfffff", CultureInfo.InvariantCulture) - DateTime.ParseExact(nowervertime, "yyyyMMddHHmmssfffff", CultureInfo.InvariantCulture)).Ticks / 100;
                    }
                    else
                    {
                        // A zero offset makes later code treat both clocks as equal.
                        m_timevalue = 0;
                    }
                }
            }
            catch (Exception e)
            {
                m_timevalue = 0;
            }
        }
        public struct BigData_data
        {
            public int person_id;
            public int identity_id;
            public int bperson_id;
            public int bidentity_id;
            public int data_type;
            public int sub_data_type;
            public string ts;
        }
        /// <summary>
        /// Returns at once. Each call starts its own thread, so records can reach the server in any
        /// order, and ts is sent exactly as given.
        /// </summary>
        public void AddData(BigData_data data)
        {
            JObject obj = new JObject();
            obj["person_id"] = data.person_id;
            obj["identity_id"] = data.identity_id;
            obj["bperson_id"] = data.bperson_id;
            obj["bidentity_id"] = data.bidentity_id;
            obj["data_type"] = data.data_type;
            obj["sub_data_type"] = data.sub_data_type;
            obj["ts"] = data.ts;
            JArray arr = new JArray();
            arr.Add(obj);
            Thread m_senddatathread = new Thread(SendData);//创建一个线程
            // A background thread does not keep the process alive, so a send still in progress can
            // be lost at exit.
            m_senddatathread.IsBackground = true;
            m_senddatathread.Start(arr);
        }

        /// <summary>
        /// The argument must be the JArray built by AddData, because the cast sits outside the try
        /// block.
        /// </summary>
        private void SendData(object data)
        {
            JArray arr = (JArray)data;
            try
            {
                using (var MyClient = new HttpClient())
                {
                    MyClient.BaseAddress = new Uri(DsUseParam.m_staticuseparam.m_serveraddress);
                    string str = arr.ToString();
                    //去除换行符
                    str = Regex.Replace(str, @"[\r\n\t]", "");
                    //去除空格
                    str = Regex.Replace(str, @" ", "");
                    // The server receives the compact JSON text as one form field named "list".
                    // Because all spaces were removed, a space inside a string value such as ts is
                    // dropped too.
                    var postdata = new FormUrlEncodedContent(new KeyValuePair<string, string>[]
                    {
                    new KeyValuePair<string, string>("list",str) });
                    var responseTask = MyClient.PostAsync(m_postdataURL, postdata);
                    var responseString = responseTask.Result.Content.ReadAsStringAsync().Result;
                    // The trace line is the only record of the result, since the catch below
                    // discards errors.
                    System.Diagnostics.Trace.WriteLine("大数据接口数据传递结果："+responseString);
                }
            }
            catch (Exception e)
            {

            }

        }
    }
}
