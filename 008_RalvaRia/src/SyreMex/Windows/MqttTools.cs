namespace RalvaRia.SyreMex.Windows
{
    /// <summary>MQTT keys of the teaching window (each constant holds its own name).</summary>
    public static partial class MqttTools
    {
        public const string TOPICPREFIX = "TOPICPREFIX";
        public const string ClassTOPICPREFIX = "ClassTOPICPREFIX";
        public const string STULISTREQUIRETOPIC = "STULISTREQUIRETOPIC";
    }
}
