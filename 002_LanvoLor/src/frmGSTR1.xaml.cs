/*
 * Code-behind for a WPF window that shows tax return reports for a date range taken from two date
 * pickers. A GSTFilingWindowViewModel is created as the window's DataContext, and the GSTR1 tab
 * (index 0) loads and uploads its data through it. Export and Print look at the selected tab index
 * to choose a FetchData query, call it with the pickers' dates as MM/dd/yyyy strings, and pass the
 * resulting DataTable to the Excel helper or to a print template. The view model is built once in
 * the constructor and built again when the window loads, so the Loaded instance is the one the
 * bindings use afterwards.
 */
using System;
using System.Data;
using System.Windows;
using System.Security.Cryptography;
using System.Reflection;



namespace LanvoLor
{
    public partial class frmGSTR1
    {
        /// <summary>
        /// Helper instances owned by this window; each handler uses them directly and the window
        /// never replaces them.
        /// </summary>
        WindowControlFlow WinCntrl = new WindowControlFlow();
        FetchData GetData = new FetchData();
        ExcelHelper Exc = new ExcelHelper();
        HUtil Util = new HUtil();
        /// <summary>
        /// Replaced on every ReFreshScreen call, and also set as the DataContext, so it and the
        /// bindings always refer to the same instance.
        /// </summary>
        private GSTFilingWindowViewModel GSTR1Filing;
        /// <summary>
        /// Stored from the constructor argument, empty until then.
        /// </summary>
        private string UserAccessLevel = "";

        public frmGSTR1(string UserAccessLevel)
        {
            InitializeComponent();
            // Builds and binds the view model before the access level is stored, so building it
            // does not depend on that value.
            ReFreshScreen();
            this.UserAccessLevel = UserAccessLevel;
        }

        /// <summary>
        /// Reloads the GSTR1 data through the view model whenever the first tab becomes selected;
        /// other tabs load nothing on selection.
        /// </summary>
        void TabControl_SelectionChanged_1(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The SelectionChanged event also bubbles up from child selectors such as a DataGrid
            // inside the tab; only the tab control's own selection reloads.
            if (!ReferenceEquals(e.OriginalSource, sender))
                return;
            if (RptTab.SelectedIndex == 0)
            {
                // The GSTR1 return is loaded through the view model, for the period the date
                // pickers are bound to.
                GSTR1Filing.LoadGSTR1Report();
            }
            else if (RptTab.SelectedIndex == 1)
            {

            }
        }

        /// <summary>
        /// Refresh only acts on the GSTR1 tab; on any other tab it does nothing, and the date
        /// strings and table below are not passed anywhere.
        /// </summary>
        private void cmdClsRefresh_Click_1(object sender, RoutedEventArgs e)
        {
            string FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            DataTable DtTemp = new DataTable();
            if (RptTab.SelectedIndex == 0)
            {
                // The view model loads the period the date pickers are bound to.
                GSTR1Filing.LoadGSTR1Report();
            }
            else if (RptTab.SelectedIndex == 1)
            {

            }
            
        }

        private void cmdClsExport_Click_1(object sender, RoutedEventArgs e)
        {
            // SelectedDate is nullable; Convert.ToDateTime on a null value gives
            // DateTime.MinValue, so an empty picker queries from 01/01/0001.
            string FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            string HeaderStr = string.Empty;
            string ReportName = string.Empty;
            // The header shows day first while the queries get month first; for day 5 of month 3
            // the query string is "03/05/yyyy" and the header reads "05/03/yyyy". In custom
            // formats the "/" is the culture's date separator.
            HeaderStr = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") + " To : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");

            // If no branch below matches, as for index 8 or any index past 11, this empty table
            // and an empty ReportName are what get exported.
            DataTable DtTemp = new DataTable();
            if (RptTab.SelectedIndex == 0)
            {
                DtTemp = GetData.GetRptSalesInvoiceWiseTax(FromDate, ToDate);
                // On the first tab, the export also rebinds the sales grid to the freshly fetched
                // table, so the grid shows exactly what goes to Excel.
                DgSalesStat.ItemsSource = DtTemp.DefaultView; ReportName = "Sales Invoice Statement";
            }
            else if (RptTab.SelectedIndex == 1)
            {
                DtTemp = GetData.GetRptPurchaseInvoiceWiseTax(FromDate, ToDate);
                ReportName = "Purchase Invoice Statement";
            }
            else if (RptTab.SelectedIndex == 2)
            {
                DtTemp = GetData.GetRptDebitNoteVoucherWiseTax(FromDate, ToDate);
                ReportName = "Debit Note Invoice Wise Statement";
            }

            else if (RptTab.SelectedIndex == 3)
            {
                DtTemp = GetData.GetRptCreditNoteVoucherWiseTax(FromDate, ToDate);
                ReportName = "Credit Note Invoice Wise Statement";
            }

            else if (RptTab.SelectedIndex == 4)
            {
                DtTemp = GetData.GetRptSalesCategoryWiseTax(FromDate, ToDate);
                ReportName = "Sales Commodity Wise Statement";
            }
            else if (RptTab.SelectedIndex == 5)
            {
                DtTemp = GetData.GetRptPurchaseCategoryWiseTax(FromDate, ToDate);
                ReportName = "Purchase Commodity Wise Statement";
            }

            else if (RptTab.SelectedIndex == 6)
            {
                DtTemp = GetData.GetRptCreditNoteCategoryWiseTax(FromDate, ToDate);
                ReportName = "Credit Note Commodity Wise Statement";
            }
            else if (RptTab.SelectedIndex == 7)
            {
                DtTemp = GetData.GetRptDebitNoteCategoryWiseTax(FromDate, ToDate);
                ReportName = "Debit Note Commodity Wise Statement";
            }

            else if (RptTab.SelectedIndex == 9)
            {
                DtTemp = GetData.GetRptSalesInvoiceWiseTaxPercentageWise(FromDate, ToDate);
                ReportName = "Sales Tax% Wise Statement";
            }

            else if (RptTab.SelectedIndex == 10)
            {
                DtTemp = GetData.GetRptPurchaseInvoiceWiseTaxPercentageWise(FromDate, ToDate);
                ReportName = "Purchase Tax% Wise Statement";
            }

            else if (RptTab.SelectedIndex == 11)
            {
                DtTemp = GetData.GetRptVatClosingStk(FromDate, ToDate);
                ReportName = "Closing Stock Statement";
            }

            // The DataTable is converted to a recordset for the Excel helper, which writes
            // Book1.xls under the application path with the report name and the date-range header.
            Exc.RecordSetToExcel(Util.ConvertToRecordset(DtTemp), HorizonMainClass.SftInfo.AppPath, "Book1.xls", ReportName, HeaderStr, true, false);
        } 

        /// <summary>
        /// Creates a new view model and makes it the DataContext, which moves every binding,
        /// including the date pickers, onto the new instance.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GSTR1Filing = new GSTFilingWindowViewModel();
                this.DataContext = GSTR1Filing;

            }
            catch (Exception ex)
            {
                // Errors are logged with the class's full name and this method's name, then
                // swallowed, so the window stays open with whatever view model it had before.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs ReFreshScreen a second time, discarding the view model made in the constructor
            // along with any state set on it before the window loaded.
            ReFreshScreen();
        }

        /// <summary>
        /// Uses the same tab-to-query mapping as Export but picks a print template for each tab;
        /// tabs 9 and 10 both use the RptStatistics template and differ only in data and title.
        /// </summary>
        private void cmdClsPrint_Click_1(object sender, RoutedEventArgs e)
        {
            string FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DataTable DtTemp = new DataTable();
            WindowsPrint Print=new WindowsPrint();
            DataStructs.ReportProperties DataRpt=new DataStructs.ReportProperties();
            // The report properties carry the dates as DateTime values, not the formatted strings
            // used for the queries.
            DataRpt.RptFromDate=Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            DataRpt.RptToDate=Convert.ToDateTime(DtpSrchTo.SelectedDate);

            if (RptTab.SelectedIndex == 0)
            {
                DtTemp = GetData.GetRptSalesInvoiceWiseTax(FromDate, ToDate);
                
                DataRpt.ReportName = "KVAT Sales Invoice Statement";
                DataRpt.ReportTemplateName = "RptKVATSalesInvoiceStatement";
                
            }

            else if (RptTab.SelectedIndex == 1)
            {
                DtTemp = GetData.GetRptPurchaseInvoiceWiseTax(FromDate, ToDate);
               
                DataRpt.ReportName = "KVAT Purchase Invoice Statement";
                DataRpt.ReportTemplateName = "RptKVATPurchaseInvoiceStatement";
            }

            else if (RptTab.SelectedIndex == 2)
            {
                DtTemp = GetData.GetRptDebitNoteVoucherWiseTax(FromDate, ToDate);
                
                DataRpt.ReportName = "KVAT Debit Note Statement";
                DataRpt.ReportTemplateName = "RptKVATDebitNoteStatement";
            }
            else if (RptTab.SelectedIndex == 3)
            {
                DtTemp = GetData.GetRptCreditNoteVoucherWiseTax(FromDate, ToDate);
                
                DataRpt.ReportName = "KVAT Credit Note Statement";
                DataRpt.ReportTemplateName = "RptKVATCreditNoteStatement";
            }

            else if (RptTab.SelectedIndex == 4)
            {
                DtTemp = GetData.GetRptSalesCategoryWiseTax(FromDate, ToDate);
               
                DataRpt.ReportName = "KVAT Commodity Wise Sales";
                DataRpt.ReportTemplateName = "RptKVATCommodityWiseSales";
            }

            else if (RptTab.SelectedIndex == 5)
            {
                DtTemp = GetData.GetRptPurchaseCategoryWiseTax(FromDate, ToDate);
                
                DataRpt.ReportName = "KVAT Commodity Wise Purchase";
                DataRpt.ReportTemplateName = "RptKVATCommodityWisePurchase";
            }

            else if (RptTab.SelectedIndex == 6)
            {
                DtTemp = GetData.GetRptCreditNoteCategoryWiseTax(FromDate, ToDate);
               
                DataRpt.ReportName = "KVAT Commodity Wise Credit Notes";
                DataRpt.ReportTemplateName = "RptKVATCommodityWiseCreditNotes";
            }

            else if (RptTab.SelectedIndex == 7)
            {
                DtTemp = GetData.GetRptDebitNoteCategoryWiseTax(FromDate, ToDate);
                
                DataRpt.ReportName = "KVAT Commodity Wise Debit Notes";
                DataRpt.ReportTemplateName = "RptKVATCommodityWiseDebitNotes";
            }

            else if (RptTab.SelectedIndex == 9)
            {
                DtTemp = GetData.GetRptSalesInvoiceWiseTaxPercentageWise(FromDate, ToDate);
               
                DataRpt.ReportName = "KVAT Tax% Wise Sales Invoice Statement";
                DataRpt.ReportTemplateName = "RptStatistics";
            }

            else if (RptTab.SelectedIndex == 10)
            {
                DtTemp = GetData.GetRptPurchaseInvoiceWiseTaxPercentageWise(FromDate, ToDate);
               
                DataRpt.ReportName = "KVAT Tax% Wise Purchase Invoice Statement";
                DataRpt.ReportTemplateName = "RptStatistics";
            }

            else if (RptTab.SelectedIndex == 11)
            {
                DtTemp = GetData.GetRptVatClosingStk(FromDate, ToDate);
                
                DataRpt.ReportName = "Kvat Closing Stock Report";
                DataRpt.ReportTemplateName = "RptKVATClosingStock";
            }
            // With no matching tab branch, the empty table is printed with no report or template
            // name set.
            Print.PrintDynamicReport(DtTemp, DataRpt);

        }

        /// <summary>
        /// Despite its name, this prints Form10 from its own query for the picker range, whatever
        /// tab is selected.
        /// </summary>
        private void cmdForm10Refresh_Click(object sender, RoutedEventArgs e)
        {
            string FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DataTable DtTemp = new DataTable();
            WindowsPrint Print = new WindowsPrint();
            DataStructs.ReportProperties DataRpt = new DataStructs.ReportProperties();
            DataRpt.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            DataRpt.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);

            DataRpt.ReportName = "Form10";
            DataRpt.ReportTemplateName = "RptForm10";
            Print.PrintForm10(GetData.RptGetForm10(FromDate, ToDate), DataRpt);
           
        }

        private void cmdForm10Export_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void cmdForm10WisePrint_Click(object sender, RoutedEventArgs e)
        {

        }

        private void cmdUplaod_Click(object sender, RoutedEventArgs e)
        {
            // Upload is only wired for the GSTR1 tab; on other tabs the button has no effect.
            if (RptTab.SelectedIndex == 0)
            {
                GSTR1Filing.UploadData();
            }
        }
    }
}
