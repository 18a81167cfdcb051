namespace Mitator.OutlookClient.Common.Localization
{
	/// <summary>
	/// Common's own texts and formats: element names of the settings file, file-size texts, log
	/// setup and the browser route.
	/// </summary>
	public static class Resources
	{
		public const string ConnectionSettings_Element = Constants.SettingsConstants.SettingsTagConnection;
		public const string FeatureSettings_Element = Constants.SettingsConstants.SettingsTagFeature;
		public const string FeatureSettings_Language_Default = "en-US";
		/// <summary>
		/// Default of the stored connection type, 0 being basic authentication.
		/// </summary>
		public const string WholeNumber = "0";
		public const string DecimalNumber = "0.##";
		public const string FileUtil_ApproxSizeFormat = "~0 {0}";
		public const string FileUtil_ApproxSizeFormatWithUnits = "~{0} {1}";
		public const string FileUtil_Bytes = "Bytes";
		public const string FileUtil_kB = "kB";
		public const string FileUtil_MB = "MB";
		public const string FileUtil_Extension_Eml = ".eml";
		public const string FileUtil_Extension_MSG = ".msg";
		public const string FileUtil_SuffixSeparator = "(";
		public const string FileUtil_SuffixEnd = ")";
		public const string FileUtil_FolderReadError = "The attributes of a dropped path could not be read.";
		public const string FileUtil_DeleteFileError = "A file could not be deleted.";
		public const string Logger_ConversionPattern = "%date [%thread] %-5level %logger - %message%newline";
		public const string Logger_FileName = "MitatorOutlookClient.log";
		public const string Logger_SizeMB = "10MB";
		/// <summary>
		/// The repository web UI's browse-by-path route; the escaped item path follows it.
		/// </summary>
		public const string NuxeoRepoItemUtil_Browser_Url = "/ui/#!/browse";
		/// <summary>
		/// Guid format of the obfuscation key and IV; changing it makes stored passwords and tokens
		/// unreadable.
		/// </summary>
		public const string GuidFormat = "D";
		public const string Error_DecryptText = "Text could not be decrypted: {0}";
		public const string Error_EncryptText = "Text could not be encrypted: {0}";

		/// <summary>
		/// Looks a text up by its member name; null when there is none.
		/// </summary>
		public static string GetString(string name)
		{
			return typeof(Resources).GetField(name)?.GetValue(null) as string;
		}
	}
}
