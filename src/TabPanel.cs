/*
 * Lays out tab headers in one row. When they do not fit, it shows a window of them by sliding the
 * whole panel left with a render transform. MeasureOverride records the available size, and
 * MeasureHorizontal then computes a rectangle for each child, the total extent, how many tabs fit
 * and the first visible index. ArrangeOverride places every child at its rectangle, then
 * translates the panel so the first visible tab sits at the origin. It also tells the owning
 * ScrollViewer when extent or size change. CustomizedTabControl calls MakeVisible to move that
 * window onto a given tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Media;

namespace ixlaDor
{
    public class TabPanel : Panel, IScrollInfo
    {
        #region fields

        /// <summary>
        /// Set by the ScrollViewer through ScrollOwner. InvalidateScrollInfo is called on it
        /// whenever extent, size or offsets change.
        /// </summary>
        private ScrollViewer scrollViewerOwner;

        /// <summary>
        /// How many tabs fit side by side. It equals the child count unless the tabs would have to
        /// be narrower than the minimum width.
        /// </summary>
        private int maxVisibleItemCount;
        /// <summary>
        /// One layout rectangle per child, indexed like InternalChildren. It grows to match the
        /// children but is never shortened.
        /// </summary>
        private readonly List<Rect> AllChildRects;
        /// <summary>
        /// Index of the leftmost visible tab. ArrangeOverride turns it into the render offset.
        /// </summary>
        private int _firstIndex;

        #endregion

        #region properties

        /// <summary>
        /// Minimum tab width from the templated CustomizedTabControl, or 0 when the panel is not
        /// inside one.
        /// </summary>
        private double MinChildWidth
        {
            get
            {
                double width = 0;
                CustomizedTabControl parent = this.TemplatedParent as CustomizedTabControl;
                if (parent != null) width = parent.TabItemMinWidth;
                return width;
            }
        }

        private double MinChildHeight
        {
            get
            {
                double height = 0;
                CustomizedTabControl parent = this.TemplatedParent as CustomizedTabControl;
                if (parent != null) height = parent.TabItemMinHeight;
                return height;
            }
        }

        private double MaxChildWidth
        {
            get
            {
                double width = Double.PositiveInfinity;
                CustomizedTabControl parent = this.TemplatedParent as CustomizedTabControl;
                if (parent != null) width = parent.TabItemMaxWidth;
                return Double.PositiveInfinity;
            }
        }

        private double MaxChildHeight
        {
            get
            {
                double height = Double.PositiveInfinity;
                CustomizedTabControl parent = this.TemplatedParent as CustomizedTabControl;
                if (parent != null) height = parent.TabItemMaxHeight;
                return Double.PositiveInfinity;
            }
        }

        /// <summary>
        /// The owner's selected index, or -1 when there is no CustomizedTabControl parent.
        /// </summary>
        private int SelectedIndex
        {
            get
            {
                int index = -1;
                CustomizedTabControl parent = this.TemplatedParent as CustomizedTabControl;
                if (parent != null)
                    index = parent.SelectedIndex;
                return index;
            }
        }

        private int FirstIndex
        {
            get
            {
                return _firstIndex;
            }
            set
            {
                // Negative values are clamped to 0.
                if (value < 0) _firstIndex = 0;
                else
                {
                    _firstIndex = value;
                    int offset = this.LastIndex - this.InternalChildren.Count - 1;
                    if (offset > 0) FirstIndex = FirstIndex - offset;
                }
            }
        }

        /// <summary>
        /// Index of the rightmost tab in the visible window. For FirstIndex 3 and 2 visible tabs it
        /// is 4.
        /// </summary>
        private int LastIndex
        {
            get
            {
                return this._firstIndex + maxVisibleItemCount - 1;
            }
        }

        /// <summary>
        /// Used as the panel's RenderTransform. Its negative offset slides the row left so the
        /// first visible tab is drawn at the left edge.
        /// </summary>
        private readonly System.Windows.Media.TranslateTransform renderTranslateTransform = new System.Windows.Media.TranslateTransform();
        /// <summary>
        /// Top-left corner of the first visible tab's rectangle. It is reported to the ScrollViewer
        /// as the horizontal and vertical offset.
        /// </summary>
        private Point offsetPoint = new Point(0, 0);
        private Size oldExtentSize = new Size(0, 0);
        /// <summary>
        /// Total size of all tab rectangles placed side by side. oldExtentSize keeps the value last
        /// reported so that changes can be detected.
        /// </summary>
        private Size extentSize = new Size(0, 0);
        private Size lastSize = new Size(0, 0);
        private Size viewPortSize = new Size(0, 0);

        #endregion

        #region Constructor


        public TabPanel()
            : base()
        {
            this.RenderTransform = renderTranslateTransform;
            AllChildRects = new List<Rect>(4);
        }
        #endregion

        private bool _canHScroll;
        private bool _canVScroll;

        protected override Size MeasureOverride(Size actualSize)
        {
            // The available size is kept as the viewport reported through IScrollInfo, and it
            // decides how many tabs fit.
            viewPortSize = actualSize;
            return MeasureHorizontal(actualSize);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The ScrollViewer caches extent and viewport, so it is told to query them again
            // whenever either changes.
            if (oldExtentSize != extentSize)
            {
                oldExtentSize = extentSize;
                if (scrollViewerOwner != null) scrollViewerOwner.InvalidateScrollInfo();
            }
            
            if (finalSize != lastSize)
            {
                lastSize = finalSize;
                if (scrollViewerOwner != null) scrollViewerOwner.InvalidateScrollInfo();
            }

            bool needMeasure = false;
            // When everything fits again, the offset is reset and a new measure is requested, so
            // the layout is recomputed with no shift.
            if (extentSize.Width <= viewPortSize.Width && offsetPoint.X > 0)
            {
                offsetPoint.X = 0;
                renderTranslateTransform.X = 0;
                if (scrollViewerOwner != null) scrollViewerOwner.InvalidateScrollInfo();
                needMeasure = true;
            }

            if (extentSize.Height <= viewPortSize.Height && offsetPoint.Y > 0)
            {
                offsetPoint.Y = 0;
                renderTranslateTransform.Y = 0;
                if (scrollViewerOwner != null) scrollViewerOwner.InvalidateScrollInfo();
                needMeasure = true;
            }
            if (needMeasure) this.InvalidateMeasure();

            // Children are arranged at their full-row positions, including those outside the
            // visible window. The render transform decides which ones show.
            for (int i = 0; i < this.InternalChildren.Count; ++i)
            {
                this.InternalChildren[i].Arrange(AllChildRects[i]);
            }

            if (this.InternalChildren.Count > 0)
            {
                // For example, with 125-wide tabs and FirstIndex 3 the offset is 375. The row is
                // drawn 375 to the left, so tab 3 starts at the left edge.
                offsetPoint = AllChildRects[FirstIndex].TopLeft;
                renderTranslateTransform.X = -offsetPoint.X;
                renderTranslateTransform.Y = -offsetPoint.Y;
            }

            return finalSize;
        }

        private Size MeasureHorizontal(Size actualSize)
        {
            // A rectangle must exist for every child before the rectangles are filled by index
            // below.
            EnsureAllChildRects();

            double max = 0;
            int total = this.InternalChildren.Count;
            double titleWidth = 0;
            double[] widthArray = new double[total];
            int index = 0;

            foreach (UIElement child in this.InternalChildren)
            {
                CloseableTabItem i = child as CloseableTabItem;
                // Any child that is not a CloseableTabItem makes the whole panel measure as empty.
                if (i == null) return new Size(0.0, 0.0);
                TabControlHelper.SetDimensions(i);
                // Each tab is measured at unlimited size to get its natural width and height.
                i.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                TabControlHelper.ClearDimensions(i);
                // The row height is the tallest tab, rounded up, and at least the minimum tab
                // height.
                max = Math.Max(max, Math.Ceiling(i.DesiredSize.Height));

                // Each natural width is rounded up and raised to at least the minimum width.
                widthArray[index] = Math.Min(MaxChildWidth, Math.Max(MinChildWidth, Math.Ceiling(i.DesiredSize.Width)));
                titleWidth += widthArray[index++];
            }
            max = Math.Max(MinChildHeight, Math.Min(MaxChildHeight, max));
            this.extentSize = new Size(titleWidth, max);

            //actuial size can content total elements. 
            if (titleWidth <= actualSize.Width)
            {
                // In the first case every tab keeps its natural width. For example, natural widths
                // 120, 80 and 150 with minimum 100 become 120, 100 and 150. Their total of 370
                // fits in 400, and they are placed at x 0, 120 and 220.
                FirstIndex = 0;
                this.maxVisibleItemCount = total;
                double x = 0;
                for (int i = 0; i < total; ++i)
                {
                    this.AllChildRects[i] = new Rect(x, 0, widthArray[i], max);
                    x += widthArray[i];
                    if (this.InternalChildren[i] is FrameworkElement)
                        (this.InternalChildren[i] as FrameworkElement).Measure(new Size(widthArray[i], max));
                }
                // With unlimited width the panel asks for the extent. Otherwise it takes all the
                // width it was offered.
                return new Size(double.IsInfinity(actualSize.Width) ? this.extentSize.Width : actualSize.Width, max);
            }

            //actuial size can't content total elements.
            double childWidth = Math.Min(MaxChildWidth, actualSize.Width / total);
            // In the second case the tabs share the width equally, which is allowed while each
            // share is at least the minimum. For example, 300 wide with 3 tabs gives each tab 100,
            // which meets a minimum of 100, so all stay visible.
            if (childWidth >= MinChildWidth)
            {
                FirstIndex = 0;
                this.maxVisibleItemCount = total;
                titleWidth = 0;
                double x = 0;
                for (int i = 0; i < total; ++i)
                {
                    widthArray[i] = childWidth;
                    this.AllChildRects[i] = new Rect(x, 0, widthArray[i], max);
                    titleWidth += childWidth;
                    x += widthArray[i];

                    if (this.InternalChildren[i] is FrameworkElement)
                        (this.InternalChildren[i] as FrameworkElement).Measure(new Size(widthArray[i], max));
                }
                this.extentSize = new Size(titleWidth, max);
                return new Size(double.IsInfinity(actualSize.Width) ? this.extentSize.Width : actualSize.Width, max);
            }
            else
            {
                //actualSize < minChildWidth*total. the layout style should be changed.
                this.maxVisibleItemCount = (int)Math.Floor(viewPortSize.Width / MinChildWidth);
                // At least one tab is shown, even if it is narrower than the minimum.
                if (this.maxVisibleItemCount == 0) this.maxVisibleItemCount = 1;
                // In the third case only maxVisibleItemCount tabs fit, and they share the width.
                // For example, 250 wide with minimum 100 and 5 tabs gives floor(2.5) = 2 visible
                // tabs. Each is 125 wide, and the extent is 625.
                childWidth = actualSize.Width / this.maxVisibleItemCount;

                // The window start is chosen so the selected tab stays visible. The window moves
                // as little as needed and does not run past the last tab.
                int selIndex = this.SelectedIndex;
                if (selIndex != -1)
                {
                    // The selected tab is left of the window, so the window starts at it, or at
                    // total minus visible count when that would overflow.
                    if (this._firstIndex > selIndex)
                    {
                        int mid = selIndex;
                        if (mid + this.maxVisibleItemCount < total) FirstIndex = mid;
                        else
                        {
                            int newIndex = total - this.maxVisibleItemCount;
                            if (newIndex < 0) newIndex = 0;
                            FirstIndex = newIndex;
                        }
                    }
                    else
                    {
                        if (this._firstIndex + this.maxVisibleItemCount < total)
                        {
                            // The selected tab is already inside the window, so the current start
                            // is kept.
                            if (this._firstIndex + this.maxVisibleItemCount > selIndex)
                            {
                                FirstIndex = this._firstIndex;
                            }
                            else
                            {
                                // The selected tab is right of the window. For example, 5 tabs, 2
                                // visible, start 0 and selection 3 give 3 + 2 = 5, which is not
                                // below 5, so the start becomes 5 - 2 = 3.
                                int mid = selIndex;
                                if (mid + this.maxVisibleItemCount < total) FirstIndex = mid;
                                else
                                {
                                    int newIndex = total - this.maxVisibleItemCount;
                                    if (newIndex < 0) newIndex = 0;
                                    FirstIndex = newIndex;
                                }
                            }
                        }
                        else
                        {
                            // The current window would reach past the last tab, so it is pulled
                            // back to end at it.
                            int newIndex = total - this.maxVisibleItemCount;
                            if (newIndex < 0) newIndex = 0;
                            FirstIndex = newIndex;
                        }
                    }
                }
                else
                {
                    // With no selection the start is kept unless the window runs past the end.
                    if (this._firstIndex + this.maxVisibleItemCount < total) FirstIndex = this._firstIndex;
                    else
                    {
                        int newIndex = total - this.maxVisibleItemCount;
                        if (newIndex < 0) newIndex = 0;
                        FirstIndex = newIndex;
                    }
                }

                titleWidth = 0;
                double x = 0;
                // Every tab, visible or not, gets an equal-width rectangle in one row, so the
                // render offset taken from FirstIndex picks the visible ones.
                for (int i = 0; i < total; ++i)
                {
                    widthArray[i] = childWidth;
                    titleWidth += childWidth;
                    this.AllChildRects[i] = new Rect(x, 0, widthArray[i], max);
                    x += widthArray[i];
                    if (this.InternalChildren[i] is FrameworkElement)
                        (this.InternalChildren[i] as FrameworkElement).Measure(new Size(widthArray[i], max));
                }
                this.extentSize = new Size(titleWidth, max);
                return new Size(double.IsInfinity(actualSize.Width) ? this.extentSize.Width : actualSize.Width, max);
            }
        }


        private void EnsureAllChildRects()
        {
            // Adds empty rectangles until there is one per child. Extra entries left by removed
            // children stay and are ignored.
            while (this.InternalChildren.Count > this.AllChildRects.Count)
                this.AllChildRects.Add(new Rect());
        }



        #region IScrollInfo Members

        public Rect MakeVisible(Visual _visual, Rect _rectangle)
        {
            // Layout is forced first, so maxVisibleItemCount and the rectangles reflect the
            // current tabs before the window moves.
            this.InvalidateMeasure();
            this.UpdateLayout();

            CustomizedTabControl owner = ItemsControl.GetItemsOwner(this) as CustomizedTabControl;
            if (owner == null) return Rect.Empty;

            int index = -1;

            //make visible
            for (int i = 0; i < owner.ItemCount; ++i)
            {
                // The visual is matched by reference against the owner's TabItems. A visual that
                // is not one of them leaves the window unchanged.
                if (_visual.Equals(owner.GetItem(i)))
                {
                    index = i;
                    break;
                }
            }

            if (index >= 0)
            {
                // The window moves the least amount needed: a tab left of it becomes the first,
                // and a tab right of it becomes the last. For example, start 0 with 2 visible and
                // index 4 gives start 0 + (4 - 1) = 3.
                if (index < FirstIndex)
                {
                    FirstIndex = index;
                }
                else if (index > LastIndex)
                {
                    FirstIndex = FirstIndex + (index - LastIndex);
                }
                this.InvalidateArrange();
            }


            // The panel moves itself, so an empty rectangle is returned whether or not the tab was
            // found.
            return Rect.Empty;
        }

        public ScrollViewer ScrollOwner
        {
            get
            {
                return this.scrollViewerOwner;
            }
            set
            {
                scrollViewerOwner = value;
            }
        }

        public double ExtentHeight
        {
            get
            {
                return extentSize.Height;
            }
        }

        public double ExtentWidth
        {
            get
            {
                return extentSize.Width;
            }
        }

        /// <summary>
        /// Offsets come from the first visible tab's rectangle as set during arrange, not from a
        /// value set by the ScrollViewer.
        /// </summary>
        public double HorizontalOffset
        {
            get
            {
                return offsetPoint.X;
            }
        }

        public double VerticalOffset
        {
            get
            {
                return offsetPoint.Y;
            }
        }

        public double ViewportHeight
        {
            get
            {
                return viewPortSize.Height;
            }
        }

        public double ViewportWidth
        {
            get
            {
                return viewPortSize.Width;
            }
        }

        public bool CanHorizontallyScroll
        {
            get
            {
                return _canHScroll;
            }
            set
            {
                _canHScroll = value;
            }
        }

        public bool CanVerticallyScroll
        {
            get
            {
                return _canVScroll;
            }
            set
            {
                _canVScroll = value;
            }
        }

        public void LineDown()
        {
        }

        public void LineLeft()
        {
        }

        public void LineRight()
        {
        }

        public void LineUp()
        {
        }

        public void MouseWheelDown()
        {
        }

        public void MouseWheelLeft()
        {
        }

        public void MouseWheelRight()
        {
        }

        public void MouseWheelUp()
        {
        }

        public void PageDown()
        {
        }

        public void PageLeft()
        {
        }

        public void PageRight()
        {
        }

        public void PageUp()
        {
        }

        public void SetHorizontalOffset(double offset)
        {
        }

        public void SetVerticalOffset(double offset)
        {
        }

        #endregion
    }
}
