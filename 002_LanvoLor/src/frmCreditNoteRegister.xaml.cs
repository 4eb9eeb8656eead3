/*
 * Runs a credit note register report from a form of filter boxes and column check boxes, shows the
 * rows in ResultGrid, and can save, reload, export or print that setup. Lookup text boxes fill
 * from DispGridData when they get focus, and DisplayGrid is narrowed as keys are typed, so
 * GotFocusHandler, KeyPressHandler and the two data-grid handlers all share that table and
 * DisplayGrid.GridContentName. Both cmdGetRpt_Click_1 and cmdSaveReportConf_Click_1 copy the form
 * into the one shared ParaVal before using it. RptId and the caption of cmdSaveReportConf together
 * decide whether a save inserts or updates. Hot keys open other screens through ShowWindow and
 * LoadScreen, and LoadScreen checks the user's rights first.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Documents;
using System.Data;
using System.Windows.Controls;

namespace LanvoLor
{
    public partial class frmCreditNoteRegister : HWindow
    {
        #region Table Declaration
            /// <summary>
            /// Lookup rows for whichever text box last took focus. GotFocusHandler replaces it and
            /// the key handlers filter it, so all of them work on one shared table.
            /// </summary>
            DataTable DispGridData = new DataTable();
            /// <summary>
            /// Holds the saved filter rows loaded by SelectFirm_PreviewKeyDown_1. Its contents are
            /// copied into the controls and not read again afterwards.
            /// </summary>
            DataTable MastDataViewEdit = new DataTable();
        #endregion

        #region Windows Control Flow Obj Declaration
            WindowControlFlow WinCntrl = new WindowControlFlow();
            HUtil Util = new HUtil();
            FetchData GetData = new FetchData();
            SaveData Save = new SaveData();
            /// <summary>
            /// One filter object that both the report button and the save button fill field by
            /// field. Any field that a code path does not set keeps its previous value.
            /// </summary>
            CreditNoteRegFilter ParaVal = new CreditNoteRegFilter();
            DataGridHelper Dg = new DataGridHelper();
            /// <summary>
            /// Rows from the last report run. The grid, the Excel export and the print all read
            /// from this table, so an export or print shows whatever was last fetched.
            /// </summary>
            DataTable ResultData = new DataTable();
            ExcelHelper Exc = new ExcelHelper();
            /// <summary>
            /// Id of the saved report that is loaded for editing, or 0 after ReFreshScreen. It is
            /// passed to the save call with the SAVE or UPDATE mode.
            /// </summary>
            private int RptId;
        #endregion

        #region Windows Variable Declaration
            private string LstName = "";
            private string UserAccessLevel = "";
        #endregion

        #region Constructor
            /// <summary>
            /// The access level is stored but not read in the code here. Screens opened from this
            /// window get their own rights string from UserRgtd instead.
            /// </summary>
            public frmCreditNoteRegister(string UserAccessLevel)
            {
                InitializeComponent();
                // Makes XAML bindings without an explicit source resolve against this window
                // instance.
                this.DataContext = this;
                this.UserAccessLevel = UserAccessLevel;
            }
            /// <summary>
            /// A single shared command for every hot key. The command parameter string picks the
            /// action in cmdHotKeysHandlerExecuted.
            /// </summary>
            public static RoutedCommand cmdHotKeysHandler = new RoutedCommand();

        #endregion

        #region Windows Events

            /// <summary>
            /// Maps the hot-key parameter text to an action. Screen labels become window class
            /// names for ShowWindow, and a few labels act on this form. A parameter with no
            /// matching case does nothing. "Receipts" maps to "frmReciept", and that spelling has
            /// to match the case label in LoadScreen.
            /// </summary>
            private void cmdHotKeysHandlerExecuted(object sender, ExecutedRoutedEventArgs e)
            {
                switch (e.Parameter.ToString())
                {
                    case "Purchase":
                        {
                            ShowWindow("frmPurchase");
                            break;
                        }
                    case "Sales":
                        {
                            ShowWindow("frmSales");
                            break;
                        }
                    case "Receipts":
                        {
                            ShowWindow("frmReciept");
                            break;
                        }
                    case "Credit Note":
                        {
                            ShowWindow("frmCreditNote");
                            break;
                        }
                    case "Payment":
                        {
                            ShowWindow("frmPayment");
                            break;
                        }
                    case "Customer":
                        {
                            ShowWindow("frmCustomer");
                            break;
                        }
                    case "Items":
                        {
                            ShowWindow("frmItem");
                            break;
                        }
                    case "Suppliers":
                        {
                            ShowWindow("frmSupplier");
                            break;
                        }
                    case "Outstanding Reports":
                        {
                            ShowWindow("frmOutstandingRpt");
                            break;
                        }
                    case "Stock Flow":
                        {
                            ShowWindow("frmStockRpt");
                            break;
                        }
                    case "Ledger Statement":
                        {
                            ShowWindow("frmLedgerStatementRpt");
                            break;
                        }
                    case "Loading Utility":
                        {
                            ShowWindow("frmLoadingSheet");
                            break;
                        }
                    case "Clear":
                        {
                            // The executed-command args are passed on as RoutedEventArgs, which
                            // they derive from, so the click handler can be reused.
                            cmdClear_Click(sender, e);
                            break;
                        }
                    case "Find":
                        {
                            SearchData.Focus();
                            break;
                        }
                    case "New":
                        {
                            AddData.Focus();
                            break;
                        }
                    // Closes only this window. Child windows opened from here are owned by the
                    // main window, not by this one.
                    case "CNTRLESC":
                        {
                            this.Close();
                            break;
                        }
                }
            }

            /// <summary>
            /// Brings forward a window of the given class if one is already open; otherwise it
            /// creates one through LoadScreen, which checks rights first. The class name is the
            /// text after the last '.' in each window's ToString(). A string such as
            /// "LanvoLor.frmSales" splits to "frmSales", which matches className "frmSales".
            /// </summary>
            private void ShowWindow(string className)
            {
                bool OnTop = false;
                // Placeholder only; it is replaced by the matching open window before it is used.
                HWindow ExistingWindow = new HWindow();
                try
                {
                    // To Check IF rpt Window is Already Open On Top of This Window
                    foreach (Window Window in Application.Current.Windows)
                    {
                        string[] WindowCls = Window.ToString().Split('.');
                        if (WindowCls[WindowCls.Length - 1] == className)
                        {
                            OnTop = true;
                            ExistingWindow = (HWindow)Window;
                            break;
                        }
                    }
                    // No open match, so a new window is created. A failure here is logged against
                    // the requested class name and does not reach the outer message box.
                    if (OnTop == false)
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
                    // The second scan finds the same window as the first one, and ExistingWindow
                    // already points to it. Restoring the state un-minimises the window before it
                    // is activated.
                    if (OnTop == true)
                    {
                        foreach (Window Window in Application.Current.Windows)
                        {
                            string[] WindowCls = Window.ToString().Split('.');
                            if (WindowCls[WindowCls.Length - 1] == className)
                            {
                                ExistingWindow.WindowState = WindowState.Normal;
                                // An existing window is owned by the main window, as a newly
                                // opened one is (see LoadScreen).
                                ExistingWindow.Owner = Application.Current.MainWindow;
                                ExistingWindow.Activate();
                                break;
                            }
                        }
                    }
                }
                catch (Exception Ex)
                {
                    MessageBox.Show("Error Occured While Showing Window.\n" + Ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            /// <summary>
            /// Opens the requested screen only if UserRgtd returns something other than
            /// "INSUFFICIENT RIGHTS", and passes that rights string to the new window's
            /// constructor. Otherwise the rights string itself is shown as the message.
            /// </summary>
            private void LoadScreen(string ScreenName)
            {
                string strReturn = string.Empty;
                strReturn = UserRgtd(ScreenName);
                if (strReturn != "INSUFFICIENT RIGHTS")
                {
                    // Every name that cmdHotKeysHandlerExecuted sends has a case below. A name
                    // without a case would leave this plain Window in place, and it would still be
                    // shown.
                    Window ChildWindow = new Window();

                    switch (ScreenName)
                    {
                        case "frmOutstandingRpt":
                            {
                                ChildWindow = new frmOutstandingRpt(strReturn);
                                ChildWindow.Owner = Application.Current.MainWindow;
                                break;
                            }
                        case "frmStockRpt":
                            {
                                ChildWindow = new frmStockRpt(strReturn);
                                ChildWindow.Owner = Application.Current.MainWindow;
                                break;
                            }
                        case "frmLedgerStatementRpt":
                            {
                                ChildWindow = new frmLedgerStatementRpt(strReturn);
                                ChildWindow.Owner = Application.Current.MainWindow;
                                break;
                            }
                        case "frmPayment":
                            {
                                ChildWindow = new frmPayment(strReturn);
                                ChildWindow.Owner = Application.Current.MainWindow;
                                break;
                            }
                        case "frmReciept":
                            {
                                ChildWindow = new frmReciept(strReturn);
                                ChildWindow.Owner = Application.Current.MainWindow;
                                break;
                            }
                        case "frmCreditNote":
                            {
                                ChildWindow = new frmCreditNote(strReturn);
                                ChildWindow.Owner = Application.Current.MainWindow;
                                break;
                            }
                        case "frmSales":
                            {
                                ChildWindow = new frmSales(strReturn);
                                ChildWindow.Owner = Application.Current.MainWindow;
                                break;
                            }
                        case "frmPurchase":
                            {
                                ChildWindow = new frmPurchase(strReturn);
                                ChildWindow.Owner = Application.Current.MainWindow;
                                break;
                            }
                        case "frmItem":
                            {
                                // Item, supplier and customer screens come in two forms. The
                                // configured country "UAE" picks the UAE class, and any other
                                // value picks the default class.
                                if (HorizonMainClass.AppConf.Country == "UAE")
                                {
                                    ChildWindow = new frmItemUAE(strReturn);
                                    ChildWindow.Owner = Application.Current.MainWindow;
                                }
                                else
                                {
                                    ChildWindow = new frmItem(strReturn);
                                    ChildWindow.Owner = Application.Current.MainWindow;
                                }
                                break;
                            }
                        case "frmSupplier":
                            {
                                if (HorizonMainClass.AppConf.Country == "UAE")
                                {
                                    ChildWindow = new frmSupplierUAE(strReturn);
                                    ChildWindow.Owner = Application.Current.MainWindow;
                                }
                                else
                                {
                                    ChildWindow = new frmSupplier(strReturn);
                                    ChildWindow.Owner = Application.Current.MainWindow;
                                }
                                break;
                            }
                        case "frmCustomer":
                            {
                                if (HorizonMainClass.AppConf.Country == "UAE")
                                {
                                    ChildWindow = new frmCustomerUAE(strReturn);
                                    ChildWindow.Owner = System.Windows.Application.Current.MainWindow;
                                }
                                else
                                {
                                    ChildWindow = new frmCustomer(strReturn);
                                    ChildWindow.Owner = System.Windows.Application.Current.MainWindow;
                                }
                                break;
                            }
                        case "frmLoadingSheet":
                            {
                                ChildWindow = new frmLoadingSheet(strReturn);
                                ChildWindow.Owner = Application.Current.MainWindow;
                                break;
                            }
                    }
                    // As the child window closes, its Owner is set back to null. This removes the
                    // link to the main window that was set in the switch above.
                    ChildWindow.Closing += new System.ComponentModel.CancelEventHandler((sender1, args) =>
                    {
                        System.Windows.Window win = sender1 as System.Windows.Window;
                        if (win != null)
                        {
                            win.Owner = null;
                        }
                    });
                    // Show, not ShowDialog, so this method returns at once and both windows stay
                    // usable.
                    ChildWindow.Show();
                }
                else
                { MessageBox.Show(strReturn); }
            }

            /// <summary>
            /// Technical users get "FULLRIGHTS" without a lookup. Everyone else gets whatever
            /// GetUserRight returns for the screen name and user id. That text is either the
            /// "INSUFFICIENT RIGHTS" value that LoadScreen checks for, or the rights string passed
            /// to the child screen.
            /// </summary>
            private string UserRgtd(string ScreenName)
            {
                string StrReturn = "";
                if (HorizonMainClass.UserInfo.IsTech == false)
                {
                    StrReturn = GetData.GetUserRight(ScreenName, HorizonMainClass.UserInfo.UserId);
                }
                else
                {
                    StrReturn = "FULLRIGHTS";
                }
                return StrReturn;
            }

            /// <summary>
            /// Enter, Backspace and Down are handed to WinCntrl along with DisplayGrid and the
            /// shared lookup table. Any other key on a grid-bound HTextBox filters DispGridData by
            /// the box's current text. Errors are logged with the class and method name, not shown
            /// to the user.
            /// </summary>
            private void KeyPressHandler(object sender, KeyEventArgs e)
            {
                try
                {
                    if (e.Key == Key.Enter)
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
                        HTextBox ObjSource = (HTextBox)sender;
                        if (ObjSource.BoundToDataGrid == true)
                        {
                            WinCntrl.FilterDTableData(ObjSource, DisplayGrid, DispGridData, "");
                        }
                    }
                }
                catch (Exception Ex)
                {
                    Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() +
                        ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }

            /// <summary>
            /// When a box gets focus, its text is selected so that typing replaces it. For
            /// grid-bound boxes, the lookup list named by GridDataName is then loaded, bound and
            /// formatted, and filtered at once by the box's current text. Boxes that are not bound
            /// only empty the shared table, so a later key press has nothing stale to filter.
            /// </summary>
            private void GotFocusHandler(object sender, RoutedEventArgs e)
            {
                try
                {
                    if (sender is HTextBox)
                    {
                        // The row count is reset before the new list is loaded, so a count from
                        // the previous box does not carry over.
                        DisplayGrid.GridRowCount = 0;
                        HTextBox ObjSource = (HTextBox)sender;
                        ObjSource.IsEmpty = false;
                        ObjSource.SelectAll();
                        if (ObjSource.BoundToDataGrid == true)
                        {
                            DispGridData.Clear();
                            // GridContentName records which lookup is on display. The data-grid
                            // handlers use it to find the text box that should receive the chosen
                            // row.
                            DisplayGrid.GridContentName = ObjSource.GridDataName;

                            // The four zeros are passed unchanged as the remaining arguments of
                            // this lookup call. The same call shape is used to fill SelectReport
                            // in ReFreshScreen.
                            DispGridData = GetData.GetInv_Name_Id_List(ObjSource.GridDataName, 0, 0, 0, 0);

                            DisplayGrid.ItemsSource = DispGridData.DefaultView;
                            WinCntrl.FormatDisplayGrid(DisplayGrid);
                            WinCntrl.FilterDTableData(ObjSource, DisplayGrid, DispGridData, "");
                        }
                        else
                        {
                            DispGridData.Clear();
                        }
                    }
                }
                catch (Exception Ex)
                {
                    Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() +
                        ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }

            /// <summary>
            /// Returns the form to a blank "new report" state. It applies control defaults to
            /// descendants of MainGrid, sets both dates to today, and clears the results. It also
            /// reloads the list of saved report setups, so a setup saved just before appears in
            /// SelectReport.
            /// </summary>
            public void ReFreshScreen()
            {
                try
                {
                    GetChildControlsList GetChlds = new GetChildControlsList();
                    // The 5 is passed as GetChildren's second argument. Only controls that
                    // GetChildren returns get defaults applied.
                    var controls = GetChlds.GetChildren(MainGrid, 5);
                    foreach (var c in controls)
                    {
                        WinCntrl.ApplyDefaults(c);
                    }
                    DtpSrchFrom.DisplayDate = System.DateTime.Now;
                    DtpSrchFrom.SelectedDate = System.DateTime.Now;

                    DtpSrchTo.DisplayDate = System.DateTime.Now;
                    DtpSrchTo.SelectedDate = System.DateTime.Now;
                    // RptId 0 and the "Save Report" caption go together. cmdSaveReportConf_Click_1
                    // reads the caption to choose SAVE over UPDATE.
                    RptId = 0;
                    cmdSaveReportConf.Content = "Save Report";
                    ResultData.Clear();
                    SelectReport.ItemsSource = GetData.GetInv_Name_Id_List("CreditNoteRegFilter", 0, 0, 0, 0).DefaultView;
                }
                catch (Exception Ex)
                {
                    Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() +
                        ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }

            /// <summary>
            /// Handles keys inside the lookup grid. The target text box is found in AddDataGrid by
            /// the current GridContentName. Enter handles the key and commits the selected row
            /// through WinCntrl; Backspace sends focus back to the text box.
            /// </summary>
            private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
            {
                try
                {
                    HTextBox ObjSource = WinCntrl.GetSourceTextbox(this.AddDataGrid, DisplayGrid.GridContentName);
                    if (e.Key == Key.Enter)
                    {
                        e.Handled = true;
                        // A non-zero result counts as a committed row. The lookup name is then
                        // cleared so the grid is no longer tied to this box, and focus moves to
                        // the next control.
                        if (WinCntrl.DataGridEnterKeyFlowHandler(ObjSource, DisplayGrid) != 0)
                        {
                            DisplayGrid.GridContentName = string.Empty;
                            ObjSource.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                    }
                    else if (e.Key == Key.Back)
                    {
                        e.Handled = true;
                        // This flag on DisplayGrid is set before focus returns to the box, and the
                        // grid's own code interprets it.
                        DisplayGrid.IsEnterKeyPressed = true;
                        ObjSource.Focus();
                    }
                }
                catch (Exception Ex)
                {
                    Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() +
                        ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }


        #endregion

        #region UI Events

            /// <summary>
            /// Clear is a full ReFreshScreen, so it also drops a loaded saved report: RptId goes to
            /// 0 and the caption back to "Save Report".
            /// </summary>
            private void cmdClear_Click(object sender, RoutedEventArgs e)
            {
                ReFreshScreen();
            }

            private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
            {
                ReFreshScreen();
            }

            /// <summary>
            /// Parses a voucher number from trimmed text, falling back to 0. For example, " 42 "
            /// gives 42, "" gives 0, "4a" gives 0, and "99999999999" gives 0 because int.TryParse
            /// fails on overflow.
            /// </summary>
            private int VnoVal(string Text)
            {
                int Val;
                return int.TryParse(Text.Trim(), out Val) ? Val : 0;
            }

            /// <summary>
            /// Builds the filter from the screen and runs the report. An empty text box becomes 0
            /// for that filter. For lookup fields, a non-empty box takes its id from Tag, not from
            /// the text, so typed text without a picked row has no id and an error is shown.
            /// </summary>
            private void cmdGetRpt_Click_1(object sender, RoutedEventArgs e)
            {
                try
                {
                // Series is passed as trimmed text, and an empty box gives an empty string, not 0.
                ParaVal.Series = txtSeries.Text.ToString().Trim();
                // Voucher numbers are parsed from the text itself. Non-numeric input is treated
                // as 0, like an empty box.
                ParaVal.FromVno = VnoVal(txtFromVno.Text.ToString());
                ParaVal.ToVno = VnoVal(txtToVno.Text.ToString());
                // SelectedDate is a nullable date boxed to object. A null date converts to
                // DateTime.MinValue, not to today.
                ParaVal.FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
                ParaVal.ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
                // Example: txtArea shows a picked area and its Tag holds 14, so AreaNameId becomes
                // 14. If the box is cleared, the id is 0 whatever the Tag holds. The nine lines
                // below follow the same rule for their boxes.
                ParaVal.AreaNameId = txtArea.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtArea.Tag.ToString());
                ParaVal.RouteNameId = txtRoute.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtRoute.Tag.ToString());
                ParaVal.LedgerId = txtCustomer.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtCustomer.Tag.ToString());
                ParaVal.LedgerCat = txtCustCat.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtCustCat.Tag.ToString());
                ParaVal.LedgerGrp = txtCustGroup.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtCustGroup.Tag.ToString());
                ParaVal.SalesManCode = txtSalesMan.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtSalesMan.Tag.ToString());
                ParaVal.DelManCode = txtDeliveryMan.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtDeliveryMan.Tag.ToString());
                ParaVal.ItemId = txtItem.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItem.Tag.ToString());
                ParaVal.ItemCat = txtItemCat.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItemCat.Tag.ToString());
                ParaVal.ItemGrp = txtItemGrp.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItemGrp.Tag.ToString());

                // Each check box sets whether its column is in the report. The value is whatever
                // WinCntrl.ChkBoxVal returns for the box, and TaxConfId takes that value the same
                // way as the D-prefixed flags.
                ParaVal.DSeries = WinCntrl.ChkBoxVal(chkSeries);
                ParaVal.DVno = WinCntrl.ChkBoxVal(ChkVoucherNumber);
                ParaVal.DBillDate = WinCntrl.ChkBoxVal(ChkBillDate);
                ParaVal.DLedgerName = WinCntrl.ChkBoxVal(chkPartyName);
                ParaVal.DRouteName = WinCntrl.ChkBoxVal(chkRoute);
                ParaVal.DAreaName = WinCntrl.ChkBoxVal(chkArea);
                ParaVal.DLedgerCat = WinCntrl.ChkBoxVal(chkCustomerCategory);
                ParaVal.DLedgerGrp = WinCntrl.ChkBoxVal(chkCustomerGroup);
                ParaVal.DSalesMan = WinCntrl.ChkBoxVal(chkSalesMan);
                ParaVal.DDeliveryMan = WinCntrl.ChkBoxVal(chkDeliveryMan);
                ParaVal.DSalesAccountVal = WinCntrl.ChkBoxVal(chkItemTotal);
                ParaVal.DInvoiceTax = WinCntrl.ChkBoxVal(chkTaxTotal);
                ParaVal.DItemName = WinCntrl.ChkBoxVal(chkItemName);
                ParaVal.DMRP = WinCntrl.ChkBoxVal(chkItemMrp);
                ParaVal.DBaseUnitQty = WinCntrl.ChkBoxVal(chkQuantity);
                ParaVal.DBaseUnitRate = WinCntrl.ChkBoxVal(chkItemRate);
                ParaVal.DQtyIncase = WinCntrl.ChkBoxVal(chkQtyInCase);
                ParaVal.DQtyInNetWeight = WinCntrl.ChkBoxVal(chkQtyInNetWeight);
                ParaVal.DItemTaxable = WinCntrl.ChkBoxVal(chkItemTaxableamt);
                ParaVal.DItemTax = WinCntrl.ChkBoxVal(chkItemTaxamt);
                ParaVal.DLineTotal = WinCntrl.ChkBoxVal(chkLineWiseItemTotal);
                ParaVal.DItemCatName = WinCntrl.ChkBoxVal(chkItemCategory);
                ParaVal.DItemGroupName = WinCntrl.ChkBoxVal(chkItemGroup);
                ParaVal.TaxConfId = WinCntrl.ChkBoxVal(chkItemTaxConf);
                ParaVal.DBillTotal = WinCntrl.ChkBoxVal(chkBillTotal);
                ParaVal.DGodown = WinCntrl.ChkBoxVal(chkGodown);
                ParaVal.DGSTIN = WinCntrl.ChkBoxVal(chkGSTIN);
                ParaVal.DItemHSN = WinCntrl.ChkBoxVal(chkItemHSN);
                ParaVal.DItemSlno = WinCntrl.ChkBoxVal(chkItemSlno);
                ParaVal.DNarration = WinCntrl.ChkBoxVal(chkNarration);
                ParaVal.DSalesInvoiceDescription = WinCntrl.ChkBoxVal(chkSalesInvoiceDescription);
                ParaVal.DNoteIssueReasonName = WinCntrl.ChkBoxVal(chkNoteIssueReasonName);
                ParaVal.DIsPreGST = WinCntrl.ChkBoxVal(chkIsPreGST);
                ParaVal.DIsTaxable = WinCntrl.ChkBoxVal(chkIsTaxable);
                ParaVal.DIsAffectInventory = WinCntrl.ChkBoxVal(chkIsAffectInventory);
                ParaVal.DBillNo = WinCntrl.ChkBoxVal(chkBillNo);

                // The old rows are cleared and the grid is unbound before the fetch, so if the
                // fetch throws, the grid shows nothing rather than old rows.
                ResultData.Clear();
                ResultGrid.ItemsSource = null;
                ResultData = GetData.GetCreditNoteReg(ParaVal);
                // With zero rows the grid stays unbound and focus does not move. With rows, focus
                // goes to the search box.
                if (ResultData.Rows.Count != 0)
                {
                    ResultGrid.ItemsSource = ResultData.DefaultView;
                    SearchData.Focus();
                }
                }
                catch (Exception Ex)
                {
                    MessageBox.Show("Error Occured While Getting Report.\n" + Ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            /// <summary>
            /// Enter in SelectReport loads the chosen saved setup into the form. If nothing is
            /// selected, nothing happens. The cast to int needs the Id column of the list to hold
            /// Int32 values.
            /// </summary>
            private void SelectFirm_PreviewKeyDown_1(object sender, KeyEventArgs e)
            {
                if (e.Key == Key.Enter)
                {
                    DataRowView drv = (DataRowView)SelectReport.SelectedItem;
                    if (drv == null)
                    {
                        return;
                    }
                    MastDataViewEdit.Clear();
                    // Only the columns read below are needed from this table. If no rows come
                    // back, the form is left as it was, including RptId and the caption.
                    MastDataViewEdit = GetData.GetCreditNoteRegFilter((int)drv["Id"]);
                    foreach (DataRow dr in MastDataViewEdit.Rows)
                    {
                        // The caption "Update" together with RptId makes the next save an UPDATE
                        // of this same setup.
                        cmdSaveReportConf.Content = "Update";
                        RptId = Convert.ToInt32(dr["Id"].ToString().Trim());
                        txtReportName.Text = dr["ReportName"].ToString().Trim();
                        txtSeries.Text = dr["Series"].ToString().Trim();
                        txtFromVno.Text = dr["FromVno"].ToString().Trim();
                        txtToVno.Text = dr["ToVno"].ToString().Trim();
                        // Each lookup box gets its id in Tag and its name in Text, the same pair
                        // cmdGetRpt_Click_1 reads back. A saved id of 0 with an empty name is
                        // treated as "no filter" there, because the text is empty. The dates are
                        // not set from the row, so they keep their current values.
                        txtArea.Tag = Convert.ToInt32(dr["AreaNameId"].ToString().Trim());
                        txtArea.Text = dr["AreaName"].ToString().Trim();
                        txtRoute.Tag = Convert.ToInt32(dr["RouteNameId"].ToString().Trim());
                        txtRoute.Text = dr["RouteName"].ToString().Trim();
                        txtCustomer.Tag = Convert.ToInt32(dr["LedgerId"].ToString().Trim());
                        txtCustomer.Text = dr["LedgerName"].ToString().Trim();
                        txtCustCat.Tag = Convert.ToInt32(dr["LedgerCat"].ToString().Trim());
                        txtCustCat.Text = dr["CustCatName"].ToString().Trim();
                        txtCustGroup.Tag = Convert.ToInt32(dr["LedgerGrp"].ToString().Trim());
                        txtCustGroup.Text = dr["CustGroupName"].ToString().Trim();
                        txtSalesMan.Tag = Convert.ToInt32(dr["SalesManCode"].ToString().Trim());
                        txtSalesMan.Text = dr["SalesMan"].ToString().Trim();
                        txtDeliveryMan.Tag = Convert.ToInt32(dr["DelManCode"].ToString().Trim());
                        txtDeliveryMan.Text = dr["DeliveryMan"].ToString().Trim();

                        txtItem.Tag = Convert.ToInt32(dr["ItemId"].ToString().Trim());
                        txtItem.Text = dr["ItemName"].ToString().Trim();
                        txtItemCat.Tag = Convert.ToInt32(dr["ItemCat"].ToString().Trim());
                        txtItemCat.Text = dr["ItemCatName"].ToString().Trim();
                        txtItemGrp.Tag = Convert.ToInt32(dr["ItemGrp"].ToString().Trim());
                        txtItemGrp.Text = dr["ItemGroupName"].ToString().Trim();

                        // Convert.ToBoolean on a string accepts only "True" or "False", with any
                        // letter case and surrounding spaces. The saved flag columns have to come
                        // back in that form.
                        chkSeries.IsChecked = Convert.ToBoolean(dr["DSeries"].ToString());
                        ChkVoucherNumber.IsChecked = Convert.ToBoolean(dr["DVno"].ToString());
                        ChkBillDate.IsChecked = Convert.ToBoolean(dr["DBillDate"].ToString());
                        chkPartyName.IsChecked = Convert.ToBoolean(dr["DLedgerName"].ToString());
                        chkRoute.IsChecked = Convert.ToBoolean(dr["DRouteName"].ToString());
                        chkArea.IsChecked = Convert.ToBoolean(dr["DAreaName"].ToString());
                        chkCustomerCategory.IsChecked = Convert.ToBoolean(dr["DLedgerCat"].ToString());
                        chkCustomerGroup.IsChecked = Convert.ToBoolean(dr["DLedgerGrp"].ToString());
                        chkSalesMan.IsChecked = Convert.ToBoolean(dr["DSalesMan"].ToString());
                        chkDeliveryMan.IsChecked = Convert.ToBoolean(dr["DDeliveryMan"].ToString());
                        chkItemTotal.IsChecked = Convert.ToBoolean(dr["DSalesAccountVal"].ToString());
                        chkTaxTotal.IsChecked = Convert.ToBoolean(dr["DInvoiceTax"].ToString());
                        chkItemName.IsChecked = Convert.ToBoolean(dr["DItemName"].ToString());
                        chkItemMrp.IsChecked = Convert.ToBoolean(dr["DMRP"].ToString());
                        chkQuantity.IsChecked = Convert.ToBoolean(dr["DBaseUnitQty"].ToString());
                        chkItemRate.IsChecked = Convert.ToBoolean(dr["DBaseUnitRate"].ToString());
                        chkQtyInCase.IsChecked = Convert.ToBoolean(dr["DQtyIncase"].ToString());
                        chkQtyInNetWeight.IsChecked = Convert.ToBoolean(dr["DQtyInNetWeight"].ToString());
                        chkItemTaxableamt.IsChecked = Convert.ToBoolean(dr["DItemTaxable"].ToString());
                        chkItemTaxamt.IsChecked = Convert.ToBoolean(dr["DItemTax"].ToString());
                        chkLineWiseItemTotal.IsChecked = Convert.ToBoolean(dr["DLineTotal"].ToString());
                        chkItemCategory.IsChecked = Convert.ToBoolean(dr["DItemCatName"].ToString());
                        chkItemGroup.IsChecked = Convert.ToBoolean(dr["DItemGroupName"].ToString());
                        chkItemTaxConf.IsChecked = Convert.ToBoolean(dr["TaxConfId"].ToString());
                        chkBillTotal.IsChecked = Convert.ToBoolean(dr["DBillTotal"].ToString());
                        chkGodown.IsChecked = Convert.ToBoolean(dr["DGodown"].ToString());
                        chkGSTIN.IsChecked = Convert.ToBoolean(dr["DGSTIN"].ToString());
                        chkItemHSN.IsChecked = Convert.ToBoolean(dr["DItemHSN"].ToString());
                        chkItemSlno.IsChecked = Convert.ToBoolean(dr["DItemSlno"].ToString());
                        chkNarration.IsChecked = Convert.ToBoolean(dr["DNarration"].ToString());
                        chkSalesInvoiceDescription.IsChecked = Convert.ToBoolean(dr["DSalesInvoiceDescription"].ToString());
                        chkNoteIssueReasonName.IsChecked = Convert.ToBoolean(dr["DNoteIssueReasonName"].ToString());
                        chkIsPreGST.IsChecked = Convert.ToBoolean(dr["DIsPreGST"].ToString());
                        chkBillNo.IsChecked = Convert.ToBoolean(dr["DBillNo"].ToString());
                        chkIsTaxable.IsChecked = Convert.ToBoolean(dr["DIsTaxable"].ToString());
                        chkIsAffectInventory.IsChecked = Convert.ToBoolean(dr["DIsAffectInventory"].ToString());
                    }
                }
            }

            /// <summary>
            /// Saves the current form as a named report setup. Nothing happens when the report name
            /// box is empty, and that check is on the untrimmed text. The filter is built the same
            /// way as in cmdGetRpt_Click_1, and the report is fetched into ResultData before the
            /// save call.
            /// </summary>
            private void cmdSaveReportConf_Click_1(object sender, RoutedEventArgs e)
            {
                try
                {
                if (txtReportName.Text.ToString().Length != 0)
                {
                    string Mode = string.Empty;
                    // The caption is read before anything else runs, because ReFreshScreen at the
                    // end resets it to "Save Report".
                    string btnContent = cmdSaveReportConf.Content.ToString();
                    ParaVal.Series = txtSeries.Text.ToString().Trim();
                    ParaVal.FromVno = VnoVal(txtFromVno.Text.ToString());
                    ParaVal.ToVno = VnoVal(txtToVno.Text.ToString());
                    ParaVal.FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
                    ParaVal.ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
                    ParaVal.AreaNameId = txtArea.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtArea.Tag.ToString());
                    ParaVal.RouteNameId = txtRoute.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtRoute.Tag.ToString());
                    ParaVal.LedgerId = txtCustomer.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtCustomer.Tag.ToString());
                    ParaVal.LedgerCat = txtCustCat.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtCustCat.Tag.ToString());
                    ParaVal.LedgerGrp = txtCustGroup.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtCustGroup.Tag.ToString());
                    ParaVal.SalesManCode = txtSalesMan.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtSalesMan.Tag.ToString());
                    ParaVal.DelManCode = txtDeliveryMan.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtDeliveryMan.Tag.ToString());
                    ParaVal.ItemId = txtItem.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItem.Tag.ToString());
                    ParaVal.ItemCat = txtItemCat.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItemCat.Tag.ToString());
                    ParaVal.ItemGrp = txtItemGrp.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItemGrp.Tag.ToString());

                    ParaVal.DSeries = WinCntrl.ChkBoxVal(chkSeries);
                    ParaVal.DVno = WinCntrl.ChkBoxVal(ChkVoucherNumber);
                    ParaVal.DBillDate = WinCntrl.ChkBoxVal(ChkBillDate);
                    ParaVal.DLedgerName = WinCntrl.ChkBoxVal(chkPartyName);
                    ParaVal.DRouteName = WinCntrl.ChkBoxVal(chkRoute);
                    ParaVal.DAreaName = WinCntrl.ChkBoxVal(chkArea);
                    ParaVal.DLedgerCat = WinCntrl.ChkBoxVal(chkCustomerCategory);
                    ParaVal.DLedgerGrp = WinCntrl.ChkBoxVal(chkCustomerGroup);
                    ParaVal.DSalesMan = WinCntrl.ChkBoxVal(chkSalesMan);
                    ParaVal.DDeliveryMan = WinCntrl.ChkBoxVal(chkDeliveryMan);
                    ParaVal.DSalesAccountVal = WinCntrl.ChkBoxVal(chkItemTotal);
                    ParaVal.DInvoiceTax = WinCntrl.ChkBoxVal(chkTaxTotal);
                    ParaVal.DItemName = WinCntrl.ChkBoxVal(chkItemName);
                    ParaVal.DMRP = WinCntrl.ChkBoxVal(chkItemMrp);
                    ParaVal.DBaseUnitQty = WinCntrl.ChkBoxVal(chkQuantity);
                    ParaVal.DBaseUnitRate = WinCntrl.ChkBoxVal(chkItemRate);
                    ParaVal.DQtyIncase = WinCntrl.ChkBoxVal(chkQtyInCase);
                    ParaVal.DQtyInNetWeight = WinCntrl.ChkBoxVal(chkQtyInNetWeight);
                    ParaVal.DItemTaxable = WinCntrl.ChkBoxVal(chkItemTaxableamt);
                    ParaVal.DItemTax = WinCntrl.ChkBoxVal(chkItemTaxamt);
                    ParaVal.DLineTotal = WinCntrl.ChkBoxVal(chkLineWiseItemTotal);
                    ParaVal.DItemCatName = WinCntrl.ChkBoxVal(chkItemCategory);
                    ParaVal.DItemGroupName = WinCntrl.ChkBoxVal(chkItemGroup);
                    ParaVal.TaxConfId = WinCntrl.ChkBoxVal(chkItemTaxConf);
                    ParaVal.DBillTotal = WinCntrl.ChkBoxVal(chkBillTotal);
                    ParaVal.DGodown = WinCntrl.ChkBoxVal(chkGodown);
                    ParaVal.DGSTIN = WinCntrl.ChkBoxVal(chkGSTIN);
                    ParaVal.DItemHSN = WinCntrl.ChkBoxVal(chkItemHSN);
                    ParaVal.DItemSlno = WinCntrl.ChkBoxVal(chkItemSlno);
                    ParaVal.DNarration = WinCntrl.ChkBoxVal(chkNarration);
                    ParaVal.DSalesInvoiceDescription = WinCntrl.ChkBoxVal(chkSalesInvoiceDescription);
                    ParaVal.DNoteIssueReasonName = WinCntrl.ChkBoxVal(chkNoteIssueReasonName);
                    ParaVal.DIsPreGST = WinCntrl.ChkBoxVal(chkIsPreGST);
                    ParaVal.DIsTaxable = WinCntrl.ChkBoxVal(chkIsTaxable);
                    ParaVal.DIsAffectInventory = WinCntrl.ChkBoxVal(chkIsAffectInventory);
                    ParaVal.DBillNo = WinCntrl.ChkBoxVal(chkBillNo);

                    ResultData.Clear();
                    ResultGrid.ItemsSource = null;
                    ResultData = GetData.GetCreditNoteReg(ParaVal);
                    // Any caption other than "Save Report" means UPDATE. After
                    // SelectFirm_PreviewKeyDown_1 the caption is "Update", and RptId holds the
                    // loaded id.
                    if (btnContent == "Save Report")
                    {
                        Mode = "SAVE";
                    }
                    else
                    {
                        Mode = "UPDATE";
                    }
                    // The name is trimmed here, but the empty check above is not, so a name of
                    // only spaces is saved as an empty name.
                    Save.SaveCreditNoteRegConFig(ParaVal, RptId, txtReportName.Text.ToString().Trim(), Mode);
                    // Clears the form and the results and reloads the saved list, so after a save
                    // the screen is back to a new, empty report.
                    ReFreshScreen();
                }
                }
                catch (Exception Ex)
                {
                    MessageBox.Show("Error Occured While Saving Report.\n" + Ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            /// <summary>
            /// Exports ResultData, the rows of the last fetch, and not the current grid view. The
            /// title is the report name box, and the header line shows both dates as
            /// day/month/four-digit year. A null date appears here as DateTime.MinValue, as in the
            /// filter.
            /// </summary>
            private void cmdExport_Click_1(object sender, RoutedEventArgs e)
            {
                string HeaderLine = string.Empty;

                string Title = txtReportName.Text.ToString();
                HeaderLine = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") + " To : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");
                // ResultData is converted to a recordset for the Excel helper. "Book1.xls" is the
                // file name passed along with the application path. The last two flags are passed
                // as given.
                Exc.RecordSetToExcel(Util.ConvertToRecordset(ResultData), HorizonMainClass.SftInfo.AppPath, "Book1.xls", Title, HeaderLine, true, false);
            }

            /// <summary>
            /// Prints ResultData with the fixed template name "RptSalesRegister". The report name
            /// box is passed as the additional info, and the two dates become the report's date
            /// range.
            /// </summary>
            private void cmdPrint_Click(object sender, RoutedEventArgs e)
            {
                WindowsPrint Prn = new WindowsPrint();
                ReportProperties rptPrp = new ReportProperties();
                rptPrp.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
                rptPrp.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
                rptPrp.ReportName = "Dynamic Sales Reports";
                rptPrp.ReportTemplateName = "RptSalesRegister";
                rptPrp.ReportAdditionalInfo = this.txtReportName.Text.ToString();
                Prn.PrintDynamicReport(ResultData, rptPrp);
            }

            /// <summary>
            /// Double-clicking a lookup row follows the same path as Enter in
            /// KeyPressHandlerDataGrid. A non-zero result from the flow handler clears the lookup
            /// name and moves focus to the next control.
            /// </summary>
            private void MouseDoubleClickHandlerDataGrid(object sender, MouseButtonEventArgs e)
            {
                try
                {
                    HTextBox ObjSource = WinCntrl.GetSourceTextbox(this.AddDataGrid, DisplayGrid.GridContentName);
                    e.Handled = true;
                    if (WinCntrl.DataGridEnterKeyFlowHandler(ObjSource, DisplayGrid) != 0)
                    {
                        DisplayGrid.GridContentName = string.Empty;
                        ObjSource.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                catch (Exception Ex)
                {
                    Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() +
                        ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }

        #endregion
    }
}
