namespace Mitator.OutlookClient.Presentation.Interaction
{
    /// <summary>
    /// Clipboard formats, window and member names used when talking to Outlook, and the words the
    /// drag-and-drop log lines name the dropped things with.
    /// </summary>
    internal static class ModuleConstants
    {
        /// <summary>
        /// Present when mails are dragged from an Outlook list, absent for attachments.
        /// </summary>
        internal const string OutlookFileDropName = "RenPrivateMessages";

        internal const string FileDropFormatId = "FileDrop";
        internal const string FilenameDataFormat = "FileName";

        /// <summary>
        /// The Unicode file group descriptor, read as Win32Structs.FileGroupDescriptor.
        /// </summary>
        internal const string FileGroupDescriptorDataId = "FileGroupDescriptorW";
        internal const string FileGroupDescriptorDataFormat = "FileGroupDescriptor";

        internal const string ExplorerSelectionPropertyName = "Selection";

        /// <summary>
        /// Window class of Outlook's explorer and inspector windows.
        /// </summary>
        internal const string InspectorClassName = "rctrl_renwnd32";

        internal const string MsgExtension = ".msg";

        internal const string FilesLogText = "files";
        internal const string MailsLogText = "mails";
        internal const string MailAttachmentsLogText = "mail attachments";
    }
}
