using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Permissions;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;
using ResourceStrings;

namespace EditerDwsTool;

public class ShockWaveWindow : Window, IComponentConnector
{
	public DSWindowState state = DSWindowState.NOR;

	public ShockWaveUserControl control = null;

	public SourceType resource_type = SourceType.DWS;

	public string resource_serial = "";

	public string resource_path;

	public string resource_name = StringDecoder.KX0HrYNeb(800);

	public string strLinkURL = "";

	public string strResID = "";

	private bool bFinsh = false;

	private double dswidth = 0.0;

	private double dsheight = 0.0;

	internal Border border1;

	internal Button m_closebtn;

	internal System.Windows.Shapes.Path Path;

	internal System.Windows.Shapes.Path AltIconPath;

	internal Button m_maximizebtn;

	internal System.Windows.Shapes.Path m_maxpath;

	internal System.Windows.Shapes.Path m_restorepath;

	internal TextBlock titleText;

	internal WindowsFormsHost hostform;

	internal Grid _grid_panel;

	internal TextBlock infoText;

	internal RadioButton swfRadio;

	internal RadioButton png;

	internal Button add_btn;

	private bool _contentLoaded;

	public IntPtr Handle { get; internal set; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ShockWaveWindow()
	{
		InitializeComponent();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
	{
		try
		{
			if (e.ClickCount != 2)
			{
				DragMove();
			}
		}
		catch (Exception)
		{
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetWindowInCenterOwner(Window subWindow, Window parentWindow)
	{
		try
		{
			if (subWindow.WindowState == WindowState.Maximized)
			{
				System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(parentWindow).Handle);
				System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(new WindowInteropHelper(parentWindow).Handle);
				double dpix = graphics.DpiX / 96f;
				double dpiy = graphics.DpiY / 96f;
				subWindow.Left = screen.Bounds.Left / dpix;
				subWindow.Top = screen.Bounds.Top / dpiy;
			}
			if (parentWindow.WindowState == WindowState.Maximized)
			{
				System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(parentWindow).Handle);
				System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(new WindowInteropHelper(parentWindow).Handle);
				double dpix = graphics.DpiX / 96f;
				double dpiy = graphics.DpiY / 96f;
				subWindow.Left = screen.Bounds.Left / dpix + (screen.Bounds.Width / dpix - subWindow.ActualWidth) / 2.0;
				subWindow.Top = screen.Bounds.Top / dpiy + (screen.Bounds.Height / dpiy - subWindow.ActualHeight) / 2.0;
			}
			else
			{
				subWindow.Left = parentWindow.Left + (parentWindow.ActualWidth - subWindow.ActualWidth) / 2.0;
				subWindow.Top = parentWindow.Top + (parentWindow.ActualHeight - subWindow.ActualHeight) / 2.0;
			}
		}
		catch (Exception)
		{
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Window_Loaded(object sender, RoutedEventArgs e)
	{
		try
		{
			Handle = ((HwndSource)PresentationSource.FromVisual(this)).Handle;
			titleText.Text = resource_name;
			Title = resource_name;
			control = new ShockWaveUserControl();
			control.OwnerWindow = this;
			control.OwnerBorder = border1;
			control.SetMovie(resource_type, resource_path, resource_serial);
			hostform.Child = control;
			UpdateLayout();
		}
		catch (Exception)
		{
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Button_Click(object sender, RoutedEventArgs e)
	{
		try
		{
		}
		catch
		{
		}
		Environment.Exit(0);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void AddinButton_Click(object sender, RoutedEventArgs e)
	{
		try
		{
			string xmlData = control.GetXmlData(StringDecoder.KX0HrYNeb(812));
			string text = StringDecoder.KX0HrYNeb(826);
			XmlDocument xmlDocument = new XmlDocument();
			XmlDocument xmlDocument2 = new XmlDocument();
			xmlDocument.LoadXml(xmlData);
			XmlNode xmlNode = xmlDocument.SelectSingleNode(StringDecoder.KX0HrYNeb(832));
			string value = xmlNode.Attributes[StringDecoder.KX0HrYNeb(848)].Value;
			string text2 = "";
			if (xmlNode.Attributes[StringDecoder.KX0HrYNeb(860)] != null)
			{
				text2 = xmlNode.Attributes[StringDecoder.KX0HrYNeb(860)].Value;
			}
			value = value.ToLower();
			xmlNode = xmlDocument.SelectSingleNode(StringDecoder.KX0HrYNeb(596));
			string innerText = xmlNode.InnerText;
			xmlDocument2.LoadXml(innerText);
			string imageData = control.GetImageData();
			xmlNode = xmlDocument.SelectSingleNode(StringDecoder.KX0HrYNeb(874));
			int num = Convert.ToInt32(xmlNode.Attributes[StringDecoder.KX0HrYNeb(910)].Value);
			int num2 = Convert.ToInt32(xmlNode.Attributes[StringDecoder.KX0HrYNeb(924)].Value);
			xmlNode = xmlDocument2.SelectSingleNode(StringDecoder.KX0HrYNeb(940));
			string text3 = StringDecoder.KX0HrYNeb(960);
			if (value.Equals(StringDecoder.KX0HrYNeb(648)))
			{
				text = StringDecoder.KX0HrYNeb(826);
			}
			else if (value.Equals(StringDecoder.KX0HrYNeb(968)))
			{
				text = StringDecoder.KX0HrYNeb(982);
			}
			string s = Convert.ToBase64String(Encoding.Default.GetBytes(innerText));
			string s2 = StringDecoder.KX0HrYNeb(998) + s + StringDecoder.KX0HrYNeb(1012) + text + StringDecoder.KX0HrYNeb(1086) + text3 + StringDecoder.KX0HrYNeb(1192) + resource_name + StringDecoder.KX0HrYNeb(1226) + resource_name;
			WriteTempText(StringDecoder.KX0HrYNeb(1238), s2);
			WriteTempText(StringDecoder.KX0HrYNeb(1266), imageData);
		}
		catch (Exception)
		{
		}
		Environment.Exit(0);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void WriteTempText(string fileName, string content)
	{
		string path = Environment.GetEnvironmentVariable(StringDecoder.KX0HrYNeb(14)) + fileName;
		if (File.Exists(path))
		{
			File.Delete(path);
		}
		try
		{
			using (FileStream fileStream = new FileStream(path, FileMode.Create))
			using (StreamWriter streamWriter = new StreamWriter(fileStream, Encoding.UTF8))
			{
				streamWriter.WriteLine(content);
			}
		}
		catch
		{
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private string getPictureFile(string imgStr)
	{
		string picturePath = "";
		try
		{
			string base64Image = imgStr.Replace(StringDecoder.KX0HrYNeb(1304), "");
			byte[] buffer = Convert.FromBase64String(base64Image);
			string tempPath = Environment.GetEnvironmentVariable(StringDecoder.KX0HrYNeb(14));
			picturePath = tempPath + StringDecoder.KX0HrYNeb(26) + Guid.NewGuid().ToString() + StringDecoder.KX0HrYNeb(1312);
			FileStream fileStream = new FileStream(picturePath, FileMode.CreateNew);
			BinaryWriter binaryWriter = new BinaryWriter(fileStream);
			binaryWriter.Write(buffer);
			binaryWriter.Flush();
			binaryWriter.Close();
			fileStream.Close();
		}
		catch (Exception)
		{
		}
		return picturePath;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void ButtonMouseEnter(object sender, MouseEventArgs e)
	{
		try
		{
			Button button = sender as Button;
			if (button.Tag.Equals(StringDecoder.KX0HrYNeb(1324)))
			{
			}
		}
		catch (Exception)
		{
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void ButtonMouseLeave(object sender, MouseEventArgs e)
	{
		try
		{
			Button button = sender as Button;
			if (button.Tag.Equals(StringDecoder.KX0HrYNeb(1324)))
			{
			}
		}
		catch (Exception)
		{
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void Compress(Stream source, Stream dest)
	{
		using GZipStream gZipStream = new GZipStream(dest, CompressionMode.Compress, leaveOpen: true);
		byte[] buffer = new byte[1024];
		int count;
		while ((count = source.Read(buffer, 0, buffer.Length)) > 0)
		{
			gZipStream.Write(buffer, 0, count);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void CompressString2File(string strSource, string fileName)
	{
		using MemoryStream source = new MemoryStream(Encoding.UTF8.GetBytes(strSource));
		using FileStream dest = new FileStream(fileName, FileMode.Create);
		Compress(source, dest);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Max_Btn_Click(object sender, RoutedEventArgs e)
	{
		if (state == DSWindowState.NOR)
		{
			m_maxpath.Visibility = System.Windows.Visibility.Collapsed;
			m_restorepath.Visibility = System.Windows.Visibility.Visible;
			dswidth = base.Width;
			dsheight = base.Height;
			state = DSWindowState.MAX;
			base.Top = -10000.0;
			base.Width = 0.0;
			base.Height = 0.0;
			base.Width = dswidth * 1.5;
			base.Height = dsheight * 1.5;
		}
		else
		{
			m_maxpath.Visibility = System.Windows.Visibility.Visible;
			m_restorepath.Visibility = System.Windows.Visibility.Collapsed;
			state = DSWindowState.NOR;
			base.Top = -10000.0;
			base.Width = 0.0;
			base.Height = 0.0;
			base.Width = dswidth;
			base.Height = dsheight;
		}
		control.MaxControl();
		UpdateLayout();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	[DebuggerNonUserCode]
	public void InitializeComponent()
	{
		if (!_contentLoaded)
		{
			_contentLoaded = true;
			Uri resourceLocator = new Uri(StringDecoder.KX0HrYNeb(1338), UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	[DebuggerNonUserCode]
	void IComponentConnector.Connect(int connectionId, object target)
	{
		switch (connectionId)
		{
		case 1:
			((ShockWaveWindow)target).Loaded += Window_Loaded;
			break;
		case 2:
			border1 = (Border)target;
			break;
		case 3:
			((Grid)target).MouseLeftButtonDown += Grid_PreviewMouseLeftButtonDown;
			break;
		case 4:
			m_closebtn = (Button)target;
			m_closebtn.Click += Button_Click;
			break;
		case 5:
			Path = (System.Windows.Shapes.Path)target;
			break;
		case 6:
			AltIconPath = (System.Windows.Shapes.Path)target;
			break;
		case 7:
			m_maximizebtn = (Button)target;
			m_maximizebtn.Click += Max_Btn_Click;
			break;
		case 8:
			m_maxpath = (System.Windows.Shapes.Path)target;
			break;
		case 9:
			m_restorepath = (System.Windows.Shapes.Path)target;
			break;
		case 10:
			titleText = (TextBlock)target;
			break;
		case 11:
			hostform = (WindowsFormsHost)target;
			break;
		case 12:
			_grid_panel = (Grid)target;
			break;
		case 13:
			infoText = (TextBlock)target;
			break;
		case 14:
			swfRadio = (RadioButton)target;
			break;
		case 15:
			png = (RadioButton)target;
			break;
		case 16:
			add_btn = (Button)target;
			add_btn.Click += AddinButton_Click;
			break;
		case 17:
			((Button)target).Click += Button_Click;
			break;
		default:
			_contentLoaded = true;
			break;
		}
	}
}
