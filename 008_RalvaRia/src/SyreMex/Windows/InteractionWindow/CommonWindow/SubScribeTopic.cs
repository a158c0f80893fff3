namespace RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow
{
    /// <summary>MQTT topics the explain window subscribes to (each constant holds its own name).</summary>
    public static partial class SubScribeTopic
    {
        public const string m_picturecollecttosubscribe = "m_picturecollecttosubscribe";
        public const string m_sharepictiretosubscribe = "m_sharepictiretosubscribe";
        public const string m_sceenrecordshowpictopublish = "m_sceenrecordshowpictopublish";
    }
}
