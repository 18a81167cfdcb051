/*
 * Shows a dismissible notification strip with a message and a system icon chosen by log level. It
 * also offers a button that starts a process on the logger's file path. Visualize hides the strip
 * for empty text; otherwise it sets the text and swaps the icon. Dismiss clears both and hides the
 * strip.
 */
using System.Diagnostics;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Mitator.OutlookClient.Common;
using Mitator.OutlookClient.Common.Enum;

namespace Mitator.OutlookClient.Presentation.Controls
{
    public partial class NotificationArea : UserControl
    {
        #region Constructors

        public NotificationArea()
        {
            InitializeComponent();
        }

        #endregion 

        #region Public Methods

        /// <summary>
        /// Visualises the specified arguments.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public void Visualize(NotificationsEventArgs args)
        {
            // Null or empty text collapses the strip and returns early, leaving the previous text
            // and icon in place underneath.
            if (!string.IsNullOrEmpty(args.NotificationText))
            {
                this.userControlNotificationArea.Visibility = Visibility.Visible;
            }
            else
            {
                this.userControlNotificationArea.Visibility = Visibility.Collapsed;
                return;
            }

            this.textBlockNotificationText.Text = args.NotificationText;

            // Error shows the error icon, Warning the warning icon, and Info and Debug the
            // information icon. Any other level keeps whatever icon was set before.
            if (args.NotificationLevel == LogLevel.Error)
            {
                // Converts the Win32 system icon handle into a WPF BitmapSource; Int32Rect.Empty
                // takes the whole icon at its own size.
                this.imgErrorLevel.Source = Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Error.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            else if (args.NotificationLevel == LogLevel.Info)
            {
                this.imgErrorLevel.Source = Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Information.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            else if (args.NotificationLevel == LogLevel.Warning)
            {
                this.imgErrorLevel.Source = Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Warning.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            else if (args.NotificationLevel == LogLevel.Debug)
            {
                // Debug reuses the information icon, so it looks the same as Info.
                this.imgErrorLevel.Source = Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Information.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
        }

        private void BtnOpenLog_Click(object sender, RoutedEventArgs e)
        {
            // The log file path is passed as the FileName to start.
            ProcessStartInfo psi = new ProcessStartInfo { FileName = Logger.GetLogFilePath() };
            Process process = new Process { StartInfo = psi };
            process.Start();
        }

        private void Button_Dismiss_Click(object sender, RoutedEventArgs e)
        {
            this.textBlockNotificationText.Text = string.Empty;
            // Clearing the source means a later Visualize with a level outside the four handled
            // ones shows no icon instead of a stale one.
            this.imgErrorLevel.Source = null;
            this.userControlNotificationArea.Visibility = Visibility.Collapsed;
        }

        #endregion
    }
}
