using Microsoft.Win32;
using System;
using System.IO;

namespace RepairSystemPatch.Example
{
    /// <summary>
    /// Usage: RepairSystemPatch.Example.exe [wordVersion=16.0] [PROGRAMFILESDIR="Program Files (x86)"] [wpsVersion=11.8.0.0]
    /// Writes those values where RegControl looks for them, runs the detection, prints the result
    /// and removes the values again. It runs only on an emulated registry (the check below): on
    /// Windows it would overwrite and then remove a real install's keys.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            if (Type.GetType("Mono.Runtime") == null)
            {
                Console.WriteLine("This example writes registry keys; run it under Mono (its emulated registry).");
                return;
            }
            string version = args.Length > 0 ? args[0] : "16.0";
            string programFilesDir = args.Length > 1 ? args[1] : "Program Files (x86)";
            string wpsVersion = args.Length > 2 ? args[2] : "11.8.0.0";
            string office = @"Software\Microsoft\Office\" + version;
            string wps = @"Switches\Installer\Modules\WPSWriter.exe";
            // A folder holding Winword.exe stands for the Word install; the Path value ends with a
            // separator, as Word's InstallRoot does.
            string installRoot = Path.Combine(Path.GetTempPath(), "RepairSystemPatch.Example", "Office") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(installRoot);
            File.WriteAllText(installRoot + "Winword.exe", "");
            try
            {
                using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"Word.Application\CurVer"))
                    key.SetValue("", "Word.Application." + version.Split('.')[0]);
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(office + @"\Word\InstallRoot"))
                    key.SetValue("Path", installRoot);
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(office + @"\Common\FilesPaths"))
                    key.SetValue("PROGRAMFILESDIR", programFilesDir);
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(wps))
                    key.SetValue("FriendlyAppName", wpsVersion);

                new RegControl();

                Console.WriteLine("Word version:   " + StaticParam.s_office_version);
                Console.WriteLine("Install root:   " + StaticParam.S_installroot);
                Console.WriteLine("Office bitness: " + StaticParam.s_office_bits);
                Console.WriteLine("WPS >= 11.8:    " + StaticParam.s_wps_version);
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree("Word.Application", false);
                Registry.LocalMachine.DeleteSubKeyTree(office, false);
                Registry.CurrentUser.DeleteSubKeyTree(wps, false);
                Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(installRoot)), true);
            }
        }
    }
}
