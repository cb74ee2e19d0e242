/*
 * A Canvas holding one Rectangle, which starts empty and can be swapped through the Rectangle
 * property; only this assembly can construct it.
 */
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Controls;

namespace ProjectRingMenu
{
    class DescriptionCanvas:Canvas
    {
        private Rectangle rectangle = new Rectangle();

        public Rectangle Rectangle
        {
            get{return rectangle;}
            set { rectangle = value; }
        }

        internal DescriptionCanvas()
        {
        }

    }
}
