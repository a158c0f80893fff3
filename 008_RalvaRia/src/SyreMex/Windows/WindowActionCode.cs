namespace RalvaRia.SyreMex.Windows
{
    /// <summary>Window action codes (each constant holds its own name).</summary>
    public static partial class WindowActionCode
    {
        public const string Action_InClassOpenOffice = "Action_InClassOpenOffice";
        public const string Action_InClassPPTAssigment = "Action_InClassPPTAssigment";
    }
}
