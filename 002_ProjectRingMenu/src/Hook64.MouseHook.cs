using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace ProjectRingMenu
{
    /// <summary>
    /// Offsets mirror the native mouse hook record and must stay in step with it.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    struct MouseState
    {
        [FieldOffset(0)]
        public Point Point;
        /// <summary>
        /// WheelData and XButtonData overlay the same four bytes. Which one is meaningful depends
        /// on the message.
        /// </summary>
        [FieldOffset(8)]
        public WheelData WheelData;
        [FieldOffset(8)]
        public XButtonData XButtonData;
        [FieldOffset(12)]
        public MouseStateFlag Flag;
        [FieldOffset(16)]
        public int Time;
        [FieldOffset(20)]
        public IntPtr ExtraInfo;
    }

    enum MouseMessage
    {
        Move = 0x0200,
        LDown = 0x0201,
        LUp = 0x0202,
        RDown = 0x0204,
        RUp = 0x0205,
        MDown = 0x0207,
        MUp = 0x0208,
        Wheel = 0x020A,
        XDown = 0x020B,
        XUp = 0x020C,
    }

    /// <summary>
    /// The sign gives the wheel direction: 1 forward, -1 backward, 0 none.
    /// </summary>
    enum WheelDirection
    { 
        None = 0,
        Forward = 1,
        Backward = -1
    }

    /// <summary>
    /// Global low-level mouse hook: raises MouseHooked for each mouse event of the desktop.
    /// </summary>
    class MouseHook : LowLevelHook
    {
        public event MouseHookedEventHandler MouseHooked;

        public MouseHook()
            : base(Win32Helper.WH_MOUSE_LL)
        {
        }

        protected override bool onHooked(IntPtr wParam, IntPtr lParam)
        {
            if (MouseHooked == null)
            {
                return false;
            }
            MouseState state = (MouseState)Marshal.PtrToStructure(lParam, typeof(MouseState));
            MouseHookedEventArgs e = new MouseHookedEventArgs((MouseMessage)wParam.ToInt32(), ref state);
            MouseHooked(this, e);
            return e.Cancel;
        }
    }
}
