using System.Collections.Generic;
using System.Linq;
using Mitator.OutlookClient.Common;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Common.Enum;

namespace Mitator.OutlookClient.Presentation.Helper
{
    public static class RelocateUtil
    {
        public static bool CanCopyItems(List<NuxeoRepoItem> items)
        {
            return CanCopyOrMoveItems(items);
        }

        public static bool CanMoveItems(List<NuxeoRepoItem> items)
        {
            // For now, use the same implementation
            return CanCopyOrMoveItems(items);
        }

        /// <summary>
        /// An item lacking remove permission blocks the whole selection, for copy as well as move.
        /// </summary>
        internal static bool CanCopyOrMoveItems(List<NuxeoRepoItem> items)
        {
            bool hasPermission = true;
            foreach (var item in items)
            {
                if (!HasPermission(item, Permission.Remove))
                {
                    // If one of the items has no permission to remove: disable the command
                    hasPermission = false;
                    break;
                }
            }

            // Disable if a folder is selected.
            return items.Any() && !items.Any(x => x.Facets != null && x.Facets.Contains("Folderish")) && !items.Any(x => x.IsAttachment) && hasPermission;
        }

        /// <summary>
        /// All checks must pass; any failure falls through to false.
        /// </summary>
        internal static bool CanRelocateToTarget(List<NuxeoRepoItem> items, bool isSearchOrFavoritesMode, NuxeoRepoItem target, bool keepSource)
        {
            if (items != null && items.Any() && IsValidTypeForTarget(target, items))
            {
                // First check if target is valid
                if (target != null && target.IsFolder && (HasPermission(target, Permission.Write) || HasPermission(target, Permission.ReadWrite)))        // User can only paste into a folder
                {
                    // Additional check if the folder is no attachment folder and that we are not in search or favorites mode
                    if (!target.IsAttachment && !isSearchOrFavoritesMode)
                    {
                        // Check if the source and target are not the same item
                        if (!items.Any(x => string.Equals(x.Uid, target.Uid)))
                        {
                            // Moving within the same parent is refused; when keepSource is set
                            // this check is skipped, so copying into the same folder is allowed.
                            if (keepSource || !items.Any(x => string.Equals(x.ParentRef, target.Uid)))       // If source and target are the same folder: disable the action
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Every item's Type must appear among the target's sub types; a target without sub types
        /// accepts nothing.
        /// </summary>
        internal static bool IsValidTypeForTarget(NuxeoRepoItem target, List<NuxeoRepoItem> items)
        {
            if (target == null || items == null || !items.Any() || target.SubTypes == null || !target.SubTypes.Any())
            {
                return false;
            }
            else
            {
                bool canCreate = true;
                List<string> subTypes = new List<string>();
                foreach (NuxeoRepoItem.SubType st in target.SubTypes)
                {
                    subTypes.Add(st.Type);
                }
                foreach (NuxeoRepoItem currentItem in items)
                {
                    // Stops at the first item whose type the target does not list.
                    if (!subTypes.Contains(currentItem.Type))
                    {
                        canCreate = false;
                        break;
                    }
                }
                Logger.Write(LogLevel.Debug, string.Format("IsValidTypeForTarget Result: {0}", canCreate.ToString()));
                return canCreate;
            }
        }

        private static bool HasPermission(NuxeoRepoItem item, Permission permission)
        {
            return NuxeoRepoItemUtil.HasPermission(item, permission);
        }
    }
}
