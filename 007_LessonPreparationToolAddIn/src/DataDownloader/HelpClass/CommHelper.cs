namespace LessonPreparationToolAddIn.DataDownloader.HelpClass
{
    public static class CommHelper
    {
        /// <summary>
        /// Class id of the courseware player control (DWS) that OfficeEdit inserts as an OLE
        /// object. This id is the add-in's own and names no installed control, so on a machine
        /// without it the insert fails and is logged.
        /// </summary>
        public const string clsid_GUID = "{00000000-0000-0000-0000-000000000000}";
    }
}
