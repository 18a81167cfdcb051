/*
 * Declares how the client gets connections: from a basic-auth or OAuth request, or from held
 * tokens with app id and hostname; other members fetch a license string and handle tokens.
 */
using Mitator.OutlookClient.Common.DTO.Connection;
using Mitator.OutlookClient.Common.Contracts;

namespace Mitator.OutlookClient.Integration.Interface
{
    public interface IConnectorIntegrator
    {
        BasicAuthConnection BasicAuthConnect(GetBasicConnectionRequest connectionRequest);
        string FetchClientLicense();
        void FetchBRADERIOAccessToken();
        /// <summary>
        /// Builds a connection from an existing access and refresh token pair instead of from a
        /// connection request.
        /// </summary>
        OAuthConnection GetConnectionFromTokens(string accessToken, string refreshToken, string appId, string hostname);
        OAuthConnection OAuthConnect(GetOAuthConnectionRequest connectionRequest);
        void ResetConnection();
        void UpdateBraderioAccessToken();
    }
}
