/*
 * Sequential-layout structs that interpret raw mouse data words: the signed high 16 bits of a
 * 32-bit state give the wheel delta or the X button number, and bit 0 of a flag word marks
 * injected input. Each struct holds just its one int field and derives every property from it on
 * read.
 */
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace ProjectRingMenu
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct WheelData
    {
        // Settings
        public const int OneWheel = 120;

        // Properties
        public int State;

        public int WheelDelta 
        {
            // Shifting an int right is arithmetic, so the high word keeps its sign: a State of
            // 0xFF880000 gives -120, returned as 120. The result is a magnitude only; Direction
            // carries the sign.
            get{ int wd = State >> 16; return wd < 0 ? -wd : wd; }
        }

        /// <summary>
        ///		Is current data from one wheel
        /// </summary>
        public bool IsOneWheel 
        {
            // Compares the signed value, so only exactly +120 counts; a backward notch of -120
            // gives false even though WheelDelta is 120.
            get{return (State >> 16) == OneWheel;}
        }

        /// <summary>
        ///		Gets Wheel Direction
        /// </summary>
        public WheelDirection Direction 
        {
            get
            {
                int wd = State >> 16;
                if( wd == 0 )
                    return WheelDirection.None;
                // Zero was handled above, so any positive value is Forward and any negative value
                // Backward.
                return wd >= 0 ? WheelDirection.Forward : WheelDirection.Backward;
            }
        }
    }


    [StructLayout(LayoutKind.Sequential)]
    internal struct XButtonData
    {
        // Properties
        public int State;

        public int ControlledButton 
        {
            // 1 and 2 name the first and second X button, as the two checks below test; other
            // values match neither.
            get{ return State >> 16; }
        }

        public bool IsXButton1 
        {
            get{return (State >> 16) == 1;}
        }

        public bool IsXButton2 
        {
            get{return (State >> 16) == 2;}
        }
    }


    [StructLayout(LayoutKind.Sequential)]
    internal struct MouseStateFlag
    {
        // Properties
        public int Flag;
    
        public bool IsInjected 
        {
            get{ return (Flag & 0x1) != 0; }
            // Only bit 0 changes: with Flag 0x3, setting false gives 0x2 and setting true again
            // gives 0x3.
            set{ Flag = value ? Flag | 0x1 : Flag & ~0x1; }
        }
    }
}
