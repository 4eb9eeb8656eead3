/*
 * Builds a sales order from a list of ordered items, prices each line from item master data,
 * computes header totals and account postings, and passes the order to a save routine. The
 * parameterised constructor must run first, because it loads the customer ledger's details
 * (including its price list) and the "SALES" account heads. AddOrderItem and AccountTotalsCalc
 * both depend on that state. AddOrderItem fills the shared SalesItems collection and recalculates
 * totals. SaveOrder then renumbers the lines, recalculates again, and sends header, item, tax and
 * account tables to SaveData.SaveSalesOrder, keeping the id it returns.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;

using System.Reflection;
using Horizon_Iris_GST_Connector;

namespace LanvoLor
{
    class SalesOrderObj
    {
        /// <summary>
        /// Nothing in this class changes this flag, so SaveOrder always sends SaveMode "SAVE".
        /// </summary>
        private bool IsNew = true;
        /// <summary>
        /// Order lines. LoadItemDet adds them, and AccountTotalsCalc, GetItemDet, GetItemTaxDet and
        /// ReCalculateSlno read them.
        /// </summary>
        private SalesItemsCollection SalesItems = new SalesItemsCollection();
        private HUtil Util = new HUtil();
        private FetchData GetData = new FetchData();
        private SaveData Save = new SaveData();
        private DataStructs.SaveSalesOrder SaveSalesOrder = new DataStructs.SaveSalesOrder();
        /// <summary>
        /// Account heads for the "SALES" screen, loaded by the constructor. ComputeSubLedgerValues
        /// rewrites the Amount of surcharge rows and adds a FinalAmount expression. The table is
        /// then merged into AccDetail. With the parameterless constructor it stays an empty table,
        /// and the account-head branch of AccountTotalsCalc is skipped.
        /// </summary>
        private DataTable AccTotals = new DataTable();
        /// <summary>
        /// Account posting rows rebuilt by AccountTotalsCalc and passed to the save call. They keep
        /// their previous content when no tax row passes the amount filter.
        /// </summary>
        private DataTable AccDetail = new DataTable();
        /// <summary>
        /// Filled by GetLedgerInfo. Its PriceListId drives item price lookups in LoadItemDet and is
        /// written to the saved header.
        /// </summary>
        private DataStructs.LedgerInfoSalesVoucher LedgerInfo = new DataStructs.LedgerInfoSalesVoucher();

        public int SalesOrderId { get; set; }
        public string Series { get; set; }
        public int Vno { get; set; }
        public int FinYear { get; set; }
        public DateTime BillDate { get; set; }
        public int LedgerId { get; set; }
        public int SalesmanId { get; set; }
        public int DeliverymanId { get; set; }
        public int PriceListId { get; set; }
        public bool UseAdditionalInfoOnBill { get; set; }
        public int BillingAddressId { get; set; }
        public int GodownId { get; set; }
        public string AgnstSeries { get; set; }
        public int AgnstVno { get; set; }
        public int AgnstFinYear { get; set; }
        public double ItemTotal { get; set; }
        public double TaxAbleAmt { get; set; }
        public double SalesAccountVal { get; set; }
        public double TaxTotal { get; set; }
        public double LineDiscountTotalAmt { get; set; }
        public double LineSchemeTotalAmt { get; set; }
        public double DiscAftTaxAmt { get; set; }
        public double GrandTotal { get; set; }
        public double RoundOff { get; set; }
        public double BillCashDiscPer { get; set; }
        public bool IsVatOnMrp { get; set; }
        public string Narration { get; set; }
        public Boolean AutoRoundOff { get; set; }
        public string SaveMode { get; set; }
        public int UserId { get; set; }
        public string MachineName { get; set; }
        public bool IsCash { get; set; }

        #region Constructors
        public SalesOrderObj()
        {

        }

        /// <summary>
        /// LedgerId is assigned before GetLedgerInfo runs, and AccTotals is loaded here, so items
        /// can be added afterwards. The FinYear property is not set; SaveOrder takes the year from
        /// the company info instead.
        /// </summary>
        public SalesOrderObj(string OrderSeries, int OrderVno, DateTime OrderDate, int OrderLedgerId, int OrdSalesmanId, bool _IsCash)
        {
            Series = OrderSeries;
            Vno = OrderVno;
            BillDate = OrderDate;
            LedgerId = OrderLedgerId;
            GetLedgerInfo(LedgerId);
            SalesmanId = OrdSalesmanId;
            IsCash = _IsCash;
            AccTotals = GetData.ScreenAccountHeads("SALES");
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Each requested item can yield zero or more lines, one per master row returned. Totals
        /// are recalculated once, after all items are loaded.
        /// </summary>
        public void AddOrderItem(List<DataStructs.OrderItemDet> ItemDetList)
        {
            for (int i = 0; i < ItemDetList.Count; i++)
            {
                LoadItemDet(ItemDetList[i]);
            }
            AccountTotalsCalc();
        }

        public void SaveOrder()
        {
            var QtyTot = getQtyTot();
            // The total counts Qty, FQty and RplQty together, so an order holding only free or
            // replacement quantity still passes this check.
            if (QtyTot == 0)
            {
                MessageBox.Show("No Items to Save");
                return;
            }
            ReCalculateSlno();
            AccountTotalsCalc();
            try
            {
                SaveSalesOrder.SalesOrderId = SalesOrderId;
                SaveSalesOrder.Series = Series;
                SaveSalesOrder.Vno = Vno;
                // The year comes from the company info, not from the FinYear property.
                SaveSalesOrder.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                SaveSalesOrder.BillDate = BillDate;
                SaveSalesOrder.LedgerId = LedgerId;
                SaveSalesOrder.SalesmanId = SalesmanId;
                // The deliveryman is saved as the salesman.
                SaveSalesOrder.DeliverymanId = SalesmanId;
                SaveSalesOrder.PriceListId = LedgerInfo.PriceListId;
                SaveSalesOrder.UseAdditionalInfoOnBill = false;
                // BillingAddressId is assigned 0 further down, and that later value is what gets
                // saved.
                SaveSalesOrder.BillingAddressId = 1;
                SaveSalesOrder.GodownId = 1;
                SaveSalesOrder.ItemTotal = ItemTotal;
                SaveSalesOrder.TaxAbleAmt = TaxAbleAmt;
                SaveSalesOrder.SalesAccountVal = SalesAccountVal;
                SaveSalesOrder.TaxTotal = TaxTotal;
                SaveSalesOrder.LineDiscountTotalAmt = LineDiscountTotalAmt;
                SaveSalesOrder.LineSchemeTotalAmt = LineSchemeTotalAmt;
                // Several header values are fixed here rather than taken from the matching public
                // properties: DiscAftTaxAmt, IsVatOnMrp, Narration, AutoRoundOff, the
                // against-reference fields and BillCashDiscPer.
                SaveSalesOrder.DiscAftTaxAmt = 0;
                SaveSalesOrder.GrandTotal = GrandTotal;
                SaveSalesOrder.RoundOff = RoundOff;
                SaveSalesOrder.IsVatOnMrp = false;
                SaveSalesOrder.Narration = "";
                SaveSalesOrder.AutoRoundOff = true;
                SaveSalesOrder.AgnstSeries = "";
                SaveSalesOrder.AgnstVno = 0;
                SaveSalesOrder.AgnstFinYear = 0;
                SaveSalesOrder.BillingAddressId = 0;
                SaveSalesOrder.BillCashDiscPer = 0;
                SaveSalesOrder.IsCash = IsCash;
                SaveSalesOrder.SaveMode = IsNew ? "SAVE" : "UPDATE";
                // The item, tax and account tables are rebuilt from the current lines at this
                // point, and the id returned by the save replaces SalesOrderId.
                SalesOrderId = Save.SaveSalesOrder(SaveSalesOrder, GetItemDet(), GetItemTaxDet(), AccDetail);
            }
            catch (Exception ex)
            {
                // Messages beginning with "##" are shown to the user; any other exception is
                // written to the error log, tagged with the class and method name.
                if (ex.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(ex.Message.ToString());
                }
                else
                {
                    Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }

        /// <summary>
        /// Assigns 1, 2, 3... to lines in collection order, overwriting the numbers given when they
        /// were loaded.
        /// </summary>
        private void ReCalculateSlno()
        {
            int i = 1;
            foreach (SalesItemsViewModel Item in SalesItems)
            {
                Item.Slno = i;
                i += 1;
            }
        }

        /// <summary>
        /// Builds the item table (skipping lines with ItemId 0) and adds the rounded sums of Qty,
        /// FQty and RplQty. For example, Qty 5, FQty 1 and RplQty 0 give 6. The empty check matters
        /// because Compute on a table with no rows returns DBNull, which cannot be converted to a
        /// number. The result is 0 in that case.
        /// </summary>
        private double getQtyTot()
        {
            double TotQty;
            TotQty = 0;
            if (GetItemDet().Select("").Count() <= 0)
            {
            }
            else
            {
                TotQty = TotQty + Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(Qty)", "").ToString()), 2);
                TotQty = TotQty + Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(FQty)", "").ToString()), 2);
                TotQty = TotQty + Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(RplQty)", "").ToString()), 2);
            }
            return TotQty;
        }

        /// <summary>
        /// Projects every line with a non-zero ItemId into an anonymous row and turns the list into
        /// a DataTable with Util.ToDataTable. Column names and order follow this projection, so
        /// adding, removing or renaming a field here changes the table handed to the save call.
        /// </summary>
        private DataTable GetItemDet()
        {
            var ItemDet = new DataTable();
            var ItemDetObj = from a in SalesItems.AsEnumerable()
                             where a.ItemId != 0
                             select new
                             {
                                 a.Slno,
                                 a.ItemId,
                                 a.MRP,
                                 a.Unit,
                                 a.Qty,
                                 a.InputRate,
                                 a.LineDiscountPercent,
                                 a.LineDiscountAmount,
                                 a.CashDiscPercentAmt,
                                 a.LineSchemePercent,
                                 a.LineSchemeAmount,
                                 a.ItemTotal,
                                 a.LineDiscountAmountTot,
                                 a.LineSchemeAmountTot,
                                 a.Taxable,
                                 a.TaxTot,
                                 a.LineTotal,
                                 a.SellinPriceOnLc,
                                 a.SellinPriceOnMrp,
                                 a.ItemBaseUnitId,
                                 a.ItemTaxConfId,
                                 a.SalesMargin,
                                 a.MarginOnMrp,
                                 a.OuterPerCase,
                                 a.NosPerOuter,
                                 a.MaintainBatch,
                                 a.MaintainPartNo,
                                 a.MrpTax,
                                 a.MrpInclOfTax,
                                 a.OrdSeries,
                                 a.OrdVno,
                                 a.OrdFinYear,
                                 a.OrderMrp,
                                 a.OrderQty,
                                 a.OrderRate,
                                 a.OuterRate,
                                 a.CaseRate,
                                 a.BaseUnitRate,
                                 a.BaseUnitQty,
                                 a.OuterQty,
                                 a.CaseQty,
                                 a.TaxableInclusiveOfScheme,
                                 a.StockException,
                                 a.CostException,
                                 a.LandingCost,
                                 a.FQty,
                                 a.RplQty,
                                 a.PriceListId,
                                 a.SchemeId,
                                 a.IsReverseCharge
                             };
            ItemDet = Util.ToDataTable(ItemDetObj.ToList());
            return ItemDet;
        }

        private DataTable GetItemTaxDet()
        {
            var ItemTaxConfId = new DataTable();
            ItemTaxConfId.Clear();
            // Starts from an empty copy of the tax-configuration schema of a fresh line, so the
            // merges below have matching columns even when there are no lines.
            ItemTaxConfId = (DataTable)new SalesItemsViewModel().TaxConf.Clone();
            foreach (SalesItemsViewModel Item in SalesItems)
            {
                ItemTaxConfId.Merge(Item.TaxConf);
            }

            var ItemTax = new DataTable();
            // Field<T> reads with non-nullable types require every listed column to be present and
            // non-null. Otherwise the projection throws when the list is built.
            var ItemTaxDet = from b in ItemTaxConfId.AsEnumerable()
                             select new
                             {
                                 TaxComponentSlNo = b.Field<int>("TaxComponentSlNo"),
                                 ItemId = b.Field<int>("ItemId"),
                                 ItemSlno = b.Field<int>("ItemSlno"),
                                 TaxComponentId = b.Field<int>("TaxComponentId"),
                                 TaxComponentName = b.Field<string>("TaxComponentName"),
                                 TaxComponentHashString = b.Field<string>("TaxComponentHashString"),
                                 AssesableValueFormula = b.Field<string>("AssesableValueFormula"),
                                 AssesablePercentage = b.Field<decimal>("AssesablePercentage"),
                                 ComponentPercentage = b.Field<decimal>("ComponentPercentage"),
                                 AssesableAmount = b.Field<decimal>("AssesableAmount"),
                                 ComputedAmount = b.Field<decimal>("ComputedAmount"),
                                 IsBaseTax = b.Field<bool>("IsBaseTax"),
                                 IsTax = b.Field<bool>("IsTax"),
                                 IsLedger = b.Field<bool>("IsLedger"),
                                 IsDisplayed = b.Field<bool>("IsDisplayed"),
                                 LedgerId = b.Field<int>("LedgerId")
                             };
            ItemTax = Util.ToDataTable(ItemTaxDet.ToList());
            return ItemTax;
        }

        /// <summary>
        /// Recomputes header totals and posting rows from the current lines. It runs after items
        /// are added and again just before saving, because lines may change between those calls.
        /// </summary>
        private void AccountTotalsCalc()
        {
            SalesItemsViewModel TmpItem = new SalesItemsViewModel();
            DataTable TaxDet;
            double LedgAmt = 0;
            double NetAmt = 0;
            TaxDet = (DataTable)TmpItem.TaxConf.Clone();
            foreach (SalesItemsViewModel Item in SalesItems)
            {
                TaxDet.Merge(Item.TaxConf);
            }
            // Each header total is the sum over all lines of the matching line field, rounded to 2
            // decimals.
            ItemTotal = Math.Round(SalesItems.Sum(Pi => Pi.ItemTotal), 2);
            TaxAbleAmt = Math.Round(SalesItems.Sum(Pi => Pi.Taxable), 2);
            TaxTotal = Math.Round(SalesItems.Sum(Pi => Pi.TaxTot), 2);
            LineDiscountTotalAmt = Math.Round(SalesItems.Sum(Pi => Pi.LineDiscountAmountTot), 2);
            LineSchemeTotalAmt = Math.Round(SalesItems.Sum(Pi => Pi.LineSchemeAmountTot), 2);

            // Only tax rows flagged IsDisplayed are used. They are grouped per ledger, component
            // name, ledger flag and account head, and their ComputedAmount values are added. For
            // example, two lines each contributing 9.00 to the same ledger give one row of 18.00.
            var Accountable = from b in TaxDet.AsEnumerable()
                              where b.Field<bool>("IsDisplayed").Equals(true)
                              group b by new
                              {
                                  LedgerId = b.Field<int>("LedgerId"),
                                  LedgerName = b.Field<string>("TaxComponentName"),
                                  IsLedger = b.Field<bool>("IsLedger"),
                                  AccountHeadId = b.Field<int>("AccountHeadId")
                              } into g
                              let list = g.ToList()
                              select new
                              {
                                  LedgerId = g.Key.LedgerId,
                                  LedgerName = g.Key.LedgerName,
                                  IsLedger = g.Key.IsLedger,
                                  IsRoundOff = 1,
                                  Amount = list.Sum(x => x.Field<decimal>("ComputedAmount")),
                                  AccountHeadId = g.Key.AccountHeadId
                              };
            DataTable NTMp = new DataTable();
            NTMp = Util.ToDataTable(Accountable.ToList());
            if (NTMp.Select("").Count() > 0)
            {
                if (!NTMp.Columns.Contains("ValueConverter"))
                {
                    NTMp.Columns.Add("ValueConverter", typeof(decimal));
                }
                foreach (DataRow row in NTMp.Rows)
                {
                    // The grouped row named LINESCHEMEAMOUNT gets a ValueConverter of -1; all
                    // other rows leave it unset.
                    if (row["LedgerName"].ToString() == "LINESCHEMEAMOUNT")
                    {
                        row["ValueConverter"] = Convert.ToDecimal(-1);
                    }
                }
            }

            DiscAftTaxAmt = 0;

            var DistAccTotals = new DataTable();
            // Keeps rows with a positive amount or a ledger flag. The same filter is evaluated
            // twice: once to test for rows and once to copy them.
            if (NTMp.Select("Amount > '0' or IsLedger=1").Count() > 0)
            {
                DistAccTotals = NTMp.Select("Amount > '0' or IsLedger=1").CopyToDataTable();
                // Rows with AccountHeadId 26 are summed into SalesAccountVal. When none match,
                // Compute yields DBNull and the value becomes 0.
                object SalesAccSum = DistAccTotals.Compute("Sum(Amount)", "AccountHeadId=26");
                SalesAccountVal = SalesAccSum == DBNull.Value ? 0 : Math.Round(Convert.ToDouble(SalesAccSum.ToString()), 2);
                LedgAmt = Math.Round(Convert.ToDouble(DistAccTotals.Compute("Sum(Amount)", "IsLedger=1").ToString()), 2);
                if (AccTotals.Select("").Count() > 0)
                {
                    // Surcharge amounts must be refreshed before FinalAmount is evaluated, because
                    // FinalAmount is computed from Amount times ValueConverter. Only rows with a
                    // non-zero LedgerId enter the net amount. AccTotals must provide the Amount,
                    // ValueConverter, FinalAmount and LedgerId columns.
                    ComputeSubLedgerValues();
                    AccTotals.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
                    NetAmt = LedgAmt + Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(FinalAmount)", "LedgerId<>0").ToString()), 2);
                }
                else
                {
                    NetAmt = LedgAmt + 0;
                }
                // Math.Round uses round-half-to-even by default. NetAmt 1234.56 rounds to 1235,
                // giving RoundOff 0.44 and GrandTotal 1235. NetAmt 1234.40 gives RoundOff -0.4 and
                // GrandTotal 1234. NetAmt 1234.50 rounds to 1234.
                RoundOff = Math.Round((Math.Round(NetAmt) - NetAmt), 2);
                GrandTotal = NetAmt + RoundOff;

                // Each kept row becomes a posting row with a currency converter of 1, and the same
                // amount as both DestAmount and LedgerAmount. The AccTotals rows are then merged
                // in, so the saved table holds both sets.
                var AccDetails = from b in DistAccTotals.AsEnumerable()
                                 select new
                                 {
                                     AccountingTranId = 0,
                                     LedgerId = b.Field<int>("LedgerId"),
                                     LedgerName = b.Field<string>("LedgerName"),
                                     DestAmount = b.Field<decimal>("Amount"),
                                     CurrencyConvertor = Convert.ToDecimal(1),
                                     LedgerAmount = b.Field<decimal>("Amount"),
                                     IsLocationEntryDone = Convert.ToBoolean(0),
                                     DelTaxPosted = Convert.ToBoolean(0),
                                     CashBankCheqAgnstLedgerId = 0,
                                     InterstAmount = Convert.ToDecimal(0)
                                 };
                AccDetail = Util.ToDataTable(AccDetails.ToList());
                AccDetail.Merge(AccTotals);
            }
        }

        /// <summary>
        /// For every row flagged IsSurcharge, replaces Amount with a percentage of its parent
        /// ledger's Amount. Rows are handled in Select order, so a surcharge on another surcharge
        /// uses whatever value its parent holds at that moment.
        /// </summary>
        private void ComputeSubLedgerValues()
        {
            if (AccTotals.Rows.Count == 0) return;

            string strFil = "IsSurcharge = 1";
            DataRow[] foundRow = AccTotals.Select(strFil);
            for (int i = 0; i < foundRow.Length; i++)
            {
                int SLid = 0;
                SLid = Convert.ToInt32(foundRow[i]["LedgerId"].ToString());
                foundRow[i]["Amount"] = Math.Round(GetSubLedgerVal(AccTotals, SLid), 2);
            }
        }

        /// <summary>
        /// Result = parent Amount × SurchargePercent / 100, rounded to 2 decimals. For example, a
        /// parent of 1000 at 10 percent gives 100. Both this ledger and its SurchargeParentLedger
        /// must exist in the table, since First throws when no row matches.
        /// </summary>
        private Double GetSubLedgerVal(DataTable Dat, int LedgerId)
        {
            int PLedgId = 0;
            Double SurchargePer = 0;
            DataRow Drow;
            Drow = Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(LedgerId)).First();
            PLedgId = Convert.ToInt32(Drow["SurchargeParentLedger"].ToString());
            SurchargePer = Convert.ToDouble(Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(LedgerId)).First()["SurchargePercent"].ToString());
            return Math.Round(Convert.ToDouble(Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(PLedgId)).First()["Amount"].ToString()) * SurchargePer / 100, 2);
        }

        /// <summary>
        /// Copies ledger details from the first returned table. If several rows come back, the last
        /// one wins. With no table or no rows, LedgerInfo keeps its defaults, including
        /// PriceListId.
        /// </summary>
        private void GetLedgerInfo(long LedgerId)
        {
            DataSet Dst = new DataSet();
            Dst = GetData.GetLedgerIdInfoForSales(LedgerId);
            if (Dst.Tables.Count >= 1)
            {
                foreach (DataRow Row in Dst.Tables[0].Rows)
                {
                    LedgerInfo.LedgerName = Row["LedgerName"].ToString();
                    LedgerInfo.BillWiseCreditLimit = Convert.ToDouble(Row["BillWiseCreditLimit"].ToString());
                    LedgerInfo.BillWiseCreditDays = Convert.ToInt32(Row["BillWiseCreditDays"].ToString());
                    LedgerInfo.OverallCreditLimit = Convert.ToDouble(Row["OverallCreditLimit"].ToString());
                    LedgerInfo.MaxNoOfPendingBills = Convert.ToInt32(Row["MaxNoOfPendingBills"].ToString());
                    LedgerInfo.SeriesWiseBlocking = Convert.ToBoolean(Row["SeriesWiseBlocking"].ToString());
                    LedgerInfo.BalAmt = Convert.ToDouble(Row["BalAmt"].ToString());
                    LedgerInfo.PriceListId = Convert.ToInt32(Row["PriceListId"].ToString());
                    LedgerInfo.PriceListName = Row["PriceListName"].ToString();
                    LedgerInfo.CustomerEmail = Row["EmailId"].ToString();
                    LedgerInfo.PendingBillCount = Convert.ToInt32(Row["PendingBillCount"].ToString());
                    LedgerInfo.PendingBillDayCount = Convert.ToInt32(Row["PendingBillDayCount"].ToString());
                }
            }
        }

        /// <summary>
        /// Fetches master rows for one item using the ledger's price list. Each row is turned into
        /// a line with unit choices of the base unit, OUTER and CASES.
        /// </summary>
        private void LoadItemDet(DataStructs.OrderItemDet ItemDet)
        {
            DataTable TmpTable = new DataTable();

            TmpTable.Clear();

            TmpTable = GetData.GetMastDataForViewEdit("SalesItemAdd", ItemDet.ItemId, LedgerInfo.PriceListId, LedgerId, 1);
            foreach (DataRow TmpRow in TmpTable.Rows)
            {
                SalesItemsViewModel ChildRow = new SalesItemsViewModel();
                // Uses the count before adding, so the first line gets 0. SaveOrder renumbers
                // lines before saving.
                ChildRow.Slno = SalesItems.Count;
                ChildRow.ItemName = TmpRow["ItemName"].ToString().Trim();
                ChildRow.ItemId = Convert.ToInt32(TmpRow["ItemId"].ToString());
                ChildRow.ItemBaseUnitId = (int)TmpRow["UnitId"];
                ChildRow.ItemBaseUnitName = (string)TmpRow["UnitName"];
                ChildRow._InputUnitList.Add((string)TmpRow["UnitName"]);
                ChildRow._InputUnitList.Add("OUTER");
                ChildRow._InputUnitList.Add("CASES");
                ChildRow.Unit = (string)TmpRow["UnitName"];
                ChildRow.MRP = Convert.ToDouble(TmpRow["Mrp"]);
                ChildRow.TaxPer = Convert.ToDouble(TmpRow["TaxPer"]);
                // The rate is the tax-exclusive MRP when the company setting is on, otherwise the
                // default selling rate. If reading the default rate fails, the item id is shown
                // and loading continues with the line's initial rate.
                if (HorizonMainClass.CompanyConfig.COMPUTETAXABLERATEFROMMRP == true)
                {
                    ChildRow.InputRate = Convert.ToDouble(TmpRow["MrpExclOfTax"]);
                }
                else
                {
                    try
                    {
                        ChildRow.InputRate = Convert.ToDouble(TmpRow["DefaultSelRate"]);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(ChildRow.ItemId.ToString());
                    }
                }
                ChildRow.ItemTaxConfId = (int)TmpRow["TaxConfId"];
                ChildRow.SalesMargin = Convert.ToDouble(TmpRow["SalesMargin"]);
                ChildRow.MarginOnMrp = Convert.ToDouble(TmpRow["MarginOnMrp"]);
                ChildRow.OuterPerCase = (int)TmpRow["OuterPerCase"];
                ChildRow.NosPerOuter = (int)TmpRow["NosPerOuter"];
                ChildRow.MaintainBatch = (bool)TmpRow["MaintainBatch"];
                ChildRow.MaintainPartNo = (bool)TmpRow["MaintainPartNo"];
                ChildRow.MrpTax = (bool)TmpRow["MrpTax"];
                ChildRow.MrpInclOfTax = (bool)TmpRow["MrpIncTax"];
                ChildRow.TaxableInclusiveOfScheme = (bool)TmpRow["TaxableInclusiveOfScheme"];
                ChildRow.TaxConf = GetTaxConf(LedgerId, ChildRow.ItemId, ChildRow.ItemTaxConfId, "S");
                ChildRow.BaseUnitRate = Convert.ToDouble(TmpRow["DefaultSelRate"]);
                // The master discount values set here are replaced a few lines below by the
                // discount and scheme values from the order.
                ChildRow.LineDiscountAmount = Convert.ToDouble(TmpRow["DiscountAmt"]);
                ChildRow.LineDiscountPercent = Convert.ToDouble(TmpRow["DiscountPer"]);
                ChildRow.AllowDecimalQty = (bool)TmpRow["AllowDecimal"];
                ChildRow.OrdSeries = string.Empty;
                ChildRow.Stock = Convert.ToDouble(TmpRow["StockBalance"]);
                ChildRow.Cost = Convert.ToDouble(TmpRow["Cost"]);
                ChildRow.Discription = TmpRow["Discription"].ToString().Trim();
                ChildRow.Qty = ItemDet.Qty;
                ChildRow.FQty = ItemDet.FreeQty;
                ChildRow.RplQty = ItemDet.RplQty;
                ChildRow.LineDiscountPercent = ItemDet.DiscPercent;
                ChildRow.LineDiscountAmount = ItemDet.DiscAmount;
                ChildRow.LineSchemePercent = ItemDet.SchPercent;
                ChildRow.LineSchemeAmount = ItemDet.SchAmount;
                // Runs after all inputs are set, so the line figures that AccountTotalsCalc and
                // GetItemDet read reflect the ordered quantities and discounts.
                ChildRow.CalculateValues();
                SalesItems.Add(ChildRow);
            }
        }

        /// <summary>
        /// Builds a single command text from the arguments and passes it to
        /// GetData.PurchaseWindowTaxConf. Numeric arguments are inserted as ints, and quotes in
        /// TransactionType are doubled. For example, ledger 12, item 34, configuration 2 and "S"
        /// give GetItemTaxConfiguration 12, 34, 2,'S'.
        /// </summary>
        private DataTable GetTaxConf(int LedgerId = 0, int ItemID = 0, int TaxConfId = 1, string TransactionType = "P")
        {
            DataTable TmpTable = new DataTable();
            TmpTable = GetData.PurchaseWindowTaxConf("GetItemTaxConfiguration " + LedgerId + ", " + ItemID + ", " + TaxConfId + ",'" + (TransactionType ?? string.Empty).Replace("'", "''") + "'");
            return TmpTable;
        }

        #endregion Methods
    }
}
