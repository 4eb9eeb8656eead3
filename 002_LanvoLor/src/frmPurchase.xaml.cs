/*
 * Runs the purchase bill entry window: it collects a supplier bill's header and item lines,
 * recalculates tax and account totals as lines change, and passes the result to a save call that
 * can also print. Item lines live in PurchItems, which is bound to ItemsGrid, and each line
 * carries its own TaxConf table. AccountTotalsCalc merges and groups those tables into a tax
 * summary, then combines it with the screen account heads in AccTotals to produce the grand total
 * and AccDetail. Stored bills, purchase orders and pending goods receipts can be loaded through
 * lookup, search and flyout grids. ReFreshScreen resets the shared state on load, on clear and
 * after each completed save. Window fields such as IsEditingRow, _currentEditingRow and dt connect
 * the item grid's key, edit and lookup handlers.
 */
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using HorizonDeviceConnector;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Animation;
using MahApps.Metro;
using Horizon_Iris_GST_Connector;
namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmPurchase.xaml
    /// </summary>
    public partial class frmPurchase : MetroWindow
    {
        /// <summary>
        /// Id of the bill being saved or printed. Before a save it takes cmbSeries.Tag, and
        /// afterwards it takes the id that Save.SavePurchase returns, which is the one printed.
        /// ReFreshScreen resets it to 0.
        /// </summary>
        int PurchasId = 0;

        /// <summary>
        /// A single header object reused for every save. cmdSave_Click assigns each of its fields
        /// before each call, so values from an earlier save are overwritten rather than cleared.
        /// </summary>
        DataStructs.SavePurchase SavePurchase = new DataStructs.SavePurchase();
        /// <summary>
        /// Filled by GetLedgerInfo from the ledger query. If the query returns no rows, the values
        /// from the previously chosen supplier stay in place.
        /// </summary>
        DataStructs.LedgerInfoSalesVoucher LedgerInfo = new DataStructs.LedgerInfoSalesVoucher();

        /// <summary>
        /// Alt+S is added to this command's gestures in the constructor, and cmdSaveSalesExecuted
        /// handles it.
        /// </summary>
        public static RoutedCommand cmdSaveSales = new RoutedCommand();

        /// <summary>
        /// Alt+P is added in the constructor, and cmdPrintSalesExecuted handles it.
        /// </summary>
        public static RoutedCommand cmdPrintSales = new RoutedCommand();

        /// <summary>
        /// Item list behind the item lookup grid. ItemsGrid_BeginningEdit_1 reloads it, and
        /// KeyPressItemDetDataGrid narrows it through its DefaultView.RowFilter.
        /// </summary>
        private DataTable dt = new DataTable();

        /// <summary>
        /// Screen account heads. AccountTotalsCalc and ComputeSubLedgerValues read and write its
        /// Amount, ValueConverter, FinalAmount, LedgerId, IsSurcharge, SurchargeParentLedger and
        /// SurchargePercent columns.
        /// </summary>
        private DataTable AccTotals = new DataTable();

        /// <summary>
        /// Rows shown in DisplayGrid or SearchDataGrid. Whichever text box gains focus replaces it,
        /// and the key handlers filter it.
        /// </summary>
        private DataTable DispGridData = new DataTable();

        /// <summary>
        /// Header rows of the bill or purchase order that LoadScreenData is loading.
        /// </summary>
        private DataTable MastDataViewEdit = new DataTable();

        #region Constructor
        /// <summary>
        /// InitializeComponent must run first, because every later line touches XAML-named
        /// controls. The dialogs are parented to MainGrid so they can overlay the window.
        /// </summary>
        public frmPurchase(string UserAccessLevel)
        {
            InitializeComponent();
            ItemsGrid.ItemsSource = PurchItems;
            // Account heads for "PURCH" are loaded before binding, so the ledger grid shows the
            // heads even before any item is entered.
            AccTotals = GetData.ScreenAccountHeads("PURCH");
            LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
            this.UserAccessLevel = UserAccessLevel;
            DlgLedgerSum.SetParent(MainGrid);
            DlgMessage.SetParent(MainGrid);
            DlgPendingGRN.SetParent(MainGrid);
            cmdSaveSales.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Alt));
            cmdPrintSales.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Alt));
            // The notifications appear near the top right of the work area. For example, with a
            // work area of width 1920 starting at left 0, Left = 0 + 1920 - 500 = 1420 and Top =
            // work area top + 20.
            growlNotifications.Top = SystemParameters.WorkArea.Top + topOffset;
            growlNotifications.Left = SystemParameters.WorkArea.Left + SystemParameters.WorkArea.Width - leftOffset;
        }
        #endregion
        private HUtil Util = new HUtil();
        private FetchData GetData = new FetchData();
        private SaveData Save = new SaveData();
        private DataGridHelper Dg = new DataGridHelper();
        private WindowControlFlow WinCntrl = new WindowControlFlow();
        /// <summary>
        /// These three identify the purchase order a bill is raised against. LoadScreenData sets
        /// them, cmdSave_Click copies them into the header, and ReFreshScreen resets them to empty
        /// and 0.
        /// </summary>
        private string AgnstSeries = string.Empty;
        private int AgnstVno = 0;
        private int AgnstFinYear = 0;
        /// <summary>
        /// Last voucher number read by GetVoucherNo or by the order load path. Several handlers
        /// declare a local Vno that holds a record id instead, which hides this field.
        /// </summary>
        private int Vno = 1;
        private string DataString = string.Empty;
        private string DataId = string.Empty;
        private string FormType = string.Empty;
        private string LstName = string.Empty;
        /// <summary>
        /// Number of rows left in the item lookup view after the last filter. A Down arrow in
        /// column 1 moves into the lookup only while it is above 0.
        /// </summary>
        int i = 0;
        PurchaseItemsCollection PurchItems = new PurchaseItemsCollection();
        private DataTable AccDetail = new DataTable();
        WindowsPrint WPrn = new WindowsPrint();
        /// <summary>
        /// Set by cmdPrint_Click_1 just before it calls cmdSave_Click. It is cleared after printing
        /// or when the rights check refuses the save.
        /// </summary>
        private bool PrnFlg = false;
        /// <summary>
        /// True when the series lets the voucher number be typed. When it is false, txtVno is
        /// disabled after the number is fetched.
        /// </summary>
        bool IsManual = false;
        private readonly GrowlNotifiactions growlNotifications = new GrowlNotifiactions();

        private string UserAccessLevel = "";

        /// <summary>
        /// The row currently being entered through column 1. DisplayGrid_PreviewKeyDown_1 uses it
        /// to return focus to that row after an item pick.
        /// </summary>
        private DataGridRow _currentEditingRow;
        /// <summary>
        /// While true, ItemsGrid_BeginningEdit_1 refuses edits on other rows and
        /// ItemsGrid_RowEditEnding_1 cancels the commit, so the row stays in edit mode. The column
        /// 12 and column 24 completion paths, the Up key, a cancelled edit, leaving column 1 and
        /// ReFreshScreen all set it false.
        /// </summary>
        private bool IsEditingRow = false;
        /// <summary>
        /// Holds the column index last reported by KeyPressItemDetDataGrid.
        /// </summary>
        private int ItemGridCurCol = 0;
        /// <summary>
        /// AccountTotalsCalc computes these totals, each rounded to 2 places. cmdSave_Click copies
        /// them into the header, and ReFreshScreen zeroes them.
        /// </summary>
        private double ItemTotal = 0;
        private double TaxAbleAmt = 0;
        private double PurchaseAccountVal = 0;
        private double TaxTotal = 0;
        private double LineDiscountTotalAmt = 0;
        private double LineSchemeTotalAmt = 0;
        private double DiscAftTaxAmt = 0;
        /// <summary>
        /// Pixel offsets used in the constructor to place the notifications from the top edge and
        /// the right edge of the work area.
        /// </summary>
        private const double topOffset = 20;
        private const double leftOffset = 500;

        #region Events
        /// <summary>
        /// Alt+S runs exactly the same path as the Save button.
        /// </summary>
        private void cmdSaveSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            cmdSave_Click(sender, e);
        }
        /// <summary>
        /// Alt+P goes through cmdPrint_Click_1, which sets the print flag and then saves.
        /// </summary>
        private void cmdPrintSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            cmdPrint_Click_1(sender, e);
        }
        #endregion
        #region ReCalculateSlno
        /// <summary>
        /// Add Slno while Adding and removing items from Datagrid
        /// </summary>
        private void ReCalculateSlno()
        {
            int i = 1;
            foreach (PurchaseItemsViewModel Pi in PurchItems)
            {
                Pi.Slno = i;
                i++;
            }
        }
        #endregion
        #region Load Screen Data
        /// <summary>
        /// Loads Screen Data to ViewEdit the Existing Data
        /// </summary>
        /// <param name="Id"></param>
        private void LoadScreenData(int Id, bool IsPurchaseOrder = false)
        {
            // A stored bill fills the header from PurchaseMaster, while a purchase order fills
            // only the supplier, godown and narration, gets a fresh voucher number, and records
            // the order in AgnstSeries, AgnstVno and AgnstFinYear. Any exception is logged,
            // leaving whatever had been loaded on screen.
            try
            {
                MastDataViewEdit.Clear();
                if (!IsPurchaseOrder)
                {
                    MastDataViewEdit = GetData.GetMastDataForViewEdit("PurchaseMaster", Id, 1, 24, 1);
                    foreach (DataRow dr in MastDataViewEdit.Rows)
                    {
                        // cmdSave_Click later reads cmbSeries.Tag as the PurchaseId, so this tag
                        // is what makes the save update this stored bill.
                        cmbSeries.Tag = Convert.ToInt32(dr["PurchaseId"].ToString());
                        cmbSeries.Text = dr["Series"].ToString().Trim();
                        txtVno.Text = dr["Vno"].ToString().Trim();
                        DtpEntryDate.SelectedDate = Convert.ToDateTime(dr["BillDate"].ToString());
                        DtpInvoiceDate.SelectedDate = Convert.ToDateTime(dr["InvDate"].ToString());
                        txtInvoiceNo.Text = dr["SupInvNo"].ToString().Trim();
                        txtSupplier.Text = dr["LedgerName"].ToString().Trim();
                        txtSupplier.Tag = Convert.ToInt32(dr["LedgerId"].ToString());
                        AgnstSeries = dr["AgnstSeries"].ToString().Trim();
                        AgnstVno = Convert.ToInt32(dr["AgnstVno"].ToString().Trim());
                        AgnstFinYear = Convert.ToInt32(dr["AgnstFinYear"].ToString().Trim());
                        txtGodown.Text = dr["GodownName"].ToString().Trim();
                        txtGodown.Tag = Convert.ToInt32(dr["GodownId"].ToString());
                        txtNarration.Text = dr["Narration"].ToString().Trim();
                        txtRoundOff.Text = dr["RoundOff"].ToString().Trim();
                        chkAutoRoundOff.IsChecked = Convert.ToBoolean(dr["AutoRoundOff"].ToString());
                        chkIsCanceled.IsChecked = Convert.ToBoolean(dr["IsCanceled"].ToString());
                        // The callers set the caption to "Update" before calling this method, so
                        // GetLedgerInfo does not replace the series that was just loaded.
                        GetLedgerInfo(Convert.ToInt32(dr["LedgerId"].ToString()));
                        // Lines are loaded first, then the saved account heads replace the default
                        // heads, and then totals are recalculated, so the grids and totals come
                        // from the stored lines.
                        LoadScreenChildData(Id, false);
                        AccTotals = GetData.GetMastDataForViewEdit("PurchaseAccChild", Id, 1, 24, 1);
                        LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                        AccountTotalsCalc();
                        // Delete and cancel stay disabled once any loaded line has a utilised
                        // batch.
                        chkDelete.IsEnabled = ValidateBatchUtilisation();
                        chkIsCanceled.IsEnabled = ValidateBatchUtilisation();
                    }
                }
                else
                {
                    // In the order path cmbSeries.Tag is not set from the order, so the bill is
                    // saved as a new purchase that references the order.
                    MastDataViewEdit = GetData.GetMastDataForViewEdit("PurchaseOrderMaster", Id, 1, 24, 1);
                    foreach (DataRow dr in MastDataViewEdit.Rows)
                    {
                        cmbSeries.Text = dr["Series"].ToString().Trim();
                        AgnstSeries = dr["Series"].ToString().Trim();
                        AgnstVno = Convert.ToInt32(dr["Vno"].ToString().Trim());
                        AgnstFinYear = Convert.ToInt32(dr["FinYear"].ToString().Trim());
                        // The order reference is shown as the series followed by the number. For
                        // example, series "PO" and number 15 display as "PO15".
                        txtPurchOrderNo.Text = AgnstSeries.Trim() + AgnstVno.ToString().Trim();
                        // A new voucher number is fetched only if setting the text above selected
                        // an item in the series list. The last row returned wins.
                        if (cmbSeries.SelectedValue != null)
                        {
                            DataTable Dt = new DataTable();
                            Dt = GetData.GetVoucherNo(cmbSeries.SelectedValue.ToString().Trim(), 2, Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd));
                            foreach (DataRow dr1 in Dt.Rows)
                            {
                                Vno = Convert.ToInt32(dr1["Vno"].ToString());
                                IsManual = Convert.ToBoolean(dr1["IsManual"].ToString());
                                txtVno.Text = Vno.ToString();
                            }
                            if (!IsManual)
                            {
                                txtVno.IsEnabled = false;
                            }
                        }
                        txtSupplier.Text = dr["LedgerName"].ToString().Trim();
                        txtSupplier.Tag = Convert.ToInt32(dr["LedgerId"].ToString());
                        txtGodown.Text = dr["GodownName"].ToString().Trim();
                        txtGodown.Tag = Convert.ToInt32(dr["GodownId"].ToString());
                        txtNarration.Text = dr["Narration"].ToString().Trim();
                        chkAutoRoundOff.IsChecked = Convert.ToBoolean(dr["AutoRoundOff"].ToString());
                        // The order's lines are appended with their order fields mapped from the
                        // order's own series, number, year, MRP, rate and quantity.
                        LoadScreenChildData(Id, true);
                        AccTotals = GetData.GetMastDataForViewEdit("PurchaseOrderAccChild", Id, 1, 24, 1);
                        LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                        AccountTotalsCalc();
                    }
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion
        #region Load Screen Child Data
        /// <summary>
        /// Builds one view model per stored line and appends it to PurchItems. It does not clear
        /// the collection, so every caller calls ReFreshScreen first. Exceptions are logged, which
        /// can leave a partial list on screen.
        /// </summary>
        private void LoadScreenChildData(int Id, bool IsPurchaseOrder = false)
        {
            try
            {
                DataTable ItemChildViewData = new DataTable();
                ItemChildViewData.Clear();
                if (!IsPurchaseOrder)
                {
                    ItemChildViewData = GetData.GetMastDataForViewEdit("PurchaseItemChild", Id, 1, 24, 1);
                }
                else
                {
                    ItemChildViewData = GetData.GetMastDataForViewEdit("PurchaseOrderItemChild", Id, 1, 24, 1);
                }
                foreach (DataRow dr in ItemChildViewData.Rows)
                {
                    PurchaseItemsViewModel Pi = new PurchaseItemsViewModel();
                    Pi.Slno = (int)dr["Slno"];
                    Pi.ItemName = dr["ItemName"].ToString().Trim();
                    Pi.MRP = Convert.ToDouble(dr["Mrp"]);
                    Pi.ItemId = (int)dr["ItemId"];
                    Pi.ItemBaseUnitId = (int)dr["ItemBaseUnitId"];
                    Pi.ItemBaseUnitName = dr["ItemBaseUnitName"].ToString().Trim();
                    // Each line offers three input units: its base unit, "OUTER" and "CASES".
                    Pi._InputUnitList.Add(dr["ItemBaseUnitName"].ToString().Trim());
                    Pi._InputUnitList.Add("OUTER");
                    Pi._InputUnitList.Add("CASES");
                    Pi.Unit = dr["Unit"].ToString().Trim();
                    Pi.ItemTaxConfId = (int)dr["ItemTaxConfId"];
                    Pi.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                    Pi.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                    Pi.OuterPerCase = (int)dr["OuterPerCase"];
                    Pi.NosPerOuter = (int)dr["NosPerOuter"];
                    Pi.MaintainBatch = (bool)dr["MaintainBatch"];
                    Pi.MaintainPartNo = (bool)dr["MaintainPartNo"];
                    Pi.MrpTax = (bool)dr["MrpTax"];
                    Pi.MrpInclOfTax = (bool)dr["MrpInclOfTax"];
                    if (!IsPurchaseOrder)
                    {
                        // Bill lines keep their order link, GRN link and batch details. Their tax
                        // rows are read back per line number, so Slno must match the saved
                        // numbering.
                        Pi.OrdSeries = dr["OrdSeries"].ToString().Trim();
                        Pi.OrdVno = (int)dr["OrdVno"];
                        Pi.OrdFinYear = (int)dr["OrdFinYear"];
                        Pi.OrderMrp = Convert.ToDouble(dr["OrderMrp"]);
                        Pi.OrderRate = Convert.ToDouble(dr["OrderRate"]);
                        Pi.OrderQty = Convert.ToDouble(dr["OrderQty"]);
                        Pi.TaxConf = GetItemTaxConf(Id, Pi.ItemId, Pi.Slno);
                        Pi.AdditionalCosts = Convert.ToDouble(dr["AddtionalCosts"]);
                        Pi.AgainstGRN = (bool)dr["AgainstGRN"];
                        Pi.GRNId = Convert.ToInt64(dr["GRNId"]);
                        Pi.GRNVno = dr["GRNVno"].ToString().Trim();
                        Pi.BatchNumber = dr["BatchNumber"].ToString().Trim();
                        Pi.ManufacturingDate = dr["ManufacturingDate"].ToString().Trim();
                        Pi.ExpiryDate = dr["ExpiryDate"].ToString().Trim();
                        Pi.BatchId = (int)dr["BatchId"];
                        Pi.UtilisedFlag = (bool)dr["UtilisedFlag"];
                    }
                    else
                    {
                        // Order lines store the order's own series, number, year, MRP, rate and
                        // quantity as the line's order reference, and read the order's stored tax
                        // rows.
                        Pi.OrdSeries = dr["Series"].ToString().Trim();
                        Pi.OrdVno = (int)dr["Vno"];
                        Pi.OrdFinYear = (int)dr["FinYear"];
                        Pi.OrderMrp = Convert.ToDouble(dr["Mrp"]);
                        Pi.OrderRate = Convert.ToDouble(dr["InputRate"]);
                        Pi.OrderQty = Convert.ToDouble(dr["Qty"]);
                        Pi.TaxConf = GetPoItemTaxConf(Id, Pi.ItemId, Pi.Slno);
                    }
                    // Every line also gets the sales tax configuration for its tax conf id.
                    Pi.SalesTaxConf = GetTaxConf(24, 0, Pi.ItemTaxConfId, "S");
                    Pi.TaxableInclusiveOfScheme = (bool)dr["TaxableInclusiveOfScheme"];
                    Pi.FQty = Convert.ToDouble(dr["FreeQty"]);
                    Pi.RplQty = Convert.ToDouble(dr["RplQty"]);
                    Pi.Qty = Convert.ToDouble(dr["Qty"]);
                    Pi.InputRate = Convert.ToDouble(dr["InputRate"]);
                    Pi.LineDiscountPercent = Convert.ToDouble(dr["LineDiscountPercent"]);
                    Pi.LineDiscountAmount = Convert.ToDouble(dr["LineDiscountAmount"]);
                    Pi.LineSchemePercent = Convert.ToDouble(dr["LineSchemePercent"]);
                    Pi.LineSchemeAmount = Convert.ToDouble(dr["LineSchemeAmount"]);
                    Pi.SellinPriceOnLc = Convert.ToDouble(dr["SellinPriceOnLc"]);
                    Pi.SellinPriceOnMrp = Convert.ToDouble(dr["SellinPriceOnMrp"]);
                    Pi.Discription = dr["Discription"].ToString().Trim();
                    // All loaded fields are set before CalculateValues runs, and the line is added
                    // to the grid only afterwards.
                    Pi.EditFlg = true;
                    Pi.CalculateValues();
                    PurchItems.Add(Pi);
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Returns false as soon as any line has UtilisedFlag set. An empty collection returns
        /// true.
        /// </summary>
        private bool ValidateBatchUtilisation()
        {
            bool RVal = true;
            var Pi = PurchItems.AsEnumerable().Where(b => b.UtilisedFlag.Equals(true)).Select(b => new { ItemId = b.ItemId }).ToList();
            if (Pi.Count > 0)
            {
                RVal = false;
            }
            return RVal;
        }
        /// <summary>
        /// Returns false when any batch-tracked line has an empty BatchNumber. cmdSave_Click
        /// refuses to save in that case.
        /// </summary>
        private bool ValidateBatchInfoInput()
        {
            bool RVal = true;
            var Pi = PurchItems.AsEnumerable().Where(b => b.MaintainBatch.Equals(true) && b.BatchNumber.Equals("")).Select(b => new { ItemId = b.ItemId }).ToList();
            if (Pi.Count > 0)
            {
                RVal = false;
            }
            return RVal;
        }
        #endregion

        #region Data Save
        /// <summary>
        /// The checks run in order, and the first failure shows its message and stops: zero total
        /// quantity, a date the utility rejects against the year start, then missing batch numbers.
        /// After that, lines are renumbered and totals recalculated so the saved figures match the
        /// grid.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {


            // getQtyTot adds Qty, FQty and RplQty across real lines. For example, a single line
            // with Qty 0 and FQty 2 totals 2, which passes this check.
            if (getQtyTot() == 0)
            {
                MessageBox.Show("No Items to Save");
                return;
            }
            if (!Util.ValidateInputDate(Convert.ToDateTime(DtpEntryDate.SelectedDate), HorizonMainClass.CompanyInfo.FinYearBegining))
            {
                MessageBox.Show("Invalid Date");
                return;
            }
            if (!ValidateBatchInfoInput())
            {
                MessageBox.Show("Invalid Batch Information");
                return;
            }
            string SaveMode = "";
            // The caption is "Save" after ReFreshScreen and "Update" after a stored bill is
            // loaded, and it decides between SAVE and UPDATE below.
            SaveMode = cmdSave.Content.ToString();
            ReCalculateSlno();
            AccountTotalsCalc();
            try
            {
                if (cmbSeries.SelectedValue != null)
                {
                    // Convert.ToInt32 turns a null Tag into 0.
                    PurchasId = Convert.ToInt32(cmbSeries.Tag);
                    SavePurchase.PurchaseId = Convert.ToInt32(cmbSeries.Tag);
                    SavePurchase.Series = cmbSeries.SelectedValue.ToString().Trim();
                    // A voucher number that cannot be parsed throws here, and the catch below
                    // handles it.
                    SavePurchase.Vno = Convert.ToInt32(txtVno.Text.Trim());
                    SavePurchase.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                    SavePurchase.BillDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
                    SavePurchase.InvDate = Convert.ToDateTime(DtpInvoiceDate.SelectedDate);
                    SavePurchase.SupInvNo = txtInvoiceNo.Text.Trim();
                    SavePurchase.LedgerId = Convert.ToInt32(txtSupplier.Tag);
                    SavePurchase.GodownId = Convert.ToInt32(txtGodown.Tag);
                    SavePurchase.ItemTotal = ItemTotal;
                    SavePurchase.TaxAbleAmt = TaxAbleAmt;
                    SavePurchase.PurchaseAccountVal = PurchaseAccountVal;
                    SavePurchase.TaxTotal = TaxTotal;
                    SavePurchase.LineDiscountTotalAmt = LineDiscountTotalAmt;
                    SavePurchase.LineSchemeTotalAmt = LineSchemeTotalAmt;
                    // Discount after tax is always sent as 0, whatever the DiscAftTaxAmt field
                    // holds, and IsVatOnMrp is always false.
                    SavePurchase.DiscAftTaxAmt = 0;
                    // Reads the grand total that AccountTotalsCalc wrote just above, including its
                    // round-off.
                    SavePurchase.GrandTotal = Convert.ToDouble(txtGrandTot.Text.Trim());
                    SavePurchase.RoundOff = Convert.ToDouble(txtRoundOff.Text.Trim());
                    SavePurchase.IsVatOnMrp = false;
                    SavePurchase.Narration = txtNarration.Text.Trim();
                    SavePurchase.AutoRoundOff = WinCntrl.ChkBoxVal(chkAutoRoundOff);
                    SavePurchase.AgnstSeries = AgnstSeries;
                    SavePurchase.AgnstVno = AgnstVno;
                    SavePurchase.AgnstFinYear = AgnstFinYear;
                    // Later checks override earlier ones: DELETE beats CANCEL, which beats SAVE or
                    // UPDATE. For example, with both boxes ticked the mode is DELETE.
                    if (SaveMode == "Save")
                    {
                        SavePurchase.SaveMode = "SAVE";
                    }
                    else
                    {
                        SavePurchase.SaveMode = "UPDATE";
                    }
                    if (chkIsCanceled.IsChecked == true)
                    {
                        SavePurchase.SaveMode = "CANCEL";
                    }
                    if (chkDelete.IsChecked == true)
                    {
                        SavePurchase.SaveMode = "DELETE";
                    }
                    // Rights are checked against the caption ("Save" or "Update"), or against
                    // "Delete" for a delete. A cancel is checked as the caption.
                    if (Util.ValidateRights(UserAccessLevel, SavePurchase.SaveMode == "DELETE" ? "Delete" : SaveMode.ToString()))
                    {
                        // The returned id replaces PurchasId and is the id printed below.
                        PurchasId = Save.SavePurchase(SavePurchase, GetItemDet(), GetItemTaxDet(), AccDetail);
                    }
                    else
                    {
                        MessageBox.Show("Insufficient Rights");
                        PrnFlg = false;
                        return;
                    }
                    // Prints only after a save the rights check allowed; a refusal has returned
                    // above.
                    if (PrnFlg)
                    {
                        WPrn.PrintPurchaseInvoice(PurchasId);
                        PrnFlg = false;
                    }
                    // The screen is reset after every save that gets this far.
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
                // Messages starting with "##" are shown to the user as they are. All other
                // exceptions are logged through ErrLogger.
                if (ex.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(ex.Message.ToString());
                }
                else
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }
        #endregion

        #region Item Details Datagrid's Events
        /// <summary>
        /// Account Values Calc
        /// </summary>
        private void AccountTotalsCalc()
        {
            // This blank view model is used only for its TaxConf schema. Clone copies the columns
            // without rows, and each line's tax rows are then merged into it.
            PurchaseItemsViewModel PiSales = new PurchaseItemsViewModel();
            DataTable ItemsTaxSales;
            double DTaxExc = 0;
            double DTaxInc = 0;
            ItemsTaxSales = PiSales.TaxConf.Clone();
            foreach (PurchaseItemsViewModel Pi in PurchItems)
            {
                ItemsTaxSales.Merge(Pi.TaxConf);
            }
            /// Load Item Total
            ItemTotal = Math.Round(PurchItems.Sum(Pi => Pi.ItemTotal), 2);
            /// Load taxable Amount
            TaxAbleAmt = Math.Round(PurchItems.Sum(Pi => Pi.Taxable), 2);
            TaxTotal = Math.Round(PurchItems.Sum(Pi => Pi.TaxTot), 2);
            LineDiscountTotalAmt = Math.Round(PurchItems.Sum(Pi => Pi.LineDiscountAmountTot), 2);
            LineSchemeTotalAmt = Math.Round(PurchItems.Sum(Pi => Pi.LineSchemeAmountTot), 2);
            // Displayed tax rows are grouped by ledger, component name, IsLedger flag and account
            // head, with ComputedAmount summed per group. For example, two lines with 9.00 and
            // 4.50 on the same component and ledger become one row with Amount 13.50,
            // ValueConverter 1 and FinalAmount 0 until the expression below fills it.
            var Amt = from b in ItemsTaxSales.AsEnumerable().Where(b => b.Field<bool>("IsDisplayed").Equals(true))
                      group b by new {
                          LedgerId = b.Field<int>("LedgerId"),
                          LedgerName = b.Field<string>("TaxComponentName"),
                          IsLedger = b.Field<bool>("IsLedger"),
                          AccountHeadId = b.Field<int>("AccountHeadId")
                      }
                          into g
                          let list = g.ToList()
                          select new
                          {
                              LedgerId = g.Key.LedgerId,
                              LedgerName = g.Key.LedgerName,
                              IsLedger = g.Key.IsLedger,
                              ValueConverter = Convert.ToDecimal(1),
                              Amount = list.Sum(x => x.Field<decimal>("ComputedAmount")),
                              FinalAmount = Convert.ToDecimal(0),
                              AccountHeadId = g.Key.AccountHeadId
                          };
            var TempAmt = Amt.ToList();
            DataTable TaxSummary = new DataTable();
            TaxSummary = Util.ToDataTable(TempAmt);
            /// LoadTax Summary
            if (TaxSummary.Select("").Count() > 0)
            {
                foreach (DataRow dr1 in TaxSummary.Rows)
                {
                    // Scheme amount rows get a multiplier of -1, so they reduce the total once
                    // FinalAmount is computed.
                    if (dr1["LedgerName"].ToString() == "LINESCHEMEAMOUNT")
                    {
                        dr1["ValueConverter"] = Convert.ToDecimal(-1);
                    }
                }
            }

            DiscAftTaxAmt = 0;
            DataTable ShowMtaxTotal = new DataTable();
            // Only rows with a positive Amount or the IsLedger flag take part. If there are none,
            // everything below is skipped, and the grand total, round-off, tax summary grid and
            // AccDetail keep the values from the previous call.
            if (TaxSummary.Select("Amount > '0' or IsLedger=1").Count() > 0)
            {
                ShowMtaxTotal = TaxSummary.Select("Amount > '0' or IsLedger=1").CopyToDataTable();
                TaxSummaryDisplayGrid.ItemsSource = ShowMtaxTotal.DefaultView;
                // The expression column makes FinalAmount = Amount × ValueConverter for every row.
                // A scheme row with Amount 20 therefore contributes -20.
                ShowMtaxTotal.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
                // PurchaseAccountVal is the rounded sum of FinalAmount over the summary rows whose
                // AccountHeadId is 25.
                PurchaseAccountVal = Math.Round(Convert.ToDouble(ShowMtaxTotal.Compute("Sum(FinalAmount)", "AccountHeadId=25").ToString()), 2);

                /// Compute Sub Total without Sub Totals
                DTaxExc = Math.Round(Convert.ToDouble(ShowMtaxTotal.Compute("Sum(FinalAmount)", "IsLedger=1").ToString()), 2);

                /// Load Account Detail Datatable
                /// 

                if (AccTotals.Select("").Count() > 0)
                {
                    // Surcharge heads are recalculated from their parent amounts before
                    // FinalAmount is summed, so a change to a parent flows into the total in the
                    // same pass.
                    ComputeSubLedgerValues();
                    AccTotals.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
                    DTaxInc = DTaxExc + Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(FinalAmount)", "LedgerId<>0").ToString()), 2);
                }
                else
                {
                    DTaxInc = DTaxExc + 0;
                }
                double RndOff = 0;
                if (chkAutoRoundOff.IsChecked == true)
                {
                    // Math.Round uses banker's rounding. For example, 1234.56 rounds to 1235,
                    // giving a round-off of 0.44 and a total of 1235, while 1234.50 rounds to
                    // 1234, giving a round-off of -0.50.
                    RndOff = Math.Round(Math.Round(DTaxInc) - DTaxInc, 2);
                    txtRoundOff.Text = RndOff.ToString();
                }
                else
                {
                    // When auto round-off is off, the typed value is used as it is.
                    RndOff = Convert.ToDouble(txtRoundOff.Text.ToString());
                }
                DTaxInc = DTaxInc + RndOff;
                txtGrandTot.Text = DTaxInc.ToString();
                // The summary rows become account detail rows with the surcharge and ledger flags
                // false and no surcharge parent. Merge then appends the account head rows,
                // matching columns by name, and the result is what the save receives.
                var given = ShowMtaxTotal.AsEnumerable()
                .Select(b => new
                {
                    PurchaseId = 0,
                    LedgerId = b.Field<int>("LedgerId"),
                    LedgerName = b.Field<string>("LedgerName"),
                    Amount = b.Field<decimal>("Amount"),
                    ValueConverter = b.Field<decimal>("ValueConverter"),
                    FinalAmount = b.Field<decimal>("FinalAmount"),
                    IsSurcharge = Convert.ToBoolean(0),
                    IsLedger = Convert.ToBoolean(0),
                    SrchargePLedgerId = 0,
                    SurchargePercent = Convert.ToDecimal(0)
                });
                AccDetail = Util.ToDataTable(given.ToList());
                AccDetail.Merge(AccTotals);
            }
        }

        /// <summary>
        /// Sets each surcharge head's Amount to a percentage of its parent ledger's Amount. Rows
        /// are processed in table order, so a surcharge whose parent is itself a surcharge uses the
        /// parent's Amount as it stands at that moment.
        /// </summary>
        private void ComputeSubLedgerValues()
        {
            if (AccTotals.Rows.Count != 0)
            {
                String expression;
                expression = "IsSurcharge = 1";
                DataRow[] foundRows;
                foundRows = AccTotals.Select(expression);
                for (int i = 0; i < foundRows.Length; i++)
                {
                    int Ledgerid = 0;
                    Ledgerid = Convert.ToInt32(foundRows[i]["LedgerId"].ToString());
                    foundRows[i]["Amount"] = Math.Round(GetSubLedgerVal(AccTotals, Ledgerid),2);
                }
            }
        }

        /// <summary>
        /// Looks up the row for LedgerId to get its parent ledger and percentage, then returns the
        /// parent's Amount × percent / 100, rounded to 2 places. For example, a parent Amount of
        /// 1000 at 2 percent gives 20.00. First throws if either ledger id has no row.
        /// </summary>
        private double GetSubLedgerVal(DataTable Dat, int LedgerId)
        {
            int PLedgId = 0;
            double SrchargePercent = 0;
            DataRow Dr = Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(LedgerId)).First<DataRow>();
            PLedgId = Convert.ToInt32(Dr["SurchargeParentLedger"].ToString());
            SrchargePercent = Convert.ToDouble(Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(LedgerId)).First<DataRow>()["SurchargePercent"].ToString());
            return Math.Round((Convert.ToDouble(Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(PLedgId)).First<DataRow>()["Amount"].ToString()) * SrchargePercent / 100), 2);
        }

        /// <summary>
        /// Each GetItemDet call rebuilds the line table. The three sums are each rounded to 2
        /// places, then added.
        /// </summary>
        private double getQtyTot()
        {
            double QtyTot = 0;
            if (GetItemDet().Select("").Count() > 0)
            {
                QtyTot = QtyTot + Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(Qty)", "").ToString()), 2);
                QtyTot = QtyTot + Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(FQty)", "").ToString()), 2);
                QtyTot = QtyTot + Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(RplQty)", "").ToString()), 2);
            }
            return QtyTot;
        }

        /// <summary>
        /// Flattens the lines into the item table that the save receives, skipping lines with
        /// ItemId 0 such as the empty row. A null OrdSeries becomes empty, and an OuterQty or
        /// CaseQty of 0 is stored as 1.
        /// </summary>
        private DataTable GetItemDet()
        {
            DataTable RVal = new DataTable();
            var Pi = PurchItems.AsEnumerable().Where(b => b.ItemId != 0)// We Should Not Insert Null Transaction 
                .Select(b =>
                new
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
                    OrdSeries = b.OrdSeries == null ? string.Empty : b.OrdSeries,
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
                    AgainstGRN = b.AgainstGRN,
                    GRNId = b.GRNId,
                    GRNVno = b.GRNVno,
                    BatchNumber = b.BatchNumber,
                    ManufacturingDate = b.ManufacturingDate,
                    ExpiryDate = b.ExpiryDate,
                    BatchId = b.BatchId,
                    IsReverseCharge = b.IsReverseCharge
                });
            RVal = Util.ToDataTable(Pi.ToList());
            return RVal;
        }
        /// <summary>
        /// Merges every line's tax rows into one table with the TaxConf schema and projects the
        /// columns that the save receives.
        /// </summary>
        private DataTable GetItemTaxDet()
        {
            DataTable RVal = new DataTable();
            PurchaseItemsViewModel PiSales = new PurchaseItemsViewModel();
            RVal = PiSales.TaxConf.Clone();
            /// Load Item Total
            foreach (PurchaseItemsViewModel Pi in PurchItems)
            {
                RVal.Merge(Pi.TaxConf);
            }
            var Given = RVal.AsEnumerable()
                 .Select(b => new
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
                 });
            return Util.ToDataTable(Given.ToList());
        }

        /// <summary>
        /// Prepares text for a quoted LIKE pattern in a DataView filter: a quote is doubled, and [,
        /// ], * and % are wrapped in brackets so they match literally. For example, "it's 50%"
        /// becomes "it''s 50[%]". Null or empty text returns an empty string.
        /// </summary>
        private static string EscapeFilterValue(string Value)
        {
            if (string.IsNullOrEmpty(Value))
            {
                return string.Empty;
            }
            StringBuilder Sb = new StringBuilder();
            foreach (char Ch in Value)
            {
                if (Ch == '\'')
                {
                    Sb.Append("''");
                }
                else if (Ch == '[' || Ch == ']' || Ch == '*' || Ch == '%')
                {
                    Sb.Append('[').Append(Ch).Append(']');
                }
                else
                {
                    Sb.Append(Ch);
                }
            }
            return Sb.ToString();
        }

        /// Item details Grid Events
        ///         
        private void KeyPressItemDetDataGrid(object sender, KeyEventArgs e)
        {
            string EditingRowItemTxt = string.Empty;
            int CurCol = 0;
            int CurRow = 0;
            DataGridCell CurrentCell = Dg.GetCell(ItemsGrid.SelectedCells[0]);
            CurCol = Dg.GetFocusCell(sender, e);
            ItemGridCurCol = CurCol;
            CurRow = Dg.GetRowIndex(CurrentCell);
            DataGridCell Cell = Dg.GetCell(CurRow, CurCol, ItemsGrid);
            // Reads the text being typed in the current cell, which is used to filter the lookup
            // list.
            if (Cell.Content is System.Windows.Controls.TextBox)
            {
                EditingRowItemTxt = ((TextBox)Cell.Content).Text;
            }
            if (e.Key == Key.Escape)
            {
                if (ItemsChildDisplayGrid.Visibility == System.Windows.Visibility.Visible)
                {
                    ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else if (e.Key == Key.Return)
            {
                if (CurCol == 1)
                {
                    // With no lines yet, Enter in column 1 moves to column 2. Otherwise it leaves
                    // the grid for the first amount cell of the ledger grid, or for narration when
                    // there are no heads.
                    if (PurchItems.Count() == 0)
                    {
                        e.Handled = true;
                        DataGridCell Cel = Dg.GetCell(CurRow, 2, ItemsGrid);
                        Cel.IsSelected = true;
                        Cel.Focus();
                    }
                    else
                    {
                        e.Handled = true;
                        if (AccTotals.DefaultView.Count != 0)
                        {
                            LedgerDisplayGrid.Focus();
                            LedgerDisplayGrid.CurrentCell = new DataGridCellInfo(LedgerDisplayGrid.Items[0], LedgerDisplayGrid.Columns[2]);
                            DataGridCell Cell1 = Dg.GetCell(0, 2, LedgerDisplayGrid);
                            Cell1.IsSelected = true;
                            Cell1.Focus();
                        }
                        else
                        {
                            txtNarration.Focus();
                        }
                    }
                }
                else if ((CurCol >= 2 && CurCol <= 11) || (CurCol >= 22 && CurCol <= 23))
                {
                    e.Handled = true;
                    // The line is recalculated on every Enter in these columns. Enter in columns
                    // 5–7 also recomputes the selling rate before totals are refreshed and focus
                    // moves one column right.
                    PurchaseItemsViewModel Pi = (PurchaseItemsViewModel)ItemsGrid.SelectedItem;
                    Pi.CalculateValues();
                    if (CurCol == 5 || CurCol == 6 || CurCol == 7)
                    {
                        Pi.ComputeSellingRate();
                    }
                    AccountTotalsCalc();
                    Cell = Dg.GetCell(CurRow, CurCol + 1, ItemsGrid);
                    Cell.IsSelected = true;
                    Cell.Focus();
                }
                else if (CurCol == 12)
                {
                    PurchaseItemsViewModel Pi = (PurchaseItemsViewModel)ItemsGrid.SelectedItem;
                    // A line with no item, or with a total of Qty, FQty and RplQty equal to 0,
                    // keeps focus on column 12 because the key is marked handled.
                    if (Pi.ItemId != 0)
                    {
                        if (Pi.Qty + Pi.FQty + Pi.RplQty > 0)
                        {
                            // A passing line finishes here, or goes to the batch cell in column 22
                            // when the item keeps batches.
                            if (Pi.TaxInclSelRate <= Pi.MRP && Pi.CurrentMargin >= Pi.MarginOnMrp)
                            {
                                if (!Pi.MaintainBatch)
                                {
                                    DataGridCell Cell11 = Dg.GetCell(CurRow, 1, ItemsGrid);
                                    AccountTotalsCalc();
                                    IsEditingRow = false;
                                    Cell11.IsSelected = true;
                                    Cell11.Focus();
                                }
                                else
                                {
                                    e.Handled = true;
                                    DataGridCell Cel = Dg.GetCell(CurRow, 22, ItemsGrid);
                                    Cel.IsSelected = true;
                                    Cel.Focus();
                                }
                            }
                            else
                            {
                                // A failing raw-material line is accepted as it is. For other
                                // items, a message names the failing rule, with the MRP check
                                // first. For example, a tax-inclusive rate of 105 against an MRP
                                // of 100 shows the MRP message, and because MRP is not 0, focus
                                // stays on column 12.
                                if (!Pi.IsRawMaterial)
                                {
                                    Cell = new DataGridCell();
                                    if (!Pi.MaintainBatch)
                                    {
                                        if (Pi.TaxInclSelRate >= Pi.MRP && Pi.MRP > 0)
                                        {
                                            DlgMessage.ShowHandlerDialog("Selling Rate Greater Than MRP");
                                        }
                                        else if (Pi.CurrentMargin <= Pi.MarginOnMrp && Pi.MarginOnMrp > 0)
                                        {
                                            DlgMessage.ShowHandlerDialog("Current Margin less than Pre-Defined Margin");
                                        }
                                        AccountTotalsCalc();
                                        if (Pi.MRP == 0)
                                        {
                                            Cell = Dg.GetCell(CurRow, 1, ItemsGrid);
                                            IsEditingRow = false;
                                        }
                                        else
                                        {
                                            e.Handled = true;
                                            Cell = Dg.GetCell(CurRow, 12, ItemsGrid);
                                        }
                                    }
                                    else
                                    {
                                        e.Handled = true;
                                        Cell = Dg.GetCell(CurRow, 22, ItemsGrid);
                                    }
                                    Cell.IsSelected = true;
                                    Cell.Focus();
                                }
                                else
                                {
                                    DataGridCell Cell12 = Dg.GetCell(CurRow, 1, ItemsGrid);
                                    AccountTotalsCalc();
                                    IsEditingRow = false;
                                    Cell12.IsSelected = true;
                                    Cell12.Focus();
                                }
                            }
                        }
                        else
                        {
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
                else if (CurCol == 24)
                {
                    // Enter on column 24 ends batch entry: totals are refreshed and the row is
                    // finished.
                    DataGridCell Cell13 = Dg.GetCell(CurRow, 1, ItemsGrid);
                    AccountTotalsCalc();
                    IsEditingRow = false;
                    Cell13.IsSelected = true;
                    Cell13.Focus();
                }
            }
            else if (e.Key == Key.Escape)
            {
                if (CurCol == 1 && this.ItemsChildDisplayGrid.Visibility != System.Windows.Visibility.Hidden)
                {
                    this.ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else if (e.Key == Key.Up)
            {
                // Moving up gives up the single-row edit lock.
                IsEditingRow = false;
                return;
            }
            else if (e.Key == Key.Down)
            {
                if (CurCol == 1)
                {
                    // Down enters the lookup at its first row only when the last filter left at
                    // least one match.
                    if (ItemsChildDisplayGrid.Visibility == System.Windows.Visibility.Visible && i > 0)
                    {
                        e.Handled = true;
                        ItemsChildDisplayGrid.Focus();
                        ItemsChildDisplayGrid.CurrentCell = new DataGridCellInfo(ItemsChildDisplayGrid.Items[0], ItemsChildDisplayGrid.Columns[0]);
                    }
                }
            }
            else if (CurCol == 1)
            {
                // While the lookup is open, other keys refilter the item list by ListName,
                // ItemCode or Discription. With fuzzy search on, the ListName pattern also has a
                // leading %, so "soap" matches anywhere in the name. Otherwise names must start
                // with the text.
                if (ItemsChildDisplayGrid.Visibility == System.Windows.Visibility.Visible)
                {
                    DataView view = dt.DefaultView;
                    if (!HorizonMainClass.CompanyConfig.DISABLEFUZZYSEARCH)
                    {
                        view.RowFilter = "ListName like '%" + EscapeFilterValue(Util.Listname(EditingRowItemTxt.Trim())) + "%' Or ItemCode Like '" + EscapeFilterValue(EditingRowItemTxt.Trim()) + "%' Or Discription Like '" + EscapeFilterValue(EditingRowItemTxt.Trim()) + "%'";
                    }
                    else
                    {
                        view.RowFilter = "ListName like '" + EscapeFilterValue(Util.Listname(EditingRowItemTxt.Trim())) + "%' Or ItemCode Like '" + EscapeFilterValue(EditingRowItemTxt.Trim()) + "%' Or Discription Like '" + EscapeFilterValue(EditingRowItemTxt.Trim()) + "%'";
                    }
                    i = view.Count;
                }
            }
            else if ((e.Key != Key.Left) && (e.Key != Key.Right) && (e.Key != Key.Up))
            {
                // Any other key outside the arrow keys starts editing the current cell.
                ItemsGrid.BeginEdit();
            }
        }
        /// <summary>
        /// Shows the selected line's input unit in a message box.
        /// </summary>
        private void RowColorButton_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show(((PurchaseItemsViewModel)ItemsGrid.SelectedItem).Unit.ToString());
        }
        #endregion

        /// <summary>
        /// Focus arriving at row 0, column 0 with nothing selected selects the first row and moves
        /// to column 1. Nothing happens if that row's container has not been generated.
        /// </summary>
        private void ItemsGrid_GotFocus_1(object sender, RoutedEventArgs e)
        {
            int CurCol = 0;
            int CurRowIndex = 0;
            CurCol = Dg.GetFocusColIndex(sender, e);
            CurRowIndex = Dg.GetFocusRowIndex(sender, e);
            if (ItemsGrid.SelectedItem == null)
            {
                if (CurCol == 0 && CurRowIndex == 0)
                {
                    DataGridRow row = ItemsGrid.ItemContainerGenerator.ContainerFromItem(ItemsGrid.Items[0]) as DataGridRow;
                    if (row != null)
                    {
                        row.IsSelected = true;
                        DataGridCell Cell1 = Dg.GetCell(0, 1, ItemsGrid);
                        Cell1.IsSelected = true;
                        Cell1.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// An edit in column 1 claims the edit lock for this row, and edits on any other row are
        /// cancelled until the lock is released. Each such edit also shows the lookup and reloads
        /// the item list.
        /// </summary>
        private void ItemsGrid_BeginningEdit_1(object sender, DataGridBeginningEditEventArgs e)
        {
            int CurCol = Dg.FindColIndex(e.Column);
            int CurRowIndex = Dg.FindRowIndex(e.Row);
            if (CurCol == 1)
            {
                if (!IsEditingRow)
                {
                    IsEditingRow = true;
                    _currentEditingRow = e.Row;
                }
                else if (e.Row != _currentEditingRow)
                {
                    e.Cancel = true;
                }
                this.ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Visible;
                this.dt = ItemList();
                ItemsChildDisplayGrid.ItemsSource = dt.DefaultView;
            }
            else
            {
                IsEditingRow = false;
            }
        }

        /// <summary>
        /// Cancelling releases the lock and hides the lookup. A commit is refused while the lock is
        /// held, so the row stays in edit mode until the item is completed.
        /// </summary>
        private void ItemsGrid_RowEditEnding_1(object sender, DataGridRowEditEndingEventArgs e)
        {
            int CurCol = Dg.FindRowIndex(e.Row);
            if (e.EditAction == DataGridEditAction.Cancel)
            {
                IsEditingRow = false;
                ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                if (e.EditAction == DataGridEditAction.Commit)
                {
                    e.Cancel = IsEditingRow;
                }
            }
        }

        /// <summary>
        /// Sets the widths of the first three columns and hides columns 3 to 16. The grid must have
        /// at least 17 columns.
        /// </summary>
        public void FormatDisplayGrid(DataGrid DisplayGrid)
        {
            DisplayGrid.Columns[0].Width = 270;
            DisplayGrid.Columns[1].Width = 50;
            DisplayGrid.Columns[2].Width = 90;
            DisplayGrid.Columns[3].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[4].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[5].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[6].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[7].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[8].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[9].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[10].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[11].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[12].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[13].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[14].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[15].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[16].Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Handles the item lookup. Enter fills the edited line with the chosen item's master data
        /// and last purchase values and moves to column 2. Backspace and Escape close the lookup
        /// and return to column 1 of the editing row.
        /// </summary>
        private void DisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            int CurRow = 0;
            DataTable ChkTable = new DataTable();
            if (e.Key == Key.Return)
            {
                DataRowView dataRow = ItemsChildDisplayGrid.CurrentCell.Item as DataRowView;
                if (dataRow != null)
                {
                    int Vno = 0;
                    ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Collapsed;
                    // The row index is taken from _currentEditingRow, which
                    // ItemsGrid_BeginningEdit_1 stored, so focus returns to the row being entered.
                    CurRow = Dg.FindRowIndex(_currentEditingRow);
                    DataGridCell Cell = Dg.GetCell(CurRow, 2, ItemsGrid);
                    Cell.IsSelected = true;
                    Cell.Focus();
                    Vno = Convert.ToInt32(dataRow.Row["ItemId"].ToString());
                    DataTable Dt2 = new DataTable();
                    Dt2.Clear();
                    DataTable BItem = GetData.GetMastDataForViewEdit("PurchaseItemAdd", Vno, 1, 24, 1);
                    // Except when the supplier Tag is 24, the supplier's past purchases of this
                    // item are shown as a notification, but only when there are any.
                    if (Convert.ToInt32(txtSupplier.Tag.ToString()) != 24)
                    {
                        ChkTable = GetData.GetItemPurchaseHistory(Convert.ToInt32(txtSupplier.Tag.ToString()), Vno);
                        if (ChkTable.Rows.Count > 0)
                        {
                            growlNotifications.AddNotification(new Notification
                            {
                                Title = "PURCHASE HISTORY",
                                ImageUrl = "pack://application:,,,/Resources/notification-icon.png",
                                Message = "",
                                NDataTbl = ChkTable
                            });
                        }
                    }
                    ReCalculateSlno();
                    foreach (DataRow dr in BItem.Rows)
                    {
                        PurchaseItemsViewModel Pi = (PurchaseItemsViewModel)ItemsGrid.SelectedItem;
                        // The line number is set to the current line count, so a new last line is
                        // numbered as the last row.
                        Pi.Slno = PurchItems.Count;
                        Pi.ItemName = (string)dr["ItemName"];
                        Pi.MRP = Convert.ToDouble(dr["Mrp"]);
                        Pi.OrdSeries = string.Empty;
                        Pi.ItemId = Convert.ToInt32(dr["ItemId"].ToString());
                        Pi.ItemBaseUnitId = (int)dr["UnitId"];
                        Pi.ItemBaseUnitName = (string)dr["UnitName"];
                        Pi._InputUnitList.Add((string)dr["UnitName"]);
                        Pi._InputUnitList.Add("OUTER");
                        Pi._InputUnitList.Add("CASES");
                        Pi.Unit = (string)dr["LastPInputUnit"];
                        Pi.InputRate = Convert.ToDouble(dr["LastPInputRate"]);
                        Pi.BaseUnitRate = Convert.ToDouble(dr["LastPurchaseRate"]);
                        Pi.ItemTaxConfId = (int)dr["TaxConfId"];
                        Pi.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                        Pi.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]); ;
                        Pi.OuterPerCase = (int)dr["OuterPerCase"];
                        Pi.NosPerOuter = (int)dr["NosPerOuter"];
                        Pi.MaintainBatch = (bool)dr["MaintainBatch"];
                        Pi.MaintainPartNo = (bool)dr["MaintainPartNo"];
                        Pi.MrpTax = (bool)dr["MrpTax"];
                        Pi.MrpInclOfTax = (bool)dr["MrpIncTax"];
                        Pi.TaxableInclusiveOfScheme = (bool)dr["TaxableInclusiveOfScheme"];
                        Pi.AllowDecimalQty = (bool)dr["AllowDecimal"];
                        Pi.SellinPriceOnLc = Convert.ToDouble(dr["SelRate"]);
                        // The purchase tax setup is fetched for this supplier, item and tax conf
                        // id with type "P". The sales setup uses ledger 24, item 0 and type "S".
                        Pi.TaxConf = GetTaxConf(Convert.ToInt32(txtSupplier.Tag.ToString()), Pi.ItemId, Pi.ItemTaxConfId, "P");
                        Pi.SalesTaxConf = GetTaxConf(24, 0, Pi.ItemTaxConfId, "S");
                        Pi.IsRawMaterial = (bool)dr["IsRawMaterial"];
                        Pi.Discription = (string)dr["Discription"];
                        // Commits the item cell so the filled values are applied to the row.
                        ItemsGrid.CommitEdit(DataGridEditingUnit.Cell, true);
                    }
                }
            }
            else if (e.Key == Key.Back)
            {
                ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Collapsed;
                CurRow = Dg.FindRowIndex(_currentEditingRow);
                DataGridCell Cell = Dg.GetCell(CurRow, 1, ItemsGrid);
                Cell.IsSelected = true;
                Cell.Focus();
            }
            else if (e.Key == Key.Escape)
            {
                ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Collapsed;
                CurRow = Dg.FindRowIndex(_currentEditingRow);
                DataGridCell Cell = Dg.GetCell(CurRow, 1, ItemsGrid);
                Cell.IsSelected = true;
                Cell.Focus();
            }
        }

        /// <summary>
        /// Header text boxes pass Enter, Backspace and Down to the shared flow helper along with
        /// DisplayGrid. Other keys refilter the lookup when the box is bound to it.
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
                    if (Input.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(Input, DisplayGrid, DispGridData, "");
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// A bound box reloads its named list on every focus and shows it filtered by the current
        /// text. When txtVno gains focus, it fetches the next number and skips to the entry date if
        /// manual entry is off.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;
                    HTextBox input = (HTextBox)sender;
                    input.IsEmpty = false;
                    input.SelectAll();
                    if (input.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = input.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(input.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(input, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        DispGridData.Clear();
                        if (input.Name == "txtVno")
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
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }


        /// <summary>
        /// Works the same way as KeyPressHandler but on SearchDataGrid, adding the filter for the
        /// selected search mode.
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
                    if (Input.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(Input, SearchDataGrid, DispGridData, GetFilterStr(Input));
                    }

                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // The date range is formatted as month/day/year. A date picker with no selection
                // converts to DateTime.MinValue, which gives "01/01/0001".
                string FromDt = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                string ToDt = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox input = (HTextBox)sender;
                    input.IsEmpty = false;
                    input.SelectAll();
                    if (input.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = input.GridDataName;
                        DispGridData = GetData.GetPurchSearchList(FromDt, ToDt, WinCntrl.RadioButtonVal(optLedgerWise), WinCntrl.RadioButtonVal(optGodownWise), WinCntrl.RadioButtonVal(optItemWise));
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        // Item-wise search shows the item column and hides the godown column. The
                        // other modes do the reverse.
                        if (WinCntrl.RadioButtonVal(optItemWise))
                        {
                            GridClmnGodown.Visibility = System.Windows.Visibility.Hidden;
                            GridClmnItem.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            GridClmnGodown.Visibility = System.Windows.Visibility.Visible;
                            GridClmnItem.Visibility = System.Windows.Visibility.Hidden;
                        }
                        WinCntrl.FilterDTableData(input, SearchDataGrid, DispGridData, GetFilterStr(input));
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Widens the first search column and hides columns 1 to 4.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                this.SearchDataGrid.Columns[0].Width = 200;
                this.SearchDataGrid.Columns[1].Visibility = System.Windows.Visibility.Hidden;
                this.SearchDataGrid.Columns[2].Visibility = System.Windows.Visibility.Hidden;
                this.SearchDataGrid.Columns[3].Visibility = System.Windows.Visibility.Hidden;
                this.SearchDataGrid.Columns[4].Visibility = System.Windows.Visibility.Hidden;
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Returns the window to a blank new bill: control defaults, an empty line list, the
        /// default account heads, zero totals, today's dates and the caption "Save". Exceptions are
        /// logged, which can leave the reset partly done.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList Ccl = new GetChildControlsList();
                foreach (object ctr in Ccl.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(ctr);
                }
                PurchItems.Clear();
                // The field is replaced by a new collection, so the grid has to be rebound to the
                // new instance.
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
                DtpEntryDate.DisplayDate = System.DateTime.Now;
                DtpEntryDate.SelectedDate = System.DateTime.Now;
                DtpInvoiceDate.DisplayDate = System.DateTime.Now;
                DtpInvoiceDate.SelectedDate = System.DateTime.Now;
                DtpSrchFrom.DisplayDate = System.DateTime.Now;
                DtpSrchFrom.SelectedDate = System.DateTime.Now;
                DtpSrchTo.DisplayDate = System.DateTime.Now;
                DtpSrchTo.SelectedDate = System.DateTime.Now;
                cmbSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesPurchase", 0, 0, 0, 0).DefaultView;
                cmbSeries.Text = "";
                // The series text was set to empty just above, so this call does not fetch a
                // number. A number arrives once a series is picked.
                GetVoucherNo();
                PurchasId = 0;
                IsEditingRow = false;
                _currentEditingRow = null;
                FlOPendingOrders.IsOpen = false;
                FlOPurchaseHistory.IsOpen = false;
                chkDelete.IsEnabled = true;
                chkIsCanceled.IsEnabled = true;
                txtSupplier.Focus();
                if (HorizonMainClass.CompanyConfig.DISPLAYDISCRIPTIONINSTOCKREPORTS)
                {
                    Discription.Visibility = Visibility.Visible;
                }
                // The caption is set last. Callers that load a stored bill call this method first
                // and only then set "Update".
                cmdSave.Content = "Save";
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Enter on the lookup grid takes a Godown pick, loads an existing purchase by the returned id or,
        /// for Supplier, sets the supplier and shows the ledger summary. If the summary is declined,
        /// the supplier is cleared.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox Source = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    int Vno = 0;
                    e.Handled = true;
                    if (DisplayGrid.GridContentName != "Supplier")
                    {
                        // The helper returns the id of the picked row. A non-zero id outside the
                        // godown list opens that stored bill.
                        Vno = WinCntrl.DataGridEnterKeyFlowHandler(Source, DisplayGrid);
                        if (Vno != 0 && DisplayGrid.GridContentName != "Godown")
                        {
                            // The order matters: refresh first, then "Update", then load.
                            // GetLedgerInfo inside the load checks the caption to decide whether
                            // to change the series.
                            ReFreshScreen();
                            cmdSave.Content = "Update";
                            cmbSeries.IsEnabled = false;
                            txtVno.IsEnabled = false;
                            LoadScreenData(Convert.ToInt32(Vno), false);
                            DisplayGrid.GridContentName = string.Empty;
                            Source.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                    }
                    else
                    {
                        DataRowView dataRow = DisplayGrid.CurrentCell.Item as DataRowView;
                        if (dataRow != null)
                        {
                            string name = string.Empty;
                            string id = string.Empty;
                            // In supplier rows, column 0 holds the name and column 1 the id.
                            name = (dataRow.Row[0]).ToString();
                            id = (dataRow.Row[1]).ToString();
                            Source.Text = name.Trim();
                            Source.Tag = id.Trim();
                            DisplayGrid.GridContentName = string.Empty;
                            GetLedgerInfo(Convert.ToInt32(id.Trim()));

                            if (DlgLedgerSum.ShowHandlerDialog("Ledger Summary", TransactionHistory(Convert.ToInt32(id))))
                            {
                                txtInvoiceNo.Focus();
                            }
                            else
                            {
                                Source.Clear();
                                Source.Focus();
                            }
                        }

                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    Source.Focus();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Every returned row overwrites the info, and only the first table is read. The address
        /// and tax number are then shown. For a new bill, the supplier's purchase series is
        /// preselected when it is not empty, which raises cmbSeries_SelectionChanged_1 when the
        /// value changes.
        /// </summary>
        private void GetLedgerInfo(long LedgerId)
        {
            DataSet DSet = new DataSet();
            DSet = GetData.GetLedgerIdInfoForSales(LedgerId);
            if (DSet.Tables.Count >= 1)
            {
                foreach (DataRow dr in DSet.Tables[0].Rows)
                {
                    LedgerInfo.LedgerName = dr["LedgerName"].ToString();
                    LedgerInfo.Address = dr["Add1"].ToString().Trim();
                    LedgerInfo.Tin = dr["TinNo"].ToString().Trim();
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
                    LedgerInfo.SalesBillSeries = dr["SalesBillSeries"].ToString();
                    LedgerInfo.PurchaseBillSeries = dr["PurchaseBillSeries"].ToString();
                    LedgerInfo.PendingBillDayCount = Convert.ToInt32(dr["PendingBillDayCount"].ToString());
                }
            }
            txtAddress.Text = LedgerInfo.Address;
            txtTin.Text = LedgerInfo.Tin;
            if (cmdSave.Content.ToString() != "Update")
            {
                if (LedgerInfo.PurchaseBillSeries != "")
                {
                    cmbSeries.SelectedValue = LedgerInfo.PurchaseBillSeries;
                }
            }
        }

        /// <summary>
        /// Enter on a search result closes the history flyout and opens that bill by its PurchaseId
        /// in update mode. Backspace returns to the search box.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox Source = txtSearch;
                if (e.Key == Key.Return)
                {
                    FlOPurchaseHistory.IsOpen = false;
                    DataRowView dataRow = SearchDataGrid.CurrentCell.Item as DataRowView;
                    if (dataRow != null)
                    {
                        int Vno = 0;
                        AddData.Focus();
                        Vno = Convert.ToInt32(dataRow.Row["PurchaseId"].ToString());
                        ReFreshScreen();
                        cmdSave.Content = "Update";
                        LoadScreenData(Vno, false);
                        cmbSeries.IsEnabled = false;
                        txtVno.IsEnabled = false;
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    Source.Focus();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// ReFreshScreen focuses the supplier, and focus is then moved to the series.
        /// </summary>
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            cmbSeries.Focus();
        }

        /// <summary>
        /// The window opens as a blank new bill with the series focused.
        /// </summary>
        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            cmbSeries.Focus();
        }
        private DataTable ItemList()
        {
            DataTable RVal = new DataTable();
            RVal = GetData.PurchaseWindowItemList();
            return RVal;
        }
        private DataTable PurchaseHistory()
        {
            DataTable RVal = new DataTable();
            RVal = GetData.PurchaseHistorySummary();
            return RVal;
        }
        private DataTable TransactionHistory(int LedgerId)
        {
            DataTable RVal = new DataTable();
            RVal = GetData.TransactionHistory(LedgerId);
            return RVal;
        }
        private DataTable PendingOrders()
        {
            DataTable RVal = new DataTable();
            RVal = GetData.PendingPurchaseOrder();
            return RVal;
        }
        /// <summary>
        /// Builds the stored procedure call text. For example, supplier 5, item 10 and conf 3 give
        /// "GetItemTaxConfiguration 5, 10, 3,'P'".
        /// </summary>
        private DataTable GetTaxConf(int LedgerId = 0, int ItemID = 0, int TaxConfId = 1, string TransactionType = "P")
        {
            DataTable RVal = new DataTable();
            RVal = GetData.PurchaseWindowTaxConf("GetItemTaxConfiguration " + LedgerId.ToString() + ", " + ItemID.ToString() + ", " + TaxConfId.ToString() + ",'" + TransactionType + "'");
            return RVal;
        }

        /// <summary>
        /// Reads the tax rows saved with a bill line, keyed by bill id, item id and line number.
        /// </summary>
        private DataTable GetItemTaxConf(int PurchaseId = 0, int ItemId = 0, int ItemSlno = 1)
        {
            DataTable RVal = new DataTable();
            RVal = GetData.PurchaseWindowTaxConf("GetPurchaseItemTaxConf " + PurchaseId.ToString() + ", " + ItemId.ToString() + ", " + ItemSlno.ToString() ?? "");
            return RVal;
        }

        /// <summary>
        /// Reads the tax rows saved with a purchase order line, keyed the same way.
        /// </summary>
        private DataTable GetPoItemTaxConf(int PurchaseId = 0, int ItemId = 0, int ItemSlno = 1)
        {
            DataTable RVal = new DataTable();
            RVal = GetData.PurchaseWindowTaxConf("GetPurchaseOrderItemTaxConf " + PurchaseId.ToString() + ", " + ItemId.ToString() + ", " + ItemSlno.ToString() ?? "");
            return RVal;
        }

        /// <summary>
        /// Returns a LIKE filter on the list-name column for the selected search mode, or an empty
        /// string when no option is ticked.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            string RVal = "";
            if (optLedgerWise.IsChecked == true)
            {
                RVal = "ListName like '%" + EscapeFilterValue(Util.Listname(Input.Text)) + "%'";
            }
            else if (optGodownWise.IsChecked == true)
            {
                RVal = "GodownListName like '%" + EscapeFilterValue(Util.Listname(Input.Text)) + "%'";
            }
            else if (optItemWise.IsChecked == true)
            {
                RVal = "ItemListName like '%" + EscapeFilterValue(Util.Listname(Input.Text)) + "%'";
            }
            return RVal;
        }
        /// <summary>
        /// Toggles the flyout and reloads the pending orders whether it is opening or closing.
        /// </summary>
        private void cmdPendingOrder_Click_1(object sender, RoutedEventArgs e)
        {
            FlOPendingOrders.IsOpen = !FlOPendingOrders.IsOpen;
            POrdDisplayGrid.ItemsSource = PendingOrders().DefaultView;
        }
        /// <summary>
        /// Toggles the flyout and reloads the purchase history summary in the same way.
        /// </summary>
        private void cmdTranSummary_Click_1(object sender, RoutedEventArgs e)
        {
            FlOPurchaseHistory.IsOpen = !FlOPurchaseHistory.IsOpen;
            PurchaseHistoryDisplayGrid.ItemsSource = PurchaseHistory().DefaultView;
        }

        private void LedgerDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            int CurCol = 0;
            int CurRow = 0;
            // Nothing happens when no cell is selected. Enter recalculates totals, and Enter on
            // the last head moves to narration.
            if (LedgerDisplayGrid.SelectedCells.Count == 0) return;
            DataGridCell CurrentCell = Dg.GetCell(LedgerDisplayGrid.SelectedCells[0]);
            CurCol = Dg.GetFocusCell(sender, e);
            CurRow = Dg.GetRowIndex(CurrentCell);
            int Rows = AccTotals.Rows.Count;
            if (e.Key == Key.Return)
            {
                AccountTotalsCalc();
                if (CurRow == Rows - 1)
                {
                    txtNarration.Focus();
                }
            }
        }

        private void PurchaseHistoryDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FlOPurchaseHistory.IsOpen = false;
                DataRowView dataRow = PurchaseHistoryDisplayGrid.CurrentCell.Item as DataRowView;
                if (dataRow != null)
                {
                    int Vno = 0;
                    AddData.Focus();
                    // Column 6 of the history row is read as the bill id to load in update mode.
                    Vno = Convert.ToInt32(dataRow.Row[6].ToString());
                    ReFreshScreen();
                    cmdSave.Content = "Update";
                    LoadScreenData(Vno);
                    cmbSeries.IsEnabled = false;
                    txtVno.IsEnabled = false;
                }
            }
        }

        private void POrdDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FlOPendingOrders.IsOpen = false;
                DataRowView dataRow = POrdDisplayGrid.CurrentCell.Item as DataRowView;
                if (dataRow != null)
                {
                    int Vno = 0;
                    AddData.Focus();
                    // Column 6 is read as the order id. The caption stays "Save", so the loaded
                    // order is saved as a new purchase against that order.
                    Vno = Convert.ToInt32(dataRow.Row[6].ToString());
                    ReFreshScreen();
                    LoadScreenData(Vno, true);
                }
            }
        }

        private void cmdPrint_Click_1(object sender, RoutedEventArgs e)
        {
            // The flag is set before saving. Printing happens only if the save reaches its print
            // step.
            PrnFlg = true;
            cmdSave_Click(sender, e);
        }

        private void cmbSeries_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // For a new bill, choosing a series fetches its next number. In update mode the number
            // is kept and only focus moves.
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

        /// <summary>
        /// Get Voucher No
        /// </summary>
        private void GetVoucherNo()
        {
            // Runs only when the series has text and a selected value. The last row returned sets
            // Vno and IsManual. Enabling txtVno is left to the callers.
            if (cmbSeries.Text != String.Empty)
            {
                try
                {
                    if (cmbSeries.SelectedValue != null)
                    {
                        DataTable Dt = new DataTable();
                        Dt = GetData.GetVoucherNo(cmbSeries.SelectedValue.ToString().Trim(), 2, Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd));
                        foreach (DataRow dr in Dt.Rows)
                        {
                            Vno = Convert.ToInt32(dr["Vno"].ToString());
                            IsManual = Convert.ToBoolean(dr["IsManual"].ToString());
                            txtVno.Text = Vno.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                }

            }
        }

        /// <summary>
        /// Lists the supplier's pending goods receipts and appends the chosen ones' lines. It
        /// asks for a supplier first when none is chosen.
        /// </summary>
        private void cmdPendingGrn_Click(object sender, RoutedEventArgs e)
        {
            DataTable Dt = new DataTable();
            if (txtSupplier.Tag == null)
            {
                MessageBox.Show("Please Select Supplier");
                return;
            }
            Dt = GetData.GetLedgerwisePendingGRNList(Convert.ToInt32(txtSupplier.Tag.ToString()));
            if (Dt.Rows.Count > 0)
            {
                // The dialog returns the ids of the receipts the user picked.
                List<long> GrnLst = DlgPendingGRN.ShowHandlerDialog("Pending GRN Summary", Dt);
                if (GrnLst.Count > 0)
                {
                    LoadGrnItemData(GrnLst);
                }
                else
                {
                    MessageBox.Show("No Rows Selected");
                }
            }
            else
            {
                MessageBox.Show("No pending Goods Receipt Notes");
            }
        }

        /// <summary>
        /// Appends each chosen receipt line to the existing lines and marks it as against a GRN.
        /// Tax setup comes from the current supplier rather than from saved rows. Renumbering at
        /// the end replaces the receipt's own line numbers.
        /// </summary>
        private void LoadGrnItemData(List<long> GrnLst)
        {
            DataTable GrnData = new DataTable();
            GrnData = GetData.GetPendingGRNItemList(GrnLst);
            foreach (DataRow dr in GrnData.Rows)
            {
                PurchaseItemsViewModel Pi = new PurchaseItemsViewModel();
                Pi.Slno = (int)dr["Slno"];
                Pi.ItemName = dr["ItemName"].ToString().Trim();
                Pi.MRP = Convert.ToDouble(dr["Mrp"]);
                Pi.ItemId = (int)dr["ItemId"];
                Pi.ItemBaseUnitId = (int)dr["ItemBaseUnitId"];
                Pi.ItemBaseUnitName = dr["ItemBaseUnitName"].ToString().Trim();
                Pi._InputUnitList.Add(dr["ItemBaseUnitName"].ToString().Trim());
                Pi._InputUnitList.Add("OUTER");
                Pi._InputUnitList.Add("CASES");
                Pi.Unit = dr["Unit"].ToString().Trim();
                Pi.ItemTaxConfId = (int)dr["ItemTaxConfId"];
                Pi.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                Pi.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                Pi.OuterPerCase = (int)dr["OuterPerCase"];
                Pi.NosPerOuter = (int)dr["NosPerOuter"];
                Pi.MaintainBatch = (bool)dr["MaintainBatch"];
                Pi.MaintainPartNo = (bool)dr["MaintainPartNo"];
                Pi.MrpTax = (bool)dr["MrpTax"];
                Pi.MrpInclOfTax = (bool)dr["MrpInclOfTax"];
                Pi.TaxConf = GetTaxConf(Convert.ToInt32(txtSupplier.Tag.ToString()), Pi.ItemId, Pi.ItemTaxConfId, "P");
                Pi.AdditionalCosts = Convert.ToDouble(dr["AddtionalCosts"]);
                Pi.SalesTaxConf = GetTaxConf(24, 0, Pi.ItemTaxConfId, "S");
                Pi.TaxableInclusiveOfScheme = (bool)dr["TaxableInclusiveOfScheme"];
                Pi.FQty = Convert.ToDouble(dr["FreeQty"]);
                Pi.RplQty = Convert.ToDouble(dr["RplQty"]);
                Pi.Qty = Convert.ToDouble(dr["Qty"]);
                Pi.InputRate = Convert.ToDouble(dr["InputRate"]);
                Pi.LineDiscountPercent = Convert.ToDouble(dr["LineDiscountPercent"]);
                Pi.LineDiscountAmount = Convert.ToDouble(dr["LineDiscountAmount"]);
                Pi.LineSchemePercent = Convert.ToDouble(dr["LineSchemePercent"]);
                Pi.LineSchemeAmount = Convert.ToDouble(dr["LineSchemeAmount"]);
                Pi.SellinPriceOnLc = Convert.ToDouble(dr["SellinPriceOnLc"]);
                Pi.SellinPriceOnMrp = Convert.ToDouble(dr["SellinPriceOnMrp"]);
                Pi.Discription = dr["Discription"].ToString().Trim();
                Pi.OrdSeries = string.Empty;
                Pi.AgainstGRN = true;
                Pi.GRNId = (long)dr["GoodsReceiptId"];
                Pi.GRNVno = dr["GRNVno"].ToString().Trim();
                Pi.EditFlg = true;
                Pi.CalculateValues();
                PurchItems.Add(Pi);
            }
            ReCalculateSlno();
        }

        private void LedgerDisplayGrid_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the ledger grid recalculates totals, so edited head amounts are reflected.
            AccountTotalsCalc();
        }

        private void ItemsGrid_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the item grid recalculates totals as well.
            AccountTotalsCalc();
        }
    }

}
