/*
 * Column state as an int: the low four bits hold a type code and higher bits are independent
 * flags.
 */
using System;
using System.Runtime.InteropServices;

namespace ShellLib
{
    [Flags]
    [ComVisibleAttribute(false)]
    public enum SHCOLSTATE : int
    {
        TYPE_STR = 0x00000001,
        TYPE_INT = 0x00000002,
        /// <summary>
        /// Equals TYPE_STR|TYPE_INT, so read the type by masking with TYPEMASK and comparing, not
        /// with HasFlag.
        /// </summary>
        TYPE_DATE = 0x00000003,
        TYPEMASK = 0x0000000F,
        ONBYDEFAULT = 0x00000010,
        SLOW = 0x00000020,
        EXTENDED = 0x00000040,
        SECONDARYUI = 0x00000080,
        HIDDEN = 0x00000100,
        PREFER_VARCMP = 0x00000200
    }
}
