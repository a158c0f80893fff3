using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace RepairSystemPatch.Tests
{
    public class RegControlTests : IDisposable
    {
        private const string Wps = @"Switches\Installer\Modules\WPSWriter.exe";
        private readonly string installRoot = Path.Combine(Path.GetTempPath(), "RepairSystemPatch.Tests." + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        static RegControlTests()
        {
            // Mono keeps HKLM and HKCR under MONO_REGISTRY_PATH (read once per process): a folder of the tests' own.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "RepairSystemPatch.Tests.registry." + Guid.NewGuid().ToString("N")));
        }

        public RegControlTests()
        {
            Directory.CreateDirectory(installRoot);
            File.WriteAllText(installRoot + "Winword.exe", "");
            StaticParam.S_installroot = "";
            StaticParam.s_office_version = "";
            StaticParam.s_office_bits = OfficeBits.BITNULL;
            StaticParam.s_wps_version = false;
        }

        public void Dispose()
        {
            Registry.ClassesRoot.DeleteSubKeyTree("Word.Application", false);
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Microsoft\Office\16.0", false);
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Wow6432Node\Microsoft\Office\12.0", false);
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Microsoft\Office\11.0", false);
            Registry.CurrentUser.DeleteSubKeyTree(Wps, false);
            Directory.Delete(installRoot, true);
        }

        private static void Set(RegistryKey root, string subKey, string name, string value)
        {
            using (RegistryKey key = root.CreateSubKey(subKey))
                key.SetValue(name, value);
        }

        [Fact]
        public void Detects_WordFromCurVer_Bitness_AndWps()
        {
            Set(Registry.ClassesRoot, @"Word.Application\CurVer", "", "Word.Application.16");
            Set(Registry.LocalMachine, @"Software\Microsoft\Office\16.0\Word\InstallRoot", "Path", installRoot);
            Set(Registry.LocalMachine, @"Software\Microsoft\Office\16.0\Common\FilesPaths", "PROGRAMFILESDIR", "Program Files (x86)");
            Set(Registry.CurrentUser, Wps, "FriendlyAppName", "11.8.0.5");

            new RegControl();

            Assert.Equal("16.0", StaticParam.s_office_version);
            Assert.Equal(installRoot, StaticParam.S_installroot);
            Assert.Equal(OfficeBits.BITX86, StaticParam.s_office_bits);
            Assert.True(StaticParam.s_wps_version);
        }

        [Fact]
        public void Detects_OlderWordFromInstallRoot_AndBitnessUnderWow6432Node()
        {
            Set(Registry.LocalMachine, @"Software\Wow6432Node\Microsoft\Office\12.0\Word\InstallRoot", "Path", installRoot);
            Set(Registry.LocalMachine, @"Software\Wow6432Node\Microsoft\Office\12.0\Common\FilesPaths", "PROGRAMFILESDIR", "Program Files");
            // An older version checked later whose folder holds no Winword.exe keeps neither version nor root.
            Set(Registry.LocalMachine, @"Software\Microsoft\Office\11.0\Word\InstallRoot", "Path", Path.GetTempPath());

            new RegControl();

            Assert.Equal("12.0", StaticParam.s_office_version);
            Assert.Equal(installRoot, StaticParam.S_installroot);
            Assert.Equal(OfficeBits.BITX64, StaticParam.s_office_bits);
            Assert.False(StaticParam.s_wps_version);
        }
    }
}
