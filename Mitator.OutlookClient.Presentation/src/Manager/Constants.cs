using Mitator.OutlookClient.Common.Constants;

namespace Mitator.OutlookClient.Presentation.Manager
{
    /// <summary>
    /// Names the managers compare items and mail files with. It sits in this namespace because
    /// here the name Constants would otherwise find the namespace …Presentation.Constants.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Title of an item the user may not read.
        /// </summary>
        public const string NO_ACCESS = "(no access)";

        /// <summary>
        /// Facet of a folder in which nothing may be created or uploaded.
        /// </summary>
        public const string SCOPED_FOLDER_FACET = "ScopedFolder";

        public const string VERSIONABLE_FACET = FacetConstants.Versionable;

        /// <summary>
        /// Facet of a document whose file may not be replaced.
        /// </summary>
        public const string FILE_CONTENT_FACET = "FileContent";

        public const string MSG_FILE_EXTENSION = ".msg";
        public const string EML_FILE_EXTENSION = ".eml";

        /// <summary>
        /// A .msg Message-ID comes wrapped in these, the .eml one does not.
        /// </summary>
        public const string LEFT_WRAP_ELEMENT = "<";
        public const string RIGHT_WRAP_ELEMENT = ">";

        public const string EMPTY_STRING = "";
    }
}
