/*
 * Edits manufacturing vouchers. Each voucher has a header (series, voucher number, date, source
 * and destination godown) and item rows held in an observable collection bound to ItemsGrid. Each
 * row carries a DataTable of the component items it consumes. ReFreshScreen resets the window, and
 * choosing a series fetches the next voucher number. Picking from the item popup fills the
 * selected row, and Enter in column 3 fetches that row's raw-material composition.
 * AccountTotalsCalc sums component quantities and costs across all rows, and cmdSave_Click sends
 * the header, item rows and flattened compositions to SaveData. Existing vouchers load through
 * LoadScreenData from the lookup grid, the search grid or the history flyout, which sets the Save
 * button caption to "Update"; that caption is the mode flag that later save and series logic
 * reads. IsEditingRow and _currentEditingRow are shared by the grid edit events so that a row
 * stays in edit until its last column is passed.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MahApps.Metro.Controls;

namespace LanvoLor
{
    public partial class frmManufacturingVch : MetroWindow
    {
        /// <summary>
        /// Header values for one save; cmdSave_Click overwrites every field on each save rather
        /// than creating a new instance.
        /// </summary>
        DataStructs.SaveManufacturingVch SaveManufacturingVch = new DataStructs.SaveManufacturingVch();
        /// <summary>
        /// Row whose item cell started the current edit; set in ItemsGrid_BeginningEdit_1 and used
        /// by DisplayGrid_PreviewKeyDown_1 to put focus back on that row after an item is picked;
        /// ReFreshScreen sets it to null.
        /// </summary>
        private DataGridRow _currentEditingRow;
        /// <summary>
        /// Item list behind ItemsChildDisplayGrid; it is reloaded whenever the item cell begins
        /// editing or a key is typed in column 1.
        /// </summary>
        DataTable Dt = new DataTable();
        /// <summary>
        /// Lookup rows shared by DisplayGrid and SearchDataGrid; whichever text box gains focus
        /// last reloads it, so both grids read the latest load.
        /// </summary>
        DataTable DispGridData = new DataTable();
        DataTable MastDataViewEdit = new DataTable();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();
        DataGridHelper Dg = new DataGridHelper();
        WindowControlFlow WinCntrl = new WindowControlFlow();
        /// <summary>
        /// Last voucher number returned by GetVoucherNo for the chosen series.
        /// </summary>
        int Vno = 1;
        /// <summary>
        /// Number of popup items matching the current filter; a Down arrow in column 1 moves into
        /// the popup only while this is above 0. The local i in ReCalculateSlno hides this field.
        /// </summary>
        int i;
        string DataString = string.Empty;
        string DataId = string.Empty;
        string FormType = string.Empty;
        string LstName = string.Empty;
        /// <summary>
        /// Comes from the voucher-number query; when false, focusing txtVno disables it and skips
        /// to the date, so the number cannot be typed.
        /// </summary>
        bool IsManual;
        /// <summary>
        /// True while an item-cell edit is pending; ItemsGrid_RowEditEnding_1 cancels commits while
        /// it is set, and it is cleared by Enter in column 6, the Up arrow, a cancelled edit,
        /// beginning an edit outside column 1, or ReFreshScreen.
        /// </summary>
        bool IsEditingRow;
        bool FullItemList;
        int ItemGridCurCol;
        double ItemTotal;
        string UserAccessLevel = "";
        /// <summary>
        /// Bound to ItemsGrid; ReFreshScreen swaps in a new instance and rebinds, so references to
        /// the old collection go stale after a refresh.
        /// </summary>
        ManufacturingVchItemsCollection ManufacturingVchItems = new ManufacturingVchItemsCollection();

        /// <summary>
        /// The access level is kept for Util.ValidateRights, which each save checks against the
        /// save mode.
        /// </summary>
        public frmManufacturingVch(string UserAccessLevel)
        {
            InitializeComponent();
            ItemsGrid.ItemsSource = ManufacturingVchItems;
            this.UserAccessLevel = UserAccessLevel;
        }

        /// <summary>
        /// Numbers the rows 1..n in collection order, for example three rows become 1, 2, 3; it
        /// runs when an item is picked, before the picked row's own Slno is set.
        /// </summary>
        private void ReCalculateSlno()
        {
            int i = 1;
            foreach (var item in ManufacturingVchItems)
            {
                item.Slno = i;
                i += 1;
            }
        }

        /// <summary>
        /// Resets the screen, then fills the header from the master query for the given voucher id
        /// and loads its item rows and component totals. The voucher id goes to cmbSeries.Tag and
        /// the godown ids go to the Tag of each godown text box, which is where cmdSave_Click reads
        /// them back.
        /// </summary>
        private void LoadScreenData(int Id, bool IsSalesOrder = false)
        {
            try
            {
                // Refreshing first empties the item collection and puts the button back to "Save";
                // callers switch it to "Update" after this returns.
                ReFreshScreen();
                MastDataViewEdit.Clear();

                MastDataViewEdit = GetData.GetMastDataForViewEdit("ManufacturingVchMaster", Id, 1, 24, 1);
                foreach (DataRow dataRow in MastDataViewEdit.Rows)
                {
                    cmbSeries.Tag = Convert.ToInt32(dataRow["ManufacturingVchId"].ToString());
                    cmbSeries.Text = dataRow["Series"].ToString().Trim();
                    txtVno.Text = dataRow["Vno"].ToString().Trim();
                    DtpEntryDate.SelectedDate = Convert.ToDateTime(dataRow["TransactionDate"].ToString());
                    txtSourceGodown.Text = dataRow["SourceGodownName"].ToString().Trim();
                    txtSourceGodown.Tag = Convert.ToInt32(dataRow["SourceGodownId"].ToString());
                    txtDestinationGodown.Text = dataRow["DestinationGodown"].ToString().Trim();
                    txtDestinationGodown.Tag = Convert.ToInt32(dataRow["DestinationGodownId"].ToString());
                    // Child rows and totals are loaded inside the loop, so they are filled only
                    // when the master query returns a row.
                    LoadScreenChildData(Id);
                    AccountTotalsCalc();
                }
            }
            catch (Exception ex)
            {
                // On failure the error is logged and the screen keeps whatever was filled before
                // the exception.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Turns each child row of the voucher into a view model and adds it to the bound
        /// collection. A conversion failure on any row ends the loop, and rows already added stay
        /// in the grid.
        /// </summary>
        private void LoadScreenChildData(int Id, bool IsPurchaseOrder = false)
        {
            try
            {
                DataTable dataTable = new DataTable();
                dataTable.Clear();
                dataTable = GetData.GetMastDataForViewEdit("ManufacturingVchItemChild", Id, 1, 24, 1);
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    ManufacturingVchViewModel viewModels = new ManufacturingVchViewModel();
                    viewModels.Slno = (int)dataRow["Slno"];
                    viewModels.ItemName = dataRow["ItemName"].ToString().Trim();
                    viewModels.ItemId = (int)dataRow["ItemId"];
                    viewModels.ItemBaseUnitId = (int)dataRow["ItemBaseUnitId"];
                    viewModels.ItemBaseUnitName = dataRow["ItemBaseUnitName"].ToString().Trim();
                    // The unit choices for the row are its base unit followed by "OUTER" and
                    // "CASES".
                    viewModels._InputUnitList.Add(dataRow["ItemBaseUnitName"].ToString().Trim());
                    viewModels._InputUnitList.Add("OUTER");
                    viewModels._InputUnitList.Add("CASES");
                    viewModels.Unit = dataRow["Unit"].ToString().Trim();
                    viewModels.MRP = Convert.ToDouble(dataRow["Mrp"]);
                    viewModels.SalesMargin = Convert.ToDouble(dataRow["SalesMargin"]);
                    viewModels.MarginOnMrp = Convert.ToDouble(dataRow["MarginOnMrp"]);
                    viewModels.OuterPerCase = (int)dataRow["OuterPerCase"];
                    viewModels.NosPerOuter = (int)dataRow["NosPerOuter"];
                    viewModels.MaintainBatch = (bool)dataRow["MaintainBatch"];
                    viewModels.MaintainPartNo = (bool)dataRow["MaintainPartNo"];
                    viewModels.MrpTax = (bool)dataRow["MrpTax"];
                    viewModels.MrpInclOfTax = (bool)dataRow["MrpInclOfTax"];
                    viewModels.Qty = Convert.ToDouble(dataRow["Qty"]);
                    viewModels.InputRate = Convert.ToDouble(dataRow["InputRate"]);
                    viewModels.SelRate = Convert.ToDouble(dataRow["SelRate"]);
                    // SelRate and SellingPrice both take the stored SelRate column; GetItemDet
                    // later saves SellingPrice under the SelRate name.
                    viewModels.SellingPrice = Convert.ToDouble(dataRow["SelRate"]);
                    // The composition is fetched per item using the voucher id and the item id.
                    viewModels.ItemsComposition = GetItemCmpConf(Id, viewModels.ItemId, 1);
                    // Called after every field, including the composition, has been set.
                    viewModels.CalculateValues();
                    ManufacturingVchItems.Add(viewModels);
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Builds the command text from the voucher id and the item id, for example 12 and 7 give
        /// "GetManufacturingVchItemCmpDet 12, 7", and runs it through PurchaseWindowTaxConf.
        /// </summary>
        private DataTable GetItemCmpConf(int PurchaseId = 0, int ItemId = 0, int ItemSlno = 1)
        {
            DataTable dataTable = new DataTable();
            return GetData.PurchaseWindowTaxConf("GetManufacturingVchItemCmpDet " + PurchaseId.ToString() + ", " + ItemId.ToString() + "");
        }

        /// <summary>
        /// Steps run in order: reject a zero quantity total, validate the date against the
        /// financial-year start, require a series, build the header, pick the mode, check rights,
        /// save, then refresh the screen.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            // getQtyTot counts only rows with an item picked, so rows that have items but all-zero
            // quantities also stop the save here.
            if (getQtyTot() == 0)
            {
                MessageBox.Show("No Items to Save");
                return;
            }
            string Mode = "";
            // A cleared date picker converts to DateTime.MinValue before validation.
            if (Util.ValidateInputDate(Convert.ToDateTime(DtpEntryDate.SelectedDate), HorizonMainClass.CompanyInfo.FinYearBegining) != true)
            {
                MessageBox.Show("Invalid Date");
                return;
            }

            // The caption is "Save" for a new voucher and "Update" once a voucher has been loaded.
            Mode = cmdSave.Content.ToString();
            if (cmbSeries.SelectedValue != null)
            {

                try
                {

                    // Convert.ToInt32 turns a null Tag into 0.
                    SaveManufacturingVch.ManufacturingVchId = Convert.ToInt32(cmbSeries.Tag);
                    SaveManufacturingVch.Series = cmbSeries.SelectedValue.ToString().Trim();
                    // A voucher number that does not parse as an integer throws here, and the
                    // catch below logs the error.
                    SaveManufacturingVch.Vno = Convert.ToInt32(txtVno.Text.Trim());
                    SaveManufacturingVch.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                    SaveManufacturingVch.TransactionDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
                    SaveManufacturingVch.SourceGodown = Convert.ToInt32(txtSourceGodown.Tag);
                    SaveManufacturingVch.DestinationGodown = Convert.ToInt32(txtDestinationGodown.Tag);

                    if (Mode == "Save")
                    {
                        SaveManufacturingVch.SaveMode = "SAVE";
                    }
                    else
                    {
                        SaveManufacturingVch.SaveMode = "UPDATE";
                    }
                    // The delete checkbox overrides both Save and Update.
                    if (chkDelete.IsChecked == true)
                    {
                        SaveManufacturingVch.SaveMode = "DELETE";
                    }

                    // Rights are checked against the button caption ("Save" or "Update"), or
                    // against "Delete" when SaveMode is DELETE.
                    if (Util.ValidateRights(UserAccessLevel, SaveManufacturingVch.SaveMode == "DELETE" ? "Delete" : Mode.ToString()))
                    {

                        // The item rows and the flattened component rows are passed together with
                        // the header.
                        Save.SaveManufacturingVch(SaveManufacturingVch, GetItemDet(), GetItemCmpDet());
                    }
                    else
                    {
                        MessageBox.Show("Insufficient Rights");
                    }

                    // The screen is refreshed after any save attempt that does not throw,
                    // including one refused for insufficient rights, so the entry is cleared
                    // either way.
                    ReFreshScreen();

                }
                catch (Exception ex)
                {
                    // Exception messages that start with "##" are shown to the user as they are;
                    // every other message is only logged.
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
            else
            {
                // Without a series nothing is saved and focus returns to the series box.
                MessageBox.Show("Please Select Series");
                cmbSeries.Focus();
            }
        }

        /// <summary>
        /// Flattens every row's composition into one table. Its schema is cloned from a fresh view
        /// model's ItemsComposition, so an empty collection still yields the right columns. Rows
        /// are projected to the saved columns with Slno fixed at 0.
        /// </summary>
        private DataTable GetItemCmpDet()
        {
            DataTable dataTable = new DataTable();
            DataTable dataTable1 = new DataTable();
            dataTable1 = new ManufacturingVchViewModel().ItemsComposition.Clone();
            foreach (var current in ManufacturingVchItems)
            {
                dataTable1.Merge(current.ItemsComposition);
            }

            var vals = from b in dataTable1.AsEnumerable()
                       select new
                       {
                           Slno = 0,
                           ItemId = b.Field<int>("ItemId"),
                           ProductCompositionId = b.Field<int>("ProductCompositionId"),
                           ComponentItemId = b.Field<int>("ComponentItemId"),
                           Qty = b.Field<decimal>("Qty"),
                           RawMaterialCost = b.Field<decimal>("RawMaterialCost"),
                       };
            var result = vals.ToList();

            dataTable = Util.ToDataTable(result);
            return dataTable;
        }

        /// <summary>
        /// Sums Qty over GetItemDet's rows and rounds to two places; for example 1.234 and 2.5 give
        /// 3.734, stored as 3.73. An empty table skips Compute and returns 0.
        /// </summary>
        private double getQtyTot()
        {
            double qtyTotal = 0;
            // Select("") returns all rows, so this checks only that at least one item row exists.
            if (GetItemDet().Select("").Count() > 0)
            {
                qtyTotal += Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(Qty)", "").ToString()), 2);
            }
            return qtyTotal;
        }

        /// <summary>
        /// Projects the item rows into the table shape that SaveData receives. Rows with no item
        /// picked (ItemId 0) are left out, and SelRate is taken from SellingPrice.
        /// </summary>
        private DataTable GetItemDet()
        {
            DataTable dataTable = new DataTable();
            var vals = from b in ManufacturingVchItems.AsEnumerable()
                       where b.ItemId != 0
                       select new
                       {
                           Slno = b.Slno,
                           ItemId = b.ItemId,
                           Mrp = b.MRP,
                           Unit = b.Unit,
                           Qty = b.Qty,
                           InputRate = b.InputRate,
                           SelRate = b.SellingPrice,
                           BaseUnitId = b.ItemBaseUnitId,
                           SalesMargin = b.SalesMargin,
                           MarginOnMrp = b.MarginOnMrp,
                           OuterPerCase = b.OuterPerCase,
                           NosPerOuter = b.NosPerOuter,
                           MaintainBatch = b.MaintainBatch,
                           MaintainPartNo = b.MaintainPartNo,
                           MrpTax = b.MrpTax,
                           MrpInclOfTax = b.MrpInclOfTax,
                           OuterRate = b.OuterRate,
                           CaseRate = b.CaseRate,
                           BaseUnitRate = b.BaseUnitRate,
                           BaseUnitQty = b.BaseUnitQty,
                           OuterQty = b.OuterQty,
                           CaseQty = b.CaseQty,
                           LandingCost = b.LandingCost
                       };
            var result = vals.ToList();

            dataTable = Util.ToDataTable(result);
            return dataTable;
        }

        /// <summary>
        /// Keyboard handling for ItemsGrid, chosen by the focused column and the key. Enter moves
        /// through the columns, refetches the composition in column 3 and ends the row in column 6.
        /// In column 1, typing filters the item popup and Down enters it. In other columns, any key
        /// except an arrow opens the cell for editing.
        /// </summary>
        private void KeyPressItemDetDataGrid(object sender, KeyEventArgs e)
        {
            string text = string.Empty;
            int focusCol = 0;
            int rowIndex = 0;
            // Nothing is done when no cell is selected.
            if (ItemsGrid.SelectedCells.Count == 0)
                return;
            DataGridCell currentCell = Dg.GetCell(ItemsGrid.SelectedCells[0]);
            focusCol = Dg.GetFocusCell(sender, e);
            ItemGridCurCol = focusCol;
            rowIndex = Dg.GetRowIndex(currentCell);
            DataGridCell cell = Dg.GetCell(rowIndex, focusCol, ItemsGrid);
            // The text in the editing box of the focused cell is used below to filter the item
            // popup.
            if (cell.Content is TextBox)
            {
                text = ((TextBox)cell.Content).Text;
            }
            if (e.Key == Key.Return)
            {
                // Enter in column 1 jumps to Save whenever the collection already holds rows; only
                // an empty collection moves on to column 2.
                if (focusCol == 1)
                {
                    if (ManufacturingVchItems.Count() != 0)
                    {
                        e.Handled = true;
                        cmdSave.Focus();
                        return;
                    }
                    e.Handled = true;
                    DataGridCell cell2 = Dg.GetCell(rowIndex, 2, ItemsGrid);
                    cell2.IsSelected = true;
                    cell2.Focus();
                    return;
                }
                else
                {
                    // Enter in column 3 fetches the composition for the row's item and base-unit
                    // quantity; for example item 7 with quantity 24 gives "GetRawMaterial 7, 24".
                    // The composition is refetched only here, so it reflects the quantity at the
                    // moment Enter is pressed.
                    if (focusCol == 3)
                    {
                        e.Handled = true;
                        ManufacturingVchViewModel dSales = (ManufacturingVchViewModel)ItemsGrid.SelectedItem;
                        DataTable result = GetData.PurchaseWindowTaxConf("GetRawMaterial " + dSales.ItemId.ToString() + ", " + dSales.BaseUnitQty.ToString() + "");

                        dSales.ItemsComposition = result;
                        dSales.CalculateValues();
                        AccountTotalsCalc();
                        DataGridCell cell2 = Dg.GetCell(rowIndex, focusCol + 1, ItemsGrid);
                        cell2.IsSelected = true;
                        cell2.Focus();
                        return;
                    }
                    // Enter in columns 2, 4 and 5 recalculates the component totals and moves one
                    // column right.
                    switch (focusCol)
                    {
                        case 2:
                        case 4:
                        case 5:
                            e.Handled = true;
                            AccountTotalsCalc();
                            DataGridCell cell2 = Dg.GetCell(rowIndex, focusCol + 1, ItemsGrid);
                            cell2.IsSelected = true;
                            cell2.Focus();
                            return;
                    }
                    // Enter in column 6 ends the row by clearing IsEditingRow so the row edit can
                    // commit, then returns to column 1. e.Handled is not set, so the grid's own
                    // Enter handling also runs.
                    if (focusCol == 6)
                    {
                        IsEditingRow = false;
                        DataGridCell cell2 = Dg.GetCell(rowIndex, 1, ItemsGrid);
                        cell2.IsSelected = true;
                        cell2.Focus();
                        return;
                    }
                }
            }
            else
            {
                if (e.Key == Key.Escape)
                {
                    // Escape in column 1 only hides the item popup when it is showing.
                    if (focusCol == 1 && ItemsChildDisplayGrid.Visibility != Visibility.Hidden)
                    {
                        ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                        return;
                    }
                }
                else
                {
                    if (e.Key == Key.Up)
                    {
                        // Up clears the editing flag and leaves the key to the grid's default
                        // handling.
                        IsEditingRow = false;
                        return;
                    }
                    if (e.Key == Key.Down)
                    {
                        // Down moves into the popup's first row only when the popup is visible and
                        // the filter matched at least one item.
                        if (focusCol == 1 && ItemsChildDisplayGrid.Visibility == Visibility.Visible && i > 0)
                        {
                            e.Handled = true;
                            ItemsChildDisplayGrid.Focus();
                            ItemsChildDisplayGrid.CurrentCell = new DataGridCellInfo(ItemsChildDisplayGrid.Items[0], ItemsChildDisplayGrid.Columns[0]);
                            return;
                        }
                    }
                    else
                    {
                        if (focusCol == 1)
                        {
                            // Any other key in column 1 reloads the item list; the filter is
                            // applied only while the popup is visible.
                            FullItemList = !FullItemList;
                            Dt = ItemList();
                            ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
                            if (ItemsChildDisplayGrid.Visibility == Visibility.Visible)
                            {
                                IBindingListView bindingListView = Dt.DefaultView;
                                // Matches items whose ListName contains the Util.Listname form of
                                // the text, or whose ItemCode starts with the text after
                                // WindowControlFlow.EscapeLike.
                                bindingListView.Filter = "ListName like '%" + Util.Listname(text.Trim()) + "%' Or ItemCode Like '" + WindowControlFlow.EscapeLike(text.Trim()) + "%'";
                                i = bindingListView.Count;
                                return;
                            }
                        }
                        else
                        {
                            // In columns other than 1, any non-arrow key opens the cell for
                            // editing so the keystroke lands in the cell.
                            if (e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up)
                            {
                                ItemsGrid.BeginEdit();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the selected row's Unit in a message box.
        /// </summary>
        private void RowColorButton_Click(object sender, RoutedEventArgs e)
        {
            int g = ManufacturingVchItems.Count();
            MessageBox.Show(((ManufacturingVchViewModel)ItemsGrid.SelectedItem).Unit.ToString());
        }

        #region DataGrid ItemsDetail

        /// <summary>
        /// When the grid first gets focus with no row selected and the focus at 0,0, this selects
        /// row 0 and focuses its column 1. Nothing happens if that row's container has not been
        /// generated yet.
        /// </summary>
        private void ItemsGrid_GotFocus_1(object sender, RoutedEventArgs e)
        {
            int focusCol = 0;
            int focusRow = 0;
            focusCol = Dg.GetFocusColIndex(sender, e);
            focusRow = Dg.GetFocusRowIndex(sender, e);
            if (ItemsGrid.SelectedItem == null && focusCol == 0 && focusRow == 0)
            {
                DataGridRow dataGridRow = (ItemsGrid.ItemContainerGenerator.ContainerFromItem(ItemsGrid.Items[0]) as DataGridRow);
                if (dataGridRow != null)
                {
                    dataGridRow.IsSelected = true;
                    DataGridCell cell = Dg.GetCell(0, 1, ItemsGrid);
                    cell.IsSelected = true;
                    cell.Focus();
                }
            }
        }

        /// <summary>
        /// Beginning an edit in column 1 starts a row edit, or continues one on the same row; an
        /// edit on a different row is cancelled while one is pending, which keeps the user on that
        /// row. The popup is then shown with a fresh item list. An edit in any other column clears
        /// the flag.
        /// </summary>
        private void ItemsGrid_BeginningEdit_1(object sender, DataGridBeginningEditEventArgs e)
        {
            int colIndex = Dg.FindColIndex(e.Column);
            int rowIndex = Dg.FindRowIndex(e.Row);
            if (colIndex == 1)
            {
                if (!IsEditingRow)
                {
                    IsEditingRow = true;
                    _currentEditingRow = e.Row;
                }

                else if (e.Row != _currentEditingRow)
                {
                    e.Cancel = true;
                }
                ItemsChildDisplayGrid.Visibility = Visibility.Visible;
                Dt = ItemList();
                ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
                return;
            }
            IsEditingRow = false;
        }

        /// <summary>
        /// A cancelled row edit clears the flag. A commit is refused while IsEditingRow is true, so
        /// the row stays open until Enter in column 6, the Up key or an edit outside column 1
        /// clears it.
        /// </summary>
        private void ItemsGrid_RowEditEnding_1(object sender, DataGridRowEditEndingEventArgs e)
        {
            Dg.FindRowIndex(e.Row);
            if (e.EditAction == DataGridEditAction.Cancel)
            {
                IsEditingRow = false;
                return;
            }
            if (e.EditAction == DataGridEditAction.Commit)
            {
                e.Cancel = IsEditingRow;
            }
        }

        /// <summary>
        /// Needs at least 17 columns on the grid. It sizes the first three and collapses columns 3
        /// to 16.
        /// </summary>
        public void FormatDisplayGrid(DataGrid DisplayGrid)
        {
            DisplayGrid.Columns[0].Width = 270.0;
            DisplayGrid.Columns[1].Width = 50.0;
            DisplayGrid.Columns[2].Width = 90.0;
            DisplayGrid.Columns[3].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[4].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[5].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[6].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[7].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[8].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[9].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[10].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[11].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[12].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[13].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[14].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[15].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[16].Visibility = Visibility.Collapsed;
        }
        #endregion DataGrid ItemsDetail

        #region DataGrid Common Methods

        /// <summary>
        /// Enter on a row of the item popup hides the popup and focuses column 2 of the row being
        /// edited. It then renumbers the rows, fetches the item's details by ItemId and writes them
        /// into the selected row's view model.
        /// </summary>
        private void DisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && ItemsChildDisplayGrid.CurrentCell.Item is DataRowView drv)
            {
                int rowIndex = 0;
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                rowIndex = Dg.FindRowIndex(_currentEditingRow);
                DataGridCell cell = Dg.GetCell(rowIndex, 2, ItemsGrid);
                cell.IsSelected = true;
                cell.Focus();
                ReCalculateSlno();
                int ItemId = 0;
                ItemId = Convert.ToInt32(drv.Row["ItemId"].ToString());

                DataTable dataTable = new DataTable();
                dataTable.Clear();
                dataTable = GetData.GetMastDataForViewEdit("PurchaseItemAdd", ItemId, 1, 24, 1);

                foreach (DataRow dataRow in dataTable.Rows)
                {
                    ManufacturingVchViewModel dSales = (ManufacturingVchViewModel)ItemsGrid.SelectedItem;
                    // The picked row's Slno becomes the row count, which matches its position when
                    // the pick is made in the last row.
                    dSales.Slno = ManufacturingVchItems.Count();
                    dSales.ItemName = (string)dataRow["ItemName"];
                    dSales.ItemId = Convert.ToInt32(dataRow["ItemId"].ToString());
                    dSales.ItemBaseUnitId = (int)dataRow["UnitId"];
                    dSales.ItemBaseUnitName = (string)dataRow["UnitName"];
                    dSales._InputUnitList.Add((string)dataRow["UnitName"]);
                    dSales._InputUnitList.Add("OUTER");
                    dSales._InputUnitList.Add("CASES");
                    dSales.Unit = (string)dataRow["UnitName"];
                    dSales.MRP = Convert.ToDouble(dataRow["Mrp"]);
                    dSales.SelRate = Convert.ToDouble(dataRow["SelRate"]);
                    dSales.SellingPrice = Convert.ToDouble(dataRow["SelRate"]);
                    dSales.ItemTaxConfId = (int)dataRow["TaxConfId"];
                    dSales.SalesMargin = Convert.ToDouble(dataRow["SalesMargin"]);
                    dSales.MarginOnMrp = Convert.ToDouble(dataRow["MarginOnMrp"]);
                    dSales.OuterPerCase = (int)dataRow["OuterPerCase"];
                    dSales.NosPerOuter = (int)dataRow["NosPerOuter"];
                    dSales.MaintainBatch = (bool)dataRow["MaintainBatch"];
                    dSales.MaintainPartNo = (bool)dataRow["MaintainPartNo"];
                    dSales.MrpTax = (bool)dataRow["MrpTax"];
                    dSales.MrpInclOfTax = (bool)dataRow["MrpIncTax"];
                    dSales.TaxableInclusiveOfScheme = (bool)dataRow["TaxableInclusiveOfScheme"];
                    // Commits the cell edit so the values just written to the view model take
                    // effect in the grid.
                    ItemsGrid.CommitEdit(DataGridEditingUnit.Cell, true);
                }
            }
        }
        #endregion DataGrid Common Methods

        #region Textbox Events

        /// <summary>
        /// Handles keys in the header text boxes. Enter, Backspace and Down go to WindowControlFlow
        /// with DisplayGrid; any other key refilters the lookup list when the box is bound to a
        /// grid.
        /// </summary>
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                    return;
                }
                if (e.Key == Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData, "");
                    return;
                }
                if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                    return;
                }
                if (sender is HTextBox)
                {
                    HTextBox currentDataElement = (HTextBox)sender;
                    if (currentDataElement.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(currentDataElement, DisplayGrid, DispGridData, "");
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// When a bound text box gets focus, it reloads the lookup list named by its GridDataName
        /// into DisplayGrid, formats the grid and applies the filter. Focus on txtVno fetches the
        /// voucher number and, when numbering is not manual, locks the box and moves on to the
        /// date.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;
                    HTextBox currentDataElement = (HTextBox)sender;
                    currentDataElement.IsEmpty = false;
                    currentDataElement.SelectAll();
                    if (currentDataElement.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = currentDataElement.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(currentDataElement.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(currentDataElement, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        DispGridData.Clear();
                        if (currentDataElement.Name == "txtVno")
                        {
                            GetVoucherNo();
                            if (!IsManual)
                            {
                                txtVno.IsEnabled = false;
                                DtpEntryDate.Focus();
                            }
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
        /// Works like KeyPressHandler but drives SearchDataGrid and adds the column filter chosen
        /// by the search radio buttons.
        /// </summary>
        private void SearChTexBoxKeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, SearchDataGrid);
                    return;
                }
                if (e.Key == Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                    return;
                }
                if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, SearchDataGrid, DispGridData);
                    return;
                }
                if (sender is HTextBox)
                {
                    HTextBox currentDataElement = (HTextBox)sender;
                    if (currentDataElement.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(currentDataElement, SearchDataGrid, DispGridData, GetFilterStr(currentDataElement));
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Dates are formatted month first as MM/dd/yyyy. The voucher list is fetched for that
        /// range together with the three radio-button states, then filtered.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                string FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                string ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox currentDataElement = (HTextBox)sender;
                    currentDataElement.IsEmpty = false;
                    currentDataElement.SelectAll();
                    if (currentDataElement.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = currentDataElement.GridDataName;

                        DispGridData = GetData.GetManufacturingVchSearchList(FromDate, ToDate, WinCntrl.RadioButtonVal(optDestinationGodown), WinCntrl.RadioButtonVal(optSourceGodown), WinCntrl.RadioButtonVal(optItemWise));
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FilterDTableData(currentDataElement, SearchDataGrid, DispGridData, GetFilterStr(currentDataElement));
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
        /// Needs at least five columns; any exception, such as a missing column, is logged.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                SearchDataGrid.Columns[0].Width = 200.0;
                SearchDataGrid.Columns[1].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[2].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[3].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[4].Visibility = Visibility.Collapsed;
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        #endregion Textbox Events

        /// <summary>
        /// Returns the window to a blank new-voucher state. Child controls of MainGrid, up to depth
        /// 5, get their defaults. Flags and totals are cleared, all dates are set to today, the
        /// flyout closes and the mode is set to Save. The series list is reloaded and the voucher
        /// number fetched.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList childControlsList = new GetChildControlsList();
                foreach (object child in childControlsList.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(child);
                }
                ManufacturingVchItems.Clear();
                // A new collection is created and rebound, so ItemsGrid never shows rows left from
                // the previous voucher.
                ManufacturingVchItems = new ManufacturingVchItemsCollection();
                ItemsGrid.ItemsSource = ManufacturingVchItems;
                IsEditingRow = false;
                _currentEditingRow = null;
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                ItemTotal = 0;
                DtpEntryDate.DisplayDate = DateTime.Now;
                DtpEntryDate.SelectedDate = DateTime.Now;
                DtpSrchFrom.DisplayDate = DateTime.Now;
                DtpSrchFrom.SelectedDate = DateTime.Now;
                DtpSrchTo.DisplayDate = DateTime.Now;
                DtpSrchTo.SelectedDate = DateTime.Now;
                FlOSalesHistory.IsOpen = false;
                cmdSave.Content = "Save";
                cmbSeries.IsEnabled = true;
                txtVno.IsEnabled = true;
                cmbSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesMfgVoucher", 0, 0, 0, 0).DefaultView;
                cmbSeries.Text = null;
                GetVoucherNo();
            }
            catch (Exception ex)
            {

                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// In new-entry mode a series change fetches the next voucher number; in Update mode the
        /// loaded number is kept and only focus moves.
        /// </summary>
        private void cmbSeries_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if (cmbSeries.SelectedValue != null)
            {
                if (cmdSave.Content.ToString() != "Update")
                {
                    GetVoucherNo();
                    DtpEntryDate.Focus();
                }
                else
                {
                    DtpEntryDate.Focus();
                }
            }
        }

        /// <summary>
        /// Runs only when a series is chosen. It fetches the number and the manual flag for the
        /// series and financial year; if several rows come back, the last one wins.
        /// </summary>
        private void GetVoucherNo()
        {
            if (cmbSeries.Text != string.Empty)
            {
                try
                {
                    if (cmbSeries.SelectedValue != null)
                    {
                        DataTable dataTable = new DataTable();
                        dataTable = GetData.GetVoucherNo(cmbSeries.SelectedValue.ToString().Trim(), 12, Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd));
                        foreach (DataRow dataRow in dataTable.Rows)
                        {
                            Vno = Convert.ToInt32(dataRow["Vno"].ToString());
                            IsManual = Convert.ToBoolean(dataRow["IsManual"].ToString());
                            txtVno.Text = Vno.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }

        /// <summary>
        /// Enter in the lookup grid resolves the picked row to an id. Backspace sets
        /// IsEnterKeyPressed on the grid and returns focus to the source text box.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox sourceTextBox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    e.Handled = true;
                    int id = WinCntrl.DataGridEnterKeyFlowHandler(sourceTextBox, DisplayGrid);
                    // An id of 0 means no voucher was picked, so the screen stays in entry mode; a
                    // godown pick only fills its box.
                    if (id != 0 && DisplayGrid.GridContentName != "SourceGodown" && DisplayGrid.GridContentName != "DestinationGodown")
                    {
                        LoadScreenData(Convert.ToInt32(id));
                        cmdSave.Content = "Update";
                        cmbSeries.IsEnabled = false;
                        txtVno.IsEnabled = false;
                        DisplayGrid.GridContentName = string.Empty;
                        sourceTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                    return;
                }
                if (e.Key == Key.Back)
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

        /// <summary>
        /// Enter on a search result closes the flyout and loads that voucher in Update mode.
        /// Backspace returns focus to txtSearch.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox sourceTextBox = txtSearch;
                if (e.Key == Key.Return)
                {
                    FlOSalesHistory.IsOpen = false;
                    if (SearchDataGrid.CurrentCell.Item is DataRowView drv)
                    {
                        int id = 0;
                        AddData.Focus();
                        id = Convert.ToInt32(drv.Row["ManufacturingVchId"].ToString());
                        LoadScreenData(id);
                        cmdSave.Content = "Update";
                        cmbSeries.IsEnabled = false;
                        txtVno.IsEnabled = false;
                    }
                    return;
                }
                if (e.Key == Key.Back)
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

        /// <summary>
        /// Clearing and first loading both reset the screen and start entry at the series box.
        /// </summary>
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            cmbSeries.Focus();
        }

        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            cmbSeries.Focus();
        }

        /// <summary>
        /// Item list for the popup grid, taken from the purchase item list query.
        /// </summary>
        private DataTable ItemList()
        {
            DataTable dataTable = new DataTable();
            return GetData.PurchaseWindowItemList();
        }

        /// <summary>
        /// Voucher history summary shown in the history flyout.
        /// </summary>
        private DataTable DebitNoteHistory()
        {
            DataTable dataTable = new DataTable();
            return GetData.ManufacturingVchHistorySummary();
        }

        /// <summary>
        /// Builds a RowFilter from the first checked radio button, checked in the order source
        /// godown, destination godown, item; for example source with text "abc" filters
        /// SourceListName containing the Util.Listname form of "abc". With none checked the filter
        /// is empty.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            string FilterStr = "";
            if (optSourceGodown.IsChecked == true)
            {
                FilterStr = "SourceListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            else
            {
                if (optDestinationGodown.IsChecked == true)
                {
                    FilterStr = "DestinationGodown like '%" + Util.Listname(Input.Text) + "%'";
                }
                else
                {
                    if (optItemWise.IsChecked == true)
                    {
                        FilterStr = "ItemListName like '%" + Util.Listname(Input.Text) + "%'";
                    }
                }
            }
            return FilterStr;
        }

        /// <summary>
        /// Each click toggles the flyout and reloads the history list, whether the flyout is
        /// opening or closing.
        /// </summary>
        private void cmdTranSummary_Click_1(object sender, RoutedEventArgs e)
        {
            FlOSalesHistory.IsOpen = !FlOSalesHistory.IsOpen;
            PurchaseHistoryDisplayGrid.ItemsSource = DebitNoteHistory().DefaultView;
        }

        /// <summary>
        /// Enter on a history row closes the flyout and loads that voucher in Update mode, as a
        /// search result does.
        /// </summary>
        private void PurchaseHistoryDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FlOSalesHistory.IsOpen = false;
                if (PurchaseHistoryDisplayGrid.CurrentCell.Item is DataRowView drv)
                {
                    int id = 0;
                    AddData.Focus();
                    id = Convert.ToInt32(drv.Row["ManufacturingVchId"].ToString());
                    LoadScreenData(id);
                    cmdSave.Content = "Update";
                    cmbSeries.IsEnabled = false;
                    txtVno.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Totals raw materials across all rows with a positive base-unit quantity. Rows are
        /// grouped by component id and name, and Qty and RawMaterialCost are summed. For example,
        /// two rows using component 5 with Qty 2 and 3 and costs 10 and 15 give one line with
        /// TotQty 5 and cost 25. The result is shown in TaxSummaryDisplayGrid.
        /// </summary>
        private void AccountTotalsCalc()
        {
            DataTable dataTable = new DataTable();
            DataTable dataTable1 = new DataTable();
            dataTable = new ManufacturingVchViewModel().ItemsComposition.Clone();
            foreach (var current in ManufacturingVchItems)
            {
                if (current.BaseUnitQty > 0)
                {
                    dataTable.Merge(current.ItemsComposition);
                }
            }

            var b2 = from b in dataTable.AsEnumerable()
                     group b by new
                     {
                         ItemId = b.Field<int>("ComponentItemId"),
                         ItemName = b.Field<string>("ItemName")
                     } into g
                     let list = g.ToList()
                     select new
                     {
                         g.Key.ItemId,
                         g.Key.ItemName,
                         TotQty = list.Sum(x => x.Field<decimal>("Qty")),
                         RawMaterialCost = list.Sum(x => x.Field<decimal>("RawMaterialCost"))
                     };

            var ats = b2.ToList();

            dataTable1 = new DataTable();
            dataTable1 = Util.ToDataTable(ats);

            TaxSummaryDisplayGrid.ItemsSource = dataTable1.DefaultView;
        }
    }
}
