/*
 * Base for settings models, which pair writing values to a store with reading them back.
 */
using Mitator.OutlookClient.Common.Settings;

namespace Mitator.OutlookClient.Presentation.Dialogs.Settings
{
    public abstract class SettingsModelExtender : ViewModelBase
    {
        public abstract void SetProperties();
        public abstract void LoadProperties();

        public void SaveAndReloadSettings()
        {
            // Only this model's values are written, but all three stores are saved and reloaded
            // afterwards.
            SetProperties();

            // save endpoint settings file
            RuntimeSettings.Instance.SaveAndReload();
            // save connection settings file
            ConnectionSettings.Instance.SaveAndReload();
            // save featureSettings file
            FeatureSettings.Instance.SaveAndReload();

            // Reading the values again makes the model reflect what was actually stored.
            LoadProperties();
        }
    }
}
