/*
 * Shows five day-wise sales and purchase summary reports in a tabbed window, one grid per tab, and
 * exports the current tab to Excel. Tab changes, the refresh button, the export button and a
 * filter-combo selection all read the two date pickers and pass them to LoadReport. LoadReport
 * picks a query by tab index, binds the result to that tab's grid and records the report name and
 * period that the export uses as heading text. The filter option buttons set three mutually
 * exclusive flags (item, category, group), which LoadReport passes to the first four queries, and
 * swap the combo's list to match. ReFreshScreen restores the defaults and runs from both the
 * constructor and the Loaded handler.
 */
using System;
using System.Data;
using System.Windows;
using System.Collections.Generic;
using MahApps.Metro.Controls;

using System.ComponentModel;            //PropertyChangedEventHandler
using System.Windows.Controls;
namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmDayWiseRpts.xaml
    /// </summary>
    ///
    public partial class frmDayWiseRpts : MetroWindow
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private WindowControlFlow WinCntrl = new WindowControlFlow();
        private FetchData GetData = new FetchData();
        private ExcelHelper Exc = new ExcelHelper();
        private HUtil Util = new HUtil();
        /// <summary>
        /// Rows for the filter combo; each refresh or option change replaces the whole table, and
        /// the combo binds to its DefaultView.
        /// </summary>
        private DataTable ComboData = new DataTable();

        /// <summary>
        /// Set from the combo's selected value and reset to 0 on refresh and on option changes, so
        /// at most one of the three is nonzero at a time.
        /// </summary>
        int ItemId;
        int CatId;
        int GrpId;
        /// <summary>
        /// Exactly one of these is true, matching the current filter mode; LoadReport converts each
        /// to 0 or 1 for the report queries.
        /// </summary>
        bool ItemFlg = true;
        bool CatFlg = false;
        bool GrpFlg = false;

        private string UserAccessLevel = "";

        private DataTable SourceTable = new DataTable();
        /// <summary>
        /// Heading text for the export; tabs 0-3 overwrite it with an "As On" date and tab 4 with a
        /// From/To range.
        /// </summary>
        private string RptPeriod = string.Empty;
        /// <summary>
        /// Report title for the export, set by LoadReport for tabs 0-4; it stays empty until one of
        /// those reports has loaded.
        /// </summary>
        private string ReportName = string.Empty;

        public frmDayWiseRpts(string UserAccessLevel)
        {
            // DataContext is set to the window itself before the XAML loads, so bindings resolve
            // against this window's members.
            DataContext = this;
            InitializeComponent();
            // The refresh sets both pickers to today, so the initial period below shows the same
            // date twice.
            ReFreshScreen();
            this.UserAccessLevel = UserAccessLevel;
            // Headings use dd/MM/yyyy, while the query strings built in the handlers use
            // MM/dd/yyyy.
            RptPeriod = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") +
                        " To : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy"); ;
        }

        /// <summary>
        /// Selector.SelectionChanged bubbles, so a row selected in any grid inside the tabs also
        /// reaches this handler; only the tab control's own selection reloads the report.
        /// </summary>
        private void TabControl_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if (!ReferenceEquals(e.OriginalSource, sender))
                return;

            // StrSrchTo holds the From picker's date and StrSrchFrom the To picker's; the call
            // below passes them back in swapped order, so LoadReport's first date is the To date
            // and its second the From date. An empty picker converts to DateTime.MinValue.
            string StrSrchTo = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string StrSrchFrom = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            DataTable RptTable = new DataTable();
            // LoadReport binds the result to the selected tab's grid itself.
            RptTable = LoadReport(RptTab.SelectedIndex, StrSrchFrom, StrSrchTo);
        }

        private void cmdClsRefresh_Click_1(object sender, RoutedEventArgs e)
        {
            // Same date handling as the tab handler: the To date reaches LoadReport first.
            string StrSrchTo = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string StrSrchFrom = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            DataTable RptTable = new DataTable();
            RptTable = LoadReport(RptTab.SelectedIndex, StrSrchFrom, StrSrchTo);
        }

        private void cmdClsExport_Click_1(object sender, RoutedEventArgs e)
        {
            string StrSrchTo = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string StrSrchFrom = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            DataTable RptTable = new DataTable();

            // Reloading first makes ReportName and RptPeriod match the exported table; if the
            // query throws, the table stays empty and the headings keep their earlier values.
            RptTable = LoadReport(RptTab.SelectedIndex, StrSrchFrom, StrSrchTo);

            // Writes Book1.xls under the application path, passing ReportName and RptPeriod as
            // heading text.
            Exc.RecordSetToExcel(Util.ConvertToRecordset(RptTable), HorizonMainClass.SftInfo.AppPath, "Book1.xls", ReportName, RptPeriod, true, false);
        }

        public void ReFreshScreen()
        { try
            {
                GetChildControlsList GetInput = new GetChildControlsList();
                List<object> FullControlsList;
                // Collects MainGrid's child controls (with the argument 5) and applies WinCntrl's
                // defaults to each one.
                FullControlsList = GetInput.GetChildren(MainGrid, 5);
                foreach (var item in FullControlsList)
                {
                    WinCntrl.ApplyDefaults(item);
                }

            // Both pickers start at today, so the default report covers the current day.
            DtpSrchFrom.DisplayDate = System.DateTime.Now;
            DtpSrchFrom.SelectedDate = System.DateTime.Now;
            DtpSrchTo.DisplayDate = System.DateTime.Now;
            DtpSrchTo.SelectedDate = System.DateTime.Now;

            ItemId = 0;CatId = 0;GrpId = 0;

            // Item mode is the default, matching the item list loaded below.
            ItemFlg = true;CatFlg = false;GrpFlg = false;
            
            // The old rows are cleared, then a fresh table replaces it and the combo is rebound to
            // the new view.
            ComboData.Clear();
            ComboData = GetData.GetInv_Name_Id_List("Items", 0, 0, 0, 0);
            cmbFilterList.ItemsSource = ComboData.DefaultView;
        } 
            catch (Exception ex)
            {
                         // Errors are logged with this class and method name and are not rethrown,
                         // so a failed refresh keeps whatever state was set before the failure.
                         Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                        
            } 

        }

        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs the refresh again after the constructor's call, resetting dates, ids and flags
            // once the window has loaded.
            ReFreshScreen();
        }

        private void optFilter_Checked_1(object sender, RoutedEventArgs e)
        {
            // The checked option fires this inside InitializeComponent, before cmbFilterList exists; the refresh fills it then.
            if (cmbFilterList == null) return;
            // Changing mode clears any chosen id, because an id from the previous list belongs to
            // a different kind of entry.
            ItemId = 0; CatId = 0; GrpId = 0;

            if (optAll.IsChecked == true)
            {
                ItemFlg = true; CatFlg = false; GrpFlg = false;
                // Each mode loads its own name/id list ("Items", "ICat" or "IGrp") into the combo.
                ComboData = GetData.GetInv_Name_Id_List("Items", 0, 0, 0, 0);
                cmbFilterList.ItemsSource = ComboData.DefaultView;
            }
            else if (optCategoryWise.IsChecked == true)
            {
                ItemFlg = false; CatFlg = true; GrpFlg = false;
                ComboData = GetData.GetInv_Name_Id_List("ICat", 0, 0, 0, 0);
                cmbFilterList.ItemsSource = ComboData.DefaultView;
            }
            else if (optGroupWise.IsChecked == true)
            {
                ItemFlg = false; CatFlg = false; GrpFlg = true;
                ComboData = GetData.GetInv_Name_Id_List("IGrp", 0, 0, 0, 0);
                cmbFilterList.ItemsSource = ComboData.DefaultView;
            }
        }

        private void cmbFilterList_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            string StrSrchFrom = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string StrSrchTo = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            DataTable Source;

            Source = new DataTable();
            // All ids are zeroed first so only the current mode's id survives; a null
            // SelectedValue leaves all three at 0.
            ItemId = 0; CatId = 0; GrpId = 0;
            if (optAll.IsChecked == true)
            {
                if (cmbFilterList.SelectedValue != null)
                {
                    // The value is converted through its string form, so it must be a whole
                    // number; for example, "12" gives ItemId 12.
                    ItemId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
                }
            }
            else if (optCategoryWise.IsChecked == true)
            {
                if (cmbFilterList.SelectedValue != null)
                {
                    CatId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
                }
            }
            else if (optGroupWise.IsChecked == true)
            {
                if (cmbFilterList.SelectedValue != null)
                {
                    GrpId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
                }
            }
            // Here the names match the pickers, and passing StrSrchTo first keeps the same order
            // as the other handlers: the To date, then the From date.
            LoadReport(RptTab.SelectedIndex, StrSrchTo, StrSrchFrom);
        }

        /// <summary>
        /// Returns the loaded table, or an empty one if the index is outside 0-4 or the query
        /// throws.
        /// </summary>
        private DataTable LoadReport(int RptTab, string StrSrchTo, string StrSrchFrom)
        {
            DataTable RptTable = new DataTable();
            try
            {
                // The progress indicator stays on for the whole load and is cleared in finally,
                // even when the query throws.
                AddProgress.IsActive = true;
                if (RptTab == 0)
                {
                    // Tabs 0-3 send only the To date plus the three flags as 0 or 1; for example,
                    // category mode sends 0, 1, 0.
                    RptTable = GetData.GetRptDayWiseSalesBreakUpSummary(StrSrchTo,
                                                                        Convert.ToInt32(ItemFlg),
                                                                        Convert.ToInt32(CatFlg),
                                                                        Convert.ToInt32(GrpFlg));
                    DgDailySales.ItemsSource = RptTable.DefaultView;
                    // Single-date reports take their "As On" heading from the To picker.
                    RptPeriod = "As On :" + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");
                    ReportName = "Daywise Sales Break Up";
                }
                else if (RptTab == 1)
                {
                    RptTable = GetData.GetRptDayWiseMonthlySalesBreakUpSummary(StrSrchTo,
                                                                        Convert.ToInt32(ItemFlg),
                                                                        Convert.ToInt32(CatFlg),
                                                                        Convert.ToInt32(GrpFlg));
                    DgMonthlySales.ItemsSource = RptTable.DefaultView;
                    RptPeriod = "As On :" + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");
                    ReportName = "Daywise Monthly Sales Break Up";
                }
                else if (RptTab == 2)
                {
                    RptTable = GetData.GetRptDayWisePurchaseBreakUpSummary(StrSrchTo,
                                                                        Convert.ToInt32(ItemFlg),
                                                                        Convert.ToInt32(CatFlg),
                                                                        Convert.ToInt32(GrpFlg));
                    DgDailyPurchase.ItemsSource = RptTable.DefaultView;
                    RptPeriod = "As On :" + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");
                    ReportName = "Daywise Purchase Break Up";
                }
                else if (RptTab == 3)
                {
                    RptTable = GetData.GetRptDayWiseMonthlyPurchaseBreakUpSummary(StrSrchTo,
                                                                        Convert.ToInt32(ItemFlg),
                                                                        Convert.ToInt32(CatFlg),
                                                                        Convert.ToInt32(GrpFlg));
                    DgMothlyPurchaseSum.ItemsSource = RptTable.DefaultView;
                    RptPeriod = "As On :" + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");
                    ReportName = "Daywise Monthly Purchase Break Up";
                }
                else if (RptTab == 4)
                {
                    // The user sales report is the only one that uses both dates, and it ignores
                    // the mode flags.
                    RptTable = GetData.GetRptUserSalesStat(StrSrchFrom, StrSrchTo);
                    DgUserBillingSum.ItemsSource = RptTable.DefaultView;
                    RptPeriod = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") +
                                " To : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");
                    ReportName = "User Wise Sales Stat";
                }


            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so callers always get a table back.
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            } finally
            {
                AddProgress.IsActive = false;
            }
                return RptTable;
        }
    }
}
