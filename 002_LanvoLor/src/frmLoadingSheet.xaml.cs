/*
 * Builds a loading sheet for one delivery man and prints its reports. Picking a delivery man fills
 * the bill grid with his pending bills and credit notes for the entry date, and picking a saved
 * sheet reloads its bills together with their item rows. Each bill row carries its own item table
 * in BillItems. AccountTotalsCalc merges those tables into the per-item summary grid, and
 * GetBillDet and GetBillItemDet build the tables that LoadingSheetSave passes to SaveData.
 * LoadingSheetId, LoadSavedFlg and the Save button caption are shared by the handlers and decide
 * between insert, update or no write. ReFreshScreen resets all three.
 */
namespace LanvoLor
{
    #region NameSpaces

    using System;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using MahApps.Metro.Controls;

    #endregion

    /// <summary>
    /// Interaction logic for LoadingSheet.xaml
    /// </summary>
    public partial class frmLoadingSheet : MetroWindow
    {
        #region Methods


        #region Private Methods
        #region Variable Declaration

        /// <summary>
        /// Item list shown in ItemsChildDisplayGrid. It is fetched again from GetData each time the
        /// item column starts editing or a key is typed in that column.
        /// </summary>
        DataTable Dt = new DataTable();
        /// <summary>
        /// Lookup rows behind both DisplayGrid and SearchDataGrid. Focusing a bound text box of
        /// either grid replaces this table, so the two lookups never hold their data at the same
        /// time.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Header rows of a saved sheet, as fetched by LoadScreenData.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();
        /// <summary>
        /// Header sent with every save. Each call to LoadingSheetSave overwrites every field it
        /// uses before the write.
        /// </summary>
        DataStructs.SaveLoadingSheet SaveLoadingSheet = new DataStructs.SaveLoadingSheet();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();
        DataGridHelper Dg = new DataGridHelper();
        WindowControlFlow WinCntrl = new WindowControlFlow();
        /// <summary>
        /// Source of ItemsGrid; each element is one bill or one credit note. Adding or clearing
        /// elements updates the grid in place.
        /// </summary>
        LoadingUtilItemsCollection LoadingUtilItems = new LoadingUtilItemsCollection();
        /// <summary>
        /// Row whose item column first started editing. BeginningEdit cancels item edits on any
        /// other row while IsEditingRow is true, and the item-list Return handler moves focus back
        /// to this row.
        /// </summary>
        DataGridRow _currentEditingRow = null;
        /// <summary>
        /// True once the sheet has been written. LoadingSheetSave then skips the database write and
        /// still reports success.
        /// </summary>
        bool LoadSavedFlg = false;
        /// <summary>
        /// Zero until the sheet has been written or loaded. While it is zero and the caption reads
        /// "Save", the next write is an insert. The id returned by SaveData replaces it.
        /// </summary>
        int LoadingSheetId = 0;
        int Vno = 1;
        /// <summary>
        /// Number of item-list rows left after the last filter. A Down key in the item column moves
        /// into the list only when this is above zero.
        /// </summary>
        int i = 0;
        string DataString = string.Empty;
        string DataId = string.Empty;
        string FormType = string.Empty;
        string LstName = string.Empty;
        bool IsManual = false;
        bool IsEditingRow = false;
        bool FullItemList = false;
        int ItemGridCurCol = 0;
        bool PrnFlg = false;
        double ItemTotal = 0;
        /// <summary>
        /// Access level passed to Util.ValidateRights on every save, print or delete.
        /// </summary>
        string UserAccessLevel = "";    

        #endregion

        #region ProcessDataForLoading

        public frmLoadingSheet(string UserAccessLevel)
        {
            // The grid is bound once here. ReFreshScreen rebinds the same collection instance.
            InitializeComponent();
            ItemsGrid.ItemsSource = LoadingUtilItems;
            // The access level is kept for every later rights check in LoadingSheetSave.
            this.UserAccessLevel = UserAccessLevel;
        }

        /// <summary>
        /// ReCalculate BillDetSlno
        /// </summary>
        private void ReCalculateSlno()
        {
            // Numbers rows 1 to n in collection order. For example, rows numbered 4, 7 and 9
            // become 1, 2 and 3.
            int Slno = 1;
            foreach (LoadingUtilVchViewModel Utils in LoadingUtilItems)
            {
                Utils.Slno = Slno;
                Slno++;
            }
        }

        //Load Data From Local Server
        private void LoadScreenData(int Id)
        {
            try
            {
                // The "LoadingSheet" view returns the header of sheet Id. If no row comes back,
                // nothing on screen changes. Each row found clears the bill grid and reloads the
                // children for the same Id, so the values of the last row remain.
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit("LoadingSheet", Id, 1, 24, 1);
                foreach (DataRow Row in MastDataViewEdit.Rows)
                {
                    // The date column is read through its string form and parsed back into a
                    // DateTime.
                    DtpEntryDate.SelectedDate = Convert.ToDateTime(Row["LoadingDate"].ToString());
                    // The opened sheet replaces the rows on screen and is not yet written in this
                    // session, so the next save or print writes it as an update.
                    LoadingSheetId = Convert.ToInt32(Row["LoadingSheetId"].ToString());
                    LoadSavedFlg = false;
                    // Tag holds the delivery man id, which LoadingSheetSave converts into
                    // DelManId. Text only shows the name.
                    txtDeliveryMan.Tag = Row["DelManId"].ToString();
                    txtDeliveryMan.Text = Row["LedgerName"].ToString();                    
                    LoadingUtilItems.Clear();
                    // Child rows must be in place before AccountTotalsCalc, because the totals are
                    // built from each row's BillItems.
                    LoadScreenChildData(Id);
                    AccountTotalsCalc();
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(((Exception)Ex).Message.ToString(), this.GetType().FullName.ToString() + ":" +
                               System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void LoadScreenChildData(int Id, bool IsPurchaseOrder = false)
        {
            // Rebuilds the bill rows of saved sheet Id. A sales bill's item rows are fetched by
            // sheet id, sales id and flag 1, and a credit note's by sheet id, credit note id and
            // flag 0. If any row fails to convert, the error is logged and the loop stops, so only
            // the rows added before it stay in the grid.
            try
            {
                DataTable DtType = new DataTable();
                DtType.Clear();

                foreach (DataRow Row in GetData.GetMastDataForViewEdit("LoadingSheetBillDet", Id, 1, 24, 1).Rows)
                {
                    LoadingUtilVchViewModel Utils = new LoadingUtilVchViewModel();
                    // Slno is unboxed straight from the row, so the column must hold an int. Any
                    // other type throws and falls into the catch.
                    Utils.Slno = (int)Row["Slno"];
                    Utils.BillNo = Row["VchNo"].ToString().Trim();                    
                    Utils.LedgerId = Convert.ToInt32(Row["LedgerId"].ToString().Trim());
                    Utils.PartyName = Row["LedgerName"].ToString().Trim();
                    Utils.BillAmount = Convert.ToDouble(Row["Amount"].ToString().Trim());
                    Utils.CashOrCredit = Convert.ToBoolean(Row["IsCash"].ToString().Trim());
                    Utils.Cancel = Convert.ToBoolean(Row["IsCanceled"].ToString().Trim());
                    Utils.OutStanding = Convert.ToDouble(Row["OutStandingAmount"].ToString().Trim());
                    Utils.IsCreditNote = Convert.ToBoolean(Row["IsCreditNote"].ToString().Trim());
                    // Only the id that matches the document kind is read from this row; the other
                    // id is not set here.
                    if (Utils.IsCreditNote == false)
                    {
                        Utils.SalesId = Convert.ToInt32(Row["SalesId"].ToString().Trim());
                        Utils.BillItems = GetData.GetLoadingSheetEntryWiseItemDet(Id, Utils.SalesId, 1);
                    }
                    else
                    {
                        Utils.CrnId = Convert.ToInt32(Row["CreditNoteId"].ToString().Trim());
                        Utils.BillItems = GetData.GetLoadingSheetEntryWiseItemDet(Id, Utils.CrnId, 0);
                    }
                    // IsLoaded decides whether the row takes part in totals, saving and the
                    // quantity check.
                    Utils.IsLoaded = Convert.ToBoolean(Row["IsLoaded"].ToString().Trim());
                    LoadingUtilItems.Add(Utils);
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(((Exception)Ex).Message.ToString(), this.GetType().FullName.ToString() + ":" +
                               System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        // Puchase Item Tax & Cmp Configuration

        private DataTable GetItemCmpConf(int PurchaseId = 0, int ItemId = 0, int ItemSlno = 1)
        {
            DataTable Dt = new DataTable();
            return GetData.PurchaseWindowTaxConf("GetManufacturingVchItemCmpDet " + PurchaseId.ToString() + ", " + ItemId.ToString() + "");
        }
        #endregion

        #region WIndowEvents

        #region ToolbarEvents

        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            // A Save click always writes, so edits made after an earlier save or print are stored.
            LoadSavedFlg = false;
            // The result is not used here, because LoadingSheetSave shows its own messages.
            LoadingSheetSave();
        }


        private bool LoadingSheetSave()
        {
            // Returns true when the rights check passes and either the write succeeds or no write
            // is needed. Returns false when the item quantity totals zero, rights are refused, or
            // an exception is caught. Print buttons rely on this result before they fetch reports
            // by LoadingSheetId.
            bool SaveStatusFlg = false;
            // The quantity comes from GetBillItemDet, so only loaded rows count. For example, two
            // loaded bills whose items all have Qty 0 give a total of 0, and the save is refused.
            if (getQtyTot() == 0)
            {
                MessageBox.Show("No Items to Save");
                return SaveStatusFlg;
            }

            // Refreshes the summary grid so it matches the rows being saved.
            AccountTotalsCalc();
            string ErrLogMsg = "";
            string CmdSaveBtntxt = "";
            CmdSaveBtntxt = cmdSave.Content.ToString();
            try
            {
                SaveLoadingSheet.LoadingSheetId = LoadingSheetId;
                // The id comes from the delivery man text box Tag, which is set when a name is
                // picked or a sheet is loaded.
                SaveLoadingSheet.DelManId = Convert.ToInt32(txtDeliveryMan.Tag);
                SaveLoadingSheet.LoadingDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
                // The sheet name is always sent empty.
                SaveLoadingSheet.LoadingSheetName = string.Empty;

                // The save mode comes from the button caption. ReFreshScreen sets it to "Save",
                // and loading a sheet from either grid sets it to "Update". Renaming the captions
                // would change which mode is sent. A new sheet already written in this session
                // has its id, so it is updated rather than inserted again.
                if (CmdSaveBtntxt == "Save" && LoadingSheetId == 0)
                {
                    SaveLoadingSheet.SaveMode = "SAVE";
                }
                else
                {
                    SaveLoadingSheet.SaveMode = "UPDATE";
                }

                // The Delete check box overrides both Save and Update. The rights check below
                // then uses "Delete" instead of the button caption.
                if (chkDelete.IsChecked == true)
                {
                    SaveLoadingSheet.SaveMode = "DELETE";
                }

                // The right checked is "Delete" for a delete, otherwise the caption text itself
                // ("Save" or "Update").
                if (Util.ValidateRights(UserAccessLevel, SaveLoadingSheet.SaveMode == "DELETE" ? "Delete" : CmdSaveBtntxt.ToString()))
                {
                    // A Save click, a print before any write, or a delete writes to the database.
                    // After that LoadSavedFlg stays true until the next Save click or ReFreshScreen,
                    // so later print clicks reuse LoadingSheetId and skip the write. Edits made
                    // after that are stored by the next Save click.
                    if (LoadSavedFlg == false || chkDelete.IsChecked == true)
                    {
                        // Both detail tables are built from the grid at this moment and include
                        // loaded rows only. The returned id replaces LoadingSheetId, so a later
                        // save with caption "Save" is sent as UPDATE.
                        LoadingSheetId = Save.SaveLoadingSheet(SaveLoadingSheet, 
                            GetBillDet(), 
                            GetBillItemDet()                            
                            );
                        LoadSavedFlg = true;
                        // After a delete, ReFreshScreen clears the rows, sets LoadingSheetId back
                        // to 0 and the caption to "Save".
                        if (chkDelete.IsChecked == true)
                        {
                            ReFreshScreen();
                        }
                        SaveStatusFlg = true;
                    }
                    else
                    {
                        SaveStatusFlg = true;
                    }

                }
                else
                {
                    MessageBox.Show("Insufficient Rights");
                }
            }
            catch (Exception Ex)
            {
                // An exception whose message begins with "##" is shown to the user as it is. Any
                // other exception is logged through ErrLogger.
                if (Ex.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(Ex.Message.ToString());
                }
                else
                {
                    Util.ErrLogger(((Exception)Ex).Message.ToString(), this.GetType().FullName.ToString() + ":" + 
                        System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
                // A caught exception always reports failure, so print buttons skip their report.
                SaveStatusFlg = false;
            }
            return SaveStatusFlg;
        }

        private double getQtyTot()
        {
            // Sums the Sum_Qty column of the grouped item detail, rounded to two places. For
            // example, 2.5 and 1.004 add up to 3.504 and return 3.5.
            double getqty = 0;
            // Select("") returns every row. The count check keeps an empty table away from
            // Compute, whose empty result would not convert to a double.
            if (GetBillItemDet().Select("").Count() > 0)
            {
                getqty += Math.Round(Convert.ToDouble(GetBillItemDet().Compute("Sum(Sum_Qty)", "").ToString()), 2);
            }
            return getqty;
        }

       
        #endregion
        /// Key routines To Handle UI Logic

        #region KeyPressHandlers

        // Handles Item detail grid                
        private void KeyPressItemDetDataGrid(object sender, KeyEventArgs e)
        {
            // Handles keys in ItemsGrid. Return moves focus to a column picked by the current one,
            // Down enters the item list, and any other key in the item column reloads and filters
            // that list. Other keys in other columns start editing.
            string StrValue           = string.Empty;
            int FocusCol              = 0;
            int FocusRow              = 0;            
            // The selected cell is read before any key test; a key with none selected is ignored.
            if (ItemsGrid.SelectedCells.Count == 0)
                return;
            DataGridCell DataGridCell = Dg.GetCell(ItemsGrid.SelectedCells[0]);            
            // The column comes from the key event and the row from the selected cell. The column
            // then selects the branch below.
            FocusCol                  = Dg.GetFocusCell(sender, e);
            ItemGridCurCol            = FocusCol;
            FocusRow                  = Dg.GetRowIndex(DataGridCell);            
            DataGridCell Cell         = Dg.GetCell( FocusRow , FocusCol, ItemsGrid);
            // Only a text box cell supplies filter text; otherwise StrValue stays empty.
            if (Cell.Content is TextBox)
            {
                StrValue = ((TextBox)Cell.Content).Text;
            }            
            //Item
            if (e.Key == Key.Return)
            {
                // Return in the item column moves to column 2 of the same row when the collection
                // is empty, otherwise to the Save button.
                if (FocusCol == 1)
                {
                    if (LoadingUtilItems.Count() == 0)
                    {
                        e.Handled = true;
                        DataGridCell Cells        = Dg.GetCell(FocusRow, 2, ItemsGrid);
                        Cells.IsSelected          = true;
                        Cells.Focus();
                    }
                    else
                    {
                        e.Handled = true;
                        cmdSave.Focus();
                    }                    
                }
                //Qty
                else if (FocusCol == 3)
                {                    
                    // Return in the Qty column refreshes the totals and moves to the next column.
                    e.Handled = true;
                    AccountTotalsCalc();
                    DataGridCell DataGridCells = Dg.GetCell(FocusRow, FocusCol + 1, ItemsGrid);
                    DataGridCells.IsSelected = true;
                    DataGridCells.Focus();                    
                }
                //Disc,Mrp,Gross
                else if( (FocusCol == 2) || ( FocusCol == 4) || ( FocusCol == 5))
                {                    
                    // Columns 2, 4 and 5 behave like Qty: totals are refreshed and focus moves one
                    // column right.
                    e.Handled = true;
                    AccountTotalsCalc();
                    DataGridCell DataGridCells = Dg.GetCell(FocusRow, FocusCol + 1, ItemsGrid);
                    DataGridCells.IsSelected = true;
                    DataGridCells.Focus();                    
                }
                //AltQty
                else if (FocusCol == 6)
                {
                    //Not Using Altqty now,So Go to ItemCol
                    IsEditingRow            = false;
                    // Return in column 6 ends row editing and goes back to the item column of the
                    // same row. Clearing IsEditingRow lets RowEditEnding commit again.
                    DataGridCell DataCells  = Dg.GetCell(FocusRow, 1, ItemsGrid);
                    DataCells.IsSelected    = true;
                    DataCells.Focus();                    
                    
                }
            }
            else if (e.Key == Key.Up)
            {                
                // Clearing the flag lets the item column of another row start editing.
                IsEditingRow = false;
            }
            else if (e.Key == Key.Down)
            {
                // Down in the item column jumps to the first list row only when the list is
                // visible and the last filter left rows. e.Handled stops the grid from moving to
                // the next row.
                if (FocusCol == 1 && ItemsChildDisplayGrid.Visibility == Visibility.Visible)
                {
                    if (i > 0)
                    {
                        e.Handled = true;
                        ItemsChildDisplayGrid.Focus();
                        ItemsChildDisplayGrid.CurrentCell = new DataGridCellInfo(ItemsChildDisplayGrid.Items[0], ItemsChildDisplayGrid.Columns[0]);
                    }
                }
            }            
            else if (FocusCol == 1)
            {
                // This branch catches every remaining key in the item column, typed letters
                // included, so BeginEdit below never runs for that column. The list is fetched and
                // rebound on each keystroke.
                FullItemList = !FullItemList;
                Dt           = ItemList();
                ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
                FormatDisplayGrid(ItemsChildDisplayGrid);                
                if (ItemsChildDisplayGrid.Visibility == Visibility.Visible)
                {
                    var df = Dt.DefaultView;
                    // The typed text is escaped for the RowFilter expression. Names are
                    // matched anywhere in ListName (after Util.Listname); codes are matched only
                    // as a prefix of ItemCode. For example, "ab" matches ItemCode "AB12" but not
                    // "XAB".
                    df.RowFilter = "ListName like '%" + Util.Listname(StrValue.Trim()) + "%' Or ItemCode Like '" + WindowControlFlow.EscapeLike(StrValue.Trim()) + "%'";
                    // Kept for the Down key check above.
                    i = df.Count;
                }
            }
            else if(e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up)
            {
                // Keys other than arrows start editing the current cell in columns other than the
                // item column.
                ItemsGrid.BeginEdit();
            }
        }                

        #endregion

        // Grid Row Visibility and other format functions                
        private void RowColorButton_Click(object sender, RoutedEventArgs e)
        {
            int j = Convert.ToInt32(LoadingUtilItems.Count());
            MessageBox.Show(((DebitNoteItemsViewModel)ItemsGrid.SelectedItem).Unit.ToString());
        }

        private void ItemsGrid_GotFocus_1(object sender, RoutedEventArgs e)
        {
            // When the grid gets focus at cell 0,0 with rows but no selection, the first row is
            // selected and its item column focused. ContainerFromItem returns null for a row that
            // has not been generated, and then nothing is selected.
            int ci              = 0;
            int ri              = 0;
            ci                  = Dg.GetFocusColIndex(sender, e);
            ri                  = Dg.GetFocusRowIndex(sender, e);
            if (ItemsGrid.Items.Count != 0 && ItemsGrid.SelectedItem == null && ci == 0 && ri == 0)
            {
                DataGridRow DataGridRow = ItemsGrid.ItemContainerGenerator.ContainerFromItem(ItemsGrid.Items[0]) as DataGridRow;
                if (DataGridRow != null)
                {
                    DataGridRow.IsSelected      = true;
                    DataGridCell DataGridCell   = Dg.GetCell(0, 1, ItemsGrid);
                    DataGridCell.IsSelected     = true;
                    DataGridCell.Focus();
                }
            }
        }

        private void ItemsGrid_BeginningEdit_1(object sender, DataGridBeginningEditEventArgs e)
        {
            // Only the item column is handled. The first edit claims the row, and an item edit on
            // another row is cancelled while a row is claimed. The item list is shown and
            // refreshed in both cases.
            int ri = Dg.FindRowIndex(e.Row);
            int ci = Dg.FindColIndex(e.Column);
            if (ci == 1)
            {
                if (IsEditingRow == false)
                {
                    IsEditingRow = true;
                    _currentEditingRow = e.Row;
                }
                else if (e.Row != _currentEditingRow)
                {
                    e.Cancel = true;
                }

                ItemsChildDisplayGrid.Visibility    = Visibility.Visible;
                Dt                                  = ItemList();
                ItemsChildDisplayGrid.ItemsSource   = Dt.DefaultView;
                FormatDisplayGrid(ItemsChildDisplayGrid);
            }
        }

        private void ItemsGrid_RowEditEnding_1(object sender, DataGridRowEditEndingEventArgs e)
        {
            int ri = Dg.FindRowIndex(e.Row);
            // A cancelled edit releases the row. A commit is refused while IsEditingRow is true,
            // so the row stays in edit until Return in column 6 or an Up key clears the flag.
            if (e.EditAction == DataGridEditAction.Cancel)
            {
                IsEditingRow = false;
            }
            else if (e.EditAction == DataGridEditAction.Commit)
            {
                e.Cancel = IsEditingRow;
            }
        }

        public void FormatDisplayGrid(DataGrid DisplayGrid)
        {
            // Shows the first three list columns at fixed widths and hides columns 3 to 16. The
            // list must have at least 17 columns, or the indexer throws.
            DisplayGrid.Columns[0].Width = 270d;
            DisplayGrid.Columns[1].Width = 50d;
            DisplayGrid.Columns[2].Width = 90d;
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


        #region NewGridRoutiines

        private void DisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            // Return on a list row hides the list, moves focus to column 2 of the claimed row,
            // renumbers all rows and commits the cell. The selected row is then given the row
            // count as its number; with four rows it receives 4.
            if (e.Key == Key.Return)
            {
                if (ItemsChildDisplayGrid.CurrentCell.Item is DataRowView)
                {
                    int RowIndex                    = 0;
                    ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                    RowIndex                        = Dg.FindRowIndex(_currentEditingRow);
                    DataGridCell Cell               = Dg.GetCell(RowIndex, 2, ItemsGrid);
                    Cell.IsSelected                 = true;
                    Cell.Focus();
                    ReCalculateSlno();
                    ((LoadingUtilVchViewModel)ItemsGrid.SelectedItem).Slno = LoadingUtilItems.Count;                    
                    ItemsGrid.CommitEdit(DataGridEditingUnit.Cell, true);                    
                }
            }
        }
        #endregion


        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                // Routes keys from lookup text boxes bound to DisplayGrid to WindowControlFlow.
                // Keys other than Return, Back and Down filter DispGridData with no extra filter.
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
                    HTextBox CurrentTextBox = (HTextBox)sender;
                    if (CurrentTextBox.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(CurrentTextBox, DisplayGrid, DispGridData, "");
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(((Exception)Ex).Message.ToString(), this.GetType().FullName.ToString() + ":" + 
                    System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }


        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // Focusing a lookup text box selects its text and resets the grid row count. A
                // bound box reloads DispGridData for its GridDataName, and any other box clears
                // DispGridData.
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount         = 0;
                    HTextBox CurrentTextBox          = (HTextBox)sender;
                    CurrentTextBox.IsEmpty           = false;
                    CurrentTextBox.SelectAll();
                    if (CurrentTextBox.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        DisplayGrid.GridContentName  = CurrentTextBox.GridDataName;
                        DispGridData                 = GetData.GetInv_Name_Id_List(CurrentTextBox.GridDataName, 0,0,0, 0);
                        DisplayGrid.ItemsSource      = DispGridData.DefaultView;                        
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(CurrentTextBox, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(((Exception)Ex).Message.ToString(), this.GetType().FullName.ToString() + ":" + 
                    System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }


        private void SearChTexBoxKeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                // Same routing as KeyPressHandler but for SearchDataGrid. Back and typed keys add
                // the LoadingSheetName filter built from the box text.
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
                    HTextBox CurrentTextBox = (HTextBox)sender;
                    if (CurrentTextBox.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(CurrentTextBox, SearchDataGrid, DispGridData, GetFilterStr(CurrentTextBox));
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(((Exception)Ex).Message.ToString(), this.GetType().FullName.ToString() + ":" + 
                System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // A null picker date converts to DateTime.MinValue, so an empty picker still
                // yields a date string in MM/dd/yyyy form.
                string FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                string ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox CurrentTextBox = (HTextBox)sender;
                    CurrentTextBox.IsEmpty = false;
                    CurrentTextBox.SelectAll();
                    if (CurrentTextBox.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = CurrentTextBox.GridDataName;
                        // The search list depends only on the two dates, not on the box's
                        // GridDataName.
                        DispGridData = GetData.GetLoadingSheetSearchList(FromDate,ToDate);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;                        
                        WinCntrl.FilterDTableData(CurrentTextBox, SearchDataGrid, DispGridData, GetFilterStr(CurrentTextBox));
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(((Exception)Ex).Message.ToString(), this.GetType().FullName.ToString() + ":" + 
                System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }


        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                // Shows only the first search column at 200 wide and hides columns 1 to 4.
                SearchDataGrid.Columns[0].Width = 200d;
                SearchDataGrid.Columns[1].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[2].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[3].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[4].Visibility = Visibility.Collapsed;
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(((Exception)Ex).Message.ToString(), this.GetType().FullName.ToString() + ":" + 
                System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        #endregion

        #region UI Logic Control

        public void ReFreshScreen()
        {
            // Returns the window to a new, empty sheet. Every child control of MainGrid gets its
            // defaults, the bill rows are cleared, all three dates become today, and the save
            // state is reset.
            try
            {
                
                GetChildControlsList ctrl = new GetChildControlsList();
                var ChildList = ctrl.GetChildren(MainGrid, 5);
                foreach (var item in ChildList)
                {
                    WinCntrl.ApplyDefaults(item);
                }
                                
                LoadingUtilItems.Clear();
                ItemsGrid.ItemsSource = LoadingUtilItems;
                ItemTotal = 0;                                     
                
                //Add 
                DtpEntryDate.DisplayDate   = DateTime.Now;
                DtpEntryDate.SelectedDate  = DateTime.Now;

                //Search
                DtpSrchFrom.DisplayDate    = DateTime.Now;
                DtpSrchFrom.SelectedDate   = DateTime.Now;
                DtpSrchTo.DisplayDate      = DateTime.Now;
                DtpSrchTo.SelectedDate     = DateTime.Now;

                // With the id at zero, LoadSavedFlg false and the caption "Save", the next save is
                // an insert and is always written.
                LoadingSheetId             = 0;
                LoadSavedFlg               = false;
                cmdSave.Content            = "Save";
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(((Exception)Ex).Message.ToString(), this.GetType().FullName.ToString() + ":" + 
                    System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        #endregion UI Logic Control
        #region Grid-Window

        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                // DisplayGrid serves two lookups, and GridContentName decides which one is active.
                // For a saved sheet, Return loads the sheet and switches the caption to "Update".
                // For a delivery man, the name and id go into the text box and his pending bills
                // are loaded.
                HTextBox CurrentTextBox = WinCntrl.GetSourceTextbox(AddDataGrid, (DisplayGrid.GridContentName));
                if (e.Key == Key.Return)
                {
                    int RetVal = 0;
                    e.Handled = true;
                    if (DisplayGrid.GridContentName != "DeliveryMan")
                    {
                        RetVal = WinCntrl.DataGridEnterKeyFlowHandler(CurrentTextBox, DisplayGrid);
                        // A zero id means nothing was chosen, so the screen is left as it was.
                        if (RetVal != 0)
                        {
                            LoadScreenData(Convert.ToInt32(RetVal));
                            cmdSave.Content = "Update";
                            DisplayGrid.GridContentName = string.Empty;
                            CurrentTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                    }
                    else
                    {
                        DataRowView Row = DisplayGrid.CurrentCell.Item as DataRowView;
                        if (Row != null)
                        {
                            string Name = string.Empty;
                            string Id = string.Empty;
                            // The lookup row must hold the name in column 0 and the id in column
                            // 1.
                            Name = Row.Row[0].ToString();
                            Id = Row.Row[1].ToString();
                            CurrentTextBox.Text = Name.Trim();
                            CurrentTextBox.Tag = Id.Trim();
                            DisplayGrid.GridContentName = string.Empty;
                            // LoadBillData replaces the rows but leaves LoadingSheetId and the
                            // caption unchanged. Picking a delivery man while a saved sheet is
                            // open therefore sends the new rows as an update of that sheet.
                            LoadBillData(Convert.ToInt32(CurrentTextBox.Tag));
                            ItemsGrid.Focus();
                        }
                    }
                }
                else if (e.Key == Key.Back)
                {
                    // Backspace in the lookup grid hands focus back to its text box.
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    CurrentTextBox.Focus();
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(((Exception)Ex).Message.ToString(), this.GetType().FullName.ToString() + ":" + 
                System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void LoadBillData(int Id)
        {
            try
            {
                // Pending bills are fetched for delivery man Id as of the entry date in MM/dd/yyyy
                // form. Changing the date afterwards does not reload them.
                var EntryDateStr = Convert.ToDateTime(DtpEntryDate.SelectedDate).ToString("MM/dd/yyyy");
                DataTable DtType = new DataTable();
                DtType.Clear();                                        
                DataTable PendingBillTable = GetData.GetDelManWiseBillDet(Id, EntryDateStr);
                LoadingUtilItems.Clear();
                foreach (DataRow Row in PendingBillTable.Rows)                
                {
                    LoadingUtilVchViewModel Utils       = new LoadingUtilVchViewModel();
                    // Numbers follow insertion order; the first row added gets 0 + 1 = 1.
                    Utils.Slno                          = LoadingUtilItems.Count + 1;                    
                    Utils.BillNo                        = Row["VchNo"].ToString().Trim();                    
                    Utils.LedgerId                      = Convert.ToInt32(Row["LedgerId"].ToString().Trim());                    
                    Utils.PartyName                     = Row["LedgerName"].ToString().Trim();
                    // Pending rows use GrandTotal, BalAmt and TrnId, where saved rows use Amount,
                    // OutStandingAmount and a separate SalesId or CreditNoteId.
                    Utils.BillAmount                    = Convert.ToDouble(Row["GrandTotal"].ToString().Trim());
                    Utils.CashOrCredit                  = Convert.ToBoolean(Row["IsCash"].ToString().Trim());
                    Utils.Cancel                        = Convert.ToBoolean(Row["IsCanceled"].ToString().Trim());
                    Utils.OutStanding                   = Convert.ToDouble(Row["BalAmt"].ToString().Trim());
                    Utils.IsCreditNote                  = Convert.ToBoolean(Row["IsCreditNote"].ToString().Trim());
                    if (Utils.IsCreditNote == false)
                    {
                        // TrnId holds the sales id or the credit note id, depending on
                        // IsCreditNote, and picks which loading-quantity fetch is used.
                        Utils.SalesId = Convert.ToInt32(Row["TrnId"].ToString().Trim());
                        Utils.BillItems = GetData.GetBillWiseLoadingQty(Utils.SalesId);
                    }
                    else
                    {
                        Utils.CrnId = Convert.ToInt32(Row["TrnId"].ToString().Trim());
                        Utils.BillItems = GetData.GetCRWiseLoadingQty(Utils.CrnId);
                    }
                    Utils.IsLoaded = Convert.ToBoolean(Row["IsLoaded"].ToString().Trim());
                    LoadingUtilItems.Add(Utils);
                }
                // Totals are refreshed only after every pending row has been added.
                AccountTotalsCalc();
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(((Exception)Ex).Message.ToString(), this.GetType().FullName.ToString() + ":" +
                               System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox CurrentTextBox = txtSearch;
                if (e.Key == Key.Return)
                {
                    // Return on a search row opens that sheet. ReFreshScreen must run before
                    // LoadScreenData, because it resets the id and LoadSavedFlg that the load then
                    // sets again. The caption must be set afterwards, because ReFreshScreen sets
                    // it to "Save".
                    DataRowView Row     = SearchDataGrid.CurrentCell.Item as DataRowView;

                    if (Row != null)
                    {
                        int SelectId    = 0;
                        AddData.Focus();
                        SelectId        = Convert.ToInt32(Row.Row["LoadingSheetId"].ToString());
                        ReFreshScreen();
                        LoadScreenData(SelectId);
                        cmdSave.Content = "Update";
                    }
                }
                else if (e.Key == Key.Back)
                {
                    // Backspace in the search grid returns focus to the search box.
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed      = true;
                    CurrentTextBox.Focus();
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(((Exception)Ex).Message.ToString(), this.GetType().FullName.ToString() + ":" + 
                System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        #endregion

        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            // Clear discards unsaved rows and the save state without asking.
            ReFreshScreen();
        }

        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            // The window opens on a fresh sheet dated today.
            ReFreshScreen();
        }

        private DataTable ItemList()
        {
            DataTable DtType = new DataTable();
            // Returns a new table from GetData on each call.
            return GetData.PurchaseWindowItemList();
        }

        private DataTable DebitNoteHistory()
        {
            DataTable DtType = new DataTable();
            return GetData.ManufacturingVchHistorySummary();
        }

        private string GetFilterStr(HTextBox Input)
        {
            // Example: the text "ab" gives LoadingSheetName like '%ab%', which keeps sheet names
            // containing "ab" anywhere.
            return "LoadingSheetName like '%" + Input.Text + "%'";
        }

        private void AccountTotalsCalc()
        {            
            // Cloning the BillItems of a new view model gives the column layout with no rows, so
            // Merge only adds the bills' own rows. Field calls below need exact column types (long
            // ItemId, decimal MRP and Qty, int Cases). This method has no catch, so a mismatch
            // throws to its caller.
            DataTable Dt1 = new LoadingUtilVchViewModel().BillItems.Clone();            
            foreach (LoadingUtilVchViewModel Utils in LoadingUtilItems)
            {
                // Only loaded, uncancelled rows count in the summary.
                if (Utils.IsLoaded == true && Utils.Cancel == false)
                {
                    Dt1.Merge(Utils.BillItems);
                }                
            }

            // Rows are grouped by item, name and MRP across all bills. For example, item 10 at MRP
            // 25 with Qty 3 on one bill and 2 on another becomes one summary row with Sum_Qty 5.
            var ItemSummary = from b in Dt1.AsEnumerable()
                    group b by new
                    {
                        ItemId = b.Field<long>("ItemId"),
                        ItemName = b.Field<string>("ItemName"),
                        Mrp = b.Field<decimal>("MRP"),
                    }
                        into g
                        let list = g.ToList()
                        select new
                        {
                            g.Key,
                            list
                        }
                        into b
                        select new
                        {
                            b.Key.ItemId,
                            b.Key.ItemName,
                            b.Key.Mrp,
                            Sum_Qty = b.list.Sum(x => x.Field<decimal>("Qty")),
                            Cases = b.list.Sum(x => x.Field<int>("Cases")),
                            UnloadQty = b.list.Sum(x => x.Field<decimal>("UnloadQty"))
                        }
                into g
                        select g;
                DataTable DummyTable = new DataTable();
                DummyTable = Util.ToDataTable(ItemSummary.ToList());
                // The summary grid shows the grouped rows and is replaced on each call.
                TaxSummaryDisplayGrid.ItemsSource = DummyTable.DefaultView;
            }

        private DataTable GetBillDet()
        {
            DataTable DtType = new DataTable();
            // Takes every loaded row, cancelled ones included, in grid order and with its own
            // Slno.
            var c = from b in LoadingUtilItems.AsEnumerable()
                    where b.IsLoaded == true 
                    select new
                    {
                        b.Slno,
                        b.LedgerId,
                        b.SalesId,
                        b.CrnId,
                        b.BillAmount,
                        b.CashOrCredit,
                        b.Cancel,
                        b.OutStanding,
                        b.IsCreditNote,
                        b.BillNo                        
                    };
            DtType = Util.ToDataTable(c.ToList());
            return DtType;
        }

        private DataTable GetBillItemDet()
        {
            // Builds the item detail that is saved and that getQtyTot sums. With the caption
            // "Save", only loaded, uncancelled rows are merged. With any other caption, every
            // loaded row is merged, cancelled ones included.
            DataTable Dt1 = new LoadingUtilVchViewModel().BillItems.Clone();            
            foreach (LoadingUtilVchViewModel Utils in LoadingUtilItems)
            {
                if ((string)cmdSave.Content == "Save")
                {
                    if (Utils.IsLoaded == true && Utils.Cancel == false)
                    {
                        Dt1.Merge(Utils.BillItems);
                    }
                }
                else
                {
                    if (Utils.IsLoaded == true)
                    {
                        Dt1.Merge(Utils.BillItems);
                    }
                }
            }

            // The grouping keeps trnId and IsInvoice, so each bill or credit note keeps its own
            // totals. For example, item 10 at MRP 25 on documents 5 and 6 gives two rows here, but
            // one row in the summary grid.
            var ItemDet = from b in Dt1.AsEnumerable()
                    group b by new
                    {
                        ItemId = b.Field<long>("ItemId"),
                        Mrp = b.Field<decimal>("MRP"),
                        trnId = b.Field<long>("trnId"),
                        IsInvoice = b.Field<bool>("IsInvoice")
                    }
                        into g
                        let list = g.ToList()
                        select new
                        {
                            g.Key,
                            list
                        }
                        into b
                        select new
                        {
                            b.Key.ItemId,
                            b.Key.Mrp,
                            Sum_Qty = b.list.Sum(x => x.Field<decimal>("Qty")),
                            Cases = b.list.Sum(x => x.Field<int>("Cases")),
                            UnloadQty = b.list.Sum(x => x.Field<decimal>("UnloadQty")),
                            b.Key.trnId,
                            b.Key.IsInvoice
                        }
                into g
                        select g;

            DataTable Dt = new DataTable();
            Dt = Util.ToDataTable(ItemDet.ToList());
            return Dt;
        }
        #endregion

        private void cmdRecalculate_Click_1(object sender, RoutedEventArgs e)
        {
            // The button does nothing when there are no rows.
            if (LoadingUtilItems.Count != 0)
            {
                AccountTotalsCalc();
            }
        }


        private void cmdPrint_Click_1(object sender, RoutedEventArgs e)
        {
            ExcelHelper eh              = new ExcelHelper();            
            // The save call writes the sheet if it has not been written yet and sets
            // LoadingSheetId, which selects the report rows. A failed save skips the report.
            if (LoadingSheetSave() == true)
            {
                // With the export box unchecked the report is printed; otherwise the same rows are
                // exported to Book1.xls under the application path.
                if (chkExcelExport.IsChecked == false)
                {
                    WindowsPrint windowsPrint = new WindowsPrint();
                    windowsPrint.PrintLoadingSheetRpt(GetData.GetPrnLoadingSheet(LoadingSheetId), txtDeliveryMan.Text.ToString().Trim(), Convert.ToDateTime(DtpEntryDate.SelectedDate));
                }
                else
                {
                    eh.RecordSetToExcel(Util.ConvertToRecordset(GetData.GetPrnLoadingSheet(LoadingSheetId)), HorizonMainClass.SftInfo.AppPath, "Book1.xls", "", "", true, false);
                }
            }            
        }


        private void cmdPrintUnloading_Click_1(object sender, RoutedEventArgs e)
        {
            ExcelHelper eh = new ExcelHelper();
            // Same save-then-report flow as the loading sheet, but with the unloading statement
            // for LoadingSheetId.
            if (LoadingSheetSave() == true)
            {
                if (chkExcelExport.IsChecked == false)
                {
                    WindowsPrint windowsPrint = new WindowsPrint();
                    windowsPrint.PrintUnLoadingSheetRpt(GetData.GetUnloadingStatement(LoadingSheetId), txtDeliveryMan.Text.ToString().Trim(), Convert.ToDateTime(DtpEntryDate.SelectedDate));
                }
                else
                {
                    eh.RecordSetToExcel(Util.ConvertToRecordset(GetData.GetUnloadingStatement(LoadingSheetId)), HorizonMainClass.SftInfo.AppPath, "Book1.xls", "", "", true, false);
                }
            }            
        }

        private void cmdPrintVanStatement_Click_1(object sender, RoutedEventArgs e)
        {
            ExcelHelper eh = new ExcelHelper();
            // Same save-then-report flow, with the van statement for LoadingSheetId.
            if (LoadingSheetSave() == true)
            {
                if (chkExcelExport.IsChecked == false)
                {
                    WindowsPrint windowsPrint = new WindowsPrint();
                    windowsPrint.PrintVanStatement(GetData.GetPrnVanStatement(LoadingSheetId), txtDeliveryMan.Text.ToString().Trim(), Convert.ToDateTime(DtpEntryDate.SelectedDate));
                }
                else
                {
                    eh.RecordSetToExcel(Util.ConvertToRecordset(GetData.GetPrnVanStatement(LoadingSheetId)), HorizonMainClass.SftInfo.AppPath, "Book1.xls", "", "", true, false);
                }
            }            
        }

        private void cmdPrintBill_Click_1(object sender, RoutedEventArgs e)
        {
            PrintClass CPrint = new PrintClass();
            WindowsPrint windowsPrint = new WindowsPrint();
            long id = 0;
            // Prints every row in grid order, without saving and without checking IsLoaded or
            // Cancel. Sales bills print by SalesId and credit notes by CrnId.
            foreach (LoadingUtilVchViewModel Utils in LoadingUtilItems)
            {
                id = Utils.SalesId;
                // The company setting chooses between WindowsPrint and PrintClass for every row.
                if (HorizonMainClass.CompanyConfig.WINDOWSPRINT == true)
                {
                    if (Utils.IsCreditNote == false)
                    {
                        windowsPrint.PrintSalesBill(id, "", 0);
                    }
                    else
                    {
                        windowsPrint.PrintCreditNoteInvoice(Utils.CrnId);
                    }
                }
                else
                {
                    if (Utils.IsCreditNote == false)
                    {
                        CPrint.PrintBill(id);
                    }
                    else
                    {
                        CPrint.PrintCreditNote(Utils.CrnId);
                    }                    
                }                
            }            
        }
        #endregion
    }
}
