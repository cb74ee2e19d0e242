using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ClassLibrary1;
using Xunit;

namespace RingMenu.Tests
{
    public class InstallerTests
    {
        /// <summary>
        /// Does the Windows installer's part: fills Context.Parameters and calls Install. The
        /// program it starts is a script that leaves a marker file beside itself.
        /// </summary>
        private static bool installStartsProgram(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
            Directory.CreateDirectory(dir);
            File.WriteAllText(dir + "RingMenuForOS.exe", "#!/bin/sh\ntouch \"$(dirname \"$0\")/started\"\n");
            Process.Start("chmod", "+x " + dir + "RingMenuForOS.exe").WaitForExit();

            Installer1 installer = new Installer1();
            installer.Context = new InstallContext();
            installer.Context.Parameters["name"] = name;
            installer.Context.Parameters["dir"] = dir;
            installer.Install(new Hashtable());

            for (int i = 0; i < 30 && !File.Exists(dir + "started"); i++)
            {
                Thread.Sleep(100);
            }
            return File.Exists(dir + "started");
        }

        [Fact]
        public void InstallStartsTheProgramOnlyWhenNameIsOne()
        {
            Assert.True(installStartsProgram("1"));
            Assert.False(installStartsProgram("0"));
        }
    }
}
