/*
 * Holds the look and behaviour settings of a ring menu, fills them from an XML settings file, and
 * copies them onto a RingMenu. The settings file may name a skin file. That skin file supplies a
 * second settings file, which replaces the values just read, and can also supply a XAML style for
 * the buttons. Call loadSettingFromXML first, then setRingMenuParam, since the second only copies
 * what the object holds at that moment.
 */
using System;
using System.Drawing;
using ProjectRingMenu.Localize;
using System.ComponentModel;

namespace ProjectRingMenu
{
    /// <summary>
    /// One instance is a mutable bag of settings: no property setter checks its value, so an
    /// opacity of 7 or a negative rate is stored as given.
    /// </summary>
    public class RingMenuSetting
    {
        /// <summary>
        /// These initial values stay in effect when no file is loaded or when loading stops before
        /// a value is reached; buttonStyle starts as null.
        /// </summary>
        private bool hasAutoLocation = true;
        private double opacity = 0.5;
        private Color activeBackGroundColor = Color.Blue;
        private Color backgroundColor = Color.Black;
        private Color fontColor = Color.White;
        private bool showUnknownMenu = true;
        private double showingRate = 1.5;
        private double rotatingRate = 0.5;
        private ShowingType showingType = ShowingType.FadeIn;
        private bool hasRotatingAnimation = true;
        private System.Windows.Style buttonStyle;
        private SizeType sizeType = SizeType.Auto;
        private DescriptionActionType descriptionActionType = DescriptionActionType.Close;

        [CategoryAttribute("Appearance")]
        [GlobalDescription("hasAutoLocation")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool HasAutoLocation
        {
            get { return hasAutoLocation; }
            set { hasAutoLocation = value; }
        }

        [CategoryAttribute("Appearance")]
        [GlobalDescription("opacity")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public double Opacity
        {
	        get { return opacity;}
	        set { opacity = value ;}
        }

        [CategoryAttribute("Appearance")]
        [GlobalDescription("activeBackGroundColor")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public Color ActiveBackGroundColor
        {
            get { return activeBackGroundColor; }
            set { activeBackGroundColor = value; }
        }

        [CategoryAttribute("Appearance")]
        [GlobalDescription("backgroundColor")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public Color BackgroundColor
        {
            get { return backgroundColor; }
            set { backgroundColor = value; }
        }

        [CategoryAttribute("Appearance")]
        [GlobalDescription("fontColor")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public Color FontColor
        {
            get { return fontColor; }
            set { fontColor = value; }
        }

        [CategoryAttribute("Action")]
        [GlobalDescription("showUnknownMenu")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool ShowUnknownMenu
        {
            get { return showUnknownMenu; }
            set { showUnknownMenu = value; }
        }

        [CategoryAttribute("Action")]
        [GlobalDescription("showingRate")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public double ShowingRate
        {
            get { return showingRate; }
            set { showingRate = value; }
        }

        [CategoryAttribute("Action")]
        [GlobalDescription("rotatingRate")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public double RotatingRate
        {
            get { return rotatingRate; }
            set { rotatingRate = value; }
        }

        [CategoryAttribute("Action")]
        [GlobalDescription("showingType")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public ShowingType ShowingType
        {
            get { return showingType; }
            set { showingType = value; }
        }
        [CategoryAttribute("Action")]
        [GlobalDescription("hasRotatingAnimation")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool HasRotatingAnimation
        {
            get { return hasRotatingAnimation; }
            set { hasRotatingAnimation = value; }
        }
        /// <summary>
        /// Hidden from property grids, and never read from the settings file itself, only from the
        /// style file that a skin names.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public System.Windows.Style Style
        {
            get { return buttonStyle; }
            set { buttonStyle = value; }
        }
        [CategoryAttribute("Action")]
        [GlobalDescription("sizeType")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public SizeType SizeType
        {
            get { return sizeType; }
            set { sizeType = value; }
        }
        [CategoryAttribute("Action")]
        [GlobalDescription("descriptionActionType")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public DescriptionActionType DescriptionActionType
        {
            get { return descriptionActionType; }
            set { descriptionActionType = value; }
        }

        /// <summary>
        /// Loads with skin handling switched on.
        /// </summary>
        public void loadSettingFromXML(string path)
        {
            loadSettingFromXML(path, true);
        }

        public void loadSettingFromXML(string path, bool isLoadSkin)
        {
            // Any external resource referenced by the settings file is not fetched. Load runs
            // outside the try, so a missing or malformed file throws to the caller.
            System.Xml.XmlDocument xd = new System.Xml.XmlDocument();
            xd.XmlResolver = null;
            xd.Load(path);
            try
            {
                // Colours are stored as one signed 32-bit ARGB integer, so -16776961 (0xFF0000FF)
                // is opaque blue. Non-numeric text throws here.
                this.ActiveBackGroundColor = Color.FromArgb(int.Parse(xd.SelectSingleNode("setting/ActiveBackGroundColor").InnerText));
                this.BackgroundColor = Color.FromArgb(int.Parse(xd.SelectSingleNode("setting/BackgroundColor").InnerText));
                this.FontColor = Color.FromArgb(int.Parse(xd.SelectSingleNode("setting/FontColor").InnerText));
                // Decimals are read with the invariant culture's dot, whatever the system's culture.
                this.Opacity = double.Parse(xd.SelectSingleNode("setting/Opacity").InnerText, System.Globalization.CultureInfo.InvariantCulture);
                this.RotatingRate = double.Parse(xd.SelectSingleNode("setting/RotatingRate").InnerText, System.Globalization.CultureInfo.InvariantCulture);
                this.ShowingRate = double.Parse(xd.SelectSingleNode("setting/ShowingRate").InnerText, System.Globalization.CultureInfo.InvariantCulture);
                // The node is named ShowUnknown, not ShowUnknownMenu. The comparison is exact and
                // case-sensitive, so "true" or "1" reads as false.
                this.ShowUnknownMenu = xd.SelectSingleNode("setting/ShowUnknown").InnerText.Equals("True");
                this.HasRotatingAnimation = xd.SelectSingleNode("setting/HasRotatingAnimation").InnerText.Equals("True");
                this.HasAutoLocation = xd.SelectSingleNode("setting/HasAutoLocation").InnerText.Equals("True");

                string type = xd.SelectSingleNode("setting/ShowingType").InnerText;
                // Any text other than the two listed names, including an empty node, gives
                // ShowingType.None.
                switch (type)
                {
                    case "Animation": ShowingType = ShowingType.Animation; break;
                    case "FadeIn": ShowingType = ShowingType.FadeIn; break;
                    default: ShowingType = ShowingType.None; break;
                }
                type = xd.SelectSingleNode("setting/SizeType").InnerText;
                // Unlisted text falls through to Small, so "Small" itself needs no case.
                switch (type)
                {
                    case "Auto": SizeType = SizeType.Auto; break;
                    case "Large": SizeType = SizeType.Large; break;
                    case "Medium": SizeType = SizeType.Medium; break;
                    default: SizeType = SizeType.Small; break;
                }

                // The Description node feeds DescriptionActionType, and any text other than None
                // or Close, including an empty node, selects Run.
                string descriptionAction = xd.SelectSingleNode("setting/Description").InnerText;
                switch (descriptionAction)
                {
                    case "None": DescriptionActionType = DescriptionActionType.None; break;
                    case "Close": DescriptionActionType = DescriptionActionType.Close; break;
                    default: DescriptionActionType = DescriptionActionType.Run; break;
                }

                // The skin node needs a path attribute. An empty path skips the skin, while a
                // missing node or attribute throws and is swallowed. isLoadSkin is false on the
                // nested call, so a skin's own setting file never follows a further skin.
                if (isLoadSkin && !xd.SelectSingleNode("setting/skin").Attributes["path"].Value.Equals(""))
                {
                    System.Xml.XmlDocument xdSkin = new System.Xml.XmlDocument();
                    xdSkin.XmlResolver = null;
                    xdSkin.Load(xd.SelectSingleNode("setting/skin").Attributes["path"].Value);
                    // The setting and style names inside the skin file are taken relative to the
                    // skin file's folder: the directory part of its path with "/" appended.
                    string p = System.IO.Path.GetDirectoryName(xd.SelectSingleNode("setting/skin").Attributes["path"].Value) + "/";
                    // The skin's own setting file is read with the same rules, but its skin node is
                    // not followed again, and overwrites every value just read from this file.
                    loadSettingFromXML(p + xdSkin.SelectSingleNode("skin/setting").InnerText, false);
                    // With an empty style entry, Style keeps its earlier value instead of being
                    // cleared.
                    if (!xdSkin.SelectSingleNode("skin/style").InnerText.Equals(""))
                    {
                        // The style file must hold XAML whose root is a System.Windows.Style,
                        // otherwise the cast throws and is swallowed. It is parsed after the
                        // nested settings load, and that load never assigns Style.
                        using (System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(p + xdSkin.SelectSingleNode("skin/style").InnerText))
                        {
                            // As with the settings documents, external resources referenced by the
                            // style file are not fetched.
                            reader.XmlResolver = null;
                            this.Style = (System.Windows.Style)System.Windows.Markup.XamlReader.Load(reader);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Copies the stored values onto the given menu in one pass, turning the three
        /// System.Drawing colours into WPF brushes. ShowUnknownMenu is not copied by this method.
        /// </summary>
        public void setRingMenuParam(RingMenu ringMenu)
        {
            ringMenu.SizeType = this.SizeType;
            ringMenu.ActiveBackGroundColor = convertToBrush(this.ActiveBackGroundColor);
            ringMenu.Opacity = this.Opacity;
            ringMenu.BackgroundColor = convertToBrush(this.BackgroundColor);
            ringMenu.ForeColor = convertToBrush(this.FontColor);
            ringMenu.RotatingRate = this.RotatingRate;
            ringMenu.ShowingRate = this.ShowingRate;
            ringMenu.ShowingType = this.ShowingType;
            ringMenu.DescriptionActionType = this.DescriptionActionType;
            ringMenu.HasRotatingAnimation = this.HasRotatingAnimation;
            ringMenu.HasAutoLocation = this.HasAutoLocation;
            // Passing a null Style here sets the menu's Style to null as well.
            ringMenu.Style = this.Style;
        }

        /// <summary>
        /// Copies the alpha, red, green and blue bytes one to one, so a half-transparent colour
        /// stays half-transparent. Each call returns a new brush, so menus never share a brush
        /// instance.
        /// </summary>
        private System.Windows.Media.Brush convertToBrush(Color color)
        {
            System.Windows.Media.SolidColorBrush scb = new System.Windows.Media.SolidColorBrush();
            scb.Color = new System.Windows.Media.Color() { A = color.A, B = color.B, G = color.G, R = color.R };
            return scb;
        }
    }
}
