/*
 * Calls two private SalesImportExport methods by reflection on one account-head table.
 * UpdateDiscAftTaxAmt puts the after-tax discount on its named row, and its result goes straight
 * into ComputeSubLedgerValues, which fills the surcharge rows. The test then reads every Amount
 * back from the table.
 */
using System.Data;
using System.Reflection;
using HorizonDataExchange;
using Xunit;

namespace Enterprise.Tests.Import
{
    /// <summary>
    /// The screen account heads the import adds to each bill's ledger total.
    /// </summary>
    public class SalesTotalsTests
    {
        static object Call(string name, params object[] args)
        {
            // Uses a new SalesImportExport for each call, so only the table carries results from
            // one call to the next.
            return typeof(SalesImportExport).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new SalesImportExport(), args);
        }

        [Fact]
        public void Account_heads_take_the_after_tax_discount_and_chained_surcharges()
        {
            DataTable heads = new DataTable();
            heads.Columns.Add("LedgerId", typeof(int));
            heads.Columns.Add("LedgerName", typeof(string));
            heads.Columns.Add("Amount", typeof(decimal));
            heads.Columns.Add("IsSurcharge", typeof(bool));
            heads.Columns.Add("SurchargeParentLedger", typeof(int));
            heads.Columns.Add("SurchargePercent", typeof(decimal));
            heads.Rows.Add(20, "Disc AftTax Paid", 0m, false, 0, 0m);
            heads.Rows.Add(21, "Freight", 200m, false, 0, 0m);
            // Surcharge rows point at a parent LedgerId: 22 takes 5% of freight row 21, and 23
            // takes 2.5% of row 22.
            heads.Rows.Add(22, "Freight Cess", 0m, true, 21, 5m);
            heads.Rows.Add(23, "Cess Surcharge", 0m, true, 22, 2.5m);

            Call("ComputeSubLedgerValues", Call("UpdateDiscAftTaxAmt", heads, 1.5, "Disc AftTax Paid"));

            // The discount row gets 1.5, 5% of 200 = 10, and 2.5% of that 10 = 0.25. Each
            // surcharge is therefore computed from its parent's computed amount.
            Assert.Equal(new object[] { 1.5m, 200m, 10m, 0.25m }, new[] { heads.Rows[0]["Amount"], heads.Rows[1]["Amount"], heads.Rows[2]["Amount"], heads.Rows[3]["Amount"] });
        }
    }
}
