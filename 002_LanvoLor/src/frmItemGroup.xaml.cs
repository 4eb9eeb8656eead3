/*
 * Maintains item groups in a single-record entry window. The user types a code and name, can pick
 * a parent through a lookup grid, and then saves, updates or deletes the record. Text boxes
 * flagged BoundToDataGrid load a list into DisplayGrid when they get focus and filter it as keys
 * are pressed. The search box does the same against SearchDataGrid, using a ListName/Code filter.
 * Pressing Enter on a grid row calls LoadScreenData, which fills the form and changes the Save
 * caption to "Update"; cmdSave_Click reads that caption to choose the save mode. DispGridData is
 * shared by both grids and is replaced on every focus of a bound box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using MahApps.Metro.Controls;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmItemGroup.xaml
    /// </summary>
    public partial class frmItemGroup : HWindow
    {
        #region Data Members

        /// <summary>
        /// Record buffer reused for every save; cmdSave_Click assigns all of its fields each time,
        /// so no value carries over from an earlier save.
        /// </summary>
        DataStructs.EntityWithParentStruct SaveItemCat = new DataStructs.EntityWithParentStruct();
        /// <summary>
        /// Rows behind whichever lookup grid was last filled; both focus handlers replace it, so
        /// the key handlers always filter the list loaded by the most recently focused bound box.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Rows fetched for the record picked in a grid; only LoadScreenData reads it.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();

        WindowControlFlow WinCntrl = new WindowControlFlow();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();

         /// <summary>
         /// Normalised name from Util.Listname; set on save and overwritten when a record is
         /// loaded.
         /// </summary>
         string LstName = "";
         /// <summary>
         /// Access level passed to Util.ValidateRights before any write.
         /// </summary>
         string UserAccessLevel = "";

        #endregion

         public frmItemGroup(string UserAccessLevel)
        {
             this.InitializeComponent();
             this.UserAccessLevel = UserAccessLevel;
        }

        /// <summary>
        /// Saves, updates or deletes one item group. The mode comes from the Save button's caption,
        /// which ReFreshScreen sets to "Save" and a search pick sets to "Update". A ticked Delete box
        /// overrides both.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
          
           // The caption is read once, before the try, so the mode reflects the caption at the
           // moment of the click.
           string BtnClick = "";
            BtnClick = cmdSave.Content.ToString();
            try
            {
                // A blank or whitespace-only name skips the whole save, including the refresh, so
                // the form keeps its contents.
                if (txtName.Text.Trim() != "")
                {
                    LstName = Util.Listname(txtName.Text.ToString());

                    // The Tag holds the record id set by LoadScreenData; Convert.ToInt32 turns a
                    // null Tag into 0.
                    SaveItemCat.Id = Convert.ToInt32(txtCode.Tag);
                    SaveItemCat.Code = txtCode.Text.Trim();
                    SaveItemCat.Name = txtName.Text.Trim();
                    // Same conversion for the parent: a null Tag gives ParentId 0.
                    SaveItemCat.ParentId = Convert.ToInt32(txtParentName.Tag);
                    SaveItemCat.ParentName = txtParentName.Text.Trim();
                    // The stored ListName is what GetFilterStr matches with its LIKE '%…%' search.
                    SaveItemCat.ListName = LstName.Trim();
                    SaveItemCat.TableName = "ITEMGROUP";

                    // Only the exact caption "Save" gives SAVE; "Update", or any other caption,
                    // gives UPDATE.
                    if (BtnClick == "Save")
                    {
                        SaveItemCat.SaveMode = "SAVE";
                    }
                    else
                    {
                        SaveItemCat.SaveMode = "UPDATE";
                    }

                    // The box is enabled only from the TransationFlg column in LoadScreenData. For
                    // example, with TransationFlg "False" the box is disabled, a tick is ignored
                    // and the mode stays UPDATE.
                    if (chkDelete.IsChecked == true && chkDelete.IsEnabled)
                    {
                        SaveItemCat.SaveMode = "DELETE";
                    }
                    // Rights are checked against the button caption ("Save" or "Update"), or
                    // against "Delete" when SaveMode is DELETE.
                    if (Util.ValidateRights(UserAccessLevel, SaveItemCat.SaveMode == "DELETE" ? "Delete" : BtnClick.ToString()))
                    {
                        Save.SaveObjectsWithParent(SaveItemCat);
                    }
                    else
                    {
                        // After a refusal the form is still refreshed below, so the typed values
                        // are cleared.
                        MessageBox.Show("Insufficient Rights");
                    }

                    // Runs after both a successful save and a refused one, resetting the controls,
                    // fetching a new code and restoring the "Save" caption.
                    this.ReFreshScreen();
                }
            }
            catch (Exception exc)
            {
                // Messages starting with "##" are shown to the user; every other exception is
                // logged through ErrLogger.
                if (exc.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(exc.Message.ToString());
                }
                else
                {
                    Util.ErrLogger(exc.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name.ToString(), true);
                }
            }   
        }

        /// <summary>
        /// Return, Back and Down go to the WindowControlFlow handlers with DisplayGrid. Any other
        /// key re-filters the grid when the box is bound, using an empty extra filter.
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
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData,"");
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid,DispGridData);
                }
                else if (sender is HTextBox)
                {
                    HTextBox tBox = (HTextBox)sender;
                    if (tBox.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(tBox, DisplayGrid, DispGridData,"");
                    }

                }
            }
            catch (Exception exc)
            {
                Util.ErrLogger(exc.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }

        /// <summary>
        /// Each bound box loads its own list, keyed by its GridDataName; the four zeros are passed
        /// unchanged.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    // Resets the grid's row counter before the list is reloaded.
                    DisplayGrid.GridRowCount = 0;
                    HTextBox hTxt = (HTextBox)sender;
                    hTxt.IsEmpty = false;
                    hTxt.SelectAll();

                    if (hTxt.BoundToDataGrid)
                    {
                        // Empties the old table first, so if the fetch throws, the grid is left
                        // showing an empty table rather than the previous box's list.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = hTxt.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(hTxt.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        // Applies the box's current text immediately, so a box that already has
                        // text opens with a filtered list.
                        WinCntrl.FilterDTableData(hTxt, DisplayGrid, DispGridData,"");
                    }
                    else
                    {
                        // An unbound box only empties the shared table, leaving DisplayGrid
                        // without rows.
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception exc)
            {
                Util.ErrLogger(exc.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }

        /// <summary>
        /// Same routing as KeyPressHandler but aimed at SearchDataGrid. Back and typing pass
        /// GetFilterStr, so rows match on ListName or on a Code prefix.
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
                    WinCntrl.ControlBackKeyFlowHandler(sender, SearchDataGrid, DispGridData, this.GetFilterStr((HTextBox)sender));
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, SearchDataGrid, DispGridData);
                }
                else if (sender is HTextBox)
                {
                    HTextBox tBox = (HTextBox)sender;
                    if (tBox.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(tBox, SearchDataGrid, DispGridData, this.GetFilterStr(tBox));
                    }

                }
            }
            catch (Exception exc)
            {
                Util.ErrLogger(exc.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }

        /// <summary>
        /// Like GotFocusHandler, but it fills SearchDataGrid from GetItemSearchList and applies the
        /// search filter straight away.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox hTxt = (HTextBox)sender;
                    hTxt.IsEmpty = false;
                    hTxt.SelectAll();

                    if (hTxt.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = hTxt.GridDataName;
                        DispGridData = GetData.GetItemSearchList(hTxt.GridDataName);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData(hTxt, SearchDataGrid, DispGridData, this.GetFilterStr(hTxt));
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception exc)
            {
                Util.ErrLogger(exc.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }

        /// <summary>
        /// Leaves only the first column visible, at width 200. A list with fewer than four columns
        /// throws here, and the error is logged by the catch.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility =Visibility.Hidden;
                SearchDataGrid.Columns[2].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[3].Visibility = Visibility.Hidden;
            }
            catch (Exception exc)
            {
                Util.ErrLogger(exc.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }

        /// <summary>
        /// Called on load, on Clear and after every save attempt. Restoring the "Save" caption is
        /// what makes the next cmdSave_Click use SAVE mode.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList ChldList = new GetChildControlsList();
                foreach (object o in ChldList.GetChildren(this.MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(o);
                }
                // Fetches the next code for the key "IGrp", so a fresh form always shows a
                // proposed code.
                txtCode.Text = GetData.GetMast_NewId("IGrp");
                cmdSave.Content = "Save";
                txtName.Focus();
            }
            catch (Exception exc)
            {
                Util.ErrLogger(exc.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }
        /// <summary>
        /// Enter on DisplayGrid, or a Back that returns focus to the text box that opened it.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {

            try
            {
                // Finds the box in AddDataGrid by the grid's content name, which GotFocusHandler
                // copied from that box's GridDataName.
                HTextBox SourceTextBox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {

                    int Id = 0;
                    // Marking the key handled stops the DataGrid's own Enter behaviour of moving
                    // to the next row.
                    e.Handled = true;
                    Id = WinCntrl.DataGridEnterKeyFlowHandler(SourceTextBox, DisplayGrid);

                    // Only a primary-data box loads a whole record; other boxes leave the form in
                    // its current state after the flow handler runs.
                    if (Id != 0 && SourceTextBox.IsPrimaryData)
                    {
                        // Reads GridContentName before the next lines clear it; reversing the
                        // order would pass an empty name.
                        this.LoadScreenData(Convert.ToInt32(Id), DisplayGrid.GridContentName);
                        cmdSave.Content = "Update";
                        DisplayGrid.GridContentName = string.Empty;
                        SourceTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    // The flag is set before focus returns to the text box.
                    DisplayGrid.IsEnterKeyPressed = true;
                    SourceTextBox.Focus();
                }
            }
            catch (Exception exc)
            {
                Util.ErrLogger(exc.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }

        /// <summary>
        /// Always uses txtSearch as the source and forces the content name to "IGrpP", so any
        /// nonzero id loads a record with no IsPrimaryData check.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {

            try
            {
                HTextBox SourceTextBox = this.txtSearch;
                if (e.Key == Key.Return)
                {

                    int Id = 0;
                    e.Handled = true;
                    SearchDataGrid.GridContentName = "IGrpP";
                    Id = WinCntrl.DataGridEnterKeyFlowHandler(SourceTextBox, SearchDataGrid);

                    if (Id != 0)
                    {
                        this.LoadScreenData(Convert.ToInt32(Id), "IGrpP");
                        cmdSave.Content = "Update";
                        SearchDataGrid.GridContentName = string.Empty;
                        // Focus moves to AddData rather than back to the search box.
                        this.AddData.Focus();
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    SourceTextBox.Focus();
                }
            }
            catch (Exception exc)
            {
                Util.ErrLogger(exc.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }
        /// <summary>
        /// The numeric arguments are passed unchanged. When several rows come back, the last one
        /// wins; when none come back, the form is left as it is.
        /// </summary>
        private void LoadScreenData(int Id, string GridContent)
        {
            try
            {

                this.MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1, 24, 1);
                foreach (DataRow dRow in MastDataViewEdit.Rows)
                {

                    // Keeping the id in the Tag makes the next save send this Id with UPDATE mode.
                    txtCode.Tag = Convert.ToInt32(dRow["Id"].ToString());
                    txtCode.Text = dRow["Code"].ToString().Trim();
                    txtName.Text = dRow["Name"].ToString().Trim();
                    txtParentName.Tag = Convert.ToInt32(dRow["Pid"].ToString());
                    txtParentName.Text = dRow["ParentName"].ToString().Trim();
                    LstName = dRow["ListName"].ToString().Trim();
                    // Convert.ToBoolean accepts "True" or "False". Any other text throws, and the
                    // fields already assigned above keep their new values.
                    chkDelete.IsEnabled = Convert.ToBoolean(dRow["TransationFlg"].ToString());
                }

            }
            catch (Exception exc)
            {
                Util.ErrLogger(exc.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }

        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            this.ReFreshScreen();
        }

        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            this.ReFreshScreen();
        }

        /// <summary>
        /// Builds a DataView RowFilter: ListName contains the normalised input, or Code starts with
        /// the raw input. Single quotes are doubled, so the input Ab'c gives Code Like 'Ab''c%'.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            return "ListName like '%" + Util.Listname(Input.Text).Replace("'", "''") + "%' Or Code Like '" + Input.Text.Replace("'", "''") + "%'";
        }

    }
}
