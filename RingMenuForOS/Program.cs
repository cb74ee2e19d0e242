using System;
using System.IO;
using System.Windows.Forms;
using ProjectRingMenu;

namespace RingMenuForOS
{
    static class Program
    {
        /// <summary>
        /// Loads setting.xml from the program's folder, starts the ring menu, asks about starting
        /// with Windows when the settings say so, and runs until the setting window closes.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Directory.SetCurrentDirectory(Application.StartupPath);
            string settingFilePath = Path.Combine(Application.StartupPath, "setting.xml");
            SettingContainer.setting = new RingMenuSetting();
            SettingContainer.setting.loadSettingFromXML(settingFilePath);

            SettingWindow settingWindow = new SettingWindow(settingFilePath);
            RingMenuManager ringMenuManager = new RingMenuManager(settingWindow.SettingDocument);
            if (settingWindow.SettingDocument.SelectSingleNode("setting/RunStartup").Attributes["checkAlways"].Value.Equals("True"))
            {
                new StartupDialogWindow(settingWindow).ShowDialog();
            }
            Application.Run(settingWindow);
            ringMenuManager.Dispose();
        }
    }
}
