/*
 * Holds the program's page addresses as public static strings shared by the whole process. InitURL
 * builds most of them by prefixing SystemConfigInfo.s_server to relative paths looked up by key in
 * s_url, and sets the load and main pages from SystemConfigInfo.s_Path. It then copies a subset of
 * them into a new WebURLModel held in s_urlmodel. s_url, s_server and s_Path must be filled before
 * InitURL runs, and readers see empty strings until then. ObjectToJson turns an object into a JSON
 * string with DataContractJsonSerializer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows;
using RalvaRia.ObteRix;
using RalvaRia.Entities;

namespace RalvaRia.ObvoTor
{
    public class StaticURL
    {
        public static string s_zippw = "ZIP_PASSWORD_PLACEHOLDER";
        //全局应用URL
        public static WebURLModel s_urlmodel = null;
        /// <summary>
        /// Maps platform keys such as "web_subject_url" to paths. InitURL reads it by indexer, so
        /// every key it names must be present.
        /// </summary>
        public static Dictionary<string, string> s_url = new Dictionary<string, string>();
        //加载界面
        public static string strLoadURL = SystemConfigInfo.s_Path + "/web/index.html";
        //主界面
        public static string strMainURL = "";
        //赛村主界面
        public static string strSCURL = "";
        //工具箱界面
        public static string strSubjectToolURL = "";
        //课程表界面
        public static string strKCBURL = "";
        //预览界面
        public static string strPreViewURL = "";
        //视频播放界面
        public static string strVideoURL = "";
        //使用教材
        public static string strUseBookURL = "";
        //建议反馈
        public static string strAdviceURL = "";
        //帮助文档
        public static string strCallURL = "";
        //关于我们
        public static string strAboutURL = "";
        //教学计划
        public static string strCoursePlanURL = "";
        //课堂检测
        public static string strClassroomTestURL = "";
        //s出好试卷
        public static string strCDWLURL = "";
        //习题分组
        public static string strXNFZURL = "";
        //练习试一试
        public static string strLXSYURL = "";
        //智能批改
        public static string strZNPGURL = "";
        //授完低题
        public static string strSWDTURL = "";
        //幼芽模板
        public static string strYXMBURL = "";
        //预览整个课件
        public static string strPreViewURLALL = "";
        //汇总统计
        public static string strHandwritingBoardStatistics = "";
        //板书
        public static string strBoradURL = "";
        //作业
        public static string strWorkURL = "";
        //舞台
        public static string strStageURL = "";
        //舞台统计
        public static string strStatisticsURL = ""; 
        //过去式
        public static string strStatisticsURL_Future = "";
        //挑三备课
        public static string strSelectQuestionURL = "";
        //小组分析
        public static string strGroupStudent = "";
        //离线课堂: 板书页 (followed by the Base64 package server address) and 课程包页 (followed by the package id)
        public static string url_BoradURL = "/web/handboard/index.html?server=";
        public static string url_CoursePackageURL = "/web/coursepackage/index.html?packageid=";
        //项目页的地址 (课堂质量, 电子白板上传, 行政会议, 教学): empty until the platform supplies them
        public static string strClassQualityRedirectURL = "";
        public static string strVBoardUploadURL = "";
        public static string strExctiveMeetingURL = "";
        public static string strTeachURLInit = "";

        /// <summary>
        /// 初始化URL
        /// </summary>
        public static void InitURL()
        {
            try
            {
                // A null or empty map makes the call a no-op: every field and s_urlmodel keep
                // their old values, and s_urlmodel stays null if it was never built.
                if (s_url != null && s_url.Count > 0)
                {
                    strLoadURL = SystemConfigInfo.s_Path + "/web/index.html";
                    // The main window's browser opens the program's own web front page.
                    strMainURL = strLoadURL;
                    // Plain concatenation adds no separator: s_server "X/" with path "web/a" gives
                    // "X/web/a", but "X" with "web/a" gives "Xweb/a". A missing key throws
                    // KeyNotFoundException, which the outer catch logs. Fields set before that key
                    // keep their new values, later ones keep their old ones, and s_urlmodel is not
                    // rebuilt.
                    strSubjectToolURL = SystemConfigInfo.s_server + s_url["web_subject_url"];
                    strKCBURL = SystemConfigInfo.s_server + s_url["web_kcapp_url"];
                    strBoradURL = SystemConfigInfo.s_server + s_url["web_handboard_url"];
                    strWorkURL = SystemConfigInfo.s_server + s_url["web_work_url"];
                    strStageURL = SystemConfigInfo.s_server + s_url["web_stage_url"];
                    strStatisticsURL = SystemConfigInfo.s_server + s_url["web_statistics_url"];
                    strStatisticsURL_Future = SystemConfigInfo.s_server + s_url["web_statistics_url_future"];
                    strSelectQuestionURL = SystemConfigInfo.s_server + s_url["web_selectquestion_url"];
                    strGroupStudent = SystemConfigInfo.s_server + s_url["web_groupstudent_url"];
                    strPreViewURL = SystemConfigInfo.s_server + s_url["preview_courseware_url"];
                    strVideoURL = SystemConfigInfo.s_server + s_url["preview_video_url"];
                    strUseBookURL = SystemConfigInfo.s_server + s_url["web_ebook_url"];
                    strAdviceURL = SystemConfigInfo.s_server + s_url["web_feedbackadvice_url"];
                    strCallURL = SystemConfigInfo.s_server + s_url["web_helpcenter_url"];
                    strAboutURL = SystemConfigInfo.s_server + s_url["web_operationservice_url"];
                    strCoursePlanURL = SystemConfigInfo.s_server + s_url["web_courseplan_url"];
                    strClassroomTestURL = SystemConfigInfo.s_server + s_url["web_classrooomtest_url"];
                    // These four values are stored as given, without the s_server prefix, so they
                    // must already be full addresses.
                    strCDWLURL = s_url["web_fenlei_url"];
                    strXNFZURL = s_url["web_xnfz_url"];
                    strLXSYURL = s_url["web_lxsyt_url"];
                    strZNPGURL = s_url["web_znpg_url"];
                    strSWDTURL = SystemConfigInfo.s_server + s_url["web_swdt_url"];
                    strYXMBURL = SystemConfigInfo.s_server + s_url["web_yerbud_url"];
                    strPreViewURLALL = SystemConfigInfo.s_server + s_url["preview_courseware_all_url"];
                    strHandwritingBoardStatistics = SystemConfigInfo.s_server + s_url["question_statistics_url"];
                    try
                    {
                        // s_urlmodel is a snapshot: changing a strXxx field afterwards does not
                        // reach it until InitURL runs again. strWorkURL, strStageURL, both
                        // statistics fields, strSelectQuestionURL and strGroupStudent are not
                        // copied into it.
                        s_urlmodel = new WebURLModel();
                        s_urlmodel.StrLoadURL = strLoadURL;
                        // strSCURL is not set in InitURL, so it carries whatever value it held
                        // before.
                        s_urlmodel.StrMainURL = strMainURL;
                        s_urlmodel.StrSCURL = strSCURL;
                        s_urlmodel.StrSubjectToolURL = strSubjectToolURL;
                        s_urlmodel.StrKCBURL = strKCBURL;
                        s_urlmodel.StrPreViewURL = strPreViewURL;
                        s_urlmodel.StrVideoURL = strVideoURL;
                        s_urlmodel.StrUseBookURL = strUseBookURL;
                        s_urlmodel.StrAdviceURL = strAdviceURL;
                        s_urlmodel.StrCallURL = strCallURL;
                        s_urlmodel.StrAboutURL = strAboutURL;
                        s_urlmodel.StrCoursePlanURL = strCoursePlanURL;
                        s_urlmodel.StrClassroomTestURL = strClassroomTestURL;
                        s_urlmodel.StrCDWLURL = strCDWLURL;
                        s_urlmodel.StrXNFZURL = strXNFZURL;
                        s_urlmodel.StrLXSYURL = strLXSYURL;
                        s_urlmodel.StrZNPGURL = strZNPGURL;
                        s_urlmodel.StrSWDTURL = strSWDTURL;
                        s_urlmodel.StrYXMBURL = strYXMBURL;
                        s_urlmodel.StrPreViewURLALL = strPreViewURLALL;
                        s_urlmodel.StrHandwritingBoardStatistics = strHandwritingBoardStatistics;
                        s_urlmodel.StrBoradURL = strBoradURL;
                    }
                    catch(Exception ex)
                    {

                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with their message and stack trace rather than rethrown, so
                // the caller carries on with whatever URLs were set.
                DSUtil.InfoLog.write("StaticURL.InitURL has err:" + ex.Message + ";stacktrace:" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 对象转化成json字符串
        /// </summary>
        /// <param name="obj">需要转化的对象</param>
        public static string ObjectToJson(object obj)
        {
            // The runtime type is used, so members of a derived class are included. A null obj
            // throws NullReferenceException here, and the type must be serializable as a data
            // contract.
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(obj.GetType());
            MemoryStream stream = new MemoryStream();
            serializer.WriteObject(stream, obj);
            byte[] dataBytes = new byte[stream.Length];
            // WriteObject leaves the position at the end, so the stream is rewound before the
            // whole buffer is read back.
            stream.Position = 0;
            stream.Read(dataBytes, 0, (int)stream.Length);
            // The serializer writes UTF-8 by default, so this decode yields the JSON text. For
            // example, a data contract with member Name set to "a" gives {"Name":"a"}.
            return Encoding.UTF8.GetString(dataBytes);
        }
    }
}
