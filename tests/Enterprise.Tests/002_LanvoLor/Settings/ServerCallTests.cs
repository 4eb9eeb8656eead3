/*
 * Runs two service clients against an HttpListener on a free loopback port. Serve starts the
 * listener and answers a set number of requests on a worker thread, choosing each reply from the
 * recorded request. It runs the client code, then waits and stops the listener before the test
 * reads what was recorded. The banking test makes RSA keys and a certificate so the request can be
 * decrypted and the reply encrypted as the service would.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LanvoLor;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;

namespace Enterprise.Tests.Settings
{
    /// <summary>
    /// The console web API and the connected-banking service, each replaced by a listener on
    /// 127.0.0.1 that the test starts and stops.
    /// </summary>
    [Collection("Settings")]
    public class ServerCallTests
    {
        /// <summary>
        /// One recorded request; the body is read in full before the reply function sees it, so
        /// replies can depend on it.
        /// </summary>
        class Seen
        {
            public string Method, Path, Query, Body;
            public Dictionary<string, string> Headers = new Dictionary<string, string>();
        }

        /// <summary>
        /// Serves the given replies in order, one per request, recording each request.
        /// </summary>
        static List<Seen> Serve(string prefix, Func<Seen, KeyValuePair<int, string>> reply, int count, Action run)
        {
            HttpListener server = new HttpListener();
            server.Prefixes.Add(prefix);
            // The listener is started before run is called, so the client's first request finds it
            // accepting.
            server.Start();
            List<Seen> seen = new List<Seen>();
            Thread t = new Thread(() =>
            {
                // Exactly count requests are served, one at a time in arrival order, so seen[0] is
                // the first call, seen[1] the second, and so on.
                for (int i = 0; i < count; i++)
                {
                    HttpListenerContext c = server.GetContext();
                    Seen s = new Seen { Method = c.Request.HttpMethod, Path = c.Request.Url.AbsolutePath, Query = c.Request.Url.Query };
                    foreach (string h in c.Request.Headers.AllKeys)
                        s.Headers[h] = c.Request.Headers[h];
                    using (StreamReader r = new StreamReader(c.Request.InputStream))
                        s.Body = r.ReadToEnd();
                    seen.Add(s);
                    KeyValuePair<int, string> answer = reply(s);
                    byte[] bytes = Encoding.UTF8.GetBytes(answer.Value);
                    c.Response.StatusCode = answer.Key;
                    c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    c.Response.Close();
                }
            });
            t.Start();
            try
            {
                run();
                // The bounded join keeps a client that sends fewer requests than expected from
                // hanging the test; stopping in finally frees the port.
                t.Join(10000);
            }
            finally
            {
                server.Stop();
            }
            return seen;
        }

        static string Prefix()
        {
            // Port 0 lets the system choose a free port; it is released at once so HttpListener
            // can bind it.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        [Fact]
        public void Console_calls_carry_the_book_headers_and_a_refusal_or_server_error_throws()
        {
            string prefix = Prefix();
            HorizonMainClass.SftInfo.RemoteResourceURL = prefix.TrimEnd('/');
            HorizonMainClass.SftInfo.ConnectionTimeout = 10000;
            HorizonMainClass.UserInfo.UserId = 7;
            DataTable rules = null;
            Exception refused = null, failed = null;
            string tableSaved = null;

            // Replies go by path suffix: a JSON array of sync rules, "0" for the registration, "1"
            // for the table save, and a 500 with a body for anything else, which the upload
            // reaches. Four calls make four requests.
            List<Seen> seen = Serve(prefix, s =>
                s.Path.EndsWith("cnsGetSyncRuleforSync") ? new KeyValuePair<int, string>(200, "[{\"RegistrationId\":5,\"SyncRuleName\":\"ITEMSYNCRULE\",\"Download\":true,\"Upload\":false}]")
                : s.Path.EndsWith("cnsSaveRegistration") ? new KeyValuePair<int, string>(200, "\"0\"")
                : s.Path.EndsWith("cnsSaveTable") ? new KeyValuePair<int, string>(200, "\"1\"")
                : new KeyValuePair<int, string>(500, "##Rule missing"), 4, () =>
            {
                ConsoleSync sync = new ConsoleSync("CNSDB");
                rules = sync.cnsGetSyncRuleforSync("a@b.example");
                // A registration answered with "0" is expected to throw with that reply as its
                // message.
                refused = Record.Exception(() => sync.ConsoleRegister(new ConsoleRegistration { Email = "a@b.example", SaveMode = "SAVE", FirmName = "Café Noël" }));
                // The 500 reply's body is expected to become the exception message unchanged.
                failed = Record.Exception(() => sync.ConsoleUploadMasterSecondaryInfo(new cnsSave_Master("SERVER", "cnsSave_UserRights", "dbo.cnsUploadMastersType_UserRights", new DataTable())));
                // Accented text goes out as UTF-8, counted in the same bytes that are written.
                tableSaved = new WebApiHandler("CNSDB", 7, "PC1").SaveDataTableService("Müller", "cnsSaveTable");
            });

            // The base URL was set without its trailing slash and the path begins with one. The
            // e-mail goes as the EmailId query of a GET, and the data store name goes in the
            // DataStore header.
            Assert.Equal("GET /FetchData/cnsGetSyncRuleforSync ?EmailId=a@b.example", seen[0].Method + " " + seen[0].Path + " " + seen[0].Query);
            Assert.Equal("CNSDB", seen[0].Headers["DataStore"]);
            Assert.True(seen[0].Headers.ContainsKey("RequestVersion"));
            Assert.Equal("ITEMSYNCRULE", rules.Rows[0]["SyncRuleName"]);
            Assert.Equal(true, rules.Rows[0]["Download"]);

            Assert.Equal("POST /SaveData/cnsSaveRegistration", seen[1].Method + " " + seen[1].Path);
            // The UserId header carries UserInfo.UserId, set to 7 above.
            Assert.Equal("7", seen[1].Headers["UserId"]);
            Assert.Contains("\"Email\":\"a@b.example\"", seen[1].Body);
            Assert.Contains("\"FirmName\":\"Café Noël\"", seen[1].Body);
            Assert.Equal("0", refused.Message);

            Assert.Equal("##Rule missing", failed.Message);

            Assert.Equal("\"1\"", tableSaved);
            Assert.Equal("\"Müller\"", seen[3].Body);

            // Nothing listens on a fresh free port: the refused connection itself reaches the caller.
            HorizonMainClass.SftInfo.RemoteResourceURL = Prefix().TrimEnd('/');
            // Only the exception's type is checked, not its message.
            Assert.IsType<WebException>(Record.Exception(() => new ConsoleSync("CNSDB").ConsoleRegister(new ConsoleRegistration { Email = "a@b.example", SaveMode = "SAVE" })));
        }

        static AsymmetricCipherKeyPair KeyPair()
        {
            RsaKeyPairGenerator g = new RsaKeyPairGenerator();
            // 1024-bit keys give 128-byte blocks, and PKCS#1 v1.5 padding takes 11 of them, so the
            // single block Rsa processes holds at most 117 bytes of request or reply.
            g.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            return g.GenerateKeyPair();
        }

        static byte[] Rsa(bool encrypt, AsymmetricKeyParameter key, byte[] data)
        {
            Pkcs1Encoding e = new Pkcs1Encoding(new RsaEngine());
            e.Init(encrypt, key);
            return e.ProcessBlock(data, 0, data.Length);
        }

        [Fact]
        public void Banking_request_is_encrypted_for_the_service_and_its_encrypted_reply_read_back()
        {
            string dir = Path.Combine(Path.GetTempPath(), "banking-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            // service plays the bank: its public key goes in the certificate the request is
            // encrypted to. client is the program's key pair: its public half encrypts the reply,
            // and its private half is expected to decrypt it.
            AsymmetricCipherKeyPair service = KeyPair(), client = KeyPair();
            X509V3CertificateGenerator cert = new X509V3CertificateGenerator();
            cert.SetSerialNumber(BigInteger.One);
            cert.SetIssuerDN(new X509Name("CN=bank"));
            cert.SetSubjectDN(new X509Name("CN=bank"));
            cert.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            cert.SetNotAfter(DateTime.UtcNow.AddDays(1));
            cert.SetPublicKey(service.Public);
            byte[] der = cert.Generate(new Asn1SignatureFactory("SHA256WITHRSA", service.Private)).GetEncoded();
            // The certificate goes as PEM text to comout.dll and the client key pair to comin.dll;
            // with AppPath set to dir, the banking class is expected to read both there.
            File.WriteAllText(dir + "comout.dll", "-----BEGIN CERTIFICATE-----\n" + Convert.ToBase64String(der) + "\n-----END CERTIFICATE-----\n");
            using (StreamWriter w = new StreamWriter(dir + "comin.dll"))
                new PemWriter(w).WriteObject(client);

            string prefix = Prefix();
            HorizonMainClass.SftInfo.AppPath = dir;
            HorizonMainClass.SftInfo.VASUrl = prefix.TrimEnd('/');
            string received = null, reply = null;
            List<Seen> seen = Serve(prefix, s =>
            {
                // The body is a JSON-quoted Base64 string; dropping the quotes and decrypting with
                // the service's private key gives the request JSON.
                received = Encoding.UTF8.GetString(Rsa(false, service.Private, Convert.FromBase64String(s.Body.Trim('"'))));
                return new KeyValuePair<int, string>(200, Convert.ToBase64String(Rsa(true, client.Public, Encoding.UTF8.GetBytes("{\"UNIQUEID\":\"U-1\"}"))));
            }, 1, () =>
            {
                reply = new HVASConnectedBanking().PostRequestToVAS(new OTPGENERATION { AGGRID = "AG", CORPID = "CP", USERID = "US", URN = "9847011111" }, "ConnectedBanking/GenrateOTP");
            });

            // The route given to PostRequestToVAS follows VASUrl, which was set without a trailing
            // slash.
            Assert.Equal("/ConnectedBanking/GenrateOTP", seen[0].Path);
            Assert.Contains("\"URN\":\"9847011111\"", received);
            // The reply comes back decrypted, as the JSON the handler encrypted.
            Assert.Equal("{\"UNIQUEID\":\"U-1\"}", reply);
        }
    }
}
