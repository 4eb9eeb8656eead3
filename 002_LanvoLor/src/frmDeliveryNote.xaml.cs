/*
 * A WPF window for entering, loading, editing, cancelling, deleting and printing delivery notes.
 * Item lines live in SalesItems, which is bound to ItemsGrid, and account heads live in AccTotals,
 * which is bound to LedgerDisplayGrid. AccountTotalsCalc merges every line's TaxConf, groups the
 * displayed tax rows by ledger, adds surcharge sub-ledgers and round-off to set txtGrandTot, and
 * builds AccDetail. cmdSave_Click sends AccDetail, GetItemDet and GetItemTaxDet to
 * SaveData.SaveDeliveryNote. Keyboard handlers drive item entry, lookups and the stock, cost and
 * credit checks. ReFreshScreen resets the screen after each save and restores carried-over header
 * values from TempVal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MahApps.Metro.Controls.Dialogs;
using System.Data;
using MahApps.Metro.Controls;


namespace LanvoLor
{
    public partial class frmDeliveryNote : MetroWindow
    {
        #region Shortcuts
        /// <summary>
        /// Both commands are static, so their InputGestures collections are shared by every
        /// instance of this window; the constructor adds Alt+S to the save command and Alt+P to the
        /// print command.
        /// </summary>
        public static RoutedCommand cmdSaveSales = new RoutedCommand();
        public static RoutedCommand cmdPrintSales = new RoutedCommand();
        /// <summary>
        /// Alt+S runs the same path as the Save button, passing the command arguments on as the
        /// routed event arguments.
        /// </summary>
        private void cmdSaveSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            cmdSave_Click(sender, e);
        }
        /// <summary>
        /// Alt+P runs the print path, which saves first for a new note or asks what to do for a
        /// loaded one.
        /// </summary>
        private void cmdPrintSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            cmdPrint_Click_1(sender, e);
        }
        #endregion Shortcuts
        #region constructor
        /// <summary>
        /// Item list behind the lookup grid ItemsChildDisplayGrid; ItemList reloads it, and the
        /// item-grid key handler filters its DefaultView as the user types.
        /// </summary>
        DataTable Dt = new DataTable();
        /// <summary>
        /// Account head rows shown in LedgerDisplayGrid. They come from ScreenAccountHeads("SALES")
        /// for a new note, or from the saved account child rows when a note or order is loaded.
        /// AccountTotalsCalc sums their FinalAmount into the ledger total and merges them into
        /// AccDetail.
        /// </summary>
        DataTable AccTotals = new DataTable();
        /// <summary>
        /// Rows behind the header lookup grid and the search grid; each focus handler replaces the
        /// table before binding it, and the key handlers pass it to WindowControlFlow for
        /// filtering.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Master row set read by LoadScreenData; it is replaced on every load.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();
        DataGridHelper Dg = new DataGridHelper();
        WindowControlFlow WinCntrl = new WindowControlFlow();
        SalesItemsCollection SalesItems = new SalesItemsCollection();
        /// <summary>
        /// Account rows built by AccountTotalsCalc and sent with every save call; the save
        /// therefore depends on AccountTotalsCalc having run just before.
        /// </summary>
        DataTable AccDetail = new DataTable();
        /// <summary>
        /// Save payload, filled field by field in cmdSave_Click just before the call to SaveData.
        /// </summary>
        DataStructs.SaveDeliveryNote SaveDeliveryNote = new DataStructs.SaveDeliveryNote();
        /// <summary>
        /// Header values carried from one note to the next: SaveTempValues fills it before each
        /// save, and LoadTempValues writes it back to the controls during ReFreshScreen.
        /// </summary>
        DataStructs.BillingScrTempValues TempVal = new DataStructs.BillingScrTempValues();
        /// <summary>
        /// Credit details of the selected customer, filled by GetLedgerInfo and read by
        /// ValidateCreditControl and the credit-control dialog.
        /// </summary>
        DataStructs.LedgerInfoSalesVoucher LedgerInfo = new DataStructs.LedgerInfoSalesVoucher();
        /// <summary>
        /// AgnstSeries, AgnstVno and AgnstFinYear identify the sales order a note was built from.
        /// LoadScreenData sets them, cmdSave_Click saves them with the note, and ReFreshScreen
        /// resets them to empty and zero.
        /// </summary>
        string AgnstSeries = string.Empty;
        /// <summary>
        /// Last voucher number returned by GetVoucherNo; it is also shown in txtVno.
        /// </summary>
        int Vno = 1;
        string DataString = string.Empty;
        string DataId = string.Empty;
        string FormType = string.Empty;
        /// <summary>
        /// Id returned by the save call, or taken from cmbSeries.Tag, and passed to the print
        /// classes; ReFreshScreen resets it to zero.
        /// </summary>
        int SalesId;
        string LstName = string.Empty;
        /// <summary>
        /// Access level handed to Util.ValidateRights, together with "Save", "Update" or "Delete",
        /// before every save.
        /// </summary>
        string UserAccessLevel = "";
        /// <summary>
        /// Row whose item-name cell started the current edit. BeginningEdit cancels item-name edits
        /// on any other row while IsEditingRow is set, and the lookup grid's Back, Escape and Enter
        /// keys find their way back to this row.
        /// </summary>
        DataGridRow _currentEditingRow;
        private readonly GrowlNotifiactions growlNotifications = new GrowlNotifiactions();
        private readonly SimpleMessageNotification simpleMessageNotification = new SimpleMessageNotification();
        /// <summary>
        /// Set by the print paths so that cmdSave_Click prints after a successful save. It is
        /// cleared after printing, on a rights refusal and in ReFreshScreen.
        /// </summary>
        bool PrnFlg = false;
        /// <summary>
        /// True while the item-name cell is being used as a text search with the lookup list. Enter
        /// in that cell then moves on, instead of treating the text as a barcode.
        /// </summary>
        bool ItemLookUp = false;
        int AgnstVno = 0;
        int AgnstFinYear = 0;
        private readonly MrpWiseStkNotifications mrpWiseStkNotifications = new MrpWiseStkNotifications();
        /// <summary>
        /// Number of rows left in the filtered lookup list. The Down arrow moves into the list only
        /// when it is above zero.
        /// </summary>
        int i = 0;
        /// <summary>
        /// Set by GetVoucherNo from the series data. When it is false, focusing txtVno disables it
        /// and jumps to the entry date, so the number cannot be typed.
        /// </summary>
        bool IsManual;
        /// <summary>
        /// True from the start of an item-name edit until the row has passed its checks.
        /// RowEditEnding refuses commits while it is set, which keeps the row in edit mode; the
        /// code clears it after validation, on the Up key, and around dialogs.
        /// </summary>
        bool IsEditingRow;
        /// <summary>
        /// Offsets for the three notification windows, measured from the top and right edges of the
        /// work area. For example, with a 1920-wide work area at left 0, the growl window's Left is
        /// 1920 - 500 = 1420.
        /// </summary>
        const double GridMsgtopOffset = 20;
        const double GridMsgleftOffset = 500;
        const double MrpGridMsgtopOffset = 250;
        const double MrpGridMsgleftOffset = 500;
        const double MsgtopOffset = 550;
        const double MsgleftOffset = 360;
        #endregion constructor
        #region Constructor and Events
        /// <summary>
        /// Binds the item and ledger grids, loads the default account heads, attaches the dialogs
        /// to MainGrid, registers the shortcut keys and positions the notification windows. Header
        /// values and the item list are set later, when the Loaded handler calls ReFreshScreen.
        /// </summary>
        public frmDeliveryNote(string UserAccessLevel)
        {
            InitializeComponent();
            ItemsGrid.ItemsSource = SalesItems;
            AccTotals = GetData.ScreenAccountHeads("SALES");
            LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
            this.UserAccessLevel = UserAccessLevel;
            // Each dialog is parented to MainGrid so that it can show itself over the main layout.
            this.DlgLedgerSum.SetParent(this.MainGrid); this.DlgCreditCntrl.SetParent(this.MainGrid); this.DlgAddBillingInfo.SetParent(this.MainGrid); this.DlgMessage.SetParent(this.MainGrid); this.DlgMrpSelect.SetParent(this.MainGrid);
            cmdSaveSales.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Alt));
            cmdPrintSales.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Alt));
            growlNotifications.Top = SystemParameters.WorkArea.Top + GridMsgtopOffset;
            growlNotifications.Left = SystemParameters.WorkArea.Left + SystemParameters.WorkArea.Width - GridMsgleftOffset;
            mrpWiseStkNotifications.Top = SystemParameters.WorkArea.Top + MrpGridMsgtopOffset;
            mrpWiseStkNotifications.Left = SystemParameters.WorkArea.Left + SystemParameters.WorkArea.Width - MrpGridMsgleftOffset;
            simpleMessageNotification.Top = SystemParameters.WorkArea.Top + MsgtopOffset;
            simpleMessageNotification.Left = SystemParameters.WorkArea.Left + SystemParameters.WorkArea.Width - MsgleftOffset;
        }
        #endregion constructor

        #region Load Methods
        /// <summary>
        /// Works in two modes. With IsSalesOrder false, it fills the header from a saved delivery
        /// note, loads its lines and saved account rows, and recomputes the totals. With
        /// IsSalesOrder true, it uses a sales order as a template: the header and lines are copied,
        /// the order is recorded in the Agnst fields, and a fresh voucher number is taken for the
        /// new note. Any exception is logged, leaving whatever was filled so far on screen.
        /// </summary>
        private void LoadScreenData(int Id, bool IsSalesOrder = false)
        {
            try
            {
                MastDataViewEdit.Clear();
                if (!IsSalesOrder)
                {
                    // Every value is parsed with Convert, so a missing or non-numeric field
                    // throws, and the catch ends the load part way. Lines and account rows are
                    // loaded inside the loop, once for each master row returned.
                    MastDataViewEdit = GetData.GetMastDataForViewEdit("DeliveryNote", Id, 1, 24, 1);
                    foreach(DataRow Dr in MastDataViewEdit.Rows)
                    {
                        // cmbSeries.Tag holds the loaded DeliveryNoteId. cmdSave_Click reads it
                        // back as the id to update, and the print-only choice in ShowMessageDialog
                        // prints it.
                        cmbSeries.Tag = Convert.ToInt32(Dr["DeliveryNoteId"].ToString());
                        cmbSeries.Text = Dr["Series"].ToString().Trim();
                        txtVno.Text = Dr["Vno"].ToString().Trim();
                        // The date goes through ToString and back, so it is parsed with the
                        // current culture's date format.
                        DtpEntryDate.SelectedDate = Convert.ToDateTime(Dr["BillDate"].ToString());
                        txtCustomer.Text = Dr["LedgerName"].ToString().Trim();
                        txtCustomer.Tag = Convert.ToInt32(Dr["LedgerId"].ToString());
                        AgnstSeries = Dr["AgnstSeries"].ToString().Trim();
                        AgnstVno = Convert.ToInt32(Dr["AgnstVno"].ToString().Trim());
                        AgnstFinYear = Convert.ToInt32(Dr["AgnstFinYear"].ToString().Trim());
                        txtSalesMan.Text = Dr["SalesMan"].ToString().Trim();
                        txtSalesMan.Tag = Convert.ToInt32(Dr["SalesmanId"].ToString());
                        txtDelivery.Text = Dr["Delivery"].ToString().Trim();
                        txtDelivery.Tag = Convert.ToInt32(Dr["DeliverymanId"].ToString());
                        txtRoute.Text = Dr["RouteName"].ToString().Trim();
                        txtRoute.Tag = Convert.ToInt32(Dr["RouteID"].ToString());
                        txtPriceList.Text = Dr["PriceListName"].ToString().Trim();
                        txtPriceList.Tag = Convert.ToInt32(Dr["PriceListId"].ToString());
                        txtGodown.Text = Dr["GodownName"].ToString().Trim();
                        txtGodown.Tag = Convert.ToInt32(Dr["GodownId"].ToString());
                        txtNarration.Text = Dr["Narration"].ToString().Trim();
                        chkAutoRoundOff.IsChecked = Convert.ToBoolean(Dr["AutoRoundOff"].ToString());
                        // The stored billing address id is kept, so a re-save sends the same
                        // address unless the additional-info dialog returns a different one.
                        BillingAddId = Convert.ToInt32(Dr["BillingAddressId"].ToString().Trim());
                        chkUseAddlInfo.IsChecked = Convert.ToBoolean(Dr["UseAdditionalInfoOnBill"].ToString());
                        chkIsCanceled.IsChecked = Convert.ToBoolean(Dr["IsCanceled"].ToString());
                        txtPONumber.Text = Dr["PurchaseOrderNumber"].ToString().Trim();
                        DtpPoDate.SelectedDate = Convert.ToDateTime(Dr["PurchaseOrderDate"].ToString());
                        txtDispatchThrough.Text = Dr["DispatchThrough"].ToString().Trim();
                        txtVehicleNumber.Text = Dr["VehicleNumber"].ToString().Trim();
                        txtDriverName.Text = Dr["DriverName"].ToString().Trim();
                        txtDeliveryNoteNo.Text = Dr["DeliveryNoteNumber"].ToString().Trim();
                        txtGatePassNo.Text = Dr["GatePassNumber"].ToString().Trim();
                        txtAfterTaxCD.Text = Dr["BillCashDiscPer"].ToString().Trim();
                        // IsCash sets both radio buttons explicitly, so exactly one of cash and
                        // credit ends up checked.
                        if (Convert.ToBoolean(Dr["IsCash"].ToString()))
                        {
                            optCash.IsChecked = true;
                            optCredit.IsChecked = false;
                        }
                        else
                        {
                            optCash.IsChecked = false;
                            optCredit.IsChecked = true;
                        }
                        // Runs before the lines are loaded, so the credit limits and address
                        // belong to the note's customer. The load paths set the Save caption to
                        // "Update" first, so GetLedgerInfo does not overwrite the saved price list
                        // or series.
                        GetLedgerInfo(Convert.ToInt32(Dr["LedgerId"].ToString()));
                        LoadScreenChildData(Id, false);
                        // The default account heads are replaced by the rows saved with the note,
                        // and the totals are recomputed from the loaded lines, so the grand total
                        // follows the lines rather than a stored total.
                        AccTotals = GetData.GetMastDataForViewEdit("DelNoteAccChild", Id, 1, 24, 1);
                        LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                        AccountTotalsCalc();
                        // TransationFlg gates both delete and save. When it is false, the note can
                        // be viewed and printed, but the print dialog's update choice reports
                        // insufficient rights.
                        chkDelete.IsEnabled= Convert.ToBoolean(Dr["TransationFlg"].ToString());
                        cmdSave.IsEnabled = Convert.ToBoolean(Dr["TransationFlg"].ToString());
                    }
                    // Ends the delivery-note branch so that the sales-order branch below never
                    // runs for a saved note.
                    return;
                }
                MastDataViewEdit = GetData.GetMastDataForViewEdit("SalesOrderMaster", Id, 1, 24, 1);
                foreach (DataRow Dr in MastDataViewEdit.Rows)
                {
                    // The order's series is used only when no series is selected, so a series
                    // picked before loading the order stays.
                    if (cmbSeries.SelectedValue == null)
                    {
                        cmbSeries.Text = Dr["Series"].ToString().Trim();
                    }
                    // The order's own series, number and financial year become the "against"
                    // reference that is saved with the new note.
                    AgnstSeries = Dr["Series"].ToString().Trim();
                    AgnstVno = Convert.ToInt32(Dr["Vno"].ToString().Trim());
                    AgnstFinYear = Convert.ToInt32(Dr["FinYear"].ToString().Trim());
                    // A new voucher number is fetched for the selected series, because the note
                    // being built is a new document, not the order.
                    GetVoucherNo();
                    txtCustomer.Text = Dr["LedgerName"].ToString().Trim();
                    txtCustomer.Tag = Convert.ToInt32(Dr["LedgerId"].ToString());
                    txtSalesMan.Text = Dr["SalesMan"].ToString().Trim();
                    txtSalesMan.Tag = Convert.ToInt32(Dr["SalesmanId"].ToString());
                    txtDelivery.Text = Dr["Delivery"].ToString().Trim();
                    txtDelivery.Tag = Convert.ToInt32(Dr["DeliverymanId"].ToString());
                    txtRoute.Text = Dr["RouteName"].ToString().Trim();
                    txtRoute.Tag = Convert.ToInt32(Dr["RouteID"].ToString());
                    txtPriceList.Text = Dr["PriceListName"].ToString().Trim();
                    txtPriceList.Tag = Convert.ToInt32(Dr["PriceListId"].ToString());
                    txtGodown.Text = Dr["GodownName"].ToString().Trim();
                    txtGodown.Tag = Convert.ToInt32(Dr["GodownId"].ToString());
                    txtNarration.Text = Dr["Narration"].ToString().Trim();
                    txtAfterTaxCD.Text = Dr["BillCashDiscPer"].ToString().Trim();
                    chkAutoRoundOff.IsChecked = Convert.ToBoolean(Dr["AutoRoundOff"].ToString());
                    BillingAddId = Convert.ToInt32(Dr["BillingAddressId"].ToString().Trim());
                    chkUseAddlInfo.IsChecked = Convert.ToBoolean(Dr["UseAdditionalInfoOnBill"].ToString());
                    // This branch does not call GetLedgerInfo, so the customer's credit details
                    // and address are not loaded at this point.
                    LoadScreenChildData(Id, true);
                    AccTotals = GetData.GetMastDataForViewEdit("SalesOrderAccChild", Id, 1, 24, 1);
                    LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                    AccountTotalsCalc();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString()+":"+MethodBase.GetCurrentMethod().Name,true);
            }
            
        } /*View/Edit Screen Data Load Method*/
        /// <summary>
        /// Builds one SalesItemsViewModel per child row and appends it to SalesItems. Note lines
        /// carry their own Ord* order reference, while order lines take the order's series, number,
        /// rate and quantity as those values. The direct (int) and (bool) casts need columns of
        /// exactly those types; a mismatch throws and is logged, and the lines added so far stay on
        /// the grid.
        /// </summary>
        private void LoadScreenChildData(int Id, bool IsSalesOrder = false)
        {
            try
            {
                DataTable tblCombo = new DataTable();
                tblCombo.Clear();
                if (!IsSalesOrder)
                {
                    tblCombo = GetData.GetMastDataForViewEdit("DelNoteItemChild", Id, 1, 24, 1);
                }
                else
                {
                    tblCombo = GetData.GetMastDataForViewEdit("SalesOrderItemChild", Id, 1, 24, 1);
                }
                foreach (DataRow MDr in tblCombo.Rows)
                {
                    SalesItemsViewModel SalesnewItem = new SalesItemsViewModel();
                    SalesnewItem.Slno = (int)MDr["Slno"];
                    SalesnewItem.ItemName = MDr["ItemName"].ToString().Trim();
                    SalesnewItem.ItemId = (int)MDr["ItemId"];
                    SalesnewItem.ItemBaseUnitId = (int)MDr["ItemBaseUnitId"];
                    SalesnewItem.ItemBaseUnitName = MDr["ItemBaseUnitName"].ToString().Trim();
                    // The unit choices are always the base unit name followed by "OUTER" and
                    // "CASES"; the rate code compares Unit against these two literal strings.
                    SalesnewItem._InputUnitList.Add(MDr["ItemBaseUnitName"].ToString().Trim());
                    SalesnewItem._InputUnitList.Add("OUTER");
                    SalesnewItem._InputUnitList.Add("CASES");
                    SalesnewItem.Unit = MDr["Unit"].ToString().Trim();
                    SalesnewItem.MRP = Convert.ToDouble(MDr["Mrp"]);
                    SalesnewItem.ItemTaxConfId = (int)MDr["ItemTaxConfId"];
                    SalesnewItem.SalesMargin = Convert.ToDouble(MDr["SalesMargin"]);
                    SalesnewItem.MarginOnMrp = Convert.ToDouble(MDr["MarginOnMrp"]);
                    SalesnewItem.OuterPerCase = (int)MDr["OuterPerCase"];
                    SalesnewItem.NosPerOuter = (int)MDr["NosPerOuter"];
                    SalesnewItem.MaintainBatch = (bool)MDr["MaintainBatch"];
                    SalesnewItem.MaintainPartNo = (bool)MDr["MaintainPartNo"];
                    SalesnewItem.MrpTax = (bool)MDr["MrpTax"];
                    SalesnewItem.MrpInclOfTax = (bool)MDr["MrpInclOfTax"];
                    // A note line keeps the order values that were saved with it, while an order
                    // line uses its own quantity, rate and MRP as the order values.
                    if (!IsSalesOrder)
                    {
                        SalesnewItem.OrdSeries = MDr["OrdSeries"].ToString().Trim();
                        SalesnewItem.OrdVno = (int)MDr["OrdVno"];
                        SalesnewItem.OrdFinYear = (int)MDr["OrdFinYear"];
                        SalesnewItem.OrderMrp = Convert.ToDouble(MDr["OrderMrp"]);
                        SalesnewItem.OrderRate = Convert.ToDouble(MDr["OrderRate"]);
                        SalesnewItem.OrderQty = Convert.ToDouble(MDr["OrderQty"]);
                    }
                    else
                    {
                        SalesnewItem.OrdSeries = MDr["Series"].ToString().Trim();
                        SalesnewItem.OrdVno = (int)MDr["Vno"];
                        SalesnewItem.OrdFinYear = (int)MDr["FinYear"];
                        SalesnewItem.OrderMrp = Convert.ToDouble(MDr["Mrp"]);
                        SalesnewItem.OrderRate = Convert.ToDouble(MDr["InputRate"]);
                        SalesnewItem.OrderQty = Convert.ToDouble(MDr["Qty"]);
                        // For an order the stock figure is used as returned, since the order has
                        // not consumed any stock.
                        SalesnewItem.Stock = Convert.ToDouble(MDr["Stock"]);
                    }
                    SalesnewItem.TaxableInclusiveOfScheme = (bool)MDr["TaxableInclusiveOfScheme"];
                    SalesnewItem.Qty = Convert.ToDouble(MDr["Qty"]);
                    SalesnewItem.FQty = Convert.ToDouble(MDr["FreeQty"]);
                    SalesnewItem.RplQty = Convert.ToDouble(MDr["RplQty"]);
                    // Stock is widened by this row's own quantities, once they are loaded, so
                    // re-saving a loaded note does not fail the stock check against the stock it
                    // already consumed.
                    if (!IsSalesOrder)
                        SalesnewItem.Stock = Convert.ToDouble(MDr["Stock"]) + SalesnewItem.BaseUnitQty + SalesnewItem.FQty + SalesnewItem.RplQty;
                    SalesnewItem.InputRate = Convert.ToDouble(MDr["InputRate"]);
                    SalesnewItem.LineDiscountPercent = Convert.ToDouble(MDr["LineDiscountPercent"]);
                    SalesnewItem.LineDiscountAmount = Convert.ToDouble(MDr["LineDiscountAmount"]);
                    SalesnewItem.LineSchemePercent = Convert.ToDouble(MDr["LineSchemePercent"]);
                    SalesnewItem.LineSchemeAmount = Convert.ToDouble(MDr["LineSchemeAmount"]);
                    SalesnewItem.PriceListId = (int)MDr["PriceListId"];
                    SalesnewItem.SchemeId = (int)MDr["SchemeId"];
                    SalesnewItem.Cost = Convert.ToDouble(MDr["Cost"]);
                    // Each line takes the cash discount percent typed in the header box. Text that
                    // does not parse with AllowDecimalPoint under the installed UI culture becomes
                    // "0.00"; for example, "2.5" gives 2.5, while "-1" gives 0 because a sign is
                    // not allowed.
                    SalesnewItem.CashDiscPercent = Convert.ToDouble
                        (double.TryParse(txtAfterTaxCD.Text.ToString(), NumberStyles.AllowDecimalPoint,
                        CultureInfo.InstalledUICulture, out double res) == true ? txtAfterTaxCD.Text : "0.00");
                    SalesnewItem.Discription = MDr["Discription"].ToString().Trim();
                    if (!IsSalesOrder)
                    {
                        // A saved note's tax rows are read back per line using the note id, item
                        // id and serial number, rather than recomputed from the current tax setup.
                        SalesnewItem.TaxConf = GetItemTaxConf(Id, SalesnewItem.ItemId, SalesnewItem.Slno);
                    }
                    else
                    {
                        SalesnewItem.TaxConf = GetPoItemTaxConf(Id, SalesnewItem.ItemId, SalesnewItem.Slno);
                        // Orders get schemes re-evaluated against the current entry date, once the
                        // line's quantity and rates are loaded; RowIndex -1 tells ApplyScheme not to
                        // move grid focus while rows are loading.
                        ApplyScheme(Convert.ToDateTime(DtpEntryDate.SelectedDate), SalesnewItem, -1);
                    }
                    // Values are calculated before the line is added, so the grid and the next
                    // AccountTotalsCalc see complete figures.
                    SalesnewItem.CalculateValues();
                    SalesItems.Add(SalesnewItem);
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString()+":"+MethodBase.GetCurrentMethod().Name,true);
            }
        } /*Load child data for view/Edit screen load*/
        #endregion Load Methods
        
        #region Save and Print
        /// <summary>
        /// For a note that has not been saved yet (caption "Save"), this sets PrnFlg and saves, and
        /// cmdSave_Click prints after the save succeeds. For a loaded note it opens the dialog that
        /// offers update-and-print, print only, or cancel.
        /// </summary>
        private void cmdPrint_Click_1(object sender, RoutedEventArgs e)
        {
            if (cmdSave.Content.ToString() == "Save")
            {
                PrnFlg = true;
                cmdSave_Click(sender, e);
            }
            else
            {
                ShowMessageDialog(sender, e);
            }

        }
        /// <summary>
        /// The checks run in order: grand total not negative, some quantity present, stock, cost,
        /// then entry date. Next come the billing-address dialog, serial renumbering and totals,
        /// the payload, the save mode, rights, and for credit notes the credit control. After that
        /// it saves, prints if flagged and refreshes the screen. Failures before the save show a
        /// message and leave the screen as it is.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            // This check reads the grand total shown from the last AccountTotalsCalc; the totals
            // are recalculated only after the checks pass.
            if (Convert.ToDouble(txtGrandTot.Text.Trim()) < 0)
            {
                MessageBox.Show("Grand Total Less Than Zero");
                return;
            }
            // The total adds Qty, FQty and RplQty across lines that have an item, so a note
            // holding only free or replacement quantity still passes.
            if (getQtyTot() == 0)
            {
                MessageBox.Show("No Items to Save");
                return;
            }
            // Relies on each line's StkFlg; the company setting AllowMinusStock and the user's
            // override right switch the check off.
            if (!ValidateStockBeforeSave())
            {
                MessageBox.Show("Insufficient Stock");
                return;
            }
            if (!ValidateCostBeforeSave())
            {
                MessageBox.Show("Selling Rate less than cost");
                return;
            }
            // The date is validated against the start of the company's financial year.
            if (!Util.ValidateInputDate(Convert.ToDateTime(DtpEntryDate.SelectedDate), HorizonMainClass.CompanyInfo.FinYearBegining))
            {
                MessageBox.Show("Invalid Date");
                return;
            }
            double Val;
            String SaveButtonStatus = "";
            // With additional info ticked, the dialog returns a billing address id. A result of
            // zero unticks the box, and the note is then saved without additional info.
            if (chkUseAddlInfo.IsChecked == true)
            {
                e.Handled = true;
                BillingAddId = DlgAddBillingInfo.ShowHandlerDialog("Billing Address", BillingAddId);
                if (BillingAddId == 0)
                {
                    chkUseAddlInfo.IsChecked = false;
                }
            }
            else
            {
                BillingAddId = 0;
            }
            SaveButtonStatus = "";
            SaveButtonStatus = cmdSave.Content.ToString();
            // Serial numbers are renumbered 1 to n in grid order, and the totals, SalesAccountVal
            // and AccDetail are refreshed, before they are copied into the payload.
            ReCalculateSlno();AccountTotalsCalc();
            try
            {
                // A series must be selected. Without one, nothing is saved and focus returns to
                // the series box.
                if (cmbSeries.SelectedValue != null)
                {
                    // For a loaded note the Tag holds its DeliveryNoteId; Convert.ToInt32 turns a
                    // null Tag into 0.
                    this.SalesId = Convert.ToInt32(cmbSeries.Tag);
                    SaveDeliveryNote.DeliveryNoteId = Convert.ToInt32(cmbSeries.Tag);
                    SaveDeliveryNote.Series = cmbSeries.SelectedValue.ToString().Trim();
                    SaveDeliveryNote.Vno = Convert.ToInt32(txtVno.Text.Trim());
                    // The financial year always comes from the current company info, not from the
                    // loaded note.
                    SaveDeliveryNote.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                    SaveDeliveryNote.BillDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
                    SaveDeliveryNote.LedgerId = Convert.ToInt32(txtCustomer.Tag);
                    SaveDeliveryNote.SalesmanId = Convert.ToInt32(txtSalesMan.Tag);
                    SaveDeliveryNote.DeliverymanId = Convert.ToInt32(txtDelivery.Tag);
                    SaveDeliveryNote.PriceListId = Convert.ToInt32(txtPriceList.Tag);
                    SaveDeliveryNote.GodownId = Convert.ToInt32(txtGodown.Tag);
                    SaveDeliveryNote.ItemTotal = ItemTotal;
                    SaveDeliveryNote.TaxAbleAmt = TaxAbleAmt;
                    SaveDeliveryNote.DeliveryNoteAccountVal = SalesAccountVal;
                    SaveDeliveryNote.TaxTotal = TaxTotal;
                    SaveDeliveryNote.LineDiscountTotalAmt = LineDiscountTotalAmt;
                    SaveDeliveryNote.LineSchemeTotalAmt = LineSchemeTotalAmt;
                    // These fields are always sent as zero, false or empty from this screen.
                    SaveDeliveryNote.DiscAftTaxAmt = 0;
                    SaveDeliveryNote.GrandTotal = Convert.ToDouble(txtGrandTot.Text.Trim());
                    SaveDeliveryNote.RoundOff = Convert.ToDouble(txtRoundOff.Text.Trim());
                    SaveDeliveryNote.IsVatOnMrp = false;
                    SaveDeliveryNote.Narration = txtNarration.Text.Trim();
                    SaveDeliveryNote.AutoRoundOff = WinCntrl.ChkBoxVal(chkAutoRoundOff);
                    SaveDeliveryNote.IsCash = WinCntrl.RadioButtonVal(optCash);

                    SaveDeliveryNote.AgnstSeries = AgnstSeries;
                    SaveDeliveryNote.AgnstVno = AgnstVno;
                    SaveDeliveryNote.AgnstFinYear = AgnstFinYear;
                    SaveDeliveryNote.BalancePaid = 0;
                    SaveDeliveryNote.CashRecived = 0;
                    SaveDeliveryNote.CreditCardHolderName = string.Empty;
                    SaveDeliveryNote.CreditCardNumber = string.Empty;
                    SaveDeliveryNote.PrivilageCardCode = 0;
                    SaveDeliveryNote.PurchaseOrderNumber = txtPONumber.Text.ToString().Trim();
                    SaveDeliveryNote.PurchaseOrderDate = Convert.ToDateTime(DtpPoDate.SelectedDate);
                    SaveDeliveryNote.DispatchThrough = txtDispatchThrough.Text.ToString().Trim();
                    SaveDeliveryNote.VehicleNumber = txtVehicleNumber.Text.ToString().Trim();
                    SaveDeliveryNote.DriverName = txtDriverName.Text.ToString().Trim();
                    SaveDeliveryNote.DeliveryNoteNumber = txtDeliveryNoteNo.Text.ToString().Trim();
                    SaveDeliveryNote.GatePassNumber = txtGatePassNo.Text.ToString().Trim();
                    // The additional-info flag is saved as true only when the box is ticked and a
                    // nonzero address id was chosen.
                    SaveDeliveryNote.UseAdditionalInfoOnBill = (BillingAddId == 0 ? false : WinCntrl.ChkBoxVal(chkUseAddlInfo));
                    // Parsed the same way as each line's cash discount: text that does not parse
                    // with AllowDecimalPoint becomes 0.
                    SaveDeliveryNote.BillCashDiscPer = Convert.ToDouble
                        (double.TryParse(txtAfterTaxCD.Text.ToString(), NumberStyles.AllowDecimalPoint,
                               CultureInfo.InstalledUICulture, out Val) == true ? txtAfterTaxCD.Text : "0.00");
                    SaveDeliveryNote.BillingAddressId = BillingAddId;
                    // Header values are stored before the save so that ReFreshScreen can restore
                    // them on the next note.
                    SaveTempValues();

                    // The caption decides SAVE or UPDATE, then a ticked cancel box overrides it,
                    // and a ticked delete box overrides both. For example, an "Update" note with
                    // both boxes ticked is saved as DELETE.
                    if (SaveButtonStatus == "Save")
                    {
                        SaveDeliveryNote.SaveMode = "SAVE";
                    }
                    else
                    {
                        SaveDeliveryNote.SaveMode = "UPDATE";
                    }
                    if (chkIsCanceled.IsChecked == true)
                    {
                        SaveDeliveryNote.SaveMode = "CANCEL";
                    }
                    if (chkDelete.IsChecked == true)
                    {
                        SaveDeliveryNote.SaveMode = "DELETE";
                    }
                    // Delete is checked against the "Delete" right. Every other mode, cancel
                    // included, is checked against the caption, "Save" or "Update".
                    if (Util.ValidateRights(UserAccessLevel, SaveDeliveryNote.SaveMode == "DELETE" ? "Delete" : SaveButtonStatus)== true)
                    {
                        // Credit notes save when credit control passes, and also when it fails but
                        // the mode is DELETE or CANCEL. Otherwise the violation dialog is shown
                        // and nothing is saved. Cash notes skip credit control.
                        if(optCash.IsChecked == false)
                        {
                            if (ValidateCreditControl(Convert.ToDouble(txtGrandTot.Text.Trim())))
                            {
                                // The save call returns the note id, which is kept in SalesId for
                                // printing.
                                this.SalesId = Save.SaveDeliveryNote(SaveDeliveryNote, GetItemDet(), GetItemTaxDet(), AccDetail);
                            }
                            else if(SaveDeliveryNote.SaveMode=="DELETE" || SaveDeliveryNote.SaveMode == "CANCEL")
                            {
                                this.SalesId = Save.SaveDeliveryNote(SaveDeliveryNote, GetItemDet(), GetItemTaxDet(), AccDetail);
                            }
                            else
                            {
                                // The dialog receives the customer's LedgerInfo and transaction
                                // history. The method then returns without saving, and all entered
                                // data stays on screen.
                                DlgCreditCntrl.ShowHandlerDialog("Credit Contol Violation", LedgerInfo, TransactionHistory(SaveDeliveryNote.LedgerId));
                                cmdSave.Focus();
                                return;
                            }
                        }
                        else
                        {
                            this.SalesId = Save.SaveDeliveryNote(SaveDeliveryNote, GetItemDet(), GetItemTaxDet(), AccDetail);
                        }
                        
                    }
                    else
                    {
                        MessageBox.Show("Insufficient Rights");
                        PrnFlg = false;
                        return;
                    }
                    // A save refused for rights returns above, so nothing is printed and the
                    // screen keeps its entered data.
                    if (PrnFlg == true)
                    {
                        // WINDOWSPRINT chooses between the two print classes; both receive the
                        // saved note id.
                        if (HorizonMainClass.CompanyConfig.WINDOWSPRINT == true)
                        {
                            WindowsPrint WprintData = new WindowsPrint();
                            WprintData.PrintDeliveryNote(SalesId);
                        }
                        else
                        {
                            PrintClass PrintData = new PrintClass();
                            PrintData.PrintDeliveryNote(SalesId);
                        }
                        PrnFlg = false;
                    }
                    // Runs after every completed save, including delete and cancel, resetting the
                    // screen for a new note.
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
                // Messages that start with "##" are shown to the user as they are; all other
                // exceptions are logged through Util.ErrLogger.
                if (ex.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(ex.Message.ToString());
                }
                else if (ex.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(ex.Message.ToString());
                }
                else
                {
                    Util.ErrLogger(ex.Message.ToString(),GetType().FullName.ToString()+":"+MethodBase.GetCurrentMethod().Name,true);
                }
            }
        }
        #endregion Save and Print
        #region Calculation Methods
        /// <summary>
        /// Rebuilds every total from the lines. It merges all TaxConf rows, sums the line totals,
        /// groups the displayed tax rows by ledger, negates the scheme row, keeps rows with a
        /// positive amount or a ledger flag, then adds account heads and round-off to reach the
        /// grand total. When no grouped row qualifies, the second half does not run, and
        /// txtGrandTot, SalesAccountVal and AccDetail keep their earlier values.
        /// </summary>
        private void AccountTotalsCalc()
        {
            SalesItemsViewModel AccChild = new SalesItemsViewModel();
            DataTable Dat;
            double LedgerTotal = 0, GrandTotal = 0, LedgerSurcharge = 0, RoundOffVal = 0, AccTot = 0;

            // Clone copies only the columns of an empty TaxConf, so the merge starts from the
            // right schema without duplicate rows.
            Dat = AccChild.TaxConf.Clone();
            foreach(SalesItemsViewModel Page in SalesItems)
            {
                Dat.Merge(Page.TaxConf);
            }
            // Each total is rounded to 2 places after summing; for example, line totals 10.004 and
            // 20.004 sum to 30.008 and round to 30.01.
            ItemTotal = Math.Round(SalesItems.Sum(Pi => Pi.ItemTotal), 2);
            TaxAbleAmt = Math.Round(SalesItems.Sum(Pi => Pi.Taxable), 2);
            TaxTotal = Math.Round(SalesItems.Sum(Pi => Pi.TaxTot), 2);
            LineDiscountTotalAmt = Math.Round(SalesItems.Sum(Pi => Pi.LineDiscountAmountTot), 2);
            LineSchemeTotalAmt = Math.Round(SalesItems.Sum(Pi => Pi.LineSchemeAmountTot), 2);

            // Only rows with IsDisplayed true are grouped. The key includes the component name and
            // the account head, so one ledger with two component names forms two groups, each
            // summing its ComputedAmount.
            var Query = (from DataRow b in Dat.AsEnumerable()
                         where b.Field<Boolean>("IsDisplayed").Equals(true)
                         group b by new { LedgerId = b.Field<Int32>("LedgerId"), LedgerName = b.Field<String>("TaxComponentName"), IsLedger = b.Field<Boolean>("IsLedger"), AccountHeadID = b.Field<Int32>("AccountHeadId") } into g
                         select new { g, list = g.ToList() }
                            into b
                         select
                         new
                         {
                             LedgerId = b.g.Key.LedgerId,
                             LedgerName = b.g.Key.LedgerName,
                             IsLedger = b.g.Key.IsLedger,
                             ValueConverter = Convert.ToDecimal(1),
                             Amount = b.list.Sum(x => x.Field<Decimal>("ComputedAmount")),
                             FinalAmount = Convert.ToDecimal(0),
                             AccountHeadId = b.g.Key.AccountHeadID
                         }
                 );
            
            DataTable DT= Util.ToDataTable(Query.ToList());
            // ValueConverter starts at 1 for every group; only the row named LINESCHEMEAMOUNT is
            // switched to -1, so scheme amounts are subtracted.
            if (DT.Select().Count() > 0)
            {
                foreach (DataRow c in DT.Rows)
                {
                    if (c["LedgerName"].ToString() == "LINESCHEMEAMOUNT")
                    {
                        c["ValueConverter"] = Convert.ToDecimal(-1);
                    }
                }
            }
            DataTable DTTax = new DataTable();
            // Rows with zero or negative amounts are dropped unless they are ledger rows; the
            // surviving rows feed the tax summary grid and the later sums.
            if (DT.Select("Amount > '0' or IsLedger=1").Count() > 0)
            {
                DTTax = DT.Select("Amount > '0' or IsLedger=1").CopyToDataTable();
                TaxSummaryDisplayGrid.ItemsSource = DTTax.DefaultView;
                // FinalAmount is computed per row as Amount * ValueConverter; ValueConverter stays
                // 1 for every row except LINESCHEMEAMOUNT, which is set to -1 above.
                DTTax.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
                // SalesAccountVal is the sum of FinalAmount over rows with AccountHeadId 26, or 0
                // when there is no such row; the save sends it as the delivery note account value.
                if(DTTax.Select("AccountHeadId=26").Count() > 0)
                {
                    SalesAccountVal = Math.Round(Convert.ToDouble(DTTax.Compute("Sum(FinalAmount)", "AccountHeadId=26").ToString()), 2);
                }
                else
                {
                    SalesAccountVal = 0;
                }
                
                // The ledger surcharge is the sum of signed FinalAmount over ledger rows, so
                // scheme rows reduce it.
                LedgerSurcharge = Math.Round(Convert.ToDouble(DTTax.Compute("Sum(FinalAmount)", "IsLedger=1").ToString()), 2);
                
                // When account heads exist, the surcharge rows are recomputed from their parent
                // ledgers first, then FinalAmount becomes a computed column, and rows with
                // LedgerId 0 are left out of the sum.
                if (AccTotals.Select().Count() > 0)
                {
                    ComputeSubLedgerValues();
                    AccTotals.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
                    AccTot = Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(FinalAmount)", "LedgerId<>0").ToString()), 2);
                    LedgerTotal = LedgerSurcharge + AccTot;
                }
                else
                {
                    LedgerTotal = LedgerSurcharge + 0;
                }

                // Auto round-off moves the total to the nearest whole number. Math.Round uses
                // banker's rounding: 1234.56 gives 1235 - 1234.56 = 0.44, while 1234.5 rounds to
                // the even 1234, giving -0.5.
                if (chkAutoRoundOff.IsChecked == true)
                {
                    RoundOffVal = Convert.ToDouble(Math.Round(Math.Round(LedgerTotal) - LedgerTotal, 2));
                    txtRoundOff.Text = RoundOffVal.ToString();
                }
                else
                {
                    // With auto round-off off, the value typed in txtRoundOff is used as it is;
                    // text that does not convert throws.
                    RoundOffVal = Convert.ToDouble(txtRoundOff.Text.ToString());
                }

                // Grand total = ledger total + round-off; for example, 1234.56 + 0.44 = 1235.
                GrandTotal = LedgerTotal + RoundOffVal;

                txtGrandTot.Text = GrandTotal.ToString();

                // The tax rows are reshaped into the account-detail layout, with surcharge columns
                // fixed at zero or false. Merge then appends the account-head rows, matching
                // columns by name and adding any column that only AccTotals has.
                var SaveData = (from DataRow b in DTTax.AsEnumerable()
                                select new
                                {
                                    DefLedgerTranId = Convert.ToInt32(0),
                                    LedgerId = b.Field<Int32>("LedgerId"),
                                    LedgerName = b.Field<String>("LedgerName"),
                                    Amount = b.Field<Decimal>("Amount"),
                                    ValueConverter = b.Field<Decimal>("ValueConverter"),
                                    FinalAmount = b.Field<Decimal>("FinalAmount"),
                                    IsSurcharge = Convert.ToBoolean(0),
                                    IsOwnAccount = Convert.ToBoolean(0),
                                    SurChargeParentLedger = Convert.ToInt32(0),
                                    SurChargePercent = Convert.ToDecimal(0)
                                }).ToList();
                
                AccDetail = Util.ToDataTable(SaveData.ToList());

                AccDetail.Merge(AccTotals);
            }
        }
        /// <summary>
        /// Only rows flagged IsSurcharge are rewritten, in table order, so a surcharge whose parent
        /// is itself a surcharge uses the parent's amount as it stands at that moment.
        /// </summary>
        private void ComputeSubLedgerValues()
        {
            string Str;
            if (AccTotals.Rows.Count != 0)
            {
                Str = "IsSurcharge = 1";
                DataRow[] foundRows;
                foundRows = AccTotals.Select(Str);
                for (int i = 0; i < foundRows.Length; i++)
                {
                    int pLedgerId = 0;
                    pLedgerId = Convert.ToInt32(foundRows[i]["LedgerId"].ToString());
                    foundRows[i]["Amount"] = Math.Round(GetSubLedgerVal(AccTotals, pLedgerId), 2);
                }
            }
        }
        /// <summary>
        /// Finds the surcharge row, reads its parent ledger and percent, and returns the parent's
        /// Amount times the percent / 100, rounded to 2 places. For example, a parent of 500 at 5
        /// percent gives 25. First() throws when either ledger id has no row.
        /// </summary>
        private double GetSubLedgerVal(DataTable Dat, int LedgerId)
        {
            int PLedgId = 0;
            double SurchargePercent = 0;
            String Str = string.Empty;

            DataRow Dr = Dat.AsEnumerable().Where(r => r.Field<Int32>("LedgerId").Equals(LedgerId)).First();
            PLedgId = Convert.ToInt32(Dr["SurchargeParentLedger"].ToString());
            SurchargePercent =
                Convert.ToDouble(Dat.AsEnumerable().Where(r => r.Field<Int32>("LedgerId").Equals(LedgerId)).First()
                ["SurchargePercent"].ToString());
            return Math.Round(Convert.ToDouble(Dat.AsEnumerable().Where(r => r.Field<Int32>("LedgerId").Equals(PLedgId)).First()
                ["Amount"].ToString()) * SurchargePercent / 100, 2);
        }
        /// <summary>
        /// Builds the item table once for the count check and once for each column sum. An empty
        /// table skips the sums and returns 0.
        /// </summary>
        private double getQtyTot()
        {
            double QtyTot = 0;
            if (GetItemDet().Select().Count() > 0)
            {
                QtyTot = QtyTot + Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(Qty)", "").ToString()), 2);
                QtyTot = QtyTot + Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(FQty)", "").ToString()), 2);
                QtyTot = QtyTot + Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(RplQty)", "").ToString()), 2);
            }
            return QtyTot;
        }
        /// <summary>
        /// Save fails when any line has StkFlg set, unless minus stock is allowed or the user may
        /// override the stock check.
        /// </summary>
        private bool ValidateStockBeforeSave()
        {
            bool ValidateStock = true;
            var StockException = from b in SalesItems.AsEnumerable()
                                 where b.StkFlg == true
                                 select b;
            if (HorizonMainClass.CompanyConfig.AllowMinusStock == false && HorizonMainClass.UserSplRights.OverRideStockCheckInSales == false)
            {
                if (StockException.ToList().Count > 0)
                {
                    ValidateStock = false;
                }
            }

            return ValidateStock;
        }
        /// <summary>
        /// Save fails when any line has CostFlg set, unless the user may override the cost check.
        /// </summary>
        private bool ValidateCostBeforeSave()
        {
            bool ValidateCost = true;
            var CostException = from b in SalesItems.AsEnumerable()
                                where b.CostFlg == true
                                select b;
            if(HorizonMainClass.UserSplRights.OverRideCostCheckInSales == false)
            {
                if (CostException.ToList().Count > 0)
                {
                    ValidateCost = false;
                }
            }
            return ValidateCost;
        }
        #endregion Calculation Methods
        #region Get Data Methods
        /// <summary>
        /// Lines with ItemId 0 are left out, so blank rows are neither saved nor counted in
        /// getQtyTot. The column order of the returned table follows the projection below.
        /// </summary>
        private DataTable GetItemDet()
        {
            DataTable dt = new DataTable();
            var ItemDetData = (from b in SalesItems.AsEnumerable()
                               where b.ItemId != 0
                               select new
                               {
                                   b.Slno,
                                   b.ItemId,
                                   b.MRP,
                                   b.Unit,
                                   b.Qty,
                                   b.InputRate,
                                   b.LineDiscountPercent,
                                   b.LineDiscountAmount,
                                   b.CashDiscPercentAmt,
                                   b.LineSchemePercent,
                                   b.LineSchemeAmount,
                                   b.ItemTotal,
                                   b.LineDiscountAmountTot,
                                   b.LineSchemeAmountTot,
                                   b.Taxable,
                                   b.TaxTot,
                                   b.LineTotal,
                                   b.SellinPriceOnLc,
                                   b.SellinPriceOnMrp,
                                   b.ItemBaseUnitId,
                                   b.ItemTaxConfId,
                                   b.SalesMargin,
                                   b.MarginOnMrp,
                                   b.OuterPerCase,
                                   b.NosPerOuter,
                                   b.MaintainBatch,
                                   b.MaintainPartNo,
                                   b.MrpTax,
                                   b.MrpInclOfTax,
                                   b.OrdSeries,
                                   b.OrdVno,
                                   b.OrdFinYear,
                                   b.OrderMrp,
                                   b.OrderQty,
                                   b.OrderRate,
                                   b.OuterRate,
                                   b.CaseRate,
                                   b.BaseUnitRate,
                                   b.BaseUnitQty,
                                   b.OuterQty,
                                   b.CaseQty,
                                   b.TaxableInclusiveOfScheme,
                                   b.StockException,
                                   b.CostException,
                                   b.LandingCost,
                                   b.FQty,
                                   b.RplQty,
                                   b.PriceListId,
                                   b.SchemeId
                               }
                );
            dt = Util.ToDataTable(ItemDetData.ToList());
            return dt;
        } /*DataTable returned will be used to store the items*/
        /// <summary>
        /// Unlike AccountTotalsCalc, this keeps every tax row, including rows that are not
        /// displayed, so the saved tax detail is complete per line.
        /// </summary>
        private DataTable GetItemTaxDet()
        {
            DataTable dt = new DataTable();
            DataTable Dat = new SalesItemsViewModel().TaxConf.Clone();
            foreach (SalesItemsViewModel p in SalesItems)
            {
                Dat.Merge(p.TaxConf);
            }
            var query = (from DataRow b in Dat.AsEnumerable()
                         select new
                         {
                             TaxComponentSlNo = b.Field<Int32>("TaxComponentSlNo"),
                             ItemId = b.Field<Int32>("ItemId"),
                             ItemSlno = b.Field<Int32>("ItemSlno"),
                             TaxComponentId = b.Field<Int32>("TaxComponentId"),
                             TaxComponentName = b.Field<String>("TaxComponentName"),
                             TaxComponentHashString = b.Field<String>("TaxComponentHashString"),
                             AssesableValueFormula = b.Field<String>("AssesableValueFormula"),
                             AssesablePercentage = b.Field<Decimal>("AssesablePercentage"),
                             ComponentPercentage = b.Field<Decimal>("ComponentPercentage"),
                             AssesableAmount = b.Field<Decimal>("AssesableAmount"),
                             ComputedAmount = b.Field<Decimal>("ComputedAmount"),
                             IsBaseTax = b.Field<Boolean>("IsBaseTax"),
                             IsTax = b.Field<Boolean>("IsTax"),
                             IsLedger = b.Field<Boolean>("IsLedger"),
                             IsDisplayed = b.Field<Boolean>("IsDisplayed"),
                             LedgerId = b.Field<Int32>("LedgerId")
                         });
            dt = Util.ToDataTable(query.ToList());
            return dt;
        } /*DataTable returned will be used to store the Item wise Tax Details*/
        #endregion Get Data Methods

        /// <summary>
        /// Serial numbers follow the collection order. For example, removing the second of three
        /// lines leaves 1 and 3, which become 1 and 2.
        /// </summary>
        private void ReCalculateSlno()
        {
            int Slnoval = 1;
            foreach (SalesItemsViewModel ItemRow in SalesItems)
            {
                ItemRow.Slno = Slnoval;
                Slnoval += 1;
            }
        }

        #region Item Child (Items Grid) Events
        /// <summary>
        /// Records the last focused item-grid column each time a key is handled.
        /// </summary>
        private int ItemGridCurCol = 0;
        /// <summary>
        /// These totals are written by AccountTotalsCalc and copied into the save payload;
        /// ReFreshScreen resets them to zero.
        /// </summary>
        private double ItemTotal = 0, TaxAbleAmt = 0, SalesAccountVal = 0, TaxTotal = 0, LineDiscountTotalAmt = 0, LineSchemeTotalAmt = 0;
        /// <summary>
        /// Billing address id from the additional-info dialog; 0 means no separate address.
        /// </summary>
        private int BillingAddId = 0;
        /// <summary>
        /// Drives item entry by column. Column 1 takes a barcode or item-name search, column 2
        /// picks the rate for the MRP, column 4 applies schemes, and columns 5 to 11 are optional
        /// inputs switched on by company settings. F3 shows MRP-wise stock, Escape hides the lookup
        /// list, and the arrow keys move between the grid and the list.
        /// </summary>
        private void KeyPressItemDetDataGrid(object sender, KeyEventArgs e)
        {
            string SearchString = string.Empty;
            int ColumnIndex = 0;
            int RowIndex = 0;
            // A key with no selected cell is ignored.
            if (ItemsGrid.SelectedCells.Count == 0)
                return;
            // The handler works from the first selected cell; its row index plus the focused
            // column locate the active cell.
            DataGridCell cell1 = Dg.GetCell(ItemsGrid.SelectedCells[0]);
            ColumnIndex = Dg.GetFocusCell(sender, e);
            ItemGridCurCol = ColumnIndex;
            RowIndex = Dg.GetRowIndex(cell1);
            DataGridCell ActiveCell = Dg.GetCell(RowIndex, ColumnIndex, ItemsGrid);
            // While the cell is in edit, its TextBox text is the search or barcode string used
            // below.
            if (ActiveCell.Content is TextBox)
            {
                SearchString = ((TextBox)ActiveCell.Content).Text;
            }
            if (e.Key == Key.Return)
            {
                // Enter in column 1 without lookup mode treats numeric text as a barcode. On the
                // blank new row, once lines exist, it leaves the grid for the ledger grid or the
                // narration box.
                if (ColumnIndex == 1)
                {
                    if (ItemLookUp == false)
                    {
                        Int64 EanCode = 0;
                        if (ItemsGrid.SelectedItem.ToString() != "{NewItemPlaceholder}")
                        {
                            SalesItemsViewModel HItem = (SalesItemsViewModel)ItemsGrid.SelectedItem;
                            // Only text that parses as a 64-bit integer is treated as an EAN code;
                            // other text falls through, and Enter is still swallowed.
                            if (Int64.TryParse(HItem.ItemName, out EanCode))
                            {
                                DataTable DtMrp = new DataTable();
                                EanCode = Convert.ToInt64(HItem.ItemName);
                                ItemIdMrp IrMrp;
                                DataTable ValuesDT = new DataTable();
                                IrMrp.Mrp = 0; IrMrp.ItemId = 0; 
                                DtMrp = GetData.GetItemMrpListFromEAN(EanCode);
                                // No matching MRP shows "Invalid Code". One match is used
                                // directly. Several matches open the MRP picker.
                                if (DtMrp.Rows.Count > 0)
                                {
                                    if (DtMrp.Rows.Count == 1)
                                    {
                                        foreach (DataRow drMrp in DtMrp.Rows)
                                        {
                                            IrMrp.Mrp = Convert.ToDouble(drMrp["Mrp"].ToString());
                                            IrMrp.ItemId = Convert.ToInt32(drMrp["ItemId"].ToString());
                                        }
                                        ValuesDT = GetData.GetSalableItemDETFromItemIdNdMrp(IrMrp,
                                            Convert.ToInt32(txtPriceList.Tag.ToString()), Convert.ToInt32(txtCustomer.Tag.ToString()));
                                    }
                                    else if (DtMrp.Rows.Count > 1)
                                    {
                                        // IsEditingRow is cleared and the row committed before the
                                        // modal picker, so RowEditEnding lets the commit through;
                                        // it is set again once the item values are fetched.
                                        IsEditingRow = false;
                                        ItemsGrid.CommitEdit(DataGridEditingUnit.Row, true);
                                        IrMrp = DlgMrpSelect.ShowHandlerDialog("MRP List", DtMrp);
                                        ValuesDT = GetData.GetSalableItemDETFromItemIdNdMrp(IrMrp,
                                            Convert.ToInt32(txtPriceList.Tag.ToString()), Convert.ToInt32(txtCustomer.Tag.ToString()));
                                        IsEditingRow = true;
                                    }
                                    // The selected row is filled from the result and focus moves
                                    // to column 4 of the same row.
                                    AddItemToGrid(ValuesDT);
                                    DataGridCell cell = Dg.GetCell(RowIndex, 4, ItemsGrid);
                                    cell.IsSelected = true;
                                    cell.Focus();
                                }
                                else
                                {
                                    MessageBox.Show("Invalid Code");
                                }
                                
                            }
                            e.Handled = true;
                        }
                        else
                        {

                            // Enter on the blank new row, once lines exist, goes to the first
                            // ledger row's amount column, or to the narration box when there are
                            // no account heads.
                            if (SalesItems.Count() != 0)
                            {
                                e.Handled = true;
                                if (AccTotals.DefaultView.Count != 0)
                                {
                                    LedgerDisplayGrid.Focus();
                                    LedgerDisplayGrid.CurrentCell = new DataGridCellInfo(LedgerDisplayGrid.Items[0], LedgerDisplayGrid.Columns[2]);
                                    DataGridCell cell = Dg.GetCell(0, 2, LedgerDisplayGrid);
                                    cell.IsSelected = true;
                                    cell.Focus();
                                }
                                else
                                {
                                    txtNarration.Focus();
                                }
                                return;
                            }
                        }
                    }
                    else
                    {
                        // In lookup mode the item is picked from the lookup list, so Enter here
                        // only moves on: to the ledger grid or narration when lines exist,
                        // otherwise to column 2 of this row.
                        if (SalesItems.Count() != 0)
                        {
                            if (AccTotals.DefaultView.Count != 0)
                            {
                                e.Handled = true;
                                LedgerDisplayGrid.Focus();
                                LedgerDisplayGrid.CurrentCell = new DataGridCellInfo(LedgerDisplayGrid.Items[0], LedgerDisplayGrid.Columns[2]);
                                DataGridCell cell = Dg.GetCell(0, 2, LedgerDisplayGrid);
                                cell.IsSelected = true;
                                cell.Focus();
                                return;
                            }
                            else
                            {
                                txtNarration.Focus();
                                return;
                            }
                        }
                        else
                        {
                            e.Handled = true;
                            DataGridCell cell = Dg.GetCell(RowIndex, 2, ItemsGrid);
                            cell.IsSelected = true;
                            cell.Focus();
                            return;
                        }
                    }
                }
                else if (ColumnIndex == 2)
                {
                    // The rate comes from GetMrpWiseSelRate for the item, MRP, price list, unit
                    // and customer. With COMPUTETAXABLERATEFROMMRP on, the line keeps its current
                    // input rate; otherwise the list's DisplayRate is used. The cost is always
                    // refreshed from the lookup.
                    e.Handled = true;
                    SalesItemsViewModel HItem = (SalesItemsViewModel)ItemsGrid.SelectedItem;
                    DataRow DataRow = GetData.GetMrpWiseSelRate(HItem.ItemId, HItem.MRP,
                        Convert.ToInt32(txtPriceList.Tag.ToString()), HItem.Unit,
                        Convert.ToInt32(txtCustomer.Tag.ToString()));

                    double SelRate = 0;
                    if(HorizonMainClass.CompanyConfig.COMPUTETAXABLERATEFROMMRP)
                    {
                        SelRate = HItem.InputRate;
                    }
                    else
                    {
                        SelRate = Convert.ToDouble(DataRow["DisplayRate"].ToString());
                    }
                    HItem.Cost = Convert.ToDouble(DataRow["Cost"].ToString());
                    HItem.InputRate = SelRate;
                    if (HItem.Unit == "OUTER")
                    {
                        // Rates are spread to a single base unit. Example: 120 per outer with 12
                        // per outer gives 10; per case with 12 per outer and 10 outers per case,
                        // 1200 gives 10.
                        HItem.BaseUnitRate = SelRate / HItem.NosPerOuter;
                    }
                    else if (HItem.Unit == "CASES")
                    {
                        HItem.BaseUnitRate = SelRate / (HItem.NosPerOuter * HItem.OuterPerCase);
                    }
                    else
                    {
                        HItem.BaseUnitRate = SelRate;
                    }
                    AccountTotalsCalc();
                    DataGridCell cell = Dg.GetCell(RowIndex, ColumnIndex + 1, ItemsGrid);
                    cell.IsSelected = true;
                    cell.Focus();
                }
                else if (ColumnIndex >= 3 && ColumnIndex < 5)
                {
                    // Enter in column 4 runs the scheme check, which recalculates and moves to
                    // column 5. Enter in column 3 recalculates and moves to column 4.
                    e.Handled = true;
                    SalesItemsViewModel HItem = (SalesItemsViewModel)ItemsGrid.SelectedItem;
                    if (ColumnIndex == 4)
                    {
                        ApplyScheme(Convert.ToDateTime(DtpEntryDate.SelectedDate), HItem, RowIndex);

                    }
                    else
                    {
                        HItem.CalculateValues();
                        AccountTotalsCalc();
                        DataGridCell cell = Dg.GetCell(RowIndex, ColumnIndex + 1, ItemsGrid);
                        cell.IsSelected = true;
                        cell.Focus();
                    }
                }
                else if (ColumnIndex >= 5 && ColumnIndex <= 11)
                {
                    // Moves to the next optional column whose company flag is on. For example, at
                    // column 5 with discount percent off and discount amount on, it goes to 7.
                    // When nothing enabled lies ahead, the row is finished: at column 9 with free
                    // and replacement off, the row is validated.
                    int GoToIndex = 0;
                    bool IsMovingToNewField = true;
                    if (ColumnIndex < 6 && HorizonMainClass.CompanyConfig.INPUTDISCPERINBILLING)
                    {
                        GoToIndex = 6; IsMovingToNewField = false;
                    }
                    else if (ColumnIndex < 7 && HorizonMainClass.CompanyConfig.INPUTDISCAMTINBILLING)
                    {
                        GoToIndex = 7; IsMovingToNewField = false;
                    }
                    else if (ColumnIndex < 8 && HorizonMainClass.CompanyConfig.INPUTSCHEMEPERINBILLING)
                    {
                        GoToIndex = 8; IsMovingToNewField = false;
                    }
                    else if (ColumnIndex < 9 && HorizonMainClass.CompanyConfig.INPUTSCHEMEAMTINBILLING)
                    {
                        GoToIndex = 9; IsMovingToNewField = false;
                    }
                    else if (ColumnIndex < 10 && HorizonMainClass.CompanyConfig.INPUTFREEINBILLING)
                    {
                        GoToIndex = 10; IsMovingToNewField = false;
                    }
                    else if (ColumnIndex < 11 && HorizonMainClass.CompanyConfig.INPUTREPLACEMENTINBILLING)
                    {
                        GoToIndex = 11; IsMovingToNewField = false;
                    }
                    if (IsMovingToNewField == true)
                    {
                        SalesItemsViewModel HItem = (SalesItemsViewModel)ItemsGrid.SelectedItem;
                        if (HItem.ItemId != 0)
                        {

                            // A row with no total quantity swallows Enter, and focus stays where
                            // it is.
                            if (HItem.Qty + HItem.FQty + HItem.RplQty > 0)
                            {
                                // A valid row clears its exception flags, ends the row edit and
                                // returns to column 1, ready for the next item.
                                if (ValidateStock(HItem) == true && ValidateCost(HItem) == true)
                                {
                                    HItem.CalculateValues();
                                    HItem.StockException = false;
                                    HItem.CostException = false;
                                    IsEditingRow = false;
                                    AccountTotalsCalc();
                                    DataGridCell cell = Dg.GetCell(RowIndex, 1, ItemsGrid);
                                    cell.IsSelected = true;
                                    cell.Focus();
                                }
                                else
                                {
                                    // Stock is tested before cost, so a row failing both is marked
                                    // only as a stock exception; focus returns to column 4 to
                                    // correct the quantity.
                                    if (ValidateStock(HItem) == false)
                                    {
                                        DlgMessage.ShowHandlerDialog("Insuficient Stock");
                                        HItem.StockException = true;
                                    }
                                    else if (ValidateCost(HItem) == false)
                                    {
                                        DlgMessage.ShowHandlerDialog("NetValue Less Than Cost");
                                        HItem.CostException = true;
                                    }
                                    e.Handled = true;
                                    AccountTotalsCalc();
                                    DataGridCell cell = Dg.GetCell(RowIndex, 4, ItemsGrid);
                                    cell.IsSelected = true;
                                    cell.Focus();
                                }
                            }
                            else
                            {
                                e.Handled = true;
                            }
                        }
                        else
                        {
                            // A row with no item swallows Enter and stays put.
                            e.Handled = true;
                            return;
                        }
                    }
                    else
                    {
                        // While more optional columns follow, the row is recalculated and the
                        // totals refreshed before focus moves on.
                        e.Handled = true;
                        ((SalesItemsViewModel)ItemsGrid.SelectedItem).CalculateValues();
                        AccountTotalsCalc();
                        DataGridCell cell = Dg.GetCell(RowIndex, GoToIndex, ItemsGrid);
                        cell.IsSelected = true;
                        cell.Focus();
                    }
                }
                else if (ColumnIndex == 11) //Last in Grid (Replacement Qty)
                {
                    SalesItemsViewModel HItem = (SalesItemsViewModel)ItemsGrid.SelectedItem;
                    if (HItem.ItemId != 0)
                    {
                        if (HItem.Qty + HItem.FQty + HItem.RplQty > 0)
                        {
                            if (ValidateStock(HItem) == true && ValidateCost(HItem) == true)
                            {
                                HItem.CalculateValues();
                                HItem.StockException = false;
                                HItem.CostException = false;
                                IsEditingRow = false;
                                AccountTotalsCalc();
                                DataGridCell cell = Dg.GetCell(RowIndex, 1, ItemsGrid);
                                cell.IsSelected = true;
                                cell.Focus();
                            }
                            else
                            {
                                if (ValidateStock(HItem) == false)
                                {
                                    DlgMessage.ShowHandlerDialog("Insuficient Stock");
                                    HItem.StockException = true;
                                }
                                else if (ValidateCost(HItem) == false)
                                {
                                    DlgMessage.ShowHandlerDialog("NetValue Less Than Cost");
                                    HItem.CostException = true;
                                }
                                e.Handled = true;
                                AccountTotalsCalc();
                                DataGridCell cell = Dg.GetCell(RowIndex, 4, ItemsGrid);
                                cell.IsSelected = true;
                                cell.Focus();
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
            }
            else if (e.Key == Key.F3)
            {
                DataTable Dat = new DataTable();
                if (ItemsGrid.SelectedItem != null)
                {
                    SalesItemsViewModel HItem = (SalesItemsViewModel)ItemsGrid.SelectedItem;
                    Dat = GetData.GetMrpWiseStock(HItem.ItemId);
                    if (Dat.Rows.Count > 1)
                    {
                        this.mrpWiseStkNotifications.AddNotification(new Notification
                        {
                            Title = "MRP Wise Stock",
                            ImageUrl = "pack://application:,,,/Resources/notification-icon.png",
                            Message = "",
                            NDataTbl = Dat
                        });
                    }
                }
            }
            else if (e.Key == Key.Escape)
            {
                // Escape in column 1 only hides the lookup list; the cell edit continues.
                if (ColumnIndex == 1)
                {
                    if (ItemsChildDisplayGrid.Visibility != System.Windows.Visibility.Hidden)
                    {
                        ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Hidden;
                    }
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
                // Down in column 1 moves into the first row of the lookup list, but only when it
                // is visible and the last filter matched something.
                if (ColumnIndex == 1)
                {
                    if (ItemsChildDisplayGrid.Visibility == System.Windows.Visibility.Visible)
                    {
                        if (i > 0)
                        {
                            e.Handled = true;
                            ItemsChildDisplayGrid.Focus();
                            ItemsChildDisplayGrid.CurrentCell = new DataGridCellInfo
                                (ItemsChildDisplayGrid.Items[0], ItemsChildDisplayGrid.Columns[0]);
                        }
                    }
                }
                return;
            }
            else if (ColumnIndex == 1)
            {
                // With barcode scanning on, text that is not all numeric after Util.Listname opens
                // the lookup list, while numeric text hides it and is left for the barcode path.
                // With scanning off, a letter or digit key opens the list.
                if (HorizonMainClass.CompanyConfig.DISABLEBARCODESCANNINGINSALES == false)
                {
                    if (Util.AreAllValidNumericChars(Util.Listname(SearchString.Trim())) == false)
                    {
                        ItemLookUp = true;
                        DataView DV = Dt.DefaultView;
                        ((IBindingListView)DV).RemoveFilter();
                        if (DV.Count == 0)
                        {
                            Dt = ItemList();
                            ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView; 
                        }
                        ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        ItemLookUp = false;
                        ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Hidden;
                    }
                }
                else
                {
                    if (Char.IsLetterOrDigit((char)e.Key) == true)
                    {
                        ItemLookUp = true;
                        DataView DV = Dt.DefaultView;
                        ((IBindingListView)DV).RemoveFilter();
                        if (DV.Count == 0)
                        {
                            Dt = ItemList();
                            ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
                        }
                        ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Visible;
                    }
                }
                // F5 toggles lookup mode by hand, reloading the item list when it turns on.
                if (e.Key == Key.F5)
                {
                    ItemLookUp = !ItemLookUp;
                    if (ItemLookUp == true)
                    {
                        Dt = ItemList();
                        ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
                        ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Hidden;
                    }
                }
                // Fuzzy search matches ListName anywhere; otherwise ListName must start with the
                // text. ItemCode and Discription always match by prefix. For example, "ab" with
                // fuzzy search gives ListName like '%ab%'. Quotes are doubled for ListName, and
                // the other fields pass through EscapeLike.
                if (ItemsChildDisplayGrid.Visibility == Visibility.Visible)
                {
                    IBindingListView DV = (Dt.DefaultView);
                    if (HorizonMainClass.CompanyConfig.DISABLEFUZZYSEARCH == false)
                    {
                        DV.Filter =
                            "ListName like '%" + Util.Listname(SearchString.Trim()).Replace("'", "''") + "%'" +
                            " Or ItemCode Like '" + WindowControlFlow.EscapeLike(SearchString.Trim()) + "%'" +
                            " Or Discription Like '" + WindowControlFlow.EscapeLike(SearchString.Trim()) + "%'";
                    }
                    else
                    {
                        DV.Filter =
                            "ListName like '" + Util.Listname(SearchString.Trim()).Replace("'", "''") + "%'" +
                            " Or ItemCode Like '" + WindowControlFlow.EscapeLike(SearchString.Trim()) + "%'" +
                            " Or Discription Like '" + WindowControlFlow.EscapeLike(SearchString.Trim()) + "%'";
                    }
                    i = DV.Count;
                }
            }
            else if (e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up)
            {
                ItemsGrid.BeginEdit();
            }
        }
        /// <summary>
        /// Fills the selected grid row from each result row, so with several rows the last one
        /// wins. The serial number is only provisional, because cmdSave_Click renumbers the lines.
        /// The totals are recomputed after each row.
        /// </summary>
        private void AddItemToGrid(DataTable ChildItemDet)
        {
            foreach (DataRow AddDr in ChildItemDet.Rows)
            {
                SalesItemsViewModel AddDat = (SalesItemsViewModel)ItemsGrid.SelectedItem;
                AddDat.Slno = SalesItems.Count;
                AddDat.ItemName = AddDr["ItemName"].ToString().Trim();
                AddDat.ItemId = Convert.ToInt32(AddDr["ItemId"].ToString());
                AddDat.ItemBaseUnitId = (int)AddDr["UnitId"];
                AddDat.ItemBaseUnitName = (string)AddDr["UnitName"];
                AddDat._InputUnitList.Add((string)AddDr["UnitName"]);
                AddDat._InputUnitList.Add("OUTER");
                AddDat._InputUnitList.Add("CASES");
                AddDat.Unit = (string)AddDr["LastSInputUnit"];
                AddDat.MRP = Convert.ToDouble(AddDr["Mrp"]);
                AddDat.TaxPer = Convert.ToDouble(AddDr["TaxPer"]);
                // With COMPUTETAXABLERATEFROMMRP on, the input rate is the MRP net of tax;
                // otherwise it is the selling rate.
                if (HorizonMainClass.CompanyConfig.COMPUTETAXABLERATEFROMMRP)
                {
                    AddDat.InputRate = Convert.ToDouble(AddDr["MrpExclOfTax"]);
                }
                else
                {
                    AddDat.InputRate = Convert.ToDouble(AddDr["SelRate"]);
                }
                AddDat.ItemTaxConfId = (int)AddDr["TaxConfId"];
                AddDat.SalesMargin = Convert.ToDouble(AddDr["SalesMargin"]);
                AddDat.MarginOnMrp = Convert.ToDouble(AddDr["MarginOnMrp"]);
                AddDat.OuterPerCase = (int)AddDr["OuterPerCase"];
                AddDat.NosPerOuter = (int)AddDr["NosPerOuter"];
                AddDat.MaintainBatch = (bool)AddDr["MaintainBatch"];
                AddDat.MaintainPartNo = (bool)AddDr["MaintainPartNo"];
                AddDat.MrpTax = (bool)AddDr["MrpTax"];
                AddDat.MrpInclOfTax = (bool)AddDr["MrpIncTax"];
                AddDat.TaxableInclusiveOfScheme = (bool)AddDr["TaxableInclusiveOfScheme"];
                // Tax setup is read for this customer, item and tax configuration with transaction
                // type "S".
                AddDat.TaxConf = GetTaxConf(Convert.ToInt32(txtCustomer.Tag.ToString()), AddDat.ItemId, AddDat.ItemTaxConfId, "S");
                AddDat.BaseUnitRate = Convert.ToDouble(AddDr["DefaultSelRate"]);
                AddDat.LineDiscountAmount = Convert.ToDouble(AddDr["DiscountAmt"]);
                AddDat.LineDiscountPercent = Convert.ToDouble(AddDr["DiscountPer"]);
                AddDat.AllowDecimalQty = (bool)AddDr["AllowDecimal"];
                AddDat.OrdSeries = string.Empty;
                AddDat.Stock = Convert.ToDouble(AddDr["StockBalance"]);
                AddDat.Cost = Convert.ToDouble(AddDr["Cost"]);
                AddDat.Discription= AddDr["Discription"].ToString().Trim();
                AccountTotalsCalc();
            }
        }
        /// <summary>
        /// Quantity in base units plus free and replacement quantity must not exceed the stock. For
        /// example, stock 10 with base quantity 8, free 2 and replacement 1 gives 11, which fails.
        /// </summary>
        private bool ValidateStock(SalesItemsViewModel AddDat)
        {
            bool IsStockOK = true;
            if (HorizonMainClass.CompanyConfig.AllowMinusStock == false && HorizonMainClass.UserSplRights.OverRideStockCheckInSales == false)
            {
                if ((AddDat.BaseUnitQty + AddDat.FQty + AddDat.RplQty) > AddDat.Stock)
                {
                    IsStockOK = false;
                }
            }
            return IsStockOK;
        }
        /// <summary>
        /// Net value per base unit, (Taxable + TaxTot) / BaseUnitQty, must not fall below cost. For
        /// example, 90 + 10 over 10 units is 10, which fails against a cost of 11. A zero base
        /// quantity divides to infinity or NaN; neither compares below Cost, so such lines pass.
        /// </summary>
        private bool ValidateCost(SalesItemsViewModel AddDat)
        {
            bool IsCostOK = true;
            if (HorizonMainClass.UserSplRights.OverRideCostCheckInSales == false)
            {
                if ((AddDat.Taxable + AddDat.TaxTot) / AddDat.BaseUnitQty < AddDat.Cost)
                {
                    IsCostOK = false;
                }
            }
            return IsCostOK;
        }
        /// <summary>
        /// Used when picking from the lookup list: a stock balance of zero or less blocks the pick
        /// unless minus stock is allowed or overridden.
        /// </summary>
        private bool AllowNegetiveStockBilling(double CurrentStock)
        {
            bool IsStockOK = true;
            if (HorizonMainClass.CompanyConfig.AllowMinusStock == false && HorizonMainClass.UserSplRights.OverRideStockCheckInSales == false)
            {
                if (CurrentStock <= 0)
                {
                    IsStockOK = false;
                }
            }
            return IsStockOK;
        }
        #endregion Item Child (Items Grid) Events
        #region User Control Events

        /// <summary>
        /// When the grid gains focus with nothing selected at row 0, column 0, the first row is
        /// selected and focus goes to its item-name cell. Nothing happens if the row container has
        /// not been generated yet.
        /// </summary>
        private void ItemsGrid_GotFocus_1(object sender, RoutedEventArgs e)
        {
            int ColumnIndex = 0;
            int RowIndex = 0;
            ColumnIndex = Dg.GetFocusColIndex(sender, e);
            RowIndex = Dg.GetFocusRowIndex(sender, e);
            if (ItemsGrid.SelectedItem == null && ColumnIndex == 0 && RowIndex == 0)
            {
                DataGridRow dr = ItemsGrid.ItemContainerGenerator.ContainerFromItem(ItemsGrid.Items[0]) as DataGridRow;
                if (dr != null)
                {
                    dr.IsSelected = true;
                    DataGridCell cell = Dg.GetCell(0, 1, ItemsGrid);
                    cell.IsSelected = true;
                    cell.Focus();
                }
            }
        }
        /// <summary>
        /// Starting an item-name edit claims the row. While it is claimed, item-name edits on other
        /// rows are cancelled. With barcode scanning on, the item list is reloaded and shown as the
        /// edit starts. Editing any other column releases the claim.
        /// </summary>
        private void ItemsGrid_BeginningEdit_1(object sender, DataGridBeginningEditEventArgs e)
        {
            int colindex = Dg.FindColIndex(e.Column);
            int rowindex = Dg.FindRowIndex(e.Row);
            if (colindex == 1)
            {
                if (IsEditingRow == false)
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
                if (HorizonMainClass.CompanyConfig.DISABLEBARCODESCANNINGINSALES == false)
                {
                    ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Visible;
                    Dt = ItemList();
                    ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
                }
            }
            else
            {
                IsEditingRow = false;
            }
        }
        /// <summary>
        /// A cancelled edit releases the row. A commit is refused while IsEditingRow is set, which
        /// keeps the row in edit until the code clears the flag.
        /// </summary>
        private void ItemsGrid_RowEditEnding_1(object sender, DataGridRowEditEndingEventArgs e)
        {
            int ColIndex = Dg.FindRowIndex(e.Row);
            if (e.EditAction == DataGridEditAction.Cancel)
            {
                this.IsEditingRow = false;
                return;
            }
            else if (e.EditAction == DataGridEditAction.Commit)
            {
                if (IsEditingRow == true)
                {
                    e.Cancel = true;
                }
            }
        }
        #endregion User Control Events
        #region Data Grid

        #region Methods
        /// <summary>
        /// Sets widths for the first three columns and collapses columns 3 to 16, so the grid must
        /// have at least 17 columns.
        /// </summary>
        public void FormatDisplayGrid(DataGrid DisplayGrid)
        {
            DisplayGrid.Columns[0].Width = 370;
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
        #endregion Methods
        #region Events
        /// <summary>
        /// Enter picks the highlighted item into the row being edited, after the stock gate. Back
        /// and Escape hide the list and return focus to that row's item-name cell.
        /// </summary>
        private void DisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            int RowIndex = 0;
            DataTable HistDt = new DataTable();
            DataTable MrpStockDt = new DataTable();
            if (e.Key == Key.Return)
            {
                DataRowView dv = ItemsChildDisplayGrid.CurrentCell.Item as DataRowView;
                if (dv != null)
                {
                    int ItemId = 0;
                    ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Hidden;
                    RowIndex = Dg.FindRowIndex(_currentEditingRow);
                    if (AllowNegetiveStockBilling(Convert.ToDouble(dv.Row["StockBalance"].ToString())) == true)
                    {
                        DataGridCell cell = new DataGridCell();
                        // Focus moves to the MRP column when MRP input is enabled, and to column 4
                        // otherwise; this happens before the row is filled.
                        if (HorizonMainClass.CompanyConfig.INPUTMRPINBILLING == true)
                        {
                            cell = Dg.GetCell(RowIndex, 2, ItemsGrid);
                        }
                        else
                        {
                            cell = Dg.GetCell(RowIndex, 4, ItemsGrid);
                        }
                        cell.IsSelected = true;
                        cell.Focus();
                        ItemId = Convert.ToInt32(dv.Row["ItemId"].ToString());
                        // A duplicate item only raises a warning; the item is still added.
                        if(ChkForDuplicateItem(ItemId)==true)
                        {
                            System.Windows.MessageBox.Show("Duplicate Item");
                        }
                        DataTable Data = new DataTable();
                        Data.Clear();
                        DataTable dt = GetData.GetMastDataForViewEdit("SalesItemAdd", ItemId,
                            Convert.ToInt32(txtPriceList.Tag.ToString()), Convert.ToInt32(txtCustomer.Tag.ToString()),
                            Convert.ToInt32(txtGodown.Tag.ToString()));
                        // Renumbering runs before the new line takes SalesItems.Count as its
                        // serial number.
                        ReCalculateSlno();
                        // Billing history is fetched for any ledger other than 24, and shown only
                        // when it returns rows.
                        if(Convert.ToInt32(txtCustomer.Tag.ToString()) != 24)
                        {
                            HistDt = GetData.GetItemBillingHistory(Convert.ToInt32(txtCustomer.Tag.ToString()), ItemId);
                            if (HistDt.Rows.Count > 0)
                            {
                                this.growlNotifications.AddNotification(new Notification
                                {
                                    Title = "BILLING HISTORY",
                                    ImageUrl = "pack://application:,,,/Resources/notification-icon.png",
                                    Message = "",
                                    NDataTbl = HistDt
                                });
                            }
                        }
                        // MRP-wise stock is shown on every pick, unlike F3, which needs more than
                        // one row.
                        MrpStockDt = GetData.GetMrpWiseStock(ItemId);
                        this.mrpWiseStkNotifications.AddNotification(new Notification
                        {
                            Title = "MRP Wise Stock",
                            ImageUrl = "pack://application:,,,/Resources/notification-icon.png",
                            Message = "",
                            NDataTbl=MrpStockDt
                        });
                        foreach (DataRow AddDr in dt.Rows)
                        {
                            SalesItemsViewModel AddDat = (SalesItemsViewModel)ItemsGrid.SelectedItem;
                            AddDat.Slno = SalesItems.Count;
                            AddDat.ItemName = AddDr["ItemName"].ToString().Trim();
                            AddDat.ItemId = Convert.ToInt32(AddDr["ItemId"].ToString());
                            AddDat.ItemBaseUnitId = (int)AddDr["UnitId"];
                            AddDat.ItemBaseUnitName = (string)AddDr["UnitName"];
                            AddDat._InputUnitList.Add((string)AddDr["UnitName"]);
                            AddDat._InputUnitList.Add("OUTER");
                            AddDat._InputUnitList.Add("CASES");
                            AddDat.Unit = (string)AddDr["LastSInputUnit"];
                            AddDat.MRP = Convert.ToDouble(AddDr["Mrp"]);
                            AddDat.TaxPer = Convert.ToDouble(AddDr["TaxPer"]);
                            if (HorizonMainClass.CompanyConfig.COMPUTETAXABLERATEFROMMRP)
                            {
                                AddDat.InputRate = Convert.ToDouble(AddDr["MrpExclOfTax"]);
                            }
                            else
                            {
                                AddDat.InputRate = Convert.ToDouble(AddDr["SelRate"]);
                            }
                            AddDat.ItemTaxConfId = (int)AddDr["TaxConfId"];
                            AddDat.SalesMargin = Convert.ToDouble(AddDr["SalesMargin"]);
                            AddDat.MarginOnMrp = Convert.ToDouble(AddDr["MarginOnMrp"]);
                            AddDat.OuterPerCase = (int)AddDr["OuterPerCase"];
                            AddDat.NosPerOuter = (int)AddDr["NosPerOuter"];
                            AddDat.MaintainBatch = (bool)AddDr["MaintainBatch"];
                            AddDat.MaintainPartNo = (bool)AddDr["MaintainPartNo"];
                            AddDat.MrpTax = (bool)AddDr["MrpTax"];
                            AddDat.MrpInclOfTax = (bool)AddDr["MrpIncTax"];
                            AddDat.TaxableInclusiveOfScheme = (bool)AddDr["TaxableInclusiveOfScheme"];
                            AddDat.TaxConf = GetTaxConf(Convert.ToInt32(txtCustomer.Tag.ToString()), AddDat.ItemId, AddDat.ItemTaxConfId, "S");
                            AddDat.BaseUnitRate = Convert.ToDouble(AddDr["DefaultSelRate"]);
                            AddDat.LineDiscountAmount = Convert.ToDouble(AddDr["DiscountAmt"]);
                            AddDat.LineDiscountPercent = Convert.ToDouble(AddDr["DiscountPer"]);
                            AddDat.AllowDecimalQty = (bool)AddDr["AllowDecimal"];
                            AddDat.OrdSeries = string.Empty;
                            AddDat.Stock = Convert.ToDouble(AddDr["StockBalance"]);
                            AddDat.Cost = Convert.ToDouble(AddDr["Cost"]);
                            AddDat.Discription= AddDr["Discription"].ToString().Trim();
                            // The cell edit is committed and lookup mode is cleared, so a later
                            // Enter in column 1 is handled normally. Unlike AddItemToGrid, the
                            // totals are not recomputed here.
                            ItemsGrid.CommitEdit(DataGridEditingUnit.Cell, true);
                            ItemLookUp = false;
                        }
                    }
                    else
                    {
                        // A blocked pick leaves the row unfilled and returns focus to its
                        // item-name cell.
                        MessageBox.Show("Insufficient Stock");
                        DataGridCell cell = Dg.GetCell(RowIndex, 1, ItemsGrid);
                        cell.IsSelected = true;
                        cell.Focus();
                        return;
                    }
                }
            }
            else if (e.Key == Key.Back)
            {
                ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Hidden;
                RowIndex = Dg.FindRowIndex(_currentEditingRow);
                DataGridCell cell = Dg.GetCell(RowIndex, 1, ItemsGrid);
                cell.IsSelected = true;
                cell.Focus();
            }
            else if (e.Key == Key.Escape)
            {
                ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Hidden;
                RowIndex = Dg.FindRowIndex(_currentEditingRow);
                DataGridCell cell = Dg.GetCell(RowIndex, 1, ItemsGrid);
                cell.IsSelected = true;
                cell.Focus();
                return;
            }
        }
        #endregion Events
        /// <summary>
        /// Returns true when any line already holds the item, including the row currently being
        /// edited if it already has that item.
        /// </summary>
        private bool ChkForDuplicateItem(int ItemId)
        {
            bool IsExists = false;
            var Query = (from b in SalesItems.AsEnumerable()
                         where b.ItemId.Equals(ItemId)
                         select new
                         {
                             b.ItemId
                         });
            if(Query.ToList().Count > 0)
            {
                IsExists = true;
            }
            return IsExists;
        }
        #endregion Data Grid

        #region Filter Data Events
        /// <summary>
        /// For header text boxes: Enter, Back and Down are passed to WindowControlFlow with the
        /// lookup grid, and other keys refilter the grid when the box is bound to it.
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
                    HTextBox TxtBox = (HTextBox)sender;
                    if (TxtBox.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(TxtBox, DisplayGrid, DispGridData, "");
                    }
                }
            }
            catch (Exception EX)
            {
                Util.ErrLogger(EX.Message.ToString(), GetType().FullName.ToString()+":"+MethodBase.GetCurrentMethod().Name,true);
            }
        }
        /// <summary>
        /// A bound box reloads the lookup list for its GridDataName. Customers are limited to the
        /// selected route when ROUTEWISEBILLING is on. An unbound txtVno fetches the next number
        /// and, unless numbering is manual, disables itself and moves to the date.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;
                    HTextBox KeyDwnHandler = (HTextBox)sender;
                    KeyDwnHandler.IsEmpty = false;
                    KeyDwnHandler.SelectAll();
                    if (KeyDwnHandler.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = KeyDwnHandler.GridDataName;
                        if (KeyDwnHandler.GridDataName == "Customer")
                        {
                            if (HorizonMainClass.CompanyConfig.ROUTEWISEBILLING == true)
                            {
                                DispGridData = GetData.GetInv_Name_Id_List(KeyDwnHandler.GridDataName, 0, 0, 0, Convert.ToInt32(txtRoute.Tag));
                            }
                            else
                            {
                                DispGridData = GetData.GetInv_Name_Id_List(KeyDwnHandler.GridDataName, 0, 0, 0, 0);
                            }
                        }
                        else
                        {
                            DispGridData = GetData.GetInv_Name_Id_List(KeyDwnHandler.GridDataName, 0, 0, 0, 0);
                        }
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(KeyDwnHandler, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        DispGridData.Clear();
                        if (KeyDwnHandler.Name == "txtVno")
                        {
                            GetVoucherNo();
                            if (IsManual == false)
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
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString()+":"+MethodBase.GetCurrentMethod().Name,true);
            }
        }

        /// <summary>
        /// Same key flow as the header boxes, but on the search grid, and with the filter built by
        /// GetFilterStr for the selected search mode.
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
                    HTextBox TxtBox = (HTextBox)sender;
                    if (TxtBox.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(TxtBox, SearchDataGrid, DispGridData, GetFilterStr(TxtBox));
                    }
                }
            }
            catch (Exception EX)
            {
                Util.ErrLogger(EX.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Reloads the search list for the chosen date range and mode. A null date becomes
        /// DateTime.MinValue through Convert.ToDateTime. The '/' in the format string is replaced
        /// by the current culture's date separator.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                string SrchFrmDt = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                string SrchToDt = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox KeyDwnHandler = (HTextBox)sender;
                    KeyDwnHandler.IsEmpty = false;
                    KeyDwnHandler.SelectAll();
                    if (KeyDwnHandler.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = KeyDwnHandler.GridDataName;
                        {
                            DispGridData = GetData.GetDeliveryNoteSearchList(SrchFrmDt, SrchToDt,
                                WinCntrl.RadioButtonVal(optLedgerWise), WinCntrl.RadioButtonVal(optGodownWise),
                                WinCntrl.RadioButtonVal(optItemWise));
                        }
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        // Item-wise search shows the item column and hides the godown column;
                        // every other mode shows the godown column.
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
                        WinCntrl.FilterDTableData(KeyDwnHandler, SearchDataGrid, DispGridData, GetFilterStr(KeyDwnHandler));
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }

        }
        /// <summary>
        /// Widens the first search column and collapses columns 1 to 4.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[2].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[3].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[4].Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion Filter Data Events
    /// <summary>
    /// Resets every control to its defaults, clears the lines, totals and order references, reloads
    /// the account heads and the series list, restores the carried-over header values, fetches a
    /// voucher number and reloads the item list. It also sets the Save caption to "Save", so
    /// callers that load a note set "Update" afterwards. Column visibility and read-only states
    /// follow the user's rights.
    /// </summary>
    public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList dd = new GetChildControlsList();
                foreach (Object Htext in dd.GetChildren(MainGrid,5))
                {
                    WinCntrl.ApplyDefaults(Htext);
                }
                foreach (Object Htext in dd.GetChildren(DispatchDet,5))
                {
                    WinCntrl.ApplyDefaults(Htext);
                }
                cmbSeries.IsEnabled = true;
                txtVno.IsEnabled = true;
                PrnFlg = false;
                ItemLookUp = false;
                SalesId = 0;
                SalesItems.Clear();
                // A new collection is created and rebound, so the grid drops any pending edit
                // state of the old one.
                SalesItems = new SalesItemsCollection();
                ItemsGrid.ItemsSource = SalesItems;
                AccTotals = GetData.ScreenAccountHeads("SALES");
                LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                TaxSummaryDisplayGrid.ItemsSource = new DataTable().DefaultView;
                AgnstSeries = string.Empty;
                AgnstVno = 0;
                AgnstFinYear = 0;
                ItemTotal = 0; TaxAbleAmt = 0; SalesAccountVal = 0; TaxTotal = 0; LineDiscountTotalAmt = 0; LineSchemeTotalAmt = 0; BillingAddId = 0;
                AccDetail.Clear();
                AccTotals.Clear();
                // The account heads are cleared and loaded again, and it is this last table that
                // is bound to the ledger grid.
                AccTotals = GetData.ScreenAccountHeads("SALES");
                LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                cmdSave.Content = "Save";
                cmbSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesDeliveryNote", 0, 0, 0, 0).DefaultView;
                // The series and header values are restored first, so GetVoucherNo fetches the
                // number for the restored series.
                LoadTempValues();
                GetVoucherNo();
                txtCustomer.Focus();
                IsEditingRow = false;
                _currentEditingRow = null;
                Dt = ItemList();
                ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
                ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Hidden;
                // The description column is only ever made visible here, and the costing columns
                // only ever hidden, according to settings and rights.
                if(HorizonMainClass.CompanyConfig.DISPLAYDISCRIPTIONINSTOCKREPORTS==true)
                {
                    Discription.Visibility = Visibility.Visible;
                }
                if (HorizonMainClass.UserSplRights.DisplayCostingInSales == false)
                {
                    CostCol.Visibility = Visibility.Hidden;
                    SalesMarginCol.Visibility = Visibility.Hidden;
                    CurrentMarginCol.Visibility = Visibility.Hidden;
                }
                if (HorizonMainClass.UserSplRights.DisableRateEditingInSales == true)
                {
                    Rate.IsReadOnly = true;
                }
                else
                {
                    Rate.IsReadOnly = false;
                }
                if (HorizonMainClass.UserSplRights.DisableDiscountEditingInSales == true)
                {
                    DiscPer.IsReadOnly = true;
                }
                else
                {
                    DiscPer.IsReadOnly = false;
                }
                if (HorizonMainClass.UserSplRights.DisableDiscountEditingInSales == true)
                {
                    DiscAmt.IsReadOnly = true;
                }
                else
                {
                    DiscAmt.IsReadOnly = false;
                }
                if (HorizonMainClass.UserSplRights.DisableSchemeEditingInSales == true)
                {
                    SchPer.IsReadOnly = true;
                }
                else
                {
                    SchPer.IsReadOnly = false;
                }
                if (HorizonMainClass.UserSplRights.DisableSchemeEditingInSales == true)
                {
                    SchAmt.IsReadOnly = true;
                }
                else
                {
                    SchAmt.IsReadOnly = false;
                }
                this.FlOCustomerSummary.IsOpen = false; this.FlODispatchDet.IsOpen = false; this.FlOPendingOrders.IsOpen = false; this.FlOPrintSettings.IsOpen = false; this.FlOSalesHistory.IsOpen = false; 
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Enter acts on the lookup grid's current content. A customer row goes to SelectCustomer.
        /// A price list row is applied and every line is repriced. Any other content returns an id,
        /// and a nonzero id loads that note for editing. Back returns focus to the source box.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox SourceTxtBox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    int Id = 0;
                    e.Handled = true;
                    if (DisplayGrid.GridContentName == "Customer")
                    {
                        SelectCustomer(SourceTxtBox, (DataRowView)DisplayGrid.CurrentCell.Item);
                    }
                    else if (DisplayGrid.GridContentName == "PriceList")
                    {
                        Id = WinCntrl.DataGridEnterKeyFlowHandler(SourceTxtBox, DisplayGrid);
                        ReCalculatePricelistRate();
                    }
                    else
                    {
                        Id = WinCntrl.DataGridEnterKeyFlowHandler(SourceTxtBox, DisplayGrid);
                        if (Id != 0)
                        {
                            // ReFreshScreen runs first because it resets the caption; the caption
                            // is set to "Update" before LoadScreenData, so GetLedgerInfo keeps the
                            // note's saved price list.
                            ReFreshScreen();
                            cmdSave.Content = "Update";
                            cmbSeries.IsEnabled = false;
                            txtVno.IsEnabled = false;
                            LoadScreenData(Convert.ToInt32(Id),false);
                            DisplayGrid.GridContentName = string.Empty;
                            SourceTxtBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                    }

                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    SourceTxtBox.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(),GetType().FullName.ToString()+":"+MethodBase.GetCurrentMethod().Name,true);
            }
        }
        
        /// <summary>
        /// Fills LedgerInfo from the first result table; with several rows the last one wins.
        /// Address and TIN are always shown. The price list and series follow the customer only
        /// when the caption is not "Update", so a loaded note keeps its own.
        /// </summary>
        private void GetLedgerInfo(long LedgerId)
        {
            DataSet LedgerInfoDs = new DataSet();
            LedgerInfoDs = GetData.GetLedgerIdInfoForSales(LedgerId);
            if (LedgerInfoDs.Tables.Count >= 1)
            {
                foreach (DataRow LedgerInfoRow in LedgerInfoDs.Tables[0].Rows)
                {
                    LedgerInfo.LedgerName = LedgerInfoRow["LedgerName"].ToString().Trim();
                    LedgerInfo.Address = LedgerInfoRow["Add1"].ToString().Trim();
                    LedgerInfo.Tin = LedgerInfoRow["TinNo"].ToString().Trim();
                    LedgerInfo.BillWiseCreditLimit = Convert.ToDouble(LedgerInfoRow["BillWiseCreditLimit"].ToString());
                    LedgerInfo.BillWiseCreditDays = Convert.ToInt32(LedgerInfoRow["BillWiseCreditDays"].ToString());
                    LedgerInfo.OverallCreditLimit = Convert.ToDouble(LedgerInfoRow["OverallCreditLimit"].ToString());
                    LedgerInfo.MaxNoOfPendingBills = Convert.ToInt32(LedgerInfoRow["MaxNoOfPendingBills"].ToString());
                    LedgerInfo.SeriesWiseBlocking = Convert.ToBoolean(LedgerInfoRow["SeriesWiseBlocking"].ToString());
                    LedgerInfo.BalAmt = Convert.ToDouble(LedgerInfoRow["BalAmt"].ToString());
                    LedgerInfo.PriceListId = Convert.ToInt32(LedgerInfoRow["PriceListId"].ToString());
                    LedgerInfo.PriceListName = LedgerInfoRow["PriceListName"].ToString();
                    LedgerInfo.PendingBillCount = Convert.ToInt32(LedgerInfoRow["PendingBillCount"].ToString());
                    LedgerInfo.PendingBillDayCount = Convert.ToInt32(LedgerInfoRow["PendingBillDayCount"].ToString());
                    LedgerInfo.SalesBillSeries = LedgerInfoRow["SalesBillSeries"].ToString();
                    LedgerInfo.PurchaseBillSeries = LedgerInfoRow["PurchaseBillSeries"].ToString();
                }
            }
            if (cmdSave.Content.ToString() != "Update")
            {
                txtPriceList.Text = LedgerInfo.PriceListName;
            }
            if (cmdSave.Content.ToString() != "Update")
            {
                txtPriceList.Tag = LedgerInfo.PriceListId.ToString();
            }
            txtAddress.Text = LedgerInfo.Address;
            txtTin.Text = LedgerInfo.Tin;
            if (cmdSave.Content.ToString() != "Update")
            {
                if (LedgerInfo.SalesBillSeries != "")
                {
                    cmbSeries.SelectedValue = LedgerInfo.SalesBillSeries;
                }
            }
        }
        /// <summary>
        /// Each limit applies only when it is nonzero; the first breach returns false. Bill-wise is
        /// strict (bill &gt; limit), while overall and count use &gt;=. For example, overall 10000
        /// with balance 8000 and bill 2500 gives 10500, which fails. Customer selection passes 0,
        /// so only the existing balance, day count and bill count matter there.
        /// </summary>
        public bool ValidateCreditControl(double BillValue)
        {
            bool CreditChekStatus = true;
            if (HorizonMainClass.UserSplRights.OverRideCreditCheckInSales == false)
            {
                // The bill value is stored in LedgerInfo, which the credit-control dialog
                // receives.
                LedgerInfo.BillAmt = BillValue;
                var BalAmt = LedgerInfo.BalAmt;
                var PendingBillCount = LedgerInfo.PendingBillCount;
                if (cmdSave.Content.ToString() == "Update")
                {
                    // On update the bill being edited is already inside BalAmt and
                    // PendingBillCount, so it is taken out of local copies before the limits are
                    // checked; the stored LedgerInfo keeps the loaded values.
                    BalAmt = BalAmt - BillValue;
                    PendingBillCount = PendingBillCount - 1;
                }
                if (LedgerInfo.BillWiseCreditLimit != 0)
                {
                    if (BillValue > LedgerInfo.BillWiseCreditLimit)
                    {
                        return false;
                    }
                }
                if (LedgerInfo.BillWiseCreditDays != 0)
                {
                    if (LedgerInfo.PendingBillDayCount >= LedgerInfo.BillWiseCreditDays)
                    {
                        return false;
                    }
                }
                if (LedgerInfo.OverallCreditLimit != 0)
                {
                    if ((BalAmt + BillValue) >= LedgerInfo.OverallCreditLimit)
                    {
                        return false;
                    }
                }
                if (LedgerInfo.MaxNoOfPendingBills != 0)
                {
                    if (PendingBillCount >= LedgerInfo.MaxNoOfPendingBills)
                    {
                        return false;
                    }
                }
            }
            return CreditChekStatus;
        }
        /// <summary>
        /// Enter closes the history fly-out, remembers the search dates for the next refresh and
        /// loads the chosen note; Back returns to txtSearch.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox SourceTxtBox = txtSearch;
                if (e.Key == Key.Return)
                {
                    this.FlOSalesHistory.IsOpen = false;
                    TempVal.SrchFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
                    TempVal.SrchToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
                    LoadSalesBill(SearchDataGrid.CurrentCell.Item as DataRowView);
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
                Util.ErrLogger(ex.Message.ToString(),GetType().FullName.ToString()+":"+MethodBase.GetCurrentMethod().Name,true);
            }
        }
        /// <summary>
        /// Clearing discards all unsaved entry, keeps the carried-over header values and puts focus
        /// on the series box.
        /// </summary>
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            cmbSeries.Focus();
        }
        /// <summary>
        /// Today's date is stored in TempVal before ReFreshScreen, because LoadTempValues copies
        /// TempVal back into the date pickers.
        /// </summary>
        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            DtpEntryDate.SelectedDate = DateTime.Now;
            DtpPoDate.SelectedDate = DateTime.Now;
            DtpSrchFrom.DisplayDate = DateTime.Now;
            DtpSrchFrom.SelectedDate = DateTime.Now;
            DtpSrchTo.DisplayDate = DateTime.Now;
            DtpSrchTo.SelectedDate = DateTime.Now;
            TempVal.EntryDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
            TempVal.SrchFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            TempVal.SrchToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            ReFreshScreen();
            cmbSeries.Focus();
        }
        /// <summary>
        /// Items are priced with the current price list; a null Tag converts to 0.
        /// </summary>
        private DataTable ItemList()
        {
            DataTable dt = new DataTable();
            dt = GetData.GetItemListWithPrice(Convert.ToInt32(txtPriceList.Tag));
            return dt;
        } /*DataTable for Item Display Grid*/
        private DataTable SalesHistory()
        {
            DataTable dt = new DataTable();
            dt = GetData.DeliveryNoteHistorySummary();
            return dt;
        } /*DataTable for Purchase Display Grid*/
        private DataTable TransactionHistory(Int32 LedgerId)
        {
            DataTable dt = new DataTable();
            dt = GetData.TransactionHistory(LedgerId);
            return dt;
        } /*DataTable for Transaction Display Grid*/
        private DataTable PendingOrders()
        {
            DataTable dt = new DataTable();
            dt = GetData.PendingSaleseOrder();
            return dt;
        }
        /// <summary>
        /// Builds the command text by joining the values; for example, (5, 12, 3, "S") gives
        /// "GetItemTaxConfiguration 5, 12, 3,'S'".
        /// </summary>
        private DataTable GetTaxConf(Int32 LedgerId = 0, Int32 ItemID = 0, Int32 TaxConfId = 1, string TransactionType = "P")
        {
            DataTable dt = new DataTable();
            dt = GetData.PurchaseWindowTaxConf("GetItemTaxConfiguration " + LedgerId.ToString() + ", " + ItemID.ToString() + ", " + TaxConfId.ToString()
                + ",'" + TransactionType + "'");
            return dt;
        }
        private DataTable GetItemTaxConf(Int32 PurchaseId = 0, Int32 ItemId = 0, Int32 ItemSlno = 1)
        {
            DataTable dt = new DataTable();
            // For example, note 7, item 12, serial 1 gives "GetDeliveryNoteItemTaxConf 7, 12, 1".
            dt = GetData.PurchaseWindowTaxConf("GetDeliveryNoteItemTaxConf " + PurchaseId.ToString() + ", " + ItemId.ToString() + ", " + ItemSlno.ToString() ?? "");
            return dt;
        }
        private DataTable GetPoItemTaxConf(Int32 PurchaseId = 0, Int32 ItemId = 0, Int32 ItemSlno = 1)
        {
            DataTable dt = new DataTable();
            dt = GetData.PurchaseWindowTaxConf("GetSalesOrderItemTaxConf " + PurchaseId.ToString() + ", " + ItemId.ToString() + ", " + ItemSlno.ToString() ?? "");
            return dt;
        }
        /// <summary>
        /// The first checked search mode wins, and with none checked the filter is empty. The typed
        /// text goes through Util.Listname and is matched anywhere, for example ListName like
        /// '%text%'.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            string FilterStr = "";
            if (optLedgerWise.IsChecked == true)
            {
                FilterStr = "ListName like " + "'%" + Util.Listname(Input.Text) + "%'";
            }
            else if (optGodownWise.IsChecked == true)
            {
                FilterStr = "GodownListName like " + "'%" + Util.Listname(Input.Text) + "%'";
            }
            else if (optItemWise.IsChecked == true)
            {
                FilterStr = "ItemListName like " + "'%" + Util.Listname(Input.Text) + "%'";
            }
            else if (optVchNoWise.IsChecked == true)
            {
                FilterStr = "VchNo like " + "'%" + Util.Listname(Input.Text) + "%'";
            }
            else if (optRouteWise.IsChecked == true)
            {
                FilterStr = "RouteName like " + "'%" + Util.Listname(Input.Text) + "%'";
            }
            return FilterStr;
        }
        #region Fly Outs
        /// <summary>
        /// Each fly-out button toggles its own panel, closes one neighbour and reloads its data on
        /// every click, including the click that closes it.
        /// </summary>
        private void cmdPendingOrder_Click_1(object sender, RoutedEventArgs e)
        {
            this.FlOPrintSettings.IsOpen = false;
            this.FlOPendingOrders.IsOpen = !this.FlOPendingOrders.IsOpen;
            this.POrdDisplayGrid.ItemsSource = PendingOrders().DefaultView;
        } /*Pending Orders Fly Out*/
        private void cmdTranSummary_Click_1(object sender, RoutedEventArgs e)
        {
            this.FlOCustomerSummary.IsOpen = false;
            this.FlOSalesHistory.IsOpen = !this.FlOSalesHistory.IsOpen;
            this.PurchaseHistoryDisplayGrid.ItemsSource = SalesHistory().DefaultView;
        }/*Sales History Fly Out*/
        private void cmdLedgerSummary_Click_1(object sender, RoutedEventArgs e)
        {
            this.FlOSalesHistory.IsOpen = false;
            this.FlOCustomerSummary.IsOpen = !this.FlOCustomerSummary.IsOpen;
            this.CustomerSummaryDisplayGrid.ItemsSource = TransactionHistory(Convert.ToInt32(txtCustomer.Tag)).DefaultView;
        }/*Customer Summary Fly Out*/
        #endregion Fly Outs
        #region Data Grid Events
        /// <summary>
        /// Enter on an account row recomputes the totals; on the last row it also moves to the
        /// narration box.
        /// </summary>
        private void LedgerDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            int CurCol = 0, CurRow = 0, Count = 0;
            if (LedgerDisplayGrid.SelectedCells.Count == 0) return;
            DataGridCell cell1 = Dg.GetCell(LedgerDisplayGrid.SelectedCells[0]);
            CurCol = Dg.GetFocusCell(sender, e);
            CurRow = Dg.GetRowIndex(cell1);
            Count = AccTotals.Rows.Count;
            if (e.Key == Key.Return)
            {
                AccountTotalsCalc();
                if (CurRow == Count - 1)
                {
                    txtNarration.Focus();
                }
            }
        }
        /// <summary>
        /// Enter closes the history fly-out and loads the chosen note for editing.
        /// </summary>
        private void PurchaseHistoryDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FlOSalesHistory.IsOpen = false;
                LoadSalesBill(PurchaseHistoryDisplayGrid.CurrentCell.Item as DataRowView);
            }
        }
        /// <summary>
        /// Enter loads the selected pending order as a new note.
        /// </summary>
        private void POrdDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                LoadSalesOrder();
            }
        }
        #endregion Data Grid Events
        #region Series
        /// <summary>
        /// A new note takes the next number for the chosen series; a loaded note keeps its number
        /// and only moves focus on.
        /// </summary>
        private void cmbSeries_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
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
        /// Needs both series text and a selected value. The last returned row sets Vno, IsManual
        /// and the displayed number. Errors are logged, leaving the old number on screen.
        /// </summary>
        private void GetVoucherNo()
        {
            if (cmbSeries.Text != string.Empty)
            {
                try
                {
                    if (cmbSeries.SelectedValue != null)
                    {
                        DataTable Dat = new DataTable();
                        Dat = GetData.GetVoucherNo(cmbSeries.SelectedValue.ToString().Trim(), 
                            15, Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd));
                        foreach (DataRow Dr in Dat.Rows)
                        {
                            Vno = Convert.ToInt32(Dr["Vno"].ToString());
                            IsManual = Convert.ToBoolean(Dr["IsManual"].ToString());
                            txtVno.Text = Vno.ToString();
                        }
                    }
                }
                catch (Exception e)
                {
                    Util.ErrLogger(e.Message.ToString(),GetType().FullName.ToString()+":"+MethodBase.GetCurrentMethod().Name,true);
                }
            }
        }
        #endregion Series
        #region Temp Method
        /// <summary>
        /// The series, dates, salesman, delivery man, route, godown and cash/credit choice are kept
        /// for the next note.
        /// </summary>
        private void SaveTempValues()
        {
            TempVal.Series = cmbSeries.Text.Trim();
            TempVal.EntryDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
            TempVal.SrchFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            TempVal.SrchToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            TempVal.SalesMan = txtSalesMan.Text.Trim();
            TempVal.SalesManId = Convert.ToInt32(txtSalesMan.Tag);
            TempVal.DeliveryMan = txtDelivery.Text.Trim();
            TempVal.DeliveryManId = Convert.ToInt32(txtDelivery.Tag);
            TempVal.Route = txtRoute.Text.Trim();
            TempVal.RouteId = Convert.ToInt32(txtRoute.Tag);
            TempVal.Godown = txtGodown.Text.Trim();
            TempVal.GodownId = Convert.ToInt32(txtGodown.Tag);
            TempVal.IsCash = WinCntrl.RadioButtonVal(optCash);
        }
        /// <summary>
        /// An empty series becomes "DEF", and zero ids fall back to fixed default ids. The PO date
        /// is set to the entry date.
        /// </summary>
        private void LoadTempValues()
        {
            cmbSeries.Text = (TempVal.Series == "" ? "DEF" : TempVal.Series);
            DtpEntryDate.SelectedDate = TempVal.EntryDate;
            DtpPoDate.SelectedDate = TempVal.EntryDate;
            DtpSrchFrom.SelectedDate = TempVal.SrchFromDate;
            DtpSrchTo.SelectedDate = TempVal.SrchToDate;
            txtSalesMan.Text = TempVal.SalesMan;
            txtSalesMan.Tag = (TempVal.SalesManId == 0 ? 25 : TempVal.SalesManId);
            txtDelivery.Text = TempVal.DeliveryMan;
            txtDelivery.Tag = (TempVal.DeliveryManId == 0 ? 26 : TempVal.DeliveryManId);
            txtGodown.Text = TempVal.Godown;
            txtGodown.Tag = (TempVal.GodownId == 0 ? 1 : TempVal.GodownId);
            txtRoute.Text = TempVal.Route;
            txtRoute.Tag = (TempVal.RouteId == 0 ? 1 : TempVal.RouteId);
            if (TempVal.IsCash == true)
            {
                optCash.IsChecked = true;
                optCredit.IsChecked = false;
            }
            else
            {
                optCash.IsChecked = false;
                optCredit.IsChecked = true;
            }
        }
        #endregion Temp methods

        /// <summary>
        /// Looks up schemes for the item, quantity, bill date and item total; exactly one row
        /// counts as a match. A matching scheme sets the scheme amounts, then either sets free
        /// quantity on this line, adds a separate free line for another product, or just
        /// recalculates. RowIndex -1 skips every focus move.
        /// </summary>
        private void ApplyScheme(DateTime BillDate, SalesItemsViewModel CurRow, int RowIndex = -1)
        {
            string SchDate = Convert.ToDateTime(BillDate).ToString("MM/dd/yyyy");
            DataTable SchDt = new DataTable();
            SchDt = GetData.GetItemSchemeDet(CurRow.ItemId, CurRow.Qty, SchDate, CurRow.ItemTotal);
            if (SchDt.Rows.Count == 1)
            {
                foreach (DataRow Dr in SchDt.Rows)
                {
                    this.simpleMessageNotification.AddNotification(new Notification
                    {
                        Title = "DORMEFEN",
                        ImageUrl = "/HorizonERP 2013;component/Resources/notification-icon.png",
                        Message = "Scheme Applied : " + Dr["SchemeName"].ToString()
                    });
                    CurRow.SchemeId = Convert.ToInt32(Dr["SchemeId"].ToString());
                    CurRow.LineSchemeAmount = Convert.ToDouble(Dr["DiscAmt"].ToString());
                    CurRow.LineSchemePercent = Convert.ToDouble(Dr["DiscPer"].ToString());
                    // Same product with free quantity: the free quantity goes on this line.
                    if (CurRow.ItemId == Convert.ToInt32(Dr["FreeProdId"].ToString()) && Convert.ToDouble(Dr["FreeQty"].ToString()) != 0)
                    {
                        CurRow.FQty = Convert.ToDouble(Dr["FreeQty"].ToString());
                        CurRow.CalculateValues();
                        AccountTotalsCalc();
                        if (RowIndex != -1)
                        {
                            DataGridCell cell = Dg.GetCell(RowIndex, 5, ItemsGrid);
                            cell.IsSelected = true;
                            cell.Focus();
                        }
                    }
                    else if (CurRow.ItemId != Convert.ToInt32(Dr["FreeProdId"].ToString()) && Convert.ToDouble(Dr["FreeQty"].ToString()) != 0)
                    {
                        CurRow.CalculateValues();
                        // IsEditingRow is cleared while the free line is added and set back only
                        // for interactive calls, so loading an order leaves it false. During an
                        // order load the current line is not yet in SalesItems, so the free line
                        // lands before it.
                        IsEditingRow = false;
                        AccountTotalsCalc();
                        if (RowIndex != -1)
                        {
                            DataGridCell cell = Dg.GetCell(RowIndex, 5, ItemsGrid);
                            cell.IsSelected = true;
                            cell.Focus();
                        }
                        NewFreeItem(Convert.ToInt32(Dr["FreeProdId"].ToString()),Convert.ToDouble(Dr["FreeQty"].ToString()),
                            Convert.ToInt32(Dr["SchemeId"].ToString()));
                        if (RowIndex != -1)
                        {
                            IsEditingRow = true;
                        }
                    }
                    else
                    {
                        CurRow.CalculateValues();
                        AccountTotalsCalc();
                        if (RowIndex != -1)
                        {
                            DataGridCell cell = Dg.GetCell(RowIndex, 5, ItemsGrid);
                            cell.IsSelected = true;
                            cell.Focus();
                        }
                    }
                }
            }
            else
            {
                // A scheme the line no longer qualifies for is dropped; free lines (no quantity)
                // keep theirs.
                if (CurRow.SchemeId != 0 && CurRow.Qty > 0)
                {
                    CurRow.SchemeId = 0;
                    CurRow.LineSchemeAmount = 0;
                    CurRow.LineSchemePercent = 0;
                    CurRow.FQty = 0;
                }
                CurRow.CalculateValues();
                AccountTotalsCalc();
                if (RowIndex != -1)
                {
                    DataGridCell cell = Dg.GetCell(RowIndex, 5, ItemsGrid);
                    cell.IsSelected = true;
                    cell.Focus();
                }
            }
        }
        /// <summary>
        /// Adds a new line for the free product with the given free quantity and scheme id and no
        /// sold quantity. Its input rate is always the selling rate, whatever
        /// COMPUTETAXABLERATEFROMMRP says.
        /// </summary>
        private void NewFreeItem(long ItemId, double FreeQty, int SchemeId)
        {
            DataTable Data = new DataTable();
            Data.Clear();
            DataTable dt = GetData.GetMastDataForViewEdit("SalesItemAdd", ItemId,
                Convert.ToInt32(txtPriceList.Tag.ToString()), Convert.ToInt32(txtCustomer.Tag.ToString()),
                Convert.ToInt32(txtGodown.Tag.ToString()));
            ReCalculateSlno();
            foreach (DataRow AddDr in dt.Rows)
            {
                SalesItemsViewModel AddDat = new SalesItemsViewModel();
                AddDat.Slno = SalesItems.Count;
                AddDat.ItemName = (string)AddDr["ItemName"];
                AddDat.ItemId = Convert.ToInt32(AddDr["ItemId"].ToString());
                AddDat.ItemBaseUnitId = (int)AddDr["UnitId"];
                AddDat.ItemBaseUnitName = (string)AddDr["UnitName"];
                AddDat._InputUnitList.Add((string)AddDr["UnitName"]);
                AddDat._InputUnitList.Add("OUTER");
                AddDat._InputUnitList.Add("CASES");
                AddDat.Unit = (string)AddDr["LastSInputUnit"];
                AddDat.InputRate = Convert.ToDouble(AddDr["SelRate"]);
                AddDat.MRP = Convert.ToDouble(AddDr["Mrp"]);
                AddDat.ItemTaxConfId = (int)AddDr["TaxConfId"];
                AddDat.SalesMargin = Convert.ToDouble(AddDr["SalesMargin"]);
                AddDat.MarginOnMrp = Convert.ToDouble(AddDr["MarginOnMrp"]);
                AddDat.OuterPerCase = (int)AddDr["OuterPerCase"];
                AddDat.NosPerOuter = (int)AddDr["NosPerOuter"];
                AddDat.MaintainBatch = (bool)AddDr["MaintainBatch"];
                AddDat.MaintainPartNo = (bool)AddDr["MaintainPartNo"];
                AddDat.MrpTax = (bool)AddDr["MrpTax"];
                AddDat.MrpInclOfTax = (bool)AddDr["MrpIncTax"];
                AddDat.TaxableInclusiveOfScheme = (bool)AddDr["TaxableInclusiveOfScheme"];
                AddDat.TaxConf = GetTaxConf(Convert.ToInt32(txtCustomer.Tag.ToString()), AddDat.ItemId, AddDat.ItemTaxConfId, "S");
                AddDat.BaseUnitRate = Convert.ToDouble(AddDr["DefaultSelRate"]);
                AddDat.LineDiscountAmount = Convert.ToDouble(AddDr["DiscountAmt"]);
                AddDat.LineDiscountPercent = Convert.ToDouble(AddDr["DiscountPer"]);
                AddDat.AllowDecimalQty = (bool)AddDr["AllowDecimal"];
                AddDat.OrdSeries = string.Empty;
                AddDat.Stock = Convert.ToDouble(AddDr["StockBalance"]);
                AddDat.Cost = Convert.ToDouble(AddDr["Cost"]);
                AddDat.FQty = FreeQty;
                AddDat.SchemeId = SchemeId;
                SalesItems.Add(AddDat);
            }
        }


        /// <summary>
        /// Double-clicking a pending order does the same as pressing Enter on it.
        /// </summary>
        private void POrdDisplayGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            LoadSalesOrder();
        }

        /// <summary>
        /// Double-clicking a history row does the same as pressing Enter on it.
        /// </summary>
        private void PurchaseHistoryDisplayGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            FlOSalesHistory.IsOpen = false;
            LoadSalesBill(PurchaseHistoryDisplayGrid.CurrentCell.Item as DataRowView);
        }

        /// <summary>
        /// Double-clicking a search result loads the note, switches to the first tab and focuses
        /// Save.
        /// </summary>
        private void SearchDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            FlOSalesHistory.IsOpen = false;
            LoadSalesBill(SearchDataGrid.CurrentCell.Item as DataRowView);
            MainTabMenu.SelectedIndex = 0;
            cmdSave.Focus();
        }
        /// <summary>
        /// The screen is reset and the order loaded with the caption left at "Save", so saving
        /// creates a new note that records the order through the Agnst fields.
        /// </summary>
        private void LoadSalesOrder()
        {
            FlOPendingOrders.IsOpen = false;
            DataRowView dv = POrdDisplayGrid.CurrentCell.Item as DataRowView;
            if (dv != null)
            {
                int Id = 0;
                AddData.Focus();
                Id = Convert.ToInt32(dv.Row["SalesOrderId"].ToString());
                ReFreshScreen();
                LoadScreenData(Id, true);
            }
        }
        /// <summary>
        /// The order matters: ReFreshScreen resets the caption, "Update" is set before the load so
        /// GetLedgerInfo keeps the saved price list, and series and number are locked afterwards.
        /// </summary>
        private void LoadSalesBill(DataRowView SelRow)
        {
            if (SelRow != null)
            {
                int Id = 0;
                AddData.Focus();
                Id = Convert.ToInt32(SelRow.Row["DeliveryNoteId"].ToString());
                ReFreshScreen();
                cmdSave.Content = "Update";
                LoadScreenData(Id, false);
                cmbSeries.IsEnabled = false;
                txtVno.IsEnabled = false;
            }
        }
        /// <summary>
        /// Takes the name from column 0 and the id from column 1. For credit sales the customer
        /// must pass credit control, or the box is cleared. Ledger 24 is switched to cash. A
        /// customer with more than one history row gets the summary dialog, and for credit sales
        /// declining it clears the choice. Cash sales go to the items either way.
        /// </summary>
        private void SelectCustomer(HTextBox txt, DataRowView SelRow)
        {
            if (SelRow != null)
            {
                string NameToDisplay = string.Empty;
                string IdToSave = string.Empty;
                NameToDisplay = SelRow.Row[0].ToString();
                IdToSave = SelRow.Row[1].ToString();
                txt.Text = NameToDisplay.Trim();
                txt.Tag = IdToSave.Trim();
                DisplayGrid.GridContentName = string.Empty;
                GetLedgerInfo(Convert.ToInt32(IdToSave.Trim()));
                if (optCash.IsChecked == false)
                {
                    if (ValidateCreditControl(0) == true)
                    {
                        if (Convert.ToInt32(IdToSave) != 24)
                        {
                            if(TransactionHistory(Convert.ToInt32(IdToSave)).Rows.Count > 1)
                            {
                                if (DlgLedgerSum.ShowHandlerDialog("Ledger Summary", TransactionHistory(Convert.ToInt32(IdToSave))) == true)
                                {
                                    if (ValidateCreditControl(0) == true)
                                    {
                                        ItemsGrid.Focus();
                                    }
                                }
                                else
                                {
                                    txt.Clear();
                                    txt.Focus();
                                    return;
                                }
                            }
                            else
                            {
                                ItemsGrid.Focus();
                            }
                        }
                        else
                        {
                            ItemsGrid.Focus();
                            optCash.IsChecked = true;
                            return;
                        }
                    }
                    else
                    {
                        DlgCreditCntrl.ShowHandlerDialog("Credit Contol Violation", LedgerInfo, TransactionHistory(Convert.ToInt32(IdToSave)));
                        txt.Clear();
                        txt.Focus();
                        return;
                    }
                }
                else
                {
                if (TransactionHistory(Convert.ToInt32(IdToSave)).Rows.Count > 1)
                    {
                    if (DlgLedgerSum.ShowHandlerDialog("Ledger Summary", TransactionHistory(Convert.ToInt32(IdToSave))) == true)
                        {
                            ItemsGrid.Focus();
                        }
                        else
                        {
                            ItemsGrid.Focus();
                        }
                    }
                    else
                    {
                        ItemsGrid.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Reprices every line for the newly chosen price list. When the list returns rows, the
        /// last row's rate and discounts are used. The base-unit rate is rederived from the unit:
        /// 120 per outer with 12 per outer gives 10. The local Dt here is separate from the
        /// item-list field.
        /// </summary>
        private void ReCalculatePricelistRate()
        {
            double NewRate = 0, NewPercent = 0, NewAmt = 0;
            if (SalesItems.Count > 0)
            {
                foreach (SalesItemsViewModel Pg in SalesItems)
                {
                    DataTable Dt = new DataTable();
                    Dt = GetData.GetItemMRPWiseListRate(Convert.ToInt32(txtPriceList.Tag), Pg.ItemId, Pg.MRP);
                    NewRate = Pg.InputRate; NewPercent = Pg.LineDiscountPercent; NewAmt = Pg.LineDiscountAmount;
                    foreach (DataRow Da in Dt.Rows)
                    {
                        NewRate = Convert.ToDouble(Da["SelRate"].ToString().Trim());
                        NewPercent = Convert.ToDouble(Da["DiscountPercent"].ToString().Trim());
                        NewAmt = Convert.ToDouble(Da["DiscountAmount"].ToString().Trim());
                    }
                    // When the price list returns no row, the line keeps its own rate and discounts.
                    Pg.InputRate = NewRate;
                    Pg.LineDiscountAmount = NewAmt;
                    Pg.LineDiscountPercent = NewPercent;
                    if (Pg.Unit == "OUTER")
                    {
                        Pg.BaseUnitRate = NewRate / Pg.NosPerOuter;
                    }
                    else if (Pg.Unit == "CASES")
                    {
                        Pg.BaseUnitRate = NewRate / (Pg.NosPerOuter * Pg.OuterPerCase);
                    }
                    else
                    {
                        Pg.BaseUnitRate = NewRate;
                    }
                    AccountTotalsCalc();
                }
            }
        }
        /// <summary>
        /// Toggles the print settings fly-out, reloads the series list and shows the current
        /// company settings in the checkboxes.
        /// </summary>
        private void cmdPrintConfig_Click(object sender, RoutedEventArgs e)
        {
            this.FlOPendingOrders.IsOpen = false; 
            this.FlOPrintSettings.IsOpen = !this.FlOPrintSettings.IsOpen;
            cmbPrintSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesDeliveryNote", 0, 0, 0, 0).DefaultView;
            LoadDefaultSettings();
        }

        /// <summary>
        /// Prints every note in the series between the from and to numbers. Both numbers must be
        /// above zero and a series selected. The copy count is reread for each bill, with an empty
        /// box meaning 1; for example, 2 copies of 3 bills gives 6 prints.
        /// </summary>
        private void cmdMultiplePrint_Click(object sender, RoutedEventArgs e)
        {
            DataTable DataBills = new DataTable();
            Int64 SalesIDToPrint = 0;
            int NoOfCopies = 0;
            Int64 FromBill = (txtFromBillNo.Text == "") ? 0 : Convert.ToInt32(txtFromBillNo.Text);
            Int64 ToBill = (txtToBillNo.Text == "") ? 0 : Convert.ToInt32(txtToBillNo.Text);
            if (cmbPrintSeries.SelectedValue != null && FromBill > 0 && ToBill > 0)
            {
                DataBills = GetData.GetDlNoteIdListToPrint(cmbPrintSeries.SelectedValue.ToString(), FromBill, ToBill);
                if (DataBills.Rows.Count > 0)
                {
                    foreach (DataRow Dr in DataBills.Rows)
                    {
                        NoOfCopies = (txtNoOfCopies.Text == "") ? 1 : Convert.ToInt32(txtNoOfCopies.Text);
                        SalesIDToPrint = (long)Dr["SalesId"];
                        while (NoOfCopies >= 1)
                        {
                            if (HorizonMainClass.CompanyConfig.WINDOWSPRINT == true)
                            {
                                WindowsPrint WprintData = new WindowsPrint();
                                WprintData.PrintDeliveryNote(SalesIDToPrint);
                                NoOfCopies -= 1;
                            }
                            else
                            {
                                PrintClass PrintData = new PrintClass();
                                PrintData.PrintDeliveryNote(SalesIDToPrint);
                                NoOfCopies -= 1;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Copies the print and billing input settings from CompanyConfig into the checkboxes.
        /// </summary>
        private void LoadDefaultSettings()
        {
            chkHalfPagePrinting.IsChecked = HorizonMainClass.CompanyConfig.HALFPAGEPRINTING;
            chkWindowsPrint.IsChecked = HorizonMainClass.CompanyConfig.WINDOWSPRINT;
            chkRollPrint.IsChecked = HorizonMainClass.CompanyConfig.CONTINOUSPRINTINGDOSMODE;
            chkInputDiscountPer.IsChecked = HorizonMainClass.CompanyConfig.INPUTDISCPERINBILLING;
            chkInputSchemePer.IsChecked = HorizonMainClass.CompanyConfig.INPUTSCHEMEPERINBILLING;
            chkInputFreeQty.IsChecked = HorizonMainClass.CompanyConfig.INPUTFREEINBILLING;
            chkInputDiscAmt.IsChecked = HorizonMainClass.CompanyConfig.INPUTDISCAMTINBILLING;
            chkInputSchemeAmt.IsChecked = HorizonMainClass.CompanyConfig.INPUTSCHEMEAMTINBILLING;
            chkInputRplQty.IsChecked = HorizonMainClass.CompanyConfig.INPUTREPLACEMENTINBILLING;
            chkInputMrp.IsChecked = HorizonMainClass.CompanyConfig.INPUTMRPINBILLING;
            chkInputUnit.IsChecked = HorizonMainClass.CompanyConfig.INPUTUNITINBILLING;
        }
        /// <summary>
        /// Writes the checkboxes back into the shared CompanyConfig. The INPUT flags take effect at
        /// once in the item-grid column flow.
        /// </summary>
        private void SaveDefaultSettings()
        {
            HorizonMainClass.CompanyConfig.HALFPAGEPRINTING = (chkHalfPagePrinting.IsChecked == true ? true : false);
            HorizonMainClass.CompanyConfig.WINDOWSPRINT = (chkWindowsPrint.IsChecked == true ? true : false);
            HorizonMainClass.CompanyConfig.CONTINOUSPRINTINGDOSMODE = (chkRollPrint.IsChecked == true ? true : false);
            HorizonMainClass.CompanyConfig.INPUTDISCPERINBILLING = (chkInputDiscountPer.IsChecked == true ? true : false);
            HorizonMainClass.CompanyConfig.INPUTSCHEMEPERINBILLING = (chkInputSchemePer.IsChecked == true ? true : false);
            HorizonMainClass.CompanyConfig.INPUTFREEINBILLING = (chkInputFreeQty.IsChecked == true ? true : false);
            HorizonMainClass.CompanyConfig.INPUTDISCAMTINBILLING = (chkInputDiscAmt.IsChecked == true ? true : false);
            HorizonMainClass.CompanyConfig.INPUTSCHEMEAMTINBILLING = (chkInputSchemeAmt.IsChecked == true ? true : false);
            HorizonMainClass.CompanyConfig.INPUTREPLACEMENTINBILLING = (chkInputRplQty.IsChecked == true ? true : false);
            HorizonMainClass.CompanyConfig.INPUTMRPINBILLING = (chkInputMrp.IsChecked == true ? true : false);
            HorizonMainClass.CompanyConfig.INPUTUNITINBILLING = (chkInputUnit.IsChecked == true ? true : false);
        }

        /// <summary>
        /// Every settings checkbox click writes all settings back.
        /// </summary>
        private void chkSettings_Click(object sender, RoutedEventArgs e)
        {
            SaveDefaultSettings();
        }

        /// <summary>
        /// Toggles the dispatch details fly-out and closes the pending-order and print-settings
        /// fly-outs.
        /// </summary>
        private void cmdDispatchDet_Click(object sender, RoutedEventArgs e)
        {
            this.FlOPendingOrders.IsOpen = false; 
            this.FlOPrintSettings.IsOpen = false;
            FlODispatchDet.IsOpen = !FlODispatchDet.IsOpen;
        }

        /// <summary>
        /// Every change to the cash discount text is applied to all lines, which are then
        /// recalculated along with the totals; text that does not parse counts as 0.
        /// </summary>
        private void txtAfterTaxCD_TextChanged(object sender, TextChangedEventArgs e)
        {
           
            foreach (SalesItemsViewModel i in SalesItems)
            {
                double Val;
                i.CashDiscPercent = Convert.ToDouble
                        (double.TryParse(txtAfterTaxCD.Text.ToString(), NumberStyles.AllowDecimalPoint,
                               CultureInfo.InstalledUICulture, out Val) == true ? txtAfterTaxCD.Text : "0.00");
                i.CalculateValues();
            }
            AccountTotalsCalc();
        }

        /// <summary>
        /// Sets the shared dialog colour scheme and shows a three-button prompt. Update/print saves
        /// with PrnFlg set when Save is enabled. Print sends the loaded note id from cmbSeries.Tag
        /// to the printer without saving. Cancel does nothing.
        /// </summary>
        private async void ShowMessageDialog(object sender, RoutedEventArgs e)
        {
            MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            MetroDialogSettings ms = new MetroDialogSettings()
            {
                AffirmativeButtonText = "UPDATE/PRINT",
                NegativeButtonText = "PRINT",
                FirstAuxiliaryButtonText = "CANCEL",
                ColorScheme = MetroDialogOptions.ColorScheme
            };
            MessageDialogResult result = await DialogManager.ShowMessageAsync(this, "ALERT!", "DO YOU WANT TO UPDATE THE BILL BEFORE PRINTING ?", MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary, ms);
            switch (result)
            {
                case MessageDialogResult.Affirmative:
                    PrnFlg = true;
                    if (cmdSave.IsEnabled)
                    {
                        cmdSave_Click(sender, e);
                    }
                    else
                    {
                        MessageBox.Show("Insufficient Rights");
                    }
                    break;
                case MessageDialogResult.Negative:
                    this.SalesId = Convert.ToInt32(cmbSeries.Tag);
                    if (HorizonMainClass.CompanyConfig.WINDOWSPRINT == true)
                    {
                        WindowsPrint WprintData = new WindowsPrint();
                        WprintData.PrintDeliveryNote(SalesId);
                    }
                    else
                    {
                        PrintClass PrintData = new PrintClass();
                        PrintData.PrintDeliveryNote(SalesId);
                    }
                    PrnFlg = false;
                    break;
            }
        }
    }
}
