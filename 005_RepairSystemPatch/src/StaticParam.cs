using System;

namespace RepairSystemPatch
{
    /// <summary>
    /// Process-wide results of the Office/WPS detection done by RegControl.
    /// </summary>
    public class StaticParam
    {
        /// <summary>Word's InstallRoot Path from the last registry read that found one.</summary>
        public static string S_installroot = "";

        /// <summary>Confirmed Word version such as "16.0"; empty when none was found.</summary>
        public static string s_office_version = "";

        /// <summary>Office bitness; BITNULL until it is found.</summary>
        public static OfficeBits s_office_bits = OfficeBits.BITNULL;

        /// <summary>Whether Windows itself is 64-bit.</summary>
        public static readonly bool s_is_64 = Environment.Is64BitOperatingSystem;

        /// <summary>True when WPS Writer 11.8.0.0 or later is installed.</summary>
        public static bool s_wps_version = false;
    }
}
