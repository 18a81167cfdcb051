namespace Mitator.OutlookClient.Common.Contracts
{
    /// <summary>
    /// Get OAuthConnection based on Authorization Code
    /// </summary>
    public class GetOAuthConnectionRequest
    {
        #region Properties

        /// <summary>
        /// Authorization code to be exchanged for OAuth tokens.
        /// </summary>
        public string AuthorizationCode { get; set; }

        /// <summary>
        /// Gets or sets hostname of Rest API.
        /// </summary>
        public string Hostname { get; set; }
        /// <summary>
        /// Application id that OAuthConnection stores alongside the tokens.
        /// </summary>
        public string AppId { get; set; }
        #endregion Properties
    }
}
