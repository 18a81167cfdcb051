namespace Mitator.OutlookClient.Common.Localization
{
	/// <summary>
	/// Log texts of the settings dialog.
	/// </summary>
	public static class OutlookClientMessages
	{
		public const string OnOkCommand = "The settings could not be saved.";
		/// <summary>
		/// {0} is whether debug logging is switched on.
		/// </summary>
		public const string ToggleDebug = "Debug logging switched on: {0}";
	}
}
