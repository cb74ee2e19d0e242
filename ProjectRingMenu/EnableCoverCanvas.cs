/*
 * A gray, half-transparent Canvas bound to one RingMenuButton, which the constructor links in both
 * directions by storing the button and setting the button's EnableCanvas to itself.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace ProjectRingMenu
{
    public class EnableCoverCanvas : Canvas
    {
        private RingMenuButton button;

        public RingMenuButton Button
        {
            get { return button; }
            set { button = value; }
        }

        public EnableCoverCanvas(RingMenuButton _button)
        {
            // The back-reference is set first, so a null button throws here before any field of
            // the cover is assigned.
            _button.EnableCanvas = this;
            button = _button;
            this.IsHitTestVisible = true;
            this.Background = Brushes.Gray;
            this.Opacity = 0.5;
            this.Margin = new Thickness(0);
        }

    }

}
