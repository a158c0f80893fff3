using LessonPreparationToolAddIn.Enumeration;
using LessonPreparationToolAddIn.Model.UdpModel;

namespace LessonPreparationToolAddIn.ObvoTor
{
    /// <summary>
    /// 静态变量
    /// </summary>
    public class StaticVariableEnum
    {
        /// <summary>
        /// 教学版目录上传信息
        /// </summary>
        public static TeachModel jsUploadModel
        {
            // Null until code in this assembly assigns it, so readers must expect null.
            get;
            internal set;
        }

        /// <summary>
        /// 当前授课授课方式
        /// </summary>
        public static TeachingType m_TeachingType;

        /// <summary>
        /// 当前笔迹类型
        /// </summary>
        public static PenType m_PenType;
    }
}
