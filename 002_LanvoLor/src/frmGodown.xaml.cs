/*
 * Runs a keyboard-driven entry screen for godown master records. Text typed into a grid-bound box
 * filters a lookup grid, and picking a row loads that record for editing. DispGridData is the one
 * table shared by both lookup grids: it is refilled from FetchData whenever a grid-bound box gets
 * focus, and filtered as keys are pressed. Loading a record puts its Id in txtCode.Tag and changes
 * the save caption to "Update". cmdSave_Click then fills a SimpleEntityStruct from the fields,
 * picks SAVE, UPDATE or DELETE, checks rights and hands the struct to SaveData. Unless an
 * exception is thrown, any save with a non-empty name ends in ReFreshScreen.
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
    /// Interaction logic for frmGodown.xaml
    /// </summary>
    public partial class frmGodown : HWindow
    {

        // Defining the control Data Structures 
        private DataStructs.SimpleEntityStruct SaveGodown = new DataStructs.SimpleEntityStruct();
        /// <summary>
        /// Backing rows for whichever lookup grid is active. Both focus handlers replace this table
        /// and every key handler filters it, so DisplayGrid and SearchDataGrid share one table.
        /// </summary>
        private DataTable DispGridData = new DataTable();
        /// <summary>
        /// Rows fetched by LoadScreenData for the record being viewed or edited.
        /// </summary>
        private DataTable MastDataViewEdit = new DataTable();
        private WindowControlFlow WinCntrl = new WindowControlFlow();
        private HUtil Util = new HUtil();
        //Db Operation Objects 
        private FetchData GetData = new FetchData();
        private SaveData Save = new SaveData();
        /// <summary>
        /// List-form name. cmdSave_Click sets it from Util.Listname, and LoadScreenData sets it
        /// from the ListName column.
        /// </summary>
        string LstName = "";
        //Security Access String
        private string UserAccessLevel = "";

        /// <summary>
        /// The access level is kept and passed to Util.ValidateRights on every save attempt.
        /// </summary>
        public frmGodown(string UserAccessLevel)
        {
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
        }

        // Control Button Events
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            string SaveOperation = "";
            // The button caption doubles as the mode flag: "Save" for a new record, anything else
            // (set to "Update" after a record is loaded) for an edit; the rights check is asked
            // about this caption, or about "Delete" when the Delete box is ticked.
            SaveOperation = cmdSave.Content.ToString();
            try
            {
                // A blank or whitespace-only name ends the handler at once: nothing is saved and
                // the screen is not reset.
                if (txtName.Text.Trim() != "")
                {
                    LstName = Util.Listname(txtName.Text.ToString());
                    // The Tag holds the Id of a record loaded by LoadScreenData. Convert.ToInt32
                    // turns a null Tag into 0.
                    SaveGodown.Id = System.Convert.ToInt32(txtCode.Tag);
                    SaveGodown.Code = txtCode.Text.Trim();
                    SaveGodown.Name = txtName.Text.Trim();
                    SaveGodown.ListName = LstName.Trim();
                    SaveGodown.TableName = "GODOWN";
                    // The comparison is exact and case-sensitive, so only the "Save" caption
                    // written by ReFreshScreen yields SAVE.
                    if (SaveOperation  == "Save")
                    {
                        SaveGodown.SaveMode = "SAVE";
                    }
                    else
                    {
                        SaveGodown.SaveMode = "UPDATE";
                    }
                    // Delete overrides Save/Update only when the box is both ticked and enabled.
                    // LoadScreenData sets IsEnabled from the record's TransationFlg column.
                    if (chkDelete.IsChecked == true && chkDelete.IsEnabled)
                    {
                        SaveGodown.SaveMode = "DELETE";
                        SaveOperation = "Delete";
                    }

                    // Rights are checked against the operation that will actually run.
                    if (Util.ValidateRights(UserAccessLevel, SaveOperation.ToString()) == true)
                    {
                        Save.SaveSimpleObjects(SaveGodown);
                    }
                    else
                    {
                        // A refused operation still falls through to ReFreshScreen, so the typed
                        // values are discarded.
                        MessageBox.Show("Insufficient Rights");
                    }
                    // Resets the controls, fetches a fresh code and sets the caption back to
                    // "Save", ready for the next new record.
                    ReFreshScreen();

                }
            }
            catch (Exception ex)
            {
                // Messages starting with "##" are shown to the user as they are. Any other
                // exception goes to ErrLogger instead.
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
                // Enter, Backspace and Down go to the WindowControlFlow navigation helpers for
                // DisplayGrid. Any other key in a grid-bound HTextBox re-filters DispGridData with
                // an empty extra filter string.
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
                // Focusing a grid-bound box reloads the shared table with the name/id list named
                // by the box's GridDataName and binds it to DisplayGrid. Any other HTextBox just
                // empties the shared table.
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;
                    HTextBox textBox = (HTextBox)sender;
                    textBox.IsEmpty = false;
                    textBox.SelectAll();
                    if (textBox.BoundToDataGrid == true)
                    {
                        // The old table is emptied before the field points at a new one, so a grid
                        // still bound to the old view shows no stale rows.
                        DispGridData.Clear();

                        DisplayGrid.GridContentName = textBox.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(textBox.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        // Formatting follows the ItemsSource assignment. The filter then runs at
                        // once on the text already in the box, before any key is pressed.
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
                // Same key routing as KeyPressHandler, but aimed at SearchDataGrid and passing
                // GetFilterStr's expression, so rows match on list name or code.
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
                // Mirrors GotFocusHandler, but loads GetItemSearchList data into SearchDataGrid
                // and applies this form's own column layout.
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
                // The column indexes are fixed: column 0 is widened to 200 and columns 1 to 3 are
                // hidden. A result with fewer than four columns throws partway through, and the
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
                // Walks MainGrid's child controls (5 is passed to GetChildren as given) and
                // restores the defaults of each one.
                var AllControls = GetSubSControls.GetChildren(MainGrid, 5);
                foreach (object ctrl in AllControls)
                {
                    WinCntrl.ApplyDefaults(ctrl);
                }
                // A new code is fetched after the defaults loop, so that loop cannot overwrite it.
                txtCode.Text = GetData.GetMast_NewId("Godown");
                // Restoring this caption is what puts the next cmdSave_Click back into SAVE mode.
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
                // Finds the box in AddDataGrid that matches DisplayGrid's current content name, so
                // focus can return to it.
                HTextBox CurrentTextBox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);

                if (e.Key == Key.Enter)
                {
                    Int32 BillId = 0;
                    // Marked handled so the grid's own Enter behaviour does not also run.
                    e.Handled = true;

                    BillId = WinCntrl.DataGridEnterKeyFlowHandler(CurrentTextBox, DisplayGrid);
                    // A result of 0 means no record was picked, and the screen is left unchanged.
                    // Otherwise the record loads and the form switches to edit mode.
                    if (BillId != 0)
                    {
                        LoadScreenData(System.Convert.ToInt32(BillId), DisplayGrid.GridContentName);
                       
                        cmdSave.Content = "Update";
                        DisplayGrid.GridContentName = string.Empty;
                        CurrentTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back)
                {
                    // Backspace leaves the grid and returns focus to the box that filled it.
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
                    // The content name is fixed to "Godown" before the helper runs, and the same
                    // name is used to load the record.
                    SearchDataGrid.GridContentName = "Godown";
                    BillId = WinCntrl.DataGridEnterKeyFlowHandler(CurrentTextBox, SearchDataGrid);
                    if (BillId != 0)
                    {
                        LoadScreenData(System.Convert.ToInt32(BillId),"Godown");
                        cmdSave.Content = "Update";
                        SearchDataGrid.GridContentName = string.Empty;
                        // After a search pick, focus moves to AddData instead of the next control.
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
                // Every returned row is copied into the fields, so with several rows the last one
                // wins. With no rows the fields keep their current values.
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1, 24, 1);
                foreach (DataRow dr in MastDataViewEdit.Rows)
                {
                    // The Id goes into the Tag, where cmdSave_Click reads it back, so the next
                    // save targets this record.
                    txtCode.Tag = System.Convert.ToInt32(dr["Id"].ToString());
                    txtCode.Text = dr["Code"].ToString().Trim();
                    txtName.Text = dr["Name"].ToString().Trim();
                    // Delete is allowed only when TransationFlg parses as true. Text other than
                    // True/False makes Convert.ToBoolean throw, and the error is logged.
                    chkDelete.IsEnabled = System.Convert.ToBoolean(dr["TransationFlg"].ToString());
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
            // Clearing discards any loaded record and returns the screen to new-record mode.
            ReFreshScreen();
        }
        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            // The first refresh on load fills in the initial code and focuses the name box.
            ReFreshScreen();
        }
        private string GetFilterStr(HTextBox Input)
        {
            string RetStr = "";

            // Builds a row filter in which ListName contains the list form of the text or Code
            // starts with the raw text, with single quotes doubled. For example, typing O'K gives
            // the code part Code Like 'O''K%'.
            RetStr = "ListName like '%" + (Util.Listname(Input.Text) ?? "").Replace("'", "''") + "%' Or Code Like '" + (Input.Text ?? "").Replace("'", "''") + "%'";

            return RetStr;
        }
    }
}
