/*
 * Chooses the small list icon for a repository item and narrows a selection down to the items a
 * paste or other operation should act on. Icons are looked up by resource key in the application
 * resources, first for folders, then for the shortcut title, then by file extension. They come
 * back as a PathGeometry, or null when the resource is absent or of another type. The two
 * selection methods take the current selection and context item, and neither alters the list
 * passed in.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Presentation.Constants;

namespace Mitator.OutlookClient.Presentation.Helper
{
    public static class ListViewUtil
    {
        /// <summary>
        /// Get the corresponding icon to the item data type.
        /// </summary>
        /// <returns>Path for image.</returns>
        internal static PathGeometry GetListViewImage(NuxeoRepoItem nuxeoRepoItem)
        {
            object icon = null;

            // Folder is tested before the shortcut title, so a folder carrying that title still
            // gets the folder icon.
            if (nuxeoRepoItem.IsFolder)
            {
                icon = Application.Current.TryFindResource(ResourceIDs.DocumentFolderSmallIcon);
            }
            else if (nuxeoRepoItem.Title == ShortCutUtil.ShortCutTitle)
            {
                icon = Application.Current.TryFindResource(ResourceIDs.ShortCutSmallIcon);
            }
            else
            {
                icon = GetListViewImageForFiles(nuxeoRepoItem);
            }

            // TryFindResource gives null for a missing key, and the as cast gives null for a
            // resource that is not a PathGeometry, so callers must allow for a null icon.
            return icon as PathGeometry;
        }

        private static PathGeometry GetListViewImageForFiles(NuxeoRepoItem nuxeoRepoItem)
        {
            object currentIcon = null;

            // An item with no properties, no file content or an empty file name goes straight to
            // the default icon, before any extension is parsed.
            if (nuxeoRepoItem.Properties == null || nuxeoRepoItem.Properties.FileContent == null || string.IsNullOrEmpty(nuxeoRepoItem.Properties.FileContent.Name))
            {
                return Application.Current.TryFindResource(ResourceIDs.DefaultSmallIcon) as PathGeometry;
            }

            // Example: "Report.PDF" gives ".pdf", with the dot the extension arrays hold; a name
            // with no extension gives an empty string, which lands on the default icon.
            string fileExt = Path.GetExtension(nuxeoRepoItem.Properties.FileContent.Name).ToLowerInvariant();

            // The first list holding the extension wins, so an extension placed in two lists gets
            // the icon of the earlier one in this chain.
            if (PresentationConstants.ImageExtArr.Contains(fileExt))
            {
                currentIcon = Application.Current.TryFindResource(ResourceIDs.ImageSmallIcon);
            }
            else if (PresentationConstants.TextExtArr.Contains(fileExt))
            {
                currentIcon = Application.Current.TryFindResource(ResourceIDs.TxtSmallIcon);
            }
            else if (PresentationConstants.HtmlExtArr.Contains(fileExt))
            {
                currentIcon = Application.Current.TryFindResource(ResourceIDs.HtmlSmallIcon);
            }
            else if (PresentationConstants.ZipExtArr.Contains(fileExt))
            {
                currentIcon = Application.Current.TryFindResource(ResourceIDs.ZipSmallIcon);
            }
            else if (PresentationConstants.MailExtArr.Contains(fileExt))
            {
                currentIcon = Application.Current.TryFindResource(ResourceIDs.MailSmallIcon);
            }
            else if (PresentationConstants.PdfExtArr.Contains(fileExt))
            {
                currentIcon = Application.Current.TryFindResource(ResourceIDs.PdfSmallIcon);
            }
            else if (PresentationConstants.PowerpointExtArr.Contains(fileExt))
            {
                currentIcon = Application.Current.TryFindResource(ResourceIDs.PowerpointSmallIcon);
            }
            else if (PresentationConstants.ExcelExtArr.Contains(fileExt))
            {
                currentIcon = Application.Current.TryFindResource(ResourceIDs.ExcelSmallIcon);
            }
            else if (PresentationConstants.WordExtArr.Contains(fileExt))
            {
                currentIcon = Application.Current.TryFindResource(ResourceIDs.WordSmallIcon);
            }
            else if (PresentationConstants.ProjectExtArr.Contains(fileExt))
            {
                currentIcon = Application.Current.TryFindResource(ResourceIDs.ProjectSmallIcon);
            }
            else if (PresentationConstants.VisioExtArr.Contains(fileExt))
            {
                currentIcon = Application.Current.TryFindResource(ResourceIDs.VisioSmallIcon);
            }
            else if (PresentationConstants.AccessExtArr.Contains(fileExt))
            {
                currentIcon = Application.Current.TryFindResource(ResourceIDs.AccessSmallIcon);
            }
            else
            {
                currentIcon = Application.Current.TryFindResource(ResourceIDs.DefaultSmallIcon);
            }
            return currentIcon as PathGeometry;
        }

        /// <summary>
        /// Picks where pasted items go: the single selected item, or the current context when
        /// nothing is selected. Selecting two or more items leaves the target null.
        /// </summary>
        internal static NuxeoRepoItem GetTargetForPasteAction(List<NuxeoRepoItem> selectedItems, NuxeoRepoItem currentContext)
        {
            NuxeoRepoItem target = null;
            if (selectedItems != null && selectedItems.Count == 1)
            {
                target = selectedItems[0];
            }
            else if (selectedItems == null || !selectedItems.Any())
            {
                target = currentContext;
            }

            return target;
        }

        internal static List<NuxeoRepoItem> GetValidItemsForOperation(List<NuxeoRepoItem> selectedItems, NuxeoRepoItem currentContext, bool removeFolders = false)
        {
            // Works on a copy so the caller's selection stays as it was; selectedItems must not be
            // null.
            List<NuxeoRepoItem> itemsForOperation = new List<NuxeoRepoItem>(selectedItems);

            // An item with the shortcut title whose Uid equals the context's ParentRef is removed,
            // and only the first such match. currentContext is read only for items that carry that
            // title.
            NuxeoRepoItem parentShortcut = selectedItems.FirstOrDefault(x => x.Title == ShortCutUtil.ShortCutTitle && x.Uid == currentContext.ParentRef);
            if (parentShortcut != null)
            {
                itemsForOperation.Remove(parentShortcut);
            }

            if (removeFolders)
            {
                // With removeFolders set, every folder in the copy is dropped; for example, two
                // files and one folder yield the two files.
                itemsForOperation.RemoveAll(x => x.IsFolder);
            }
            return itemsForOperation;
        }
    }
}
