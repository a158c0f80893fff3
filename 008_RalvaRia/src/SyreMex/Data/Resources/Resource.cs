namespace RalvaRia.SyreMex.Data.Resources
{
    /// <summary>The texts of the alert boxes (each holds its own name).</summary>
    public static class Resource
    {
        public const string alert = "alert";
        public const string ok = "ok";
    }
}
