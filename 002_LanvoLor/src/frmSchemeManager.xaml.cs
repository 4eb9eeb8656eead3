/*
 * Backs a window for defining a sales scheme, which has a name, a date range, an active flag and
 * per-item discount or free-item terms. The user picks a filter mode and a value in cmbFilterList,
 * and the matching items load into ItemsGrid as SchemeManagerViewModel lines held in SchMItems.
 * Column 13 of that grid opens ItemsChildDisplayGrid as a picker for the free item, guarded by the
 * IsEditingRow/_currentEditingRow lock. Save sends the header in SaveSchemeDet and the ticked
 * lines from GetItemDet to Save.SaveScheme, then ReFreshScreen resets everything. Choosing a
 * scheme from the history flyout reloads it and sets the button caption to "Update", which is what
 * later selects UPDATE mode.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Reflection;

namespace LanvoLor
{
    public partial class frmSchemeManager
    {
        /// <summary>
        /// One header object is reused for every save; cmdSave_Click overwrites each of its fields
        /// before passing it on.
        /// </summary>
        private DataStructs.Scheme SaveSchemeDet = new DataStructs.Scheme();
        private WindowControlFlow WinCntrl = new WindowControlFlow();
        private FetchData GetData = new FetchData();
        private ExcelHelper Exc = new ExcelHelper();
        private SaveData Save = new SaveData();
        private HUtil Util = new HUtil();

        /// <summary>
        /// Rows shown in cmbFilterList; the table is replaced whenever the filter mode changes.
        /// </summary>
        private DataTable ComboData = new DataTable();
        private DataTable ComboPlistData = new DataTable();
        /// <summary>
        /// Lookup table behind DisplayGrid, loaded when a bound text box gets focus and filtered by
        /// later key presses in KeyPressHandler, so both handlers must work on this same instance.
        /// </summary>
        private DataTable DispGridData = new DataTable();
        /// <summary>
        /// Current scheme lines. Each load replaces the collection instead of clearing it, so
        /// ItemsGrid.ItemsSource is rebound every time.
        /// </summary>
        private SchemeManagerItemsCollection SchMItems = new SchemeManagerItemsCollection();
        /// <summary>
        /// Passed with the save button caption to Util.ValidateRights.
        /// </summary>
        private string UserAccessLevel = "";
        private HDataGrid DisplayGrid = new HDataGrid();
        private DataGridHelper Dg = new DataGridHelper();
        DataTable PListDataData = new DataTable();
        /// <summary>
        /// At most one of these three ids is nonzero after a selection; they go together to
        /// GetItemDetForBarcode, and CatId and GrpId also narrow the lookup list in
        /// GotFocusHandler.
        /// </summary>
        private int ItemId;
        private int CatId;
        private int GrpId;
        private int PlistId;
        /// <summary>
        /// Keeps the last picker match count until the next filtering keystroke on column 13.
        /// </summary>
        private int i;
        /// <summary>
        /// Lock held while column 13 of one row is being edited; while set, column-13 edits on
        /// other rows are cancelled and row commits are refused.
        /// </summary>
        private bool IsEditingRow = false;
        private DataGridRow _currentEditingRow = null;
        /// <summary>
        /// Picker rows, reloaded on each column-13 begin-edit and filtered in place through its
        /// DefaultView.
        /// </summary>
        DataTable Dt = new DataTable();
        private int ItemGridCurCol = 0;
        /// <summary>
        /// ReFreshScreen does not read UserAccessLevel, so running it before the field is assigned
        /// has no effect on the refresh.
        /// </summary>
        public frmSchemeManager(string UserAccessLevel)
        {
            InitializeComponent();
            ReFreshScreen();
            this.UserAccessLevel = UserAccessLevel;
        }

        #region "Window Events"

        /// <summary>
        /// The reset runs again on load, so a new scheme id is fetched once in the constructor and
        /// once here.
        /// </summary>
        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        /// <summary>
        /// Puts the form back into new-scheme state: control defaults, a fresh id, an empty line
        /// list, both dates on today, the item list in the filter box, cleared filter ids and the
        /// "Save" caption.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList CtrlList = new GetChildControlsList();
                foreach (object c in CtrlList.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(c);
                }
                // cmdSave_Click later parses this text with Convert.ToInt32, so the id must be
                // numeric.
                txtSchemeId.Text = GetData.GetMast_NewId("Scheme");
                SchMItems = new SchemeManagerItemsCollection();
                ItemsGrid.ItemsSource = SchMItems;
                // Both pickers start on today, so a new scheme covers a single day unless the user
                // changes them.
                DtpBeginDate.DisplayDate = DateTime.Now;
                DtpBeginDate.SelectedDate = DateTime.Now;
                DtpEndDate.DisplayDate = DateTime.Now;
                DtpEndDate.SelectedDate = DateTime.Now;
                ComboData.Clear();
                // Fills the filter box with the same list the Item-wise option loads.
                ComboData = GetData.GetInv_Name_Id_List("Items", 0, 0, 0, 0);
                cmbFilterList.ItemsSource = ComboData.DefaultView;
                ItemId = 0;
                CatId = 0;
                GrpId = 0;
                // cmdSave_Click reads this caption to choose between SAVE and UPDATE, so resetting
                // it here makes the next save an insert.
                cmdSave.Content = "Save";
            }
            catch (Exception ex)
            {
                // A failure is logged with the class and method name instead of propagating, and
                // the steps after the failing one are skipped.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }
        #endregion

        #region"Control Events"
        /// <summary>
        /// Swaps the filter box source to items, categories or groups, using the list keys "Items",
        /// "ICat" and "IGrp". ItemsGrid keeps its current lines.
        /// </summary>
        private void optFilter_Checked_1(object sender, RoutedEventArgs e)
        {
            // The checked option fires this inside InitializeComponent, before cmbFilterList exists; the refresh fills it then.
            if (cmbFilterList == null) return;
            // A new mode makes the previous selection meaningless, so all three ids are cleared.
            ItemId = 0;
            CatId = 0;
            GrpId = 0;

            if (optItemWise.IsChecked == true)
            {
                ComboData = GetData.GetInv_Name_Id_List("Items", 0, 0, 0, 0);
                cmbFilterList.ItemsSource = ComboData.DefaultView;              
            }
            else if (optCategoryWise.IsChecked == true)
            {
                ComboData = GetData.GetInv_Name_Id_List("ICat", 0, 0, 0, 0);
                cmbFilterList.ItemsSource = ComboData.DefaultView;              
            }
            else if (optGroupWise.IsChecked == true)
            {
                ComboData = GetData.GetInv_Name_Id_List("IGrp", 0, 0, 0, 0);
                cmbFilterList.ItemsSource = ComboData.DefaultView;               
            }
        }

        /// <summary>
        /// Zeroes all three ids and then sets only the one for the checked mode, so a single filter
        /// reaches GetItemDetForBarcode; choosing category 7, for example, calls it with (0, 7, 0,
        /// false).
        /// </summary>
        private void cmbFilterList_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            ItemId = 0;
            CatId = 0;
            GrpId = 0;

            if (optItemWise.IsChecked == true)
            {
                // SelectedValue is null while the source is being swapped; nothing is loaded then
                // and the ids stay 0.
                if (cmbFilterList.SelectedValue != null)
                {
                    PListDataData.Clear();
                    ItemId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
                    PListDataData = GetData.GetItemDetForBarcode(ItemId, CatId, GrpId, false);
                    // An empty result skips LoadGridData, so ItemsGrid keeps the lines it already
                    // showed.
                    if (PListDataData.Rows.Count > 0)
                    {
                        LoadGridData(PListDataData);
                    }
                }
            }
            else if (optCategoryWise.IsChecked == true)
            {
                if (cmbFilterList.SelectedValue != null)
                {
                    PListDataData.Clear(); 
                    CatId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
                    PListDataData = GetData.GetItemDetForBarcode(ItemId, CatId, GrpId, false);
                    if (PListDataData.Rows.Count > 0)
                    {
                        LoadGridData(PListDataData);
                    }
                }
            }
            else if (optGroupWise.IsChecked == true)
            {
                if (cmbFilterList.SelectedValue != null)
                {
                    PListDataData.Clear();
                    GrpId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
                    PListDataData = GetData.GetItemDetForBarcode(ItemId, CatId, GrpId, false);
                    if (PListDataData.Rows.Count > 0)
                    {
                        LoadGridData(PListDataData);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a fresh line collection from the ItemId, ItemName and MRP columns only; every
        /// other term, SchemeApplicable included, keeps the view model's defaults until the user
        /// edits the row.
        /// </summary>
        private void LoadGridData(DataTable ItemData)
        {
            SchMItems = new SchemeManagerItemsCollection();
            ItemsGrid.ItemsSource = SchMItems;
            foreach (DataRow dr in ItemData.Rows)
            {
                SchemeManagerViewModel SItems = new SchemeManagerViewModel();
                SItems.ItemId = Convert.ToInt32(dr["ItemId"].ToString());
                // ItemName must hold a string; a DBNull value makes this cast throw, and neither
                // this method nor its caller catches it.
                SItems.ItemName = (string)dr["ItemName"];
                SItems.Mrp = Convert.ToDouble(dr["MRP"]);               
                SchMItems.Add(SItems);
            }
        }
        /// <summary>
        /// When an HTextBox gets focus, its text is selected; if it is bound to the lookup grid,
        /// the list named by GridDataName is loaded, formatted and filtered with no extra
        /// condition.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    HTextBox CurTxt = (HTextBox)(sender);
                    CurTxt.IsEmpty = false;
                    CurTxt.SelectAll();

                    if (CurTxt.BoundToDataGrid == true)
                    {
                        // The old rows are dropped first, so the key handlers never filter a list
                        // left over from another text box.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = CurTxt.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(CurTxt.GridDataName,CatId,GrpId, 0,0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(CurTxt, DisplayGrid, DispGridData, ""); 
                    }
                    else
                    {
                        // A text box that is not bound to the grid leaves the lookup table empty
                        // for the key handlers.
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Enter, Backspace and Down go to the shared WindowControlFlow handlers with DisplayGrid;
        /// any other key refilters the lookup list when the sender is a bound HTextBox.
        /// </summary>
        private void KeyPressHandler(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender,DisplayGrid);   
                }
                else if (e.Key == Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender,DisplayGrid, DispGridData,"");
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender,DisplayGrid,DispGridData);
                }
                else
                {
                    if (sender is HTextBox)
                    {
                        HTextBox CurCtrl = (HTextBox)(sender);
                        if (CurCtrl.BoundToDataGrid == true)
                        {
                            WinCntrl.FilterDTableData(CurCtrl, DisplayGrid, DispGridData, "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Turns the ticked lines into the detail table for SaveScheme. Unticked rows are dropped,
        /// and CustCat and both budgets are written as 0 on every line.
        /// </summary>
        private DataTable GetItemDet()
        {
            DataTable Dt = new DataTable();
            var Qry = from b in SchMItems.AsEnumerable()
                      where b.SchemeApplicable == true
                      select new
                      {
                          ItemId = b.ItemId,
                          CustCat = 0,
                          MinEligAmt = b.MinEligAmt,
                          MaxEligAmt = b.MaxEligAmt,
                          MinEligQty = b.MinEligQty,
                          MaxEligQty = b.MaxEligQty,
                          OnQty = b.OnQty,
                          DiscPer = b.DiscPer,
                          DiscAmt = b.DiscAmt,
                          DiscAmtPerUnit = b.DiscAmtPerUnit,
                          FreeQty = b.FreeQty,
                          FreeItemId = b.FreeItemId,
                          SchBeginDate = Convert.ToDateTime(DtpBeginDate.SelectedDate).ToString("MM/dd/yyyy"),
                          SchEndDate = Convert.ToDateTime(DtpEndDate.SelectedDate).ToString("MM/dd/yyyy"),
                          SchQtyBudget = 0,
                          SchAmtBudget = 0,
                          ApplySchemeInMultiples = b.ApplySchemeInMultiples
                      };

            return Util.ToDataTable(Qry.ToList());
        }

        /// <summary>
        /// Steps run in a fixed order: a name check, filling the header, choosing the mode from the
        /// caption, a rights check, the save and a reset; a failed check returns with a message
        /// before anything is saved.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {           
            // The check receives the trimmed name and the current id; a false result stops the
            // save.
            if (GetData.ValidateSchemeName(txtSchemeName.Text.ToString().Trim(), Convert.ToInt32(txtSchemeId.Text.ToString())) == false)
            {
                MessageBox.Show("Duplicate Scheme Name");
                return;
            }
            string SAVE = "";
            SAVE = cmdSave.Content.ToString();
            SaveSchemeDet.SchemeId = Convert.ToInt32(txtSchemeId.Text.ToString());
            SaveSchemeDet.SchemeName = txtSchemeName.Text.ToString().Trim();
            SaveSchemeDet.SchemeBeginDate = Convert.ToDateTime(DtpBeginDate.SelectedDate);
            SaveSchemeDet.SchemeEndDate = Convert.ToDateTime(DtpEndDate.SelectedDate);
            // Convert.ToBoolean turns a null IsChecked into false.
            SaveSchemeDet.IsActive = Convert.ToBoolean(chkIsActive.IsChecked);
            // Only the exact caption "Save" gives SAVE mode; "Update", set when a scheme is loaded
            // from history, gives UPDATE.
            if (SAVE == "Save")
            {
                SaveSchemeDet.SaveMode = "SAVE";
            }
            else
            {
                SaveSchemeDet.SaveMode = "UPDATE";
            }

            // Rights are checked against the caption text, after the header fields have been
            // filled but before anything is written.
            if (Util.ValidateRights(UserAccessLevel, SAVE.ToString()) == false)
            {
                MessageBox.Show("Insufficient Rights");
                return;
            }
            Save.SaveScheme(SaveSchemeDet,GetItemDet());
            // The reset fetches a new id and puts the caption back to "Save", ready for the next
            // scheme.
            ReFreshScreen();
        }

        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }
        #endregion

        #region "Dispaly grid"

        /// <summary>
        /// Each click toggles the history flyout and reloads its grid from SearchScheme, including
        /// the click that closes it.
        /// </summary>
        private void cmdTranSummary_Click_1(object sender, RoutedEventArgs e)
        {
            FlOSchemeHistory.IsOpen = !FlOSchemeHistory.IsOpen;
            SchemeDisplayGrid.ItemsSource = GetData.SearchScheme().DefaultView;
        }

        

        #endregion
       

        /// <summary>
        /// Enter in the history grid loads the row under the current cell: header fields first,
        /// then the "Update" caption, then its lines through LoadScreenData.
        /// </summary>
        private void SchemeDisplayGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FlOSchemeHistory.IsOpen = false;
                DataRowView DataRow = SchemeDisplayGrid.CurrentCell.Item as DataRowView;

                if (DataRow != null)
                {
                    long Id = 0;
                    txtSchemeId.Text = DataRow.Row["SchemeId"].ToString();
                    txtSchemeName.Text = DataRow.Row["SchemeName"].ToString();
                    // IsActive arrives as text such as "True" or "False" and is parsed with
                    // Convert.ToBoolean.
                    chkIsActive.IsChecked = Convert.ToBoolean(DataRow.Row["IsActive"].ToString());
                    DtpBeginDate.SelectedDate = Convert.ToDateTime(DataRow["SchemeBeginDate"].ToString());
                    DtpEndDate.SelectedDate = Convert.ToDateTime(DataRow["SchemeEndDate"].ToString());
                    Id = Convert.ToInt32(DataRow.Row["SchemeId"].ToString());
                    // Switching the caption makes the next save run in UPDATE mode for this scheme
                    // id.
                    cmdSave.Content = "Update";
                    LoadScreenData(Id);
                }
            }
        }

        /// <summary>
        /// Rebuilds the line list from GetSchemeDetForEdit and maps every stored term back onto the
        /// view model, including FreeProdId to FreeItemId and FreeItem to FreeItemName. The grid is
        /// bound before the loop, so if a conversion fails, the rows added before it stay visible
        /// and the error is logged.
        /// </summary>
        private void LoadScreenData(long Id)
        {
            try
            {
                DataTable DisplayGridData = new DataTable();
                DisplayGridData = GetData.GetSchemeDetForEdit(Id);
                SchMItems = new SchemeManagerItemsCollection();
                ItemsGrid.ItemsSource = SchMItems;
                foreach (DataRow dr in DisplayGridData.Rows)
                {
                    SchemeManagerViewModel SItems = new SchemeManagerViewModel();
                    SItems.ItemId = Convert.ToInt32(dr["ItemId"].ToString());
                    SItems.CustCat = Convert.ToInt32(dr["CustCat"].ToString());

                    SItems.Mrp = Convert.ToDouble(dr["Mrp"]);
                    SItems.OnQty = Convert.ToBoolean(dr["OnQty"].ToString());

                    SItems.ApplySchemeInMultiples = Convert.ToBoolean(dr["ApplySchemeInMultiples"].ToString());
                    SItems.MinEligAmt = Convert.ToDouble(dr["MinEligAmt"].ToString());
                    SItems.MaxEligAmt = Convert.ToDouble(dr["MaxEligAmt"].ToString());
                    SItems.MinEligQty = Convert.ToDouble(dr["MinEligQty"].ToString());
                    SItems.MaxEligQty = Convert.ToDouble(dr["MaxEligQty"].ToString());
                    SItems.DiscPer = Convert.ToDouble(dr["DiscPer"].ToString());
                    SItems.DiscAmt = Convert.ToDouble(dr["DiscAmt"].ToString());
                    SItems.DiscAmtPerUnit = Convert.ToDouble(dr["DiscAmtPerUnit"].ToString());
                    SItems.FreeQty = Convert.ToDouble(dr["FreeQty"].ToString());
                    SItems.FreeItemId = Convert.ToInt32(dr["FreeProdId"].ToString());
                    SItems.SchQtyBudget = Convert.ToDouble(dr["SchQtyBudget"].ToString());
                    SItems.SchAmtBudget = Convert.ToDouble(dr["SchAmtBudget"].ToString());
                    SItems.ItemName = dr["ItemName"].ToString();
                    SItems.FreeItemName = dr["FreeItem"].ToString();  
                    // A saved line is a line of the scheme, so it stays ticked for the next save.
                    SItems.SchemeApplicable = true;
                    SchMItems.Add(SItems);
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        #region"Item Details"
        /// <summary>
        /// When the grid gets focus at cell (0, 0) with nothing selected, the first row is selected
        /// and its first cell is focused. A row whose container is not generated yet returns null,
        /// and nothing is changed then.
        /// </summary>
        private void ItemsGrid_GotFocus_1(object sender, RoutedEventArgs e)
        {
            int rowIndex = 0;
            int colIndex = 0;
            colIndex = Dg.GetFocusColIndex(sender, e);
            rowIndex = Dg.GetFocusRowIndex(sender, e);
            if (ItemsGrid.SelectedItem == null)
            {
                if (colIndex == 0 && rowIndex == 0 && ItemsGrid.Items.Count > 0)
                {
                    DataGridRow row0 = ItemsGrid.ItemContainerGenerator.ContainerFromItem(ItemsGrid.Items[0]) as DataGridRow;
                    if (row0 != null)
                    {
                        row0.IsSelected = true;
                        DataGridCell cell = Dg.GetCell(0, 0, ItemsGrid);
                        cell.IsSelected = true;
                        cell.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Column 13 holds the free item. The first row to begin editing it takes the lock; a
        /// column-13 edit on any other row is cancelled, and in both cases the picker is shown and
        /// reloaded. Editing any other column releases the lock.
        /// </summary>
        private void ItemsGrid_BeginningEdit_1(object sender, DataGridBeginningEditEventArgs e)
        {
            int colIndex = Dg.FindColIndex(e.Column);
            int rowIndex = Dg.FindRowIndex(e.Row);
            if (colIndex == 13)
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
                        e.Cancel = true; // Cancel the event
                    }
                }
                ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Visible;
                Dt = ItemList();
                ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
                FormatDisplayGrid(ItemsChildDisplayGrid);
            }
            else
            {
                IsEditingRow = false;
            }
        }

        /// <summary>
        /// Cancelling a row edit releases the lock; a commit is refused while the lock is held, so
        /// the row stays in edit mode until the lock is released.
        /// </summary>
        private void ItemsGrid_RowEditEnding_1(object sender, DataGridRowEditEndingEventArgs e)
        {
            int rowIndex = Dg.FindRowIndex(e.Row);
            if (e.EditAction == DataGridEditAction.Cancel)
            {
                IsEditingRow = false;
            }
            else
            {
                if (e.EditAction == DataGridEditAction.Commit)
                {
                    if (IsEditingRow == true)
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Expects at least 17 columns; a shorter source throws on the indexer. Only the first
        /// three columns stay visible, at widths 270, 50 and 90.
        /// </summary>
        public void FormatDisplayGrid(DataGrid DisplayGrid)
        {
            DisplayGrid.Columns[0].Width = 270;
            DisplayGrid.Columns[1].Width = 50;
            DisplayGrid.Columns[2].Width = 90;
            DisplayGrid.Columns[3].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[4].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[5].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[6].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[7].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[8].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[9].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[10].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[11].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[12].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[13].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[14].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[15].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[16].Visibility = System.Windows.Visibility.Collapsed;
        }

        private DataTable ItemList()
        {
            DataTable A = new DataTable();
            A = GetData.PurchaseWindowItemList();
            return A;
        }

        /// <summary>
        /// Enter takes the current picker row: it hides the picker, focuses column 13 of the locked
        /// row, writes the row's name and id into ItemsGrid.SelectedItem and commits that cell.
        /// Backspace hides the picker and returns focus to the same cell without changing anything.
        /// </summary>
        private void DisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            int rowIndex = 0;
            if (e.Key == Key.Return)
            {
                DataRowView DataRow = ItemsChildDisplayGrid.CurrentCell.Item as DataRowView;

                if (DataRow != null)
                {
                    ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Hidden;
                    rowIndex = Dg.FindRowIndex(_currentEditingRow);
                    DataGridCell Temp = Dg.GetCell(rowIndex, 13, ItemsGrid);
                    Temp.IsSelected = true;
                    Temp.Focus();
                    SchemeManagerViewModel A = (SchemeManagerViewModel)(ItemsGrid.SelectedItem);
                    A.FreeItemName = (string)DataRow.Row["ItemName"];
                    A.FreeItemId = Convert.ToInt32(DataRow.Row["ItemId"].ToString());
                    ItemsGrid.CommitEdit(DataGridEditingUnit.Cell, true);
                }
            }
            else if (e.Key == Key.Back)
            {
                ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Hidden;
                rowIndex = Dg.FindRowIndex(_currentEditingRow);
                DataGridCell Temp = Dg.GetCell(rowIndex, 13, ItemsGrid);
                Temp.IsSelected = true;
                Temp.Focus();
            }
        }

        /// <summary>
        /// Drives keyboard movement in the item grid. The row comes from the first selected cell,
        /// the column from the focused cell, and the typed text is read only when the cell is
        /// editing through a TextBox.
        /// </summary>
        private void KeyPressItemDetDataGrid(object sender, KeyEventArgs e)
        {
            string Id = string.Empty;            
            int colIndex = 0;
            int rowIndex = 0;
            
            // Needs at least one selected cell; with none, SelectedCells[0] throws.
            DataGridCell Temp1 = Dg.GetCell(ItemsGrid.SelectedCells[0]);
            colIndex = Dg.GetFocusCell(sender, e);           
            ItemGridCurCol = colIndex;
            rowIndex = Dg.GetRowIndex(Temp1);
            DataGridCell CurRow = Dg.GetCell(rowIndex, colIndex, ItemsGrid);
            if (CurRow.Content is TextBox)
            {
                Id = ((TextBox)CurRow.Content).Text;
            }
            if (e.Key == Key.Return)
            {
                if (colIndex == 13)
                {
                    // Enter on the free-item column of the last line moves focus to Save; with 3
                    // lines, row index 2 is the last because 2 >= 3 - 1.
                    if (rowIndex >= SchMItems.Count - 1)
                    {
                        e.Handled = true;
                        cmdSave.Focus();
                        return;
                    }
                    else
                    {
                        // On earlier rows the lock is released and focus returns to column 0 of
                        // the same row index.
                        IsEditingRow = false;
                        DataGridCell Temp = Dg.GetCell(rowIndex, 0, ItemsGrid);
                        Temp.IsSelected = true;
                        Temp.Focus();
                    }
                }
                else if (colIndex >= 0 && colIndex <= 12)
                {
                    // Enter on columns 0 to 12 moves one column right, from column 4 to column 5
                    // for example, and marks the key handled so the grid does not move down a row.
                    e.Handled = true;
                    SchemeManagerViewModel A = (SchemeManagerViewModel)(ItemsGrid.SelectedItem);                    
                    DataGridCell Temp = Dg.GetCell(rowIndex, colIndex + 1, ItemsGrid);
                    Temp.IsSelected = true;
                    Temp.Focus();
                }
            }
            else if (e.Key == Key.Up)
            {
                IsEditingRow = false;
            }
            else if (e.Key == Key.Down)
            {
                // Down on column 13 enters the picker only while it is visible and the last filter
                // matched at least one row, landing on its first row and first column.
                if (colIndex == 13)
                {
                    if (ItemsChildDisplayGrid.Visibility == System.Windows.Visibility.Visible)
                    {
                        if (i > 0)
                        {
                            e.Handled = true;
                            ItemsChildDisplayGrid.Focus();
                            ItemsChildDisplayGrid.CurrentCell = new DataGridCellInfo(ItemsChildDisplayGrid.Items[0], ItemsChildDisplayGrid.Columns[0]);
                        }
                    }
                }
            }
            else if (colIndex == 13)
            {
                if (ItemsChildDisplayGrid.Visibility == System.Windows.Visibility.Visible)
                {
                    DataView Dv = Dt.DefaultView;
                    // Filters the picker list as the user types. The typed text matches anywhere
                    // in ListName, or as a prefix of ItemCode. Single quotes are doubled and [, *
                    // and % bracketed so text like O'Brien or A*1 stays a valid DataView filter
                    // literal. The match count goes into i, which gates the Down-arrow jump into
                    // the picker.
                    Dv.RowFilter = "ListName like '%" + (Util.Listname(Id.Trim()) ?? "").Replace("'", "''") + "%' Or ItemCode Like '" + WindowControlFlow.EscapeLike(Id.Trim()) + "%'";
                    i = Dv.Count;                   
                }
            }
            else if (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up)
            {

            }
            else
            {
                // Any other key on columns outside 13 puts the current cell into edit mode, so
                // typing starts an edit without a double-click.
                ItemsGrid.BeginEdit();
            }
        }
        #endregion

       
    }
}
