namespace RalvaRia.ObteRix
{
    /// <summary>
    /// The log the CEF handlers joined from 008 write to (010's InfoLog).
    /// </summary>
    public class InfoLog : ToolBrowser.ObteRix.InfoLog
    {
    }
}
