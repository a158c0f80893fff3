using System;
using System.Windows.Forms;
using RalvaRia.CalteLor;
using RalvaRia.ObteRix;
using RalvaRia.ObvoTor;
using RalvaRia.PelleMex.DSPreLessonAssistant;
using RalvaRia.SyreMex.Windows.InteractionWindow;

namespace RalvaRia.SyreMex
{
    /// <summary>
    /// The WinForms twin of the question-bank picker (SelectQuestionWindow), used when the
    /// program runs its windows as forms: the question-bank page in the browser, whose chosen
    /// question is handed on like the window does.
    /// </summary>
    public class SelectQuestionForm : System.Windows.Forms.Form
    {
        private readonly UCCEFControl m_cef = new UCCEFControl { Dock = DockStyle.Fill };

        public SelectQuestionForm()
        {
            Width = 1000;
            Height = 700;
            m_cef.strUrl = StaticURL.strSelectQuestionURL;
            m_cef.UCFrameLoadEnd += () =>
            {
                SelectQuestionHandler handler = new SelectQuestionHandler();
                handler.addTesthandler += questionData =>
                {
                    try
                    {
                        PreLessonAssistantHandler.SendMessageToMyself(questionData);
                        BeginInvoke(new Action(HideWindow));
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("SelectQuestionForm.addTesthandler:" + ex.Message, true);
                    }
                };
                m_cef.RegJavascript("testTest", handler);
            };
            Controls.Add(m_cef);
        }

        public void HideWindow()
        {
            Hide();
        }
    }
}
