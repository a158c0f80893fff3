namespace RalvaRia.SyreMex.Windows.InteractionWindow.PaperPenClass
{
    /// <summary>Texts of the paper-pen windows (each constant holds its own name).</summary>
    public static partial class StrResource
    {
        public const string QueDingJieShuBanJi = "QueDingJieShuBanJi";
        public const string TiShi = "TiShi";
    }
}
