namespace RalvaRia.VSTOEditer
{
    /// <summary>Names of the environment variables the PowerPoint editing helpers read.</summary>
    public static class Variable
    {
        public const string DSTempCacheDir = "DSTempCacheDir";
    }
}
