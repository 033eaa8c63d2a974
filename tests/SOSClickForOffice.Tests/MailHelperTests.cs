/*
 * Tests MailHelper.SendTestMail against an SMTP server started on a free loopback port, checking
 * that exactly one mail lands in the maildir with the expected headers. A second test runs with
 * nothing listening and checks that the call returns false and that an SmtpException appears in
 * the error log. Settings builds the same settings for both cases; only the port differs.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SOSClickForOffice.Common;
using SOSClickForOffice.Common.ErrorLogger;
using SOSClickForOffice.Common.Helper;
using Xunit;

namespace SOSClickForOffice.Tests
{
    public class MailHelperTests
    {
        private readonly string dataPath = TestHome.DataPath;

        /// <summary>
        /// Binding port 0 makes the system pick an unused port, and stopping the listener frees it
        /// again for the server to bind.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // Mono's SmtpClient has no default credentials, so the settings ask for authentication;
        // the server offers none, and the client then sends without it.
        private static MailSettingModel Settings(int port) => new MailSettingModel
        {
            SMTPServer = "127.0.0.1",
            Port = port,
            From = "backup@example.com",
            AuthenticationRequired = true,
            Email = "backup@example.com",
            Password = "secret"
        };

        [Fact]
        public void SendTestMailReachesTheServer()
        {
            int port = FreePort();
            string maildir = Path.Combine(dataPath, "maildir");
            // Debian's python3-aiosmtpd, writing each mail it receives into a maildir.
            var server = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                $"-m aiosmtpd -n -l 127.0.0.1:{port} -c aiosmtpd.handlers.Mailbox {maildir}") { UseShellExecute = false });
            try
            {
                // Polls up to 100 times, 100 ms apart (about 10 seconds), until the server accepts
                // a connection. If it never does, the loop just ends and the send is attempted
                // anyway.
                for (int i = 0; i < 100; i++)
                {
                    try { using (new TcpClient("127.0.0.1", port)) break; }
                    catch (SocketException) { Thread.Sleep(100); }
                }

                Assert.True(MailHelper.SendTestMail(Settings(port)));

                // Single requires exactly one file in maildir/new, so a missing or duplicated mail
                // fails the test.
                string mail = File.ReadAllText(Directory.GetFiles(Path.Combine(maildir, "new")).Single());
                Assert.Contains("From: backup@example.com", mail);
                Assert.Contains("To: backup@example.com", mail);
                Assert.Contains("Subject: SOS Click - Test mail", mail);
            }
            finally
            {
                // Runs even when an assertion throws, so the server does not outlive the test.
                server.Kill();
            }
        }

        [Fact]
        public void SendTestMailWithNoServerReturnsFalseAndLogs()
        {
            Assert.False(MailHelper.SendTestMail(Settings(FreePort())));

            Assert.Contains("System.Net.Mail.SmtpException", File.ReadAllText(ErrorLog.LogFilePath));
        }
    }
}
