/*
 * Shows a ledger's statement for a date range in DgStkLedger, and exports it to an Excel workbook
 * or prints it. The ledger is chosen in a lookup grid opened from grid-bound text boxes. Enter
 * there stores LedgerId and LedgerName, which the refresh, export and print buttons reuse with the
 * current dates. AreaId and RouteId feed the lookup query and are reset to 0 by ReFreshScreen, the
 * filter option and the filter combo.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmLedgerStatementRpt.xaml
    /// </summary>
    public partial class frmLedgerStatementRpt
    {
        WindowControlFlow WinCntrl = new WindowControlFlow();
        FetchData GetData = new FetchData();
        ExcelHelper Exc = new ExcelHelper();
        HUtil Util = new HUtil();
        DataTable ComboData = new DataTable();
        DataTable DispGridData = new DataTable();

        /// <summary>
        /// LedgerId and LedgerName survive ReFreshScreen. Before any pick, LedgerId is 0 and
        /// LedgerName is empty.
        /// </summary>
        int LedgerId;
        /// <summary>
        /// Both are passed to the lookup query, and every assignment here sets them to 0.
        /// </summary>
        int AreaId;
        int RouteId;
        string LedgerName = string.Empty;
        private string UserAccessLevel = "";

        public frmLedgerStatementRpt(string UserAccessLevel)
        {
            InitializeComponent();
            ReFreshScreen();
            this.UserAccessLevel=UserAccessLevel;            
        }
        
        /// <summary>
        /// Applies control defaults under MainGrid, sets both dates to today, zeroes the area and
        /// route filters and empties ComboData. The statement grid and the chosen ledger are left
        /// as they are.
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

                DtpSrchFrom.DisplayDate = System.DateTime.Now;
                DtpSrchFrom.SelectedDate = System.DateTime.Now;

                DtpSrchTo.DisplayDate = System.DateTime.Now;
                DtpSrchTo.SelectedDate = System.DateTime.Now;

                AreaId = 0;
                RouteId = 0;

                ComboData.Clear();

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }
        private void optFilter_Checked_1(object sender, RoutedEventArgs e)
        {
            AreaId = 0;
            RouteId = 0;
        }

        private void cmbFilterList_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            AreaId = 0;
            RouteId = 0;
        }

        /// <summary>
        /// Queries with the stored LedgerId, so the result follows the last pick in the lookup grid
        /// rather than the text in any box.
        /// </summary>
        private void cmdStkLedgerRefresh_Click_1(object sender, RoutedEventArgs e)
        {
            string FromDt = System.Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string ToDt = System.Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            DataTable LedgerTable = new DataTable();
            LedgerTable = GetData.GetRptLedgerStatement(FromDt, ToDt, LedgerId);
            
            DgStkLedger.ItemsSource = LedgerTable.DefaultView;
        }

        /// <summary>
        /// Query dates are sent as MM/dd/yyyy while the header line uses dd/MM/yyyy, so the fifth
        /// of March goes out as 03/05 and is shown as 05/03. The table is converted to a recordset
        /// and written as Book1.xls under the application path, then shown in the grid as well.
        /// </summary>
        private void cmdStkLedgerExport_Click_1(object sender, RoutedEventArgs e)
        {
            string FromDt = System.Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string ToDt = System.Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            DataTable LedgerTable = new DataTable();
            
            string sRptPrms = string.Empty;
            string ReportHeader = "Ledger Statement For : " + LedgerName;

            sRptPrms = "From : " + System.Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") + " To : " + System.Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");

            LedgerTable = GetData.GetRptLedgerStatement(FromDt, ToDt, LedgerId);
            Exc.RecordSetToExcel(Util.ConvertToRecordset(LedgerTable), HorizonMainClass.SftInfo.AppPath, "Book1.xls", ReportHeader,sRptPrms, true, true);
            DgStkLedger.ItemsSource = LedgerTable.DefaultView;
        }

        /// <summary>
        /// For a grid-bound HTextBox, reloads the lookup list named by GridDataName with the
        /// current AreaId and RouteId as filters. It binds the list to DisplayGrid and filters it
        /// by the box's text. Other boxes only get their text selected.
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
                        DispGridData = GetData.GetInv_Name_Id_List(SelText.GridDataName, 0, 0, AreaId, RouteId);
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
        /// Enter, Backspace and Down go to the shared flow handlers, and other keys on a grid-bound
        /// box re-filter the lookup list.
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
        /// The source text box is searched under StkLedgerGrid. On Enter, the first column of the
        /// current lookup row becomes LedgerName before the flow handler runs, the returned code
        /// becomes LedgerId, and the statement is fetched at once. If the current item is not a
        /// DataRowView, row is null and the resulting exception is logged.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                DataTable LedgerTable = new DataTable();

                HTextBox SelTextBox = WinCntrl.GetSourceTextbox(StkLedgerGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    DataRowView row = DisplayGrid.CurrentCell.Item as DataRowView;
                    LedgerName = row.Row[0].ToString();
                    lblHeader.Content = "Ledger Statement for :  " + LedgerName;
                    int recordCode = 0;
                    e.Handled = true;
                    recordCode = WinCntrl.DataGridEnterKeyFlowHandler(SelTextBox, DisplayGrid);
                    LedgerId = recordCode;
                    string FromDt = System.Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                    string ToDt = System.Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
                    LedgerTable = GetData.GetRptLedgerStatement(FromDt, ToDt, LedgerId);
                    DgStkLedger.ItemsSource = LedgerTable.DefaultView;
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

        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {

        }
        
        /// <summary>
        /// Refetches so the printout matches the grid. It then passes the table to WindowsPrint
        /// together with report properties naming the RptPartyLedgerStatement template and carrying
        /// LedgerName and both dates.
        /// </summary>
        private void cmdStkLedgerPrint_Click_1(object sender, RoutedEventArgs e)
        {            
            DataTable LedgerTable = new DataTable();
            string FromDt = System.Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string ToDt = System.Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            LedgerTable = GetData.GetRptLedgerStatement(FromDt, ToDt, LedgerId);

            DgStkLedger.ItemsSource = LedgerTable.DefaultView;

            WindowsPrint WinPrnt = new WindowsPrint();
            
            DataStructs.ReportProperties Rp = new DataStructs.ReportProperties();
            Rp.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            Rp.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            Rp.ReportName = "Party Ledger Statement";
            Rp.ReportTemplateName = "RptPartyLedgerStatement";
            Rp.ReportAdditionalInfo = LedgerName;
            
            WinPrnt.PrintReport(LedgerTable, Rp, 0);

        }
    }
}
