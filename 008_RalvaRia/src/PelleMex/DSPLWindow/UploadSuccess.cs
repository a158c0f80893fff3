namespace RalvaRia.PelleMex.DSPLWindow
{
    /// <summary>Upload results of the subject-tool editor (each constant holds its own name).</summary>
    public static partial class UploadSuccess
    {
        public const string local_ossising_upload_over_save_faile_ResourceInfoId_null = "local_ossising_upload_over_save_faile_ResourceInfoId_null";
    }
}
