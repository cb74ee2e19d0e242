using System;
using System.Windows.Forms;
using System.Xml;

namespace RingMenuForOS
{
    /// <summary>
    /// The program's main window: shows SettingContainer.setting in a property grid and saves it
    /// back to the settings file. Closing it ends the program.
    /// </summary>
    public class SettingWindow : Form
    {
        private PropertyGrid propertyGrid;
        private Button saveButton;

        private string settingFilePath;

        /// <summary>
        /// The settings file, loaded; SaveDocument writes it back.
        /// </summary>
        public XmlDocument SettingDocument { get { return _settingDocument; } }
        private XmlDocument _settingDocument;

        public SettingWindow(string settingFilePath)
        {
            this.settingFilePath = settingFilePath;
            _settingDocument = new XmlDocument();
            _settingDocument.XmlResolver = null;
            _settingDocument.Load(settingFilePath);

            this.propertyGrid = new PropertyGrid();
            this.propertyGrid.Dock = DockStyle.Fill;
            this.propertyGrid.SelectedObject = SettingContainer.setting;
            this.saveButton = new Button();
            this.saveButton.Dock = DockStyle.Bottom;
            this.saveButton.Text = "Save";
            this.saveButton.Click += new EventHandler(this.saveButton_Click);
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.saveButton);
            this.ClientSize = new System.Drawing.Size(360, 480);
            this.Text = "RingMenu";
        }

        public void SaveDocument()
        {
            _settingDocument.Save(settingFilePath);
        }

        /// <summary>
        /// Writes each setting under the node name and in the format loadSettingFromXML reads:
        /// colours as signed ARGB integers, decimals with a dot, "True"/"False", and the enum names.
        /// </summary>
        private void saveButton_Click(object sender, EventArgs e)
        {
            ProjectRingMenu.RingMenuSetting setting = SettingContainer.setting;
            setNodeText("ActiveBackGroundColor", setting.ActiveBackGroundColor.ToArgb().ToString());
            setNodeText("BackgroundColor", setting.BackgroundColor.ToArgb().ToString());
            setNodeText("FontColor", setting.FontColor.ToArgb().ToString());
            setNodeText("Opacity", setting.Opacity.ToString(System.Globalization.CultureInfo.InvariantCulture));
            setNodeText("RotatingRate", setting.RotatingRate.ToString(System.Globalization.CultureInfo.InvariantCulture));
            setNodeText("ShowingRate", setting.ShowingRate.ToString(System.Globalization.CultureInfo.InvariantCulture));
            setNodeText("ShowUnknown", setting.ShowUnknownMenu.ToString());
            setNodeText("HasRotatingAnimation", setting.HasRotatingAnimation.ToString());
            setNodeText("HasAutoLocation", setting.HasAutoLocation.ToString());
            setNodeText("ShowingType", setting.ShowingType.ToString());
            setNodeText("SizeType", setting.SizeType.ToString());
            setNodeText("Description", setting.DescriptionActionType.ToString());
            SaveDocument();
        }

        private void setNodeText(string name, string value)
        {
            _settingDocument.SelectSingleNode("setting/" + name).InnerText = value;
        }
    }
}
