namespace RalvaRia.SyreMex.Windows.InteractionWindow.StudentAppraise.UserPages
{
    /// <summary>Names of the appraisal pages (each constant holds its own name).</summary>
    public static partial class InterationWindow
    {
        public const string ENTERINTERATION_STUDENT_SIDEBAR = "ENTERINTERATION_STUDENT_SIDEBAR";
        public const string ENTERINTERATION_STUDENT = "ENTERINTERATION_STUDENT";
        public const string ENTERINTERATION_GROUP_SIDEBAR = "ENTERINTERATION_GROUP_SIDEBAR";
        public const string ENTERINTERATION_GROUP = "ENTERINTERATION_GROUP";
    }
}
