using System;

namespace ProjectRingMenu
{
    /// <summary>
    /// Handlers receive each intercepted keyboard or mouse input event with its data.
    /// </summary>
    delegate void KeyboardHookedEventHandler(object sender, KeyboardHookedEventArgs e);
    delegate void MouseHookedEventHandler(object sender, MouseHookedEventArgs e);

    /// <summary>
    /// One intercepted mouse event. Setting Cancel swallows it, so no program sees it.
    /// </summary>
    class MouseHookedEventArgs : EventArgs
    {
        private MouseMessage message;
        private MouseState state;

        internal MouseHookedEventArgs(MouseMessage message, ref MouseState state)
        {
            this.message = message;
            this.state = state;
        }

        public MouseMessage Message
        {
            get { return message; }
        }

        /// <summary>
        /// The cursor in screen pixels.
        /// </summary>
        public System.Drawing.Point Point
        {
            get { return state.Point; }
        }

        public WheelData WheelData
        {
            get { return state.WheelData; }
        }

        public bool Cancel { get; set; }
    }

    /// <summary>
    /// One intercepted key event. Setting Cancel swallows it, so no program sees it.
    /// </summary>
    class KeyboardHookedEventArgs : EventArgs
    {
        private KeyboardMessage message;
        private KeyboardState state;

        internal KeyboardHookedEventArgs(KeyboardMessage message, ref KeyboardState state)
        {
            this.message = message;
            this.state = state;
        }

        public System.Windows.Forms.Keys KeyCode
        {
            get { return state.KeyCode; }
        }

        /// <summary>
        /// Down for KeyDown and SysKeyDown, Up for KeyUp and SysKeyUp.
        /// </summary>
        public KeyboardUpDown UpDown
        {
            get { return (message == KeyboardMessage.KeyDown || message == KeyboardMessage.SysKeyDown) ? KeyboardUpDown.Down : KeyboardUpDown.Up; }
        }

        public bool Cancel { get; set; }
    }
}
