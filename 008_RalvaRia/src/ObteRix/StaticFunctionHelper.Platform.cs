using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using RalvaRia.Enumeration;
using RalvaRia.ObvoTor;
using RalvaRia.SyreMex.Data;
using RalvaRia.WindowsAPI;

namespace RalvaRia.ObteRix
{
    /// <summary>
    /// This program's own helpers: window icons and product sign, the local config file, the
    /// password-protected resource packages, window styles, server time, the class's students and
    /// groups, and the keys of the classroom messages.
    /// </summary>
    public static partial class StaticFunctionHelper
    {
        #region 产品
        /// <summary>Window icons and pictures (pack URIs of the program's resources).</summary>
        public static string s_WelcomeWindow_ICon = "pack://application:,,,/Resources/LoginWin_ICon.ico";
        public static string s_WelcomeBackground_ICon = "pack://application:,,,/Resources/LoginWinBackground.png";
        public static string s_EvreDorSchoolWindow_ICon = "pack://application:,,,/Resources/LoginWin_ICon.ico";
        public static string s_Teaching_ICon = "pack://application:,,,/Resources/LoginWin_ICon.ico";
        /// <summary>The avatar of a student without a photo of his own.</summary>
        public static string s_Teaching_AvatarDef = "pack://application:,,,/Image/PhotoTemp.png";

        /// <summary>The product the login names (product_sign); InitialProduct sets it.</summary>
        public static string s_ProductSign = "";

        /// <summary>Sets the values that depend on the product App.Main chose.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitialProduct()
        {
            s_ProductSign = StaticVariableEnum.app_product_enum.ToString();
        }
        #endregion

        #region 本地配置
        /// <summary>
        /// Sets the attributes names[i] = values[i] on the node at xpath ("" for the root element) of
        /// the XML file and saves it. Returns false when the file or node cannot be used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool UpdateXmlAttribute(string xmlPath, string xpath, string[] names, string[] values)
        {
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(xmlPath);
                XmlElement element = (string.IsNullOrEmpty(xpath) ? xmlDocument.DocumentElement : xmlDocument.SelectSingleNode(xpath)) as XmlElement;
                if (element == null)
                {
                    return false;
                }
                for (int i = 0; i < names.Length && i < values.Length; i++)
                {
                    element.SetAttribute(names[i], values[i]);
                }
                xmlDocument.Save(xmlPath);
                return true;
            }
            catch (Exception ex)
            {
                InfoLog.write("修改配置文件失败:" + ex.Message, true);
                return false;
            }
        }

        /// <summary>
        /// Records how the program is being left (its "issafeclose" attribute in LocalConfig.xml),
        /// so the next start can tell a normal exit from a crash.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteIsSafeClose(string value)
        {
            if (File.Exists(SystemConfigInfo.s_ConfigXmlPath))
            {
                UpdateXmlAttribute(SystemConfigInfo.s_ConfigXmlPath, "", new string[] { "issafeclose" }, new string[] { value });
            }
        }
        #endregion

        #region 本地资源包
        /// <summary>
        /// The RSA key (XML) that opens the resource key the server hands out (res_key). A
        /// placeholder: a deployment has to set it, and until then RSADecrypt throws.
        /// </summary>
        public static string PrivateKey = "PRIVATE_KEY_PLACEHOLDER";

        /// <summary>The AES key AESEnCode uses; a placeholder, set by a deployment.</summary>
        public static string AESKey = "AES_KEY_PLACEHOLDER";

        /// <summary>Decrypts the Base64 text content with the RSA private key privateKey (XML).</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RSADecrypt(string privateKey, string content)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(privateKey);
                return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(content), false));
            }
        }

        /// <summary>AES (ECB, PKCS7) of the UTF-8 text with AESKey, as Base64.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string AESEnCode(string text)
        {
            using (RijndaelManaged aes = new RijndaelManaged())
            {
                aes.Key = Encoding.UTF8.GetBytes(AESKey);
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.PKCS7;
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
                }
            }
        }

        /// <summary>
        /// Reads every file of the password-protected zip into memory, keyed by its path inside the
        /// zip (the paths ZipStreamHandle serves). The caller owns and closes the streams.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, Stream> GetZipStream(string zipPath, string password)
        {
            Dictionary<string, Stream> result = new Dictionary<string, Stream>();
            using (ZipFile zipFile = new ZipFile(zipPath))
            {
                zipFile.Password = password;
                foreach (ZipEntry entry in zipFile)
                {
                    if (!entry.IsFile)
                    {
                        continue;
                    }
                    MemoryStream memoryStream = new MemoryStream();
                    using (Stream input = zipFile.GetInputStream(entry))
                    {
                        input.CopyTo(memoryStream);
                    }
                    memoryStream.Position = 0L;
                    result[entry.Name] = memoryStream;
                }
            }
            return result;
        }
        #endregion

        #region 窗口
        [StructLayout(LayoutKind.Sequential)]
        public struct MARGINS
        {
            public int cxLeftWidth;
            public int cxRightWidth;
            public int cyTopHeight;
            public int cyBottomHeight;
        }

        [DllImport("DwmApi.dll")]
        public static extern int DwmExtendFrameIntoClientArea(IntPtr hwnd, ref MARGINS pMarInset);

        /// <summary>
        /// Extends the glass frame over the whole window, so its transparent parts show what lies
        /// behind it. Without desktop composition the window is left as it is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExtendAeroGlass(Window window)
        {
            try
            {
                IntPtr hwnd = new WindowInteropHelper(window).Handle;
                HwndSource hwndSource = HwndSource.FromHwnd(hwnd);
                if (hwndSource != null)
                {
                    hwndSource.CompositionTarget.BackgroundColor = System.Windows.Media.Colors.Transparent;
                }
                // -1 on every side extends the frame over the whole client area.
                MARGINS margins = new MARGINS { cxLeftWidth = -1, cxRightWidth = -1, cyTopHeight = -1, cyBottomHeight = -1 };
                DwmExtendFrameIntoClientArea(hwnd, ref margins);
            }
            catch (Exception ex)
            {
                InfoLog.write("ExtendAeroGlass:" + ex.Message, true);
            }
        }

        private const int WS_EX_APPWINDOW = 0x00040000;

        /// <summary>
        /// Gives the window a taskbar button (bShow true: an application window) or takes it away
        /// (false: a tool window).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ToChange(IntPtr hwnd, bool bShow)
        {
            int style = Win32APIS.GetWindowLong(hwnd, Win32APIS.GWL_EXSTYLE);
            if (bShow)
            {
                style = (style & ~Win32APIS.WS_EX_TOOLWINDOW) | WS_EX_APPWINDOW;
            }
            else
            {
                style = (style | Win32APIS.WS_EX_TOOLWINDOW) & ~WS_EX_APPWINDOW;
            }
            Win32APIS.SetWindowLong(hwnd, Win32APIS.GWL_EXSTYLE, style);
        }

        /// <summary>The same change for the teaching window (false while it works on the desktop).</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ToChange1(IntPtr hwnd, bool bShow)
        {
            ToChange(hwnd, bShow);
        }

        /// <summary>Whether the Office application of the type is installed (its COM class is registered).</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckOffice(OfficeType type)
        {
            string progId = type == OfficeType.WORD ? "Word.Application" : (type == OfficeType.EXCEL ? "Excel.Application" : "PowerPoint.Application");
            try
            {
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(progId))
                {
                    return key != null;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("检查Office失败:" + ex.Message, true);
                return false;
            }
        }
        #endregion

        #region 图片
        /// <summary>Loads the picture file into memory, so the file stays free to move or delete.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BitmapImage GetBitmapImageFromPath(string path)
        {
            BitmapImage bitmapImage = new BitmapImage();
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                bitmapImage.BeginInit();
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = stream;
                bitmapImage.EndInit();
            }
            bitmapImage.Freeze();
            return bitmapImage;
        }

        /// <summary>The bitmap as a WPF picture, keeping its transparency (through PNG).</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BitmapImage BitmapToBitmapImageWithAlpha(Bitmap bitmap)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0L;
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = stream;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
                return bitmapImage;
            }
        }

        /// <summary>Base64 of the MD5 of the stream (the upload's content check), as 014 computes it.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Base64Md5(Stream stream)
        {
            return VelvaRix.Utils.StaticFunctionHelper.Base64Md5(stream);
        }

        /// <summary>
        /// The pen MAC in a screen picture's name: the part after the last '_' of the file name
        /// without its extension (names are "time_who", as the cache pictures are saved).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetScreenMac(string picname)
        {
            string name = Path.GetFileNameWithoutExtension(picname ?? "");
            int index = name.LastIndexOf('_');
            return index < 0 ? name : name.Substring(index + 1);
        }
        #endregion

        #region 时间
        /// <summary>
        /// The server's time now: the time the login read from the server plus the seconds counted
        /// since then (ManageWindows' timer advances m_countNum once a second).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime GetCurrentServerTime()
        {
            return SysInfoData.m_staticsysinfodata.m_ServerTime.AddSeconds(SysInfoData.m_staticsysinfodata.m_countNum);
        }

        /// <summary>The server's time in the reports' format (yyyy-MM-dd HH:mm:ss).</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCurrentTime()
        {
            return GetCurrentServerTime().ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
        }
        #endregion

        #region 学生与分组
        /// <summary>The class's student with this login name (user), or null.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StudentInfo GetStuInfoByUser(string user)
        {
            foreach (StudentInfo stu in SysInfoData.m_staticsysinfodata.m_allstulist)
            {
                if (stu.Login_Name == user)
                {
                    return stu;
                }
            }
            return null;
        }

        /// <summary>The name of the student with this login name, or "".</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetUsernameByUser(string user)
        {
            StudentInfo stu = GetStuInfoByUser(user);
            return stu == null ? "" : stu.Student_Name;
        }

        /// <summary>The login name of the student with this name, or "".</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetUserByName(string name)
        {
            foreach (StudentInfo stu in SysInfoData.m_staticsysinfodata.m_allstulist)
            {
                if (stu.Student_Name == name)
                {
                    return stu.Login_Name;
                }
            }
            return "";
        }

        /// <summary>The group the student with this login name belongs to, or null.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GroupInfo GetGroupInfoByUser(string user)
        {
            return GetGroupInfoOf(stu => stu.Login_Name == user);
        }

        /// <summary>The group the student with this person id belongs to, or null.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GroupInfo GetGroupInfoByPersonId(string personId)
        {
            return GetGroupInfoOf(stu => stu.Person_ID == personId);
        }

        /// <summary>The first group holding a student that match accepts, or null.</summary>
        private static GroupInfo GetGroupInfoOf(Func<StudentInfo, bool> match)
        {
            foreach (GroupInfo group in SysInfoData.m_staticsysinfodata.m_grouplist)
            {
                foreach (StudentInfo stu in group.StuList)
                {
                    if (match(stu))
                    {
                        return group;
                    }
                }
            }
            return null;
        }

        /// <summary>The name of the group with this id, or "".</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetGroupNameByGroupId(string groupId)
        {
            foreach (GroupInfo group in SysInfoData.m_staticsysinfodata.m_grouplist)
            {
                if (group.GroupID == groupId)
                {
                    return group.GroupName;
                }
            }
            return "";
        }

        /// <summary>
        /// count numbers from minValue to maxValue (each end included when its flag says so), drawn
        /// with random; without repeat they are distinct, so at most the size of the range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int[] GetRandom(int minValue, bool includeMin, int maxValue, bool includeMax, int count, Random random, bool repeat)
        {
            int low = includeMin ? minValue : minValue + 1;
            int high = includeMax ? maxValue : maxValue - 1;
            if (high < low || count <= 0)
            {
                return new int[0];
            }
            if (repeat)
            {
                int[] values = new int[count];
                for (int i = 0; i < count; i++)
                {
                    values[i] = random.Next(low, high + 1);
                }
                return values;
            }
            // A partial shuffle of the range gives count distinct values.
            List<int> pool = new List<int>();
            for (int v = low; v <= high; v++)
            {
                pool.Add(v);
            }
            int n = Math.Min(count, pool.Count);
            for (int i = 0; i < n; i++)
            {
                int j = random.Next(i, pool.Count);
                int t = pool[i];
                pool[i] = pool[j];
                pool[j] = t;
            }
            return pool.GetRange(0, n).ToArray();
        }
        #endregion

        #region 文本
        /// <summary>text with only the first occurrence of oldValue replaced by newValue.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReplaceFirstStr(this string text, string oldValue, string newValue)
        {
            int index = text.IndexOf(oldValue, StringComparison.Ordinal);
            return index < 0 ? text : text.Substring(0, index) + newValue + text.Substring(index + oldValue.Length);
        }

        /// <summary>The index of value in array, or -1.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int StringArrayIndexOf(string[] array, string value)
        {
            return array == null ? -1 : Array.IndexOf(array, value);
        }
        #endregion

        #region 课堂消息
        /// <summary>Keys of the students' answer messages (stu_answer_upload, as the other answer windows read them) and of the start/stop message.</summary>
        public static string s_stuID = "UserName";
        public static string s_name = "Name";
        public static string s_opt = "Answers";
        public static string s_code = "code";

        /// <summary>The State of a successful class-test request.</summary>
        public static string s_cszq = "success";

        /// <summary>The public name that stands for the teacher's id in offline course paths.</summary>
        public static string s_account = "account";

        /// <summary>Who draws on the shared picture (ExplainTogether).</summary>
        public static string teacher = "teacher";
        public static string student = "student";

        /// <summary>The MQTT topics of the managed classroom cluster and of its explain-together group.</summary>
        public static string cluster_room_manage_mqtt_id_topic_code_01 = "cluster_room_manage/01";
        public static string cluster_room_manage_explaintogether_topic_12 = "cluster_room_manage/explaintogether/12";
        #endregion
    }
}
