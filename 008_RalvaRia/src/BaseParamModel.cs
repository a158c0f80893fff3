namespace RalvaRia
{
    /// <summary>Button commands of the main window's web page (each constant holds its own name).</summary>
    public static partial class BaseParamModel
    {
        public const string BT_SHOW = "BT_SHOW";
        public const string BT_IDEALOPENRESOURCE = "BT_IDEALOPENRESOURCE";
        public const string BT_IDEALSTATICRESOURCE = "BT_IDEALSTATICRESOURCE";
        public const string BT_IDEALRESOURCE = "BT_IDEALRESOURCE";
        public const string BT_IDEALDOCRESOURCE = "BT_IDEALDOCRESOURCE";
        public const string BT_IDEALTEXTRESOURCE = "BT_IDEALTEXTRESOURCE";
        public const string BT_CREATDSLIVING = "BT_CREATDSLIVING";
        public const string BT_LIVE_BORADCAST = "BT_LIVE_BORADCAST";
        public const string BT_CREATDSLIVING_SCREEN = "BT_CREATDSLIVING_SCREEN";
        public const string BT_CREATDSLIVING_IDEAL = "BT_CREATDSLIVING_IDEAL";
        public const string BT_CREATDSLIVING_DOC = "BT_CREATDSLIVING_DOC";
        public const string BT_UPLOADLOG = "BT_UPLOADLOG";
        public const string BT_CLEARCACHE = "BT_CLEARCACHE";
        public const string BT_UPDATEWINDOW = "BT_UPDATEWINDOW";
        public const string BT_QUITINTERACTIVE = "BT_QUITINTERACTIVE";
        public const string BT_INTERACTIONWGG2YDS = "BT_INTERACTIONWGG2YDS";
    }
}
