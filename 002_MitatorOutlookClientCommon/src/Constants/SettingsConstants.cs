namespace Mitator.OutlookClient.Common.Constants
{
    public static class SettingsConstants
    {
        /// <summary>
        /// These are element names in the settings XML; the attribute keys below are separate.
        /// </summary>
        public const string SettingsTagConnection = "connection";
        public const string SettingsTagFeature = "feature";
        public const string SettingsTagRuntime = "runtime";
        public const string SettingsTagSettings = "settings";
        public const string SettingsTagOutlook = "outlook";

        /// <summary>
        /// This is a bare file name with no directory part.
        /// </summary>
        public const string SettingsDefaultSettingsFileName = "nuxeo-default-settings.xml";

        public const string SettingsAttributeHostname = "Hostname";
        public const string SettingsAttributeOAuth2ClientId = "OAuth2ClientId";
        /// <summary>
        /// The stored key is "Type", not "AuthType". Keep that value if the constant is renamed.
        /// </summary>
        public const string SettingsAttributeAuthType = "Type";
        public const string SettingsAttributeHideScripts = "HideScripts";
        public const string SettingsAttributeEditWithNuxeoDrive = "EditWithNuxeoDrive";
        public const string SettingsAttributeEditWithOfficeOnline = "EditWithOfficeOnline";
        public const string SettingsAttributeLanguage = "Language";
    }
}
