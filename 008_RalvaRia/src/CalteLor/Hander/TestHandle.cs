using RalvaRia.PelleMex.DSTest;

namespace RalvaRia.CalteLor.Hander
{
    /// <summary>
    /// Unlike SZJSEvent, most calls here invoke the event with no null check, so these handlers
    /// must be attached before the page calls in.
    /// </summary>
    class TestHandle
    {
        /// <summary>
        /// 创建TestData 新的委托
        /// </summary>
        /// <param name="questionData"></param>
        public delegate void AddTestEvent(string questionData);
        /// <summary>
        /// 插入试题事件
        /// </summary>
        public event AddTestEvent addTesthandler;

        /// <summary>
        /// 测试的父窗体
        /// </summary>
        public DSTestSelectExaminationWindow OwnerWindow { get; internal set; }

        /// <summary>
        /// 插入试题
        /// </summary>
        /// <param name="questionData"></param>
        public void InsertTestFromJS(string questionData)
        {
            // Throws NullReferenceException if nothing subscribes.
            addTesthandler(questionData);
        }



        /// <summary>
        /// 创建GetWidthAndHight 新的委托
        /// </summary>
        public delegate string DGetWidthAndHight();
        /// <summary>
        /// 获取宽高的事件
        /// </summary>
        public event DGetWidthAndHight GetWidthAndHightHandle;

        /// <summary>
        /// 获取宽高
        /// </summary>
        public string GetWidthAndHight()
        {
            // Throws when no subscriber; with several, only the last return value is used.
            return GetWidthAndHightHandle();
        }


        /// <summary>
        /// 创建SetQuesNum 新的委托
        /// </summary>
        /// <param name="quesNum"></param>
        /// <param name="zg"></param>
        public delegate string DSetQuesNum(string quesNum, string zg);
        /// <summary>
        /// 设置数据量
        /// </summary>
        public event DSetQuesNum SetQuesNumHandle;

        /// <summary>
        /// 设置数据量
        /// </summary>
        /// <param name="quesNum"></param>
        /// <param name="zg"></param>
        public void SetQuesNum(string quesNum, string zg)
        {
            // The only guarded call in this class; the string the handler returns is discarded.
            if (SetQuesNumHandle != null)
            {
                SetQuesNumHandle(quesNum, zg);
            }
        }



        /// <summary>
        /// 创建GetManageAnwsInfo 新的委托
        /// </summary>
        public delegate string DGetManageAnwsInfo();
        /// <summary>
        /// 获取简单标注
        /// </summary>
        public event DGetManageAnwsInfo GetManageAnwsInfoHandle;

        /// <summary>
        /// 获取简单标注
        /// </summary>
        public string GetManageAnwsInfo()
        {
            // Throws when no subscriber is attached.
            return GetManageAnwsInfoHandle();
        }
    }
}
