using System.Runtime.InteropServices;
using System.Text;

namespace ZalviRen.AnswerControls.AnswerUtil
{
    /// <summary>
    /// Calls into the JL USB answer receiver's native library (JL_USBDll.dll, a device's).
    /// Signatures follow JLAnswerDevice's calls; each returns the device's result
    /// code, positive on success.
    /// </summary>
    public static class JL_USBDll_Function
    {
        const string DllName = "JL_USBDll.dll";

        /// <summary>Keypad callback: device code, message (JLCALLBACK_MSG), parameter, text payload.</summary>
        public delegate void ReceiveDelegate(int device, int msg, int param1, StringBuilder param2);

        [DllImport(DllName)]
        public static extern int JL_Init();

        [DllImport(DllName)]
        public static extern int JL_Release();

        [DllImport(DllName)]
        public static extern int JL_SetCallbackAddr(ReceiveDelegate callback);

        [DllImport(DllName)]
        public static extern int JL_OpenDevice(byte[] device);

        [DllImport(DllName)]
        public static extern int JL_Start(int device);

        [DllImport(DllName)]
        public static extern int JL_CloseDevice(int device);

        [DllImport(DllName)]
        public static extern int JL_EnableWhitelist(int device, int enable, int flag);

        [DllImport(DllName)]
        public static extern int JL_AddtoWhitelist(int device, byte[] names, int flag);

        [DllImport(DllName)]
        public static extern int JL_RemovefromWhitelist(int device, int flag);

        [DllImport(DllName)]
        public static extern int JL_SetWorkMode(int device, JLModeDef mode, byte[] param, int flag);
    }
}
