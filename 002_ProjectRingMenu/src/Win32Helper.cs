using System;
using System.Runtime.InteropServices;

namespace ProjectRingMenu
{
    class Win32Helper
    {
        /// <summary>
        /// Index values for GetWindowLong and SetWindowLong; negative values select fields of the
        /// window itself.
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

        public const int WS_EX_TOOLWINDOW = 0x00000080;
        public const int WS_EX_TOPMOST = 0x00000008;

        /// <summary>
        /// These take and return 32-bit values.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern UInt32 SetWindowLong(IntPtr hWnd, GWL index, UInt32 unValue);

        [DllImport("user32.dll")]
        public static extern UInt32 GetWindowLong(IntPtr hWnd, GWL index);

        /// <summary>
        /// Window handles are passed as int here, not IntPtr.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern bool SetForegroundWindow(int hWnd);

        [DllImport("user32")]
        internal static extern int GetForegroundWindow();

        [DllImport("user32")]
        internal static extern int PostMessage(int hWnd, int MSG, int wParam, int lParam);
    }
}
