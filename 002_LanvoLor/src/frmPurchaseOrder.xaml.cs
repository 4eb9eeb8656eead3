/*
 * Runs a WPF purchase order entry window. The user picks a series and voucher number, a supplier
 * and item lines, and the code turns those lines into tax, account and grand totals. It then hands
 * header, item, tax and account tables to SaveData. Item lines live in PurchOrdItems, which is
 * bound to ItemsGrid; AccountTotalsCalc reads them to fill the totals fields, AccDetail and the
 * summary grids, and cmdSave_Click runs it again just before copying those fields into
 * SavePurchaseOrder. Orders are loaded through LoadScreenData from the search grid, the history
 * grid or the header list, and loading switches the Save caption to "Update", which later decides
 * the save mode and the rights check. ReFreshScreen resets the shared fields and controls and is
 * the common start for new entry, for loading and for the end of a save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace LanvoLor
{
    public partial class frmPurchaseOrder
    {
        #region Declarations
        /// <summary>
        /// Item list shown in ItemsChildDisplayGrid. ItemsGrid_BeginningEdit_1 reloads it each time
        /// the item column starts editing, and KeyPressItemDetDataGrid narrows its
        /// DefaultView.RowFilter as the user types.
        /// </summary>
        DataTable Dt = new DataTable();
        /// <summary>
        /// Account head rows bound to LedgerDisplayGrid. They start as the "PURCH" heads and are
        /// swapped for the saved account rows when an order is loaded. AccountTotalsCalc fills
        /// their surcharge amounts and FinalAmount column before merging them into AccDetail.
        /// </summary>
        DataTable AccTotals = new DataTable();
        /// <summary>
        /// List shared by DisplayGrid and SearchDataGrid. Whichever text box last got focus
        /// replaces it, so the key handlers filter whatever list that box loaded.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Header rows of the order being loaded; each row read in LoadScreenData fills the header
        /// controls.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();
        /// <summary>
        /// Id handed to the print step. It is first set from cmbSeries.Tag and then replaced by the
        /// value SaveData.SavePurchaseOrder returns.
        /// </summary>
        int PurchaseOrderId;
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();
        DataGridHelper Dg = new DataGridHelper();
        WindowControlFlow WinCntrl = new WindowControlFlow();
        /// <summary>
        /// Item lines bound to ItemsGrid. ReFreshScreen and LoadOrderItems replace this instance,
        /// so each replacement is followed by reassigning ItemsGrid.ItemsSource; without that the
        /// grid would keep showing the old collection.
        /// </summary>
        PurchaseItemsCollection PurchOrdItems = new PurchaseItemsCollection();
        /// <summary>
        /// Header record filled in cmdSave_Click just before SaveData is called; the same instance
        /// is reused for every save.
        /// </summary>
        DataStructs.SavePurchaseOrder SavePurchaseOrder = new DataStructs.SavePurchaseOrder();
        /// <summary>
        /// Account lines sent with the save: the displayed tax totals followed by the merged
        /// AccTotals rows. Each AccountTotalsCalc that finds a row to show rebuilds it, and
        /// ReFreshScreen clears it.
        /// </summary>
        DataTable AccDetail = new DataTable();
        /// <summary>
        /// Credit and pricing details of the chosen supplier, filled by GetLedgerInfo.
        /// </summary>
        DataStructs.LedgerInfoSalesVoucher LedgerInfo = new DataStructs.LedgerInfoSalesVoucher();
        WindowsPrint WPrn = new WindowsPrint();
        /// <summary>
        /// The "against" series, voucher number and financial year come from a loaded order and are
        /// written back unchanged on save. ReFreshScreen resets them to empty and zero for new
        /// entry.
        /// </summary>
        string AgnstSeries = string.Empty;
        int AgnstVno = 0;
        int AgnstFinYear = 0;
        /// <summary>
        /// Last voucher number read by GetVoucherNo, which also writes it into txtVno.
        /// </summary>
        int Vno = 1;
        string DataString = string.Empty;
        string DataId = string.Empty;
        string FormType = string.Empty;
        string LstName = string.Empty;
        /// <summary>
        /// Row that owns the item-column edit. It is set together with IsEditingRow in
        /// ItemsGrid_BeginningEdit_1, and the popup handler uses it to find the row to fill or
        /// refocus.
        /// </summary>
        DataGridRow _currentEditingRow = null;
        /// <summary>
        /// Set only by cmdPrint_Click_1. cmdSave_Click prints after a permitted save when it is
        /// true and then clears it.
        /// </summary>
        bool PrnFlg = false;
        /// <summary>
        /// Number of popup rows left after the last filter. A Down key moves into the popup only
        /// when this is above zero.
        /// </summary>
        int ItemFilterCount;
        /// <summary>
        /// Set by GetVoucherNo. When false, the voucher box is disabled on focus and the cursor
        /// skips to the entry date.
        /// </summary>
        bool IsManual;
        /// <summary>
        /// Lock on the row whose item is being chosen. It is true from the first item-column edit
        /// until one of these clears it: Enter on column 11, Up, an edit in another column, or a
        /// cancelled row edit. While it is true, a commit of the row is refused.
        /// </summary>
        bool IsEditingRow;
        int ItemGridCurCol;
        /// <summary>
        /// Rounded totals written by AccountTotalsCalc and copied into SavePurchaseOrder by
        /// cmdSave_Click; ReFreshScreen sets them to zero.
        /// </summary>
        double ItemTotal;
        double TaxAbleAmt;
        double PurchaseAccountVal;
        double TaxTotal;
        double LineDiscountTotalAmt;
        double LineSchemeTotalAmt;
        double DiscAftTaxAmt;
        #endregion

        #region Shortcut Keys
        /// <summary>
        /// Alt+S, added in the constructor, runs the same path as the Save button.
        /// </summary>
        public static readonly RoutedCommand cmdSaveSales = new RoutedCommand();
        private void cmdSaveSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            cmdSave_Click(sender, e);
        }

        /// <summary>
        /// Alt+P runs cmdPrint_Click_1, which sets the print flag and saves.
        /// </summary>
        public static readonly RoutedCommand cmdPrintSales = new RoutedCommand();
        private void cmdPrintSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            cmdPrint_Click_1(sender, e);
        }
        #endregion

        #region Local Declaration
        /// <summary>
        /// Access level passed to Util.ValidateRights together with the action name on every save,
        /// update or delete.
        /// </summary>
        string UserAccessLevel = "";
        #endregion

        #region Constructors 
        /// <summary>
        /// Before the window loads, ItemsGrid is bound to the empty collection and
        /// LedgerDisplayGrid to the "PURCH" account heads. DlgLedgerSum and DlgPurchaseOrderList
        /// get MainGrid as their parent before the supplier and order handlers use them.
        /// </summary>
        public frmPurchaseOrder(string UserAccessLevel)
        {
            InitializeComponent();
            ItemsGrid.ItemsSource = PurchOrdItems;
            AccTotals = GetData.ScreenAccountHeads("PURCH");
            LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
            this.UserAccessLevel = UserAccessLevel;
            DlgLedgerSum.SetParent(MainGrid);
            DlgPurchaseOrderList.SetParent(MainGrid);

            //For Short Cut Keys
            cmdSaveSales.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Alt));
            // The gestures are added to static commands, so they belong to the command objects
            // shared by every instance of the window.
            cmdPrintSales.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Alt));
        }
        #endregion

        #region Functions

        //ReCalculate the Sl.No.
        void ReCalculateSlno()
        {
            // Renumbers lines in collection order starting at 1; for example, lines holding Slno
            // 0, 1, 2 become 1, 2, 3.
            var i = 1;
            foreach (PurchaseItemsViewModel pi in PurchOrdItems)
            {
                pi.Slno = i;
                i++;
            }
        }

        //Load Screen Data
        void LoadScreenData(int Id, string DataName = "")
        {
            // The screen is reset first so no item lines, totals or against values from the
            // previous order remain. If the master query returns no row, the screen stays blank.
            // Any failure, such as a bad conversion, is logged and leaves the screen partly
            // filled.
            try
                {
                    ReFreshScreen();
                    MastDataViewEdit.Clear();
                    MastDataViewEdit = GetData.GetMastDataForViewEdit("PurchaseOrderMaster", Id, 1, 24, 1);
                    foreach (DataRow dr in MastDataViewEdit.Rows)
                    {
                        // The PurchaseId is kept in cmbSeries.Tag, and cmdSave_Click reads it as
                        // the id to update.
                        cmbSeries.Tag = Convert.ToInt32(dr["PurchaseId"].ToString());
                        cmbSeries.Text = dr["Series"].ToString().Trim();
                        txtVno.Text = dr["Vno"].ToString().Trim();
                        DtpEntryDate.SelectedDate = Convert.ToDateTime(dr["BillDate"].ToString());
                        DtpInvoiceDate.SelectedDate = Convert.ToDateTime(dr["InvDate"].ToString());
                        txtSupplier.Text = dr["LedgerName"].ToString().Trim();
                        txtSupplier.Tag = Convert.ToInt32(dr["LedgerId"].ToString());
                        // The against values go into fields rather than controls, so they last
                        // until the save writes them back.
                        AgnstSeries = dr["AgnstSeries"].ToString().Trim();
                        AgnstVno = Convert.ToInt32(dr["AgnstVno"].ToString().Trim());
                        AgnstFinYear = Convert.ToInt32(dr["AgnstFinYear"].ToString().Trim());
                        txtNarration.Text = dr["Narration"].ToString().Trim();
                        // Convert.ToBoolean on text accepts "True" or "False" in any case and
                        // throws FormatException on anything else.
                        chkAutoRoundOff.IsChecked = Convert.ToBoolean(dr["AutoRoundOff"].ToString());
                        // Items are loaded before the account rows and the totals because
                        // AccountTotalsCalc sums the item lines and their TaxConf tables.
                        LoadScreenChildData(Id);
                        // The saved account rows replace the default "PURCH" heads, so amounts
                        // entered on the order show again in LedgerDisplayGrid.
                        AccTotals = GetData.GetMastDataForViewEdit("PurchaseOrderAccChild", Id, 1, 24, 1);
                        LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                        AccountTotalsCalc();
                    }
                }
            catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
        }

        //Load Item Details in Screen
        void LoadScreenChildData(int Id)
        {
           try
                {
                    var DatIt = GetData.GetMastDataForViewEdit("PurchaseOrderItemChild", Id, 1, 24, 1);
                    foreach (DataRow dr in DatIt.Rows)
                        {
                            var inv = new PurchaseItemsViewModel();
                            inv.Slno = (int)dr["Slno"];
                            inv.ItemName = dr["ItemName"].ToString().Trim();
                            inv.MRP = Convert.ToDouble(dr["Mrp"]);
                            inv.ItemId = (int)dr["ItemId"];
                            inv.ItemBaseUnitId = (int)dr["ItemBaseUnitId"];
                            inv.ItemBaseUnitName = dr["ItemBaseUnitName"].ToString().Trim();
                            // The unit choices are always the item's base unit followed by "OUTER"
                            // and "CASES", in that order.
                            inv._InputUnitList.Add(dr["ItemBaseUnitName"].ToString().Trim());
                            inv._InputUnitList.Add("OUTER");
                            inv._InputUnitList.Add("CASES");
                            inv.Unit = dr["Unit"].ToString().Trim();
                            inv.ItemTaxConfId = (int)dr["ItemTaxConfId"];
                            inv.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                            inv.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                            inv.OuterPerCase = (int)dr["OuterPerCase"];
                            inv.NosPerOuter = (int)dr["NosPerOuter"];
                            inv.MaintainBatch = (bool)dr["MaintainBatch"];
                            inv.MaintainPartNo = (bool)dr["MaintainPartNo"];
                            inv.MrpTax = (bool)dr["MrpTax"];
                            inv.MrpInclOfTax = (bool)dr["MrpInclOfTax"];
                            inv.OrdSeries = dr["OrdSeries"].ToString().Trim();
                            inv.OrdVno = (int)dr["OrdVno"];
                            inv.OrdFinYear = (int)dr["OrdFinYear"];
                            inv.OrderMrp = Convert.ToDouble(dr["OrderMrp"]);
                            inv.OrderRate = Convert.ToDouble(dr["OrderRate"]);
                            inv.OrderQty = Convert.ToDouble(dr["OrderQty"]);
                            inv.TaxableInclusiveOfScheme = (bool)dr["TaxableInclusiveOfScheme"];
                            inv.FQty = Convert.ToDouble(dr["FreeQty"]);
                            inv.RplQty = Convert.ToDouble(dr["RplQty"]);
                            inv.Qty = Convert.ToDouble(dr["Qty"]);
                            inv.InputRate = Convert.ToDouble(dr["InputRate"]);
                            inv.LineDiscountPercent = Convert.ToDouble(dr["LineDiscountPercent"]);
                            inv.LineDiscountAmount = Convert.ToDouble(dr["LineDiscountAmount"]);
                            inv.LineSchemePercent = Convert.ToDouble(dr["LineSchemePercent"]);
                            inv.LineSchemeAmount = Convert.ToDouble(dr["LineSchemeAmount"]);
                            // Tax components of a loaded line come from GetItemTaxConf, keyed by
                            // order id, item and line number. New lines instead use GetTaxConf,
                            // keyed by supplier and tax configuration.
                            inv.TaxConf = GetItemTaxConf(Id,inv.ItemId,inv.Slno);
                            // CalculateValues runs after every input and TaxConf are assigned, so
                            // the row totals it produces cover the whole row before the line joins
                            // the collection.
                            inv.CalculateValues();
                            PurchOrdItems.Add(inv);
                        }

                }
            catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
        }

        //Save Function
        void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            // getQtyTot adds Qty, FQty and RplQty over lines that have an item, so a
            // free-goods-only order (Qty 0, FQty 5) still passes. For the date check below, an
            // empty entry date picker converts to DateTime.MinValue, which is then validated like
            // any other date.
            if (getQtyTot() == 0)
            {
                MessageBox.Show("No Items to Save");
                return;
            }
            //Validate Inv Date
            if (Util.ValidateInputDate(Convert.ToDateTime(DtpEntryDate.SelectedDate), HorizonMainClass.CompanyInfo.FinYearBegining) == false)
            {
                MessageBox.Show("Invalid Date");
                return;
            }
            string SaveMsg = "";
            // The caption is the mode: "Save" (set by ReFreshScreen) means a new order, and
            // anything else, such as "Update" set by loading, means an update.
            SaveMsg = cmdSave.Content.ToString();

            // Totals are recomputed here so the fields copied below match the current lines even
            // if Enter was not pressed after the last edit.
            AccountTotalsCalc();
            if (cmbSeries.SelectedValue != null)
            {
                try
                {
                    PurchaseOrderId = Convert.ToInt32(cmbSeries.Tag);
                    SavePurchaseOrder.PurchaseId           = Convert.ToInt32(cmbSeries.Tag);
                    SavePurchaseOrder.Series               = cmbSeries.SelectedValue.ToString().Trim();
                    // A non-numeric voucher text makes Convert.ToInt32 throw FormatException,
                    // which the catch below logs.
                    SavePurchaseOrder.Vno                  = Convert.ToInt32(txtVno.Text.Trim());
                    SavePurchaseOrder.FinYear              = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                    SavePurchaseOrder.BillDate             = Convert.ToDateTime(DtpEntryDate.SelectedDate);
                    SavePurchaseOrder.InvDate              = Convert.ToDateTime(DtpInvoiceDate.SelectedDate);
                    SavePurchaseOrder.SupInvNo             = string.Empty;
                    SavePurchaseOrder.LedgerId             = Convert.ToInt32(txtSupplier.Tag);
                    // Fixed values sent for every order from this window: godown 1, an empty
                    // supplier invoice number, DiscAftTaxAmt 0 and IsVatOnMrp false.
                    SavePurchaseOrder.GodownId             = 1;
                    SavePurchaseOrder.ItemTotal            = ItemTotal;
                    SavePurchaseOrder.TaxAbleAmt           = TaxAbleAmt;
                    SavePurchaseOrder.PurchaseAccountVal   = PurchaseAccountVal;
                    SavePurchaseOrder.TaxTotal             = TaxTotal;
                    SavePurchaseOrder.LineDiscountTotalAmt = LineDiscountTotalAmt;
                    SavePurchaseOrder.LineSchemeTotalAmt   = LineSchemeTotalAmt;
                    SavePurchaseOrder.DiscAftTaxAmt        = 0;
                    // Grand total and round off are read back from the text boxes that
                    // AccountTotalsCalc just filled, so a typed round off is kept when auto round
                    // off is off.
                    SavePurchaseOrder.GrandTotal           = Convert.ToDouble(txtGrandTot.Text.Trim());
                    SavePurchaseOrder.RoundOff             = Convert.ToDouble(txtRoundOff.Text.Trim());
                    SavePurchaseOrder.IsVatOnMrp           = false;
                    SavePurchaseOrder.Narration            = txtNarration.Text.Trim();
                    SavePurchaseOrder.AutoRoundOff         = WinCntrl.ChkBoxVal(chkAutoRoundOff);
                    SavePurchaseOrder.AgnstSeries          = AgnstSeries;
                    SavePurchaseOrder.AgnstVno             = AgnstVno;
                    SavePurchaseOrder.AgnstFinYear         = AgnstFinYear;
                    if (SaveMsg == "Save")
                    {
                        SavePurchaseOrder.SaveMode = "SAVE";
                    }
                    else
                    {
                        SavePurchaseOrder.SaveMode = "UPDATE";
                    }
                    // A ticked delete box overrides both modes; for example, an update with
                    // chkDelete ticked is sent as DELETE.
                    if (chkDelete.IsChecked == true)
                    {
                        SavePurchaseOrder.SaveMode = "DELETE";
                    }

                    // Rights are checked against the caption text, so the caption doubles as the
                    // action name; a delete is checked as "Delete".
                    if (Util.ValidateRights(UserAccessLevel, SavePurchaseOrder.SaveMode == "DELETE" ? "Delete" : SaveMsg.ToString()))
                    {
                        // SaveData gets the header and three tables: item lines from GetItemDet,
                        // per-line tax components from GetItemTaxDet, and AccDetail from the
                        // totals pass above.
                        PurchaseOrderId = Save.SavePurchaseOrder(SavePurchaseOrder, GetItemDet(), GetItemTaxDet(), AccDetail);
                    }
                    else
                    {
                        MessageBox.Show("Insufficient Rights");
                        // A refused save also drops any pending print request.
                        PrnFlg = false;
                        return;
                    }
                    // The print step runs only after a save the rights check allowed. The flag is
                    // reset when printing happens.
                    if (PrnFlg == true)
                    {
                        WPrn.PrintPurchaseOrder(PurchaseOrderId);
                        PrnFlg = false;
                    }
                    // A completed save ends in a full reset, clearing the lines and setting the
                    // caption back to "Save".
                    ReFreshScreen();
                }
                catch (Exception ex)
                {
                   // Messages starting with "##" are shown to the user; any other exception is
                   // only logged.
                   if (ex.Message.ToString().Substring(0,2) == "##")
                    {
                       MessageBox.Show(ex.Message.ToString());
                    }
                   else
                    {
                       Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                    }
                }
            }
            else
            {
                MessageBox.Show("Please Select Series");
                cmbSeries.Focus();
            }
        }

        //Account Totals
        void AccountTotalsCalc()
        {
            // Merges every line's TaxConf into one table and sums line fields into the rounded
            // totals fields. It then groups displayed tax components by ledger and derives the
            // grand total, round off and AccDetail. If no grouped row has a positive amount or a
            // ledger flag, everything after the totals fields is skipped, and the grand total,
            // summary grid and AccDetail keep their previous values.
            var TaxTable = new PurchaseItemsViewModel();
            var TaxConfAggregate = new DataTable();
            var LedgerAmount = 0.0;
            var GrandTotal = 0.0;
            var RndOff = 0.0;
            // Clone copies only the schema of a new view model's TaxConf, giving an empty table
            // with matching columns for Merge. With no lines it stays empty.
            TaxConfAggregate = TaxTable.TaxConf.Clone();
            foreach (PurchaseItemsViewModel pi in PurchOrdItems)
            {
                TaxConfAggregate.Merge(pi.TaxConf);
            }
            // Each total is rounded after summing; for example, lines of 10.004 and 20.004 sum to
            // 30.008, which is stored as 30.01.
            ItemTotal = Math.Round(Convert.ToDouble(PurchOrdItems.Sum(Pi => Pi.ItemTotal)), 2);
            TaxAbleAmt = Math.Round(Convert.ToDouble(PurchOrdItems.Sum(Pi => Pi.Taxable)), 2);
            TaxTotal = Math.Round(Convert.ToDouble(PurchOrdItems.Sum(Pi => Pi.TaxTot)), 2);
            LineDiscountTotalAmt = Math.Round(Convert.ToDouble(PurchOrdItems.Sum(Pi => Pi.LineDiscountAmountTot)), 2);
            LineSchemeTotalAmt = Math.Round(Convert.ToDouble(PurchOrdItems.Sum(Pi => Pi.LineSchemeAmountTot)), 2);

            // Groups only IsDisplayed components by ledger id, component name, ledger flag and
            // account head, summing ComputedAmount. For example, one component at 9.00 on one line
            // and 4.50 on another becomes a single row of 13.50. Every group starts with
            // ValueConverter 1.
            var result2 = from b in TaxConfAggregate.AsEnumerable().Where(b => b.Field<bool>("IsDisplayed").Equals(true))
                        group b by new { LedgerId = b.Field<int>("LedgerId"), LedgerName = b.Field<string>("TaxComponentName"), IsLedger = b.Field<bool>("IsLedger"), AccountHeadId = b.Field<int>("AccountHeadId") } into g
                        let list = g.ToList()
                        select new { g, list } into b
                        select new
                        {
                            LedgerId = b.g.Key.LedgerId,
                            LedgerName = b.g.Key.LedgerName,
                            IsLedger = b.g.Key.IsLedger,
                            ValueConverter = Convert.ToDecimal(1),
                            Amount = b.list.Sum(x => x.Field<decimal>("ComputedAmount")),
                            AccountHeadId = b.g.Key.AccountHeadId
                        };
            var TaxTotDt = new DataTable();
            TaxTotDt = Util.ToDataTable(result2.ToList());

            if (TaxTotDt.Select().Count() > 0)
                {
                    foreach (DataRow dr in TaxTotDt.Rows)
                        {
                            // Scheme rows get ValueConverter -1. This value goes into TaxTableView
                            // and the summary grid, while LedgerAmount below sums Amount without
                            // it.
                            if (dr["LedgerName"].ToString() == "LINESCHEMEAMOUNT")
                                {
                                    dr["ValueConverter"] = Convert.ToDecimal(-1);
                                }
                        }
                }

            DiscAftTaxAmt = 0;
            var TaxTableView = new DataTable();

            // Keeps rows with a positive amount or a ledger flag, so zero-value tax components are
            // left out of the display and AccDetail.
            if (TaxTotDt.Select("Amount > '0' or IsLedger=1").Count() > 0)
                {
                    TaxTableView = TaxTotDt.Select("Amount > '0' or IsLedger=1").CopyToDataTable();
                    TaxSummaryDisplayGrid.ItemsSource = TaxTableView.DefaultView;
                    // PurchaseAccountVal sums the rows with AccountHeadId 25, and LedgerAmount
                    // sums the ledger rows; both are rounded to two places.
                    PurchaseAccountVal = Math.Round(Convert.ToDouble(TaxTableView.Compute("Sum(Amount)", "AccountHeadId=25").ToString()), 2);
                    LedgerAmount = Math.Round(Convert.ToDouble(TaxTableView.Compute("Sum(Amount)", "IsLedger=1").ToString()), 2);
                    if (AccTotals.Select().Count() > 0)
                        {
                            // Surcharge rows must be filled before FinalAmount is summed, because
                            // their Amount depends on the parent ledger's Amount in the same
                            // table.
                            ComputeSubLedgerValues();
                            // FinalAmount becomes a computed column, so it follows later changes
                            // to Amount or ValueConverter, and a ValueConverter of -1 subtracts
                            // that head. For example, LedgerAmount 1000 with heads of 50 at +1 and
                            // 20 at -1 gives 1030.
                            AccTotals.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
                            // Rows with LedgerId 0 are left out of the account head sum.
                            GrandTotal = LedgerAmount + Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(FinalAmount)", "LedgerId<>0").ToString()), 2);
                        }
                    else
                        {
                            GrandTotal = LedgerAmount + 0;
                        }
                    //Round Off
                    if (chkAutoRoundOff.IsChecked == true)
                        {
                            // Round off is the gap to the nearest whole number, and Math.Round
                            // rounds halves to even. For example, 1234.56 gives 0.44 and a total
                            // of 1235, while 1234.50 gives -0.5 and 1234.
                            RndOff = Math.Round(Math.Round(GrandTotal) - GrandTotal, 2);
                            txtRoundOff.Text = RndOff.ToString();
                        }
                    else
                        {
                            // With auto round off off, the typed value is parsed and added as it
                            // is; an empty or non-numeric box throws FormatException here.
                            RndOff = Convert.ToDouble(txtRoundOff.Text.ToString());
                        }

                    GrandTotal += RndOff;
                    txtGrandTot.Text = GrandTotal.ToString();

                    // Each AccDetail row copies Amount into both AmountTot and OrgAmt, with DrOrCr
                    // 1, Cr and IsLedger false, and AccountHeadId and Amount 0. Merge then appends
                    // the AccTotals rows and adds any columns they have that these rows lack.
                    var results = from b in TaxTableView.AsEnumerable()
                                  select new
                                  {
                                      VnoSlNo = 0,
                                      LedgerId = b.Field<int>("LedgerId"),
                                      LedgerName = b.Field<string>("LedgerName"),
                                      AmountTot = b.Field<decimal>("Amount"),
                                      DrOrCr = Convert.ToDecimal(1),
                                      OrgAmt = b.Field<decimal>("Amount"),
                                      Cr = Convert.ToBoolean(0),
                                      IsLedger = Convert.ToBoolean(0),
                                      AccountHeadId = 0,
                                      Amount = Convert.ToDecimal(0)
                                  };
                    AccDetail = Util.ToDataTable(results.ToList());
                    AccDetail.Merge(AccTotals);
                }
        }

        //Sub Ledger Values
        void ComputeSubLedgerValues()
        {
            // For every row flagged IsSurcharge, replaces Amount with a percentage of its parent
            // ledger's Amount. Rows are handled in Select order, so a surcharge whose parent is
            // itself a surcharge uses that parent's Amount as it stands at that moment.
            if (AccTotals.Rows.Count != 0)
                {
                    string expr2 = "IsSurcharge = 1";
                    DataRow[] drFind2 = AccTotals.Select(expr2);
                    for (int i2 = 0; i2 < drFind2.Length; i2++)
                        {
                            int LedgId = 0;
                            LedgId = Convert.ToInt32(drFind2[i2]["LedgerId"].ToString());
                            drFind2[i2]["Amount"] = Math.Round(GetSubLedgerVal(AccTotals, LedgId), 2);
                        }
                }
        }

        //Get Sub Ledger Value
        double GetSubLedgerVal(DataTable Dat, int LedgerId)
        {
            // Finds the row for LedgerId and reads its SurchargeParentLedger and SurchargePercent.
            // It returns the parent's Amount × percent / 100, rounded to two places; for example,
            // a parent of 250.00 at 12.5 gives 31.25. First throws InvalidOperationException when
            // no row matches, so each surcharge and its parent must be in the same table.
            int PLedgId = 0;
            double Percnt = 0.0;
            var DRow = Dat.AsEnumerable().Where(r => r.Field<int>("LedgerId").Equals(LedgerId)).First();
            PLedgId = Convert.ToInt32(DRow["SurchargeParentLedger"].ToString());
            Percnt = Convert.ToDouble(Dat.AsEnumerable().Where(r => r.Field<int>("LedgerId").Equals(LedgerId)).First()["SurchargePercent"].ToString());
            return Math.Round(Convert.ToDouble(Dat.AsEnumerable().Where(r => r.Field<int>("LedgerId").Equals(PLedgId)).First()["Amount"].ToString()) * Percnt / 100, 2);
        }

        //Get Total Qty
        double getQtyTot()
        {
            // Sums the three quantity columns over lines that have an item, and each GetItemDet
            // call rebuilds the table from the collection. An empty table returns 0 without
            // calling Compute.
            double QtyTot = 0.0;
            if (GetItemDet().Select().Count() > 0)
            {
                QtyTot = QtyTot + Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(Qty)", "").ToString()), 2);
                QtyTot = QtyTot + Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(FQty)", "").ToString()), 2);
                QtyTot = QtyTot + Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(RplQty)", "").ToString()), 2);
            }
            return QtyTot;
        }

        //Get Item Details
        DataTable GetItemDet()
        {
            // Projects every line with a non-zero ItemId into a flat table for saving, so an empty
            // grid row never reaches SaveData or the quantity check. getQtyTot's Compute
            // expressions use the Qty, FQty and RplQty columns from this projection.
            var result = from b in PurchOrdItems.AsEnumerable().Where(b => b.ItemId != 0)
                         select new
                         {
                             Slno = b.Slno,
                             ItemId = b.ItemId,
                             MRP = b.MRP,
                             Unit = b.Unit,
                             Qty = b.Qty,
                             InputRate = b.InputRate,
                             LineDiscountPercent = b.LineDiscountPercent,
                             LineDiscountAmount = b.LineDiscountAmount,
                             LineSchemePercent = b.LineSchemePercent,
                             LineSchemeAmount = b.LineSchemeAmount,
                             ItemTotal = b.ItemTotal,
                             LineDiscountAmountTot = b.LineDiscountAmountTot,
                             LineSchemeAmountTot = b.LineSchemeAmountTot,
                             Taxable = b.Taxable,
                             TaxTot = b.TaxTot,
                             LineTotal = b.LineTotal,
                             SellinPriceOnLc = b.SellinPriceOnLc,
                             SellinPriceOnMrp = b.SellinPriceOnMrp,
                             ItemBaseUnitId = b.ItemBaseUnitId,
                             ItemTaxConfId = b.ItemTaxConfId,
                             SalesMargin = b.SalesMargin,
                             MarginOnMrp = b.MarginOnMrp,
                             OuterPerCase = b.OuterPerCase,
                             NosPerOuter = b.NosPerOuter,
                             MaintainBatch = b.MaintainBatch,
                             MaintainPartNo = b.MaintainPartNo,
                             MrpTax = b.MrpTax,
                             MrpInclOfTax = b.MrpInclOfTax,
                             OrdSeries = b.OrdSeries,
                             OrdVno = b.OrdVno,
                             OrdFinYear = b.OrdFinYear,
                             OrderMrp = b.OrderMrp,
                             OrderQty = b.OrderQty,
                             OrderRate = b.OrderRate,
                             OuterRate = b.OuterRate,
                             CaseRate = b.CaseRate,
                             BaseUnitRate = b.BaseUnitRate,
                             BaseUnitQty = b.BaseUnitQty,
                             OuterQty = b.OuterQty,
                             CaseQty = b.CaseQty,
                             TaxableInclusiveOfScheme = b.TaxableInclusiveOfScheme,
                             ExcessSupply = b.ExcessSupply,
                             MarginMismatch = b.MarginMismatch,
                             LandingCost = b.LandingCost,
                             FQty = b.FQty,
                             RplQty = b.RplQty
                         };
            return Util.ToDataTable(result.ToList());
        }

        //Get Item Tax Details
        DataTable GetItemTaxDet()
        {
            // Merges every line's TaxConf and copies the component fields needed for saving;
            // ItemId and ItemSlno link each component to its line. Field<T> needs exactly int,
            // string, decimal and bool columns, and it throws on a null in an int, decimal or bool
            // column.
            var Dt = new DataTable();
            Dt = new PurchaseItemsViewModel().TaxConf.Clone();
            foreach (PurchaseItemsViewModel pi in PurchOrdItems)
                {
                    Dt.Merge(pi.TaxConf);
                }
            var result = from b in Dt.AsEnumerable()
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
            return Util.ToDataTable(result.ToList());
        }

        //Keydown Item_Det (Grid)
        void KeyPressItemDetDataGrid(object sender, KeyEventArgs e)
        {
            // Key handling for ItemsGrid. Column 1 is the item column, Enter in columns 2 to 10
            // recalculates and moves one cell right, and column 11 ends the line and returns to
            // column 1 of the same row. For example, Enter in column 4 recalculates and selects
            // column 5 of that row.
            string SearchStr = string.Empty;
            var ColumnIndex = 0;
            var RowIndex = 0;
            // A key with no selected cell is ignored.
            if (ItemsGrid.SelectedCells.Count == 0)
                return;
            // The column comes from Dg.GetFocusCell and the row from the first selected cell, so
            // both must refer to the same cell.
            var CellInfo = Dg.GetCell(ItemsGrid.SelectedCells[0]);
            ColumnIndex = Dg.GetFocusCell(sender, e);
            ItemGridCurCol = ColumnIndex;
            RowIndex= Dg.GetRowIndex(CellInfo);
            var Cell = Dg.GetCell(RowIndex, ColumnIndex, ItemsGrid);
            // Search text is taken only when the cell holds a TextBox, that is while it is in
            // edit; otherwise the filter uses an empty string.
            if (Cell.Content is TextBox)
            {
                SearchStr = ((TextBox)Cell.Content).Text;
            }
            if (e.Key == Key.Escape && ItemsChildDisplayGrid.Visibility == Visibility.Visible)
            {
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
            }
            if (e.Key == Key.Return)
            {
                if (ColumnIndex == (1)) //Item
                    {
                        // Enter on the item column with no lines moves to column 2. With lines, it
                        // leaves the grid for column 2 of the first account head or, when there
                        // are no heads, for the narration box.
                        if (Enumerable.Count<PurchaseItemsViewModel>(PurchOrdItems) == 0)
                        {
                            e.Handled = true;
                            var cellInfo = Dg.GetCell(RowIndex, (2), ItemsGrid);
                            cellInfo.IsSelected = true;
                            cellInfo.Focus();
                            return;
                        }
                        else
                        {
                            e.Handled = true;
                            if (AccTotals.DefaultView.Count != 0)
                            {
                                LedgerDisplayGrid.Focus();
                                LedgerDisplayGrid.CurrentCell = new DataGridCellInfo(LedgerDisplayGrid.Items[0], LedgerDisplayGrid.Columns[(2)]);
                                var CellInf = Dg.GetCell(0, (2), LedgerDisplayGrid);
                                CellInf.IsSelected = true;
                                CellInf.Focus();
                                return;
                            }
                            else
                            {
                                txtNarration.Focus();
                                return;
                            }
                        }
                    }
                else if (ColumnIndex >= (2) && ColumnIndex <= (10))
                    {
                        e.Handled = true;
                        AccountTotalsCalc();
                        var cellInfo = Dg.GetCell(RowIndex, ColumnIndex + 1, ItemsGrid);
                        cellInfo.IsSelected = true;
                        cellInfo.Focus();
                        return;
                    }
                else if (ColumnIndex == (11))
                    {
                        // Clearing IsEditingRow here releases the row lock, so the next commit of
                        // this row is allowed.
                        IsEditingRow = false;
                        AccountTotalsCalc();
                        var cellInfo = Dg.GetCell(RowIndex, (1), ItemsGrid);
                        cellInfo.IsSelected = true;
                        cellInfo.Focus();
                        return;
                    }
            }
            else if (e.Key == Key.Escape)
            {
                if ((ColumnIndex == (1)) && (ItemsChildDisplayGrid.Visibility != Visibility.Hidden))
                {
                    ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                    return;
                }
            }
            else if (e.Key == Key.Up)
            {
                IsEditingRow = false;
                return;
            }
            else if (e.Key == Key.Down)
            {
                // Down moves into the popup only while it is open and the last filter left rows,
                // which keeps Items[0] valid.
                if (ColumnIndex == (1) && ItemsChildDisplayGrid.Visibility == Visibility.Visible && ItemFilterCount > 0)
                {
                    e.Handled = true;
                    ItemsChildDisplayGrid.Focus();
                    ItemsChildDisplayGrid.CurrentCell = new DataGridCellInfo(ItemsChildDisplayGrid.Items[0], ItemsChildDisplayGrid.Columns[0]);
                    return;
                }
            }
            else if (ColumnIndex == (1))
            {
                // Any other key on the item column refilters the popup. It matches ListName
                // containing the text after Util.Listname, or ItemCode starting with the text
                // after EscapeLike. The resulting count feeds the Down check.
                if (ItemsChildDisplayGrid.Visibility == Visibility.Visible)
                {
                    var DataView = Dt.DefaultView;
                    DataView.RowFilter = "ListName like '%" + Util.Listname(SearchStr.Trim()) + "%' Or ItemCode Like '" + WindowControlFlow.EscapeLike(SearchStr.Trim()) + "%'";
                    ItemFilterCount = DataView.Count;
                }
            }
            else if ((e.Key != Key.Left) && (e.Key != Key.Right) && (e.Key != Key.Up))
                {ItemsGrid.BeginEdit();}
            return;
        }

        //Show Unit of Selected Item
        void RowColorButton_Click(object sender, RoutedEventArgs e)
        {
           MessageBox.Show(((PurchaseItemsViewModel)ItemsGrid.SelectedItem).Unit.ToString());
        }

        //Item Grid GotFocus (Item Detail)
        private void ItemsGrid_GotFocus_1(object sender, RoutedEventArgs e)
        {
            // When the grid gets focus with nothing selected and the focus on the first cell,
            // selects the first row and moves to its item column, skipping column 0.
            // ContainerFromItem returns null for a row not yet generated, and then nothing
            // changes.
            var col = 0;
            var row = 0;
            col = Dg.GetFocusColIndex(sender, e);
            row = Dg.GetFocusRowIndex(sender, e);
            if (ItemsGrid.SelectedItem == null) 
                {
                    if (col == (0) && row == (0)) //check whether the currentcell in the first cell location
                        {
                            var gotrow = ItemsGrid.ItemContainerGenerator.ContainerFromItem(ItemsGrid.Items[0]) as DataGridRow;
                            if (gotrow != null)
                                {
                                    gotrow.IsSelected = true;
                                    var cellInfo = Dg.GetCell(0, (1), ItemsGrid);
                                    cellInfo.IsSelected = true;
                                    cellInfo.Focus();
                                }
                        }
                }
        }

        //Beginning Edit (Item Detail)
        private void ItemsGrid_BeginningEdit_1(object sender, DataGridBeginningEditEventArgs e)
        {
            // On the item column, the first edit sets the lock and remembers the row. An
            // item-column edit on a different row while the lock is held is cancelled. For
            // example, after choosing an item on row 2 without finishing it, row 3's item cell
            // does not start editing. The popup is shown and its list reloaded in both cases.
            var colIndex = Dg.FindColIndex(e.Column);
            var rowIndex = Dg.FindRowIndex(e.Row);

            if (colIndex == (1))
            {
                if (IsEditingRow == false)
                {
                    IsEditingRow = true;
                    _currentEditingRow = e.Row;
                }
                else if (e.Row != _currentEditingRow)
                {
                    e.Cancel = true;
                }

                ItemsChildDisplayGrid.Visibility = Visibility.Visible;

                Dt = ItemList();
                ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
            }
            else
            {
                // Starting an edit in any other column releases the lock.
                IsEditingRow = false;
            }
        }

        //Edit Ending (Item Detail)
        private void ItemsGrid_RowEditEnding_1(object sender, DataGridRowEditEndingEventArgs e)
        {
            // A cancelled row edit releases the lock. A commit is refused while the lock is held,
            // which keeps the row in edit until the line is finished.
            var rowIndex = Dg.FindRowIndex(e.Row);
            if (e.EditAction == DataGridEditAction.Cancel)
            {
                IsEditingRow = false;
            }
            if (e.EditAction == DataGridEditAction.Commit)
            {
                e.Cancel = IsEditingRow;
            }
        }

        //Format Display Grid (ItemDetail_Item)
        public void FormatDisplayGrid(DataGrid DisplayGrid)
        {
            // Sets the widths of the first three columns and hides columns 3 to 16. The grid
            // passed in needs at least 17 columns; with fewer, the indexer throws
            // ArgumentOutOfRangeException.
            DisplayGrid.Columns[0].Width = 270;
            DisplayGrid.Columns[1].Width = 50;
            DisplayGrid.Columns[2].Width = 90;
            DisplayGrid.Columns[3].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[4].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[5].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[6].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[7].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[8].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[9].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[10].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[11].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[12].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[13].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[14].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[15].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[16].Visibility = Visibility.Collapsed;
        }

        //Keydown Item Display Grid (For Details Transfer)
        private void DisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            // Keys on the item popup. The target row is _currentEditingRow, the row that took the
            // lock in ItemsGrid_BeginningEdit_1.
            var rowIndex = 0;
            rowIndex = Dg.FindRowIndex(_currentEditingRow);

            if (e.Key == Key.Return)
            {
                DataRowView rowView = ItemsChildDisplayGrid.CurrentCell.Item as DataRowView;
                if (rowView != null)
                {
                    var Id = 0;
                    // Enter on a popup row hides the popup and moves to column 2 of the target
                    // row. It then loads the item's data by ItemId and fills the selected line in
                    // place instead of adding a new line.
                    ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                    var cellInfo = Dg.GetCell(rowIndex, (2), ItemsGrid);
                    cellInfo.IsSelected = true;
                    cellInfo.Focus();
                    Id = Convert.ToInt32(rowView.Row["ItemId"].ToString());
                    var DatIt = GetData.GetMastDataForViewEdit("PurchaseOrdItemAdd", Id, 1, 24, 1);
                    ReCalculateSlno();
                    foreach (DataRow dr in DatIt.Rows)
                        {
                            PurchaseItemsViewModel Ed;
                            Ed = (PurchaseItemsViewModel)ItemsGrid.SelectedItem;
                            // After renumbering, the filled line gets Slno equal to the line
                            // count; for example, with three lines it gets 3.
                            Ed.Slno = PurchOrdItems.Count;
                            Ed.ItemName = (string)dr["ItemName"];
                            Ed.MRP = Convert.ToDouble(dr["Mrp"]);
                            Ed.OrdSeries = string.Empty;
                            Ed.ItemId = Convert.ToInt32(dr["ItemId"].ToString());
                            Ed.ItemBaseUnitId = (int)dr["UnitId"];
                            Ed.ItemBaseUnitName = (string)dr["UnitName"];
                            Ed._InputUnitList.Add((string)dr["UnitName"]);
                            Ed._InputUnitList.Add("OUTER");
                            Ed._InputUnitList.Add("CASES");
                            // Unit and rate start from the item's last purchase input unit and
                            // rate.
                            Ed.Unit = (string)dr["LastPInputUnit"];
                            Ed.InputRate = Convert.ToDouble(dr["LastPInputRate"]);
                            Ed.ItemTaxConfId = (int)dr["TaxConfId"];
                            Ed.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                            Ed.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                            Ed.OuterPerCase = (int)dr["OuterPerCase"];
                            Ed.NosPerOuter = (int)dr["NosPerOuter"];
                            Ed.MaintainBatch = (bool)dr["MaintainBatch"];
                            Ed.MaintainPartNo = (bool)dr["MaintainPartNo"];
                            Ed.MrpTax = (bool)dr["MrpTax"];
                            Ed.MrpInclOfTax = (bool)dr["MrpIncTax"];
                            Ed.TaxableInclusiveOfScheme = (bool)dr["TaxableInclusiveOfScheme"];
                            Ed.AllowDecimalQty = (bool)dr["AllowDecimal"];
                            Ed.SellinPriceOnLc = Convert.ToDouble(dr["SelRate"]);
                            // The purchase tax setup depends on the supplier in txtSupplier.Tag,
                            // so a supplier must be chosen first, because Tag.ToString throws on a
                            // null Tag. The sales setup is fetched with ledger 24, item 0 and the
                            // same tax configuration id.
                            Ed.TaxConf = GetTaxConf(Convert.ToInt32(txtSupplier.Tag.ToString()), Ed.ItemId, Ed.ItemTaxConfId,"P");
                            Ed.SalesTaxConf = GetTaxConf(24, 0, Ed.ItemTaxConfId,"S");
                            // CommitEdit here ends only the cell edit; a row commit still waits
                            // for IsEditingRow to clear.
                            ItemsGrid.CommitEdit(DataGridEditingUnit.Cell, true);
                            continue;
                        }
                    return;
                }
            }
            else if (e.Key == Key.Back)
                {
                    // Backspace or Escape closes the popup and returns focus to the item column of
                    // the target row so the search text can be changed.
                    ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                    rowIndex = Dg.FindRowIndex(_currentEditingRow);
                    var cellInfo = Dg.GetCell(rowIndex, (1), ItemsGrid);
                    cellInfo.IsSelected = true;
                    cellInfo.Focus();
                    return;
                }
            else if (e.Key == Key.Escape)
                {
                    ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                    rowIndex = Dg.FindRowIndex(_currentEditingRow);
                    var cellInfo = Dg.GetCell(rowIndex, (1), ItemsGrid);
                    cellInfo.IsSelected = true;
                    cellInfo.Focus();
                    return;
                }
        }

        //KeyDown
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            // Header text box keys. Enter, Backspace and Down go to WindowControlFlow with
            // DisplayGrid and the shared list, and other keys on a grid-bound HTextBox refilter
            // that list. Errors are logged.
            try
                {
                    if (e.Key == Key.Return)
                        {
                            WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                            return;
                        }
                    else if (e.Key == Key.Back)
                        {
                            WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData);
                            return;
                        }
                    else if (e.Key == Key.Down)
                        {
                            WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                            return;
                        }
                    else if (sender is HTextBox)
                        {
                            var GotTxtBox = (HTextBox)sender;
                            if (GotTxtBox.BoundToDataGrid)
                                {
                                    WinCntrl.FilterDTableData(GotTxtBox, DisplayGrid, DispGridData);
                                }
                        }
                }
            catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
        }

        //GotFocus
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
                {
                    // On focus, a grid-bound box loads the list named by its GridDataName into
                    // DispGridData, then binds, formats and filters DisplayGrid. The name is
                    // stored in GridContentName, which KeyPressHandlerDataGrid uses to find the
                    // box again and to choose how Enter is handled.
                    if (sender is HTextBox)
                        {
                            DisplayGrid.GridRowCount = 0;
                            var GotTxtBox = (HTextBox)sender;
                            GotTxtBox.IsEmpty = false;
                            GotTxtBox.SelectAll();
                            if (GotTxtBox.BoundToDataGrid)
                                {
                                    DispGridData.Clear();
                                    DisplayGrid.GridContentName = GotTxtBox.GridDataName;
                                    DispGridData = GetData.GetInv_Name_Id_List(GotTxtBox.GridDataName);
                                    DisplayGrid.ItemsSource = DispGridData.DefaultView;
                                    WinCntrl.FormatDisplayGrid(DisplayGrid);
                                    WinCntrl.FilterDTableData(GotTxtBox, DisplayGrid, DispGridData);
                                }
                            else
                                {
                                    DispGridData.Clear();
                                    // The voucher box fetches the next number on focus. When
                                    // IsManual is false, the box is locked and focus jumps to the
                                    // entry date.
                                    if (GotTxtBox.Name == "txtVno") //Get Vno
                                        {
                                            GetVoucherNo();
                                            if (!IsManual)
                                                {
                                                    txtVno.IsEnabled = false;
                                                    DtpEntryDate.Focus();
                                                }
                                        }
                                }
                        }
                }
            catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
        }

        //Search TextBox KeyUp
        private void SearChTexBoxKeyPressHandler(object sender, KeyEventArgs e)
        {
            try
                {
                    // Same flow as KeyPressHandler, but for SearchDataGrid, with the filter column
                    // chosen by the ledger, godown or item option through GetFilterStr.
                    if (e.Key == Key.Return)
                        {
                            WinCntrl.ControlEnterKeyFlowHandler(sender, SearchDataGrid);
                            return;
                        }
                    else if (e.Key == Key.Back)
                        {
                            WinCntrl.ControlBackKeyFlowHandler(sender, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                            return;
                        }
                    else if (e.Key == Key.Down)
                        {
                            WinCntrl.ControlDownArrowFlowHandler(sender, SearchDataGrid, DispGridData);
                            return;
                        }
                    else if (sender is HTextBox)
                        {
                            HTextBox GotTxtBox = (HTextBox)sender;
                            if (GotTxtBox.BoundToDataGrid)
                                {
                                    WinCntrl.FilterDTableData(GotTxtBox, SearchDataGrid, DispGridData, GetFilterStr(GotTxtBox));
                                }
                            return;
                        }
                }
            catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
        }

        //Search TextBox
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
                {
                    // Dates are formatted month first; in a custom format, "/" is replaced by the
                    // current culture's date separator. An empty picker converts to
                    // DateTime.MinValue.
                    var FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                    var ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
                    if (sender is HTextBox)
                        {
                            SearchDataGrid.GridRowCount = 0;
                            var GotTxtBox = (HTextBox)sender;
                            GotTxtBox.IsEmpty = false;
                            GotTxtBox.SelectAll();
                            if (GotTxtBox.BoundToDataGrid)
                                {
                                    DispGridData.Clear();
                                    SearchDataGrid.GridContentName = GotTxtBox.GridDataName;
                                    // The search list is fetched for the date range and the three
                                    // option flags each time the box gets focus, so changed dates
                                    // or options take effect on the next focus.
                                    DispGridData = GetData.GetPurchOrdSearchList(FromDate, ToDate, WinCntrl.RadioButtonVal(optLedgerWise), WinCntrl.RadioButtonVal(optGodownWise), WinCntrl.RadioButtonVal(optItemWise));
                                    SearchDataGrid.ItemsSource = DispGridData.DefaultView;

                                    // Item-wise search shows the item column in place of the
                                    // godown column.
                                    if (WinCntrl.RadioButtonVal(optItemWise) == true)
                                        {
                                            GridClmnGodown.Visibility = Visibility.Collapsed;
                                            GridClmnItem.Visibility = Visibility.Visible;
                                        }
                                    else
                                        {
                                            GridClmnGodown.Visibility = Visibility.Visible;
                                            GridClmnItem.Visibility = Visibility.Collapsed;
                                        }

                                    WinCntrl.FilterDTableData(GotTxtBox, SearchDataGrid, DispGridData, GetFilterStr(GotTxtBox));
                                    return;
                                }
                            else
                                {
                                    DispGridData.Clear();
                                }
                        }
                }
            catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
        }

        //Format Search
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
                {
                    // Widens column 0 and hides columns 1 to 4; a grid with fewer columns throws,
                    // and the error is logged.
                    SearchDataGrid.Columns[0].Width = 200;
                    SearchDataGrid.Columns[1].Visibility = Visibility.Collapsed;
                    SearchDataGrid.Columns[2].Visibility = Visibility.Collapsed;
                    SearchDataGrid.Columns[3].Visibility = Visibility.Collapsed;
                    SearchDataGrid.Columns[4].Visibility = Visibility.Collapsed;
                }
            catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
        }

        //Added for Refreshing Screen/Controls
        public void ReFreshScreen()
        {
            // Resets for new entry. It applies defaults to the child controls under MainGrid and
            // replaces the item collection and account heads. It clears the summary grid, against
            // values, totals and AccDetail, sets all four dates to now, closes both flyouts, sets
            // the caption to "Save" and reloads the series list. It runs at window load, on Clear,
            // before an order is loaded and after each save.
            try
                {
                    var SubGridControls = new GetChildControlsList();
                    foreach (var ChildControl in SubGridControls.GetChildren(MainGrid, 5))
                        {
                            WinCntrl.ApplyDefaults(ChildControl);
                        }
                    // Clearing the old collection before replacing it empties it for anything
                    // still holding it; the new instance is then bound to ItemsGrid.
                    PurchOrdItems.Clear();
                    PurchOrdItems = new PurchaseItemsCollection();
                    ItemsGrid.ItemsSource = PurchOrdItems;
                    AccTotals = GetData.ScreenAccountHeads("PURCH");
                    LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                    TaxSummaryDisplayGrid.ItemsSource = new DataTable().DefaultView;
                    AgnstSeries = string.Empty;
                    AgnstVno = 0;
                    AgnstFinYear = 0;
                    ItemTotal = 0;
                    TaxAbleAmt = 0;
                    PurchaseAccountVal = 0;
                    TaxTotal = 0;
                    LineDiscountTotalAmt = 0;
                    LineSchemeTotalAmt = 0;
                    DiscAftTaxAmt = 0;
                    DtpEntryDate.DisplayDate = DateTime.Now;
                    DtpEntryDate.SelectedDate = DateTime.Now;
                    DtpInvoiceDate.DisplayDate = DateTime.Now;
                    DtpInvoiceDate.SelectedDate = DateTime.Now;
                    DtpSrchFrom.DisplayDate = DateTime.Now;
                    DtpSrchFrom.SelectedDate = DateTime.Now;
                    DtpSrchTo.DisplayDate = DateTime.Now;
                    DtpSrchTo.SelectedDate = DateTime.Now;
                    FlOPendingOrders.IsOpen = false;
                    FlOPurchaseHistory.IsOpen = false;
                    AccDetail.Clear();
                    cmdSave.Content = "Save";
                    cmbSeries.IsEnabled = true;
                    txtVno.IsEnabled = true;
                    // Series text is cleared before GetVoucherNo, which fetches a number only when
                    // the series box has text and a selected value.
                    cmbSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesPurchaseOrder").DefaultView;
                    cmbSeries.Text = null;
                    GetVoucherNo();
                }
            catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
        }

        //Voucher No
        void GetVoucherNo()
        {
            // Reads the next voucher number and the manual flag from the result, and the last row
            // wins when several come back. When no row comes back, Vno, IsManual and txtVno keep
            // their previous values.
            if (cmbSeries.Text != string.Empty)
            {
                try
                {
                    if (cmbSeries.SelectedValue != null)
                    {
                        var DatVno = new DataTable();
                        DatVno = GetData.GetVoucherNo(cmbSeries.SelectedValue.ToString().Trim(), 8, Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd));
                        foreach (DataRow dr in DatVno.Rows)
                        {
                            Vno = Convert.ToInt32(dr["Vno"].ToString());
                            IsManual = Convert.ToBoolean(dr["IsManual"].ToString());
                            txtVno.Text = Vno.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }

        //Series Change
        private void cmbSeries_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // In update mode the loaded voucher number is kept; otherwise a new number is fetched
            // for the chosen series. Focus moves to the entry date in both cases.
            if (cmbSeries.SelectedValue != null)
            {
                if (cmdSave.Content.ToString() != "Update")
                {
                    GetVoucherNo();
                    DtpEntryDate.Focus();
                }
                else
                {
                    DtpEntryDate.Focus();
                }
            }
        }

        //Search TextBox Key Press
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
                {
                    // The source box is the one on AddDataGrid whose grid name matches
                    // GridContentName, which was set when it got focus.
                    var SourceTxtBox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                    if (e.Key == Key.Return)
                        {
                            var Id = 0;
                            e.Handled = true;
                            // For any list other than "Supplier", Enter returns an order id. A
                            // non-zero id loads that order in update mode with series and voucher
                            // locked, and GridContentName is cleared for the next focus.
                            if (DisplayGrid.GridContentName != "Supplier")
                                {
                                    Id = WinCntrl.DataGridEnterKeyFlowHandler(SourceTxtBox, DisplayGrid);
                                    if (Id != 0)
                                        {
                                            LoadScreenData(Convert.ToInt32(Id));
                                            cmdSave.Content = "Update";
                                            cmbSeries.IsEnabled = false;
                                            txtVno.IsEnabled = false;
                                            DisplayGrid.GridContentName = string.Empty;
                                            SourceTxtBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                                        }
                                }
                            else
                                {
                                    // Supplier rows hold the name in column 0 and the id in column
                                    // 1. The id goes into the box's Tag, where the save, tax
                                    // lookups and order list read it.
                                    var rowView = DisplayGrid.CurrentCell.Item as DataRowView;
                                    if (rowView != null)
                                        {
                                            var LedName = string.Empty;
                                            var LedId = string.Empty;
                                            LedName = rowView.Row[(0)].ToString();
                                            LedId = rowView.Row[(1)].ToString();
                                            SourceTxtBox.Text = LedName.Trim();
                                            SourceTxtBox.Tag = LedId.Trim();
                                            DisplayGrid.GridContentName = string.Empty;
                                            GetLedgerInfo(Convert.ToInt32(LedId.Trim()));
                                            // The ledger summary dialog shows this supplier's
                                            // transaction history. Accepting moves to the generate
                                            // order button; declining clears the box text and
                                            // refocuses it.
                                            bool Result = DlgLedgerSum.ShowHandlerDialog("Ledger Summary", TransactionHistory(Convert.ToInt32(LedId)));
                                            if (Result == true)
                                            { cmdGenPurchOrd.Focus(); }
                                            else 
                                            { SourceTxtBox.Clear(); SourceTxtBox.Focus(); }
                                        }
                                }
                        }
                    else if (e.Key == Key.Back)
                        {
                            e.Handled = true;
                            // Backspace marks the grid and returns focus to the source box.
                            DisplayGrid.IsEnterKeyPressed = true;
                            SourceTxtBox.Focus();
                        }
                }
            catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
        }

        //Get Ledger Info
        void GetLedgerInfo(long LedgerId)
        {
            // Fills LedgerInfo from the first table of the result, and with several rows the last
            // one wins. With no table or no rows, the previous supplier's values stay.
            DataSet Ds = new DataSet();
            Ds = GetData.GetLedgerIdInfoForSales(LedgerId);
            if (Ds.Tables.Count >= 1)
            {
                foreach (DataRow dr in Ds.Tables[0].Rows)
                {
                    LedgerInfo.LedgerName = dr["LedgerName"].ToString();
                    LedgerInfo.BillWiseCreditLimit = Convert.ToDouble(dr["BillWiseCreditLimit"].ToString());
                    LedgerInfo.BillWiseCreditDays = Convert.ToInt32(dr["BillWiseCreditDays"].ToString());
                    LedgerInfo.OverallCreditLimit = Convert.ToDouble(dr["OverallCreditLimit"].ToString());
                    LedgerInfo.MaxNoOfPendingBills = Convert.ToInt32(dr["MaxNoOfPendingBills"].ToString());
                    LedgerInfo.SeriesWiseBlocking = Convert.ToBoolean(dr["SeriesWiseBlocking"].ToString());
                    LedgerInfo.BalAmt = Convert.ToDouble(dr["BalAmt"].ToString());
                    LedgerInfo.PriceListId = Convert.ToInt32(dr["PriceListId"].ToString());
                    LedgerInfo.PriceListName = dr["PriceListName"].ToString();
                    LedgerInfo.PendingBillCount = Convert.ToInt32(dr["PendingBillCount"].ToString());
                    LedgerInfo.PendingBillDayCount = Convert.ToInt32(dr["PendingBillDayCount"].ToString());
                }
            }
        }

        //KeyPress SearchDataGrid
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
                {
                    // Enter closes the history flyout and loads the chosen order by its PurchaseId
                    // in update mode, locking series and voucher. Backspace returns to txtSearch.
                    var SourceTxtBox = txtSearch;
                    if (e.Key == Key.Return)
                        {
                            FlOPurchaseHistory.IsOpen = false;
                            var rowView = SearchDataGrid.CurrentCell.Item as DataRowView;
                            if (rowView != null)
                                {
                                    var Id = 0;
                                    AddData.Focus();                                   
                                        Id = Convert.ToInt32(rowView.Row["PurchaseId"].ToString());
                                        LoadScreenData(Id);
                                        cmdSave.Content = "Update";
                                        cmbSeries.IsEnabled = false;
                                        txtVno.IsEnabled = false;
                                    
                                }

                        }
                    else if (e.Key == Key.Back)
                        {
                            e.Handled = true;
                            SearchDataGrid.IsEnterKeyPressed = true;
                            SourceTxtBox.Focus();
                        }
                }
            catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
        }

        //cmdClear Click
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            // Clear resets everything and starts again at the series box.
            ReFreshScreen();
            cmbSeries.Focus();
            return;
        }

        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            // On window load the screen is reset so the series list and dates are filled before
            // the user starts at the series box.
            ReFreshScreen();
            cmbSeries.Focus();
        }

        //Get List of Items
        DataTable ItemList()
        {
            // Fetches the full item list once per item-column edit; typing then filters it through
            // RowFilter without another fetch.
            var Dat = new DataTable();
            Dat = GetData.PurchaseWindowItemList();
            return Dat;
        }

        //Get Pending Orders
        DataTable PendingOrders()
        {
            var PendingOrders = new DataTable();
            PendingOrders = GetData.PendingPurchaseOrder();
            return PendingOrders;
        }

        //Get Purchase Order History (For Summary)
        DataTable PurchaseOrderHistory()
        {
            var PurHisOrders = new DataTable();
            PurHisOrders = GetData.PurchaseOrderHistorySummary();
            return PurHisOrders;
        }

        //Get Transaction History
        DataTable TransactionHistory(int LedgerId)
        {
            var TransHisOrders = new DataTable();
            TransHisOrders = GetData.TransactionHistory(LedgerId);
            return TransHisOrders;
        }

        //Get Tax Details
        DataTable GetTaxConf(int LedgerId = 0, int ItemID = 0, int TaxConfId = 1, string TransactionType ="P")
        {
            // Builds the command text from the four arguments; for example, supplier 12, item 5,
            // configuration 3 and "P" give GetItemTaxConfiguration 12, 5, 3,'P'. New lines call it
            // with "P" for the purchase setup and with "S" for the sales setup.
            var Dat = new DataTable();
            Dat = GetData.PurchaseWindowTaxConf("GetItemTaxConfiguration " + LedgerId + ", " + ItemID + ", " + TaxConfId + ",'" + TransactionType + "'");
            return Dat;
        }

        //Get Tax Details
        DataTable GetItemTaxConf(int PurchaseId = 0, int ItemId = 0, int ItemSlno = 1)
        {
            var Dat = new DataTable();
            Dat = GetData.PurchaseWindowTaxConf("GetPurchaseOrderItemTaxConf " + PurchaseId + ", " + ItemId +", " + ItemSlno + "");
            return Dat;
        }

        //Get Filter Str
        string GetFilterStr(HTextBox Input)
        {
            // Picks the filter column from the checked search option, testing ledger, then godown,
            // then item. With none checked the result is empty. Item-wise search builds an
            // ItemListName like condition around Util.Listname of the text.
            string Str = "";
            if (optLedgerWise.IsChecked == true)
            {
                Str = "ListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            else if (optGodownWise.IsChecked == true)
            {
                Str = "GodownListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            else if (optItemWise.IsChecked == true)
            {
                Str = "ItemListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            return Str;
        }

        //Pending Orders Open/Close
        private void cmdPendingOrder_Click_1(object sender, RoutedEventArgs e)
        {
            // Toggles the flyout and reloads the pending orders on every click, including the one
            // that closes it.
            FlOPendingOrders.IsOpen = !FlOPendingOrders.IsOpen;
            POrdDisplayGrid.ItemsSource = PendingOrders().DefaultView;
        }

        //Transaction Summary Open / Close
        private void cmdTranSummary_Click_1(object sender, RoutedEventArgs e)
        {
           // Toggles the history flyout and reloads the history summary on every click, including
           // the one that closes it.
           FlOPurchaseHistory.IsOpen = !FlOPurchaseHistory.IsOpen;
           PurchaseHistoryDisplayGrid.ItemsSource = PurchaseOrderHistory().DefaultView;
        }

        //Ledger Display Grid
        private void LedgerDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            int rIndex = 0;
            int Count = 0;
            // With no selected cell the key is ignored. Enter recalculates totals so an edited
            // head amount shows at once, and on the last head focus moves to the narration box.
            if (LedgerDisplayGrid.SelectedCells.Count == 0) return;
            var CellInfo = Dg.GetCell(LedgerDisplayGrid.SelectedCells[0]);
            Dg.GetFocusCell(sender, e);
            rIndex = Dg.GetRowIndex(CellInfo);
            Count = AccTotals.Rows.Count;
            if (e.Key == Key.Return)
                {
                    AccountTotalsCalc();
                    if (rIndex == Count - 1)
                        {
                            txtNarration.Focus();
                        }
                }
        }

        //History Data Grid
        private void PurchaseHistoryDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                {
                    FlOPurchaseHistory.IsOpen = false;
                    var rowView = PurchaseHistoryDisplayGrid.CurrentCell.Item as DataRowView;
                    if (rowView != null)
                        {
                            var Id = 0;
                            AddData.Focus();
                            // The order id is read from column 6 of the history row, so the
                            // history query must keep it in that position.
                            Id = Convert.ToInt32(rowView.Row[6].ToString());
                            LoadScreenData(Id);
                            cmdSave.Content = "Update";
                            cmbSeries.IsEnabled = false;
                            txtVno.IsEnabled = false;
                        }

                }
        }

        //Print Func
        private void cmdPrint_Click_1(object sender, RoutedEventArgs e)
        {
            // Printing is a save with the flag set, and cmdSave_Click prints using the id the save
            // returned.
            PrnFlg = true;
            cmdSave_Click(sender, e);
        }

        //Generate Purchase Order    
        void cmdGenPurchOrd_Click(object sender, RoutedEventArgs e)
        {
            // Lists orders for the supplier in txtSupplier.Tag; Convert.ToInt32 of a null Tag
            // gives 0. With no orders, or nothing picked in the dialog, focus goes to the item
            // grid; otherwise the picked rows become lines and focus moves to Print.
            var PurchOrd = new DataTable();
            PurchOrd = GetData.GetSupplierWisePurchOrdList(Convert.ToInt32(txtSupplier.Tag));
            if (PurchOrd.Rows.Count != 0)
            {
                DataTable ResultData = DlgPurchaseOrderList.ShowHandlerDialog("Order List", PurchOrd);
                if (ResultData.Rows.Count > 0)
                { 
                    LoadOrderItems(ResultData);
                    cmdPrint.Focus();
                }
                else
                { 
                    ItemsGrid.Focus();
                }
                return;
            }
            ItemsGrid.Focus();
        }

        /// <summary>
        /// Replaces all current lines with one new line per picked order row, each filled from the
        /// item's data with Qty taken from the order. The casts need ItemId as long and OrderQty as
        /// decimal in the dialog's table, because unboxing requires the exact type.
        /// </summary>
        void LoadOrderItems(DataTable OrdItems)
        {
            var Dat = new DataTable();
            long ItemId = 0;
            decimal Qty;
            PurchOrdItems = new PurchaseItemsCollection();
            ItemsGrid.ItemsSource = PurchOrdItems;
            foreach (DataRow dr in OrdItems.Rows)
            {
                ItemId = (long)dr["ItemId"];
                Qty = (decimal)dr["OrderQty"];

                Dat = GetData.GetMastDataForViewEdit("PurchaseOrdItemAdd", ItemId, 1, 24, 1);
                {
                    foreach (DataRow dr2 in Dat.Rows)
                    {
                        PurchaseItemsViewModel Ed;
                        Ed = new PurchaseItemsViewModel();
                        // Slno is the count before adding, so lines get 0, 1, 2 here, and
                        // ReCalculateSlno later turns them into 1, 2, 3.
                        Ed.Slno = PurchOrdItems.Count;
                        Ed.ItemName = (string)dr2["ItemName"];
                        Ed.MRP = Convert.ToDouble(dr2["Mrp"]);
                        Ed.OrdSeries = string.Empty;
                        Ed.ItemId = Convert.ToInt32(dr2["ItemId"].ToString());
                        Ed.ItemBaseUnitId = (int)dr2["UnitId"];
                        Ed.ItemBaseUnitName = (string)dr2["UnitName"];
                        Ed._InputUnitList.Add((string)dr2["UnitName"]);
                        Ed._InputUnitList.Add("OUTER");
                        Ed._InputUnitList.Add("CASES");
                        Ed.Unit = (string)dr2["LastPInputUnit"];
                        Ed.InputRate = Convert.ToDouble(dr2["LastPInputRate"]);
                        Ed.ItemTaxConfId = (int)dr2["TaxConfId"];
                        Ed.SalesMargin = Convert.ToDouble(dr2["SalesMargin"]);
                        Ed.MarginOnMrp = Convert.ToDouble(dr2["MarginOnMrp"]);
                        Ed.OuterPerCase = (int)dr2["OuterPerCase"];
                        Ed.NosPerOuter = (int)dr2["NosPerOuter"];
                        Ed.MaintainBatch = (bool)dr2["MaintainBatch"];
                        Ed.MaintainPartNo = (bool)dr2["MaintainPartNo"];
                        Ed.MrpTax = (bool)dr2["MrpTax"];
                        Ed.MrpInclOfTax = (bool)dr2["MrpIncTax"];
                        Ed.TaxableInclusiveOfScheme = (bool)dr2["TaxableInclusiveOfScheme"];
                        Ed.AllowDecimalQty = (bool)dr2["AllowDecimal"];
                        Ed.SellinPriceOnLc = Convert.ToDouble(dr2["SelRate"]);
                        Ed.TaxConf = GetTaxConf(Convert.ToInt32(txtSupplier.Tag.ToString()), Ed.ItemId, Ed.ItemTaxConfId, "P");
                        Ed.SalesTaxConf = GetTaxConf(24, 0, Ed.ItemTaxConfId, "S");
                        // Qty is set before CalculateValues so the computed totals use the ordered
                        // quantity.
                        Ed.Qty = Convert.ToDouble(Qty);
                        Ed.CalculateValues();
                        PurchOrdItems.Add(Ed);
                    }
                }
            }
            // Renumbering and one totals pass run after all lines are added, filling the totals
            // fields and AccDetail for the save.
            ReCalculateSlno();
            AccountTotalsCalc();
        }
        #endregion
    }
}
