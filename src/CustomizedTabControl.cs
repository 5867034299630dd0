/*
 * A TabControl that hides itself when it has no tabs, selects and scrolls to newly added tabs, and
 * offers a drop-down list of every tab. OnApplyTemplate finds the template's PART_DropDown toggle
 * button, which builds a fresh ContextMenu each time it is checked. Picking an entry scrolls that
 * tab into view through the TabPanel found by TabControlHelper and then focuses it. Closing the
 * menu unchecks the button, so the next click rebuilds the list. TabPanel reads the tab size
 * limits kept here through its TemplatedParent when it measures.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace ixlaDor
{
    [TemplatePart(Name = "PART_DropDown", Type = typeof(ToggleButton))]
    [TemplatePart(Name = "PART_ScrollViewer", Type = typeof(ScrollViewer))]
    public class CustomizedTabControl : TabControl
    {
        #region properties
        private ToggleButton SelectToggleButton;

        /// <summary>
        /// When true, a newly added tab is selected and focused. When false, the tab that was
        /// selected before the add is selected again.
        /// </summary>
        public bool CanNewItemFocused { get; set; }

        public double TabItemMinWidth { get; set; }
        public double TabItemMinHeight { get; set; }

        /// <summary>
        /// Returns zero when Items is null. MakeVisible in TabPanel loops up to this count.
        /// </summary>
        public int ItemCount
        {
            get
            {
                if (Items != null)
                {
                    return Items.Count;
                }
                return 0;
            }
        }

        public double TabItemMaxWidth { get; set; }
        public double TabItemMaxHeight { get; set; }
        #endregion

        #region constructor

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
        static CustomizedTabControl()
        {
            // Points the default style key at this type, so its own theme style is used instead of
            // the base TabControl style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomizedTabControl),
                new FrameworkPropertyMetadata(typeof(CustomizedTabControl)));
        }

        public CustomizedTabControl()
        {
            CanNewItemFocused = true;
            TabItemMaxHeight = 50;
            TabItemMaxWidth = 500;
            TabItemMinHeight = 20;
            TabItemMinWidth = 100;
        }

        #endregion

        #region functions

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            //Get the ToggleButton instance from template.
            this.SelectToggleButton = this.Template.FindName("PART_DropDown", this) as ToggleButton;

            // A template without PART_DropDown has no drop-down list, and the handlers below check
            // for the missing button.
            if (this.SelectToggleButton != null)
            {
                //Bind toggleButton checked event.
                this.SelectToggleButton.Checked += new RoutedEventHandler(toggleButton_Checked);
            }
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The selection is read before base processing, which may move it, so it can be put
            // back when new tabs must not take focus. Items that are not TabItems make this cast
            // throw.
            TabItem oldItem = (TabItem)this.SelectedItem;
            base.OnItemsChanged(e);

            //If there is no tabItem, hide the control.
            if (this.Items.Count == 0)
            {
                this.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.Visibility = Visibility.Visible;
            }

            // Only additions are handled. For a multi-item add, only the last new item is selected
            // and scrolled to.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                // Before its container is generated, a tab item stands for itself.
                object newItem = e.NewItems[e.NewItems.Count - 1];
                TabItem item = (TabItem)this.ItemContainerGenerator.ContainerFromItem(newItem) ?? newItem as TabItem;
                if (this.CanNewItemFocused) this.SelectedItem = item;
                
                //make visible
                TabPanel panel = TabControlHelper.FindTabPanel(this);
                // TabPanel.MakeVisible moves its first visible index so that the new tab falls
                // inside the visible window.
                if (panel != null)
                    panel.MakeVisible(item, Rect.Empty);

                if (this.CanNewItemFocused) item.Focus();
                // Selects the earlier tab again, so tabs added in the background leave the user's
                // current tab in front.
                if (!this.CanNewItemFocused && oldItem != null)
                {
                    oldItem.IsSelected = true;
                }
            }
        }

        protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            // Base handling runs only when the key press starts on a tab itself and there is at
            // least one tab. Otherwise the base preview handler is skipped.
            if (!(e.OriginalSource is TabItem)) return;
            int count = this.ItemCount;
            if (count == 0) return;
            base.OnPreviewKeyDown(e);
        }
        #endregion

        #region event handler

        private void toggleButton_Checked(object sender, RoutedEventArgs e)
        {
            if (this.SelectToggleButton == null) return;
            //Clear binding trigger events.
            ContextMenu oldMenu = this.SelectToggleButton.ContextMenu;
            if (oldMenu != null)
            {
                // The previous menu's items are detached from the click handler before the menu is
                // dropped, so they no longer call back into this control.
                foreach (MenuItem mi in oldMenu.Items)
                    mi.Click -= new RoutedEventHandler(ContextMenuItem_Click);
            }
            this.SelectToggleButton.ContextMenu = null;

            //create a new contextMenu for use.
            ContextMenu contextmenu = new ContextMenu();
            contextmenu.PlacementTarget = this.SelectToggleButton;
            contextmenu.Placement = PlacementMode.Bottom;
            // Closing the menu unchecks the toggle button, which lets the next click raise Checked
            // again and rebuild the list.
            contextmenu.Closed += new RoutedEventHandler(ContextMenu_Closed);
            this.SelectToggleButton.ContextMenu = contextmenu;

            int index = 0;
            this.SelectToggleButton.ContextMenu.Items.Clear();
            // Every item must be a TabItem, or the foreach cast throws.
            foreach (TabItem item in Items)
            {
                object str = item.Header;
                MenuItem mi = new MenuItem();
                mi.Header = str;
                // The tab's position is stored as an invariant-culture string and parsed back in
                // ContextMenuItem_Click. For example, the third tab gets "2".
                mi.Tag = index.ToString(System.Globalization.CultureInfo.InvariantCulture);
                mi.Click += new RoutedEventHandler(ContextMenuItem_Click);

                //for high dpi
                mi.Margin = new Thickness(1, 1, 1, 1);

                this.SelectToggleButton.ContextMenu.Items.Add(mi);
                ++index;
            }

            this.SelectToggleButton.ContextMenu.IsOpen = true;
        }

        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            if (SelectToggleButton != null) SelectToggleButton.IsChecked = false;
        }

        private void ContextMenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem m = sender as MenuItem;
            if (m == null) return;
            int index = 0;
            // A tag that does not parse as an integer is ignored.
            if (int.TryParse(m.Tag.ToString(), out index))
            {
                TabItem item = GetItem(index);
                if (item == null) return;
                TabPanel panel = TabControlHelper.FindTabPanel(this);

                if (panel != null) panel.MakeVisible(item, Rect.Empty);
                // The chosen tab is brought into the TabPanel's visible window before it receives
                // focus.
                item.Focus();
            }
        }

        /// <summary>
        /// Throws from the items collection when index is outside 0..ItemCount-1. Returns null for
        /// an item that is not a TabItem.
        /// </summary>
        internal TabItem GetItem(int index)
        {
            if (this.Items != null)
                return this.Items[index] as TabItem;
            return null;
        }
        #endregion
    }
}
