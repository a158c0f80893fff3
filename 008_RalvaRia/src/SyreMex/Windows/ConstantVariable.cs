namespace RalvaRia.SyreMex.Windows
{
    /// <summary>Constants of the teaching window (each constant holds its own name).</summary>
    public static partial class ConstantVariable
    {
        public const string m_Coursetypefileflag = "m_Coursetypefileflag";
        public const string m_CourseInkFile = "m_CourseInkFile";
    }
}
