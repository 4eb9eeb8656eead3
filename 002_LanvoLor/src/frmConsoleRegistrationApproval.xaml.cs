/*
 * Runs a console registration approval screen. ReFreshScreen applies default settings to the
 * controls under MainGrid and binds a new ConsoleRegistrationApproval as the DataContext. Pressing
 * Enter in ConsoleUserList loads the selected registration into that object, and Save calls its
 * SaveData and then refreshes the screen. Hot key commands open other screens through ShowWindow,
 * which brings an already open window of that class forward or builds a new one in LoadScreen
 * after a rights check. Text box focus and key handlers pass work to WindowControlFlow, which
 * filters the shared DispGridData into DisplayGrid and moves focus between controls.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmConsoleRegistrationApproval.xaml
    /// </summary>
    public partial class frmConsoleRegistrationApproval : HWindow
    {
        //ControlFlow Object-------
        WindowControlFlow WinCntrl = new WindowControlFlow();
        /// <summary>
        /// UserRgtd uses this to look up the right for a screen name and user id.
        /// </summary>
        FetchData GetData = new FetchData();
        ExcelHelper Exc = new ExcelHelper();
        SaveData Save = new SaveData();
        DataGridHelper Dg = new DataGridHelper();
        /// <summary>
        /// Every catch block logs through this, passing the class and method name as the location.
        /// </summary>
        HUtil Util = new HUtil();
        //Data Table Objects-----
        DataTable ComboData = new DataTable();
        DataTable ComboPlistData = new DataTable();
        /// <summary>
        /// Backing table for DisplayGrid that all text boxes share. GotFocusHandler clears and
        /// rebinds it, and the key handlers refilter it from the focused text box.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Cleared whenever Enter is pressed in the lookup grid.
        /// </summary>
        DataTable AccTotals = new DataTable();
        /// <summary>
        /// Lookup grid built in code. Its GridContentName records which text box filled it, so
        /// KeyPressHandlerDataGrid can send focus back to that box.
        /// </summary>
        HDataGrid DisplayGrid = new HDataGrid();
        string UserAccessLevel = "";
        /// <summary>
        /// A new object replaces this on every ReFreshScreen, so after a refresh or a successful
        /// save the bindings point at a fresh object.
        /// </summary>
        ConsoleRegistrationApproval RegistrationApprovalManager;

        /// <summary>
        /// Routed command behind the hot keys. Its parameter is the label text that
        /// cmdHotKeysHandlerExecuted switches on.
        /// </summary>
        public static RoutedCommand cmdHotKeysHandler = new RoutedCommand();

        //Window Instance Starting Point-
        public frmConsoleRegistrationApproval(string UserAccessLevel)
        {
            // Must run before ReFreshScreen, because ReFreshScreen walks MainGrid, which the XAML
            // creates.
            InitializeComponent();
            //Initial function to disable controls...
            ReFreshScreen();
            // Stored after the refresh has run. ReFreshScreen does not read this field.
            this.UserAccessLevel = UserAccessLevel;
        }
        //Hot Key Handler--------------
        private void cmdHotKeysHandlerExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // A null command parameter throws here, and this handler does not catch the exception.
            string lblName = e.Parameter.ToString();
            // A label that matches no case does nothing.
            switch (lblName)
            {
                case "Sales": { ShowWindow("frmSales"); break; } //Sales
                case "Purchase": { ShowWindow("frmPurchase"); break; } //Purchase
                case "Receipts": { ShowWindow("frmReciept"); break; } //Receipt
                case "Credit Note": { ShowWindow("frmCreditNote"); break; } //Credit Note
                case "Payment": { ShowWindow("frmPayment"); break; } //Payment
                case "Customer": { ShowWindow("frmCustomer"); break; } //Customer
                case "Items": { ShowWindow("frmItem"); break; } //Items
                case "Suppliers": { ShowWindow("frmSupplier"); break; } //Supplier
                case "Outstanding Reports": { ShowWindow("frmOutstandingRpt"); break; } //Outstanding Report
                case "Stock Flow": { ShowWindow("frmStockRpt"); break; } //Stock Flow
                case "Ledger Statement": { ShowWindow("frmLedgerStatementRpt"); break; } //Ledger Statement
                case "Loading Utility": { ShowWindow("frmLoadingSheet"); break; } //Loadingsheet utility
                // CNTRLESC closes this window only, not the screens it opened.
                case "CNTRLESC": { this.Close(); break; } //Quit Window
            }
        }
        //Handles Window Loadings based on specific user rights
        //INPUT-----------------------------
        //ClassName
        //OUTPUT----------------------------
        //Show Window
        private void ShowWindow(string className)
        {
            // Despite its name, this is set to true when a window of the requested class is
            // already open.
            bool newWindow = false;
            HWindow ChildWindow = new HWindow();
            try
            {
                foreach (Window child in Application.Current.Windows)
                {
                    // Matches a window by the text after the last dot of its ToString result,
                    // compared with className.
                    string[] Props = child.ToString().Split('.');
                    if (Props[Props.Length - 1] == className)
                    {
                        newWindow = true;
                        ChildWindow = (HWindow)child;
                        break;
                    }
                }

                if (!newWindow)
                {
                    try
                    {
                        // A failure while building the screen is logged under className, and the
                        // user sees no message box.
                        LoadScreen(className);
                    }
                    catch (Exception Ex)
                    {
                        Util.ErrLogger(Ex.Message.ToString(), className, true);
                    }
                }
                // Restores the window found in the first loop from a minimised state, sets the
                // main window as its owner, and activates it.
                if (newWindow)
                {
                    foreach (Window child in Application.Current.Windows)
                    {
                        string[] Props = child.ToString().Split('.');
                        if (Props[Props.Length - 1] == className)
                        {
                            ((Window)ChildWindow).WindowState = WindowState.Normal;
                            ((Window)ChildWindow).Owner = Application.Current.MainWindow;
                            ((Window)ChildWindow).Activate();
                            break;
                        }
                    }
                }
            }
            catch (Exception Ex)
            { MessageBox.Show("Error Occured While Showing Window." + "\n" + Ex.Message, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand); }
        }
        //Initiates All Child windows With parameters
        //INPUT---------------------------------------------
        //ScreenName
        private void LoadScreen(string ScreenName)
        {
            string UserRgt = string.Empty;
            // The rights text is fetched first. Only the exact value "INSUFFICIENT RIGHTS" blocks
            // the screen, and that text is then shown to the user.
            UserRgt = UserRgtd(ScreenName);
            if (UserRgt != "INSUFFICIENT RIGHTS")
            {
                // Each case builds the screen with the rights text, sets the main window as owner,
                // and assigns the screen to win so that one Closing hook and one Show call serve
                // every case.
                Window win = new Window();
                switch (ScreenName)
                {
                    case "frmOutstandingRpt":
                        {
                            Window Screen = new frmOutstandingRpt(UserRgt);
                            Screen.Owner = Application.Current.MainWindow;
                            win = Screen;
                            break;
                        }
                    case "frmStockRpt":
                        {
                            Window Screen = new frmStockRpt(UserRgt);
                            Screen.Owner = Application.Current.MainWindow;
                            win = Screen;
                            break;
                        }
                    case "frmLedgerStatementRpt":
                        {
                            Window Screen = new frmLedgerStatementRpt(UserRgt);
                            Screen.Owner = Application.Current.MainWindow;
                            win = Screen;
                            break;
                        }
                    case "frmPayment":
                        {
                            Window Screen = new frmPayment(UserRgt);
                            Screen.Owner = Application.Current.MainWindow;
                            win = Screen;
                            break;
                        }
                    case "frmReciept":
                        {
                            Window Screen = new frmReciept(UserRgt);
                            Screen.Owner = Application.Current.MainWindow;
                            win = Screen;
                            break;
                        }
                    case "frmCreditNote":
                        {
                            Window Screen = new frmCreditNote(UserRgt);
                            Screen.Owner = Application.Current.MainWindow;
                            win = Screen;
                            break;
                        }
                    case "frmSales":
                        {
                            Window Screen = new frmSales(UserRgt);
                            Screen.Owner = Application.Current.MainWindow;
                            win = Screen;
                            break;
                        }
                    case "frmPurchase":
                        {
                            Window Screen = new frmPurchase(UserRgt);
                            Screen.Owner = Application.Current.MainWindow;
                            win = Screen;
                            break;
                        }
                    case "frmItem":
                        {
                            // When AppConf.Country is exactly "UAE", the UAE form variant is
                            // built. The supplier and customer cases below make the same choice.
                            if (HorizonMainClass.AppConf.Country == "UAE")
                            {
                                Window Screen = new frmItemUAE(UserRgt);
                                Screen.Owner = Application.Current.MainWindow;
                                win = Screen;
                                break;
                            }
                            else
                            {
                                Window Screen = new frmItem(UserRgt);
                                Screen.Owner = Application.Current.MainWindow;
                                win = Screen;
                                break;
                            }
                        }
                    case "frmSupplier":
                        {
                            if (HorizonMainClass.AppConf.Country == "UAE")
                            {
                                Window Screen = new frmSupplierUAE(UserRgt);
                                Screen.Owner = Application.Current.MainWindow;
                                win = Screen;
                                break;
                            }
                            else
                            {
                                Window Screen = new frmSupplier(UserRgt);
                                Screen.Owner = Application.Current.MainWindow;
                                win = Screen;
                                break;
                            }
                        }
                    case "frmCustomer":
                        {
                            if (HorizonMainClass.AppConf.Country == "UAE")
                            {
                                Window Screen = new frmCustomerUAE(UserRgt);
                                Screen.Owner = Application.Current.MainWindow;
                                win = Screen;
                                break;
                            }
                            else
                            {
                                Window Screen = new frmCustomer(UserRgt);
                                Screen.Owner = Application.Current.MainWindow;
                                win = Screen;
                                break;
                            }
                        }
                    case "frmLoadingSheet":
                        {
                            Window Screen = new frmLoadingSheet(UserRgt);
                            Screen.Owner = Application.Current.MainWindow;
                            win = Screen;
                            break;
                        }
                }
                // Clears Owner as the child closes, which detaches it from the main window.
                win.Closing += (object sender1, CancelEventArgs args) => { var child = sender1 as Window; if (child != null) child.Owner = null; };
                win.Show();
            }
            else
                System.Windows.MessageBox.Show(UserRgt);
        }
        //Fetches User Right for the specific userid...
        //INPUT--------------------------------------------------------
        //ScreenName UserId
        //OUTPUT-------------------------------------------------------
        //Right Value for the seleted Window incase of shortcuts
        private string UserRgtd(string ScreenName)
        {
            string UserRgt = "";
            // Tech users skip the lookup and always receive "FULLRIGHTS".
            if (!HorizonMainClass.UserInfo.IsTech)
            {
                // All other users get whatever text GetUserRight returns for this screen and their
                // UserId. That text goes unchanged to the screen's constructor.
                UserRgt = GetData.GetUserRight(ScreenName, HorizonMainClass.UserInfo.UserId);
            }
            else
            {
                UserRgt = "FULLRIGHTS";
            }
            return UserRgt;
        }
        //Refreshes Window During Load..............
        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            //Initial function to disable controls...
            ReFreshScreen();
        }
        /// <summary>
        /// Called from the constructor, the Loaded event, the export button and a successful save.
        /// Errors are logged and not rethrown, so a failed refresh leaves the previous DataContext
        /// in place.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList ChildControl = new GetChildControlsList();
                //Initialises Window Controls
                foreach (var controls in ChildControl.GetChildren(MainGrid, 5))
                { WinCntrl.ApplyDefaults(controls); }

                // The new manager becomes the DataContext, so any unsaved edits bound to the old
                // one are dropped.
                this.RegistrationApprovalManager = new ConsoleRegistrationApproval();
                this.DataContext = this.RegistrationApprovalManager;
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }
        //Handles Actions for GotFocusHandlers
        //INPUT---------------------------
        //SENDER,EVENT ARGUMENT
        //OUTPUT--------------------------
        //DataList Updated,DataDisplayGrid Updated
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    // Resets the lookup grid row count each time a text box gains focus.
                    DisplayGrid.GridRowCount = 0;
                    HTextBox TextBx = ((HTextBox)sender);
                    // SelectAll makes the next keystroke replace the whole value instead of adding
                    // to it.
                    TextBx.IsEmpty = false;
                    TextBx.SelectAll();
                    // A text box bound to the lookup grid points DisplayGrid at its GridDataName,
                    // empties the table and refills it through FilterDTableData. Any other text
                    // box only empties the table.
                    if (TextBx.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = TextBx.GridDataName;
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(((HTextBox)TextBx), DisplayGrid, DispGridData);
                    }
                    else
                        DispGridData.Clear();
                }

            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }
        //HANDLES ALL OTHER CONTROL'S KEY PRESS EVENTS
        //INPUT-------------------------------
        //SENDER,EVENT ARGUMENT
        //OUTPUT------------------------------
        //Control Focus changes
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                // Return, Back and Down are checked before the filter branch. Those keys go to the
                // flow handlers and never trigger a refilter.
                if (e.Key == Key.Return)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                }
                else if (e.Key == Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else if (e.Key == Key.Down)
                { WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData); }
                else if (sender is HTextBox)
                {
                    HTextBox TextBx = ((HTextBox)sender);
                    // Any other key refilters the lookup grid, but only for a text box bound to
                    // it.
                    if (TextBx.BoundToDataGrid)
                    { WinCntrl.FilterDTableData(((HTextBox)TextBx), DisplayGrid, DispGridData); }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }
        //DATAGRID KEY PRESS EVENTS
        //INPUT------------------
        //SENDER,EVENT DATA
        //OUTPUT------------------
        //RETURNS CONTROL FOCUS BACK TO THE TEXTBOX
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                // Finds the text box that filled the grid, using the GridContentName set in
                // GotFocusHandler. If none is found, the Focus call below throws and the exception
                // is logged.
                HTextBox TextBx = WinCntrl.GetSourceTextbox(MainGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    AccTotals.Clear();
                    // Marking Enter as handled stops the grid's own Enter behaviour.
                    // WindowControlFlow then handles the selected row.
                    e.Handled = true;
                    WinCntrl.DataGridEnterKeyFlowHandler(TextBx, DisplayGrid);
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    // Sets IsEnterKeyPressed and returns focus to the source text box without
                    // taking a row.
                    DisplayGrid.IsEnterKeyPressed = true;
                    TextBx.Focus();
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }
        private void cmdStkLedgerExport_Click_1(object sender, RoutedEventArgs e)
        {
            // This button only refreshes the screen.
            this.ReFreshScreen();
        }

        private void cmdSave_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                cmdSave.Content.ToString();
                // Any exception from SaveData is caught below.
                this.RegistrationApprovalManager.SaveData();
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
                // A failed save is shown and the screen keeps the user's edits.
                MessageBox.Show(Ex.Message.ToString());
                return;
            }
            // Reached only after SaveData succeeds. The refresh then replaces the manager, which
            // clears the form.
            this.ReFreshScreen();
        }
        private void MouseDoubleClickHandlerDataGrid(object sender, MouseButtonEventArgs e)
        {
        }
        private void ConsoleUserList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The result is null when nothing is selected or the item is not a NameIdListObj,
                // and the key is then ignored.
                NameIdListObj ListItem = ConsoleUserList.SelectedItem as NameIdListObj;
                if (ListItem == null)
                    return;
                // The selected Id is assigned before LoadData is called. Keys other than Return
                // pass through to the list unchanged.
                this.RegistrationApprovalManager.RegistrationId = ListItem.Id;
                this.RegistrationApprovalManager.LoadData();
            }
        }
    }
}
