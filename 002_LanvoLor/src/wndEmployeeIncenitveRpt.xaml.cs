/*
 * Shows employee incentive, cash statement and receipt reports in a WPF window for a date range
 * taken from two date pickers. Each report tab index maps to one FetchData query. Switching tabs,
 * Refresh and Export rerun the query for the selected tab and bind its DataTable to that tab's
 * grid, and Export also sends the table to Excel. A search textbox linked to DisplayGrid lets the
 * user pick an employee. Enter in that grid stores the returned id in EmplId, which the receipt
 * Refresh, Export and Print handlers then reuse.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Data.OleDb;



namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmEmployeeIncentiveRpt.xaml
    /// </summary>
    public partial class frmEmployeeIncentiveRpt : MahApps.Metro.Controls.MetroWindow
    {
        #region Class Variables
        WindowControlFlow WinCntrl = new WindowControlFlow();
        FetchData GetData = new FetchData();

        ExcelHelper Exc = new ExcelHelper();

        HUtil Util = new HUtil();

        /// <summary>
        /// Lookup list behind DisplayGrid. GotFocusHandler refills it, and the key handlers filter
        /// it as the user types.
        /// </summary>
        DataTable DispGridData = new DataTable();

        /// <summary>
        /// Set from the constructor argument after ReFreshScreen has run. ReFreshScreen does not
        /// read it, so that order makes no difference.
        /// </summary>
        string UserAccessLevel = "";

        /// <summary>
        /// Stays 0 until an employee is chosen in DisplayGrid. All three receipt handlers send
        /// whatever value it holds at that moment.
        /// </summary>
        int EmplId;

        #endregion Class Variables

        #region Constructors
        public frmEmployeeIncentiveRpt(string UserAccessLevel)
        {
            InitializeComponent();
            ReFreshScreen();
            this.UserAccessLevel = UserAccessLevel;
    }
        #endregion Constructors

        #region UI to Delegate


        /// <summary>
        /// SelectionChanged bubbles up from child selectors such as the date pickers and grids
        /// inside the tabs. The OriginalSource test keeps those events from re-running a report, so
        /// only a real tab switch reloads data.
        /// </summary>
        private void TabControl_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != RptTab)
            {
                return;
            }

            // SelectedDate is a nullable DateTime boxed to object, and Convert.ToDateTime turns
            // null into DateTime.MinValue. In the custom format, "/" becomes the current culture's
            // date separator, so a culture that uses dots yields dots instead of slashes.
            string DtFrom = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string DtTo = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DataTable dt = new DataTable();
            // Index 0 is the category-wise sales/delivery incentive, 1 the cash statement, and 3
            // the bill-wise incentive. For any other index no query runs and no grid is rebound.
            if (RptTab.SelectedIndex == 0)
            {
                dt = GetData.GetRptCatwizeSalDelIncentive(DtFrom, DtTo);
                DgSalesDelIncentive.ItemsSource = dt.DefaultView;
            }
            else if (RptTab.SelectedIndex == 1)
            {
                dt = GetData.GetRptGetEmployeeCashSatement(DtFrom, DtTo);
                DgCashCollectionStat.ItemsSource = dt.DefaultView;
            }
            else if (RptTab.SelectedIndex == 3)
            {
                dt = GetData.GetRptCatwizeSalDelIncentiveBillWise(DtFrom, DtTo);
                DgSalesDelIncentiveBillWise.ItemsSource = dt.DefaultView;
            }
        }

        #endregion UI to Delegate

        #region Methods

        /// <summary>
        /// Same tab-to-query dispatch as the tab handler, so the user can rerun a report after
        /// changing the dates without switching tabs.
        /// </summary>
        private void cmdClsRefresh_Click_1(object sender, RoutedEventArgs e)
        {
            string DtFrom = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string DtTo = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DataTable dt = new DataTable();
            if (RptTab.SelectedIndex == 0)
            {
                dt = GetData.GetRptCatwizeSalDelIncentive(DtFrom, DtTo);
                DgSalesDelIncentive.ItemsSource = dt.DefaultView;
            }
            else if (RptTab.SelectedIndex == 1)
            {
                dt = GetData.GetRptGetEmployeeCashSatement(DtFrom, DtTo);
                DgCashCollectionStat.ItemsSource = dt.DefaultView;
            }
            else if (RptTab.SelectedIndex == 3)
            {
                dt = GetData.GetRptCatwizeSalDelIncentiveBillWise(DtFrom, DtTo);
                DgSalesDelIncentiveBillWise.ItemsSource = dt.DefaultView;
            }
        }

        /// <summary>
        /// Reloads the selected tab's report into its grid and then exports that same table.
        /// </summary>
        private void cmdClsExport_Click_1(object sender, RoutedEventArgs e)
        {
            string DtFrom = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string DtTo = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DataTable dt = new DataTable();
            if (RptTab.SelectedIndex == 0)
            {
                dt = GetData.GetRptCatwizeSalDelIncentive(DtFrom, DtTo);
                DgSalesDelIncentive.ItemsSource =  dt.DefaultView;
            }
            else if (RptTab.SelectedIndex == 1)
            {
                dt = GetData.GetRptGetEmployeeCashSatement(DtFrom, DtTo);
                DgCashCollectionStat.ItemsSource = dt.DefaultView;
            }
            else if (RptTab.SelectedIndex == 3)
            {
                dt = GetData.GetRptCatwizeSalDelIncentiveBillWise(DtFrom, DtTo);
                DgSalesDelIncentiveBillWise.ItemsSource = dt.DefaultView;
            }

            // For a tab other than 0, 1 or 3, dt is still the empty table created above, so that
            // empty table is what gets exported.
            Exc.RecordSetToExcel(Util.ConvertToRecordset(dt), HorizonMainClass.SftInfo.AppPath, "Book1.xls", "", "", true, false);
        }
        #endregion Methods


        /// <summary>
        /// Applies WinCntrl's default settings to each child control that GetChildren returns for
        /// MainGrid. It then sets both pickers to today, so the starting range covers a single day.
        /// Any exception is passed to ErrLogger instead of being thrown out of the constructor.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
               

                GetChildControlsList GetChildControlsObj = new GetChildControlsList();

                foreach (object ObjContols in GetChildControlsObj.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(ObjContols);
                }

                DtpSrchFrom.DisplayDate = DateTime.Now;
                DtpSrchFrom.SelectedDate = DateTime.Now;

                DtpSrchTo.DisplayDate = DateTime.Now;
                DtpSrchTo.SelectedDate  = DateTime.Now;
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Everything this window needs is set up in the constructor through ReFreshScreen.
        /// </summary>
        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            // Do Nothing
        }

        #region Search Data Grid & Logic
        /// <summary>
        /// Runs only when the focused control is an HTextBox. The textbox's BoundToDataGrid flag
        /// decides whether DisplayGrid gets a fresh lookup list.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            if ((sender is HTextBox))
            {
                try
                {
                    DisplayGrid.GridRowCount = 0;

                    HTextBox txtSearch = (HTextBox)sender;

                    txtSearch.IsEmpty = false;
                    txtSearch.SelectAll();

                    if (txtSearch.BoundToDataGrid == true)
                    {

                        DispGridData.Clear();
                        // GridContentName records which list the grid is showing.
                        // KeyPressHandlerDataGrid uses it later to find this textbox again.
                        DisplayGrid.GridContentName = txtSearch.GridDataName;

                        // Loads the list named by the textbox's GridDataName and replaces the
                        // table the field refers to. Filtering then starts from the text already
                        // in the box.
                        DispGridData = GetData.GetInv_Name_Id_List(txtSearch.GridDataName,0,0,0,0);

                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);

                        WinCntrl.FilterDTableData(txtSearch, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
                catch (Exception etxt)
                {
                    Util.ErrLogger(etxt.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }
        /// <summary>
        /// Return, Back and Down are passed to WinCntrl for any sender before the HTextBox test.
        /// Only other keys reach the filtering branch.
        /// </summary>
        private void KeyPressHandler(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == System.Windows.Input.Key.Return)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                }
                else if (e.Key == System.Windows.Input.Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData, "");
                }
                else if (e.Key == System.Windows.Input.Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else if ((sender is HTextBox))
                {
                    HTextBox txtSearch = (HTextBox)sender;

                    if (txtSearch.BoundToDataGrid == true)
                    {
                        
                        // Narrows DispGridData to the current text after each ordinary key press.
                        WinCntrl.FilterDTableData(txtSearch, DisplayGrid, DispGridData, "");
                    }
                }
            }
            catch (Exception etxt)
            {
                Util.ErrLogger(etxt.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Handles keys typed while focus is in DisplayGrid.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                DataTable dt = new DataTable();
                
                // Source Control
                HTextBox txtb = WinCntrl.GetSourceTextbox(StkLedgerGrid, DisplayGrid.GridContentName);

                if (e.Key == Key.Return)
                {
                    int result = 0;

                    // Marking the event handled stops the DataGrid's own Enter behaviour, which
                    // would otherwise move the selection to the next row.
                    e.Handled = true;

                    result = WinCntrl.DataGridEnterKeyFlowHandler(txtb, DisplayGrid);

                    // The int returned for the chosen row becomes the employee id used by every
                    // later receipt query.
                    EmplId = result;
                    string DtFrom = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                    string DtTo = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

                    dt = GetData.GetRptEmplWiseReciepts(DtFrom, DtTo,EmplId);
                    DgRecieptStat.ItemsSource = dt.DefaultView;
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    // Sets the grid's IsEnterKeyPressed flag before focus returns to the source
                    // textbox, so the user can go on typing the search.
                    DisplayGrid.IsEnterKeyPressed = true;
                    txtb.Focus();
                }
            }
            catch (Exception etxt)
            {
                Util.ErrLogger(etxt.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }  
        #endregion

        /// <summary>
        /// Reruns the receipt report for the stored EmplId. If no employee has been picked, EmplId
        /// is still 0.
        /// </summary>
        private void cmdColStatRefresh_Click(object sender, RoutedEventArgs e)
        {
            string DtFrom = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string DtTo = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DataTable dt = new DataTable();


            dt = GetData.GetRptEmplWiseReciepts(DtFrom, DtTo, EmplId);
            DgRecieptStat.ItemsSource = dt.DefaultView;
            
        }

        private void cmdColStatExport_Click(object sender, RoutedEventArgs e)
        {
            string DtFrom = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string DtTo = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DataTable dt = new DataTable();


            dt = GetData.GetRptEmplWiseReciepts(DtFrom, DtTo, EmplId);
            // The export runs before the grid is rebound, so the grid only shows the new table
            // once the export has finished.
            Exc.RecordSetToExcel(Util.ConvertToRecordset(dt), HorizonMainClass.SftInfo.AppPath, "Book1.xls", "", "", true, false);

            DgRecieptStat.ItemsSource = dt.DefaultView;

        }

        /// <summary>
        /// Prints the receipt report without rebinding DgRecieptStat.
        /// </summary>
        private void cmdColStatPrint_Click(object sender, RoutedEventArgs e)
        {

            string DtFrom = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string DtTo = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DataTable dt = new DataTable();
            

            dt = GetData.GetRptEmplWiseReciepts(DtFrom, DtTo, EmplId);

            WindowsPrint Print = new WindowsPrint();
            DataStructs.ReportProperties PrintRptProp;
            PrintRptProp = new DataStructs.ReportProperties();
            // The print layout gets the dates as DateTime values, not the "MM/dd/yyyy" strings
            // that are sent to the query.
            PrintRptProp.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            PrintRptProp.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            PrintRptProp.ReportName = "Employee Wise Collection";
            // Template name and title are passed along with the table to WindowsPrint.PrintReport.
            PrintRptProp.ReportTemplateName = "RptEmployeeWiseCollection";
            Print.PrintReport(dt, PrintRptProp, 0);
        }

}
}
