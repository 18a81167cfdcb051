/*
 * Each value equals its member name and has to match the x:Key of its entry in Styles.xaml
 * exactly, because WPF resource keys are compared as plain strings.
 */
namespace Mitator.OutlookClient.Presentation.Properties
{
    /// <summary>
    /// Keys of the breadcrumb resources defined in Controls/Styles.xaml.
    /// </summary>
    internal static class Resources
    {
        internal const string GeometryHome = "GeometryHome";
        internal const string StyleBreadcrumbHoverEntered = "StyleBreadcrumbHoverEntered";
        internal const string StyleBreadcrumbHoverLeft = "StyleBreadcrumbHoverLeft";
        internal const string StyleBreadcrumbTextBlockForeground = "StyleBreadcrumbTextBlockForeground";
        internal const string StyleBreadcrumbTextBlockForegroundGray = "StyleBreadcrumbTextBlockForegroundGray";
    }
}
