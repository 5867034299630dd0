/*
 * User control that runs a spinning storyboard from its resources in response to Start, Stop,
 * Pause and Resume calls. Each call raises a bubbling routed event instead of touching the
 * storyboard directly; the constructor attaches handlers for those same events on this control,
 * and the handlers drive the "Spin" storyboard against the control's Content. Raising events lets
 * ancestors observe or react to each step as it bubbles. Start must come first, because only a
 * storyboard begun as controllable on that Content element can be stopped, paused or resumed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ixlaDor
{
    /// <summary>
    /// Circle Waitting
    /// </summary>
    public partial class CircleWaiting : UserControl
    {
        public CircleWaiting()
        {
            // InitializeComponent loads the XAML, including the Spin resource, before any handler
            // can need it.
            this.InitializeComponent();
            // Because these handlers sit on the control itself, they fire both for events raised
            // here and for events raised by an element inside the Content, since those bubble
            // through this control.
            this.StartEvent += new RoutedEventHandler(CircleWaitStart);
            this.StopEvent += new RoutedEventHandler(CircleWaitingStop);
            this.ResumeEvent += new RoutedEventHandler(CircleWaitingResume);
            this.PauseEvent += new RoutedEventHandler(CircleWaitingPause);
        }

        #region Route Event Definition
        /// <summary>
        /// Route Event: Start Wait Animation
        /// </summary>
        public static RoutedEvent RouteStartEvent = EventManager.RegisterRoutedEvent(
            "StartEvent",               // Event Name
            RoutingStrategy.Bubble,     // Routing Strategy
            typeof(RoutedEventHandler),  // Event Aguments
            typeof(CircleWaiting)     // Who Own the Event
        );

        /// <summary>
        /// Route Event: Stop Wait Animation
        /// </summary>
        public static RoutedEvent RouteStopEvent = EventManager.RegisterRoutedEvent(
            "StopEvent",               // Event Name
            RoutingStrategy.Bubble,     // Routing Strategy
            typeof(RoutedEventHandler),  // Event Aguments
            typeof(CircleWaiting)     // Who Own the Event
        );

        /// <summary>
        /// Route Event: Pause Wait Animation
        /// </summary>
        public static RoutedEvent RoutePauseEvent = EventManager.RegisterRoutedEvent(
            "PauseEvent",               // Event Name
            RoutingStrategy.Bubble,     // Routing Strategy
            typeof(RoutedEventHandler),  // Event Aguments
            typeof(CircleWaiting)     // Who Own the Event
        );

        /// <summary>
        /// Route Event: Resume Wait Animation
        /// </summary>
        public static RoutedEvent RouteResumeEvent = EventManager.RegisterRoutedEvent(
            "ResumeEvent",               // Event Name
            RoutingStrategy.Bubble,     // Routing Strategy
            typeof(RoutedEventHandler),  // Event Aguments
            typeof(CircleWaiting)     // Who Own the Event
        );
        #endregion

        #region Generate Event
        /// <summary>
        /// Handlers go into the element's routed-event store, so += on this event is the same as
        /// AddHandler with RouteStartEvent.
        /// </summary>
        public event RoutedEventHandler StartEvent
        {
            add
            {
                this.AddHandler(RouteStartEvent, value);
            }
            remove
            {
                this.RemoveHandler(RouteStartEvent, value);
            }
        }

        public event RoutedEventHandler StopEvent
        {
            add
            {
                this.AddHandler(RouteStopEvent, value);
            }
            remove
            {
                this.RemoveHandler(RouteStopEvent, value);
            }
        }


        public event RoutedEventHandler PauseEvent
        {
            add
            {
                this.AddHandler(RoutePauseEvent, value);
            }
            remove
            {
                this.RemoveHandler(RoutePauseEvent, value);
            }
        }
        
        public event RoutedEventHandler ResumeEvent
        {
            add
            {
                this.AddHandler(RouteResumeEvent, value);
            }
            remove
            {
                this.RemoveHandler(RouteResumeEvent, value);
            }
        }

        #endregion

        /// <summary>
        /// Raise System Control's Route Event
        /// </summary>
        private void RaiseStartEvent()
        {
            RoutedEventArgs args = new RoutedEventArgs(RouteStartEvent);
            // Handlers on this control run first, and then the event bubbles to its ancestors
            // unless one of them marks it handled.
            this.RaiseEvent(args);
        }

        /// <summary>
        /// Raise System Control's Route Event
        /// </summary>
        private void RaiseStopEvent()
        {
            RoutedEventArgs args = new RoutedEventArgs(RouteStopEvent);
            this.RaiseEvent(args);
        }

        /// <summary>
        /// Raise System Control's Route Event
        /// </summary>
        private void RaiseResumeEvent()
        {
            RoutedEventArgs args = new RoutedEventArgs(RouteResumeEvent);
            this.RaiseEvent(args);
        }
        /// <summary>
        /// Raise System Control's Route Event
        /// </summary>
        private void RaisePauseEvent()
        {
            RoutedEventArgs args = new RoutedEventArgs(RoutePauseEvent);
            this.RaiseEvent(args);
        }

        public Storyboard Storyboard
        {
            get
            {
                // Looked up on each access; a missing key gives null, and a resource of another
                // type throws InvalidCastException.
                return (Storyboard)Resources["Spin"];
            }
        }

        /// <summary>
        /// Going through the event rather than the storyboard lets containers see the request too.
        /// </summary>
        public void Start()
        {
            this.RaiseStartEvent();
        }

        public void Stop()
        {
            this.RaiseStopEvent();
        }

        public void Resume()
        {
            this.RaiseResumeEvent();
        }

        public void Pause()
        {
            this.RaisePauseEvent();
        }

        private void CircleWaitStart(object sender, RoutedEventArgs e)
        {
            // The true argument makes the storyboard controllable; without it the Stop, Pause and
            // Resume calls below have no effect. Content must be a FrameworkElement or the cast
            // throws.
            Storyboard.Begin((FrameworkElement)this.Content, true);
        }
        private void CircleWaitingStop(object sender, RoutedEventArgs e)
        {
            // Stop, Pause and Resume must name the same element that was passed to Begin in order
            // to reach its clocks.
            this.Storyboard.Stop((FrameworkElement)this.Content);
        }

        private void CircleWaitingPause(object sender, RoutedEventArgs e)
        {
            // Pause holds the spinner at its current frame, and Resume continues from there.
            this.Storyboard.Pause((FrameworkElement)this.Content);
        }
        private void CircleWaitingResume(object sender, RoutedEventArgs e)
        {
            this.Storyboard.Resume((FrameworkElement)this.Content);
        }
    }
}
