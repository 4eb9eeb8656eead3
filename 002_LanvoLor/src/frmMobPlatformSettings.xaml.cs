/*
 * Edits mobile order profiles. The user fills in the profile fields, and the save button copies
 * them into one shared SaveMobileOrderProfile object that goes to SaveData with a mode of SAVE,
 * UPDATE or DELETE, but only after a rights check. Text boxes bound to a grid load a name and id
 * list into DispGridData when they get focus, and typing filters that list. Enter on DisplayGrid
 * or SearchDataGrid picks an id, LoadScreenData fills the fields from that record, and the button
 * caption turns to Update. ReFreshScreen resets the controls under MainGrid, fetches a new id and
 * sets the caption back to Save. It runs on load, on clear and after each save attempt.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmMobPlatformSettings.xaml
    /// </summary>
    public partial class frmMobPlatformSettings : HWindow
    {
        /// <summary>
        /// The access level given here is what cmdSave_Click passes to ValidateRights on every
        /// save.
        /// </summary>
        public frmMobPlatformSettings(string UserAccessLevel)
        {
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
        }

        #region VarDeclaration

        /// <summary>
        /// One profile object is reused for every save, and each save overwrites its fields from
        /// the text boxes before it is sent.
        /// </summary>
        private DataStructs.SaveMobileOrderProfile SaveMobProfile = new DataStructs.SaveMobileOrderProfile();
        /// <summary>
        /// Holds the lookup list for whichever grid is active. The display grid and the search grid
        /// both read from it, and focusing another bound box replaces it.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Holds the record that LoadScreenData fetched.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();
        private WindowControlFlow WinCntrl = new WindowControlFlow();
        private HUtil Util = new HUtil();
        private FetchData GetData = new FetchData();
        private SaveData Save = new SaveData();

        string LstName = "";
        private string UserAccessLevel = "";
        #endregion VarDeclaration

        /// <summary>
        /// A blank profile name does nothing. Otherwise the fields are copied, a mode is chosen,
        /// rights are checked, and the screen is reset whether or not the save ran.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            string ButtonTxt = "";
            ButtonTxt = cmdSave.Content.ToString();

            try
            {
                if (txtProfileName.Text.Trim() != "")
                {
                    LstName = Util.Listname(txtProfileName.Text.ToString());

                    // txtId.Tag carries the id of a loaded record, set by LoadScreenData.
                    // Convert.ToInt32 turns a null tag into 0.
                    SaveMobProfile.Id = Convert.ToInt32(txtId.Tag);
                    SaveMobProfile.ProfileName = txtProfileName.Text.Trim();
                    SaveMobProfile.Licensekey = txtLicensekey.Text.Trim();
                    SaveMobProfile.CustomerIdentification = txtCustomerIdentification.Text.Trim();
                    SaveMobProfile.WebServiceUrl= txtWebServiceUrl.Text.Trim();
                    SaveMobProfile.DistributionName = txtDistributionName.Text.Trim();
                    SaveMobProfile.LoginName = txtLoginName.Text.Trim();
                    SaveMobProfile.LoginPassword = txtLoginPassword.Text.Trim();
                    // LastSyncDate is not entered on screen; it is set to the company's books-from
                    // date.
                    SaveMobProfile.LastSyncDate = HorizonMainClass.CompanyInfo.BooksFromDate;

                    // The caption Save means a new record and any other caption means an update,
                    // but a ticked delete box overrides both. For example, an Update caption with
                    // the box ticked gives DELETE.
                    if (ButtonTxt == "Save") SaveMobProfile.SaveMode = "SAVE";
                    else SaveMobProfile.SaveMode = "UPDATE";
                    if (chkDelete.IsChecked == true) SaveMobProfile.SaveMode = "DELETE";

                    // Rights are checked against the button caption ("Save" or "Update"), or
                    // against "Delete" when the delete box is ticked. A delete is therefore
                    // allowed or refused by the delete rights only.
                    if (Util.ValidateRights(UserAccessLevel, chkDelete.IsChecked == true ? "Delete" : ButtonTxt.ToString()))
                    {
                        Save.SaveMobProfileSettings(SaveMobProfile);
                    }
                    else MessageBox.Show("Insufficient Rights");

                    // This runs after a refused save too, so the entered values are cleared either
                    // way.
                    ReFreshScreen();
                }


            }
            catch (Exception ex)
            {
                // Messages that start with ## are shown to the user as they are; all others go to
                // the error log with the class and method name.
                if (ex.Message.ToString().Substring(0, 2) == "##")
                    MessageBox.Show(ex.Message.ToString());
                else Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);

            }
        }

        /// <summary>
        /// Keys typed in the entry boxes. Enter, Backspace and Down are handed to WindowControlFlow
        /// together with DisplayGrid. Any other key in a grid-bound box refilters DispGridData with
        /// no extra filter.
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
                    HTextBox txtSender = (HTextBox)sender;
                    if (txtSender.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(txtSender, DisplayGrid, DispGridData, "");
                    }
                }
            }
            #region Exception
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);

            }
            #endregion
        }

        /// <summary>
        /// On focus the box text is fully selected. If the box is bound to a grid, its list is
        /// reloaded and shown, formatted and filtered in DisplayGrid; otherwise the current list is
        /// emptied.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {

                    // Sets the display grid's GridRowCount to 0 before anything else.
                    this.DisplayGrid.GridRowCount = 0;
                    HTextBox txtsender = (HTextBox)sender;
                    txtsender.IsEmpty = false;
                    txtsender.SelectAll();
                    if (txtsender.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();

                        // GridContentName records which list the grid holds.
                        // KeyPressHandlerDataGrid uses it to find the source box and to load the
                        // chosen record.
                        this.DisplayGrid.GridContentName = txtsender.GridDataName;

                        // DispGridData now refers to a new table, so the grid is rebound to its
                        // default view to show the new rows.
                        DispGridData = GetData.GetInv_Name_Id_List(txtsender.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;

                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(txtsender, DisplayGrid, DispGridData, "");



                    }
                    else
                    {
                        DispGridData.Clear();


                    }
                }
            }
            #region Exception
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);

            }
            #endregion
        }

        /// <summary>
        /// Works like KeyPressHandler but for the search box and SearchDataGrid. GetFilterStr adds
        /// the customer-wise condition to each Backspace and filter call when that option is
        /// ticked.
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
                    HTextBox txtSender = (HTextBox)sender;
                    if (txtSender.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(txtSender, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                    }
                }
            }
            #region Exception
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);

            }
            #endregion
        }

        /// <summary>
        /// Works like GotFocusHandler, but the list comes from GetItemSearchList and is laid out by
        /// SearchTxtBoxFormatDisplayGrid rather than FormatDisplayGrid.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {

                    this.SearchDataGrid.GridRowCount = 0;
                    HTextBox txtsender = (HTextBox)sender;
                    txtsender.IsEmpty = false;
                    txtsender.SelectAll();
                    if (txtsender.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();

                        this.SearchDataGrid.GridContentName = txtsender.GridDataName;

                        // Reloading on every focus means the search list reflects records saved
                        // since the last search.
                        DispGridData = GetData.GetItemSearchList(txtsender.GridDataName);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;

                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData(txtsender, SearchDataGrid, DispGridData, GetFilterStr(txtsender));



                    }
                    else
                    {
                        DispGridData.Clear();


                    }
                }
            }
            #region Exception
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);

            }
            #endregion
        }
        /// <summary>
        /// Shows only the first column, 200 wide, and hides the next three. A list with fewer than
        /// four columns raises an index error, which is logged.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[2].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[3].Visibility = Visibility.Collapsed;
            }
            #region Exception
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);

            }
            #endregion
        }

        /// <summary>
        /// Every control found by GetChildren under MainGrid, with 5 passed in, gets its defaults
        /// applied. A new id from MobProfileSettings then goes into txtId, and the caption returns
        /// to Save, so the next click runs in SAVE mode unless delete is ticked.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList ChildControl = new GetChildControlsList();
                ;
                foreach (Object child in ChildControl.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(child);
                }

                txtId.Text = GetData.GetMast_NewId("MobProfileSettings");
                cmdSave.Content = "Save";
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);

            }
        }

        /// <summary>
        /// Keys on a DisplayGrid row. Enter reads the chosen id from WindowControlFlow, and a
        /// nonzero id loads that record, switches the caption to Update, clears GridContentName and
        /// moves focus past the source box. Backspace sets IsEnterKeyPressed on the grid and
        /// returns focus to the source box.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                // The source box is looked up in AddDataGrid by the list name the grid currently
                // holds. The lookup runs before the key is checked, so it happens on every key.
                HTextBox txtTemp = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    int id = 0;
                    // Marking the key handled keeps Enter and Backspace from also being processed
                    // by the grid itself.
                    e.Handled = true;
                    id = WinCntrl.DataGridEnterKeyFlowHandler(txtTemp, DisplayGrid);
                    if (id != 0)
                    {
                        LoadScreenData(Convert.ToInt32(id), DisplayGrid.GridContentName);

                        cmdSave.Content = "Update";

                        DisplayGrid.GridContentName = string.Empty;
                        txtTemp.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    txtTemp.Focus();
                }
            }
            #region Exception
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);

            }
            #endregion
        }

        /// <summary>
        /// Same flow for the search grid, except that the source box is always txtSearch. The list
        /// name is fixed to MobileOrderProfile before the id is read, and after a load focus goes
        /// to AddData.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox txtTemp = txtSearch;
                if (e.Key == Key.Return)
                {
                    int id = 0;
                    e.Handled = true;
                    // The name is set just before the id is read and cleared after a load, so it
                    // only holds a value during this step.
                    SearchDataGrid.GridContentName = "MobileOrderProfile";
                    id = WinCntrl.DataGridEnterKeyFlowHandler(txtTemp, SearchDataGrid);
                    if (id != 0)
                    {
                        LoadScreenData(Convert.ToInt32(id), "MobileOrderProfile");

                        cmdSave.Content = "Update";

                        SearchDataGrid.GridContentName = string.Empty;
                        AddData.Focus();
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    txtTemp.Focus();
                }
            }
            #region Exception
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);

            }
            #endregion
        }

        /// <summary>
        /// Fills the entry fields from the record with this id in the named list. If several rows
        /// come back, the last row's values stay on screen; with no rows the fields keep whatever
        /// they held.
        /// </summary>
        private void LoadScreenData(int Id, string GridContent)
        {
            try
            {
                // The old table is emptied and then replaced by the fetched one.
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1, 24, 1);

                foreach (DataRow rowdata in MastDataViewEdit.Rows)
                {
                    // The id goes into the Tag as well as the Text, because cmdSave_Click reads
                    // the id to save from the Tag, and a nonzero Tag marks the record as loaded.
                    txtId.Tag = Convert.ToInt32(rowdata["Id"].ToString());
                    txtId.Text = rowdata["Id"].ToString().Trim();
                    txtProfileName.Text = rowdata["ProfileName"].ToString().Trim();
                    txtLicensekey.Text = rowdata["Licensekey"].ToString().Trim();
                    txtCustomerIdentification.Text = rowdata["CustomerIdentification"].ToString().Trim();
                    txtWebServiceUrl.Text = rowdata["WebServiceUrl"].ToString().Trim();
                    txtDistributionName.Text = rowdata["DistributionName"].ToString().Trim();
                    txtLoginName.Text = rowdata["LoginName"].ToString().Trim();
                    // The password is read and shown as plain text in a text box, like the other
                    // fields.
                    txtLoginPassword.Text = rowdata["LoginPassword"].ToString().Trim();
                }
            }
            #region Exception
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            #endregion
        }

        /// <summary>
        /// Clears the form and puts the cursor in the profile name box, ready for a new profile.
        /// </summary>
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            txtProfileName.Focus();
        }

        /// <summary>
        /// The window opens in the same state as after Clear, with a fresh id and a Save caption.
        /// </summary>
        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            txtProfileName.Focus();
        }

        /// <summary>
        /// Builds an extra row filter only when the customer-wise option is ticked; otherwise it
        /// returns an empty string. Apostrophes are doubled so that the typed value stays inside
        /// the quoted filter literal. For example, ab'c gives Code Like 'ab''c%' joined by Or to a
        /// ListName match on Util.Listname of the same text.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            //optCustomerWise
            String str = "";

            if (optCustomerWise.IsChecked == true) 
                str = "ListName like '%" + Util.Listname(Input.Text).Replace("'", "''") + "%' Or Code Like '" + Input.Text.Replace("'", "''") + "%'";

            return str;
        }



    }
}
