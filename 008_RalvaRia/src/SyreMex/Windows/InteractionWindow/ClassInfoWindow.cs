using RalvaRia;
using RalvaRia.PelleMex.DSPLWindow;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Windows.InteractionWindow;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Timers;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
namespace RalvaRia.SyreMex.Windows.InteractionWindow
{
	/// <summary>
	/// ClassInfoWindow.xaml 的交互逻辑
	/// </summary>
	public class ClassInfoWindow : Window, System.Windows.Markup.IComponentConnector
	{
		private Timer m_timer;

		private int m_time;

		internal Button m_close1btn;

		internal ImageBrush Img_Teacher_Photo;

		internal TextBlock Txt_Teacher_Name;

		internal TextBlock Txt_Teacher_LoginName;

		internal TextBlock Txt_Teacher_School;

		internal Button switchLoginButton;

		internal TextBlock Txt_ClassName;

		internal TextBlock Txt_StartClassTimeName;

		internal TextBlock Txt_AleadyStartClassTimeName;

		private bool _contentLoaded;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClassInfoWindow()
		{
			this.m_timer = new Timer();
			this.InitializeComponent();
			this.m_timer.Interval = 60000.0;
			this.m_timer.Enabled = true;
			this.m_timer.Elapsed += this.M_timer_Elapsed;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnClick_Closebtn(object sender, RoutedEventArgs e)
		{
			this.Hide();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSwitchLogin(object sender, RoutedEventArgs e)
		{
			try
			{
				string s = "退出本机学科授课软件，并跳转到智慧学生登录界面";
				if (SystemConfigInfo.s_IsOffline)
				{
					s = "退出本机学科授课软件，并跳转到云端登录界面";
				}
				DsCloseTipWindow dsCloseTipWindow = new DsCloseTipWindow(s, "退出", "取消");
				ManageWindows.m_staticmanagewindows.m_alertwindow = dsCloseTipWindow;
				dsCloseTipWindow.ShowDialog();
				if (!dsCloseTipWindow.flag)
				{
					return;
				}
				if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
				{
					ManageWindows.m_staticmanagewindows.m_mainwindow.OwnerWindow.ChangeUserFromOutSide(false, true);
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("switchLogin Exception:" + ex.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetData()
		{
			try
			{
				this.switchLoginButton.Visibility = (SystemConfigInfo.s_IsOffline ? Visibility.Hidden : Visibility.Visible);
				this.Dispatcher.Invoke(
				delegate
				{
					this.m_time = 0;
					this.Txt_Teacher_Name.Text = UserInfo.s_person_name;
					this.Txt_Teacher_LoginName.Text = "授课账号：" + UserInfo.s_login_name;
					this.Txt_Teacher_School.Text = "学校：" + UserInfo.s_school_name;
					this.Txt_ClassName.Text = SysInfoData.m_staticsysinfodata.m_currentclassname;
					this.Txt_StartClassTimeName.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo) + this.GetWeekCHA(DateTime.Now.DayOfWeek.ToString());
					this.Txt_AleadyStartClassTimeName.Text = "已开始上课:00分钟";
					this.m_timer.Start();
					this.Img_Teacher_Photo.ImageSource = new BitmapImage(new Uri(UserInfo.s_teacher_photo));
				});
			}
			catch (Exception ex)
			{
				InfoLog.write("ClassInfoWindow SetData Exception:" + ex.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetWeekCHA(string WeekENG)
		{
			string result = "";
			switch (WeekENG)
			{
			case "Saturday":
				result = "  星期六";
				break;
			case "Monday":
				result = "  星期一";
				break;
			case "Wednesday":
				result = "  星期三";
				break;
			case "Friday":
				result = "  星期五";
				break;
			case "Tuesday":
				result = "  星期二";
				break;
			case "Sunday":
				result = "  星期天";
				break;
			case "Thursday":
				result = "  星期四";
				break;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void M_timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			try
			{
				this.Dispatcher.Invoke(
				delegate
				{
					this.m_time++;
					this.Txt_AleadyStartClassTimeName.Text = "已开始上课:" + this.m_time + "分钟";
				});
			}
			catch (Exception ex)
			{
				InfoLog.write("ClassInfoWindow Exception:" + ex.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HideWindow()
		{
			this.Hide();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopTimer()
		{
			this.m_timer.Stop();
			this.m_time = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnWindowClosing(object sender, CancelEventArgs e)
		{
			e.Cancel = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnBackGroundMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ButtonState == MouseButtonState.Pressed && base.WindowState != WindowState.Maximized)
			{
				base.DragMove();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetJiaoCaiName(string str)
		{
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
			Uri resourceLocator = new Uri("/RalvaRia;component/syremex/windows/interactionwindow/classinfowindow.xaml", UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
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
				((ClassInfoWindow)target).Closing += this.OnWindowClosing;
				((ClassInfoWindow)target).Loaded += this.Window_Loaded;
				return;
			case 2:
				((Border)target).MouseLeftButtonDown += this.OnBackGroundMouseDown;
				return;
			case 3:
				this.m_close1btn = (Button)target;
				this.m_close1btn.Click += this.OnClick_Closebtn;
				return;
			case 4:
				this.Img_Teacher_Photo = (ImageBrush)target;
				return;
			case 5:
				this.Txt_Teacher_Name = (TextBlock)target;
				return;
			case 6:
				this.Txt_Teacher_LoginName = (TextBlock)target;
				return;
			case 7:
				this.Txt_Teacher_School = (TextBlock)target;
				return;
			case 8:
				this.switchLoginButton = (Button)target;
				this.switchLoginButton.Click += this.OnSwitchLogin;
				return;
			case 9:
				this.Txt_ClassName = (TextBlock)target;
				return;
			case 10:
				this.Txt_StartClassTimeName = (TextBlock)target;
				return;
			case 11:
				this.Txt_AleadyStartClassTimeName = (TextBlock)target;
				return;
			default:
				this._contentLoaded = true;
				return;
			}
		}
	}
}
