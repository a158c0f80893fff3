namespace ToolBrowser.Enumeration
{
    /// <summary>
    /// Supported teaching products. Values follow declaration order, starting at zero.
    /// </summary>
    public enum TeachingType
    {
        /// <summary>
        /// 理想学校
        /// </summary>
        DsIdealSchool,

        /// <summary>
        /// 理想云教室
        /// </summary>
        DsCloudRoom,

        /// <summary>
        /// 教播一体机
        /// </summary>
        DsWisdomRoom
    }
}
