/*
 * Shows one student either as a name with a time beside it or as a name alone. The StuSubCondition
 * flag chooses which layout is used, and the time appears only in the two-part layout.
 */
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest;
using log4net;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Windows.InteractionWindow;
using System.Windows.Threading;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// StuNameAndTimeItem.xaml 的交互逻辑
    /// </summary>
    public partial class StuNameAndTimeItem : UserControl
    {
        /// <summary>
        /// Only the setter below applies the layout, so until StuSubCondition is first set the
        /// three controls keep whatever visibility the markup gives them.
        /// </summary>
        private bool m_StuSubCondition;
        public StuNameAndTimeItem()
        {
            InitializeComponent();
        }

        public string StuName
        {
            get
            {
                return m_stuname.Content.ToString();
            }

            set
            {
                m_stuname.Content = value;
                // Both name controls get the same value, so switching layouts never shows a stale
                // name.
                m_stuname1.Text = value;
            }
        }

        public string StuTime
        {
            get
            {
                return m_stutime.Content.ToString();
            }

            set
            {
                m_stutime.Content = value;
            }
        }

        public bool StuSubCondition
        {
            get
            {
                return m_StuSubCondition;
            }

            set
            {
                // The flag is stored before the branch, so the getter and the shown layout always
                // agree.
                m_StuSubCondition = value;

                if(m_StuSubCondition)
                {
                    m_stuname1.Visibility = Visibility.Collapsed;
                    m_stuname.Visibility = Visibility.Visible;
                    m_stutime.Visibility = Visibility.Visible;
                }
                else
                {
                    m_stuname1.Visibility = Visibility.Visible;
                    m_stuname.Visibility = Visibility.Collapsed;
                    m_stutime.Visibility = Visibility.Collapsed;
                }
                
            }
        }
    }
}
