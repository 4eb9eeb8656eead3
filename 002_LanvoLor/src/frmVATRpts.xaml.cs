/*
 * Shows VAT tax reports for a date range picked in two date pickers, with one report per tab of
 * RptTab. Changing tab or pressing Refresh turns the picked dates into MM/dd/yyyy strings, asks
 * FetchData for the DataTable that matches the selected tab index and binds it to that tab's grid.
 * Export and Print fetch the same table again and pass it to ExcelHelper or WindowsPrint, with a
 * caption or report template chosen by the same index. A separate Form 10 area renders its report
 * into an XPS document shown in documentViewer, which the Form 10 export and print handlers read
 * back, so its Refresh must run before them. ReFreshScreen resets the child controls and sets both
 * dates to today; it runs from the constructor and again on Loaded.
 */
namespace LanvoLor
{
    #region NameSpaces

    using System;
    using System.Data;
    using System.Globalization;
    using System.Reflection;
    using CodeReason.Reports;
    using System.Windows.Xps.Packaging;
    using MahApps.Metro.Controls;

    #endregion

    /// <summary>
    /// Interaction logic for frmVatRpts.xaml
    /// </summary>
    public partial class frmVatRpts : MetroWindow
    {
        #region Class Members

        /// <summary>
        /// Helper objects shared by every handler in the window: WinCntrl resets control defaults,
        /// GetData runs the report queries, Exc writes the Excel export and Util converts tables
        /// and logs errors.
        /// </summary>
        WindowControlFlow WinCntrl = new WindowControlFlow();
        FetchData GetData = new FetchData();
        ExcelHelper Exc = new ExcelHelper();
        HUtil Util = new HUtil();

        /// <summary>
        /// Holds the access level handed in by the caller; it is stored here and not read by the
        /// handlers in this class.
        /// </summary>
        string UserAccessLevel = "";

        #endregion

        #region Constructor

        /// <summary>
        /// The caller supplies the user's access level when it opens the report window.
        /// </summary>
        public frmVatRpts(string UserAccessLevel)
        {
            // InitializeComponent must run first, because ReFreshScreen walks MainGrid and sets
            // the date pickers, and those controls only exist after the XAML is loaded.
            InitializeComponent();
            this.ReFreshScreen();
            this.UserAccessLevel = UserAccessLevel;
        }

        #endregion

        /// <summary>
        /// Loads the report for a tab as soon as the user switches to it, so each grid shows data
        /// for the current date range without pressing Refresh.
        /// </summary>
        private void TabControl_SelectionChanged_1(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectionChangedEventArgs is a routed event that also bubbles up from the DataGrids
            // and DatePickers inside the tabs, so only a change raised by RptTab itself reloads a
            // report; without this check, selecting a grid row would query the database again.
            if (e.OriginalSource != this.RptTab) return;
            // A cleared picker has a null SelectedDate, and Convert.ToDateTime turns null into
            // DateTime.MinValue, so the query then receives "01/01/0001" instead of failing.
            string fromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            // The invariant culture keeps "/" as the date separator, so the string passed to
            // FetchData does not depend on the machine's regional settings.
            string toDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

            // A new table per call; each branch replaces it with the table returned by FetchData,
            // so nothing carries over between reports.
            DataTable Dt = new DataTable();

            // The tab index decides both the query and the target grid: 0-3 are invoice and note
            // statements, 4-7 are commodity-wise, 9-10 are tax-percentage-wise and 11 is closing
            // stock. Index 8 matches no branch, so selecting it loads no grid here.
            if (this.RptTab.SelectedIndex == 0)
            {
                Dt.Clear();
                // The grid binds to the table's DefaultView, so the rows it shows are exactly the
                // rows FetchData returned for the chosen range.
                Dt = GetData.GetRptSalesInvoiceWiseTax(fromDate, toDate);
                DgSalesStat.ItemsSource = Dt.DefaultView;
            }
            else if (this.RptTab.SelectedIndex == 1)
            {
                Dt.Clear();
                Dt = GetData.GetRptPurchaseInvoiceWiseTax(fromDate, toDate);
                DgPurchaseStat.ItemsSource = Dt.DefaultView;
            }
            else if (this.RptTab.SelectedIndex == 2)
            {
                Dt.Clear();
                Dt = GetData.GetRptDebitNoteVoucherWiseTax(fromDate, toDate);
                DgDebitNoteStat.ItemsSource = Dt.DefaultView;
            }
            else if (this.RptTab.SelectedIndex == 3)
            {
                Dt.Clear();
                Dt = GetData.GetRptCreditNoteVoucherWiseTax(fromDate, toDate);
                DgCreditNoteStat.ItemsSource = Dt.DefaultView;
            }
            else if (this.RptTab.SelectedIndex == 4)
            {
                Dt.Clear();
                Dt = GetData.GetRptSalesCategoryWiseTax(fromDate, toDate);
                DgSalesComWise.ItemsSource = Dt.DefaultView;
            }
            else if (this.RptTab.SelectedIndex == 5)
            {
                Dt.Clear();
                Dt = GetData.GetRptPurchaseCategoryWiseTax(fromDate, toDate);
                DgPurchaseComWise.ItemsSource = Dt.DefaultView;
            }
            else if (this.RptTab.SelectedIndex == 6)
            {
                Dt.Clear();
                Dt = GetData.GetRptCreditNoteCategoryWiseTax(fromDate, toDate);
                DgCNoteComWise.ItemsSource = Dt.DefaultView;
            }
            else if (this.RptTab.SelectedIndex == 7)
            {
                Dt.Clear();
                Dt = GetData.GetRptDebitNoteCategoryWiseTax(fromDate, toDate);
                DgDNoteComWise.ItemsSource = Dt.DefaultView;
            }
            else if (this.RptTab.SelectedIndex == 9)
            {
                Dt.Clear();
                Dt = GetData.GetRptSalesInvoiceWiseTaxPercentageWise(fromDate, toDate);
                DgSalesStatTaxPercentWise.ItemsSource = Dt.DefaultView;
            }
            else if (this.RptTab.SelectedIndex == 10)
            {
                Dt.Clear();
                Dt = GetData.GetRptPurchaseInvoiceWiseTaxPercentageWise(fromDate, toDate);
                DgPurchaseStatTaxPercentWise.ItemsSource = Dt.DefaultView;
            }
            else if (this.RptTab.SelectedIndex == 11)
            {
                Dt.Clear();
                Dt = GetData.GetRptVatClosingStk(fromDate, toDate);
                DgClosingStock.ItemsSource = Dt.DefaultView;
            }
        }

        /// <summary>
        /// Reloads only the report on the currently selected tab with the dates now in the pickers,
        /// using the same index-to-query mapping as the tab change handler; use it after editing
        /// the dates, since changing a date alone does not reload anything.
        /// </summary>
        private void cmdClsRefresh_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            string fromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            string toDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

            // Unlike the tab handler, there is no OriginalSource check here, because a button
            // click always means an explicit reload.
            DataTable Dt = new DataTable();

            if (this.RptTab.SelectedIndex == 0)
            {
                Dt.Clear();
                Dt = GetData.GetRptSalesInvoiceWiseTax(fromDate, toDate);
                DgSalesStat.ItemsSource = Dt.DefaultView;
            }
            else if (this.RptTab.SelectedIndex == 1)
            {
                Dt.Clear();
                Dt = GetData.GetRptPurchaseInvoiceWiseTax(fromDate, toDate);
                DgPurchaseStat.ItemsSource = Dt.DefaultView;
            }
            else if (this.RptTab.SelectedIndex == 2)
            {
                Dt.Clear();
                Dt = GetData.GetRptDebitNoteVoucherWiseTax(fromDate, toDate);
                DgDebitNoteStat.ItemsSource = Dt.DefaultView;
            }
            else if (this.RptTab.SelectedIndex == 3)
            {
                Dt.Clear();
                Dt = GetData.GetRptCreditNoteVoucherWiseTax(fromDate, toDate);
                DgCreditNoteStat.ItemsSource = Dt.DefaultView;
            }
            else if (this.RptTab.SelectedIndex == 4)
            {
                Dt.Clear();
                Dt = GetData.GetRptSalesCategoryWiseTax(fromDate, toDate);
                DgSalesComWise.ItemsSource = Dt.DefaultView;
            }
            else if (this.RptTab.SelectedIndex == 5)
            {
                Dt.Clear();
                Dt = GetData.GetRptPurchaseCategoryWiseTax(fromDate, toDate);
                DgPurchaseComWise.ItemsSource = Dt.DefaultView;
            }
            else if (this.RptTab.SelectedIndex == 6)
            {
                Dt.Clear();
                Dt = GetData.GetRptCreditNoteCategoryWiseTax(fromDate, toDate);
                DgCNoteComWise.ItemsSource = Dt.DefaultView;
            }
            else if (this.RptTab.SelectedIndex == 7)
            {
                Dt.Clear();
                Dt = GetData.GetRptDebitNoteCategoryWiseTax(fromDate, toDate);
                DgDNoteComWise.ItemsSource = Dt.DefaultView;
            }
            else if (this.RptTab.SelectedIndex == 9)
            {
                Dt.Clear();
                Dt = GetData.GetRptSalesInvoiceWiseTaxPercentageWise(fromDate, toDate);
                DgSalesStatTaxPercentWise.ItemsSource = Dt.DefaultView;
            }
            else if (this.RptTab.SelectedIndex == 10)
            {
                Dt.Clear();
                Dt = GetData.GetRptPurchaseInvoiceWiseTaxPercentageWise(fromDate, toDate);
                DgPurchaseStatTaxPercentWise.ItemsSource = Dt.DefaultView;
            }
            else if (this.RptTab.SelectedIndex == 11)
            {
                Dt.Clear();
                Dt = GetData.GetRptVatClosingStk(fromDate, toDate);
                DgClosingStock.ItemsSource = Dt.DefaultView;
            }
        }

        /// <summary>
        /// Refetches the current tab's report and its grid, then writes the same table to an Excel
        /// workbook with a caption naming the report and a line stating the date range.
        /// </summary>
        private void cmdClsExport_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            string fromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            string toDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            string WhereCndtn = string.Empty;
            string HeadCaption = string.Empty;

            // This caption text is for people, so it uses day/month/year and the current culture;
            // in a custom format "/" is the culture's date separator, so it can print as "-" or
            // "." on other regional settings. The query strings above stay invariant MM/dd/yyyy.
            WhereCndtn = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") + " " + "To : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");

            DataTable Dt = new DataTable();

            // Same index mapping as Refresh, and each branch also sets the sheet heading; an index
            // with no branch leaves Dt empty and HeadCaption blank.
            if (RptTab.SelectedIndex == 0)
            {
                Dt = GetData.GetRptSalesInvoiceWiseTax(fromDate, toDate);
                DgSalesStat.ItemsSource = Dt.DefaultView;
                HeadCaption = "Sales Invoice Statement";
            }
            else if (RptTab.SelectedIndex == 1)
            {
                Dt = GetData.GetRptPurchaseInvoiceWiseTax(fromDate, toDate);
                DgPurchaseStat.ItemsSource = Dt.DefaultView;
                HeadCaption = "Purchase Invoice Statement";
            }
            else if (RptTab.SelectedIndex == 2)
            {

                Dt = GetData.GetRptDebitNoteVoucherWiseTax(fromDate, toDate);
                DgDebitNoteStat.ItemsSource = Dt.DefaultView;
                HeadCaption = "Debit Note Invoice Wise Statement";
            }
            else if (RptTab.SelectedIndex == 3)
            {

                Dt = GetData.GetRptCreditNoteVoucherWiseTax(fromDate, toDate);
                DgCreditNoteStat.ItemsSource = Dt.DefaultView;
                HeadCaption = "Credit Note Invoice Wise Statement";
            }
            else if (RptTab.SelectedIndex == 4)
            {

                Dt = GetData.GetRptSalesCategoryWiseTax(fromDate, toDate);
                DgSalesComWise.ItemsSource = Dt.DefaultView;
                HeadCaption = "Sales Commodity Wise Statement";
            }
            else if (RptTab.SelectedIndex == 5)
            {

                Dt = GetData.GetRptPurchaseCategoryWiseTax(fromDate, toDate);
                DgPurchaseComWise.ItemsSource = Dt.DefaultView;
                HeadCaption = "Purchase Commodity Wise Statement";
            }
            else if (RptTab.SelectedIndex == 6)
            {

                Dt = GetData.GetRptCreditNoteCategoryWiseTax(fromDate, toDate);
                DgCNoteComWise.ItemsSource = Dt.DefaultView;
                HeadCaption = "Credit Note Commodity Wise Statement";
            }
            else if (RptTab.SelectedIndex == 7)
            {

                Dt = GetData.GetRptDebitNoteCategoryWiseTax(fromDate, toDate);
                DgDNoteComWise.ItemsSource = Dt.DefaultView;
                HeadCaption = "Debit Note Commodity Wise Statement";
            }
            else if (RptTab.SelectedIndex == 9)
            {

                Dt = GetData.GetRptSalesInvoiceWiseTaxPercentageWise(fromDate, toDate);
                DgSalesStatTaxPercentWise.ItemsSource = Dt.DefaultView;
                HeadCaption = "Sales Tax% Wise Statement";
            }
            else if (RptTab.SelectedIndex == 10)
            {

                Dt = GetData.GetRptPurchaseInvoiceWiseTaxPercentageWise(fromDate, toDate);
                DgPurchaseStatTaxPercentWise.ItemsSource = Dt.DefaultView;
                HeadCaption = "Purchase Tax% Wise Statement";
            }
            else if (RptTab.SelectedIndex == 11)
            {
                Dt = GetData.GetRptVatClosingStk(fromDate, toDate);
                DgClosingStock.ItemsSource = Dt.DefaultView;
                HeadCaption = "Closing Stock Statement";
            }

            // The table is converted to a recordset by Util and written as Book1.xls under the
            // application path, with HeadCaption as the title and WhereCndtn as the range line.
            this.Exc.RecordSetToExcel(Util.ConvertToRecordset(Dt), HorizonMainClass.SftInfo.AppPath, "Book1.xls", HeadCaption, WhereCndtn, true, false);

        }

        #region Other Functions

        /// <summary>
        /// Refresh Screen with default Values.
        /// </summary>
        public void ReFreshScreen()
        {
            // Any failure while resetting controls is logged and swallowed, so the window still
            // opens with whatever state was reached.
            try
            {
                GetChildControlsList GCCl = new GetChildControlsList();

                // Each child control that GetChildControlsList returns for MainGrid is reset
                // through WinCntrl.ApplyDefaults, so text fields and grids return to their initial
                // state before the dates are set below.
                foreach (var ctrl in GCCl.GetChildren(this.MainGrid, 5))
                {
                    this.WinCntrl.ApplyDefaults(ctrl);
                }

                // Both pickers start on today, so the first report a user opens covers a single
                // day until they widen the range. DisplayDate is set too, so the calendar opens on
                // the current month.
                DtpSrchFrom.DisplayDate = DateTime.Now;
                DtpSrchFrom.SelectedDate = (DateTime.Now);
                DtpSrchTo.DisplayDate = DateTime.Now;
                DtpSrchTo.SelectedDate = (DateTime.Now);
            }
            catch (Exception Ex)
            {
                // The log entry names the failing spot as "full type name:method name", with the
                // method name taken through reflection, here ReFreshScreen.
                this.Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                return;
            }
        }
        #endregion

        /// <summary>
        /// Runs the reset again once the window is loaded; it repeats the work done in the
        /// constructor.
        /// </summary>
        private void DormeFenWindowTmpl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                this.ReFreshScreen();

            }
            catch (Exception Ex)
            {
                // Logs with the same "type:method" label as ReFreshScreen, here naming the Loaded
                // handler.
                this.Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                return;
            }
        }

        /// <summary>
        /// Prints the current tab's report: it fetches the table for the range and passes it to
        /// WindowsPrint together with a ReportProperties that names the report and its template.
        /// </summary>
        private void cmdClsPrint_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            string fromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            string toDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

            DataTable Dt = new DataTable();
            WindowsPrint WPrint = new WindowsPrint();
            DataStructs.ReportProperties RptProperties = new DataStructs.ReportProperties();
            // The raw DateTime values, not the query strings, go into the report properties, so
            // the printed header can format the range itself.
            RptProperties.RptFromDate = Convert.ToDateTime(this.DtpSrchFrom.SelectedDate);
            RptProperties.RptToDate = Convert.ToDateTime(this.DtpSrchTo.SelectedDate);

            // Each branch pairs a query with a report title and a template name; tabs 9 and 10
            // share the "RptStatistics" template and differ only in the data and the title.
            if (this.RptTab.SelectedIndex == 0)
            {
                Dt.Clear();
                Dt = GetData.GetRptSalesInvoiceWiseTax(fromDate, toDate);
                RptProperties.ReportName = "KVAT Sales Invoice Statement";
                RptProperties.ReportTemplateName = "RptKVATSalesInvoiceStatement";
            }
            else if (this.RptTab.SelectedIndex == 1)
            {
                Dt.Clear();
                Dt = GetData.GetRptPurchaseInvoiceWiseTax(fromDate, toDate);
                RptProperties.ReportName = "KVAT Purchase Invoice Statement";
                RptProperties.ReportTemplateName = "RptKVATPurchaseInvoiceStatement";
            }
            else if (this.RptTab.SelectedIndex == 2)
            {
                Dt.Clear();
                Dt = GetData.GetRptDebitNoteVoucherWiseTax(fromDate, toDate);
                RptProperties.ReportName = "KVAT Debit Note Statement";
                RptProperties.ReportTemplateName = "RptKVATDebitNoteStatement";
            }
            else if (this.RptTab.SelectedIndex == 3)
            {
                Dt.Clear();
                Dt = GetData.GetRptCreditNoteVoucherWiseTax(fromDate, toDate);
                RptProperties.ReportName = "KVAT Credit Note Statement";
                RptProperties.ReportTemplateName = "RptKVATCreditNoteStatement";
            }
            else if (this.RptTab.SelectedIndex == 4)
            {
                Dt.Clear();
                Dt = GetData.GetRptSalesCategoryWiseTax(fromDate, toDate);
                RptProperties.ReportName = "KVAT Commodity Wise Sales";
                RptProperties.ReportTemplateName = "RptKVATCommodityWiseSales";
            }
            else if (this.RptTab.SelectedIndex == 5)
            {
                Dt.Clear();
                Dt = GetData.GetRptPurchaseCategoryWiseTax(fromDate, toDate);
                RptProperties.ReportName = "KVAT Commodity Wise Purchase";
                RptProperties.ReportTemplateName = "RptKVATCommodityWisePurchase";
            }
            else if (this.RptTab.SelectedIndex == 6)
            {
                Dt.Clear();
                Dt = GetData.GetRptCreditNoteCategoryWiseTax(fromDate, toDate);
                RptProperties.ReportName = "KVAT Commodity Wise Credit Notes";
                RptProperties.ReportTemplateName = "RptKVATCommodityWiseCreditNotes";
            }
            else if (this.RptTab.SelectedIndex == 7)
            {
                Dt.Clear();
                Dt = GetData.GetRptDebitNoteCategoryWiseTax(fromDate, toDate);
                RptProperties.ReportName = "KVAT Commodity Wise Debit Notes";
                RptProperties.ReportTemplateName = "RptKVATCommodityWiseDebitNotes";
            }
            else if (this.RptTab.SelectedIndex == 9)
            {
                Dt.Clear();
                Dt = GetData.GetRptSalesInvoiceWiseTaxPercentageWise(fromDate, toDate);
                RptProperties.ReportName = "KVAT Tax% Wise Sales Invoice Statement";
                RptProperties.ReportTemplateName = "RptStatistics";
            }
            else if (this.RptTab.SelectedIndex == 10)
            {
                Dt.Clear();
                Dt = GetData.GetRptPurchaseInvoiceWiseTaxPercentageWise(fromDate, toDate);
                RptProperties.ReportName = "KVAT Tax% Wise Purchase Invoice Statement";
                RptProperties.ReportTemplateName = "RptStatistics";
            }
            else if (this.RptTab.SelectedIndex == 11)
            {
                Dt.Clear();
                Dt = GetData.GetRptVatClosingStk(fromDate, toDate);
                RptProperties.ReportName = "Kvat Closing Stock Report";
                RptProperties.ReportTemplateName = "RptKVATClosingStock";
            }

            // Dt and RptProperties are used as the branches left them; for an index with no
            // branch, both the table and the report name stay empty.
            WPrint.PrintDynamicReport(Dt, RptProperties);
        }

        /// <summary>
        /// Builds the Form 10 report for the picked range and shows it in documentViewer instead of
        /// a grid; the export and print handlers below work on whatever this leaves in the viewer.
        /// </summary>
        private void cmdForm10Refresh_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string fromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            string toDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

            DataTable Dt = new DataTable();

            WindowsPrint WPrint = new WindowsPrint();
            DataStructs.ReportProperties RptProperties = new DataStructs.ReportProperties();
            RptProperties.RptFromDate = Convert.ToDateTime(this.DtpSrchFrom.SelectedDate);
            RptProperties.RptToDate = Convert.ToDateTime(this.DtpSrchTo.SelectedDate);
            // Form 10 uses a fixed report name and the RptForm10 template, with the range from the
            // pickers.
            RptProperties.ReportName = "Form10";
            RptProperties.ReportTemplateName = "RptForm10";

            // PrintForm10 renders the RptGetForm10 data into an XPS document and returns it; the
            // viewer then shows that document's fixed document sequence.
            XpsDocument Xpsdoc = WPrint.PrintForm10(GetData.RptGetForm10(fromDate, toDate), RptProperties);

            documentViewer.Document = Xpsdoc.GetFixedDocumentSequence();

        }

        /// <summary>
        /// Writes the Form 10 shown by Refresh as Form10.xps and Form10.Pdf under the application
        /// path, as the bill and ledger statement exports do.
        /// </summary>
        private void cmdForm10Export_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The export reads the document currently in documentViewer, so Form 10 Refresh must
            // have run first; the cast on the write line needs the viewer to hold a
            // FixedDocumentSequence.
            string XpsFile = HorizonMainClass.SftInfo.AppPath + "Form10.xps";
            // File.Delete does nothing when the file is absent. Deleting first means the
            // XpsDocument below creates a new package rather than opening an earlier Form10.xps.
            System.IO.File.Delete(XpsFile);
            // The using block disposes the package, which closes Form10.xps before the converter
            // reads it on the next step.
            using (XpsDocument Xpsdoc = new XpsDocument(XpsFile, System.IO.FileAccess.ReadWrite))
            {
                XpsDocument.CreateXpsDocumentWriter(Xpsdoc).Write((System.Windows.Documents.FixedDocumentSequence)documentViewer.Document);
            }
            // The saved XPS file is then converted to Form10.Pdf in the same folder, so both files
            // reflect the same report.
            HorizonPDF.Xps.XpsConverter.Convert(XpsFile, HorizonMainClass.SftInfo.AppPath + "Form10.Pdf", 0);
        }

        private void cmdForm10WisePrint_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // DocumentViewer.Print opens the system print dialog for the document now in the
            // viewer, so it prints the Form 10 produced by the last Refresh.
            documentViewer.Print();
        }




    }
}
