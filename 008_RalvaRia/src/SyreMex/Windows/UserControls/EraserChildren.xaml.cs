/*
 * A panel whose clear button raises the parameterless ClearAllEvent, leaving the clearing itself
 * to the subscribers.
 */
using System.Windows.Controls;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// EraserChildren.xaml 的交互逻辑
    /// </summary>
    public partial class EraserChildren : UserControl
    {
        #region 定义事件
        public delegate void ClearAllDelegate();
        public event ClearAllDelegate ClearAllEvent = null;
        public delegate void EraserSizeDelegate(int size);
        public event EraserSizeDelegate EraserSizeEvent = null;
        #endregion

        public EraserChildren()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 清空按钮鼠标点击事件
        /// </summary>
        private void OnMouseClick_clearbtn(object sender, System.Windows.RoutedEventArgs e)
        {
            // The null-conditional call makes a click with no subscriber do nothing.
            ClearAllEvent?.Invoke();
        }
    }
}
