/*
 * Implements ring menu shell actions for Explorer windows and the taskbar: the "New", "Send to"
 * and "Open with" submenus, new files from ShellNew templates, the properties and personalize
 * commands, and forwarding numeric command ids as WM_COMMAND (273) messages. The New and Send to
 * submenus are filled once, on first show, when their RootMenu is still null. After that they are
 * only repositioned at the main ring menu's location. WMCommand chooses the target window. It sets
 * checkClassName and clears handleWindowDef, then runs EnumChildWindows with WindowEnumProc, which
 * records the match in handleWindowDef. WMCommand reads that field after the synchronous
 * enumeration returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using ProjectRingMenu;

namespace RingMenuForOS
{
    /// <summary>
    /// Shell command set used by the ring menu; the submenu objects and ringMenuManager it uses
    /// come from ShellCommandBase.
    /// </summary>
    public class ShellCommandForVista : ShellCommandBase
    {
        
        /// <summary>
        /// Calls del once for each child window of hwnd, passing lParam through; WMCommand uses it
        /// with WindowEnumProc to find the view window that receives commands.
        /// </summary>
        [DllImport("user32.Dll")]

        public static extern int EnumChildWindows(int hwnd, WindowEnumDelegate del, int lParam); 
        /// <summary>
        /// Callback shape for EnumChildWindows; a nonzero return keeps the enumeration going.
        /// </summary>
        public delegate int WindowEnumDelegate(int hwnd, int lParam);
        
        /// <summary>
        /// Child window found by the last enumeration; 0 means no child of the wanted class was
        /// found, and WMCommand then posts to the main window instead.
        /// </summary>
        private int handleWindowDef = 0;

        /// <summary>
        /// Set by WMCommand just before enumeration and compared by WindowEnumProc, so it must be
        /// assigned before EnumChildWindows runs.
        /// </summary>
        private string checkClassName; // check whether it is backgroud or right click an item

        public ShellCommandForVista(RingMenuManager _ringMenuManager)
            : base(_ringMenuManager)
        { }

        public ShellCommandForVista()
        { }

        #region new menu
        /// <summary>
        /// Builds the New submenu only when RootMenu is null, so items are added once. A fixed
        /// Folder item (CreateFolder) comes first, followed by the registry-driven types from
        /// addCreateNew.
        /// </summary>
        private void ShowNewMenu(Object sender, System.Windows.RoutedEventArgs e)
        {
            if (newMenu.RootMenu == null)
            {
                newMenu.SourceObject = this;
                newMenu.RootName = ringMenuManager.ResourceManager.GetString("MenuStringNew");
                newMenu.RootMenu = ringMenuManager.ringMenu;
                RingMenuItem newFolderItem = new RingMenuItem();
                newFolderItem.Label = ringMenuManager.ResourceManager.GetString("Folder");
                newFolderItem.IconPath = "folder.png";
                newFolderItem.MethodName = "CreateFolder";
                newMenu.Items.Add(newFolderItem);
                this.addCreateNew(newMenu);
            }
            // Refreshed on every show because the cached submenu may now be opened for a different
            // folder than when it was built.
            newMenu.RelatedSourceLocation = ringMenuManager.ringMenu.RelatedSourceLocation;
            newMenu.showRingMenu(ringMenuManager.ringMenu.Location);
        }
        #endregion new menu

        #region send to
        /// <summary>
        /// Same lazy pattern as ShowNewMenu: root, source and label are set once and addSendToMenu
        /// fills the items; the location is refreshed on every show.
        /// </summary>
        public void ShowSendMenu(Object sender, System.Windows.RoutedEventArgs e)
        {
            if (sendMenu.RootMenu == null)
            {
                sendMenu.RootMenu = ringMenuManager.ringMenu;
                sendMenu.SourceObject = this;
                sendMenu.RootName = ringMenuManager.ResourceManager.GetString("MenuStringSendTo");
                this.addSendToMenu();
            }
            // Copied each time so the cached submenu acts on the current target.
            sendMenu.RelatedSourceLocation = ringMenuManager.ringMenu.RelatedSourceLocation;
            sendMenu.showRingMenu(ringMenuManager.ringMenu.Location);
        }
        #endregion send to

        #region move to new location

        /// <summary>
        /// Chooses between three routes. On the taskbar background it sends command id 413. In an
        /// Explorer window (class CabinetWClass) it shell-executes "properties" on the current
        /// folder for a background click, or sends the Properties command id for an item. Any other
        /// window also gets the Properties command id.
        /// </summary>
        public void ShowPropertiesDialog(Object sender,System.Windows.RoutedEventArgs e)
        {

            System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
            // The main window's class name tells an Explorer window apart from other hosts such as
            // the desktop.
            Win32Helper.GetClassName(ringMenuManager.mainWindowHandle, sb, sb.Capacity);
            if (ringMenuManager.IsTaskMenuBackground)
            {
                WMCommand("413");
            }
            else // is there other possibility.
            if (sb.ToString() == "CabinetWClass")
            {
                if (ringMenuManager.IsBackgroundMenu)
                {
                    shellExecute("properties", ringMenuManager.CurrentFolderPath, 12u);
                }
                else
                {  
                    WMCommand(((uint)ShellLib.WMCommandWparam.Properties).ToString()); 
                }
            }
            else
            {  
                WMCommand(((uint)ShellLib.WMCommandWparam.Properties).ToString()); 
            }
        }

        /// <summary>
        /// Personalize.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ShowPersonalize(Object sender, System.Windows.RoutedEventArgs e)
        {
            Process.Start(@"explorer.exe", "::{21EC2020-3AEA-1069-A2DD-08002B30309D}\\::{ED834ED6-4B5A-4BFE-8F11-A626DCB6A921}");
        }


        #endregion


       


        #region open as
        /// <summary>
        /// Appends the Open with entries to openAsMenu, starting with the "selectProgram" item,
        /// from four registry sources in this order: HKCR extension OpenWithList subkeys, HKCR
        /// OpenWithProgids values, then the per-user FileExts OpenWithList and OpenWithProgids
        /// values. Application names use OpenAsIndicateProgram with getProgramPath(name, false),
        /// and ProgIDs use OpenAsIndicateProgramByID with true.
        /// </summary>
        internal override void addMenuOpenAs(string filePath)
        {
            RingMenuItem selectItem = ringMenuManager.GetRingMenuItemFromVerb("selectProgram");
            openAsMenu.Items.Add(selectItem);

            // Resolved program paths already added; the second, third and fourth sources skip any
            // name whose path is already here, so an app listed in several sources shows once.
            List<string> programPathList = new List<string>(); // to avoid the one program appear multi times in the open as menu

            // Includes the leading dot, for example ".txt", which is the form the registry keys
            // below are named by.
            string extension = Path.GetExtension(filePath);

            // The first source takes subkey names and adds them without checking programPathList,
            // so the order of sources decides which entry wins.
            RegistryKey openWithListRegkey = Registry.ClassesRoot.OpenSubKey(extension + "\\OpenWithList");
            if (openWithListRegkey != null)
            {
                string[] openWithListNames = openWithListRegkey.GetSubKeyNames();
                foreach (string name in openWithListNames)
                {
                    // Only applications with an open command registered under HKCR Applications
                    // are listed; others are skipped silently.
                    if (hasClassesRootKey("Applications\\" + name + "\\shell\\open\\command"))
                    {
                        RingMenuItem menuItem = new RingMenuItem();
                        menuItem.Label = getProgramName(getProgramPath(name, false));
                        menuItem.MethodName = "OpenAsIndicateProgram";
                        menuItem.Value = name;
                        menuItem.IconPath = getProgramIconPath(name, false);
                        openAsMenu.Items.Add(menuItem);
                        programPathList.Add(getProgramPath(name, false));
                    }
                }
            }

            RegistryKey openWithProgidsRegkey = Registry.ClassesRoot.OpenSubKey(extension + "\\OpenWithProgids");

            if (openWithProgidsRegkey != null)
            {
                string[] openWithProgidsNames = openWithProgidsRegkey.GetValueNames();
                foreach (string name in openWithProgidsNames)
                {
                    if (!programPathList.Contains(getProgramPath(name, true)))
                    {
                        // A ProgID needs its own shell\open\command key to be offered.
                        if (hasClassesRootKey(name + "\\shell\\open\\command"))
                        {
                            RingMenuItem menuItem = new RingMenuItem();
                            menuItem.Label = getProgramName(getProgramPath(name, true));
                            menuItem.MethodName = "OpenAsIndicateProgramByID";
                            menuItem.Value = name;
                            menuItem.IconPath = getProgramIconPath(name, true);
                            openAsMenu.Items.Add(menuItem);
                            programPathList.Add(getProgramPath(name, true));
                        }
                    }
                }
            }

            RegistryKey FileExtOpenWithListRegkey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\FileExts\\" + extension + "\\OpenWithList");
            if (FileExtOpenWithListRegkey != null)
            {
                // In this per-user key the value names are only slots and each value's data is the
                // executable name.
                string[] FileExtOpenWithListNames = FileExtOpenWithListRegkey.GetValueNames();
                foreach (string formalname in FileExtOpenWithListNames)
                {
                    // MRUList holds the order of the slots rather than a program, so it is not
                    // turned into an item.
                    if (formalname != "MRUList")
                    {
                        string name = FileExtOpenWithListRegkey.GetValue(formalname).ToString();
                        if (!programPathList.Contains(getProgramPath(name, false)))
                        {
                            // This source only requires the application's shell key, a looser test
                            // than the open\command check used for HKCR.
                            if (hasClassesRootKey("Applications\\" + name + "\\shell"))
                            {
                                RingMenuItem menuItem = new RingMenuItem();
                                menuItem.Label = getProgramName(getProgramPath(name, false));
                                menuItem.MethodName = "OpenAsIndicateProgram";
                                menuItem.Value = name;
                                menuItem.IconPath = getProgramIconPath(name, false);
                                openAsMenu.Items.Add(menuItem);
                                programPathList.Add(getProgramPath(name, false));
                            }
                        }
                    }
                }
            }

            RegistryKey FileExtOpenWithProgidsRegkey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\FileExts\\" + extension + "\\OpenWithProgids");
            if (FileExtOpenWithProgidsRegkey != null)
            {
                string[] FileExtOpenWithProgidsNames = FileExtOpenWithProgidsRegkey.GetValueNames();
                foreach (string name in FileExtOpenWithProgidsNames)
                {
                    if (!programPathList.Contains(getProgramPath(name, true)))
                    {
                        // As with the per-user list, only the ProgID's shell key has to exist
                        // here.
                        if (hasClassesRootKey(name + "\\shell"))
                        {
                            RingMenuItem menuItem = new RingMenuItem();
                            menuItem.Label = getProgramName(getProgramPath(name, true));
                            menuItem.MethodName = "OpenAsIndicateProgramByID";
                            menuItem.Value = name;
                            menuItem.IconPath = getProgramIconPath(name, true);
                            openAsMenu.Items.Add(menuItem);
                            programPathList.Add(getProgramPath(name, true));
                        }
                    }
                }
            }

            // All four keys stay open until every source has been read; each is closed only if it
            // was found.
            if (openWithListRegkey != null)
            { 
                openWithListRegkey.Close(); 
            }

            if (FileExtOpenWithListRegkey != null)
            { 
                FileExtOpenWithListRegkey.Close(); 
            }

            if (openWithProgidsRegkey != null)
            {
                openWithProgidsRegkey.Close();
            }

            if (FileExtOpenWithProgidsRegkey != null)
            {
                FileExtOpenWithProgidsRegkey.Close();
            }
        }

        /// <summary>
        /// Whether the key exists under ClassesRoot; the key opened to tell is closed again.
        /// </summary>
        private static bool hasClassesRootKey(string name)
        {
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(name))
            {
                return key != null;
            }
        }

        /// <summary>
        /// Returns the default value of HKCR AppID\programName, or programName itself when the key
        /// or its default value is missing.
        /// </summary>
        private string getProgramClassName(string programName)
        {
            RegistryKey className = Registry.ClassesRoot.OpenSubKey("AppID\\"+programName);
            if (className != null)
            {
                object objectForRead = className.GetValue("");
                if (objectForRead != null)
                {
                    string name = objectForRead.ToString();
                    className.Close();
                    return name;
                }
                className.Close();
            }
            return programName;
        }

        #endregion

        #region create new
        /// <summary>
        /// Add Create new type menu items
        /// </summary>
        /// <param name="showingMenu"></param>
        public void addCreateNew(RingMenu showingMenu)
        {
            RegistryKey regkey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\Discardable\PostSetup\ShellNew");
            if (regkey == null)
            {
                return;
            }
            string[] keys = regkey.GetValueNames();
            foreach (string key in keys)
            {
                List<string> typeList = new List<string>();
                if (key == "Classes")
                {
                    object typeForRead = regkey.GetValue("Classes");
                    // The cast requires the value to be a multi-string; any other registry type
                    // would throw here.
                    string[] types = (string[])typeForRead;
                    foreach (string item in types)
                    {
                        // Folder is left out because ShowNewMenu already adds its own Folder item;
                        // Briefcase is not offered either.
                        if (item != "Briefcase" && item != "Folder")
                        {
                                RegistryKey typeKey = Registry.ClassesRoot.OpenSubKey(item);
                                // Two-step lookup: the extension key's default value names a
                                // ProgID, and that ProgID's default value is the display label.
                                // A class missing a key or a value at either step is skipped.
                                object typeKeyValue = typeKey == null ? null : typeKey.GetValue("");
                                RegistryKey typename = typeKeyValue == null ? null : Registry.ClassesRoot.OpenSubKey(typeKeyValue.ToString());
                                object typeNameForShow = typename == null ? null : typename.GetValue("");
                                if (typename != null)
                                {
                                    typename.Close();
                                }
                                if (typeKey != null)
                                {
                                    typeKey.Close();
                                }
                                if (typeNameForShow == null)
                                {
                                    continue;
                                }

                                RingMenuItem newMenuItem = new RingMenuItem();
                                newMenuItem.Label = typeNameForShow.ToString();
                                newMenuItem.MethodName = "CreateNew";
                                newMenuItem.Value = item;
                                // May create and cache an icon file on disk the first time this
                                // type is seen.
                                newMenuItem.IconPath = getIconPath(item);
                                showingMenu.Items.Add(newMenuItem);
                        }
                    }
                }
            }
            if (regkey != null)
            {
                regkey.Close();
            }

        }

        /// <summary>
        /// Returns a cached bitmap path, IconFolderPath + fileType + ".bmp". On a miss it creates
        /// an empty file whose name ends in the type, takes the icon Windows associates with that
        /// file, and saves it as the bitmap. For example, folder "C:\icons\" and ".docx" give
        /// "C:\icons\.docx.bmp", made from the empty file "C:\icons\icon.docx". IconFolderPath is
        /// joined without a separator, so it must end with one.
        /// </summary>
        private string getIconPath(string fileType)
        {
            string currentIconFolder = ringMenuManager.IconFolderPath;
            string iconPath = currentIconFolder + fileType + ".bmp";
            if (!File.Exists(iconPath))
            {
                 File.Create(currentIconFolder + "icon" + fileType).Dispose();
                 using (System.Drawing.Icon iconForMenu = System.Drawing.Icon.ExtractAssociatedIcon(currentIconFolder + "icon" + fileType))
                 using (System.Drawing.Bitmap tempBitmap = iconForMenu.ToBitmap())
                 {
                     tempBitmap.Save(iconPath);
                 }
            }
            return iconPath;
        }


        /// <summary>
        /// Creates a file of the chosen type in CurrentFolderPath. It repeats the two-step label
        /// lookup from addCreateNew, but missing keys throw here instead of being skipped. It then
        /// reads the ShellNew FileName value and either copies that template or writes an empty
        /// file.
        /// </summary>
        public void CreateNew(Object sender, System.Windows.RoutedEventArgs e)
        {
            RingMenuItem itemSelected = sender as RingMenuItem;
            string item = itemSelected.Value;
            RegistryKey itemkey = Registry.ClassesRoot.OpenSubKey(item);
            string typeKeyValue = itemkey.GetValue("").ToString();
            RegistryKey typename = Registry.ClassesRoot.OpenSubKey(typeKeyValue);
            string typeNameForShow = typename.GetValue("").ToString();
            typename.Close();
            itemkey.Close();

            RegistryKey CurrentkeyUnderClasses = getShellNewKey(Registry.ClassesRoot.OpenSubKey(item));
            // When FileName is set it names a template to copy; when absent the new file starts
            // empty.
            string iFileName = (string)CurrentkeyUnderClasses.GetValue("FileName"); // the FileName Name maybe that is nessesary to be Copy (for example Word Document)
            // The target name is built from the current folder, the type's display label and the
            // class name.
            string targetName = getTargetPath(ringMenuManager.CurrentFolderPath, typeNameForShow,item);
            if (iFileName != null)
            {
                // A colon marks a drive-qualified path, so the value is used as given.
                if (iFileName.Contains(@":"))
                {
                    File.Copy(iFileName, targetName);
                }
                else // another sample : C:\Windows\ShellNew
                {
                    // A bare name is first looked up in the user's Templates folder.
                    string shellNewDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Templates);
                    if (File.Exists(shellNewDirectory + "\\" + iFileName))
                    {
                        File.Copy(shellNewDirectory + "\\" + iFileName, targetName);
                    }
                    else
                    {
                        string windowShellNewDirectory = Environment.GetFolderPath(Environment.SpecialFolder.System);
                        // Takes the parent of the system folder; for example "C:\Windows\system32"
                        // becomes "C:\Windows", and the template is then read from
                        // "C:\Windows\SHELLNEW".
                        windowShellNewDirectory = windowShellNewDirectory.Remove(windowShellNewDirectory.LastIndexOf("\\"));
                        shellNewDirectory = windowShellNewDirectory + "\\SHELLNEW";
                        File.Copy(shellNewDirectory + "\\" + iFileName, targetName);
                    }
                }
            }
            else
            {
                // A zero-length array yields a zero-byte file, the result for types that register
                // no template.
                byte[] emptyByteArray = new byte[0];
                File.WriteAllBytes(targetName, emptyByteArray);
            }
            // File.Copy carries the template's attributes over, so a read-only template would give
            // a read-only new file; the flag is cleared and other attributes are kept.
            if ((File.GetAttributes(targetName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                FileAttributes attribute1 = File.GetAttributes(targetName);
                attribute1 &= ~FileAttributes.ReadOnly;
                File.SetAttributes(targetName, attribute1);
            }
            if (CurrentkeyUnderClasses != null)
            {
                CurrentkeyUnderClasses.Close();
            }
        }
        #endregion

        /// <summary>
        /// Sends verb, parsed as an integer command id, as WM_COMMAND (273). A non-numeric verb
        /// makes int.Parse throw. Task menus post to the Shell_TrayWnd window. Other hosts post to
        /// a child view found by enumeration, or to the main window when none matches.
        /// </summary>
        public override void WMCommand(string verb)
        {
            int wparam;
            if (ringMenuManager.IsTaskMenu)
            {
                wparam = System.Int32.Parse(verb);
                int hwnd = Win32Helper.FindWindow("Shell_TrayWnd", "");
                Win32Helper.PostMessage(hwnd, 273, wparam, 0);
            }
            else
            {
                // Cleared because the field outlives each call; without it a handle found for an
                // earlier window could receive this command.
                handleWindowDef = 0;
                System.Text.StringBuilder sb = new System.Text.StringBuilder(256);
                Win32Helper.GetClassName(ringMenuManager.mainWindowHandle, sb, sb.Capacity);
                string classname = sb.ToString();
                // Explorer windows are searched for their ShellTabWindowClass child, and any other
                // host, such as the desktop, for SHELLDLL_DefView.
                if (classname == "CabinetWClass")
                {
                    checkClassName = "ShellTabWindowClass";
                }
                else
                {
                    checkClassName = "SHELLDLL_DefView";
                }
                wparam = int.Parse(verb);
                // The delegate is held in a local for the whole synchronous enumeration, which
                // calls back into WindowEnumProc.
                WindowEnumDelegate delEnum = new WindowEnumDelegate(WindowEnumProc);
                EnumChildWindows(ringMenuManager.mainWindowHandle, delEnum, 0);
                if (handleWindowDef != 0)
                {
                    Win32Helper.PostMessage(handleWindowDef, 273, wparam, 0);
                }
                else
                {
                    Win32Helper.PostMessage(ringMenuManager.mainWindowHandle, 273, wparam, 0); //for the background menu
                }
                // Returns focus to the window the ring menu acted on.
                Win32Helper.SetForegroundWindow(ringMenuManager.mainWindowHandle);
            }
        }


        /// <summary>
        /// Menu click entry point; the clicked item's Value carries the numeric command id as text.
        /// </summary>
        public override void WMCommand(object sender, System.Windows.RoutedEventArgs e)
        {
            RingMenuItem itemSelected = sender as RingMenuItem;
            string verb = itemSelected.Value;
            WMCommand(verb);
        }

        /// <summary>
        /// Called once per child window by EnumChildWindows. It always returns nonzero so
        /// enumeration never stops early, which means the last matching child in enumeration order
        /// wins and ends up in handleWindowDef.
        /// </summary>
        public int WindowEnumProc(int hwnd, int lParam)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(256);
            // The class name match below is an exact, case-sensitive string comparison against
            // checkClassName.
            Win32Helper.GetClassName(hwnd, sb, 256);
            string classname = sb.ToString();
            if (classname == checkClassName)
            {  
                handleWindowDef = hwnd;
            }
            return 1;
        }

    }
}
