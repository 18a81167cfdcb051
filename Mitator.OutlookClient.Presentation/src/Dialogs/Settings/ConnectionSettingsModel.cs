/*
 * Connects the stored connection settings to the settings dialog and checks the authentication
 * fields. LoadProperties reads the settings store into this model. The stored password string is
 * Base64-decoded and passed to StringExtensions.DecryptText to build a SecureString. SetProperties
 * reverses these steps and saves. The Username, SecurePassword, ClientId and ConnectionType
 * setters each run the validation again. All messages are stored under the single key "HasErrors",
 * and the rules depend on the connection type: Basic needs a username and a password, and OAuth
 * needs a client id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Security;
using Mitator.OutlookClient.Common;
using Mitator.OutlookClient.Common.Enum;
using Mitator.OutlookClient.Common.Extensions;
using Mitator.OutlookClient.Common.Settings;
using Mitator.OutlookClient.Presentation.Properties;

namespace Mitator.OutlookClient.Presentation.Dialogs.Settings
{
    public class ConnectionSettingsModel : SettingsModelExtender, INotifyDataErrorInfo
    {
        private static ConnectionSettingsModel m_instance;

        /// <summary>
        ///     Error storage due propertyName
        /// </summary>
        internal readonly Dictionary<string, List<string>> _errorsByPropertyName =
            new Dictionary<string, List<string>>();

        private ConnectionType m_connectionType;
        private string m_hostUrl;
        private SecureString m_securePassword;
        private string m_username;
        private string m_clientId;

        public ConnectionSettingsModel()
        {
            LoadProperties();
        }

        /// <summary>
        /// Built on first use. Building it runs the constructor, which loads the stored settings.
        /// </summary>
        public static ConnectionSettingsModel Instance => m_instance ?? (m_instance = new ConnectionSettingsModel());

        #region Properties Model

        public string AccessToken { get; set; }

        public string ClientId
        {
            get => m_clientId;
            set
            {
                m_clientId = value;
                // Changing any field that takes part in authentication rebuilds the whole error
                // set.
                ValidateAuthentication();
            }
        }

        public ConnectionType ConnectionType
        {
            get => m_connectionType;
            set
            {
                m_connectionType = value;
                ValidateAuthentication();
            }
        }

        public bool IsHideScripts { get; set; }

        /// <summary>
        ///     Shows if any Error occured
        /// </summary>
        public bool HasErrors => _errorsByPropertyName.Any();

        public string HostUrl
        {
            get => m_hostUrl;
            set => m_hostUrl = value.TrimEnd('/');
        }

        public bool IsDisableServerCertificateChecked { get; set; }

        public string RefreshToken { get; set; }

        public SecureString SecurePassword
        {
            get => m_securePassword;
            set
            {
                m_securePassword = value;
                ValidateAuthentication();
            }
        }

        public string Username
        {
            get => m_username;
            set
            {
                m_username = value;
                ValidateAuthentication();
            }
        }

        /// <summary>
        ///     Errors changed event for Bindings
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        ///     Gets errors due propertyName INotifyDataErrorInfo
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public IEnumerable GetErrors(string propertyName)
        {
            if (!_errorsByPropertyName.ContainsKey(propertyName))
                return null;
            return _errorsByPropertyName[propertyName];
        }

        #endregion

        public void LoadConnectionType()
        {
            int result;
            // A stored type that is not an integer, such as "abc", or an integer that does not
            // match any ConnectionType member falls back to Basic.
            if (int.TryParse(ConnectionSettings.Instance.Type, out result) && Enum.IsDefined(typeof(ConnectionType), result))
                ConnectionType = (ConnectionType)result;
            else
                ConnectionType = ConnectionType.Basic;
        }

        public override void LoadProperties()
        {
            // The store is reloaded first, so every value below comes from the current file.
            ConnectionSettings.Instance.Load();

            // The type is set before the credential fields, so each of their setters checks them
            // against the loaded connection type.
            LoadConnectionType();

            if (!string.IsNullOrEmpty(ConnectionSettings.Instance.PasswordObfuscated))
            {
                var passwordObfuscatedBytes = Convert.FromBase64String(ConnectionSettings.Instance.PasswordObfuscated);
                // The bytes are decrypted to plain text and then turned into a SecureString
                // through NetworkCredential.
                SecurePassword = new NetworkCredential(string.Empty,
                    StringExtensions.DecryptText(passwordObfuscatedBytes)).SecurePassword;
            }
            else
            {
                SecurePassword = null;
            }

            Username = ConnectionSettings.Instance.Username;
            RefreshToken = ConnectionSettings.Instance.OAuth2RefreshToken;
            AccessToken = ConnectionSettings.Instance.OAuth2AccessToken;
            HostUrl = ConnectionSettings.Instance.Hostname;
            // ClientId is the last setter here that runs validation, so once loading finishes the
            // error set matches all loaded values.
            ClientId = ConnectionSettings.Instance.OAuthClientId;
            IsDisableServerCertificateChecked = ConnectionSettings.Instance.IsCertificateCheckDisabled;
            IsHideScripts = ConnectionSettings.Instance.IsHideScripts;
        }

        public override void SetProperties()
        {
            // When no password is set, the stored password is left as it is and is not cleared.
            if (SecurePassword != null)
            {
                var passwordObfuscatedBytes =
                    new NetworkCredential(string.Empty, SecurePassword).Password.EncryptText();
                ConnectionSettings.Instance.PasswordObfuscated = Convert.ToBase64String(passwordObfuscatedBytes);
            }

            // The enum is written as its integer text, which is the form LoadConnectionType parses
            // back.
            ConnectionSettings.Instance.Type = ((int) ConnectionType).ToString();
            ConnectionSettings.Instance.Username = Username;
            ConnectionSettings.Instance.OAuth2RefreshToken = RefreshToken;
            ConnectionSettings.Instance.OAuth2AccessToken = AccessToken;
            ConnectionSettings.Instance.Hostname = HostUrl;
            ConnectionSettings.Instance.OAuthClientId = ClientId;
            ConnectionSettings.Instance.IsCertificateCheckDisabled = IsDisableServerCertificateChecked;
            ConnectionSettings.Instance.IsHideScripts = IsHideScripts;
            ConnectionSettings.Instance.Save();
        }

        internal void ValidateAuthentication()
        {
            // Both rules add their messages under this one key, so removing it clears every
            // authentication error before the rules run again.
            ClearErrors(nameof(HasErrors));

            ValidateBasicAuthentication();
            ValidateOAuthAuthentication();
        }

        internal void ValidateBasicAuthentication()
        {
            // The Basic rules add errors only when the type is Basic. Switching to OAuth therefore
            // drops the username and password errors.
            if (ConnectionType != ConnectionType.Basic) return;

            if (string.IsNullOrWhiteSpace(Username))
                AddError(nameof(HasErrors), SettingsViewRes.Validation_Username_Empty);

            // A SecureString of length 0 counts as missing, just like null.
            if (SecurePassword == null || SecurePassword.Length == 0)
                AddError(nameof(HasErrors), SettingsViewRes.Validation_Password_Empty);
        }

        internal void ValidateOAuthAuthentication()
        {
            // The client-id rule applies only to OAuth.
            if (ConnectionType != ConnectionType.OAuth) return;

            if (string.IsNullOrWhiteSpace(ClientId))
                AddError(nameof(HasErrors), SettingsViewRes.Validation_ClientId_Empty);
        }

        /// <summary>
        ///     Adds error if not already exists
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="error"></param>
        private void AddError(string propertyName, string error)
        {
            if (!_errorsByPropertyName.ContainsKey(propertyName))
                _errorsByPropertyName[propertyName] = new List<string>();
            // Duplicate messages are skipped, so running validation again does not stack identical
            // errors.
            if (!_errorsByPropertyName[propertyName].Contains(error))
            {
                _errorsByPropertyName[propertyName].Add(error);
                OnErrorsChanged(propertyName);
            }
        }

        /// <summary>
        ///     Clears errors
        /// </summary>
        /// <param name="propertyName"></param>
        private void ClearErrors(string propertyName)
        {
            if (_errorsByPropertyName.ContainsKey(propertyName))
            {
                _errorsByPropertyName.Remove(propertyName);
                OnErrorsChanged(propertyName);
            }
        }

        /// <summary>
        ///     Errors changed event for Bindings
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }
    }
}
