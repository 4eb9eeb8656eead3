/*
 * A WPF overlay control that shows a grid of sales line items for editing and blocks its caller
 * until OK or Cancel is pressed. ShowHandlerDialog fills the dependency properties, shows the
 * control and disables the parent passed to SetParent. It then pumps the dispatcher until
 * HideHandlerDialog sets _hideRequest, and returns _result. Grid key presses and focus changes
 * move between columns according to company config flags. They recalculate line values, look up
 * rates, validate stock and cost, and apply item schemes, which can append free-item rows.
 * SetParent must be called before ShowHandlerDialog, because _parent is dereferenced without a
 * null check.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;


namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for SalesOrderItemsDialog.xaml
    /// </summary>
    public partial class SalesOrderItemsDialog : UserControl
    {
        /// <summary>
        /// Registered as dependency properties so the values can take part in WPF binding; each has
        /// a CLR wrapper below.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", 
            typeof(string), typeof(SalesOrderItemsDialog), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Holds the collection being edited; it defaults to null until ShowHandlerDialog assigns
        /// the caller's collection.
        /// </summary>
        public static readonly DependencyProperty SalesItemsProperty = DependencyProperty.Register("SalesItems", 
            typeof(ObservableCollection<SalesItemsViewModel>), typeof(SalesOrderItemsDialog), new UIPropertyMetadata(null));

        /// <summary>
        /// Used by ApplyScheme as the date for the scheme lookup.
        /// </summary>
        public static readonly DependencyProperty BillDateProperty = DependencyProperty.Register("BillDate", 
            typeof(DateTime), typeof(SalesOrderItemsDialog), new UIPropertyMetadata(default(DateTime)));

        /// <summary>
        /// Supplies PriceListId and LedgerId for the rate lookup, the free-item lookup and the tax
        /// configuration query.
        /// </summary>
        public static readonly DependencyProperty LedgerInfoProperty = DependencyProperty.Register("LedgerInfo", 
            typeof(DataStructs.LedgerInfoSalesVoucher), typeof(SalesOrderItemsDialog), new UIPropertyMetadata(null));
        
        HUtil Util = new HUtil();
        /// <summary>
        /// Every database lookup in this control goes through this instance.
        /// </summary>
        FetchData GetData = new FetchData();

        /// <summary>
        /// Column index of the cell that last received a key press in the items grid.
        /// </summary>
        int ItemGridCurCol = 0;
        
        /// <summary>
        /// True while a row is being entered through the item column (1). While set, BeginningEdit
        /// cancels item-column edits on other rows, and RowEditEnding cancels commits so the row
        /// stays in edit mode.
        /// </summary>
        bool IsEditingRow = false;
        /// <summary>
        /// The row that set IsEditingRow; only this row may begin editing its item column while the
        /// flag is on.
        /// </summary>
        DataGridRow _currentEditingRow = null;
        
        /// <summary>
        /// Value returned by ShowHandlerDialog. It persists between calls, so a wait that ends by
        /// dispatcher shutdown returns whatever was last stored.
        /// </summary>
        private ObservableCollection<SalesItemsViewModel> _result = new ObservableCollection<SalesItemsViewModel>();

        /// <summary>
        /// Loop flag polled by ShowHandlerDialog; only HideHandlerDialog sets it to true.
        /// </summary>
        private bool _hideRequest = false;

        /// <summary>
        /// Element disabled while the dialog is open and re-enabled on hide.
        /// </summary>
        private UIElement _parent = null;

        public SalesOrderItemsDialog()
        {
            this.InitializeComponent();

            // Starts hidden; only ShowHandlerDialog makes it visible.
            this.Visibility = Visibility.Hidden;
        }

         /// <summary>
         /// Must run before ShowHandlerDialog or HideHandlerDialog, both of which use _parent
         /// directly.
         /// </summary>
         public void SetParent(UIElement parent)
         {
             _parent = parent;
         }

        public string Message
        {
            get
            {
                return (string)GetValue(MessageProperty);
            }
            set
            {
                SetValue(MessageProperty, value);
            }
        }

        public ObservableCollection<SalesItemsViewModel> SalesItems
        {
            get
            {
                return (ObservableCollection<SalesItemsViewModel>)GetValue(SalesItemsProperty);
            }
            set
            {
                SetValue(SalesItemsProperty, value);
            }
        }

        public DateTime BillDate
        {
            get
            {
                return (DateTime)GetValue(BillDateProperty);
            }
            set
            {
                SetValue(BillDateProperty, value);
            }
        }

        public DataStructs.LedgerInfoSalesVoucher LedgerInfo
        {
            get
            {
                return (DataStructs.LedgerInfoSalesVoucher)GetValue(LedgerInfoProperty);
            }
            set
            {
                SetValue(LedgerInfoProperty, value);
            }
        }

        /// <summary>
        /// Shows the dialog modally without a separate window: it fills the properties, disables
        /// the parent and stays in the loop below until OK or Cancel calls HideHandlerDialog.
        /// Because the dispatcher keeps processing input inside the loop, the grid and button
        /// handlers run while this call is still on the stack.
        /// </summary>
        public ObservableCollection<SalesItemsViewModel> ShowHandlerDialog(string message, ObservableCollection<SalesItemsViewModel> _SalesItems, DateTime _BillDate, DataStructs.LedgerInfoSalesVoucher _LedgerInfo)
        {
            Message = message;
            SalesItems = _SalesItems;
            BillDate = _BillDate;
            this.Visibility = Visibility.Visible;
            this.LedgerInfo = _LedgerInfo;
            // Focus starts on OK, so a Return press can accept the list straight away.
            OkButton.Focus();
            
            _parent.IsEnabled = false;

            // Reset so that a second call waits again instead of returning at once.
            _hideRequest = false;
            // Each pass runs an empty delegate synchronously at Background priority. This lets all
            // pending higher-priority work, such as input and rendering, run first. The loop then
            // sleeps before checking the flag again.
            while (!_hideRequest)
            {
                // HACK: Stop the thread if the application is about to close
                if (this.Dispatcher.HasShutdownStarted || this.Dispatcher.HasShutdownFinished)
                    break;

                // HACK: Simulate "DoEvents"
                this.Dispatcher.Invoke(
                    DispatcherPriority.Background,
                    new System.Threading.ThreadStart(delegate { }));
                // The 20 ms sleep limits CPU use, at the cost of up to that much delay before each
                // batch of queued UI work runs.
                System.Threading.Thread.Sleep(20);
            }

            // After OK this is the same collection instance that was passed in. After Cancel it is
            // a new empty collection.
            return _result;
        }

        private void HideHandlerDialog()
        {
            // Setting the flag ends the wait loop in ShowHandlerDialog on its next pass.
            _hideRequest = true;
            this.Visibility = Visibility.Hidden;

            // Unlock application
            _parent.IsEnabled = true;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Returns the bound collection itself rather than a copy.
            _result = SalesItems;
            HideHandlerDialog();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel yields a new empty collection instead of the edited one.
            _result = new ObservableCollection<SalesItemsViewModel>();
            HideHandlerDialog();
        }

        /// <summary>
        /// Drives keyboard entry in the items grid, using column indexes of the row with the first
        /// selected cell. Return steps through the columns 2 → 3 → 4 → 5, then through whichever of
        /// 6–11 are enabled in the company config, then back to column 1. Up ends row entry, and
        /// other keys on any column but 1 start cell editing.
        /// </summary>
        private void KeyPressItemDetDataGrid(object sender, System.Windows.Input.KeyEventArgs e)
        {
            DataGridHelper dataGridHelper = new DataGridHelper();
            
            string TextVal = string.Empty;
            int CurRow = 0;
            int CurCol = 0;

            // Without a selected cell there is no row to work on, and SelectedCells[0] would
            // throw.
            if (ItemsGrid.SelectedCells.Count == 0) return;
            DataGridCell c = dataGridHelper.GetCell(ItemsGrid.SelectedCells[0]);
            // The column comes from the focused cell, but the row comes from the first selected
            // cell.
            CurCol = dataGridHelper.GetFocusCell(sender, e);
            ItemGridCurCol = CurCol;
            CurRow = dataGridHelper.GetRowIndex(c);
            DataGridCell Cl = dataGridHelper.GetCell(CurRow, CurCol, ItemsGrid);
            
            if (Cl.Content is TextBox)
            {
                    TextVal = ((TextBox)(Cl.Content)).Text;
            }

            //Return Key
            if (e.Key == Key.Return)
            {
                // Return on column 1 is not handled here, so the grid's own Return behaviour
                // applies.
                if (CurCol != 1)
                {
                    // Column 2 moves straight to column 3 without recalculating.
                    if (CurCol == 2)
                    {
                        e.Handled = true;
                        SalesItemsViewModel row_selected = (SalesItemsViewModel)this.ItemsGrid.SelectedItem;
                        DataGridCell trgCell2;
                        trgCell2 = dataGridHelper.GetCell(CurRow, CurCol + 1, ItemsGrid);
                        trgCell2.IsSelected = true;
                        trgCell2.Focus();
                        return;
                    }

                    // Columns 3 and 4 recalculate the row before moving one column right;
                    // e.Handled stops the grid from also moving down a row.
                    if (CurCol >= 3 && CurCol < 5)
                    {
                        e.Handled = true;
                        ((SalesItemsViewModel)ItemsGrid.SelectedItem).CalculateValues();
                        DataGridCell trgCell2;
                        trgCell2 = dataGridHelper.GetCell(CurRow, CurCol + 1, ItemsGrid);
                        trgCell2.IsSelected = true;
                        trgCell2.Focus();
                        return;
                    }

                    // Picks the first optional column after the current one whose config flag is
                    // on. Example: from 5 with discount percent off and discount amount on,
                    // NextCol is 7. From 7 with the flags for 8 and 9 off and the flag for 10 on,
                    // NextCol is 10.
                    if (CurCol >= 5 && CurCol < 11)
                    {
                        int NextCol = 0;
                        bool LastFlagEnd = true;

                        // Because CurCol is at least 5 here, each test `CurCol < n` admits only
                        // columns before n. A column is therefore reachable only if its flag is
                        // set.
                        if (CurCol < 6 && HorizonMainClass.CompanyConfig.INPUTDISCPERINBILLING)
                        {
                            NextCol = 6;
                            LastFlagEnd = false;
                        }
                        else if (CurCol < 7 && HorizonMainClass.CompanyConfig.INPUTDISCAMTINBILLING)
                        {
                            NextCol = 7;
                            LastFlagEnd = false;
                        }
                        else if (CurCol < 8 && HorizonMainClass.CompanyConfig.INPUTSCHEMEPERINBILLING)
                        {
                            NextCol = 8;
                            LastFlagEnd = false;
                        }
                        else if (CurCol < 9 && HorizonMainClass.CompanyConfig.INPUTSCHEMEAMTINBILLING)
                        {
                            NextCol = 9;
                            LastFlagEnd = false;
                        }
                        else if (CurCol < 10 && HorizonMainClass.CompanyConfig.INPUTFREEINBILLING)
                        {
                            NextCol = 10;
                            LastFlagEnd = false;
                        }
                        else if (CurCol < 11 && HorizonMainClass.CompanyConfig.INPUTREPLACEMENTINBILLING)
                        {
                            NextCol = 11;
                            LastFlagEnd = false;
                        }

                        ((SalesItemsViewModel)ItemsGrid.SelectedItem).CalculateValues();
                        // When no later column is enabled, row entry ends and focus returns to
                        // column 1. e.Handled stays false, so the grid's own Return handling still
                        // runs.
                        if (LastFlagEnd)
                        {
                            IsEditingRow = false;
                            DataGridCell trgCell2;
                            trgCell2 = dataGridHelper.GetCell(CurRow, 1, ItemsGrid);
                            trgCell2.IsSelected = true;
                            trgCell2.Focus();
                            return;
                        }
                        else
                        {
                            e.Handled = true;
                            DataGridCell trgCell2;
                            trgCell2 = dataGridHelper.GetCell(CurRow, NextCol, ItemsGrid);
                            trgCell2.IsSelected = true;
                            trgCell2.Focus();
                            return;
                        }
                    }

                    // Column 11 is the last column. Here the row is checked before entry ends: an
                    // item must be chosen, the quantities must add up to more than zero, and stock
                    // and cost must pass.
                    if (CurCol == 11)
                    {
                        SalesItemsViewModel row_selected = (SalesItemsViewModel)this.ItemsGrid.SelectedItem;
                        if (row_selected.ItemId != 0)
                        {
                            // Example: Qty 0, FQty 0 and RplQty 0 sum to 0, so the key is
                            // swallowed and focus stays on column 11.
                            if ((row_selected.Qty + row_selected.FQty + row_selected.RplQty) > 0)
                            {
                                if (ValidateStock(row_selected) && ValidateCost(row_selected))
                                {
                                    // On success the exception flags are cleared, row entry ends
                                    // and focus returns to column 1 for the next item.
                                    row_selected.CalculateValues();
                                    row_selected.StockException = false;
                                    row_selected.CostException = false;
                                    IsEditingRow = false;
                                    DataGridCell trgCell2;
                                    trgCell2 = dataGridHelper.GetCell(CurRow, 1, ItemsGrid);
                                    trgCell2.IsSelected = true;
                                    trgCell2.Focus();
                                    return;
                                }
                                else
                                {
                                    e.Handled = true;
                                    DataGridCell trgCell2;
                                    // On a failed stock or cost check, focus goes back to column 4
                                    // for correction.
                                    trgCell2 = dataGridHelper.GetCell(CurRow, 4, ItemsGrid);
                                    trgCell2.IsSelected = true;
                                    trgCell2.Focus();
                                    return;
                                }
                            }
                            else
                            {
                                e.Handled = true;
                            }
                        }
                        else
                        {
                            e.Handled = true;
                            return;
                        }

                    }
                }
            }

            else if (e.Key == Key.F3)
            {
                // Stocktbl stays an empty table when no row is selected.
                DataTable Stocktbl = new DataTable();
                if (ItemsGrid.SelectedItem != null)
                {
                    SalesItemsViewModel row_selected = (SalesItemsViewModel)this.ItemsGrid.SelectedItem;
                    Stocktbl = GetData.GetMrpWiseStock(row_selected.ItemId);
                }
            }

            //Esc Key
            else if (e.Key == Key.Escape)
            {
            }

            else if (e.Key == Key.Up)
            {
                // Moving up ends row-entry mode, so the item column can begin editing on another
                // row.
                IsEditingRow = false;
            }

            else if (e.Key == Key.Down)
            {
                //Not Required
            }
            else
            {
                // Taken together, the two tests start an edit only when the column is not 1 and
                // the key is not Left, Right or Up. Example: a digit typed on column 4 opens the
                // cell for editing.
                if (CurCol != 1 || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up)
                {
                    if (e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up)
                    {
                        ItemsGrid.BeginEdit();
                    }
                }
            }
        }

        /// <summary>
        /// Passes when minus stock is allowed or the user may override the check. Otherwise it
        /// fails when BaseUnitQty + FQty + RplQty exceeds Stock. Example: 10 + 2 + 0 = 12 against a
        /// Stock of 11 fails.
        /// </summary>
        private bool ValidateStock(SalesItemsViewModel AddDat)
        {
            bool retValue = true;

            //Stock Check On Billing
            if (!HorizonMainClass.CompanyConfig.AllowMinusStock)
            {
                if (!HorizonMainClass.UserSplRights.OverRideStockCheckInSales)
                {
                    if ((AddDat.BaseUnitQty + AddDat.FQty + AddDat.RplQty) > AddDat.Stock)
                    {
                        retValue = false;
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Compares the per-base-unit billed value, including tax, with Cost unless the user may
        /// override. Example: Taxable 900 and TaxTot 100 over a BaseUnitQty of 50 give 20, which
        /// fails against a Cost of 21.
        /// </summary>
        private bool ValidateCost(SalesItemsViewModel AddDat)
        {
            bool retValue = true;

            //Cost Check On Billing
            if (!HorizonMainClass.UserSplRights.OverRideCostCheckInSales)
            {
                if (((AddDat.Taxable + AddDat.TaxTot) / AddDat.BaseUnitQty) < AddDat.Cost)
                {
                    retValue = false;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Uses the same config and rights gating as ValidateStock but tests only the current
        /// stock. Example: a stock of 0 returns false unless minus stock is allowed or overridden.
        /// </summary>
        private bool AllowNegetiveStockBilling(double CurrentStock)
        {
            bool RetBool = true;
            if (!HorizonMainClass.CompanyConfig.AllowMinusStock)
            {
                if (!HorizonMainClass.UserSplRights.OverRideStockCheckInSales)
                {
                    if (CurrentStock <= 0)
                    {
                        RetBool = false;
                    }
                }
            }
            return RetBool;
        }

        /// <summary>
        /// Column 1 locks editing to one row. The first edit sets IsEditingRow and remembers the
        /// row, and later item-column edits on other rows are cancelled while the flag is on.
        /// Column 3 opens its combo box. Any other column clears the flag.
        /// </summary>
        private void ItemsGrid_BeginningEdit_1(object sender, DataGridBeginningEditEventArgs e)
        {
            //Hint : ItemCode/ItemAutoComplete
            DataGridHelper dataGridHelper = new DataGridHelper();
            int colIndex = dataGridHelper.FindColIndex(e.Column);
            int RowIndex = dataGridHelper.FindRowIndex(e.Row);
            if (colIndex == 1)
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
            }
            //Hint : Unit
            else if (colIndex == 3)
            {
                // The cell is looked up again from the row and column indexes to reach its content
                // for the combo search.
                DataGridCell Cell = dataGridHelper.GetCell(RowIndex, colIndex, ItemsGrid);
                ComboBox combo = GetCombo(Cell.Content as DependencyObject);
                if (combo != null)
                {
                    // BeginInvoke defers the toggle until after this handler returns, so it acts
                    // on the combo once the edit has begun.
                    this.Dispatcher.BeginInvoke(new AutoDropDownDelegate(AutoDropDown), combo);
                }
            }
            else
            {
                IsEditingRow = false;
            }
        }

        /// <summary>
        /// A cancelled row edit ends row entry. A commit is refused while IsEditingRow is true, so
        /// the row stays in edit mode until a path above clears the flag.
        /// </summary>
        private void ItemsGrid_RowEditEnding_1(object sender, DataGridRowEditEndingEventArgs e)
        {
            DataGridHelper dataGridHelper = new DataGridHelper();
            int rowindex = dataGridHelper.FindRowIndex(e.Row);

            if (e.EditAction == DataGridEditAction.Cancel)
            {
                IsEditingRow = false;
            }
            else
            {
                if (e.EditAction == DataGridEditAction.Commit)
                {
                    e.Cancel = IsEditingRow;
                }
            }
        }

        private void ItemsGrid_GotFocus_1(object sender, RoutedEventArgs e)
        {
            DataGridHelper dataGridHelper = new DataGridHelper();
            int CurCol = 0;
            int CurRow = 0;
            CurCol = dataGridHelper.GetFocusColIndex(sender, e);
            CurRow = dataGridHelper.GetFocusRowIndex(sender, e);

            // On first entry into the grid with nothing selected, select row 0 and focus its Item
            // cell; with no rows nothing is selected.
            if (ItemsGrid.SelectedItem == null && CurCol == 0 && CurRow == 0 && ItemsGrid.Items.Count > 0)
            {
                // ContainerFromItem returns null when the row has not been generated yet, for
                // example under virtualization; in that case nothing is selected.
                DataGridRow rowview = ItemsGrid.ItemContainerGenerator.ContainerFromItem(ItemsGrid.Items[0]) as DataGridRow;
                if (rowview != null)
                {
                    rowview.IsSelected = true;
                    DataGridCell trgCell;
                    int wantedCol = 1;
                    trgCell = dataGridHelper.GetCell(0, wantedCol, ItemsGrid);
                    trgCell.IsSelected = true;
                    trgCell.Focus();
                }
            }
        }

        /// <summary>
        /// Runs per-column work when focus leaves a cell. Column 4 applies schemes, and column 2
        /// loads the rate and cost. Columns 5–11 either recalculate or, on the last enabled column,
        /// validate the row. e.Handled stops the event from bubbling further.
        /// </summary>
        private void ItemsGrid_LostFocus(object sender, RoutedEventArgs e)
        {
            DataGridHelper dataGridHelper = new DataGridHelper();
            int CurCol = 0;
            int CurRow = 0;         
            e.Handled = true;
            if (ItemsGrid.SelectedItem != null)
            {
                // The new-row placeholder's ToString gives this text. It is not a
                // SalesItemsViewModel, so it is skipped before the cast below.
                if (ItemsGrid.SelectedItem.ToString() != "{NewItemPlaceholder}")
                {
                    SalesItemsViewModel givout = (SalesItemsViewModel)ItemsGrid.SelectedItem;

                    DataGridCell c = dataGridHelper.GetCell(ItemsGrid.SelectedCells[0]);
                    CurCol = dataGridHelper.GetFocusColIndex(sender, e);
                    CurRow = dataGridHelper.GetRowIndex(c);

                    // Schemes are looked up only once a quantity has been entered.
                    if (CurCol == 4)
                    {
                        if (givout.BaseUnitQty != 0)
                        {
                            ApplyScheme(givout, CurRow);
                        }
                    }
                    else if (CurCol == 2)
                    {
                        e.Handled = true;

                        //INPUT RATE SELECTION
                        DataRow dr;
                        double inputrate = 0;
                        // The lookup is keyed by item, MRP, price list, unit and ledger. Cost is
                        // always taken from it, while the input rate comes from it only when the
                        // rate is not computed from MRP.
                        dr = GetData.GetMrpWiseSelRate(givout.ItemId, givout.MRP, LedgerInfo.PriceListId, givout.Unit, LedgerInfo.LedgerId);
                        if (HorizonMainClass.CompanyConfig.COMPUTETAXABLERATEFROMMRP)
                        {
                            // With this flag set, the InputRate already on the row is kept and
                            // only converted to a base-unit rate below.
                            inputrate = givout.InputRate;
                        }
                        else
                        {
                            inputrate = Convert.ToDouble(dr["DisplayRate"].ToString());
                        }
                        givout.Cost = Convert.ToDouble(dr["Cost"].ToString());
                        givout.InputRate = inputrate;
                        // Converts the input rate to a per-base-unit rate. Example: OUTER with
                        // NosPerOuter 12 and rate 240 gives 20; CASES with NosPerOuter 12,
                        // OuterPerCase 10 and rate 2400 also gives 20. Units are matched as exact,
                        // case-sensitive text, and any other text is treated as the base unit.
                        if (givout.Unit == "OUTER")
                        {
                            givout.BaseUnitRate = inputrate / givout.NosPerOuter;
                        }
                        else if (givout.Unit == "CASES")
                        {
                            givout.BaseUnitRate = inputrate / (givout.NosPerOuter * givout.OuterPerCase);
                        }
                        else
                        {
                            givout.BaseUnitRate = inputrate;
                        }
                    }

                    else if (CurCol >= 5 && CurCol <= 11)
                    {
                        bool LastFlagEnd = true;
                        if (CurCol < 6 && HorizonMainClass.CompanyConfig.INPUTDISCPERINBILLING)
                        {
                            LastFlagEnd = false;
                        }
                        else if (CurCol < 7 && HorizonMainClass.CompanyConfig.INPUTDISCAMTINBILLING)
                        {
                            LastFlagEnd = false;
                        }
                        else if (CurCol < 8 && HorizonMainClass.CompanyConfig.INPUTSCHEMEPERINBILLING)
                        {
                            LastFlagEnd = false;
                        }
                        else if (CurCol < 9 && HorizonMainClass.CompanyConfig.INPUTSCHEMEAMTINBILLING)
                        {
                            LastFlagEnd = false;
                        }
                        else if (CurCol < 10 && HorizonMainClass.CompanyConfig.INPUTFREEINBILLING)
                        {
                            LastFlagEnd = false;
                        }
                        else if (CurCol < 11 && HorizonMainClass.CompanyConfig.INPUTREPLACEMENTINBILLING)
                        {
                            LastFlagEnd = false;
                        }

                        if (LastFlagEnd)
                        {
                            if (givout.ItemId != 0)
                            {
                                if ((givout.Qty + givout.FQty + givout.RplQty) > 0)
                                {
                                    if (ValidateStock(givout) && ValidateCost(givout))
                                    {
                                        givout.CalculateValues();
                                        givout.StockException = false;
                                        givout.CostException = false;
                                    }
                                    else
                                    {
                                        // A failed check only marks the event handled; the
                                        // exception flags and focus are left unchanged here.
                                        e.Handled = true;
                                    }
                                }
                                else
                                {
                                    e.Handled = true;
                                }
                            }
                            else
                            {
                                e.Handled = true;
                            }
                        }
                        else
                        {
                            e.Handled = true;
                            givout.CalculateValues();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies an item scheme only if the row has none yet (SchemeId 0), and only when the
        /// lookup returns exactly one row. No match or several matches leave the row unchanged. A
        /// free quantity on the same item goes into this row's FQty, and a free quantity on another
        /// item appends a new row.
        /// </summary>
        private void ApplyScheme(SalesItemsViewModel CurRow, int RowIndex = -1)
        {
            // The '/' characters in this pattern are replaced by the current culture's date
            // separator.
            string SDate = Convert.ToDateTime(BillDate).ToString("MM/dd/yyyy");
            DataTable Itmtbl = new DataTable();
            if (CurRow.SchemeId == 0)
            {
                Itmtbl = GetData.GetItemSchemeDet(CurRow.ItemId, CurRow.BaseUnitQty, SDate, CurRow.ItemTotal);
                if (Itmtbl.Rows.Count == 1)
                {
                    foreach (DataRow dr in Itmtbl.Rows)
                    {
                        CurRow.SchemeId = Convert.ToInt32(dr["SchemeId"].ToString());
                        CurRow.LineSchemeAmount = Convert.ToDouble(dr["DiscAmt"].ToString());
                        CurRow.LineSchemePercent = Convert.ToDouble(dr["DiscPer"].ToString());
                        if (CurRow.ItemId == Convert.ToInt32(dr["FreeProdId"].ToString()) && Convert.ToDouble(dr["FreeQty"].ToString()) != 0)
                        {
                            CurRow.FQty = Convert.ToDouble(dr["FreeQty"].ToString());
                            CurRow.CalculateValues();
                        }
                        else if (CurRow.ItemId != Convert.ToInt32(dr["FreeProdId"].ToString()) && Convert.ToDouble(dr["FreeQty"].ToString()) != 0)
                        {
                            CurRow.CalculateValues();
                            // Row entry is cleared while the free row is added. It is restored
                            // afterwards unless RowIndex is the default -1, so a call without an
                            // index leaves it cleared.
                            IsEditingRow = false;
                            NewFreeItem(Convert.ToInt32(dr["FreeProdId"].ToString()), Convert.ToDouble(dr["FreeQty"].ToString()), Convert.ToInt32(dr["SchemeId"].ToString()));
                            if (RowIndex != -1)
                            {
                                IsEditingRow = true;
                            }
                        }
                        else
                        {
                            CurRow.CalculateValues();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends one line per row returned for the free item, using the ledger's price list. Each
        /// new line carries the scheme's free quantity and SchemeId, with its unit list limited to
        /// the base unit, OUTER and CASES, the units the rate conversion in LostFocus handles.
        /// </summary>
        private void NewFreeItem(long ItemId, double FreeQty, int SchemeId)
        {
            DataTable dt = new DataTable();
            dt.Clear();
            DataTable _Temp = GetData.GetMastDataForViewEdit("SalesItemAdd", ItemId, LedgerInfo.PriceListId, LedgerInfo.LedgerId, 1);
            // Existing rows are renumbered 1..n before the new line is added.
            ReCalculateSlno();
            foreach (DataRow dr in _Temp.Rows)
            {
                SalesItemsViewModel NewItem = new SalesItemsViewModel();
                NewItem.Slno = SalesItems.Count;
                NewItem.ItemName = (String)dr["ItemName"];
                NewItem.ItemId = Convert.ToInt32(dr["ItemId"].ToString());
                NewItem.ItemBaseUnitId = (int)dr["UnitId"];
                NewItem.ItemBaseUnitName = (String)dr["UnitName"];
                NewItem._InputUnitList.Add((String)dr["UnitName"]);
                NewItem._InputUnitList.Add("OUTER");
                NewItem._InputUnitList.Add("CASES");
                // The unit starts as the last input unit recorded for the item.
                NewItem.Unit = (string)dr["LastSInputUnit"];
                //New Item INPUT RATE
                NewItem.InputRate = Convert.ToDouble(dr["SelRate"]);
                NewItem.MRP = Convert.ToDouble(dr["Mrp"]);
                NewItem.ItemTaxConfId = (int)dr["TaxConfId"];
                NewItem.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                NewItem.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                NewItem.OuterPerCase = (int)dr["OuterPerCase"];
                NewItem.NosPerOuter = (int)dr["NosPerOuter"];
                NewItem.MaintainBatch = (bool)dr["MaintainBatch"];
                NewItem.MaintainPartNo = (bool)dr["MaintainPartNo"];
                NewItem.MrpTax = (bool)dr["MrpTax"];
                NewItem.MrpInclOfTax = (bool)dr["MrpIncTax"];
                NewItem.TaxableInclusiveOfScheme = (bool)dr["TaxableInclusiveOfScheme"];
                NewItem.TaxConf = GetTaxConf(LedgerInfo.LedgerId, NewItem.ItemId, NewItem.ItemTaxConfId, "S");
                // The base-unit rate comes from DefaultSelRate directly, not by converting
                // InputRate through the unit.
                NewItem.BaseUnitRate = Convert.ToDouble(dr["DefaultSelRate"]); 
                NewItem.LineDiscountAmount = Convert.ToDouble(dr["DiscountAmt"]);
                NewItem.LineDiscountPercent = Convert.ToDouble(dr["DiscountPer"]);
                NewItem.AllowDecimalQty = (bool)dr["AllowDecimal"];
                NewItem.OrdSeries = string.Empty;
                NewItem.Stock = Convert.ToDouble(dr["StockBalance"]);
                NewItem.Cost = Convert.ToDouble(dr["Cost"]);
                NewItem.FQty = FreeQty;
                NewItem.SchemeId = SchemeId;
                SalesItems.Add(NewItem);
            }
        }
        /// <summary>
        /// Numbers rows from 1 in collection order, so serial numbers follow the list order after
        /// rows are added.
        /// </summary>
        private void ReCalculateSlno()
        {
            int i = 1;
            foreach (SalesItemsViewModel Row in SalesItems)
            {
                Row.Slno = i;
                i = i + 1;
            }
        }

        private DataTable GetTaxConf(int LedgerId = 0, int ItemID = 0, int TaxConfId = 1, string TransactionType = "P")
        {
            DataTable Conf = new DataTable();

            // The command text is built by concatenation. Example: LedgerId 12, ItemID 34,
            // TaxConfId 2 and "S" give "GetItemTaxConfiguration 12, 34, 2,'S'".
            Conf = GetData.PurchaseWindowTaxConf("GetItemTaxConfiguration " + LedgerId + ", " + ItemID + ", " + TaxConfId + ",'" + TransactionType + "'");
            return Conf;
        }

        /// <summary>
        /// Searches only the direct visual children of StartNode, not deeper levels. The type must
        /// match ComboBox exactly, so subclasses are ignored. The last match wins, and the result
        /// is null if none is found.
        /// </summary>
        private ComboBox GetCombo(DependencyObject StartNode)
        {
            int count = VisualTreeHelper.GetChildrenCount(StartNode);
            ComboBox RetVal = null;
            for (int i = 0; i < count; i++)
            {
                DependencyObject dpobj = VisualTreeHelper.GetChild(StartNode, i);
                if (dpobj.GetType().Equals(typeof(ComboBox)))
                {
                    RetVal = (ComboBox)dpobj;
                }

            }
            return RetVal;
        }

        /// <summary>
        /// Toggles the drop-down, so a second call closes a list the first one opened; opening also
        /// moves focus to the combo.
        /// </summary>
        private void AutoDropDown(ComboBox Cmb)
        {
            if (Cmb.IsDropDownOpen)
            {
                Cmb.IsDropDownOpen = false;
            }
            else
            {
                Cmb.IsDropDownOpen = true;
                Cmb.Focus();
            }
        }
        /// <summary>
        /// Signature used to queue AutoDropDown through Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void AutoDropDownDelegate(ComboBox tb);
    }
}
