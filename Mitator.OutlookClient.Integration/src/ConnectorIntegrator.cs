/*
 * Passes connection, license and token calls straight through to a connector, adding no logic of
 * its own. The connector is taken from Connector.Instance when an integrator is built. Instance
 * hands out one shared integrator, created on first read, though the public constructor can still
 * make others.
 */
namespace Mitator.OutlookClient.Integration
{
    using Mitator.OutlookClient.Common;
    using Mitator.OutlookClient.Common.Contracts;
    using Mitator.OutlookClient.Common.DTO.Connection;
    using Mitator.OutlookClient.Common.DTO.Connection.Interface;
    using Mitator.OutlookClient.Core.Repository;
    using Mitator.OutlookClient.Core.Repository.Interface;
    using Integration.Interface;

    public class ConnectorIntegrator : IConnectorIntegrator
    {
        /// <summary>
        /// Backs Instance. It stays null until that property is first read, and is then reused for
        /// every later read.
        /// </summary>
        private static ConnectorIntegrator instance;

        private readonly IConnector connector;

        public ConnectorIntegrator()
        {
            // Binds to whatever Connector.Instance returns at construction time. Every method
            // except the Connection property goes to this object.
            this.connector = Connector.Instance;
        }

        public static ConnectorIntegrator Instance
        {
            get
            {
                if (ConnectorIntegrator.instance == null)
                {
                    ConnectorIntegrator.instance = new ConnectorIntegrator();
                }

                return ConnectorIntegrator.instance;
            }
        }

        /// <summary>
        /// Reads Connector.Instance again on each access instead of the field, so it follows that
        /// property's current value.
        /// </summary>
        public IConnection Connection => Connector.Instance.Connection;

        public BasicAuthConnection BasicAuthConnect(GetBasicConnectionRequest connectionRequest)
        {
            return this.connector.BasicAuthConnect(connectionRequest);
        }

        public string FetchClientLicense()
        {
            return this.connector.FetchBraderioClientLicense();
        }

        public void FetchBRADERIOAccessToken()
        {
            this.connector.FetchBraderioAccessToken();
        }

        public OAuthConnection GetConnectionFromTokens(
            string accessToken,
            string refreshToken,
            string appId,
            string hostname)
        {
            return this.connector.GetOAuthConnectionFromTokens(
                accessToken,
                refreshToken,
                appId,
                hostname);
        }

        public OAuthConnection OAuthConnect(GetOAuthConnectionRequest connectionRequest)
        {
            return this.connector.OAuthConnect(connectionRequest);
        }

        public void ResetConnection()
        {
            this.connector.ResetConnection();
        }

        public void UpdateBraderioAccessToken()
        {
            this.connector.UpdateBraderioAccessToken();
        }
    }
}
