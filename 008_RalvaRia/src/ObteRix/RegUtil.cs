using System;
using System.ComponentModel;
using System.Management;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

namespace RalvaRia.ObteRix
{
	/// <summary>
	/// Opens registry keys in a chosen 32-bit or 64-bit view by calling RegOpenKeyEx directly and
	/// wrapping the result back into a RegistryKey.
	/// </summary>
	public class RegUtil
	{
		[DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = CharSet.Unicode)]
		private static extern int RegOpenKeyEx(IntPtr hKey, string subKey, uint options, int sam, out IntPtr phkResult);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RegistryKey OpenSubKey(RegistryKey pParentKey, string pSubKeyName, bool pWriteable, RegUtil.eRegWow64Options pOptions)
		{
			if (pParentKey == null || RegUtil.GetRegistryKeyHandle(pParentKey).Equals(IntPtr.Zero))
			{
				throw new Exception(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(61776));
			}
			RegUtil.eRegistryRights pRights = RegUtil.eRegistryRights.ReadKey;
			if (pWriteable)
			{
				pRights = RegUtil.eRegistryRights.WriteKey;
			}
			IntPtr intPtr;
			// Access rights and view flags share the one sam argument, so the rights value is ORed
			// with the view option; a nonzero return means the open failed.
			if (RegUtil.RegOpenKeyEx(RegUtil.GetRegistryKeyHandle(pParentKey), pSubKeyName, 0U, (int)pRights | (int)pOptions, out intPtr) != 0)
			{
				// The Win32Exception is built but never thrown, so any failure to open reaches the
				// caller only as a null result.
				new Win32Exception();
				return null;
			}
			// The wrapper is created with pOwnsHandle false, so disposing the returned key does
			// not close the native handle.
			return RegUtil.PointerToRegistryKey(intPtr, pWriteable, false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static IntPtr GetRegistryKeyHandle(RegistryKey pRegisteryKey)
		{
			// The handle is read through reflection from a non-public instance field, because
			// RegistryKey exposes no public handle.
			SafeHandle safeHandle = (SafeHandle)Type.GetType(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(61848)).GetField(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(61906), BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pRegisteryKey);
			safeHandle.DangerousGetHandle();
			return safeHandle.DangerousGetHandle();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static RegistryKey PointerToRegistryKey(IntPtr hKey, bool pWritable, bool pOwnsHandle)
		{
			BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.NonPublic;
			// Builds a handle object through its non-public (IntPtr, bool) constructor, then a
			// RegistryKey through its non-public (handle, bool) constructor.
			Type type = typeof(SafeHandleZeroOrMinusOneIsInvalid).Assembly.GetType(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(61918));
			Type[] types = new Type[]
			{
				typeof(IntPtr),
				typeof(bool)
			};
			object value = type.GetConstructor(bindingFlags, null, types, null).Invoke(new object[]
			{
				hKey,
				pOwnsHandle
			});
			Type typeFromHandle = typeof(RegistryKey);
			Type[] types2 = new Type[]
			{
				type,
				typeof(bool)
			};
			RegistryKey result = (RegistryKey)typeFromHandle.GetConstructor(bindingFlags, null, types2, null).Invoke(new object[]
			{
				value,
				pWritable
			});
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool is64()
		{
			bool result;
			try
			{
				string s = string.Empty;
				ConnectionOptions options = new ConnectionOptions();
				ManagementScope managementScope = new ManagementScope(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(62014), options);
				ObjectQuery query = new ObjectQuery(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(62040));
				ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(managementScope, query);
				// When several objects come back, only the last one's value is kept; with none,
				// parsing the empty string throws and the result is false.
				foreach (ManagementBaseObject managementBaseObject in managementObjectSearcher.Get())
				{
					ManagementObject managementObject = (ManagementObject)managementBaseObject;
					s = managementObject[vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(62124)].ToString();
				}
				int num = int.Parse(s);
				result = (num == 64);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				result = false;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected RegistryValueKind GetRegValueKind(RegValueKind regValueKind)
		{
			RegistryValueKind result;
			switch (regValueKind)
			{
			case RegValueKind.Unknown:
				result = RegistryValueKind.Unknown;
				break;
			case RegValueKind.String:
				result = RegistryValueKind.String;
				break;
			case RegValueKind.ExpandString:
				result = RegistryValueKind.ExpandString;
				break;
			case RegValueKind.Binary:
				result = RegistryValueKind.Binary;
				break;
			case RegValueKind.DWord:
				result = RegistryValueKind.DWord;
				break;
			case RegValueKind.MultiString:
				result = RegistryValueKind.MultiString;
				break;
			case RegValueKind.QWord:
				result = RegistryValueKind.QWord;
				break;
			// Kinds with no matching case are mapped to String.
			default:
				result = RegistryValueKind.String;
				break;
			}
			return result;
		}

		[Flags]
		public enum eRegWow64Options
		{
			None = 0,
			/// <summary>
			/// 256 selects the 64-bit registry view and 512 the 32-bit view.
			/// </summary>
			KEY_WOW64_64KEY = 256,
			KEY_WOW64_32KEY = 512
		}

		[Flags]
		public enum eRegistryRights
		{
			ReadKey = 131097,
			WriteKey = 131078
		}
	}
}
