/*
 * A List of RingMenuItem that raises the internal AddedItem event after each Add or AddRange call,
 * handing subscribers the items just added. Those two methods hide the List versions with new
 * rather than override them, so adding through a List<RingMenuItem> or IList reference, or with
 * Insert, skips the event. An optional parent item can be fixed at construction and read back
 * through ParentItem.
 */
using System;
using System.Collections.Generic;

namespace ProjectRingMenu
{
    public delegate void AddeddRingMenuEventHandler(object sender, AddedRingMEnuEventArgs e);
    public class AddedRingMEnuEventArgs : EventArgs
    {
        public IEnumerable<RingMenuItem> newItems;
    }

    public class RingMenuItemCollection : List<RingMenuItem>
    {
        internal event AddeddRingMenuEventHandler AddedItem;

        internal void invokeHandlerAddItem(IEnumerable<RingMenuItem> newItems)
        {
            AddedRingMEnuEventArgs e = new AddedRingMEnuEventArgs();
            e.newItems = newItems;
            if (AddedItem != null)
            {
                // Subscribers are called one by one in invocation-list order with the same args;
                // an exception from one propagates and the later ones are not called.
                foreach (AddeddRingMenuEventHandler h in this.AddedItem.GetInvocationList())
                {
                    h(this, e);
                }
            }
        }

        public RingMenuItemCollection(){}
        public RingMenuItemCollection(RingMenuItem item)
        {
            this.parentItem = item;
        }

        /// <summary>
        /// Set by the one-argument constructor and null after the parameterless one unless other
        /// code in the assembly assigns it.
        /// </summary>
        internal RingMenuItem parentItem;
        public RingMenuItem ParentItem
        {
            get { return parentItem; }
        }

        public new void Add(RingMenuItem item)
        {
            List<RingMenuItem> newItem = new List<RingMenuItem>();
            newItem.Add(item);
            base.Add(item);
            // The event fires only after the item is in the list; the one-element list gives
            // single and bulk adds the same shape for subscribers.
            this.invokeHandlerAddItem(newItem);
        }

        public new void AddRange(IEnumerable<RingMenuItem> collection)
        {
            base.AddRange(collection);
            // The caller's sequence is passed on as is, so a lazily built sequence is enumerated
            // again by any subscriber that reads newItems.
            this.invokeHandlerAddItem(collection);
        }

    }
}
