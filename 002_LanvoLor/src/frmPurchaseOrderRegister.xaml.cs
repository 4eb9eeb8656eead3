/*
 * Runs the purchase order register report window. The user sets filters (series, voucher range,
 * dates, party, item, item category and group) and ticks the columns wanted; both report and save
 * handlers copy these into the shared PurchaseRegFilter, which FetchData turns into the ResultData
 * table shown in ResultGrid, printed or exported to Excel. Report setups can be saved, reloaded
 * from SelectReport and updated, with RptId and the save button's caption deciding insert versus
 * update. Lookup text boxes share DisplayGrid: focus loads a list, typing filters it, and Enter or
 * double-click writes the choice back. Hot keys open other screens through ShowWindow, which
 * reuses an open window or builds one after a rights check.
 */
using CodeReason.Reports.Document;
using MahApps.Metro.Controls;
using System;
using System.Data;
using System.Reflection;
using System.Windows;
using System.Windows.Input;


namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmPurchaseOrderRegister.xaml
    /// </summary>
    public partial class frmPurchaseOrderRegister : HWindow
    {
        /// <summary>
        /// Rows behind the lookup grid. GotFocusHandler replaces it whenever a grid-bound text box
        /// gets focus, and the key handlers filter this same table, so it always holds the list for
        /// the box last focused.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Rows of the saved report setup last picked in SelectReport; SelectFirm_PreviewKeyDown_1
        /// copies them into the controls.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();

        WindowControlFlow WinCntrl = new WindowControlFlow();
        HUtil Util = new HUtil();

        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();

        /// <summary>
        /// One filter object shared by cmdGetRpt_Click_1 and cmdSaveReportConf_Click_1; each
        /// handler rewrites every field it sends, so no value carries over between runs except what
        /// the controls hold.
        /// </summary>
        PurchaseRegFilter ParaVal = new PurchaseRegFilter();
        DataGridHelper Dg = new DataGridHelper();

        /// <summary>
        /// Result of the last report query. Print and export read this table as it stands and do
        /// not query again, so they show whatever was last fetched.
        /// </summary>
        DataTable ResultData = new DataTable();
        ExcelHelper Exc = new ExcelHelper();

        string LstName = "";
        /// <summary>
        /// Rights string passed in by the opener of this window.
        /// </summary>
        string UserAccessLevel = "";
        /// <summary>
        /// Id of the loaded saved setup; 0 means no setup is loaded. ReFreshScreen resets it to 0
        /// and selecting a setup sets it, and it is passed to the save call together with SAVE or
        /// UPDATE.
        /// </summary>
        int RptId = 0;

        /// <summary>
        /// Routed command whose Parameter text picks the action in cmdHotKeysHandlerExecuted.
        /// </summary>
        public static RoutedCommand cmdHotKeysHandler = new RoutedCommand();

        public frmPurchaseOrderRegister(string UserAccessLevel)
        {
            InitializeComponent();
            // Setting DataContext to the window lets XAML bindings resolve against this object's
            // members.
            DataContext = this;
            this.UserAccessLevel = UserAccessLevel;

        }

        #region Methods

        /// <summary>
        /// Maps the command parameter text to an action: screen names open that window class
        /// through ShowWindow, "Clear", "Find" and "New" act on this window, and "CNTRLESC" closes
        /// it. Text matching no case does nothing.
        /// </summary>
        private void cmdHotKeysHandlerExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            switch (e.Parameter.ToString())
            {
                case "Sales":
                    ShowWindow("frmSales");
                    break;
                case "Purchase":
                    ShowWindow("frmPurchase");
                    break;
                case "Receipts":
                    ShowWindow("frmReciept");
                    break;
                case "Credit Note":
                    ShowWindow("frmCreditNote");
                    break;
                case "Payment":
                    ShowWindow("frmPayment");
                    break;
                case "Customer":
                    ShowWindow("frmCustomer");
                    break;
                case "Items":
                    ShowWindow("frmItem");
                    break;
                case "Suppliers":
                    ShowWindow("frmSupplier");
                    break;
                case "Outstanding Reports":
                    ShowWindow("frmOutstandingRpt");
                    break;
                case "Stock Flow":
                    ShowWindow("frmStockRpt");
                    break;
                case "Ledger Statement":
                    ShowWindow("frmLedgerStatementRpt");
                    break;
                case "Loading Utility":
                    ShowWindow("frmLoadingSheet");
                    break;
                case "Clear":
                    // Reuses the Clear button handler, which only calls ReFreshScreen, so the hot
                    // key and the button reset exactly the same state.
                    cmdClear_Click(sender, e);
                    break;
                case "Find":
                    SearchData.Focus();
                    break;
                case "New":
                    AddData.Focus();
                    break;
                case "CNTRLESC":
                    Close();
                    break;
            }
        }

        /// <summary>
        /// Finds an open window by comparing the text after the last '.' of each window's
        /// ToString() with className; if ToString gave "LanvoLor.frmSales", the compared part would
        /// be "frmSales". A match is brought forward; otherwise LoadScreen builds a new one.
        /// </summary>
        private void ShowWindow(String className)
        {

            bool found = false;
            // Placeholder that is replaced only when a match is found; the found branch below uses
            // it alone.
            HWindow CurrWin = new HWindow();

            try
            {
                foreach (Window Wind in Application.Current.Windows)
                {
                    string[] CurrWin1 = Wind.ToString().Split('.');

                    if (CurrWin1[CurrWin1.Length - 1] == className)
                    {
                        found = true;
                        CurrWin = (HWindow)Wind;
                        break;
                    }
                }


                if (!found)
                {
                    try
                    {
                        // Errors while building the new window are logged under the class name
                        // rather than shown, so a failed open just leaves no window.
                        LoadScreen(className);
                    }
                    catch (Exception Ex)
                    {
                        Util.ErrLogger(Ex.Message.ToString(), className, true);
                    }
                }

                if (found)
                {
                    // Repeats the same name match before restoring, so the window that gets
                    // activated is one still listed in Application.Current.Windows.
                    foreach (Window Wind in Application.Current.Windows)
                    {
                        string[] CurrWin1 = Wind.ToString().Split('.');

                        if (CurrWin1[CurrWin1.Length - 1] == className)
                        {
                            // The window is restored from minimized and made owned by the main
                            // window before Activate, as new windows are.
                            CurrWin.WindowState = WindowState.Normal;
                            CurrWin.Owner = Application.Current.MainWindow;
                            CurrWin.Activate();
                            break;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // Any failure in the search or in activating the window ends up here as a message
                // box.
                MessageBox.Show("Error Occured While Showing Window.\n" + Ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Creates and shows the window for ScreenName after a rights check. The local
        /// UserAccessLevel hides the field of the same name, so each new window receives the rights
        /// string for its own screen rather than this window's rights.
        /// </summary>
        private void LoadScreen(string ScreenName)
        {
            string UserAccessLevel = String.Empty;
            UserAccessLevel = UserRgtd(ScreenName);

            // Only the exact text "INSUFFICIENT RIGHTS" blocks opening; any other returned string,
            // such as "FULLRIGHTS", is passed through to the new window's constructor.
            if (UserAccessLevel != "INSUFFICIENT RIGHTS")
            {
                Window NewScreen = new Window();
                switch (ScreenName)
                {

                    case "frmOutstandingRpt":
                        NewScreen = new frmOutstandingRpt(UserAccessLevel);
                        NewScreen.Owner = Application.Current.MainWindow;
                        break;
                    case "frmStockRpt":
                        NewScreen = new frmStockRpt(UserAccessLevel);
                        NewScreen.Owner = Application.Current.MainWindow;
                        break;
                    case "frmLedgerStatementRpt":
                        NewScreen = new frmLedgerStatementRpt(UserAccessLevel);
                        NewScreen.Owner = Application.Current.MainWindow;
                        break;
                    case "frmPayment":
                        NewScreen = new frmPayment(UserAccessLevel);
                        NewScreen.Owner = Application.Current.MainWindow;
                        break;
                    case "frmReciept":
                        NewScreen = new frmReciept(UserAccessLevel);
                        NewScreen.Owner = Application.Current.MainWindow;
                        break;
                    case "frmCreditNote":
                        NewScreen = new frmCreditNote(UserAccessLevel);
                        NewScreen.Owner = Application.Current.MainWindow;
                        break;
                    case "frmSales":
                        NewScreen = new frmSales(UserAccessLevel);
                        NewScreen.Owner = Application.Current.MainWindow;
                        break;
                    case "frmPurchase":
                        NewScreen = new frmPurchase(UserAccessLevel);
                        NewScreen.Owner = Application.Current.MainWindow;
                        break;
                    case "frmItem":
                        // Items, suppliers and customers each have a separate UAE window class,
                        // chosen when AppConf.Country equals "UAE" exactly; any other value,
                        // including different casing, gets the default class.
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            NewScreen = new frmItemUAE(UserAccessLevel);
                            NewScreen.Owner = Application.Current.MainWindow;
                        }
                        else
                        {
                            NewScreen = new frmItem(UserAccessLevel);
                            NewScreen.Owner = Application.Current.MainWindow;
                        }
                        break;
                    case "frmSupplier":
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            NewScreen = new frmSupplierUAE(UserAccessLevel);
                            NewScreen.Owner = Application.Current.MainWindow;
                        }
                        else
                        {
                            NewScreen = new frmSupplier(UserAccessLevel);
                            NewScreen.Owner = Application.Current.MainWindow;
                        }
                        break;
                    case "frmCustomer":
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            NewScreen = new frmCustomerUAE(UserAccessLevel);
                            NewScreen.Owner = Application.Current.MainWindow;
                        }
                        else
                        {
                            NewScreen = new frmCustomer(UserAccessLevel);
                            NewScreen.Owner = Application.Current.MainWindow;
                        }
                        break;
                    case "frmLoadingSheet":
                        NewScreen = new frmLoadingSheet(UserAccessLevel);
                        NewScreen.Owner = Application.Current.MainWindow;
                        break;
                }

                // When the new window closes, its Owner is set back to null, undoing the
                // main-window ownership assigned in the switch above.
                NewScreen.Closing += (sender1, args) =>
                {
                    var wind = sender1 as Window;
                    if (wind != null)
                    {
                        wind.Owner = null;
                    }
                };

                NewScreen.Show();
            }
            else
            {
                // On a blocked screen the rights string itself is the message text shown to the
                // user.
                MessageBox.Show(UserAccessLevel);
            }
        }

        /// <summary>
        /// Returns the rights text for ScreenName. Users with IsTech set get "FULLRIGHTS" without a
        /// lookup; everyone else gets whatever GetUserRight returns for the screen and their
        /// UserId.
        /// </summary>
        private string UserRgtd(string ScreenName)
        {
            String RetVal = "";

            if (HorizonMainClass.UserInfo.IsTech == false)
            {
                RetVal = GetData.GetUserRight(ScreenName, HorizonMainClass.UserInfo.UserId);
            }

            else
            {
                RetVal = "FULLRIGHTS";
            }
            return RetVal;
        }
        /// <summary>
        /// Shared key handler for the input controls. Enter, Backspace and Down Arrow go to the
        /// WindowControlFlow handlers for moving focus or into the lookup grid; because they are
        /// checked first, those keys never refilter. Any other key on a grid-bound HTextBox
        /// refilters DispGridData by the box's text.
        /// </summary>
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                }
                else if (e.Key == Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else if (sender is HTextBox)
                {
                    HTextBox CurrCntrl = (HTextBox)sender;
                    if (CurrCntrl.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(CurrCntrl, DisplayGrid, DispGridData);
                    }
                }
            }
            catch (Exception Ex)
            {
                // Errors are logged with the class full name and method name, not shown to the
                // user.
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Prepares a text box as it gains focus: the row count is reset, the box is marked not
        /// empty and its text is selected so typing replaces it.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {

            try
            {
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;

                    HTextBox CurrBox = (HTextBox)sender;
                    CurrBox.IsEmpty = false;
                    CurrBox.SelectAll();

                    if (CurrBox.BoundToDataGrid)
                    {
                        // Clears the table still bound to DisplayGrid before it is swapped for the
                        // new list, so the rows of the previous lookup do not stay on screen.
                        DispGridData.Clear();
                        // GridContentName records which list the grid holds; the grid handlers
                        // pass it to GetSourceTextbox to find the box the choice belongs to.
                        DisplayGrid.GridContentName = CurrBox.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(CurrBox.GridDataName);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        // Filtering right after loading makes the list match text already in the
                        // box, e.g. a name restored from a saved setup.
                        WinCntrl.FilterDTableData(CurrBox, DisplayGrid, DispGridData);
                    }
                    else
                    {
                        // A box not bound to the grid empties the list, so no lookup rows stay
                        // visible while typing in plain fields.
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Returns the screen to a blank new report: control defaults, today's date in both
        /// pickers, RptId 0 with the "Save Report" caption so the next save inserts, cleared
        /// results, and a fresh list of saved setups for SelectReport.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList GetChld = new GetChildControlsList();
                // Collects the child controls of MainGrid with 5 passed as the second argument to
                // GetChildren, then resets each through ApplyDefaults.
                var FormControls = GetChld.GetChildren(MainGrid, 5);
                foreach (var CurrCntrl in FormControls)
                {
                    WinCntrl.ApplyDefaults(CurrCntrl);
                }
                DtpSrchFrom.DisplayDate = DateTime.Now;
                DtpSrchFrom.SelectedDate = DateTime.Now;
                DtpSrchTo.DisplayDate = DateTime.Now;
                DtpSrchTo.SelectedDate = DateTime.Now;
                RptId = 0;
                // This caption is read back by cmdSaveReportConf_Click_1: "Save Report" means
                // insert, any other caption means update.
                cmdSaveReportConf.Content = "Save Report";
                // Clearing the rows rather than replacing the table also empties ResultGrid when
                // it is still bound to this table's view.
                ResultData.Clear();
                SelectReport.ItemsSource = GetData.GetInv_Name_Id_List("PurchaseOrderRegFilter").DefaultView;
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Handles keys inside the lookup grid. The source box is found from AddDataGrid by
        /// GridContentName; Enter commits the selected row and Backspace returns focus to the box.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox CurrCntrl = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Enter)
                {
                    // Marking Enter handled stops the grid's own Enter handling from running after
                    // the choice has been taken.
                    e.Handled = true;
                    // A non-zero result means a row was taken; the grid's content name is then
                    // cleared and focus moves on to the next control.
                    if (WinCntrl.DataGridEnterKeyFlowHandler(CurrCntrl, DisplayGrid) != 0)
                    {
                        DisplayGrid.GridContentName = string.Empty;
                        CurrCntrl.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    // IsEnterKeyPressed is set before focusing the box on Backspace, so the grid
                    // can treat this return to the box as a keyed move.
                    DisplayGrid.IsEnterKeyPressed = true;
                    CurrCntrl.Focus();
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            // The window starts in the same blank state the Clear button gives.
            ReFreshScreen();
        }

        /// <summary>
        /// Builds the filter from the controls and runs the report. Empty voucher boxes become 0
        /// and other text is parsed, so "12" gives 12 while non-numeric text throws and is reported
        /// in the message box below. Party, item, category and group take the id stored in the
        /// box's Tag, but only when the box has text; empty boxes send 0.
        /// </summary>
        private void cmdGetRpt_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
            ParaVal.Series = txtSeries.Text.ToString().Trim();
            ParaVal.FromVno = txtFromVno.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtFromVno.Text.ToString().Trim());
            ParaVal.ToVno = txtToVno.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtToVno.Text.ToString().Trim());
            // Convert.ToDateTime turns a null SelectedDate into DateTime.MinValue rather than
            // failing.
            ParaVal.FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            ParaVal.ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            ParaVal.LedgerId = txtCustomer.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtCustomer.Tag.ToString());
            // Ledger category and group have no controls here and are always sent as 0.
            ParaVal.LedgerCat = 0;
            ParaVal.LedgerGrp = 0;
            ParaVal.ItemId = txtItem.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItem.Tag.ToString());
            ParaVal.ItemCat = txtItemCat.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItemCat.Tag.ToString());
            ParaVal.ItemGrp = txtItemGrp.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItemGrp.Tag.ToString());
            // Each display flag comes from one checkbox through ChkBoxVal and tells the query
            // whether to return that column.
            ParaVal.DSeries = WinCntrl.ChkBoxVal(chkSeries);
            ParaVal.DVno = WinCntrl.ChkBoxVal(ChkVoucherNumber);
            ParaVal.DBillDate = WinCntrl.ChkBoxVal(ChkBillDate);
            ParaVal.DLedgerName = WinCntrl.ChkBoxVal(chkPartyName);
            ParaVal.DPurchaseAccountVal = WinCntrl.ChkBoxVal(chkItemTotal);
            ParaVal.DInvoiceTax = WinCntrl.ChkBoxVal(chkTaxTotal);
            ParaVal.DInvoiceLineDiscountTotalAmt = WinCntrl.ChkBoxVal(chkLineDiscountTotal);
            ParaVal.DInvoiceLineSchemeTotalAmt = WinCntrl.ChkBoxVal(chkLineSchemeTotal);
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
            ParaVal.DInvDate = WinCntrl.ChkBoxVal(ChkInvDate);
            ParaVal.DSupInvNo = WinCntrl.ChkBoxVal(chkSupInvoNo);
            ParaVal.DGSTIN = WinCntrl.ChkBoxVal(chkGSTIN);
            ParaVal.DItemHSN = WinCntrl.ChkBoxVal(chkItemHSN);
            // The old result is cleared and unbound before the query, so on failure the grid stays
            // empty rather than showing stale rows.
            ResultData.Clear();
            ResultGrid.ItemsSource = null;
            ResultData = GetData.GetPurchaseOrderReg(ParaVal);
            // An empty result is still kept in ResultData but is not bound, so the grid stays
            // empty and focus does not move to the search box.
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
        /// Prints ResultData as last fetched, using the two date pickers for the period, a fixed
        /// report name and the "RptSalesRegister" template, with the report name box as added text.
        /// </summary>
        private void cmdPrint_Click(object sender, RoutedEventArgs e)
        {
            WindowsPrint Prt = new WindowsPrint();
            ReportProperties RptProp = new ReportProperties();
            RptProp.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            RptProp.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            RptProp.ReportName = "Dynamic Purchase Order Reports";
            RptProp.ReportTemplateName = "RptSalesRegister";
            RptProp.ReportAdditionalInfo = txtReportName.Text.ToString();
            Prt.PrintDynamicReport(ResultData, RptProp);
        }

        /// <summary>
        /// On Return with a setup picked in SelectReport, loads it by its Id into the controls and
        /// switches the form to update mode.
        /// </summary>
        private void SelectFirm_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && SelectReport.SelectedItem != null)
            {
                DataRowView MastRecEdit1 = (DataRowView)SelectReport.SelectedItem;
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetPurchaseOrderRegFilter((int)MastRecEdit1["Id"]);
                // Loops over every returned row, so if more than one came back the last row's
                // values would be the ones left on screen.
                foreach (DataRow MastRecEdit in MastDataViewEdit.Rows)
                {
                    // Setting the "Update" caption and RptId together makes the next save update
                    // this setup rather than insert a new one.
                    cmdSaveReportConf.Content = "Update";
                    RptId = Convert.ToInt32(MastRecEdit["Id"].ToString().Trim());
                    txtReportName.Text = MastRecEdit["ReportName"].ToString().Trim();
                    txtSeries.Text = MastRecEdit["Series"].ToString().Trim();
                    txtFromVno.Text = MastRecEdit["FromVno"].ToString().Trim();
                    txtToVno.Text = MastRecEdit["ToVno"].ToString().Trim();

                    // Ids go into Tag and names into Text, matching how the report and save
                    // handlers read them: the Tag id is used only while Text is not empty.
                    txtCustomer.Tag = Convert.ToInt32(MastRecEdit["LedgerId"].ToString().Trim());
                    txtCustomer.Text = MastRecEdit["LedgerName"].ToString().Trim();
                    txtItem.Tag = Convert.ToInt32(MastRecEdit["ItemId"].ToString().Trim());
                    txtItem.Text = MastRecEdit["ItemName"].ToString().Trim();
                    txtItemCat.Tag = Convert.ToInt32(MastRecEdit["ItemCat"].ToString().Trim());
                    txtItemCat.Text = MastRecEdit["ItemCatName"].ToString().Trim();
                    txtItemGrp.Tag = Convert.ToInt32(MastRecEdit["ItemGrp"].ToString().Trim());
                    txtItemGrp.Text = MastRecEdit["ItemGroupName"].ToString().Trim();

                    // Flags are parsed from their string form with Convert.ToBoolean, so each
                    // stored value must read "True" or "False" in any casing, or this throws. The
                    // date pickers are not set from the saved setup.
                    chkSeries.IsChecked = Convert.ToBoolean(MastRecEdit["DSeries"].ToString());
                    ChkVoucherNumber.IsChecked = Convert.ToBoolean(MastRecEdit["DVno"].ToString());
                    ChkBillDate.IsChecked = Convert.ToBoolean(MastRecEdit["DBillDate"].ToString());
                    chkPartyName.IsChecked = Convert.ToBoolean(MastRecEdit["DLedgerName"].ToString());
                    chkItemTotal.IsChecked = Convert.ToBoolean(MastRecEdit["DPurchaseAccountVal"].ToString());
                    chkTaxTotal.IsChecked = Convert.ToBoolean(MastRecEdit["DInvoiceTax"].ToString());
                    chkLineDiscountTotal.IsChecked = Convert.ToBoolean(MastRecEdit["DInvoiceLineDiscountTotalAmt"].ToString());
                    chkLineSchemeTotal.IsChecked = Convert.ToBoolean(MastRecEdit["DInvoiceLineSchemeTotalAmt"].ToString());
                    chkItemName.IsChecked = Convert.ToBoolean(MastRecEdit["DItemName"].ToString());
                    chkItemMrp.IsChecked = Convert.ToBoolean(MastRecEdit["DMRP"].ToString());
                    chkQuantity.IsChecked = Convert.ToBoolean(MastRecEdit["DBaseUnitQty"].ToString());
                    chkItemRate.IsChecked = Convert.ToBoolean(MastRecEdit["DBaseUnitRate"].ToString());
                    chkFreeQty.IsChecked = Convert.ToBoolean(MastRecEdit["DFreeQty"].ToString());
                    chkItemRplQty.IsChecked = Convert.ToBoolean(MastRecEdit["DRplQty"].ToString());
                    chkQtyInCase.IsChecked = Convert.ToBoolean(MastRecEdit["DQtyIncase"].ToString());
                    chkQtyInNetWeight.IsChecked = Convert.ToBoolean(MastRecEdit["DQtyInNetWeight"].ToString());
                    chkItemDiscPer.IsChecked = Convert.ToBoolean(MastRecEdit["DLineDiscountPer"].ToString());
                    chkItemDiscAmt.IsChecked = Convert.ToBoolean(MastRecEdit["DLineDiscountAmount"].ToString());
                    chkItemDiscTot.IsChecked = Convert.ToBoolean(MastRecEdit["DLineDiscountAmountTot"].ToString());
                    chkItemSchPer.IsChecked = Convert.ToBoolean(MastRecEdit["DLineSchemePer"].ToString());
                    chkItemSchAmt.IsChecked = Convert.ToBoolean(MastRecEdit["DLineSchemeAmount"].ToString());
                    chkItemSchTot.IsChecked = Convert.ToBoolean(MastRecEdit["DLineSchemeAmountTot"].ToString());
                    chkItemTaxableamt.IsChecked = Convert.ToBoolean(MastRecEdit["DItemTaxable"].ToString());
                    chkItemTaxamt.IsChecked = Convert.ToBoolean(MastRecEdit["DItemTax"].ToString());
                    chkLineWiseItemTotal.IsChecked = Convert.ToBoolean(MastRecEdit["DLineTotal"].ToString());
                    chkItemCategory.IsChecked = Convert.ToBoolean(MastRecEdit["DItemCatName"].ToString());
                    chkItemGroup.IsChecked = Convert.ToBoolean(MastRecEdit["DItemGroupName"].ToString());
                    // The tax configuration checkbox maps to the TaxConfId column, the same name
                    // the save handler writes it to.
                    chkItemTaxConf.IsChecked = Convert.ToBoolean(MastRecEdit["TaxConfId"].ToString());
                    chkBillTotal.IsChecked = Convert.ToBoolean(MastRecEdit["DBillTotal"].ToString());
                    chkPurchaseOrderNumber.IsChecked = Convert.ToBoolean(MastRecEdit["DPurchaseOrderNumber"].ToString());
                    chkPurchaseOrderDate.IsChecked = Convert.ToBoolean(MastRecEdit["DPurchaseOrderDate"].ToString());
                    chkGodown.IsChecked = Convert.ToBoolean(MastRecEdit["DGodown"].ToString());
                    chkSupInvoNo.IsChecked = Convert.ToBoolean(MastRecEdit["DSupInvNo"].ToString());
                    ChkInvDate.IsChecked = Convert.ToBoolean(MastRecEdit["DInvDate"].ToString());
                    chkGSTIN.IsChecked = Convert.ToBoolean(MastRecEdit["DGSTIN"].ToString());
                    chkItemHSN.IsChecked = Convert.ToBoolean(MastRecEdit["DItemHSN"].ToString());
                }
            }
        }

        /// <summary>
        /// Saves the current filters and column choices under the report name. An empty name does
        /// nothing and shows no message; a name made only of spaces passes this check but is
        /// trimmed before saving.
        /// </summary>
        private void cmdSaveReportConf_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
            if (txtReportName.Text.ToString().Length != 0)
            {
                string SvStat = string.Empty;
                // The caption is read before the filter is built; "Save Report" maps to SAVE and
                // any other caption to UPDATE.
                string SaveOrUpdate = cmdSaveReportConf.Content.ToString();
                ParaVal.Series = txtSeries.Text.ToString().Trim();
                ParaVal.FromVno = txtFromVno.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtFromVno.Text.ToString().Trim());
                ParaVal.ToVno = txtToVno.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtToVno.Text.ToString().Trim());
                ParaVal.FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
                ParaVal.ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
                ParaVal.LedgerId = txtCustomer.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtCustomer.Tag.ToString());
                ParaVal.LedgerCat = 0;
                ParaVal.LedgerGrp = 0;
                ParaVal.ItemId = txtItem.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItem.Tag.ToString());
                ParaVal.ItemCat = txtItemCat.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItemCat.Tag.ToString());
                ParaVal.ItemGrp = txtItemGrp.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItemGrp.Tag.ToString());
                ParaVal.DSeries = WinCntrl.ChkBoxVal(chkSeries);
                ParaVal.DVno = WinCntrl.ChkBoxVal(ChkVoucherNumber);
                ParaVal.DBillDate = WinCntrl.ChkBoxVal(ChkBillDate);
                ParaVal.DLedgerName = WinCntrl.ChkBoxVal(chkPartyName);
                ParaVal.DPurchaseAccountVal = WinCntrl.ChkBoxVal(chkItemTotal);
                ParaVal.DInvoiceTax = WinCntrl.ChkBoxVal(chkTaxTotal);
                ParaVal.DInvoiceLineDiscountTotalAmt = WinCntrl.ChkBoxVal(chkLineDiscountTotal);
                ParaVal.DInvoiceLineSchemeTotalAmt = WinCntrl.ChkBoxVal(chkLineSchemeTotal);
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
                ParaVal.DInvDate = WinCntrl.ChkBoxVal(ChkInvDate);
                ParaVal.DSupInvNo = WinCntrl.ChkBoxVal(chkSupInvoNo);
                ParaVal.DGSTIN = WinCntrl.ChkBoxVal(chkGSTIN);
                ParaVal.DItemHSN = WinCntrl.ChkBoxVal(chkItemHSN);
                ResultData.Clear();
                ResultGrid.ItemsSource = null;
                ResultData = GetData.GetPurchaseOrderReg(ParaVal);
                if (SaveOrUpdate == "Save Report")
                {
                    SvStat = "SAVE";
                }
                else
                {
                    SvStat = "UPDATE";
                }
                // RptId is 0 for a new setup and the loaded Id after a setup was picked, and goes
                // with SAVE or UPDATE to SavePurchaseOrderRegConFig.
                Save.SavePurchaseOrderRegConFig(ParaVal, RptId, txtReportName.Text.ToString().Trim(), SvStat);
                // After saving, the form is reset to a blank new report and the saved setups list
                // is reloaded, so the setup just saved appears in SelectReport.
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
            // Converts ResultData to a recordset and hands it to RecordSetToExcel with the
            // application path and the file name "Book1.xls"; this runs outside any try block.
            Exc.RecordSetToExcel(Util.ConvertToRecordset(ResultData), HorizonMainClass.SftInfo.AppPath, "Book1.xls", "", "", true, false);
        }

        /// <summary>
        /// Double-clicking a lookup row takes the same path as Enter in KeyPressHandlerDataGrid:
        /// the row is committed to the source box and focus moves on when the handler returns
        /// non-zero.
        /// </summary>
        private void MouseDoubleClickHandlerDataGrid(object sender, MouseButtonEventArgs e)
        {
            try
            {
                HTextBox CurrCntrl = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                e.Handled = true;
                if (WinCntrl.DataGridEnterKeyFlowHandler(CurrCntrl, DisplayGrid) != 0)
                {
                    DisplayGrid.GridContentName = string.Empty;
                    CurrCntrl.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        #endregion
    }
}
