namespace RalvaRia.SyreMex.Windows.InteractionWindow.Question.SubQuestion
{
    /// <summary>Device group names (each constant holds its own name).</summary>
    public static partial class DeviceGroupNameData
    {
        public const string m_categoryall = "m_categoryall";
    }
}
