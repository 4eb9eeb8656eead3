/*
 * Runs a configurable sales order register report window. Lookup text boxes share one picker grid:
 * GotFocusHandler loads DispGridData for the focused box, KeyPressHandler filters it as the user
 * types, and Enter or a double click in the grid sends the choice back and moves on.
 * cmdGetRpt_Click_1 copies the filters and column checkboxes into the shared ParaVal, fetches
 * ResultData and binds it to ResultGrid; export and print then read that same ResultData. A named
 * set of settings can be saved, or loaded from SelectReport and updated, with RptId and the save
 * button's caption carrying the save-or-update mode between those handlers. Hot-key commands open
 * other screens through ShowWindow, LoadScreen and UserRgtd, which reuse an already open window or
 * create one after a rights check.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using System.Windows.Input;

namespace LanvoLor
{
    public partial class frmSalesOrderRegister : HWindow
    {
        /// <summary>
        /// Static, so one command object is shared by every instance of this window; the string
        /// parameter it carries is what cmdHotKeysHandlerExecuted switches on.
        /// </summary>
        public static RoutedCommand cmdHotKeysHandler = new RoutedCommand();

        /// <summary>
        /// Rows shown in the picker grid for whichever bound text box last got focus; the table is
        /// replaced on every such focus, and DisplayGrid is bound to the view of the current
        /// instance.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Rows of a saved report configuration, filled when Enter is pressed in SelectReport.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();
        WindowControlFlow WinCntrl = new WindowControlFlow();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();
        /// <summary>
        /// One filter object reused by both fetch and save; each call overwrites every property it
        /// sets before the filter is used, so no filter values are carried over from the previous
        /// run.
        /// </summary>
        SalesRegFilter ParaVal = new SalesRegFilter();
        DataGridHelper Dg = new DataGridHelper();
        /// <summary>
        /// Id of the loaded saved report, or 0 when none is loaded; it is set from the loaded row,
        /// reset by ReFreshScreen and passed to the save call.
        /// </summary>
        int RptId = 0;
        /// <summary>
        /// Last fetched report; ResultGrid, the Excel export and printing all read this table.
        /// </summary>
        DataTable ResultData = new DataTable();
        ExcelHelper Exc = new ExcelHelper();
        string LstName = "";
        string UserAccessLevel = "";

        public frmSalesOrderRegister(string UserAccessLevel)
        {
            InitializeComponent();
            // Makes the window itself the binding source, so XAML bindings resolve against its
            // members.
            this.DataContext = this;
            this.UserAccessLevel = UserAccessLevel;
        }

        private void cmdHotKeysHandlerExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Strings that match no case are ignored. Most cases open a screen by class name; the
            // rest act on this window.
            switch (e.Parameter.ToString())
            {
                case "Sales":
                    ShowWindow("frmSales");
                    break;
                case "Items":
                    ShowWindow("frmItem");
                    break;
                case "Purchase":
                    ShowWindow("frmPurchase");
                    break;
                case "Customer":
                    ShowWindow("frmCustomer");
                    break;
                case "Receipts":
                    ShowWindow("frmReciept");
                    break;
                case "Payment":
                    ShowWindow("frmPayment");
                    break;
                case "Credit Note":
                    ShowWindow("frmCreditNote");
                    break;
                // ExecutedRoutedEventArgs derives from RoutedEventArgs, so the command's arguments
                // can be handed straight to the button handler, which only refreshes the screen.
                case "Clear":
                    cmdClear_Click(sender, e);
                    break;
                case "Suppliers":
                    ShowWindow("frmSupplier");
                    break;
                case "Loading Utility":
                    ShowWindow("frmLoadingSheet");
                    break;
                case "Stock Flow":
                    ShowWindow("frmStockRpt");
                    break;
                case "Ledger Statement":
                    ShowWindow("frmLedgerStatementRpt");
                    break;
                // Find and New only move keyboard focus, to the search box and the add area
                // respectively.
                case "Find":
                    SearchData.Focus();
                    break;
                case "Outstanding Reports":
                    ShowWindow("frmOutstandingRpt");
                    break;
                case "New":
                    AddData.Focus();
                    break;
                // Closes only this register window, not the application.
                case "CNTRLESC":
                    this.Close();
                    break;
            }
        }

        private void ShowWindow(string className)
        {
            bool IsWinOpen = false;
            // Placeholder that is replaced only when a matching window is found in the loop below.
            HWindow NewWin = new HWindow();
            try
            {
                // Matches on the text after the last '.' of each window's ToString(); for a
                // ToString of "LanvoLor.frmSales" the compared part is "frmSales".
                foreach (Window item in Application.Current.Windows)
                {
                    string[] winname = item.ToString().Split('.');
                    if (winname[winname.Length - 1] == className)
                    {
                        IsWinOpen = true;
                        NewWin = (HWindow)item;
                        break;
                    }
                }
                // A window not already open is created through LoadScreen; a failure there is
                // logged under the screen name instead of being shown in the message box below.
                if (!IsWinOpen)
                {
                    try
                    {
                        LoadScreen(className);
                    }
                    catch (Exception ex)
                    {
                        Util.ErrLogger(ex.Message.ToString(), className, true);
                    }
                }
                // An open window is never created a second time; the existing instance is brought
                // forward instead.
                if (IsWinOpen)
                {
                    foreach (Window item in Application.Current.Windows)
                    {
                        string[] winname = item.ToString().Split('.');
                        if (winname[winname.Length - 1] == className)
                        {
                            // A found window is restored if minimised and owned by the main
                            // window, as new windows are.
                            NewWin.WindowState = WindowState.Normal;
                            NewWin.Owner = Application.Current.MainWindow;
                            NewWin.Activate();
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Catches failures while scanning or restoring windows.
                MessageBox.Show("Error Occured While Showing Window." + "\n" + e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private void LoadScreen(string ScreenName)
        {
            string UserRgtResult = string.Empty;
            UserRgtResult = UserRgtd(ScreenName);

            // The rights text is both the gate and the value handed to the new screen's
            // constructor; only the exact string "INSUFFICIENT RIGHTS" blocks opening.
            if (UserRgtResult != "INSUFFICIENT RIGHTS")
            {
                // Placeholder overwritten by the matching case; each screen name passed in by the
                // hot-key handler has a case below.
                Window NewWin = new Window();
                switch (ScreenName)
                {
                    case "frmOutstandingRpt":
                        // Each new screen is owned by the main window, so in WPF it stays above it
                        // and minimises with it.
                        Window frmOutsRptWindow = new frmOutstandingRpt(UserRgtResult);
                        frmOutsRptWindow.Owner = Application.Current.MainWindow;
                        NewWin = frmOutsRptWindow;
                        break;
                    case "frmStockRpt":
                        Window frmSockRptWindow = new frmStockRpt(UserRgtResult);
                        frmSockRptWindow.Owner = Application.Current.MainWindow;
                        NewWin = frmSockRptWindow;
                        break;
                    case "frmLedgerStatementRpt":
                        Window frmLdrSttRptWindow = new frmLedgerStatementRpt(UserRgtResult);
                        frmLdrSttRptWindow.Owner = Application.Current.MainWindow;
                        NewWin = frmLdrSttRptWindow;
                        break;
                    case "frmPayment":
                        Window frmPayWindow = new frmPayment(UserRgtResult);
                        frmPayWindow.Owner = Application.Current.MainWindow;
                        NewWin = frmPayWindow;
                        break;
                    case "frmReciept":
                        Window frmReciptWindow = new frmReciept(UserRgtResult);
                        frmReciptWindow.Owner = Application.Current.MainWindow;
                        NewWin = frmReciptWindow;
                        break;
                    case "frmCreditNote":
                        Window frmCrNotWindow = new frmCreditNote(UserRgtResult);
                        frmCrNotWindow.Owner = Application.Current.MainWindow;
                        NewWin = frmCrNotWindow;
                        break;
                    case "frmSales":
                        Window frmInvoiceWindow = new frmSales(UserRgtResult);
                        frmInvoiceWindow.Owner = Application.Current.MainWindow;
                        NewWin = frmInvoiceWindow;
                        break;
                    case "frmPurchase":
                        Window frmPurWindow = new frmPurchase(UserRgtResult);
                        frmPurWindow.Owner = Application.Current.MainWindow;
                        NewWin = frmPurWindow;
                        break;
                    case "frmItem":
                        // When the configured country is "UAE", the item, supplier and customer
                        // screens open their UAE-specific window classes.
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            Window frmItemWindow = new frmItemUAE(UserRgtResult);
                            frmItemWindow.Owner = Application.Current.MainWindow;
                            NewWin = frmItemWindow;
                        }
                        else
                        {
                            Window frmItemWindow = new frmItem(UserRgtResult);
                            frmItemWindow.Owner = Application.Current.MainWindow;
                            NewWin = frmItemWindow;
                        }
                        break;
                    case "frmSupplier":
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            Window frmSuppWindow = new frmSupplierUAE(UserRgtResult);
                            frmSuppWindow.Owner = Application.Current.MainWindow;
                            NewWin = frmSuppWindow;
                        }
                        else
                        {
                            Window frmSuppWindow = new frmSupplier(UserRgtResult);
                            frmSuppWindow.Owner = Application.Current.MainWindow;
                            NewWin = frmSuppWindow;
                        }
                        break;
                    case "frmCustomer":
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            Window frmCustWindow = new frmCustomerUAE(UserRgtResult);
                            frmCustWindow.Owner = Application.Current.MainWindow;
                            NewWin = frmCustWindow;
                        }
                        else
                        {
                            Window frmCustWindow = new frmCustomer(UserRgtResult);
                            frmCustWindow.Owner = Application.Current.MainWindow;
                            NewWin = frmCustWindow;
                        }
                        break;
                    case "frmLoadingSheet":
                        Window frmDelWindow = new frmLoadingSheet(UserRgtResult);
                        frmDelWindow.Owner = Application.Current.MainWindow;
                        NewWin = frmDelWindow;
                        break;

                }


                // Detaches the screen from its owner as it closes.
                NewWin.Closing += (sender1, args) =>
                {
                    Window w = sender1 as Window;
                    if (w != null)
                    {
                        w.Owner = null;
                    }
                };
                // Show, not ShowDialog, so the new screen is modeless and this method returns at
                // once.
                NewWin.Show();
            }
            else
            {
                // The refusal text returned by the rights lookup is shown as is.
                MessageBox.Show(UserRgtResult);
            }
        }

        private string UserRgtd(string ScreenName)
        {
            string result = "";
            // Tech users skip the lookup and get "FULLRIGHTS"; all others get whatever
            // GetUserRight returns for this screen name and user id.
            if (!HorizonMainClass.UserInfo.IsTech)
            {
                result = GetData.GetUserRight(ScreenName, HorizonMainClass.UserInfo.UserId);
            }
            else
            {
                result = "FULLRIGHTS";
            }
            return result;

        }

        /// <summary>
        /// Shared key handler for the filter boxes. Enter, Backspace and Down Arrow go to the flow
        /// helpers, which work with DisplayGrid; any other key on a grid-bound HTextBox re-filters
        /// the picker rows by its current text.
        /// </summary>
        private void KeyPressHandler(Object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                }
                else if (e.Key == Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData, String.Empty);
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else if (sender is HTextBox)
                {
                    HTextBox txtbox = (HTextBox)sender;
                    if (txtbox.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(txtbox, DisplayGrid, DispGridData, String.Empty);
                    }
                }
            }
            catch (Exception e1)
            {
                // Errors are logged with the window type and method name rather than shown in a
                // dialog.
                Util.ErrLogger(e1.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void GotFocusHandler(Object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    // Resets the grid's row count before the list is reloaded for the newly
                    // focused box.
                    DisplayGrid.GridRowCount = 0;
                    HTextBox txtbox = (HTextBox)sender;
                    txtbox.IsEmpty = false;
                    // Selects the whole text so that typing replaces the earlier choice.
                    txtbox.SelectAll();
                    if (txtbox.BoundToDataGrid)
                    {
                        // Clearing the old table also empties DisplayGrid, which is still bound to
                        // that table's view until the new one is bound below.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = txtbox.GridDataName;
                        // Loads the full list named by the box's GridDataName; the filter call
                        // below then narrows it to the text already in the box.
                        DispGridData = GetData.GetInv_Name_Id_List(txtbox.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(txtbox, DisplayGrid, DispGridData, String.Empty);
                    }
                    else
                    {
                        // A box without a picker empties the shared table, so the grid shows no
                        // stale rows from the previous box.
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception e1)
            {
                Util.ErrLogger(e1.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Resets the form. Every child control of MainGrid returned by GetChildren gets its
        /// defaults, both dates become today, RptId goes back to 0 and the button caption to "Save
        /// Report", which puts the next save into SAVE mode. ResultData is emptied, and the
        /// saved-report list is reloaded so that a report just saved shows up.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList GetCntrl = new GetChildControlsList();
                foreach (var item in GetCntrl.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(item);
                }
                DtpSrchFrom.DisplayDate = DateTime.Now;
                DtpSrchFrom.SelectedDate = DateTime.Now;
                DtpSrchTo.DisplayDate = DateTime.Now;
                DtpSrchTo.SelectedDate = DateTime.Now;
                RptId = 0;
                cmdSaveReportConf.Content = "Save Report";
                // Emptying the table also empties ResultGrid whenever it is still bound to this
                // table's view.
                ResultData.Clear();
                SelectReport.ItemsSource = GetData.GetInv_Name_Id_List("SalesOrderRegFilter", 0, 0, 0, 0).DefaultView;
            }
            catch (Exception e1)
            {
                Util.ErrLogger(e1.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void KeyPressHandlerDataGrid(Object sender, KeyEventArgs e)
        {
            try
            {
                // Finds the text box that opened the picker by matching
                // DisplayGrid.GridContentName within AddDataGrid.
                HTextBox SrcTxtBox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    // Marking Enter handled stops the DataGrid from acting on the key itself, such
                    // as moving to the next row.
                    e.Handled = true;
                    // A non-zero result from the helper means a row was taken; the picker link is
                    // then cleared and focus moves to the next control.
                    if (WinCntrl.DataGridEnterKeyFlowHandler(SrcTxtBox, DisplayGrid) != 0)
                    {
                        DisplayGrid.GridContentName = string.Empty;
                        SrcTxtBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    // Backspace in the grid sets IsEnterKeyPressed and returns focus to the source
                    // box, so the user can edit the search text.
                    DisplayGrid.IsEnterKeyPressed = true;
                    SrcTxtBox.Focus();
                }
            }
            catch (Exception e1)
            {
                Util.ErrLogger(e1.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        /// <summary>
        /// Builds the filter from the screen and fetches the report. Any exception in this handler,
        /// such as a filled lookup box whose Tag is null or not a number, ends in the error message
        /// box and leaves the previous grid state cleared or unchanged.
        /// </summary>
        private void cmdGetRpt_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
            ParaVal.Series = txtSeries.Text.ToString().Trim();
            // A blank voucher number becomes 0; any other text must parse as an integer, else the
            // user is told and no report is fetched.
            int VnoChk;
            if ((txtFromVno.Text.ToString().Trim().Length != 0 && !int.TryParse(txtFromVno.Text.ToString().Trim(), out VnoChk)) || (txtToVno.Text.ToString().Trim().Length != 0 && !int.TryParse(txtToVno.Text.ToString().Trim(), out VnoChk)))
            {
                MessageBox.Show("Invalid Voucher Number.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            ParaVal.FromVno = txtFromVno.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtFromVno.Text.ToString().Trim());
            ParaVal.ToVno = txtToVno.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtToVno.Text.ToString().Trim());
            // Convert.ToDateTime on a null SelectedDate returns DateTime.MinValue, so an empty
            // picker sends the minimum date rather than failing.
            ParaVal.FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            ParaVal.ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);

            // A blank lookup box sends 0. Otherwise the id stored in the box's Tag is sent, not
            // the visible text, so the Tag must hold a number.
            ParaVal.AreaNameId = txtArea.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtArea.Tag.ToString());
            ParaVal.RouteNameId = txtRoute.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtRoute.Tag.ToString());
            ParaVal.LedgerId = txtCustomer.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtCustomer.Tag.ToString());
            ParaVal.LedgerCat = txtCustCat.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtCustCat.Tag.ToString());
            ParaVal.LedgerGrp = txtCustGroup.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtCustGroup.Tag.ToString());
            ParaVal.SalesManCode = txtSalesMan.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtSalesMan.Tag.ToString());
            ParaVal.DelManCode = txtDeliveryMan.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtDeliveryMan.Tag.ToString());
            ParaVal.Plist = txtPriceList.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtPriceList.Tag.ToString());
            ParaVal.ItemId = txtItem.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItem.Tag.ToString());
            ParaVal.ItemCat = txtItemCat.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItemCat.Tag.ToString());
            ParaVal.ItemGrp = txtItemGrp.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItemGrp.Tag.ToString());


            // Each checkbox's value goes into the matching D-prefixed flag of the filter; the tax
            // configuration box sets TaxConfId.
            ParaVal.DSeries = WinCntrl.ChkBoxVal(chkSeries);
            ParaVal.DVno = WinCntrl.ChkBoxVal(ChkVoucherNumber);
            ParaVal.DBillDate = WinCntrl.ChkBoxVal(ChkBillDate);
            ParaVal.DLedgerName = WinCntrl.ChkBoxVal(chkPartyName);
            ParaVal.DRouteName = WinCntrl.ChkBoxVal(chkRoute);
            ParaVal.DAreaName = WinCntrl.ChkBoxVal(chkArea);
            ParaVal.DLedgerCat = WinCntrl.ChkBoxVal(chkCustomerCategory);
            ParaVal.DLedgerGrp = WinCntrl.ChkBoxVal(chkCustomerGroup);
            ParaVal.DSalesMan = WinCntrl.ChkBoxVal(chkSalesMan);
            ParaVal.DDeliveryMan = WinCntrl.ChkBoxVal(chkDeliveryMan);
            ParaVal.DPriceListName = WinCntrl.ChkBoxVal(chkPriceList);
            ParaVal.DSalesAccountVal = WinCntrl.ChkBoxVal(chkItemTotal);
            ParaVal.DInvoiceTax = WinCntrl.ChkBoxVal(chkTaxTotal);
            ParaVal.DInvoiceLineDiscountTotalAmt = WinCntrl.ChkBoxVal(chkLineDiscountTotal);
            ParaVal.DInvoiceLineSchemeTotalAmt = WinCntrl.ChkBoxVal(chkLineSchemeTotal);
            ParaVal.DCash = WinCntrl.ChkBoxVal(chkIsCash);
            ParaVal.DItemName = WinCntrl.ChkBoxVal(chkItemName);
            ParaVal.DMRP = WinCntrl.ChkBoxVal(chkItemMrp);
            ParaVal.DBaseUnitQty = WinCntrl.ChkBoxVal(chkQuantity);
            ParaVal.DBaseUnitRate = WinCntrl.ChkBoxVal(chkItemRate);
            ParaVal.DFreeQty = WinCntrl.ChkBoxVal(chkFreeQty);
            ParaVal.DRplQty = WinCntrl.ChkBoxVal(chkItemRplQty);
            ParaVal.DQtyIncase = WinCntrl.ChkBoxVal(chkQtyInCase);
            ParaVal.DQtyInNetWeight = WinCntrl.ChkBoxVal(chkQtyInNetWeight);
            ParaVal.DLineDiscountPer = WinCntrl.ChkBoxVal(chkItemDiscPer);
            ParaVal.DLineDiscountAmount = WinCntrl.ChkBoxVal(chkItemDiscAmt);
            ParaVal.DLineDiscountAmountTot = WinCntrl.ChkBoxVal(chkItemDiscTot);
            ParaVal.DLineSchemePer = WinCntrl.ChkBoxVal(chkItemSchPer);
            ParaVal.DLineSchemeAmount = WinCntrl.ChkBoxVal(chkItemSchAmt);
            ParaVal.DLineSchemeAmountTot = WinCntrl.ChkBoxVal(chkItemSchTot);
            ParaVal.DItemTaxable = WinCntrl.ChkBoxVal(chkItemTaxableamt);
            ParaVal.DItemTax = WinCntrl.ChkBoxVal(chkItemTaxamt);
            ParaVal.DLineTotal = WinCntrl.ChkBoxVal(chkLineWiseItemTotal);
            ParaVal.DItemCatName = WinCntrl.ChkBoxVal(chkItemCategory);
            ParaVal.DItemGroupName = WinCntrl.ChkBoxVal(chkItemGroup);
            ParaVal.TaxConfId = WinCntrl.ChkBoxVal(chkItemTaxConf);
            ParaVal.DBillTotal = WinCntrl.ChkBoxVal(chkBillTotal);
            ParaVal.DPurchaseOrderNumber = WinCntrl.ChkBoxVal(chkPurchaseOrderNumber);
            ParaVal.DPurchaseOrderDate = WinCntrl.ChkBoxVal(chkPurchaseOrderDate);
            ParaVal.DGodown = WinCntrl.ChkBoxVal(chkGodown);
            ParaVal.DGSTIN = WinCntrl.ChkBoxVal(chkGSTIN);
            ParaVal.DItemHSN = WinCntrl.ChkBoxVal(chkItemHSN);
            ParaVal.DAddlDiscription = WinCntrl.ChkBoxVal(chkAddlDiscription);
            ParaVal.DItemSlno = WinCntrl.ChkBoxVal(chkItemSlno);

            // The old table is cleared and the grid unbound before the fetch, so a failed or empty
            // fetch leaves nothing from the previous run on screen.
            ResultData.Clear();
            ResultGrid.ItemsSource = null;
            ResultData = GetData.GetSalesOrderReg(ParaVal);

            // With no rows the grid stays unbound and focus does not move; with rows it is bound
            // and focus moves to the search box.
            if (ResultData.Rows.Count != 0)
            {
                ResultGrid.ItemsSource = ResultData.DefaultView;
                SearchData.Focus();
            }
            }
            catch (Exception Ex)
            {
                MessageBox.Show("Error Occured While Getting Report.\n" + Ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Loads a saved report when Enter is pressed in SelectReport; with no selection nothing
        /// happens.
        /// </summary>
        private void SelectFirm_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                DataRowView dr = (DataRowView)SelectReport.SelectedItem;
                if (dr == null)
                {
                    return;
                }
                // Clears the previous configuration table before it is replaced.
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetSalesOrderRegFilter((int)dr["Id"]);
                // Each row overwrites every field it touches, so with several rows the last one
                // wins; with none the screen and caption are unchanged.
                foreach (DataRow item in MastDataViewEdit.Rows)
                {
                    // The caption switches to "Update", which makes the next save run in UPDATE
                    // mode against the RptId set below.
                    cmdSaveReportConf.Content = "Update";
                    RptId = Convert.ToInt32(item["Id"].ToString().Trim());
                    txtReportName.Text = item["ReportName"].ToString().Trim();
                    txtSeries.Text = item["Series"].ToString().Trim();
                    // The date pickers are not touched, so the report keeps the dates already on
                    // screen.
                    txtFromVno.Text = item["FromVno"].ToString().Trim();
                    txtToVno.Text = item["ToVno"].ToString().Trim();

                    // Tags receive the stored ids and Text the display names, matching how the
                    // fetch and save handlers read them back: the Tag when the Text is not blank.
                    txtArea.Tag = Convert.ToInt32(item["AreaNameId"].ToString().Trim());
                    txtArea.Text = item["AreaName"].ToString().Trim();
                    txtRoute.Tag = Convert.ToInt32(item["RouteNameId"].ToString().Trim());
                    txtRoute.Text = item["RouteName"].ToString().Trim();
                    txtCustomer.Tag = Convert.ToInt32(item["LedgerId"].ToString().Trim());
                    txtCustomer.Text = item["LedgerName"].ToString().Trim();
                    txtCustCat.Tag = Convert.ToInt32(item["LedgerCat"].ToString().Trim());
                    txtCustCat.Text = item["CustCatName"].ToString().Trim();
                    txtCustGroup.Tag = Convert.ToInt32(item["LedgerGrp"].ToString().Trim());
                    txtCustGroup.Text = item["CustGroupName"].ToString().Trim();
                    txtSalesMan.Tag = Convert.ToInt32(item["SalesManCode"].ToString().Trim());
                    txtSalesMan.Text = item["SalesMan"].ToString().Trim();
                    txtDeliveryMan.Tag = Convert.ToInt32(item["DelManCode"].ToString().Trim());
                    txtDeliveryMan.Text = item["DeliveryMan"].ToString().Trim();
                    txtPriceList.Tag = Convert.ToInt32(item["Plist"].ToString().Trim());
                    txtPriceList.Text = item["PriceListName"].ToString().Trim();

                    txtItem.Tag = Convert.ToInt32(item["ItemId"].ToString().Trim());
                    txtItem.Text = item["ItemName"].ToString().Trim();
                    txtItemCat.Tag = Convert.ToInt32(item["ItemCat"].ToString().Trim());
                    txtItemCat.Text = item["ItemCatName"].ToString().Trim();
                    txtItemGrp.Tag = Convert.ToInt32(item["ItemGrp"].ToString().Trim());
                    txtItemGrp.Text = item["ItemGroupName"].ToString().Trim();
                    // Convert.ToBoolean on a string accepts only "True" or "False"
                    // (case-insensitive), so each flag column's text must read that way.
                    chkSeries.IsChecked = Convert.ToBoolean(item["DSeries"].ToString());
                    ChkVoucherNumber.IsChecked = Convert.ToBoolean(item["DVno"].ToString());
                    ChkBillDate.IsChecked = Convert.ToBoolean(item["DBillDate"].ToString());
                    chkPartyName.IsChecked = Convert.ToBoolean(item["DLedgerName"].ToString());
                    chkRoute.IsChecked = Convert.ToBoolean(item["DRouteName"].ToString());
                    chkArea.IsChecked = Convert.ToBoolean(item["DAreaName"].ToString());
                    chkCustomerCategory.IsChecked = Convert.ToBoolean(item["DLedgerCat"].ToString());
                    chkCustomerGroup.IsChecked = Convert.ToBoolean(item["DLedgerGrp"].ToString());
                    chkSalesMan.IsChecked = Convert.ToBoolean(item["DSalesMan"].ToString());
                    chkDeliveryMan.IsChecked = Convert.ToBoolean(item["DDeliveryMan"].ToString());
                    chkPriceList.IsChecked = Convert.ToBoolean(item["DPriceListName"].ToString());
                    chkItemTotal.IsChecked = Convert.ToBoolean(item["DSalesAccountVal"].ToString());
                    chkTaxTotal.IsChecked = Convert.ToBoolean(item["DInvoiceTax"].ToString());
                    chkLineDiscountTotal.IsChecked = Convert.ToBoolean(item["DInvoiceLineDiscountTotalAmt"].ToString());
                    chkLineSchemeTotal.IsChecked = Convert.ToBoolean(item["DInvoiceLineSchemeTotalAmt"].ToString());
                    chkIsCash.IsChecked = Convert.ToBoolean(item["DCash"].ToString());
                    chkItemName.IsChecked = Convert.ToBoolean(item["DItemName"].ToString());
                    chkItemMrp.IsChecked = Convert.ToBoolean(item["DMRP"].ToString());
                    chkQuantity.IsChecked = Convert.ToBoolean(item["DBaseUnitQty"].ToString());
                    chkItemRate.IsChecked = Convert.ToBoolean(item["DBaseUnitRate"].ToString());
                    chkFreeQty.IsChecked = Convert.ToBoolean(item["DFreeQty"].ToString());
                    chkItemRplQty.IsChecked = Convert.ToBoolean(item["DRplQty"].ToString());
                    chkQtyInCase.IsChecked = Convert.ToBoolean(item["DQtyIncase"].ToString());
                    chkQtyInNetWeight.IsChecked = Convert.ToBoolean(item["DQtyInNetWeight"].ToString());
                    chkItemDiscPer.IsChecked = Convert.ToBoolean(item["DLineDiscountPer"].ToString());
                    chkItemDiscAmt.IsChecked = Convert.ToBoolean(item["DLineDiscountAmount"].ToString());
                    chkItemDiscTot.IsChecked = Convert.ToBoolean(item["DLineDiscountAmountTot"].ToString());
                    chkItemSchPer.IsChecked = Convert.ToBoolean(item["DLineSchemePer"].ToString());
                    chkItemSchAmt.IsChecked = Convert.ToBoolean(item["DLineSchemeAmount"].ToString());
                    chkItemSchTot.IsChecked = Convert.ToBoolean(item["DLineSchemeAmountTot"].ToString());
                    chkItemTaxableamt.IsChecked = Convert.ToBoolean(item["DItemTaxable"].ToString());
                    chkItemTaxamt.IsChecked = Convert.ToBoolean(item["DItemTax"].ToString());
                    chkLineWiseItemTotal.IsChecked = Convert.ToBoolean(item["DLineTotal"].ToString());
                    chkItemCategory.IsChecked = Convert.ToBoolean(item["DItemCatName"].ToString());
                    chkItemGroup.IsChecked = Convert.ToBoolean(item["DItemGroupName"].ToString());
                    chkItemTaxConf.IsChecked = Convert.ToBoolean(item["TaxConfId"].ToString());
                    chkBillTotal.IsChecked = Convert.ToBoolean(item["DBillTotal"].ToString());
                    chkPurchaseOrderNumber.IsChecked = Convert.ToBoolean(item["DPurchaseOrderNumber"].ToString());
                    chkPurchaseOrderDate.IsChecked = Convert.ToBoolean(item["DPurchaseOrderDate"].ToString());
                    chkGodown.IsChecked = Convert.ToBoolean(item["DGodown"].ToString());
                    chkGSTIN.IsChecked = Convert.ToBoolean(item["DGSTIN"].ToString());
                    chkItemHSN.IsChecked = Convert.ToBoolean(item["DItemHSN"].ToString());
                    chkAddlDiscription.IsChecked = Convert.ToBoolean(item["DAddlDiscription"].ToString());
                    chkItemSlno.IsChecked = Convert.ToBoolean(item["DItemSlno"].ToString());
                }
            }
        }

        /// <summary>
        /// Saves or updates the current settings under the typed report name. A blank name makes
        /// the click do nothing, with no message.
        /// </summary>
        private void cmdSaveReportConf_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
            if (txtReportName.Text.ToString().Length != 0)
            {
                string SaveUpd = string.Empty;
                string cmdTxt = cmdSaveReportConf.Content.ToString();

                int VnoChk;
                // The same voucher-number rule as the fetch: blank becomes 0, and non-numeric text
                // stops the save with a message.
                if ((txtFromVno.Text.ToString().Trim().Length != 0 && !int.TryParse(txtFromVno.Text.ToString().Trim(), out VnoChk)) || (txtToVno.Text.ToString().Trim().Length != 0 && !int.TryParse(txtToVno.Text.ToString().Trim(), out VnoChk)))
                {
                    MessageBox.Show("Invalid Voucher Number.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                // The filter is built field by field the same way as in cmdGetRpt_Click_1, so the
                // stored configuration matches what a fetch would send.
                ParaVal.Series = txtSeries.Text.ToString().Trim();
                ParaVal.FromVno = txtFromVno.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtFromVno.Text.ToString().Trim());
                ParaVal.ToVno = txtToVno.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtToVno.Text.ToString().Trim());
                ParaVal.FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
                ParaVal.ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);

                ParaVal.AreaNameId = txtArea.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtArea.Tag.ToString());
                ParaVal.RouteNameId = txtRoute.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtRoute.Tag.ToString());
                ParaVal.LedgerId = txtCustomer.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtCustomer.Tag.ToString());
                ParaVal.LedgerCat = txtCustCat.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtCustCat.Tag.ToString());
                ParaVal.LedgerGrp = txtCustGroup.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtCustGroup.Tag.ToString());
                ParaVal.SalesManCode = txtSalesMan.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtSalesMan.Tag.ToString());
                ParaVal.DelManCode = txtDeliveryMan.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtDeliveryMan.Tag.ToString());
                ParaVal.Plist = txtPriceList.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtPriceList.Tag.ToString());
                ParaVal.ItemId = txtItem.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItem.Tag.ToString());
                ParaVal.ItemCat = txtItemCat.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItemCat.Tag.ToString());
                ParaVal.ItemGrp = txtItemGrp.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItemGrp.Tag.ToString());


                ParaVal.DSeries = WinCntrl.ChkBoxVal(chkSeries);
                ParaVal.DVno = WinCntrl.ChkBoxVal(ChkVoucherNumber);
                ParaVal.DBillDate = WinCntrl.ChkBoxVal(ChkBillDate);
                ParaVal.DLedgerName = WinCntrl.ChkBoxVal(chkPartyName);
                ParaVal.DRouteName = WinCntrl.ChkBoxVal(chkRoute);
                ParaVal.DAreaName = WinCntrl.ChkBoxVal(chkArea);
                ParaVal.DLedgerCat = WinCntrl.ChkBoxVal(chkCustomerCategory);
                ParaVal.DLedgerGrp = WinCntrl.ChkBoxVal(chkCustomerGroup);
                ParaVal.DSalesMan = WinCntrl.ChkBoxVal(chkSalesMan);
                ParaVal.DDeliveryMan = WinCntrl.ChkBoxVal(chkDeliveryMan);
                ParaVal.DPriceListName = WinCntrl.ChkBoxVal(chkPriceList);
                ParaVal.DSalesAccountVal = WinCntrl.ChkBoxVal(chkItemTotal);
                ParaVal.DInvoiceTax = WinCntrl.ChkBoxVal(chkTaxTotal);
                ParaVal.DInvoiceLineDiscountTotalAmt = WinCntrl.ChkBoxVal(chkLineDiscountTotal);
                ParaVal.DInvoiceLineSchemeTotalAmt = WinCntrl.ChkBoxVal(chkLineSchemeTotal);
                ParaVal.DCash = WinCntrl.ChkBoxVal(chkIsCash);
                ParaVal.DItemName = WinCntrl.ChkBoxVal(chkItemName);
                ParaVal.DMRP = WinCntrl.ChkBoxVal(chkItemMrp);
                ParaVal.DBaseUnitQty = WinCntrl.ChkBoxVal(chkQuantity);
                ParaVal.DBaseUnitRate = WinCntrl.ChkBoxVal(chkItemRate);
                ParaVal.DFreeQty = WinCntrl.ChkBoxVal(chkFreeQty);
                ParaVal.DRplQty = WinCntrl.ChkBoxVal(chkItemRplQty);
                ParaVal.DQtyIncase = WinCntrl.ChkBoxVal(chkQtyInCase);
                ParaVal.DQtyInNetWeight = WinCntrl.ChkBoxVal(chkQtyInNetWeight);
                ParaVal.DLineDiscountPer = WinCntrl.ChkBoxVal(chkItemDiscPer);
                ParaVal.DLineDiscountAmount = WinCntrl.ChkBoxVal(chkItemDiscAmt);
                ParaVal.DLineDiscountAmountTot = WinCntrl.ChkBoxVal(chkItemDiscTot);
                ParaVal.DLineSchemePer = WinCntrl.ChkBoxVal(chkItemSchPer);
                ParaVal.DLineSchemeAmount = WinCntrl.ChkBoxVal(chkItemSchAmt);
                ParaVal.DLineSchemeAmountTot = WinCntrl.ChkBoxVal(chkItemSchTot);
                ParaVal.DItemTaxable = WinCntrl.ChkBoxVal(chkItemTaxableamt);
                ParaVal.DItemTax = WinCntrl.ChkBoxVal(chkItemTaxamt);
                ParaVal.DLineTotal = WinCntrl.ChkBoxVal(chkLineWiseItemTotal);
                ParaVal.DItemCatName = WinCntrl.ChkBoxVal(chkItemCategory);
                ParaVal.DItemGroupName = WinCntrl.ChkBoxVal(chkItemGroup);
                ParaVal.TaxConfId = WinCntrl.ChkBoxVal(chkItemTaxConf);
                ParaVal.DBillTotal = WinCntrl.ChkBoxVal(chkBillTotal);
                ParaVal.DPurchaseOrderNumber = WinCntrl.ChkBoxVal(chkPurchaseOrderNumber);
                ParaVal.DPurchaseOrderDate = WinCntrl.ChkBoxVal(chkPurchaseOrderDate);
                ParaVal.DGodown = WinCntrl.ChkBoxVal(chkGodown);
                ParaVal.DGSTIN = WinCntrl.ChkBoxVal(chkGSTIN);
                ParaVal.DItemHSN = WinCntrl.ChkBoxVal(chkItemHSN);
                ParaVal.DAddlDiscription = WinCntrl.ChkBoxVal(chkAddlDiscription);
                ParaVal.DItemSlno = WinCntrl.ChkBoxVal(chkItemSlno);

                ResultData.Clear();
                ResultGrid.ItemsSource = null;
                ResultData = GetData.GetSalesReg(ParaVal);

                // The button caption is the mode flag: "Save Report" (set by ReFreshScreen) saves
                // a new report, and any other caption, such as "Update" after a load, updates the
                // report RptId points to.
                if (cmdTxt == "Save Report")
                {
                    SaveUpd = "SAVE";
                }
                else
                {
                    SaveUpd = "UPDATE";
                }

                // RptId is 0 for a new report and the loaded id for an update.
                Save.SaveSalesOrderRegConFig(ParaVal, RptId, txtReportName.Text.ToString().Trim(), SaveUpd);
                // Resetting afterwards returns the caption to "Save Report" and RptId to 0, and
                // reloads SelectReport so the saved name appears.
                ReFreshScreen();

            }
            }
            catch (Exception Ex)
            {
                MessageBox.Show("Error Occured While Saving Report.\n" + Ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void cmdExport_Click_1(object sender, RoutedEventArgs e)
        {
            string TmpCompanyName = string.Empty;
            string ReportName = txtReportName.Text.ToString();
            // The heading under the report name is the date range, each date formatted dd/MM/yyyy,
            // for example "From : 05/01/yyyy To : 20/01/yyyy" shape.
            TmpCompanyName = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") + " To : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");
            // Exports whatever ResultData holds at the time, converted to a recordset, to
            // Book1.xls under the application path, using the typed report name.
            Exc.RecordSetToExcel(Util.ConvertToRecordset(ResultData), HorizonMainClass.SftInfo.AppPath, "Book1.xls", ReportName, TmpCompanyName, true, false);
        }

        private void cmdPrint_Click(object sender, RoutedEventArgs e)
        {
            WindowsPrint Prt = new WindowsPrint();
            ReportProperties Rptprop = new ReportProperties();
            // The print header takes the picker dates; Convert.ToDateTime gives DateTime.MinValue
            // for an empty picker.
            Rptprop.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            Rptprop.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            Rptprop.ReportName = "Dynamic Sales Order Reports";
            // Uses a fixed report title and template, and adds the typed report name as the extra
            // information line.
            Rptprop.ReportTemplateName = "RptSalesRegister";
            Rptprop.ReportAdditionalInfo = txtReportName.Text.ToString();
            // Prints the last fetched ResultData; the on-screen filters are not read again.
            Prt.PrintDynamicReport(ResultData, Rptprop);
        }

        /// <summary>
        /// Double-clicking a picker row does the same as Enter in the grid: take the row and, if
        /// one was taken, clear the picker link and move focus on.
        /// </summary>
        private void MouseDoubleClickHandlerDataGrid(Object sender, MouseButtonEventArgs e)
        {
            try
            {
                HTextBox SrcTxtBox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                // Marked handled so the DataGrid does not also act on the double click.
                e.Handled = true;
                // Same non-zero test as the Enter path; when it is zero, focus stays in the grid.
                if (WinCntrl.DataGridEnterKeyFlowHandler(SrcTxtBox, DisplayGrid) != 0)
                {
                    DisplayGrid.GridContentName = string.Empty;
                    SrcTxtBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
            catch (Exception e1)
            {
                Util.ErrLogger(e1.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
    }
}
