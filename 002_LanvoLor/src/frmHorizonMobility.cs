/*
 * Connects a handheld device's SQLite data file (STOCKMGMT) to the application's device records,
 * and moves orders, receipts and master data between them. The file is found in one of three ways:
 * by a scan of removable drives for Horizon\Data\STOCKMGMT, by a manual file pick, or by an MTP
 * download into the application path. LoadDevice then reads the device's info and matches it by
 * UID to a stored record. Sync and Save exchange data with that file, and in MTP mode they push
 * the local copy back to the device through the disconnect dialog. The handlers share
 * DeviceDbPath, DeviceInfo, MTPMode, DeviceId and DeviceManager, and the MTP scan must run before
 * either progress dialog because only that scan creates DeviceManager.
 */
using System;
using System.Windows;  
using System.Windows.Controls;  
using System.Data;  
using System.IO; 
using System.Windows.Input;
using System.Windows.Media.Animation;  
using System.Windows.Shapes;
using System.Windows.Markup;
using System.Diagnostics;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using MahApps.Metro;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using MahApps.Metro.Controls.Dialogs.Internal;
using HorizonDeviceConnector;
using System.Data.SQLite;


namespace LanvoLor
{
    public partial class frmHorizonMobility : HWindow
    {
        /// <summary>
        /// Helper objects are created once per window and reused by every handler: GetData supplies
        /// lookup lists and device rows, and Save writes device records.
        /// </summary>
        WindowControlFlow WinCntrl = new WindowControlFlow();
        FetchData GetData = new FetchData();
        ExcelHelper Exc = new ExcelHelper();
        SaveData Save = new SaveData();
        DataGridHelper Dg = new DataGridHelper();
        HUtil Util = new HUtil();
        DataTable ComboData = new DataTable();
        DataTable ComboPlistData = new DataTable();
        /// <summary>
        /// Holds the rows behind DisplayGrid for the focused textbox. GotFocusHandler reloads it,
        /// and the key handlers filter it and pass it to the Backspace and Down-arrow flows.
        /// </summary>
        DataTable DispGridData = new DataTable();
        DataTable AccTotals = new DataTable();
        /// <summary>
        /// Holds the string id of the MTP device picked in the selection dialog, which the connect
        /// and disconnect dialogs set. It is cleared after a successful upload and is separate from
        /// the numeric DeviceInfo.DeviceId.
        /// </summary>
        string DeviceId = string.Empty;
        /// <summary>
        /// Passed to Util.ValidateRights when a device is saved, updated or deleted.
        /// </summary>
        string UserAccessLevel = "";
        /// <summary>
        /// LoadDevice reads this from the device file and then gives it DeviceId and SalesManId
        /// from the matching stored row. cmdSave_Click overwrites its fields from the screen, and
        /// cmdSyncData_Click reads SalesManId from it.
        /// </summary>
        DataStructs.DeviceInfo DeviceInfo ;

        /// <summary>
        /// Path of the SQLite device file in use; an empty string means no device is connected,
        /// which the sync, save and scheme-history handlers test.
        /// </summary>
        string DeviceDbPath = string.Empty;
        /// <summary>
        /// Created only in cmdScanMTPDevice_Click, and both progress dialogs call it, so an MTP
        /// scan must come before any MTP connect or upload.
        /// </summary>
        DeviceHandler DeviceManager;
        /// <summary>
        /// Becomes true after an MTP download loads the device, which makes sync and save upload
        /// the local file back. It returns to false only after a successful upload.
        /// </summary>
        bool MTPMode = false;

        public frmHorizonMobility( string UserAccessLevel)
        {
            
            InitializeComponent();
            
            ReFreshScreen();
            this.UserAccessLevel = UserAccessLevel;
            // Parents the device selection dialog to MainGrid here so cmdScanMTPDevice_Click can
            // show it later.
            DlgDeviceSelect.SetParent(this.MainGrid);
        }
        
        //Window Loaded
        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
                // Runs the refresh again once the window has loaded; the constructor already ran
                // it once.
                ReFreshScreen();
        }

        //Refresh Screen
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList GC = new GetChildControlsList();
                // Applies WinCntrl defaults to the children that GetChildren returns for
                // SchemeHistoryGrd with the argument 5, before the combos are reloaded.
                foreach (Object objc in GC.GetChildren(SchemeHistoryGrd, 5))
                {
                    WinCntrl.ApplyDefaults(objc); 
                }

                // Each series combo lists names and ids for one voucher type. cmdSave_Click stores
                // "DEF" for any combo left without a selection.
                cmbOrderSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesSalesOrder", 0, 0, 0, 0).DefaultView;
                cmbReturnSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesCreditNote", 0, 0, 0, 0).DefaultView;
                cmbReceiptSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesReciept", 0, 0, 0, 0).DefaultView;

                // Closes the flyout that LoadDevice and cmdSchemeHistory_Click toggle.
                FlOSchemeHistory.IsOpen = false;

            }
            catch (Exception Ex)
            {
                // Errors are passed to Util.ErrLogger, tagged with the class and method name,
                // rather than leaving the UI handler.
                Util.ErrLogger(Ex.Message.ToString(),
                    this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }

       
        
        //GotFocus
        void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only HTextBox controls take part; focus on any other control is ignored.
                if (sender is HTextBox)
                {
                    // Resets the grid's row count, clears IsEmpty and selects the text so that
                    // typing replaces the current value.
                    DisplayGrid.GridRowCount = 0;
                    HTextBox HText = (HTextBox)sender;
                    HText.IsEmpty = false;
                    HText.SelectAll();

                    if (HText.BoundToDataGrid == true)
                    {
                        // A grid-bound box reloads the list named by its GridDataName. It records
                        // that name in GridContentName, which KeyPressHandlerDataGrid later uses
                        // to find this textbox again, and then filters the rows by the box's
                        // current text.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = HText.GridDataName;

                        DispGridData = GetData.GetInv_Name_Id_List(HText.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;

                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(HText, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        // An unbound box empties the current list, so the grid shows no rows for
                        // it.
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(),
                    this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }

        //KeyPress
        void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter, Backspace and Down go to the WinCntrl flow handlers. Any other key
                // re-filters the grid by the text typed so far, but only for a grid-bound
                // HTextBox.
                if (e.Key == Key.Return)
                {
                    //Handle Enter Key Flow
                    WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                }
                else if (e.Key == Key.Back)
                {
                    //Handle Backspace Flow
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData, "");
                }
                else if (e.Key == Key.Down)
                {
                    //Handle Down Arrow Flow
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else if (sender is HTextBox) //Remaining Flow
                {
                    HTextBox HText = (HTextBox)sender;
                    if (HText.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(HText, DisplayGrid, DispGridData, "");
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(),
                    this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }

        //Data Grid KeyPress
        void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                // Finds the textbox that filled the grid by matching GridContentName, which
                // GotFocusHandler set, among the children of SchemeHistoryGrd.
                HTextBox HText = WinCntrl.GetSourceTextbox(SchemeHistoryGrd, DisplayGrid.GridContentName);

                if (e.Key == Key.Return)
                {
                    // Marks Enter as handled so the grid does not also move its selection. A
                    // non-zero return from the flow handler means a row was taken: GridContentName
                    // is cleared and focus moves past the textbox, while on zero focus stays in
                    // the grid.
                    e.Handled = true;

                    //Handle Enter Key Flow
                    if (WinCntrl.DataGridEnterKeyFlowHandler(HText, DisplayGrid) != 0)
                    {
                        //Data Found
                        DisplayGrid.GridContentName = string.Empty;

                        //Proceed To Next Control
                        HText.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back)
                {
                    // Backspace is kept from the grid, IsEnterKeyPressed is set on it, and focus
                    // goes back to the source textbox.
                    e.Handled = true;

                    //Handle Backspace Flow
                    DisplayGrid.IsEnterKeyPressed = true;
                    HText.Focus();
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(),
                    this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name.ToString(), true);
            }
        }

        /// <summary>
        /// Only refreshes the screen.
        /// </summary>
        private void cmdStkLedgerExport_Click_1(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        private void cmdExport_Click(object sender, RoutedEventArgs e)
        {
        

        }

        
        //Algorithum For Android Device Access
        //1. List all Removable Drives
        //2. Loop through the drives and check the drive contains folder named "Horizon"
        //3. Check Horizon folder is having Data folder with STOCKMGMT file . If true then Open the Database
        // Other wise display Device Not Detected
        
        private void cmdScanAndConnect_Click(object sender, RoutedEventArgs e)
        {
            bool found = false;
            
           
            // Skips drives that are not removable or not ready, since GetDirectories would fail on
            // a drive that is not ready.
            foreach (DriveInfo DI in DriveInfo.GetDrives())
            {


                if (DI.DriveType == DriveType.Removable)
                {
                    if (DI.IsReady == true)
                    {
                        
                        // DI.Name is the drive root with a trailing separator, for example "E:\".
                        // Appending "Horizon" therefore gives "E:\Horizon", the form
                        // GetDirectories returns for a folder at the root.
                        string DeviceSerial = DI.Name.ToString();
                             
                        string [] folders = Directory.GetDirectories(DeviceSerial);
                            
                        foreach(string ff in folders)
                        {
                            // The == comparison is ordinal and case-sensitive, so a folder named
                            // "horizon" on a device would not match.
                            if (ff == DeviceSerial+"Horizon")
                            {
                                if (System.IO.File.Exists(DeviceSerial + @"Horizon\Data\STOCKMGMT") == true)
                                {
                                    // The first drive holding the file wins. The message is shown
                                    // before LoadDevice runs, and the return skips any remaining
                                    // drives as well as the not-found message.
                                    DeviceDbPath = DeviceSerial + @"Horizon\Data\STOCKMGMT";
                                    found = true;
                                    MessageBox.Show("Device Connected");
                                    LoadDevice();
                                    return;

                                }
                            }
                        }
                    }
                }
            }
            
            // found is set only just before the return above, so reaching this line means no drive
            // matched.
            if (found == false)
            {
                MessageBox.Show("Device Not Found");
                 
            }

             return;
        }

        /// <summary>
        /// Opens the file at DeviceDbPath, reads its device info and looks up the stored device by
        /// DeviceUID.
        /// </summary>
        private void LoadDevice()
        {
            DataTable DevInfo = new DataTable();

            SaveDataSqlLite SdEvo = new SaveDataSqlLite(DeviceDbPath);
            DeviceInfo = SdEvo.GetDeviceInfo();

            DevInfo = GetData.GetDeviceInfoFromUid(DeviceInfo.DeviceUID);
           
           // A device whose UID has no stored record has its file data wiped. The flyout is
           // toggled and the registered device list is loaded so a device can be picked, and the
           // previews are not filled.
           if(DevInfo.Rows.Count <1)   //To Wipe the Device Data
                {
                    SdEvo.DeviceWipe();
                    FlOSchemeHistory.IsOpen = !FlOSchemeHistory.IsOpen;
                    DevicesGrid.ItemsSource = GetData.GetAndroidDeviceList().DefaultView;
                    return;
                }
                
                // If several stored rows match, the values of the last row remain in DeviceInfo.
                foreach (DataRow DR in DevInfo.Rows)
                {
                    DeviceInfo.DeviceId = Convert.ToInt32(DR["DeviceId"].ToString().Trim());
                    DeviceInfo.SalesManId = Convert.ToInt32(DR["SalesManId"].ToString().Trim());

                }
                

            // The preview grids show data read from the device file, not from stored records.
            DGSalesOrder.ItemsSource = SdEvo.GetOrderPreview().DefaultView;
            DGSalesReturn.ItemsSource = SdEvo.GetOrderPreview().DefaultView;
            DGReciept.ItemsSource = SdEvo.GetReceiptPreview().DefaultView;


        }

        
       

      
        private void cmdSyncData_Click(object sender, RoutedEventArgs e)
        {

            // In MTP mode Sync works on the local copy under the application path. That is the same
            // file the MTP connect step downloads into and the disconnect step uploads from. A
            // path set by a drive scan or manual scan is kept.
            if (MTPMode == true)
                DeviceDbPath = HorizonMainClass.SftInfo.AppPath+@"STOCKMGMT";

            // An empty path means no drive scan, manual scan or MTP connect has set a device file
            // in this session.
            if (DeviceDbPath != string.Empty)
            {

                SaveDataSqlLite SdEvo = new SaveDataSqlLite(DeviceDbPath);

                // Orders and receipts for the salesman in DeviceInfo are pulled from the file
                // first; customers, outstanding balances, and items with prices are written into
                // it afterwards. In MTP mode these changes exist only in the local copy until the
                // disconnect dialog uploads it.
                SdEvo.DownLoadSalesOrder(DeviceInfo.SalesManId);
                SdEvo.DownLoadReciepts(DeviceInfo.SalesManId);
                SdEvo.UploadCustomersData(GetData.MobGetCustomerData());
                SdEvo.UploadCustomerOutstandingData(GetData.MobCustOutstandingDet());
                SdEvo.UploadItemData(GetData.MobGetItemDet(), GetData.MobGetItemPrices()); 

               //Uploading To Device if mode is MTP
                if (MTPMode == true)
                {
                    try
                    {
                        // The dialog is async void, so this call returns at the dialog's first
                        // await and the upload carries on afterwards. The dialog shows its own
                        // "Data Uploaded" message and logs its own step failures.
                        ShowDeviceDisconnectProgressDialog(sender, e, DeviceId);
                    }
                    catch (Exception Ex)
                    {
                        Util.ErrLogger(Ex.Message.ToString(),
                        this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name.ToString(), true);
                    }
                }
                else
                {
                    MessageBox.Show("Data Uploaded");
                }



            }
            else
            {
                MessageBox.Show("Please Connect Device");
            }

        }

        
        private void cmdSchemeHistory_Click(object sender, RoutedEventArgs e)
        {
            // Needs a connected device. Toggles the flyout and reloads the registered devices;
            // pressing a key in that grid loads a device into the form.
            if (DeviceDbPath != string.Empty)
            {

                FlOSchemeHistory.IsOpen = !FlOSchemeHistory.IsOpen;
                DevicesGrid.ItemsSource = GetData.GetAndroidDeviceList().DefaultView;
            }
            else
            {
                MessageBox.Show("Connect Device");
            }

            
        }

        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {

            string ButtonName = "";
            // The caption reads "Save" for a new device and becomes "Update" once a row is picked
            // in DevicesGrid; it decides between SAVE and UPDATE mode.
            ButtonName = cmdSave.Content.ToString();

            try
            {
                // Needs both a device name and a connected file. The ids come from the textbox Tag
                // values, and Convert.ToInt32 turns a null Tag into 0.
                if (txtDeviceName.Text.Trim() != "" && DeviceDbPath != string.Empty)
                {
                    DeviceInfo.DeviceId = Convert.ToInt32(txtDeviceName.Tag);
                    DeviceInfo.DeviceName  = txtDeviceName.Text.ToString().Trim();

                    DeviceInfo.SalesManId = Convert.ToInt32(txtSalesManName.Tag);
                    // A series combo with no selection is stored as "DEF".
                    DeviceInfo.OrderSeries = (cmbOrderSeries.SelectedValue==null?"DEF":cmbOrderSeries.SelectedValue.ToString().Trim());
                    DeviceInfo.ReturnSeries = (cmbReturnSeries.SelectedValue == null ? "DEF" : cmbReturnSeries.SelectedValue.ToString().Trim());
                    DeviceInfo.ReceiptSeries = (cmbReceiptSeries.SelectedValue == null ? "DEF" : cmbReceiptSeries.SelectedValue.ToString().Trim());

                    DeviceInfo.DeviceUserName = txtUserName.Text.ToString().Trim();
                    DeviceInfo.DevicePassword = txtPassword.Password.ToString().Trim();


                    if (ButtonName == "Save")
                    {
                        DeviceInfo.SaveMode = "SAVE";
                    }
                    else
                    {
                        DeviceInfo.SaveMode = "UPDATE";
                    }

                    // The delete checkbox overrides either caption and forces DELETE mode.
                    if (chkDelete.IsChecked == true)
                    {
                        DeviceInfo.SaveMode = "DELETE";
                    }

                    // Rights are checked against the same caption, or against "Delete" in DELETE
                    // mode, so the caption text must match the rights names.
                    if (Util.ValidateRights(UserAccessLevel, DeviceInfo.SaveMode == "DELETE" ? "Delete" : ButtonName.ToString()) == true)
                    {
                        // The stored record is written by Save.SaveDevice in all three modes
                        // before the device file is touched.
                        Save.SaveDevice(DeviceInfo); 

                        //Sqlite Save
                        if (chkDelete.IsChecked != true)
                        {

                            // Outside DELETE mode, the device file receives the device info
                            // together with the salesman name, a login built from the screen
                            // credentials, and fresh customer, outstanding and item data.
                            SaveDataSqlLite SdEvo = new SaveDataSqlLite(DeviceDbPath);
                            SdEvo.UpdateDeviceInfo(DeviceInfo, txtSalesManName.Text.ToString().Trim());
                            SdEvo.CreateLogin(DeviceInfo.DeviceUserName, DeviceInfo.DevicePassword);
                            SdEvo.UploadCustomersData(GetData.MobGetCustomerData());
                            SdEvo.UploadCustomerOutstandingData(GetData.MobCustOutstandingDet());
                            SdEvo.UploadItemData(GetData.MobGetItemDet(), GetData.MobGetItemPrices()); 

                              
                            //Uploading To Device if mode is MTP
                            if (MTPMode == true)
                            {
                                try
                                {
                                    // As in sync, this returns while the async upload dialog is
                                    // still running.
                                    ShowDeviceDisconnectProgressDialog(sender, e, DeviceId);
                                }
                                catch (Exception Ex)
                                {
                                    Util.ErrLogger(Ex.Message.ToString(),
                                    this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name.ToString(), true);
                                    // If the dialog call throws, the method returns without
                                    // refreshing the screen.
                                    return;
                                }
                            }
                            else
                            {
                                MessageBox.Show("Device Added/Data Uploaded");
                            }

                            
                        }
                        else
                        {
                            //To Wipe the Device Data
                            SaveDataSqlLite SdEvo = new SaveDataSqlLite(DeviceDbPath);
                            // In DELETE mode, once SaveDevice has run, the device file's data is
                            // wiped rather than refreshed.
                            SdEvo.DeviceWipe();

                            MessageBox.Show("Device data wiped");

                        }

                    }
                    else
                    {
                        MessageBox.Show("Insufficient Rights");
                    }



                    // Runs after both permitted and refused saves, reloading the series combos and
                    // closing the flyout.
                    ReFreshScreen();


                   
                }
                else
                {
                    MessageBox.Show("Device Not Connected/Invalid Device Name");
                }


            }
            catch (Exception Ex)
            {
                // Messages that start with "##" are shown to the user as they are; every other
                // error is logged.
                if (Ex.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(Ex.Message.ToString());
                }
                else
                {
                    Util.ErrLogger(Ex.Message.ToString(),
                        this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name.ToString(), true);
                }
            }
        }

        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        private void DevicesGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            // Any key pressed while the grid has a current row loads that device. The local
            // DeviceId here is an int that hides the string field of the same name.
            DataRowView D = DevicesGrid.CurrentCell.Item as DataRowView;
            if (D != null)
            {
                int DeviceId = 0;
               
                DeviceId = Convert.ToInt32(D.Row["DeviceId"].ToString());
               
               
                ReFreshScreen();
                LoadScreenData(DeviceId);
                // Switches the form into update mode, because cmdSave_Click reads this caption.
                cmdSave.Content = "Update";
                
            }
        }

        void LoadScreenData(int DeviceId)
        {
            // Fills the form from the stored device row, keeping the ids in the textbox Tags so
            // cmdSave_Click can convert them back.
            DataTable DT = GetData.GetDeviceInfo(DeviceId);

            if (DT.Rows.Count > 0)
            {
                foreach (DataRow DR in DT.Rows)
                {

                    txtDeviceName.Tag = Convert.ToInt32(DR["DeviceId"].ToString().Trim());
                    txtDeviceName.Text = DR["DeviceName"].ToString().Trim();

                    txtSalesManName.Text = DR["LedgerName"].ToString().Trim();
                    txtSalesManName.Tag = Convert.ToInt32(DR["SalesManId"].ToString().Trim());

                    // The combos select by value. A stored series missing from the list leaves no
                    // selection, and saving then stores "DEF" for it.
                    cmbOrderSeries.SelectedValue = DR["OrderSeries"].ToString().Trim();
                    cmbReturnSeries.SelectedValue = DR["ReturnSeries"].ToString().Trim();
                    cmbReceiptSeries.SelectedValue = DR["ReceiptSeries"].ToString().Trim();

                    txtUserName.Text = DR["DeviceUserName"].ToString().Trim();
                    txtPassword.Password = DR["DevicePassword"].ToString().Trim();
                }
            }
        }

        private void cmdManualScan_Click(object sender, RoutedEventArgs e)
        {
            string Path = string.Empty;
            DataTable PDt = new DataTable();

            Path = Util.OpenDialog("", "");

            // Nothing happens when OpenDialog returns an empty path.
            if (Path != string.Empty)
            {

                try
                {
                // Sets the picked file's attributes to Normal, which clears flags such as
                // read-only, before it is used as the device file.
                File.SetAttributes(Path, FileAttributes.Normal);

                DeviceDbPath = Path;
                LoadDevice();
               // Shown after LoadDevice, whereas the drive scan shows its message before loading.
               MessageBox.Show("Device Connected");
                }
                catch (Exception Ex)
                {
                    Util.ErrLogger(Ex.Message.ToString(),
                        this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name.ToString(), true);
                }
            }

         return;
        }

        
        private void cmdScanMTPDevice_Click(object sender, RoutedEventArgs e)
        {
            string AppPath = HorizonMainClass.SftInfo.AppPath;
            
            PortableDeviceCollection devices = new PortableDeviceCollection();
            try
            {
                // Each scan creates a new DeviceHandler and replaces the one the dialogs use. When
                // the list is empty nothing is shown.
                DeviceManager = new DeviceHandler();
                devices = DeviceManager.GetDeviceList();

                if (devices.Count > 0)
                {
                    string DeviceId = string.Empty;
                    DeviceId = DlgDeviceSelect.ShowHandlerDialog("Device List", devices);
                    // An empty id from the selection dialog stops the connect.
                    if (DeviceId != string.Empty)
                    {

                        // Not awaited, so this handler returns while the connect dialog continues
                        // on its own.
                        ShowDeviceConnectProgressDialog(sender, e, DeviceId);

                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(),
                    this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name.ToString(), true);

            }
          
        }

        private async void ShowDeviceConnectProgressDialog(object sender, RoutedEventArgs e, string deviceId)
        {
            string AppPath = HorizonMainClass.SftInfo.AppPath;
            
            MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            // Each step that fails shows a message and throws into the catch, which logs it. The
            // progress dialog is closed after the catch whether the steps succeeded or not.
            var controller = await this.ShowProgressAsync("Please wait...", "Initiating Device Connectivity ");

            // The delays only pause between progress steps; no step waits on them for a result.
            await Task.Delay(5000);
            
            try
            {
                controller.SetProgress(0.25);
                controller.SetMessage("Connecting Device ......");
                await Task.Delay(2000);
                // Stores the chosen id in the field so that a later sync or save can reload the
                // same device for upload.
                DeviceId = deviceId;

               if( DeviceManager.LoadDevice(deviceId) == false)
               {
                   MessageBox.Show("Device Load Failed");
                   throw new Exception("Device Load Failed");
               }

                controller.SetProgress(0.50);
                controller.SetMessage("Searching For Data ......");
                await Task.Delay(2000);

                // Looks for the Horizon\Data folder on the device, the same layout the drive scan
                // checks.
                if (DeviceManager.MapDeviceDataDir("Horizon", "Data") == false)
                {
                    MessageBox.Show("Data Directory Not Found");
                    throw new Exception("Data Directory Not Found");
                }

                 // Deletes any earlier local copy first, so the File.Exists check below can only
                 // see a freshly downloaded file.
                 DeviceDbPath = AppPath +  @"STOCKMGMT";

                 if (System.IO.File.Exists(DeviceDbPath))
                 {
                    System.IO.File.Delete(DeviceDbPath);
                 }

                controller.SetProgress(0.75);
                controller.SetMessage("Downloading Data ......");
                await Task.Delay(2000);
                
               
                if (DeviceManager.DownLoadDataFile("STOCKMGMT",AppPath) == false)
                {
                    MessageBox.Show("Data File Download Failed");
                    throw new Exception("Data File Download Failed");
                }

                // MTPMode is set only after the download produced the file and LoadDevice has run;
                // for an unregistered device, LoadDevice wipes this local copy.
                if (File.Exists(DeviceDbPath))
                {
                    LoadDevice();
                    MTPMode = true;

                   
                    // The device is released after the download, and the disconnect dialog loads
                    // it again for the upload.
                    if (DeviceManager.UnloadDevice() == false)
                    {
                        MessageBox.Show("Device Unload Failed");
                        throw new Exception("Device Unload Failed");
                    }

                    MessageBox.Show("Device Connected");
                }
            }
            catch(Exception Ex)
            {
                HUtil U = new HUtil();
                U.ErrLogger(Ex.Message.ToString(), "Device Connectivity", true);
            }
            await controller.CloseAsync();

            // The steps above do not check for cancellation; IsCanceled only chooses the final
            // message.
            if (controller.IsCanceled)
                await this.ShowMessageAsync("No cupcakes!", "You stopped baking!");
            else
                await this.ShowMessageAsync("!!!", "Process Complete");
        }


        private async void ShowDeviceDisconnectProgressDialog(object sender, RoutedEventArgs e, string deviceId)
        {
            string AppPath = HorizonMainClass.SftInfo.AppPath;
            
            MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            // Follows the connect dialog's step pattern: it loads the device by deviceId and maps
            // Horizon\Data, then replaces the device's data file with the local file at
            // DeviceDbPath before unloading.
            var controller = await this.ShowProgressAsync("Please wait...", "Initiating UpLoad Process");

            await Task.Delay(5000);
           
            try
            {
                controller.SetProgress(0.25);
                controller.SetMessage("Connecting Device ......");
                await Task.Delay(2000);
                DeviceId = deviceId;

               if( DeviceManager.LoadDevice(deviceId) == false)
               {
                   MessageBox.Show("Device Load Failed");
                   throw new Exception("Device Load Failed");
               }

                controller.SetProgress(0.50);
                controller.SetMessage("Searching For Data ......");
                await Task.Delay(2000);

                if (DeviceManager.MapDeviceDataDir("Horizon", "Data") == false)
                {
                    MessageBox.Show("Data Directory Not Found");
                    throw new Exception("Data Directory Not Found");
                }
               
                controller.SetProgress(0.75);
                controller.SetMessage("Uploading Data ......");
                await Task.Delay(2000);
                
               
                // The device's file is deleted before the upload; if the upload fails, the data is
                // still in the local copy at DeviceDbPath.
                if (DeviceManager.DeleteFile() == false)
                {
                    MessageBox.Show("Data File Delete Failed");
                    throw new Exception("Data File Delete Failed");
                }

                if (DeviceManager.UploadDataFile(DeviceDbPath) == false)
                {
                    MessageBox.Show("Data Upload Failed");
                    throw new Exception("Data Upload Failed");
                }

                controller.SetProgress(0.95);
                controller.SetMessage("Disconnecting Device ......");
                await Task.Delay(2000);

                if (DeviceManager.UnloadDevice() == false)
                {
                    MessageBox.Show("Device Unload Failed");
                    throw new Exception("Device Unload Failed");
                }

                // DeviceId and MTPMode are cleared only after a successful upload. After any
                // failure MTPMode stays true, so a later sync or save tries the upload again.
                DeviceId  = string.Empty;
                MessageBox.Show("Data Uploaded");
               
                MTPMode = false;
            }
            catch (Exception Ex)
            {
                HUtil U = new HUtil();
                U.ErrLogger(Ex.Message.ToString(), "UPDATER", true);
            }
            await controller.CloseAsync();

            // Closes with the same pair of final messages as the connect dialog.
            if (controller.IsCanceled)
                await this.ShowMessageAsync("No cupcakes!", "You stopped baking!");
            else
                await this.ShowMessageAsync("!!!", "Process Complete");
        }

        
    }
}
