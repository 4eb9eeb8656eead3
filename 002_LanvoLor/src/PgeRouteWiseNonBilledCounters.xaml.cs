/*
 * Shows the "SumRptRouteWiseNonBilledCounters" summary in DgDisplay, loaded on a background thread
 * started by the constructor, and supports Excel export and printing. LoadData is the only code
 * that runs off the UI thread. It fetches through GetData and then goes through the grid's
 * Dispatcher either to bind the table or to log the error. The click handlers fetch the report
 * again on the UI thread, so a slow query blocks the page while exporting or printing.
 */
using System;
using System.Data;
using System.Threading;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace LanvoLor
{
    public partial class PgeRouteWiseNonBilledCounters : Page
    {
        public delegate void UpdateDgCallback(DataTable _Dt);
        FetchData GetData = new FetchData();
        public PgeRouteWiseNonBilledCounters()
        {
            InitializeComponent();
            LoadDataThread();
        }

        private void LoadData()
        {
            try
            {
                DataTable LocalDt = GetData.GetSumReports("SumRptRouteWiseNonBilledCounters");
                // Invoke runs SetDataSource on the thread that owns the grid and returns only when
                // the binding is done.
                DgDisplay.Dispatcher.Invoke(new UpdateDgCallback(this.SetDataSource), new object[] { LocalDt });
            }
            catch (Exception ex)
            {
                // The logged source is this type's full name, a colon and "LoadData", fixed before
                // BeginInvoke queues the logger.
                string Src = this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name;
                DgDisplay.Dispatcher.BeginInvoke(new Action(() => new HUtil().ErrLogger(ex.Message.ToString(), Src, true)));
            }
        }

        private void SetDataSource(DataTable Dt)
        {
            DgDisplay.ItemsSource = Dt.DefaultView;
        }

        private void LoadDataThread()
        {
            HUtil hu = new HUtil();

            try
            {
                Thread processingThread = new Thread(LoadData);
                processingThread.Start();
            }
            catch (Exception ex)
            {
                // The catch only covers the thread failing to start.
                hu.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        private void cmdExport_Click(object sender, RoutedEventArgs e)
        {
            ExcelHelper ExcelHlpr = new ExcelHelper();
            HUtil hu = new HUtil();

            DataTable LocalDt = GetData.GetSumReports("SumRptRouteWiseNonBilledCounters");
            // The export header is "As On : " with the current date in day/month/year form, using
            // two-digit day and month and a four-digit year.
            string ExportPrmts = "As On : " + Convert.ToDateTime(DateTime.Now).ToString("dd/MM/yyyy");
            ExcelHlpr.RecordSetToExcel(hu.ConvertToRecordset(LocalDt), HorizonMainClass.SftInfo.AppPath, "Book1.xls", "Route Wise Non Billed Counters", ExportPrmts, true);
        }

        private void cmdPrint_Click(object sender, RoutedEventArgs e)
        {
            WindowsPrint winPrint = new WindowsPrint();
            DataStructs.ReportProperties rp = new DataStructs.ReportProperties();
            rp.RptFromDate = Convert.ToDateTime(DateTime.Now);
            rp.RptToDate = Convert.ToDateTime(DateTime.Now);
            rp.ReportName = "Route Wise Non Billed Counters";
            rp.ReportTemplateName = "RptSalesRegister";
            rp.ReportAdditionalInfo = "";

            DataTable LocalDt = GetData.GetSumReports("SumRptRouteWiseNonBilledCounters");
            winPrint.PrintDynamicReport(LocalDt, rp);
        }
    }
}
