/*
 * Flat model of one sales item line used for sync mapping. It holds the item and unit identity,
 * quantities at base, outer and case level, input, order and unit rates, line discount and scheme
 * values as percent and amount with their totals, taxable and tax amounts, line total,
 * selling-price, landing-cost and margin figures, batch and part-number switches, order and
 * delivery-note references, free and Rpl quantities, and batch details. No logic lives here;
 * whoever fills the object must keep these figures consistent.
 */
using LanvoLor;
using System.Security.Cryptography;

namespace LanvoLor
{
    /// <summary>
    /// cnsSyncMapVariablesSalesItemDetType Model definition
    /// </summary>
    public class cnsSyncMapVariablesSalesItemDetType
    {
        public int Slno { get; set; }
        public int ItemId { get; set; }
        public decimal MRP { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// Qty and BaseUnitQty are decimal, while OuterQty and CaseQty below are whole numbers.
        /// </summary>
        public decimal Qty { get; set; }
        public decimal InputRate { get; set; }
        public decimal LineDiscountPercent { get; set; }
        public decimal LineDiscountAmount { get; set; }
        public decimal BillCashDiscPerAmt { get; set; }
        public decimal LineSchemePercent { get; set; }
        public decimal LineSchemeAmount { get; set; }
        public decimal ItemTotal { get; set; }
        public decimal LineDiscountAmountTot { get; set; }
        public decimal LineSchemeAmountTot { get; set; }
        public decimal Taxable { get; set; }
        public decimal TaxTot { get; set; }
        public decimal LineTotal { get; set; }
        public decimal SellinPriceOnLc { get; set; }
        public decimal SellinPriceOnMrp { get; set; }
        public int ItemBaseUnitId { get; set; }
        public int ItemTaxConfId { get; set; }
        public decimal SalesMargin { get; set; }
        public decimal MarginOnMrp { get; set; }
        /// <summary>
        /// OuterPerCase and NosPerOuter are integers, so pack sizes hold whole counts only.
        /// </summary>
        public int OuterPerCase { get; set; }
        public int NosPerOuter { get; set; }
        public bool MaintainBatch { get; set; }
        public bool MaintainPartNo { get; set; }
        public bool MrpTax { get; set; }
        public bool MrpInclOfTax { get; set; }
        /// <summary>
        /// OrdSeries, OrdVno and OrdFinYear together name the order this line came from, alongside
        /// its order MRP, quantity and rate.
        /// </summary>
        public string OrdSeries { get; set; }
        public int OrdVno { get; set; }
        public int OrdFinYear { get; set; }
        public decimal OrderMrp { get; set; }
        public decimal OrderQty { get; set; }
        public decimal OrderRate { get; set; }
        public decimal OuterRate { get; set; }
        public decimal CaseRate { get; set; }
        public decimal BaseUnitRate { get; set; }
        public decimal BaseUnitQty { get; set; }
        public int OuterQty { get; set; }
        public int CaseQty { get; set; }
        public bool TaxableInclusiveOfScheme { get; set; }
        public bool MarginMismatch { get; set; }

        public decimal LandingCost { get; set; }

        public decimal FreeQty { get; set; }
        public decimal RplQty { get; set; }
        public string DelNoteVno { get; set; }

        public int BatchId { get; set; }

        public bool IsReverseCharge { get; set; }
        public string AddlDiscription { get; set; }
        public string ItemName { get; set; }
        public string Discription { get; set; }
        public string ItemBaseUnitName { get; set; }
        public string BatchNumber { get; set; }
        /// <summary>
        /// Manufacturing and expiry dates are kept as strings; nothing here parses or checks their
        /// format.
        /// </summary>
        public string ManufacturingDate { get; set; }
        public string ExpiryDate { get; set; }
    }
}
