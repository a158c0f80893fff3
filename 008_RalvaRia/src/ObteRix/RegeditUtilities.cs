/*
 * Opens Windows registry keys under one of four root hives chosen by an enum value, and writes
 * string values into them. The root selector throws on any other enum value. The four-argument
 * setter opens the subkey as writable and turns every exception into a -1 result instead of
 * propagating it, including the failure that follows from a missing subkey.
 */
using System;

using Microsoft.Win32;

namespace RalvaRia.ObteRix
{
    class RegeditUtilities
    {

        public static RegistryKey GetRootRegisterKey(WRegisterRootKeyType rootKeyType)
        {
            switch (rootKeyType)
            {

                case WRegisterRootKeyType.HkeyClassesRoot:

                    return Registry.ClassesRoot;

                case WRegisterRootKeyType.HkeyCurrentConfig:

                    return Registry.CurrentConfig;

                case WRegisterRootKeyType.HkeyCurrentUser:

                    return Registry.CurrentUser;

                case WRegisterRootKeyType.HkeyLocalMachine:

                    return Registry.LocalMachine;

                default:
                    throw new Exception("Please choose a valid root key type!!");

            }
        }

        public static RegistryKey GetRegistryKey(WRegisterRootKeyType rootKeyType, string keyPath)
        {
            // OpenSubKey returns null when the path does not exist. This overload opens the key
            // read-only, so the returned key cannot be written to.
            return GetRootRegisterKey(rootKeyType).OpenSubKey(keyPath);

        }

        public static bool SetRegistryValue(RegistryKey key, string keyValueName, string keyValue)
        {
            key.SetValue(keyValueName, keyValue);
            // A failure reaches callers only as an exception thrown by SetValue.
            return true;

        }

        public static int SetRegistryValue(WRegisterRootKeyType rootKeyType, string keyPath, string keyValueName, string keyValue)
        {
            int nRetVal = 0;
            try
            {
                if (!RegeditUtilities.SetRegistryValue(RegeditUtilities.GetRootRegisterKey(rootKeyType).OpenSubKey(keyPath, true), keyValueName, keyValue))
                {
                    nRetVal = -1;
                }
            }
            catch (Exception)
            {
                nRetVal = -1;
            }
            return nRetVal;
        }
    }
}
