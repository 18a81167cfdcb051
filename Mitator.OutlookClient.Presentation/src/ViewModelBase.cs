/*
 * Base view model that raises PropertyChanged for bindings and asks its window to close through
 * ClosureRequested. It can also open a WPF dialog owned by the active Outlook window, with itself
 * as that dialog's data context.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Interop;
using Mitator.OutlookClient.Presentation.Interaction;
using Microsoft.Office.Interop.Outlook;

namespace Mitator.OutlookClient.Presentation
{
    /// <summary>
    /// Carries the nullable dialog result from CloseView to ClosureRequested handlers.
    /// </summary>
    public class DialogResultEventArgs : EventArgs
    {
        public bool? Result { get; set; }
    }

    public class ViewModelBase : INotifyPropertyChanged
    {
        #region Closure region

        private EventHandler<DialogResultEventArgs> m_closureHandler;

        
        public event EventHandler<DialogResultEventArgs> ClosureRequested
        {
            add { m_closureHandler += value; }
            remove { m_closureHandler -= value; }
        }

        #endregion // Closure region

        #region INotifyPropertyChanged members

        private PropertyChangedEventHandler m_propChangedHandler;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { m_propChangedHandler += value; }
            remove { m_propChangedHandler -= value; }
        }

        #endregion // INotifyPropertyChanged members

        #region Public methods

        /// <summary>
        /// Does nothing if no handler is subscribed, so calling it before a view is attached has no
        /// effect.
        /// </summary>
        public void CloseView(bool? dialogResult)
        {
            if (null != m_closureHandler)
                m_closureHandler(this, new DialogResultEventArgs {Result = dialogResult});
        }

        /// <summary>
        /// T needs a public parameterless constructor, otherwise CreateInstance throws.
        /// ThisAddinPresentation.Initialize must have run, because the owner comes from its
        /// Application.
        /// </summary>
        public bool? ShowDialog<T>(string windowTitle) where T : Window
        {
            var window = Activator.CreateInstance<T>();
            window.DataContext = this;
            window.Title = windowTitle;
            var outlookWindowHandle = new OfficeWin32Window(ThisAddinPresentation.Application.ActiveWindow()).Handle;
            
            // The owner is set and the native handle is created before ShowDialog. This makes the
            // dialog owned by the Outlook window when it appears.
            new WindowInteropHelper(window)
            {
                Owner = outlookWindowHandle
            }.EnsureHandle();

            // Blocks until the window closes, then returns its DialogResult.
            return window.ShowDialog();
        }

        #endregion // Public methods

        #region Private methods

        /// <summary>
        /// When the name is omitted, CallerMemberName supplies the calling member's name. A null or
        /// empty name raises nothing.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (!string.IsNullOrEmpty(propertyName) && m_propChangedHandler != null)
                m_propChangedHandler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion // private methods
    }
}
