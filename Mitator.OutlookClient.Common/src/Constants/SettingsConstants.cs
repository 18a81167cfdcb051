/*
 * Holds the string keys for the settings XML: element tags, attribute names, file-name parts,
 * list-view column keys and message texts, plus the enum of list-view columns. Several constants
 * are aliases built from others, so changing a tag value also changes its alias. Being const, each
 * value is compiled into every assembly that uses it, so a changed value takes effect there only
 * after that assembly is rebuilt.
 */
using System.ComponentModel;

namespace Mitator.OutlookClient.Common.Constants
{
    public static class SettingsConstants
    {
        /// <summary>
        /// Element tag names; UserSettingsConst, XmlDatabaseConst and RuntimeSettingsConst below
        /// reuse three of them.
        /// </summary>
        public const string SettingsTagConnection = "connection";
        public const string SettingsTagFeature = "feature";
        public const string SettingsTagRuntime = "runtime";
        public const string SettingsTagSettings = "settings";
        public const string SettingsTagOutlook = "outlook";

        /// <summary>
        /// File name of the default settings, separate from the versioned user settings file.
        /// </summary>
        public const string SettingsDefaultSettingsFileName = "nuxeo-default-settings.xml";

        /// <summary>
        /// Attribute names are case-sensitive XML names, so they must match the stored settings
        /// exactly.
        /// </summary>
        public const string SettingsAttributeHostname = "Hostname";
        public const string SettingsAttributeOAuth2ClientId = "OAuth2ClientId";
        public const string SettingsAttributeAuthType = "Type";
        public const string SettingsAttributeHideScripts = "HideScripts";
        public const string SettingsAttributeEditWithNuxeoDrive = "EditWithNuxeoDrive";
        public const string SettingsAttributeEditWithOfficeOnline = "EditWithOfficeOnline";
        public const string SettingsAttributeLanguage = "Language";

        /// <summary>
        /// The user settings file is named SettingsFileName-Major.Minor.Build.xml; the name must not contain '-',
        /// which separates the version.
        /// </summary>
        public const string SettingsFileName = "MitatorOutlookClientSettings";
        /// <summary>
        /// Format with the file name and the version, e.g. SettingsFileName and 1.2.3 give
        /// "MitatorOutlookClientSettings-1.2.3.xml".
        /// </summary>
        public const string XmlFileNameStructure = "{0}-{1}.xml";
        /// <summary>
        /// Name of the environment variable that holds the settings folder.
        /// </summary>
        public const string TempPath = "TEMP";
        public const string XmlVersion = "1.0";
        public const string StandardEncodingUtf8 = "utf-8";
        /// <summary>
        /// Alias: this one equals "settings", XmlDatabaseConst equals "outlook" and
        /// RuntimeSettingsConst equals "runtime".
        /// </summary>
        public const string UserSettingsConst = SettingsTagSettings;
        public const string XmlDatabaseConst = SettingsTagOutlook;
        public const string SectionConst = "section";
        public const string RuntimeSettingsConst = SettingsTagRuntime;
        public const string LastListViewSettingsConst = "LastListViewSettings";
        public const string ColumnsUsed = "ColumnsUsed";
        public const string Column = "Column";
        /// <summary>
        /// Evaluates to "ColumnsUsed/Column"; renaming ColumnsUsed or Column changes this path too.
        /// </summary>
        public const string ListViewSetting = ColumnsUsed + "/" + Column;
        public const string HeaderName = "HeaderName";
        public const string WidthConst = "Width";
        public const string IsVisibleConst = "IsVisible";
        public const string SortDirConst = "SortDir";
        public const string PositionConst = "Position";

        /// <summary>
        /// MigrationOfSettingsFromVersionStarted and MigrationOfSettingsStarted contain {0} and
        /// need one string.Format argument; the others are used as they stand.
        /// </summary>
        public const string DasSettingsDokumentKonntNichtGeladenUnbestimmt = "The settings document could not be loaded.";
        public const string MigrationOfSettingsFromVersionStarted = "Migration of the settings to version {0} started.";
        public const string MigrationOfSettingsAborted = "Migration of the settings ended: no older settings found.";
        public const string MigrationOfSettingsStarted = "Migrating the settings from {0}.";
        public const string ErrorMigrationOfSettings = "Migration of the settings failed.";

        /// <summary>
        /// The list view's columns: the icon, the item's title, state and version, and properties of
        /// NuxeoRepoItem.NuxeoPropertiesItem.
        /// </summary>
        public enum FilesListviewHeaderNames
        {
            /// <summary>
            /// Each Description repeats its member name, so a lookup by description text yields the
            /// same string; members number 0 to 7 in declaration order.
            /// </summary>
            [Description("Icon")]
            Icon,
            [Description("Title")]
            Title,
            [Description("State")]
            State,
            [Description("Version")]
            Version,
            [Description("Creator")]
            Creator,
            [Description("Created")]
            Created,
            [Description("LastContributor")]
            LastContributor,
            [Description("Modified")]
            Modified
        }
    }
}
