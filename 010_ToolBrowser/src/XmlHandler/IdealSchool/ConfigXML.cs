namespace XmlHandler.IdealSchool
{
    /// <summary>
    /// Names used with the configuration: TempPath is the environment variable of the temp folder.
    /// </summary>
    public class ConfigXML
    {
        public const string TempPath = "TEMP";
    }
}
