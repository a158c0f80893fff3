using System;
using System.Runtime.InteropServices;

namespace RalvaRia.WindowsAPI
{
    /// <summary>
    /// The user32/gdi32 calls the windows use to place, show, focus and parent native windows.
    /// </summary>
    public class Win32APIS
    {
        public const int GWL_STYLE = -16;
        public const int GWL_EXSTYLE = -20;
        public const int GW_CHILD = 5;
        public const int HWND_TOPMOST = -1;
        public const int SWP_NOSIZE = 0x0001;
        public const int SWP_NOMOVE = 0x0002;
        public const int SWP_NOACTIVATE = 0x0010;
        public const int WS_EX_TOOLWINDOW = 0x00000080;
        public const int WS_BORDER = 0x00800000;
        public const int WS_VISIBLE = 0x10000000;
        public const int WS_POPUP = unchecked((int)0x80000000);
        public const int WS_MAXIMIZEBOX = 0x00010000;
        public const int WS_IMEMODE = 0x00000000;

        public enum CommandShow { SW_HIDE = 0, SW_SHOWNORMAL = 1, SW_SHOWMINIMIZED = 2, SW_SHOWMAXIMIZED = 3, SW_SHOW = 5, SW_RESTORE = 9 }

        public enum ShowWindowCommands
        {
            Hide = 0, SW_HIDE = 0, Normal = 1, SW_SHOWNORMAL = 1, ShowMinimized = 2, SW_SHOWMINIMIZED = 2,
            Maximize = 3, SW_SHOWMAXIMIZED = 3, Show = 5, SW_SHOW = 5, Minimize = 6, Restore = 9, SW_RESTORE = 9
        }

        [Flags]
        public enum SetWindowPosFlags
        {
            SWP_NOSIZE = 0x0001, SWP_NOMOVE = 0x0002, SWP_NOZORDER = 0x0004, SWP_NOACTIVATE = 0x0010,
            SWP_SHOWWINDOW = 0x0040, SWP_HIDEWINDOW = 0x0080
        }

        public enum WMessages { WM_CLOSE = 0x0010, WM_COPYDATA = 0x004A, WM_SYSCOMMAND = 0x0112 }

        [DllImport("user32.dll")] public static extern bool IsWindowVisible(IntPtr hWnd);
        [DllImport("user32.dll")] public static extern bool IsIconic(IntPtr hWnd);
        [DllImport("user32.dll")] public static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")] public static extern IntPtr SetFocus(IntPtr hWnd);
        [DllImport("user32.dll")] public static extern IntPtr SetActiveWindow(IntPtr hWnd);
        [DllImport("user32.dll")] public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        public static bool ShowWindow(IntPtr hWnd, CommandShow nCmdShow) { return ShowWindow(hWnd, (int)nCmdShow); }
        [DllImport("user32.dll")] public static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
        public static bool ShowWindowAsync(int hWnd, int nCmdShow) { return ShowWindowAsync((IntPtr)hWnd, nCmdShow); }
        [DllImport("user32.dll")] public static extern bool MoveWindow(IntPtr hWnd, int x, int y, int nWidth, int nHeight, bool bRepaint);
        [DllImport("user32.dll")] public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
        [DllImport("user32.dll")] public static extern IntPtr GetDesktopWindow();
        [DllImport("user32.dll")] public static extern bool InvalidateRect(IntPtr hWnd, IntPtr lpRect, int bErase);
        [DllImport("user32.dll")] public static extern bool PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);
        [DllImport("user32.dll")] public static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);
        [DllImport("user32.dll")] public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll")] public static extern int GetWindow(int hWnd, int uCmd);
        [DllImport("user32.dll")] public static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        public static int GetWindowLong(int hWnd, int nIndex) { return GetWindowLong((IntPtr)hWnd, nIndex); }
        [DllImport("user32.dll")] public static extern int GetWindowLongA(int hWnd, int nIndex);
        [DllImport("user32.dll")] public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        public static int SetWindowLong(int hWnd, int nIndex, int dwNewLong) { return SetWindowLong((IntPtr)hWnd, nIndex, dwNewLong); }
        [DllImport("user32.dll")] public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, int uFlags);
        public static bool SetWindowPos(int hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, int uFlags) { return SetWindowPos((IntPtr)hWnd, (IntPtr)hWndInsertAfter, x, y, cx, cy, uFlags); }
        [DllImport("user32.dll")] public static extern IntPtr GetDC(IntPtr hWnd);
        [DllImport("user32.dll")] public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
        [DllImport("gdi32.dll")] public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
        [DllImport("gdi32.dll")] public static extern bool DeleteObject(IntPtr hObject);
        [DllImport("user32.dll")] private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        /// <summary>Turns the monitor off (SC_MONITORPOWER, 2 = off) through the desktop window.</summary>
        public static void SetPowerOut()
        {
            SendMessage((IntPtr)0xFFFF, (int)WMessages.WM_SYSCOMMAND, 0xF170, 2);
        }
    }

    /// <summary>A screen point as GetCursorPos fills it.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int X;
        public int Y;
    }

    /// <summary>The same calls under the name the lesson-preparation window uses.</summary>
    public class LessWin32APIS : Win32APIS { }
}
