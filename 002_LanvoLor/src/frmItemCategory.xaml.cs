/*
 * Runs a keyboard-driven entry screen for item categories, where each category also carries a
 * parent picked from a lookup. Grid-bound boxes load the shared DispGridData table from FetchData
 * when focused, and filter it on each key. Choosing a row either loads a category for editing or,
 * for a box that is not primary data, only fills that box. cmdSave_Click fills an
 * EntityWithParentStruct with the name, code and parent Id/name, decides SAVE, UPDATE or DELETE,
 * checks rights and hands it to SaveData. Unless an exception is thrown, any save with a non-empty
 * name ends in ReFreshScreen.
 */
using DataStructs;

using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmItemCategory.xaml
    /// </summary>
    public partial class frmItemCategory : HWindow
    {

        // Defining the control Data Structures 
        private DataStructs.EntityWithParentStruct SaveItemCat = new DataStructs.EntityWithParentStruct();
        /// <summary>
        /// One table serves both lookup grids. The focus handlers replace it and the key handlers
        /// filter it, so DisplayGrid and SearchDataGrid never hold separate data.
        /// </summary>
        private DataTable DispGridData = new DataTable();
        /// <summary>
        /// Rows fetched by LoadScreenData for the category being edited.
        /// </summary>
        private DataTable MastDataViewEdit = new DataTable();
        private WindowControlFlow WinCntrl = new WindowControlFlow();
        private HUtil Util = new HUtil();
        //Db Operation Objects 
        private FetchData GetData = new FetchData();
        private SaveData Save = new SaveData();
        /// <summary>
        /// List-form name, set from Util.Listname on save and from the ListName column on load.
        /// </summary>
        string LstName = "";
        //Security Access String
        private string UserAccessLevel = "";

        /// <summary>
        /// The access level is stored and checked by Util.ValidateRights whenever a save is
        /// attempted.
        /// </summary>
        public frmItemCategory(string UserAccessLevel)
        {
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
        }

        // Control Button Events
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            string SaveOperation = "";
            // The button caption is the mode flag: "Save" for a new category, anything else (set
            // to "Update" once a record is loaded) for an edit. The same caption is passed to the
            // rights check unless Delete is ticked.
            SaveOperation = cmdSave.Content.ToString();
            try
            {
                // A blank name skips the whole save, including the screen reset.
                if (txtName.Text.Trim() != "")
                {
                    LstName = Util.Listname(txtName.Text.ToString());
                    // The Tag holds the Id of a loaded category. A null Tag converts to 0.
                    SaveItemCat.Id = System.Convert.ToInt32(txtCode.Tag);
                    SaveItemCat.Code = txtCode.Text.Trim();
                    SaveItemCat.Name = txtName.Text.Trim();
                    // The parent's Id is read from txtParentName.Tag, which LoadScreenData sets
                    // from the Pid column. A null Tag converts to 0.
                    SaveItemCat.ParentId = System.Convert.ToInt32(txtParentName.Tag);
                    SaveItemCat.ParentName = txtParentName.Text.Trim();
                    SaveItemCat.ListName = LstName.Trim();
                    SaveItemCat.TableName = "ITEMCATEGORY";
                    // Only the exact caption "Save" yields SAVE; "Update" or any other caption
                    // gives UPDATE.
                    if (SaveOperation  == "Save")
                    {
                        SaveItemCat.SaveMode = "SAVE";
                    }
                    else
                    {
                        SaveItemCat.SaveMode = "UPDATE";
                    }
                    // A ticked, enabled Delete box overrides the Save/Update choice made above.
                    if (chkDelete.IsChecked == true && chkDelete.IsEnabled)
                    {
                        SaveItemCat.SaveMode = "DELETE";
                        SaveOperation = "Delete";
                    }

                    // Rights are checked against the final operation, so a delete needs Delete
                    // rights.
                    if (Util.ValidateRights(UserAccessLevel, SaveOperation.ToString()) == true)
                    {
                        Save.SaveObjectsWithParent(SaveItemCat);
                    }
                    else
                    {
                        // Refused operations still reach ReFreshScreen below, so the typed values
                        // are lost.
                        MessageBox.Show("Insufficient Rights");
                    }
                    // Sets the fields back to their defaults, fetches a new code and restores the
                    // "Save" caption.
                    ReFreshScreen();

                }
            }
            catch (Exception ex)
            {
                // Exceptions whose message starts with "##" are shown to the user. All others are
                // logged through ErrLogger.
                if (ex.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(ex.Message.ToString());
                }
                else
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }

        // Control Events
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter, Backspace and Down are passed to the WindowControlFlow helpers for
                // DisplayGrid. Any other key in a grid-bound HTextBox re-filters DispGridData with
                // an empty extra filter.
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
                    HTextBox textBox = (HTextBox)sender;
                    if (textBox.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(textBox, DisplayGrid, DispGridData, "");
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // A grid-bound box, such as the parent field, reloads the shared table from the
                // list named by its GridDataName and binds it to DisplayGrid. Other HTextBoxes
                // only empty the table.
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;
                    HTextBox textBox = (HTextBox)sender;
                    textBox.IsEmpty = false;
                    textBox.SelectAll();
                    if (textBox.BoundToDataGrid == true)
                    {
                        // The previous table is emptied before being replaced, so a grid still
                        // bound to its view drops the stale rows.
                        DispGridData.Clear();

                        DisplayGrid.GridContentName = textBox.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(textBox.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        // Layout and filtering run right after binding, so the grid already
                        // matches the box's current text.
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(textBox, DisplayGrid, DispGridData, "");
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
        private void SearChTexBoxKeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                // Routes keys like KeyPressHandler, but targets SearchDataGrid and adds
                // GetFilterStr's list-name-or-code expression.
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
                    HTextBox textBox = (HTextBox)sender;
                    if (textBox.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(textBox, SearchDataGrid, DispGridData, GetFilterStr(textBox));
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // Like GotFocusHandler, but fills SearchDataGrid from GetItemSearchList and
                // formats it with the local layout method.
                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox textBox = (HTextBox)sender;
                    textBox.IsEmpty = false;
                    textBox.SelectAll();
                    if (textBox.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();

                        SearchDataGrid.GridContentName = textBox.GridDataName;
                        DispGridData = GetData.GetItemSearchList(textBox.GridDataName);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData(textBox, SearchDataGrid, DispGridData, GetFilterStr(textBox));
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
                // Column positions are fixed: column 0 gets width 200 and columns 1 to 3 are
                // hidden. A list with fewer than four columns throws partway through, and the
                // error is logged.
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[2].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[3].Visibility = System.Windows.Visibility.Hidden;
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList GetSubSControls = new GetChildControlsList();
                // Collects MainGrid's child controls (5 is passed to GetChildren as given) and
                // resets each one to its defaults.
                var AllControls = GetSubSControls.GetChildren(MainGrid, 5);
                foreach (object ctrl in AllControls)
                {
                    WinCntrl.ApplyDefaults(ctrl);
                }
                // The fresh code, fetched for "ICat", is written after the defaults loop so the
                // loop cannot clear it.
                txtCode.Text = GetData.GetMast_NewId("ICat");
                // With the caption back at "Save", the next cmdSave_Click runs in SAVE mode.
                cmdSave.Content = "Save";
                txtName.Focus();

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                // Finds the box in AddDataGrid that matches DisplayGrid's content name, so focus
                // can go back to it.
                HTextBox CurrentTextBox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);

                if (e.Key == Key.Enter)
                {
                    Int32 BillId = 0;
                    // Marked handled so the grid does not also apply its own Enter behaviour.
                    e.Handled = true;

                    BillId = WinCntrl.DataGridEnterKeyFlowHandler(CurrentTextBox, DisplayGrid);
                    // The category loads only when the pick came from a primary-data box. A pick
                    // for another box, such as the parent, leaves the form in its current mode.
                    if (BillId != 0 && CurrentTextBox.IsPrimaryData)
                    {
                        LoadScreenData(System.Convert.ToInt32(BillId), DisplayGrid.GridContentName);

                        cmdSave.Content = "Update";
                        DisplayGrid.GridContentName = string.Empty;
                        CurrentTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    CurrentTextBox.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox CurrentTextBox = txtSearch;
                if (e.Key == Key.Enter)
                {
                    Int32 BillId = 0;
                    e.Handled = true;
                    // The content name is fixed to "ICatP" before the helper runs, and the same
                    // name is passed to LoadScreenData.
                    SearchDataGrid.GridContentName = "ICatP";
                    BillId = WinCntrl.DataGridEnterKeyFlowHandler(CurrentTextBox, SearchDataGrid);
                    if (BillId != 0)
                    {
                        LoadScreenData(System.Convert.ToInt32(BillId), "ICatP");
                        cmdSave.Content = "Update";
                        SearchDataGrid.GridContentName = string.Empty;
                        // After a search pick, focus moves to AddData.
                        AddData.Focus();
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    CurrentTextBox.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        private void LoadScreenData(Int32 Id, string GridContent)
        {
            try
            {
                // Each returned row overwrites the fields, so the last row wins. With no rows the
                // current values remain.
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1, 24, 1);
                foreach (DataRow dr in MastDataViewEdit.Rows)
                {
                    // The Id stored in the Tag is what cmdSave_Click sends back as the record to
                    // update.
                    txtCode.Tag = System.Convert.ToInt32(dr["Id"].ToString());
                    txtCode.Text = dr["Code"].ToString().Trim();
                    txtName.Text = dr["Name"].ToString().Trim();
                    // The parent's Id and name are restored together, so an unchanged save keeps
                    // the same parent.
                    txtParentName.Tag = System.Convert.ToInt32(dr["Pid"].ToString());
                    txtParentName.Text = dr["ParentName"].ToString().Trim();
                    LstName = dr["ListName"].ToString().Trim();
                    // Deleting is possible only when TransationFlg parses as true. Any other text
                    // makes Convert.ToBoolean throw, and the error is logged.
                    chkDelete.IsEnabled = System.Convert.ToBoolean(dr["TransationFlg"].ToString());
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            // Clearing drops any loaded category and returns the form to new-record mode.
            ReFreshScreen();
        }
        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            // The first refresh on load supplies the initial code and puts focus in the name box.
            ReFreshScreen();
        }
        private string GetFilterStr(HTextBox Input)
        {
            string RetStr = "";

            // Builds a row filter in which ListName contains the list form of the text or Code
            // starts with the raw text. Quotes are doubled, so typing A'B gives Code Like 'A''B%'.
            RetStr = "ListName like '%" + (Util.Listname(Input.Text) ?? "").Replace("'", "''") + "%' Or Code Like '" + (Input.Text ?? "").Replace("'", "''") + "%'";

            return RetStr;
        }
    }
}
