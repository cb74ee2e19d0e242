using System;
using System.Runtime.InteropServices;

namespace UnsafeAssembly
{
    public class Unsafe
    {
        internal class MemAllocationType
        {
            public const uint COMMIT = 0x00001000;
            public const uint RESERVE = 0x00002000;
            public const uint DECOMMIT = 0x00004000;
            public const uint RELEASE = 0x00008000;
            public const uint FREE = 0x00010000;
            public const uint PRIVATE = 0x00020000;
            public const uint MAPPED = 0x00040000;
            public const uint RESET = 0x00080000;
            public const uint TOP_DOWN = 0x00100000;
            public const uint WRITE_WATCH = 0x00200000;
            public const uint PHYSICAL = 0x00400000;
            public const uint LARGE_PAGES = 0x20000000;
            public const uint FOURMB_PAGES = 0x80000000;
        } // EOC MemAllocationType

        internal class MemoryProtection
        {
            public const uint PAGE_NOACCESS = 0x001;
            public const uint PAGE_READONLY = 0x002;
            public const uint PAGE_READWRITE = 0x004;
            public const uint PAGE_WRITECOPY = 0x008;

            public const uint PAGE_EXECUTE = 0x010;
            public const uint PAGE_EXECUTE_READ = 0x020;
            public const uint PAGE_EXECUTE_READWRITE = 0x040;
            public const uint PAGE_EXECUTE_WRITECOPY = 0x080;

            public const uint PAGE_GUARD = 0x100;
            public const uint PAGE_NOCACHE = 0x200;
            public const uint PAGE_WRITECOMBINE = 0x400;
        } // EOC MemoryProtection

        internal class ProcessRights
        {
            public const uint TERMINATE = (0x0001);
            public const uint CREATE_THREAD = (0x0002);
            public const uint SET_SESSIONID = (0x0004);
            /// <summary>
            /// VirtualAllocEx and VirtualFreeEx need this right. ReadProcessMemory needs VM_READ as
            /// well.
            /// </summary>
            public const uint VM_OPERATION = (0x0008);
            public const uint VM_READ = (0x0010);
            public const uint VM_WRITE = (0x0020);
            public const uint DUP_HANDLE = (0x0040);
            public const uint CREATE_PROCESS = (0x0080);
            public const uint SET_QUOTA = (0x0100);
            public const uint SET_INFORMATION = (0x0200);
            public const uint QUERY_INFORMATION = (0x0400);
            public const uint SUSPEND_RESUME = (0x0800);
            private const uint STANDARD_RIGHTS_REQUIRED = (0x000F0000);
            private const uint SYNCHRONIZE = (0x00100000);
            /// <summary>
            /// Equals 0x1F0FFF: STANDARD_RIGHTS_REQUIRED (0xF0000) | SYNCHRONIZE (0x100000) |
            /// 0xFFF. That is every rule above plus the low bits no constant names.
            /// </summary>
            public const uint ALL_ACCESS = 2035711;
        } // EOC ProcessRights

        [DllImport("user32")]
        internal static extern IntPtr SendMessage(IntPtr hWnd, int MSG, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// The return value is the thread id, and the process id arrives through the out parameter.
        /// </summary>
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern UInt32 GetWindowThreadProcessId
        (IntPtr hWnd, out UInt32 lpdwProcessId);

        /// <summary>
        /// Returns IntPtr.Zero on failure, and Marshal.GetLastWin32Error gives the reason. Each
        /// handle obtained here must be passed to CloseHandle.
        /// </summary>
        [DllImport("Kernel32.dll", SetLastError = true)]
        public static extern IntPtr OpenProcess(
            uint dwDesiredAccess,
            bool bInheritHandle,
            UInt32 dwProcessId);

        /// <summary>
        /// Returns IntPtr.Zero on failure. The address it returns is valid only inside the target
        /// process, not in this one.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr VirtualAllocEx(
            IntPtr hProcess,
            IntPtr lpAddress,
            UIntPtr dwSize,
            UInt32 flAllocationType,
            UInt32 flProtect);

        /// <summary>
        /// IntPtr.Zero may be passed for lpNumberOfBytesRead when the count is not wanted.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool ReadProcessMemory(
            IntPtr hProcess,
            IntPtr lpBaseAddress,
            IntPtr lpBuffer,
            UIntPtr nSize,
            IntPtr lpNumberOfBytesRead);

        /// <summary>
        /// With RELEASE, dwSize must be zero and lpAddress must be the exact base returned by
        /// VirtualAllocEx.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool VirtualFreeEx(
            IntPtr hProcess,
            IntPtr lpAddress,
            UIntPtr dwSize,
            UInt32 dwFreeType);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool WriteProcessMemory(
            IntPtr hProcess,
            IntPtr lpBaseAddress,
            byte[] lpBuffer,
            UIntPtr nSize,
            IntPtr lpNumberOfBytesWritten);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// Index of the button at (x, y), in client coordinates, of a toolbar that lives in
        /// another process; -1 when the point is on no button or the toolbar cannot be reached.
        /// The point is written into a buffer allocated in that process, as TB_HITTEST reads it
        /// there.
        /// </summary>
        public static int HitTestTBButton(IntPtr hToolbar, int x, int y)
        {
            UInt32 processId;
            GetWindowThreadProcessId(hToolbar, out processId);
            IntPtr hProcess = OpenProcess(ProcessRights.VM_OPERATION | ProcessRights.VM_READ | ProcessRights.VM_WRITE | ProcessRights.QUERY_INFORMATION, false, processId);
            if (hProcess == IntPtr.Zero)
            {
                return -1;
            }
            IntPtr ipRemoteBuffer = VirtualAllocEx(hProcess, IntPtr.Zero, new UIntPtr(8), MemAllocationType.COMMIT, MemoryProtection.PAGE_READWRITE);
            int index = -1;
            if (ipRemoteBuffer != IntPtr.Zero)
            {
                byte[] point = new byte[8];
                BitConverter.GetBytes(x).CopyTo(point, 0);
                BitConverter.GetBytes(y).CopyTo(point, 4);
                if (WriteProcessMemory(hProcess, ipRemoteBuffer, point, new UIntPtr(8), IntPtr.Zero))
                {
                    index = (int)SendMessage(hToolbar, TB.HITTEST, IntPtr.Zero, ipRemoteBuffer).ToInt64();
                }
                VirtualFreeEx(hProcess, ipRemoteBuffer, UIntPtr.Zero, MemAllocationType.RELEASE);
            }
            CloseHandle(hProcess);
            return index < 0 ? -1 : index;
        }

        /// <summary>
        /// Reads button index of a toolbar that lives in another process (the taskbar's, in
        /// Explorer): the button itself, its text, and the window handle its data points to
        /// (IntPtr.Zero for a group's header, whose data is empty). The messages write into a
        /// buffer allocated in that process, which is then read back here. False when the
        /// process, the buffer or the button cannot be reached.
        /// </summary>
        public static bool GetTBButton(IntPtr hToolbar, int index, ref TBBUTTON tbButton, ref string text, ref IntPtr ipWindowHandle)
        {
            const int BUFFER_SIZE = 0x1000;
            UInt32 processId;
            GetWindowThreadProcessId(hToolbar, out processId);
            IntPtr hProcess = OpenProcess(ProcessRights.VM_OPERATION | ProcessRights.VM_READ | ProcessRights.VM_WRITE | ProcessRights.QUERY_INFORMATION, false, processId);
            if (hProcess == IntPtr.Zero)
            {
                return false;
            }
            IntPtr ipRemoteBuffer = VirtualAllocEx(hProcess, IntPtr.Zero, new UIntPtr(BUFFER_SIZE), MemAllocationType.COMMIT, MemoryProtection.PAGE_READWRITE);
            if (ipRemoteBuffer == IntPtr.Zero)
            {
                CloseHandle(hProcess);
                return false;
            }
            IntPtr ipLocalBuffer = Marshal.AllocHGlobal(BUFFER_SIZE);
            try
            {
                int size = Marshal.SizeOf(typeof(TBBUTTON));
                if (SendMessage(hToolbar, TB.GETBUTTON, new IntPtr(index), ipRemoteBuffer) == IntPtr.Zero
                    || !ReadProcessMemory(hProcess, ipRemoteBuffer, ipLocalBuffer, new UIntPtr((uint)size), IntPtr.Zero))
                {
                    return false;
                }
                tbButton = (TBBUTTON)Marshal.PtrToStructure(ipLocalBuffer, typeof(TBBUTTON));

                // The data of a window's button points at a record that starts with its handle.
                ipWindowHandle = IntPtr.Zero;
                if (tbButton.dwData != IntPtr.Zero)
                {
                    if (!ReadProcessMemory(hProcess, tbButton.dwData, ipLocalBuffer, new UIntPtr((uint)IntPtr.Size), IntPtr.Zero))
                    {
                        return false;
                    }
                    ipWindowHandle = Marshal.ReadIntPtr(ipLocalBuffer);
                }

                // The text is UTF-16; the reply is its length in characters, or -1 for none.
                text = string.Empty;
                int length = (int)SendMessage(hToolbar, TB.GETBUTTONTEXTW, new IntPtr(tbButton.idCommand), ipRemoteBuffer).ToInt64();
                if (length > 0 && (length + 1) * 2 <= BUFFER_SIZE
                    && ReadProcessMemory(hProcess, ipRemoteBuffer, ipLocalBuffer, new UIntPtr((uint)((length + 1) * 2)), IntPtr.Zero))
                {
                    text = Marshal.PtrToStringUni(ipLocalBuffer, length);
                }
                return true;
            }
            finally
            {
                Marshal.FreeHGlobal(ipLocalBuffer);
                VirtualFreeEx(hProcess, ipRemoteBuffer, UIntPtr.Zero, MemAllocationType.RELEASE);
                CloseHandle(hProcess);
            }
        }
    } // EOC Unsafe

    internal class TB
    {
        /// <summary>
        /// These are WM.USER-based messages: 1024 + 25 = 1049. GETBUTTON is 1024 + 23 and
        /// BUTTONCOUNT is 1024 + 24.
        /// </summary>
        public const int COMMANDTOINDEX = 1049;
        public const int GETBUTTON = 1047;
        public const int BUTTONCOUNT = 1048;
        public const int CUSTOMIZE = 1051;
        public const int GETBUTTONTEXTA = 1069;
        public const int GETBUTTONTEXTW = 1099;
        public const int HITTEST = 1093;
    } // EOC TB

    internal class WM
    {
        public const int CLOSE = 0x0010;
        public const int GETICON = 0x007F;
        public const int KEYDOWN = 0x0100;
        public const int COMMAND = 0x0111;
        public const int USER = 1024;
        public const int APP = 0x8000;
    } // EOC WM

    /// <summary>
    /// The field order must stay as it is, because bytes read from the other process are mapped
    /// onto this sequential layout. The size of dwData and iString follows the bitness of the
    /// process, and so does the padding after the reserved bytes, so the struct size is not fixed.
    /// </summary>
    public struct TBBUTTON
    {
        public int iBitmap;
        public int idCommand;
        public byte fsState;
        public byte fsStyle;
        public byte bReserved1;
        public byte bReserved2;
        public IntPtr dwData;
        public IntPtr iString;
    } // EOS TBBUTTON
} // EONS UnsafeAssembly
