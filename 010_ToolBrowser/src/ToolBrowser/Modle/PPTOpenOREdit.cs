namespace ToolBrowser.Modle
{
    /// <summary>
    /// Whether a courseware is opened to show or to edit (TeachModel.Open_or_creat).
    /// </summary>
    public enum PPTOpenOREdit
    {
        Open,
        Edit
    }
}
