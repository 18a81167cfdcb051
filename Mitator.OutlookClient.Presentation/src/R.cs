using Mitator.OutlookClient.Common.Constants;
using Mitator.OutlookClient.Presentation.Constants;

namespace Mitator.OutlookClient.Presentation
{
    /// <summary>
    /// Titles, item types and column header names the panel view treats specially.
    /// </summary>
    internal static class R
    {
        /// <summary>
        /// Title of the repository's favourites collection.
        /// </summary>
        internal const string FavoritesTitle = "Favorites";

        internal const string RootFolder = GeneralConstants.TypeRoot;

        internal const string HeaderType = PresentationConstants.ColumnType;

        internal const string HeaderShareLinkAlias = "ShareLinkAlias";

        internal const string HeaderIcon = PresentationConstants.ColumnIcon;
    }
}
