/*
 * Decides which drag-and-drop effect a drop onto a repository item gets, and turns dragged data
 * into a single local file path. GetDragDropEffect tests the data formats in a fixed order: in-app
 * repository object, file list, whole Outlook mails, then Outlook attachments. It hands each
 * format to a helper that applies count and target-type rules, while GetFilenameFromBuffer tests
 * attachments first instead. Outlook data is read through InboxHelper, so even working out the
 * effect for an attachment drag saves the attachments to the temp folder in order to count them.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

using Mitator.OutlookClient.Common;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Common.Enum;
using Mitator.OutlookClient.Presentation.Helper;

namespace Mitator.OutlookClient.Presentation.Interaction
{
    public static class DragDropUtil
    {
        /// <summary>
        /// Reaches the dragged DragRepoObject through two layers of reflection: a non-public
        /// "dataObject" field on the buffer's concrete type, then a public "innerData" property on
        /// that field's value. Null comes back when the buffer is null, when either member is
        /// absent, or when the inner data is not a DragRepoObject.
        /// </summary>
        internal static DragRepoObject GetBufferDropData(IDataObject buffer)
        {
            DragRepoObject retVal = null;
            if (buffer == null)
            {
                return retVal;
            }

            var bufferType = buffer.GetType();
            var flags = BindingFlags.Instance | BindingFlags.IgnoreCase | BindingFlags.NonPublic | BindingFlags.GetField;
            var dataFieldInfo = bufferType.GetField("dataObject", flags);

            if (dataFieldInfo != null)
            {
                var dataObject = dataFieldInfo.GetValue(buffer);

                if (dataObject != null)
                {
                    var dataProperty = dataObject.GetType().GetProperty("innerData",  BindingFlags.Public | BindingFlags.Instance);

                    if (dataProperty != null)
                    {
                        retVal = dataProperty.GetValue(dataObject) as DragRepoObject;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns None up front when there is no target, when search or favorite mode is on, or
        /// when the target is outside a collection. The formats are tested in order and the first
        /// hit wins, so a buffer carrying both a DragRepoObject and a file list gets the repository
        /// rules. Data in none of the four formats falls through to Copy.
        /// </summary>
        internal static DragDropEffects GetDragDropEffect(IDataObject buffer, ModifierKeys modifiers, bool isSearchOrFavoriteModeActive, NuxeoRepoItem dropTarget)
        {
            if (dropTarget == null || isSearchOrFavoriteModeActive || dropTarget.IsNotCollectionMember)
            {
                return DragDropEffects.None;
            }

            if (buffer.GetDataPresent(typeof(DragRepoObject).Name))
            {
                DragRepoObject repoDragObject = GetBufferDropData(buffer);
                return GetDragDropEffectForRepoObject(modifiers, dropTarget, repoDragObject, isSearchOrFavoriteModeActive);
            }

            if (buffer.GetDataPresent(DataFormats.FileDrop))
            {
                return GetDragDropEffectsForFileDrop((string[])buffer.GetData(DataFormats.FileDrop), dropTarget);
            }

            if (buffer.GetDataPresent(ModuleConstants.OutlookFileDropName))
            {
                return GetDragDropEffectsForOutlookMailDrop(dropTarget);
            }

            if (InboxHelper.IsMailAttachment(buffer))
            {
                return GetDragDropEffectsForAttachmentDrop(buffer, dropTarget);
            }

            return DragDropEffects.Copy;
        }

        /// <summary>
        /// Only folder targets accept repository items. Holding Ctrl asks for Copy, which is
        /// checked with the copy variant of the relocation test (last argument true). If Ctrl is up
        /// or the items cannot be copied, Move is tried next with the move variant. Any exception,
        /// for example from a null dragRepoObject, is logged and yields None.
        /// </summary>
        internal static DragDropEffects GetDragDropEffectForRepoObject(ModifierKeys modifiers, NuxeoRepoItem dropTarget, DragRepoObject dragRepoObject, bool isSearchOrFavoriteModeActive)
        {
            try
            {
                if (!dropTarget.IsFolder)
                {
                    return DragDropEffects.None;
                }

                if (modifiers.HasFlag(ModifierKeys.Control) && RelocateUtil.CanCopyItems(dragRepoObject.AllDroppedItems) && RelocateUtil.CanRelocateToTarget(dragRepoObject.AllDroppedItems, isSearchOrFavoriteModeActive, dropTarget, true))
                {
                    return DragDropEffects.Copy;
                }

                if (RelocateUtil.CanMoveItems(dragRepoObject.AllDroppedItems) && RelocateUtil.CanRelocateToTarget(dragRepoObject.AllDroppedItems, isSearchOrFavoriteModeActive, dropTarget, false))
                {
                    return DragDropEffects.Move;
                }

                return DragDropEffects.None;
            }
            catch (Exception ex)
            {
                Logger.Write(ex, $"Unable to get drag drop effects for repoObject, dropTarget: {dropTarget.Title}");
            }

            return DragDropEffects.None;
        }

        /// <summary>
        /// A single folder anywhere in the dropped path list rejects the whole drop; otherwise the
        /// number of paths decides, by the rules in GetDragDropEffectsForItems.
        /// </summary>
        internal static DragDropEffects GetDragDropEffectsForFileDrop(string[] filePathArr, NuxeoRepoItem dropTarget)
        {
            var folderList = FileUtil.GetFoldersFromFileArray(filePathArr);

            if (folderList != null && folderList.Any())
            {
                // folders are not allowed to drop
                return DragDropEffects.None;
            }

            return GetDragDropEffectsForItems(filePathArr.Length, dropTarget, ModuleConstants.FilesLogText);
        }

        /// <summary>
        /// Picks the source by format, with attachments first, then file lists, then whole mails.
        /// Repository objects are not handled here and give null, as does a buffer that matches
        /// none of these formats.
        /// </summary>
        internal static string GetFilenameFromBuffer(IDataObject buffer)
        {
            string filename = null;
            if (InboxHelper.IsMailAttachment(buffer))
            {
                filename = GetFilenameFromMailAttachment(buffer);
            }
            else if (buffer.GetDataPresent(DataFormats.FileDrop))
            {
                filename = GetFilenameFromFileDrop(buffer);
            }
            else if (buffer.GetDataPresent(ModuleConstants.OutlookFileDropName))
            {
                filename = GetFilenameFromInbox();
            }

            return filename;
        }

        /// <summary>
        /// The check only logs when the drop is not exactly one non-folder file. The first path is
        /// still returned, so dropping two files gives the first one.
        /// </summary>
        internal static string GetFilenameFromFileDrop(IDataObject buffer)
        {
            Logger.Write(LogLevel.Debug, $"Transferring as file drop");
            var files = (string[])buffer.GetData(DataFormats.FileDrop);
            if (files == null || !files.Any() || FileUtil.GetFoldersFromFileArray(files).Any() || files.Count() > 1)
            {
                Logger.Write(LogLevel.Debug, $"Unable to transfer files or folder");
            }

            return files.FirstOrDefault();
        }

        /// <summary>
        /// Counting goes through GetAttachmentsFromBuffer, which saves each matched attachment to
        /// the temp folder as a side effect.
        /// </summary>
        private static DragDropEffects GetDragDropEffectsForAttachmentDrop(IDataObject buffer, NuxeoRepoItem dropTarget)
        {
            return GetDragDropEffectsForItems(InboxHelper.GetAttachmentsFromBuffer(buffer).Count, dropTarget, ModuleConstants.MailAttachmentsLogText);
        }

        /// <summary>
        /// Several items need a folder target, and one item needs a folder or a file; a count of
        /// zero passes both checks and gets Copy. Example: three files over a file item give None,
        /// while one file over the same item gives Copy.
        /// </summary>
        private static DragDropEffects GetDragDropEffectsForItems(int count, NuxeoRepoItem dropTarget, string logTextAddition)
        {
            if (count > 1 && !dropTarget.IsFolder)
            {
                Logger.Write(LogLevel.Debug, $"Unable to transfer {logTextAddition}, only directories are accepted for drop with multiple files, hover item is not a directory: {dropTarget.Title}");
                return DragDropEffects.None;
            }

            if (count == 1 && !dropTarget.IsFolder && !dropTarget.IsFile)
            {
                Logger.Write(LogLevel.Debug, $"Unable to transfer {logTextAddition}, only directories and files are accepted for drop with one attachment, hover item is neither a directory nor a file: {dropTarget.Title}");
                return DragDropEffects.None;
            }

            return DragDropEffects.Copy;
        }

        /// <summary>
        /// A null selection gives None; an empty selection counts as zero items and so yields Copy.
        /// </summary>
        private static DragDropEffects GetDragDropEffectsForOutlookMailDrop(NuxeoRepoItem dropTarget)
        {
            object[] selectedInboxItems = InboxHelper.GetSelectedInboxItems();
            if (selectedInboxItems == null)
            {
                return DragDropEffects.None;
            }

            return GetDragDropEffectsForItems(selectedInboxItems.Length, dropTarget, ModuleConstants.MailsLogText);
        }

        /// <summary>
        /// Logs when the selection is not exactly one item, then saves every selected item as a
        /// Unicode .msg in the temp folder. It returns the first saved path, or null if nothing was
        /// saved. Items that fail to save are skipped, so the returned path may belong to a later
        /// item.
        /// </summary>
        private static string GetFilenameFromInbox()
        {
            Logger.Write(LogLevel.Debug, $"Transferring as inbox mails");
            var selectedInboxItems = InboxHelper.GetSelectedInboxItems();

            if (selectedInboxItems == null || !selectedInboxItems.Any() || selectedInboxItems.Length > 1)
            {
                Logger.Write(LogLevel.Debug, $"Unable to transfer save mails, only one file can be processed, {(selectedInboxItems != null ? selectedInboxItems.Length.ToString() : "no")} item(s) are present");
            }

            var mailPathList = InboxHelper.SaveInboxItemsAsMsg(InboxHelper.GetSelectedInboxItems());
            return mailPathList.FirstOrDefault();
        }

        /// <summary>
        /// Returns the first extracted attachment path. The two checks above only log an empty list
        /// or more than one attachment; they do not stop the method.
        /// </summary>
        private static string GetFilenameFromMailAttachment(IDataObject buffer)
        {
            Logger.Write(LogLevel.Debug, $"Transferring as mail attachment");
            var attachmentPathList = InboxHelper.GetAttachmentsFromBuffer(buffer);

            if (attachmentPathList == null || !attachmentPathList.Any())
            {
                Logger.Write(LogLevel.Debug, $"Unable to transferring mail attachment, attachment list is empty");
            }

            if (attachmentPathList != null && attachmentPathList.Count > 1)
            {
                Logger.Write(LogLevel.Debug, $"Unable to transferring mail attachment, only one file can be processed");
            }

            return attachmentPathList.FirstOrDefault();
        }
    }
}
