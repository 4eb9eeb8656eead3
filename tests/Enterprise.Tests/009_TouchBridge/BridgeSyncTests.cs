/*
 * Runs each Bridge call against a TouchBridgeStandIn service started on a free local port, then
 * checks what lands in the service's Store tables or comes back from them. xUnit builds a new
 * class instance per test, so each test gets its own running service and a Bridge that stays
 * logged out until LoggedIn is called. Upload tests send a one-row table whose cells name their
 * column index, so an expected "c9" shows which input column a stored field came from.
 */
using System;
using System.Data;
using System.Linq;
using TouchBridge;
using TouchBridgeService;
using Xunit;

namespace Enterprise.Tests.TouchBridgeSync
{
    /// <summary>
    /// Each call of Bridge against the TouchBridge stand-in, made as frmMobSync.UniflexSync makes it.
    /// </summary>
    public class BridgeSyncTests : IDisposable
    {
        /// <summary>
        /// The user, password and merchant here are the ones LoggedIn sends; the login test shows
        /// that a wrong password is refused.
        /// </summary>
        readonly TouchBridgeStandIn service = new TouchBridgeStandIn("rep1", "secret", "M01", null);
        readonly Bridge bridge = new Bridge();
        readonly string url;

        public BridgeSyncTests()
        {
            int port = TouchBridgeStandIn.FreePort();
            service.Start(port);
            // Bridge reaches the service only through this url, built from the port chosen at run
            // time.
            url = "http://127.0.0.1:" + port;
        }

        public void Dispose()
        {
            // Stopping here shuts down the service each test instance started.
            service.Stop();
        }

        /// <summary>
        /// Fails the test at once if login is refused, so the Sync tests never run against a
        /// logged-out bridge.
        /// </summary>
        Bridge LoggedIn()
        {
            Assert.True(bridge.Login("rep1", "secret", "M01", url));
            return bridge;
        }

        /// <summary>
        /// One row of the given width whose column i holds "c" + i.
        /// </summary>
        static DataTable OneRow(int width)
        {
            DataTable table = new DataTable("Upload");
            for (int i = 0; i < width; i++)
                table.Columns.Add("Col" + i);
            // For width 3 the single row holds c0, c1, c2.
            table.Rows.Add(Enumerable.Range(0, width).Select(i => (object)("c" + i)).ToArray());
            return table;
        }

        DataRow Kept(string table)
        {
            // Single fails unless the table holds exactly one row, so each upload must store
            // exactly one record.
            return service.Store.Tables[table].Rows.Cast<DataRow>().Single();
        }

        [Fact]
        public void Login_gives_a_token_only_for_the_right_password()
        {
            Assert.False(bridge.Login("rep1", "wrong", "M01", url));
            Assert.False(bridge.loggedin);
            Assert.True(bridge.Login("rep1", "secret", "M01", url));
            Assert.NotEqual("0", bridge.token);
        }

        [Fact]
        public void SyncProducts_sends_code_and_name()
        {
            // With ten columns, iCode comes from column 9 and iName from column 1, while merchant
            // comes from the login, not the row.
            Assert.Equal("1", LoggedIn().SyncProducts(OneRow(10)));
            Assert.Equal(new[] { "c9", "c1", "M01" }, new[] { "iCode", "iName", "merchant" }.Select(c => (string)Kept("items")[c]));
        }

        [Fact]
        public void SyncPrice_sends_the_average_price()
        {
            LoggedIn().SyncPrice(OneRow(5));
            Assert.Equal(new[] { "c0", "c3", "c4" }, new[] { "iCode", "avgPrice", "taxCat" }.Select(c => (string)Kept("price")[c]));
        }

        [Fact]
        public void SyncStock_sends_the_balance()
        {
            LoggedIn().SyncStock(OneRow(4));
            Assert.Equal(new[] { "c0", "c3" }, new[] { "iCode", "bal" }.Select(c => (string)Kept("stock")[c]));
        }

        [Fact]
        public void SyncCustomers_sends_id_and_name()
        {
            LoggedIn().SyncCustomers(OneRow(30));
            // active is "1" although no input cell holds that value.
            Assert.Equal(new[] { "c29", "c0", "c28", "1" }, new[] { "custID", "cName", "creditlimit", "active" }.Select(c => (string)Kept("customers")[c]));
        }

        [Fact]
        public void SyncOutstanding_sends_the_bills()
        {
            LoggedIn().SyncOutstanding(OneRow(5));
            // voucher comes from column 1 and custID from column 2, so column 0 is not sent.
            Assert.Equal(new[] { "c1", "c2", "c3" }, new[] { "voucher", "custID", "tAmt" }.Select(c => (string)Kept("outstanding")[c]));
        }

        [Fact]
        public void getorders_returns_the_merchant_orders()
        {
            // Only this row belongs to the logged-in merchant M01, so getorders must leave out the
            // M02 row.
            service.Store.Tables["orders"].Rows.Add("M01", "SHOP1", "SO-7", "03/07/2014", "P1", "2", "S1", "0");
            service.Store.Tables["orders"].Rows.Add("M02", "SHOP2", "SO-8", "03/07/2014", "P1", "1", "S1", "0");
            DataRow order = LoggedIn().getorders().Rows.Cast<DataRow>().Single();
            Assert.Equal("SO-7", order["SalesOrderNo"]);
            Assert.Equal("0", order["return"]);
        }

        [Fact]
        public void getpayments_returns_the_merchant_payments()
        {
            service.Store.Tables["payments"].Rows.Add("M01", "SHOP1", "CO-3", "03/07/2014", "120.75", "S1");
            DataRow payment = LoggedIn().getpayments().Rows.Cast<DataRow>().Single();
            Assert.Equal("CO-3", payment["CollectionNo"]);
            Assert.Equal("120.75", payment["Amount"]);
        }

        [Fact]
        public void cleardata_removes_the_merchant_data()
        {
            LoggedIn().SyncStock(OneRow(4));
            // cleardata returns "1" and empties the stock table that was filled just before.
            Assert.Equal("1", bridge.cleardata());
            Assert.Empty(service.Store.Tables["stock"].Rows);
        }
    }
}
