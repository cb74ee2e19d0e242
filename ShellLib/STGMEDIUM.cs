/*
 * Declares a sequential struct of a uint tag and two pointers, and a TYMED enum whose nonzero
 * values are distinct single bits.
 */
using System;
using System.Runtime.InteropServices;

namespace ShellLib {
    [StructLayout( LayoutKind.Sequential )]
    public struct STGMEDIUM {
        /// <summary>
        /// Holds a uint, so store TYMED values with a cast; TYMED lacks [Flags], so combined values
        /// print as numbers.
        /// </summary>
        public uint tymed;
        public IntPtr hGlobal;
        public IntPtr pUnkForRelease;
    }
    public enum TYMED : uint {
        TYMED_HGLOBAL = 1u,
        TYMED_FILE = 2u,
        TYMED_ISTREAM = 4u,
        TYMED_ISTORAGE = 8u,
        TYMED_GDI = 16u,
        TYMED_MFPICT = 32u,
        TYMED_ENHMF = 64u,
        TYMED_NULL = 0u
    }
}
