/*
 * Shows the stock reorder summary report in a grid, loading it on a background STA thread and
 * handing the resulting table to the UI thread through the dispatcher. The export and print
 * buttons each run the same report query again instead of reusing the grid's table, then pass the
 * result to the Excel or print helper.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Reflection;
using System.Threading;
 

namespace LanvoLor
    {
    /// Interaction logic for PgeItemReorderList.xaml
    public partial class PgeItemReorderList : Page
    {
        /// <summary>
        /// Matches SetDataSource's signature so the table can be passed through Dispatcher.Invoke.
        /// </summary>
        public delegate void UpdateDgCallback(DataTable _Dt);

        /// <summary>
        /// One instance is shared by the background load and both button handlers.
        /// </summary>
        FetchData GetData = new FetchData();
        public PgeItemReorderList()
        {
            InitializeComponent();
            LoadDataThread();
        }
        private void LoadData()
        {
            try
            {
                DataTable Dt = GetData.GetSumReports("SumRptStockReorder");
                // Invoke blocks the worker until SetDataSource runs on the UI thread, because
                // DgDisplay belongs to that thread and cannot be set from the worker.
                DgDisplay.Dispatcher.Invoke(new UpdateDgCallback(this.SetDataSource), new object[] { Dt });
            }
            catch (Exception ex)
            {
                HUtil objUtil = new HUtil();
                // The error is logged and not rethrown, since an unhandled exception on a worker
                // thread would end the process.
                objUtil.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }

        }
        private void SetDataSource(DataTable Dt)
        {
            // Binding the table's DataView lets the grid display its rows.
            DgDisplay.ItemsSource = Dt.DefaultView;
        }

        private void LoadDataThread()
        {
            HUtil objUtil = new HUtil();
            try
            {
                // The query runs off the UI thread so the page can be shown while the reorder list
                // loads; this catch only covers creating and starting the thread. LoadData catches
                // its own errors.
                Thread ThDisp = new Thread(new ThreadStart(LoadData));
                ThDisp.SetApartmentState(ApartmentState.STA);
                ThDisp.Start();
            }
            catch (Exception ex)
            {
                objUtil.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }

        }
        private void cmdExport_Click(object sender, RoutedEventArgs e)
        {
            ExcelHelper Excel = new ExcelHelper();
            HUtil objUtil = new HUtil();
            // The query runs again, so the exported rows can differ from the grid if the data
            // changed since the page loaded.
            DataTable Dt = GetData.GetSumReports("SumRptStockReorder");
            // The date is written with two-digit day, two-digit month and four-digit year.
            string RptAdditionalInfo = "As On : " +
               Convert.ToDateTime(DateTime.Now).ToString("dd/MM/yyyy");
            Excel.RecordSetToExcel(objUtil.ConvertToRecordset(Dt), HorizonMainClass.SftInfo.AppPath, "Book1.xls",
               "Item Reorder List", RptAdditionalInfo, true, false);
        }

        private void cmdPrint_Click(object sender, RoutedEventArgs e)
        {
            WindowsPrint Print = new WindowsPrint();
            ReportProperties GetRptProp = new ReportProperties();
            // The from and to dates are both set to the current time.
            GetRptProp.RptFromDate = Convert.ToDateTime(DateTime.Now);
            GetRptProp.RptToDate = Convert.ToDateTime(DateTime.Now);
            GetRptProp.ReportName = "Item Reorder List";
            GetRptProp.ReportTemplateName = "RptSalesRegister";
            GetRptProp.ReportAdditionalInfo = "";
            DataTable Dt = GetData.GetSumReports("SumRptStockReorder");
            Print.PrintDynamicReport(Dt, GetRptProp);
        }
              
    }
}
