/*
 * Loads the entries of one ledger for a date range, lets rows be marked verified through
 * IsVerified, shows debit, credit and closing totals for all rows and for verified rows, and saves
 * the verified ones. The ledger is picked in a lookup grid opened from grid-bound text boxes.
 * Enter in that grid fetches the rows into AccTotals, which backs LedgerDisplayGrid. Calc and
 * GetDet both read AccTotals, so they see only what the grid has committed into that table. Saving
 * requires UserAccessLevel to grant the Save button's caption, and the screen is reset afterwards.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmLedgerReconciliation.xaml
    /// </summary>
    public partial class frmLedgerReconciliation
    {
        WindowControlFlow WinCntrl = new WindowControlFlow();
        FetchData GetData = new FetchData();
        ExcelHelper Exc = new ExcelHelper();
        SaveData Save = new SaveData();
        DataGridHelper Dg = new DataGridHelper();
        HUtil Util = new HUtil();
        DataTable ComboData = new DataTable();
        DataTable ComboPlistData = new DataTable();
        /// <summary>
        /// Lookup rows behind DisplayGrid. They are reloaded each time a grid-bound text box gets
        /// focus and filtered as keys are typed.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Reconciliation rows for the chosen ledger and dates. Each Enter in the lookup grid
        /// replaces this table and ReFreshScreen empties it. Calc, GetDet and the last-row check in
        /// the ledger grid's key handler all read it.
        /// </summary>
        DataTable AccTotals = new DataTable();
        private string UserAccessLevel = "";
        /// <summary>
        /// UserAccessLevel is stored after the first refresh, and cmdSave_Click_1 is its only
        /// reader.
        /// </summary>
        public frmLedgerReconciliation(string UserAccessLevel)
        {
            InitializeComponent();
            ReFreshScreen();
            this.UserAccessLevel=UserAccessLevel;
        }

        /// <summary>
        /// Both pickers start at today, and ReFreshScreen then applies control defaults and sets
        /// today again.
        /// </summary>
        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            DtpEntryDate.DisplayDate = System.DateTime.Now;
            DtpEntryDate.SelectedDate = System.DateTime.Now;

            DtpToDate.DisplayDate = System.DateTime.Now;
            DtpToDate.SelectedDate = System.DateTime.Now;

            ReFreshScreen();
        }

        /// <summary>
        /// Applies defaults to the child controls under MainGrid, resets both dates to today and
        /// empties AccTotals, so the ledger grid shows no rows. Any exception is passed to
        /// ErrLogger with the class and method name rather than thrown.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList GetChildCntrl = new GetChildControlsList();
                foreach (object curctrl in GetChildCntrl.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(curctrl);
                }

                DtpToDate.DisplayDate = System.DateTime.Now;
                DtpToDate.SelectedDate = System.DateTime.Now;

                DtpEntryDate.DisplayDate = System.DateTime.Now;
                DtpEntryDate.SelectedDate = System.DateTime.Now;

                // Clear drops the rows but keeps the columns of the last fetch.
                AccTotals.Clear();

                LedgerDisplayGrid.ItemsSource=AccTotals.DefaultView;


            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }
		
		/// <summary>
		/// For a grid-bound HTextBox, reloads the lookup list named by its GridDataName with every
		/// numeric filter at 0. It binds the list to DisplayGrid and filters it by the box's text.
		/// Other text boxes only get their text selected.
		/// </summary>
		private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;
                    HTextBox SelText = (HTextBox)sender;
                    SelText.IsEmpty = false;
                    SelText.SelectAll();
                    if (SelText.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = SelText.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(SelText.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(SelText, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Enter, Backspace and Down go to the shared flow handlers, and any other key on a
        /// grid-bound box re-filters the lookup list.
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
                    HTextBox SelText = (HTextBox)sender;
                    if (SelText.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(SelText, DisplayGrid, DispGridData, "");
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }
		
        /// <summary>
        /// Enter in the lookup grid fetches the reconciliation rows for the chosen record between
        /// the two picked dates, which are sent as MM/dd/yyyy strings. Backspace returns focus to
        /// the text box that opened the grid.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {            
            // These conversions run before the try block, and a null SelectedDate converts to
            // DateTime.MinValue.
            string FromDt = System.Convert.ToDateTime(DtpEntryDate.SelectedDate).ToString("MM/dd/yyyy");
            string ToDt = System.Convert.ToDateTime(DtpToDate.SelectedDate).ToString("MM/dd/yyyy");

            try
            {
                HTextBox SelTextBox = WinCntrl.GetSourceTextbox(MainGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    AccTotals.Clear();
                    int recordCode = 0;
                    e.Handled = true;

                    // The returned record code goes straight to GetLedgerReconciliation as its
                    // third argument.
                    recordCode = WinCntrl.DataGridEnterKeyFlowHandler(SelTextBox, DisplayGrid);

                    AccTotals = GetData.GetLedgerReconciliation(FromDt, ToDt, recordCode);

                    LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;

                    // The balance boxes are recalculated only when the fetch returned rows.
                    if (AccTotals.Rows.Count > 0)
                    {
                        LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                        Calc();
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    SelTextBox.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        private void cmdStkLedgerExport_Click_1(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        /// <summary>
        /// The button caption is the right name checked against UserAccessLevel, and GetDet passes
        /// only rows with IsVerified true. ReFreshScreen runs whether the save ran, was refused or
        /// threw, so the loaded rows are cleared.
        /// </summary>
        private void cmdSave_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                string sButtonName = "";
                sButtonName = cmdSave.Content.ToString();
                if (Util.ValidateRights(UserAccessLevel, sButtonName.ToString()) == true)
                {
                    Save.SaveLedgerWiseReconciliation(GetDet());
                }
                else
                {
                    System.Windows.MessageBox.Show("Insufficient Rights");
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }

            ReFreshScreen();
        }

        /// <summary>
        /// Only Enter or Space in column index 6 recomputes the totals. Enter on the last row also
        /// moves focus to Save so the batch can be stored. The recompute waits until the grid has
        /// handled the key, and commits the row first, as the table counts a tick only then.
        /// </summary>
        private void LedgerDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            int iColmnIndex = 0;
            int TotalRows = 0;
            int RowIndex = 0;

            // An empty selection ends the handler here, before SelectedCells[0] is read.
            if (LedgerDisplayGrid.SelectedCells.Count == 0)
            {
                return;
            }

            DataGridCell cellInfo = Dg.GetCell(LedgerDisplayGrid.SelectedCells[0]);
            // The column index comes from the focused cell in the key event, and the row index
            // comes from the first selected cell.
            iColmnIndex = Dg.GetFocusCell(sender, e);

            RowIndex = Dg.GetRowIndex(cellInfo);

            TotalRows = AccTotals.Rows.Count;

            if (e.Key == Key.Return)
            {
                if (iColmnIndex == 6)
                {
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => { LedgerDisplayGrid.CommitEdit(DataGridEditingUnit.Row, true); Calc(); }));

                    LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;

                    // With 5 rows, RowIndex 4 equals TotalRows - 1. The key is then marked
                    // handled, so the grid keeps its row and focus moves to Save.
                    if (RowIndex == TotalRows - 1)
                    {
                        e.Handled = true;
                        cmdSave.Focus();
                        return;
                    }
                }
            }
            else if (e.Key == Key.Space)
            {
                if (iColmnIndex == 6)
                {
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => { LedgerDisplayGrid.CommitEdit(DataGridEditingUnit.Row, true); Calc(); }));
                }
            }
        }
        
        /// <summary>
        /// Sums DebitAmount and CreditAmount over every row and over rows with IsVerified=1,
        /// rounding each sum to 2 places. It then writes the four totals and both closings, each
        /// closing being debit minus credit. For example, a verified row with 100 debit and an
        /// unverified row with 40 credit give a ledger closing of 60 and a verified closing of 100.
        /// </summary>
        private void Calc()
        {
            double DrTotal = 0;
            double CrTotal = 0;

            double VerDrTotal = 0;
            double VerCrTotal = 0;

            if (AccTotals.Select().Count() > 0)
            {                
                DrTotal = Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(DebitAmount)", "").ToString()), 2);
                CrTotal = Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(CreditAmount)", "").ToString()), 2);
                
                if (AccTotals.Select("IsVerified=1").Count() > 0)
                {                    
                    VerDrTotal = Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(DebitAmount)", "IsVerified=1").ToString()), 2);
                    VerCrTotal = Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(CreditAmount)", "IsVerified=1").ToString()), 2);
                }
            }

            txtLedgCreditBal.Text = CrTotal.ToString();
            txtLedgDebitBal.Text = DrTotal.ToString();

            txtVerCreditBal.Text = VerCrTotal.ToString();
            txtVerDebitBal.Text = VerDrTotal.ToString();
    
            txtLedgerClosing.Text = Convert.ToString(DrTotal - CrTotal);
            txtVerifiedClosing.Text = Convert.ToString(VerDrTotal - VerCrTotal);
        }

        /// <summary>
        /// Projects each verified row to TranId, TranCode, LedgerId and the reconcile date as
        /// MM/dd/yyyy text for SaveLedgerWiseReconciliation. Field&lt;bool&gt; and Field&lt;int&gt;
        /// throw on null, so IsVerified must be set in every row and the integer columns in every
        /// verified row.
        /// </summary>
        private DataTable GetDet()
        {
            var data = from DataRow row in AccTotals.AsEnumerable()
                       where row.Field<bool>("IsVerified") == true
                       select new
                       {
                           TranId = row.Field<int>("TranId"),
                           TranCode = row.Field<int>("TranCode"),
                           LedgerId = row.Field<int>("LedgerId"),
                           ReconcieDate = Convert.ToDateTime(row.Field<DateTime>("ReconcileDate")).ToString("MM/dd/yyyy"),
                       };

            return Util.ToDataTable(data.ToList());
        }
    }
}
