using System;
using System.Collections.ObjectModel;

namespace LanvoLor
{
    /// <summary>
    /// One line of a purchase, goods receipt or purchase order.
    /// </summary>
    public class PurchaseItemsViewModel : VoucherItemsViewModel
    {
        public bool AgainstGRN { get; set; }
        public long GRNId { get; set; }
        public string GRNVno { get; set; }
        /// <summary>
        /// Marks a line loaded from a stored voucher rather than typed in.
        /// </summary>
        public bool EditFlg { get; set; }
        public bool IsRawMaterial { get; set; }

        /// <summary>
        /// After the line figures, the landing cost of one base unit: the net value plus additional
        /// costs spread over the paid, free and replacement quantities. Net is before tax when
        /// LANDINGCOSTEXCLUSIVEOFTAX is set. Example: 10 paid + 2 free at a net 960 gives 80.
        /// </summary>
        public override void CalculateValues()
        {
            base.CalculateValues();
            double Net = HorizonMainClass.CompanyConfig.LANDINGCOSTEXCLUSIVEOFTAX ? Taxable - LineSchemeAmountTot : LineTotal;
            double Units = BaseUnitQty + (Qty == 0 ? 0 : (FQty + RplQty) * BaseUnitQty / Qty);
            LandingCost = Units == 0 ? 0 : Math.Round((Net + AdditionalCosts) / Units, 2);
        }

        /// <summary>
        /// The selling rate with the item's sales taxes (SalesTaxConf) on one unit.
        /// </summary>
        public double TaxInclSelRate
        {
            get { return Math.Round(SellinPriceOnLc + ComputeTaxes(SalesTaxConf, MRP, 1, SellinPriceOnLc, 0, 0), 2); }
        }

        /// <summary>
        /// Prices the line from its landing cost: SellinPriceOnLc adds SalesMargin to the landing
        /// cost, SellinPriceOnMrp takes MarginOnMrp off the MRP. Example: landing cost 80 with a 25%
        /// margin gives 100; MRP 120 with a 10% margin on MRP gives 108.
        /// </summary>
        public void ComputeSellingRate()
        {
            SellinPriceOnLc = Math.Round(LandingCost * (100 + SalesMargin) / 100, 2);
            SellinPriceOnMrp = Math.Round(MRP * (100 - MarginOnMrp) / 100, 2);
        }
    }

    public class PurchaseItemsCollection : ObservableCollection<PurchaseItemsViewModel>
    {
    }
}
