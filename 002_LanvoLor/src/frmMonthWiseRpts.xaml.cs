/*
 * Shows sixteen monthly reports on the tabs of RptTab and lets the user refresh, export or print
 * the one on the selected tab. There are four reports each for sales, purchases, credit notes and
 * debit notes: break up, break up summary, ledger wise and ledger wise summary. The filter option
 * buttons choose item, category or group mode; this sets exactly one of three flags and fills
 * cmbFilterList with the matching name list, and a pick in that combo sets the one matching id.
 * Every action reads RptTab.SelectedIndex and repeats the same index-to-query mapping, so
 * reordering the tabs changes which query each tab runs. ReFreshScreen puts everything back to
 * item mode and today's dates.
 */
using System;
using System.Data;
using MahApps.Metro;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Data.SQLite;
using System.Reflection;
using System.Security.Principal;
using TextBox = System.Windows.Controls.TextBox;


namespace LanvoLor
{
    public partial class frmMonthWiseRpts : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised only through NotifyPropertyChanged; it is the member INotifyPropertyChanged
        /// requires.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Applies default settings to each control that ReFreshScreen finds under MainGrid.
        /// </summary>
        readonly WindowControlFlow WinCntrl = new WindowControlFlow();
        /// <summary>
        /// Every report and every filter-list query in this window goes through this one instance.
        /// </summary>
        readonly FetchData GetData = new FetchData();
        /// <summary>
        /// Used only by the export handler to write the selected report to a spreadsheet.
        /// </summary>
        readonly ExcelHelper Exc = new ExcelHelper();
        /// <summary>
        /// Converts report tables for export and logs errors caught in ReFreshScreen.
        /// </summary>
        readonly HUtil Util = new HUtil();

        /// <summary>
        /// At most one of these ids is nonzero, the one matching the checked filter option. They
        /// are set from the combo selection and passed only to the ledger-wise queries; the option
        /// handler and ReFreshScreen reset all three to 0.
        /// </summary>
        int ItemId = 0, CatId = 0, GrpId = 0;
        /// <summary>
        /// Holds the name/id list bound to cmbFilterList; each option change replaces it with a new
        /// table.
        /// </summary>
        DataTable ComboData = new DataTable();
        /// <summary>
        /// Mode flags: exactly one is true after ReFreshScreen or an option change. They reach the
        /// break up queries as 0/1 ints, so the default item mode sends (1, 0, 0).
        /// </summary>
        bool ItemFlg = true, CatFlg =false, GrpFlg = false;
        /// <summary>
        /// Stored by the constructor after the first ReFreshScreen has already run.
        /// </summary>
        private string UserAccessLevel = "";


        /// <summary>
        /// Runs ReFreshScreen once after InitializeComponent, so the controls it touches already
        /// exist. The Loaded handler runs it a second time.
        /// </summary>
        public frmMonthWiseRpts(string UserAccessLevel)
        {
            InitializeComponent();
            ReFreshScreen();
            this.UserAccessLevel = UserAccessLevel;
        
        }

        private void TabControl_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes from grids inside the tabs bubble up here; only react to the tab
            // control's own selection.
            if (!ReferenceEquals(e.OriginalSource, sender))
            {
                return;
            }

            // A date picker with no selection boxes to null, which Convert.ToDateTime turns into
            // DateTime.MinValue. STo would then be "01/01/0001". Only STo is passed on, and only
            // to the summary queries.
            string Sfrom = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string STo = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            DataTable SetData = new DataTable();


            // Cases come in groups of four: 0 sales, 4 purchase, 8 credit note, 12 debit note.
            // Within a group, +0 is break up (flags), +1 break up summary (STo and flags), +2
            // ledger wise (ids) and +3 ledger wise summary (STo and ids). For example, index 6 is
            // 4 + 2, so it runs purchase ledger wise with ItemId, CatId and GrpId. An index
            // outside 0 to 15 matches no case and leaves every grid as it was.
            switch (RptTab.SelectedIndex)
            {
                case 0:
                    // Convert.ToInt32 maps true to 1 and false to 0. In category mode this call
                    // passes (0, 1, 0).
                    SetData = GetData.GetRptMonthlySalesBreakUp(Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    // Binding DefaultView replaces whatever the grid showed before with this
                    // query's rows.
                    DgSalesBreakup.ItemsSource = SetData.DefaultView;
                    break;
                case 1:
                    SetData = GetData.GetRptMonthlySalesBreakUpSummary(STo, Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgSalesBreakupSum.ItemsSource = SetData.DefaultView;
                    break;
                case 2:
                    // The ids stay 0 until a cmbFilterList selection sets one of them.
                    SetData = GetData.GetRptMonthlySalesLedgerWise(ItemId, CatId, GrpId);
                    DgSalesLedgerWise.ItemsSource = SetData.DefaultView;
                    break;
                case 3:
                    // Summary variants get the To date as an MM/dd/yyyy string in addition to the
                    // same filters.
                    SetData = GetData.GetRptMonthlySalesLedgerWiseSummary(STo,ItemId, CatId, GrpId);
                    DgSalesLedgerWiseSum.ItemsSource = SetData.DefaultView;
                    break;
                case 4:
                    // Same call shape as case 0, but for purchases. The purchase, credit note and
                    // debit note groups repeat the sales pattern.
                    SetData = GetData.GetRptMonthlyPurchaseBreakUp(Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgPurchaseBreakup.ItemsSource = SetData.DefaultView;
                    break;
                case 5:
                    SetData = GetData.GetRptMonthlyPurchaseBreakUpSummary(STo, Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgPurchaseBreakupSum.ItemsSource = SetData.DefaultView;
                    break;
                case 6:
                    SetData = GetData.GetRptMonthlyPurchaseLedgerWise(ItemId, CatId, GrpId);
                    DgPurchaseLedgerWise.ItemsSource = SetData.DefaultView;
                    break;
                case 7:
                    SetData = GetData.GetRptMonthlyPurchaseLedgerWiseSummary(STo, ItemId, CatId, GrpId);
                    DgPurchaseLedgerWiseSum.ItemsSource = SetData.DefaultView;
                    break;
                case 8:
                    // Credit note group, indexes 8 to 11.
                    SetData = GetData.GetRptMonthlyCreditNoteBreakUp(Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgCreditNoteBreakup.ItemsSource = SetData.DefaultView;
                    break;
                case 9:
                    SetData = GetData.GetRptMonthlyCreditNoteBreakUpSummary(STo, Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgCreditNoteBreakupSum.ItemsSource = SetData.DefaultView;
                    break;
                case 10:
                    SetData = GetData.GetRptMonthlyCreditNoteLedgerWise(ItemId, CatId, GrpId);
                    DgCreditNoteLedgerWise.ItemsSource = SetData.DefaultView;
                    break;
                case 11:
                    SetData = GetData.GetRptMonthlyCreditNoteLedgerWiseSummary(STo, ItemId, CatId, GrpId);
                    DgCreditNoteLedgerWiseSum.ItemsSource = SetData.DefaultView;
                    break;
                case 12:
                    // Debit note group, indexes 12 to 15.
                    SetData = GetData.GetRptMonthlyDebitNoteBreakUp(Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgDebitNoteBreakup.ItemsSource = SetData.DefaultView;
                    break;
                case 13:
                    SetData = GetData.GetRptMonthlyDebitNoteBreakUpSummary(STo, Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgDebitNoteBreakupSum.ItemsSource = SetData.DefaultView;
                    break;
                case 14:
                    SetData = GetData.GetRptMonthlyDebitNoteLedgerWise(ItemId, CatId, GrpId);
                    DgDebitNoteLedgerWise.ItemsSource = SetData.DefaultView;
                    break;
                case 15:
                    SetData = GetData.GetRptMonthlyDebitNoteLedgerWiseSummary(STo, ItemId, CatId, GrpId);
                    DgDebitNoteLedgerWiseSum.ItemsSource = SetData.DefaultView;
                    break;
            }
        }

        /// <summary>
        /// Re-runs the selected tab's query with the current dates, flags and ids. The mapping is
        /// identical to the tab-change handler, so any change to one case must be repeated here, in
        /// the export, print and filter-selection handlers, and in the tab handler.
        /// </summary>
        private void cmdClsRefresh_Click_1(object sender, RoutedEventArgs e)
        {
            // Unselected pickers give DateTime.MinValue here, as in the tab handler.
            string Sfrom = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string STo = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            DataTable SetData = new DataTable();

            // Same four-per-kind layout as the tab handler: kind base 0, 4, 8 or 12 plus offset 0
            // to 3.
            switch (RptTab.SelectedIndex)
            {
                case 0:
                    // Break up reports pass flags only, so a combo selection does not change their
                    // arguments.
                    SetData = GetData.GetRptMonthlySalesBreakUp(Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgSalesBreakup.ItemsSource = SetData.DefaultView;
                    break;
                case 1:
                    SetData = GetData.GetRptMonthlySalesBreakUpSummary(STo, Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgSalesBreakupSum.ItemsSource = SetData.DefaultView;
                    break;
                case 2:
                    // Ledger-wise reports pass the ids, so a combo selection narrows these
                    // results.
                    SetData = GetData.GetRptMonthlySalesLedgerWise(ItemId, CatId, GrpId);
                    DgSalesLedgerWise.ItemsSource = SetData.DefaultView;
                    break;
                case 3:
                    SetData = GetData.GetRptMonthlySalesLedgerWiseSummary(STo,ItemId, CatId, GrpId);
                    DgSalesLedgerWiseSum.ItemsSource = SetData.DefaultView;
                    break;
                case 4:
                    // Purchase group starts here, at index 4.
                    SetData = GetData.GetRptMonthlyPurchaseBreakUp(Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgPurchaseBreakup.ItemsSource = SetData.DefaultView;
                    break;
                case 5:
                    SetData = GetData.GetRptMonthlyPurchaseBreakUpSummary(STo, Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgPurchaseBreakupSum.ItemsSource = SetData.DefaultView;
                    break;
                case 6:
                    SetData = GetData.GetRptMonthlyPurchaseLedgerWise(ItemId, CatId, GrpId);
                    DgPurchaseLedgerWise.ItemsSource = SetData.DefaultView;
                    break;
                case 7:
                    SetData = GetData.GetRptMonthlyPurchaseLedgerWiseSummary(STo, ItemId, CatId, GrpId);
                    DgPurchaseLedgerWiseSum.ItemsSource = SetData.DefaultView;
                    break;
                case 8:
                    // Credit note group starts here, at index 8.
                    SetData = GetData.GetRptMonthlyCreditNoteBreakUp(Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgCreditNoteBreakup.ItemsSource = SetData.DefaultView;
                    break;
                case 9:
                    SetData = GetData.GetRptMonthlyCreditNoteBreakUpSummary(STo, Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgCreditNoteBreakupSum.ItemsSource = SetData.DefaultView;
                    break;
                case 10:
                    SetData = GetData.GetRptMonthlyCreditNoteLedgerWise(ItemId, CatId, GrpId);
                    DgCreditNoteLedgerWise.ItemsSource = SetData.DefaultView;
                    break;
                case 11:
                    SetData = GetData.GetRptMonthlyCreditNoteLedgerWiseSummary(STo, ItemId, CatId, GrpId);
                    DgCreditNoteLedgerWiseSum.ItemsSource = SetData.DefaultView;
                    break;
                case 12:
                    // Debit note group starts here, at index 12.
                    SetData = GetData.GetRptMonthlyDebitNoteBreakUp(Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgDebitNoteBreakup.ItemsSource = SetData.DefaultView;
                    break;
                case 13:
                    SetData = GetData.GetRptMonthlyDebitNoteBreakUpSummary(STo, Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgDebitNoteBreakupSum.ItemsSource = SetData.DefaultView;
                    break;
                case 14:
                    SetData = GetData.GetRptMonthlyDebitNoteLedgerWise(ItemId, CatId, GrpId);
                    DgDebitNoteLedgerWise.ItemsSource = SetData.DefaultView;
                    break;
                case 15:
                    SetData = GetData.GetRptMonthlyDebitNoteLedgerWiseSummary(STo, ItemId, CatId, GrpId);
                    DgDebitNoteLedgerWiseSum.ItemsSource = SetData.DefaultView;
                    break;
            }
        }

        /// <summary>
        /// Re-queries the selected report, shows it in its grid, and sends the same table to a
        /// spreadsheet. The screen therefore matches exactly what was written.
        /// </summary>
        private void cmdClsExport_Click_1(object sender, RoutedEventArgs e)
        {
            string Sfrom = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string STo = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            // Passed to RecordSetToExcel unchanged as an empty string.
            string msg = string.Empty;
            string ReportHeader = string.Empty;

            // If no case matches, this empty table is what gets exported, with an empty
            // ReportHeader.
            DataTable SetData = new DataTable();


            // Same index mapping as refresh. Each case also sets the title that RecordSetToExcel
            // receives as the report header.
            switch (RptTab.SelectedIndex)
            {
                case 0:
                    SetData = GetData.GetRptMonthlySalesBreakUp(Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgSalesBreakup.ItemsSource = SetData.DefaultView;
                    // Header text for index 0. Each case below sets its own header alongside its
                    // query.
                    ReportHeader = "Monthly Sales Break Up";
                    break;
                case 1:
                    SetData = GetData.GetRptMonthlySalesBreakUpSummary(STo, Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgSalesBreakupSum.ItemsSource = SetData.DefaultView;
                    ReportHeader = "Monthly Sales Break Up Summary";
                    break;
                case 2:
                    SetData = GetData.GetRptMonthlySalesLedgerWise(ItemId, CatId, GrpId);
                    DgSalesLedgerWise.ItemsSource = SetData.DefaultView;
                    ReportHeader = "Monthly Sales Break Up Ledger Wise";
                    break;
                case 3:
                    SetData = GetData.GetRptMonthlySalesLedgerWiseSummary(STo,ItemId, CatId, GrpId);
                    DgSalesLedgerWiseSum.ItemsSource = SetData.DefaultView;
                    ReportHeader = "Monthly Sales Break Up Ledger Wise Summary";
                    break;
                case 4:
                    // Purchase group, indexes 4 to 7, each with its own header.
                    SetData = GetData.GetRptMonthlyPurchaseBreakUp(Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgPurchaseBreakup.ItemsSource = SetData.DefaultView;
                    ReportHeader = "Monthly Purchase Break Up";
                    break;
                case 5:
                    SetData = GetData.GetRptMonthlyPurchaseBreakUpSummary(STo, Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgPurchaseBreakupSum.ItemsSource = SetData.DefaultView;
                    ReportHeader = "Monthly Purchase Break Up Summary";
                    break;
                case 6:
                    SetData = GetData.GetRptMonthlyPurchaseLedgerWise(ItemId, CatId, GrpId);
                    DgPurchaseLedgerWise.ItemsSource = SetData.DefaultView;
                    ReportHeader = "Monthly Purchase Break Up Ledger Wise";
                    break;
                case 7:
                    SetData = GetData.GetRptMonthlyPurchaseLedgerWiseSummary(STo, ItemId, CatId, GrpId);
                    DgPurchaseLedgerWiseSum.ItemsSource = SetData.DefaultView;
                    ReportHeader = "Monthly Purchase Ledger Wise Summary";
                    break;
                case 8:
                    // Credit note group, indexes 8 to 11.
                    SetData = GetData.GetRptMonthlyCreditNoteBreakUp(Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgCreditNoteBreakup.ItemsSource = SetData.DefaultView;
                    ReportHeader = "Monthly Credit Note Break Up";
                    break;
                case 9:
                    SetData = GetData.GetRptMonthlyCreditNoteBreakUpSummary(STo, Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgCreditNoteBreakupSum.ItemsSource = SetData.DefaultView;
                    ReportHeader = "Monthly Credit Note Break Up Summary";
                    break;
                case 10:
                    SetData = GetData.GetRptMonthlyCreditNoteLedgerWise(ItemId, CatId, GrpId);
                    DgCreditNoteLedgerWise.ItemsSource = SetData.DefaultView;
                    ReportHeader = "Monthly Credit Note Break Up Ledger Wise";
                    break;
                case 11:
                    SetData = GetData.GetRptMonthlyCreditNoteLedgerWiseSummary(STo, ItemId, CatId, GrpId);
                    DgCreditNoteLedgerWiseSum.ItemsSource = SetData.DefaultView;
                    ReportHeader = "Monthly Credit Note Break Up Ledger Wise Summary";
                    break;
                case 12:
                    // Debit note group, indexes 12 to 15.
                    SetData = GetData.GetRptMonthlyDebitNoteBreakUp(Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgDebitNoteBreakup.ItemsSource = SetData.DefaultView;
                    ReportHeader = "Monthly Debit Note Break Up";
                    break;
                case 13:
                    SetData = GetData.GetRptMonthlyDebitNoteBreakUpSummary(STo, Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgDebitNoteBreakupSum.ItemsSource = SetData.DefaultView;
                    ReportHeader = "Monthly Debit Note Break Up Summary";
                    break;
                case 14:
                    SetData = GetData.GetRptMonthlyDebitNoteLedgerWise(ItemId, CatId, GrpId);
                    DgDebitNoteLedgerWise.ItemsSource = SetData.DefaultView;
                    ReportHeader = "Monthly Debit Note Break Up Ledger Wise";
                    break;
                case 15:
                    SetData = GetData.GetRptMonthlyDebitNoteLedgerWiseSummary(STo, ItemId, CatId, GrpId);
                    DgDebitNoteLedgerWiseSum.ItemsSource = SetData.DefaultView;
                    ReportHeader = "Monthly Debit Note Break Up Ledger Wise Summary";
                    break;
            }

            // The DataTable goes through Util.ConvertToRecordset before export. The file name
            // "Book1.xls" and the application path are the same on every export.
            Exc.RecordSetToExcel((Util.ConvertToRecordset(SetData)), HorizonMainClass.SftInfo.AppPath, "Book1.xls", ReportHeader, msg, true, false);
        }


        /// <summary>
        /// Returns the window to its starting state: control defaults, today's dates, item mode
        /// with no selection, and the item list in the combo. It runs from the constructor and
        /// again on Loaded.
        /// </summary>
        public void ReFreshScreen()
        {
            // Any exception stops the reset at that point and is logged. Steps already done stay
            // done.
            try
            {
                // Collects child controls of MainGrid so each one can get its defaults applied.
                GetChildControlsList ChildInspector = new GetChildControlsList();

                foreach (object __Item in ChildInspector.GetChildren(MainGrid,5))
                {
                    // WinCntrl decides what "defaults" means for each control type it is given.
                    WinCntrl.ApplyDefaults(__Item);
                }

                // Setting both DisplayDate and SelectedDate shows and selects today. Later queries
                // then get today's date instead of DateTime.MinValue.
                DtpSrchFrom.DisplayDate = DateTime.Now;
                DtpSrchFrom.SelectedDate = DateTime.Now;
                DtpSrchTo.DisplayDate = DateTime.Now;
                DtpSrchTo.SelectedDate = DateTime.Now;

                // Clearing the ids drops any earlier combo selection from the ledger-wise filters.
                ItemId = 0;
                CatId = 0;
                GrpId = 0;

                // Item mode is the default, so break up queries receive flags (1, 0, 0) after a
                // reset.
                ItemFlg = true;
                CatFlg = false;
                GrpFlg = false;

                // Empties the old table's rows before it is replaced. This is the table the combo
                // is still bound to at this point.
                ComboData.Clear();
                // "Items" is the same list kind the optAll branch of optFilter_Checked_1 loads.
                // The four zeros are passed as given.
                ComboData = GetData.GetInv_Name_Id_List("Items", 0, 0, 0, 0);
                cmbFilterList.ItemsSource = ComboData.DefaultView;
            }
            catch (Exception ex)
            {
                // The log source reads "Type:Method", for example
                // "LanvoLor.frmMonthWiseRpts:ReFreshScreen".
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Runs the full reset again once the window has loaded.
        /// </summary>
        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        /// <summary>
        /// Shared handler for the three filter options. It switches the mode flags and reloads
        /// cmbFilterList with the matching list. It does not re-query any report itself.
        /// </summary>
        private void optFilter_Checked_1(object sender, RoutedEventArgs e)
        {
            // The checked option fires this inside InitializeComponent, before cmbFilterList exists; the refresh fills it then.
            if (cmbFilterList == null) return;
            // Any id selected before belongs to the previous list, so all three are cleared.
            ItemId = 0;
            CatId = 0;
            GrpId = 0;

            // If no option is checked, the ids are still cleared but the flags and combo list stay
            // as they were.
            if (optAll.IsChecked == true)
            {
                ItemFlg = true;
                CatFlg = false;
                GrpFlg = false;

                // Item mode loads the "Items" list, the same list ReFreshScreen loads.
                ComboData = GetData.GetInv_Name_Id_List("Items", 0, 0, 0, 0);
                cmbFilterList.ItemsSource = ComboData.DefaultView;
            }
            else if (optCategoryWise.IsChecked == true)
            {
                ItemFlg = false;
                CatFlg = true;
                GrpFlg = false;

                // Category mode loads the "ICat" list.
                ComboData = GetData.GetInv_Name_Id_List("ICat", 0, 0, 0, 0);
                cmbFilterList.ItemsSource = ComboData.DefaultView;
            }
            else if (optGroupWise.IsChecked == true)
            {
                ItemFlg = false;
                CatFlg = false;
                GrpFlg = true;

                // Group mode loads the "IGrp" list.
                ComboData = GetData.GetInv_Name_Id_List("IGrp", 0, 0, 0, 0);
                cmbFilterList.ItemsSource = ComboData.DefaultView;
            }
        }

        /// <summary>
        /// Turns the combo selection into the one id that matches the checked option, then re-runs
        /// the selected tab's report. A null SelectedValue, as when the list is replaced, leaves
        /// all ids at 0.
        /// </summary>
        private void cmbFilterList_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            string Sfrom = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string STo = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            DataTable SetData = new DataTable();
            // Reset first so that only the id for the current mode can be nonzero.
            ItemId = 0;
            CatId = 0;
            GrpId = 0;

            if (optAll.IsChecked == true)
            {
                if (cmbFilterList.SelectedValue != null)
                {
                    // SelectedValue is converted through its string form; a value that is not
                    // numeric throws a FormatException here. For example, with optAll checked and
                    // value "12", ItemId becomes 12 while CatId and GrpId stay 0.
                    ItemId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
                }
            }
            else if (optCategoryWise.IsChecked == true)
            {
                if (cmbFilterList.SelectedValue != null)
                {
                    // Category mode: with value "7", CatId becomes 7 and the other two ids stay 0.
                    CatId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
                }
            }
            else if (optGroupWise.IsChecked == true)
            {
                if (cmbFilterList.SelectedValue != null)
                {
                    // Group mode sets only GrpId, in the same way.
                    GrpId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
                }
            }

            // Same mapping as refresh. Only the ledger-wise cases (offsets +2 and +3) pass the ids
            // just set.
            switch (RptTab.SelectedIndex)
            {
                case 0:
                    // This break up case passes flags, so it returns the same rows whatever is
                    // picked in the combo.
                    SetData = GetData.GetRptMonthlySalesBreakUp(Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgSalesBreakup.ItemsSource = SetData.DefaultView;
                    break;
                case 1:
                    SetData = GetData.GetRptMonthlySalesBreakUpSummary(STo, Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgSalesBreakupSum.ItemsSource = SetData.DefaultView;
                    break;
                case 2:
                    // Ledger-wise case: the id set above is applied here.
                    SetData = GetData.GetRptMonthlySalesLedgerWise(ItemId, CatId, GrpId);
                    DgSalesLedgerWise.ItemsSource = SetData.DefaultView;
                    break;
                case 3:
                    SetData = GetData.GetRptMonthlySalesLedgerWiseSummary(STo, ItemId, CatId, GrpId);
                    DgSalesLedgerWiseSum.ItemsSource = SetData.DefaultView;
                    break;
                case 4:
                    // Purchase group, indexes 4 to 7.
                    SetData = GetData.GetRptMonthlyPurchaseBreakUp(Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgPurchaseBreakup.ItemsSource = SetData.DefaultView;
                    break;
                case 5:
                    SetData = GetData.GetRptMonthlyPurchaseBreakUpSummary(STo, Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgPurchaseBreakupSum.ItemsSource = SetData.DefaultView;
                    break;
                case 6:
                    SetData = GetData.GetRptMonthlyPurchaseLedgerWise(ItemId, CatId, GrpId);
                    DgPurchaseLedgerWise.ItemsSource = SetData.DefaultView;
                    break;
                case 7:
                    SetData = GetData.GetRptMonthlyPurchaseLedgerWiseSummary(STo, ItemId, CatId, GrpId);
                    DgPurchaseLedgerWiseSum.ItemsSource = SetData.DefaultView;
                    break;
                case 8:
                    // Credit note group, indexes 8 to 11.
                    SetData = GetData.GetRptMonthlyCreditNoteBreakUp(Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgCreditNoteBreakup.ItemsSource = SetData.DefaultView;
                    break;
                case 9:
                    SetData = GetData.GetRptMonthlyCreditNoteBreakUpSummary(STo, Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgCreditNoteBreakupSum.ItemsSource = SetData.DefaultView;
                    break;
                case 10:
                    SetData = GetData.GetRptMonthlyCreditNoteLedgerWise(ItemId, CatId, GrpId);
                    DgCreditNoteLedgerWise.ItemsSource = SetData.DefaultView;
                    break;
                case 11:
                    SetData = GetData.GetRptMonthlyCreditNoteLedgerWiseSummary(STo, ItemId, CatId, GrpId);
                    DgCreditNoteLedgerWiseSum.ItemsSource = SetData.DefaultView;
                    break;
                case 12:
                    // Debit note group, indexes 12 to 15.
                    SetData = GetData.GetRptMonthlyDebitNoteBreakUp(Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgDebitNoteBreakup.ItemsSource = SetData.DefaultView;
                    break;
                case 13:
                    SetData = GetData.GetRptMonthlyDebitNoteBreakUpSummary(STo, Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    DgDebitNoteBreakupSum.ItemsSource = SetData.DefaultView;
                    break;
                case 14:
                    SetData = GetData.GetRptMonthlyDebitNoteLedgerWise(ItemId, CatId, GrpId);
                    DgDebitNoteLedgerWise.ItemsSource = SetData.DefaultView;
                    break;
                case 15:
                    SetData = GetData.GetRptMonthlyDebitNoteLedgerWiseSummary(STo, ItemId, CatId, GrpId);
                    DgDebitNoteLedgerWiseSum.ItemsSource = SetData.DefaultView;
                    break;
            }

        }

        /// <summary>
        /// Raises PropertyChanged for the given name. It does nothing when no handler is attached.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        /// <summary>
        /// Builds report properties from the date pickers, re-queries the selected report and hands
        /// both to WindowsPrint. Unlike export, it leaves the grids as they are.
        /// </summary>
        private void cmdClsPrint_Click_1(object sender, RoutedEventArgs e)
        {
            string Sfrom = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string STo = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            DataTable SetData = new DataTable();

            WindowsPrint wp = new WindowsPrint();
            // All sixteen reports share these properties; only ReportName changes per case.
            DataStructs.ReportProperties rp = new DataStructs.ReportProperties();
            // These dates are passed as DateTime values, not strings, so an empty picker gives
            // DateTime.MinValue.
            rp.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            rp.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            // Every tab prints through the same "RptMonthlyComparison" template.
            rp.ReportTemplateName = "RptMonthlyComparison";


            // Same index mapping as the other handlers. If no case matches, ReportName stays unset
            // and SetData stays the empty table.
            switch (RptTab.SelectedIndex)
            {
                case 0:
                    SetData = GetData.GetRptMonthlySalesBreakUp(Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    rp.ReportName = "Monthly Sales Break Up";
                    break;
                case 1:
                    SetData = GetData.GetRptMonthlySalesBreakUpSummary(STo, Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    rp.ReportName = "Monthly Sales Break Up Summary";
                    break;
                case 2:
                    SetData = GetData.GetRptMonthlySalesLedgerWise(ItemId, CatId, GrpId);
                    rp.ReportName = "Monthly Sales Break Up Ledger Wise";
                    break;
                case 3:
                    SetData = GetData.GetRptMonthlySalesLedgerWiseSummary(STo, ItemId, CatId, GrpId);
                    rp.ReportName = "Monthly Sales Break Up Ledger Wise Summary";
                    break;
                case 4:
                    // Purchase group, indexes 4 to 7.
                    SetData = GetData.GetRptMonthlyPurchaseBreakUp(Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    rp.ReportName = "Monthly Purchase Break Up";
                    break;
                case 5:
                    SetData = GetData.GetRptMonthlyPurchaseBreakUpSummary(STo, Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    rp.ReportName = "Monthly Purchase Break Up Summary";
                    break;
                case 6:
                    SetData = GetData.GetRptMonthlyPurchaseLedgerWise(ItemId, CatId, GrpId);
                    rp.ReportName = "Monthly Purchase Break Up Ledger Wise";
                    break;
                case 7:
                    SetData = GetData.GetRptMonthlyPurchaseLedgerWiseSummary(STo, ItemId, CatId, GrpId);
                    rp.ReportName = "Monthly Purchase Break Up Ledger Wise Summary";
                    break;
                case 8:
                    // Credit note group, indexes 8 to 11.
                    SetData = GetData.GetRptMonthlyCreditNoteBreakUp(Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    rp.ReportName = "Monthly Credit Note Break Up";
                    break;
                case 9:
                    SetData = GetData.GetRptMonthlyCreditNoteBreakUpSummary(STo, Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    rp.ReportName = "Monthly Credit Note Break Up Summary";
                    break;
                case 10:
                    SetData = GetData.GetRptMonthlyCreditNoteLedgerWise(ItemId, CatId, GrpId);
                    rp.ReportName = "Monthly Credit Note Break Up Ledger Wise";
                    break;
                case 11:
                    SetData = GetData.GetRptMonthlyCreditNoteLedgerWiseSummary(STo, ItemId, CatId, GrpId);
                    rp.ReportName = "Monthly Credit Note Break Up Ledger Wise Summary";
                    break;
                case 12:
                    // Debit note group, indexes 12 to 15.
                    SetData = GetData.GetRptMonthlyDebitNoteBreakUp(Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    rp.ReportName = "Monthly Debit Note Break Up";
                    break;
                case 13:
                    SetData = GetData.GetRptMonthlyDebitNoteBreakUpSummary(STo, Convert.ToInt32(ItemFlg), Convert.ToInt32(CatFlg), Convert.ToInt32(GrpFlg));
                    rp.ReportName = "Monthly Debit Note Break Up Summary";
                    break;
                case 14:
                    SetData = GetData.GetRptMonthlyDebitNoteLedgerWise(ItemId, CatId, GrpId);
                    rp.ReportName = "Monthly Debit Note Break Up Ledger Wise";
                    break;
                case 15:
                    SetData = GetData.GetRptMonthlyDebitNoteLedgerWiseSummary(STo, ItemId, CatId, GrpId);
                    rp.ReportName = "Monthly Debit Note Break Up Ledger Wise Summary";
                    break;
            }

            // Prints whatever table and name the switch left, including the empty table when no
            // case matched.
            wp.PrintDynamicReport(SetData, rp);
        }
    }
}
