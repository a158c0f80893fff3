namespace ViewDwsTool
{
    /// <summary>
    /// 窗口状态
    /// </summary>
    public enum DSWindowState
    {
        /// <summary>
        /// MAX is 0, the default for an unset DSWindowState field.
        /// </summary>
        MAX,//最大化窗口
        NOR//默认大小
    }
}
