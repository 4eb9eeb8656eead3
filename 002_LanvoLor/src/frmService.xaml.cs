/*
 * Maintains service master records in a WPF form: code, names, category, group and tax links, rate
 * and status flags. Lookup text boxes bound to a grid reload the shared DispGridData table when
 * they get focus and filter it on each key press. Enter in a grid copies the chosen row into its
 * field, and a pick of a whole service loads it through LoadScreenData and switches the button
 * caption to "Update". cmdSave_Click builds a ServiceMaster from the fields, picks SAVE, UPDATE or
 * DELETE from that caption and the Delete box, checks rights, saves, then ReFreshScreen clears the
 * form and fetches a fresh code.
 */
using DataStructs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmService.xaml
    /// </summary>
    public partial class frmService
    {
        /// <summary>
        /// One table is shared by DisplayGrid and SearchDataGrid; whichever bound field last got
        /// focus decides what it holds.
        /// </summary>
        DataTable DispGridData = new DataTable();
        WindowControlFlow WinCntrl = new WindowControlFlow();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();
        /// <summary>
        /// Reused for every save, so each field is reassigned on each click before it is passed on.
        /// </summary>
        private ServiceMaster SaveService = new ServiceMaster();
        /// <summary>
        /// Holds the rows of the record last loaded for editing; only LoadScreenData fills it.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();
        string LstName = "";
        /// <summary>
        /// Access level given at construction; each save click checks it against the action name
        /// before anything is written.
        /// </summary>
        string UserAccessLevel = "";
        public frmService(string UserAccessLevel)
        {
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
        }

        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            string ButName = "";
            // The caption doubles as the mode flag: ReFreshScreen sets it to "Save" and loading a
            // record sets it to "Update".
            ButName = cmdSave.Content.ToString();
            try
            {
                // With a blank name the click does nothing at all: no save, no message and no
                // reset.
                if (txtName.Text.Trim() != "")
                {
                    LstName = Util.Listname(txtName.Text.ToString());
                    
                    // The tags carry the ids picked through the lookups or loaded by
                    // LoadScreenData; Convert.ToInt32 turns a null tag into 0.
                    SaveService.ServiceId = Convert.ToInt32(txtCode.Tag);
                    SaveService.ServiceCode = txtCode.Text.Trim();
                    SaveService.ServiceName = txtName.Text.Trim();
                    SaveService.ShortName = txtShortName.Text.Trim();
                    SaveService.PrintName = txtPrintName.Text.Trim();
                    SaveService.ThirdPartyName = txtThrdPartyName.Text.Trim();
                    SaveService.ListName = Util.Listname(LstName.Trim());
                    SaveService.Discription = txtDiscription.Text.Trim();
                    SaveService.TaxConfId = Convert.ToInt32(txtCatName.Tag);
                    SaveService.ServiceGrpID = Convert.ToInt32(txtGrpName.Tag);
                    SaveService.ServiceCatId = Convert.ToInt32(txtCatName.Tag);
                    SaveService.TaxConfId= Convert.ToInt32(txtTaxConf.Tag);
                    // Non-numeric rate text throws a FormatException here, which the catch below
                    // logs, and the form is not reset.
                    SaveService.Rate = Convert.ToDouble(txtRate.Text);
                    SaveService.IsActive = WinCntrl.ChkBoxVal(chkIsActive);
                    SaveService.IsBlocked = WinCntrl.ChkBoxVal(chkIsLocked);
                    SaveService.IsRateInclTax = WinCntrl.ChkBoxVal(chkIsRateInclOfTax);
                    if (ButName == "Save")
                    {
                        SaveService.SaveMode = "SAVE";
                    }
                    else
                    {
                        SaveService.SaveMode = "UPDATE";
                    }

                    // A checked Delete box overrides either mode, and the rights check is then
                    // made for delete instead of the button caption.
                    if (chkDelete.IsChecked == true)
                    {
                        SaveService.SaveMode = "DELETE";
                        ButName = "Delete";
                    }

                    // The action name checked is "Save", "Update" or "Delete", matching the mode
                    // chosen above.
                    if (Util.ValidateRights(UserAccessLevel, ButName.ToString()))
                    {
                        Save.SaveService(SaveService);
                    }
                    else
                    {
                        MessageBox.Show("Insufficient Rights");
                    }
                    // Runs whether or not the rights check passed, so a refused save still clears
                    // the form.
                    ReFreshScreen();
                }
            }
            catch (Exception ex)
            {
                // Messages that start with "##" are shown to the user as they are; any other error
                // is only logged.
                if (ex.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(ex.Message.ToString());
                }
                else
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }
        /// <summary>
        /// For the main form's fields: Enter and Backspace move focus through WindowControlFlow,
        /// Down goes into DisplayGrid, and any other key re-filters the list behind a grid-bound
        /// field with no extra filter.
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
                    HTextBox txtInput = (HTextBox)sender;
                    if (txtInput.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(txtInput, DisplayGrid, DispGridData, "");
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
                if (sender is HTextBox)
                {
                    // Resetting the row count and clearing IsEmpty come first so the field starts
                    // each visit fresh; SelectAll lets typing replace the old text.
                    DisplayGrid.GridRowCount = 0;
                    HTextBox txtSender = (HTextBox)sender;
                    txtSender.IsEmpty = false;
                    txtSender.SelectAll();
                    if (txtSender.BoundToDataGrid == true)
                    {
                        // Clearing the old table before it is replaced also empties whichever grid
                        // is still showing its view.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = txtSender.GridDataName;
                        // The list is fetched anew on each focus, keyed by the field's
                        // GridDataName, so a field always sees current data.
                        DispGridData = GetData.GetInv_Name_Id_List(txtSender.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        // Filtering at once with the field's current text means the grid opens
                        // already narrowed to what the field holds.
                        WinCntrl.FilterDTableData(txtSender, DisplayGrid, DispGridData, "");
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
        /// Same key flow as KeyPressHandler but for SearchDataGrid, with the extra filter from
        /// GetFilterStr so the search follows the chosen item, category or group option.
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
                    // The cast assumes the sender is an HTextBox; any other sender throws and is
                    // logged.
                    WinCntrl.ControlBackKeyFlowHandler(sender, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, SearchDataGrid, DispGridData);
                }
                else if (sender is HTextBox)
                {
                    HTextBox txtInput = (HTextBox)sender;
                    if (txtInput.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(txtInput, SearchDataGrid, DispGridData, GetFilterStr(txtInput));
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
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox txtSender = (HTextBox)sender;
                    txtSender.IsEmpty = false;
                    txtSender.SelectAll();
                    if (txtSender.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = txtSender.GridDataName;
                        // The search list comes from a different source than the lookup lists, and
                        // is laid out by SearchTxtBoxFormatDisplayGrid instead of
                        // FormatDisplayGrid.
                        DispGridData = GetData.GetItemSearchList(txtSender.GridDataName);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData(txtSender, SearchDataGrid, DispGridData, GetFilterStr(txtSender));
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
        /// Leaves columns 0, 2 and 3 visible at 200 wide and hides columns 1 and 4 to 8; a list
        /// with fewer than nine columns throws, is logged, and the remaining columns keep their
        /// defaults.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility= System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[2].Width = 200;
                SearchDataGrid.Columns[3].Width = 200;
                SearchDataGrid.Columns[4].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[5].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[6].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[7].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[8].Visibility = System.Windows.Visibility.Hidden;
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        public void ReFreshScreen()
        {
            try
            {
                // Walks MainGrid's child controls and returns every one to its default value.
                GetChildControlsList GetChiledControls = new GetChildControlsList();
                List<object> ChildControlList;
                ChildControlList = GetChiledControls.GetChildren(MainGrid, 5);
                foreach (object obj in ChildControlList)
                {
                    WinCntrl.ApplyDefaults(obj);
                }
                // A new code is fetched on each reset, and the caption goes back to "Save", so the
                // next click inserts.
                txtCode.Text = GetData.GetMast_NewId("Service");
                cmdSave.Content = "Save";
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Enter fills the chosen row into its field; only a pick in the screen's own (IsPrimaryData)
        /// field loads that record and switches the button to "Update". Backspace sends focus
        /// back to the field that opened the grid.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                // Finds the text box inside AddDataGrid whose lookup the grid is showing, so the
                // pick goes back to the field that opened it.
                HTextBox txtSender = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    int SelectedId = 0;
                    // Marking the key handled keeps the grid from acting on Enter itself.
                    e.Handled = true;
                    SelectedId = WinCntrl.DataGridEnterKeyFlowHandler(txtSender, DisplayGrid);
                    // An id of 0 means no row was taken; a pick in a lookup field such as category
                    // only fills that field and its tag.
                    if (SelectedId != 0 && txtSender.IsPrimaryData)
                    {
                        LoadScreenData(Convert.ToInt32(SelectedId), DisplayGrid.GridContentName);
                        cmdSave.Content = "Update";
                        // Clearing the content name ends the lookup so a later key in the grid is
                        // not tied to this field.
                        DisplayGrid.GridContentName = string.Empty;
                        txtSender.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    txtSender.Focus();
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
                // The search grid is always fed by txtSearch, so Backspace returns focus there.
                HTextBox txtSender = txtSearch;
                if (e.Key == Key.Return)
                {
                    int SelectedId = 0;
                    e.Handled = true;
                    // Set before the flow handler so it reads the row as a service, whatever list
                    // was last loaded.
                    SearchDataGrid.GridContentName = "Service";
                    SelectedId = WinCntrl.DataGridEnterKeyFlowHandler(txtSender, SearchDataGrid);
                    // Unlike the add grid, any non-zero pick here loads the full record, with no
                    // IsPrimaryData check.
                    if (SelectedId != 0)
                    {
                        LoadScreenData(Convert.ToInt32(SelectedId), "Service");
                        cmdSave.Content = "Update";
                        SearchDataGrid.GridContentName = string.Empty;
                        AddData.Focus();
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    txtSender.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Fills every field from the service record with the given id, and stores that id in
        /// txtCode.Tag, which cmdSave_Click reads back as the id to update or delete.
        /// </summary>
        private void LoadScreenData(int Id, string GridContent)
        {
            try
            {
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1, 24, 1);
                // If no row comes back, the fields and txtCode.Tag keep their earlier values; if
                // more than one does, the last row wins.
                foreach(DataRow dr in MastDataViewEdit.Rows)
                {
                    txtCode.Tag = Convert.ToInt32(dr["ServiceId"].ToString());
                    txtCode.Text = dr["ServiceCode"].ToString().Trim();
                    txtName.Text = dr["ServiceName"].ToString().Trim();
                    txtShortName.Text = dr["ShortName"].ToString().Trim();
                    txtPrintName.Text = dr["PrintName"].ToString().Trim();
                    txtThrdPartyName.Text = dr["ThirdPartyName"].ToString().Trim();
                    LstName = dr["ListName"].ToString().Trim();
                    txtDiscription.Text = dr["Discription"].ToString().Trim();
                    txtCatName.Text = dr["ServiceCatName"].ToString().Trim();
                    // The tags keep the linked ids, which cmdSave_Click writes back; only the
                    // names are shown in the text.
                    txtCatName.Tag = Convert.ToInt32(dr["ServiceCatId"].ToString());
                    txtGrpName.Text = dr["ServiceGrpName"].ToString().Trim();
                    txtGrpName.Tag = Convert.ToInt32(dr["ServiceGrpID"].ToString());
                    txtTaxConf.Text= dr["TaxConfName"].ToString().Trim();
                    txtTaxConf.Tag= Convert.ToInt32(dr["TaxConfId"].ToString());
                    txtRate.Text= dr["Rate"].ToString().Trim();
                    // Convert.ToBoolean accepts "True" or "False" in any case; other text, or an
                    // empty id column above, throws and is logged, leaving the fields that were
                    // already set.
                    chkIsActive.IsChecked = Convert.ToBoolean(dr["IsActive"].ToString());
                    chkIsLocked.IsChecked = Convert.ToBoolean(dr["IsBlocked"].ToString());
                    chkIsRateInclOfTax.IsChecked = Convert.ToBoolean(dr["IsRateInclTax"].ToString());
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            // Also resets the caption to "Save", so a record loaded for editing is let go.
            ReFreshScreen();
            txtCode.Focus();
        }

        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            // The same reset runs on first load, giving the form a fresh code before the user
            // types.
            ReFreshScreen();
            txtCode.Focus();
        }

        /// <summary>
        /// Builds the extra filter for the search grid from the radio option that is checked; with
        /// none checked it returns an empty string.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            string tmpFltrStr = "";
            // Single quotes are doubled so typed text stays inside the quoted literal; for example
            // Kid's becomes Kid''s.
            string SafeText = (Input.Text ?? "").Replace("'", "''");
            string SafeListName = (Util.Listname(Input.Text) ?? "").Replace("'", "''");
            if (optItemWise.IsChecked==true)
            {
                // Matches the list-name form of the input anywhere in the name, or the raw input
                // at the start of the code; typing "Hair" gives ServiceListName like '%…%' Or
                // ServiceCode Like 'Hair%'.
                tmpFltrStr = "ServiceListName like '%" + SafeListName + "%' Or ServiceCode Like '" + SafeText + "%'";
            }
            else if (optCatWise.IsChecked==true)
            {
                // Same pattern against the category list name and category code.
                tmpFltrStr = "ServiceCatListName like '%" + SafeListName + "%' Or ServiceCatCode Like '" + SafeText + "%'";
            }
            else if (optGrpWise.IsChecked==true)
            {
                // Same pattern against the group list name and group code.
                tmpFltrStr = "ServiceGroupListName like '%" + SafeListName + "%' Or ServiceGrpCode Like '" + SafeText + "%'";
            }
            return tmpFltrStr;
        }
    }
}
