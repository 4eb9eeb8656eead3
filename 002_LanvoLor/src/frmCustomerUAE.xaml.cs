/*
 * Shows a customer master form that creates, updates and deletes customer ledger records, and
 * turns hotkey commands into opening other screens. On load or clear, ReFreshScreen resets the
 * controls, asks for a new code and fills the bill-series lists. Text boxes bound to a grid load
 * their lookup list into DispGridData when they get focus, and filter it as keys are typed. A pick
 * made by Enter or double-click returns a row id, and a pick from a primary box or the search grid
 * loads that record through LoadScreenData and switches the button caption to "Update".
 * cmdSave_Click copies the form into SaveCustomer and chooses SAVE, UPDATE or DELETE from the
 * caption and the delete box. It then checks the user's rights, saves and refreshes.
 */
using System;
using System.Data;
using System.Reflection;
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Controls;
using System.Windows.Input;
using System.Security.Cryptography;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmCustomerUAE.xaml
    /// </summary>
    public partial class frmCustomerUAE : HWindow
    {
        /// <summary>
        /// The access level passed in is kept for cmdSave_Click, which hands it to ValidateRights.
        /// LoadScreen builds this window with the rights string returned by UserRgtd.
        /// InitializeComponent runs first because the handlers below touch controls created there.
        /// </summary>
        public frmCustomerUAE(string UserAccessLevel)
        {
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
        }
        /// <summary>
        /// One table serves both DisplayGrid and SearchDataGrid. Each focus handler replaces it
        /// with a freshly fetched list, and the key handlers filter whichever table is current, so
        /// a box must get focus before its typing can filter the right list.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Holds the rows returned for the record being viewed. LoadScreenData clears it and then
        /// replaces it on every load.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();

        WindowControlFlow WinCntrl = new WindowControlFlow();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();

        SaveData Save = new SaveData();

        /// <summary>
        /// Set from the typed name during a save, or from the ListName column when a record loads.
        /// Its trimmed value is what gets saved as ListName.
        /// </summary>
        string LstName = "";
        /// <summary>
        /// One LedgerStruct instance is reused for every save. cmdSave_Click reassigns the fields
        /// it uses just before each SaveLedgerDetail call.
        /// </summary>
        LedgerStruct SaveCustomer = new LedgerStruct();
        string UserAccessLevel = "";

        /// <summary>
        /// Because the command is static, one command object serves every instance of this window.
        /// The handler below reads the action name from the command parameter.
        /// </summary>
        public static RoutedCommand cmdHotKeysHandler = new RoutedCommand();

        /// <summary>
        /// The parameter text picks the action. A name that matches no case does nothing.
        /// </summary>
        private void cmdHotKeysHandlerExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            string ControlName = e.Parameter.ToString();
            switch (ControlName)
            {
                // Each screen name maps to the class name that ShowWindow looks for. The mapped
                // text must equal the last segment of the window's type name, or an open window
                // will not be found and reused.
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
                // Save and Clear call the button handlers directly, so a hotkey save follows the
                // same caption and delete-box rules as a click.
                case "Save":
                    cmdSave_Click(sender, e);
                    break;
                case "Clear":
                    cmdClear_Click(sender, e);
                    break;
                case "Delete":
                    // The delete box is enabled only by LoadScreenData, from the record's
                    // TransationFlg. Ticking it here makes cmdSave_Click see it as both checked
                    // and enabled, so the mode becomes DELETE. The name check matches the one
                    // cmdSave_Click makes before doing anything.
                    if (chkDelete.IsEnabled && txtName.Text.Trim() != "")
                    {
                        chkDelete.IsChecked = true;
                        cmdSave_Click(sender, e);
                    }
                    break;
                case "Find":
                    // Find and New only move focus, to the search area and the entry area.
                    SearchData.Focus();
                    break;
                case "New":
                    AddData.Focus();
                    break;
                // Closes only this window.
                case "CNTRLESC":
                    this.Close();
                    break;

            }
        }

        /// <summary>
        /// Reuses an open window of the given class if there is one, and otherwise asks LoadScreen
        /// to create it. A match compares className with the text after the last dot of
        /// window.ToString(). For example, "LanvoLor.frmSales" splits into "LanvoLor" and
        /// "frmSales", and "frmSales" matches.
        /// </summary>
        private void ShowWindow(string className)
        {
            bool found = false;
            // This placeholder is replaced when a match is found, and it is only used in that
            // case.
            HWindow frm = new HWindow();
            try
            {
                foreach (Window window in Application.Current.Windows)
                {
                    string[] JustClassName = window.ToString().Split('.');
                    if (JustClassName[JustClassName.Length - 1] == className)
                    {
                        found = true;
                        frm = (HWindow)window;
                        break;
                    }
                }

                // Failures while building a new window are logged under the screen name rather
                // than shown. A refusal for lack of rights is shown by LoadScreen itself.
                if (!found)
                {
                    // Create a new instance of the child window.
                    try
                    {
                        LoadScreen(className);
                    }
                    catch (Exception ex)
                    {
                        Util.ErrLogger(ex.Message.ToString() + "", className, true);
                    }
                }

                // Display the child window.
                if (found)
                {
                    // The scan runs again over the open windows, but the changes go to frm, the
                    // window kept from the first scan.
                    foreach (Window window in Application.Current.Windows)
                    {
                        string[] JustClassName = window.ToString().Split('.');
                        if (JustClassName[JustClassName.Length - 1] == className)
                        {
                            // A minimized window is restored before it is activated.
                            frm.WindowState = WindowState.Normal;
                            // A reused window is owned by the main window, as windows created in
                            // LoadScreen are.
                            frm.Owner = Application.Current.MainWindow;
                            frm.Activate();
                            break;
                        }
                    }
                }
            }
            catch (Exception er)
            {
                // Any other failure during the scan or activation is shown to the user in a
                // message box.
                MessageBox.Show("Error Occured While Showing Window.\n" + er.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Gets the rights string for the screen. If it is "INSUFFICIENT RIGHTS" that text is
        /// shown; otherwise the screen is built with the rights string as its access level and the
        /// main window as its owner.
        /// </summary>
        private void LoadScreen(string ScreenName)
        {
            string RefVal = string.Empty;
            RefVal = UserRgtd(ScreenName);
            if (RefVal != "INSUFFICIENT RIGHTS")
            {
                Window MenuScreens = new Window();
                switch (ScreenName)
                {
                    case "frmOutstandingRpt":
                        var frmOutstandingRpt = new frmOutstandingRpt(RefVal);
                        frmOutstandingRpt.Owner = Application.Current.MainWindow;
                        MenuScreens = frmOutstandingRpt;
                        break;
                    case "frmStockRpt":
                        var frmStockRpt = new frmStockRpt(RefVal);
                        frmStockRpt.Owner = Application.Current.MainWindow;
                        MenuScreens = frmStockRpt;
                        break;
                    case "frmLedgerStatementRpt":
                        var frmLedgerStatementRpt = new frmLedgerStatementRpt(RefVal);
                        frmLedgerStatementRpt.Owner = Application.Current.MainWindow;
                        MenuScreens = frmLedgerStatementRpt;
                        break;
                    case "frmPayment":
                        var frmPayment = new frmPayment(RefVal);
                        frmPayment.Owner = Application.Current.MainWindow;
                        MenuScreens = frmPayment;
                        break;
                    case "frmReciept":
                        var frmReciept = new frmReciept(RefVal);
                        frmReciept.Owner = Application.Current.MainWindow;
                        MenuScreens = frmReciept;
                        break;
                    case "frmCreditNote":
                        var frmCreditNote = new frmCreditNote(RefVal);
                        frmCreditNote.Owner = Application.Current.MainWindow;
                        MenuScreens = frmCreditNote;
                        break;
                    case "frmSales":
                        var frmSales = new frmSales(RefVal);
                        frmSales.Owner = Application.Current.MainWindow;
                        MenuScreens = frmSales;
                        break;
                    case "frmPurchase":
                        var frmPurchase = new frmPurchase(RefVal);
                        frmPurchase.Owner = Application.Current.MainWindow;
                        MenuScreens = frmPurchase;
                        break;
                    case "frmItem":
                        // When the configured country is exactly "UAE", the UAE variant of the
                        // item, supplier or customer screen is built instead of the default one.
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            var frmItem = new frmItemUAE(RefVal);
                            frmItem.Owner = Application.Current.MainWindow;
                            MenuScreens = frmItem;
                        }
                        else
                        {
                            var frmItem = new frmItem(RefVal);
                            frmItem.Owner = Application.Current.MainWindow;
                            MenuScreens = frmItem;
                        }
                        break;
                    case "frmSupplier":
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            var frmSupplier = new frmSupplierUAE(RefVal);
                            frmSupplier.Owner = Application.Current.MainWindow;
                            MenuScreens = frmSupplier;
                        }
                        else
                        {
                            var frmSupplier = new frmSupplier(RefVal);
                            frmSupplier.Owner = Application.Current.MainWindow;
                            MenuScreens = frmSupplier;
                        }
                        break;
                    case "frmCustomer":
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            var frmCustomerUAE = new frmCustomerUAE(RefVal);
                            frmCustomerUAE.Owner = Application.Current.MainWindow;
                            MenuScreens = frmCustomerUAE;
                        }
                        else
                        {
                            var frmCustomer = new frmCustomer(RefVal);
                            frmCustomer.Owner = Application.Current.MainWindow;
                            MenuScreens = frmCustomer;
                        }
                        break;
                    case "frmLoadingSheet":
                        var frmLoadingSheet = new frmLoadingSheet(RefVal);
                        frmLoadingSheet.Owner = Application.Current.MainWindow;
                        MenuScreens = frmLoadingSheet;
                        break;
                }
                // The window is detached from its owner as it closes. ShowWindow sets the owner
                // again when an open window is reused.
                MenuScreens.Closing += (sender1, args) =>
                {
                    var window = sender1 as System.Windows.Window;
                    if (window != null)
                    {
                        window.Owner = null;
                    }
                };
                MenuScreens.Show();
            }
            else
            {
                MessageBox.Show(RefVal);
            }
        }

        /// <summary>
        /// Tech users get "FULLRIGHTS" without a lookup. Everyone else gets whatever GetUserRight
        /// returns for this screen and user id. LoadScreen only tests the result for the exact text
        /// "INSUFFICIENT RIGHTS".
        /// </summary>
        private string UserRgtd(string ScreenName)
        {
            string RefVal = "";
            if (!HorizonMainClass.UserInfo.IsTech)
            {
                RefVal = GetData.GetUserRight(ScreenName, HorizonMainClass.UserInfo.UserId);
            }
            else
            {
                RefVal = "FULLRIGHTS";
            }
            return RefVal;
        }

        /// <summary>
        /// Copies the form into SaveCustomer, sets the mode, checks the user's rights, saves and
        /// refreshes. A blank name skips all of this without any message.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            string RefVal = "";
            // The caption is also the action name passed to ValidateRights below (a delete is
            // checked as "Delete"), so renaming the button text changes which right is checked.
            RefVal = cmdSave.Content.ToString();
            try
            {
                // A name made only of spaces counts as blank.
                if (txtName.Text.Trim() != "")
                {
                    // LstName is derived from the typed name here. After a load it holds the
                    // record's ListName until this line replaces it.
                    LstName = Util.Listname(txtName.Text.ToString());

                    // Convert.ToInt32 turns a null Tag into 0. After LoadScreenData, the Tag holds
                    // the loaded record's ledgerId.
                    SaveCustomer.ledgerId = Convert.ToInt32(txtCode.Tag);
                    SaveCustomer.LedgerCode = txtCode.Text.Trim();
                    SaveCustomer.LedgerName = txtName.Text.Trim();
                    SaveCustomer.LedgerShortName = txtShortName.Text.Trim();
                    SaveCustomer.ListName = Util.Listname(LstName.Trim());
                    SaveCustomer.LedgerThirdPartyName = "";
                    // Every customer saved from this form gets the same fixed account head id.
                    SaveCustomer.AccountHeadId = 10;
                    SaveCustomer.Add1 = txtStreet.Text.Trim();
                    SaveCustomer.Add2 = txtCity.Text.Trim();
                    SaveCustomer.Add3 = txtDistrict.Text.Trim();
                    // After a load, txtState shows the StateName column, so Add4 is saved from
                    // that text.
                    SaveCustomer.Add4 = txtState.Text.Trim();
                    SaveCustomer.LandMark = txtLandMark.Text.Trim();
                    SaveCustomer.PinCode = txtPincode.Text.Trim();
                    SaveCustomer.ContPerson = txtContPerson.Text.Trim();
                    SaveCustomer.Mobile = txtMobile.Text.Trim();
                    SaveCustomer.Phone = txtLandLine.Text.Trim();
                    SaveCustomer.EmailId = txtEmailId.Text.Trim();
                    SaveCustomer.TinNo = txtTin.Text.Trim();
                    SaveCustomer.FoodLicNo = txtFoodLicNo.Text.Trim();
                    SaveCustomer.DrugLicNo = txtDrugLicNo.Text.Trim();
                    SaveCustomer.CstNo = txtCstLicNo.Text.Trim();
                    SaveCustomer.PanNo = txtPanLicNo.Text.Trim();
                    // Category, group, area and route ids are read from the Tag of each lookup
                    // box, not from its text.
                    SaveCustomer.CustCatID = Convert.ToInt32(txtCatName.Tag);
                    SaveCustomer.CustGroupID = Convert.ToInt32(txtGrpName.Tag);
                    SaveCustomer.AreaId = Convert.ToInt32(txtArea.Tag);
                    SaveCustomer.RouteID = Convert.ToInt32(txtRoute.Tag);
                    // Only an exactly empty box becomes "0". For example "1500.50" gives 1500.5,
                    // while " " or "abc" throws a FormatException, which the catch below logs. The
                    // three fields that follow use the same rule.
                    SaveCustomer.BillWiseCreditLimit = Convert.ToDouble((txtBillCreditLimit.Text == "" ? "0" : txtBillCreditLimit.Text));
                    SaveCustomer.BillWiseCreditDays = Convert.ToInt32((txtNoOfCrdtDays.Text == "" ? "0" : txtNoOfCrdtDays.Text));
                    SaveCustomer.OverallCreditLimit = Convert.ToDouble((txtCreditLimit.Text == "" ? "0" : txtCreditLimit.Text));
                    SaveCustomer.MaxNoOfPendingBills = Convert.ToInt32((txtNoOfPendingBills.Text == "" ? "0" : txtNoOfPendingBills.Text));
                    // The check boxes are read through WinCntrl.ChkBoxVal and the option buttons
                    // through RadioButtonVal.
                    SaveCustomer.SeriesWiseBlocking = WinCntrl.ChkBoxVal(chkBillSeriesWiseBlocking);
                    SaveCustomer.IsActive = WinCntrl.ChkBoxVal(chkIsActive);
                    SaveCustomer.IsInterState = WinCntrl.ChkBoxVal(chkIsInterState);
                    SaveCustomer.IsSpecial = false;
                    SaveCustomer.IsVatOnMrp = WinCntrl.ChkBoxVal(chkIsVatOnMrp);
                    SaveCustomer.IsForm45 = WinCntrl.RadioButtonVal(optIsForm45);
                    SaveCustomer.IsTaxExempted = WinCntrl.RadioButtonVal(optTaxExempted);
                    SaveCustomer.PartyBankAccNo = txtBankAccno.Text.Trim();
                    SaveCustomer.PartyBankIFSC = txtBankIFSC.Text.Trim();
                    SaveCustomer.PartyBankName = txtBankName.Text.Trim();
                    // A series list with nothing selected saves an empty series name.
                    SaveCustomer.SalesBillSeries = cmbBillingSeries.SelectedValue == null ? "" : cmbBillingSeries.SelectedValue.ToString().Trim();
                    SaveCustomer.PurchaseBillSeries = cmbPurchaseSeries.SelectedValue == null ? "" : cmbPurchaseSeries.SelectedValue.ToString().Trim();
                    // This assignment comes after the earlier ListName assignment, so this value
                    // is the one SaveLedgerDetail receives.
                    SaveCustomer.ListName = LstName.Trim();

                    // These flags mark the ledger as a customer only. The lookup name fields are
                    // sent blank because their ids are sent instead.
                    SaveCustomer.IsCustomer = true;
                    SaveCustomer.IsSupplier = false;
                    SaveCustomer.IsEmployee = false;
                   SaveCustomer.IsBranch = false; 
                   SaveCustomer.CustCatName = "";
                    SaveCustomer.CustGroupName = "";
                    SaveCustomer.AreaName = "";
                    SaveCustomer.RouteName = "";
                    SaveCustomer.EmplCatName = "";
                    SaveCustomer.EmplCatId = 1;

                    // The transaction date and financial year come from the open company's
                    // books-from date and year code.
                    SaveCustomer.trndate = HorizonMainClass.CompanyInfo.BooksFromDate;
                    SaveCustomer.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                    // As with the limit fields, an empty box is saved as 0.
                    SaveCustomer.OpeningBalance = Convert.ToDouble(txtOpnBal.Text.Trim() == "" ? "0" : txtOpnBal.Text.Trim());
                    // For example, a combo showing "Dr " is saved as "DR".
                    SaveCustomer.DrOrCr = cmbDebitOrCredit.Text.ToString().ToUpper().Trim();
                    // ReFreshScreen sets this Tag to the company's state, and LoadScreenData sets
                    // it to the record's state.
                    SaveCustomer.StateId = Convert.ToInt32(txtState.Tag);
                    SaveCustomer.IsGSTRegistered = WinCntrl.ChkBoxVal(chkIsGSTRegistered);
                    SaveCustomer.GSTIN = txtGSTin.Text.Trim();

                    // ReFreshScreen sets the caption to "Save" and a record pick sets it to
                    // "Update". Any caption other than "Save" therefore means UPDATE.
                    if (RefVal == "Save")
                    {
                        SaveCustomer.SaveMode = "SAVE";

                    }
                    else
                    {
                        SaveCustomer.SaveMode = "UPDATE";
                    }

                    // The delete flag overrides both save and update, so this check must come
                    // after the caption check. A box disabled by LoadScreenData does not count.
                    if (chkDelete.IsChecked == true && chkDelete.IsEnabled)
                    {
                        SaveCustomer.SaveMode = "DELETE";
                    }

                    // Deletions are checked against the "Delete" right and everything else against
                    // the caption text. When rights are refused, a message is shown and nothing is
                    // saved.
                    if (Util.ValidateRights(UserAccessLevel, SaveCustomer.SaveMode == "DELETE" ? "Delete" : RefVal.ToString()))
                    {
                        Save.SaveLedgerDetail(SaveCustomer);
                    }
                    else
                    {
                        MessageBox.Show("Insufficient Rights");
                    }
                    // The form is refreshed after a save and after a refusal alike. If
                    // SaveLedgerDetail throws, this line is skipped and the entered data stays on
                    // screen.
                    ReFreshScreen();
                }
            }
            catch (Exception er)
            {
                // Messages starting with "##" are shown to the user as they are. All other errors
                // are only logged, with the class and method name.
                if (er.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(er.Message.ToString());
                }
                else
                {
                    Util.ErrLogger(er.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }

        /// <summary>
        /// Enter, Backspace and Down Arrow are passed to WinCntrl's flow handlers with the lookup
        /// grid. Any other key re-filters that grid when the box is bound to it. Unlike the search
        /// box, no extra filter string is added here.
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
            catch (Exception er)
            {
                Util.ErrLogger(er.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Resets the grid's row count and selects the box's text. A bound box then loads the list
        /// named by its GridDataName. A box that is not bound empties the current table, so a stale
        /// list is not left behind.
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
                    if (Input.BoundToDataGrid)
                    {
                        // The table cleared here may also be SearchDataGrid's source, because both
                        // grids share DispGridData, so that grid's rows empty too.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = Input.GridDataName;
                        // The new table takes over the shared field, so later key presses filter
                        // this list.
                        DispGridData = GetData.GetInv_Name_Id_List(Input.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        // The grid is formatted before the first filter, so the current box text
                        // is applied to a laid-out list.
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(Input, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception er)
            {
                Util.ErrLogger(er.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Does the same as KeyPressHandler on the search grid. The difference is that each filter
        /// also includes the condition from GetFilterStr for the selected search option.
        /// </summary>
        private void SearChTexBoxKeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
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
            catch (Exception er)
            {
                Util.ErrLogger(er.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Loads the search list named by the box's GridDataName into the shared table. It then
        /// lays out the columns and applies the typed text along with the condition for the
        /// selected search option.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox Input = (HTextBox)sender;
                    Input.IsEmpty = false;
                    Input.SelectAll();
                    if (Input.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = Input.GridDataName;
                        DispGridData = GetData.GetItemSearchList(Input.GridDataName);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;

                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData(Input, SearchDataGrid, DispGridData, GetFilterStr(Input));
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception er)
            {
                Util.ErrLogger(er.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Only columns 0, 3, 4 and 5 stay visible, at widths of 200, 100, 100 and 175. The list
        /// must have at least 16 columns. With fewer, an out-of-range error is logged, and columns
        /// set before that point keep their new settings.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[2].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[3].Width = 100;
                SearchDataGrid.Columns[4].Width = 100;
                SearchDataGrid.Columns[5].Width = 175;
                SearchDataGrid.Columns[6].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[7].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[8].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[9].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[10].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[11].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[12].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[13].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[14].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[15].Visibility = Visibility.Hidden;
            }
            catch (Exception er)
            {
                Util.ErrLogger(er.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// The defaults are applied to the controls found under MainGrid first. The state, code,
        /// series lists and caption are set after that loop, so these are the values left on
        /// screen.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList UsrCntrls = new GetChildControlsList();
                foreach (object UsrCntrl in UsrCntrls.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(UsrCntrl);
                }

                txtState.Tag = HorizonMainClass.CompanyInfo.StateId;
                txtState.Text = HorizonMainClass.CompanyInfo.StateName;

                // Only the text gets the new code. The Tag that cmdSave_Click reads as the ledger
                // id is not set here.
                txtCode.Text = GetData.GetMast_NewId("Customer");

                cmbBillingSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesSales", 0, 0, 0, 0).DefaultView;
                cmbPurchaseSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesPurchase", 0, 0, 0, 0).DefaultView;
                // Setting the caption back to "Save" makes the next save insert a new record.
                cmdSave.Content = "Save";
            }
            catch (Exception er)
            {
                Util.ErrLogger(er.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Enter on the lookup grid fills the box that opened the list; only a pick in an
        /// IsPrimaryData box loads the chosen record into the form. Back returns focus to
        /// the box that opened the list.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                // The box that opened the list is found from AddDataGrid by the grid's content
                // name.
                HTextBox SourceTextbox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Enter)
                {
                    int RowId = 0;
                    // Marking the key as handled keeps the grid's own Enter handling from running.
                    e.Handled = true;
                    RowId = WinCntrl.DataGridEnterKeyFlowHandler(SourceTextbox, DisplayGrid);
                    // A row id of 0 means nothing was picked. Picks from boxes that are not
                    // primary only fill the box.
                    if (RowId != 0 && SourceTextbox.IsPrimaryData)
                    {
                        LoadScreenData(Convert.ToInt32(RowId), DisplayGrid.GridContentName);
                        // A record whose ledgerId is 1 loads, but the caption stays "Save" and the
                        // grid's content name is kept.
                        if (Convert.ToInt32(txtCode.Tag) != 1)
                        {
                            cmdSave.Content = "Update";
                            DisplayGrid.GridContentName = string.Empty;
                            SourceTextbox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    // The grid's Enter flag is set before focus goes back to the source box.
                    DisplayGrid.IsEnterKeyPressed = true;
                    SourceTextbox.Focus();
                }
            }
            catch (Exception er)
            {
                Util.ErrLogger(er.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Handles Enter and Backspace on the search grid. The source box is always txtSearch.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox SourceTextbox = txtSearch;
                if (e.Key == Key.Enter)
                {
                    int RowId = 0;
                    e.Handled = true;
                    // The content name is forced to "Customer", so the picked row loads as a
                    // customer whichever search option is selected.
                    SearchDataGrid.GridContentName = "Customer";
                    RowId = WinCntrl.DataGridEnterKeyFlowHandler(SourceTextbox, SearchDataGrid);
                    if (RowId != 0)
                    {
                        LoadScreenData(Convert.ToInt32(RowId), "Customer");
                        if (Convert.ToInt32(txtCode.Tag) != 1)
                        {
                            cmdSave.Content = "Update";
                            SearchDataGrid.GridContentName = string.Empty;
                            // After a load, focus moves to the entry area so editing can start
                            // there.
                            AddData.Focus();
                        }
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    SourceTextbox.Focus();
                }
            }
            catch (Exception er)
            {
                Util.ErrLogger(er.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }


        /// <summary>
        /// Fetches the record by id and content type and writes each column into its control. If
        /// several rows come back, the last one wins, and if none come back the form is left
        /// unchanged. A DBNull value gives "", which makes the Convert calls throw. The error is
        /// logged, and the fields after that point keep their old values.
        /// </summary>
        private void LoadScreenData(int Id, string GridContent)
        {
            try
            {
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1, 24, 1);

                foreach (DataRow Dr in MastDataViewEdit.Rows)
                {
                    txtCode.Tag = Convert.ToInt32(Dr["ledgerId"].ToString());
                    txtCode.Text = Dr["LedgerCode"].ToString().Trim();
                    txtName.Text = Dr["LedgerName"].ToString().Trim();
                    LstName = Dr["ListName"].ToString().Trim();
                    txtArea.Text = Dr["AreaName"].ToString().Trim();
                    txtArea.Tag = Convert.ToInt32(Dr["AreaId"].ToString());
                    txtRoute.Text = Dr["RouteName"].ToString().Trim();
                    txtRoute.Tag = Convert.ToInt32(Dr["RouteID"].ToString());
                    txtCatName.Text = Dr["CustCatName"].ToString().Trim();
                    txtCatName.Tag = Convert.ToInt32(Dr["CustCatID"].ToString());
                    txtGrpName.Text = Dr["CustGroupName"].ToString().Trim();
                    txtGrpName.Tag = Convert.ToInt32(Dr["CustGroupID"].ToString());
                    txtTin.Text = Dr["TinNo"].ToString().Trim();
                    txtFoodLicNo.Text = Dr["FoodLicNo"].ToString().Trim();
                    txtDrugLicNo.Text = Dr["DrugLicNo"].ToString().Trim();
                    txtCstLicNo.Text = Dr["CstNo"].ToString().Trim();
                    txtPanLicNo.Text = Dr["PanNo"].ToString().Trim();
                    txtShortName.Text = Dr["LedgerShortName"].ToString().Trim();
                    txtLandLine.Text = Dr["Phone"].ToString().Trim();
                    txtMobile.Text = Dr["Mobile"].ToString().Trim();
                    txtContPerson.Text = Dr["ContPerson"].ToString().Trim();
                    txtLandMark.Text = Dr["LandMark"].ToString().Trim();
                    txtStreet.Text = Dr["Add1"].ToString().Trim();
                    txtCity.Text = Dr["Add2"].ToString().Trim();
                    txtDistrict.Text = Dr["Add3"].ToString().Trim();
                    // Add4 is shown here only until the StateName column overwrites this same box
                    // below.
                    txtState.Text = Dr["Add4"].ToString().Trim();
                    txtPincode.Text = Dr["PinCode"].ToString().Trim();
                    txtEmailId.Text = Dr["EmailId"].ToString().Trim();
                    txtBillCreditLimit.Text = Dr["BillWiseCreditLimit"].ToString().Trim();
                    txtNoOfCrdtDays.Text = Dr["BillWiseCreditDays"].ToString().Trim();
                    txtCreditLimit.Text = Dr["OverallCreditLimit"].ToString().Trim();
                    txtNoOfPendingBills.Text = Dr["MaxNoOfPendingBills"].ToString().Trim();
                    txtBankName.Text = Dr["PartyBankName"].ToString().Trim();
                    txtBankIFSC.Text = Dr["PartyBankIFSC"].ToString().Trim();
                    txtBankAccno.Text = Dr["PartyBankAccNo"].ToString().Trim();
                    // The stored flags must read as "True" or "False" for Convert.ToBoolean to
                    // accept them.
                    chkIsInterState.IsChecked = Convert.ToBoolean(Dr["IsInterState"].ToString());
                    chkIsActive.IsChecked = Convert.ToBoolean(Dr["IsActive"].ToString());
                    chkIsVatOnMrp.IsChecked = Convert.ToBoolean(Dr["IsVatOnMrp"].ToString());  
                    chkBillSeriesWiseBlocking.IsChecked = Convert.ToBoolean(Dr["SeriesWiseBlocking"].ToString());
                    chkIsGSTRegistered.IsChecked = Convert.ToBoolean(Dr["IsGSTRegistered"].ToString()); 
                    txtState.Text = Dr["StateName"].ToString().Trim();
                    txtState.Tag = Convert.ToInt32(Dr["StateId"].ToString());
                    txtOpnBal.Text = Dr["OpeningBalance"].ToString().Trim();
                    cmbDebitOrCredit.Text = Dr["DebitOrCredit"].ToString().Trim();
                    txtGSTin.Text = Dr["GSTIN"].ToString().Trim();
                    // The series are matched by value, which works only because ReFreshScreen has
                    // already filled these lists.
                    cmbBillingSeries.SelectedValue = Dr["SalesBillSeries"].ToString().Trim();
                    cmbPurchaseSeries.SelectedValue = Dr["PurchaseBillSeries"].ToString().Trim();
                    // The Form 45 and tax-exempted options are restored. No-exemption is not
                    // set from the record.
                    optIsForm45.IsChecked = Convert.ToBoolean(Dr["IsForm45"].ToString());
                    optTaxExempted.IsChecked = Convert.ToBoolean(Dr["IsTaxExempted"].ToString());
                    // TransationFlg decides whether the record may be deleted. When the user has
                    // the special right, it also decides whether the TIN box is editable.
                    chkDelete.IsEnabled = Convert.ToBoolean(Dr["TransationFlg"].ToString());

                    if (HorizonMainClass.UserSplRights.EnableTinNumberEditing)
                        txtTin.IsEnabled = Convert.ToBoolean(Dr["TransationFlg"].ToString());
                }
            }
            catch (Exception er)
            {
                Util.ErrLogger(er.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Clears the form back to a new record and puts the cursor in the code box.
        /// </summary>
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            txtCode.Focus();
        }

        /// <summary>
        /// Sets up the form for a new record as soon as the window loads.
        /// </summary>
        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            txtCode.Focus();
        }

        /// <summary>
        /// Builds the row filter for the selected search option. The list name can match anywhere,
        /// while the code must match as a prefix. For example, with Customer chosen and "O'Neil"
        /// typed, the code part becomes "LedgerCode Like 'O''Neil%'"; doubling the quote keeps the
        /// expression valid. With no option selected, the result is an empty string.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            string RefVal = "";
            string SearchText = Input.Text.Replace("'", "''");
            // A null list name becomes an empty pattern, which matches every list name.
            string SearchListName = (Util.Listname(Input.Text) ?? "").Replace("'", "''");
            if (optCustomerWise.IsChecked == true)
            {
                RefVal = "CustomerListName like '%" + SearchListName + "%' Or LedgerCode Like '" + SearchText + "%'";
            }
            else if (optCatWise.IsChecked == true)
            {
                RefVal = "CategoryListName like '%" + SearchListName + "%' Or CustCatCode Like '" + SearchText + "%'";
            }
            else if (optGrpWise.IsChecked == true)
            {
                RefVal = "GroupListName like '%" + SearchListName + "%' Or CustGroupCode Like '" + SearchText + "%'";
            }
            else if (optAreaWise.IsChecked == true)
            {
                RefVal = "AreaListName like '%" + SearchListName + "%' Or AreaCode Like '" + SearchText + "%'";
            }

            else if (optRouteWise.IsChecked == true)
            {
                RefVal = "RouteListName like '%" + SearchListName + "%' Or RouteCode Like '" + SearchText + "%'";
            }
            return RefVal;
        }

        /// <summary>
        /// Works like Enter on the lookup grid, except that a primary pick always switches the
        /// caption to "Update". No ledgerId check is made.
        /// </summary>
        private void MouseDoubleClickHandlerDataGrid(object sender, MouseButtonEventArgs e)
        {
            try
            {
                HTextBox SourceTextbox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                int RowId = 0;
                e.Handled = true;
                RowId = WinCntrl.DataGridEnterKeyFlowHandler(SourceTextbox, DisplayGrid);
                if (RowId != 0 && SourceTextbox.IsPrimaryData)
                {
                    LoadScreenData(Convert.ToInt32(RowId), DisplayGrid.GridContentName);
                    cmdSave.Content = "Update";
                    DisplayGrid.GridContentName = string.Empty;
                    SourceTextbox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
            catch (Exception er)
            {
                Util.ErrLogger(er.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
    }
}
