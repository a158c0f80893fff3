/*
 * Detects the installed Word and WPS Writer setup from the Windows registry when a RegControl is
 * constructed, and writes the results into static StaticParam fields instead of returning them.
 * The Word version is found first: the CurVer value under Word.Application is matched against
 * versions 13.0 to 16.0. Only if that finds no Winword.exe are versions 12.0 down to 9.0 probed
 * directly. The found version then drives the bitness search, which reads PROGRAMFILESDIR under
 * Common\FilesPaths and falls back to ClickToRun subkeys under the current user, each tried on the
 * native and the Wow6432Node path. A separate step sets the WPS flag from a FriendlyAppName
 * version, and every registry or parsing failure is swallowed, so fields simply keep whatever
 * value they already had.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.IO;
namespace RepairSystemPatch
{
    /// <summary>
    /// Has only a parameterless constructor that does all the work; each lookup first sets the
    /// inherited Domain and SubKey and then passes the same path to the read call, so keep both in
    /// step when a path changes.
    /// </summary>
    public class RegControl:RegisterHelper
    {   
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RegControl()
        {
            // Any exception escaping the Word detection lands in the outer catch, which leaves the
            // StaticParam fields as already set and still lets the WPS check at the end run.
            try
            {
               
                // The empty string marks "no Word found"; both the fallback search and the bitness
                // step test for it, so any found version must be stored here as well as in
                // StaticParam.
                string s_office_version = "";
                try
                {

                    // These four versions are considered only when the CurVer value names them.
                    string[] versions = { "13.0", "14.0", "15.0", "16.0" };
                    base.Domain = RegDomain.ClassesRoot;
           
                    string _subkey = "Word.Application\\CurVer";
                    base.SubKey = _subkey;

                    // The null-conditional yields null when the key is missing, and GetValue("")
                    // reads the key's default value; a null result skips straight to the fallback
                    // search.
                    object obj = base.OpenSubKey(_subkey)?.GetValue("");
                    if (obj != null)
                    {
                        string s=obj.ToString();
                       
                        for (int i = 0; i < versions.Length; i++)
                        {
                            // This is a substring test against the CurVer default value, and the
                            // versions are tried in ascending order. CurVer holds e.g.
                            // "Word.Application.16", so ".0" is appended to match "16.0".
                            if ((s + ".0").Contains(versions[i]))
                            {
                                // The native path is tried first; a break inside this try leaves
                                // the whole for loop, so the Wow6432Node attempt below is skipped
                                // once the native path has the exe.
                                try
                                {
                                    base.Domain = RegDomain.LocalMachine;
                                    string subkey = @"Software\Microsoft\Office\" + versions[i] + @"\Word\InstallRoot";
                                    base.SubKey = subkey;
                                    object installroot = ReadRegeditKey("Path", subkey);
                                    if (installroot != null)
                                    {
                                        // S_installroot is written before the exe check, so a Path
                                        // whose Winword.exe is missing stays in S_installroot
                                        // unless a later match overwrites it.
                                        StaticParam.S_installroot = installroot.ToString();
                                        // Path is joined to "Winword.exe" with no separator added,
                                        // so the registry value must end with a backslash, e.g.
                                        // "C:\Office\" gives "C:\Office\Winword.exe".
                                        if (File.Exists(installroot.ToString() + "Winword.exe"))
                                        {
                                            s_office_version = versions[i] + "";
                                            StaticParam.s_office_version=s_office_version;
                                            break;
                                        }
                                    }
                                }
                                catch
                                { }
                                // Reached when the native key is missing, its exe is absent, or
                                // the read threw.
                                try
                                {
                                    base.Domain = RegDomain.LocalMachine;
                                    string subkey = @"Software\Wow6432Node\Microsoft\Office\" + versions[i] + @"\Word\InstallRoot";
                                    base.SubKey = subkey;
                                    object installroot = ReadRegeditKey("Path", subkey);
                                    if (installroot != null)
                                    {
                                        StaticParam.S_installroot = installroot.ToString();
                                        if (File.Exists(installroot.ToString() + "Winword.exe"))
                                        {
                                            s_office_version = versions[i] + "";
                                            StaticParam.s_office_version = s_office_version;
                                            break;
                                        }
                                    }
                                }
                                catch
                                { }
                            }
                        }

                    }

                }
                catch (Exception e)
                {
                  
                }

                // This fallback runs only when the CurVer search found nothing. The loop has no
                // break, so each later match in the list overwrites an earlier one; the install
                // root is taken only with the version whose exe exists.
                if (s_office_version.Equals(""))
                {
                    // Listed from newest to oldest; with no break, the lowest version that has the
                    // exe wins, e.g. if both 12.0 and 11.0 have Winword.exe the result is 11.0.
                    string[] versions = { "12.0", "11.0", "10.0", "9.0" };
                    for (int i = 0; i < versions.Length; i++)
                    {
                        try
                        {
                            base.Domain = RegDomain.LocalMachine;
                            string subkey = @"Software\Microsoft\Office\" + versions[i] + @"\Word\InstallRoot";
                            base.SubKey = subkey;
                            object installroot = ReadRegeditKey("Path", subkey);
                            if (installroot != null)
                            {
                                if (File.Exists(installroot.ToString() + "Winword.exe"))
                                {
                                    StaticParam.S_installroot = installroot.ToString();
                                    s_office_version = versions[i];
                                    StaticParam.s_office_version = versions[i];
                                }
                            }
                        }
                        catch (Exception e)
                        {
                           
                        }
                        // Runs after the native check for the same version, so when both paths
                        // have the exe the Wow6432Node Path ends up in S_installroot.
                        try
                        {
                            base.Domain = RegDomain.LocalMachine;
                            string subkey = @"Software\Wow6432Node\Microsoft\Office\" + versions[i] + @"\Word\InstallRoot";
                            base.SubKey = subkey;
                            object installroot = ReadRegeditKey("Path", subkey);
                            if (installroot != null)
                            {
                                if (File.Exists(installroot.ToString() + "Winword.exe"))
                                {
                                    StaticParam.S_installroot = installroot.ToString();
                                    s_office_version = versions[i];
                                    StaticParam.s_office_version = versions[i];
                                }
                            }
                        }
                        catch (Exception e)
                        {
                           
                        }
                    }
                   
                }

             
                // Bitness is looked up only for a found version; otherwise the else branch picks a
                // default.
                if (!s_office_version.Equals(""))
                {
                    try
                    {
                        base.Domain = RegDomain.LocalMachine;
                        string _subkey = @"Software\Microsoft\Office\" + s_office_version + @"\Common\FilesPaths";
                        base.SubKey = @"Software\Microsoft\Office\" + s_office_version + @"\Common\FilesPaths";
                        // PROGRAMFILESDIR is read from the native FilesPaths key of the found
                        // version.
                        object TemplatesPath = base.ReadRegeditKey("PROGRAMFILESDIR", _subkey);
                        if (TemplatesPath != null)
                        {
                           
                            // The whole lowercased value is compared; any other non-null value,
                            // including a full path, gives BITX64.
                            if (TemplatesPath.ToString().ToLower().Equals("program files (x86)"))
                            {
                                StaticParam.s_office_bits = OfficeBits.BITX86;
                            }
                            else
                            {
                                StaticParam.s_office_bits = OfficeBits.BITX64;
                            }
                        }
                        else
                        {
                          

                            // The ClickToRun lookups run only when the native FilesPaths key has
                            // no PROGRAMFILESDIR value.
                            try
                            {
                                string _computer_name = System.Environment.MachineName;
                                decimal _version;
                                // For "16.0" the decimal is 16, the int is 16, and the prefix
                                // becomes "ClickToRun\ProductReleaseIDs\OfficeProPlus16\Active"; a
                                // failed parse leaves 0 and gives "OfficeProPlus0".
                                decimal.TryParse(s_office_version, out _version);
                                string _subkey_s = "ClickToRun\\ProductReleaseIDs\\OfficeProPlus";
                                int _version_int = Convert.ToInt32(_version);
                                string _app_val_version = _subkey_s + _version_int+"\\Active";
                                base.Domain = RegDomain.CurrentUser;
                                // The key sits under the current user and includes the machine
                                // name plus a final "x" segment.
                                string _subkey_r = @"Software\Microsoft\Office\" + s_office_version + @"\ClickToRun\ProductReleaseIDs\OfficeProPlus\" + _computer_name + @"\x";
                                base.SubKey = @"Software\Microsoft\Office\" + s_office_version + @"\ClickToRun\ProductReleaseIDs\OfficeProPlus\" + _computer_name + @"\x";
                                RegistryKey rk = base.OpenSubKey(_subkey_r);
                                if (rk != null)
                                {
                                    // Only the direct child names are listed; their values are not
                                    // read.
                                    string[] sub = rk.GetSubKeyNames();
                                    foreach (string _sub in sub)
                                    {
                                        string _sub_lower= _sub.ToLower();
                                        // The subkey name and _app_val_version are both
                                        // lowercased for the StartsWith test.
                                        if (_sub_lower.StartsWith(_app_val_version.ToLower()) && _sub_lower.Contains("productreleaseid"))
                                        {
                                            
                                           // Split() with no arguments splits on whitespace, so
                                           // val[3] is the fourth token; a name with fewer tokens
                                           // throws IndexOutOfRangeException, which the catch
                                           // below swallows, leaving the bitness unchanged.
                                           string [] val=_sub_lower.Split();
                                            

                                            // The first matching subkey decides: "x86" or "x64"
                                            // map to those bits, any other token gives BITNULL,
                                            // and every branch ends the loop.
                                            if (val[3].Equals("x86"))
                                            {
                                                StaticParam.s_office_bits = OfficeBits.BITX86;
                                                break ;
                                            }
                                            else if (val[3].Equals("x64"))
                                            {
                                                StaticParam.s_office_bits = OfficeBits.BITX64;
                                                break;
                                            }
                                            else
                                            {
                                                StaticParam.s_office_bits = OfficeBits.BITNULL;
                                                break;
                                            }

                                            
                                        }

                                    }
                                   

                                }
                                

                            }
                            catch { }

                          
                            // This Wow6432Node attempt runs whatever the previous attempt found,
                            // and a matching subkey here overwrites that result.
                            try
                            {
                                string _computer_name = System.Environment.MachineName;
                                decimal _version;
                                string _subkey_s = "ClickToRun\\ProductReleaseIDs\\OfficeProPlus";
                                decimal.TryParse(s_office_version, out _version);
                                int _version_int = Convert.ToInt32(_version);
                                string _app_val_version = _subkey_s + _version_int+"\\Active";
                                base.Domain = RegDomain.CurrentUser;
                                // The Wow6432Node path is opened under the current user here, not
                                // the local machine.
                                string _subkey_r = @"Software\Wow6432Node\Microsoft\Office\" + s_office_version + @"\ClickToRun\ProductReleaseIDs\OfficeProPlus\" + _computer_name + @"\x";
                                base.SubKey = @"Software\Wow6432Node\Microsoft\Office\" + s_office_version + @"\ClickToRun\ProductReleaseIDs\OfficeProPlus\" + _computer_name + @"\x";
                                RegistryKey rk = base.OpenSubKey(_subkey_r);
                                if (rk != null)
                                {
                                    string[] sub = rk.GetSubKeyNames();
                                    foreach (string _sub in sub)
                                    {
                                        string _sub_lower = _sub.ToLower();
                                        if (_sub_lower.StartsWith(_app_val_version.ToLower()) && _sub_lower.Contains("productreleaseid"))
                                        {
                                            string[] val = _sub_lower.Split();
                                            if (val[3].Equals("x86"))
                                            {
                                                StaticParam.s_office_bits = OfficeBits.BITX86;
                                                break;
                                            }
                                            else if (val[3].Equals("x64"))
                                            {
                                                StaticParam.s_office_bits = OfficeBits.BITX64;
                                                break;
                                            }
                                            else
                                            {
                                                StaticParam.s_office_bits = OfficeBits.BITNULL;
                                                break;
                                            }
                                        }
                                    }
                                  }
                            }
                            catch { }
                        }

                    }
                    catch
                    {
                       
                    }

               
                // A second pass that runs only when the bits are BITNULL at this point; it sits
                // outside the first try, so it also runs if that try threw.
                try
                  {
                        if (StaticParam.s_office_bits == OfficeBits.BITNULL)
                        {
                       
                        base.Domain = RegDomain.LocalMachine;
                        // Unlike the first pass, PROGRAMFILESDIR is read from the Wow6432Node
                        // FilesPaths key.
                        string _subkey = @"Software\Wow6432Node\Microsoft\Office\" + s_office_version + @"\Common\FilesPaths";
                        base.SubKey = @"Software\Wow6432Node\Microsoft\Office\" + s_office_version + @"\Common\FilesPaths";
                        object TemplatesPath = base.ReadRegeditKey("PROGRAMFILESDIR", _subkey);
                        if (TemplatesPath != null)
                        {

                            if (TemplatesPath.ToString().ToLower().Equals("program files (x86)"))
                            {
                                StaticParam.s_office_bits = OfficeBits.BITX86;
                            }
                            else
                            {
                                StaticParam.s_office_bits = OfficeBits.BITX64;
                            }
                        }
                        else
                        {


                            // Repeats the native ClickToRun lookup from the first pass, used when
                            // the Wow6432Node FilesPaths key also lacks PROGRAMFILESDIR.
                            try
                            {
                                string _computer_name = System.Environment.MachineName;
                                decimal _version;
                               
                                decimal.TryParse(s_office_version, out _version);
                                 string _subkey_s = "ClickToRun\\ProductReleaseIDs\\OfficeProPlus";
                                // Convert.ToInt32 rounds the decimal; for versions like "16.0" the
                                // value is already whole.
                                int _version_int = Convert.ToInt32(_version);
                                string _app_val_version = _subkey_s + _version_int+"\\Active";
                                base.Domain = RegDomain.CurrentUser;
                                string _subkey_r = @"Software\Microsoft\Office\" + s_office_version + @"\ClickToRun\ProductReleaseIDs\OfficeProPlus\" + _computer_name + @"\x";
                                base.SubKey = @"Software\Microsoft\Office\" + s_office_version + @"\ClickToRun\ProductReleaseIDs\OfficeProPlus\" + _computer_name + @"\x";
                                RegistryKey rk = base.OpenSubKey(_subkey_r);
                                if (rk != null)
                                {
                                    string[] sub = rk.GetSubKeyNames();
                                    foreach (string _sub in sub)
                                    {
                                        string _sub_lower = _sub.ToLower();
                                        if (_sub_lower.StartsWith(_app_val_version.ToLower()) && _sub_lower.Contains("productreleaseid"))
                                        {

                                            string[] val = _sub_lower.Split();


                                            if (val[3].Equals("x86"))
                                            {
                                                StaticParam.s_office_bits = OfficeBits.BITX86;
                                                break;
                                            }
                                            else if (val[3].Equals("x64"))
                                            {
                                                StaticParam.s_office_bits = OfficeBits.BITX64;
                                                break;
                                            }
                                            else
                                            {
                                                StaticParam.s_office_bits = OfficeBits.BITNULL;
                                                break;
                                            }


                                        }

                                    }


                                }


                            }
                            catch { }


                            // Repeats the Wow6432Node ClickToRun lookup; it runs after the native
                            // one and overwrites its result on a match.
                            try
                            {
                                string _computer_name = System.Environment.MachineName;
                                decimal _version;
                                decimal.TryParse(s_office_version, out _version);
                                string _subkey_s = "ClickToRun\\ProductReleaseIDs\\OfficeProPlus";
                                int _version_int = Convert.ToInt32(_version);
                                string _app_val_version = _subkey_s + _version_int+"\\Active";
                                base.Domain = RegDomain.CurrentUser;
                                string _subkey_r = @"Software\Wow6432Node\Microsoft\Office\" + s_office_version + @"\ClickToRun\ProductReleaseIDs\OfficeProPlus\" + _computer_name + @"\x";
                                base.SubKey = @"Software\Wow6432Node\Microsoft\Office\" + s_office_version + @"\ClickToRun\ProductReleaseIDs\OfficeProPlus\" + _computer_name + @"\x";
                                RegistryKey rk = base.OpenSubKey(_subkey_r);
                                if (rk != null)
                                {
                                    string[] sub = rk.GetSubKeyNames();
                                    foreach (string _sub in sub)
                                    {
                                        string _sub_lower = _sub.ToLower();
                                        if (_sub_lower.StartsWith(_app_val_version.ToLower()) && _sub_lower.Contains("productreleaseid"))
                                        {
                                            string[] val = _sub_lower.Split();
                                            if (val[3].Equals("x86"))
                                            {
                                                StaticParam.s_office_bits = OfficeBits.BITX86;
                                                break;
                                            }
                                            else if (val[3].Equals("x64"))
                                            {
                                                StaticParam.s_office_bits = OfficeBits.BITX64;
                                                break;
                                            }
                                            else
                                            {
                                                StaticParam.s_office_bits = OfficeBits.BITNULL;
                                                break;
                                            }
                                        }
                                    }
              }
                            }
                            catch { }
                        }
                    }
                }
                catch
                {
                }
               
                

            }
                else
                {
                    // With no Word version found, the bits default to BITNULL and become BITX86
                    // only when s_is_64 is false.
                    StaticParam.s_office_bits = OfficeBits.BITNULL;
                    if (!StaticParam.s_is_64)
                    {
                        StaticParam.s_office_bits = OfficeBits.BITX86;
                    }
                }
            
            
            }
            catch (Exception)
            {

               
            }

          
           

            // The WPS check is independent of the Word detection and runs even if that part threw.
            try
            {

               
                base.Domain = RegDomain.CurrentUser;
                string _subkey = "Switches\\Installer\\Modules\\WPSWriter.exe";
                base.SubKey = "Switches\\Installer\\Modules\\WPSWriter.exe";
                // Reads the FriendlyAppName value from the WPSWriter.exe key; a missing key gives
                // null and skips the check.
                object friendlyappname = base.OpenSubKey(_subkey)?.GetValue("FriendlyAppName");
                if (friendlyappname != null)
                {

                    
                    Version VERSION = new Version(friendlyappname.ToString());
                    Version wpsVERSION = new Version("11.8.0.0");
                    if (VERSION >= wpsVERSION)
                    {
                        // The flag is only ever set to true here; an older or unreadable version
                        // leaves its earlier value.
                        StaticParam.s_wps_version = true;
                    }
                }

            }
            catch (Exception)
            {
              
            }
        }
    }
}
