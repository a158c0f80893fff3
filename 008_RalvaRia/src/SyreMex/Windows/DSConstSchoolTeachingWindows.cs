namespace RalvaRia.SyreMex.Windows
{
    /// <summary>Paths of the teaching window (each constant holds its own name).</summary>
    public static partial class DSConstSchoolTeachingWindows
    {
        public const string s_classmemberpath = "s_classmemberpath";
    }
}
