namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    /// <summary>MQTT topics of the in-class test (each constant holds its own name).</summary>
    public static partial class MQTTTopicInfo
    {
        public const string s_lecturer_fuction = "s_lecturer_fuction";
        public const string s_lecturer_to_tea = "s_lecturer_to_tea";
        public const string s_lecturer_to_stu = "s_lecturer_to_stu";
        public const string s_lecturer_to_all = "s_lecturer_to_all";
    }
}
