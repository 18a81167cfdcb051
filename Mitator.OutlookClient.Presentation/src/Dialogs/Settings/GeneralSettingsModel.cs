/*
 * Maps feature switches and the language from the feature settings into bindable properties and
 * back. LoadProperties reloads the store before reading; SetProperties writes the same five values
 * and saves.
 */
using Mitator.OutlookClient.Common.Settings;

namespace Mitator.OutlookClient.Presentation.Dialogs.Settings
{
    public class GeneralSettingsModel : SettingsModelExtender
    {
        private static GeneralSettingsModel m_instance;

        public GeneralSettingsModel()
        {
            LoadProperties();
        }

        public static GeneralSettingsModel Instance => m_instance ?? (m_instance = new GeneralSettingsModel());

        #region Properties Model

        public bool AddinInItemsEnabled { get; set; }
        public bool EmailAttachmentsExtractionEnabled { get; set; }
        public string Language {get; set; }
        public bool NuxeoDriveEnabled { get; set; }
        public bool WopiEnabled { get; set; }

        #endregion

        public override void LoadProperties()
        {
            FeatureSettings.Instance.Load();

            // Property names differ from the store's names. For example, WopiEnabled maps to
            // IsEditWithOfficeOnlineEnabled and AddinInItemsEnabled maps to
            // IsShowAddinInNewItemsEnabled.
            EmailAttachmentsExtractionEnabled = FeatureSettings.Instance.IsExtractEmailAttachmentsEnabled;
            NuxeoDriveEnabled = FeatureSettings.Instance.IsEditWithNuxeoDriveEnabled;
            WopiEnabled = FeatureSettings.Instance.IsEditWithOfficeOnlineEnabled;
            Language = FeatureSettings.Instance.Language;
            AddinInItemsEnabled = FeatureSettings.Instance.IsShowAddinInNewItemsEnabled;
        }

        public override void SetProperties()
        {
            FeatureSettings.Instance.IsExtractEmailAttachmentsEnabled = EmailAttachmentsExtractionEnabled;
            FeatureSettings.Instance.IsEditWithOfficeOnlineEnabled = WopiEnabled;
            FeatureSettings.Instance.IsEditWithNuxeoDriveEnabled = NuxeoDriveEnabled;
            FeatureSettings.Instance.IsShowAddinInNewItemsEnabled = AddinInItemsEnabled;
            FeatureSettings.Instance.Language = Language;

            // Save runs after all five values are assigned, so a single save writes them together.
            FeatureSettings.Instance.Save();
        }
    }
}
