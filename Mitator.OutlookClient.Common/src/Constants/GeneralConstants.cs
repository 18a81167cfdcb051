/*
 * Shared item-type names, the root parent reference "/" and an indexing wait time used across the
 * client.
 */
namespace Mitator.OutlookClient.Common.Constants {
    public static class GeneralConstants {
        public const string RootParentRef = "/";
        public const string TypeFile = "File";
        public const string TypeFolder = "Folder";
        public const string TypeLoadingItem = "LoadingItem";
        public const string TypeRoot = "Root";
        public const string TypeDomain = "Domain";
        public const string TypeMailMessage = "MailMessage";
        /// <summary>
        /// Given in milliseconds, so 1000 is one second.
        /// </summary>
        public const int IndexingWaitTimeInMilliseconds = 1000;
    }
}
