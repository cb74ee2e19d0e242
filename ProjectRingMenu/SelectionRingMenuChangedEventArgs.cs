/*
 * Delegate and event data for a selection change, carrying the newly selected RingMenuItem in a
 * public field.
 */
using System;

namespace ProjectRingMenu
{
    public delegate void SelectionRingMenuChangedEventHandler(object sender, SelectionRingMenuChangedEventArgs e);
    public class SelectionRingMenuChangedEventArgs : System.EventArgs
    {
        public RingMenuItem newItem;

     
    }
}
