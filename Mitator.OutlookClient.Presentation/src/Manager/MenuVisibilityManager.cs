/*
 * Answers, for each context-menu command of the repository view, whether it should be shown for
 * the current selection, the folder being browsed and the search-or-favorites mode. Permission
 * checks go through HasPermission to NuxeoRepoItemUtil, while copy, move and paste rules are
 * delegated to RelocateUtil and ListViewUtil. Most single-item commands follow one pattern:
 * exactly one item is selected, it is not an attachment, and its title is not the NO_ACCESS
 * marker. Methods that take a Func call it once to get the selection at the time of the check.
 */
using Mitator.OutlookClient.Common;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Common.Enum;
using Mitator.OutlookClient.Presentation.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mitator.OutlookClient.Presentation.Manager
{
    public static class MenuVisibilityManager
    {
        #region Public Methods

        public static bool ShowAddAttachment(List<NuxeoRepoItem> selectedItems)
        {
            // Only a single file or mail that is not an attachment can take attachments; the type
            // is compared with the enum name, which is the server's type name, for example "File".
            return IsSingleElement(selectedItems) && (HasPermission(selectedItems[0], Permission.Write) || HasPermission(selectedItems[0], Permission.ReadWrite)) && selectedItems[0].Title != Constants.NO_ACCESS && !selectedItems[0].IsAttachment &&
                (selectedItems[0].Type == DocumentType.File.ToString() || selectedItems[0].Type == DocumentType.MailMessage.ToString());
        }

        /// <summary>
        /// Shown only when the single item is not yet a favorite; ShowRemoveFromFavorites is its
        /// exact opposite on IsFavorite.
        /// </summary>
        public static bool ShowAddToFavorites(List<NuxeoRepoItem> selectedItems)
        {
            return IsSingleElement(selectedItems) && !selectedItems[0].IsFavorite && selectedItems[0].Title != Constants.NO_ACCESS && !selectedItems[0].IsAttachment;
        }

        public static bool ShowCopy(Func<List<NuxeoRepoItem>> validation)
        {
            return RelocateUtil.CanCopyItems(validation());
        }

        /// <summary>
        /// Only while browsing a folder with nothing selected and outside search or favorites mode;
        /// a context carrying the scoped-folder facet is excluded, and null Facets count as not
        /// scoped. Write or ReadWrite on the context is enough.
        /// </summary>
        public static bool ShowCreateFolder(NuxeoRepoItem currentContext, List<NuxeoRepoItem> selectedItems, bool isSearchOrFavoritesMode)
        {
            if (currentContext != null && (currentContext.Facets == null || !currentContext.Facets.Contains(Constants.SCOPED_FOLDER_FACET)) && !isSearchOrFavoritesMode && !selectedItems.Any())
            {
                return HasPermission(currentContext, Permission.Write) || HasPermission(currentContext, Permission.ReadWrite);
            }

            return false;
        }

        /// <summary>
        /// Requires WriteVersion on a single file carrying the versionable facet, and null Facets
        /// make it false. By default the file must also be checked out; passing false drops that
        /// condition.
        /// </summary>
        public static bool ShowCreateNewVersion(List<NuxeoRepoItem> selectedItems, bool isCheckedOutRelevant = true)
        {
            bool result = IsSingleElement(selectedItems) && HasPermission(selectedItems[0], Permission.WriteVersion)
               && selectedItems[0].IsFile && selectedItems[0].Title != Constants.NO_ACCESS && !selectedItems[0].IsAttachment && selectedItems[0].Facets != null
               && selectedItems[0].Facets.Contains(Constants.VERSIONABLE_FACET);

            if (isCheckedOutRelevant)
            {
                result = result && selectedItems[0].IsCheckedOut;
            }

            return result;
        }

        public static bool ShowCut(Func<List<NuxeoRepoItem>> validation)
        {
            return RelocateUtil.CanMoveItems(validation());
        }

        /// <summary>
        /// One item lacking Remove, or one attachment, hides Delete for the whole selection; an
        /// empty selection also hides it.
        /// </summary>
        public static bool ShowDelete(Func<List<NuxeoRepoItem>> validation)
        {
            List<NuxeoRepoItem> selectedItems = validation();

            if (!selectedItems.Any())
            {
                return false;
            }

            foreach (NuxeoRepoItem item in selectedItems)
            {
                if (!HasPermission(item, Permission.Remove) || item.IsAttachment)
                {
                    return false;
                }
            }

            return true;
        }

        public static bool ShowDownloadFile(Func<List<NuxeoRepoItem>> validation)
        {
            List<NuxeoRepoItem> selectedItems = validation();

            bool hasFile = false;

            if (!selectedItems.Any())
            {
                return false;
            }

            foreach (NuxeoRepoItem item in selectedItems)
            {
                // An attachment passes even without Read; any other item lacking Read hides the
                // command.
                if (!HasPermission(item, Permission.Read) && !item.IsAttachment)
                {
                    return false;
                }
                // At least one file or folder is needed. Example: a single readable attachment
                // that is neither gives false; adding a readable folder gives true.
                hasFile = hasFile || item.IsFile || item.IsFolder;
            }

            return hasFile;
        }

        public static bool ShowEditDocument(List<NuxeoRepoItem> selectedItems)
        {
            // Editing properties needs WriteProperties rather than Write.
            return IsSingleElement(selectedItems) && HasPermission(selectedItems[0], Permission.WriteProperties) && selectedItems[0].Title != Constants.NO_ACCESS && !selectedItems[0].IsAttachment;
        }

        public static bool ShowEditInNuxeoDrive(List<NuxeoRepoItem> selectedItems, NuxeoRepoItem currentUser, bool nuxeoDriveEnabled)
        {
            // Also needs the Nuxeo Drive flag turned on and a known current user.
            return IsSingleElement(selectedItems) && (HasPermission(selectedItems[0], Permission.Write) || HasPermission(selectedItems[0], Permission.ReadWrite)) &&
                nuxeoDriveEnabled && currentUser != null && !selectedItems[0].IsFolder && selectedItems[0].IsFile && selectedItems[0].Title != Constants.NO_ACCESS && !selectedItems[0].IsAttachment;
        }

        public static bool ShowEditInWopi(List<NuxeoRepoItem> selectedItems, bool wopiEnabled)
        {
            // A file document without file content has no online edit address.
            return IsSingleElement(selectedItems) && (HasPermission(selectedItems[0], Permission.Write) || HasPermission(selectedItems[0], Permission.ReadWrite)) &&
                wopiEnabled && !selectedItems[0].IsFolder && selectedItems[0].IsFile && selectedItems[0].Properties.FileContent?.Wopi != null && selectedItems[0].Title != Constants.NO_ACCESS && !selectedItems[0].IsAttachment;
        }

        public static bool ShowMetadata(List<NuxeoRepoItem> items)
        {
            return IsSingleElement(items) && HasPermission(items[0], Permission.Read) && !items[0].IsAttachment && items[0].Title != Constants.NO_ACCESS;
        }

        /// <summary>
        /// Returns true when the menu should offer no command. This holds when there is no browsing
        /// context, when a lone NO_ACCESS item is selected and nothing can be pasted onto it, when
        /// search or favorites mode has nothing selected, or when the next two checks both hold.
        /// </summary>
        public static bool ShowNoAction(NuxeoRepoItem currentContext, List<NuxeoRepoItem> selectedItems, bool isSearchOrFavoritesMode, RelocateParameters relocateParameters = null)
        {
            // True for a multi-selection in which no item is a file or folder.
            bool hasSelectTypeMismatch =
                selectedItems.Any() && selectedItems.Count > 1 && selectedItems.Find(item => item.IsFolder || item.IsFile) == null;
            // True when no selected item has Remove, which includes an empty selection. Example:
            // two items that are neither file, folder nor removable make both flags true, so the
            // result is true.
            bool noPermission =
                selectedItems.Find(item => HasPermission(item, Permission.Remove)) == null;
            bool canPasteSelectedItems = ShowPaste(relocateParameters, selectedItems, currentContext, isSearchOrFavoritesMode);

            return (noPermission && hasSelectTypeMismatch) || currentContext == null ||
                (IsSingleElement(selectedItems) && selectedItems[0].Title == Constants.NO_ACCESS && !canPasteSelectedItems) ||
                (isSearchOrFavoritesMode && !selectedItems.Any());
        }

        public static bool ShowOpenInBrowser(List<NuxeoRepoItem> selectedItems, NuxeoRepoItem currentContext, bool isSearchOrFavoritesMode)
        {
            // True for one accessible item that is not an attachment, or for an empty selection
            // while browsing a folder outside search or favorites mode.
            return (IsSingleElement(selectedItems) && selectedItems[0].Title != Constants.NO_ACCESS && !selectedItems[0].IsAttachment) ||
                (!selectedItems.Any() && currentContext != null && !isSearchOrFavoritesMode);
        }

        public static bool ShowPaste(RelocateParameters relocateParameters, List<NuxeoRepoItem> selectedItems, NuxeoRepoItem currentContext, bool isSearchOrFavoritesMode)
        {
            // Without relocate parameters or a selection list nothing can be pasted, and with
            // neither a selection nor a context there is no target.
            if (relocateParameters == null || selectedItems == null || (!selectedItems.Any() && currentContext == null))
            {
                return false;
            }

            // ListViewUtil picks the target from the selection and the context; RelocateUtil then
            // checks the pending items against it, with KeepSource passed through.
            NuxeoRepoItem target = ListViewUtil.GetTargetForPasteAction(selectedItems, currentContext);

            return RelocateUtil.CanRelocateToTarget(relocateParameters.Items, isSearchOrFavoritesMode, target, relocateParameters.KeepSource);
        }

        public static bool ShowRemoveFromFavorites(List<NuxeoRepoItem> selectedItems)
        {
            return IsSingleElement(selectedItems) && selectedItems[0].IsFavorite && selectedItems[0].Title != Constants.NO_ACCESS && !selectedItems[0].IsAttachment;
        }

        public static bool ShowReplace(List<NuxeoRepoItem> selectedItems)
        {
            // Items carrying the file-content facet are excluded, while null Facets are allowed.
            return IsSingleElement(selectedItems) && (HasPermission(selectedItems[0], Permission.Write) || HasPermission(selectedItems[0], Permission.ReadWrite)) &&
                selectedItems[0].IsFile && !selectedItems[0].IsFolder && selectedItems[0].Title != Constants.NO_ACCESS && !selectedItems[0].IsAttachment && (selectedItems[0].Facets == null || !selectedItems[0].Facets.Contains(Constants.FILE_CONTENT_FACET));
        }

        public static bool ShowSendAsAttachment(Func<List<NuxeoRepoItem>> validation)
        {
            // Returns true as soon as any item is a file or folder; an empty selection gives
            // false.
            foreach (NuxeoRepoItem item in validation())
            {
                if (item.IsFile || item.IsFolder)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool ShowSendAsLink(Func<List<NuxeoRepoItem>> validation)
        {
            // Any selected item, of any kind or permission, is enough.
            if (validation().Any())
            {
                return true;
            }

            return false;
        }

        public static bool ShowUpload(NuxeoRepoItem currentContext, List<NuxeoRepoItem> selectedItems, bool isSearchOrFavoritesMode)
        {
            // Uses the same conditions as ShowCreateFolder: a context without the scoped-folder
            // facet, no selection outside search or favorites mode, and Write or ReadWrite on the
            // context.
            if (currentContext != null &&
                (currentContext.Facets == null || !currentContext.Facets.Contains(Constants.SCOPED_FOLDER_FACET)) &&
                (!isSearchOrFavoritesMode && !selectedItems.Any()) &&
                (HasPermission(currentContext, Permission.Write) || HasPermission(currentContext, Permission.ReadWrite)))
            {
                return true;
            }

            return false;
        }

        public static bool ShowVersions(List<NuxeoRepoItem> selectedItems)
        {
            // Needs Read on a single item that is not a folder and has the versionable facet;
            // unlike ShowCreateNewVersion, it does not require IsFile or a checked-out state.
            return IsSingleElement(selectedItems) && HasPermission(selectedItems[0], Permission.Read) && !selectedItems[0].IsAttachment && !selectedItems[0].IsFolder && selectedItems[0].Facets != null &&
                selectedItems[0].Facets.Contains(Constants.VERSIONABLE_FACET) && selectedItems[0].Title != Constants.NO_ACCESS;
        }

        /// <summary>
        /// True only for exactly one item. Callers put it first in their &amp;&amp; chains, so
        /// selectedItems[0] is never read from an empty list.
        /// </summary>
        internal static bool IsSingleElement(List<NuxeoRepoItem> selectedItems)
        {
            return selectedItems.Any() && selectedItems.Count == 1;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Every permission check in this class goes through this single method.
        /// </summary>
        private static bool HasPermission(NuxeoRepoItem item, Permission permission)
        {
            return NuxeoRepoItemUtil.HasPermission(item, permission);
        }

        #endregion Private Methods
    }
}
