// Stand-in for the Nuxeo repository server: reads an imported mail (.eml or .msg) the way its mail
// importer does: message id (brackets removed, HTML-encoded), subject, sender, text and attachments.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace NuxeoServer
{
    public class Mail
    {
        public string MessageId, Subject, Sender, Text;
        public DateTime? SentOn;
        public List<Blob> Attachments = new List<Blob>();
    }

    public static class MailReader
    {
        public static Mail Read(byte[] data, bool outlookFormat)
        {
            var mail = new Mail();
            if (outlookFormat)
            {
                using (var message = new MsgReader.Outlook.Storage.Message(new MemoryStream(data)))
                {
                    mail.MessageId = message.Id;
                    mail.Subject = message.Subject;
                    mail.Sender = message.Sender?.Email;
                    mail.SentOn = message.SentOn?.UtcDateTime;
                    mail.Text = message.BodyText;
                    foreach (var attachment in message.Attachments.OfType<MsgReader.Outlook.Storage.Attachment>())
                        mail.Attachments.Add(new Blob { Name = attachment.FileName, MimeType = attachment.MimeType ?? "application/octet-stream", Data = attachment.Data });
                }
            }
            else
            {
                var message = new MsgReader.Mime.Message(data);
                mail.MessageId = message.Headers.MessageId;
                mail.Subject = message.Headers.Subject;
                mail.Sender = message.Headers.From?.Address;
                mail.SentOn = message.Headers.DateSent.UtcDateTime;
                mail.Text = message.TextBody == null ? null : message.TextBody.GetBodyAsText();
                foreach (var attachment in message.Attachments)
                    mail.Attachments.Add(new Blob { Name = attachment.FileName, MimeType = attachment.ContentType?.MediaType ?? "application/octet-stream", Data = attachment.Body });
            }
            mail.MessageId = mail.MessageId == null ? null : WebUtility.HtmlEncode(mail.MessageId.Replace("<", "").Replace(">", ""));
            return mail;
        }
    }
}
