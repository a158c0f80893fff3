/*
 * Logs a teacher into the add-in with a signature and fills the static UserInfo and
 * SystemConfigInfo state from the server's JSON reply. Dologin builds a GET URL from a timestamp,
 * nonce, MAC address and the signature, sends it through WebUtil.HttpWebRequestAPI, and passes the
 * body to AnalysisLoginJson when Errormsg is blank. AnalysisLoginJson reads nested JSON blocks in
 * a fixed order: user info, storage settings, subjects and config flags, default subject,
 * structure and section, and then the URL dictionary. After that, UserImage reuses or downloads
 * the teacher's avatar and falls back to a bundled default bitmap. m_bLoginSuccess becomes true
 * only at the end of AnalysisLoginJson's success path or in the ok branch of AnalysisLoginJsonSZ,
 * which parses a separate reply shape.
 */
using LessonPreparationToolAddIn.ObvoTor;
using LessonPreparationToolAddIn.ObteRix;
using LessonPreparationToolAddIn.Model.Login;
using LessonPreparationToolAddIn.ServerInterface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;

namespace LessonPreparationToolAddIn.View.Login
{
    /// <summary>
    /// Holds no state except s_login_model; every other result goes into the static UserInfo and
    /// SystemConfigInfo members, which the rest of the add-in reads after login.
    /// </summary>
    class LoginFromSignare
    {
        /// <summary>
        /// Typed copy of the last login reply. AnalysisLoginJson sets it to null first, so a reply
        /// that fails to deserialize leaves null here instead of an earlier value.
        /// </summary>
        public LoginModel s_login_model;

        /// <summary>
        /// 进行登录逻辑
        /// </summary>
        public void Dologin(string signature)
        {
            // Both query values are formatted by ToNumberStringDate from two separate reads of
            // DateTime.Now.
            string time = StaticFunctionHelper.ToNumberStringDate(DateTime.Now);
            string  nonceurl = StaticFunctionHelper.ToNumberStringDate(DateTime.Now);
            // This outer catch only sees failures in logging and URL building, because the inner
            // try below already catches anything thrown by the request or by AnalysisLoginJson.
            try
            {
                //记录日志
                InfoLog.write("开始签名登录", true);
                // When s_isSchool is true the URL stays empty, and that empty URL is still logged
                // and handed to the request.
                string IDPUrl = "";
                if (!SystemConfigInfo.s_isSchool)
                {
                    // The query carries timestamp, nonce, the machine's MAC from
                    // SystemConfigInfo.m_mac, and the caller's signature, appended exactly as
                    // given.
                    IDPUrl = SystemConfigInfo.s_server + "/f/cloud_login?timestamp=" + time + "&nonce=" + nonceurl + "&mac=" + SystemConfigInfo.m_mac + "&signature=" + signature;
                    //签名验证登录cloud_login

                }
                InfoLog.write("登录的URL地址：" + IDPUrl, true);
                // HttpWebRequestAPI reports failure through httpParams.Errormsg rather than by
                // throwing, so that field is read back after the call.
                HttpParamsModel httpParams = new HttpParamsModel();
                // Outtimer here is 15000, three times the 5000 used for the avatar lookup in
                // UserImage.
                httpParams.Outtimer = 15000;
                httpParams.Url = IDPUrl;
                // Any exception here, including one thrown inside AnalysisLoginJson by a missing
                // required JSON key, is logged with the URL and ends the login without a dialog.
                try
                {
                    //调用HttpWebRequestAPI，通过get方式返回下的数据
                    string responseResult = WebUtil.HttpWebRequestAPI(httpParams);
                    //判断接口的返回调用是否成功
                    if (httpParams.Errormsg.Trim().Equals(""))
                    {
                        //返回内容不为空
                        AnalysisLoginJson(responseResult, IDPUrl);
                    }
                    else//返回错误信息
                    {
                        // A non-blank Errormsg means the request itself failed. The detail goes
                        // only to the log, and the user sees a generic contact-the-administrator
                        // message.
                        string message = httpParams.Errormsg;
                        InfoLog.write("登录返回的错误信息，url：" + IDPUrl + "===" + message, true);
                        MessageBox.Show("程序出现异常，请联系管理员！");
                        return;
                    }
                }
                catch (Exception e)
                {

                    // No dialog is shown on this path, and m_bLoginSuccess is left as it was.
                    InfoLog.write("登录返回的错误信息，url：" + IDPUrl + "===" + e.Message, true);
                    return;
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("登录返回的最外层的异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }



        /// <summary>
        /// 将返回的json类型的数据进行处理
        /// </summary>
        /// <param name="jsonMsg">返回的json类型的数据</param>
        /// <param name="url">访问的url</param>
        public void AnalysisLoginJson(string jsonMsg, string url="")
        {

            // The typed parse is best effort: its failure is swallowed, and the untyped JObject
            // parse below runs either way.
            try {
                s_login_model = null;
                s_login_model = (LoginModel)StaticFunctionHelper.Serializerjson(jsonMsg, typeof(LoginModel));
            }
            catch(Exception e)
            { }
            //将json格式的字符串转化为JSON对象
            JObject jsonObject = (JObject)JsonConvert.DeserializeObject(jsonMsg);
            //判断
            if (jsonObject["status"].ToString().ToLower() == "ok")
            {
                // userinfo is itself a JSON block. Converting it to text and parsing again yields
                // a JObject whether the field holds a nested object or a JSON string.
                string userinfomsg = jsonObject["userinfo"].ToString();
                JObject jsonObject1 = (JObject)JsonConvert.DeserializeObject(userinfomsg);
                // The nested block has its own status, checked apart from the outer one. A non-ok
                // value goes to the else branch, which shows the server's message.
                if (jsonObject1["status"].ToString().ToLower() == "ok")
                {
                    //2050.获取用户相关信息
                    InfoLog.write("获取用户基本信息JsonMsg:" , true);
                    // These two keys are read without a guard, so if either is missing the
                    // exception leaves this method and is logged by Dologin's inner catch.
                    UserInfo.s_identity_id = jsonObject1["identityId"].ToString();
                    UserInfo.s_person_id = jsonObject1["personId"].ToString();
                    
                    // The token is optional. A missing key is caught and stored as an empty
                    // string, so the cookie below can still be built.
                    try
                    {
                        UserInfo.s_token = jsonObject1["token"].ToString();
                    } catch(Exception e1)
                    {
                        InfoLog.write("获取用户基本信息token不存在，jsonObject1:", true);
                        UserInfo.s_token = "";
                    }                   
                    // personName and bureauId are read without a guard, like the ids above, and a
                    // missing key ends the method the same way.
                    UserInfo.s_person_name = jsonObject1["personName"].ToString();                    
                    UserInfo.s_bureau_id = jsonObject1["bureauId"].ToString();
                    // Signature login uses no credentials, so both fields are cleared and no
                    // earlier login name or password stays in UserInfo.
                    UserInfo.s_login_name = "";
                    UserInfo.s_login_pwd = "";

                    // Any identity id other than "2" is rejected with a message asking for a
                    // teacher account. The ids and token set above stay in UserInfo, and
                    // m_bLoginSuccess is not set.
                    if (UserInfo.s_identity_id != "2")
                    {
                        MessageBox.Show("此帐号不是教师身份，请用教师身份登录！");
                        return;
                    }
                    // With personId "p1", identityId "2" and token "abc", this gives
                    // "personId=p1;identityId=2;token=abc;personName=". The name slot is always
                    // empty.
                    UserInfo.s_cookie_message = string.Format("personId={0};identityId={1};token={2};personName={3}", UserInfo.s_person_id, UserInfo.s_identity_id, UserInfo.s_token, "");

                    try
                    {
                        // The default of 3 is set before parsing, so it remains when the storage
                        // block is missing, not ok, or lacks a numeric store_type.
                        SystemConfigInfo.s_store_type = 3;
                        // A missing OSSResource key throws here and lands in this block's catch,
                        // which logs it and lets login go on to the subjects.
                        var sOSSResource = jsonObject["OSSResource"].ToString();
                        var ossobj = (JObject)JsonConvert.DeserializeObject(sOSSResource);
                        if (ossobj["status"].ToString().ToLower() == "ok")
                        {
                            InfoLog.write("获取阿里资源服务器数据集成功", true);
                            // The storage settings sit one level deeper, under ossResource, and
                            // are parsed from their own text in the same way as userinfo.
                            var ossResource1 = (JObject)JsonConvert.DeserializeObject(ossobj["ossResource"].ToString());
                            SystemConfigInfo.s_resource_path = ossResource1["resource_path"].ToString();
                            SystemConfigInfo.s_bucket_name = ossResource1["bucket_name"].ToString();
                            SystemConfigInfo.s_oss_down_url = ossResource1["oss_down_url"].ToString();
                            SystemConfigInfo.s_oss_url = ossResource1["oss_url"].ToString();
                            SystemConfigInfo.s_accesskey_id = ossResource1["accesskey_id"].ToString();
                            // store_type is optional. A missing or non-integer value is swallowed
                            // and leaves the default of 3 set above.
                            try
                            {
                                SystemConfigInfo.s_store_type = int.Parse(ossResource1["store_type"].ToString());
                            }
                            catch (Exception e1)
                            {
                                
                            }
                        }
                        else
                        {
                            // A non-ok storage status ends the whole login here: the subjects, URL
                            // dictionary, avatar and m_bLoginSuccess are all skipped.
                            InfoLog.write("调用接口异常，url:" + url + "===" + sOSSResource, true);
                            string message = ossobj["message"].ToString();
                            MessageBox.Show("程序出现异常，请联系管理员！");
                            return;
                        }
                    }
                    catch (Exception e)
                    {
                        // Exceptions while reading storage settings are only logged, and login
                        // continues with the subjects.
                        InfoLog.write("2050.获取阿里资源服务器数据集失败：" + e.Message, true);
                    }

                    //2052.获取用户的所有科目
                    try
                    {
                        // Subjects come from the same reply under userAllSubjectsInfo and use the
                        // same status-then-payload layout.
                        var userAllSubjectsInfo = jsonObject["userAllSubjectsInfo"].ToString();
                        var temp1 = (JObject)JsonConvert.DeserializeObject(userAllSubjectsInfo);
                        if (temp1["status"].ToString().ToLower() == "ok")
                        {
                            var temp10 = temp1["allSubjectsInfo"].ToString();
                            JObject allSubjectsInfo = (JObject)JsonConvert.DeserializeObject(temp10);
                            // Only the first entry of subjects is read. Its stages give the stage
                            // and subject list, and its configs give the feature flags.
                            var subjects = allSubjectsInfo["subjects"].ToArray();
                            // Both flags are reset before scanning, so each ends up true only if
                            // this reply lists the matching config code.
                            SystemConfigInfo.s_bUseInteraction = false;
                            SystemConfigInfo.s_bCanUseRobotPen = false;
                            if (subjects.Length > 0)
                            {
                                JObject stage = (JObject)subjects.GetValue(0);
                                var items = stage["stages"].ToArray();
                                // Each stage adds one XD_Subject to s_CRM_XD_Subject. The list is
                                // not cleared here, so entries add to whatever it already holds.
                                foreach (JObject subject in items)
                                {
                                    //学段ID：xd_id
                                    //学段名称：xd_name
                                    //学科ID：xk_id
                                    //学科名称：xk_name
                                    SystemConfigInfo.XD_Subject sub = new SystemConfigInfo.XD_Subject();
                                    sub.xd_name = subject["xd_name"].ToString();
                                    sub.xd_id = subject["xd_id"].ToString();
                                    sub.xk_name = subject["xk_name"].ToString();
                                    sub.xk_id = subject["xk_id"].ToString();
                                    SystemConfigInfo.s_CRM_XD_Subject.Add(sub);
                                }

                                //平台交互配置
                                var configList = stage["configs"].ToArray();
                                // PPTINTERACT turns on s_bUseInteraction and ROBOTPEN turns on
                                // s_bCanUseRobotPen. Every code, including unknown ones, is
                                // written to the log.
                                foreach (JObject jo in configList)
                                {
                                    string configCode = jo["configCode"].ToString();
                                    if(configCode == "PPTINTERACT")
                                    {
                                        SystemConfigInfo.s_bUseInteraction = true;
                                    }
                                    else if (configCode == "ROBOTPEN")
                                    {
                                        SystemConfigInfo.s_bCanUseRobotPen = true;
                                    }
                                    InfoLog.write("平台教学配置项：" + configCode , true);
                                }
                            }
                            else
                            {
                                // An empty subjects array is logged, and login continues with both
                                // flags left false.
                                InfoLog.write("调用接口异常，url:" + url + "返回为null==" + userAllSubjectsInfo, true);                               
                            }
                            InfoLog.write("获取用户的所有科目成功====", true);
                        }
                        else
                        {
                            // On a non-ok status, the allSubjectsInfo content is shown to the user
                            // as the message, and the login ends before the URL dictionary and
                            // avatar steps.
                            MessageBox.Show(temp1["allSubjectsInfo"].ToString());
                            InfoLog.write("调用接口异常，url:" + url + "===" + jsonMsg, true);
                            return;
                        }

                    }
                    catch (Exception e)
                    {
                        // Any exception in the subjects block is logged, and login continues with
                        // the default-subject steps.
                        InfoLog.write("2052.获取用户的所有科目失败：" + e.Message, true);
                    }

                    //2055.获取教师缺省科目信息
                    try
                    {
                        // isSuccess chains the three lookups below: each runs only if the ones
                        // before it succeeded, and any failure triggers the fallback to the first
                        // subject entry.
                        bool isSuccess = true;
                        var userSpecialSubjectInfo = jsonObject["userSpecialSubjectInfo"].ToString();
                        var temp2 = (JObject)JsonConvert.DeserializeObject(userSpecialSubjectInfo);
                        if (temp2["status"].ToString().ToLower() == "ok")
                        {
                            // On success, all eight stage, subject, scheme and volume fields are
                            // overwritten from this block.
                            UserInfo.s_stage_name = temp2["stageName"].ToString();
                            UserInfo.s_subject_name = temp2["subjectName"].ToString();
                            UserInfo.s_scheme_name = temp2["schemeName"].ToString();
                            UserInfo.s_volume_name = temp2["volumeName"].ToString();
                            UserInfo.s_stage_id = temp2["stageId"].ToString();
                            UserInfo.s_subject_id = temp2["subjectId"].ToString();
                            UserInfo.s_scheme_id = temp2["schemeId"].ToString();
                            UserInfo.s_volume_id = temp2["volumeId"].ToString();
                        }
                        else
                        {
                            InfoLog.write("调用接口异常，url:" + url + "===" + userSpecialSubjectInfo, true);
                            isSuccess = false;
                        }

                        //2054.获取教师缺省章节
                        if (isSuccess)
                        {
                            // The default structure is read only after the default subject
                            // succeeded.
                            var userSpecialStructureInfo = jsonObject["userSpecialStructureInfo"].ToString();
                            var temp3 = (JObject)JsonConvert.DeserializeObject(userSpecialStructureInfo);
                            if (temp3["status"].ToString().ToLower() == "ok")
                            {
                                // s_structure_id is the key that the section search below matches
                                // against each subsection's structureId.
                                UserInfo.s_structure_id = temp3["structureId"].ToString();
                                UserInfo.s_classbag_id = temp3["classbagId"].ToString();

                            }
                            else
                            {
                                InfoLog.write("调用接口异常，url:" + url + "===" + userSpecialStructureInfo, true);
                                isSuccess = false;
                            }
                        }

                        //通过教师选择的教学参考书的主章ID，来查询出教师选择的章节名称eg.获取当前教师任课的科目的具体章节、小节名称、id
                        if (isSuccess)
                        {
                            var userSpecialSectionInfo = jsonObject["userSpecialSectionInfo"].ToString();
                            var temp4 = (JObject)JsonConvert.DeserializeObject(userSpecialSectionInfo);
                            if (temp4["status"].ToString().ToLower() == "ok")
                            {
                                // Each element of sections is a chapter with section_name,
                                // structureId and a subSections array.
                                Array sections = temp4["sections"].ToArray();

                                // isTrue lets the outer loop stop once the inner loop has found a
                                // match and broken out.
                                bool isTrue = false;
                                //遍历获取的章，查询出与教师已选择的章相同的章节名称
                                for (int i = 0; i < sections.Length; i++)
                                {
                                    JObject chapter = (JObject)sections.GetValue(i);
                                    string section_name = chapter["section_name"].ToString();
                                    string section_id = chapter["structureId"].ToString();
                                    // Example: if s_structure_id is "s12" and chapter A has a
                                    // subsection with structureId "s12", then chapter A's id and
                                    // name become the chapter fields, that subsection becomes the
                                    // section, and both loops stop. If nothing matches, the
                                    // chapter and section fields keep their earlier values and
                                    // isSuccess stays true.
                                    foreach (JObject item1 in chapter["subSections"].ToArray())
                                    {
                                        string sid = item1["structureId"].ToString();
                                        if (UserInfo.s_structure_id == sid)
                                        {
                                            //章id
                                            UserInfo.s_chapter_id = section_id;
                                            //章名称
                                            UserInfo.s_chapter_name = section_name;
                                            //小节id
                                            UserInfo.s_section_id = item1["structureId"].ToString();
                                            //小节名称
                                            UserInfo.s_section_name = item1["section_name"].ToString();
                                            isTrue = true;
                                            break;
                                        }
                                    }

                                    if (isTrue)
                                    {
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // A non-ok sections status is logged and clears isSuccess, which
                                // sends control to the fallback below.
                                InfoLog.write("调用接口异常，url:" + url + "===" + userSpecialSectionInfo, true);
                                isSuccess = false;
                            }
                        }

                        //如果科目没获取到，用crm获取值
                        if (!isSuccess && SystemConfigInfo.s_CRM_XD_Subject.Count > 0)
                        {
                            // The fallback takes the first subject entry but sets only stage and
                            // subject. Scheme, volume, structure and section keep whatever the
                            // earlier steps left.
                            SystemConfigInfo.XD_Subject temp = SystemConfigInfo.s_CRM_XD_Subject[0];
                            UserInfo.s_stage_id = temp.xd_id;
                            UserInfo.s_stage_name = temp.xd_name;
                            UserInfo.s_subject_id = temp.xk_id;
                            UserInfo.s_subject_name = temp.xk_name;
                        }


                        // This success line is written even when the fallback above was used.
                        InfoLog.write("2050.获取用户相关信息成功", true);
                    }
                    catch (Exception e1)
                    {
                        // An exception anywhere in the three lookups skips the fallback, is only
                        // logged, and lets login continue.
                        InfoLog.write("2055，2054，2053.获取完整的章节失败：" + e1.Message, true);
                    }

                }
                else
                {
                    // The user-info message from the server is shown as given, and the login ends
                    // before the URL dictionary and avatar steps.
                    string message = jsonObject1["message"].ToString();
                    InfoLog.write("获取用户基本信息,调用接口异常，url:" + url + "===" + userinfomsg, true);
                    MessageBox.Show(message);
                    return;
                }

                //2053.查询初始化URL
                StaticURL.InitDictionary(jsonObject["SYS_URL"].ToString());
                // The returned Image is discarded. What matters here is that UserImage always
                // leaves a path in UserInfo.s_teacher_photo unless even the default photo fails.
                UserImage();//更新教师头像
                InfoLog.write("登录成功", true);
                // This is reached only when none of the returns above fired. Exceptions caught
                // inside the try blocks do not stop it.
                SystemConfigInfo.m_bLoginSuccess = true;
            }
            else
            {
                // The message shown is read from "message" first, then from "allSubjectsInfo", and
                // stays an empty string if both are missing.
                try
                {
                    InfoLog.write("登录接口返回错误，接口地址：:" + url + "===" + jsonMsg, true);
                    string message = "";
                    try
                    {
                        message = jsonObject["message"].ToString();
                    }
                    catch (Exception e1)
                    {
                        InfoLog.write("从userinfo取message时异常：" + e1.Message + "\r\n" + e1.StackTrace, true);
                        try
                        {
                            message = jsonObject["allSubjectsInfo"].ToString();
                        }
                        catch (Exception e2)
                        {
                            InfoLog.write("从status取message时异常：" + e2.Message + "\r\n" + e2.StackTrace, true);
                        }
                    }
                    MessageBox.Show(message);
                }
                catch (Exception e1)
                {
                    // This fires if the failure logging or the dialog itself throws.
                    MessageBox.Show("返回信息异常，无法从json中获取message");
                }
            }
        }


        /// <summary>
        /// Resolves the teacher's avatar file name from the server, loads a cached copy or
        /// downloads one, and returns it as a Bitmap. Every path returns null except a successful
        /// load, and every failure applies the default photo.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Image UserImage()
        {
            Image img = null;
            string responseResult = "";
            bool photoLoaded = false;
            // The teacher id is the person id, and order_id carries the identity id.
            string postUrl = SystemConfigInfo.s_server + "/api/v1.0/getTeacherFile?teacher_id=" + UserInfo.s_person_id
                + "&order_id=" + UserInfo.s_identity_id;
            try
            {
                // The photo folder is created first, because the cache check, the download and the
                // default photo all write to or read from it.
                if (!System.IO.Directory.Exists(SystemConfigInfo.s_PhotoSavePath))
                {
                    System.IO.Directory.CreateDirectory(SystemConfigInfo.s_PhotoSavePath);
                }
                HttpParamsModel httpParams = new HttpParamsModel();
                httpParams.Url = postUrl;
                httpParams.Outtimer = 5000;

                //调用通过get方式获取下载地址，在通过获取的地址下载教师头像，存放到指定的文件下
                //调用获取下载地址
                //获取数据
                responseResult = WebUtil.HttpWebRequestAPI(httpParams);
                // As in Dologin, a blank Errormsg is the only sign that the request worked.
                if (httpParams.Errormsg.Trim().Equals(""))//没有错误信息
                {
                    //将result解析为JSON对象
                    JObject jsonObject = (JObject)JsonConvert.DeserializeObject(responseResult);
                    //判断获取是否成功
                    if (jsonObject["status"].ToString().ToLower() == "ok")
                    {
                        string teacherFile = jsonObject["teacherFile"].ToString();
                        // Execution continues after applying the default. With an empty name,
                        // Substring below throws, and the catch applies the default again.
                        if (teacherFile.Trim().Equals(""))//返回的老师头像为空
                        {
                            InfoLog.write("头像文件不存，需要写死URL" + postUrl + "===" + responseResult, true);
                            UseDefaultPhoto();
                        }

                        // Names such as "../x.jpg" that resolve outside s_PhotoSavePath are
                        // refused before the name is used in any path or URL.
                        if (!IsInsideFolder(SystemConfigInfo.s_PhotoSavePath, SystemConfigInfo.s_PhotoSavePath + "/" + teacherFile))
                        {
                            InfoLog.write("头像文件名无效：" + teacherFile, true);
                            UseDefaultPhoto();
                            return img;
                        }

                        //引擎中文件存放的格式是文件夹名取文件名的前两个字母
                        string folder = teacherFile.Substring(0, 2);
                        //文件的后缀
                        string type = teacherFile.Split('.')[1].ToString();
                        //获取下载地址的下载地址
                        string url = "";
                        //调用获取文件的下载地址
                        if (SystemConfigInfo.s_isCloud)
                        {
                            // Example: for "ab12.png", folder is "ab" and type is "png". Store
                            // type 2 gives "<prococol>://ab/ab12.png-thumb.fullpng", and store
                            // type 3 gives "<prococol>://ab/ab12.png-thumb.full.jpg". A name
                            // without a dot throws at the Split above and falls to the catch.
                            if (SystemConfigInfo.s_store_type == 2)
                            {
                                url = SystemConfigInfo.s_prococol + "://" + folder + "/" + teacherFile
                                    + "-thumb.full" + type;
                            }
                            else if (SystemConfigInfo.s_store_type == 3)
                            {
                                url = SystemConfigInfo.s_prococol + "://" + folder + "/" + teacherFile
                                    + "-thumb"+ ".full.jpg";
                            }
                            
                            // For any other store type, the URL stays empty, and the download
                            // below then fails unless the file is already cached.
                            InfoLog.write("云服务器的下载头像的地址：" + url, true);
                        }
                        else//不是云服务器
                        {
                            // Example: off the cloud, "ab12.png" becomes
                            // "<s_server>/resource/cloud/ab/ab12.png".
                            url = SystemConfigInfo.s_server + "/resource/cloud/"
                                + folder + "/" + teacherFile;
                            InfoLog.write("非云服务器的下载头像的地址：" + url, true);
                        }

                        // The cached file is looked for at the same folder-plus-name path that
                        // DownloadPic writes to.
                        bool isTrue = false;
                        //本地的文件是否存在
                        if (System.IO.File.Exists(SystemConfigInfo.s_PhotoSavePath + "/" + teacherFile) && isTrue == false)//已经下载并存在
                        {
                            // A file already on disk is reused without contacting the download
                            // URL. FileShare.ReadWrite lets the read go ahead while other handles
                            // have the file open.
                            FileStream fs = new FileStream(SystemConfigInfo.s_PhotoSavePath + "/" + teacherFile, FileMode.Open,
                                        FileAccess.Read, FileShare.ReadWrite);
                            img = new Bitmap(fs);//将文件转化为Image
                            fs.Close();
                            fs.Dispose();
                            photoLoaded = true;
                        }
                        else if (DownloadPic(SystemConfigInfo.s_PhotoSavePath + "/" + teacherFile, url) == 0)//原来不存在,但是下载成功了
                        {
                            // The freshly downloaded file is read back the same way as a cached
                            // one.
                            FileStream fs = new FileStream(SystemConfigInfo.s_PhotoSavePath + "/" + teacherFile, FileMode.Open,
                              FileAccess.Read, FileShare.ReadWrite);
                            img = new Bitmap(fs);//将文件转化为Image
                            fs.Close();
                            fs.Dispose();
                            photoLoaded = true;
                        }
                        else//原来不存在，也没有下载成功
                        {
                            // Neither cached nor downloadable: img stays null and the default path
                            // is set.
                            photoLoaded = false;
                            UseDefaultPhoto();
                        }

                        // s_teacher_photo points at the real file only after a successful load.
                        // Otherwise it holds the default path set by UseDefaultPhoto.
                        if (photoLoaded)
                        {
                            UserInfo.s_teacher_photo = SystemConfigInfo.s_PhotoSavePath + "/" + teacherFile;
                        }

                        InfoLog.write("获取教师头像结束", true);
                    }
                    else//获取失败
                    {
                        // A non-ok lookup status goes straight to the default photo without trying
                        // any download.
                        InfoLog.write("调用接口异常，url:" + postUrl + "===" + responseResult, true);
                        UseDefaultPhoto();
                    }
                }
                else
                {
                    // A failed lookup request is treated the same as a non-ok status.
                    InfoLog.write("调用接口失败：" + postUrl + "返回的信息：" + httpParams.Errormsg, true);
                    UseDefaultPhoto();
                }

            }
            catch (Exception e)
            {
                // Any exception from the folder, the parsing, the URL building or the bitmap load
                // ends here with the default photo.
                InfoLog.write("更老师头像异常退出：" + e.Message + "\r\n" + e.StackTrace, true);
                UseDefaultPhoto();
            }

            return img;
        }

        /// <summary>
        /// Resolves both paths to absolute form and checks that the file path starts with the
        /// folder path. A null or empty base resolves to the current directory.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string filePath)
        {
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                // The trailing separator keeps a folder such as "C:\p" from matching a sibling
                // such as "C:\p2\x.jpg".
                basePath += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(filePath);
            // Example: base "C:\p" and file "C:\p/../q.jpg" resolve to "C:\p\" and "C:\q.jpg", so
            // the check returns false. The comparison ignores case.
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        //使用用的默认头像
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void UseDefaultPhoto()
        {
            // Writes the bundled defaultPhoto resource into the photo folder once, then reuses it.
            // Errors are only logged and leave s_teacher_photo unchanged.
            try
            {
                if (!System.IO.File.Exists(SystemConfigInfo.s_PhotoSavePath + "/defaultPhoto.bmp"))
                {
                    // The write happens only if the file is missing, so a later login reuses the
                    // existing defaultPhoto.bmp.
                    Properties.Resources.defaultPhoto.Save(SystemConfigInfo.s_PhotoSavePath + "/defaultPhoto.bmp");
                }

                //头像获取失败，给其赋默认的头像
                UserInfo.s_teacher_photo = SystemConfigInfo.s_PhotoSavePath + "/defaultPhoto.bmp";
            }
            catch (Exception e)
            {
                InfoLog.write("自己项目的默认头像操作异常：" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        int DownloadPic(string localFile, string picurl)
        {
            // Returns 0 on success and -1 on any exception, and the caller compares the result
            // with 0.
            int ret = 0;
            try
            {
                // The response body is copied to the local file in 512-byte chunks until Read
                // returns 0.
                System.IO.Stream position = System.Net.WebRequest.Create(picurl).GetResponse().GetResponseStream();
                // OpenOrCreate is used, and UserImage calls this only when the local file does not
                // exist yet.
                FileStream fs = new FileStream(localFile, FileMode.OpenOrCreate, FileAccess.Write);
                byte[] temp = new Byte[512];
                int n = 0;
                while ((n = position.Read(temp, 0, temp.Length)) > 0)
                {
                    fs.Write(temp, 0, n);
                }
                fs.Close();
            }
            catch (Exception e)
            {
                ret = -1;
                InfoLog.write("文件下载异常：" + e.Message + "\r\n" + e.StackTrace + "===picurl:" + picurl + "\r\nlocalfile:" + localFile, true);
            }

            return ret;
        }


        /// <summary>
        /// 通过IDP登录将返回的json类型的数据进行处理
        /// </summary>
        /// <param name="jsonMsg_userinfo">返回的json类型的数据</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AnalysisLoginJsonSZ(string jsonMsg_userinfo)
        {
            // Parses a reply from another login route. Unlike AnalysisLoginJson, it only copies
            // identity fields and sets m_bLoginSuccess, and it shows no dialogs.
            try
            {
                JObject o = JObject.Parse(jsonMsg_userinfo);
                // The status comparison here is case-sensitive, unlike the lower-cased checks in
                // AnalysisLoginJson.
                if (o["status"].ToString() == "ok")
                {
                    // The user fields are read from the nested ossResource block.
                    JObject o1 = JObject.Parse(o["ossResource"].ToString());

                    // Each field is copied only when present, so a missing key leaves the earlier
                    // UserInfo value in place instead of throwing.
                    if (o1.Property("personId") != null)
                    {
                        UserInfo.s_person_id = o1["personId"].ToString();
                    }

                    if (o1.Property("personName") != null)
                    {
                        UserInfo.s_person_name = o1["personName"].ToString();
                    }

                    if (o1.Property("loginName") != null)
                    {
                        UserInfo.s_login_name = o1["loginName"].ToString();
                    }

                    if (o1.Property("identityId") != null)
                    {
                        UserInfo.s_identity_id = o1["identityId"].ToString();
                    }

                    if (o1.Property("bureauId") != null)
                    {
                        UserInfo.s_bureau_id = o1["bureauId"].ToString();
                    }


                    if (o1.Property("schoolName") != null)
                    {
                        UserInfo.s_school_name = o1["schoolName"].ToString();
                    }

                    if (o1.Property("fileGuid") != null)
                    {
                        UserInfo.s_avatar_fileid = o1["fileGuid"].ToString();
                    }

                    // Success is flagged once status is ok, whichever of the optional fields were
                    // present.
                    SystemConfigInfo.m_bLoginSuccess = true;
                }
                else
                {
                    // The whole reply object is logged on a non-ok status. No dialog is shown and
                    // m_bLoginSuccess is left as it was.
                    InfoLog.write("返回的错误信息（预留正常登录给的错误数据）：" + o, true);
                    string message = o.SelectToken("message").Value<string>();
                }
            }
            catch (System.Exception ex)
            {
                // Parse errors and other exceptions are only logged.
                InfoLog.write("登录失败，返回的异常信息如下：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

    }
}
