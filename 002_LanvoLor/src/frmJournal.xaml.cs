/*
 * Runs a journal-voucher entry window: the user picks ledgers and enters debit or credit amounts
 * in ItemsGrid, which is bound to the JournalItems collection, then saves, updates, deletes or
 * prints the voucher. In the ledger column, typing filters a popup picker grid
 * (ItemsChildDisplayGrid), and Enter in the picker writes the chosen ledger into the row claimed
 * by ItemsGrid_BeginningEdit_1. On save, cmdSave_Click checks that debits equal credits and that
 * the date is valid. It then fills a SaveJournal header from the form and from the line numbered
 * 1, and passes it with a table of all lines from GetLedgerDet to SaveData. Loading a voucher from
 * the search grid or the history flyout sets the Save button caption to "Update", and that caption
 * decides the save mode, whether a voucher number is fetched, and how printing works.
 * ReFreshScreen resets the shared fields and controls on load, on Clear and after each save.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmJournal.xaml
    /// </summary>
    public partial class frmJournal
    { 
        private HUtil Util = new HUtil();
        private FetchData GetData = new FetchData();
        private SaveData Save = new SaveData();
        private DataStructs.SaveJournal SaveJournal = new DataStructs.SaveJournal();
        private DataGridHelper Dg = new DataGridHelper();
        private WindowControlFlow WinCntrl = new WindowControlFlow();
        /// <summary>
        /// Shared by every instance of the window; the constructor adds the Alt+S and Alt+P
        /// gestures, and the executed handlers below forward to the Save and Print click handlers.
        /// </summary>
        public static RoutedCommand cmdSaveSales = new RoutedCommand();
        public static RoutedCommand cmdPrintSales = new RoutedCommand();

        private DataTable Dt = new DataTable();
        private DataTable  AccTotals = new DataTable();
        private DataTable DispGridData = new DataTable();
        private DataTable MastDataViewEdit = new DataTable();
        /// <summary>
        /// Lines bound to ItemsGrid; ReFreshScreen swaps in a new instance and rebinds the grid, so
        /// a reference to the old collection no longer reaches the screen.
        /// </summary>
        private JournalVchViewModelCollection JournalItems = new JournalVchViewModelCollection();
        private String AgnstSeries = String.Empty;
        private Int32 AgnstVno = 0;
        private Int32 AgnstFinYear = 0;
        private bool FullItemList;
        /// <summary>
        /// Last number read by GetVoucherNo, also copied into txtVno.
        /// </summary>
        private Int32 Vno = 1;
        /// <summary>
        /// Set by the print paths just before they call cmdSave_Click, which prints only when this
        /// is true and then clears it.
        /// </summary>
        private bool PrnFlg;
        /// <summary>
        /// Id handed to the printers: the loaded voucher's TranId taken from cmbSeries.Tag, or the
        /// value returned by SaveData.SaveJournal after a save.
        /// </summary>
        private Int32 DebitNoteId;
        private HDataGrid DisplayGrid = new HDataGrid();
        /// <summary>
        /// Row that began editing in the ledger column; the picker's Enter handler moves focus back
        /// to this row.
        /// </summary>
        private System.Windows.Controls.DataGridRow _currentEditingRow;
        private PrintClass Prn = new PrintClass();
        private WindowsPrint WPrn = new WindowsPrint();
        private DataTable AccDetail = new DataTable();
        private String DataString = String.Empty;
        private String DataId = String.Empty;
        private String FormType = String.Empty;
        /// <summary>
        /// From the voucher-number lookup; when false, focusing txtVno locks it and jumps to the
        /// date, so the user cannot type a number.
        /// </summary>
        private bool IsManual;
        /// <summary>
        /// True while a row is claimed from the ledger column; it makes RowEditEnding refuse
        /// commits and makes BeginningEdit cancel ledger edits on any other row.
        /// </summary>
        private bool IsEditingRow;
        /// <summary>
        /// Number of picker rows left after the last filter; Down from the ledger column enters the
        /// picker only when this is above zero.
        /// </summary>
        private int _i;
        private int ItemGridCurCol;
        private double ItemTotal;
        private double TaxAbleAmt;
        private double SalesAccountVal;
        private double TaxTotal;
        private double LineDiscountTotalAmt;
        private double LineSchemeTotalAmt;
        private string LstName = String.Empty;
        /// <summary>
        /// Passed to Util.ValidateRights together with the requested operation when saving.
        /// </summary>
        private string UserAccessLevel = "";

        public frmJournal(string UserAccessLevel)
        {
            // ItemsSource is set after InitializeComponent because ItemsGrid exists only once the
            // XAML is loaded.
            InitializeComponent();
            ItemsGrid.ItemsSource = JournalItems;
            this.UserAccessLevel = UserAccessLevel;
            DlgLedgerSum.SetParent(MainGrid);
            cmdSaveSales.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Alt));
            cmdPrintSales.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Alt));
        }


        void cmdSaveSalesExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Alt+S is handled exactly like a click on the Save button.
            cmdSave_Click(sender, e);
        }
        void cmdPrintSalesExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Alt+P follows the print flow, which may save first depending on the Save caption.
            cmdPrint_Click_1(sender, e);
        }

        #region Journal
        private void ReCalculateSlno()
        {
            Int32 i = 1;
            foreach (JournalVchViewModel AssetTemp in JournalItems)
            {
                AssetTemp.Slno = (i);
                i = i + 1;
            }
        }

        /// <summary>
        /// Clears the screen and loads voucher Id: each master row fills the header and then loads
        /// the child lines. Callers set the Save caption to "Update" afterwards, since
        /// ReFreshScreen resets it to "Save".
        /// </summary>
        private void LoadScreenData(Int32 Id, bool IsSalesOrder = false)
        {
            try
            {
                ReFreshScreen();
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit("JournalMaster", Id, 1, 24, 1);

                foreach (DataRow dr in MastDataViewEdit.Rows)
                {
                    // TranId is kept in the series combo's Tag; cmdSave_Click sends it as
                    // JournalId, and the print dialog prints it.
                    this.cmbSeries.Tag = Convert.ToInt32(dr["TranId"].ToString());
                    this.cmbSeries.SelectedValue = dr["Series"].ToString().Trim();
                    // Setting SelectedValue above raises cmbSeries_SelectionChanged_1 while the
                    // caption is still "Save", which fetches a fresh number into txtVno; this line
                    // then puts back the loaded voucher's own number.
                    this.txtVno.Text = dr["Vno"].ToString().Trim();
                    this.DtpEntryDate.SelectedDate = Convert.ToDateTime(dr["trnDate"].ToString());
                    this.txtNarration.Text = dr["Narration"].ToString().Trim();
                    LoadScreenChildData(Id, false);
                }
                // A loaded voucher keeps its series and number; ReFreshScreen enables these fields
                // again.
                this.cmbSeries.IsEnabled = false;
                this.txtVno.IsEnabled = false;
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            
        }
        /// <summary>
        /// Adds one line per child row in read order, so Slno runs from 1 to n. The direct (Int32)
        /// cast on LedgerId throws if the column holds another type, and that exception is logged
        /// by the catch.
        /// </summary>
        private void LoadScreenChildData(Int32 Id, bool IsPurchaseOrder = false)
        {
            try
            {
                DataTable dt = new DataTable();
                dt.Clear();

                dt = GetData.GetMastDataForViewEdit("JournalChild", Id, 1, 24, 1);
                foreach (DataRow dr in dt.Rows)
                {
                    JournalVchViewModel tempAccn = new JournalVchViewModel();
                    tempAccn.Slno = (JournalItems.Count + 1);
                    tempAccn.LedgerName = dr["LedgerName"].ToString().Trim();
                    tempAccn.LedgerId = (Int32)dr["LedgerId"];
                    tempAccn.CreditAmount = Convert.ToDouble(dr["CreditAmount"].ToString());
                    tempAccn.DebitAmount = Convert.ToDouble(dr["DebitAmount"].ToString());
                    tempAccn.UpdateRef = Convert.ToBoolean(dr["UpdateRef"].ToString());
                    tempAccn.UpdateTaxRpt = Convert.ToBoolean(dr["UpdateTaxRpt"].ToString());
                    // The side is inferred from the amounts: any credit above zero makes a credit
                    // line, and everything else is a debit line, including a row where both
                    // amounts are 0.
                    if (tempAccn.CreditAmount > 0)
                    {
                        tempAccn.IsDebit = false;
                    }
                    else
                    {
                        tempAccn.IsDebit = true;
                    }
                    JournalItems.Add(tempAccn);
                }


            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

        }
        /// <summary>
        /// The steps run in this order: balance check, date check, renumbering, zero-entry check,
        /// series check, building the header, choosing the mode, checking rights, saving, optional
        /// printing, then resetting the screen. Any failing check shows a message and leaves the
        /// entered data in place.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            if(!ValidateVoucher()){
                System.Windows.MessageBox.Show("Debit Credit Mismatch");
                return;
            }
            if (!Util.ValidateInputDate(Convert.ToDateTime(DtpEntryDate.SelectedDate),HorizonMainClass.CompanyInfo.FinYearBegining))
            {
                System.Windows.MessageBox.Show("Invalid Date");
                return;
            }
            string StrOp = "";

            StrOp = cmdSave.Content.ToString();
            // Renumbering comes before the Slno 1 lookups below, so the header is always taken
            // from the first line shown in the grid.
            ReCalculateSlno();
            try
            {
                // Only the first line's amounts are tested, not the totals; for example, a first
                // line of Dr 0 and Cr 0 is refused even when later lines carry amounts. If no line
                // with a ledger has Slno 1, First() throws and the catch block handles it.
                if (GetVchDrAmount() > 0 || GetVchCrAmount() > 0)
                {
                    if (cmbSeries.SelectedValue != null)
                    {
                        DebitNoteId = Convert.ToInt32(cmbSeries.Tag);
                        SaveJournal.JournalId = Convert.ToInt32(cmbSeries.Tag);
                        // A blank series text is saved under "DEF".
                        SaveJournal.Series = cmbSeries.Text.Trim() == "" ? "DEF" : cmbSeries.Text.Trim();
                        SaveJournal.Vno = Convert.ToInt32(txtVno.Text.Trim());
                        SaveJournal.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                        SaveJournal.TrnDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
                        SaveJournal.LedgerId = GetLedgerId();
                        SaveJournal.DebitAmount = GetVchDrAmount();
                        SaveJournal.CreditAmount = GetVchCrAmount();
                        SaveJournal.Narration = txtNarration.Text.Trim();
                        // The caption is "Save" for a new voucher and "Update" after a load, so
                        // anything other than "Save" means update.
                        if (StrOp == "Save")
                        {
                            SaveJournal.SaveMode = "SAVE";
                        }
                        else
                        {
                            SaveJournal.SaveMode  = "UPDATE";
                        }
                        // The Delete checkbox overrides both SAVE and UPDATE. The rights check
                        // then uses delete rights instead of the button caption.
                        if(chkDelete.IsChecked == true)
                        {
                            SaveJournal.SaveMode = "DELETE";
                        }
                        // A refused rights check returns here, so nothing is printed and the
                        // screen keeps its entered data.
                        if (Util.ValidateRights(UserAccessLevel, SaveJournal.SaveMode == "DELETE" ? "Delete" : StrOp.ToString())) 
                        {
                            // The returned id replaces the series Tag value as the id to print.
                            DebitNoteId = Save.SaveJournal(SaveJournal, GetLedgerDet());
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("Insufficient Rights");
                            PrnFlg = false;
                            return;
                        }

                        if (PrnFlg)
                        {
                            // The company setting picks the Windows printing path over PrintClass.
                            if (HorizonMainClass.CompanyConfig.WINDOWSPRINT)
                            {
                                WPrn.PrintJournal(DebitNoteId);
                            }
                            else
                            {
                                Prn.PrintJournal(DebitNoteId);
                            }
                            PrnFlg = false;
                        }
                        // Reached after every successful save, whether or not anything was
                        // printed, so the next voucher starts from a blank screen.
                        ReFreshScreen();
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Please Select Series");
                        cmbSeries.Focus();
                    }
                }else{
                    System.Windows.MessageBox.Show("Zero Valued Entry");
                }

            }
            catch (Exception ex)
            {
                // Messages that start with "##" are shown to the user as they are; all other
                // errors are only logged.
                if (ex.Message.ToString().Substring(0, 2) == "##")
                {
                    System.Windows.MessageBox.Show(ex.Message.ToString());
                } else {

                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }
        
        /// <summary>
        /// Sums the credit and debit columns over the lines that have a ledger, rounds each sum to
        /// 2 decimals and returns true only when they match. For example, debits of 60.25 and 39.75
        /// against a credit of 100 balance. With no such lines, it returns false.
        /// </summary>
        private Boolean ValidateVoucher()
        {
            bool status = false;

            double DrTotal = 0;
            // Lines whose LedgerId is 0 are dropped by GetLedgerDet, so a half-entered row neither
            // counts toward the totals nor blocks the check.
            if (GetLedgerDet().Select("").Count() > 0)
            {
               double CrTotal =  Math.Round(Convert.ToDouble(GetLedgerDet().Compute("Sum(CreditAmount)", "").ToString()),2);
               DrTotal = Math.Round(Convert.ToDouble(GetLedgerDet().Compute("Sum(DebitAmount)", "").ToString()),2);

               if (CrTotal == DrTotal)
               {
                   status = true;
               }
            } 

            return status;
        }
        private Int32 GetLedgerId()
        {
            // First() throws InvalidOperationException when no line with a ledger has Slno 1.
            return Convert.ToInt32((GetLedgerDet().AsEnumerable().Where(r => ((Int32)r["Slno"]).Equals(1)).First()["LedgerId"]).ToString());
        }
        private Double GetVchCrAmount()
        {
            return Convert.ToDouble((GetLedgerDet().AsEnumerable().Where(r => ((Int32)r["Slno"]).Equals(1)).First()["CreditAmount"]).ToString());
        }
        private Double GetVchDrAmount()
        {
            return Convert.ToDouble((GetLedgerDet().AsEnumerable().Where(r => ((Int32)r["Slno"]).Equals(1)).First()["DebitAmount"]).ToString());
        }
        
        /// <summary>
        /// Builds a fresh table on each call from the lines that have a ledger. The projected
        /// property names become the column names that Compute, the Slno lookups and
        /// SaveData.SaveJournal use, so renaming a property here breaks those callers.
        /// </summary>
        private DataTable GetLedgerDet()
        {
            DataTable ScemeDetail = new DataTable();

            var temp1 = from b in JournalItems.AsEnumerable()
                        where b.LedgerId != 0
                        select new
                        {
                            b.Slno,
                            b.LedgerId,
                            b.DebitAmount,
                            b.CreditAmount,
                            b.UpdateRef,
                            b.UpdateTaxRpt

                        };
            return Util.ToDataTable(temp1.ToList());
        }
        private DataTable GetItemTaxDet()
        {
            return new DataTable();
        }
        #endregion
        #region KeyDownHandlers
        /// <summary>
        /// Drives keyboard entry in ItemsGrid. Column 1 holds the ledger, and Enter moves through
        /// columns 2, 3 and 4, then to one amount column, then back to column 1. Other keys either
        /// filter the ledger picker or start editing the cell.
        /// </summary>
        private void KeyPressItemDetDataGrid(object sender, KeyEventArgs e)
        {
            Int32 CurCol = 0;
            Int32 CurRow = 0;

            string Input = string.Empty;
            // A key with no selected cell is ignored.
            if (ItemsGrid.SelectedCells.Count == 0)
                return;
            DataGridCell CelCur = Dg.GetCell(ItemsGrid.SelectedCells[0]);

            // The column is taken from the focused cell, while the row is taken from the first
            // selected cell.
            CurCol = Dg.GetFocusCell(sender, e);
            ItemGridCurCol = CurCol;
            CurRow = Dg.GetRowIndex(CelCur);

            DataGridCell Cel = Dg.GetCell(CurRow, CurCol, ItemsGrid);

            
            if ((Cel.Content) is TextBox)
            {
                Input = ((TextBox)Cel.Content).Text;
            }
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // If lines exist and balance, Enter jumps to the narration. If they exist but do
                // not balance, none of the later column checks match, so nothing moves. If there
                // are no lines, Enter goes on to column 2.
                if (CurCol == 1)
                {
                    if (JournalItems.Count() != 0)
                    {
                        if (ValidateVoucher())
                        {
                            txtNarration.Focus();
                            return;
                        }
                    } 
                    else 
                    {
                        e.Handled = true;
                        DataGridCell  Cd = Dg.GetCell(CurRow, 2, ItemsGrid);
                        Cd.IsSelected = true;
                        Cd.Focus();
                        return;
                    }
                    
                }
                if (CurCol == 2 || CurCol == 3)
                {
                    e.Handled = true;
                    DataGridCell Cd = Dg.GetCell(CurRow, CurCol + 1, ItemsGrid);
                    Cd.IsSelected = true;
                    Cd.Focus();
                    return;
                }
                // From column 4, Enter goes to column 5 for a debit line and to column 6
                // otherwise, so only the amount for the line's side is visited.
                if (CurCol == 4)
                {
                    DataGridCell Cd = new DataGridCell();
                    JournalVchViewModel Obj = (JournalVchViewModel)ItemsGrid.SelectedItem;
                    e.Handled = true;
                    if (Obj.IsDebit)
                    {
                        Cd = Dg.GetCell(CurRow, 5, ItemsGrid);
                    }
                    else
                    {
                        Cd = Dg.GetCell(CurRow, 6, ItemsGrid);
                    }
                    Cd.IsSelected = true;
                    Cd.Focus();
                    return;
                }
                if (CurCol == 5 || CurCol == 6)
                {
                    // Finishing an amount releases the row claim, so the row can commit, and Enter
                    // then starts the next ledger.
                    IsEditingRow = false;
                    DataGridCell Cd = Dg.GetCell(CurRow, 1, ItemsGrid);
                    Cd.IsSelected = true;
                    Cd.Focus();
                    return;
                }
                
            }
            else if (e.Key == System.Windows.Input.Key.Up)
            {
               // Moving up releases the row claim, which lets RowEditEnding commit the row.
               IsEditingRow = false;
                return;
            }            
            else if (e.Key == System.Windows.Input.Key.Down)
            {
                // Down from the ledger column enters the picker only when it is open and the last
                // filter left rows, then puts focus on its first cell.
                if (CurCol == 1 && ItemsChildDisplayGrid.Visibility == System.Windows.Visibility.Visible && _i > 0)
                {
                    e.Handled = true;
                    ItemsChildDisplayGrid.Focus();
                    ItemsChildDisplayGrid.CurrentCell = new DataGridCellInfo(ItemsChildDisplayGrid.Items[0], ItemsChildDisplayGrid.Columns[0]);
                    return;
                }
            }
            else
            {
                if (CurCol == 1)
                {
                    if (e.Key == Key.F5)
                    {
                        // F5 reloads the ledger list from the database into Dt, which backs the
                        // picker.
                        Dt = GetData.GetInv_Name_Id_List("Ledger",0,0,0,0);
                        ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
                    }
                    if (ItemsChildDisplayGrid.Visibility == System.Windows.Visibility.Visible)
                    {
                        DataView Dv = Dt.DefaultView;
                        // Quotes are doubled; any other text that still makes the filter expression
                        // invalid is logged and the last filter stays.
                        try
                        {
                            // A row matches when its ListName contains the Util.Listname form of
                            // the text, or its Code starts with the raw text; for example, input
                            // "ca" gives Code Like 'ca%'.
                            Dv.RowFilter = "ListName like '%" + Util.Listname(Input.Trim()) + "%' Or Code Like '" + Input.Trim().Replace("'", "''") + "%'";
                        }
                        catch (Exception ex)
                        {
                            Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                        }
                        _i = Dv.Count;
                    }
                }
                else
                {
                    // In the other columns, any key except Left, Right or Up opens the cell for
                    // editing, so typing starts entry straight away.
                    if ((e.Key != System.Windows.Input.Key.Left) && (e.Key != System.Windows.Input.Key.Right)  && (e.Key != System.Windows.Input.Key.Up))
                    {
                        ItemsGrid.BeginEdit();
                    }
                }
            }

        }

        /// <summary>
        /// Shows the selected line's ledger name in a message box, and does nothing when no line is
        /// selected.
        /// </summary>
        private void RowColorButton_Click(object sender, RoutedEventArgs e)
        {

            Int32 k = JournalItems.Count();
            JournalVchViewModel SelLine = ItemsGrid.SelectedItem as JournalVchViewModel;
            if (SelLine != null)
            {
                System.Windows.MessageBox.Show(SelLine.LedgerName);
            }
        }
        
        /// <summary>
        /// When the grid gets focus with nothing selected and the focus at column 0, row 0, this
        /// selects the first row and focuses its ledger cell, so entry starts in column 1.
        /// </summary>
        private void ItemsGrid_GotFocus_1(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.DataGridRow row;
            Int32 CurCol = 0;
            Int32 CurRow = 0;

            CurCol = Dg.GetFocusColIndex(sender, e);
            CurRow = Dg.GetFocusRowIndex(sender, e);

            if (ItemsGrid.SelectedItem == null && CurCol == 0 && CurRow == 0)
            {
                row = ItemsGrid.ItemContainerGenerator.ContainerFromItem(ItemsGrid.Items[0]) as System.Windows.Controls.DataGridRow;
                if (row != null)
                {
                    row.IsSelected = true;
                    DataGridCell Cd = Dg.GetCell(0, 1, ItemsGrid);
                    Cd.IsSelected = true;
                    Cd.Focus();
                }
            }
        }
        /// <summary>
        /// Editing the ledger column claims the row in _currentEditingRow, and a ledger edit on any
        /// other row is cancelled until the claim is released. Editing any other column releases
        /// the claim. The picker is shown and its list reloaded on each ledger edit, even a
        /// cancelled one.
        /// </summary>
        private void ItemsGrid_BeginningEdit_1(object sender, DataGridBeginningEditEventArgs e)
        {
            
            Int32 ColIndex;
            Int32 RowIndex;
            ColIndex = Dg.FindColIndex(e.Column);
            RowIndex = Dg.FindRowIndex(e.Row);
            
            if (ColIndex == 1)
            {
                if (!IsEditingRow)
                {
                    IsEditingRow = true;
                    this._currentEditingRow = e.Row;
                }
                else if (e.Row != this._currentEditingRow)
                {
                    e.Cancel = true;
                }

                ItemsChildDisplayGrid.Visibility = Visibility.Visible;
                Dt = GetData.GetInv_Name_Id_List("Ledger",0,0,0,0);
                ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
            }
            else
            {
                IsEditingRow = false;
            }

        }
        /// <summary>
        /// Commits are refused while the row is claimed, so the row stays in edit mode during
        /// ledger selection; a cancelled edit releases the claim.
        /// </summary>
        private void ItemsGrid_RowEditEnding_1(object sender, DataGridRowEditEndingEventArgs e)
        {

            int rowIndex;

            rowIndex = Dg.FindRowIndex(e.Row);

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
        /// Widens the first column and hides columns 1 to 3, so only the name is shown; it needs at
        /// least four columns.
        /// </summary>
        public void FormatDisplayGrid(DataGrid DisplayGrid)
        {
            DisplayGrid.Columns[0].Width = 270;
            DisplayGrid.Columns[1].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[2].Visibility = System.Windows.Visibility.Collapsed;
            DisplayGrid.Columns[3].Visibility = System.Windows.Visibility.Collapsed;
        }
       
        /// <summary>
        /// Enter on a picker row hides the picker and moves focus to column 2 of the claimed row.
        /// It then writes the chosen ledger into the selected line and shows that ledger's
        /// transaction history beside the grid.
        /// </summary>
        private void DisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var item = ItemsChildDisplayGrid.CurrentCell.Item as DataRowView;
                if (item != null)
                {
                    int selRowIndex = 0;
                    DataTable Dt = new DataTable();
                    ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Hidden;
                    selRowIndex = Dg.FindRowIndex(_currentEditingRow);
                    DataGridCell Cell = Dg.GetCell(selRowIndex, 2, ItemsGrid);
                    Cell.IsSelected = true;
                    Cell.Focus();
                    JournalVchViewModel Obj = (JournalVchViewModel)ItemsGrid.SelectedItem;
                    // Sets the line number to the current line count, which can repeat a number
                    // that is already used; ReCalculateSlno renumbers the lines before saving.
                    Obj.Slno = JournalItems.Count;
                    Obj.LedgerName = (string)item.Row["Name"];
                    Obj.LedgerId = Convert.ToInt32(item.Row["Id"].ToString());
                    // Every ledger chosen through the picker is marked with UpdateRef true; lines
                    // loaded from a saved voucher keep their stored flag.
                    Obj.UpdateRef = true;
                    Dt = TransactionHistory(Convert.ToInt32(item.Row["Id"].ToString()));
                    TaxSummaryDisplayGrid.ItemsSource = Dt.DefaultView;
                    
                    // Committing the cell, rather than the row, keeps the row in edit mode while
                    // IsEditingRow is still set.
                    ItemsGrid.CommitEdit(DataGridEditingUnit.Cell, true);
                    
                }
            }
        }

        /// <summary>
        /// Key handler for header text boxes: Enter, Backspace and Down are passed to
        /// WindowControlFlow together with the shared DisplayGrid and DispGridData, and other keys
        /// refilter the list when the box is bound to a grid.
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
                else
                {
                    if (sender is HTextBox)
                    {
                        HTextBox ObjectTextBox = (HTextBox)sender;
                        if (ObjectTextBox.BoundToDataGrid)
                        {
                            WinCntrl.FilterDTableData(ObjectTextBox, DisplayGrid, DispGridData, "");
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
        /// On focus, a grid-bound box loads the list named by its GridDataName into DispGridData
        /// and shows it in DisplayGrid. For txtVno, the number is fetched again, and unless the
        /// series allows manual numbers the box is locked and focus moves on to the date.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;
                    HTextBox ObjectTextBox = (HTextBox)sender;
                    ObjectTextBox.IsEmpty = false;
                    ObjectTextBox.SelectAll();
                    if (ObjectTextBox.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = ObjectTextBox.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(ObjectTextBox.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(ObjectTextBox, DisplayGrid, DispGridData,"");
                    }
                    else
                    {
                        DispGridData.Clear();
                        if (ObjectTextBox.Name == "txtVno")
                        {
                            GetVoucherNo();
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
        /// Same flow as KeyPressHandler, but for the search box and SearchDataGrid, with the extra
        /// filter built by GetFilterStr.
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
                        HTextBox ObjectTextBox = (HTextBox)sender;
                        if (ObjectTextBox.BoundToDataGrid)
                        {
                            WinCntrl.FilterDTableData(ObjectTextBox, SearchDataGrid, DispGridData, GetFilterStr(ObjectTextBox));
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
        /// DtTo holds the DtpSrchFrom date and DtFrom holds the DtpSrchTo date, so
        /// GetJournalSearchList receives the From picker's date first. Both are formatted as
        /// MM/dd/yyyy, and an empty picker converts to DateTime.MinValue.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                String DtTo = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                String DtFrom = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox ObjectTextBox = (HTextBox)sender;
                    ObjectTextBox.IsEmpty = false;
                    ObjectTextBox.SelectAll();
                    if (ObjectTextBox.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = ObjectTextBox.GridDataName;
                        DispGridData = GetData.GetJournalSearchList(DtTo, DtFrom);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FilterDTableData(ObjectTextBox, SearchDataGrid, DispGridData,GetFilterStr(ObjectTextBox));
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
        /// Keeps only the first search column visible and widens it; column errors are logged.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility = System.Windows.Visibility.Collapsed;
                SearchDataGrid.Columns[2].Visibility = System.Windows.Visibility.Collapsed;
                SearchDataGrid.Columns[3].Visibility = System.Windows.Visibility.Collapsed;
                SearchDataGrid.Columns[4].Visibility = System.Windows.Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion

        /// <summary>
        /// Resets the form to a blank new voucher. It applies control defaults, binds a new line
        /// collection, clears the totals and flags, reloads the series list, sets all dates to
        /// today, and sets the caption back to "Save".
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList ObjControlList = new GetChildControlsList();
                foreach (var item in ObjControlList.GetChildren(this.MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(item);
                }
                // Clearing before replacing also empties the old collection, in case anything
                // still holds a reference to it.
                JournalItems.Clear();
                JournalItems = new JournalVchViewModelCollection();
                ItemsGrid.ItemsSource = JournalItems;

                AgnstSeries = String.Empty;
                AgnstVno = 0;
                AgnstFinYear = 0;
                ItemTotal = 0;
                TaxAbleAmt = 0;
                SalesAccountVal = 0;
                TaxTotal = 0;
                LineDiscountTotalAmt = 0;
                LineSchemeTotalAmt = 0;
                DtpEntryDate.DisplayDate = DateTime.Now;
                DtpEntryDate.SelectedDate = DateTime.Now;
                cmbSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesJournal",0,0,0,0).DefaultView;   
                DtpSrchFrom.DisplayDate = DateTime.Now;
                DtpSrchFrom.SelectedDate = DateTime.Now;
                DtpSrchTo.DisplayDate = DateTime.Now;
                DtpSrchTo.SelectedDate = DateTime.Now;
                // This runs before the caption is reset below, so when refreshing after an update
                // it fetches no number.
                GetVoucherNo();
                FullItemList = false;
                PrnFlg = false;
                IsEditingRow = false;
                _currentEditingRow = null;
                DebitNoteId = 0;
                AccDetail.Clear();
                FlOCustomerSummary.IsOpen = false;
                FlOSalesHistory.IsOpen = false;
                cmbSeries.IsEnabled = true;
                txtVno.IsEnabled = true;
                // The caption is the mode switch used by cmdSave_Click, GetVoucherNo and
                // cmdPrint_Click_1.
                cmdSave.Content = "Save";
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            
        }
        /// <summary>
        /// Choosing a series fetches its next number and moves focus to the date.
        /// </summary>
        private void cmbSeries_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if (cmbSeries.SelectedValue != null)
            {
                GetVoucherNo();
                DtpEntryDate.Focus();
            }
        }
        /// <summary>
        /// Fetches the next number for the selected series and the current financial year, but only
        /// when a series is chosen and the form is not in Update mode, so a loaded voucher keeps
        /// its number. If several rows come back, the last one wins.
        /// </summary>
        private void GetVoucherNo()
        {
            try
            {
                if (cmbSeries.SelectedValue != null && cmdSave.Content.ToString() != "Update")
                {
                    MastDataViewEdit.Clear();
                    MastDataViewEdit = GetData.GetVoucherNo(cmbSeries.SelectedValue.ToString().Trim(), 11, Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd));
                    foreach (DataRow dr in MastDataViewEdit.Rows)
                    {
                        this.Vno = Convert.ToInt32(dr["Vno"].ToString());
                        this.IsManual = Convert.ToBoolean(dr["IsManual"].ToString());
                        this.txtVno.Text = this.Vno.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

        }
        /// <summary>
        /// Enter on a search result loads that voucher and switches the form to Update, after the
        /// load because LoadScreenData resets the caption. Backspace sends focus back to txtSearch.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox TempVar = txtSearch;
                if (e.Key == Key.Return)
                {
                    FlOSalesHistory.IsOpen = false;
                    var item = SearchDataGrid.CurrentCell.Item as DataRowView;
                    if (item != null)
                    {
                        int Id = 0;
                        AddData.Focus();
                        Id = Convert.ToInt32(item.Row["TranId"].ToString());
                        LoadScreenData(Id, false);
                        cmdSave.Content = "Update";
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    TempVar.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Discards the current entry and starts again at the series.
        /// </summary>
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            cmbSeries.Focus();
        }
        /// <summary>
        /// On load, the screen is reset before the user can enter anything.
        /// </summary>
        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            cmbSeries.Focus();
        }

        private DataTable JournalHistory()
        {
            DataTable dt = new DataTable();
            dt = GetData.JournalHistorySummary();
            return dt;
        }

        /// <summary>
        /// Builds an extra name filter only when the ledger-wise option is checked; otherwise it
        /// returns an empty string.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            String FilterStr = "";

            if (optLedgerWise.IsChecked == true)
            {
                FilterStr = "ListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            return FilterStr;
        }
        #region LedgerHistory
        /// <summary>
        /// Toggles the history flyout and closes the ledger summary flyout. The history grid is
        /// reloaded on every click, including a click that closes it.
        /// </summary>
        private void cmdTranSummary_Click_1(object sender, RoutedEventArgs e)
        {
            FlOCustomerSummary.IsOpen = false;
            FlOSalesHistory.IsOpen = !FlOSalesHistory.IsOpen;
            PurchaseHistoryDisplayGrid.ItemsSource = JournalHistory().DefaultView;
        }
        #endregion
        /// <summary>
        /// Toggles the ledger summary flyout and closes the history flyout, so at most one of the
        /// two is open.
        /// </summary>
        private void cmdLedgerSummary_Click_1(object sender, RoutedEventArgs e)
        {
            FlOSalesHistory.IsOpen = false;
            FlOCustomerSummary.IsOpen = !FlOCustomerSummary.IsOpen;
        }

        private DataTable TransactionHistory(Int32 LedgerId)
        {
            DataTable dt = new DataTable();
            dt = GetData.TransactionHistory(LedgerId);
            return dt;
        }
        /// <summary>
        /// Enter on a history row loads that voucher exactly as a search result does, switching the
        /// form to Update.
        /// </summary>
        private void PurchaseHistoryDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FlOSalesHistory.IsOpen = false;
                var item = PurchaseHistoryDisplayGrid.CurrentCell.Item as DataRowView;
                if (item != null)
                {
                    int Id = 0;
                    AddData.Focus();
                    Id = Convert.ToInt32(item.Row["TranId"].ToString());
                    LoadScreenData(Id, false);
                    cmdSave.Content = "Update";
                }
            }
        }
        /// <summary>
        /// For a new voucher, printing means save and then print, through PrnFlg. For a loaded
        /// voucher, the user is asked whether to update it before printing.
        /// </summary>
        private void cmdPrint_Click_1(object sender, RoutedEventArgs e)
        {
            if (cmdSave.Content.ToString() == "Save")
            {
                PrnFlg = true;
                cmdSave_Click(sender, e);
            }
            else
            {
                ShowMessageDialog(sender,e);
            }
        }

        /// <summary>
        /// UPDATE/PRINT sets PrnFlg and saves, which prints the saved voucher. PRINT prints the
        /// loaded voucher by its stored TranId without saving. CANCEL does nothing.
        /// </summary>
        private async void ShowMessageDialog(object sender, RoutedEventArgs e)
        {
            MetroDialogOptions.ColorScheme = MahApps.Metro.Controls.Dialogs.MetroDialogColorScheme.Theme;
            MahApps.Metro.Controls.Dialogs.MetroDialogSettings MessageSetting = new MahApps.Metro.Controls.Dialogs.MetroDialogSettings
            {
                AffirmativeButtonText = "UPDATE/PRINT",
                NegativeButtonText = "PRINT",
                FirstAuxiliaryButtonText = "CANCEL",
                ColorScheme = MahApps.Metro.Controls.Dialogs.MetroDialogColorScheme.Theme
            };

            var result = await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(this, "ALERT!",
              "DO YOU WANT TO UPDATE THE VOUCHER BEFORE PRINTING ?",
              MahApps.Metro.Controls.Dialogs.MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary,
              MessageSetting);
            if (result == MahApps.Metro.Controls.Dialogs.MessageDialogResult.Negative)
            {
                // The Tag holds the TranId set by LoadScreenData, so the stored version of the
                // voucher is printed and unsaved edits are ignored.
                DebitNoteId = Convert.ToInt32(cmbSeries.Tag);

                if (HorizonMainClass.CompanyConfig.WINDOWSPRINT)
                {
                    WPrn.PrintJournal(DebitNoteId);
                }
                else
                {
                    Prn.PrintJournal(DebitNoteId);
                }
                PrnFlg = false;
            }
            else if (result == MahApps.Metro.Controls.Dialogs.MessageDialogResult.Affirmative)
            {
                PrnFlg = true;
                cmdSave_Click(sender, e);
            }
        }
    }
}
