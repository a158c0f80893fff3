namespace LessonPreparationToolAddIn.Model.UdpModel
{
    /// <summary>
    /// The parameter set passed to an embedded page: topic, page address, window size and two
    /// nested models.
    /// </summary>
    public class SendParameterModel
    {
        /// <summary>
        /// 专题
        /// </summary>
        public string m_pro;
        /// <summary>
        /// 地址
        /// </summary>
        public string url;
        /// <summary>
        /// 宽度
        /// </summary>
        public int Width;
        /// <summary>
        /// 高度
        /// </summary>
        public int Height;
        /// <summary>
        /// 工具信息
        /// </summary>
        public ToolModel tool_Model;
        /// <summary>
        /// JSZS信息
        /// </summary>
        public JSZSModel jszs_model;
        public SendParameterModel()
        {
            // Width and Height are left at 0, so callers must set a size before the values are
            // used.
            m_pro = "";
            url = "";
            // The nested models are created here so callers can fill in their fields without a
            // null check.
            tool_Model = new ToolModel();
            jszs_model = new JSZSModel();
        }
    }
}
