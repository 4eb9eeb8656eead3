/*
 * Holds one sales order for editing: its header fields, its lines and the account totals derived
 * from them. The Id constructor calls LoadDefaults for the choice lists, then reads the stored
 * header, lines and account rows and recomputes the totals. The parameterless constructor loads
 * nothing, so its lists stay null until LoadDefaults is called. AccountTotalsCalc rebuilds the
 * totals and the AccDetail table from SalesItems and AccTotals. Save runs it before its checks,
 * then passes the header, the line table from GetItemDet, the lines' tax rows and AccDetail to
 * SaveData.SaveSalesOrder and keeps the id that call returns.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;

namespace LanvoLor
{
    /// <summary>
    /// View model of one sales order for SalesOrderQuickDialog. It totals the lines the way the
    /// sales order screen does and saves through SaveData.SaveSalesOrder.
    /// </summary>
    public class SalesOrderMaster : INotifyPropertyChanged
    {
        FetchData GetData = new FetchData();
        HUtil Util = new HUtil();
        /// <summary>
        /// Account rows built by the last AccountTotalsCalc run; Save sends this table as it
        /// stands, which is why Save runs AccountTotalsCalc first.
        /// </summary>
        DataTable AccDetail = new DataTable();

        private int _Vno;
        private string _Series = string.Empty;
        private DateTime _BillDate = DateTime.Now;
        /// <summary>
        /// Header choices start at id 1, as GodownId does below, so a new order saved without
        /// picking them keeps those ids.
        /// </summary>
        private int _LedgerId = 1;
        private int _SalesmanId = 1;
        private int _PriceListId = 1;
        private string _Narration = string.Empty;
        private double _GrandTotal;

        /// <summary>
        /// Zero for a new order until Save stores the id returned by SaveSalesOrder; like GodownId,
        /// it raises no change notification.
        /// </summary>
        public int SalesOrderId { get; set; }
        public string Series { get { return _Series; } set { _Series = value; OnPropertyChanged("Series"); } }
        public int Vno { get { return _Vno; } set { _Vno = value; OnPropertyChanged("Vno"); } }
        public DateTime BillDate { get { return _BillDate; } set { _BillDate = value; OnPropertyChanged("BillDate"); } }
        public int LedgerId { get { return _LedgerId; } set { _LedgerId = value; OnPropertyChanged("LedgerId"); } }
        public int SalesmanId { get { return _SalesmanId; } set { _SalesmanId = value; OnPropertyChanged("SalesmanId"); } }
        public int PriceListId { get { return _PriceListId; } set { _PriceListId = value; OnPropertyChanged("PriceListId"); } }
        public int GodownId { get; set; } = 1;
        public string Narration { get { return _Narration; } set { _Narration = value; OnPropertyChanged("Narration"); } }
        public bool AutoRoundOff { get; set; } = true;
        /// <summary>
        /// "SAVE" for a new order, "UPDATE" for one loaded by id.
        /// </summary>
        public string SaveMode { get; set; } = "SAVE";
        public string UserAccessLevel { get; set; } = string.Empty;
        /// <summary>
        /// Prints the order after a successful save.
        /// </summary>
        public bool PrintFlg { get; set; }

        public ObservableCollection<SalesItemsViewModel> SalesItems { get; set; } = new ObservableCollection<SalesItemsViewModel>();
        /// <summary>
        /// Account heads that follow the tax rows. LoadDefaults fills it from the SALES screen
        /// heads, the Id constructor replaces it with the order's stored account rows, and
        /// AccountTotalsCalc turns its FinalAmount column into an expression.
        /// </summary>
        public DataTable AccTotals { get; set; } = new DataTable();
        public DataView SeriesList { get; private set; }
        public DataView LedgerNameList { get; private set; }
        public DataView SalesManNameList { get; private set; }
        public DataView PriceListNameList { get; private set; }
        public DataView PendingOrderList { get; private set; }

        /// <summary>
        /// These totals are set only by AccountTotalsCalc, and of them only GrandTotal notifies the
        /// view.
        /// </summary>
        public double ItemTotal { get; private set; }
        public double TaxAbleAmt { get; private set; }
        public double SalesAccountVal { get; private set; }
        public double TaxTotal { get; private set; }
        public double LineDiscountTotalAmt { get; private set; }
        public double LineSchemeTotalAmt { get; private set; }
        public double RoundOff { get; private set; }
        public double GrandTotal { get { return _GrandTotal; } private set { _GrandTotal = value; OnPropertyChanged("GrandTotal"); } }

        public SalesOrderMaster()
        {
        }

        /// <summary>
        /// Loads stored order Id for change; saving it updates that order.
        /// </summary>
        public SalesOrderMaster(int Id, string _UserAccessLevel)
        {
            // Runs before the reads so the choice lists exist; the AccTotals it loads is replaced
            // by the stored account rows further down.
            LoadDefaults();
            UserAccessLevel = _UserAccessLevel;
            try
            {
                // UPDATE mode and the id are set only inside this loop, so an id with no header
                // row leaves the object in SAVE mode with SalesOrderId 0.
                foreach (DataRow dr in GetData.GetMastDataForViewEdit("SalesOrderMaster", Id, 1, 24, 1).Rows)
                {
                    SalesOrderId = Id;
                    SaveMode = "UPDATE";
                    Series = dr["Series"].ToString().Trim();
                    Vno = Convert.ToInt32(dr["Vno"].ToString());
                    BillDate = Convert.ToDateTime(dr["BillDate"].ToString());
                    LedgerId = Convert.ToInt32(dr["LedgerId"].ToString());
                    SalesmanId = Convert.ToInt32(dr["SalesmanId"].ToString());
                    PriceListId = Convert.ToInt32(dr["PriceListId"].ToString());
                    GodownId = Convert.ToInt32(dr["GodownId"].ToString());
                    Narration = dr["Narration"].ToString().Trim();
                    AutoRoundOff = Convert.ToBoolean(dr["AutoRoundOff"].ToString());
                }
                foreach (DataRow dr in GetData.GetMastDataForViewEdit("SalesOrderItemChild", Id, 1, 24, 1).Rows)
                {
                    SalesItemsViewModel Item = new SalesItemsViewModel();
                    Item.Slno = (int)dr["Slno"];
                    Item.ItemName = dr["ItemName"].ToString().Trim();
                    Item.ItemId = (int)dr["ItemId"];
                    Item.ItemBaseUnitId = (int)dr["ItemBaseUnitId"];
                    Item.ItemBaseUnitName = dr["ItemBaseUnitName"].ToString().Trim();
                    // Each loaded line offers its base unit, then OUTER, then CASES as input
                    // units.
                    Item._InputUnitList.Add(Item.ItemBaseUnitName);
                    Item._InputUnitList.Add("OUTER");
                    Item._InputUnitList.Add("CASES");
                    Item.Unit = dr["Unit"].ToString().Trim();
                    Item.MRP = Convert.ToDouble(dr["Mrp"]);
                    Item.ItemTaxConfId = (int)dr["ItemTaxConfId"];
                    Item.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                    Item.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                    Item.OuterPerCase = (int)dr["OuterPerCase"];
                    Item.NosPerOuter = (int)dr["NosPerOuter"];
                    Item.Stock = Convert.ToDouble(dr["Stock"]);
                    Item.Qty = Convert.ToDouble(dr["Qty"]);
                    Item.FQty = Convert.ToDouble(dr["FreeQty"]);
                    Item.RplQty = Convert.ToDouble(dr["RplQty"]);
                    Item.InputRate = Convert.ToDouble(dr["InputRate"]);
                    Item.LineDiscountPercent = Convert.ToDouble(dr["LineDiscountPercent"]);
                    Item.LineDiscountAmount = Convert.ToDouble(dr["LineDiscountAmount"]);
                    Item.LineSchemePercent = Convert.ToDouble(dr["LineSchemePercent"]);
                    Item.LineSchemeAmount = Convert.ToDouble(dr["LineSchemeAmount"]);
                    Item.PriceListId = (int)dr["PriceListId"];
                    Item.SchemeId = (int)dr["SchemeId"];
                    Item.Cost = Convert.ToDouble(dr["Cost"]);
                    // The line's tax rows are fetched with the order id, item id and Slno joined
                    // into the query text.
                    Item.TaxConf = GetData.PurchaseWindowTaxConf("GetSalesOrderItemTaxConf " + Id + ", " + Item.ItemId + ", " + Item.Slno);
                    Item.CalculateValues();
                    SalesItems.Add(Item);
                }
                AccTotals = GetData.GetMastDataForViewEdit("SalesOrderAccChild", Id, 1, 24, 1);
                // Totals are worked out only after all lines and the stored account rows are in
                // place.
                AccountTotalsCalc();
            }
            catch (Exception ex)
            {
                // A failure part-way is logged and the constructor still returns, leaving whatever
                // was read before the failure.
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Fills the choice lists and the sales account heads for a new order.
        /// </summary>
        public void LoadDefaults()
        {
            SeriesList = GetData.GetInv_Name_Id_List("SeriesSalesOrder", 0, 0, 0, 0).DefaultView;
            LedgerNameList = GetData.GetInv_Name_Id_List("Customer", 0, 0, 0, 0).DefaultView;
            SalesManNameList = GetData.GetInv_Name_Id_List("Employee", 0, 0, 0, 0).DefaultView;
            PriceListNameList = GetData.GetInv_Name_Id_List("PriceList", 0, 0, 0, 0).DefaultView;
            PendingOrderList = GetData.PendingSaleseOrder().DefaultView;
            // Fresh SALES account heads for a new order; the Id constructor overwrites them.
            AccTotals = GetData.ScreenAccountHeads("SALES");
            BillDate = DateTime.Now;
        }

        /// <summary>
        /// Refuses an order without a series or without quantities, and a save the user's rights do
        /// not allow; otherwise saves it, prints it when PrintFlg is set, and returns true.
        /// </summary>
        public bool Save()
        {
            // Lines are renumbered 1, 2, 3 and so on in their current order, so the Slno values
            // sent have no gaps after lines were removed or moved.
            int Slno = 1;
            foreach (SalesItemsViewModel s in SalesItems)
            {
                s.Slno = Slno++;
            }
            // Totals and AccDetail are rebuilt from the renumbered lines before the checks and the
            // save.
            AccountTotalsCalc();
            if (Series == string.Empty)
            {
                MessageBox.Show("Please Select Series");
                return false;
            }
            // Lines with ItemId 0 are ignored, and paid, free and replacement quantities all
            // count. Example: a single item line with Qty 0 and FQty 2 sums to 2, so it passes.
            if (SalesItems.Where(s => s.ItemId != 0).Sum(s => s.Qty + s.FQty + s.RplQty) == 0)
            {
                MessageBox.Show("No Items to Save");
                return false;
            }
            // The right checked follows SaveMode: Save for a new order, Update for a loaded one.
            if (Util.ValidateRights(UserAccessLevel, SaveMode == "SAVE" ? "Save" : "Update") == false)
            {
                MessageBox.Show("Insufficient Rights");
                return false;
            }
            try
            {
                DataStructs.SaveSalesOrder Order = new DataStructs.SaveSalesOrder();
                Order.SalesOrderId = SalesOrderId;
                Order.Series = Series;
                Order.Vno = Vno;
                // The financial year comes from the company settings, not from BillDate.
                Order.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                Order.BillDate = BillDate;
                Order.LedgerId = LedgerId;
                Order.SalesmanId = SalesmanId;
                // Every order is sent with delivery man 1 and an empty AgnstSeries;
                // SalesOrderProcessing passes its own DeliveryManId when it turns orders into
                // bills.
                Order.DeliverymanId = 1;
                Order.PriceListId = PriceListId;
                Order.GodownId = GodownId;
                Order.AgnstSeries = string.Empty;
                Order.ItemTotal = ItemTotal;
                Order.TaxAbleAmt = TaxAbleAmt;
                Order.SalesAccountVal = SalesAccountVal;
                Order.TaxTotal = TaxTotal;
                Order.LineDiscountTotalAmt = LineDiscountTotalAmt;
                Order.LineSchemeTotalAmt = LineSchemeTotalAmt;
                Order.GrandTotal = GrandTotal;
                Order.RoundOff = RoundOff;
                Order.Narration = Narration;
                Order.AutoRoundOff = AutoRoundOff;
                Order.SaveMode = SaveMode;
                // The lines' tax rows (@ItemTaxDet) as the sales bill's view model gives them.
                SalesOrderId = new SaveData().SaveSalesOrder(Order, GetItemDet(), new SalesMaster { SalesItems = SalesItems }.ItemTaxDet, AccDetail);
                // PrintFlg is cleared after printing, so a later save prints only if the flag is
                // set again.
                if (PrintFlg)
                {
                    new WindowsPrint().PrintSalesOrder(SalesOrderId);
                    PrintFlg = false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Messages starting with ## are shown to the user as they are, and any other error
                // is logged; either way Save returns false.
                if (ex.Message.StartsWith("##"))
                {
                    MessageBox.Show(ex.Message);
                }
                else
                {
                    Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the order totals from the lines and AccTotals as SalesMaster.AccountTotalsCalc
        /// does: displayed tax components grouped per ledger (LINESCHEMEAMOUNT deducts), the account
        /// heads added, and the total rounded to the rupee when AutoRoundOff is set.
        /// </summary>
        public void AccountTotalsCalc()
        {
            // An empty table with the TaxConf columns of a new line, so the merge has a schema
            // even with no lines; each line's tax rows are appended to it.
            DataTable dtLedger = new SalesItemsViewModel().TaxConf.Clone();
            foreach (SalesItemsViewModel s in SalesItems)
            {
                dtLedger.Merge(s.TaxConf);
            }
            ItemTotal = Math.Round(SalesItems.Sum(p => p.ItemTotal), 2);
            TaxAbleAmt = Math.Round(SalesItems.Sum(p => p.Taxable), 2);
            TaxTotal = Math.Round(SalesItems.Sum(p => p.TaxTot), 2);
            LineDiscountTotalAmt = Math.Round(SalesItems.Sum(p => p.LineDiscountAmountTot), 2);
            LineSchemeTotalAmt = Math.Round(SalesItems.Sum(p => p.LineSchemeAmountTot), 2);
            // With no tax rows the method stops here: the line totals above are updated, but
            // SalesAccountVal, RoundOff, GrandTotal and AccDetail keep their previous values.
            if (dtLedger.Rows.Count == 0)
            {
                return;
            }
            // Displayed tax rows of all lines are grouped by ledger, component name, IsLedger and
            // account head, summing ComputedAmount. Example: two lines with 45 and 27 on the same
            // tax ledger give one row of Amount 72; a LINESCHEMEAMOUNT group of 10 gets
            // ValueConverter -1 and FinalAmount -10.
            var CompInfo = from DataRow b in dtLedger.AsEnumerable()
                           where b.Field<bool>("IsDisplayed")
                           group b by new { LedgerId = b.Field<int>("LedgerId"), LedgerName = b.Field<string>("TaxComponentName"), IsLedger = b.Field<bool>("IsLedger"), AccountHeadId = b.Field<int>("AccountHeadId") } into g
                           select new
                           {
                               // The account-row columns that are not derived from tax are fixed:
                               // Slno 0, not grid data, not calculated, CalcLogic 0 and EditPerc
                               // 0.
                               Slno = 0,
                               g.Key.LedgerId,
                               g.Key.LedgerName,
                               Amount = g.Sum(x => x.Field<decimal>("ComputedAmount")),
                               ValueConverter = g.Key.LedgerName == "LINESCHEMEAMOUNT" ? -1m : 1m,
                               FinalAmount = g.Sum(x => x.Field<decimal>("ComputedAmount")) * (g.Key.LedgerName == "LINESCHEMEAMOUNT" ? -1m : 1m),
                               IsGridData = false,
                               IsCalcField = false,
                               CalcLogic = 0,
                               EditPerc = 0m,
                               g.Key.IsLedger,
                               g.Key.AccountHeadId
                           };
            // Groups with no positive amount are dropped unless they post to a ledger.
            var Rows = CompInfo.Where(r => r.Amount > 0 || r.IsLedger).ToList();
            // SalesAccountVal sums the rows of account head 26, while the bill total below sums
            // only the IsLedger rows.
            SalesAccountVal = Math.Round(Convert.ToDouble(Rows.Where(r => r.AccountHeadId == 26).Sum(r => r.FinalAmount)), 2);
            double FinalAmt = Math.Round(Convert.ToDouble(Rows.Where(r => r.IsLedger).Sum(r => r.FinalAmount)), 2);
            if (AccTotals.Rows.Count > 0)
            {
                // FinalAmount becomes a computed column, so each account head's sign comes from
                // its ValueConverter; only rows with a non-zero LedgerId enter the sum.
                AccTotals.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
                FinalAmt += Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(FinalAmount)", "LedgerId<>0").ToString()), 2);
            }
            if (AutoRoundOff)
            {
                // Rounds to the whole unit with .NET's default round-half-to-even. Example:
                // 1234.56 gives 1235 and RoundOff 0.44, while 1234.5 gives 1234 and RoundOff -0.5.
                // When AutoRoundOff is off, this step leaves RoundOff as it was.
                RoundOff = Math.Round(Math.Round(FinalAmt) - FinalAmt, 2);
            }
            GrandTotal = FinalAmt + RoundOff;
            // AccDetail is rebuilt from the kept tax rows in account-row column order, and the
            // AccTotals rows are merged in after them.
            AccDetail = Util.ToDataTable(Rows.Select(r => new { r.Slno, r.LedgerId, r.LedgerName, r.Amount, r.ValueConverter, r.FinalAmount, r.IsGridData, r.IsCalcField, r.CalcLogic, r.EditPerc }).ToList());
            AccDetail.Merge(AccTotals);
        }

        private DataTable GetItemDet()
        {
            // Only lines with an item are sent, and a null OrdSeries is sent as an empty string.
            var Det = from b in SalesItems
                      where b.ItemId != 0
                      select new
                      {
                          b.Slno, b.ItemId, b.MRP, b.Unit, b.Qty, b.InputRate, b.LineDiscountPercent, b.LineDiscountAmount, b.CashDiscPercentAmt,
                          b.LineSchemePercent, b.LineSchemeAmount, b.ItemTotal, b.LineDiscountAmountTot, b.LineSchemeAmountTot, b.Taxable, b.TaxTot,
                          b.LineTotal, b.SellinPriceOnLc, b.SellinPriceOnMrp, b.ItemBaseUnitId, b.ItemTaxConfId, b.SalesMargin, b.MarginOnMrp,
                          b.OuterPerCase, b.NosPerOuter, b.MaintainBatch, b.MaintainPartNo, b.MrpTax, b.MrpInclOfTax,
                          OrdSeries = b.OrdSeries ?? string.Empty, b.OrdVno, b.OrdFinYear, b.OrderMrp, b.OrderQty, b.OrderRate,
                          b.OuterRate, b.CaseRate, b.BaseUnitRate, b.BaseUnitQty, b.OuterQty, b.CaseQty, b.TaxableInclusiveOfScheme,
                          b.StockException, b.CostException, b.LandingCost, b.FQty, b.RplQty, b.PriceListId, b.SchemeId, b.IsReverseCharge
                      };
            return Util.ToDataTable(Det.ToList());
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            // The handler is copied first, so an unsubscribe on another thread between the check
            // and the call cannot make it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
