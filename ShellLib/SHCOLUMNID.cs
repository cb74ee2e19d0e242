/*
 * Sequential struct pairing a Guid with a uint id, laid out in declared order for interop.
 */
using System;
using System.Runtime.InteropServices;

namespace ShellLib
{
    [StructLayout(LayoutKind.Sequential)]
    [ComVisibleAttribute(false)]
    public struct SHCOLUMNID
    {
        public Guid fmtid;
        public uint pid;
    }
}
