/*
 * Holds the not-connected text, worded exactly like Core.Repository's Constants.NO_SESSION.
 */
namespace Mitator.OutlookClient.Common.Localization
{
	public static class Strings
	{
		public const string NotConnected = "Not connected to the repository.";
	}
}
