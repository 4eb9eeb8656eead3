// Local stand-in for the JSON service (api.php) that TouchBridge's Bridge posts to.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Web.Script.Serialization;
using StandIns;

namespace TouchBridgeService
{
    public class TouchBridgeStandIn : HttpStandIn
    {
        static readonly string[] Uploads = { "items", "price", "stock", "customers", "outstanding" };
        readonly string user, password, merchant;
        readonly HashSet<string> tokens = new HashSet<string>();

        public TouchBridgeStandIn(string user, string password, string merchant, string storeFile) : base(storeFile)
        {
            this.user = user;
            this.password = password;
            this.merchant = merchant;
            Table("orders", "merchant", "CustomerCode", "SalesOrderNo", "OrderDate", "ProductCode", "Quantity", "SalesmanCode", "return");
            Table("payments", "merchant", "CustomerCode", "CollectionNo", "CollectionDate", "Amount", "SalesmanCode");
        }

        static void Main(string[] args)
        {
            Run(new TouchBridgeStandIn(args[1], args[2], args[3], args.Length > 4 ? args[4] : null), int.Parse(args[0]));
        }

        protected override string Answer(HttpListenerRequest request, string body, HttpListenerResponse response)
        {
            string type = request.QueryString["type"];
            if (type == "login")
            {
                Dictionary<string, object> login = new JavaScriptSerializer().Deserialize<List<Dictionary<string, object>>>(body)[0];
                if ((string)login["uname"] != user || (string)login["password"] != password || (string)login["merchant"] != merchant)
                    return "0";
                string token = Guid.NewGuid().ToString("N");
                tokens.Add(token);
                return token;
            }
            if (!tokens.Contains(request.QueryString["token"]))
                return "0";
            if (Uploads.Contains(type))
                return Keep(type, body, new Dictionary<string, string>()).ToString();
            if (type == "getorders")
                return Rows("orders");
            if (type == "getpayments")
                return Rows("payments");
            if (type == "clear")
                return Clear().ToString();
            throw new NotSupportedException("Unknown type: " + type);
        }

        /// <summary>
        /// This merchant's rows as a JSON array of objects, every field as text.
        /// </summary>
        string Rows(string table)
        {
            DataTable rows = Store.Tables[table];
            return new JavaScriptSerializer().Serialize(rows.Rows.Cast<DataRow>()
                .Where(r => (string)r["merchant"] == merchant)
                .Select(r => rows.Columns.Cast<DataColumn>().Where(c => c.ColumnName != "merchant").ToDictionary(c => c.ColumnName, c => r[c] as string)));
        }

        /// <summary>
        /// Removes every row of this merchant from the store.
        /// </summary>
        int Clear()
        {
            int removed = 0;
            foreach (DataTable table in Store.Tables)
                foreach (DataRow row in table.Rows.Cast<DataRow>().Where(r => (string)r["merchant"] == merchant).ToList())
                {
                    table.Rows.Remove(row);
                    removed++;
                }
            Save();
            return removed;
        }
    }
}
