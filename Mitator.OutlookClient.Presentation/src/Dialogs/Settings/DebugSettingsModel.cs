/*
 * Loads the log level from the runtime settings, applies it to the logger and writes it back on
 * save.
 */
using Mitator.OutlookClient.Common;
using Mitator.OutlookClient.Common.Enum;
using Mitator.OutlookClient.Common.Settings;

namespace Mitator.OutlookClient.Presentation.Dialogs.Settings
{
    public class DebugSettingsModel : SettingsModelExtender
    {
        private static DebugSettingsModel m_instance;

        public DebugSettingsModel()
        {
            LoadProperties();
        }

        public static DebugSettingsModel Instance => m_instance ?? (m_instance = new DebugSettingsModel());

        #region Properties Model

        public LogLevel LogLevel { get; set; }

        #endregion

        public override void LoadProperties()
        {
            RuntimeSettings.Instance.Load();
            LogLevel = RuntimeSettings.Instance.LogLevel;
            // The level takes effect as soon as it is loaded. SetProperties only stores it, so it
            // applies once it is loaded again.
            Logger.ChangeLogLevel(LogLevel);
        }

        public override void SetProperties()
        {
            RuntimeSettings.Instance.LogLevel = LogLevel;

            RuntimeSettings.Instance.Save();
        }
    }
}
