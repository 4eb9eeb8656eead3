/*
 * Edits service group master records in a WPF window. Grid-bound text boxes load a lookup list
 * into DisplayGrid or a search list into SearchDataGrid when focused, filter it as keys are
 * pressed, and load the picked record into the code, name and parent fields. The two grids share
 * DispGridData, which each focus handler replaces with the list for the box just focused. The
 * caption of cmdSave ("Save" after ReFreshScreen, "Update" after a load) selects SAVE or UPDATE,
 * and the Delete box turns either into DELETE. Every save attempt ends with a screen reset and a
 * newly fetched code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Data;
using System.Windows.Input;
using System.Reflection;
using MahApps.Metro.Controls;
using DataStructs;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmServiceGroup.xaml
    /// </summary>
    public partial class frmServiceGroup : HWindow
    {
        // Global Variable Declaration

        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Holds the rows of the record most recently fetched by LoadScreenData.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();
        /// <summary>
        /// A single struct refilled from the screen on each save and handed to
        /// SaveObjectsWithParent.
        /// </summary>
        DataStructs.EntityWithParentStruct SaveServiceGrp;

        WindowControlFlow WinCntrl = new WindowControlFlow();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();

        /// <summary>
        /// Holds the name in the form returned by Util.Listname, sent as ListName on save.
        /// </summary>
        private string LstName = "";
        /// <summary>
        /// Supplied by the caller and consulted only by the rights check in cmdSave_Click.
        /// </summary>
        private string UserAccessLevel = "";

       
        
        // Constructor Function
        public frmServiceGroup(string UserAccessLevel)
        {
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
        }

       
        // Event Handling Function 

        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            // The caption doubles as the right to validate: "Save" or "Update", or "Delete" once
            // the Delete box is ticked.
            string CmdText = "";
            CmdText = cmdSave.Content.ToString();

            {

                try
                {
                    // With a blank name nothing is saved and the screen is not reset.
                    if (txtName.Text.Trim() != "")
                    {
                        LstName = Util.Listname(txtName.Text.ToString());

                        // The Ids are read from the Tags filled by LoadScreenData; a null Tag
                        // converts to 0.
                        SaveServiceGrp.Id = Convert.ToInt32(txtCode.Tag);
                        SaveServiceGrp.Code = txtCode.Text.Trim();
                        SaveServiceGrp.Name = txtName.Text.Trim();
                        SaveServiceGrp.ParentId = Convert.ToInt32(txtParentName.Tag);
                        SaveServiceGrp.ParentName = txtParentName.Text.Trim();
                        SaveServiceGrp.ListName = LstName.Trim();
                        SaveServiceGrp.TableName = "SERVICEGROUP";

                        // Only the exact caption "Save" yields SAVE; anything else yields UPDATE.
                        if (CmdText == "Save")
                        { 
                            SaveServiceGrp.SaveMode = "SAVE";
                        }
                        else
                        {
                            SaveServiceGrp.SaveMode = "UPDATE";
                        }


                        // A ticked Delete box replaces either mode. For example, caption "Save"
                        // with the box ticked sends DELETE and checks the Delete right.
                        if (chkDelete.IsChecked == true)
                        {
                            SaveServiceGrp.SaveMode = "DELETE";
                            CmdText = "Delete";
                        }

                    // Rights are checked against the button caption, or against "Delete" when
                    // the Delete box is ticked.
                    if (Util.ValidateRights(UserAccessLevel, CmdText.ToString()))
                    {
                        Save.SaveObjectsWithParent(SaveServiceGrp);
                    }
                    else
                    {
                        MessageBox.Show("Insufficient Rights");
                    }
                    // Reached whether or not the rights check passed, so a refused save also
                    // clears the form.
                    ReFreshScreen();
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions whose message begins with "##" are shown in a message box; the
                    // rest are logged with the class and method name.
                    if (ex.Message.ToString().Substring(0, 2) == "##")
                    {
                        System.Windows.MessageBox.Show(ex.Message.ToString());
                    }
                    else
                    {
                        Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                    }
                }
            }
        }
        private void KeyPressHandler(object sender, System.Windows.Input.KeyEventArgs e)  
        {
            try
            {
                // The three navigation keys go to WinCntrl with DisplayGrid; other keys on a
                // grid-bound box re-filter DispGridData with no extra filter.
                if (e.Key == System.Windows.Input.Key.Return)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                }
                else if (e.Key == System.Windows.Input.Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData, "");
                }
                else if (e.Key == System.Windows.Input.Key.Down)// Down Arrow
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else if (sender is HTextBox)//TextBox
                {
                    HTextBox txtBx = (HTextBox)sender;
                    if (txtBx.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(txtBx, DisplayGrid, DispGridData, "");
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            
        }
        private void GotFocusHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)  //TextBox
                {
                    DisplayGrid.GridRowCount = 0; // In order to avoid Toggle selection while moving to textboxes
                    HTextBox txtBx = (HTextBox)sender;
                    // Selecting all the text lets the user type over the current value.
                    txtBx.IsEmpty = false;
                    txtBx.SelectAll();
                    if (txtBx.BoundToDataGrid == true)
                    {
                        // Clearing the previous table empties any grid still bound to its
                        // DefaultView before the new list takes its place.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = txtBx.GridDataName;
                        // GridDataName picks the list and is stored on DisplayGrid, so
                        // KeyPressHandlerDataGrid can later find this box again.
                        DispGridData = GetData.GetInv_Name_Id_List(txtBx.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        // The initial filter makes the list match the box's existing text.
                        WinCntrl.FilterDTableData(txtBx, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        // Unbound boxes clear the shared table so the grid shows no leftover rows.
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void SearChTexBoxKeyPressHandler(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Mirrors KeyPressHandler against SearchDataGrid, passing GetFilterStr so the
                // name-or-code condition applies when optCustomerWise is checked.
                if (e.Key == System.Windows.Input.Key.Return)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, SearchDataGrid);
                }
                else if (e.Key == System.Windows.Input.Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                }

                else if (e.Key == System.Windows.Input.Key.Down)// Down Arrow
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, SearchDataGrid, DispGridData);
                }
                else if (sender is HTextBox)//TextBox
                {
                    HTextBox txtBx = (HTextBox)sender;
                    if (txtBx.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(txtBx, SearchDataGrid, DispGridData, GetFilterStr(txtBx));
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

        }
        private void SearchTxtBoxGotFocusHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)  //TextBox
                {
                    SearchDataGrid.GridRowCount = 0; // In order to avoid Toggle selection while moving to textboxes
                    HTextBox txtBx = (HTextBox)sender;
                    txtBx.IsEmpty = false;
                    txtBx.SelectAll();
                    if (txtBx.BoundToDataGrid == true)
                    {
                        // Same steps as GotFocusHandler, but with the search list from
                        // GetItemSearchList and the search-grid layout.
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = txtBx.GridDataName;
                        DispGridData = GetData.GetItemSearchList(txtBx.GridDataName);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        SearchTxtBoxFormatDisplayGrid();
                        // Applying the filter straight away reflects the current search text and
                        // option.
                        WinCntrl.FilterDTableData(txtBx, SearchDataGrid, DispGridData, GetFilterStr(txtBx));
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                // Columns are set by position, so the search list's column order matters. Too few
                // columns throws, and the exception is caught and logged.
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility = System.Windows.Visibility.Collapsed; // Id
                SearchDataGrid.Columns[2].Visibility = System.Windows.Visibility.Collapsed; // Code
                SearchDataGrid.Columns[3].Visibility = System.Windows.Visibility.Collapsed; // Total Records 
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        // User Defined Function

        public void ReFreshScreen()
        {
            // Every control that GetChildren returns from MainGrid is reset to its default, then
            // the next code is fetched and the caption set back to "Save".
            try
            {
                GetChildControlsList getList = new GetChildControlsList();
                foreach (object obj in getList.GetChildren(MainGrid, 5)) // Clear all controls
                {
                    WinCntrl.ApplyDefaults(obj);
                }
                // The code is set after the reset loop so the defaults do not overwrite it;
                // "ServiceGroup" names the master whose next code is fetched.
                txtCode.Text = GetData.GetMast_NewId("ServiceGroup");
                cmdSave.Content = "Save";
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

        }
        private void KeyPressHandlerDataGrid(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // The source box is looked up in AddDataGrid using the GridContentName that the
                // focus handler stored on DisplayGrid.
                HTextBox sourceTextBox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);

                if (e.Key == System.Windows.Input.Key.Return)
                {
                    Int32 SelectedRecordId = 0;
                    // Handling the key keeps Enter from also being processed by the grid.
                    e.Handled = true;
                    SelectedRecordId = WinCntrl.DataGridEnterKeyFlowHandler(sourceTextBox, DisplayGrid);

                    // A record is loaded only for a nonzero Id chosen from a box marked
                    // IsPrimaryData; otherwise the grid's Enter handler alone acts.
                    if (SelectedRecordId != 0 && sourceTextBox.IsPrimaryData)
                    {
                        // Load Data
                        LoadScreenData(Convert.ToInt32(SelectedRecordId), DisplayGrid.GridContentName);
                        // After the load the caption reads "Update", so the next save updates this
                        // Id; GridContentName is cleared to end the lookup.
                        cmdSave.Content = "Update";
                        DisplayGrid.GridContentName = string.Empty;
                        sourceTextBox.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
                    }
                }

                else if (e.Key == System.Windows.Input.Key.Back)
                {
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    sourceTextBox.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void KeyPressHandlerSearchDataGrid(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // The search grid always reports back to txtSearch. GridContentName is set to
                // "ServiceGroupP" before the Enter handler runs, matching the name LoadScreenData
                // uses.
                HTextBox sourceTextBox = txtSearch;

                if (e.Key == System.Windows.Input.Key.Return)
                {
                    Int32 SelectedRecordId = 0;
                    e.Handled = true;
                    SearchDataGrid.GridContentName = "ServiceGroupP";
                    SelectedRecordId = WinCntrl.DataGridEnterKeyFlowHandler(sourceTextBox, SearchDataGrid);

                    // Any nonzero Id loads the record here, with no primary-data check, and focus
                    // then jumps to AddData.
                    if (SelectedRecordId != 0)
                    {
                        // Load Data
                        LoadScreenData(Convert.ToInt32(SelectedRecordId), "ServiceGroupP");
                        cmdSave.Content = "Update";
                        SearchDataGrid.GridContentName = string.Empty;
                        AddData.Focus();

                    }
                }

                else if (e.Key == System.Windows.Input.Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    sourceTextBox.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        private void LoadScreenData(System.Int32 Id, string GridContent)
        {
            try
            {
                // Drops the previous record and fetches the one named by GridContent and Id.
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1,24,1);
                // Each row overwrites the fields, so the last row wins and an empty result leaves
                // the screen as it was. For example, Id 12 with Pid 5 sets txtCode.Tag to 12 and
                // txtParentName.Tag to 5, which cmdSave_Click sends as Id and ParentId.
                foreach (DataRow dr in MastDataViewEdit.Rows)
                {
                    txtCode.Tag = Convert.ToInt32(dr["Id"].ToString());
                    txtCode.Text = dr["Code"].ToString().Trim();
                    txtName.Text = dr["Name"].ToString().Trim();
                    txtParentName.Tag = Convert.ToInt32(dr["Pid"].ToString());
                    txtParentName.Text = dr["ParentName"].ToString().Trim();
                    
                    LstName = dr["ListName"].ToString().Trim();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

        }
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            // Clear starts a fresh entry with the next code and focuses the code box.
            ReFreshScreen();
            txtCode.Focus();
        }

        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            // Load Grid With Data

            ReFreshScreen();
            // The window opens with a fresh code already filled and focus in txtCode.
            txtCode.Focus();

        }
        private string GetFilterStr(HTextBox Input)
        {
            // The filter stays empty unless optCustomerWise is checked.
            System.String FilterStr = "";

            if (optCustomerWise.IsChecked == true)
            {
                // Matches the Listname form of the text anywhere in ListName, or the raw text at
                // the start of Code. Quotes are doubled, so the input X'Y produces Code Like
                // 'X''Y%'.
                FilterStr = "ListName like '%" + Util.Listname(Input.Text).Replace("'", "''") + "%' Or Code Like '" + Input.Text.Replace("'", "''") + "%'";
            }
            return FilterStr;
        }
    }
}
