/*
 * Drives the item master window, whose fields bind to an ItemsViewModel set as the window's
 * DataContext. Text boxes bound to a data grid load a lookup list into DispGridData when they get
 * focus, and filter it as keys are typed. Enter on a grid row loads an existing item by id and
 * switches the save caption to "Update". The caption is the window's new-or-existing flag:
 * ReFreshScreen sets it back to "Save", and the price list and opening stock buttons read it. Both
 * lookup grids take their rows from the same DispGridData table, so the most recently focused box
 * decides its contents.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MahApps.Metro.Controls;
using System.Reflection;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace LanvoLor
{
    public partial class frmItem : HWindow
    {
        DataStructs.itemStruct SaveItems = new DataStructs.itemStruct();
        /// <summary>
        /// Shared row source for both DisplayGrid and SearchDataGrid; each focus handler replaces
        /// it with a freshly fetched table.
        /// </summary>
        DataTable DispGridData = new DataTable();
        DataTable MastDataViewEdit = new DataTable();
        WindowControlFlow WinCntrl = new WindowControlFlow();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        DataGridHelper Dg = new DataGridHelper();
        /// <summary>
        /// The item being edited; every replacement is also assigned to DataContext so the bindings
        /// follow it.
        /// </summary>
        ItemsViewModel ItemData;
        /// <summary>
        /// Together with PriceListBuiltMrp, records which view model object and which MRP the price
        /// list was last generated for, so a new item's list is rebuilt only when one of them
        /// changes.
        /// </summary>
        ItemsViewModel PriceListBuiltFor;
        double PriceListBuiltMrp;
        string LstName = "";
        string UserAccessLevel = "";

        /// <summary>
        /// ItemData is assigned to DataContext before InitializeComponent, so bindings declared in
        /// the markup resolve against it. The access level is kept because every later
        /// ItemsViewModel is built with it.
        /// </summary>
        public frmItem(string UserAccessLevel)
        {
            ItemData = new ItemsViewModel(UserAccessLevel);
            DataContext = ItemData;
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
        }

        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            // The screen is reset only when Save reports success; on failure the entered values
            // stay so they can be corrected.
            if (ItemData.Save())
            {
                ReFreshScreen();
            }
        }

        /// <summary>
        /// Enter, Backspace and Down are passed to WinCntrl with DisplayGrid as the target. Any
        /// other key re-filters the lookup rows, but only for boxes bound to a grid. Errors are
        /// logged rather than thrown.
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
                    HTextBox txt = (HTextBox)sender;
                    if (txt.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(txt, DisplayGrid, DispGridData, "");
                    }

                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// On focus the text is selected so typing replaces it.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    // The row count is reset for every text box, grid-bound or not.
                    DisplayGrid.GridRowCount = 0;
                    HTextBox txt = (HTextBox)sender;
                    txt.IsEmpty = false;
                    txt.SelectAll();
                    if (txt.BoundToDataGrid)
                    {
                        // Clearing the old table first empties whichever grid still shows it,
                        // because both grids read rows from this one field.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = txt.GridDataName;
                        // After the list is fetched, the grid's content name is set to this box's
                        // GridDataName, which KeyPressHandlerDataGrid later uses to find the box
                        // again.
                        DispGridData = GetData.GetInv_Name_Id_List(txt.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        // Filtering right after loading means text already in the box narrows the
                        // list at once.
                        WinCntrl.FilterDTableData(txt, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        // A box with no grid binding leaves the shared table empty, so no stale
                        // lookup rows stay visible.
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
        /// Works like KeyPressHandler but targets SearchDataGrid. It also passes the filter
        /// expression built by GetFilterStr, so the search mode chosen by the option buttons
        /// applies.
        /// </summary>
        void SearChTexBoxKeyPressHandler(object sender, KeyEventArgs e)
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
                    HTextBox txt = (HTextBox)sender;
                    if (txt.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(txt, SearchDataGrid, DispGridData, GetFilterStr(txt));
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    // Same flow as GotFocusHandler, but it fetches the item search list and then
                    // formats the grid's columns.
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox txt = (HTextBox)sender;
                    txt.IsEmpty = false;
                    txt.SelectAll();
                    if (txt.BoundToDataGrid)
                    {

                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = txt.GridDataName;
                        DispGridData = GetData.GetItemSearchList(txt.GridDataName);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        // Formatting runs after ItemsSource is set, because the column indexes
                        // used there assume the columns and column order of the search list.
                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData(txt, SearchDataGrid, DispGridData, GetFilterStr(txt));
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
        /// Fixed indexes 0 to 13 match the search list's columns; the trailing comments name each
        /// one. Code, id and price columns are collapsed, and only the names and unit stay visible.
        /// If a column is missing, the index error is logged.
        /// </summary>
        void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                SearchDataGrid.Columns[0].Width = 200; //ItemListName
                SearchDataGrid.Columns[1].Visibility = System.Windows.Visibility.Collapsed;//ItemListCode
                SearchDataGrid.Columns[2].Visibility = System.Windows.Visibility.Collapsed; //ItemId
                SearchDataGrid.Columns[3].Width = 100;//CatListName
                SearchDataGrid.Columns[4].Width = 100;//GrpListName
                SearchDataGrid.Columns[5].Width = 175;//TaxGrpListName
                SearchDataGrid.Columns[6].Visibility = System.Windows.Visibility.Collapsed;//ItemCatCode
                SearchDataGrid.Columns[7].Visibility = System.Windows.Visibility.Collapsed;//ItemGroupCode
                SearchDataGrid.Columns[8].Visibility = System.Windows.Visibility.Collapsed;//TaxGrpCode
                SearchDataGrid.Columns[9].Visibility = System.Windows.Visibility.Collapsed;//MRP
                SearchDataGrid.Columns[10].Visibility = System.Windows.Visibility.Collapsed; //SalesMargin
                SearchDataGrid.Columns[11].Visibility = System.Windows.Visibility.Collapsed; //SaleRate
                SearchDataGrid.Columns[12].Visibility = System.Windows.Visibility.Collapsed;//InclusiveTax
                SearchDataGrid.Columns[13].Width = 80;//Unit
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Starts a blank item. The new ItemsViewModel is a different object from
        /// PriceListBuiltFor, so the next price list click rebuilds the list.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                ItemData = new ItemsViewModel(UserAccessLevel);
                DataContext = ItemData;
                FlOOpeningStock.IsOpen = false;
                FlOPriceList.IsOpen = false;
                // Restoring "Save" puts the price list and opening stock buttons back into
                // new-item mode.
                cmdSave.Content = "Save";
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }

        }

        /// <summary>
        /// The source text box is looked up from AddDataGrid using the content name that
        /// GotFocusHandler stored on DisplayGrid.
        /// </summary>
        void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox txtSource = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    int Id = 0;
                    e.Handled = true;
                    // The flow handler returns the selected row's id, where 0 means nothing was
                    // chosen.
                    Id = WinCntrl.DataGridEnterKeyFlowHandler(txtSource, DisplayGrid); //Pass source text box and source grid
                    // An item is loaded only for a non-zero id from a box flagged IsPrimaryData.
                    // After loading, the content name is cleared and focus moves on to the next
                    // field.
                    if (Id != 0 && txtSource.IsPrimaryData)
                    {
                        ItemData = new ItemsViewModel(UserAccessLevel, Convert.ToInt32(Id));
                        DataContext = ItemData;
                        cmdSave.Content = "Update";
                        DisplayGrid.GridContentName = string.Empty;
                        txtSource.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back)
                {
                    // Backspace is marked handled, the grid is flagged, and focus goes back to the
                    // source box so the user can keep typing the filter.
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    txtSource.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// The source box is always txtSearch. Setting the content name to "Items" before the flow
        /// handler runs ties the selection to items; after a successful load the name is cleared
        /// again.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox txtSource = txtSearch;
                if (e.Key == Key.Return)
                {
                    int Id = 0;
                    e.Handled = true;
                    SearchDataGrid.GridContentName = "Items";
                    Id = WinCntrl.DataGridEnterKeyFlowHandler(txtSource, SearchDataGrid); //Pass source text box and source grid
                    if (Id != 0)
                    {
                        ItemData = new ItemsViewModel(UserAccessLevel, Convert.ToInt32(Id));
                        DataContext = ItemData;
                        cmdSave.Content = "Update";
                        SearchDataGrid.GridContentName = string.Empty;
                        // After an item loads, focus moves to AddData so editing can start.
                        AddData.Focus();
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    txtSource.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            // Clear and the window's Loaded event both reset to a blank item and put focus in the
            // code box.
            ReFreshScreen();
            txtCode.Focus();
        }

        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            txtCode.Focus();
        }

        /// <summary>
        /// Builds a row filter for the search grid from the checked option: a name column matched
        /// anywhere through Util.Listname, or a code column matched as a prefix. For example, with
        /// the item option checked and text ab'c, the code part is Itemcode Like 'ab''c%'. If no
        /// option is checked, an empty string is returned.
        /// </summary>
        string GetFilterStr(HTextBox Input)
        {
            string FilterStr = "";
            // Single quotes are doubled because the text sits inside a quoted filter literal; an
            // unescaped quote would end the literal early.
            string CodeText = Input.Text.Replace("'", "''");
            if (optItemWise.IsChecked == true)
            {
                FilterStr = "ItemListName like '%" + Util.Listname(Input.Text) + "%' Or Itemcode Like '" + CodeText + "%'";
            }
            else if (optCatWise.IsChecked == true)
            {
                FilterStr = "CatListName like '%" + Util.Listname(Input.Text) + "%' Or ItemCatCode Like '" + CodeText + "%'";
            }
            else if (optGrpWise.IsChecked == true)
            {
                FilterStr = "GrpListName like '%" + Util.Listname(Input.Text) + "%' Or ItemGroupCode Like '" + CodeText + "%'";
            }
            else if (optComWise.IsChecked == true)
            {
                FilterStr = "TaxGrpListName like '%" + Util.Listname(Input.Text) + "%' Or TaxGrpCode Like '" + CodeText + "%'";
            }
            return FilterStr;
        }

        #region Item Price List

        private void cmdPriceList_Click_1(object sender, RoutedEventArgs e)
        {
            // A "Save" caption means a new item. In that case the price list is built with
            // NewItemPriceList the first time the flyout opens for it, and again when its MRP has
            // changed.
            if (Convert.ToString(cmdSave.Content) == "Save")
            {
                // The comparison is by object reference. Loading or clearing an item creates a new
                // ItemsViewModel, which forces a rebuild even if the MRP is the same.
                if (PriceListBuiltFor != ItemData || PriceListBuiltMrp != ItemData.Mrp)
                {
                    ItemData.ItemPriceList = ItemData.NewItemPriceList();
                    DataContext = ItemData;
                    PriceListBuiltFor = ItemData;
                    PriceListBuiltMrp = ItemData.Mrp;
                }
                FlOPriceList.IsOpen = !FlOPriceList.IsOpen;
            }
            else if (Convert.ToInt32(txtCode.Tag) != 0)
            {
                FlOPriceList.IsOpen = !FlOPriceList.IsOpen;
            }
        }

        #endregion

        #region Opening stock quantity
        /// <summary>
        /// Uses the same gate as the price list button, but the opening stock flyout is only
        /// toggled and never rebuilt.
        /// </summary>
        private void cmdOpeningStock_Click_1(object sender, RoutedEventArgs e)
        {
            if (Convert.ToString(cmdSave.Content) == "Save")
            {
                FlOOpeningStock.IsOpen = !FlOOpeningStock.IsOpen;
            }
            else if (Convert.ToInt32(txtCode.Tag) != 0)
            {
                FlOOpeningStock.IsOpen = !FlOOpeningStock.IsOpen;
            }
        }

        /// <summary>
        /// Enter navigation for the opening stock grid. The row comes from the first selected cell,
        /// and the column comes from Dg.GetFocusCell.
        /// </summary>
        private void KeyPressItemDetDataGrid(object sender, KeyEventArgs e)
        {
            string Code;
            int colindex;
            int rowindex;
            Code = string.Empty;
            colindex = 0;
            rowindex = 0;

            // This needs at least one selected cell; a key with none selected is ignored.
            if (OpeningStockDisplayGrid.SelectedCells.Count == 0)
                return;
            // This checks the current cell and its column before deciding where Enter should move.
            DataGridCell cell = Dg.GetCell(OpeningStockDisplayGrid.SelectedCells[0]);
            colindex = Dg.GetFocusCell(sender, e);
            rowindex = Dg.GetRowIndex(cell);

            DataGridCell cellid = Dg.GetCell(rowindex, colindex, OpeningStockDisplayGrid);
            if (cellid.Content is TextBox)
            {
                Code = (cellid.Content as TextBox).Text;
            }

            if (e.Key == Key.Return)
            {
                // Enter in columns 0 to 2 or 4 to 5 moves one cell to the right in the same row,
                // for example column 2 to column 3.
                if ((colindex >= 0 && colindex <= 2) || (colindex >= 4 && colindex <= 5))
                {
                    e.Handled = true;
                    var cell1 = Dg.GetCell(rowindex, colindex + 1, OpeningStockDisplayGrid);
                    cell1.IsSelected = true;
                    cell1.Focus();
                }
                else if (colindex == 3 || colindex == 6)
                {
                    // Column 3 ends the row unless MaintainBatch is true, in which case Enter
                    // continues into columns 4 to 6. Column 6 wraps back to column 0. In the two
                    // wrap branches e.Handled is not set, so the grid's own Enter handling also
                    // runs.
                    if (colindex == 3 && ItemData.MaintainBatch == false)
                    {
                        var cell2 = Dg.GetCell(rowindex, 0, OpeningStockDisplayGrid);
                        cell2.IsSelected = true;
                        cell2.Focus();
                    }
                    else if (colindex == 3 && ItemData.MaintainBatch == true)
                    {
                        e.Handled = true;
                        var cell2 = Dg.GetCell(rowindex, colindex + 1, OpeningStockDisplayGrid);
                        cell2.IsSelected = true;
                        cell2.Focus();
                    }
                    else if (colindex == 6)
                    {
                        var cell2 = Dg.GetCell(rowindex, 0, OpeningStockDisplayGrid);
                        cell2.IsSelected = true;
                        cell2.Focus();
                    }
                }
            }
            else if (e.Key != Key.Up && e.Key != Key.Down && e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up)
            {
                OpeningStockDisplayGrid.BeginEdit();
            }
        }
        /// <summary>
        /// Enter navigation for the price list grid, working the same way as the opening stock grid
        /// but only across columns 4 to 6. Column 4 or 5 steps right and column 6 wraps to column
        /// 4. Enter in columns 0 to 3 gets no special handling here.
        /// </summary>
        private void PriceDisplayGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            string Code;
            int colindex;
            int rowindex;

            Code = string.Empty;
            colindex = 0;
            rowindex = 0;

            if (PriceDisplayGrid.SelectedCells.Count == 0)
                return;
            DataGridCell cell = Dg.GetCell(PriceDisplayGrid.SelectedCells[0]);
            colindex = Dg.GetFocusCell(sender, e);
            rowindex = Dg.GetRowIndex(cell);

            DataGridCell cellid = Dg.GetCell(rowindex, colindex, PriceDisplayGrid);
            if (cellid.Content is TextBox)
            {
                Code = (cellid.Content as TextBox).Text;
            }

            if (e.Key == Key.Return)
            {
                if (colindex >= 4 && colindex <= 5)
                {
                    e.Handled = true;
                    var cell1 = Dg.GetCell(rowindex, colindex + 1, PriceDisplayGrid);
                    cell1.IsSelected = true;
                    cell1.Focus();
                }
                else if (colindex == 6)
                {
                    var cell1 = Dg.GetCell(rowindex, 4, PriceDisplayGrid);
                    cell1.IsSelected = true;
                    cell1.Focus();
                }
            }
            else if (e.Key != Key.Up && e.Key != Key.Down && e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up)
            {
                PriceDisplayGrid.BeginEdit();
            }
        }

        #endregion




    }
}
