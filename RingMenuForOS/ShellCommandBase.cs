/*
 * Carries out ring menu actions against the Windows shell and desktop. Most public handlers take a
 * RingMenuItem sender and turn its Value string into one of several actions: a posted window
 * message, simulated keystrokes, a process start, a ShellExecuteEx call, or a context menu command
 * invoked through COM. Shared state comes from ringMenuManager, which supplies the selected paths,
 * the main window handle, the toolbar index, the pointer position and the background flags.
 * Context menu commands are found by filling a popup menu with QueryContextMenu and locating the
 * entry by its slash-joined label path or by its canonical verb. The entry is then invoked by
 * offset. Registry helpers find program paths, names and ShellNew keys, and the Send To ring menu
 * is filled from the user's SendTo folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.ComponentModel;
using System.Threading;
using System.Diagnostics;
using System.Windows;
using ProjectRingMenu;
using UnsafeAssembly;

namespace RingMenuForOS
{
    /// <summary>
    /// Ring menu items lead to the handlers here. Most handlers read their target window, selection
    /// and position from ringMenuManager, so an instance built with the parameterless constructor
    /// can only use the members that never touch it.
    /// </summary>
    public class ShellCommandBase
    {
        /// <summary>
        /// Shared state source for almost every handler. It is null after the parameterless
        /// constructor, and any handler that reads it then throws NullReferenceException.
        /// </summary>
        internal RingMenuManager ringMenuManager = null;

        /// <summary>
        /// Filled by addSendToMenu with one item per file in the SendTo folder; items are only ever
        /// appended.
        /// </summary>
        internal RingMenu sendMenu;
        internal RingMenu newMenu;
        /// <summary>
        /// Cleared and refilled through addMenuOpenAs on every ShowOpenAsMenu call.
        /// </summary>
        internal RingMenu openAsMenu;

        /// <summary>
        /// Creates the three sub-menus and routes their preview and showing events to the manager,
        /// so they behave like the root ring menu. Each is set up on its first showing.
        /// </summary>
        public ShellCommandBase(RingMenuManager _ringMenuManager)
        {
            ringMenuManager = _ringMenuManager;
            sendMenu = new RingMenu();
            newMenu = new RingMenu();
            openAsMenu = new RingMenu();

            // Creating these delegates reads ringMenuManager, so a null manager throws here,
            // before any menu is shown.
            sendMenu.PreviewButtonAction += new RingMenu.PreviewButtonActionEventHandler(ringMenuManager.ringMenu_PreviewButtonAction);
            newMenu.PreviewButtonAction += new RingMenu.PreviewButtonActionEventHandler(ringMenuManager.ringMenu_PreviewButtonAction);
            openAsMenu.PreviewButtonAction += new RingMenu.PreviewButtonActionEventHandler(ringMenuManager.ringMenu_PreviewButtonAction);

            sendMenu.Showing += new RingMenu.ShowingRingMenuEventHandler(ringMenuManager.ringMenu_Showing);
            newMenu.Showing += new RingMenu.ShowingRingMenuEventHandler(ringMenuManager.ringMenu_Showing);
            openAsMenu.Showing += new RingMenu.ShowingRingMenuEventHandler(ringMenuManager.ringMenu_Showing);
        }

        /// <summary>
        /// Leaves ringMenuManager and all three menus null. Only members that touch neither are
        /// usable, such as shellExecute, getTargetPath, getShellNewKey, getProgramPath and the
        /// static helpers.
        /// </summary>
        public ShellCommandBase()
        {
        }

        /// <summary>
        /// Callers pass a decimal command id as text, either a literal or an enum value converted
        /// with ToString. The body here is empty, so the arrange, paste and refresh handlers that
        /// route through it do nothing unless it is overridden.
        /// </summary>
        public virtual void WMCommand(string verb)
        {

        }
        /// <summary>
        /// Event-handler form with an empty virtual body; nothing in this class calls it.
        /// </summary>
        public virtual void WMCommand(Object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Called by ShowOpenAsMenu with the first selected path, after the items are cleared and
        /// before the menu is shown. With this empty body the Open With menu appears with no items.
        /// </summary>
        internal virtual void addMenuOpenAs(String filePath)
        {
        }

        //ごみ箱から元に戻す
        public void ReturnFromRecycleBox(Object sender, RoutedEventArgs e)
        {
            // The key sending and its sleeps run on a worker thread, so the UI thread that raised
            // the click is not blocked while they run.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(returnBackgroundWorker_DoWork);
            worker.RunWorkerAsync();
        }
        void returnBackgroundWorker_DoWork(object sender,
            DoWorkEventArgs e)
        {
            // The pause and both foreground calls put the main window in front first, because
            // SendKeys types into whichever window currently has the keyboard focus.
            System.Threading.Thread.Sleep(50);
            Win32Helper.SetForegroundWindow(ringMenuManager.mainWindowHandle);
            Win32Helper.BringWindowToTop(new IntPtr(ringMenuManager.mainWindowHandle));
            SendKeys.SendWait("%F"); //alt+Fキー送信
            // A short gap between the two sends gives the menu opened by the first keystroke time
            // to appear before the next key arrives.
            System.Threading.Thread.Sleep(5);
            SendKeys.SendWait("E"); //Eキー送信　※ファイル直下のメニュー
        }

        //アクティブディスクトップ
        public void DreamScene(Object sender, RoutedEventArgs e)
        {
            RingMenuItem ringMenuItem = sender as RingMenuItem;
            // sender as RingMenuItem yields null for any other sender, which makes this line
            // throw. Value must be a decimal integer, or int.Parse throws FormatException.
            int value = int.Parse(ringMenuItem.Value);

            int DreamSceneHandle = Win32Helper.FindWindow("DreamSceneNotificationWindow", null);
            // The parsed number is posted as wParam of message 0x321 with lParam 0. If FindWindow
            // found nothing, the handle is 0.
            Win32Helper.PostMessage(DreamSceneHandle, 0x321, value, 0);
        }

        //指定したキーを送信する
        public void SendKeysForShell(Object sender, RoutedEventArgs e)
        {
            RingMenuItem ringMenuItem = sender as RingMenuItem;
            String value = ringMenuItem.Value;

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(sendKeyBackgroundWorker_DoWork);
            // Value is handed to the worker as its argument, so the background thread never
            // touches the menu item itself.
            worker.RunWorkerAsync(value);
        }
        void sendKeyBackgroundWorker_DoWork(object sender,
            DoWorkEventArgs e)
        {
            System.Threading.Thread.Sleep(50);
            Win32Helper.SetForegroundWindow(ringMenuManager.mainWindowHandle);
            Win32Helper.BringWindowToTop(new IntPtr(ringMenuManager.mainWindowHandle));
            // e.Argument is the Value string from SendKeysForShell and is sent as a SendKeys
            // pattern, so braces, plus, caret and percent signs keep their SendKeys meanings.
            SendKeys.SendWait(e.Argument.ToString()); //アルファベットキー送信
        }

        //タスクトレーのWMCommandを送信する
        public void WMCommandToTaskWnd(object sender, RoutedEventArgs e)
        {
            RingMenuItem ringMenuItem = sender as RingMenuItem;

            int taskWndHandle = Win32Helper.FindWindow("Shell_TrayWnd", "");
            // Value is parsed as a decimal integer and posted as wParam of message 0x0111 to the
            // top-level window of class Shell_TrayWnd. FindWindow is called with an empty title,
            // not null.
            Win32Helper.PostMessage(taskWndHandle, 0x0111, int.Parse(ringMenuItem.Value), 0);
        }

        //整列
        public void CascadeWindows(Object sender, RoutedEventArgs e)
        {
            // When the manager reports a task menu background, a command id goes to WMCommand and
            // the toolbar group is not touched. The two tile handlers below follow the same
            // pattern with their own ids.
            if (ringMenuManager.IsTaskMenuBackground)
            {
                //デスクトップ　左クリックメニューでのウィンドウ整列 元に戻す
                WMCommand("403");
                return;
            }

            // Otherwise the windows acted on are those of the toolbar button group that follows
            // the manager's current toolbar index.
            CascadeWindows(ringMenuManager.CurrentToolBarIndex);
        }
        /// <summary>
        /// Raises each collected window in list order with a 10 ms gap, waits 100 ms, then cascades
        /// only those windows. An empty group still reaches the final call with a count of 0.
        /// </summary>
        private void CascadeWindows(int toolBarIndex)
        {
            List<IntPtr> windowHandleList = getWindowHandleListFromToolBarIndex(toolBarIndex);

            foreach (IntPtr window in windowHandleList)
            {
                Win32Helper.BringWindowToTop(window);
                System.Threading.Thread.Sleep(10);
            }
            System.Threading.Thread.Sleep(100);
            // The parent is the desktop (zero handle), the flags are 0 and there is no bounding
            // rectangle. The count and array limit the cascade to the collected handles.
            Win32Helper.CascadeWindows(IntPtr.Zero, 0, IntPtr.Zero, (uint)windowHandleList.Count, windowHandleList.ToArray());
        }

        //上下位置で整列
        public void TileWindowsVertical(Object sender, RoutedEventArgs e)
        {
            if (ringMenuManager.IsTaskMenuBackground)
            {
                //デスクトップ　左クリックメニューでのウィンドウ整列 元に戻す
                WMCommand("405");
                return;
            }

            TileWindowsVertical(ringMenuManager.CurrentToolBarIndex);
        }
        /// <summary>
        /// Sends each collected window system command 0xF120 and then tiles them together. The
        /// difference from TileWindowsHorizontal, apart from the WMCommand id, is the tiling flag:
        /// 0 here and 1 there.
        /// </summary>
        private void TileWindowsVertical(int toolBarIndex)
        {
            List<IntPtr> windowHandleList = getWindowHandleListFromToolBarIndex(toolBarIndex);
            foreach (IntPtr window in windowHandleList)
            {
                // PostMessage queues the command and returns immediately. The 100 ms sleep after
                // the loop is what gives the windows time to process it before TileWindows
                // arranges them.
                WMSysCommand(window.ToInt32(), 0xF120);
            }
            System.Threading.Thread.Sleep(100);
            Win32Helper.TileWindows(IntPtr.Zero, 0, IntPtr.Zero, (uint)windowHandleList.Count, windowHandleList.ToArray());
        }

        //左右位置で整列
        public void TileWindowsHorizontal(Object sender, RoutedEventArgs e)
        {
            if (ringMenuManager.IsTaskMenuBackground)
            {
                //デスクトップ　左クリックメニューでのウィンドウ整列 元に戻す
                WMCommand("404");
                return;
            }

            TileWindowsHorizontal(ringMenuManager.CurrentToolBarIndex);
        }
        private void TileWindowsHorizontal(int toolBarIndex)
        {
            List<IntPtr> windowHandleList = getWindowHandleListFromToolBarIndex(toolBarIndex);
            foreach (IntPtr window in windowHandleList)
            {
                WMSysCommand(window.ToInt32(), 0xF120);
            }
            System.Threading.Thread.Sleep(100);
            // Flag 1, where the vertical method passes 0; the other arguments match the cascade
            // call.
            Win32Helper.TileWindows(IntPtr.Zero, 1, IntPtr.Zero, (uint)windowHandleList.Count, windowHandleList.ToArray());
        }

        //ウィンドウを閉じる
        public void CloseWindows(Object sender, RoutedEventArgs e)
        {
            CloseWindows(ringMenuManager.CurrentToolBarIndex);
        }
        /// <summary>
        /// Posts system command 0xF060 to every window in the current toolbar group. The method
        /// returns before any window has handled the message.
        /// </summary>
        private void CloseWindows(int toolBarIndex)
        {
            List<IntPtr> windowHandleList = getWindowHandleListFromToolBarIndex(toolBarIndex);
            foreach (IntPtr window in windowHandleList)
            {
                WMSysCommand(window.ToInt32(), 0xF060);
            }
        }

        //最小化
        public void MinimumWindows(Object sender, RoutedEventArgs e)
        {
            MinimumWindows(ringMenuManager.CurrentToolBarIndex);
        }
        /// <summary>
        /// Posts system command 0xf020 to every window in the current toolbar group; like
        /// CloseWindows, it does not wait.
        /// </summary>
        private void MinimumWindows(int toolBarIndex)
        {
            List<IntPtr> windowHandleList = getWindowHandleListFromToolBarIndex(toolBarIndex);
            foreach (IntPtr window in windowHandleList)
            {
                WMSysCommand(window.ToInt32(), 0xf020);
            }
        }

        /// <summary>
        /// Scans taskbar toolbar buttons starting just after ringMenuManager.CurrentToolBarIndex
        /// and collects the window handle tied to each button. It stops at the first readable
        /// button with no window handle, which marks the next group. Buttons that cannot be read
        /// are skipped without ending the scan. Example: with current index 4, buttons 5 and 6
        /// carry windows and button 7 has none, so the list holds two handles. Buttons 8 and later
        /// are never read.
        /// </summary>
        private List<IntPtr> getWindowHandleListFromToolBarIndex(int toolBarIndex)
        {
            int toolbarHandle = Win32Helper.GetToolbarWindowHandle();
            int currentToolBarIndex = ringMenuManager.CurrentToolBarIndex;

            // The button count bounds the loop, so reaching the last button also ends the scan
            // when no group break was found.
            int buttonCount = Win32Helper.SendMessage(toolbarHandle, (uint)Win32Helper.WindowMessages.TB_BUTTONCOUNT, 0, 0);
            bool isNextGroup = false;

            List<IntPtr> windowHandleList = new List<IntPtr>();
            for (int i = currentToolBarIndex + 1; (i < buttonCount && isNextGroup == false); i++)
            {
                TBBUTTON tbButton = new TBBUTTON();
                string text = string.Empty;
                IntPtr windowHandle = new IntPtr();

                // Fills the button struct, its text and the window handle the button stands for;
                // only the handle is used below.
                Boolean result = Unsafe.GetTBButton(new IntPtr(toolbarHandle), i, ref tbButton, ref text, ref windowHandle);

                if (result)
                {
                    if (windowHandle != IntPtr.Zero)
                    {
                        windowHandleList.Add(windowHandle);
                    }
                    else
                    {
                        // A readable button without a window ends the group. The loop condition
                        // sees the flag on its next check, and this button is not added.
                        isNextGroup = true;
                    }
                }
            }

            return windowHandleList;
        }

        //デスクトップで右クリックメニューを使ってShellを実行する
        public void invokeCommandForShellInDesktop(String cmd, Boolean isUsingGetCommandStringWithIContextMenu)
        {
            // Invokes cmd from the desktop background's context menu. The desktop IShellFolder
            // gives a view object, and the view gives the background IContextMenu. That menu is
            // built into a new popup menu, searched for cmd, and invoked by offset at the
            // manager's current point.
            IntPtr desktopFolderPtr = new IntPtr();
            // The out value is the desktop IShellFolder interface pointer. It is released in
            // finally like the other interface pointers.
            Win32Helper.SHGetDesktopFolder(out desktopFolderPtr);
            IShellFolder desktopShellFolder = (IShellFolder)Marshal.GetTypedObjectForIUnknown(desktopFolderPtr, typeof(IShellFolder));

            IntPtr shellViewObj;
            // A view object is created for the desktop folder. Its background item object is the
            // one that supplies the menu for empty desktop space.
            desktopShellFolder.CreateViewObject(IntPtr.Zero, ref ShellAPI.IID_IShellView, out shellViewObj);
            IShellView shellView = (IShellView)Marshal.GetTypedObjectForIUnknown(shellViewObj, typeof(IShellView));

            IntPtr cmPunk;
            IContextMenu icm;

            //ContextMenuを取得する
            int hMenu = Win32Helper.CreatePopupMenu();
            // SVGIO_BACKGROUND asks for the menu of the view background, not the menu of any
            // selected item.
            shellView.GetItemObject(tagSVGIO.SVGIO_BACKGROUND, ref ShellAPI.IID_IContextMenu, out cmPunk);
            icm = (IContextMenu)Marshal.GetTypedObjectForIUnknown(cmPunk, typeof(IContextMenu));

            try
            {
                // Shell items are inserted at position 0 with command ids 1 to 30000. The id found
                // later minus 1 is therefore the offset InvokeCommand expects: an item given id 18
                // is invoked as offset 17. Holding Shift at this moment adds the extended verbs.
                icm.QueryContextMenu(new IntPtr(hMenu),
                    0,
                    (uint)1,
                    (uint)30000,
                    ShellAPI.CMF.CMF_EXPLORE | ShellAPI.CMF.CMF_CANRENAME | (Control.ModifierKeys.HasFlag(Keys.Shift) ? ShellAPI.CMF.CMF_EXTENDEDVERBS : 0));

                int originalMenuId;
                // The flag picks the lookup. True matches cmd against canonical verbs through the
                // IContextMenu; false matches it against the slash-joined labels of the built
                // menu.
                if (isUsingGetCommandStringWithIContextMenu)
                {
                    originalMenuId = getOriginalMenuIdFromVerb(cmd, icm);
                }
                else
                {
                    originalMenuId = getOriginalMenuId(cmd, hMenu, "");
                }
                // Real ids start at 1, so 0 can only mean that neither lookup found cmd; in that
                // case nothing is invoked. The invoke passes a namespace string as the directory
                // and the current point cut to whole pixels.
                if (originalMenuId != 0)
                {
                    //メニューをクリック
                    InvokeCommand(icm, (uint)(originalMenuId - 1), "::{450d8fba-ad25-11d0-98a8-0800361b1103}", new System.Drawing.Point((int)ringMenuManager.CurrentPoint.X, (int)ringMenuManager.CurrentPoint.Y));
                }
            }
            catch (Exception ex)
            {
                // Any exception from building, searching or invoking the menu is shown to the user
                // in a message box instead of propagating.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            finally
            {
                // Runs whether or not the invoke succeeded. It destroys the popup menu and
                // releases each wrapper together with the raw pointer it came from.
                Win32Helper.DestroyMenu(hMenu);
                if (icm != null)
                {
                    Marshal.ReleaseComObject(icm);
                    icm = null;
                }
                if (cmPunk != IntPtr.Zero)
                {
                    Marshal.Release(cmPunk);
                    cmPunk = IntPtr.Zero;
                }
                if (desktopFolderPtr != IntPtr.Zero)
                {
                    Marshal.Release(desktopFolderPtr);
                    desktopFolderPtr = IntPtr.Zero;
                }
                if (desktopShellFolder != null)
                {
                    Marshal.ReleaseComObject(desktopShellFolder);
                    desktopShellFolder = null;
                }

                if (shellViewObj != IntPtr.Zero)
                {
                    Marshal.Release(shellViewObj);
                    shellViewObj = IntPtr.Zero;
                }
                if (shellView != null)
                {
                    Marshal.ReleaseComObject(shellView);
                    shellView = null;
                }
            }
        }

        //右クリックメニューを使ってShellを実行する
        public void invokeCommandForShell(String cmd)
        {
            // With no selected path nothing happens. The main window's class name then picks the
            // route: Progman with a background menu goes through the desktop view, and everything
            // else goes through the selected items' parent folder. Both routes look up cmd by
            // label path.
            if (ringMenuManager.SelectedFilePathList.Count > 0)
            {
                String targetPath = ringMenuManager.SelectedFilePathList[0];
                // 1024 characters is well above the 256-character limit Windows places on class
                // names.
                StringBuilder className = new StringBuilder(1024);
                Win32Helper.GetClassName(ringMenuManager.mainWindowHandle, className, className.Capacity);
                // Progman is the desktop's window class. A file selected on the desktop, with
                // IsBackgroundMenu false, still takes the folder route.
                if (className.ToString() == "Progman" && ringMenuManager.IsBackgroundMenu)
                {
                    //デスクトップ
                    invokeCommandForShellInDesktop(cmd, false);
                }
                else
                {
                    invokeCommandForShell(cmd, false);
                }
            }
        }
        public void invokeCommandForShell(Object sender, RoutedEventArgs e)
        {
            RingMenuItem ringMenuItem = sender as RingMenuItem;

            // The manager builds cmd from Value and the parent item. To match anything, it must
            // come out in the same "parent/child" label form that getOriginalMenuId assembles from
            // the menu.
            String cmd = ringMenuManager.getVerbIncludedParentMenuString(ringMenuItem.Value, ringMenuItem.ParentMenuItem);

            invokeCommandForShell(cmd);
        }
        /// <summary>
        /// Same routing as the string overload, but Value is used unchanged as a canonical verb and
        /// looked up through the IContextMenu. There is no count check here, so an empty selection
        /// throws in the folder route when the first path is read.
        /// </summary>
        public void invokeCommandForShellWithIContextMenu(Object sender, RoutedEventArgs e)
        {
            RingMenuItem ringMenuItem = sender as RingMenuItem;

            String cmd = ringMenuItem.Value;

            StringBuilder className = new StringBuilder(1024);
            Win32Helper.GetClassName(ringMenuManager.mainWindowHandle, className, className.Capacity);
            if (className.ToString() == "Progman" && ringMenuManager.IsBackgroundMenu)
            {
                //デスクトップ
                invokeCommandForShellInDesktop(cmd, true);
            }
            else
            {
                invokeCommandForShell(cmd, true);
            }
        }
        /// <summary>
        /// Builds the context menu for the selected items, or for the folder background, then finds
        /// cmd and invokes it. Id lists are relative to one parent: the first path's directory is
        /// parsed from the desktop and bound to an IShellFolder. Only file names are then parsed
        /// inside that folder, so every selected path must live in the first path's directory.
        /// </summary>
        public void invokeCommandForShell(String cmd, Boolean isUsingGetCommandStringWithIContextMenu)
        {
            IntPtr desktopFolderPtr = new IntPtr();
            Win32Helper.SHGetDesktopFolder(out desktopFolderPtr);
            IShellFolder desktopShellFolder = (IShellFolder)Marshal.GetTypedObjectForIUnknown(desktopFolderPtr, typeof(IShellFolder));

            IntPtr parentPidl = new IntPtr();
            IntPtr parentShellFolderPtr = IntPtr.Zero;
            IShellFolder parentShellFolder = null;
            IntPtr[] childPidlArray;
            // A background menu needs a single id list, for the folder named by the first path. A
            // file menu needs one list per selected path.
            if (ringMenuManager.IsBackgroundMenu)
            {
                childPidlArray = new IntPtr[1];
            }
            else
            {
                childPidlArray = new IntPtr[ringMenuManager.SelectedFilePathList.Count];
            }
            string parentFolderPath = "";

            uint length;
            uint uAttr;
            // A path starting with :: is a shell namespace name. It is parsed whole from the
            // desktop, which then also serves as the parent, so no parent id list exists to free
            // later.
            if (ringMenuManager.SelectedFilePathList[0].StartsWith("::"))
            {
                parentPidl = IntPtr.Zero;
                childPidlArray = new IntPtr[1];
                length = (uint)parentFolderPath.Length;
                uAttr = 0;
                desktopShellFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, ringMenuManager.SelectedFilePathList[0], ref length, out childPidlArray[0], ref uAttr);
                // A second desktop pointer and wrapper are taken so the finally block can release
                // parentShellFolderPtr and parentShellFolder the same way on both branches.
                Win32Helper.SHGetDesktopFolder(out parentShellFolderPtr);
                parentShellFolder = (IShellFolder)Marshal.GetTypedObjectForIUnknown(parentShellFolderPtr, typeof(IShellFolder));
            }
            else //[ファイルシステムオブジェクトのとき]
            {
                //親ディレクトリのパスを所得
                parentFolderPath = Path.GetDirectoryName(ringMenuManager.SelectedFilePathList[0]);
                // Example: for C:\ GetDirectoryName returns null, so the drive is parsed as a
                // child of the namespace item named below.
                if (parentFolderPath == null)
                {
                    parentFolderPath = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";
                }

                //親ディレクトリのIDLを所得。
                length = (uint)parentFolderPath.Length;
                uAttr = 0;
                desktopShellFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, parentFolderPath, ref length, out parentPidl, ref uAttr);

                //親IDLからShellFolderを取得
                if (desktopShellFolder.BindToObject(parentPidl, IntPtr.Zero, ref ShellAPI.IID_IShellFolder, out parentShellFolderPtr) == 0)
                {
                    // BindToObject returns 0 on success. On any other result parentShellFolder
                    // stays null, and the ParseDisplayName call on it further down throws.
                    parentShellFolder = (IShellFolder)Marshal.GetTypedObjectForIUnknown(parentShellFolderPtr, typeof(IShellFolder));
                }

                uint uAttr1 = 0;

                // A drive root has an empty file name part. The whole path, such as C:\, is then
                // parsed as the child name inside the parent item.
                string childFilePath = Path.GetFileName(ringMenuManager.SelectedFilePathList[0]);
                if (String.IsNullOrEmpty(childFilePath))
                {
                    childFilePath = ringMenuManager.SelectedFilePathList[0];
                }
                uint uLen = (uint)childFilePath.Length;

                // Only the first path is parsed here, filling the single slot childPidlArray was
                // given for background menus.
                if (ringMenuManager.IsBackgroundMenu)
                {
                    //背景メニュー。。
                    parentShellFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, childFilePath, ref uLen, out childPidlArray[0], ref uAttr1);
                }
                else
                {
                    //ファイルメニュー
                    for (uint i = 0; i < ringMenuManager.SelectedFilePathList.Count; i++)
                    {
                        // i indexes both the selection and childPidlArray, which was sized from
                        // the same count earlier in this method.
                        String filePath = ringMenuManager.SelectedFilePathList[(int)i];
                        String fileName = Path.GetFileName(filePath);
                        // Same fallback as for the first path: a name part that is empty, as for a
                        // drive root, is replaced by the full path.
                        if (fileName == "")
                        {
                            fileName = filePath;
                        }
                        //ファイル名をIDLに変換する
                        uLen = (uint)fileName.Length;
                        parentShellFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, fileName, ref uLen, out childPidlArray[i], ref uAttr1);
                    }
                }
            }

            //子ファイルのIContextMenuのアドレスを所得する。
            IntPtr cmPunk;
            IContextMenu icm;

            //ContextMenuを取得する
            int hMenu = Win32Helper.CreatePopupMenu();
            // GetIContextMenu asks the parent folder for one menu that covers all the child id
            // lists. When it returns false, the method ends without building or invoking anything.
            if (IContextMenuHelper.GetIContextMenu(parentShellFolder, childPidlArray, out cmPunk, out icm))
            {
                try
                {
                    // Same position, id range and flags as the desktop route, so the same
                    // minus-one rule turns the found id into an offset.
                    icm.QueryContextMenu(new IntPtr(hMenu),
                        0,
                        (uint)1,
                        (uint)30000,
                        ShellAPI.CMF.CMF_EXPLORE | ShellAPI.CMF.CMF_CANRENAME | (Control.ModifierKeys.HasFlag(Keys.Shift) ? ShellAPI.CMF.CMF_EXTENDEDVERBS : 0));
                    int originalMenuId;

                    //本来のメニューIDを取得する。.
                    IContextMenu2 iContextMenu2 = null;
                    IContextMenu3 iContextMenu3 = null;
                    IntPtr pContextMenu2;
                    IntPtr pContextMenu3;
                    // Each newer interface is requested from the same menu object; a pointer comes
                    // back zero when that interface is not supported.
                    Marshal.QueryInterface(cmPunk, ref ShellAPI.IID_IContextMenu2, out pContextMenu2);
                    Marshal.QueryInterface(cmPunk, ref ShellAPI.IID_IContextMenu3, out pContextMenu3);

                    try
                    {
                        // A zero pointer makes GetTypedObjectForIUnknown throw. The empty catch
                        // swallows that and leaves the corresponding wrapper null.
                        iContextMenu2 = (IContextMenu2)Marshal.GetTypedObjectForIUnknown(pContextMenu2, typeof(IContextMenu2));
                        iContextMenu3 = (IContextMenu3)Marshal.GetTypedObjectForIUnknown(pContextMenu3, typeof(IContextMenu3));
                    }
                    catch
                    {
                    }
                    // The wrappers hold their own references, so the raw pointers are released.
                    if (pContextMenu2 != IntPtr.Zero)
                    {
                        Marshal.Release(pContextMenu2);
                    }
                    if (pContextMenu3 != IntPtr.Zero)
                    {
                        Marshal.Release(pContextMenu3);
                    }
                    if (isUsingGetCommandStringWithIContextMenu)
                    {
                        originalMenuId = getOriginalMenuIdFromVerb(cmd, icm);
                    }
                    else
                    {
                        originalMenuId = getOriginalMenuId(cmd, hMenu, "");
                    }
                    // Unlike the desktop route, the directory handed to the handler is the first
                    // selected path itself.
                    if (originalMenuId != 0)
                    {
                        //メニューをクリック
                        InvokeCommand(icm,
                            (uint)(originalMenuId - 1),
                            ringMenuManager.SelectedFilePathList[0],
                            new System.Drawing.Point((int)ringMenuManager.CurrentPoint.X, (int)ringMenuManager.CurrentPoint.Y));
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (icm != null)
                    {
                        Marshal.ReleaseComObject(icm);
                        icm = null;
                    }
                    if (cmPunk != IntPtr.Zero)
                    {
                        Marshal.Release(cmPunk);
                        cmPunk = IntPtr.Zero;
                    }

                    Marshal.Release(parentShellFolderPtr);
                    parentShellFolderPtr = IntPtr.Zero;

                    if (desktopFolderPtr != IntPtr.Zero)
                    {
                        Marshal.Release(desktopFolderPtr);
                        desktopFolderPtr = IntPtr.Zero;
                    }
                    // Item id lists are shell task memory, not COM objects, so they are freed.
                    if (parentPidl != IntPtr.Zero)
                    {
                        Marshal.FreeCoTaskMem(parentPidl);
                        parentPidl = IntPtr.Zero;
                    }
                    // Entries left zero by a failed parse also reach FreeCoTaskMem, which does
                    // nothing for a zero pointer.
                    foreach (IntPtr childPidl in childPidlArray)
                    {
                        Marshal.FreeCoTaskMem(childPidl);
                    }
                    // The popup menu is destroyed only after the invoke, since the command ids in
                    // it must stay valid until then.
                    Win32Helper.DestroyMenu(hMenu);
                    if (parentShellFolder != null)
                    {
                        Marshal.ReleaseComObject(parentShellFolder);
                        parentShellFolder = null;
                    }
                    if (desktopShellFolder != null)
                    {
                        Marshal.ReleaseComObject(desktopShellFolder);
                        desktopShellFolder = null;
                    }
                }
            }
        }
        /// <summary>
        /// Builds the same context menu that invokeCommandForShell uses, but for a single path, and
        /// returns the top-level labels in menu order without invoking anything. Submenu items are
        /// not listed, and a separator comes back as an empty string. An exception after the menu
        /// has been obtained is swallowed, leaving a partial or empty list. Failures before that
        /// point, such as a null parent folder, propagate to the caller.
        /// </summary>
        internal static List<String> GetContextMenuStringList(String path, Boolean isBackground)
        {
            List<String> menuList = new List<String>();

            //指定されたファイルから、子IDLを取得する。
            IntPtr desktopFolderPtr = new IntPtr();
            Win32Helper.SHGetDesktopFolder(out desktopFolderPtr);
            IShellFolder desktopShellFolder = (IShellFolder)Marshal.GetTypedObjectForIUnknown(desktopFolderPtr, typeof(IShellFolder));

            IntPtr parentPidl = new IntPtr();
            IntPtr parentShellFolderPtr = IntPtr.Zero;
            IShellFolder parentShellFolder = null;
            IntPtr[] childPidlArray = new IntPtr[1];
            string parentFolderPath = "";

            //親ディレクトリのパスを所得
            parentFolderPath = Path.GetDirectoryName(path);
            // A drive root has no directory name; its parent is this shell namespace item.
            if (parentFolderPath == null)
            {
                parentFolderPath = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";
            }

            //親ディレクトリのIDLを所得。
            uint length = (uint)parentFolderPath.Length;
            uint uAttr = 0;
            desktopShellFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, parentFolderPath, ref length, out parentPidl, ref uAttr);

            //親IDLからShellFolderを取得
            if (desktopShellFolder.BindToObject(parentPidl, IntPtr.Zero, ref ShellAPI.IID_IShellFolder, out parentShellFolderPtr) == 0)
            {
                parentShellFolder = (IShellFolder)Marshal.GetTypedObjectForIUnknown(parentShellFolderPtr, typeof(IShellFolder));
            }

            uint uAttr1 = 0;

            // For a drive root the name part is empty, so the full path is parsed as the child
            // name, as in invokeCommandForShell.
            string childFilePath = Path.GetFileName(path);
            if (String.IsNullOrEmpty(childFilePath))
            {
                childFilePath = path;
            }
            uint uLen = (uint)childFilePath.Length;

            //ファイルメニュー
            parentShellFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, childFilePath, ref uLen, out childPidlArray[0], ref uAttr1);

            //子ファイルのIContextMenuのアドレスを所得する。
            IntPtr cmPunk;
            IContextMenu icm;

            //ContextMenuを取得する
            int hMenu = Win32Helper.CreatePopupMenu();
            if (IContextMenuHelper.GetIContextMenu(parentShellFolder, childPidlArray, out cmPunk, out icm))
            {
                try
                {
                    icm.QueryContextMenu(new IntPtr(hMenu),
                        0,
                        (uint)1,
                        (uint)30000,
                        ShellAPI.CMF.CMF_EXPLORE | ShellAPI.CMF.CMF_CANRENAME | (Control.ModifierKeys.HasFlag(Keys.Shift) ? ShellAPI.CMF.CMF_EXTENDEDVERBS : 0));

                    // Counts top-level positions only; entries inside submenus are never read.
                    int cnt = Win32Helper.GetMenuItemCount(hMenu);

                    for (int i = 0; i < cnt; i++)
                    {
                        StringBuilder menuLabel = new StringBuilder(1024);
                        // MF_BYPOSITION makes i a position rather than a command id. Labels keep
                        // any ampersand accelerator marks.
                        Win32Helper.GetMenuString(hMenu, i, menuLabel, menuLabel.Capacity, ShellLib.MFMENU.MF_BYPOSITION);
                        //メニュー項目を取得.
                        menuList.Add(menuLabel.ToString());
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (icm != null)
                    {
                        Marshal.ReleaseComObject(icm);
                        icm = null;
                    }
                    if (cmPunk != IntPtr.Zero)
                    {
                        Marshal.Release(cmPunk);
                        cmPunk = IntPtr.Zero;
                    }

                    Marshal.Release(parentShellFolderPtr);
                    parentShellFolderPtr = IntPtr.Zero;

                    if (desktopFolderPtr != IntPtr.Zero)
                    {
                        Marshal.Release(desktopFolderPtr);
                        desktopFolderPtr = IntPtr.Zero;
                    }
                    // Item id lists are shell task memory, not COM objects, so they are freed.
                    if (parentPidl != IntPtr.Zero)
                    {
                        Marshal.FreeCoTaskMem(parentPidl);
                        parentPidl = IntPtr.Zero;
                    }
                    foreach (IntPtr childPidl in childPidlArray)
                    {
                        Marshal.FreeCoTaskMem(childPidl);
                    }
                    Win32Helper.DestroyMenu(hMenu);
                    if (parentShellFolder != null)
                    {
                        Marshal.ReleaseComObject(parentShellFolder);
                        parentShellFolder = null;
                    }
                    if (desktopShellFolder != null)
                    {
                        Marshal.ReleaseComObject(desktopShellFolder);
                        desktopShellFolder = null;
                    }
                }
            }
            return menuList;
        }

        /// <summary>
        /// Depth-first search of the built menu for a label path equal to cmd. It returns that
        /// entry's command id, or 0 when nothing matches. Labels are compared exactly as the menu
        /// stores them, ampersands included, and joined with slashes. Example: for cmd
        /// "New/Folder", the top-level "New" entry does not equal cmd. Its submenu is then searched
        /// with prefix "New/", and the id of "Folder" is returned. Recursion goes to any depth, so
        /// "A/B/C" can match as well.
        /// </summary>
        private int getOriginalMenuId(String cmd, int contextMenu, String parentMenuLabels)
        {
            int cnt = Win32Helper.GetMenuItemCount(contextMenu);

            for (int i = 0; i < cnt; i++)
            {
                StringBuilder menuLabel = new StringBuilder(1024);
                Win32Helper.GetMenuString(contextMenu, i, menuLabel, menuLabel.Capacity, ShellLib.MFMENU.MF_BYPOSITION);
                //メニュー１段目.
                String parentMenuLabel = parentMenuLabels + menuLabel.ToString();
                if (parentMenuLabel == cmd)
                {
                    // This id is the one QueryContextMenu assigned; callers subtract 1 from it to
                    // get the invoke offset.
                    return Win32Helper.GetMenuItemID(contextMenu, i);
                }
                // A non-zero handle means the entry opens a submenu. The first match found inside
                // it wins over any later top-level entry.
                int SubMenu = Win32Helper.GetSubMenu(contextMenu, i);
                if (SubMenu != 0)
                {
                    //メニュー２段目.
                    String parentMenuLabels2 = parentMenuLabels + menuLabel.ToString() + "/";
                    int result = getOriginalMenuId(cmd, SubMenu, parentMenuLabels2);
                    if (result != 0)
                    {
                        return result;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Tries offsets 0 to 299 and compares each canonical verb to cmd. It returns offset + 1 so
        /// that callers can subtract 1 exactly as for menu ids. Example: a match at offset 7
        /// returns 8, which is then invoked as 7. It returns 0 on no match.
        /// </summary>
        private int getOriginalMenuIdFromVerb(String cmd, IContextMenu icontextMenu)
        {
            // Offsets from 300 upward are never tried, so a verb placed at such an offset cannot
            // be found.
            for (uint i = 0; i < 300; i++)
            {
                String commandString = IContextMenuHelper.GetCommandString(icontextMenu, i, true);
                if (commandString == cmd)
                {
                    return (int)i + 1;
                }
            }
            return 0;
        }

        //以下、右クリックメニュー実行のおまじない。
        public static void InvokeCommand(IContextMenu iContextMenu, String cmd, String parentDir, System.Drawing.Point ptInvoke)
        {
            // Invokes by verb string. ANSI and Unicode copies of cmd are allocated on the
            // unmanaged heap for the two verb fields and freed after the call. CMIC_MASK_UNICODE
            // directs the handler to the wide fields, and PTINVOKE makes it use ptInvoke. The
            // Control and Shift flags reflect the keys held at the moment of the call.
            var pici = new ShellAPI.CMINVOKECOMMANDINFOEX
            {
                cbSize = ShellAPI.cbInvokeCommand,
                lpVerb = Marshal.StringToHGlobalAnsi(cmd),
                lpDirectory = parentDir,
                lpVerbW = Marshal.StringToHGlobalUni(cmd),
                lpDirectoryW = parentDir,
                fMask = ShellAPI.CMIC.CMIC_MASK_UNICODE | ShellAPI.CMIC.CMIC_MASK_PTINVOKE | (Control.ModifierKeys.HasFlag(Keys.Control) ? ShellAPI.CMIC.CMIC_MASK_CONTROL_DOWN : 0) | (Control.ModifierKeys.HasFlag(Keys.Shift) ? ShellAPI.CMIC.CMIC_MASK_SHIFT_DOWN : 0),
                ptInvoke = new ShellAPI.POINT(ptInvoke.X, ptInvoke.Y),
                nShow = ShellAPI.SW.SHOWNORMAL
            };

            iContextMenu.InvokeCommand(ref pici);
            // The handler reads the verb only during the call, so the buffers can be released once
            // InvokeCommand returns.
            Marshal.FreeHGlobal(pici.lpVerb);
            Marshal.FreeHGlobal(pici.lpVerbW);
        }
        /// <summary>
        /// Invokes by offset. A value below 65536 in a verb pointer field is read as a menu command
        /// offset, not a string, so offset 17 is passed as pointer value 17 and nothing is
        /// allocated. The mask, point and show mode match the string overload.
        /// </summary>
        public static void InvokeCommand(IContextMenu iContextMenu, uint cmd, String parentDir, System.Drawing.Point ptInvoke)
        {
            var pici = new ShellAPI.CMINVOKECOMMANDINFOEX
            {
                cbSize = ShellAPI.cbInvokeCommand,
                lpVerb = (IntPtr)cmd,
                lpDirectory = parentDir,
                lpVerbW = (IntPtr)cmd,
                lpDirectoryW = parentDir,
                fMask = ShellAPI.CMIC.CMIC_MASK_UNICODE | ShellAPI.CMIC.CMIC_MASK_PTINVOKE | (Control.ModifierKeys.HasFlag(Keys.Control) ? ShellAPI.CMIC.CMIC_MASK_CONTROL_DOWN : 0) | (Control.ModifierKeys.HasFlag(Keys.Shift) ? ShellAPI.CMIC.CMIC_MASK_SHIFT_DOWN : 0),
                ptInvoke = new ShellAPI.POINT(ptInvoke.X, ptInvoke.Y),
                nShow = ShellAPI.SW.SHOWNORMAL
            };
            iContextMenu.InvokeCommand(ref pici);
        }

        //「プログラムから開く」ショートカットメニュー
        public void ShowOpenAsMenu(Object sender, RoutedEventArgs e)
        {
            // The Open With ring menu is set up once and then reused. Only its items and location
            // are refreshed on each show.
            if (openAsMenu.RootMenu == null)
            {
                // Links the sub-menu to the root ring menu, makes this object its source and takes
                // its title from the resource string MenuStringOpenWith.
                openAsMenu.RootMenu = ringMenuManager.ringMenu;
                openAsMenu.SourceObject = this;
                openAsMenu.RootName = ringMenuManager.ResourceManager.GetString("MenuStringOpenWith");
            }

            // Copied from the root menu on every show, so the sub-menu follows wherever the root
            // menu currently is.
            openAsMenu.RelatedSourceLocation = ringMenuManager.ringMenu.RelatedSourceLocation;

            openAsMenu.Items.Clear();
            // Items are rebuilt from the first selected path; with an empty selection, indexing
            // [0] throws.
            addMenuOpenAs(ringMenuManager.SelectedFilePathList[0]);
            openAsMenu.showRingMenu(ringMenuManager.ringMenu.Location);
        }

        /// <summary>
        /// Returns the first free name of the form folderPath\New + fileType + value, trying (2),
        /// (3) and so on before value. Both an existing file and an existing folder count as taken.
        /// Example: with fileType "Folder" and value "", if NewFolder and NewFolder(2) both exist,
        /// the result is NewFolder(3). value is appended as given, so an extension passed here must
        /// include its dot.
        /// </summary>
        internal string getTargetPath(string folderPath, string fileType, string value)
        {
            if (File.Exists(folderPath + "\\" + "New" + fileType + value) || Directory.Exists(folderPath + "\\" + "New" + fileType + value))
            {
                for (int i = 2; i < Int32.MaxValue; i++)
                {
                    if (File.Exists(folderPath + "\\" + "New" + fileType + "(" + i + ")" + value) == false
                        && Directory.Exists(folderPath + "\\" + "New" + fileType + "(" + i + ")" + value) == false)
                    {
                        return folderPath + "\\" + "New" + fileType + "(" + i + ")" + value;
                    }
                }
            }
            return folderPath + "\\" + "New" + fileType + value;
        }

        /// <summary>
        /// Depth-first search under regKey for a subkey named ShellNew. All direct children are
        /// checked before any of them is searched recursively, in GetSubKeyNames order. The match
        /// is an ordinal, case-sensitive comparison. The found key is opened read-only and left
        /// open for the caller to close; null means none was found.
        /// </summary>
        internal RegistryKey getShellNewKey(RegistryKey regKey)
        {
            string[] keys = regKey.GetSubKeyNames();
            foreach (string key in keys)
            {
                if (key == "ShellNew")
                {
                    return regKey.OpenSubKey(key);
                }
            }
            foreach (string key in keys)
            {
                // Each subkey is searched once and closed; a found ShellNew key stays open.
                using (RegistryKey subKey = regKey.OpenSubKey(key))
                {
                    RegistryKey shellNewKey = getShellNewKey(subKey);
                    if (shellNewKey != null)
                    {
                        return shellNewKey;
                    }
                }
            }
            return null;
        }

        public void WMCommandPaste(Object sender, RoutedEventArgs e)
        {
            StringBuilder className = new StringBuilder(1024);
            Win32Helper.GetClassName(ringMenuManager.mainWindowHandle, className, className.Capacity);
            // CabinetWClass is the Explorer folder window class. There the id comes from the
            // ShellLib enum, and any other main window gets the fixed id.
            if (className.ToString() == "CabinetWClass")
            {
                WMCommand(((uint)ShellLib.WMCommandWparam.Paste).ToString());
            }
            else
            {
                WMCommand("94234");
            }
        }

        public void WMCommandPasteShortcut(Object sender, RoutedEventArgs e)
        {
            StringBuilder className = new StringBuilder(1024);
            Win32Helper.GetClassName(ringMenuManager.mainWindowHandle, className, className.Capacity);
            // Both branches send the same id, so the class check does not change what happens.
            if (className.ToString() == "CabinetWClass")
            {
                WMCommand("28700"); //ショートカットの貼り付け
            }
            else
            {
                WMCommand("28700"); //ショートカットの貼り付け
            }

        }

        public void WMCommandRefresh(Object sender, RoutedEventArgs e)
        {
            StringBuilder className = new StringBuilder(1024);
            Win32Helper.GetClassName(ringMenuManager.mainWindowHandle, className, className.Capacity);
            // Same split as WMCommandPaste: the enum id for an Explorer folder window, the fixed
            // id otherwise.
            if (className.ToString() == "CabinetWClass")
            {
                WMCommand(((uint)ShellLib.WMCommandWparam.Reflesh).ToString());
            }
            else
            {
                WMCommand("28931");
            }
        }

        public void shellExecute(string verbs, String fileName, uint fMask)
        {
            Win32Helper.SHELLEXECUTEINFO info =
                            new Win32Helper.SHELLEXECUTEINFO();

            // cbSize must be the marshaled size of the struct, or ShellExecuteEx rejects it.
            info.cbSize = System.Runtime.InteropServices.Marshal.SizeOf(info);

            info.lpVerb = verbs;
            info.lpFile = fileName;
            info.nShow = 5; //SW_SHOW
            info.fMask = fMask;
           
            // The return value is not read, so callers get no result from this method.
            Win32Helper.ShellExecuteEx(ref info);
        }

        //shellのOpenAsの挙動をエミュレートするもの
        public void OpenAsIndicateProgram(Object sender, RoutedEventArgs e)
        {
            // Value is either a program path or a path ending in shimgvw.dll. The DLL is run
            // through rundll32.exe, built from the folder above the System folder. Any other
            // program receives the first selected path in quotes as its only argument.
            RingMenuItem ringMenuItem = sender as RingMenuItem;
            String programPath = ringMenuItem.Value;

            ProcessStartInfo pi = new ProcessStartInfo();
            if (programPath.EndsWith("shimgvw.dll"))
            {
                String systemFolder = Environment.GetFolderPath(Environment.SpecialFolder.System);
                // Cuts the last folder from the System folder path. Example: C:\Windows\System32
                // becomes C:\Windows, and system32 is appended again below.
                systemFolder = systemFolder.Remove(systemFolder.LastIndexOf("\\"));

                pi.FileName = systemFolder + "\\system32\\rundll32.exe";
                pi.Arguments = systemFolder + "\\system32\\shimgvw.dll,ImageView_Fullscreen " + ringMenuManager.SelectedFilePathList[0];
            }
            else
            {
                pi.FileName = programPath;
                pi.Arguments = "\"" + ringMenuManager.SelectedFilePathList[0] + "\"";
            }

            try
            {
                Process.Start(pi);
            }
            catch
            {
                // When the first start throws, Value is treated as an application name under
                // HKCR\Applications and its registered executable path is used instead. A second
                // failure propagates to the caller.
                pi.FileName = getProgramPath(programPath, false);
                Process.Start(pi);
            }
        }

        //shellのOpenAsの挙動をエミュレートするもの
        public void OpenAsIndicateProgramByID(Object sender, RoutedEventArgs e)
        {
            // Identical to OpenAsIndicateProgram except for the fallback, which looks Value up as
            // a ProgID directly under HKCR.
            RingMenuItem ringMenuItem = sender as RingMenuItem;
            String programPath = ringMenuItem.Value;

            ProcessStartInfo pi = new ProcessStartInfo();

            if (programPath.EndsWith("shimgvw.dll"))
            {
                String systemFolder = Environment.GetFolderPath(Environment.SpecialFolder.System);
                systemFolder = systemFolder.Remove(systemFolder.LastIndexOf("\\"));

                pi.FileName = systemFolder + "\\system32\\rundll32.exe";
                pi.Arguments = systemFolder + "\\system32\\shimgvw.dll,ImageView_Fullscreen " + ringMenuManager.SelectedFilePathList[0];
            }
            else
            {
                pi.FileName = programPath;
                pi.Arguments = "\"" + ringMenuManager.SelectedFilePathList[0] + "\"";
            }

            try
            {
                Process.Start(pi);
            }
            catch
            {
                pi.FileName = getProgramPath(programPath, true);
                Process.Start(pi);
            }
        }

        //ファイルのコマンドを起動する。
        public void ShellExecuteForFile(Object sender, RoutedEventArgs e)
        {
            RingMenuItem ringMenuItem = sender as RingMenuItem;
            String value = ringMenuItem.Value;

            // The verb comes from Value and the file from the first selection, with no extra mask
            // flags.
            shellExecute(value, ringMenuManager.SelectedFilePathList[0], 0);
        }

        public void ShellExecuteForFile(String value)
        {
            shellExecute(value, ringMenuManager.SelectedFilePathList[0], 0);
        }

        public void OpenShell(Object sender, RoutedEventArgs e)
        {
            // A path of exactly three characters is taken as a drive root, such as C:\, and opened
            // by verb. Any other path is opened by focusing the main window and pressing Enter on
            // whatever it has selected.
            if (ringMenuManager.SelectedFilePathList[0].Length == 3)
            {
                //ドライブ選択
                ShellExecuteForFile("open");
            }
            else
            {
                Win32Helper.SetForegroundWindow(ringMenuManager.mainWindowHandle);
                // The pause gives the window time to take focus before the key is sent.
                System.Threading.Thread.Sleep(100);
                // SendKeys.Send, unlike the SendWait calls elsewhere, needs the calling thread to
                // process messages.
                SendKeys.Send("{ENTER}");
            }
        }

        //WEBを開く
        public void OpenWeb(Object sender, RoutedEventArgs e)
        {
            RingMenuItem ringMenuItem = sender as RingMenuItem;
            String url = ringMenuItem.Value;
            // Value is started as given, so it can be any target Process.Start accepts; a failure
            // throws to the caller.
            Process.Start(url);
        }

        //利用するアプリケーションを設定する
        public void InvokeMediaMenu(Object sender, RoutedEventArgs e)
        {
            // Invokes Value from the context menu by label path in every case. First, when
            // CheckHasMenu returns false and the first selected path is a folder, it makes sure
            // that folder contains a desktop.ini.
            RingMenuItem ringMenuItem = sender as RingMenuItem;

            //右クリックメニューを表示
            if (!IContextMenuHelper.CheckHasMenu(ringMenuManager.SelectedFilePathList, false, ringMenuItem.Value))
            {
                //フォルダのとき
                if (Directory.Exists(ringMenuManager.SelectedFilePathList[0]))
                {
                    String targetIni = ringMenuManager.SelectedFilePathList[0] + "/desktop.ini";
                    // An existing desktop.ini is left untouched; only a missing one is written.
                    if (File.Exists(targetIni))
                    {
                    }
                    else
                    {
                        //フォルダにdektop.iniがなければ作成する
                        System.IO.StreamWriter sw = new System.IO.StreamWriter(
                            targetIni, false, System.Text.Encoding.GetEncoding(932));
                        // The file body is the desktopIni resource. After writing, the file is
                        // marked system and hidden on top of its existing attributes.
                        sw.Write(Properties.Resources.desktopIni);
                        sw.Close();

                        //システムかつ不可視に設定
                        File.SetAttributes(targetIni, File.GetAttributes(targetIni) | FileAttributes.System | FileAttributes.Hidden);
                    }
                }
            }
            invokeCommandForShell(ringMenuItem.Value);
        }

        /// <summary>
        /// Adds one item per file in the user's SendTo folder, except files whose base name is
        /// desktop. Each item calls SendTo with the file's full path as Value. Icons are cached as
        /// BMP files in IconFolderPath, named after the file, and extracted only when that BMP is
        /// missing. IconFolderPath is joined by plain concatenation, so it must end with a
        /// separator. Items are appended, so a second call duplicates them.
        /// </summary>
        internal void addSendToMenu()
        {
            String folderPath_InstallFile = ringMenuManager.IconFolderPath;
            String folderPath_SendTo = System.Environment.GetFolderPath(System.Environment.SpecialFolder.SendTo);
            String[] sendToFilePaths = Directory.GetFiles(folderPath_SendTo);

            foreach (String targetPath in sendToFilePaths)
            {
                String fileName = Path.GetFileNameWithoutExtension(targetPath);
                if (fileName == "desktop")
                {

                }
                else
                {
                    String IconFilePath = folderPath_InstallFile + fileName + ".bmp";
                    if (!File.Exists(IconFilePath))
                    {
                        // Files that share a base name, such as X.lnk and X.txt, share one cached
                        // BMP, and whichever is reached first supplies the icon.
                        using (Icon icon = Icon.ExtractAssociatedIcon(targetPath))
                        using (Bitmap bm = icon.ToBitmap())
                        {
                            try
                            {
                                // A failed save is ignored, and the item still points at the BMP
                                // path.
                                bm.Save(IconFilePath);
                            }
                            catch
                            {
                            }
                        }
                    }

                    RingMenuItem ringMenuItem = new RingMenuItem();
                    ringMenuItem.Label = fileName;
                    ringMenuItem.MethodName = "SendTo";
                    ringMenuItem.IconPath = IconFilePath;
                    ringMenuItem.Value = targetPath;

                    sendMenu.Items.Add(ringMenuItem);
                }
            }
        }
        /// <summary>
        /// Chooses the action by the target file's extension. .mydocs moves the first selected file
        /// into the Personal folder, and .DeskLink creates a shortcut to it on the desktop.
        /// Anything else is started with the selected path as its quoted argument. The comparisons
        /// are exact, so differently cased extensions fall to the last branch.
        /// </summary>
        public void SendTo(Object sender, RoutedEventArgs e)
        {
            RingMenuItem ringMenuItem = sender as RingMenuItem;
            String filePath_shortCut = ringMenuItem.Value;
            String extension = Path.GetExtension(filePath_shortCut);
            String sourceFileName = Path.GetFileName(ringMenuManager.SelectedFilePathList[0]);
            if (extension == ".mydocs")
            {
                //対象のディレクトリに同じファイルがあるときの処理。

                if (File.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\" + sourceFileName))
                {
                    // The move is a copy with overwrite followed by a delete of the source; Cancel
                    // leaves both files as they were.
                    String caption = "Confirm Overwrite";
                    String message = "Is it Ok to overwrite a file.";
                    if (System.Windows.Forms.MessageBox.Show(
                        message, caption,
                        System.Windows.Forms.MessageBoxButtons.OKCancel,
                        System.Windows.Forms.MessageBoxIcon.Exclamation) == System.Windows.Forms.DialogResult.OK)
                    {
                        File.Copy(ringMenuManager.SelectedFilePathList[0],
                          System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\" + sourceFileName, true);
                        File.Delete(ringMenuManager.SelectedFilePathList[0]);
                    }
                }
                else
                {
                    File.Copy(ringMenuManager.SelectedFilePathList[0],
                              System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\" + sourceFileName);
                    File.Delete(ringMenuManager.SelectedFilePathList[0]);

                }

            }
            else if (extension == ".DeskLink")
            {
                //デスクトップ上にショートカットを作成する

                String targetdir = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);

                // The link file is the source file name plus .lnk, so a.txt gives a.txt.lnk on the
                // desktop.
                ShellLink shellLink = new ShellLink();
                shellLink.TargetPath = ringMenuManager.SelectedFilePathList[0];

                shellLink.Description = "";

                // ウィンドウの表示
                shellLink.DisplayMode = ShellLink.ShellLinkDisplayMode.Normal;
                //Makeshortcut
                shellLink.Save(targetdir + "\\" + sourceFileName + ".lnk");
                shellLink.Dispose();
                shellLink = null;
            }
            else
            {
                //プログラム経由で送る場合は、対象のファイル名をコマンドラインにして、プロセスを起動する
                Process.Start(filePath_shortCut, "\"" + ringMenuManager.SelectedFilePathList[0] + "\"");
            }
        }

        /// <summary>
        /// Returns the cache BMP path for programName whether or not the file could be created. It
        /// is created only when missing and only when the registry lookup yields an existing file.
        /// </summary>
        internal string getProgramIconPath(string programName, bool isProgramID)
        {
            String folderPath_InstallFile = ringMenuManager.IconFolderPath;
            String IconFilePath = folderPath_InstallFile + programName + ".bmp";

            if (!File.Exists(IconFilePath))
            {
                String targetPath;
                if (isProgramID)
                {
                    targetPath = getProgramPath(programName, true);
                }
                else
                {
                    targetPath = getProgramPath(programName, false);
                }
                if (File.Exists(targetPath))
                {
                    // The icon associated with the executable found in the registry becomes the
                    // cached bitmap; a save failure propagates.
                    Icon icon = Icon.ExtractAssociatedIcon(targetPath);
                    if(icon != null)
                    {
                        Bitmap bm = icon.ToBitmap();
                        bm.Save(IconFilePath);
                    }
                }
            }
            return IconFilePath;
        }

        /// <summary>
        /// Looks the input up as a value name in the current user's MuiCache key and returns that
        /// value's data; the input itself is returned when no such value exists.
        /// </summary>
        internal String getProgramName(String programFilePath)
        {
            //プログラム名称を設定する
            //programFilePathは"BMP"とか"AviFile"とかの形式。
            //出力値はiTunesとかMediaPlayerとかになる。

            RegistryKey MuiCache = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Classes\\Local Settings\\Software\\Microsoft\\Windows\\Shell\\MuiCache");
            if (MuiCache.GetValue(programFilePath) != null)
            {
                return MuiCache.GetValue(programFilePath).ToString();
            }
            return programFilePath;
        }

        /// <summary>
        /// Reads the command of the first verb under the program's shell key and cuts it down to an
        /// executable path. A leading quoted part is kept as is. Then anything longer than three
        /// characters past the last dot is dropped, and if the first colon is past index 2 the
        /// front is trimmed so two characters precede it. Example: "C:\App\a.exe" %1 and
        /// C:\App\a.exe %1 both give C:\App\a.exe. A missing shell key gives "".
        /// </summary>
        internal string getProgramPath(String programName, bool isProgramID)
        {
            //プログラムのパスを取得する
            //programName=ファイル名とか
            //isProgramID=ProgIDかどうかのフラグ
            RegistryKey shellKey;
            if (isProgramID)
            {
                shellKey = Registry.ClassesRoot.OpenSubKey(programName + "\\shell");
            }
            else
            {
                shellKey = Registry.ClassesRoot.OpenSubKey("Applications\\" + programName + "\\shell");
            }
            if (shellKey != null)
            {
                String[] Verbs = shellKey.GetSubKeyNames();
                // Only the first verb is used, in the order GetSubKeyNames returns them.
                RegistryKey VerbKey = shellKey.OpenSubKey(Verbs[0]);
                RegistryKey CommandKey = VerbKey.OpenSubKey("command");
                // A verb without a command key or value gives "", as a missing key does.
                String commandKeyValue = CommandKey == null ? "" : (String)CommandKey.GetValue("", "");

                int x;
                if (commandKeyValue.StartsWith("\""))
                {
                    // 最初の一文字目はスキップする
                    commandKeyValue = commandKeyValue.Remove(0, 1);
                    // 実行ファイルの前後の二重引用符(")で囲われている場合はパスを切り出す
                    x = commandKeyValue.IndexOf("\"");
                    // Removes everything from the closing quote on, leaving the path that was
                    // inside the quotes.
                    commandKeyValue = commandKeyValue.Remove(x);
                }
                // 拡張子を切り出す
                int extLoc = commandKeyValue.LastIndexOf(".");
                // The cut assumes a three-letter extension: an extension with four letters would
                // lose its last one.
                if (commandKeyValue.Length > extLoc + 4)
                {
                    commandKeyValue = commandKeyValue.Remove(extLoc + 4);
                }
                // ディレクトリ部を切り出す
                int pathLoc = commandKeyValue.IndexOf(":");
                if (pathLoc > 2)
                {
                    commandKeyValue = commandKeyValue.Remove(0, pathLoc - 2);
                }

                if (CommandKey != null)
                {
                    CommandKey.Close();
                }
                if (VerbKey != null)
                {
                    VerbKey.Close();
                }
                if (shellKey != null)
                {
                    shellKey.Close();
                }

                return commandKeyValue;
            }
            return "";
        }
        /// <summary>
        /// PostMessage returns before the target window handles the system command; lParam is 0.
        /// </summary>
        public void WMSysCommand(int handle, int argument)
        {
            Win32Helper.PostMessage(handle, (uint)Win32Helper.WindowMessages.WM_SYSCOMMAND, argument, 0);
        }
        public void WMSysCommand(Object sender, RoutedEventArgs e)
        {
            RingMenuItem ringMenuItem = sender as RingMenuItem;

            string value = ringMenuItem.Value;

            // Value is a decimal system command, parsed with int.Parse and posted to the main
            // window.
            WMSysCommand(ringMenuManager.mainWindowHandle, int.Parse(value));
        }


        /// <summary>
        /// Within this class only InvokeContextMenuFromIndex sets the flag, always to true; the
        /// public setter lets other code read or clear it.
        /// </summary>
        public bool IsInvokeContextMenu
        {
            get { return isInvokeContextMenu; }
            set { isInvokeContextMenu = value; }
        }
        bool isInvokeContextMenu = false;

        public List<int> MenuHandleList
        {
            get { return menuHandleList; }
            set { menuHandleList = value; }
        }
        List<int> menuHandleList = new List<int>();

        //メニューを直接クリックさせる。
        public void InvokeContextMenuFromIndex(Object sender, RoutedEventArgs e)
        {
            RingMenuItem item = sender as RingMenuItem;
            InvokeContextMenuFromIndex(item);
        }
        /// <summary>
        /// Marks that a context menu is being driven, then replays right-clicks for the item and
        /// each of its parents.
        /// </summary>
        public void InvokeContextMenuFromIndex(RingMenuItem item)
        {
            isInvokeContextMenu = true;
            SendMessageToMenu(item);
        }

        /// <summary>
        /// Holds the parsed Value of the item most recently handled by SendMessageToMenu. Parents
        /// are handled first, so after a full call it holds the target item's own value.
        /// </summary>
        public int CurrentMenuIndex
        {
            get { return currentMenuIndex; }
            set { currentMenuIndex = value; }
        }
        private int currentMenuIndex = 0;

        /// <summary>
        /// Recurses up to the outermost parent first, so the clicks run from the root item down to
        /// item. Each level parses its Value into currentMenuIndex and posts a right button down
        /// and up to the desktop list view. Example: for C under B under A, currentMenuIndex
        /// becomes A's value, then B's, then C's, with one click pair posted each time. Posting
        /// does not wait, so every pair may be queued before any is handled.
        /// </summary>
        private void SendMessageToMenu(RingMenuItem item)
        {
            if (item.ParentMenuItem != null)
            {
                SendMessageToMenu(item.ParentMenuItem);
            }

            Win32Helper.SetForegroundWindow(ringMenuManager.mainWindowHandle);
            currentMenuIndex = int.Parse(item.Value);

            // The list view is found by walking from the Progman window to its SHELLDLL_DefView
            // child and then to that view's SysListView32 child. A step that finds nothing yields
            // 0.
            int pm = Win32Helper.FindWindow("Progman", null);
            int view = Win32Helper.FindWindowEx(pm, IntPtr.Zero, "SHELLDLL_DefView", null);
            int lv = Win32Helper.FindWindowEx(view, IntPtr.Zero, "SysListView32", null);
            Win32Helper.PostMessage(lv, (uint)Win32Helper.WindowMessages.WM_RBUTTONDOWN, 0x2, 54002861);
            Win32Helper.PostMessage(lv, (uint)Win32Helper.WindowMessages.WM_RBUTTONUP, 0, 54002861);
        }
        public void CreateFolder(Object sender, RoutedEventArgs e)
        {
            // Creates the first free NewFolder name in the manager's current folder. For example,
            // NewFolder(2) is created when NewFolder already exists.
            String folderPath = getTargetPath(ringMenuManager.CurrentFolderPath, "Folder", "");
            Directory.CreateDirectory(folderPath);
        }
    }
}
