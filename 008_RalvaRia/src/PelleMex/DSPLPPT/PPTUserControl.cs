using System;
using System.Windows.Controls;
using RalvaRia.CalteLor;
using RalvaRia.CalteLor.DsCommModel;
using RalvaRia.PelleMex.DSPLMain;

namespace RalvaRia.PelleMex.DSPLPPT
{
    /// <summary>
    /// The lesson-preparation tab that embeds a PowerPoint presentation (its window is parented
    /// into the tab). Pres is the open presentation.
    /// </summary>
    public partial class PPTUserControl : UserControl
    {
        private Microsoft.Office.Interop.PowerPoint.Presentation m_pres;

        /// <summary>The tab's Guid (the Tag of its button, as a string).</summary>
        public string Guid;
        /// <summary>How the deck was opened (course, material, default).</summary>
        public OpenType OpenType = new OpenType();
        /// <summary>The resource this deck was downloaded from, for its later upload.</summary>
        public JsUploadModel CurrentJsUploadModel;
        /// <summary>The slide the show starts or resumes at.</summary>
        public int mCurrentIndex = 1;
        /// <summary>The presentation's document window.</summary>
        public IntPtr Pres_HWND;
        public int Window_Hwnd;

        public Microsoft.Office.Interop.PowerPoint.Presentation Pres
        {
            get { return m_pres; }
            set { m_pres = value; IconInit(); }
        }

        /// <summary>Reads the handles of the presentation's window.</summary>
        public void IconInit()
        {
            try
            {
                Window_Hwnd = m_pres == null ? 0 : m_pres.Windows[1].HWND;
                Pres_HWND = (IntPtr)Window_Hwnd;
            }
            catch (Exception ex)
            {
                ObteRix.InfoLog.write("PPTUserControl.IconInit: " + ex.Message, true);
            }
        }
    }

    /// <summary>A tab that shows a web page in the embedded browser.</summary>
    public partial class CEFUserControl : UserControl
    {
        public string Guid;
        public DSCEFControl cef = new DSCEFControl();

        public CEFUserControl()
        {
            Content = cef;
        }
    }
}
