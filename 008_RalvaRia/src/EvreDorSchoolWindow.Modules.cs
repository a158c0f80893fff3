using System;
using System.Windows;
using RalvaRia.ObteRix;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Windows;

namespace RalvaRia
{
    /// <summary>
    /// The main window's members its other parts call (web-page commands url16..18 and the
    /// OPEN_* commands of Analysis).
    /// </summary>
    public partial class EvreDorSchoolWindow
    {
        /// <summary>
        /// The window itself while it is open; the exit-login callback clears it.
        /// </summary>
        public static EvreDorSchoolWindow s_Instance;

        private sealed class StaticClosures
        {
            public static readonly StaticClosures Instance = new StaticClosures();

            internal void OnStartClassFailed()
            {
                new DsAlertWindow("提示", "开课失败，请重试", "确定").ShowDialog();
            }
        }

        /// <summary>
        /// Screen recording (url17): the teaching side's recording window.
        /// </summary>
        private void StratRecordAndShowFromEvreDor()
        {
            if (ManageWindows.m_staticmanagewindows != null && ManageWindows.m_staticmanagewindows.m_RecordingScreenWindow != null)
            {
                ManageWindows.m_staticmanagewindows.m_RecordingScreenWindow.Show();
            }
        }

        /// <summary>
        /// AI evaluation (url16): its module is not part of this program.
        /// </summary>
        private void BeginAIEvaluation()
        {
            ShowModuleMissing("AI测评");
        }

        /// <summary>
        /// Gaze detection (OPEN_OPEN_GAZE_DETECTION): its module is not part of this program.
        /// </summary>
        private void BeginGazeDetection()
        {
            ShowModuleMissing("视线检测");
        }

        /// <summary>
        /// The picture game (OPEN_OPEN_GAME): its module is not part of this program.
        /// </summary>
        private void BeginGetImage()
        {
            ShowModuleMissing("互动游戏");
        }

        private static void ShowModuleMissing(string name)
        {
            InfoLog.write("模块未安装:" + name, true);
            new DsAlertWindow("提示", name + "模块未安装", "确定").ShowDialog();
        }
    }
}
