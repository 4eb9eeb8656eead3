/*
 * Builds each view model with the rights string FULLRIGHTS, sets properties as a screen would, and
 * reads back the validation flag, the detail tables made for saving and the grid collections.
 */
using System.Collections.ObjectModel;
using LanvoLor;
using Xunit;

namespace Enterprise.Tests.Masters
{
    /// <summary>
    /// Rules of the master screens' view models that hold without a database: what an item save
    /// sends, the bulk-edit filter, and the tax configuration grids.
    /// </summary>
    public class MasterRulesTests
    {
        [Fact]
        public void Item_save_needs_a_name_and_sends_only_stocked_and_priced_lines()
        {
            ItemsViewModel item = new ItemsViewModel("FULLRIGHTS", true);
            item.ItemName = "";
            Assert.False(item.DataValidated);
            item.ItemName = "Soap";
            Assert.True(item.DataValidated);

            // Only the second opening line has a quantity, and only the second price line has
            // rates. So each detail table below should hold one row, taken from that second line,
            // with BatchCode stored as BatchName.
            item.ItemOpening = new ObservableCollection<OpeningStock> { new OpeningStock { Mrp = 20 }, new OpeningStock { Mrp = 20, Qty = 5, BatchCode = "B1" } };
            item.ItemPriceList = new ObservableCollection<PriceList> { new PriceList { PriceListId = 1 }, new PriceList { PriceListId = 2, Mrp = 20, SelRate = 18 } };

            var opening = item.ItemOpeningDet;
            Assert.Single(opening.Rows);
            // 5.0 and 18.0 are doubles because Assert.Equal compares boxed objects here, and a
            // boxed int 5 would not equal a double column value.
            Assert.Equal(5.0, opening.Rows[0]["Qty"]);
            Assert.Equal("B1", opening.Rows[0]["BatchName"]);
            var prices = item.ItemPriceListDet;
            Assert.Single(prices.Rows);
            Assert.Equal(2, prices.Rows[0]["PriceListId"]);
            Assert.Equal(18.0, prices.Rows[0]["SelRate"]);
        }

        [Fact]
        public void Bulk_edit_filters_by_one_list_at_a_time()
        {
            ItemsMultipleEdit edit = new ItemsMultipleEdit("FULLRIGHTS");
            edit.ItemCategoryId = 3;
            edit.TaxGroupId = 7;
            // Setting TaxGroupId cleared the earlier ItemCategoryId from 3 to 0, and setting
            // ItemGroupId then clears TaxGroupId. Only the filter set last keeps its value.
            Assert.Equal(0, edit.ItemCategoryId);
            Assert.Equal(7, edit.TaxGroupId);
            edit.ItemGroupId = 2;
            Assert.Equal(0, edit.TaxGroupId);
            Assert.Equal(2, edit.ItemGroupId);
        }

        [Fact]
        public void Tax_configuration_lines_go_to_their_grid_and_all_are_saved()
        {
            TaxConfigurationViewModel conf = new TaxConfigurationViewModel("FULLRIGHTS");
            Assert.Equal("SAVE", conf.SaveMode);
            // DetailList picks the grid from the transaction type and the inter-state flag. ("P",
            // true) gives PurchaseInterStateDetails, ("C", false) gives CreditNoteLocalDetails and
            // ("S", false) gives SalesLocalDetails. TaxConfDet then holds one row per line across
            // all grids, three here.
            conf.DetailList("P", true).Add(new TaxConfigurationDetailViewModel { TransactionType = "P", IsInterState = true, TaxComponentId = 8 });
            conf.DetailList("C", false).Add(new TaxConfigurationDetailViewModel { TransactionType = "C", TaxComponentId = 6 });
            conf.DetailList("S", false).Add(new TaxConfigurationDetailViewModel { TransactionType = "S", TaxComponentId = 6 });

            Assert.Single(conf.PurchaseInterStateDetails);
            Assert.Single(conf.CreditNoteLocalDetails);
            Assert.Single(conf.SalesLocalDetails);
            Assert.Empty(conf.PurchaseLocalDetails);
            Assert.Equal(3, conf.TaxConfDet.Rows.Count);

            conf.TaxConfigurationName = " ";
            Assert.False(conf.DataValidated);
        }
    }
}
