/*
 * Lets a user create, edit or delete console company registrations that are stored on a remote
 * server through web API calls. Focusing a grid-bound text box downloads the company or state list
 * into one shared table, which backs either the lookup grid or the search grid, and typed keys
 * filter it. Enter or a double-click on a company row copies that record into the form and
 * switches the save button to update mode. The save button gathers the text boxes into one reused
 * registration object and sends it through a sync object built for the database picked with the
 * server button. A server must be picked and an email entered before each save, because refreshing
 * the screen after a save clears the picked database.
 */
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static System.Net.Mime.MediaTypeNames;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmConsoleRegistration.xaml
    /// </summary>
    public partial class frmConsoleRegistration : HWindow
    {
        public static RoutedCommand cmdHotKeysHandler = new RoutedCommand();
        /// <summary>
        /// Shared data behind whichever lookup grid is open. Each grid-bound text box replaces it
        /// on focus, and LoadScreenData later reads the chosen company row from it, so it must
        /// still hold the company list when a company is picked.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Receives the single company row that LoadScreenData filters out of DispGridData.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();
        WindowControlFlow WinCntrl = new WindowControlFlow();
        HUtil Util = new HUtil();
        ApplicationLoader Ap = new ApplicationLoader();
        SaveData Save = new SaveData();
        /// <summary>
        /// One registration object is reused for every save. Each save overwrites its fields from
        /// the text boxes, but StateCode is set only by a state pick, a loaded record or a screen
        /// refresh, so it carries over between saves.
        /// </summary>
        ConsoleRegistration ConsoleRegistration = new ConsoleRegistration();
        /// <summary>
        /// Set from the book name on save and from the ListName column when a record is loaded.
        /// </summary>
        String LstName = "";
        /// <summary>
        /// Name of the database picked in the select-server dialog. Empty means none is picked,
        /// which blocks saving, and ReFreshScreen empties it again after each save whose server
        /// call returns without throwing.
        /// </summary>
        string DbName = "";
        CurrentUser UserInfo = new CurrentUser();
        public frmConsoleRegistration()
        {
            InitializeComponent();
            // Both dialogs are attached to MainGrid here, before any button handler can open them.
            DlgCloudUserManager.SetParent(MainGrid);
            DlgDatabaseSelect.SetParent(MainGrid);
        }
        /// <summary>
        /// Builds the registration from the form and sends it. A blank book name makes the click do
        /// nothing.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            String cmdSaveTxt = "";

            // The button caption decides the mode: ReFreshScreen sets it to Save, and picking a
            // company sets it to Update.
            cmdSaveTxt = cmdSave.Content.ToString();
            try
            {

                // Whitespace-only book names count as blank, so nothing is saved and no message is
                // shown.
                if (txtNewBookName.Text.Trim() != "")
                {
                    LstName = Util.Listname(txtNewBookName.Text.ToString());
                    ConsoleRegistration.ListName = LstName;
                    ConsoleRegistration.RegistrationName = txtNewBookName.Text.Trim();
                    ConsoleRegistration.FirmName = txtNewFirm.Text.Trim();
                    ConsoleRegistration.DoorNo = txtDoorNo.Text.Trim();
                    ConsoleRegistration.Street = txtStreet.Text.Trim();
                    ConsoleRegistration.City = txtCity.Text.Trim();
                    ConsoleRegistration.District = txtDistrict.Text.Trim();
                    ConsoleRegistration.State = txtState.Text.Trim();
                    ConsoleRegistration.StateName = txtState.Text.Trim();
                    // The state box's Tag holds the state id. ReFreshScreen sets it to "1" and a
                    // state or record pick sets it from the row; a non-numeric Tag makes this
                    // conversion throw into the catch below.
                    ConsoleRegistration.StateId = Convert.ToInt32(txtState.Tag.ToString());
                    ConsoleRegistration.Country = txtCountry.Text.Trim();
                    ConsoleRegistration.PinCode = txtPinCode.Text.Trim();
                    ConsoleRegistration.Phone1 = txtPhone1.Text.Trim();
                    ConsoleRegistration.Phone2 = txtPhone2.Text.Trim();
                    ConsoleRegistration.Phone3 = txtPhone3.Text.Trim();
                    ConsoleRegistration.Fax = txtFax.Text.Trim();
                    ConsoleRegistration.Email = txtEmail.Text.Trim();
                    ConsoleRegistration.WebSite = txtWebSite.Text.Trim();
                    ConsoleRegistration.TIN = txtTin.Text.Trim();
                    ConsoleRegistration.CST = txtCst.Text.Trim();
                    ConsoleRegistration.FlicNo = txtFoodLicNo.Text.Trim();
                    ConsoleRegistration.DlicNo = txtDrugLicNo.Text.Trim();
                    ConsoleRegistration.ExciseRegNo = txtExciseLicNo.Text.Trim();
                    ConsoleRegistration.GSTIN = txtGSTIN.Text.Trim();

                    // Example: after a company is picked the caption reads Update, so the mode
                    // becomes UPDATE unless the delete box overrides it.
                    if (cmdSaveTxt == "Save")
                    {
                        ConsoleRegistration.SaveMode = "SAVE";
                    }
                    else
                    {
                        ConsoleRegistration.SaveMode = "UPDATE";
                    }

                    // The window is disabled while the remote call runs and is re-enabled
                    // afterwards, both on the normal path and in the catch.
                    this.IsEnabled = false;
                    // A checked delete box wins over both Save and Update, whatever the caption
                    // says.
                    if (chkDelete.IsChecked == true)
                    {
                        ConsoleRegistration.SaveMode = "DELETE";
                    }
                    // A database chosen with the select-server button is required; the email check
                    // runs only after that.
                    if (DbName != "")
                    {
                        if (ConsoleRegistration.Email != "")
                        {
                            // A new sync object is built for the chosen database on each save.
                            // ReFreshScreen then clears the form, the database name and the
                            // caption, so the next save needs a fresh server pick.
                            ConsoleSync ConSync = new ConsoleSync(DbName);
                            ConSync.ConsoleRegister(ConsoleRegistration);
                            ReFreshScreen();
                        }
                        else {
                            MessageBox.Show("Invalid Email");
                        }
                    }
                    else {
                        MessageBox.Show("Please Select Server");
                    }
                    this.IsEnabled = true;
                }

            }
            catch (Exception ex)
            {
                this.IsEnabled = true;

                // Messages of four or more characters that start with "##" are shown to the user,
                // and the window is re-enabled again below. Any other message is logged and the
                // method returns.
                if (ex.Message.ToString().Length > 3)
                {
                    if (ex.Message.ToString().Substring(0, 2) == "##")
                    {
                        MessageBox.Show(ex.Message.ToString());
                    }
                    else
                    {
                        Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name.ToString(), true);
                        return;
                    }
                }
                else
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name.ToString(), true);
                    return;
                }
                this.IsEnabled = true;


            }

        }

        /// <summary>
        /// Keys in the form's text boxes: Enter, Backspace and Down go to the window-flow helper
        /// with the lookup grid and its table. Any other key re-filters the grid when the box is
        /// bound to it.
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
                    // The empty string is the extra filter; the search box handlers pass a
                    // ListName filter in this place instead.
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData, "");
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else if (sender is HTextBox)
                {
                    HTextBox Snder = (HTextBox)sender;
                    if (Snder.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(Snder, DisplayGrid, DispGridData, "");
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }

        /// <summary>
        /// On focus, a bound text box reloads its list from the web service into DispGridData and
        /// binds the lookup grid to it.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;

                    HTextBox GotFocusTxt = (HTextBox)sender;
                    GotFocusTxt.IsEmpty = false;

                    GotFocusTxt.SelectAll();
                    if (GotFocusTxt.BoundToDataGrid == true)
                    {
                        // The old table is emptied before the variable is replaced. If the data
                        // name is neither Company nor State, the grid is rebound to that emptied
                        // table.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = GotFocusTxt.GridDataName;
                        if (GotFocusTxt.GridDataName == "Company")
                        {
                            // The lists are fetched again on every focus. The user id is the one
                            // AvailableDbList stores globally after authentication.
                            DispGridData = CompanyListWeb( HorizonMainClass.CloudAccessConf.CloudUserId);
                        }
                        else if (GotFocusTxt.GridDataName == "State")
                        {
                            DispGridData = StateListWeb( HorizonMainClass.CloudAccessConf.CloudUserId);
                        }

                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        // Filters with the box's current text and no extra filter.
                        WinCntrl.FilterDTableData(GotFocusTxt, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }
        /// <summary>
        /// Uses the same key routing as KeyPressHandler, but against the search grid, and every
        /// filter is narrowed by GetFilterStr on the box's text.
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
                    // The cast expects the sender to be an HTextBox; any other sender throws here
                    // and the error is logged.
                    WinCntrl.ControlBackKeyFlowHandler(sender, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, SearchDataGrid, DispGridData);
                }
                else if (sender is HTextBox)
                {
                    HTextBox Snder = (HTextBox)sender;
                    if (Snder.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(Snder, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }


        /// <summary>
        /// On focus the search box always loads the company list, whatever its data name, then
        /// binds, formats and filters the search grid by ListName.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;

                    HTextBox GotFocusTxt = (HTextBox)sender;
                    GotFocusTxt.IsEmpty = false;

                    GotFocusTxt.SelectAll();
                    if (GotFocusTxt.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = GotFocusTxt.GridDataName;
                        DispGridData = CompanyListWeb(HorizonMainClass.CloudAccessConf.CloudUserId);
                      if (HorizonMainClass.SftInfo.RemoteLogin == "FALSE" && HorizonMainClass.SftInfo.ServerName != "")
                      {
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData(GotFocusTxt, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                      }
                      else
                      {
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData(GotFocusTxt, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                      }

                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }

        /// <summary>
        /// Sizes six columns by index: column 0 gets 200, columns 2 to 4 get 100, and columns 1 and
        /// 5 are hidden. A table with fewer than six columns throws at the first missing index and
        /// the error is logged, but the columns before it stay changed.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[2].Width = 100;
                SearchDataGrid.Columns[3].Width = 100;
                SearchDataGrid.Columns[4].Width = 100;
                SearchDataGrid.Columns[5].Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }
        /// <summary>
        /// Resets the form for a new entry. It runs after each save, from the Clear button and on
        /// window load.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                DataTable MastDataView = new DataTable();
                GetChildControlsList ChildControl = new GetChildControlsList();
                // Each control that GetChildren returns for MainGrid is reset by ApplyDefaults.
                foreach (var item in ChildControl.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(item);
                }
                // Clearing the database name forces a new server pick before the next save.
                DbName = "";
                AddProgress.Visibility = Visibility.Hidden;
                // A numeric default keeps the state id conversion in cmdSave_Click from failing
                // when no state has been picked.
                txtState.Tag = "1";
                // The state code goes back to NA until a state row or a record is chosen.
                ConsoleRegistration.StateCode = "NA";
                // Resetting the caption puts the next save in SAVE mode.
                cmdSave.Content = "Save";

            
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }


        /// <summary>
        /// Handles keys in the lookup grid. Enter on a company row loads it for editing, Enter on a
        /// state row fills the state box, and Backspace returns focus to the text box that opened
        /// the grid.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                // Finds the text box under AddDataGrid whose data name matches the grid's current
                // content.
                HTextBox SourceTxtBox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Enter)
                {
                    int RetValue = 0;
                    e.Handled = true;
                    if (DisplayGrid.GridContentName == "Company")
                    {
                        RetValue = WinCntrl.DataGridEnterKeyFlowHandler(SourceTxtBox, DisplayGrid);
                        // A zero return leaves the form untouched and the grid still attached.
                        if (RetValue != 0)
                        {
                            LoadScreenData(Convert.ToInt32(RetValue), DisplayGrid.GridContentName);
                            cmdSave.Content = "Update";
                            DisplayGrid.GridContentName = string.Empty;
                            SourceTxtBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                    }
                    else if (DisplayGrid.GridContentName == "State")
                    {
                        DisplayGrid.IsEnterKeyPressed = true;
                        // The as cast gives null when no row is current, and the next read then
                        // throws and is logged.
                        DataRowView CurrentRow = DisplayGrid.CurrentCell.Item as DataRowView;
                        String Tmp1 = string.Empty;
                        String Tmp2 = string.Empty;
                        // Columns are read by position. Column 0 becomes the box text, column 1
                        // its Tag (the state id that cmdSave_Click converts to a number), and
                        // column 3 the state code, which is written both to the global company
                        // info and to the registration object.
                        Tmp1 = CurrentRow.Row[0].ToString();
                        Tmp2 = CurrentRow.Row[1].ToString();
                        SourceTxtBox.Text = Tmp1.Trim();
                        SourceTxtBox.Tag = Tmp2.Trim();
                        HorizonMainClass.CompanyInfo.StateCode = CurrentRow.Row[3].ToString().Trim();
                        ConsoleRegistration.StateCode = CurrentRow.Row[3].ToString().Trim();
                        DisplayGrid.GridContentName = string.Empty;
                        SourceTxtBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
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
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }
        /// <summary>
        /// Runs the same selection flow for the search grid. Its source is always txtSearch, the
        /// content name is forced to Company before the pick, and after the record loads, focus
        /// moves to AddData.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {

                HTextBox SourceTxtBox = txtSearch;
                if (e.Key == Key.Enter)
                {
                    int RetValue = 0;
                    e.Handled = true;
                    SearchDataGrid.GridContentName = "Company";
                    RetValue = WinCntrl.DataGridEnterKeyFlowHandler(SourceTxtBox, SearchDataGrid);
                    if (RetValue != 0)
                    {
                        LoadScreenData(Convert.ToInt32(RetValue), "Company");
                        cmdSave.Content = "Update";
                        SearchDataGrid.GridContentName = string.Empty;
                        AddData.Focus();
                    }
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
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }
        /// <summary>
        /// Copies one company record from DispGridData into the form fields.
        /// </summary>
        private void LoadScreenData(Int32 Id, string GridContent)
        {
            try
            {

                // Rows are read by column name. Each column listed below must exist in the table,
                // or the first missing one throws and is logged.
                // The record is the picked row of the console's company list the grids were filled
                // from.
                MastDataViewEdit = new DataView(DispGridData, "Id = " + Id, "", DataViewRowState.CurrentRows).ToTable();

                // Example: Id 12 gives the row filter "Id = 12". With no match the loop body never
                // runs and the form keeps its current values.
                foreach (DataRow dr in MastDataViewEdit.Rows)
                {
                    txtCode.Tag = Convert.ToInt32(dr["Id"].ToString());
                    txtCode.Text = dr["Id"].ToString().Trim();
                    LstName = dr["ListName"].ToString().Trim();
                    txtNewBookName.Text = dr["Company"].ToString().Trim();
                    txtNewFirm.Text = dr["FirmName"].ToString().Trim();
                    txtDoorNo.Text = dr["DoorNo"].ToString().Trim();
                    txtStreet.Text = dr["Street"].ToString().Trim();
                    txtCity.Text = dr["City"].ToString().Trim();
                    txtDistrict.Text = dr["District"].ToString().Trim();
                    txtState.Text = dr["State"].ToString().Trim();
                    txtCountry.Text = dr["Country"].ToString().Trim();
                    txtPinCode.Text = dr["PinCode"].ToString().Trim();
                    txtPhone1.Text = dr["Phone1"].ToString().Trim();
                    txtPhone2.Text = dr["Phone2"].ToString().Trim();
                    txtPhone3.Text = dr["Phone3"].ToString().Trim();
                    txtFax.Text = dr["Fax"].ToString().Trim();
                    txtEmail.Text = dr["Email"].ToString().Trim();
                    txtWebSite.Text = dr["WebSite"].ToString().Trim();
                    txtTin.Text = dr["TIN"].ToString().Trim();
                    txtCst.Text = dr["CST"].ToString().Trim();
                    txtFoodLicNo.Text = dr["FlicNo"].ToString().Trim();
                    txtDrugLicNo.Text = dr["DlicNo"].ToString().Trim();
                    txtExciseLicNo.Text = dr["ExciseRegNo"].ToString().Trim();
                    txtGSTIN.Text = dr["GSTIN"].ToString().Trim();
                    // This overwrites the State column value set above, so the box shows
                    // StateName. Its Tag gets StateId, which cmdSave_Click parses as a number.
                    txtState.Text = dr["StateName"].ToString().Trim();
                    txtState.Tag = dr["StateId"].ToString().Trim();
                    // Restoring the state code lets this record be saved again without picking the
                    // state a second time.
                    ConsoleRegistration.StateCode = dr["StateCode"].ToString().Trim();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }

        /// <summary>
        /// Clear empties the form the same way a save does and puts focus back on the code box.
        /// </summary>
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            txtCode.Focus();
        }

        /// <summary>
        /// Each time the window opens, it starts from the same reset state as after a save.
        /// </summary>
        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            txtCode.Focus();
        }

        #region User Defined Functions

        /// <summary>
        /// Builds a DataTable filter that matches the processed text anywhere in ListName. For
        /// example, if Util.Listname returns "abc", the filter is ListName like '%abc%'.
        /// </summary>
        private String GetFilterStr(HTextBox Input)
        {
            return "ListName like '%" + Util.Listname(Input.Text) + "%'";
        }

        /// <summary>
        /// Looks up the row whose Parameter equals the given name and returns its ParVal as a
        /// Boolean, or false when no row matches. The stored value must be a Boolean, because the
        /// cast throws otherwise.
        /// </summary>
        private Boolean GetStrVal(DataTable Dt, String FldName)
        {
            Boolean RetStr = false;
            if (Dt.Select("Parameter ='" + FldName.ToString().Trim() + "'").Count() > 0)
            {
                RetStr = (Boolean)Dt.AsEnumerable().Where(r => ((string)r["Parameter"]).Equals(FldName)).First()["ParVal"];
            }
            else
            {
                RetStr = false;
            }

            return RetStr;
        }

        /// <summary>
        /// Same lookup as GetStrVal, but it reads the ParaVal column.
        /// </summary>
        private Boolean GetStrValLite(DataTable Dt, String FldName)
        {
            Boolean RetStr = false;
            if (Dt.Select("Parameter ='" + FldName.ToString().Trim() + "'").Count() > 0)
            {
                RetStr = (Boolean)Dt.AsEnumerable().Where(r => ((string)r["Parameter"]).Equals(FldName)).First()["ParaVal"];
            }
            else
            {
                RetStr = false;
            }

            return RetStr;
        }

        private String getFldName(FieldInfo Fld)
        {
            return Fld.Name.ToString().Trim();
        }

        #endregion

        #region MouseClick Events

        /// <summary>
        /// A double-click on a lookup grid row loads it the same way as Enter on a company row, but
        /// it does not check the grid's content name, so DispGridData must hold the company list.
        /// </summary>
        private void MouseDoubleClickHandlerDataGrid(object sender, MouseButtonEventArgs e)
        {
            try
            {
                HTextBox SourceTxtBox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                int RetValue = 0;
                e.Handled = true;
                RetValue = WinCntrl.DataGridEnterKeyFlowHandler(SourceTxtBox, DisplayGrid);
                if (RetValue != 0)
                {
                    LoadScreenData(Convert.ToInt32(RetValue), DisplayGrid.GridContentName);
                    cmdSave.Content = "Update";
                    DisplayGrid.GridContentName = string.Empty;
                    SourceTxtBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }

        /// <summary>
        /// Picks the target database. With a stored cloud user name and token it lists databases at
        /// once. Otherwise it opens the cloud user dialog first and continues only if the dialog
        /// returns true and a token is now set.
        /// </summary>
        private void cmdSelectServer_Click(object sender, RoutedEventArgs e)
        {
            DataTable ret = new DataTable();

            if (HorizonMainClass.CloudAccessConf.CloudUserName != "" && HorizonMainClass.CloudAccessConf.ClientAccessToken != "")
            {
                ret = AvailableDbList();
                if (ret.Rows.Count > 0 )
                {
                    // The dialog's return becomes DbName, which cmdSave_Click requires to be
                    // non-empty.
                    DbName = DlgDatabaseSelect.ShowHandlerDialog("Database Select", ret);
                }
                else
                {
                    // When authentication fails, AvailableDbList has already shown Login Failed
                    // and returned an empty table, so the user sees both messages.
                    MessageBox.Show("No Available Databases");
                }


            }
            else
            {
                if (DlgCloudUserManager.ShowHandlerDialog() == true && HorizonMainClass.CloudAccessConf.ClientAccessToken != "")
                {
                    ret = AvailableDbList();
                    if (ret.Rows.Count > 0)
                    {
                        DbName = DlgDatabaseSelect.ShowHandlerDialog("Database Select", ret);
                    }
                    else
                    {
                        MessageBox.Show("No Available Databases");
                    }
                }
            }
        }

        /// <summary>
        /// Authenticates the stored cloud user and fetches that user's book list. Each failed check
        /// (no user name, no token, failed licence file validation, or a zero user id from
        /// authentication) shows Login Failed and returns an empty table.
        /// </summary>
        private DataTable AvailableDbList()
        {
            DataTable dt = new DataTable();
            if (HorizonMainClass.CloudAccessConf.CloudUserName != "")
            {
                CloudAccessManager objConn = new CloudAccessManager();
                if (HorizonMainClass.CloudAccessConf.ClientAccessToken != "" && objConn.ValidateCloudLicFile() == true)
                {
                    // The stored id is also what the focus handlers send when they download the
                    // company list.
                    HorizonMainClass.CloudAccessConf.CloudUserId = objConn.AuthenticateClient(HorizonMainClass.CloudAccessConf.ClientAccessToken);
                    if (HorizonMainClass.CloudAccessConf.CloudUserId != 0)
                    {
                        dt = GetCompanyListWeb(HorizonMainClass.CloudAccessConf.CloudUserId);
                    }
                    else 
                    {
                        MessageBox.Show("Login Failed");
                    }
                }
                else
                {
                    MessageBox.Show("Login Failed");
                }
            }
            else
            {
                MessageBox.Show("Login Failed");
            }
            return dt;
        }
        /// <summary>
        /// Calls the GetAppBookList service with the user id as a query string, for example
        /// CloudUserId=42, and converts the typed list into a table. On error it logs and returns
        /// an empty table.
        /// </summary>
        private DataTable GetCompanyListWeb(int CloudUserId)
        {
            DataTable dt = new DataTable();
            WebApiHandler Api = new WebApiHandler("Horizon");
             try
            {

                dt = Util.ToDataTable<CompanyList>(Api.FetchService<List<CompanyList>>("GetAppBookList", "CloudUserId=" + CloudUserId.ToString(), "FetchData"));
            }
              
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), MethodBase.GetCurrentMethod().Name.ToString() + " : Error Msg", true);
            }

            return dt;
        }
        /// <summary>
        /// Follows the same pattern for the CompanyList service, but the reply is a JSON string
        /// parsed into a table. LoadScreenData and SearchTxtBoxFormatDisplayGrid depend on that
        /// table's columns.
        /// </summary>
        private DataTable CompanyListWeb( int CloudUserId)
        {
            DataTable dt = new DataTable();
            WebApiHandler Api = new WebApiHandler("Horizon");
            try
            {

                dt = Util.JSONToDataTableWithJSONNet(Api.FetchService<string>("CompanyList", "CloudUserId=" + CloudUserId.ToString(), "FetchData"));
            }

            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), MethodBase.GetCurrentMethod().Name.ToString() + " : Error Msg", true);
            }

            return dt;
        }
        /// <summary>
        /// Fetches the StateList service with an empty query string. KeyPressHandlerDataGrid reads
        /// columns 0, 1 and 3 of the result. Errors are logged and give an empty table.
        /// </summary>
        private DataTable StateListWeb(int CloudUserId)
        {
            DataTable dt = new DataTable();
            WebApiHandler Api = new WebApiHandler("Horizon");
            try
            {

                dt = Util.JSONToDataTableWithJSONNet(Api.FetchService<string>("StateList", "", "FetchData"));
            }

            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), MethodBase.GetCurrentMethod().Name.ToString() + " : Error Msg", true);
            }

            return dt;
        }
        #endregion
    }
}
