/*
 * Code-behind for a WPF window holding a native handle value and a Grid reference, each with a
 * public getter and a setter that only code in this assembly can call.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalvaRia.PelleMex.DSPLWindow
{
    /// <summary>
    /// WindowOpen.xaml 的交互逻辑
    /// </summary>
    public partial class WindowOpen : Window
    {
        /// <summary>
        /// Starts false and changes only if code in this assembly assigns it.
        /// </summary>
        internal bool wd_Flag = false;
        internal nint _ptr;
        /// <summary>
        /// Reads and writes _ptr directly, so both names share one value.
        /// </summary>
        public nint Handle_Ptr { get => _ptr; internal set => _ptr = value; }
        private Grid _Grid;
        /// <summary>
        /// Null until assigned from within the assembly.
        /// </summary>
        public Grid ParentG { get => _Grid;internal set=> _Grid = value;}
        public WindowOpen()
        {
            InitializeComponent();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        
        }
    }
}
