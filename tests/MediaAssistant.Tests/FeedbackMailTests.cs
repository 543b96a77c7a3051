/*
 * Sends two feedback mails through EMailHelper.Send and reads them back from a netDumbster SMTP
 * server, checking the sender, recipient, subject, body and the fallback used for an empty sender.
 */
using System.Linq;
using MediaAssistant.Helper;
using netDumbster.smtp;
using Xunit;

namespace MediaAssistant.Tests
{
    /// <summary>
    /// Feedback mail through EMailHelper to the fake SMTP server the test app.config names
    /// (system.net/mailSettings: 127.0.0.1:25250).
    /// </summary>
    public class FeedbackMailTests
    {
        [Fact]
        public void FeedbackReachesTheMailServerAndAnEmptySenderFallsBackToTheFeedbackAddress()
        {
            // Disposing the server at the end of the using block stops it.
            using (var server = SimpleSmtpServer.Start(25250))
            {
                EMailHelper.Send("user@example.com", "Feedback for Media Assistant 1.0 - Crash on start",
                                 "Please contact me about this report at user@example.com\r\n\r\nUser's Comment\r\nIt crashed");
                var mail = server.ReceivedEmail.Single();
                Assert.Equal("user@example.com", mail.FromAddress.Address);
                Assert.Equal("feedback@mediaassistant.invalid", mail.ToAddresses.Single().Address);
                Assert.Equal("Feedback for Media Assistant 1.0 - Crash on start", mail.Headers["Subject"]);
                // The server returns the body with its CRLF line breaks as LF, so the expected
                // text differs from the sent text only there.
                Assert.Equal("Please contact me about this report at user@example.com\n\nUser's Comment\nIt crashed",
                             mail.MessageParts[0].BodyData);

                // Contact turned off: the presenter sends whatever address was typed, possibly none.
                server.ClearReceivedEmail();
                // ClearReceivedEmail above empties the received list, so Single() sees only this
                // mail.
                EMailHelper.Send("", "Feedback for Media Assistant 1.0 - ", "User's Comment\r\n");
                Assert.Equal("feedback@mediaassistant.invalid", server.ReceivedEmail.Single().FromAddress.Address);
            }
        }
    }
}
