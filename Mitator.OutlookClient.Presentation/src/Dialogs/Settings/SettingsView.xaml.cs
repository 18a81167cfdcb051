using Mitator.OutlookClient.Common.Messenger;
using Mitator.OutlookClient.Presentation.Manager;
using Mitator.OutlookClient.Presentation.Manager.License;
using Mitator.OutlookClient.Presentation.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using LicenseManager = Mitator.OutlookClient.Presentation.Manager.License.LicenseManager;

namespace Mitator.OutlookClient.Presentation.Dialogs.Settings
{
    /// <summary>
    /// Interaktionslogik für SettingsView.xaml
    /// </summary>
    public partial class SettingsView
    {
        private ConnectionManager m_connectionManager;

        public SettingsView()
        {
            InitializeComponent();
            m_connectionManager = ConnectionManager.Instance;
        }

        /// <summary>
        /// Check the connection to the server.
        /// </summary>
        /// <param name="sender">Button</param>
        /// <param name="e">Event args</param>
        private void Check_Connection_Click(object sender, RoutedEventArgs e)
        {
            // Uses the unsaved values in the model, always with user name and password, whatever
            // authentication type is selected.
            var settingsViewModel = DataContext as SettingsViewModel;
            if (settingsViewModel == null) return;
            var connectionState = m_connectionManager.ConnectBasic(
                settingsViewModel.ConnectionModel.HostUrl,
                settingsViewModel.ConnectionModel.Username,
                settingsViewModel.ConnectionModel.SecurePassword);
            textBlockConnectionStatus.Text = connectionState;
        }

        private void ImportClientLicenseClick(object sender, RoutedEventArgs e)
        {
            // Checks the text typed in the box. For an invalid result, the status is formatted
            // into the message.
            var result = LicenseManager.Instance.GetLicenseState(textBoxLicenseString.Text);
            if (result == LicenseStatus.Valid)
            {
                textBlockNotificationLicenseImport.Text =
                    SettingsViewRes.ResourceManager.GetString("Notification_ImportKey_Valid");
            }
            else
            {
                textBlockNotificationLicenseImport.Text =
                    string.Format(SettingsViewRes.ResourceManager.GetString("Notification_ImportKey_Invalid"), result);
            }

            // The box is then refilled with the key the license manager reports, whether or not
            // the check passed.
            textBoxLicenseString.Text = LicenseManager.Instance.GetKey();
        }

        /// <summary>
        /// Updates password in the settingsViewModel, if the PasswordBox is changed.
        /// Its necessary in this case to get the secure password
        /// </summary>
        /// <param name="sender">Passwordbox</param>
        /// <param name="e">RoutedEventArg</param>
        private void PasswordChanged(object sender, RoutedEventArgs e)
        {
            var settingsViewModel = DataContext as SettingsViewModel;
            if (settingsViewModel == null) return;
            // store secure password
            settingsViewModel.ConnectionModel.SecurePassword = ((PasswordBox) sender).SecurePassword;
            settingsViewModel.ConnectionModel.ValidateAuthentication();
        }

        private void RemoveClientLicenseClick(object sender, RoutedEventArgs e)
        {
            LicenseManager.Instance.DeleteKey();
            textBoxLicenseString.Text = string.Empty;
            textBlockNotificationLicenseImport.Text =
                SettingsViewRes.ResourceManager.GetString("Notification_RemoveKey");
        }

        /// <summary>
        /// Deletes stored OAuth access- and refreshtoken
        /// </summary>
        /// <param name="sender">Button</param>
        /// <param name="e">Event args</param>
        private void Reset_OAuth_Click(object sender, RoutedEventArgs e)
        {
            var settingsViewModel = DataContext as SettingsViewModel;
            if (settingsViewModel == null) return;

            // Clears the tokens only in the model. They reach storage when SetProperties runs.
            settingsViewModel.ConnectionModel.RefreshToken = null;
            settingsViewModel.ConnectionModel.AccessToken = null;
            // Then sends SettingsReloadWithoutParameters through the messenger.
            Messenger.Instance.Send(Signal.SettingsReloadWithoutParameters);

            textBlockResetOAuthStatus.Text = SettingsViewRes.Text_OAuth_Reset;
        }

        /// <summary>
        /// Event on window closing
        /// </summary>
        /// <param name="sender">WindowBase</param>
        /// <param name="e">Closing Args</param>
        private void WindowBase_Closing(object sender, CancelEventArgs e)
        {
            var settingsViewModel = DataContext as SettingsViewModel;
            if (settingsViewModel == null) return;
            // Any close, including the window's own close button, runs CancelCommand.
            settingsViewModel.CancelCommand.Execute(null);
        }

        /// <summary>
        /// Window is loaded
        /// </summary>
        /// <param name="sender">Settings WindowBase</param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            var settingsViewModel = DataContext as SettingsViewModel;
            if (settingsViewModel == null) return;

            // fill in the password. It must be done manually
            if (settingsViewModel.ConnectionModel.SecurePassword != null)
                passwordBox.Password = new NetworkCredential(string.Empty, settingsViewModel.ConnectionModel.SecurePassword).Password;

            // reset license notification
            textBlockNotificationLicenseImport.Text = string.Empty;

            // reload licensekey from license file every time the settings dialog is loaded
            textBoxLicenseString.Text = LicenseManager.Instance.GetKey();
            // The license key and state are read again every time the dialog opens.
            textBlockLicenseStatus.Text = LicenseManager.Instance.GetLicenseState().ToString();

            // Converts the system information icon into a WPF image for the host hint.
            imgInfoHostUrl.Source = Imaging.CreateBitmapSourceFromHIcon(
                SystemIcons.Information.Handle,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());

            // Validates when the dialog opens, so missing credentials are flagged before any edit.
            settingsViewModel.ConnectionModel.ValidateAuthentication();
        }

        /// <summary>
        /// Event to select text of the TextBox if focus is changed
        /// </summary>
        /// <param name="sender">TextBox</param>
        /// <param name="e">Event args</param>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var textBox = (TextBox) sender;
            if (textBox == null)
                return;
            // Selection is deferred through the dispatcher so that the click which gave focus does
            // not clear it right after.
            textBox.Dispatcher.BeginInvoke(new Action(() => textBox.SelectAll()));
        }

        /// <summary>
        /// Event to select text of the PasswordBox if focus is changed
        /// </summary>
        /// <param name="sender">PasswordBox</param>
        /// <param name="e">Event args</param>
        private void PasswordBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var pwBox = (PasswordBox) sender;
            if (pwBox == null)
                return;
            // Same deferral as for text boxes.
            pwBox.Dispatcher.BeginInvoke(new Action(() => pwBox.SelectAll()));
        }
    }
}
