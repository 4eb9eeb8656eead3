/*
 * Runs a receipt-entry window. A save reads the form into a receipt record and collects any
 * bill-wise adjustments. It then validates the receipt, checks user rights and passes the data to
 * the save routine, and it may print, send an SMS and reset the screen afterwards. Lookup
 * textboxes load name/id lists into the shared DispGridData table and filter it as the user types,
 * and a grid row the user picks fills the textbox's Text and Tag. Picking a receipt from search or
 * history loads it into the form and sets the save button caption to "Update", which later selects
 * UPDATE mode. TempVal carries defaults across entries, and PrnFlg links the print paths to the
 * save path.
 */
using System;
using System.Data;
using System.Windows;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using MahApps.Metro.Controls.Dialogs;

namespace LanvoLor
{
    public partial class frmReciept
    {
        DataTable Dt = new DataTable();
        /// <summary>
        /// Shared by DisplayGrid and SearchDataGrid. Each got-focus handler replaces it, so it
        /// holds whichever list was loaded last, and the key handlers filter that same table.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Scratch table reused by LoadScreenData and GetVoucherNo. Each call clears and then
        /// replaces it with its own query result.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();
        /// <summary>
        /// Holds the bills chosen in the manual-reference dialog during the last save.
        /// ReferenceManagement sets it, and ReFreshScreen resets it to an empty table.
        /// </summary>
        DataTable BillRef = new DataTable();
        private HUtil Util = new HUtil();
        private FetchData GetData = new FetchData();
        private SaveData Save = new SaveData();
        private DataGridHelper Dg = new DataGridHelper();
        private WindowControlFlow WinCntrl = new WindowControlFlow();
        private PrintClass Prn = new PrintClass();
        private WindowsPrint WPrn = new WindowsPrint();
        /// <summary>
        /// Static, so every instance of this window shares these commands. The constructor adds the
        /// Alt+S and Alt+P gestures to them.
        /// </summary>
        public static RoutedCommand cmdSaveSales = new RoutedCommand();
        public static RoutedCommand cmdPrintSales = new RoutedCommand();
        /// <summary>
        /// One receipt record reused across saves. cmdSave_Click overwrites each field it sends
        /// before calling the save routine.
        /// </summary>
        private DataStructs.SaveReciept SaveReciept = new DataStructs.SaveReciept();
        /// <summary>
        /// Values carried from one entry to the next. SaveTempValues captures them during a save,
        /// and LoadTempValues applies them inside ReFreshScreen.
        /// </summary>
        private DataStructs.RcptScrTempValues TempVal = new DataStructs.RcptScrTempValues();
        /// <summary>
        /// The print paths set this before calling cmdSave_Click. After a save it makes the receipt
        /// print and is then cleared, and a rights refusal also clears it.
        /// </summary>
        private bool PrnFlg = false;
        /// <summary>
        /// Vno holds the last number fetched by GetVoucherNo. RecieptId holds the id returned by
        /// the last save, or the loaded receipt's id when reprinting.
        /// </summary>
        int Vno = 1, RecieptId, i = 0;
        string DataString = string.Empty, DataId = string.Empty;
        string FormType = string.Empty;
        string LstName = string.Empty;
        /// <summary>
        /// Set by GetVoucherNo. When false, focusing txtVno disables it and moves focus on, so the
        /// user cannot type the number.
        /// </summary>
        bool IsManual;
        string UserAccessLevel = "";
        
        private readonly SimpleMessageNotification simpleMessageNotification = new SimpleMessageNotification();
        /// <summary>
        /// These offsets place the notification window relative to the work area. For example, a
        /// work area with Left 0 and Width 1920 gives Left = 1920 - 360 = 1560, and Top = work-area
        /// top + 550.
        /// </summary>
        private const double MsgtopOffset = 550;
        private const double MsgleftOffset = 360;

        public frmReciept(string UserAccessLevel)
        {
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
            // The three dialogs are parented to MainGrid, so they show over the form's main grid.
            DlgLedgerSum.SetParent(MainGrid);
            DlgVoucherSum.SetParent(MainGrid);
            DlgManualVchRef.SetParent(MainGrid);
            // Because the commands are static, each new window adds these gestures again to the
            // same shared collections.
            cmdSaveSales.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Alt));
            cmdPrintSales.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Alt));
            simpleMessageNotification.Top = SystemParameters.WorkArea.Top + MsgtopOffset;
            simpleMessageNotification.Left = (SystemParameters.WorkArea.Left + SystemParameters.WorkArea.Width) - MsgleftOffset;
        }

        /// <summary>
        /// Alt+S runs exactly the same path as the Save button.
        /// </summary>
        private void cmdSaveSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            cmdSave_Click(sender,e);            
        }
        /// <summary>
        /// Alt+P goes through the Print button logic, so a new receipt is saved before it prints.
        /// </summary>
        private void cmdPrintSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            cmdPrint_Click_1(sender,e);            
        }

        /// <summary>
        /// Fills the form from the RecieptMaster row for Id. Each id is stored in a control's Tag
        /// so that cmdSave_Click can read it back. With no rows the form keeps its current values,
        /// and with several rows the last one wins.
        /// </summary>
        private void LoadScreenData(int Id, bool IsSalesOrder = false)
        {
            try
            {
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit("RecieptMaster", Id, 1, 24, 1);
                foreach (DataRow dr in MastDataViewEdit.Rows)
                {
                    // The receipt id is kept in cmbSeries.Tag. A save sends it as
                    // SaveReciept.RecieptId, and the reprint branch of ShowMessageDialog prints
                    // it.
                    cmbSeries.Tag = Convert.ToInt32(dr["RecieptId"].ToString());
                    cmbSeries.Text = dr["Series"].ToString().Trim();
                    txtVno.Text = dr["Vno"].ToString().Trim();
                    // Any conversion failure in this row throws. The catch below logs it and
                    // leaves the fields already filled in place.
                    DtpEntryDate.SelectedDate = Convert.ToDateTime(dr["RecptDate"].ToString());
                    txtLedger.Text = dr["LedgerName"].ToString().Trim();
                    txtLedger.Tag = Convert.ToInt32(dr["LedgerId"].ToString());
                    txtEmployee.Text = dr["EmployeeName"].ToString().Trim();
                    txtEmployee.Tag = Convert.ToInt32(dr["EmplId"].ToString());
                    txtAmount.Text = dr["RecAmt"].ToString().Trim();
                    DtpChequeDate.SelectedDate = Convert.ToDateTime(dr["ChqDate"].ToString());
                    txtChequeNo.Text = dr["ChqNo"].ToString().Trim();
                    txtNarration.Text = dr["Narration"].ToString().Trim();
                    txtBank.Text = dr["BankName"].ToString().Trim();
                    txtBank.Tag = Convert.ToInt32(dr["Bank"].ToString());

                    // Convert.ToBoolean on a string accepts only "True" or "False" in any case,
                    // and any other text throws into the catch.
                    if (Convert.ToBoolean(dr["IsCash"].ToString()))
                    {
                        optCash.IsChecked = true;
                        optBank.IsChecked = false;
                    }
                    else
                    {
                        optCash.IsChecked = false;
                        optBank.IsChecked = true;
                    }

                    // An on-account receipt also disables the manual-reference option. It stays
                    // disabled until ReFreshScreen re-enables it.
                    if (Convert.ToBoolean(dr["IsOnAcc"].ToString()))
                    {
                        optAutoRef.IsChecked = true;
                        optManualRef.IsChecked = false;
                        optManualRef.IsEnabled = false;
                    }
                    else
                    {
                        optAutoRef.IsChecked = false;
                        optManualRef.IsChecked = true;  
                    }
                }

               
            }
            catch (Exception esql)
            {
                // Errors are logged with this class and method name rather than shown to the user.
                Util.ErrLogger(esql.Message.ToString(), GetType().FullName + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        //Reference Adjustment
        private DataTable ReferenceManagement()
        {
            // Builds the table of bill adjustments to save with the receipt. When the user chose
            // manual reference and is not deleting, it fetches the ledger's open bills. If there
            // are any, the dialog lets the user spread txtAmount across them. If nothing is
            // adjusted, the form switches back to auto reference. With no open bills, or in any
            // other mode, an empty reference record is used.
            DataTable PrevRef = new DataTable();
            DataTable CurrentRef = new DataTable();
            if (chkDelete.IsChecked != true && optAutoRef.IsChecked == false)
            {
                CurrentRef = GetData.GetCustomerBillWiseRef(Convert.ToInt32(txtLedger.Tag));
                if (CurrentRef.Rows.Count > 0)
                {
                    BillRef = DlgManualVchRef.ShowHandlerDialog("", CurrentRef, Convert.ToDouble(txtAmount.Text));
                    if (BillRef.Rows.Count == 0)
                    {
                        // This switch happens before cmdSave_Click reads optAutoRef into IsOnAcc.
                        // A manual-reference save with no bills picked is therefore stored as
                        // on-account.
                        optAutoRef.IsChecked = true;
                        optManualRef.IsChecked = false;
                    }
                }
                else
                    BillRef = GetData.GetEmptyRefRecord();
            }
            else
                BillRef = GetData.GetEmptyRefRecord();
            // Keeps only rows whose IsAdjusted is true and copies the listed columns into an
            // anonymous type, whose property names become the returned table's columns. For
            // example, two bills with IsAdjusted true and false give one output row. Field<T>
            // throws if a column's stored type differs from T.
            var DataList = BillRef.AsEnumerable().Where(b=>b.Field<bool>("IsAdjusted").Equals(true)).Select(b => new { LedgerId = b.Field<string>("Series"), SaleId = b.Field<int>("Vno"), FinYrId = b.Field<int>("FinYear"), TranType = b.Field<int>("Trn"), DtId = b.Field<long>("ReferenceId"), BillDate = Convert.ToDateTime(b.Field<string>("BillDate")), VchAmt = b.Field<decimal>("balance"), AdjAmt = b.Field<decimal>("AdjAmt") , BalAmt = b.Field<decimal>("BalAmt")}).ToList();
            return Util.ToDataTable(DataList);
        }

        #region MANAGE SAVE/UPDATE/DELETE
        // Save/Update Button
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            // The steps run in order: resolve references, validate date, amount and series, fill
            // SaveReciept, choose the mode, check rights, save, send an SMS for new receipts,
            // print if PrnFlg is set, and reset. A failure at any step before the save stops
            // without saving.
            string strButtonCaption = "";
            DataTable DTbl = new DataTable();
            try
            {
                // The reference dialog runs before any validation. The user may allocate bills and
                // still see the save stop on the date or amount check.
                DTbl = ReferenceManagement();
                strButtonCaption = cmdSave.Content.ToString();

                // A null SelectedDate converts to DateTime.MinValue. It is then validated against
                // the financial year start like any other date.
                if (!Util.ValidateInputDate(Convert.ToDateTime(DtpEntryDate.SelectedDate), HorizonMainClass.CompanyInfo.FinYearBegining))
                {
                    MessageBox.Show("Invalid Date");
                    return;
                }

                // Empty or non-numeric amount text throws FormatException and is logged by the
                // catch. A zero amount is refused with a message.
                if (Convert.ToDouble(txtAmount.Text.ToString()) == 0)
                {
                    MessageBox.Show("No data to Save");
                    return;
                }

                if (cmbSeries.SelectedValue != null)
                {
                    // The Tag ids come either from the lookup grid as strings or from
                    // LoadScreenData as ints. Convert.ToInt32 accepts both and turns a null Tag
                    // into 0.
                    SaveReciept.RecieptId = Convert.ToInt32(cmbSeries.Tag);
                    SaveReciept.Series = cmbSeries.SelectedValue.ToString().Trim();
                    SaveReciept.Vno = Convert.ToInt32(txtVno.Text.Trim());
                    SaveReciept.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                    SaveReciept.RecptDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
                    SaveReciept.LedgerId = Convert.ToInt32(txtLedger.Tag);
                    // The amount is converted a second time here. It already passed the non-zero
                    // check above.
                    SaveReciept.RecAmt = Convert.ToDouble(txtAmount.Text.ToString());
                    SaveReciept.IsCash = WinCntrl.RadioButtonVal(optCash);
                    SaveReciept.Narration = txtNarration.Text.Trim();
                    SaveReciept.ChqDate = Convert.ToDateTime(DtpChequeDate.SelectedDate);
                    SaveReciept.ChqNo = txtChequeNo.Text.Trim();
                    SaveReciept.EmplId = Convert.ToInt32(txtEmployee.Tag);
                    // Read after ReferenceManagement, which may have checked optAutoRef itself.
                    SaveReciept.IsOnAcc = WinCntrl.RadioButtonVal(optAutoRef);
                    SaveReciept.Bank = Convert.ToInt32(txtBank.Tag);
                    // Defaults are captured before the rights check. They are kept even when the
                    // save is refused below.
                    SaveTempValues();
                    
                    // The caption is "Save" for a new entry and "Update" once a receipt is loaded.
                    // The cancel and delete checkboxes then override in that order, so with both
                    // ticked the mode is DELETE.
                    if (strButtonCaption == "Save")
                        SaveReciept.SaveMode = "SAVE";
                    else
                        SaveReciept.SaveMode = "UPDATE";

                    if (chkIsCanceled.IsChecked == true)
                        SaveReciept.SaveMode = "CANCEL";

                    if (chkDelete.IsChecked == true)
                        SaveReciept.SaveMode = "DELETE";

                    // The rights check uses the button caption ("Save" or "Update"), so Cancel
                    // is checked against the caption's right; Delete is checked against its own right.
                    string strRight = SaveReciept.SaveMode == "DELETE" ? "Delete" : strButtonCaption;
                    if (Util.ValidateRights(UserAccessLevel, strRight))
                    {
                        // Sends the header together with the adjustment table. The returned id
                        // drives the SMS and printing below.
                        RecieptId = Save.SaveReciept(SaveReciept, DTbl);
                        // Only new receipts trigger an SMS. Exceptions from SendSMS reach the
                        // catch after the receipt is already saved, which skips printing and the
                        // reset.
                        if (SaveReciept.SaveMode == "SAVE")
                            SendSMS(RecieptId);
                    }
                    else
                    {
                        MessageBox.Show("Insufficient Rights");
                        PrnFlg = false;
                        return;
                    }

                    // PrnFlg is true only when the save came from a print path. The company
                    // setting chooses between the two printing routines.
                    if (PrnFlg)
                    {
                        if (HorizonMainClass.CompanyConfig.WINDOWSPRINT)
                        {
                            WPrn.PrintRecieptBill(RecieptId);
                        }
                        else
                        {
                            Prn.PrintRecipt(RecieptId);
                        }
                        PrnFlg = false;
                    }
                    // The screen is reset after every save that gets this far; a refusal has
                    // returned above.
                    ReFreshScreen();
                }
                else
                {
                    MessageBox.Show("Please Select Series");
                    cmbSeries.Focus();
                }
                
            }
            catch (Exception ex)
            {
                // A message beginning with "##" is shown to the user as it is, and anything else
                // goes to the error log. For example, "##Duplicate" would be shown.
                if (ex.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(ex.Message.ToString());
                }
                else
                {
                    Util.ErrLogger(ex.Message.ToString(), GetType().FullName + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
                }
            }
        }

        /// <summary>
        /// Sends a receipt SMS only when the company setting allows it. The message is built from
        /// the saved receipt's amount, payment type and outstanding balance plus the firm name, and
        /// a notification reports the result.
        /// </summary>
        private void SendSMS(int RecptId)
        {
            if (HorizonMainClass.CompanyConfig.SENDSMSFORBILLSANDRECEIPTS)
            {
                var items = GetData.GetSMSInfoReceipt(RecptId);
                // The check counts characters. A number stored with a prefix or spaces has more
                // than 10 and gets the update-phone notification instead.
                if (items.PartyPhoneNo.Length == 10)
                {
                    string SMS = "Dear Cust. An amount of Rs. " + items.Amount + " Has been received as " + items.PaymentType + ". Current Acc Bal. is Rs " + items.OutStanding + ". C/o " + HorizonMainClass.CompanyInfo.FirmName + " , Thank you";
                    VRInfoSMSSender smsr = new VRInfoSMSSender();
                    smsr.SendSingleSms(items.PartyPhoneNo, SMS);

                    // Shown through the notification window placed by the constructor.
                    simpleMessageNotification.AddNotification(new Notification()
                    {
                        Title = "HORIZON ERP",
                        ImageUrl = "/HorizonERP 2013;component/Resources/notification-icon.png",
                        Message = "SMS Sent to:" + items.PartyPhoneNo
                    });
                }
                else
                {
                    simpleMessageNotification.AddNotification(new Notification()
                    {
                        Title = "HORIZON ERP",
                        ImageUrl = "/HorizonERP 2013;component/Resources/notification-icon.png",
                        Message = "Update Phone Number to send SMS"
                    });
                }
            }
        }

        // Print Button
        private void cmdPrint_Click_1(object sender, RoutedEventArgs e)
        {
            // A new entry sets PrnFlg and saves, so it prints with the id the save returns. A
            // loaded receipt asks first whether to update it before printing.
            if (cmdSave.Content.ToString() == "Save")
            {
                PrnFlg = true;
                cmdSave_Click(sender, e);
            }
            else
                ShowMessageDialog(sender, e);
        }
        #endregion MANAGE SAVE/UPDATE/DELETE

        #region SCREEN MOVEMENT KEYPRESS EVENTS
        /// <summary>
        /// Key handler for the entry form. Return moves to the next control, and Back and Down move
        /// between the lookup textbox and DisplayGrid. Any other key refilters DispGridData for
        /// textboxes bound to the grid.
        /// </summary>
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    if (sender is HTextBox)
                    {
                        HTextBox Inp = (HTextBox)sender;
                        WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);                        
                    }
                    else if (sender is HRadioButton)
                    {
                        HRadioButton Inp = (HRadioButton)sender;
                        // With cash selected, Return on optCash jumps straight to txtNarration.
                        // This skips the controls the normal flow would visit next, while bank
                        // mode follows the normal flow.
                        if (Inp.Name == "optCash")
                        {
                            if(Inp.IsChecked==true)
                                txtNarration.Focus();
                            else
                                WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                        }
                        else
                        {
                            WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                        }
                        
                    }
                    else
                    {
                        WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                    }
                }
                else if (e.Key == Key.Back)
                {
                    this.WinCntrl.ControlBackKeyFlowHandler(sender, this.DisplayGrid, this.DispGridData);
                }
                else if (e.Key == Key.Down)
                {
                    this.WinCntrl.ControlDownArrowFlowHandler(sender, this.DisplayGrid, this.DispGridData);
                }
                else
                {
                    if (sender is HTextBox)
                    {
                        HTextBox Input = (HTextBox)sender;
                        if (Input.BoundToDataGrid == true)
                        {
                            // Passes an empty extra filter, so only the typed text narrows the
                            // list. The search box instead adds GetFilterStr.
                            this.WinCntrl.FilterDTableData(Input, this.DisplayGrid, this.DispGridData, "");
                        }
                    }
                    
                }
                
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }
        #endregion SCREEN MOVEMENT KEYPRESSEVENTS

        #region SCREEN  GOT FOCUS EVENTS
        /// <summary>
        /// When a bound lookup textbox gets focus, it reloads the full list named by GridDataName
        /// into DispGridData and binds it to DisplayGrid. It then formats the grid and filters it
        /// by the current text. Other textboxes just empty the list.
        /// </summary>
        void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;
                    HTextBox Input = (HTextBox)sender;
                    Input.IsEmpty = false;
                    Input.SelectAll();

                    if (Input.BoundToDataGrid == true)
                    {
                        // Clearing empties the table the grid was bound to before the new one
                        // replaces it, so stale rows do not show.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = Input.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(Input.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        this.WinCntrl.FormatDisplayGrid(DisplayGrid);
                        this.WinCntrl.FilterDTableData(Input, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        DispGridData.Clear();
                        // txtVno gets a fresh number on focus. For a series that is not manual, it
                        // is disabled and focus skips to the entry date, and ReFreshScreen
                        // re-enables it.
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
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }
        #endregion SCREEN GOT FOCUS EVENTS

        #region SEARCH BOX ACTIVITES
        /// <summary>
        /// Same key routing as KeyPressHandler, but on SearchDataGrid. GetFilterStr adds the
        /// ledger-wise or employee-wise restriction.
        /// </summary>
        private void SearChTexBoxKeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    this.WinCntrl.ControlEnterKeyFlowHandler(sender, SearchDataGrid);
                }
                else if (e.Key == Key.Back)
                {
                    this.WinCntrl.ControlBackKeyFlowHandler(sender, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                }
                else if (e.Key == Key.Down)
                {
                    this.WinCntrl.ControlDownArrowFlowHandler(sender, SearchDataGrid, DispGridData);
                }
                else if (sender is HTextBox)
                {
                    HTextBox input = (HTextBox)sender;
                    if (input.BoundToDataGrid == true)
                    {
                        this.WinCntrl.FilterDTableData(input, SearchDataGrid, DispGridData, GetFilterStr(input));
                    }
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }

        }

        void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
            // In a custom format, "/" is replaced by the current culture's date separator. An
            // unset picker gives 01/01/0001.
            string DateFilerF = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string DateFilerT = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
           
                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox Input = (HTextBox)sender;
                    Input.IsEmpty = false;
                    Input.SelectAll();

                    if (Input.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = Input.GridDataName;
                        // The list is loaded only on focus. Dates changed afterwards take effect
                        // the next time the box gets focus.
                        DispGridData = GetData.GetRecieptSearchList(DateFilerF,DateFilerT);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        this.WinCntrl.FilterDTableData(Input, SearchDataGrid, DispGridData, GetFilterStr(Input));
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }

        }

        /// <summary>
        /// Widens the first search column to 200 and hides columns 1–4. A grid with fewer than five
        /// columns throws, and the error is logged.
        /// </summary>
        void SearchTxtBoxFormatDisplayGrid()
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
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        #endregion

        #region REFRESH METHODS
        /// <summary>
        /// Resets the form for a new entry. Defaults are applied to MainGrid's children, the series
        /// list is rebound, TempVal values are restored, and a voucher number is fetched. Flags,
        /// flyouts and the save caption are then reset.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList CcList = new GetChildControlsList();

                foreach (object Con in CcList.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(Con);
                }

                cmbSeries.IsEnabled = true;
                txtVno.IsEnabled = true;

                DtpChequeDate.DisplayDate = DateTime.Now;
                DtpChequeDate.SelectedDate = DateTime.Now;

                // The series list is bound before LoadTempValues restores the series text.
                // GetVoucherNo runs after both because it reads cmbSeries.
                cmbSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesReciept", 0, 0, 0, 0).DefaultView;                
                LoadTempValues();
                GetVoucherNo();

                DispGridData.Clear();
                PrnFlg = false;

                txtLedger.Focus();
                // Forgets the bills adjusted in the last save.
                BillRef = new DataTable();

                FlOCustomerSummary.IsOpen = false;
                FlOSalesHistory.IsOpen = false;
                optManualRef.IsEnabled = true;
                // Returns the form to new-entry mode. The next save uses SAVE, and Print saves
                // before printing.
                cmdSave.Content = "Save";
                    
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }

        }

        #endregion REFRESH METHODS

        #region GET FILTER STR
        /// <summary>
        /// Builds a row-filter expression for the search list from the chosen search mode. For
        /// example, ledger-wise search gives "ListName like '%x%'", where x is the text after
        /// Util.Listname. With neither option checked it returns "", which adds no restriction.
        /// </summary>
        private String GetFilterStr(HTextBox Input)
        {
            string filterstr = "";

            if (optLedgerWise.IsChecked == true)
                filterstr = "ListName like '%" + Util.Listname(Input.Text) + "%'";
            else if (optEmployeeWise.IsChecked == true)
                filterstr = "EmployeeListName like '%" + Util.Listname(Input.Text) + "%'";

            return filterstr;
        }
        #endregion GET FILTER STR


        #region DATA GRID EVENTS
        /// <summary>
        /// Handles the lookup grid. Return copies the chosen row into the source textbox and shows
        /// ledger history and any outstanding bills. Back returns focus to the textbox. The source
        /// textbox is found through GridContentName, which is cleared once a row is taken.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox Input = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    int ReturnIndex = 0;
                    DisplayGrid.IsEnterKeyPressed = true;
                    // Marking the key handled keeps the grid from moving to the next row on
                    // Return.
                    e.Handled = true;
                    ReturnIndex = WinCntrl.DataGridEnterKeyFlowHandler(Input, DisplayGrid);
                    bool LedgerFlg;
                    // A zero index from the flow handler is treated as no selection, and nothing
                    // more happens.
                    if (ReturnIndex != 0)
                    {
                        System.Data.DataRowView drv = DisplayGrid.CurrentCell.Item as System.Data.DataRowView;
                        if (drv != null)
                        {
                            String ListName = String.Empty, Id = String.Empty;
                            // Relies on the list's column order: column 0 is the display name and
                            // column 1 is the id.
                            ListName = drv.Row[0].ToString();
                            Id = drv.Row[1].ToString();
                            Input.Text = ListName.Trim();
                            Input.Tag = Id.Trim();
                            DisplayGrid.GridContentName = String.Empty;
                        }


                        // ReturnIndex is used as the ledger id for the history. If the user
                        // declines the summary, the textbox is cleared and refocused.
                        LedgerFlg = DlgLedgerSum.ShowHandlerDialog("Ledger Summary", TransactionHistory(ReturnIndex));
                        if (LedgerFlg)
                        {
                            // txtLedger.Tag was set just above when the source was txtLedger. A
                            // zero Tag skips the outstanding-bills dialog.
                            if (Convert.ToInt32(txtLedger.Tag) != 0)
                            {
                                DataTable OUTData = new DataTable();
                                OUTData = GetData.GetLedgerWiseRecivableRef(Convert.ToInt32(ReturnIndex));
                                if (OUTData.Rows.Count > 0)
                                {
                                    DlgVoucherSum.ShowHandlerDialog("Outstanding Summary", OUTData);
                                    if (LedgerFlg)
                                        Input.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                                    else
                                        Input.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                                }
                                else
                                Input.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                            }

                        }
                        else
                        {
                            Input.Clear();
                            Input.Focus();
                        }

                    }
                }
                else if (e.Key == Key.Back)
                {
                    // Backspace in the grid returns focus to the source textbox without choosing a
                    // row.
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    Input.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }

        }

        /// <summary>
        /// Return on a search result loads that receipt by its RecieptId into the form in update
        /// mode. It stores the search dates in TempVal so the next ReFreshScreen restores them.
        /// Series and number are locked so they cannot change on update.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox Input = txtSearch; 
                if (e.Key == Key.Return)
                {
                    FlOSalesHistory.IsOpen = false;
                    System.Data.DataRowView drv = SearchDataGrid.CurrentCell.Item as System.Data.DataRowView;
                    if (drv != null)
                    {
                        int Id = 0;
                        AddData.Focus();
                        Id = Convert.ToInt32(drv.Row["RecieptId"].ToString());
                        cmdSave.Content = "Update";
                        TempVal.SrchFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
                        TempVal.SrchToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
                        LoadScreenData(Id);
                        cmbSeries.IsEnabled = false;
                        // These stay disabled until ReFreshScreen re-enables them.
                        txtVno.IsEnabled = false;
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    Input.Focus();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }
        #endregion DATA GRID EVENTS
        
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            // ReFreshScreen focuses txtLedger, and this moves focus to cmbSeries instead.
            ReFreshScreen();
            cmbSeries.Focus();
        }

        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            DtpEntryDate.DisplayDate = DateTime.Now;
            DtpEntryDate.SelectedDate = DateTime.Now;
            DtpSrchFrom.DisplayDate = DateTime.Now;
            DtpSrchFrom.SelectedDate = DateTime.Now;
            DtpSrchTo.DisplayDate = DateTime.Now;
            DtpSrchTo.SelectedDate = DateTime.Now;
            // Sets the defaults before the first ReFreshScreen, so a new window starts in cash
            // mode with auto reference.
            TempVal.IsAutoRef = true;
            TempVal.IsCash = true;
            ReFreshScreen();
            cmbSeries.Focus();
        }

        private DataTable RecieptHistory()
        {
            DataTable Billsummary = new DataTable();
            Billsummary = GetData.RecieptHistorySummary();
            return Billsummary;
        }

        private void cmdTranSummary_Click_1(object sender, RoutedEventArgs e)
        {
            FlOCustomerSummary.IsOpen = false;
            // Opening one flyout closes the other. The grid is rebound on every click, including
            // clicks that close it.
            FlOSalesHistory.IsOpen = !FlOSalesHistory.IsOpen;
            PurchaseHistoryDisplayGrid.ItemsSource = RecieptHistory().DefaultView;

        }
        
        private void cmdLedgerSummary_Click_1(object sender, RoutedEventArgs e)
        {
            FlOSalesHistory.IsOpen = false;
            FlOCustomerSummary.IsOpen = !FlOCustomerSummary.IsOpen;
            // An empty ledger Tag converts to 0 and is passed as the ledger id.
            CustomerSummaryDisplayGrid.ItemsSource = TransactionHistory(Convert.ToInt32(txtLedger.Tag)).DefaultView;
        }
        private DataTable TransactionHistory(int LedgerId)
        {
            DataTable Billsummary = new DataTable();
            Billsummary = GetData.TransactionHistory(LedgerId);
            return Billsummary;
        }

        /// <summary>
        /// Return on a history row loads that receipt for update like the search grid does, but
        /// leaves TempVal's search dates unchanged.
        /// </summary>
        private void PurchaseHistoryDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FlOSalesHistory.IsOpen = false;
                System.Data.DataRowView drv = PurchaseHistoryDisplayGrid.CurrentCell.Item as System.Data.DataRowView;
                if (drv != null)
                {
                    int Id = 0;
                    AddData.Focus();
                    Id = Convert.ToInt32(drv.Row["RecieptId"].ToString());
                    cmdSave.Content = "Update";
                    LoadScreenData(Id);
                   cmbSeries.IsEnabled = false;
                    txtVno.IsEnabled = false;
                }
            }
        }

        private double GetTotalOutstanding(DataTable Dt)
        {
            return Math.Round(Convert.ToDouble(Dt.Compute("Sum(Balance)", "").ToString()),2);
        }

        /// <summary>
        /// Fetches the next voucher number and manual-numbering flag for the selected series and
        /// current financial year. It does nothing without series text or a selected value. With
        /// several rows the last one wins, and with none Vno, IsManual and txtVno keep their
        /// values.
        /// </summary>
        private void GetVoucherNo()
        {
            if (cmbSeries.Text != String.Empty)
            {
                try
                {
                    if (cmbSeries.SelectedValue != null)
                    {
                        MastDataViewEdit.Clear();
                        MastDataViewEdit = GetData.GetVoucherNo(cmbSeries.SelectedValue.ToString().Trim(), 5, Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd));
                        foreach (DataRow dr in MastDataViewEdit.Rows)
                        {
                            Vno = Convert.ToInt32(dr["Vno"].ToString());
                            IsManual = Convert.ToBoolean(dr["IsManual"].ToString());
                            txtVno.Text = Vno.ToString();
                        }
                    }
                    

                }
                catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), GetType().FullName + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
                }
            }

        }

        #region TempVal
        private void SaveTempValues()
        {
            // Series, dates, employee and the cash choice are kept for the next entry.
            TempVal.Series = cmbSeries.Text.Trim();
            TempVal.EntryDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
            TempVal.SrchFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            TempVal.SrchToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            TempVal.SalesMan = txtEmployee.Text.Trim();
            TempVal.SalesManId = Convert.ToInt32(txtEmployee.Tag);
            TempVal.IsCash = WinCntrl.RadioButtonVal(optCash);
            TempVal.IsAutoRef = optAutoRef.DefaultRadioState == true ? true : false;
        }

        /// <summary>
        /// Restores the carried-over defaults onto the form. It is called by ReFreshScreen before
        /// the voucher number is fetched.
        /// </summary>
        private void LoadTempValues()
        {
            cmbSeries.Text = TempVal.Series;
            TempVal.EntryDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
            TempVal.SrchFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            TempVal.SrchToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            DtpEntryDate.SelectedDate = TempVal.EntryDate;
            DtpSrchFrom.SelectedDate = TempVal.SrchFromDate;
            DtpSrchTo.SelectedDate = TempVal.SrchToDate;
            txtEmployee.Text = TempVal.SalesMan;
            // A zero employee id is replaced with 25 so the Tag is never 0 here.
            txtEmployee.Tag = TempVal.SalesManId == 0 ? 25 : TempVal.SalesManId;
            if (TempVal.IsCash)
            {
                optCash.IsChecked = true;
                optBank.IsChecked = false;
            }
            else
            {
                optCash.IsChecked = false;
                optBank.IsChecked = true;
            }

            if (TempVal.IsAutoRef)
            {
                optAutoRef.IsChecked = true;
                optManualRef.IsChecked = false;
            }
            else
            {
                optAutoRef.IsChecked = false;
                optManualRef.IsChecked = true;  
            }

        }
        #endregion TempVal

        /// <summary>
        /// For a new entry, picking a series fetches its voucher number. In update mode the loaded
        /// number is kept, and in both cases focus moves to the entry date.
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
        /// Asks whether to update a loaded receipt before printing. PRINT reprints the receipt id
        /// in cmbSeries.Tag without saving. UPDATE/PRINT sets PrnFlg and runs the save in UPDATE
        /// mode, which then prints. CANCEL or closing the dialog does nothing.
        /// </summary>
        private async void ShowMessageDialog(object sender, RoutedEventArgs e)
        {

            // Sets the window's default dialog color scheme as well as this dialog's own settings.
            MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            MetroDialogSettings DlgSetting = new MetroDialogSettings()
            {
                AffirmativeButtonText = "UPDATE/PRINT",
                NegativeButtonText = "PRINT",
                FirstAuxiliaryButtonText = "CANCEL",
                ColorScheme = MetroDialogColorScheme.Theme
            };

           MessageDialogResult result = await DialogManager.ShowMessageAsync(this, "ALERT!", "DO YOU WANT TO UPDATE THE VOUCHER BEFORE PRINTING ?", MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary, DlgSetting);

            switch (result)
            {
                case MessageDialogResult.Negative:
                    {
                        // cmbSeries.Tag holds the loaded receipt's id, set by LoadScreenData.
                        RecieptId = Convert.ToInt32(cmbSeries.Tag);
                        if (HorizonMainClass.CompanyConfig.WINDOWSPRINT)
                        {
                            WPrn.PrintRecieptBill(RecieptId);
                        }
                        else
                        {
                            Prn.PrintRecipt(RecieptId);
                        }
                        PrnFlg = false;

                        break;
                    }
                case MessageDialogResult.Affirmative:
                    {
                        PrnFlg = true;
                        cmdSave_Click(sender, e);
                        break;
                    }
            }

        }

         
    }
}
