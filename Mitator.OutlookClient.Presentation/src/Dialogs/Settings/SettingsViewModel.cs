/*
 * Backs the settings dialog by exposing the shared connection, debug, general and view settings
 * models, plus the commands that act on them. Initialize snapshots the checkbox states and the
 * current language, and subscribes to connection validation errors so the OK button can follow
 * them. OK saves each model in turn, warns about a restart if the language changed, closes the
 * dialog and broadcasts a settings reload. Cancel reloads every model from storage to drop unsaved
 * edits before closing. Both paths unsubscribe from the error event.
 */
using Mitator.OutlookClient.Common;
using Mitator.OutlookClient.Common.Enum;
using Mitator.OutlookClient.Common.Localization;
using Mitator.OutlookClient.Common.Messenger;
using Mitator.OutlookClient.Common.Settings;
using Mitator.OutlookClient.Presentation.Properties;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;

namespace Mitator.OutlookClient.Presentation.Dialogs.Settings
{
    public class SettingsViewModel : ViewModelBase
    {
        public SettingsViewModel()
        {
            Initialize();
        }

        public UICommand CancelCommand { get; private set; }
        public ConnectionSettingsModel ConnectionModel { get; private set; }
        public string CurrentLanguage { get; private set; }
        public DebugSettingsModel DebugModel { get; private set; }
        public GeneralSettingsModel GeneralModel { get; private set; }
        public bool IsDebugModeChecked { get; set; }
        public bool IsDisableServerCertificateChecked { get; set; }
        public bool IsHideScripts { get; set; }

        /// <summary>
        /// Recomputed on every read; ConnectionModel_ErrorsChanged raises the change notification
        /// that makes bindings read it again.
        /// </summary>
        public bool IsOkEnabled
        {
            get { return !ConnectionModel.HasErrors; }
        }

        /// <summary>
        /// True only while the license manager holds a non-empty key. The value is read when bound,
        /// and this class raises no notification for it.
        /// </summary>
        public bool IsRemoveLicenseEnabled => !string.IsNullOrEmpty(Manager.License.LicenseManager.Instance.GetKey());

        public UICommand OkCommand { get; private set; }

        public UICommand OpenConfigFileCommand { get; private set; }
        public UICommand OpenLogfileCommand { get; private set; }
        public UICommand ToggleCertificateCommand { get; private set; }
        public UICommand ToggleDebugCommand { get; private set; }
        public UICommand ToggleHideScriptsCommand { get; private set; }
        public ViewSettingsModel ViewSettingsModel { get; private set; }

        /// <summary>
        /// The models are shared singletons, so edits from an earlier dialog survive unless Cancel
        /// reloaded them. The checkbox flags and CurrentLanguage are copied once here, and the
        /// toggle commands do not update them.
        /// </summary>
        public void Initialize()
        {
            ConnectionModel = ConnectionSettingsModel.Instance;
            DebugModel = DebugSettingsModel.Instance;
            GeneralModel = GeneralSettingsModel.Instance;
            ViewSettingsModel = ViewSettingsModel.Instance;

            OkCommand = new UICommand(OnOkCommand, CanExecuteCommand);
            CancelCommand = new UICommand(OnCancelCommand, CanExecuteCommand);
            ToggleDebugCommand = new UICommand(OnToggleDebug, CanExecuteCommand);
            OpenLogfileCommand = new UICommand(OnOpenLogfile, CanExecuteCommand);
            OpenConfigFileCommand = new UICommand(OnOpenConfigFile, CanExecuteCommand);
            ToggleCertificateCommand = new UICommand(OnToggleCertificate, CanExecuteCommand);
            ToggleHideScriptsCommand = new UICommand(OnToggleHideScripts, CanExecuteCommand);

            IsDebugModeChecked = DebugModel.LogLevel == LogLevel.Debug;
            IsDisableServerCertificateChecked = ConnectionModel.IsDisableServerCertificateChecked;
            IsHideScripts = ConnectionModel.IsHideScripts;

            CurrentLanguage = GeneralModel.Language;

            // Reloading the view settings drops column changes left over from an earlier dialog
            // that was closed without saving.
            ViewSettingsModel.LoadProperties();

            ConnectionModel.ErrorsChanged += ConnectionModel_ErrorsChanged;
        }

        internal void OnCancelCommand(object obj)
        {
            ConnectionModel.ErrorsChanged -= ConnectionModel_ErrorsChanged;
            // The dialog edited the shared model instances directly, so reloading each one from
            // storage undoes every change made in it.
            ConnectionModel.LoadProperties();
            DebugModel.LoadProperties();
            GeneralModel.LoadProperties();
            ViewSettingsModel.LoadProperties();
            CloseView(false);
        }

        internal void OnOkCommand(object obj)
        {
            try
            {
                // Models are saved in this order. An exception stops the remaining saves and is
                // only logged, yet the finally block still closes the dialog as accepted.
                ConnectionModel.SaveAndReloadSettings();
                DebugModel.SaveAndReloadSettings();
                GeneralModel.SaveAndReloadSettings();
                ViewSettingsModel.SaveAndReloadSettings();

                // Compares against the language captured in Initialize, so only a change made
                // during this dialog triggers the message.
                if (CurrentLanguage != GeneralModel.Language)
                    ShowRestartOutlookMessageForLanguage();
            }
            catch (Exception exception)
            {
                Logger.Write(exception, OutlookClientMessages.OnOkCommand);
            }
            finally
            {
                ConnectionModel.ErrorsChanged -= ConnectionModel_ErrorsChanged;
                CloseView(true);

                try
                {
                    // Sent inside its own try, so a failure here is logged without escaping the
                    // finally block.
                    Messenger.Instance.Send(Signal.SettingsReloadWithoutParameters);
                }
                catch (Exception exception)
                {
                    Logger.Write(exception, OutlookClientMessages.OnOkCommand);
                }
            }
        }

        internal void OnOpenLogfile(object obj)
        {
            Process proc = new Process { StartInfo = { FileName = Logger.GetLogFilePath() } };
            proc.Start();
        }

        /// <summary>
        /// Non-boolean arguments are ignored. True sets LogLevel.Debug and false sets
        /// LogLevel.None.
        /// </summary>
        internal void OnToggleDebug(object isChecked)
        {
            if (!(isChecked is bool))
                return;

            bool doDebug = (bool)isChecked;
            // This entry is written before the level changes, so it passes through the previous
            // level.
            Logger.Write(LogLevel.Debug, string.Format(OutlookClientMessages.ToggleDebug, doDebug.ToString()));

            if (doDebug)
                DebugModel.LogLevel = LogLevel.Debug;
            else
                DebugModel.LogLevel = LogLevel.None;
        }

        private bool CanExecuteCommand(object arg)
        {
            return true;
        }

        private void ConnectionModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            OnPropertyChanged(nameof(IsOkEnabled));
        }

        private void OnOpenConfigFile(object obj)
        {
            string configFile = SettingsBase.GetUserSettingsPath();

            // A null path or a missing file returns silently without starting a process.
            if (configFile == null || !File.Exists(configFile))
                return;

            Process proc = new Process {StartInfo = {FileName = configFile}};
            proc.Start();
        }

        private void OnToggleCertificate(object isChecked)
        {
            if (!(isChecked is bool))
                return;

            ConnectionModel.IsDisableServerCertificateChecked = (bool)isChecked;
        }

        private void OnToggleHideScripts(object isChecked)
        {
            if (!(isChecked is bool))
                return;

            ConnectionModel.IsHideScripts = (bool)isChecked;
        }

        private void ShowRestartOutlookMessageForLanguage()
        {
            // The current thread's UI culture is switched to the new language first, so the
            // resource strings read next come in that language. An unknown language name makes
            // CreateSpecificCulture throw, which OnOkCommand catches and logs.
            Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CreateSpecificCulture(GeneralModel.Language);
            var messageBoxCaption = SettingsViewRes.MessageBox_Settings_Restart_Title;
            var messageBoxMessage = SettingsViewRes.MessageBox_Setting_Restart_Text;
            var messageBoxButtons = MessageBoxButton.OK;

            MessageBox.Show(messageBoxMessage, messageBoxCaption, messageBoxButtons, MessageBoxImage.Information);
        }
    }
}
