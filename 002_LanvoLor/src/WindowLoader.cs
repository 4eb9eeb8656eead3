/*
 * Opens application screens by name. The two OpenWindow overloads and QuickCreationAlteration turn
 * a screen name, a transaction type number or a lookup tag into a screen class name, store the
 * record id and parent window in fields, and call ShowWindow. ShowWindow brings forward an open
 * window whose type name matches, handing it the stored id and owner, and otherwise calls
 * LoadScreen. LoadScreen gets the user's rights string from UserRgtd, stops with a message on
 * "INSUFFICIENT RIGHTS", and otherwise builds, configures and shows the matching window. The
 * shared fields hold the values of the most recent public call.
 */
using System;
using System.Windows;
using System.ComponentModel;

namespace LanvoLor
{
    /// <summary>
    /// Keeps no list of the windows it opens. ShowWindow scans Application.Current.Windows on every
    /// call, so a screen opened by any loader instance, or by other code, counts as already open.
    /// </summary>
    public class WindowLoader
    {
        /// <summary>
        /// Used only to log exceptions thrown while LoadScreen builds a window.
        /// </summary>
        HUtil Util = new HUtil();
        /// <summary>
        /// Supplies the per-screen rights string for non-technical users in UserRgtd.
        /// </summary>
        FetchData GetData = new FetchData();
        /// <summary>
        /// Record id for the screen being opened. Every public entry point overwrites it before
        /// calling ShowWindow, and both the reuse path and LoadScreen read it from here instead of
        /// from a parameter.
        /// </summary>
        private int RecordId;
        /// <summary>
        /// Owner for the screen being opened. A reused window gets it at once. A newly loaded
        /// window is first owned by the application's main window and is handed this owner only
        /// when it starts closing.
        /// </summary>
        private Window ParentWindow;


        /// <summary>
        /// Opens a screen by its class name directly. The name must equal an open window's type
        /// name or a case label in LoadScreen exactly; otherwise LoadScreen finds no case for it.
        /// </summary>
        public void OpenWindow(string ScreenName, int _RecordId, Window _ParentWindow)
        {
            // Both fields are set before ShowWindow because ShowWindow and LoadScreen take only
            // the name and read the rest from fields.
            RecordId = _RecordId;
            ParentWindow = _ParentWindow;
            ShowWindow(ScreenName);
        }
        /// <summary>
        /// Opens the voucher screen for a transaction type number. RecordId and ParentWindow are
        /// stored before the lookup, so they change even when no screen is found.
        /// </summary>
        public void OpenWindow(int TrnId, int _RecordId, Window _ParentWindow)
        {
            ParentWindow = _ParentWindow;
            // Starts empty so a TrnId with no case below falls through to the "No Screen Mapping"
            // message.
            string ScreenName = "";
            RecordId = _RecordId;
            // Maps TransTypes values to screen class names. Receipt_RC and ExpenseLedger map
            // explicitly to an empty name, which is treated the same as an unknown value. Each
            // non-empty name here has a matching case in LoadScreen.
            switch (TrnId)
            {
                case (int)TransTypes.Sales:
                    ScreenName = "frmSales";
                    break;
                case (int)TransTypes.Purchase:
                    ScreenName = "frmPurchase";
                    break;
                case (int)TransTypes.CreditNote:
                    ScreenName = "frmCreditNote";
                    break;
                case (int)TransTypes.DebitNote:
                    ScreenName = "frmDebitNote";
                    break;
                case (int)TransTypes.Reciept_RAG:
                    ScreenName = "frmReciept";
                    break;
                case (int)TransTypes.Payment_PV:
                    ScreenName = "frmPayment";
                    break;
                case (int)TransTypes.SalesOrder:
                    ScreenName = "frmSalesOrder";
                    break;
                case (int)TransTypes.PurchaseOrder:
                    ScreenName = "frmPurchaseOrder";
                    break;
                case (int)TransTypes.Receipt_RC:
                    ScreenName = "";
                    break;
                case (int)TransTypes.StockJournal:
                    ScreenName = "frmStockJournal";
                    break;
                case (int)TransTypes.NJournal:
                    ScreenName = "frmJournal";
                    break;
                case (int)TransTypes.ManufacturingJournals:
                    ScreenName = "frmManufacturingVch";
                    break;
                case (int)TransTypes.ExpenseLedger:
                    ScreenName = "";
                    break;
                case (int)TransTypes.GoodsReceiptNote:
                    ScreenName = "frmGoodsReceiptNote";
                    break;
                case (int)TransTypes.DeliveryNote:
                    ScreenName = "frmDeliveryNote";
                    break;
            }
            // An empty name means the type has no screen. The user sees a message, and neither the
            // open-window scan nor the rights check runs.
            if (ScreenName != "")
            {
                ShowWindow(ScreenName);
            }
            else
            {
                MessageBox.Show("No Screen Mapping");
            }
        }
        /// <summary>
        /// Opens the master screen behind a lookup tag, either with the caller's record id or with
        /// 0, depending on Cmd. Several tags share one screen, so the resulting window is the same
        /// whichever of them was used.
        /// </summary>
        public void QuickCreationAlteration(string TagName, int _RecordId, string Cmd, Window _ParentWindow)
        {
            ParentWindow = _ParentWindow;
            // Starts empty so that an unknown tag, like a tag mapped to an empty name, ends in the
            // message at the bottom.
            string ScreenName = string.Empty;
            // Only the exact, case-sensitive command "Alter" passes the caller's record id. Any
            // other value, including null or "alter", sets RecordId to 0.
            if (Cmd == "Alter")
            {
                RecordId = _RecordId;
            }
            else
            {
                RecordId = 0;
            }
            // Tags are matched exactly and case-sensitively. For example, "items" matches no case
            // and produces the "No Screen Mapping" message rather than opening frmItem.
            switch (TagName)
            {
                case ("Items"):
                    ScreenName = "frmItem";
                    break;
                case ("ComCode"):
                    ScreenName = "";
                    break;
                case ("TaxConf"):
                    ScreenName = "frmTaxConfigManager";
                    break;
                case ("ICat"):
                    ScreenName = "frmItemCategory";
                    break;
                case ("IGrp"):
                    ScreenName = "frmItemGroup";
                    break;
                case ("IUnit"):
                    ScreenName = "frmUnit";
                    break;
                case ("Customer"):
                    ScreenName = "frmCustomer";
                    break;
                case ("Area"):
                    ScreenName = "frmArea";
                    break;
                case ("State"):
                    ScreenName = "";
                    break;
                case ("Route"):
                    ScreenName = "frmRoute";
                    break;
                case ("Godown"):
                    ScreenName = "frmGodown";
                    break;
                case ("CustCat"):
                    ScreenName = "frmCustomerCategory";
                    break;
                // This value must stay spelled "fmCustomerGroup". LoadScreen's case label, the
                // open-window check and the rights lookup all compare against that exact name.
                case ("CustGroup"):
                    ScreenName = "fmCustomerGroup";
                    break;
                case ("Supplier"):
                    ScreenName = "frmSupplier";
                    break;
                // Employee, Salesman and Deliveryman all resolve to frmEmployee. Only the record
                // id passed in differs between them.
                case ("Employee"):
                    ScreenName = "frmEmployee";
                    break;
                case ("Salesman"):
                    ScreenName = "frmEmployee";
                    break;
                case ("Deliveryman"):
                    ScreenName = "frmEmployee";
                    break;
                case ("EmployeeCat"):
                    ScreenName = "";
                    break;
                case ("PriceList"):
                    ScreenName = "frmPriceList";
                    break;
                case ("AccountHead"):
                    ScreenName = "";
                    break;
                case ("Ledger"):
                    ScreenName = "frmLedger";
                    break;
                case ("Series"):
                    ScreenName = "";
                    break;
                case ("Transaction"):
                    ScreenName = "";
                    break;
                // Bank accounts open in the ledger screen, the same one used by the Ledger and
                // LedgerWithFilter tags.
                case ("Bank"):
                    ScreenName = "frmLedger";
                    break;
                // Source and destination godown tags both open frmGodown, as does the plain Godown
                // tag.
                case ("SourceGodown"):
                    ScreenName = "frmGodown";
                    break;
                case ("DestinationGodown"):
                    ScreenName = "frmGodown";
                    break;
                case ("ComponentProduct"):
                    ScreenName = "";
                    break;
                case ("ProductComposition"):
                    ScreenName = "";
                    break;
                // Filtered variants map to the same screens as their unfiltered tags. No filter
                // value is passed on from here, only the screen name and record id.
                case ("ItemWithFilter"):
                    ScreenName = "frmItem";
                    break;
                case ("LedgerWithFilter"):
                    ScreenName = "frmLedger";
                    break;
                case ("User"):
                    ScreenName = "frmUser";
                    break;
                case ("BarcodeTemplate"):
                    ScreenName = "";
                    break;
                case ("Device"):
                    ScreenName = "";
                    break;
                case ("TaxType"):
                    ScreenName = "";
                    break;
                case ("TaxConfigComponents"):
                    ScreenName = "";
                    break;
                case ("UQC"):
                    ScreenName = "";
                    break;
                case ("RewardsSlab"):
                    ScreenName = "";
                    break;

            }
            // Follows the same empty-name rule as the TrnId overload: no screen, no rights query,
            // just the message.
            if (ScreenName != "")
            {
                ShowWindow(ScreenName);
            }
            else
            {
                MessageBox.Show("No Screen Mapping");
            }

        }

        /// <summary>
        /// Shows the screen whose class name is given, reusing an open window when one matches. The
        /// rights check lives only in LoadScreen, so bringing forward an already open window does
        /// not query rights again.
        /// </summary>
        private void ShowWindow(string className)
        {
            Boolean blnIsOpen = false;
            // Placeholder until a matching open window is found. It is replaced in the loop and is
            // only used when blnIsOpen becomes true.
            Window win = new HWindow();
            try
            {
                // Scans every window of the application, not just those opened by this class, and
                // stops at the first match.
                foreach (Window wndw in Application.Current.Windows)
                {
                    // The match uses the text after the last '.' in the window's ToString result.
                    // For a string such as "LanvoLor.frmSales" the last segment is "frmSales". A
                    // string with no '.' gives a one-element array, so the whole string is
                    // compared.
                    string[] fullClassName = wndw.ToString().Split('.');
                    // The comparison is ordinal and case-sensitive, so a request for "frmsales"
                    // does not match an open frmSales window.
                    if (fullClassName[fullClassName.Length - 1] == className)
                    {
                        blnIsOpen = true;
                        win = wndw;
                        break;
                    }
                }
                // No open window matched, so a new one is built.
                if (blnIsOpen == false)
                {
                    try
                    {
                        // Exceptions from building the window are caught here and logged through
                        // Util.ErrLogger with the screen name. They do not reach the outer
                        // handler's message box.
                        LoadScreen(className);
                    }
                    catch (Exception ex)
                    {
                        Util.ErrLogger(ex.Message.ToString(), className, true);
                    }
                }
                // Brings the existing window forward instead of opening a second copy of the same
                // screen.
                if (blnIsOpen == true)
                {


                    // Repeats the scan to find the match again. The settings below are applied to
                    // win, which already holds the window found by the first loop.
                    foreach (Window wndw in Application.Current.Windows)
                    {
                        string[] tmpFullClassName = wndw.ToString().Split('.');
                        if (tmpFullClassName[tmpFullClassName.Length - 1] == className)
                        {
                            // The open window receives the latest RecordId, so a second request
                            // for the same screen passes its new record id to the window already
                            // on screen.
                            win.TransactionId = RecordId;
                            // Restores a minimized or maximized window to normal size before it is
                            // activated.
                            win.WindowState = WindowState.Normal;
                            // Unlike a freshly loaded window, a reused one takes ParentWindow as
                            // its owner immediately.
                            win.Owner = ParentWindow;
                            win.Activate();
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches errors from the window scan and from updating or activating a reused
                // window. Errors from LoadScreen were already handled by the inner catch.
                MessageBox.Show("Error Occured While Showing Window." + "\n" + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }
        /// <summary>
        /// Checks rights, then builds the window for the given class name, wires its closing
        /// handler and shows it. Every new window is owned by the application's main window while
        /// it is open and is handed to ParentWindow as owner when it starts closing.
        /// </summary>
        private void LoadScreen(string ScreenName)
        {
            string Rights = string.Empty;
            // The rights string is both the access decision below and the value passed to most
            // screen constructors.
            Rights = UserRgtd(ScreenName);
            // Only this exact string blocks the screen. Any other value, including an empty
            // string, lets the window be built.
            if (Rights != "INSUFFICIENT RIGHTS")
            {
                // Used when ScreenName matches no case below, so the steps after the switch always
                // have a window object to work on.
                Window hwindow = new HWindow();
                // Case labels are the screen class names that the mapping methods and callers pass
                // in. Every name produced by OpenWindow's TrnId mapping and by
                // QuickCreationAlteration has a case here.
                switch (ScreenName)
                {
                    // Voucher Register Screens
                    case "frmCreditNoteRegister":
                        // Most cases follow one pattern: build the screen with the rights string,
                        // make the main window its owner, copy RecordId into TransactionId, and
                        // store it in hwindow for the shared closing and show steps.
                        frmCreditNoteRegister openCreditNoteRegister = new frmCreditNoteRegister(Rights);
                        openCreditNoteRegister.Owner = Application.Current.MainWindow;
                        openCreditNoteRegister.TransactionId = RecordId;
                        hwindow = openCreditNoteRegister;
                        break;

                    // Item Screens
                    case "frmTaxConfigManager":
                        frmTaxConfigManager openTaxConfigManager = new frmTaxConfigManager(Rights);
                        openTaxConfigManager.Owner = Application.Current.MainWindow;
                        openTaxConfigManager.TransactionId = RecordId;
                        hwindow = openTaxConfigManager;
                        break;
                    case "frmItemsBulkEdit":
                        frmItemsBulkEdit openfrmItemsBulkEdit = new frmItemsBulkEdit(Rights);
                        openfrmItemsBulkEdit.Owner = Application.Current.MainWindow;
                        openfrmItemsBulkEdit.TransactionId = RecordId;
                        hwindow = openfrmItemsBulkEdit;
                        break;
                    case "frmSalesOrderProcessing":
                        frmSalesOrderProcessing openfrmSalesOrderProcessing = new frmSalesOrderProcessing(Rights);
                        openfrmSalesOrderProcessing.Owner = Application.Current.MainWindow;
                        openfrmSalesOrderProcessing.TransactionId = RecordId;
                        hwindow = openfrmSalesOrderProcessing;
                        break;
                    case "frmPurchaseRegister":
                        frmPurchaseRegister openPurReg = new frmPurchaseRegister(Rights);
                        openPurReg.Owner = Application.Current.MainWindow;
                        openPurReg.TransactionId = RecordId;
                        hwindow = openPurReg;
                        break;
                    case "frmPurchaseOrderRegister":
                        frmPurchaseOrderRegister openPurOrderReg = new frmPurchaseOrderRegister(Rights);
                        openPurOrderReg.Owner = Application.Current.MainWindow;
                        openPurOrderReg.TransactionId = RecordId;
                        hwindow = openPurOrderReg;
                        break;
                    case "frmSalesOrderRegister":
                        frmSalesOrderRegister openSalesOrderReg = new frmSalesOrderRegister(Rights);
                        openSalesOrderReg.Owner = Application.Current.MainWindow;
                        openSalesOrderReg.TransactionId = RecordId;
                        hwindow = openSalesOrderReg;
                        break;
                    // Dashboard pages, each shown in the dashboard viewer under its own name
                    case "PgeSalesSummary": case "PgeCatWiseNonBilledItems": case "PgeOverDueBills": case "PgePurchaseSummary":
                    case "PgeRouteWiseNonBilledCounters": case "PgeSalesRouteWise": case "PgeCustomerPerformance": case "PgeItemReorderList":
                        frmDashBoardViewer openDashBoard = new frmDashBoardViewer(ScreenName);
                        openDashBoard.Owner = Application.Current.MainWindow;
                        hwindow = openDashBoard;
                        break;
                    //Company
                    case "frmCompany":
                        // frmCompany is built without the rights string, although rights were
                        // still checked above.
                        frmCompany openCompany = new frmCompany();
                        openCompany.Owner = Application.Current.MainWindow;
                        openCompany.TransactionId = RecordId;
                        hwindow = openCompany;
                        break;
                    //horizon mobility
                    case "frmHorizonMobility":
                        frmHorizonMobility openfrmHorizonMobility = new frmHorizonMobility(Rights);
                        openfrmHorizonMobility.Owner = Application.Current.MainWindow;
                        openfrmHorizonMobility.TransactionId = RecordId;
                        hwindow = openfrmHorizonMobility;
                        break;
                    //GRN
                    case "frmGoodsReceiptNote":
                        frmGoodsReceiptNote openfrmGoodsReceiptNote = new frmGoodsReceiptNote(Rights);
                        openfrmGoodsReceiptNote.Owner = Application.Current.MainWindow;
                        openfrmGoodsReceiptNote.TransactionId = RecordId;
                        hwindow = openfrmGoodsReceiptNote;
                        break;
                    //Delivery
                    case "frmDeliveryNote":
                        frmDeliveryNote openfrmDeliveryNote = new frmDeliveryNote(Rights);
                        openfrmDeliveryNote.Owner = Application.Current.MainWindow;
                        openfrmDeliveryNote.TransactionId = RecordId;
                        hwindow = openfrmDeliveryNote;
                        break;

                    //ManufacturingVch
                    case "frmManufacturingVch":
                        frmManufacturingVch openfrmManufacturingVch = new frmManufacturingVch(Rights);
                        openfrmManufacturingVch.Owner = Application.Current.MainWindow;
                        openfrmManufacturingVch.TransactionId = RecordId;
                        hwindow = openfrmManufacturingVch;
                        break;

                    //ItemComposition
                    case "frmItemComposition":
                        frmItemComposition openfrmItemComposition = new frmItemComposition(Rights);
                        openfrmItemComposition.Owner = Application.Current.MainWindow;
                        openfrmItemComposition.TransactionId = RecordId;
                        hwindow = openfrmItemComposition;
                        break;

                    // Report Screens
                    case "frmStockRpt":
                        // This local variable has the same name as its type. C# resolves the
                        // member accesses below to the local instance.
                        frmStockRpt frmStockRpt = new frmStockRpt(Rights);
                        frmStockRpt.Owner = Application.Current.MainWindow;
                        frmStockRpt.TransactionId = RecordId;
                        hwindow = frmStockRpt;
                        break;
                    case "frmStatistics":
                        frmStatistics openfrmStatistics = new frmStatistics(Rights);
                        openfrmStatistics.Owner = Application.Current.MainWindow;
                        openfrmStatistics.TransactionId = RecordId;
                        hwindow = openfrmStatistics;
                        break;
                    case "frmVatRpts":
                        frmVatRpts openfrmVatRpts = new frmVatRpts(Rights);
                        openfrmVatRpts.Owner = Application.Current.MainWindow;
                        openfrmVatRpts.TransactionId = RecordId;
                        hwindow = openfrmVatRpts;
                        break;
                    case "frmFinancialRpt":
                        frmFinancialRpt openfrmFinancialRpt = new frmFinancialRpt(Rights);
                        openfrmFinancialRpt.Owner = Application.Current.MainWindow;
                        openfrmFinancialRpt.TransactionId = RecordId;
                        hwindow = openfrmFinancialRpt;
                        break;
                    case "frmLedgerStatementRpt":
                        frmLedgerStatementRpt frmLedgerStatementRpt = new frmLedgerStatementRpt(Rights);
                        frmLedgerStatementRpt.Owner = Application.Current.MainWindow;
                        frmLedgerStatementRpt.TransactionId = RecordId;
                        hwindow = frmLedgerStatementRpt;
                        break;
                    case "frmOutstandingRpt":
                        frmOutstandingRpt frmOutstandingRpt = new frmOutstandingRpt(Rights);
                        frmOutstandingRpt.Owner = Application.Current.MainWindow;
                        frmOutstandingRpt.TransactionId = RecordId;
                        hwindow = frmOutstandingRpt;
                        break;
                    
                    // Transaction Screens
                    case "frmStockJournal":
                        // Transaction screens here are the targets of the TransTypes mapping in
                        // OpenWindow.
                        frmStockJournal openStockJournal = new frmStockJournal(Rights);
                        openStockJournal.Owner = Application.Current.MainWindow;
                        openStockJournal.TransactionId = RecordId;
                        hwindow = openStockJournal;
                        break;
                    case "frmPayment":
                        frmPayment openPayment = new frmPayment(Rights);
                        openPayment.Owner = Application.Current.MainWindow;
                        openPayment.TransactionId = RecordId;
                        hwindow = openPayment;
                        break;
                    case "frmReciept":
                        frmReciept openReciept = new frmReciept(Rights);
                        openReciept.Owner = Application.Current.MainWindow;
                        openReciept.TransactionId = RecordId;
                        hwindow = openReciept;
                        break;
                    case "frmDebitNote":
                        frmDebitNote openDebitNote = new frmDebitNote(Rights);
                        openDebitNote.Owner = Application.Current.MainWindow;
                        openDebitNote.TransactionId = RecordId;
                        hwindow = openDebitNote;
                        break;
                    case "frmCreditNote":
                        frmCreditNote openCreditNote = new frmCreditNote(Rights);
                        openCreditNote.Owner = Application.Current.MainWindow;
                        openCreditNote.TransactionId = RecordId;
                        hwindow = openCreditNote;
                        break;
                    case "frmSalesOrder":
                        frmSalesOrder openSalesOrder = new frmSalesOrder(Rights);
                        openSalesOrder.Owner = Application.Current.MainWindow;
                        openSalesOrder.TransactionId = RecordId;
                        hwindow = openSalesOrder;
                        break;
                    case "frmSales":
                        frmSales openSales = new frmSales(Rights);
                        openSales.Owner = Application.Current.MainWindow;
                        openSales.TransactionId = RecordId;
                        hwindow = openSales;
                        break;
                    case "frmPurchase":
                        frmPurchase openPurchase = new frmPurchase(Rights);
                        openPurchase.Owner = Application.Current.MainWindow;
                        openPurchase.TransactionId = RecordId;
                        hwindow = openPurchase;
                        break;
                    case "frmPurchaseOrder":
                        frmPurchaseOrder openPurchaseOrder = new frmPurchaseOrder(Rights);
                        openPurchaseOrder.Owner = Application.Current.MainWindow;
                        openPurchaseOrder.TransactionId = RecordId;
                        hwindow = openPurchaseOrder;
                        break;
                    // Master Screens
                    case "fmCustomerGroup":
                        fmCustomerGroup openfmCustomerGroup = new fmCustomerGroup(Rights);
                        openfmCustomerGroup.Owner = Application.Current.MainWindow;
                        openfmCustomerGroup.TransactionId = RecordId;
                        hwindow = openfmCustomerGroup;
                        break;
                    case "frmCustomerCategory":
                        frmCustomerCategory openfrmCustomerCategory = new frmCustomerCategory(Rights);
                        openfrmCustomerCategory.Owner = Application.Current.MainWindow;
                        openfrmCustomerCategory.TransactionId = RecordId;
                        hwindow = openfrmCustomerCategory;
                        break;
                    // Reached from the Employee, Salesman and Deliveryman tags alike.
                    case "frmEmployee":
                        frmEmployee openfrmEmployee = new frmEmployee(Rights);
                        openfrmEmployee.Owner = Application.Current.MainWindow;
                        openfrmEmployee.TransactionId = RecordId;
                        hwindow = openfrmEmployee;
                        break;
                    case "frmItem":
                        // Country must equal "UAE" exactly to get the UAE item screen. Any other
                        // value, including "uae", opens frmItem. Both variants receive the same
                        // rights and record id.
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            frmItemUAE openfrmItemUAE = new frmItemUAE(Rights);
                            openfrmItemUAE.Owner = Application.Current.MainWindow;
                            openfrmItemUAE.TransactionId = RecordId;
                            hwindow = openfrmItemUAE;
                        }
                        else
                        {
                            frmItem openfrmItem = new frmItem(Rights);
                            openfrmItem.Owner = Application.Current.MainWindow;
                            openfrmItem.TransactionId = RecordId;
                            hwindow = openfrmItem;
                        }
                        break;
                    case "frmItemCategory":
                        frmItemCategory openfrmItemCategory = new frmItemCategory(Rights);
                        openfrmItemCategory.Owner = Application.Current.MainWindow;
                        openfrmItemCategory.TransactionId = RecordId;
                        hwindow = openfrmItemCategory;
                        break;
                    case "frmItemGroup":
                        frmItemGroup openfrmItemGroup = new frmItemGroup(Rights);
                        openfrmItemGroup.Owner = Application.Current.MainWindow;
                        openfrmItemGroup.TransactionId = RecordId;
                        hwindow = openfrmItemGroup;
                        break;
                    case "frmRoute":
                        frmRoute openfrmRoute = new frmRoute(Rights);
                        openfrmRoute.Owner = Application.Current.MainWindow;
                        openfrmRoute.TransactionId = RecordId;
                        hwindow = openfrmRoute;
                        break;
                    case "frmSupplier":
                        // The same country test as for items chooses between the UAE and default
                        // supplier screens.
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            frmSupplierUAE openfrmSupplierUAE = new frmSupplierUAE(Rights);
                            openfrmSupplierUAE.Owner = Application.Current.MainWindow;
                            openfrmSupplierUAE.TransactionId = RecordId;
                            hwindow = openfrmSupplierUAE;
                        }
                        else
                        {
                            frmSupplier openfrmSupplier = new frmSupplier(Rights);
                            openfrmSupplier.Owner = Application.Current.MainWindow;
                            openfrmSupplier.TransactionId = RecordId;
                            hwindow = openfrmSupplier;
                        }
                        break;
                    case "frmArea":
                        frmArea openfrmArea = new frmArea(Rights);
                        openfrmArea.Owner = Application.Current.MainWindow;
                        openfrmArea.TransactionId = RecordId;
                        hwindow = openfrmArea;
                        break;
                    case "frmCustomer":
                        // The same country test again, this time for the customer screen.
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            frmCustomerUAE openfrmCustomerUAE = new frmCustomerUAE(Rights);
                            openfrmCustomerUAE.Owner = Application.Current.MainWindow;
                            openfrmCustomerUAE.TransactionId = RecordId;
                            hwindow = openfrmCustomerUAE;
                        }
                        else
                        {
                            frmCustomer openfrmCustomer = new frmCustomer(Rights);
                            openfrmCustomer.Owner = Application.Current.MainWindow;
                            openfrmCustomer.TransactionId = RecordId;
                            hwindow = openfrmCustomer;
                        }
                        break;
                    case "frmUnit":
                        frmUnit openfrmUnit = new frmUnit(Rights);
                        openfrmUnit.Owner = Application.Current.MainWindow;
                        openfrmUnit.TransactionId = RecordId;
                        hwindow = openfrmUnit;
                        break;
                    // Shared by the Godown, SourceGodown and DestinationGodown tags.
                    case "frmGodown":
                        frmGodown openfrmGodown = new frmGodown(Rights);
                        openfrmGodown.Owner = Application.Current.MainWindow;
                        openfrmGodown.TransactionId = RecordId;
                        hwindow = openfrmGodown;
                        break;
                    case "frmServiceCategory":
                        frmServiceCategory openfrmServiceCategory = new frmServiceCategory(Rights);
                        openfrmServiceCategory.Owner = Application.Current.MainWindow;
                        openfrmServiceCategory.TransactionId = RecordId;
                        hwindow = openfrmServiceCategory;
                        break;
                    case "frmServiceGroup":
                        frmServiceGroup openfrmServiceGroup = new frmServiceGroup(Rights);
                        openfrmServiceGroup.Owner = Application.Current.MainWindow;
                        openfrmServiceGroup.TransactionId = RecordId;
                        hwindow = openfrmServiceGroup;
                        break;
                    case "frmPriceList":
                        frmPriceList openfrmPriceList = new frmPriceList(Rights);
                        openfrmPriceList.Owner = Application.Current.MainWindow;
                        openfrmPriceList.TransactionId = RecordId;
                        hwindow = openfrmPriceList;
                        break;
                    case "frmService":
                        frmService openfrmService = new frmService(Rights);
                        openfrmService.Owner = Application.Current.MainWindow;
                        openfrmService.TransactionId = RecordId;
                        hwindow = openfrmService;
                        break;
                    // The Ledger, Bank and LedgerWithFilter tags all arrive here.
                    case "frmLedger":
                        frmLedger openfrmLedger = new frmLedger(Rights);
                        openfrmLedger.Owner = Application.Current.MainWindow;
                        openfrmLedger.TransactionId = RecordId;
                        hwindow = openfrmLedger;
                        break;
                    case "frmSeries":
                        frmSeries openfrmSeries = new frmSeries(Rights);
                        openfrmSeries.Owner = Application.Current.MainWindow;
                        openfrmSeries.TransactionId = RecordId;
                        hwindow = openfrmSeries;
                        break;
                    case "frmPriceListEntry":
                        frmPriceListEntry openfrmPriceListEntry = new frmPriceListEntry(Rights);
                        openfrmPriceListEntry.Owner = Application.Current.MainWindow;
                        openfrmPriceListEntry.TransactionId = RecordId;
                        hwindow = openfrmPriceListEntry;
                        break;
                    case "frmFxdPriceListEntry":
                        frmFxdPriceListEntry openfrmFxdPriceListEntry = new frmFxdPriceListEntry(Rights);
                        openfrmFxdPriceListEntry.Owner = Application.Current.MainWindow;
                        openfrmFxdPriceListEntry.TransactionId = RecordId;
                        hwindow = openfrmFxdPriceListEntry;
                        break;
                    case "frmUserRights":
                        frmUserRights openfrmUserRights = new frmUserRights(Rights);
                        openfrmUserRights.Owner = Application.Current.MainWindow;
                        openfrmUserRights.TransactionId = RecordId;
                        hwindow = openfrmUserRights;
                        break;
                    case "frmUser":
                        frmUser openfrmUser = new frmUser(Rights);
                        openfrmUser.Owner = Application.Current.MainWindow;
                        openfrmUser.TransactionId = RecordId;
                        hwindow = openfrmUser;
                        break;
                    case "frmBarcodeCreation":
                        frmBarcodeCreation openfrmBarcodeCreation = new frmBarcodeCreation(Rights);
                        openfrmBarcodeCreation.Owner = Application.Current.MainWindow;
                        openfrmBarcodeCreation.TransactionId = RecordId;
                        hwindow = openfrmBarcodeCreation;
                        break;
                    case "frmCustCatPriceListLink":
                        frmCustCatPriceListLink openfrmCustCatPriceListLink = new frmCustCatPriceListLink(Rights);
                        openfrmCustCatPriceListLink.Owner = Application.Current.MainWindow;
                        openfrmCustCatPriceListLink.TransactionId = RecordId;
                        hwindow = openfrmCustCatPriceListLink;
                        break;
                    case "frmCustItemCatPriceListLink":
                        frmCustItemCatPriceListLink openfrmCustItemCatPriceListLink = new frmCustItemCatPriceListLink(Rights);
                        openfrmCustItemCatPriceListLink.Owner = Application.Current.MainWindow;
                        openfrmCustItemCatPriceListLink.TransactionId = RecordId;
                        hwindow = openfrmCustItemCatPriceListLink;
                        break;
                    //Options
                    case "frmCompanyConfig":
                        frmCompanyConfig openfrmCompanyConfig = new frmCompanyConfig(Rights);
                        openfrmCompanyConfig.Owner = Application.Current.MainWindow;
                        openfrmCompanyConfig.TransactionId = RecordId;
                        hwindow = openfrmCompanyConfig;
                        break;

                    case "frmMonthWiseRpts":
                        frmMonthWiseRpts openfrmMonthWiseRpts = new frmMonthWiseRpts(Rights);
                        openfrmMonthWiseRpts.Owner = Application.Current.MainWindow;
                        openfrmMonthWiseRpts.TransactionId = RecordId;
                        hwindow = openfrmMonthWiseRpts;
                        break;
                    //special rights
                    case "frmUserSplRights":
                        frmUserSplRights openfrmUserSplRights = new frmUserSplRights(Rights);
                        openfrmUserSplRights.Owner = Application.Current.MainWindow;
                        openfrmUserSplRights.TransactionId = RecordId;
                        hwindow = openfrmUserSplRights;
                        break;

                    //Loading SHeet
                    case "frmLoadingSheet":
                        frmLoadingSheet openfrmLoadingSheet = new frmLoadingSheet(Rights);
                        openfrmLoadingSheet.Owner = Application.Current.MainWindow;
                        openfrmLoadingSheet.TransactionId = RecordId;
                        hwindow = openfrmLoadingSheet;
                        break;
                    // Sales Retail Screen
                    case "frmSalesRetail":
                        // Only the exact value "FALSE" selects frmSalesRetail. Any other value,
                        // such as "false" or "TRUE", opens the touch-screen variant.
                        if (HorizonMainClass.SftInfo.TouchScreen == "FALSE")
                        {

                            // Both retail variants take the user information object rather than
                            // the rights string checked above.
                            frmSalesRetail openfrmSalesRetail = new frmSalesRetail(HorizonMainClass.UserInfo);
                            openfrmSalesRetail.Owner = Application.Current.MainWindow;
                            openfrmSalesRetail.TransactionId = RecordId;
                            hwindow = openfrmSalesRetail;
                        }
                        else
                        {
                            frmSalesRetailTouchScr openfrmSalesRetail = new frmSalesRetailTouchScr(HorizonMainClass.UserInfo);
                            openfrmSalesRetail.Owner = Application.Current.MainWindow;
                            openfrmSalesRetail.TransactionId = RecordId;
                            hwindow = openfrmSalesRetail;
                        }
                            break;
                    case "frmDayWiseRpts":
                        frmDayWiseRpts openfrmDayWiseRpts = new frmDayWiseRpts(Rights);
                        openfrmDayWiseRpts.Owner = Application.Current.MainWindow;
                        openfrmDayWiseRpts.TransactionId = RecordId;
                        hwindow = openfrmDayWiseRpts;
                        break;
                    case "frmCashStatement":
                        frmCashStatement openfrmCashStatement = new frmCashStatement(Rights);
                        openfrmCashStatement.Owner = Application.Current.MainWindow;
                        openfrmCashStatement.TransactionId = RecordId;
                        hwindow = openfrmCashStatement;
                        break;
                    case "frmSalesRegister":
                        frmSalesRegister openfrmSalesRegister = new frmSalesRegister(Rights);
                        openfrmSalesRegister.Owner = Application.Current.MainWindow;
                        openfrmSalesRegister.TransactionId = RecordId;
                        hwindow = openfrmSalesRegister;
                        break;
                    //Journal
                    case "frmJournal":
                        frmJournal openfrmJournal = new frmJournal(Rights);
                        openfrmJournal.Owner = Application.Current.MainWindow;
                        openfrmJournal.TransactionId = RecordId;
                        hwindow = openfrmJournal;
                        break;

                    // HorizonMobility Screens
                    case "frmMobPlatformSettings":
                        
                        frmMobPlatformSettings openfrmMobPlatformSettings = new frmMobPlatformSettings(Rights);
                        openfrmMobPlatformSettings.Owner = Application.Current.MainWindow;
                        openfrmMobPlatformSettings.TransactionId = RecordId;
                        hwindow = openfrmMobPlatformSettings;
                        break;
                     case "frmMobSync":
                        frmMobSync openfrmMobSync = new frmMobSync(Rights);
                        openfrmMobSync.Owner = Application.Current.MainWindow;
                        openfrmMobSync.TransactionId = RecordId;
                        hwindow = openfrmMobSync;
                        break;
                    // Console and connected-banking screens
                    case "frmConsoleRegistration":
                        // Built without the rights string, like frmCompany.
                        frmConsoleRegistration openfrmConsoleRegistration = new frmConsoleRegistration();
                        openfrmConsoleRegistration.Owner = Application.Current.MainWindow;
                        openfrmConsoleRegistration.TransactionId = RecordId;
                        hwindow = openfrmConsoleRegistration;
                        break;
                    case "frmConsoleRegistrationApproval":
                        frmConsoleRegistrationApproval openfrmConsoleRegistrationApproval = new frmConsoleRegistrationApproval(Rights);
                        openfrmConsoleRegistrationApproval.Owner = Application.Current.MainWindow;
                        openfrmConsoleRegistrationApproval.TransactionId = RecordId;
                        hwindow = openfrmConsoleRegistrationApproval;
                        break;
                    case "frmConnectedBankingReg":
                        frmConnectedBankingReg openfrmConnectedBankingReg = new frmConnectedBankingReg(Rights);
                        openfrmConnectedBankingReg.Owner = Application.Current.MainWindow;
                        openfrmConnectedBankingReg.TransactionId = RecordId;
                        hwindow = openfrmConnectedBankingReg;
                        break;
                    case "frmConnectedBankingAccountOpening":
                        frmConnectedBankingAccountOpening openfrmConnectedBankingAccountOpening = new frmConnectedBankingAccountOpening(Rights);
                        openfrmConnectedBankingAccountOpening.Owner = Application.Current.MainWindow;
                        openfrmConnectedBankingAccountOpening.TransactionId = RecordId;
                        hwindow = openfrmConnectedBankingAccountOpening;
                        break;
                     case "frmSalesDeliveryIncentive":
                        frmSalesDeliveryIncentive openfrmSalesDeliveryIncentive = new frmSalesDeliveryIncentive(Rights);
                        openfrmSalesDeliveryIncentive.Owner = Application.Current.MainWindow;
                        openfrmSalesDeliveryIncentive.TransactionId = RecordId;
                        hwindow = openfrmSalesDeliveryIncentive;
                        break;
                    case "frmSchemeManager":
                        frmSchemeManager openfrmSchemeManager = new frmSchemeManager(Rights);
                        openfrmSchemeManager.Owner = Application.Current.MainWindow;
                        openfrmSchemeManager.TransactionId = RecordId;
                        hwindow = openfrmSchemeManager;
                        break;
                    case "frmEmployeeIncentiveRpt":
                        frmEmployeeIncentiveRpt openfrmEmployeeIncentiveRpt = new frmEmployeeIncentiveRpt(Rights);
                        openfrmEmployeeIncentiveRpt.Owner = Application.Current.MainWindow;
                        openfrmEmployeeIncentiveRpt.TransactionId = RecordId;
                        hwindow = openfrmEmployeeIncentiveRpt;
                        break;
                    case "frmPhysicalStockAdjust":
                        frmPhysicalStockAdjust openfrmPhysicalStockAdjust = new frmPhysicalStockAdjust(Rights);
                        openfrmPhysicalStockAdjust.Owner = Application.Current.MainWindow;
                        openfrmPhysicalStockAdjust.TransactionId = RecordId;
                        hwindow = openfrmPhysicalStockAdjust;
                        break;
                    case "frmLedgerReconciliation":
                        frmLedgerReconciliation openfrmLedgerReconciliation = new frmLedgerReconciliation(Rights);
                        openfrmLedgerReconciliation.Owner = Application.Current.MainWindow;
                        openfrmLedgerReconciliation.TransactionId = RecordId;
                        hwindow = openfrmLedgerReconciliation;
                        break;
                    case "frmRewardsMaster":
                        frmRewardsMaster openfrmRewardsMaster = new frmRewardsMaster(Rights);
                        openfrmRewardsMaster.Owner = Application.Current.MainWindow;
                        openfrmRewardsMaster.TransactionId = RecordId;
                        hwindow = openfrmRewardsMaster;
                        break;
                    // Last case. A name not listed anywhere above keeps the default hwindow
                    // created before the switch.
                    case "frmGSTR1":
                        frmGSTR1 openfrmGSTR1 = new frmGSTR1(Rights);
                        openfrmGSTR1.Owner = Application.Current.MainWindow;
                        openfrmGSTR1.TransactionId = RecordId;
                        hwindow = openfrmGSTR1;
                        break;
                }

                // None of these six names has a case in the switch. For them no closing handler is
                // attached and no window is shown; only the rights check has run.
                if (ScreenName != "ImportLedgers" && ScreenName != "ImportItems" && ScreenName != "ExportLedgers"
                    && ScreenName != "ExportItems" && ScreenName != "ImportTaxGroups" && ScreenName != "CreateBackup")
                {
                    //Sets the Window's Parent window's child window, So, that while using popup creation windows in multiple level child/parent windows
                    // Also, it needs to redirect the pop-up to multi level of child/parent while closing
                    hwindow.Closing += ((object sender1, CancelEventArgs args) =>
                    {
                        // The handler reads the ParentWindow field when the window closes, not
                        // when it was opened. A later call on this loader before that moment
                        // therefore changes which window becomes the owner.
                        Window popUp = sender1 as Window;
                        // The sender is the closing window itself. The null check covers a sender
                        // that is not a Window.
                        if (popUp != null)
                        {
                            popUp.Owner = ParentWindow;
                        }
                    });
                    // Show returns at once, so LoadScreen returns while the window stays open, and
                    // the caller does not wait for it to close.
                    hwindow.Show();
                }
            }
            else
            {
                // Displays the "INSUFFICIENT RIGHTS" text itself as the message.
                MessageBox.Show(Rights);
            }
        }
        /// <summary>
        /// Returns the rights string that LoadScreen tests and passes to the screens.
        /// </summary>
        private string UserRgtd(string ScreenName)
        {
            string Rights = "";

            // Technical users skip the lookup entirely and receive full rights for every screen
            // name, including names with no case in LoadScreen.
            if (HorizonMainClass.UserInfo.IsTech == false)
            {
                // Rights are looked up by screen class name. The stored rights must therefore use
                // the same names as the case labels, such as "fmCustomerGroup".
                Rights = GetData.GetUserRight(ScreenName, HorizonMainClass.UserInfo.UserId);
            }
            else
            {
                // This value differs from "INSUFFICIENT RIGHTS", so LoadScreen always builds the
                // screen for technical users.
                Rights = "FULLRIGHTS";
            }
            return Rights;
        }
    }
}
