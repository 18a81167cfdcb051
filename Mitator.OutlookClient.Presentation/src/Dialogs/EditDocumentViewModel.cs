/*
 * Holds the name and description being edited in a document dialog and reports validation errors
 * to bindings through INotifyDataErrorInfo. Each time Name is set it is checked right away: errors
 * are kept per property name, ErrorsChanged is raised when they change, and HasErrors, IsOkEnabled
 * and the OK command's can-execute check all read that same error store. Pressing OK checks the
 * name once more and closes the view with true only when no error is left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Mitator.OutlookClient.Presentation.Properties;

namespace Mitator.OutlookClient.Presentation.Dialogs
{
    /// <summary>
    /// A key stays in the error dictionary only while its list has at least one entry, because
    /// ClearErrors removes the whole key; HasErrors depends on this.
    /// </summary>
    public class EditDocumentViewModel : ViewModelBase, INotifyDataErrorInfo
    {
        private string m_Name;
        private string m_Description;

        /// <summary>
        /// Error storage due propertyName
        /// </summary>
        internal readonly Dictionary<string, List<string>> _errorsByPropertyName =
            new Dictionary<string, List<string>>();

        public EditDocumentViewModel(string currentName, string currentDescription)
        {
            // OkCommand is created before any property is set, so it already exists when the Name
            // setter raises its notifications.
            Initialize();
            // Setting the name through the property checks it, so a null or blank name starts with
            // an error and OK disabled.
            Name = currentName;
            // Each "$null," marker becomes a line break. For example, "a$null,b" becomes "a" and
            // "b" on separate lines. A null or empty description becomes string.Empty.
            Description = !string.IsNullOrEmpty(currentDescription)
                ? currentDescription.Replace("$null,", Environment.NewLine)
                : string.Empty;
        }

        /// <summary>
        /// Shows if any Error occured
        /// </summary>
        public bool HasErrors => _errorsByPropertyName.Any();

        /// <summary>
        /// Shows if Ok can be pressed
        /// </summary>
        public bool IsOkEnabled => !HasErrors;

        public string Name
        {
            get => m_Name;
            set
            {
                m_Name = value;
                // The check runs before the notifications, so listeners that read HasErrors or
                // IsOkEnabled see the result for the new value.
                ValidateName();

                // Fire PropertyChanged events
                OnPropertyChanged(nameof(HasErrors));
                OnPropertyChanged(nameof(IsOkEnabled));
                OnPropertyChanged(nameof(Name));
            }
        }

        public string Description
        {
            get => m_Description;
            set
            {
                m_Description = value;
                // Fire PropertyChanged events
                OnPropertyChanged(nameof(Description));
            }
        }

        public UICommand OkCommand { get; private set; }

        /// <summary>
        /// INotifyDataErrorInfo propertyName events
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// Gets errors due propertyName INotifyDataErrorInfo
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public IEnumerable GetErrors(string propertyName)
        {
            // Returns null, not an empty list, for a property that has no errors.
            if (!_errorsByPropertyName.ContainsKey(propertyName))
                return null;
            return _errorsByPropertyName[propertyName];
        }

        /// <summary>
        /// Initializes Commands
        /// </summary>
        public void Initialize()
        {
            OkCommand = new UICommand(OnOkCommand, CanExecuteCommand);
        }

        internal void ValidateName()
        {
            ClearErrors(nameof(Name));
            // Whitespace counts as empty, so "   " adds the same error as null or "".
            if (string.IsNullOrWhiteSpace(Name))
                AddError(nameof(Name), EditDocumentViewRes.Validation_NewName_Empty);
        }

        /// <summary>
        /// Adds error if not already exist
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="error"></param>
        private void AddError(string propertyName, string error)
        {
            if (!_errorsByPropertyName.ContainsKey(propertyName))
                _errorsByPropertyName[propertyName] = new List<string>();
            // The same message is never stored twice, and ErrorsChanged fires only when a message
            // is actually added.
            if (!_errorsByPropertyName[propertyName].Contains(error))
            {
                _errorsByPropertyName[propertyName].Add(error);
                OnErrorsChanged(propertyName);
            }
        }

        /// <summary>
        /// Gives the same answer as IsOkEnabled, so the command and the button state both follow
        /// the error store.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return !HasErrors;
        }

        /// <summary>
        /// Clears errors
        /// </summary>
        /// <param name="propertyName"></param>
        private void ClearErrors(string propertyName)
        {
            // The event is raised only when errors really existed, so clearing a name that had no
            // error raises nothing.
            if (_errorsByPropertyName.ContainsKey(propertyName))
            {
                _errorsByPropertyName.Remove(propertyName);
                OnErrorsChanged(propertyName);
            }
        }

        /// <summary>
        /// Errors changed event for Bindings
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnErrorsChanged(string propertyName)
        {
            if (ErrorsChanged != null)
                ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
        }

        private void OnOkCommand(object obj)
        {
            // The name is checked again so that OK cannot close the dialog with an empty name.
            ValidateName();
            if (!HasErrors)
                CloseView(true);
        }
    }
}
