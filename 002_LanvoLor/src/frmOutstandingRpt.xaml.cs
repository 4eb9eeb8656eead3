/*
 * Shows, exports or prints a family of reports, one for each tab index 0 to 13 of RptTab, covering
 * outstanding balances, ageing, collections, profitability and purchases. Each handler reads the
 * two date pickers and picks a FetchData query by RptTab.SelectedIndex. The tab-change, refresh
 * and filter-change handlers bind the returned DataTable to that tab's grid, while export hands it
 * to ExcelHelper and print hands it to WindowsPrint. The AreaId and RouteId fields are shared by
 * all handlers: a pick in cmbFilterList sets them, and ReFreshScreen or a change of filter option
 * resets them to 0. The index-to-query mapping is repeated in five handlers, so adding or
 * reordering a tab means changing all five.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmOutstandingRpt.xaml
    /// </summary>
    public partial class frmOutstandingRpt : MahApps.Metro.Controls.MetroWindow
    {
        /// <summary>
        /// Helper objects are created once per window and reused by every handler. GetData runs all
        /// the report queries and the filter-list query.
        /// </summary>
        WindowControlFlow WinCntrl = new WindowControlFlow();
        FetchData GetData = new FetchData();
        ExcelHelper Exc = new ExcelHelper();
        HUtil Util = new HUtil();
        /// <summary>
        /// AreaId and RouteId go to every report query except the supplier purchase statement. Both
        /// are 0 until an area or route entry is picked in cmbFilterList, and at most one of them
        /// is non-zero after any pick.
        /// </summary>
        int AreaId;
        int RouteId;
        /// <summary>
        /// Holds the list last loaded into cmbFilterList. While it is the table bound to the combo,
        /// ReFreshScreen's Clear empties the combo's items as well.
        /// </summary>
        DataTable ComboData = new DataTable();
        /// <summary>
        /// Set from the constructor argument after the first reset has already run.
        /// </summary>
        string UserAccessLevel = "";
        /// <summary>
        /// ReFreshScreen runs before UserAccessLevel is assigned, so during that first reset the
        /// field still holds the empty string. The Loaded handler runs the reset a second time.
        /// </summary>
        public frmOutstandingRpt(string UserAccessLevel)
        {
            // Must come first, because ReFreshScreen reads MainGrid and the date pickers that this
            // call creates.
            InitializeComponent();
            ReFreshScreen();
            this.UserAccessLevel = UserAccessLevel;
        }
        #region MetroTab Changed
        /// <summary>
        /// Re-runs the query for the newly selected tab, so switching tabs always shows fresh data
        /// for the current dates and filter.
        /// </summary>
        private void TabControl_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event, so selection changes in child selectors inside
            // the tabs, such as the data grids, bubble up to this handler. Comparing
            // OriginalSource with sender keeps only changes raised by the tab control itself,
            // which avoids re-querying on every grid row click.
            if (!ReferenceEquals(e.OriginalSource, sender))
                return;

            // Query dates are sent as month-first strings. If a picker has no date, SelectedDate
            // is null and Convert.ToDateTime returns DateTime.MinValue instead of throwing. The
            // "/" in the custom format becomes the current culture's date separator.
            string FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string Todate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            // Starts as an empty table, so an index with no branch (for example -1 when no tab is
            // selected) binds nothing and leaves every grid as it was.
            DataTable mDataSet = new DataTable();
            if (RptTab.SelectedIndex == 0)
            {
                // IsChecked is a bool?, so the flag is sent as 1 when the box is ticked and 0 when
                // it is clear or null.
                mDataSet = GetData.GetRptGetCustomerWiseOutstanding(Todate, AreaId, RouteId, Convert.ToInt32(chkCreditBalances.IsChecked));
                DgCustWiseOutStanding.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 1)
            {
                mDataSet = GetData.GetRptGetCustomerWiseBillOutstanding(Todate, AreaId, RouteId);
                DgCustWiseBillOutStanding.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 2)
            {
                mDataSet = GetData.GetRptGetSupplierWiseOutstanding(Todate, AreaId, RouteId);
                DgSupWiseOutStanding.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 3)
            {
                mDataSet = GetData.GetRptGetSupplierBillWiseOutstanding(Todate, AreaId, RouteId);
                DgSupWiseBillOutStanding.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 4)
            {
                // Tabs 0 to 4 and 13 take only the to-date. Tabs 5 to 11 take the from-date as
                // well as the to-date.
                mDataSet = GetData.GetRptGetCustomerBillWiseAgeing(Todate, AreaId, RouteId);
                DgCustBillWiseAgeing.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 5)
            {
                // From this branch through tab 11, every query gets the date range plus both
                // filter ids.
                mDataSet = GetData.GetRptGetRoutwiseWiseRetailerCollection(FromDate, Todate,AreaId,RouteId);
                DgRetailerWiseCollection.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 6)
            {
                mDataSet = GetData.GetRptGetRoutwiseWiseCollectionSummary(FromDate, Todate,AreaId,RouteId);
                DgRouteWiseCollection.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 7)
            {
                mDataSet = GetData.GetRptGetNonBilledCustomers(FromDate, Todate,AreaId,RouteId);
                DgNonBilledCust.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 8)
            {
                mDataSet = GetData.GetRptGetBillWiseProfitablity(FromDate, Todate,AreaId,RouteId);
                DgBillWiseProfitability.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 9)
            {
                mDataSet = GetData.GetRptGetDayWiseProfitablity(FromDate, Todate,AreaId,RouteId);
                DgDayWiseProfitability.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 10)
            {
                mDataSet = GetData.GetRptCustomerNetSalesAndOutStanding(FromDate, Todate,AreaId,RouteId);
                DgCustPerformance.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 11)
            {
                mDataSet = GetData.GetRptCustomerNetSalesItemWise(FromDate, Todate,AreaId,RouteId);
                DgCustPerformanceItemWise.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 12)
            {
                // The supplier purchase statement takes only the two dates, so the area and route
                // filter has no effect on tab 12.
                mDataSet = GetData.GetRptSupplierWisePurchaseStatement(FromDate, Todate);
                DgSupplierPerformance.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 13)
            {
                // A second ageing query, fed the same arguments as tab 4 but bound to its own
                // grid.
                mDataSet = GetData.GetRptGetCustomerBillWiseAgeing2(Todate, AreaId, RouteId);
                DgCustBillWiseAgeing2.ItemsSource = mDataSet.DefaultView;
            }
        }
        #endregion
        #region Button Events
        /// <summary>
        /// Re-runs the selected tab's query with the current dates and the ids as last set by a
        /// combo pick or reset by a filter-option change. It does not read cmbFilterList again.
        /// </summary>
        private void cmdClsRefresh_Click_1(object sender, RoutedEventArgs e)
        {
            string FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string Todate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            DataTable mDataSet = new DataTable();
            // Same branches and queries as the tab-change handler. Tab 0 reads chkCreditBalances
            // again here, so a change to that box shows up on refresh.
            if (RptTab.SelectedIndex == 0)
            {
                mDataSet = GetData.GetRptGetCustomerWiseOutstanding(Todate, AreaId, RouteId, Convert.ToInt32(chkCreditBalances.IsChecked));
                DgCustWiseOutStanding.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 1)
            {
                mDataSet = GetData.GetRptGetCustomerWiseBillOutstanding(Todate, AreaId, RouteId);
                DgCustWiseBillOutStanding.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 2)
            {
                mDataSet = GetData.GetRptGetSupplierWiseOutstanding(Todate, AreaId, RouteId);
                DgSupWiseOutStanding.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 3)
            {
                mDataSet = GetData.GetRptGetSupplierBillWiseOutstanding(Todate, AreaId, RouteId);
                DgSupWiseBillOutStanding.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 4)
            {
                mDataSet = GetData.GetRptGetCustomerBillWiseAgeing(Todate, AreaId, RouteId);
                DgCustBillWiseAgeing.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 5)
            {
                mDataSet = GetData.GetRptGetRoutwiseWiseRetailerCollection(FromDate, Todate, AreaId, RouteId);
                DgRetailerWiseCollection.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 6)
            {
                mDataSet = GetData.GetRptGetRoutwiseWiseCollectionSummary(FromDate, Todate, AreaId, RouteId);
                DgRouteWiseCollection.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 7)
            {
                mDataSet = GetData.GetRptGetNonBilledCustomers(FromDate, Todate, AreaId, RouteId);
                DgNonBilledCust.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 8)
            {
                mDataSet = GetData.GetRptGetBillWiseProfitablity(FromDate, Todate, AreaId, RouteId);
                DgBillWiseProfitability.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 9)
            {
                mDataSet = GetData.GetRptGetDayWiseProfitablity(FromDate, Todate, AreaId, RouteId);
                DgDayWiseProfitability.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 10)
            {
                mDataSet = GetData.GetRptCustomerNetSalesAndOutStanding(FromDate, Todate, AreaId, RouteId);
                DgCustPerformance.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 11)
            {
                mDataSet = GetData.GetRptCustomerNetSalesItemWise(FromDate, Todate, AreaId, RouteId);
                DgCustPerformanceItemWise.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 12)
            {
                mDataSet = GetData.GetRptSupplierWisePurchaseStatement(FromDate, Todate);
                DgSupplierPerformance.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 13)
            {
                mDataSet = GetData.GetRptGetCustomerBillWiseAgeing2(Todate, AreaId, RouteId);
                DgCustBillWiseAgeing2.ItemsSource = mDataSet.DefaultView;
            }
        }
        /// <summary>
        /// Fetches the same data as the selected tab and sends it to a spreadsheet with a title and
        /// a heading line. Tabs 5 to 13 also rebind their grids here, so exporting them refreshes
        /// the screen too. Tabs 0 to 4 leave their grids untouched.
        /// </summary>
        private void cmdClsExport_Click_1(object sender, RoutedEventArgs e)
        {
            string FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string Todate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            DataTable mDataSet = new DataTable();
            string ReportSign = string.Empty;
            string Title = string.Empty;

            // The default heading uses only the to-date, in day-first form, unlike the month-first
            // query strings. Tabs 0 to 4 and 13 keep this heading, and tabs 5 to 12 replace it
            // with a From/To range.
            ReportSign = "As On :" + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");
            if (RptTab.SelectedIndex == 0)
            {
                // Runs the query again rather than reading the grid, so the export reflects the
                // pickers, the check box and the ids at click time, even if the grid shows older
                // data.
                mDataSet = GetData.GetRptGetCustomerWiseOutstanding(Todate, AreaId, RouteId, Convert.ToInt32(chkCreditBalances.IsChecked));
                Title = "Customer Outstanding";
            }
            else if (RptTab.SelectedIndex == 1)
            {
                mDataSet = GetData.GetRptGetCustomerWiseBillOutstanding(Todate, AreaId, RouteId);
                Title = "Customer Bill Wise Outstanding";
            }
            else if (RptTab.SelectedIndex == 2)
            {
                mDataSet = GetData.GetRptGetSupplierWiseOutstanding(Todate, AreaId, RouteId);
                Title = "Supplier Outstanding";
            }
            else if (RptTab.SelectedIndex == 3)
            {
                mDataSet = GetData.GetRptGetSupplierBillWiseOutstanding(Todate, AreaId, RouteId);
                Title = "Supplier Bill Wise Outstanding";
            }
            else if (RptTab.SelectedIndex == 4)
            {
                mDataSet = GetData.GetRptGetCustomerBillWiseAgeing(Todate, AreaId, RouteId);
                // Tabs 4 and 13 give their exports the same title, although the data comes from
                // two different ageing queries.
                Title = "Customer BillWise Ageing Outstanding";
            }
            else if (RptTab.SelectedIndex == 5)
            {
                mDataSet = GetData.GetRptGetRoutwiseWiseRetailerCollection(FromDate, Todate, AreaId, RouteId);
                DgRetailerWiseCollection.ItemsSource = mDataSet.DefaultView;
                // Period reports put both dates in the heading, each formatted day-first.
                ReportSign = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") + " To : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");
                Title = "Route Wise Retailer Collection Summary";
            }
            else if (RptTab.SelectedIndex == 6)
            {
                mDataSet = GetData.GetRptGetRoutwiseWiseCollectionSummary(FromDate, Todate, AreaId, RouteId);
                DgRouteWiseCollection.ItemsSource = mDataSet.DefaultView;
                ReportSign = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") + " To : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");
                Title = "Route Wise Collection Summary";
            }
            else if (RptTab.SelectedIndex == 7)
            {
                mDataSet = GetData.GetRptGetNonBilledCustomers(FromDate, Todate, AreaId, RouteId);
                DgNonBilledCust.ItemsSource = mDataSet.DefaultView;
                ReportSign = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") + " To : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");
                Title = "Non Billed Customers";
            }
            else if (RptTab.SelectedIndex == 8)
            {
                mDataSet = GetData.GetRptGetBillWiseProfitablity(FromDate, Todate, AreaId, RouteId);
                DgBillWiseProfitability.ItemsSource = mDataSet.DefaultView;
                ReportSign = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") + " To : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");
                Title = "Bill Wise Profitability";
            }
            else if (RptTab.SelectedIndex == 9)
            {
                mDataSet = GetData.GetRptGetDayWiseProfitablity(FromDate, Todate, AreaId, RouteId);
                DgDayWiseProfitability.ItemsSource = mDataSet.DefaultView;
                ReportSign = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") + " To : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");
                Title = "Day Wise Profitability";
            }
            else if (RptTab.SelectedIndex == 10)
            {
                mDataSet = GetData.GetRptCustomerNetSalesAndOutStanding(FromDate, Todate, AreaId, RouteId);
                DgCustPerformance.ItemsSource = mDataSet.DefaultView;
                ReportSign = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") + " To : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");
                Title = "Customer Performance";
            }
            else if (RptTab.SelectedIndex == 11)
            {
                mDataSet = GetData.GetRptCustomerNetSalesItemWise(FromDate, Todate, AreaId, RouteId);
                DgCustPerformanceItemWise.ItemsSource = mDataSet.DefaultView;
                ReportSign = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") + " To : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");
                Title = "Customer Performance Itemwise";
            }
            else if (RptTab.SelectedIndex == 12)
            {
                mDataSet = GetData.GetRptSupplierWisePurchaseStatement(FromDate, Todate);
                DgSupplierPerformance.ItemsSource = mDataSet.DefaultView;
                ReportSign = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") + " To : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");
                Title = "Supplier Wise Purchase Statement";
            }
            else if (RptTab.SelectedIndex == 13)
            {
                mDataSet = GetData.GetRptGetCustomerBillWiseAgeing2(Todate, AreaId, RouteId);
                DgCustBillWiseAgeing2.ItemsSource = mDataSet.DefaultView;
                Title = "Customer BillWise Ageing Outstanding";
            }
            // For an index outside 0 to 13, the empty table from the start of the method and an
            // empty Title are still passed on. The DataTable is first converted by
            // Util.ConvertToRecordset. The file name Book1.xls is fixed, and the folder comes from
            // HorizonMainClass.SftInfo.AppPath.
            Exc.RecordSetToExcel(Util.ConvertToRecordset(mDataSet), HorizonMainClass.SftInfo.AppPath, "Book1.xls", Title, ReportSign, true, false);
        }
        #endregion
        #region Other funtions
        /// <summary>
        /// Resets the window: it applies WinCntrl defaults to the controls found under MainGrid,
        /// sets both dates to today and clears the filter ids and list. It does not requery, so
        /// grids already filled keep their rows until the next query.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList Glist = new GetChildControlsList();
                foreach (var ctr in Glist.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(ctr);
                }
                // Both pickers start on the current day, so a period report run without changing
                // them covers a single day.
                DtpSrchFrom.DisplayDate = DateTime.Now;
                DtpSrchFrom.SelectedDate = DateTime.Now;
                DtpSrchTo.DisplayDate = DateTime.Now;
                DtpSrchTo.SelectedDate = DateTime.Now;
                AreaId = 0;
                RouteId = 0;
                // Clears the rows of the list table but keeps the same instance. Whichever option
                // button is checked stays checked.
                ComboData.Clear();
            }
            catch (Exception StrEx)
            {
                // Any failure is logged with the class and method name instead of propagating, so
                // the window still opens. Steps after the failing one are skipped, and the dates
                // or ids may then keep their earlier values.
                Util.ErrLogger(StrEx.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion

        /// <summary>
        /// Shared Checked handler for the filter option buttons. It clears both ids first, so
        /// switching options drops any earlier area or route filter. It then loads the matching
        /// list into cmbFilterList, choosing the list by the kind name passed to
        /// GetInv_Name_Id_List.
        /// </summary>
        private void optFilter_Checked_1(object sender, RoutedEventArgs e)
        {
            AreaId = 0;
            RouteId = 0;
            if (optAll.IsChecked == true)
            {
                // Customer and SeriesSales entries can be picked, but only Area and Route picks
                // become ids in cmbFilterList_SelectionChanged_1. Under these two options, every
                // query runs with both ids at 0.
                ComboData = GetData.GetInv_Name_Id_List("Customer", 0, 0, 0, 0);
                cmbFilterList.ItemsSource = ComboData.DefaultView;
            }
            else if (optAreaWise.IsChecked == true)
            {
                ComboData = GetData.GetInv_Name_Id_List("Area", 0, 0, 0, 0);
                cmbFilterList.ItemsSource = ComboData.DefaultView;
            }
            else if (optRouteWise.IsChecked == true)
            {
                ComboData = GetData.GetInv_Name_Id_List("Route", 0, 0, 0, 0);
                cmbFilterList.ItemsSource = ComboData.DefaultView;
            }
            else if (optBillSeriesWise.IsChecked == true)
            {
                ComboData = GetData.GetInv_Name_Id_List("SeriesSales", 0, 0, 0, 0);
                cmbFilterList.ItemsSource = ComboData.DefaultView;
            }
        }

        /// <summary>
        /// Turns the picked list entry into AreaId or RouteId and re-runs the selected tab's query
        /// at once, so the visible grid follows the filter without a refresh click.
        /// </summary>
        private void cmbFilterList_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            string FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string Todate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            DataTable mDataSet = new DataTable();
            // Reset before the combo is read, so a pick under Customer or SeriesSales, or a
            // cleared selection, removes an earlier area or route filter.
            AreaId = 0;
            RouteId = 0;
            if (optAreaWise.IsChecked == true && cmbFilterList.SelectedValue != null)
            {
                // SelectedValue is converted through its string form, so the bound value must be
                // an integer id. It is null while the combo's selection is cleared, for example
                // when its ItemsSource is replaced, and the id then stays 0.
                AreaId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
            }
            else if (optRouteWise.IsChecked == true && cmbFilterList.SelectedValue != null)
            {
                // Worked case: with Route chosen and an entry whose value is 7 picked, RouteId
                // becomes 7 and AreaId stays 0.
                RouteId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
            }
            // Same mapping as the tab-change handler, but with no branch for tab 12. That query
            // ignores area and route, so a new pick would not change its result.
            if (RptTab.SelectedIndex == 0)
            {
                mDataSet = GetData.GetRptGetCustomerWiseOutstanding(Todate, AreaId, RouteId, Convert.ToInt32(chkCreditBalances.IsChecked));
                DgCustWiseOutStanding.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 1)
            {
                mDataSet = GetData.GetRptGetCustomerWiseBillOutstanding(Todate, AreaId, RouteId);
                DgCustWiseBillOutStanding.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 2)
            {
                mDataSet = GetData.GetRptGetSupplierWiseOutstanding(Todate, AreaId, RouteId);
                DgSupWiseOutStanding.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 3)
            {
                mDataSet = GetData.GetRptGetSupplierBillWiseOutstanding(Todate, AreaId, RouteId);
                DgSupWiseBillOutStanding.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 4)
            {
                mDataSet = GetData.GetRptGetCustomerBillWiseAgeing(Todate, AreaId, RouteId);
                DgCustBillWiseAgeing.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 5)
            {
                mDataSet = GetData.GetRptGetRoutwiseWiseRetailerCollection(FromDate, Todate, AreaId, RouteId);
                DgRetailerWiseCollection.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 6)
            {
                mDataSet = GetData.GetRptGetRoutwiseWiseCollectionSummary(FromDate, Todate, AreaId, RouteId);
                DgRouteWiseCollection.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 7)
            {
                mDataSet = GetData.GetRptGetNonBilledCustomers(FromDate, Todate, AreaId, RouteId);
                DgNonBilledCust.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 8)
            {
                mDataSet = GetData.GetRptGetBillWiseProfitablity(FromDate, Todate, AreaId, RouteId);
                DgBillWiseProfitability.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 9)
            {
                mDataSet = GetData.GetRptGetDayWiseProfitablity(FromDate, Todate, AreaId, RouteId);
                DgDayWiseProfitability.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 10)
            {
                mDataSet = GetData.GetRptCustomerNetSalesAndOutStanding(FromDate, Todate, AreaId, RouteId);
                DgCustPerformance.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 11)
            {
                mDataSet = GetData.GetRptCustomerNetSalesItemWise(FromDate, Todate, AreaId, RouteId);
                DgCustPerformanceItemWise.ItemsSource = mDataSet.DefaultView;
            }
            else if (RptTab.SelectedIndex == 13)
            {
                mDataSet = GetData.GetRptGetCustomerBillWiseAgeing2(Todate, AreaId, RouteId);
                DgCustBillWiseAgeing2.ItemsSource = mDataSet.DefaultView;
            }
        }

        /// <summary>
        /// Runs the reset again once the window has loaded, after the constructor has already run
        /// it once.
        /// </summary>
        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        /// <summary>
        /// Prints the selected tab's data through WindowsPrint, using a report name and template
        /// chosen by tab. Unlike the query strings, the report dates are passed as DateTime values,
        /// and a null picker becomes DateTime.MinValue.
        /// </summary>
        private void cmdClsPrint_Click_1(object sender, RoutedEventArgs e)
        {
            string FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string Todate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            DataTable mDataSet = new DataTable();
            DataStructs.ReportProperties mReportProperties;
            WindowsPrint Printobj = new WindowsPrint();

            // For an index outside 0 to 13, the properties carry only the two dates with no name
            // or template. The empty table is then still passed to PrintReport, with 0 as its last
            // argument.
            mReportProperties = new DataStructs.ReportProperties();
            mReportProperties.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            mReportProperties.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);

            if (RptTab.SelectedIndex == 0)
            {
                // As with export, the query runs again at click time instead of reusing the grid's
                // rows.
                mDataSet = GetData.GetRptGetCustomerWiseOutstanding(Todate, AreaId, RouteId, Convert.ToInt32(chkCreditBalances.IsChecked));
                mReportProperties.ReportName = "Customer Wise Outstanding";
                mReportProperties.ReportTemplateName = "RptCustomerWiseOutstanding";
            }
            else if (RptTab.SelectedIndex == 1)
            {
                mDataSet = GetData.GetRptGetCustomerWiseBillOutstanding(Todate, AreaId, RouteId);
                mReportProperties.ReportName = "Customer Bill Wise Outstanding";
                mReportProperties.ReportTemplateName = "RptCustomerBillWiseOutstanding";
            }
            else if (RptTab.SelectedIndex == 2)
            {
                mDataSet = GetData.GetRptGetSupplierWiseOutstanding(Todate, AreaId, RouteId);
                mReportProperties.ReportName = "Supplier Wise Outstanding";
                mReportProperties.ReportTemplateName = "RptSupplierWiseOutstanding";
            }
            else if (RptTab.SelectedIndex == 3)
            {
                mDataSet = GetData.GetRptGetSupplierBillWiseOutstanding(Todate, AreaId, RouteId);
                mReportProperties.ReportName = "Supplier Bill Wise Outstanding";
                mReportProperties.ReportTemplateName = "RptSupplierBillWiseOutstanding";
            }
            else if (RptTab.SelectedIndex == 4)
            {
                mDataSet = GetData.GetRptGetCustomerBillWiseAgeing(Todate, AreaId, RouteId);
                mReportProperties.ReportName = "Customer Bill Wise Ageing Outstanding";
                mReportProperties.ReportTemplateName = "RptCustomerBillWiseAgeingOutstanding";
            }
            else if (RptTab.SelectedIndex == 5)
            {
                mDataSet = GetData.GetRptGetRoutwiseWiseRetailerCollection(FromDate, Todate, AreaId, RouteId);
                mReportProperties.ReportName = "Route Wise Retailer Collection";
                mReportProperties.ReportTemplateName = "RptRouteWiseRetailerCollection";
            }
            else if (RptTab.SelectedIndex == 6)
            {
                mDataSet = GetData.GetRptGetRoutwiseWiseCollectionSummary(FromDate, Todate, AreaId, RouteId);
                mReportProperties.ReportName = "Route Wise Collection Summary";
                mReportProperties.ReportTemplateName = "RptRouteWiseCollectionSummary";
            }
            else if (RptTab.SelectedIndex == 7)
            {
                mDataSet = GetData.GetRptGetNonBilledCustomers(FromDate, Todate, AreaId, RouteId);
                mReportProperties.ReportName = "Non Billed Customers";
                mReportProperties.ReportTemplateName = "RptNonBilledCustomers";
            }
            else if (RptTab.SelectedIndex == 8)
            {
                mDataSet = GetData.GetRptGetBillWiseProfitablity(FromDate, Todate, AreaId, RouteId);
                mReportProperties.ReportName = "Bill Wise Profitability";
                mReportProperties.ReportTemplateName = "RptBillWiseProfitability";
            }
            else if (RptTab.SelectedIndex == 9)
            {
                mDataSet = GetData.GetRptGetDayWiseProfitablity(FromDate, Todate, AreaId, RouteId);
                mReportProperties.ReportName = "Day Wise Profitability";
                mReportProperties.ReportTemplateName = "RptDayWiseProfitability";
            }
            else if (RptTab.SelectedIndex == 10)
            {
                mDataSet = GetData.GetRptCustomerNetSalesAndOutStanding(FromDate, Todate, AreaId, RouteId);
                // Tabs 10 and 11 also rebind their grids while printing. The other tabs print
                // without touching the screen.
                DgCustPerformance.ItemsSource = mDataSet.DefaultView;
                mReportProperties.ReportName = "Customer Performance";
                mReportProperties.ReportTemplateName = "RptCustomerPerformance";
            }
            else if (RptTab.SelectedIndex == 11)
            {
                mDataSet = GetData.GetRptCustomerNetSalesItemWise(FromDate, Todate, AreaId, RouteId);
                DgCustPerformanceItemWise.ItemsSource = mDataSet.DefaultView;
                mReportProperties.ReportName = "Customer Performance Item Wise";
                mReportProperties.ReportTemplateName = "RptCustomerPerformanceItemWise";
            }
            else if (RptTab.SelectedIndex == 12)
            {
                mDataSet = GetData.GetRptSupplierWisePurchaseStatement(FromDate, Todate);
                mReportProperties.ReportName = "Supplier Wise Purchase Statement";
                mReportProperties.ReportTemplateName = "RptSupplierWisePurchaseStatement";

            }
            else if (RptTab.SelectedIndex == 13)
            {
                // Tab 13 uses the same report name and template as tab 4 but fills it from the
                // second ageing query, so both result tables go through one template.
                mDataSet = GetData.GetRptGetCustomerBillWiseAgeing2(Todate, AreaId, RouteId);
                mReportProperties.ReportName = "Customer Bill Wise Ageing Outstanding";
                mReportProperties.ReportTemplateName = "RptCustomerBillWiseAgeingOutstanding";
            }

            //Print Report
            Printobj.PrintReport(mDataSet, mReportProperties, 0);
        }
    }
}
