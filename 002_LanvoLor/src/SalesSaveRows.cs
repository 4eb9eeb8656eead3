/*
 * Three plain row types hold a bill for saving: one per line, one per tax component of a line and
 * one per account row. Each type has only settable properties and a positional constructor. The
 * constructor copies every argument into the property of the same name, in declaration order, with
 * no checks, defaults or conversions, so nulls and negative amounts pass through as given.
 */
namespace LanvoLor
{
    /// <summary>
    /// One bill line as saved (@ItemDet of SaveSales); the columns follow the table type's order.
    /// </summary>
    public class SalesItemsInfo
    {
        public int Slno { get; set; }
        public int ItemId { get; set; }
        public double MRP { get; set; }
        /// <summary>
        /// The unit the quantity was entered in; loaded order lines offer the item's base unit,
        /// OUTER or CASES.
        /// </summary>
        public string Unit { get; set; }
        public double Qty { get; set; }
        public double InputRate { get; set; }
        public double LineDiscountPercent { get; set; }
        public double LineDiscountAmount { get; set; }
        /// <summary>
        /// An integer count, unlike the double quantities around it; the sales order's line table
        /// built in GetItemDet has no such column.
        /// </summary>
        public int LineSchemeQty { get; set; }
        public double LineSchemePercent { get; set; }
        public double LineSchemeAmount { get; set; }
        public double ItemTotal { get; set; }
        public double LineDiscountAmountTot { get; set; }
        public double LineSchemeAmountTot { get; set; }
        public double Taxable { get; set; }
        public double TaxTot { get; set; }
        public double LineTotal { get; set; }
        /// <summary>
        /// These pair with SalesMargin and MarginOnMrp below, the percentages that
        /// PurchaseItemsViewModel.ComputeSellingRate works these two selling prices from.
        /// </summary>
        public double SellinPriceOnLc { get; set; }
        public double SellinPriceOnMrp { get; set; }
        public int ItemBaseUnitId { get; set; }
        public int ItemTaxConfId { get; set; }
        public double SalesMargin { get; set; }
        public double MarginOnMrp { get; set; }
        public int OuterPerCase { get; set; }
        public int NosPerOuter { get; set; }
        public bool MaintainBatch { get; set; }
        public bool MaintainPartNo { get; set; }
        public bool MrpTax { get; set; }
        public bool MrpInclOfTax { get; set; }
        /// <summary>
        /// Identifies the order a line was drawn from. Unlike in GetItemDet, a null OrdSeries is
        /// not mapped to an empty string here, so the caller supplies the value to be saved.
        /// </summary>
        public string OrdSeries { get; set; }
        public int OrdVno { get; set; }
        public int OrdFinYear { get; set; }
        public double OrderMrp { get; set; }
        public double OrderQty { get; set; }
        public double OrderRate { get; set; }
        public double OuterRate { get; set; }
        public double CaseRate { get; set; }
        public double BaseUnitRate { get; set; }
        public double BaseUnitQty { get; set; }
        public int OuterQty { get; set; }
        public int CaseQty { get; set; }
        public bool TaxableInclusiveOfScheme { get; set; }
        /// <summary>
        /// Stored as plain values of the flags SalesRetailItemsViewModel computes. ExcessSupply is
        /// true when an order series is present and Qty exceeds OrderQty; MarginMismatch is true
        /// when MarginOnMrp is positive and CurrentMargin is below it. Example: ordered 10 and
        /// supplied 12 gives ExcessSupply true.
        /// </summary>
        public bool ExcessSupply { get; set; }
        public bool MarginMismatch { get; set; }
        public double LandingCost { get; set; }
        public double FQty { get; set; }
        public double RplQty { get; set; }
        public int PriceListId { get; set; }
        public int SchemeId { get; set; }
        /// <summary>
        /// Scheme details and the batch travel with each line; none of these, nor the two flags
        /// above, are in the order line table of GetItemDet.
        /// </summary>
        public bool SchPart { get; set; }
        public int SchBuyQty { get; set; }
        public int SchFreeQty { get; set; }
        public int BatchId { get; set; }
        public bool IsRc { get; set; }

        /// <summary>
        /// Arguments are positional and many share a type, so swapping neighbours such as Qty and
        /// InputRate, or FQty and RplQty, still compiles and saves wrong figures; callers must pass
        /// them in the property order above.
        /// </summary>
        public SalesItemsInfo(int _Slno, int _ItemId, double _MRP, string _Unit, double _Qty, double _InputRate, double _LineDiscountPercent, double _LineDiscountAmount, int _LineSchemeQty, double _LineSchemePercent, double _LineSchemeAmount, double _ItemTotal, double _LineDiscountAmountTot, double _LineSchemeAmountTot, double _Taxable, double _TaxTot, double _LineTotal, double _SellinPriceOnLc, double _SellinPriceOnMrp, int _ItemBaseUnitId, int _ItemTaxConfId, double _SalesMargin, double _MarginOnMrp, int _OuterPerCase, int _NosPerOuter, bool _MaintainBatch, bool _MaintainPartNo, bool _MrpTax, bool _MrpInclOfTax, string _OrdSeries, int _OrdVno, int _OrdFinYear, double _OrderMrp, double _OrderQty, double _OrderRate, double _OuterRate, double _CaseRate, double _BaseUnitRate, double _BaseUnitQty, int _OuterQty, int _CaseQty, bool _TaxableInclusiveOfScheme, bool _ExcessSupply, bool _MarginMismatch, double _LandingCost, double _FQty, double _RplQty, int _PriceListId, int _SchemeId, bool _SchPart, int _SchBuyQty, int _SchFreeQty, int _BatchId, bool _IsRc)
        {
            Slno = _Slno;
            ItemId = _ItemId;
            MRP = _MRP;
            Unit = _Unit;
            Qty = _Qty;
            InputRate = _InputRate;
            LineDiscountPercent = _LineDiscountPercent;
            LineDiscountAmount = _LineDiscountAmount;
            LineSchemeQty = _LineSchemeQty;
            LineSchemePercent = _LineSchemePercent;
            LineSchemeAmount = _LineSchemeAmount;
            ItemTotal = _ItemTotal;
            LineDiscountAmountTot = _LineDiscountAmountTot;
            LineSchemeAmountTot = _LineSchemeAmountTot;
            Taxable = _Taxable;
            TaxTot = _TaxTot;
            LineTotal = _LineTotal;
            SellinPriceOnLc = _SellinPriceOnLc;
            SellinPriceOnMrp = _SellinPriceOnMrp;
            ItemBaseUnitId = _ItemBaseUnitId;
            ItemTaxConfId = _ItemTaxConfId;
            SalesMargin = _SalesMargin;
            MarginOnMrp = _MarginOnMrp;
            OuterPerCase = _OuterPerCase;
            NosPerOuter = _NosPerOuter;
            MaintainBatch = _MaintainBatch;
            MaintainPartNo = _MaintainPartNo;
            MrpTax = _MrpTax;
            MrpInclOfTax = _MrpInclOfTax;
            OrdSeries = _OrdSeries;
            OrdVno = _OrdVno;
            OrdFinYear = _OrdFinYear;
            OrderMrp = _OrderMrp;
            OrderQty = _OrderQty;
            OrderRate = _OrderRate;
            OuterRate = _OuterRate;
            CaseRate = _CaseRate;
            BaseUnitRate = _BaseUnitRate;
            BaseUnitQty = _BaseUnitQty;
            OuterQty = _OuterQty;
            CaseQty = _CaseQty;
            TaxableInclusiveOfScheme = _TaxableInclusiveOfScheme;
            ExcessSupply = _ExcessSupply;
            MarginMismatch = _MarginMismatch;
            LandingCost = _LandingCost;
            FQty = _FQty;
            RplQty = _RplQty;
            PriceListId = _PriceListId;
            SchemeId = _SchemeId;
            SchPart = _SchPart;
            SchBuyQty = _SchBuyQty;
            SchFreeQty = _SchFreeQty;
            BatchId = _BatchId;
            IsRc = _IsRc;
        }
    }

    /// <summary>
    /// One tax component of a bill line as saved (@ItemTaxDet).
    /// </summary>
    public class SalesTaxInfo
    {
        public int TaxComponentSlNo { get; set; }
        public int ItemId { get; set; }
        public int ItemSlno { get; set; }
        public int TaxComponentId { get; set; }
        public string TaxComponentName { get; set; }
        public string TaxComponentHashString { get; set; }
        public string AssesableValueFormula { get; set; }
        /// <summary>
        /// Amounts and percentages are decimal here, the same type AccountTotalsCalc uses to read
        /// ComputedAmount through Field&lt;decimal&gt;.
        /// </summary>
        public decimal AssesablePercentage { get; set; }
        public decimal ComponentPercentage { get; set; }
        public decimal AssesableAmount { get; set; }
        /// <summary>
        /// AccountTotalsCalc sums this per ledger group, and a component named LINESCHEMEAMOUNT is
        /// subtracted there rather than added.
        /// </summary>
        public decimal ComputedAmount { get; set; }
        public bool IsBaseTax { get; set; }
        public bool IsTax { get; set; }
        /// <summary>
        /// IsDisplayed decides whether a component enters the account grouping at all. IsLedger
        /// then decides whether it counts toward the bill total and whether a group with no
        /// positive amount is kept.
        /// </summary>
        public bool IsLedger { get; set; }
        public bool IsDisplayed { get; set; }
        /// <summary>
        /// A grouping key together with the component name, IsLedger and the account head, so two
        /// components on the same ledger but with different names stay separate rows.
        /// </summary>
        public int LedgerId { get; set; }

        /// <summary>
        /// The same positional rule as SalesItemsInfo applies: the decimal amounts and the four
        /// flags are easy to swap without notice.
        /// </summary>
        public SalesTaxInfo(int _TaxComponentSlNo, int _ItemId, int _ItemSlno, int _TaxComponentId, string _TaxComponentName, string _TaxComponentHashString, string _AssesableValueFormula, decimal _AssesablePercentage, decimal _ComponentPercentage, decimal _AssesableAmount, decimal _ComputedAmount, bool _IsBaseTax, bool _IsTax, bool _IsLedger, bool _IsDisplayed, int _LedgerId)
        {
            TaxComponentSlNo = _TaxComponentSlNo;
            ItemId = _ItemId;
            ItemSlno = _ItemSlno;
            TaxComponentId = _TaxComponentId;
            TaxComponentName = _TaxComponentName;
            TaxComponentHashString = _TaxComponentHashString;
            AssesableValueFormula = _AssesableValueFormula;
            AssesablePercentage = _AssesablePercentage;
            ComponentPercentage = _ComponentPercentage;
            AssesableAmount = _AssesableAmount;
            ComputedAmount = _ComputedAmount;
            IsBaseTax = _IsBaseTax;
            IsTax = _IsTax;
            IsLedger = _IsLedger;
            IsDisplayed = _IsDisplayed;
            LedgerId = _LedgerId;
        }
    }

    /// <summary>
    /// One account row of a bill as saved (@AccountDet).
    /// </summary>
    public class BillAmountSummaryInfo
    {
        /// <summary>
        /// The ten members match, in name and order, the account rows that AccountTotalsCalc builds
        /// for AccDetail.
        /// </summary>
        public int Slno { get; set; }
        public int LedgerId { get; set; }
        public string LedgerName { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// 1 adds the row and -1 subtracts it, as AccountTotalsCalc does for LINESCHEMEAMOUNT.
        /// FinalAmount is Amount times this value, for example 10 × -1 = -10, but the constructor
        /// takes FinalAmount as passed and does not compute it.
        /// </summary>
        public decimal ValueConverter { get; set; }
        public decimal FinalAmount { get; set; }
        /// <summary>
        /// AccountTotalsCalc sets these four to false, false, 0 and 0 for tax rows.
        /// </summary>
        public bool IsGridData { get; set; }
        public bool IsCalcField { get; set; }
        public int CalcLogic { get; set; }
        public decimal EditPerc { get; set; }

        public BillAmountSummaryInfo(int _Slno, int _LedgerId, string _LedgerName, decimal _Amount, decimal _ValueConverter, decimal _FinalAmount, bool _IsGridData, bool _IsCalcField, int _CalcLogic, decimal _EditPerc)
        {
            Slno = _Slno;
            LedgerId = _LedgerId;
            LedgerName = _LedgerName;
            Amount = _Amount;
            ValueConverter = _ValueConverter;
            FinalAmount = _FinalAmount;
            IsGridData = _IsGridData;
            IsCalcField = _IsCalcField;
            CalcLogic = _CalcLogic;
            EditPerc = _EditPerc;
        }
    }
}
