/*
 * Validates a folder name typed into the name-input dialog and reports problems through
 * INotifyDataErrorInfo. Every assignment to Foldername reruns validation. Validation clears the
 * old errors and adds messages for an empty, overlong or invalid-character name. Change
 * notifications then let the bound view refresh HasErrors and IsOkEnabled. The OK command
 * validates once more before closing, so an empty name blocks closing even when the field was
 * never edited.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

using Mitator.OutlookClient.Common.Extensions;
using Mitator.OutlookClient.Presentation.Properties;

namespace Mitator.OutlookClient.Presentation.Dialogs
{
    public class NameInputViewModel : ViewModelBase, INotifyDataErrorInfo
    {
        #region fields

        private string m_InputText;

        /// <summary>
        /// Maps a property name to its distinct error messages. A key exists only while that
        /// property has at least one error, which is what lets HasErrors simply test for any entry.
        /// </summary>
        internal readonly Dictionary<string, List<string>> _errorsByPropertyName =
                    new Dictionary<string, List<string>>();

        #endregion fields

        #region constructors, destructor

        public NameInputViewModel()
        {
            Initialize();
        }

        #endregion constructors, destructor

        #region events

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        #endregion events

        #region properties

        public string Foldername
        {
            get { return m_InputText; }

            set
            {
                m_InputText = value;
                // Validation runs before the notifications below, so listeners of HasErrors and
                // IsOkEnabled read the rebuilt error list.
                ValidateFolderName();
                OnPropertyChanged(nameof(HasErrors));
                OnPropertyChanged(nameof(IsOkEnabled));
                OnPropertyChanged(nameof(Foldername));
            }
        }

        public bool HasErrors
        {
            get { return _errorsByPropertyName.Any(); }
        }

        public bool IsOkEnabled
        {
            get { return !HasErrors; }
        }

        public UICommand OkCommand { get; private set; }

        #endregion properties

        #region methods

        public IEnumerable GetErrors(string propertyName)
        {
            if (!_errorsByPropertyName.ContainsKey(propertyName))
            {
                // A property without errors yields null rather than an empty list.
                return null;
            }
            return _errorsByPropertyName[propertyName];
        }

        public void Initialize()
        {
            OkCommand = new UICommand(OnOkCommand, CanExecuteCommand);
        }

        internal void ValidateFolderName()
        {
            ClearErrors(nameof(Foldername));
            // An empty or whitespace name stops after this one error, so no length or character
            // message is added to it.
            if (string.IsNullOrWhiteSpace(Foldername))
            {
                AddError(nameof(Foldername), NameInputViewRes.Validation_Foldername_empty);
                return;
            }

            // The length and character checks both run, so a 300-character name containing an
            // invalid character collects two messages.
            if (Foldername.Length > 255)
            {
                AddError(nameof(Foldername), NameInputViewRes.Validation_Foldername_too_long);
            }

            char[] invalidPathChars = Path.GetInvalidPathChars();

            // The message lists the whole set of invalid characters, not only those found in the
            // name.
            if (Foldername.IndexOfAny(invalidPathChars) >= 0)
            {
                var invalidChars = invalidPathChars.GetCharArrayAsString();
                AddError(nameof(Foldername),
                    string.Format(NameInputViewRes.Validation_Foldername_Invalid_characters, invalidChars.GetInvalidPrintableCharacters()));
            }
        }

        private void AddError(string propertyName, string error)
        {
            if (!_errorsByPropertyName.ContainsKey(propertyName))
            {
                _errorsByPropertyName[propertyName] = new List<string>();
            }

            // A duplicate message is not added again and raises no ErrorsChanged.
            if (!_errorsByPropertyName[propertyName].Contains(error))
            {
                _errorsByPropertyName[propertyName].Add(error);
                OnErrorsChanged(propertyName);
            }
        }

        private bool CanExecuteCommand(object arg)
        {
            return !HasErrors;
        }

        /// <summary>
        /// The key is removed rather than emptied, so HasErrors turns false once the property is
        /// valid.
        /// </summary>
        private void ClearErrors(string propertyName)
        {
            if (_errorsByPropertyName.ContainsKey(propertyName))
            {
                _errorsByPropertyName.Remove(propertyName);
                OnErrorsChanged(propertyName);
            }
        }

        private void OnErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        private void OnOkCommand(object obj)
        {
            // This covers a Foldername that was never set: the field is still null, so the
            // empty-name error is added and the dialog stays open.
            ValidateFolderName();
            if (!HasErrors)
            {
                CloseView(true);
            }
        }

        #endregion methods
    }
}
