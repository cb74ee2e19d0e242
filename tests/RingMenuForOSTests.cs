using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using RingMenuForOS;
using Xunit;

namespace RingMenu.Tests
{
    public class RingMenuForOSTests
    {
        /// <summary>
        /// A context menu handler that answers GetCommandString with fixed bytes: the ANSI reply
        /// for the A flags, the UTF-16 reply for the W flags.
        /// </summary>
        private class ReplyingContextMenu : IContextMenu
        {
            private byte[] ansiReply;
            private byte[] unicodeReply;

            public ReplyingContextMenu(byte[] ansiReply, byte[] unicodeReply)
            {
                this.ansiReply = ansiReply;
                this.unicodeReply = unicodeReply;
            }

            public int QueryContextMenu(IntPtr hmenu, uint iMenu, uint idCmdFirst, uint idCmdLast, ShellAPI.CMF uFlags)
            {
                return 0;
            }

            public int InvokeCommand(ref ShellAPI.CMINVOKECOMMANDINFOEX info)
            {
                return 0;
            }

            public int GetCommandString(uint idcmd, ShellAPI.GCS uflags, uint reserved, byte[] commandstring, int cch)
            {
                byte[] reply = uflags == ShellAPI.GCS.GCS_VERBA ? ansiReply : uflags == ShellAPI.GCS.GCS_VERBW ? unicodeReply : new byte[0];
                Array.Copy(reply, commandstring, Math.Min(reply.Length, commandstring.Length));
                return 0;
            }
        }

        [Fact]
        public void CommandStringIsTheAnsiReplyElseTheUnicodeOne()
        {
            byte[] editW = Encoding.Unicode.GetBytes("edit\0");
            Assert.Equal("open", IContextMenuHelper.GetCommandString(new ReplyingContextMenu(Encoding.ASCII.GetBytes("open\0"), editW), 3, true));
            Assert.Equal("edit", IContextMenuHelper.GetCommandString(new ReplyingContextMenu(new byte[] { 0 }, editW), 3, true));
        }

        [Fact]
        public void CommandStringWithoutTerminatorIsEmpty()
        {
            byte[] unterminated = Enumerable.Repeat((byte)'x', 1024).ToArray();
            Assert.Equal("", IContextMenuHelper.GetCommandString(new ReplyingContextMenu(unterminated, unterminated), 3, true));
        }

        [Fact]
        public void TargetPathTakesTheFirstFreeNumber()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            ShellCommandBase command = new ShellCommandBase();

            Assert.Equal(folder + "\\NewFolder", command.getTargetPath(folder, "Folder", ""));
            Directory.CreateDirectory(Path.Combine(folder, "NewFolder"));
            Assert.Equal(folder + "\\NewFolder(2)", command.getTargetPath(folder, "Folder", ""));

            File.WriteAllText(Path.Combine(folder, "NewText.txt"), "");
            File.WriteAllText(Path.Combine(folder, "NewText(2).txt"), "");
            Assert.Equal(folder + "\\NewText(3).txt", command.getTargetPath(folder, "Text", ".txt"));
        }

        [Fact]
        public void ProgramPathComesFromTheQuotedCommandOfTheRegistry()
        {
            string name = "ringmenu-test-" + Path.GetRandomFileName() + ".exe";
            using (RegistryKey command = Registry.ClassesRoot.CreateSubKey("Applications\\" + name + "\\shell\\open\\command"))
            {
                command.SetValue("", "\"C:\\Apps\\viewer.exe\" \"%1\"");
            }
            Registry.ClassesRoot.CreateSubKey("Applications\\no-command-" + name + "\\shell\\open").Close();
            try
            {
                ShellCommandBase shellCommand = new ShellCommandBase();
                Assert.Equal("C:\\Apps\\viewer.exe", shellCommand.getProgramPath(name, false));
                Assert.Equal("", shellCommand.getProgramPath("missing-" + name, false));
                Assert.Equal("", shellCommand.getProgramPath("no-command-" + name, false));
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree("Applications\\" + name);
                Registry.ClassesRoot.DeleteSubKeyTree("Applications\\no-command-" + name);
            }
        }

        /// <summary>
        /// Records that other processes or the shell fill in: their pointer-sized fields follow
        /// the bitness of this process.
        /// </summary>
        [Fact]
        public void NativeRecordsHavePointerSizedHandles()
        {
            Assert.Equal(IntPtr.Size == 8 ? 16 : 12, Marshal.OffsetOf(typeof(UnsafeAssembly.TBBUTTON), "dwData").ToInt32());
            Assert.Equal(IntPtr.Size == 8 ? 32 : 20, Marshal.SizeOf(typeof(UnsafeAssembly.TBBUTTON)));
            Assert.Equal(IntPtr.Size * 3, Marshal.SizeOf(typeof(ShellLib.STGMEDIUM)));
        }

        [Fact]
        public void CreateShortcutAndRefreshAreDifferentExplorerCommands()
        {
            Assert.NotEqual(ShellLib.WMCommandWparam.Reflesh, ShellLib.WMCommandWparam.CreateShortcutOfCurrentFile);
        }

        private static string writeSettingFile(string checkAlways)
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.WriteAllText(path, "<setting><RunStartup setStartup=\"False\" checkAlways=\"" + checkAlways + "\" /></setting>");
            return path;
        }

        private static string readRunStartup(string path, string attribute)
        {
            XmlDocument document = new XmlDocument();
            document.Load(path);
            return document.SelectSingleNode("setting/RunStartup").Attributes[attribute].Value;
        }

        [Fact]
        public void StartupDialogShowsAndSavesAskEveryTime()
        {
            string path = writeSettingFile("False");
            using (StartupDialogWindow dialog = new StartupDialogWindow(new SettingWindow(path)))
            {
                CheckBox askEveryTime = dialog.Controls.OfType<CheckBox>().Single();
                Assert.False(askEveryTime.Checked);
                askEveryTime.Checked = true;
            }
            Assert.Equal("True", readRunStartup(path, "checkAlways"));

            using (StartupDialogWindow dialog = new StartupDialogWindow(new SettingWindow(path)))
            {
                Assert.True(dialog.Controls.OfType<CheckBox>().Single().Checked);
            }
        }

        [Fact]
        public void StartupDialogCancelSavesNoStartup()
        {
            string path = writeSettingFile("True");
            File.WriteAllText(path, File.ReadAllText(path).Replace("setStartup=\"False\"", "setStartup=\"True\""));
            using (StartupDialogWindow dialog = new StartupDialogWindow(new SettingWindow(path)))
            {
                dialog.Show();
                dialog.Controls.OfType<Button>().Single(b => b.Text == "Cancel").PerformClick();
            }
            Assert.Equal("False", readRunStartup(path, "setStartup"));
        }
    }
}
