using System;
using Mitator.OutlookClient.Common.Enum;

namespace Mitator.OutlookClient.Presentation.Controls
{
    /// <summary>
    /// Message and severity passed to NotificationArea.Visualize. Null or empty text hides the
    /// strip, and only Error, Warning, Info and Debug choose an icon.
    /// </summary>
    public class NotificationsEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationsEventArgs"/> class.
        /// </summary>
        /// <param name="notificationText">The notification text.</param>
        /// <param name="notificationLevel">The notification level.</param>
        public NotificationsEventArgs(string notificationText, LogLevel notificationLevel)
        {
            this.NotificationText = notificationText;
            this.NotificationLevel = notificationLevel;
        }

        #endregion 

        #region Public Properties

        /// <summary>
        /// Gets or sets the notification text.
        /// </summary>
        /// <value>
        /// The notification text.
        /// </value>
        public string NotificationText { get; set; }

        /// <summary>
        /// Gets or sets the notification level.
        /// </summary>
        /// <value>
        /// The notification level.
        /// </value>
        public LogLevel NotificationLevel { get; set; }

        #endregion
    }
}
