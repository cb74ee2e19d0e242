using System;
using System.Runtime.InteropServices;

namespace ProjectRingMenu
{
    /// <summary>
    /// A global low-level hook, installed on construction and removed by Dispose. An event that
    /// onHooked answers with true is swallowed; any other goes on to the next hook.
    /// </summary>
    abstract class LowLevelHook : IDisposable
    {
        // The delegate is kept in a field so the collector cannot free it while Windows calls it.
        private Win32Helper.HookProc hookProc;
        private IntPtr hook;

        protected LowLevelHook(int hookType)
        {
            hookProc = new Win32Helper.HookProc(this.hookCallback);
            hook = Win32Helper.SetWindowsHookEx(hookType, hookProc, Marshal.GetHINSTANCE(typeof(LowLevelHook).Module), 0);
        }

        /// <summary>
        /// Handles one event: wParam is its message, lParam points at its record. True swallows it.
        /// </summary>
        protected abstract bool onHooked(IntPtr wParam, IntPtr lParam);

        private IntPtr hookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0 && onHooked(wParam, lParam))
            {
                return new IntPtr(1);
            }
            return Win32Helper.CallNextHookEx(hook, nCode, wParam, lParam);
        }

        public void Dispose()
        {
            if (hook != IntPtr.Zero)
            {
                Win32Helper.UnhookWindowsHookEx(hook);
                hook = IntPtr.Zero;
            }
        }
    }
}
