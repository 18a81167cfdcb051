using Mitator.OutlookClient.Common.DTO.Connection.Event;
using Mitator.OutlookClient.Common.DTO.Connection.Interface;
using Mitator.OutlookClient.Common.Exceptions;
using Mitator.OutlookClient.Common.Localization;
using Mitator.OutlookClient.Common.Messenger;
using RestSharp;
using RestSharp.Authenticators;
using System;
using System.Net;

namespace Mitator.OutlookClient.Common.DTO.Connection
{
    /// <summary>
    /// Class represent rest connection based on OAuth authenticator.
    /// </summary>
    public class OAuthConnection : IConnection
    {
        #region Variables

        /// <summary>
        /// Stores access token.
        /// </summary>
        private string accessToken;

        /// <summary>
        /// Stores AppId.
        /// </summary>
        private string appId;

        /// <summary>
        /// Stores hostname of API.
        /// </summary>
        private string hostname;

        /// <summary>
        /// Stores global BraderioAccessToken id.
        /// </summary>
        private string braderioAccessTokenId;

        /// <summary>
        /// Stores global BraderioAccessToken utc expiration time.
        /// </summary>
        private long braderioAccessTokenUTCExpirationTime;

        /// <summary>
        /// Stores instance OAuth authenticator class.
        /// </summary>
        private IAuthenticator oAuthAuthenticator;

        /// <summary>
        /// Stores instance of refresh event handler.
        /// </summary>
        private EventHandler<RefreshTokenEventArgs> refreshEventHandler;

        /// <summary>
        /// Stores oauth refresh token.
        /// </summary>
        private string refreshToken;

        /// <summary>
        /// Stores instance of rest client.
        /// </summary>
        private RestClient restClient;

        #endregion

        #region Instance methods
        /// <summary>
        /// Method used for connection checking.
        /// </summary>
        public void CheckConnection()
        {
            // <check connection>
            if (!this.IsConnected)
            {
                // <throw exception (not connected)>
                throw new ConnectionException(Strings.NotConnected);
                // </throw exception (not connected)>
            }
            // </check connection>
        }

        /// <summary>
        /// Method execute rest request.
        /// </summary>
        /// <param name="request">
        /// Instance of rest request.
        /// </param>
        /// <param name="execution">
        /// Execution of an instance of RestSharp.RestRequest with body RestSharp.IRestResponse and IRestClient.Execute
        /// body.
        /// </param>
        /// <returns>
        /// Rest response.
        /// </returns>
        public IRestResponse ExecuteRequest(RestRequest request, Func<RestClient, RestRequest, IRestResponse> execution)
        {
            // <check connection>
            this.CheckConnection();
            // </check connection>

            // <add authenticator to the rest client>
            this.RestClient.Authenticator = this.OAuthAuthenticator;
            // </add authenticator to the rest client>

            // <execute rest request>
            IRestResponse response = execution.Invoke(this.RestClient, request);
            // </execute rest request>

            // <check response status code>
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                // <refresh access token>
                this.RefreshIfTokenExpired();
                // </refresh access token>

                // <add the refreshed authenticator to the refreshed rest client>
                this.RestClient.Authenticator = this.OAuthAuthenticator;
                // </add the refreshed authenticator to the refreshed rest client>

                // <execute rest request again>
                response = execution.Invoke(this.RestClient, request);
                // </execute rest request again>
            }
            // </check response status code>

            return response;
        }

        /// <summary>
        /// Method to reset connection.
        /// </summary>
        public void ResetConnection()
        {
            // Clearing the client, both tokens and the authenticator makes IsConnected false, so
            // later ExecuteRequest calls throw until the values are set again.
            this.RestClient = null;
            this.AccessToken = null;
            this.RefreshToken = null;
            this.OAuthAuthenticator = null;
        }

        /// <summary>
        /// Method to refresh the tokens through the refresh event handler.
        /// </summary>
        private void RefreshIfTokenExpired()
        {
            // <call refresh event>
            RefreshTokenEventArgs args = new RefreshTokenEventArgs(this);
            // IsConnected requires this handler to be non-null, so CheckConnection has already
            // ensured it exists before ExecuteRequest gets here.
            this.RefreshEventHandler.Invoke(this, args);
            // </call refresh event>

            // <update settings>
            OAuthConnection updatedConnection = args.UpdatedConnection;

            // The handler must set UpdatedConnection, and all four values are copied from it so
            // the client, authenticator and tokens stay consistent with each other.
            this.RestClient = updatedConnection.RestClient;
            this.OAuthAuthenticator = updatedConnection.OAuthAuthenticator;
            // The new tokens are copied here before the message below is sent, so subscribers
            // receive the refreshed values and not the expired ones.
            this.AccessToken = updatedConnection.AccessToken;
            this.RefreshToken = updatedConnection.RefreshToken;
            // </update settings>

            Messenger.Messenger.Instance.Send(Signal.OAuthTokensRefreshedWithParameters, null, new object[] { this.AccessToken, this.RefreshToken });
        }
        #endregion Instance methods

        #region Properties

        /// <summary>
        /// Gets or sets access token.
        /// </summary>
        public string AccessToken
        {
            // <getter>
            get
            {
                return this.accessToken;
            }
            // </getter>

            // <setter>
            set
            {
                this.accessToken = value;
            }
            // </setter>
        }

        /// <summary>
        /// Gets or sets AppId.
        /// </summary>
        public string AppId
        {
            // <getter>
            get
            {
                return this.appId;
            }
            // </getter>

            // <setter>
            set
            {
                this.appId = value;
            }
            // </setter>
        }

        /// <summary>
        /// Gets or sets hostname of REST API.
        /// </summary>
        public string Hostname
        {
            // <getter>
            get
            {
                return this.hostname;
            }
            // </getter>

            // <setter>
            set
            {
                this.hostname = value;
            }
            // </setter>
        }

        /// <summary>
        /// Gets a value indicating whether this instance is connected.
        /// </summary>
        public bool IsConnected
        {
            // <getter>
            get
            {
                // Besides the client and authenticator, both tokens must be non-empty and a
                // refresh handler must be attached, because a 401 response triggers a refresh
                // through that handler.
                return this.OAuthAuthenticator != null
                    && this.RestClient != null
                    && !string.IsNullOrEmpty(this.RefreshToken)
                    && !string.IsNullOrEmpty(this.AccessToken)
                    && this.RefreshEventHandler != null;
            }
            // </getter>
        }

        /// <summary>
        /// Gets or sets global BraderioAccessToken id.
        /// </summary>
        public string BraderioAccessTokenId
        {
            // <getter>
            get
            {
                return this.braderioAccessTokenId;
            }
            // </getter>

            // <setter>
            set
            {
                this.braderioAccessTokenId = value;
            }
            // </setter>
        }

        /// <summary>
        /// Gets or sets global BraderioAccessToken utc expiration time.
        /// </summary>
        public long BraderioAccessTokenUTCExpirationTime
        {
            // <getter>
            get
            {
                // Only stored here, and the refresh is driven by a 401 status code, not by this
                // time.
                return this.braderioAccessTokenUTCExpirationTime;
            }
            // </getter>

            // <setter>
            set
            {
                this.braderioAccessTokenUTCExpirationTime = value;
            }
            // </setter>
        }

        /// <summary>
        /// Gets or sets oAuth authenticator class.
        /// </summary>
        public IAuthenticator OAuthAuthenticator
        {
            // <getter>
            get
            {
                return this.oAuthAuthenticator;
            }
            // </getter>

            // <setter>
            set
            {
                // ExecuteRequest attaches this authenticator to the client before each call and
                // again after a refresh, so replacing it takes effect on the next request.
                this.oAuthAuthenticator = value;
            }
            // </setter>
        }

        /// <summary>
        /// Gets or sets instance of refresh event handler.
        /// </summary>
        public EventHandler<RefreshTokenEventArgs> RefreshEventHandler
        {
            // <getter>
            get
            {
                return this.refreshEventHandler;
            }
            // </getter>

            // <setter>
            set
            {
                // Setting null makes IsConnected false, and the handler is invoked synchronously
                // on the thread that runs the request.
                this.refreshEventHandler = value;
            }
            // </setter>
        }

        /// <summary>
        /// Gets or sets refresh token.
        /// </summary>
        public string RefreshToken
        {
            // <getter>
            get
            {
                return this.refreshToken;
            }
            // </getter>

            // <setter>
            set
            {
                this.refreshToken = value;
            }
            // </setter>
        }

        /// <summary>
        /// Gets or sets instance of rest client.
        /// </summary>
        public RestClient RestClient
        {
            // <getter>
            get
            {
                // A refresh may swap this for the updated connection's client, so callers should
                // not keep a reference to it across requests.
                return this.restClient;
            }
            // </getter>

            // <setter>
            set
            {
                this.restClient = value;
            }
            // </setter>
        }
        #endregion Properties
    }
}
