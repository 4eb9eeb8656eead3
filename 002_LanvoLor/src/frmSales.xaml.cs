/*
 * Runs a sales-billing window in WPF. The user picks a customer and header values through lookup
 * grids, then types item lines into ItemsGrid, which is bound to a SalesItemsCollection of
 * SalesItemsViewModel rows. After each line edit the row runs CalculateValues, and
 * AccountTotalsCalc then rebuilds the bill totals. It merges each line's TaxConf rows into a
 * per-ledger summary, adds the account-head rows held in AccTotals, applies round-off, and fills
 * txtGrandTot, AccDetail and the total fields. cmdSave_Click checks the bill and copies header,
 * item rows, tax rows and AccDetail into SaveData, then prints or emails the result if asked and
 * clears the screen through ReFreshScreen. Saved bills, pending sales orders and pending delivery
 * notes are loaded into the same collection. ReFreshScreen resets the shared fields before each
 * load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ADODB;
using DataStructs;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmSales.xaml
    /// </summary>
    public partial class frmSales : MetroWindow
    {
        #region /// Private Variables   ///

        /// <summary>
        /// Id of the bill being saved or printed. It is taken from cmbSeries.Tag, replaced by the
        /// id that SaveData returns, and used for SMS and printing after the save.
        /// </summary>
        private int SalesId;
        /// <summary>
        /// Item list shown in ItemsChildDisplayGrid. Its DefaultView RowFilter is rewritten on each
        /// keystroke in the item-name column. The list is reloaded through ItemList when its
        /// unfiltered view has no rows.
        /// </summary>
        private DataTable Dt = new DataTable();
        /// <summary>
        /// Account-head rows for the bill: charges, discounts and surcharges. They come from
        /// ScreenAccountHeads("SALES") for a new bill, or from the saved bill's or order's account
        /// child rows. The grid shows them, AccountTotalsCalc adds them into the grand total, and
        /// their rows are merged into AccDetail.
        /// </summary>
        private DataTable AccTotals = new DataTable();
        /// <summary>
        /// Lookup data for whichever HTextBox is bound to DisplayGrid or SearchDataGrid. It is
        /// replaced each time such a box gets focus, and the key handlers filter it as the user
        /// types.
        /// </summary>
        private DataTable DispGridData = new DataTable();
        /// <summary>
        /// Header rows of the bill or sales order being loaded for view or edit.
        /// </summary>
        private DataTable MastDataViewEdit = new DataTable();
        private HUtil Util = new HUtil();
        private FetchData GetData = new FetchData();
        private SaveData Save = new SaveData();
        private DataGridHelper Dg = new DataGridHelper();
        private WindowControlFlow WinCntrl = new WindowControlFlow();
        /// <summary>
        /// The bill's lines, bound to ItemsGrid. ReFreshScreen replaces the instance, so the grid's
        /// ItemsSource is reassigned there as well.
        /// </summary>
        private SalesItemsCollection SalesItems = new SalesItemsCollection();
        /// <summary>
        /// Series, voucher number and financial year of the sales order a bill was raised against.
        /// They are set when an order or saved bill is loaded, saved with the header, and cleared
        /// on refresh.
        /// </summary>
        private String AgnstSeries = String.Empty;
        /// <summary>
        /// Last voucher number read by GetVoucherNo for the selected series.
        /// </summary>
        private Int32 Vno = 1;
        /// <summary>
        /// Header record that cmdSave_Click fills one field at a time and passes to
        /// SaveData.SaveSales. The same instance is reused from one save to the next, so every
        /// field the save needs must be written each time.
        /// </summary>
        private DataStructs.SaveSales SaveSales = new DataStructs.SaveSales();
        /// <summary>
        /// Values carried from one bill to the next: series, dates, salesman, delivery man, route,
        /// godown and cash/credit. SaveTempValues writes them before a save, and LoadTempValues
        /// reads them back during ReFreshScreen.
        /// </summary>
        private DataStructs.BillingScrTempValues TempVal = new DataStructs.BillingScrTempValues();
        /// <summary>
        /// Credit, contact and default-series data of the selected customer, filled by
        /// GetLedgerInfo. ValidateCreditControl, the credit-control dialog and the email paths read
        /// it. Its fields keep their previous values when the ledger query returns no rows.
        /// </summary>
        private DataStructs.LedgerInfoSalesVoucher LedgerInfo = new DataStructs.LedgerInfoSalesVoucher();
        private String DataString = String.Empty;
        private String DataId = String.Empty;
        private String FormType = String.Empty;
        private String LstName = String.Empty;
        /// <summary>
        /// Access level handed to Util.ValidateRights together with the save mode.
        /// </summary>
        private String UserAccessLevel = "";
        /// <summary>
        /// Row whose item-name cell began the current edit. BeginningEdit uses it to refuse edits
        /// on other rows while IsEditingRow is set, and the item-list handlers use it to find the
        /// row to refocus.
        /// </summary>
        private DataGridRow _currentEditingRow;
        /// <summary>
        /// Requests a print after the next successful save. It is cleared after output, on a rights
        /// failure and in ReFreshScreen.
        /// </summary>
        private Boolean PrnFlg = false;
        /// <summary>
        /// Requests an email instead of a print after the next save. When both flags are set, email
        /// wins.
        /// </summary>
        private Boolean EmailFlg = false;
        /// <summary>
        /// True while the item list popup, not barcode entry, is the active way to pick an item in
        /// column 1. Enter on the item-name cell branches on it.
        /// </summary>
        private Boolean ItemLookUp = false;
        private DataTable AccDetail = new DataTable();
        private Int32 AgnstVno = 0;
        private Int32 AgnstFinYear = 0;
        /// <summary>
        /// Number of rows left in the filtered item list after the last keystroke. Down moves into
        /// the list only when it is above zero.
        /// </summary>
        private Int32 i;
        /// <summary>
        /// Read from the voucher-number query. When false, focusing txtVno disables it and moves
        /// focus to the entry date, so the number cannot be typed.
        /// </summary>
        private Boolean IsManual = false;
        /// <summary>
        /// Row-edit lock. While true, RowEditEnding cancels commits so the user stays on the
        /// current line until the line is finished. It is cleared when a line completes, on Up, on
        /// a cancelled edit and before modal dialogs.
        /// </summary>
        private Boolean IsEditingRow;
        /// <summary>
        /// Column index of the last key press in ItemsGrid.
        /// </summary>
        private Int32 ItemGridCurCol;
        private readonly GrowlNotifiactions growlNotifications = new GrowlNotifiactions();
        private readonly SimpleMessageNotification simpleMessageNotification = new SimpleMessageNotification();
        private readonly MrpWiseStkNotifications mrpWiseStkNotifications = new MrpWiseStkNotifications();
        /// <summary>
        /// Lets AutoDropDown be queued through Dispatcher.BeginInvoke, so the unit combo opens
        /// after its editing template has been built.
        /// </summary>
        private delegate void AutoDropDownDelegate(ComboBox tb);
        /// <summary>
        /// Bill totals that AccountTotalsCalc sums from the lines, rounded to two decimals, and
        /// cmdSave_Click copies into SaveSales.
        /// </summary>
        private double ItemTotal;
        private double TaxAbleAmt;
        private double SalesAccountVal;
        private double TaxTotal;
        private double LineDiscountTotalAmt;
        private double LineSchemeTotalAmt;
        /// <summary>
        /// Billing address id. Zero means none, and the bill is then saved with
        /// UseAdditionalInfoOnBill false.
        /// </summary>
        private int BillingAddId;
        
        /// <summary>
        /// Pixel offsets from the top and right edge of the screen work area for the three
        /// notification windows. For example, with a work area at 0,0 that is 1920 wide, the
        /// billing-history window sits at Left 1420, Top 20.
        /// </summary>
        private const double GridMsgtopOffset = 20;
        private const double GridMsgleftOffset = 500;

        private const double MrpGridMsgtopOffset = 250;
        private const double MrpGridMsgleftOffset = 500;

        private const double MsgtopOffset = 550;
        private const double MsgleftOffset = 360;
        #endregion

        public frmSales(String UserAccessLevel)
        {
            InitializeComponent();
            // The grid edits the collection's objects directly, so every cell edit lands in a
            // SalesItemsViewModel.
            ItemsGrid.ItemsSource = SalesItems;
            AccTotals = GetData.ScreenAccountHeads("SALES");
            LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
            this.UserAccessLevel = UserAccessLevel;            
            // The in-window dialogs are parented to MainGrid so that they overlay this window's
            // content.
            DlgLedgerSum.SetParent(MainGrid);
            DlgCreditCntrl.SetParent(MainGrid);
            DlgAddBillingInfo.SetParent(MainGrid);
            DlgMessage.SetParent(MainGrid);
            DlgMrpSelect.SetParent(MainGrid);
            DlgPendingDN.SetParent(MainGrid);
            DlgBatchSelect.SetParent(MainGrid);
            // Alt+S saves and Alt+P prints through the routed commands declared below.
            cmdSaveSales.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Alt));
            cmdPrintSales.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Alt));

            // Each window's Left is the right edge of the work area minus its offset, so it stays
            // near the right edge on any screen width.
            growlNotifications.Top = SystemParameters.WorkArea.Top + GridMsgtopOffset;
            growlNotifications.Left = (SystemParameters.WorkArea.Left + SystemParameters.WorkArea.Width) - GridMsgleftOffset;
            mrpWiseStkNotifications.Top = SystemParameters.WorkArea.Top + MrpGridMsgtopOffset;
            mrpWiseStkNotifications.Left = (SystemParameters.WorkArea.Left + SystemParameters.WorkArea.Width) - MrpGridMsgleftOffset;
            simpleMessageNotification.Top = SystemParameters.WorkArea.Top + MsgtopOffset;
            simpleMessageNotification.Left = (SystemParameters.WorkArea.Left + SystemParameters.WorkArea.Width) - MsgleftOffset;
            
        }

        #region /// Command Bindings  ///
        public static RoutedCommand cmdSaveSales = new RoutedCommand();
        /// <summary>
        /// Keyboard route into the same path as the Save button.
        /// </summary>
        private void cmdSaveSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            cmdSave_Click(sender, e);
        }

        public static RoutedCommand cmdPrintSales = new RoutedCommand();
        /// <summary>
        /// Keyboard route into the same path as the Print button.
        /// </summary>
        private void cmdPrintSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            cmdPrint_Click_1(sender, e);
        }
        #endregion


        #region /// Data Load Functions  ///

        /// <summary>
        /// Fills the header and lines from a saved bill (IsSalesOrder false) or from a sales order
        /// (true). A saved bill restores every header field, including cancel state and dispatch
        /// fields. An order supplies only customer and trading fields, and the order becomes the
        /// bill's "against" reference. The work runs inside the loop over header rows, so each
        /// header row also loads its lines and account heads. Errors are logged, not thrown.
        /// </summary>
        private void LoadScreenData(Int32 Id, Boolean IsSalesOrder = false)
        {
            try
            {
                // Clears the previous header rows; the call below replaces the table anyway.
                MastDataViewEdit.Clear();
                if (!IsSalesOrder)
                {
                    MastDataViewEdit = GetData.GetMastDataForViewEdit("SalesMaster", Id, 1, 24, 1);
                    foreach (DataRow r in MastDataViewEdit.Rows)
                    {
                        // The bill's own id is kept in cmbSeries.Tag, and cmdSave_Click and the
                        // print-only path read it back as SalesId.
                        cmbSeries.Tag = Convert.ToInt32(r["SalesId"].ToString());
                        cmbSeries.Text = r["Series"].ToString().Trim();
                        txtVno.Text = r["Vno"].ToString().Trim();
                        DtpEntryDate.SelectedDate = Convert.ToDateTime(r["BillDate"].ToString());
                        txtCustomer.Text = r["LedgerName"].ToString().Trim();
                        txtCustomer.Tag = Convert.ToInt32(r["LedgerId"].ToString());
                        AgnstSeries = r["AgnstSeries"].ToString().Trim();
                        AgnstVno = Convert.ToInt32(r["AgnstVno"].ToString().Trim());
                        AgnstFinYear = Convert.ToInt32(r["AgnstFinYear"].ToString().Trim());
                        txtSalesMan.Text = r["SalesMan"].ToString().Trim();
                        txtSalesMan.Tag = Convert.ToInt32(r["SalesmanId"].ToString());
                        txtDelivery.Text = r["Delivery"].ToString().Trim();
                        txtDelivery.Tag = Convert.ToInt32(r["DeliverymanId"].ToString());
                        txtRoute.Text = r["RouteName"].ToString().Trim();
                        txtRoute.Tag = Convert.ToInt32(r["RouteID"].ToString());
                        txtPriceList.Text = r["PriceListName"].ToString().Trim();
                        txtPriceList.Tag = Convert.ToInt32(r["PriceListId"].ToString());
                        txtGodown.Text = r["GodownName"].ToString().Trim();
                        txtGodown.Tag = Convert.ToInt32(r["GodownId"].ToString());
                        txtNarration.Text = r["Narration"].ToString().Trim();
                        // Convert.ToBoolean on the text accepts only "True" or "False", so the bit
                        // columns must arrive as booleans.
                        chkAutoRoundOff.IsChecked = Convert.ToBoolean(r["AutoRoundOff"].ToString());
                        BillingAddId = Convert.ToInt32(r["BillingAddressId"].ToString().Trim());
                        chkUseAddlInfo.IsChecked = Convert.ToBoolean(r["UseAdditionalInfoOnBill"].ToString());
                        chkIsCanceled.IsChecked = Convert.ToBoolean(r["IsCanceled"].ToString());
                        
                        txtPONumber.Text = r["PurchaseOrderNumber"].ToString().Trim();
                        DtpPoDate.SelectedDate = Convert.ToDateTime(r["PurchaseOrderDate"].ToString());
                        txtDispatchThrough.Text = r["DispatchThrough"].ToString().Trim();
                        txtVehicleNumber.Text = r["VehicleNumber"].ToString().Trim();
                        txtDriverName.Text = r["DriverName"].ToString().Trim();
                        txtDeliveryNoteNo.Text = r["DeliveryNoteNumber"].ToString().Trim();
                        txtGatePassNo.Text = r["GatePassNumber"].ToString().Trim();
                        txtAfterTaxCD.Text = r["BillCashDiscPer"].ToString().Trim();
                        
                        // Cash and credit are two option buttons, and both are set explicitly so
                        // the pair stays exclusive.
                        if (Convert.ToBoolean(r["IsCash"].ToString()))
                        {
                            optCash.IsChecked = true;
                            optCredit.IsChecked = false;
                        }
                        else
                        {
                            optCash.IsChecked = false;
                            optCredit.IsChecked = true;
                        }

                        // By the time this runs, the callers have already put cmdSave in "Update"
                        // mode, so GetLedgerInfo refreshes the address and credit data but does
                        // not overwrite the saved price list or series.
                        GetLedgerInfo(Convert.ToInt32(r["LedgerId"].ToString()));
                        // Lines load before the account heads so that AccountTotalsCalc below sees
                        // every line's tax rows.
                        LoadScreenChildData(Id);
                        // The saved bill's own account-head rows replace the defaults loaded by
                        // ReFreshScreen.
                        AccTotals = GetData.GetMastDataForViewEdit("SalesAccChild", Id, 1, 24, 1);
                        LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                        AccountTotalsCalc();
                    }
                }
                else
                {
                    MastDataViewEdit = GetData.GetMastDataForViewEdit("SalesOrderMaster", Id, 1, 24, 1);
                    foreach (DataRow r in MastDataViewEdit.Rows)
                    {
                        // The series is taken from the order only when none is selected. The
                        // order's SalesBillSeries is preferred, and its own Series is used when
                        // that is blank.
                        if (cmbSeries.SelectedValue == null)
                            cmbSeries.Text = (r["SalesBillSeries"].ToString().Trim() != "") ? r["SalesBillSeries"].ToString().Trim() : r["Series"].ToString().Trim();
                        // The order's series, number and year are recorded as the reference the
                        // new bill is raised against.
                        AgnstSeries = r["Series"].ToString().Trim();
                        AgnstVno = Convert.ToInt32(r["Vno"].ToString().Trim());
                        AgnstFinYear = Convert.ToInt32(r["FinYear"].ToString().Trim());
                        // A fresh voucher number is fetched because the order becomes a new bill,
                        // not an update.
                        GetVoucherNo();
                        txtCustomer.Text = r["LedgerName"].ToString().Trim();
                        txtCustomer.Tag = Convert.ToInt32(r["LedgerId"].ToString());
                        txtSalesMan.Text = r["SalesMan"].ToString().Trim();
                        txtSalesMan.Tag = Convert.ToInt32(r["SalesmanId"].ToString());
                        txtDelivery.Text = r["Delivery"].ToString().Trim();
                        txtDelivery.Tag = Convert.ToInt32(r["DeliverymanId"].ToString());
                        txtRoute.Text = r["RouteName"].ToString().Trim();
                        txtRoute.Tag = Convert.ToInt32(r["RouteID"].ToString());
                        txtPriceList.Text = r["PriceListName"].ToString().Trim();
                        txtPriceList.Tag = Convert.ToInt32(r["PriceListId"].ToString());
                        txtGodown.Text = r["GodownName"].ToString().Trim();
                        txtGodown.Tag = Convert.ToInt32(r["GodownId"].ToString());
                        txtNarration.Text = r["Narration"].ToString().Trim();
                        txtAfterTaxCD.Text = r["BillCashDiscPer"].ToString().Trim();
                        chkAutoRoundOff.IsChecked = Convert.ToBoolean(r["AutoRoundOff"].ToString());
                        BillingAddId = Convert.ToInt32(r["BillingAddressId"].ToString().Trim());
                        chkUseAddlInfo.IsChecked = Convert.ToBoolean(r["UseAdditionalInfoOnBill"].ToString());
                        if (Convert.ToBoolean(r["IsCash"].ToString()))
                        {
                            optCash.IsChecked = true;
                            optCredit.IsChecked = false;
                        }
                        else
                        {
                            optCash.IsChecked = false;
                            optCredit.IsChecked = true;
                        }
                        // Order lines are loaded with IsSalesOrder true, which also runs
                        // ApplyScheme on each one.
                        LoadScreenChildData(Id, true);
                        // The order's account heads replace the default heads.
                        AccTotals = GetData.GetMastDataForViewEdit("SalesOrderAccChild", Id, 1, 24, 1);
                        LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                        AccountTotalsCalc();
                    }                    
                }
            }

            catch (Exception ex)
            {
                // Logged with the class and method name; the final argument is passed through to
                // Util.ErrLogger.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Builds one SalesItemsViewModel per child row of a saved bill or a sales order and
        /// appends it to SalesItems. The assignment order matters, because several setters depend
        /// on values set before them.
        /// </summary>
        private void LoadScreenChildData(Int32 Id, Boolean IsSalesOrder = false)
        {
            try
            {
                DataTable ChildData = new DataTable();
                ChildData.Clear();
                if (!IsSalesOrder)
                    ChildData = GetData.GetMastDataForViewEdit("SalesItemChild", Id, 1, 24, 1);
                else
                    ChildData = GetData.GetMastDataForViewEdit("SalesOrderItemChild", Id, 1, 24, 1);

                // Each row becomes a new line object; nothing already in SalesItems is replaced.
                foreach (DataRow r in ChildData.Rows)
                {
                    double DBL;
                    SalesItemsViewModel AddDat = new SalesItemsViewModel();

                    AddDat.Slno = (Int32)r["Slno"];
                    AddDat.ItemName = r["ItemName"].ToString().Trim();
                    AddDat.ItemId = (Int32)r["ItemId"];
                    AddDat.ItemBaseUnitId = (Int32)r["ItemBaseUnitId"];
                    AddDat.ItemBaseUnitName = r["ItemBaseUnitName"].ToString().Trim();
                    // The unit choices are always the item's base unit followed by OUTER and
                    // CASES, the three units the rate code converts between.
                    AddDat._InputUnitList.Add(r["ItemBaseUnitName"].ToString().Trim());
                    AddDat._InputUnitList.Add("OUTER");
                    AddDat._InputUnitList.Add("CASES");
                    AddDat.Unit = r["Unit"].ToString().Trim();
                    AddDat.MRP = Convert.ToDouble(r["Mrp"]);
                    AddDat.ItemTaxConfId = (Int32)r["ItemTaxConfId"];
                    AddDat.SalesMargin = Convert.ToDouble(r["SalesMargin"]);
                    AddDat.MarginOnMrp = Convert.ToDouble(r["MarginOnMrp"]);
                    AddDat.OuterPerCase = (Int32)r["OuterPerCase"];
                    AddDat.NosPerOuter = (Int32)r["NosPerOuter"];
                    AddDat.MaintainBatch = (Boolean)r["MaintainBatch"];
                    AddDat.MaintainPartNo = (Boolean)r["MaintainPartNo"];
                    AddDat.MrpTax = (Boolean)r["MrpTax"];
                    AddDat.MrpInclOfTax = (Boolean)r["MrpInclOfTax"];
                    // Only saved bills carry order references, delivery-note links and batch
                    // details.
                    if (!IsSalesOrder)
                    {
                        AddDat.OrdSeries = r["OrdSeries"].ToString().Trim();
                        AddDat.OrdVno = (Int32)r["OrdVno"];
                        AddDat.OrdFinYear= (Int32)r["OrdFinYear"];
                        AddDat.OrderMrp = Convert.ToDouble(r["OrderMrp"]);
                        AddDat.OrderRate  = Convert.ToDouble(r["OrderRate"]); 
                        AddDat.OrderQty  = Convert.ToDouble(r["OrderQty"]);
                        AddDat.AgainstDelNote = (Boolean)r["AgainstDelNote"];
                        AddDat.DelNoteId = Convert.ToInt64(r["DelNoteId"]);
                        AddDat.DelNoteVno = r["DelNoteVno"].ToString().Trim();
                        AddDat.BatchNumber = r["BatchName"].ToString().Trim();
                        AddDat.ManufacturingDate = r["ManufacturingDate"].ToString().Trim();
                        AddDat.ExpiryDate = r["ExpiryDate"].ToString().Trim();
                        AddDat.BatchId = (Int32)r["BatchId"];
                    }
                    else
                    {
                        // For an order, its own series, number, rate and quantity become the
                        // line's order reference fields.
                        AddDat.OrdSeries = r["Series"].ToString().Trim();
                        AddDat.OrdVno = (Int32)r["Vno"];
                        AddDat.OrdFinYear = (Int32)r["FinYear"];
                        AddDat.OrderMrp = Convert.ToDouble(r["Mrp"]);
                        AddDat.OrderRate = Convert.ToDouble(r["InputRate"]);
                        AddDat.OrderQty = Convert.ToDouble(r["Qty"]);
                        // Order stock is taken as stored, because an order has not reduced stock.
                        AddDat.Stock = Convert.ToDouble(r["Stock"]);
                    }

                    AddDat.TaxableInclusiveOfScheme = (Boolean)r["TaxableInclusiveOfScheme"];
                    AddDat.Qty = Convert.ToDouble(r["Qty"]);
                    // Set once Qty gives BaseUnitQty, so the quantity this bill already holds is
                    // added back, and before FQty and RplQty, whose setters recheck StkFlg.
                    if (!IsSalesOrder)
                        AddDat.Stock = Convert.ToDouble(r["Stock"]) + AddDat.BaseUnitQty + Convert.ToDouble(r["FreeQty"]) + Convert.ToDouble(r["RplQty"]);
                    // Free and replacement quantities are set after Stock is final, so their
                    // setters compare against the restored stock.
                    AddDat.FQty = Convert.ToDouble(r["FreeQty"]);
                    AddDat.RplQty = Convert.ToDouble(r["RplQty"]);
                    AddDat.InputRate = Convert.ToDouble(r["InputRate"]);
                    AddDat.LineDiscountPercent = Convert.ToDouble(r["LineDiscountPercent"]);
                    AddDat.LineDiscountAmount = Convert.ToDouble(r["LineDiscountAmount"]);
                    AddDat.LineSchemePercent= Convert.ToDouble(r["LineSchemePercent"]);
                    AddDat.LineSchemeAmount = Convert.ToDouble(r["LineSchemeAmount"]);
                    AddDat.PriceListId = (Int32) r["PriceListId"];
                    AddDat.SchemeId= (Int32)r["SchemeId"];
                    AddDat.Cost = Convert.ToDouble(r["Cost"]);
                    // The bill-level cash discount text is applied to each line. Text that fails
                    // to parse with AllowDecimalPoint under the installed UI culture, such as "-2"
                    // or "abc", gives 0.00.
                    AddDat.CashDiscPercent = Convert.ToDouble(Double.TryParse(txtAfterTaxCD.Text.ToString(), System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InstalledUICulture, out DBL) ? txtAfterTaxCD.Text : "0.00"); 
                    AddDat.Discription = r["Discription"].ToString().Trim();

                    
                    // Tax rows come from the saved bill's own tax configuration, keyed by bill id,
                    // item and serial number.
                    if (!IsSalesOrder)
                        AddDat.TaxConf = GetItemTaxConf(Id, AddDat.ItemId, AddDat.Slno);
                    else
                    {
                        // For orders the tax rows come from the order, and a scheme is looked up
                        // with the bill date and the line's current quantity and total.
                        AddDat.TaxConf = GetPoItemTaxConf(Id, AddDat.ItemId, AddDat.Slno);
                        ApplyScheme(Convert.ToDateTime(DtpEntryDate.SelectedDate), AddDat);
                    }
                    

                    // Recomputes the line's derived amounts after every input is set.
                    AddDat.CalculateValues();

                    SalesItems.Add(AddDat);
                }
            }

            catch (Exception ex)
            {
                // Errors are logged, and any lines already added stay in the collection.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion
        #region /// Add Data Core Functions  ///

        /// <summary>
        /// A new bill is saved first and then printed. An existing bill first asks whether to
        /// update it before printing.
        /// </summary>
        private void cmdPrint_Click_1(object sender, RoutedEventArgs e)
        {
            if (cmdSave.Content.ToString() == "Save")
            {
                EmailFlg = false;
                PrnFlg = true;
                cmdSave_Click(sender, e);
            }
            else
            {
                ShowMessageDialog(sender, e);
            }
            
        }

        /// <summary>
        /// Validates and saves the bill, then prints or emails when a flag is set, and finally
        /// clears the screen. The checks run in order and each failure shows a message and stops:
        /// negative grand total, no quantity, stock, cost, then the date against the financial
        /// year. Credit customers are checked against their limits, except for delete and cancel.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {

            // The grand total is read from the text box that AccountTotalsCalc last wrote.
            if (Convert.ToDouble(txtGrandTot.Text.Trim()) < 0)
            {
                MessageBox.Show("Grand Total Less Than Zero");
                return;
            }

            // Zero means no line with an item has any quantity, free quantity or replacement
            // quantity.
            if (getQtyTot() == 0)
            {
                MessageBox.Show("No Items to Save");
                return;
            }

            // Blocks the save when any line is flagged short of stock, unless minus stock or a
            // user override allows it.
            if (!ValidateStockBeforeSave())
            {
                MessageBox.Show("Insufficient Stock");
                return;
            }
            
            // Blocks the save when any line is flagged below cost, unless the user may override
            // cost checks.
            if (!ValidateCostBeforeSave())
            {
                MessageBox.Show("Selling Rate less than cost");
                return;
            }
            // The bill date must pass Util.ValidateInputDate against the start of the financial
            // year.
            if (!Util.ValidateInputDate(Convert.ToDateTime(DtpEntryDate.SelectedDate), HorizonMainClass.CompanyInfo.FinYearBegining))
            {
                MessageBox.Show("Invalid Date");
                return;
            }
            
            // When additional billing info is ticked, the address dialog runs. A result of 0
            // unticks the box, so the bill saves without an address.
            if (chkUseAddlInfo.IsChecked==true)
            {
                e.Handled = true;
                BillingAddId = DlgAddBillingInfo.ShowHandlerDialog("Billing Address", BillingAddId);
                
                if (BillingAddId == 0)
                    chkUseAddlInfo.IsChecked = false;
            }
            else
            {
                // Unticked means no billing address is linked.
                BillingAddId = 0;
            }
            String SaveMode;

            SaveMode = "";

            // The button caption is the mode: "Save" for a new bill, otherwise an update.
            SaveMode = cmdSave.Content.ToString();

            // Lines are numbered 1..n in grid order before the item rows are built.
            ReCalculateSlno();

            // Recomputes every total and AccDetail so the values copied below match the current
            // lines.
            AccountTotalsCalc();

            
            try
            {
                
                
                // A series must be selected; otherwise the user is sent back to it.
                if (cmbSeries.SelectedValue != null)
                {
                    // cmbSeries.Tag holds the id set when a saved bill was loaded.
                    SalesId = Convert.ToInt32(cmbSeries.Tag);
                    SaveSales.SalesId = Convert.ToInt32(cmbSeries.Tag);
                    SaveSales.Series = cmbSeries.SelectedValue.ToString().Trim();
                    SaveSales.Vno = Convert.ToInt32(txtVno.Text.Trim());
                    SaveSales.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                    SaveSales.BillDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
                    SaveSales.LedgerId = Convert.ToInt32(txtCustomer.Tag);
                    SaveSales.SalesmanId = Convert.ToInt32(txtSalesMan.Tag);
                    SaveSales.DeliverymanId = Convert.ToInt32(txtDelivery.Tag);
                    SaveSales.PriceListId = Convert.ToInt32(txtPriceList.Tag);
                    SaveSales.GodownId = Convert.ToInt32(txtGodown.Tag);
                    SaveSales.ItemTotal = ItemTotal;
                    SaveSales.TaxAbleAmt = TaxAbleAmt;
                    SaveSales.SalesAccountVal = SalesAccountVal;
                    SaveSales.TaxTotal = TaxTotal;
                    SaveSales.LineDiscountTotalAmt = LineDiscountTotalAmt;
                    SaveSales.LineSchemeTotalAmt = LineSchemeTotalAmt;
                    // Fields this screen does not collect are saved as zero or empty.
                    SaveSales.DiscAftTaxAmt = 0;
                    SaveSales.GrandTotal = Convert.ToDouble(txtGrandTot.Text.Trim());
                    SaveSales.RoundOff = Convert.ToDouble(txtRoundOff.Text.Trim());
                    SaveSales.IsVatOnMrp = false;
                    SaveSales.Narration = txtNarration.Text.Trim();
                    SaveSales.AutoRoundOff = WinCntrl.ChkBoxVal(chkAutoRoundOff);
                    SaveSales.IsCash = WinCntrl.RadioButtonVal(optCash);
                    SaveSales.AgnstSeries = AgnstSeries;
                    SaveSales.AgnstVno = AgnstVno;
                    SaveSales.AgnstFinYear = AgnstFinYear;
                    SaveSales.BalancePaid = 0;
                    SaveSales.CashRecived = 0;
                    SaveSales.CreditCardHolderName = String.Empty;
                    SaveSales.CreditCardNumber = String.Empty;
                    SaveSales.PrivilageCardCode = 0;
                    SaveSales.PurchaseOrderNumber = txtPONumber.Text.ToString().Trim();
                    SaveSales.PurchaseOrderDate = Convert.ToDateTime(DtpPoDate.SelectedDate);
                    SaveSales.DispatchThrough = txtDispatchThrough.Text.ToString().Trim();
                    SaveSales.VehicleNumber = txtVehicleNumber.Text.ToString().Trim();
                    SaveSales.DriverName = txtDriverName.Text.ToString().Trim();
                    SaveSales.DeliveryNoteNumber = txtDeliveryNoteNo.Text.ToString().Trim();
                    SaveSales.GatePassNumber = txtGatePassNo.Text.ToString().Trim();
                    // Additional info is saved as false whenever no address id is set, whatever
                    // the box shows.
                    SaveSales.UseAdditionalInfoOnBill = (BillingAddId == 0) ? Convert.ToBoolean(0) : WinCntrl.ChkBoxVal(chkUseAddlInfo);
                    
                    Double Dbl;
                    // Same parse rule as for the lines: unparsable text saves as 0.00.
                    SaveSales.BillCashDiscPer = Convert.ToDouble(Double.TryParse(txtAfterTaxCD.Text.ToString(), System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InstalledUICulture, out Dbl) ? txtAfterTaxCD.Text : "0.00"); 
                    
                    
                    SaveSales.BillingAddressId =BillingAddId;
                    // Charges and discounts come from the account-head grid rows with AcGridDat
                    // set.
                    SaveSales.OtherCharges = GetOtherCharges();
                    SaveSales.OtherDiscounts = GetOtherDiscounts();

                    // Keeps this bill's header choices for the next bill before the screen is
                    // cleared.
                    SaveTempValues();


                    // Base mode from the caption. The cancel and delete ticks then override it,
                    // and delete has the final say. For example, an update with both boxes ticked
                    // saves as DELETE.
                    if (SaveMode == "Save")
                        SaveSales.SaveMode = "SAVE";
                    else
                        SaveSales.SaveMode = "UPDATE";

                    if (chkIsCanceled.IsChecked == true)
                        SaveSales.SaveMode = "CANCEL";

                    if (chkDelete.IsChecked == true)
                        SaveSales.SaveMode = "DELETE";

                    // The rights check receives the button caption ("Save" or "Update"), or "Delete"
                    // for a delete. Cancel is authorised as update or save.
                    if (Util.ValidateRights(UserAccessLevel, SaveSales.SaveMode == "DELETE" ? "Delete" : SaveMode.ToString()))
                    {
                        // Credit bills go through credit control. Delete and cancel still proceed
                        // when the limits are exceeded. A new or updated bill that fails shows the
                        // violation dialog and returns without saving or clearing.
                        if (optCash.IsChecked == false)
                        {
                            if (ValidateCreditControl(Convert.ToDouble(txtGrandTot.Text.Trim())))
                            {
                                // SaveData returns the bill id, which the SMS and printing below
                                // use.
                                SalesId = Save.SaveSales(SaveSales, GetItemDet(), GetItemTaxDet(), AccDetail);
                                // SMS is sent only for new bills, not for updates, cancels or
                                // deletes.
                                if (SaveSales.SaveMode == "SAVE")
                                    SendSMS(SalesId);
                            }
                            else
                            {
                                if (SaveSales.SaveMode == "DELETE" || SaveSales.SaveMode == "CANCEL")
                                    SalesId = Save.SaveSales(SaveSales, GetItemDet(), GetItemTaxDet(), AccDetail);
                                else
                                {
                                    DlgCreditCntrl.ShowHandlerDialog("Credit Contol Violation", LedgerInfo, TransactionHistory(SaveSales.LedgerId));
                                    cmdSave.Focus(); 
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // Cash bills skip credit control.
                            SalesId = Save.SaveSales(SaveSales, GetItemDet(), GetItemTaxDet(), AccDetail);
                            if (SaveSales.SaveMode == "SAVE")
                                SendSMS(SalesId);
                        }
                    }
                    else
                    {
                        // Without rights, both output flags are dropped so the next save does not
                        // print by accident.
                        MessageBox.Show("Insufficient Rights");
                        PrnFlg = false;
                        EmailFlg = false;
                        return;
                    }

                    // Printing uses the SalesId returned by the save above.
                    if (PrnFlg || EmailFlg)
                    {
                        // Email takes priority when both flags are set.
                        if (!EmailFlg)
                        {
                            // The company setting picks the Windows print path or PrintClass.
                            if (HorizonMainClass.CompanyConfig.WINDOWSPRINT)
                            {
                                var print = new WindowsPrint();
                                print.PrintSalesBill(SalesId, "", 0);
                            }
                            else
                            {
                                var prn = new PrintClass();
                                prn.PrintBill(SalesId);
                            }
                        }
                        else
                        {
                            // Emails need a customer address loaded by GetLedgerInfo.
                            if (LedgerInfo.CustomerEmail != "")
                            {
                                var Email = new EmailSender();
                                Email.SendEmailForSalesBill(LedgerInfo.CustomerEmail, SalesId);
                            }
                            else
                            {
                                MessageBox.Show("Invalid Email");
                            }
                        }
                        // Flags are single-use and are reset after output.
                        PrnFlg = false;
                        EmailFlg = false;
                    }
                    // The screen is cleared after every save path that reaches here.
                    ReFreshScreen();
                }
                else
                {
                    // Nothing is saved without a series.
                    MessageBox.Show("Please Select Series");
                    cmbSeries.Focus();
                }
            }
            catch (Exception ex)
            {
                // Messages starting with "##" are shown to the user; any other exception is
                // logged.
                if (ex.Message.ToString().Substring(0, 2) == "##")
                    MessageBox.Show(ex.Message.ToString());
                else if(ex.Message.ToString().Substring(0, 2) == "##")
                    MessageBox.Show(ex.Message.ToString());
                else
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Sends a bill SMS when the company setting is on. Bill data comes from GetSMSInfoSales,
        /// and the phone number must be exactly ten characters. In every case a notification
        /// reports the result.
        /// </summary>
        private void SendSMS(Int32 SalesId)
        {
            if(HorizonMainClass.CompanyConfig.SENDSMSFORBILLSANDRECEIPTS)
            {
                SalesBillSMSData Dat = GetData.GetSMSInfoSales(SalesId);

                if(Dat.PartyPhoneNo.Length==10)
                {
                    // The message holds the bill type, amount, bill number and firm name.
                    String msg = "Dear Cust. A " + Dat.BillType + " bill for Rs. " + Dat.Amount + " with Bill No. " + Dat.BillNumber + " has been generated. By " + HorizonMainClass.CompanyInfo.FirmName + " ,Thank you.";
                    VRInfoSMSSender sms = new VRInfoSMSSender();
                    sms.SendSingleSms(Dat.PartyPhoneNo, msg);
                    simpleMessageNotification.AddNotification(new Notification
                    {
                        Title = "DORMEFEN",
                        ImageUrl = @"/HorizonERP 2013;component/Resources/notification-icon.png",
                        Message = "SMS Sent to:" + Dat.PartyPhoneNo
                    });
                }
                else
                {
                    // A phone number of any length other than ten is not sent to, and the user is
                    // prompted to update it.
                    simpleMessageNotification.AddNotification(new Notification
                    {
                        Title = "DORMEFEN",
                        ImageUrl = @"/HorizonERP 2013;component/Resources/notification-icon.png",
                        Message = "Update Phone Number to send SMS" 
                    });
                }

            }
        }

        /// <summary>
        /// Recomputes every bill total from the current lines and account heads. Each line's tax
        /// rows are merged and grouped by ledger. Scheme amounts are turned negative. Rows with no
        /// amount that are not ledger rows are dropped. Ledger amounts are summed with the account
        /// heads, including surcharges, and round-off is added. The results go to txtGrandTot,
        /// txtRoundOff, TaxSummaryDisplayGrid, the total fields and AccDetail. The grid handlers
        /// call it after nearly every edit, so it must stay side-effect free apart from these
        /// outputs.
        /// </summary>
        private void AccountTotalsCalc()
        {
            // A new view model supplies an empty TaxConf, whose schema is cloned below to build
            // the merge target.
            SalesItemsViewModel SalesPara = new SalesItemsViewModel();
            DataTable ProdItem;
            double Total = 0;
            double AccountLedTot = 0;
            double GrandTot = 0;
            double Round = 0;
            // Clone copies the columns only, so the merge starts from an empty table with the
            // right schema.
            ProdItem = SalesPara.TaxConf.Clone();

            foreach (var Item in SalesItems)
            {
                // Merge appends each line's tax rows to the combined table.
                ProdItem.Merge(Item.TaxConf);
            }

            // Line totals are summed and rounded to two decimals, then copied into SaveSales on
            // save.
            ItemTotal = Math.Round(SalesItems.Sum(Pi => Pi.ItemTotal),2);
            TaxAbleAmt = Math.Round(SalesItems.Sum(Pi => Pi.Taxable),2);
            TaxTotal = Math.Round(SalesItems.Sum(Pi => Pi.TaxTot),2);
            LineDiscountTotalAmt = Math.Round(SalesItems.Sum(Pi => Pi.LineDiscountAmountTot), 2);
            LineSchemeTotalAmt = Math.Round(SalesItems.Sum(Pi => Pi.LineSchemeAmountTot), 2);
            // Only displayed tax rows are grouped, by ledger, component name, IsLedger and account
            // head, summing ComputedAmount. ValueConverter starts at 1 and FinalAmount at 0, to be
            // filled in by an expression below.
            var result =
            (from b in ProdItem.AsEnumerable()
             where b.Field<Boolean>("IsDisplayed").Equals(true)
             group b by new { LedgerId = b.Field<Int32>("LedgerId"), LedgerName = b.Field<String>("TaxComponentName"), IsLedger = b.Field<Boolean>("IsLedger"),AccountHeadId  = b.Field<Int32>("AccountHeadId") } into g
             select new
             {
                 LedgerId = g.Key.LedgerId,
                 LedgerName = g.Key.LedgerName,
                 IsLedger = g.Key.IsLedger,
                 ValueConverter = Convert.ToDecimal(1),
                 Amount = g.Sum(x => x.Field<decimal>("ComputedAmount")),
                 FinalAmount = Convert.ToDecimal(0),
                 AccountHeadId = g.Key.AccountHeadId
             }).ToList();



            DataTable LoadedSummary = new DataTable();
            LoadedSummary = Util.ToDataTable(result);
            // Scheme rows get a converter of -1 so that they reduce the total. A scheme group of
            // 40.00 becomes -40.00.
            if (LoadedSummary.Select().Count() > 0)
            {
                foreach (DataRow r in LoadedSummary.Rows)
                {
                    if (r["LedgerName"].ToString() == "LINESCHEMEAMOUNT")
                    {
                        r["ValueConverter"] = Convert.ToDecimal(-1);
                    }
                }
            }
            DataTable FilteredTaxSummary = new DataTable();
            // Keeps rows with a positive amount, and ledger rows even at zero. When nothing
            // passes, none of the outputs below change and they keep their previous values.
            if (LoadedSummary.Select("Amount > '0' or IsLedger=1").Count() > 0)
            {
                FilteredTaxSummary = LoadedSummary.Select("Amount > '0' or IsLedger=1").CopyToDataTable();
                TaxSummaryDisplayGrid.ItemsSource = FilteredTaxSummary.DefaultView;
                // The expression column makes each FinalAmount the signed amount. For example, 150
                // × 1 = 150 and 40 × -1 = -40.
                FilteredTaxSummary.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
                // SalesAccountVal sums the rows whose account head is 26, or is zero when there
                // are none.
                if (FilteredTaxSummary.Select("AccountHeadId=26").Count() > 0)
                    SalesAccountVal = Math.Round(Convert.ToDouble(FilteredTaxSummary.Compute("Sum(FinalAmount)", "AccountHeadId=26").ToString()), 2);
                else
                    SalesAccountVal = 0;
                // Only ledger rows count toward the bill total.
                Total = Math.Round(Convert.ToDouble(FilteredTaxSummary.Compute("Sum(FinalAmount)", "IsLedger=1").ToString()), 2);
                if (AccTotals.Select().Count() > 0)
                {
                    // Surcharge amounts must be refreshed from their parent rows before the
                    // expression and the sum read them.
                    ComputeSubLedgerValues();
                    AccTotals.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
                    // Account heads with a ledger are added to the ledger total. Rows with
                    // LedgerId 0 are left out.
                    AccountLedTot = Total + Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(FinalAmount)", "LedgerId<>0").ToString()), 2);
                }
                else
                {
                    AccountLedTot = Total + 0;
                }
                if (chkAutoRoundOff.IsChecked == true)
                {
                        // Rounds to the nearest whole unit. For example, 1234.56 gives 1235 −
                        // 1234.56 = 0.44 and 1234.40 gives −0.40. Math.Round rounds halves to
                        // even, so 1234.50 gives −0.50.
                        Round = Math.Round((Math.Round(AccountLedTot) - AccountLedTot), 2);
                        txtRoundOff.Text = Round.ToString();
                }
                else
                {
                    // With auto round-off off, the amount typed in txtRoundOff is used as it
                    // stands.
                    Round = Convert.ToDouble(txtRoundOff.Text.ToString());
                }

                // Grand total is the ledger total plus round-off.
                GrandTot = AccountLedTot + Round;
                txtGrandTot.Text = GrandTot.ToString();
                // AccDetail rows are the summary rows with cost-centre fields zeroed. The
                // account-head rows are merged in after them, and the whole table is what
                // SaveSales receives as the account detail.
                var q = from b in FilteredTaxSummary.AsEnumerable()
                        select new
                        {
                            BankVchId = 0,
                            LedgerId = b.Field<Int32>("LedgerId"),
                            LedgerName = b.Field<String>("LedgerName"),
                            Amount = b.Field<decimal>("Amount"),
                            ValueConverter = b.Field<decimal>("ValueConverter"),
                            FinalAmount = b.Field<decimal>("FinalAmount"),
                            IsCostCenterized = Convert.ToBoolean(0),
                            AcGridDat = Convert.ToBoolean(0),
                            CcId = 0,
                            CcRate = Convert.ToDecimal(0)
                        };

                AccDetail = Util.ToDataTable(q.ToList());
                AccDetail.Merge(AccTotals);
            }
        }

        /// <summary>
        /// Sets the Amount of every surcharge row in AccTotals from its parent row. The rows are
        /// processed in Select order, so a surcharge whose parent is itself a surcharge uses the
        /// parent's amount as it stands at that moment.
        /// </summary>
        private void ComputeSubLedgerValues()
        {
            if (AccTotals.Rows.Count > 0)
            {
                String Expres = "IsSurcharge = " + (1);
                DataRow[] R = AccTotals.Select(Expres);
                for (Int32 i = 0; i < R.Length; i++)
                {
                    Int32 LedgerId = 0;
                    LedgerId = Convert.ToInt32(R[i]["LedgerId"].ToString());
                    R[i]["Amount"] = Math.Round(GetSubLedgerVal(AccTotals, LedgerId), 2);
                }
                
            }
        }

        /// <summary>
        /// Returns the surcharge percentage of the parent ledger's Amount, rounded to two decimals.
        /// Both LedgerId and its SurchargeParentLedger must be present in Dat. For example, a
        /// parent of 200.00 with 5% gives 10.00.
        /// </summary>
        private Double GetSubLedgerVal(DataTable Dat, Int32 LedgerId)
        {
            Int32 PLedgId = 0;
            Double SurchargePer = 0;
            DataRow LedgerRow;
            LedgerRow = Dat.AsEnumerable().Where(r => r.Field<Int32>("LedgerId").Equals(LedgerId)).First();
            PLedgId = Convert.ToInt32(LedgerRow["SurchargeParentLedger"].ToString());
            SurchargePer = Convert.ToDouble(Dat.AsEnumerable().Where(r => r.Field<Int32>("LedgerId").Equals(LedgerId)).First()["SurchargePercent"].ToString());
            return Math.Round((Convert.ToDouble(Dat.AsEnumerable().Where(r => r.Field<Int32>("LedgerId").Equals(PLedgId)).First()["Amount"].ToString())) * SurchargePer / 100, 2);

        }

        /// <summary>
        /// Sums quantity, free quantity and replacement quantity over all lines that have an item.
        /// Each sum is rounded separately: lines of 2+1+0 and 3+0+1 give 5+1+1 = 7. Each use of
        /// GetItemDet rebuilds the table from SalesItems.
        /// </summary>
        private Double getQtyTot()
        {
            Double QtyTot = 0;
            if (GetItemDet().Select().Count() > 0)
            {
                QtyTot += Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(Qty)", "").ToString()), 2);
                QtyTot += Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(FQty)", "").ToString()), 2);
                QtyTot += Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(RplQty)", "").ToString()), 2);
            }
            return QtyTot;
        }

        /// <summary>
        /// Fails only when the company disallows minus stock, the user lacks the override, and at
        /// least one line has StkFlg set.
        /// </summary>
        private Boolean ValidateStockBeforeSave()
        {
            Boolean StkStat = true;
            var criteria =from b in SalesItems.AsEnumerable()
                         where b.StkFlg ==true
                         select b;
            if (!HorizonMainClass.CompanyConfig.AllowMinusStock && !HorizonMainClass.UserSplRights.OverRideStockCheckInSales && criteria.ToList().Count>0)
            {
                StkStat = false;
            }
            
            return StkStat;
        }

        /// <summary>
        /// Fails when any line has CostFlg set, unless the user may override cost checks.
        /// </summary>
        private Boolean ValidateCostBeforeSave()
        {
            Boolean Stat = true;
            var criteria = from b in SalesItems.AsEnumerable()
                           where b.CostFlg == true
                           select b;
            if (!HorizonMainClass.UserSplRights.OverRideCostCheckInSales && criteria.ToList().Count > 0)
            {
                Stat = false;
            }

            return Stat;
        }

        /// <summary>
        /// Discounts are account-grid rows with converter -1. Their Amount, not FinalAmount, is
        /// summed, so the result is positive.
        /// </summary>
        private Double GetOtherDiscounts()
        {
            Double Rws = 0;
            if (AccTotals.Select("AcGridDat=1 AND ValueConverter = -1").Count() > 0)
            {
                Rws = Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(Amount)", "AcGridDat=1 AND ValueConverter = -1").ToString()), 2);
            }

            return Rws;
        }

        /// <summary>
        /// Charges are account-grid rows with converter 1.
        /// </summary>
        private Double GetOtherCharges()
        {
            Double Rws = 0;
            if (AccTotals.Select("AcGridDat=1 AND ValueConverter = 1").Count() > 0)
            {
                Rws = Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(Amount)", "AcGridDat=1 AND ValueConverter = 1").ToString()), 2);
            }

            return Rws;
        }

        /// <summary>
        /// Projects every line with a non-zero ItemId into the flat table SaveData expects, so
        /// blank rows are never saved. A null OrdSeries is sent as an empty string.
        /// </summary>
        private DataTable GetItemDet()
        {
            var ItemDetails = new DataTable();
            var q = from b in SalesItems.AsEnumerable()
                  where b.ItemId!=0
                  select new
                  {
                      Slno = b.Slno,
                      ItemId = b.ItemId,
                      MRP = b.MRP,
                      Unit = b.Unit,
                      InputRate = b.InputRate,
                      Qty = b.Qty,
                      LineDiscountPercent = b.LineDiscountPercent,
                      LineDiscountAmount = b.LineDiscountAmount,
                      CashDiscPercentAmt = b.CashDiscPercentAmt,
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
                      OrdSeries = (b.OrdSeries == null) ? string.Empty : b.OrdSeries,
                      OrdVno = b.OrdVno,
                      OrdFinYear = b.OrdFinYear,
                      OrderMrp = b.OrderMrp,
                      OrderQty = b.OrderQty,
                      OrderRate = b.OrderRate,
                      OuterRate = b.OuterRate,
                      CaseRate = b.CaseRate,
                      BaseUnitRate = b.BaseUnitRate,
                      BaseUnitQty = b.BaseUnitQty,
                      OuterQty = b.OuterQty,
                      CaseQty = b.CaseQty,
                      TaxableInclusiveOfScheme = b.TaxableInclusiveOfScheme,
                      StockException = b.StockException,
                      CostException = b.CostException,
                      LandingCost = b.LandingCost,
                      FQty = b.FQty,
                      RplQty = b.RplQty,
                      PriceListId = b.PriceListId,
                      SchemeId = b.SchemeId,
                      AgainstDelNote = b.AgainstDelNote,
                      DelNoteId = b.DelNoteId,
                      DelNoteVno = b.DelNoteVno,
                      BatchId = b.BatchId,
                      IsReverseCharge = b.IsReverseCharge
                  };
            ItemDetails = Util.ToDataTable(q.ToList());
            return ItemDetails;
        }

        /// <summary>
        /// Merges every line's tax rows and projects a fixed column set. Each column must hold a
        /// non-null value of the type named in Field&lt;T&gt;, or the projection throws.
        /// </summary>
        private DataTable GetItemTaxDet()
        {
            DataTable TaxDetails = new DataTable();
            TaxDetails = new SalesItemsViewModel().TaxConf.Clone();

            foreach (var itm in SalesItems)
            {
                TaxDetails.Merge(itm.TaxConf);
            }
            DataTable FilteredTaxDetail = new DataTable();
            var criteria = from b in TaxDetails.AsEnumerable()
                           select new
                           {
                               TaxComponentSlNo = b.Field<Int32>("TaxComponentSlNo"),
                               ItemId = b.Field<Int32>("ItemId"),
                               ItemSlno = b.Field<Int32>("ItemSlno"),
                               TaxComponentId = b.Field<Int32>("TaxComponentId"),
                               TaxComponentName = b.Field<string>("TaxComponentName"),
                               TaxComponentHashString = b.Field<string>("TaxComponentHashString"),
                               AssesableValueFormula = b.Field<string>("AssesableValueFormula"),
                               AssesablePercentage = b.Field<decimal>("AssesablePercentage"),
                               ComponentPercentage = b.Field<decimal>("ComponentPercentage"),
                               AssesableAmount = b.Field<decimal>("AssesableAmount"),
                               ComputedAmount = b.Field<decimal>("ComputedAmount"),
                               IsBaseTax = b.Field<Boolean>("IsBaseTax"),
                               IsTax = b.Field<Boolean>("IsTax"),
                               IsLedger = b.Field<Boolean>("IsLedger"),
                               IsDisplayed = b.Field<Boolean>("IsDisplayed"),
                               LedgerId = b.Field<Int32>("LedgerId")
                           };
            
                FilteredTaxDetail = Util.ToDataTable(criteria.ToList());
            
            return FilteredTaxDetail;
        }

        private void ReCalculateSlno()
        {
            Int32 Sno = 1;
            foreach (var _item in SalesItems)
            {
                _item.Slno = Sno;
                Sno++;
            }
        }
        #endregion


        #region /// Grid Events  ///
        /// <summary>
        /// Keyboard driver for ItemsGrid. The column indexes used are: 1 item name, 2 MRP or batch,
        /// 3 unit, 4 quantity, and 5 to 11 rate, discount, scheme, free and replacement inputs.
        /// Enter moves to the next input column that company settings enable and recalculates the
        /// line. Other keys on the name column switch between barcode entry and the filtered item
        /// list.
        /// </summary>
        private void KeyPressItemDetDataGrid(object sender, KeyEventArgs e)
        {
            String txt = String.Empty;
            Int32 ColIndex = 0;
            Int32 RowIndex = 0;

            // Without a selected cell there is no row or column to work with.
            if (ItemsGrid.SelectedCells.Count == 0) return;
            DataGridCell cell = Dg.GetCell(ItemsGrid.SelectedCells[0]);
            ColIndex = Dg.GetFocusCell(sender,e);
            ItemGridCurCol = ColIndex;
            RowIndex = Dg.GetRowIndex(cell);
            DataGridCell child = Dg.GetCell(RowIndex, ColIndex, ItemsGrid);
            // While a cell is in edit mode its content is a TextBox, and the typed text is read
            // from it.
            if (child.Content is TextBox)
            {
                txt = ((TextBox)child.Content).Text;
            }
          
            if (e.Key == Key.Return)
            {
                // Enter on the item name: numeric text is an EAN barcode when the list is not in
                // use. On the blank new row, Enter leaves the grid.
                if (ColIndex == 1) //Item Name
                {
                    if (!ItemLookUp)
                    {

                        Int64 Result =0;
                        
                        // "{NewItemPlaceholder}" is the grid's blank new row, which is not a
                        // SalesItemsViewModel.
                        if (ItemsGrid.SelectedItem.ToString() != "{NewItemPlaceholder}")
                        {
                            SalesItemsViewModel AddDat = (SalesItemsViewModel)ItemsGrid.SelectedItem;
                            // Only all-digit names are looked up as barcodes.
                            if (Int64.TryParse(AddDat.ItemName, out Result))
                            {
                                DataTable ResultTable = new DataTable();
                                Result = Convert.ToInt64( AddDat.ItemName);
                                ResultTable = GetData.GetItemMrpListFromEAN(Result);
                                DataTable ChilDT = new DataTable();
                                ItemIdMrp ReturnVal = new ItemIdMrp();
                                ReturnVal.Mrp = 0;
                                ReturnVal.ItemId = 0;
                                if (ResultTable.Rows.Count>0)
                                {
                                    // A code with a single MRP is added directly.
                                    if(ResultTable.Rows.Count == 1)
                                    {
                                        foreach (DataRow r in ResultTable.Rows)
                                        {
                                            //Fetch details for the Item and its selected MRP and add it to grid.
                                            ReturnVal.Mrp = Convert.ToDouble(r["Mrp"].ToString());
                                            ReturnVal.ItemId = Convert.ToInt32(r["ItemId"].ToString());
                                        }
                                        ChilDT = GetData.GetSalableItemDETFromItemIdNdMrp(ReturnVal, Convert.ToInt32(txtPriceList.Tag.ToString()),Convert.ToInt32(txtCustomer.Tag.ToString()));
                                    }
                                    else if (ResultTable.Rows.Count > 1)
                                    {
                                        // The lock is dropped and the row committed so the modal
                                        // MRP dialog can take focus. The lock is restored
                                        // afterward.
                                        IsEditingRow = false;
                                        ItemsGrid.CommitEdit(DataGridEditingUnit.Row, true);
                                        ReturnVal = DlgMrpSelect.ShowHandlerDialog("MRP List", ResultTable);
                                        ChilDT = GetData.GetSalableItemDETFromItemIdNdMrp(ReturnVal, Convert.ToInt32(txtPriceList.Tag.ToString()), Convert.ToInt32(txtCustomer.Tag.ToString()));
                                        IsEditingRow = true; 
                                    }
                                    // Fills the selected row and jumps to the quantity column.
                                    AddItemToGrid(ChilDT);
                                    DataGridCell addedItemCell = Dg.GetCell(RowIndex, 4, ItemsGrid);
                                    addedItemCell.IsSelected = true;
                                    addedItemCell.Focus(); 
                                }
                                else
                                {
                                    MessageBox.Show("Invalid Code");
                                }
                            }
                            // Enter on the name is consumed here even when the text was not a
                            // barcode.
                            e.Handled = true;
                            return;
                        }
                        else
                        {
                            if (SalesItems.Count() > 0)
                            {
                                e.Handled = true;
                                // Focus moves to the amount column of the first account-head row,
                                // or to narration when there are no heads.
                                if (AccTotals.DefaultView.Count > 0)
                                {
                                    LedgerDisplayGrid.Focus();
                                    LedgerDisplayGrid.CurrentCell = new DataGridCellInfo(LedgerDisplayGrid.Items[0], LedgerDisplayGrid.Columns[2]);
                                    DataGridCell curCell = Dg.GetCell(0, 2, LedgerDisplayGrid);
                                    curCell.IsSelected = true;
                                    curCell.Focus();
                                }
                                else
                                    txtNarration.Focus();
                            }
                        }
                    }
                    else
                    {
                        // With the item list active, Enter moves to the account grid once lines
                        // exist. Otherwise it moves to the MRP column of this row.
                        if (SalesItems.Count() > 0)
                        {
                            if (AccTotals.DefaultView.Count > 0)
                            {
                                e.Handled = true;
                                LedgerDisplayGrid.Focus();
                                LedgerDisplayGrid.CurrentCell = new DataGridCellInfo(LedgerDisplayGrid.Items[0], LedgerDisplayGrid.Columns[2]);
                                DataGridCell curCell = Dg.GetCell(0, 2, LedgerDisplayGrid);
                                curCell.IsSelected = true;
                                curCell.Focus();
                            }
                            else
                                txtNarration.Focus();
                        }
                        else
                        {
                            e.Handled = true;
                            DataGridCell curCell = Dg.GetCell(RowIndex, 2, ItemsGrid);
                            curCell.IsSelected = true;
                            curCell.Focus();
                        }
                    }

                }
                else if (ColIndex == 2) //Select batch if Maintain batches.
                {
                    
                    // Column 2: items kept by batch open the batch dialog. The chosen batch's
                    // quantity becomes both the line's stock and its quantity.
                    e.Handled = true;
                    SalesItemsViewModel AddDat = (SalesItemsViewModel)ItemsGrid.SelectedItem;
                    if (AddDat.MaintainBatch)
                    {
                        
                        // The lock is released around the modal dialog for the same reason as the
                        // MRP dialog.
                        IsEditingRow = false;
                        ItemsGrid.CommitEdit(DataGridEditingUnit.Row, true);
                        ItemBatchWiseInfo Batch = DlgBatchSelect.ShowHandlerDialog("Batch Info", GetBatches(AddDat.ItemId));
                        
                        AddDat.BatchId = Batch.BatchId;
                        AddDat.BatchNumber = Batch.BatchName;
                        AddDat.ManufacturingDate = Batch.ManufacturingDate;
                        AddDat.ExpiryDate = Batch.ExpiryDate;
                        AddDat.Stock =Batch.Quantity;
                        AddDat.Qty = Batch.Quantity;
                        IsEditingRow = true;
                    }
                    AccountTotalsCalc();
                    DataGridCell qty = Dg.GetCell(RowIndex, ColIndex + 1, ItemsGrid);
                    qty.IsSelected = true;
                    qty.Focus();
                }
                else if (ColIndex >= 3 && ColIndex < 5)
                {
                    // Unit and quantity columns recalculate the line and move one column right.
                    e.Handled = true; 
                    ((SalesItemsViewModel)ItemsGrid.SelectedItem).CalculateValues();
                    AccountTotalsCalc();
                    DataGridCell qty = Dg.GetCell(RowIndex, ColIndex + 1, ItemsGrid);
                    qty.IsSelected = true;
                    qty.Focus();
                }
                else if (ColIndex >= 5 && ColIndex < 11) //Move next till Reached Replacement / Save
                {

                    // Finds the next enabled input column after the current one, checking in order
                    // discount %, discount amount, scheme %, scheme amount, free and replacement.
                    // For example, at column 5 with only free quantity enabled, LoopTill is 10.
                    // When none is enabled, val stays true and the line ends.
                    Int32 LoopTill=0; Boolean val = true;
                    if (ColIndex < 6 && HorizonMainClass.CompanyConfig.INPUTDISCPERINBILLING)
                    {
                        LoopTill = 6;
                        val = false;
                    }
                    else if (ColIndex < 7 && HorizonMainClass.CompanyConfig.INPUTDISCAMTINBILLING)
                    {
                        LoopTill = 7;
                        val = false;
                    }
                    else if (ColIndex < 8 && HorizonMainClass.CompanyConfig.INPUTSCHEMEPERINBILLING)
                    {
                        LoopTill =8;
                        val = false;
                    }
                    else if (ColIndex < 9 && HorizonMainClass.CompanyConfig.INPUTSCHEMEAMTINBILLING)
                    {
                        LoopTill = 9;
                        val = false;
                    }
                    else if (ColIndex < 10 && HorizonMainClass.CompanyConfig.INPUTFREEINBILLING)
                    {
                        LoopTill = 10;
                        val = false;
                    }
                    else if (ColIndex < 11 && HorizonMainClass.CompanyConfig.INPUTREPLACEMENTINBILLING)
                    {
                        LoopTill = 11;
                        val = false;
                    }

                    ((SalesItemsViewModel)ItemsGrid.SelectedItem).CalculateValues();
                    AccountTotalsCalc();
                    // When the line ends, the lock is released and focus returns to the item name.
                    // Enter is not marked handled, so the grid commits the row.
                    if (val)
                    {
                        IsEditingRow = false;
                        DataGridCell curCell = Dg.GetCell(RowIndex, 1, ItemsGrid);
                        curCell.IsSelected = true;
                        curCell.Focus();
                        
                    }
                    else
                    {
                        e.Handled = true;
                        DataGridCell curCell = Dg.GetCell(RowIndex, LoopTill, ItemsGrid);
                        curCell.IsSelected = true;
                        curCell.Focus();
                    }
                }
                else if (ColIndex == 11)
                {

                    // Column 11 is the last input. The line is accepted only with an item, a total
                    // quantity above zero, enough stock and a rate at or above cost. A failed
                    // check sends focus back to quantity.
                    SalesItemsViewModel AddDat = (SalesItemsViewModel)ItemsGrid.SelectedItem;
                    if (AddDat.ItemId != 0)
                    {
                        if(AddDat.Qty + AddDat.FQty + AddDat.RplQty>0)
                        {
                            if (ValidateStock(AddDat) && ValidateCost(AddDat))
                            {
                                AddDat.CalculateValues();
                                AddDat.StockException = false;
                                AddDat.CostException = false;
                                IsEditingRow = false;
                                AccountTotalsCalc();
                                DataGridCell curCell = Dg.GetCell(RowIndex, 1, ItemsGrid);
                                curCell.IsSelected = true;
                                curCell.Focus();
                            }
                            else
                            {
                                e.Handled = true;
                                AccountTotalsCalc();
                                DataGridCell curCell = Dg.GetCell(RowIndex, 4, ItemsGrid);
                                curCell.IsSelected = true;
                                curCell.Focus();
                            }
                                
                        }
                        else
                        {
                            // A zero total quantity keeps the user on the cell.
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
            }
            else if (e.Key == Key.F3)
            {
                DataTable ResultTable = new DataTable();
                if (ItemsGrid.SelectedItem != null)
                {
                    SalesItemsViewModel AddDat = (SalesItemsViewModel)ItemsGrid.SelectedItem;
                    ResultTable = GetData.GetMrpWiseStock(AddDat.ItemId);
                    if (ResultTable.Rows.Count > 1)
                    {
                        mrpWiseStkNotifications.AddNotification(new Notification
                        {
                            Title = "MRP Wise Stock",
                            ImageUrl = @"pack://application:,,,/Resources/notification-icon.png",
                            Message = "",
                            NDataTbl = ResultTable
                        });
                    }
                }
            }
            else if (e.Key == Key.Escape)
            {
                // Escape hides the item list.
                if (ColIndex == 1 && ItemsChildDisplayGrid.Visibility != Visibility.Hidden)
                    ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
            }
            else if (e.Key == Key.Up)
            {
                // Up releases the row lock so the user can leave the line.
                IsEditingRow = false;
            }
            else if (e.Key == Key.Down)
            {
                // Down moves into the item list only when it is showing and the last filter left
                // rows.
                if (ColIndex == 1 && ItemsChildDisplayGrid.Visibility == Visibility.Visible && i > 0)
                {
                    e.Handled = true;
                    ItemsChildDisplayGrid.Focus();
                    ItemsChildDisplayGrid.CurrentCell = new DataGridCellInfo(ItemsChildDisplayGrid.Items[0], ItemsChildDisplayGrid.Columns[0]);
                }
            }
            else if (ColIndex == 1 && e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up)
            {
                

                // With barcode scanning on, non-numeric text opens the item list and numeric text
                // hides it. With scanning off, the test is reversed.
                if (!(HorizonMainClass.CompanyConfig.DISABLEBARCODESCANNINGINSALES))
                {
                    if (!Util.AreAllValidNumericChars(Util.Listname(txt.Trim())))
                    {
                        
                        ItemLookUp = true;
                        DataView view = Dt.DefaultView;
                        view.RowFilter = String.Empty;
                        // A view still empty after its filter is cleared means the table has no
                        // rows, so it is reloaded.
                        if (view.Count == 0)
                        {
                            Dt = ItemList();
                            ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
                        }
                        ItemsChildDisplayGrid.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        ItemLookUp = false;
                        ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    if (!Util.AreAllValidNumericChars(Util.Listname(txt.Trim())))
                    {
                        ItemLookUp = false;
                    }
                    else
                    {
                        ItemLookUp = true;
                        DataView view = Dt.DefaultView;
                        view.RowFilter = String.Empty;
                        if (view.Count == 0)
                        {
                            Dt = ItemList();
                            ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
                        }
                        ItemsChildDisplayGrid.Visibility = Visibility.Visible;
                    }
                }

                // F5 toggles the item list whatever the text is.
                if (e.Key == Key.F5)
                {
                    ItemLookUp = !ItemLookUp;
                    if (ItemLookUp)
                    {
                        Dt = ItemList();
                        ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
                        ItemsChildDisplayGrid.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                    }
                }

                // Filters the list by the typed text. ListName uses contains when fuzzy search is
                // on and starts-with when it is off, with quotes doubled. ItemCode and Discription
                // always use starts-with through EscapeLike.
                if (ItemsChildDisplayGrid.Visibility == Visibility.Visible)
                {
                    DataView view = Dt.DefaultView;
                    if (!HorizonMainClass.CompanyConfig.DISABLEFUZZYSEARCH)
                    {
                        view.RowFilter = "ListName like '%" + Util.Listname(txt.Trim()).Replace("'", "''") + "%' Or ItemCode Like '" + WindowControlFlow.EscapeLike(txt.Trim()) + "%' Or Discription Like '" + WindowControlFlow.EscapeLike(txt.Trim()) + "%'";
                    }
                    else
                    {
                        view.RowFilter = "ListName like '" + Util.Listname(txt.Trim()).Replace("'", "''") + "%' Or ItemCode Like '" + WindowControlFlow.EscapeLike(txt.Trim()) + "%' Or Discription Like '" + WindowControlFlow.EscapeLike(txt.Trim()) + "%'";
                    }
                    // Remembers the number of matches for the Down-key check.
                    i = view.Count;
                }

            }
            else if (e.Key != Key.Left && e.Key != Key.Right && e.Key!= Key.Up)
            {
                // Any other key outside the name column starts cell editing.
                ItemsGrid.BeginEdit();
            }
        }

        /// <summary>
        /// Fills the currently selected row from item-detail rows read by barcode, then recomputes
        /// totals after each row. The serial number is temporary; the save renumbers lines.
        /// </summary>
        private void AddItemToGrid(DataTable ChildItemDet)
        {
            foreach (DataRow r in ChildItemDet.Rows)
            {
                SalesItemsViewModel AddDat = ((SalesItemsViewModel)ItemsGrid.SelectedItem);
                AddDat.Slno = SalesItems.Count;
                AddDat.ItemName = r["ItemName"].ToString().Trim();
                AddDat.ItemId = Convert.ToInt32(r["ItemId"].ToString());
                AddDat.ItemBaseUnitId = (Int32)r["UnitId"];
                AddDat.ItemBaseUnitName = (String)r["UnitName"];
                AddDat._InputUnitList.Add((string)r["UnitName"]);
                AddDat._InputUnitList.Add("OUTER");
                AddDat._InputUnitList.Add("CASES");
                AddDat.Unit = (String)r["LastSInputUnit"];
                AddDat.MRP = Convert.ToDouble(r["Mrp"]);
                AddDat.TaxPer = Convert.ToDouble(r["TaxPer"]);
                // The company setting chooses the opening rate: the MRP net of tax, or the list
                // selling rate.
                if (HorizonMainClass.CompanyConfig.COMPUTETAXABLERATEFROMMRP)
                {
                    AddDat.InputRate = Convert.ToDouble(r["MrpExclOfTax"]);
                }
                else
                {
                    AddDat.InputRate = Convert.ToDouble(r["SelRate"]);
                }
                AddDat.ItemTaxConfId = (Int32)r["TaxConfId"];
                AddDat.SalesMargin = Convert.ToDouble(r["SalesMargin"]);
                AddDat.MarginOnMrp = Convert.ToDouble(r["MarginOnMrp"]);
                AddDat.OuterPerCase = (Int32)r["OuterPerCase"];
                AddDat.NosPerOuter = (Int32)r["NosPerOuter"];
                AddDat.MaintainBatch = (Boolean)r["MaintainBatch"];
                AddDat.MaintainPartNo = (Boolean)r["MaintainPartNo"];
                AddDat.MrpTax = (Boolean)r["MrpTax"];
                AddDat.MrpInclOfTax = (Boolean)r["MrpIncTax"];
                AddDat.TaxableInclusiveOfScheme = (Boolean)r["TaxableInclusiveOfScheme"];
                // Tax rows are fetched for this customer, item and tax configuration with
                // transaction type "S".
                AddDat.TaxConf = GetTaxConf(Convert.ToInt32(txtCustomer.Tag.ToString()), AddDat.ItemId, AddDat.ItemTaxConfId, "S");
                AddDat.BaseUnitRate = Convert.ToDouble(r["DefaultSelRate"]);
                AddDat.LineDiscountAmount = Convert.ToDouble(r["DiscountAmt"]);
                AddDat.LineDiscountPercent = Convert.ToDouble(r["DiscountPer"]);
                AddDat.AllowDecimalQty = (Boolean)r["AllowDecimal"];
                AddDat.OrdSeries = string.Empty;
                AddDat.Stock = Convert.ToDouble(r["StockBalance"]);
                AddDat.Cost = Convert.ToDouble(r["Cost"]);
                AddDat.Discription = r["Discription"].ToString().Trim();
                AccountTotalsCalc();
            }
        }
        
        /// <summary>
        /// Fails when the base-unit quantity plus free and replacement quantity exceeds stock,
        /// unless minus stock or the user override allows it. For example, 24 + 2 + 0 = 26 against
        /// a stock of 25 fails.
        /// </summary>
        private Boolean ValidateStock(SalesItemsViewModel AddDat)
        {
            Boolean StkStat = true;
            if (!HorizonMainClass.CompanyConfig.AllowMinusStock && !HorizonMainClass.UserSplRights.OverRideStockCheckInSales && AddDat.BaseUnitQty + AddDat.FQty + AddDat.RplQty > AddDat.Stock)
            {
                StkStat = false;
            }

            return StkStat;
        }

        /// <summary>
        /// Compares the per-base-unit value including tax with cost. For example, taxable 100 plus
        /// tax 12 over 10 units is 11.20, which fails against a cost of 12, unless the user may
        /// override.
        /// </summary>
        private Boolean ValidateCost(SalesItemsViewModel AddDat)
        {
            Boolean Stat = true;
            if (!HorizonMainClass.UserSplRights.OverRideCostCheckInSales && ((AddDat.Taxable + AddDat.TaxTot) / AddDat.BaseUnitQty < AddDat.Cost))
            {
                Stat = false;
            }

            return Stat;
        }

        /// <summary>
        /// Blocks picking an item whose stock is zero or negative, unless minus stock or the user
        /// override allows it.
        /// </summary>
        private Boolean AllowNegetiveStockBilling(Double CurrentStock)
        {
            Boolean AllowStat = true;
            if (!HorizonMainClass.CompanyConfig.AllowMinusStock && !HorizonMainClass.UserSplRights.OverRideStockCheckInSales && CurrentStock <= 0)
            {
                AllowStat = false;
            }

            return AllowStat;
        }

        /// <summary>
        /// When the grid first gets focus with nothing selected, the first row is selected and its
        /// item-name cell focused. The row container is null when it has not been generated yet,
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
                var row = ItemsGrid.ItemContainerGenerator.ContainerFromItem(ItemsGrid.Items[0]) as DataGridRow;
                if (row != null) 
                {
                    row.IsSelected = true;
                    DataGridCell curCell = Dg.GetCell(0, 1, ItemsGrid);
                    curCell.IsSelected = true; 
                    curCell.Focus();
                }
            }
        }
        /// <summary>
        /// Starting an edit on the item name takes the row lock and remembers the row. An edit on
        /// another row is cancelled while the lock is held. With barcode scanning off, the item
        /// list opens at once, reloaded for the current price list.
        /// </summary>
        private void ItemsGrid_BeginningEdit_1(object sender, DataGridBeginningEditEventArgs e)
        {
            Int32 ColIndex = Dg.FindColIndex(e.Column);
            Int32 RowIndex = Dg.FindRowIndex(e.Row);
            if (ColIndex == 1)
            {
                if (!IsEditingRow)
                {
                    IsEditingRow = true;
                    _currentEditingRow = e.Row;
                }
                else if (!ReferenceEquals(e.Row, _currentEditingRow))
                {
                    e.Cancel = true;
                }
                if (HorizonMainClass.CompanyConfig.DISABLEBARCODESCANNINGINSALES)
                {
                    ItemsChildDisplayGrid.Visibility = Visibility.Visible;
                    Dt = ItemList();
                    ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
                }
            }
            else if (ColIndex == 3)
            {
                // The unit column's combo is opened through the dispatcher so that it opens after
                // its editing template exists.
                DataGridCell cell = Dg.GetCell(RowIndex, ColIndex, ItemsGrid);
                ComboBox cmb = GetCombo(cell.Content as DependencyObject);
                if (cmb != null)
                    Dispatcher.BeginInvoke(new AutoDropDownDelegate(AutoDropDown), cmb);

            }
            else
            {
                // Editing any other column releases the lock.
                IsEditingRow = false;
            }

        }

        /// <summary>
        /// A cancelled edit releases the lock. A commit is refused while the lock is held, so the
        /// row stays in edit mode until the line is accepted.
        /// </summary>
        private void ItemsGrid_RowEditEnding_1(object sender, DataGridRowEditEndingEventArgs e)
        {
            Int32 RowIndex = Dg.FindRowIndex(e.Row);
            if (e.EditAction == DataGridEditAction.Cancel)
            {

                IsEditingRow = false;
            }
            else if (e.EditAction == DataGridEditAction.Commit)
            {
                e.Cancel = IsEditingRow;
            }
        }
        #endregion
        #region /// ComboBox Events

        /// <summary>
        /// Sets widths of 370, 50 and 90 for the first three columns and hides columns 3 to 16, so
        /// the grid needs at least 17 columns.
        /// </summary>
        public void FormatDisplayGrid(DataGrid DisplayGrid)
        {
            DisplayGrid.Columns[0].Width = new DataGridLength(370);
            DisplayGrid.Columns[1].Width = new DataGridLength(50);
            DisplayGrid.Columns[2].Width = new DataGridLength(90);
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

        /// <summary>
        /// Handles keys in the item list popup. Enter adds the current item to the row being edited
        /// after a stock check. It shows billing history and MRP-wise stock as notifications and
        /// moves focus to MRP, batch or quantity. Back and Escape close the list and refocus the
        /// item-name cell.
        /// </summary>
        private void DisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {

            Int32 RowIndex = 0;
            Boolean IsBatchMaintained = false;
            DataTable ItemHistory = new DataTable();
            DataTable SchemeDetails = new DataTable();

            if (e.Key == Key.Return)
            {
                DataRowView SelRow = ItemsChildDisplayGrid.CurrentCell.Item as DataRowView;
                if(SelRow != null)
                {
                    Int32 Str = 0;
                    ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                    RowIndex = Dg.FindRowIndex(_currentEditingRow);
                    // Items with zero or negative stock are refused unless minus stock or an
                    // override allows them.
                    if (AllowNegetiveStockBilling(Convert.ToDouble(SelRow.Row["StockBalance"].ToString())))
                    {
                        Str = Convert.ToInt32(SelRow.Row["ItemId"].ToString());
                        // A duplicate only raises a warning; the item is still added to the line.
                        if (ChkForDuplicateItem(Str))
                        {
                            MessageBox.Show("Duplicate Item");
                        }


                        DataTable ChilDT = new DataTable();
                        ChilDT.Clear();
                        // Reads sale details for the item under the current price list, customer
                        // and godown.
                        ChilDT = GetData.GetMastDataForViewEdit("SalesItemAdd", Str, Convert.ToInt32(txtPriceList.Tag.ToString()), Convert.ToInt32(txtCustomer.Tag.ToString()), Convert.ToInt32(txtGodown.Tag.ToString()));
                        ReCalculateSlno();

                        // Billing history is shown for every customer except ledger 24, and only
                        // when the customer has history for this item.
                        if (Convert.ToInt32(txtCustomer.Tag.ToString()) != 24)
                        {
                            ItemHistory = GetData.GetItemBillingHistory(Convert.ToInt32(txtCustomer.Tag.ToString()), Str);
                            if (ItemHistory.Rows.Count > 0)
                            {
                                growlNotifications.AddNotification(new Notification
                                {
                                    Title = "BILLING HISTORY",
                                    ImageUrl = @"pack://application:,,,/Resources/notification-icon.png",
                                    Message = "",
                                    NDataTbl = ItemHistory
                                });
                                
                            }
                        }
                        DataGridCell addedItemCell;
                        foreach (DataRow r in ChilDT.Rows)
                        {
                            SalesItemsViewModel AddDat = ((SalesItemsViewModel)ItemsGrid.SelectedItem);
                            AddDat.Slno = SalesItems.Count;
                            AddDat.ItemName = r["ItemName"].ToString().Trim();
                            AddDat.ItemId = Convert.ToInt32(r["ItemId"].ToString());
                            AddDat.ItemBaseUnitId = (Int32)r["UnitId"];
                            AddDat.ItemBaseUnitName = (String)r["UnitName"];
                            AddDat._InputUnitList.Add((string)r["UnitName"]);
                            AddDat._InputUnitList.Add("OUTER");
                            AddDat._InputUnitList.Add("CASES");
                            AddDat.Unit = (String)r["LastSInputUnit"];
                            AddDat.MRP = Convert.ToDouble(r["Mrp"]);
                            AddDat.TaxPer = Convert.ToDouble(r["TaxPer"]);
                            if (HorizonMainClass.CompanyConfig.COMPUTETAXABLERATEFROMMRP)
                            {
                                AddDat.InputRate = Convert.ToDouble(r["MrpExclOfTax"]);
                            }
                            else
                            {
                                AddDat.InputRate = Convert.ToDouble(r["SelRate"]);
                            }
                            AddDat.ItemTaxConfId = (Int32)r["TaxConfId"];
                            AddDat.SalesMargin = Convert.ToDouble(r["SalesMargin"]);
                            AddDat.MarginOnMrp = Convert.ToDouble(r["MarginOnMrp"]);
                            AddDat.OuterPerCase = (Int32)r["OuterPerCase"];
                            AddDat.NosPerOuter = (Int32)r["NosPerOuter"];
                            AddDat.MaintainBatch = (Boolean)r["MaintainBatch"];
                            IsBatchMaintained = AddDat.MaintainBatch;
                            AddDat.MaintainPartNo = (Boolean)r["MaintainPartNo"];
                            AddDat.MrpTax = (Boolean)r["MrpTax"];
                            AddDat.MrpInclOfTax = (Boolean)r["MrpIncTax"];
                            AddDat.TaxableInclusiveOfScheme = (Boolean)r["TaxableInclusiveOfScheme"];
                            AddDat.TaxConf = GetTaxConf(Convert.ToInt32(txtCustomer.Tag.ToString()), AddDat.ItemId, AddDat.ItemTaxConfId, "S");
                            
                            AddDat.BaseUnitRate = Convert.ToDouble(r["DefaultSelRate"]);
                            AddDat.LineDiscountAmount = Convert.ToDouble(r["DiscountAmt"]);
                            AddDat.LineDiscountPercent = Convert.ToDouble(r["DiscountPer"]);
                            AddDat.AllowDecimalQty = (Boolean)r["AllowDecimal"];
                            AddDat.OrdSeries = string.Empty;
                            AddDat.Stock = Convert.ToDouble(r["StockBalance"]);
                            AddDat.Cost = Convert.ToDouble(r["Cost"]);
                            AddDat.Discription = r["Discription"].ToString().Trim();
                            // Commits the name cell so the grid shows the filled values.
                            ItemsGrid.CommitEdit(DataGridEditingUnit.Cell, true);
                            ItemLookUp = false;
                            // MRP-wise stock is shown only for items not kept by batch, and only
                            // when there is more than one MRP.
                            if (!IsBatchMaintained)
                            {
                                DataTable ResultTable = new DataTable();
                                ResultTable = GetData.GetMrpWiseStock(Str);
                                if (ResultTable.Rows.Count > 1)
                                {
                                    mrpWiseStkNotifications.AddNotification(new Notification
                                    {
                                        Title = "MRP Wise Stock",
                                        ImageUrl = @"pack://application:,,,/Resources/notification-icon.png",
                                        Message = "",
                                        NDataTbl = ResultTable
                                    });
                                }
                            }
                        }
                        addedItemCell = new DataGridCell();
                        // Focus goes to MRP when MRP input is enabled or the item keeps batches,
                        // otherwise straight to quantity.
                        if (HorizonMainClass.CompanyConfig.INPUTMRPINBILLING)
                            addedItemCell = Dg.GetCell(RowIndex, 2, ItemsGrid);
                        else if (!IsBatchMaintained)
                            addedItemCell = Dg.GetCell(RowIndex, 4, ItemsGrid);
                        else
                            addedItemCell = Dg.GetCell(RowIndex, 2, ItemsGrid);
                        addedItemCell.IsSelected = true;
                        addedItemCell.Focus();
                    }
                    else
                    {
                        MessageBox.Show("Insufficient Stock");
                        DataGridCell child = Dg.GetCell(RowIndex, 1, ItemsGrid);
                        child.IsSelected = true;
                        child.Focus();
                        return;
                    }
                }
            }
            else if (e.Key == Key.Back)
            {
                // Back and Escape both return to the item-name cell of the row being edited.
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                RowIndex = Dg.FindRowIndex(_currentEditingRow);
                DataGridCell child = Dg.GetCell(RowIndex, 1, ItemsGrid);
                child.IsSelected = true;
                child.Focus();
            }
            else if (e.Key == Key.Escape)
            {
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                RowIndex = Dg.FindRowIndex(_currentEditingRow);
                DataGridCell child = Dg.GetCell(RowIndex, 1, ItemsGrid);
                child.IsSelected = true;
                child.Focus();
            }
        }

        /// <summary>
        /// Maps the item's batch-wise stock rows to ItemBatchWiseInfo for the batch dialog. Mrp,
        /// SellingRate and Quantity must be decimal columns and BatchId an Int32.
        /// </summary>
        private List<ItemBatchWiseInfo> GetBatches(Int32 ItemId)
        {
            List<ItemBatchWiseInfo> ResultList = new List<ItemBatchWiseInfo>();
            DataTable DT = GetData.GetItemBatchWiseStock(ItemId);
            List<ItemBatchWiseInfo> BatchList = new List<ItemBatchWiseInfo>();
            ResultList = (from b in DT.AsEnumerable()
                      select new ItemBatchWiseInfo()
                      {
                          Mrp = Convert.ToDouble(b.Field<decimal>("Mrp")),
                          BatchName = b.Field<String>("BatchName"),
                          ExpiryDate = b.Field<String>("ExpiryDate"),
                          ManufacturingDate = b.Field<String>("ManufacturingDate"),
                          SellingRate = Convert.ToDouble(b.Field<decimal>("SellingRate")),
                          Quantity = Convert.ToDouble(b.Field<decimal>("Quantity")),
                          BatchId = Convert.ToInt32(b.Field<Int32>("BatchId"))
                      }).ToList<ItemBatchWiseInfo>();
            return ResultList;
        }
        /// <summary>
        /// True when any line already holds this item.
        /// </summary>
        private Boolean ChkForDuplicateItem(Int32 ItemId)
        {
            Boolean stat = false;

            var opt = from b in SalesItems.AsEnumerable()
                      where b.ItemId.Equals(ItemId)
                      select new
                      {
                          ItemId = b.ItemId
                      };

            if (opt.ToList().Count > 0)
            {
                stat = true;
            }

            return stat;
        }
        #endregion
        #region /// General  ///

        /// <summary>
        /// Key routing for the header HTextBoxes bound to DisplayGrid. Enter and Back move focus
        /// through WindowControlFlow, Down enters the grid, and other keys refilter DispGridData by
        /// the typed text.
        /// </summary>
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                }
                else if (e.Key == Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData, "");
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else if (sender is HTextBox)
                {
                    HTextBox Input = (HTextBox)sender;
                    if (Input.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(Input, DisplayGrid, DispGridData, "");
                    }
                }
            }
            catch (Exception err)
            {
                Util.ErrLogger(err.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Enter in DisplayGrid commits the choice for the box that opened it. Customer runs
        /// SelectCustomer. PriceList sets the list and reprices every line. Any other list loads
        /// the chosen bill in Update mode, with series and number locked. A selected id of 0
        /// changes nothing. Back returns focus to the source box.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox Input = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    Int32 selectId = 0;
                    e.Handled = true;
                    if (DisplayGrid.GridContentName == "Customer")
                        SelectCustomer(Input, DisplayGrid.CurrentCell.Item as DataRowView);
                    else if (DisplayGrid.GridContentName == "PriceList")
                    {
                        selectId = WinCntrl.DataGridEnterKeyFlowHandler(Input, DisplayGrid);
                        ReCalculatePricelistRate();
                    }
                    else if (DisplayGrid.GridContentName != "")
                    {
                        selectId = WinCntrl.DataGridEnterKeyFlowHandler(Input, DisplayGrid);
                        if (selectId != 0)
                        {
                            ReFreshScreen();
                            cmdSave.Content = "Update";
                            cmbSeries.IsEnabled = false;
                            txtVno.IsEnabled = false;
                            LoadScreenData(Convert.ToInt32(selectId));
                            DisplayGrid.GridContentName = String.Empty;
                            Input.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                    }                    
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    Input.Focus();
                }
            }
            catch (Exception err)
            {
                Util.ErrLogger(err.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// When a bound HTextBox gets focus, its lookup list is loaded into DisplayGrid and
        /// filtered by its current text. Customers are limited to the selected route when
        /// route-wise billing is on. Focusing txtVno fetches the next number and, for automatic
        /// numbering, skips the box.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;
                    HTextBox Input = (HTextBox)sender;
                    Input.IsEmpty = false;
                    Input.SelectAll();
                    if (Input.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = Input.GridDataName;
                        if (Input.GridDataName == "Customer")
                        {
                            if(!HorizonMainClass.CompanyConfig.ROUTEWISEBILLING)
                                DispGridData = GetData.GetInv_Name_Id_List(Input.GridDataName, 0, 0, 0, 0);
                            else
                                DispGridData = GetData.GetInv_Name_Id_List(Input.GridDataName, 0, 0, 0, Convert.ToInt32(txtRoute.Tag));
                        }
                        else
                            DispGridData = GetData.GetInv_Name_Id_List(Input.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(Input, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        DispGridData.Clear();
                        if (Input.Name == "txtVno")
                        {
                            GetVoucherNo();
                            if (!IsManual)
                            {
                                txtVno.IsEnabled = false;
                                DtpEntryDate.Focus();
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Util.ErrLogger(err.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion
        #region /// Search DataGrid Stuffs  ///

        /// <summary>
        /// Same routing as KeyPressHandler, but for the search tab, with the filter column chosen
        /// by the search-mode radio buttons.
        /// </summary>
        private void SearChTexBoxKeyPressHandler(object sender, KeyEventArgs e)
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
                else if (sender is HTextBox)
                {
                    HTextBox Input = (HTextBox)sender;
                    if (Input.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(Input, SearchDataGrid, DispGridData, GetFilterStr(Input));
                    }
                }
            }
            catch (Exception err)
            {
                Util.ErrLogger(err.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Loads the bill search list for the date range in MM/dd/yyyy and the chosen grouping,
        /// then shows the item column or the godown column to match.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {

            try
            {
                String FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                String ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox Input = (HTextBox)sender;
                    Input.IsEmpty = false;
                    Input.SelectAll();
                    if (Input.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = Input.GridDataName;


                        DispGridData = GetData.GetSalesSearchList(FromDate, ToDate, WinCntrl.RadioButtonVal(optLedgerWise),
                            WinCntrl.RadioButtonVal(optGodownWise), WinCntrl.RadioButtonVal(optItemWise));

                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        if (WinCntrl.RadioButtonVal(optItemWise))
                        {
                            GridClmnGodown.Visibility = Visibility.Collapsed;
                            GridClmnItem.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            GridClmnGodown.Visibility = Visibility.Visible;
                            GridClmnItem.Visibility = Visibility.Collapsed;
                        }
                        WinCntrl.FilterDTableData(Input, SearchDataGrid, DispGridData, GetFilterStr(Input));
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception err)
            {
                Util.ErrLogger(err.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Widens the first search column to 200 and hides columns 1 to 4.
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
            catch (Exception err)
            {
                Util.ErrLogger(err.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

        }
        #endregion


        #region /// Core Functions  ///

        /// <summary>
        /// Returns the window to a blank new bill. Controls up to five levels under MainGrid and
        /// DispatchDet get their defaults, and all bill state and flags are cleared. Account heads
        /// and series list are reloaded. Carried-over header values are restored before the voucher
        /// number is fetched, because the restored series decides the number. Column read-only and
        /// visibility rules follow the user's special rights.
        /// </summary>
        public void ReFreshScreen()
        {
            
            try
            {
                
                var ChildList = new GetChildControlsList();
                foreach (object ChildObj in ChildList.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(ChildObj);
                }
                foreach (object ChildObj in ChildList.GetChildren(DispatchDet, 5))
                {
                    WinCntrl.ApplyDefaults(ChildObj);
                }
                cmbSeries.IsEnabled = true;
                txtVno.IsEnabled = true;
                PrnFlg = false;
                EmailFlg = false;
                ItemLookUp = false;
                
                SalesId = 0;
                
                // A new collection is bound so that no row objects from the previous bill remain
                // in the grid.
                SalesItems.Clear();
                SalesItems = new SalesItemsCollection();
                ItemsGrid.ItemsSource = SalesItems;
                AccTotals = GetData.ScreenAccountHeads("SALES");
                LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                TaxSummaryDisplayGrid.ItemsSource = new DataTable().DefaultView;
                AgnstSeries = String.Empty;
                AgnstVno = 0;
                AgnstFinYear = 0;
                ItemTotal = 0;
                TaxAbleAmt = 0;
                SalesAccountVal = 0;
                TaxTotal = 0;
                LineDiscountTotalAmt = 0;
                LineSchemeTotalAmt = 0;
                BillingAddId = 0;
                // Clearing and reloading AccTotals gives the new bill fresh default account heads.
                AccDetail.Clear();
                AccTotals.Clear();
                AccTotals = GetData.ScreenAccountHeads("SALES");
                LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                cmdSave.Content = "Save";
                cmbSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesSales", 0,0,0,0).DefaultView;
                // Restores the previous bill's series, dates and staff before numbering.
                LoadTempValues();
                GetVoucherNo();
                txtCustomer.Focus();
                
                IsEditingRow = false;
                _currentEditingRow = null;
                // Reloads the item list for the price list just restored.
                Dt = ItemList();
                ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;

                if(HorizonMainClass.CompanyConfig.DISPLAYDISCRIPTIONINSTOCKREPORTS)
                    Discription.Visibility = Visibility.Visible;

                // Cost and margin columns are hidden from users without the costing right.
                if (!HorizonMainClass.UserSplRights.DisplayCostingInSales)
                {
                    CostCol.Visibility = Visibility.Hidden;
                    SalesMarginCol.Visibility = Visibility.Hidden;
                    CurrentMarginCol.Visibility = Visibility.Hidden;
                }

                if (HorizonMainClass.UserSplRights.DisableRateEditingInSales)
                {
                    Rate.IsReadOnly = true;
                }
                else
                {
                    Rate.IsReadOnly = false;
                }

                if (HorizonMainClass.UserSplRights.DisableDiscountEditingInSales) 
                {
                    DiscPer.IsReadOnly = true;
                }
                else
                {
                    DiscPer.IsReadOnly = false;
                }

                if (HorizonMainClass.UserSplRights.DisableDiscountEditingInSales) 
                {
                    DiscAmt.IsReadOnly = true;
                }
                else
                {
                    DiscAmt.IsReadOnly = false;
                }

                if (HorizonMainClass.UserSplRights.DisableSchemeEditingInSales)
                {
                    SchPer.IsReadOnly = true;
                }
                else
                {
                    SchPer.IsReadOnly = false;
                }

                if (HorizonMainClass.UserSplRights.DisableSchemeEditingInSales)
                {
                    SchAmt.IsReadOnly = true;
                }
                else
                {
                    SchAmt.IsReadOnly = false;
                }

                FlOCustomerSummary.IsOpen = false;
                FlODispatchDet.IsOpen = false;
                FlOPendingOrders.IsOpen = false;
                FlOPrintSettings.IsOpen = false;
                FlOSalesHistory.IsOpen = false;
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Loads the customer's credit limits, balance, pending-bill counts, email and default
        /// series into LedgerInfo, and shows the address and TIN. Price list and series are applied
        /// only to a new bill, so editing a saved bill keeps its own.
        /// </summary>
        private void GetLedgerInfo(Int64 LedgerId)
        {
            DataSet LedgerData = new DataSet();
            LedgerData = GetData.GetLedgerIdInfoForSales(LedgerId);
            if (LedgerData.Tables.Count >= 1)
            {
                foreach (DataRow r in LedgerData.Tables[0].Rows)
                {
                    LedgerInfo.LedgerName = r["LedgerName"].ToString().Trim();
                    LedgerInfo.Address = r["Add1"].ToString().Trim();
                    LedgerInfo.Tin = r["TinNo"].ToString().Trim();
                    LedgerInfo.BillWiseCreditLimit = Convert.ToDouble(r["BillWiseCreditLimit"].ToString());
                    LedgerInfo.BillWiseCreditDays = Convert.ToInt32(r["BillWiseCreditDays"].ToString());
                    LedgerInfo.OverallCreditLimit = Convert.ToDouble(r["OverallCreditLimit"].ToString());
                    LedgerInfo.MaxNoOfPendingBills = Convert.ToInt32(r["MaxNoOfPendingBills"].ToString());
                    LedgerInfo.SeriesWiseBlocking = Convert.ToBoolean(r["SeriesWiseBlocking"].ToString());
                    LedgerInfo.BalAmt = Convert.ToDouble(r["BalAmt"].ToString());
                    LedgerInfo.PriceListId = Convert.ToInt32(r["PriceListId"].ToString());
                    LedgerInfo.PriceListName = r["PriceListName"].ToString();
                    LedgerInfo.CustomerEmail = r["EmailId"].ToString();
                    LedgerInfo.PendingBillCount = Convert.ToInt32(r["PendingBillCount"].ToString());
                    LedgerInfo.PendingBillDayCount = Convert.ToInt32(r["PendingBillDayCount"].ToString());
                    LedgerInfo.SalesBillSeries = r["SalesBillSeries"].ToString();
                    LedgerInfo.PurchaseBillSeries = r["PurchaseBillSeries"].ToString();
                }
            }
            if (cmdSave.Content.ToString() != "Update")
                txtPriceList.Text = LedgerInfo.PriceListName;
            if (cmdSave.Content.ToString() != "Update")
                txtPriceList.Tag = LedgerInfo.PriceListId.ToString();
            txtAddress.Text = LedgerInfo.Address;
            txtTin.Text = LedgerInfo.Tin;
            if (cmdSave.Content.ToString() != "Update" && LedgerInfo.SalesBillSeries != "")
                cmbSeries.SelectedValue = LedgerInfo.SalesBillSeries;
        }

        /// <summary>
        /// Returns false when the bill breaks any limit set on the customer. A limit of zero
        /// switches that check off, and a user with the override always passes. For example, with a
        /// balance of 8000, a bill of 2500 and an overall limit of 10000, 10500 ≥ 10000 fails. When
        /// the bill is being updated, its value is taken off first: 5500 + 2500 = 8000 passes.
        /// </summary>
        public Boolean ValidateCreditControl(Double BillValue)
        {
            Boolean Stat = true;
            if (!HorizonMainClass.UserSplRights.OverRideCreditCheckInSales)
            {
                LedgerInfo.BillAmt = BillValue;
                var BalAmt = LedgerInfo.BalAmt;
                var PendingBillCount = LedgerInfo.PendingBillCount;
                if (cmdSave.Content.ToString() == "Update")
                {
                    // Local copies are adjusted, so LedgerInfo keeps the loaded values.
                    BalAmt = BalAmt - BillValue;
                    PendingBillCount = PendingBillCount - 1;
                }
                if (LedgerInfo.BillWiseCreditLimit != 0 && BillValue > LedgerInfo.BillWiseCreditLimit)
                    return false;
                if (LedgerInfo.BillWiseCreditDays != 0 && LedgerInfo.PendingBillDayCount >= LedgerInfo.BillWiseCreditDays)
                    return false;
                if (LedgerInfo.OverallCreditLimit != 0 && BalAmt + BillValue >= LedgerInfo.OverallCreditLimit)
                    return false;
                if (LedgerInfo.MaxNoOfPendingBills != 0 && PendingBillCount >= LedgerInfo.MaxNoOfPendingBills)
                    return false;
            }
            return Stat;
        }

        /// <summary>
        /// Applies the customer chosen in DisplayGrid. Column 0 of the row is the name and column 1
        /// the id. It loads ledger info, then for credit bills checks the limits with a bill value
        /// of 0. A ledger summary dialog appears when the customer has more than one history row.
        /// On a credit bill, rejecting the summary or failing the limits clears the customer. On a
        /// cash bill the summary is informational only.
        /// </summary>
        private void SelectCustomer(HTextBox txt, DataRowView SelRow)
        {
                if (SelRow != null)
                {
                    String SelName = String.Empty;
                    String SelId = String.Empty;
                    SelName = SelRow.Row[0].ToString();
                    SelId = SelRow.Row[1].ToString();
                    txt.Text = SelName.Trim();
                    txt.Tag = SelId.Trim();
                   
                    // The customer named "Counter Sales" always ticks additional billing info, so
                    // the save asks for an address.
                    if(txt.Text.ToString().Trim()=="Counter Sales")
                    {
                        chkUseAddlInfo.IsChecked = true;
                    }
                    DisplayGrid.GridContentName = String.Empty;

                    GetLedgerInfo(Convert.ToInt32(SelId.Trim()));
                    
                    if (optCash.IsChecked == false)
                    {
                        if (ValidateCreditControl(0))
                        {
                            // Ledger 24 skips the summary and switches the bill to cash.
                            if (Convert.ToInt32(SelId) != 24)
                            {
                                if (TransactionHistory(Convert.ToInt32(SelId)).Rows.Count > 1)
                                {
                                    if (DlgLedgerSum.ShowHandlerDialog("Ledger Summary", TransactionHistory(Convert.ToInt32(SelId))))
                                    {
                                        if (ValidateCreditControl(0))
                                        {
                                            ItemsGrid.Focus();
                                        }
                                    }
                                    else
                                    {
                                        txt.Clear();
                                        txt.Focus();
                                    }
                                }
                                else
                                {
                                    ItemsGrid.Focus();
                                }
                            }
                            else
                            {
                                ItemsGrid.Focus();
                                optCash.IsChecked = true;
                            }
                        }
                        else
                        {
                                DlgCreditCntrl.ShowHandlerDialog("Credit Contol Violation", LedgerInfo, TransactionHistory(Convert.ToInt32(SelId)));
                                txt.Clear();
                                txt.Focus();
                        }
                    }
                    else
                    {
                        if (TransactionHistory(Convert.ToInt32(SelId)).Rows.Count > 1)
                        {
                            if (DlgLedgerSum.ShowHandlerDialog("Ledger Summary", TransactionHistory(Convert.ToInt32(SelId))))
                            {
                                ItemsGrid.Focus();
                            }
                            else
                            {
                                ItemsGrid.Focus();
                            }
                        }
                        else
                        {
                            ItemsGrid.Focus();
                        }
                    }
                }
                
        }

        /// <summary>
        /// Reprices every line from the selected price list at its own MRP. A line the list has
        /// no rate for keeps its own rate and discounts.
        /// </summary>
        private void ReCalculatePricelistRate()
        {
            Double BaseUnitRate = 0;
            Double DiscPercent = 0;
            Double DiscAmount = 0;
            if ( SalesItems.Count> 0)
            {
                foreach (SalesItemsViewModel CurRow in SalesItems)
                {
                    DataTable ChilDT = new DataTable();
                    // Looks up the list rate for this item at its own MRP.
                    ChilDT = GetData.GetItemMRPWiseListRate(Convert.ToInt32(txtPriceList.Tag), CurRow.ItemId ,CurRow.MRP);
                    BaseUnitRate = CurRow.BaseUnitRate;
                    DiscPercent = CurRow.LineDiscountPercent;
                    DiscAmount = CurRow.LineDiscountAmount;
                    // When several rows come back, the last one wins. With none, the line keeps
                    // its current rate and discounts.
                    foreach (DataRow r in ChilDT.Rows)
                    {
                        BaseUnitRate = Convert.ToDouble(r["SelRate"].ToString().Trim());
                        DiscPercent = Convert.ToDouble(r["DiscountPercent"].ToString().Trim());
                        DiscAmount = Convert.ToDouble(r["DiscountAmount"].ToString().Trim());
                    }
                    // The base-unit list rate is scaled to the input unit. For example, 10 per
                    // piece with 12 pieces per outer is 120 per OUTER, and with 4 outers per case
                    // is 480 per CASES.
                    if (CurRow.Unit == "OUTER")
                    {
                        CurRow.InputRate = BaseUnitRate * CurRow.NosPerOuter;
                    }
                    else if (CurRow.Unit == "CASES")
                    {
                        CurRow.InputRate = BaseUnitRate * (CurRow.NosPerOuter * CurRow.OuterPerCase);
                    }
                    else
                    {
                        CurRow.InputRate = BaseUnitRate;
                    }
                    CurRow.LineDiscountAmount = DiscAmount;
                    CurRow.LineDiscountPercent = DiscPercent;
                    if (CurRow.Unit == "OUTER")
                    {
                        // The list rate is already per base unit.
                        CurRow.BaseUnitRate = BaseUnitRate;
                    }
                    else if (CurRow.Unit == "CASES")
                    {
                        CurRow.BaseUnitRate = BaseUnitRate;
                    }
                    else
                    {
                        CurRow.BaseUnitRate = BaseUnitRate;
                    }

                    // Totals are recomputed after each line is repriced.
                    AccountTotalsCalc();
                }
            }
        }
        #endregion


        #region Other Events

        /// <summary>
        /// Enter on a search result stores the search dates in TempVal, so they survive the
        /// refresh, then loads the chosen bill for update. Back returns to the search box.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox Input = txtSearch;
                if (e.Key == Key.Return)
                {
                    FlOSalesHistory.IsOpen = false;
                    TempVal.SrchFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
                    TempVal.SrchToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            
                    LoadSalesBill(SearchDataGrid.CurrentCell.Item as DataRowView);
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    Input.Focus();
                }
            }
            catch (Exception err)
            {
                Util.ErrLogger(err.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Clears to a new bill and starts at the series.
        /// </summary>
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            cmbSeries.Focus();
        }
        /// <summary>
        /// Seeds every date with today and copies them into TempVal before ReFreshScreen, which
        /// reads TempVal back.
        /// </summary>
        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            DtpEntryDate.SelectedDate = DateTime.Now;
            DtpPoDate.SelectedDate = DateTime.Now;
            DtpSrchFrom.DisplayDate = DateTime.Now;
            DtpSrchFrom.SelectedDate = DateTime.Now;
            DtpSrchTo.DisplayDate = DateTime.Now;
            DtpSrchTo.SelectedDate = DateTime.Now;
            TempVal.EntryDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
            TempVal.SrchFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            TempVal.SrchToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            ReFreshScreen();
            cmbSeries.Focus();
        }


        /// <summary>
        /// Items with prices for the price list in txtPriceList.Tag, which must hold a number.
        /// </summary>
        private DataTable ItemList()
        {
            DataTable DTab = new DataTable();

            DTab = GetData.GetItemListWithPrice(Convert.ToInt32(txtPriceList.Tag));

            return DTab;
        }

        private DataTable SalesHistory()
        {
            DataTable DTab = new DataTable();

            DTab = GetData.SalesHistorySummary();

            return DTab;
        }

        private DataTable TransactionHistory(Int32 LedgerId)
        {
            DataTable DTab = new DataTable();

            DTab = GetData.TransactionHistory(LedgerId);

            return DTab;
        }

        private DataTable PendingOrders()
        {
            DataTable DTab = new DataTable();

            DTab = GetData.PendingSaleseOrder();

            return DTab;
        }
        /// <summary>
        /// Builds the call text for the GetItemTaxConfiguration procedure from customer, item, tax
        /// configuration and transaction type. The callers here pass "S".
        /// </summary>
        private DataTable GetTaxConf(Int32 LedgerId = 0, Int32 ItemID = 0, Int32 TaxConfId=1, String TransactionType="P")
        {
            DataTable DTab = new DataTable();
            DTab = GetData.PurchaseWindowTaxConf("GetItemTaxConfiguration " + LedgerId.ToString() + ", " + ItemID.ToString() + ", " + TaxConfId.ToString() + ",'" + TransactionType + "'");
            return DTab;
        }

        /// <summary>
        /// Tax rows saved with a bill, for one item at one serial number.
        /// </summary>
        private System.Data.DataTable GetItemTaxConf(Int32 PurchaseId = 0, Int32 ItemId=0, Int32 ItemSlno = 1)
        {
            DataTable DTab = new DataTable();
            DTab = GetData.PurchaseWindowTaxConf("GetSalesItemTaxConf " + PurchaseId.ToString() + ", " + ItemId.ToString() + ", " + ItemSlno.ToString() ?? "");
            return DTab;
        }

        /// <summary>
        /// Tax rows saved with a sales order, for one item at one serial number.
        /// </summary>
        private DataTable GetPoItemTaxConf(Int32 PurchaseId = 0, Int32 ItemId = 0, Int32 ItemSlno = 1)
        {
            DataTable DTab = new DataTable();
            DTab = GetData.PurchaseWindowTaxConf("GetSalesOrderItemTaxConf " + PurchaseId.ToString() + ", " + ItemId.ToString() + ", " + ItemSlno.ToString() ?? "");
            return DTab;
        }

        /// <summary>
        /// Builds a contains filter on the column for the chosen search mode, using the text passed
        /// through Util.Listname. It returns an empty string when no mode is checked.
        /// </summary>
        private String GetFilterStr(HTextBox Input)
        {
            String Str = "";
            if (optLedgerWise.IsChecked == true)
            {
                Str = "ListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            else if (optGodownWise.IsChecked == true)
            {
                Str = "GodownListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            else if (optItemWise.IsChecked == true)
            {
                Str = "ItemListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            else if (optVchNoWise.IsChecked == true)
            {
                Str = "VchNo like '%" + Util.Listname(Input.Text) + "%'";
            }
            else if (optRouteWise.IsChecked == true)
            {
                Str = "RouteName like '%" + Util.Listname(Input.Text) + "%'";
            }

            return Str;
        }

        /// <summary>
        /// Toggles the pending-orders flyout and reloads its list each time.
        /// </summary>
        private void cmdPendingOrder_Click_1(object sender, RoutedEventArgs e)
        {
            FlOPrintSettings.IsOpen = false;
            FlOPendingOrders.IsOpen = !FlOPendingOrders.IsOpen;
            POrdDisplayGrid.ItemsSource = PendingOrders().DefaultView;
        }

        /// <summary>
        /// Toggles the sales history flyout, closing the customer summary first.
        /// </summary>
        private void cmdTranSummary_Click_1(object sender, RoutedEventArgs e)
        {
            FlOCustomerSummary.IsOpen = false;
            FlOSalesHistory.IsOpen = !FlOSalesHistory.IsOpen;
            PurchaseHistoryDisplayGrid.ItemsSource = SalesHistory().DefaultView;
        }

        /// <summary>
        /// Toggles the customer summary for the customer in txtCustomer.Tag.
        /// </summary>
        private void cmdLedgerSummary_Click_1(object sender, RoutedEventArgs e)
        {
            FlOSalesHistory.IsOpen = false;
            FlOCustomerSummary.IsOpen = !FlOCustomerSummary.IsOpen;
            CustomerSummaryDisplayGrid.ItemsSource = TransactionHistory(Convert.ToInt32(txtCustomer.Tag)).DefaultView;
        }

        /// <summary>
        /// Enter in the account grid recalculates totals. On the last row it moves to narration
        /// instead of wrapping.
        /// </summary>
        private void LedgerDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            Int32 Pos = 0;
            Int32 ColIndex = 0;
            Int32 RowIndex = 0;

            if (LedgerDisplayGrid.SelectedCells.Count == 0) return;
            DataGridCell cell = Dg.GetCell(LedgerDisplayGrid.SelectedCells[0]);
            ColIndex = Dg.GetFocusCell(sender, e);

            RowIndex = Dg.GetRowIndex(cell);

            Pos = AccTotals.Rows.Count;

            if (e.Key == Key.Return)
            {
                AccountTotalsCalc();
                if (RowIndex == Pos - 1)
                {
                    e.Handled = true;
                    txtNarration.Focus();
                }
            }
        }

        /// <summary>
        /// Enter on a history row closes the flyout and loads that bill for update.
        /// </summary>
        private void PurchaseHistoryDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FlOSalesHistory.IsOpen = false;
                LoadSalesBill(PurchaseHistoryDisplayGrid.CurrentCell.Item as DataRowView);
            }
        }

        /// <summary>
        /// Enter on a pending order loads it as a new bill.
        /// </summary>
        private void POrdDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                LoadSalesOrder();
            }
        }

        /// <summary>
        /// A new series selection fetches the next number for a new bill, but not while updating.
        /// Either way focus moves to the date.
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
        /// Reads the next voucher number and the manual-numbering flag for the selected series and
        /// year. If several rows come back, the last one sets the values. Nothing happens without a
        /// selected series.
        /// </summary>
        private void GetVoucherNo()
        {
            if (cmbSeries.Text != string.Empty)
            {
                try
                {
                    if (cmbSeries.SelectedValue != null)
                    {
                        DataTable DT = new DataTable();
                        foreach (DataRow r in GetData.GetVoucherNo(cmbSeries.SelectedValue.ToString().Trim(), 1, Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd)).Rows)
                        {
                            Vno = Convert.ToInt32(r["Vno"].ToString());
                            IsManual = Convert.ToBoolean(r["IsManual"].ToString());
                            txtVno.Text = Vno.ToString();
                        }
                    }
                }
                catch (Exception err)
                {
                    Util.ErrLogger(err.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }

        /// <summary>
        /// Records the header values to carry into the next bill. The Tag values must be numeric or
        /// null.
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
            TempVal.Route = txtRoute.Text.Trim();
            TempVal.RouteId = Convert.ToInt32(txtRoute.Tag);
            TempVal.Godown = txtGodown.Text.Trim();
            TempVal.GodownId = Convert.ToInt32(txtGodown.Tag);
            TempVal.IsCash = WinCntrl.RadioButtonVal(optCash);
        }

        /// <summary>
        /// Restores the carried-over header. When nothing has been carried yet, it uses the
        /// defaults "DEF" for the series, 25 and 26 for salesman and delivery ids, and 1 for godown
        /// and route.
        /// </summary>
        private void LoadTempValues()
        {
            cmbSeries.Text = TempVal.Series == "" ? "DEF" : TempVal.Series;
            DtpEntryDate.SelectedDate = TempVal.EntryDate;
            DtpPoDate.SelectedDate = TempVal.EntryDate;
            DtpSrchFrom.SelectedDate = TempVal.SrchFromDate;
            DtpSrchTo.SelectedDate = TempVal.SrchToDate;
            txtSalesMan.Text = TempVal.SalesMan;
            txtSalesMan.Tag = TempVal.SalesManId == 0 ? 25 : TempVal.SalesManId;
            txtDelivery.Text = TempVal.DeliveryMan;
            txtDelivery.Tag = TempVal.DeliveryManId == 0 ? 26 : TempVal.DeliveryManId;
            txtGodown.Text = TempVal.Godown;
            txtGodown.Tag = TempVal.GodownId == 0 ? 1 : TempVal.GodownId;
            txtRoute.Text = TempVal.Route;
            txtRoute.Tag = TempVal.RouteId == 0 ? 1 : TempVal.RouteId;
            if (TempVal.IsCash)
            {
                optCash.IsChecked=true;
                optCredit.IsChecked = false;
            }
            else
            {
                optCash.IsChecked = false;
                optCredit.IsChecked = true;
            }
        }

        /// <summary>
        /// Looks for a scheme for a line that has none yet, using item, base-unit quantity, bill
        /// date in MM/dd/yyyy and line total. A scheme is applied only when exactly one row
        /// matches. Its discount always goes on the line. Free goods of the same item become the
        /// line's free quantity, and free goods of another item become a new line. Pass RowIndex
        /// from grid editing so the row lock is put back afterward.
        /// </summary>
        private void ApplyScheme(DateTime BillDate, SalesItemsViewModel CurRow,Int32 RowIndex=-1)
        {
            String DtAD = Convert.ToDateTime(BillDate).ToString("MM/dd/yyyy");
            DataTable SchemeDetails = new DataTable();
            if (CurRow.SchemeId == 0)
            {
                SchemeDetails = GetData.GetItemSchemeDet(CurRow.ItemId, CurRow.BaseUnitQty, DtAD, CurRow.ItemTotal);
                if (SchemeDetails.Rows.Count == 1)
                {
                    foreach (DataRow r in SchemeDetails.Rows)
                    {
                        simpleMessageNotification.AddNotification(new Notification
                        {
                            Title = "DORMEFEN",
                            ImageUrl = @"/HorizonERP 2013;component/Resources/notification-icon.png",
                            Message = "Scheme Applied : " + r["SchemeName"].ToString()
                        });
                        CurRow.SchemeId = Convert.ToInt32(r["SchemeId"].ToString());
                        CurRow.LineSchemeAmount = Convert.ToDouble(r["DiscAmt"].ToString());
                        CurRow.LineSchemePercent = Convert.ToDouble(r["DiscPer"].ToString());
                        
                        if (CurRow.ItemId == Convert.ToInt32(r["FreeProdId"].ToString()) && Convert.ToDouble(r["FreeQty"].ToString()) !=0)
                        {
                            CurRow.FQty = Convert.ToDouble(r["FreeQty"].ToString());
                            CurRow.CalculateValues();
                            AccountTotalsCalc();
                        }
                        else if (CurRow.ItemId != Convert.ToInt32(r["FreeProdId"].ToString()) && Convert.ToDouble(r["FreeQty"].ToString()) != 0)
                        {
                            CurRow.CalculateValues();
                            // The lock is dropped so that adding the free line to the collection
                            // is not blocked by the open row edit.
                            IsEditingRow = false;
                            AccountTotalsCalc();
                            NewFreeItem(Convert.ToInt32(r["FreeProdId"].ToString()), Convert.ToDouble(r["FreeQty"].ToString()), Convert.ToInt32(r["SchemeId"].ToString()));
                            if (RowIndex != -1)
                            {
                                IsEditingRow = true;
                            }
                        }
                        else
                        {
                            CurRow.CalculateValues();
                            AccountTotalsCalc();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends a line for a scheme's free product, with FreeQty as its free quantity and the
        /// scheme id. No sale quantity is set. The new object is added to the collection, not to
        /// the selected row.
        /// </summary>
        private void NewFreeItem(Int64 ItemId, Double FreeQty , int SchemeId)
        {
            DataTable Dt = new DataTable();
            Dt.Clear();
            DataTable ChilDT = new DataTable();
            ChilDT = GetData.GetMastDataForViewEdit("SalesItemAdd", ItemId, Convert.ToInt32(txtPriceList.Tag.ToString()), Convert.ToInt32(txtCustomer.Tag.ToString()), Convert.ToInt32(txtGodown.Tag.ToString()));
            ReCalculateSlno();

            foreach (DataRow r in ChilDT.Rows)
            {
                SalesItemsViewModel AddDat = new SalesItemsViewModel();
                AddDat.Slno = SalesItems.Count;
                AddDat.ItemName = (String)r["ItemName"];
                AddDat.ItemId = Convert.ToInt32(r["ItemId"].ToString());
                AddDat.ItemBaseUnitId = (Int32)r["UnitId"];
                AddDat.ItemBaseUnitName = (String)r["UnitName"];
                AddDat._InputUnitList.Add((string)r["UnitName"]);
                AddDat._InputUnitList.Add("OUTER");
                AddDat._InputUnitList.Add("CASES");
                AddDat.Unit = (String)r["LastSInputUnit"];
                AddDat.InputRate = Convert.ToDouble(r["SelRate"]);
                AddDat.MRP = Convert.ToDouble(r["Mrp"]);
                AddDat.ItemTaxConfId = (Int32)r["TaxConfId"];
                AddDat.SalesMargin = Convert.ToDouble(r["SalesMargin"]);
                AddDat.MarginOnMrp = Convert.ToDouble(r["MarginOnMrp"]);
                AddDat.OuterPerCase = (Int32)r["OuterPerCase"];
                AddDat.NosPerOuter = (Int32)r["NosPerOuter"];
                AddDat.MaintainBatch = (Boolean)r["MaintainBatch"];
                AddDat.MaintainPartNo = (Boolean)r["MaintainPartNo"];
                AddDat.MrpTax = (Boolean)r["MrpTax"];
                AddDat.MrpInclOfTax = (Boolean)r["MrpIncTax"];
                AddDat.TaxableInclusiveOfScheme = (Boolean)r["TaxableInclusiveOfScheme"];
                AddDat.TaxConf = GetTaxConf(Convert.ToInt32(txtCustomer.Tag.ToString()), AddDat.ItemId, AddDat.ItemTaxConfId, "S");
                AddDat.BaseUnitRate = Convert.ToDouble(r["DefaultSelRate"]);
                AddDat.LineDiscountAmount = Convert.ToDouble(r["DiscountAmt"]);
                AddDat.LineDiscountPercent = Convert.ToDouble(r["DiscountPer"]);
                AddDat.AllowDecimalQty = (Boolean)r["AllowDecimal"];
                AddDat.OrdSeries = string.Empty;
                AddDat.Stock = Convert.ToDouble(r["StockBalance"]);
                AddDat.Cost = Convert.ToDouble(r["Cost"]);
                AddDat.FQty = FreeQty;
                AddDat.SchemeId = SchemeId;
                
                SalesItems.Add(AddDat);
            }

        }


        /// <summary>
        /// Double-click loads the order, the same as Enter.
        /// </summary>
        private void POrdDisplayGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            LoadSalesOrder();
        }

        private void PurchaseHistoryDisplayGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            FlOSalesHistory.IsOpen = false;
            LoadSalesBill(PurchaseHistoryDisplayGrid.CurrentCell.Item as DataRowView);
        }

        /// <summary>
        /// Loads the bill, switches to the main tab and puts focus on Save.
        /// </summary>
        private void SearchDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            FlOSalesHistory.IsOpen = false;
            LoadSalesBill(SearchDataGrid.CurrentCell.Item as DataRowView);
            MainTabMenu.SelectedIndex = 0;
            cmdSave.Focus();
        }

        /// <summary>
        /// Loads the selected order into a cleared screen. The caption stays "Save", so the result
        /// is saved as a new bill with the order as its reference.
        /// </summary>
        private void LoadSalesOrder()
        {
            FlOPendingOrders.IsOpen = false;
            DataRowView SelRow = POrdDisplayGrid.CurrentCell.Item as DataRowView;
            if (SelRow != null)
            {
                Int32 Str = 0;
                AddData.Focus();
                Str = Convert.ToInt32(SelRow.Row["SalesOrderId"].ToString());
                ReFreshScreen();
                LoadScreenData(Str, true);
            }
        }

        /// <summary>
        /// Update mode is set before loading so GetLedgerInfo keeps the bill's own price list and
        /// series. Series and number are locked so that an update cannot renumber the bill.
        /// </summary>
        private void LoadSalesBill(DataRowView SelRow)
        {
            if (SelRow != null)
            {
                Int32 Str = 0;
                AddData.Focus();
                Str = Convert.ToInt32(SelRow.Row["SalesId"].ToString());
                ReFreshScreen();
                cmdSave.Content = "Update";
                LoadScreenData(Str);
                cmbSeries.IsEnabled = false;
                txtVno.IsEnabled = false;

            }
        }


        #endregion

        #region /// Print Settings  ///

        /// <summary>
        /// Opening the flyout loads the company settings into its checkboxes. Closing it writes
        /// them back.
        /// </summary>
        private void cmdPrintConfig_Click(object sender, RoutedEventArgs e)
        {
            FlOPendingOrders.IsOpen = false;
            if (!FlOPrintSettings.IsOpen)
            {
                cmbPrintSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesSales", 0, 0, 0, 0).DefaultView;
                LoadDefaultSettings();
                FlOPrintSettings.IsOpen = !FlOPrintSettings.IsOpen;
            }
            else
            {
                SaveDefaultSettings();
                FlOPrintSettings.IsOpen = !FlOPrintSettings.IsOpen;
            }
        }

        /// <summary>
        /// Prints each bill in the series whose number is in the range, both ends required and
        /// above zero. One copy uses the title chosen in the box. More copies are titled
        /// automatically: with 4 copies the titles are ORIGINAL, DUPLICATE, TRIPLICATE, TRIPLICATE,
        /// since later copies keep the last title. The PrintClass path does not receive a title.
        /// </summary>
        private void cmdMultiplePrint_Click(object sender, RoutedEventArgs e)
        {
            DataTable BillList = new DataTable();
            Int64 BillId = 0;
            Int32 Copies = 0;
            Int64 FromBillNo = txtFromBillNo.Text == "" ? 0 : Convert.ToInt32(txtFromBillNo.Text);
            Int64 ToBillNo = txtToBillNo.Text == "" ? 0 : Convert.ToInt32(txtToBillNo.Text);
            if (cmbPrintSeries.SelectedValue != null && FromBillNo > 0 && ToBillNo > 0)
            {
                BillList = GetData.GetBillIdListToPrint(cmbPrintSeries.SelectedValue.ToString(), FromBillNo, ToBillNo);
                if (BillList.Rows.Count > 0)
                {
                    foreach (DataRow r in BillList.Rows)
                    {
                        String PrintTitle = String.Empty;
                        Boolean AutoTitle = true;
                        Int32 CopyNo = 1;
                        Copies = txtNoOfCopies.Text == "" ? 1 : Convert.ToInt32(txtNoOfCopies.Text);
                        if (Copies == 1)
                        {
                            PrintTitle = cmbPrintTitle.Text.Trim();
                            AutoTitle = false;
                        }
                        // The SalesId column must be a 64-bit integer for this cast.
                        BillId = (Int64)r["SalesId"];
                        while (Copies >= 1)
                        {
                            if (AutoTitle)
                            {
                                if (CopyNo == 1)
                                    PrintTitle = "ORIGINAL";
                                else if (CopyNo == 2)
                                    PrintTitle = "DUPLICATE";
                                else if (CopyNo == 3)
                                    PrintTitle = "TRIPLICATE";
                            }
                            if (HorizonMainClass.CompanyConfig.WINDOWSPRINT)
                            {
                                var print = new WindowsPrint();
                                print.PrintSalesBill(BillId, PrintTitle, 0);
                                Copies--;
                            }
                            else
                            {
                                var prn = new PrintClass();
                                prn.PrintBill(BillId);
                                Copies--;
                            }
                            CopyNo++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the company billing and printing settings into the flyout checkboxes.
        /// </summary>
        private void LoadDefaultSettings()
        {
            chkHalfPagePrinting.IsChecked = HorizonMainClass.CompanyConfig.HALFPAGEPRINTING;
            chkWindowsPrint.IsChecked = HorizonMainClass.CompanyConfig.WINDOWSPRINT;
            chkRollPrint.IsChecked = HorizonMainClass.CompanyConfig.CONTINOUSPRINTINGDOSMODE;
            chkInputDiscountPer.IsChecked = HorizonMainClass.CompanyConfig.INPUTDISCPERINBILLING;
            chkInputSchemePer.IsChecked = HorizonMainClass.CompanyConfig.INPUTSCHEMEPERINBILLING;
            chkInputFreeQty.IsChecked = HorizonMainClass.CompanyConfig.INPUTFREEINBILLING;
            chkInputDiscAmt.IsChecked = HorizonMainClass.CompanyConfig.INPUTDISCAMTINBILLING;
            chkInputSchemeAmt.IsChecked = HorizonMainClass.CompanyConfig.INPUTSCHEMEAMTINBILLING;
            chkInputRplQty.IsChecked = HorizonMainClass.CompanyConfig.INPUTREPLACEMENTINBILLING;
            chkInputMrp.IsChecked = HorizonMainClass.CompanyConfig.INPUTMRPINBILLING;
            chkInputUnit.IsChecked = HorizonMainClass.CompanyConfig.INPUTUNITINBILLING;
        }

        /// <summary>
        /// Writes the checkboxes into HorizonMainClass.CompanyConfig. The grid navigation and
        /// printing code read these values on each key press and each print, so changes apply at
        /// once.
        /// </summary>
        private void SaveDefaultSettings()
        {
            HorizonMainClass.CompanyConfig.HALFPAGEPRINTING = chkHalfPagePrinting.IsChecked == true;
            HorizonMainClass.CompanyConfig.WINDOWSPRINT = chkWindowsPrint.IsChecked == true;
            HorizonMainClass.CompanyConfig.CONTINOUSPRINTINGDOSMODE = chkRollPrint.IsChecked == true;
            HorizonMainClass.CompanyConfig.INPUTDISCPERINBILLING = chkInputDiscountPer.IsChecked == true;
            HorizonMainClass.CompanyConfig.INPUTSCHEMEPERINBILLING = chkInputSchemePer.IsChecked == true;
            HorizonMainClass.CompanyConfig.INPUTFREEINBILLING = chkInputFreeQty.IsChecked == true;
            HorizonMainClass.CompanyConfig.INPUTDISCAMTINBILLING = chkInputDiscAmt.IsChecked == true;
            HorizonMainClass.CompanyConfig.INPUTSCHEMEAMTINBILLING = chkInputSchemeAmt.IsChecked == true;
            HorizonMainClass.CompanyConfig.INPUTREPLACEMENTINBILLING = chkInputRplQty.IsChecked == true;
            HorizonMainClass.CompanyConfig.INPUTMRPINBILLING = chkInputMrp.IsChecked == true;
            HorizonMainClass.CompanyConfig.INPUTUNITINBILLING = chkInputUnit.IsChecked == true;
        }

        #endregion

        /// <summary>
        /// Every toggle writes all settings.
        /// </summary>
        private void chkSettings_Click(object sender, RoutedEventArgs e)
        {
            SaveDefaultSettings();
        }

        private void chkSettings_Checked(object sender, RoutedEventArgs e)
        {
            SaveDefaultSettings();
        }

        private void chkSettings_Unchecked(object sender, RoutedEventArgs e)
        {
            SaveDefaultSettings();
        }


        /// <summary>
        /// Toggles the dispatch-details flyout after closing the others.
        /// </summary>
        private void cmdDispatchDet_Click(object sender, RoutedEventArgs e)
        {
            FlOPendingOrders.IsOpen = false;
            FlOPrintSettings.IsOpen = false;
            FlODispatchDet.IsOpen = !FlODispatchDet.IsOpen;
        }

        /// <summary>
        /// Each change to the cash-discount text is applied to every line, followed by one totals
        /// pass. Unparsable text counts as 0.00.
        /// </summary>
        private void txtAfterTaxCD_TextChanged(object sender, TextChangedEventArgs e)
        {
            Double Dbl;
            foreach (SalesItemsViewModel CurRow in SalesItems)
            {
                CurRow.CashDiscPercent = Convert.ToDouble(Double.TryParse(txtAfterTaxCD.Text.ToString(), System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InstalledUICulture, out Dbl) ? txtAfterTaxCD.Text : "0.00");
                CurRow.CalculateValues();
            }
            AccountTotalsCalc();
        }

        /// <summary>
        /// Asks whether to update a saved bill before printing or emailing. Affirmative saves and
        /// then outputs. Negative outputs the saved bill as it stands, using the id in
        /// cmbSeries.Tag. The auxiliary button does nothing. The method is async, so callers
        /// continue before the user answers.
        /// </summary>
        private async void ShowMessageDialog(object sender, RoutedEventArgs e)
        {
            
            MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            var mySettings = new MetroDialogSettings()
            {
                AffirmativeButtonText = "UPDATE and PRINT/EMAIL",
                NegativeButtonText = "PRINT/EMAIL",
                FirstAuxiliaryButtonText = "CANCEL",
                ColorScheme = MetroDialogColorScheme.Theme
            };
            
            var result =await DialogManager.ShowMessageAsync(this, "ALERT!", "DO YOU WANT TO UPDATE THE BILL BEFORE PRINTING ?", MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary, mySettings);
            switch (result)
            {
                case MessageDialogResult.Affirmative:
                    // Print is requested only when this is not an email request; cmdSave_Click
                    // then performs the output.
                    if (!(EmailFlg ))
                        PrnFlg = true;
                    cmdSave_Click(sender, e);
                    break;
                case MessageDialogResult.Negative:

                    SalesId = Convert.ToInt32(cmbSeries.Tag);
                    if (!(EmailFlg ))
                    {
                        if (HorizonMainClass.CompanyConfig.WINDOWSPRINT)
                        {
                            var print = new WindowsPrint();
                            print.PrintSalesBill(SalesId, "", 0);
                        }
                        else
                        {
                            var prn = new PrintClass();
                            prn.PrintBill(SalesId);
                        }
                    }
                    else
                    {
                        if (LedgerInfo.CustomerEmail != "")
                        {
                            var Email = new EmailSender();
                            Email.SendEmailForSalesBill(LedgerInfo.CustomerEmail, SalesId);
                        }
                        else
                        {
                            MessageBox.Show("Invalid Email Id");
                        }
                    }
                    PrnFlg = false;
                    EmailFlg = false;
                    break;
                case MessageDialogResult.FirstAuxiliary:
                    break;
            }
        }

        /// <summary>
        /// Asks the user to choose among the customer's pending delivery notes, adds their lines to
        /// the bill and recalculates totals.
        /// </summary>
        private void cmdDelNote_Click(object sender, RoutedEventArgs e)
        {
            DataTable DelNotes = new DataTable();
            if (txtCustomer.Tag == null)
            {
                MessageBox.Show("Please Select Customer");
                return;
            }
            DelNotes = GetData.GetLedgerwisePendingDNList(Convert.ToInt32(txtCustomer.Tag.ToString()));
            if (DelNotes.Rows.Count> 0)
            {
                List<Int64> GrnList = DlgPendingDN.ShowHandlerDialog("Pending Del Note's Summary", DelNotes);
                if (GrnList.Count > 0)
                {
                    LoadDNItemData(GrnList);
                    AccountTotalsCalc();
                }
                else
                    MessageBox.Show("No Rows Selected");
            }
            else
                MessageBox.Show("No pending Goods Receipt Notes");
        }

        /// <summary>
        /// Adds one line per pending delivery-note item, marks it as against that note with its id
        /// and number, then renumbers all lines.
        /// </summary>
        private void LoadDNItemData(List<Int64> GrnLst)
        {
            DataTable DT = new DataTable();
            DT = GetData.GetPendingDeliveryNoteItemList(GrnLst);
            foreach (DataRow r in DT.Rows)
            {
                Double DBL;
                SalesItemsViewModel AddDat = new SalesItemsViewModel();

                AddDat.Slno = (Int32)r["Slno"];
                AddDat.ItemName = r["ItemName"].ToString().Trim();
                AddDat.ItemId = (Int32)r["ItemId"];
                AddDat.ItemBaseUnitId = (Int32)r["ItemBaseUnitId"];
                AddDat.ItemBaseUnitName = r["ItemBaseUnitName"].ToString().Trim();
                AddDat._InputUnitList.Add(r["ItemBaseUnitName"].ToString().Trim());
                AddDat._InputUnitList.Add("OUTER");
                AddDat._InputUnitList.Add("CASES");
                AddDat.Unit = r["Unit"].ToString().Trim();
                AddDat.MRP = Convert.ToDouble(r["Mrp"]);
                AddDat.ItemTaxConfId = (Int32)r["ItemTaxConfId"];
                AddDat.SalesMargin = Convert.ToDouble(r["SalesMargin"]);
                AddDat.MarginOnMrp = Convert.ToDouble(r["MarginOnMrp"]);
                AddDat.OuterPerCase = (Int32)r["OuterPerCase"];
                AddDat.NosPerOuter = (Int32)r["NosPerOuter"];
                AddDat.MaintainBatch = (Boolean)r["MaintainBatch"];
                AddDat.MaintainPartNo = (Boolean)r["MaintainPartNo"];
                AddDat.MrpTax = (Boolean)r["MrpTax"];
                AddDat.MrpInclOfTax = (Boolean)r["MrpInclOfTax"];
                AddDat.Stock = Convert.ToDouble(r["Stock"]) + AddDat.BaseUnitQty + AddDat.FQty + AddDat.RplQty;
                ApplyScheme(Convert.ToDateTime(DtpEntryDate.SelectedDate), AddDat);
                AddDat.TaxableInclusiveOfScheme = (Boolean)r["TaxableInclusiveOfScheme"];
                AddDat.FQty = Convert.ToDouble(r["FreeQty"]);
                AddDat.RplQty = Convert.ToDouble(r["RplQty"]);
                AddDat.Qty = Convert.ToDouble(r["Qty"]);
                AddDat.InputRate = Convert.ToDouble(r["InputRate"]);
                AddDat.LineDiscountPercent = Convert.ToDouble(r["LineDiscountPercent"]);
                AddDat.LineDiscountAmount = Convert.ToDouble(r["LineDiscountAmount"]);
                AddDat.LineSchemePercent = Convert.ToDouble(r["LineSchemePercent"]);
                AddDat.LineSchemeAmount = Convert.ToDouble(r["LineSchemeAmount"]);
                AddDat.PriceListId = (Int32)r["PriceListId"];
                AddDat.SchemeId = (Int32)r["SchemeId"];
                AddDat.Cost = Convert.ToDouble(r["Cost"]);
                AddDat.CashDiscPercent = Convert.ToDouble(Double.TryParse(txtAfterTaxCD.Text.ToString(), System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InstalledUICulture, out DBL) ? txtAfterTaxCD.Text : "0.00");
                AddDat.Discription = r["Discription"].ToString().Trim();
                AddDat.TaxConf = GetTaxConf(Convert.ToInt32(txtCustomer.Tag.ToString()), AddDat.ItemId, AddDat.ItemTaxConfId, "S");
                // The delivery-note link is saved with the line, along with its note id and
                // number.
                AddDat.AgainstDelNote = true;
                AddDat.DelNoteId = (Int64)r["DeliveryNoteId"];
                AddDat.DelNoteVno = r["DNVno"].ToString().Trim();
                AddDat.CalculateValues();
                SalesItems.Add(AddDat);

            }
            ReCalculateSlno();
        }

        private void ComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            
        }

        #region DataGridComboBoxHandling

        /// <summary>
        /// Toggles the drop-down, focusing the combo when opening it.
        /// </summary>
        private void AutoDropDown(ComboBox Cmb)
        {
            if (Cmb.IsDropDownOpen)
            {
                Cmb.IsDropDownOpen = false;
            }
            else
            {
                Cmb.IsDropDownOpen = true;
                Cmb.Focus();
            }
        }

        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            GridColumnFastEdit(sender as DataGridCell, e);
        }

        private void DataGridCell_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            GridColumnFastEdit(sender as DataGridCell, e);
        }

        /// <summary>
        /// Single-click editing for grid cells. Checkbox cells select the cell or the whole row,
        /// depending on selection mode. Combo cells begin editing, let pending background work run
        /// so that the editing combo exists, and then open its drop-down. Read-only cells and cells
        /// already editing are left alone.
        /// </summary>
        private static void GridColumnFastEdit(DataGridCell cell, RoutedEventArgs e)
        {
            if (cell == null || cell.IsEditing || cell.IsReadOnly)
                return;
            
            // Find the parent grid control
            var grid = FindVisualParent<DataGrid>(cell);

            if (grid == null)
                return;

            // Focus this cell.

            if (!cell.IsFocused)
            {
                cell.Focus();
            }

            // Check the type of control being hosted

            if (cell.Content is CheckBox)
            {
                if (grid.SelectionUnit != DataGridSelectionUnit.FullRow)
                {
                    if (!cell.IsSelected)
                        cell.IsSelected = true;
                }
                else
                {
                    var row = FindVisualParent<DataGridRow>(cell);
                    if (row != null && !row.IsSelected)
                        row.IsSelected = true;
                }
            }
            else if (cell.Content is ComboBox)
            {

                ComboBox combo = cell.Content as ComboBox;
                if (combo != null)
                {
                    grid.BeginEdit(e);
                    // Runs the dispatcher down to Background priority so that layout for the new
                    // editing element finishes before the drop-down opens.
                    cell.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { return; }));
                    combo.IsDropDownOpen = true;
                }
            }
            else if (cell.Content is ContentPresenter)
            {
                if ((cell.Content as ContentPresenter).Content is ComboBox)
                {
                    MessageBox.Show("Hello");
                }
            }
        }

        private void GetChildControls(Visual p_vParent, int p_nLevel)
        {
            int nNumberOfChildren = VisualTreeHelper.GetChildrenCount(p_vParent);
            for (int i = 0; i <= nNumberOfChildren - 1; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(p_vParent, i);
                if (VisualTreeHelper.GetChildrenCount(v) > 0)
                {
                    GetChildControls(v, p_nLevel + 1);
                }
            }
        }

        /// <summary>
        /// Looks only at the direct visual children of StartNode. It returns the last child whose
        /// type is exactly ComboBox, or null when there is none.
        /// </summary>
        private ComboBox GetCombo(DependencyObject StartNode)
        {
            ComboBox Combo = null;
            int n = VisualTreeHelper.GetChildrenCount(StartNode);
            for (int i = 0; i < n; i++)
            {
                DependencyObject DO = VisualTreeHelper.GetChild(StartNode, i);
                if (DO.GetType().Equals(typeof(ComboBox)))
                {
                    Combo = (ComboBox)DO;
                }
            }
            return Combo;
        }

        /// <summary>
        /// Walks up the visual tree starting with the element itself, returning the first T or null
        /// at the root.
        /// </summary>
        private static T FindVisualParent<T>(UIElement element) where T : UIElement
        {
            UIElement parent = element;
            while (parent != null)
            {
                T correctlyTyped = parent as T;
                if (correctlyTyped != null)
                    return correctlyTyped;
                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }
            return null;
        }

        #endregion

        /// <summary>
        /// When the grid loses focus, totals are recomputed and the focused column is handled.
        /// Leaving quantity applies a scheme when the base-unit quantity is non-zero. Leaving MRP
        /// reprices the line for that MRP. Leaving the last enabled input column validates stock
        /// and cost, the same as Enter does.
        /// </summary>
        private void ItemsGrid_LostFocus(object sender, RoutedEventArgs e)
        {

            int Columns = 0;
            Int32 RowIndex = 0;
            AccountTotalsCalc();
            e.Handled = true;
            if (ItemsGrid.SelectedItem != null)
            {
                if (ItemsGrid.SelectedItem.ToString() != "{NewItemPlaceholder}")
                {
                    SalesItemsViewModel AddDat = (SalesItemsViewModel)ItemsGrid.SelectedItem;
                    DataGridCell cell = Dg.GetCell(ItemsGrid.SelectedCells[0]);
                    Columns = Dg.GetFocusColIndex(sender, e);
                    RowIndex = Dg.GetRowIndex(cell);
                    if (Columns == 4) //Qty
                    {
                        if (AddDat.BaseUnitQty != 0)
                        {
                            // The row index is passed so that ApplyScheme restores the row lock
                            // after adding a free line.
                            ApplyScheme(Convert.ToDateTime(DtpEntryDate.SelectedDate), AddDat, RowIndex);
                        }
                    }
                    else if (Columns == 2) //MRP
                    {
                        e.Handled = true;
                        Double Rate = 0;
                        // Reads rate and cost for the item at its MRP, price list, unit and
                        // customer.
                        DataRow r = GetData.GetMrpWiseSelRate(AddDat.ItemId, AddDat.MRP, Convert.ToInt32(txtPriceList.Tag.ToString()), AddDat.Unit, Convert.ToInt32(txtCustomer.Tag.ToString()));
                        if (HorizonMainClass.CompanyConfig.COMPUTETAXABLERATEFROMMRP)
                        {
                            Rate = AddDat.InputRate;
                        }
                        else
                        {
                            Rate = Convert.ToDouble(r["DisplayRate"].ToString());
                        }
                        AddDat.Cost = Convert.ToDouble(r["Cost"].ToString());
                        AddDat.InputRate = Rate;
                        // The base-unit rate is the input rate divided by units per input unit.
                        // For example, 120 per OUTER with 12 per outer is 10, and 480 per CASES
                        // with 12 × 4 is also 10.
                        if (AddDat.Unit == "OUTER")
                        {
                            AddDat.BaseUnitRate = Rate / AddDat.NosPerOuter;
                        }
                        else if (AddDat.Unit == "CASES")
                        {
                            AddDat.BaseUnitRate = Rate / (AddDat.NosPerOuter * AddDat.OuterPerCase);
                        }
                        else
                        {
                            AddDat.BaseUnitRate = Rate;
                        }
                        AccountTotalsCalc();
                    }
                    else if (Columns >=5 && Columns <=11) //Move next till Reached Replacement / Save
                    {

                        // Same next-column search as the Enter handler.
                        Int32 LoopTill = 0; Boolean val = true;
                        if (Columns < 6 && HorizonMainClass.CompanyConfig.INPUTDISCPERINBILLING)
                        {
                            LoopTill = 6;
                            val = false;
                        }
                        else if (Columns < 7 && HorizonMainClass.CompanyConfig.INPUTDISCAMTINBILLING)
                        {
                            LoopTill = 7;
                            val = false;
                        }
                        else if (Columns < 8 && HorizonMainClass.CompanyConfig.INPUTSCHEMEPERINBILLING)
                        {
                            LoopTill = 8;
                            val = false;
                        }
                        else if (Columns < 9 && HorizonMainClass.CompanyConfig.INPUTSCHEMEAMTINBILLING)
                        {
                            LoopTill = 9;
                            val = false;
                        }
                        else if (Columns < 10 && HorizonMainClass.CompanyConfig.INPUTFREEINBILLING)
                        {
                            LoopTill = 10;
                            val = false;
                        }
                        else if (Columns < 11 && HorizonMainClass.CompanyConfig.INPUTREPLACEMENTINBILLING)
                        {
                            LoopTill = 11;
                            val = false;
                        }
                        if (val)
                        {
                            if (AddDat.ItemId != 0)
                            {
                                if (AddDat.Qty + AddDat.FQty + AddDat.RplQty > 0)
                                {
                                    if (ValidateStock(AddDat) && ValidateCost(AddDat))
                                    {
                                        AddDat.CalculateValues();
                                        AddDat.StockException = false;
                                        AddDat.CostException = false;
                                        AccountTotalsCalc();
                                    }
                                    else
                                    {
                                        e.Handled = true;
                                        AccountTotalsCalc();
                                    }

                                }
                                else
                                {
                                    e.Handled = true;
                                }
                            }
                            else
                            {
                                e.Handled = true;
                            }
                        }
                        else
                        {
                            e.Handled = true;
                            AddDat.CalculateValues();
                            AccountTotalsCalc();
                            
                        }
                        
                    } 
                }
            }
        }

        /// <summary>
        /// Leaving the account grid recalculates totals so typed charges count.
        /// </summary>
        private void LedgerDisplayGrid_LostFocus(object sender, RoutedEventArgs e)
        {
            AccountTotalsCalc();
        }

        /// <summary>
        /// Emails the customer's ledger statement when both the company and the customer have an
        /// email address.
        /// </summary>
        private void cmdEmailLedgerStatement_Click(object sender, RoutedEventArgs e)
        {
            if (HorizonMainClass.CompanyInfo.Email != "")
            {
                if (LedgerInfo.CustomerEmail != "")
                {
                    var Email = new EmailSender();
                    Email.SendEmailForLedgerStatement(LedgerInfo.CustomerEmail, LedgerInfo.LedgerName, Convert.ToInt32(txtCustomer.Tag.ToString()));
                }
                else
                {
                    MessageBox.Show("Update Customer Email Id");
                }
            }
            else
            {
                MessageBox.Show("Update Email Id");
            }
        }

        /// <summary>
        /// Sets the email flag, then either saves a new bill or asks about updating a saved one.
        /// The output happens in that path.
        /// </summary>
        private void cmdCMDEmail_Click(object sender, RoutedEventArgs e)
        {
            if (HorizonMainClass.CompanyInfo.Email != "")
            {
                EmailFlg = true;
                if (cmdSave.Content.ToString() == "Save")
                {
                    cmdSave_Click(sender, e);
                }
                else
                {
                    ShowMessageDialog(sender, e);
                }
            }
            else
            {
                MessageBox.Show("Update Email Id");
            }
        }

        /// <summary>
        /// Exports the customer's ledger statement from the books' start date to today. The query
        /// takes MM/dd/yyyy dates and the header shows dd/MM/yyyy. The data goes through an ADODB
        /// Recordset into Book1.xls under the application path.
        /// </summary>
        private void cmdExportLedgerStatement_Click(object sender, RoutedEventArgs e)
        {
            var val = new ExcelHelper();

            String Dat1 = Convert.ToDateTime(HorizonMainClass.CompanyInfo.BooksFromDate).ToString("MM/dd/yyyy");
            String Dat2 = Convert.ToDateTime(DateTime.Now).ToString("MM/dd/yyyy");

            DataTable DispGrid = new DataTable();
            String Filter = string.Empty;
            String Subject = "Ledger Statement For : " + LedgerInfo.LedgerName;
            Filter = "From : " + Convert.ToDateTime(HorizonMainClass.CompanyInfo.BooksFromDate).ToString("dd/MM/yyyy") + " To : " + Convert.ToDateTime(DateTime.Now).ToString("dd/MM/yyyy");
            DispGrid = GetData.GetRptLedgerStatement(Dat1, Dat2, Convert.ToInt32(txtCustomer.Tag.ToString()));
            Recordset Rs = Util.ConvertToRecordset(DispGrid);
            val.RecordSetToExcel(Rs, HorizonMainClass.SftInfo.AppPath, "Book1.xls", Subject, Filter, true, true);
            
        }
    }
}
