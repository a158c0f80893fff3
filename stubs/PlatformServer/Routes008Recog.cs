// Stand-in for the handwriting recognition service of the platform (not the real one; no
// recognition engine): the calls of 008 RalvaRia's ClassroomTestHWBRecTool, written from it. It
// posts a pen's points (btCode=x,y,p#…) to /bId/recognition/v2/resource/login, a subjective answer's
// picture to …/image (private cloud), registers it with …/saveStudent and submits the class's answers
// to …/AnswerInfo; each reads "status" (true = accepted). Nothing is recognised: the result is empty.
using System;
using System.Text.RegularExpressions;

namespace PlatformServer
{
    static class Routes008Recog
    {
        const string Json = "application/json; charset=utf-8";

        /// <summary>The URL-decoded value of name in a form body name=value&amp;….</summary>
        static string Field(string form, string name)
        {
            Match m = Regex.Match(form, "(?:^|&)" + name + "=([^&]*)");
            return m.Success ? System.Net.WebUtility.UrlDecode(m.Groups[1].Value) : "";
        }

        static void Status(Exchange ex, bool ok, string data = "")
        {
            ex.Reply(200, "{\"status\":" + (ok ? "true" : "false") + data + "}", Json);
        }

        /// <summary>btCode: points "x,y,p#"; answers data.result, here always empty.</summary>
        [Route("POST", "/bId/recognition/v2/resource/login")]
        static void Recognise(Exchange ex)
        {
            bool ok = Regex.IsMatch(Field(ex.BodyText, "btCode"), @"^(-?\d+,-?\d+,\d+#)+$");
            Status(ex, ok, ok ? ",\"data\":{\"result\":\"\"}" : "");
        }

        /// <summary>multipart/form-data with the picture ("image") and its key ("transform").</summary>
        [Route("POST", "/bId/recognition/v2/resource/image")]
        static void Image(Exchange ex)
        {
            string body = ex.BodyText;
            Status(ex, (ex.Request.ContentType ?? "").StartsWith("multipart/form-data") && body.Contains("name=\"image\"") && body.Contains("name=\"transform\""));
        }

        /// <summary>photo_path (the picture's id) and student_id; the resource ids answered are the photo's id.</summary>
        [Route("POST", "/bId/recognition/v2/resource/saveStudent")]
        static void SaveStudent(Exchange ex)
        {
            string photo = Field(ex.BodyText, "photo_path");
            bool ok = photo != "" && Field(ex.BodyText, "student_id") != "";
            string id = Routes004.Quote(photo);
            Status(ex, ok, ok ? ",\"resource_id_char\":" + id + ",\"resource_id_int\":" + id + ",\"resource_info_id\":" + id + ",\"resource_myinfo_id\":" + id : "");
        }

        /// <summary>teacher_id, ques_answer and stu_answer (JSON arrays) and ques_id_char.</summary>
        [Route("POST", "/bId/recognition/v2/resource/AnswerInfo")]
        static void AnswerInfo(Exchange ex)
        {
            string form = ex.BodyText;
            Status(ex, Field(form, "teacher_id") != "" && Field(form, "ques_id_char") != ""
                       && Field(form, "ques_answer").StartsWith("[") && Field(form, "stu_answer").StartsWith("["));
        }
    }
}
