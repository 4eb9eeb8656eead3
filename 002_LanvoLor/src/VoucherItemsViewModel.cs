/*
 * Holds one editable voucher line and keeps its totals current: nearly every input setter stores
 * the value, calls CalculateValues and raises PropertyChanged so a bound grid refreshes.
 * CalculateValues works out the gross, discount, scheme, taxable and line totals. It asks
 * ComputeTaxes to run the TaxConf component rows, then rewrites the base-unit, outer and case
 * figures and the margin. ComputeTaxes seeds fixed token rows with the line's figures, evaluates
 * the later components through EvaluateFormulaString and sums the IsTax rows. TaxConf is shared
 * state that is stamped with ItemId and Slno and overwritten on each recalculation, so once it has
 * rows it must carry every column these methods read.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System;
using System.Linq;

namespace LanvoLor
{
    /// <summary>
    /// One item line of the purchase-side and stock vouchers (purchase, GRN, purchase order, credit
    /// and debit notes, stock journal, manufacturing). It computes the line the way
    /// SalesItemsViewModel does (gross, line discount, scheme, taxes from TaxConf) but a quantity
    /// change keeps the scheme and free quantity, and the landing cost and margin are worked out
    /// from the line itself.
    /// </summary>
    public class VoucherItemsViewModel : INotifyPropertyChanged
    {
        private int _Slno;
        /// <summary>
        /// Setting Slno stamps ItemId and the new number on every TaxConf row, so ItemId must be
        /// set first for the rows to carry the right item. An empty table is left untouched.
        /// </summary>
        public int Slno
        {
            get { return _Slno; }
            set
            {
                _Slno = value;
                foreach (DataRow var in TaxConf.Select())
                {
                    var["ItemId"] = ItemId;
                    var["ItemSlno"] = _Slno;
                }
                OnPropertyChanged("Slno");
            }
        }
        /// <summary>
        /// The Slno setter and ComputeTaxes read this to tag TaxConf rows. Changing it alone does
        /// not restamp rows already tagged.
        /// </summary>
        public int ItemId { get; set; }
        private string _ItemName = string.Empty;
        public string ItemName
        {
            get { return _ItemName; }
            // Also raises InputUnitList so a bound unit list is read again. The list itself is not
            // changed here.
            set { _ItemName = value; OnPropertyChanged("ItemName"); OnPropertyChanged("InputUnitList"); }
        }
        /// <summary>
        /// Tax component table for this line. ComputeTaxes reads its formula, percentage, IsTax and
        /// hash-string columns and writes AssesableAmount, ComputedAmount, ItemId and ItemSlno back
        /// into it.
        /// </summary>
        public DataTable TaxConf = new DataTable();
        /// <summary>
        /// Sales-side tax setup of the item; it prices the selling rate with tax.
        /// </summary>
        public DataTable SalesTaxConf = new DataTable();

        public int ItemBaseUnitId { get; set; }
        public string ItemBaseUnitName { get; set; }
        public int ItemTaxConfId { get; set; }
        public double SalesMargin { get; set; }
        public double MarginOnMrp { get; set; }
        public double Cost { get; set; }
        public int OuterPerCase { get; set; }
        public int NosPerOuter { get; set; }
        public bool MaintainPartNo { get; set; }
        public bool MaintainBatch { get; set; }
        public bool MrpTax { get; set; }
        public bool MrpInclOfTax { get; set; }
        public bool TaxableInclusiveOfScheme { get; set; }
        /// <summary>
        /// The flag is read only when a quantity is set, so turning it off later does not truncate
        /// Qty, FQty or RplQty already held.
        /// </summary>
        public bool AllowDecimalQty { get; set; } = true;
        public bool IsTaxable { get; set; }
        public bool IsReverseCharge { get; set; }
        public string Discription { get; set; }
        public double Stock { get; set; }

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

        public string BatchNumber { get; set; } = string.Empty;
        public string ManufacturingDate { get; set; } = string.Empty;
        public string ExpiryDate { get; set; } = string.Empty;
        public int BatchId { get; set; }
        public bool UtilisedFlag { get; set; }

        public double AdditionalCosts { get; set; }

        private double _MRP, _Qty, _FQty, _RplQty, _InputRate, _LineDiscountPercent, _LineDiscountAmount, _LineSchemePercent, _LineSchemeAmount, _SellinPriceOnLc, _SellinPriceOnMrp;
        private string _Unit = string.Empty;
        /// <summary>
        /// These are protected so a class overriding CalculateValues can write the totals directly;
        /// the public getters only read them.
        /// </summary>
        protected double _ItemTotal, _LineDiscountAmountTot, _LineSchemeAmountTot, _Taxable, _TaxTot, _LineTotal, _LandingCost, _CurrentMargin;

        /// <summary>
        /// MRP is seeded into the tax table as #MRP#, so changing it can change TaxTot and
        /// LineTotal while the gross stays the same.
        /// </summary>
        public double MRP { get { return _MRP; } set { _MRP = value; CalculateValues(); OnPropertyChanged("MRP"); } }
        public string Unit
        {
            get { return _Unit; }
            set
            {
                // The new unit is stored before the rate lookup so that the CalculateValues call
                // below derives the base figures for this unit.
                _Unit = value;
                // The rate follows the unit: base rate × NosPerOuter for "OUTER", × OuterPerCase
                // again for "CASES".
                if (_Unit == ItemBaseUnitName) _InputRate = BaseUnitRate;
                else if (_Unit == "OUTER") _InputRate = BaseUnitRate * NosPerOuter;
                else if (_Unit == "CASES") _InputRate = BaseUnitRate * NosPerOuter * OuterPerCase;
                // Example: BaseUnitRate 2, NosPerOuter 12 and OuterPerCase 10 give 24 for OUTER
                // and 240 for CASES, and CalculateValues divides the rate back to 2. A unit
                // matching none of the three leaves the rate as it was.
                CalculateValues();
                OnPropertyChanged("Unit");
                OnPropertyChanged("InputRate");
            }
        }
        /// <summary>
        /// Without AllowDecimalQty the cast truncates toward zero: 2.7 becomes 2 and -2.7 becomes
        /// -2.
        /// </summary>
        public double Qty { get { return _Qty; } set { _Qty = AllowDecimalQty ? value : (int)value; CalculateValues(); OnPropertyChanged("Qty"); } }
        /// <summary>
        /// CalculateValues multiplies only Qty, so the free and replacement quantities change no
        /// total here.
        /// </summary>
        public double FQty { get { return _FQty; } set { _FQty = AllowDecimalQty ? value : (int)value; CalculateValues(); OnPropertyChanged("FQty"); } }
        public double RplQty { get { return _RplQty; } set { _RplQty = AllowDecimalQty ? value : (int)value; CalculateValues(); OnPropertyChanged("RplQty"); } }
        /// <summary>
        /// Setting the rate directly keeps the current unit, and ComputeUnitRate_Qty works
        /// BaseUnitRate out again from it.
        /// </summary>
        public double InputRate { get { return _InputRate; } set { _InputRate = value; CalculateValues(); OnPropertyChanged("InputRate"); } }
        /// <summary>
        /// The percent and the flat amount are added: 10% of 500 plus an amount of 5 gives a
        /// discount total of 55.
        /// </summary>
        public double LineDiscountPercent { get { return _LineDiscountPercent; } set { _LineDiscountPercent = value; CalculateValues(); OnPropertyChanged("LineDiscountPercent"); } }
        public double LineDiscountAmount { get { return _LineDiscountAmount; } set { _LineDiscountAmount = value; CalculateValues(); OnPropertyChanged("LineDiscountAmount"); } }
        public double LineSchemePercent { get { return _LineSchemePercent; } set { _LineSchemePercent = value; CalculateValues(); OnPropertyChanged("LineSchemePercent"); } }
        public double LineSchemeAmount { get { return _LineSchemeAmount; } set { _LineSchemeAmount = value; CalculateValues(); OnPropertyChanged("LineSchemeAmount"); } }
        /// <summary>
        /// Selling rate of the item (exclusive of tax); setting it refreshes the margin.
        /// </summary>
        public double SellinPriceOnLc { get { return _SellinPriceOnLc; } set { _SellinPriceOnLc = value; ComputeMargin(); OnPropertyChanged("SellinPriceOnLc"); } }
        /// <summary>
        /// Unlike SellinPriceOnLc, this setter recomputes neither the margin nor the totals.
        /// </summary>
        public double SellinPriceOnMrp { get { return _SellinPriceOnMrp; } set { _SellinPriceOnMrp = value; OnPropertyChanged("SellinPriceOnMrp"); } }

        /// <summary>
        /// The public field and the property return the same list object, so entries added through
        /// either are seen by both.
        /// </summary>
        public List<string> _InputUnitList = new List<string>();
        public List<string> InputUnitList { get { return _InputUnitList; } }
        public double ItemTotal { get { return _ItemTotal; } }
        public double LineDiscountAmountTot { get { return _LineDiscountAmountTot; } }
        public double LineSchemeAmountTot { get { return _LineSchemeAmountTot; } }
        public double Taxable { get { return _Taxable; } }
        public double TaxTot { get { return _TaxTot; } }
        public double LineTotal { get { return _LineTotal; } }
        /// <summary>
        /// Cost of one base unit; setting it refreshes the margin.
        /// </summary>
        public double LandingCost { get { return _LandingCost; } set { _LandingCost = value; ComputeMargin(); OnPropertyChanged("LandingCost"); } }
        /// <summary>
        /// Margin of the selling rate over the landing cost, in percent of the selling rate.
        /// </summary>
        public double CurrentMargin { get { return _CurrentMargin; } }
        /// <summary>
        /// A line drawn against an order that supplies more than was ordered.
        /// </summary>
        public bool ExcessSupply { get { return !string.IsNullOrEmpty(OrdSeries) && _Qty > OrderQty; } }
        /// <summary>
        /// Example: a MarginOnMrp of 10 with a CurrentMargin of 8 flags a mismatch. A MarginOnMrp
        /// of 0 or less never flags one.
        /// </summary>
        public bool MarginMismatch { get { return MarginOnMrp > 0 && _CurrentMargin < MarginOnMrp; } }

        /// <summary>
        /// Same order as SalesItemsViewModel: gross, line discount, scheme on what remains, then the
        /// taxes. Taxable leaves the scheme in; LineTotal takes it out.
        /// </summary>
        public virtual void CalculateValues()
        {
            // Example: rate 100 and qty 5 give 500. A discount of 10% plus 5 gives 55, and a 2%
            // scheme on the remaining 445 gives 8.90. Taxable is 445, and with a tax of 22.25
            // LineTotal is 500 - 55 + 22.25 - 8.90 = 458.35.
            _ItemTotal = Math.Round(_InputRate * _Qty, 2);
            _LineDiscountAmountTot = Math.Round((_ItemTotal * _LineDiscountPercent / 100) + _LineDiscountAmount, 2);
            _LineSchemeAmountTot = Math.Round((_ItemTotal - _LineDiscountAmountTot) * _LineSchemePercent / 100 + _LineSchemeAmount, 2);
            _Taxable = Math.Round(_ItemTotal - _LineDiscountAmountTot, 2);
            // The discount and scheme totals must be ready first because they are seeded into the
            // tax table as #LINEDISCOUNTAMOUNT# and #LINESCHEMEAMOUNT#.
            _TaxTot = ComputeTaxes(TaxConf, _MRP, _Qty, _InputRate, _LineDiscountAmountTot, _LineSchemeAmountTot);
            _LineTotal = Math.Round(_ItemTotal - _LineDiscountAmountTot + _TaxTot - _LineSchemeAmountTot, 2);
            // This runs after the totals and only rewrites the unit figures from _InputRate and
            // _Qty; nothing feeds back into the totals.
            ComputeUnitRate_Qty();
            // Recomputes from the landing cost and selling rate already held. CalculateValues
            // itself changes neither of them.
            ComputeMargin();

            OnPropertyChanged("ItemTotal");
            OnPropertyChanged("Taxable");
            OnPropertyChanged("TaxTot");
            OnPropertyChanged("LineTotal");
        }

        protected void ComputeMargin()
        {
            // Example: a selling rate of 120 and a landing cost of 90 give (120 - 90) / 120 × 100
            // = 25. A selling rate of 0 gives 0 rather than dividing by zero, and a landing cost
            // above the rate gives a negative margin.
            _CurrentMargin = _SellinPriceOnLc == 0 ? 0 : Math.Round((_SellinPriceOnLc - _LandingCost) / _SellinPriceOnLc * 100, 2);
            OnPropertyChanged("CurrentMargin");
        }

        private void ComputeUnitRate_Qty()
        {
            // Pack sizes of zero leave the unit figures as they were, as in SalesItemsViewModel.
            if (NosPerOuter == 0 || OuterPerCase == 0) return;
            // Example: CASES with rate 240, qty 3, 12 per outer and 10 outers per case gives
            // BaseUnitRate 2, BaseUnitQty 360, OuterQty 30 and CaseQty 3. Any unit other than
            // OUTER or CASES, the base unit included, is taken as base.
            if (_Unit == "OUTER")
            {
                BaseUnitRate = _InputRate / NosPerOuter;
                BaseUnitQty = _Qty * NosPerOuter;
            }
            else if (_Unit == "CASES")
            {
                BaseUnitRate = _InputRate / (NosPerOuter * OuterPerCase);
                BaseUnitQty = _Qty * NosPerOuter * OuterPerCase;
            }
            else
            {
                BaseUnitRate = _InputRate;
                BaseUnitQty = _Qty;
            }
            OuterRate = BaseUnitRate * NosPerOuter;
            CaseRate = BaseUnitRate * NosPerOuter * OuterPerCase;
            // Convert.ToInt32 rounds to the nearest whole number with halves to even, so 30 base
            // units at 12 per outer is 2.5 and gives 2.
            OuterQty = Convert.ToInt32(BaseUnitQty / NosPerOuter);
            CaseQty = Convert.ToInt32(BaseUnitQty / (NosPerOuter * OuterPerCase));
        }

        /// <summary>
        /// Seeds the #MRP#, #QTY#, #INPUTRATE#, #LINEDISCOUNTAMOUNT# and #LINESCHEMEAMOUNT# rows,
        /// evaluates every component row from TaxComponentSlNo 6 on in table order, and returns the
        /// sum of the IsTax rows. A table without rows gives 0.
        /// </summary>
        protected double ComputeTaxes(DataTable Conf, double Mrp, double Qty, double Rate, double DiscTot, double SchemeTot)
        {
            // An empty table returns before any column is touched, so a line with no tax setup can
            // be priced even when TaxConf has no columns.
            if (Conf.Rows.Count == 0) return 0;
            // Clearing every amount first means a formula that names a component not yet evaluated
            // in this pass reads 0 rather than the figure from the last recalculation.
            foreach (DataRow r in Conf.Rows)
            {
                r["AssesableAmount"] = 0;
                r["ComputedAmount"] = 0;
                r["ItemId"] = ItemId;
                r["ItemSlno"] = _Slno;
            }
            // The first row whose formula equals the token takes the value. First throws when no
            // such row exists.
            SeedRow(Conf, "#MRP#", Mrp);
            SeedRow(Conf, "#QTY#", Qty);
            SeedRow(Conf, "#INPUTRATE#", Rate);
            SeedRow(Conf, "#LINEDISCOUNTAMOUNT#", DiscTot);
            SeedRow(Conf, "#LINESCHEMEAMOUNT#", SchemeTot);
            // A component can build only on the seeds and on components evaluated before it.
            // Example: a formula worth 445 with AssesablePercentage 100 and ComponentPercentage 5
            // gives AssesableAmount 445 and ComputedAmount 22.25.
            foreach (DataRow r in Conf.Select("TaxComponentSlNo >= '6'"))
            {
                double Ass = Math.Round(EvaluateFormulaString(Conf, r["AssesableValueFormula"].ToString()) * Convert.ToDouble(r["AssesablePercentage"].ToString()) / 100, 2);
                r["AssesableAmount"] = Ass;
                r["ComputedAmount"] = Math.Round(Ass * Convert.ToDouble(r["ComponentPercentage"].ToString()) / 100, 2);
            }
            // A sum over no matching rows is DBNull, and its empty text would not convert to
            // double, so that case returns 0 here.
            if (Conf.Select("IsTax=1").Length == 0) return 0;
            return Math.Round(Convert.ToDouble(Conf.Compute("Sum(ComputedAmount)", "IsTax=1").ToString()), 2);
        }

        private static void SeedRow(DataTable Conf, string Hash, double Value)
        {
            // The seed row is found by AssesableValueFormula, but EvaluateFormulaString resolves
            // tokens by TaxComponentHashString. A formula therefore reads the seeded value only if
            // the row with that hash string is this same row.
            DataRow r = Conf.AsEnumerable().First(x => ((string)x["AssesableValueFormula"]).Equals(Hash));
            r["AssesableAmount"] = Value;
            r["ComputedAmount"] = Value;
        }

        /// <summary>
        /// Replaces each #NAME# token with that component's ComputedAmount and evaluates the
        /// arithmetic with DataTable.Compute.
        /// </summary>
        private static double EvaluateFormulaString(DataTable Conf, string Formula)
        {
            string Expr = string.Empty;
            string Token = null;
            // Example: '#QTY# * #INPUTRATE#' with 5 and 100 stored becomes '5 * 100' and evaluates
            // to 500. Upper-casing makes the formula's tokens case-insensitive, so hash strings in
            // the table must be upper case to match.
            foreach (char c in Formula.ToUpper())
            {
                if (c == '#')
                {
                    if (Token == null) { Token = "#"; continue; }
                    Token += "#";
                    string Hash = Token;
                    // Each value is rounded to 2 places and written into the expression as text.
                    // First throws when no row carries that hash string.
                    Expr += Math.Round(Convert.ToDouble(Conf.AsEnumerable().First(x => ((string)x["TaxComponentHashString"]).Equals(Hash))["ComputedAmount"].ToString()), 2).ToString();
                    Token = null;
                }
                else if (Token != null) Token += c;
                else Expr += c;
            }
            // An empty or blank formula counts as 0 rather than being passed to Compute.
            if (Expr.Trim() == string.Empty) return 0;
            // A new empty DataTable serves only as the expression evaluator; no rows are involved.
            return Math.Round(Convert.ToDouble(new DataTable().Compute(Expr, "").ToString()), 2);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
