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
}
