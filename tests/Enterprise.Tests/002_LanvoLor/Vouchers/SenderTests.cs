/*
 * Checks the SMS and mail senders, each against a one-shot receiver on a background thread. For
 * SMS, an HttpListener acts as the gateway and records the query that the URL template in
 * HorizonMainClass.SMSConf produces. For mail, HorizonMainClass.AppConf is pointed at a minimal
 * SMTP dialogue over TcpListener, and the test inspects the recorded conversation. Both tests set
 * static configuration, which is why the class is in the Settings collection.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LanvoLor;
using Xunit;

namespace Enterprise.Tests.Vouchers
{
    /// <summary>
    /// The SMS and e-mail senders the vouchers use, each against a receiver on 127.0.0.1.
    /// </summary>
    [Collection("Settings")]
    public class SenderTests
    {
        /// <summary>
        /// Binding to port 0 makes the OS choose an unused port. The port is read back and released
        /// so that HttpListener, which needs a fixed port in its prefix, can take it.
        /// </summary>
        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void Sms_goes_to_the_gateway_with_number_and_text()
        {
            int port = FreePort();
            HttpListener gateway = new HttpListener();
            gateway.Prefixes.Add("http://127.0.0.1:" + port + "/");
            gateway.Start();
            string query = null;
            // Serves exactly one request: records the raw query string, answers OK, and then the
            // thread ends.
            Thread t = new Thread(() =>
            {
                HttpListenerContext c = gateway.GetContext();
                query = c.Request.Url.Query;
                byte[] ok = Encoding.ASCII.GetBytes("OK");
                c.Response.OutputStream.Write(ok, 0, ok.Length);
                c.Response.Close();
            });
            t.Start();
            try
            {
                // #PhoneNo# and #Message# are the placeholders the sender fills. The expected
                // query shows the message URL-encoded, with spaces as %20 and the ampersand as
                // %26, so it does not start a new query parameter.
                HorizonMainClass.SMSConf.Url = "http://127.0.0.1:" + port + "/send?to=#PhoneNo#&text=#Message#";
                new VRInfoSMSSender().SendSingleSms("9876543210", "Bill No. 12 & Rs. 50");
                // Waits at most five seconds. If the request never arrives, query stays null and
                // the assertion fails instead of the test hanging.
                t.Join(5000);
            }
            finally
            {
                // Stopping in finally releases the port even when sending throws.
                gateway.Stop();
            }
            Assert.Equal("?to=9876543210&text=Bill%20No.%2012%20%26%20Rs.%2050", query);
        }

        [Fact]
        public void Support_mail_goes_through_the_configured_smtp_server()
        {
            string file = Path.Combine(Path.GetTempPath(), "support-" + System.Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "first");
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            StringBuilder got = new StringBuilder();
            // Runs a minimal SMTP server. It greets with 220 and answers each command with 250.
            // DATA gets 354, after which lines are taken until the lone dot, and QUIT gets 221 and
            // ends the loop. Every received line, including the message text, is appended to got.
            Thread t = new Thread(() =>
            {
                using (TcpClient c = server.AcceptTcpClient())
                using (StreamReader r = new StreamReader(c.GetStream()))
                using (StreamWriter w = new StreamWriter(c.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
                {
                    w.WriteLine("220 test");
                    string line;
                    bool data = false;
                    while ((line = r.ReadLine()) != null)
                    {
                        got.AppendLine(line);
                        if (data) { if (line == ".") { data = false; w.WriteLine("250 ok"); } continue; }
                        if (line.StartsWith("DATA")) { data = true; w.WriteLine("354 go"); }
                        else if (line.StartsWith("QUIT")) { w.WriteLine("221 bye"); break; }
                        else w.WriteLine("250 ok");
                    }
                }
            });
            t.Start();
            try
            {
                HorizonMainClass.AppConf.EmailSenderHost = "127.0.0.1";
                // Uses the port the listener got from binding to port 0, passed as a string
                // because EmailSenderPort is a string.
                HorizonMainClass.AppConf.EmailSenderPort = ((IPEndPoint)server.LocalEndpoint).Port.ToString();
                new EmailSender().SendEmailToTechSupport("Printer stops", false, new List<string> { file });
                t.Join(5000);
                // The mail lets go of its attachment: the next request rewrites the same file, as
                // the backup zip is rewritten.
                File.WriteAllText(file, "second");
            }
            finally
            {
                // Stopping the listener and deleting the attachment in finally leaves no port or
                // temp file behind when sending fails.
                server.Stop();
                File.Delete(file);
            }
            string mail = got.ToString();
            // The recipient comes from AppConf.SupportEmail rather than from the call. The subject
            // text must appear somewhere in the recorded conversation.
            Assert.Contains("RCPT TO:<" + HorizonMainClass.AppConf.SupportEmail + ">", mail);
            Assert.Contains("Printer stops", mail);
        }
    }
}
