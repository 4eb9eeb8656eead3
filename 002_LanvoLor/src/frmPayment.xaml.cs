/*
 * Runs a payment voucher entry screen that saves, updates, cancels, deletes, searches and prints
 * payments. Key and focus handlers steer the operator between input boxes and two lookup grids,
 * DisplayGrid for picking ledgers and other lists and SearchDataGrid for finding saved payments.
 * Both grids share the DispGridData table, which each focus handler reloads. Picking a saved
 * payment loads it through LoadScreenData and switches the save button caption to "Update", and
 * that caption then decides the save mode and the print path. After each save, ReFreshScreen
 * clears the form and restores the series, employee and cash choice that SaveTempValues stored.
 */
using System;
using MahApps.Metro.Controls.Dialogs;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace LanvoLor
{
    public partial class frmPayment
    {
        DataTable Dt = new DataTable();
        /// <summary>
        /// Rows behind whichever lookup grid was filled last. Both GotFocusHandler and
        /// SearchTxtBoxGotFocusHandler replace it, so key handlers filter the list loaded by the
        /// latest focus change.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Scratch table reused by LoadScreenData and GetVoucherNo, each of which replaces it with
        /// a fresh query result.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();
        private readonly HUtil Util = new HUtil();
        private readonly FetchData GetData = new FetchData();
        private readonly SaveData Save = new SaveData();
        private readonly DataGridHelper Dg = new DataGridHelper();
        private readonly WindowControlFlow WinCntrl = new WindowControlFlow();
        private readonly PrintClass Prn = new PrintClass();
        private readonly WindowsPrint WPrn = new WindowsPrint();
        /// <summary>
        /// Static commands bound to Alt+S and Alt+P, which route to the save and print button
        /// handlers.
        /// </summary>
        public static RoutedCommand cmdSaveSales = new RoutedCommand();
        public static RoutedCommand cmdPrintSales = new RoutedCommand();

        /// <summary>
        /// Id of the payment to print. It is set from the save result or from cmbSeries.Tag, and
        /// ReFreshScreen resets it to 0.
        /// </summary>
        private int PaymentId;
        /// <summary>
        /// Last voucher number read by GetVoucherNo. It keeps its previous value when a lookup
        /// returns no rows.
        /// </summary>
        int Vno = 1;

        String DataString = String.Empty;

        string DataId = String.Empty,FormType=String.Empty,LstName=String.Empty;
        /// <summary>
        /// Series, dates, employee and cash choice carried from one saved voucher to the next blank
        /// screen.
        /// </summary>
        private DataStructs.RcptScrTempValues TempVal = new DataStructs.RcptScrTempValues();
        private DataStructs.SavePayment SavePayment = new DataStructs.SavePayment();
        /// <summary>
        /// PrnFlg asks cmdSave_Click to print after saving. IsManual, read with the voucher number,
        /// decides whether txtVno stays editable.
        /// </summary>
        private Boolean PrnFlg,IsManual;
        private string UserAccessLevel = "";
        int i;

        public frmPayment(string UserAccessLevel)
        {
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
            // Both summary dialogs are parented to MainGrid so they can be shown over the form
            // from KeyPressHandlerDataGrid.
            DlgLedgerSum.SetParent(MainGrid);
            DlgVoucherSum.SetParent(MainGrid);

            // The gestures are added to the static commands, so each constructed form adds its own
            // entry to the shared gesture lists.
            cmdSaveSales.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Alt));
            cmdPrintSales.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Alt));
        }

        private void cmdSaveSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            cmdSave_Click(sender, e);
        }

        private void cmdPrintSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            cmdPrint_Click_1(sender, e);
        }

        /// <summary>
        /// Fills the form from a saved payment. cmbSeries.Tag keeps the payment id, so a later
        /// update or print-only request knows which record it is. If the query returns several
        /// rows, the last one wins. If it returns none, the form keeps its current values. A bad
        /// field, such as a null date, throws, and the exception is logged with the remaining
        /// fields left unfilled.
        /// </summary>
        private void LoadScreenData(int Id, Boolean IsSalesOrder = false)
        {
            try
            {

                MastDataViewEdit.Clear();

                MastDataViewEdit = GetData.GetMastDataForViewEdit("PaymentMaster",
                         Id, 1, 24, 1);

                foreach (DataRow dRow in MastDataViewEdit.Rows)
                {

                    cmbSeries.Tag = Convert.ToInt32(dRow["PaymentId"].ToString());
                    cmbSeries.Text = dRow["Series"].ToString().Trim();
                    txtVno.Text = dRow["Vno"].ToString().Trim();
                    DtpEntryDate.SelectedDate = Convert.ToDateTime(dRow["RecptDate"].ToString());
                    txtLedger.Text = dRow["LedgerName"].ToString().Trim();
                    txtLedger.Tag = Convert.ToInt32(dRow["LedgerId"].ToString());                    
                    txtEmployee.Text = dRow["EmployeeName"].ToString().Trim();
                    txtEmployee.Tag = Convert.ToInt32(dRow["EmplId"].ToString());
                    txtAmount.Text = dRow["RecAmt"].ToString().Trim();
                    DtpChequeDate.SelectedDate = Convert.ToDateTime(dRow["ChqDate"].ToString());
                    txtChequeNo.Text = dRow["ChqNo"].ToString().Trim();                    
                    txtNarration.Text = dRow["Narration"].ToString().Trim();
                    txtBank.Text = dRow["BankName"].ToString().Trim();
                    txtBank.Tag = Convert.ToInt32(dRow["Bank"].ToString());

                    // IsCash is stored as text and parsed, and exactly one of the two radio
                    // buttons is checked to match.
                    if (Convert.ToBoolean(dRow["IsCash"].ToString()))
                    {
                        optCash.IsChecked = true;
                        optBank.IsChecked = false;
                    }
                    else
                    {
                        optCash.IsChecked = false;
                        optBank.IsChecked = true;
                    }                    
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Validates the form, builds a SavePayment from the controls, picks the save mode, checks
        /// rights, saves, optionally prints, and then resets the screen.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            String cmdStr="";
            
            cmdStr = cmdSave.Content.ToString();

            double AmtVal;
            // An amount that does not parse, such as "abc", or one equal to 0 stops the save
            // before anything is read from the other fields.
            if(!double.TryParse(txtAmount.Text.ToString(), out AmtVal) || AmtVal ==0)
            {
                MessageBox.Show("No data to Save");
                return;
            }
            // The entry date is checked against the start of the financial year. A null date
            // converts to DateTime.MinValue before the check.
            if (!Util.ValidateInputDate(Convert.ToDateTime(DtpEntryDate.SelectedDate), HorizonMainClass.CompanyInfo.FinYearBegining))
            {
                MessageBox.Show("Invalid Date");
                return;
            }

            try
            {
                // Without a selected series nothing is saved, and focus returns to the series box.
                if(cmbSeries.SelectedValue != null)
                {
                    // For a new voucher this carries whatever id cmbSeries.Tag holds after the
                    // reset. For an edited one it is the id that LoadScreenData stored.
                    SavePayment.PaymentId = Convert.ToInt32(cmbSeries.Tag);
                    SavePayment.Series = cmbSeries.SelectedValue.ToString().Trim();
                    SavePayment.Vno = Convert.ToInt32(txtVno.Text.Trim());
                    SavePayment.FinYear  = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                    SavePayment.RecptDate  = Convert.ToDateTime(DtpEntryDate.SelectedDate);
                    SavePayment.LedgerId  = Convert.ToInt32(txtLedger.Tag);
                    SavePayment.RecAmt  = Convert.ToDouble(txtAmount.Text.ToString());
                    SavePayment.IsCash = WinCntrl.RadioButtonVal(optCash);
                    SavePayment.Narration  = txtNarration.Text.Trim();
                    SavePayment.ChqDate  = Convert.ToDateTime(DtpChequeDate.SelectedDate);
                    SavePayment.ChqNo   = txtChequeNo.Text.Trim();
                    SavePayment.EmplId = Convert.ToInt32(txtEmployee.Tag);
                    SavePayment.IsOnAcc = false;
                    SavePayment.Bank = Convert.ToInt32(txtBank.Tag);
                    // The carry-over values are captured before saving, because ReFreshScreen at
                    // the end reads them back into the next blank voucher.
                    SaveTempValues();
                    // Later checks override earlier ones: caption gives SAVE or UPDATE, a ticked
                    // cancel box gives CANCEL, and a ticked delete box wins over both. For
                    // example, with caption "Update" and both boxes ticked, the mode becomes
                    // DELETE.
                    if (cmdStr == "Save")
                    {
                        SavePayment.SaveMode = "SAVE";
                    }
                    else
                    {
                        SavePayment.SaveMode = "UPDATE";
                    }
                    if (chkIsCanceled.IsChecked == true)
                    {
                        SavePayment.SaveMode = "CANCEL";
                    }

                    if (chkDelete.IsChecked == true)
                    {
                        SavePayment.SaveMode = "DELETE";
                    }

                    // Rights are checked against the button caption, or against "Delete" for a
                    // delete. A cancel is allowed whenever the user may Save or Update.
                    if (Util.ValidateRights(UserAccessLevel, SavePayment.SaveMode == "DELETE" ? "Delete" : cmdStr.ToString()))
                    {
                        // PaymentId is only reassigned here. If rights are refused, the method
                        // returns below without printing or resetting the screen.
                        PaymentId = Save.SavePayment(SavePayment);
                    }
                    else
                    {
                        MessageBox.Show("Insufficient Rights");
                        PrnFlg = false;
                        return;
                    }
                   
                    // Printing happens only when a print path set PrnFlg. It uses the id just
                    // returned by the save, so a new voucher can be printed in the same step.
                    if (PrnFlg == true)
                    {
                        
                        // The company setting chooses between the two printer classes. Both take
                        // only the payment id.
                        if (HorizonMainClass.CompanyConfig.WINDOWSPRINT)
                        {
                            WPrn.PrintPayment(PaymentId);
                        }
                        else
                        {
                            Prn.PrintPayment(PaymentId);
                        }
                        
                        PrnFlg = false;
                    }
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
                // Messages that begin with "##" are shown to the operator as they are. Any other
                // exception is only logged.
                if (ex.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(ex.Message.ToString());
                }
                else
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }




        /// <summary>
        /// Enter moves focus along the form's control flow, Back and Down are passed to the flow
        /// helper with DisplayGrid and DispGridData, and any other key on a grid-bound text box
        /// filters the current list.
        /// </summary>
        void KeyPressHandler(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {

                if (e.Key == Key.Return)
                {
                    if (sender is HTextBox)
                    {
                        WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                    }
                    else if (sender is HRadioButton)
                    {
                        
                        HRadioButton Sender = (HRadioButton)sender;
                        // When Cash is chosen, Enter on optCash jumps straight to the narration
                        // box instead of taking the normal next step in the flow.
                        if(Sender.Name =="optCash")
                        {
                            if (Sender.IsChecked == true)
                            {
                                txtNarration.Focus();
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
                    HTextBox Sender = (HTextBox)sender;
                    if (Sender.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(Sender, DisplayGrid, DispGridData);
                    }
                }
                
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// On entering a text box, a grid-bound box reloads DisplayGrid with the list named by its
        /// GridDataName, then formats and filters it. The txtVno box instead refreshes the voucher
        /// number.
        /// </summary>
        void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    // The row count is reset and IsEmpty cleared before the new list is bound, and
                    // the box text is selected so typing replaces it.
                    DisplayGrid.GridRowCount = 0;
                    HTextBox Sender =(HTextBox)sender;
                    Sender.IsEmpty = false;
                    Sender.SelectAll();
                    if (Sender.BoundToDataGrid)
                    {
                        DispGridData.Clear();

                        DisplayGrid.GridContentName = Sender.GridDataName;
                        // The list is fetched again on every focus change, so DispGridData always
                        // matches the box that was just entered.
                        DispGridData = GetData.GetInv_Name_Id_List(Sender.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        
                        WinCntrl.FilterDTableData(Sender, DisplayGrid, DispGridData);
                    }
                    else
                    {
                        DispGridData.Clear();
                        if (Sender.Name == "txtVno")
                        {
                            GetVoucherNo();
                            // For automatic numbering the voucher box is locked and focus skips
                            // ahead to the entry date. When numbering is manual the operator stays
                            // in txtVno to type a number.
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
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Works like KeyPressHandler but drives SearchDataGrid, and passes the ledger-wise or
        /// employee-wise filter from GetFilterStr along with each filter or back-key step.
        /// </summary>
        void SearChTexBoxKeyPressHandler(object sender, System.Windows.Input.KeyEventArgs e)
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
                    HTextBox Sender = (HTextBox)sender;
                    if (Sender.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(Sender, SearchDataGrid, DispGridData, GetFilterStr(Sender));
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Builds a DataTable row-filter expression from the search text. For input "abc" with
        /// ledger-wise search this gives ListName like '%' + Util.Listname("abc") + '%'. If neither
        /// option is checked it returns an empty string.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            String FilterStr="";

            if (optLedgerWise.IsChecked == true)
            {
                FilterStr = "ListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            else if (optEmployeeWise.IsChecked == true)
            {
                FilterStr = "EmployeeListName like '%" + Util.Listname(Input.Text) + "%'";
            }

            return FilterStr;
        }

        /// <summary>
        /// Loads the payment search list for the selected date range into DispGridData, binds it to
        /// SearchDataGrid and applies the current filter. Non-bound boxes only clear the shared
        /// table.
        /// </summary>
        void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                String FromDate, ToDate;
                // The picker dates are turned into month/day/year strings for
                // GetPaymentSearchList. An unset picker converts to DateTime.MinValue first.
                FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
     
                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox Sender = (HTextBox)sender;
                    Sender.IsEmpty = false;
                    Sender.SelectAll();
                    if (Sender.BoundToDataGrid)
                    {
                        DispGridData.Clear();

                        SearchDataGrid.GridContentName = Sender.GridDataName;
                        DispGridData = GetData.GetPaymentSearchList(FromDate,ToDate);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FilterDTableData(Sender, SearchDataGrid, DispGridData,GetFilterStr(Sender));
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Shows only the first search column, at width 200. A grid with fewer than five columns
        /// throws, and the exception is logged.
        /// </summary>
        private  void SearchTxtBoxFormatDisplayGrid()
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
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }


        /// <summary>
        /// Resets the form for a new voucher. Defaults are applied first, then the series list is
        /// reloaded and the carried-over values restored, and only then is the voucher number
        /// fetched, so it uses the restored series.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList All = new GetChildControlsList();
                // Each control found under MainGrid by GetChildChildren's walk gets its default
                // value before anything specific is restored.
                foreach (object item in All.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(item);
                }

                cmbSeries.IsEnabled = true;
                txtVno.IsEnabled = true;
                DtpChequeDate.DisplayDate = DateTime.Now;
                DtpChequeDate.SelectedDate = DateTime.Now;

                cmbSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesPayment", 0, 0, 0, 0).DefaultView;

                // This must run after ApplyDefaults, otherwise the defaults would wipe the
                // restored series, employee and cash choice.
                LoadTempValues();
                GetVoucherNo();
                DispGridData.Clear();
                PaymentId = 0;
                PrnFlg = false;
                txtLedger.Focus();
                FlOCustomerSummary.IsOpen = false;
                FlOSalesHistory.IsOpen = false;
                // Setting the caption back to "Save" makes the next save a SAVE and makes the
                // print button save and print directly.
                cmdSave.Content = "Save";
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Reads the next voucher number and the manual-numbering flag for the selected series and
        /// financial year. It does nothing while no series text or selected value exists, and query
        /// failures are logged.
        /// </summary>
        private void GetVoucherNo()
        {
            if (cmbSeries.Text != string.Empty)
            {
                if (cmbSeries.SelectedValue != null)
                {
                    try
                    {
                        MastDataViewEdit.Clear();

                        MastDataViewEdit = GetData.GetVoucherNo(cmbSeries.SelectedValue.ToString().Trim(),
                                            6, Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd));

                        foreach (DataRow dRow in MastDataViewEdit.Rows)
                        {
                            Vno = Convert.ToInt32(dRow["Vno"].ToString());
                            IsManual = Convert.ToBoolean(dRow["IsManual"].ToString());
                            txtVno.Text = Vno.ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                    }
                }
            }
        }

        /// <summary>
        /// Handles keys in DisplayGrid. Enter copies the chosen row into the source text box, shows
        /// the ledger summary, and may show the outstanding references. Back returns focus to the
        /// source box.
        /// </summary>
        void KeyPressHandlerDataGrid(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                HTextBox SourceTxtBox;
                // The source box is found in AddDataGrid by the list name DisplayGrid was filled
                // for, which GotFocusHandler set.
                SourceTxtBox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
              
                if (e.Key == Key.Return )
                {
                    int SelRows = 0;
                    // The key is marked handled so the grid's default Enter behavior does not also
                    // move its selection.
                    e.Handled = true;
                    // The returned value is 0 when nothing was picked. Otherwise it is later
                    // passed as the ledger id to TransactionHistory and GetLedgerWisePayableRef.
                    SelRows = WinCntrl.DataGridEnterKeyFlowHandler(SourceTxtBox, DisplayGrid);
                    if (SelRows != 0)
                    {
                        if (DisplayGrid.CurrentCell.Item is DataRowView)
                        {
                            DataRowView dataRow = (DataRowView)DisplayGrid.CurrentCell.Item;
                            string IdStr = String.Empty, ListName=string.Empty;

                            IdStr = dataRow.Row[0].ToString();
                            ListName = dataRow.Row[1].ToString();
                            // The row's first column goes into the box text and its second into
                            // the box Tag. The grid's list name is then cleared.
                            SourceTxtBox.Text = IdStr.Trim();
                            SourceTxtBox.Tag = ListName.Trim();
                            DisplayGrid.GridContentName = string.Empty;
                        }

                        bool DgRes;
                        DgRes=DlgLedgerSum.ShowHandlerDialog("Ledger Summary",TransactionHistory(SelRows));
                        // Confirming the ledger summary leads on, and declining it clears the
                        // source box and puts focus back in it so another pick can be made.
                        if(DgRes==true)
                        {
                            // The outstanding check runs only when txtLedger has a nonzero id in
                            // its Tag. With an id of 0, focus stays where it is.
                            if (Convert.ToInt32(txtLedger.Tag) != 0)
                            {
                                DataTable Dtref = new DataTable();
                                Dtref = GetData.GetLedgerWisePayableRef(Convert.ToInt32(SelRows));

                                // Whether or not outstanding references exist, focus moves to the
                                // next control. The summary dialog is only shown when rows come
                                // back.
                                if (Dtref.Rows.Count > 0)
                                {
                                    DlgVoucherSum.ShowHandlerDialog("Outstanding Summary", Dtref);
                                    if (DgRes == true)
                                    {
                                        SourceTxtBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                                    }
                                    else
                                    {
                                        SourceTxtBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                                    }
                                }
                                else
                                {
                                    SourceTxtBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                                }
                            }
                          
                        }
                        else
                        {
                            SourceTxtBox.Clear();
                            SourceTxtBox.Focus();
                        }
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    // The flag tells the grid helper that focus is leaving by key before focus
                    // returns to the source box.
                    DisplayGrid.IsEnterKeyPressed = true;
                    SourceTxtBox.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Enter on a search result opens that payment for editing. Back returns focus to
        /// txtSearch.
        /// </summary>
        void KeyPressHandlerSearchDataGrid(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                HTextBox SourceTxtBox;
                SourceTxtBox = txtSearch;
              
                if (e.Key == Key.Return )
                {
                    FlOSalesHistory.IsOpen = false;
                    if (SearchDataGrid.CurrentCell.Item is DataRowView)
                    {
                        DataRowView dataRow = (DataRowView)SearchDataGrid.CurrentCell.Item;
                        int SelRows=0;

                        AddData.Focus();

                        SelRows = Convert.ToInt32(dataRow.Row["PaymentId"].ToString());
                        // The "Update" caption makes later saves UPDATE and sends the print button
                        // through ShowMessageDialog.
                        cmdSave.Content = "Update";
                        // The search dates are kept in TempVal so they survive into the next
                        // screen.
                        TempVal.SrchFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
                        TempVal.SrchToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
                        LoadScreenData(SelRows);
                        // Series and voucher number are locked so the loaded voucher keeps its
                        // identity, and cmbSeries_SelectionChanged_1 skips the number lookup while
                        // in Update mode.
                        cmbSeries.IsEnabled = false;
                        txtVno.IsEnabled = false;
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    SourceTxtBox.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            cmbSeries.Focus();
        }

        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
           

            // Pickers are set to today before ReFreshScreen, because LoadTempValues reads its
            // dates back from these pickers.
            DtpEntryDate.DisplayDate = DateTime.Now;
            DtpEntryDate.SelectedDate = DateTime.Now;
            DtpSrchFrom.DisplayDate = DateTime.Now;
            DtpSrchFrom.SelectedDate = DateTime.Now;
            DtpSrchTo.DisplayDate = DateTime.Now;
            DtpSrchTo.SelectedDate = DateTime.Now;

            ReFreshScreen();
            cmbSeries.Focus();
        }

     

        private DataTable RecieptHistory()
        {
            DataTable Dtms = new DataTable();
            Dtms =GetData.PaymentHistorySummary();
            return Dtms;
        }

        private void cmdTranSummary_Click_1(object sender, RoutedEventArgs e)
        {
            FlOCustomerSummary.IsOpen = false;
            // Each click toggles the history flyout, closes the ledger flyout and reloads the
            // history grid, including on a click that closes it.
            FlOSalesHistory.IsOpen = !FlOSalesHistory.IsOpen;
            PurchaseHistoryDisplayGrid.ItemsSource = RecieptHistory().DefaultView;
        }

        private void cmdLedgerSummary_Click_1(object sender, RoutedEventArgs e)
        {
            FlOSalesHistory.IsOpen = false;
            FlOCustomerSummary.IsOpen = !FlOCustomerSummary.IsOpen;
            // Shows transactions for the ledger id in txtLedger.Tag. A null Tag converts to 0.
            CustomerSummaryDisplayGrid.ItemsSource = TransactionHistory(Convert.ToInt32(txtLedger.Tag)).DefaultView;
        }

        private DataTable TransactionHistory(int LedgerId)
        {
            DataTable Dtms = new DataTable();
            Dtms = GetData.TransactionHistory(LedgerId);
            return Dtms;
        }

        /// <summary>
        /// Enter on a history row loads that payment for editing, as the search grid does, but does
        /// not store the search dates.
        /// </summary>
        private void PurchaseHistoryDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
             if (e.Key == Key.Return)
                {
                    FlOSalesHistory.IsOpen = false;
                    if (PurchaseHistoryDisplayGrid.CurrentCell.Item is DataRowView)
                    {
                        DataRowView dataRow = (DataRowView)PurchaseHistoryDisplayGrid.CurrentCell.Item;
                        int SelRows = 0;

                        AddData.Focus();

                        SelRows = Convert.ToInt32(dataRow.Row["PaymentId"].ToString());
                        cmdSave.Content = "Update";
                        LoadScreenData(SelRows);
                        cmbSeries.IsEnabled = false;
                        txtVno.IsEnabled = false;
                    }

                }
        }

        /// <summary>
        /// Sums the Balance column over all rows and rounds to two places. For example, balances
        /// 10.126 and 5 give 15.13.
        /// </summary>
        private double GetTotalOutstanding(DataTable Dt)
        {
            double GrandAmt;
            GrandAmt = 0;

            GrandAmt = Math.Round(Convert.ToDouble(Dt.Compute("Sum(Balance)", "").ToString()), 2);
            
            return GrandAmt;
        }

        /// <summary>
        /// Snapshot taken just before each save for LoadTempValues to restore after the screen
        /// resets.
        /// </summary>
        private void SaveTempValues()
        {
            TempVal.Series = cmbSeries.Text.Trim();
            TempVal.EntryDate  = Convert.ToDateTime(DtpEntryDate.SelectedDate);
            TempVal.SrchFromDate  = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            TempVal.SrchToDate  = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            TempVal.SalesMan   = txtEmployee.Text.Trim();
            TempVal.SalesManId = Convert.ToInt32(txtEmployee.Tag);
            TempVal.IsCash = WinCntrl.RadioButtonVal(optCash);
        }

        private void LoadTempValues()
        {
            cmbSeries.Text = TempVal.Series;
            // The dates are first copied from the pickers, so the pickers keep what they show and
            // the dates stored by SaveTempValues are replaced.
            TempVal.EntryDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
            TempVal.SrchFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            TempVal.SrchToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            DtpEntryDate.SelectedDate = TempVal.EntryDate  ;
            DtpSrchFrom.SelectedDate = TempVal.SrchFromDate;
            DtpSrchTo.SelectedDate = TempVal.SrchToDate;
            txtEmployee.Text = TempVal.SalesMan;
            // An employee id of 0 is replaced by the fixed id 25 before it goes into the Tag.
            txtEmployee.Tag = TempVal.SalesManId == 0 ? 25 : TempVal.SalesManId;
            
            if (TempVal.IsCash == true)
            {
                optCash.IsChecked = true;
                optBank.IsChecked = false;
            }
            else
            {
                optCash.IsChecked = false;
                optBank.IsChecked = true;
            }
        }

        /// <summary>
        /// On a new voucher, print means save then print. On a loaded voucher it asks whether to
        /// update first.
        /// </summary>
        private void cmdPrint_Click_1(object sender, RoutedEventArgs e)
        {
            
            if (cmdSave.Content.ToString() =="Save")
            {
                PrnFlg = true;
                cmdSave_Click(sender, e);
            }
            else
            {
                ShowMessageDialog(sender, e);
            }
        }

        /// <summary>
        /// Changing the series fetches a fresh voucher number unless an existing voucher is being
        /// updated. Either way, focus moves on to the entry date.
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
        /// Offers update-and-print, print-only or cancel for a loaded voucher. Cancel, or any other
        /// result, does nothing.
        /// </summary>
        private async void ShowMessageDialog(object sender, RoutedEventArgs e)
        {
         
            // The theme colour scheme is set on the window's dialog options and copied into these
            // settings.
            MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            var mySettings = new MetroDialogSettings()
            {
                AffirmativeButtonText = "UPDATE/PRINT",
                NegativeButtonText = "PRINT",
                FirstAuxiliaryButtonText = "CANCEL",
                ColorScheme = MetroDialogOptions.ColorScheme
            };

            var result = await DialogManager.ShowMessageAsync(this, "ALERT!",
                "DO YOU WANT TO UPDATE THE VOUCHER BEFORE PRINTING ?",
                MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary, mySettings);

            switch (result)
            {
                case MessageDialogResult.Affirmative:
                    // PrnFlg makes cmdSave_Click print with the id returned by the update.
                    PrnFlg = true;
                    cmdSave_Click(sender, e);
                    break;
                case MessageDialogResult.Negative:
                    // Print-only uses the id that LoadScreenData stored in cmbSeries.Tag and
                    // prints without saving, so unsaved edits are not on the printout.
                    PaymentId = Convert.ToInt32(cmbSeries.Tag);
                    if (HorizonMainClass.CompanyConfig.WINDOWSPRINT)
                    {
                        WPrn.PrintPayment(PaymentId);
                    }
                    else
                    {
                        Prn.PrintPayment(PaymentId);
                    }
                    PrnFlg = false;
                    break;
            }
        }
    }
}
