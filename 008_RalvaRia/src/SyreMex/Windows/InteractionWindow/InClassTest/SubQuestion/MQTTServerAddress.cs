namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
    /// <summary>MQTT topics of the sub-question window (each constant holds its own name).</summary>
    public static partial class MQTTServerAddress
    {
        public const string Topic02TeacherSystem = "Topic02TeacherSystem";
        public const string Topic05PlatSystem = "Topic05PlatSystem";
    }
}
