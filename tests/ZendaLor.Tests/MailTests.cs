/*
 * Exercises button1, which picks a file through an open dialog and mails it. One test runs a local
 * SMTP server on port 25 and checks the sender, recipient, subject and attachment of the mail it
 * stored. The other shows that without a MailServer value no file dialog appears at all.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace ZendaLor.Tests
{
    public class MailTests : FormTest
    {
        [Fact]
        public void EmailLogMailsThePickedFileToSupport()
        {
            string mailbox = Path.Combine(root, "mailbox-" + Guid.NewGuid().ToString("N"));
            string log = Path.Combine(root, "station.log");
            File.WriteAllText(log, "line one of the log\n");
            // Debian's python3-aiosmtpd: a real SMTP server, storing each mail in a maildir.
            Process server = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                "-m aiosmtpd -n -l 127.0.0.1:25 -c aiosmtpd.handlers.Mailbox " + mailbox) { UseShellExecute = false });
            try
            {
                // The server runs as a separate process, so the test waits until it accepts
                // connections before the program tries to send.
                WaitForPort(25);
                using (RegistryKey acanet = Key("acanet"))
                    acanet.SetValue("MailServer", "localhost");
                Start("Running");
                Open();
                Answer("DialogForm", dialog =>
                {
                    OpenFileDialog files = Field<OpenFileDialog>("openFileDialog1");
                    // The file dialog is driven through its private fields: the path is typed into
                    // its name box and its open button clicked, as a user would.
                    Private<ComboBox>(files, "fileNameComboBox").Text = log;
                    Private<Button>(files, "openSaveButton").PerformClick();
                });
                string message = null;
                // Both answers are queued before the click: the file dialog comes first, and the
                // message box follows once the mail has gone.
                Answer("MessageBoxForm", box =>
                {
                    message = Private<string>(box, "msgbox_text");
                    box.Close();
                });

                Press("button1");

                Assert.Equal("Email send", message);
                // The Mailbox handler writes each mail as one file in the maildir's new folder;
                // Single fails if none or several arrived.
                string mail = File.ReadAllText(Directory.GetFiles(Path.Combine(mailbox, "new")).Single());
                Assert.Contains("X-MailFrom: station@customer.example\n", mail);
                Assert.Contains("X-RcptTo: support@vendor.example\n", mail);
                Assert.Contains("Subject: " + log + "\n", mail);
                Assert.Contains("content-type: text/plain; name=station.log\n", mail);
                Assert.Contains("content-disposition: attachment; filename=station.log\n", mail);
                Assert.Contains(Convert.ToBase64String(File.ReadAllBytes(log)), mail);
            }
            finally
            {
                server.Kill();
            }
        }

        [Fact]
        public void EmailLogDoesNothingWithoutMailServer()
        {
            bool asked = false;
            Answer("DialogForm", dialog =>
            {
                asked = true;
                dialog.Close();
            });
            Start("Running");
            Open();

            Press("button1");
            // A DialogForm would run modally inside the click, so its answer would have set asked
            // before Press returned.
            Application.DoEvents();

            Assert.False(asked);
        }

        static void WaitForPort(int port)
        {
            // Connects every 100 ms; the filter catches failures while i is below 100, so the
            // failure at i = 100 escapes after about ten seconds.
            for (int i = 0; ; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException) when (i < 100)
                {
                    Thread.Sleep(100);
                }
            }
        }
    }
}
