/*
 * Builds authenticated RestSharp connections to a service, either by HTTP basic auth against a
 * user endpoint or by exchanging an OAuth authorization code or refresh token, and keeps the
 * latest one in Connection. Callers reach a single lazily created instance through Instance. Its
 * private constructor sets the process TLS protocols and a refresh handler that it attaches to
 * each OAuthConnection it builds, and that handler calls RefreshToken. The Braderio methods need
 * Connection to be set first. They send their requests through it and write the returned token id
 * and expiry back onto it.
 */
using System;
using System.Net;

using Mitator.OutlookClient.Core.Repository.Interface;
using Mitator.OutlookClient.Core.Repository.DTO.Responses;
using Mitator.OutlookClient.Common.Contracts;
using Mitator.OutlookClient.Common.DTO.Connection;
using Mitator.OutlookClient.Common.DTO.Connection.Event;
using Mitator.OutlookClient.Common.DTO.Connection.Interface;
using Mitator.OutlookClient.Common.Exceptions;
using Mitator.OutlookClient.Common.Handler;
using Mitator.OutlookClient.Common.Network;
using Mitator.OutlookClient.Common.Enum;
using Mitator.OutlookClient.Common;
using RestSharp;
using RestSharp.Authenticators;
using Newtonsoft.Json;

namespace Mitator.OutlookClient.Core.Repository {

    public class Connector : IConnector {
        /// <summary>
        /// Created through the private constructor on first access; every later access returns the
        /// same object, so all callers of Instance share one Connection.
        /// </summary>
        public static Connector Instance {
            get {
                if (m_instance == null)
                {
                    m_instance = new Connector();
                }
                return m_instance;
            }
        }

        #region public Methods

        /// <summary>
        /// Always returns a BasicAuthConnection carrying Hostname and Username. Failure is reported
        /// through its ErrorMessage, and Connection is assigned only when the server answers 200
        /// OK.
        /// </summary>
        public BasicAuthConnection BasicAuthConnect(GetBasicConnectionRequest connectionRequest)
        {
            BasicAuthConnection basicAuthConnection = new BasicAuthConnection
                {
                    Hostname = connectionRequest.Hostname, 
                    Username = connectionRequest.Username
                };

            //validate username and password
            if (string.IsNullOrEmpty(connectionRequest.Username) || connectionRequest.SecurePassword == null || connectionRequest.SecurePassword.Length == 0)
            {
                // This early return leaves Connection untouched, so a previously stored connection
                // stays in place.
                basicAuthConnection.ErrorMessage = Mitator.OutlookClient.Core.Properties.ErrorMessages.Connector_Username_or_Password_not_set;
                return basicAuthConnection;
            }

            RestClient restClient = new RestClient(connectionRequest.Hostname);
            // HttpBasicAuthenticator needs the password as a plain string, so
            // NetworkCredential.Password is used to read it out of the SecureString.
            string plainTextPassword = new System.Net.NetworkCredential(string.Empty, connectionRequest.SecurePassword).Password;

            HttpBasicAuthenticator httpBasicAuthenticator = new HttpBasicAuthenticator(connectionRequest.Username, plainTextPassword);
            var basicAuthRequest = new RestRequest(UriTemplates.ConnectUser, Method.GET);
            // Fills the user segment of the ConnectUser template with the username.
            basicAuthRequest.AddUrlSegment(Strings.Strings.user, connectionRequest.Username);

            try
            {
                // Adds the Authorization header to this request directly. The authenticator is
                // also set on the client, so later requests made with the stored RestClient are
                // authenticated too.
                httpBasicAuthenticator.Authenticate(restClient, basicAuthRequest);
                restClient.Authenticator = httpBasicAuthenticator;
                
                IRestResponse response = restClient.Execute(basicAuthRequest);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    basicAuthConnection.BasicAuthenticator = httpBasicAuthenticator;
                    basicAuthConnection.RestClient = restClient;
                }
                else
                {
                    Connection = null;
                    // With a null exception this only logs, except for 400 Bad Request. That case
                    // throws UnauthorizedStatusException, which the catch below handles by
                    // clearing Connection, logging and rethrowing.
                    HandleHttpError(response.StatusCode, null);
                    // Concatenates the status code name, the wrong-credentials text and
                    // RestSharp's own ErrorMessage.
                    basicAuthConnection.ErrorMessage = response.StatusCode + Mitator.OutlookClient.Core.Properties.ErrorMessages.Connector_WrongCredentials + response.ErrorMessage;
                    return basicAuthConnection;
                }
            }
            catch (Exception ex)
            {
                Connection = null;

                Logger.Write(ex, nameof(BasicAuthConnect));
                throw;
            }
            // Reached only after a 200 response.
            Connection = basicAuthConnection;
            return basicAuthConnection;
        }

        /// <summary>
        /// Tries GET first. If that is not 200, it sends a POST to the same template with the MAC
        /// address again. Whichever response came last decides the outcome in
        /// HandleBraderioAccessTokenResponse.
        /// </summary>
        public void FetchBraderioAccessToken() {
            if (Connection == null) {
                throw new ConnectionException(Mitator.OutlookClient.Core.Properties.ErrorMessages.Connector_Not_Connected_to_Service);
            }

            var request = new RestRequest(UriTemplates.BraderioAccessToken, Method.GET);
            request.AddQueryParameter(ParameterTemplates.macaddress, NetworkUtils.GetMacAddress());

            // The lambda is handed to the connection, which passes in the client it uses to
            // execute the request.
            IRestResponse response = Connection.ExecuteRequest(request, (client, restRequest) =>
            {
                return client.Execute(restRequest);
            });

            if (response.StatusCode != HttpStatusCode.OK)
            {
                request = new RestRequest(UriTemplates.BraderioAccessToken, Method.POST);
                request.AddQueryParameter(ParameterTemplates.macaddress, NetworkUtils.GetMacAddress());
                response = Connection.ExecuteRequest(request, (client, restRequest) =>
                {
                    return client.Execute(restRequest);
                });
            }

            HandleBraderioAccessTokenResponse(response);
        }

        /// <summary>
        /// Returns the LicenseString deserialized from the JSON body on 200 and null for any other
        /// status, without throwing on HTTP errors.
        /// </summary>
        public string FetchBraderioClientLicense()
        {
            if (Connection == null)
            {
                throw new ConnectionException(Mitator.OutlookClient.Core.Properties.ErrorMessages.Connector_Not_Connected_to_Service);
            }

            var request = new RestRequest(UriTemplates.BraderioClientLicense, Method.GET);

            IRestResponse response = Connection.ExecuteRequest(request, (client, restRequest) =>
            {
                return client.Execute(restRequest);
            });

            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<BraderioClientLicense>(response.Content).LicenseString;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Makes no network call. It rebuilds a connection from stored tokens with a bearer header
        /// authenticator and makes it the current Connection.
        /// </summary>
        public OAuthConnection GetOAuthConnectionFromTokens(string accessToken, string refreshToken, string appId, string hostname)
        {
            OAuthConnection connection = new OAuthConnection
            {
                AccessToken = accessToken,
                RefreshToken = refreshToken,
                AppId = appId,
                Hostname = hostname,
                RefreshEventHandler = m_refreshEvent,
                RestClient = new RestClient(hostname),
                OAuthAuthenticator = new OAuth2AuthorizationRequestHeaderAuthenticator(accessToken, Strings.Strings.tokenType)
            };
            connection.RestClient.Authenticator = connection.OAuthAuthenticator;
            Connection = connection;
            return connection;
        }

        /// <summary>
        /// Throws ConnectionException if the request is null or AppId, AuthorizationCode or
        /// Hostname is empty. Otherwise it posts an authorization-code grant as query parameters.
        /// </summary>
        public OAuthConnection OAuthConnect(GetOAuthConnectionRequest connectionRequest)
        {
            if (connectionRequest == null || String.IsNullOrEmpty(connectionRequest.AppId) || string.IsNullOrEmpty(connectionRequest.AuthorizationCode) || string.IsNullOrEmpty(connectionRequest.Hostname))
            {
                throw new ConnectionException(Strings.Errors.Connector_OAuth_AppId_Required);
            }

            RestClient client = new RestClient(connectionRequest.Hostname);
            var request = new RestRequest(UriTemplates.AccessToken, Method.POST);

            request.AddQueryParameter(ParameterTemplates.GrantType, ParameterTemplates.AuthorizationCode);
            request.AddQueryParameter(ParameterTemplates.AppId, connectionRequest.AppId);
            request.AddQueryParameter(ParameterTemplates.AuthorizationCodeParameter, connectionRequest.AuthorizationCode);
            IRestResponse response = client.Execute(request);

            HttpStatusHandler.HandleHttpError(response.StatusCode, null);
            // The JSON body supplies the access and refresh tokens. The access token becomes the
            // client's header authenticator before mapping, because MapToOAuthConnection reads it
            // back from the client.
            AccessTokenJsonResponse jsonResponse = JsonConvert.DeserializeObject<AccessTokenJsonResponse>(response.Content);
            var authenticator = new OAuth2AuthorizationRequestHeaderAuthenticator(jsonResponse.AccessToken, Strings.Strings.tokenType);
            client.Authenticator = authenticator;

            OAuthConnection connection = MapToOAuthConnection(jsonResponse, client, connectionRequest.AppId, connectionRequest.Hostname);
            Connection = connection;
            return connection;
        }

        /// <summary>
        /// Posts a refresh-token grant on a fresh client. It does not set Connection; the refresh
        /// handler returns the result to its caller through the event args.
        /// </summary>
        public OAuthConnection RefreshToken(OAuthConnection currentConnection)
        {
            RestClient client = new RestClient(currentConnection.Hostname);
            var request = new RestRequest(UriTemplates.AccessToken, Method.POST);

            request.AddQueryParameter(ParameterTemplates.GrantType, ParameterTemplates.RefreshToken);
            request.AddQueryParameter(ParameterTemplates.AppId, currentConnection.AppId);
            request.AddQueryParameter(ParameterTemplates.RefreshToken, currentConnection.RefreshToken);
            IRestResponse response = client.Execute(request);

            HandleHttpError(response.StatusCode, null);
            // The local HandleHttpError only logs 401, so this check is what turns a rejected
            // refresh token into an exception. A 400 has already thrown inside HandleHttpError.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new UnauthorizedStatusException(Mitator.OutlookClient.Core.Properties.ErrorMessages.Authentication_Unauthorized);
            }
            HttpStatusHandler.HandleHttpError(response.StatusCode, null);

            AccessTokenJsonResponse jsonResponse = JsonConvert.DeserializeObject<AccessTokenJsonResponse>(response.Content);
            var authenticator = new OAuth2AuthorizationRequestHeaderAuthenticator(jsonResponse.AccessToken, Strings.Strings.tokenType);
            client.Authenticator = authenticator;

            return MapToOAuthConnection(jsonResponse, client, currentConnection.AppId, currentConnection.Hostname);
        }

        /// <summary>
        /// After this, the Braderio fetch methods throw ConnectionException until a connect method
        /// runs again.
        /// </summary>
        public void ResetConnection()
        {
            Connection = null;
        }

        /// <summary>
        /// Sends a PUT and executes it directly on Connection.RestClient instead of going through
        /// ExecuteRequest.
        /// </summary>
        public void UpdateBraderioAccessToken() {

            var request = new RestRequest(UriTemplates.BraderioAccessToken, Method.PUT);
            request.AddQueryParameter(ParameterTemplates.macaddress, NetworkUtils.GetMacAddress());
            IRestResponse response = Connection.RestClient.Execute(request);
            HandleBraderioAccessTokenResponse(response);
        }

        #endregion

        /// <summary>
        /// Trace by status. 400 logs and throws UnauthorizedStatusException. 401 logs the
        /// unauthorized message plus the status line and returns. 0, which RestSharp reports when
        /// no HTTP response arrived, logs the empty-host message. Every other code, including 200,
        /// is logged at Error level with its name. A non-null ex is logged and rethrown after these
        /// steps.
        /// </summary>
        internal static void HandleHttpError(HttpStatusCode statusCode, Exception ex) {

            if (statusCode == HttpStatusCode.Unauthorized)
            {
                Logger.Write(LogLevel.Error, Mitator.OutlookClient.Core.Properties.ErrorMessages.Authentication_Unauthorized);
            }

            if (statusCode == HttpStatusCode.BadRequest)
            {
                Logger.Write(LogLevel.Error, Mitator.OutlookClient.Core.Properties.ErrorMessages.Authentication_Bad_Request);
                throw new UnauthorizedStatusException(Mitator.OutlookClient.Core.Properties.ErrorMessages.Authentication_Bad_Request);
            }

            if ((int)statusCode == 0)
            {
                Logger.Write(LogLevel.Error, Mitator.OutlookClient.Core.Properties.ErrorMessages.Exception_Host_Emtpy);
            }
            else
            {
                Logger.Write(LogLevel.Error, string.Format(Mitator.OutlookClient.Core.Properties.ErrorMessages.Exception_Http_Status, statusCode.ToString()));
            }
            if (ex != null)
            {
                Logger.Write(ex, nameof(HandleHttpError));
                throw (ex);
            }
        }

        /// <summary>
        /// A 200 response stores the token id and UTC expiry on Connection. A 412 throws
        /// PreconditionFailedException carrying the message from the JSON error body. Any other
        /// status throws HttpStatusException with the status formatted in.
        /// </summary>
        internal void HandleBraderioAccessTokenResponse(IRestResponse response)
        {
            if (response.StatusCode == HttpStatusCode.OK)
            {
                BraderioAccessTokenResponse accessToken = JsonConvert.DeserializeObject<BraderioAccessTokenResponse>(response.Content);
                Connection.BraderioAccessTokenId = accessToken.Tokenid;
                Connection.BraderioAccessTokenUTCExpirationTime = accessToken.UTCExpirationtime;
            }
            else if (response.StatusCode == HttpStatusCode.PreconditionFailed)
            {
                throw new PreconditionFailedException(JsonConvert.DeserializeObject<BraderioAccessTokenError>(response.Content).Message);
            }
            else
            {
                throw new HttpStatusException(String.Format(Mitator.OutlookClient.Core.Properties.ErrorMessages.Exception_Http_Status, response.StatusCode));
            }
        }

        /// <summary>
        /// OAuthAuthenticator is taken from restClient.Authenticator, so callers must set the
        /// client's authenticator before calling this, as both callers do.
        /// </summary>
        internal OAuthConnection MapToOAuthConnection(AccessTokenJsonResponse jsonResponse , RestClient restClient, string appId, string hostname)
        {
            return new OAuthConnection
            {
                AppId = appId,
                RestClient = restClient,
                OAuthAuthenticator = restClient.Authenticator,
                RefreshToken = jsonResponse.RefreshToken,
                AccessToken = jsonResponse.AccessToken,
                Hostname = hostname,
                RefreshEventHandler = m_refreshEvent,
            };
        }

        /// <summary>
        /// Injects a given connection. Unlike the private constructor, it sets neither the TLS
        /// protocols nor the refresh handler, so OAuthConnections built by such an instance get a
        /// null RefreshEventHandler.
        /// </summary>
        internal Connector(IConnection connection)
        {
            Connection = connection;
        }

        private Connector()
        {
            // ServicePointManager.SecurityProtocol is process-wide, so enabling TLS 1.0, 1.1 and
            // 1.2 here applies to all ServicePointManager-based connections, not just this
            // connector's.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            // When raised, it refreshes args.CurrentConnection and writes the result into
            // args.UpdatedConnection for the raiser to read. A 401 or 400 from the refresh
            // propagates as an exception.
            m_refreshEvent = (sender, args) =>
                {
                    var refreshedConnection = RefreshToken(args.CurrentConnection);
                    args.UpdatedConnection = refreshedConnection;
                };
        }
        private static Connector m_instance;
        private readonly EventHandler<RefreshTokenEventArgs> m_refreshEvent;

        /// <summary>
        /// Set by successful basic, OAuth or token-based connects and by the internal constructor,
        /// and cleared by ResetConnection and basic-auth failures. Only this class can change it.
        /// </summary>
        public IConnection Connection {get; private set;}
    }
}
