/*
 * Contract the connection layer is used through: the ways of signing in, and the rebuilding from
 * raw tokens, each return a connection object, while the Braderio members return nothing or a
 * plain string, so whatever they fetch stays with the implementation.
 */
using Mitator.OutlookClient.Common.Contracts;
using Mitator.OutlookClient.Common.DTO.Connection;

namespace Mitator.OutlookClient.Core.Repository.Interface
{
  public interface IConnector
  {
    BasicAuthConnection BasicAuthConnect(GetBasicConnectionRequest connectionRequest);
    void FetchBraderioAccessToken();
    string FetchBraderioClientLicense();
    OAuthConnection GetOAuthConnectionFromTokens(string accessToken, string refreshToken, string appId, string hostname);
    OAuthConnection OAuthConnect(GetOAuthConnectionRequest connectionRequest);
    void ResetConnection();
    void UpdateBraderioAccessToken();
  }
}
