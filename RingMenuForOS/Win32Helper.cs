using System;
using System.Runtime.InteropServices;
using System.Text;

namespace RingMenuForOS
{
    /// <summary>
    /// The Windows API the program calls. Window and menu handles are passed as int.
    /// </summary>
    class Win32Helper
    {
        public enum WindowMessages : uint
        {
            WM_SYSCOMMAND = 0x0112,
            WM_RBUTTONDOWN = 0x0204,
            WM_RBUTTONUP = 0x0205,
            TB_BUTTONCOUNT = 0x0418
        }

        /// <summary>
        /// GetAncestor: the root window of a child.
        /// </summary>
        public const uint GA_ROOT = 2;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHELLEXECUTEINFO
        {
            public int cbSize;
            public uint fMask;
            public IntPtr hwnd;
            public string lpVerb;
            public string lpFile;
            public string lpParameters;
            public string lpDirectory;
            public int nShow;
            public IntPtr hInstApp;
            public IntPtr lpIDList;
            public string lpClass;
            public IntPtr hkeyClass;
            public uint dwHotKey;
            public IntPtr hIcon;
            public IntPtr hProcess;
        }

        [DllImport("shell32.dll")]
        public static extern int SHGetDesktopFolder(out IntPtr ppshf);

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern bool ShellExecuteEx(ref SHELLEXECUTEINFO lpExecInfo);

        [DllImport("user32.dll")]
        public static extern int CreatePopupMenu();

        [DllImport("user32.dll")]
        public static extern bool DestroyMenu(int hMenu);

        [DllImport("user32.dll")]
        public static extern int GetMenuItemCount(int hMenu);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetMenuString(int hMenu, int uIDItem, StringBuilder lpString, int nMaxCount, ShellLib.MFMENU uFlag);

        [DllImport("user32.dll")]
        public static extern int GetMenuItemID(int hMenu, int nPos);

        [DllImport("user32.dll")]
        public static extern int GetSubMenu(int hMenu, int nPos);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int FindWindowEx(int hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetClassName(int hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll")]
        public static extern int WindowFromPoint(ShellAPI.POINT point);

        [DllImport("user32.dll")]
        public static extern int GetAncestor(int hwnd, uint gaFlags);

        [DllImport("user32.dll")]
        public static extern bool ScreenToClient(int hWnd, ref ShellAPI.POINT lpPoint);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int PostMessage(int hWnd, uint Msg, int wParam, int lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int SendMessage(int hWnd, uint Msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(int hWnd);

        [DllImport("user32.dll")]
        public static extern bool BringWindowToTop(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern ushort CascadeWindows(IntPtr hwndParent, uint wHow, IntPtr lpRect, uint cKids, IntPtr[] lpKids);

        [DllImport("user32.dll")]
        public static extern ushort TileWindows(IntPtr hwndParent, uint wHow, IntPtr lpRect, uint cKids, IntPtr[] lpKids);

        /// <summary>
        /// The toolbar that holds the taskbar's window buttons, or 0 when it is not found.
        /// </summary>
        public static int GetToolbarWindowHandle()
        {
            int tray = FindWindow("Shell_TrayWnd", null);
            int rebar = FindWindowEx(tray, IntPtr.Zero, "ReBarWindow32", null);
            int taskSwitch = FindWindowEx(rebar, IntPtr.Zero, "MSTaskSwWClass", null);
            return FindWindowEx(taskSwitch, IntPtr.Zero, "ToolbarWindow32", null);
        }
    }
}
