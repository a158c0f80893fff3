/*
 * Builds the JSON text messages that the teacher side sends to class and student clients, plus a
 * few replies going the other way. Each public method fills a Newtonsoft JObject with a "type"
 * field and that message's own fields, then returns it through ToString(), which writes indented
 * JSON. In most methods "type" is the integer value of a JsonType member written as a string. The
 * class keeps no state; some methods read SysInfoData.m_staticsysinfodata or
 * ObviBex.DsUseParam.m_staticuseparam when called, so the message carries whatever those hold at
 * that moment. Methods that target chosen classes pass the ids through AppendGroupIds, and the
 * last two methods return topic paths rather than JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using RalvaRia.ObteRix;
using RalvaRia.SyreMex.Data;

namespace RalvaRia.SyreMex.Tool.NetTools
{
    internal class JsonTool
    {
        /// <summary>
        /// Shared instance, created when the type is first used; because instances hold no fields,
        /// this one and any new JsonTool build identical messages.
        /// </summary>
        public static JsonTool m_staticjsontool = new JsonTool();
     
        /// <summary>
        /// Nothing to set up: every method builds its output only from its arguments and the shared
        /// data objects it reads.
        /// </summary>
        public JsonTool()
        {

        }

        /// <summary>
        /// 发送登录的信息到服务器
        /// </summary>
        /// <returns></returns>
        public string SendLoginInfoToServerJson()
        {
            // The enum is cast to int and then to text, so "type" is a JSON string such as "5",
            // not a number; every enum-based method here follows the same pattern.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.ReqLogin).ToString()
            };
            return jo.ToString();
        }

        /// <summary>
        /// 发送在线学生
        /// </summary>
        /// <returns></returns>
        public string SendOnlineStus()
        {
            // The student array is read from the shared parameter object each time the method
            // runs, so the list sent is whatever it holds at that moment.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.StudentOnlineTotal).ToString(),
                ["stus"] = ObviBex.DsUseParam.m_staticuseparam.m_stuarr
            };
            return jo.ToString();
        }

        /// <summary>
        /// 发送通知教师的监听状态
        /// </summary>
        public string SendListencarefullyToTea()
        {
            // Reads the current listen flag from the shared system data when called, so callers
            // must update m_listencarefully before building the message.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.NorJsonType_ListenStatus).ToString(),
                ["act"] = Data.SysInfoData.m_staticsysinfodata.m_listencarefully
            };
            return jo.ToString();
        }
        /// <summary>
        /// 发送通知学生的监听状态
        /// </summary>
        public string SendListencarefullyToClass()
        {
            // Builds the same type and the same "act" value as SendListencarefullyToTea, so the
            // two methods return identical JSON.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.NorJsonType_ListenStatus).ToString(),
                ["act"] = Data.SysInfoData.m_staticsysinfodata.m_listencarefully
            };
            return jo.ToString();
        }

      
        
        /// <summary>
        /// 传发送下线的消息
        /// </summary>
        /// <returns></returns>
        public string SendCloseToClass()
        {
            // Carries only the LessonOver type and no other fields.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.LessonOver).ToString()
            };
            return jo.ToString();
        }

        /// <summary>
        /// 发送普通文件给学生
        /// </summary>
        /// <param name="guidfilename"></param>
        /// <param name="uploadfilename"></param>
        public string SendFileToClass(string guidfilename, string uploadfilename, JArray studentlistusr)
        {
            // Both names are passed through unchanged, and the JArray of target students goes in
            // as given.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.File).ToString(),
                ["guidname"] = guidfilename,
                ["filename"] = uploadfilename,
                ["start"] = "0",  //此处表示文件当前的起始位置
                ["stuarr"] = studentlistusr  //此处表示要发送的学生
            };
            return jo.ToString();
        }

        /// <summary>
        /// 发送老师掉线时听讲的消息，使得QT端切换到自由软件
        /// </summary>
        public string SendTeacherOfflineWhenExplain(string json)
        {
            // The incoming text must be valid JSON; JObject.Parse throws on malformed input before
            // any message is built.
            JObject lndescObj = JObject.Parse(json);
            string jsonstr = lndescObj["type"].ToString();

            // wnd, url and close_status are copied from the parsed message and turned into
            // strings, so an incoming {"wnd":3,"url":1,"close_status":0} gives "wnd":"3",
            // "url":"1", "close_status":"0". A missing key gives a null token, and calling
            // ToString() on it throws. The teacher field "0" and act "2" are fixed.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.RemoveExplainWindow).ToString(),
                ["teacher"] = "0",
                ["wnd"] = lndescObj["wnd"].ToString(),
                ["url"] = lndescObj["url"].ToString(),
                ["close_status"] = lndescObj["close_status"].ToString(),
                ["act"] = "2",
                ["restore_flag"] = ""
            };
            return jo.ToString();

        }
        /// <summary>
        /// 发送同步老师关闭同屏的消息，使得QT端切换到自由软件
        /// </summary>
        public string CloseExplainTogether(double w, double h)
        {
            // Uses the same RemoveExplainWindow type as SendTeacherOfflineWhenExplain, but with
            // empty wnd and url, a numeric close_status of 0 instead of a string, and the client
            // size added as JSON numbers. For example, w = 1920 and h = 1080 become "clientWidth":
            // 1920.0 and "clientHeight": 1080.0.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.RemoveExplainWindow).ToString(),
                ["teacher"] = "0",
                ["wnd"] = "",
                ["url"] = "",
                ["close_status"] = 0,
                ["act"] = "2",
                ["restore_flag"] = "",
                ["clientWidth"] = w,
                ["clientHeight"] = h
            };
            return jo.ToString();

        }
        /// <summary>
        /// 重学生端请求要讲的内容列表
        /// </summary>
        public string SendStuListRequire()
        {
            // Carries only the StuListRequire type.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.StuListRequire).ToString()
            };
            return jo.ToString();
        }

        /// <summary>
        /// 发送学生投票的请求:isautofill代表是否随机填充
        /// </summary>
        public string SendStuVoteRequire(int isautofill)
        {
            // The item, detail and limit values are read from the shared system data when called;
            // is_autofill goes out as a JSON number, while wnd and url are fixed strings.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.SendStuVoteRequire).ToString(),
                ["opts"] = "",
                ["vote_items"] = SysInfoData.m_staticsysinfodata.m_voteitems,
                ["vote_detail"] = SysInfoData.m_staticsysinfodata.m_votecdt,
                ["vote_limit"] = SysInfoData.m_staticsysinfodata.m_votelmt,
                ["is_autofill"] = isautofill,   //是否随机填充
                ["wnd"] = "1",//类型
                ["url"] = "0",//0--表示前端新建,1--表示复用
            };
            return jo.ToString();
        }
        /// <summary>
        /// 发送关闭学生投票
        /// </summary>
        public string SendCloseVoteRequire()
        {
            // Sends the same fixed wnd and url values as SendStuVoteRequire, so the close matches
            // the window the vote opened.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.CloseStuVoteRequire).ToString(),
                ["wnd"] = "1",//类型
                ["url"] = "0",//0--表示前端新建,1--表示复用
            };
            return jo.ToString();
        }
        /// <summary>
        /// 发送学生抢答的请求
        /// </summary>
        public string SendQuestionRequire(string qust, int num, int way, int type, int subject, string rightAns, 
            int function = 1, string url = null, int multipleNum = 20, string subject_id = "", string zy_id = "",
            string class_id = "", JArray questioninfo = null, bool isGroupSend = false, JArray sendGroupList = null, List<string> groupids = null, bool isSingleSend = false, JArray userList = null, string newurl = "",bool isclasstest = false)
        {
            // answer_num is always the constant 8, and issendgroup and isSingleSend are written as
            // JSON booleans, unlike the lowercase strings used by CollectPicRequire and similar
            // methods. "opts" is not set here; the branch below adds it.
            JObject jsonObj = new JObject()
            {
                ["type"] = ((int)JsonType.SendStuQuestionRequire).ToString(),
                ["answer_items"] = qust,
                ["url"] = url,
                ["answer_num"] = 8,
                ["way"] = way,
                ["exptype"] = type,
                ["subject"] = subject,
                ["send_ans"] = rightAns,
                ["function"] = function,
                ["urlparam"] = multipleNum,
                ["restore_flag"] = "",
                ["subject_id"] = subject_id,
                ["zy_id"] = zy_id,
                ["class_id"] = class_id,
                ["questioninfo"] = questioninfo,   //知识点
                ["issendgroup"] = isGroupSend,
                ["sendGroupList"] = sendGroupList,
                ["isSingleSend"] = isSingleSend,//是否单独分享
                ["userList"] = userList,//分享的学生
                ["newurl"] = newurl,
                ["isclasstest"] = isclasstest,//是否是课时练
            };
            // In single-send mode, opts is "classid" followed by each user joined with "_", so
            // userList ["s1","s2"] gives "classid_s1_s2". userList must not be null in this mode,
            // or the foreach throws.
            if (isSingleSend == true)
            {
                //classid 传自己的话 就是单独发的题
                string groupsendstr = "classid";
                // Each JArray element is turned into a string through JToken's explicit string
                // conversion, so the elements must be plain values, not objects or arrays.
                foreach (string item in userList)
                {
                    string tempid = item;
                    groupsendstr = groupsendstr + "_" + tempid;
                }
                jsonObj["opts"] = groupsendstr;
            }
            else
            {
                // Otherwise, opts is the comma-joined class target from AppendGroupIds; if
                // groupids is null, opts is "".
                jsonObj["opts"] = AppendGroupIds(groupids);
            }
            return jsonObj.ToString();
        }

        //发送学生隐藏随堂检测的请求
        public string SendSubStuInfoToTeacher(string user,string name,
             string isMultiPic,double responesTime,string picture,
            string pictureList,string restore_flag,string send_flag)
        {
            // The restore_flag argument goes into "opts" and send_flag goes into "restore_flag".
            // respones_time is sent as a JSON number.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.ResSubStu_RespType).ToString(),
                ["user"] = user,
                ["name"] = name,
                ["ismultipic"] = isMultiPic,
                ["picture"] = picture,
                ["respones_time"] = responesTime,
                ["picturelist"] = pictureList,
                ["opts"] = restore_flag,
                ["restore_flag"] = send_flag
            };
            return jo.ToString();
        }

        /// <summary>
        /// 发送学生作答的用时
        /// </summary>
        public string SendTimeToTeacher(string name, double responesTime, string picname = "", string bitmapString = "")
        {
            // respones_time is turned into text with double.ToString(), which follows the current
            // culture, so the teacher side gets a string here rather than the number
            // SendSubStuInfoToTeacher sends.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.ResCollStu_RespType).ToString(),
                ["name"] = name,
                ["picname"] = picname,
                ["picturedata"] = bitmapString,
                ["respones_time"] = responesTime.ToString(),
                ["opts"] = "",
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }
        /// <summary>
        /// 发送学生英雄榜
        /// </summary>
        public string SendHeroListInfos(JArray jArray,int common_type=1, string statisticsData = "")
        {
            // The ranking array goes into "common" unchanged; common_type is 1 unless the caller
            // passes another value.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.HeroListInfo).ToString(),
                ["common"] = jArray,
                ["common_type"] = common_type,
                ["opts"] = "",
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }
        /// <summary>
        /// 发送课堂统计结果
        /// </summary>
        public string SendStatisticsInfos(string statisticsData)
        {
            // The statistics text is placed as one string value, and its content is not parsed or
            // checked.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.ClassStatistics).ToString(),
                ["statistics"] = statisticsData,
                ["opts"] = "",
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }

        /// <summary>
        /// Sends the correct-answer user data under the HighLightDatas type, as a single string in
        /// "correct_user".
        /// </summary>
        public string SendCorrentAnsrInfos(string correctAnsr)
        {
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.HighLightDatas).ToString(),
                ["correct_user"] = correctAnsr,
                ["opts"] = "",
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }

        /// <summary>
        /// 发送关闭抢答的请求
        /// </summary>
        public string SendCloseQuestionRequire()
        {
            // Carries no target ids; it closes the answer round that SendQuestionRequire opened.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.CloseStuQuestionRequire).ToString(),
                ["opts"] = "",
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }
        /// <summary>
        /// 发送学生第一时间答题
        /// </summary>
        public string SendFirstAnswerRequire(List<string> groupids = null)
        {
            // class_id comes from AppendGroupIds, so a null list gives "" and ["a","b"] gives
            // "classid_a,b".
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.SendStuFirstAnswer).ToString(),
                ["class_id"] = AppendGroupIds(groupids),
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }
        /// <summary>
        /// 发送学生完成
        /// </summary>
        public string SendFirstAnswerDoneRequire(string user,string name,JToken opts)
        {
            // The opts token is stored under "vote_items", while the "opts" key itself is left
            // empty.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.StuFirtAnsDone_RespType).ToString(),
                ["user"] =user,
                ["name"] = name,
                ["vote_items"] = opts,
                ["opts"] = "",
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }

        /// <summary>
        /// 发送学生随机抽人
        /// </summary>
        public string SendRandomStuRequire(string user, string name,List<string> groupids = null)
        {
            // The chosen student's user and name are sent together with the target classes, built
            // the same way as in SendFirstAnswerRequire.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.SendStuRandomRequire).ToString(),
                ["user"]=user,
                ["name"]= name,
                ["class_id"] = AppendGroupIds(groupids),
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }
        /// <summary>
        /// 发送学生完成
        /// </summary>
        public string SendRandomDoneRequire(string user, string name)
        {
            // Reply carrying the picked student's identity, with no class targeting.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.StuRandom_RespType).ToString(),
                ["user"] = user,
                ["name"] = name,
                ["opts"] = "",
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }
        /// <summary>
        /// 发送点名消息
        /// </summary>
        /// <param name="AnswerTime"></param>
        /// <param name="StudentList"></param>
        /// <returns></returns>
        public string SendCallNameRequire(int AnswerTime, JArray StudentList)
        {
            // The answer time is sent as a JSON number and the student array is sent unchanged
            // under "users".
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.CallName).ToString(),
                ["users"] = StudentList,
                ["time"] = AnswerTime,
                ["opts"] = "",
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }
        /// <summary>
        /// 发送学生端关闭收集拍照的请求
        /// </summary>
        public string CloseCollPicRequire(bool isClose)
        {
            // Uses the shared CloseCollPic type, where the numeric wnd value tells which window is
            // meant; close_status goes out as a JSON boolean.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.CloseCollPic).ToString(),
                ["wnd"] = 6,//添加
                ["url"] = 0,
                ["close_status"] = isClose,
                ["opts"] = "",
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }
        /// <summary>
        /// 发送学生端关闭批注的请求
        /// </summary>
        public string CloseSubRequire(bool isClose)
        {
            // Same CloseCollPic message as CloseCollPicRequire, with only the wnd number changed.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.CloseCollPic).ToString(),
                ["wnd"] = 7,//关闭批注
                ["url"] = 0,
                ["close_status"] = isClose,
                ["opts"] = "",
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }
        /// <summary>
        /// 发送课堂检测——截图批注——批注对象
        /// </summary>
        /// <param name="explaPic">批注的图片队列</param>
        /// <param name="type">类型</param>
        /// <returns></returns>
        public string ExplainPicRequire(JArray explaPic, int type)
        {
            // The annotation picture array and the numeric type are forwarded unchanged.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.ClassTestExplainPic).ToString(),
                ["explainpic"] = explaPic,
                ["exptype"] = type,
                ["opts"] = "",
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }

        /// <summary>
        /// Reply naming one finished picture under the SubPv_RespType type.
        /// </summary>
        public string SendPicDoneRequire(string picName)
        {
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.SubPv_RespType).ToString(),
                ["picname"] = picName,
                ["opts"] = "",
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }

        /// <summary>
        /// 发送课堂检测—关闭答疑信息
        /// </summary>
        public string CloseAnswerDoneRequire(List<string> groupids = null)
        {
            // Targets classes the same way as SendFirstAnswerRequire; a null list leaves class_id
            // as "".
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.ClosePicExplainDoneList).ToString(),
                ["class_id"] = AppendGroupIds(groupids),
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }
        /// <summary>
        /// 发送课堂检测—答疑
        /// </summary>
        public string CollectPicRequire(bool issendgroup, JArray sendGroupList, List<string> groupids = null)
        {
            // Also uses the CloseCollPic type, told apart by wnd 28. issendgroup becomes the
            // lowercase string "true" or "false", because bool.ToString() gives "True" and
            // ToLower() changes it, and it carries no close_status.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.CloseCollPic).ToString(),
                ["wnd"] = 28,//答疑添加
                ["url"] = 0,
                ["issendgroup"] = issendgroup.ToString().ToLower(),
                ["sendGroupList"] = sendGroupList,
                ["class_id"] = AppendGroupIds(groupids),
                ["restore_flag"] = ""

            };
            return jo.ToString();
        }

        /// <summary>
        /// The picture token is embedded unchanged under the VoteTimesPracticedNum type, and
        /// issendgroup is a lowercase string as in CollectPicRequire.
        /// </summary>
        public string SharePicRequire(JToken picture, bool issendgroup, JArray sendGroupList, List<string> groupids = null)
        {
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.VoteTimesPracticedNum).ToString(),
                ["picture"] = picture,
                ["issendgroup"] = issendgroup.ToString().ToLower(),
                ["sendGroupList"] = sendGroupList,
                //ClassID
                ["class_id"] = AppendGroupIds(groupids),

                ["restore_flag"] = ""
            };
            return jo.ToString();
        }

        /// <summary>
        /// 发送学生端关闭分享拍照的请求
        /// </summary>
        public string CloseSharePicRequire(bool isClose)
        {
            // CloseCollPic message with wnd 5; only wnd separates it from the other close
            // requests.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.CloseCollPic).ToString(),
                ["wnd"] = 5,//分享拍照
                ["url"] = 0,
                ["close_status"] = isClose,
                ["opts"] = "",
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }

        /// <summary>
        /// Carries only the VoteTimesAreaNum type and the empty common fields.
        /// </summary>
        public string CloseSharePic()
        {
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.VoteTimesAreaNum).ToString(),
                ["opts"] = "",
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }

        /// <summary>
        /// The screen number goes out as a JSON number under the CloseReTimesNum type.
        /// </summary>
        public string SwitchScreen(int num)
        {
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.CloseReTimesNum).ToString(),
                ["screen"] = num,
                ["opts"] = "",
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }

        /// <summary>
        /// Built key by key, so the field order is the order of these assignments; index is always
        /// -1.
        /// </summary>
        public string StudentPushScreen(int on, int location, string user, bool isstu)
        {
            JObject jo = new JObject();
            jo["type"] = ((int)JsonType.NorJsonType_MultiScreen).ToString();
            jo["on"] = on;
            jo["location"] = location;
            jo["index"] = -1;
            jo["user"] = user;
            // A student target gets the same "classid_" prefix AppendGroupIds uses, so user "s01"
            // gives "classid_s01". A non-student target leaves class_id empty.
            if (isstu)
            {
                jo["class_id"] = "classid_" + user;
            }
            else
            {
                jo["class_id"] = "";
            }
            jo["restore_flag"] = "";
            return jo.ToString();
        }

        /// <summary>
        /// answer_num is the string "10" here, while SendQuestionRequire sends the number 8;
        /// issendgroup is again a lowercase string.
        /// </summary>
        public string StartRandomAnswer( bool issendgroup = false, JArray sendGroupList = null, List<string> groupids = null)
        {
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.VoteMoreTimesNum).ToString(),
                ["answer_num"] = "10",
                ["issendgroup"] = issendgroup.ToString().ToLower(),
                ["sendGroupList"] = sendGroupList,
                ["class_id"] = AppendGroupIds(groupids),

                ["restore_flag"] = ""
            };
            return jo.ToString();
        }

        /// <summary>
        /// 发送教师改变解码类型 0表示硬解 1表示软解
        /// </summary>
        public string SendDecodeTypeJson(string type)
        {
            // The decode type string is passed through as given, and its value is not checked.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.DecodeType).ToString(),
                ["decodetype"] = type
            };
            return jo.ToString();
        }
        /// <summary>
        /// 发送是否可以被点赞
        /// </summary>
        public string CanLikeOrNot(int iscan)
        {
            // iscan is sent as a JSON number, exactly as passed.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.CanLikeOrNot).ToString(),
                ["iscan"] = iscan,
                ["opts"] = "",
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }

        public string SendPCBroadcast(int act)
        {
            // The teacher field is the fixed string "0", matching the RemoveExplainWindow messages
            // above.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.NorJsonType_BroadCast).ToString(),
                ["act"] = act,
                ["teacher"] = "0",
                ["opts"] = "",
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }

        /// <summary>
        /// 发送云盘的文件地址
        /// </summary>
        public string SendStartUpload(JArray ary)
        {
            // The URL array is embedded as given under the CloudFileUrl type.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.CloudFileUrl).ToString(),
                ["urls"] = ary
            };
            return jo.ToString();
        }

        /// <summary>
        /// 发送开始的消息
        /// </summary>
        public string SendStartUpload1()
        {
            // Despite its name, this sends only the ConnetionCheck type with no payload.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.ConnetionCheck).ToString()
            };
            return jo.ToString();
        }

        /// <summary>
        /// 发送跳出
        /// </summary>
        public string SendConnetionCheck(string type)
        {
            // The argument goes into "act" under the ReqBreak type, and class_id is always the
            // fixed "stuclass".
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.ReqBreak).ToString(),
                ["class_id"] = "stuclass",
                ["act"] = type
            };
            return jo.ToString();
        }
        /// <summary>
        /// 发送抢答
        /// </summary>
        public string QuickRobJson(int type, string user, string name)
        {
            // opts is fixed to "QuickRob" here instead of the empty string most other messages
            // use.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.QuickRob).ToString(),
                ["act"] = type,
                ["user"] = user,
                ["name"] = name,
                ["opts"] = "QuickRob",
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }
        /// <summary>
        /// 发送改变教师的分辨率
        /// </summary>
        public string SendChangeScreenQuality(string quality)
        {
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.ChangeTeacherScreenQuality).ToString(),
                ["quality"] = quality,
                ["opts"] = "",
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }
        /// <summary>
        /// 发送点赞信息
        /// </summary>
        public string SendAppraiseMessage(int act, int type, JArray users, JArray groups, string medal = "")
        {
            // Built key by key so that "medal" can be added only for one action value.
            JObject jo = new JObject();
            jo["type"] = ((int)JsonType.AppraiseMessageBoard).ToString();
            jo["act"] = act;
            jo["exptype"] = type;
            // Only act 2 adds a medal key; for any other act the key is left out, not sent as an
            // empty string.
            if (act == 2)
            {
                jo["medal"] = medal;
            }
            jo["users"] = users;
            jo["groups"] = groups;
            return jo.ToString();
        }

        /// <summary>
        /// 发送课堂结束的消息
        /// </summary>
        public string SendClassOverMessage()
        {
            JObject jo = new JObject()
            {
                ["type"] =((int)JsonType.ClassEndMsg).ToString()
            };
            return jo.ToString();
        }

        /// <summary>
        /// 发送班级的信息
        /// </summary>
        public string SendGroupInfo()
        {
            // Rebuilds the whole class tree from m_grouplist each call: one object per group
            // holding its id, its name and a Students array, all collected under "Classs".
            // m_grouplist and each group's StuList must not be null.
            JObject jo = new JObject();
            jo["type"] = ((int)JsonType.ClassInfo).ToString();
            JArray ja = new JArray();
            for (int i = 0; i < SysInfoData.m_staticsysinfodata.m_grouplist.Count; i++)
            {
                GroupInfo ginfo = SysInfoData.m_staticsysinfodata.m_grouplist[i];
                JObject jt = new JObject();
                jt["ClassID"] = ginfo.GroupID;
                jt["ClassName"] = ginfo.GroupName;
                //加入学生列表
                JArray stuja = new JArray();
                for (int j = 0; j < ginfo.StuList.Count; j++)
                {
                    StudentInfo stuinfo = ginfo.StuList[j];
                    // Student fields are renamed for the wire: Class_ID becomes dt_id, Person_ID
                    // becomes std_id, Student_Name becomes name, and Login_Name becomes
                    // std_person.
                    JObject stuto = new JObject();
                    stuto["dt_id"] = stuinfo.Class_ID;
                    stuto["std_id"] = stuinfo.Person_ID;
                    stuto["name"] = stuinfo.Student_Name;
                    stuto["std_person"] = stuinfo.Login_Name;
                    stuja.Add(stuto);
                }
                jt["Students"] = stuja;
                ja.Add(jt);
            }
            jo["Classs"] = ja;
            return jo.ToString();
        }


        public string SendGroupInfoToTea()
        {
            JObject jo = new JObject();
            jo["type"] = ((int)JsonType.ClassInfoToTeacher).ToString();
            // When the shared parameter object does not exist yet, data is sent as an empty string
            // rather than being left out.
            if(ObviBex.DsUseParam.m_staticuseparam!=null)
            {
                jo["data"] = StaticFunctionHelper.ObjectToJson(ObviBex.DsUseParam.m_staticuseparam.m_groupInfoListModel);
            }
            else
            {
                jo["data"] = "";
            }
            return jo.ToString();
        }




        /// <summary>
        /// 发送给学生板书信息
        /// </summary>
        public string SendBoardMessageToStudent(string data, string courseId)
        {
            // The board data and course id are passed through as given strings.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.StudentBook).ToString(),
                ["data"] = data,
                ["course_id"] = courseId,
                ["restore_flag"] = "",
                ["opts"] = ""
            };
            return jo.ToString();
        }
        /// <summary>
        /// 发送关闭给学生板书信息
        /// </summary>
        public string SendCloseBoardMessageToStudent()
        {
            // Carries only the CloseStudentBook type and the empty common fields, with no course
            // id.
            JObject jo = new JObject()
            {
                ["type"] = ((int)JsonType.CloseStudentBook).ToString(),
                ["restore_flag"] = "",
                ["opts"] = ""
            };
            return jo.ToString();
        }

        /// <summary>
        /// 追加班级id的
        /// </summary>
        /// <param name="groupids"></param>
        /// <returns></returns>
        private string AppendGroupIds(List<string> groupids)
        {
            // A null list gives "", which the callers put in class_id or opts unchanged.
            string groupsendstr = "";
            if (groupids == null)
            {
                groupsendstr = "";//studentids 没找到取消
            }
            else
            {
                string groupstr1 = "";
                // Each id is followed by a comma, so ["a","b"] builds "a,b," and then the trim
                // below gives "classid_a,b".
                foreach (string item in groupids)
                {
                    groupstr1 = groupstr1 + item + ",";
                }
                // This guard skips the trim for an empty list, which would otherwise call
                // Substring with a length of -1; an empty list then gives just "classid_".
                if (groupstr1.Length > 0)
                {
                    groupstr1 = groupstr1.Substring(0, groupstr1.Length - 1);
                }
                groupsendstr = "classid_" + groupstr1;
            }

            return groupsendstr;
        }

        /// <summary>
        /// 发送网络测试地址 (the page the robots, pads and set-top boxes open)
        /// </summary>
        public string InternetTestToRobotRequire(string url)
        {
            // "type" is the literal "internettest" rather than an enum number, so receivers that
            // switch on numeric types see a different value here.
            JObject jo = new JObject()
            {
                ["type"] = "internettest",
                ["url"] = url,
                ["opts"] = "",
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }

        /// <summary>
        /// 发送题目类型
        /// </summary>
        public string ShowQuestionType(int type, string opts)
        {
            // The caller chooses the type number directly, so any int becomes the "type" string
            // without going through JsonType.
            JObject jo = new JObject()
            {
                ["type"] = type.ToString(),
                ["opts"] = opts,
                ["restore_flag"] = ""
            };
            return jo.ToString();
        }

        /// <summary>
        /// 课堂统计结果的主题 (a class id narrows it to that class; null sends to all)
        /// </summary>
        public string SendStatisticsURL(string classid)
        {
            // Appends "/" and the class id only when one is given, so "c7" gives
            // "/topic/dtalk/statistics/result/c7", while null or "" gives the base topic.
            return "/topic/dtalk/statistics/result" + (string.IsNullOrEmpty(classid) ? "" : "/" + classid);
        }

        /// <summary>
        /// 汇总统计结果的主题
        /// </summary>
        public string SendErAssembleURL()
        {
            // Returns a fixed topic path, with no per-class form as in SendStatisticsURL.
            return "/topic/dtalk/assemble/result";
        }
    }
}
