using System;

namespace Mitator.OutlookClient.Common.DTO.Connection.Event
{
    /// <summary>
    /// Class provide arguments for refresh token event.
    /// </summary>
    public class RefreshTokenEventArgs : EventArgs
    {
        #region Variables

        /// <summary>
        /// Stores current connection instance.
        /// </summary>
        private readonly OAuthConnection currentConnection;

        /// <summary>
        /// Stores updated connection after refresh token event.
        /// </summary>
        private OAuthConnection updatedConnection;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RefreshTokenEventArgs"/> class.
        /// </summary>
        /// <param name="currentConnection">
        /// Instance of current connection.
        /// </param>
        public RefreshTokenEventArgs(OAuthConnection currentConnection)
        {
            // <initialize members>
            this.currentConnection = currentConnection;
            // </initialize members>
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets current connection.
        /// </summary>
        public OAuthConnection CurrentConnection
        {
            // <getter>
            get
            {
                // Readonly, so the handler always sees the connection that raised the refresh.
                return this.currentConnection;
            }
            // </getter>
        }

        /// <summary>
        /// Gets or sets updated connection.
        /// </summary>
        public OAuthConnection UpdatedConnection
        {
            // <getter>
            get
            {
                // Null until the handler assigns it, and RefreshIfTokenExpired reads it right
                // after the handler returns.
                return this.updatedConnection;
            }
            // </getter>

            // <setter>
            set
            {
                this.updatedConnection = value;
            }
            // </setter>
        }
        #endregion Properties
    }
}
