using Microsoft.Win32;

namespace RepairSystemPatch
{
    /// <summary>
    /// Reads registry keys and values under the hive chosen by Domain. SubKey holds the key path
    /// last worked on.
    /// </summary>
    public class RegisterHelper
    {
        public RegDomain Domain { get; set; }

        public string SubKey { get; set; }

        private RegistryKey GetRootKey()
        {
            switch (Domain)
            {
                case RegDomain.ClassesRoot:
                    return Registry.ClassesRoot;
                case RegDomain.CurrentUser:
                    return Registry.CurrentUser;
                default:
                    return Registry.LocalMachine;
            }
        }

        /// <summary>
        /// Opens the key read-only under Domain; null when it does not exist.
        /// </summary>
        public RegistryKey OpenSubKey(string subKey)
        {
            return GetRootKey().OpenSubKey(subKey, false);
        }

        /// <summary>
        /// The value named valueName of the key subKey under Domain; null when the key or the
        /// value does not exist.
        /// </summary>
        public object ReadRegeditKey(string valueName, string subKey)
        {
            using (RegistryKey key = OpenSubKey(subKey))
            {
                return key?.GetValue(valueName);
            }
        }
    }
}
