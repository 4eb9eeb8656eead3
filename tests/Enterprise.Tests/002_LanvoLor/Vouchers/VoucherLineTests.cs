/*
 * Checks the arithmetic of two voucher line view models. TaxConf supplies the configuration table.
 * Each test sets the rate inputs in order and reads back totals, tax, landing cost and the derived
 * selling prices, and the comments beside each case trace the expected numbers.
 */
using System.Data;
using LanvoLor;
using Xunit;

namespace Enterprise.Tests.Vouchers
{
    /// <summary>
    /// Line totals and taxes of the voucher item view models, with a tax setup of the shape the
    /// GetItemTaxConfiguration procedure returns: the five seed rows, then CGST and SGST at 9%.
    /// </summary>
    public class VoucherLineTests
    {
        /// <summary>
        /// Builds seven rows. The five seed rows have a formula that is only their own token, a 0%
        /// component and IsTax false. CGST and SGST then each take 9% of (rate × qty) − line
        /// discount, all of it assessable. The method is internal static so other test classes can
        /// reuse it.
        /// </summary>
        internal static DataTable TaxConf()
        {
            DataTable t = new DataTable();
            t.Columns.Add("TaxComponentSlNo", typeof(int));
            t.Columns.Add("ItemId", typeof(int));
            t.Columns.Add("ItemSlno", typeof(int));
            t.Columns.Add("TaxComponentId", typeof(int));
            t.Columns.Add("TaxComponentName", typeof(string));
            t.Columns.Add("TaxComponentHashString", typeof(string));
            t.Columns.Add("AssesableValueFormula", typeof(string));
            t.Columns.Add("AssesablePercentage", typeof(decimal));
            t.Columns.Add("ComponentPercentage", typeof(decimal));
            t.Columns.Add("AssesableAmount", typeof(decimal));
            t.Columns.Add("ComputedAmount", typeof(decimal));
            t.Columns.Add("IsTax", typeof(bool));
            string[] seeds = { "#MRP#", "#QTY#", "#INPUTRATE#", "#LINEDISCOUNTAMOUNT#", "#LINESCHEMEAMOUNT#" };
            for (int i = 0; i < seeds.Length; i++)
                t.Rows.Add(i + 1, 0, 0, i + 1, seeds[i].Trim('#'), seeds[i], seeds[i], 100m, 0m, 0m, 0m, false);
            t.Rows.Add(6, 0, 0, 6, "CGST", "#CGST#", "(#INPUTRATE#*#QTY#)-#LINEDISCOUNTAMOUNT#", 100m, 9m, 0m, 0m, true);
            t.Rows.Add(7, 0, 0, 7, "SGST", "#SGST#", "(#INPUTRATE#*#QTY#)-#LINEDISCOUNTAMOUNT#", 100m, 9m, 0m, 0m, true);
            return t;
        }

        [Fact]
        public void Purchase_line_keeps_free_qty_and_prices_from_landing_cost()
        {
            // SalesTaxConf gets the same 18% setup, which feeds the tax-inclusive selling rate.
            PurchaseItemsViewModel line = new PurchaseItemsViewModel { TaxConf = TaxConf(), SalesTaxConf = TaxConf(), MarginOnMrp = 10, SalesMargin = 20, NosPerOuter = 1, OuterPerCase = 1 };
            line.MRP = 150;
            // FQty is set before Qty and is asserted unchanged afterwards, which shows that
            // setting Qty does not clear the free quantity.
            line.FQty = 2;
            line.Qty = 10;
            line.InputRate = 100;

            Assert.Equal(2, line.FQty);
            // The assessable value is 100 × 10 − 0 = 1000. CGST 90 plus SGST 90 gives 180 tax and
            // a line total of 1180. Landing cost spreads that total over paid and free units: 1180
            // / 12 = 98.33.
            Assert.Equal(180, line.TaxTot, 2);
            Assert.Equal(1180, line.LineTotal, 2);
            Assert.Equal(98.33, line.LandingCost, 2);

            line.ComputeSellingRate();
            // From SalesMargin, 98.33 × 1.20 = 118. From MarginOnMrp on the MRP, 150 × 0.90 = 135.
            // With 18% tax, 118 × 1.18 = 139.24. The margin on the selling price is (118 − 98.33)
            // / 118 = 16.67%.
            Assert.Equal(118, line.SellinPriceOnLc, 2);
            Assert.Equal(135, line.SellinPriceOnMrp, 2);
            Assert.Equal(139.24, line.TaxInclSelRate, 2);
            Assert.Equal(16.67, line.CurrentMargin, 2);
            Assert.False(line.MarginMismatch);
        }

        [Fact]
        public void Manufactured_item_costs_its_raw_materials_per_unit()
        {
            ManufacturingVchViewModel line = new ManufacturingVchViewModel { NosPerOuter = 1, OuterPerCase = 1 };
            // The last values of the two rows, 100 and 150, add to 250, which spread over Qty 10
            // gives the landing cost of 25. ItemTotal, by contrast, is only InputRate × Qty = 400.
            line.ItemsComposition.Rows.Add(1, 1, 7, "Flour", 2m, 100m);
            line.ItemsComposition.Rows.Add(1, 2, 8, "Sugar", 3m, 150m);
            line.InputRate = 40;
            line.Qty = 10;

            Assert.Equal(400, line.ItemTotal);
            Assert.Equal(25, line.LandingCost, 2);
        }
    }
}
