using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using RalvaRia.CalteLor;
using RalvaRia.WindowsAPI;

namespace RalvaRia.ObteRix
{
    /// <summary>
    /// The helpers this program shares with the add-in and the tool browser (their
    /// ObteRix.StaticFunctionHelper): encoding, JSON, GZip, temporary files, pictures, the machine
    /// address, message boxes and the wait window (here WPF windows).
    /// </summary>
    public static partial class StaticFunctionHelper
    {
        /// <summary>The temporary folder (%Temp%), read by InitializationStaticVariableUtil.</summary>
        public static string s_temppath = "";

        /// <summary>The folder for temporary copies; App.Main sets it and clears old entries.</summary>
        public static string GlobleCopyPath = "";

        /// <summary>
        /// Default public key for Encrypt (a placeholder). Callers pass this field, so a deployment
        /// has to set it before logging in with an encrypted password.
        /// </summary>
        public static string publicKey = "PUBLIC_KEY_PLACEHOLDER";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Encrypt(string strText, string strPublicKey)
        {
            RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider();
            rSACryptoServiceProvider.FromXmlString(strPublicKey);
            byte[] bytes = Encoding.UTF8.GetBytes(strText);
            // The Base64 ciphertext is percent-encoded byte by byte, so characters such as '+', '/'
            // and '=' survive being placed in a URL.
            return UrlEncode(Convert.ToBase64String(rSACryptoServiceProvider.Encrypt(bytes, false)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string UrlEncode(string str)
        {
            StringBuilder stringBuilder = new StringBuilder();
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            for (int i = 0; i < bytes.Length; i++)
                stringBuilder.Append(@"%" + Convert.ToString(bytes[i], 16));
            return stringBuilder.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitializationStaticVariableUtil()
        {
            s_temppath = Environment.GetEnvironmentVariable(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(8528));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string strTobase64(this string str)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            return Convert.ToBase64String(bytes, 0, bytes.Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Base64ToStr(string base64str)
        {
            try
            {
                byte[] bytes = Convert.FromBase64String(base64str);
                return Encoding.UTF8.GetString(bytes);
            }
            catch (Exception ex)
            {
                InfoLog.write("Base64转字符失败:" + ex.Message, true);
                return "";
            }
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
                byte[] bytes = new byte[memoryStream.Length];
                memoryStream.Position = 0L;
                memoryStream.Read(bytes, 0, (int)memoryStream.Length);
                return Encoding.UTF8.GetString(bytes);
            }
            catch (Exception ex)
            {
                InfoLog.write("实体序列号失败：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
            return "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object Serializerjson(string json, Type type)
        {
            // Returns null for empty input and also when deserialization fails; the failure is only
            // logged.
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
                InfoLog.write("反序列化失败：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GZipCompressString(string rawString)
        {
            // Null or empty input returns "", not a gzip of zero bytes. The result is Base64 of the
            // gzip bytes.
            if (string.IsNullOrEmpty(rawString))
            {
                return "";
            }
            return Convert.ToBase64String(Compress(Encoding.UTF8.GetBytes(rawString)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] GZipCompressString2(string rawString)
        {
            // Null or empty input returns null, unlike GZipCompressString, which returns "".
            if (string.IsNullOrEmpty(rawString))
            {
                return null;
            }
            return Compress(Encoding.UTF8.GetBytes(rawString));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Compress(byte[] rawData)
        {
            MemoryStream memoryStream = new MemoryStream();
            System.IO.Compression.GZipStream gZipStream = new System.IO.Compression.GZipStream(memoryStream, System.IO.Compression.CompressionMode.Compress, true);
            gZipStream.Write(rawData, 0, rawData.Length);
            // Close must come before ToArray, or the gzip footer is missing from the returned bytes.
            gZipStream.Close();
            return memoryStream.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GZipDecompressString(string zippedString)
        {
            try
            {
                // Expects the Base64-of-gzip form made by GZipCompressString. Bad Base64 or bad gzip
                // data is logged and returns "".
                if (string.IsNullOrEmpty(zippedString))
                {
                    return "";
                }
                byte[] zippedData = Convert.FromBase64String(zippedString);
                return Encoding.UTF8.GetString(Decompress(zippedData));
            }
            catch (Exception ex)
            {
                InfoLog.write("GZipDecompressString:" + ex.Message, true);
            }
            return "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Decompress(byte[] zippedData)
        {
            System.IO.Compression.GZipStream gZipStream = new System.IO.Compression.GZipStream(new MemoryStream(zippedData), System.IO.Compression.CompressionMode.Decompress);
            MemoryStream memoryStream = new MemoryStream();
            byte[] buffer = new byte[1024];
            int count;
            while ((count = gZipStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                memoryStream.Write(buffer, 0, count);
            }
            gZipStream.Close();
            return memoryStream.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CompressString2File(string strSource, string fileName)
        {
            using (MemoryStream source = new MemoryStream(Encoding.UTF8.GetBytes(strSource)))
            {
                using (FileStream dest = new FileStream(fileName, FileMode.Create))
                {
                    // The gzip trailer is written only when the GZipStream is disposed, so dest is
                    // complete only after the inner using block ends.
                    using (System.IO.Compression.GZipStream gZipStream = new System.IO.Compression.GZipStream(dest, System.IO.Compression.CompressionMode.Compress, true))
                    {
                        source.CopyTo(gZipStream);
                    }
                }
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
                // On failure, re_txt_content keeps its previous value and false is returned.
                re_txt_content = streamReader.ReadToEnd();
                result = true;
            }
            catch (Exception ex)
            {
                result = false;
                InfoLog.write("读取文件失败:" + ex.Message, true);
            }
            finally
            {
                fileStream?.Close();
                streamReader?.Close();
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetPictureFile(string imgStr, string folder = "")
        {
            string path = "";
            // Strips the data-URL prefix before decoding. Invalid Base64 throws to the caller.
            byte[] buffer = Convert.FromBase64String(imgStr.Replace("data:image/png;base64,", ""));
            string environmentVariable = Environment.GetEnvironmentVariable("Temp");
            if (string.IsNullOrEmpty(folder))
            {
                path = environmentVariable + "\\" + Guid.NewGuid().ToString() + ".png";
            }
            else
            {
                string folderPath = environmentVariable + "\\" + folder;
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                path = folderPath + "\\" + Guid.NewGuid().ToString() + ".png";
            }
            // CreateNew throws if the file already exists; the GUID name keeps that from happening.
            FileStream fileStream = new FileStream(path, FileMode.CreateNew);
            BinaryWriter binaryWriter = new BinaryWriter(fileStream);
            binaryWriter.Write(buffer);
            binaryWriter.Flush();
            binaryWriter.Close();
            fileStream.Close();
            return path;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool getRealRes(string srcPath, ref string realPath)
        {
            try
            {
                // Only the last path segment is used below, so the extracted copy keeps the source
                // file name inside its own temporary folder.
                string[] pathParts = srcPath.Split('\\');
                FileStream fileStream = new FileStream(srcPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                BinaryReader binaryReader = new BinaryReader(fileStream, Encoding.Default);
                // Files that do not start with the five-character "BJCAA" header are passed through
                // unchanged: realPath then equals srcPath and the result is false.
                if (new string(binaryReader.ReadChars(5)) != "BJCAA")
                {
                    binaryReader.Close();
                    fileStream.Close();
                    realPath = srcPath;
                    return false;
                }
                // The header is 5 characters plus two Int32 values, 13 bytes in all. blockSize is the
                // size of each of the two leading blocks, trailerSize the size of a trailing section that
                // is left out of the output.
                int blockSize = binaryReader.ReadInt32();
                int trailerSize = binaryReader.ReadInt32();
                fileStream.Seek(-(long)trailerSize, SeekOrigin.End);
                new string(binaryReader.ReadChars(trailerSize));
                string outPath = Environment.GetEnvironmentVariable("Temp") + "\\" + Guid.NewGuid();
                DirectoryInfo directoryInfo = new DirectoryInfo(outPath);
                directoryInfo.Create();
                outPath = outPath + "\\" + pathParts[pathParts.Length - 1];
                // The output is the second block, then the first block, then the rest without the
                // trailer.
                fileStream.Seek(13 + blockSize, SeekOrigin.Begin);
                byte[] bytes = binaryReader.ReadBytes(blockSize);
                FileStream fileStream2 = new FileStream(outPath, FileMode.CreateNew);
                BinaryWriter binaryWriter = new BinaryWriter(fileStream2);
                binaryWriter.Write(bytes);
                fileStream.Seek(13, SeekOrigin.Begin);
                bytes = binaryReader.ReadBytes(blockSize);
                binaryWriter.Write(bytes);
                fileStream.Seek(13 + (blockSize * 2), SeekOrigin.Begin);
                bytes = binaryReader.ReadBytes((int)fileStream.Length - 13 - trailerSize - (blockSize * 2));
                binaryWriter.Write(bytes);
                fileStream.Close();
                binaryReader.Close();
                fileStream2.Close();
                binaryWriter.Close();
                realPath = outPath;
                return true;
            }
            catch
            {
                return false;
            }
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
                // Removes the folder's contents but keeps the folder itself. A failure on any entry
                // stops the loop and is only logged.
                foreach (string path in Directory.GetFileSystemEntries(dirPath))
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
                InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(9172) + ex.Message, true);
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
                foreach (string entry in Directory.GetFileSystemEntries(dirPath))
                {
                    if (Directory.Exists(entry))
                    {
                        string[] subEntries = Directory.GetFileSystemEntries(entry);
                        if (subEntries.Length > 0 && File.Exists(subEntries[0]))
                        {
                            FileInfo fileInfo = new FileInfo(subEntries[0]);
                            // The age check is a fixed threshold: the entry goes only when more than
                            // 3 whole days have passed since its creation time; day is only logged.
                            // For a subfolder, only the creation time of its first entry is checked.
                            if (DateTime.Now.Subtract(fileInfo.CreationTime).Days > 3)
                            {
                                Directory.Delete(entry, recursive: true);
                                continue;
                            }
                        }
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
                    // Folders emptied above, or already empty, are removed in the same pass.
                    if (Directory.Exists(entry) && Directory.GetFileSystemEntries(entry).Length == 0)
                    {
                        Directory.Delete(entry, recursive: true);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(9190) + day + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(9198) + ex.Message, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CreateRandomNum()
        {
            // Four bytes from the cryptographic generator are read as one unsigned 32-bit value;
            // the result always has seven digits (1,000,000–9,999,999).
            byte[] randomBytes = new byte[4];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(randomBytes);
            }
            return (1000000 + (int)(BitConverter.ToUInt32(randomBytes, 0) % 9000000u)).ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GenerateImage(Image img, string labeltext, string savePath, ref int width, ref int height)
        {
            int result = 0;
            int maxWidth = 400;
            int maxHeight = 200;
            Font font = new Font("新宋体", 10f, System.Drawing.FontStyle.Regular);
            SolidBrush brush = new SolidBrush(Color.Black);
            StringFormat format = new StringFormat(StringFormatFlags.NoClip);
            try
            {
                using (Bitmap bitmap = new Bitmap(maxWidth, maxHeight))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        // The label is measured on a scratch 400x200 bitmap; adding 1 before
                        // truncating rounds up, so 52.3x15.7 becomes 53x16.
                        SizeF sizeF = graphics.MeasureString(labeltext, font, PointF.Empty, format);
                        width = (int)(sizeF.Width + 1f);
                        height = (int)(sizeF.Height + 1f);
                        using (Bitmap labelBitmap = new Bitmap(width, height))
                        {
                            using (Graphics labelGraphics = Graphics.FromImage(labelBitmap))
                            {
                                labelGraphics.Clear(Color.White);
                                labelGraphics.DrawString(labeltext, font, brush, new RectangleF(0f, 0f, maxWidth, maxHeight));
                            }
                            // The final height is the taller of the image and the label; each part
                            // is centred vertically.
                            height = ((img.Height <= labelBitmap.Height) ? labelBitmap.Height : img.Height);
                            using (Bitmap resultBitmap = new Bitmap(img.Width + labelBitmap.Width, height))
                            {
                                using (Graphics resultGraphics = Graphics.FromImage(resultBitmap))
                                {
                                    resultGraphics.Clear(Color.White);
                                    resultGraphics.DrawImage(img, 0, (resultBitmap.Height - img.Height) / 2, img.Width, img.Height);
                                    resultGraphics.DrawImage(labelBitmap, img.Width, (resultBitmap.Height - labelBitmap.Height) / 2, labelBitmap.Width, labelBitmap.Height);
                                }
                                // MakeTransparent() clears the colour of the lower-left pixel (white
                                // from Clear unless the image covers it).
                                resultBitmap.MakeTransparent();
                                resultBitmap.Save(savePath);
                                width = resultBitmap.Width;
                                height = resultBitmap.Height;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("图片合成失败:" + ex.ToString(), true);
                result = -1;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetMacAddressByNetworkInformation()
        {
            List<string> list = new List<string>();
            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                // "SYSTEM" is the default label; adapters that keep it are never chosen.
                string text = "SYSTEM";
                string text2 = "SYSTEM\\CurrentControlSet\\Control\\Network\\{4D36E972-E325-11CE-BFC1-08002BE10318}\\" + networkInterface.Id + "\\Connection";
                Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(text2, false);
                if (registryKey != null)
                {
                    string text3 = registryKey.GetValue("Name", "").ToString();
                    int num = Convert.ToInt32(registryKey.GetValue("MediaSubType", 0));
                    if (text3.Length > 3 && text3.Substring(0, 3) == "以太网")
                    {
                        text = "以太网";
                    }
                    else if (num == 1)
                    {
                        text = "无线";
                    }
                    else if (num == 2)
                    {
                        text = "本地连接";
                    }
                }
                // A description containing "Wireless" overrides the registry classification.
                if (networkInterface.Description.ToString().Contains("Wireless"))
                {
                    text = "无线";
                }
                // Adapters with no physical address, such as loopback, are skipped.
                if (networkInterface.GetPhysicalAddress().ToString() != "")
                {
                    list.Add(text + networkInterface.GetPhysicalAddress().ToString());
                }
            }
            List<string> list2 = new List<string>();
            List<string> list3 = new List<string>();
            List<string> list4 = new List<string>();
            foreach (string item in list)
            {
                if (item.Contains("以太网"))
                {
                    list2.Add(item);
                }
                if (item.Contains("本地连接"))
                {
                    list3.Add(item);
                }
                if (item.Contains("无线"))
                {
                    list4.Add(item);
                }
            }
            // Ethernet first, then the local connection, then wireless. TrimStart removes the
            // label's characters, which never occur among a MAC's hex digits.
            if (list2.Count > 0)
            {
                return list2[0].TrimStart("以太网".ToCharArray());
            }
            if (list3.Count > 0)
            {
                return list3[0].TrimStart("本地连接".ToCharArray());
            }
            if (list4.Count > 0)
            {
                return list4[0].TrimStart("无线".ToCharArray());
            }
            return "";
        }

        /// <summary>Shows showInfo in a message box owned by owner (no owner when null).</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void MyMessageBox(string showInfo, Window owner = null)
        {
            try
            {
                if (owner != null)
                {
                    MessageBox.Show(owner, showInfo, "提示");
                }
                else
                {
                    MessageBox.Show(showInfo, "提示");
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("MyMessageBox" + ex.Message, true);
            }
        }

        /// <summary>
        /// Shows the wait window over owner, on owner's thread. The window publishes its handle in
        /// WaitWindow.Handle_Ptr once loaded, and HideWaitWindow closes it through that handle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowWaitWindow(Window owner)
        {
            try
            {
                Action show = delegate
                {
                    WaitWindow waitWindow = new WaitWindow();
                    waitWindow.MainWindowObject = owner as PelleMexWindow;
                    if (owner != null && owner.IsLoaded)
                    {
                        waitWindow.Owner = owner;
                        waitWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    }
                    else
                    {
                        waitWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    }
                    waitWindow.Show();
                };
                if (owner != null)
                {
                    owner.Dispatcher.Invoke(show);
                }
                else
                {
                    show();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("显示等待窗口失败:" + ex.Message, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void HideWaitWindow()
        {
            try
            {
                // Message 16 is WM_CLOSE, posted without waiting for the window to handle it, so
                // any thread may call this.
                IntPtr hWnd = WaitWindow.Handle_Ptr;
                if (hWnd != IntPtr.Zero)
                {
                    Win32APIS.PostMessage(hWnd, (int)Win32APIS.WMessages.WM_CLOSE, 0, 0);
                    WaitWindow.Handle_Ptr = IntPtr.Zero;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(9656) + ex.Message, true);
            }
        }
    }
}
