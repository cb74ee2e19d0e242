using System;
using System.Runtime.InteropServices;

namespace RingMenuForOS
{
    /// <summary>
    /// Constants, interface ids and structures of the shell's context menu API. The GUIDs are
    /// fields, not read-only, because the API takes them by ref.
    /// </summary>
    public class ShellAPI
    {
        public const int S_OK = 0;

        public static Guid IID_IShellFolder = new Guid("000214e6-0000-0000-c000-000000000046");
        public static Guid IID_IShellView = new Guid("000214e3-0000-0000-c000-000000000046");
        public static Guid IID_IContextMenu = new Guid("000214e4-0000-0000-c000-000000000046");
        public static Guid IID_IContextMenu2 = new Guid("000214f4-0000-0000-c000-000000000046");
        public static Guid IID_IContextMenu3 = new Guid("bcfce0a0-ec17-11d0-8d10-00a0c90f2719");

        public static int cbInvokeCommand = Marshal.SizeOf(typeof(CMINVOKECOMMANDINFOEX));

        /// <summary>
        /// Flags of QueryContextMenu.
        /// </summary>
        [Flags]
        public enum CMF : uint
        {
            CMF_EXPLORE = 0x00000004,
            CMF_CANRENAME = 0x00000010,
            CMF_EXTENDEDVERBS = 0x00000100
        }

        /// <summary>
        /// What GetCommandString returns: the verb or the help text, ANSI (A) or UTF-16 (W).
        /// </summary>
        public enum GCS : uint
        {
            GCS_VERBA = 0x00000000,
            GCS_HELPTEXTA = 0x00000001,
            GCS_VERBW = 0x00000004,
            GCS_HELPTEXTW = 0x00000005
        }

        /// <summary>
        /// Mask bits of CMINVOKECOMMANDINFOEX.
        /// </summary>
        [Flags]
        public enum CMIC : uint
        {
            CMIC_MASK_UNICODE = 0x00004000,
            CMIC_MASK_SHIFT_DOWN = 0x10000000,
            CMIC_MASK_PTINVOKE = 0x20000000,
            CMIC_MASK_CONTROL_DOWN = 0x40000000
        }

        public enum SW : int
        {
            SHOWNORMAL = 1
        }

        /// <summary>
        /// Forms of IShellFolder.GetDisplayNameOf.
        /// </summary>
        [Flags]
        public enum SHGNO : uint
        {
            NORMAL = 0x0000,
            FORPARSING = 0x8000
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;

            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        /// <summary>
        /// Field order is the native layout. lpVerb and lpVerbW hold a string pointer, or a
        /// command offset below 0x10000.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CMINVOKECOMMANDINFOEX
        {
            public int cbSize;
            public CMIC fMask;
            public IntPtr hwnd;
            public IntPtr lpVerb;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpParameters;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpDirectory;
            public SW nShow;
            public int dwHotKey;
            public IntPtr hIcon;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpTitle;
            public IntPtr lpVerbW;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpParametersW;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpDirectoryW;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpTitleW;
            public POINT ptInvoke;
        }
    }
}
