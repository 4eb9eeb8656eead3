/*
 * Edits many items at once in a grid bound to an ItemsMultipleEdit view model, which is the
 * window's DataContext and is rebuilt by ReFreshScreen. cmdLoad_Click asks the view model to load
 * items. Saving goes through ItemsViewModel.Save, either for every row with a nonzero ItemId or
 * for the selected row alone. The grid handlers share IsEditingRow and _currentEditingRow to keep
 * a row in edit mode while its column-13 cell is edited and to refuse edits to other rows
 * meanwhile. The stock and pricing dialog handlers set the same flag after they commit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Data;
using System.Collections.ObjectModel;
using MahApps.Metro.Controls;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmItemsBulkEdit.xaml
    /// </summary>
    public partial class frmItemsBulkEdit : HWindow
    {
        #region Data Members

        WindowControlFlow WinCntrl = new WindowControlFlow();
        FetchData GetData = new FetchData();
        ExcelHelper Exc = new ExcelHelper();
        SaveData Save = new SaveData();
        HUtil Util = new HUtil();

        /// <summary>
        /// Lookup rows, replaced whenever a bound text box gets focus.
        /// </summary>
        DataTable DispGridData = new DataTable();
        DataTable Dt = new DataTable();


        string UserAccessLevel = "";

        /// <summary>
        /// The view model the grid binds to; replacing it together with DataContext swaps every
        /// binding to the new instance.
        /// </summary>
        ItemsMultipleEdit ItemGrpEdit;

        /// <summary>
        /// Created in code rather than declared in markup; the text-box lookup handlers fill and
        /// filter it.
        /// </summary>
        HDataGrid DisplayGrid = new HDataGrid();

        DataGridHelper Dg = new DataGridHelper();

       

        private int ItemId=0;
        int i;
        /// <summary>
        /// True while a row must stay in edit mode; RowEditEnding cancels commits for as long as it
        /// is set.
        /// </summary>
        private bool IsEditingRow;
        /// <summary>
        /// The row whose column-13 cell started editing first; BeginningEdit refuses column-13
        /// edits in any other row.
        /// </summary>
        private DataGridRow _currentEditingRow;
        /// <summary>
        /// Column index of the cell that last received a key in KeyPressItemDetDataGrid.
        /// </summary>
        private int ItemGridCurCol;

        #endregion

        /// <summary>
        /// SetParent attaches both dialogs to MainGrid before they are used.
        /// </summary>
        public frmItemsBulkEdit(string UserAccessLevel)
        {
            this.InitializeComponent();
            this.DlgItemPricing.SetParent(MainGrid);
            this.DlgItemOpening.SetParent(this.MainGrid);
            ItemGrpEdit = new ItemsMultipleEdit(UserAccessLevel);
            DataContext = ItemGrpEdit;
            // Runs before UserAccessLevel is assigned, so the view model built here gets the empty
            // string. The Loaded handler refreshes again once the field is set.
            this.ReFreshScreen();
            this.UserAccessLevel = UserAccessLevel;
        }

        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            this.ReFreshScreen();
        }

        /// <summary>
        /// A new view model discards any loaded rows and unsaved edits.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                ItemGrpEdit = new ItemsMultipleEdit(UserAccessLevel);
                DataContext = ItemGrpEdit;
                cmdSave.Content = "Save";
            }
            catch (Exception exc)
            {
                Util.ErrLogger(exc.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }

        /// <summary>
        /// Same lookup behaviour as the item group window, filling the code-created DisplayGrid
        /// from the box's GridDataName.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    HTextBox hTxt = (HTextBox)sender;
                    hTxt.IsEmpty = false;
                    hTxt.SelectAll();

                    if (hTxt.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = hTxt.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(hTxt.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(hTxt, DisplayGrid, DispGridData, "");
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
        /// Return, Back and Down go to the WindowControlFlow handlers. Other keys re-filter the
        /// lookup grid for bound boxes.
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
                    HTextBox tBox = (HTextBox)sender;
                    if (tBox.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(tBox, DisplayGrid, DispGridData, "");
                    }

                }
            }
            catch (Exception exc)
            {
                Util.ErrLogger(exc.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }

        /// <summary>
        /// Saves every row whose ItemId is not 0. Each Save result is ignored, so no message is
        /// shown.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            foreach (ItemsViewModel Itpm in ItemGrpEdit.ItemsList)
            {
                if (Itpm.ItemId != 0)
                {
                   bool p= Itpm.Save();
                }
            }
        }

        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            this.ReFreshScreen();               
        }

        private void SchemeDisplayGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// With nothing selected and focus at cell (0,0), selects the first row and focuses its
        /// first cell. ContainerFromItem returns null for a row that has no generated container,
        /// and then nothing happens.
        /// </summary>
        private void ItemsGrid_GotFocus_1(object sender, RoutedEventArgs e)
        {

            int ColIndex = 0;
            int RowIndex = 0;

            ColIndex = Dg.GetFocusColIndex(sender, e);
            RowIndex = Dg.GetFocusRowIndex(sender, e);
            if (this.ItemsGrid.SelectedItem == null && ColIndex == 0 && RowIndex == 0 && this.ItemsGrid.Items.Count > 0)
            {
                DataGridRow CurRow = this.ItemsGrid.ItemContainerGenerator.ContainerFromItem(this.ItemsGrid.Items[0]) as DataGridRow;
                if (CurRow != null)
                {
                    CurRow.IsSelected = true;
                    DataGridCell dc = Dg.GetCell(0, 0, this.ItemsGrid);
                    dc.IsSelected = true;
                    dc.Focus();
                }

            }
        }

        /// <summary>
        /// Starting an edit in column 13 records the row and sets the flag. While the flag is set,
        /// a column-13 edit in another row is cancelled. An edit in any other column clears the
        /// flag.
        /// </summary>
        private void ItemsGrid_BeginningEdit_1(object sender, DataGridBeginningEditEventArgs e)
        {
            int ColIndex = Dg.FindColIndex(e.Column);
            int RowIndex = Dg.FindRowIndex(e.Row);

            if (ColIndex == 13)
            {
                if (!this.IsEditingRow)
                {
                    this.IsEditingRow = true;
                    this._currentEditingRow = e.Row;
                }
                // Block any potential cell editing, outside the current editing row
                else if (e.Row != this._currentEditingRow)
                {
                    e.Cancel = true;
                }
            }
            else
            {
                this.IsEditingRow = false;
            }
        }

        private void ItemsGrid_RowEditEnding_1(object sender, DataGridRowEditEndingEventArgs e)
        {
            int RowIndex = Dg.FindRowIndex(e.Row);

            // Cancelling clears the flag, so a later commit or edit in another row is no longer
            // blocked.
            if (e.EditAction == DataGridEditAction.Cancel)
            {
                this.IsEditingRow = false;
                return;
            }
            // Keep the row in edit mode while it is still flagged as being edited
            if (e.EditAction == DataGridEditAction.Commit)
            {
                e.Cancel = this.IsEditingRow;
            }
        }

        /// <summary>
        /// Locates the focused cell from the first selected cell's row and the focus column.
        /// </summary>
        private void KeyPressItemDetDataGrid(object sender, KeyEventArgs e)
        {
            string cellValue = string.Empty;
            int colIndex = 0;
            int rowIndex = 0;
            // This needs at least one selected cell; an empty selection is ignored.
            if (this.ItemsGrid.SelectedCells.Count == 0)
                return;
            DataGridCell dc = Dg.GetCell(this.ItemsGrid.SelectedCells[0]);
            colIndex = Dg.GetFocusCell(sender, e);
            ItemGridCurCol = colIndex;
            rowIndex = Dg.GetRowIndex(dc);
            DataGridCell dc1 = Dg.GetCell(rowIndex, colIndex, this.ItemsGrid);

            if (dc1.Content is TextBox)
            {
                cellValue = ((TextBox)dc1.Content).Text;
            }

            // Return does nothing here, leaving Enter to the grid.
            if (e.Key == Key.Return)
            {
            }

            else if (e.Key == Key.Up)
            {
                // Up clears the flag, so the next commit of the row is allowed.
                IsEditingRow = false;
            }
            else if (e.Key == Key.Down || colIndex == 13 || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up)
            {
            }
            else
            {
                // Any other key starts editing. For example, typing 5 in column 2 calls BeginEdit,
                // while typing 5 in column 13 does not.
                this.ItemsGrid.BeginEdit();
            }
        }
      
        /// <summary>
        /// Saves only the selected row; a confirmation appears only when Save returns true.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            ItemsViewModel Itm = (ItemsViewModel)ItemsGrid.SelectedItem;
            if (Itm == null)
                return;
         
            if (Itm.ItemId != 0)
            {
                bool IsSave = Itm.Save();
                if(IsSave)
                {
                    MessageBox.Show("Item has been Saved");
                }
            }
            else
            {
                // A row with ItemId 0 is not saved, and this message is shown instead.
                MessageBox.Show("Item already Saved");
            }
           
        }

        private void cmdLoad_Click(object sender, RoutedEventArgs e)
        {
            ItemGrpEdit.LoadItems();
        }

        private void cmbItemCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Commits the row first, so the dialog opens on committed values.
        /// </summary>
        private void OpeningStock_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<OpeningStock> ItemOpnStock = new ObservableCollection<OpeningStock>();
            ItemsViewModel Itm = (ItemsViewModel)ItemsGrid.SelectedItem;
            if (Itm == null)
                return;
            this.ItemsGrid.CommitEdit(DataGridEditingUnit.Row, true);
            // The collection the dialog returns replaces the row's opening-stock list.
            ItemOpnStock = DlgItemOpening.ShowHandlerDialog(Itm.ItemName, Itm.ItemOpening, Itm.MaintainBatch);
            Itm.ItemOpening = ItemOpnStock;
            // Setting the flag makes RowEditEnding hold the next commit of this row, keeping it in
            // edit mode.
            this.IsEditingRow = true;
        }

        /// <summary>
        /// Follows the same steps as OpeningStock_Click, but for the price list: commit, open the
        /// dialog, store its result and set the flag.
        /// </summary>
        private void ItemPricing_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<PriceList> ItemPriceList = new ObservableCollection<PriceList>();
            ItemsViewModel Itm = (ItemsViewModel)ItemsGrid.SelectedItem;
            if (Itm == null)
                return;
            this.ItemsGrid.CommitEdit(DataGridEditingUnit.Row, true);
            ItemPriceList = DlgItemPricing.ShowHandlerDialog(Itm.ItemName, Itm.ItemPriceList);
            Itm.ItemPriceList = ItemPriceList;
            this.IsEditingRow = true;
        }
    }

}
