namespace RalvaRia.SyreMex.Windows.InteractionWindow
{
    /// <summary>
    /// The question-bank page's bridge (registered on the embedded browser): the page calls these
    /// methods and the window that registered the object handles them through the events.
    /// </summary>
    public class SelectQuestionHandler
    {
        /// <summary>
        /// 插入试题
        /// </summary>
        public delegate void AddTestEvent(string questionData);
        public event AddTestEvent addTesthandler;

        /// <summary>
        /// 查看试卷（选中的试卷信息，Base64 的 JSON）
        /// </summary>
        public delegate void DViewChildrenPaper(string data);
        public event DViewChildrenPaper ViewChildrenPaperEventHandler;

        /// <summary>
        /// 是否为根试卷，回复 "true" 或 "false"
        /// </summary>
        public delegate string DIsTestRootPaper(string testid);
        public event DIsTestRootPaper IsTestRootPaperEventHandler;

        public void InsertTestFromJS(string questionData)
        {
            addTesthandler?.Invoke(questionData);
        }

        public void ViewChildrenPaper(string data)
        {
            ViewChildrenPaperEventHandler?.Invoke(data);
        }

        public string IsTestRootPaper(string testid)
        {
            return IsTestRootPaperEventHandler != null ? IsTestRootPaperEventHandler(testid) : "false";
        }
    }
}
