namespace RalvaRia.SyreMex.Windows.InteractionWindow.Question.SelectQuestion
{
    /// <summary>MQTT topics the quick-question windows send on (each constant holds its own name).</summary>
    public static partial class SendTopic
    {
        public const string message = "message";
        public const string SpeakAnswer = "SpeakAnswer";
        public const string mainsub = "mainsub";
    }
}
