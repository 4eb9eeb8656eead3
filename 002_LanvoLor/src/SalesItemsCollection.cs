/*
 * Holds one sales line for a data-bound grid: quantities, rates, discounts, scheme and batch
 * details, and the derived totals, taxes and margin, raising PropertyChanged so bound views
 * refresh. The quantity, rate, MRP, unit, discount and scheme setters store their value and then
 * call CalculateValues. CalculateValues builds the item total, discounts, scheme and taxable
 * amount, then computes tax through the shared TaxConf table. That step seeds placeholder rows,
 * evaluates each later component's formula and sums the IsTax rows into TaxTot. It then derives
 * the line total and margin, converts rates and quantities between base unit, outer and case, and
 * refreshes the stock and cost flags. Setters read pack sizes, tax percentage and AllowDecimalQty
 * at the moment they run, so those should be filled first.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LanvoLor
{
    /// <summary>
    /// One grid row. Most setters recompute derived values right away, so the order in which a
    /// caller assigns properties changes the intermediate results.
    /// </summary>
    public class SalesItemsViewModel : INotifyPropertyChanged
    {
		private int _Slno;
        /// <summary>
        /// Setting the serial number also stamps it, with the current ItemId, into every TaxConf
        /// row, so ItemId should be assigned before Slno.
        /// </summary>
        public int Slno
        {
            get { return _Slno; }
            set
            {
                _Slno = value;
                UpdateTaxConfSlno();
                OnPropertyChanged("Slno");
            }
        }


        public int ItemId { get; set; }

        /// <summary>
        /// Also raises InputUnitList so a bound unit picker refreshes when the item changes,
        /// although the list instance itself is not replaced here.
        /// </summary>
        public string ItemName
        {
            get { return _ItemName; }
            set
            {
                _ItemName = value;
                OnPropertyChanged("ItemName");
                OnPropertyChanged("InputUnitList");
            }
        }

        /// <summary>
        /// Per-line tax configuration. Its rows are read by column names such as
        /// AssesableValueFormula, TaxComponentSlNo, AssesablePercentage, ComponentPercentage,
        /// TaxComponentHashString, IsTax, AssesableAmount and ComputedAmount. When it has no rows,
        /// every tax step is skipped and TaxTot is 0.
        /// </summary>
        public DataTable TaxConf = new DataTable();

        public int ItemBaseUnitId { get; set; }
        public string ItemBaseUnitName { get; set; }
        public int ItemTaxConfId { get; set; }
        /// <summary>
        /// Writes the backing fields directly, so the InputRate setter is not re-entered. It
        /// notifies InputRate itself after recomputing.
        /// </summary>
        public double MRP
        {
            get { return _MRP; }
            set
            {
                _MRP = value;

                // Derives the pre-tax rate from a tax-inclusive MRP using the TaxPer in effect
                // now. For example, MRP 118 and TaxPer 18 give 118*100/118 = 100.
                if (HorizonMainClass.CompanyConfig.COMPUTETAXABLERATEFROMMRP)
                {
                    _InputRate = System.Math.Round(_MRP * 100 / (100 + TaxPer),2);
                }
				CalculateValues();
                OnPropertyChanged("InputUnitList");
                OnPropertyChanged("MRP");
                OnPropertyChanged("InputRate");
            }
        }
        public double SalesMargin
        {
            get { return _SalesMargin; }
            set
            {
                _SalesMargin = value;
                OnPropertyChanged("SalesMargin");
            }
        }
        public double MarginOnMrp { get; set; }
        public double Cost
        {
            get { return _Cost; }
            set
            {
                _Cost = value;

                OnPropertyChanged("Cost");
            }
        }
        public Brush RowColor
        {
            get { return _RowColor; }
            set
            {
                _RowColor = value;
                OnPropertyChanged("RowColor");
            }
        }
        public int OuterPerCase { get; set; }
        public int NosPerOuter { get; set; }
        public bool MaintainPartNo { get; set; }

        /// <summary>
        /// ComputeInputRate runs before CalculateValues so the totals use the rate for the newly
        /// chosen unit.
        /// </summary>
        public string Unit
        {
            get { return _Unit; }
            set
            {
                _Unit = value;
                ComputeInputRate();
				CalculateValues();
				ChangeStkRowColor();
                OnPropertyChanged("Unit");
            }
        }
        /// <summary>
        /// When decimals are not allowed, the cast truncates toward zero, so 2.7 is stored as 2.
        /// Changing AllowDecimalQty later does not re-truncate a value already stored.
        /// </summary>
        public double Qty
        {
			get { return _Qty; }
			set
			{
				if (AllowDecimalQty)
				{
					_Qty = value;
				}
				else
				{
					_Qty = (int)value;
				}
				OnPropertyChanged("Qty");
				// Any quantity change drops an applied scheme. That resets SchemeId, both scheme
				// fields and FQty, and each of those setters recomputes before the final
				// CalculateValues below.
				RemoveScheme();
				CalculateValues();
				ChangeStkRowColor();
			}
		}
        /// <summary>
        /// Free quantity follows the same decimal rule as Qty. It counts against stock in
        /// ChangeStkRowColor.
        /// </summary>
        public double FQty
        {
			get { return _FQty; }
			set
			{
				if (AllowDecimalQty)
				{
					_FQty = value;
				}
				else
				{
					_FQty = (int)value;
				}
				CalculateValues();
				ChangeStkRowColor();
				OnPropertyChanged("FQty");
			}
		}
        /// <summary>
        /// Replacement quantity follows the same decimal rule as Qty and also counts against stock.
        /// </summary>
        public double RplQty
        {
			get { return _RplQty; }
			set
			{
				if (AllowDecimalQty)
				{
					_RplQty = value;
				}
				else
				{
					_RplQty = (int)value;
				}
				CalculateValues();
				ChangeStkRowColor();
				OnPropertyChanged("RplQty");
			}
		}
        /// <summary>
        /// Only re-evaluates the stock flag, because stock does not affect any amount.
        /// </summary>
        public double Stock
        {
            get { return _Stock; }
            set
            {
                _Stock = value;
                ChangeStkRowColor();
                OnPropertyChanged("Stock");
            }
        }
        /// <summary>
        /// A direct rate entry recomputes totals but does not change Unit or BaseUnitRate until
        /// ComputeUnitRate_Qty runs inside CalculateValues.
        /// </summary>
        public double InputRate
        {
            get { return _InputRate; }
            set
            {
                _InputRate = value;
                CalculateValues();
                OnPropertyChanged("InputRate");
            }
        }
        /// <summary>
        /// Applied to ItemTotal before the cash discount. For example, 10 percent of 1000 is 100.
        /// </summary>
        public double LineDiscountPercent
        {
            get { return _LineDiscountPercent; }
            set
            {
                _LineDiscountPercent = value;
                CalculateValues();
                OnPropertyChanged("LineDiscountPercent");
            }
        }

        /// <summary>
        /// A flat amount added to the percentage discount, before the cash discount is taken.
        /// </summary>
        public double LineDiscountAmount
        {
            get { return _LineDiscountAmount; }
            set
            {
                _LineDiscountAmount = value;
                CalculateValues();
                OnPropertyChanged("LineDiscountAmount");
            }
        }

        /// <summary>
        /// Applied to the amount left after all discounts, including cash discount, and added to
        /// LineSchemeAmount.
        /// </summary>
        public double LineSchemePercent
        {
            get { return _LineSchemePercent; }
            set
            {
                _LineSchemePercent = value;
                CalculateValues();
                OnPropertyChanged("LineSchemePercent");
            }
        }
        public double LineSchemeAmount
        {
            get { return _LineSchemeAmount; }
            set
            {
                _LineSchemeAmount = value;
                CalculateValues();
                OnPropertyChanged("LineSchemeAmount");
            }
        }
        /// <summary>
        /// Defaults to true. It is read only when Qty, FQty or RplQty is set.
        /// </summary>
        public bool AllowDecimalQty
        {
            get { return _AllowDecimalQty; }
            set
            {
                _AllowDecimalQty = value;
                OnPropertyChanged("AllowDecimalQty");
            }
        }

        public bool AgainstDelNote
        {
            get { return _AgainstDelNote; }
            set { _AgainstDelNote = value; OnPropertyChanged("AgainstDelNote"); }
        }
        public long DelNoteId
        {
            get { return _DelNoteId; }
            set { _DelNoteId = value; OnPropertyChanged("DelNoteId"); }
        }
        public string DelNoteVno
        {
            get { return _DelNoteVno; }
            set { _DelNoteVno = value; OnPropertyChanged("DelNoteVno"); }
        }

        /// <summary>
        /// The property below returns this same list instance, so callers fill or change it in
        /// place. Changing its contents raises no notification.
        /// </summary>
        public List<string> _InputUnitList = new List<string>();
        public List<string> InputUnitList
        {
            get { return _InputUnitList; }
        }
        /// <summary>
        /// This and the following read-only values change only inside CalculateValues or the flag
        /// helpers.
        /// </summary>
        public double ItemTotal
        {
            get { return _ItemTotal; }
        }
        public bool StkFlg
        {
            get { return _StkFlg; }
        }
        public bool CostFlg
        {
            get { return _CostFlg; }
        }
        public double DefaultMargin
        {
            get { return _DefaultMargin; }
        }
        public double CurrentMargin
        {
            get { return _CurrentMargin; }
        }
        public double Taxable
        {
            get { return _Taxable; }
        }
        public double TaxTot
        {
            get { return _TaxTot; }
        }
        public double LineTotal
        {
            get { return _LineTotal; }
        }
        public double SellinPriceOnLc
        {
            get { return _SellinPriceOnLc; }
        }
        public double SellinPriceOnMrp
        {
            get { return _SellinPriceOnMrp; }
        }
        public double LineDiscountAmountTot
        {
            get { return _LineDiscountAmountTot; }
        }
        public double LineSchemeAmountTot
        {
            get { return _LineSchemeAmountTot; }
        }

        public int PriceListId
        {
            get { return _PriceListId; }
            set { _PriceListId = value; OnPropertyChanged("PriceListId"); }
        }

        public string OrdSeries { get; set; }
        public int OrdVno { get; set; }
        public int OrdFinYear { get; set; }
        public double OrderMrp { get; set; }
        public double OrderQty { get; set; }
        public double OrderRate { get; set; }

        public int InputUnit { get; set; }
        /// <summary>
        /// These rate and quantity conversions are written by ComputeUnitRate_Qty. BaseUnitRate is
        /// also the source for ComputeInputRate when the unit changes.
        /// </summary>
        public double OuterRate { get; set; }
        public double CaseRate { get; set; }
        public double BaseUnitRate { get; set; }
        public double BaseUnitQty { get; set; }
        public int OuterQty { get; set; }
        public int CaseQty { get; set; }

        public bool TaxableInclusiveOfScheme { get; set; }

        public bool StockException { get; set; }
        public bool CostException { get; set; }
        public bool MrpTax { get; set; }
        public bool MrpInclOfTax { get; set; }

        public double LandingCost { get; set; }

        /// <summary>
        /// Percentage applied after line discounts. CashDiscPercentAmt is overwritten with the
        /// resulting amount on every CalculateValues.
        /// </summary>
        public double CashDiscPercent { get; set; }
        public double CashDiscPercentAmt { get; set; }






        public int SchemeId
        {
            get { return _SchemeId; }
            set
            {
                _SchemeId = value;
                OnPropertyChanged("SchemeId");
            }
        }


        public string BatchNumber
        {
            get { return _BatchNumber; }
            set
            {
                _BatchNumber = value;
                OnPropertyChanged("BatchNumber");
            }
        }
        public string ManufacturingDate
        {
            get { return _ManufacturingDate; }
            set
            {
                _ManufacturingDate = value;
                OnPropertyChanged("ManufacturingDate");
            }
        }
        public string ExpiryDate
        {
            get { return _ExpiryDate; }
            set
            {
                _ExpiryDate = value;
                OnPropertyChanged("ExpiryDate");
            }
        }

        public int BatchId
        {
            get { return _BatchId; }
            set { _BatchId = value; OnPropertyChanged("BatchId"); }
        }
        public bool UtilisedFlag
        {
            get { return _UtilisedFlag; }
            set { _UtilisedFlag = value; OnPropertyChanged("UtilisedFlag"); }
        }

        public bool MaintainBatch
        {
            get { return _MaintainBatch; }
            set { _MaintainBatch = value; OnPropertyChanged("MaintainBatch"); }
        }
        //For GST
        public double TaxPer { get; set; }
        public string Discription { get; set; }
        public bool IsReverseCharge
        {
            get { return _IsReverseCharge; }
            set { _IsReverseCharge = value; OnPropertyChanged("IsReverseCharge"); }
        }

        #region Fields
        private string _ItemName = string.Empty;
        private double _MRP = 0.0;
        private double _Qty = 0.0;
        private double _InputRate = 0.0;
        private double _LineDiscountPercent = 0.0;
        private double _LineDiscountAmount = 0.0;
        private double _LineSchemePercent = 0.0;
        private double _LineSchemeAmount = 0.0;
        private double _ItemTotal = 0.0;
        private double _LineDiscountAmountTot = 0.0;
        private double _LineSchemeAmountTot = 0.0;
        private double _Taxable = 0.0;
        private double _TaxTot = 0.0;
        private double _LineTotal = 0.0;
        private double _SellinPriceOnLc = 0.0;
        private double _SellinPriceOnMrp = 0.0;
        private double _Cost = 0.0;
        private double _DefaultMargin = 0.0;
        private double _CurrentMargin = 0.0;
        private double _SalesMargin = 0.0;

        private string _Unit = string.Empty;

        private bool _StkFlg = false;
        private bool _CostFlg = false;

        private bool _AllowDecimalQty = true;

        private double _FQty = 0;
        private double _RplQty = 0;
        private double _Stock = 0;

        Brush _RowColor = Brushes.White;
        private int _PriceListId = 1;

        private int		_SchemeId = 0;
		private bool _AgainstDelNote = false;
		private long _DelNoteId = 0;
		private string _DelNoteVno = string.Empty;
        private string _BatchNumber = string.Empty;
        private string _ManufacturingDate = string.Empty;
        private string _ExpiryDate = string.Empty;
        private int	_BatchId = 1;
        private bool _UtilisedFlag = false;
        private bool _MaintainBatch = false;
        private bool _IsReverseCharge = false;

        #endregion

        #region NotifiableObject
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Flags the row when base quantity plus free and replacement quantity exceeds stock. For
        /// example, 8+2+1 against stock 10 sets StkFlg. Only the in-stock branch resets the colour
        /// to white.
        /// </summary>
        private void ChangeStkRowColor()
        {
            if (BaseUnitQty + FQty + RplQty <= Stock)
            {
                _StkFlg = false;
				_RowColor = Brushes.White;
            }
            else
            {
                _StkFlg = true;
            }
            OnPropertyChanged("StkFlg");
        }

        /// <summary>
        /// Any margin of zero or below sets CostFlg. This includes the zero margin used when
        /// BaseUnitQty is 0.
        /// </summary>
        private void ChangeCostRowColor()
        {
            if (_CurrentMargin > 0)
            {
                _CostFlg = false;
                _RowColor = Brushes.White;
            }
            else
            {
                _CostFlg = true;
            }
            OnPropertyChanged("CostFlg");
        }

        /// <summary>
        /// Each assignment goes through the public setter, so each one triggers its own
        /// recalculation and notification.
        /// </summary>
        private void RemoveScheme()
        {
            SchemeId = 0;
            LineSchemePercent = 0;
            LineSchemeAmount = 0;
            FQty = 0;
        }

        /// <summary>
        /// Worked example with rate 100, Qty 10, 10 percent plus 20 discount, 2 percent cash
        /// discount and 5 percent scheme. ItemTotal is 1000, the item discount is 120, cash
        /// discount is 17.6, total discount is 137.6, the scheme amount is 43.12, and Taxable is
        /// 862.4. LineTotal is then 1000 - 137.6 + tax - 43.12.
        /// </summary>
        public void CalculateValues()
        {
            double LineCashDiscountAmount = 0, LineItemDiscount = 0;
            _ItemTotal = System.Math.Round(_InputRate * _Qty, 2);

            LineItemDiscount = System.Math.Round((_ItemTotal * _LineDiscountPercent / 100) + _LineDiscountAmount, 2);
            // Cash discount is taken on the total after the item discount, not on ItemTotal.
            LineCashDiscountAmount = System.Math.Round((_ItemTotal - LineItemDiscount) * CashDiscPercent / 100, 2);
            CashDiscPercentAmt = LineCashDiscountAmount;
            _LineDiscountAmountTot = LineItemDiscount + LineCashDiscountAmount;
            _LineSchemeAmountTot = System.Math.Round((_ItemTotal - (_LineDiscountAmountTot)) *
                _LineSchemePercent / 100 + _LineSchemeAmount, 2);
            LineCashDiscountAmount = 0;
            // The taxable amount deducts discounts but not the scheme amount. The scheme value
            // reaches tax formulas through the LINESCHEMEAMOUNT row instead.
            _Taxable = System.Math.Round(_ItemTotal - _LineDiscountAmountTot, 2);

            // The table must be reset and seeded before ComputeTaxes, because component formulas
            // read other rows' ComputedAmount.
            FillDefaultValuesInTaxTable();

            ComputeTaxes();

            if (TaxConf.Rows.Count != 0)
            {
                // Checks that some IsTax row exists before summing, so the aggregate always has
                // rows to add.
                if (TaxConf.Select("IsTax=1").Count() > 0)
                {
                    _TaxTot = System.Math.Round((System.Convert.ToDouble(TaxConf.Compute("Sum(ComputedAmount)", "IsTax=1").ToString())), 2);
                }
                else
                {
                    _TaxTot = 0;
                }
            }
            else
            {
                _TaxTot = 0;
            }

            _LineTotal = System.Math.Round(_ItemTotal - _LineDiscountAmountTot + _TaxTot - _LineSchemeAmountTot, 2);
            // BaseUnitQty read here is the value left by the previous ComputeUnitRate_Qty call,
            // which refreshes it only later in this method. Example: LineTotal 1100, BaseUnitQty
            // 10 and Cost 88 give (110-88)/110*100 = 20.
            if (BaseUnitQty != 0)
            {
                if (HorizonMainClass.CompanyConfig.LANDINGCOSTEXCLUSIVEOFTAX == false)
                {
                    _CurrentMargin = (((_LineTotal / BaseUnitQty) - (_Cost)) / (_LineTotal / BaseUnitQty) * 100);
                }
                else
                {
                    // When landing cost is exclusive of tax, the margin uses the amount after
                    // discounts less the total scheme amount, before tax.
                    _CurrentMargin = (((_ItemTotal-(_LineDiscountAmountTot+ _LineSchemeAmountTot)) / BaseUnitQty) - (_Cost)) / ((_ItemTotal - (_LineDiscountAmountTot + _LineSchemeAmountTot)) / BaseUnitQty) * 100;
                }
            }
            else
            {
                _CurrentMargin = 0;
            }

            // Runs before ChangeCostRowColor so the cost flag uses the margin just computed above.
            ComputeUnitRate_Qty();
            ChangeCostRowColor();
            _SellinPriceOnLc = 0;
            _SellinPriceOnMrp = 0;

            OnPropertyChanged("ItemTotal");
            OnPropertyChanged("Taxable");
            OnPropertyChanged("TaxTot");
            OnPropertyChanged("LineTotal");
            OnPropertyChanged("CurrentMargin");
        }

        /// <summary>
        /// Example with BaseUnitRate 5, NosPerOuter 12 and OuterPerCase 10: the base unit gives 5,
        /// OUTER gives 60 and CASES gives 600. The base unit name is checked first, and any other
        /// unit leaves the rate unchanged.
        /// </summary>
        private void ComputeInputRate()
        {
            if (_Unit == ItemBaseUnitName)
            {
                _InputRate = BaseUnitRate;
            }
            else if (_Unit == "OUTER")
            {
                _InputRate = BaseUnitRate * NosPerOuter;
            }
            else if (_Unit == "CASES")
            {
                _InputRate = BaseUnitRate * NosPerOuter * OuterPerCase;
            }
            OnPropertyChanged("InputRate");
        }

        /// <summary>
        /// Derives the other units' rates and quantities from the rate and quantity in the selected
        /// unit. Example for OUTER: rate 60 and Qty 3 with 12 per outer and 10 outers per case give
        /// OuterRate 60, CaseRate 600, BaseUnitRate 5 and BaseUnitQty 36.
        /// </summary>
        private void ComputeUnitRate_Qty()
        {
            // When either pack size is zero, or all three quantities are zero, only BaseUnitQty is
            // updated (for the base unit or a zero quantity) and the previous rates stay.
            if (NosPerOuter != 0 && OuterPerCase != 0 && (_Qty + _FQty + _RplQty) != 0)
            {
                if (_Unit == ItemBaseUnitName)
                {
                    OuterRate = _InputRate * NosPerOuter;
                    CaseRate = _InputRate * (NosPerOuter * OuterPerCase);
                    BaseUnitRate = _InputRate;
                    BaseUnitQty = _Qty;
                    // Convert.ToInt32 rounds to nearest with ties to even, not truncating. For
                    // example, 18 units at 12 per outer gives 1.5, which becomes 2.
                    OuterQty = Convert.ToInt32(_Qty / NosPerOuter);
                    CaseQty = Convert.ToInt32(_Qty / (OuterPerCase * NosPerOuter));
                }
                else if (_Unit == "OUTER")
                {
                    OuterRate = _InputRate;
                    CaseRate = _InputRate * (OuterPerCase);
                    BaseUnitRate = _InputRate / ((NosPerOuter == 0) ? 1 : NosPerOuter);
                    BaseUnitQty = _Qty * NosPerOuter;
                    OuterQty = Convert.ToInt32(_Qty);
                    CaseQty = Convert.ToInt32(_Qty / ((OuterPerCase == 0) ? 1 : OuterPerCase));
                }
                else if (_Unit == "CASES")
                {
                    OuterRate = _InputRate / ((OuterPerCase == 0) ? 1 : OuterPerCase);
                    CaseRate = _InputRate;
                    BaseUnitRate = _InputRate / ((NosPerOuter * OuterPerCase == 0) ? 1 : NosPerOuter * OuterPerCase);
                    BaseUnitQty = _Qty * (NosPerOuter * OuterPerCase);
                    OuterQty = Convert.ToInt32(_Qty / ((OuterPerCase == 0) ? 1 : OuterPerCase));
                    CaseQty = Convert.ToInt32(_Qty);
                }
            }
            else if (_Unit == ItemBaseUnitName || _Qty == 0)
            {
                BaseUnitQty = _Qty;
            }
        }

        /// <summary>
        /// Keeps the tax rows tied to this line's ItemId and serial number when Slno changes.
        /// </summary>
        private void UpdateTaxConfSlno()
        {
            if (TaxConf.Rows.Count != 0)
            {
                if (TaxConf.Select().Length > 0)
                {
                    foreach (DataRow var in TaxConf.Select())
                    {
                        var["ItemId"] = ItemId;
                        var["ItemSlno"] = _Slno;
                    }
                }
            }
        }

        /// <summary>
        /// Clears every row's amounts and then seeds the five base rows with current values. One
        /// row must exist for each of MRP, QTY, INPUTRATE, LINEDISCOUNTAMOUNT and LINESCHEMEAMOUNT,
        /// because First throws when nothing matches.
        /// </summary>
        private void FillDefaultValuesInTaxTable()
        {
            if (TaxConf.Rows.Count != 0)
            {
                if (TaxConf.Select().Length > 0)
                {
                    foreach (DataRow var in TaxConf.Select())
                    {
                        // Zeroing first means any component not yet computed in this pass reads 0
                        // when it is referenced.
                        var["AssesableAmount"] = 0;
                        var["ComputedAmount"] = 0;
                        var["ItemId"] = this.ItemId;
                        var["ItemSlno"] = _Slno;
                    }

                    // The string cast requires each scanned row's AssesableValueFormula to hold a
                    // string value.
                    DataRow MRP = TaxConf.AsEnumerable().Where(r => ((string)r["AssesableValueFormula"]).Equals("#MRP#")).First();
                    MRP["AssesableAmount"] = _MRP;
                    MRP["ComputedAmount"] = _MRP;

                    DataRow QTY = TaxConf.AsEnumerable().Where(r => ((string)r["AssesableValueFormula"]).Equals("#QTY#")).First();
                    QTY["AssesableAmount"] = _Qty;
                    QTY["ComputedAmount"] = _Qty;

                    DataRow INPUTRATE = TaxConf.AsEnumerable().Where(r => ((string)r["AssesableValueFormula"]).Equals("#INPUTRATE#")).First();
                    INPUTRATE["AssesableAmount"] = _InputRate;
                    INPUTRATE["ComputedAmount"] = _InputRate;

                    DataRow LINEDISCOUNTAMOUNT = TaxConf.AsEnumerable().Where(r => ((string)r["AssesableValueFormula"]).Equals("#LINEDISCOUNTAMOUNT#")).First();
                    // Discount and scheme rows receive the totals from CalculateValues, so this
                    // must run after those totals are set.
                    LINEDISCOUNTAMOUNT["AssesableAmount"] = _LineDiscountAmountTot;
                    LINEDISCOUNTAMOUNT["ComputedAmount"] = _LineDiscountAmountTot;

                    DataRow LINESCHEMEAMOUNT = TaxConf.AsEnumerable().Where(r => ((string)r["AssesableValueFormula"]).Equals("#LINESCHEMEAMOUNT#")).First();
                    LINESCHEMEAMOUNT["AssesableAmount"] = _LineSchemeAmountTot;
                    LINESCHEMEAMOUNT["ComputedAmount"] = _LineSchemeAmountTot;
                }
            }
        }

        /// <summary>
        /// For each component row, the formula result is scaled by AssesablePercentage and then by
        /// ComponentPercentage. Example: formula value 1000 at 100 percent and 9 percent gives an
        /// assessable amount of 1000 and a computed amount of 90.
        /// </summary>
        private void ComputeTaxes()
        {
            if (TaxConf.Rows.Count != 0)
            {
                string sel = "TaxComponentSlNo >= '6'";   //Base calculation rules are for '#MRP#','#QTY#','#INPUTRATE#','#LINEDISCOUNTAMOUNT#','#LINESCHEMEAMOUNT#'. So the remaining Tax Component lines have to start above 6.(Due to internal code)
                DataRow[] FilteredRows = TaxConf.Select(sel);
                // Rows run in the order Select returns them, so a formula sees updated
                // ComputedAmount only for rows already processed in this loop.
                for (int i = 0; i < FilteredRows.Length; i++)
                {
                    double AsessableAmount = 0.0, CompValue = 0.0, AssPer = 0.0, ComPer = 0.0;

                    AssPer = System.Convert.ToDouble(FilteredRows[i]["AssesablePercentage"].ToString());
                    ComPer = System.Convert.ToDouble(FilteredRows[i]["ComponentPercentage"].ToString());

                    // The formula's variables resolve against ComputedAmount values, which for the
                    // seeded rows equal the values placed there just before.
                    AsessableAmount = EvaluateFormulaString(FilteredRows[i]["AssesableValueFormula"].ToString());
                    AsessableAmount = System.Math.Round(((AsessableAmount * AssPer) / 100), 2);
                    CompValue = System.Math.Round(((AsessableAmount * ComPer) / 100), 2);

                    FilteredRows[i]["AssesableAmount"] = System.Math.Round((AsessableAmount), 2);
                    FilteredRows[i]["ComputedAmount"] = System.Math.Round((CompValue), 2);
                }
            }
        }

        /// <summary>
        /// Turns a formula such as (#A#-#B#) into a numeric expression by replacing each
        /// hash-delimited name with that row's ComputedAmount. For example, A at 500 and B at 50
        /// give (500-50). DataTable.Compute then evaluates it, giving 450.
        /// </summary>
        private double EvaluateFormulaString(string Formula)
        {
            char CurrChar;
            string TempVariable = string.Empty;
            string EvaluationString = string.Empty;
            int i = 0;
            bool Formulavarfound = false;

            if (Formula != "")
            {
                for (i = 0; i <= Formula.Length-1; i++)
                {
                    // Upper-casing happens before names are collected, so TaxComponentHashString
                    // values must be stored in upper case to match.
                    CurrChar = System.Convert.ToChar(Formula.Substring(i, 1).ToUpper());
                    if (CurrChar == '(' || CurrChar == ')' || CurrChar == '+' || CurrChar == '-' || CurrChar == '*' || CurrChar == '/')
                    {
                        EvaluationString = EvaluationString + System.Convert.ToString(CurrChar);
                    }
                    else if (CurrChar == '#')
                    {
                        // The opening and closing hashes are both kept in the name, matching the
                        // stored hash-string form.
                        TempVariable = TempVariable + System.Convert.ToString(CurrChar);
                        if (Formulavarfound == true)
                        {
                            Formulavarfound = false;
                            // The closing hash ends the name, which is then replaced by its value
                            // rounded to two places.
                            EvaluationString = EvaluationString + GetFormulaComponentValue(TempVariable).ToString();
                            TempVariable = string.Empty;
                        }
                        else
                        {
                            Formulavarfound = true;
                        }
                    }
                    else if (Formulavarfound == true)
                    {
                        // Characters between the hashes build the name and are not copied into the
                        // expression.
                        TempVariable = TempVariable + System.Convert.ToString(CurrChar);
                    }
                    else
					{
                        // Digits, spaces and any other characters outside a name pass through
                        // unchanged.
                        EvaluationString = EvaluationString + System.Convert.ToString(CurrChar);
					}
	            }
            }
			// A temporary table is used only for its expression evaluator and is not tied to
			// TaxConf.
			DataTable dt = new DataTable();
            return System.Math.Round(System.Convert.ToDouble(dt.Compute(EvaluationString, "").ToString()), 2);
        }

        private double GetFormulaComponentValue(string ComponentHashValue)
        {
            // First throws if no row carries the hash string. The stored ComputedAmount is
            // converted through its string form and rounded.
            return System.Math.Round(System.Convert.ToDouble(TaxConf.AsEnumerable().Where(r => ((string)r["TaxComponentHashString"]).Equals(ComponentHashValue)).First()["ComputedAmount"].ToString()),2);
        }

        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot leave a null handler to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }

    /// <summary>
    /// An observable list of sales lines that raises collection-change notifications on add and
    /// remove. It adds no members of its own.
    /// </summary>
    public class SalesItemsCollection : ObservableCollection<SalesItemsViewModel>
    {
    }
}
