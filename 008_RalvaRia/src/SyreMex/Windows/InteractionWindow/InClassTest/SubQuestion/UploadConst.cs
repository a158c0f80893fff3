namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
    /// <summary>Upload keys of the sub-question window (each constant holds its own name).</summary>
    public static partial class UploadConst
    {
        public const string e_json201 = "e_json201";
    }
}
