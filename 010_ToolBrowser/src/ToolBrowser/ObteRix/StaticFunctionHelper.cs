using RalvaRia.WindowsAPI;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using System.Security;
using System.Windows.Forms;
using ToolBrowser.ObvoTor;
using ToolBrowser.UDPHandler.UDPProtocol;
using vJiGl01UUJfXfNWas3;
using WindowsFormsUpload.Interface;
using WindowsFormsUpload.Interfaces;
using MessageBox = System.Windows.Forms.MessageBox;
using Text = System.Text;

namespace ToolBrowser.ObteRix
{
	public class StaticFunctionHelper
	{
		public delegate void DUpdataControlUI(Control control, string ControlProperty, string value);

		public struct MARGINS
		{
			public int cxLeftWidth;

			public int cxRightWidth;

			public int cyTopHeight;

			public int cyBottomHeight;
		}

		public static string s_temppath = "";

		public static string GlobleCopyPath = "";

		public static string officeVersion;

		[DllImport("DwmApi.dll")]
		public static extern int DwmExtendFrameIntoClientArea(IntPtr hwnd, ref MARGINS pMarInset);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void Decompress(Stream source, Stream dest)
		{
			// leaveOpen keeps the caller's source stream alive; the caller's using block disposes
			// it.
			using (GZipStream gZipStream = new GZipStream(source, CompressionMode.Decompress, leaveOpen: true))
			{
				byte[] buffer = new byte[1024];
				int count;
				while ((count = gZipStream.Read(buffer, 0, buffer.Length)) > 0)
				{
					dest.Write(buffer, 0, count);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DecompressFile2String(string fileName)
		{
			using (FileStream stream = new FileStream(fileName, FileMode.Open))
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					Decompress(stream, memoryStream);
					return Text.Encoding.UTF8.GetString(memoryStream.ToArray());
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void Compress(Stream source, Stream dest)
		{
			// The gzip trailer is written only when this GZipStream is disposed, so dest is
			// incomplete until the using block ends.
			using (GZipStream gZipStream = new GZipStream(dest, CompressionMode.Compress, leaveOpen: true))
			{
				byte[] buffer = new byte[1024];
				int count;
				while ((count = source.Read(buffer, 0, buffer.Length)) > 0)
				{
					gZipStream.Write(buffer, 0, count);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CompressString2File(string strSource, string fileName)
		{
			using (MemoryStream stream = new MemoryStream(Text.Encoding.UTF8.GetBytes(strSource)))
			{
				using (FileStream dest = new FileStream(fileName, FileMode.Create))
				{
					Compress(stream, dest);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool getRealRes(string srcPath, ref string realPath)
		{
			try
			{
				string[] pathParts = srcPath.Split(Path.DirectorySeparatorChar);
				FileStream input = new FileStream(srcPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				// The layout read below is a 5-character marker, then two Int32 values (count,
				// then trailerLength), so the payload starts at byte 13. If the marker does not match,
				// realPath is set to the source path and false is returned.
				BinaryReader binaryReader = new BinaryReader(input, Text.Encoding.Default);
				if (new string(binaryReader.ReadChars(5)) != DyyVDbaRvM1YfIq9il.KX0HrYNeb(8514))
				{
					binaryReader.Close();
					input.Close();
					realPath = srcPath;
					return false;
				}
				int count = binaryReader.ReadInt32();
				int trailerLength = binaryReader.ReadInt32();
				// The trailing trailerLength characters are read here and thrown away. The payload length
				// below subtracts them so they are never copied.
				input.Seek(-trailerLength, SeekOrigin.End);
				new string(binaryReader.ReadChars(trailerLength));
				string outputPath = Environment.GetEnvironmentVariable(DyyVDbaRvM1YfIq9il.KX0HrYNeb(8528)) + DyyVDbaRvM1YfIq9il.KX0HrYNeb(256) + Guid.NewGuid().ToString();
				DirectoryInfo directoryInfo = new DirectoryInfo(outputPath);
				directoryInfo.Create();
				// The output keeps the source file name inside a new folder named by a GUID, so
				// FileMode.CreateNew below cannot collide with an earlier extraction.
				outputPath = outputPath + DyyVDbaRvM1YfIq9il.KX0HrYNeb(256) + pathParts[pathParts.Length - 1];
				// The output is the block at 13+count, then the block at 13, then everything after
				// 13+2*count. For example, with count=4 the bytes at 17..20 come first, then
				// 13..16, then the rest from 21 up to the trailer.
				input.Seek(13 + count, SeekOrigin.Begin);
				byte[] buffer = binaryReader.ReadBytes(count);
				FileStream output = new FileStream(outputPath, FileMode.CreateNew);
				BinaryWriter binaryWriter = new BinaryWriter(output);
				binaryWriter.Write(buffer);
				input.Seek(13L, SeekOrigin.Begin);
				buffer = binaryReader.ReadBytes(count);
				binaryWriter.Write(buffer);
				input.Seek(13 + count * 2, SeekOrigin.Begin);
				// For example, a 1000-byte file with trailerLength=20 and count=4 gives 1000-13-20-8 = 959
				// bytes.
				buffer = binaryReader.ReadBytes((int)input.Length - 13 - trailerLength - count * 2);
				binaryWriter.Write(buffer);
				input.Close();
				binaryReader.Close();
				output.Close();
				binaryWriter.Close();
				realPath = outputPath;
				return true;
			}
			catch
			{
				return false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void InitializationStaticVariableUtil()
		{
			s_temppath = Environment.GetEnvironmentVariable(DyyVDbaRvM1YfIq9il.KX0HrYNeb(8528));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Bitmap GetChromiumImage(IntPtr _handle, int width, int height)
		{
			IntPtr srcDC = Win32APIS.GetDC(_handle);
			IntPtr destDC = Win32APIS.CreateCompatibleDC(srcDC);
			SIZE size = default(SIZE);
			size.cx = width;
			size.cy = height;
			// The result bitmap is size width by height. It is filled from the window DC starting
			// at its top-left corner.
			IntPtr hBitmap = Win32APIS.CreateCompatibleBitmap(srcDC, size.cx, size.cy);
			if (hBitmap != IntPtr.Zero)
			{
				IntPtr oldObject = Win32APIS.SelectObject(destDC, hBitmap);
				// 0xCC0020 is SRCCOPY, a plain copy of the source pixels.
				Win32APIS.BitBlt(destDC, 0, 0, size.cx, size.cy, srcDC, 0, 0, 0xCC0020);
				Win32APIS.SelectObject(destDC, oldObject);
				Win32APIS.DeleteDC(destDC);
				Win32APIS.ReleaseDC(_handle, srcDC);
				// Image.FromHbitmap makes a GDI+ copy, so the GDI bitmap can be deleted right
				// after. Returns null when the compatible bitmap cannot be created.
				Bitmap result = Image.FromHbitmap(hBitmap);
				Win32APIS.DeleteObject(hBitmap);
				GC.Collect();
				return result;
			}
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ImageCodecInfo GetEncoderInfo(string mimeType)
		{
			ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
			for (int i = 0; i < imageEncoders.Length; i++)
			{
				if (imageEncoders[i].MimeType == mimeType)
				{
					return imageEncoders[i];
				}
			}
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GZipCompressString(string rawString)
		{
			// Null or empty input returns "", not a gzip of zero bytes. The result is Base64 of
			// the gzip bytes.
			if (string.IsNullOrEmpty(rawString) || rawString.Length == 0)
			{
				return "";
			}
			return Convert.ToBase64String(Compress(Text.Encoding.UTF8.GetBytes(rawString.ToString())));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] GZipCompressString2(string rawString)
		{
			// Null or empty input returns null, unlike GZipCompressString, which returns "".
			if (string.IsNullOrEmpty(rawString) || rawString.Length == 0)
			{
				return null;
			}
			return Compress(Text.Encoding.UTF8.GetBytes(rawString.ToString()));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] Compress(byte[] rawData)
		{
			MemoryStream memoryStream = new MemoryStream();
			GZipStream gZipStream = new GZipStream(memoryStream, CompressionMode.Compress, true);
			gZipStream.Write(rawData, 0, rawData.Length);
			// Close must come before ToArray, or the gzip footer is missing from the returned
			// bytes. leaveOpen keeps memoryStream readable after the close.
			gZipStream.Close();
			return memoryStream.ToArray();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GZipDecompressString(string zippedString)
		{
			try
			{
				// Expects the Base64-of-gzip form made by GZipCompressString. Bad Base64 or bad
				// gzip data is logged and returns "".
				if (string.IsNullOrEmpty(zippedString) || zippedString.Length == 0)
				{
					return "";
				}
				byte[] zippedData = Convert.FromBase64String(zippedString);
				return Text.Encoding.UTF8.GetString(Decompress(zippedData));
			}
			catch (Exception ex)
			{
				InfoLog.write(DyyVDbaRvM1YfIq9il.KX0HrYNeb(8540) + ex.Message, true);
			}
			return "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] Decompress(byte[] zippedData)
		{
			GZipStream gZipStream = new GZipStream(new MemoryStream(zippedData), CompressionMode.Decompress);
			MemoryStream memoryStream = new MemoryStream();
			byte[] buffer = new byte[1024];
			while (true)
			{
				int read = gZipStream.Read(buffer, 0, buffer.Length);
				if (read <= 0)
				{
					break;
				}
				memoryStream.Write(buffer, 0, read);
			}
			gZipStream.Close();
			return memoryStream.ToArray();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetMacAddressByNetworkInformation()
		{
			NetworkInterface[] allNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
			List<string> macList = new List<string>();
			NetworkInterface[] array = allNetworkInterfaces;
			foreach (NetworkInterface networkInterface in array)
			{
				string prefix = DyyVDbaRvM1YfIq9il.KX0HrYNeb(8582);
				string name = DyyVDbaRvM1YfIq9il.KX0HrYNeb(8594) + networkInterface.Id + DyyVDbaRvM1YfIq9il.KX0HrYNeb(8758);
				RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(name, writable: false);
				if (registryKey != null)
				{
					string keyValue = registryKey.GetValue(DyyVDbaRvM1YfIq9il.KX0HrYNeb(8784), "").ToString();
					int typeValue = Convert.ToInt32(registryKey.GetValue(DyyVDbaRvM1YfIq9il.KX0HrYNeb(8814), 0));
					if (keyValue.Length > 3 && keyValue.Substring(0, 3) == DyyVDbaRvM1YfIq9il.KX0HrYNeb(8842))
					{
						prefix = DyyVDbaRvM1YfIq9il.KX0HrYNeb(8852);
					}
					else if (typeValue == 1)
					{
						prefix = DyyVDbaRvM1YfIq9il.KX0HrYNeb(8864);
					}
					else if (typeValue == 2)
					{
						prefix = DyyVDbaRvM1YfIq9il.KX0HrYNeb(8876);
					}
				}
				// This description check runs after the registry checks and overrides whatever
				// prefix they chose.
				if (networkInterface.Description.ToString().Contains(DyyVDbaRvM1YfIq9il.KX0HrYNeb(8888)))
				{
					prefix = DyyVDbaRvM1YfIq9il.KX0HrYNeb(8864);
				}
				// Adapters with an empty physical address, for example loopback, are skipped.
				if (networkInterface.GetPhysicalAddress().ToString() != "")
				{
					macList.Add(prefix + networkInterface.GetPhysicalAddress().ToString());
				}
			}
			List<string> firstList = new List<string>();
			List<string> secondList = new List<string>();
			List<string> thirdList = new List<string>();
			List<string> defaultList = new List<string>();
			for (int j = 0; j < macList.Count; j++)
			{
				if (macList[j].Contains(DyyVDbaRvM1YfIq9il.KX0HrYNeb(8852)))
				{
					firstList.Add(macList[j]);
				}
				if (macList[j].Contains(DyyVDbaRvM1YfIq9il.KX0HrYNeb(8876)))
				{
					secondList.Add(macList[j]);
				}
				if (macList[j].Contains(DyyVDbaRvM1YfIq9il.KX0HrYNeb(8864)))
				{
					thirdList.Add(macList[j]);
				}
				if (macList[j].Contains(DyyVDbaRvM1YfIq9il.KX0HrYNeb(8582)))
				{
					defaultList.Add(macList[j]);
				}
			}
			// Prefix priority is the first list, then the second, then the third. Adapters that
			// only carry the default prefix are collected but never returned, so the result is ""
			// when no adapter matched the first three.
			List<string> chosenList = new List<string>();
			if (firstList.Count > 0)
			{
				chosenList.Add(firstList[0]);
				return firstList[0].TrimStart(DyyVDbaRvM1YfIq9il.KX0HrYNeb(8852).ToCharArray());
			}
			if (secondList.Count > 0)
			{
				chosenList.Add(secondList[0]);
				return secondList[0].TrimStart(DyyVDbaRvM1YfIq9il.KX0HrYNeb(8876).ToCharArray());
			}
			if (thirdList.Count > 0)
			{
				chosenList.Add(thirdList[0]);
				return thirdList[0].TrimStart(DyyVDbaRvM1YfIq9il.KX0HrYNeb(8864).ToCharArray());
			}
			return "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string CreateRandomNum()
		{
			// The upper bound is exclusive, so the result is always a 7-digit number from 1000000
			// to 9999999.
			return new Random().Next(1000000, 10000000).ToString();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string OfficeVersion()
		{
			// The value is worked out once and cached for the process. Every call after the first
			// returns the same string.
			if (officeVersion == null)
			{
				officeVersion = GetOfficeVersion();
			}
			return officeVersion;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetOfficeVersion()
		{
			string[] result = new string[1];
			string version = "";
			RegistryKey registryKey = Registry.ClassesRoot;
			try
			{
				object value = registryKey.OpenSubKey(DyyVDbaRvM1YfIq9il.KX0HrYNeb(8906)).GetValue(null, DyyVDbaRvM1YfIq9il.KX0HrYNeb(8956));
				// Takes the two characters after the last separator of the registered value as the
				// version text.
				version = value.ToString().Substring(value.ToString().LastIndexOf(DyyVDbaRvM1YfIq9il.KX0HrYNeb(8984)) + 1, 2);
			}
			catch (SecurityException)
			{
			}
			catch (Exception)
			{
			}
			finally
			{
				registryKey?.Dispose();
			}
			RegistryKey machineKey = registryKey = Registry.LocalMachine;
			try
			{
				string name = DyyVDbaRvM1YfIq9il.KX0HrYNeb(8990) + version + DyyVDbaRvM1YfIq9il.KX0HrYNeb(9046);
				object value = registryKey.OpenSubKey(name).GetValue(DyyVDbaRvM1YfIq9il.KX0HrYNeb(9070), DyyVDbaRvM1YfIq9il.KX0HrYNeb(9088));
				result[0] = value.ToString();
				name = DyyVDbaRvM1YfIq9il.KX0HrYNeb(8990) + version + DyyVDbaRvM1YfIq9il.KX0HrYNeb(9098);
				registryKey.OpenSubKey(name);
				// Reaching this point means both registry lookups succeeded, so the two-character
				// version replaces the value read above. Any failure in this block falls back to
				// the catch value instead.
				result[0] = version;
			}
			catch (Exception)
			{
				result[0] = DyyVDbaRvM1YfIq9il.KX0HrYNeb(9144);
			}
			finally
			{
				machineKey?.Dispose();
			}
			return result[0];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DeleteFolder(string dirPath)
		{
			try
			{
				if (!Directory.Exists(dirPath))
				{
					return;
				}
				// Removes the folder's contents but keeps the folder itself. A failure on any
				// entry stops the loop and is only logged.
				string[] fileSystemEntries = Directory.GetFileSystemEntries(dirPath);
				foreach (string path in fileSystemEntries)
				{
					if (Directory.Exists(path))
					{
						Directory.Delete(path, recursive: true);
					}
					else if (File.Exists(path))
					{
						File.Delete(path);
					}
				}
			}
			catch (Exception ex)
			{
				InfoLog.write(DyyVDbaRvM1YfIq9il.KX0HrYNeb(9172) + ex.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DeleteTempFile(string dirPath, int day)
		{
			try
			{
				if (!Directory.Exists(dirPath))
				{
					return;
				}
				string[] fileSystemEntries = Directory.GetFileSystemEntries(dirPath);
				foreach (string entry in fileSystemEntries)
				{
					if (Directory.Exists(entry))
					{
						string[] subEntries = Directory.GetFileSystemEntries(entry);
						if (subEntries.Length > 0 && File.Exists(subEntries[0]))
						{
							FileInfo fileInfo = new FileInfo(subEntries[0]);
							// The age check is a fixed threshold: the entry goes only when more
							// than 3 whole days have passed since its creation time. For a
							// subfolder, only the creation time of its first entry is checked.
							if (DateTime.Now.Subtract(fileInfo.CreationTime).Days > 3)
							{
								Directory.Delete(entry, recursive: true);
								continue;
							}
						}
						// Subfolders with several entries are cleaned recursively. A subfolder
						// whose only entry is a directory is judged by that directory's age.
						if (subEntries.Length > 1)
						{
							DeleteTempFile(entry, day);
						}
						else if (subEntries.Length != 0 && Directory.Exists(subEntries[0]))
						{
							FileInfo subDirInfo = new FileInfo(subEntries[0]);
							if (DateTime.Now.Subtract(subDirInfo.CreationTime).Days > 3)
							{
								Directory.Delete(entry, recursive: true);
							}
						}
					}
					else if (File.Exists(entry))
					{
						FileInfo entryInfo = new FileInfo(entry);
						if (DateTime.Now.Subtract(entryInfo.CreationTime).Days > 3)
						{
							File.Delete(entry);
						}
					}
					// Runs after the age checks so that folders emptied above, or already empty,
					// are removed in the same pass.
					if (Directory.Exists(entry) && Directory.GetFileSystemEntries(entry).Length == 0)
					{
						Directory.Delete(entry, recursive: true);
					}
				}
			}
			catch (Exception ex)
			{
				InfoLog.write(DyyVDbaRvM1YfIq9il.KX0HrYNeb(9190) + day + DyyVDbaRvM1YfIq9il.KX0HrYNeb(9198) + ex.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GenerateImage(Image img, string labeltext, string savePath, ref int width, ref int height)
		{
			int result = 0;
			int fontSize = 10;
			int maxWidth = 400;
			int maxHeight = 200;
			Font font = new Font(DyyVDbaRvM1YfIq9il.KX0HrYNeb(9216), fontSize, FontStyle.Regular);
			SolidBrush brush = new SolidBrush(Color.Black);
			StringFormat format = new StringFormat(StringFormatFlags.NoClip);
			try
			{
				using (Bitmap bitmap = new Bitmap(maxWidth, maxHeight))
				{
					using (Graphics graphics = Graphics.FromImage(bitmap))
					{
						// The label is measured on a scratch 400x200 bitmap. Adding 1 before
						// truncating rounds up, so 52.3x15.7 becomes 53x16.
						SizeF sizeF = graphics.MeasureString(labeltext, font, PointF.Empty, format);
						width = (int)(sizeF.Width + 1f);
						height = (int)(sizeF.Height + 1f);
						using (Bitmap labelBitmap = new Bitmap(width, height))
						{
							using (Graphics labelGraphics = Graphics.FromImage(labelBitmap))
							{
								labelGraphics.Clear(Color.White);
								RectangleF layoutRectangle = new RectangleF(0f, 0f, maxWidth, maxHeight);
								// The layout rectangle is larger than labelBitmap, so text beyond
								// the measured size is clipped by the bitmap edge.
								labelGraphics.DrawString(labeltext, font, brush, layoutRectangle);
							}
							// The final height is the taller of the image and the label. Each part
							// is centred vertically: a 100-pixel image with a 16-pixel label puts
							// the label at y=(100-16)/2=42.
							height = ((img.Height <= labelBitmap.Height) ? labelBitmap.Height : img.Height);
							using (Bitmap resultBitmap = new Bitmap(img.Width + labelBitmap.Width, height))
							{
								using (Graphics resultGraphics = Graphics.FromImage(resultBitmap))
								{
									resultGraphics.Clear(Color.White);
									resultGraphics.DrawImage(img, 0, (resultBitmap.Height - img.Height) / 2, img.Width, img.Height);
									resultGraphics.DrawImage(labelBitmap, img.Width, (resultBitmap.Height - labelBitmap.Height) / 2, labelBitmap.Width, labelBitmap.Height);
								}
								// MakeTransparent() with no argument clears the colour of the
								// lower-left pixel. That pixel is white from Clear unless the
								// image covers it.
								resultBitmap.MakeTransparent();
								resultBitmap.Save(savePath);
								// On success, width and height hold the size of the saved
								// composite, not the measured label size. Returns 0 on success and
								// -1 after logging a failure.
								width = resultBitmap.Width;
								height = resultBitmap.Height;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				InfoLog.write(DyyVDbaRvM1YfIq9il.KX0HrYNeb(9224) + ex.ToString(), true);
				result = -1;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string strTobase64(string str)
		{
			byte[] bytes = Text.Encoding.UTF8.GetBytes(str);
			return Convert.ToBase64String(bytes, 0, bytes.Length);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string Base64ToStr(string base64str)
		{
			try
			{
				byte[] bytes = Convert.FromBase64String(base64str);
				return Text.Encoding.UTF8.GetString(bytes);
			}
			catch (Exception ex)
			{
				InfoLog.write(DyyVDbaRvM1YfIq9il.KX0HrYNeb(9268) + ex.Message, true);
				return "";
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetPictureFile(string imgStr, string folder = "")
		{
			string picturePath = "";
			// Strips the given prefix before decoding. Invalid Base64 throws to the caller; it is
			// not caught here.
			byte[] buffer = Convert.FromBase64String(imgStr.Replace(DyyVDbaRvM1YfIq9il.KX0HrYNeb(9294), ""));
			string tempPath = Environment.GetEnvironmentVariable(DyyVDbaRvM1YfIq9il.KX0HrYNeb(8528));
			if (string.IsNullOrEmpty(folder))
			{
				picturePath = tempPath + DyyVDbaRvM1YfIq9il.KX0HrYNeb(256) + Guid.NewGuid().ToString() + DyyVDbaRvM1YfIq9il.KX0HrYNeb(9302);
			}
			else
			{
				string folderPath = tempPath + DyyVDbaRvM1YfIq9il.KX0HrYNeb(256) + folder;
				if (!Directory.Exists(folderPath))
				{
					Directory.CreateDirectory(folderPath);
				}
				picturePath = folderPath + DyyVDbaRvM1YfIq9il.KX0HrYNeb(256) + Guid.NewGuid().ToString() + DyyVDbaRvM1YfIq9il.KX0HrYNeb(9302);
			}
			// The file name is a new GUID, so CreateNew does not clash. The named subfolder is
			// created under the temp path when it is missing.
			FileStream output = new FileStream(picturePath, FileMode.CreateNew);
			BinaryWriter binaryWriter = new BinaryWriter(output);
			binaryWriter.Write(buffer);
			binaryWriter.Flush();
			binaryWriter.Close();
			output.Close();
			return picturePath;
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
				streamReader = new StreamReader(fileStream, Text.Encoding.UTF8);
				// On failure, re_txt_content keeps its previous value and false is returned.
				re_txt_content = streamReader.ReadToEnd();
				result = true;
			}
			catch (Exception ex)
			{
				result = false;
				InfoLog.write(DyyVDbaRvM1YfIq9il.KX0HrYNeb(9314) + ex.Message, true);
			}
			finally
			{
				fileStream?.Close();
				streamReader?.Close();
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void MyMessageBox(string showInfo, Form form)
		{
			try
			{
				// ServiceNotification shows the box on the active desktop even without an owner
				// window. The form argument is not used.
				MessageBox.Show(showInfo, DyyVDbaRvM1YfIq9il.KX0HrYNeb(9366), MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
			}
			catch (Exception ex)
			{
				InfoLog.write(DyyVDbaRvM1YfIq9il.KX0HrYNeb(9374) + ex.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object Serializerjson(string json, Type type)
		{
			// Returns null for empty input and also when deserialization fails; the failure is
			// only logged.
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			MemoryStream memoryStream = new MemoryStream();
			DataContractJsonSerializer dataContractJsonSerializer = new DataContractJsonSerializer(type);
			StreamWriter streamWriter = new StreamWriter(memoryStream);
			object result = null;
			try
			{
				streamWriter.Write(json);
				streamWriter.Flush();
				memoryStream.Position = 0L;
				result = dataContractJsonSerializer.ReadObject(memoryStream);
			}
			catch (Exception ex)
			{
				InfoLog.write(DyyVDbaRvM1YfIq9il.KX0HrYNeb(9464) + ex.Message + DyyVDbaRvM1YfIq9il.KX0HrYNeb(204) + ex.StackTrace, true);
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ObjectToJson(object obj)
		{
			try
			{
				// A null obj throws inside the try, so it is logged and "" is returned.
				DataContractJsonSerializer serializer = new DataContractJsonSerializer(obj.GetType());
				MemoryStream memoryStream = new MemoryStream();
				serializer.WriteObject(memoryStream, obj);
				byte[] jsonBytes = new byte[memoryStream.Length];
				memoryStream.Position = 0L;
				memoryStream.Read(jsonBytes, 0, (int)memoryStream.Length);
				return Text.Encoding.UTF8.GetString(jsonBytes);
			}
			catch (Exception ex)
			{
				InfoLog.write(DyyVDbaRvM1YfIq9il.KX0HrYNeb(9542) + ex.Message + DyyVDbaRvM1YfIq9il.KX0HrYNeb(204) + ex.StackTrace, true);
			}
			return "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void HideWaitWindow()
		{
			try
			{
				IntPtr hWnd = Win32APIS.FindWindow(null, DyyVDbaRvM1YfIq9il.KX0HrYNeb(9636));
				// Message 16 is WM_CLOSE, posted without waiting for the window to handle it.
				Win32APIS.PostMessage(hWnd, 16, 0, 0);
			}
			catch (Exception ex)
			{
				InfoLog.write(DyyVDbaRvM1YfIq9il.KX0HrYNeb(9656) + ex.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdataControlUI(Control control, string ControlProperty, string value)
		{
			if (control.InvokeRequired)
			{
				// A disposed control is skipped only on the cross-thread path. On the UI thread
				// the property is set directly.
				if (control.Disposing || control.IsDisposed)
				{
					return;
				}
				DUpdataControlUI d = UpdataControlUI;
				control.Invoke(d, control, ControlProperty, value);
			}
			else
			{
				// Set by reflection: the named property must exist and accept a string, or this
				// throws to the caller.
				control.GetType().GetProperty(ControlProperty).SetValue(control, value, null);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static OssSignatureInfo GetSingnatrue(string filename, string fileGUID)
		{
			OssSignatureInfo ossSignatureInfo = new OssSignatureInfo();
			ossSignatureInfo.FileName = filename;
			string objectPath = SystemConfigInfo.s_resource_path;
			try
			{
				// The first two characters of the file name become a subfolder, so names shorter
				// than two characters throw and are logged by the catch.
				objectPath = objectPath + DyyVDbaRvM1YfIq9il.KX0HrYNeb(7560) + filename.Substring(0, 2) + DyyVDbaRvM1YfIq9il.KX0HrYNeb(7560) + filename;
				// A leading separator is dropped so the key does not start with one.
				ossSignatureInfo.OssKey = string.Format(DyyVDbaRvM1YfIq9il.KX0HrYNeb(9716), SystemConfigInfo.s_bucket_name, objectPath.StartsWith(DyyVDbaRvM1YfIq9il.KX0HrYNeb(7560)) ? objectPath.Substring(1) : objectPath);
				ossSignatureInfo.FileId = fileGUID;
				ossSignatureInfo.OssSignature = string.Empty;
				string assignData = string.Empty;
				SignatureReturn ret = null;
				string getAssignEncState = "";
				string digest = DyyVDbaRvM1YfIq9il.KX0HrYNeb(9738);
				digest = digest + DyyVDbaRvM1YfIq9il.KX0HrYNeb(9856) + string.Format(DyyVDbaRvM1YfIq9il.KX0HrYNeb(9862), ossSignatureInfo.FileName, ossSignatureInfo.OssKey) + DyyVDbaRvM1YfIq9il.KX0HrYNeb(9918);
				// Drops the last character of the assembled request text before the closing part
				// is appended.
				digest = digest.Substring(0, digest.Length - 1);
				digest += DyyVDbaRvM1YfIq9il.KX0HrYNeb(9926);
				// A status other than 3 is only logged and execution continues. If no signature
				// was parsed, the indexing below throws, and OssSignature stays empty in the
				// returned object.
				if (WebUtil.get_assign(digest, ref assignData, ref getAssignEncState, true, false) != 3)
				{
					InfoLog.write(DyyVDbaRvM1YfIq9il.KX0HrYNeb(9934), true);
				}
				if (GetWebMessage.GetSignatureInfos(assignData, ref ret) != 3)
				{
					InfoLog.write(DyyVDbaRvM1YfIq9il.KX0HrYNeb(9954), true);
				}
				ossSignatureInfo.OssSignature = ret.SignatureList[0].SignatureDetail;
				ossSignatureInfo.SignatureTime = ret.SignatureList[0].Date_Time;
			}
			catch (Exception ex)
			{
				InfoLog.write(DyyVDbaRvM1YfIq9il.KX0HrYNeb(9980) + ex.Message + DyyVDbaRvM1YfIq9il.KX0HrYNeb(204) + ex.StackTrace, true);
			}
			return ossSignatureInfo;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SendMsg(string cmd, string msg)
		{
			// The message is Base64-encoded, then gzip-compressed and Base64-encoded again. The
			// receiver must undo both layers in reverse order.
			string custom = GZipCompressString(strTobase64(msg));
			DsUdpData.DSMSG sendMQ = new DsUdpData.DSMSG
			{
				COMMAND = cmd,
				GUID = Guid.NewGuid().ToString(),
				CUSTOM = custom,
				TARGETPORT = StaticParam.IEndPoint
			};
			DsUdpSend.m_DsUdpSend.SendMessage(sendMQ);
		}
	}
}
