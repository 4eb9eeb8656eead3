/*
 * Runs each upload and download of the FieldMax connector against a FieldMaxStandIn that the class
 * starts on a free local port and stops in Dispose. xUnit makes a new instance of the class for
 * every test, so each test gets a fresh service and store. Upload tests pass in a one-row table
 * whose cells name their own columns, then read the single row the service kept. Download tests
 * put rows into the store directly and read what the connector returns.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using FieldMaxHorizonConnector;
using FieldMaxService;
using Xunit;

namespace Enterprise.Tests.FieldMaxConnector
{
    /// <summary>
    /// Each sync of the connector against the FieldMax stand-in, called as frmMobSync.FieldMaxSync calls it.
    /// </summary>
    public class FieldMaxSyncTests : IDisposable
    {
        const string Cust = "CUST1", Lic = "LIC1", Dist = "North";
        readonly FieldMaxStandIn service = new FieldMaxStandIn(null);
        readonly string url;

        public FieldMaxSyncTests()
        {
            int port = FieldMaxStandIn.FreePort();
            service.Start(port);
            url = "http://127.0.0.1:" + port + "/FieldMaxService.asmx";
        }

        public void Dispose()
        {
            service.Stop();
        }

        /// <summary>
        /// One row whose every column holds "v" + its column name.
        /// </summary>
        static DataTable OneRow(string columns)
        {
            DataTable table = new DataTable("Upload");
            foreach (string column in columns.Split(' '))
                table.Columns.Add(column);
            // Each value is "v" plus its column name. "vRate" in the stored Rate field shows a
            // straight copy, while a stored field with another name holding it, such as
            // StockQuantity holding "vStockBalance", shows a mapping.
            table.Rows.Add(table.Columns.Cast<DataColumn>().Select(c => (object)("v" + c.ColumnName)).ToArray());
            return table;
        }

        DataRow Kept(string table)
        {
            // Single throws when the table has no row or more than one, so every caller also
            // checks that the sync sent exactly one row.
            return service.Store.Tables[table].Rows.Cast<DataRow>().Single();
        }

        /// <summary>
        /// ProductColumns leaves out MinimumOrderQuantity. GetProducts_sends_the_products adds it,
        /// and the missing-column test relies on its absence.
        /// </summary>
        const string ShopColumns = "Name ShortName Address ShopType ShopClass Location District City State Country Continent Distributor CustomerGroup ContactPerson ContactNo MobileNo Email PINCode TINNo CSTNo ThirdPartyShopCode Route Beat SalesPerson PriceType";
        const string ProductColumns = "ProductCode ProductName Description BaseUnit SalesUnit OneSalesUnit NoofBaseUnit ProdCategory ProdClassification ThirdPartyProductCode ReorderLevel TriggerLevel";

        [Fact]
        public void GetCustomers_sends_the_shops()
        {
            new SyncCustomers().GetCustomers(OneRow(ShopColumns), Cust, Lic, Dist, url);
            DataRow shop = Kept("Shop");
            // Customer, License and DistributorName come from the call's arguments, not the table.
            // Actual is "False" after an upload, and GetSyncAllMasterData below turns it to
            // "True".
            Assert.Equal(new[] { "vName", "vThirdPartyShopCode", "vPriceType", "vDistributor", Cust, Lic, Dist, "False" },
                new[] { "Name", "ThirdPartyShopCode", "PriceType", "Distributor", "Customer", "License", "DistributorName", "Actual" }.Select(c => (string)shop[c]));
        }

        [Fact]
        public void GetProducts_sends_the_products()
        {
            new SyncProduct().GetProducts(OneRow(ProductColumns + " MinimumOrderQuantity"), Cust, Lic, Dist, url);
            Assert.Equal("vProductCode", Kept("Product")["ProductCode"]);
            Assert.Equal("vMinimumOrderQuantity", Kept("Product")["MinimumOrderQuantity"]);
        }

        [Fact]
        public void GetStock_sends_the_balance_as_quantity()
        {
            new SyncStcok().GetStock(OneRow("ThirdPartyProductCode StoreCode UnitName StockBalance StockDate"), Cust, Lic, url);
            Assert.Equal("vStockBalance", Kept("Stock")["StockQuantity"]);
            Assert.Equal("vThirdPartyProductCode", Kept("Stock")["ThirdPartyProductCode"]);
        }

        [Fact]
        public void GetProductPrices_sends_the_prices()
        {
            new SyncProductPrice().GetProductPrices(OneRow("ThirdPartyProductCode PriceType PriceDate Rate Tax UnitDescription"), Cust, Lic, url);
            Assert.Equal("vRate", Kept("ProductPrice")["Rate"]);
            Assert.Equal("vTax", Kept("ProductPrice")["Tax"]);
        }

        [Fact]
        public void GetOSR_sends_the_bills()
        {
            new SyncOSR().GetOSR(OneRow("BillDate BillNo ThirdPartyShopCode Amount DueDate Days"), Cust, Lic, Dist, url);
            Assert.Equal("vBillNo", Kept("OSR")["BillNo"]);
            Assert.Equal(Dist, Kept("OSR")["DistributorName"]);
        }

        [Fact]
        public void GetSyncAllMasterData_moves_the_staged_masters_to_actual()
        {
            new SyncCustomers().GetCustomers(OneRow(ShopColumns), Cust, Lic, Dist, url);
            // The master sync needs the staged Shop row from the upload before it. Without that
            // row, Kept("Shop") would throw.
            new SyncHorizonToFieldMax().GetSyncAllMasterData(Cust, Lic, Dist, url);
            Assert.Equal("True", Kept("Shop")["Actual"]);
        }

        [Fact]
        public void GetOrders_returns_the_orders_of_this_customer()
        {
            service.Store.Tables["Orders"].Rows.Add(Cust, Lic, "SHOP1", "SO-7", new DateTime(2014, 3, 7), "P1", 2.5m, "S1");
            service.Store.Tables["Orders"].Rows.Add("OTHER", Lic, "SHOP2", "SO-8", new DateTime(2014, 3, 7), "P1", 1m, "S1");
            DataRow order = new Order().GetOrders(Cust, Lic, url).Rows.Cast<DataRow>().Single();
            Assert.Equal("SO-7", order["SalesOrderNo"]);
            // Assert.Equal compares boxed objects here, so Quantity must come back as a decimal
            // and OrderDate as a DateTime, not as text.
            Assert.Equal(2.5m, order["Quantity"]);
            Assert.Equal(new DateTime(2014, 3, 7), order["OrderDate"]);
        }

        [Fact]
        public void GetPayments_returns_the_payments_of_this_customer()
        {
            service.Store.Tables["Payments"].Rows.Add(Cust, Lic, "SHOP1", "CO-3", new DateTime(2014, 3, 7), 120.75m, "S1", "CHQ9");
            DataRow payment = new Payment().GetPayments(Cust, Lic, url).Rows.Cast<DataRow>().Single();
            Assert.Equal("CO-3", payment["CollectionNo"]);
            Assert.Equal(120.75m, payment["Amount"]);
            Assert.Equal("CHQ9", payment["InstrumentNo"]);
        }

        [Fact]
        public void A_missing_column_is_logged_and_nothing_is_sent()
        {
            // On Windows C:\Syterel\FieldMax is a nested folder; made here so the log can be written under MONO_IOMAP too.
            Directory.CreateDirectory("C:/Syterel/FieldMax");
            // This table has no MinimumOrderQuantity column, so GetProducts fails when it reads
            // that column. The unique table name lets the log check match only this run's entry.
            DataTable products = OneRow(ProductColumns);
            products.TableName = "Upload" + Guid.NewGuid().ToString("N");
            new SyncProduct().GetProducts(products, Cust, Lic, Dist, url);
            Assert.Null(service.Store.Tables["Product"]);
            // The expected text is the ArgumentException message a DataRow gives for an unknown
            // column name. A missing Product table above shows that nothing was sent.
            Assert.Contains("'MinimumOrderQuantity' does not belong to table " + products.TableName, ReadLog());
        }

        /// <summary>
        /// Mono writes the log under the literal Windows name, or under MONO_IOMAP into the nested folders.
        /// </summary>
        static string ReadLog()
        {
            return string.Concat(new[] { "C:\\Syterel\\FieldMax\\ActivityLog.txt", "C:/Syterel/FieldMax/ActivityLog.txt" }.Where(File.Exists).Select(File.ReadAllText));
        }
    }
}
