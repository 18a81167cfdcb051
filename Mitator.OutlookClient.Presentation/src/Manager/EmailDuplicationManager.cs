/*
 * Decides which .msg and .eml files in an upload batch should be left out because the server
 * already holds a mail with the same message ID. GetSkippedEmails reads each file's ID through the
 * two loader helpers and sends all IDs to the document integrator in one query. It then pairs the
 * local files with the matching server items and lets ShowConflictDialog ask the user about each
 * conflict. The result is a list of file paths to drop, and the out flag reports that the user
 * cancelled the whole upload, in which case the list is empty.
 */
using Mitator.OutlookClient.Common;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Integration.Interface;
using Mitator.OutlookClient.Presentation.Dialogs;
using Mitator.OutlookClient.Presentation.Dialogs.Settings;
using Mitator.OutlookClient.Presentation.Properties;
using static MsgReader.Outlook.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Mitator.OutlookClient.Presentation.Manager
{
    public static class EmailDuplicationManager
    {
        /// <summary>
        /// Files with any other extension, and files whose ID could not be read, are never
        /// returned, so they are uploaded without a check.
        /// </summary>
        public static List<string> GetSkippedEmails(List<string> emails, IDocumentIntegrator documentIntegrator, out bool cancelUpload)
        {
            cancelUpload = false;

            var emailsToBeSkipped = new List<string>();
            var idsToLookFor = new List<string>();
            // Each tuple pairs a file path (Item1) with its encoded message ID (Item2).
            var messageIds = new List<Tuple<string, string>>();

            // Extension matching ignores case, so a file named with ".MSG" is checked as well.
            var msgFiles = emails.Where(x => System.IO.Path.GetExtension(x).Equals(Constants.MSG_FILE_EXTENSION, StringComparison.OrdinalIgnoreCase)).ToList();
            var emlFiles = emails.Where(x => System.IO.Path.GetExtension(x).Equals(Constants.EML_FILE_EXTENSION, StringComparison.OrdinalIgnoreCase)).ToList();

            messageIds.AddRange(GetMessageIdsForMsgFiles(msgFiles));
            messageIds.AddRange(GetMessageIdsForEmlFiles(emlFiles));

            // With no readable IDs the server is not queried and nothing is skipped.
            if (!messageIds.Any())
            {
                return emailsToBeSkipped;
            }

            foreach (var messageId in messageIds)
            {
                idsToLookFor.Add(messageId.Item2);
            }

            var duplicates = documentIntegrator.FetchMailsByMessageIds(idsToLookFor);
            // Server items without a stored message ID can never match a local file, so they are
            // dropped before the comparison.
            var duplicateMessageIds = duplicates.Where(x => !string.IsNullOrEmpty(x.Properties.MailintegrationmessageId)).
                Select(y => y.Properties.MailintegrationmessageId).
                ToList();

            var duplicateEmails = new List<Tuple<string, string>>();

            // Matching is exact, case-sensitive string equality against the encoded IDs built by
            // the loaders.
            foreach (var email in messageIds)
            {
                if (duplicateMessageIds.Contains(email.Item2))
                {
                    duplicateEmails.Add(email);
                }
            }

            // When no file matched, the dialog helper loops over nothing, shows no window and
            // leaves cancelUpload false.
            var conflictedEmails = ShowConflictDialog(duplicates, duplicateEmails, out cancelUpload);

            // Cancelling also lands here, because the dialog helper then returns an empty list
            // with cancelUpload set to true.
            if (!conflictedEmails.Any())
            {
                return new List<string>();
            }

            foreach (var item in conflictedEmails)
            {
                emailsToBeSkipped.Add(item.Item1);
            }

            return emailsToBeSkipped;
        }

        private static List<Tuple<string, string>> GetMessageIdsForEmlFiles(List<string> emlFiles)
        {
            var messageIds = new List<Tuple<string, string>>();
            foreach (var emlFile in emlFiles)
            {
                try
                {
                    var message = MsgReader.Mime.Message.Load(new System.IO.FileInfo(emlFile));
                    // The ID is HTML-encoded, as the .msg IDs are, so both kinds are compared in
                    // the same form.
                    messageIds.Add(Tuple.Create(emlFile, HttpUtility.HtmlEncode(message.Id)));
                }
                catch (Exception ex)
                {
                    // A file that cannot be parsed is logged and left out of the check rather than
                    // stopping the batch.
                    Logger.Write(ex, string.Format(DocumentUploadManagerRes.FailedToLoadMessageId, emlFile));
                }
            }
            return messageIds;
        }

        private static List<Tuple<string, string>> GetMessageIdsForMsgFiles(List<string> msgFiles)
        {
            var messageIds = new List<Tuple<string, string>>();
            foreach (var msgFile in msgFiles)
            {
                try
                {
                    using (Message message = new Message(msgFile, System.IO.FileAccess.Read))
                    {
                        // .msg files without a message ID are not checked at all.
                        if (!string.IsNullOrEmpty(message.Id))
                        {
                            // The wrap elements are stripped before encoding.
                            messageIds.Add(Tuple.Create(msgFile, HttpUtility.HtmlEncode(RemoveWrapElementsFromId(message.Id))));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Write(ex, string.Format(DocumentUploadManagerRes.FailedToLoadMessageId, msgFile));
                }
            }
            return messageIds;
        }

        /// <summary>
        /// Walks the conflicting files in order and shows one dialog each until an apply-all choice
        /// takes over. Example: conflicts A, B and C; A is answered Skip, so A is skipped; B is
        /// answered Continue with apply-all, so the loop stops and B and C are uploaded; the result
        /// is [A].
        /// </summary>
        private static List<Tuple<string, string>> ShowConflictDialog(List<NuxeoRepoItem> allDuplicates, List<Tuple<string, string>> emailDuplicates, out bool cancelUpload)
        {
            cancelUpload = false;
            DocumentConflictResolveAction action = DocumentConflictResolveAction.None;
            bool wasApplyAll = false;
            var emailsToBeSkipped = new List<Tuple<string, string>>();

            foreach (var email in emailDuplicates)
            {
                List<NuxeoRepoItem> duplicates = allDuplicates.Where(x => x.Properties.MailintegrationmessageId == email.Item2).ToList();

                if (duplicates.Any())
                {
                    // Apply-all with Skip skips every remaining conflict without asking.
                    if (wasApplyAll && action == DocumentConflictResolveAction.Skip)
                    {
                        emailsToBeSkipped.Add(email);
                        continue;
                    }
                    // Apply-all with Continue ends the loop, so no later conflict is added to the
                    // skip list.
                    if (wasApplyAll && action == DocumentConflictResolveAction.Continue)
                    {
                        break;
                    }

                    var emailName = System.IO.Path.GetFileNameWithoutExtension(email.Item1);
                    var model = new DocumentConflictViewModel(duplicates, emailName, ConnectionSettingsModel.Instance.HostUrl);
                    bool? dialogResult = model.ShowDialog<DocumentConflictView>(DocumentConflictViewRes.WindowTitle);

                    // Closing the dialog without a true result, or choosing Cancel, aborts the
                    // whole upload and discards the skips already collected.
                    if (!dialogResult.HasValue || !dialogResult.Value || model.ResolveAction == DocumentConflictResolveAction.Cancel)
                    {
                        cancelUpload = true;
                        return new List<Tuple<string, string>>();
                    }

                    action = model.ResolveAction;

                    if (action == DocumentConflictResolveAction.Skip)
                    {
                        emailsToBeSkipped.Add(email);
                    }

                    // Once set, apply-all stays on for the rest of the loop; with an action other
                    // than Skip or Continue, the dialog is still shown for the next file.
                    if (model.IsApplyAllChecked)
                    {
                        wasApplyAll = true;
                    }
                }
            }

            return emailsToBeSkipped;
        }

        private static string RemoveWrapElementsFromId(string id)
        {
            // Removes every occurrence of both constants, not only those at the ends of the ID.
            return id.Replace(Constants.LEFT_WRAP_ELEMENT, Constants.EMPTY_STRING).Replace(Constants.RIGHT_WRAP_ELEMENT, Constants.EMPTY_STRING);
        }
    }
}
