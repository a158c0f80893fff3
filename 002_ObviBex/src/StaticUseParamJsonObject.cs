/*
 * Builds the JSON message strings the server sends to clients, each an object whose "code" string
 * names the message type. The teacher and student login replies copy most fields from the shared
 * DsUseParam.m_staticuseparam state and record the person id in BigDataTool. They also attach a
 * msgList of stored messages, replayed to the new client between a code 44 opening marker and a
 * code 45 closing marker. Which stored messages a client receives depends on each message's
 * restore_flag text and, for students, on their group. The other methods build small fixed-shape
 * messages from their arguments or from the shared state.
 */
using System;
using Newtonsoft.Json.Linq;

namespace ObviBex
{
    /// <summary>
    /// 用来生成已经固定格式的json
    /// </summary>
    public static class StaticUseParamJsonObject
    {
        /// <summary>
        /// 返回服务器版本+登录成功消息（老师）
        /// </summary>
        /// <returns></returns>
        public static String StaticLoginAnsTeacherJson(string res, JArray stuarr, string scrver, string upgrade, string push, string notify,string personid, string offline_login)
        {
            //返回登录成功消息给老师
            JObject obj = new JObject();
            // Code "0" with type "1" marks a teacher login reply; the student reply uses the same
            // code with type "0".
            obj["code"] = "0";
            obj["res"] = res;
            obj["type"] = "1";
            obj["name"] = DsUseParam.m_staticuseparam.m_teachername;
            obj["core"] = DsUseParam.m_staticuseparam.m_core;
            obj["push"] = push;
            obj["ver"] = DsUseParam.m_staticuseparam.m_ver;
            obj["url"] = DsUseParam.m_staticuseparam.m_downloadfilepath;
            obj["update"] = DsUseParam.m_staticuseparam.m_startupdate;
            obj["stus"] = DsUseParam.m_staticuseparam.m_stuarr;
            obj["scrver"] = scrver;
            obj["upgrade"] = upgrade;
            obj["notify"] = notify;
            obj["offline_login"] = offline_login;
            obj["classStus"] = DsUseParam.m_staticuseparam.m_allstulistname;

            //老师教学模式附加字段
            obj["classtype"] = DsUseParam.m_staticuseparam.m_classType;

            //附加字段
            try
            {
                // A null or non-numeric personid makes Parse throw. The empty catch swallows it
                // and leaves m_teaperson_id at its previous value, while the raw string is still
                // sent below.
                BigDataTool.m_staticbigdatatool.m_teaperson_id = Int32.Parse(personid);
            }
            catch (Exception e)
            {

            }

            obj["personid"] = personid;
            obj["identityid"] = "5";
            obj["ip_addr"] = DsUseParam.m_staticuseparam.m_serveraddress;
            obj["listen"] = DsUseParam.m_staticuseparam.m_listencarefully;
            obj["lock"] = DsUseParam.m_staticuseparam.m_lock;

            obj["class_id"] = DsUseParam.m_staticuseparam.m_classid;
            obj["class_name"] = DsUseParam.m_staticuseparam.m_classname;
            obj["id"] = DsUseParam.m_staticuseparam.m_teacherclientid;
            obj["can_bd"] = DsUseParam.m_staticuseparam.m_broadcast;
            obj["broadcast"] = DsUseParam.m_staticuseparam.m_broadcastmark;
            obj["broadcastname"] = DsUseParam.m_staticuseparam.m_broadcastname;
            obj["teaching_type"] = DsUseParam.m_staticuseparam.m_TeachingType;
            // bool.ToString gives "True" or "False", so this field is the string "true" or
            // "false", not a JSON boolean.
            obj["mustshowbroadcast"] = DsUseParam.m_staticuseparam.m_bMustShowBroadCast.ToString().ToLower();
            obj["resolution"] = DsUseParam.m_staticuseparam.m_quality;


            if (!DsUseParam.m_staticuseparam.m_isOffLine)
            {
                // In offline mode the groupInfoForTea key is left out entirely rather than sent
                // empty.
                obj["groupInfoForTea"] = DsUseParam.ObjectToJson(DsUseParam.m_staticuseparam.m_groupInfoListModel);
            }
            //返回留存消息
            bool breturnhuicun = false;
            int num = 0;
            JArray hmsgList = new JArray();
            // A stored message that isn't valid JSON or lacks restore_flag throws during the scan.
            // The catch logs it, and msgList keeps only what was added before that message,
            // without a closing marker.
            try
            {
                obj["notify"] = notify;
                // Both branches run the same scan over m_restoremsglist, so the teacher's stored
                // messages don't depend on the notify value.
                if (((String)obj["notify"]).Equals("1"))
                {
                    for (; num < DsUseParam.m_staticuseparam.m_restoremsglist.Count; num++)
                    {
                        // Matching is a substring test on restore_flag. With flags "all", "stu1"
                        // and "teacher,stu2", the first and third messages match, giving msgList =
                        // [44 marker, message 1, message 3, 45 marker].
                        string vk = JObject.Parse(DsUseParam.m_staticuseparam.m_restoremsglist[num])["restore_flag"].ToString();
                        if (vk.Contains("all") || vk.Contains("teacher"))
                        {
                            // breturnhuicun records that the opening 44 marker is already in the
                            // list, so it is added only once, before the first matching message.
                            if (!breturnhuicun)
                            {
                                JObject hmsg_first = new JObject();
                                hmsg_first["msg"] = "{\"code\":\"44\"}";
                                hmsgList.Add(hmsg_first);
                            }
                            JObject hmsg = new JObject();
                            hmsg["msg"] = DsUseParam.m_staticuseparam.m_restoremsglist[num];
                            hmsgList.Add(hmsg);
                            breturnhuicun = true;
                        }
                    }
                    // The closing 45 marker is added only if at least one message matched, so an
                    // empty result carries no markers at all.
                    if (breturnhuicun)
                    {
                        JObject hmsg_last = new JObject();
                        hmsg_last["msg"] = "{\"code\":\"45\"}";
                        hmsgList.Add(hmsg_last);
                    }
                    // When both stores are empty, msgList is emptied.
                    if (DsUseParam.m_staticuseparam.m_restoremsglist.Count == 0 && DsUseParam.m_staticuseparam.m_restoremsglistfile.Count == 0)
                    {
                        hmsgList.Clear();
                    }
                }
                else
                {
                    for (; num < DsUseParam.m_staticuseparam.m_restoremsglist.Count; num++)
                    {
                        string vk = JObject.Parse(DsUseParam.m_staticuseparam.m_restoremsglist[num])["restore_flag"].ToString();
                        if (vk.Contains("all") || vk.Contains("teacher"))
                        {
                            if (!breturnhuicun)
                            {
                                JObject hmsg_first = new JObject();
                                hmsg_first["msg"] = "{\"code\":\"44\"}";
                                hmsgList.Add(hmsg_first);
                            }
                            JObject hmsg = new JObject();
                            hmsg["msg"] = DsUseParam.m_staticuseparam.m_restoremsglist[num];
                            hmsgList.Add(hmsg);
                            breturnhuicun = true;
                        }
                    }
                    if (breturnhuicun)
                    {
                        JObject hmsg_last = new JObject();
                        hmsg_last["msg"] = "{\"code\":\"45\"}";
                        hmsgList.Add(hmsg_last);
                    }
                    if (DsUseParam.m_staticuseparam.m_restoremsglist.Count == 0 && DsUseParam.m_staticuseparam.m_restoremsglistfile.Count == 0)
                    {
                        hmsgList.Clear();
                    }
                }
            }
            catch (Exception ee)
            {
                DsUseParam.m_staticuseparam.m_log.Info("StaticUseParamJsonObject_ERROR_002：" + ee.Message + ",位置：" + ee.StackTrace);
            }
            // msgList is always present in the reply, as an empty array when nothing matched or
            // the scan failed at once.
            obj["msgList"] = hmsgList;
            // JObject.ToString produces indented JSON text with line breaks.
            return obj.ToString();
        }
        public static JObject StaticLoginAnsTeacherJsonStuObj(String user, string name, string push, string core,string ver)
        {
            // Returns the JObject itself rather than text, so the caller can still change it or
            // nest it in another token before serializing.
            JObject obj = new JObject
            {
                ["user"] = user,
                ["name"] = name,
                ["push"] = push,
                ["core"] = core,
                ["ver"] = ver
            };
            return obj;
        }

        /// <summary>
        /// 返回登录成功消息（学生）
        /// </summary>
        public static String StaticLoginAnsStuJson(string res, string name, String scrver, string push, string personid, string classid, string user, string id, string offline_login)
        {
            //返回登录成功消息
            JObject sobj = new JObject();
            // Student replies carry identityid "6" below, where the teacher reply carries "5".
            sobj["code"] = "0";
            sobj["res"] = res;
            sobj["type"] = "0";
            sobj["name"] = name;
            sobj["tchr"] = DsUseParam.m_staticuseparam.m_teacheruser;
            sobj["update"] = DsUseParam.m_staticuseparam.m_startupdate;
            sobj["url"] = DsUseParam.m_staticuseparam.m_downloadfilepath;
            sobj["ver"] = DsUseParam.m_staticuseparam.m_ver;
            sobj["core"] = DsUseParam.m_staticuseparam.m_core;
            sobj["push"] = push;
            sobj["scrver"] = scrver;
            sobj["status"] = DsUseParam.m_staticuseparam.m_teacherstatus;
            sobj["offline_login"] = offline_login;
            //附加字段
            try
            {
                // Parse runs before Add, so a bad personid skips the Add. Any exception from Parse
                // or from Add is swallowed, and the reply still carries the raw personid.
                BigDataTool.m_staticbigdatatool.m_datakey.Add(user, Int32.Parse(personid));
            }
            catch (Exception e)
            {

            }
            sobj["personid"] = personid;
            sobj["identityid"] = "6";
            sobj["ip_addr"] = DsUseParam.m_staticuseparam.m_serveraddress;
            sobj["listen"] = DsUseParam.m_staticuseparam.m_listencarefully;
            sobj["lock"] = DsUseParam.m_staticuseparam.m_lock;

            sobj["class_id"] = classid;
            sobj["id"] = id;
            sobj["broadcast"] = DsUseParam.m_staticuseparam.m_broadcastmark;
            sobj["broadcastname"] = DsUseParam.m_staticuseparam.m_broadcastname;
            sobj["monitor_user"] = DsUseParam.m_staticuseparam.m_monitoruser;

            sobj["teaching_type"] = DsUseParam.m_staticuseparam.m_TeachingType;
            sobj["together_name"] = DsUseParam.m_staticuseparam.m_explainingStu;
            sobj["resolution"] = DsUseParam.m_staticuseparam.m_quality;


            // groupId stays "-1" in offline mode, where no groupId or groupName keys are written.
            // It is still used in the restore filter below.
            string groupId = "-1";
            if (!DsUseParam.m_staticuseparam.m_isOffLine)
            {
                bool bloop = false;
                if (DsUseParam.m_staticuseparam.m_groupInfoListModel != null)
                {
                    // Finds the first group whose StuList has this user. bloop carries the inner
                    // break out to the outer loop, so later groups aren't searched.
                    foreach (GroupInfoModel groupmodel in DsUseParam.m_staticuseparam.m_groupInfoListModel.GroupInfo)
                    {
                        foreach (StudentInfoModel stuinfo in groupmodel.StuList)
                        {
                            if (stuinfo.User == user)
                            {
                                sobj["groupId"] = groupmodel.GroupId;
                                sobj["groupName"] = groupmodel.GroupName;
                                bloop = true;
                                break;
                            }
                        }
                        if (bloop)
                        {
                            break;
                        }
                    }
                }
                // A user in no group, or a null group model, gets groupId "-1" and the ungrouped
                // name.
                if (!bloop)
                {
                    sobj["groupId"] = "-1";
                    sobj["groupName"] = "未分组";
                }
                // The chosen group id is kept as text so the restore filter below can test
                // restore_flag against it.
                groupId = sobj["groupId"].ToString();
                
            }

            //查找全部留存
            //返回留存消息
            bool breturnhuicun = false;
            // The counters live outside the foreach, so each stored message is added at most once
            // even when several m_stuarr entries match the user.
            int num_file = 0;
            int num_normal = 0;
            JArray hmsgList = new JArray();
            try
            {
                // Only m_stuarr entries whose user equals the caller set notify and build the
                // list. Without such an entry, notify is absent and msgList stays empty.
                foreach (JToken jt in DsUseParam.m_staticuseparam.m_stuarr)
                {
                    if (((string)jt[(Object)"user"]).Equals(user))
                    {
                        sobj["notify"] = (string)jt[(Object)"notify"];

                        // notify "1" and the status "0" case below build the same list. Any other
                        // notify and status combination leaves msgList empty.
                        if (((String)sobj["notify"]).Equals("1"))
                        {
                            // Messages in m_restoremsglistfile are replayed to the student with no
                            // restore_flag filtering. The 44 marker goes before the first of them.
                            for (; num_file < DsUseParam.m_staticuseparam.m_restoremsglistfile.Count; num_file++)
                            {
                                // Setting the flag here means the normal-message loop won't add a
                                // second 44 marker after the file messages.
                                breturnhuicun = true;
                                if (num_file == 0)
                                {
                                    JObject hmsg_first = new JObject();
                                    hmsg_first["msg"] = "{\"code\":\"44\"}";
                                    hmsgList.Add(hmsg_first);
                                }
                                JObject hmsg = new JObject();
                                hmsg["msg"] = DsUseParam.m_staticuseparam.m_restoremsglistfile[num_file];
                                hmsgList.Add(hmsg);
                            }
                            for (; num_normal < DsUseParam.m_staticuseparam.m_restoremsglist.Count; num_normal++)
                            {
                                string vk = JObject.Parse(DsUseParam.m_staticuseparam.m_restoremsglist[num_normal])["restore_flag"].ToString();
                                // A normal message is sent if restore_flag contains "all", the
                                // user name, "class" or the group id, all as substring tests. For
                                // user "s1" in group "2", one file message and flags "all" and
                                // "teacher", the list is [44, file message, "all" message, 45].
                                if (vk.Contains("all") || vk.Contains(user) || vk.Contains("class")|| vk.Contains(groupId))
                                {
                                    if (!breturnhuicun)
                                    {
                                        JObject hmsg_first = new JObject();
                                        hmsg_first["msg"] = "{\"code\":\"44\"}";
                                        hmsgList.Add(hmsg_first);
                                    }
                                    JObject hmsg = new JObject();
                                    hmsg["msg"] = DsUseParam.m_staticuseparam.m_restoremsglist[num_normal];
                                    hmsgList.Add(hmsg);
                                    breturnhuicun = true;
                                }
                            }
                            if (breturnhuicun)
                            {
                                JObject hmsg_last = new JObject();
                                hmsg_last["msg"] = "{\"code\":\"45\"}";
                                hmsgList.Add(hmsg_last);
                            }
                            if (DsUseParam.m_staticuseparam.m_restoremsglist.Count == 0 && DsUseParam.m_staticuseparam.m_restoremsglistfile.Count == 0)
                            {
                                hmsgList.Clear();
                            }
                        }
                        else if (((String)jt["status"]).Equals("0"))
                        {
                            //如果是老师模式，发送自由广播留存
                            for (; num_file < DsUseParam.m_staticuseparam.m_restoremsglistfile.Count; num_file++)
                            {
                                // Runs when the entry's notify isn't "1" but its status is "0". It
                                // builds exactly the same list as the notify branch above.
                                breturnhuicun = true;
                                if (num_file == 0)
                                {
                                    JObject hmsg_first = new JObject();
                                    hmsg_first["msg"] = "{\"code\":\"44\"}";
                                    hmsgList.Add(hmsg_first);
                                }
                                JObject hmsg = new JObject();
                                hmsg["msg"] = DsUseParam.m_staticuseparam.m_restoremsglistfile[num_file];
                                hmsgList.Add(hmsg);
                            }
                            for (; num_normal < DsUseParam.m_staticuseparam.m_restoremsglist.Count; num_normal++)
                            {
                                string vk = JObject.Parse(DsUseParam.m_staticuseparam.m_restoremsglist[num_normal])["restore_flag"].ToString();
                                if (vk.Contains("all") || vk.Contains(user) || vk.Contains("class")|| vk.Contains(groupId))
                                {
                                    if (!breturnhuicun)
                                    {
                                        JObject hmsg_first = new JObject();
                                        hmsg_first["msg"] = "{\"code\":\"44\"}";
                                        hmsgList.Add(hmsg_first);
                                    }
                                    JObject hmsg = new JObject();
                                    hmsg["msg"] = DsUseParam.m_staticuseparam.m_restoremsglist[num_normal];
                                    hmsgList.Add(hmsg);
                                    breturnhuicun = true;
                                }
                            }
                            if (breturnhuicun)
                            {
                                JObject hmsg_last = new JObject();
                                hmsg_last["msg"] = "{\"code\":\"45\"}";
                                hmsgList.Add(hmsg_last);
                            }
                            if (DsUseParam.m_staticuseparam.m_restoremsglist.Count == 0 && DsUseParam.m_staticuseparam.m_restoremsglistfile.Count == 0)
                            {
                                hmsgList.Clear();
                            }
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                // A malformed stored message or a student entry missing its user, notify or status
                // field lands here. It is only logged, and the reply still goes out with whatever
                // msgList holds.
                DsUseParam.m_staticuseparam.m_log.Info("StaticUseParamJsonObject_ERROR_001：" + ee.Message + ",位置：" + ee.StackTrace);
            }
            // The student reply always carries msgList, possibly as an empty array.
            sobj["msgList"] = hmsgList;
            return sobj.ToString();
        }

        /// <summary>
        /// 推送客户端登录成功消息
        /// </summary>
        /// <param name="user"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static String StaticStuLoginSuccess(string user, string name, string core, string ver, String push, string upgrade, string status, string ip)
        {
            // Code "2" announces a client login to other clients. Every field comes from the
            // arguments rather than the shared state.
            JObject obj = new JObject
            {
                ["code"] = "2",
                ["user"] = user,
                ["name"] = name,
                ["core"] = core,
                ["ver"] = ver,
                ["push"] = push,
                ["upgrade"] = upgrade,
                ["status"] = status,
                ["ip"] = ip
            };
            return obj.ToString();
        }

        /// <summary>
        /// 推送客户端登录成功消息
        /// </summary>
        /// <returns></returns>
        public static String StaticTeaLoginSuccess()
        {
            // Code "3" carries the teacher's user name and current status from the shared state.
            JObject obj = new JObject
            {
                ["code"] = "3",
                ["tchr"] = DsUseParam.m_staticuseparam.m_teacherusername,
                ["status"] = DsUseParam.m_staticuseparam.m_teacherstatus
            };
            return obj.ToString();
        }

        /// <summary>
        /// 推送客户端学生下线消息
        /// </summary>
        /// <param name="user"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static String StaticTeaOffline(String user, String name)
        {
            // Code "31" names a client that went offline by user and display name.
            JObject obj = new JObject
            {
                ["code"] = "31",
                ["user"] = user,
                ["name"] = name
            };
            return obj.ToString();
        }

        /// <summary>
        /// 全体一键升级客户端
        /// </summary>
        public static String StaticOneKeyUpdate()
        {
            // Code "4" starts a client upgrade. The tchr field here holds the server address, not
            // a teacher name.
            JObject obj = new JObject
            {
                ["code"] = "4",
                ["tchr"] = DsUseParam.m_staticuseparam.m_serveraddress
            };
            return obj.ToString();
        }

        /// <summary>
        /// 关闭某个学生的远程指导
        /// </summary>
        public static String StaticDelipScreen(String num, String res)
        {
            JObject obj = new JObject
            {
                ["code"] = "5",
                ["num"] = num,
                ["res"] = res
            };
            return obj.ToString();
        }

        /// <summary>
        /// 推送屏幕结果
        /// </summary>
        public static String StaticPushScreenResult(String res, string user)
        {
            JObject obj = new JObject
            {
                ["code"] = "6",
                ["user"] = user,
                ["res"] = res
            };
            return obj.ToString();
        }

        /// <summary>
        /// 显示登录次数过多
        /// </summary>
        public static String StaticReturnRepeatLoginJson(String clientid)
        {
            // Code "36" reports a repeated login for the given client id. The same-role case below
            // uses code "52" with the same shape.
            JObject obj = new JObject
            {
                ["code"] = "36",
                ["id"] = clientid
            };
            return obj.ToString();
        }

        /// <summary>
        /// 显示登录次数过多同角色
        /// </summary>
        /// <returns></returns>
        public static String StaticReturnRepeatLoginJson2(String clientid)
        {
            JObject obj = new JObject
            {
                ["code"] = "52",
                ["id"] = clientid
            };
            return obj.ToString();
        }

        /// <summary>
        /// 推送白板程序控制模式状态,在学生登录成功推送
        /// </summary>
        /// <returns></returns>
        public static String StaticReturnControlStateToWhiteBoard()
        {
            // Code "100" sends the current listen-carefully and lock states from the shared state.
            JObject obj = new JObject
            {
                ["code"] = "100",
                ["listencare"] = DsUseParam.m_staticuseparam.m_listencarefully,
                ["lock"] = DsUseParam.m_staticuseparam.m_lock
            };
            return obj.ToString();
        }

        /// <summary>
        /// 推送白板,学生信息,增加或修改-已此处，发送该student为主体码
        /// </summary>
        /// <returns></returns>
        public static String StaticSendStuInfoToWhiteBoard(JToken jtoken,bool online)
        {
            // Code "101" wraps a single student token. online is written as a real JSON boolean.
            JObject obj = new JObject
            {
                ["code"] = "101",
                ["stu"] = jtoken,
                ["online"] = online
            };
            return obj.ToString();
        }

        /// <summary>
        /// 推送白板,学生信息列表
        /// </summary>
        /// <returns></returns>
        public static String StaticSendStuInfoListToWhiteBoard()
        {
            // Code "103" serializes the whole m_stuarr list as it stands at call time.
            JObject obj = new JObject
            {
                ["code"] = "103",
                ["stus"] = DsUseParam.m_staticuseparam.m_stuarr
            };
            return obj.ToString();
        }

        /// <summary>
        /// 推送白板,切换用户，关闭界面
        /// </summary>
        /// <returns></returns>
        public static String StaticSendCloseAllInterForm()
        {
            JObject obj = new JObject
            {
                ["code"] = "102"
            };
            return obj.ToString();
        }

        /// <summary>
        /// 询问是否为理想盒子
        /// </summary>
        /// <returns></returns>
        public static String StaticAskIsUseEvreDorBox()
        {
            JObject obj = new JObject
            {
                ["code"] = "71"
            };
            return obj.ToString();
        }

        /// <summary>
        /// 关闭某个学生的抢屏展播
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public static String CloseUserPushScreen(String user)
        {
            JObject obj = new JObject
            {
                ["code"] = "77",
                ["user"] = user
            };
            return obj.ToString();
        }

        /// <summary>
        /// 关闭某个学生的远程指导
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public static String CloseStudentPushScreen(String user)
        {
            // The fixed on, pos and splitNum values and the empty user are part of the code "54"
            // message. For user "s1", restore_flag becomes "teacher,s1", which matches both the
            // teacher's restore filter and student s1's filter in the login replies above.
            JObject obj = new JObject
            {
                ["code"] = "54",
                ["on"] = 2,
                ["pos"] = 0,
                ["splitNum"] = -1,
                ["user"] = "",
                ["restore_flag"] = ("teacher," + user)
            };
            return obj.ToString();
        }

        /// <summary>
        /// 关闭班级全部的远程指导
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public static String CloseAllUserPushScreen(String num)
        {
            JObject obj = new JObject
            {
                ["code"] = "53",
                ["num"] = num
            };
            return obj.ToString();
        }

        /// <summary>
        /// 关闭所有抢屏展播
        /// </summary>
        public static String CloseRobScreen()
        {
            // restore_flag "all" matches the teacher and every student filter used when replaying
            // stored messages at login.
            JObject obj = new JObject
            {
                ["code"] = "56",
                ["restore_flag"] = "all"
            };
            return obj.ToString();
        }

        /// <summary>
        /// 登录判断用户在全部用户中是否存在，不存在返回错误信息
        /// </summary>
        public static String UserErrorMessage()
        {
            // Code "99" carries no other fields. The trailing comma is allowed in a C# object
            // initializer.
            JObject obj = new JObject
            {
                ["code"] = "99",
            };
            return obj.ToString();
        }
    }
}
