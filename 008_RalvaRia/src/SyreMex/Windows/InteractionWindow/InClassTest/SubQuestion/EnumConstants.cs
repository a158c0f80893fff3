namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
    /// <summary>States and kinds of the sub-question window (each constant holds its own name).</summary>
    public static partial class EnumConstants
    {
        public const string m_subjective = "m_subjective";
        public const string m_RandomAnswer = "m_RandomAnswer";
        public const string OPEN = "OPEN";
        public const string RESTART = "RESTART";
        public const string m_Compete = "m_Compete";
        public const string FINAL = "FINAL";
        public const string REAL = "REAL";
    }
}
