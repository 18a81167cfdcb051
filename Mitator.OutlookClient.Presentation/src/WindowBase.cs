using System;
using System.Windows;
using System.Windows.Interop;

namespace Mitator.OutlookClient.Presentation
{
    public class WindowBase : Window
    {
        public WindowBase()
        {
            DataContextChanged += OnDataContextChanged;
        }

        #region Overridden events

        protected override void OnClosed(EventArgs e)
        {
            UnsubscribeEvents();
            base.OnClosed(e);
        }

        #endregion

        #region Private mthods

        /// <summary>
        /// Subscribes to closure requests of any ViewModelBase set as DataContext.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Don't need to do anything if the context didn't really change.
            if (e.NewValue == e.OldValue)
                return;

            // The old context stops reaching this window; contexts that are not ViewModelBase are
            // ignored.
            if (e.OldValue is ViewModelBase oldContext)
                oldContext.ClosureRequested -= OnClosureRequested;

            if (!(e.NewValue is ViewModelBase context))
                return;

            context.ClosureRequested += OnClosureRequested;
        }

        /// <summary>
        /// The given view model has requested its closure.
        /// </summary>
        /// <param name="sender">the view model.</param>
        /// <param name="args">arguments indicating the dialog result to be set.</param>
        private void OnClosureRequested(object sender, DialogResultEventArgs args)
        {
            // Setting DialogResult is only valid for a window shown by ShowDialog and closes it
            // with that result; otherwise the window is just closed.
            if (ComponentDispatcher.IsThreadModal)
                DialogResult = args?.Result;
            else
                Close();
        }

        private void UnsubscribeEvents()
        {
            // Only the current DataContext is detached, so this must run on close to release the
            // view model's reference to the window.
            if (!(DataContext is ViewModelBase context))
                return;

            context.ClosureRequested -= OnClosureRequested;
        }
        #endregion Private methods

    }
}
