/*
 * Runs a debit-note entry window in which a supplier is picked from a lookup list and confirmed
 * through a ledger summary, then item lines are picked from that supplier's bill lines (or from
 * the full item list), each with its own tax configuration table. AccountTotalsCalc merges every
 * line's tax rows into ledger-wise amounts, adds surcharge and account-head adjustments and a
 * round-off, writes the grand total to the screen and rebuilds AccDetail. cmdSave_Click renumbers
 * lines, reruns those totals, copies the header into SaveDebitNote and passes it, with item, tax
 * and AccDetail tables, to Save.SaveDebitNote; it may then print and always resets through
 * ReFreshScreen. Shared state includes DebitNoteItems, AccTotals, AccDetail, the total fields and
 * the row-editing flags. The save button caption ("Save" or "Update") doubles as the insert/update
 * mode that several handlers test and set.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmDebitNote.xaml
    /// </summary>
    public partial class frmDebitNote : MahApps.Metro.Controls.MetroWindow
    {
        #region Setting Ctrls
        /// <summary>
        /// Table behind the item pick list (ItemsChildDisplayGrid); replaced by ItemList or
        /// CrItemList, and its DefaultView.RowFilter is rewritten as text is typed in the item
        /// column.
        /// </summary>
        System.Data.DataTable Dt = new System.Data.DataTable();
        /// <summary>
        /// Account-head rows shown in LedgerDisplayGrid: the "DEBITNOTE" heads for a new note, or
        /// the stored account child rows of a loaded note. AccountTotalsCalc rewrites surcharge
        /// amounts and a FinalAmount expression on it and merges it into AccDetail.
        /// </summary>
        System.Data.DataTable AccTotals = new System.Data.DataTable();
        /// <summary>
        /// Rows behind whichever lookup grid (DisplayGrid or SearchDataGrid) was last fed by a
        /// focused text box; reloaded on each focus, so both grids share this one table.
        /// </summary>
        System.Data.DataTable DispGridData = new System.Data.DataTable();
        /// <summary>
        /// Scratch table reused by LoadScreenData for the note's master row and by GetVoucherNo for
        /// the series' voucher row; each call replaces it with a fresh result.
        /// </summary>
        System.Data.DataTable MastDataViewEdit = new System.Data.DataTable();
        /// <summary>
        /// One header object reused for every save; cmdSave_Click reassigns each header field it
        /// sends before calling Save.SaveDebitNote.
        /// </summary>
        DataStructs.SaveDebitNote SaveDebitNote = new DataStructs.SaveDebitNote();

        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();
        DataGridHelper Dg = new DataGridHelper();
        WindowControlFlow WinCntrl = new WindowControlFlow();
        DebitNoteItemsCollection DebitNoteItems = new DebitNoteItemsCollection();
        PrintClass Prn = new PrintClass();
        WindowsPrint WPrn = new WindowsPrint();
        /// <summary>
        /// Ledger rows sent with the save: tax-ledger groups from AccountTotalsCalc followed by the
        /// merged AccTotals rows. It is rebuilt only when that method finds a positive or ledger
        /// tax row, and it is cleared by ReFreshScreen.
        /// </summary>
        System.Data.DataTable AccDetail = new System.Data.DataTable();
        #endregion

        #region Variables
        /// <summary>
        /// Reference to the bill this note is raised against; filled only by LoadScreenData,
        /// written back unchanged on save and reset to empty or 0 by ReFreshScreen.
        /// </summary>
        string AgnstSeries = string.Empty;
        int AgnstVno = 0;
        int AgnstFinYear = 0;

        /// <summary>
        /// Last voucher number returned by GetVoucherNo and copied to txtVno; the number actually
        /// saved is parsed back from txtVno.
        /// </summary>
        int Vno = 1;
        /// <summary>
        /// Print request flag: set by the print paths just before calling cmdSave_Click, which
        /// prints after a successful save and clears it; a refused rights check also clears it.
        /// </summary>
        bool PrnFlg = false;
        /// <summary>
        /// Id handed to the printers: the value returned by the save, or cmbSeries.Tag when
        /// printing without saving.
        /// </summary>
        int DebitNoteId = 0;
        string DataString = string.Empty;
        string DataId = string.Empty;
        string FormType = string.Empty;
        string LstName = string.Empty;

        /// <summary>
        /// Row whose item column (column 1) opened the current edit; the pick-list handler uses its
        /// index to send focus back to that row.
        /// </summary>
        System.Windows.Controls.DataGridRow _currentEditingRow = null;
        /// <summary>
        /// Access level passed to Util.ValidateRights together with the save caption or "Delete".
        /// </summary>
        string UserAccessLevel = "";

        /// <summary>
        /// Count of pick-list rows left after the last filter; Down in the item column moves into
        /// the list only while this is above zero.
        /// </summary>
        int i;
        /// <summary>
        /// Set from the series' voucher row; when false, focusing txtVno disables it and sends
        /// focus to the entry date, so the fetched number cannot be typed over.
        /// </summary>
        bool IsManual = false;

        /// <summary>
        /// True while one row is being edited from its item column. RowEditEnding cancels commits
        /// while it is set, so the row stays in edit mode until Enter on column 11, Up, a cancelled
        /// edit or a move to another column clears it.
        /// </summary>
        bool IsEditingRow = false;
        /// <summary>
        /// False lists the supplier's bill lines (CrItemList) and true lists all items (ItemList);
        /// F5 toggles it, and BeginningEdit forces it true when the supplier list is empty.
        /// </summary>
        bool FullItemList = false;
        int ItemGridCurCol = 0;

        /// <summary>
        /// Note totals filled by AccountTotalsCalc, each rounded to two places, and copied into
        /// SaveDebitNote on save; ReFreshScreen zeroes them all.
        /// </summary>
        double ItemTotal = 0;
        double TaxAbleAmt = 0;
        double SalesAccountVal = 0;
        double TaxTotal = 0;
        double LineDiscountTotalAmt = 0;
        double LineSchemeTotalAmt = 0;
        /// <summary>
        /// AccountTotalsCalc resets this to 0 and the save sends a literal 0, so the field itself
        /// never reaches the saved header.
        /// </summary>
        double DiscAftTaxAmt = 0;

        #endregion

        #region Constructor
        /// <summary>
        /// Binds the item grid to the live collection, loads the default "DEBITNOTE" account heads
        /// into the ledger grid and registers Alt+S and Alt+P on the static commands. Screen
        /// defaults such as the series list and voucher number come later, from ReFreshScreen on
        /// Loaded.
        /// </summary>
        public frmDebitNote(string UserAccessLevel)
        {

            InitializeComponent();
            ItemsGrid.ItemsSource = DebitNoteItems;
            AccTotals = GetData.ScreenAccountHeads("DEBITNOTE");
            LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
            this.UserAccessLevel = UserAccessLevel;
            DlgLedgerSum.SetParent(MainGrid);

            //----------------------Key Shortcuts---------------------------------------
            cmdSaveSales.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Alt));
            // Alt+P runs the same print path as the button, so a new note is saved before it
            // prints.
            cmdPrintSales.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Alt));
        }

        //----------------------Key Shortcuts---------------------------------------
        public static System.Windows.Input.RoutedCommand cmdSaveSales = new System.Windows.Input.RoutedCommand();
        /// <summary>
        /// Static commands: the key gestures added in the constructor live on these shared objects
        /// and route to the two handlers below.
        /// </summary>
        public static System.Windows.Input.RoutedCommand cmdPrintSales = new System.Windows.Input.RoutedCommand();
        private void cmdSaveSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Keyboard save takes the same path as the button, including every check and the reset
            // at the end.
            cmdSave_Click(sender, e);
        }

        private void cmdPrintSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Printing from the keyboard saves first for a new note and asks through a dialog for
            // a loaded one.
            cmdPrint_Click_1(sender, e);
        }
        //------------------------------------------------------------------------------

        private void ReCalculateSlno()
        {
            int i = 1;
            foreach (DebitNoteItemsViewModel Pi in DebitNoteItems)
            {
                Pi.Slno = i;
                i = i + 1;
            }
        }
        #endregion

        #region Screen Load and Data Assignment to Screen

        /// <summary>
        /// Loads a stored note into the screen: header controls from the master row, then the item
        /// lines, then the stored account rows, followed by a full totals recalculation. With no
        /// master row nothing changes; a failed conversion is logged and leaves the fields after it
        /// unset. Item lines are appended to DebitNoteItems, so the search and history paths call
        /// ReFreshScreen first.
        /// </summary>
        void LoadScreenData(int Id, bool IsSalesOrder = false)
        {
            try
            {
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit("DebitNoteMaster", Id, 1, 24, 1);
                foreach (System.Data.DataRow dr in MastDataViewEdit.Rows)
                {
                    // The series box's Tag carries the note id, which a later save sends as
                    // DebitNoteId and the print-only dialog path prints.
                    cmbSeries.Tag = Convert.ToInt32(dr["DebitNoteId"].ToString());
                    cmbSeries.Text = dr["Series"].ToString().Trim();
                    txtVno.Text = dr["Vno"].ToString().Trim();
                    // Dates come back as text and are parsed with Convert.ToDateTime under the
                    // current culture.
                    DtpEntryDate.SelectedDate = Convert.ToDateTime(dr["BillDate"].ToString());
                    txtSupplier.Text = dr["LedgerName"].ToString().Trim();
                    txtSupplier.Tag = Convert.ToInt32(dr["LedgerId"].ToString());
                    // The against-bill reference has no control on the screen; it is kept in
                    // fields so an update writes it back unchanged.
                    AgnstSeries = dr["AgnstSeries"].ToString().Trim();
                    AgnstVno = Convert.ToInt32(dr["AgnstVno"].ToString().Trim());
                    AgnstFinYear = Convert.ToInt32(dr["AgnstFinYear"].ToString().Trim());                   
                    txtGodown.Text = dr["GodownName"].ToString().Trim();
                    txtGodown.Tag = Convert.ToInt32(dr["GodownId"].ToString());
                    txtNarration.Text = dr["Narration"].ToString().Trim();
                    chkAutoRoundOff.IsChecked = Convert.ToBoolean(dr["AutoRoundOff"].ToString());
                    chkIsCreditNoteReceivedFromSup.IsChecked = Convert.ToBoolean(dr["IsCreditNoteReceivedFromSup"].ToString());
                    DtpSupCRNoteDate.SelectedDate = Convert.ToDateTime(dr["SupCreditNoteDate"].ToString());
                    txtSupCRNoteNo.Text = dr["SupCreditNoteNo"].ToString().Trim();
                    chkIsIssuedToCustomer.IsChecked = Convert.ToBoolean(dr["IsIssuedToCustomer"].ToString());

                    // Lines must be loaded before AccountTotalsCalc below, because the totals are
                    // summed from DebitNoteItems.
                    LoadScreenChildData(Id, false);

                    // Stored account rows replace the default heads, so adjustments entered
                    // earlier reappear; AccountTotalsCalc then recomputes surcharge amounts and
                    // the grand total from them.
                    AccTotals = GetData.GetMastDataForViewEdit("DebitNoteAccChild", Id, 1, 24, 1);
                    LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                    AccountTotalsCalc();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Rebuilds one view model per stored line, restoring item settings, bill reference,
        /// quantities, rates, discounts and scheme, then its stored tax table, and runs
        /// CalculateValues before adding it. The direct casts such as (int) and (bool) need those
        /// exact column types; a mismatch throws, stops loading at that line and is logged.
        /// </summary>
        void LoadScreenChildData(int Id, bool IsPurchaseOrder = false)
        {
            try
            {
                System.Data.DataTable dtTaxConf = new System.Data.DataTable();
                dtTaxConf.Clear();
                foreach (System.Data.DataRow dr in GetData.GetMastDataForViewEdit("DebitNoteItemChild", Id, 1, 24, 1).Rows)
                {
                    DebitNoteItemsViewModel Pi = new DebitNoteItemsViewModel();
                    Pi.Slno = (int)dr["Slno"];
                    Pi.ItemName = dr["ItemName"].ToString().Trim();
                    Pi.ItemId = (int)dr["ItemId"];
                    Pi.ItemBaseUnitId = (int)dr["ItemBaseUnitId"];
                    Pi.ItemBaseUnitName = dr["ItemBaseUnitName"].ToString().Trim();
                    // Unit choices follow the same order as on a fresh pick: the base unit, then
                    // OUTER, then CASES.
                    Pi._InputUnitList.Add(dr["ItemBaseUnitName"].ToString().Trim());
                    Pi._InputUnitList.Add("OUTER");
                    Pi._InputUnitList.Add("CASES");
                    Pi.Unit = dr["Unit"].ToString().Trim();
                    Pi.MRP = Convert.ToDouble(dr["Mrp"]);
                    Pi.ItemTaxConfId = (int)dr["ItemTaxConfId"];
                    Pi.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                    Pi.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                    Pi.OuterPerCase = (int)dr["OuterPerCase"];
                    Pi.NosPerOuter = (int)dr["NosPerOuter"];
                    Pi.MaintainBatch = (bool)dr["MaintainBatch"];
                    Pi.MaintainPartNo = (bool)dr["MaintainPartNo"];
                    Pi.MrpTax = (bool)dr["MrpTax"];
                    Pi.MrpInclOfTax = (bool)dr["MrpInclOfTax"];
                    Pi.BillVno = (string)dr["SupInvNo"];
                    Pi.BillRate = Convert.ToDouble(dr["BillRate"]);
                    Pi.BillQty = Convert.ToDouble(dr["BillQty"]);
                    Pi.BillDate = dr["BillDate"].ToString();
                    Pi.IsTaxable = (bool)dr["IsTaxable"];
                    Pi.IsDamaged = (bool)dr["IsDamaged"];
                    Pi.BillSchTot = Convert.ToDouble(dr["BillSchTot"]);
                    Pi.TaxableInclusiveOfScheme = (bool)dr["TaxableInclusiveOfScheme"];
                    Pi.FQty = Convert.ToDouble(dr["FreeQty"]);
                    Pi.RplQty = Convert.ToDouble(dr["RplQty"]);
                    Pi.Qty = Convert.ToDouble(dr["Qty"]);
                    Pi.InputRate = Convert.ToDouble(dr["InputRate"]);
                    Pi.LineDiscountPercent = Convert.ToDouble(dr["LineDiscountPercent"]);
                    Pi.LineDiscountAmount = Convert.ToDouble(dr["LineDiscountAmount"]);
                    Pi.LineSchemePercent = Convert.ToDouble(dr["LineSchemePercent"]);
                    Pi.LineSchemeAmount = Convert.ToDouble(dr["LineSchemeAmount"]);
                    Pi.IsAffectInventory = (bool)dr["IsAffectInventory"];
                    // Stored tax rows are looked up by note id, item id and line number, so they
                    // depend on the Slno saved with the line.
                    Pi.TaxConf = GetItemTaxConf(Id, Pi.ItemId, Pi.Slno);
                    // Runs after every input and the tax table are set, so the derived amounts
                    // come from the restored values rather than defaults.
                    Pi.CalculateValues();
                    DebitNoteItems.Add(Pi);
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion

        #region Data Save Handler and Totals Calculation
        /// <summary>
        /// Saves, updates, cancels or deletes the note. Order matters: the quantity and date checks
        /// come first, then renumbering and AccountTotalsCalc, so the header and tables reflect the
        /// current lines; then the rights check, the save, the optional print and the reset. Any
        /// exception is handled in the catch at the end.
        /// </summary>
        private void cmdSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // getQtyTot adds Qty, free quantity and replacement quantity over lines with an item;
            // a note carrying only free quantity passes, while all zeros or no picked lines stop
            // here.
            if (getQtyTot() == 0)
            {
                System.Windows.MessageBox.Show("No Items to Save");
                return;
            }
            string btnText = "";            
            // A null entry date converts to DateTime.MinValue, which goes to the same date check
            // against the financial-year start.
            if (!Util.ValidateInputDate(Convert.ToDateTime(DtpEntryDate.SelectedDate), HorizonMainClass.CompanyInfo.FinYearBegining))
            {
                System.Windows.MessageBox.Show("Invalid Date");
                return;
            }

            // The caption is read once; "Save" means insert and any other caption means update.
            btnText = cmdSave.Content.ToString();
            ReCalculateSlno();
            // Refreshes the total fields and the grand-total and round-off boxes that are copied
            // into the header below.
            AccountTotalsCalc();

            try
            {
                // A series is required; without one nothing is saved and focus returns to the
                // series box.
                if (cmbSeries.SelectedValue != null)
                {
                    SaveDebitNote.DebitNoteId = Convert.ToInt32(cmbSeries.Tag);
                    SaveDebitNote.Series = cmbSeries.SelectedValue.ToString().Trim();
                    // The voucher number is parsed from the box, so text that is not a number
                    // throws and ends in the catch.
                    SaveDebitNote.Vno = Convert.ToInt32(txtVno.Text.Trim());
                    SaveDebitNote.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                    SaveDebitNote.BillDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
                    SaveDebitNote.LedgerId = Convert.ToInt32(txtSupplier.Tag);
                    // Fixed values: no additional bill info, billing address 1 and no VAT on MRP
                    // are always sent from this screen.
                    SaveDebitNote.UseAdditionalInfoOnBill = 0;
                    SaveDebitNote.BillingAddressId = 1;
                    SaveDebitNote.GodownId = Convert.ToInt32(txtGodown.Tag);
                    SaveDebitNote.ItemTotal = ItemTotal;
                    SaveDebitNote.TaxAbleAmt = TaxAbleAmt;
                    SaveDebitNote.DebitNoteAccountVal = SalesAccountVal;
                    SaveDebitNote.TaxTotal = TaxTotal;
                    SaveDebitNote.LineDiscountTotalAmt = LineDiscountTotalAmt;
                    SaveDebitNote.LineSchemeTotalAmt = LineSchemeTotalAmt;
                    SaveDebitNote.DiscAftTaxAmt = 0;
                    // Grand total and round-off are read back from the boxes AccountTotalsCalc
                    // just filled; with auto round-off off, the round-off is whatever the user
                    // typed.
                    SaveDebitNote.GrandTotal = Convert.ToDouble(txtGrandTot.Text.Trim());
                    SaveDebitNote.RoundOff = Convert.ToDouble(txtRoundOff.Text.Trim());
                    SaveDebitNote.IsVatOnMrp = false;
                    SaveDebitNote.Narration = txtNarration.Text.Trim();
                    SaveDebitNote.AutoRoundOff = WinCntrl.ChkBoxVal(chkAutoRoundOff);
                    SaveDebitNote.AgnstSeries = AgnstSeries;
                    SaveDebitNote.AgnstVno = AgnstVno;
                    SaveDebitNote.AgnstFinYear = AgnstFinYear;
                    SaveDebitNote.IsCreditNoteReceivedFromSup = WinCntrl.ChkBoxVal(chkIsCreditNoteReceivedFromSup);
                    SaveDebitNote.SupCreditNoteDate = Convert.ToDateTime(DtpSupCRNoteDate.SelectedDate);
                    SaveDebitNote.SupCreditNoteNo = txtSupCRNoteNo.Text.Trim();
                    SaveDebitNote.IsIssuedToCustomer = WinCntrl.ChkBoxVal(chkIsIssuedToCustomer);

                    if (btnText == "Save")
                    {
                        SaveDebitNote.SaveMode = "SAVE";
                    }
                    else
                    {
                        SaveDebitNote.SaveMode = "UPDATE";
                    }

                    // The checkboxes override the caption, and delete is tested last, so with both
                    // ticked the mode is DELETE.
                    if (chkIsCanceled.IsChecked == true) { SaveDebitNote.SaveMode = "CANCEL"; }
                    if (chkDelete.IsChecked == true) { SaveDebitNote.SaveMode = "DELETE"; }

                    // Rights are checked against the caption, or against "Delete" for a delete, so
                    // Cancel passes under the rights for Save or Update.
                    if (Util.ValidateRights(UserAccessLevel, SaveDebitNote.SaveMode == "DELETE" ? "Delete" : btnText.ToString())== true)
                    {
                        // The returned id is kept for printing.
                        DebitNoteId = Save.SaveDebitNote(SaveDebitNote, GetItemDet(), GetItemTaxDet(), AccDetail);
                    } else
                    {
                        System.Windows.MessageBox.Show("Insufficient Rights");
                        PrnFlg = false;
                        return;
                    }                    

                    // A refused rights check returns above, so nothing is printed and the screen
                    // keeps its entered data.
                    if (PrnFlg == true)
                    {
                        // The company setting chooses between the two print routines; both receive
                        // the saved id.
                        if (HorizonMainClass.CompanyConfig.WINDOWSPRINT)
                        {                            
                            WPrn.PrintDebitNoteInvoice(DebitNoteId);
                        }
                        else
                        {                            
                            Prn.PrintDebitNote(DebitNoteId);
                        }
                        PrnFlg = false;
                    }
                    // Every save that gets here resets the screen, which also sets the caption
                    // back to "Save" for the next note.
                    ReFreshScreen();
                }
                else
                {
                    System.Windows.MessageBox.Show("Please Select Series");
                    cmbSeries.Focus();
                }
            }
            catch (Exception ex)
            {
                // Messages that start with "##" are shown to the user as they are; all others are
                // only logged.
                if (ex.Message.ToString().Substring(0, 2) == "##")
                {
                    System.Windows.MessageBox.Show(ex.Message.ToString());
                }
                else
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }
        /// <summary>
        /// Recomputes every note total from the lines. Each line's tax table is merged into one,
        /// the displayed tax rows are grouped by ledger, component name, IsLedger flag and account
        /// head, and groups with a positive amount or a ledger flag are kept. Surcharge heads are
        /// then updated, account heads are added, round-off is applied and the grand total is
        /// written. With no qualifying group, the boxes, tax summary and AccDetail keep their
        /// previous values.
        /// </summary>
        void AccountTotalsCalc()
        {
            DebitNoteItemsViewModel ItemDetm = new DebitNoteItemsViewModel();
            System.Data.DataTable taxconf;
            double sublTot = 0;
            double RoundOffLedTot = 0;
            double FullTot = 0;
            double roundOffVal = 0;
            double GtVal = 0;
            // Clone copies only the column schema of a fresh line's tax table, so the merge below
            // starts empty but with the right columns.
            taxconf = ItemDetm.TaxConf.Clone();
            foreach (DebitNoteItemsViewModel Pi in DebitNoteItems)
            {
                taxconf.Merge(Pi.TaxConf);
            }

            // Line-level sums, each rounded to two places after summing, not per line.
            ItemTotal = Math.Round(DebitNoteItems.Sum(Pi => Pi.ItemTotal), 2);
            TaxAbleAmt = Math.Round(DebitNoteItems.Sum(Pi => Pi.Taxable), 2);
            TaxTotal = Math.Round(DebitNoteItems.Sum(Pi => Pi.TaxTot), 2);
            LineDiscountTotalAmt = Math.Round(DebitNoteItems.Sum(Pi => Pi.LineDiscountAmountTot), 2);
            LineSchemeTotalAmt = Math.Round(DebitNoteItems.Sum(Pi => Pi.LineSchemeAmountTot), 2);


            // Only rows marked IsDisplayed are counted; ComputedAmount is read as decimal and
            // summed per group, and each group gets OrderSlno 1.
            var query = from b in taxconf.AsEnumerable()
                        where b.Field<bool>("IsDisplayed").Equals(true)
                        group b by new { LedgerId = b.Field<int>("LedgerId"), LedgerName = b.Field<string>("TaxComponentName"), IsLedger = b.Field<bool>("IsLedger"), AccountHeadId = b.Field<int>("AccountHeadId") } into g
                        let list = g.ToList()
                        select new { g.Key.LedgerId, g.Key.LedgerName, g.Key.IsLedger, OrderSlno = Convert.ToInt32(1), Amount = list.Sum(x => Convert.ToDecimal(x.Field<decimal>("ComputedAmount"))), g.Key.AccountHeadId };


            System.Data.DataTable dtLedgWiseBillDetail = new System.Data.DataTable();
            dtLedgWiseBillDetail = Util.ToDataTable(query.ToList());

            DiscAftTaxAmt = 0;

            System.Data.DataTable dt = new System.Data.DataTable();

            // Only groups with a positive Amount or a ledger flag go to the tax summary and the
            // totals; zero-amount non-ledger components drop out here.
            if (dtLedgWiseBillDetail.Select("Amount > '0' or IsLedger=1").Count() > 0)
            {

                dt = dtLedgWiseBillDetail.Select("Amount > '0' or IsLedger=1").CopyToDataTable<System.Data.DataRow>();
                TaxSummaryDisplayGrid.ItemsSource = dt.DefaultView;

                // SalesAccountVal is the sum of kept groups under account head 25, and sublTot is
                // the sum of the ledger-flagged groups, both rounded to two places.
                SalesAccountVal = Math.Round(Convert.ToDouble(dt.Compute("Sum(Amount)", "AccountHeadId=25").ToString()), 2);
                sublTot = Math.Round(Convert.ToDouble(dt.Compute("Sum(Amount)", "IsLedger=1").ToString()), 2);

                // An empty filter selects every row, so this only asks whether any account heads
                // are present.
                if (AccTotals.Select("").Count() > 0)
                {
                    // Surcharge amounts must be rewritten before FinalAmount is summed, or the
                    // previous amounts would be counted.
                    ComputeSubLedgerValues();

                    // FinalAmount becomes a computed column; for example, Amount 50 with
                    // ValueConverter -1 gives -50, which then lowers the total below. Rows with
                    // LedgerId 0 are left out of that sum.
                    AccTotals.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
                    RoundOffLedTot = sublTot + Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(FinalAmount)", "LedgerId<>0").ToString()), 2);
                }
                else
                {
                    RoundOffLedTot = sublTot + Convert.ToDouble(0);
                }

                if (chkAutoRoundOff.IsChecked == true)
                {
                    // Rounds the running total to a whole number and keeps the difference. For
                    // example, 1234.56 rounds to 1235, giving a round-off of 0.44 and a grand
                    // total of 1235. Math.Round rounds halves to even, so 1234.5 gives 1234 and a
                    // round-off of -0.5.
                    roundOffVal = Math.Round(Math.Round(RoundOffLedTot) - RoundOffLedTot, 2);
                    txtRoundOff.Text = roundOffVal.ToString();
                }
                else
                {
                    // With auto round-off off, the typed value is parsed and added as given; text
                    // that is not a number throws here.
                    roundOffVal = Convert.ToDouble(txtRoundOff.Text.ToString());
                }
                GtVal = RoundOffLedTot + roundOffVal;

                txtGrandTot.Text = GtVal.ToString();

                // Each kept tax group becomes an AccDetail row with ValueConverter 1, FinalAmount
                // equal to Amount, both flags false and zero references; the account-head rows are
                // merged in after them.
                var queryAccDetail = from b in dt.AsEnumerable() select new { LedgerCBId = 0, LedgerId = b.Field<int>("LedgerId"), LedgerName = b.Field<string>("LedgerName"), Amount = b.Field<decimal>("Amount"), ValueConverter = Convert.ToDecimal(1), FinalAmount = b.Field<decimal>("Amount"), IsDebitBal = Convert.ToBoolean(0), IsAdditive = Convert.ToBoolean(0), ReferenceId = 0, ReferenceAmt = Convert.ToDecimal(0) };

                AccDetail = Util.ToDataTable(queryAccDetail.ToList());
                AccDetail.Merge(AccTotals);
            }
        }

        /// <summary>
        /// For each head flagged IsSurcharge, Amount is set to its percentage of its parent
        /// ledger's Amount. Rows are handled in Select order, so a surcharge whose parent is also a
        /// surcharge reads that parent's Amount as it stands at that moment.
        /// </summary>
        void ComputeSubLedgerValues()
        {
            if (AccTotals.Rows.Count != 0)
            {
                string SearchExpr = "";
                SearchExpr = "IsSurcharge = 1";
                System.Data.DataRow[] foundRows;
                foundRows = AccTotals.Select(SearchExpr);
                for (int i = 0; i < foundRows.Length; i++)
                {
                    int LedgId = 0;
                    LedgId = Convert.ToInt32(foundRows[i]["LedgerId"].ToString());

                    foundRows[i]["Amount"] = Math.Round(GetSubLedgerVal(AccTotals, LedgId), 2);
                }
            }
        }
        /// <summary>
        /// Looks up the surcharge row's parent ledger and percent, then returns the parent's Amount
        /// times the percent over 100, rounded to two places; for example, parent 1000 at 5 percent
        /// gives 50. First throws if the ledger or its parent is absent from the table.
        /// </summary>
        private double GetSubLedgerVal(System.Data.DataTable Dat, int LedgerId)
        {
            int PLedgId = 0;
            double Val = 0;
            string FormulaStr = string.Empty;
            System.Data.DataRow Dr = Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(LedgerId)).First();
            PLedgId = Convert.ToInt32(Dr["SurchargeParentLedger"].ToString());
            Val = Convert.ToDouble(Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(LedgerId)).First()["SurchargePercent"].ToString());
            return Math.Round((Convert.ToDouble(Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(PLedgId)).First()["Amount"].ToString()) * Val / 100), 2);

        }

        /// <summary>
        /// Adds the summed Qty, FQty and RplQty of lines with an item, each rounded to two places;
        /// for example, 10, 2 and 0 give 12. With no such lines it returns 0.
        /// </summary>
        private double getQtyTot()
        {
            double tot = 0;
            if (GetItemDet().Select("").Count() > 0)
            {
                tot = tot + Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(Qty)", "").ToString()), 2);
                tot = tot + Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(FQty)", "").ToString()), 2);
                tot = tot + Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(RplQty)", "").ToString()), 2);
            }

            return tot;
        }

        private System.Data.DataTable GetItemDet()
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            // Projects lines with an item (ItemId not 0) into the saved item table, so blank grid
            // rows are dropped. A blank bill date falls back to the entry date, both formatted
            // MM/dd/yyyy; location, expiry and serial are sent empty or 0; and PurchaseRate
            // repeats BillRate.
            var query = from b in DebitNoteItems.AsEnumerable()
                        where b.ItemId != 0
                        select
                        new
                        {
                            b.Slno,
                            b.ItemId,
                            b.MRP,
                            b.Unit,
                            b.Qty,
                            b.InputRate,
                            b.LineDiscountPercent,
                            b.LineDiscountAmount,
                            b.LineSchemePercent,
                            b.LineSchemeAmount,
                            b.ItemTotal,
                            b.LineDiscountAmountTot,
                            b.LineSchemeAmountTot,
                            b.Taxable,
                            b.TaxTot,
                            b.LineTotal,
                            b.SellinPriceOnLc,
                            b.SellinPriceOnMrp,
                            b.ItemBaseUnitId,
                            b.ItemTaxConfId,
                            b.SalesMargin,
                            b.MarginOnMrp,
                            b.OuterPerCase,
                            b.NosPerOuter,
                            b.MaintainBatch,
                            b.MaintainPartNo,
                            b.MrpTax,
                            b.MrpInclOfTax,
                            BillVno = b.BillVno,
                            LocationAssign = string.Empty,
                            ExpiryDate = string.Empty,
                            SerialNo = string.Empty,
                            LocationId = 0,
                            b.BillQty,
                            b.BillRate,
                            BillDate = b.BillDate == string.Empty ? Convert.ToDateTime(DtpEntryDate.SelectedDate).ToString("MM/dd/yyyy") : Convert.ToDateTime(b.BillDate).ToString("MM/dd/yyyy"),
                            b.BillSchTot,
                            PurchaseRate = b.BillRate,
                            b.CaseRate,
                            b.BaseUnitRate,
                            b.BaseUnitQty,
                            b.OuterQty,
                            b.CaseQty,
                            b.TaxableInclusiveOfScheme,
                            b.ExcessSupply,
                            b.MarginMismatch,
                            b.LandingCost,
                            b.FQty,
                            b.RplQty,
                            b.IsDamaged,
                            b.IsTaxable,
                            b.IsAffectInventory,
                            b.IsReverseCharge

                        };
            return Util.ToDataTable(query.ToList());
        }
        /// <summary>
        /// Builds the saved tax table from every line's tax rows, merged the same way as in
        /// AccountTotalsCalc but without the IsDisplayed filter, so hidden components are saved
        /// too. The fields are copied by name with their exact types.
        /// </summary>
        private System.Data.DataTable GetItemTaxDet()
        {
            System.Data.DataTable taxconf = new System.Data.DataTable();
            DebitNoteItemsViewModel ItemDetm = new DebitNoteItemsViewModel();
            taxconf = ItemDetm.TaxConf.Clone();
            foreach (DebitNoteItemsViewModel Pi in DebitNoteItems)
            {
                taxconf.Merge(Pi.TaxConf);
            }

            System.Data.DataTable dt = new System.Data.DataTable();


            var query = from b in taxconf.AsEnumerable()
                        select new
                        {
                            TaxComponentSlNo = b.Field<int>("TaxComponentSlNo"),
                            ItemId = b.Field<int>("ItemId"),
                            ItemSlno = b.Field<int>("ItemSlno"),
                            TaxComponentId = b.Field<int>("TaxComponentId"),
                            TaxComponentName = b.Field<string>("TaxComponentName"),
                            TaxComponentHashString = b.Field<string>("TaxComponentHashString"),
                            AssesableValueFormula = b.Field<string>("AssesableValueFormula"),
                            AssesablePercentage = b.Field<decimal>("AssesablePercentage"),
                            ComponentPercentage = b.Field<decimal>("ComponentPercentage"),
                            AssesableAmount = b.Field<decimal>("AssesableAmount"),
                            ComputedAmount = b.Field<decimal>("ComputedAmount"),
                            IsBaseTax = b.Field<bool>("IsBaseTax"),
                            IsTax = b.Field<bool>("IsTax"),
                            IsLedger = b.Field<bool>("IsLedger"),
                            IsDisplayed = b.Field<bool>("IsDisplayed"),
                            LedgerId = b.Field<int>("LedgerId")
                        };

            return Util.ToDataTable(query.ToList());
        }
        #endregion

        #region Grid Operation Handler

        /// <summary>
        /// Keyboard flow for the item grid. Enter in the item column leaves the grid (to column 2
        /// when there are no lines, else to the first account head or the narration); Enter in
        /// columns 2 to 10 recalculates totals and moves right; Enter in column 11 ends row
        /// editing, recalculates and returns to the item column. In the item column, other keys
        /// drive the pick list, and elsewhere they start editing.
        /// </summary>
        private void KeyPressItemDetDataGrid(object sender, KeyEventArgs e)
        {
            string CurText = string.Empty;
            int currentColumnIndex = 0;
            int RowIndex = 0;
            System.Windows.Controls.DataGridCell ActCell = null;
            // With no selected cell there is nothing to navigate, so the key is left to the grid.
            if (ItemsGrid.SelectedCells.Count == 0)
                return;
            ActCell = Dg.GetCell(ItemsGrid.SelectedCells[0]);
            currentColumnIndex = Dg.GetFocusCell(sender, e);
            ItemGridCurCol = currentColumnIndex;
            RowIndex = Dg.GetRowIndex(ActCell);
            System.Windows.Controls.DataGridCell dgCell = Dg.GetCell(RowIndex, currentColumnIndex, ItemsGrid);
            // Only a text-box cell yields typed text; otherwise the filter below runs with an
            // empty string, which matches every row.
            if (dgCell.Content is System.Windows.Controls.TextBox)
            {
                CurText = ((System.Windows.Controls.TextBox)dgCell.Content).Text;
            }

            if (e.Key == Key.Return)
            {
                if (currentColumnIndex == 1)
                {
                    if (DebitNoteItems.Count() == 0)
                    {
                        e.Handled = true;
                        System.Windows.Controls.DataGridCell dgCell1 = Dg.GetCell(RowIndex, 2, ItemsGrid);
                        dgCell1.IsSelected = true;
                        dgCell1.Focus();
                    }
                    else
                    {
                        if (AccTotals.DefaultView.Count > 0)
                        {
                            e.Handled = true;
                            LedgerDisplayGrid.Focus();
                            // Focus lands on column 2 of the first account head, the column where
                            // amounts are keyed.
                            LedgerDisplayGrid.CurrentCell = new System.Windows.Controls.DataGridCellInfo(LedgerDisplayGrid.Items[0], LedgerDisplayGrid.Columns[2]);
                            System.Windows.Controls.DataGridCell dgCell1 = Dg.GetCell(0, 2, LedgerDisplayGrid);
                            dgCell1.IsSelected = true;
                            dgCell1.Focus();
                        }
                        else
                        {
                            txtNarration.Focus();
                        }                        
                    }
                }
                else if (currentColumnIndex >= 2 && currentColumnIndex <= 10)
                {
                    e.Handled = true;
                    AccountTotalsCalc();
                    System.Windows.Controls.DataGridCell dgCell1 = Dg.GetCell(RowIndex, currentColumnIndex + 1, ItemsGrid);
                    dgCell1.IsSelected = true;
                    dgCell1.Focus();
                }
                else if (currentColumnIndex == 11)
                {
                    // Clearing the flag lets the next row-edit commit go through, which releases
                    // this row.
                    IsEditingRow = false;
                    AccountTotalsCalc();
                    System.Windows.Controls.DataGridCell dgCell1 = Dg.GetCell(RowIndex, 1, ItemsGrid);
                    dgCell1.IsSelected = true;
                    dgCell1.Focus();
                }
            }
            else if (e.Key == Key.Escape)
            {
                if (currentColumnIndex == 1)
                {
                    if (ItemsChildDisplayGrid.Visibility != System.Windows.Visibility.Hidden)
                    {
                        ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Hidden;
                    }
                }

            }
            else if (e.Key == Key.Up)
            {
                // Moving up leaves the row, so the single-row edit lock is released.
                IsEditingRow = false;
            }
            else if (e.Key == Key.Down)
            {
                if (currentColumnIndex == 1)
                {

                    // Down enters the pick list only when it is shown and the last filter left
                    // rows, and then it starts on the first row.
                    if (ItemsChildDisplayGrid.Visibility == System.Windows.Visibility.Visible && i > 0)
                    {
                        e.Handled = true;
                        ItemsChildDisplayGrid.Focus();
                        ItemsChildDisplayGrid.CurrentCell = new System.Windows.Controls.DataGridCellInfo(ItemsChildDisplayGrid.Items[0], ItemsChildDisplayGrid.Columns[0]);
                    }
                }
            }
            else if (currentColumnIndex == 1)
            {
                if (e.Key == Key.F5)
                {
                    // F5 swaps between the supplier's bill lines and the full item list and
                    // rebinds the pick list; the filter below then applies to the new table.
                    FullItemList = !FullItemList;
                    if (FullItemList == true)
                    {
                        Dt = ItemList();
                    }
                    else
                    {
                        Dt = CrItemList();
                    }
                    ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
                }

                if (ItemsChildDisplayGrid.Visibility == System.Windows.Visibility.Visible)
                {
                    System.Data.DataView dv = Dt.DefaultView;
                    // The list is filtered by normalised name containing the typed text, or by
                    // item code starting with it. Quotes are doubled and [, * and % bracketed
                    // so the text stays a valid filter literal.
                    dv.RowFilter = "ListName like '%" + Util.Listname(CurText.Trim()) + "%' Or ItemCode Like '" + WindowControlFlow.EscapeLike(CurText.Trim()) + "%'";
                    // The match count is kept in the field for the Down-key check above.
                    i = dv.Count;
                }
            }
            else if (e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up)
            {
                // The Up check never matches here, because Up is handled earlier, so every other
                // non-arrow key starts editing the current cell.
                ItemsGrid.BeginEdit();
            }
        }
        /// <summary>
        /// Shows the selected line's unit in a message box; it needs a selected line.
        /// </summary>
        private void RowColorButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            int R = DebitNoteItems.Count();
            System.Windows.MessageBox.Show(((DebitNoteItemsViewModel)ItemsGrid.SelectedItem).Unit.ToString());
        }
        /// <summary>
        /// When the grid gets focus with nothing selected at position 0,0, the first row is
        /// selected and focus goes to its item column, so typing starts an item pick.
        /// </summary>
        private void ItemsGrid_GotFocus_1(object sender, System.Windows.RoutedEventArgs e)
        {
            int colIndex = 0;
            int rowIndex = 0;
            colIndex = Dg.GetFocusColIndex(sender, e);
            rowIndex = Dg.GetFocusRowIndex(sender, e);

            if (ItemsGrid.SelectedItem == null && colIndex == 0 && rowIndex == 0)
            {
                if (ItemsGrid.ItemContainerGenerator.ContainerFromItem(ItemsGrid.Items[0]) is System.Windows.Controls.DataGridRow row)
                {
                    row.IsSelected = true;
                    System.Windows.Controls.DataGridCell Cell = Dg.GetCell(0, 1, ItemsGrid);
                    Cell.IsSelected = true;
                    Cell.Focus();
                }
            }
        }
        /// <summary>
        /// Starting an edit in the item column locks editing to one row: the first such row sets
        /// the flag, and edits on other rows are cancelled while it is set. The pick list is opened
        /// either way, loaded from the supplier's lines or, if that list is empty, from all items
        /// with FullItemList switched on. Editing any other column releases the lock.
        /// </summary>
        private void ItemsGrid_BeginningEdit_1(object sender, System.Windows.Controls.DataGridBeginningEditEventArgs e)
        {
            int currentColumnIndex = Dg.FindColIndex(e.Column);
            int RowIndex = Dg.FindRowIndex(e.Row);
            if (currentColumnIndex == 1)
            {
                if (IsEditingRow == false)
                {
                    IsEditingRow = true;
                    _currentEditingRow = e.Row;
                }
                else if (e.Row != _currentEditingRow)
                {
                    e.Cancel = true;
                }
                ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Visible;

                if (FullItemList)
                {
                    Dt = ItemList();
                }
                else
                {
                    Dt = CrItemList();
                    if (Dt.Rows.Count < 1)
                    {
                        Dt = ItemList();
                        FullItemList = true;
                    }
                }

                ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
            }
            else
            {
                IsEditingRow = false;
            }
        }
        /// <summary>
        /// While a row holds the edit lock its commit is cancelled, which keeps it in edit mode
        /// across cell moves; a cancelled edit releases the lock.
        /// </summary>
        private void ItemsGrid_RowEditEnding_1(object sender, System.Windows.Controls.DataGridRowEditEndingEventArgs e)
        {
            int RowIndex = Dg.FindRowIndex(e.Row);
            if (e.EditAction == System.Windows.Controls.DataGridEditAction.Cancel)
            {
                IsEditingRow = false;
            }
            else if (e.EditAction == System.Windows.Controls.DataGridEditAction.Commit)
            {
                e.Cancel = IsEditingRow;
            }
        }
        /// <summary>
        /// Lays out the pick list for the current mode: the supplier list shows columns 0 to 3
        /// (widths 270, 60, 60 and 60) and hides 4 to 25, and the full list shows 0 to 2 (270, 50
        /// and 90) and hides 3 to 16. The grid must have at least 26 or 17 columns respectively, or
        /// indexing throws.
        /// </summary>
        public void FormatDisplayGrid(System.Windows.Controls.DataGrid DisplayGrid)
        {
            if (FullItemList == false)
            {
                DisplayGrid.Columns[0].Width = (System.Windows.Controls.DataGridLength)270;
                DisplayGrid.Columns[1].Width = (System.Windows.Controls.DataGridLength)60;
                DisplayGrid.Columns[2].Width = (System.Windows.Controls.DataGridLength)60;
                DisplayGrid.Columns[3].Width = (System.Windows.Controls.DataGridLength)60;
                DisplayGrid.Columns[4].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[5].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[6].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[7].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[8].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[9].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[10].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[11].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[12].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[13].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[14].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[15].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[16].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[17].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[18].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[19].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[20].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[21].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[22].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[23].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[24].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[25].Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                DisplayGrid.Columns[0].Width = (System.Windows.Controls.DataGridLength)270;
                DisplayGrid.Columns[1].Width = (System.Windows.Controls.DataGridLength)50;
                DisplayGrid.Columns[2].Width = (System.Windows.Controls.DataGridLength)90;
                DisplayGrid.Columns[3].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[4].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[5].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[6].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[7].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[8].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[9].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[10].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[11].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[12].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[13].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[14].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[15].Visibility = System.Windows.Visibility.Hidden;
                DisplayGrid.Columns[16].Visibility = System.Windows.Visibility.Hidden;
            }
        }
        /// <summary>
        /// Keys in the pick list. Enter copies the chosen row into the line being edited, fetches
        /// its tax table for the picked supplier and item with type "D", and commits the cell.
        /// Backspace and Escape hide the list and return to the item column of the edited row.
        /// </summary>
        private void DisplayGrid_PreviewKeyDown_1(object sender, System.Windows.Input.KeyEventArgs e)
        {
            int RowIndex = 0;
            if (e.Key == Key.Return)
            {
                if (ItemsChildDisplayGrid.CurrentCell.Item is System.Data.DataRowView row)
                {
                    ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Hidden;
                    // Focus moves to column 2 of the edited row first, so SelectedItem below is
                    // that row when it is filled.
                    RowIndex = Dg.FindRowIndex(_currentEditingRow);
                    System.Windows.Controls.DataGridCell dgCell = Dg.GetCell(RowIndex, 2, ItemsGrid);
                    dgCell.IsSelected = true;
                    dgCell.Focus();
                    // After renumbering, the picked line gets Slno equal to the line count, which
                    // matches its position when it is the last line; the save renumbers all lines
                    // again.
                    ReCalculateSlno();
                    DebitNoteItemsViewModel DisplayGridRow;
                    DisplayGridRow = (DebitNoteItemsViewModel)ItemsGrid.SelectedItem;
                    // A full-list pick carries only item settings; quantity and rate are left for
                    // the user, IsTaxable is set true and CalculateValues is not run here.
                    if (FullItemList == true)
                    {
                        DisplayGridRow.Slno = DebitNoteItems.Count;
                        DisplayGridRow.ItemName = (string)row.Row["ItemName"];
                        DisplayGridRow.ItemId = Convert.ToInt32(row.Row["ItemId"].ToString());
                        DisplayGridRow.ItemBaseUnitId = (int)row.Row["UnitId"];
                        DisplayGridRow.ItemBaseUnitName = (string)row.Row["UnitName"];
                        DisplayGridRow._InputUnitList.Add((string)row.Row["UnitName"]);
                        DisplayGridRow._InputUnitList.Add("OUTER");
                        DisplayGridRow._InputUnitList.Add("CASES");
                        DisplayGridRow.Unit = (string)row.Row["UnitName"];
                        DisplayGridRow.MRP = Convert.ToDouble(row.Row["Mrp"]);
                        DisplayGridRow.ItemTaxConfId = (int)row.Row["TaxConfId"];
                        DisplayGridRow.SalesMargin = Convert.ToDouble(row.Row["SalesMargin"]);
                        DisplayGridRow.MarginOnMrp = Convert.ToDouble(row.Row["MarginOnMrp"]);
                        DisplayGridRow.OuterPerCase = (int)row.Row["OuterPerCase"];
                        DisplayGridRow.NosPerOuter = (int)row.Row["NosPerOuter"];
                        DisplayGridRow.MaintainBatch = (bool)row.Row["MaintainBatch"];
                        DisplayGridRow.MaintainPartNo = (bool)row.Row["MaintainPartNo"];
                        DisplayGridRow.MrpTax = (bool)row.Row["MrpTax"];
                        DisplayGridRow.MrpInclOfTax = (bool)row.Row["MrpIncTax"];
                        DisplayGridRow.IsTaxable = true;
                        DisplayGridRow.AllowDecimalQty = (bool)row.Row["AllowDecimal"];
                        DisplayGridRow.TaxableInclusiveOfScheme = (bool)row.Row["TaxableInclusiveOfScheme"];
                        // The supplier id is read from txtSupplier.Tag as text, so a supplier must
                        // be picked before an item.
                        DisplayGridRow.TaxConf = GetTaxConf(Convert.ToInt32(txtSupplier.Tag.ToString()), DisplayGridRow.ItemId, DisplayGridRow.ItemTaxConfId, "D");
                        ItemsGrid.CommitEdit(System.Windows.Controls.DataGridEditingUnit.Cell, true);
                    }
                    else
                    {
                        DisplayGridRow.Slno = DebitNoteItems.Count;
                        DisplayGridRow.ItemName = row.Row["ItemName"].ToString().Trim();
                        DisplayGridRow.ItemId = Convert.ToInt32(row.Row["ItemId"].ToString());
                        DisplayGridRow.ItemBaseUnitId = (int)row.Row["ItemBaseUnitId"];
                        DisplayGridRow.ItemBaseUnitName = row.Row["ItemBaseUnitName"].ToString().Trim();
                        DisplayGridRow._InputUnitList.Add(row.Row["ItemBaseUnitName"].ToString().Trim());
                        DisplayGridRow._InputUnitList.Add("OUTER");
                        DisplayGridRow._InputUnitList.Add("CASES");
                        DisplayGridRow.Unit = row.Row["Unit"].ToString().Trim();
                        DisplayGridRow.MRP = Convert.ToDouble(row.Row["Mrp"]);
                        DisplayGridRow.ItemTaxConfId = (int)row.Row["ItemTaxConfId"];
                        DisplayGridRow.SalesMargin = Convert.ToDouble(row.Row["SalesMargin"]);
                        DisplayGridRow.MarginOnMrp = Convert.ToDouble(row.Row["MarginOnMrp"]);
                        DisplayGridRow.OuterPerCase = (int)row.Row["OuterPerCase"];
                        DisplayGridRow.NosPerOuter = (int)row.Row["NosPerOuter"];
                        DisplayGridRow.MaintainBatch = (bool)row.Row["MaintainBatch"];
                        DisplayGridRow.MaintainPartNo = (bool)row.Row["MaintainPartNo"];
                        DisplayGridRow.MrpTax = (bool)row.Row["MrpTax"];
                        DisplayGridRow.MrpInclOfTax = (bool)row.Row["MrpInclOfTax"];

                        // Bill lines under 180 in NoDays are taxable and others are not; for
                        // example, 179 gives taxable and 180 does not.
                        if ((int)row.Row["NoDays"] < 180)
                        {
                            DisplayGridRow.IsTaxable = true;
                        }
                        else
                        {
                            DisplayGridRow.IsTaxable = false;
                        }

                        DisplayGridRow.BillDate = Convert.ToString(row.Row["BillDate"]);
                        DisplayGridRow.BillVno = (string)row.Row["SupInvNo"];
                        // The full billed quantity and rate become both the bill reference and the
                        // starting return quantity and rate, with the bill's scheme amount carried
                        // over.
                        DisplayGridRow.BillQty = Convert.ToDouble(row.Row["Qty"].ToString().Trim());
                        DisplayGridRow.BillRate = Convert.ToDouble(row.Row["InputRate"].ToString().Trim());
                        DisplayGridRow.LineSchemeAmount = Convert.ToDouble(row.Row["SchemeAmt"].ToString().Trim());
                        DisplayGridRow.Qty = Convert.ToDouble(row.Row["Qty"].ToString().Trim());
                        DisplayGridRow.InputRate = Convert.ToDouble(row.Row["InputRate"].ToString().Trim());
                        DisplayGridRow.TaxConf = GetTaxConf(Convert.ToInt32(txtSupplier.Tag.ToString()), DisplayGridRow.ItemId, DisplayGridRow.ItemTaxConfId, "D");
                        // Values are recalculated only after the tax table is set, so tax is
                        // computed on the copied quantity and rate.
                        DisplayGridRow.CalculateValues();
                        ItemsGrid.CommitEdit(System.Windows.Controls.DataGridEditingUnit.Cell, true);
                    }
                }
            }
            else if (e.Key == Key.Back)
            {
                ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Hidden;
                RowIndex = Dg.FindRowIndex(_currentEditingRow);
                System.Windows.Controls.DataGridCell dgCell = Dg.GetCell(RowIndex, 1, ItemsGrid);
                dgCell.IsSelected = true;
                dgCell.Focus();
            }
            else if (e.Key == Key.Escape)
            {
                ItemsChildDisplayGrid.Visibility = System.Windows.Visibility.Hidden;
                RowIndex = Dg.FindRowIndex(_currentEditingRow);
                System.Windows.Controls.DataGridCell dgCell = Dg.GetCell(RowIndex, 1, ItemsGrid);
                dgCell.IsSelected = true;
                dgCell.Focus();
            }

        }
        #endregion

        #region TextBox - DataGrid Operation

        /// <summary>
        /// Routes header text-box keys to the shared flow helper with DisplayGrid: Enter, Backspace
        /// and Down each have their own handler call. Any other key refilters DispGridData, but
        /// only for text boxes bound to a grid.
        /// </summary>
        private void KeyPressHandler(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                }
                else if (e.Key == Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else
                {
                    if (sender is HTextBox txt)
                    {
                        if (txt.BoundToDataGrid == true)
                        {
                            WinCntrl.FilterDTableData(txt, DisplayGrid, DispGridData);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }



        /// <summary>
        /// On focus, a header text box selects its text. A bound box reloads DispGridData from the
        /// list named by its GridDataName and shows it filtered, so the list reflects current data
        /// each time. For txtVno the voucher number is fetched, and a non-manual series locks the
        /// box and jumps to the entry date.
        /// </summary>
        private void GotFocusHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox txt)
                {
                    DisplayGrid.GridRowCount = 0;
                    txt.IsEmpty = false;
                    txt.SelectAll();
                    if (txt.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = txt.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(txt.GridDataName);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(txt, DisplayGrid, DispGridData);
                    }
                    else
                    {
                        DispGridData.Clear();
                        if (txt.Name == "txtVno")
                        {
                            GetVoucherNo();
                            if (IsManual == false)
                            {
                                txtVno.IsEnabled = false;
                                DtpEntryDate.Focus();
                            }
                        }                                          
                    }
                   
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Same key routing as KeyPressHandler, but for the search box and SearchDataGrid, with the
        /// extra filter built from the search-mode radio buttons.
        /// </summary>
        private void SearChTexBoxKeyPressHandler(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, SearchDataGrid);
                }
                else if (e.Key == Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, SearchDataGrid, DispGridData);
                }
                else
                {
                    if (sender is HTextBox txt)
                    {
                        if (txt.BoundToDataGrid == true)
                        {
                            WinCntrl.FilterDTableData(txt, SearchDataGrid, DispGridData, GetFilterStr(txt));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Loads the search list for the date range and the chosen mode (ledger, godown or item)
        /// whenever the search box gets focus; item mode shows the item column instead of the
        /// godown column.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {

                // Dates are formatted MM/dd/yyyy for the query; an empty picker becomes
                // DateTime.MinValue, formatted as "01/01/0001".
                string frmDt = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                string toDt = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
                if (sender is HTextBox txt)
                {
                    SearchDataGrid.GridRowCount = 0;
                    txt.IsEmpty = false;
                    txt.SelectAll();
                    if (txt.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = txt.GridDataName;
                        DispGridData = GetData.GetDebitNoteSearchList(frmDt, toDt, WinCntrl.RadioButtonVal(optLedgerWise), WinCntrl.RadioButtonVal(optGodownWise), WinCntrl.RadioButtonVal(optItemWise));
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        if (WinCntrl.RadioButtonVal(optItemWise))
                        {
                            GridClmnGodown.Visibility = System.Windows.Visibility.Hidden;
                            GridClmnItem.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            GridClmnGodown.Visibility = System.Windows.Visibility.Visible;
                            GridClmnItem.Visibility = System.Windows.Visibility.Hidden; 
                        }
                        WinCntrl.FilterDTableData(txt, SearchDataGrid, DispGridData, GetFilterStr(txt));
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Fixes the search grid layout: column 0 is 200 wide and columns 1 to 4 are hidden.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                SearchDataGrid.Columns[0].Width = (System.Windows.Controls.DataGridLength)200;
                SearchDataGrid.Columns[1].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[2].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[3].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[4].Visibility = System.Windows.Visibility.Hidden;
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

        }
        /// <summary>
        /// Resets the window for a new note. It applies each control's defaults, rebinds a new
        /// empty line collection, reloads the default account heads, clears the tax summary,
        /// against-bill reference, totals, flags and AccDetail, sets every date to today, reloads
        /// the series list, closes both flyouts and sets the caption to "Save" so the next save
        /// inserts.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList GetCntrl = new GetChildControlsList();

                foreach (object c in GetCntrl.GetChildren(MainGrid))
                {
                    WinCntrl.ApplyDefaults(c);
                }

                cmbSeries.IsEnabled = true;
                txtVno.IsEnabled = true;

                // The old collection is emptied before a new one is bound, so anything still
                // holding the old one also sees no lines.
                DebitNoteItems.Clear();
                DebitNoteItems = new DebitNoteItemsCollection();

                ItemsGrid.ItemsSource = DebitNoteItems;
                AccTotals = GetData.ScreenAccountHeads("DEBITNOTE");
                LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                TaxSummaryDisplayGrid.ItemsSource = new System.Data.DataTable().DefaultView;

                AgnstSeries = string.Empty;
                AgnstVno = 0;
                AgnstFinYear = 0;

                ItemTotal = 0;
                TaxAbleAmt = 0;
                SalesAccountVal = 0;
                TaxTotal = 0;
                LineDiscountTotalAmt = 0;
                LineSchemeTotalAmt = 0;
                DiscAftTaxAmt = 0;

                DtpEntryDate.DisplayDate = DateTime.Now;
                DtpEntryDate.SelectedDate = DateTime.Now;
                DtpSupCRNoteDate.DisplayDate = DateTime.Now;
                DtpSupCRNoteDate.SelectedDate = DateTime.Now;

                DtpSrchFrom.DisplayDate = DateTime.Now;
                DtpSrchFrom.SelectedDate = DateTime.Now;
                DtpSrchTo.DisplayDate = DateTime.Now;
                DtpSrchTo.SelectedDate = DateTime.Now;

                // The series list is reloaded and cleared, and then a voucher number is requested
                // for the cleared series.
                cmbSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesDebitNote").DefaultView;
                cmbSeries.Text = null;
                GetVoucherNo();
                DebitNoteId = 0;
                FullItemList = false;

                PrnFlg = false;
                IsEditingRow = false;
                _currentEditingRow = null;
                DebitNoteId = 0;
                FlOCustomerSummary.IsOpen = false;
                FlOSalesHistory.IsOpen = false;

                AccDetail.Clear();

                cmbSeries.Focus();
                cmdSave.Content = "Save";

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Handles keys in the header lookup grid DisplayGrid. Enter on a non-supplier list takes
        /// an id from the flow helper, and a non-zero id outside the Godown list loads that note,
        /// switches to "Update", locks series and voucher number and moves focus on. Backspace
        /// returns to the source text box.
        /// </summary>
        void KeyPressHandlerDataGrid(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                HTextBox ActiveTxt = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);

                if (e.Key == Key.Return)
                {
                    int Id = 0;
                    e.Handled = true;

                    // The Godown list only takes the pick; every other list except Supplier opens an
                    // existing note by id. The supplier list
                    // instead sets the name and id, then asks for confirmation through the ledger
                    // summary.
                    if (DisplayGrid.GridContentName != "Supplier")
                    {
                        Id = WinCntrl.DataGridEnterKeyFlowHandler(ActiveTxt, DisplayGrid);
                        if (Id != 0 && DisplayGrid.GridContentName != "Godown")
                        {
                            LoadScreenData(Convert.ToInt32(Id), false);
                            cmdSave.Content = "Update";
                            DisplayGrid.GridContentName = string.Empty;
                            cmbSeries.IsEnabled = false;
                            txtVno.IsEnabled = false;
                            ActiveTxt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                    }
                    else
                    {
                        if (DisplayGrid.CurrentCell.Item is System.Data.DataRowView row)
                        {
                            string Name = string.Empty;
                            string LedId = string.Empty;
                            // Supplier list rows carry the name in column 0 and the ledger id in
                            // column 1; the id goes into the box's Tag.
                            Name = row.Row[0].ToString();
                            LedId = row.Row[1].ToString();
                            ActiveTxt.Text = Name.Trim();
                            ActiveTxt.Tag = LedId.Trim();
                            DisplayGrid.GridContentName = string.Empty;

                            // A confirmed ledger summary moves on to the godown; a declined one
                            // clears the supplier and refocuses it.
                            if (DlgLedgerSum.ShowHandlerDialog("Ledger Summary", TransactionHistory(Convert.ToInt32(LedId))))
                            {
                                txtGodown.Focus();
                            }
                            else
                            {
                                ActiveTxt.Clear();
                                ActiveTxt.Focus();
                            }
                        }
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    ActiveTxt.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Enter on a search result closes the history flyout and opens that note for editing;
        /// Backspace returns to the search box.
        /// </summary>
        void KeyPressHandlerSearchDataGrid(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                HTextBox ActiveTxt = txtSearch;

                if (e.Key == Key.Return)
                {
                    FlOSalesHistory.IsOpen = false;
                    if (SearchDataGrid.CurrentCell.Item is System.Data.DataRowView row)
                    {

                        int Id = 0;
                        AddData.Focus();

                        Id = Convert.ToInt32(row.Row["DebitNoteId"].ToString());

                        // The reset must come before loading, because loading appends lines and
                        // the reset sets the caption back to "Save"; the caption is set to
                        // "Update" only after it.
                        ReFreshScreen();

                        cmdSave.Content = "Update";
                        LoadScreenData(Id, false);
                        cmbSeries.IsEnabled = false;
                        txtVno.IsEnabled = false;
                    }

                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    ActiveTxt.Focus();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion

        #region Button Operation
        /// <summary>
        /// Drops the current entry and starts a new note.
        /// </summary>
        private void cmdClear_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ReFreshScreen();
            cmbSeries.Focus();
        }

        /// <summary>
        /// Runs the same reset at load time, which fills the series list, dates and defaults before
        /// the first entry.
        /// </summary>
        private void HorizonErpWindowTmpl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            ReFreshScreen();
            cmbSeries.Focus();
        }
        #endregion

        #region Declaration
        /// <summary>
        /// Full item list used when FullItemList is true.
        /// </summary>
        private System.Data.DataTable ItemList()
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            return GetData.PurchaseWindowItemList();
        }

        /// <summary>
        /// The picked supplier's bill lines as of the entry date (MM/dd/yyyy); the supplier's Tag
        /// is read as text, so a supplier must be chosen first.
        /// </summary>
        private System.Data.DataTable CrItemList()
        {
            System.Data.DataTable dt = new System.Data.DataTable();            

            string FrmDate = Convert.ToDateTime(DtpEntryDate.SelectedDate).ToString("MM/dd/yyyy");
            return GetData.DebitNoteWindowItemList(Convert.ToInt32(txtSupplier.Tag.ToString()), FrmDate);
        }

        private System.Data.DataTable DebitNoteHistory()
        {
            System.Data.DataTable dt = new System.Data.DataTable();

            return GetData.DebitNoteHistorySummary();
        }
        /// <summary>
        /// Builds a stored-procedure call as text; for example, ledger 12, item 40, tax conf 3 and
        /// type "D" give "GetItemTaxConfiguration 12, 40, 3,'D'".
        /// </summary>
        private System.Data.DataTable GetTaxConf(int LedgerId = 0, int ItemID = 0, int TaxConfId = 1, string TransactionType = "P")
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            return GetData.PurchaseWindowTaxConf("GetItemTaxConfiguration " + LedgerId.ToString() + ", " + ItemID.ToString() + ", " + TaxConfId.ToString() + ",'" + TransactionType + "'");
        }
        private System.Data.DataTable GetItemTaxConf(int PurchaseId = 0, int ItemId = 0, int ItemSlno = 1)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            return GetData.PurchaseWindowTaxConf("GetDebitNoteItemTaxConf " + PurchaseId.ToString() + ", " + ItemId.ToString() + ", " + ItemSlno.ToString() ?? "");
        }

        /// <summary>
        /// Search filter on the normalised name column of the chosen mode: ledger, godown or item.
        /// With no mode checked it returns an empty string.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            string FilterCond = ""; ;
            if (optLedgerWise.IsChecked == true)
            {
                FilterCond = "ListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            else if (optGodownWise.IsChecked == true)
            {
                FilterCond = "GodownListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            else if (optItemWise.IsChecked == true)
            {
                FilterCond = "ItemListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            return FilterCond;
        }
        #endregion

        #region Transaction and Suppler History Summary

        /// <summary>
        /// Toggles the history flyout and closes the ledger-summary flyout; the history list is
        /// reloaded on every click, including one that closes it.
        /// </summary>
        private void cmdTranSummary_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            FlOCustomerSummary.IsOpen = false;
            FlOSalesHistory.IsOpen = !FlOSalesHistory.IsOpen;
            PurchaseHistoryDisplayGrid.ItemsSource = DebitNoteHistory().DefaultView;
        }

        /// <summary>
        /// Toggles the ledger-summary flyout for the current supplier; with no supplier Tag,
        /// Convert.ToInt32 gives 0 and ledger 0 is queried.
        /// </summary>
        private void cmdLedgerSummary_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            FlOSalesHistory.IsOpen = false;
            FlOCustomerSummary.IsOpen = !FlOCustomerSummary.IsOpen;
            CustomerSummaryDisplayGrid.ItemsSource = TransactionHistory(Convert.ToInt32(txtSupplier.Tag)).DefaultView;
        }

        private System.Data.DataTable TransactionHistory(int LedgerId)
        {
            System.Data.DataTable dt = new System.Data.DataTable();

            return GetData.TransactionHistory(LedgerId);
        }

        /// <summary>
        /// Enter on an account head recalculates the totals so an edited amount reaches the grand
        /// total; on the last head, focus moves to the narration. The key is not marked handled, so
        /// the grid still processes it.
        /// </summary>
        private void LedgerDisplayGrid_PreviewKeyDown_1(object sender, System.Windows.Input.KeyEventArgs e)
        {
            int currRowIndex = 0;
            int currentColumnIndex = 0;
            int totalrows = 0;
            System.Windows.Controls.DataGridCell ActCell = null;

            if (LedgerDisplayGrid.SelectedCells.Count == 0) return;
            ActCell = Dg.GetCell(LedgerDisplayGrid.SelectedCells[0]);
            currentColumnIndex = Dg.GetFocusCell(sender, e);
            currRowIndex = Dg.GetRowIndex(ActCell);
            totalrows = AccTotals.Rows.Count;

            if (e.Key == Key.Return)
            {
                AccountTotalsCalc();
                if (currRowIndex == totalrows - 1)
                {
                    txtNarration.Focus();
                }
            }
        }

        /// <summary>
        /// Enter on a history row opens that note for editing, resetting the screen first for the
        /// same reasons as in the search grid.
        /// </summary>
        private void PurchaseHistoryDisplayGrid_PreviewKeyDown_1(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FlOSalesHistory.IsOpen = false;
                if (PurchaseHistoryDisplayGrid.CurrentCell.Item is System.Data.DataRowView row)
                {
                    int Id = 0;
                    AddData.Focus();

                    Id = Convert.ToInt32(row.Row["DebitNoteId"].ToString());

                    ReFreshScreen();

                    cmdSave.Content = "Update";
                    LoadScreenData(Id, false);
                    cmbSeries.IsEnabled = false;
                    txtVno.IsEnabled = false;
                }
            }
        }
        /// <summary>
        /// A new note is printed by setting the flag and saving, and the save prints once it
        /// succeeds; a loaded note goes to the update-or-print dialog.
        /// </summary>
        private void cmdPrint_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            if (cmdSave.Content.ToString() == "Save")
            {
                PrnFlg = true;
                cmdSave_Click(sender, e);
            }
            else
            {
                ShowMessageDialog(sender, e);
            }

        }
        #endregion

        /// <summary>
        /// Choosing a series fetches the next voucher number only for a new note, so a loaded note
        /// keeps its number; either way focus moves to the entry date.
        /// </summary>
        private void cmbSeries_SelectionChanged_1(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (cmbSeries.SelectedValue != null)
            {
                if (cmdSave.Content.ToString() != "Update")
                {
                    GetVoucherNo();
                    DtpEntryDate.Focus();
                }
                else
                {
                    DtpEntryDate.Focus();
                }              
            }
        }

        /// <summary>
        /// Fetches the next voucher number and the manual flag for the selected series and
        /// financial year; if several rows come back, the last one wins. Nothing happens without
        /// series text and a selected value, and errors are logged.
        /// </summary>
        private void GetVoucherNo()
        {
            if(cmbSeries.Text != string.Empty)
            {
                try
                {
                    if (cmbSeries.SelectedValue != null)
                    {
                        MastDataViewEdit.Clear();
                        MastDataViewEdit = GetData.GetVoucherNo(cmbSeries.SelectedValue.ToString().Trim(), 4, Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd));
                        foreach (System.Data.DataRow dr in MastDataViewEdit.Rows)
                        {
                            Vno = Convert.ToInt32(dr["Vno"].ToString());
                            IsManual = Convert.ToBoolean(dr["IsManual"].ToString());
                            txtVno.Text = Vno.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }

        /// <summary>
        /// Asks whether to update before printing. UPDATE/PRINT sets the flag and saves, and the
        /// save prints; PRINT prints the stored note as it is; CANCEL does nothing. The handler
        /// awaits the dialog, so the window stays responsive while it is open.
        /// </summary>
        private async void ShowMessageDialog(object sender, System.Windows.RoutedEventArgs e)
        {
            MetroDialogOptions.ColorScheme = MahApps.Metro.Controls.Dialogs.MetroDialogColorScheme.Theme;
            MahApps.Metro.Controls.Dialogs.MetroDialogSettings settings = new MahApps.Metro.Controls.Dialogs.MetroDialogSettings { AffirmativeButtonText = "UPDATE/PRINT", NegativeButtonText = "PRINT", FirstAuxiliaryButtonText = "CANCEL", ColorScheme = MahApps.Metro.Controls.Dialogs.MetroDialogColorScheme.Theme };
            var result = await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(this, "ALERT!", "DO YOU WANT TO UPDATE THE VOUCHER BEFORE PRINTING ?", MahApps.Metro.Controls.Dialogs.MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary, settings);
            switch (result)
            {
                case MahApps.Metro.Controls.Dialogs.MessageDialogResult.Affirmative:
                    PrnFlg = true;
                    cmdSave_Click(sender, e);
                    break;
                case MahApps.Metro.Controls.Dialogs.MessageDialogResult.Negative:
                    // The stored note's id comes from the series box's Tag, which LoadScreenData
                    // set when the note was opened.
                    DebitNoteId = Convert.ToInt32(cmbSeries.Tag);
                    if (HorizonMainClass.CompanyConfig.WINDOWSPRINT)
                    {                      
                        WPrn.PrintDebitNoteInvoice(DebitNoteId);
                    }
                    else
                    {                        
                        Prn.PrintDebitNote(DebitNoteId);
                    }
                    PrnFlg = false;
                    break;
            }
        }

    }
}
