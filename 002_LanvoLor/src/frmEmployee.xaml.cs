/*
 * Employee master window: collects an employee's ledger details, packs them into a LedgerStruct
 * and passes it to SaveData.SaveLedgerDetail in SAVE, UPDATE or DELETE mode. Text boxes bound to a
 * data grid load a lookup list into the shared DispGridData table when they get focus, and narrow
 * it on every keystroke. The search box does the same through SearchDataGrid, adding the
 * GetFilterStr condition. Picking a row with Enter calls LoadScreenData, which fills the fields
 * and sets the save button caption to "Update"; cmdSave_Click reads that caption to choose the
 * mode. ReFreshScreen resets everything to "Save" at load, on Clear and after every save attempt.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DataStructs;
using System.Data.OleDb;
using System.Reflection;

namespace LanvoLor
{
    public partial class frmEmployee : HWindow
    {
         #region Reference
            //Table
            DataTable DispGridData = new DataTable();
            /// <summary>
            /// Holds the record fetched by LoadScreenData; the field is replaced by a new table on
            /// each load, so it only ever reflects the last record opened.
            /// </summary>
            DataTable MastDataViewEdit = new DataTable();

            //Classes
            WindowControlFlow WinCntrl = new WindowControlFlow();
            HUtil Util = new HUtil();
            FetchData GetData = new FetchData();
            SaveData Save = new SaveData();
        
            //Veriables
            DataStructs.LedgerStruct SaveEmpl = new DataStructs.LedgerStruct();
            /// <summary>
            /// List-form name. It is read from the loaded record, but cmdSave_Click recomputes it
            /// from txtName before saving, so the saved value always follows the typed name.
            /// </summary>
            string LstName = "";
         #endregion
        
            /// <summary>
            /// Passed with the command word ("Save", "Update" or "Delete") to Util.ValidateRights
            /// before anything is written.
            /// </summary>
            string UserAccessLevel = "";

        /// <summary>
        /// The caller supplies the access level once; every save on this window is checked against
        /// it.
        /// </summary>
        public frmEmployee(string UserAccessLevel)
        {
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
        }
     
        private void cmdSave_Click(object sender, RoutedEventArgs e)//Save
        {
            // Filled from the button caption, which is "Save" after ReFreshScreen and "Update"
            // after a record is picked from either grid.
            String StrCommand = "";
            //Exact Command Extraction
            StrCommand = cmdSave.Content.ToString();
            // A blank or whitespace-only name skips the whole block: nothing is saved, no message
            // is shown and the screen is not refreshed.
            try
            {
                //Validation
                if (txtName.Text.Trim() != "")
                {
                    // Computed before the struct is filled so ListName at the end matches the
                    // current txtName rather than a previously loaded one.
                    LstName = Util.Listname(txtName.Text.ToString());

                    //Binding Struct
                    SaveEmpl.ledgerId = Convert.ToInt32(txtCode.Tag);
                    SaveEmpl.LedgerCode = txtCode.Text.Trim();
                    SaveEmpl.LedgerName = txtName.Text.Trim();
                    SaveEmpl.LedgerShortName = txtShortName.Text.Trim();
                    SaveEmpl.LedgerThirdPartyName = "";
                    // The account head, category, group, area and route ids below are fixed
                    // values. Only ledgerId, EmplCatId and the active flag come from control state
                    // rather than text.
                    SaveEmpl.AccountHeadId = 8;
                    SaveEmpl.Add1 = txtStreet.Text.Trim();
                    SaveEmpl.Add2 = txtCity.Text.Trim();
                    SaveEmpl.Add3 = txtDistrict.Text.Trim();
                    SaveEmpl.Add4 = txtState.Text.Trim();
                    SaveEmpl.LandMark = txtLandMark.Text.Trim();
                    SaveEmpl.PinCode = txtPincode.Text.Trim();
                    SaveEmpl.ContPerson = txtContPerson.Text.Trim();
                    SaveEmpl.Mobile = txtMobile.Text.Trim();
                    SaveEmpl.Phone = txtLandLine.Text.Trim();
                    SaveEmpl.EmailId = txtEmailId.Text.Trim();
                    SaveEmpl.TinNo = "0";
                    SaveEmpl.FoodLicNo = "";
                    SaveEmpl.DrugLicNo = "";
                    SaveEmpl.CstNo = "";
                    SaveEmpl.PanNo = txtPanLicNo.Text.Trim();
                    SaveEmpl.CustCatID = 1;//Default
                    SaveEmpl.CustGroupID = 1;//Default
                    // txtEmplType.Tag holds the id as a string after LoadScreenData, and
                    // Convert.ToInt32 parses it. A null Tag converts to 0.
                    SaveEmpl.EmplCatId = Convert.ToInt32(txtEmplType.Tag);
                    SaveEmpl.AreaId = 1;//Default
                    SaveEmpl.RouteID = 1;//Default
                    SaveEmpl.BillWiseCreditLimit = 0;
                    SaveEmpl.BillWiseCreditDays = 0;
                    SaveEmpl.OverallCreditLimit = 0;
                    SaveEmpl.MaxNoOfPendingBills = 0;
                    SaveEmpl.SeriesWiseBlocking = false;
                    SaveEmpl.IsActive = WinCntrl.ChkBoxVal(chkIsActive);
                    SaveEmpl.IsSpecial = false;
                    SaveEmpl.IsVatOnMrp = false;
                    SaveEmpl.IsForm45 = false;
                    SaveEmpl.IsTaxExempted = false;
                    SaveEmpl.IsBranch = false;
                    SaveEmpl.IsInterState = false;
                    SaveEmpl.ListName = LstName.Trim();
                    SaveEmpl.IsCustomer = false;
                    SaveEmpl.IsSupplier = false;
                    SaveEmpl.IsEmployee = true;
                    SaveEmpl.PurchaseBillSeries = "";
                    SaveEmpl.SalesBillSeries = "";
                    SaveEmpl.CustCatName = "";
                    SaveEmpl.CustGroupName ="";
                    SaveEmpl.AreaName="";
                    SaveEmpl.RouteName = "";
                    SaveEmpl.EmplCatName = "";
                    SaveEmpl.PartyBankAccNo = "";
                    SaveEmpl.PartyBankIFSC = "";
                    SaveEmpl.PartyBankName = "";
                    // The transaction date is the company's books-from date, not today's date.
                    SaveEmpl.trndate = HorizonMainClass.CompanyInfo.BooksFromDate;
                    SaveEmpl.FinYear = 0;
                    SaveEmpl.OpeningBalance = 0;
                    SaveEmpl.DrOrCr = "";
                    SaveEmpl.StateId = 0;
                    SaveEmpl.IsGSTRegistered = false;
                    SaveEmpl.GSTIN = "";
                    //Chheckbox validation for delete
                    if (StrCommand == "Save")
                    {
                        // A "Save" caption means no record was loaded since the last refresh, so a
                        // new ledger is inserted.
                        SaveEmpl.SaveMode = "SAVE";
                    }
                    else//Update Mode
                    {
                        // Any other caption, in practice "Update" set by the grid Enter handlers,
                        // edits the loaded ledger identified by txtCode.Tag.
                        SaveEmpl.SaveMode = "UPDATE";
                    }
                    // The delete box is checked last so it overrides both SAVE and UPDATE. The
                    // mode sent is DELETE whatever the button caption says, unless the box is disabled.
                    if (chkDelete.IsChecked == true && chkDelete.IsEnabled)
                    {
                        // Changing StrCommand as well makes the rights check below ask for delete
                        // permission rather than save or update permission.
                        SaveEmpl.SaveMode = "DELETE";
                        StrCommand = "Delete";
                    }

                    // Rights are checked against the button caption ("Save" or "Update"), or
                    // against "Delete" when the delete box is ticked.
                    if (Util.ValidateRights(UserAccessLevel, StrCommand.ToString()))
                    {
                        //Insert data         
                        Save.SaveLedgerDetail(SaveEmpl);
                    }
                    else
                    {
                        // Refused saves still fall through to ReFreshScreen, so the typed entries
                        // are discarded.
                        MessageBox.Show("Insufficient Rights");
                    }
                    // Runs after both a successful and a refused save, returning the window to a
                    // blank "Save" state with a fresh code.
                    ReFreshScreen();
                }
            }
            catch (Exception ex)
            {
                // Messages starting with "##" are shown to the user as they are; all other
                // exceptions go to the error log.
                if (ex.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(ex.Message.ToString());
                }
                else
                {
                    // The log entry names the class and method, here cmdSave_Click, so failures
                    // can be traced to this handler.
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }

        #region Events

        //textbox focused or not will be raised at the time of KeyDown only
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter, Backspace and Down are passed to the flow handlers against DisplayGrid.
                // Any other key re-filters DispGridData for a bound text box, with no extra
                // filter.
                if (e.Key == Key.Enter)//Enter key
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);//Iterate the button with attached Keydown in windowclass
                }
                else if (e.Key == Key.Back)//Back Space
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData, "");
                }
                else if (e.Key == Key.Down)//down Key
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else if (sender is HTextBox)
                {
                    HTextBox CurrText = (HTextBox)sender;
                    if (CurrText.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(CurrText, DisplayGrid, DispGridData, "");
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // Every HTextBox that gains focus resets the grid row count and selects its own
                // text, so typing replaces the old value.
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;
                    HTextBox CurrText = (HTextBox)sender;
                    CurrText.IsEmpty = false;
                    CurrText.SelectAll();

                    if (CurrText.BoundToDataGrid)
                    {
                        // The old list is cleared before being replaced. Both grids share
                        // DispGridData, so each focus change decides what list is current.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = CurrText.GridDataName;
                        // The lookup list is chosen by the box's GridDataName, with zeros for the
                        // other arguments. The new table is then bound, formatted and filtered by
                        // the box's current text.
                        DispGridData = GetData.GetInv_Name_Id_List(CurrText.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(CurrText, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        // Clearing the shared table empties whichever grid is bound to it, so an
                        // unbound box doesn't leave a stale list on screen.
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
        /// Same key flow as KeyPressHandler, but aimed at SearchDataGrid. Backspace and filtering
        /// also carry GetFilterStr, so the search matches both name and code.
        /// </summary>
        private void SearChTexBoxKeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)//Enter key
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, SearchDataGrid);//Iterate the button with attached Keydown in windowclass
                }
                else if (e.Key == Key.Back)//Back Space
                {
                    // The cast assumes the sender is an HTextBox; any other sender throws here,
                    // and the exception is logged below.
                    WinCntrl.ControlBackKeyFlowHandler(sender, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                }
                else if (e.Key == Key.Down)//down Key
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, SearchDataGrid, DispGridData);
                }
                else if (sender is HTextBox)
                {
                    HTextBox CurrText = (HTextBox)sender;
                    if (CurrText.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(CurrText, SearchDataGrid, DispGridData, GetFilterStr(CurrText));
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
                if (sender is HTextBox)
                {
                    // The search box mirrors GotFocusHandler, but it loads its list through
                    // GetItemSearchList and uses its own column layout.
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox CurrText = (HTextBox)sender;
                    CurrText.IsEmpty = false;
                    CurrText.SelectAll();

                    if (CurrText.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = CurrText.GridDataName;
                        DispGridData = GetData.GetItemSearchList(CurrText.GridDataName);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        // Formatting runs after ItemsSource is set, because the columns it indexes
                        // exist only once the table is bound.
                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData(CurrText, SearchDataGrid, DispGridData, GetFilterStr(CurrText));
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
        /// Leaves only columns 0 and 6–9 visible and sizes them. The grid must have at least 32
        /// columns; with fewer, the first missing index throws and the columns already set keep
        /// their changes.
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
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion
      
        #region Utitlity

        /// <summary>
        /// Shared reset used by Loaded, Clear and every save.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList Children = new GetChildControlsList();
                // Every control found by GetChildren under MainGrid is passed to ApplyDefaults;
                // the second argument 5 is passed as it stands.
                foreach (object Ctrl in Children.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(Ctrl);
                }
                // Takes a fresh code from GetMast_NewId so the next new entry has a number before
                // the user types.
                txtCode.Text = GetData.GetMast_NewId("Supplier");
                // Setting the caption back to "Save" is what makes the next cmdSave_Click send
                // SAVE instead of UPDATE.
                cmdSave.Content = "Save";
                txtName.Focus();
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
       
        /// <summary>
        /// Keys pressed inside DisplayGrid; the text box that opened the grid is found in
        /// AddDataGrid by the grid's GridContentName.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox TxtBox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);

                if (e.Key == Key.Enter)//Enter key
                {
                    int Seletedrowid = 0;
                    e.Handled = true;//The Keydown event is handled so that the focus Event will not call
                    // Returns the chosen row's id, where 0 means no row was chosen.
                    Seletedrowid = WinCntrl.DataGridEnterKeyFlowHandler(TxtBox, DisplayGrid);
                    // Only a box marked IsPrimaryData loads a whole record; other lookups stop
                    // after the flow handler.
                    if (Seletedrowid != 0 && TxtBox.IsPrimaryData)
                    {
                        LoadScreenData(Convert.ToInt32(Seletedrowid), DisplayGrid.GridContentName);
                        // From here on, cmdSave_Click will send UPDATE for this record.
                        cmdSave.Content = "Update";
                        // Cleared so a later Enter in the grid is no longer tied to the lookup
                        // just completed.
                        DisplayGrid.GridContentName = string.Empty;
                        TxtBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back)//back Space key
                {
                    // Backspace is consumed and focus returns to the source text box after
                    // IsEnterKeyPressed is set on the grid.
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    TxtBox.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                // The search grid always belongs to txtSearch, so no lookup by content name is
                // needed here.
                HTextBox TxtBox = txtSearch;

                if (e.Key == Key.Enter)//Enter key
                {
                    int Seletedrowid = 0;
                    e.Handled = true;//The Keydown event is handled so that the focus Event will not call
                    // The content name is forced to "Employee" before the Enter handler runs, and
                    // the same name is used for the load below.
                    SearchDataGrid.GridContentName = "Employee";
                    Seletedrowid = WinCntrl.DataGridEnterKeyFlowHandler(TxtBox, SearchDataGrid);
                    if (Seletedrowid != 0)
                    {
                        LoadScreenData(Convert.ToInt32(Seletedrowid), "Employee");
                        cmdSave.Content = "Update";
                        SearchDataGrid.GridContentName = string.Empty;
                        // Focus moves to AddData rather than the next control, so editing starts
                        // in the entry area.
                        AddData.Focus();
                    }
                }
                else if (e.Key == Key.Back)//back Space key
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    TxtBox.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Fills the entry fields from the record with this Id. GridContent selects the data set,
        /// and the other arguments 1, 24 and 1 are passed unchanged.
        /// </summary>
        private void LoadScreenData(int Id, String GridContent)
        {
            try
            {
                // Clearing first means a failed fetch leaves the old rows empty instead of showing
                // them again.
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1, 24, 1);
                // Each row overwrites the fields, so with several rows the last one wins, and with
                // none the fields keep their previous values.
                foreach (DataRow DataRw in MastDataViewEdit.Rows)
                {
                    // Stored as an int in Tag; cmdSave_Click converts it back to ledgerId, which
                    // is how UPDATE and DELETE find this ledger.
                    txtCode.Tag = Convert.ToInt32(DataRw["ledgerId"].ToString());
                    txtCode.Text = DataRw["LedgerCode"].ToString().Trim();
                    txtName.Text = DataRw["LedgerName"].ToString().Trim();
                    // Read here, but cmdSave_Click recomputes the list name from txtName before
                    // saving.
                    LstName = DataRw["ListName"].ToString().Trim();
                    txtPanLicNo.Text = DataRw["PanNo"].ToString().Trim();
                    txtShortName.Text = DataRw["LedgerShortName"].ToString().Trim();
                    txtLandLine.Text = DataRw["Phone"].ToString().Trim();
                    txtMobile.Text = DataRw["Mobile"].ToString().Trim();
                    txtContPerson.Text = DataRw["ContPerson"].ToString().Trim();
                    txtLandMark.Text = DataRw["LandMark"].ToString().Trim();
                    txtStreet.Text = DataRw["Add1"].ToString().Trim();
                    txtCity.Text = DataRw["Add2"].ToString().Trim();
                    txtDistrict.Text = DataRw["Add3"].ToString().Trim();
                    txtState.Text = DataRw["Add4"].ToString().Trim();
                    txtPincode.Text = DataRw["PinCode"].ToString().Trim();
                    txtEmailId.Text = DataRw["EmailId"].ToString().Trim();
                    txtEmplType.Text = DataRw["EmplCatName"].ToString().Trim();
                    // Kept in Tag as a trimmed string next to the displayed name; cmdSave_Click
                    // parses it as EmplCatId.
                    txtEmplType.Tag = DataRw["EmplCatId"].ToString().Trim();
                    // Convert.ToBoolean on the string form accepts "True"/"False" in any case, and
                    // throws on anything else.
                    chkIsActive.IsChecked = Convert.ToBoolean(DataRw["IsActive"].ToString());
                    // The delete box is enabled only when TransationFlg is true, and cmdSave_Click
                    // honours a ticked box only while it is enabled.
                    chkDelete.IsEnabled = Convert.ToBoolean(DataRw["TransationFlg"].ToString());
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Clear discards unsaved entries and returns to "Save" mode with a new code.
        /// </summary>
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }
        /// <summary>
        /// The first refresh on load fills in the initial code and puts focus on the name box.
        /// </summary>
        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }
        /// <summary>
        /// Builds a filter that matches EmployeeListName anywhere, using the list form of the typed
        /// text, or Code as a prefix. Single quotes are doubled, so typing D'Souza gives Code Like
        /// 'D''Souza%'.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            return "EmployeeListName like '%" + Util.Listname(Input.Text).Replace("'", "''") + "%' Or Code Like '" + Input.Text.Replace("'", "''") + "%'";
        }
        #endregion
    }
}
