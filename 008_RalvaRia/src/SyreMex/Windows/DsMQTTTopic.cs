namespace RalvaRia.SyreMex.Windows
{
    /// <summary>MQTT topics of the teaching window (each constant holds its own name).</summary>
    public static partial class DsMQTTTopic
    {
        public const string m_Stuanswertopic = "m_Stuanswertopic";
        public const string m_Teacherclassteco = "m_Teacherclassteco";
        public const string m_TeaMulChoice = "m_TeaMulChoice";
        public const string m_StuMachineTopic = "m_StuMachineTopic";
        public const string m_StuSpecialTopic = "m_StuSpecialTopic";
        public const string m_MachineTopic = "m_MachineTopic";
    }
}
