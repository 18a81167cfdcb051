namespace Mitator.OutlookClient.Core.Repository
{
    /// <summary>
    /// Query-string keys and values the Connector sends (OAuth2 token requests, licensing calls).
    /// </summary>
    internal static class ParameterTemplates
    {
        internal const string macaddress = "macaddress";
        internal const string GrantType = "grant_type";
        internal const string AuthorizationCode = "authorization_code";
        internal const string AppId = "client_id";
        internal const string AuthorizationCodeParameter = "code";
        // Both the grant type value and the key of the refresh token.
        internal const string RefreshToken = "refresh_token";
    }
}
