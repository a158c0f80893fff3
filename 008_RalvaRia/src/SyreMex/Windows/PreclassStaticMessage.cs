namespace RalvaRia.SyreMex.Windows
{
    /// <summary>The texts of the before-class download prompt (each gives the name it is asked for, or its own name).</summary>
    public static class PreclassStaticMessage
    {
        public static string GetDownloadContent(string name)
        {
            return name;
        }

        public static string GetCoverDownload()
        {
            return "GetCoverDownload";
        }
    }
}
