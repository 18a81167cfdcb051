// Stand-in for Outlook's interop assembly (Microsoft.Office.Interop.Outlook): only the types, members and
// enums the add-in calls. In Outlook these are COM objects; nothing here does any work of its own.
using System.Collections;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olMailItem = 0
    }

    public enum OlSaveAsType
    {
        olMSGUnicode = 9
    }

    public enum OlBodyFormat
    {
        olFormatHTML = 2
    }

    public enum OlAttachmentType
    {
        olByValue = 1
    }

    public interface Application
    {
        object CreateItem(OlItemType ItemType);

        object ActiveWindow();

        Explorer ActiveExplorer();

        Inspectors Inspectors { get; }
    }

    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);

    public interface Inspectors
    {
        event InspectorsEvents_NewInspectorEventHandler NewInspector;
    }

    public interface _Explorer
    {
        Selection Selection { get; }

        void Activate();
    }

    public interface Explorer : _Explorer
    {
    }

    public interface Selection : IEnumerable
    {
        int Count { get; }
    }

    public delegate void InspectorEvents_10_CloseEventHandler();

    public interface InspectorEvents_10_Event
    {
        event InspectorEvents_10_CloseEventHandler Close;
    }

    public interface Inspector : InspectorEvents_10_Event
    {
        object CurrentItem { get; }
    }

    public interface Attachment
    {
        string FileName { get; }

        void SaveAsFile(string Path);
    }

    public interface Attachments : IEnumerable
    {
        Attachment Add(object Source, object Type, object Position, object DisplayName);
    }

    public interface _MailItem
    {
        Attachments Attachments { get; }

        /// <summary>
        /// Subject has only a getter in this stub, while Outlook's interop also lets it be set; the
        /// same holds for the appointment and meeting item Subject below.
        /// </summary>
        string Subject { get; }

        OlBodyFormat BodyFormat { get; set; }

        string HTMLBody { get; set; }

        string Body { get; set; }

        void Display();

        void SaveAs(string Path, object Type);
    }

    public interface MailItem : _MailItem
    {
    }

    public interface _AppointmentItem
    {
        Attachments Attachments { get; }

        string Subject { get; }

        void SaveAs(string Path, object Type);
    }

    public interface AppointmentItem : _AppointmentItem
    {
    }

    public interface _MeetingItem
    {
        Attachments Attachments { get; }

        string Subject { get; }

        void SaveAs(string Path, object Type);
    }

    public interface MeetingItem : _MeetingItem
    {
    }
}
