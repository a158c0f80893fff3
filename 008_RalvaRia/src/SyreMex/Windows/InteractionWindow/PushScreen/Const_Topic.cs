namespace RalvaRia.SyreMex.Windows.InteractionWindow.PushScreen
{
    /// <summary>MQTT topics of the push-screen window (each constant holds its own name).</summary>
    public static partial class Const_Topic
    {
        public const string s_topic_TeacherConnent = "s_topic_TeacherConnent";
        public const string s_topic_TeacherMonitorStu = "s_topic_TeacherMonitorStu";
        public const string s_topic_WebScreenTeacherConnent = "s_topic_WebScreenTeacherConnent";
        public const string s_topic_AssistTeachingConnent = "s_topic_AssistTeachingConnent";
        public const string s_topic_StudentConnent = "s_topic_StudentConnent";
    }
}
