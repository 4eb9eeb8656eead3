/*
 * Runs a touch-screen retail billing window. Items are entered by barcode or by name lookup into
 * an observable collection bound to ItemsGrid, and each row carries its own table of tax
 * components. AccountTotalsCalc folds those tables and the editable charges grid (AccTotals) into
 * the grand total, round-off and balance shown on screen. Saving copies screen state into a
 * SaveSales object and passes it, with item, item-tax and account tables built from the same
 * collection, to SaveData; SMS and printing may follow before ReFreshScreen resets everything.
 * Shared flags such as IsEditingRow, ItemLookUp and RefreshWindowFlg tie the grid editing events,
 * the lookup popup and window activation together, so the order in which they are set matters.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Interactivity;
using System.Windows.Markup;
using System.Globalization;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Windows.Resources;
using System.Media;

namespace LanvoLor
{/// <summary>
    /// Interaction logic for frmSalesRetailTouchScr.xaml
    /// </summary>
    public partial class frmSalesRetailTouchScr : HWindow
    {
        /// <summary>
        /// Routed commands bound from the window markup. The text parameter of the hot-key command
        /// selects the action in cmdHotKeysHandlerExecuted, and the constructor gives the save and
        /// print commands their Alt+S and Alt+P gestures.
        /// </summary>
        public static RoutedCommand cmdHotKeysHandler = new RoutedCommand();
        public static RoutedCommand cmdSaveSales = new RoutedCommand();
        public static RoutedCommand cmdPrintSales = new RoutedCommand();

        /// <summary>
        /// Cached item list behind the lookup popup ItemsChildDisplayGrid. It is reloaded through
        /// ItemList() when its unfiltered view is empty, when F5 turns lookup on, and when column-1
        /// editing begins with lookup already on.
        /// </summary>
        DataTable Dt = new DataTable();
        /// <summary>
        /// Rows of the editable charges grid LedgerDisplayGrid, loaded from the SALES screen
        /// account heads or from a loaded bill's saved account lines. AccountTotalsCalc fills
        /// surcharge amounts into it and adds the FinalAmount of rows with a nonzero LedgerId to
        /// the bill total. RedeemPoints writes into its reward row.
        /// </summary>
        DataTable AccTotals = new DataTable();
        /// <summary>
        /// Master list shown in DisplayGrid or SearchDataGrid for whichever text box has focus. The
        /// focus handlers replace it and the key handlers filter it.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Header rows of the bill last loaded by LoadScreenData; it is cleared and refetched on
        /// each load.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();
        DataGridHelper Dg = new DataGridHelper();
        WindowControlFlow WinCntrl = new WindowControlFlow();
        SaveSales SaveSales = new SaveSales();
        /// <summary>
        /// Remembered series, entry date, godown and price list. It is read from the defaults file
        /// in the constructor, filled by SaveTempValues on each save, applied by LoadTempValues on
        /// each reset, and written back when the window closes.
        /// </summary>
        BillingScrTempValues TempVal = new BillingScrTempValues();
        /// <summary>
        /// Item rows of the current bill. ItemsGrid is bound to this collection, and ReFreshScreen
        /// replaces it with a new instance and rebinds the grid.
        /// </summary>
        SalesRetailItemsCollection SalesItems = new SalesRetailItemsCollection();
        LedgerInfoSalesVoucher LedgerInfo = new LedgerInfoSalesVoucher();
        /// <summary>
        /// Account lines passed to SaveData.SaveSales. AccountTotalsCalc rebuilds it as the
        /// displayed tax and ledger summary followed by the AccTotals rows.
        /// </summary>
        DataTable AccDetail = new DataTable();
        /// <summary>
        /// Series of the sales order this bill is raised against. AgnstVno and AgnstFinYear below
        /// complete that link; all three are set by loads, zeroed by ReFreshScreen and saved
        /// unchanged.
        /// </summary>
        string AgnstSeries = string.Empty;
        /// <summary>
        /// Vno holds the number from GetVoucherNo. SalesId holds the id returned by the save, and
        /// the SMS and print steps use that id.
        /// </summary>
        int Vno = 1, SalesId;
        string DataString = string.Empty, DataId = string.Empty, FormType = string.Empty, LstName = string.Empty;
        System.Windows.Controls.DataGridRow _currentEditingRow;
        /// <summary>
        /// Gap between the rounded and unrounded grand total from the last AccountTotalsCalc, saved
        /// with the bill.
        /// </summary>
        double RoundOff;
        /// <summary>
        /// Set by the print button before it runs the save path. It is cleared after printing, and
        /// when the user lacks rights.
        /// </summary>
        bool PrnFlg;
        /// <summary>
        /// True while text typed in the item-name column is treated as a name search in the lookup
        /// popup instead of as a barcode.
        /// </summary>
        bool ItemLookUp;
        /// <summary>
        /// Toggled by F12 in the item column. When on, the last five digits of a scanned code are
        /// read as a quantity in thousandths.
        /// </summary>
        bool ScanCodeWithQty;
        int AgnstVno, AgnstFinYear;
        /// <summary>
        /// Number of rows left in the lookup popup's view after the last filter. A Down key in the
        /// item column enters the popup only when this is above zero.
        /// </summary>
        int i;
        /// <summary>
        /// Grid used by the WinCntrl flow handlers for master lists picked from bound text boxes.
        /// It is created in code and handed to those helpers on each key and focus event.
        /// </summary>
        HDataGrid DisplayGrid = new HDataGrid();
        /// <summary>
        /// Numbering mode returned with the voucher number. When false, focusing txtVno disables it
        /// and moves focus to the entry date.
        /// </summary>
        bool IsManual;
        string UserAccessLevel = "";

        /// <summary>
        /// Customer ledger id used for the save, for the pending-order lookup and for the tax
        /// configuration of order lines. It starts at 24, ReFreshScreen puts it back to 24, and the
        /// customer combo, the privilege card lookup and loaded bills change it.
        /// </summary>
        int PrivCustId = 24;
        string PrivCustName = string.Empty;
        /// <summary>
        /// Points balance and per-point value of the privilege card customer. RedeemPoints
        /// multiplies the requested points by PrivPointVal.
        /// </summary>
        double PrivPointBal, PrivPointVal;
            
        /// <summary>
        /// Locks item-name editing to one grid row. While it is true, BeginningEdit cancels
        /// column-1 edits on any other row and RowEditEnding refuses to commit. Code that must
        /// commit a row, for example before opening a dialog, sets it false first.
        /// </summary>
        bool IsEditingRow = false;
        /// <summary>
        /// Lets the first Activated event reset or load the screen. It is cleared after that event
        /// and by the create and alter shortcuts.
        /// </summary>
        bool RefreshWindowFlg = true;
        /// <summary>
        /// Column index of the last key press in ItemsGrid, recorded by KeyPressItemDetDataGrid.
        /// </summary>
        int ItemGridCurCol = 0;

        /// <summary>
        /// Bill totals computed by AccountTotalsCalc and copied into SaveSales, each rounded to two
        /// places.
        /// </summary>
        double ItemTotal = 0, TaxAbleAmt = 0, SalesAccountVal = 0, TaxTotal = 0, LineDiscountTotalAmt = 0,
        LineSchemeTotalAmt = 0, DiscAftTaxAmt = 0;
        /// <summary>
        /// Reward points used on this bill, set by RedeemPoints, saved with the bill and reset to 0
        /// by ReFreshScreen.
        /// </summary>
        double PointsDebited;
        /// <summary>
        /// Set by Activated when TransactionId is 0. cmdSave_Click then closes the window after its
        /// reset.
        /// </summary>
        bool CloseWindowFlg = false;

        /// <summary>
        /// Offsets in device-independent units that place the notification popup relative to the
        /// work area.
        /// </summary>
        const double MsgtopOffset = 550;
        const double MsgleftOffset = 360;
        private readonly SimpleMessageNotification simpleMessageNotification = new SimpleMessageNotification();

        #region Constructor, Destructor and Other Functions
        public frmSalesRetailTouchScr(CurrentUser UserInfo)
        {
            // The user must be stored globally before UserRgtd runs, because the rights lookup
            // reads IsTech and UserId from HorizonMainClass.UserInfo.
            HorizonMainClass.UserInfo = UserInfo;
            UserAccessLevel = UserRgtd("frmSalesRetail");
            InitializeComponent();
            // The MRP, quick order, order list, customer and batch dialogs are parented to
            // MainGrid. These named controls exist only after InitializeComponent.
            DlgMrpSelect.SetParent(MainGrid);
            DlgSalesOrdQuickWIndow.SetParent(MainGrid);
            DlgOrderList.SetParent(MainGrid);
            DlgCreateCustomer.SetParent(MainGrid);
            DlgBatchSelect.SetParent(MainGrid);
            ItemsGrid.ItemsSource = SalesItems;
            // The charges grid starts with the SALES account heads. ReFreshScreen reloads the same
            // list for each new bill.
            AccTotals = GetData.ScreenAccountHeads("SALES");
            LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
            this.Title = this.Title.ToString() + " - Current Firm :" + HorizonMainClass.CompanyInfo.CompanyName + " // Current User :" + HorizonMainClass.UserInfo.UserName;
            string FilePath;
            // Defaults file path: application path, then the Listname form of the company name,
            // then "-AppDefaults.tmf". The closing handlers write to the same path.
            FilePath = HorizonMainClass.SftInfo.AppPath + Util.Listname(HorizonMainClass.CompanyInfo.CompanyName) + "-AppDefaults.tmf";
            // TempVal now holds the last saved series, date, godown and price list, which
            // LoadTempValues applies on every ReFreshScreen.
            TempVal = Util.ReadJSONObjectFromFile<BillingScrTempValues>(FilePath);

            // The notification popup sits MsgtopOffset below the top of the work area and
            // MsgleftOffset in from its right edge.
            simpleMessageNotification.Top = SystemParameters.WorkArea.Top + MsgtopOffset;
            simpleMessageNotification.Left = SystemParameters.WorkArea.Left + SystemParameters.WorkArea.Width - MsgleftOffset;

            // Alt+S and Alt+P reach the same paths as the Save and Print buttons through
            // cmdSaveSalesExecuted and cmdPrintSalesExecuted.
            cmdSaveSales.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Alt));
            cmdPrintSales.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Alt));
        }
        /// <summary>
        /// Both shortcuts open quick creation or alteration of the master bound to the source text
        /// box. RefreshWindowFlg is set false first, so when this window is activated again the
        /// bill in progress is not reset.
        /// </summary>
        private void txtHotKeysHandlerExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            switch (e.Parameter.ToString())
            {
                case "Create":
                    RefreshWindowFlg = false;
                    ProcessTxtBoxShortcut(sender, e.Parameter.ToString());
                    break;

                case "Alter":
                    RefreshWindowFlg = false;
                    ProcessTxtBoxShortcut(sender, e.Parameter.ToString());
                    break;

                default:
                    break;
            }
        }
        /// <summary>
        /// Only an HTextBox bound to a data grid and not marked as primary data qualifies. Its Tag
        /// is read as the record id, so Tag text that is not numeric makes Convert.ToInt32 throw.
        /// </summary>
        private void ProcessTxtBoxShortcut(object sender, string CmdName)
        {
            int TransId;
            WindowLoader WinLod = new WindowLoader();
            if (sender is HTextBox)
            {
                HTextBox sourtxt = ((HTextBox)sender);
                if (sourtxt.BoundToDataGrid && !sourtxt.IsPrimaryData)
                {
                    TransId = Convert.ToInt32(sourtxt.Tag);
                    WinLod.QuickCreationAlteration(sourtxt.GridDataName, TransId, CmdName, this);
                }
            }
        }
        /// <summary>
        /// TransactionId 0 or -1 opens a blank bill once. With 0, the window closes after the first
        /// save. A positive id opens that bill for update once, on the first activation.
        /// </summary>
        private void HWindow_Activated(object sender, EventArgs e)
        {
            if (TransactionId == 0 || TransactionId == -1)
            {
                if (RefreshWindowFlg)
                {
                    ReFreshScreen();
                    cmbSeries.Focus();
                    RefreshWindowFlg = false;
                }
                if (TransactionId == 0)
                {
                    CloseWindowFlg = true;
                }
            }
            else if (TransactionId > 0 && RefreshWindowFlg)
            {
                ReFreshScreen();
                LoadScreenData(TransactionId);
                cmdSave.Content = "Update";
                RefreshWindowFlg = false;
                AddData.Focus();
            }
        }
        /// <summary>
        /// Maps the text parameter of the hot-key command to an action. Screen names go through
        /// ShowWindow, which reuses an open window of that class; the other names act on this bill;
        /// unknown names do nothing.
        /// </summary>
        private void cmdHotKeysHandlerExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            switch (e.Parameter.ToString())
            {
                case "Sales":
                    ShowWindow("frmSales");
                    break;

                case "Purchase":
                    ShowWindow("frmPurchase");
                    break;

                case "Receipts":
                    ShowWindow("frmReciept");
                    break;

                case "Credit Note":
                    ShowWindow("frmCreditNote");
                    break;

                case "Payment":
                    ShowWindow("frmPayment");
                    break;

                case "Customer":
                    ShowWindow("frmCustomer");
                    break;

                case "Items":
                    ShowWindow("frmItem");
                    break;

                case "Suppliers":
                    ShowWindow("frmSupplier");
                    break;

                case "Outstanding Reports":
                    ShowWindow("frmOutstandingRpt");
                    break;

                case "Stock Flow":
                    ShowWindow("frmStockRpt");
                    break;


                case "OrderList":
                    cmdCustPendingOrd_Click(sender, e);
                    break;

                case "QuickOrder":
                    cmdSalesOrdQuickWindow_Click(sender, e);
                    break;

                case "Save":
                    cmdSave_Click(sender, e);
                    break;

                case "Clear":
                    cmdClear_Click(sender, e);
                    break;

                case "Find":
                    SearchData.Focus();
                    break;

                case "New":
                    AddData.Focus();
                    break;

                case "CNTRLESC":
                    this.Close();
                    break;

                default:
                    break;
            }
        }
        private void ShowWindow(string className)
        {
            // Looks for an open window whose ToString text, after its last '.', equals className.
            // A match is restored to normal, owned by the main window and activated; otherwise
            // LoadScreen builds a new window. Errors from LoadScreen are logged, and any other
            // error is shown in a message box.
            bool TypFound = false;
            HWindow tmpWin = new HWindow();
            try
            {
                //Check Already Window is Open or Not
                foreach (Window win in System.Windows.Application.Current.Windows)
                {
                    string[] PWinName = win.ToString().Split('.');
                    if (PWinName[PWinName.Length - 1] == className)
                    {
                        TypFound = true;
                        tmpWin = (HWindow)win;
                        break;
                    }
                }


                //Load Window If Not Exist
                if (TypFound == false)
                {
                    try
                    {
                        LoadScreen(className);
                    }
                    catch (Exception ex)
                    {
                        Util.ErrLogger(ex.Message.ToString(), className, true);
                    }
                }

                //Set to Normal if Window is already Exist
                if (TypFound == true)
                {
                    // This second pass only finds the match again. tmpWin already holds the window
                    // found in the first loop, and it is that window that gets restored and
                    // activated.
                    foreach (Window win in System.Windows.Application.Current.Windows)
                    {
                        string[] PWinName = win.ToString().Split('.');
                        if (PWinName[PWinName.Length - 1] == className)
                        {
                            tmpWin.WindowState = WindowState.Normal;
                            tmpWin.Owner = System.Windows.Application.Current.MainWindow;
                            tmpWin.Activate();
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error Occured While Showing Window.\n" + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        private void LoadScreen(string ScreenName)
        {
            // Rights are checked before any window is built. When UserRgtd returns the literal
            // "INSUFFICIENT RIGHTS", that text is shown as the message and nothing opens.
            string UserAccess = string.Empty;
            UserAccess = UserRgtd(ScreenName);
            if (UserAccess != "INSUFFICIENT RIGHTS")
            {
                System.Windows.Window mynewWindow = new System.Windows.Window();
                switch (ScreenName)
                {
                    //Report
                    case "frmOutstandingRpt":
                        {
                            mynewWindow = new frmOutstandingRpt(UserAccess);
                            mynewWindow.Owner = System.Windows.Application.Current.MainWindow;
                            break;
                        }

                    case "frmStockRpt":
                        {
                            mynewWindow = new frmStockRpt(UserAccess);
                            mynewWindow.Owner = System.Windows.Application.Current.MainWindow;
                            break;
                        }

                    case "frmLedgerStatementRpt":
                        {
                            mynewWindow = new frmLedgerStatementRpt(UserAccess);
                            mynewWindow.Owner = System.Windows.Application.Current.MainWindow;
                            break;
                        }

                    case "frmPayment":
                        {
                            mynewWindow = new frmPayment(UserAccess);
                            mynewWindow.Owner = System.Windows.Application.Current.MainWindow;
                            break;
                        }

                    case "frmReciept":
                        {
                            mynewWindow = new frmReciept(UserAccess);
                            mynewWindow.Owner = System.Windows.Application.Current.MainWindow;
                            break;
                        }

                    case "frmCreditNote":
                        {
                            mynewWindow = new frmCreditNote(UserAccess);
                            mynewWindow.Owner = System.Windows.Application.Current.MainWindow;
                            break;
                        }

                    case "frmSales":
                        {
                            mynewWindow = new frmSales(UserAccess);
                            mynewWindow.Owner = System.Windows.Application.Current.MainWindow;
                            break;
                        }

                    case "frmPurchase":
                        {
                            mynewWindow = new frmPurchase(UserAccess);
                            mynewWindow.Owner = System.Windows.Application.Current.MainWindow;
                            break;
                        }

                    case "frmItem":
                        // The item, supplier and customer screens each have a variant chosen when
                        // AppConf.Country is exactly "UAE".
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            mynewWindow = new frmItemUAE(UserAccess);
                            mynewWindow.Owner = System.Windows.Application.Current.MainWindow;
                        }
                        else
                        {
                            mynewWindow = new frmItem(UserAccess);
                            mynewWindow.Owner = System.Windows.Application.Current.MainWindow;
                        }
                        break;

                    case "frmSupplier":
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            mynewWindow = new frmSupplierUAE(UserAccess);
                            mynewWindow.Owner = System.Windows.Application.Current.MainWindow;
                        }
                        else
                        {
                            mynewWindow = new frmSupplier(UserAccess);
                            mynewWindow.Owner = System.Windows.Application.Current.MainWindow;
                        }
                        break;

                    case "frmCustomer":
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            mynewWindow = new frmCustomerUAE(UserAccess);
                            mynewWindow.Owner = System.Windows.Application.Current.MainWindow;
                        }
                        else
                        {
                            mynewWindow = new frmCustomer(UserAccess);
                            mynewWindow.Owner = System.Windows.Application.Current.MainWindow;
                        }
                        break;

                    case "frmLoadingSheet":
                        {
                            mynewWindow = new frmLoadingSheet(UserAccess);
                            mynewWindow.Owner = System.Windows.Application.Current.MainWindow;
                            break;
                        }
                }
                // When the child window closes, its Owner is set back to null; then the window is
                // shown modeless.
                mynewWindow.Closing += (sender1, args) => { Window thisWindow = sender1 as Window; if (thisWindow != null) thisWindow.Owner = null; };
                mynewWindow.Show();
            }
            else
            {
                MessageBox.Show(UserAccess);
            }
        }
        /// <summary>
        /// Technical users get "FULLRIGHTS" without a lookup; everyone else gets the right string
        /// stored for this screen and user id. cmdSave_Click later passes this string to
        /// Util.ValidateRights along with the button caption.
        /// </summary>
        private string UserRgtd(string ScreenName)
        {
            string UserAccess = "";
            if (!HorizonMainClass.UserInfo.IsTech)
            {
                UserAccess = GetData.GetUserRight(ScreenName, HorizonMainClass.UserInfo.UserId);
            }
            else
            {
                UserAccess = "FULLRIGHTS";
            }
            return UserAccess;
        }
        #endregion Constructor, Destructor and Other Functions

        #region Main Forms Controls
        private void cmdSaveSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Keyboard command and Save button share one path, so the same guards and rights
            // checks apply.
            cmdSave_Click(sender, e);
        }
        private void cmdPrintSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            cmdPrint_Click_1(sender, e);
        }
        /// <summary>
        /// Loads a saved bill when IsSalesOrder is false, or copies a sales order into a new bill
        /// when it is true. Item rows are appended to SalesItems, not replaced, so callers that
        /// want only this bill's rows reset the screen first, as Activated and the search-grid
        /// Enter path do. Any error is logged and the load stops where it failed.
        /// </summary>
        private void LoadScreenData(int Id, bool IsSalesOrder = false)
        {
            try
            {
                MastDataViewEdit.Clear();
                if (!IsSalesOrder)
                {
                    // The header comes from the SalesMaster view with the fixed arguments 1, 24
                    // and 1. One row is expected, but each returned row would load children and
                    // charges again.
                    MastDataViewEdit = GetData.GetMastDataForViewEdit("SalesMaster", Id, 1, 24, 1);
                    cmdSave.Content = "Update";
                    foreach (DataRow MastData in MastDataViewEdit.Rows)
                    {
                        // The bill id is kept in cmbSeries.Tag. cmdSave_Click reads it back as
                        // SalesId, which is how an update reaches this bill.
                        cmbSeries.Tag = Convert.ToInt32(MastData["SalesId"].ToString());
                        cmbSeries.SelectedValue = MastData["Series"].ToString().Trim();
                        cmbCustomer.SelectedValue = MastData["LedgerId"].ToString().Trim();
                        cmbPriceList.SelectedValue = MastData["PriceListId"].ToString().Trim();
                        cmbGodown.SelectedValue = MastData["GodownId"].ToString().Trim();
                        // The saved customer becomes the current customer, so the update saves
                        // with the same ledger.
                        PrivCustId = Convert.ToInt32(MastData["LedgerId"].ToString());
                        txtVno.Text = MastData["Vno"].ToString().Trim();
                        txtReceivedAmt.Text = MastData["CashRecived"].ToString().Trim();
                        DtpEntryDate.SelectedDate = Convert.ToDateTime(MastData["BillDate"].ToString());
                        AgnstSeries = MastData["AgnstSeries"].ToString().Trim();
                        AgnstVno = Convert.ToInt32(MastData["AgnstVno"].ToString().Trim());
                        AgnstFinYear = Convert.ToInt32(MastData["AgnstFinYear"].ToString().Trim());
                        txtCardHolderName.Text = MastData["CreditCardHolderName"].ToString().Trim();
                        txtCardNumber.Text = MastData["CreditCardNumber"].ToString().Trim();
                        txtPCardNumber.Text = MastData["PrivilageCardCode"].ToString().Trim();
                        // Shown balance is the stored balance minus the points this bill credited;
                        // e.g. 120 stored and 20 credited shows 100.
                        txtRewardsBalance.Text = (Convert.ToDouble(MastData["PrivilagePointsBalance"].ToString()) - Convert.ToDouble(MastData["PointsCredited"].ToString())).ToString();
                        txtRewardsToRedeem.Text = MastData["PointsDebited"].ToString().Trim();
                        lblCustname.Content = MastData["LedgerName"].ToString().Trim();
                        LoadScreenChildData(Id);

                        // The charges grid is replaced by the bill's saved account lines before
                        // totals are recomputed, so saved extra charges and their amounts
                        // reappear.
                        AccTotals = GetData.GetMastDataForViewEdit("SalesAccChild", Id, 1, 24, 1);
                        LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                        AccountTotalsCalc();
                    }
                }
                else
                {
                    foreach (DataRow MastData in GetData.GetMastDataForViewEdit("SalesOrderMaster", Id, 1, 24, 1).Rows)
                    {
                        // An order becomes a new bill. The order's SalesBillSeries is used when it
                        // is set, otherwise its own Series. The order's series, number and year
                        // become the Against link, and GetVoucherNo gives the bill a fresh number.
                        cmbSeries.Text = MastData["SalesBillSeries"].ToString().Trim() != "" ? MastData["SalesBillSeries"].ToString().Trim() : MastData["Series"].ToString().Trim();
                        cmbCustomer.SelectedValue = MastData["LedgerId"].ToString().Trim();
                        cmbPriceList.SelectedValue = MastData["PriceListId"].ToString().Trim();
                        PrivCustId = Convert.ToInt32(MastData["LedgerId"].ToString());
                        AgnstSeries = MastData["Series"].ToString().Trim();
                        AgnstVno = Convert.ToInt32(MastData["Vno"].ToString().Trim());
                        AgnstFinYear = Convert.ToInt32(MastData["FinYear"].ToString().Trim());
                        GetVoucherNo();
                        LoadScreenChildData(Id, true);

                        // Charges come from the order's account lines, so amounts entered on the
                        // order carry into the bill.
                        AccTotals = GetData.GetMastDataForViewEdit("SalesOrderAccChild", Id, 1, 24, 1);
                        LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                        AccountTotalsCalc();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);

            }
        }
        /// <summary>
        /// Builds one view-model row per stored item line. Order link, batch and quantity fields
        /// come from bill columns or order columns depending on IsSalesOrder. Each row gets the tax
        /// configuration stored for that bill or order line, keyed by Id, ItemId and Slno;
        /// CalculateValues then fills its totals before the row is added.
        /// </summary>
        private void LoadScreenChildData(int Id, bool IsSalesOrder = false)
        {
            try
            {
                DataTable ChildDataView = new DataTable();
                ChildDataView.Clear();
                if (!IsSalesOrder)
                {
                    ChildDataView = GetData.GetMastDataForViewEdit("SalesItemChild", Id, 1, 24, 1);
                }
                else
                {
                    ChildDataView = GetData.GetMastDataForViewEdit("SalesOrderItemChild", Id, 1, 24, 1);
                }
                foreach (DataRow ChildData in ChildDataView.Rows)
                {
                    SalesRetailItemsViewModel NewItem = new SalesRetailItemsViewModel();

                    NewItem.Slno = (int)ChildData["Slno"];
                    NewItem.ItemName = ChildData["ItemName"].ToString().Trim();
                    NewItem.ItemId = (int)ChildData["ItemId"];
                    NewItem.ItemBaseUnitId = (int)ChildData["ItemBaseUnitId"];
                    NewItem.ItemBaseUnitName = ChildData["ItemBaseUnitName"].ToString().Trim();
                    // Unit choices for a row are the base unit name followed by OUTER and CASES.
                    // The rate code matches on OUTER, CASE and CASES when converting to a
                    // base-unit rate.
                    NewItem._InputUnitList.Add(ChildData["ItemBaseUnitName"].ToString().Trim());
                    NewItem._InputUnitList.Add("OUTER");
                    NewItem._InputUnitList.Add("CASES");
                    NewItem.Unit = ChildData["Unit"].ToString().Trim();
                    NewItem.MRP = Convert.ToDouble(ChildData["Mrp"]);
                    NewItem.ItemTaxConfId = (int)ChildData["ItemTaxConfId"];
                    NewItem.SalesMargin = Convert.ToDouble(ChildData["SalesMargin"]);
                    NewItem.MarginOnMrp = Convert.ToDouble(ChildData["MarginOnMrp"]);
                    NewItem.OuterPerCase = (int)ChildData["OuterPerCase"];
                    NewItem.NosPerOuter = (int)ChildData["NosPerOuter"];
                    NewItem.MaintainBatch = (bool)ChildData["MaintainBatch"];
                    NewItem.MaintainPartNo = (bool)ChildData["MaintainPartNo"];
                    NewItem.MrpTax = (bool)ChildData["MrpTax"];
                    NewItem.MrpInclOfTax = (bool)ChildData["MrpInclOfTax"];
                    if (!IsSalesOrder)
                    {
                        // A saved bill keeps its own order reference and batch details, so an
                        // update sends them back unchanged.
                        NewItem.OrdSeries = ChildData["OrdSeries"].ToString().Trim();
                        NewItem.OrdVno = (int)ChildData["OrdVno"];
                        NewItem.OrdFinYear = (int)ChildData["OrdFinYear"];
                        NewItem.OrderMrp = Convert.ToDouble(ChildData["OrderMrp"]);
                        NewItem.OrderRate = Convert.ToDouble(ChildData["OrderRate"]);
                        NewItem.OrderQty = Convert.ToDouble(ChildData["OrderQty"]);
                        NewItem.BatchNumber = ChildData["BatchName"].ToString().Trim();
                        NewItem.ManufacturingDate = ChildData["ManufacturingDate"].ToString().Trim();
                        NewItem.ExpiryDate = ChildData["ExpiryDate"].ToString().Trim();
                        NewItem.BatchId = (int)ChildData["BatchId"];
                    }
                    else
                    {
                        // For an order, its own series, number, year, MRP, rate and quantity fill
                        // the order-reference fields, recording what was ordered against each
                        // line.
                        NewItem.OrdSeries = ChildData["Series"].ToString().Trim();
                        NewItem.OrdVno = (int)ChildData["Vno"];
                        NewItem.OrdFinYear = (int)ChildData["FinYear"];
                        NewItem.OrderMrp = Convert.ToDouble(ChildData["Mrp"]);
                        NewItem.OrderRate = Convert.ToDouble(ChildData["InputRate"]);
                        NewItem.OrderQty = Convert.ToDouble(ChildData["Qty"]);
                    }
                    NewItem.TaxableInclusiveOfScheme = (bool)ChildData["TaxableInclusiveOfScheme"];
                    NewItem.FQty = Convert.ToDouble(ChildData["FreeQty"]);
                    NewItem.RplQty = Convert.ToDouble(ChildData["RplQty"]);
                    NewItem.Qty = Convert.ToDouble(ChildData["Qty"]);
                    NewItem.InputRate = Convert.ToDouble(ChildData["InputRate"]);
                    NewItem.LineDiscountPercent = Convert.ToDouble(ChildData["LineDiscountPercent"]);
                    NewItem.LineDiscountAmount = Convert.ToDouble(ChildData["LineDiscountAmount"]);
                    NewItem.LineSchemePercent = Convert.ToDouble(ChildData["LineSchemePercent"]);
                    NewItem.LineSchemeAmount = Convert.ToDouble(ChildData["LineSchemeAmount"]);
                    NewItem.PriceListId = (int)ChildData["PriceListId"];
                    NewItem.SchemeId = (int)ChildData["SchemeId"];
                    NewItem.Cost = Convert.ToDouble(ChildData["Cost"]);
                    NewItem.SalesOrderItemUID = (int)ChildData["SalesOrderItemUID"];
                    if (!IsSalesOrder)
                    {
                        // Saved bill lines read the tax components stored with the bill, so
                        // reloading does not recompute tax from current settings.
                        NewItem.TaxConf = GetItemTaxConf(Id, NewItem.ItemId, NewItem.Slno);
                    }
                    else
                    {
                        NewItem.TaxConf = GetPoItemTaxConf(Id, NewItem.ItemId, NewItem.Slno);
                    }
                    NewItem.CalculateValues();
                    SalesItems.Add(NewItem);
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);

            }

        }
        private void cmdPrint_Click_1(object sender, RoutedEventArgs e)
        {
            // Printing rides on the save: PrnFlg tells cmdSave_Click to print the bill id that the
            // save returns.
            PrnFlg = true;
            cmdSave_Click(sender, e);
        }
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            // Three guards run before saving: a grand total that is not negative, a nonzero sum of
            // Qty, FQty and RplQty over item rows, and a batch for every batch-tracked row. The
            // grand total text is parsed outside the try block, so text that is not a number
            // throws out of this handler.
            if (Convert.ToDouble(txtGrandTotal.Text.Trim()) < 0)
            {
                System.Windows.MessageBox.Show("Grand Total Less Than Zero");
                return;
            }

            if (getQtyTot() == 0)
            {
                System.Windows.MessageBox.Show("No Items to Save");
                return;
            }
            if (!ValidateBatches())
            {
                System.Windows.MessageBox.Show("Batch Allocation Not found");
                return;
            }
            string Mode = "";
            // The button caption decides the mode: "Save" gives SAVE and any other caption gives
            // UPDATE. The caption is also the right name checked below.
            Mode = cmdSave.Content.ToString();
            // Line numbers are made consecutive and totals recomputed before the header is built,
            // so the saved figures match the rows being sent.
            ReCalculateSlno();
            AccountTotalsCalc();
            try
            {

                if (cmbSeries.SelectedValue != null)
                {
                    // SalesId is the id stored in cmbSeries.Tag by a load; it is 0 after a reset,
                    // and the save uses that id.
                    SalesId = Convert.ToInt32(cmbSeries.Tag);
                    SaveSales.SalesId = Convert.ToInt32(cmbSeries.Tag);
                    SaveSales.Series = cmbSeries.SelectedValue.ToString().Trim();
                    SaveSales.Vno = Convert.ToInt32(txtVno.Text.Trim());
                    SaveSales.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                    SaveSales.BillDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
                    SaveSales.LedgerId = PrivCustId;
                    // Salesman, deliveryman, billing address, transport mode and distance are
                    // fixed values. Price list and godown fall back to 1 when nothing is selected.
                    SaveSales.SalesmanId = 25;
                    SaveSales.DeliverymanId = 26;
                    SaveSales.PriceListId = cmbPriceList.SelectedValue == null ? 1 : Convert.ToInt32(cmbPriceList.SelectedValue);
                    SaveSales.UseAdditionalInfoOnBill = false;
                    SaveSales.BillingAddressId = 1;
                    SaveSales.GodownId = cmbGodown.SelectedValue == null ? 1 : Convert.ToInt32(cmbGodown.SelectedValue);
                    SaveSales.ItemTotal = ItemTotal;
                    SaveSales.TaxAbleAmt = TaxAbleAmt;
                    SaveSales.SalesAccountVal = SalesAccountVal;
                    SaveSales.TaxTotal = TaxTotal;
                    SaveSales.LineDiscountTotalAmt = LineDiscountTotalAmt;
                    SaveSales.LineSchemeTotalAmt = LineSchemeTotalAmt;
                    SaveSales.DiscAftTaxAmt = 0;
                    SaveSales.GrandTotal = Convert.ToDouble(txtGrandTotal.Text.Trim());
                    // Received cash is taken from the text only when it parses with a decimal
                    // point allowed under the installed UI culture; otherwise 0.00 is saved. E.g.
                    // "150.50" saves 150.5, while "abc", a minus sign or a thousands separator
                    // saves 0.
                    SaveSales.CashRecived = Convert.ToDouble(double.TryParse(txtReceivedAmt.Text.ToString(), NumberStyles.AllowDecimalPoint, CultureInfo.InstalledUICulture, out _) ? txtReceivedAmt.Text : "0.00");
                    SaveSales.BalancePaid = Convert.ToDouble(txtBalancePayable.Text.Trim());
                    SaveSales.PointsDebited = PointsDebited;
                    SaveSales.RoundOff = RoundOff;
                    SaveSales.IsVatOnMrp = false;
                    SaveSales.Narration = string.Empty;
                    SaveSales.AutoRoundOff = true;
                    SaveSales.IsCash = true;
                    SaveSales.AgnstSeries = AgnstSeries;
                    SaveSales.AgnstVno = AgnstVno;
                    SaveSales.AgnstFinYear = AgnstFinYear;
                    SaveSales.CreditCardHolderName = txtCardHolderName.Text.Trim();
                    SaveSales.CreditCardNumber = txtCardNumber.Text.Trim();
                    // The privilege card code is saved as a long when the text parses as an
                    // integer, otherwise as 0. ReFreshScreen leaves "0.00" in this box, which
                    // fails the integer check and so saves 0.
                    SaveSales.PrivilageCardCode = Convert.ToInt64(double.TryParse(txtPCardNumber.Text.ToString(), NumberStyles.Integer, CultureInfo.InstalledUICulture, out _) ? txtPCardNumber.Text : "0");
                    SaveSales.PurchaseOrderNumber = string.Empty;
                    SaveSales.PurchaseOrderDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
                    SaveSales.DispatchThrough = string.Empty;
                    SaveSales.VehicleNumber = string.Empty;
                    SaveSales.DriverName = string.Empty;
                    SaveSales.DeliveryNoteNumber = string.Empty;
                    SaveSales.GatePassNumber = string.Empty;
                    SaveSales.BillCashDiscPer = 0;
                    SaveSales.TransportMode = 1;
                    SaveSales.TransportDistance = 1;
                    SaveSales.TransporterName = "";
                    SaveSales.TransportedId = "";
                    SaveSales.TransportDocNumber = "";
                    SaveSales.TransportDocDate = DateTime.Now;
                    SaveSales.EwayBillNo = "";
                    // TempVal takes the current series, date, godown and price list, so the next
                    // reset and the defaults file start from them.
                    SaveTempValues();
                    if (Mode == "Save")
                    {
                        SaveSales.SaveMode = "SAVE";
                    }
                    else
                    {
                        SaveSales.SaveMode = "UPDATE";
                    }
                    // Rights are checked against the caption text, so saving and updating need
                    // separate rights. Without them nothing is saved and the print flag is
                    // cleared.
                    if (Util.ValidateRights(UserAccessLevel, Mode.ToString()))
                    {
                        // The save receives the header, the item and item-tax tables rebuilt from
                        // SalesItems, and AccDetail from the last AccountTotalsCalc. It returns
                        // the bill id used for SMS and printing.
                        SalesId = Save.SaveSales(SaveSales, GetItemDet(), GetItemTaxDet(), AccDetail);
                        // SMS goes out only for new bills, not for updates.
                        if (SaveSales.SaveMode == "SAVE")
                            SendSMS(SalesId);
                    }
                    else
                    {
                        MessageBox.Show("Insufficient Rights");
                        PrnFlg = false;
                        return;
                    }
                    if (PrnFlg)
                    {
                        // Nothing prints when the returned id is 0. Company configuration chooses
                        // between the Windows print path and PrintClass.
                        if (SalesId != 0)
                        {
                            if (HorizonMainClass.CompanyConfig.WINDOWSPRINT == true)
                            {
                                WindowsPrint WinPrint = new WindowsPrint();
                                WinPrint.PrintSalesBill(SalesId, "", 0);
                            }
                            else
                            {
                                PrintClass Pobj = new PrintClass();
                                Pobj.PrintBill(SalesId);
                            }
                        }
                        PrnFlg = false;
                    }
                    // The screen is reset after every save. A window opened with TransactionId 0
                    // then closes.
                    ReFreshScreen();
                    if (CloseWindowFlg)
                    {
                        this.Close();
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show("Please Select Series");
                    cmbSeries.Focus();
                }
            }
            catch (Exception ex)
            {
                // Exceptions whose message starts with "##" are shown to the user as they are; all
                // others go to the error log.
                if (ex.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(ex.Message.ToString());
                }
                else
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }
        /// <summary>
        /// Sends the bill SMS only when AppConf.DisplayLogo reads TRUE in any letter case and the
        /// company setting for bill and receipt SMS is on. Each #Placeholder# in the SMSConf
        /// template is replaced with bill data. The message goes only to a 10-character phone
        /// number, and a notification reports either the send or the missing number.
        /// </summary>
        private void SendSMS(int SalesId)
        {
            if (HorizonMainClass.AppConf.DisplayLogo.ToUpper() == "TRUE")
            {
                if (HorizonMainClass.CompanyConfig.SENDSMSFORBILLSANDRECEIPTS)
                {
                    SalesBillSMSData SmsData = GetData.GetSMSInfoSales(SalesId);
                    if (SmsData.PartyPhoneNo.Length == 10)
                    {
                        string GenerateSMS;

                        // Replacements run in sequence on the growing text, so a value that itself
                        // contains a later placeholder would also be replaced.
                        GenerateSMS = HorizonMainClass.SMSConf.TransactionSalesSMSContent.Replace("#BillType#", SmsData.BillType);
                        GenerateSMS = GenerateSMS.Replace("#Amount#", SmsData.Amount);
                        GenerateSMS = GenerateSMS.Replace("#BillNumber#", SmsData.BillNumber);
                        GenerateSMS = GenerateSMS.Replace("#BillDate#", SmsData.BillDate);
                        GenerateSMS = GenerateSMS.Replace("#OutStanding#", SmsData.OutStanding);
                        GenerateSMS = GenerateSMS.Replace("#PartyPhoneNo#", SmsData.PartyPhoneNo);
                        GenerateSMS = GenerateSMS.Replace("#PartyName#", SmsData.PartyName);
                        GenerateSMS = GenerateSMS.Replace("#FirmName#", HorizonMainClass.CompanyInfo.FirmName);
                        VRInfoSMSSender Sndr = new VRInfoSMSSender();
                        Sndr.SendSingleSms(SmsData.PartyPhoneNo, GenerateSMS);
                        simpleMessageNotification.AddNotification(new Notification { Title = "HORIZON ERP", ImageUrl = @"/HorizonERP 2013;component/Resources/notification-icon.png", Message = "SMS Sent to:" + SmsData.PartyPhoneNo });
                    }
                    else
                    {
                        simpleMessageNotification.AddNotification(new Notification { Title = "HORIZON ERP", ImageUrl = @"/HorizonERP 2013;component/Resources/notification-icon.png", Message = "Update Phone Number to send SMS" });
                    }
                }
            }
        }
        /// <summary>
        /// Recomputes every bill total from SalesItems and AccTotals and writes the grand total,
        /// taxable total and balance to the screen. It merges all rows' tax tables, keeps the
        /// displayed components, groups them by ledger id, component name, IsLedger and account
        /// head, and sums ComputedAmount per group. When no group has a positive amount or is a
        /// ledger line, the text boxes and AccDetail keep their earlier values.
        /// </summary>
        private void AccountTotalsCalc()
        {
            DataTable Tbl = new DataTable();

            // Row totals are summed and rounded to two places. TaxAbleAmt set here is later
            // replaced by the display-based sum when any group is displayed.
            ItemTotal = Math.Round(SalesItems.Sum(Pi => Pi.ItemTotal), 2);
            TaxAbleAmt = Math.Round(SalesItems.Sum(Pi => Pi.Taxable), 2);
            double SchemeAmount = 0.00, GrandTotal = 0.00, BalToBePaid = 0.00, BillTotal = 0.00;

            TaxTotal = Math.Round(SalesItems.Sum(Pi => Pi.TaxTot), 2);
            LineDiscountTotalAmt = Math.Round(SalesItems.Sum(Pi => Pi.LineDiscountAmountTot), 2);
            LineSchemeTotalAmt = Math.Round(SalesItems.Sum(Pi => Pi.LineSchemeAmountTot), 2);

            DataTable AccDistinct = new DataTable();
            DataTable TaxConfDistinct = new DataTable();

            SalesRetailItemsViewModel VModel = new SalesRetailItemsViewModel();
            // Cloning an empty row's TaxConf gives the column layout without data, so Merge can
            // gather every row's components into one table.
            TaxConfDistinct = VModel.TaxConf.Clone();
            foreach (SalesRetailItemsViewModel Vm in SalesItems)
            {
                TaxConfDistinct.Merge(Vm.TaxConf);
            }

            // Only components flagged IsDisplayed reach the summary; components with the same four
            // keys across different items add into one line.
            var data =
               from b in TaxConfDistinct.AsEnumerable().Where(
                   b => b.Field<bool>("IsDisplayed").Equals(true))
               group b by new
               {
                   LedgerId = b.Field<int>("LedgerId"),
                   LedgerName = b.Field<string>("TaxComponentName"),
                   IsLedger = b.Field<bool>("IsLedger"),
                   AccountHeadId = b.Field<int>("AccountHeadId")

               }
                   into g
               let GroupRow = new { g, list = g.ToList() }
               select new
               {
                   LedgerId = GroupRow.g.Key.LedgerId,
                   LedgerName = GroupRow.g.Key.LedgerName,
                   IsLedger = GroupRow.g.Key.IsLedger,
                   ValueConverter = Convert.ToDecimal(1),
                   Amount = GroupRow.list.Sum(x => x.Field<decimal>("ComputedAmount")),
                   FinalAmount = Convert.ToDecimal(0),
                   AccountHeadId = GroupRow.g.Key.AccountHeadId
               };

            Tbl = new DataTable();
            Tbl = Util.ToDataTable(data.ToList());

            // The first group named LINESCHEMEAMOUNT gets ValueConverter -1, so its FinalAmount
            // subtracts the scheme; e.g. Amount 12.00 gives FinalAmount -12.00.
            if (Tbl.Select("LedgerName = 'LINESCHEMEAMOUNT'").Count() > 0)
            {
                (from r in Tbl.AsEnumerable()
                 where ((string)r["LedgerName"]).Equals("LINESCHEMEAMOUNT")
                 select r).First()
                    ["ValueConverter"] = Convert.ToDecimal(-1);  //Set Negative Value
            }

            DiscAftTaxAmt = 0;

            DataTable DisplayData = new DataTable();
            // Groups with a positive amount, or marked as ledger lines, are kept for display and
            // totals; the rest are dropped from both.
            if (Tbl.Select("Amount > '0' or IsLedger=1").Count() > 0)
            {
                DisplayData = Tbl.Select("Amount > '0' or IsLedger=1").CopyToDataTable();

                TaxSummaryDisplayGrid.ItemsSource = DisplayData.DefaultView;

                // FinalAmount becomes a computed column, Amount times ValueConverter, so the sums
                // below carry signs.
                DisplayData.Columns["FinalAmount"].Expression = "Amount * ValueConverter";

                // The sales account value is the sum over rows with AccountHeadId 26. Compute
                // returns DBNull when no row matches, and that becomes 0.
                object SalesAccSum = DisplayData.Compute("Sum(FinalAmount)", "AccountHeadId=26");
                SalesAccountVal = SalesAccSum == DBNull.Value ? 0 : Math.Round(Convert.ToDouble(SalesAccSum.ToString()), 2);
                // BillTotal sums FinalAmount over ledger lines only.
                BillTotal = Math.Round(Convert.ToDouble(DisplayData.Compute("Sum(FinalAmount)", "IsLedger=1").ToString()), 2);

                if (AccTotals.Select("").Count() > 0)
                {
                    // Surcharge amounts are filled before the FinalAmount expression is set and
                    // summed, so each surcharge reflects its parent's current amount.
                    ComputeSubLedgerValues();
                    AccTotals.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
                    // Charges with a nonzero LedgerId are added; e.g. BillTotal 98.40 plus a 4.00
                    // charge gives 102.40.
                    GrandTotal = BillTotal + Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(FinalAmount)", "LedgerId<>0").ToString()), 2);
                }
                else
                {
                    GrandTotal = BillTotal + 0;
                }

                // Round-off is the gap to the nearest whole number from Math.Round, which rounds
                // halves to even. 102.40 gives -0.40 and a total of 102.00; 102.50 gives -0.50 and
                // 102.00; 103.50 gives +0.50 and 104.00.
                RoundOff = Math.Round(Math.Round(GrandTotal) - GrandTotal, 2);

                GrandTotal = GrandTotal + RoundOff;

                txtGrandTotal.Text = GrandTotal.ToString("0.00");

                // Account detail lines reuse the displayed rows with TaxId 0, IsLedger false and
                // AccountHeadId 0. The AccTotals rows are merged after them to form AccDetail.
                var TaxSummary = DisplayData.AsEnumerable()
                        .Select(b => new
                        {
                            TaxId = 0,
                            LedgerId = b.Field<int>("LedgerId"),
                            LedgerName = b.Field<string>("LedgerName"),
                            Amount = b.Field<decimal>("Amount"),
                            ValueConverter = b.Field<decimal>("ValueConverter"),
                            FinalAmount = b.Field<decimal>("FinalAmount"),
                            IsLedger = Convert.ToBoolean(0),
                            IsBaseTax = Convert.ToBoolean(0),
                            AccountHeadId = 0,
                            TaxComponentPercentage = Convert.ToDecimal(0)
                        });

                if (DisplayData.Select("").Count() > 0)
                {
                    // TaxAbleAmt becomes the sum of FinalAmount over displayed rows with a nonzero
                    // AccountHeadId, and txtBillTotal shows that figure.
                    TaxAbleAmt = Math.Round(Convert.ToDouble(DisplayData.AsEnumerable().Where(r => r.Field<int>("AccountHeadId") != 0).Sum(x => x.Field<decimal>("FinalAmount"))), 2);
                }

                double CashReceived;
                CashReceived = Convert.ToDouble(double.TryParse(txtReceivedAmt.Text.ToString(), NumberStyles.AllowDecimalPoint, CultureInfo.InstalledUICulture, out _) ? txtReceivedAmt.Text : "0.00");
                // The sign flip makes the box show received minus due. Grand total 102.00 with
                // 150.00 received shows 48.00; with 80.00 received it shows -22.00.
                BalToBePaid = (GrandTotal - CashReceived) * -1;

                txtBillTotal.Text = TaxAbleAmt.ToString("0.00");
                txtBalancePayable.Text = BalToBePaid.ToString("0.00");

                AccDetail = Util.ToDataTable(TaxSummary.ToList());
                AccDetail.Merge(AccTotals);
            }
        }
        /// <summary>
        /// Sets each surcharge row's Amount to its percentage of its parent ledger's Amount. Rows
        /// are handled in table order, so a surcharge whose parent is another surcharge sees that
        /// parent's new value only if the parent comes first.
        /// </summary>
        private void ComputeSubLedgerValues()
        {
            if (AccTotals.Rows.Count != 0)
            {
                string ExpFilter;
                ExpFilter = "IsSurcharge = 1";
                DataRow[] Dr = AccTotals.Select(ExpFilter);
                for (int i = 0; i < Dr.Length; i++)
                {
                    int LedgId = 0;
                    LedgId = Convert.ToInt32(Dr[i]["LedgerId"].ToString());
                    Dr[i]["Amount"] = Math.Round(GetSubLedgerVal(AccTotals, LedgId), 2);
                }
            }
        }
        /// <summary>
        /// Finds the row for LedgerId and reads its SurchargeParentLedger and SurchargePercent. It
        /// returns the parent's Amount times the percentage over 100, rounded to two places; e.g.
        /// parent 250.00 at 4 percent gives 10.00. First throws when the ledger or its parent has
        /// no row.
        /// </summary>
        private double GetSubLedgerVal(DataTable Dat, int LedgerId)
        {
            int PLedgId = 0;
            double PPerc = 0;
            string PLedgName = string.Empty;

            DataRow DRow = Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(LedgerId)).First();
            PLedgId = Convert.ToInt32(DRow["SurchargeParentLedger"].ToString());
            PPerc = Convert.ToDouble(Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(LedgerId)).First()["SurchargePercent"].ToString());

            return Math.Round(Convert.ToDouble(Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(PLedgId)).First()["Amount"].ToString()) * PPerc / 100, 2);
        }
        /// <summary>
        /// Total quantity of real item rows: the sum of Qty, plus FQty, plus RplQty, each rounded
        /// to two places. E.g. rows with Qty 2 and FQty 1 give 3. An empty item table gives 0,
        /// which cmdSave_Click treats as nothing to save.
        /// </summary>
        private double getQtyTot()
        {
            double QtyTot = 0;
            if (GetItemDet().Select("").Count() > 0)
            {
                QtyTot += Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(Qty)", "").ToString()), 2);
                QtyTot += Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(FQty)", "").ToString()), 2);
                QtyTot += Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(RplQty)", "").ToString()), 2);
            }
            return QtyTot;
        }
        /// <summary>
        /// Projects every row with a nonzero ItemId into a flat table for the save, which leaves
        /// out the blank row that has no item yet. Scheme quantity, scheme part and scheme buy and
        /// free quantities are sent as fixed zero or false.
        /// </summary>
        private DataTable GetItemDet()
        {
            DataTable tmpdata = new DataTable();

            var H = SalesItems.AsEnumerable().Where(b => b.ItemId != 0)
                .Select(b => new
                {
                    Slno = b.Slno,
                    ItemId = b.ItemId,
                    MRP = b.MRP,
                    Unit = b.Unit,
                    Qty = b.Qty,
                    InputRate = b.InputRate,
                    LineDiscountPercent = b.LineDiscountPercent,
                    LineDiscountAmount = b.LineDiscountAmount,
                    LineSchemeQty = 0,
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
                    OrdSeries = b.OrdSeries,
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
                    ExcessSupply = b.ExcessSupply,
                    MarginMismatch = b.MarginMismatch,
                    LandingCost = b.LandingCost,
                    FQty = b.FQty,
                    RplQty = b.RplQty,
                    PriceListId = b.PriceListId,
                    SchemeId = b.SchemeId,
                    SchPart = false,
                    SchBuyQty = 0,
                    SchFreeQty = 0,
                    BatchId = b.BatchId,
                    IsRc = b.IsReverseCharge,
                    AddlDiscription = b.AddlDiscription,
                    SalesOrderItemUID = b.SalesOrderItemUID,
                    PartialSupply = b.PartialSupply,
                    SaleOrderId = b.SaleOrderId,
                    SalesmanId = b.SalesManId,
                    DelNoteItemUID = b.DelNoteItemUID
                });
            tmpdata = Util.ToDataTable(H.ToList());
            return tmpdata;
        }
        /// <summary>
        /// Merges all rows' tax component tables into one and copies the component columns. The
        /// item id and item line number tie each component to its item row in the save.
        /// </summary>
        private DataTable GetItemTaxDet()
        {
            DataTable TaxConf = new DataTable();
            TaxConf = new SalesRetailItemsViewModel().TaxConf.Clone();

            foreach (SalesRetailItemsViewModel Vm in SalesItems)
            {
                TaxConf.Merge(Vm.TaxConf);
            }

            System.Data.DataTable QryResult = new System.Data.DataTable();

            var Data2 =
              TaxConf.AsEnumerable()
              .Select(b => new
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
                  LedgerId = b.Field<int>("LedgerId"),
              });

            var Result = Data2;

            return Util.ToDataTable(Result.ToList());
        }
        private void ReCalculateSlno()
        {
            // Numbers rows 1, 2, 3 in collection order. The save and the lookup paths call it so
            // line numbers run without gaps or repeats.
            int i = 1;
            foreach (SalesRetailItemsViewModel pi in SalesItems)
            {
                pi.Slno = i;
                i = i + 1;
            }
        }
        /// <summary>
        /// Items grid key handler, driven by the focused column: column 1 takes a barcode or a name
        /// search, column 2 the unit and column 5 the quantity. Enter on a numeric item name looks
        /// up the code and either fills the row or adds to an existing one. Enter on an empty name
        /// leaves the grid for the charges grid or the received amount.
        /// </summary>
        private void KeyPressItemDetDataGrid(object sender, KeyEventArgs e)
        {
            string ItemName = string.Empty;
            int Col = 0;
            int Row = 0;
            string QtyString = "";

            // An empty selection returns before any cell is read.
            if (ItemsGrid.SelectedCells.Count == 0) return;
            DataGridCell SelCell = Dg.GetCell(ItemsGrid.SelectedCells[0]);
            Col = Dg.GetFocusCell(sender, e);
            ItemGridCurCol = Col;
            Row = Dg.GetRowIndex(SelCell);
            DataGridCell CurrCell = Dg.GetCell(Row, Col, ItemsGrid);
            // While the cell is in edit mode its content is a TextBox, whose text is the live
            // typed value the lookup filter uses.
            if (CurrCell.Content is System.Windows.Controls.TextBox)
            {
                ItemName = ((System.Windows.Controls.TextBox)CurrCell.Content).Text;
            }
            if (e.Key == Key.Escape)
            {
                if (ItemsChildDisplayGrid.Visibility == Visibility.Visible)
                {
                    ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                }
            }
            else if (e.Key == Key.Return)
            {
                if (Col == 1)
                {
                    if (!ItemLookUp)
                    {
                        long Barcode = 0;
                        // The new-item placeholder row is not a view model, so it is checked by
                        // its text before the cast.
                        if (ItemsGrid.SelectedItem.ToString() != "{NewItemPlaceholder}")
                        {
                            SalesRetailItemsViewModel ItemRow = (SalesRetailItemsViewModel)ItemsGrid.SelectedItem;
                            if (long.TryParse(ItemRow.ItemName, out Barcode))
                            {
                                DataTable ItemDt = new DataTable();

                                // Without scan-with-quantity, the whole text is the code. With it,
                                // text of six or more digits splits into a code and a five-digit
                                // quantity; e.g. "1234567001500" gives code 12345670 and "01500",
                                // which AddItemToGrid turns into 1.5. Shorter text keeps the whole
                                // number as the code.
                                if (!ScanCodeWithQty)
                                {
                                    Barcode = Convert.ToInt64(ItemRow.ItemName);
                                }
                                else if (ItemRow.ItemName.Length >= 6)
                                {
                                    Barcode = Convert.ToInt64(ItemRow.ItemName.Substring(0, ItemRow.ItemName.Length - 5));
                                    QtyString = ItemRow.ItemName.Substring(ItemRow.ItemName.Length - 5);
                                }
                                

                                DataTable tmpdataTable = new DataTable();
                                ItemIdMrp PrevItem;
                                PrevItem.Mrp = 0;
                                PrevItem.ItemId = 0;
                                tmpdataTable = GetData.GetItemMrpListFromEAN(Barcode);
                                // One matching MRP is used directly, several open the MRP dialog,
                                // and none show "Invalid Code". The row is committed before the
                                // dialog opens, which needs IsEditingRow false because
                                // RowEditEnding refuses commits while it is true.
                                if (tmpdataTable.Rows.Count > 0)
                                {
                                    if (tmpdataTable.Rows.Count == 1)
                                    {
                                        foreach (DataRow Row1 in tmpdataTable.Rows)
                                        {
                                            PrevItem.Mrp = Convert.ToDouble(Row1["Mrp"].ToString());
                                            PrevItem.ItemId = Convert.ToInt32(Row1["ItemId"].ToString());
                                        }
                                        // The price list combo must have a value here, because its
                                        // SelectedValue text is parsed.
                                        ItemDt = GetData.GetSalableItemDETFromItemIdNdMrp(PrevItem, Convert.ToInt32(cmbPriceList.SelectedValue.ToString()), 24);
                                    }
                                    else if (tmpdataTable.Rows.Count > 1)
                                    {
                                        IsEditingRow = false;
                                        ItemsGrid.CommitEdit(DataGridEditingUnit.Row, true);
                                        PrevItem = DlgMrpSelect.ShowHandlerDialog("MRP List", tmpdataTable);
                                        ItemDt = GetData.GetSalableItemDETFromItemIdNdMrp(PrevItem, Convert.ToInt32(cmbPriceList.SelectedValue.ToString()), 24);
                                        IsEditingRow = true;
                                    }

                                    // If a row with the same item and MRP exists and is not batch
                                    // tracked, the scan adds one to that row instead of filling
                                    // this row.
                                    if (!ChkForDuplicateItem(Convert.ToInt32(PrevItem.ItemId), PrevItem.Mrp))
                                    {
                                        AddItemToGrid(ItemDt, QtyString);
                                        SalesRetailItemsViewModel CurrRow = (SalesRetailItemsViewModel)ItemsGrid.SelectedItem;
                                        // ItemRow is the same selected row that AddItemToGrid just
                                        // filled, so its MaintainBatch flag is the scanned item's.
                                        // The batch dialog replaces batch, dates, stock, quantity
                                        // and MRP with the chosen batch's values.
                                        if (ItemRow.MaintainBatch)
                                        {
                                            IsEditingRow = false;
                                            ItemsGrid.CommitEdit(DataGridEditingUnit.Row, true);
                                            ItemBatchWiseInfo BtchInfo = DlgBatchSelect.ShowHandlerDialog("Batch Info", GetBatches(CurrRow.ItemId));
                                            CurrRow.BatchId = BtchInfo.BatchId;
                                            CurrRow.BatchNumber = BtchInfo.BatchName;
                                            CurrRow.ManufacturingDate = BtchInfo.ManufacturingDate;
                                            CurrRow.ExpiryDate = BtchInfo.ExpiryDate;
                                            CurrRow.Stock = BtchInfo.Quantity;
                                            CurrRow.Qty = BtchInfo.Quantity;
                                            CurrRow.MRP = BtchInfo.Mrp;
                                            IsEditingRow = true;
                                        }
                                        QtyString = "";
                                        // Focus moves to the quantity column (5) of the filled
                                        // row.
                                        DataGridCell Cell = Dg.GetCell(Row, 5, ItemsGrid);
                                        Cell.IsSelected = true;
                                        Cell.Focus();
                                    }
                                    else
                                    {
                                        UpdateQtyOfaRow(Convert.ToInt32(PrevItem.ItemId), PrevItem.Mrp);
                                        // The code typed into the unused row is cleared, and focus
                                        // returns to its item column for the next scan.
                                        ItemRow.ItemName = "";
                                        DataGridCell Cell = Dg.GetCell(Row, 1, ItemsGrid);
                                        Cell.IsSelected = true;
                                        Cell.Focus();
                                    }

                                }
                                else
                                {
                                    MessageBox.Show("Invalid Code");
                                }
                            }
                            else
                            {
                                // An empty item name on a real row ends item entry and jumps to
                                // the first Amount cell of the charges grid. When that grid has
                                // no rows, focus goes to Received instead.
                                if (ItemRow.ItemName == "")
                                {
                                    if (SalesItems.Count() != 0)
                                    {
                                        e.Handled = true;
                                        if (AccTotals.DefaultView.Count != 0)
                                        {
                                            LedgerDisplayGrid.Focus();
                                            LedgerDisplayGrid.CurrentCell = new DataGridCellInfo(LedgerDisplayGrid.Items[0], LedgerDisplayGrid.Columns[2]);
                                            DataGridCell cell1 = Dg.GetCell(0, 2, LedgerDisplayGrid);
                                            cell1.IsSelected = true;
                                            cell1.Focus();
                                        }
                                        else
                                        {
                                            txtReceivedAmt.Focus();
                                        }
                                    }
                                    else
                                    {
                                        e.Handled = true;
                                    }
                                }
                            }
                            e.Handled = true;
                        }
                        else
                        {
                            // Enter on the new-item placeholder leaves the grid the same way, but
                            // only when the bill already has items.
                            if (SalesItems.Count() != 0)
                            {
                                e.Handled = true;
                                if (AccTotals.DefaultView.Count != 0)
                                {
                                    LedgerDisplayGrid.Focus();
                                    LedgerDisplayGrid.CurrentCell = new DataGridCellInfo(LedgerDisplayGrid.Items[0], LedgerDisplayGrid.Columns[2]);
                                    DataGridCell cell1 = Dg.GetCell(0, 2, LedgerDisplayGrid);
                                    cell1.IsSelected = true;
                                    cell1.Focus();
                                }
                                else
                                {
                                    txtReceivedAmt.Focus();
                                }
                            }
                        }
                    }
                    else
                    {
                        // With lookup on, Enter in column 1 goes to the first Amount cell of the
                        // charges grid when items exist, and otherwise to the quantity cell of the
                        // current row. Choosing an item from the popup is handled by the popup's
                        // own key handler.
                        if (SalesItems.Count() != 0)
                        {
                            e.Handled = true;
                            LedgerDisplayGrid.Focus();
                            LedgerDisplayGrid.CurrentCell = new DataGridCellInfo(LedgerDisplayGrid.Items[0], LedgerDisplayGrid.Columns[2]);
                            DataGridCell cell1 = Dg.GetCell(0, 2, LedgerDisplayGrid);
                            cell1.IsSelected = true;
                            cell1.Focus();
                        }
                        else
                        {
                            e.Handled = true;
                            DataGridCell cellTmp = Dg.GetCell(Row, 5, ItemsGrid);
                            cellTmp.IsSelected = true;
                            cellTmp.Focus();
                        }
                    }
                }
                else if (Col == 2)
                {
                    // Enter on the unit column reloads the rate for the row's item, MRP and unit,
                    // with the price list argument fixed at 1, and derives the base-unit rate.
                    // OUTER divides by NosPerOuter; CASE or CASES divides by NosPerOuter times
                    // OuterPerCase. E.g. a case rate of 240 with 12 per outer and 2 outers per
                    // case gives 10.
                    e.Handled = true;
                    if (ItemsGrid.SelectedItem.ToString() != "{NewItemPlaceholder}")
                    {
                        SalesRetailItemsViewModel ItemRow = (SalesRetailItemsViewModel)ItemsGrid.SelectedItem;
                        DataRow DRow = GetData.GetMrpWiseSelRate(ItemRow.ItemId, ItemRow.MRP, 1, ItemRow.Unit, 24); //Customer Price List Currently
                        double Rate = Convert.ToDouble(DRow["DisplayRate"].ToString());
                        ItemRow.Cost = Convert.ToDouble(DRow["Cost"].ToString());
                        ItemRow.InputRate = Rate;
                        if (ItemRow.Unit == "OUTER")
                        {
                            ItemRow.BaseUnitRate = Rate / ItemRow.NosPerOuter;
                        }
                        else if (ItemRow.Unit == "CASES" || ItemRow.Unit == "CASE")
                        {
                            ItemRow.BaseUnitRate = Rate / (ItemRow.NosPerOuter * ItemRow.OuterPerCase);
                        }
                        else
                        {
                            ItemRow.BaseUnitRate = Rate;
                        }
                        // Totals are recomputed right after the rate change so the grand total
                        // follows the new unit.
                        AccountTotalsCalc();
                        DataGridCell cell = Dg.GetCell(Row, Col + 1, ItemsGrid);
                        cell.IsSelected = true;
                        cell.Focus();
                    }
                }
                else if (Col == 5)//Qty
                {
                    SalesRetailItemsViewModel ItemRow = (SalesRetailItemsViewModel)ItemsGrid.SelectedItem;
                    // Enter on quantity runs the scheme lookup and recalculation only for a real
                    // item with a positive quantity; otherwise the key is swallowed and the cursor
                    // stays put.
                    if (ItemRow.ItemId != 0)
                    {
                        if (ItemRow.Qty > 0)
                        {
                            ApplyScheme(Convert.ToDateTime(DtpEntryDate.SelectedDate), ItemRow, Row);
                            ItemRow.CalculateValues();
                            AccountTotalsCalc();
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
            }
            else if (e.Key == Key.Up)
            {
                // Moving up ends the row lock, so editing can begin on another row.
                IsEditingRow = false;
            }
            else if (e.Key == Key.Down)
            {
                // Down from the item column enters the lookup popup only when the last filter left
                // at least one match in i.
                if (Col == 1 && ItemsChildDisplayGrid.Visibility == Visibility.Visible && i > 0)
                {
                    e.Handled = true;
                    ItemsChildDisplayGrid.Focus();
                    ItemsChildDisplayGrid.CurrentCell = new DataGridCellInfo(ItemsChildDisplayGrid.Items[0], ItemsChildDisplayGrid.Columns[0]);
                }
            }
            else //Search Text Box
            {
                if (Col == 1)
                {
                    // Text whose Listname form is not all digits is a name search: lookup turns
                    // on, the old filter is dropped, the list loads if it is empty, and the popup
                    // shows. All-digit text is treated as a barcode and hides the popup.
                    if (!Util.AreAllValidNumericChars(Util.Listname(ItemName.Trim())))
                    {
                        ItemLookUp = true;
                        DataView view = Dt.DefaultView;
                        ((System.ComponentModel.IBindingListView)view).RemoveFilter();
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
                    // F5 toggles lookup mode and reloads the full list when it turns on; F12
                    // toggles reading a quantity from the scanned code.
                    if (e.Key == Key.F5)
                    {
                        ItemLookUp = !ItemLookUp;
                        if (ItemLookUp == true)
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
                    else if (e.Key == Key.F12)
                    {
                        ScanCodeWithQty = !ScanCodeWithQty;
                    }
                    if (ItemsChildDisplayGrid.Visibility == Visibility.Visible)
                    {
                        DataView view = Dt.DefaultView;
                        // The name matches anywhere in ListName, while item code and barcode match
                        // only as prefixes, all against the Listname form of the typed text. i
                        // records how many rows remain.
                        view.RowFilter = "ListName like '%" + Util.Listname(ItemName.Trim()) + "%' Or ItemCode Like '" + Util.Listname(ItemName.Trim()) + "%' Or BarCode Like '" + Util.Listname(ItemName.Trim()) + "%'";
                        i = view.Count;

                    }
                }
                else if (e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up)
                {
                    // add - let keypress go through 
                    // handling is done in beginning edit event
                    ItemsGrid.BeginEdit();
                }
            }
        }
        private void RowColorButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            int i;
            DataTable Tbl = new DataTable();
            i = SalesItems.Count();
            SalesRetailItemsViewModel CurrRow = (SalesRetailItemsViewModel)ItemsGrid.SelectedItem;
            MessageBox.Show(CurrRow.Unit.ToString());
        }
        private void ItemsGrid_GotFocus_1(object sender, RoutedEventArgs e)
        {
            int FocusCol = 0;
            int FocusRow = 0;

            FocusCol = Dg.GetFocusColIndex(sender, e);
            FocusRow = Dg.GetFocusRowIndex(sender, e);

            // When the grid gains focus with nothing selected and focus on row 0, column 0, the
            // first row is selected and its item column (1) is focused, so typing starts in the
            // item name.
            if (ItemsGrid.SelectedItem == null && FocusCol == 0 && FocusRow == 0)  //Prevent A Issue
            {
                System.Windows.Controls.DataGridRow row0 = ItemsGrid.ItemContainerGenerator.ContainerFromItem(ItemsGrid.Items[0])
                    as System.Windows.Controls.DataGridRow;

                if (row0 != null)
                {
                    row0.IsSelected = true;
                    DataGridCell cell1 = Dg.GetCell(0, 1, ItemsGrid);
                    cell1.IsSelected = true;
                    cell1.Focus();
                }
            }
        }
        private void ItemsGrid_BeginningEdit_1(object sender, DataGridBeginningEditEventArgs e)
        {
            int Col = 0;
            int Row = 0;

            Col = Dg.FindColIndex(e.Column);
            Row = Dg.FindRowIndex(e.Row);

            // Editing column 1 claims the row lock for this row; a later column-1 edit on a
            // different row is cancelled until the lock is released. Editing any other column
            // releases it.
            if (Col == 1)
            {

                if (IsEditingRow == false)
                {
                    IsEditingRow = true;
                    _currentEditingRow = e.Row;
                }
                else
                {
                    if (e.Row != _currentEditingRow)
                    {
                        e.Cancel = true;
                    }
                }
                // With lookup on, each new item-name edit reloads the item list into the popup and
                // shows it.
                if (ItemLookUp == true)
                {
                    ItemsChildDisplayGrid.Visibility = Visibility.Visible;
                    Dt = ItemList();
                    ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
                }
            }
            else
            {
                IsEditingRow = false;
            }
        }
        private void ItemsGrid_RowEditEnding_1(object sender, DataGridRowEditEndingEventArgs e)
        {
            // A cancelled edit releases the lock. A commit is refused while the lock is held,
            // which keeps the row open while its item is being entered.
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
        /// Shows the first three columns at fixed widths and hides columns 3 to 16. The grid needs
        /// at least 17 columns, or the indexing throws.
        /// </summary>
        public void FormatDisplayGrid(System.Windows.Controls.DataGrid DisplayGrid)
        {
            DisplayGrid.Columns[0].Width = 270;
            DisplayGrid.Columns[1].Width = 50;
            DisplayGrid.Columns[2].Width = 90;
            DisplayGrid.Columns[3].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[4].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[5].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[6].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[7].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[8].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[9].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[10].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[11].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[12].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[13].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[14].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[15].Visibility = Visibility.Hidden;
            DisplayGrid.Columns[16].Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Key handler of the lookup popup. Enter picks the highlighted item: the popup hides, its
        /// Barcode fetches the item with the selected price list, AddItemToGrid fills the row being
        /// edited, and batch-tracked items then open the batch dialog. Backspace hides the popup
        /// and returns to the item column, and every key ends lookup mode.
        /// </summary>
        private void DisplayGrid_PreviewKeyDown_1(object sender, System.Windows.Input.KeyEventArgs e)
        {
            int Row = 0;
            if (e.Key == Key.Return)
            {
                // _currentEditingRow is set by BeginningEdit. Without it there is no row to fill,
                // and Enter only ends lookup mode.
                if (_currentEditingRow != null)
                {
                    DataTable ChildItemDet = new DataTable();
                    DataRowView Drv = ItemsChildDisplayGrid.CurrentCell.Item as DataRowView;
                    SalesRetailItemsViewModel ItemRow = (SalesRetailItemsViewModel)ItemsGrid.SelectedItem;
                    long Barcode = 0;
                    ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                    Row = Dg.FindRowIndex(_currentEditingRow);

                    DataGridCell cell = Dg.GetCell(Row, 5, ItemsGrid);
                    cell.IsSelected = true;
                    cell.Focus();

                    DataTable ItemDt = new DataTable();
                    Barcode = Convert.ToInt64(Drv.Row["Barcode"].ToString());
                    ItemDt = GetData.GetMastDataForViewEdit("SalesBCodeItemAdd", Barcode, Convert.ToInt32(cmbPriceList.SelectedValue.ToString()), 24, 1);
                    ReCalculateSlno();
                    AddItemToGrid(ItemDt);
                    ItemLookUp = false;

                    SalesRetailItemsViewModel CurrRow = (SalesRetailItemsViewModel)ItemsGrid.SelectedItem;
                    // ItemRow was taken before AddItemToGrid but is the same selected row, so its
                    // MaintainBatch flag now belongs to the picked item.
                    if (ItemRow.MaintainBatch)
                    {
                        IsEditingRow = false;
                        ItemsGrid.CommitEdit(DataGridEditingUnit.Row, true);
                        ItemBatchWiseInfo BtchInfo = DlgBatchSelect.ShowHandlerDialog("Batch Info", GetBatches(CurrRow.ItemId));
                        CurrRow.BatchId = BtchInfo.BatchId;
                        CurrRow.BatchNumber = BtchInfo.BatchName;
                        CurrRow.ManufacturingDate = BtchInfo.ManufacturingDate;
                        CurrRow.ExpiryDate = BtchInfo.ExpiryDate;
                        CurrRow.Stock = BtchInfo.Quantity;
                        CurrRow.Qty = BtchInfo.Quantity;
                        CurrRow.MRP = BtchInfo.Mrp;
                        CurrRow.CalculateValues();
                        IsEditingRow = true;
                    }

                    DataGridCell Cell = Dg.GetCell(Row, 5, ItemsGrid);
                    Cell.IsSelected = true;
                    Cell.Focus();
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Back)
            {
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                Row = Dg.FindRowIndex(_currentEditingRow);
                DataGridCell cell = Dg.GetCell(Row, 1, ItemsGrid);
                cell.IsSelected = true;
                cell.Focus();
            }
            ItemLookUp = false;
        }
        /// <summary>
        /// Enter-key flow for the header and payment text boxes, with special handling for the
        /// received amount, points to redeem and card number. Backspace and Down go to the WinCntrl
        /// list helpers. Other keys filter a bound box's list, or recompute totals for an unbound
        /// box. Errors, including text that does not parse, are logged.
        /// </summary>
        private void KeyPressHandler(System.Object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    if (sender is HTextBox)
                    {
                        HTextBox CurrTBox = (HTextBox)sender;
                        if (CurrTBox.Name== "txtReceivedAmt")
                        {
                            // Enter leaves the received box only when the amount covers the grand
                            // total; e.g. 90 against 102 keeps focus there.
                            if(Convert.ToDouble(txtReceivedAmt.Text.ToString())>=Convert.ToDouble(txtGrandTotal.Text.ToString()))
                            {
                                WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                            }

                        }
                        else if (CurrTBox.Name == "txtRewardsToRedeem")
                        {
                            // Points are redeemed only when the shown balance covers the request.
                            // Focus moves on either way.
                            if (Convert.ToDouble(txtRewardsBalance.Text.ToString()) >= Convert.ToDouble(txtRewardsToRedeem.Text.ToString()))
                            {
                                RedeemPoints();
                                WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                            }
                            else
                            {
                                MessageBox.Show("Insufficient Point");
                                WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                            }
                        }
                        else if (CurrTBox.Name == "txtPCardNumber")
                        {
                            // An empty card box makes Enter do nothing.
                            if (txtPCardNumber.Text.ToString().Length > 0)
                            {
                                // The card code finds the customer. Each returned row sets the
                                // customer id, points balance, name and point value, moves focus,
                                // and reapplies the customer's ledger info. With no match, the
                                // user may create a customer whose name is taken from the card
                                // text.
                                DataTable Tmp = GetData.GetCustomerPrivilageInfo(txtPCardNumber.Text.ToString().Trim());
                                if (Tmp.Rows.Count > 0)
                                {
                                    foreach (DataRow Dr in Tmp.Rows)// Loop over the rows.
                                    {
                                        PrivCustId = Convert.ToInt32(Dr["ledgerId"].ToString());
                                        PrivPointBal = Convert.ToDouble(Dr["PrivilagePointsBalance"].ToString());
                                        PrivCustName = Dr["LedgerName"].ToString().Trim();
                                        PrivPointVal = Convert.ToDouble(Dr["PointValue"].ToString());
                                        txtRewardsBalance.Text = PrivPointBal.ToString();
                                        lblCustname.Content = PrivCustName;
                                        WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                                        GetLedgerInfo(PrivCustId);
                                    }
                                }
                                else
                                {
                                    MessageBox.Show("Customer Not Found");
                                    if (MessageBox.Show("Customer Not Found , Create New", "Add Customer", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                                    {
                                        int Id = 0;
                                        Id = DlgCreateCustomer.ShowHandlerDialog("Create New Customer", txtPCardNumber.Text.ToString().Trim(), UserAccessLevel);
                                        // A returned id of 0 means no customer was created; the
                                        // current customer stays, and focus goes to the received
                                        // amount either way.
                                        if (Id != 0)
                                        {
                                            PrivCustId = Id;
                                            PrivPointBal = 0;
                                            PrivCustName = txtPCardNumber.Text.ToString().Trim();
                                            PrivPointVal = 0;
                                            txtRewardsBalance.Text = PrivPointBal.ToString();
                                            lblCustname.Content = txtPCardNumber.Text.ToString().Trim();
                                            txtReceivedAmt.Focus();
                                        }
                                        else
                                        {
                                            txtReceivedAmt.Focus();
                                        }
                                    }
                                    else
                                    {
                                        txtReceivedAmt.Focus();
                                    }
                                }
                            }
                        }
                        else
                        {
                            WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);  //DisplayGrid=>Function handels manipulating the Grid used in this Class
                        }
                    }
                    else
                    {
                        WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                    }
                }
                else if (e.Key == Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else if (sender is HTextBox)
                {
                    //Filter Grid Depending on the Text Entered
                    HTextBox Txt = (HTextBox)sender;
                    if (Txt.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(Txt, DisplayGrid, DispGridData);
                    }
                    else
                    {
                        // Typing in an unbound box, such as the received amount, recomputes totals
                        // so the balance follows each key.
                        AccountTotalsCalc();
                    }

                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);

            }
        }
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // A bound text box loads the list named by its GridDataName into DisplayGrid and
                // applies its current text as a filter. Focusing txtVno fetches the next number;
                // when numbering is not manual, the box is disabled and focus jumps to the entry
                // date.
                if (sender is HTextBox)
                {
                    // Clear Grid Row Count
                    DisplayGrid.GridRowCount = 0;
                    HTextBox Txt = (HTextBox)sender;
                    // Shows all List of master Data when Text box recieves focus.
                    Txt.IsEmpty = false;
                    Txt.SelectAll();
                    if (Txt.BoundToDataGrid)
                    {
                        // Clear Old Data in the Grid
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = Txt.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(Txt.GridDataName);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(Txt, DisplayGrid, DispGridData);
                    }
                    else
                    {
                        DispGridData.Clear();
                        if (Txt.Name == "txtVno")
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
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);

            }
        }
        /// <summary>
        /// Same key flow as KeyPressHandler, but against SearchDataGrid, with the filter column
        /// chosen by the search option buttons through GetFilterStr.
        /// </summary>
        private void SearChTexBoxKeyPressHandler(System.Object sender, KeyEventArgs e)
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
                    //Filter Grid Depending on the Text Entered
                    HTextBox Txt = (HTextBox)sender;
                    if (Txt.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(Txt, SearchDataGrid, DispGridData, GetFilterStr(Txt));
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);

            }
        }
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {

            try
            {
                // Search dates are formatted month/day/year for GetSalesSearchList. An empty
                // picker converts to DateTime.MinValue.
                string FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                string ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
                if (sender is HTextBox)
                {
                    //Clear Grid Row Count
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox Txt = (HTextBox)sender;
                    //Shows all List of Inv_Name_ID When Text box recieves focus.
                    Txt.IsEmpty = false;
                    Txt.SelectAll();
                    if (Txt.BoundToDataGrid)
                    {
                        // Clear Old Data in the Grid
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = Txt.GridDataName;
                        // The three option buttons choose ledger-wise, godown-wise or item-wise
                        // results.
                        DispGridData = GetData.GetSalesSearchList(FromDate, ToDate, WinCntrl.RadioButtonVal(optLedgerWise), WinCntrl.RadioButtonVal(optGodownWise), WinCntrl.RadioButtonVal(optItemWise));
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;

                        // Item-wise search shows the item column and hides godown; the other two
                        // modes show godown.
                        if (WinCntrl.RadioButtonVal(optItemWise))
                        {
                            GridClmnGodown.Visibility = Visibility.Hidden;
                            GridClmnItem.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            GridClmnGodown.Visibility = Visibility.Visible;
                            GridClmnItem.Visibility = Visibility.Hidden;
                        }

                        WinCntrl.FilterDTableData(Txt, SearchDataGrid, DispGridData, GetFilterStr(Txt));
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Widens the first search column and hides the next four, so the grid needs at least five
        /// columns.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[2].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[3].Visibility = Visibility.Hidden;
                SearchDataGrid.Columns[4].Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);

            }
        }
        /// <summary>
        /// Resets the window for a new bill. Controls under MainGrid get their defaults through
        /// WinCntrl.ApplyDefaults, totals and flags and the Against link are zeroed, lists are
        /// reloaded, and the charges grid is rebuilt from the SALES account heads. An error is
        /// logged, and the steps before it stay done.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList ControlsList = new GetChildControlsList();
                foreach (object CurrControl in ControlsList.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(CurrControl);
                }
                RoundOff = 0;
                PrnFlg = false;
                SalesId = 0;
                SalesItems.Clear();
                // A new collection is bound rather than the old one only cleared, so ItemsGrid
                // starts from a fresh source.
                SalesItems = new SalesRetailItemsCollection();
                ItemsGrid.ItemsSource = SalesItems;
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
                DtpSrchFrom.DisplayDate = DateTime.Now;
                DtpSrchFrom.SelectedDate = DateTime.Now;
                DtpSrchTo.DisplayDate = DateTime.Now;
                DtpSrchTo.SelectedDate = DateTime.Now;
                cmbSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesSales").DefaultView;
                cmbPriceList.ItemsSource = GetData.GetInv_Name_Id_List("PriceList").DefaultView;
                cmbCustomer.ItemsSource = GetData.GetInv_Name_Id_List("Customer").DefaultView;
                cmbGodown.ItemsSource = GetData.GetInv_Name_Id_List("Godown").DefaultView;
                // Customer, price list and godown start at 1. LoadTempValues then puts back the
                // remembered series, godown and price list.
                cmbCustomer.SelectedValue = 1;
                cmbPriceList.SelectedValue = 1;
                cmbGodown.SelectedValue = 1;

                AccDetail.Clear();

                // The charges grid is refetched, so amounts entered on the last bill, including a
                // reward redemption, do not carry over.
                AccTotals.Clear();
                AccTotals = GetData.ScreenAccountHeads("SALES");
                LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                cmdSave.Content = "Save";
                lblCustname.Content = "";
                LoadTempValues();
                // GetVoucherNo runs after the series is restored, so txtVno matches that series.
                GetVoucherNo();
                ItemLookUp = false;
                ScanCodeWithQty = false;
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                // The row lock and editing row are released so the first item edit can claim a
                // row.
                IsEditingRow = false;
                _currentEditingRow = null;
                PrivCustId = 24;
                PrivPointBal = 0;
                PrivPointVal = 0;
                PrivCustName = string.Empty;
                PointsDebited = 0;
                txtReceivedAmt.Text = "0.00";
                txtRewardsToRedeem.Text = "0.00";
                txtRewardsBalance.Text = "0.00";
                txtPCardNumber.Text = "0.00";
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);

            }
        }
        /// <summary>
        /// Enter in the master list grid asks WinCntrl for the chosen id. A nonzero id loads that
        /// bill for update and moves focus on from the source box; its rows are added to any
        /// already on screen. Backspace returns to the source text box.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox Src = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    e.Handled = true;
                    var GetValue = WinCntrl.DataGridEnterKeyFlowHandler(Src, DisplayGrid);
                    if (GetValue != 0)
                    {
                        LoadScreenData(Convert.ToInt32(GetValue));
                        cmdSave.Content = "Update";
                        DisplayGrid.GridContentName = string.Empty;
                        Src.MoveFocus(new System.Windows.Input.TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    Src.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);

            }
        }
        /// <summary>
        /// Enter on a search result resets the screen, loads that bill for update, and disables
        /// series and number so the bill keeps them.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox Src = txtSearch;
                if (e.Key == Key.Return)
                {
                    FlOSalesHistory.IsOpen = false;
                    DataRowView drv = SearchDataGrid.CurrentCell.Item as DataRowView;
                    if (drv != null)
                    {
                        int TransId = 0;
                        TransId = Convert.ToInt32(drv.Row["SalesId"].ToString());
                        ReFreshScreen();
                        LoadScreenData(TransId);
                        cmdSave.Content = "Update";
                        RefreshWindowFlg = false;
                        cmbSeries.IsEnabled = false;
                        txtVno.IsEnabled = false;
                        AddData.Focus();

                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    Src.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            cmbSeries.Focus();
        }
        #endregion Main Forms Controls
                
        #region Others Displays
        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loading resets the screen and starts entry at the series combo.
            this.ReFreshScreen();
            cmbSeries.Focus();
        }
        private DataTable ItemList()
        {
            DataTable ItemDT = new DataTable();
            return ItemDT = GetData.ItemListWithBarCode();
        }
        private DataTable SalesHistory()
        {
            DataTable ItemDT = new DataTable();
            return ItemDT = GetData.SalesHistorySummary();
        }
        private DataTable TransactionHistory(int LedgerId)
        {
            DataTable ItemDT = new DataTable();
            return ItemDT = GetData.TransactionHistory(LedgerId);
        }
        private DataTable PendingOrders()
        {
            DataTable ItemDT = new DataTable();
            return ItemDT = GetData.PendingSaleseOrder();
        }
        /// <summary>
        /// Fetches the tax components for a ledger, item, tax configuration and transaction type.
        /// The command text is built by joining the values; e.g. GetTaxConf(24, 105, 3, "S") sends
        /// GetItemTaxConfiguration 24, 105, 3,'S'.
        /// </summary>
        private DataTable GetTaxConf(int LedgerId = 0, int ItemID = 0, int TaxConfId = 1, string TransactionType = "P")
        {
            DataTable TaxConfTbl = new DataTable();
            return TaxConfTbl = GetData.PurchaseWindowTaxConf("GetItemTaxConfiguration " + LedgerId + ", " + ItemID + ", " + TaxConfId + ",'" + TransactionType + "'");
        }
        /// <summary>
        /// Reads the tax components saved for one bill line, keyed by bill id, item id and line
        /// number; used when a saved bill is reloaded.
        /// </summary>
        private DataTable GetItemTaxConf(int PurchaseId = 0, int ItemId = 0, int ItemSlno = 1)
        {
            DataTable TaxConfTbl = new DataTable();
            return TaxConfTbl = GetData.PurchaseWindowTaxConf("GetSalesItemTaxConf " + PurchaseId + ", " + ItemId + ", " + ItemSlno + "" ?? "");
        }
        /// <summary>
        /// Same as GetItemTaxConf, but for a sales order line, used when an order is copied into a
        /// bill.
        /// </summary>
        private DataTable GetPoItemTaxConf(int PurchaseId = 0, int ItemId = 0, int ItemSlno = 1)
        {
            DataTable TaxConfTbl = new DataTable();
            return TaxConfTbl = GetData.PurchaseWindowTaxConf("GetSalesOrderItemTaxConf " + PurchaseId + ", " + ItemId + ", " + ItemSlno + "" ?? "");
        }
        /// <summary>
        /// Builds a LIKE filter on the column for the checked search option, using the Listname
        /// form of the text. With no option checked it returns an empty string.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            string FilterStr = "";
            if (optLedgerWise.IsChecked == true)
            {
                FilterStr = "ListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            else if (optGodownWise.IsChecked == true)
            {
                FilterStr = "GodownListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            else if (optItemWise.IsChecked == true)
            {
                FilterStr = "ItemListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            return FilterStr;
        }
        private void cmdPendingOrder_Click_1(object sender, RoutedEventArgs e)
        {
            // Each click toggles the pending orders panel and reloads its list.
            FlOPendingOrders.IsOpen = !FlOPendingOrders.IsOpen;
            POrdDisplayGrid.ItemsSource = PendingOrders().DefaultView;
        }
        private void cmdTranSummary_Click_1(object sender, RoutedEventArgs e)
        {
            // Opening sales history closes the customer summary; each click reloads the history
            // list.
            FlOCustomerSummary.IsOpen = false;
            FlOSalesHistory.IsOpen = !FlOSalesHistory.IsOpen;
            PurchaseHistoryDisplayGrid.ItemsSource = SalesHistory().DefaultView;
        }
        private void cmdLedgerSummary_Click_1(object sender, RoutedEventArgs e)
        {
            FlOSalesHistory.IsOpen = false;
            FlOCustomerSummary.IsOpen = !FlOCustomerSummary.IsOpen;

        }
        private void LedgerDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            int Col = 0;
            int Row = 0;
            int TotalRows = 0;
            // Enter recomputes totals after each charge entry. On the last charge row it leaves
            // the grid for the card holder name.
            if (LedgerDisplayGrid.SelectedCells.Count == 0) return;
            DataGridCell CurrCell = Dg.GetCell(LedgerDisplayGrid.SelectedCells[0]);
            Col = Dg.GetFocusCell(sender, e);
            Row = Dg.GetRowIndex(CurrCell);
            TotalRows = AccTotals.Rows.Count;
            if (e.Key == Key.Return)
            {
                AccountTotalsCalc();
                if (Row == TotalRows - 1)
                {
                    e.Handled = true;
                    txtCardHolderName.Focus();
                }
            }
        }

      
        private void PurchaseHistoryDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            // Enter on a history row loads that bill for update into the current screen without a
            // reset first.
            if (e.Key == Key.Return)
            {
                FlOSalesHistory.IsOpen = false;
                DataRowView drv = PurchaseHistoryDisplayGrid.CurrentCell.Item as DataRowView;
                if (drv != null)
                {
                    int TransId = 0;
                    AddData.Focus();
                    TransId = Convert.ToInt32(drv.Row["SalesId"].ToString());
                    LoadScreenData(TransId);
                    cmdSave.Content = "Update";
                }
            }
        }
        private void POrdDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            // Enter on a pending order copies that order into the bill through the sales-order
            // path of LoadScreenData.
            if (e.Key == Key.Return)
            {
                FlOPendingOrders.IsOpen = false;
                DataRowView drv = POrdDisplayGrid.CurrentCell.Item as DataRowView;
                if (drv != null)
                {
                    int TransId = 0;
                    AddData.Focus();
                    TransId = Convert.ToInt32(drv.Row["SalesOrderId"].ToString());
                    LoadScreenData(TransId, true);
                }
            }
        }   
        /// <summary>
        /// Asks for the next number of the selected series in the current financial year; the last
        /// returned row sets Vno, IsManual and txtVno. Nothing happens when the series text is
        /// empty or nothing is selected, and errors are logged.
        /// </summary>
        private void GetVoucherNo()
        {
            if (cmbSeries.Text != string.Empty)
            {
                try
                {
                    if (cmbSeries.SelectedValue != null)
                    {
                        DataTable Data = new DataTable();
                        Data = GetData.GetVoucherNo(cmbSeries.SelectedValue.ToString().Trim(), 1, Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd));
                        foreach (DataRow dr1 in Data.Rows)// Loop over the rows.
                        {
                            //  Store Key Values
                            Vno = Convert.ToInt32(dr1["Vno"].ToString());
                            IsManual = Convert.ToBoolean(dr1["IsManual"].ToString());
                            txtVno.Text = Vno.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);

                }
            }
        }
        /// <summary>
        /// Captures series text, entry date, godown and price list into TempVal, defaulting godown
        /// and price list to 1 when nothing is selected.
        /// </summary>
        private void SaveTempValues()
        {
            TempVal.Series = cmbSeries.Text.Trim();
            TempVal.EntryDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
            TempVal.GodownId = cmbGodown.SelectedValue == null ? 1 : Convert.ToInt32(cmbGodown.SelectedValue);
            TempVal.PriceListId = cmbPriceList.SelectedValue == null ? 1 : Convert.ToInt32(cmbPriceList.SelectedValue);
        }
        private void LoadTempValues()
        {
            cmbSeries.Text = TempVal.Series;
            // TempVal.EntryDate is overwritten with the picker's date first, so the picker keeps
            // its current date rather than a stored one.
            TempVal.EntryDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
            DtpEntryDate.SelectedDate = TempVal.EntryDate;
            cmbGodown.SelectedValue = TempVal.GodownId;
            cmbPriceList.SelectedValue = TempVal.PriceListId;
        }

        private void cmbSeries_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // A new series fetches its next number and moves focus to the entry date.
            if (cmbSeries.SelectedValue != null)
            {
                GetVoucherNo();
                DtpEntryDate.Focus();
            }
        }
        private void Htpl_Unloaded_1(object sender, RoutedEventArgs e)
        {
            // Both unload and closing write TempVal to the defaults file and shut down the whole
            // application, so closing this window ends the program.
            string FilePath;
            FilePath = HorizonMainClass.SftInfo.AppPath + Util.Listname(HorizonMainClass.CompanyInfo.CompanyName) + "-AppDefaults.tmf";
            Util.CreateJSONFromGenericObject(TempVal, FilePath);
            System.Windows.Application.Current.Shutdown();
        }
        private void Htpl_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string FilePath;
            FilePath = HorizonMainClass.SftInfo.AppPath + Util.Listname(HorizonMainClass.CompanyInfo.CompanyName) + "-AppDefaults.tmf";
            Util.CreateJSONFromGenericObject(TempVal, FilePath);
            System.Windows.Application.Current.Shutdown();
        }
        #endregion Others Displays

        #region Function to handle Controls

        /// <summary>
        /// Fills the selected grid row from the fetched item row, then commits the cell and
        /// recomputes totals. Qty comes from the scanned quantity text in thousandths, otherwise 1:
        /// "01500" gives 1.5 and "00250" gives 0.25. Every row in ChildItemDet writes into the same
        /// selected row, so only the last one remains.
        /// </summary>
        private void AddItemToGrid(DataTable ChildItemDet, string Qty = "")
        {
            foreach (DataRow RowChild in ChildItemDet.Rows)
            {
                SalesRetailItemsViewModel CurrRow = (SalesRetailItemsViewModel)ItemsGrid.SelectedItem;
                // Slno is the current count. ReCalculateSlno at save time makes the numbers
                // consecutive.
                CurrRow.Slno = SalesItems.Count;
                CurrRow.ItemName = (string)RowChild["ItemName"];
                CurrRow.OrdSeries = string.Empty;
                CurrRow.ItemId = Convert.ToInt32(RowChild["ItemId"].ToString());
                CurrRow.ItemBaseUnitId = (int)RowChild["UnitId"];
                CurrRow.ItemBaseUnitName = (string)RowChild["UnitName"];
                CurrRow._InputUnitList.Add((string)RowChild["UnitName"]);
                CurrRow._InputUnitList.Add("OUTER");
                CurrRow._InputUnitList.Add("CASES");
                if (Qty != "")
                {
                    CurrRow.Qty = Math.Round((Convert.ToDouble(Qty)/1000), 2);
                }
                else
                {
                    CurrRow.Qty = 1;
                }
                CurrRow.Unit = (string)RowChild["LastSInputUnit"]; //Default Unit Always Base Unit - From PurchaseRate Table
                CurrRow.InputRate = Convert.ToDouble(RowChild["SelRate"]); //frompurchaserate
                CurrRow.MRP = Convert.ToDouble(RowChild["Mrp"]); //PurchaseRate Table
                CurrRow.ItemTaxConfId = (int)RowChild["TaxConfId"]; //From PurchaseRate Table

                CurrRow.SalesMargin = Convert.ToDouble(RowChild["SalesMargin"]); //From PurchaseRate Table
                CurrRow.MarginOnMrp = Convert.ToDouble(RowChild["MarginOnMrp"]); //From PurchaseRate Table

                CurrRow.OuterPerCase = (int)RowChild["OuterPerCase"];
                CurrRow.NosPerOuter = (int)RowChild["NosPerOuter"];
                CurrRow.MaintainBatch = (bool)RowChild["MaintainBatch"];
                CurrRow.MaintainPartNo = (bool)RowChild["MaintainPartNo"];
                CurrRow.MrpTax = (bool)RowChild["MrpTax"];
                CurrRow.MrpInclOfTax = (bool)RowChild["MrpIncTax"];
                CurrRow.TaxableInclusiveOfScheme = (bool)RowChild["TaxableInclusiveOfScheme"];
                // Tax configuration is fetched for ledger 24 and transaction type S, and the row
                // stores it for AccountTotalsCalc.
                CurrRow.TaxConf = GetTaxConf(24, CurrRow.ItemId, CurrRow.ItemTaxConfId, "S");  //Sales Window

                // The base-unit rate comes from DefaultSelRate, while InputRate is the rate for
                // the last sold input unit.
                CurrRow.BaseUnitRate = Convert.ToDouble(RowChild["DefaultSelRate"]);
                CurrRow.LineDiscountAmount = Convert.ToDouble(RowChild["DiscountAmt"]);
                CurrRow.LineDiscountPercent = Convert.ToDouble(RowChild["DiscountPer"]);
                CurrRow.AllowDecimalQty = (bool)RowChild["AllowDecimal"];
                CurrRow.Stock = Convert.ToDouble(RowChild["StockBalance"]);
                ItemsGrid.CommitEdit(DataGridEditingUnit.Cell, true);
                AccountTotalsCalc();
            }
        }
        private bool UpdateQtyOfaRow(int ItemId, double Mrp)
        {
            bool Status = false;
            // Adds 1 to Qty on each row with this item and MRP that is not batch tracked. ToList
            // makes the Select and its side effect run; totals are recomputed afterwards.
            var ABC =
                SalesItems.Where(c => c.ItemId.Equals(ItemId) ? c.MRP.Equals(Mrp) ? !c.MaintainBatch : false : false).Select(c => { c.Qty = c.Qty + 1; return c; }).ToList();
            AccountTotalsCalc();
            return Status;
        }
        private void txtReceivedAmt_PreviewKeyUp_1(object sender, KeyEventArgs e)
        {
            // Totals are recomputed on key up and on focus, so the balance shown tracks what is
            // typed in the received box.
            AccountTotalsCalc();
        }
        private void txtReceivedAmt_GotFocus_1(object sender, RoutedEventArgs e)
        {
            AccountTotalsCalc();
        }
        /// <summary>
        /// Looks up the scheme valid for the item, quantity, bill date and line total. Exactly one
        /// row applies it; zero rows or more than one clear any scheme the row had. Every path
        /// releases the row lock and focuses the row's item column for the next entry.
        /// </summary>
        private void ApplyScheme(DateTime BillDate, SalesRetailItemsViewModel CurRow, int RowIndex)
        {
            string BDate;
            BDate = Convert.ToDateTime(BillDate).ToString("MM/dd/yyyy");
            DataTable Dt = new DataTable();

            Dt = GetData.GetItemSchemeDet(CurRow.ItemId, CurRow.Qty, BDate, CurRow.ItemTotal);

            if (Dt.Rows.Count == 1)
            {
                foreach (DataRow Dr in Dt.Rows)
                {
                    CurRow.SchemeId = Convert.ToInt32(Dr["SchemeId"].ToString());
                    CurRow.LineSchemeAmount = Convert.ToDouble(Dr["DiscAmt"].ToString());
                    CurRow.LineSchemePercent = Convert.ToDouble(Dr["DiscPer"].ToString());
                    // Free stock of the same item goes into this row's FQty; a different free item
                    // gets its own row from NewFreeItem; a zero free quantity means a
                    // discount-only scheme.
                    if (CurRow.ItemId == Convert.ToInt32(Dr["FreeProdId"].ToString()) && Convert.ToDouble(Dr["FreeQty"].ToString()) != 0)
                    {
                        // Scheme Available - By Product and Qty
                        CurRow.FQty = Convert.ToDouble(Dr["FreeQty"].ToString());
                        CurRow.CalculateValues();
                        AccountTotalsCalc();
                        IsEditingRow = false;
                        DataGridCell cell = Dg.GetCell(RowIndex, 1, ItemsGrid);
                        cell.IsSelected = true;
                        cell.Focus();
                    }
                    else if (CurRow.ItemId != Convert.ToInt32(Dr["FreeProdId"].ToString()) && Convert.ToDouble(Dr["FreeQty"].ToString()) != 0)
                    {
                        // Scheme Available - Diff Product and Qty
                        CurRow.CalculateValues();
                        IsEditingRow = false;
                        AccountTotalsCalc();
                        DataGridCell cell = Dg.GetCell(RowIndex, 1, ItemsGrid);
                        cell.IsSelected = true;
                        cell.Focus();
                        NewFreeItem(Convert.ToInt32(Dr["FreeProdId"].ToString()), Convert.ToDouble(Dr["FreeQty"].ToString()), Convert.ToInt32(Dr["SchemeId"].ToString()));
                    }
                    else
                    {
                        // Scheme Available - Discount Only
                        AccountTotalsCalc();
                        IsEditingRow = false;
                        DataGridCell cell = Dg.GetCell(RowIndex, 1, ItemsGrid);
                        cell.IsSelected = true;
                        cell.Focus();
                    }
                }
            }
            else
            {
                if (CurRow.SchemeId != 0)
                {
                    CurRow.SchemeId = 0;
                    CurRow.LineSchemeAmount = 0;
                    CurRow.LineSchemePercent = 0;
                    CurRow.FQty = 0;
                }
                CurRow.CalculateValues();
                AccountTotalsCalc();
                IsEditingRow = false;
                DataGridCell cell = Dg.GetCell(RowIndex, 1, ItemsGrid);
                cell.IsSelected = true;
                cell.Focus();
            }
        }
        /// <summary>
        /// Appends a row for a scheme's free product with FQty and SchemeId set and Qty left at the
        /// view model default. The item is fetched with the fixed arguments 1, 24 and 1, and Slno
        /// is the row count after renumbering, e.g. 3 with three rows.
        /// </summary>
        private void NewFreeItem(long ItemId, double FreeQty, int SchemeId)
        {
            DataTable ChildItemDet = new DataTable();
            ChildItemDet.Clear();
            DataTable ItemDt = GetData.GetMastDataForViewEdit("SalesItemAdd", ItemId, 1, 24, 1);
            ReCalculateSlno();

            foreach (DataRow RowChild in ItemDt.Rows)
            {
                SalesRetailItemsViewModel CurrRow = new SalesRetailItemsViewModel();
                CurrRow.Slno = SalesItems.Count;
                CurrRow.ItemName = (string)RowChild["ItemName"];
                CurrRow.OrdSeries = string.Empty;
                CurrRow.ItemId = Convert.ToInt32(RowChild["ItemId"].ToString());
                CurrRow.ItemBaseUnitId = (int)RowChild["UnitId"];
                CurrRow.ItemBaseUnitName = (string)RowChild["UnitName"];
                CurrRow._InputUnitList.Add((string)RowChild["UnitName"]);
                CurrRow._InputUnitList.Add("OUTER");
                CurrRow._InputUnitList.Add("CASES");
                CurrRow.Unit = (string)RowChild["LastSInputUnit"]; //Default Unit Always Base Unit - From PurchaseRate Table
                CurrRow.InputRate = Convert.ToDouble(RowChild["SelRate"]); //frompurchaserate
                CurrRow.MRP = Convert.ToDouble(RowChild["Mrp"]); //PurchaseRate Table
                CurrRow.ItemTaxConfId = (int)RowChild["TaxConfId"]; //From PurchaseRate Table

                CurrRow.SalesMargin = Convert.ToDouble(RowChild["SalesMargin"]); //From PurchaseRate Table
                CurrRow.MarginOnMrp = Convert.ToDouble(RowChild["MarginOnMrp"]); //From PurchaseRate Table

                CurrRow.OuterPerCase = (int)RowChild["OuterPerCase"];
                CurrRow.NosPerOuter = (int)RowChild["NosPerOuter"];
                CurrRow.MaintainBatch = (bool)RowChild["MaintainBatch"];
                CurrRow.MaintainPartNo = (bool)RowChild["MaintainPartNo"];
                CurrRow.MrpTax = (bool)RowChild["MrpTax"];
                CurrRow.MrpInclOfTax = (bool)RowChild["MrpIncTax"];
                CurrRow.TaxableInclusiveOfScheme = (bool)RowChild["TaxableInclusiveOfScheme"];
                CurrRow.TaxConf = GetTaxConf(24, CurrRow.ItemId, CurrRow.ItemTaxConfId, "S");  //Sales Window

                CurrRow.BaseUnitRate = Convert.ToDouble(RowChild["DefaultSelRate"]);
                CurrRow.LineDiscountAmount = Convert.ToDouble(RowChild["DiscountAmt"]);
                CurrRow.LineDiscountPercent = Convert.ToDouble(RowChild["DiscountPer"]);
                CurrRow.AllowDecimalQty = (bool)RowChild["AllowDecimal"];
                CurrRow.FQty = FreeQty;
                CurrRow.SchemeId = SchemeId;
                SalesItems.Add(CurrRow);   //Add All Rows to Grid


            }
        }
        private void ReCalculatePricelistRate()
        {
            double SellingRate = 0;
            double DiscPer = 0;
            double DiscAmt = 0;
            // On a price-list change, every row's rate and discount are reloaded for its MRP. A
            // row with no matching price keeps its own rate and discount.
            if (SalesItems.Count > 0)
            {
                foreach (SalesRetailItemsViewModel CurRow in SalesItems)
                {
                    DataTable ChildItemDet = new DataTable();
                    // When several price rows come back, the last one wins. Totals are recomputed
                    // after each row, and the price list combo must have a value whenever rows
                    // exist.
                    DataTable Dt = GetData.GetItemMRPWiseListRate(Convert.ToInt32(cmbPriceList.SelectedValue.ToString()), CurRow.ItemId, CurRow.MRP);
                    SellingRate = CurRow.InputRate;
                    DiscPer = CurRow.LineDiscountPercent;
                    DiscAmt = CurRow.LineDiscountAmount;

                    foreach (DataRow Dr in Dt.Rows)// Loop over the rows.
                    {
                        SellingRate = Convert.ToDouble(Dr["SelRate"].ToString().Trim());
                        DiscPer = Convert.ToDouble(Dr["DiscountPercent"].ToString().Trim());
                        DiscAmt = Convert.ToDouble(Dr["DiscountAmount"].ToString().Trim());
                    }
                    CurRow.InputRate = SellingRate;
                    CurRow.LineDiscountAmount = DiscAmt;
                    CurRow.LineDiscountPercent = DiscPer;
                    // Only "OUTER", "CASE" and "CASES" divide the rate. Any other unit text uses
                    // the rate as the base-unit rate.
                    if (CurRow.Unit == "OUTER")
                    {
                        // A NosPerOuter of 0 makes this double division give infinity rather than
                        // throw.
                        CurRow.BaseUnitRate = SellingRate / CurRow.NosPerOuter;
                    }
                    else if (CurRow.Unit == "CASES" || CurRow.Unit == "CASE")
                    {
                        CurRow.BaseUnitRate = SellingRate / (CurRow.NosPerOuter * CurRow.OuterPerCase);
                    }
                    else
                    {
                        CurRow.BaseUnitRate = SellingRate;
                    }

                    AccountTotalsCalc();
                }
            }
        }
        private void cmbPriceList_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // Every price list change reprices all rows, including the changes made by
            // ReFreshScreen and GetLedgerInfo.
            ReCalculatePricelistRate();
        }
        private void cmdRedeemRewards_Click(object sender, RoutedEventArgs e)
        {
            RedeemPoints();
        }    

        /// <summary>
        /// Turns points into money on the charges grid: the Reward Points Reimbursement row gets
        /// points times PrivPointVal (e.g. 50 points at 0.50 gives 25.00), and PointsDebited
        /// records the points for the save. A zero request clears that amount. It needs a positive
        /// balance in the text box and that ledger row in AccTotals.
        /// </summary>
        private void RedeemPoints()
        {
            if (Convert.ToDouble(txtRewardsBalance.Text.ToString()) > 0)
            {
                if (AccTotals.Select("LedgerName = 'Reward Points Reimbursement'").Count() > 0)
                {
                    if (Convert.ToDouble(txtRewardsToRedeem.Text.ToString()) > 0)
                    {
                        (from r in AccTotals.AsEnumerable()
                         where ((string)r["LedgerName"]).Equals("Reward Points Reimbursement")
                         select r).First()
                         ["Amount"] = Convert.ToDouble(txtRewardsToRedeem.Text.ToString()) * PrivPointVal;
                        PointsDebited = Convert.ToDouble(txtRewardsToRedeem.Text.ToString());
                        AccountTotalsCalc();
                    }
                    else
                    {
                        MessageBox.Show("Input Points to redeemed");
                        (from r in AccTotals.AsEnumerable()
                         where ((string)r["LedgerName"]).Equals("Reward Points Reimbursement")
                         select r).First()
                             ["Amount"] = 0;
                        PointsDebited = 0;
                        AccountTotalsCalc();
                    }
                }
                else
                {
                    MessageBox.Show("Reimbursement Ledger not found");
                }
            }
            else
            {
                MessageBox.Show("No points to redeem");
            }
        }
        /// <summary>
        /// On-screen key buttons send their caption in upper case to the focused control through
        /// HorizonMainClass.sendKey.
        /// </summary>
        private void cmdAlphabet_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Input.KeyConverter Cnvrt = new KeyConverter();
            HorizonMainClass.sendKey(((System.Windows.Controls.Button)sender).Content.ToString().ToUpper());
        }
        /// <summary>
        /// Raises KeyDown on this window for the given key, using the presentation source of the
        /// focused element.
        /// </summary>
        private void Send(Key _Key)
        {
            var key = _Key;
            var target = Keyboard.FocusedElement;
            var routedEvent = Keyboard.KeyDownEvent;

            RaiseEvent(new KeyEventArgs(Keyboard.PrimaryDevice, PresentationSource.FromVisual((Visual)Keyboard.FocusedElement), 0, key) { RoutedEvent = Keyboard.KeyDownEvent });

        }
        /// <summary>
        /// Pushes a PreviewKeyDown for the key through the InputManager, as if it had been typed.
        /// It does nothing when there is no keyboard device or active source.
        /// </summary>
        public static void FireKeyboard(Key key)
        {
            if (Keyboard.PrimaryDevice != null)
            {
                if (Keyboard.PrimaryDevice.ActiveSource != null)
                {
                    var e = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, key) { RoutedEvent = Keyboard.PreviewKeyDownEvent };
                    InputManager.Current.ProcessInput(e);
                }
            }
        }

        #endregion Function to handle Controls

        #region Mouse Handlers

        /// <summary>
        /// Double-click counterpart of Enter in the lookup popup: it fills the editing row from the
        /// clicked item's barcode. Unlike the Enter path, it does not open the batch dialog.
        /// </summary>
        private void ItemsChildDisplayGrid_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            int Row = 0;
            if (_currentEditingRow != null)
            {
                DataTable ChildItemDet = new DataTable();
                DataRowView Drv = ItemsChildDisplayGrid.CurrentCell.Item as DataRowView;
                long Barcode = 0;
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                Row = Dg.FindRowIndex(_currentEditingRow);

                DataGridCell cell = Dg.GetCell(Row, 5, ItemsGrid);
                cell.IsSelected = true;
                cell.Focus();

                DataTable ItemDt = new DataTable();
                Barcode = Convert.ToInt64(Drv.Row["Barcode"].ToString());
                ItemDt = GetData.GetMastDataForViewEdit("SalesBCodeItemAdd", Barcode, Convert.ToInt32(cmbPriceList.SelectedValue.ToString()), 24, 1);
                ReCalculateSlno();
                AddItemToGrid(ItemDt);
                ItemLookUp = false;
            }
            ItemLookUp = false;

        }

        /// <summary>
        /// Double-click loads the history bill for update into the current screen, as Enter does.
        /// </summary>
        private void PurchaseHistoryDisplayGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            FlOSalesHistory.IsOpen = false;
            DataRowView drv = PurchaseHistoryDisplayGrid.CurrentCell.Item as DataRowView;
            if (drv != null)
            {
                int TransId = 0;
                AddData.Focus();
                TransId = Convert.ToInt32(drv.Row["SalesId"].ToString());
                LoadScreenData(TransId);
                cmdSave.Content = "Update";
            }
        }
        /// <summary>
        /// Double-click copies the chosen pending order into the bill, as Enter does.
        /// </summary>
        private void POrdDisplayGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            FlOPendingOrders.IsOpen = false;
            DataRowView drv = POrdDisplayGrid.CurrentCell.Item as DataRowView;
            if (drv != null)
            {
                int TransId = 0;
                AddData.Focus();
                TransId = Convert.ToInt32(drv.Row["SalesOrderId"].ToString());
                LoadScreenData(TransId, true);
            }
        }
        /// <summary>
        /// Unlike Enter on the search grid, the screen is not reset first, so the loaded rows are
        /// added to those already there.
        /// </summary>
        private void SearchDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            FlOSalesHistory.IsOpen = false;
            DataRowView drv = SearchDataGrid.CurrentCell.Item as DataRowView;
            if (drv != null)
            {
                int TransId = 0;
                TransId = Convert.ToInt32(drv.Row["SalesId"].ToString());
                LoadScreenData(TransId);
                AddData.Focus();
                cmdSave.Content = "Update";
            }
        }
        #endregion Mouse Handlers
                
        #region Quick Orders
        private void cmdSalesOrdQuickWindow_Click(object sender, RoutedEventArgs e)
        {
            // The quick order dialog receives the user's access level so it can apply the same
            // rights.
            DlgSalesOrdQuickWIndow.ShowHandlerDialog("Quick Sales Order Window", UserAccessLevel);
        }
        /// <summary>
        /// Lists pending orders for the bill date and current customer. The chosen order ids have
        /// their lines appended and totals recomputed; an empty choice or no orders shows a
        /// message.
        /// </summary>
        private void cmdCustPendingOrd_Click(object sender, RoutedEventArgs e)
        {
            DataTable PendingOrder = new DataTable();
            string BDate = Convert.ToDateTime(DtpEntryDate.SelectedDate).ToString("MM/dd/yyyy");
            PendingOrder = GetData.GetPendingSalesOrderDayCustItemWise(BDate, PrivCustId, true);

            if (PendingOrder.Rows.Count > 0)
            {
                List<int> Grnnos = DlgOrderList.ShowHandlerDialog("Customer Wise Pending Order", PendingOrder);
                if (Grnnos.Count > 0)
                {
                    LoadPendingOrdItemData(Grnnos);
                    AccountTotalsCalc();
                }
                else
                    MessageBox.Show("No Rows Selected");
            }
            else
            {
                MessageBox.Show("No Pending Orders");
            }
        }
        /// <summary>
        /// Appends each selected order line as a bill row linked to its order, with the tax
        /// configuration for the current customer, then renumbers all rows.
        /// </summary>
        private void LoadPendingOrdItemData(List<int> GrnLst)
        {
            DataTable ChildItemDet = new DataTable();
            DataTable ChildDataView = GetData.GetSalesOrderItemDetOrderItemWise(GrnLst);            
            foreach (DataRow ChildData in ChildDataView.Rows)
            {
                SalesRetailItemsViewModel NewItem = new SalesRetailItemsViewModel();

                NewItem.Slno = (int)ChildData["Slno"];
                NewItem.ItemName = ChildData["ItemName"].ToString().Trim();
                NewItem.ItemId = (int)ChildData["ItemId"];
                NewItem.ItemBaseUnitId = (int)ChildData["ItemBaseUnitId"];
                NewItem.ItemBaseUnitName = ChildData["ItemBaseUnitName"].ToString().Trim();
                NewItem._InputUnitList.Add(ChildData["ItemBaseUnitName"].ToString().Trim());
                NewItem._InputUnitList.Add("OUTER");
                NewItem._InputUnitList.Add("CASES");
                NewItem.Unit = ChildData["Unit"].ToString().Trim();
                NewItem.MRP = Convert.ToDouble(ChildData["Mrp"]);
                NewItem.ItemTaxConfId = (int)ChildData["ItemTaxConfId"];
                NewItem.SalesMargin = Convert.ToDouble(ChildData["SalesMargin"]);
                NewItem.MarginOnMrp = Convert.ToDouble(ChildData["MarginOnMrp"]);
                NewItem.OuterPerCase = (int)ChildData["OuterPerCase"];
                NewItem.NosPerOuter = (int)ChildData["NosPerOuter"];
                NewItem.MaintainBatch = (bool)ChildData["MaintainBatch"];
                NewItem.MaintainPartNo = (bool)ChildData["MaintainPartNo"];
                NewItem.MrpTax = (bool)ChildData["MrpTax"];
                NewItem.MrpInclOfTax = (bool)ChildData["MrpInclOfTax"];
                NewItem.OrdSeries = ChildData["Series"].ToString().Trim();
                NewItem.OrdVno = (int)ChildData["Vno"];
                NewItem.OrdFinYear = (int)ChildData["FinYear"];
                NewItem.OrderMrp = Convert.ToDouble(ChildData["Mrp"]);
                NewItem.OrderRate = Convert.ToDouble(ChildData["InputRate"]);
                NewItem.OrderQty = Convert.ToDouble(ChildData["Qty"]);
                NewItem.Stock = Convert.ToDouble(ChildData["Stock"]);
                NewItem.TaxableInclusiveOfScheme = (bool)ChildData["TaxableInclusiveOfScheme"];
                NewItem.Qty = Convert.ToDouble(ChildData["Qty"]);
                NewItem.FQty = Convert.ToDouble(ChildData["FreeQty"]);
                NewItem.RplQty = Convert.ToDouble(ChildData["RplQty"]);
                NewItem.InputRate = Convert.ToDouble(ChildData["InputRate"]);
                NewItem.LineDiscountPercent = Convert.ToDouble(ChildData["LineDiscountPercent"]);
                NewItem.LineDiscountAmount = Convert.ToDouble(ChildData["LineDiscountAmount"]);
                NewItem.LineSchemePercent = Convert.ToDouble(ChildData["LineSchemePercent"]);
                NewItem.LineSchemeAmount = Convert.ToDouble(ChildData["LineSchemeAmount"]);
                NewItem.PriceListId = (int)ChildData["PriceListId"];
                NewItem.SchemeId = (int)ChildData["SchemeId"];
                NewItem.Cost = Convert.ToDouble(ChildData["Cost"]);
                NewItem.SalesOrderItemUID = (int)ChildData["SalesOrderItemUID"];
                NewItem.TaxConf = GetTaxConf(PrivCustId, NewItem.ItemId, NewItem.ItemTaxConfId, "S");
                NewItem.CalculateValues();
                SalesItems.Add(NewItem);
            }
            ReCalculateSlno();
        }
        #endregion Quick Orders
                
        #region Ledger Getlines

        private void cmbCustomer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Choosing a customer makes it the bill's customer and applies its ledger details.
            if (cmbCustomer.SelectedValue != null)
            {
                PrivCustId = Convert.ToInt32(cmbCustomer.SelectedValue.ToString());
                GetLedgerInfo(PrivCustId);
            }
        }
        /// <summary>
        /// Double-click counterpart of Enter in the master list grid: a nonzero id loads that bill
        /// for update.
        /// </summary>
        private void MouseDoubleClickHandlerDataGrid(object sender, MouseButtonEventArgs e)
        {
            try
            {
                HTextBox Src = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                e.Handled = true;
                var GetValue = WinCntrl.DataGridEnterKeyFlowHandler(Src, DisplayGrid);
                if (GetValue != 0)
                {
                    LoadScreenData(Convert.ToInt32(GetValue));
                    cmdSave.Content = "Update";
                    DisplayGrid.GridContentName = string.Empty;
                    Src.MoveFocus(new System.Windows.Input.TraversalRequest(FocusNavigationDirection.Next));
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        private void ItemsChildDisplayGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        /// <summary>
        /// Reads the customer's ledger details into LedgerInfo from the first table returned. For a
        /// new bill (caption not Update), it switches to the customer's price list and reprices the
        /// rows, selects the customer, and picks the customer's sales series when one is set. An
        /// updated bill keeps what was loaded.
        /// </summary>
        private void GetLedgerInfo(long LedgerId)
        {
            DataTable Tmp = new DataTable();
            Tmp = GetData.GetLedgerIdInfoForSales(LedgerId).Tables[0];
            foreach (DataRow Dr in Tmp.Rows)// Loop over the rows.
            {
                LedgerInfo.LedgerName = Dr["LedgerName"].ToString().Trim();
                LedgerInfo.Address = Dr["Add1"].ToString().Trim();
                LedgerInfo.Tin = Dr["TinNo"].ToString().Trim();
                LedgerInfo.BillWiseCreditLimit = Convert.ToDouble(Dr["BillWiseCreditLimit"].ToString());
                LedgerInfo.BillWiseCreditDays = Convert.ToInt32(Dr["BillWiseCreditDays"].ToString());
                LedgerInfo.OverallCreditLimit = Convert.ToDouble(Dr["OverallCreditLimit"].ToString());
                LedgerInfo.MaxNoOfPendingBills = Convert.ToInt32(Dr["MaxNoOfPendingBills"].ToString());
                LedgerInfo.SeriesWiseBlocking = Convert.ToBoolean(Dr["SeriesWiseBlocking"].ToString());
                LedgerInfo.BalAmt = Convert.ToDouble(Dr["BalAmt"].ToString());
                LedgerInfo.PriceListId = Convert.ToInt32(Dr["PriceListId"].ToString());
                LedgerInfo.PriceListName = Dr["PriceListName"].ToString();
                LedgerInfo.CustomerEmail = Dr["EmailId"].ToString();
                LedgerInfo.PendingBillCount = Convert.ToInt32(Dr["PendingBillCount"].ToString());
                LedgerInfo.PendingBillDayCount = Convert.ToInt32(Dr["PendingBillDayCount"].ToString());
                LedgerInfo.SalesBillSeries = Dr["SalesBillSeries"].ToString();
                LedgerInfo.PurchaseBillSeries = Dr["PurchaseBillSeries"].ToString();
            }

            if (cmdSave.Content.ToString() != "Update")
            {
                cmbPriceList.SelectedValue = LedgerInfo.PriceListId;
                ReCalculatePricelistRate();
            }
            if (cmdSave.Content.ToString() != "Update")
            {
                cmbCustomer.SelectedValue = LedgerId;
            }
            if (cmdSave.Content.ToString() != "Update")
            {
                if (LedgerInfo.SalesBillSeries != "")
                {
                    cmbSeries.SelectedValue = LedgerInfo.SalesBillSeries;
                }
            }
        
        }
        #endregion Ledger Getlines

        #region Batches/ Expiry
        /// <summary>
        /// Lists batch-wise stock of the item in the selected godown, or godown 1 when none is
        /// selected, converting decimal MRP, rate and quantity to double for the batch dialog.
        /// </summary>
        private List<ItemBatchWiseInfo> GetBatches(int ItemId)
        {
            int GodownId = cmbGodown.SelectedValue == null ? 1 : Convert.ToInt32(cmbGodown.SelectedValue);
            List<ItemBatchWiseInfo> BtchInfo = new List<ItemBatchWiseInfo>();
            DataTable Dt = new DataTable();
            Dt = GetData.GetItemBatchWiseStock(ItemId, GodownId);
            List<ItemBatchWiseInfo> myList = new List<ItemBatchWiseInfo>();
            return myList = (from b in Dt.AsEnumerable()
                             select new
                             {
                                 Mrp = Convert.ToDouble(b.Field<decimal>("Mrp")),
                                 BatchName = b.Field<string>("BatchName"),
                                 ExpiryDate = b.Field<string>("ExpiryDate"),
                                 ManufacturingDate = b.Field<string>("ManufacturingDate"),
                                 SellingRate = Convert.ToDouble(b.Field<decimal>("SellingRate")),
                                 Quantity = Convert.ToDouble(b.Field<decimal>("Quantity")),
                                 BatchId = Convert.ToInt32(b.Field<int>("BatchId"))
                             }).Select(
                                x => new ItemBatchWiseInfo
                                {
                                    Mrp = x.Mrp,
                                    BatchName = x.BatchName,
                                    ExpiryDate = x.ExpiryDate,
                                    ManufacturingDate = x.ManufacturingDate,
                                    SellingRate = x.SellingRate,
                                    Quantity = x.Quantity,
                                    BatchId = x.BatchId
                                }).ToList();

        }
        /// <summary>
        /// A batch-tracked row whose BatchId is 1 counts as unallocated and blocks the save.
        /// </summary>
        private bool ValidateBatches()
        {
            bool IsValid = true;
            if (SalesItems.Where(b => b.MaintainBatch && b.BatchId == 1).ToList().Count > 0)
            {
                IsValid = false;
            }
            return IsValid;
        }

        #endregion Batches/ Expiry
        
        /// <summary>
        /// True when some row has this item id and MRP and is not batch tracked; the nested
        /// conditionals read as item match and MRP match and not batch tracked. A scanned
        /// batch-tracked item is therefore never merged into an existing row.
        /// </summary>
        private bool ChkForDuplicateItem(int ItemId, double Mrp)
        {
            bool Status = false;
            if (SalesItems.Where(b => b.ItemId.Equals(ItemId) ? b.MRP.Equals(Mrp) ? !b.MaintainBatch : false : false).Select(b => new { ItemId = b.ItemId }).ToList().Count > 0)
            {
                Status = true;
            }

            return Status;
        }

        private void cmbGodown_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
