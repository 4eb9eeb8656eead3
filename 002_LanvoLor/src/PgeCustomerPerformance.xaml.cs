/*
 * Shows the "SumRptCustomerPerformance" summary in DgDisplay and lets the user export it to Excel
 * or print it. A thread started from the constructor calls GetData.GetSumReports and marshals the
 * resulting table to the UI thread, where SetDataSource binds its default view. Errors from that
 * load are passed to HUtil.ErrLogger on the UI thread. Export and print run on the UI thread and
 * query the report again each time.
 */
using System;
using System.Data;
using System.Threading;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace LanvoLor
{
    public partial class PgeCustomerPerformance : Page
    {
        public delegate void UpdateDgCallback(DataTable _Dt);
        FetchData GetData = new FetchData();
        public PgeCustomerPerformance()
        {
            InitializeComponent();
            LoadDataThread();
        }

        private void LoadData()
        {
            try
            {
                DataTable LocalDt = GetData.GetSumReports("SumRptCustomerPerformance");
                // The worker thread cannot set ItemsSource itself, so the grid's Dispatcher runs
                // SetDataSource synchronously on the UI thread with the fetched table.
                DgDisplay.Dispatcher.Invoke(new UpdateDgCallback(this.SetDataSource), new object[] { LocalDt });
            }
            catch (Exception ex)
            {
                // Capturing the method name before BeginInvoke keeps "LoadData" as the logged
                // source.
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
                // This catch covers only thread creation and start; errors during the fetch never
                // reach it.
                hu.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        private void cmdExport_Click(object sender, RoutedEventArgs e)
        {
            ExcelHelper ExcelHlpr = new ExcelHelper();
            HUtil hu = new HUtil();

            DataTable LocalDt = GetData.GetSumReports("SumRptCustomerPerformance");
            string ExportPrmts = "As On : " + Convert.ToDateTime(DateTime.Now).ToString("dd/MM/yyyy");
            ExcelHlpr.RecordSetToExcel(hu.ConvertToRecordset(LocalDt), HorizonMainClass.SftInfo.AppPath, "Book1.xls", "Customer Performance", ExportPrmts, true);
        }

        private void cmdPrint_Click(object sender, RoutedEventArgs e)
        {
            WindowsPrint winPrint = new WindowsPrint();
            DataStructs.ReportProperties rp = new DataStructs.ReportProperties();
            // Both dates receive the same current moment, and the template name is the same one
            // used by the other summary pages.
            rp.RptFromDate = Convert.ToDateTime(DateTime.Now);
            rp.RptToDate = Convert.ToDateTime(DateTime.Now);
            rp.ReportName = "Customer Performance";
            rp.ReportTemplateName = "RptSalesRegister";
            rp.ReportAdditionalInfo = "";

            DataTable LocalDt = GetData.GetSumReports("SumRptCustomerPerformance");
            winPrint.PrintDynamicReport(LocalDt, rp);
        }
    }
}
