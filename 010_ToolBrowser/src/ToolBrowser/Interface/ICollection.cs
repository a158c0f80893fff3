namespace ToolBrowser.Interface
{
    /// <summary>
    /// 集合类接口
    /// </summary>
    public interface ICollection
    {
        /// <summary>
        /// 添加一个对象
        /// </summary>
        void AddForm(BaseForm baseForm);

        /// <summary>
        /// 移除一个集合中存储的对象
        /// </summary>
        void RemoveForm(BaseForm baseForm);
    }
}
