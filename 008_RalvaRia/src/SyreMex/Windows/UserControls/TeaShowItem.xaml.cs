/*
 * Shows one teacher as a name label with a check mark, and reports presses through
 * TeacherClickEventHandler. Setting OnLine recolors the label on the dispatcher and clears
 * IsChecked when the teacher goes offline. A press raises the event only while the item is online
 * and passes the current checked state, so the owner decides the new state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// TeaShowItem.xaml 的交互逻辑
    /// </summary>
    public partial class TeaShowItem : UserControl
    {
        /// <summary>
        /// Raised only from Grid_MouseDown with the current IsChecked value, needsendmsg true and
        /// isforce false. The handler chooses the new state.
        /// </summary>
        public event TeacherClickEvent TeacherClickEventHandler;

        public delegate void TeacherClickEvent(string teachername, bool ischecked, 
            TeaShowItem sender,bool needsendmsg, bool isforce);

        #region 变量
        private bool m_online = false;
        public bool OnLine
        {
            set
            {
                m_online = value;
                // Queued at Background priority. The callback reads m_online when it runs, so
                // quick successive sets all paint the latest value, and going offline also clears
                // the check mark.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => { 
                   try
                    {
                        if (this.m_online)
                        {
                            this.m_teanamelab.Background = new SolidColorBrush(Color.FromArgb(255, 49, 168, 250)); //设置背景颜色为浅蓝
                            this.m_teanamelab.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255)); // 设置前景色 为 白色
                        }
                        else
                        {
                            this.m_teanamelab.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230)); //设置背景颜色为灰色

                            this.m_teanamelab.Foreground = new SolidColorBrush(Color.FromArgb(255, 122, 122, 122));// 设置前景色 为 深灰色

                            this.IsChecked = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        DSUtil.InfoLog.write("StuShowItem 函数 OnLine 设置出错" + ex.Message,true);
                    }
                }));
            }
            get
            {
                return m_online;
            }
        }

        public string TeaName
        {
            set
            {
                m_teanamelab.Content = value;
            }
            get
            {
                // Content starts unset, so set TeaName before reading it.
                return m_teanamelab.Content.ToString();
            }
        }

        private bool _checked = false;
        public bool IsChecked
        {
            set
            {
                // Invoke runs synchronously and blocks the caller. _checked is assigned inside it,
                // so the getter sees the new value once the setter returns.
                this.Dispatcher.Invoke(new Action(() => { 
                _checked = value;
                if (this._checked)
                {
                    m_checkbtn.Visibility = Visibility.Visible;
                }
                else
                {
                    m_checkbtn.Visibility = Visibility.Collapsed;
                }
                }));
            }
            get
            {
                return _checked;
            }
        }
        #endregion

        public TeaShowItem()
        {
            InitializeComponent();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Offline teachers ignore presses.
            if (!OnLine)
                return;

            if (TeacherClickEventHandler != null)
                TeacherClickEventHandler(this.TeaName, this.IsChecked, this, true, false);
        }
    }
}
