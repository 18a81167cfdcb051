/*
 * Provides ICommand implementations that forward CanExecute and Execute to delegates passed to the
 * constructor. UIContextCommand adds bindable visibility, enabled state and caption, and each of
 * these raises PropertyChanged whenever it is set.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using System.Windows.Input;
using Mitator.OutlookClient.Common.Settings;

namespace Mitator.OutlookClient.Presentation
{
    [ExcludeFromCodeCoverage]
    public class UICommand : ICommand
    {
        /// <summary>
        /// A null canExecute makes the command never executable. A null onExecute makes Execute do
        /// nothing.
        /// </summary>
        private readonly Func<object, bool> fCanExecuteAction;
        private readonly Action<object> fOnExecuteAction;

        private EventHandler fCanExecuteChanged;

        public UICommand(Action<object> onExecute, Func<object, bool> canExecute)
        {
            fCanExecuteAction = canExecute;
            fOnExecuteAction = onExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { fCanExecuteChanged += value; }
            remove { fCanExecuteChanged -= value; }
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute(parameter);
        }

        /// <summary>
        /// Calls made through the ICommand interface, as WPF bindings make them, first set the
        /// thread's UI culture from FeatureSettings.Instance.Language. This way localized resources
        /// read during execution use that language. If the name is invalid, CreateSpecificCulture
        /// throws before the delegate runs. Direct calls to the public Execute skip this step.
        /// </summary>
        void ICommand.Execute(object parameter)
        {
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture(FeatureSettings.Instance.Language);
            Execute(parameter);
        }

        /// <summary>
        /// This method is virtual, so an override also takes effect for calls made through the
        /// explicit ICommand path.
        /// </summary>
        public virtual bool CanExecute(object parameter)
        {
            return (fCanExecuteAction != null && fCanExecuteAction(parameter));
        }

        public void Execute(object parameter)
        {
            if (fOnExecuteAction != null)
                fOnExecuteAction(parameter);
        }
    }

    public class UIContextCommand : UICommand, INotifyPropertyChanged
    {
        public UIContextCommand(Action<object> onExecute, Func<object, bool> canExecute) : base(onExecute, canExecute)
        {
            // Both flags start true, so a new command is shown and enabled. Caption starts as
            // null.
            m_visible = m_enabled = true;
        }

        #region INotifyPropertyChanged members

        private PropertyChangedEventHandler m_propChangedHandler;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { m_propChangedHandler += value; }
            remove { m_propChangedHandler -= value; }
        }

        #endregion // INotifyPropertyChanged members

        #region Private data

        private string m_caption;
        private bool m_visible;
        private bool m_enabled;

        #endregion Private data

        #region Public properties

        public bool IsVisible
        {
            get { return m_visible; }
            // Each set raises PropertyChanged, even when the new value equals the old one.
            set { m_visible = value; OnPropertyChanged(nameof(IsVisible)); }
        }

        public bool IsEnabled
        {
            get { return m_enabled; }
            set { m_enabled = value; OnPropertyChanged(nameof(IsEnabled)); }
        }

        public string Caption
        {
            get { return m_caption; }
            set { m_caption = value; OnPropertyChanged(nameof(Caption)); }
        }

        #endregion Public properties

        #region Private methods

        /// <summary>
        /// No event is raised for a null or empty name, or when no handler is subscribed.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (!string.IsNullOrEmpty(name) && m_propChangedHandler != null)
                m_propChangedHandler(this, new PropertyChangedEventArgs(name));
        }

        #endregion Private methods
    }
}
