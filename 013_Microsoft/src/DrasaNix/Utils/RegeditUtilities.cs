/*
 * Maps a root-key enum to a .NET Registry hive and opens or writes subkeys under it, and reads and
 * writes small text files in the default encoding. GetRootRegisterKey is the shared entry point:
 * GetRegistryKey opens read-only through it, while the int overload of SetRegistryValue opens
 * writable through it and delegates to the bool overload. The registry writer reports failure as
 * -1, and the file helpers swallow exceptions and return false or an empty string.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

using Microsoft.Win32;
using System.IO;
namespace DrasaNix.Utils
{
    /// <summary>
    /// 注册表类型
    /// </summary>
    public enum WRegisterRootKeyType
    {
        HkeyClassesRoot = 0,
        HkeyCurrentUser = 1,
        HkeyLocalMachine = 2,
        HkeyUsers = 3,
        HkeyCurrentConfig = 4
    }
    /// <summary>
    /// 操作注册表帮助类
    /// </summary>
    class RegeditUtilities
    {
        /// <summary>
        /// The last argument of ShellExecute takes a ShowCommands value, and some names in that
        /// enum share a value: SW_NORMAL and SW_SHOWNORMAL are both 1.
        /// </summary>
        [DllImport("shell32.dll")]
        static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, ShowCommands nShowCmd);
        public enum ShowCommands : int
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_NORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
            SW_MAXIMIZE = 3,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOWMINNOACTIVE = 7,
            SW_SHOWNA = 8,
            SW_RESTORE = 9,
            SW_SHOWDEFAULT = 10,
            SW_FORCEMINIMIZE = 11,
            SW_MAX = 11
        }
        /// <summary>
        /// 取得根注册表类型
        /// </summary>
        /// <param name="rootKeyType"></param>
        /// <returns></returns>
        public static RegistryKey GetRootRegisterKey(WRegisterRootKeyType rootKeyType)
        {
            // Four of the five enum members have a case here: HkeyUsers, like any cast integer
            // outside 0 to 4, reaches default and throws.
            switch (rootKeyType)
            {
                //HKEY_CLASSES_ROOT (HKCR) 
                //        保存应用程序与OLE;这部分注册表的内容可以从HKEY_LOCAL_MACHINESoftwareClasses键中找到。
                case WRegisterRootKeyType.HkeyClassesRoot:
                    return Registry.ClassesRoot;

                //HKEY_CURRENT_CONFIG
                //        主要提供安装时系统配置的信息，这部分注册表的内容可以从HKEY_LOCAL_MACHINESystemCurrentControlSetHardwareProfiles键中找 到。
                case WRegisterRootKeyType.HkeyCurrentConfig:
                    return Registry.CurrentConfig;

                //HKEY_CURRENT_USER (HKCU) 
                //        存储有关当前用户的配置的信息，这部分注册表的内容可以从HKEY_USERS所列出的相应用户档案子项的副本中找到。
                case WRegisterRootKeyType.HkeyCurrentUser:
                    return Registry.CurrentUser;
                //HKEY_LOCAL_MACHINE (HKLM) 
                //        存储有关本地计算机系统的信息，如硬件和操作系统，它还是所有用户的设备驱动程序、内核以及服务的配置信息的存储位置。
                case WRegisterRootKeyType.HkeyLocalMachine:
                    return Registry.LocalMachine;

                default:
                    throw new Exception("注册表类型未定义！");
            }
        }

        /// <summary>
        /// 取得注册表项
        /// </summary>
        /// <param name="rootKeyType">根注册表类型</param>
        /// <param name="keyPath">项路径</param>
        /// <returns></returns>
        public static RegistryKey GetRegistryKey(WRegisterRootKeyType rootKeyType, string keyPath)
        {
            RegistryKey rootKey = GetRootRegisterKey(rootKeyType);
            // The key is opened read-only, so SetValue on it throws, and OpenSubKey returns null
            // when keyPath does not exist.
            return rootKey.OpenSubKey(keyPath, false);
        }


        /// <summary>
        /// 设置注册表项内容
        /// </summary>
        /// <param name="key">注册表key</param>
        /// <param name="keyValueName">注册表键值名称</param>
        /// <param name="keyValue">注册表键值</param>
        /// <returns></returns>
        public static bool SetRegistryValue(RegistryKey key, string keyValueName, string keyValue)
        {
            // The result is true whenever SetValue returns, and any failure comes out as an
            // exception instead.
            key.SetValue(keyValueName, keyValue);
            return true;
        }

        /// <summary>
        /// 设置注册表项内容
        /// </summary>
        /// <param name="rootKeyType">根注册表类型</param>
        /// <param name="keyPath">项路径</param>
        /// <param name="keyValueName">注册表键值名称</param>
        /// <param name="keyValue">注册表键值</param>
        /// <returns></returns>
        public static int SetRegistryValue(WRegisterRootKeyType rootKeyType, string keyPath, string keyValueName, string keyValue)
        {
            //定义返回值   0成功  -1 失败
            int returnInt = 0;
            try
            {
                // The key is opened with write access; if keyPath is missing, key is null, the
                // call below throws, and the catch turns that into -1, so this overload never
                // creates subkeys.
                RegistryKey key = GetRootRegisterKey(rootKeyType).OpenSubKey(keyPath, true);
                if (!SetRegistryValue(key, keyValueName, keyValue))
                {
                    returnInt = -1;
                }
            }
            catch (Exception)
            {
                returnInt = -1;
            }
            return returnInt;
        }

        /// <summary>
        /// 写文件
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        private static bool WirteFile(string FilePath, string content)
        {
            bool written = false;
            try
            {
                // FileMode.Create replaces any existing file, so content becomes the whole of
                // FilePath.
                FileStream fileStream = new FileStream(FilePath, FileMode.Create);
                // ReadFile decodes with the same Encoding.Default.
                byte[] bytes = Encoding.Default.GetBytes(content);
                fileStream.Write(bytes, 0, bytes.Length);
                fileStream.Flush();
                fileStream.Close();
                written = true;
            }
            catch (Exception)
            {
            }
            // A false result stands for any exception while opening, writing or closing, and the
            // cause is discarded.
            return written;
        }


        /// <summary>
        /// 读文件 现在只能读1K
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string ReadFile(string filePath)
        {
            string result = "";
            try
            {
                FileStream fileStream = new FileStream(filePath, FileMode.Open);
                byte[] buffer = new byte[1024];
                // This is a single Read of at most 1024 bytes: a 3000-byte file yields only its
                // first 1024 bytes, and count may be lower still, since Read can return fewer
                // bytes than requested.
                int count = fileStream.Read(buffer, 0, 1024);
                fileStream.Close();
                // Only the count bytes actually read are decoded, so the unused tail of the buffer
                // adds no zero characters.
                result = Encoding.Default.GetString(buffer, 0, count);
            }
            catch (Exception)
            {
            }
            // An empty string means either an empty file or an error such as a missing path.
            return result;
        }

    }
}
