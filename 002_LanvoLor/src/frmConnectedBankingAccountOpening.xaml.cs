/*
 * Sends an account-opening invitation by SMS to the 10-character phone number typed in txtCode,
 * shows a notification, and then resets the form's controls to their defaults. The same window
 * also handles keyboard shortcuts. Window-level hot keys open other screens after a rights check,
 * or bring them forward if they are already open. Text-box hot keys hand off to quick creation or
 * alteration. Lookup text boxes fill and filter either DisplayGrid or SearchDataGrid from the one
 * shared DispGridData table, which is reloaded each time such a box gets focus. Because that table
 * is shared, a box's focus handler must run before its key handler filters the rows.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Data;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Linq;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using HorizonDeviceConnector;


namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmConnectedBankingAccountOpening.xaml
    /// </summary>
    public partial class frmConnectedBankingAccountOpening : HWindow 
    {
        HDataGrid DisplayGrid = new HDataGrid();
        HDataGrid SearchDataGrid = new HDataGrid();
        /// <summary>
        /// Shared by both lookup grids and replaced on every focus of a bound text box, so it
        /// always holds the rows of whichever lookup box was focused last.
        /// </summary>
        DataTable DispGridData = new DataTable();
        DataTable MastDataViewEdit = new DataTable();
        WindowControlFlow WinCntrl = new WindowControlFlow();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();
        SimpleEntityStruct SaveArea = new SimpleEntityStruct();
        string LstName = "";
        bool CloseWindowFlg;
        readonly SimpleMessageNotification simpleMessageNotification = new SimpleMessageNotification();
        string UserAccessLevel = "";
        bool RefreshWindowFlg = true;

        public static RoutedCommand cmdHotKeysHandler = new RoutedCommand();
         const double MsgtopOffset = 550;
        const double MsgleftOffset = 360;
        public frmConnectedBankingAccountOpening(string UserAccessLevel)
        {
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;

        }

        /// <summary>
        /// Handles only the "Create" and "Alter" parameters and passes the parameter text through
        /// as the command name. Any other parameter does nothing.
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
            }
        }
        private void ProcessTxtBoxShortcut(object sender, string CmdName)
        {
            int CtrlTag = 0;
            WindowLoader WinLoader = new WindowLoader();
            // Only text boxes that feed a lookup grid and are not primary data qualify. Other
            // senders are ignored silently.
            if (sender is HTextBox)
            {
                HTextBox CurTxtBox = (HTextBox)sender;
                if ((CurTxtBox.BoundToDataGrid) && (!CurTxtBox.IsPrimaryData))
                {
                    // Tag carries the control number. Convert.ToInt32 turns a null Tag into 0, and
                    // a non-numeric string Tag throws FormatException.
                    CtrlTag = Convert.ToInt32(CurTxtBox.Tag);
                    WinLoader.QuickCreationAlteration(CurTxtBox.GridDataName, CtrlTag, CmdName, this);
                }
            }
        }
        private void HWindow_Activated(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// 
        /// Window Level Hot Keys Handling Process Start
        /// 
        /// </summary>
        private void cmdHotKeysHandlerExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Maps each shortcut label to the class name that ShowWindow matches against.
            // "Receipts" maps to the class name spelled "frmReciept", which must stay spelled that
            // way to match LoadScreen's case.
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
                // Save and Clear reuse the button handlers. ExecutedRoutedEventArgs derives from
                // RoutedEventArgs, so it can be passed straight through.
                case "Save":
                    cmdSave_Click(sender, e);
                    break;
                case "Clear":
                    cmdClear_Click(sender, e);
                    break;
                case "CNTRLESC":
                    this.Close();
                    break;
            }

        }

        private void ShowWindow(string className)
        {
            bool IsWindowOpen = false;
            // Placeholder only. It is replaced by the matching open window before it is used.
            HWindow CurrWindow = new HWindow();
            try
            {
                foreach (Window Window in Application.Current.Windows)
                {

                    string[] Tmp = Window.ToString().Split('.');
                    // Windows are matched by the last dot-separated part of ToString(), which for
                    // a plain Window is its type's full name. For example "LanvoLor.frmSales" gives
                    // "frmSales".
                    if (Tmp[Tmp.Length - 1] == className)
                    {
                        IsWindowOpen = true;
                        // If the matching window is not an HWindow, this cast throws
                        // InvalidCastException, which the outer catch reports in a message box.
                        CurrWindow = (HWindow)Window;
                        break;
                    }
                }
                // A window that is not open is created by LoadScreen. Failures there, such as a
                // constructor exception, are logged against the class name instead of shown in a
                // message box.
                if (!IsWindowOpen)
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
                if (IsWindowOpen)
                {
                    // The loop finds the same match as the first loop but acts on CurrWindow,
                    // which was captured there. For example, a minimised frmSales is restored to
                    // Normal and activated.
                    foreach (Window Window in Application.Current.Windows)
                    {
                        string[] Tmp = Window.ToString().Split('.');
                        if (Tmp[Tmp.Length - 1] == className)
                        {
                            CurrWindow.WindowState = WindowState.Normal;
                            // An already open window is owned by the main window, as new windows
                            // opened by LoadScreen are.
                            CurrWindow.Owner = Application.Current.MainWindow;
                            CurrWindow.Activate();
                            break;
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Concat("Error Occured While Showing Window.\n", ex.Message), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        private void LoadScreen(string ScreenName)
        {
            string RetVal = string.Empty;

            // The rights string is passed into the new window's constructor. Only the exact text
            // "INSUFFICIENT RIGHTS" blocks opening, and that text is then shown to the user as the
            // message.
            RetVal = UserRgtd(ScreenName);
            if (RetVal != "INSUFFICIENT RIGHTS")
            {
                Window NewWindow = new Window();
                switch (ScreenName)
                {
                    case "frmOutstandingRpt":
                        Window NewfrmOutstanding = new frmOutstandingRpt(RetVal) { Owner = Application.Current.MainWindow };
                        NewWindow = NewfrmOutstanding;
                        break;
                    case "frmStockRpt":
                        Window NewfrmfrmStockRpt = new frmStockRpt(RetVal) { Owner = Application.Current.MainWindow };
                        NewWindow = NewfrmfrmStockRpt;
                        break;
                    case "frmLedgerStatementRpt":
                        Window NewfrmfrmLedgerStatementRpt = new frmLedgerStatementRpt(RetVal) { Owner = Application.Current.MainWindow };
                        NewWindow = NewfrmfrmLedgerStatementRpt;
                        break;
                    case "frmPayment":
                        Window NewfrmPayment = new frmPayment(RetVal) { Owner = Application.Current.MainWindow };
                        NewWindow = NewfrmPayment;
                        break;
                    case "frmReciept":
                        Window NewfrmReciept = new frmReciept(RetVal) { Owner = Application.Current.MainWindow };
                        NewWindow = NewfrmReciept;
                        break;
                    case "frmCreditNote":
                        Window NewfrmCreditNote = new frmCreditNote(RetVal) { Owner = Application.Current.MainWindow };
                        NewWindow = NewfrmCreditNote;
                        break;
                    case "frmSales":
                        Window NewfrmSales = new frmSales(RetVal) { Owner = Application.Current.MainWindow };
                        NewWindow = NewfrmSales;
                        break;
                    case "frmPurchase":
                        Window NewfrmPurchase = new frmPurchase(RetVal) { Owner = Application.Current.MainWindow };
                        NewWindow = NewfrmPurchase;
                        break;
                    case "frmItem":
                        // Item, supplier and customer screens each come in two variants. The UAE
                        // form is chosen only when AppConf.Country equals "UAE" exactly, because
                        // the string comparison is case-sensitive.
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            Window NewfrmItemUAE = new frmItemUAE(RetVal) { Owner = Application.Current.MainWindow };
                            NewWindow = NewfrmItemUAE;
                        }
                        else
                        {
                            Window NewfrmItem = new frmItem(RetVal) { Owner = Application.Current.MainWindow };
                            NewWindow = NewfrmItem;
                        }
                        break;
                    case "frmSupplier":
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            Window NewfrmSupplierUAE = new frmSupplierUAE(RetVal) { Owner = Application.Current.MainWindow };
                            NewWindow = NewfrmSupplierUAE;
                        }
                        else
                        {
                            Window NewfrmSupplier = new frmSupplier(RetVal) { Owner = Application.Current.MainWindow };
                            NewWindow = NewfrmSupplier;
                        }
                        break;
                    case "frmCustomer":
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            Window NewfrmCustomerUAE = new frmCustomerUAE(RetVal) { Owner = Application.Current.MainWindow };
                            NewWindow = NewfrmCustomerUAE;
                        }
                        else
                        {
                            Window NewfrmCustomer = new frmCustomer(RetVal) { Owner = Application.Current.MainWindow };
                            NewWindow = NewfrmCustomer;
                        }
                        break;
                    case "frmLoadingSheet":
                        Window NewfrmLoadingSheet = new frmLoadingSheet(RetVal) { Owner = Application.Current.MainWindow };
                        NewWindow = NewfrmLoadingSheet;
                        break;
                }
                // Clearing Owner while the window closes removes it from the main window's
                // OwnedWindows.
                NewWindow.Closing += delegate (object sender1, System.ComponentModel.CancelEventArgs args)
                {
                    Window _window = sender1 as Window;
                    if (_window != null)
                        _window.Owner = null;
                };
                NewWindow.Show();
            }
            else
            {
                MessageBox.Show(RetVal);
            }

        }

        #region Rights
        private string UserRgtd(string ScreenName)
        {
            string RetStr = "";
            // Tech users skip the lookup and get "FULLRIGHTS". All other users get whatever
            // GetUserRight returns for this screen and their user id.
            if (!HorizonMainClass.UserInfo.IsTech)
                RetStr = GetData.GetUserRight(ScreenName, HorizonMainClass.UserInfo.UserId);
            else
                RetStr = "FULLRIGHTS";

            return RetStr;
        }
        #endregion
        /// <summary>
        /// 
        /// Window Level Hot Keys Handling Process End
        /// 
        /// </summary>

        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            string flg = cmdSave.Content.ToString();
            // If SendSMS throws, ReFreshScreen is skipped, so the number typed stays on screen for
            // another attempt.
            try
            {
                SendSMS();
                ReFreshScreen();
              
            }
            catch (Exception ex)
            {

                // Messages that start with "##" are treated as user-facing and shown as they are.
                // Every other exception is logged with the class and method name.
                if (ex.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(ex.Message.ToString());
                }
                else
                {
                    Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }

        private void KeyPressHandler(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Enter and Down arrow pass control to WindowControlFlow using DisplayGrid, and
                // Backspace does the same. These keys use an empty extra filter, unlike the search
                // box handler.
                if (e.Key == System.Windows.Input.Key.Enter)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);

                }
                else if (e.Key == System.Windows.Input.Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData, "");
                }
                else if (e.Key == System.Windows.Input.Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else
                {
                    // Any other key re-filters DispGridData for bound text boxes, so the grid
                    // follows what is being typed.
                    if (sender is HTextBox)
                    {
                        HTextBox CurTxtBox = (HTextBox)sender;
                        if (CurTxtBox.BoundToDataGrid)
                        {
                            WinCntrl.FilterDTableData(CurTxtBox, DisplayGrid, DispGridData, "");
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    // Focus resets the grid's row count, and SelectAll lets typing replace the old
                    // value.
                    DisplayGrid.GridRowCount = 0;
                    HTextBox CurTxt = (HTextBox)sender;
                    CurTxt.IsEmpty = false;
                    CurTxt.SelectAll();
                    if (CurTxt.BoundToDataGrid)
                    {
                        // The old table is emptied before the new one is fetched, so its rows
                        // vanish from any grid still bound to its view.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = CurTxt.GridDataName;
                        // Fetches the name/id list named by the box's GridDataName, with every
                        // numeric argument 0. The result replaces DispGridData and becomes
                        // DisplayGrid's source.
                        DispGridData = GetData.GetInv_Name_Id_List(CurTxt.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;

                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        // Filters at once with the current text, so a box that already holds text
                        // shows only matching rows.
                        WinCntrl.FilterDTableData((HTextBox)sender, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        // A text box that is not bound to a grid still empties the shared table,
                        // so the lookup rows of the last box are not left on show.
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void SearChTexBoxKeyPressHandler(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == System.Windows.Input.Key.Enter)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, SearchDataGrid);

                }
                else if (e.Key == System.Windows.Input.Key.Back)
                {
                    // Search boxes filter on both list name and code through GetFilterStr, and use
                    // SearchDataGrid in place of DisplayGrid.
                    WinCntrl.ControlBackKeyFlowHandler(sender, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                }
                else if (e.Key == System.Windows.Input.Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, SearchDataGrid, DispGridData);
                }
                else
                {
                    if (sender is HTextBox)
                    {
                        HTextBox CurTxtBox = (HTextBox)sender;
                        if (CurTxtBox.BoundToDataGrid)
                        {
                            WinCntrl.FilterDTableData(CurTxtBox, SearchDataGrid, DispGridData, GetFilterStr(CurTxtBox));
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox CurTxt = (HTextBox)sender;
                    CurTxt.IsEmpty = false;
                    CurTxt.SelectAll();

                    if (CurTxt.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = CurTxt.GridDataName;
                        // Loads the item search list rather than the name/id list used by
                        // GotFocusHandler. Its columns are then laid out by
                        // SearchTxtBoxFormatDisplayGrid.
                        DispGridData = GetData.GetItemSearchList(CurTxt.GridDataName);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData((HTextBox)sender, SearchDataGrid, DispGridData, GetFilterStr(CurTxt));
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                // Assumes at least four columns. With fewer, the index throws
                // ArgumentOutOfRangeException, which is logged. Only the first column stays
                // visible, at width 200.
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[2].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[3].Visibility = System.Windows.Visibility.Hidden;

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList ChildCtrlList = new GetChildControlsList();
                // ApplyDefaults is applied to every child that GetChildren returns for MainGrid,
                // given 5 as its second argument.
                foreach (object Child in ChildCtrlList.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(Child);
                }

                // Puts the Save button's caption back to "Send Request" after a reset.
                cmdSave.Content = "Send Request";
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Clear, window load and a successful save all use this same reset.
        /// </summary>
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();

        }

        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        private string GetFilterStr(HTextBox Input)
        {
            // Builds a DataView row filter that matches the list name anywhere or the code as a
            // prefix. Single quotes in the code part are doubled. For example, input O'K gives
            // Code Like 'O''K%'. The list-name part uses Util.Listname's result as it is returned.
            return "ListName like '%" + Util.Listname(Input.Text) + "%' Or Code Like '" + Input.Text.Replace("'", "''") + "%'";
        }

        private void SendSMS()
        {
            

            // Only the character count is checked, not digits. "9876543210" sends, while 9 or 11
            // characters, or an empty box, only post the "Update Phone Number" notification.
            if (txtCode.Text.ToString().Length == 10)
            {
                string message = "Dear Customer , Please click the following Link and enter your details for Opening ICICI Current Account.\nhttp://links.example/current-account .\nThank you";
                // If SendSingleSms throws, the sent notification is skipped and the exception
                // reaches cmdSave_Click's catch.
                VRInfoSMSSender vr = new VRInfoSMSSender();
                vr.SendSingleSms(txtCode.Text.ToString(), message);

                simpleMessageNotification.AddNotification(new Notification { Title = "DORMEFEN", ImageUrl = "/HorizonERP 2013;component/Resources/notification-icon.png", Message = "SMS Sent to:" + txtCode.Text.ToString() });
            }
            else
            {
                simpleMessageNotification.AddNotification(new Notification { Title = "DORMEFEN", ImageUrl = "/HorizonERP 2013;component/Resources/notification-icon.png", Message = "Update Phone Number to send SMS" });

            }


        }





    }
}
