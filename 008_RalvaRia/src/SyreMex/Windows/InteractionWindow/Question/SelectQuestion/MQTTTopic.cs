namespace RalvaRia.SyreMex.Windows.InteractionWindow.Question.SelectQuestion
{
    /// <summary>MQTT topics of the quick-question windows (each constant holds its own name).</summary>
    public static partial class MQTTTopic
    {
        public const string teacherSendAllTopic = "teacherSendAllTopic";
        public const string teacherSendCodeTopic = "teacherSendCodeTopic";
        public const string RandomDbpublishResultTopic = "RandomDbpublishResultTopic";
        public const string SendStuListRequire = "SendStuListRequire";
        public const string STUDENT_CODE19_22_28_21 = "STUDENT_CODE19_22_28_21";
        public const string LERANINGPEPORTANDSTUDENT_CODE19_22_28_21 = "LERANINGPEPORTANDSTUDENT_CODE19_22_28_21";
        public const string RECORDING_CODE19_22_28_21 = "RECORDING_CODE19_22_28_21";
    }
}
