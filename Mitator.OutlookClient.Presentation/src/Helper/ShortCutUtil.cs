using Mitator.OutlookClient.Presentation.Constants;

namespace Mitator.OutlookClient.Presentation.Helper
{
    internal static class ShortCutUtil
    {
        /// <summary>
        /// Title of the first row that leads back to the parent folder.
        /// </summary>
        internal const string ShortCutTitle = PresentationConstants.FileBack;
    }
}
