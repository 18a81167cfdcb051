/*
 * Base class for brokers that send REST requests over the session connection. Both execute methods
 * throw ConnectionException when there is no connection. Otherwise they add the default headers
 * with the connection's access token, let the connection run the request on its client, and pass
 * the status code to HttpStatusHandler before returning the response.
 */
using System.Threading;
using Mitator.OutlookClient.Common;
using Mitator.OutlookClient.Common.DTO.Connection.Interface;
using Mitator.OutlookClient.Common.Exceptions;
using Mitator.OutlookClient.Common.Handler;
using RestSharp;

namespace Mitator.OutlookClient.Core.Repository
{
    public class BrokerExtender
    {
        /// <summary>
        /// Adds the headers to the given request and returns that same instance, so callers may
        /// reassign the result or ignore it.
        /// </summary>
        internal RestRequest AddDefaultHeader(RestRequest request, string braderioAccessToken)
        {
            request.AddHeader(Constants.CROSS_SITE_REQUEST_FORGERY_TOKEN_HEADER,
                Constants.CROSS_SITE_REQUEST_FORGERY_TOKEN);
            request.AddHeader(Constants.X_REQUESTED_WITH_HEADER, Constants.X_REQUESTED_WITH);

            request.AddHeader(Constants.ACCESS_TOKEN_HEADER, braderioAccessToken);

            return request;
        }

        internal IRestResponse ExecuteRequest(IConnection connection, RestRequest request)
        {
            if (connection == null)
            {
                throw new ConnectionException(Constants.NO_SESSION);
            }

            request = AddDefaultHeader(request, connection.BraderioAccessTokenId);

            // The connection supplies the client; the lambda only decides how that client executes
            // the request.
            var response = connection.ExecuteRequest(request, (client, restRequest) => client.Execute(restRequest));

            HttpStatusHandler.HandleHttpError(response.StatusCode, null);

            return response;
        }

        internal IRestResponse ExecuteAsyncRequest(IConnection connection, RestRequest request,
            CancellationTokenSource cancellationTokenSource)
        {
            if (connection == null)
            {
                throw new ConnectionException(Constants.NO_SESSION);
            }

            request = AddDefaultHeader(request, connection.BraderioAccessTokenId);

            // Reading Result blocks the calling thread until the call ends, so the caller gets a
            // finished response just as from ExecuteRequest.
            var response = connection.ExecuteRequest(request,
                (client, restRequest) => client.ExecuteAsync<IRestResponse>(restRequest, cancellationTokenSource.Token).Result);

            HttpStatusHandler.HandleHttpError(response.StatusCode, null);

            return response;
        }
    }
}
