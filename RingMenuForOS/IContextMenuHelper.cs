/*
 * Reads the Windows shell context menu for one or more paths without ever displaying it. Each of
 * the three internal entry points turns the paths into item id lists under a parent shell folder
 * and asks that folder for an IContextMenu. The handler then fills a hidden popup menu through
 * QueryContextMenu, the method reads what it needs from that menu, and it destroys the menu and
 * releases the COM objects and id lists it created. Menu item ids are requested from 1 upward, so
 * a handler command offset is the item id minus one. The GetCommandString methods turn such an
 * offset into a verb or help text, trying the ANSI form before the wide form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Security.Policy;
using System.ServiceModel;

namespace RingMenuForOS
{
	/// <summary>
	/// Holds no fields; each method works only on its arguments and its own locals.
	/// </summary>
	internal static class IContextMenuHelper
	{	
		#region 静的メンバ
		/// <summary>[静] コマンド文字列を取得する。</summary>
		/// <remarks>IContextMenuオブジェクトを参照する。</remarks>
		public static string GetCommandString(IContextMenu iContextMenu, uint idcmd, bool executeString)
		{
			//IContextMenuからMenuItemのキー情報を取得する。
			string command = GetCommandStringA(iContextMenu, idcmd, executeString);
			// The ANSI request is tried first. Only when it yields an empty string (no text, or no
			// terminator in the buffer) is the same offset asked again in UTF-16, so a handler
			// that answers just one of the two forms still produces text. With executeString true
			// the verb is requested, otherwise the help text.
			if(string.IsNullOrEmpty(command) == true) command = GetCommandStringW(iContextMenu, idcmd, executeString);

			// Empty string when neither form gave any text.
			return command;
		}
		/// <summary>
		/// Asks the handler for the ANSI verb or help text of the command at offset idcmd from the
		/// first id given to QueryContextMenu, and decodes it with the system default code page.
		/// </summary>
		public static string GetCommandStringA(IContextMenu iContextMenu, uint idcmd, bool executeString)
		{
			//IContextMenuからMenuItemのキー情報を取得する。
            string command = string.Empty;
            // The buffer is larger than the 260-character size reported to the handler, so a full
            // 260-byte answer plus its terminator fits.
            byte[] commandByte = new byte[512];
            iContextMenu.GetCommandString(idcmd, executeString == true ? ShellAPI.GCS.GCS_VERBA : ShellAPI.GCS.GCS_HELPTEXTA, 0, commandByte, 260);
            // Scans for the first zero byte, whose index is the string length. For the bytes
            // 'o','p','e','n',0 the loop stops at 4, and four bytes are decoded into "open".
            int length = 0;
            for (;length < commandByte.Length; ++length ){
                if (commandByte[length] != 0)continue;
                break;
            }
            // If no zero byte occurs in all 512 bytes, length equals the buffer size and the
            // result stays empty instead of decoding unterminated data.
            if(length < commandByte.Length) command = Encoding.Default.GetString(commandByte, 0, length);

			return command;
		}
		/// <summary>
		/// Same request in UTF-16. The 520-byte buffer holds exactly 260 two-byte characters,
		/// matching the count passed to the handler.
		/// </summary>
		public static string GetCommandStringW(IContextMenu iContextMenu, uint idcmd, bool executeString)
		{
			//IContextMenuからMenuItemのキー情報を取得する。
            string command = string.Empty;
            byte[] commandByte = new byte[520];
			iContextMenu.GetCommandString(idcmd, executeString == true ? ShellAPI.GCS.GCS_VERBW : ShellAPI.GCS.GCS_HELPTEXTW, 0, commandByte, 260);
            int length = 0;
            // Steps two bytes at a time so only whole characters are tested; a terminator is a
            // pair of zero bytes at an even offset. For "open" the pairs at 0, 2, 4 and 6 are
            // non-zero and the loop stops at 8, so 8 bytes decode to four characters.
            for(;length < commandByte.Length - 1; length+=2){
                if(commandByte[length] != 0 || commandByte[length+1] != 0)continue;
                break;
            }
            // Without a terminator the loop ends at 520, which fails this test and leaves the
            // result empty.
            if(length < commandByte.Length - 1) command = Encoding.Unicode.GetString(commandByte, 0, length);

			return command;
		}
		//IShellFolderからIContextMenuを取得する。
		public static bool GetIContextMenu(IShellFolder parent, IntPtr[] pidls, out IntPtr iContextMenuPtr, out IContextMenu iContextMenu)
		{
			// Asks the parent folder for one context menu covering all given child ids at once,
			// with no owner window; every id must be relative to parent.
			if(parent.GetUIObjectOf(IntPtr.Zero, (uint)pidls.Length, pidls, ref ShellAPI.IID_IContextMenu, IntPtr.Zero, out iContextMenuPtr) == (int)ShellAPI.S_OK){
				// The wrapper takes its own reference, so on success the caller owns both the raw
				// pointer and the wrapper and must release each of them, as the methods below do.
				iContextMenu = (IContextMenu)Marshal.GetTypedObjectForIUnknown(iContextMenuPtr, typeof(IContextMenu));
				return true;
			}
			// On failure both outputs are cleared, which lets callers run the same cleanup either
			// way.
			iContextMenuPtr = IntPtr.Zero;
			iContextMenu = null;
			return false;
		}
        /// <summary>
        /// Returns true when an entry at any depth of the shell context menu for the paths has
        /// display text exactly equal to cmd. The list must hold at least one path, and every path
        /// is parsed as a child of the first path's directory. With isBackground only the first
        /// path becomes an item.
        /// </summary>
        internal static bool CheckHasMenu(List<string> selectedFilePathList, bool isBackground, string cmd)
        {
            IntPtr pDeskTopFolder;
            Win32Helper.SHGetDesktopFolder(out pDeskTopFolder);
            IShellFolder desktopFolder = (IShellFolder)Marshal.GetTypedObjectForIUnknown(pDeskTopFolder, typeof(IShellFolder));
            IntPtr iShellfolderPtr = IntPtr.Zero;
            IShellFolder iShellFolder = null;
            IntPtr folder;
            IntPtr[] items;
            // One slot per path, or a single slot when only the first path is used; slots that are
            // never filled stay zero.
            if (isBackground)
            {
                items = new IntPtr[1];
            }
            else
            {
                items = new IntPtr[selectedFilePathList.Count];
            }
            string path = "";
            uint size = (uint)path.Length;
            uint atts = 0;

            // A path starting with "::" is a shell namespace parsing name rather than a file path.
            // It is parsed directly under the desktop, the desktop itself serves as the parent
            // folder, and only one item is used whatever the list length.
            if (selectedFilePathList[0].StartsWith("::"))
            {
                folder = IntPtr.Zero;
                items = new IntPtr[1];
                size = (uint)path.Length;
                atts = 0;
                desktopFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, selectedFilePathList[0], ref size, out items[0], ref atts);
                // A second desktop pointer is taken so that iShellfolderPtr and iShellFolder can
                // be released later exactly like a folder obtained from BindToObject.
                Win32Helper.SHGetDesktopFolder(out iShellfolderPtr);
                iShellFolder = (IShellFolder)Marshal.GetTypedObjectForIUnknown(iShellfolderPtr, typeof(IShellFolder));
            }
            else
            {
                // Path.GetDirectoryName returns null for a root such as "C:\", which has no parent
                // directory; the fixed namespace path below then serves as the parent.
                path = Path.GetDirectoryName(selectedFilePathList[0]);

                if (path == null)
                {
                    path = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";
                }
                size = (uint)path.Length;
                atts = 0;
                // Parses the parent into an absolute id list and binds it to an IShellFolder,
                // against which the child names are parsed next.
                desktopFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, path, ref size, out folder, ref atts);
                int hr = desktopFolder.BindToObject(folder, IntPtr.Zero, ref ShellAPI.IID_IShellFolder, out iShellfolderPtr);

                if (hr == (int)ShellAPI.S_OK)
                {
                    iShellFolder = (IShellFolder)Marshal.GetTypedObjectForIUnknown(iShellfolderPtr, typeof(IShellFolder));
                }

                // Attribute flags are in/out for ParseDisplayName, so they are reset to request
                // nothing before the child parses.
                atts = 0;
                // For a root like "C:\" GetFileName gives an empty string, so the whole path "C:\"
                // becomes the name parsed under the fixed parent.
                string name = Path.GetFileName(selectedFilePathList[0]);
                if (string.IsNullOrEmpty(name))
                {
                    name = selectedFilePathList[0];
                }
                size = (uint)name.Length;
                if (isBackground)
                {
                    iShellFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, name, ref size, out items[0], ref atts);
                }
                else
                {
                    // Each file name is parsed relative to the first path's folder, giving child
                    // ids in the same order as the list.
                    for (int idx = 0; idx < selectedFilePathList.Count; idx++)
                    {
                        string filePath = selectedFilePathList[idx];
                        string fileName = Path.GetFileName(filePath);
                        uint nameLen = (uint)fileName.Length;
                        iShellFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, fileName, ref nameLen, out items[idx], ref atts);
                    }
                }
            }

            IntPtr iContextMenusPtr;
            IContextMenu contextMenu;
            // Hidden popup that receives the handler's items; it is never shown and is destroyed
            // below.
            int menu = Win32Helper.CreatePopupMenu();
            bool isExistMenu = false;
            bool isContextMenu = GetIContextMenu(iShellFolder, items, out iContextMenusPtr, out contextMenu);
            if (isContextMenu)
            {
                // Items are inserted at position 0 with ids from 1 to 30000. Holding Shift while
                // this runs adds the extended verbs, so the result can differ with the keyboard
                // state.
                contextMenu.QueryContextMenu(new IntPtr(menu), 0, 1, 30000, ShellAPI.CMF.CMF_EXPLORE | ShellAPI.CMF.CMF_CANRENAME | ((Control.ModifierKeys & Keys.Shift) != 0 ? ShellAPI.CMF.CMF_EXTENDEDVERBS : 0));
                // The search also covers submenus the handler attached during QueryContextMenu.
                isExistMenu = checkHasTargetMenu(cmd, menu);
            }
            
            // Destroying the popup also destroys the submenus attached to it.
            Win32Helper.DestroyMenu(menu);
            if (contextMenu != null)
            {
                Marshal.ReleaseComObject(contextMenu);
                contextMenu = null;
            }
            if (iContextMenusPtr != IntPtr.Zero)
            {
                Marshal.Release(iContextMenusPtr);
                iContextMenusPtr = IntPtr.Zero;
            }

            // Released in the reverse order of use: the menu and its objects first, then the parent
            // folder, the desktop pointer, the item ids and the wrapped folders.
            Marshal.Release(iShellfolderPtr);
            iShellfolderPtr = IntPtr.Zero;
            if (pDeskTopFolder != IntPtr.Zero)
            {
                Marshal.Release(pDeskTopFolder);
                pDeskTopFolder = IntPtr.Zero;
            }
            // Item id lists are shell task memory, not COM objects, so they are freed.
            if (folder != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(folder);
                folder = IntPtr.Zero;
            }
            // Covers every slot, including unfilled ones; freeing a zero pointer does nothing.
            foreach (IntPtr item in items)
            {
                Marshal.FreeCoTaskMem(item);
            }
            if (iShellFolder != null)
            {
                Marshal.ReleaseComObject(iShellFolder);
                iShellFolder = null;
            }
            if (desktopFolder != null)
            {
                Marshal.ReleaseComObject(desktopFolder);
                desktopFolder = null;
            }
            return isExistMenu;
        }
        // メニューの中に指定したメニューが含まれるかを確認する
        private static bool checkHasTargetMenu(string cmd, int menuHandle)
        {
            // Depth-first search: each item's text is compared before its submenu is searched, and
            // the first match ends the search at every level.
            int itemCount = Win32Helper.GetMenuItemCount(menuHandle);
            for (int i = 0; i < itemCount; i++)
            {
                // A fresh 1024-character buffer per item; GetMenuString truncates longer text to
                // fit.
                System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
                // MF_BYPOSITION makes i a zero-based position, not a command id.
                Win32Helper.GetMenuString(menuHandle, i, sb, sb.Capacity, ShellLib.MFMENU.MF_BYPOSITION);

                // 指定したメニューと同じか比較する
                if (sb.ToString() == cmd) return true;

                // GetSubMenu returns 0 for items that open no submenu, which ends the recursion
                // there.
                int subMenuHandle = Win32Helper.GetSubMenu(menuHandle, i);
                if (subMenuHandle != 0)
                {
                    bool result = checkHasTargetMenu(cmd, subMenuHandle);
                    if (result) return result;
                }
            }
            return false;
        }
        /// <summary>
        /// Same setup and cleanup as CheckHasMenu, but returns the text of every menu entry,
        /// submenus included, instead of testing for one.
        /// </summary>
        internal static List<string> GetCheckMenuContainingFileNameList(List<string> selectedFilePathList, bool isBackground)
        {
            IntPtr pDeskTopFolder;
            Win32Helper.SHGetDesktopFolder(out pDeskTopFolder);
            IShellFolder desktopFolder = (IShellFolder)Marshal.GetTypedObjectForIUnknown(pDeskTopFolder, typeof(IShellFolder));
            IntPtr iShellfolderPtr = IntPtr.Zero;
            IShellFolder iShellFolder = null;
            IntPtr folder;
            IntPtr[] items;
            if (isBackground)
            {
                items = new IntPtr[1];
            }
            else
            {
                items = new IntPtr[selectedFilePathList.Count];
            }
            string path = "";
            uint size = (uint)path.Length;
            uint atts = 0;
            
            if(selectedFilePathList[0].StartsWith("::")){
                folder = IntPtr.Zero;
                items = new IntPtr[1];
                size = (uint)path.Length;
                atts = 0;
                desktopFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, selectedFilePathList[0], ref size, out items[0], ref atts);
                Win32Helper.SHGetDesktopFolder(out iShellfolderPtr);
                iShellFolder = (IShellFolder)Marshal.GetTypedObjectForIUnknown(iShellfolderPtr, typeof(IShellFolder));
            }else{
                path = Path.GetDirectoryName(selectedFilePathList[0]);
            
                if (path == null){
                    path = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";
                }
                size = (uint)path.Length;
                atts = 0;
                desktopFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, path, ref size, out folder, ref atts);
                int hr = desktopFolder.BindToObject(folder, IntPtr.Zero, ref ShellAPI.IID_IShellFolder, out iShellfolderPtr);

                if (hr == (int)ShellAPI.S_OK){
                    iShellFolder = (IShellFolder)Marshal.GetTypedObjectForIUnknown(iShellfolderPtr, typeof(IShellFolder));
                }

                atts = 0;
                string name = Path.GetFileName(selectedFilePathList[0]);
                if (string.IsNullOrEmpty(name)){
                    name = selectedFilePathList[0];
                }
                size = (uint)name.Length;
                if (isBackground){
                    iShellFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, name, ref size, out items[0], ref atts);
                }else{
                    for (int idx = 0; idx < selectedFilePathList.Count; idx++){
                        string filePath = selectedFilePathList[idx];
                        string fileName = Path.GetFileName(filePath);
                        uint nameLen = (uint)fileName.Length;
                        iShellFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, fileName, ref nameLen, out items[idx], ref atts);
                    }
                }
            }

            IntPtr iContextMenusPtr;
            IContextMenu contextMenu;
            int menu = Win32Helper.CreatePopupMenu();
            // Stays empty when the folder offers no context menu.
            List<string> menuList = new List<string>();
            bool isContextMenu = GetIContextMenu(iShellFolder, items, out iContextMenusPtr, out contextMenu);
            if (isContextMenu)
            {
                contextMenu.QueryContextMenu(new IntPtr(menu), 0, 1, 30000, ShellAPI.CMF.CMF_EXPLORE | ShellAPI.CMF.CMF_CANRENAME | ((Control.ModifierKeys & Keys.Shift) != 0 ? ShellAPI.CMF.CMF_EXTENDEDVERBS : 0));
                // Entries come in depth-first order, each parent before its submenu's items, and
                // duplicates are kept.
                addMenuString(menuList, menu);
            }

            Win32Helper.DestroyMenu(menu);
            if (contextMenu != null)
            {
                Marshal.ReleaseComObject(contextMenu);
                contextMenu = null;
            }
            if (iContextMenusPtr != IntPtr.Zero)
            {
                Marshal.Release(iContextMenusPtr);
                iContextMenusPtr = IntPtr.Zero;
            }

            Marshal.Release(iShellfolderPtr);
            iShellfolderPtr = IntPtr.Zero;
            if (pDeskTopFolder != IntPtr.Zero)
            {
                Marshal.Release(pDeskTopFolder);
                pDeskTopFolder = IntPtr.Zero;
            }
            // Item id lists are shell task memory, not COM objects, so they are freed.
            if (folder != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(folder);
                folder = IntPtr.Zero;
            }
            foreach (IntPtr item in items)
            {
                Marshal.FreeCoTaskMem(item);
            }
            if (iShellFolder != null)
            {
                Marshal.ReleaseComObject(iShellFolder);
                iShellFolder = null;
            }
            if (desktopFolder != null)
            {
                Marshal.ReleaseComObject(desktopFolder);
                desktopFolder = null;
            }
            return menuList;
        }
        // メニューの中にメニューを取得する
        private static void addMenuString(List<string> list, int menuHandle)
        {
            // Every position is appended, even when its text comes back empty, as for a separator.
            int itemCount = Win32Helper.GetMenuItemCount(menuHandle);
            for (int i = 0; i < itemCount; i++)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
                Win32Helper.GetMenuString(menuHandle, i, sb, sb.Capacity, ShellLib.MFMENU.MF_BYPOSITION);
                // Added before recursing, so a submenu's title precedes its entries. Items "Open",
                // "Send to" (holding "Mail") and "Delete" give Open, Send to, Mail, Delete.
                list.Add(sb.ToString());

                int subMenuHandle = Win32Helper.GetSubMenu(menuHandle, i);
                if (subMenuHandle != 0){
                    addMenuString(list, subMenuHandle);
                }
            }
        }
        // IContextMenuのMenuItemのコマンド文字列を取得する
        internal static string GetIContextMenuCommandString(List<string> selectedFilePathList, bool isBackground, int position)
        {
            // Returns the verb of the item at a zero-based top-level position of the shell menu
            // for the paths. Path handling matches CheckHasMenu.
            IntPtr pDeskTopFolder;
            Win32Helper.SHGetDesktopFolder(out pDeskTopFolder);
            IShellFolder desktopFolder = (IShellFolder)Marshal.GetTypedObjectForIUnknown(pDeskTopFolder, typeof(IShellFolder));
            IntPtr iShellfolderPtr = IntPtr.Zero;
            IShellFolder iShellFolder = null;
            IntPtr folder;
            IntPtr[] items;
            if (isBackground)
            {
                items = new IntPtr[1];
            }
            else
            {
                items = new IntPtr[selectedFilePathList.Count];
            }
            string path = "";
            uint size = (uint)path.Length;
            uint atts = 0;

            if (selectedFilePathList[0].StartsWith("::"))
            {
                folder = IntPtr.Zero;
                items = new IntPtr[1];
                size = (uint)path.Length;
                atts = 0;
                desktopFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, selectedFilePathList[0], ref size, out items[0], ref atts);
                Win32Helper.SHGetDesktopFolder(out iShellfolderPtr);
                iShellFolder = (IShellFolder)Marshal.GetTypedObjectForIUnknown(iShellfolderPtr, typeof(IShellFolder));
            }
            else
            {
                path = Path.GetDirectoryName(selectedFilePathList[0]);

                if (path == null)
                {
                    path = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";
                }
                size = (uint)path.Length;
                atts = 0;
                desktopFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, path, ref size, out folder, ref atts);
                int hr = desktopFolder.BindToObject(folder, IntPtr.Zero, ref ShellAPI.IID_IShellFolder, out iShellfolderPtr);

                if (hr == (int)ShellAPI.S_OK)
                {
                    iShellFolder = (IShellFolder)Marshal.GetTypedObjectForIUnknown(iShellfolderPtr, typeof(IShellFolder));
                }

                atts = 0;
                string name = Path.GetFileName(selectedFilePathList[0]);
                if (string.IsNullOrEmpty(name))
                {
                    name = selectedFilePathList[0];
                }
                size = (uint)name.Length;
                if (isBackground)
                {
                    iShellFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, name, ref size, out items[0], ref atts);
                }
                else
                {
                    for (int idx = 0; idx < selectedFilePathList.Count; idx++)
                    {
                        string filePath = selectedFilePathList[idx];
                        string fileName = Path.GetFileName(filePath);
                        uint nameLen = (uint)fileName.Length;
                        iShellFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, fileName, ref nameLen, out items[idx], ref atts);
                    }
                }
            }

            IntPtr iContextMenusPtr;
            IContextMenu contextMenu;
            int menu = Win32Helper.CreatePopupMenu();
            // Stays empty if the folder offers no context menu or both string requests return
            // nothing.
            string itemCommand = "";
            bool isContextMenu = GetIContextMenu(iShellFolder, items, out iContextMenusPtr, out contextMenu);
            if (isContextMenu)
            {
                contextMenu.QueryContextMenu(new IntPtr(menu), 0, 1, 30000, ShellAPI.CMF.CMF_EXPLORE | ShellAPI.CMF.CMF_CANRENAME | ((Control.ModifierKeys & Keys.Shift) != 0 ? ShellAPI.CMF.CMF_EXTENDEDVERBS : 0));
                // Only top-level positions are used here; submenu entries cannot be reached
                // through this parameter. GetCommandString takes the offset from the first id, 1.
                int idcmd = Win32Helper.GetMenuItemID(menu, position);
                // If the item at position 2 has id 18, offset 17 is sent to the handler and its
                // verb is returned.
                itemCommand = IContextMenuHelper.GetCommandString(contextMenu, (uint)(idcmd - 1), true);
            }

            Win32Helper.DestroyMenu(menu);
            if (contextMenu != null)
            {
                Marshal.ReleaseComObject(contextMenu);
                contextMenu = null;
            }
            if (iContextMenusPtr != IntPtr.Zero)
            {
                Marshal.Release(iContextMenusPtr);
                iContextMenusPtr = IntPtr.Zero;
            }

            Marshal.Release(iShellfolderPtr);
            iShellfolderPtr = IntPtr.Zero;
            if (pDeskTopFolder != IntPtr.Zero)
            {
                Marshal.Release(pDeskTopFolder);
                pDeskTopFolder = IntPtr.Zero;
            }
            // Item id lists are shell task memory, not COM objects, so they are freed.
            if (folder != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(folder);
                folder = IntPtr.Zero;
            }
            foreach (IntPtr item in items)
            {
                Marshal.FreeCoTaskMem(item);
            }
            if (iShellFolder != null)
            {
                Marshal.ReleaseComObject(iShellFolder);
                iShellFolder = null;
            }
            if (desktopFolder != null)
            {
                Marshal.ReleaseComObject(desktopFolder);
                desktopFolder = null;
            }
            // All shell objects are released before returning; only the managed string leaves the
            // method.
            return itemCommand;
        }
		#endregion 静的メンバ
	}
}
