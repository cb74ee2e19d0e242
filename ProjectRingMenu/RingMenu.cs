using System;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace ProjectRingMenu
{
    /// <summary>
    /// A ring menu: its items, look and events. Every RingMenu is shown in the one shared
    /// RingMenuWindow that RingMenuStaticBridge holds.
    /// </summary>
    public class RingMenu
    {
        public delegate void ShowingRingMenuEventHandler(object sender, EventArgs e);
        public delegate void PreviewButtonActionEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Shared by every RingMenu, because the window they are shown in is shared.
        /// </summary>
        private static bool isInitializedRingMenuWindow = false;

        // The look defaults equal RingMenuSetting's defaults.
        private Brush activeBackGroundColor = Brushes.Blue;
        private Brush backgroundColor = Brushes.Black;
        private Brush foreColor = Brushes.White;
        private FontFamily fontFamily = SystemFonts.MessageFontFamily;
        private double opacity = 0.5;
        private SizeType sizeType = SizeType.Auto;
        private double rotatingRate = 0.5;
        private double showingRate = 1.5;
        private ShowingType showingType = ShowingType.FadeIn;
        private DescriptionActionType descriptionActionType = DescriptionActionType.Close;
        private bool hasRotatingAnimation = true;
        private bool hasAutoLocation = true;
        private Style style;

        private bool isEnabled = true;
        private bool isKeyboardShortcutEnabled = true;
        /// <summary>
        /// Written by the window when it opens and closes this menu.
        /// </summary>
        internal bool isOpen = false;
        private bool isPropertiesChanged = false;
        private RingMenuItemCollection items = new RingMenuItemCollection();
        private Point location;
        private string relatedSourceLocation = "";
        private string rootName = "";
        private RingMenu rootMenu;
        private object sourceObject;

        #region look
        public Brush ActiveBackGroundColor
        {
            get { return activeBackGroundColor; }
            set { activeBackGroundColor = value; IsPropertiesChanged = true; }
        }

        public Brush BackgroundColor
        {
            get { return backgroundColor; }
            set { backgroundColor = value; IsPropertiesChanged = true; }
        }

        public Brush ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; IsPropertiesChanged = true; }
        }

        public FontFamily FontFamily
        {
            get { return fontFamily; }
            set { fontFamily = value; IsPropertiesChanged = true; }
        }

        public double Opacity
        {
            get { return opacity; }
            set { opacity = value; IsPropertiesChanged = true; }
        }

        public SizeType SizeType
        {
            get { return sizeType; }
            set { sizeType = value; IsPropertiesChanged = true; }
        }

        public double RotatingRate
        {
            get { return rotatingRate; }
            set { rotatingRate = value; IsPropertiesChanged = true; }
        }

        public double ShowingRate
        {
            get { return showingRate; }
            set { showingRate = value; IsPropertiesChanged = true; }
        }

        public ShowingType ShowingType
        {
            get { return showingType; }
            set { showingType = value; IsPropertiesChanged = true; }
        }

        public DescriptionActionType DescriptionActionType
        {
            get { return descriptionActionType; }
            set { descriptionActionType = value; IsPropertiesChanged = true; }
        }

        public bool HasRotatingAnimation
        {
            get { return hasRotatingAnimation; }
            set { hasRotatingAnimation = value; IsPropertiesChanged = true; }
        }

        public bool HasAutoLocation
        {
            get { return hasAutoLocation; }
            set { hasAutoLocation = value; IsPropertiesChanged = true; }
        }

        /// <summary>
        /// Style of the item buttons; null keeps the default button look.
        /// </summary>
        public Style Style
        {
            get { return style; }
            set { style = value; IsPropertiesChanged = true; }
        }
        #endregion

        #region state
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        public bool IsKeyboardShortcutEnabled
        {
            get { return isKeyboardShortcutEnabled; }
            set { isKeyboardShortcutEnabled = value; }
        }

        public bool IsOpen
        {
            get { return isOpen; }
        }

        /// <summary>
        /// True after a look setter ran, so the window rebuilds its cached canvases. The window
        /// clears it when the menu closes.
        /// </summary>
        public bool IsPropertiesChanged
        {
            get { return isPropertiesChanged; }
            set { isPropertiesChanged = value; }
        }

        /// <summary>
        /// True once the shared window has been built and shown for the first time.
        /// </summary>
        public bool IsInitializedRingMenuWindow
        {
            get { return isInitializedRingMenuWindow; }
        }

        public RingMenuItemCollection Items
        {
            get { return items; }
        }

        /// <summary>
        /// Centre of the ring on the screen.
        /// </summary>
        public Point Location
        {
            get { return location; }
            set { location = value; }
        }

        /// <summary>
        /// Folder that relative icon paths are read from; "" for the program's folder.
        /// </summary>
        public string RelatedSourceLocation
        {
            get { return relatedSourceLocation; }
            set { relatedSourceLocation = value; }
        }

        /// <summary>
        /// Shown first in the navigation path; "" shows none.
        /// </summary>
        public string RootName
        {
            get { return rootName; }
            set { rootName = value; }
        }

        /// <summary>
        /// The menu that going back from the top level of this one shows again.
        /// </summary>
        public RingMenu RootMenu
        {
            get { return rootMenu; }
            set { rootMenu = value; }
        }
        #endregion

        #region source of the item methods
        /// <summary>
        /// Object whose methods the items' MethodName and XML Click, Enter and Leave name.
        /// </summary>
        public object SourceObject
        {
            get { return sourceObject; }
            set { sourceObject = value; }
        }

        public string SourceObjectName
        {
            get { return sourceObject == null ? null : sourceObject.GetType().FullName; }
        }

        /// <summary>
        /// The assembly of SourceObject, or this library's when there is none.
        /// </summary>
        public Assembly Assembly
        {
            get { return sourceObject == null ? typeof(RingMenu).Assembly : sourceObject.GetType().Assembly; }
        }
        #endregion

        #region methods
        /// <summary>
        /// Shows this menu with its centre at location.
        /// </summary>
        public void showRingMenu(Point location)
        {
            RingMenuStaticBridge.RingMenuBase = this;
            if (!isInitializedRingMenuWindow)
            {
                RingMenuStaticBridge.restoreRingMenuWindow();
                isInitializedRingMenuWindow = true;
            }
            RingMenuStaticBridge.showRingMenu(location);
        }

        /// <summary>
        /// Replaces the items, and the colours and rates the root element names, with those of an
        /// XML file.
        /// </summary>
        public void loadXml(string path)
        {
            RingMenuStaticBridge.RingMenuBase = this;
            RingMenuStaticBridge.RingMenu.loadXml(path);
        }

        /// <summary>
        /// A submenu shows its root menu again at its own location.
        /// </summary>
        public void callRootRingMenu()
        {
            if (rootMenu != null)
            {
                rootMenu.showRingMenu(location);
            }
        }
        #endregion

        #region events
        public event ShowingRingMenuEventHandler Showing;
        public event PreviewButtonActionEventHandler PreviewButtonAction;
        public event SelectionRingMenuChangedEventHandler SelectionRingMenuChanged;
        public event EventHandler Showed;
        public event EventHandler Closing;
        public event EventHandler Closed;

        internal void invokeHandlerShowingRingMenu()
        {
            if (Showing != null)
            {
                foreach (ShowingRingMenuEventHandler handler in Showing.GetInvocationList())
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        internal void invokeHandlerPreviewRingMenu(EventArgs e)
        {
            if (PreviewButtonAction != null)
            {
                foreach (PreviewButtonActionEventHandler handler in PreviewButtonAction.GetInvocationList())
                {
                    handler(this, e);
                }
            }
        }

        /// <summary>
        /// Raises SelectionRingMenuChanged.
        /// </summary>
        internal void invokeHandler(SelectionRingMenuChangedEventArgs e)
        {
            if (SelectionRingMenuChanged != null)
            {
                foreach (SelectionRingMenuChangedEventHandler handler in SelectionRingMenuChanged.GetInvocationList())
                {
                    handler(this, e);
                }
            }
        }

        internal void invokeHandlerShowedRingMenu(EventArgs e)
        {
            invokeEventHandler(Showed, e);
        }

        internal void invokeHandlerClosingRingMenu(EventArgs e)
        {
            invokeEventHandler(Closing, e);
        }

        internal void invokeHandlerClosedRingMenu(EventArgs e)
        {
            invokeEventHandler(Closed, e);
        }

        private void invokeEventHandler(EventHandler eventHandler, EventArgs e)
        {
            if (eventHandler != null)
            {
                foreach (EventHandler handler in eventHandler.GetInvocationList())
                {
                    handler(this, e);
                }
            }
        }
        #endregion
    }
}
