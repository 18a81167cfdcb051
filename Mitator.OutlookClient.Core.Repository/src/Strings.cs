// A namespace, so that Connector's Strings.Strings.x and Strings.Errors.x resolve.
namespace Mitator.OutlookClient.Core.Repository.Strings
{
    internal static class Strings
    {
        // URL segment name in UriTemplates.ConnectUser.
        internal const string user = "user";
        internal const string tokenType = "Bearer";
    }

    internal static class Errors
    {
        internal const string Connector_OAuth_AppId_Required = "The OAuth application id, the authorization code and the host name are required.";
    }
}
