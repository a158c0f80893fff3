namespace RalvaRia
{
    /// <summary>Cloud addresses, paths and process names the start window uses. The process names are
    /// those of the programs StartServers and StopFileServer start ("MQTT Server.exe", "DSFileServer.exe",
    /// "RenleVanTcpServer.exe"), which ShutdownServer ends; the other constants hold their own names.</summary>
    public static partial class StaticVariables
    {
        public const string cloudUrl = "cloudUrl";
        public const string cloudIp = "cloudIp";
        public const string MTKXmlPath = "MTKXmlPath";
        public const string MQTTName = "MQTT Server";
        public const string PrepareServerName = "DSFileServer";
        public const string RenleVanTcpServer = "RenleVanTcpServer";
        public const string WisdePenRoomName = "WisdePenRoomName";
        public const string LectureBoxName = "LectureBoxName";
    }
}
