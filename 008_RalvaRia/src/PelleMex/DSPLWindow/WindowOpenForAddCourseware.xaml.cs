/*
 * Code-behind for a WPF window carrying a native handle value, a Grid and a PelleMexWindow
 * reference. Each has a public getter and an internal setter, so only this assembly assigns them.
 */
using RalvaRia.PelleMex.DSPLUserControl;
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalvaRia.PelleMex.DSPLWindow
{
    /// <summary>
    /// WindowOpenForAddCourseware.xaml 的交互逻辑
    /// </summary>
    public partial class WindowOpenForAddCourseware : Window
    {
        internal nint _ptr;
        /// <summary>
        /// Wraps _ptr directly; nint matches the platform pointer width.
        /// </summary>
        public nint Handle_Ptr { get => _ptr; internal set => _ptr = value; }
        private Grid _Grid;
        /// <summary>
        /// Null until code in this assembly sets it.
        /// </summary>
        public Grid ParentG { get => _Grid; internal set => _Grid = value; }

        private PelleMexWindow pelleMexWindow;
        /// <summary>
        /// Stays null until assigned from within the assembly.
        /// </summary>
        public PelleMexWindow MainWindowObject { get => pelleMexWindow; internal set => pelleMexWindow = value; }
        public WindowOpenForAddCourseware()
        {
            InitializeComponent();
        }
    }
}
