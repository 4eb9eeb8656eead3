/*
 * Code-behind for a window that edits one item at a time through an ItemsViewModel bound as its
 * DataContext. Lookup text boxes fill a grid with a list from the database, and each keystroke
 * filters that list. Picking a row by Enter or double-click replaces the view model with one
 * loaded for that id. A search tab does the same over an item search list, using a filter built
 * from the chosen option button. Hotkey commands open other screens, bringing forward an instance
 * that is already open, or run save, clear and delete here. The cmdSave caption ("Save" or
 * "Update") doubles as the new-versus-edit mode, and RefreshWindowFlg decides whether an
 * activation resets the form.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Windows.Input;
using MahApps.Metro.Controls;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmItemUAE.xaml
    /// </summary>

    public partial class frmItemUAE : HWindow
    {
        #region Constructor
            /// <summary>
            /// The view model is never edited back to blank; ReFreshScreen and every row pick
            /// replace it with a new instance and rebind DataContext. A reference held to an older
            /// instance (PriceListBuiltFor) therefore stops matching after each replacement.
            /// </summary>
            ItemsViewModel ItemData;

            /// <summary>
            /// DataContext is set before InitializeComponent, so the XAML bindings resolve against
            /// the view model as the controls are created. The access level is handed to the view
            /// model and also kept for later reloads and refreshes.
            /// </summary>
            public frmItemUAE(string UserAccessLevel)
            {
                ItemData = new ItemsViewModel(UserAccessLevel);
                this.DataContext = ItemData;
                InitializeComponent();
                this.UserAccessLevel = UserAccessLevel;
            }

            /// <summary>
            /// One table serves both the lookup grid and the search grid. Each focus handler
            /// replaces it with its own list, so the key handlers filter whichever list was loaded
            /// by the most recent focus event.
            /// </summary>
            DataTable DispGridData = new DataTable();
            DataTable MastDataViewEdit = new DataTable();
            WindowControlFlow WinCntrl = new WindowControlFlow();
            HUtil Util = new HUtil();
            FetchData GetData = new FetchData();
            /// <summary>
            /// Static, so every instance of this window shares the same command object for its
            /// hotkey bindings.
            /// </summary>
            public static RoutedCommand cmdHotKeysHandler = new RoutedCommand(); 
            itemStruct SaveItems = new itemStruct();
            DataGridHelper Dg = new DataGridHelper();

            /// <summary>
            /// Set only when an activation sees TransactionId 0; cmdSave_Click then closes the
            /// window after a successful save.
            /// </summary>
            bool CloseWindowFlg;
            string LstName = "";
            string UserAccessLevel = "";
            /// <summary>
            /// Starts true so the first activation resets the form. It is cleared after that, after
            /// a record is loaded, and before a quick create or alter, so returning to this window
            /// does not wipe what is on screen.
            /// </summary>
            bool RefreshWindowFlg = true;
            /// <summary>
            /// The view model instance and MRP for which the new-item price list was last built.
            /// cmdPriceList_Click_1 compares both to decide whether to build it again.
            /// </summary>
            ItemsViewModel PriceListBuiltFor;
            double PriceListBuiltMrp;



            //####Commands
            private void txtHotKeysHandlerExecuted(object sender, ExecutedRoutedEventArgs e)
            {
                // The command parameter names the action. A null parameter throws here, because
                // this handler has no try block.
                string CmdName = e.Parameter.ToString();

                switch (CmdName)
                {
                    case "Create":
                        // Clearing the flag before another window opens means that, when this
                        // window is activated again, HWindow_Activated skips ReFreshScreen and
                        // keeps the entries.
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
                // Only a bound, non-primary text box reaches QuickCreationAlteration. Such a box
                // looks up another kind of record, and its Tag holds that record's id, which
                // Convert.ToInt32 turns to 0 when Tag is null.
                int TransId = 0;
                WindowLoader WinLoader = new WindowLoader();

                if (sender is HTextBox)
                {
                    HTextBox obj = (HTextBox)sender;

                    //set focus to the mapped Control
                    if (obj.BoundToDataGrid == true && obj.IsPrimaryData == false)
                    {
                        TransId = Convert.ToInt32(obj.Tag);
                        WinLoader.QuickCreationAlteration(obj.GridDataName, TransId, CmdName, this);
                    }
                }
            }
            /////####################################################
            private void HWindow_Activated(object sender, EventArgs e)
            {
                // With a record id of 0 or -1, the form is reset once, on the first activation
                // while the flag is still true. Later activations leave it alone.
                if (TransactionId == 0 || TransactionId == -1) // window launched from menu or Sharp Window
                {
                    // Condition for Sharp Window
                    if (RefreshWindowFlg == true)
                    {
                        ReFreshScreen();
                        RefreshWindowFlg = false;
                    }

                    // Only the 0 case arms CloseWindowFlg, so a window opened with -1 stays open
                    // after a save.
                    if (TransactionId == 0)
                    {
                        CloseWindowFlg = true;
                    }
                }
                else
                {                               // window launched from hotkeys
                    // A positive TransactionId loads that record while RefreshWindowFlg is set. ReFreshScreen
                    // comes first to close the flyouts and reset the button; the record's view
                    // model then replaces the blank one it created.
                    if (TransactionId > 0 && RefreshWindowFlg == true)
                    {
                        ReFreshScreen();
                        // The item is loaded by id into a fresh view model, and the button caption
                        // switches to edit mode for the mode checks that use it.
                        ItemData = new ItemsViewModel(UserAccessLevel, TransactionId);
                        this.DataContext = ItemData;
                        cmdSave.Content = "Update";
                        RefreshWindowFlg = false;
                        AddData.Focus();
                    }
                }

            }
            /////############################################
            private void cmdHotKeysHandlerExecuted(object sender, ExecutedRoutedEventArgs e)
            {
                // e.Parameter carries the hotkey's name. Screen names are mapped to window class
                // names for ShowWindow, and the remaining names act on this window.
                string CmdName = e.Parameter.ToString();

                switch (CmdName)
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
                        // Delete has no separate path. It ticks the delete check box, which the
                        // view model's Save presumably reads, and then takes the normal save
                        // route, including the name and code check.
                        chkDelete.IsChecked = true;
                        cmdSave_Click(sender, e);
                        break;
                    case "Find":
                        SearchData.Focus();
                        break;
                    case "New":
                        AddData.Focus();
                        break;
                    // CNTRLESC closes this window.
                    case "CNTRLESC":
                        this.Close();
                        break;
                }
            }

            /// <summary>
            /// Brings an already open window of the given class forward, or creates it if none is
            /// open. Open windows are matched on the last dot-separated part of their type name,
            /// e.g. "LanvoLor.frmSales" gives "frmSales".
            /// </summary>
            private void ShowWindow(string className)
            {
                bool willLoad;
                // The placeholder is replaced in the loop when a match is found. It is used only
                // when willLoad is false, which means a match was found.
                HWindow openedWindow = new HWindow();

                try
                {
                    willLoad = true;
                    foreach (Window win in Application.Current.Windows)
                    {
                        string[] name = win.ToString().Split('.');
                        if (name[name.Length - 1] == className)
                        {
                            willLoad = false;
                            openedWindow = (HWindow)win;//window retained. opened in tag button click
                            break;
                        }
                    }

                    //if not open, opened a new window
                    if (willLoad == true)
                    {
                        // A failure while constructing the new window is logged here. The outer
                        // catch shows a message box only for errors in the search or the
                        // activation.
                        try
                        {
                            LoadScreen(className);
                        }
                        catch (Exception Ex)
                        {
                            Util.ErrLogger(Ex.Message.ToString(), className, true);
                        }
                    }
                    if (willLoad == false)
                    {
                        // The match is searched for again, but the window acted on is the one kept
                        // from the first loop. It is restored from minimized, re-owned by the main
                        // window and activated.
                        foreach (Window win in Application.Current.Windows)
                        {
                            string[] name = win.ToString().Split('.');
                            if (name[name.Length - 1] == className)
                            {
                                openedWindow.WindowState = WindowState.Normal;
                                openedWindow.Owner = Application.Current.MainWindow;
                                openedWindow.Activate();
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error Occured While Showing Window." + "\n" + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            /////########################################
            private void LoadScreen(string ScreenName)
            {
                string UserAccessLevel = string.Empty;

                // UserRgtd returns an access level, or the text "INSUFFICIENT RIGHTS". That text
                // blocks the window and is shown to the user as the message.
                UserAccessLevel = UserRgtd(ScreenName);
                if (UserAccessLevel != "INSUFFICIENT RIGHTS")
                {
                    // Each case replaces this plain Window with the requested screen, owned by the
                    // main window and given the caller's access level.
                    Window win = new Window();
                    switch (ScreenName)
                    {
                        case "frmOutstandingRpt":
                            win = new frmOutstandingRpt(UserAccessLevel);
                            win.Owner = Application.Current.MainWindow;
                            break;
                        case "frmStockRpt":
                            win = new frmStockRpt(UserAccessLevel);
                            win.Owner = Application.Current.MainWindow;
                            break;
                        case "frmLedgerStatementRpt":
                            win = new frmLedgerStatementRpt(UserAccessLevel);
                            win.Owner = Application.Current.MainWindow;
                            break;
                        case "frmPayment":
                            win = new frmPayment(UserAccessLevel);
                            win.Owner = Application.Current.MainWindow;
                            break;
                        case "frmReciept":
                            win = new frmReciept(UserAccessLevel);
                            win.Owner = Application.Current.MainWindow;
                            break;
                        case "frmCreditNote":
                            win = new frmCreditNote(UserAccessLevel);
                            win.Owner = Application.Current.MainWindow;
                            break;
                        case "frmSales":
                            win = new frmSales(UserAccessLevel);
                            win.Owner = Application.Current.MainWindow;
                            break;
                        case "frmPurchase":
                            win = new frmPurchase(UserAccessLevel);
                            win.Owner = Application.Current.MainWindow;
                            break;
                        case "frmItem":
                            // For items, suppliers and customers, the configured country picks
                            // between two window classes. "UAE" selects the UAE variants, such as
                            // this one.
                            if (HorizonMainClass.AppConf.Country == "UAE")
                            {
                                    win = new frmItemUAE(UserAccessLevel);
                            }
                            else
                            {
                                win = new frmItem(UserAccessLevel);
                            }
                            win.Owner = Application.Current.MainWindow;
                            break;
                        case "frmSupplier":
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            win = new frmSupplierUAE(UserAccessLevel);
                        }
                        else
                        {
                            win = new frmSupplier(UserAccessLevel);
                        }
                        win.Owner = Application.Current.MainWindow;
                            break;
                        case "frmCustomer":
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            win = new frmCustomerUAE(UserAccessLevel);
                        }
                        else
                        {
                            win = new frmCustomer(UserAccessLevel);
                        }

                        win.Owner = Application.Current.MainWindow;

                            break;

                        case "frmLoadingSheet":
                            win = new frmLoadingSheet(UserAccessLevel);
                            win.Owner = Application.Current.MainWindow;
                            break;
                    }
                    // When the window closes, it is detached from the main window by clearing its
                    // Owner.
                    win.Closing += (sender1, args) =>
                    {
                        if (sender1 is Window)
                        {
                            Window currentWindow = sender1 as Window;
                            currentWindow.Owner = null;
                        }
                    };

                    win.Show();
                }
                else
                {
                    MessageBox.Show(UserAccessLevel);
                }
            }
            /////############################################
            private string UserRgtd(string ScreenName)
            {
                // The initial value is always overwritten. Tech users get "FULLRIGHTS" without a
                // lookup, and everyone else gets whatever GetUserRight returns for the screen and
                // user id.
                string RetStr = " ";

                if (HorizonMainClass.UserInfo.IsTech == false)
                {
                    RetStr = GetData.GetUserRight(ScreenName, HorizonMainClass.UserInfo.UserId);
                }
                else
                {
                    RetStr = "FULLRIGHTS";
                }

                return RetStr;
            }
            /////############################################
            private void cmdSave_Click(object sender, RoutedEventArgs e)
            {

                // Save is tried only when both name and code are non-empty. On success the form is
                // reset to a new blank item, and a window armed by CloseWindowFlg then closes.
                if (ItemData.ItemName != "" && ItemData.Itemcode != "")
                {
                    if (ItemData.Save())
                    {
                        ReFreshScreen();

                        if (CloseWindowFlg == true)
                        {
                            this.Close();
                        }
                    }
                }
            }
            /////############################################
            private void KeyPressHandler(object sender, KeyEventArgs e)
            {
                try
                {
                    // Enter moves focus on through the form. Backspace and Down are handed to the
                    // flow helper with an empty extra filter. Any other key refilters the lookup
                    // list, but only for text boxes bound to a grid.
                    if (e.Key == Key.Return)
                    {
                        WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                    }
                    else if (e.Key == Key.Back) // backspace Key
                    {
                        WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData, "");
                    }
                    else if (e.Key == Key.Down) // down arrow key
                    {
                        WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                    }
                    else
                    {
                        if (sender is HTextBox)
                        {
                            HTextBox obj = (HTextBox)sender;
                            if (obj.BoundToDataGrid == true)
                            {
                                WinCntrl.FilterDTableData(obj, DisplayGrid, DispGridData, "");
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                }
            }
            /////############################################
            private void GotFocusHandler(object sender, RoutedEventArgs e)
            {
                try
                {
                    if (sender is HTextBox)
                    {
                        // Each focus starts the grid's row count at zero and selects the box's
                        // text, so typing replaces the old value.
                        DisplayGrid.GridRowCount = 0;
                        HTextBox obj = (HTextBox)sender;
                        obj.IsEmpty = false;
                        obj.SelectAll(); //To select Texboxcontent on focus.


                        if (obj.BoundToDataGrid == true)
                        {
                            // The old table is cleared, and then a new list for the box's
                            // GridDataName replaces it. The list is bound, formatted and filtered
                            // at once by the box's current text.
                            DispGridData.Clear();
                            DisplayGrid.GridContentName = obj.GridDataName;
                            DispGridData = GetData.GetInv_Name_Id_List(obj.GridDataName, 0, 0, 0, 0);
                            DisplayGrid.ItemsSource = DispGridData.DefaultView;
                            WinCntrl.FormatDisplayGrid(DisplayGrid);
                            WinCntrl.FilterDTableData(obj, DisplayGrid, DispGridData, "");
                        }
                        else
                        {
                            // A box not bound to a grid clears the shared list, so the grid shows
                            // no stale rows from the previous lookup box.
                            DispGridData.Clear();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                }
            }


            ////###################Search Tab
            private void SearChTexBoxKeyPressHandler(object sender, KeyEventArgs e)
            {

                try
                {
                    if (e.Key == Key.Return)
                    {
                        // Same key flow as KeyPressHandler, but on the search grid. Backspace and
                        // filtering also apply the option-button filter from GetFilterStr.
                        WinCntrl.ControlEnterKeyFlowHandler(sender, SearchDataGrid);
                    }
                    else if (e.Key == Key.Back) // backspace Key
                    {
                        WinCntrl.ControlBackKeyFlowHandler(sender, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                    }
                    else if (e.Key == Key.Down) // down arrow key
                    {
                        WinCntrl.ControlDownArrowFlowHandler(sender, SearchDataGrid, DispGridData);
                    }
                    else
                    {
                        if (sender is HTextBox)
                        {
                            HTextBox obj = (HTextBox)sender;
                            if (obj.BoundToDataGrid == true)
                            {
                                WinCntrl.FilterDTableData(obj, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                            }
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
                    if (sender is HTextBox)
                    {
                        SearchDataGrid.GridRowCount = 0;
                        HTextBox obj = (HTextBox)sender;
                        obj.IsEmpty = false;
                        obj.SelectAll(); //To select Texboxcontent on focus.


                        if (obj.BoundToDataGrid == true)
                        {
                            DispGridData.Clear();
                            SearchDataGrid.GridContentName = obj.GridDataName;
                            // The search list is loaded from GetItemSearchList instead of the name
                            // and id list. It is formatted by SearchTxtBoxFormatDisplayGrid rather
                            // than the shared formatter.
                            DispGridData = GetData.GetItemSearchList(obj.GridDataName);
                            SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                            SearchTxtBoxFormatDisplayGrid();
                            WinCntrl.FilterDTableData(obj, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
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


            private void SearchTxtBoxFormatDisplayGrid()
            {

                try
                {
                    // Indexes are fixed positions in the search list's columns, so at least 14
                    // columns must be present. Fewer columns make an index throw, which the catch
                    // below logs. Columns 1, 2 and 6 to 12 are hidden; the rest get fixed widths.
                    SearchDataGrid.Columns[0].Width = 200;
                    SearchDataGrid.Columns[1].Visibility = Visibility.Hidden;
                    SearchDataGrid.Columns[2].Visibility = Visibility.Hidden;
                    SearchDataGrid.Columns[3].Width = 100;
                    SearchDataGrid.Columns[4].Width = 100;
                    SearchDataGrid.Columns[5].Width = 175;
                    SearchDataGrid.Columns[6].Visibility = Visibility.Hidden;
                    SearchDataGrid.Columns[7].Visibility = Visibility.Hidden;
                    SearchDataGrid.Columns[8].Visibility = Visibility.Hidden;
                    SearchDataGrid.Columns[9].Visibility = Visibility.Hidden;
                    SearchDataGrid.Columns[10].Visibility = Visibility.Hidden;
                    SearchDataGrid.Columns[11].Visibility = Visibility.Hidden;
                    SearchDataGrid.Columns[12].Visibility = Visibility.Hidden;
                    SearchDataGrid.Columns[13].Width = 80;
                }
                catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                }

            }
            /////############################################################################
            public void ReFreshScreen()
            {
                try
                {
                    // A fresh blank view model is bound, both flyouts are closed, and the button
                    // is set to "Save". That caption is what the flyout buttons read as new-item
                    // mode.
                    ItemData = new ItemsViewModel(UserAccessLevel);
                    this.DataContext = ItemData;
                    FlOOpeningStock.IsOpen = false;
                    FlOPriceList.IsOpen = false;
                    cmdSave.Content = "Save";
                }
                catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                }
            }
            /////############################################################################
            private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
            {

                try
                {
                    // The text box in AddDataGrid that opened this lookup is found by the grid's
                    // GridContentName. That name is set when the box gains focus.
                    HTextBox txtBox = WinCntrl.GetSourceTextbox(this.AddDataGrid, DisplayGrid.GridContentName);

                    if (e.Key == Key.Return)
                    {
                        int idValue = 0;
                        e.Handled = true;
                        // The helper returns the picked row's id, or 0 when no row was chosen.
                        // Only a non-zero id chosen from the screen's own (IsPrimaryData) box
                        // reloads the item; picks from other lookup boxes are left to the helper.
                        idValue = WinCntrl.DataGridEnterKeyFlowHandler(txtBox, DisplayGrid);

                        // An id of 0 means no row was chosen; only a non-zero id picked in the
                        // screen's own (IsPrimaryData) box loads that item for editing.
                        if (idValue != 0 && txtBox.IsPrimaryData)
                        {
                            ItemData = new ItemsViewModel(UserAccessLevel, Convert.ToInt32(idValue));
                            this.DataContext = ItemData;
                            cmdSave.Content = "Update";
                            RefreshWindowFlg = false;
                            // Clearing GridContentName detaches the grid from the text box that
                            // had it, and focus moves past that box.
                            DisplayGrid.GridContentName = string.Empty;
                            txtBox.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
                        }
                    }
                    else if (e.Key == Key.Back) // backspace Key
                    {
                        // Backspace in the grid is swallowed. The grid is marked with
                        // IsEnterKeyPressed, and focus returns to the source text box.
                        e.Handled = true;
                        DisplayGrid.IsEnterKeyPressed = true;
                        txtBox.Focus();
                    }
                }
                catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                }
            }
            /////############################################
            private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
            {
                try
                {

                    // The search grid always belongs to txtSearch, so its text box is fixed here
                    // rather than looked up by name.
                    HTextBox txtBox = this.txtSearch;

                    if (e.Key == Key.Return)
                    {
                        int idValue = 0;
                        e.Handled = true;
                        // GridContentName is forced to "Items" before the helper runs, so any
                        // non-zero id is loaded as an item. There is no IsPrimaryData check, and
                        // focus goes to the AddData tab.
                        SearchDataGrid.GridContentName = "Items";
                        idValue = WinCntrl.DataGridEnterKeyFlowHandler(txtBox, SearchDataGrid);

                        if (idValue != 0)
                        {
                            ItemData = new ItemsViewModel(UserAccessLevel, Convert.ToInt32(idValue));
                            this.DataContext = ItemData;
                            cmdSave.Content = "Update";
                            RefreshWindowFlg = false;
                            SearchDataGrid.GridContentName = string.Empty;
                            this.AddData.Focus();
                        }
                    }
                    else if (e.Key == Key.Back) // backspace Key
                    {
                        e.Handled = true;
                        SearchDataGrid.IsEnterKeyPressed = true;
                        txtBox.Focus();
                    }
                }
                catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                }
            }
            /////############################################################################
            private void cmdClear_Click(object sender, RoutedEventArgs e)
            {
                // Focus goes to the code box so a new item can be typed straight away.
                ReFreshScreen();
                txtCode.Focus();
            }
            /////############################################################################
            private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
            {
                // A record opened by id is loaded once, on the first activation; it is kept here.
                if (TransactionId <= 0)
                {
                    // A window opened for a positive TransactionId skips this reset and keeps the
                    // record it loaded.
                    ReFreshScreen();
                }
                txtCode.Focus();
            }
            /////############################################################################
            private string GetFilterStr(HTextBox Input)
            {
                // Builds a row-filter expression for the search list from the option button that
                // is checked. For example, with item-wise checked and text "ab", the code part is
                // "Itemcode Like 'ab%'", while the name part matches Listname's form of the text
                // anywhere in ItemListName. With no option checked, the result is "", which the
                // helper receives as the filter.
                string RetStr = "";
                string FilterText = EscapeFilterValue(Input.Text);
                string FilterListName = EscapeFilterValue(Util.Listname(Input.Text));

                if (optItemWise.IsChecked == true)
                {
                    RetStr = "ItemListName like '%" + FilterListName + "%' Or Itemcode Like '" + FilterText + "%'";
                }
                else if (optCatWise.IsChecked == true)
                {
                    RetStr = "CatListName like '%" + FilterListName + "%' Or ItemCatCode Like '" + FilterText + "%'";
                }
                else if (optGrpWise.IsChecked == true)
                {
                    RetStr = "GrpListName like '%" + FilterListName + "%' Or ItemGroupCode Like '" + FilterText + "%'";
                }
                else if (optComWise.IsChecked == true)
                {
                    RetStr = "TaxGrpListName like '%" + FilterListName + "%' Or TaxGrpCode Like '" + FilterText + "%'";
                }

                return RetStr;
            }

            /// <summary>
            /// Doubles single quotes so the text can sit inside a quoted filter literal; for
            /// example, O'Neil becomes O''Neil. Null becomes "".
            /// </summary>
            private static string EscapeFilterValue(string Value)
            {
                if (Value == null)
                {
                    return "";
                }

                return Value.Replace("'", "''");
            }
            /////############################################################################

            private void cmdPriceList_Click_1(object sender, RoutedEventArgs e)
            {
                // The button text marks the mode. "Save" means a new item, so a fresh price list
                // is built the first time the flyout opens for it, and again when its MRP has changed. In edit
                // mode the flyout only toggles when txtCode.Tag holds a non-zero id.
                if (Convert.ToString(cmdSave.Content) == "Save")
                {
                    // The list is rebuilt when the view model is a different instance from the
                    // last build, as after any refresh. It is also rebuilt when MRP has changed
                    // since then, for example from 10 to 12. If neither has changed, the flyout
                    // just toggles, and edits already made in the list are kept.
                    if (PriceListBuiltFor != ItemData || PriceListBuiltMrp != ItemData.Mrp)
                    {
                        ItemData.ItemPriceList = ItemData.NewItemPriceList();
                        this.DataContext = ItemData;
                        PriceListBuiltFor = ItemData;
                        PriceListBuiltMrp = ItemData.Mrp;
                    }
                    FlOPriceList.IsOpen = !FlOPriceList.IsOpen;
                }
                else
                {
                    // In edit mode the flyout opens only if txtCode.Tag converts to a non-zero id.
                    // A null Tag converts to 0 and leaves the flyout shut.
                    if(Convert.ToInt32(txtCode.Tag)!=0)
                    FlOPriceList.IsOpen = !FlOPriceList.IsOpen;
                }
            }
            //#################################################################

            private void cmdOpeningStock_Click_1(object sender, RoutedEventArgs e)
            {
                // Same mode rule as the price list, but the opening-stock data is used as the view
                // model holds it, with nothing rebuilt here.
                if (Convert.ToString(cmdSave.Content) == "Save")
                {
                    FlOOpeningStock.IsOpen = !FlOOpeningStock.IsOpen;
                }
                else
                {
                    if (Convert.ToInt32(txtCode.Tag) != 0)
                        FlOOpeningStock.IsOpen = !FlOOpeningStock.IsOpen;
                }
            }

            private void KeyPressItemDetDataGrid(object sender, KeyEventArgs e)
            {

                string str1 = string.Empty;
                int CelPos = 0;
                int RowPos = 0;
                // Returns at once when no cell is selected; this
                // handler has no try block.
                if (OpeningStockDisplayGrid.SelectedCells.Count == 0)
                {
                    return;
                }
                // The row comes from the first selected cell, and the column from Dg.GetFocusCell.
                // Cell1 is the cell at that row and column.
                DataGridCell Cell = Dg.GetCell(OpeningStockDisplayGrid.SelectedCells[0]);
                CelPos = Dg.GetFocusCell(sender, e);
                RowPos = Dg.GetRowIndex(Cell);
                DataGridCell Cell1 = Dg.GetCell(RowPos, CelPos, OpeningStockDisplayGrid);

                if (Cell1.Content is TextBox)
                {
                    str1 = ((TextBox)Cell1.Content).Text;
                }

                if (e.Key == Key.Return) // Return Key
                {

                    // Enter in columns 0 to 2 or 4 to 5 marks the key handled and moves one column
                    // right on the same row. For example, Enter in column 2 selects and focuses
                    // column 3.
                    if ((CelPos >= 0 && CelPos <= 2) || (CelPos >= 4 && CelPos <= 5))
                    {
                        e.Handled = true;
                        DataGridCell Cell2 = Dg.GetCell(RowPos, CelPos + 1, OpeningStockDisplayGrid);
                        Cell2.IsSelected = true;
                        Cell2.Focus();
                    }
                    else if (CelPos == 3 || CelPos == 6)
                    {
                        // Column 3 is where the row ends when MaintainBatch is false, so focus
                        // wraps to column 0 of the same row. With MaintainBatch true it goes on to
                        // column 4, and column 6 then wraps to column 0. In both wrap cases the
                        // key is not marked handled, so the Enter keeps routing after focus moves.
                        if (CelPos == 3 && ItemData.MaintainBatch == false)
                        {
                            DataGridCell Cell2 = Dg.GetCell(RowPos, 0, OpeningStockDisplayGrid);
                            Cell2.IsSelected = true;
                            Cell2.Focus();
                        }
                        else if (CelPos == 3 && ItemData.MaintainBatch == true)
                        {
                            e.Handled = true;
                            DataGridCell Cell2 = Dg.GetCell(RowPos, CelPos + 1, OpeningStockDisplayGrid);
                            Cell2.IsSelected = true;
                            Cell2.Focus();
                        }
                        else if (CelPos == 6)
                        {
                            DataGridCell Cell2 = Dg.GetCell(RowPos, 0, OpeningStockDisplayGrid);
                            Cell2.IsSelected = true;
                            Cell2.Focus();
                        }
                    }
                }
                else if (e.Key != Key.Up && e.Key != Key.Down && e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up)
                {
                    // Any key other than Enter or an arrow starts editing the current cell, so
                    // typing goes straight into it.
                    OpeningStockDisplayGrid.BeginEdit();
                }
            }


            //####
            private void PriceDisplayGrid_PreviewKeyDown(object sender, KeyEventArgs e)
            {
                string str1 = string.Empty;
                int CelPos = 0;
                int RowPos = 0;
                if (PriceDisplayGrid.SelectedCells.Count == 0)
                {
                    return;
                }
                DataGridCell Cell = Dg.GetCell(PriceDisplayGrid.SelectedCells[0]);
                CelPos = Dg.GetFocusCell(sender, e);
                RowPos = Dg.GetRowIndex(Cell);
                DataGridCell Cell1 = Dg.GetCell(RowPos, CelPos, PriceDisplayGrid);

                if (Cell1.Content is TextBox)
                {
                    str1 = ((TextBox)Cell1.Content).Text;
                }

                if (e.Key == Key.Return) // Return Key
                {

                    // In the price grid, Enter only moves among columns 4 to 6. Enter in 4 or 5
                    // steps right, and Enter in 6 wraps back to 4 on the same row. Enter in
                    // columns 0 to 3 is left to the grid.
                    if (CelPos >= 4 && CelPos <= 5)
                    {
                        e.Handled = true;
                        DataGridCell Cell2 = Dg.GetCell(RowPos, CelPos + 1, PriceDisplayGrid);
                        Cell2.IsSelected = true;
                        Cell2.Focus();
                    }
                    else if (CelPos == 6)
                    {
                        DataGridCell Cell2 = Dg.GetCell(RowPos, 4, PriceDisplayGrid);
                        Cell2.IsSelected = true;
                        Cell2.Focus();
                    }


                }
                else if (e.Key != Key.Up && e.Key != Key.Down && e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up)
                {
                    // As in the opening-stock grid, any key other than Enter or an arrow puts the
                    // current cell into edit mode.
                    PriceDisplayGrid.BeginEdit();
                }
            }

            /// <summary>
            /// Double-click takes the same path as Enter in the lookup grid: an id picked in the
            /// screen's own (IsPrimaryData) box loads that item; focus moves past its text box.
            /// </summary>
            private void MouseDoubleClickHandlerDataGrid(object sender, MouseButtonEventArgs e)
            {
                try
                {
                    // The source text box is looked up by the grid's GridContentName, exactly as
                    // the Enter path does. The click is marked handled before the helper runs.
                    HTextBox txtBox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                    e.Handled = true;
                    int idValue = WinCntrl.DataGridEnterKeyFlowHandler(txtBox, DisplayGrid);

                    if (idValue != 0 && txtBox.IsPrimaryData)
                    {
                        ItemData = new ItemsViewModel(UserAccessLevel, Convert.ToInt32(idValue));
                        this.DataContext = ItemData;
                        cmdSave.Content = "Update";
                        RefreshWindowFlg = false;
                        DisplayGrid.GridContentName = string.Empty;
                        txtBox.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
                    }
                }
                catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                }

            }
        #endregion
    }
}
