namespace RalvaRia.Update.LocalResourceupdate
{
    /// <summary>The titles of the update window's warning boxes (each constant holds its own name).</summary>
    public static class DSUIStaticForm
    {
        public const string warningBxTitle = "warningBxTitle";
        public const string Warning = "Warning";
    }
}
