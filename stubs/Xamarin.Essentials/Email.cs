// Stand-in for Xamarin.Essentials' Email: the composed mail shows on the phone's screen output.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            string Line = "[mail] to " + string.Join(", ", message.To ?? new List<string>()) + " subject \"" + message.Subject + "\"";
            if (!string.IsNullOrEmpty(message.Body))
            {
                Line += " body \"" + message.Body + "\"";
            }
            if (message.Attachments != null && message.Attachments.Count > 0)
            {
                Line += " attachments " + string.Join(", ", message.Attachments.Select(a => a.FullPath));
            }
            DeviceOutput.Show(Line);
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Only To, Subject, Body and Attachments exist here, while Xamarin.Essentials' EmailMessage
    /// also has Cc, Bcc and BodyFormat.
    /// </summary>
    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public List<string> To { get; set; } = new List<string>();

        public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();
    }

    public class EmailAttachment : FileBase
    {
        public EmailAttachment(string fullPath) : base(fullPath)
        {
        }
    }
}
