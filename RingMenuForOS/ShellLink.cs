using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace RingMenuForOS
{
    /// <summary>
    /// Writes a shortcut (.lnk) file through the shell's ShellLink object. Set the properties,
    /// then Save, then Dispose.
    /// </summary>
    public class ShellLink : IDisposable
    {
        /// <summary>
        /// Window state the shortcut starts its target in; the values are the SW_ show commands.
        /// </summary>
        public enum ShellLinkDisplayMode : int
        {
            Normal = 1
        }

        /// <summary>
        /// Method order is fixed by the vtable.
        /// </summary>
        [ComImport]
        [Guid("000214F9-0000-0000-C000-000000000046")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IShellLinkW
        {
            void GetPath([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszFile, int cch, IntPtr pfd, uint fFlags);
            void GetIDList(out IntPtr ppidl);
            void SetIDList(IntPtr pidl);
            void GetDescription([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszName, int cch);
            void SetDescription([MarshalAs(UnmanagedType.LPWStr)] string pszName);
            void GetWorkingDirectory([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszDir, int cch);
            void SetWorkingDirectory([MarshalAs(UnmanagedType.LPWStr)] string pszDir);
            void GetArguments([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszArgs, int cch);
            void SetArguments([MarshalAs(UnmanagedType.LPWStr)] string pszArgs);
            void GetHotkey(out short pwHotkey);
            void SetHotkey(short wHotkey);
            void GetShowCmd(out int piShowCmd);
            void SetShowCmd(int iShowCmd);
            void GetIconLocation([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszIconPath, int cch, out int piIcon);
            void SetIconLocation([MarshalAs(UnmanagedType.LPWStr)] string pszIconPath, int iIcon);
            void SetRelativePath([MarshalAs(UnmanagedType.LPWStr)] string pszPathRel, uint dwReserved);
            void Resolve(IntPtr hwnd, uint fFlags);
            void SetPath([MarshalAs(UnmanagedType.LPWStr)] string pszFile);
        }

        private IShellLinkW shellLink;

        public ShellLink()
        {
            // CLSID_ShellLink
            shellLink = (IShellLinkW)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00021401-0000-0000-C000-000000000046")));
        }

        public string TargetPath
        {
            set { shellLink.SetPath(value); }
        }

        public string Description
        {
            set { shellLink.SetDescription(value); }
        }

        public ShellLinkDisplayMode DisplayMode
        {
            set { shellLink.SetShowCmd((int)value); }
        }

        /// <summary>
        /// Writes the shortcut to path, replacing a file that is there.
        /// </summary>
        public void Save(string path)
        {
            ((IPersistFile)shellLink).Save(path, true);
        }

        public void Dispose()
        {
            if (shellLink != null)
            {
                Marshal.ReleaseComObject(shellLink);
                shellLink = null;
            }
        }
    }
}
