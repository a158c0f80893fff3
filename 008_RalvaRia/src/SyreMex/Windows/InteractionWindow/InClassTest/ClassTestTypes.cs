using RalvaRia.ObteRix;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    /// <summary>The tip shown with an animated slide.</summary>
    public class PPTGifInfo
    {
        public string tipsay { get; set; }
    }

    /// <summary>A message to the embedded page: the function to run and its parameter.</summary>
    public class NotifyFrameMessageMessage
    {
        public string function { get; set; }
        public string param { get; set; }
    }

    public partial class ClassTestMainWindow
    {
        /// <summary>The compressed statistics of one round, shown in the many-question window of its owner.</summary>
        public class ManyQuestionStatisticsState
        {
            public ClassTestMainWindow Owner;
            public string Gzip;

            public void ShowStatistics()
            {
                Owner.ShowClasstestres(Gzip);
            }
        }

        // The steps the collect/upload worker threads hand to the window's thread.
        private void OnCollectPapersStarted() { ShowWaitForReport(); }

        private void OnCollectPapersFinished() { ShowStatisticalPageAndHideWait(); }

        private void OnSendingDataToServer() { ShowWaitForStatistic(); }

        private void OnAnswersSentToServer() { ShowStatisticalPage(); }

        private void UpdateAfterAnswersSent() { ShowHandWriteQuestionStaticReset(); }

        private void OnSendAllDataFinished() { HideWaitAndUpdateLayout(); }

        private void OnSendAllDataFailed() { HideWaitAndUpdateLayout(); }

        private void OnUploadAnswersSucceeded() { ShowHandWriteQuestionStatic(); }

        private void ShowSaveFailedMessage()
        {
            StaticFunctionHelper.HideWaitWindow();
            new DsAlertWindow("提示", "答案保存失败，请稍后重试。", "确定").ShowDialog();
        }
    }
}

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    /// <summary>The animated-slide tips of the slide show mode.</summary>
    public class PPTModeController
    {
        private static readonly PPTModeController s_instance = new PPTModeController();
        private readonly System.Collections.Generic.List<PPTGifInfo> m_tips = new System.Collections.Generic.List<PPTGifInfo>();

        public static PPTModeController getInstance() { return s_instance; }

        public void AddNewTip(PPTGifInfo info) { m_tips.Add(info); }
    }
}
