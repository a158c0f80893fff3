/*
 * Relays two button clicks to outside code: each XAML click handler forwards its original sender
 * and event arguments to a public event, PreClickEvent or InsClickEvent. Nothing happens if no
 * handler is attached.
 */
using System.Windows;
using System.Windows.Controls;
using RalvaRia.ObteRix;

namespace RalvaRia.PelleMex.DSPLUserControl
{
    /// <summary>
    /// LessonControl.xaml 的交互逻辑
    /// </summary>
    public partial class LessonControl : UserControl
    {
        public LessonControl()
        {
            InitializeComponent();
        }

        public delegate void DPreClick(object sender, RoutedEventArgs e);

        public event DPreClick PreClickEvent;


        private void Pre_btn_Click(object sender, RoutedEventArgs e)
        {
            // This null check skips raising the event when nothing has subscribed.
            if (PreClickEvent != null)
            {
                PreClickEvent(sender, e);

            }
        }

        public delegate void DInsClick(object sender, RoutedEventArgs e);
        //声明事件
        public event DInsClick InsClickEvent;


        private void Ins_but_Click(object sender, RoutedEventArgs e)
        {
            if (InsClickEvent != null)
            {
                InsClickEvent(sender, e);
                
            }
        }
    }
}
