/*
 * A WPF window for keeping customer ledger records: the form's values are copied into a
 * LedgerStruct and passed to SaveData as a save, update or delete after a rights check. Text boxes
 * flagged BoundToDataGrid load a lookup list into DisplayGrid when they get focus and filter it as
 * keys are typed. A separate search box fills SearchDataGrid, filtered on the column chosen by the
 * radio buttons through GetFilterStr. Pressing Enter on a grid row yields an Id, which
 * LoadScreenData uses to fill the form and switch the button caption to "Update". ReFreshScreen
 * resets the form and sets the caption back to "Save"; cmdSave_Click reads that caption to pick
 * its mode. Both grids share DispGridData, which is replaced on each focus.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;

using System.Windows.Controls;
using System.Windows.Media.Animation;

using Microsoft.Win32;
using MahApps.Metro.Controls;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmCustomer.xaml
    /// </summary>
    public partial class frmCustomer : HWindow
    {
        /// <summary>
        /// Lookup table behind whichever grid is active. Both focus handlers replace it, so the key
        /// handlers always filter the list loaded by the box that was focused last.
        /// </summary>
        private DataTable DispGridData = new DataTable();
        /// <summary>
        /// Rows returned by GetMastDataForViewEdit for the customer being edited. LoadScreenData
        /// replaces it on each load.
        /// </summary>
        private DataTable MastDataViewEdit = new DataTable();
        private WindowControlFlow WinCntrl = new WindowControlFlow();
        private HUtil Util = new HUtil();
        private FetchData GetData = new FetchData();
        private SaveData Save = new SaveData();
        /// <summary>
        /// One instance reused for every save. cmdSave_Click refills it from the form before each
        /// SaveLedgerDetail call.
        /// </summary>
        private DataStructs.LedgerStruct SaveCustomer = new DataStructs.LedgerStruct();


        /// <summary>
        /// List name derived from the customer name through Util.Listname. LoadScreenData sets it
        /// from the loaded row, and cmdSave_Click recomputes it from txtName before saving.
        /// </summary>
        private string LstName = "";
        private string UserAccessLevel = "";
        /// <summary>
        /// The access level is kept only for Util.ValidateRights in cmdSave_Click. Form data is
        /// first loaded by the Loaded handler, not by the constructor.
        /// </summary>
        public frmCustomer(string UserAccessLevel)
        {
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
        }
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            String btnTyp = "";
            btnTyp = cmdSave.Content.ToString();
            try
            {
                // A blank or whitespace-only name skips the whole save without a message and
                // without a refresh.
                if (txtName.Text.Trim() != "")
                {
                    LstName = Util.Listname(txtName.Text.ToString());
                    // Convert.ToInt32 turns a null Tag into 0. A Tag that is not numeric throws,
                    // and the error is logged.
                    SaveCustomer.ledgerId = Convert.ToInt32(txtCode.Tag);
                    SaveCustomer.LedgerCode = txtCode.Text.Trim();
                    SaveCustomer.LedgerName = txtName.Text.Trim();
                    SaveCustomer.LedgerShortName = txtShortName.Text.Trim();
                    SaveCustomer.ListName = Util.Listname(LstName.Trim());
                    SaveCustomer.LedgerThirdPartyName = "";
                    SaveCustomer.AccountHeadId = 10;

                    SaveCustomer.Add1 = txtStreet.Text.Trim();
                    SaveCustomer.Add2 = txtCity.Text.Trim();
                    SaveCustomer.Add3 = txtDistrict.Text.Trim();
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
                    // The category, group, area and route ids come from the Tags of their lookup
                    // boxes, not from the visible text. A Tag that was never set becomes 0.
                    SaveCustomer.CustCatID = Convert.ToInt32(txtCatName.Tag);
                    SaveCustomer.CustGroupID = Convert.ToInt32(txtGrpName.Tag);
                    SaveCustomer.AreaId = Convert.ToInt32(txtArea.Tag);
                    SaveCustomer.RouteID = Convert.ToInt32(txtRoute.Tag);
                    // Only an exactly empty box is replaced with "0". A box holding only spaces
                    // still throws a FormatException, which is logged, and nothing is saved. For
                    // example, "2500.50" becomes 2500.5.
                    SaveCustomer.BillWiseCreditLimit =Convert.ToDouble( txtBillCreditLimit.Text == "" ?"0": txtBillCreditLimit.Text);
                    SaveCustomer.BillWiseCreditDays = Convert.ToInt32(txtNoOfCrdtDays.Text == "" ? "0" : txtNoOfCrdtDays.Text);
                    SaveCustomer.OverallCreditLimit = Convert.ToDouble(txtCreditLimit.Text == "" ? "0" : txtCreditLimit.Text);
                    SaveCustomer.MaxNoOfPendingBills = Convert.ToInt32(txtNoOfPendingBills.Text == "" ? "0" : txtNoOfPendingBills.Text);
                    SaveCustomer.SeriesWiseBlocking = WinCntrl.ChkBoxVal(chkBillSeriesWiseBlocking);
                    SaveCustomer.IsActive = WinCntrl.ChkBoxVal(chkIsActive);
                    // Inter-state is recomputed from the state Tag, and the chkIsInterState box is
                    // not read. For example, if the company StateId is 32, a state Tag of 32 gives
                    // 0, which is false, and a Tag of 33 gives 1, which is true.
                    SaveCustomer.IsInterState = (Convert.ToInt32(txtState.Tag) == Convert.ToInt32(HorizonMainClass.CompanyInfo.StateId) ? 0 : 1) != 0;
                    SaveCustomer.IsSpecial = false;
                    SaveCustomer.IsVatOnMrp = WinCntrl.ChkBoxVal(chkIsVatOnMrp);
                    SaveCustomer.IsForm45 = WinCntrl.RadioButtonVal(optIsForm45);
                    SaveCustomer.IsTaxExempted = WinCntrl.RadioButtonVal(optTaxExempted);

                    SaveCustomer.PartyBankAccNo = txtBankAccno.Text.Trim();
                    SaveCustomer.PartyBankIFSC = txtBankIFSC.Text.Trim();
                    SaveCustomer.PartyBankName = txtBankName.Text.Trim();

                    // When no series is selected, an empty string is stored instead of throwing.
                    SaveCustomer.SalesBillSeries = cmbBillingSeries.SelectedValue == null ? "": cmbBillingSeries.SelectedValue.ToString().Trim();
                    SaveCustomer.PurchaseBillSeries = cmbPurchaseSeries.SelectedValue == null ? "" : cmbPurchaseSeries.SelectedValue.ToString().Trim(); 
                    SaveCustomer.ListName = LstName.Trim();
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
                    // The transaction date and financial year come from the company's settings,
                    // not from the form.
                    SaveCustomer.trndate = HorizonMainClass.CompanyInfo.BooksFromDate;
                    SaveCustomer.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);

                    // An empty box counts as zero here, as with the credit fields above. A
                    // non-numeric opening balance throws a FormatException, the error is
                    // logged, and nothing is saved.
                    SaveCustomer.OpeningBalance = Convert.ToDouble(txtOpnBal.Text.Trim() == "" ? "0" : txtOpnBal.Text.Trim());
                    // The debit/credit text is uppercased and trimmed, so "dr " is stored as "DR".
                    SaveCustomer.DrOrCr = cmbDebitOrCredit.Text.ToString().ToUpper().Trim();
                    SaveCustomer.StateId = Convert.ToInt32(txtState.Tag);


                    SaveCustomer.IsGSTRegistered = WinCntrl.ChkBoxVal(chkIsGSTRegistered);
                    SaveCustomer.GSTIN = txtGSTin.Text.Trim();

                    // The caption is the only record of whether a customer is loaded:
                    // ReFreshScreen sets it to "Save", and picking a customer from the search grid
                    // sets it to "Update". Any other caption is treated as an update.
                    if (btnTyp == "Save") { SaveCustomer.SaveMode = "SAVE"; } else { SaveCustomer.SaveMode = "UPDATE"; }

                    // Delete takes precedence over save and update once the box is ticked, unless
                    // LoadScreenData disabled it from the row's TransationFlg.
                    if (chkDelete.IsChecked == true && chkDelete.IsEnabled) { SaveCustomer.SaveMode = "DELETE"; }
                    // Rights are checked against the button caption ("Save" or "Update"), or
                    // against "Delete" when SaveMode is DELETE.
                    if (Util.ValidateRights(UserAccessLevel, SaveCustomer.SaveMode == "DELETE" ? "Delete" : btnTyp.ToString())) { Save.SaveLedgerDetail(SaveCustomer); } else { System.Windows.MessageBox.Show("Insufficient Rights"); }
                    // The form is reset after a save and also after a rights refusal. If
                    // SaveLedgerDetail throws, this line is skipped, so the entered data stays on
                    // screen.
                    ReFreshScreen();
                }
            }
            catch (Exception Ex)
            {
                // A message starting with "##" is shown to the user as it is. Any other message
                // goes to ErrLogger, tagged with the class and method name.
                if (Ex.Message.ToString().Substring(0, 2) == "##") { System.Windows.MessageBox.Show(Ex.Message.ToString()); }
                else { Util.ErrLogger(Ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true); }
            }
        }
        /// <summary>
        /// Handles keys in the lookup text boxes. Enter, Backspace and Down go to WindowControlFlow
        /// with DisplayGrid. Any other key re-filters DispGridData for a bound box, with no extra
        /// filter string.
        /// </summary>
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return) { WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid); }
                else if (e.Key == Key.Back) { WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData, ""); }
                else if (e.Key == Key.Down) { WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData); }
                else
                {
                    if (sender is HTextBox)
                    {
                        HTextBox src = (HTextBox)sender;
                        if (src.BoundToDataGrid) { WinCntrl.FilterDTableData(src, DisplayGrid, DispGridData, ""); }
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true);
            }
        }
        /// <summary>
        /// Resets the grid row count and selects the box's text so typing replaces it. A bound box
        /// then loads the list named by its GridDataName into DisplayGrid and filters it at once by
        /// the current text.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;
                    HTextBox src = (HTextBox)sender;
                    src.IsEmpty = false;
                    src.SelectAll();
                    if (src.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = src.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(src.GridDataName, 0, 0, 0, 0);

                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(src, DisplayGrid, DispGridData, "");
                    }
                    else { DispGridData.Clear(); }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true);
            }
        }
        /// <summary>
        /// Works like KeyPressHandler but drives SearchDataGrid. It passes GetFilterStr, so the
        /// checked radio button decides which columns are matched.
        /// </summary>
        private void SearChTexBoxKeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return) { WinCntrl.ControlEnterKeyFlowHandler(sender, SearchDataGrid); }
                else if (e.Key == Key.Back) { WinCntrl.ControlBackKeyFlowHandler(sender, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender)); }
                else if (e.Key == Key.Down) { WinCntrl.ControlDownArrowFlowHandler(sender, SearchDataGrid, DispGridData); }
                else
                {
                    if (sender is HTextBox)
                    {
                        HTextBox src = (HTextBox)sender;
                        if (src.BoundToDataGrid) { WinCntrl.FilterDTableData(src, SearchDataGrid, DispGridData, GetFilterStr(src)); }
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true);
            }
        }
        /// <summary>
        /// Like GotFocusHandler, but loads the list from GetItemSearchList and applies the fixed
        /// column layout of the search grid before the first filter.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            
            try
            {
                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox src = (HTextBox)sender;
                    src.IsEmpty = false;
                    src.SelectAll();
                    if (src.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = src.GridDataName;
                        DispGridData = GetData.GetItemSearchList(src.GridDataName);


                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData(src, SearchDataGrid, DispGridData,GetFilterStr(src));
                    }
                    else { DispGridData.Clear(); }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true);
            }
        }
        /// <summary>
        /// Columns are addressed by position. Only columns 0, 3, 4 and 5 stay visible, with widths
        /// 200, 100, 100 and 175. If the list has fewer than 16 columns, the indexer throws and is
        /// logged, and the remaining columns are left unformatted.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[2].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[3].Width = 100;
                SearchDataGrid.Columns[4].Width = 100;
                SearchDataGrid.Columns[5].Width = 175;
                SearchDataGrid.Columns[6].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[7].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[8].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[9].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[10].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[11].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[12].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[13].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[14].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[15].Visibility = System.Windows.Visibility.Hidden;

            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true);
            }
        }
        /// <summary>
        /// Returns the form to a blank new-customer state. Setting the caption to "Save" is what
        /// makes the next cmdSave_Click an insert.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {

                GetChildControlsList x = new GetChildControlsList();
                // ApplyDefaults runs on every control returned by GetChildren for MainGrid, called
                // with 5.
                foreach (Object ctrl in x.GetChildren(MainGrid, 5)) { WinCntrl.ApplyDefaults(ctrl); }
                // The state defaults to the company's own, so a new customer saves as not
                // inter-state unless the state is changed.
                txtState.Tag = HorizonMainClass.CompanyInfo.StateId;
                txtState.Text = HorizonMainClass.CompanyInfo.StateName;
                // The code shown for a new customer comes from GetMast_NewId.
                txtCode.Text = GetData.GetMast_NewId("Customer");

                cmbBillingSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesSales", 0, 0, 0, 0).DefaultView;
                cmbPurchaseSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesPurchase", 0, 0, 0, 0).DefaultView;
                cmdSave.Content = "Save";
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true);
            }

        }
        /// <summary>
        /// Handles keys on DisplayGrid. The source box is the one in AddDataGrid matching the
        /// grid's GridContentName. Setting e.Handled stops the DataGrid's own handling of Enter and
        /// Backspace.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox Source = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    int Id = 0;
                    e.Handled = true;
                    Id = WinCntrl.DataGridEnterKeyFlowHandler(Source, DisplayGrid);
                    // A row Id loads the whole customer only when the source box holds primary
                    // data. Other lookups leave the rest of the form unchanged.
                    if (Id != 0 && Source.IsPrimaryData)
                    {
                        LoadScreenData(Convert.ToInt32(Id), DisplayGrid.GridContentName);
                        cmdSave.Content = "Update";
                        DisplayGrid.GridContentName = string.Empty;
                        Source.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                    }
                }
                else if (e.Key == Key.Back)
                {
                    // Backspace marks the grid and returns focus to the source box so typing can
                    // continue.
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    Source.Focus();
                }

            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true);
            }
        }
        /// <summary>
        /// Handles keys on SearchDataGrid, whose source is always txtSearch.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox Source = txtSearch;
                if (e.Key == Key.Return)
                {
                    int Id = 0;
                    e.Handled = true;
                    // GridContentName is set to "Customer" before the Enter handler, so the
                    // returned Id is handled as a customer.
                    SearchDataGrid.GridContentName = "Customer";
                    Id = WinCntrl.DataGridEnterKeyFlowHandler(Source, SearchDataGrid);
                    if (Id != 0)
                    {
                        LoadScreenData(Convert.ToInt32(Id), "Customer");
                        cmdSave.Content = "Update";
                        SearchDataGrid.GridContentName = string.Empty;
                        AddData.Focus();
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    Source.Focus();
                }

            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true);
            }
        }
        /// <summary>
        /// Fills the form from the row(s) for this Id. If several rows come back, the last one
        /// wins. If none come back, the form is unchanged. Convert.ToBoolean accepts only "True" or
        /// "False", in any case. Any other value throws partway through, leaving the form partly
        /// filled, and the error is logged.
        /// </summary>
        private void LoadScreenData(int Id, string GridContent)
        {
            try
            {
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1, 24, 1);
                foreach (DataRow r in MastDataViewEdit.Rows)
                {

                    txtCode.Tag = Convert.ToInt32(r["ledgerId"].ToString());
                    txtCode.Text = r["LedgerCode"].ToString().Trim();
                    txtName.Text = r["LedgerName"].ToString().Trim();
                    LstName = r["ListName"].ToString().Trim();
                    txtArea.Text = r["AreaName"].ToString().Trim();
                    txtArea.Tag = Convert.ToInt32(r["AreaId"].ToString());
                    txtRoute.Text = r["RouteName"].ToString().Trim();
                    txtRoute.Tag = Convert.ToInt32(r["RouteID"].ToString());
                    txtCatName.Text = r["CustCatName"].ToString().Trim();
                    txtCatName.Tag = Convert.ToInt32(r["CustCatID"].ToString());
                    txtGrpName.Text = r["CustGroupName"].ToString().Trim();
                    txtGrpName.Tag = Convert.ToInt32(r["CustGroupID"].ToString());
                    txtTin.Text = r["TinNo"].ToString().Trim();
                    txtFoodLicNo.Text = r["FoodLicNo"].ToString().Trim();
                    txtDrugLicNo.Text = r["DrugLicNo"].ToString().Trim();
                    txtCstLicNo.Text = r["CstNo"].ToString().Trim();
                    txtPanLicNo.Text = r["PanNo"].ToString().Trim();

                    txtShortName.Text = r["LedgerShortName"].ToString().Trim();
                    txtLandLine.Text = r["Phone"].ToString().Trim();
                    txtMobile.Text = r["Mobile"].ToString().Trim();
                    txtContPerson.Text = r["ContPerson"].ToString().Trim();
                    txtLandMark.Text = r["LandMark"].ToString().Trim();
                    txtStreet.Text = r["Add1"].ToString().Trim();
                    txtCity.Text = r["Add2"].ToString().Trim();
                    txtDistrict.Text = r["Add3"].ToString().Trim();
                    // txtState.Text gets Add4 here and is overwritten by StateName below. On save,
                    // Add4 is read from this same box.
                    txtState.Text = r["Add4"].ToString().Trim();
                    txtPincode.Text = r["PinCode"].ToString().Trim();
                    txtEmailId.Text = r["EmailId"].ToString().Trim();

                    txtBillCreditLimit.Text = r["BillWiseCreditLimit"].ToString().Trim();
                    txtNoOfCrdtDays.Text = r["BillWiseCreditDays"].ToString().Trim();
                    txtCreditLimit.Text = r["OverallCreditLimit"].ToString().Trim();
                    txtNoOfPendingBills.Text = r["MaxNoOfPendingBills"].ToString().Trim();

                    txtBankName.Text = r["PartyBankName"].ToString().Trim();
                    txtBankIFSC.Text = r["PartyBankIFSC"].ToString().Trim();
                    txtBankAccno.Text = r["PartyBankAccNo"].ToString().Trim();
                    // This box only shows the stored value. cmdSave_Click recomputes inter-state
                    // from the state Tag.
                    chkIsInterState.IsChecked = Convert.ToBoolean(r["IsInterState"].ToString());
                    chkIsActive.IsChecked = Convert.ToBoolean(r["IsActive"].ToString());
                    chkIsVatOnMrp.IsChecked = Convert.ToBoolean(r["IsVatOnMrp"].ToString());
                    chkBillSeriesWiseBlocking.IsChecked = Convert.ToBoolean(r["SeriesWiseBlocking"].ToString());
                    chkIsGSTRegistered.IsChecked = Convert.ToBoolean(r["IsGSTRegistered"].ToString());

                    txtState.Text = r["StateName"].ToString().Trim();
                    txtState.Tag = Convert.ToInt32(r["StateId"].ToString());

                    txtOpnBal.Text = r["OpeningBalance"].ToString().Trim();
                    cmbDebitOrCredit.Text = r["DebitOrCredit"].ToString().Trim();

                    txtGSTin.Text = r["GSTIN"].ToString().Trim();

                    cmbBillingSeries.SelectedValue =r["SalesBillSeries"].ToString().Trim();
                    cmbPurchaseSeries.SelectedValue = r["PurchaseBillSeries"].ToString().Trim();
                    optTaxExempted.IsChecked = Convert.ToBoolean(r["IsTaxExempted"].ToString());
                    optIsForm45.IsChecked = Convert.ToBoolean(r["IsForm45"].ToString());

                    // When TransationFlg is false, the inter-state box, the tax options and the
                    // delete box are disabled. cmdSave_Click honours a delete only while chkDelete
                    // is enabled.
                    chkIsInterState.IsEnabled = Convert.ToBoolean(r["TransationFlg"].ToString());

                    optNoTaxExemption.IsEnabled = Convert.ToBoolean(r["TransationFlg"].ToString());
                    optTaxExempted.IsEnabled = Convert.ToBoolean(r["TransationFlg"].ToString());
                    optIsForm45.IsEnabled = Convert.ToBoolean(r["TransationFlg"].ToString());

                    chkDelete.IsEnabled = Convert.ToBoolean(r["TransationFlg"].ToString());

                    // The TIN box is gated only for users with EnableTinNumberEditing. For other
                    // users its enabled state is left as it is.
                    if (HorizonMainClass.UserSplRights.EnableTinNumberEditing) { txtTin.IsEnabled = Convert.ToBoolean(r["TransationFlg"].ToString()); }

                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true);
            }
        }
        /// <summary>
        /// Clearing runs the same reset as loading the window and puts focus on the code box.
        /// </summary>
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            txtCode.Focus();
        }
        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            txtCode.Focus();
        }
        /// <summary>
        /// Doubles single quotes so the value fits inside a quoted RowFilter literal. For example,
        /// O'Neil becomes O''Neil. Null becomes an empty string.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
        /// <summary>
        /// Builds a row filter: the list-name column contains the list name of the typed text, or
        /// the code column starts with the raw text. For example, "ab" in customer-wise mode gives
        /// LedgerCode Like 'ab%'. If no radio button is checked, the result is an empty string.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            string strFilter = "";
            string inputText = EscapeFilterValue(Input.Text);
            string inputListName = EscapeFilterValue(Util.Listname(Input.Text));
            if (optCustomerWise.IsChecked == true)
            {
                strFilter = "CustomerListName like '%" + inputListName + "%' Or LedgerCode Like '" + inputText + "%'";
            }
            else if (optCatWise.IsChecked == true)
            {
                strFilter = "CategoryListName like '%" + inputListName + "%' Or CustCatCode Like '" + inputText + "%'";
            }
            else if (optGrpWise.IsChecked == true)
            {
                strFilter = "GroupListName like '%" + inputListName + "%' Or CustGroupCode Like '" + inputText + "%'";
            }
            else if (optAreaWise.IsChecked == true)
            {
                strFilter = "AreaListName like '%" + inputListName + "%' Or AreaCode Like '" + inputText + "%'";
            }
            else if (optRouteWise.IsChecked == true)
            {
                strFilter = "RouteListName like '%" + inputListName + "%' Or RouteCode Like '" + inputText + "%'";
            }
            return strFilter;
        }
    }
}
