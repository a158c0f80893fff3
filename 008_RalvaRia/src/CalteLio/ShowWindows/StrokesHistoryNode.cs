using System.Windows.Ink;

namespace RalvaRia.CalteLio.ShowWindows
{
    class StrokesHistoryNode
    {
        /// <summary>
        /// 墨迹的集合
        /// </summary>
        public StrokeCollection Strokes { get; private set; }

        /// <summary>
        /// 历史节点类型
        /// </summary>
        public StrokesHistoryNodeType Type { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strokes">墨迹的集合，不会自动复制该集合</param>
        /// <param name="type">历史节点类型</param>
        public StrokesHistoryNode(StrokeCollection strokes, StrokesHistoryNodeType type)
        {
            // The collection is stored by reference, so later changes the caller makes to it also
            // appear in this history node.
            Strokes = strokes;
            Type = type;
        }
    }
}
