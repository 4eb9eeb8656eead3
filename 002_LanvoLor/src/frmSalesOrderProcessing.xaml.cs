/*
 * A WPF window for working through sales orders, with one SalesMaster bill per row of ItemsGrid,
 * all bound through a SalesOrderProcessing instance set as DataContext. Lookup textboxes share one
 * display grid that fills on focus and filters as keys are pressed. A row lock, made of
 * IsEditingRow and _currentEditingRow, is shared by the grid's edit events, its key handler and
 * the item dialog button, and it keeps edits pinned to a single row. Bills are saved singly or in
 * bulk, then optionally printed through Windows printing or PrintClass, chosen by company config.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Reflection;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;



namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmSalesOrderProcessing.xaml
    /// </summary>
    public partial class frmSalesOrderProcessing : MetroWindow
    {
        /// <summary>
        /// The two dialogs are parented to MainGrid before any data is bound. ReFreshScreen then
        /// swaps in a second fresh SalesOrderProcessing, and the access level is stored only after
        /// that.
        /// </summary>
        public frmSalesOrderProcessing(String UserAccessLevel)
        {
            InitializeComponent();
            DlgOrderItems.SetParent(MainGrid);
            DlgCreditCntrl.SetParent(MainGrid);
            
            SalesOrderDat = new SalesOrderProcessing();
         
            this.DataContext = SalesOrderDat;
            ReFreshScreen();
            this.UserAccessLevel = UserAccessLevel;

        }


       
        /// <summary>
        /// This is the binding source. It is replaced on every refresh, so unsaved bills in the old
        /// instance are dropped.
        /// </summary>
        SalesOrderProcessing SalesOrderDat;
        int ItemId = 0;
        private WindowControlFlow WinCntrl = new WindowControlFlow();
        private FetchData GetData = new FetchData();
        private ExcelHelper Exc = new ExcelHelper();
        private SaveData Save = new SaveData();
        private HUtil Util = new HUtil();
        /// <summary>
        /// Holds the lookup rows that GotFocusHandler loads and KeyPressHandler filters.
        /// </summary>
        private DataTable DispGridData = new DataTable();
        private DataTable Dt = new DataTable();
        private string UserAccessLevel = "";
        private HDataGrid DisplayGrid = new HDataGrid();
        DataGridHelper Dg = new DataGridHelper();
        private int i = 0;
        /// <summary>
        /// True while a row lock is held on _currentEditingRow. It is set by editing column 13 or
        /// by returning from the item dialog. It is cleared by a cancelled row edit, by editing any
        /// other column, or by the Up key.
        /// </summary>
        bool IsEditingRow = false;

       

        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }


        /// <summary>
        /// Failures are not rethrown. They go to ErrLogger, tagged with the type name and method
        /// name.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                SalesOrderDat = new SalesOrderProcessing();
                this.DataContext = SalesOrderDat;
                cmdSave.Content = "Save";
            }
            catch (Exception e1)
            {
                Util.ErrLogger(e1.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }


        /// <summary>
        /// Only HTextBox senders are handled. A grid-bound box loads its lookup list by
        /// GridDataName, with zero for the other four arguments, then filters it against the box
        /// text with an empty extra filter. Any other textbox clears the shared list.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    HTextBox txt = (HTextBox)sender;
                    txt.IsEmpty = false;
                    txt.SelectAll();
                    if (txt.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = txt.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(txt.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(txt, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        DispGridData.Clear();
                    }

                }
            }
            catch (Exception e1)
            {
                Util.ErrLogger(e1.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Return, Back and Down are routed to WinCntrl flow handlers with the shared grid. Any
        /// other key refilters the lookup list of a grid-bound textbox.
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
                        HTextBox txt = (HTextBox)sender;
                        if (txt.BoundToDataGrid)
                        {
                            WinCntrl.FilterDTableData(txt, DisplayGrid, DispGridData, "");
                        }
                    }
                }

            }
            catch (Exception e1)
            {
                Util.ErrLogger(e1.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }

        }


      
        
        /// <summary>
        /// Saves every bill that is both unsaved (SalesId 0) and flagged. A nonzero SalesId after
        /// Save marks success and allows printing. For example, with bills of SalesId 12, 0
        /// unflagged and 0 flagged, only the third is saved.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            foreach (SalesMaster B in SalesOrderDat.SalesBillList)
            {
             if (B.SalesId == 0 && B.SaveFlg)
                {
                    B.Save();
                    if (B.SalesId != 0)
                    {
                        if (chkPrint.IsChecked == true)
                        {
                            if (HorizonMainClass.CompanyConfig.WINDOWSPRINT == true)
                            {
                                WindowsPrint WinPrint = new WindowsPrint();
                                WinPrint.PrintSalesBill(B.SalesId, "", 0);
                            }
                            else
                            {
                                PrintClass FormPrint = new PrintClass();
                                FormPrint.PrintBill(B.SalesId);
                            }
                        }
                    }
                }
            }
        }

        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }


        private void SchemeDisplayGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }
        private void ItemsGrid_GotFocus_1(object sender, RoutedEventArgs e)
        {
            int iCol = 0;
            int iRow = 0;

            iCol = Dg.GetFocusColIndex(sender, e);
            iRow = Dg.GetFocusRowIndex(sender, e);

            if (ItemsGrid.SelectedItem == null && iCol == 0 && iRow == 0 && ItemsGrid.Items.Count > 0)
            {
                // Only when nothing is selected and focus lands on (0,0) is the first row selected
                // and its first cell focused. An empty grid is skipped, and
                // ContainerFromItem gives null for a row not yet generated.
                DataGridRow row = ItemsGrid.ItemContainerGenerator.ContainerFromItem(ItemsGrid.Items[0]) as DataGridRow;
                if (row != null)
                {
                    row.IsSelected = true;
                    DataGridCell Cell = Dg.GetCell(0, 0, ItemsGrid);
                    Cell.IsSelected = true;
                    Cell.Focus();
                }

            }


        }

        /// <summary>
        /// Column 13 takes the row lock. The first edit there records its row, and a later
        /// column-13 edit on a different row is cancelled while the lock is held. For example,
        /// after editing row 2's column 13, beginning column 13 on row 5 is refused. Beginning an
        /// edit in any other column releases the lock.
        /// </summary>
        private void ItemsGrid_BeginningEdit_1(object sender, DataGridBeginningEditEventArgs e)
        {
            int iCol = Dg.FindColIndex(e.Column);
            Dg.FindRowIndex(e.Row);

            if (iCol == 13)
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
            else
            {
                IsEditingRow = false;
            }
        }


        /// <summary>
        /// While the lock is held, a commit is cancelled so the row stays in edit mode. A cancel
        /// releases the lock.
        /// </summary>
        private void ItemsGrid_RowEditEnding_1(object sender, DataGridRowEditEndingEventArgs e)
        {
            int iRow = Dg.FindRowIndex(e.Row);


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
        /// Returns the table from PurchaseWindowItemList. The new DataTable created first is
        /// replaced by it.
        /// </summary>
        private DataTable ItemList()
        {
            DataTable dtbl = new DataTable();
            dtbl = GetData.PurchaseWindowItemList();
            return dtbl;
        }
       
        
        /// <summary>
        /// Works out the focused column and records it in ItemGridCurCol. Up releases the row lock.
        /// Any non-arrow key begins an edit unless the column is 13. Return does nothing.
        /// </summary>
        private void KeyPressItemDetDataGrid(object sender, KeyEventArgs e)
        {
            string text;
            text = "";
            int Col;
            int Row;
            Col = 0;
            Row = 0;
            DataGridCell Cell;
            // This expects at least one selected cell; with an empty selection the index throws.
            Cell = Dg.GetCell(this.ItemsGrid.SelectedCells[0]);
            Col = Dg.GetFocusCell(sender, e);
            ItemGridCurCol = Col;
            Row = Dg.GetRowIndex(Cell);
            Cell = Dg.GetCell(Row, Col, this.ItemsGrid);
            if (Cell.Content is System.Windows.Controls.TextBox) text = ((TextBox)Cell.Content).Text;
            if (e.Key == Key.Return)
            {


            }
            else if (e.Key == Key.Up)
            {
                IsEditingRow = false;
            }
            else if ((e.Key != Key.Down) && (Col != 13) && (e.Key != Key.Left) && (e.Key != Key.Right) && (e.Key != Key.Up))
            {

                this.ItemsGrid.BeginEdit();

            }
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }


        /// <summary>
        /// Last column index seen by KeyPressItemDetDataGrid.
        /// </summary>
        private int ItemGridCurCol;

        DataGridRow _currentEditingRow = null;


        /// <summary>
        /// The row edit is committed first so bound values reach the SalesMaster before the dialog
        /// reads them. Only a non-empty result replaces the bill's items and recomputes totals, so
        /// an empty result keeps the old items. The lock is set afterwards without changing
        /// _currentEditingRow.
        /// </summary>
        private void ItemListButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ObservableCollection<SalesItemsViewModel> ItemsSale = new ObservableCollection<SalesItemsViewModel>();

            SalesMaster stmp = (SalesMaster)ItemsGrid.SelectedItem;
            if (stmp == null) return;
            ItemsGrid.CommitEdit(DataGridEditingUnit.Row, true);
            ItemsSale = DlgOrderItems.ShowHandlerDialog(stmp.LedgerInfo.LedgerName, stmp.SalesItems, stmp.BillDate, stmp.LedgerInfo);
            if (ItemsSale.Count > 0)
            {
                stmp.SalesItems = ItemsSale;
                stmp.AccountTotalsCalc();
            }
            IsEditingRow = true;
        }



        private void LedgerListButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {

        }



        /// <summary>
        /// Saves only the selected bill, and only if it is unsaved. The message depends on Save
        /// returning true. Printing instead depends on SalesId having become nonzero.
        /// </summary>
        private void SaveButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SalesMaster stmp = (SalesMaster)ItemsGrid.SelectedItem;
            if (stmp == null) return;
            if (stmp.SalesId == 0)
            {
                if (stmp.Save() == true)
                    MessageBox.Show("Bill has been Saved");
                if (stmp.SalesId != 0)
                    if (chkPrint.IsChecked == true)
                    {
                        if (HorizonMainClass.CompanyConfig.WINDOWSPRINT == true)
                        {
                            WindowsPrint WinPrint = new WindowsPrint();
                            WinPrint.PrintSalesBill(stmp.SalesId, "", 0);
                        }
                        else
                        {
                            PrintClass FormPrint = new PrintClass();
                            FormPrint.PrintBill(stmp.SalesId);
                        }
                    }
            }
            else
            {
                MessageBox.Show("Bill already Saved");
            }
            

        }


        private void cmbDelManList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
         
        }

        /// <summary>
        /// Loads orders into the current SalesOrderDat. A later refresh discards them.
        /// </summary>
        private void cmdLoad_Click(object sender, RoutedEventArgs e)
        {
            SalesOrderDat.LoadOrders();
        }

       

        /// <summary>
        /// On Return, recomputes totals for the selected bill.
        /// </summary>
        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            SalesMaster stmp = (SalesMaster)ItemsGrid.SelectedItem;
            if (e.Key == Key.Return)
            {
                stmp.AccountTotalsCalc();
               
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Shows the credit dialog only when the selected bill has a nonzero LedgerId, passing its
        /// ledger info and transaction history.
        /// </summary>
        private void CreditHistory_Click_1(object sender, RoutedEventArgs e)
        {
            SalesMaster stmp = (SalesMaster)ItemsGrid.SelectedItem;
            if (stmp == null) return;
            if (stmp.LedgerId != 0)
            {
                DlgCreditCntrl.ShowHandlerDialog("Credit Information", stmp.LedgerInfo, TransactionHistory(stmp.LedgerId));
            }
        }

        /// <summary>
        /// Returns GetData's transaction table for the ledger. The empty table is replaced by it.
        /// </summary>
        private DataTable TransactionHistory(int LedgerId)
        {
            DataTable HistTbl = new DataTable();
            HistTbl = GetData.TransactionHistory(LedgerId);
            return HistTbl;
        }

   
    }

   
}
