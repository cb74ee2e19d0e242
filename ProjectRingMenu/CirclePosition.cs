using System;
using System.Windows;

namespace ProjectRingMenu
{
    /// <summary>
    /// Places items on the ring round its centre (0,0).
    /// </summary>
    static class CirclePosition
    {
        /// <summary>
        /// The point at angle degrees on a circle of the given radius, in screen orientation: 0 is
        /// right, 90 is down and -90 is the top.
        /// </summary>
        internal static Point getPointOnCircle(double radius, double angle)
        {
            double radian = angle * Math.PI / 180;
            return new Point(radius * Math.Cos(radian), radius * Math.Sin(radian));
        }
    }
}
