namespace RalvaRia
{
    /// <summary>Cloud addresses, paths and process names the start window uses (each constant holds its own name).</summary>
    public static partial class StaticVariables
    {
        public const string cloudUrl = "cloudUrl";
        public const string cloudIp = "cloudIp";
        public const string MTKXmlPath = "MTKXmlPath";
        public const string MQTTName = "MQTTName";
        public const string PrepareServerName = "PrepareServerName";
        public const string RenleVanTcpServer = "RenleVanTcpServer";
        public const string WisdePenRoomName = "WisdePenRoomName";
        public const string LectureBoxName = "LectureBoxName";
    }
}
