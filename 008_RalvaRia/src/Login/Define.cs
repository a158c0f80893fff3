namespace RalvaRia.Login
{
    /// <summary>Login definitions (each constant holds its own name).</summary>
    public static partial class Define
    {
        public const string language_manager = "language_manager";
    }
}
