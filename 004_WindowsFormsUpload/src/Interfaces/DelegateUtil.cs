using System.Windows.Forms;

namespace WindowsFormsUpload.Interfaces
{
    public class DelegateUtil
    {
        /// <summary>
        /// 格式化文本
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public delegate int DeleFormat(string message);

        /// <summary>
        /// 传递截屏出现异常的错误信息
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public delegate int DeleSnapWordFail(string errMsg);

        /// <summary>
        /// 更新进度显示
        /// </summary>
        /// <param name="pb"></param>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public delegate int DeleUpdateProgressEx(ProgressBar pb, int value, int type);

        /// <summary>
        /// Writes a message to the log; the meaning of the return value is left to the handler.
        /// </summary>
        public delegate int DeleWriteLog(string message);

        /// <summary>
        /// 截屏消息
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public delegate int DeleSnapWord(string message);


        /// <summary>
        ///  int DeleShowProgress(int maxValue, int curValue)
        /// </summary>
        /// <param name="maxValue"></param>
        /// <param name="curValue"></param>
        /// <returns></returns>
        public delegate int DeleShowProgress(int maxValue, int curValue);

        /// <summary>
        ///  更新截屏进度
        /// </summary>
        /// <param name="nCurrentIndex"></param>
        /// <param name="updateSnapProcessType"></param>
        /// <returns></returns>
        public delegate int DeleUpdateSnapProcess(int nCurrentIndex, EnumUpdateSnapProcessType updateSnapProcessType);
        /// <summary>
        /// 显示或隐藏试卷类型
        /// </summary>
        /// <param name="show"></param>
        public delegate void ShowPaperTypeDelegate(bool show);

    }
}
