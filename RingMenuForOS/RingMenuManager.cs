using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Threading;
using System.Xml;
using ProjectRingMenu;
using UnsafeAssembly;

namespace RingMenuForOS
{
    /// <summary>
    /// Takes the right-clicks over the taskbar, the desktop and Explorer windows, reads that
    /// place's context (window, selection, taskbar button) and shows the ring menu of its
    /// commands at the cursor. ShellCommandForVista runs the commands with this context.
    /// </summary>
    public class RingMenuManager : IDisposable
    {
        private static readonly string[] taskButtonMenuNames = { "CascadeWindows", "TileWindowsVertical", "TileWindowsHorizontal", "MinimumWindows", "CloseWindows" };
        private static readonly string[] taskBackgroundMenuNames = { "CascadeWindows", "TileWindowsVertical", "TileWindowsHorizontal", "ShowPropertiesDialog" };
        private static readonly string[] backgroundMenuNames = { "WMCommandRefresh", "WMCommandPaste", "WMCommandPasteShortcut", "ShowNewMenu", "ShowPropertiesDialog" };

        // ShellWindows.FindWindowSW: the desktop window, returned with its IDispatch.
        private const int SWC_DESKTOP = 8;
        private const int SWFO_NEEDDISPATCH = 1;

        internal RingMenu ringMenu;
        /// <summary>
        /// Top-level window under the cursor at the right-click.
        /// </summary>
        internal int mainWindowHandle;

        private Skin skin;
        private MouseHook mouseHook;
        private Dispatcher dispatcher;
        private RingMenuItem selectedItem;

        public System.Windows.Point CurrentPoint { get; private set; }
        public bool IsTaskMenu { get; private set; }
        public bool IsTaskMenuBackground { get; private set; }
        /// <summary>
        /// Index of the taskbar group button under the cursor, -1 for none.
        /// </summary>
        public int CurrentToolBarIndex { get; private set; }
        /// <summary>
        /// True when nothing is selected; SelectedFilePathList then holds the folder itself.
        /// </summary>
        public bool IsBackgroundMenu { get; private set; }
        public string CurrentFolderPath { get; private set; }
        public List<string> SelectedFilePathList { get; private set; }
        /// <summary>
        /// Writable folder for the icons cached from programs; ends with a separator.
        /// </summary>
        public string IconFolderPath { get; private set; }

        public System.Resources.ResourceManager ResourceManager
        {
            get { return Properties.Resources.ResourceManager; }
        }

        /// <summary>
        /// Loads the skin the settings name, builds the ring menu whose items run
        /// ShellCommandForVista's methods and starts watching the mouse.
        /// </summary>
        public RingMenuManager(XmlDocument settingDocument)
        {
            string skinPath = settingDocument.SelectSingleNode("setting/skin").Attributes["path"].Value;
            skin = Skin.GetSkin(skinPath, true);

            ringMenu = new RingMenu();
            ringMenu.SourceObject = new ShellCommandForVista(this);
            ringMenu.Showing += new RingMenu.ShowingRingMenuEventHandler(this.ringMenu_Showing);
            ringMenu.PreviewButtonAction += new RingMenu.PreviewButtonActionEventHandler(this.ringMenu_PreviewButtonAction);
            ringMenu.SelectionRingMenuChanged += new SelectionRingMenuChangedEventHandler(this.ringMenu_SelectionRingMenuChanged);
            if (skin != null)
            {
                // Relative icon paths of the skin's items are read from the skin's folder.
                ringMenu.RelatedSourceLocation = Path.GetFullPath(Path.GetDirectoryName(skinPath));
            }

            CurrentFolderPath = "";
            SelectedFilePathList = new List<string>();
            CurrentToolBarIndex = -1;
            IconFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RingMenu", "icon") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(IconFolderPath);

            dispatcher = Dispatcher.CurrentDispatcher;
            mouseHook = new MouseHook();
            mouseHook.MouseHooked += this.mouseHook_MouseHooked;
        }

        public void Dispose()
        {
            mouseHook.Dispose();
        }

        /// <summary>
        /// The skin's item of that name; without one, an item that runs the verb through the
        /// shell's context menu.
        /// </summary>
        public RingMenuItem GetRingMenuItemFromVerb(string verb)
        {
            RingMenuItem item;
            if (skin != null && skin.cacheRingMenuItemDictionary.TryGetValue(verb, out item))
            {
                return item;
            }
            item = new RingMenuItem();
            item.Label = verb;
            item.Value = verb;
            item.MethodName = "invokeCommandForShellWithIContextMenu";
            return item;
        }

        /// <summary>
        /// The parents' values and the verb joined with "/", e.g. "New/Folder"; the verb alone at
        /// the top level.
        /// </summary>
        public string getVerbIncludedParentMenuString(string verb, RingMenuItem parent)
        {
            string result = verb;
            for (RingMenuItem item = parent; item != null; item = item.ParentMenuItem)
            {
                result = item.Value + "/" + result;
            }
            return result;
        }

        /// <summary>
        /// Applies the settings to the menu being shown.
        /// </summary>
        internal void ringMenu_Showing(object sender, EventArgs e)
        {
            SettingContainer.setting.setRingMenuParam((RingMenu)sender);
        }

        internal void ringMenu_PreviewButtonAction(object sender, EventArgs e)
        {
            SoundSetting sound = selectedItem == null ? null : selectedItem.Tag as SoundSetting;
            if (sound != null)
            {
                playSound(sound.ActionWaveSound);
            }
        }

        private void ringMenu_SelectionRingMenuChanged(object sender, SelectionRingMenuChangedEventArgs e)
        {
            selectedItem = e.newItem;
            SoundSetting sound = selectedItem.Tag as SoundSetting;
            if (sound != null)
            {
                playSound(sound.EnterWaveSound);
            }
        }

        private void playSound(string fileName)
        {
            if (skin != null && !string.IsNullOrEmpty(fileName))
            {
                new System.Media.SoundPlayer(skin.SkinDirectoryPath + fileName).Play();
            }
        }

        /// <summary>
        /// While no ring menu is open, a right button down and up over the taskbar, the desktop or
        /// an Explorer window are swallowed, and the up shows the ring menu.
        /// </summary>
        private void mouseHook_MouseHooked(object sender, MouseHookedEventArgs e)
        {
            if (RingMenuStaticBridge.RingMenuBase != null && RingMenuStaticBridge.RingMenuBase.IsOpen)
            {
                return;
            }
            if (e.Message != ProjectRingMenu.MouseMessage.RDown && e.Message != ProjectRingMenu.MouseMessage.RUp)
            {
                return;
            }
            int window = Win32Helper.GetAncestor(Win32Helper.WindowFromPoint(new ShellAPI.POINT(e.Point.X, e.Point.Y)), Win32Helper.GA_ROOT);
            StringBuilder className = new StringBuilder(256);
            Win32Helper.GetClassName(window, className, className.Capacity);
            string name = className.ToString();
            if (name != "Shell_TrayWnd" && name != "Progman" && name != "WorkerW" && name != "CabinetWClass")
            {
                return;
            }
            e.Cancel = true;
            if (e.Message == ProjectRingMenu.MouseMessage.RUp)
            {
                System.Drawing.Point point = e.Point;
                // A hook has to return at once, so the context is read after it.
                dispatcher.BeginInvoke(new Action(() => this.showRingMenu(window, name, point)));
            }
        }

        private void showRingMenu(int window, string className, System.Drawing.Point point)
        {
            mainWindowHandle = window;
            CurrentPoint = new System.Windows.Point(point.X, point.Y);
            IsTaskMenu = className == "Shell_TrayWnd";
            CurrentToolBarIndex = IsTaskMenu ? getToolBarIndex(point) : -1;
            IsTaskMenuBackground = IsTaskMenu && CurrentToolBarIndex == -1;
            IsBackgroundMenu = false;
            CurrentFolderPath = "";
            SelectedFilePathList = new List<string>();

            ringMenu.Items.Clear();
            if (IsTaskMenu)
            {
                addItems(IsTaskMenuBackground ? taskBackgroundMenuNames : taskButtonMenuNames);
            }
            else
            {
                bool isDesktop = className != "CabinetWClass";
                readShellSelection(isDesktop);
                if (IsBackgroundMenu)
                {
                    addItems(backgroundMenuNames);
                    if (isDesktop)
                    {
                        ringMenu.Items.Add(GetRingMenuItemFromVerb("ShowPersonalize"));
                    }
                }
                else
                {
                    addSelectionItems();
                }
            }
            ringMenu.showRingMenu(CurrentPoint);
        }

        private void addItems(string[] names)
        {
            foreach (string name in names)
            {
                ringMenu.Items.Add(GetRingMenuItemFromVerb(name));
            }
        }

        /// <summary>
        /// The group button of the taskbar under point: the button there, or the group header
        /// before it when it is a window's button. -1 when there is none.
        /// </summary>
        private int getToolBarIndex(System.Drawing.Point point)
        {
            IntPtr toolbar = new IntPtr(Win32Helper.GetToolbarWindowHandle());
            ShellAPI.POINT client = new ShellAPI.POINT(point.X, point.Y);
            Win32Helper.ScreenToClient(toolbar.ToInt32(), ref client);
            int index = Unsafe.HitTestTBButton(toolbar, client.x, client.y);
            TBBUTTON button = new TBBUTTON();
            string text = string.Empty;
            IntPtr buttonWindow = IntPtr.Zero;
            while (index > 0 && Unsafe.GetTBButton(toolbar, index, ref button, ref text, ref buttonWindow) && buttonWindow != IntPtr.Zero)
            {
                index--;
            }
            return index;
        }

        /// <summary>
        /// Reads the folder and the selected items of the window under the cursor from the
        /// shell's window list.
        /// </summary>
        private void readShellSelection(bool isDesktop)
        {
            dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("Shell.Application"));
            dynamic shellWindows = shell.Windows();
            dynamic view = null;
            if (isDesktop)
            {
                object location = 0;
                object root = null;
                int hwnd;
                view = shellWindows.FindWindowSW(ref location, ref root, SWC_DESKTOP, out hwnd, SWFO_NEEDDISPATCH);
            }
            else
            {
                foreach (dynamic window in shellWindows)
                {
                    if (Convert.ToInt64(window.HWND) == mainWindowHandle)
                    {
                        view = window;
                        break;
                    }
                }
            }
            if (view != null)
            {
                CurrentFolderPath = view.Document.Folder.Self.Path;
                foreach (dynamic item in view.Document.SelectedItems())
                {
                    SelectedFilePathList.Add((string)item.Path);
                }
            }
            if (SelectedFilePathList.Count == 0)
            {
                IsBackgroundMenu = true;
                SelectedFilePathList.Add(CurrentFolderPath);
            }
        }

        /// <summary>
        /// One item per entry of the selection's real context menu: the skin's item of the
        /// entry's verb, else of its label, else (ShowUnknownMenu) a new item that runs the entry.
        /// </summary>
        private void addSelectionItems()
        {
            List<string> labels = ShellCommandBase.GetContextMenuStringList(SelectedFilePathList[0], false);
            for (int i = 0; i < labels.Count; i++)
            {
                string label = labels[i];
                if (label == "")
                {
                    continue;
                }
                string verb = IContextMenuHelper.GetIContextMenuCommandString(SelectedFilePathList, false, i);
                string name;
                RingMenuItem item;
                if (skin != null && skin.cacheRingMenuItemDictionary.TryGetValue(verb, out item))
                {
                    setMethodIfNone(item, "invokeCommandForShellWithIContextMenu", verb);
                }
                else if (skin != null && skin.cacheMenuLabel.TryGetValue(label, out name))
                {
                    item = skin.cacheRingMenuItemDictionary[name];
                    setMethodIfNone(item, "invokeCommandForShell", label);
                }
                else if (SettingContainer.setting.ShowUnknownMenu)
                {
                    item = new RingMenuItem();
                    item.Label = label;
                    setMethodIfNone(item, "invokeCommandForShell", label);
                }
                else
                {
                    continue;
                }
                ringMenu.Items.Add(item);
            }
        }

        /// <summary>
        /// An item without a link of its own runs the context menu entry.
        /// </summary>
        private static void setMethodIfNone(RingMenuItem item, string methodName, string value)
        {
            if (item.MethodName == "")
            {
                item.MethodName = methodName;
                item.Value = value;
            }
        }
    }
}
