namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    /// <summary>Constants of the in-class test (each constant holds its own name).</summary>
    public static partial class CConstant
    {
        public const string m_answerclass = "m_answerclass";
        public const string m_kglsendcodeintopic = "m_kglsendcodeintopic";
    }
}
