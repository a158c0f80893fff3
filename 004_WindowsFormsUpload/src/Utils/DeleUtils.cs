namespace WindowsFormsUpload.Utils
{
    public class DeleUtils
    {
        /// <summary>
        /// 更新教师信息
        /// </summary>
        /// <param name="teacherJson"></param>
        /// <returns></returns>
        public delegate int DeleUpdateTeacher(string teacherJson);
    }
}
