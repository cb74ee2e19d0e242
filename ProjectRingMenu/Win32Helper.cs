/*
 * P/Invoke declarations for user32 and gdi32 functions that read and change window styles, bring a
 * window to the foreground, post messages, install and remove low-level hooks and free GDI
 * objects, along with the index values and constants those calls take.
 */
using System;
using System.Runtime.InteropServices;

namespace ProjectRingMenu
{
    class Win32Helper
    {
        /// <summary>
        /// Negative offsets passed to GetWindowLong and SetWindowLong to pick which window
        /// attribute is read or written.
        /// </summary>
        public enum GWL : int
        {
            WINDPROC = (-4),
            HINSTANCE = (-6),
            HWNDPARENT = (-8),
            STYLE = (-16),
            EXSTYLE = (-20),
            USERDATA = (-21),
            ID = (-12)
        }

        /// <summary>
        /// Extended style bits, combined with OR into the EXSTYLE value; a tool window gets no
        /// taskbar button and a topmost window stays above non-topmost ones.
        /// </summary>
        public const int WS_EX_TOOLWINDOW = 0x00000080;
        public const int WS_EX_TOPMOST = 0x00000008;

        [DllImport("user32.dll")]
        public static extern UInt32 SetWindowLong(IntPtr hWnd, GWL index, UInt32 unValue);

        [DllImport("user32.dll")]
        public static extern UInt32 GetWindowLong(IntPtr hWnd, GWL index);

        [DllImport("user32.dll")]
        internal static extern bool SetForegroundWindow(int hWnd);

        [DllImport("user32")]
        internal static extern int GetForegroundWindow();

        [DllImport("user32")]
        internal static extern int PostMessage(int hWnd, int MSG, int wParam, int lParam);

        /// <summary>
        /// Low-level hooks see the input of the whole desktop before any window does.
        /// </summary>
        public const int WH_KEYBOARD_LL = 13;
        public const int WH_MOUSE_LL = 14;

        /// <summary>
        /// The delegate passed to SetWindowsHookEx must stay referenced by managed code while the
        /// hook is installed, because native code holds only a pointer and the garbage collector
        /// may otherwise collect it.
        /// </summary>
        internal delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// SetLastError keeps the Win32 error code so a caller can read it with
        /// Marshal.GetLastWin32Error after a failed call.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        internal static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern bool UnhookWindowsHookEx(IntPtr hhk);

        /// <summary>
        /// A hook procedure calls this to pass the event on, so later hooks in the chain still
        /// receive it.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("gdi32.dll")]
        internal static extern bool DeleteObject(IntPtr hObject);
    }
}
