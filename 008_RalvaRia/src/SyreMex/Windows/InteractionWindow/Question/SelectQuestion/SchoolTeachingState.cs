namespace RalvaRia.SyreMex.Windows.InteractionWindow.Question.SelectQuestion
{
    /// <summary>The teaching mode flags of the question windows (each constant holds its own name).</summary>
    public static partial class SchoolTeachingState
    {
        public const string SchoolTeachingMode = "SchoolTeachingMode";
    }
}
