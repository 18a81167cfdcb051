using Mitator.OutlookClient.Presentation.Constants;

namespace Mitator.OutlookClient.Presentation.Controls
{
    internal static class BreadcrumbHelper
    {
        /// <summary>
        /// Button text of a breadcrumb folder that has no title.
        /// </summary>
        internal static string GetTextForObjectWithoutFolderTitle()
        {
            return PresentationConstants.FileBack;
        }
    }
}
