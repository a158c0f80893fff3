namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// The kinds of student device a message is meant for: each is the MQTT topic those devices
    /// listen on (MQTTTool.SendMsgToTopic takes the topic as a string).
    /// </summary>
    public static class MqitClientType
    {
        public const string AllClient = "AllClient";
        public const string PadClient = "PadClient";
        public const string SETopBoxClient = "SETopBoxClient";
    }
}
