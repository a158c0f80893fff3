namespace LessonPreparationToolAddIn.Model.Property
{
    /// <summary>
    /// Parameters a host window passes to AddResourceControl. The add-in only stores it; the
    /// main program's copy (RalvaRia.VSTOEditer.VstoParamsClass) carries its WPF window members.
    /// </summary>
    public class VstoParamsClass
    {
        public double DsplWidth { get; set; }
        public double DsplHeight { get; set; }
    }
}
