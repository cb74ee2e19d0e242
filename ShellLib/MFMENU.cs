/*
 * Repeats a subset of the MF bit values under MF_-prefixed names as a uint flag set.
 */
using System;

namespace ShellLib
{
    [Flags]
    public enum MFMENU : uint
    {
        /// <summary>
        /// These four zero names are defaults: OR-ing them into a value leaves it unchanged.
        /// </summary>
        MF_UNCHECKED = 0x00000000,
        MF_STRING = 0x00000000,
        MF_ENABLED = 0x00000000,
        MF_BYCOMMAND = 0x00000000,

        MF_GRAYED = 0x00000001,
        MF_DISABLED = 0x00000002,
        MF_CHECKED = 0x00000008,
        MF_POPUP = 0x00000010,
        MF_HILITE = 0x00000080,
        MF_BYPOSITION = 0x00000400,
        MF_SEPARATOR = 0x00000800
    }
}
