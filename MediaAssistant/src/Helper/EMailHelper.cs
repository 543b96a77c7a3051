using System.Configuration;
using System.Net.Mail;

namespace MediaAssistant.Helper
{
    public static class EMailHelper
    {
        /// <summary>
        /// Mails to the FeedbackEmailAddress setting through the server of the config's
        /// system.net/mailSettings. A user who does not allow contact may leave the address empty:
        /// then the mail goes out from the feedback address itself.
        /// </summary>
        public static void Send(string from, string subject, string body)
        {
            var to = ConfigurationManager.AppSettings["FeedbackEmailAddress"];
            using (var client = new SmtpClient())
            {
                client.Send(string.IsNullOrWhiteSpace(from) ? to : from, to, subject, body);
            }
        }
    }
}
