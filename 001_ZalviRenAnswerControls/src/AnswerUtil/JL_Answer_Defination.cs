namespace ZalviRen.AnswerControls.AnswerUtil
{
    /// <summary>
    ///设备回调消息
    /// </summary>
    public enum JLCALLBACK_MSG
    {
        /// <summary>
        /// 设备被拔掉
        /// </summary>
        JL_MSG_PULLEDOUT = 1,
        /// <summary>
        /// 接收回复器的答案
        /// </summary>
        JL_MSG_COMINGDATA = 2,
        /// <summary>
        /// 产生错误
        /// </summary>
        JL_MSG_ERROR = 3,
        /// <summary>
        /// 发布抢答延时
        /// </summary>
        JL_MSG_VRITIME = 4,
        /// <summary>
        /// 考勤数据
        /// </summary>
        JL_MSG_ATTDATA = 5,
        /// <summary>
        /// 抢答器状态
        /// </summary>
        JL_MSG_INFO = 6

    }

    /// <summary>
    /// 模式定义
    /// </summary>
    public enum JLModeDef
    {
        /// <summary>
        /// No answering mode; StopAnswer sets this.
        /// </summary>
        JL_MODE_NONE = 0,
        /// <summary>
        /// 单人抢答
        /// </summary>
        JL_MODE_SINGLE = 1,
        /// <summary>
        /// 多人抢答-举手表决
        /// </summary>
        JL_MODE_MULTI = 2,
        /// <summary>
        /// 纸笔判定
        /// </summary>
        JL_MODE_PAPER = 3,
        /// <summary>
        /// Name the main program uses for its clicker questions, every keypad answering: the
        /// multi-answer mode.
        /// </summary>
        MulToSingel = JL_MODE_MULTI
    }


    /// <summary>
    /// Whitelist on/off flag and attendance status as reported by the receiver.
    /// </summary>
    public struct JL_DeviceStatus
    {
        public bool WhitelistStatus;
        public int AttStatus;
    }
}
