/*
 * Builds a daily cash statement. The user picks a date, Generate loads the per-employee cash rows
 * for that date into AccTotals, and Calc adds a computed Difference column and fills the
 * collection total. In the ledger grid, Enter either recalculates or loads the chosen salesman's
 * transactions. Save checks the user's rights, projects AccTotals into a typed table and stores it
 * with the date, and Export writes AccTotals to Excel. Text boxes marked as bound to a data grid
 * share the DisplayGrid lookup through WindowControlFlow, and ReFreshScreen clears the statement
 * after a save.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MahApps.Metro.Controls;
using MahApps.Metro;
using MahApps.Metro.Controls.Dialogs;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmCashStatement.xaml
    /// </summary>
    public partial class frmCashStatement : MetroWindow
    {
        #region declaration
        /// <summary>
        /// Shared by the focus and key handlers, which pass it the lookup grid and its rows.
        /// </summary>
        WindowControlFlow WinCntrl = new WindowControlFlow();

        FetchData GetData = new FetchData();

        ExcelHelper Exc = new ExcelHelper();

        SaveData Save = new SaveData();

        DataGridHelper Dg = new DataGridHelper();
        HUtil Util = new HUtil();

        DataTable ComboData = new DataTable();
        DataTable ComboPlistData = new DataTable();
        /// <summary>
        /// Holds the rows shown in DisplayGrid; it is cleared each time a text box takes focus.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Holds the statement rows. Generate replaces it, Calc adds the Difference expression to
        /// it, and ReFreshScreen and Enter in the lookup grid clear it.
        /// </summary>
        DataTable AccTotals = new DataTable();
        HDataGrid DisplayGrid = new HDataGrid();

        /// <summary>
        /// Checked against the Save button's caption in cmdSave_Click_1.
        /// </summary>
        string UserAccessLevel = "";
        #endregion

        #region Constructor
        public frmCashStatement(string UserAccessLevel)
        {
            InitializeComponent();
            // ReFreshScreen does not read UserAccessLevel, so running it before the assignment has
            // no effect on the rights check.
            ReFreshScreen();

            this.UserAccessLevel = UserAccessLevel;
        }
        #endregion

        #region General routines 

        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList ctrlList = new GetChildControlsList();
                // Each control that GetChildControlsList returns for MainGrid gets its default
                // value from WinCntrl.
                foreach (object obj in ctrlList.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(obj);
                }
                DtpEntryDate.DisplayDate = DateTime.Now;
                DtpEntryDate.SelectedDate = DateTime.Now;
                // Clears and rebinds the statement, so the ledger grid shows no rows until the
                // next Generate.
                AccTotals.Clear();
                LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
               
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString()
                    + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    // The lookup grid's row count is reset on every text box focus, before any new
                    // rows are loaded.
                    DisplayGrid.GridRowCount = 0;

                    HTextBox txt = (HTextBox)sender;
                    txt.IsEmpty = false;
                    txt.SelectAll();

                    // Only a bound text box fills the lookup. GridDataName sets which data
                    // DisplayGrid holds, and FilterDTableData fills it using the box's current
                    // text.
                    if (txt.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = txt.GridDataName;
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
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString()
                    + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                // Return, Back and Down go to the matching flow handler in WinCntrl. Any other key
                // in a bound text box filters the lookup rows again by the text typed so far.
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
                    if (txt.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(txt, DisplayGrid, DispGridData, "");
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString()
                    + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                // Finds the text box that opened the lookup by the GridContentName set in
                // GotFocusHandler.
                HTextBox txt = (HTextBox)WinCntrl.GetSourceTextbox(MainGrid, DisplayGrid.GridContentName);

                if (e.Key == Key.Return)
                {
                    AccTotals.Clear();
                    // Marking the key as handled stops the DataGrid's own Enter handling, so the
                    // flow handler alone passes the chosen row back to the text box.
                    e.Handled = true;
                    WinCntrl.DataGridEnterKeyFlowHandler(txt, DisplayGrid);
                }

                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    // Back ends the lookup and returns focus to its source text box.
                    DisplayGrid.IsEnterKeyPressed = true;
                    txt.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString()
                    + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion

        private void cmdStkLedgerExport_Click_1(object sender, RoutedEventArgs e)
        {
            // This button resets the form through ReFreshScreen.
            ReFreshScreen();
        }

        #region Events

        private void cmdGenStat_Click_1(object sender, RoutedEventArgs e)
        {
            // A null SelectedDate becomes DateTime.MinValue, so the query receives "01/01/0001";
            // the date is always sent month first.
            string EntryDate = Convert.ToDateTime(DtpEntryDate.SelectedDate).ToString("MM/dd/yyyy");

            // AccTotals now refers to the fetched table, so Calc, Save, Export and the grid key
            // handler all work on it.
            AccTotals = GetData.GetGetCashCollectionStat(EntryDate);

            if (AccTotals.Rows.Count > 0)
            {
                Calc();

                LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;

                LedgerDisplayGrid.Focus();
                // Focuses row 0 and selects the cell in column 5, the column whose Enter key runs
                // Calc in LedgerDisplayGrid_PreviewKeyDown_1.
                LedgerDisplayGrid.CurrentCell = new DataGridCellInfo(LedgerDisplayGrid.Items[0], LedgerDisplayGrid.Columns[2]);
                DataGridCell LediCell = Dg.GetCell(0, 5, LedgerDisplayGrid);
                LediCell.IsSelected = true;
                LediCell.Focus();
            }
            else
            {
                LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                // With no rows, the grid is bound to the empty table and the old total is blanked.
                txtCollectionTot.Text = string.Empty;
            }
        }

        private void cmdSave_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                string RightsCheckData = "";
                // The button's caption is the right name that ValidateRights checks for this user
                // level.
                RightsCheckData = cmdSave.Content.ToString();

                if (Util.ValidateRights(UserAccessLevel, RightsCheckData.ToString()) == true)
                {
                    Save.SaveCashStatement(GetDet(), Convert.ToDateTime(DtpEntryDate.SelectedDate));
                }

                else
                {
                    MessageBox.Show("Insufficient Rights");
                }
            }

            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString()
                     + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            // Runs after a save, a refusal or a logged error, so the statement is cleared in every
            // case.
            ReFreshScreen();
        }

        private void cmdExport_Click_1(object sender, RoutedEventArgs e)
        {
            // The statement last generated goes to Book1.xls under the application path, headed
            // by its date.
            Exc.RecordSetToExcel(Util.ConvertToRecordset(AccTotals), HorizonMainClass.SftInfo.AppPath, "Book1.xls", "Cash Statement",
                "Date : " + Convert.ToDateTime(DtpEntryDate.SelectedDate).ToString("dd/MM/yyyy"), true, false);
        }
        #endregion

        private void LedgerDisplayGrid_PreviewKeyDown_1(object sender, System.Windows.Input.KeyEventArgs e)
        {
            int Focuscell = 0;
            int SelectedIndex = 0;
            int EndRow = 0;

            // GetCell needs a selected cell, so key presses with no selection are ignored.
            if (LedgerDisplayGrid.SelectedCells.Count == 0)
            {
                return;
            }
            DataGridCell Cell = Dg.GetCell(LedgerDisplayGrid.SelectedCells[0]);
            Focuscell = Dg.GetFocusCell(sender, e);
            SelectedIndex = Dg.GetRowIndex(Cell);
            EndRow = AccTotals.Rows.Count;
            // Enter in column 5 recalculates. On the last row, for example index 3 when there are
            // 4 rows, it also moves focus to Save. Enter in any other column loads that row's
            // salesman transactions instead.
            if (e.Key == Key.Return)
            {
                if (Focuscell == 5)
                {
                    Calc();
                    LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;

                    if (SelectedIndex == EndRow - 1)
                    {
                        e.Handled = true;
                        cmdSave.Focus();
                    }
                }
                else
                {

                    e.Handled = true;
                    DataRowView row = LedgerDisplayGrid.CurrentCell.Item as DataRowView;
                    if (row != null)
                    {
                        string EntryDate = Convert.ToDateTime(DtpEntryDate.SelectedDate).ToString("MM/dd/yyyy");
                        int SalesManId = 0;
                        // EmployeeId is read as text and parsed, so the column can hold any type
                        // whose text is an integer.
                        SalesManId = Convert.ToInt32(row.Row["EmployeeId"].ToString());
                        DataTable GetTransactions = new DataTable();
                        GetTransactions = GetData.GetSalesManSum(SalesManId, EntryDate);
                        // TransactionSummary shows the chosen employee's totals for the selected
                        // date.
                        TransactionSummary.ItemsSource = GetTransactions.DefaultView;
                    }
                }
            }
        }

        #region Function
        private void Calc()
        {
            // Select("") returns every row, so this runs only when the statement has rows.
            if (AccTotals.Select("").Count() > 0)
            {
                // Difference becomes a computed column. For example, CashSalesAmount 1000,
                // CashReciept 200, Expences 150 and CashBoughtIn 1000 give 1000 + 200 - 150 - 1000
                // = 50.
                AccTotals.Columns["Difference"].Expression = "CashSalesAmount + CashReciept - Expences - CashBoughtIn";

                // Sums CashBoughtIn over all rows and rounds to 2 places; for example, 1200.456
                // and 300 give 1500.46.
                txtCollectionTot.Text = Convert.ToString(Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(CashBoughtIn)", "").ToString()),2));
            }
        }
        
        private DataTable GetDet()
        {
            DataTable DTab = new DataTable();
            // Projects each statement row into an object stamped with the selected date as
            // MM/dd/yyyy. A DBNull in any of these typed columns makes Field throw, and
            // cmdSave_Click_1's catch then logs the error.
            var some = from b in AccTotals.AsEnumerable()
                       select new
                       {
                           Id = b.Field<int>("Id"),                          
                           EntryDate = Convert.ToDateTime(DtpEntryDate.SelectedDate).ToString("MM/dd/yyyy"),
                           EmployeeId = b.Field<int>("EmployeeId"),
                           CashSalesAmount = b.Field<decimal>("CashSalesAmount"),
                           CashReciept = b.Field<decimal>("CashReciept"),
                           Expences = b.Field<decimal>("Expences"),
                           Balance = b.Field<decimal>("Balance"),
                           CashBoughtIn = b.Field<decimal>("CashBoughtIn"),
                           Difference = b.Field<decimal>("Difference")
                       };
            // Util.ToDataTable builds the table handed to SaveCashStatement from the projected
            // list.
            DTab = Util.ToDataTable(some.ToList());
            return DTab;
        }
        #endregion
    }
}
