/*
 * Tab item whose template supplies a close button, a modified marker, a header border and a
 * waiting spinner. Clicking close raises the bubbling CloseTab event, IsChanged writes "*" into
 * the marker label, and the border gets a tooltip holding the header. A BoolReference from the
 * constructor signals paging: when its value is true at template time the spinner starts, and a
 * background worker polls it each second and, once it reads false, queues StopAnimation on the UI
 * dispatcher. Dispose and the finalizer set the value to false so that the poll loop ends.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Threading;

namespace ixlaDor
{
    [TemplatePart(Name = "PART_Close", Type = typeof(ButtonBase))]
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    public class CloseableTabItem : TabItem, IDisposable
    {
        private bool _IsChanged = false;
        ButtonBase closeButton;

        /// <summary>
        /// Routed Event
        /// </summary>
        public static readonly RoutedEvent CloseTabEvent;

        private BoolReference IsPagingReference;

        /// <summary>
        /// Initialize Static Instance
        /// </summary>
        static CloseableTabItem()
        {
            // The DefaultStyleKey override makes WPF look for a style keyed by this type rather
            // than by TabItem.
            CloseTabEvent = EventManager.RegisterRoutedEvent("CloseTab", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CloseableTabItem));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CloseableTabItem), new FrameworkPropertyMetadata(typeof(CloseableTabItem)));
        }

        public object Token { get; set; }

        public event RoutedEventHandler CloseTab
        {
            add
            {
                this.AddHandler(CloseTabEvent, value);
            }
            remove
            {
                this.RemoveHandler(CloseTabEvent, value);
            }
        }

        public bool IsChanged
        {
            get
            {
                return _IsChanged;
            }
            set
            {
                _IsChanged = value;
                // Before the template is applied this finds nothing; the value is kept, and
                // OnApplyTemplate shows it later.
                Label modifyFlagLabel = this.GetTemplateChild("PART_ModifyFlag") as Label;
                if (modifyFlagLabel == null) return;
                if (_IsChanged)
                {
                    modifyFlagLabel.Content = "*";
                }
                else
                {
                    modifyFlagLabel.Content = "";
                }
            }
        }

        protected override void OnSelected(RoutedEventArgs e)
        {
            // Bold marks the selected tab; OnUnselected sets it back to normal.
            this.FontWeight = System.Windows.FontWeights.Bold;
            base.OnSelected(e);
        }

        protected override void OnUnselected(RoutedEventArgs e)
        {
            this.FontWeight = System.Windows.FontWeights.Normal;              
            base.OnUnselected(e);
        }

        internal Dimension Dimension { get; set; }


        public bool IsInPaging
        {
            get
            {
                return IsPagingReference.value;
            }
        }

        public CloseableTabItem(BoolReference IsPaging)
        {
            IsPagingReference = IsPaging;
        }
        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
        ~CloseableTabItem()
        {
            IsPagingReference.value = false;
        }

        /// <summary>
        /// OnApplyTemplate
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Each template part is optional, and a missing one just skips its feature.
            closeButton = this.Template.FindName("PART_Close", this) as ButtonBase;
            if (closeButton != null) closeButton.Click += closeButton_Click;

            Label modifyFlagLabel = this.GetTemplateChild("PART_ModifyFlag") as Label;
            if (modifyFlagLabel != null)
            {
                if (IsChanged)
                {
                    modifyFlagLabel.Content = "*";
                }
                else
                {
                    modifyFlagLabel.Content = "";
                }
            }

            Border headerBorder = Template.FindName("Bd", this) as Border;
            if (headerBorder != null)
            {
                ToolTip tooltip = new System.Windows.Controls.ToolTip();
                // Holds Header as it is now, so a later header change does not reach the tooltip.
                tooltip.Content = this.Header;
                headerBorder.ToolTip = tooltip;
            }
            ProgressCircle = this.GetTemplateChild("PART_Waiting") as CircleWaiting;
            // Hidden by default and shown only when paging is already on.
            if (ProgressCircle != null) ProgressCircle.Visibility = Visibility.Collapsed;
            if (IsPagingReference.value)
            {
                StartAnimation();
            }
            // Started after the spinner lookup so that StopAnimation finds it.
            PagingMonitor();
        }

        CircleWaiting ProgressCircle;


        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            // Passing this as the source tells handlers up the tree which tab asked to close.
            this.RaiseEvent(new RoutedEventArgs(CloseTabEvent, this));
        }

        public string Escape(string input)
        {
            // Doubling each underscore keeps it visible where header text is parsed for access
            // keys; UnEscape reverses it, turning "a__b" back into "a_b".
            return input.Replace("_", "__");
        }

        public string UnEscape(string input)
        {
            return input.Replace("__", "_");
        }

        public string OriginalHeader
        {
            get
            {
                if (this.HasHeader)
                    return UnEscape(this.Header.ToString());
                else
                    return string.Empty;
            }
        }

        public void StartAnimation()
        {
            if (ProgressCircle != null)
            {
                ProgressCircle.Visibility = Visibility.Visible;
                ProgressCircle.Start();
            }
        }

        public void StopAnimation()
        {
            if (ProgressCircle != null)
            {
                ProgressCircle.Stop();
                ProgressCircle.Visibility = Visibility.Collapsed;
            }
        }

        bool IsMonitorRunning = false;

        public void PagingMonitor()
        {
            // IsMonitorRunning is never cleared, so each instance starts at most one worker, even
            // if the template is applied again.
            if (IsMonitorRunning) return;
            IsMonitorRunning = true;
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += CheckPaging;
            bw.RunWorkerAsync();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void CheckPaging(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread, and Synchronized holds a lock on this instance for the
            // whole loop.
            while (IsPagingReference.value)
            {
                Thread.Sleep(1000);
            }
            // ProgressCircle belongs to the UI thread, so the stop is queued to the dispatcher; it
            // lands up to about a second after the flag clears.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new StopAnimationDelegate(StopAnimation));
        }
        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
        public void Dispose()
        {
            // Ending the poll loop lets the spinner stop, and unhooking the click handler means
            // the button no longer raises CloseTab.
            IsPagingReference.value = false;
            if (closeButton != null) closeButton.Click -= closeButton_Click;
        }
    }
}
