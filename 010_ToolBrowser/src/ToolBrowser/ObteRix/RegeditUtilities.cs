using System;
using Microsoft.Win32;

namespace ToolBrowser.ObteRix
{
    class RegeditUtilities
    {
        /// <summary>
        /// Get register branch.
        /// HKEY_CURRENT_USER
        /// HKEY_CLASSES_ROOT
        /// HKEY_CURRENT_CONFIG
        /// HKEY_LOCAL_MACHINE
        /// </summary>
        /// <param name="rootKeyType"></param>
        /// <returns></returns>
        
        public static RegistryKey GetRootRegisterKey(WRegisterRootKeyType rootKeyType)
        {
            switch (rootKeyType)
            {
                case WRegisterRootKeyType.HkeyClassesRoot:
                    {
                        return Registry.ClassesRoot;
                    }
                case WRegisterRootKeyType.HkeyCurrentConfig:
                    {
                        return Registry.CurrentConfig;
                    }
                case WRegisterRootKeyType.HkeyCurrentUser:
                    {
                        return Registry.CurrentUser;
                    }
                case WRegisterRootKeyType.HkeyLocalMachine:
                    {
                        return Registry.LocalMachine;
                    }
            }

            // Reached only for a value outside the four named hive cases, such as an integer cast
            // to the enum.
            throw new Exception("GetRootRegisterKey error, please check RegisterRootKeyIndex value is or not between 0 to 3.");
        }

        /// <summary>
        /// Get special register branch。
        /// </summary>
        /// <param name="rootKeyType"></param>
        /// <param name="keyPath"></param>
        /// <returns></returns>
        
        public static RegistryKey GetRegistryKey(WRegisterRootKeyType rootKeyType, string keyPath)
        {
            RegistryKey rootKey = GetRootRegisterKey(rootKeyType);
            // OpenSubKey without a writable flag gives a read-only key, and returns null when the
            // path does not exist; callers must check for null.
            RegistryKey subKey = rootKey.OpenSubKey(keyPath);

            return subKey;
        }

        /// <summary>
        /// Get/SetRead and set nominated register key。
        /// </summary>
        /// <param name="key">Need operate branch</param>
        /// <param name="keyValueName">register key information item name(name)</param>
        /// <param name="keyValue">Register key correspondence value information(value)</param>
        /// <returns></returns>
        
        public static bool SetRegistryValue(RegistryKey key, string keyValueName, string keyValue)
        {
            // Writes the value as a string; an existing value with the same name is replaced.
            key.SetValue(keyValueName, keyValue);

            return true;
        }

        /// <param name="rootKeyType">Operate ofregister root key</param>
        /// <param name="keyPath">Under root keyOperationregister key</param>
        /// <param name="keyValueName"> Under root keyOperationregister keyitembody</param>
        /// <param name="keyValue">Under root keyOperationregister key valueitembodyscore</param>
        /// <returns></returns>
        
        public static int SetRegistryValue(WRegisterRootKeyType rootKeyType, string keyPath, string keyValueName, string keyValue)
        {
            int r = 0;
            try
            {
                // A missing key makes OpenSubKey return null, so the inner SetValue throws and the
                // catch turns it into -1. Passing true opens the key writable; without it SetValue
                // would throw on a read-only handle.
                if (false==SetRegistryValue(GetRootRegisterKey(rootKeyType).OpenSubKey(keyPath, true), keyValueName, keyValue))
                {
                    // The bool overload only ever returns true, so failures reach the caller
                    // through the catch below.
                    r = -1;
                }
            }
            catch (Exception)
            {
                // Every exception, such as a null key, denied access or a bad root type, is
                // reported the same way as -1.
                r = -1;
            }

            return r;
        }
    }
}
