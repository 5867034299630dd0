using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ixlaDor
{
    /// <summary>
    /// Helpers that CustomizedTabControl and TabPanel share.
    /// </summary>
    internal static class TabControlHelper
    {
        /// <summary>
        /// The TabPanel that hosts the control's tabs, searched breadth first through the visual
        /// tree; null when there is none, e.g. before the template is applied.
        /// </summary>
        public static TabPanel FindTabPanel(TabControl control)
        {
            Queue<DependencyObject> queue = new Queue<DependencyObject>();
            queue.Enqueue(control);
            while (queue.Count > 0)
            {
                DependencyObject current = queue.Dequeue();
                TabPanel panel = current as TabPanel;
                if (panel != null && ItemsControl.GetItemsOwner(panel) == control)
                    return panel;
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(current); ++i)
                    queue.Enqueue(VisualTreeHelper.GetChild(current, i));
            }
            return null;
        }

        /// <summary>
        /// Keeps the item's size limits in item.Dimension and lifts them, so that the next Measure
        /// gives the header's natural size.
        /// </summary>
        public static void SetDimensions(CloseableTabItem item)
        {
            Dimension dimension = new Dimension();
            dimension.Width = item.Width;
            dimension.Height = item.Height;
            dimension.MinWidth = item.MinWidth;
            dimension.MinHeight = item.MinHeight;
            dimension.MaxWidth = item.MaxWidth;
            dimension.MaxHeight = item.MaxHeight;
            item.Dimension = dimension;

            item.Width = Double.NaN;
            item.Height = Double.NaN;
            item.MinWidth = 0.0;
            item.MinHeight = 0.0;
            item.MaxWidth = Double.PositiveInfinity;
            item.MaxHeight = Double.PositiveInfinity;
        }

        /// <summary>
        /// Puts back the limits that SetDimensions kept.
        /// </summary>
        public static void ClearDimensions(CloseableTabItem item)
        {
            Dimension dimension = item.Dimension;
            item.Width = dimension.Width;
            item.Height = dimension.Height;
            item.MinWidth = dimension.MinWidth;
            item.MinHeight = dimension.MinHeight;
            item.MaxWidth = dimension.MaxWidth;
            item.MaxHeight = dimension.MaxHeight;
            item.Dimension = null;
        }
    }
}
