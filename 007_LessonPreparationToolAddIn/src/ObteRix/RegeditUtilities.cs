/*
 * Opens and writes Windows registry keys under one of four root hives, picked by an enum. Writes
 * by path open the subkey writable and report success as 0 and failure as -1, and do not throw.
 */
namespace LessonPreparationToolAddIn.ObteRix
{
    using Microsoft.Win32;
    using System;

    internal class RegeditUtilities
    {
        public static RegistryKey GetRegistryKey(WRegisterRootKeyType rootKeyType, string keyPath)
        {
            // Opens the key read-only. Returns null if the path does not exist.
            return GetRootRegisterKey(rootKeyType).OpenSubKey(keyPath, false);
        }

        public static RegistryKey GetRootRegisterKey(WRegisterRootKeyType rootKeyType)
        {
            switch (rootKeyType)
            {
                case WRegisterRootKeyType.HkeyClassesRoot:
                    return Microsoft.Win32.Registry.ClassesRoot;

                case WRegisterRootKeyType.HkeyCurrentConfig:
                    return Microsoft.Win32.Registry.CurrentConfig;

                case WRegisterRootKeyType.HkeyCurrentUser:
                    return Microsoft.Win32.Registry.CurrentUser;

                case WRegisterRootKeyType.HkeyLocalMachine:
                    return Microsoft.Win32.Registry.LocalMachine;
            }
            // Reached only for enum values not matched above.
            throw new Exception(GlobalConst.GetOuterIdentityKeyByIndex(35440));
        }

        public static bool SetRegistryValue(RegistryKey key, string keyValueName, string keyValue)
        {
            key.SetValue(keyValueName, keyValue);
            // Returns true whenever SetValue does not throw, so failure shows up only as an
            // exception.
            return true;
        }

        public static int SetRegistryValue(WRegisterRootKeyType rootKeyType, string keyPath, string keyValueName, string keyValue)
        {
            int result = 0;
            try
            {
                // If the path is missing, OpenSubKey returns null and SetValue throws. The catch
                // below turns that into -1, along with access and security errors.
                if (!SetRegistryValue(GetRootRegisterKey(rootKeyType).OpenSubKey(keyPath, true), keyValueName, keyValue))
                {
                    result = -1;
                }
            }
            catch (Exception)
            {
                result = -1;
            }
            return result;
        }
    }
}
