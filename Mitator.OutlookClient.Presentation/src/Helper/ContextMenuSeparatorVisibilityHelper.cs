/*
 * Works out which separators of a context menu to show, based on which of seven command groups
 * currently have a visible command. The IsGroupNVisible methods fold a view model's command
 * IsVisible flags into one flag per group. Those flags go to GetSeparatorNVisibility, which shows
 * separator N only when group N-1 is visible and at least one later group is visible too. As a
 * result a hidden group never leaves a leading, trailing or doubled divider: with groups 0 and 2
 * visible and group 1 hidden, separator 1 is Visible and separator 2 is Collapsed, so exactly one
 * divider stands between the two.
 */
using System.Windows;

namespace Mitator.OutlookClient.Presentation.Helper
{
    public static class ContextMenuSeparatorVisibilityHelper
    {
        /// <summary>
        /// Takes the flags of group 0 and of every group after it; each later separator takes one
        /// parameter fewer, because the earlier groups no longer bear on it.
        /// </summary>
        internal static Visibility GetSeparator1Visibility(bool isGroup0Visible, bool isGroup1Visible, bool isGroup2Visible, 
                                                           bool isGroup3Visible, bool isGroup4Visible, bool isGroup5Visible, 
                                                           bool isGroup6Visible)
        {
            // Group 0 must have something to divide off, and any single later group is enough to
            // need a divider below it.
            if(isGroup0Visible && (isGroup1Visible || isGroup2Visible || isGroup3Visible || isGroup4Visible || isGroup5Visible || isGroup6Visible))
            {
                return Visibility.Visible;
            }
            else
            {
                // Collapsed rather than Hidden, so the separator takes no space in the menu.
                return Visibility.Collapsed;
            }
        }

        internal static Visibility GetSeparator2Visibility(bool isGroup1Visible, bool isGroup2Visible, bool isGroup3Visible, 
                                                           bool isGroup4Visible, bool isGroup5Visible, bool isGroup6Visible)
        {
            if(isGroup1Visible && (isGroup2Visible || isGroup3Visible || isGroup4Visible || isGroup5Visible || isGroup6Visible))
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        internal static Visibility GetSeparator3Visibility(bool isGroup2Visible, bool isGroup3Visible, bool isGroup4Visible, 
                                                           bool isGroup5Visible, bool isGroup6Visible)
        {
            if(isGroup2Visible && (isGroup3Visible || isGroup4Visible || isGroup5Visible || isGroup6Visible))
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        internal static Visibility GetSeparator4Visibility(bool isGroup3Visible, bool isGroup4Visible, bool isGroup5Visible, 
                                                           bool isGroup6Visible)
        {
            if(isGroup3Visible && (isGroup4Visible || isGroup5Visible || isGroup6Visible))
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        internal static Visibility GetSeparator5Visibility(bool isGroup4Visible, bool isGroup5Visible, bool isGroup6Visible)
        {
            if(isGroup4Visible && (isGroup5Visible || isGroup6Visible))
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        internal static Visibility GetSeparator6Visibility(bool isGroup5Visible, bool isGroup6Visible)
        {
            // The last separator has only one later group, so it checks both flags directly.
            if(isGroup5Visible && isGroup6Visible)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// A group counts as visible if any one of its commands is visible, so it is hidden only
        /// when all of its commands are.
        /// </summary>
        internal static bool IsGroup0Visible(NuxeoPanelViewModel viewModel)
        {
            return viewModel.OpenInBrowserCommand.IsVisible || viewModel.OpenInNuxeoDriveCommand.IsVisible || viewModel.OpenWithWopiCommand.IsVisible;
        }

        internal static bool IsGroup1Visible(NuxeoPanelViewModel viewModel)
        {
            return viewModel.AddToFavoritesCommand.IsVisible || viewModel.RemoveFromFavoritesCommand.IsVisible ||
                    viewModel.AddAttachmentCommand.IsVisible || viewModel.ShowMetadataCommand.IsVisible || viewModel.EditDocumentCommand.IsVisible;
        }

        internal static bool IsGroup2Visible(NuxeoPanelViewModel viewModel)
        {
            return viewModel.ReplaceCommand.IsVisible || viewModel.CreateNewVersionCommand.IsVisible || viewModel.ShowVersionsCommand.IsVisible;
        }

        internal static bool IsGroup3Visible(NuxeoPanelViewModel viewModel)
        {
            return viewModel.DownloadFileCommand.IsVisible || viewModel.UploadFileCommand.IsVisible || viewModel.CreateFolderCommand.IsVisible;
        }

        internal static bool IsGroup4Visible(NuxeoPanelViewModel viewModel)
        {
            return viewModel.SendAsAttachmentCommand.IsVisible || viewModel.SendAsLinkCommand.IsVisible;
        }

        internal static bool IsGroup5Visible(NuxeoPanelViewModel viewModel)
        {
            return viewModel.CutCommand.IsVisible || viewModel.CopyCommand.IsVisible || viewModel.PasteCommand.IsVisible;
        }

        internal static bool IsGroup6Visible(NuxeoPanelViewModel viewModel)
        {
            // Group 6 holds only the delete command, so its visibility is that command's flag
            // alone.
            return viewModel.DeleteCommand.IsVisible;
        }
    }
}
