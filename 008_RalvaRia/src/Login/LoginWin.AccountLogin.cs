/*
 * Runs one account login attempt from start to finish. The password is optionally encrypted. For
 * school accounts, an app id is fetched from the school server first. The main login response
 * packs several JSON strings under the keys data and data1 to data5, and these are unpacked into
 * the static UserInfo and SystemConfigInfo holders. The method then loads a list of twenty service
 * URLs, optionally fetches a local-resource key and checks device permission. On success it starts
 * AsnyMethods on a background thread and opens the next window through RunAboutWindow. Every exit
 * path clears m_bLogining and calls SetLoginingState(false), and user-facing windows are always
 * created through Dispatcher.Invoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Threading;
using System.Net.Http;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using MahApps.Metro.Controls;
using RalvaRia.ServerInterface;
namespace RalvaRia.Login
{
    /// <summary>
    /// LoginWin.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWin : Window
    {
        /// <summary>
        /// Takes a boxed LoginStruct so the signature fits a ParameterizedThreadStart. Results are
        /// not returned; they are written into static fields such as UserInfo.s_person_id,
        /// SystemConfigInfo flags and StaticURL.s_url. Later code reads these fields, so a partial
        /// run can leave values from an earlier attempt in place. Any new early return must reset
        /// m_bLogining and call SetLoginingState(false), as each existing return does.
        /// </summary>
        public void DoLogin(object obj)
        {
            // This cast runs before the outer try. If obj is not a LoginStruct, the exception
            // leaves the method before any state has been changed.
            LoginStruct ls = (LoginStruct)obj;
            string strName = ls.login_user;
            string strPwd = ls.login_pwd;
            bool isQR = ls.isQRlogin;
            // The password is passed through StaticFunctionHelper.Encrypt only when m_bIsCalleFen
            // is false; otherwise the typed text is used as is. Whichever form results is what
            // goes into the URLs and later into UserInfo.s_login_pwd.
            if (!SystemConfigInfo.m_bIsCalleFen)
            {
                strPwd = StaticFunctionHelper.Encrypt(strPwd, StaticFunctionHelper.publicKey);
            }
            string url = "";
            // The busy flag and the busy UI state are set before any network work. Every branch
            // below must undo both, otherwise the window stays in its logging-in state.
            m_bLogining = true;
            this.SetLoginingState(true);
            try
            {
                // Empties the subject list left from any previous attempt. The data2 block refills
                // it, and the fallback for default subjects reads its first entry, so stale
                // entries would leak into a new session.
                SystemConfigInfo.s_CRM_XD_Subject.RemoveRange(0, SystemConfigInfo.s_CRM_XD_Subject.Count);
                InfoLog.write("私有云调式1.3", true);
                if (SystemConfigInfo.s_isSchool)//学校登陆，先到学校服务器验证。
                {
                    // The user name and the processed password are placed directly as path
                    // segments of the school server URL. For a user alice with password p this
                    // gives .../user/login/alice/p.
                    string Surl = SystemConfigInfo.s_schoolServer + "/evredor_yy/public/user/login/" + strName + "/" + strPwd;
                    using (HttpClient http = new HttpClient())
                    {

                        // Ten seconds, given as hours, minutes and seconds.
                        http.Timeout = new TimeSpan(0, 0, 10);
                        // Blocks on .Result for both the request and the body read. A timeout or
                        // network failure surfaces as an exception that only the outermost catch
                        // handles: it logs, resets the busy state, and shows no window to the
                        // user.
                        string strjson = http.GetAsync(Surl).Result.Content.ReadAsStringAsync().Result;
                        JObject js_json = (JObject)JsonConvert.DeserializeObject(strjson);
                        // Compares the lowercased text of success, so both a JSON boolean true
                        // (whose ToString gives True) and the string true are accepted. Every
                        // success check in this method uses the same pattern.
                        if (js_json["success"].ToString().ToLower() == "true")
                        {
                            InfoLog.write("登大声网成功", true);
                            // The school server answers with an app id in data. The real login
                            // then goes to the main server's appid endpoint, which, unlike the
                            // direct login URL, carries no product_sign or mac query.
                            string strAppid = js_json["data"].ToString();
                            url = SystemConfigInfo.s_server + "/public/user/appid/" + strAppid;
                        }
                        else
                        {
                            string info = js_json["msg"].ToString();
                            // url is still empty at this point in the school branch, so the log
                            // line records only the raw response text.
                            InfoLog.write("学校验证失败:" + url + ":" + strjson, true);
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                MessageAlert ma = new MessageAlert();
                                ma.msg = info;
                                ma.Show();
                            }));
                            m_bLogining = false;
                            this.SetLoginingState(false);
                            return;
                        }
                    }
                }
                else
                {
                    // The direct login URL carries the name and processed password as path
                    // segments, plus the product sign and machine MAC as query values.
                    url = SystemConfigInfo.s_server + "/public/user/login/" + strName + "/" + strPwd + "?product_sign=" + StaticFunctionHelper.s_ProductSign + "&mac=" + SystemConfigInfo.m_mac;
                }
                string logUrl = string.IsNullOrEmpty(strPwd) ? url : url.Replace(strPwd, "******");



                // The broadcast check sits between building the URL and sending it. When it
                // returns false, no login request is made, and RunGetServerBroadCast is shown
                // instead.
                if (CheckIsShowBroadCast() == false)
                {
                    this.Dispatcher.Invoke(new Action(this.RunGetServerBroadCast));
                    m_bLogining = false;
                    this.SetLoginingState(false);
                    return;
                }
                //cook也要传入身份ID;
                InfoLog.write("EvreDor:" + logUrl, true);
                HttpParamsModel hpm = new HttpParamsModel();
                hpm.Outtimer = 15000;
                hpm.Url = url;


                try
                {
                    // An empty Errormsg on the same HttpParamsModel is what marks a
                    // transport-level success. The body text is only parsed in that case.
                    string strHttp = WebUtil.HttpWebRequestAPI(hpm);
                    if (hpm.Errormsg.Trim().Equals(""))
                    {
                        // Stores the raw response before it is parsed. Later, after the URL list
                        // loads, it is replaced by a copy that also holds that list.
                        UserInfo.s_login_json = strHttp;
                        // If the body is not a JSON object, the parse or the cast throws. The
                        // catch around this block then logs and resets state without showing any
                        // message.
                        JObject js_json = (JObject)JsonConvert.DeserializeObject(strHttp);
                        if (js_json["success"].ToString().ToLower() == "true")
                        {
                            string tpersonInfo = js_json["data"].ToString();
                            // The data field is itself a JSON document held as a string, so it is
                            // parsed a second time. data1 to data5 are handled the same way below.
                            JObject js_personInfo = (JObject)JsonConvert.DeserializeObject(tpersonInfo);
                            if (js_personInfo["success"].ToString().ToLower() == "true")
                            {
                                //判断是否为多身份登陆，如果是多身份登陆，1.需要验证身份token不为空、2.拼接字符串提交给cookie 2014.05.21
                                InfoLog.write("登大声网成功", true);
                                UserInfo.s_identity_id = js_personInfo["identity_id"].ToString();
                                UserInfo.s_person_id = js_personInfo["person_id"].ToString();
                                try
                                {
                                    // The token exists only for multi-identity accounts. A missing
                                    // data key makes the JObject indexer return null, so ToString
                                    // throws, and the catch stores an empty token instead of
                                    // failing the login.
                                    UserInfo.s_token = js_personInfo["data"].ToString();
                                }
                                catch (Exception ex)
                                {
                                    InfoLog.write("非多身份登陆", true);
                                    UserInfo.s_token = "";

                                }

                                UserInfo.s_person_name = js_personInfo["person_name"].ToString();
                                UserInfo.s_bureau_id = js_personInfo["bureau_id"].ToString();
                                UserInfo.s_login_name = strName;
                                // Keeps the password in the same processed form that was sent to
                                // the server, not necessarily the typed text.
                                UserInfo.s_login_pwd = strPwd;

                                // Only the identity teacher may continue. Any other identity gets
                                // the RunIsTeachering window and the login stops, although the
                                // person fields above have already been written.
                                if (UserInfo.s_identity_id != "teacher")
                                {
                                    this.Dispatcher.Invoke(new Action(this.RunIsTeachering));
                                    m_bLogining = false;
                                    this.SetLoginingState(false);
                                    return;
                                }

                                //判断是否为多身份登陆，如果是多身份登陆，1.需要验证身份token不为空、2.拼接字符串提交给cookie 2014.05.21
                                InfoLog.write("UserInfo.s_cookie_message:" + UserInfo.s_cookie_message, true);
                                // Builds a small JSON object by hand. The doubled braces in the
                                // format string produce literal braces, and publish_type is the
                                // integer value of the current m_TeachingType. For person p1,
                                // identity teacher and an empty token, the start reads
                                // {"person_id":"p1","identity_id":"teacher","token":"",... and
                                // then carries product_sign and publish_type.
                                UserInfo.s_cookie_message = string.Format(@"{{""person_id"":""{0}"",""identity_id"":""{1}"",""token"":""{2}"",""product_sign"":""{3}"",""publish_type"":""{4}"" }}", UserInfo.s_person_id, UserInfo.s_identity_id, UserInfo.s_token, StaticFunctionHelper.s_ProductSign, (int)StaticVariableEnum.m_TeachingType);
                                InfoLog.write("UserInfo.s_cookie_message1:" + UserInfo.s_cookie_message, true);

                                //用户Personid才读取这些

                                try
                                {
                                    // Sets the store type to 3 before data1 is read. It stays 3 if
                                    // data1 fails to parse, or if store_type is missing or not an
                                    // integer, because that inner parse swallows its own
                                    // exception.
                                    SystemConfigInfo.s_store_type = 3;
                                    string tfileInfo = js_json["data1"].ToString();
                                    JObject js_result = (JObject)JsonConvert.DeserializeObject(tfileInfo);
                                    // An explicit success of false in data1 stops the login with
                                    // IsNOConfigFile. An exception while reading data1, such as a
                                    // missing key, is only logged by the outer catch, and the
                                    // login continues with whatever storage values were already
                                    // set.
                                    if (js_result["success"].ToString().ToLower() == "true")
                                    {
                                        //说明找到了,获取其中的值。
                                        InfoLog.write("获取结果成功", true);
                                        JObject js_resultData = (JObject)JsonConvert.DeserializeObject(js_result["data"].ToString());
                                        SystemConfigInfo.s_resource_path = js_resultData["resource_path"].ToString();
                                        SystemConfigInfo.s_bucket_name = js_resultData["resource_bucket"].ToString();
                                        SystemConfigInfo.s_oss_down_url = js_resultData["oss_down_url"].ToString();
                                        SystemConfigInfo.s_oss_url = js_resultData["oss_url"].ToString();
                                        SystemConfigInfo.s_accesskey_id = js_resultData["accesskey_id"].ToString();
                                        try
                                        {
                                            SystemConfigInfo.s_store_type = int.Parse(js_resultData["store_type"].ToString());
                                        }
                                        catch (Exception ex)
                                        {
                                        }
                                    }
                                    else
                                    {
                                        InfoLog.write("获取结果失败2:" + logUrl + ":" + tfileInfo, true);
                                        string obj_tmp = js_result["msg"].ToString();
                                        this.Dispatcher.Invoke(new Action(this.IsNOConfigFile));
                                        m_bLogining = false;
                                        this.SetLoginingState(false);
                                        return;
                                    }

                                }
                                catch (Exception ex2)
                                {
                                    InfoLog.write("获取data1ex:" + ex2.Message, true);

                                }
                                try
                                {

                                    string tpersonSubjectInfo = js_json["data2"].ToString();
                                    JObject js_subjectInfo = (JObject)JsonConvert.DeserializeObject(tpersonSubjectInfo);
                                    if (js_subjectInfo["success"].ToString().ToLower() == "true")
                                    {
                                        JObject tmpSubJect = (JObject)JsonConvert.DeserializeObject(js_subjectInfo["data"].ToString());
                                        // Only the first entry of publish_type is read. Its
                                        // xd_subject list fills s_CRM_XD_Subject, and its
                                        // publish_appext list sets the feature flags.
                                        JToken[] tmpArr = tmpSubJect["publish_type"].ToArray();

                                        // All seven feature flags are cleared before the scan.
                                        // After it, a flag is true only if this response named the
                                        // matching publish_app value, regardless of earlier
                                        // logins.
                                        SystemConfigInfo.s_bUseInteraction = false;
                                        SystemConfigInfo.s_bCanUseRobotPen = false;
                                        SystemConfigInfo.s_bCanUseYunketang = false;
                                        SystemConfigInfo.s_bCanUseGongJuDongHua = false;
                                        SystemConfigInfo.s_bCanUseDaTiQi = false;
                                        SystemConfigInfo.s_bCanUseMAC = false;
                                        SystemConfigInfo.s_LocalResources = false;
                                        if (tmpArr.Length > 0)
                                        {

                                            JObject js_subjecttmp = (JObject)tmpArr.GetValue(0);
                                            JToken[] jsonchild = js_subjecttmp["xd_subject"].ToArray();
                                            foreach (JObject xdItem in jsonchild)
                                            {
                                                SystemConfigInfo.XD_Subject tt; tt = new SystemConfigInfo.XD_Subject();
                                                tt.xd_name = xdItem["xd_name"].ToString();
                                                tt.xd_id = xdItem["xd_id"].ToString();
                                                tt.xk_name = xdItem["xk_name"].ToString();
                                                tt.xk_id = xdItem["xk_id"].ToString();
                                                SystemConfigInfo.s_CRM_XD_Subject.Add(tt);
                                            }
                                            //机型列表
                                            JToken[] jsonchild1 = js_subjecttmp["publish_appext"].ToArray();
                                            // Each entry switches on at most one flag by exact
                                            // string match. Unrecognised values are only logged,
                                            // and repeated values just set the same flag again.
                                            foreach (Object o in jsonchild1)
                                            {
                                                //保存登陆类型，标识是电子教学板教科研应用还是希沃 2014.05.21
                                                string tjixing = ((JObject)o)["publish_app"].ToString();
                                                if (tjixing == "SY_DIANZIBAN_SD")
                                                {
                                                    SystemConfigInfo.s_bUseInteraction = true;
                                                }
                                                else if (tjixing == "SY_DIANZIBAN_QLB")
                                                {
                                                    SystemConfigInfo.s_bCanUseRobotPen = true;
                                                }
                                                else if (tjixing == "SY_DIANZIBAN_YKT")
                                                {
                                                    SystemConfigInfo.s_bCanUseYunketang = true;
                                                }
                                                else if (tjixing == "SY_DIANZIBAN_GJDH")
                                                {
                                                    SystemConfigInfo.s_bCanUseGongJuDongHua = true;
                                                }
                                                else if (tjixing == "SY_DIANZIBAN_DTQ")
                                                {
                                                    SystemConfigInfo.s_bCanUseDaTiQi = true;
                                                }
                                                else if (tjixing == "SY_DIANZIBAN_MAC")
                                                {
                                                    SystemConfigInfo.s_bCanUseMAC = true;
                                                }
                                                else if (tjixing == "SY_DIANZIBAN_RES")
                                                {
                                                    SystemConfigInfo.s_LocalResources = true;
                                                }
                                                InfoLog.write("登陆功能权限:" + tjixing, true);
                                            }

                                            //学科机型判断，根据当前的学习机型判断，看配置的权限是否包括，否则提示不可用，退出。

                                            if (StaticVariableEnum.m_TeachingType == Enumeration.TeachingType.DsPenPaperRoom)
                                            {
                                                if (SystemConfigInfo.s_bCanUseRobotPen == false)
                                                {
                                                    this.Dispatcher.Invoke(new Action(this.IsNotCanRun));
                                                    m_bLogining = false;
                                                    this.SetLoginingState(false);

                                                    InfoLog.write("登陆错误1:" + logUrl + ":" + strHttp, true);
                                                    return;
                                                }

                                            }
                                            else if (StaticVariableEnum.m_TeachingType == Enumeration.TeachingType.DsWisdomRoom)
                                            {
                                                if (SystemConfigInfo.s_bUseInteraction == false)
                                                {
                                                    this.Dispatcher.Invoke(new Action(this.IsNotCanRun));
                                                    m_bLogining = false;
                                                    this.SetLoginingState(false);
                                                    InfoLog.write("登陆错误1:" + logUrl + ":" + strHttp, true);
                                                    return;
                                                }


                                            }
                                            else if (StaticVariableEnum.m_TeachingType == Enumeration.TeachingType.DsCloudRoom)
                                            {
                                                if (SystemConfigInfo.s_bCanUseYunketang == false)
                                                {
                                                    this.Dispatcher.Invoke(new Action(this.IsNotCanRun));
                                                    m_bLogining = false;
                                                    this.SetLoginingState(false);
                                                    InfoLog.write("登陆错误1:" + logUrl + ":" + strHttp, true);
                                                    return;
                                                }


                                            }
                                        }
                                        else
                                        {
                                            // With an empty publish_type array, all flags stay
                                            // false and no teaching-type check runs. The login
                                            // continues, and the success line below is logged as
                                            // well.
                                            InfoLog.write("获取李老师资源错误:" + logUrl + ":" + tpersonSubjectInfo, true);

                                        }
                                        InfoLog.write("获取李老师资源成功", true);

                                    }
                                    else
                                    {
                                        // An explicit success of false in data2 passes its data
                                        // text to runErrorPublish_type and stops the login.
                                        // Exceptions in this block are only logged, and the login
                                        // goes on.
                                        string error = js_subjectInfo["data"].ToString();
                                        this.Dispatcher.Invoke(new Action(() => { this.runErrorPublish_type(error); }));
                                        m_bLogining = false;
                                        this.SetLoginingState(false);
                                        InfoLog.write("登陆错误1:" + logUrl + ":" + strHttp, true);
                                        return;
                                    }

                                }
                                catch (Exception ex2)
                                {
                                    InfoLog.write("获取应用类型报错:" + ex2.Message, true);
                                }
                                try
                                {
                                    // bDefaultUse chains three lookups: default subject (data3),
                                    // class bag (data4) and chapter (data5). Each runs only if the
                                    // one before it succeeded. Any failure switches to the
                                    // fallback taken from the first entry of s_CRM_XD_Subject.
                                    bool bDefaultUse = true;
                                    string tpersonSubjectDefaultInfo = js_json["data3"].ToString();
                                    JObject js_subjectDefaultInfo = (JObject)JsonConvert.DeserializeObject(tpersonSubjectDefaultInfo);
                                    if (js_subjectDefaultInfo["success"].ToString().ToLower() == "true")
                                    {
                                        //保存学段类型等。
                                        UserInfo.s_stage_name = js_subjectDefaultInfo["stage_name"].ToString();
                                        UserInfo.s_subject_name = js_subjectDefaultInfo["subject_name"].ToString();
                                        UserInfo.s_scheme_name = js_subjectDefaultInfo["scheme_name"].ToString();
                                        UserInfo.s_volume_name = js_subjectDefaultInfo["volume_name"].ToString();
                                        //保存学段ID等
                                        UserInfo.s_stage_id = js_subjectDefaultInfo["stage_id"].ToString();
                                        UserInfo.s_subject_id = js_subjectDefaultInfo["subject_id"].ToString();
                                        UserInfo.s_scheme_id = js_subjectDefaultInfo["scheme_id"].ToString();
                                        UserInfo.s_volume_id = js_subjectDefaultInfo["volume_id"].ToString();


                                    }
                                    else
                                    {
                                        InfoLog.write("获取默认学科错误:" + logUrl + ":" + tpersonSubjectDefaultInfo, true);
                                        // A failed data3 leaves the stage, subject, scheme and
                                        // volume values from any earlier session in place, apart
                                        // from those the fallback below overwrites.
                                        bDefaultUse = false;//可能一个用户登陆多台设备，某一台可能从未开始设置过学科。

                                    }
                                    //设置年级信息
                                    if (bDefaultUse)
                                    {
                                        string tpersonSubjectClassBgInfo = js_json["data4"].ToString();
                                        JObject js_ClassBgInfo = (JObject)JsonConvert.DeserializeObject(tpersonSubjectClassBgInfo);
                                        if (js_ClassBgInfo["success"].ToString().ToLower() == "true")
                                        {
                                            // s_structure_id saved here is the key the data5
                                            // search below matches against.
                                            UserInfo.s_structure_id = js_ClassBgInfo["structure_id"].ToString();
                                            UserInfo.s_classbag_id = js_ClassBgInfo["classbag_id"].ToString();

                                        }
                                        else
                                        {
                                            InfoLog.write("获取默认年级错误(-1):" + logUrl + ":" + tpersonSubjectClassBgInfo, true);
                                            bDefaultUse = false;

                                        }

                                    }
                                    if (bDefaultUse)
                                    {
                                        string tpersonthe_teachInfo = js_json["data5"].ToString();
                                        JObject js_the_teachInfo = (JObject)JsonConvert.DeserializeObject(tpersonthe_teachInfo);
                                        if (js_the_teachInfo["success"].ToString().ToLower() == "true")
                                        {
                                            //判断是否有这些章节选项
                                            JToken[] js_the_teachArr = js_the_teachInfo["data"].ToArray();
                                            bool bIsOne = false;
                                            // Scans each catalog entry's book_chapter list for a
                                            // child whose structure_id equals s_structure_id. For
                                            // example, with s_structure_id S2 and an entry C1
                                            // whose children are S1 and S2, the chapter becomes C1
                                            // and the section becomes S2, and both loops stop at
                                            // that first match.
                                            for (int i = 0; i < js_the_teachArr.Length; i++)
                                            {
                                                JObject js_tmp = (JObject)js_the_teachArr.GetValue(i);

                                                string iname = js_tmp["publish_catalog_name"].ToString();
                                                string iChapter_id = js_tmp["structure_id"].ToString();


                                                JToken[] jsonchildSommton = js_tmp["book_chapter"].ToArray();
                                                foreach (JObject somm in jsonchildSommton)
                                                {
                                                    string tiChapterI = somm["structure_id"].ToString();
                                                    //是否包含这个年级;
                                                    if (UserInfo.s_structure_id == tiChapterI)
                                                    {
                                                        UserInfo.s_chapter_id = iChapter_id;
                                                        UserInfo.s_chapter_name = iname;

                                                        UserInfo.s_section_id = somm["structure_id"].ToString();
                                                        UserInfo.s_section_name = somm["publish_catalog_name"].ToString();
                                                        bIsOne = true;
                                                        break;
                                                    }
                                                }
                                                // bIsOne carries the inner break out to the outer
                                                // loop. When nothing matches, the chapter and
                                                // section fields keep their earlier values, and
                                                // bDefaultUse stays true, so no fallback is applied.
                                                if (bIsOne)
                                                {
                                                    break;
                                                }

                                            }



                                        }
                                        else
                                        {
                                            InfoLog.write("获取默认章节错误(-1):" + logUrl + ":" + tpersonthe_teachInfo, true);
                                            bDefaultUse = false;

                                        }
                                    }
                                    if (!bDefaultUse)
                                    {
                                        // The fallback replaces only the stage and subject ids and
                                        // names, and only when the subject list is non-empty.
                                        // Scheme, volume, chapter and section are left as they
                                        // were, including values that data3 may just have set.
                                        if (SystemConfigInfo.s_CRM_XD_Subject.Count > 0)
                                        {
                                            SystemConfigInfo.XD_Subject xd = SystemConfigInfo.s_CRM_XD_Subject[0];
                                            //保存学段ID等
                                            UserInfo.s_stage_id = xd.xd_id;
                                            UserInfo.s_stage_name = xd.xd_name;
                                            UserInfo.s_subject_id = xd.xk_id;
                                            UserInfo.s_subject_name = xd.xk_name;
                                        }
                                    }
                                    InfoLog.write("获取个人信息成功", true);
                                }
                                catch (Exception ex)
                                {
                                    InfoLog.write("获取个人默认信息报错:" + ex.Message, true);
                                }

                                try
                                {
                                    string strUrlJson = "";
                                    List<string> urlList = new List<string>();
                                    // Builds the comma-joined names url1 to url20 for the query
                                    // and keeps them as keys. Removing the last character drops
                                    // the trailing comma, giving ?url1,url2,...,url20.
                                    for (int i = 1; i <= 20; i++)
                                    {

                                        strUrlJson += "url" + i + ",";
                                        urlList.Add("url" + i);
                                    }
                                    strUrlJson = strUrlJson.Remove(strUrlJson.Length - 1, 1);
                                    HttpParamsModel hpmK = new HttpParamsModel();
                                    hpmK.Outtimer = 15000;
                                    hpmK.Url = SystemConfigInfo.s_server + "/public/user/url?" + strUrlJson;

                                    string strHKTTP = WebUtil.HttpWebRequestAPI(hpmK);
                                    InfoLog.write("url解析:" + strHKTTP, true);
                                    JObject js_url = (JObject)JsonConvert.DeserializeObject(strHKTTP);
                                    string url_json = "";
                                    // A fresh dictionary on each login keeps the Add calls below
                                    // from throwing on keys left over from a previous attempt.
                                    StaticURL.s_url = new Dictionary<string, string>();
                                    bool bAddUrl = false;
                                    for (int i = 0; i < urlList.Count; i++)
                                    {
                                        // A key missing from the response makes the indexer return
                                        // null, so ToString throws. The catch then shows
                                        // RunURLNoReqeust and stops the login. A key that is
                                        // present but blank is handled by bAddUrl instead.
                                        url_json = js_url[urlList[i]].ToString();
                                        StaticURL.s_url.Add(urlList[i], url_json);
                                        InfoLog.write("url解析:" + urlList[i] + ":" + url_json, true);
                                        if (url_json.Trim().Equals(""))
                                        {
                                            bAddUrl = true;
                                        }

                                    }
                                    // All twenty entries are stored before this decision. Any
                                    // single blank value means the URL list has changed, so
                                    // RunNeedReturnDefault is shown and StaticURL.InitURL is not
                                    // called.
                                    if (bAddUrl)
                                    {
                                        //需要重新下载资源。：。必须删除本地资源目录。
                                        InfoLog.write("更新了url列表表需要重新下载软件", true);

                                        this.Dispatcher.Invoke(new Action(this.RunNeedReturnDefault));
                                        m_bLogining = false;

                                        this.SetLoginingState(false);
                                        return;
                                    }

                                    StaticURL.InitURL();
                                    // Adds the URL response to the login JSON under url, as a
                                    // string value rather than a parsed object, and saves the
                                    // combined text back to s_login_json.
                                    js_json["url"] = strHKTTP;
                                    UserInfo.s_login_json = js_json.ToString();
                                }
                                catch (Exception ex)
                                {
                                    InfoLog.write("获取url列表错误:" + ex.Message, true);
                                    this.Dispatcher.Invoke(new Action(this.RunURLNoReqeust));
                                    m_bLogining = false;

                                    this.SetLoginingState(false);
                                    return;

                                }
                                //判断是否有本地资源
                                try
                                {
                                    // The key request happens only when SY_DIANZIBAN_RES was
                                    // granted. A blank res_key gives RunDSToolError, while any
                                    // exception, such as an unparsable reply or a missing res_key,
                                    // gives RunIsPrivateUse. Both clear s_DSToolPrivateKey and
                                    // stop the login.
                                    if (SystemConfigInfo.s_LocalResources)
                                    {
                                        //DSToolPrivateKey
                                        string strKeyHtp = WebUtil.HttpWebRequestAPI(getKeyData());
                                        JObject js_keydata = (JObject)JsonConvert.DeserializeObject(strKeyHtp);
                                        string strKey = js_keydata["res_key"].ToString();
                                        SystemConfigInfo.s_DSToolPrivateKey = strKey;
                                        if (strKey.Trim().Equals(""))
                                        {
                                            InfoLog.write("本地资源错误", true);
                                            SystemConfigInfo.s_DSToolPrivateKey = "";
                                            this.Dispatcher.Invoke(new Action(this.RunDSToolError));
                                            m_bLogining = false;
                                            this.SetLoginingState(false);
                                            return;
                                        }

                                    }
                                }
                                catch (Exception ex4)
                                {
                                    InfoLog.write("本地资源错误:" + ex4.Message, true);
                                    SystemConfigInfo.s_DSToolPrivateKey = "";
                                    this.Dispatcher.Invoke(new Action(this.RunIsPrivateUse));
                                    m_bLogining = false;
                                    this.SetLoginingState(false);
                                    return;
                                }
                                //查找是否有权限在该设备操作教学
                                try
                                {
                                    InfoLog.write("获取mac成功:" + SystemConfigInfo.m_mac, true);
                                    // With the MAC feature on, the server decides whether this
                                    // person may teach on this machine. A reply of false still
                                    // lets the login finish; it only sets s_bCanUseTeaching false
                                    // for later code to read. Without the feature, teaching is
                                    // always allowed.
                                    if (SystemConfigInfo.s_bCanUseMAC)
                                    {
                                        //用户是否拥有这个mac权限
                                        string geturl = SystemConfigInfo.s_server + "/public/versionchecking?person_id=" + UserInfo.s_person_id + "&mac=" + SystemConfigInfo.m_mac;
                                        HttpParamsModel hpmGetMac = new HttpParamsModel();
                                        hpmGetMac.Outtimer = 15000;
                                        hpmGetMac.Url = geturl;

                                        string geMac = WebUtil.HttpWebRequestAPI(hpmGetMac);
                                        // Only a transport error stops the login here, through
                                        // RunGetMacError. A malformed reply throws instead and
                                        // ends in the catch below.
                                        if (hpmGetMac.Errormsg.Trim().Equals(""))
                                        {
                                            //获取json文本
                                            SystemConfigInfo.s_bCanUseTeaching = Convert.ToBoolean(((JObject)JsonConvert.DeserializeObject(geMac))["data"]);
                                        }
                                        else
                                        {
                                            this.Dispatcher.Invoke(new Action(this.RunGetMacError));
                                            m_bLogining = false;

                                            this.SetLoginingState(false);
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        SystemConfigInfo.s_bCanUseTeaching = true;
                                        InfoLog.write("MAC使用权限:" + SystemConfigInfo.s_bCanUseMAC.ToString(), true);
                                    }
                                }
                                catch (Exception exMac)
                                {
                                    // An exception in the MAC check sets the teaching flag to true
                                    // but still abandons the login. It shows no window and only
                                    // writes the log line.
                                    SystemConfigInfo.s_bCanUseTeaching = true;
                                    InfoLog.write(
                                        "获取mac错误:" + exMac.Message + ":::" + exMac.StackTrace, true);
                                    m_bLogining = false;

                                    this.SetLoginingState(false);
                                    return;
                                }
                                // AsnyMethods receives isQR boxed as its object argument. It
                                // starts before the window switch and runs alongside it. Because
                                // it is a background thread, it does not keep the process alive
                                // once the foreground threads end.
                                Thread ta = new Thread(new ParameterizedThreadStart(AsnyMethods));
                                ta.IsBackground = true;//必须设置为后台进程。
                                ta.Start(isQR);
                                try
                                {
                                    // The timer is stopped only if one exists. A failure here is
                                    // just logged under the MAC error text and does not stop the
                                    // login.
                                    if (m_icomnetTimer != null)
                                    {
                                        m_icomnetTimer.Stop();
                                    }
                                }
                                catch (Exception exMac)
                                {
                                    InfoLog.write(
                                        "获取mac错误:" + exMac.Message + ":::" + exMac.StackTrace, true);

                                }

                                InfoLog.write("界面跳转", true);
                                m_bLogining = false;

                                this.SetLoginingState(false);
                                // The busy state is cleared before the next window is opened, so
                                // RunAboutWindow runs with the login window no longer marked as
                                // logging in.
                                this.Dispatcher.Invoke(new Action(this.RunAboutWindow));

                            }
                            else
                            {
                                // The outer success was true but the nested person document
                                // reported failure. Its msg is shown in a MessageAlert.
                                string info = js_personInfo["msg"].ToString();
                                InfoLog.write("获取个人信息失败1:" + logUrl + ":" + tpersonInfo, true);
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    MessageAlert ma = new MessageAlert();
                                    ma.msg = info;
                                    ma.Show();
                                }));
                                m_bLogining = false;
                                this.SetLoginingState(false);
                                return;
                            }
                        }
                        else
                        {
                            try
                            {
                                //获取登陆原因。。。提示用户
                                InfoLog.write("获取登陆返回错误：" + logUrl + ":" + strHttp, true);
                                // Starts from a default failure text. It then tries msg, then
                                // data; if either key is missing, the null indexer result makes
                                // ToString throw and moves on to the next option. The ErrorLogin
                                // window shows whichever text was found last.
                                string info = "登陆失败";
                                try
                                {
                                    info = js_json["msg"].ToString();

                                }
                                catch (Exception ex7)
                                {
                                    InfoLog.write("获取登陆返回错误9：" + ex7.Message+":"+ex7.StackTrace, true);
                                    try
                                    {
                                        info = js_json["data"].ToString();

                                    }
                                    catch (Exception ex1)
                                    {
                                        InfoLog.write("获取登陆返回错误99：" + ex1.Message+":"+ex1.StackTrace, true);

                                    }

                                }
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    ErrorLogin ma = new ErrorLogin();
                                    ma.msg = info;
                                    ma.Show();

                                }));
                                
                                m_bLogining = false;
                                this.SetLoginingState(false);
                                return;
                            }
                            catch (Exception et)
                            {
                                // Reached only if the logging or the dispatcher call above throws.
                                // It shows notJsonInfo in place of the login error window.
                                this.Dispatcher.Invoke(new Action(this.notJsonInfo));
                                m_bLogining = false;
                                this.SetLoginingState(false);
                                return;
                            }



                        }



                    }
                    else
                    {
                        // A transport-level failure reported through Errormsg. The detail is
                        // logged, and the user sees only the notLogin window.
                        string info = hpm.Errormsg;
                        InfoLog.write("登陆错误:" + logUrl + ":" + info, true);

                        this.Dispatcher.Invoke(new Action(this.notLogin));
                        m_bLogining = false;
                        this.SetLoginingState(false);
                        return;
                    }

                }
                catch (Exception ex1)
                {
                    // Catches parse and cast errors from the login response and unexpected
                    // exceptions from later steps that have no catch of their own. It logs and
                    // resets the busy state but shows nothing to the user.
                    InfoLog.write("登陆错误:" + logUrl + ":" + ex1.Message, true);
                    m_bLogining = false;

                    this.SetLoginingState(false);
                    return;
                }






            }
            catch (Exception ex)
            {
                // The outermost catch covers the school request and the broadcast check. It calls
                // only SetLoginingState; the line after the try clears m_bLogining for this path.
                InfoLog.write("登陆错误:" + ex.Message + ":::" + ex.StackTrace, true);
                SetLoginingState(false);

            }
            // Reached after the outer catch, and also on the normal path, where the flag is
            // already false, since every branch inside the try returns first.
            m_bLogining = false;

        }


    }
}
