// Local stand-in for the FieldMax SOAP web service that FieldMaxHorizonConnector calls (SOAP 1.1 over HttpListener).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using StandIns;

namespace FieldMaxService
{
    public class FieldMaxStandIn : HttpStandIn
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly string[] Masters = { "Shop", "Product", "Stock", "ProductPrice", "OSR" };

        public FieldMaxStandIn(string storeFile) : base(storeFile)
        {
            if (Store.Tables["Orders"] != null)
                return;
            DataTable orders = Table("Orders", "Customer", "License", "CustomerCode", "SalesOrderNo");
            orders.Columns.Add("OrderDate", typeof(DateTime));
            orders.Columns.Add("ProductCode");
            orders.Columns.Add("Quantity", typeof(decimal));
            orders.Columns.Add("SalesmanCode");
            DataTable payments = Table("Payments", "Customer", "License", "CustomerCode", "CollectionNo");
            payments.Columns.Add("CollectionDate", typeof(DateTime));
            payments.Columns.Add("Amount", typeof(decimal));
            Table("Payments", "SalesmanCode", "InstrumentNo");
        }

        static void Main(string[] args)
        {
            Run(new FieldMaxStandIn(args.Length > 1 ? args[1] : null), int.Parse(args[0]));
        }

        protected override string Answer(HttpListenerRequest request, string body, HttpListenerResponse response)
        {
            XElement call = XDocument.Parse(body).Root.Element(Soap + "Body").Elements().First();
            Func<string, string> arg = name => (string)call.Element(call.Name.Namespace + name);
            Dictionary<string, string> tags = new Dictionary<string, string> { { "Customer", arg("Customer") }, { "License", arg("License") }, { "Actual", "False" } };
            if (arg("DistributorName") != null)
                tags["DistributorName"] = arg("DistributorName");
            object result = null;
            switch (call.Name.LocalName)
            {
                case "GetHorizonShopMaster": Keep("Shop", arg("shops"), tags); break;
                case "GetHorizonProductMaster": Keep("Product", arg("jsonProducts"), tags); break;
                case "GetHorizonStockMaster": Keep("Stock", arg("StockDs"), tags); break;
                case "GetHorizonProductPriceMaster": Keep("ProductPrice", arg("ProductPriceDs"), tags); break;
                case "GetHorizonOSRMaster": Keep("OSR", arg("OSRDs"), tags); break;
                case "GetHorizonMoveToActual": MoveToActual(arg("Customer"), arg("License")); break;
                case "GetOrders": result = TableXml("Orders", arg("customerCode"), arg("licenceCode")); break;
                case "GetPayments": result = TableXml("Payments", arg("customerCode"), arg("licenceCode")); break;
                default: throw new NotSupportedException("Operation not served: " + call.Name.LocalName);
            }
            XElement reply = new XElement(call.Name + "Response");
            if (result != null)
                reply.Add(new XElement(call.Name + "Result", result));
            response.ContentType = "text/xml; charset=utf-8";
            return new XDocument(new XElement(Soap + "Envelope", new XElement(Soap + "Body", reply))).ToString();
        }

        /// <summary>
        /// The staged master rows of this customer and licence become the actual data.
        /// </summary>
        void MoveToActual(string customer, string license)
        {
            foreach (DataTable table in Masters.Select(m => Store.Tables[m]).Where(t => t != null))
                foreach (DataRow row in table.Rows)
                    if ((string)row["Customer"] == customer && (string)row["License"] == license)
                        row["Actual"] = "True";
            Save();
        }

        /// <summary>
        /// The rows of this customer and licence as a serialized DataTable (schema and diffgram).
        /// </summary>
        IEnumerable<XElement> TableXml(string name, string customer, string license)
        {
            DataTable rows = Store.Tables[name].Clone();
            foreach (DataRow row in Store.Tables[name].Rows)
                if ((string)row["Customer"] == customer && (string)row["License"] == license)
                    rows.ImportRow(row);
            rows.Columns.Remove("Customer");
            rows.Columns.Remove("License");
            rows.AcceptChanges();
            XDocument doc = new XDocument();
            using (XmlWriter writer = doc.CreateWriter())
            {
                writer.WriteStartElement("Result");
                rows.WriteXmlSchema(writer);
                rows.WriteXml(writer, XmlWriteMode.DiffGram);
                writer.WriteEndElement();
            }
            return doc.Root.Elements();
        }
    }
}
