/*
 * Loads the "SumRptCatWiseNonBilledItems" summary into the DgDisplay grid and offers Excel export
 * and printing of the same data. The constructor starts a worker thread that fetches the table
 * through the GetData instance and passes it back to the UI thread for binding. Load failures are
 * logged on the UI thread. The export and print handlers each fetch the table again rather than
 * reusing what the grid shows.
 */
using System;
using System.Data;
using System.Threading;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace LanvoLor
{
    public partial class PgeCatWiseNonBilledItems : Page
    {
        public delegate void UpdateDgCallback(DataTable _Dt);
        FetchData GetData = new FetchData();
        public PgeCatWiseNonBilledItems()
        {
            InitializeComponent();
            LoadDataThread();
        }

        private void LoadData()
        {
            try
            {
                DataTable LocalDt = GetData.GetSumReports("SumRptCatWiseNonBilledItems");
                // Invoke waits on the worker until SetDataSource has run on the grid's own thread,
                // because WPF controls may only be changed by the thread that created them.
                DgDisplay.Dispatcher.Invoke(new UpdateDgCallback(this.SetDataSource), new object[] { LocalDt });
            }
            catch (Exception ex)
            {
                // Src is built here, outside the lambda, so the logged source is this type's full
                // name plus "LoadData" and not the name of the queued delegate's method.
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
                // This catch only sees failures to create or start the thread; exceptions thrown
                // inside LoadData are handled by its own catch.
                hu.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        private void cmdExport_Click(object sender, RoutedEventArgs e)
        {
            ExcelHelper ExcelHlpr = new ExcelHelper();
            HUtil hu = new HUtil();

            DataTable LocalDt = GetData.GetSumReports("SumRptCatWiseNonBilledItems");
            // The header line is "As On : " followed by today's date as two-digit day, two-digit
            // month and four-digit year.
            string ExportPrmts = "As On : " + Convert.ToDateTime(DateTime.Now).ToString("dd/MM/yyyy");
            ExcelHlpr.RecordSetToExcel(hu.ConvertToRecordset(LocalDt), HorizonMainClass.SftInfo.AppPath, "Book1.xls", "Category Wise Non Billed Items", ExportPrmts, true);
        }

        private void cmdPrint_Click(object sender, RoutedEventArgs e)
        {
            WindowsPrint winPrint = new WindowsPrint();
            DataStructs.ReportProperties rp = new DataStructs.ReportProperties();
            rp.RptFromDate = Convert.ToDateTime(DateTime.Now);
            rp.RptToDate = Convert.ToDateTime(DateTime.Now);
            rp.ReportName = "Category Wise Non Billed Items";
            rp.ReportTemplateName = "RptSalesRegister";
            rp.ReportAdditionalInfo = "";

            DataTable LocalDt = GetData.GetSumReports("SumRptCatWiseNonBilledItems");
            winPrint.PrintDynamicReport(LocalDt, rp);
        }
    }
}
