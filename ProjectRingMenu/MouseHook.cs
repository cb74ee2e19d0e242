using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace ProjectRingMenu
{
    /// <summary>
    /// Sequential layout mirrors the native mouse hook record, whose pointer-sized ExtraInfo
    /// follows the bitness of the process, so field order and sizes must not change.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct MouseState
    {
        public Point Point;
        /// <summary>
        /// WheelData and XButtonData read the same four bytes. Which one is meaningful depends
        /// on the message.
        /// </summary>
        public WheelData WheelData;
        public XButtonData XButtonData { get { return new XButtonData { State = WheelData.State }; } }
        public MouseStateFlag Flag;
        public int Time;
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
