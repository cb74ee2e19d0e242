/*
 * A WPF Button that relays its mouse-enter, mouse-leave and click events to the RingMenuItem in
 * BaseItem, passing the original event args on unchanged, so listeners attach to the item rather
 * than to each button. The constructor subscribes the three relays once per instance. The other
 * properties only store parts and flags that other code assigns, such as the label, the icon, the
 * abbreviation and enabled flags, and the cover canvas that EnableCoverCanvas registers through
 * EnableCanvas.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace ProjectRingMenu
{
    public class RingMenuButton : Button
    {
        private Canvas baseCanvas;

        private TextBlock labelTextBlock;
        private Canvas iconCanvas;
        private Canvas enableCanvas;

        /// <summary>
        /// Both flags are only stored and returned in this class; their defaults, not abbreviated
        /// and enabled, hold until other code changes them.
        /// </summary>
        private bool isAbbreviated = false;

        private bool isItemEnable = true;

        /// <summary>
        /// Starts null and every relay handler dereferences it, so it must be assigned before the
        /// button can be clicked or hovered, or the first such event throws NullReferenceException.
        /// </summary>
        private RingMenuItem baseItem = null;



        #region properties
        public Canvas BaseCanvas
        {
            get { return baseCanvas; }
            set { baseCanvas = value; }
        }

        public TextBlock LabelTextBlock
        {
            get { return labelTextBlock; }
            set { labelTextBlock = value; }
        }

        public Canvas IconCanvas
        {
            get { return iconCanvas; }
            set { iconCanvas = value; }
        }

        public Canvas EnableCanvas
        {
            get { return enableCanvas; }
            set { enableCanvas = value; }
        }

        public bool IsAbbreviated
        {
            get { return isAbbreviated; }
            set { isAbbreviated = value; }
        }

        public bool IsItemEnable
        {
            get { return isItemEnable; }
            set { isItemEnable = value; }
        }

        public RingMenuItem BaseItem
        {
            get { return baseItem; }
            set { baseItem = value; }
        }
        #endregion



        public RingMenuButton()
            : base()
        {
            this.MouseEnter += new MouseEventHandler(this.RingMenuButton_MouseEnter);
            this.MouseLeave += new MouseEventHandler(this.RingMenuButton_MouseLeave);
            this.Click += new RoutedEventHandler(this.RingMenuButton_Click);
        }

        #region handler
        private void RingMenuButton_Click(object sender, RoutedEventArgs e)
        {
            this.BaseItem.invokeHandlerClickRingMenu(e);
        }

        private void RingMenuButton_MouseLeave(object sender, MouseEventArgs e)
        {
            this.BaseItem.invokeHandlerLeaveRingMenu(e);
            
        }

        private void RingMenuButton_MouseEnter(object sender, MouseEventArgs e)
        {
            this.BaseItem.invokeHandlerEnterRingMenu(e);
        }
        #endregion

    }

}
