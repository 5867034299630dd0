/*
 * Holds a height and width together with their minimum and maximum bounds; maximums start
 * unbounded.
 */
using System;

namespace ixlaDor
{
    internal class Dimension
    {
        public double Height = 0.0;
        public double MinHeight = 0.0;
        public double Width = 0.0;
        public double MinWidth = 0.0;
        public double MaxHeight = Double.PositiveInfinity;
        public double MaxWidth = Double.PositiveInfinity;
    }
}
