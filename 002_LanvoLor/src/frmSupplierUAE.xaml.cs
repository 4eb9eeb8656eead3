/*
 * Runs a WPF window for creating, updating and deleting supplier ledger records, and for opening
 * other screens through hotkeys. The screen starts from ReFreshScreen, which resets the controls,
 * sets the company's state and a new code, and leaves the save button captioned "Save". Text boxes
 * tied to a grid load a list into the shared DispGridData on focus and filter it as keys are
 * pressed. Enter or a double-click in a grid returns a record id, which LoadScreenData uses to
 * fill the controls; the caption then becomes "Update". cmdSave_Click copies the controls into the
 * reused SaveSupplier struct and derives SAVE, UPDATE or DELETE from that caption and the Delete
 * box. It checks the user's rights, saves, and resets the screen. RefreshWindowFlg and
 * CloseWindowFlg decide whether activation resets the form and whether the window closes after a
 * save.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmSupplierUAE.xaml
    /// </summary>
    public partial class frmSupplierUAE : HWindow
    {
        #region User Defined variables

        /// <summary>
        /// One table shared by DisplayGrid and SearchDataGrid; each focus handler replaces it, so
        /// the key handlers always filter whatever list the last focused box loaded.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Holds the rows fetched by LoadScreenData; it is replaced on each load.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();

        WindowControlFlow WinCntrl = new WindowControlFlow();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();

        /// <summary>
        /// A single LedgerStruct reused for every save; cmdSave_Click reassigns each field it uses
        /// before each SaveLedgerDetail call, so values from an earlier save are overwritten.
        /// </summary>
        LedgerStruct SaveSupplier = new LedgerStruct();

        /// <summary>
        /// Set by HWindow_Activated when TransactionId is 0 or positive; when set, the window
        /// closes after each save attempt.
        /// </summary>
        Boolean CloseWindowFlg;
        /// <summary>
        /// Holds the Util.Listname form of the supplier name; LoadScreenData reads it from the
        /// record and cmdSave_Click recomputes it from txtName.
        /// </summary>
        String LstName = "";
        /// <summary>
        /// The rights string handed in by the opener; cmdSave_Click passes it to
        /// Util.ValidateRights.
        /// </summary>
        String UserAccessLevel = "";
        /// <summary>
        /// Starts true so the first activation resets the screen. It is cleared after that reset,
        /// by the Create and Alter hotkeys, and when a record is loaded, so later activations keep
        /// what is on screen.
        /// </summary>
        Boolean RefreshWindowFlg = true;

        /// <summary>
        /// LoadScreen calls this with the rights text returned by UserRgtd, for example
        /// "FULLRIGHTS" for a tech user.
        /// </summary>
        public frmSupplierUAE(string UserAccessLevel)
        {
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
        }

        #endregion User Defined Variables

        #region Hot Keys Events
        /// <summary>
        /// Create and Alter both clear RefreshWindowFlg before opening the quick creation window,
        /// so that reactivating this window later does not run ReFreshScreen and wipe the entry in
        /// progress. Any other parameter is ignored.
        /// </summary>
        private void txtHotKeysHandlerExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            switch (e.Parameter.ToString())
            {
                case "Create":
                    RefreshWindowFlg = false;
                    ProcessTxtBoxShortcut(sender, e.Parameter.ToString());
                    break;
                case "Alter":
                    RefreshWindowFlg = false;
                    ProcessTxtBoxShortcut(sender, e.Parameter.ToString());
                    break;
            }
        }
        /// <summary>
        /// Acts only on an HTextBox that is tied to a grid but is not the primary data box, so it
        /// covers lookup fields and not the supplier itself. For any other sender nothing happens.
        /// </summary>
        private void ProcessTxtBoxShortcut(object sender, String CmdName)
        {
            Int32 SourceTransId = 0;

            WindowLoader OpenWin = new WindowLoader();
            if (sender is HTextBox)
            {
                HTextBox SourceTextBox = (HTextBox)sender;
                if (SourceTextBox.BoundToDataGrid && !SourceTextBox.IsPrimaryData)
                {
                    // Tag holds the id of the entry picked from the grid; a null Tag converts to
                    // 0.
                    SourceTransId = Convert.ToInt32(SourceTextBox.Tag);
                    OpenWin.QuickCreationAlteration(SourceTextBox.GridDataName, SourceTransId, CmdName, this);
                }
            }
        }
        #endregion

        #region Window Events
        /// <summary>
        /// Runs on every activation, and TransactionId from HWindow chooses the case. 0 and -1
        /// start a blank entry, while a positive id opens that supplier. CloseWindowFlg is set for
        /// 0 and for positive ids but not for -1, so a window opened with -1 stays open after
        /// saving.
        /// </summary>
        private void HWindow_Activated(object sender, EventArgs e)
        {
            if (TransactionId == 0 || TransactionId == -1)
            {
                if (RefreshWindowFlg)
                {
                    // The reset happens only once, because RefreshWindowFlg is cleared right after
                    // it; activations after returning from another window leave the form as it is.
                    ReFreshScreen();
                    txtCode.Focus();
                    RefreshWindowFlg = false;
                }
                if (TransactionId == 0)
                {
                    CloseWindowFlg = true;
                }
            }
            else if (TransactionId > 0)
            {
                if (RefreshWindowFlg)
                {
                    ReFreshScreen();
                    // This load must follow ReFreshScreen so the record's values overwrite the
                    // defaults. The caption is set to "Update" afterwards because ReFreshScreen
                    // sets it back to "Save".
                    LoadScreenData(TransactionId, "Supplier");
                    cmdSave.Content = "Update";
                    RefreshWindowFlg = false;
                    txtCode.Focus();
                }
                // Set on every activation with a positive id, whether or not the refresh ran.
                CloseWindowFlg = true;
            }
        }
        /// <summary>
        /// Routes the window hotkeys by their parameter name. Delete ticks chkDelete, when it is
        /// enabled and a name is entered, before saving, so the save goes in DELETE mode. Save and
        /// Delete pass through the same rights check as the button.
        /// </summary>
        private void cmdHotKeysHandlerExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // ExecutedRoutedEventArgs is a RoutedEventArgs, so Save and Clear can pass it straight
            // to the click handlers.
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
                case "Save":
                    cmdSave_Click(sender, e);
                    break;
                case "Clear":
                    cmdClear_Click(sender, e);
                    break;
                case "Delete":
                    // chkDelete is enabled from the loaded record's TransationFlg in
                    // LoadScreenData; when that flag is false, this hotkey does nothing.
                    if (chkDelete.IsEnabled && txtName.Text.Trim() != "")
                    {
                        chkDelete.IsChecked = true;
                        cmdSave_Click(sender, e);
                    }
                    break;
                case "Find":
                    // Find and New only move focus to the search area or the entry area.
                    SearchData.Focus();
                    break;
                case "New":
                    AddData.Focus();
                    break;
                case "CNTRLESC":
                    // CNTRLESC closes this window without saving.
                    Close();
                    break;
            }
        }
        /// <summary>
        /// Brings an open window forward when its class name matches the last dot-separated part of
        /// the window type name; otherwise it creates the window. For example, LanvoLor.frmSales
        /// matches "frmSales".
        /// </summary>
        private void ShowWindow(String className)
        {
            // newWindow starts as a throwaway HWindow and is replaced by the matching open window
            // when one is found.
            Boolean FndWin = false; HWindow newWindow = new HWindow();
            try
            {
                foreach (Window window in Application.Current.Windows)
                {
                    string[] Winnames = window.ToString().Split('.');
                    // Only the text after the last dot of window.ToString() is compared, and the
                    // comparison is exact; the first match stops the scan.
                    if (Winnames[Winnames.Length - 1] == className) { FndWin = true; newWindow = ((HWindow)window); break; }
                }
                if (!FndWin)
                {
                    try
                    {
                        // Errors while creating the window are logged under the screen name rather
                        // than shown. Errors from the window scan reach the outer catch, which
                        // shows a message box.
                        LoadScreen(className);
                    }
                    catch (Exception ex) { Util.ErrLogger(ex.Message.ToString(), className, true); }
                }
                if (FndWin)
                {
                    // This second scan stops at the same match; the window is restored from
                    // minimized, given the main window as owner, and brought to the front.
                    foreach (Window window in Application.Current.Windows) 
                    {
                        string[] Winnames = window.ToString().Split('.');
                        if (Winnames[Winnames.Length - 1] == className)
                        {
                            newWindow.WindowState = WindowState.Normal;
                            // The owner becomes the main window, as for newly created windows.
                            newWindow.Owner = Application.Current.MainWindow;
                            newWindow.Activate();
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error Occured While Showing Window.\n" + ex.Message.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// The rights lookup runs first, and any result other than "INSUFFICIENT RIGHTS" becomes
        /// the access level given to the new window. For items, suppliers and customers, the UAE
        /// variant of the window is created when AppConf.Country is "UAE".
        /// </summary>
        private void LoadScreen(String ScreenName)
        {
            String ScreenAcl = string.Empty;
            ScreenAcl = UserRgtd(ScreenName);
            if (ScreenAcl != "INSUFFICIENT RIGHTS")
            {
                // A plain Window is created as the default and is replaced by the matching case
                // below.
                System.Windows.Window childwindow = new System.Windows.Window();
                // Set owner Behavior
                switch (ScreenName)
                {
                    case "frmOutstandingRpt":
                        childwindow = new frmOutstandingRpt(ScreenAcl); childwindow.Owner = Application.Current.MainWindow;
                        break;
                    case "frmStockRpt":
                        childwindow = new frmStockRpt(ScreenAcl); childwindow.Owner = Application.Current.MainWindow;
                        break;
                    case "frmLedgerStatementRpt":
                        childwindow = new frmLedgerStatementRpt(ScreenAcl); childwindow.Owner = Application.Current.MainWindow;
                        break;
                    case "frmPayment":
                        childwindow = new frmPayment(ScreenAcl); childwindow.Owner = Application.Current.MainWindow;
                        break;
                    case "frmReciept":
                        childwindow = new frmReciept(ScreenAcl); childwindow.Owner = Application.Current.MainWindow;
                        break;
                    case "frmCreditNote":
                        childwindow = new frmCreditNote(ScreenAcl); childwindow.Owner = Application.Current.MainWindow;
                        break;
                    case "frmSales":
                        childwindow = new frmSales(ScreenAcl); childwindow.Owner = Application.Current.MainWindow;
                        break;
                    case "frmPurchase":
                        childwindow = new frmPurchase(ScreenAcl); childwindow.Owner = Application.Current.MainWindow;
                        break;
                    case "frmItem":
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            childwindow = new frmItemUAE(ScreenAcl); childwindow.Owner = Application.Current.MainWindow;
                        }
                        else
                        {
                            childwindow = new frmItem(ScreenAcl); childwindow.Owner = Application.Current.MainWindow;
                        }
                        break;
                    case "frmSupplier":
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            childwindow = new frmSupplierUAE(ScreenAcl); childwindow.Owner = Application.Current.MainWindow;
                        }
                        else
                        {
                            childwindow = new frmSupplier(ScreenAcl); childwindow.Owner = Application.Current.MainWindow;
                        }
                        break;
                    case "frmCustomer":
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            childwindow = new frmCustomerUAE(ScreenAcl); childwindow.Owner = Application.Current.MainWindow;
                        }
                        else
                        {
                            childwindow = new frmCustomer(ScreenAcl); childwindow.Owner = Application.Current.MainWindow;
                        }
                        break;
                    case "frmLoadingSheet":
                        childwindow = new frmLoadingSheet(ScreenAcl); childwindow.Owner = Application.Current.MainWindow;
                        break;
                }
                // Attached to every window created here: the child is detached from its owner as
                // soon as it starts closing.
                childwindow.Closing += (sender1, args) =>
                {
                    var myWindow = sender1 as Window;
                    if (myWindow != null)
                    {
                        myWindow.Owner = null;
                    }
                };
                childwindow.Show();
            }
            else
            {
                // Shows the rights text itself, which here is "INSUFFICIENT RIGHTS".
                MessageBox.Show(ScreenAcl);
            }
        }
        /// <summary>
        /// Tech users get "FULLRIGHTS" without a lookup. Other users get whatever GetUserRight
        /// returns for this screen name and their user id. The test reads as (!IsTech) == true.
        /// </summary>
        private string UserRgtd(string ScreenName)
        {
            string functionReturnValue = "";
            if (!HorizonMainClass.UserInfo.IsTech == true)
            {
                functionReturnValue = GetData.GetUserRight(ScreenName, HorizonMainClass.UserInfo.UserId);
            }
            else
            {
                functionReturnValue = "FULLRIGHTS";
            }
            return functionReturnValue;
        }
        // Save Data
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            // The button caption carries the mode. ReFreshScreen sets it to "Save", and loading a
            // record sets it to "Update".
            String SaveMode_str = "";
            SaveMode_str = cmdSave.Content.ToString();
            try
            {
                // A blank name skips the whole save silently; the form is neither reset nor
                // closed.
                if (txtName.Text.Trim() != "")
                {
                    // Listname is given the untrimmed text; the result is trimmed when it is
                    // stored in ListName below.
                    LstName = Util.Listname(txtName.Text.ToString());
                    // For a loaded record, Tag is the ledgerId that LoadScreenData set, so UPDATE
                    // and DELETE refer to that record; a null Tag converts to 0.
                    SaveSupplier.ledgerId = Convert.ToInt32(txtCode.Tag);
                    SaveSupplier.LedgerCode = txtCode.Text.Trim();
                    SaveSupplier.LedgerName = txtName.Text.Trim();
                    SaveSupplier.LedgerShortName = txtShortName.Text.Trim();
                    SaveSupplier.LedgerThirdPartyName = "";
                    SaveSupplier.AccountHeadId = 31; // Sundry Creditors
                    SaveSupplier.Add1 = txtStreet.Text.Trim();
                    SaveSupplier.Add2 = txtCity.Text.Trim();
                    SaveSupplier.Add3 = txtDistrict.Text.Trim();
                    SaveSupplier.Add4 = txtState.Text.Trim();
                    SaveSupplier.LandMark = txtLandMark.Text.Trim();
                    SaveSupplier.PinCode = txtPincode.Text.Trim();
                    SaveSupplier.ContPerson = txtContPerson.Text.Trim();
                    SaveSupplier.Mobile = txtMobile.Text.Trim();
                    SaveSupplier.Phone = txtLandLine.Text.Trim();
                    SaveSupplier.EmailId = txtEmailId.Text.Trim();
                    SaveSupplier.TinNo = txtTin.Text.Trim();
                    SaveSupplier.FoodLicNo = txtFoodLicNo.Text.Trim();
                    SaveSupplier.DrugLicNo = txtDrugLicNo.Text.Trim();
                    SaveSupplier.CstNo = txtCstLicNo.Text.Trim();
                    SaveSupplier.PanNo = txtPanLicNo.Text.Trim();

                    // Set Default Values
                    SaveSupplier.CustCatID = 1; // Single
                    SaveSupplier.CustGroupID = 1; // Single
                    SaveSupplier.AreaId = 1; //Single
                    SaveSupplier.RouteID = 1; // Single
                    SaveSupplier.EmplCatId = 1; // Employee Category

                    // Only an exactly empty box becomes "0". Text such as "abc" or a lone space
                    // throws FormatException, which the catch below logs, and nothing is saved.
                    SaveSupplier.BillWiseCreditLimit = Convert.ToDouble(txtBillCreditLimit.Text == "" ? "0" : txtBillCreditLimit.Text);
                    SaveSupplier.BillWiseCreditDays = Convert.ToInt32(txtNoOfCrdtDays.Text == "" ? "0" : txtNoOfCrdtDays.Text);
                    SaveSupplier.OverallCreditLimit = Convert.ToDouble(txtCreditLimit.Text == "" ? "0" : txtCreditLimit.Text);
                    SaveSupplier.MaxNoOfPendingBills = Convert.ToInt32(txtNoOfPendingBills.Text == "" ? "0" : txtNoOfPendingBills.Text);
                    SaveSupplier.SeriesWiseBlocking = false; // Updated Only in Customer

                    SaveSupplier.IsActive = WinCntrl.ChkBoxVal(chkIsActive);
                    SaveSupplier.IsSpecial = false; // Updated Only in Customer
                    SaveSupplier.IsVatOnMrp = WinCntrl.ChkBoxVal(chkIsVatOnMrp);
                    // The inter-state flag is derived from the state and not read from
                    // chkIsInterState. With company StateId 5, a txtState.Tag of 5 gives false and
                    // 7 gives true.
                    SaveSupplier.IsInterState = Convert.ToInt32(txtState.Tag) == Convert.ToInt32(HorizonMainClass.CompanyInfo.StateId) ? false : true;

                    SaveSupplier.IsBranch = WinCntrl.ChkBoxVal(chkIsBranch);
                    SaveSupplier.IsForm45 = WinCntrl.RadioButtonVal(optIsForm45);
                    SaveSupplier.IsTaxExempted = WinCntrl.RadioButtonVal(optTaxExempted); // Updated Only in Customer
                    SaveSupplier.PartyBankAccNo = txtBankAccno.Text.Trim();
                    SaveSupplier.PartyBankIFSC = txtBankIFSC.Text.Trim();
                    SaveSupplier.PartyBankName = txtBankName.Text.Trim();
                    // An empty combo selection is saved as an empty series.
                    SaveSupplier.SalesBillSeries = cmbBillingSeries.SelectedValue == null ? "" : cmbBillingSeries.SelectedValue.ToString().Trim();
                    SaveSupplier.PurchaseBillSeries = cmbPurchaseSeries.SelectedValue == null ? "" : cmbPurchaseSeries.SelectedValue.ToString().Trim();
                    SaveSupplier.ListName = LstName.Trim();
                    
                    SaveSupplier.IsCustomer = false;
                    SaveSupplier.IsSupplier = true;
                    SaveSupplier.IsEmployee = false;
                    SaveSupplier.CustCatName = "";
                    SaveSupplier.CustGroupName = "";
                    SaveSupplier.AreaName = "";
                    SaveSupplier.RouteName = "";
                    SaveSupplier.EmplCatName = "";
                    // The transaction date and financial year come from the open company, not from
                    // the form.
                    SaveSupplier.trndate = HorizonMainClass.CompanyInfo.BooksFromDate;
                    SaveSupplier.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                    //Opening
                    SaveSupplier.StateId = Convert.ToInt32(txtState.Tag);
                    // As with the credit fields, a blank opening balance is saved as 0.
                    SaveSupplier.OpeningBalance = Convert.ToDouble(txtOpnBal.Text.Trim() == "" ? "0" : txtOpnBal.Text.Trim());
                    // The combo text is upper-cased, so "Cr" is stored as "CR".
                    SaveSupplier.DrOrCr = cmbDebitOrCredit.Text.ToString().ToUpper().Trim();

                    // GST Registration
                    SaveSupplier.IsGSTRegistered = WinCntrl.ChkBoxVal(chkIsGSTRegistered);
                    // Trimmed GSTIN text is stored as entered; it is not checked against
                    // IsGSTRegistered here.
                    SaveSupplier.GSTIN = txtGSTin.Text.Trim();

                    // Only the exact caption "Save" gives SAVE; "Update", or any other caption,
                    // gives UPDATE.
                    if (SaveMode_str == "Save")
                        SaveSupplier.SaveMode = "SAVE";
                    else
                        SaveSupplier.SaveMode = "UPDATE";
                    // The Delete tick overrides both SAVE and UPDATE, unless the box is disabled.
                    if (chkDelete.IsChecked == true && chkDelete.IsEnabled)
                        SaveSupplier.SaveMode = "DELETE";
                    // Rights are checked against the caption ("Save" or "Update"), or against
                    // "Delete" when the Delete box is ticked.
                    if (Util.ValidateRights(UserAccessLevel, chkDelete.IsChecked == true ? "Delete" : SaveMode_str.ToString()))
                    {
                        // Runs only when ValidateRights approves the action for this user's access
                        // level.
                        Save.SaveLedgerDetail(SaveSupplier);
                    }
                    else
                    {
                        MessageBox.Show("Insufficient Rights");
                    }
                    // The reset runs whether the save went through or was refused, so the form
                    // clears and the caption returns to "Save". Windows opened with TransactionId
                    // 0 or a positive id then close.
                    ReFreshScreen();
                    txtCode.Focus();
                    if (CloseWindowFlg)
                    {
                        Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Messages that start with "##" are shown to the user as they are; every other
                // error is logged with the class and method name. In both cases the form keeps the
                // entered data, because the reset above is skipped.
                if (ex.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(ex.Message.ToString());
                }
                else
                {
                    Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }

        #endregion WinodwEvents

        #region User Define Function
        // To handle key events of controls in window
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            // Enter, Backspace and Down are handed to WindowControlFlow together with DisplayGrid.
            // Any other key re-filters the grid for grid-bound boxes, with no extra filter text.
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
                    HTextBox SourceTextBox = (HTextBox)sender;
                    if (SourceTextBox.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(SourceTextBox, DisplayGrid, DispGridData, "");
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        // Applied to highlight 
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            // Focusing a grid-bound box loads its list into DispGridData and points DisplayGrid at
            // it. GridContentName is set so the grid handlers can find this box again through
            // GetSourceTextbox.
            try
            {
                if (sender is HTextBox)
                {
                    // Resetting the row count before the reload keeps the grid from carrying a
                    // count over from the previous box.
                    DisplayGrid.GridRowCount = 0;
                    HTextBox SourceTextBox = (HTextBox)sender;
                    SourceTextBox.IsEmpty = false;
                    SourceTextBox.SelectAll();
                    if (SourceTextBox.BoundToDataGrid)
                    {
                        // Clearing first empties the table the grid is still showing before the
                        // reference moves to the new list.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = SourceTextBox.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(SourceTextBox.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(SourceTextBox, DisplayGrid, DispGridData, ""); // Filter Grid to Fill Whole data
                    }
                    else
                    {
                        // A box without a grid empties the shared table, so no list from an
                        // earlier box stays on show.
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        // To handle key events of controls in window
        private void SearChTexBoxKeyPressHandler(object sender, KeyEventArgs e)
        {
            // Same flow as KeyPressHandler, but against SearchDataGrid; GetFilterStr adds the
            // supplier-wise condition to each filter.
            try
            {
                if (e.Key == Key.Return)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, SearchDataGrid);
                }
                else if (e.Key == Key.Back)
                {
                    // The sender is cast straight to HTextBox here, unlike the typed check used
                    // for other keys below.
                    WinCntrl.ControlBackKeyFlowHandler(sender, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, SearchDataGrid, DispGridData);
                }
                else if (sender is HTextBox)
                {
                    HTextBox SourceTextBox = (HTextBox)sender;
                    if (SourceTextBox.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(SourceTextBox, SearchDataGrid, DispGridData, GetFilterStr(SourceTextBox));
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        // Applied to highlight 
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            // Loads the search list through GetItemSearchList rather than the name and id list,
            // then lays out and filters the grid just as GotFocusHandler does.
            try
            {
                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox SourceTextBox = (HTextBox)sender;
                    SourceTextBox.IsEmpty = false;
                    SourceTextBox.SelectAll();
                    if (SourceTextBox.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = SourceTextBox.GridDataName;
                        DispGridData = GetData.GetItemSearchList(SourceTextBox.GridDataName);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData(SourceTextBox, SearchDataGrid, DispGridData, GetFilterStr(SourceTextBox)); // Filter Grid to Fill Whole data
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        //FormatGridColumn
        private void SearchTxtBoxFormatDisplayGrid()
        {
            // The layout expects at least 32 columns from the search list. Column 0 gets width 200
            // and columns 6 to 9 get width 175, while columns 1 to 5 and 10 to 31, 27 in all, are
            // hidden. Fewer columns raise an exception at the first missing index; it is logged,
            // and the settings already made stay.
            try
            {
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[2].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[3].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[4].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[5].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[6].Width = 175;
                SearchDataGrid.Columns[7].Width = 175;
                SearchDataGrid.Columns[8].Width = 175;
                SearchDataGrid.Columns[9].Width = 175;
                SearchDataGrid.Columns[10].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[11].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[12].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[13].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[14].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[15].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[16].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[17].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[18].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[19].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[20].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[21].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[22].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[23].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[24].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[25].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[26].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[27].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[28].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[29].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[30].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[31].Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        // To Refresh the Data in the window
        public void ReFreshScreen()
        {
            // Order matters: defaults are applied first, and then the state, code and series are
            // set, so they are not cleared again.
            try
            {
                GetChildControlsList GtCntrls = new GetChildControlsList();
                // To clear all data fields in window
                foreach (object cnt in GtCntrls.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(cnt);
                }
                // A new supplier starts with the company's own state, so the inter-state flag
                // derived at save time is false until the state is changed.
                txtState.Tag = HorizonMainClass.CompanyInfo.StateId;
                txtState.Text = HorizonMainClass.CompanyInfo.StateName;
                // To update requirement values in window like New Id,Financial year etc.
                txtCode.Text = GetData.GetMast_NewId("Supplier");
                cmbBillingSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesSales", 0, 0, 0, 0).DefaultView;
                cmbPurchaseSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesPurchase", 0, 0, 0, 0).DefaultView;
                cmdSave.Content = "Save";
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        // To handle key events of controls in datagrid
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                // The source box is the one in AddDataGrid whose GridDataName matches the grid's
                // current content.
                HTextBox SourceTextBox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    Int32 SenderId = 0;
                    // Marking the key handled keeps the grid from moving its own selection on
                    // Enter.
                    e.Handled = true;
                    SenderId = WinCntrl.DataGridEnterKeyFlowHandler(SourceTextBox, DisplayGrid);
                    // Only the primary data box loads a record; for lookup boxes the selection is
                    // left to DataGridEnterKeyFlowHandler.
                    if (SenderId != 0 && SourceTextBox.IsPrimaryData)
                    {
                        LoadScreenData(Convert.ToInt32(SenderId), DisplayGrid.GridContentName);
                        // After the load, Tag is the loaded ledgerId. A record with id 1 is shown,
                        // but the caption stays "Save" and focus does not move.
                        if (Convert.ToInt32(txtCode.Tag) != 1)
                        {
                            cmdSave.Content = "Update";
                            RefreshWindowFlg = false;
                            // Clearing the content name unlinks the grid until a box's focus sets
                            // it again.
                            DisplayGrid.GridContentName = String.Empty;
                            SourceTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    // Backspace hands focus back to the source box, after flagging the grid
                    // through IsEnterKeyPressed.
                    DisplayGrid.IsEnterKeyPressed = true;
                    SourceTextBox.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        // To handle key events of controls in datagrid
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                // The search grid always belongs to txtSearch, and its content is forced to
                // "Supplier" before the lookup. Unlike the entry grid, no IsPrimaryData check
                // applies.
                HTextBox SourceTextBox = txtSearch;
                if (e.Key == Key.Return)
                {
                    Int32 SenderId = 0;
                    e.Handled = true;
                    SearchDataGrid.GridContentName = "Supplier";
                    SenderId = WinCntrl.DataGridEnterKeyFlowHandler(SourceTextBox, SearchDataGrid);
                    if (SenderId != 0)
                    {
                        LoadScreenData(Convert.ToInt32(SenderId), "Supplier");
                        if (Convert.ToInt32(txtCode.Tag) != 1)
                        {
                            cmdSave.Content = "Update";
                            RefreshWindowFlg = false;
                            SearchDataGrid.GridContentName = String.Empty;
                            AddData.Focus();
                        }
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    SourceTextBox.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        //To Load Data of TransId
        private void LoadScreenData(Int32 Id, String GridContent)
        {
            try
            {

                MastDataViewEdit.Clear();
                // The last three arguments are passed as fixed values.
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1, 24, 1);
                // When several rows come back, the last one wins; when none do, the controls keep
                // what they had.
                foreach (DataRow Rw in MastDataViewEdit.Rows)
                {
                    txtCode.Tag = Convert.ToInt32(Rw["ledgerId"].ToString());
                    txtCode.Text = Rw["LedgerCode"].ToString().Trim();
                    txtName.Text = Rw["LedgerName"].ToString().Trim();
                    LstName = Rw["ListName"].ToString().Trim();
                    txtTin.Text = Rw["TinNo"].ToString().Trim();
                    txtFoodLicNo.Text = Rw["FoodLicNo"].ToString().Trim();
                    txtDrugLicNo.Text = Rw["DrugLicNo"].ToString().Trim();
                    txtCstLicNo.Text = Rw["CstNo"].ToString().Trim();
                    txtPanLicNo.Text = Rw["PanNo"].ToString().Trim();
                    txtShortName.Text = Rw["LedgerShortName"].ToString().Trim();
                    txtLandLine.Text = Rw["Phone"].ToString().Trim();
                    txtMobile.Text = Rw["Mobile"].ToString().Trim();
                    txtContPerson.Text = Rw["ContPerson"].ToString().Trim();
                    txtLandMark.Text = Rw["LandMark"].ToString().Trim();
                    txtStreet.Text = Rw["Add1"].ToString().Trim();
                    txtCity.Text = Rw["Add2"].ToString().Trim();
                    txtDistrict.Text = Rw["Add3"].ToString().Trim();
                    // txtState.Text is overwritten by StateName further down, so after a load it
                    // shows the state name. A later save then stores that name in Add4.
                    txtState.Text = Rw["Add4"].ToString().Trim();
                    txtPincode.Text = Rw["PinCode"].ToString().Trim();
                    txtEmailId.Text = Rw["EmailId"].ToString().Trim();
                    txtBillCreditLimit.Text = Rw["BillWiseCreditLimit"].ToString().Trim();
                    txtNoOfCrdtDays.Text = Rw["BillWiseCreditDays"].ToString().Trim();
                    txtCreditLimit.Text = Rw["OverallCreditLimit"].ToString().Trim();
                    txtNoOfPendingBills.Text = Rw["MaxNoOfPendingBills"].ToString().Trim();
                    txtBankName.Text = Rw["PartyBankName"].ToString().Trim();
                    txtBankIFSC.Text = Rw["PartyBankIFSC"].ToString().Trim();
                    txtBankAccno.Text = Rw["PartyBankAccNo"].ToString().Trim();
                    // Convert.ToBoolean accepts "True" or "False" in any case. Other text throws,
                    // and the catch logs it, leaving the controls only partly filled.
                    chkIsInterState.IsChecked = Convert.ToBoolean(Rw["IsInterState"].ToString());
                    chkIsBranch.IsChecked = Convert.ToBoolean(Rw["IsBranch"].ToString());
                    chkIsActive.IsChecked = Convert.ToBoolean(Rw["IsActive"].ToString());
                    chkIsVatOnMrp.IsChecked = Convert.ToBoolean(Rw["IsVatOnMrp"].ToString());
                    optTaxExempted.IsChecked = Convert.ToBoolean(Rw["IsTaxExempted"].ToString());
                    optIsForm45.IsChecked = Convert.ToBoolean(Rw["IsForm45"].ToString());
                    cmbBillingSeries.SelectedValue = Rw["SalesBillSeries"].ToString().Trim();
                    cmbPurchaseSeries.SelectedValue = Rw["PurchaseBillSeries"].ToString().Trim();
                    chkIsGSTRegistered.IsChecked = Convert.ToBoolean(Rw["IsGSTRegistered"].ToString());
                    txtState.Text = Rw["StateName"].ToString().Trim();
                    txtState.Tag = Convert.ToInt32(Rw["StateId"].ToString());
                    txtOpnBal.Text = Rw["OpeningBalance"].ToString().Trim();
                    cmbDebitOrCredit.Text = Rw["DebitOrCredit"].ToString().Trim();
                    txtGSTin.Text = Rw["GSTIN"].ToString().Trim();
                    // TransationFlg turns the inter-state box, the tax options, the Delete box
                    // and, when the special right is on, the TIN box on or off together. When it
                    // is false, a save can never run in DELETE mode.
                    chkIsInterState.IsEnabled = Convert.ToBoolean(Rw["TransationFlg"].ToString());
                    optNoTaxExemption.IsEnabled = Convert.ToBoolean(Rw["TransationFlg"].ToString());
                    optTaxExempted.IsEnabled = Convert.ToBoolean(Rw["TransationFlg"].ToString());
                    optIsForm45.IsEnabled = Convert.ToBoolean(Rw["TransationFlg"].ToString());
                    chkDelete.IsEnabled = Convert.ToBoolean(Rw["TransationFlg"].ToString());
                    if (HorizonMainClass.UserSplRights.EnableTinNumberEditing == true)
                    {
                        txtTin.IsEnabled = Convert.ToBoolean(Rw["TransationFlg"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        // to clear window field
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            // Clear resets the form but leaves RefreshWindowFlg and CloseWindowFlg as they are.
            ReFreshScreen();
            txtCode.Focus();
        }

        /// <summary>
        /// For TransactionId of 0 or less, both this handler and the first activation run
        /// ReFreshScreen, so a new window is reset twice as it opens.
        /// </summary>
        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            // A record opened by id is loaded once, on the first activation; it is kept here.
            if (TransactionId <= 0)
            {
                ReFreshScreen();
            }
            txtCode.Focus();
        }

        /// <summary>
        /// The result is an extra row filter that is used only while optSupplierWise is checked;
        /// otherwise the empty string adds no condition. The name part matches the Listname form
        /// anywhere in SupplierListName, and the code part matches raw text at the start of
        /// LedgerCode. Single quotes are doubled, so O'Neil becomes O''Neil inside the literal.
        /// </summary>
        private String GetFilterStr(HTextBox Input)
        {
            String retStr = "";
            if (optSupplierWise.IsChecked == true)
            {
                retStr = "SupplierListName like '%" + Util.Listname(Input.Text).Replace("'", "''") + "%' Or LedgerCode Like '" + Input.Text.Replace("'", "''") + "%'";
            }
            return retStr;
        }
        // To handle mouse double click event of controls in datagrid
        private void MouseDoubleClickHandlerDataGrid(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The double-click mirrors Enter in KeyPressHandlerDataGrid. Here the caption
                // switches to "Update" after a load with no check for ledgerId 1.
                HTextBox SourceTextBox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);

                Int32 SenderId = 0;
                e.Handled = true;
                SenderId = WinCntrl.DataGridEnterKeyFlowHandler(SourceTextBox, DisplayGrid);
                if (SenderId != 0 && SourceTextBox.IsPrimaryData)
                {
                    LoadScreenData(Convert.ToInt32(SenderId), DisplayGrid.GridContentName);
                    cmdSave.Content = "Update";
                    RefreshWindowFlg = false;
                    DisplayGrid.GridContentName = String.Empty;
                    SourceTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        // To handle mouse double click event of controls in datagrid
        private void MouseDoubleClickHandlerSearchDataGrid(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The double-click mirrors Enter in KeyPressHandlerSearchDataGrid, including the
                // ledgerId 1 check and the move of focus to AddData.
                HTextBox SourceTextBox = txtSearch;
                Int32 SenderId = 0;
                e.Handled = true;
                SearchDataGrid.GridContentName = "Supplier";
                SenderId = WinCntrl.DataGridEnterKeyFlowHandler(SourceTextBox, SearchDataGrid);
                if (SenderId != 0)
                {
                    LoadScreenData(Convert.ToInt32(SenderId), "Supplier");
                    if (Convert.ToInt32(txtCode.Tag) != 1)
                    {
                        cmdSave.Content = "Update";
                        RefreshWindowFlg = false;
                        SearchDataGrid.GridContentName = String.Empty;
                        AddData.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion

        #region Hot Keys Command
        /// <summary>
        /// Hot Keys Command
        /// </summary>
        public static RoutedCommand cmdHotKeysHandler = new RoutedCommand();
        #endregion
    }
}
