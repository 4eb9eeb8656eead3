/*
 * A WPF window that creates, updates and deletes reward slabs, each linking a customer category to
 * points per hundred, point validity and point value. On activation, TransactionId decides the
 * mode: 0 or -1 gives a blank form, and a positive id loads that slab with the button reading
 * "Update". Choosing a row in the display grid by Enter or double-click loads it the same way.
 * cmdSave_Click copies the form into the shared RewardsSlab object and derives SAVE, UPDATE or
 * DELETE from the button text and the delete box. It then checks rights, saves, resets through
 * ReFreshScreen and may close the window. RefreshWindowFlg decides whether activation rebuilds the
 * form, and hotkeys open other module windows through ShowWindow and LoadScreen.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;



namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmRewardsMaster.xaml
    /// </summary>
    public partial class frmRewardsMaster : HWindow
    {

        /// <summary>
        /// The access level kept here is later passed to Util.ValidateRights with "Save", "Update"
        /// or "Delete" in cmdSave_Click.
        /// </summary>
        public frmRewardsMaster(string UserAccessLevel)
        {
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
        }

        #region Class Level Variables Declarations

        /// <summary>
        /// Set true on activation when TransactionId is 0 or positive. When it is true, a pass
        /// through cmdSave_Click closes the window after refreshing. With TransactionId -1 it stays
        /// false, so the window stays open for further entries.
        /// </summary>
        private bool CloseWindowFlg;
        /// <summary>
        /// Replaced on each focus of a grid-bound textbox in GotFocusHandler, then filtered by the
        /// key handlers as the user types.
        /// </summary>
        DataTable DispGridData = new DataTable();       //To store the data for DisplayGrid
        DataTable MastDataViewEdit = new DataTable();   //To store the data for the row to be loaded to the screen, when double click done on Grid

        WindowControlFlow WinCntrl = new WindowControlFlow();
        HUtil Util = new HUtil();

        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();

        /// <summary>
        /// The command parameter text picks the action in the Executed handlers below.
        /// </summary>
        public static RoutedCommand cmdHotKeysHandler = new RoutedCommand();

        /// <summary>
        /// Reused for each save; ReFreshScreen swaps in a fresh instance so values from a
        /// previously loaded slab do not carry into the next record.
        /// </summary>
        RewardsSlab SaveRewardsSlab = new RewardsSlab();

        string LstName = "";
        string UserAccessLevel = "";
        /// <summary>
        /// Starts true so the first activation builds the form. It is cleared after a refresh,
        /// after a record is loaded and before a quick create or alter window opens.
        /// </summary>
        bool RefreshWindowFlg = true;

        #endregion

        #region Main/Common Keyboard Event Handler for Hotkeys

        // Common Handler for all the textboxes to call the Creation and Alteration Windows. Both Quick and Full Mode.
        private void txtHotKeysHandlerExecuted(Object sender, ExecutedRoutedEventArgs e)
        {

            // Parameters other than "Create" and "Alter" fall through with no effect.
            switch (e.Parameter.ToString())
            {
                case "Create":

                    // Clearing the flag before the quick window opens stops HWindow_Activated from
                    // refreshing and wiping the entered data when focus returns here.
                    RefreshWindowFlg = false;
                    //Call the common method which process the logic
                    ProcessTxtBoxShortcut(sender, e.Parameter.ToString());
                    break;
                case "Alter":

                    RefreshWindowFlg = false;
                    //Call the common method which process the logic
                    ProcessTxtBoxShortcut(sender, e.Parameter.ToString());
                    break;
            }

        }

        //Common Method for Processing Textbox Shortcuts
        private void ProcessTxtBoxShortcut(Object sender, string CmdName)
        {
            int Id = 0;
            WindowLoader WinLoad = new WindowLoader();
            // Only a grid-bound HTextBox that is not primary data opens a quick window; any other
            // sender does nothing.
            if (sender is HTextBox)
            {
                //Get the textbox
                HTextBox txt = (HTextBox)sender;

                //Check whether it is bound to datagrid and it is not primary data textbox
                if (txt.BoundToDataGrid && !txt.IsPrimaryData)
                {
                    //Using Tag property of the textbox, get the Id and assign
                    Id = Convert.ToInt32(txt.Tag);

                    // The textbox's GridDataName tells WindowLoader which master to open, and the
                    // command name picks create or alter for the given id.
                    WinLoad.QuickCreationAlteration(txt.GridDataName, Id, CmdName, this);
                }
            }
        }

        #endregion

        #region Window Events

        #region Window_Mode_Events

        /// <summary>
        /// Activated fires every time the window regains focus, so RefreshWindowFlg limits the
        /// rebuild to once. For example, with TransactionId 5 the first activation loads slab 5 and
        /// clears the flag, and later activations leave the form alone.
        /// </summary>
        private void HWindow_Activated(object sender, EventArgs e)
        {
            if ((this.TransactionId == 0) || (this.TransactionId == -1))
            {
                if (RefreshWindowFlg == true)
                {
                    //Call The Method To ReFresh the Screen State
                    ReFreshScreen();

                    //Set Initial Focus and clear any entered data
                    this.txtCode.Focus();

                    RefreshWindowFlg = false;
                }

                // Only id 0 marks the window to close after saving; -1 refreshes the same way but
                // keeps the window open.
                if (this.TransactionId == 0)
                {
                    CloseWindowFlg = true; //Close Window on Save or Update Operation   
                    return;
                }
            }
            else if ((this.TransactionId > 0) && (RefreshWindowFlg == true))
            {
                //Call The Method To ReFresh the Screen State
                ReFreshScreen();

                // "RewardsSlab" is the grid content name passed on to GetMastDataForViewEdit to
                // fetch the slab row.
                LoadScreenData(this.TransactionId, "RewardsSlab");

                this.cmdSave.Content = "Update";
                RefreshWindowFlg = false;
                txtCode.Focus();
                CloseWindowFlg = true; //Close Window on Save or Update Operation   
                return;
            }
        }

        /// <summary>
        /// Maps hotkey parameter text to window class names, or to the save, clear, delete and
        /// close actions of this form. The class names must match the case labels in LoadScreen;
        /// for example, "Receipts" goes to "frmReciept".
        /// </summary>
        private void cmdHotKeysHandlerExecuted(Object sender, ExecutedRoutedEventArgs e)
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
                    // Delete needs a chosen customer category. Ticking chkDelete makes
                    // cmdSave_Click switch its mode to DELETE and check delete rights.
                    if (cmbCust.SelectedValue != null)
                    {
                        this.chkDelete.IsChecked = true;
                        cmdSave_Click(sender, e);
                    }
                    break;
                case "CNTRLESC":
                    this.Close();
                    break;
            }
        }

        #endregion


        #region Create Windows - Full and Quick mode, Passing id to DataGrid for Populate

        /*Full Mode*/

        private void ShowWindow(string className)
        {
            // dw stays a placeholder unless a matching open window is found.
            Boolean WindowExist = false;
            HWindow dw = new HWindow();

            try
            {
                foreach (Window wind in Application.Current.Windows)
                {
                    // Windows are matched on the last dot-separated segment of their type name.
                    // For example, "LanvoLor.frmSales" matches "frmSales". Only one window
                    // per class is ever opened.
                    string[] Typename = wind.ToString().Split('.');
                    if (Typename[Typename.Length - 1] == className)
                    {
                        WindowExist = true;
                        dw = (HWindow)wind;
                        break;
                    }
                }

                if (WindowExist == false)
                {
                    try
                    {
                        LoadScreen(className);
                    }
                    catch (Exception erw)
                    {
                        // Failures while creating the new window are written to the error log
                        // rather than shown.
                        Util.ErrLogger(erw.Message.ToString(), className, true);
                    }
                }

                if (WindowExist == true)
                {
                    foreach (Window wind in Application.Current.Windows)
                    {
                        string[] Typename = wind.ToString().Split('.');
                        if (Typename[Typename.Length - 1] == className)
                        {
                            // Restores a minimized or maximized window to normal before bringing
                            // it forward.
                            dw.WindowState = WindowState.Normal;
                            // An existing window is owned by the main window, as a newly created
                            // one is.
                            dw.Owner = Application.Current.MainWindow;
                            dw.Activate();
                            break;
                        }
                    }
                }
            }
            catch (Exception ds)
            {
                // Any other failure while searching or activating windows is reported to the user
                // in a message box.
                MessageBox.Show("Error Occured While Showing Window.\n" + ds.Message,
                                "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }

        /// <summary>
        /// A rights string of exactly "INSUFFICIENT RIGHTS" blocks the window, and that text is
        /// shown as the message. Any other value is passed to the new window's constructor as its
        /// access level.
        /// </summary>
        private void LoadScreen(string ScreenName)
        {
            string UserRgtd = string.Empty;
            UserRgtd = this.UserRgtd(ScreenName);

            if (UserRgtd != "INSUFFICIENT RIGHTS")
            {
                //Instantiate An Object To our Currently Required Window
                Window frm = new Window();
                switch (ScreenName)
                {
                    case "frmOutstandingRpt":
                        frmOutstandingRpt OutRpt = new frmOutstandingRpt(UserRgtd);
                        OutRpt.Owner = Application.Current.MainWindow;
                        frm = OutRpt;
                        break;
                    case "frmStockRpt":
                        frmStockRpt stkRpt = new frmStockRpt(UserRgtd);
                        stkRpt.Owner = Application.Current.MainWindow;
                        frm = stkRpt;
                        break;
                    case "frmLedgerStatementRpt":
                        frmLedgerStatementRpt LedgRpt = new frmLedgerStatementRpt(UserRgtd);
                        LedgRpt.Owner = Application.Current.MainWindow;
                        frm = LedgRpt;
                        break;
                    case "frmPayment":
                        frmPayment Payment = new frmPayment(UserRgtd);
                        Payment.Owner = Application.Current.MainWindow;
                        frm = Payment;
                        break;
                    case "frmReciept":
                        frmReciept Reciept = new frmReciept(UserRgtd);
                        Reciept.Owner = Application.Current.MainWindow;
                        frm = Reciept;
                        break;
                    case "frmCreditNote":
                        frmCreditNote CreditNote = new frmCreditNote(UserRgtd);
                        CreditNote.Owner = Application.Current.MainWindow;
                        frm = CreditNote;
                        break;
                    case "frmSales":
                        frmSales Sales = new frmSales(UserRgtd);
                        Sales.Owner = Application.Current.MainWindow;
                        frm = Sales;
                        break;
                    case "frmPurchase":
                        frmPurchase Purchase = new frmPurchase(UserRgtd);
                        Purchase.Owner = Application.Current.MainWindow;
                        frm = Purchase;
                        break;
                    case "frmItem":
                        // When the configured country is "UAE", the item, supplier and customer
                        // screens open their UAE variants instead.
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            frmItemUAE Item = new frmItemUAE(UserRgtd);
                            Item.Owner = Application.Current.MainWindow;
                            frm = Item;
                        }
                        else
                        {
                            frmItem Item = new frmItem(UserRgtd);
                            Item.Owner = Application.Current.MainWindow;
                            frm = Item;
                        }
                        break;
                    case "frmSupplier":
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            frmSupplierUAE Supplier = new frmSupplierUAE(UserRgtd);
                            Supplier.Owner = Application.Current.MainWindow;
                            frm = Supplier;
                        }
                        else
                        {
                            frmSupplier Supplier = new frmSupplier(UserRgtd);
                            Supplier.Owner = Application.Current.MainWindow;
                            frm = Supplier;
                        }
                        break;
                    case "frmCustomer":
                        if (HorizonMainClass.AppConf.Country == "UAE")
                        {
                            frmCustomerUAE Customer = new frmCustomerUAE(UserRgtd);
                            Customer.Owner = Application.Current.MainWindow;
                            frm = Customer;
                        }
                        else
                        {
                            frmCustomer Customer = new frmCustomer(UserRgtd);
                            Customer.Owner = Application.Current.MainWindow;
                            frm = Customer;
                        }
                        break;
                    case "frmLoadingSheet":
                        frmLoadingSheet LoadSheet = new frmLoadingSheet(UserRgtd);
                        LoadSheet.Owner = Application.Current.MainWindow;
                        frm = LoadSheet;
                        break;
                }
                // The handler is attached to whichever window the switch created, so every window
                // opened here drops its owner as it closes.
                frm.Closing += (sender1, args) =>
                {
                    var window = sender1 as Window;
                    if (window != null)
                    {
                        window.Owner = null;
                    }
                };
                frm.Show();
            }
            else
            {
                MessageBox.Show(UserRgtd);
            }
        }

        /// <summary>
        /// Technical users get "FULLRIGHTS" without a lookup. Others get the right stored for this
        /// screen name and their user id. The call in LoadScreen uses this. to reach this method,
        /// because a local variable there has the same name.
        /// </summary>
        private string UserRgtd(string ScreenName)
        {
            string UsrRgt = "";
            if (HorizonMainClass.UserInfo.IsTech == false)
            {
                UsrRgt = GetData.GetUserRight(ScreenName, HorizonMainClass.UserInfo.UserId);
            }
            else
            {
                UsrRgt = "FULLRIGHTS";
            }

            return UsrRgt;
        }

        #endregion

        #region Save Operation - Save, Edit

        //Add, Update and Delete operation for Rewards Slab
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens when no customer category is chosen, which also covers the Delete
            // hotkey path.
            if (cmbCust.SelectedValue != null)
            {
                string BtnContent = "";

                // The button text is "Save" after ReFreshScreen and "Update" after a record is
                // loaded, and it selects the save mode below.
                BtnContent = this.cmdSave.Content.ToString();
                try
                {
                    // For a loaded record, the tag holds the slab id set in LoadScreenData.
                    SaveRewardsSlab.RewardSlabId = Convert.ToInt32(txtCode.Tag);
                    SaveRewardsSlab.CustCatID = Convert.ToInt32(cmbCust.SelectedValue.ToString());
                    // Empty or non-numeric text makes Convert throw a FormatException, which goes
                    // to the catch below and is logged.
                    SaveRewardsSlab.PointsPer100 = Convert.ToDouble(txtPointPer100.Text);
                    SaveRewardsSlab.PointValidity = Convert.ToInt32(txtPointValidity.Text);
                    SaveRewardsSlab.PointValue = Convert.ToDouble(txtPointValue.Text);
                    SaveRewardsSlab.IsActive = WinCntrl.ChkBoxVal(chkIsActive);
                    SaveRewardsSlab.ConsoleId = ConsoleId;
                    SaveRewardsSlab.ServerId = ServerId;

                    if (BtnContent == "Save")
                    {
                        SaveRewardsSlab.SaveMode = "SAVE";
                    }
                    else
                    {
                        SaveRewardsSlab.SaveMode = "UPDATE";
                    }

                    // The delete box overrides both modes, and BtnContent becomes "Delete" so the
                    // rights check asks for delete permission.
                    if (this.chkDelete.IsChecked == true)
                    {
                        SaveRewardsSlab.SaveMode = "DELETE";
                        BtnContent = "Delete";
                    }
                    // Rights are checked against the action name: "Save", "Update" or "Delete".
                    if (Util.ValidateRights(this.UserAccessLevel, BtnContent.ToString()))
                    {
                        Save.SaveRewardsSlab(SaveRewardsSlab);
                    }
                    else
                    {
                        MessageBox.Show("Insufficient Rights");
                    }

                    // The form is reset, and the window may close, whether or not the rights check
                    // let the save run.
                    ReFreshScreen();
                    if (CloseWindowFlg == true)
                    {
                        this.Close();
                    }
                }
                catch (Exception ert)
                {
                    // Messages starting with "##" are shown to the user as they are; all others go
                    // to the error log with the class and method name.
                    if (ert.Message.ToString().Substring(0, 2) == "##")
                    {
                        MessageBox.Show(ert.Message.ToString());
                    }
                    else
                    {
                        Util.ErrLogger(ert.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                    }
                }

            }
        }

        #endregion

        #region KeyPress

        //On Each KeyPress, find out whehter it is a Grid Enabled Textbox and if so, then filter the DataTable
        // that will be bound to the DataGrid and then show the result in DataGrid
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            // Enter, Backspace and Down Arrow go to the WindowControlFlow navigation helpers. Any
            // other key on a grid-bound textbox re-filters the display grid by its text.
            try
            {
                //If the Key Pressed is Enter
                if (e.Key == Key.Return)
                {
                    WinCntrl.ControlEnterKeyFlowHandler((sender), DisplayGrid);
                }
                //If the Key Pressed is Back
                else if (e.Key == Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler((sender), DisplayGrid, DispGridData, "");
                }
                //If the Key Pressed is Down
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler((sender), DisplayGrid, DispGridData);
                }
                //If any other (Not Control) keystroke found
                else if (sender is HTextBox) //Check whether sender is HTextbox
                {
                    HTextBox si = (HTextBox)sender;
                    if (si.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(si, DisplayGrid, DispGridData, "");
                    }
                }
            }
            catch (Exception ert)
            {
                Util.ErrLogger(ert.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        //Handling GotFocus Event - For HorizonBaseTextboxes, get the respective DataGrid Rows

        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    // The row count is reset on every textbox focus, whether or not the box is
                    // tied to the grid.
                    DisplayGrid.GridRowCount = 0;
                    HTextBox txt = (HTextBox)sender;
                    txt.IsEmpty = false;
                    txt.SelectAll();
                    // A grid-bound textbox reloads the full list for its GridDataName on every
                    // focus, then binds and formats the grid. It filters by the current text, so
                    // the grid opens already narrowed to what the box holds.
                    if (txt.BoundToDataGrid)
                    {
                        //Clear the DataTable
                        DispGridData.Clear();

                        //Store the GridContent in the DataGrid's TAG
                        DisplayGrid.GridContentName = txt.GridDataName;

                        //Condition to fetch the records to show in the Display Grid
                        DispGridData = GetData.GetInv_Name_Id_List(txt.GridDataName, 0, 0, 0, 0);

                        // Bind the data and format the DataGrid
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);

                        //Call the control flow function to filter the records based on the key pressed
                        WinCntrl.FilterDTableData(txt, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        // A field without a grid leaves the shared table empty, so the Back and
                        // Down handlers work on no rows while it has focus.
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception ert)
            {
                Util.ErrLogger(ert.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        #endregion


        #region Refresh the Screen

        //Refresh the screen and the class level objects
        public void ReFreshScreen()
        {
            try
            {
                // The new RewardsSlab instance drops every value set by a previous save or load.
                SaveRewardsSlab = new RewardsSlab();

                GetChildControlsList Childobject = new GetChildControlsList();
                // Every child control found under MainGrid is returned to its default through
                // ApplyDefaults.
                foreach (Object ChildElement in Childobject.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults((Object)ChildElement);
                }

                // These are zeroed so that a new record is saved with zero unless LoadScreenData
                // sets them from an existing row.
                ConsoleId = 0;
                ServerId = 0;

                // The display grid lists existing reward slabs and the combo lists customer
                // categories. txtCode shows the next id from GetMast_NewId, and the button goes
                // back to "Save" so the next save creates a record.
                this.DisplayGrid.ItemsSource = GetData.GetInv_Name_Id_List("RewardsSlab", 0, 0, 0, 0).DefaultView;
                this.cmbCust.ItemsSource = GetData.GetInv_Name_Id_List("CustCat", 0, 0, 0, 0).DefaultView;
                this.txtCode.Text = GetData.GetMast_NewId("RewardsSlab");
                this.cmdSave.Content = "Save";
                txtCode.Focus();

            }
            catch (Exception ert)
            {
                Util.ErrLogger(ert.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        #endregion


        #region DataGrid Events

        //Handling KeyPress Event of Display DataGrid
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                // The textbox that filled the grid is found by the grid's current content name, so
                // Backspace can return focus to it.
                HTextBox si = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);

                if (e.Key == Key.Return)
                {
                    int Id = 0;
                    // Marking the key handled stops the DataGrid's own Enter handling, which would
                    // move the selection to the next row.
                    e.Handled = true;
                    Id = WinCntrl.DataGridEnterKeyFlowHandler(si, DisplayGrid);
                    // An id of 0 means no row was chosen, and the form is left unchanged.
                    if (Id != 0)
                    {
                        LoadScreenData(Convert.ToInt32(Id), DisplayGrid.GridContentName);
                        this.cmdSave.Content = "Update";
                        RefreshWindowFlg = false;
                        // Clearing the content name detaches the grid from its source textbox
                        // until another grid-bound box takes focus.
                        DisplayGrid.GridContentName = string.Empty;
                        si.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));//Removes Datagrid Focus
                    }

                }
                else if (e.Key == Key.Back)
                {
                    // Backspace hands focus back to the source textbox so the user can keep
                    // editing the filter text.
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    si.Focus();
                }
            }
            catch (Exception ert)
            {
                Util.ErrLogger(ert.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        //On Edit Operation , load the Data to the Entry Screen
        private void LoadScreenData(int Id, string GridContent)
        {
            try
            {
                // If the query returns several rows, the last one fills the form. With no rows,
                // the form keeps what it had.
                MastDataViewEdit.Clear();

                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1, 24, 1);
                foreach (DataRow dr in MastDataViewEdit.Rows)
                {
                    // The tag holds the slab id as an int, and cmdSave_Click reads it back as
                    // RewardSlabId.
                    this.txtCode.Tag = Convert.ToInt32(dr["RewardSlabId"].ToString());
                    this.txtCode.Text = dr["RewardSlabId"].ToString().Trim();
                    // The category is selected by its id as text, so it only shows if a matching
                    // value is in the combo's items.
                    this.cmbCust.SelectedValue = dr["CustCatID"].ToString().Trim();
                    this.txtPointPer100.Text = dr["PointsPer100"].ToString().Trim();
                    this.txtPointValidity.Text = dr["PointValidity"].ToString().Trim();
                    this.txtPointValue.Text = dr["PointValue"].ToString().Trim();

                    // The stored ConsoleId and ServerId are carried into the next save so an
                    // update keeps them.
                    ConsoleId = Convert.ToInt32(dr["ConsoleId"].ToString());
                    ServerId = Convert.ToInt32(dr["ServerId"].ToString());
                }
            }
            catch (Exception ert)
            {
                Util.ErrLogger(ert.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }


        #endregion


        #region CommandButtons

        /// <summary>
        /// Puts the form back into new-record mode with a fresh id and the button reading "Save".
        /// CloseWindowFlg is left as it was.
        /// </summary>
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            //Call The Method To ReFresh the Screen State
            ReFreshScreen();
            txtCode.Focus();
        }

        #endregion

        #endregion

        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            // A record opened by id is loaded once, on the first activation; it is kept here.
            if (TransactionId <= 0)
            {
                //Call The Method To ReFresh the Screen State
                ReFreshScreen();
            }
            txtCode.Focus();
        }

        /// <summary>
        /// Does the same as Enter in KeyPressHandlerDataGrid: it loads the chosen slab, sets the
        /// button to "Update" and moves focus off the grid.
        /// </summary>
        private void MouseDoubleClickHandlerDataGrid(object sender, MouseButtonEventArgs e)
        {
            try
            {
                HTextBox si = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);

                int Id = 0;
                e.Handled = true;
                // The Enter flow helper gives back the id of the clicked row, or 0 when none is
                // chosen.
                Id = WinCntrl.DataGridEnterKeyFlowHandler(si, DisplayGrid);
                if (Id != 0)
                {
                    LoadScreenData(Convert.ToInt32(Id), DisplayGrid.GridContentName);
                    this.cmdSave.Content = "Update";
                    RefreshWindowFlg = false;
                    DisplayGrid.GridContentName = string.Empty;
                    si.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                }

            }
            catch (Exception ert)
            {
                Util.ErrLogger(ert.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }

        }

    }
}
