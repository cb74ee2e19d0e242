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
    /// Global low-level keyboard hook: raises KeyboardHooked for each keyboard event of the desktop.
    /// </summary>
    class KeyboardHook : LowLevelHook
    {
        public event KeyboardHookedEventHandler KeyboardHooked;

        public KeyboardHook()
            : base(Win32Helper.WH_KEYBOARD_LL)
        {
        }

        protected override bool onHooked(IntPtr wParam, IntPtr lParam)
        {
            if (KeyboardHooked == null)
            {
                return false;
            }
            KeyboardState state = (KeyboardState)Marshal.PtrToStructure(lParam, typeof(KeyboardState));
            KeyboardHookedEventArgs e = new KeyboardHookedEventArgs((KeyboardMessage)wParam.ToInt32(), ref state);
            KeyboardHooked(this, e);
            return e.Cancel;
        }
    }
}
