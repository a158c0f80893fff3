/*
 * Shows one image, loaded from a file path, in a window with its own title bar and buttons.
 * Callers set strImgPath, and optionally strImgName, before the window loads. The Loaded handler
 * then picks fit-to-window or native size and records the choice in bUniform, which maximize and
 * restore read. Those two actions swap icons and open or close two popups, which are repositioned
 * by reflection when the window moves or resizes. Errors are logged through InfoLog instead of
 * being thrown.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using RalvaRia.ObteRix;
using RalvaRia.SyreMex.Tool.CommonTools;

namespace RalvaRia.SyreMex.Windows
{
	/// <summary>
	/// Interaction logic for PicViewWindow.xaml
	/// </summary>
	public partial class PicViewWindow : Window
	{
		//参数设置
		public string strImgPath = "";
		public string strImgName = ProtectedStrings.Get(80010);
		/// <summary>
		/// True when the image is scaled to fit; false when it is shown at native size, in which
		/// case maximize and restore leave Stretch untouched.
		/// </summary>
		bool bUniform = true;

		public PicViewWindow()
        {
            InitializeComponent();
			// strImgPath is read only here, so it must be set before the window is shown; an empty
			// or invalid path throws in the Uri constructor and is logged.
			this.Loaded += new RoutedEventHandler(PicViewWindow_Loaded);
		}

		private void PicViewWindow_Loaded(object sender, RoutedEventArgs e)///============加载的时候
		{
			try
			{
				BitmapImage bi = new BitmapImage(new Uri(strImgPath));
				// The image is fitted if it is wider than the window or taller than the image
				// control minus 40; for example, a 1024-pixel-wide image in an 800-wide window
				// gets Uniform.
				if (this.Width < bi.Width || (imgplay.Height - 40) < bi.Height)
				{
					imgplay.Stretch = System.Windows.Media.Stretch.Uniform;
				}
				else
				{
					imgplay.Stretch = Stretch.None;
					bUniform = false;
				}

				imgplay.Source = new BitmapImage(new Uri(strImgPath));
				m_titleblock.Text = strImgName;
			}
            catch (Exception ex)
            {
				InfoLog.write(ProtectedStrings.Get(90412) + ex.Message+ProtectedStrings.Get(476)+ex.StackTrace, true);
			}
		}

		private void OnClick_Close(object sender, RoutedEventArgs e)
		{
			try
			{
				this.Close();
			}
			catch (Exception ex)
			{
				InfoLog.write(ProtectedStrings.Get(90464) + ex.Message, true);
			}
		}

		private void m_titlelab_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				if (e.ButtonState == MouseButtonState.Pressed && WindowState != WindowState.Maximized)
				{
					this.DragMove();
				}
			}
			catch (Exception ex)
			{
				InfoLog.write(ProtectedStrings.Get(90514) + ex.Message, true);
			}
		}

		/// <summary>
		/// 最小化按钮
		/// </summary>
		private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
		{
			// Hides instead of minimizing, so the window object stays alive and can be shown
			// again.
			this.Hide();
		}
		/// <summary>
		/// 更改窗口大小。
		/// </summary>
		private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
		{
			MaximizeOrRestore();
		}
		/// <summary>
		/// 最大化或是还原窗口
		/// </summary>
		private void MaximizeOrRestore()
		{
			try
			{
				if (WindowState != WindowState.Maximized)
				{
					// A fitted image switches to native size while maximized; the restore branch
					// sets Uniform again.
					if (bUniform)
					{
						imgplay.Stretch = Stretch.None;
					}
					this.WindowState = WindowState.Maximized;
					m_maxpath.Data = (Geometry)this.FindResource(ProtectedStrings.Get(90564));
					m_maxpath1.Data = (Geometry)this.FindResource(ProtectedStrings.Get(90564));
					m_maxpath2.Data = (Geometry)this.FindResource(ProtectedStrings.Get(90564));
					this.popup_qhyhtable.IsOpen = true;
					this.popup_qhyhtable1.IsOpen = true;
				}
				else
				{
					if (bUniform)
					{
						imgplay.Stretch = System.Windows.Media.Stretch.Uniform;
					}
					this.WindowState = WindowState.Normal;
					m_maxpath.Data = (Geometry)this.FindResource(ProtectedStrings.Get(90590));
					m_maxpath1.Data = (Geometry)this.FindResource(ProtectedStrings.Get(90590));
					m_maxpath2.Data = (Geometry)this.FindResource(ProtectedStrings.Get(90590));
					this.popup_qhyhtable.IsOpen = false;
					this.popup_qhyhtable1.IsOpen = false;
				}
			}
			catch (Exception ex)
			{
				InfoLog.write(ProtectedStrings.Get(90618) + ex.Message, true);
			}
		}

		private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			try
			{
				if (this.popup_qhyhtable.IsOpen)
				{
					// Calls a non-public Popup method, named by a protected string, on each open
					// popup so it follows the window; any failure is ignored.
					typeof(Popup).GetMethod(ProtectedStrings.Get(20440), BindingFlags.NonPublic | BindingFlags.Instance).Invoke(popup_qhyhtable, null);
				}
				if (this.popup_qhyhtable1.IsOpen)
				{
					typeof(Popup).GetMethod(ProtectedStrings.Get(20440), BindingFlags.NonPublic | BindingFlags.Instance).Invoke(popup_qhyhtable1, null);
				}
			}
			catch
			{
			}
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				// Hands focus back to the main window held by ManageWindows.
				ManageWindows.m_staticmanagewindows.m_mainwindow.Activate();
			}
			catch (Exception ex)
			{
				InfoLog.write(ProtectedStrings.Get(90670) + ex.Message, true);
			}
		}

		private void Window_LocationChanged(object sender, EventArgs e)
		{
			try
			{
				if (this.popup_qhyhtable.IsOpen)
				{
					typeof(Popup).GetMethod(ProtectedStrings.Get(20440), BindingFlags.NonPublic | BindingFlags.Instance).Invoke(popup_qhyhtable, null);
				}
				if (this.popup_qhyhtable1.IsOpen)
				{
					typeof(Popup).GetMethod(ProtectedStrings.Get(20440), BindingFlags.NonPublic | BindingFlags.Instance).Invoke(popup_qhyhtable1, null);
				}
			}
			catch
			{
			}
		}
	}
}
