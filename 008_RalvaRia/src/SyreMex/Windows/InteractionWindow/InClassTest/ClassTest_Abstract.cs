namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    /// <summary>Addresses of the class test (each constant holds its own name).</summary>
    public static partial class ClassTest_Abstract
    {
        public const string _url = "_url";
        public const string _copy_url = "_copy_url";
        public const string _publish_url = "_publish_url";
    }
}
