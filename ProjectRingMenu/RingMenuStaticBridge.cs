/*
 * Keeps one shared RingMenuWindow and the current RingMenu for the whole assembly. Assigning
 * RingMenuBase also pushes the menu into the current window. showRingMenu makes the window
 * visible, and if WPF refuses with InvalidOperationException it rebuilds the window through
 * restoreRingMenuWindow, then hands the mouse point to whichever window is current and tells it to
 * show its menus.
 */
using System;
using System.Windows;
using System.Windows.Controls;


namespace ProjectRingMenu
{
    internal static class RingMenuStaticBridge
    {
        private static RingMenu ringMenuBase = null;

        private static RingMenuWindow ringMenu = new RingMenuWindow();
        internal static RingMenuWindow RingMenu
        {
            get { return ringMenu; }
            set { ringMenu = value; }
        }


        internal static RingMenu RingMenuBase
        {
            get { return ringMenuBase; }
            set
            {
                ringMenuBase = value;
                ringMenu.setRingMenuBase(ringMenuBase);
            }
        }

        internal static void showRingMenu(Point mousePoint)
        {
            try
            {
                ringMenu.Visibility = Visibility.Visible;
            }
            catch (System.InvalidOperationException)
            {
                restoreRingMenuWindow();
            }


            // Runs after the try block, so when the catch replaced the window the point and
            // showMenus go to the rebuilt one.
            ringMenu.mousePoint = mousePoint;
            ringMenu.showMenus();

        }

        internal static void restoreRingMenuWindow()
        {
            Visibility descriptionCanvasVis = ringMenu.descriptionCanvasVisibility;
            // The new window takes over the old one's description canvas visibility and menu, so a
            // rebuild keeps those settings.
            ringMenu = new RingMenuWindow();
            // Showing at opacity 0 and then hiding creates the window without it appearing on
            // screen; its Visibility ends as Hidden.
            ringMenu.Opacity = 0;
            ringMenu.descriptionCanvasVisibility = descriptionCanvasVis;
            ringMenu.Show();
            
            ringMenu.setRingMenuBase(ringMenuBase);
            ringMenu.Visibility = Visibility.Hidden;
        }

    }
}
