/*
 * Loads the "SumRptSalesCategoryWise" summary into the DgDisplay grid on a worker thread and lets
 * the user export it to Excel or print it. The constructor starts the thread through
 * LoadDataThread. LoadData fetches the table and then uses the grid's Dispatcher to bind the
 * result or to log the error on the UI thread. Export and print fetch the report again on the UI
 * thread instead of reading the grid.
 */
using System;
using System.Data;
using System.Threading;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace LanvoLor
{
    public partial class PgeSalesSummary : Page
    {
        public delegate void UpdateDgCallback(DataTable _Dt);
        FetchData GetData = new FetchData();
        public PgeSalesSummary()
        {
            InitializeComponent();
            LoadDataThread();
        }

        private void LoadData()
        {
            try
            {
                DataTable LocalDt = GetData.GetSumReports("SumRptSalesCategoryWise");
                // Setting ItemsSource from the worker thread is not allowed in WPF, so Invoke runs
                // SetDataSource on the grid's thread and waits for it to finish.
                DgDisplay.Dispatcher.Invoke(new UpdateDgCallback(this.SetDataSource), new object[] { LocalDt });
            }
            catch (Exception ex)
            {
                // Src is captured before queuing the logger so that the entry names LoadData.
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
                // Only thread creation or start errors arrive here, because the fetch runs and
                // fails on the new thread.
                hu.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        private void cmdExport_Click(object sender, RoutedEventArgs e)
        {
            ExcelHelper ExcelHlpr = new ExcelHelper();
            HUtil hu = new HUtil();

            DataTable LocalDt = GetData.GetSumReports("SumRptSalesCategoryWise");
            // The header is "As On : " with today's date as day/month/year, using two digits for
            // the day and month and four for the year.
            string ExportPrmts = "As On : " + Convert.ToDateTime(DateTime.Now).ToString("dd/MM/yyyy");
            ExcelHlpr.RecordSetToExcel(hu.ConvertToRecordset(LocalDt), HorizonMainClass.SftInfo.AppPath, "Book1.xls", "Sales Category Wise", ExportPrmts, true);
        }

        private void cmdPrint_Click(object sender, RoutedEventArgs e)
        {
            WindowsPrint winPrint = new WindowsPrint();
            DataStructs.ReportProperties rp = new DataStructs.ReportProperties();
            rp.RptFromDate = Convert.ToDateTime(DateTime.Now);
            rp.RptToDate = Convert.ToDateTime(DateTime.Now);
            rp.ReportName = "Sales Category Wise";
            rp.ReportTemplateName = "RptSalesRegister";
            rp.ReportAdditionalInfo = "";

            DataTable LocalDt = GetData.GetSumReports("SumRptSalesCategoryWise");
            winPrint.PrintDynamicReport(LocalDt, rp);
        }
    }
}
