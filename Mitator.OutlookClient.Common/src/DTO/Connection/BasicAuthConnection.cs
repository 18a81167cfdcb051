using Mitator.OutlookClient.Common.DTO.Connection.Interface;
using Mitator.OutlookClient.Common.Exceptions;
using Mitator.OutlookClient.Common.Localization;
using RestSharp;
using RestSharp.Authenticators;
using System;

namespace Mitator.OutlookClient.Common.DTO.Connection
{
    /// <summary>
    /// Class represent rest connection based on basic authenticator.
    /// </summary>
    public class BasicAuthConnection : IConnection
    {
        #region Variables

        /// <summary>
        /// Stores instance of basic authenticator.
        /// </summary>
        private HttpBasicAuthenticator basicAuthenticator;

        /// <summary>
        /// Stores error message which appears during initialization progress.
        /// </summary>
        private string errorMessage;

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
        /// Stores instance of rest client.
        /// </summary>
        private RestClient restClient;

        /// <summary>
        /// Stores username of user.
        /// </summary>
        private string username;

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

            // <authentificate authentificator>
            this.BasicAuthenticator.Authenticate(this.RestClient, request);
            // </authentificate authentificator>

            // <add authenticator to the rest client>
            this.RestClient.Authenticator = this.BasicAuthenticator;
            // </add authenticator to the rest client>

            return execution.Invoke(this.RestClient, request);
        }
        #endregion Instance methods

        #region Properties

        /// <summary>
        /// Gets or sets instance of basic authenticator.
        /// </summary>
        public HttpBasicAuthenticator BasicAuthenticator
        {
            // <getter>
            get
            {
                // Null until assigned, and while it stays null IsConnected is false and
                // CheckConnection throws.
                return this.basicAuthenticator;
            }
            // </getter>

            // <setter>
            set
            {
                // Assigning a new authenticator changes the credentials used by the next
                // ExecuteRequest, which applies it to the request and attaches it to the client.
                this.basicAuthenticator = value;
            }
            // </setter>
        }

        /// <summary>
        /// Gets or sets error message which appears during initialization progress.
        /// </summary>
        public string ErrorMessage
        {
            // <getter>
            get
            {
                // A non-empty message marks the connection as failed even when the authenticator
                // and client are set.
                return this.errorMessage;
            }
            // </getter>

            // <setter>
            set
            {
                // Any non-empty value makes HasErrors true and IsConnected false, and setting null
                // or an empty string clears the error state again.
                this.errorMessage = value;
            }
            // </setter>
        }

        /// <summary>
        /// Gets a value indicating whether this instance has errors.
        /// </summary>
        public bool HasErrors
        {
            // <getter>
            get
            {
                // Both null and an empty string count as no error.
                return !string.IsNullOrEmpty(this.ErrorMessage);
            }
            // </getter>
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
                // All three conditions must hold, so a connection with a recorded error is refused
                // even when the client and authenticator exist.
                return this.BasicAuthenticator != null && this.RestClient != null && !this.HasErrors;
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
                // Only stored here, and not used when a request is sent.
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
                return this.braderioAccessTokenUTCExpirationTime;
            }
            // </getter>

            // <setter>
            set
            {
                // Only stored here, and no expiry check is made against this value before a
                // request.
                this.braderioAccessTokenUTCExpirationTime = value;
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
                // Shared across calls, and ExecuteRequest sets its Authenticator each time, so
                // every request on this client uses basic authentication.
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

        /// <summary>
        /// Gets or sets username.
        /// </summary>
        public string Username
        {
            // <getter>
            get
            {
                // Only stored here, and the credentials actually sent come from
                // BasicAuthenticator.
                return this.username;
            }
            // </getter>

            // <setter>
            set
            {
                this.username = value;
            }
            // </setter>
        }
        #endregion Properties
    }
}
