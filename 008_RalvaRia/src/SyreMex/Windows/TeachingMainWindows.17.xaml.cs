using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using RalvaRia.SyreMex.Tool;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.WindowsAPI;
using System.Drawing.Imaging;
using log4net;
using RalvaRia.WindowsAPI;
using MahApps.Metro.Controls;
using NewScreenTool;
using System.Windows.Shapes;
using RalvaRia.SyreMex.Windows;

namespace RalvaRia.SyreMex.Windows
{
	/// <summary>
	/// TeachingMainWindows.xaml 的交互逻辑
	/// </summary>
	public partial class TeachingMainWindows : Window, IDisposable, IComponentConnector
	{
		// IComponentConnector.Connect (199 connection ids: the named elements and their handlers) is
		// generated from TeachingMainWindows.xaml by the markup compiler.

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static TeachingMainWindows()
        {
            RalvaRia.SyreMex.Windows.TeachingMainWindows.IsVisbleProperty = DependencyProperty.Register("IsVisible", typeof(bool), typeof(RalvaRia.SyreMex.Windows.TeachingMainWindows), new UIPropertyMetadata(false));
            RalvaRia.SyreMex.Windows.TeachingMainWindows.objLock = new object();
            RalvaRia.SyreMex.Windows.TeachingMainWindows.obj = new object();
            RalvaRia.SyreMex.Windows.TeachingMainWindows.avatar_lock_flag = new object();
            RalvaRia.SyreMex.Windows.TeachingMainWindows.lock_flag = new object();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetManageWindowsOwner()
        {
            try
            {
                RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.SetOwner(this);
            }
            catch (Exception exceptoon)
            {
                RalvaRia.ObteRix.InfoLog.write("ShowQuestionContent:" + exceptoon.Message + " " + exceptoon.StackTrace, true);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void BringWindowToFront()
        {
            if (this.m_index >= 3)
            {
                this.temptimer.Stop();
                this.m_index = 0;
            }
            else
            {
                this.Topmost = false;
                this.Topmost = true;
                RalvaRia.WindowsAPI.Win32APIS.SetFocus(this.Handle);
                this.m_index++;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ClearBackground()
        {
            try
            {
                this.m_backgroundgrid.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 255, 255, 255));
            }
            catch (Exception exceptoon)
            {
                RalvaRia.ObteRix.InfoLog.write("loadImageByPath:" + exceptoon.Message + " " + exceptoon.StackTrace, true);
            }
        }
    }
}
