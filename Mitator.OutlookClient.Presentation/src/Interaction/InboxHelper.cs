/*
 * Connects the add-in to the Outlook object model. It finds the open or selected mail, meeting or
 * appointment items, saves them as .msg files or pulls their attachments into the temp folder, and
 * composes new mails that carry repository files as attachments or links. Attachment drags are
 * resolved by reading the file group descriptor from the drag data and matching its file names
 * against the attachments of the open item, or of the first selected item when none is open. COM
 * objects are released explicitly, and ExtractAttachments releases the item it is given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

using Mitator.OutlookClient.Common;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Common.Enum;
using Mitator.OutlookClient.Presentation.Properties;

using O = Microsoft.Office.Interop.Outlook;

namespace Mitator.OutlookClient.Presentation.Interaction
{
    using System.Windows;

    public static class InboxHelper
    {
        /// <summary>
        /// Each tuple pairs a repository item with a local file path, and tuples with an empty path
        /// are skipped. Attachments are added by value at positions 1, 2, 3 and so on, named by the
        /// folder title or the file content name. Each local file is deleted right after it is
        /// attached, so the paths must be disposable copies.
        /// </summary>
        public static void CreateNewMailWithAttachments(List<Tuple<NuxeoRepoItem, string>> files)
        {
            var mailItem = (O._MailItem)ThisAddinPresentation.Application.CreateItem(O.OlItemType.olMailItem);
            var attachments = mailItem.Attachments;

            IEnumerable<Tuple<NuxeoRepoItem, string>> filesOnlyWithFilepath = files.Where(x => !string.IsNullOrEmpty(x.Item2));

            var i = 1;
            foreach (var file in filesOnlyWithFilepath)
            {
                var displayName = file.Item1.IsFolder ? file.Item1.Title : file.Item1.Properties.FileContent.Name;

                attachments.Add(file.Item2, O.OlAttachmentType.olByValue, i, displayName);
                i++;

                FileUtil.SafeDeleteFile(file.Item2);
            }

            mailItem.Display();


            Marshal.ReleaseComObject(attachments);
            Marshal.ReleaseComObject(mailItem);
        }

        /// <summary>
        /// A null or empty list creates no mail. The body format is read while the text is built:
        /// plain text gets bare URIs on separate lines, and HTML gets anchors separated by
        /// &lt;br&gt;, with the URI and the title HTML-encoded and slashes trimmed from the title.
        /// The mail is displayed before its existing body is read, and the links are placed in
        /// front of that body.
        /// </summary>
        public static void CreateNewMailWithLinks(string hostUrl, List<NuxeoRepoItem> selectedItems)
        {
            if (selectedItems == null || !selectedItems.Any())
            {
                return;
            }

            var outlookMailItem = (O.MailItem)ThisAddinPresentation.Application.CreateItem(O.OlItemType.olMailItem);

            try
            {
                var linkTextBuilder = new StringBuilder();
                foreach (var item in selectedItems)
                {
                    var uri = GetLinkUrl(hostUrl, item);

                    if (outlookMailItem.BodyFormat != O.OlBodyFormat.olFormatHTML)
                    {
                        var separator = linkTextBuilder.Length > 0 ? $"{Environment.NewLine}" : null;
                        linkTextBuilder.AppendFormat("{0}{1}", separator, uri);
                    }
                    else
                    {
                        var breakLine = linkTextBuilder.Length > 0 ? "<br>" : null;
                        var title = item.Title.Trim('/');

                        linkTextBuilder.AppendFormat("{0}<a href=\"{1}\">{2}</a>", breakLine, WebUtility.HtmlEncode(uri), WebUtility.HtmlEncode(title));
                    }
                }

                outlookMailItem.Display();

                if (outlookMailItem.BodyFormat == O.OlBodyFormat.olFormatHTML)
                {
                    linkTextBuilder.Append(outlookMailItem.HTMLBody);
                    outlookMailItem.HTMLBody = linkTextBuilder.ToString();
                }
                else
                {
                    linkTextBuilder.Append(outlookMailItem.Body);
                    outlookMailItem.Body = linkTextBuilder.ToString();
                }
            }
            finally
            {
                Marshal.ReleaseComObject(outlookMailItem);
            }
        }

        /// <summary>
        /// Returns null when there is no active window. For an inspector window it returns the open
        /// item when that item is a mail, meeting or appointment. Otherwise, for an explorer
        /// window, the Selection property is read by reflection and cast to the type recorded in
        /// the inspector variables.
        /// </summary>
        public static object GetActiveInboxItem()
        {
            object retVal = null;

            object window = ThisAddinPresentation.Application.ActiveWindow();
            if (window == null)
            {
                return retVal;
            }

            // Analyze if item is <mailItem> or <MeetingItem> or <AppointmentItem>
            O.MailItem mailItem = null;
            O.MeetingItem meetingItem = null;
            O.AppointmentItem appointmentItem = null;
            var inspector = window as O.Inspector;
            if (inspector != null)
            {
                mailItem = inspector.CurrentItem as O.MailItem;
                meetingItem = inspector.CurrentItem as O.MeetingItem;
                appointmentItem = inspector.CurrentItem as O.AppointmentItem;

                if (mailItem != null)
                {
                    retVal = inspector.CurrentItem as O.MailItem;
                }
                else if (meetingItem != null)
                {
                    retVal = inspector.CurrentItem as O.MeetingItem;
                }
                else if (appointmentItem != null)
                {
                    retVal = inspector.CurrentItem as O.AppointmentItem;
                }
            }

            var explorer = window as O._Explorer;
            if (retVal == null && explorer != null)
            {
                var flags = BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty;
                var selectionProperty = typeof(O._Explorer).GetProperty(ModuleConstants.ExplorerSelectionPropertyName, flags);
                if (selectionProperty != null)
                {
                    Logger.Write(LogLevel.Debug, $"{nameof(GetActiveInboxItem)} using explorer selection");

                    if (mailItem != null)
                    {
                        retVal = selectionProperty.GetValue(explorer, null) as O._MailItem;
                    }
                    else if (meetingItem != null)
                    {
                        retVal = selectionProperty.GetValue(explorer, null) as O.MeetingItem;
                    }
                    else if (appointmentItem != null)
                    {
                        retVal = selectionProperty.GetValue(explorer, null) as O.AppointmentItem;
                    }

                    var logTextAddition = (retVal != null).ToString().ToLowerInvariant();
                    Logger.Write(LogLevel.Debug, $"{nameof(GetActiveInboxItem)} fallback for item succeeded: {logTextAddition}");
                }

                Marshal.ReleaseComObject(explorer);
            }

            Marshal.ReleaseComObject(window);
            return retVal;
        }

        /// <summary>
        /// Reads the drag data's file group descriptor, preferring the format named by
        /// FileGroupDescriptorDataId, and marshals its bytes into a FileGroupDescriptor. The item
        /// whose attachments are matched is the open one or, failing that, the first selected one;
        /// the other selected items are released. The unmanaged block is freed in the finally block
        /// even when extraction throws, and an empty list is returned when no item is found.
        /// </summary>
        public static List<string> GetAttachmentsFromBuffer(IDataObject buffer)
        {
            var attachments = new List<string>();

            var formatName = buffer.GetDataPresent(ModuleConstants.FileGroupDescriptorDataId)
                ? ModuleConstants.FileGroupDescriptorDataId
                : ModuleConstants.FileGroupDescriptorDataFormat;

            // The whole stream is copied into CoTaskMem memory because Marshal.PtrToStructure
            // reads the descriptor from an unmanaged pointer.
            using (var attachmentStream = (MemoryStream)buffer.GetData(formatName))
            {
                var attachmentReceiveBuffer = new byte[attachmentStream.Length];
                attachmentStream.Read(attachmentReceiveBuffer, 0, attachmentReceiveBuffer.Length);

                var attachmentPointer = Marshal.AllocCoTaskMem(attachmentReceiveBuffer.Length);
                Marshal.Copy(attachmentReceiveBuffer, 0, attachmentPointer, attachmentReceiveBuffer.Length);

                var groupDesc = (Win32Structs.FileGroupDescriptor)Marshal.PtrToStructure(attachmentPointer, typeof(Win32Structs.FileGroupDescriptor));

                try
                {
                    var inboxItem = GetActiveInboxItem();
                    if (inboxItem == null)
                    {
                        // With no open item, the first item selected in the explorer is used; the
                        // others are released.
                        var selectedItems = GetSelectedInboxItems();
                        if (selectedItems != null && selectedItems.Length > 0)
                        {
                            inboxItem = selectedItems[0];
                            foreach (var otherItem in selectedItems.Skip(1))
                            {
                                Marshal.ReleaseComObject(otherItem);
                            }
                        }
                    }

                    if (inboxItem == null)
                    {
                        Logger.Write(LogLevel.Warning, $"Unable to determine active inbox item for transferring mail attachment");
                    }
                    else
                    {
                        attachments = ExtractAttachments(groupDesc, inboxItem);
                    }
                }
                finally
                {
                    Marshal.DestroyStructure(attachmentPointer, typeof(Win32Structs.FileGroupDescriptor));
                    Marshal.FreeCoTaskMem(attachmentPointer);
                }
            }

            return attachments;
        }

        /// <summary>
        /// Keeps only the mail, appointment and meeting items from the active explorer's selection.
        /// Every other selected object is released, and entries already in the list are skipped.
        /// Both return paths give an array, which is empty when there is no explorer or nothing
        /// usable is selected. The caller owns the returned COM objects.
        /// </summary>
        public static object[] GetSelectedInboxItems()
        {
            var activeExplorer = ThisAddinPresentation.Application.ActiveExplorer();
            if (activeExplorer == null)
            {
                return new object[] { };
            }

            var resultList = new List<object>();
            var selection = activeExplorer.Selection;
            if (selection != null && selection.Count > 0)
            {
                foreach (var item in selection)
                {
                    var mailItem = item as O._MailItem;
                    var appointmentItem = item as O._AppointmentItem;
                    var meetingItem = item as O._MeetingItem;
                    if (mailItem == null && appointmentItem == null && meetingItem == null)
                    {
                        Marshal.ReleaseComObject(item);
                        continue;
                    }

                    if (!resultList.Contains(item))
                    {
                        resultList.Add(item);
                    }
                }

                Marshal.ReleaseComObject(selection);
            }

            Marshal.ReleaseComObject(activeExplorer);
            return resultList.ToArray();
        }

        /// <summary>
        /// Saves each item as a Unicode .msg in the temp folder. A failing item is logged and
        /// skipped, and an unsupported item adds a null entry, so the result need not line up with
        /// the input by index.
        /// </summary>
        public static List<string> SaveInboxItemsAsMsg(object[] inboxItems)
        {
            var tempPath = Path.GetTempPath();

            var list = new List<string>();
            foreach (var inboxItem in inboxItems)
            {
                try
                {
                    list.Add(SaveAsMsg(inboxItem, tempPath, O.OlSaveAsType.olMSGUnicode));
                }
                catch (Exception ex)
                {
                    Logger.Write(ex, $"Unable to save mail to filesystem, path: {tempPath}");
                }
            }

            return list;
        }

        /// <summary>
        /// Attachment items with file content use that content's Data value as the link as it
        /// stands. All other items get the browser URL built from the host address.
        /// </summary>
        internal static string GetLinkUrl(string hostUrl, NuxeoRepoItem item)
        {
            var url = string.Empty;
            if (item.IsAttachment && item.Properties != null && item.Properties.FileContent != null)
            {
                url = item.Properties.FileContent.Data;
            }
            else
            {
                url = NuxeoRepoItemUtil.GetBrowserUrl(hostUrl, item);
            }

            return url;
        }

        /// <summary>
        /// Null or Type.Missing gives false. The three formats must be present and the Outlook
        /// mail-drop format must be absent, so a drag of whole mails is not taken for an attachment
        /// drag.
        /// </summary>
        internal static bool IsMailAttachment(IDataObject data)
        {
            var retVal = false;
            if (data == null || data == Type.Missing)
            {
                return retVal;
            }

            var currentFormats = data.GetFormats();
            retVal = currentFormats.Contains(ModuleConstants.FileDropFormatId)
                && currentFormats.Contains(ModuleConstants.FileGroupDescriptorDataFormat)
                && currentFormats.Contains(ModuleConstants.FilenameDataFormat)
                && !currentFormats.Contains(ModuleConstants.OutlookFileDropName);

            return retVal;
        }

        /// <summary>
        /// Returns null for objects that are not mails, appointments or meetings. The file name
        /// comes from the subject through GetFullPath. For example, a subject "Report Q1" becomes
        /// "Report Q1" plus the .msg extension constant, inside tempPath, after FileUtil normalizes
        /// any invalid file name characters.
        /// </summary>
        internal static string SaveAsMsg(object inboxItem, string tempPath, O.OlSaveAsType olSaveAsType)
        {
            var mailItem = inboxItem as O._MailItem;
            var appointmentItem = inboxItem as O._AppointmentItem;
            var meetingItem = inboxItem as O._MeetingItem;

            if (mailItem == null && appointmentItem == null && meetingItem == null)
            {
                return null;
            }

            string fullPath = string.Empty;
            var invalidChars = Path.GetInvalidFileNameChars();
            if (mailItem != null)
            {
                fullPath = GetFullPath(tempPath, mailItem.Subject, invalidChars);
                Logger.Write(LogLevel.Debug, $"Saving mail to {fullPath}");
                mailItem.SaveAs(fullPath, olSaveAsType);
            }
            else if (appointmentItem != null)
            {
                fullPath = GetFullPath(tempPath, appointmentItem.Subject, invalidChars);
                Logger.Write(LogLevel.Debug, $"Saving appointment to {fullPath}");
                appointmentItem.SaveAs(fullPath, olSaveAsType);
            }
            else
            {
                fullPath = GetFullPath(tempPath, meetingItem.Subject, invalidChars);
                Logger.Write(LogLevel.Debug, $"Saving meeting to {fullPath}");
                meetingItem.SaveAs(fullPath, olSaveAsType);
            }

            return fullPath;
        }

        /// <summary>
        /// For each descriptor entry it walks the item's attachments and saves the first one whose
        /// FileName equals the entry's name (case-sensitive), deleting any file already at that
        /// temp path. Example: entries "a.pdf" and "b.txt" against attachments b.txt and a.pdf.
        /// Entry 0 skips b.txt and saves a.pdf, and entry 1 saves b.txt, so the paths follow
        /// descriptor order. A failed save is logged and the search goes on with later attachments.
        /// Both the collection and inboxItem are released before returning.
        /// </summary>
        private static List<string> ExtractAttachments(Win32Structs.FileGroupDescriptor groupDesc, object inboxItem)
        {
            if (inboxItem == null)
            {
                return new List<string>();
            }

            var attachments = new List<string>((int)groupDesc.ItemCount);

            var mailAttachments = GetAttachmentsFromInboxItem(inboxItem, ThisAddinPresentation.Application);
            var tempDirectory = Path.GetTempPath();

            for (var i = 0; i < groupDesc.ItemCount; i++)
            {
                foreach (O.Attachment mailAttachment in mailAttachments)
                {
                    var fileName = groupDesc.Items[i].FileName;
                    if (!mailAttachment.FileName.Equals(fileName))
                    {
                        Marshal.ReleaseComObject(mailAttachment);
                        continue;
                    }

                    var path = Path.Combine(tempDirectory, fileName);
                    FileUtil.SafeDeleteFile(path);

                    try
                    {
                        mailAttachment.SaveAsFile(path);
                        attachments.Add(path);
                        break;
                    }
                    catch (Exception ex)
                    {
                        Logger.Write(ex, $"Unable to save mail attachment to filesystem, path: {path}");
                    }
                    finally
                    {
                        Marshal.ReleaseComObject(mailAttachment);
                    }
                }
            }

            Marshal.ReleaseComObject(mailAttachments);
            Marshal.ReleaseComObject(inboxItem);

            return attachments;
        }

        /// <summary>
        /// An object that is none of the three types gets the attachments of a newly created mail.
        /// That collection is empty, so ExtractAttachments finds no match instead of failing.
        /// </summary>
        private static O.Attachments GetAttachmentsFromInboxItem(object inboxItem, O.Application app)
        {
            O._MailItem mailItem = inboxItem as O._MailItem;
            O._AppointmentItem appointmentItem = inboxItem as O._AppointmentItem;
            O._MeetingItem meetingItem = inboxItem as O._MeetingItem;

            if (mailItem == null && appointmentItem == null && meetingItem == null)
            {
                return ((O._MailItem)app.CreateItem(O.OlItemType.olMailItem)).Attachments;
            }

            if (mailItem != null)
            {
                return mailItem.Attachments;
            }
            else if (appointmentItem != null)
            {
                return appointmentItem.Attachments;
            }

            return meetingItem.Attachments;
        }

        /// <summary>
        /// A null subject counts as empty, because StringBuilder treats a null string as empty,
        /// which leaves just the extension.
        /// </summary>
        private static string GetFullPath(string tempPath, string subject, char[] invalidChars)
        {
            var fileName = FileUtil.NormalizeFileName(new StringBuilder(subject).Append(ModuleConstants.MsgExtension).ToString(), invalidChars);
            return Path.Combine(tempPath, fileName);
        }
    }
}
