using System;
using System.Net;
using System.Net.Security;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using Mitator.OutlookClient.Common;
using Mitator.OutlookClient.Common.Contracts;
using Mitator.OutlookClient.Common.DTO.Connection;
using Mitator.OutlookClient.Common.DTO.Connection.Interface;
using Mitator.OutlookClient.Common.Enum;
using Mitator.OutlookClient.Common.Exceptions;
using Mitator.OutlookClient.Common.Extensions;
using Mitator.OutlookClient.Common.Messenger;
using Mitator.OutlookClient.Common.Settings;
using Mitator.OutlookClient.Integration;
using Mitator.OutlookClient.Integration.Interface;
using Mitator.OutlookClient.Presentation.Dialogs;
using Mitator.OutlookClient.Presentation.Dialogs.Settings;
using Mitator.OutlookClient.Presentation.Properties;

namespace Mitator.OutlookClient.Presentation.Manager
{
    /// <summary>
    /// Controller for connection actions connecting and logging in to Nuxeo Dokumentenablage
    /// </summary>
    public class ConnectionManager
    {
        // fields
        private static ConnectionManager m_instance;
        private readonly IConnectorIntegrator m_connectorIntegrator;
        private IConnection m_currentConnection;

        // Fields for authentication and ServerCertificateValidationCallback
        private RemoteCertificateValidationCallback m_CertificateCallback;


        // constructors
        /// <summary>
        /// default constructor
        /// </summary>
        public ConnectionManager()
        {
            m_connectorIntegrator = ConnectorIntegrator.Instance;

            // Register for saving and resetting of oauth tokens and connection
            System.Action<object[]> saveTokens = SaveTokens;
            System.Action resetOAuthConnection = ResetOAuthConnection;

            Messenger.Instance.Register(Signal.OAuthTokensRefreshedWithParameters, this, saveTokens);
            Messenger.Instance.Register(Signal.ResetOAuthConnectionWithoutParameters, this, resetOAuthConnection);
        }

        // properties
        /// <summary>
        /// controller instance (singleton pattern)
        /// </summary>
        public static ConnectionManager Instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new ConnectionManager();

                return m_instance;
            }
        }

        // operations
        /// <summary>
        /// method for executing Nuxeo Connection with valid settings preferable
        /// </summary>
        /// <param name="connectionModel">connectionModel object containing Nuxeo connection credentials</param>
        public void Connect(ConnectionSettingsModel connectionModel)
        {
            // Set CertificateCheck
            SetCertificateCheck(ConnectionSettings.Instance.IsCertificateCheckDisabled);

            // establish connection based on the connection mode used
            if (connectionModel.ConnectionType == ConnectionType.Basic)
            {
                // connect with basic auth credentials; a failed sign-in is reported with its status
                // instead of fetching the token and user on a missing or older connection
                string connectionState = ConnectBasic(connectionModel.HostUrl, connectionModel.Username, connectionModel.SecurePassword);
                if (connectionState != string.Format(SettingsViewRes.Connection_Status_Basic, connectionModel.Username))
                {
                    throw new ConnectionException(connectionState);
                }
            }
            else
            {
                // connect with oauth credentials
                ConnectOAuth(connectionModel.HostUrl, connectionModel.ClientId, connectionModel.AccessToken, connectionModel.RefreshToken);
            }

            // Fetch access token right after connect
            m_connectorIntegrator.FetchBRADERIOAccessToken();

            var currentUser = DocumentIntegrator.Instance.FetchCurrentUser();

            // Trigger Signal, Tenant Fetched
            Messenger.Instance.Send(Signal.UserReloadWithParameters, null, new object[] { currentUser });
        }

        /// <summary>
        /// basic connection execution method
        /// </summary>
        /// <param name="hostname">Nuxeo server address</param>
        /// <param name="username">Nuxeo username used when logging in</param>
        /// <param name="securePassword">Nuxeo password used when logging in</param>
        public string ConnectBasic(string hostname, string username, SecureString securePassword)
        {
            Common.Logger.Write(Common.Enum.LogLevel.Info, Strings.Logger_Nuxeo_Trying_Connection_basic);
            // prepare and execute connection
            GetBasicConnectionRequest connectionRequest = new GetBasicConnectionRequest
            {
                Hostname = hostname,
                Username = username,
                SecurePassword = securePassword
            };

            BasicAuthConnection connection = null;
            try
            {
                connection = m_connectorIntegrator.BasicAuthConnect(connectionRequest);
            }
            catch (Exception exception)
            {
                Common.Logger.Write(exception, Strings.Logger_Nuxeo_Connection_Error);
                throw;
            }

            if (connection != null && !connection.HasErrors)
            {
                m_currentConnection = connection;
                Common.Logger.Write(Common.Enum.LogLevel.Info, string.Format(Strings.Logger_Nuxeo_Connection_Status_Success_Message, connection.Username));
                return string.Format(SettingsViewRes.Connection_Status_Basic, connection.Username);
            }

            if (connection != null && !string.IsNullOrEmpty(connection.ErrorMessage))
            {
                Common.Logger.Write(Common.Enum.LogLevel.Info, string.Format(Strings.Logger_Nuxeo_Connection_Status_With_Error_Message, connection.ErrorMessage));
                return string.Format(SettingsViewRes.Connection_Status_Basic_Error, string.IsNullOrEmpty(connection.ErrorMessage) ? Strings.NotConnected : connection.ErrorMessage);
            }

            return SettingsViewRes.Connection_Status_Basic_Unknown;
        }

        /// <summary>
        /// oauth connection execution method, method shows the OAuthView the first time for logging into the Nuxeo Server.
        /// </summary>
        /// <param name="hostname">Nuxeo server address</param>
        /// <param name="clientId">ClientId representing the Outlook Client application</param>
        /// <param name="accessToken">potential access token already saved in the application settings</param>
        /// <param name="refreshToken">potential refresh token already saved in the application settings</param>
        public void ConnectOAuth(string hostname, string clientId, string accessToken, string refreshToken)
        {
            Common.Logger.Write(Common.Enum.LogLevel.Info, Strings.Logger_Nuxeo_Trying_Connection_oauth2);
            // check existing settings for access token
            if (!string.IsNullOrEmpty(accessToken) && !string.IsNullOrEmpty(refreshToken))
            {
                GetOAuthConnectionFromSavedTokens(hostname, clientId, accessToken, refreshToken);
            }
            else
            {
                ShowOAuthLogin(hostname, clientId, true);
            }
        }

        /// <summary>
        /// get connection license
        /// </summary>
        /// <returns>license key</returns>
        public string FetchClientLicense()
        {
            return m_connectorIntegrator.FetchClientLicense();
        }

        /// <summary>
        /// Fetch actual access token
        /// </summary>
        public string FetchBRADERIOAccessToken(Action action)
        {
            try
            {
                m_connectorIntegrator.FetchBRADERIOAccessToken();
                action?.Invoke();
            }
            catch (Exception exception)
            {
                Common.Logger.Write(exception, Strings.Logger_GetBRADERIOToken_Error);

                // Reset access token, so we fetch the next time directly on the next call
                if (m_currentConnection != null)
                {
                    m_currentConnection.BraderioAccessTokenId = null;
                    m_currentConnection.BraderioAccessTokenUTCExpirationTime = 0;
                }

                return exception.Message;
            }

            return null;
        }

        /// <summary>
        /// Update the access token
        /// </summary>
        public void UpdateBRADERIOAccessToken()
        {
            m_connectorIntegrator.UpdateBraderioAccessToken();
        }

        internal void ResetOAuthConnection()
        {
            var oAuthConnection = m_currentConnection as OAuthConnection;
            oAuthConnection?.ResetConnection();
        }

        /// <summary>
        /// Save tokens to connectionModel
        /// </summary>
        /// <param name="parameters">Tokens for saving. 1. Access Token 2. Refresh Token.</param>
        internal void SaveTokens(object[] parameters)
        {
            if (parameters.Length == 2)
            {
                var accessToken = parameters[0].ToString();
                var refreshToken = parameters[1].ToString();
                ConnectionSettingsModel.Instance.AccessToken = Convert.ToBase64String(accessToken.EncryptText());
                ConnectionSettingsModel.Instance.RefreshToken = Convert.ToBase64String(refreshToken.EncryptText());
                ConnectionSettingsModel.Instance.SaveAndReloadSettings();
            }
        }

        internal void SetCertificateCheck(bool disableServerCertificateCheck)
        {
            if (disableServerCertificateCheck)
            {
                if (m_CertificateCallback == null)
                {
                    m_CertificateCallback = (sender, certificate, chain, errors) =>
                    {
                        if (errors != SslPolicyErrors.None)
                        {
                            var logMsg = string.Format(Strings.Logger_DisableCertificateCheck_ValidationErrors, certificate.Issuer, (int) errors);
                            Common.Logger.Write(LogLevel.Info, logMsg);
                        }

                        return true;
                    };
                }

                ServicePointManager.ServerCertificateValidationCallback = m_CertificateCallback;
            }
            else
            {
                if (m_CertificateCallback != null)
                {
                    ServicePointManager.ServerCertificateValidationCallback -= m_CertificateCallback;
                }

                m_CertificateCallback = null;
            }
        }

        private void GetOAuthConnectionFromSavedTokens(string hostname, string clientId, string accessToken, string refreshToken)
        {
            try
            {
                // decrypt tokens
                string unencryptedAccessToken = Convert.FromBase64String(accessToken).DecryptText();
                string unencryptedRefreshToken = Convert.FromBase64String(refreshToken).DecryptText();

                m_currentConnection = m_connectorIntegrator.GetConnectionFromTokens(unencryptedAccessToken, unencryptedRefreshToken, clientId, hostname);
            }
            catch (Exception exception) when (exception is DecryptTextException || exception is ArgumentNullException || exception is FormatException)
            {
                ShowOAuthLogin(hostname, clientId, true);
            }
        }

        private void ShowOAuthLogin(string hostname, string clientId, bool resetCookies)
        {
            Common.Logger.Write(Common.Enum.LogLevel.Info, Strings.Logger_Nuxeo_NoAccessToken_Found);
            OAuthConnection connection = null;

            OAuthViewModel model = new OAuthViewModel(hostname, clientId, resetCookies);
            var dialogResult = model.ShowDialog<OAuthView>(NuxeoPanelViewRes.Caption_OAuthCredentials);
            if (dialogResult == null || !(bool) dialogResult)
            {
                throw new OperationCanceledException();
            }

            if (!string.IsNullOrEmpty(model.AuthorizationCode))
            {
                GetOAuthConnectionRequest request = new GetOAuthConnectionRequest
                {
                    Hostname = hostname,
                    AppId = clientId,
                    AuthorizationCode = model.AuthorizationCode
                };

                try
                {
                    connection = m_connectorIntegrator.OAuthConnect(request);
                    m_currentConnection = connection;
                    Messenger.Instance.Send(Signal.OAuthTokensRefreshedWithParameters, null, new object[] { connection.AccessToken, connection.RefreshToken });
                }
                catch (Exception exception)
                {
                    Common.Logger.Write(exception, Strings.Logger_Nuxeo_Connection_Error);
                    throw;
                }
            }
        }
    }
}
