/*
 * Each value equals its member name and must match an x:Key in Styles.xaml character for
 * character; PresentationApp merges that dictionary into the application resources, which is where
 * these keys are found.
 */
namespace Mitator.OutlookClient.Presentation.Constants
{
    /// <summary>
    /// Keys of the list icons (PathGeometry) defined in Controls/Styles.xaml.
    /// </summary>
    internal static class ResourceIDs
    {
        /// <summary>
        /// If a key is not in the merged dictionaries, WPF's FindResource throws
        /// ResourceReferenceKeyNotFoundException and TryFindResource returns null.
        /// </summary>
        internal const string DocumentFolderSmallIcon = "DocumentFolderSmallIcon";
        internal const string ShortCutSmallIcon = "ShortCutSmallIcon";
        internal const string DefaultSmallIcon = "DefaultSmallIcon";
        internal const string ImageSmallIcon = "ImageSmallIcon";
        internal const string TxtSmallIcon = "TxtSmallIcon";
        internal const string HtmlSmallIcon = "HtmlSmallIcon";
        internal const string ZipSmallIcon = "ZipSmallIcon";
        internal const string MailSmallIcon = "MailSmallIcon";
        internal const string PdfSmallIcon = "PdfSmallIcon";
        internal const string PowerpointSmallIcon = "PowerpointSmallIcon";
        internal const string ExcelSmallIcon = "ExcelSmallIcon";
        internal const string WordSmallIcon = "WordSmallIcon";
        internal const string ProjectSmallIcon = "ProjectSmallIcon";
        internal const string VisioSmallIcon = "VisioSmallIcon";
        internal const string AccessSmallIcon = "AccessSmallIcon";
    }
}
