namespace RalvaRia.SyreMex.Windows
{
    /// <summary>The texts of the before-class download prompt (the original wording is not in the repository).</summary>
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
