using System.Security;

namespace Mitator.OutlookClient.Common.Contracts
{
    /// <summary>
    /// Get Basic connection based on username and password
    /// </summary>
    public class GetBasicConnectionRequest
    {
        #region Properties

        /// <summary>
        /// Gets or sets username.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets secure password.
        /// </summary>
        public SecureString SecurePassword { get; set; }

        /// <summary>
        /// Gets or sets hostname of REST API.
        /// </summary>
        public string Hostname { get; set; }
        #endregion Properties
    }
}
