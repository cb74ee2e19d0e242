using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ProjectRingMenu
{
    /// <summary>
    /// Sequential layout mirrors the native keyboard hook record, so field order and sizes must not
    /// change.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct KeyboardState
    {
        public Keys KeyCode;
        public int ScanCode;
        public KeyboardStateFlag Flag;
        public int Time;
        public IntPtr ExtraInfo;
    }

    /// <summary>
    /// The flag word of the native keyboard hook record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct KeyboardStateFlag
    {
        public int Flag;
    }

    /// <summary>
    /// Values are the standard Windows keyboard message codes.
    /// </summary>
    enum KeyboardMessage
    {
        KeyDown = 0x0100,
        KeyUp = 0x0101,
        SysKeyDown = 0x0104,
        SysKeyUp = 0x0105,
    }

    enum KeyboardUpDown
    {
        Down,
        Up
    }

    /// <summary>
    /// Global low-level keyboard hook. It is installed on construction and removed by Dispose.
    /// A key whose handler sets Cancel is swallowed.
    /// </summary>
    class KeyboardHook : IDisposable
    {
        // The delegate is kept in a field so the collector cannot free it while Windows calls it.
        private Win32Helper.HookProc hookProc;
        private IntPtr hook;

        public event KeyboardHookedEventHandler KeyboardHooked;

        public KeyboardHook()
        {
            hookProc = new Win32Helper.HookProc(this.hookCallback);
            hook = Win32Helper.SetWindowsHookEx(Win32Helper.WH_KEYBOARD_LL, hookProc, Marshal.GetHINSTANCE(typeof(KeyboardHook).Module), 0);
        }

        private IntPtr hookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0 && KeyboardHooked != null)
            {
                KeyboardState state = (KeyboardState)Marshal.PtrToStructure(lParam, typeof(KeyboardState));
                KeyboardHookedEventArgs e = new KeyboardHookedEventArgs((KeyboardMessage)wParam.ToInt32(), ref state);
                KeyboardHooked(this, e);
                if (e.Cancel)
                {
                    return new IntPtr(1);
                }
            }
            return Win32Helper.CallNextHookEx(hook, nCode, wParam, lParam);
        }

        public void Dispose()
        {
            if (hook != IntPtr.Zero)
            {
                Win32Helper.UnhookWindowsHookEx(hook);
                hook = IntPtr.Zero;
            }
        }
    }
}
