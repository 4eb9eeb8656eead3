/*
 * Runs the "SumRptSalesRouteWise" summary query and binds the result to the DgDisplay grid, with
 * export to an Excel workbook and printing. The constructor hands the query to a new thread so the
 * page can appear before the data arrives. That thread returns the table to the UI thread through
 * the Dispatcher, and failures are logged there as well. The export and print buttons each run the
 * query again.
 */
using System;
using System.Data;
using System.Threading;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace LanvoLor
{
    public partial class PgeSalesRouteWise : Page
    {
        public delegate void UpdateDgCallback(DataTable _Dt);
        FetchData GetData = new FetchData();
        public PgeSalesRouteWise()
        {
            InitializeComponent();
            LoadDataThread();
        }

        private void LoadData()
        {
            try
            {
                DataTable LocalDt = GetData.GetSumReports("SumRptSalesRouteWise");
                // The table is passed as the delegate's single argument, and Invoke blocks the
                // worker until the grid is bound on the UI thread.
                DgDisplay.Dispatcher.Invoke(new UpdateDgCallback(this.SetDataSource), new object[] { LocalDt });
            }
            catch (Exception ex)
            {
                // Computing Src outside the lambda keeps "LoadData" as the method name in the log
                // entry.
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
                // Exceptions raised during the query stay on the worker thread, so this catch only
                // sees thread creation or start failures.
                hu.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        private void cmdExport_Click(object sender, RoutedEventArgs e)
        {
            ExcelHelper ExcelHlpr = new ExcelHelper();
            HUtil hu = new HUtil();

            DataTable LocalDt = GetData.GetSumReports("SumRptSalesRouteWise");
            string ExportPrmts = "As On : " + Convert.ToDateTime(DateTime.Now).ToString("dd/MM/yyyy");
            ExcelHlpr.RecordSetToExcel(hu.ConvertToRecordset(LocalDt), HorizonMainClass.SftInfo.AppPath, "Book1.xls", "Sales Route Wise", ExportPrmts, true);
        }

        private void cmdPrint_Click(object sender, RoutedEventArgs e)
        {
            WindowsPrint winPrint = new WindowsPrint();
            DataStructs.ReportProperties rp = new DataStructs.ReportProperties();
            // From and to dates are both the current time, and the template name matches the other
            // summary pages.
            rp.RptFromDate = Convert.ToDateTime(DateTime.Now);
            rp.RptToDate = Convert.ToDateTime(DateTime.Now);
            rp.ReportName = "Sales Route Wise";
            rp.ReportTemplateName = "RptSalesRegister";
            rp.ReportAdditionalInfo = "";

            DataTable LocalDt = GetData.GetSumReports("SumRptSalesRouteWise");
            winPrint.PrintDynamicReport(LocalDt, rp);
        }
    }
}
