/*
 * A WPF window that builds statistics reports for a date range and a set of checkbox filters,
 * shows each one in the grid of the selected tab, and can export or print it. A tab switch,
 * Refresh, Export and Print all call LoadReport. LoadReport reads the date pickers, checkboxes and
 * ledger combo, picks a FetchData query by tab index and the ledger-wise flag, binds the result to
 * that tab's grid, and records the dates and report name in ReportProp. Print relies on the
 * ReportProp values written by the LoadReport call made just before it. ReFreshScreen applies
 * control defaults, fills the ledger list and resets both dates to today; it runs from the
 * constructor and again on Loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Reflection;
using MahApps.Metro.Controls;



namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmStatistics.xaml
    /// </summary>
    public partial class frmStatistics : MetroWindow
    {
        #region

        /// <summary>
        /// Used both to apply default settings to every child control in ReFreshScreen and to read
        /// checkboxes as plain booleans in LoadReport.
        /// </summary>
        WindowControlFlow WinCntrl = new WindowControlFlow();
        /// <summary>
        /// Supplies the ledger list for the filter combo and every report query issued by
        /// LoadReport.
        /// </summary>
        FetchData GetData = new FetchData();
        ExcelHelper Exc = new ExcelHelper();
        
        HUtil Util = new HUtil();
        /// <summary>
        /// Shared between LoadReport and the print handler: each load overwrites the dates and
        /// template name, and the report name when a query branch runs. When a branch only shows
        /// "Select Ledger", the name from the previous load stays in place.
        /// </summary>
        DataStructs.ReportProperties ReportProp = new DataStructs.ReportProperties();
        string UserAccessLevel = "";

        #endregion

        /// <summary>
        /// InitializeComponent must run before ReFreshScreen, because the refresh touches named
        /// controls such as MainGrid, cmbFilterList and the date pickers. UserAccessLevel is stored
        /// only after that first refresh.
        /// </summary>
        public frmStatistics(string UserAccessLevel)
        {
            InitializeComponent();
            this.ReFreshScreen();     
            this.UserAccessLevel = UserAccessLevel;
        }

        private void TabControl_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a bubbling routed event, so selection changes in nested
            // selectors (grids, the ledger combo) also reach this handler. Only a change raised by
            // the tab control itself goes on to reload the report.
            if (e.OriginalSource != sender) return;
            DataTable Dt = new DataTable();
            // The returned table is discarded; the call matters for its side effects of binding
            // the tab's grid and updating ReportProp. Convert.ToBoolean turns a null IsChecked
            // into false, so an indeterminate checkbox means non-ledger-wise.
            Dt = LoadReport(RptTab.SelectedIndex,Convert.ToBoolean(chkLedgerWise.IsChecked));
           
        }

        private void cmdClsRefresh_Click_1(object sender, RoutedEventArgs e)
        {
            DataTable Dt = new DataTable();
            // Reloads with the current filters, so the grid picks up any changes made since the
            // last load.
            Dt = LoadReport(RptTab.SelectedIndex, Convert.ToBoolean(chkLedgerWise.IsChecked));

        }

        private void cmdClsExport_Click_1(object sender, RoutedEventArgs e)
        {
            DataTable Dt = new DataTable();
            Dt = LoadReport(RptTab.SelectedIndex, Convert.ToBoolean(chkLedgerWise.IsChecked));
            // Exports whatever LoadReport returned, which can be an empty table when no ledger was
            // chosen or the query failed. The file name and application path are fixed here.
            Exc.RecordSetToExcel(Util.ConvertToRecordset(Dt), HorizonMainClass.SftInfo.AppPath, "Book1.xls", "", "", true, false);
        }

        #region DefaultMethods

        /// <summary>
        /// Safe to call repeatedly: each call reapplies control defaults, rebinds the ledger list
        /// and resets both dates to today, discarding any dates the user had picked. Any exception
        /// is logged rather than thrown.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList Ctrls = new GetChildControlsList();
                foreach (var c in Ctrls.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(c);
                }
                // The ledger list becomes the combo's ItemsSource; the selected value of this list
                // is later converted to an int and passed as the ledger id to the ledger-wise
                // queries.
                cmbFilterList.ItemsSource = GetData.GetInv_Name_Id_List("Ledger", 0, 0, 0, 0).DefaultView;
                // Setting both From and To to now makes the default report cover a single day.
                DtpSrchFrom.DisplayDate = DateTime.Now;
                DtpSrchFrom.SelectedDate = DateTime.Now;
                DtpSrchTo.DisplayDate = DateTime.Now;
                DtpSrchTo.SelectedDate = DateTime.Now;
            }
            catch (Exception ex)
            {
                // Errors are logged with the full class name and method name joined by a colon, so
                // the log shows where the failure happened.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        #endregion

        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs the full refresh a second time after the constructor's call, so the ledger list
            // and dates are reset once more when the window finishes loading.
            this.ReFreshScreen();
        }

        /// <summary>
        /// Changing the ledger does not reload anything; the user has to refresh, export, print or
        /// switch tabs to see the new ledger's figures.
        /// </summary>
        private void cmbFilterList_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {            
        }

        /// <summary>
        /// Index-driven dispatcher. RptTab must match the tab order in the XAML: 0 to 5 are sales,
        /// purchase, debit note, credit note, receipt and payment; 6 is journal; 8 is stock
        /// journal; 9 and 10 are the sales and purchase summary tabs; 11 and 12 are the item-wise
        /// GRN and delivery note status tabs. Index 7 and any index above 12 fall through and
        /// return an empty table.
        /// </summary>
        private DataTable LoadReport(int RptTab,bool LedgerWise=false)
        {
            // A null SelectedDate is boxed as null, and Convert.ToDateTime turns it into
            // DateTime.MinValue. The custom format puts the zero-padded month first, and the slash
            // stands for the current culture's date separator.
            string FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            // Each checkbox becomes a bool here and is turned into 1 or 0 by Convert.ToInt32 when
            // passed to the non-ledger-wise queries.
            bool IsInterState = WinCntrl.ChkBoxVal(chkIsInterState);
            bool IsBranch = WinCntrl.ChkBoxVal(chkIsBranch); ;
            bool IsForm45 = WinCntrl.ChkBoxVal(chkIsForm45);
            bool IsTaxExempted = WinCntrl.ChkBoxVal(chkIsTaxExempted);
            bool IsAll = WinCntrl.ChkBoxVal(chkAll);
            
            // Starts as an empty, non-null table and is returned unchanged whenever no query runs
            // or a query throws, so callers can always read Rows.Count.
            DataTable Dt = new DataTable();
            // The report dates are stored before the query runs, so they are updated even when the
            // query fails or no ledger is selected.
            ReportProp.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            ReportProp.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            // Every tab shares one print template; only ReportName tells the reports apart.
            ReportProp.ReportTemplateName = "RptStatistics";
            try
            {
                if (RptTab == 0)
                {
                    // The ledger-wise variant ignores all five checkbox filters and filters only
                    // by the selected ledger id.
                    if (!LedgerWise)
                    {
                        Dt = GetData.GetRptSaleStat(FromDate, ToDate, Convert.ToInt32(IsInterState), Convert.ToInt32(IsBranch), Convert.ToInt32(IsForm45), Convert.ToInt32(IsTaxExempted), Convert.ToInt32(IsAll));
                        DgSalesStat.ItemsSource = Dt.DefaultView;
                        ReportProp.ReportName = "Sales Summary";
                    }
                    else
                    {
                        // With no ledger chosen, the user is prompted, Dt stays empty and the grid
                        // keeps whatever it showed before.
                        if (cmbFilterList.SelectedValue != null)
                        {
                            Dt = GetData.GetRptSalesStatLedgerWise(FromDate, ToDate, Convert.ToInt32(cmbFilterList.SelectedValue));
                            DgSalesStat.ItemsSource = Dt.DefaultView;
                            ReportProp.ReportName = "Ledger Wise Sales Summary";
                        }
                        else
                        {
                            MessageBox.Show("Select Ledger");
                        }
                    }

                }
                else if (RptTab == 1)
                {
                    if (!LedgerWise)
                    {
                        Dt = GetData.GetRptPurchaseStat(FromDate, ToDate, Convert.ToInt32(IsInterState), Convert.ToInt32(IsBranch), Convert.ToInt32(IsForm45), Convert.ToInt32(IsTaxExempted), Convert.ToInt32(IsAll));
                        DgPurchaseStat.ItemsSource = Dt.DefaultView;
                        ReportProp.ReportName = "Purchase Summary";
                    }
                    else
                    {
                        if (cmbFilterList.SelectedValue != null)
                        {
                            Dt = GetData.GetRptPurchaseStatLedgerWise(FromDate, ToDate, Convert.ToInt32(cmbFilterList.SelectedValue));
                            DgPurchaseStat.ItemsSource = Dt.DefaultView;
                            ReportProp.ReportName = "Ledger Wise Purchase Summary";
                        }
                        else
                        {
                            MessageBox.Show("Select Ledger");
                        }
                    }
                }
                else if (RptTab == 2)
                {
                    if (!LedgerWise)
                    {
                        Dt = GetData.GetRptDebitNoteStat(FromDate, ToDate, Convert.ToInt32(IsInterState), Convert.ToInt32(IsBranch), Convert.ToInt32(IsForm45), Convert.ToInt32(IsTaxExempted), Convert.ToInt32(IsAll));
                        DgDebitNoteStat.ItemsSource = Dt.DefaultView;
                        ReportProp.ReportName = "Debit Note Summary";
                    }
                    else
                    {
                        if (cmbFilterList.SelectedValue != null)
                        {
                            Dt = GetData.GetRptDebitNoteStatLedgerWise(FromDate, ToDate, Convert.ToInt32(cmbFilterList.SelectedValue));
                            DgDebitNoteStat.ItemsSource = Dt.DefaultView;
                            ReportProp.ReportName = "Ledger Wise Debit Note Summary";
                        }
                        else
                        {
                            MessageBox.Show("Select Ledger");
                        }
                    }
                }
                else if (RptTab == 3)
                {
                    if (!LedgerWise)
                    {
                        Dt = GetData.GetRptCreditNoteStatStat(FromDate, ToDate, Convert.ToInt32(IsInterState), Convert.ToInt32(IsBranch), Convert.ToInt32(IsForm45), Convert.ToInt32(IsTaxExempted), Convert.ToInt32(IsAll));
                        DgCreditNoteStat.ItemsSource = Dt.DefaultView;
                        ReportProp.ReportName = "Credit Note Summary";
                    }
                    else
                    {
                        if (cmbFilterList.SelectedValue != null)
                        {
                            Dt = GetData.GetRptCreditNoteStatLedgerWise(FromDate, ToDate, Convert.ToInt32(cmbFilterList.SelectedValue));
                            DgCreditNoteStat.ItemsSource = Dt.DefaultView;
                            ReportProp.ReportName = "Ledger wise Credit Note Summary";
                        }
                        else
                        {
                            MessageBox.Show("Select Ledger");
                        }
                    }
                }
                else if (RptTab == 4)
                {
                    if (!LedgerWise)
                    {
                        Dt = GetData.GetRptRecieptStat(FromDate, ToDate, Convert.ToInt32(IsInterState), Convert.ToInt32(IsBranch), Convert.ToInt32(IsForm45), Convert.ToInt32(IsTaxExempted), Convert.ToInt32(IsAll));
                        DgRecieptStat.ItemsSource = Dt.DefaultView;
                        ReportProp.ReportName = "Reciept Summary";
                    }
                    else
                    {
                        if(cmbFilterList.SelectedValue!=null)
                        {
                            Dt = GetData.GetRecieptStatLedgerWise(FromDate, ToDate, Convert.ToInt32(cmbFilterList.SelectedValue));
                            DgRecieptStat.ItemsSource = Dt.DefaultView;
                            ReportProp.ReportName = "Ledger wise Reciept Summary";
                        }
                        else
                        {
                            MessageBox.Show("Select Ledger");
                        }
                    }

                }
                else if (RptTab == 5)
                {
                    if (!LedgerWise)
                    {
                        Dt = GetData.GetRptPaymentStat(FromDate, ToDate, Convert.ToInt32(IsInterState), Convert.ToInt32(IsBranch), Convert.ToInt32(IsForm45), Convert.ToInt32(IsTaxExempted), Convert.ToInt32(IsAll));
                        DgPaymentStat.ItemsSource = Dt.DefaultView;
                        ReportProp.ReportName = "Payment Summary";
                    }
                    else
                    {
                        if(cmbFilterList.SelectedValue!=null)
                        {
                            Dt = GetData.GetRptPaymentStatLedgerWise(FromDate, ToDate,Convert.ToInt32(cmbFilterList.SelectedValue));
                            DgPaymentStat.ItemsSource = Dt.DefaultView;
                            ReportProp.ReportName = "Ledger wise Payment Summary";
                        }
                        else
                        {
                            MessageBox.Show("Select Ledger");
                       }
                    }
                }
                else if (RptTab == 6)
                {
                    // Journal and stock journal reports take only the date range and ignore both
                    // the ledger-wise flag and the checkboxes.
                    Dt = GetData.GetRptJournalStat(FromDate, ToDate);
                    DgJournalStat.ItemsSource = Dt.DefaultView;
                    ReportProp.ReportName = "Journal Summary";
                }
                else if (RptTab == 8)
                {
                    Dt = GetData.GetRptStockJournalStat(FromDate, ToDate);
                    DgStockJournalStat.ItemsSource = Dt.DefaultView;
                    ReportProp.ReportName = "Stock Journal Summary";
                }
                else if (RptTab == 9)
                {
                    if (!LedgerWise)
                    {
                        Dt = GetData.GetRptSalesStatSummary(FromDate, ToDate, Convert.ToInt32(IsInterState), Convert.ToInt32(IsBranch), Convert.ToInt32(IsForm45), Convert.ToInt32(IsTaxExempted), Convert.ToInt32(IsAll));
                        DgSalesSummary.ItemsSource = Dt.DefaultView;
                        // This tab uses the same report name as tab 0, so printouts of the two are
                        // titled the same.
                        ReportProp.ReportName = "Sales Summary";
                    }
                    else
                    {
                        if (cmbFilterList.SelectedValue != null)
                        {
                            Dt = GetData.GetRptSalesStatSummaryLedgerWise(FromDate, ToDate, Convert.ToInt32(cmbFilterList.SelectedValue));
                            DgSalesSummary.ItemsSource = Dt.DefaultView;
                            ReportProp.ReportName = "Ledger wise Sales Summary";
                        }
                        else
                        {
                            MessageBox.Show("Select Ledger");
                        }
                    }

                }
                else if (RptTab == 10)
                {
                    if (!LedgerWise)
                    {
                        Dt = GetData.GetRptPurchaseStatSummary(FromDate, ToDate, Convert.ToInt32(IsInterState), Convert.ToInt32(IsBranch), Convert.ToInt32(IsForm45), Convert.ToInt32(IsTaxExempted), Convert.ToInt32(IsAll));
                        DgPurchaseSummary.ItemsSource = Dt.DefaultView;
                        ReportProp.ReportName = "Purchase Summary";
                    }
                    else
                    {
                        if (cmbFilterList.SelectedValue != null)
                        {
                            Dt = GetData.GetRptPurchaseStatSummaryLedgerWise(FromDate, ToDate, Convert.ToInt32(cmbFilterList.SelectedValue));
                            DgPurchaseSummary.ItemsSource = Dt.DefaultView;
                            ReportProp.ReportName = "Ledger wise Purchase Summary";
                        }
                        else
                        {
                            MessageBox.Show("Select Ledger");
                        }
                    }

                }
                else if (RptTab == 11)
                {
                    // Unlike the ledger-wise branches, this tab always applies the combo's
                    // selection, even when ledger-wise is unchecked, and sends 0 when nothing is
                    // selected instead of prompting.
                    Dt = GetData.GetRptGRNItemwiseStatusReport(FromDate, ToDate,cmbFilterList.SelectedValue==null?0:Convert.ToInt32(cmbFilterList.SelectedValue));
                    DgGRNStatusItemwise.ItemsSource = Dt.DefaultView;
                    ReportProp.ReportName = "Item Wise GRN Status";
                }
                else if (RptTab == 12)
                {
                    // Same handling as tab 11: the combo's selection is applied whether or not
                    // ledger-wise is checked, and 0 is sent when nothing is selected.
                    Dt = GetData.GetRptDelNoteItemwiseStatusReport(FromDate, ToDate,cmbFilterList.SelectedValue==null?0:Convert.ToInt32(cmbFilterList.SelectedValue));
                    DgDelNStatusItemwise.ItemsSource = Dt.DefaultView;
                    ReportProp.ReportName = "Item Wise Delivery Note Status";
                }
            }
            catch(Exception ex)
            {
                // Logged like ReFreshScreen's errors; the table built so far, usually empty, is
                // still returned.
                Util.ErrLogger(ex.Message.ToString(),this.GetType().FullName.ToString()+":"+MethodBase.GetCurrentMethod().Name,true);
            }
            return Dt;
        }



        private void cmdClsPrint_Click_1(object sender, RoutedEventArgs e)
        {
            DataTable Dt = new DataTable();
            // Reloading right before printing keeps ReportProp's name and dates in step with the
            // table being printed.
            Dt = LoadReport(RptTab.SelectedIndex, Convert.ToBoolean(chkLedgerWise.IsChecked));
            // An empty table, whether from no data, a missing ledger (after the "Select Ledger"
            // prompt) or a failed query, ends in this message instead of a blank printout.
            if (Dt.Rows.Count != 0)
            {
                WindowsPrint Prnt = new WindowsPrint();
                Prnt.PrintDynamicReport(Dt, ReportProp);
            }
            else
            {
                MessageBox.Show("No Records to Print");
            }

        }

      
    }
}
