// Shared plumbing of the local stand-in services in stubs/ (FieldMaxService, TouchBridgeService): HttpListener loop and DataSet store.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace StandIns
{
    public abstract class HttpStandIn
    {
        HttpListener listener;
        readonly string storeFile;

        /// <summary>
        /// What the service was sent and what it serves; read from and written back to storeFile when one is given.
        /// </summary>
        public readonly DataSet Store = new DataSet("Store");

        protected HttpStandIn(string storeFile)
        {
            this.storeFile = storeFile;
            if (storeFile != null && File.Exists(storeFile))
                Store.ReadXml(storeFile, XmlReadMode.ReadSchema);
        }

        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Start(int port)
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string reply;
                try
                {
                    reply = Answer(context.Request, body, context.Response);
                }
                catch (Exception ex)
                {
                    context.Response.StatusCode = 500;
                    reply = ex.Message;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        protected abstract string Answer(HttpListenerRequest request, string body, HttpListenerResponse response);

        /// <summary>
        /// The named table, created when missing, with the given text columns added where it lacks them.
        /// </summary>
        protected DataTable Table(string name, params string[] columns)
        {
            DataTable table = Store.Tables[name] ?? Store.Tables.Add(name);
            foreach (string column in columns.Where(c => !table.Columns.Contains(c)))
                table.Columns.Add(column);
            return table;
        }

        /// <summary>
        /// Keeps each object of a JSON array as one row of the table, with the tags added as columns.
        /// </summary>
        protected int Keep(string tableName, string json, Dictionary<string, string> tags)
        {
            List<Dictionary<string, object>> records = new JavaScriptSerializer().Deserialize<List<Dictionary<string, object>>>(json);
            foreach (Dictionary<string, object> record in records)
            {
                foreach (KeyValuePair<string, string> tag in tags)
                    record[tag.Key] = tag.Value;
                DataTable table = Table(tableName, record.Keys.ToArray());
                DataRow row = table.NewRow();
                foreach (KeyValuePair<string, object> field in record)
                    row[field.Key] = Convert.ToString(field.Value, CultureInfo.InvariantCulture);
                table.Rows.Add(row);
            }
            Save();
            return records.Count;
        }

        protected void Save()
        {
            if (storeFile != null)
                Store.WriteXml(storeFile, XmlWriteMode.WriteSchema);
        }

        /// <summary>
        /// Runs a stand-in from its command line until the process is stopped.
        /// </summary>
        protected static void Run(HttpStandIn service, int port)
        {
            service.Start(port);
            Console.WriteLine("Listening on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
