/*
 * Each member is a distinct single bit, so any mix can be OR-ed and tested without overlap.
 */
using System;

namespace ShellLib
{
    [Flags]
    public enum MIIM : uint
    {
        STATE = 0x00000001,
        ID = 0x00000002,
        SUBMENU = 0x00000004,
        CHECKMARKS = 0x00000008,
        TYPE = 0x00000010,
        DATA = 0x00000020,
        STRING = 0x00000040,
        BITMAP = 0x00000080,

        FTYPE = 0x00000100
    }
}
