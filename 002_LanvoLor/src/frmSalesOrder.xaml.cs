/*
 * Runs a WPF window for entering, editing, converting and deleting sales orders. Header fields
 * come from lookup grids, item lines live in SalesItems and the ItemsGrid, and ledger charges live
 * in AccTotals. Enter moves through the item columns, recalculating the row and then
 * AccountTotalsCalc. That method merges every row's tax configuration into ledger amounts, adds
 * the sub-ledger charges and rounds to the grand total. cmdSave_Click packs the header fields,
 * those totals, the item rows, the per-item tax rows and AccDetail for SaveData, prints if asked,
 * and resets the screen with ReFreshScreen. Loading a saved or pending order goes through
 * LoadScreenData, which refreshes first and then rebuilds the rows and totals.
 */
using System;
using System.Data;
using System.Linq;
using System.ComponentModel;
using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LanvoLor {
    /// <summary>
    /// Interaction logic for frmSalesOrder.xaml
    /// </summary>
    public partial class frmSalesOrder : MetroWindow {

        //INSTANCE DECLARATIONS

        DataTable Dt = new DataTable();
        /// <summary>
        /// Ledger charge rows shown in LedgerDisplayGrid. It starts from
        /// ScreenAccountHeads("SALES"), is replaced by the saved rows when an order loads, gets its
        /// FinalAmount column turned into Amount * ValueConverter in AccountTotalsCalc, and is
        /// merged into AccDetail for saving.
        /// </summary>
        DataTable AccTotals = new DataTable();
        /// <summary>
        /// Lookup list behind DisplayGrid and SearchDataGrid. It is reloaded each time a grid-bound
        /// text box gets focus and filtered as the user types, so both grids share one table and
        /// only one lookup can be current at a time.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Header rows of the order being loaded; LoadScreenData copies each column of a row into
        /// the matching control.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();
        DataGridHelper Dg = new DataGridHelper();
        WindowControlFlow WinCntrl = new WindowControlFlow();
        /// <summary>
        /// Header record handed to SaveData. It lives as long as the window, so each save
        /// overwrites the fields cmdSave_Click assigns, and anything it does not assign keeps the
        /// value from the previous save.
        /// </summary>
        DataStructs.SaveSalesOrder SaveSalesOrder = new DataStructs.SaveSalesOrder();
        /// <summary>
        /// Rows bound to ItemsGrid. ReFreshScreen swaps in a new collection and rebinds the grid,
        /// so code must read this field again after a refresh rather than keep an older reference.
        /// </summary>
        SalesItemsCollection SalesItems = new SalesItemsCollection();
        /// <summary>
        /// Header values carried from one order to the next. SaveTempValues writes them before each
        /// save and LoadTempValues restores them during ReFreshScreen, so a new order starts with
        /// the previous series, date, salesman, delivery man, route and godown.
        /// </summary>
        DataStructs.BillingScrTempValues TempVal = new DataStructs.BillingScrTempValues();
        /// <summary>
        /// Ledger lines for the save, rebuilt by AccountTotalsCalc from the tax summary plus
        /// AccTotals. When no summary row qualifies, AccountTotalsCalc leaves this table as it was.
        /// </summary>
        DataTable AccDetail = new DataTable();
        /// <summary>
        /// Filled by GetLedgerInfo when a customer is picked; on this screen only its price list
        /// name and id are copied back into txtPriceList.
        /// </summary>
        DataStructs.LedgerInfoSalesVoucher LedgerInfo = new DataStructs.LedgerInfoSalesVoucher();
        WindowsPrint WPrn = new WindowsPrint();

        //VARIABLE DECLARATIONS

        string AgnstSeries = string.Empty;
        int AgnstVno = 0;
        int AgnstFinYear = 0;
        /// <summary>
        /// Holds the loaded order's id during a save and then the id returned by SaveData, which
        /// the print step uses.
        /// </summary>
        int SalesOrderId = 0;
        /// <summary>
        /// Voucher number from the last GetVoucherNo lookup; it is also written into txtVno.
        /// </summary>
        int Vno = 1;
        /// <summary>
        /// Number of rows left by the last item-list filter typed in column 1; the Down key only
        /// moves into the item list when it is above zero.
        /// </summary>
        int i;
        int BillingAddId = 0;
        string DataString = string.Empty;
        string DataId = string.Empty;
        string FormType = string.Empty;
        string LstName = string.Empty;
        /// <summary>
        /// Row whose item column is being edited. BeginningEdit cancels item edits on any other row
        /// while IsEditingRow is set, and the item picker uses it to find which row to refocus.
        /// </summary>
        DataGridRow _currentEditingRow = null;
        /// <summary>
        /// Set by the print handler and read after a successful save. It is cleared after printing,
        /// on a rights refusal and on refresh, so a later plain save does not print.
        /// </summary>
        bool PrnFlg = false;
        /// <summary>
        /// From the voucher-number lookup; when false the series numbers automatically and txtVno
        /// is disabled.
        /// </summary>
        bool IsManual = false;
        /// <summary>
        /// Locks the current row while an item is being chosen. RowEditEnding refuses a commit
        /// while it is true. It is cleared by Up, a cancelled edit, editing a column other than 1,
        /// completing the last input column, and refresh.
        /// </summary>
        bool IsEditingRow = false;
        int ItemGridCurCol = 0;
        /// <summary>
        /// The header totals below are produced by AccountTotalsCalc, each being the sum over
        /// SalesItems rounded to two decimals, and cmdSave_Click copies them into SaveSalesOrder
        /// unchanged.
        /// </summary>
        double ItemTotal = 0;
        double TaxAbleAmt = 0;
        double SalesAccountVal = 0;
        double TaxTotal = 0;
        double LineDiscountTotalAmt = 0;
        double LineSchemeTotalAmt = 0;
        double DiscAftTaxAmt = 0;
        /// <summary>
        /// Access level passed to Util.ValidateRights together with the save mode.
        /// </summary>
        string UserAccessLevel = "";
        /// <summary>
        /// Notification placement: top is the work-area top plus the top offset, and left is the
        /// work-area right edge minus the left offset. For example, a work area at 0,0 that is 1920
        /// wide puts the grid popups at top 20 and left 1420.
        /// </summary>
        const double GridMsgtopOffset = 20;
        const double GridMsgleftOffset = 500;
        const double MrpGridMsgtopOffset = 250;
        const double MrpGridMsgleftOffset = 500;
        const double MsgtopOffset = 550;
        const double MsgleftOffset = 380;
        /// <summary>
        /// Shows a customer's billing history for a picked item.
        /// </summary>
        readonly GrowlNotifiactions growlNotifications = new GrowlNotifiactions();
        /// <summary>
        /// Shows the scheme-applied message from ApplyScheme.
        /// </summary>
        readonly SimpleMessageNotification simpleMessageNotification = new SimpleMessageNotification();
        /// <summary>
        /// Shows MRP-wise stock whenever an item has more than one stock row.
        /// </summary>
        readonly MrpWiseStkNotifications mrpWiseStkNotifications = new MrpWiseStkNotifications();

        /// <summary>
        /// The constructor binds the grids to their starting data, attaches the dialogs to
        /// MainGrid, adds the keyboard shortcuts and positions the three notification windows
        /// against the screen work area.
        /// </summary>
        public frmSalesOrder(string UserAccessLevel)
        {
            InitializeComponent();
            // Bound here so the grid has a source before the Loaded handler runs ReFreshScreen,
            // which binds a fresh collection.
            ItemsGrid.ItemsSource = SalesItems;
            AccTotals = GetData.ScreenAccountHeads("SALES");
            LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
            // Stored for the rights check in cmdSave_Click.
            this.UserAccessLevel = UserAccessLevel;
            DlgLedgerSum.SetParent(MainGrid);
            DlgAddBillingInfo.SetParent(MainGrid);
            DlgMessage.SetParent(MainGrid);
            // Alt+S and Alt+P raise the two shared commands, whose handlers forward to the save
            // and print click handlers.
            cmdSaveSales.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Alt));
            cmdPrintSales.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Alt));
            // Worked example: with WorkArea.Top 0, Left 0 and Width 1366, the growl window sits at
            // top 20 and left 866, the MRP stock window at top 250 and left 866, and the message
            // window at top 550 and left 986.
            growlNotifications.Top = SystemParameters.WorkArea.Top + GridMsgtopOffset;
            growlNotifications.Left = SystemParameters.WorkArea.Left + SystemParameters.WorkArea.Width - GridMsgleftOffset;
            mrpWiseStkNotifications.Top = SystemParameters.WorkArea.Top + MrpGridMsgtopOffset;
            mrpWiseStkNotifications.Left = SystemParameters.WorkArea.Left + SystemParameters.WorkArea.Width - MrpGridMsgleftOffset;
            simpleMessageNotification.Top = SystemParameters.WorkArea.Top + MsgtopOffset;
            simpleMessageNotification.Left = SystemParameters.WorkArea.Left + SystemParameters.WorkArea.Width - MsgleftOffset;
        }

        /// <summary>
        /// Static, so every window of this type shares the same two command objects and their
        /// gesture lists.
        /// </summary>
        public static RoutedCommand cmdSaveSales = new RoutedCommand();
        public static RoutedCommand cmdPrintSales = new RoutedCommand();
        private void cmdSaveSalesExecuted(object sender, ExecutedRoutedEventArgs e) {
            // ExecutedRoutedEventArgs derives from RoutedEventArgs, so the command's arguments
            // pass straight to the click handler.
            cmdSave_Click(sender, e);
        }
        private void cmdPrintSalesExecuted(object sender, ExecutedRoutedEventArgs e) {
            // Goes through the print click handler, so PrnFlg is set before the save runs.
            cmdPrint_Click_1(sender, e);
        }

        /// <summary>
        /// Renumbers rows 1..n in collection order; for example three rows become 1, 2, 3 whatever
        /// their previous numbers. The local counter hides the field i, which is left untouched.
        /// </summary>
        private void ReCalculateSlno() {
            int i = 1;
            foreach (SalesItemsViewModel SItm in SalesItems) {
                SItm.Slno = i;
                i = i + 1;
            }
        }
        /// <summary>
        /// Loads order Id into the screen. With IsSalesOrder false it opens the order for update
        /// and keeps its id in cmbSeries.Tag. With IsSalesOrder true it copies a pending order into
        /// a new one: it takes a fresh voucher number, points the Agnst fields at the source order
        /// and does not set cmbSeries.Tag. Any exception is logged and leaves the screen partly
        /// filled.
        /// </summary>
        private void LoadScreenData(int Id, bool IsSalesOrder = false) {
            try {
                // Refresh comes first so the rows appended by LoadScreenChildData start from an
                // empty collection and the totals start from zero.
                ReFreshScreen();
                MastDataViewEdit.Clear();
                if (IsSalesOrder == false) {
                    MastDataViewEdit = GetData.GetMastDataForViewEdit("SalesOrderMaster", Id, 1, 24, 1);
                    foreach (DataRow dr in MastDataViewEdit.Rows) {
                        // The order id is parked in cmbSeries.Tag; cmdSave_Click reads it back as
                        // SalesOrderId so the save updates this order.
                        cmbSeries.Tag = Convert.ToInt32(dr["SalesOrderId"].ToString());
                        cmbSeries.Text = dr["Series"].ToString().Trim();
                        txtVno.Text = dr["Vno"].ToString().Trim();
                        // Convert.ToInt32 and Convert.ToDateTime on these strings throw when a
                        // column holds empty text, and the catch below then logs the error with
                        // the remaining controls unset.
                        DtpEntryDate.SelectedDate = Convert.ToDateTime(dr["BillDate"].ToString());
                        txtCustomer.Text = dr["LedgerName"].ToString().Trim();
                        txtCustomer.Tag = Convert.ToInt32(dr["LedgerId"].ToString());
                        AgnstSeries = dr["AgnstSeries"].ToString().Trim();
                        AgnstVno = Convert.ToInt32(dr["AgnstVno"].ToString().Trim());
                        AgnstFinYear = Convert.ToInt32(dr["AgnstFinYear"].ToString().Trim());
                        txtSalesMan.Text = dr["SalesMan"].ToString().Trim();
                        txtSalesMan.Tag = Convert.ToInt32(dr["SalesmanId"].ToString());
                        txtDelivery.Text = dr["Delivery"].ToString().Trim();
                        txtDelivery.Tag = Convert.ToInt32(dr["DeliverymanId"].ToString());
                        txtRoute.Text = dr["RouteName"].ToString().Trim();
                        txtRoute.Tag = Convert.ToInt32(dr["RouteID"].ToString());
                        txtPriceList.Text = dr["PriceListName"].ToString().Trim();
                        txtPriceList.Tag = Convert.ToInt32(dr["PriceListId"].ToString());
                        txtGodown.Text = dr["GodownName"].ToString().Trim();
                        txtGodown.Tag = Convert.ToInt32(dr["GodownId"].ToString());
                        txtNarration.Text = dr["Narration"].ToString().Trim();
                        chkAutoRoundOff.IsChecked = Convert.ToBoolean(dr["AutoRoundOff"].ToString());
                        chkUseAddlInfo.IsChecked = Convert.ToBoolean(dr["UseAdditionalInfoOnBill"].ToString());
                        // Kept so the billing-address dialog opens with this address on the next
                        // save.
                        BillingAddId = Convert.ToInt32(dr["BillingAddressId"].ToString().Trim());
                        // The cash discount text is set before the child rows load because
                        // LoadScreenChildData reads it into each row's CashDiscPercent.
                        txtAfterTaxCD.Text = dr["BillCashDiscPer"].ToString().Trim();
                        // The delete box is enabled only when the stored TransationFlg is true.
                        chkDelete.IsEnabled = Convert.ToBoolean(dr["TransationFlg"].ToString());
                        // LOAD CHILD DATA
                        LoadScreenChildData(Id);
                        // LOAD LEDGER TOTALS
                        AccTotals = GetData.GetMastDataForViewEdit("SalesOrderAccChild", Id, 1, 24, 1);
                        // Rebinding is needed because AccTotals now points to a new table;
                        // AccountTotalsCalc then rebuilds the tax summary, the sub-ledger amounts
                        // and the grand total from the loaded rows.
                        LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                        AccountTotalsCalc();
                    }
                } else {
                    MastDataViewEdit = GetData.GetMastDataForViewEdit("SalesOrderMaster", Id, 1, 24, 1);
                    foreach (DataRow dr in MastDataViewEdit.Rows) {
                        cmbSeries.Text = dr["Series"].ToString().Trim();
                        // In conversion the pending order's own series, number and year become the
                        // reference saved with the new order.
                        AgnstSeries = dr["Series"].ToString().Trim();
                        AgnstVno = Convert.ToInt32(dr["Vno"].ToString().Trim());
                        AgnstFinYear = Convert.ToInt32(dr["FinYear"].ToString().Trim());
                        // Fetches the next voucher number for the copied series, like GetVoucherNo
                        // but keyed on cmbSeries.Text rather than SelectedValue; when several rows
                        // come back, the last one wins.
                        if (cmbSeries.Text != string.Empty) {
                            DataTable ChkAuto = new DataTable();
                            foreach (DataRow Dr in GetData.GetVoucherNo(cmbSeries.Text.Trim(), 7, Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd)).Rows) {
                                Vno = Convert.ToInt32(Dr["Vno"].ToString());
                                IsManual = Convert.ToBoolean(Dr["IsManual"].ToString());
                                txtVno.Text = Vno.ToString();
                            }
                            // An automatically numbered series locks txtVno; a manual one leaves
                            // it editable.
                            if (IsManual == false) {
                                txtVno.IsEnabled = false;
                            }
                        }
                        // The customer, staff, route, price list, godown, narration and round-off
                        // choice carry over into the new order; the billing address and cash
                        // discount are not copied in this branch.
                        txtCustomer.Text = dr["LedgerName"].ToString().Trim();
                        txtCustomer.Tag = Convert.ToInt32(dr["LedgerId"].ToString());
                        txtSalesMan.Text = dr["SalesMan"].ToString().Trim();
                        txtSalesMan.Tag = Convert.ToInt32(dr["SalesmanId"].ToString());
                        txtDelivery.Text = dr["Delivery"].ToString().Trim();
                        txtDelivery.Tag = Convert.ToInt32(dr["DeliverymanId"].ToString());
                        txtRoute.Text = dr["RouteName"].ToString().Trim();
                        txtRoute.Tag = Convert.ToInt32(dr["RouteID"].ToString());
                        txtPriceList.Text = dr["PriceListName"].ToString().Trim();
                        txtPriceList.Tag = Convert.ToInt32(dr["PriceListId"].ToString());
                        txtGodown.Text = dr["GodownName"].ToString().Trim();
                        txtGodown.Tag = Convert.ToInt32(dr["GodownId"].ToString());
                        txtNarration.Text = dr["Narration"].ToString().Trim();
                        chkAutoRoundOff.IsChecked = Convert.ToBoolean(dr["AutoRoundOff"].ToString());
                        chkDelete.IsEnabled = Convert.ToBoolean(dr["TransationFlg"].ToString());
                        // LOAD CHILD DATA
                        LoadScreenChildData(Id, IsSalesOrder: true);
                        // LOAD LEDGER TOTALS
                        AccTotals = GetData.GetMastDataForViewEdit("SalesOrderAccChild", Id, 1, 24, 1);
                        LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                        AccountTotalsCalc();
                    }
                }
            } catch (Exception ex) {
                // The error is logged with the form's type name and method name so the log shows
                // where it came from.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Builds one view-model row per saved item line, restoring quantities, rates, discounts,
        /// scheme values and order references, then attaching that line's stored tax configuration
        /// and the bill cash discount. CalculateValues runs before each row is added. The direct
        /// casts need the database column types to match exactly; a null or another type throws, so
        /// the remaining rows are skipped and the error is logged.
        /// </summary>
        private void LoadScreenChildData(int Id, bool IsSalesOrder = false) {
            try {
                DataTable ItemDetChild = new DataTable();
                ItemDetChild.Clear();
                if (IsSalesOrder == false)
                {
                    ItemDetChild = GetData.GetMastDataForViewEdit("SalesOrderItemChild", Id, 1, 24, 1);
                }
                else
                {
                    ItemDetChild = GetData.GetMastDataForViewEdit("SalesOrderItemChild", Id, 1, 24, 1);
                }

                foreach (DataRow dr in ItemDetChild.Rows) {
                    double Num = 0;
                    SalesItemsViewModel SalesItemsViewModel = new SalesItemsViewModel();
                    SalesItemsViewModel.Slno = (int)dr["Slno"];
                    SalesItemsViewModel.ItemName = dr["ItemName"].ToString().Trim();
                    SalesItemsViewModel.ItemId = (int)dr["ItemId"];
                    SalesItemsViewModel.ItemBaseUnitId = (int)dr["ItemBaseUnitId"];
                    SalesItemsViewModel.ItemBaseUnitName = dr["ItemBaseUnitName"].ToString().Trim();
                    // The unit choices are the item's base unit plus OUTER and CASES, the same
                    // strings the rate conversions compare against.
                    SalesItemsViewModel._InputUnitList.Add(dr["ItemBaseUnitName"].ToString().Trim());
                    SalesItemsViewModel._InputUnitList.Add("OUTER");
                    SalesItemsViewModel._InputUnitList.Add("CASES");
                    SalesItemsViewModel.Unit = dr["Unit"].ToString().Trim();
                    SalesItemsViewModel.MRP = Convert.ToDouble(dr["Mrp"]);
                    SalesItemsViewModel.ItemTaxConfId = (int)dr["ItemTaxConfId"];
                    SalesItemsViewModel.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                    SalesItemsViewModel.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                    SalesItemsViewModel.OuterPerCase = (int)dr["OuterPerCase"];
                    SalesItemsViewModel.NosPerOuter = (int)dr["NosPerOuter"];
                    SalesItemsViewModel.MaintainBatch = (bool)dr["MaintainBatch"];
                    SalesItemsViewModel.MaintainPartNo = (bool)dr["MaintainPartNo"];
                    SalesItemsViewModel.MrpTax = (bool)dr["MrpTax"];
                    SalesItemsViewModel.MrpInclOfTax = (bool)dr["MrpInclOfTax"];
                    SalesItemsViewModel.OrdSeries = dr["OrdSeries"].ToString().Trim();
                    SalesItemsViewModel.OrdVno = (int)dr["OrdVno"];
                    SalesItemsViewModel.OrdFinYear = (int)dr["OrdFinYear"];
                    SalesItemsViewModel.OrderMrp = Convert.ToDouble(dr["OrderMrp"]);
                    SalesItemsViewModel.OrderRate = Convert.ToDouble(dr["OrderRate"]);
                    SalesItemsViewModel.OrderQty = Convert.ToDouble(dr["OrderQty"]);
                    SalesItemsViewModel.TaxableInclusiveOfScheme = (bool)dr["TaxableInclusiveOfScheme"];
                    SalesItemsViewModel.Qty = Convert.ToDouble(dr["Qty"]);
                    SalesItemsViewModel.FQty = Convert.ToDouble(dr["FreeQty"]);
                    SalesItemsViewModel.RplQty = Convert.ToDouble(dr["RplQty"]);
                    SalesItemsViewModel.InputRate = Convert.ToDouble(dr["InputRate"]);
                    SalesItemsViewModel.LineDiscountPercent = Convert.ToDouble(dr["LineDiscountPercent"]);
                    SalesItemsViewModel.LineDiscountAmount = Convert.ToDouble(dr["LineDiscountAmount"]);
                    SalesItemsViewModel.LineSchemePercent = Convert.ToDouble(dr["LineSchemePercent"]);
                    SalesItemsViewModel.LineSchemeAmount = Convert.ToDouble(dr["LineSchemeAmount"]);
                    SalesItemsViewModel.PriceListId = (int)dr["PriceListId"];
                    SalesItemsViewModel.SchemeId = (int)dr["SchemeId"];
                    if (IsSalesOrder == false) {
                        // The saved tax configuration is found by order id, item id and Slno, so
                        // the line numbers must match those stored when the order was saved.
                        SalesItemsViewModel.TaxConf = GetItemTaxConf(Id, SalesItemsViewModel.ItemId, SalesItemsViewModel.Slno);
                    }
                    else {
                        SalesItemsViewModel.TaxConf = GetPoItemTaxConf(Id, SalesItemsViewModel.ItemId, SalesItemsViewModel.Slno);
                    }
                    // TryParse with AllowDecimalPoint accepts plain numbers such as 2.5 but
                    // rejects a sign or thousands separators, so -1 or 1,000 fall back to 0.00.
                    // The parsed value is discarded and the text itself is converted.
                    SalesItemsViewModel.CashDiscPercent = Convert.ToDouble(double.TryParse(txtAfterTaxCD.Text.ToString(), System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InstalledUICulture, out Num) ? txtAfterTaxCD.Text : "0.00");
                    // Values are calculated before the row is added, so the grid and
                    // AccountTotalsCalc see finished row totals.
                    SalesItemsViewModel.CalculateValues();
                    SalesItems.Add(SalesItemsViewModel);
                }
            }
            catch (Exception ex) {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Saves, updates or deletes the order. It checks the date against the financial year and
        /// that some quantity exists, asks for the billing address, then renumbers rows and
        /// recomputes totals before packing. After the rights check it calls SaveData, prints when
        /// PrnFlg is set and refreshes. Exceptions whose message starts with ## are shown to the
        /// user; all others are logged.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e) {
            double Num = 0;
            // Convert.ToDateTime on an empty picker gives DateTime.MinValue, which is what the
            // financial-year check then receives.
            if (Util.ValidateInputDate(Convert.ToDateTime(DtpEntryDate.SelectedDate), HorizonMainClass.CompanyInfo.FinYearBegining) == false) {
                MessageBox.Show("Invalid Date");
                return;
            }
            // getQtyTot adds Qty, free and replacement quantity over rows that have an item, so an
            // order with only free quantity, such as 2 free units, still passes.
            if (getQtyTot() == 0) {
                MessageBox.Show("No Items to Save");
                return;
            }
            // The dialog starts from the current address id and returns the chosen one; unchecking
            // the option resets the id to 0.
            if (chkUseAddlInfo.IsChecked == true) {
                e.Handled = true;
                BillingAddId = DlgAddBillingInfo.ShowHandlerDialog("Billing Address", BillingAddId);
            } else {
                BillingAddId = 0;
            }
            string Save = "";
            // The button caption decides the mode: Save gives SAVE and any other caption gives
            // UPDATE. The load handlers set it to Update, while refresh and pending-order
            // conversion set it to Save.
            Save = cmdSave.Content.ToString();

            // Renumbering and recomputing just before packing make the saved Slno values and
            // header totals match what is on screen.
            ReCalculateSlno();
            AccountTotalsCalc();
            try {
                // Nothing is saved without a series; the user is told and focus goes back to the
                // series box.
                if (cmbSeries.SelectedValue != null) {
                    // Carries the loaded order's id in update mode, taken from cmbSeries.Tag where
                    // LoadScreenData put it.
                    SalesOrderId = Convert.ToInt32(cmbSeries.Tag);
                    SaveSalesOrder.SalesOrderId = Convert.ToInt32(cmbSeries.Tag);
                    SaveSalesOrder.Series = cmbSeries.SelectedValue.ToString().Trim();
                    SaveSalesOrder.Vno = Convert.ToInt32(txtVno.Text.Trim());
                    SaveSalesOrder.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                    SaveSalesOrder.BillDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
                    SaveSalesOrder.LedgerId = Convert.ToInt32(txtCustomer.Tag);
                    SaveSalesOrder.SalesmanId = Convert.ToInt32(txtSalesMan.Tag);
                    SaveSalesOrder.DeliverymanId = Convert.ToInt32(txtDelivery.Tag);
                    SaveSalesOrder.PriceListId = Convert.ToInt32(txtPriceList.Tag);
                    SaveSalesOrder.UseAdditionalInfoOnBill = WinCntrl.ChkBoxVal(chkUseAddlInfo);
                    SaveSalesOrder.BillingAddressId = 1;
                    SaveSalesOrder.GodownId = Convert.ToInt32(txtGodown.Tag);
                    SaveSalesOrder.ItemTotal = ItemTotal;
                    SaveSalesOrder.TaxAbleAmt = TaxAbleAmt;
                    SaveSalesOrder.SalesAccountVal = SalesAccountVal;
                    SaveSalesOrder.TaxTotal = TaxTotal;
                    SaveSalesOrder.LineDiscountTotalAmt = LineDiscountTotalAmt;
                    SaveSalesOrder.LineSchemeTotalAmt = LineSchemeTotalAmt;
                    SaveSalesOrder.DiscAftTaxAmt = 0;
                    // Both values are parsed from the text boxes AccountTotalsCalc fills; empty or
                    // non-numeric text throws, and the catch below logs it.
                    SaveSalesOrder.GrandTotal = Convert.ToDouble(txtGrandTot.Text.Trim());
                    SaveSalesOrder.RoundOff = Convert.ToDouble(txtRoundOff.Text.Trim());
                    SaveSalesOrder.IsVatOnMrp = false;
                    SaveSalesOrder.Narration = txtNarration.Text.Trim();
                    SaveSalesOrder.AutoRoundOff = WinCntrl.ChkBoxVal(chkAutoRoundOff);
                    SaveSalesOrder.AgnstSeries = AgnstSeries;
                    SaveSalesOrder.AgnstVno = AgnstVno;
                    SaveSalesOrder.AgnstFinYear = AgnstFinYear;
                    SaveSalesOrder.BillingAddressId = BillingAddId;
                    // Same parse rule as the row cash discount: anything TryParse rejects is saved
                    // as 0.
                    SaveSalesOrder.BillCashDiscPer = Convert.ToDouble(double.TryParse(txtAfterTaxCD.Text.ToString(), System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InstalledUICulture, out Num) ? txtAfterTaxCD.Text : "0.00");
                    SaveSalesOrder.IsCash = false;
                    // Stored before the save so the next order starts with the same header values
                    // even if the save fails.
                    SaveTempValues();
                    if (Save == "Save") {
                        SaveSalesOrder.SaveMode = "SAVE";
                    } else {
                        SaveSalesOrder.SaveMode = "UPDATE";
                    }
                    // A ticked delete box overrides both SAVE and UPDATE.
                    if (chkDelete.IsChecked == true) {
                        SaveSalesOrder.SaveMode = "DELETE";
                    }
                    // Rights are checked using the button caption, or "Delete" when the final mode
                    // is DELETE.
                    if (Util.ValidateRights(UserAccessLevel, SaveSalesOrder.SaveMode == "DELETE" ? "Delete" : Save.ToString()) == true)
                    {
                        // this.Save is needed because the local string Save hides the SaveData
                        // field. The returned id replaces SalesOrderId and is what gets printed.
                        SalesOrderId = this.Save.SaveSalesOrder(SaveSalesOrder, GetItemDet(), GetItemTaxDet(), AccDetail);
                    }
                    else
                    {
                        MessageBox.Show("Insufficient Rights");
                        // The print request is dropped so a later plain save does not print.
                        PrnFlg = false;
                        return;
                    }
                    // When the save came from Print, the order id returned by the save is printed
                    // and the flag is cleared. A save refused for rights has returned above.
                    if (PrnFlg == true) {
                        WPrn.PrintSalesOrder(SalesOrderId);
                        PrnFlg = false;
                    }
                    // The screen is reset after every save that gets this far.
                    ReFreshScreen();
                } else {
                    MessageBox.Show("Please Select Series");
                    cmbSeries.Focus();
                }
            } catch (Exception ex) {
                // Messages prefixed with ## are meant for the user and are shown as they are; all
                // others go to the error log.
                if (ex.Message.ToString().Substring(0, 2) == "##") {
                    MessageBox.Show(ex.Message.ToString());
                } else {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }

        /// <summary>
        /// Recomputes all bill totals. It merges every row's tax configuration, sums the header
        /// totals, groups the displayed tax components into ledger rows, applies the scheme sign,
        /// takes the ledger rows and sub-ledger charges into the bill amount, applies round-off and
        /// writes the grand total. It then builds AccDetail for the save. It runs after nearly
        /// every edit, so it must stay quick and side-effect free beyond these fields and controls.
        /// </summary>
        private void AccountTotalsCalc() {
            SalesItemsViewModel SalesItemsViewModel = new SalesItemsViewModel();
            DataTable COnf;
            double Amt = 0;
            double BillAmt = 0;
            double RoundAmt = 0;
            double RoundOFf = 0;
            // A new view model's TaxConf is cloned only for its columns, so COnf starts empty with
            // the right schema even when there are no rows.
            COnf = SalesItemsViewModel.TaxConf.Clone();
            foreach (SalesItemsViewModel SItm in SalesItems) {
                COnf.Merge(SItm.TaxConf);
            }
            // Each sum is rounded after adding; for example row totals 10.005 and 10.004 give
            // 20.009, stored as 20.01.
            ItemTotal = Math.Round(SalesItems.Sum(Pi => Pi.ItemTotal), 2);
            TaxAbleAmt = Math.Round(SalesItems.Sum(Pi => Pi.Taxable), 2);
            TaxTotal = Math.Round(SalesItems.Sum(Pi => Pi.TaxTot), 2);
            LineDiscountTotalAmt = Math.Round(SalesItems.Sum(Pi => Pi.LineDiscountAmountTot), 2);
            LineSchemeTotalAmt = Math.Round(SalesItems.Sum(Pi => Pi.LineSchemeAmountTot), 2);
            // Displayed tax rows are grouped by ledger, component name, ledger flag and account
            // head, with ComputedAmount summed. For example two items each with 9.00 on the same
            // component and ledger become one row of 18.00. Every group gets converter 1 and
            // FinalAmount 0 to be filled later. ComputedAmount must be decimal for Field<decimal>
            // to work.
            var tmp = (from b in COnf.AsEnumerable() where b.Field<bool>("IsDisplayed").Equals(true) group b by new { LedgerId = b.Field<int>("LedgerId"), LedgerName = b.Field<String>("TaxComponentName"), IsLedger = b.Field<bool>("IsLedger"), AccountHeadId = b.Field<int>("AccountHeadId") } into g let list = g.ToList() select new { g.Key.LedgerId, g.Key.LedgerName, g.Key.IsLedger, sequence = 1, Amount = list.Sum(x => x.Field<decimal>("ComputedAmount")), ValueConverter = Convert.ToDecimal(1), FinalAmount = Convert.ToDecimal(0), g.Key.AccountHeadId });
            DataTable Dat;
            Dat = new DataTable();
            // The lines that follow address this table's columns by the anonymous property names,
            // such as LedgerName and ValueConverter.
            Dat = Util.ToDataTable(tmp.ToList());
            // Select with an empty filter returns every row, so this simply checks that the table
            // has rows.
            if (Dat.Select("").Count() > 0) {
                foreach (DataRow dr in Dat.Rows) {
                    // The scheme line has its ValueConverter set to -1, so its amount is taken off
                    // the bill. Every other row keeps a converter of 1 and so adds its amount to
                    // FinalAmount.
                    if (dr["LedgerName"].ToString() == "LINESCHEMEAMOUNT") {
                        dr["ValueConverter"] = Convert.ToDecimal(-1);
                    }
                }
            }
            // Reset here and not recomputed in this method.
            DiscAftTaxAmt = 0;
            DataTable Dt;
            Dt = new DataTable();
            // Rows with a positive amount or the ledger flag are kept, so a zero amount on a
            // non-ledger component is dropped. When none qualify, the whole block is skipped and
            // the grand total, round-off, tax summary grid and AccDetail keep their previous
            // values.
            if (Dat.Select("Amount > '0' or IsLedger=1").Count() > 0) {
                Dt = Dat.Select("Amount > '0' or IsLedger=1").CopyToDataTable();
                TaxSummaryDisplayGrid.ItemsSource = Dt.DefaultView;
                // FinalAmount becomes a computed column; for example a scheme amount of 50 with
                // converter -1 gives -50, and a tax of 18 with converter 1 gives 18.
                Dt.Columns["FinalAmount"].Expression = "Amount * ValueConverter";

                // SalesAccountVal is the FinalAmount sum of rows with AccountHeadId 26, or 0 when
                // there are none.
                if (Dt.Select("AccountHeadId=26").Count() > 0) {
                    SalesAccountVal = Math.Round(Convert.ToDouble(Dt.Compute("Sum(FinalAmount)", "AccountHeadId=26").ToString()), 2);
                } else {
                    SalesAccountVal = 0;
                }

                // Amt is the signed total of all ledger-flagged summary rows; it is the base to
                // which the charge rows are added.
                Amt = Math.Round(Convert.ToDouble(Dt.Compute("Sum(FinalAmount)", "IsLedger=1").ToString()), 2);
                // SUB LEDGER CALCULATION
                if (AccTotals.Select("").Count() > 0) {
                    ComputeSubLedgerValues();

                    // With the expression set, FinalAmount follows any later change to Amount or
                    // ValueConverter without another pass.
                    AccTotals.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
                    BillAmt = Amt + Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(FinalAmount)", "LedgerId<>0").ToString()), 2);
                } else {
                    BillAmt = Amt + 0;
                }
                if (chkAutoRoundOff.IsChecked == true) {
                    // Auto round-off moves the bill to the nearest whole number using Math.Round's
                    // default round-half-to-even. For example 1049.63 becomes 1050 with round-off
                    // 0.37, and 1050.5 becomes 1050 with round-off -0.5.
                    RoundOFf = Math.Round(Math.Round(BillAmt) - BillAmt, 2);
                    txtRoundOff.Text = RoundOFf.ToString();
                } else {
                    // With auto round-off off, the user's round-off text is used; non-numeric text
                    // throws a FormatException out of this method.
                    RoundOFf = Convert.ToDouble(txtRoundOff.Text.ToString());
                }
                RoundAmt = BillAmt + RoundOFf;

                txtGrandTot.Text = RoundAmt.ToString();

                // One ledger line per summary row, carrying the unsigned Amount, an exchange rate
                // of 1 and both flags false; the AccTotals rows are merged in after it.
                var tmpL = from b in Dt.AsEnumerable()
                           select new
                           {
                               VchSeriesId = 0,
                               LedgerId = b.Field<int>("LedgerId"),
                               LedgerName = b.Field<String>("LedgerName"),
                               Amount = b.Field<decimal>("Amount"),
                               RateOfExchange = Convert.ToDecimal(1),
                               amountInPtyCur = b.Field<decimal>("Amount"),
                               IsminusEntry = Convert.ToBoolean(0),
                               RoundOff = Convert.ToBoolean(0),
                               rndOffPtyIdx = 0,
                               Field19 = Convert.ToDecimal(0)
                           };
                AccDetail = Util.ToDataTable(tmpL.ToList());
                // Merge appends the AccTotals rows, and any of their columns missing from
                // AccDetail are added to it.
                AccDetail.Merge(AccTotals);
            }
        }
        /// <summary>
        /// Recomputes every surcharge row in AccTotals as a percentage of its parent ledger's
        /// amount; an empty table returns at once.
        /// </summary>
        private void ComputeSubLedgerValues() {
            if (AccTotals.Rows.Count == 0) {
                return;
            }
            String Filter;
            Filter = "IsSurcharge = 1";
            DataRow[] SearchedRows = AccTotals.Select(Filter);
            for (int i = 0; i < SearchedRows.Length; i++) {
                int LedgerId = 0;
                LedgerId = Convert.ToInt32(SearchedRows[i]["LedgerId"].ToString());
                // For example a parent amount of 200 with a 5 percent surcharge gives 10.00 here.
                SearchedRows[i]["Amount"] = Math.Round(GetSubLedgerVal(AccTotals, LedgerId), 2);
            }
        }
        /// <summary>
        /// Finds the row for LedgerId, reads its parent ledger and percentage, and returns the
        /// parent's Amount times the percentage over 100, rounded to two places. For example a
        /// parent of 333.33 at 2.5 percent gives 8.33. First throws InvalidOperationException if
        /// either ledger id has no row.
        /// </summary>
        private double GetSubLedgerVal(DataTable Dat, int LedgerId) {
            int PLedgId = 0;
            double vAmt = 0;
            String Expn = string.Empty;
            DataRow Row1 = Dat.AsEnumerable().Where(r => r.Field<int>("LedgerId").Equals(LedgerId)).First();
            PLedgId = Convert.ToInt32(Row1["SurchargeParentLedger"].ToString());
            vAmt = Convert.ToDouble(Dat.AsEnumerable().Where(r => r.Field<int>("LedgerId").Equals(LedgerId)).First()["SurchargePercent"].ToString());
            return Math.Round(Convert.ToDouble(Dat.AsEnumerable().Where(r => r.Field<int>("LedgerId").Equals(PLedgId)).First()["Amount"].ToString()) * vAmt / 100, 2);
        }

        /// <summary>
        /// Total of Qty, free and replacement quantity over item rows, each sum rounded to two
        /// places; no item rows gives 0. For example Qty 5, FQty 1 and RplQty 0 give 6. GetItemDet
        /// is rebuilt for each Compute call.
        /// </summary>
        private double getQtyTot() {
            double Value = 0;
            if (GetItemDet().Select("").Count() > 0) {
                Value = Value + Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(Qty)", "").ToString()), 2);
                Value = Value + Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(FQty)", "").ToString()), 2);
                Value = Value + Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(RplQty)", "").ToString()), 2);
            }
            return Value;
        }
        /// <summary>
        /// One table row per grid line with a non-zero ItemId, so an empty new-line row is left
        /// out. The column names follow the property names, which getQtyTot's Compute expressions
        /// rely on.
        /// </summary>
        private DataTable GetItemDet() {
            DataTable ItemDetAdd = new DataTable();
            var tmpConfig = from b in SalesItems.Where(b => b.ItemId != 0) select new
            {
                Slno = b.Slno,
                ItemId = b.ItemId,
                MRP = b.MRP,
                Unit = b.Unit,
                Qty = b.Qty,
                InputRate = b.InputRate,
                LineDiscountPercent = b.LineDiscountPercent,
                LineDiscountAmount = b.LineDiscountAmount,
                CashDiscPercentAmt = b.CashDiscPercentAmt,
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
                StockException = b.StockException,
                CostException = b.CostException,
                LandingCost = b.LandingCost  ,
                FQty = b.FQty,
                RplQty = b.RplQty,
                PriceListId = b.PriceListId,
                SchemeId = b.SchemeId,
                IsReverseCharge = b.IsReverseCharge
            };
            // The anonymous list is turned into the table passed to the save and summed by
            // getQtyTot.
            ItemDetAdd = Util.ToDataTable(tmpConfig.ToList());
            return ItemDetAdd;
        }
        /// <summary>
        /// Merges every row's tax configuration into one table and projects it into the fixed
        /// column set saved with the order. Field&lt;T&gt; throws if any of these columns holds a
        /// null or another type.
        /// </summary>
        private DataTable GetItemTaxDet() {
            DataTable ItmAdd = new DataTable();
            ItmAdd = new SalesItemsViewModel().TaxConf.Clone();
            foreach (SalesItemsViewModel SItm in SalesItems) {
                ItmAdd.Merge(SItm.TaxConf);
            }
            var tmpTax = from b in ItmAdd.AsEnumerable() select new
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
            return Util.ToDataTable(tmpTax.ToList());
        }

        //START OF SALES ITEMS WINDOW FUNCTIONS
        private void KeyPressItemDetDataGrid(object sender, KeyEventArgs e) {
            // Handles keys in the item grid by column. Enter on column 1 leaves the grid once
            // lines exist. Enter on column 2 loads the price-list rate, on 3 and 4 it recalculates
            // (4 also applies schemes), and on 5 to 11 it steps through the configured input
            // columns and finally validates stock and cost. F3 shows MRP-wise stock, Escape and
            // Down work the item list, typing in column 1 filters it, and other keys start
            // editing.
            string TxtEntered = string.Empty;
            int colIndex = 0;
            int RowIndex = 0;
            // A key with no selected cell is ignored.
            if (ItemsGrid.SelectedCells.Count == 0)
                return;
            DataGridCell SelCell = Dg.GetCell(ItemsGrid.SelectedCells[0]);
            colIndex = Dg.GetFocusCell(sender, e);
            ItemGridCurCol = colIndex;
            RowIndex = Dg.GetRowIndex(SelCell);
            DataGridCell cellForString = Dg.GetCell(RowIndex, colIndex, ItemsGrid);
            // The typed text is read from the cell's edit TextBox; outside editing it stays empty,
            // so the filter then matches every item.
            if (cellForString.Content is TextBox) {
                TxtEntered = ((TextBox)cellForString.Content).Text;
            }
            if (e.Key == Key.Return) {
                if (colIndex == 1) {
                    // With lines already present, Enter on column 1 goes to the ledger grid, or to
                    // narration when there are no ledger rows.
                    if (SalesItems.Count() != 0)
                    {
                        if (AccTotals.DefaultView.Count != 0)                        
                        {
                            e.Handled = true;
                            LedgerDisplayGrid.Focus();
                            // The ledger grid gets its first row and third column as the current
                            // cell, so the user starts on the editable amount.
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
                    else
                    {
                        e.Handled = true;
                        // With no lines yet, Enter moves on to column 2 of the same row instead of
                        // leaving the grid.
                        DataGridCell Cell1 = Dg.GetCell(RowIndex, 2, ItemsGrid);
                        Cell1.IsSelected = true;
                        Cell1.Focus();
                    }
                } else if (colIndex == 2) {
                    e.Handled = true;
                    SalesItemsViewModel SItm = (SalesItemsViewModel)ItemsGrid.SelectedItem;
                    DataRow row = GetData.GetMrpWiseSelRate(SItm.ItemId, SItm.MRP, Convert.ToInt32(txtPriceList.Tag.ToString()), SItm.Unit, Convert.ToInt32(txtCustomer.Tag.ToString()));

                    double rate = 0;

                    // With COMPUTETAXABLERATEFROMMRP the rate already on the row is kept;
                    // otherwise the looked-up DisplayRate replaces it. Cost is refreshed either
                    // way, which the cost check uses.
                    if (HorizonMainClass.CompanyConfig.COMPUTETAXABLERATEFROMMRP) {
                        rate = SItm.InputRate;
                    } else {
                        rate = Convert.ToDouble(row["DisplayRate"].ToString());
                    }

                    SItm.Cost = Convert.ToDouble(row["Cost"].ToString());
                    SItm.InputRate = rate;
                    // The base unit rate is the rate divided by the units per pack. For example, a
                    // rate of 240 per outer with 12 per outer gives 20. A case rate of 2400 with
                    // 12 per outer and 10 outers per case also gives 20.
                    if (SItm.Unit == "OUTER") {
                        SItm.BaseUnitRate = rate / SItm.NosPerOuter;
                    } else if (SItm.Unit == "CASES") {
                        SItm.BaseUnitRate = rate / (SItm.NosPerOuter * SItm.OuterPerCase);
                    } else {
                        SItm.BaseUnitRate = rate;
                    }

                    AccountTotalsCalc();
                    DataGridCell Cell1 = Dg.GetCell(RowIndex, colIndex + 1, ItemsGrid);
                    Cell1.IsSelected = true;
                    Cell1.Focus();
                } else if (colIndex >= 3 && colIndex < 5) {
                    e.Handled = true;
                    SalesItemsViewModel SItm = (SalesItemsViewModel)ItemsGrid.SelectedItem;
                    if (colIndex == 4) {
                        // ApplyScheme recalculates the row and totals itself and moves focus to
                        // column 5.
                        ApplyScheme(Convert.ToDateTime(DtpEntryDate.SelectedDate), SItm, RowIndex);
                    } else {
                        SItm.CalculateValues();
                        AccountTotalsCalc();
                        DataGridCell Cell1 = Dg.GetCell(RowIndex, colIndex + 1, ItemsGrid);
                        Cell1.IsSelected = true;
                        Cell1.Focus();
                    }
                } else if (colIndex >= 5 && colIndex <= 11) {
                    // The next column is the first enabled optional input after the current one.
                    // For example from column 5, with discount percent off and discount amount on,
                    // it is 7; from 7 with only free quantity enabled it is 10. If none is
                    // enabled, the current column is the last.
                    int NextCol = 0;
                    bool IsLast = true;
                    if (colIndex < 6 && HorizonMainClass.CompanyConfig.INPUTDISCPERINBILLING) {
                        NextCol = 6;
                        IsLast = false;
                    } else if (colIndex < 7 && HorizonMainClass.CompanyConfig.INPUTDISCAMTINBILLING) {
                        NextCol = 7;
                        IsLast = false;
                    } else if (colIndex < 8 && HorizonMainClass.CompanyConfig.INPUTSCHEMEPERINBILLING) {
                        NextCol = 8;
                        IsLast = false;
                    } else if (colIndex < 9 && HorizonMainClass.CompanyConfig.INPUTSCHEMEAMTINBILLING) {
                        NextCol = 9;
                        IsLast = false;
                    } else if (colIndex < 10 && HorizonMainClass.CompanyConfig.INPUTFREEINBILLING) {
                        NextCol = 10;
                        IsLast = false;
                    } else if (colIndex < 11 && HorizonMainClass.CompanyConfig.INPUTREPLACEMENTINBILLING) {
                        NextCol = 11;
                        IsLast = false;
                    }
                    if (IsLast) {
                        SalesItemsViewModel SItm = (SalesItemsViewModel)ItemsGrid.SelectedItem;
                        // Validation runs only for a row with an item and some quantity; otherwise
                        // Enter is swallowed and focus stays put.
                        if (SItm.ItemId != 0) {
                            if (SItm.Qty + SItm.FQty + SItm.RplQty > 0) {
                                // When both checks pass, the row is recalculated, its exception
                                // flags are cleared, the row lock is released and focus returns to
                                // column 1 of the same row for the next item.
                                if (ValidateStock(SItm) && ValidateCost(SItm)) {
                                    SItm.CalculateValues();
                                    SItm.StockException = false;
                                    SItm.CostException = false;
                                    IsEditingRow = false;
                                    AccountTotalsCalc();
                                    DataGridCell Cell1 = Dg.GetCell(RowIndex, 1, ItemsGrid);
                                    Cell1.IsSelected = true;
                                    Cell1.Focus();
                                } else
                                {
                                    // Stock is reported before cost. The flag is set on the row
                                    // and stays in the saved item data, and focus goes back to
                                    // column 4 for correction.
                                    if (ValidateStock(SItm) == false)
                                    {
                                        DlgMessage.ShowHandlerDialog("Insuficient Stock");
                                        SItm.StockException = true;
                                    }
                                    else if (ValidateCost(SItm) == false)
                                    {
                                        DlgMessage.ShowHandlerDialog("NetValue Less Than Cost");
                                        SItm.CostException = true;
                                    }
                                    e.Handled = true;
                                    AccountTotalsCalc();
                                    DataGridCell Cell1 = Dg.GetCell(RowIndex, 4, ItemsGrid);
                                    Cell1.IsSelected = true;
                                    Cell1.Focus();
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
                    else
                    {
                        e.Handled = true;
                        ((SalesItemsViewModel)ItemsGrid.SelectedItem).CalculateValues();
                        AccountTotalsCalc();
                        DataGridCell Cell1 = Dg.GetCell(RowIndex, NextCol, ItemsGrid);
                        Cell1.IsSelected = true;
                        Cell1.Focus();
                    }
                }
            } else if (e.Key == Key.F3) {
                // F3 shows the popup only when the item has more than one MRP-wise stock row.
                DataTable dt = new DataTable();
                if (ItemsGrid.SelectedItem != null) {
                    SalesItemsViewModel SItm = (SalesItemsViewModel)ItemsGrid.SelectedItem;
                    dt = GetData.GetMrpWiseStock(SItm.ItemId);
                    if (dt.Rows.Count > 1) {
                        mrpWiseStkNotifications.AddNotification(new Notification { Title = "MRP Wise Stock", ImageUrl = "pack://application:,,,/Resources/notification-icon.png", Message = "", NDataTbl = dt });
                    }
                }
            } else if (e.Key == Key.Escape) {
                // Escape on column 1 only hides the item list; the row lock stays as it is.
                if (colIndex == 1) {
                    if (ItemsChildDisplayGrid.Visibility != Visibility.Hidden) {
                        ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                    }
                }
            } else if (e.Key == Key.Up) {
                // Moving up releases the row lock, so another row's item column can be edited.
                IsEditingRow = false;
            } else if (e.Key == Key.Down) {
                // Down enters the item list only when it is visible and the last filter matched at
                // least one item.
                if (colIndex == 1 && ItemsChildDisplayGrid.Visibility == Visibility.Visible && i > 0) {
                    e.Handled = true;
                    ItemsChildDisplayGrid.Focus();
                    ItemsChildDisplayGrid.CurrentCell = new DataGridCellInfo(ItemsChildDisplayGrid.Items[0], ItemsChildDisplayGrid.Columns[0]);
                }
            } else if (colIndex == 1) {
                if (ItemsChildDisplayGrid.Visibility == Visibility.Visible) {
                    IBindingListView view = Dt.DefaultView;
                    // The typed text is escaped for the DataView filter, so quotes and like
                    // wildcards in the input do not break the filter expression.
                    view.Filter = "ListName like '%" + Util.Listname(TxtEntered.Trim()) + "%' Or ItemCode Like '" + WindowControlFlow.EscapeLike(TxtEntered.Trim()) + "%'";
                    // The match count is kept in i for the Down key check.
                    i = view.Count;
                }
            } else {
                // Any other key starts editing the cell, so typing goes straight into it.
                if (e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up) {
                    ItemsGrid.BeginEdit();
                }
            }
        }

        /// <summary>
        /// Passes unless the company blocks minus stock and the user has no override. It then fails
        /// when base quantity plus free and replacement quantity exceeds Stock; for example 10 + 2
        /// + 0 against a stock of 11 fails.
        /// </summary>
        private bool ValidateStock(SalesItemsViewModel AddDat) {
            bool Value = true;
            if (HorizonMainClass.CompanyConfig.AllowMinusStock == false && (HorizonMainClass.UserSplRights.OverRideStockCheckInSales == false)) {
                if (AddDat.BaseUnitQty+AddDat.FQty + AddDat.RplQty > AddDat.Stock) {
                    Value = false;
                }
            }
            return Value;
        }

        /// <summary>
        /// Unless the user can override, the net value per base unit is (Taxable + TaxTot) /
        /// BaseUnitQty and must not be below Cost. For example 100 + 18 over 10 units gives 11.8,
        /// which fails against a cost of 12. With BaseUnitQty 0 the double division gives infinity
        /// or NaN, neither compares below Cost, so the check passes.
        /// </summary>
        private bool ValidateCost(SalesItemsViewModel AddDat) {
            bool Value = true;
            if (HorizonMainClass.UserSplRights.OverRideCostCheckInSales == false) {
                if (((AddDat.Taxable + AddDat.TaxTot)/AddDat.BaseUnitQty) < AddDat.Cost) {
                    Value = false;
                }
            }
            return Value;
        }
        /// <summary>
        /// Blocks picking an item whose stock is zero or less, unless the company allows minus
        /// stock or the user has the override.
        /// </summary>
        private bool AllowNegetiveStockBilling(double CurrentStock) {
            bool Value = true;
            if ((HorizonMainClass.CompanyConfig.AllowMinusStock == false) && (HorizonMainClass.UserSplRights.OverRideStockCheckInSales == false) && (CurrentStock <= 0)) {
                Value = false;
            }
            return Value;
        }
        /// <summary>
        /// Looks up schemes for the row's item, quantity, date and item total. When exactly one
        /// scheme matches, it copies the scheme id, amount and percent onto the row. It then either
        /// sets free quantity on this row, adds a separate free row, or just recalculates. It
        /// recomputes totals and, when called from the grid, moves focus to column 5.
        /// </summary>
        private void ApplyScheme(DateTime BillDate, SalesItemsViewModel CurRow, int RowIndex = -1) {
            // The date is passed to the lookup as text in month/day/year order.
            String BillDat = Convert.ToDateTime(BillDate).ToString("MM/dd/yyyy");
            DataTable SchemeDet = new DataTable();
            SchemeDet = GetData.GetItemSchemeDet(CurRow.ItemId , CurRow.Qty,  BillDat,CurRow.ItemTotal);
            // A scheme is applied only when exactly one matches. No match, or several matches,
            // leaves the row without a scheme; free lines (no quantity) keep theirs.
            if (SchemeDet.Rows.Count == 1) {
                foreach (DataRow dr in SchemeDet.Rows) {
                    simpleMessageNotification.AddNotification(new Notification { Title = "DORMEFEN", ImageUrl = "/HorizonERP 2013;component/Resources/notification-icon.png", Message = "Scheme Applied : " + dr["SchemeName"].ToString() });
                    CurRow.SchemeId = Convert.ToInt32(dr["SchemeId"].ToString());
                    CurRow.LineSchemeAmount = Convert.ToDouble(dr["DiscAmt"].ToString());
                    CurRow.LineSchemePercent = Convert.ToDouble(dr["DiscPer"].ToString());
                    // The free product is this same item, so the free quantity goes onto this row.
                    if ((CurRow.ItemId == Convert.ToInt32(dr["FreeProdId"].ToString())) && (Convert.ToDouble(dr["FreeQty"].ToString()) != 0)) {
                        CurRow.FQty = Convert.ToDouble(dr["FreeQty"].ToString());
                        CurRow.CalculateValues();
                        AccountTotalsCalc();
                        if (RowIndex != -1) {
                            DataGridCell CellEdit = Dg.GetCell(RowIndex, 5, ItemsGrid);
                            CellEdit.IsSelected = true;
                            CellEdit.Focus();
                        }
                    } else if ((CurRow.ItemId != Convert.ToInt32(dr["FreeProdId"].ToString())) && (Convert.ToDouble(dr["FreeQty"].ToString()) != 0)) {
                        CurRow.CalculateValues();
                        IsEditingRow = false;
                        AccountTotalsCalc();
                        if (RowIndex != -1) {
                            DataGridCell CellEdit = Dg.GetCell(RowIndex, 5, ItemsGrid);
                            CellEdit.IsSelected = true;
                            CellEdit.Focus();
                        }
                        NewFreeItem(Convert.ToInt32(dr["FreeProdId"].ToString()), Convert.ToDouble(dr["FreeQty"].ToString()), Convert.ToInt32(dr["SchemeId"].ToString()));
                        if (RowIndex != -1) {
                            IsEditingRow = true;
                        }
                    } else {
                        CurRow.CalculateValues();
                        AccountTotalsCalc();
                        if (RowIndex != -1) {
                            DataGridCell CellEdit = Dg.GetCell(RowIndex, 5, ItemsGrid);
                            CellEdit.IsSelected = true;
                            CellEdit.Focus();
                        }
                    }
                }
            } else {
                // When no single scheme matches, a scheme already on a row with quantity is
                // removed along with its amount, percent and free quantity.
                if (CurRow.SchemeId != 0 && CurRow.Qty > 0) {
                    CurRow.SchemeId = 0;
                    CurRow.LineSchemeAmount = 0;
                    CurRow.LineSchemePercent = 0;
                    CurRow.FQty = 0;
                }
                CurRow.CalculateValues();
                AccountTotalsCalc();
                if (RowIndex != -1) {
                    DataGridCell CellEdit = Dg.GetCell(RowIndex, 5, ItemsGrid);
                    CellEdit.IsSelected = true;
                    CellEdit.Focus();
                }
            }
        }
        /// <summary>
        /// Shows the selected row's unit in a message box.
        /// </summary>
        private void RowColorButton_Click(object sender, RoutedEventArgs e) {
            int itemCount = SalesItems.Count();
            MessageBox.Show(((SalesItemsViewModel)ItemsGrid.SelectedItem).Unit.ToString());
        }
        /// <summary>
        /// On first focus with nothing selected, the first row is selected and its item column
        /// focused. Nothing happens if that row's container has not been generated yet.
        /// </summary>
        private void ItemsGrid_GotFocus_1(object sender, RoutedEventArgs e) {
            int colIndex = 0;
            int RowIndex = 0;
            colIndex = Dg.GetFocusColIndex(sender, e);
            RowIndex = Dg.GetFocusRowIndex(sender, e);
            if (ItemsGrid.SelectedItem == null && colIndex == 0 && RowIndex == 0) {
                DataGridRow row = ItemsGrid.ItemContainerGenerator.ContainerFromItem(ItemsGrid.Items[0]) as DataGridRow;
                if (row != null) {
                    row.IsSelected = true;
                    DataGridCell Cell = Dg.GetCell(0, 1, ItemsGrid);
                    Cell.IsSelected = true;
                    Cell.Focus();
                }
            }
        }
        /// <summary>
        /// Starting an edit on column 1 locks that row and opens the item list, reloaded for the
        /// current price list each time. An attempt on another row's item column is cancelled while
        /// a lock is held. Editing any other column releases the lock.
        /// </summary>
        private void ItemsGrid_BeginningEdit_1(object sender, DataGridBeginningEditEventArgs e) {
            int colIndex = Dg.FindColIndex(e.Column);
            Dg.FindRowIndex(e.Row);
            if (colIndex == 1) {
                if (IsEditingRow == false) {
                    IsEditingRow = true;
                    _currentEditingRow = e.Row;
                } else {
                    if (e.Row != _currentEditingRow) {
                        e.Cancel = true;
                    }
                }
                ItemsChildDisplayGrid.Visibility = Visibility.Visible;
                Dt = ItemList();
                ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
            } else
            {
                IsEditingRow = false;
            }
        }
        /// <summary>
        /// A cancelled edit releases the lock, and a commit is refused while the lock is held, so
        /// the row stays in edit until an item is picked.
        /// </summary>
        private void ItemsGrid_RowEditEnding_1(object sender, DataGridRowEditEndingEventArgs e) {
            int rowindex = Dg.FindRowIndex(e.Row);
            if (e.EditAction == DataGridEditAction.Cancel) {
                IsEditingRow = false;
            } else if (e.EditAction == DataGridEditAction.Commit) {
                if (IsEditingRow == true) {
                    e.Cancel = true;
                }
            }
        }

        //END OF SALES ITEMS WINDOW FUNCTIONS

        //START OF ITEM CHILD GRID FUNCTIONS
        public void FormatDisplayGrid(DataGrid DisplayGrid) {
            // Sets widths for the first four columns and hides columns 4 to 17; the grid needs at
            // least 18 columns or the indexer throws.
            DisplayGrid.Columns[0].Width = 270;
            DisplayGrid.Columns[1].Width = 50;
            DisplayGrid.Columns[2].Width = 80;
            DisplayGrid.Columns[3].Width = 80;
            DisplayGrid.Columns[4].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[5].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[6].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[7].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[8].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[9].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[10].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[11].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[12].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[13].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[14].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[15].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[16].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[17].Visibility = System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// Keys in the item list. Enter picks the current item into the locked row after a stock
        /// check, moves focus to the MRP or rate column, shows billing history and MRP-wise stock,
        /// and fills the selected row from the item's detail row. Backspace and Escape close the
        /// list and return to column 1.
        /// </summary>
        private void DisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e) {
            int ind = 0;
            DataTable BillingHistoryTab = new DataTable();
            DataTable MrpStkTab = new DataTable();
            if (e.Key == Key.Return) {
                DataRowView row = ItemsChildDisplayGrid.CurrentCell.Item as DataRowView;
                if (row != null) {
                    int ItemId = 0;
                    ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                    // The locked row's index is used for every focus move below, so it must still
                    // be set from BeginningEdit.
                    ind = Dg.FindRowIndex(_currentEditingRow);
                    if (AllowNegetiveStockBilling(Convert.ToDouble(row.Row["StockBalance"].ToString())))
                    {
                        DataGridCell CellFocus = new DataGridCell();
                        // With MRP input enabled, focus goes to column 2; otherwise it skips to
                        // column 4.
                        if (HorizonMainClass.CompanyConfig.INPUTMRPINBILLING)
                        {
                            CellFocus = Dg.GetCell(ind, 2, ItemsGrid);
                        }
                        else
                        {
                            CellFocus = Dg.GetCell(ind, 4, ItemsGrid);
                        }
                        CellFocus.IsSelected = true;
                        CellFocus.Focus();
                        ItemId = Convert.ToInt32(row.Row["ItemId"].ToString());
                        DataTable SingleItem = new DataTable();
                        SingleItem.Clear();
                        // Item detail is looked up for this item under the current price list,
                        // customer and godown, so those header fields must be filled first.
                        DataTable ItemDet = GetData.GetMastDataForViewEdit("SalesItemAdd", ItemId, Convert.ToInt32(txtPriceList.Tag.ToString()), Convert.ToInt32(txtCustomer.Tag.ToString()), Convert.ToInt32(txtGodown.Tag.ToString()));
                        // Renumbering runs before Slno is set from Count. Because the row being
                        // filled is already in the collection, Count is its number when it is the
                        // last row; for example two filled rows plus this one give 3.
                        ReCalculateSlno();

                        // Billing history is looked up for every customer except tag 24.
                        if (Convert.ToInt32(txtCustomer.Tag.ToString()) != 24)
                        {
                            BillingHistoryTab = GetData.GetItemBillingHistory(Convert.ToInt32(txtCustomer.Tag.ToString()), ItemId);
                            if (BillingHistoryTab.Rows.Count > 0)
                            {
                                growlNotifications.AddNotification(new Notification { Title = "BILLING HISTORY", ImageUrl = "pack://application:,,,/Resources/notification-icon.png", Message = "", NDataTbl = BillingHistoryTab });
                            }
                        }

                        MrpStkTab = GetData.GetMrpWiseStock(ItemId);
                        if (MrpStkTab.Rows.Count > 1)
                        {
                            mrpWiseStkNotifications.AddNotification(new Notification { Title = "MRP Wise Stock", ImageUrl = "pack://application:,,,/Resources/notification-icon.png", Message = "", NDataTbl = MrpStkTab });
                        }

                        foreach (DataRow dr in ItemDet.Rows)
                        {
                            // The selected grid row is filled in place rather than a new row being
                            // created.
                            SalesItemsViewModel SalesItemsViewModel = (SalesItemsViewModel)ItemsGrid.SelectedItem;
                            SalesItemsViewModel.Slno = SalesItems.Count;
                            SalesItemsViewModel.ItemName = dr["ItemName"].ToString().Trim();
                            SalesItemsViewModel.ItemId = Convert.ToInt32(dr["ItemId"].ToString());
                            SalesItemsViewModel.ItemBaseUnitId = (int)dr["UnitId"];
                            SalesItemsViewModel.ItemBaseUnitName = (string)dr["UnitName"];
                            SalesItemsViewModel._InputUnitList.Add((string)dr["UnitName"]);
                            SalesItemsViewModel._InputUnitList.Add("OUTER");
                            SalesItemsViewModel._InputUnitList.Add("CASES");
                            SalesItemsViewModel.Unit = (string)dr["LastSInputUnit"];
                            SalesItemsViewModel.MRP = Convert.ToDouble(dr["Mrp"]);
                            SalesItemsViewModel.TaxPer = Convert.ToDouble(dr["TaxPer"]);

                            // The rate is the MRP exclusive of tax when COMPUTETAXABLERATEFROMMRP
                            // is set; otherwise it is the selling rate.
                            if (HorizonMainClass.CompanyConfig.COMPUTETAXABLERATEFROMMRP)
                            {
                                SalesItemsViewModel.InputRate = Convert.ToDouble(dr["MrpExclOfTax"]);
                            }
                            else
                            {
                                SalesItemsViewModel.InputRate = Convert.ToDouble(dr["SelRate"]);
                            }

                            SalesItemsViewModel.ItemTaxConfId = (int)dr["TaxConfId"];
                            SalesItemsViewModel.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                            SalesItemsViewModel.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                            SalesItemsViewModel.OuterPerCase = (int)dr["OuterPerCase"];
                            SalesItemsViewModel.NosPerOuter = (int)dr["NosPerOuter"];
                            SalesItemsViewModel.MaintainBatch = (bool)dr["MaintainBatch"];
                            SalesItemsViewModel.MaintainPartNo = (bool)dr["MaintainPartNo"];
                            SalesItemsViewModel.MrpTax = (bool)dr["MrpTax"];
                            SalesItemsViewModel.MrpInclOfTax = (bool)dr["MrpIncTax"];
                            SalesItemsViewModel.TaxableInclusiveOfScheme = (bool)dr["TaxableInclusiveOfScheme"];
                            // The tax configuration is fetched for this customer, item and tax
                            // configuration with transaction type S.
                            SalesItemsViewModel.TaxConf = GetTaxConf(Convert.ToInt32(txtCustomer.Tag.ToString()), SalesItemsViewModel.ItemId, SalesItemsViewModel.ItemTaxConfId, "S");
                            // The base-unit rate comes from the default selling rate, separate
                            // from the input rate set above.
                            SalesItemsViewModel.BaseUnitRate = Convert.ToDouble(dr["DefaultSelRate"]);
                            SalesItemsViewModel.LineDiscountAmount = Convert.ToDouble(dr["DiscountAmt"]);
                            SalesItemsViewModel.LineDiscountPercent = Convert.ToDouble(dr["DiscountPer"]);
                            SalesItemsViewModel.AllowDecimalQty = (bool)dr["AllowDecimal"];
                            SalesItemsViewModel.OrdSeries = string.Empty;
                            SalesItemsViewModel.Stock = Convert.ToDouble(dr["StockBalance"]);
                            SalesItemsViewModel.Cost = Convert.ToDouble(dr["Cost"]);
                            SalesItemsViewModel.Discription = dr["Discription"].ToString().Trim();
                            // Committing the cell pushes the edited values through before focus
                            // moves on.
                            ItemsGrid.CommitEdit(DataGridEditingUnit.Cell, true);
                        }
                    }
                    else
                    {
                        // Stock blocked: the item is not applied and focus goes back to column 1
                        // to pick another.
                        MessageBox.Show("Insufficient Stock");
                        DataGridCell CellFocus = Dg.GetCell(ind, 1, ItemsGrid);
                        CellFocus.IsSelected = true;
                        CellFocus.Focus();
                        return;
                    }
                }
            } else if (e.Key == Key.Back) {
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                ind = Dg.FindRowIndex(_currentEditingRow);
                DataGridCell CellFocus = Dg.GetCell(ind, 1, ItemsGrid);
                CellFocus.IsSelected = true;
                CellFocus.Focus();
            } else if (e.Key == Key.Escape) {
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                ind = Dg.FindRowIndex(_currentEditingRow);
                DataGridCell CellFocus = Dg.GetCell(ind, 1, ItemsGrid);
                CellFocus.IsSelected = true;
                CellFocus.Focus();
            }
        }

        //END OF ITEM CHILD GRID FUNCTIONS

        //START OF KEY PRESS HANDLING METHODS

        private void KeyPressHandler(object sender, KeyEventArgs e) {
            // Keys in header text boxes: Enter, Backspace and Down go to the window control-flow
            // helper with DisplayGrid, and other keys filter DispGridData when the box is bound to
            // the grid.
            try {
                if (e.Key == Key.Return) {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                } else if (e.Key == Key.Back) {
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData, "");
                } else if (e.Key == Key.Down) {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                } else if (sender is HTextBox) {
                    HTextBox txt = (HTextBox)sender;
                    if (txt.BoundToDataGrid == true) {
                        WinCntrl.FilterDTableData(txt, DisplayGrid, DispGridData, "");
                    }
                }
            } catch (Exception ex) {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Focus on a bound header box reloads DispGridData for that box's list, binds and formats
        /// DisplayGrid, then applies the current filter. Focus on txtVno refreshes the voucher
        /// number and skips to the date when the series numbers automatically.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e) {
            try {
                if (sender is HTextBox) {
                    DisplayGrid.GridRowCount = 0;
                    HTextBox txt = (HTextBox)sender;
                    txt.IsEmpty = false;
                    txt.SelectAll();
                    if (txt.BoundToDataGrid == true) {
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = txt.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(txt.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(txt, DisplayGrid, DispGridData, "");
                    } else {
                        DispGridData.Clear();
                        if (txt.Name == "txtVno") {
                            GetVoucherNo();
                            if (IsManual == false) {
                                txtVno.IsEnabled = false;
                                DtpEntryDate.Focus();
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Same flow as the header key handler but over SearchDataGrid, with the filter column
        /// chosen by the search-mode radio buttons.
        /// </summary>
        private void SearChTexBoxKeyPressHandler(object sender, KeyEventArgs e) {
            try {
                if (e.Key == Key.Return) {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, SearchDataGrid);
                } else if (e.Key == Key.Back) {
                    WinCntrl.ControlBackKeyFlowHandler(sender, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                } else if (e.Key == Key.Down) {
                    WinCntrl.ControlDownArrowFlowHandler(sender, SearchDataGrid, DispGridData);
                } else if (sender is HTextBox) {
                    HTextBox txt = (HTextBox)sender;
                    if (txt.BoundToDataGrid == true) {
                        WinCntrl.FilterDTableData(txt, SearchDataGrid, DispGridData, GetFilterStr(txt));
                    }
                }
            } catch (Exception ex) {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Reloads the search list for the chosen date range and mode. Item-wise mode shows the
        /// item column and hides the godown column, and the other modes do the reverse.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e) {
            try {
                string FrDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                string ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
                if (sender is HTextBox) {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox txt = (HTextBox)sender;
                    txt.IsEmpty = false;
                    txt.SelectAll();
                    if (txt.BoundToDataGrid == true) {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = txt.GridDataName;
                        DispGridData = GetData.GetSalesOrderSearchList(FrDate, ToDate, WinCntrl.RadioButtonVal(optLedgerWise), WinCntrl.RadioButtonVal(optGodownWise), WinCntrl.RadioButtonVal(optItemWise));
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        if (WinCntrl.RadioButtonVal(optItemWise)) {
                            GridClmnGodown.Visibility = System.Windows.Visibility.Collapsed;
                            GridClmnItem.Visibility = System.Windows.Visibility.Visible;
                        } else {
                            GridClmnGodown.Visibility = System.Windows.Visibility.Visible;
                            GridClmnItem.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        WinCntrl.FilterDTableData(txt, SearchDataGrid, DispGridData, GetFilterStr(txt));
                    } else {
                        DispGridData.Clear();
                    }
                }
            } catch (Exception ex) {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        private void SearchTxtBoxFormatDisplayGrid() {
            try {
                // Needs at least five columns; the indexer throws otherwise, and the error is
                // logged.
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility = System.Windows.Visibility.Collapsed;
                SearchDataGrid.Columns[2].Visibility = System.Windows.Visibility.Collapsed;
                SearchDataGrid.Columns[3].Visibility = System.Windows.Visibility.Collapsed;
                SearchDataGrid.Columns[4].Visibility = System.Windows.Visibility.Collapsed;
            } catch (Exception ex) {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        
        //END OF KEY PRESS HANDLING METHODS

        //START OF GENERAL VOUCHER PROCESSING METHODS
        public void ReFreshScreen() {
            // Resets the screen for a new order. It restores control defaults, re-enables series
            // and number, binds a new item collection, reloads ledger heads and the series list,
            // and zeroes every shared total and reference. It then restores the carried header
            // values, refreshes the voucher number and focuses the customer. Errors are logged and
            // leave the screen partly reset.
            try {
                //Refresh all Ui controls
                GetChildControlsList GetChildCont = new GetChildControlsList();
                foreach (object obt in GetChildCont.GetChildren(MainGrid, 5)) {                  
                    WinCntrl.ApplyDefaults(obt);
                }

                chkDelete.IsEnabled = true;
                cmbSeries.IsEnabled = true;
                txtVno.IsEnabled = true;
                PrnFlg = false;
                SalesOrderId = 0;
                SalesItems.Clear();
                SalesItems = new SalesItemsCollection();
                // ItemsGrid is rebound because the field now points to a new collection.
                ItemsGrid.ItemsSource = SalesItems;
                AccTotals = GetData.ScreenAccountHeads("SALES");
                LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                TaxSummaryDisplayGrid.ItemsSource = new DataTable().DefaultView;
                AgnstSeries = string.Empty;
                AgnstVno = 0;
                AgnstFinYear = 0;
                ItemTotal = 0;
                TaxAbleAmt = 0;
                SalesAccountVal = 0;
                TaxTotal = 0;
                LineDiscountTotalAmt = 0;
                LineSchemeTotalAmt = 0;
                DiscAftTaxAmt = 0;
                BillingAddId = 0;
                AccDetail.Clear();
                AccTotals.Clear();
                AccTotals = GetData.ScreenAccountHeads("SALES");
                LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                cmdSave.Content = "Save";
                // The series list is reloaded before LoadTempValues sets the series text, so that
                // text can match an entry.
                cmbSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesSalesOrder", 0, 0, 0, 0).DefaultView;
                // Carried values are restored after the controls are defaulted, so they win, and
                // the voucher number is fetched after the series is back.
                LoadTempValues();
                GetVoucherNo();
                txtCustomer.Focus();
                IsEditingRow=false;
                _currentEditingRow = null;
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                FlOCustomerSummary.IsOpen = false;
                FlOPendingOrders.IsOpen = false;
                FlOSalesHistory.IsOpen = false;
                cmdSave.Content = "Save";
            } catch (Exception ex) {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        private void cmbSeries_SelectionChanged_1(object sender, SelectionChangedEventArgs e) {
            if (cmbSeries.SelectedValue != null) {
                // In Update mode the loaded voucher number is kept; only focus moves on.
                if (cmdSave.Content.ToString() != "Update") {
                    GetVoucherNo();
                    DtpEntryDate.Focus();
                } else {
                    DtpEntryDate.Focus();
                }
            }
        }
        /// <summary>
        /// Fills txtVno and IsManual from the voucher lookup for the selected series. An empty
        /// series text or a null selection leaves both as they were; when several rows come back,
        /// the last one wins.
        /// </summary>
        private void GetVoucherNo() {
            if (cmbSeries.Text != string.Empty) {
                try {
                    if (cmbSeries.SelectedValue != null) {
                        DataTable ChkAuto = new DataTable();
                        foreach (DataRow dr in GetData.GetVoucherNo(cmbSeries.SelectedValue.ToString().Trim(), 7, Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd)).Rows) {
                            Vno = Convert.ToInt32(dr["Vno"].ToString());
                            IsManual = Convert.ToBoolean(dr["IsManual"].ToString());
                            txtVno.Text = Vno.ToString();
                        }
                    }
                } catch (Exception ex) {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }
        /// <summary>
        /// Enter in the header lookup grid, by list name. For lists other than Customer and
        /// PriceList, the returned id is loaded as an order for update. PriceList re-prices every
        /// row. Customer fills the box, loads ledger info and asks for confirmation in the ledger
        /// summary dialog. Backspace returns to the source box.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e) {
            try {
                HTextBox SourceCont = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return) {
                    int LedgerId = 0;
                    e.Handled = true;
                    if (DisplayGrid.GridContentName != "Customer" && DisplayGrid.GridContentName != "PriceList")
                    {
                        LedgerId = WinCntrl.DataGridEnterKeyFlowHandler(SourceCont, DisplayGrid);
                        if (LedgerId != 0)
                        {
                            // The id returned by the helper is passed to LoadScreenData as an
                            // order id; 0 means nothing was picked and the screen stays as it is.
                            LoadScreenData(Convert.ToInt32(LedgerId), IsSalesOrder: false);
                            cmdSave.Content = "Update";
                            cmbSeries.IsEnabled = false;
                            txtVno.IsEnabled = false;
                            DisplayGrid.GridContentName = string.Empty;
                            SourceCont.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                    }
                    else if (DisplayGrid.GridContentName == "PriceList")
                    {
                        LedgerId = WinCntrl.DataGridEnterKeyFlowHandler(SourceCont, DisplayGrid);
                        ReCalculatePricelistRate();
                    }
                    else
                    {
                        DataRowView row = DisplayGrid.CurrentCell.Item as DataRowView;
                        if (row != null)
                        {
                            string Name = string.Empty;
                            string ID = string.Empty;
                            Name = row.Row[0].ToString();
                            ID = row.Row[1].ToString();
                            // The first column of the list row is taken as the name and the second
                            // as the id.
                            SourceCont.Text = Name.Trim();
                            SourceCont.Tag = ID.Trim();
                            DisplayGrid.GridContentName = string.Empty;
                            GetLedgerInfo(Convert.ToInt32(ID.Trim()));
                            // Confirming the summary moves on to the godown; declining clears the
                            // customer and returns to it.
                            if (DlgLedgerSum.ShowHandlerDialog("Ledger Summary", TransactionHistory(Convert.ToInt32(ID))))
                            {
                                txtGodown.Focus();
                            }
                            else
                            {
                                SourceCont.Clear();
                                SourceCont.Focus();
                            }
                        }
                    }
                } else if (e.Key == Key.Back) {
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    SourceCont.Focus();
                }
            } catch (Exception ex) {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Re-prices each row from the current price list by item and MRP, taking the rate and
        /// discounts and converting the rate to a base-unit rate. For example a CASES rate of 1200
        /// with 12 per outer and 5 outers per case gives 20. Totals are recomputed after each row.
        /// </summary>
        private void ReCalculatePricelistRate() {
            double Rate = 0;
            double Persentage = 0;
            double Amount = 0;
            if (SalesItems.Count > 0) {
                foreach (SalesItemsViewModel ITm in SalesItems) {
                    DataTable RateTab = new DataTable();
                    // If the price list has no row for this item and MRP, the line keeps its own
                    // rate and discounts.
                    Rate = ITm.InputRate; Persentage = ITm.LineDiscountPercent; Amount = ITm.LineDiscountAmount;
                    foreach (DataRow dr in GetData.GetItemMRPWiseListRate(Convert.ToInt32(txtPriceList.Tag), ITm.ItemId, ITm.MRP).Rows) {
                        Rate = Convert.ToDouble(dr["SelRate"].ToString().Trim());
                        Persentage = Convert.ToDouble(dr["DiscountPercent"].ToString().Trim());
                        Amount = Convert.ToDouble(dr["DiscountAmount"].ToString().Trim());
                    }
                    ITm.InputRate = Rate;
                    ITm.LineDiscountAmount = Amount;
                    ITm.LineDiscountPercent = Persentage;
                    if (ITm.Unit == "OUTER") {
                        ITm.BaseUnitRate = Rate / ITm.NosPerOuter;
                    } else if (ITm.Unit == "CASES") {
                        ITm.BaseUnitRate = Rate / (ITm.NosPerOuter * ITm.OuterPerCase);
                    } else {
                        ITm.BaseUnitRate = Rate;
                    }
                    AccountTotalsCalc();
                }
            }
        }
        /// <summary>
        /// Loads credit and price-list details for the picked customer and copies the price list
        /// into txtPriceList. With no row returned, the values from the previous customer stay in
        /// LedgerInfo and are still applied.
        /// </summary>
        private void GetLedgerInfo(long LedgerId) {
            DataSet pty = new DataSet();
            pty = GetData.GetLedgerIdInfoForSales(LedgerId);
            if (pty.Tables.Count >= 1) {
                foreach (DataRow dr in pty.Tables[0].Rows) {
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
            txtPriceList.Text = LedgerInfo.PriceListName;
            txtPriceList.Tag = LedgerInfo.PriceListId.ToString();
        }
        /// <summary>
        /// Enter on a search result loads that order for update with series and number locked;
        /// Backspace returns to the search box.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e) {
            try {
                HTextBox SourceCont = txtSearch;
                if (e.Key == Key.Return) {
                    FlOSalesHistory.IsOpen = false;
                    DataRowView row = SearchDataGrid.CurrentCell.Item as DataRowView;
                    if (row != null) {
                        int SalesId = 0;
                        AddData.Focus();
                        SalesId = Convert.ToInt32(row.Row["SalesOrderId"].ToString());
                        LoadScreenData(Convert.ToInt32(SalesId), IsSalesOrder: false);
                        cmdSave.Content = "Update";
                        cmbSeries.IsEnabled = false;
                        txtVno.IsEnabled = false;
                    }
                } else if (e.Key == Key.Back) {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    SourceCont.Focus();
                }
            } catch (Exception ex) {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        //END OF GENERAL VOUCHER PROCESSING METHODS

        //START OF BUTTON CLICK EVENTS
        private void cmdClear_Click(object sender, RoutedEventArgs e) {
            // Focus goes to the series rather than the customer box ReFreshScreen focuses.
            ReFreshScreen();
            cmbSeries.Focus();
        }
        
        //END OF BUTTON CLICK EVENTS

        //START OF FORM LOAD EVENT
        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e) {
            // The date pickers are set to today and copied into TempVal first, so the
            // LoadTempValues call inside ReFreshScreen restores today rather than an empty date.
            DtpEntryDate.SelectedDate = DateTime.Now;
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
        //END OF FORM LOAD EVENT

        //START OF LOCAL METHODS

        private DataTable ItemList() {
            // The item list is priced for the price list in txtPriceList.Tag, so changing the
            // price list changes the rates shown the next time editing starts.
            DataTable Dat = new DataTable();
            return GetData.GetItemListWithPrice(Convert.ToInt32(txtPriceList.Tag));
        }
        private DataTable SalesHistory() {
            DataTable Dat = new DataTable();
            return GetData.SalesOrderHistorySummary();
        }
        private DataTable TransactionHistory(int LedgerId) {
            DataTable Dat = new DataTable();
            return GetData.TransactionHistory(LedgerId);
        }
        private DataTable PendingOrders() {
            DataTable Dat = new DataTable();
            return GetData.PendingSaleseOrder();
        }
        private DataTable GetTaxConf(int LedgerId = 0, int ItemID = 0, int TaxConfId = 1, string TransactionType = "P") {
            DataTable Dat = new DataTable();
            // Builds the procedure call text from customer, item, tax configuration and
            // transaction type; this screen passes S.
            return GetData.PurchaseWindowTaxConf("GetItemTaxConfiguration " + LedgerId.ToString() + ", " + ItemID.ToString() + ", " + TaxConfId.ToString() + ",'" + TransactionType + "'");

        }
        private DataTable GetItemTaxConf(int PurchaseId = 0, int ItemId = 0, int ItemSlno = 1) {
            DataTable Dat = new DataTable();
            // The stored tax configuration of one saved line, found by order id, item id and line
            // number.
            return GetData.PurchaseWindowTaxConf("GetSalesOrderItemTaxConf " + PurchaseId.ToString() + ", " + ItemId.ToString() + ", " + ItemSlno.ToString() + "" + "");

        }
        private DataTable GetPoItemTaxConf(int PurchaseId = 0, int ItemId = 0, int ItemSlno = 1) {
            DataTable Dat = new DataTable();
            return GetData.PurchaseWindowTaxConf("GetSalesOrderItemTaxConf " + PurchaseId.ToString() + ", " + ItemId.ToString() + ", " + ItemSlno.ToString() + "" + "");
        }
        /// <summary>
        /// The filter column follows the search mode: ListName, GodownListName or ItemListName.
        /// With no mode checked, the filter is empty.
        /// </summary>
        private string GetFilterStr(HTextBox Input) {
            string Filter = string.Empty;
            if (optLedgerWise.IsChecked == true) {
                Filter = "ListName like '%" + Util.Listname(Input.Text) + "%'";
            } else if (optGodownWise.IsChecked == true) {
                Filter = "GodownListName like '%" + Util.Listname(Input.Text) + "%'";
            } else if (optItemWise.IsChecked == true) {
                Filter = "ItemListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            return Filter;
        }
        private void cmdPendingOrder_Click_1(object sender, RoutedEventArgs e) {
            // The flyout is toggled and its list reloaded on every click, whether it opens or
            // closes.
            FlOPendingOrders.IsOpen = !FlOPendingOrders.IsOpen;
            POrdDisplayGrid.ItemsSource = PendingOrders().DefaultView;
        }
        private void cmdTranSummary_Click_1(object sender, RoutedEventArgs e) {
            FlOCustomerSummary.IsOpen = false;
            FlOSalesHistory.IsOpen = !FlOSalesHistory.IsOpen;
            PurchaseHistoryDisplayGrid.ItemsSource = SalesHistory().DefaultView;
        }
        private void cmdLedgerSummary_Click_1(object sender, RoutedEventArgs e) {
            FlOSalesHistory.IsOpen = false;
            // Opening the customer summary closes sales history; it reads the current customer
            // tag.
            FlOCustomerSummary.IsOpen = !FlOCustomerSummary.IsOpen;
            CustomerSummaryDisplayGrid.ItemsSource = TransactionHistory(Convert.ToInt32(txtCustomer.Tag)).DefaultView;
        }
        
        /// <summary>
        /// Enter in the ledger grid recomputes the totals with the edited amount, and on the last
        /// row moves on to narration.
        /// </summary>
        private void LedgerDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e) {
            int colIndex = 0;
            int RowIndex = 0;
            if (LedgerDisplayGrid.SelectedCells.Count == 0) return;
            DataGridCell SelCell = Dg.GetCell(LedgerDisplayGrid.SelectedCells[0]);
            colIndex = Dg.GetFocusCell(sender, e);
            RowIndex = Dg.GetRowIndex(SelCell);
            int Count = AccTotals.Rows.Count;
            if (e.Key == Key.Return) {
                AccountTotalsCalc();
                if (RowIndex == (Count - 1)) {
                    txtNarration.Focus();
                }

            }
        }
        /// <summary>
        /// Enter on a history row loads that order for update with series and number locked.
        /// </summary>
        private void PurchaseHistoryDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                FlOSalesHistory.IsOpen = false;
                DataRowView row = PurchaseHistoryDisplayGrid.CurrentCell.Item as DataRowView;
                if (row != null) {
                    int SalesId = 0;
                    AddData.Focus();
                    SalesId = Convert.ToInt32(row.Row["SalesOrderId"].ToString());
                    LoadScreenData(Convert.ToInt32(SalesId), IsSalesOrder: false);
                    cmdSave.Content = "Update";
                    cmbSeries.IsEnabled = false;
                    txtVno.IsEnabled = false;
                }
            }
        }
        /// <summary>
        /// Enter on a pending order copies it into a new order, so the caption stays Save and the
        /// save creates a new record against it.
        /// </summary>
        private void POrdDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                FlOPendingOrders.IsOpen = false;
                DataRowView row = POrdDisplayGrid.CurrentCell.Item as DataRowView;
                if (row != null) {
                    int SalesId = 0;
                    AddData.Focus();
                    SalesId = Convert.ToInt32(row.Row["SalesOrderId"].ToString());
                    LoadScreenData(Convert.ToInt32(SalesId), IsSalesOrder: true);
                    cmdSave.Content = "Save";
                    cmbSeries.IsEnabled = false;
                    txtVno.IsEnabled = false;
                }
            }
        }

        private void cmdPrint_Click_1(object sender, RoutedEventArgs e) {
            // The flag must be set before the save so the save prints the returned order id; the
            // save clears it afterwards.
            PrnFlg = true;
            cmdSave_Click(sender, e);
        }

        /// <summary>
        /// Appends a free-goods row for a scheme, filled from the item's detail row with the given
        /// free quantity and scheme id. Its Slno is provisional, because cmdSave_Click renumbers
        /// all rows before saving.
        /// </summary>
        private void NewFreeItem(long ItemId, double FreeQty, int SchemeId) {
            DataTable SingleItem = new DataTable();
            SingleItem.Clear();
            DataTable ItemDet = GetData.GetMastDataForViewEdit("SalesItemAdd", ItemId, Convert.ToInt32(txtPriceList.Tag.ToString()), Convert.ToInt32(txtCustomer.Tag.ToString()), Convert.ToInt32(txtGodown.Tag.ToString()));
            ReCalculateSlno();
            foreach (DataRow dr in ItemDet.Rows) {
                SalesItemsViewModel SItm = new SalesItemsViewModel();
                SItm.Slno = SalesItems.Count;
                SItm.ItemName = (string)dr["ItemName"];
                SItm.ItemId = Convert.ToInt32(dr["ItemId"].ToString());
                SItm.ItemBaseUnitId = (int)dr["UnitId"];
                SItm.ItemBaseUnitName = (string)dr["UnitName"];
                SItm._InputUnitList.Add((string)dr["UnitName"]);
                SItm._InputUnitList.Add("OUTER");
                SItm._InputUnitList.Add("CASES");
                SItm.Unit = (string)dr["LastSInputUnit"];
                SItm.InputRate = Convert.ToDouble(dr["SelRate"]);
                SItm.MRP = Convert.ToDouble(dr["Mrp"]);
                SItm.ItemTaxConfId = (int)dr["TaxConfId"];
                SItm.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                SItm.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                SItm.OuterPerCase = (int)dr["OuterPerCase"];
                SItm.NosPerOuter = (int)dr["NosPerOuter"];
                SItm.MaintainBatch = (bool)dr["MaintainBatch"];
                SItm.MaintainPartNo = (bool)dr["MaintainPartNo"];
                SItm.MrpTax = (bool)dr["MrpTax"];
                SItm.MrpInclOfTax = (bool)dr["MrpIncTax"];
                SItm.TaxableInclusiveOfScheme = (bool)dr["TaxableInclusiveOfScheme"];
                SItm.TaxConf = GetTaxConf(Convert.ToInt32(txtCustomer.Tag.ToString()), SItm.ItemId, SItm.ItemTaxConfId, "S");
                SItm.BaseUnitRate = Convert.ToDouble(dr["DefaultSelRate"]);
                SItm.LineDiscountAmount = Convert.ToDouble(dr["DiscountAmt"]);
                SItm.LineDiscountPercent = Convert.ToDouble(dr["DiscountPer"]);
                SItm.AllowDecimalQty = (bool)dr["AllowDecimal"];
                SItm.OrdSeries = string.Empty;
                SItm.Stock = Convert.ToDouble(dr["StockBalance"]);
                SItm.Cost = Convert.ToDouble(dr["Cost"]);
                SItm.FQty = FreeQty;
                SItm.SchemeId = SchemeId;
                SalesItems.Add(SItm);
            }
        }

        /// <summary>
        /// Copies the header values kept between orders into TempVal. Convert.ToInt32 on a null tag
        /// gives 0, which LoadTempValues replaces with a fallback id.
        /// </summary>
        private void SaveTempValues() {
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
        }

        /// <summary>
        /// Restores the carried header values; an empty series becomes DEF and zero ids become
        /// fixed fallback ids.
        /// </summary>
        private void LoadTempValues() {
            cmbSeries.Text = (TempVal.Series == "" ? "DEF" : TempVal.Series) ;
            DtpEntryDate.SelectedDate = TempVal.EntryDate;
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
        }

        /// <summary>
        /// Each change to the cash discount box is applied to every row using the same parse rule
        /// as loading, so invalid text counts as 0. Each row is recalculated and then the bill
        /// totals once.
        /// </summary>
        private void txtAfterTaxCD_TextChanged(object sender, TextChangedEventArgs e) {
            double Num = 0;
            foreach (SalesItemsViewModel SItm in SalesItems) {
                SItm.CashDiscPercent = Convert.ToDouble(double.TryParse(txtAfterTaxCD.Text.ToString(), System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InstalledUICulture, out Num) ? txtAfterTaxCD.Text : "0.00");
                SItm.CalculateValues();
            }
            AccountTotalsCalc();
        }
    }
}
