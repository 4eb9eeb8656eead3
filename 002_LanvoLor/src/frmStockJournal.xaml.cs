/*
 * Enters, edits and deletes stock journal vouchers that move items from a source godown to a
 * destination godown. Header fields are typed by the user or filled by LoadScreenData when a
 * voucher is picked from the lookup grid, the search grid or the history flyout. Item lines live
 * in StockJournalItems, which is bound to ItemsGrid, and each row's CalculateValues derives its
 * totals. Key handlers drive the grid: typing in column 1 shows an item list, Enter on that list
 * fills the row, and Enter in later columns recalculates and moves right. ComputeTotals writes the
 * grand total that cmdSave_Click reads, together with GetItemDet's table, before handing both to
 * SaveData. ReFreshScreen resets the form and runs on load, on clear, after a save attempt and
 * before any voucher is loaded.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

namespace LanvoLor
{
    public partial class frmStockJournal : MahApps.Metro.Controls.MetroWindow
    {
        /// <summary>
        /// Item list behind ItemsChildDisplayGrid. BeginningEdit and the grid key handler replace
        /// it with a fresh table from ItemList, so any filter set on an older table's view no
        /// longer applies to what is shown.
        /// </summary>
        DataTable Dt = new DataTable();
        /// <summary>
        /// Rows behind whichever lookup grid, DisplayGrid or SearchDataGrid, was last loaded by a
        /// focus handler; the key handlers for both grids filter this same table.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Header rows of the voucher being loaded; LoadScreenData replaces it on each load.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();
        DataGridHelper Dg = new DataGridHelper();
        WindowControlFlow WinCntrl = new WindowControlFlow();
        /// <summary>
        /// Rows of ItemsGrid. ReFreshScreen swaps in a new instance and rebinds the grid, so code
        /// must read this field each time rather than keep an older reference.
        /// </summary>
        StockJournalItemsCollection StockJournalItems = new StockJournalItemsCollection();
        /// <summary>
        /// Header object reused for every save; cmdSave_Click overwrites each of its fields before
        /// passing it to SaveStkJournal.
        /// </summary>
        DataStructs.SaveStockJournal StockJournal = new DataStructs.SaveStockJournal();
        /// <summary>
        /// Row whose item cell (column 1) started the current edit; item-list picks and
        /// Backspace/Escape in that list return focus to this row.
        /// </summary>
        System.Windows.Controls.DataGridRow _currentEditingRow;
        /// <summary>
        /// Last voucher number returned by GetVoucherNo for the selected series.
        /// </summary>
        private int Vno = 1;
        private string DataString = string.Empty;
        private string DataId = string.Empty;
        private string FormType = string.Empty;
        private string LstName = string.Empty;
        /// <summary>
        /// Number of item-list rows matching the last filter; Down in the item column moves into
        /// the list only when this is above zero.
        /// </summary>
        private int i;
        /// <summary>
        /// Set by GetVoucherNo; when false, focusing txtVno disables it and jumps to the date, so
        /// the number cannot be typed.
        /// </summary>
        private Boolean IsManual;
        private string UserAccessLevel = "";
        /// <summary>
        /// True while a row is being edited from its item cell. RowEditEnding cancels commits while
        /// it is set, which keeps the row in edit mode until Enter in column 8, Up, or editing
        /// another column clears it.
        /// </summary>
        private bool IsEditingRow;
        private bool FullItemList;
        /// <summary>
        /// Column index of the cell that received the last key in ItemsGrid.
        /// </summary>
        private int ItemGridCurCol;
        /// <summary>
        /// Id of the physical stock adjustment whose items were loaded, or 0. ReFreshScreen resets
        /// it and cmdSave_Click copies it into the header.
        /// </summary>
        private int PhysicalStkAdjId;
        private double ItemTotal;

        /// <summary>
        /// Builds the window and binds the grid to the first item collection; the access level
        /// string is passed later to Util.ValidateRights on each save.
        /// </summary>
        public frmStockJournal(string UserAccessLevel)
        {
            this.InitializeComponent();

            // Bound here so the grid has a source before Loaded runs; ReFreshScreen rebinds it to
            // a new collection.
            ItemsGrid.ItemsSource = StockJournalItems;
            this.UserAccessLevel = UserAccessLevel;

        }

        /// <summary>
        /// Renumbers Slno from 1 in collection order; for example three rows become 1, 2 and 3
        /// whatever they held before.
        /// </summary>
        private void ReCalculateSlno()
        {
            int k = 1;
            foreach (StockJournalItemsViewModel Pi in StockJournalItems)
            {
                Pi.Slno = k;
                k++;
            }
        }
        /// <summary>
        /// Loads a saved voucher by id: the screen is reset, header rows are read and copied into
        /// the controls, the item rows are added to the grid, and the grand total is recomputed.
        /// </summary>
        private void LoadScreenData(int Id, Boolean IsSalesOrder = false)
        {
            try
            {
                // Reset first so the controls and collection are empty; it also binds a new
                // collection to the grid, which is where the child rows are then added.
                ReFreshScreen();
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit("StkJournalMaster", Id, 1, 24, 1);
                foreach (DataRow dr in MastDataViewEdit.Rows)
                {
                    // The series combo's Tag carries the voucher id; cmdSave_Click reads it back
                    // as StkJournalId for an update or delete.
                    cmbSeries.Tag = Convert.ToInt32(dr["StkJournalId"].ToString());
                    cmbSeries.Text = dr["Series"].ToString().Trim();
                    txtVno.Text = dr["Vno"].ToString().Trim();
                    DtpEntryDate.SelectedDate = Convert.ToDateTime(dr["TransactionDate"].ToString());
                    txtSourceGodown.Text = dr["SourceGodownName"].ToString().Trim();
                    // Godown boxes keep the name in Text and the id in Tag; the save reads only
                    // the Tag.
                    txtSourceGodown.Tag = Convert.ToInt32(dr["SourceGodownId"].ToString());
                    txtDestinationGodown.Text = dr["DestinationGodown"].ToString().Trim();
                    txtDestinationGodown.Tag = Convert.ToInt32(dr["DestinationGodownId"].ToString());
                    txtNarration.Text = dr["Narration"].ToString().Trim();
                    

                    // Child items are loaded once per header row returned; with a single header
                    // row the grid receives one set of items.
                    LoadScreenChildData(Id, false);
                }
                // Total is taken from the ItemTotal values that CalculateValues set on the loaded
                // rows.
                ComputeTotals();
            }
            catch (Exception ex)
            {
                // Any exception is logged with the type and method name; controls already filled
                // keep their values.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Turns each saved item row into a view model and adds it to the grid. Direct casts such
        /// as (int) and (bool) need the column to hold exactly that type; any other type throws,
        /// the error is logged and rows added so far stay.
        /// </summary>
        private void LoadScreenChildData(int Id, Boolean IsPurchaseOrder = false)
        {
            try
            {
                DataTable Dt = new DataTable();
                Dt.Clear();
                DataTable MastDataViewEditChild = GetData.GetMastDataForViewEdit("StkJournalItemChild", Id, 1, 24, 1);
                foreach (DataRow dr in MastDataViewEditChild.Rows)
                {
                    StockJournalItemsViewModel Pi = new StockJournalItemsViewModel();
                    Pi.Slno = (int)dr["Slno"];
                    Pi.ItemName = dr["ItemName"].ToString().Trim();
                    Pi.ItemId = (int)dr["ItemId"];
                    Pi.ItemBaseUnitId = (int)dr["ItemBaseUnitId"];
                    Pi.ItemBaseUnitName = dr["ItemBaseUnitName"].ToString().Trim();
                    // Unit choices are the item's base unit name followed by OUTER and CASES, the
                    // two pack units whose rates KeyPressItemDetDataGrid converts to a base-unit
                    // rate.
                    Pi._InputUnitList.Add(dr["ItemBaseUnitName"].ToString().Trim());
                    Pi._InputUnitList.Add("OUTER");
                    Pi._InputUnitList.Add("CASES");
                    Pi.Unit = dr["Unit"].ToString().Trim();
                    Pi.MRP = Convert.ToDouble(dr["Mrp"]);
                    Pi.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                    Pi.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                    Pi.OuterPerCase = (int)dr["OuterPerCase"];
                    Pi.NosPerOuter = (int)dr["NosPerOuter"];
                    Pi.MaintainBatch = (bool)dr["MaintainBatch"];
                    Pi.MaintainPartNo = (bool)dr["MaintainPartNo"];
                    Pi.MrpTax = (bool)dr["MrpTax"];
                    Pi.MrpInclOfTax = (bool)dr["MrpInclOfTax"];
                    Pi.Qty = Convert.ToDouble(dr["Qty"]);
                    Pi.InputRate = Convert.ToDouble(dr["InputRate"]);
                    Pi.IsDamaged = (bool)dr["IsDamaged"];
                    Pi.IsSubtract = (bool)dr["IsSubtract"];
                    Pi.SelRate = Convert.ToDouble(dr["SelRate"]);
                    Pi.LandingCost = Convert.ToDouble(dr["Cost"]);
                    // Called after every stored field is set, so derived values such as ItemTotal
                    // use the loaded quantity and rates.
                    Pi.CalculateValues();
                    StockJournalItems.Add(Pi);
                }
                
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Sums ItemTotal over every row and rounds to two places; for example 12.346 and 1.0 give
        /// 13.35, and an empty collection gives 0.
        /// </summary>
        private void ComputeTotals()
        {
            var TotalItemAmt = StockJournalItems.Sum(Pi => Pi.ItemTotal);
            double ItemTotTaxAmt = Math.Round(TotalItemAmt, 2);
            // cmdSave_Click reads this text back as the grand total, so this must run after any
            // change to the rows.
            txtGrandTot.Text = ((double)ItemTotTaxAmt).ToString();
        }
        /// <summary>
        /// Saves, updates or deletes the voucher: checks that there is quantity to save and a
        /// series, fills the header, picks the mode, checks the user's rights, saves, then resets
        /// the screen.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            // Total quantity over rows with an item; zero stops the save before anything is read
            // from the form.
            if (getQtyTot() == 0)
            {
                System.Windows.MessageBox.Show("No Items to Save");
                return;
            }
            string SavMode = "";
            // Caption is "Save" for a new voucher and "Update" after any load path sets it.
            SavMode = cmdSave.Content.ToString();
            if (cmbSeries.SelectedValue != null)
            {
                try
                {
                    // A new voucher sends whatever cmbSeries.Tag holds; Convert.ToInt32 turns a
                    // null Tag into 0.
                    StockJournal.StkJournalId = Convert.ToInt32(cmbSeries.Tag);
                    StockJournal.Series = cmbSeries.SelectedValue.ToString().Trim();
                    StockJournal.Vno = Convert.ToInt32(txtVno.Text.Trim());
                    StockJournal.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                    StockJournal.TransactionDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
                    StockJournal.SourceGodown = Convert.ToInt32(txtSourceGodown.Tag);
                    StockJournal.DestinationGodown = Convert.ToInt32(txtDestinationGodown.Tag);
                    StockJournal.PhysicalStkAdjId = PhysicalStkAdjId;
                    StockJournal.Narration = txtNarration.Text.Trim();
                    // Grand total comes from the text box rather than the rows, so it reflects the
                    // last ComputeTotals call.
                    StockJournal.GrandTotal = Convert.ToDouble(txtGrandTot.Text.Trim());
                  

                    // Any caption other than "Save" is treated as an update.
                    if (SavMode == "Save")
                    {
                        StockJournal.SaveMode = "SAVE";
                    }
                    else
                    {
                        StockJournal.SaveMode = "UPDATE";
                    }

                    // The delete box overrides both modes and also changes the label used for the
                    // rights check.
                    if (chkDelete.IsChecked == true)
                    {
                        StockJournal.SaveMode = "DELETE";
                        SavMode = "Delete";
                    }
                    // The rights check receives the button caption ("Save" or "Update"), or
                    // "Delete" when the delete box is checked.
                    if (Util.ValidateRights(UserAccessLevel, SavMode.ToString()) == true)
                    {
                        Save.SaveStkJournal(StockJournal, GetItemDet());
                    }
                    else
                    {
                        MessageBox.Show("Insufficient Rights");
                    }
                    // Runs after a save and after a rights refusal alike, so the form is cleared
                    // either way; it is skipped when the save throws.
                    ReFreshScreen();
                }
                catch (Exception ex)
                {
                     // Messages starting with "##" are shown to the user as they are; all others
                     // go to the error log.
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
                // Without a selected series nothing is saved and focus returns to the series box.
                MessageBox.Show("Please Select Series");
                cmbSeries.Focus();
            }
        }
        /// <summary>
        /// Returns the summed Qty of the rows GetItemDet builds, rounded to two places; for example
        /// quantities 2.5 and 3 give 5.5, and no item rows give 0.
        /// </summary>
        private double getQtyTot()
        {
            double DRow = 0;

            // Sum over an empty table gives DBNull, whose text cannot be converted to a number, so
            // the sum is taken only when rows exist.
            if (GetItemDet().Select("").Count() > 0)
            {
                DRow = DRow + Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(Qty)", "").ToString()), 2);
            }
            return DRow;
        }
        /// <summary>
        /// Builds the item table for saving: rows with ItemId 0 are left out, and the selected
        /// properties become the table's columns, named as the properties, so getQtyTot can sum Qty
        /// and SaveStkJournal receives these columns.
        /// </summary>
        private DataTable GetItemDet()
        {
            DataTable MastSave = new DataTable();
            
            var MastSaveTable = from b in StockJournalItems.AsEnumerable()
                                where b.ItemId != 0
                                select new
                                {
                                    b.Slno,
                                    b.ItemId,
                                    b.MRP,
                                    b.Unit,
                                    b.Qty,
                                    b.InputRate,
                                    b.SelRate,
                                    b.ItemTotal,
                                    b.LineTotal,
                                    b.ItemBaseUnitId,
                                    b.ItemTaxConfId,
                                    b.SalesMargin,
                                    b.MarginOnMrp,
                                    b.OuterPerCase,
                                    b.NosPerOuter,
                                    b.MaintainBatch,
                                    b.MaintainPartNo,
                                    b.MrpTax,
                                    b.MrpInclOfTax,
                                    b.OuterRate,
                                    b.CaseRate,
                                    b.BaseUnitRate,
                                    b.BaseUnitQty,
                                    b.OuterQty,
                                    b.CaseQty,
                                    b.LandingCost,
                                    b.IsDamaged,
                                    b.IsSubtract
                                };

            return Util.ToDataTable(MastSaveTable.ToList());
        }

        /// <summary>
        /// Drives keyboard entry in the item grid. It finds the focused row and column and the text
        /// being typed, then acts on the key: column 1 picks the item, column 2 fetches rates,
        /// columns 3 to 7 recalculate and move right, and column 8 finishes the row.
        /// </summary>
        private void KeyPressItemDetDataGrid(object sender, KeyEventArgs e)
        {
            string SearchStr = string.Empty;
            int FocusCol = 0;
            int CurrentRowIndx = 0;

            // Needs a selected cell; the row index is taken from it and the column from the key
            // event.
            DataGridCell GetCurrCell = Dg.GetCell(ItemsGrid.SelectedCells[0]);
            FocusCol = Dg.GetFocusCell(sender, e);
            ItemGridCurCol = FocusCol;
            CurrentRowIndx = Dg.GetRowIndex(GetCurrCell);

            DataGridCell ObjDataGridCell = Dg.GetCell(CurrentRowIndx, FocusCol, ItemsGrid);
            // Search text exists only when the cell is showing an editing TextBox; otherwise it
            // stays empty.
            if (ObjDataGridCell.Content is TextBox)
            {
                SearchStr = ((TextBox)ObjDataGridCell.Content).Text;
            }

            if (e.Key == Key.Return)
            {
                // Enter in the item column jumps to Save when the collection has any row, and to
                // column 2 of the current row when it is empty.
                if (FocusCol == 1)
                {
                    if (StockJournalItems.Count() != 0)
                    {
                        e.Handled = true;
                        cmdSave.Focus();
                    }
                    else
                    {
                        e.Handled = true;
                        DataGridCell CurrCell = Dg.GetCell(CurrentRowIndx, 2, ItemsGrid);

                        CurrCell.IsSelected = true;
                        CurrCell.Focus();

                    }

                }
                else if (FocusCol == 2)
                {
                    double UnitRate = 0;
                    e.Handled = true;
                    StockJournalItemsViewModel Pi = (StockJournalItemsViewModel)ItemsGrid.SelectedItem;
                    // Rates depend on item, MRP and unit: LastPurchRate becomes InputRate and
                    // SelRate becomes the selling rate.
                    DataRow ItemDefRow = GetData.GetMrpWiseSelRateAndPurchaseRate(Pi.ItemId, Pi.MRP, 1, Pi.Unit, 24);
                    Pi.InputRate = Convert.ToDouble(ItemDefRow["LastPurchRate"].ToString());
                    Pi.SelRate = Convert.ToDouble(ItemDefRow["SelRate"].ToString());
                    UnitRate = Pi.InputRate;
                    // Base-unit rate from the input rate. OUTER divides by NosPerOuter; CASES
                    // divides by NosPerOuter times OuterPerCase, so 120 per case with 4 outers of
                    // 6 gives 120 / 24 = 5. Any other unit keeps the rate unchanged.
                    if (Pi.Unit == "OUTER")
                    {
                        Pi.BaseUnitRate = UnitRate / Pi.NosPerOuter;
                    }
                    else if (Pi.Unit == "CASES")
                    {
                        Pi.BaseUnitRate = UnitRate / (Pi.NosPerOuter * Pi.OuterPerCase);
                    }
                    else
                    {
                        Pi.BaseUnitRate = UnitRate;
                    }
                    DataGridCell CurrCell = Dg.GetCell(CurrentRowIndx, FocusCol + 1, ItemsGrid);
                    CurrCell.IsSelected = true;
                    CurrCell.Focus();
                }
                else if (FocusCol >= 3 && FocusCol <= 7)
                {
                    // Enter in columns 3 to 7 recalculates the row from the typed values, then
                    // selects the next column.
                    e.Handled = true;
                    StockJournalItemsViewModel Pi = (StockJournalItemsViewModel)ItemsGrid.SelectedItem;
                  
                  
                    Pi.CalculateValues();
                    DataGridCell CurrCell = Dg.GetCell(CurrentRowIndx, FocusCol + 1, ItemsGrid);
                    CurrCell.IsSelected = true;
                    CurrCell.Focus();
                }
                else if (FocusCol == 8)
                {
                    // Enter in the last column recalculates, clears the edit lock so the row can
                    // commit, and returns to the item column of the same row.
                    StockJournalItemsViewModel Pi = (StockJournalItemsViewModel)ItemsGrid.SelectedItem;
                    Pi.CalculateValues();
                    IsEditingRow = false;
                    DataGridCell CurrCell = Dg.GetCell(CurrentRowIndx, 1, ItemsGrid);
                    CurrCell.IsSelected = true;
                    CurrCell.Focus();

                }
                // Totals are refreshed after Enter in any column.
                ComputeTotals();

            }
            else if (e.Key == Key.Escape)
            {
                if (FocusCol == 1)
                {
                    // Escape in the item column only hides the item list; the edit itself is left
                    // as it is.
                    if (ItemsChildDisplayGrid.Visibility != Visibility.Hidden)
                    {
                        ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                    }

                }
            }
            else if (e.Key == Key.Up)
            {
                // Up clears the edit lock so RowEditEnding lets the row commit when focus leaves
                // it.
                IsEditingRow = false;
            }
            else if (e.Key == Key.Down)
            {
                if (FocusCol == 1)
                {
                    if (ItemsChildDisplayGrid.Visibility == Visibility.Visible)
                    {
                        // Down moves into the item list only when it is visible and the last
                        // filter matched rows, putting the current cell on its first row and
                        // column.
                        if (i > 0)
                        {
                            e.Handled = true;
                            ItemsChildDisplayGrid.Focus();
                            ItemsChildDisplayGrid.CurrentCell = new DataGridCellInfo(ItemsChildDisplayGrid.Items[0], ItemsChildDisplayGrid.Columns[0]);
                        }
                    }
                }
            }
            else
            {
                if (FocusCol == 1)
                {
                    // Any other key in the item column refetches the item list and rebinds it; the
                    // filter is applied only while the list is visible.
                    FullItemList = !FullItemList;
                    Dt = ItemList();
                    ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;

                    if (ItemsChildDisplayGrid.Visibility == Visibility.Visible)
                    {
                        System.ComponentModel.IBindingListView view = (System.ComponentModel.IBindingListView)Dt.DefaultView;
                        // Matches rows whose ListName contains the Util.Listname form of the
                        // search text, with single quotes doubled, or whose ItemCode starts with
                        // the text passed through EscapeLike; for example "ab" keeps codes
                        // beginning with ab.
                        view.Filter = "ListName like '%" + Util.Listname(SearchStr.Trim()).Replace("'", "''") + "%' Or ItemCode Like '" + WindowControlFlow.EscapeLike(SearchStr.Trim()) + "%'";
                        // Stored for the Down key, which moves into the list only when this is
                        // above zero.
                        i = view.Count;
                    }
                }
                else
                    if (e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up)
                    {
                        // In other columns, keys other than Left, Right and Up put the current
                        // cell into edit mode.
                        ItemsGrid.BeginEdit();
                    }
                ComputeTotals();
            }
        }
        /// <summary>
        /// Shows the Unit of the selected grid row in a message box.
        /// </summary>
        private void RowColorButton_Click(object sender, RoutedEventArgs e)
        {
            var DRow = StockJournalItems.Count();
            MessageBox.Show(((StockJournalItemsViewModel)ItemsGrid.SelectedItem).Unit.ToString());
        }
        /// <summary>
        /// When the grid gets focus at row 0, column 0 with nothing selected, it selects the first
        /// row and puts focus on its item column. Nothing happens if that row's container has not
        /// been generated.
        /// </summary>
        private void ItemsGrid_GotFocus_1(object sender, RoutedEventArgs e)
        {
            int FocusColIndex = 0;
            int FocusRowIndex = 0;
            FocusColIndex = Dg.GetFocusColIndex(sender, e);
            FocusRowIndex = Dg.GetFocusRowIndex(sender, e);
            if (ItemsGrid.SelectedItem == null)
            {
                if (FocusColIndex == 0 && FocusRowIndex == 0)
                {
                    DataGridRow rw = ItemsGrid.ItemContainerGenerator.ContainerFromItem(ItemsGrid.Items[0]) as DataGridRow;
                    if (rw != null)
                    {
                        rw.IsSelected = true;
                        DataGridCell CellObj = Dg.GetCell(0, 1, ItemsGrid);
                        CellObj.IsSelected = true;
                        CellObj.Focus();
                    }
                }
            }
        }
        /// <summary>
        /// Editing the item column locks editing to one row: the first row to start sets the lock,
        /// another row's item edit is cancelled while it holds, and the item list is shown and
        /// reloaded. Editing any other column clears the lock.
        /// </summary>
        private void ItemsGrid_BeginningEdit_1(object sender, DataGridBeginningEditEventArgs e)
        {
            int FocusColIndex = 0;
            int FocusRowIndex = 0;
            FocusColIndex = Dg.FindColIndex(e.Column);
            FocusRowIndex = Dg.FindRowIndex(e.Row);
            if (FocusColIndex == 1)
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
                ItemsChildDisplayGrid.Visibility = Visibility.Visible;
                Dt = ItemList();
                ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
            }
            else
            {
                IsEditingRow = false;
            }

        }
        /// <summary>
        /// A cancelled row edit clears the lock; a commit is refused while the lock is set, keeping
        /// the row in edit mode.
        /// </summary>
        private void ItemsGrid_RowEditEnding_1(object sender, DataGridRowEditEndingEventArgs e)
        {
            int FocusRowIndex = 0;
            FocusRowIndex = Dg.FindRowIndex(e.Row);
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
        /// Sets widths for the first three columns and hides columns 3 to 16, so the grid must have
        /// at least 17 columns or indexing throws.
        /// </summary>
        public void FormatDisplayGrid(DataGrid DisplayGrid)
        {
            DisplayGrid.Columns[0].Width = 270;
            DisplayGrid.Columns[1].Width = 50;
            DisplayGrid.Columns[2].Width = 90;
            DisplayGrid.Columns[3].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[4].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[5].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[6].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[7].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[8].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[9].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[10].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[11].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[12].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[13].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[14].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[15].Visibility = System.Windows.Visibility.Hidden;
            DisplayGrid.Columns[16].Visibility = System.Windows.Visibility.Hidden;

        }
        /// <summary>
        /// Key handling in the item list. Enter on a row hides the list, focuses column 2 of the
        /// row being edited, fetches the picked item's details and writes them into the selected
        /// grid row. Backspace and Escape hide the list and return to the item column.
        /// </summary>
        private void DisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            int CurrentRowIndx = 0;
            if (e.Key == Key.Return)
            {
               
                    DataRowView drow = this.ItemsChildDisplayGrid.CurrentCell.Item as DataRowView;

                    if (drow != null)
                    {
                        int GridRowId = 0;
                        ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                        // The target row is the one recorded by BeginningEdit, not the list's row.
                        CurrentRowIndx = Dg.FindRowIndex(_currentEditingRow);
                        DataGridCell CellObj = Dg.GetCell(CurrentRowIndx, 2, ItemsGrid);
                        CellObj.IsSelected = true;
                        CellObj.Focus();
                        // Item id of the picked list row, used to fetch the full item details.
                        GridRowId = Convert.ToInt32(drow.Row["ItemId"].ToString());

                        DataTable Dt = new DataTable();
                        Dt.Clear();
                        DataTable MastDataViewEditChild = GetData.GetMastDataForViewEdit("StkJournalAdd", GridRowId, 1, 24, 1);
                        ReCalculateSlno();
                        foreach (DataRow dr in MastDataViewEditChild.Rows)
                        {
                            // Each returned row writes into the same selected view model; Slno
                            // becomes the collection's count, so a row edited in third place of
                            // three gets 3.
                            StockJournalItemsViewModel Pi = (StockJournalItemsViewModel)ItemsGrid.SelectedItem;
                            Pi.Slno = this.StockJournalItems.Count();
                            Pi.ItemName = (string)dr["ItemName"];
                            Pi.ItemId = Convert.ToInt32(dr["ItemId"].ToString());
                            Pi.ItemBaseUnitId = (int)dr["UnitId"];
                            Pi.ItemBaseUnitName = (string)dr["UnitName"];
                            Pi._InputUnitList.Add((string)dr["UnitName"]);
                            Pi._InputUnitList.Add("OUTER");
                            Pi._InputUnitList.Add("CASES");
                            // Unit and input rate come from the item's last purchase, and
                            // BaseUnitRate is taken as given rather than converted from the unit.
                            Pi.Unit = (string)dr["LastPInputUnit"];
                            Pi.InputRate = Convert.ToDouble(dr["LastPInputRate"]);
                            Pi.SelRate = Convert.ToDouble(dr["DefaultSelRate"]);
                            Pi.MRP = Convert.ToDouble(dr["Mrp"]);
                            Pi.ItemTaxConfId = (int)dr["TaxConfId"];
                            Pi.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                            Pi.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                            Pi.OuterPerCase = (int)dr["OuterPerCase"];
                            Pi.NosPerOuter = (int)dr["NosPerOuter"];
                            Pi.MaintainBatch = (bool)dr["MaintainBatch"];
                            Pi.MaintainPartNo = (bool)dr["MaintainPartNo"];
                            Pi.MrpTax = (bool)dr["MrpTax"];
                            Pi.MrpInclOfTax = (bool)dr["MrpIncTax"];
                            Pi.TaxableInclusiveOfScheme = (bool)dr["TaxableInclusiveOfScheme"];
                            Pi.AllowDecimalQty = (bool)dr["AllowDecimal"];
                            Pi.LandingCost = Convert.ToDouble(dr["Cost"]);
                            Pi.BaseUnitRate = Convert.ToDouble(dr["LastPurchaseRate"]);

                            // Derived values are not computed here; they follow when Enter reaches
                            // columns 3 to 8 of the row.
                            ItemsGrid.CommitEdit(DataGridEditingUnit.Cell, true);
                        }
                    }               
            }
            else if (e.Key == Key.Back)
            {
                // Backspace behaves like Escape: list hidden, focus back on the item cell of the
                // edited row.
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                CurrentRowIndx = Dg.FindRowIndex(_currentEditingRow);
                DataGridCell CellObj = Dg.GetCell(CurrentRowIndx, 1, ItemsGrid);
                CellObj.IsSelected = true;
                CellObj.Focus();
            }
            else if (e.Key == Key.Escape)
            {
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                CurrentRowIndx = Dg.FindRowIndex(_currentEditingRow);
                DataGridCell CellObj = Dg.GetCell(CurrentRowIndx, 1, ItemsGrid);
                CellObj.IsSelected = true;
                CellObj.Focus();
            }
        }
        #region General Functions
        /// <summary>
        /// Keys in header text boxes: Enter, Backspace and Down are passed to WindowControlFlow
        /// with DisplayGrid, and other keys refilter DispGridData by the box text for boxes bound
        /// to the lookup grid.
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
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);

                }
                else
                {
                    if (sender is HTextBox)
                    {
                        HTextBox CntrlName = (HTextBox)sender;
                        if (CntrlName.BoundToDataGrid == true)
                        {
                            WinCntrl.FilterDTableData(CntrlName, DisplayGrid, DispGridData);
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
        /// When an HTextBox gets focus, its text is selected. A box bound to the lookup grid loads
        /// the list named by its GridDataName into DispGridData, binds, formats and filters it;
        /// txtVno fetches the next number instead.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;

                    HTextBox CntrlName = (HTextBox)sender;
                    CntrlName.IsEmpty = false;
                    CntrlName.SelectAll();

                    if (CntrlName.BoundToDataGrid == true)
                    {
                        // The old list is cleared before the new table replaces it.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = CntrlName.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(CntrlName.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(CntrlName, DisplayGrid, DispGridData);
                    }
                    else
                    {
                        DispGridData.Clear();
                        if (CntrlName.Name == "txtVno")
                        {
                            GetVoucherNo();
                            // With automatic numbering the number box is disabled and focus skips
                            // to the date.
                            if (IsManual == false)
                            {
                                txtVno.IsEnabled = false;
                                DtpEntryDate.Focus();
                            }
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
        /// Same key routing as KeyPressHandler, but on SearchDataGrid, with the extra filter from
        /// GetFilterStr for the chosen search option.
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
                        HTextBox CntrlName = (HTextBox)sender;
                        if (CntrlName.BoundToDataGrid == true)
                        {
                            WinCntrl.FilterDTableData(CntrlName, SearchDataGrid, DispGridData, GetFilterStr(CntrlName));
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
        /// Loads the voucher search list for the date range and the three search options, then
        /// filters it by the search box text.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // Dates are sent as month/day/year text; a null SelectedDate becomes
                // DateTime.MinValue through Convert.ToDateTime.
                string SearchFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                string SearchToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox CntrlName = (HTextBox)sender;
                    CntrlName.IsEmpty = false;
                    CntrlName.SelectAll();
                    if (CntrlName.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = CntrlName.GridDataName;
                        DispGridData = GetData.GetStkJournalSearchList(SearchFromDate, SearchToDate, WinCntrl.RadioButtonVal(optDestinationGodown), WinCntrl.RadioButtonVal(optSourceGodown), WinCntrl.RadioButtonVal(optItemWise));
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FilterDTableData(CntrlName, SearchDataGrid, DispGridData, GetFilterStr(CntrlName));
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
        /// <summary>
        /// Widens the first search column and hides columns 1 to 4; a grid with fewer columns
        /// throws and the error is logged.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[2].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[3].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[4].Visibility = System.Windows.Visibility.Hidden;
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Returns the form to new-voucher mode: controls under MainGrid get their defaults, a new
        /// item collection is bound, ids are reset, dates set to today, the caption set to "Save",
        /// series and number enabled, and the series list reloaded.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList ChildCntrls = new GetChildControlsList();

                foreach (Object SingleCntrl in ChildCntrls.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(SingleCntrl);
                }

                // The old collection is emptied and then replaced, and the grid is pointed at the
                // new one.
                StockJournalItems.Clear();
                StockJournalItems = new StockJournalItemsCollection();
                ItemsGrid.ItemsSource = StockJournalItems;
                ItemTotal = 0;
                PhysicalStkAdjId = 0;
                DtpEntryDate.DisplayDate = DateTime.Now;
                DtpEntryDate.SelectedDate = DateTime.Now;

                DtpSrchFrom.DisplayDate = DateTime.Now;
                DtpSrchFrom.SelectedDate = DateTime.Now;

                DtpSrchTo.DisplayDate = DateTime.Now;
                DtpSrchTo.SelectedDate = DateTime.Now;

                // GetVoucherNo does nothing while the series text is empty, so a number is fetched
                // here only when a series is still shown.
                GetVoucherNo();
                IsEditingRow = false;
                _currentEditingRow = null;

              // This caption marks a new voucher for cmdSave_Click and
              // cmbSeries_SelectionChanged_1.
              cmdSave.Content = "Save";

                cmbSeries.IsEnabled = true;
                txtVno.IsEnabled = true;

                cmbSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesStockJournal", 0, 0, 0, 0).DefaultView;
                cmbSeries.Text = null;
                GetVoucherNo();
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Choosing a series fetches a fresh voucher number only in new-voucher mode; a loaded
        /// voucher keeps its number. Focus then moves to the date.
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
        /// Reads the next voucher number and the manual-numbering flag for the selected series and
        /// financial year. With several rows returned, the last row's values win; with none, the
        /// box keeps its text.
        /// </summary>
        private void GetVoucherNo()
        {
            if (cmbSeries.Text != string.Empty)
            {
                try
                {
                    if (cmbSeries.SelectedValue != null)
                    {
                        DataTable SeriesIdTable = new DataTable();
                        DataTable SeriesVtype = GetData.GetVoucherNo(cmbSeries.SelectedValue.ToString().Trim(), 10, Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd));
                        foreach (DataRow dr in SeriesVtype.Rows)
                        {

                            Vno = Convert.ToInt32(dr["Vno"].ToString());
                            IsManual = Convert.ToBoolean(dr["IsManual"].ToString());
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
        #region General Events
        /// <summary>
        /// Enter in the lookup grid gets the chosen row id from WindowControlFlow. For lookups
        /// other than the godown boxes it loads that voucher, switches to update mode, locks series
        /// and number, clears the content name and moves focus on. Backspace returns focus to the
        /// source box.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox THControl = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);

                if (e.Key == Key.Return)
                {
                    Int32 GridRowId = 0;
                    e.Handled = true;
                    GridRowId = WinCntrl.DataGridEnterKeyFlowHandler(THControl, DisplayGrid);
                    // A row id of 0 means nothing was chosen, and the screen is left unchanged; a
                    // godown pick only fills its box.
                    if (GridRowId != 0 && DisplayGrid.GridContentName != "SourceGodown" && DisplayGrid.GridContentName != "DestinationGodown")
                    {
                        // Loading resets the screen first, so anything typed before the pick is
                        // replaced.
                        LoadScreenData(Convert.ToInt32(GridRowId));
                        cmdSave.Content = "Update";

                        cmbSeries.IsEnabled = false;
                        txtVno.IsEnabled = false;

                        DisplayGrid.GridContentName = string.Empty;
                        THControl.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    THControl.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Enter in the search grid closes the flyout, loads the voucher named by the row's
        /// StkJournalId and switches to update mode with series and number locked. Backspace
        /// returns to the search box.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox THControl = txtSearch;

                if (e.Key == Key.Return)
                {
                    FlOSalesHistory.IsOpen = false;
                    DataRowView drow = this.SearchDataGrid.CurrentCell.Item as DataRowView;
                    if (drow != null)
                    {
                        Int32 GridRowId = 0;
                        AddData.Focus();
                        GridRowId = Convert.ToInt32(drow.Row["StkJournalId"].ToString());
                        LoadScreenData(Convert.ToInt32(GridRowId));
                        cmdSave.Content = "Update";

                        cmbSeries.IsEnabled = false;
                        txtVno.IsEnabled = false;

                        DtpEntryDate.Focus();

                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    THControl.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion
        /// <summary>
        /// Clears the form back to a new voucher and puts focus on the series box.
        /// </summary>
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            cmbSeries.Focus();

        }
        /// <summary>
        /// Same reset as the Clear button, run once the window has loaded.
        /// </summary>
        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            cmbSeries.Focus();

        }
        /// <summary>
        /// Fetches a fresh item list table on each call; callers bind its DefaultView.
        /// </summary>
        private DataTable ItemList()
        {
            DataTable Dt = new DataTable();
            Dt = GetData.PurchaseWindowItemList();

            return Dt;
        }
        /// <summary>
        /// Fetches the voucher history summary shown in the history flyout.
        /// </summary>
        private DataTable DebitNoteHistory()
        {
            DataTable Dt = new DataTable();
            Dt = GetData.StkJournalHistorySummary();

            return Dt;
        }
        /// <summary>
        /// Builds a row filter on the column chosen by the search option, for example
        /// "SourceListName like '%x%'" for the source option, where x is the Util.Listname form of
        /// the text. With no option checked it returns an empty string.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            string FilterStr = "";
            if (optSourceGodown.IsChecked == true)
            {
                FilterStr = "SourceListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            else if (optDestinationGodown.IsChecked == true)
            {
                FilterStr = "DestinationGodown like '%" + Util.Listname(Input.Text) + "%'";
            }
            else if (optItemWise.IsChecked == true)
            {
                FilterStr = "ItemListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            return FilterStr;
        }
        /// <summary>
        /// Toggles the history flyout and reloads its grid on every click, closing included.
        /// </summary>
        private void cmdTranSummary_Click_1(object sender, RoutedEventArgs e)
        {
            FlOSalesHistory.IsOpen = !FlOSalesHistory.IsOpen;
            this.PurchaseHistoryDisplayGrid.ItemsSource = DebitNoteHistory().DefaultView;
        }

        /// <summary>
        /// The voucher id comes from the StkJournalId column of the current row; after loading, the
        /// form is in update mode with series and number locked.
        /// </summary>
        private void PurchaseHistoryDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            // call the LoadScreenData  if  enter  is  pressed on gridrow.
            if (e.Key == Key.Return)
            {
                FlOSalesHistory.IsOpen = false;
                DataRowView drow = this.PurchaseHistoryDisplayGrid.CurrentCell.Item as DataRowView;
                if (drow != null)
                {
                    Int32 GridRowId = 0;
                    AddData.Focus();
                    GridRowId = Convert.ToInt32(drow.Row["StkJournalId"].ToString());
                    LoadScreenData(Convert.ToInt32(GridRowId));
                    cmdSave.Content = "Update";

                    cmbSeries.IsEnabled = false;
                    txtVno.IsEnabled = false;

                    DtpEntryDate.Focus();



                }
            }
        }

        /// <summary>
        /// Enter in this grid closes the flyout and loads the row under the
        /// current cell. A null row is ignored by LoadVoucher.
        /// </summary>
        private void PhysicalStockAdjustDisplayGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FlOPhysicalStockAdjust.IsOpen = false;
                LoadVoucher(this.PhysicalStockAdjustDisplayGrid.CurrentCell.Item as DataRowView);
            }
            
        }
        /// <summary>
        /// Starts a new voucher from a physical stock adjustment: the form is reset, the
        /// adjustment's id is kept so the save sends it, and its items are loaded. The caption
        /// stays "Save", so the result is saved as a new voucher.
        /// </summary>
        private void LoadVoucher(DataRowView SelRow)
        {
            if (SelRow != null)
            {
                Int32 StkAdjId = 0;
                ReFreshScreen();
                StkAdjId = Convert.ToInt32(SelRow.Row["Id"].ToString());
                PhysicalStkAdjId = StkAdjId;
                LoadPhyStkAdjVchItems(StkAdjId);
            }
        }
        /// <summary>
        /// Adds one new grid row for each adjustment item and recomputes the total at the end. Unit
        /// list, rates and flags are filled as in the item-list pick, with the unit taken from
        /// LastSInputUnit and the base-unit rate from DefaultSelRate.
        /// </summary>
        private void LoadPhyStkAdjVchItems(Int32 Id)
        {
            DataTable Dt = new DataTable();
            Dt.Clear();
            DataTable MastDataViewEditChild = GetData.GetMastDataForViewEdit("GetStockJournalItemsFromPhysicalStkAdj", Id, 1, 24, 1);
            ReCalculateSlno();
            foreach (DataRow dr in MastDataViewEditChild.Rows)
            {
                StockJournalItemsViewModel Pi = new StockJournalItemsViewModel();
                Pi.Slno = this.StockJournalItems.Count();
                Pi.ItemName = (string)dr["ItemName"];
                Pi.ItemId = Convert.ToInt32(dr["ItemId"].ToString());
                Pi.ItemBaseUnitId = (int)dr["UnitId"];
                Pi.ItemBaseUnitName = (string)dr["UnitName"];
                Pi._InputUnitList.Add((string)dr["UnitName"]);
                Pi._InputUnitList.Add("OUTER");
                Pi._InputUnitList.Add("CASES");
                Pi.Unit = (string)dr["LastSInputUnit"];
                Pi.InputRate = Convert.ToDouble(dr["LastPInputRate"]);
                Pi.SelRate = Convert.ToDouble(dr["DefaultSelRate"]);
                Pi.MRP = Convert.ToDouble(dr["Mrp"]);
                Pi.ItemTaxConfId = (int)dr["TaxConfId"];
                Pi.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                Pi.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                Pi.OuterPerCase = (int)dr["OuterPerCase"];
                Pi.NosPerOuter = (int)dr["NosPerOuter"];
                Pi.MaintainBatch = (bool)dr["MaintainBatch"];
                Pi.MaintainPartNo = (bool)dr["MaintainPartNo"];
                Pi.MrpTax = (bool)dr["MrpTax"];
                Pi.MrpInclOfTax = (bool)dr["MrpIncTax"];
                Pi.TaxableInclusiveOfScheme = (bool)dr["TaxableInclusiveOfScheme"];
                Pi.BaseUnitRate = Convert.ToDouble(dr["DefaultSelRate"]);
                Pi.AllowDecimalQty = (bool)dr["AllowDecimal"];
                Pi.LandingCost = Convert.ToDouble(dr["Cost"]);

                // A negative adjustment quantity is stored as a positive quantity marked
                // IsSubtract; for example -4 becomes Qty 4 with IsSubtract true, and 4 stays 4
                // with the flag untouched.
                if (Convert.ToDouble(dr["Qty"]) < 0)
                {
                    Pi.Qty = Convert.ToDouble(dr["Qty"]) * -1;
                    Pi.IsSubtract = true;
                }
                else
                {
                    Pi.Qty = Convert.ToDouble(dr["Qty"]);
                }

                this.StockJournalItems.Add(Pi);
            }
            ComputeTotals();
        }
        /// <summary>
        /// Toggles the adjustment flyout and reloads its voucher list on every click.
        /// </summary>
        private void cmdPhysicalStkAdjust_Click(object sender, RoutedEventArgs e)
        {
            FlOPhysicalStockAdjust.IsOpen = !FlOPhysicalStockAdjust.IsOpen;
            this.PhysicalStockAdjustDisplayGrid.ItemsSource = PhysicalStkAdjVch().DefaultView;
        }
        /// <summary>
        /// Fetches the physical stock adjustment vouchers listed in the adjustment flyout.
        /// </summary>
        private DataTable PhysicalStkAdjVch()
        {
            DataTable Dt = new DataTable();
            Dt = GetData.SearchPhysicalStkAdjVoucher();

            return Dt;
        }


        #endregion
    }
}
