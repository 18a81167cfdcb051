namespace Mitator.OutlookClient.Presentation.Manager
{
    /// <summary>
    /// Repository document types that can take attachments; each name is the server's type name.
    /// </summary>
    public enum DocumentType
    {
        File,
        MailMessage
    }
}
