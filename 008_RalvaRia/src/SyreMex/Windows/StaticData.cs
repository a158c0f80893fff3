namespace RalvaRia.SyreMex.Windows
{
    /// <summary>Shared teaching state keys (each constant holds its own name).</summary>
    public static partial class StaticData
    {
        public static partial class TeachingCondition
        {
            public const string Normal = "Normal";
        }
    }
}
