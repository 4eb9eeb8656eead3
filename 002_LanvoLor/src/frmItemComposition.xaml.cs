/*
 * Edits a product composition: a header (code, item, quantity) plus a list of component items with
 * quantities, shown in ItemsGrid through ItemComposition. Text boxes bound to a lookup grid fill
 * DispGridData when they get focus and filter it as keys are typed. Enter in DisplayGrid or
 * SearchDataGrid does one of two things. Normally it loads an existing record and sets the Save
 * caption to "Update". When SourceItemGrid has been set by editing an Item Name cell, it puts the
 * chosen component into the row being edited. Saving sends the header plus a table of component
 * ids and quantities, then ReFreshScreen clears the form and fetches a new code.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using System.Data;
using System.Windows.Input;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmItemComposition.xaml
    /// </summary>
    public partial class frmItemComposition : HWindow
    {
        /// <summary>
        /// Lookup rows behind DisplayGrid and SearchDataGrid; each focus handler replaces it, so
        /// whichever grid was focused last owns its contents.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Header rows returned for the record being loaded; LoadScreenData copies their columns
        /// into the text boxes.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();
        /// <summary>
        /// A single instance, reused for every save; each click overwrites its id, item, quantity
        /// and mode before it is sent.
        /// </summary>
        DataStructs.ProductComposition SaveProductComposition = new DataStructs.ProductComposition();
        WindowControlFlow WinCntrl = new WindowControlFlow();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();
        DataGridHelper Dg = new DataGridHelper();
        /// <summary>
        /// Bound to ItemsGrid in the constructor, so adding, clearing or changing its rows updates
        /// the grid directly.
        /// </summary>
        private ProductCompositionCollection ItemComposition = new ProductCompositionCollection();
        /// <summary>
        /// The ItemsGrid row whose Item Name edit began while no other row was being edited;
        /// AddDataToItemsGrid writes the chosen component into it.
        /// </summary>
        private DataGridRow _currentEditingRow = null;
        /// <summary>
        /// Component item list loaded when an Item Name cell starts editing; typing in that cell
        /// filters its default view.
        /// </summary>
        private DataTable Dt = new DataTable();
        /// <summary>
        /// True while an Item Name cell is being edited, so Enter in DisplayGrid adds a component
        /// instead of loading a record; set in BeginningEdit, cleared by AddDataToItemsGrid and
        /// ReFreshScreen.
        /// </summary>
        bool SourceItemGrid = false;
        string LstName = "";
        int ItemGridCurCol;
        string UserAccessLevel = "";
        /// <summary>
        /// Keeps one ItemsGrid row open: while true, RowEditEnding refuses commits and Item Name
        /// edits in other rows are cancelled.
        /// </summary>
        bool IsEditingRow = false;
        /// <summary>
        /// Number of rows left in Dt's view after the last filter; Down moves into DisplayGrid only
        /// when it is above zero.
        /// </summary>
        int i = 0;
        /// <summary>
        /// The access level is kept for Util.ValidateRights checks at save time.
        /// </summary>
        public frmItemComposition(string UserAccessLevel)
        {
            InitializeComponent();
            ItemsGrid.ItemsSource = ItemComposition;
            this.UserAccessLevel = UserAccessLevel;
        }

        /// <summary>
        /// The caption decides the mode: "Save" gives SAVE, any other caption (ReFreshScreen sets
        /// "Save", loading a record sets "Update") gives UPDATE, and a ticked Delete box overrides
        /// both.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            string SaveText = "";
            SaveText = cmdSave.Content.ToString();

            try
            {
                // With an empty or all-blank name the click does nothing: no save and no refresh.
                if (txtName.Text.Trim() != "")
                {
                    LstName = Util.Listname(txtName.Text.ToString());
                    // Convert.ToInt32 on a null Tag gives 0, so a record never loaded sends ids of
                    // 0.
                    SaveProductComposition.ProductCompositionId = Convert.ToInt32(txtCode.Tag);
                    SaveProductComposition.ItemId = Convert.ToInt32(txtName.Tag);
                    // Text that is not a number throws FormatException here, before anything is
                    // saved, and goes to the catch block.
                    SaveProductComposition.Quantity  = Convert.ToDouble(txtQuantity.Text.ToString());
                    if (SaveText == "Save")
                    {
                        SaveProductComposition.SaveMode = "SAVE";
                    }
                    else
                    {
                        SaveProductComposition.SaveMode = "UPDATE";
                    }
                    if (chkDelete.IsChecked == true)
                    {
                        SaveProductComposition.SaveMode = "DELETE";
                    }

                    // Rights are checked against the button caption, or against "Delete" when the
                    // Delete box is ticked.
                    if (Util.ValidateRights(UserAccessLevel, SaveProductComposition.SaveMode == "DELETE" ? "Delete" : SaveText.ToString()))
                    {
                        Save.SaveProductComposition(SaveProductComposition, GetItemDet());
                    }
                    else
                    {
                        MessageBox.Show("Insufficient Rights");
                        return;
                    }

                    // The screen is reset after a save; a refused one returns above.
                    ReFreshScreen();
                }
            }
            catch (Exception Ex)
            {
                // A message beginning with "##" is shown to the user as is; any other is passed to
                // the error logger.
                if (Ex.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(Ex.Message.ToString());
                }
                else
                {
                    Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }

        /// <summary>
        /// Reduces each component row to an (ItemId, Qty) pair and turns the list into a DataTable
        /// for the save call; an empty list gives a table with no rows.
        /// </summary>
        private DataTable GetItemDet()
        {
            DataTable Dt = new DataTable();

            var result = from b in ItemComposition.AsEnumerable()
                         select new Tuple<int, double>(b.ItemId, b.Qty);

            return Util.ToDataTable(result.ToList());
        }
        /// <summary>
        /// Enter, Backspace and Down go to the shared focus-flow handlers for DisplayGrid. Any
        /// other key re-filters DispGridData when the sender is a grid-bound HTextBox, with no
        /// extra filter string.
        /// </summary>
        private void KeyPressHandler(Object sender, KeyEventArgs e)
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
                else
                {
                    if (sender is HTextBox)
                    {
                        HTextBox txtBox = (HTextBox)sender;
                        if (txtBox.BoundToDataGrid)
                        {
                            WinCntrl.FilterDTableData(txtBox, DisplayGrid, DispGridData, "");
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// When a text box gets focus, its row count is reset and its text is selected. For
        /// grid-bound boxes the lookup named by GridDataName is fetched and bound to DisplayGrid,
        /// then formatted and filtered by the current text.
        /// </summary>
        private void GotFocusHandler(Object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;
                    HTextBox txtBox = (HTextBox)sender;
                    txtBox.IsEmpty = false;
                    txtBox.SelectAll();
                    if (txtBox.BoundToDataGrid)
                    {
                        // This empties the previous table's rows before the field points to the
                        // newly fetched table.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = txtBox.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(txtBox.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(txtBox, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Works like KeyPressHandler but drives SearchDataGrid and adds GetFilterStr's condition,
        /// which is empty unless optCustomerWise is checked.
        /// </summary>
        private void SearChTexBoxKeyPressHandler(Object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, SearchDataGrid);
                }
                else if (e.Key == Key.Back)
                {
                    // The cast is not guarded here; a sender that is not an HTextBox throws and
                    // the exception is logged.
                    WinCntrl.ControlBackKeyFlowHandler(sender, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, SearchDataGrid, DispGridData);
                }
                else
                {
                    if (sender is HTextBox)
                    {
                        HTextBox txtBox = (HTextBox)sender;
                        if (txtBox.BoundToDataGrid)
                        {
                            WinCntrl.FilterDTableData(txtBox, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Works like GotFocusHandler, but loads the item search list into SearchDataGrid and hides
        /// all columns but the first.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(Object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox txtBox = (HTextBox)sender;
                    txtBox.IsEmpty = false;
                    txtBox.SelectAll();
                    if (txtBox.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = txtBox.GridDataName;
                        DispGridData = GetData.GetItemSearchList(txtBox.GridDataName);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData(txtBox, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Needs at least four columns; with fewer, the index throws and the error is logged,
        /// leaving the earlier columns already changed.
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
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Called on load, by Clear and after each save. It restores control defaults, empties the
        /// component list, takes a new code and puts the caption back to "Save", so the next save
        /// is a SAVE.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList ControlList = new GetChildControlsList();
                foreach (object name in ControlList.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(name);
                }
                // Cleared so that Enter in DisplayGrid loads a record again rather than adding a
                // component.
                SourceItemGrid = false;
                ItemComposition.Clear();                
                txtCode.Text = GetData.GetMast_NewId("ProductComposition");
                cmdSave.Content = "Save";
                txtName.Focus();
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// The source text box is found in AddDataGrid by DisplayGrid's content name, so the name
        /// must still be set when a key arrives.
        /// </summary>
        private void KeyPressHandlerDataGrid(Object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox DataGridContentSourcetxt = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    // Record mode: a non-zero id from the flow handler loads that record and
                    // switches the caption to "Update". The content name is then cleared and focus
                    // moves past the source box.
                    if (SourceItemGrid == false)
                    {

                        int LoadId = 0;
                        e.Handled = true;
                        LoadId = WinCntrl.DataGridEnterKeyFlowHandler(DataGridContentSourcetxt, DisplayGrid);
                        if (LoadId != 0)
                        {
                            LoadScreenData(Convert.ToInt32(LoadId), DisplayGrid.GridContentName);
                            cmdSave.Content = "Update";
                            DisplayGrid.GridContentName = string.Empty;
                            DataGridContentSourcetxt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                    }
                    else
                    {
                        // Component mode: takes the row under the current cell; with no row there
                        // nothing is added.
                        DataRowView RowData = DisplayGrid.CurrentCell.Item as DataRowView;
                        if ((RowData != null))
                        {
                            string Id = string.Empty;
                            string ItemName = string.Empty;
                            Id = RowData.Row[0].ToString();
                            ItemName = RowData.Row[1].ToString();

                            DisplayGrid.GridContentName = string.Empty;
                            // The list is a name/id list: column 0 (read into Id) is the name and
                            // column 1 (read into ItemName) the id, so the id goes first here.
                            AddDataToItemsGrid(ItemName, Id);
                        }
                    }
                }
                else if (e.Key == Key.Back)
                {
                    // The flag is set before focus goes back to the source text box, and the key
                    // is marked handled so the grid does not act on it.
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    DataGridContentSourcetxt.Focus();
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// SearchDataGrid always holds product compositions, so the content name is set to
        /// "ProductComposition" before the flow handler runs. A chosen record is loaded in Update
        /// mode and focus goes to AddData.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(Object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox DataGridContentSourcetxt = txtSearch;
                if (e.Key == Key.Return)
                {

                    int LoadId = 0;
                    e.Handled = true;
                    SearchDataGrid.GridContentName = "ProductComposition";
                    LoadId = WinCntrl.DataGridEnterKeyFlowHandler(DataGridContentSourcetxt, SearchDataGrid);
                    if (LoadId != 0)
                    {
                        LoadScreenData(Convert.ToInt32(LoadId), "ProductComposition");
                        cmdSave.Content = "Update";
                        SearchDataGrid.GridContentName = string.Empty;
                        AddData.Focus();

                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    DataGridContentSourcetxt.Focus();
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Fills the header boxes from the fetched rows and then reloads the component list. With
        /// no rows the screen is left unchanged; with several rows the last row's values and
        /// components remain.
        /// </summary>
        private void LoadScreenData(int Id, string GridContent)
        {
            try
            {
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1, 24, 1);
                foreach (DataRow dr in MastDataViewEdit.Rows)
                {
                    txtCode.Tag = Convert.ToInt32(dr["ProductCompositionId"].ToString());
                    txtCode.Text = (dr["ProductCompositionId"].ToString()).Trim();
                    txtName.Text = (dr["ItemName"].ToString()).Trim();
                    txtName.Tag =  Convert.ToInt32(dr["ItemId"].ToString());
                    txtQuantity.Text = (dr["Quantity"].ToString()).Trim();
                    // LoadScreenChildData empties ItemComposition first, so each header row
                    // replaces the components and does not add to them.
                    LoadScreenChildData(Convert.ToInt32(dr["ProductCompositionId"].ToString()), false);
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Rebuilds ItemComposition from the detail rows of composition Id. The IsPurchaseOrder
        /// argument is not read.
        /// </summary>
        private void LoadScreenChildData(int Id, bool IsPurchaseOrder = false)
        {
            try
            {
                ItemComposition.Clear();
                // A local table hides the field, so the header rows LoadScreenData is iterating
                // stay as they are.
                DataTable MastDataViewEdit = new DataTable();
                MastDataViewEdit.Clear();
                
                MastDataViewEdit = GetData.GetMastDataForViewEdit("ProductCompositionDet", Id, 1, 24, 1);

                foreach (DataRow dr in MastDataViewEdit.Rows)
                {
                    var NewRow = new ProductCompositionViewModel();
                    // The number is taken before the row is added, so rows get 1, 2, 3 in the
                    // order fetched.
                    NewRow.SlNo = ItemComposition.Count + 1;
                    NewRow.ItemName= (dr["ItemName"].ToString()).Trim();
                    NewRow.ItemId = Convert.ToInt32((dr["ComponentItemId"].ToString()).Trim());
                    NewRow.Qty =  Convert.ToDouble((dr["Quantity"].ToString()).Trim());
                    ItemComposition.Add(NewRow);
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {           
           ReFreshScreen();
        }

        /// <summary>
        /// Returns an empty string, so no extra filter, unless optCustomerWise is checked. Typed
        /// "O'k" becomes a name match on its list name and a code starting with "O''k", with the
        /// quote doubled.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            string FilterStr = "";

            if (optCustomerWise.IsChecked == true)
            {
                FilterStr = "ListName like '%" + Util.Listname(Input.Text).Replace("'", "''") + "%' Or Code Like '" + Input.Text.Replace("'", "''") + "%'";
            }

            return FilterStr;
        }

        private void ItemsGrid_GotFocus_1(object sender, RoutedEventArgs e)
        {
            int X = 0;
            int Y = 0;

            X = Dg.GetFocusColIndex(sender, e);
            Y = Dg.GetFocusRowIndex(sender, e);

            // Only when the grid gains focus with nothing selected at the first cell is the Item
            // Name cell of the first row selected; with no rows nothing is selected.
            if (ItemsGrid.SelectedItem == null && X == 0 && Y == 0 && ItemsGrid.Items.Count > 0)
            {
                DataGridRow row = ItemsGrid.ItemContainerGenerator.ContainerFromItem(ItemsGrid.Items[0]) as DataGridRow;
                if (row != null)
                {
                    row.IsSelected = true;
                    // Column 1 is the Item Name column, the same one the key handler treats as
                    // Item Name.
                    DataGridCell SCell = Dg.GetCell(0, 1, ItemsGrid);
                    SCell.IsSelected = true;
                    SCell.Focus();
                }
            }
        }

        /// <summary>
        /// Routes keys in ItemsGrid by column. Column 1 picks a component: typing filters Dt, Down
        /// enters DisplayGrid, and Enter moves on. Enter on column 2 returns to column 1 and ends
        /// the row edit. On other columns any key but Left, Right and Up starts editing.
        /// </summary>
        private void KeyPressItemDetDataGrid(Object sender, KeyEventArgs e)
        {
            string ItemName = string.Empty;
            int col = 0;
            int Index = 0;
            // Needs at least one selected cell; a key with none selected is ignored.
            if (ItemsGrid.SelectedCells.Count == 0)
                return;
            // The cell's row index and the focused column give the cell whose text box, if it is
            // editing, holds the typed text.
            DataGridCell cellForStatus = Dg.GetCell(ItemsGrid.SelectedCells[0]);
            col = Dg.GetFocusCell(sender, e);
            ItemGridCurCol = col;
            Index = Dg.GetRowIndex(cellForStatus);
            DataGridCell QtyCell = Dg.GetCell(Index, col, ItemsGrid);
            // Only a cell in edit mode holds a TextBox; otherwise the typed text stays empty and
            // the filter matches everything.
            if (QtyCell.Content is TextBox)
            {
                ItemName = ((TextBox)(QtyCell.Content)).Text;
            }
            if (e.Key == Key.Return)
            {
                if (col == 1)//Clicking Enter on ItemName
                {
                    // Enter on Item Name goes to Save once the list has any rows and no row is
                    // being edited; otherwise it moves to the quantity cell.
                    if (ItemComposition.Count() != 0 && !IsEditingRow)
                    {
                        e.Handled = true;
                        cmdSave.Focus();
                        return;
                    }
                    else
                    {
                        e.Handled = true;
                        DataGridCell NameCell = Dg.GetCell(Index, 2, ItemsGrid);                        
                        NameCell.IsSelected = true;
                        NameCell.Focus();
                        return;
                    }
                }
                else if (col == 2)
                {
                    // Clearing the flag lets RowEditEnding commit this row, and another row's Item
                    // Name can then be edited.
                    IsEditingRow = false;
                    DataGridCell NameCell = Dg.GetCell(Index, 1, ItemsGrid);
                    NameCell.IsSelected = true;                    
                    NameCell.Focus();
                    return;
                }
            }
            else if (e.Key == Key.Up)
            {
                // Up also ends the row edit, so leaving a row upward lets it commit.
                IsEditingRow = false;
            }
            else if (e.Key == Key.Down)
            {
                // Moves into the lookup only when the last filter left a match; DisplayGrid's
                // first row and first column become current.
                if (col == 1 &&  DisplayGrid.Visibility == Visibility.Visible && i > 0)
                {
                    e.Handled = true;
                    DisplayGrid.Focus();
                    DisplayGrid.CurrentCell = new DataGridCellInfo(DisplayGrid.Items[0], DisplayGrid.Columns[0]);
                }
            }
            else if (col == 1)
            {
                if (DisplayGrid.Visibility == Visibility.Visible)
                {
                    // Filters only when the item list has rows; otherwise the match count is reset
                    // to 0, which also blocks Down.
                    if (Dt.Select("").Count() > 0)
                    {
                        System.ComponentModel.IBindingListView view = Dt.DefaultView;
                        // Quotes are doubled and [, * and % bracketed so typed text cannot break
                        // the DataView filter expression. A typed "ab" matches names containing it
                        // or codes starting with it.
                        view.Filter = "ListName like '%" + Util.Listname(ItemName.Trim()).Replace("'", "''") + "%' Or Code Like '" + WindowControlFlow.EscapeLike(ItemName.Trim()) + "%'";
                        i = view.Count;
                    }
                    else
                        i = 0;
                }
            }
            else if ((e.Key != Key.Left) && (e.Key != Key.Right) && e.Key != Key.Up)
            {
                // Enter on a column other than 1 or 2 reaches none of these branches and is
                // ignored.
                ItemsGrid.BeginEdit();
            }
        }
        /// <summary>
        /// Only Item Name edits are handled. The first starts the one open row, and later edits in
        /// another row are cancelled. Each one loads the component list into DisplayGrid and
        /// switches it to component mode.
        /// </summary>
        private void ItemsGrid_BeginningEdit_1(object sender, DataGridBeginningEditEventArgs e)
        {
            int CellIndex = Dg.FindColIndex(e.Column);
            int Index = Dg.FindRowIndex(e.Row);

            if (CellIndex == 1)
            {
                if (!IsEditingRow)
                {
                    IsEditingRow = true;
                    _currentEditingRow = e.Row as DataGridRow;
                }
                else
                {
                    if (e.Row != _currentEditingRow)
                    {
                        e.Cancel = true;
                    }
                }
                // The list is fetched again on every Item Name edit, so DisplayGrid always shows
                // the current component list with only its first column visible.
                Dt = ItemList();
                SourceItemGrid = true;
                DisplayGrid.ItemsSource = Dt.DefaultView;
                DisplayGrid.Columns[0].Width = 270;
                DisplayGrid.Columns[1].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[2].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[3].Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// A commit is refused while IsEditingRow is true, so the row stays in edit mode until
        /// Enter on column 2 or Up clears the flag; a cancel clears it at once.
        /// </summary>
        private void ItemsGrid_RowEditEnding_1(object sender, DataGridRowEditEndingEventArgs e)
        {
            int Index = Dg.FindRowIndex(e.Row);
            if (e.EditAction == DataGridEditAction.Commit)
            {
                e.Cancel = IsEditingRow;
            }
            else if (e.EditAction == DataGridEditAction.Cancel)
            {
                IsEditingRow = false;
            }
        }

        /// <summary>
        /// Fetches the "ComponentProduct" name/id list used to pick component items.
        /// </summary>
        private DataTable ItemList()
        {
            DataTable dat = new DataTable();
            return dat = GetData.GetInv_Name_Id_List("ComponentProduct", 0, 0, 0, 0);
        }

        /// <summary>
        /// Writes the chosen component into the row that started editing. A non-numeric id or a
        /// missing selected item throws here; the calling key handler catches and logs it.
        /// </summary>
        private void AddDataToItemsGrid(string ItemId, string ItemName)
        {
            int RowIndex = 0;
            const int ItemNameIndex = 2;
            // Selecting and focusing the column-2 cell of that row makes its view model the grid's
            // SelectedItem, which is read just below.
            RowIndex = Dg.FindRowIndex(_currentEditingRow);
            DataGridCell ItemNameCell = Dg.GetCell(RowIndex, ItemNameIndex, ItemsGrid);
            ItemNameCell.IsSelected = true;
            ItemNameCell.Focus();
            ProductCompositionViewModel newProductComposition = ((ProductCompositionViewModel)ItemsGrid.SelectedItem);
            // Set to the collection's count at this point, unlike LoadScreenChildData, which
            // numbers with the count plus one before adding.
            newProductComposition.SlNo = ItemComposition.Count;
            newProductComposition.ItemId = Convert.ToInt32(ItemId);
            newProductComposition.ItemName = ItemName.Trim();
            // Commits the cell edit only. The row stays open until IsEditingRow is cleared, and
            // SourceItemGrid goes back to record mode.
            ItemsGrid.CommitEdit(DataGridEditingUnit.Cell, true);
            SourceItemGrid = false;
        }
    }
}
