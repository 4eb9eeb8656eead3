/*
 * Shows a set of accounting reports, one per tab, each in its own DataGrid, for a date range
 * picked in two DatePickers. The tab selection, the refresh button, the export button and the
 * print button all re-query the report for the current tab through FetchData and bind the
 * resulting DataTable's DefaultView to that tab's grid. The summarise checkbox switches the day
 * book, ledger statement and trial balance tabs to their summary queries. Export then sends the
 * same table to an Excel workbook, and print sends it to a report template, but printing is only
 * wired for the first two tabs.
 */
using System;
using System.Data;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmFinancialRpt.xaml
    /// </summary>
    public partial class frmFinancialRpt
    {

        /// <summary>
        /// Shared helpers created once per window: control defaults, report queries, Excel output
        /// and general utilities such as error logging and recordset conversion.
        /// </summary>
        WindowControlFlow WinCntrl = new WindowControlFlow();
        FetchData GetData = new FetchData();
        ExcelHelper Exc = new ExcelHelper();
        HUtil Util = new HUtil();

        /// <summary>
        /// Access level handed in by the caller; it is empty until the constructor assigns it,
        /// including while ReFreshScreen runs.
        /// </summary>
        String UserAccessLevel = "";

        public frmFinancialRpt(String UserAccessLevel)
        {
            InitializeComponent();
            // Runs before UserAccessLevel is assigned, so any defaults it applies cannot depend on
            // the caller's access level.
            ReFreshScreen();
            this.UserAccessLevel = UserAccessLevel;
        }

        private void TabControl_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event, so selection changes in child selectors inside
            // the tabs bubble up to this handler; only a change raised by the tab control itself
            // should trigger a reload.
            if (!ReferenceEquals(e.OriginalSource, sender))
                return;

            // A null SelectedDate becomes DateTime.MinValue through Convert.ToDateTime. In the
            // custom pattern, the / is replaced by the current culture's date separator, so 15
            // March 2024 gives "03/15/2024" under an invariant or US culture.
            String FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            String ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            DataTable dt = new DataTable();

            // Tab index selects the report: 0 day book, 1 cash book, 2 ledger statement, 3 trial
            // balance, 4 profit and loss, 5 balance sheet, 6 monthly P/L comparison, 7 its
            // summary. Any other index, such as -1, leaves every grid unchanged.
            if (RptTab.SelectedIndex == 0)
            {
                // IsChecked is a nullable bool, so an indeterminate (null) checkbox counts as
                // unchecked and the detailed query runs.
                if (!(chkSummarise.IsChecked == true))
                {
                    dt = GetData.GetRptDayBook(FromDate, ToDate);
                }
                else
                {
                    dt = GetData.GetRptDayBookSum(FromDate, ToDate);
                }

                DgDayBook.ItemsSource = dt.DefaultView;
            }

            if (RptTab.SelectedIndex == 1)
            {
                dt = GetData.GetRptCashBook(FromDate, ToDate);
                DgCashBook.ItemsSource = dt.DefaultView;
            }

            if (RptTab.SelectedIndex == 2)
            {
                if (!(chkSummarise.IsChecked == true))
                {
                    dt = GetData.GetRptConsolidatedLedgerStatement(FromDate, ToDate);
                }
                else
                {
                    dt = GetData.GetRptGetLedgerTransSum(FromDate, ToDate);
                }

                DgLedgerStat.ItemsSource = dt.DefaultView;
            }

            if (RptTab.SelectedIndex == 3)
            {
                if (!(chkSummarise.IsChecked == true))
                {
                    // The trial balance is queried as at the end date only; FromDate is ignored
                    // for this tab.
                    dt = GetData.GetRptGetTrial(ToDate);
                }
                else
                {
                    dt = GetData.GetRptGetTrialSummary(ToDate);
                }

                DgTrial.ItemsSource = dt.DefaultView;
            }

            if (RptTab.SelectedIndex == 4)
            {
                // Profit and loss and the balance sheet share one query; the "P" and "B" arguments
                // pick which statement comes back.
                dt = GetData.GetRptGetBalanceSheet(FromDate, ToDate, "P");
                DgPL.ItemsSource = dt.DefaultView;
            }

            if (RptTab.SelectedIndex == 5)
            {
                dt = GetData.GetRptGetBalanceSheet(FromDate, ToDate, "B");
                DgBS.ItemsSource = dt.DefaultView;
            }

            if (RptTab.SelectedIndex == 6)
            {
                dt = GetData.GetRptGetPLMonthWiseComparison(FromDate, ToDate, "P");
                DgMonthlyPL.ItemsSource = dt.DefaultView;
            }

            if (RptTab.SelectedIndex == 7)
            {
                dt = GetData.GetRptGetPLMonthWiseComparisonSummary(FromDate, ToDate, "P");
                DgMonthlyPLSum.ItemsSource = dt.DefaultView;
            }
        }

        /// <summary>
        /// Repeats the tab-selection logic so the current tab is re-queried after the dates or the
        /// summarise checkbox have changed.
        /// </summary>
        private void cmdClsRefresh_Click_1(object sender, RoutedEventArgs e)
        {
            String FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            String ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            DataTable dt = new DataTable();

            if (RptTab.SelectedIndex == 0)
            {
                if (!(chkSummarise.IsChecked == true))
                {
                    dt = GetData.GetRptDayBook(FromDate, ToDate);
                }
                else
                {
                    dt = GetData.GetRptDayBookSum(FromDate, ToDate);
                }

                DgDayBook.ItemsSource = dt.DefaultView;
            }

            if (RptTab.SelectedIndex == 1)
            {
                dt = GetData.GetRptCashBook(FromDate, ToDate);
                DgCashBook.ItemsSource = dt.DefaultView;
            }

            if (RptTab.SelectedIndex == 2)
            {
                if (!(chkSummarise.IsChecked == true))
                {
                    dt = GetData.GetRptConsolidatedLedgerStatement(FromDate, ToDate);
                }
                else
                {
                    dt = GetData.GetRptGetLedgerTransSum(FromDate, ToDate);
                }

                DgLedgerStat.ItemsSource = dt.DefaultView;
            }

            if (RptTab.SelectedIndex == 3)
            {
                if (!(chkSummarise.IsChecked == true))
                {
                    dt = GetData.GetRptGetTrial(ToDate);
                }
                else
                {
                    dt = GetData.GetRptGetTrialSummary(ToDate);
                }
                DgTrial.ItemsSource = dt.DefaultView;
            }

            if (RptTab.SelectedIndex == 4)
            {
                dt = GetData.GetRptGetBalanceSheet(FromDate, ToDate, "P");
                DgPL.ItemsSource = dt.DefaultView;
            }

            if (RptTab.SelectedIndex == 5)
            {
                dt = GetData.GetRptGetBalanceSheet(FromDate, ToDate, "B");
                DgBS.ItemsSource = dt.DefaultView;
            }

            if (RptTab.SelectedIndex == 6)
            {
                dt = GetData.GetRptGetPLMonthWiseComparison(FromDate, ToDate, "P");
                DgMonthlyPL.ItemsSource = dt.DefaultView;
            }

            if (RptTab.SelectedIndex == 7)
            {
                dt = GetData.GetRptGetPLMonthWiseComparisonSummary(FromDate, ToDate, "P");
                DgMonthlyPLSum.ItemsSource = dt.DefaultView;
            }

            
        }

        /// <summary>
        /// Re-queries the current tab exactly as a refresh does, rebinds its grid, and then exports
        /// the same table to Excel with a title and a period heading.
        /// </summary>
        private void cmdClsExport_Click_1(object sender, RoutedEventArgs e)
        {
            String FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            String ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            String ReportPeriod = String.Empty;
            String ReportName = String.Empty;
            
            // The period heading uses day-first order, while the query strings above use
            // month-first. For 1 to 31 March 2024 this gives "From : 01/03/2024 To : 31/03/2024",
            // with the query receiving "03/01/2024" and "03/31/2024".
            ReportPeriod = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") + " To : " +
             Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");

            DataTable dt = new DataTable();

            // Uses else-if, unlike the other handlers, so only the first matching branch sets dt
            // and ReportName. An index outside 0 to 7 still reaches the export with an empty table
            // and an empty name.
            if (RptTab.SelectedIndex == 0)
            {
                if (!(chkSummarise.IsChecked == true))
                {
                    dt = GetData.GetRptDayBook(FromDate, ToDate);
                }
                else
                {
                    dt = GetData.GetRptDayBookSum(FromDate, ToDate);
                }
                // The day book title is the same whether or not the summarise checkbox is ticked.
                ReportName = "Daybook Summary";
                DgDayBook.ItemsSource = dt.DefaultView;
            }      
            else if (RptTab.SelectedIndex == 1)
            {
                dt = GetData.GetRptCashBook(FromDate, ToDate);
                ReportName = "Cash Book";
                DgCashBook.ItemsSource = dt.DefaultView;
            }
            else if (RptTab.SelectedIndex == 2)
            {
                if (!(chkSummarise.IsChecked == true))
                {
                    dt = GetData.GetRptConsolidatedLedgerStatement(FromDate, ToDate);
                }
                else
                {
                    dt = GetData.GetRptGetLedgerTransSum(FromDate, ToDate);
                }
                ReportName = "Ledger Statement";
                DgLedgerStat.ItemsSource = dt.DefaultView;
            }
            else if (RptTab.SelectedIndex == 3)
            {
                if (!(chkSummarise.IsChecked == true))
                {
                    dt = GetData.GetRptGetTrial(ToDate);
                }
                else
                {
                    dt = GetData.GetRptGetTrialSummary(ToDate);
                }

                ReportName = "Trial Balance";
                DgTrial.ItemsSource = dt.DefaultView;
            }
            else if (RptTab.SelectedIndex == 4)
            {
                dt = GetData.GetRptGetBalanceSheet(FromDate, ToDate, "P");
                ReportName = "Profit And Loss";
                DgPL.ItemsSource = dt.DefaultView;
            }
            else if (RptTab.SelectedIndex == 5)
            {
                dt = GetData.GetRptGetBalanceSheet(FromDate, ToDate, "B");
                ReportName = "Balance Sheet";
                DgBS.ItemsSource = dt.DefaultView;
            }
            else if (RptTab.SelectedIndex == 6)
            {
                dt = GetData.GetRptGetPLMonthWiseComparison(FromDate, ToDate, "P");
                ReportName = "P/L Monthly Comparison";
                DgMonthlyPL.ItemsSource = dt.DefaultView;
            }
            else if (RptTab.SelectedIndex == 7)
            {
                dt = GetData.GetRptGetPLMonthWiseComparisonSummary(FromDate, ToDate, "P");
                ReportName = "P/L Monthly Comparison Summary";
                DgMonthlyPLSum.ItemsSource = dt.DefaultView;
            }

            // The DataTable is turned into a recordset first, because the Excel helper consumes
            // that form. The file is written as Book1.xls under the application path.
            Exc.RecordSetToExcel(Util.ConvertToRecordset(dt),
                 HorizonMainClass.SftInfo.AppPath, "Book1.xls", ReportName, ReportPeriod, true, true);
        }

        /// <summary>
        /// Resets every control under MainGrid to its defaults and sets both date pickers to today,
        /// which gives a one-day range until the user changes it.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                //Loop Through Controls on Grid
                GetChildControlsList ChildControls = new GetChildControlsList();
                // Collects the controls below MainGrid through the helper, passing 5 as its second
                // argument. Each returned control is handed to ApplyDefaults in turn.
                var ControlsList = ChildControls.GetChildren(MainGrid, 5);

                foreach (var Control in ControlsList)
                {
                    WinCntrl.ApplyDefaults(Control);
                }


                // DisplayDate moves the calendar view to today, and SelectedDate sets the value
                // that the report handlers read.
                DtpSrchFrom.DisplayDate = DateTime.Now;
                DtpSrchFrom.SelectedDate = DateTime.Now;

                DtpSrchTo.DisplayDate = DateTime.Now;
                DtpSrchTo.SelectedDate = DateTime.Now;

            }
            catch (Exception ex)
            {
                // Any failure is logged with the class name and method name instead of being
                // rethrown, so the constructor still finishes and UserAccessLevel is still
                // assigned.
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Prints only the day book (tab 0) and cash book (tab 1); for any other tab nothing is
        /// queried or printed. The ifs are independent, but at most one branch can match the single
        /// selected index.
        /// </summary>
        private void cmdClsPrint_Click_1(object sender, RoutedEventArgs e)
        {
           
            String FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            String ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            DataTable dt = new DataTable();

            if (RptTab.SelectedIndex == 0)
            {
                if (!(chkSummarise.IsChecked == true))
                {
                    dt = GetData.GetRptDayBook(FromDate, ToDate);
                }
                else
                {
                    dt = GetData.GetRptDayBookSum(FromDate, ToDate);
                }

                // The grid is rebound before printing so the screen shows the same rows that are
                // sent to the printer.
                DgDayBook.ItemsSource = dt.DefaultView;

                String ReportTitle = "Daybook";
                String ReportTmpl = "RptDaybook";

                WindowsPrint Prnt = new WindowsPrint();
                DataStructs.ReportProperties RptProp = new DataStructs.ReportProperties();
                // The print properties take the picked dates as DateTime values rather than
                // formatted strings; a null selection becomes DateTime.MinValue here as well.
                RptProp.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
                RptProp.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
                RptProp.ReportName = ReportTitle;
                // Template names such as RptDaybook select the layout that WindowsPrint uses,
                // while ReportName is the title shown on it.
                RptProp.ReportTemplateName = ReportTmpl;

                Prnt.PrintReport(dt, RptProp, 0);
            }

            if (RptTab.SelectedIndex == 1)
            {
                dt = GetData.GetRptCashBook(FromDate, ToDate);
                DgCashBook.ItemsSource = dt.DefaultView;

                String ReportTitle = "Cash Book";
                String ReportTmpl = "RptCashBook";

                WindowsPrint Prnt = new WindowsPrint();
                DataStructs.ReportProperties RptProp = new DataStructs.ReportProperties();
                RptProp.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
                RptProp.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
                RptProp.ReportName = ReportTitle;
                RptProp.ReportTemplateName = ReportTmpl;

                Prnt.PrintReport(dt, RptProp, 0);
            }
        }
    }
}
