/*
 * Edits connected-banking registration records: a bank name, bank user id, corporate id, alias and
 * registered mobile are gathered into one ConnectedBankingRegStruct and written through SaveData.
 * A record is picked from a grid fed by FetchData, either the add grid under a grid-bound text box
 * or the search grid. LoadScreenData then fills the form and switches the Save button caption to
 * "Update", and that caption later decides between SAVE and UPDATE. cmdSave_Click persists the
 * record. When the Register or De-Register button has set its flag, it also posts the details to
 * the VAS service and, on success, saves the same row again with the new status. Hot keys open
 * other screens through ShowWindow and LoadScreen, which check the user's rights first, and
 * ReFreshScreen puts the controls, flags and caption back to a new record.
 */
using System;
using System.Data;
using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel.DataAnnotations;
using System.Web.Script.Serialization;

namespace LanvoLor
{
    public partial class frmConnectedBankingReg : LanvoLor.HWindow
    {
        /// <summary>
        /// Rows of whichever lookup grid was last focused, DisplayGrid or SearchDataGrid. Both
        /// got-focus handlers replace it, and the key handlers filter it in place.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Record fetched for editing; LoadScreenData copies its row into the form controls.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();

        WindowControlFlow WinCntrl = new WindowControlFlow();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();
        /// <summary>
        /// One struct instance reused for every save of this window. cmdSave_Click reassigns each
        /// field before the first save, then overwrites id, status and mode for the follow-up
        /// status save.
        /// </summary>
        ConnectedBankingRegStruct SaveConnectedBankingReg = new ConnectedBankingRegStruct();
        string LstName = "";
        /// <summary>
        /// Set by cmdRegister_Click and cmdDeRegister_Click just before they call cmdSave_Click.
        /// They are cleared on a successful VAS reply and by ReFreshScreen.
        /// </summary>
        private bool RegFlg = false;
        private bool DeRegFlg = false;
        /// <summary>
        /// Access level handed in by the opener; cmdSave_Click passes it to Util.ValidateRights
        /// together with the right being exercised.
        /// </summary>
        string UserAccessLevel = "";
        /// <summary>
        /// Id returned by the last save, used as the row id for the status update after a VAS
        /// reply; ReFreshScreen sets it back to 0.
        /// </summary>
        int BankingRegId = 0;
        /// <summary>
        /// True until the first activation has refreshed the form or a record has been loaded. The
        /// Create and Alter shortcuts clear it, so re-activation after the quick window closes does
        /// not wipe the form.
        /// </summary>
        bool RefreshWindowFlg = true;
        /// <summary>
        /// When true, cmdSave_Click closes the window after a save; HWindow_Activated sets it for
        /// TransactionId 0 and for positive ids, never for -1.
        /// </summary>
        bool CloseWindowFlg = false;

        /// <summary>
        /// The caller's access level is kept for the rights check on save; this window's own rights
        /// are not looked up here.
        /// </summary>
        public frmConnectedBankingReg(string UserAccessLevel)
        {
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
        }

        /// <summary>
        /// Static command shared by every instance of this window; the Executed handlers below
        /// switch on the text of its parameter.
        /// </summary>
        public static RoutedCommand cmdHotKeysHandler = new RoutedCommand();

        /// <summary>
        /// Create and Alter both clear RefreshWindowFlg before opening the quick window, so the
        /// form keeps its input when this window is activated again. Any other parameter is
        /// ignored.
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
        /// Acts only for an HTextBox that is bound to a grid and is not primary data. Its Tag holds
        /// the selected entry's id (a null Tag converts to 0), and that id goes with the command
        /// name to WindowLoader, with this window passed along.
        /// </summary>
        private void ProcessTxtBoxShortcut(object sender, string CmdName)
        {
            int TransId = 0;
            WindowLoader WinLoader = new WindowLoader();
            if (sender is HTextBox)
            {
                HTextBox TxtInput = (HTextBox)sender;
                if (TxtInput.BoundToDataGrid && !TxtInput.IsPrimaryData)
                {
                    TransId = Convert.ToInt32(TxtInput.Tag);
                    WinLoader.QuickCreationAlteration(TxtInput.GridDataName, TransId, CmdName, this);
                }
            }
        }

        /// <summary>
        /// TransactionId 0 or -1 means a blank form; a positive value means open that
        /// ConnectedBanking record for editing. Only the first activation refreshes or loads the
        /// form, because RefreshWindowFlg is cleared afterwards. Otherwise every re-activation would
        /// erase typed input.
        /// </summary>
        private void HWindow_Activated(object sender, EventArgs e)
        {
            // Example: TransactionId -1 refreshes once and leaves CloseWindowFlg false, so the
            // window stays open for several entries. TransactionId 0 refreshes once and closes
            // after the first save.
            if (TransactionId == 0 | TransactionId == -1)
            {
                if (RefreshWindowFlg)
                {
                    ReFreshScreen();
                    txtBankName.Focus();
                    RefreshWindowFlg = false;
                }
                // Set on every activation with id 0, not just the first; it stays true until the
                // window closes.
                if (TransactionId == 0)
                {
                    CloseWindowFlg = true;
                }
            }
            else if (TransactionId > 0 && RefreshWindowFlg)
            {
                // A positive id loads the record on the first activation only and switches the
                // button caption to "Update". cmdSave_Click reads that caption to choose UPDATE
                // over SAVE and to check rights.
                ReFreshScreen();
                LoadScreenData(TransactionId, "ConnectedBanking");
                cmdSave.Content = "Update";
                RefreshWindowFlg = false;
                txtBankName.Focus();
                CloseWindowFlg = true;
            }
        }

        /// <summary>
        /// Maps hot-key text to window class names for ShowWindow; Save, Clear and Delete reuse the
        /// button handlers. Each class name here must match a case in LoadScreen and the text
        /// ShowWindow compares against open windows.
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
                case "Ledger Statement":
                    ShowWindow("frmLedgerStatementRpt");
                    break;
                case "Loading Utility":
                    ShowWindow("frmLoadingSheet");
                    break;
                case "Save":
                    cmdSave_Click(sender, e);
                    break;
                case "Clear":
                    cmdClear_Click(sender, e);
                    break;
                case "Delete":
                    // Delete ticks chkDelete so that cmdSave_Click switches its mode to DELETE.
                    // With an empty bank name nothing happens, matching cmdSave_Click, which also
                    // ignores an empty name.
                    if (txtBankName.Text.Trim() != "")
                    {
                        chkDelete.IsChecked = true;
                        cmdSave_Click(sender, e);
                    }
                    break;
                case "Find":
                    // Find and New only move focus, to the search area and to the entry area
                    // respectively.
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

        /// <summary>
        /// Looks for an open window whose ToString() text, after its last dot, equals className. If
        /// one is found it is restored, owned by the main window and activated; if none is found,
        /// LoadScreen creates it. Errors from LoadScreen are logged by ErrLogger, while any other
        /// error here is shown in a message box.
        /// </summary>
        private void ShowWindow(string className)
        {
            bool IsShown = false;

            HWindow winHwindow = new HWindow();

            try
            {
                foreach (Window item in Application.Current.Windows)
                {
                    var curHwindow = item.ToString().Split('.');

                    if (curHwindow[curHwindow.Length - 1] == className)
                    {
                        IsShown = true;
                        // The match is cast to HWindow; a matching window of another type throws
                        // here and ends in the outer catch's message box.
                        winHwindow = (HWindow)item;
                        break;
                    }
                }

                if (!IsShown)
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

                if (IsShown)
                {
                    // This second loop only finds the same name again. The settings below act on
                    // winHwindow, the window kept by the first loop.
                    for (int intCounter = 0; intCounter < Application.Current.Windows.Count; intCounter++)
                    {
                        var curHwindow = Application.Current.Windows[intCounter].ToString().Split('.');

                        if (curHwindow[curHwindow.Length - 1] == className)
                        {
                            // An existing window is restored from minimised and owned by the
                            // main window, as new windows are.
                            winHwindow.WindowState = WindowState.Normal;
                            winHwindow.Owner = Application.Current.MainWindow;
                            winHwindow.Activate();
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

        /// <summary>
        /// The local UserAccessLevel hides the field: it holds the rights for the target screen,
        /// not this one, and is passed to the new window's constructor. When the lookup returns
        /// "INSUFFICIENT RIGHTS", that text is shown and no window opens.
        /// </summary>
        private void LoadScreen(string ScreenName)
        {
            string UserAccessLevel = string.Empty;

            UserAccessLevel = UserRgtd(ScreenName);

            if (UserAccessLevel != "INSUFFICIENT RIGHTS")
            {
                Window winWindow = new Window();
                switch (ScreenName)
                {
                    case "frmOutstandingRpt":
                        winWindow = new frmOutstandingRpt(UserAccessLevel);
                        winWindow.Owner = Application.Current.MainWindow;
                        break;
                    case "frmStockRpt":
                        winWindow = new frmStockRpt(UserAccessLevel);
                        winWindow.Owner = Application.Current.MainWindow;
                        break;
                    case "frmLedgerStatementRpt":
                        winWindow = new frmLedgerStatementRpt(UserAccessLevel);
                        winWindow.Owner = Application.Current.MainWindow;
                        break;
                    case "frmPayment":
                        winWindow = new frmPayment(UserAccessLevel);
                        winWindow.Owner = Application.Current.MainWindow;
                        break;
                    case "frmReciept":
                        winWindow = new frmReciept(UserAccessLevel);
                        winWindow.Owner = Application.Current.MainWindow;
                        break;
                    case "frmCreditNote":
                        winWindow = new frmCreditNote(UserAccessLevel);
                        winWindow.Owner = Application.Current.MainWindow;
                        break;
                    case "frmSales":
                        winWindow = new frmSales(UserAccessLevel);
                        winWindow.Owner = Application.Current.MainWindow;
                        break;
                    case "frmPurchase":
                        winWindow = new frmPurchase(UserAccessLevel);
                        winWindow.Owner = Application.Current.MainWindow;
                        break;
                    case "frmItem":
                        // For items, suppliers and customers, the configured country "UAE" selects
                        // a separate form class; any other country gets the standard form.
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            winWindow = new frmItemUAE(UserAccessLevel);
                            winWindow.Owner = Application.Current.MainWindow;
                        }
                        else
                        {
                            winWindow = new frmItem(UserAccessLevel);
                            winWindow.Owner = Application.Current.MainWindow;
                        }
                        break;
                    case "frmSupplier":
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            winWindow = new frmSupplierUAE(UserAccessLevel);
                            winWindow.Owner = Application.Current.MainWindow;
                        }
                        else
                        {
                            winWindow = new frmSupplier(UserAccessLevel);
                            winWindow.Owner = Application.Current.MainWindow;
                        }
                        break;
                    case "frmCustomer":
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            winWindow = new frmCustomerUAE(UserAccessLevel);
                            winWindow.Owner = Application.Current.MainWindow;
                        }
                        else
                        {
                            winWindow = new frmCustomer(UserAccessLevel);
                            winWindow.Owner = Application.Current.MainWindow;
                        }
                        break;
                    case "frmLoadingSheet":
                        winWindow = new frmLoadingSheet(UserAccessLevel);
                        winWindow.Owner = Application.Current.MainWindow;
                        break;
                }

                // Owner is cleared while the window closes, so the ownership set above lasts only
                // as long as the window is open.
                winWindow.Closing += (sender1, args) =>
                {
                    var win = sender1 as Window;
                    if (win != null)
                        win.Owner = null;
                };
                winWindow.Show();
            }
            else
            {
                MessageBox.Show(UserAccessLevel);
            }
        }

        /// <summary>
        /// Tech users get "FULLRIGHTS" without a lookup. For everyone else the result is whatever
        /// GetUserRight returns for the screen and user id, and LoadScreen compares that text with
        /// "INSUFFICIENT RIGHTS".
        /// </summary>
        private string UserRgtd(string ScreenName)
        {
            string Res = "";

            if (!HorizonMainClass.UserInfo.IsTech)
            {
                Res = GetData.GetUserRight(ScreenName, HorizonMainClass.UserInfo.UserId);
            }
            else
            {
                Res = "FULLRIGHTS";
            }
            return Res;
        }

        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            // One serializer reads both the registration and the deregistration replies.
            JavaScriptSerializer json = new JavaScriptSerializer();

            string strCaption = "";
            // The caption is the SAVE/UPDATE switch and, but for a delete, the right checked by
            // ValidateRights, so it must stay "Save" or "Update".
            strCaption = cmdSave.Content.ToString();

            try
            {
                // With a blank or whitespace-only bank name the method returns without saving,
                // refreshing or closing, and any Register/De-Register flag stays as set.
                if (txtBankName.Text.Trim() != "")
                {
                    LstName = Util.Listname(txtBankName.Text.ToString());
                    // For a record loaded by LoadScreenData, this Tag holds its id;
                    // Convert.ToInt32 turns a null Tag into 0.
                    SaveConnectedBankingReg.BankingRegId = Convert.ToInt32(txtCode.Tag);
                    SaveConnectedBankingReg.BankName = txtBankName.Text.Trim();
                    // Aggregator id, aggregator name and IFSC are fixed values, not read from the
                    // form. The aggregator id and name also go into the VAS request below.
                    SaveConnectedBankingReg.AggregatorId = "AGGREGATOR_ID_PLACEHOLDER";
                    SaveConnectedBankingReg.BankId = txtCorpId.Text.Trim();
                    SaveConnectedBankingReg.BankUserId = txtBankUserId.Text.Trim();
                    SaveConnectedBankingReg.AliasId = txtAliasID.Text.Trim();
                    SaveConnectedBankingReg.AggregatorName = "HORIZON";
                    SaveConnectedBankingReg.BankIFSC = "ICIC0000011";
                    // The registered mobile is stored as UniqueRegNo and sent to VAS as the URN.
                    SaveConnectedBankingReg.UniqueRegNo = txtRegisteredMobile.Text.Trim();
                    // RegStatus always comes from the checkbox.
                    SaveConnectedBankingReg.RegStatus = WinCntrl.ChkBoxVal(chkIsRegistered);

                    // Only the exact caption "Save" gives SAVE; any other caption, such as
                    // "Update" after a load, gives UPDATE. A ticked chkDelete then overrides both.
                    if (strCaption == "Save")
                    {
                        SaveConnectedBankingReg.SaveMode = "SAVE";
                    }
                    else
                    {
                        SaveConnectedBankingReg.SaveMode = "UPDATE";
                    }

                    if (chkDelete.IsChecked == true)
                    {
                        SaveConnectedBankingReg.SaveMode = "DELETE";
                    }

                    // Example: a loaded record with delete unticked has caption "Update", mode
                    // UPDATE and is checked for the "Update" right; with delete ticked, mode is
                    // DELETE and the "Delete" right is checked.
                    if (Util.ValidateRights(UserAccessLevel, SaveConnectedBankingReg.SaveMode == "DELETE" ? "Delete" : strCaption.ToString()))
                    {
                        // The returned int is kept as BankingRegId, so the status save after a VAS
                        // reply targets the row this save wrote.
                        int Success = Save.SaveConnectedBankingReg(SaveConnectedBankingReg);
                        BankingRegId = Success;

                        // VAS is contacted only after the rights check passed and the first save
                        // returned. If both flags were set, only registration runs, because RegFlg
                        // is tested first.
                        if (RegFlg || DeRegFlg)
                        {
                            Registration ObjReg = new Registration();
                            ObjReg.AGGRID = SaveConnectedBankingReg.AggregatorId;
                            ObjReg.CORPID = SaveConnectedBankingReg.BankId;
                            ObjReg.USERID = SaveConnectedBankingReg.BankUserId;
                            ObjReg.URN = SaveConnectedBankingReg.UniqueRegNo;
                            ObjReg.AGGRNAME = SaveConnectedBankingReg.AggregatorName;
                            ObjReg.ALIASID = SaveConnectedBankingReg.AliasId;
                            HVASConnectedBanking VASConnectedBanking = new HVASConnectedBanking();
                            RegistrationResponse res = new RegistrationResponse();
                            if (RegFlg)
                            {
                                // The reply text is deserialized into RegistrationResponse; only
                                // an exact "SUCCESS" changes the status, and any other reply shows
                                // its Message.
                                string response = VASConnectedBanking.PostRequestToVAS<Registration>(ObjReg, "ConnectedBanking/Registration");
                                res = (RegistrationResponse)Convert.ChangeType(json.Deserialize(response, typeof(RegistrationResponse)), typeof(RegistrationResponse));
                                if (res.Response == "SUCCESS")
                                {
                                    // The row just saved is updated with the new status, under
                                    // its id; the user's save already passed the rights check.
                                    chkIsRegistered.IsChecked = true;
                                    SaveConnectedBankingReg.BankingRegId = BankingRegId;
                                    SaveConnectedBankingReg.RegStatus = true;
                                    SaveConnectedBankingReg.SaveMode = "UPDATE";
                                    // Both flags are cleared, so no later save posts again.
                                    RegFlg = false;
                                    DeRegFlg = false;
                                    Save.SaveConnectedBankingReg(SaveConnectedBankingReg);
                                    MessageBox.Show("Process Complete");
                                }
                                else
                                {
                                    // On a failed registration the first save stays as written;
                                    // the flags are cleared anyway by the ReFreshScreen call
                                    // below.
                                    MessageBox.Show(res.Message);
                                }
                            }
                            else if (DeRegFlg)
                            {
                                string response = VASConnectedBanking.PostRequestToVAS<Registration>(ObjReg, "ConnectedBanking/DeRegistration");
                                res = (RegistrationResponse)Convert.ChangeType(json.Deserialize(response, typeof(RegistrationResponse)), typeof(RegistrationResponse));
                                if (res.Response == "SUCCESS")
                                {
                                    // Same as registration: untick, clear the flags, then update
                                    // the row just saved with the new status.
                                    chkIsRegistered.IsChecked = false;
                                    SaveConnectedBankingReg.BankingRegId = BankingRegId;
                                    SaveConnectedBankingReg.RegStatus = false;
                                    SaveConnectedBankingReg.SaveMode = "UPDATE";
                                    RegFlg = false;
                                    DeRegFlg = false;
                                    Save.SaveConnectedBankingReg(SaveConnectedBankingReg);
                                    MessageBox.Show("Process Complete");
                                }
                                else
                                {
                                    MessageBox.Show(res.Message);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without the right nothing is saved or posted, but the form is still
                        // refreshed below and may close.
                        MessageBox.Show("Insufficient Rights");
                    }

                    // Runs after every attempt that got past the name check, including a refused
                    // right and a failed VAS reply, so the form returns to a blank record with
                    // caption "Save".
                    ReFreshScreen();

                    if (CloseWindowFlg == true)
                    {
                        this.Close();
                    }
                }
            }
            catch (Exception Ex)
            {
                // Messages starting with "##" are shown to the user; all others are logged. This
                // path skips ReFreshScreen, so the form and the flags keep their state.
                if (Ex.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(Ex.Message.ToString());
                }
                else
                {
                    Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
                }
            }
        }

        /// <summary>
        /// Return, Back and Down are passed to WindowControlFlow with DisplayGrid. Any other key in
        /// a grid-bound HTextBox refilters DispGridData by the box text alone, with an empty extra
        /// filter, unlike the search box.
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
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// On every focus a grid-bound box reloads its list, binds it to DisplayGrid, formats the
        /// grid and filters it by the box's current text. Any other HTextBox just empties the
        /// shared table.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    // The grid's row count is reset before the new list is bound.
                    DisplayGrid.GridRowCount = 0;
                    HTextBox Input = (HTextBox)sender;
                    Input.IsEmpty = false;

                    Input.SelectAll();
                    if (Input.BoundToDataGrid)
                    {
                        // Because both grids bind views of this one table, clearing it also
                        // empties whichever grid still shows it.
                        DispGridData.Clear();
                        // GridContentName is set before loading; KeyPressHandlerDataGrid and the
                        // double-click handler later use it to find the source text box.
                        DisplayGrid.GridContentName = Input.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(Input.GridDataName, 0, 0, 0, 0);

                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(Input, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Same key flow as KeyPressHandler, but on SearchDataGrid, with GetFilterStr matching on
        /// ListName or Code.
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
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Like GotFocusHandler, but it loads the search list for the box's GridDataName into
        /// SearchDataGrid and applies the search grid's own column layout.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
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
                        DispGridData = GetData.GetItemSearchList(Input.GridDataName);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData(Input, SearchDataGrid, DispGridData, GetFilterStr(Input));
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Leaves the first column visible at width 200 and hides the next three. The list needs at
        /// least four columns; fewer raise an error that is logged.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[2].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[3].Visibility = Visibility.Collapsed;
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Resets every control found under MainGrid through WindowControlFlow.ApplyDefaults. It
        /// then shows the next code from GetMast_NewId, restores the caption "Save", clears both
        /// VAS flags, disables the registered checkbox and re-enables the mobile box, which
        /// LoadScreenData locks for registered records.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                //User Defined function to loop through controls
                GetChildControlsList GetChild = new GetChildControlsList();

                foreach (object item in GetChild.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(item);
                }

                BankingRegId = 0;
                // Only the displayed code changes here; cmdSave_Click takes the record id from
                // txtCode.Tag, not from this text.
                txtCode.Text = GetData.GetMast_NewId("ConnectedBanking");
                cmdSave.Content = "Save";
                txtBankName.Focus();
                RegFlg = false;
                DeRegFlg = false;
                // The user cannot tick this box; its value changes only through LoadScreenData or
                // a successful VAS reply.
                chkIsRegistered.IsEnabled = false;
                txtRegisteredMobile.IsEnabled = true;
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Works out which AddDataGrid text box fed DisplayGrid. Enter asks WindowControlFlow for
        /// the chosen id; a non-zero id loads that record, switches to "Update", stops the
        /// activation refresh and moves focus on. Back returns focus to the source box.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {   //AddDataGrid

            try
            {
                HTextBox txtBox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);

                if (e.Key == Key.Return)
                {
                    int Tid = 0;
                    e.Handled = true;//To disable DatagridTxt by excutes before KeyPressHandlerDataGrid by default which gives wrong Id in this.
                    Tid = WinCntrl.DataGridEnterKeyFlowHandler(txtBox, DisplayGrid);
                    if (Tid != 0)
                    {
                        LoadScreenData(Convert.ToInt32(Tid), DisplayGrid.GridContentName);
                        cmdSave.Content = "Update";
                        RefreshWindowFlg = false;
                        // Emptying the content name here means a later Enter on the grid is no
                        // longer tied to the record just loaded.
                        DisplayGrid.GridContentName = string.Empty;
                        txtBox.MoveFocus(new System.Windows.Input.TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;//To disable DatagridTxt by excutes before KeyPressHandlerDataGrid by default which gives wrong Id in this.
                    // Back marks the grid as having had Enter pressed before focus returns to the
                    // text box.
                    DisplayGrid.IsEnterKeyPressed = true;
                    txtBox.Focus();
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }

        }

        /// <summary>
        /// Search-grid version of KeyPressHandlerDataGrid. The content name is forced to
        /// "ConnectedBanking" before the id lookup, and after a load focus goes to AddData.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox txtBox = txtSearch;

                if (e.Key == Key.Return)
                {
                    int Tid = 0;
                    e.Handled = true;//To disable DatagridTxt by excutes before KeyPressHandlerDataGrid by default which gives wrong Id in this.
                    SearchDataGrid.GridContentName = "ConnectedBanking";
                    Tid = WinCntrl.DataGridEnterKeyFlowHandler(txtBox, SearchDataGrid);
                    if (Tid != 0)
                    {
                        LoadScreenData(Convert.ToInt32(Tid), "ConnectedBanking");
                        cmdSave.Content = "Update";
                        RefreshWindowFlg = false;
                        SearchDataGrid.GridContentName = string.Empty;
                        AddData.Focus();
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;//To disable DatagridTxt by excutes before KeyPressHandlerDataGrid by default which gives wrong Id in this.
                    SearchDataGrid.IsEnterKeyPressed = true;
                    txtBox.Focus();
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }

        }

        /// <summary>
        /// Fills the form from the record fetched for GridContent and Id; the remaining numeric
        /// arguments are passed through unchanged. If there are several rows the last one wins; if
        /// there are none the controls keep their values.
        /// </summary>
        private void LoadScreenData(int Id, string GridContent)
        {
            try
            {
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1, 24, 1);
                foreach (DataRow dr in MastDataViewEdit.Rows)
                {
                    // The id goes into Tag as an int, which cmdSave_Click reads as BankingRegId;
                    // Text only displays it.
                    txtCode.Tag = Convert.ToInt32(dr["BankingRegId"].ToString());
                    txtCode.Text = dr["BankingRegId"].ToString().Trim();
                    txtBankName.Text = dr["BankName"].ToString().Trim();
                    txtBankUserId.Text = dr["BankUserId"].ToString().Trim();
                    txtCorpId.Text = dr["BankId"].ToString().Trim();
                    txtAliasID.Text = dr["AliasId"].ToString().Trim();
                    txtRegisteredMobile.Text = dr["UniqueRegNo"].ToString().Trim();
                    // RegStatus text is parsed by Convert.ToBoolean, so only "True" or "False"
                    // (any case) is accepted; other text throws and is logged.
                    chkIsRegistered.IsChecked = Convert.ToBoolean(dr["RegStatus"].ToString());

                    // A registered record's mobile number is locked; after deregistration and a
                    // reload it becomes editable again.
                    if (chkIsRegistered.IsChecked == true)
                    {
                        txtRegisteredMobile.IsEnabled = false;
                    }
                    else
                    {
                        txtRegisteredMobile.IsEnabled = true;
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }

        }

        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        /// <summary>
        /// For a blank window (TransactionId 0 or -1), both this handler and the first activation
        /// call ReFreshScreen.
        /// </summary>
        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            // A record opened by id is loaded once, on the first activation; it is kept here.
            if (TransactionId <= 0)
            {
                ReFreshScreen();
            }
        }

        /// <summary>
        /// Builds a DataView row filter: ListName contains the Listname form of the text, or Code
        /// starts with the raw text, with single quotes doubled. Example: text ab gives "ListName
        /// like '%&lt;Listname of ab&gt;%' Or Code Like 'ab%'".
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            string GridFilterStr = "";
            GridFilterStr = "ListName like '%" + Util.Listname(Input.Text) + "%' Or Code Like '" + (Input.Text ?? "").Replace("'", "''") + "%'";
            return GridFilterStr;
        }

        /// <summary>
        /// Double-click does the same as Enter in KeyPressHandlerDataGrid, using the AddDataGrid
        /// text box that fed DisplayGrid.
        /// </summary>
        private void MouseDoubleClickHandlerDataGrid(object sender, MouseButtonEventArgs e)
        {   //AddDataGrid

            try
            {
                HTextBox txtBox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);

                int Tid = 0;
                e.Handled = true;//To disable DatagridTxt by excutes before KeyPressHandlerDataGrid by default which gives wrong Id in this.
                Tid = WinCntrl.DataGridEnterKeyFlowHandler(txtBox, DisplayGrid);
                if (Tid != 0)
                {
                    LoadScreenData(Convert.ToInt32(Tid), DisplayGrid.GridContentName);
                    cmdSave.Content = "Update";
                    RefreshWindowFlg = false;
                    DisplayGrid.GridContentName = string.Empty;
                    txtBox.MoveFocus(new System.Windows.Input.TraversalRequest(FocusNavigationDirection.Next));
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }

        }

        /// <summary>
        /// Double-click does the same as Enter in KeyPressHandlerSearchDataGrid: it forces the
        /// "ConnectedBanking" content name and moves focus to AddData after a load.
        /// </summary>
        private void MouseDoubleClickHandlerSearchDataGrid(object sender, MouseButtonEventArgs e)
        {
            try
            {
                HTextBox txtBox = txtSearch;

                int Tid = 0;
                e.Handled = true;//To disable DatagridTxt by excutes before KeyPressHandlerDataGrid by default which gives wrong Id in this.
                SearchDataGrid.GridContentName = "ConnectedBanking";
                Tid = WinCntrl.DataGridEnterKeyFlowHandler(txtBox, SearchDataGrid);
                if (Tid != 0)
                {
                    LoadScreenData(Convert.ToInt32(Tid), "ConnectedBanking");
                    cmdSave.Content = "Update";
                    RefreshWindowFlg = false;
                    SearchDataGrid.GridContentName = string.Empty;
                    AddData.Focus();
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }

        }

        /// <summary>
        /// Registration rides on the normal save. It is posted only if the bank name is not blank
        /// and the rights check passes, and the flag is cleared by the refresh that follows.
        /// </summary>
        private void cmdRegister_Click(object sender, RoutedEventArgs e)
        {
            RegFlg = true;
            cmdSave_Click(sender, e);
        }

        /// <summary>
        /// Deregistration rides on the normal save in the same way, and DeRegFlg is cleared by the
        /// same refresh.
        /// </summary>
        private void cmdDeRegister_Click(object sender, RoutedEventArgs e)
        {
            DeRegFlg = true;
            cmdSave_Click(sender, e);
        }

        /// <summary>
        /// Runs only when a bank user id is present and the caption is not "SAVE" in any case, that
        /// is, for a loaded record. The aggregator and corporate ids sent are fixed values, not the
        /// form's corporate id. On "SUCCESS" the message reads "Effective Balance in Account
        /// :-&lt;ACCOUNTNO&gt; is &lt;CURRENCY&gt;.&lt;EFFECTIVEBAL&gt;"; any other reply, or an
        /// exception (which is also logged), shows "Balance Enquiry Failed".
        /// </summary>
        private void cmdCheckBalance_Click(object sender, RoutedEventArgs e)
        {
            BALANCEFETCH ObjBALBnk = new BALANCEFETCH();
            if (txtBankUserId.Text.Trim() != "" && cmdSave.Content.ToString().ToUpper() != "SAVE")
            {
                ObjBALBnk.AGGRID = "AGGREGATOR_ID_PLACEHOLDER";
                ObjBALBnk.CORPID = "CIBNEXT";
                ObjBALBnk.USERID = txtBankUserId.Text.Trim();
                ObjBALBnk.URN = txtRegisteredMobile.Text.Trim();
                try
                {
                    string PostResponse = new HVASConnectedBanking().PostRequestToVAS<BALANCEFETCH>(ObjBALBnk, "ConnectedBanking/BalanceInquiry");
                    BALANCEFETCHResponse Bal = (BALANCEFETCHResponse)new JavaScriptSerializer().Deserialize(PostResponse, typeof(BALANCEFETCHResponse));
                    MessageBox.Show(Bal.Response == "SUCCESS" ? "Effective Balance in Account :-" + Bal.ACCOUNTNO + " is " + Bal.CURRENCY + "." + Bal.EFFECTIVEBAL : "Balance Enquiry Failed");
                }
                catch (Exception Ex)
                {
                    Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
                    MessageBox.Show("Balance Enquiry Failed");
                }
            }
        }
    }
}
