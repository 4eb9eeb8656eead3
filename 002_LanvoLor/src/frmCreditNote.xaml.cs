/*
 * Runs a WPF credit-note voucher screen made of header fields, an item grid bound to a
 * CreditNoteItemsCollection, and ledger and tax summary grids. Item rows are filled from a picker
 * that lists either the customer's earlier bill lines or the full item list. Pressing Enter along
 * a row runs AccountTotalsCalc, which merges each item's tax table into display totals, round-off,
 * the grand total and the AccDetail table. Saving gathers header values into SaveCreditNote and
 * adds item and tax detail tables, AccDetail and bill references, hands them to SaveData, prints
 * when asked, then resets through ReFreshScreen. Each of the three load paths runs ReFreshScreen,
 * switches to Update mode, then calls LoadScreenData.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using LanvoLor;
using System.Windows.Controls.Primitives;
using System.Data.OleDb;
using MahApps.Metro.Controls.Dialogs;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmCreditNote.xaml
    /// </summary>
    public partial class frmCreditNote
    {
        /// <summary>
        /// The single header record reused by every save. cmdSave_Click refills it field by field
        /// each time before passing it to SaveData.
        /// </summary>
        DataStructs.SaveCreditNote SaveCreditNote = new DataStructs.SaveCreditNote();
        /// <summary>
        /// Holds the last saved series, dates, salesman, delivery man and godown. SaveTempValues
        /// writes it and LoadTempValues copies it back into the header during ReFreshScreen, so the
        /// next voucher starts with the same picks.
        /// </summary>
        DataStructs.BillingScrTempValues TempVal = new DataStructs.BillingScrTempValues();
        /// <summary>
        /// Set by the print paths just before they call cmdSave_Click. The save prints only while
        /// this is true, then clears it.
        /// </summary>
        private bool PrnFlg = false;

        /// <summary>
        /// Id returned by the last save and passed to the print routines. The print-only branch of
        /// ShowMessageDialog overwrites it with the id held in cmbSeries.Tag.
        /// </summary>
        private int CreditNoteId = 0;

        /// <summary>
        /// Source of the item picker grid. Depending on FullItemList it holds either the customer's
        /// earlier bill lines (CrItemList) or the full item list (ItemList), and the typed-text
        /// filter is applied to its DefaultView.
        /// </summary>
        DataTable Dt = new DataTable();
        /// <summary>
        /// Extra account heads shown in LedgerDisplayGrid. When a voucher is loaded it is replaced
        /// by the saved CreditNoteAccChild rows. AccountTotalsCalc adds their FinalAmount values to
        /// the bill total and merges the rows into AccDetail.
        /// </summary>
        DataTable AccTotals = new DataTable();
        /// <summary>
        /// Rows behind the header look-up grid and the search grid. The focus handlers refill it
        /// and the key handlers filter it.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Scratch table shared by LoadScreenData and GetVoucherNo. Each of them replaces it with a
        /// fresh query result, so neither can rely on what the other left in it.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();
        /// <summary>
        /// Bill references picked in the manual reference dialog. For on-account and delete saves
        /// it holds an empty reference record instead.
        /// </summary>
        DataTable BillRef = new DataTable();

        LanvoLor.HUtil Util = new LanvoLor.HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();
        DataGridHelper Dg = new DataGridHelper();
        WindowControlFlow WinCntrl = new WindowControlFlow();
        CreditNoteItemsCollection CreditNoteItems = new CreditNoteItemsCollection();
        PrintClass Prn = new PrintClass();
        WindowsPrint WPrn = new WindowsPrint();

        //Temp Value For LedgerSUmmaryHandling
        DataTable AccDetail = new DataTable();

        //*****SalesOrder Related Values**********//
        //For Against Displaying
        string AgnstSeries = string.Empty;
        /// <summary>
        /// Bill this credit note was raised against, together with AgnstSeries above, as read from
        /// the master row. The values are saved back unchanged and ReFreshScreen zeroes them.
        /// </summary>
        int AgnstVno = 0;
        int AgnstFinYear = 0;



        /// <summary>
        /// Row locked for item entry once its item column starts an edit. The picker uses its index
        /// to hand focus back to this row.
        /// </summary>
        DataGridRow _currentEditingRow = null;
        string DataString = string.Empty;
        string DataId = string.Empty;
        string FormType = string.Empty;
        string LstName = string.Empty;
        int Vno = 1;
        /// <summary>
        /// Match count of the item picker after the last filter, read as this.i. Down moves into
        /// the picker only while it is above zero. It is distinct from the local variables named i
        /// in the key handlers.
        /// </summary>
        int i = 0;
        /// <summary>
        /// True when the voucher number for the chosen series is typed by hand. When false, the
        /// number box is disabled once the number is fetched.
        /// </summary>
        bool IsManual = false;
        /// <summary>
        /// True while one item row is mid-entry. While it is set, commits of that row and edits on
        /// other rows are cancelled; Enter in column 11, Up, or a cancelled edit clears it.
        /// </summary>
        bool IsEditingRow = false;
        /// <summary>
        /// Selects the picker source: false lists the customer's bill lines and true lists the full
        /// item list. F5 toggles it, and an empty customer list forces it on.
        /// </summary>
        bool FullItemList = false;
        int ItemGridCurCol = 0;

        /// <summary>
        /// Totals computed by AccountTotalsCalc, each rounded to two decimals and copied into
        /// SaveCreditNote on save. SalesAccountVal is the summed Amount of the filtered tax rows
        /// whose AccountHeadId is 26.
        /// </summary>
        private double ItemTotal = 0;
        private double TaxAbleAmt = 0;
        private double SalesAccountVal = 0;
        private double TaxTotal = 0;
        private double LineDiscountTotalAmt = 0;
        private double LineSchemeTotalAmt = 0;
        private double DiscAftTaxAmt = 0;
       
        //Current Screen Access Level
        private string UserAccessLevel = "";
        

        //Voucher Shortcut key for Save
        public static RoutedCommand cmdSaveSales = new RoutedCommand();            
        //Voucher Shortcut key for Print
        public static RoutedCommand cmdPrintSales = new RoutedCommand();

        /// <summary>
        /// Takes the caller's access level, which Util.ValidateRights checks on each save. It binds
        /// the item grid, loads the screen's account heads, parents both dialogs to MainGrid, and
        /// binds Alt+S and Alt+P to the save and print commands.
        /// </summary>
        public frmCreditNote(string UserAccessLevel)
        {
            InitializeComponent();

            // The grid is bound to this collection instance. ReFreshScreen creates a new instance,
            // so it has to rebind ItemsSource every time.
            ItemsGrid.ItemsSource = CreditNoteItems;

            //Loading Account Totals Into Display
            AccTotals = GetData.ScreenAccountHeads("CREDITNOTE");
            // The account heads are loaded here, and ReFreshScreen loads them again on window
            // load.
            LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;

            this.UserAccessLevel = UserAccessLevel;
            DlgLedgerSum.SetParent(MainGrid);
            DlgManualVchRef.SetParent(MainGrid);
            cmdSaveSales.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Alt));
            cmdPrintSales.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Alt));
        }

        /// <summary>
        /// Alt+S runs the same path as the Save button.
        /// </summary>
        private void cmdSaveSalesExecuted(System.Object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            cmdSave_Click(sender, e);
            
        }

        /// <summary>
        /// Alt+P runs the same path as the Print button, which may save first.
        /// </summary>
        private void cmdPrintSalesExecuted(System.Object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            cmdPrint_Click_1(sender, e);
        }


        #region "User-Defined Procedure"
     

        /// <summary>
        /// Numbers the rows 1, 2, 3 in collection order. Gaps left by removed rows are closed, so
        /// 1, 3, 4 becomes 1, 2, 3. It runs before each save and after each picker selection.
        /// </summary>
        private void ReCalculateSlno()
        {
            int i = 1;
            foreach (CreditNoteItemsViewModel row in CreditNoteItems)
            {
                row.Slno = i;
                i = i + 1;
            }
        }

        /// <summary>
        /// Fills the header from the CreditNoteMaster row for Id, then loads the item rows and the
        /// saved account heads for that row and recomputes totals. Callers run ReFreshScreen first,
        /// because item rows are appended to the current collection.
        /// </summary>
        private void LoadScreenData(int Id, bool IsSalesOrder = false)
        {

            try
            {
                // The old rows are cleared before the query result replaces the table.
                MastDataViewEdit.Clear();

                MastDataViewEdit = GetData.GetMastDataForViewEdit("CreditNoteMaster", Id, 1, 24, 1);

                

                foreach (DataRow dr in MastDataViewEdit.Rows)
                {
                    // The voucher id is kept in the series box Tag. Save sends it back as
                    // CreditNoteId, and print-only reads it from here.
                    cmbSeries.Tag = Convert.ToInt32(dr["CreditNoteId"].ToString());
                    cmbSeries.Text = dr["Series"].ToString().Trim();

                    txtVno.Text = dr["Vno"].ToString().Trim();
                    // Convert.ToDateTime parses the date text with the current culture's rules.
                    DtpEntryDate.SelectedDate = Convert.ToDateTime(dr["BillDate"].ToString());

                    txtCustomer.Text = dr["LedgerName"].ToString().Trim();
                    txtCustomer.Tag = Convert.ToInt32(dr["LedgerId"].ToString());

                    AgnstSeries = dr["AgnstSeries"].ToString().Trim();
                    // An empty or non-numeric value throws here. The catch below logs it, and the
                    // fields after this point stay unloaded.
                    AgnstVno = Convert.ToInt32(dr["AgnstVno"].ToString().Trim());
                    AgnstFinYear = Convert.ToInt32(dr["AgnstFinYear"].ToString().Trim());

                    txtSalesMan.Text = dr["SalesMan"].ToString().Trim();
                    txtSalesMan.Tag = Convert.ToInt32(dr["SalesmanId"].ToString());

                    txtDelivery.Text = dr["Delivery"].ToString().Trim();
                    txtDelivery.Tag = Convert.ToInt32(dr["DeliverymanId"].ToString());

                    txtGodown.Text = dr["GodownName"].ToString().Trim();
                    txtGodown.Tag = Convert.ToInt32(dr["GodownId"].ToString());

                    txtNarration.Text = dr["Narration"].ToString().Trim();
                    // Convert.ToBoolean on text accepts only True or False in any letter case; any
                    // other text throws and is logged.
                    chkAutoRoundOff.IsChecked = Convert.ToBoolean(dr["AutoRoundOff"].ToString());
                    txtSupDbNoteNo.Text = dr["SupDebitNoteNo"].ToString().Trim();
                    DtpSupDbNoteDt.SelectedDate = Convert.ToDateTime(dr["SupDebitNoteDate"].ToString());

                    chkIsDebitNoteReceivedFromSup.IsChecked = Convert.ToBoolean(dr["IsDebitNoteReceivedFromSup"].ToString());


                    // On-account vouchers reopen with auto reference checked and the manual option
                    // disabled. ReFreshScreen enables the manual option again.
                    if (Convert.ToBoolean(dr["IsOnAcc"].ToString()) == true)
                    {
                        optAutoRef.IsChecked = true;
                        optManualRef.IsChecked = false;
                        optManualRef.IsEnabled = false; ;

                    }
                    else
                    {
                        optAutoRef.IsChecked = false;
                        optManualRef.IsChecked = true;
                    }



                    // Items are loaded before the account heads, so AccountTotalsCalc below sees
                    // the full item set.
                    LoadScreenChildData(Id);

                    // Replaces the screen's default account heads with the ones saved for this
                    // voucher, then rebinds the grid and recomputes totals.
                    AccTotals = GetData.GetMastDataForViewEdit("CreditNoteAccChild", Id, 1, 24, 1);
                    LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                    AccountTotalsCalc();

                }

            }
            catch (Exception ex)
            {
                // Errors during load are logged and not rethrown. The screen keeps whatever fields
                // were filled before the failure.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Rebuilds one CreditNoteItemsViewModel per saved item row, with its saved tax
        /// configuration, and appends each to CreditNoteItems. CalculateValues runs after every
        /// field is set, so the derived line values match the saved inputs.
        /// </summary>
        private void LoadScreenChildData(int Id, bool IsPurchaseOrder = false)
        {
            try
            {
                DataTable dtTemp = new DataTable();
                dtTemp.Clear();

                // Direct casts such as (int)dr[...] need the column to hold exactly that type. A
                // DBNull or a different numeric type throws InvalidCastException, which the catch
                // logs.
                foreach (DataRow dr in GetData.GetMastDataForViewEdit("CreditNoteItemChild", Id, 1, 24, 1).Rows)
                {

                    CreditNoteItemsViewModel obj = new CreditNoteItemsViewModel();
                    obj.Slno = (int)dr["Slno"];
                    obj.ItemName = dr["ItemName"].ToString().Trim();
                    obj.ItemId = (int)dr["ItemId"];
                    obj.ItemBaseUnitId = (int)dr["ItemBaseUnitId"];
                    obj.ItemBaseUnitName = dr["ItemBaseUnitName"].ToString().Trim();
                    // The unit choice list gets the base unit name plus OUTER and CASES. These are
                    // the Unit strings that the rate code in KeyPressItemDetDataGrid tests for.
                    obj._InputUnitList.Add(dr["ItemBaseUnitName"].ToString().Trim());
                    obj._InputUnitList.Add("OUTER");
                    obj._InputUnitList.Add("CASES");
                    obj.Unit = dr["Unit"].ToString().Trim();
                    obj.MRP = Convert.ToDouble(dr["Mrp"]);
                    obj.ItemTaxConfId = (int)dr["ItemTaxConfId"];

                    obj.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                    obj.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                    obj.OuterPerCase = (int)dr["OuterPerCase"];
                    obj.NosPerOuter = (int)dr["NosPerOuter"];

                    obj.MaintainBatch = (Boolean)dr["MaintainBatch"];
                    obj.MaintainPartNo = (Boolean)dr["MaintainPartNo"];
                    obj.MrpTax = (Boolean)dr["MrpTax"];
                    obj.MrpInclOfTax = (Boolean)dr["MrpInclOfTax"];
                    obj.BillSeries = dr["BillSeries"].ToString().Trim();
                    obj.BillVno = (int)dr["BillVno"];
                    obj.BillFinYear = (int)dr["BillFinYear"];
                    obj.BillMrp = Convert.ToDouble(dr["BillMrp"]);
                    obj.BillRate = Convert.ToDouble(dr["BillRate"]);
                    obj.BillQty = Convert.ToDouble(dr["BillQty"]);
                    obj.BillDate = dr["BillDate"].ToString();
                    obj.IsTaxable = (Boolean)dr["IsTaxable"];
                    obj.IsDamaged = (Boolean)dr["IsDamaged"];
                    // The bill scheme total and the scheme inclusion flag are restored so
                    // CalculateValues can treat the scheme the way the original line did.
                    obj.BillSchTot = Convert.ToDouble(dr["BillSchTot"]);
                    obj.TaxableInclusiveOfScheme = (Boolean)dr["TaxableInclusiveOfScheme"];

                    obj.FQty = Convert.ToDouble(dr["FreeQty"]);
                    obj.RplQty = Convert.ToDouble(dr["RplQty"]);
                    obj.Qty = Convert.ToDouble(dr["Qty"]);
                    obj.InputRate = Convert.ToDouble(dr["InputRate"]);

                    obj.LineDiscountPercent = Convert.ToDouble(dr["LineDiscountPercent"]);
                    obj.LineDiscountAmount = Convert.ToDouble(dr["LineDiscountAmount"]);
                    obj.LineSchemePercent = Convert.ToDouble(dr["LineSchemePercent"]);
                    obj.LineSchemeAmount = Convert.ToDouble(dr["LineSchemeAmount"]);
                    obj.IsAffectInventory = (Boolean)dr["IsAffectInventory"];
                    // Tax rows come from the stored configuration for this voucher, item and
                    // serial number, so Slno has to be set before this call.
                    obj.TaxConf = GetItemTaxConf(Id, obj.ItemId, obj.Slno);

                    obj.CalculateValues();

                    CreditNoteItems.Add(obj);
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }


        /// <summary>
        /// Builds the bill-wise references to save. For a manual reference that is not a delete, it
        /// fetches the customer's open bills and lets the user adjust them against the grand total;
        /// choosing none switches the screen to auto reference. Otherwise an empty reference record
        /// is used. Only rows flagged IsAdjusted are kept.
        /// </summary>
        DataTable ReferenceManagement()
        {
            DataTable dtTemp = new DataTable();
            //Bill-Wise Reference Selection When Not Deleting
            if (chkDelete.IsChecked != true && optAutoRef.IsChecked == false)
            {
                //Get The Customer Bill Wise Data
                dtTemp = GetData.GetCustomerBillWiseRef(Convert.ToInt32(txtCustomer.Tag));

                // This runs before cmdSave_Click reruns AccountTotalsCalc, so the dialog gets the
                // grand total from the last recalculation.
                BillRef = DlgManualVchRef.ShowHandlerDialog("", dtTemp,Convert.ToDouble(txtGrandTot.Text));
                // An empty selection falls back to on-account handling by flipping the radio
                // buttons. cmdSave_Click later reads optAutoRef to set IsOnAcc.
                if (BillRef.Rows.Count == 0)
                {
                    optAutoRef.IsChecked = true;
                    optManualRef.IsChecked = false;
                }

            }
            else
            {
                // Delete and auto-reference saves use the empty record, so no open bills are
                // adjusted.
                BillRef = GetData.GetEmptyRefRecord();
            }


            // Each Field<T> call needs the exact column type (bool, string, int, long or decimal).
            // BillDate arrives as a string and is parsed to DateTime here.
            var newData = from b in BillRef.AsEnumerable().Where(b => b.Field<bool>("IsAdjusted").Equals(true))
                          select new
                          {
                              Series = b.Field<string>("Series"),
                              Vno = b.Field<int>("Vno"),
                              FinYear = b.Field<int>("FinYear"),
                              Trn = b.Field<int>("Trn"),
                              ReferenceId = b.Field<long>("ReferenceId"),
                              BillDate = Convert.ToDateTime(b.Field<string>("BillDate")),
                              balance = b.Field<decimal>("balance"),
                              AdjAmt = b.Field<decimal>("AdjAmt"),
                              BalAmt = b.Field<decimal>("BalAmt")
                          };

            // ToDataTable turns the anonymous rows into the table that cmdSave_Click passes to
            // SaveData as bill references.
            return Util.ToDataTable(newData.ToList());

        }

        /// <summary>
        /// Save pipeline: gather references, reject a voucher with zero total quantity or a date
        /// the utility refuses, renumber rows, recompute totals, fill SaveCreditNote, choose the
        /// save mode, check rights, save, print if requested, then reset the screen. It is also
        /// reached through Alt+S, the print button and the update-and-print dialog.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {


            DataTable BillRefTbl = new DataTable();
            // This runs first, so the manual reference dialog appears before the quantity and date
            // checks below.
            BillRefTbl = ReferenceManagement();

            // Sums Qty, FQty and RplQty over item rows that have an ItemId, so a voucher with only
            // free or replacement quantity still passes.
            if (getQtyTot() == 0)
            {
                System.Windows.MessageBox.Show("No Items to Save");
                return;
            }
            string strBtnText = "";

            // The entry date is checked against the company's financial year start. A null
            // SelectedDate becomes DateTime.MinValue through Convert.ToDateTime.
            if (Util.ValidateInputDate(Convert.ToDateTime(DtpEntryDate.SelectedDate), HorizonMainClass.CompanyInfo.FinYearBegining) == false)
            {
                System.Windows.MessageBox.Show("Invalid Date");
                return;
            }
            //Get The Button Mode Whether In Update/Save Mode
            strBtnText = cmdSave.Content.ToString();

            //Recalculating The Slno to avoid non-uniformity caused due to deletion
            ReCalculateSlno();

            // Totals are recomputed after renumbering, so SaveCreditNote, AccDetail and the tax
            // detail reflect the current rows.
            AccountTotalsCalc();


            try
            {
                // A null SelectedValue means no series has been chosen from the list, and nothing
                // is saved.
                if (cmbSeries.SelectedValue != null)
                {
                    //Save Master Data
                    SaveCreditNote.CreditNoteId = Convert.ToInt32(cmbSeries.Tag);
                    SaveCreditNote.Series = cmbSeries.SelectedValue.ToString().Trim();
                    // Converting the voucher number text throws on empty or non-numeric input. The
                    // catch below logs it.
                    SaveCreditNote.Vno = Convert.ToInt32(txtVno.Text.Trim());
                    SaveCreditNote.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                    SaveCreditNote.BillDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
                    SaveCreditNote.LedgerId = Convert.ToInt32(txtCustomer.Tag);
                    SaveCreditNote.SalesmanId = Convert.ToInt32(txtSalesMan.Tag);
                    SaveCreditNote.DeliverymanId = Convert.ToInt32(txtDelivery.Tag);
                    // UseAdditionalInfoOnBill, BillingAddressId, DiscAftTaxAmt and IsVatOnMrp are
                    // sent as fixed values from this screen, whatever the items hold.
                    SaveCreditNote.UseAdditionalInfoOnBill = 0;
                    SaveCreditNote.BillingAddressId = 1;
                    SaveCreditNote.GodownId = Convert.ToInt32(txtGodown.Tag);
                    SaveCreditNote.ItemTotal = ItemTotal;
                    SaveCreditNote.TaxAbleAmt = TaxAbleAmt;
                    SaveCreditNote.CreditNoteAccountVal = SalesAccountVal;
                    SaveCreditNote.TaxTotal = TaxTotal;
                    SaveCreditNote.LineDiscountTotalAmt = LineDiscountTotalAmt;
                    SaveCreditNote.LineSchemeTotalAmt = LineSchemeTotalAmt;
                    SaveCreditNote.DiscAftTaxAmt = 0;
                    // The grand total and round-off are read back from the text boxes that
                    // AccountTotalsCalc filled, not from fields.
                    SaveCreditNote.GrandTotal = Convert.ToDouble(txtGrandTot.Text.Trim());
                    SaveCreditNote.RoundOff = Convert.ToDouble(txtRoundOff.Text.Trim());
                    SaveCreditNote.IsVatOnMrp = false;
                    SaveCreditNote.Narration = txtNarration.Text.Trim();
                    SaveCreditNote.AutoRoundOff = WinCntrl.ChkBoxVal(chkAutoRoundOff);
                    SaveCreditNote.AgnstSeries = AgnstSeries;
                    SaveCreditNote.AgnstVno = AgnstVno;
                    SaveCreditNote.AgnstFinYear = AgnstFinYear;
                    // IsOnAcc follows the auto-reference radio button, which ReferenceManagement
                    // may have just switched on.
                    SaveCreditNote.IsOnAcc = WinCntrl.RadioButtonVal(optAutoRef);
                    SaveCreditNote.IsDebitNoteReceivedFromSup = WinCntrl.ChkBoxVal(chkIsDebitNoteReceivedFromSup);
                    SaveCreditNote.SupDebitNoteDate = Convert.ToDateTime(DtpSupDbNoteDt.SelectedDate);
                    SaveCreditNote.SupDebitNoteNo = txtSupDbNoteNo.Text.Trim();
                    

                    //Saving Temporary Values For Easy Data-Entry
                    SaveTempValues();

                    //Set Save Mode In The Button
                    if (strBtnText == "Save")
                    {
                        // Mode precedence: the caption gives Save or Update, then Cancel overrides
                        // it, then Delete overrides both. For example, an Update caption with both
                        // boxes ticked saves as DELETE.
                        SaveCreditNote.SaveMode = "SAVE";
                    }
                    else
                    {
                        SaveCreditNote.SaveMode = "UPDATE";
                    }
                    if (chkIsCanceled.IsChecked == true)
                    {

                        SaveCreditNote.SaveMode = "CANCEL";
                    }
                    if (chkDelete.IsChecked == true)
                    {
                        SaveCreditNote.SaveMode = "DELETE";
                    }
                    //*********************************//

                    //Saving The Data - CreditNote
                    if (Util.ValidateRights(UserAccessLevel, SaveCreditNote.SaveMode == "DELETE" ? "Delete" : strBtnText.ToString()))
                    {
                        // Rights are checked under Delete for deletes and under the caption text
                        // otherwise, so a cancel is checked under Save or Update rights. The save
                        // receives fresh item and tax tables, AccDetail from AccountTotalsCalc,
                        // and the reference table built at the start.
                        CreditNoteId = Save.SaveCreditNote(SaveCreditNote, GetItemDet(), GetItemTaxDet(), AccDetail, BillRefTbl);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Insufficient Rights");
                        PrnFlg = false;
                        return;
                    }

                    // A save refused for rights returns above, so nothing is printed and the
                    // screen keeps its entered data.
                    if (PrnFlg == true)
                    {
                        // The company print setting chooses between the Windows printing class and
                        // the other print class. Both take the id returned by the save.
                        if (HorizonMainClass.CompanyConfig.WINDOWSPRINT)
                        {
                            WPrn.PrintCreditNoteInvoice(CreditNoteId);
                        }
                        else
                        {
                            Prn.PrintCreditNote(CreditNoteId);

                        }
                        // Cleared so that a later plain save does not print.
                        PrnFlg = false;
                    }

                    //**************************************//

                    ReFreshScreen();
                }
                else
                {
                    // Without a series nothing is saved, and the entered data stays on screen.
                    System.Windows.MessageBox.Show("Please Select Series");
                    cmbSeries.Focus();
                }
            }

            catch (Exception ex)
            {
                // Messages starting with ## are shown to the user as they are. Any other error is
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
        /// Recomputes every total from CreditNoteItems. Each item's TaxConf is merged into one
        /// table, and the displayed rows are grouped by ledger, component name, IsLedger and
        /// account head with ComputedAmount summed. Rows with a positive amount or IsLedger set go
        /// to the tax summary grid. Ledger rows give the net bill amount, extra account heads are
        /// added, round-off is applied, and the grand total and AccDetail are written.
        /// </summary>
        private void AccountTotalsCalc()
        {

            CreditNoteItemsViewModel obj = new CreditNoteItemsViewModel();
            DataTable TaxTable;

            Double NetBillAmt = 0;
            Double GrandTotalAmt = 0;
            Double RoundOffVal = 0;
            Double LedgerSum = 0;

            // A blank view model's TaxConf serves only as the schema. Clone copies columns without
            // rows, and Merge then appends each item's rows.
            TaxTable = obj.TaxConf.Clone();

            //Merging All The Tax Tables of Added Items
            foreach (CreditNoteItemsViewModel InvBillDet in CreditNoteItems)
            {
                // Merge appends rows here because the tax table carries no primary key that would
                // make rows overwrite each other.
                TaxTable.Merge(InvBillDet.TaxConf);
            }


            //Caluculating NetAmount, TaxAbleAmt, SalesAc, TaxTot
            ItemTotal = Math.Round(CreditNoteItems.Sum(Pi => Pi.ItemTotal), 2);
            // Each total is summed over all rows and rounded to two decimals once, not line by
            // line.
            TaxAbleAmt = Math.Round(CreditNoteItems.Sum(Pi => Pi.Taxable), 2);
            TaxTotal = Math.Round(CreditNoteItems.Sum(Pi => Pi.TaxTot), 2);
            LineDiscountTotalAmt = Math.Round(CreditNoteItems.Sum(Pi => Pi.LineDiscountAmountTot), 2);
            LineSchemeTotalAmt = Math.Round(CreditNoteItems.Sum(Pi => Pi.LineSchemeAmountTot), 2);


            // Only rows flagged IsDisplayed enter the totals. Grouping by the four keys joins the
            // same component across items, so two items with 9.00 and 4.50 on the same ledger and
            // component give one row of 13.50. Id is the constant 1 in every output row.
            var query = from p in TaxTable.AsEnumerable()
                        where (bool)p["IsDisplayed"] == true
                        group p by new
                        {
                            LedgerId = p.Field<int>("LedgerId"),
                            LedgerName = p.Field<string>("TaxComponentName"),
                            IsLedger = p.Field<bool>("IsLedger"),
                            AccountHeadId = p.Field<int>("AccountHeadId"),
                        } into g
                        select new
                        {
                            LedgerId = g.Key.LedgerId,
                            LedgerName = g.Key.LedgerName,
                            IsLedger = g.Key.IsLedger,
                            Id = 1,
                            Amount = g.Sum(x => (decimal)x["ComputedAmount"]),
                            AccountHeadId = g.Key.AccountHeadId,
                        };

            var CalcTotalTable = new DataTable();
            // The grouped result becomes a DataTable so that the Select and Compute filters below
            // can run on it.
            CalcTotalTable = Util.ToDataTable(query.ToList());




            // DiscAftTaxAmt is reset on every pass; nothing in this method adds to it.
            DiscAftTaxAmt = 0;

            var filteredTaxTotals = new DataTable();
            // The filter keeps ledger rows even at zero amount and drops zero or negative
            // non-ledger rows. When no row survives, the whole block is skipped, and the previous
            // grand total, round-off, tax summary and AccDetail stay as they were.
            if (CalcTotalTable.Select("Amount > '0' or IsLedger=1").Count() > 0)
            {
                filteredTaxTotals = CalcTotalTable.Select("Amount > '0' or IsLedger=1").CopyToDataTable();
                TaxSummaryDisplayGrid.ItemsSource = filteredTaxTotals.DefaultView;

                // Compute returns DBNull when no row has AccountHeadId 26, and that is mapped to
                // 0.
                object SalesAccSum = filteredTaxTotals.Compute("Sum(Amount)", "AccountHeadId=26");
                SalesAccountVal = SalesAccSum == DBNull.Value ? 0 : Math.Round(Convert.ToDouble(SalesAccSum.ToString()), 2);
                // The net bill amount is the sum of the ledger rows only. It is the base to which
                // the extra account heads are added.
                NetBillAmt = Math.Round(Convert.ToDouble(filteredTaxTotals.Compute("Sum(Amount)", "IsLedger=1").ToString()), 2);


                //Calculating Additional Ledgers
                if (AccTotals.Select("").Count() > 0)
                {
                    // Surcharge rows are refreshed first, so their Amount is current before
                    // FinalAmount is summed. FinalAmount is the expression Amount *
                    // ValueConverter: with a net of 1000 and one head of Amount 50 and
                    // ValueConverter -1, LedgerSum is 950. Rows with LedgerId 0 are left out of
                    // the sum.
                    ComputeSubLedgerValues();
                    AccTotals.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
                    LedgerSum = NetBillAmt + Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(FinalAmount)", "LedgerId<>0").ToString()), 2);
                }
                else
                {
                    // With no extra heads, the ledger sum is just the net bill amount.
                    LedgerSum = NetBillAmt + 0;
                }


                // Auto round-off is the distance to the nearest whole number. A LedgerSum of
                // 1234.56 rounds to 1235 and gives 0.44, so the grand total is 1235. Math.Round
                // uses round-half-to-even, so 1234.50 rounds to 1234 and gives -0.5.
                if (chkAutoRoundOff.IsChecked == true)
                {                    
                    RoundOffVal = Math.Round (Math.Round(LedgerSum) - LedgerSum ,2);
                    txtRoundOff.Text = RoundOffVal.ToString();
                }
                else
                {
                    // Without auto round-off, the typed round-off is used, and the text has to
                    // parse as a number.
                    RoundOffVal =Convert.ToDouble(txtRoundOff.Text.ToString());
                }

                // The grand total goes into txtGrandTot, which the save and the reference dialog
                // read back.
                GrandTotalAmt = LedgerSum+RoundOffVal;

                txtGrandTot.Text = GrandTotalAmt.ToString();

                // Ledger lines for saving: each row of the filtered tax totals becomes a new entry
                // (TaxCalcId 0) with FinalAmount equal to Amount. The rows of AccTotals are merged
                // in after them.
                var OnlyLedgItems = from b in filteredTaxTotals.AsEnumerable()
                                    select new
                                    {
                                        TaxCalcId = 0, //For Inserting New Data
                                        LedgerId = b.Field<int>("LedgerId"), //Ledger Id
                                        LedgerName = b.Field<string>("LedgerName"), //LedgerName
                                        Amount = b.Field<decimal>("Amount"), //Amount
                                        PerUnitAmount = Convert.ToDecimal(1),
                                        FinalAmount = b.Field<decimal>("Amount"),
                                        IsAdditional = Convert.ToBoolean(0),
                                        IsBase = Convert.ToBoolean(0),
                                        RefCalcId = 0,
                                        AdditionalOnValue = Convert.ToDecimal(0)
                                    };
                //utilising ToDataTable Extension to convert Linq Query Result to DataTable
                AccDetail = Util.ToDataTable(OnlyLedgItems.ToList());
                

                //Adding Additional Ledgers
                AccDetail.Merge(AccTotals);

            }

        }


        /// <summary>
        /// For each surcharge head in AccTotals, sets Amount to its percentage of the parent head's
        /// Amount, rounded to two decimals. Heads are handled in table order, so a surcharge whose
        /// parent is itself a surcharge further down the table uses that parent's older amount.
        /// </summary>
        private void ComputeSubLedgerValues()
        {
            if (AccTotals.Rows.Count > 0)
            {
                string strFilter = "IsSurcharge = 1";
                DataRow[] SurchargeArray = AccTotals.Select(strFilter);

                for (int i = 0; i < SurchargeArray.Length; i++)
                {
                    int AccLedgerId = 0;
                    // The row array still points at rows of AccTotals, so writing Amount updates
                    // the table that AccountTotalsCalc sums next.
                    AccLedgerId = Convert.ToInt32(SurchargeArray[i]["LedgerId"].ToString());
                    SurchargeArray[i]["Amount"] = Math.Round(GetSubLedgerVal(AccTotals, AccLedgerId), 2);

                }
            }
        }

        /// <summary>
        /// Finds the row for LedgerId, reads its SurchargeParentLedger and SurchargePercent, and
        /// returns the parent's Amount times that percentage. A parent of 1000 and a percentage of
        /// 5 give 50. First throws InvalidOperationException when either ledger is missing from the
        /// table.
        /// </summary>
        private double GetSubLedgerVal(DataTable Dat, int LedgerId)
        {
            int PLedgId = 0;
            double sPercent = 0;
            string sFilter = string.Empty;

            //gets the data row inside the current datatable
            var row = Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(LedgerId)).First();

            PLedgId = Convert.ToInt32(row["SurchargeParentLedger"].ToString());
            sPercent = Convert.ToDouble(Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(LedgerId)).First()["SurchargePercent"].ToString());

            return Math.Round(Convert.ToDouble(Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(PLedgId)).First()["Amount"].ToString()) * sPercent / 100, 2);

        }
         

        /// <summary>
        /// Sums Qty, FQty and RplQty across the item detail table, each rounded to two decimals;
        /// 10, 2 and 0 give 12. With no rows that have an ItemId, it returns 0.
        /// </summary>
        private double getQtyTot()
        {
            double QtyTot = 0;

            if (GetItemDet().Select("").Count() > 0)
            {

                // Each Compute call rebuilds the item detail table through GetItemDet.
                QtyTot += Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(Qty)", "").ToString()), 2);
                QtyTot += Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(FQty)", "").ToString()), 2);
                QtyTot += Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(RplQty)", "").ToString()), 2);
            }
            return QtyTot;

        }

        /// <summary>
        /// Projects CreditNoteItems into the item detail table sent to SaveData, skipping rows with
        /// ItemId 0. BillDate is formatted MM/dd/yyyy, and an empty bill date takes the entry date
        /// instead. BillRate is copied twice, as BillRate and as BillRate1.
        /// </summary>
        private DataTable GetItemDet()
        {
            DataTable ItemTable = new DataTable();

            var sel = from b in CreditNoteItems.AsEnumerable().Where(b => b.ItemId != 0)
                      select new
                      {
                          Slno = b.Slno,
                          ItemId = b.ItemId,
                          MRP = b.MRP,
                          Unit = b.Unit,
                          Qty = b.Qty,
                          InputRate = b.InputRate,
                          LineDiscountPercent = b.LineDiscountPercent,
                          LineDiscountAmount = b.LineDiscountAmount,
                          LineSchemePercent = b.LineSchemePercent,
                          LineSchemeAmount = b.LineSchemeAmount,
                          ItemTotal = b.ItemTotal,
                          LineDiscountAmountTot = b.LineDiscountAmountTot,
                          LineSchemeAmountTot = b.LineSchemeAmountTot,
                          Taxable = b.Taxable,
                          TaxTot = b.TaxTot,
                          LineTotal = b.LineTotal,
                          SellinPriceOnLc = b.SellinPriceOnLc,
                          SellinPriceOnMrp = b.SellinPriceOnMrp,
                          ItemBaseUnitId = b.ItemBaseUnitId,
                          ItemTaxConfId = b.ItemTaxConfId,
                          SalesMargin = b.SalesMargin,
                          MarginOnMrp = b.MarginOnMrp,
                          OuterPerCase = b.OuterPerCase,
                          NosPerOuter = b.NosPerOuter,
                          MaintainBatch = b.MaintainBatch,
                          MaintainPartNo = b.MaintainPartNo,
                          MrpTax = b.MrpTax,
                          MrpInclOfTax = b.MrpInclOfTax,
                          BillSeries = b.BillSeries,
                          BillVno = b.BillVno,
                          BillFinYear = b.BillFinYear,
                          BillMrp = b.BillMrp,
                          BillQty = b.BillQty,
                          BillRate = b.BillRate,
                          BillDate = b.BillDate == string.Empty ? Convert.ToDateTime(DtpEntryDate.SelectedDate).ToString("MM/dd/yyyy") : Convert.ToDateTime(b.BillDate).ToString("MM/dd/yyyy"),
                          BillSchTot = b.BillSchTot,
                          BillRate1 = b.BillRate,
                          CaseRate = b.CaseRate,
                          BaseUnitRate = b.BaseUnitRate,
                          BaseUnitQty = b.BaseUnitQty,
                          OuterQty = b.OuterQty,
                          CaseQty = b.CaseQty,
                          TaxableInclusiveOfScheme = b.TaxableInclusiveOfScheme,
                          ExcessSupply = b.ExcessSupply,
                          MarginMismatch = b.MarginMismatch,
                          LandingCost = b.LandingCost,
                          FQty = b.FQty,
                          RplQty = b.RplQty,
                          IsDamaged = b.IsDamaged,
                          IsTaxable = b.IsTaxable,
                          IsAffectInventory = b.IsAffectInventory,
                          IsReverseCharge = b.IsReverseCharge


                      };

            // ToDataTable turns the anonymous rows into a table whose column names match the
            // property names above.
            return Util.ToDataTable(sel.ToList());


        }

        /// <summary>
        /// Merges every item's TaxConf rows into one table and projects the columns that SaveData
        /// takes as tax detail. As in AccountTotalsCalc, a blank view model supplies the schema
        /// through Clone.
        /// </summary>
        private DataTable GetItemTaxDet()
        {
            DataTable dt = new DataTable();
            CreditNoteItemsViewModel obj = new CreditNoteItemsViewModel();

            dt = obj.TaxConf.Clone();

            foreach (CreditNoteItemsViewModel InvBillDet in CreditNoteItems)
            {
                dt.Merge(InvBillDet.TaxConf);
            }

            DataTable ItemTaxDetail = new DataTable();

            var sel = from b in dt.AsEnumerable()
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

            DataTable taxdet = new DataTable();

            // Field<T> casts above need the exact column types. A decimal column that holds some
            // other type throws here rather than at save.
            taxdet = Util.ToDataTable(sel.ToList());


            return taxdet;
        }


        #endregion

        #region "EventHandling Procedures"

        /// <summary>
        /// Handles keys in the item grid by column. Enter moves along the row and recalculates
        /// totals, Escape hides the picker, and Down enters the picker. F5 and typing in column 1
        /// switch and filter the picker list; other keys start a cell edit. The local i holds the
        /// current cell's text, while this.i is the picker match count.
        /// </summary>
        private void KeyPressItemDetDataGrid(System.Object sender, KeyEventArgs e)
        {

            string i = string.Empty;
            int ValInt = 0;
            int CurrColVal = 0;
            int CurrRow = 0;




            //Getting The Current Cell
            if (ItemsGrid.SelectedCells.Count == 0) return;
            // The key handling works only with a selected cell, so a grid with no selection
            // ignores the key.
            DataGridCell cell = Dg.GetCell(ItemsGrid.SelectedCells[0]);

            //Getting The Current Column Val
            CurrColVal = Dg.GetFocusCell(sender, e);
            ItemGridCurCol = CurrColVal;

            //Getting The Current Row
            CurrRow = Dg.GetRowIndex(cell);

            //Getting The Current Cell Val
            DataGridCell testgrd = Dg.GetCell(CurrRow, CurrColVal, ItemsGrid);
            // Only a cell that currently hosts a TextBox editor supplies text; otherwise i stays
            // empty.
            if (testgrd.Content is System.Windows.Controls.TextBox)
            {
                i = ((System.Windows.Controls.TextBox)testgrd.Content).Text;
            }

            //Trapping Some Keypress Events
            if (e.Key == Key.Return)
            {

                //If ItemCell And ValueGot From Listbox
                if (CurrColVal == 1)
                {
                    // Enter in the item column, while the grid already holds items, leaves the
                    // grid. Focus goes to the first cell of the ledger grid when it has heads,
                    // otherwise to the auto-reference option. With no items, focus moves to column
                    // 2.
                    if (CreditNoteItems.Count() != 0)
                    {

                        if (AccTotals.DefaultView.Count != 0)
                        {
                            e.Handled = true;
                            LedgerDisplayGrid.Focus();
                            // The current cell is set to row 0, column index 2, and that cell is
                            // then selected and focused.
                            LedgerDisplayGrid.CurrentCell = new DataGridCellInfo(LedgerDisplayGrid.Items[0], LedgerDisplayGrid.Columns[2]);
                            DataGridCell cel = Dg.GetCell(0, 2, LedgerDisplayGrid);
                            cel.IsSelected = true;
                            cel.Focus();

                            return;
                        }
                        else
                        {
                            optAutoRef.Focus();
                            return;
                        }
                    }
                    e.Handled = true;
                    DataGridCell cell1 = Dg.GetCell(CurrRow, 2, ItemsGrid);
                    cell1.IsSelected = true;
                    cell1.Focus();
                    return;
                }
                else if (CurrColVal == 2)
                {
                    e.Handled = true;
                    // With the full item list, the rate is fetched for the chosen MRP, unit and
                    // customer, and the base-unit rate is derived from it. A DisplayRate of 120
                    // for OUTER with 12 per outer gives 10; for CASES with 4 outers per case it
                    // gives 120 / 48 = 2.5. The division runs in double, so a zero pack count
                    // yields infinity, not an exception.
                    if (FullItemList == true)
                    {
                        DataRow dr;
                        double DisplayRate = 0;
                        dr = null;
                        CreditNoteItemsViewModel Inv = (CreditNoteItemsViewModel)ItemsGrid.SelectedItem;
                        // Customer Tag is converted through ToString, so the customer has to be
                        // picked before the rate lookup.
                        dr = GetData.GetMrpWiseSelRate(Inv.ItemId, Inv.MRP, 1, Inv.Unit, Convert.ToInt32(txtCustomer.Tag.ToString()));
                        DisplayRate = Convert.ToDouble(dr["DisplayRate"].ToString());
                        Inv.LandingCost = Convert.ToDouble(dr["Cost"].ToString());
                        Inv.InputRate = DisplayRate;

                        if (Inv.Unit == "OUTER")
                        {
                            Inv.BaseUnitRate = DisplayRate / Inv.NosPerOuter;
                        }
                        else if (Inv.Unit == "CASES")
                        {
                            Inv.BaseUnitRate = DisplayRate / (Inv.NosPerOuter * Inv.OuterPerCase);
                        }
                        else
                        {
                            Inv.BaseUnitRate = DisplayRate;
                        }



                    }

                    // Recalculates after the rate change so that the totals follow the row.
                    AccountTotalsCalc();

                    DataGridCell cell1 = Dg.GetCell(CurrRow, CurrColVal + 1, ItemsGrid);
                    cell1.IsSelected = true;
                    cell1.Focus();
                    return;
                }
                else if (CurrColVal >= 3 && CurrColVal <= 10)
                {
                    // Columns 3 to 10 each recalculate and then step one column to the right.
                    e.Handled = true;
                    AccountTotalsCalc();

                    
                    DataGridCell cell1 = Dg.GetCell(CurrRow, CurrColVal + 1, ItemsGrid);
                    cell1.IsSelected = true;
                    cell1.Focus();


                    return;
                }
                else if (CurrColVal == 11)
                {
                    // Column 11 is the last entry column. It releases the row lock so the row can
                    // commit, recalculates, and returns to column 1 of the same row.
                    IsEditingRow = false;
                    AccountTotalsCalc();

                    DataGridCell cell1 = Dg.GetCell(CurrRow, 1, ItemsGrid);

                    cell1.IsSelected = true;
                    cell1.Focus();

                    return;
                }

            }
            else if (e.Key == Key.Escape)
            {
                // Escape in the item column hides the picker only if it is showing. The key is not
                // marked handled, so it keeps routing to the grid.
                if (CurrColVal == 1 && ItemsChildDisplayGrid.Visibility != Visibility.Hidden)
                {
                    ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                    return;
                }
                else
                {
                    return;
                }
            }
            else if (e.Key == Key.Up)
            {
                // Up clears the row lock, so RowEditEnding no longer blocks a commit of the row.
                IsEditingRow = false;
                return;
            }
            else if (e.Key == Key.Down)
            {

                // Down moves into the picker only when it is visible and the last filter matched
                // at least one row. It puts the current cell on the picker's first row.
                if (CurrColVal == 1 && ItemsChildDisplayGrid.Visibility == Visibility.Visible && this.i > 0)
                {
                    e.Handled = true;
                    ItemsChildDisplayGrid.Focus();
                    ItemsChildDisplayGrid.CurrentCell = new DataGridCellInfo(ItemsChildDisplayGrid.Items[0], ItemsChildDisplayGrid.Columns[0]);



                    return;

                }
                return;

            }
            else if (CurrColVal == 1)
            {
                if (e.Key == Key.F5)
                {
                    // F5 toggles between the customer's bill lines and the full item list and
                    // rebinds the picker. The filter below is then reapplied to the new table.
                    FullItemList = (FullItemList == true) ? false : true;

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

                if (ItemsChildDisplayGrid.Visibility == Visibility.Visible)
                {
                    // Filtering goes through IBindingListView on the DataView, so the bound picker
                    // view updates in place.
                    IBindingListView bs = (IBindingListView)Dt.DefaultView;
                    // Quotes in the item code are doubled and [, * and % bracketed so that the
                    // typed text stays a valid filter literal. this.i keeps the match count, which
                    // gates Down-arrow entry into the picker.
                    bs.Filter = "ListName like '%" + Util.Listname(i.Trim()) + "%' Or ItemCode Like '" + WindowControlFlow.EscapeLike(i.Trim()) + "%'";
                    // The Down branch above reads this count.
                    this.i = bs.Count;
                }


            }
            else if (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up)
            {

            }
            else
            {
                //itemsgrid as edit item pattern

                ItemsGrid.BeginEdit();


            }

        }

        /// <summary>
        /// Shows the unit of the selected item row in a message box.
        /// </summary>
        private void RowColorButton_Click(object sender, RoutedEventArgs e)
        {

            int Cnt = CreditNoteItems.Count();

            System.Windows.MessageBox.Show(((CreditNoteItemsViewModel)ItemsGrid.SelectedItem).Unit.ToString());



        }

        /// <summary>
        /// On first focus with nothing selected, selects row 0 and focuses its item column so that
        /// typing starts there. ContainerFromItem returns null when the row is not generated yet,
        /// and then nothing happens.
        /// </summary>
        private void ItemsGrid_GotFocus_1(object sender, RoutedEventArgs e)
        {
            int ColIndex = 0;
            int RowIndex = 0;

            ColIndex = Dg.GetFocusColIndex(sender, e);
            RowIndex = Dg.GetFocusRowIndex(sender, e);

            if (ItemsGrid.SelectedItem == null && ColIndex == 0 && RowIndex == 0)
            {
                DataGridRow row = ItemsGrid.ItemContainerGenerator.ContainerFromItem(ItemsGrid.Items[0]) as DataGridRow;
                if (row != null)
                {
                    row.IsSelected = true;
                    DataGridCell cell = Dg.GetCell(0, 1, ItemsGrid);
                    cell.IsSelected = true;
                    cell.Focus();
                }

            }

        }

        /// <summary>
        /// Edits in column 1 open the picker and lock editing to one row. The first edit records
        /// the row, and an edit on any other row is cancelled while the lock holds. Editing any
        /// other column clears the lock.
        /// </summary>
        private void ItemsGrid_BeginningEdit_1(object sender, DataGridBeginningEditEventArgs e)
        {

            int ColIndex = Dg.FindColIndex(e.Column);
            int RowIndex = Dg.FindRowIndex(e.Row);

            if (ColIndex == 1)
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

                ItemsChildDisplayGrid.Visibility = Visibility.Visible;

                // The picker is reloaded on each edit. When the customer list comes back empty, it
                // falls back to the full list and sets FullItemList.
                if (FullItemList == true)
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
        /// Commits are refused while IsEditingRow is true, which keeps the row in edit mode during
        /// item entry. A cancelled edit clears the lock.
        /// </summary>
        private void ItemsGrid_RowEditEnding_1(object sender, DataGridRowEditEndingEventArgs e)
        {
            int RowIndex = Dg.FindRowIndex(e.Row);

            if (e.EditAction == DataGridEditAction.Cancel)
            {
                IsEditingRow = false;
            }
            else if (e.EditAction == DataGridEditAction.Commit)
            {
                e.Cancel = IsEditingRow;

            }
        }


        /// <summary>
        /// Sizes and hides picker columns by index, so it depends on the column order of the two
        /// list queries. The bill list needs at least 26 columns and the full list at least 17, or
        /// the indexer throws. The bill list leaves four columns visible and the full list three.
        /// </summary>
        public void FormatDisplayGrid( DataGrid DisplayGrid)
        {
            if (FullItemList == false)
            {

                DisplayGrid.Columns[0].Width = 270; //ItemBaseUnitName
                DisplayGrid.Columns[1].Width = 60; //Mrp
                DisplayGrid.Columns[2].Width = 60; //UnitOne
                DisplayGrid.Columns[3].Width = 60; //UnitTWo

                DisplayGrid.Columns[4].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[5].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[6].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[7].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[8].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[9].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[10].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[11].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[12].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[13].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[14].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[15].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[16].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[17].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[18].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[19].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[20].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[21].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[22].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[23].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[24].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[25].Visibility = Visibility.Collapsed;
            }
            else
            {
                DisplayGrid.Columns[0].Width = 270; //ItemBaseUnitName
                DisplayGrid.Columns[1].Width = 50; //Mrp
                DisplayGrid.Columns[2].Width = 90; //Code
                DisplayGrid.Columns[3].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[4].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[5].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[6].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[7].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[8].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[9].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[10].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[11].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[12].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[13].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[14].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[15].Visibility = Visibility.Collapsed;
                DisplayGrid.Columns[16].Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Handles keys in the picker. Enter fills the locked item row from the picked row and
        /// returns focus to its column 2. Backspace and Escape hide the picker and return to column
        /// 1 of that row.
        /// </summary>
        private void DisplayGrid_PreviewKeyDown_1(object source, KeyEventArgs e)
        {
            int i = 0;

            if (e.Key == Key.Return)
            {
                // A null item means no picker row is current, and Enter does nothing.
                DataRowView row_selected = ItemsChildDisplayGrid.CurrentCell.Item as DataRowView;

                if (row_selected != null)
                {

                    int ItemId = 0;

                    ItemsChildDisplayGrid.Visibility = Visibility.Hidden;

                    //Find And Focus The Row-Focus Returned During EditingRow
                    i = Dg.FindRowIndex(_currentEditingRow);
                    // Focus goes back by the row index of _currentEditingRow, so the lock set in
                    // BeginningEdit has to still be in place.
                    DataGridCell cell1 = Dg.GetCell(i, 2, ItemsGrid);
                    cell1.IsSelected = true;
                    cell1.Focus();

                    //***************//
                    ReCalculateSlno();
                    // The selected grid item is the row being filled; the picker row only supplies
                    // values.
                    CreditNoteItemsViewModel Inv = (CreditNoteItemsViewModel)ItemsGrid.SelectedItem;

                    // Full-list picks load item master data for the customer and reset the row's
                    // unit, rate, pack sizes and flags, and each returned row overwrites the same
                    // view model. Quantity is left as it was, no CalculateValues call is made
                    // here, and IsTaxable is set to true.
                    if (FullItemList == true)
                    {
                        ItemId = Convert.ToInt32(row_selected.Row["ItemId"].ToString());
                        DataTable SelRate = new DataTable();
                        SelRate.Clear();

                        foreach (DataRow dr in GetData.GetMastDataForViewEdit("CreditNoteItemAdd", ItemId, 1, Convert.ToInt32(txtCustomer.Tag.ToString()), 1).Rows)
                        {

                            // Slno takes the current row count, which equals the position of a
                            // newly added last row. The save renumbers all rows anyway.
                            Inv.Slno = CreditNoteItems.Count();
                            Inv.ItemName = (string)dr["ItemName"];
                            Inv.ItemId = Convert.ToInt32(dr["ItemId"].ToString());
                            Inv.ItemBaseUnitId = (int)dr["UnitId"];
                            Inv.ItemBaseUnitName = (string)dr["UnitName"];
                            Inv._InputUnitList.Add((string)dr["UnitName"]);
                            Inv._InputUnitList.Add("OUTER");
                            Inv._InputUnitList.Add("CASES");
                            Inv.Unit = (string)dr["UnitName"];
                            Inv.InputRate = Convert.ToDouble(dr["SelRate"]);
                            Inv.MRP = Convert.ToDouble(dr["Mrp"]);
                            Inv.ItemTaxConfId = (int)dr["TaxConfId"];
                            Inv.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                            Inv.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                            Inv.OuterPerCase = (int)dr["OuterPerCase"];
                            Inv.NosPerOuter = (int)dr["NosPerOuter"];
                            Inv.MaintainBatch = (Boolean)dr["MaintainBatch"];
                            Inv.MaintainPartNo = (Boolean)dr["MaintainPartNo"];
                            Inv.MrpTax = (Boolean)dr["MrpTax"];
                            Inv.MrpInclOfTax = (Boolean)dr["MrpIncTax"];
                            Inv.IsTaxable = true;
                            Inv.AllowDecimalQty = (Boolean)dr["AllowDecimal"];
                            Inv.TaxableInclusiveOfScheme = (Boolean)dr["TaxableInclusiveOfScheme"];
                            // The tax configuration is fetched with transaction type C for this
                            // customer, item and tax configuration id.
                            Inv.TaxConf = GetTaxConf(Convert.ToInt32(txtCustomer.Tag.ToString()), Inv.ItemId, Inv.ItemTaxConfId,"C");
                            Inv.BillSeries = string.Empty;
                            Inv.LandingCost = Convert.ToDouble(dr["Cost"]);
                            ItemsGrid.CommitEdit(DataGridEditingUnit.Cell, true);

                        }
                    }

                    else
                    {

                        // Bill-line picks copy the earlier bill's details and preset quantity and
                        // rate to the billed values. The whole billed line is therefore credited
                        // unless it is edited.
                        Inv.Slno = CreditNoteItems.Count();
                        Inv.ItemName = row_selected.Row["ItemName"].ToString().Trim();
                        Inv.BillSeries = string.Empty;
                        Inv.ItemId = Convert.ToInt32(row_selected.Row["ItemId"].ToString());
                        Inv.ItemBaseUnitId = (int)row_selected.Row["ItemBaseUnitId"];
                        Inv.ItemBaseUnitName = row_selected.Row["ItemBaseUnitName"].ToString().Trim();
                        Inv._InputUnitList.Add(row_selected.Row["ItemBaseUnitName"].ToString().Trim());
                        Inv._InputUnitList.Add("OUTER");
                        Inv._InputUnitList.Add("CASES");
                        Inv.Unit = row_selected.Row["Unit"].ToString().Trim();
                        Inv.MRP = Convert.ToDouble(row_selected.Row["Mrp"]);
                        Inv.ItemTaxConfId = (int)row_selected.Row["ItemTaxConfId"];
                        Inv.SalesMargin = Convert.ToDouble(row_selected.Row["SalesMargin"]);
                        Inv.MarginOnMrp = Convert.ToDouble(row_selected.Row["MarginOnMrp"]);
                        Inv.OuterPerCase = (int)row_selected.Row["OuterPerCase"];
                        Inv.NosPerOuter = (int)row_selected.Row["NosPerOuter"];
                        Inv.MaintainBatch = (Boolean)row_selected.Row["MaintainBatch"];
                        Inv.MaintainPartNo = (Boolean)row_selected.Row["MaintainPartNo"];
                        Inv.MrpTax = (Boolean)row_selected.Row["MrpTax"];
                        Inv.MrpInclOfTax = (Boolean)row_selected.Row["MrpInclOfTax"];
                        // Lines with NoDays under 180 are marked taxable and those at 180 or more
                        // are not, so 179 is taxable and 180 is not.
                        if ((int)row_selected.Row["NoDays"] < 180)
                        {
                            Inv.IsTaxable = true;
                        }
                        else
                        {
                            Inv.IsTaxable = false;
                        }

                        Inv.BillDate = Convert.ToString(row_selected.Row["BillDate"]);
                        Inv.BillSeries = row_selected.Row["Series"].ToString().Trim();
                        Inv.BillVno = (int)row_selected.Row["Vno"];
                        Inv.BillFinYear = (int)row_selected.Row["FinYear"];
                        Inv.BillMrp = Convert.ToDouble(row_selected.Row["MRP"].ToString().Trim());
                        Inv.BillQty = Convert.ToDouble(row_selected.Row["Qty"].ToString().Trim());
                        Inv.BillRate = Convert.ToDouble(row_selected.Row["InputRate"].ToString().Trim());
                        Inv.LineSchemeAmount = Convert.ToDouble(row_selected.Row["SchemeAmt"].ToString().Trim());
                        Inv.Qty = Convert.ToDouble(row_selected.Row["Qty"].ToString().Trim());
                        Inv.InputRate = Convert.ToDouble(row_selected.Row["InputRate"].ToString().Trim());
                        Inv.TaxConf = GetTaxConf(Convert.ToInt32(txtCustomer.Tag.ToString()), Inv.ItemId, Inv.ItemTaxConfId,"C");
                        Inv.LandingCost = Convert.ToDouble(row_selected.Row["Cost"]);
                        // Values are recomputed here because quantity and rate were set directly
                        // from the bill.
                        Inv.CalculateValues();
                        // CommitEdit on the cell pushes the new values, while the row commit stays
                        // blocked by IsEditingRow.
                        ItemsGrid.CommitEdit(DataGridEditingUnit.Cell, true);
                    }
                }
            }
            else if (e.Key == Key.Back)
            {
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                i = Dg.FindRowIndex(_currentEditingRow);
                // Backspace and Escape both return to the item column of the locked row for a new
                // search.
                DataGridCell cell1 = Dg.GetCell(i, 1, ItemsGrid);
                cell1.IsSelected = true;
                cell1.Focus();
                return;
            }
            else if (e.Key == Key.Escape)
            {

                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                i = Dg.FindRowIndex(_currentEditingRow);
                DataGridCell cell1 = Dg.GetCell(i, 1, ItemsGrid);
                cell1.IsSelected = true;
                cell1.Focus();

            }
            


        }


        //Event-Handles
        private void KeyPressHandler(System.Object sender, KeyEventArgs e)
        {
            // Routes header text-box keys to WindowControlFlow. Enter, Backspace and Down move
            // focus or enter the look-up grid; other keys filter DispGridData when the box is
            // bound to a list.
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
                    if (sender is HTextBox)
                    {
                        HTextBox SenderTextbox = (HTextBox)sender;
                        if (SenderTextbox.BoundToDataGrid == true)
                        {
                            WinCntrl.FilterDTableData(SenderTextbox, DisplayGrid, DispGridData);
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
        /// When a header text box gains focus, a list-bound box loads its list into DisplayGrid and
        /// applies its current text as the filter, and any other box clears the list. Focusing the
        /// voucher number fetches the next number; for an automatic series the box is disabled and
        /// focus moves to the entry date.
        /// </summary>
        private void GotFocusHandler(System.Object sender, System.Windows.RoutedEventArgs e)
        {


            try
            {
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;

                    HTextBox SenderTextbox = (HTextBox)sender;

                    SenderTextbox.IsEmpty = false;
                    SenderTextbox.SelectAll();

                    if (SenderTextbox.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();

                        DisplayGrid.GridContentName = SenderTextbox.GridDataName;
                        // The list is fetched fresh on every focus, so changes made elsewhere
                        // appear without reopening the window.
                        DispGridData = GetData.GetInv_Name_Id_List(SenderTextbox.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(SenderTextbox, DisplayGrid, DispGridData);

                    }
                    else
                    {
                        DispGridData.Clear();
                        DisplayGrid.IsEnterKeyPressed = false;

                        if (SenderTextbox.Name == "txtVno")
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
        /// Same routing as KeyPressHandler, but against SearchDataGrid and with the filter column
        /// chosen by GetFilterStr.
        /// </summary>
        private void SearChTexBoxKeyPressHandler(System.Object sender, System.Windows.Input.KeyEventArgs e)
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
                    if (sender is HTextBox)
                    {
                        HTextBox SenderTextbox = (HTextBox)sender;
                        if (SenderTextbox.BoundToDataGrid == true)
                        {
                            WinCntrl.FilterDTableData(SenderTextbox, SearchDataGrid, DispGridData, GetFilterStr(SenderTextbox));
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
        /// On focus, loads the credit notes between the two search dates (formatted MM/dd/yyyy) in
        /// the chosen ledger, godown or item mode. It shows the godown or item column to match and
        /// filters by the box text.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(System.Object sender, System.Windows.RoutedEventArgs e)
        {

            try
            {
                string SrchStartDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                string SrchEndDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;

                    HTextBox SenderTextbox = (HTextBox)sender;

                    SenderTextbox.IsEmpty = false;
                    SenderTextbox.SelectAll();

                    if (SenderTextbox.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();

                        SearchDataGrid.GridContentName = SenderTextbox.GridDataName;

                        DispGridData = GetData.GetCreditNoteSearchList(SrchStartDate, SrchEndDate, WinCntrl.RadioButtonVal(optLedgerWise), WinCntrl.RadioButtonVal(optGodownWise), WinCntrl.RadioButtonVal(optItemWise));

                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;


                        // Item mode shows the item column instead of the godown column; the other
                        // two modes show the godown column.
                        if (WinCntrl.RadioButtonVal(optItemWise) == true)
                        {
                            GridClmnGodown.Visibility = Visibility.Collapsed;
                            GridClmnItem.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            GridClmnGodown.Visibility = Visibility.Visible;
                            GridClmnItem.Visibility = Visibility.Collapsed;
                        }

                        WinCntrl.FilterDTableData(SenderTextbox, SearchDataGrid, DispGridData, GetFilterStr(SenderTextbox));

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
        /// Widens the first search column and hides the next four by index, so it needs at least
        /// five columns.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[2].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[3].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[4].Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Resets the screen for a new voucher: defaults on the controls under MainGrid, a new item
        /// collection, default account heads, an empty tax summary, cleared totals and references,
        /// and today's dates. It then restores the remembered header picks, fetches a fresh voucher
        /// number and sets Save mode. Loading code runs it first and switches to Update afterwards.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList ctrllist = new GetChildControlsList();

                var mycontrols = ctrllist.GetChildren(MainGrid, 5);

                foreach (var item in mycontrols)
                {
                    WinCntrl.ApplyDefaults(item);
                }

                cmbSeries.IsEnabled = true;
                txtVno.IsEnabled = true;

                // The old collection is cleared and replaced, and the grid is rebound to the new
                // instance.
                CreditNoteItems.Clear();
                CreditNoteItems = new CreditNoteItemsCollection();
                ItemsGrid.ItemsSource = CreditNoteItems;

                AccTotals = GetData.ScreenAccountHeads("CREDITNOTE");
                LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;

                TaxSummaryDisplayGrid.ItemsSource = new DataTable().DefaultView;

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

                DtpSupDbNoteDt.DisplayDate = DateTime.Now;
                DtpSupDbNoteDt.SelectedDate = DateTime.Now;

                BillRef = new DataTable();

                DtpSrchFrom.DisplayDate = DateTime.Now;
                DtpSrchFrom.SelectedDate = DateTime.Now;

                DtpSrchTo.DisplayDate = DateTime.Now;
                DtpSrchTo.SelectedDate = DateTime.Now;



                // The series list is reloaded before LoadTempValues sets the series text.
                cmbSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesCreditNote", 0, 0, 0, 0).DefaultView;
                cmbSeries.Text = null;
                // LoadTempValues comes before GetVoucherNo, which needs series text to fetch a
                // number. It also overwrites the search dates set above with the remembered ones.
                LoadTempValues();
                GetVoucherNo();
                CreditNoteId = 0;
                PrnFlg = false;
                // Each new voucher starts with the customer bill-line picker.
                FullItemList = false;

                IsEditingRow = false;
                _currentEditingRow = null;

                // AccDetail is emptied so that an old ledger table does not reach the next save
                // when AccountTotalsCalc skips its filtered block.
                AccDetail.Clear();

                txtCustomer.Focus();

                FlOCustomerSummary.IsOpen = false;
                FlOSalesHistory.IsOpen = false;

                // Re-enables the manual reference option that an on-account load disables.
                optManualRef.IsEnabled = true;

                //Marking As Save Mode
                cmdSave.Content = "Save";

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Handles keys in the header look-up grid. For lists other than Customer, Enter resolves
        /// an id through WindowControlFlow and, if it is non-zero, opens that voucher in Update
        /// mode. For Customer, Enter copies the name and id into the source box and shows the
        /// ledger summary. Backspace returns to the source box.
        /// </summary>
        private void KeyPressHandlerDataGrid(System.Object sender, KeyEventArgs e)
        {

            try
            {
                HTextBox Dsender;
                Dsender = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);


                //Key press Data Grid Handler
                if (e.Key == Key.Return)
                {
                    int SelId = 0;
                    e.Handled = true;
                    if (DisplayGrid.GridContentName != "Customer")
                    {
                        // A zero id means nothing was chosen, and the screen is left as it is.
                        SelId = WinCntrl.DataGridEnterKeyFlowHandler(Dsender, DisplayGrid);

                        if (SelId != 0)
                        {
                            //Clearing The Screen Before Loading Data
                            ReFreshScreen();

                            //Marking As Update Mode
                            cmdSave.Content = "Update";
                            cmbSeries.IsEnabled = false;
                            txtVno.IsEnabled = false;

                            //**********************//
                            LoadScreenData(Convert.ToInt32(SelId), false);
                            // Clearing GridContentName marks the look-up as finished.
                            DisplayGrid.GridContentName = string.Empty;
                            //Traversing To The Next Control of txtSearch
                            Dsender.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                        }
                    }
                    else
                    {
                        // Customer rows carry the name in column 0 and the id in column 1, read by
                        // position.
                        DataRowView row_selected = DisplayGrid.CurrentCell.Item as DataRowView;

                        if (row_selected != null)
                        {

                            string Ledgername = string.Empty;
                            string LedgerId = string.Empty;

                            Ledgername = row_selected.Row[0].ToString();

                            LedgerId = row_selected.Row[1].ToString();


                            Dsender.Text = Ledgername.Trim();
                            Dsender.Tag = LedgerId.Trim();
                            DisplayGrid.GridContentName = string.Empty;

                            // Confirming the ledger summary moves on to the godown. Declining
                            // clears the customer and keeps focus on the box.
                            if (DlgLedgerSum.ShowHandlerDialog("Ledger Summary", TransactionHistory(Convert.ToInt32(LedgerId))) == true)
                            {
                                txtGodown.Focus();
                            }
                            else
                            {
                                Dsender.Clear();
                                Dsender.Focus();
                            }
                        }

                    }

                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;

                    DisplayGrid.IsEnterKeyPressed = true;
                    Dsender.Focus();
                }

            }

            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Enter in the search results closes the history flyout, remembers the search dates, and
        /// opens the picked credit note by its CreditNoteId in Update mode. Backspace returns to
        /// the search box.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(System.Object sender, KeyEventArgs e)
        {

            try
            {
                HTextBox Dsender = txtSearch;


                //Key press Data Grid Handler
                if (e.Key == Key.Return)
                {
                    FlOSalesHistory.IsOpen = false;

                    // The dates are stored in TempVal, so the ReFreshScreen call below restores
                    // the same search range through LoadTempValues.
                    TempVal.SrchFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
                    TempVal.SrchToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);

                    DataRowView row_selected = SearchDataGrid.CurrentCell.Item as DataRowView;

                    if (row_selected != null)
                    {

                        int billId = 0;
                        AddData.Focus();
                        billId = Convert.ToInt32(row_selected.Row["CreditNoteId"].ToString());

                        //Clearing The Screen Before Loading Data
                        ReFreshScreen();

                        //Marking As Update Mode
                        cmdSave.Content = "Update";

                        LoadScreenData(Convert.ToInt32(billId), false);
                        //Changes After Load Data


                        cmbSeries.IsEnabled = false;
                        txtVno.IsEnabled = false;


                    }

                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;

                    SearchDataGrid.IsEnterKeyPressed = true;
                    Dsender.Focus();
                }

            }

            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Discards the entry and focuses the series box.
        /// </summary>
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            cmbSeries.Focus();
        }

        /// <summary>
        /// On window load, resets the screen, sets today's dates and seeds TempVal with them, so
        /// later refreshes start from today.
        /// </summary>
        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();

            DtpEntryDate.SelectedDate = DateTime.Now;
            DtpSrchFrom.DisplayDate = DateTime.Now;
            DtpSrchFrom.SelectedDate = DateTime.Now;
            DtpSrchTo.DisplayDate = DateTime.Now;
            DtpSrchTo.SelectedDate = DateTime.Now;

            TempVal.EntryDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
            TempVal.SrchFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            TempVal.SrchToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);

            cmbSeries.Focus();
        }

        /// <summary>
        /// Full item list for the picker, the same one the purchase screen uses.
        /// </summary>
        private System.Data.DataTable ItemList()
        {
            DataTable SqlT = new DataTable();
            return GetData.PurchaseWindowItemList();

        }

        /// <summary>
        /// The customer's earlier bill lines for the picker, queried with the customer id and the
        /// entry date formatted MM/dd/yyyy.
        /// </summary>
        private System.Data.DataTable CrItemList()
        {
            DataTable SqlT = new DataTable();

            string BillDate = Convert.ToDateTime(DtpEntryDate.SelectedDate).ToString("MM/dd/yyyy"); ;

            return GetData.CreditNoteWindowItemList(Convert.ToInt32(txtCustomer.Tag.ToString()), BillDate);

        }

        /// <summary>
        /// Credit-note history rows for the history flyout.
        /// </summary>
        private System.Data.DataTable CreditNoteHistory()
        {
            DataTable SqlT = new DataTable();


            return GetData.CreditNoteHistorySummary();

        }

        /// <summary>
        /// Builds a command string from the arguments. The defaults are LedgerId 0, item 0, tax
        /// configuration 1 and transaction type P, while this screen passes C. For example, (12,
        /// 34, 2, "C") gives GetItemTaxConfiguration 12, 34, 2,'C'.
        /// </summary>
        private System.Data.DataTable GetTaxConf(int LedgerId = 0, int ItemID = 0, int TaxConfId = 1, string TransactionType="P")
        {
            DataTable SqlT = new DataTable();

            return GetData.PurchaseWindowTaxConf("GetItemTaxConfiguration " + LedgerId + ", " + ItemID + ", " + TaxConfId + ",'"+ TransactionType + "'");
        }

        /// <summary>
        /// Stored tax rows for one saved line, keyed by voucher id, item and serial number. For
        /// example, (5, 34, 2) gives GetCreditNoteItemTaxConf 5, 34, 2.
        /// </summary>
        private System.Data.DataTable GetItemTaxConf(int PurchaseId = 0, int ItemId = 0, int ItemSlno = 1)
        {
            DataTable SqlT = new DataTable();

            return GetData.PurchaseWindowTaxConf("GetCreditNoteItemTaxConf " + PurchaseId + ", " + ItemId + ", " + ItemSlno + "");
        }

        /// <summary>
        /// Chooses the search filter column from the mode radio buttons. With none checked it
        /// returns an empty string.
        /// </summary>
        string GetFilterStr(HTextBox Input)
        {
            string Returnstr = "";

            if (optLedgerWise.IsChecked == true)
            {
                Returnstr = "ListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            else if (optGodownWise.IsChecked == true)
            {
                Returnstr = "GodownListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            else if (optItemWise.IsChecked == true)
            {
                Returnstr = "ItemListName like '%" + Util.Listname(Input.Text) + "%'";
            }

            return Returnstr;

        }
        /// <summary>
        /// Toggles the history flyout and closes the customer summary. The history is reloaded on
        /// every click, even when the flyout closes.
        /// </summary>
        private void cmdTranSummary_Click_1(object sender, RoutedEventArgs e)
        {
            FlOCustomerSummary.IsOpen = false;
            FlOSalesHistory.IsOpen = (FlOSalesHistory.IsOpen == true) ? false : true;
            PurchaseHistoryDisplayGrid.ItemsSource = CreditNoteHistory().DefaultView;
        }

        /// <summary>
        /// Toggles the customer summary flyout with the current customer's transaction history.
        /// Convert.ToInt32 of a null Tag gives 0.
        /// </summary>
        private void cmdLedgerSummary_Click_1(object sender, RoutedEventArgs e)
        {
            FlOSalesHistory.IsOpen = false;
            FlOCustomerSummary.IsOpen = (FlOCustomerSummary.IsOpen == true) ? false : true;
            CustomerSummaryDisplayGrid.ItemsSource = TransactionHistory(Convert.ToInt32(txtCustomer.Tag)).DefaultView;
        }

        private System.Data.DataTable TransactionHistory(int LedgerId)
        {
            DataTable SqlT = new DataTable();
            return GetData.TransactionHistory(LedgerId);

        }

        /// <summary>
        /// Enter in the account-head grid recomputes totals, and on the last head it moves to the
        /// narration.
        /// </summary>
        private void LedgerDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            int CurrRow = 0;
            int RowCnt = 0;


            //Getting The Current Cell
            if (LedgerDisplayGrid.SelectedCells.Count == 0) return;
            DataGridCell cell = Dg.GetCell(LedgerDisplayGrid.SelectedCells[0]);

            //Getting The Current Column Val
            Dg.GetFocusCell(sender, e);

            //Getting The Current Row
            CurrRow = Dg.GetRowIndex(cell);

            //Getting The Amount Cell

            RowCnt = AccTotals.Rows.Count;

            if (e.Key == Key.Return)
            {

                // Recalculating here picks up an amount just typed into a head, including any
                // surcharge that depends on it.
                AccountTotalsCalc();
                //Bill Narration
                if (CurrRow == (RowCnt - 1))
                {
                    txtNarration.Focus();
                }

            }



        }

        /// <summary>
        /// Enter in the history flyout opens the picked credit note in Update mode. The local
        /// CreditNoteId here is separate from the field of the same name.
        /// </summary>
        private void PurchaseHistoryDisplayGrid_PreviewKeyDown_1(object source, KeyEventArgs e)
        {

            if (e.Key == Key.Return)
            {
                FlOSalesHistory.IsOpen = false;
                DataRowView row_selected = PurchaseHistoryDisplayGrid.CurrentCell.Item as DataRowView;

                if (row_selected != null)
                {

                    int CreditNoteId = 0;
                    AddData.Focus();
                    CreditNoteId = Convert.ToInt32(row_selected.Row["CreditNoteId"].ToString());

                    //Clearing The Screen Before Loading Data
                    ReFreshScreen();

                    //Marking As Update Mode
                    cmdSave.Content = "Update";

                    LoadScreenData(Convert.ToInt32(CreditNoteId), false);
                    //Changes After Load Data

                    cmbSeries.IsEnabled = false;
                    txtVno.IsEnabled = false;

                }
            }
        }

        /// <summary>
        /// In Save mode, printing means save then print through PrnFlg. In Update mode, the user
        /// chooses between update-and-print and print-only.
        /// </summary>
        private void cmdPrint_Click_1(object sender, RoutedEventArgs e)
        {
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
        }

        /// <summary>
        /// Picking a series fetches its next voucher number only for new vouchers; in Update mode
        /// the loaded number is kept.
        /// </summary>
        private void cmbSeries_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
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
        /// Fetches the next voucher number and the manual-number flag for the selected series and
        /// current financial year. When several rows return, the last one wins; when none return,
        /// txtVno and IsManual keep their values.
        /// </summary>
        void GetVoucherNo()
        {

            if (cmbSeries.Text != string.Empty)
            {


                try
                {
                    if (cmbSeries.SelectedValue != null)
                    {
                        MastDataViewEdit.Clear();


                        MastDataViewEdit = GetData.GetVoucherNo(cmbSeries.SelectedValue.ToString().Trim(), 3, Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd));

                        foreach (DataRow dr in MastDataViewEdit.Rows)
                        {
                            this.Vno = Convert.ToInt32(dr["Vno"].ToString());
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
        /// Copies the header picks into TempVal. Convert.ToInt32 of a null Tag stores 0, which
        /// LoadTempValues later replaces with its fixed default id.
        /// </summary>
        private void SaveTempValues()
        {

            TempVal.Series = cmbSeries.Text.Trim();
            TempVal.EntryDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
            TempVal.SrchFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            TempVal.SrchToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            TempVal.SalesMan = txtSalesMan.Text.Trim();
            TempVal.SalesManId = Convert.ToInt32(txtSalesMan.Tag);
            TempVal.DeliveryMan = txtDelivery.Text.Trim();
            TempVal.DeliveryManId = Convert.ToInt32(txtDelivery.Tag);
            TempVal.Godown = txtGodown.Text.Trim();
            TempVal.GodownId = Convert.ToInt32(txtGodown.Tag);

            
            
            

        }

        /// <summary>
        /// Restores the remembered header picks. An empty series becomes DEF, and zero ids fall
        /// back to fixed default ids for salesman, delivery man and godown.
        /// </summary>
        private void LoadTempValues()
        {

            cmbSeries.Text = (TempVal.Series == "") ? "DEF" : TempVal.Series;
            DtpEntryDate.SelectedDate = TempVal.EntryDate;
            DtpSrchFrom.SelectedDate = TempVal.SrchFromDate;
            DtpSrchTo.SelectedDate = TempVal.SrchToDate;
            txtSalesMan.Text = TempVal.SalesMan;
            txtSalesMan.Tag = (TempVal.SalesManId == 0) ? 25 : TempVal.SalesManId;
            txtDelivery.Text = TempVal.DeliveryMan;
            txtDelivery.Tag = (TempVal.DeliveryManId == 0) ? 26 : TempVal.DeliveryManId;
            txtGodown.Text = TempVal.Godown;
            txtGodown.Tag = (TempVal.GodownId == 0) ? 1 : TempVal.GodownId;
            
            

        }

        /// <summary>
        /// Asks before printing a loaded voucher. UPDATE/PRINT sets PrnFlg and saves, which prints
        /// after the save; PRINT prints the stored voucher by the id in cmbSeries.Tag without
        /// saving; CANCEL does nothing. Being async void, it returns to the click handler while the
        /// dialog waits.
        /// </summary>
        async void ShowMessageDialog(object sender, RoutedEventArgs e)
        {

            MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            MetroDialogSettings mdialogsettings = new MetroDialogSettings();
            mdialogsettings.AffirmativeButtonText = "UPDATE/PRINT";
            mdialogsettings.NegativeButtonText = "PRINT";
            mdialogsettings.FirstAuxiliaryButtonText = "CANCEL";
            mdialogsettings.ColorScheme = MetroDialogColorScheme.Theme;

            var result = await DialogManager.ShowMessageAsync(this, "ALERT!", "DO YOU WANT TO UPDATE THE VOUCHER BEFORE PRINTING ?", MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary, mdialogsettings);

            if (result == MessageDialogResult.Affirmative)
            {
                PrnFlg = true;
                cmdSave_Click(sender, e);
            }
            else if (result == MessageDialogResult.Negative)
            {
                // Print-only uses the id kept in the series box Tag by LoadScreenData, so the
                // printout shows the stored voucher, not unsaved edits.
                CreditNoteId = Convert.ToInt32(cmbSeries.Tag);
                if (HorizonMainClass.CompanyConfig.WINDOWSPRINT)
                {

                    WPrn.PrintCreditNoteInvoice(CreditNoteId);
                    

                }
                else
                {
                    Prn.PrintCreditNote(CreditNoteId);

                }
                PrnFlg = false;
            }

        }


        #endregion
    }
}
