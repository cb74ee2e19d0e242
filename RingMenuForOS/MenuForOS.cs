/*
 * Declares the COM shell interfaces for context menus, shell folders and shell views, and the data
 * types for low-level keyboard and mouse hooks, along with a static settings holder and a few
 * enums. The interfaces are declared InterfaceIsIUnknown, so the runtime calls each method by its
 * position in the list; reordering, adding or removing a method shifts every slot after it.
 * PreserveSig makes each method return the raw HRESULT as an int instead of throwing. Callers must
 * therefore check that result themselves.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ProjectRingMenu;
using WPFwindows;
using System.Windows;
using static RingMenuForOS.ShellAPI;
using RingMenuForOS.www_ringmenu_jp;

namespace RingMenuForOS
{
    /// <summary>
    /// Method order is fixed by the vtable, as in IContextMenu3. GetCommandString writes the
    /// verb or help text into the byte buffer: ANSI bytes for the A flags, UTF-16 for the W flags.
    /// </summary>
    [Guid("000214e4-0000-0000-c000-000000000046")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IContextMenu
    {
        /// <summary>
        /// In the shell's convention, a successful return carries, in its code field, how many
        /// command ids from idCmdFirst onward the handler used.
        /// </summary>
        [PreserveSig]
        int QueryContextMenu(IntPtr hmenu, uint iMenu, uint idCmdFirst, uint idCmdLast, CMF uFlags);

        [PreserveSig]
        int InvokeCommand(ref CMINVOKECOMMANDINFOEX info);

        [PreserveSig]
        int GetCommandString(uint idcmd, GCS uflags, uint reserved, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] commandstring, int cch);
    }

    /// <summary>
    /// IContextMenu with HandleMenuMsg, in vtable order.
    /// </summary>
    [Guid("000214f4-0000-0000-c000-000000000046")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IContextMenu2
    {
        /// <summary>
        /// The base methods are repeated here because a ComImport interface does not inherit vtable
        /// slots from another .NET interface, so IContextMenu2 must list all of them in the same
        /// order.
        /// </summary>
        [PreserveSig]
        int QueryContextMenu(IntPtr hmenu, uint iMenu, uint idCmdFirst, uint idCmdLast, CMF uFlags);

        [PreserveSig]
        int InvokeCommand(ref CMINVOKECOMMANDINFOEX info);

        [PreserveSig]
        int GetCommandString(uint idcmd, GCS uflags, uint reserved, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] commandstring, int cch);

        /// <summary>
        /// Lets the menu owner forward menu messages, such as WM_INITMENUPOPUP, WM_DRAWITEM and
        /// WM_MEASUREITEM, to the handler so it can draw its own items.
        /// </summary>
        [PreserveSig]
        int HandleMenuMsg(uint uMsg, IntPtr wParam, IntPtr lParam);
    }

    [Guid("bcfce0a0-ec17-11d0-8d10-00a0c90f2719")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IContextMenu3
    {
        [PreserveSig]
        int QueryContextMenu(IntPtr hmenu, uint iMenu, uint idCmdFirst, uint idCmdLast, CMF uFlags);

        [PreserveSig]
        int InvokeCommand(ref CMINVOKECOMMANDINFOEX info);

        /// <summary>
        /// Unlike the byte[] buffer of the other two declarations, this one is marshaled as a
        /// UTF-16 StringBuilder, which suits the W flags; cch is the buffer's capacity in
        /// characters.
        /// </summary>
        [PreserveSig]
        int GetCommandString(uint idcmd, GCS uflags, uint reserved, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder commandstring, int cch);

        [PreserveSig]
        int HandleMenuMsg(uint uMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// plResult is a raw pointer that receives the LRESULT, for example the reply to
        /// WM_MENUCHAR.
        /// </summary>
        [PreserveSig]
        int HandleMenuMsg2(uint uMsg, IntPtr wParam, IntPtr lParam, IntPtr plResult);
    }

    [Guid("000214E6-0000-0000-C000-000000000046")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IShellFolder
    {
        /// <summary>
        /// On success ppidl holds a shell-allocated PIDL that the caller owns and must free with
        /// CoTaskMemFree.
        /// </summary>
        [PreserveSig]
        int ParseDisplayName(IntPtr hwnd, IntPtr pbc, [MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName, ref uint pchEaten, out IntPtr ppidl, ref uint pdwAttributes);

        [PreserveSig]
        int EnumObjects(IntPtr hwnd, int grfFlags, out IntPtr ppenumIDList);

        [PreserveSig]
        int BindToObject(IntPtr pidl, IntPtr pbc, ref Guid riid, out IntPtr ppv);

        [PreserveSig]
        int BindToStorage(IntPtr pidl, IntPtr pbc, Guid riid, out IntPtr ppv);

        [PreserveSig]
        int CompareIDs(int lParam, IntPtr pidl1, IntPtr pidl2);

        [PreserveSig]
        int CreateViewObject(IntPtr hwndOwner, ref Guid riid, out IntPtr ppv);

        [PreserveSig]
        int GetAttributesOf(uint cidl, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] IntPtr[] apidl, ref uint rgfInOut);

        /// <summary>
        /// apidl holds cidl PIDLs relative to this folder; ppv is a raw interface pointer that must
        /// be wrapped through Marshal and released.
        /// </summary>
        [PreserveSig]
        int GetUIObjectOf(IntPtr hwndOwner, uint cidl, [MarshalAs(UnmanagedType.LPArray)] IntPtr[] apidl, ref Guid riid, IntPtr rgfReserved, out IntPtr ppv);

        /// <summary>
        /// lpName points to a caller-allocated STRRET that receives the name.
        /// </summary>
        [PreserveSig]
        int GetDisplayNameOf(IntPtr pidl, SHGNO uFlags, IntPtr lpName);

        [PreserveSig]
        int SetNameOf(IntPtr hwnd, IntPtr pidl, [MarshalAs(UnmanagedType.LPWStr)] string pszName, uint uFlags, out IntPtr ppidlOut);
    }

    /// <summary>
    /// Selects which items GetItemObject targets; SVGIO_TYPE_MASK (15) isolates these type bits
    /// from any flag bits OR'ed in.
    /// </summary>
    public enum tagSVGIO
    {
        SVGIO_BACKGROUND = 0,
        SVGIO_SELECTION = 1,
        SVGIO_ALLVIEW = 2,
        SVGIO_CHECKED = 3,
        SVGIO_TYPE_MASK = 15
    }

    [Guid("000214E3-0000-0000-C000-000000000046")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IShellView
    {
        [PreserveSig]
        int GetWindow(out IntPtr phwnd);

        [PreserveSig]
        int ContextSensitiveHelp(char fEnterMode);

        [PreserveSig]
        int TranslateAccelerator([In] IntPtr pmsg);

        [PreserveSig]
        int EnableModeless([In] int fEnable);

        [PreserveSig]
        int UIActivate([In] int uState);

        [PreserveSig]
        int Refresh();

        [PreserveSig]
        int CreateWindow([In] IntPtr psvPrevious, [In] IntPtr pfs, [In] IntPtr psb, [Out] IntPtr prcView, [Out] IntPtr phWnd);

        [PreserveSig]
        int DestroyViewWindow();

        [PreserveSig]
        int GetCurrentInfo([Out] IntPtr pfs);

        [PreserveSig]
        int AddPropertySheetPages([In] int dwReserved, [In] IntPtr pfn, [In] IntPtr lparam);

        [PreserveSig]
        int SaveViewState();

        [PreserveSig]
        int SelectItem([In] IntPtr pidlItem, [In] int uFlags);

        /// <summary>
        /// With SVGIO_BACKGROUND and the IContextMenu IID, this returns the menu for the view's
        /// background rather than for its selected items.
        /// </summary>
        [PreserveSig]
        int GetItemObject(tagSVGIO uItem, ref Guid riid, out IntPtr ppv);

    }
    
    /// <summary>
    /// The setting field is process-wide and unsynchronized, and it stays null until something
    /// assigns it.
    /// </summary>
    public static class SettingContainer
    {
        public static RingMenuSetting setting;
    }

    public enum Membership
    {
        GoldPartner = 1,
        Partner = 2,
        Premium = 3,
        Member = 4,
        None = 5,
        Enterprise = 6
    }

    /// <summary>
    /// The values match the sign of a wheel delta: +120 maps to 1 (Forward), -120 maps to -1
    /// (Backward).
    /// </summary>
    internal enum WheelDirection
    {
        None = 0,
        Forward = 1,
        Backward = -1
    }

    /// <summary>
    /// SysKeyDown and SysKeyUp arrive instead of KeyDown and KeyUp while Alt is held, or for F10.
    /// </summary>
    internal enum KeyboardMessage 
    { 
        KeyDown = 0x0100, 
        KeyUp = 0x0101, 
        SysKeyDown = 0x0104, 
        SysKeyUp = 0x0105 
    }

    internal enum KeyboardUpDown 
    { 
        Down = 0x0, 
        Up = 0x1 
    }

    internal enum MouseMessage
    {
        Move           = 0x0200, 
        LDown          = 0x0201, 
        LUp            = 0x0202, 
        RDown          = 0x0204, 
        RUp            = 0x0205, 
        MDown          = 0x0207, 
        MUp            = 0x0208, 
        Wheel          = 0x020A,
        XDown          = 0x020B, 
        XUp            = 0x020C 
    }

    /// <summary>
    /// The explicit offsets follow MSLLHOOKSTRUCT: a POINT of two 4-byte ints, then mouseData at 8,
    /// flags at 12, time at 16 and extra info at 20.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct MouseState
    {
        [FieldOffset(0)]
        public System.Drawing.Point Point;
        /// <summary>
        /// WheelData and XButtonData share offset 8 because mouseData holds either the wheel delta
        /// or the X button, depending on the message; read only the one that matches the message.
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

    /// <summary>
    /// Sequential layout in the field order of KBDLLHOOKSTRUCT: vkCode, scanCode, flags, time and
    /// dwExtraInfo.
    /// </summary>
    internal struct KeyboardState
    {
        public Keys KeyCode;
        public int ScanCode;
        public KeyboardStateFlag Flag;
        public int Time;
        public IntPtr ExtraInfo;
    }

    /// <summary>
    /// Signatures for the events that the hook code raises once a message has been decoded into the
    /// argument types.
    /// </summary>
    internal delegate void MouseHookedEventHandler(object sender, MouseHookedEventArgs e);
    internal delegate void KeyboardHookedEventHandler(object sender, KeyboardHookedEventArgs e);
}
