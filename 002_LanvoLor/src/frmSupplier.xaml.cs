/*
 * Supplier ledger entry window in WPF, used to add, edit and delete supplier records. Text boxes
 * flagged BoundToDataGrid load a lookup list into DispGridData when they get focus, and each key
 * typed filters that list. Pressing Enter on a row of the lookup grid (for a primary-data box) or
 * of the search grid loads the record through LoadScreenData and sets the save button caption to
 * "Update". cmdSave_Click copies every field into one shared LedgerStruct, takes the save mode
 * from that caption and the Delete box, checks rights, saves, then resets the form with
 * ReFreshScreen. The button caption is the only state that carries "editing an existing record"
 * from load to save.
 */
using DataStructs;
using System;
using System.Data;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace LanvoLor {
    public partial class frmSupplier : HWindow {    

        /// <summary>
        /// Both grids filter this one table, and each focus handler replaces it, so the box that
        /// last took focus decides which rows the key handlers work on.
        /// </summary>
        private DataTable DispGridData = new DataTable();
        /// <summary>
        /// Holds the rows fetched by the last LoadScreenData call.
        /// </summary>
        private DataTable MastDataViewEdit = new DataTable();

        /// <summary>
        /// One struct is reused for every save; cmdSave_Click overwrites each field it sets before
        /// passing the struct on.
        /// </summary>
        private DataStructs.LedgerStruct SaveSupplier = new DataStructs.LedgerStruct();
        private LanvoLor.WindowControlFlow WinCntrl = new WindowControlFlow();
        private LanvoLor.HUtil Util = new LanvoLor.HUtil();
        private LanvoLor.FetchData GetData = new LanvoLor.FetchData();
        private LanvoLor.SaveData Save = new LanvoLor.SaveData();

        /// <summary>
        /// Set by cmdSave_Click from Util.Listname of the typed name, and by LoadScreenData from
        /// the stored ListName column.
        /// </summary>
        private string LstName = "";
        /// <summary>
        /// Access level passed in by the caller; it is read only by the rights check in
        /// cmdSave_Click.
        /// </summary>
        private string UserAccessLevel = "";

        public frmSupplier(string UserAccessLevel) {
            this.InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
        }
       
        /// <summary>
        /// Builds the ledger record from the form and saves, updates or deletes it, depending on
        /// the caption and the Delete box.
        /// </summary>
        private void cmdSave_Click(object sender, System.Windows.RoutedEventArgs e) {
            string strSave = "";

            // ReFreshScreen sets the caption to "Save" and both load handlers set it to "Update",
            // so the caption marks a new record apart from a loaded one.
            strSave = cmdSave.Content.ToString();

            try {

                // A blank or whitespace-only name skips everything: there is no save, no message
                // and no refresh.
                if (txtName.Text.Trim() != "") {

                    LstName = Util.Listname(txtName.Text.ToString());

                    // For a loaded record the Tag holds the ledger id set by LoadScreenData;
                    // Convert.ToInt32 turns a null Tag into 0.
                    SaveSupplier.ledgerId = Convert.ToInt32(txtCode.Tag);
                    SaveSupplier.LedgerCode = txtCode.Text.Trim();
                    SaveSupplier.LedgerName = txtName.Text.Trim();
                    SaveSupplier.LedgerShortName = txtShortName.Text.Trim();
                    SaveSupplier.LedgerThirdPartyName = "";
                    // Supplier records are always saved under account head 31, with fixed ids of 1
                    // for category, group, area, route and employee category.
                    SaveSupplier.AccountHeadId = 31;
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
                    SaveSupplier.CustCatID = 1;
                    SaveSupplier.CustGroupID = 1;
                    SaveSupplier.AreaId = 1;
                    SaveSupplier.RouteID = 1;
                    SaveSupplier.EmplCatId = 1;
                    // Empty text becomes "0". Any other non-numeric text, including spaces (this
                    // text is not trimmed), makes Convert throw; control then goes to the catch
                    // and nothing is saved.
                    SaveSupplier.BillWiseCreditLimit = Convert.ToDouble(txtBillCreditLimit.Text == "" ? "0" : txtBillCreditLimit.Text);
                    SaveSupplier.BillWiseCreditDays = Convert.ToInt32(txtNoOfCrdtDays.Text == "" ? "0" : txtNoOfCrdtDays.Text);
                    SaveSupplier.OverallCreditLimit = Convert.ToDouble(txtCreditLimit.Text == "" ? "0" : txtCreditLimit.Text);
                    SaveSupplier.MaxNoOfPendingBills = Convert.ToInt32(txtNoOfPendingBills.Text == "" ? "0" : txtNoOfPendingBills.Text);
                    SaveSupplier.SeriesWiseBlocking = false;
                    SaveSupplier.IsActive = WinCntrl.ChkBoxVal(chkIsActive);
                    SaveSupplier.IsSpecial = false;
                    SaveSupplier.IsVatOnMrp = WinCntrl.ChkBoxVal(chkIsVatOnMrp);
                    // Set from the state Tag, not from chkIsInterState. For example, a Tag of 29
                    // against a company StateId of 29 gives false, and any other id gives true.
                    SaveSupplier.IsInterState = Convert.ToInt32(txtState.Tag) == Convert.ToInt32(HorizonMainClass.CompanyInfo.StateId) ? false : true;
                    SaveSupplier.IsBranch = WinCntrl.ChkBoxVal(chkIsBranch);
                    SaveSupplier.IsForm45 = WinCntrl.RadioButtonVal(optIsForm45);
                    SaveSupplier.IsTaxExempted = WinCntrl.RadioButtonVal(optTaxExempted);
                    SaveSupplier.PartyBankAccNo = txtBankAccno.Text.Trim();
                    SaveSupplier.PartyBankIFSC = txtBankIFSC.Text.Trim();
                    SaveSupplier.PartyBankName = txtBankName.Text.Trim();
                    // With no series selected, SelectedValue is null and an empty string is saved.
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

                    // The transaction date and financial year come from the company settings, not
                    // from the form.
                    SaveSupplier.trndate = HorizonMainClass.CompanyInfo.BooksFromDate;
                    SaveSupplier.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                    // As with the credit fields, empty text is saved as 0.
                    SaveSupplier.OpeningBalance = Convert.ToDouble(txtOpnBal.Text.Trim() == "" ? "0" : txtOpnBal.Text.Trim());
                    // Saved as the upper-cased text of the debit/credit combo.
                    SaveSupplier.DrOrCr = cmbDebitOrCredit.Text.ToString().ToUpper().Trim();
                    // This is the same Tag compared above, so StateId and IsInterState always
                    // agree.
                    SaveSupplier.StateId = Convert.ToInt32(txtState.Tag);
                    SaveSupplier.IsGSTRegistered = WinCntrl.ChkBoxVal(chkIsGSTRegistered);
                    SaveSupplier.GSTIN = txtGSTin.Text.Trim();

                    // The test is an exact, case-sensitive match on "Save"; any other caption
                    // counts as an update.
                    if (strSave == "Save") {
                        SaveSupplier.SaveMode = "SAVE";
                    } else {
                        SaveSupplier.SaveMode = "UPDATE";
                    }

                    // Checked after the caption test so that Delete wins over both Save and
                    // Update. A box disabled by LoadScreenData does not count.
                    if (chkDelete.IsChecked == true && chkDelete.IsEnabled) {
                        SaveSupplier.SaveMode = "DELETE";
                    }

                    // Rights are checked against the button caption ("Save" or "Update"), or
                    // against "Delete" when the Delete box is ticked.
                    if (Util.ValidateRights(UserAccessLevel, chkDelete.IsChecked == true ? "Delete" : strSave.ToString())) {
                        // Runs only when Util.ValidateRights accepts the level for this action.
                        Save.SaveLedgerDetail(SaveSupplier);
                    } else {
                        MessageBox.Show("Insufficient Rights");
                    }
                   
                    // Runs whether or not rights were granted, so a refused attempt also clears
                    // the form and resets the caption to "Save".
                    ReFreshScreen();
                }

            } catch (Exception ex) {
                // Exceptions whose message starts with "##" are shown to the user as they are; all
                // others go to the error log.
                if (ex.Message.ToString().Substring(0,2) == "##") {
                    System.Windows.MessageBox.Show(ex.Message.ToString());
                } else {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }

        /// <summary>
        /// Key routing for entry text boxes against DisplayGrid: Enter, Backspace and Down go to
        /// the shared WinCntrl flow handlers, and any other key refilters the lookup list with no
        /// extra filter.
        /// </summary>
        private void KeyPressHandler(object sender, System.Windows.Input.KeyEventArgs e) {            

            try {

                if (e.Key == Key.Return) {

                    WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);

                } else if (e.Key == Key.Back) {

                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData, "");

                } else if (e.Key == Key.Down) {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                } else {

                    // Only HTextBox senders flagged BoundToDataGrid refilter; other keys on other
                    // controls do nothing here.
                    if (sender is HTextBox) {

                        HTextBox SourceTxtBox = (HTextBox)sender;
                        if (SourceTxtBox.BoundToDataGrid) {
                            WinCntrl.FilterDTableData(SourceTxtBox, DisplayGrid, DispGridData, "");
                        }
                    }
                }


            } catch (Exception ex) {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }

        }

        /// <summary>
        /// When an entry box gets focus, its text is selected, and for a bound box the lookup list
        /// named by its GridDataName is fetched and shown in DisplayGrid.
        /// </summary>
        private void GotFocusHandler(object sender, System.Windows.RoutedEventArgs e) {
            try {

                if (sender is HTextBox) {

                    // Resets the row count so that no earlier selection carries over to the new
                    // lookup.
                    DisplayGrid.GridRowCount = 0;

                    HTextBox SourceTxtBox = (HTextBox)sender;
                    SourceTxtBox.IsEmpty = false;
                    SourceTxtBox.SelectAll();

                    if (SourceTxtBox.BoundToDataGrid) {
                        // The old table is emptied before being replaced, so the grid shows no
                        // stale rows while the new list loads.
                        DispGridData.Clear();

                        DisplayGrid.GridContentName = SourceTxtBox.GridDataName;
                        // The four zero arguments are passed the same way as in ReFreshScreen's
                        // series lookups.
                        DispGridData = GetData.GetInv_Name_Id_List(SourceTxtBox.GridDataName, 0, 0, 0, 0);

                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        // Applies the box's current text at once, so a box that already holds text
                        // opens with a narrowed list.
                        WinCntrl.FilterDTableData(SourceTxtBox, DisplayGrid, DispGridData, "");
                    } else {
                        // An unbound box leaves the shared table empty, so a key that reaches a
                        // grid handler has no old rows to filter.
                        DispGridData.Clear();
                    }
                }

            } catch (Exception ex) {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Same routing as KeyPressHandler, but it works on SearchDataGrid and adds GetFilterStr's
        /// filter to Backspace and plain-key filtering.
        /// </summary>
        private void SearChTexBoxKeyPressHandler(object sender, System.Windows.Input.KeyEventArgs e) { 
            try {

                if (e.Key == Key.Return) {

                    WinCntrl.ControlEnterKeyFlowHandler(sender, SearchDataGrid);

                } else if (e.Key == Key.Back) {

                    // The sender is cast without a type check here, unlike the plain-key branch
                    // below.
                    HTextBox SourceTxtBox = (HTextBox)sender;
                    WinCntrl.ControlBackKeyFlowHandler(sender, SearchDataGrid, DispGridData, this.GetFilterStr(SourceTxtBox));

                } else if (e.Key == Key.Down) {
                    WinCntrl.ControlDownArrowFlowHandler(sender, SearchDataGrid, DispGridData);
                } else {

                    if (sender is HTextBox) {

                        HTextBox SourceTxtBox = (HTextBox)sender;
                        if (SourceTxtBox.BoundToDataGrid) {
                            WinCntrl.FilterDTableData(SourceTxtBox, SearchDataGrid, DispGridData, this.GetFilterStr(SourceTxtBox));
                        }
                    }
                }


            } catch (Exception ex) {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Focus handler for the search box: it loads the item search list rather than a name/id
        /// list and uses this window's own column layout.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, System.Windows.RoutedEventArgs e) {
            try {

                if (sender is HTextBox) {

                    SearchDataGrid.GridRowCount = 0;

                    HTextBox SourceTxtBox = (HTextBox)sender;
                    SourceTxtBox.IsEmpty = false;
                    SourceTxtBox.SelectAll();

                    if (SourceTxtBox.BoundToDataGrid) {
                        DispGridData.Clear();

                        SearchDataGrid.GridContentName = SourceTxtBox.GridDataName;
                        // Replaces the shared table, so a later key in an entry box filters the
                        // search rows until that box takes focus again.
                        DispGridData = GetData.GetItemSearchList(SourceTxtBox.GridDataName);

                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData(SourceTxtBox, SearchDataGrid, DispGridData, this.GetFilterStr(SourceTxtBox));
                    } else {
                        DispGridData.Clear();
                    }
                }

            } catch (Exception ex) {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Assumes at least 32 columns. Column 0 is shown at width 200 and columns 6 to 9 at width
        /// 175; every other column up to 31 is hidden. With fewer columns, indexing throws at the
        /// first missing one, the lines after it are skipped, and the error is logged.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid() {
            try {
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[2].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[3].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[4].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[5].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[6].Width = 175;
                SearchDataGrid.Columns[7].Width = 175;
                SearchDataGrid.Columns[8].Width = 175;
                SearchDataGrid.Columns[9].Width = 175;                
                SearchDataGrid.Columns[10].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[11].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[12].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[13].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[14].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[15].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[16].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[17].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[18].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[19].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[20].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[21].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[22].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[23].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[24].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[25].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[26].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[27].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[28].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[29].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[30].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[31].Visibility = System.Windows.Visibility.Hidden;


            } catch (Exception ex) {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Resets the form for a new supplier: it applies control defaults, takes a fresh code,
        /// reloads both series lists, and sets the caption to "Save" so the next save is an insert.
        /// </summary>
        public void ReFreshScreen() {
            try {
                // The company state is set before the defaults pass, so a new supplier starts as
                // intra-state unless the user picks another state.
                txtState.Tag = HorizonMainClass.CompanyInfo.StateId;
                txtState.Text = HorizonMainClass.CompanyInfo.StateName;

                GetChildControlsList ChildList = new GetChildControlsList();
                // Every child returned for MainGrid goes through ApplyDefaults.
                var ObjList = ChildList.GetChildren(this.MainGrid, 5);
                foreach (object CtlObj in ObjList) {                    
                    WinCntrl.ApplyDefaults(CtlObj);                   
                }               
                // The new code comes from the "Supplier" master sequence.
                txtCode.Text = GetData.GetMast_NewId("Supplier");
                cmbBillingSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesSales", 0, 0, 0, 0).DefaultView;
                cmbPurchaseSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesPurchase", 0, 0, 0, 0).DefaultView;

                cmdSave.Content = "Save";

            } catch (Exception ex) {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Key handling inside DisplayGrid. The source box is found from the grid's current content
        /// name, and a chosen row can load a full record.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, System.Windows.Input.KeyEventArgs e) {            
            try {
                HTextBox SourceTxtBox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return) {
                    int TextBoxDropDownName = 0;
                    e.Handled = true;
                    TextBoxDropDownName = WinCntrl.DataGridEnterKeyFlowHandler(SourceTxtBox, DisplayGrid);

                    // A result of 0 means no row was chosen. Boxes that are not primary data take
                    // the chosen value but do not load a record.
                    if (TextBoxDropDownName != 0 && SourceTxtBox.IsPrimaryData) {
                        LoadScreenData(Convert.ToInt32(TextBoxDropDownName), DisplayGrid.GridContentName);
                        cmdSave.Content = "Update";
                        DisplayGrid.GridContentName = string.Empty;
                        // Focus moves on from the source box once the record is on screen.
                        SourceTxtBox.MoveFocus(new System.Windows.Input.TraversalRequest(FocusNavigationDirection.Next));
                    }

                } else if (e.Key == Key.Back) {
                    // Backspace marks the grid as handled and hands focus back to the source box
                    // for further typing.
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    SourceTxtBox.Focus();                   
                }
            } catch (Exception ex) {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Key handling inside SearchDataGrid. The source is always txtSearch, and any chosen row
        /// is loaded as a supplier.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, System.Windows.Input.KeyEventArgs e) {
            try {
                HTextBox SourceTxtBox = txtSearch;
                if (e.Key == Key.Return) {
                    int TextBoxDropDownName = 0;
                    e.Handled = true;
                    // The content name is forced to "Supplier" before Enter is processed, whatever
                    // the search box set on focus.
                    SearchDataGrid.GridContentName = "Supplier";
                    TextBoxDropDownName = WinCntrl.DataGridEnterKeyFlowHandler(SourceTxtBox, SearchDataGrid);

                    if (TextBoxDropDownName != 0) {
                        LoadScreenData(Convert.ToInt32(TextBoxDropDownName), "Supplier");
                        cmdSave.Content = "Update";
                        SearchDataGrid.GridContentName = string.Empty;
                        // After a load, focus goes to AddData rather than back to the search box.
                        AddData.Focus();
                    }

                } else if (e.Key == Key.Back) {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    SourceTxtBox.Focus();
                }
            } catch (Exception ex) {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Fills the form from the stored ledger row and locks the controls tied to transactions.
        /// </summary>
        private void LoadScreenData(Int32 Id, String GridContent) {
            try {
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1, 24, 1);

                // If the query returns no rows, the form stays as it was. If it returns several,
                // the last row's values are the ones kept.
                foreach (DataRow dr in MastDataViewEdit.Rows) {
                    txtCode.Tag = Convert.ToInt32(dr["ledgerId"].ToString());
                    txtCode.Text = dr["LedgerCode"].ToString().Trim();
                    txtName.Text = dr["LedgerName"].ToString().Trim();
                    LstName = dr["ListName"].ToString().Trim();
                    txtTin.Text = dr["TinNo"].ToString().Trim();
                    txtFoodLicNo.Text = dr["FoodLicNo"].ToString().Trim();
                    txtDrugLicNo.Text = dr["DrugLicNo"].ToString().Trim();
                    txtCstLicNo.Text = dr["CstNo"].ToString().Trim();
                    txtPanLicNo.Text = dr["PanNo"].ToString().Trim();
                    txtShortName.Text = dr["LedgerShortName"].ToString().Trim();
                    txtLandLine.Text = dr["Phone"].ToString().Trim();
                    txtMobile.Text = dr["Mobile"].ToString().Trim();
                    txtContPerson.Text = dr["ContPerson"].ToString().Trim();
                    txtLandMark.Text = dr["LandMark"].ToString().Trim();
                    txtStreet.Text = dr["Add1"].ToString().Trim();
                    txtCity.Text = dr["Add2"].ToString().Trim();
                    txtDistrict.Text = dr["Add3"].ToString().Trim();
                    // This value is overwritten further down by StateName, so the state name is
                    // what shows, and it is saved back as Add4.
                    txtState.Text = dr["Add4"].ToString().Trim();
                    txtPincode.Text = dr["PinCode"].ToString().Trim();
                    txtEmailId.Text = dr["EmailId"].ToString().Trim();
                    txtBillCreditLimit.Text = dr["BillWiseCreditLimit"].ToString().Trim();
                    txtNoOfCrdtDays.Text = dr["BillWiseCreditDays"].ToString().Trim();
                    txtCreditLimit.Text = dr["OverallCreditLimit"].ToString().Trim();
                    txtNoOfPendingBills.Text = dr["MaxNoOfPendingBills"].ToString().Trim();
                    txtBankName.Text = dr["PartyBankName"].ToString().Trim();
                    txtBankIFSC.Text = dr["PartyBankIFSC"].ToString().Trim();
                    txtBankAccno.Text = dr["PartyBankAccNo"].ToString().Trim();
                    // Convert.ToBoolean needs text such as "True" or "False". Any other text
                    // throws part-way, which leaves earlier fields loaded and later ones holding
                    // old values.
                    chkIsInterState.IsChecked = Convert.ToBoolean(dr["IsInterState"].ToString());
                    chkIsBranch.IsChecked = Convert.ToBoolean(dr["IsBranch"].ToString());
                    chkIsActive.IsChecked = Convert.ToBoolean(dr["IsActive"].ToString());
                    chkIsVatOnMrp.IsChecked = Convert.ToBoolean(dr["IsVatOnMrp"].ToString());
                    optTaxExempted.IsChecked = Convert.ToBoolean(dr["IsTaxExempted"].ToString());
                    optIsForm45.IsChecked = Convert.ToBoolean(dr["IsForm45"].ToString());
                    cmbBillingSeries.SelectedValue = dr["SalesBillSeries"].ToString().Trim();
                    cmbPurchaseSeries.SelectedValue = dr["PurchaseBillSeries"].ToString().Trim();
                    chkIsGSTRegistered.IsChecked = Convert.ToBoolean(dr["IsGSTRegistered"].ToString());
                    txtState.Text = dr["StateName"].ToString().Trim();
                    txtState.Tag = Convert.ToInt32(dr["StateId"].ToString());
                    txtOpnBal.Text = dr["OpeningBalance"].ToString().Trim();
                    cmbDebitOrCredit.Text = dr["DebitOrCredit"].ToString().Trim();
                    txtGSTin.Text = dr["GSTIN"].ToString().Trim();                   

                    // When TransationFlg is false, the inter-state box, both tax options, Form 45
                    // and the Delete box are disabled; cmdSave_Click ignores a disabled Delete
                    // box.
                    chkIsInterState.IsEnabled = Convert.ToBoolean(dr["TransationFlg"].ToString());
                    optNoTaxExemption.IsEnabled = Convert.ToBoolean(dr["TransationFlg"].ToString());
                    optTaxExempted.IsEnabled = Convert.ToBoolean(dr["TransationFlg"].ToString());
                    optIsForm45.IsEnabled = Convert.ToBoolean(dr["TransationFlg"].ToString());
                    chkDelete.IsEnabled = Convert.ToBoolean(dr["TransationFlg"].ToString());

                    // Without the special right, the TIN box's enabled state is left as it was.
                    if(HorizonMainClass.UserSplRights.EnableTinNumberEditing) {
                        txtTin.IsEnabled = Convert.ToBoolean(dr["TransationFlg"].ToString());
                    }
                }

            } catch (Exception ex) {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Clears the form and returns the cursor to the code box.
        /// </summary>
        private void cmdClear_Click(object sender, System.Windows.RoutedEventArgs e) {
            ReFreshScreen();
            txtCode.Focus();
        }

        /// <summary>
        /// The same reset runs when the window first loads, so the form starts with a new code and
        /// the series lists filled.
        /// </summary>
        private void HorizonErpWindowTmpl_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            ReFreshScreen();
            txtCode.Focus();
        }

        /// <summary>
        /// Builds the search filter only while supplier-wise search is selected, and returns an
        /// empty string otherwise. The list-name part matches anywhere, and the code part matches
        /// from the start.
        /// </summary>
        private String GetFilterStr(HTextBox Input) {
            String strFilter = "";
            if (optSupplierWise.IsChecked == true) {
                // Single quotes are doubled so the filter stays a valid expression. For example,
                // input A'B gives the code part LedgerCode Like 'A''B%'.
                strFilter = "SupplierListName like '%" + Util.Listname(Input.Text).Replace("'", "''") + "%' Or LedgerCode Like '" + Input.Text.Replace("'", "''") + "%'";
            }
            return strFilter;

        }
    }
}
