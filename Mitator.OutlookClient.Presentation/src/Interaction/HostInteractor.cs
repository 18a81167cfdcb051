/*
 * Handles the add-in's host commands: opening the about and settings dialogs, opening the help
 * address, and showing or hiding the task panes. Each handler logs its call and acts at once, and
 * none keeps state between calls.
 */
using System.Diagnostics;

using Mitator.OutlookClient.Common;
using Mitator.OutlookClient.Common.Enum;
using Mitator.OutlookClient.Presentation.Dialogs;
using Mitator.OutlookClient.Presentation.Dialogs.Settings;
using Mitator.OutlookClient.Presentation.Interaction.Interface;
using Mitator.OutlookClient.Presentation.Properties;

namespace Mitator.OutlookClient.Presentation.Interaction
{
    public class HostInteractor : IHostInteractor
    {
        public void OnAboutClicked()
        {
            Logger.Write(LogLevel.Debug, $"{nameof(HostInteractor)}.{nameof(this.OnAboutClicked)}");

            var viewModel = new AboutViewModel();
            // The view model is initialized before it is shown, and the window title is the
            // about-title format filled with the product name.
            viewModel.Initialize();

            viewModel.ShowDialog<AboutView>(string.Format(AboutViewRes.WindowTitle, AboutViewRes.Text_Productname));
        }

        public void OnHelpClicked()
        {
            Logger.Write(LogLevel.Debug, $"{nameof(HostInteractor)}.{nameof(this.OnHelpClicked)}");

            // Process.Start passes the help address from the resources to the shell, which opens
            // it with the registered default handler, such as the browser for a web address.
            Process.Start(GeneralRes.HelpURI);
        }

        public void OnSettingsClicked()
        {
            Logger.Write(LogLevel.Debug, $"{nameof(HostInteractor)}.{nameof(this.OnSettingsClicked)}");

            var viewModel = new SettingsViewModel();
            viewModel.ShowDialog<SettingsView>(SettingsViewRes.Window_Title);
        }

        /// <summary>
        /// pressed carries the toggle state: true shows the task panes and false hides them.
        /// </summary>
        public void OnShowSidebarClicked(bool pressed)
        {
            if (pressed)
            {
                ThisAddinPresentation.Host.ShowTaskPanes(true);
                Logger.Write(LogLevel.Debug, $"{nameof(HostInteractor)}.{nameof(this.OnShowSidebarClicked)} - Show Sidebar = true");
            }
            else
            {
                Logger.Write(LogLevel.Debug, $"{nameof(HostInteractor)}.{nameof(this.OnShowSidebarClicked)} - Show Sidebar = false");
                ThisAddinPresentation.Host.ShowTaskPanes(false);
            }
        }
    }
}
