using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObteRix;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
using System.ComponentModel.Design;
namespace RalvaRia.SyreMex.Windows.InteractionWindow.Vote
{
	/// <summary>
	/// VotePersonsWindow.xaml 的交互逻辑
	/// </summary>
	public class VotePersonsWindow : Window, System.IDisposable, System.Windows.Markup.IComponentConnector
	{
		private bool m_clickclosebtn;

		private List<string> m_votepersonlist;

		private int m_minlength;

		private double m_length;

		private int m_itemlength;

		private int m_panelleft;

		private bool m_doubleclick;

		public bool IsDisposed;

		internal Label TitleName;

		internal Button m_closebtn;

		internal Button m_maximizebtn;

		internal Path m_maxpath;

		internal ScrollViewer m_scro;

		internal WrapPanel m_stupanel;

		private bool _contentLoaded;

		public List<string> VotePersonList
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.m_votepersonlist;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.m_votepersonlist = value;
			}
		}

		public string VoteTitle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.TitleName.Content.ToString();
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.TitleName.Content = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public VotePersonsWindow()
		{
			this.m_minlength = 25;
			this.m_length = 25.0;
			this.m_itemlength = 92;
			this.m_panelleft = 30;
			this.InitializeComponent();
			try
			{
				this.Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
			}
			catch (Exception)
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			try
			{
				GC.SuppressFinalize(this);
				GC.Collect();
				GC.WaitForPendingFinalizers();
				GC.Collect();
				this.IsDisposed = true;
			}
			catch (Exception ex)
			{
				InfoLog.write("VotePersonsWindow Dispose Exception:" + ex.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnWindowClosing(object sender, CancelEventArgs e)
		{
			try
			{
				e.Cancel = true;
			}
			catch (Exception ex)
			{
				InfoLog.write("VotePersonsWindow OnWindowClosing Exception:" + ex.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
		{
			try
			{
				this.m_clickclosebtn = true;
				this.m_stupanel.Children.Clear();
				base.InvalidateMeasure();
				base.UpdateLayout();
				DispatcherHelper.DoEvents();
				this.Hide();
				GC.Collect();
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
				InfoLog.write("VotePersonsWindow OnMouseClickCloseBtn Exception:" + ex.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetData(string title, bool multi = false, List<StuNameAndTimeItem> stuNameAndTimeItems = null)
		{
			try
			{
				this.m_clickclosebtn = false;
				this.m_stupanel.Children.Clear();
				base.Title = title;
				if (multi)
				{
					foreach (StuNameAndTimeItem current in stuNameAndTimeItems)
					{
						StuNameAndTimeItem stuNameAndTimeItem = new StuNameAndTimeItem();
						stuNameAndTimeItem.Margin = new Thickness(0.0, 0.0, this.m_length, 10.0);
						stuNameAndTimeItem.StuName = current.StuName;
						stuNameAndTimeItem.StuTime = current.StuTime;
						stuNameAndTimeItem.StuSubCondition = true;
						this.m_stupanel.Children.Add(stuNameAndTimeItem);
					}
				}
				else
				{
					foreach (string current2 in this.m_votepersonlist)
					{
						VoteStuItem voteStuItem = new VoteStuItem();
						voteStuItem.Margin = new Thickness(0.0, 0.0, this.m_length, 10.0);
						voteStuItem.StuName = current2;
						this.m_stupanel.Children.Add(voteStuItem);
					}
				}
				if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
				{
					this.Width = 810.0;
					this.Height = 610.0;
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("VotePersonsWindow SetData Exception:" + ex.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSizeChanged_Window(object sender, SizeChangedEventArgs e)
		{
			try
			{
				if (base.WindowState == WindowState.Maximized)
				{
					this.m_maxpath.Data = ((Geometry)base.FindResource("restofmax"));
				}
				double gap = this.CalculateItemsLength();
				if (gap == this.m_length)
				{
					return;
				}
				foreach (UserControl userControl in this.m_stupanel.Children)
				{
					userControl.Margin = new Thickness(userControl.Margin.Left, userControl.Margin.Top, gap, userControl.Margin.Bottom);
				}
				this.m_length = gap;
			}
			catch (Exception ex)
			{
				InfoLog.write("VotePersonsWindow OnSizeChanged_Window Exception:" + ex.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private double CalculateItemsLength()
		{
			double result;
			try
			{
				double widthLessPanel = base.Width - (double)this.m_panelleft;
				double widthLessLeftBorder = widthLessPanel - base.BorderThickness.Left;
				double panelWidth = widthLessLeftBorder - base.BorderThickness.Right;
				int columnCount = (int)panelWidth / (this.m_itemlength + this.m_minlength);
				double leftover = panelWidth - (double)columnCount * ((double)this.m_itemlength + (double)this.m_minlength);
				double gap = (double)this.m_minlength + leftover / (double)columnCount;
				result = gap;
			}
			catch (Exception ex)
			{
				InfoLog.write("VotePersonsWindow CalculateItemsLength Exception:" + ex.Message + ex.StackTrace, true);
				return 0.0;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnMouseDoubleClick_TitleName(object sender, MouseButtonEventArgs e)
		{
			try
			{
				this.MaximizeOrRestore();
				this.m_doubleclick = true;
			}
			catch (Exception ex)
			{
				InfoLog.write("VotePersonsWindow OnMouseDoubleClick_TitleName Exception:" + ex.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void MaximizeOrRestore()
		{
			try
			{
				if (base.WindowState == WindowState.Maximized)
				{
					base.WindowState = WindowState.Normal;
					this.m_maxpath.Data = ((Geometry)base.FindResource("max"));
				}
				else
				{
					base.WindowState = WindowState.Maximized;
					this.m_maxpath.Data = ((Geometry)base.FindResource("restofmax"));
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("VotePersonsWindow MaximizeOrRestore Exception:" + ex.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
		{
			this.MaximizeOrRestore();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
		{
			base.WindowState = WindowState.Minimized;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnMouseLeftButtonDown_TitleName(object sender, MouseButtonEventArgs e)
		{
			try
			{
				if (e.ButtonState == MouseButtonState.Pressed && base.WindowState != WindowState.Maximized)
				{
					base.DragMove();
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("VotePersonsWindow OnMouseLeftButtonDown_TitleName Exception:" + ex.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnMouseMove_TitleName(object sender, MouseEventArgs e)
		{
			try
			{
				if (e.LeftButton == MouseButtonState.Pressed && this.m_doubleclick)
				{
					this.m_doubleclick = false;
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("VotePersonsWindow OnMouseMove_TitleName Exception:" + ex.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Window_Closed(object sender, EventArgs e)
		{
			this.Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HideWindow()
		{
			this.OnMouseClickCloseBtn(null, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (base.Visibility == Visibility.Visible)
			{
				this.m_scro.ScrollToTop();
			}
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[DebuggerNonUserCode]
		public void InitializeComponent()
		{
			if (this._contentLoaded)
			{
				return;
			}
			this._contentLoaded = true;
			Uri resourceLocator = new Uri("/RalvaRia;component/syremex/windows/interactionwindow/vote/votepersonswindow.xaml", UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[DebuggerNonUserCode]
		internal Delegate _CreateDelegate(System.Type delegateType, string handler)
		{
			return Delegate.CreateDelegate(delegateType, this, handler);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerNonUserCode]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				((VotePersonsWindow)target).Closing += this.OnWindowClosing;
				((VotePersonsWindow)target).SizeChanged += this.OnSizeChanged_Window;
				((VotePersonsWindow)target).Closed += this.Window_Closed;
				((VotePersonsWindow)target).IsVisibleChanged += this.Window_IsVisibleChanged;
				return;
			case 2:
				this.TitleName = (Label)target;
				this.TitleName.MouseDoubleClick += this.OnMouseDoubleClick_TitleName;
				this.TitleName.MouseLeftButtonDown += this.OnMouseLeftButtonDown_TitleName;
				this.TitleName.MouseMove += this.OnMouseMove_TitleName;
				return;
			case 3:
				this.m_closebtn = (Button)target;
				this.m_closebtn.Click += this.OnMouseClickCloseBtn;
				return;
			case 4:
				this.m_maximizebtn = (Button)target;
				this.m_maximizebtn.Click += this.OnMouseClickMaxBtn;
				return;
			case 5:
				this.m_maxpath = (Path)target;
				return;
			case 6:
				this.m_scro = (ScrollViewer)target;
				return;
			case 7:
				this.m_stupanel = (WrapPanel)target;
				return;
			default:
				this._contentLoaded = true;
				return;
			}
		}
	}
}
