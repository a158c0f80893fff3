// Stand-in for the platform web API (not the real server): the upload-info and signature calls
// of the uploaders (006 TaldeVia CalvaLin / GetWebMessageEx).
using System;

namespace PlatformServer
{
    static class RoutesUpload
    {
        /// <summary>The resource path getOssInfo names, under which the uploaders put their keys.</summary>
        internal const string ResourcePath = "res";

        /// <summary>Storage settings as headers, read by GetWebMessageEx.GetOssInfo / CalvaLin.get_OBSInfo.</summary>
        [Route("GET", "/evredor_yy/ypt/uploadres/getOssInfo")]
        static void GetOssInfo(Exchange ex)
        {
            if (!ex.CookieOk()) { ex.Reply(401, "not logged in"); return; }
            var h = ex.Response.Headers;
            h["ID"] = ex.Server.AccessKeyId;
            h["bucket"] = ex.Server.Bucket;
            h["quesParsedPath"] = "ques/parsed";
            h["quesPngPath"] = "ques/png";
            h["quesPrimitivePath"] = "ques/primitive";
            h["resourcePath"] = ResourcePath;
            h["signatureCount"] = "100";
            ex.Reply(200, "");
        }

        /// <summary>Body "policy_pre=HEAD&amp;policy_next=FOOT" (not URL-encoded); signs HEAD + date + FOOT
        /// and answers the headers Signature and DateTime.</summary>
        [Route("POST", "/evredor_yy/ypt/uploadres/getSignature")]
        static void GetSignature(Exchange ex)
        {
            if (!ex.CookieOk()) { ex.Reply(401, "not logged in"); return; }
            string body = ex.BodyText;
            int amp = body.IndexOf("&policy_next=", StringComparison.Ordinal);
            if (!body.StartsWith("policy_pre=") || amp < 0) { ex.Reply(400, "bad policy"); return; }
            string pre = body.Substring("policy_pre=".Length, amp - "policy_pre=".Length);
            string next = body.Substring(amp + "&policy_next=".Length);
            string date = DateTime.UtcNow.ToString("R");
            ex.Response.Headers["Signature"] = ex.Server.Sign(pre + date + next);
            ex.Response.Headers["DateTime"] = date;
            ex.Reply(200, "");
        }
    }
}
