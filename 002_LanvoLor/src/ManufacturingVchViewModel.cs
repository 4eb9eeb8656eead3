using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace LanvoLor
{
    /// <summary>
    /// One finished item of a manufacturing voucher. ItemsComposition holds its raw materials
    /// (GetRawMaterial / GetManufacturingVchItemCmpDet rows); their cost gives the landing cost.
    /// </summary>
    public class ManufacturingVchViewModel : VoucherItemsViewModel
    {
        public double SelRate { get; set; }
        public double SellingPrice { get; set; }
        public DataTable ItemsComposition = NewComposition();

        private static DataTable NewComposition()
        {
            DataTable Dt = new DataTable();
            Dt.Columns.Add("ItemId", typeof(int));
            Dt.Columns.Add("ProductCompositionId", typeof(int));
            Dt.Columns.Add("ComponentItemId", typeof(int));
            Dt.Columns.Add("ItemName", typeof(string));
            Dt.Columns.Add("Qty", typeof(decimal));
            Dt.Columns.Add("RawMaterialCost", typeof(decimal));
            return Dt;
        }

        /// <summary>
        /// The raw-material cost of the line spread over its base units. Example: materials costing
        /// 250 for 10 units give a landing cost of 25.
        /// </summary>
        public override void CalculateValues()
        {
            base.CalculateValues();
            if (ItemsComposition == null) return;
            double MaterialCost = ItemsComposition.AsEnumerable().Sum(r => Convert.ToDouble(r["RawMaterialCost"]));
            LandingCost = BaseUnitQty == 0 ? 0 : Math.Round(MaterialCost / BaseUnitQty, 2);
        }
    }

    public class ManufacturingVchItemsCollection : ObservableCollection<ManufacturingVchViewModel>
    {
    }
}
