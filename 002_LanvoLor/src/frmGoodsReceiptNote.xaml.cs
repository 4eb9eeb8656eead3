/*
 * Runs a goods receipt note entry window: the user picks a series, supplier and godown, enters
 * item lines in a grid with an item lookup, and the screen computes tax, account and grand totals
 * before saving, printing, cancelling or deleting the receipt. Item lines live in PurchItems,
 * which is bound to ItemsGrid, and each line carries its own tax configuration table.
 * AccountTotalsCalc merges those tables into the tax summary, the totals fields and AccDetail.
 * cmdSave_Click calls AccountTotalsCalc first and then passes the header, item table, item tax
 * table and AccDetail to the save call. A receipt can also be loaded back for update, or started
 * from a pending purchase order. The caption of cmdSave ("Save" or "Update") serves as the shared
 * mode flag: ReFreshScreen resets it to "Save", and the load paths set it to "Update" before
 * loading.
 */
using System;
using System.Data;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;
using System.Windows.Threading;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmGoodsReceiptNote.xaml
    /// </summary>
    public partial class frmGoodsReceiptNote 
    {
        /// <summary>
        /// Static, so one command object is shared by every instance of the window. The constructor
        /// binds Alt+S to it, and cmdSaveSalesExecuted forwards it to the save button handler.
        /// </summary>
        public static RoutedCommand cmdSaveSales = new RoutedCommand();
        /// <summary>
        /// Shared print command bound to Alt+P in the constructor. Its executed handler runs the
        /// same path as the print button.
        /// </summary>
        public static RoutedCommand cmdPrintSales = new RoutedCommand();
        /// <summary>
        /// Id of the receipt being saved or printed. It is read from cmbSeries.Tag before a save,
        /// replaced by the id the save returns, used by the print call, and reset to 0 by
        /// ReFreshScreen.
        /// </summary>
        int PurchasId = 0;
        /// <summary>
        /// A single header object reused for every save. cmdSave_Click overwrites each of its
        /// fields before handing it to Save.SaveGoodsReceipt.
        /// </summary>
        DataStructs.GoodsReceipt SaveGoodsReceipt = new DataStructs.GoodsReceipt();
        /// <summary>
        /// Filled by GetLedgerInfo for the chosen supplier. On this screen only its Address, Tin
        /// and PurchaseBillSeries values are shown or used.
        /// </summary>
        DataStructs.LedgerInfoSalesVoucher LedgerInfo = new DataStructs.LedgerInfoSalesVoucher();

        /// <summary>
        /// The grid row in which item-name editing started. While IsEditingRow is true, edits begun
        /// on any other row are cancelled, and a pick from the item lookup uses this row to find
        /// where to move focus.
        /// </summary>
        private DataGridRow _currentEditingRow;
               
        /// <summary>
        /// Set by cmdPrint_Click_1 just before it calls the save handler, so that the save prints
        /// the receipt it has just stored. It is cleared after printing or when rights are refused.
        /// </summary>
        bool PrnFlg = false;
        /// <summary>
        /// Together with AgnstSeries and AgnstFinYear, identifies the purchase order this receipt
        /// was made against. The values are filled when a receipt or an order is loaded, saved with
        /// the header, and reset to 0 by ReFreshScreen.
        /// </summary>
        int AgnstVno = 0;
        int AgnstFinYear = 0;
               
        /// <summary>
        /// Item lookup table, reloaded from ItemList each time editing starts in item column 1. The
        /// item key handler narrows it through its default view's filter.
        /// </summary>
        DataTable Dt = new DataTable();
        /// <summary>
        /// Account-head rows shown in LedgerDisplayGrid. They start from
        /// ScreenAccountHeads("PURCH") or, for a loaded receipt or order, from its saved account
        /// rows. AccountTotalsCalc recomputes the surcharge rows, gives FinalAmount an expression
        /// column, and merges all rows into AccDetail.
        /// </summary>
        DataTable AccTotals = new DataTable();
        /// <summary>
        /// Backing data for whichever lookup grid is open: the header DisplayGrid or the
        /// SearchDataGrid. It is replaced on each focus of a bound textbox, so both lookups share
        /// this one field.
        /// </summary>
        DataTable DispGridData = new DataTable();
        DataTable MastDataViewEdit = new DataTable();
        private HUtil Util = new HUtil();
        private FetchData GetData = new FetchData();
        private SaveData Save = new SaveData();
        private DataGridHelper Dg = new DataGridHelper();
        private WindowControlFlow WinCntrl = new WindowControlFlow();
        private PurchaseItemsCollection PurchItems = new PurchaseItemsCollection();
        /// <summary>
        /// Account lines sent to the save: the filtered tax summary rows followed by the AccTotals
        /// rows. AccountTotalsCalc rebuilds it only when at least one summary row qualifies, and
        /// keeps the previous contents otherwise.
        /// </summary>
        DataTable AccDetail = new DataTable();
        WindowsPrint WPrn = new WindowsPrint();
        private string AgnstSeries = string.Empty;
        /// <summary>
        /// Number of item-lookup rows left after the last filter. A Down key in column 1 moves into
        /// the lookup only when this is above 0.
        /// </summary>
        private int i = 0;
        /// <summary>
        /// Voucher number and manual flag from the last GetVoucherNo query. When IsManual is false,
        /// the callers disable txtVno so the fetched number cannot be edited.
        /// </summary>
        private int Vno = 1;
        private bool IsManual = false;
        private string DataString = string.Empty;
        private string DataId = string.Empty;
        private string FormType = string.Empty;
        private string LstName = string.Empty;
        /// <summary>
        /// Access level passed to Util.ValidateRights before any save, update, cancel or delete.
        /// </summary>
        private string UserAccessLevel = "";
        /// <summary>
        /// True from the moment item-name editing starts on a row until that row is completed at
        /// column 12, Up is pressed, the edit is cancelled, or another column begins editing. While
        /// it is true, RowEditEnding cancels commits so the row stays in edit mode.
        /// </summary>
        bool IsEditingRow = false;
        private int ItemGridCurCol = 0;
        /// <summary>
        /// The totals below are written by AccountTotalsCalc, each rounded to 2 decimals, and
        /// copied into the save header. ReFreshScreen sets them back to 0.
        /// </summary>
        private double ItemTotal = 0;
        private double TaxAbleAmt = 0;
        private double PurchaseAccountVal = 0;
        private double TaxTotal = 0;
        private double LineDiscountTotalAmt = 0;
        private double LineSchemeTotalAmt = 0;
        private double DiscAftTaxAmt = 0;
        /// <summary>
        /// Position of the notification window: 20 units below the top of the work area and 500 in
        /// from its right edge. For a work area starting at 0 with a width of 1920, Left = 0 + 1920
        /// - 500 = 1420.
        /// </summary>
        const double topOffset = 20;
        const double leftOffset = 500;
        /// <summary>
        /// Pop-up window that shows a supplier's purchase history for an item when a line is picked
        /// from the item lookup.
        /// </summary>
        readonly GrowlNotifiactions growlNotifications = new GrowlNotifiactions();

        /// <summary>
        /// InitializeComponent must run first, because every later statement touches controls
        /// declared in the XAML. The bindings set here are replaced when the Loaded handler calls
        /// ReFreshScreen, which creates a new item collection and reloads the account heads.
        /// </summary>
        public frmGoodsReceiptNote(string UserAccessLevel)
        {
            InitializeComponent();
            
            // The grid works directly on PurchItems, so any code that replaces the collection must
            // rebind ItemsSource, as ReFreshScreen does.
            ItemsGrid.ItemsSource = PurchItems;
            AccTotals = GetData.ScreenAccountHeads("PURCH");
            LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
            this.UserAccessLevel = UserAccessLevel;

            // Both dialogs are parented to MainGrid so they show inside this window. DlgLedgerSum
            // is used after a supplier is picked, and DlgMessage for the margin and MRP warnings.
            DlgLedgerSum.SetParent(MainGrid);
            DlgMessage.SetParent(MainGrid);
            cmdSaveSales.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Alt));
            cmdPrintSales.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Alt));
            growlNotifications.Top = SystemParameters.WorkArea.Top + topOffset;
            growlNotifications.Left = SystemParameters.WorkArea.Left + SystemParameters.WorkArea.Width - leftOffset;

        }
        
        /// <summary>
        /// ExecutedRoutedEventArgs derives from RoutedEventArgs, so the keyboard command can reuse
        /// the button handler unchanged.
        /// </summary>
        private void cmdSaveSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            cmdSave_Click(sender, e);
        }

        /// <summary>
        /// Alt+P takes the same route as the print button: save and print when saving is enabled,
        /// otherwise print the loaded receipt.
        /// </summary>
        private void cmdPrintSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            cmdPrint_Click_1(sender, e);
        }

        private void ReCalculateSlno()
        {
            int l = 1;
            foreach(PurchaseItemsViewModel PItems in PurchItems)
            {
                PItems.Slno = l;
                l += 1;
            }
        }

        /// <summary>
        /// Fills the screen from a saved receipt (IsPurchaseOrder false) or from a purchase order
        /// (true). In receipt mode, the receipt id goes into cmbSeries.Tag, which later becomes
        /// PurchasId for update and print. In order mode, the order is recorded as the Agnst
        /// reference and a fresh voucher number is fetched, so saving creates a new receipt against
        /// the order. Any exception is logged, and the screen keeps whatever had been filled up to
        /// that point.
        /// </summary>
        private void LoadScreenData(int Id, bool IsPurchaseOrder=false)
        {
            try
            {
                MastDataViewEdit.Clear();
                if (!(IsPurchaseOrder))
                {
                    // Returns the header rows for receipt Id. The loop body runs once per returned
                    // row, so with no rows nothing on the screen changes.
                    MastDataViewEdit = GetData.GetMastDataForViewEdit("GoodsReceiptMaster", Id, 1, 24, 1);
                    foreach (DataRow MastRow in MastDataViewEdit.Rows)
                    {
                        cmbSeries.Tag = Convert.ToInt32(MastRow["GoodsReceiptId"].ToString());
                        cmbSeries.Text = MastRow["Series"].ToString().Trim();
                        txtVno.Text = MastRow["Vno"].ToString().Trim();
                        DtpEntryDate.SelectedDate = Convert.ToDateTime(MastRow["BillDate"].ToString());
                        DtpInvoiceDate.SelectedDate = Convert.ToDateTime(MastRow["InvDate"].ToString());
                        txtInvoiceNo.Text = MastRow["SupInvNo"].ToString().Trim();
                        txtSupplier.Text = MastRow["LedgerName"].ToString().Trim();
                        txtSupplier.Tag = Convert.ToInt32(MastRow["LedgerId"].ToString());
                        AgnstSeries = MastRow["AgnstSeries"].ToString().Trim();
                        // Convert.ToInt32 on an empty string throws, so the AgnstVno and
                        // AgnstFinYear columns must hold numbers even for receipts not made
                        // against an order.
                        AgnstVno = Convert.ToInt32(MastRow["AgnstVno"].ToString().Trim());
                        AgnstFinYear = Convert.ToInt32(MastRow["AgnstFinYear"].ToString().Trim());
                        txtGodown.Text = MastRow["GodownName"].ToString().Trim();
                        txtGodown.Tag = Convert.ToInt32(MastRow["GodownId"].ToString());
                        txtNarration.Text = MastRow["Narration"].ToString().Trim();
                        txtRoundOff.Text = MastRow["RoundOff"].ToString().Trim();
                        chkAutoRoundOff.IsChecked = Convert.ToBoolean(MastRow["AutoRoundOff"].ToString());
                        // May set cmbSeries.SelectedValue to the supplier's purchase bill series.
                        // Callers set the save caption to "Update" before loading, so a selection
                        // change fired here does not fetch a new voucher number over the one just
                        // loaded.
                        GetLedgerInfo(Convert.ToInt32(MastRow["LedgerId"].ToString()));
                        // The item lines must be in PurchItems before AccountTotalsCalc runs,
                        // because the totals and tax summary are built from them.
                        LoadScreenChildData(Id);
                        AccTotals = GetData.GetMastDataForViewEdit("GoodsReceiptAccChild", Id, 1, 24, 1);
                        LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                        AccountTotalsCalc();
                        // The stored TransationFlg decides whether this receipt may still be
                        // deleted or saved again. When both are off, cmdPrint_Click_1 prints the
                        // existing receipt without saving.
                        chkDelete.IsEnabled = Convert.ToBoolean(MastRow["TransationFlg"].ToString());
                        cmdSave.IsEnabled = Convert.ToBoolean(MastRow["TransationFlg"].ToString());
                    }
                }
                else
                {
                    MastDataViewEdit = GetData.GetMastDataForViewEdit("PurchaseOrderMaster", Id, 1, 24, 1);
                    foreach (DataRow MastRow in MastDataViewEdit.Rows)
                    {
                        cmbSeries.Text = MastRow["Series"].ToString().Trim();
                        AgnstSeries = MastRow["Series"].ToString().Trim();
                        AgnstVno = Convert.ToInt32(MastRow["Vno"].ToString().Trim());
                        AgnstFinYear = Convert.ToInt32(MastRow["FinYear"].ToString().Trim());
                        // The order reference is the series followed directly by the number. For
                        // example, series "PO" and number 15 give "PO15".
                        txtPurchOrderNo.Text = AgnstSeries.Trim() + AgnstVno.ToString().Trim();
                        if (cmbSeries.Text != String.Empty)
                        {
                            DataTable dt = new DataTable();
                            dt.Clear();
                            // Reads cmbSeries.SelectedValue, so setting Text above must have
                            // matched an entry in the series list. If the value is null, the
                            // exception is caught and logged below. When several rows come back,
                            // the last row's number and manual flag are kept.
                            dt = GetData.GetVoucherNo(cmbSeries.SelectedValue.ToString().Trim(), 14, Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd));
                            foreach (DataRow dr in dt.Rows)
                            {
                                Vno = Convert.ToInt32(dr["Vno"].ToString());
                                IsManual = Convert.ToBoolean(dr["IsManual"].ToString());
                                txtVno.Text = Vno.ToString();
                            }
                            if (IsManual == false)
                            {
                                txtVno.IsEnabled = false;
                            }
                        }
                        txtSupplier.Text = MastRow["LedgerName"].ToString().Trim();
                        txtSupplier.Tag = Convert.ToInt32(MastRow["LedgerId"].ToString());
                        txtGodown.Text = MastRow["GodownName"].ToString().Trim();
                        txtGodown.Tag = Convert.ToInt32(MastRow["GodownId"].ToString());
                        txtNarration.Text = MastRow["Narration"].ToString().Trim();
                        chkAutoRoundOff.IsChecked = Convert.ToBoolean(MastRow["AutoRoundOff"].ToString());
                        // Loads the order's lines. In this mode each line's order reference, order
                        // rate and order quantity come from the order itself.
                        LoadScreenChildData(Id, true);
                        AccTotals = GetData.GetMastDataForViewEdit("PurchaseOrderAccChild", Id, 1, 24, 1);
                        LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                        AccountTotalsCalc();
                        chkDelete.IsEnabled = Convert.ToBoolean(MastRow["TransationFlg"].ToString());
                        cmdSave.IsEnabled = Convert.ToBoolean(MastRow["TransationFlg"].ToString());

                    }
                }
            }
            catch (Exception ex)
            {
                // The log entry names the class and method so the failing load can be traced, and
                // the method returns normally to its caller.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }

        }

        /// <summary>
        /// Appends one view model per saved line to PurchItems without clearing the collection
        /// first, so callers run ReFreshScreen beforehand. Receipt lines read their order reference
        /// and tax rows from the saved receipt. Order lines take the order's own series, number,
        /// rate and quantity as the order values, and their tax rows from the saved order.
        /// </summary>
        private void LoadScreenChildData(int Id, bool IsPurchaseOrder = false)
        {
            try
            {
                DataTable ItemDetChildData = new DataTable();
                ItemDetChildData.Clear();
                if (!(IsPurchaseOrder))
                {
                    ItemDetChildData = GetData.GetMastDataForViewEdit("GoodsReceiptItemChild", Id, 1, 24, 1);
                }
                else
                {
                    ItemDetChildData = GetData.GetMastDataForViewEdit("PurchaseOrderItemChild", Id, 1, 24, 1);
                }
                foreach (DataRow PurchItemRow in ItemDetChildData.Rows)
                {
                    PurchaseItemsViewModel PInput = new PurchaseItemsViewModel();
                    PInput.Slno = (int)PurchItemRow["Slno"];
                    PInput.ItemName = PurchItemRow["ItemName"].ToString().Trim();
                    PInput.MRP = Convert.ToDouble(PurchItemRow["Mrp"]);
                    PInput.ItemId = (int)PurchItemRow["ItemId"];
                    PInput.ItemBaseUnitId = (int)PurchItemRow["ItemBaseUnitId"];
                    PInput.ItemBaseUnitName = PurchItemRow["ItemBaseUnitName"].ToString().Trim();
                    // The unit choices are always the item's base unit followed by "OUTER" and
                    // "CASES", in that order.
                    PInput._InputUnitList.Add(PurchItemRow["ItemBaseUnitName"].ToString().Trim());
                    PInput._InputUnitList.Add("OUTER");
                    PInput._InputUnitList.Add("CASES");
                    PInput.Unit = PurchItemRow["Unit"].ToString().Trim();
                    PInput.ItemTaxConfId = (int)PurchItemRow["ItemTaxConfId"];
                    PInput.SalesMargin = Convert.ToDouble(PurchItemRow["SalesMargin"]);
                    PInput.MarginOnMrp = Convert.ToDouble(PurchItemRow["MarginOnMrp"]);
                    PInput.OuterPerCase = (int)PurchItemRow["OuterPerCase"];
                    PInput.NosPerOuter = (int)PurchItemRow["NosPerOuter"];
                    PInput.MaintainBatch = (bool)PurchItemRow["MaintainBatch"];
                    PInput.MaintainPartNo = (bool)PurchItemRow["MaintainPartNo"];
                    PInput.MrpTax = (bool)PurchItemRow["MrpTax"];
                    PInput.MrpInclOfTax = (bool)PurchItemRow["MrpInclOfTax"];
                    if (!(IsPurchaseOrder))
                    {
                        PInput.OrdSeries = PurchItemRow["OrdSeries"].ToString().Trim();
                        PInput.OrdVno = (int)PurchItemRow["OrdVno"];
                        PInput.OrdFinYear = (int)PurchItemRow["OrdFinYear"];
                        PInput.OrderMrp = Convert.ToDouble(PurchItemRow["OrderMrp"]);
                        PInput.OrderRate = Convert.ToDouble(PurchItemRow["OrderRate"]);
                        PInput.OrderQty = Convert.ToDouble(PurchItemRow["OrderQty"]);
                        // Saved tax rows are looked up by receipt id, item id and line number, so
                        // the line number read above must match the one stored with the tax rows.
                        PInput.TaxConf = GetItemTaxConf(Id , PInput.ItemId , PInput.Slno);
                        PInput.AdditionalCosts = Convert.ToDouble(PurchItemRow["AddtionalCosts"]);

                    }
                    else
                    {
                        PInput.OrdSeries = PurchItemRow["Series"].ToString().Trim();
                        PInput.OrdVno = (int)PurchItemRow["Vno"];
                        PInput.OrdFinYear = (int)PurchItemRow["FinYear"];
                        PInput.OrderMrp = Convert.ToDouble(PurchItemRow["Mrp"]);
                        // An order line's rate and quantity fill both the order values here and
                        // InputRate and Qty below, so the receipt starts with the ordered quantity
                        // at the ordered rate.
                        PInput.OrderRate = Convert.ToDouble(PurchItemRow["InputRate"]);
                        PInput.OrderQty = Convert.ToDouble(PurchItemRow["Qty"]);
                        PInput.TaxConf = GetPoItemTaxConf(Id , PInput.ItemId , PInput.Slno);
                    }
                    // Sales-side tax configuration, queried with ledger 24, item 0 and the item's
                    // tax configuration id with type "S". It is set for both modes.
                    PInput.SalesTaxConf = GetTaxConf(24, 0, PInput.ItemTaxConfId, "S");
                    PInput.TaxableInclusiveOfScheme = (bool)PurchItemRow["TaxableInclusiveOfScheme"];
                    PInput.FQty = Convert.ToDouble(PurchItemRow["FreeQty"]);
                    PInput.RplQty = Convert.ToDouble(PurchItemRow["RplQty"]);
                    PInput.Qty = Convert.ToDouble(PurchItemRow["Qty"]);
                    PInput.InputRate = Convert.ToDouble(PurchItemRow["InputRate"]);
                    PInput.LineDiscountPercent = Convert.ToDouble(PurchItemRow["LineDiscountPercent"]);
                    PInput.LineDiscountAmount = Convert.ToDouble(PurchItemRow["LineDiscountAmount"]);
                    PInput.LineSchemePercent = Convert.ToDouble(PurchItemRow["LineSchemePercent"]);
                    PInput.LineSchemeAmount = Convert.ToDouble(PurchItemRow["LineSchemeAmount"]);
                    PInput.SellinPriceOnLc = Convert.ToDouble(PurchItemRow["SellinPriceOnLc"]);
                    PInput.SellinPriceOnMrp = Convert.ToDouble(PurchItemRow["SellinPriceOnMrp"]);
                    PInput.Discription = PurchItemRow["Discription"].ToString().Trim();
                    // EditFlg is set before CalculateValues, so the derived line values are
                    // computed before the line joins the collection that the totals read.
                    PInput.EditFlg = true;
                    PInput.CalculateValues();
                    PurchItems.Add(PInput);
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Validates, builds the header, chooses the mode, checks rights, saves, optionally prints
        /// and then resets the screen. An empty receipt and a date rejected by
        /// Util.ValidateInputDate stop the save before anything else runs.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            // Counts paid, free and replacement quantities together over lines with an item. For
            // example, a receipt whose only line has 2 free units totals 2 and passes this check.
            if(getQtyTot() == 0)
            {
                MessageBox.Show("No Items to Save");
                return;
            }
            
            // Convert.ToDateTime on a null object gives DateTime.MinValue, so an empty entry date
            // is passed to the validator as that value.
            if (!(Util.ValidateInputDate(Convert.ToDateTime(DtpEntryDate.SelectedDate),  HorizonMainClass.CompanyInfo.FinYearBegining)))
            {
                MessageBox.Show("Invalid Date");
                return;
            }
            string SaveMode = "";
            // The caption is the mode: ReFreshScreen sets "Save" for a new receipt, and the load
            // handlers set "Update" for an existing one.
            SaveMode = cmdSave.Content.ToString();

            // Renumbering and recomputing here make the item table, the totals fields, txtGrandTot
            // and AccDetail match the grid as it stands now, rather than as it was after the last
            // Enter key.
            ReCalculateSlno();
            AccountTotalsCalc();

            try
            {
                if (cmbSeries.SelectedValue != null)
                {
                    // cmbSeries.Tag holds the loaded receipt id. Convert.ToInt32 of a null Tag
                    // returns 0, which is the value sent for a receipt that was never loaded.
                    PurchasId = Convert.ToInt32(cmbSeries.Tag);
                    SaveGoodsReceipt.GoodsReceiptId = Convert.ToInt32(cmbSeries.Tag);
                    SaveGoodsReceipt.Series = cmbSeries.SelectedValue.ToString().Trim();
                    // A blank or non-numeric voucher number throws here, and the catch below logs
                    // it.
                    SaveGoodsReceipt.Vno = Convert.ToInt32(txtVno.Text.Trim());
                    SaveGoodsReceipt.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                    SaveGoodsReceipt.BillDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
                    SaveGoodsReceipt.InvDate = Convert.ToDateTime(DtpInvoiceDate.SelectedDate);
                    SaveGoodsReceipt.SupInvNo = txtInvoiceNo.Text.Trim();
                    SaveGoodsReceipt.LedgerId = Convert.ToInt32(txtSupplier.Tag);
                    SaveGoodsReceipt.GodownId = Convert.ToInt32(txtGodown.Tag);
                    SaveGoodsReceipt.ItemTotal = ItemTotal;
                    SaveGoodsReceipt.TaxAbleAmt = TaxAbleAmt;
                    SaveGoodsReceipt.GoodsReceiptAccountVal = PurchaseAccountVal;
                    SaveGoodsReceipt.TaxTotal = TaxTotal;
                    SaveGoodsReceipt.LineDiscountTotalAmt = LineDiscountTotalAmt;
                    SaveGoodsReceipt.LineSchemeTotalAmt = LineSchemeTotalAmt;
                    SaveGoodsReceipt.DiscAftTaxAmt = 0;
                    // Parsed back from the text box that AccountTotalsCalc has just written, so
                    // the saved grand total already includes the round-off.
                    SaveGoodsReceipt.GrandTotal = Convert.ToDouble(txtGrandTot.Text.Trim());
                    SaveGoodsReceipt.RoundOff = Convert.ToDouble(txtRoundOff.Text.Trim());
                    SaveGoodsReceipt.IsVatOnMrp = false;
                    SaveGoodsReceipt.Narration = txtNarration.Text.Trim();
                    SaveGoodsReceipt.AutoRoundOff = WinCntrl.ChkBoxVal(chkAutoRoundOff);
                    SaveGoodsReceipt.AgnstSeries = AgnstSeries;
                    SaveGoodsReceipt.AgnstVno = AgnstVno;
                    SaveGoodsReceipt.AgnstFinYear = AgnstFinYear;
                    // Later checks override earlier ones, so delete beats cancel, and cancel beats
                    // the caption. For example, "Update" with both boxes ticked is saved as
                    // "DELETE".
                    if (SaveMode == "Save")
                    {
                        SaveGoodsReceipt.SaveMode = "SAVE";
                    }
                    else
                    {
                        SaveGoodsReceipt.SaveMode = "UPDATE";
                    }
                    if (chkIsCanceled.IsChecked == true)
                    {
                        SaveGoodsReceipt.SaveMode = "CANCEL";
                    }
                    if (chkDelete.IsChecked == true)
                    {
                        SaveGoodsReceipt.SaveMode = "DELETE";
                    }
                    // Rights are checked against the button caption ("Save" or "Update"), or
                    // against "Delete" for a delete; a cancel is checked as the caption.
                    if (Util.ValidateRights(UserAccessLevel, SaveGoodsReceipt.SaveMode == "DELETE" ? "Delete" : SaveMode.ToString()))
                    {
                        // The id returned by the save replaces PurchasId and is the one used for
                        // printing.
                        PurchasId = Save.SaveGoodsReceipt(SaveGoodsReceipt, GetItemDet(), GetItemTaxDet(), AccDetail);
                    }
                    else
                    {
                        MessageBox.Show("Insufficient Rights");
                        PrnFlg = false;
                        return;
                    }

                    // Printing uses the id returned by the save. When rights are refused, the
                    // method returns above without printing or resetting the screen.
                    if (PrnFlg)
                    {
                        WPrn.PrintGoodsReceiptNote(PurchasId);
                        PrnFlg = false;
                    }
                    // Runs after every successful save, printed or not. It clears the lines,
                    // resets the caption to "Save" and loads a new voucher number.
                    ReFreshScreen();
                }
                else
                {
                    MessageBox.Show("Please Select Series");
                    cmbSeries.Focus();
                }
            }
            catch (Exception ex)
            {
                // A message starting with "##" is shown to the user as it stands. Any other
                // exception is only written to the log.
                if (ex.Message.ToString().Substring(0, 2) == "##")
                {
                    System.Windows.MessageBox.Show(ex.Message.ToString());
                }
                else
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
                }
            }
          

        }

        /// <summary>
        /// Merges every line's tax rows, totals the lines, and groups the displayed tax rows into
        /// one summary row per ledger, name, IsLedger flag and account head. Scheme rows are made
        /// negative, and each row's FinalAmount is Amount × ValueConverter. For example, ledger
        /// rows of 1000 and 50.40, a scheme row of 20 and a freight head of 10 give 1000 + 50.40 −
        /// 20 + 10 = 1040.40. Auto round-off gives −0.40, so the grand total is 1040. When no
        /// summary row qualifies, the grand total and AccDetail are left unchanged.
        /// </summary>
        private void AccountTotalsCalc()
        {
            int slno = 0;
            PurchaseItemsViewModel PInput = new PurchaseItemsViewModel();
            DataTable TaxConfTable = new DataTable();
            DataTable TaxSummaryTable = new DataTable();
            double SurchargeVal = 0;
            double GrandTot = 0;
            double RoundOffVal = 0;    
            // Clone copies only the columns of a fresh line's tax table, so the merged table
            // starts empty with the right schema. Merge then adds each line's rows to it.
            TaxConfTable = PInput.TaxConf.Clone();
            foreach (PurchaseItemsViewModel PInput1 in PurchItems)
            {
                TaxConfTable.Merge(PInput1.TaxConf);
            }
            // The line totals are summed first and then rounded to 2 decimals, so rounding is
            // applied once per total rather than once per line.
            ItemTotal = System.Math.Round(PurchItems.Sum(Pi => Pi.ItemTotal), 2);
            TaxAbleAmt = System.Math.Round(PurchItems.Sum(Pi => Pi.Taxable), 2);
            TaxTotal = System.Math.Round(PurchItems.Sum(Pi => Pi.TaxTot), 2);
            LineDiscountTotalAmt = System.Math.Round(PurchItems.Sum(Pi => Pi.LineDiscountAmountTot), 2);
            LineSchemeTotalAmt = System.Math.Round(PurchItems.Sum(Pi => Pi.LineSchemeAmountTot), 2);
            
            // Rows not flagged IsDisplayed are left out of the summary, though GetItemTaxDet still
            // saves them. ComputedAmount is read as decimal, so the column must be decimal.
            var IndTaxValues = (from b in TaxConfTable.AsEnumerable()
                                where b.Field<bool>("IsDisplayed").Equals(true)
                                group b by new { LedgerId = b.Field<int>("LedgerId"), LedgerName = b.Field<string>("TaxComponentName"), IsLedger = b.Field<bool>("IsLedger") , AccountHeadId = b.Field<int>("AccountHeadId")} into g
                                let list = g.ToList()
                                select new
                                {
                                    g.Key.LedgerId,
                                    LedgerName = g.Key.LedgerName,
                                    IsLedger = g.Key.IsLedger,
                                    ValueConverter = System.Convert.ToDecimal(1),
                                    Amount = list.Sum(x => x.Field<decimal>("ComputedAmount")),
                                    FinalAmount = System.Convert.ToDecimal(0),
                                    g.Key.AccountHeadId
                                }).ToList();

           

            TaxSummaryTable = new DataTable();
            TaxSummaryTable = Util.ToDataTable(IndTaxValues);
            if (TaxSummaryTable.Select("").Count() > 0)
            {
                foreach (DataRow dr in TaxSummaryTable.Rows)
                {
                    // Scheme amounts reduce the total, so their rows get a multiplier of −1. For
                    // example, a 20 scheme row gives a FinalAmount of −20.
                    if(dr["LedgerName"].ToString() == "LINESCHEMEAMOUNT")
                    {
                        dr["ValueConverter"] = System.Convert.ToDecimal(-1);
                    }
                    
                }
            }
            
                DiscAftTaxAmt = 0;


            DataTable TaxSummaryTableWithTheValuesConveretedToFinal = new DataTable();
            // Keeps rows with a positive amount, plus every ledger row even at zero. A non-ledger
            // component totalling 0 is dropped from the display, the totals and AccDetail.
            if (TaxSummaryTable.Select("Amount > '0' or IsLedger=1").Count() > 0)
            {
                TaxSummaryTableWithTheValuesConveretedToFinal = TaxSummaryTable.Select("Amount > '0' or IsLedger=1").CopyToDataTable();
                // The grid is bound before the expression is set. Because FinalAmount is an
                // expression column from then on, the view shows values that recompute from Amount
                // and ValueConverter.
                TaxSummaryDisplayGrid.ItemsSource = TaxSummaryTableWithTheValuesConveretedToFinal.DefaultView;
                TaxSummaryTableWithTheValuesConveretedToFinal.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
                // Sums FinalAmount over the rows whose AccountHeadId is 25 into the value saved as
                // the receipt's account value.
                PurchaseAccountVal =  Math.Round(Convert.ToDouble(TaxSummaryTableWithTheValuesConveretedToFinal.Compute("Sum(FinalAmount)", "AccountHeadId=25").ToString()), 2);
                // Only ledger rows (IsLedger=1) count toward the grand total. Non-ledger rows are
                // shown in the summary but are not added here.
                SurchargeVal = Math.Round(Convert.ToDouble(TaxSummaryTableWithTheValuesConveretedToFinal.Compute("Sum(FinalAmount)", "IsLedger=1").ToString()), 2);
                if (AccTotals.Select("").Count() > 0)
                {
                    // Surcharge amounts must be recomputed before the FinalAmount expression is
                    // summed. Otherwise the grand total would use surcharges from the previous
                    // calculation.
                    ComputeSubLedgerValues();
                    AccTotals.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
                    // Account heads without a ledger (LedgerId 0) are left out of the grand total.
                    GrandTot = SurchargeVal + Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(FinalAmount)", "LedgerId<>0").ToString()), 2);
                }
                else
                {
                    GrandTot = SurchargeVal + 0;
                }


                // Math.Round with no mode rounds halves to even. For example, 1040.40 gives −0.40,
                // while 1040.50 rounds to 1040 and gives −0.50. Without auto round-off, the typed
                // value is used, and a blank or non-numeric box throws.
                if(chkAutoRoundOff.IsChecked == true)
                {
                    RoundOffVal = Math.Round(Math.Round(GrandTot) - GrandTot, 2);
                    txtRoundOff.Text = RoundOffVal.ToString();
                }
                else
                {
                    RoundOffVal = Convert.ToDouble(txtRoundOff.Text.ToString());
                }



                //End of Round Off
                double dgtot = GrandTot + RoundOffVal;
                
                txtGrandTot.Text = dgtot.ToString();
                // Projects the summary into the same column shape as AccTotals, with fixed values
                // for the ledger and surcharge fields, so the two tables line up when merged.
                var AccTot = from b in TaxSummaryTableWithTheValuesConveretedToFinal.AsEnumerable()
                             select new
                             {
                                 slno = slno,
                                 LedgerId = b.Field<int>("LedgerId"),
                                 LedgerName = b.Field<string>("LedgerName"),
                                 Amount = b.Field<decimal>("Amount"),
                                 ValueConverter = b.Field<decimal>("ValueConverter"),
                                 FinalAmount = b.Field<decimal>("FinalAmount"),
                                 IsLedger = System.Convert.ToBoolean(0),
                                 IsSurcharge = System.Convert.ToBoolean(0),
                                 SurchargeParentLedger = 0,
                                 SurchargePercent = System.Convert.ToDecimal(0)
                             };
                // The summary rows come first and the AccTotals rows are appended after them. This
                // combined table is what the save receives as account lines.
                AccDetail = new DataTable();
                AccDetail = Util.ToDataTable(AccTot.ToList());

                AccDetail.Merge(AccTotals);
            }

        }

        /// <summary>
        /// Recalculates each AccTotals row flagged IsSurcharge as a percentage of its parent
        /// ledger's amount. Rows are handled in table order, so a surcharge whose parent is itself
        /// a surcharge uses the parent's new value only when the parent row comes first.
        /// </summary>
        private void ComputeSubLedgerValues()
        {
            if (AccTotals.Rows.Count != 0)
            {
                string selectRCust = "IsSurcharge = 1";
                DataRow[] SuchargeLedger = AccTotals.Select(selectRCust);
                for (int i = 0 ; i < SuchargeLedger.Length; i ++)
                {
                    int SelectedLedger = 0;

                    SelectedLedger = Convert.ToInt32(SuchargeLedger[i]["LedgerId"].ToString());
                    // The new amount is written straight into AccTotals, so the grid and the later
                    // FinalAmount sum both see it.
                    SuchargeLedger[i]["Amount"] = Math.Round(GetSubLedgerVal(AccTotals, SelectedLedger), 2);
                   
                }
            }
        }

        /// <summary>
        /// Looks up the surcharge row, reads its parent ledger and percentage, and returns the
        /// parent's Amount × percentage / 100, rounded to 2 decimals. For example, a parent of 200
        /// at 5 gives 10. First() throws when a ledger id is missing, so every
        /// SurchargeParentLedger must name a row in the table.
        /// </summary>
        private double GetSubLedgerVal(DataTable Dat, int LedgerId)
        {
            int PLedgId=0;
            double PSurChargeVal = 0;
            string ColumnName = string.Empty;
            DataRow TaxLedger = Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(LedgerId)).First();
            PLedgId = Convert.ToInt32(TaxLedger["SurchargeParentLedger"].ToString());
            PSurChargeVal = Convert.ToDouble(Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(LedgerId)).First()["SurchargePercent"].ToString());
            return Math.Round(Convert.ToDouble(Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(PLedgId)).First()["Amount"].ToString()) * PSurChargeVal / 100, 2);
        }

        /// <summary>
        /// Rounds each sum to 2 decimals and adds them. For example, Qty 10, FQty 2 and RplQty 0.5
        /// give 12.5. With no item lines the result is 0, which blocks the save.
        /// </summary>
        private double getQtyTot()
        {
           double wQty=0;          
           if (GetItemDet().Select("").Count() > 0)
           {
                wQty += Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(Qty)", "").ToString()), 2);
                wQty += Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(FQty)", "").ToString()), 2);
                wQty += Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(RplQty)", "").ToString()), 2);
            }
           return wQty;
        }

        /// <summary>
        /// Builds the item table for the save from lines that have an item, so a blank row in the
        /// grid is skipped. OuterQty and CaseQty of 0 are sent as 1. For example, a line with
        /// CaseQty 0 is stored with CaseQty 1.
        /// </summary>
        private DataTable GetItemDet()
        {
            DataTable tmp = new DataTable();

            var PItems = PurchItems.AsEnumerable().Where(b => b.ItemId != 0).Select(b => new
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
                OuterQty = b.OuterQty == 0 ? 1 : b.OuterQty,
                CaseQty = b.CaseQty == 0 ? 1 : b.CaseQty,
                TaxableInclusiveOfScheme = b.TaxableInclusiveOfScheme,
                ExcessSupply = b.ExcessSupply,
                MarginMismatch = b.MarginMismatch,
                LandingCost = b.LandingCost,
                FQty = b.FQty,
                RplQty = b.RplQty,
                AdditionalCosts = b.AdditionalCosts,

            });
            return Util.ToDataTable(PItems.ToList());
        }

        /// <summary>
        /// Merges the tax rows of every line, including rows not flagged IsDisplayed, and projects
        /// them to the fixed column list the save takes. The typed Field calls require those column
        /// types, such as decimal for the amounts.
        /// </summary>
        private DataTable GetItemTaxDet()
        {
            DataTable IndTaxConfTbl = new DataTable();
            IndTaxConfTbl = new PurchaseItemsViewModel().TaxConf.Clone();
            foreach (PurchaseItemsViewModel PInput in PurchItems)
            {
                IndTaxConfTbl.Merge(PInput.TaxConf);
            }
            
            DataTable TaxConf = new DataTable();
            var ItT = from b in IndTaxConfTbl.AsEnumerable()
                      select new
                      {
                          TaxComponentSlNo = b.Field<int>("TaxComponentSlNo"),
                          ItemId = b.Field<int>("ItemId"),
                          ItemSlno = b.Field<int>("ItemSlno"),
                          TaxComponentId = b.Field<int>("TaxComponentId"),
                          TaxComponentName = b.Field<string>("TaxComponentName"),
                          TaxComponentHashString = b.Field<string>("TaxComponentHashString"),
                          AssesableValueFormula= b.Field<string>("AssesableValueFormula"),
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
            return Util.ToDataTable(ItT.ToList());

        }

        /// <summary>
        /// Drives keyboard entry in the item grid by key and column. Column 1 searches the item
        /// lookup. Columns 2 to 11 recompute the line and move right on Enter. Column 12 completes
        /// the row only when it has an item, a quantity, and a tax-inclusive selling rate and
        /// margin within limits.
        /// </summary>
        private void KeyPressItemDetDataGrid(object sender, KeyEventArgs e)
        {
            int RIndx = 0;
            int CIndx = 0;
            string txtSearch="";
            // A key with no selected cell is ignored.
            if (ItemsGrid.SelectedCells.Count == 0)
                return;
            DataGridCell currentCell = Dg.GetCell(ItemsGrid.SelectedCells[0]);
            CIndx = Dg.GetFocusCell(sender, e);
            ItemGridCurCol = CIndx;
            RIndx = Dg.GetRowIndex(currentCell);
            DataGridCell txtItem = Dg.GetCell(RIndx, CIndx, ItemsGrid);
            // While a cell is in edit mode its content is a TextBox, and its text is the search
            // term used for filtering below.
            if (txtItem.Content is TextBox)
            {
                txtSearch = ((TextBox)txtItem.Content).Text;
            }
            // Escape first closes an open item lookup. When the lookup is already hidden, Escape
            // falls through to the grid's default handling.
            if (e.Key == Key.Escape)
            {
                if (ItemsChildDisplayGrid.Visibility == Visibility.Visible)
                {
                    ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                    return;
                }
            }
            else if (e.Key == Key.Return) 
            {
                // Enter in column 1 leaves the grid. With lines present, focus goes to the first
                // editable ledger cell, or to the narration when there are no account heads. With
                // no lines, focus moves to column 2 of the current row.
                if (CIndx == 1)
                {
                    if (PurchItems.Count() != 0)
                    {
                        e.Handled = true;
                        if (AccTotals.DefaultView.Count != 0)
                        {
                            LedgerDisplayGrid.Focus();
                            LedgerDisplayGrid.CurrentCell = new DataGridCellInfo(LedgerDisplayGrid.Items[0], LedgerDisplayGrid.Columns[2]);
                            DataGridCell curLedgCell = Dg.GetCell(0, 2, LedgerDisplayGrid);
                            curLedgCell.IsSelected = true;
                            curLedgCell.Focus();
                        }
                        else
                        {
                            txtNarration.Focus();
                        }
                    }
                    else
                    {
                        e.Handled = true;
                        DataGridCell curSlnoCell = Dg.GetCell(RIndx, 2, ItemsGrid);
                        curSlnoCell.IsSelected = true;
                        curSlnoCell.Focus();
                    }

                }
                else if (CIndx >= 2 && CIndx <= 11)
                {
                    e.Handled = true;
                    PurchaseItemsViewModel Pi = (PurchaseItemsViewModel)ItemsGrid.SelectedItem;
                    Pi.CalculateValues();
                    // Columns 5 to 7 also change the selling rate, so ComputeSellingRate runs only
                    // for them, after the line values are updated.
                    if (CIndx == 5 || CIndx == 6 || CIndx == 7)
                    {
                        Pi.ComputeSellingRate();
                    }
                    // Totals are recomputed on every Enter in these columns, so the tax summary
                    // and grand total follow each edit.
                    AccountTotalsCalc();
                    DataGridCell itCellQty = Dg.GetCell(RIndx, CIndx + 1, ItemsGrid);
                    itCellQty.IsSelected = true;
                    itCellQty.Focus();
                }
                else if (CIndx == 12)
                {
                    PurchaseItemsViewModel Pi = (PurchaseItemsViewModel)ItemsGrid.SelectedItem;
                    if (Pi.ItemId != 0)
                    {
                        if ((Pi.Qty + Pi.FQty + Pi.RplQty) > 0)
                        {
                            // The row is accepted only when the tax-inclusive selling rate does
                            // not exceed MRP and the current margin is at least the set margin.
                            // Accepting releases the row lock and returns focus to column 1.
                            if (Pi.TaxInclSelRate <= Pi.MRP && Pi.CurrentMargin >= Pi.MarginOnMrp)
                            {
                                IsEditingRow = false;
                                AccountTotalsCalc();
                                DataGridCell backCell = Dg.GetCell(RIndx, 1, ItemsGrid);
                                backCell.IsSelected = true;
                                backCell.Focus();
                            }
                            else
                            {
                                // Raw-material items skip the warnings and are accepted as they
                                // stand.
                                if (Pi.IsRawMaterial == false)
                                {
                                    DataGridCell CurCell = new DataGridCell();
                                    // The MRP warning takes precedence over the margin warning. An
                                    // item with MRP 0 is released back to column 1 after any
                                    // warning. Otherwise focus stays on column 12. For example,
                                    // MRP 100 with a rate of 105 shows the MRP warning and keeps
                                    // the row open.
                                    if (Pi.TaxInclSelRate >= Pi.MRP && Pi.MRP >0 )
                                    {
                                        DlgMessage.ShowHandlerDialog("Selling Rate Greater Than MRP");
                                    }
                                    else if (Pi.CurrentMargin <= Pi.MarginOnMrp && Pi.MarginOnMrp>0)
                                    {
                                        DlgMessage.ShowHandlerDialog("Current Margin less than Pre-Defined Margin");
                                    }
                                    AccountTotalsCalc();
                                    if (Pi.MRP == 0)
                                    {
                                        IsEditingRow = false;
                                        CurCell = Dg.GetCell(RIndx, 1, ItemsGrid);
                                    }
                                    else
                                    {
                                        e.Handled = true;
                                        CurCell = Dg.GetCell(RIndx, 12, ItemsGrid);
                                    }
                                    CurCell.IsSelected = true;
                                    CurCell.Focus();
                                }
                                else
                                {
                                    IsEditingRow = false;
                                    AccountTotalsCalc();
                                    DataGridCell backCell = Dg.GetCell(RIndx, 1, ItemsGrid);
                                    backCell.IsSelected = true;
                                    backCell.Focus();
                                }
                            }
                        }
                        else
                        {
                            // Enter is swallowed when the row has no item or a zero total
                            // quantity, so the row cannot be left through column 12.
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
            }
            else if (e.Key == Key.Up)
            {
                // Up releases the row lock, so the edit on this row may commit and editing can
                // begin on another row.
                IsEditingRow = false;
            }
            else if (e.Key == Key.Down)
            {
                if (CIndx == 1)
                {
                    if (ItemsChildDisplayGrid.Visibility == Visibility.Visible)
                    {
                        // Down moves into the lookup only when the filter has left rows, and then
                        // selects its first row.
                        if (i > 0)
                        {
                            e.Handled = true;
                            ItemsChildDisplayGrid.Focus();
                            ItemsChildDisplayGrid.CurrentCell = new DataGridCellInfo(ItemsChildDisplayGrid.Items[0], ItemsChildDisplayGrid.Columns[0]);
                        }
                    }
                }
            }
            else
            {
                if (CIndx == 1)
                {
                    if (ItemsChildDisplayGrid.Visibility == Visibility.Visible)
                    {
                        // With fuzzy search on, ListName matches anywhere in the name. With it
                        // off, ListName must match from the start. ItemCode and Discription always
                        // match from the start. The filter applies to Dt's default view, which the
                        // lookup grid shows.
                        IBindingListView cv = Dt.DefaultView;
                        if (!HorizonMainClass.CompanyConfig.DISABLEFUZZYSEARCH)
                        {
                            cv.Filter = "ListName like '%" + Util.Listname(txtSearch.Trim()) + "%' Or ItemCode Like '" + WindowControlFlow.EscapeLike(txtSearch.Trim()) + "%' Or Discription Like '" + WindowControlFlow.EscapeLike(txtSearch.Trim()) + "%'";
                        }
                        else
                        {
                            cv.Filter = "ListName like '" + Util.Listname(txtSearch.Trim()) + "%' Or ItemCode Like '" + WindowControlFlow.EscapeLike(txtSearch.Trim()) + "%' Or Discription Like '" + WindowControlFlow.EscapeLike(txtSearch.Trim()) + "%'";
                        }
                        i = cv.Count;
                    }

                    // In column 1 typing only refilters, and the method returns here so no edit is
                    // started from this handler.
                    return;
                }
                else if (e.Key != Key.Left && e.Key!= Key.Right && e.Key != Key.Up)
                {
                    // In other columns any key except Left, Right and Up puts the cell into edit
                    // mode.
                    ItemsGrid.BeginEdit();
                }
               
            }
        }

        /// <summary>
        /// Shows the unit of the selected line in a message box.
        /// </summary>
        private void RowColorButton_Click(object sender, RoutedEventArgs e)
        {
            int Cnt = 0;
            Cnt = PurchItems.Count();
            MessageBox.Show(((PurchaseItemsViewModel)ItemsGrid.SelectedItem).Unit.ToString());
        }

        /// <summary>
        /// When the grid gains focus with nothing selected at cell 0,0, the first row and its
        /// column 1 cell are selected, so keyboard entry starts at the item column. This happens
        /// only if the first row's container has been generated.
        /// </summary>
        private void ItemsGrid_GotFocus_1(object sender, RoutedEventArgs e)
        {
            int ColIndx = 0;
            int rowIndx = 0;
            ColIndx = Dg.GetFocusColIndex(sender, e);
            rowIndx = Dg.GetFocusRowIndex(sender, e);
            if (ItemsGrid.SelectedItem == null && ColIndx == 0 && rowIndx == 0)
            {
                var row = ItemsGrid.ItemContainerGenerator.ContainerFromItem(ItemsGrid.Items[0]) as DataGridRow;
                if (row != null)
                {
                    row.IsSelected = true;
                    DataGridCell SlNoCell = Dg.GetCell(0, 1, ItemsGrid);
                    SlNoCell.IsSelected = true;
                    SlNoCell.Focus();
                }
            }

            return;
        }

        /// <summary>
        /// Editing column 1 claims the row lock. A second row's edit is cancelled while the lock is
        /// held, and the item list is reloaded for the lookup. Editing any other column releases
        /// the lock.
        /// </summary>
        private void ItemsGrid_BeginningEdit_1(object sender, DataGridBeginningEditEventArgs e)
        {
            int IntCol = 0;
            int IntRow = 0;
            IntCol = Dg.FindColIndex(e.Column);
            IntRow = Dg.FindRowIndex(e.Row);
            if (IntCol == 1)
            {
                if (!(IsEditingRow))
                {
                    IsEditingRow = true;
                    _currentEditingRow = e.Row;
                }
                else
                {
                    if (e.Row != _currentEditingRow)
                    {
                        e.Cancel = true;
                    }
                }
                ItemsChildDisplayGrid.Visibility = Visibility.Visible;
                Dt = ItemList();
                ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
            }
            else
            {
                IsEditingRow = false;
            }

        }

        /// <summary>
        /// A cancelled edit releases the lock and hides the lookup. A commit is refused while the
        /// lock is held, which keeps the row in edit until it is completed at column 12.
        /// </summary>
        private void ItemsGrid_RowEditEnding_1(object sender, DataGridRowEditEndingEventArgs e)
        {
            Dg.FindRowIndex(e.Row);
            if (e.EditAction == DataGridEditAction.Cancel)
            {
                IsEditingRow = false;
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
            }
            else if (e.EditAction == DataGridEditAction.Commit)
            {
                e.Cancel = IsEditingRow;
            }
        }

        /// <summary>
        /// Sets widths for the first three columns and hides columns 3 to 16, so the grid passed in
        /// must have at least 17 columns.
        /// </summary>
        public void FormatDisplayGrid(DataGrid DisplayGrid)
        {
            DisplayGrid.Columns[0].Width = 270;
            DisplayGrid.Columns[1].Width = 50;
            DisplayGrid.Columns[2].Width = 90;
            DisplayGrid.Columns[3].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[4].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[5].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[6].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[7].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[8].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[9].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[10].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[11].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[12].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[13].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[14].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[15].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[16].Visibility = Visibility.Hidden;
            
        }

        /// <summary>
        /// Handles keys in the item lookup. Enter fills the locked row with the picked item's
        /// details and tax rows. Backspace and Escape hide the lookup and return focus to column 1
        /// of the locked row.
        /// </summary>
        private void DisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {

            int rowIndx = 0;
            DataTable SuppDet = new DataTable();
            if (e.Key == Key.Return)
            {
                DataRowView dr = ItemsChildDisplayGrid.CurrentCell.Item as DataRowView;
                if (dr != null)
                {
                    int ItemId = 0;
                    ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                    rowIndx = Dg.FindRowIndex(_currentEditingRow);
                    DataGridCell ItemNameCell = Dg.GetCell(rowIndx, 2, ItemsGrid);
                    ItemNameCell.IsSelected = true;
                    ItemNameCell.Focus();
                    // The picked item's id comes from the lookup row and is used both for its
                    // details and for the supplier's purchase history.
                    ItemId = Convert.ToInt32(dr.Row["ItemId"].ToString());
                    DataTable ItemDetails = new DataTable();
                    ItemDetails.Clear();
                    var ItemDetChildData = GetData.GetMastDataForViewEdit("PurchaseItemAdd", ItemId, 1, 24, 1);
                    // txtSupplier.Tag must already hold the supplier id. For any supplier other
                    // than 24, earlier purchases of this item from that supplier are shown in the
                    // notification window.
                    if (Convert.ToInt32(txtSupplier.Tag.ToString()) != 24)
                    {
                        SuppDet = GetData.GetItemPurchaseHistory(Convert.ToInt32(txtSupplier.Tag.ToString()), ItemId);
                        if (SuppDet.Rows.Count > 0)
                        {
                            growlNotifications.AddNotification(new Notification
                            {
                                Title = "PURCHASE HISTORY",
                                ImageUrl = @"pack://application:,,,/Resources/notification-icon.png",
                                Message = "",
                                NDataTbl = SuppDet

                            });
                        }
                    }
                    // Renumbering runs first, and the filled row then takes the row count as its
                    // number, which matches its position when it is the last row. For example,
                    // with three rows the new third row gets 3.
                    ReCalculateSlno(); 
                    foreach (DataRow dRow in ItemDetChildData.Rows)
                    {
                        // The selected view model is changed in place rather than replaced, so the
                        // grid shows the new values through its existing binding.
                        PurchaseItemsViewModel PInput = (PurchaseItemsViewModel)ItemsGrid.SelectedItem;
                        PInput.Slno = PurchItems.Count();
                        PInput.ItemName = (string)dRow["ItemName"];
                        PInput.MRP = Convert.ToDouble(dRow["Mrp"]);
                        PInput.OrdSeries = string.Empty;
                        PInput.ItemId = Convert.ToInt32(dRow["ItemId"].ToString());
                        PInput.ItemBaseUnitId = (int)dRow["UnitId"];
                        PInput.ItemBaseUnitName = (string)dRow["UnitName"];
                        PInput._InputUnitList.Add((string)dRow["UnitName"]);
                        PInput._InputUnitList.Add("OUTER");
                        PInput._InputUnitList.Add("CASES");
                        PInput.Unit = (string)dRow["LastPInputUnit"];
                        // The rate, unit and base-unit rate start from the item's last purchase,
                        // so the user only adjusts them when they differ.
                        PInput.InputRate = Convert.ToDouble(dRow["LastPInputRate"]);
                        PInput.BaseUnitRate = Convert.ToDouble(dRow["LastPurchaseRate"]);
                        PInput.ItemTaxConfId = (int)dRow["TaxConfId"];
                        PInput.SalesMargin = Convert.ToDouble(dRow["SalesMargin"]);
                        PInput.MarginOnMrp = Convert.ToDouble(dRow["MarginOnMrp"]);
                        PInput.OuterPerCase = (int)dRow["OuterPerCase"];
                        PInput.NosPerOuter = (int)dRow["NosPerOuter"];
                        PInput.MaintainBatch = (bool)dRow["MaintainBatch"];
                        PInput.MaintainPartNo = (bool)dRow["MaintainPartNo"];
                        PInput.MrpTax = (bool)dRow["MrpTax"];
                        PInput.MrpInclOfTax = (bool)dRow["MrpIncTax"];
                        PInput.TaxableInclusiveOfScheme = (bool)dRow["TaxableInclusiveOfScheme"];
                        PInput.AllowDecimalQty = (bool)dRow["AllowDecimal"];
                        PInput.SellinPriceOnLc = Convert.ToDouble(dRow["SelRate"]);
                        // Purchase tax rows are queried with the supplier's id and the item, and
                        // sales tax rows with ledger 24 and item 0. Both use the item's tax
                        // configuration id.
                        PInput.TaxConf = GetTaxConf(Convert.ToInt32(txtSupplier.Tag.ToString()), PInput.ItemId, PInput.ItemTaxConfId, "P");
                        PInput.SalesTaxConf = GetTaxConf(24, 0, PInput.ItemTaxConfId, "S");
                        PInput.IsRawMaterial = (bool)dRow["IsRawMaterial"];
                        PInput.Discription = (string)dRow["Discription"];
                        // Commits the cell so the grid takes the filled values and focus can stay
                        // on column 2.
                        ItemsGrid.CommitEdit(DataGridEditingUnit.Cell,true);
                    }
                }
            }
            else if (e.Key == Key.Back)
            {
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                rowIndx = Dg.FindRowIndex(_currentEditingRow);
                DataGridCell PrdCodeCell = Dg.GetCell(rowIndx, 1, ItemsGrid);
                PrdCodeCell.IsSelected = true;
                PrdCodeCell.Focus();

                return;
            }
            else if (e.Key == Key.Escape)
            {
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                rowIndx = Dg.FindRowIndex(_currentEditingRow);
                DataGridCell PrdCodeCell = Dg.GetCell(rowIndx, 1, ItemsGrid);
                PrdCodeCell.IsSelected = true;
                PrdCodeCell.Focus();
            }
        }

        /// <summary>
        /// Routes keys from the header textboxes to WinCntrl with DisplayGrid: Enter, Backspace and
        /// Down move between a textbox and its lookup. Any other key refilters the lookup when the
        /// textbox is bound to a data grid.
        /// </summary>
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                }
                else if (e.Key == Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData, "");
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else if (sender is HTextBox)
                {
                    HTextBox Input = (HTextBox)sender;
                    if (Input.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(Input, DisplayGrid, DispGridData, "");
                    }
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);

            }
        }

        /// <summary>
        /// A bound textbox reloads its list by GridDataName each time it gains focus, so lookups
        /// always show current data. The voucher textbox instead fetches the next number, and when
        /// numbering is automatic it disables itself and moves focus to the entry date.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;
                    HTextBox Input = (HTextBox)sender;
                    Input.IsEmpty = false;
                    Input.SelectAll();
                    if (Input.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = Input.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(Input.GridDataName);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(Input, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        DispGridData.Clear();
                        if(Input.Name =="txtVno")
                        {
                            GetVoucherNo();
                            if(IsManual == false)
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
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);

            }
        }

        /// <summary>
        /// Works like KeyPressHandler but for the search grid. The filter string depends on which
        /// search option is checked.
        /// </summary>
        private void SearChTexBoxKeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, SearchDataGrid);
                }
                else if (e.Key == Key.Back)
                {

                    WinCntrl.ControlBackKeyFlowHandler(sender, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, SearchDataGrid, DispGridData);
                }
                else if (sender is HTextBox)
                {
                    HTextBox Input = (HTextBox)sender;
                    if (Input.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(Input, SearchDataGrid, DispGridData, GetFilterStr(Input));
                    }
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);

            }
        }

        /// <summary>
        /// The date range is formatted as MM/dd/yyyy for the search query. An empty date becomes
        /// DateTime.MinValue, which is "01/01/0001". Item-wise search shows the item column in
        /// place of the godown column.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {

                string sdt = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                string tdt = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox Input = (HTextBox)sender;
                    Input.IsEmpty = false;
                    Input.SelectAll();
                    if (Input.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = Input.GridDataName;
                        DispGridData = GetData.GetGoodsReceiptSearchList(sdt, tdt, WinCntrl.RadioButtonVal(optLedgerWise), WinCntrl.RadioButtonVal(optGodownWise), WinCntrl.RadioButtonVal(optItemWise));
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        if (WinCntrl.RadioButtonVal(optItemWise))
                        {
                            GridClmnGodown.Visibility = Visibility.Hidden;
                            GridClmnItem.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            GridClmnGodown.Visibility = Visibility.Visible;
                            GridClmnItem.Visibility = Visibility.Hidden;
                        }
                        WinCntrl.FilterDTableData(Input, SearchDataGrid, DispGridData, GetFilterStr(Input));
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }


            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);

            }
        }

        /// <summary>
        /// Widens the first search column and hides columns 1 to 4, so the search grid needs at
        /// least five columns.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[2].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[3].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[4].Visibility = Visibility.Hidden;

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);

            }
        }

        /// <summary>
        /// Returns the window to a blank new receipt: control defaults, a new bound item
        /// collection, account heads reloaded, totals and order reference zeroed, all dates set to
        /// today, the series list reloaded and the caption set to "Save". Load paths call it first
        /// and then change the caption to "Update".
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList GetChildControls = new GetChildControlsList();
                foreach (var myControl in GetChildControls.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(myControl);
                }
                // A new collection is created and rebound, so no grid binding keeps rows from the
                // previous receipt.
                PurchItems.Clear();
                PurchItems = new PurchaseItemsCollection();
                ItemsGrid.ItemsSource = PurchItems;
                AccDetail.Clear();
                cmbSeries.IsEnabled = true;
                txtVno.IsEnabled = true;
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
                cmbSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesGoodsReceipt").DefaultView;
                // With the series text cleared, the GetVoucherNo call below does not query, so
                // txtVno keeps its default until a series is chosen.
                cmbSeries.Text = null;
                GetVoucherNo();
                PurchasId = 0;
                IsEditingRow = false;
                _currentEditingRow = null;
                FlOPendingOrders.IsOpen = false;
                FlOPurchaseHistory.IsOpen = false;
                // The description column is shown only when the company configuration asks for it.
                // Nothing here hides it again.
                if (HorizonMainClass.CompanyConfig.DISPLAYDISCRIPTIONINSTOCKREPORTS)
                {
                    Discription.Visibility = Visibility.Visible;
                }
                cmdSave.Content = "Save";
            }
            catch (Exception ex)
            {

                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);

            }
        }

        /// <summary>
        /// Handles Enter and Backspace in the header lookup grid. A supplier pick copies the name
        /// and id from the first two columns, loads the ledger details and asks for confirmation in
        /// the summary dialog. Any other lookup except Godown that returns a non-zero id is loaded
        /// as an existing receipt for update.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox Input = WinCntrl.GetSourceTextbox(AddDataGrid , DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    int ReqId = 0;
                    e.Handled = true;
                    if (DisplayGrid.GridContentName != "Supplier")
                    {
                        ReqId = WinCntrl.DataGridEnterKeyFlowHandler(Input, DisplayGrid);
                        if (ReqId != 0 && DisplayGrid.GridContentName != "Godown")
                        {
                            // The order matters: ReFreshScreen resets the caption to "Save", the
                            // caption is then set to "Update", and only then is the receipt
                            // loaded. This way a series change during loading does not fetch a new
                            // voucher number.
                            ReFreshScreen();
                            cmdSave.Content = "Update";
                            cmbSeries.IsEnabled = false ;
                            txtVno.IsEnabled = false;
                            LoadScreenData(Convert.ToInt32(ReqId));
                            DisplayGrid.GridContentName = string.Empty;
                            Input.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                    }
                    else
                    {
                        DataRowView dr = DisplayGrid.CurrentCell.Item as DataRowView;
                        if (dr != null)
                        {
                            string str1 = string.Empty;
                            string str2 = string.Empty;
                            str1 = dr.Row[0].ToString();
                            str2 = dr.Row[1].ToString();
                            Input.Text = str1.Trim();
                            Input.Tag = str2.Trim();
                            DisplayGrid.GridContentName = string.Empty;
                            GetLedgerInfo(Convert.ToInt32(str2.Trim()));
                            // Confirming the ledger summary moves on to the invoice number.
                            // Declining clears the supplier so another can be picked.
                            if (DlgLedgerSum.ShowHandlerDialog("Ledger Summary", TransactionHistory(Convert.ToInt32(str2))))
                            {
                                txtInvoiceNo.Focus();
                            }
                            else
                            {
                                Input.Clear();
                                Input.Focus();
                            }
                        }
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    Input.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }
        
        /// <summary>
        /// Copies the supplier's details from the first returned table, with the last row winning
        /// when there are several. When no row comes back, the previous supplier's details stay in
        /// LedgerInfo and are shown. A non-empty purchase bill series becomes the selected series.
        /// </summary>
        private void GetLedgerInfo(Int64 LedgerId)
        {
            DataSet Ds = new DataSet();
            Ds = GetData.GetLedgerIdInfoForSales(LedgerId);
            if (Ds.Tables.Count >= 1)
            {
                foreach (DataRow prow in Ds.Tables[0].Rows)
                {
                    LedgerInfo.LedgerName = prow["LedgerName"].ToString();
                    LedgerInfo.Address = prow["Add1"].ToString().Trim();
                    LedgerInfo.Tin = prow["TinNo"].ToString().Trim();
                    LedgerInfo.BillWiseCreditLimit = Convert.ToDouble(prow["BillWiseCreditLimit"].ToString());
                    LedgerInfo.BillWiseCreditDays = Convert.ToInt32(prow["BillWiseCreditDays"].ToString());
                    LedgerInfo.OverallCreditLimit = Convert.ToDouble(prow["OverallCreditLimit"].ToString());
                    LedgerInfo.MaxNoOfPendingBills = Convert.ToInt32(prow["MaxNoOfPendingBills"].ToString());
                    LedgerInfo.SeriesWiseBlocking = Convert.ToBoolean(prow["SeriesWiseBlocking"].ToString());
                    LedgerInfo.BalAmt = Convert.ToDouble(prow["BalAmt"].ToString());
                    LedgerInfo.PriceListId = Convert.ToInt32(prow["PriceListId"].ToString());
                    LedgerInfo.PriceListName = prow["PriceListName"].ToString();
                    LedgerInfo.PendingBillCount = Convert.ToInt32(prow["PendingBillCount"].ToString());
                    LedgerInfo.PendingBillDayCount = Convert.ToInt32(prow["PendingBillDayCount"].ToString());
                    LedgerInfo.SalesBillSeries = prow["SalesBillSeries"].ToString();
                    LedgerInfo.PurchaseBillSeries = prow["PurchaseBillSeries"].ToString();
                    LedgerInfo.PendingBillDayCount = Convert.ToInt32(prow["PendingBillDayCount"].ToString());
                }
            }
            txtAddress.Text = LedgerInfo.Address;
            txtTin.Text = LedgerInfo.Tin;
            if (LedgerInfo.PurchaseBillSeries != "")
            {
                cmbSeries.SelectedValue = LedgerInfo.PurchaseBillSeries;
            }
        }
        
        /// <summary>
        /// Enter on a search result loads that receipt for update through the same refresh, caption
        /// and load order as the header lookup. Backspace returns focus to the search box.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox Input = txtSearch;
                if (e.Key == Key.Return)
                {
                    FlOPurchaseHistory.IsOpen = false;
                    DataRowView dr = SearchDataGrid.CurrentCell.Item as DataRowView;
                    if (dr != null)
                    {
                        int ReqId = 0;
                        AddData.Focus();
                        ReqId = Convert.ToInt32(dr.Row["GoodsReceiptId"].ToString());
                        ReFreshScreen();
                        cmdSave.Content = "Update";
                        LoadScreenData(ReqId);
                        cmbSeries.IsEnabled = false;
                        txtVno.IsEnabled = false;
                        
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    Input.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Clearing resets the screen to a new receipt and puts focus on the series so entry can
        /// start again.
        /// </summary>
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            cmbSeries.Focus();
        }

        /// <summary>
        /// Runs the full reset once the window is loaded, which replaces the bindings made in the
        /// constructor and fetches the series list.
        /// </summary>
        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            cmbSeries.Focus();
        }

        private DataTable ItemList()
        {
            DataTable ItemTable = new DataTable();
            ItemTable = GetData.PurchaseWindowItemList();
            return ItemTable;
        }

        private DataTable PurchaseHistory()
        {
            DataTable PurchaseHistoryTbl = new DataTable();
            PurchaseHistoryTbl = GetData.GoodsReceiptHistorySummary();
            return PurchaseHistoryTbl;
        }

        private DataTable TransactionHistory(int LedgerId)
        {
            DataTable TransactionHistoryTbl = new DataTable();
            TransactionHistoryTbl = GetData.TransactionHistory(LedgerId);
            return TransactionHistoryTbl;
        }

        private DataTable PendingOrders()
        {
            DataTable PendingOrdersTbl = new DataTable();
            PendingOrdersTbl = GetData.PendingPurchaseOrder();
            return PendingOrdersTbl;
        }

        /// <summary>
        /// Builds the tax configuration query text from its arguments. For example, ledger 7, item
        /// 3, configuration 2 and type "P" give "GetItemTaxConfiguration 7, 3, 2,'P'". Lines use
        /// "P" for TaxConf and "S" for SalesTaxConf.
        /// </summary>
        DataTable GetTaxConf(Int32 LedgerId = 0, Int32 ItemID =0, Int32 TaxConfId = 1,string TransactionType = "P")
        {
            DataTable TaxConfTbl = new DataTable();
            TaxConfTbl = GetData.PurchaseWindowTaxConf("GetItemTaxConfiguration " + LedgerId.ToString() + ", " + ItemID.ToString() + ", " + TaxConfId.ToString() + ",'" + TransactionType + "'");
            return TaxConfTbl;
        }

        private DataTable GetItemTaxConf(Int32 PurchaseId = 0, Int32 ItemId =0, Int32 ItemSlno=1)
       {
            DataTable TaxConfTbl = new DataTable();
            TaxConfTbl = GetData.PurchaseWindowTaxConf("GetGoodsReceiptItemTaxConf " + PurchaseId.ToString() + ", " + ItemId.ToString() + ", " + ItemSlno.ToString() +"");
            return TaxConfTbl;
        }

        /// <summary>
        /// Same form as GetItemTaxConf, but for the tax rows saved with a purchase order line.
        /// </summary>
        private DataTable GetPoItemTaxConf(Int32 PurchaseId = 0, Int32 ItemId = 0, Int32 ItemSlno = 1)
        {
            DataTable TaxConfTbl = new DataTable();
            TaxConfTbl = GetData.PurchaseWindowTaxConf("GetPurchaseOrderItemTaxConf " + PurchaseId.ToString() + ", " + ItemId.ToString() + ", " + ItemSlno.ToString() + "");
            return TaxConfTbl;
        }

        /// <summary>
        /// The checked search option selects the column to match, and the text may appear anywhere
        /// in it. With no option checked, the filter is an empty string.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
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

        /// <summary>
        /// Toggles the pending-order panel and reloads the list on every click, including the click
        /// that closes it.
        /// </summary>
        private void cmdPendingOrder_Click_1(object sender, RoutedEventArgs e)
        {
            FlOPendingOrders.IsOpen = !FlOPendingOrders.IsOpen;
            POrdDisplayGrid.ItemsSource = PendingOrders().DefaultView;
        }

        /// <summary>
        /// Toggles the history panel and reloads the receipt history on every click.
        /// </summary>
        private void cmdTranSummary_Click_1(object sender, RoutedEventArgs e)
        {
            FlOPurchaseHistory.IsOpen = !FlOPurchaseHistory.IsOpen;
            PurchaseHistoryDisplayGrid.ItemsSource = PurchaseHistory().DefaultView;
        }

        /// <summary>
        /// Enter on an account-head cell recomputes all totals. Enter on the last row also moves
        /// focus to the narration. For example, with 4 heads that is row index 3.
        /// </summary>
        private void LedgerDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            int RIndx = 0;
            int CIndx = 0;
            int GridCnt = 0;
            if (LedgerDisplayGrid.SelectedCells.Count == 0) return;
            DataGridCell currentCell = Dg.GetCell(LedgerDisplayGrid.SelectedCells[0]);
            CIndx = Dg.GetFocusCell(sender, e);
            RIndx = Dg.GetRowIndex(currentCell);
            GridCnt = AccTotals.Rows.Count;
            if (e.Key == Key.Return)
            {
                AccountTotalsCalc();
                if (RIndx == (GridCnt - 1))
                {
                    txtNarration.Focus();
                }
            }
        }

        /// <summary>
        /// The value in column 6 of the selected history row is loaded as a receipt id in update
        /// mode, with the caption set before loading as in the other load paths.
        /// </summary>
        private void PurchaseHistoryDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FlOPurchaseHistory.IsOpen = false;
                DataRowView dr = PurchaseHistoryDisplayGrid.CurrentCell.Item as DataRowView;
                if (dr != null)
                {
                    int ReqId = 0;
                    AddData.Focus();
                    ReqId = Convert.ToInt32(dr.Row[6].ToString());
                    ReFreshScreen();
                    cmdSave.Content = "Update";
                    LoadScreenData(ReqId);
                    cmbSeries.IsEnabled = false;
                    txtVno.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Column 6 of the selected order row is loaded as an order. The caption stays "Save" from
        /// ReFreshScreen, so saving creates a new receipt that records this order as its Agnst
        /// reference.
        /// </summary>
        private void POrdDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FlOPendingOrders.IsOpen = false;
                DataRowView dr = POrdDisplayGrid.CurrentCell.Item as DataRowView;
                if (dr != null)
                {
                    int ReqId = 0;
                    AddData.Focus();
                    ReqId = Convert.ToInt32(dr.Row[6].ToString());
                    ReFreshScreen();
                    LoadScreenData(ReqId, true);
                }
            }
        }

        /// <summary>
        /// When saving is enabled, printing sets PrnFlg and runs a full save, and the save prints
        /// the id it returns. When saving is disabled, the loaded receipt is printed by the id held
        /// in cmbSeries.Tag without saving.
        /// </summary>
        private void cmdPrint_Click_1(object sender, RoutedEventArgs e)
        {
            if (cmdSave.IsEnabled == true)
            {
                PrnFlg = true;
                cmdSave_Click(sender, e);
            }
            else
            {
                PurchasId = Convert.ToInt32(cmbSeries.Tag);
                WPrn.PrintGoodsReceiptNote(PurchasId);
                PrnFlg = false;
            }

        }

        /// <summary>
        /// A series change on a new receipt fetches that series' next voucher number. In update
        /// mode the loaded number is kept. Either way, focus moves to the entry date.
        /// </summary>
        private void cmbSeries_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if (cmbSeries.SelectedValue != null)
            {
                if(cmdSave.Content.ToString()!= "Update")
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

        /// <summary>
        /// Queries the next voucher number for the selected series and the current financial year,
        /// keeping the last returned row's number and manual flag. It does nothing without series
        /// text or a selection, and query errors are logged.
        /// </summary>
        private void GetVoucherNo()
        {
            if (cmbSeries.Text != String.Empty)
            {
                try
                {
                    if (cmbSeries.SelectedValue != null)
                    {
                        DataTable dt = new DataTable();
                        dt.Clear();
                        dt = GetData.GetVoucherNo(cmbSeries.SelectedValue.ToString().Trim(), 14, Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd));
                        foreach (DataRow dr in dt.Rows)
                        {
                            Vno = Convert.ToInt32(dr["Vno"].ToString());
                            IsManual = Convert.ToBoolean(dr["IsManual"].ToString());
                            txtVno.Text = Vno.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);

                }

            }

        }
    }
}
