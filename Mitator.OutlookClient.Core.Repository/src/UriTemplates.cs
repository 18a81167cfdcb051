namespace Mitator.OutlookClient.Core.Repository
{
    /// <summary>
    /// Resources the Connector calls, relative to the repository's base URL (the host name of the
    /// connection, e.g. http://127.0.0.1:8080/nuxeo).
    /// </summary>
    internal static class UriTemplates
    {
        // {user} is filled with the user name (Strings.Strings.user).
        internal const string ConnectUser = "api/v1/user/{user}";
        internal const string AccessToken = "oauth2/token";
        internal const string BraderioAccessToken = "api/v1/licensing/accesstoken";
        internal const string BraderioClientLicense = "api/v1/licensing/clientlicense";
    }
}
