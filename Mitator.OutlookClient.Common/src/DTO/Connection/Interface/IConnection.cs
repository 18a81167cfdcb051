/*
 * Contract for a server connection: a connected state, a RestSharp client, an access token id with
 * its UTC expiration, and request execution through a caller-supplied delegate that receives the
 * client and the request.
 */
using RestSharp;
using System;

namespace Mitator.OutlookClient.Common.DTO.Connection.Interface {
    public interface IConnection {
        bool IsConnected {
            get;
        }
        string BraderioAccessTokenId {
            get;
            set;
        }
        long BraderioAccessTokenUTCExpirationTime {
            get;
            set;
        }
        RestClient RestClient {
            get;
            set;
        }
        void CheckConnection();
        IRestResponse ExecuteRequest(RestRequest request, Func<RestClient, RestRequest, IRestResponse> execution);
    }
}
