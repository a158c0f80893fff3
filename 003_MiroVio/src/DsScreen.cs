using System;
using System.Windows.Forms;
using static MiroVio.Tools.ScreenEventTool;

namespace MiroVio
{
    /// <summary>
    /// The window ManageScreen opens: it holds the one-, four- and six-pane forms as child forms
    /// and shows the one the layout asks for.
    /// </summary>
    public class DsScreen : Form
    {
        EltaNix.OneScreenForm m_one = new EltaNix.OneScreenForm();
        EltaNix.FourScreenForm m_four = new EltaNix.FourScreenForm();
        EltaNix.SixScreenForm m_six = new EltaNix.SixScreenForm();

        public DsScreen()
        {
            Text = "理想推屏";
            FormBorderStyle = FormBorderStyle.None;
            foreach (Form form in new Form[] { m_one, m_four, m_six })
            {
                form.TopLevel = false;
                form.Dock = DockStyle.Fill;
                Controls.Add(form);
            }
        }

        /// <summary>
        /// Shows the layout for style "1", "4" or "6" and hides the others.
        /// </summary>
        public void SetState(string style)
        {
            m_one.Visible = style == "1";
            m_four.Visible = style == "4";
            m_six.Visible = style == "6";
            if (style == "4") m_four.SetToPrepare();
            if (style == "6") m_six.SetToPrepare();
        }

        /// <summary>
        /// Stops the stream of every pane in every layout.
        /// </summary>
        public void CloseAllScreens()
        {
            Screen_Event_Tool.SetOneScreenState("stop", "", "");
            for (int i = 1; i <= 6; i++)
            {
                if (i <= 4) Screen_Event_Tool.SetFourScreenState(i.ToString(), "stop", "", "");
                Screen_Event_Tool.SetSixScreenState(i.ToString(), "stop", "", "");
            }
        }
    }
}
