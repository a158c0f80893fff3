// Stand-in for the platform web API (not the real server): the class end call of 008 RalvaRia's
// teaching console (IcomNetTool.FinishClass), written from its caller. Starting a class makes no
// server call in 008 (IcomNetTool.StartClass answers itself); the teaching window's class state
// (Routes008Teach, /classroom/state) records the class as going on.
namespace PlatformServer
{
    static class Routes008Class
    {
        /// <summary>GET ?sid=&amp;pid=&amp;from=&amp;cid=: the teacher ends the class sid, which must be going on;
        /// sid and pid are required. The caller sends no cookie and only reads the reply text.</summary>
        [Route("GET", "/subject/tool/over")]
        static void ClassOver(Exchange ex)
        {
            string sid = ex.Request.QueryString["sid"];
            string pid = ex.Request.QueryString["pid"];
            if (string.IsNullOrEmpty(sid) || string.IsNullOrEmpty(pid)) { ex.Reply(400, "{\"success\":false,\"info\":\"sid and pid expected\"}", "application/json; charset=utf-8"); return; }
            lock (Routes008Teach.Classes)
            {
                bool ended;
                if (!Routes008Teach.Classes.TryGetValue(sid, out ended) || ended)
                {
                    ex.Reply(404, "{\"success\":false,\"info\":" + Routes004.Quote("no class " + sid + " going on") + "}", "application/json; charset=utf-8");
                    return;
                }
                Routes008Teach.Classes[sid] = true;
            }
            ex.Reply(200, "{\"success\":true,\"info\":" + Routes004.Quote("class " + sid + " over") + "}", "application/json; charset=utf-8");
        }
    }
}
