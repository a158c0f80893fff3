using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using ResourceStrings;

namespace EditerDwsTool;

public class App : Application, IComponentConnector
{
	public static System.Windows.Application app_platform = null;

	private bool _contentLoaded;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void Decompress(Stream source, Stream dest)
	{
		using GZipStream gZipStream = new GZipStream(source, CompressionMode.Decompress, leaveOpen: true);
		byte[] buffer = new byte[1024];
		int count;
		while ((count = gZipStream.Read(buffer, 0, buffer.Length)) > 0)
		{
			dest.Write(buffer, 0, count);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string DecompressFile2String(string fileName)
	{
		using FileStream source = new FileStream(fileName, FileMode.Open, FileAccess.Read);
		using MemoryStream memoryStream = new MemoryStream();
		Decompress(source, memoryStream);
		return Encoding.UTF8.GetString(memoryStream.ToArray());
	}

	[STAThread]
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void Main(string[] args)
	{
		if (args == null || args.Length == 0)
		{
			return;
		}
		string resource_serial = "";
		string serialFile = "";
		string arguments = DecompressFile2String(args[0]);
		string[] parts = arguments.Split(new string[1] { StringDecoder.KX0HrYNeb(1432) }, StringSplitOptions.None);
		string resource_path = parts[0];
		string resource_name = parts[1];
		if (parts.Length > 2)
		{
			serialFile = parts[2];
			if (!ReadTxtFile(serialFile, ref resource_serial))
			{
				resource_serial = "";
			}
		}
		if (app_platform == null)
		{
			app_platform = new System.Windows.Application();
		}
		try
		{
			System.Net.ServicePointManager.DefaultConnectionLimit = int.MaxValue;
			bool createdNew;
			Mutex mutex = new Mutex(true, StringDecoder.KX0HrYNeb(1444), out createdNew);
			if (!createdNew)
			{
				return;
			}
			try
			{
				try
				{
					ShockWaveWindow window = new ShockWaveWindow
					{
						resource_type = SourceType.DWS,
						resource_path = resource_path,
						resource_name = resource_name,
						resource_serial = resource_serial
					};
					app_platform.MainWindow = window;
					app_platform.ShutdownMode = System.Windows.ShutdownMode.OnMainWindowClose;
					app_platform.Run(window);
				}
				catch (Exception)
				{
				}
			}
			finally
			{
				mutex.ReleaseMutex();
			}
		}
		catch (Exception)
		{
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ReadTxtFile(string _file_path, ref string re_txt_content)
	{
		bool result = false;
		FileStream fileStream = null;
		StreamReader streamReader = null;
		try
		{
			fileStream = File.OpenRead(_file_path);
			streamReader = new StreamReader(fileStream, Encoding.UTF8);
			re_txt_content = streamReader.ReadToEnd();
			result = true;
		}
		catch (Exception)
		{
			result = false;
		}
		finally
		{
			if (fileStream != null)
			{
				fileStream.Close();
			}
			if (streamReader != null)
			{
				streamReader.Close();
			}
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	[DebuggerNonUserCode]
	public void InitializeComponent()
	{
		if (!_contentLoaded)
		{
			_contentLoaded = true;
			Uri resourceLocator = new Uri(StringDecoder.KX0HrYNeb(1480), UriKind.Relative);
			System.Windows.Application.LoadComponent(this, resourceLocator);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[DebuggerNonUserCode]
	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	void IComponentConnector.Connect(int connectionId, object target)
	{
		_contentLoaded = true;
	}
}
