/*
 * Serves as a list view column header exposing Text, IsTextVisible and SortOrder as dependency
 * properties. It also synthesizes a left-button-up event when a press is released too quickly for
 * WPF to report it. A press records its timestamp and starts a 200 ms timer, which is created in
 * ContentControl_Loaded. Each tick then either raises MouseLeftButtonUp once the button is up, or
 * gives up after the system double-click time. Loaded must therefore run before the first click,
 * outside design mode.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Mitator.OutlookClient.Presentation.Controls
{
    public partial class ListViewHeader
    {
        #region Private Fields

        /// <summary>
        /// Timestamp in milliseconds of the last left-button press; reset to 0 whenever the timer
        /// stops.
        /// </summary>
        private int m_clickTime;
        /// <summary>
        /// Created in ContentControl_Loaded; idle until OnMouseLeftButtonDown starts it.
        /// </summary>
        private DispatcherTimer m_clickTimer;

        #endregion

        #region Public Constructors

        public ListViewHeader()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Public Constants 

        public static readonly DependencyProperty IsTextVisibleProperty =
            DependencyProperty.Register("IsTextVisible", typeof(bool), typeof(ListViewHeader));

        /// <summary>
        /// Typed with the Windows Forms SortOrder enum rather than a WPF type.
        /// </summary>
        public static readonly DependencyProperty SortOrderProperty =
            DependencyProperty.Register("SortOrder", typeof(System.Windows.Forms.SortOrder), typeof(ListViewHeader));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(ListViewHeader));

        #endregion

        #region Public Properties

        public bool IsTextVisible
        {
            get { return (bool)this.GetValue(ListViewHeader.IsTextVisibleProperty); }
            set { this.SetValue(ListViewHeader.IsTextVisibleProperty, value); }
        }

        public System.Windows.Forms.SortOrder SortOrder
        {
            get { return (System.Windows.Forms.SortOrder)this.GetValue(ListViewHeader.SortOrderProperty); }
            set { this.SetValue(ListViewHeader.SortOrderProperty, value); }
        }

        public string Text
        {
            // Convert.ToString turns an unset (null) value into an empty string, so Text never
            // reads as null.
            get { return Convert.ToString(this.GetValue(ListViewHeader.TextProperty)); }
            set { this.SetValue(ListViewHeader.TextProperty, value); }
        }

        #endregion

        #region Public / Protected Overrides

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // keep track of when the click that caused us to be dragging happened so
            // that we can synthesize a mouse up if the mouse has been lifted already
            // but is too quick for the WPF engine
            this.m_clickTime = e.Timestamp;
            this.m_clickTimer.Start();
        }

        #endregion

        private void ContentControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // This constructor starts the timer immediately, so the Stop call that follows
                // keeps it idle until the first press. Ticks are dispatched at Input priority on
                // this control's dispatcher.
                this.m_clickTimer = new DispatcherTimer(
                     TimeSpan.FromMilliseconds(200),
                     DispatcherPriority.Input,
                     this.OnTimerElapsed,
                     this.Dispatcher);

                this.m_clickTimer.Stop();
            }
        }

        /// <summary>
        /// The comparison treats the click's Timestamp and Environment.TickCount as one millisecond
        /// clock. With a 500 ms double-click time, ticks near 200 and 400 ms look for a release,
        /// and the tick near 600 ms stops the timer.
        /// </summary>
        private void OnTimerElapsed(object sender, EventArgs args)
        {
            int curTime = Environment.TickCount;

            // if we're past the double click time then stop being a timer
            if (curTime >= (this.m_clickTime + System.Windows.Forms.SystemInformation.DoubleClickTime))
            {
                this.m_clickTimer.Stop();
                this.m_clickTime = 0;
            }
            else
            {
                // While the button is still held, the timer keeps running and the next tick checks
                // again.
                if (Mouse.LeftButton == MouseButtonState.Released)
                {
                    this.m_clickTimer.Stop();
                    this.m_clickTime = 0;

                    // send a click event
                    MouseButtonEventArgs clickEvent =
                       new MouseButtonEventArgs(
                          System.Windows.Input.Mouse.PrimaryDevice, curTime, MouseButton.Left);
                    // The synthesized event reaches this element's MouseLeftButtonUp handlers,
                    // stamped with the current tick count, like a real release.
                    clickEvent.RoutedEvent = UIElement.MouseLeftButtonUpEvent;
                    this.RaiseEvent(clickEvent);
                }
            }
        }
    }
}
