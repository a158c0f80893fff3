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
        /// <summary>What the many-question statistics panel shows.</summary>
        public enum ManyQuestionStatisticsState { None, Statistics, Detail }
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
