/*
 * Runs a WPF screen for physical stock adjustment vouchers. The user builds a list of items, each
 * with a quantity and MRP, in ItemsGrid, either by typing a numeric barcode or by picking from a
 * filtered item lookup grid, and then saves, updates, deletes or prints the voucher. The rows live
 * in PhyStkAdjItems, which is bound to ItemsGrid; GetItemDet turns its non-blank rows into the
 * DataTable that both the save call and the zero-quantity check use. An existing voucher is
 * reopened from the header popup list or from the voucher summary flyout; either path sets VchId
 * and relabels the Save button Update. ReFreshScreen resets all of this state on load, on Clear
 * and after a save that completes.
 */
namespace LanvoLor
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class frmPhysicalStockAdjust
    {
        /// <summary>
        /// Item list shown in the lookup grid ItemsChildDisplayGrid. It starts empty and is filled
        /// from ItemList the first time a non-numeric name is typed, on F5, or when column 1 starts
        /// editing while lookup mode is on.
        /// </summary>
        private DataTable Dt = new DataTable();
        private DataTable AccTotals = new DataTable();
        /// <summary>
        /// Rows behind the header popup grid DisplayGrid. GotFocusHandler replaces them whenever a
        /// list-bound text box gets focus.
        /// </summary>
        private DataTable DispGridData = new DataTable();
        private DataTable MastDataViewEdit = new DataTable();
        private HUtil Util = new HUtil();
        private FetchData GetData = new FetchData();
        private SaveData Save = new SaveData();
        private DataGridHelper Dg = new DataGridHelper();
        private WindowControlFlow WinCntrl = new WindowControlFlow();
        /// <summary>
        /// Rows currently on the screen. ReFreshScreen replaces this with a new collection and
        /// rebinds ItemsGrid, so code must not keep an older reference to it.
        /// </summary>
        private PhysicalStkAdjItemsCollection PhyStkAdjItems = new PhysicalStkAdjItemsCollection();
        private PrintClass Prn = new PrintClass();
        private WindowsPrint WPrn = new WindowsPrint();
        private DataTable AccDetail = new DataTable();
        private string AgnstSeries = string.Empty;
        /// <summary>
        /// Holds the id of the voucher being edited; zero means a new voucher. It is replaced by
        /// the id that the save call returns and is read afterwards to decide whether to print.
        /// </summary>
        private int Vno = 1;
        private string DataString = string.Empty;
        private string DataId = string.Empty;
        private string FormType = string.Empty;
        private string LstName = string.Empty;
        private HDataGrid DisplayGrid = new HDataGrid();

        private int VchId=0,AgnstVno=0,AgnstFinYear=0;
        private DataStructs.BillingScrTempValues TempVal = new DataStructs.BillingScrTempValues();
        /// <summary>
        /// Remembers the ItemsGrid row whose item column is being edited. The lookup grid's Enter
        /// and Backspace handlers use it to know which row to fill and where to return focus.
        /// </summary>
        private DataGridRow _currentEditingRow;
        /// <summary>
        /// PrnFlg asks cmdSave_Click to print after saving. ItemLookUp is true while column 1 text
        /// is treated as a name search rather than a barcode.
        /// </summary>
        private bool PrnFlg = false, ItemLookUp=false;
        /// <summary>
        /// Holds the number of lookup rows that matched the last filter; Down only moves into the
        /// lookup grid when this is above zero.
        /// </summary>
        private int i;
        private bool IsManual=false;
        /// <summary>
        /// These commands are static, so every window instance shares them, and the constructor
        /// adds the Alt+S and Alt+P gestures to these shared objects.
        /// </summary>
        public static RoutedCommand cmdSaveSales = new RoutedCommand();
        public static RoutedCommand cmdPrintSales = new RoutedCommand();
        private string UserAccessLevel = "";

        #region Constructor&DeclartnSection

        /// <summary>
        /// Binds ItemsGrid to the item collection before any data arrives, so rows loaded later
        /// appear without further binding.
        /// </summary>
        public frmPhysicalStockAdjust(string UserAccessLevel)
        {
            this.UserAccessLevel = UserAccessLevel;
            InitializeComponent();

            ItemsGrid.ItemsSource = PhyStkAdjItems;

            // Loads the account heads for the SALES screen type into AccTotals.
            AccTotals = GetData.ScreenAccountHeads("SALES");

            cmdSaveSales.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Alt));
            cmdPrintSales.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Alt));
        }

        private void cmdSaveSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Alt+S runs the same path as clicking Save, including the zero-quantity and rights
            // checks.
            cmdSave_Click(sender, e);
        }

        private void cmdPrintSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            cmdPrint_Click_1(sender, e);
        }

        #endregion Constructor&DeclartnSection

        #region FormFillAndSaveSection

        /// <summary>
        /// Clears MastDataViewEdit and then appends the voucher's item rows. Callers clear or
        /// replace PhyStkAdjItems first; otherwise the loaded rows are added after whatever is
        /// already on screen.
        /// </summary>
        private void LoadScreenData(int Id, bool IsSalesOrder = false)
        {
            try
            {
                MastDataViewEdit.Clear();

                {
                    LoadScreenChildData(Id, IsSalesOrder);
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Appends one view-model row for each item row that the GetPhysicalStkAdjItems query
        /// returns for this voucher id. Slno is Count + 1 at each step, so into an empty collection
        /// three rows become 1, 2 and 3. The saved quantity comes from the Stock column. A failing
        /// row conversion is logged, and rows added before it stay on screen.
        /// </summary>
        private void LoadScreenChildData(int Id, bool IsSalesOrder = false)
        {
            try
            {
                DataTable dt = new DataTable();
                dt.Clear();

                dt = GetData.GetMastDataForViewEdit("GetPhysicalStkAdjItems", Id, 1, 24, 1);


                foreach (DataRow r in dt.Rows)
                {
                    PhysicalStkAdjItemsViewModel PhyItems = new PhysicalStkAdjItemsViewModel();

                    PhyItems.Slno = PhyStkAdjItems.Count + 1;
                    PhyItems.ItemName = r["ItemName"].ToString().Trim();
                    PhyItems.ItemId = Convert.ToInt32(r["ItemId"]);
                    PhyItems.ItemBaseUnitId = (int)r["UnitId"];
                    PhyItems.ItemBaseUnitName = r["UnitName"].ToString().Trim();
                    PhyItems.MRP = Convert.ToDouble(r["Mrp"]);
                    PhyItems.Qty= Convert.ToDouble(r["Stock"]);          

                    PhyStkAdjItems.Add(PhyItems);
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Sets the print flag and then goes through the normal save. Printing therefore only
        /// happens for a voucher that was actually saved, with its returned id.
        /// </summary>
        private void cmdPrint_Click_1(object sender, RoutedEventArgs e)
        {
            PrnFlg = true;
            cmdSave_Click(sender, e);
        }

        /// <summary>
        /// Shared by Save, Update, Delete and Print. It refuses when the summed quantity is zero,
        /// chooses the operation text, checks the user's rights for that text, saves, optionally
        /// prints and resets the screen.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {

            // Checks the rounded total of all quantities, not the row count. For example, rows
            // with quantities 2 and −2 sum to 0 and are refused just like an empty grid.
            if (getQtyTot() == 0)
            {
                MessageBox.Show("No Items to Save");
                return;
            }
            string Scrolstatus = "";
            // The operation text is the button caption in upper case, SAVE for a new voucher or
            // UPDATE after a voucher is loaded, unless the delete box is ticked. That text is used
            // both for the rights check and as the mode passed to the save call.
            if (chkDelete.IsChecked == false)
            {
                Scrolstatus = cmdSave.Content.ToString().ToUpper();
            }
            else
            {
                Scrolstatus = "DELETE";
            }

            // Renumbers the rows 1..n so the serial numbers on screen match the row order before
            // the item table is built.
            ReCalculateSlno();
            try
            {
                SaveTempValues();
                if (Util.ValidateRights(UserAccessLevel, Scrolstatus.ToString()))
                {
                    // The returned id replaces VchId, so a new voucher gets its id here and the
                    // print step below can use it.
                    VchId = Save.SavePhysicalStkAdjVoucher(VchId, Convert.ToDateTime(DtpEntryDate.SelectedDate), txtDescription.Text.ToString(),
                    GetItemDet(), Scrolstatus);
                }
                else
                {
                    MessageBox.Show("Insufficient Rights");
                    PrnFlg = false;
                    return;
                }

                // Printing follows a save the rights check allowed; a refusal has returned above.
                if (PrnFlg)
                {
                    // Printing is skipped when the save returned zero; the flag is still cleared.
                    if (VchId != 0)
                    {
                        if (HorizonMainClass.CompanyConfig.WINDOWSPRINT)
                        { WPrn.PrintSalesBill(VchId, "", 0); }
                        else
                        { Prn.PrintBill(VchId); }
                    }
                    PrnFlg = false;
                }

                // The screen is reset after every save that gets this far.
                ReFreshScreen();
            }
            catch (Exception ex)
            {
                // Exception messages that start with "##" are shown to the user as they are. All
                // other exceptions are only logged, and the screen is not reset.
                if (ex.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(ex.Message.ToString());
                }
                else
                {
                    Util.ErrLogger(ex.Message.ToString(),
                        this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }

        /// <summary>
        /// Returns the sum of Qty over the item rows with a non-zero ItemId, rounded to 2 decimals;
        /// 1.234 and 2 give 3.23. With no such rows it returns 0. GetItemDet is built twice here,
        /// once for the count and once for the sum.
        /// </summary>
        private double getQtyTot()
        {
            double TotalQty = 0;

            if (GetItemDet().Select("").Count() > 0)
            {
                TotalQty += Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(Qty)", "").ToString()), 2);
            }
            return TotalQty;
        }

        #region Helper Functions

        /// <summary>
        /// Projects every row with an item chosen into the columns Id, MRP and Qty, plus a Selected
        /// column that is always false. Rows with ItemId 0, such as a started but unfilled row, are
        /// left out of both the save and the quantity total.
        /// </summary>
        private DataTable GetItemDet()
        {
            DataTable InvItemDet = new DataTable();

            var Details = from q in PhyStkAdjItems.AsEnumerable()
                          where q.ItemId != 0
                          select new { Id = q.ItemId, MRP = q.MRP, Qty = q.Qty, Selected = Convert.ToBoolean(0) };

            return Util.ToDataTable(Details.ToList());
        }

        /// <summary>
        /// Numbers the rows 1, 2, 3 … in their current collection order.
        /// </summary>
        private void ReCalculateSlno()
        {
            var cnt = 1;
            foreach (var cblock in PhyStkAdjItems)
            {
                cblock.Slno = cnt;
                cnt = cnt + 1;
            }
        }

        #endregion Helper Functions

        #endregion FormFillAndSaveSection

        #region ScreenControlFlow

        /// <summary>
        /// Drives keyboard entry in ItemsGrid. Enter moves between columns 1, 3 and 4 and finally
        /// to Save. On column 1, Enter loads an item when the text parses as a whole number, used
        /// as a barcode. Other keys on column 1 switch between barcode entry and name lookup and
        /// filter the lookup grid by the typed text. Column positions are fixed: column 1 holds the
        /// item, column 3 comes next and column 4 ends the row.
        /// </summary>
        private void KeyPressItemDetDataGrid(object sender, KeyEventArgs e)
        {
            string Str = string.Empty;
            int CurrentCol = 0, ind = 0;
            // Reads the selected cell's row index and the focused column. When the cell is in edit
            // mode, it also reads the text being edited, which later drives the lookup filter.
            System.Windows.Controls.DataGridCell dgCell = Dg.GetCell(ItemsGrid.SelectedCells[0]);
            CurrentCol = Dg.GetFocusCell(sender, e);
            ItemGridCurCol = CurrentCol;
            ind = Dg.GetRowIndex(dgCell);

            System.Windows.Controls.DataGridCell dgCellVal = Dg.GetCell(ind, CurrentCol, this.ItemsGrid);
            if (dgCellVal.Content is TextBox)
            {
                Str = ((TextBox)dgCellVal.Content).Text;
            }

            // Escape only closes an open lookup list; otherwise it falls through to the grid's
            // default handling.
            if (e.Key == Key.Escape)
            {
                if (ItemsChildDisplayGrid.Visibility == Visibility.Visible)
                {
                    this.ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                    return;
                }
            }
            else if (e.Key == Key.Return)
            {
                if (CurrentCol == 1)
                {
                    // In barcode mode, Enter on a filled row tries to load the item. Enter on the
                    // new-item placeholder row, once some items exist, moves focus to Save so the
                    // voucher can be finished from the keyboard.
                    if (ItemLookUp == false)
                    {
                        long dNul;
                        if (ItemsGrid.SelectedItem.ToString() != "{NewItemPlaceholder}")
                        {
                            PhysicalStkAdjItemsViewModel collist = (PhysicalStkAdjItemsViewModel)ItemsGrid.SelectedItem;

                            // Only text that parses as a long is used as a barcode. Non-numeric
                            // text on Enter is swallowed without loading anything.
                            if (long.TryParse(collist.ItemName, out dNul))
                            {
                                dNul = Convert.ToInt64(collist.ItemName);

                                DataTable ChildItemDet = new DataTable();
                                ChildItemDet.Clear();
                                // Fetches the item for this barcode and writes it into the
                                // selected row. Focus then moves on to column 3 of the same row.
                                ChildItemDet = GetData.GetMastDataForViewEdit("SalesBCodeItemAdd", dNul, 1, 24, 1);
                                AddItemToGrid(ChildItemDet);
                                DataGridCell dgCel = Dg.GetCell(ind, 3, this.ItemsGrid);
                                dgCel.IsSelected = true;
                                dgCel.Focus();
                            }
                            e.Handled = true;
                            return;
                        }
                        else
                        {
                            if (PhyStkAdjItems.Count() != 0)
                            {
                                e.Handled = true;
                                cmdSave.Focus();
                                return;
                            }
                        }
                    }
                    else
                    {
                        // In lookup mode, Enter on column 1 moves to Save when items exist; with
                        // an empty list it moves to column 3 of the current row.
                        if (PhyStkAdjItems.Count() != 0)
                        {
                            e.Handled = true;
                            cmdSave.Focus();
                            return;
                        }
                        else
                        {
                            e.Handled = true;
                            DataGridCell dgCel = Dg.GetCell(ind, 3, this.ItemsGrid);
                            dgCel.IsSelected = true;
                            dgCel.Focus();
                            return;
                        }
                    }
                }
                else if (CurrentCol == 2)
                {
                    e.Handled = true;
                    if (ItemsGrid.SelectedItem.ToString() != "{NewItemPlaceholder}")
                    {
                        System.Windows.Controls.DataGridCell dgCell1 = Dg.GetCell(ind, CurrentCol + 1, this.ItemsGrid);
                        dgCell1.IsSelected = true;
                        dgCell1.Focus();
                        return;
                    }
                }
                else if (CurrentCol == 4)
                {
                    // Finishing column 4 clears the single-row edit lock, so the row can commit,
                    // and sends focus back to column 1 for the next item.
                    IsEditingRow = false;

                    System.Windows.Controls.DataGridCell dgCell1 = Dg.GetCell(ind, 1, this.ItemsGrid);
                    dgCell1.IsSelected = true;
                    dgCell1.Focus();
                    return;
                }
            }
            else if (e.Key == Key.Up)
            {
                // Leaving a row with Up also releases the edit lock that ItemsGrid_BeginningEdit
                // set.
                IsEditingRow = false;
                return;
            }
            else if (e.Key == Key.Down)
            {
                if (CurrentCol == 1)
                {
                    // Down only enters the lookup grid when it is open and the last filter matched
                    // at least one row, and then it selects the first match.
                    if (ItemsChildDisplayGrid.Visibility == Visibility.Visible && i > 0)
                    {
                        e.Handled = true;
                        ItemsChildDisplayGrid.Focus();
                        ItemsChildDisplayGrid.CurrentCell = new DataGridCellInfo(ItemsChildDisplayGrid.Items[0], ItemsChildDisplayGrid.Columns[0]);
                        return;
                    }
                }
            }
            else if (CurrentCol == 1)
            {
                // Text that is not all digits switches to name lookup and shows the list. The list
                // is loaded only when the unfiltered view is empty, so it is fetched once and then
                // reused. Purely numeric text hides the list and is treated as a barcode.
                if (!Util.AreAllValidNumericChars(Util.Listname(Str.Trim())))
                {
                    ItemLookUp = true;
                    var dataView = (System.ComponentModel.IBindingListView)Dt.DefaultView;
                    dataView.RemoveFilter();
                    if (dataView.Count == 0)
                    {
                        Dt = this.ItemList();
                        ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
                    }

                    this.ItemsChildDisplayGrid.Visibility = Visibility.Visible;
                }
                else
                {
                    ItemLookUp = false;
                    this.ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                }

                // F5 flips lookup mode. Turning it on always refetches the item list.
                if (e.Key == Key.F5)
                {
                    ItemLookUp = !ItemLookUp;
                    if (ItemLookUp)
                    {
                        Dt = this.ItemList();
                        ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
                        this.ItemsChildDisplayGrid.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                    }
                }
                if (ItemsChildDisplayGrid.Visibility == Visibility.Visible)
                {
                    System.ComponentModel.IBindingListView dataView = Dt.DefaultView;
                    // Doubles single quotes so names like O'Neil don't break the filter. The
                    // filter matches the text anywhere in ListName, or at the start of ItemCode or
                    // BarCode. For example, "ab" matches ListName "Crab", ItemCode "AB12" and
                    // BarCode "ab9".
                    string SearchText = Util.Listname(Str.Trim()).Replace("'", "''");

                    dataView.Filter = "ListName like '%" + SearchText + "%' Or ItemCode Like '" + SearchText + "%'" + " Or BarCode Like '" + SearchText + "%'";
                    // The match count is what the Down branch checks before moving into the lookup
                    // grid.
                    i = dataView.Count;
                    return;
                }
            }
            else if (e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up)
            {
                // Any other key on columns other than 1, except the arrow keys, puts the grid into
                // edit mode so the keystroke goes into the cell.
                ItemsGrid.BeginEdit();
            }
        }

        private void ItemsGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            int Index = 0;
            int Index1 = 0;
            Index = Dg.GetFocusColIndex(sender, e);
            Index1 = Dg.GetFocusRowIndex(sender, e);

            // When the grid gains focus with nothing selected at the first cell, this selects the
            // first row and focuses its item column. If no container has been generated for that
            // row, nothing happens.
            if (this.ItemsGrid.SelectedItem == null && (Index == 0 && Index1 == 0))
            {
                DataGridRow row = this.ItemsGrid.ItemContainerGenerator.ContainerFromItem(this.ItemsGrid.Items[0]) as DataGridRow;

                if (row != null)
                {
                    row.IsSelected = true;

                    DataGridCell dgCell = Dg.GetCell(0, 1, this.ItemsGrid);
                    dgCell.IsSelected = true;
                    dgCell.Focus();
                }
            }
        }

        /// <summary>
        /// Guards the item column so that only one row can be in item edit at a time. While
        /// IsEditingRow is set, an attempt to edit column 1 on any other row is cancelled. In
        /// lookup mode, each start of an edit there refetches and shows the item list.
        /// </summary>
        private void ItemsGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            int Col = 0;
            Col = Dg.FindColIndex(e.Column);
            int Row = 0;
            Row = Dg.FindRowIndex(e.Row);
            {
                if (Col == 1)
                {
                    if (!IsEditingRow)
                    {
                        IsEditingRow = true;
                        _currentEditingRow = e.Row;
                    }
                    else
                    {
                        if (e.Row != _currentEditingRow)
                        {
                            e.Cancel = true;
                        }
                    }
                    if (ItemLookUp == true)
                    {
                        this.ItemsChildDisplayGrid.Visibility = Visibility.Visible;
                        Dt = this.ItemList();
                        ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
                    }
                }
            }
        }

        /// <summary>
        /// Together with ItemsGrid_BeginningEdit this keeps a row in edit until the user finishes
        /// it. A commit is cancelled while IsEditingRow is true, and the flag is cleared by
        /// Escape-style cancel, Enter on column 4, Up, the lookup grid's Enter and a screen
        /// refresh.
        /// </summary>
        private void ItemsGrid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            int Row = 0;
            Row = Dg.FindRowIndex(e.Row);

            if (e.EditAction == DataGridEditAction.Cancel)
            {
                IsEditingRow = false;
            }
            else if (e.EditAction == DataGridEditAction.Commit)
            {
                e.Cancel = IsEditingRow;
            }
        }

        /// <summary>
        /// Shows only the first three columns, with fixed widths of 270, 50 and 90, and hides
        /// columns 3 to 16. The grid must have at least 17 columns or the indexing throws.
        /// </summary>
        public void FormatDisplayGrid(DataGrid DisplayGrid)
        {
            DisplayGrid.Columns[0].Width = 270;
            DisplayGrid.Columns[1].Width = 50;
            DisplayGrid.Columns[2].Width = 90;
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

        /// <summary>
        /// Handles keys in the item lookup grid. Enter takes the current row's Barcode, loads that
        /// item into the row being edited and moves focus to its column 4. Backspace closes the
        /// list and returns to column 1 of that row. Enter does nothing when no row is recorded as
        /// being edited.
        /// </summary>
        private void DisplayGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            int row = 0;
            if (e.Key == Key.Return)
            {
                if (_currentEditingRow != null)
                {
                    DataRowView SelRow = ItemsChildDisplayGrid.CurrentCell.Item as DataRowView;

                    long nulvar = 0;

                    this.ItemsChildDisplayGrid.Visibility = Visibility.Hidden;

                    row = Dg.FindRowIndex(_currentEditingRow);
                    var dgCell = Dg.GetCell(row, 4, this.ItemsGrid);
                    dgCell.IsSelected = true;
                    dgCell.Focus();

                    // The chosen row's Barcode must parse as a whole number or no item is added; the
                    // item is then loaded the same way as a typed barcode.
                    if (long.TryParse(SelRow.Row["Barcode"].ToString(), out nulvar))

                    {
                        // The barcode fetch and the fill are the same steps as typed-barcode entry
                        // in KeyPressItemDetDataGrid. The fill writes into ItemsGrid.SelectedItem,
                        // so it relies on that row still being selected.
                        DataTable ChildItemDet = new DataTable();
                        ChildItemDet.Clear();
                        ChildItemDet = GetData.GetMastDataForViewEdit("SalesBCodeItemAdd", nulvar, 1, 24, 1);

                        ReCalculateSlno();
                        AddItemToGrid(ChildItemDet);
                        // Turns lookup mode off after a successful pick, so the next typing in
                        // column 1 starts as barcode entry again.
                        ItemLookUp = false;
                    }

                    // The recorded row is cleared after Enter whether or not an item was added, so
                    // a second Enter does nothing until another edit starts.
                    _currentEditingRow = null;
                }
            }
            else if (e.Key == Key.Back)
            {

                this.ItemsChildDisplayGrid.Visibility = Visibility.Hidden;

                // Backspace uses the recorded row without a null check, so it expects an item edit
                // to be in progress.
                row = Dg.FindRowIndex(_currentEditingRow);
                var dgCell = Dg.GetCell(row, 1, this.ItemsGrid);
                dgCell.IsSelected = true;
                dgCell.Focus();

            }
        }

        #region HelperFunctions

        /// <summary>
        /// Handles keys in the header text boxes and hands them to WindowControlFlow together with
        /// the popup grid DisplayGrid and its rows. Enter, Backspace and Down move focus or move
        /// into the list; any other key re-filters the list when the box is bound to one.
        /// </summary>
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    if (sender is HTextBox)
                    {
                        HTextBox CurTxt = (HTextBox)sender;
                        WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                    }
                    else
                    {
                        WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                    }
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
                    if (txt.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(txt, DisplayGrid, DispGridData, "");
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// When a header text box gains focus, this selects its text. For a list-bound box it
        /// reloads the popup rows named by GridDataName, formats the popup grid and applies the
        /// current text as a filter. An unbound box clears the popup rows. The voucher number box
        /// hands focus straight to the date while IsManual is false.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {

                    DisplayGrid.GridRowCount = 0;
                    HTextBox HtxtBox = (HTextBox)sender;
                    HtxtBox.IsEmpty = false;
                    HtxtBox.SelectAll();

                    if (HtxtBox.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = HtxtBox.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(HtxtBox.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(HtxtBox, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        DispGridData.Clear();
                        if (HtxtBox.Name == "txtVno" && IsManual == false)
                        {
                            DtpEntryDate.Focus();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Returns the screen to an empty new voucher: control defaults, new item collection,
        /// cleared voucher id and against-voucher fields, today's date, Save caption, lookup closed
        /// and edit lock released. Loading a voucher depends on this running before its own fields
        /// are set.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList getChd = new GetChildControlsList();
                // Walks child controls of MainGrid, passing 5 to GetChildren, and applies each
                // control's default value.
                foreach (object ctrl in getChd.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(ctrl);
                }

                PrnFlg = false;
                VchId = 0;
                PhyStkAdjItems.Clear();
                // The old collection is cleared and then replaced by a new one, which is bound to
                // ItemsGrid next so the grid shows the new empty list.
                PhyStkAdjItems = new PhysicalStkAdjItemsCollection();

                ItemsGrid.ItemsSource = PhyStkAdjItems;

                AgnstSeries = string.Empty;
                AgnstVno = 0;
                AgnstFinYear = 0;

                DtpEntryDate.DisplayDate = DateTime.Now;
                DtpEntryDate.SelectedDate=DateTime.Now;
                chkDelete.IsChecked = false;

                cmdSave.Content = "Save";
                // Runs after the date is set to today, so it copies today into TempVal and writes
                // the same date back.
                LoadTempValues();
                ItemLookUp = false;
                this.ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                IsEditingRow = false;
                _currentEditingRow = null;
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Handles keys in the header popup grid. Enter asks WindowControlFlow for the chosen
        /// voucher id. A non-zero id clears the items, loads that voucher's rows, relabels Save as
        /// Update so the next save is sent as UPDATE, and moves focus to the next control.
        /// Backspace returns focus to the source text box.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox txtVchType = WinCntrl.GetSourceTextbox(MainGrid, (string)DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    int intRefId = 0;

                    e.Handled = true;
                    intRefId = WinCntrl.DataGridEnterKeyFlowHandler(txtVchType, DisplayGrid);
                    if (intRefId != 0)
                    {
                        // VchId must be set before saving so the update goes to this voucher. The
                        // date and description are not loaded on this path.
                        VchId = intRefId;
                        PhyStkAdjItems.Clear();
                        LoadScreenData(Convert.ToInt32(intRefId), false);
                        cmdSave.Content = "Update";
                        DisplayGrid.GridContentName = string.Empty;
                        txtVchType.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    txtVchType.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        #endregion HelperFunctions

        #endregion ScreenControlFlow

        /// <summary>
        /// Returns the item list with barcodes. Its ListName, ItemCode, BarCode and Barcode columns
        /// are what the lookup filter and the Enter handler read.
        /// </summary>
        private DataTable ItemList()
        {
            DataTable ItemLst = new DataTable();
            ItemLst = GetData.ItemListWithBarCode();
            return ItemLst;
        }

        private DataTable PhysicalStkAdjVch()
        {
            DataTable VchLst = new DataTable();
            VchLst = GetData.SearchPhysicalStkAdjVoucher();
            return VchLst;
        }

        private DataTable TransactionHistory(int LedgerId)
        {
            DataTable VchLst = new DataTable();
            VchLst = GetData.TransactionHistory(LedgerId);
            return VchLst;
        }

        private DataTable PendingOrders()
        {
            DataTable Porder = new DataTable();
            Porder = GetData.PendingSaleseOrder();
            return Porder;
        }

        /// <summary>
        /// ItemGridCurCol records the last focused ItemsGrid column. IsEditingRow is the single-row
        /// edit lock shared by the grid's edit and key handlers.
        /// </summary>
        int ItemGridCurCol = 0; bool IsEditingRow;

        private void cmdPendingOrder_Click_1(object sender, RoutedEventArgs e)
        {
            FlOPendingOrders.IsOpen = !FlOPendingOrders.IsOpen;
        }

        /// <summary>
        /// Closes the customer summary and toggles the voucher history flyout. The voucher list is
        /// refetched on every click, including the click that closes it.
        /// </summary>
        private void cmdTranSummary_Click_1(object sender, RoutedEventArgs e)
        {
            FlOCustomerSummary.IsOpen = false;
            FlOSalesHistory.IsOpen = !FlOSalesHistory.IsOpen;
            this.VoucherSummaryDisplayGrid.ItemsSource = PhysicalStkAdjVch().DefaultView;
        }

        private void cmdLedgerSummary_Click_1(object sender, RoutedEventArgs e)
        {
            FlOSalesHistory.IsOpen = false;
            FlOCustomerSummary.IsOpen = !FlOCustomerSummary.IsOpen;
        }

        #region Save Defaults

        private void SaveTempValues()
        {
            TempVal.EntryDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
        }

        private void LoadTempValues()
        {
            TempVal.EntryDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
            DtpEntryDate.SelectedDate = TempVal.EntryDate;
        }

        #endregion Save Defaults

        /// <summary>
        /// Returns "FULLRIGHTS" for users marked IsTech without a lookup; any other user gets the
        /// right text stored for this screen name and user id.
        /// </summary>
        private string UserRgtd(string ScreenName)
        {
            string strAllow = "";

            if (HorizonMainClass.UserInfo.IsTech == false)
            {
                strAllow = GetData.GetUserRight(ScreenName, HorizonMainClass.UserInfo.UserId);
                return strAllow;
            }
            else
            {
                return "FULLRIGHTS";
            }
        }

        /// <summary>
        /// Writes each returned row into the currently selected grid row and commits the cell. With
        /// several rows, each one overwrites the same row, so the last one wins. The quantity
        /// starts at 1 and Slno takes the current row count; for example, the third of three rows
        /// gets 3. The casts require non-null ItemName, UnitName, UnitId and AllowDecimal values.
        /// </summary>
        private void AddItemToGrid(DataTable ChildItemDet)
        {
            foreach (DataRow r in ChildItemDet.Rows)
            {
                PhysicalStkAdjItemsViewModel PhyItems = (PhysicalStkAdjItemsViewModel)ItemsGrid.SelectedItem;

                PhyItems.Slno = PhyStkAdjItems.Count;
                PhyItems.ItemName = (string)r["ItemName"];
                PhyItems.ItemId = Convert.ToInt32(r["ItemId"].ToString());
                PhyItems.ItemBaseUnitId = (int)r["UnitId"];
                PhyItems.ItemBaseUnitName = (string)r["UnitName"];
                PhyItems.Qty = 1;
                PhyItems.MRP = Convert.ToDouble(r["Mrp"]);
                PhyItems.AllowDecimalQty = (bool)r["AllowDecimal"];

                this.ItemsGrid.CommitEdit(DataGridEditingUnit.Cell, true);
            }
        }

        /// <summary>
        /// Enter in the voucher summary closes the flyout and opens the highlighted voucher for
        /// editing.
        /// </summary>
        private void VoucherSummaryDisplayGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FlOSalesHistory.IsOpen = false;
                LoadVoucher(VoucherSummaryDisplayGrid.CurrentCell.Item as DataRowView);
            }
        }

        /// <summary>
        /// Resets the screen first, because ReFreshScreen clears VchId and the caption; doing it
        /// afterwards would lose the loaded voucher. Then it fills the date and description from
        /// the summary row, sets VchId and the Update caption, and loads the item rows. A null
        /// selection does nothing.
        /// </summary>
        private void LoadVoucher(DataRowView SelRow)
        {
            if (SelRow != null)
            {
                int Id = 0;
                ReFreshScreen();
                Id = System.Convert.ToInt32(SelRow.Row["Id"].ToString());
                DtpEntryDate.SelectedDate = Convert.ToDateTime(SelRow.Row["TrnDate"].ToString());
                txtDescription.Text = SelRow.Row["Discription"].ToString().Trim();
                VchId = Id;
                cmdSave.Content = "Update";

                LoadScreenData(Id);
            }
        }

        /// <summary>
        /// Exports the name, MRP and quantity of every row with an item chosen to Book1.xls in the
        /// application path, through a recordset built from the same kind of projection GetItemDet
        /// uses.
        /// </summary>
        private void cmdExport_Click(object sender, RoutedEventArgs e)
        {
            ExcelHelper ExelHelper = new ExcelHelper();
            DataTable dt = new DataTable();

            var Details = (from q in PhyStkAdjItems.AsEnumerable()
                           where q.ItemId != 0
                           select new { ItemName = q.ItemName, MRP= q.MRP, Qty = q.Qty });

            dt = Util.ToDataTable(Details.ToList());
            ExelHelper.RecordSetToExcel(Util.ConvertToRecordset(dt),HorizonMainClass.SftInfo.AppPath,"Book1.xls", "", "", true, false);
        }
    }
}
