/*
 * Backs the ledger master screen. A save reads the form's controls into one Ledger object, picks
 * SAVE, UPDATE or DELETE, checks the user's rights and hands the object to SaveData, then resets
 * the screen. Lookup text boxes load lists into the shared DispGridData table, which feeds either
 * DisplayGrid or SearchDataGrid, and key presses are passed to WindowControlFlow. Pressing Enter
 * in either grid loads the chosen ledger through LoadScreenData and sets the save button's caption
 * to "Update". That caption is the state the save handler reads to choose its mode, and
 * ReFreshScreen sets it back to "Save".
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Reflection;
using DataStructs;
using System.Windows.Controls;
using System.Windows.Input;


namespace LanvoLor
{
    public partial class frmLedger : HWindow
    {
        // Class Variables Declarations
        Ledger SaveLedger = new Ledger();

        /// <summary>
        /// One table shared by both grids: each got-focus handler swaps in a fresh list, so the key
        /// handlers always filter whatever list the last focused lookup or search box loaded.
        /// </summary>
        DataTable DispGridData = new DataTable();
        // The lookup box that last took the display grid: Name and Surcharge On Ledger share the list "Ledger".
        HTextBox LookupSource;
        /// <summary>
        /// Holds the rows fetched for the ledger being edited; only LoadScreenData fills and reads
        /// it.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();

        WindowControlFlow WinCntrl = new WindowControlFlow();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();
        
        // end of variable declarations

         private string LstName = "";
         /// <summary>
         /// Kept from the constructor and passed to Util.ValidateRights on every save attempt.
         /// </summary>
         private string UserAccessLevel = "";

        #region "Constructors"
         /// <summary>
         /// The access level must be supplied up front, because the save handler has no other
         /// source for it.
         /// </summary>
         public frmLedger(string UserAccessLevel)
         {
             InitializeComponent();
             this.UserAccessLevel = UserAccessLevel;
         }
        #endregion

        #region "Save Button Click Handler"
        /// <summary>
        /// Every value is read from the controls at click time, so the Ledger object holds no
        /// leftovers from an earlier save unless a control still shows them.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e) 
        {
            string ButnName = "";
            
            // The caption is the only thing that separates a new record from an edit: "Save" after
            // ReFreshScreen, "Update" after a grid pick.
            ButnName = cmdSave.Content.ToString();
            
                try
                {
                    // With a blank or all-space name nothing is saved, no message is shown and the
                    // screen is not refreshed.
                    if (txtName.Text.Trim() != "")
                    {
                        // The list name is always worked out again from the typed name, so the
                        // ListName value that LoadScreenData stored is replaced here.
                        LstName = Util.Listname(txtName.Text.ToString());

                        // The record id comes from the code box's Tag, which LoadScreenData sets.
                        // Convert.ToInt32 turns a null Tag into 0.
                        SaveLedger.ledgerId = Convert.ToInt32(txtCode.Tag);
                        SaveLedger.LedgerCode = txtCode.Text.Trim();
                        SaveLedger.LedgerName = txtName.Text.Trim();
                        
                        // The account head id lives in the parent box's Tag, not its text, so
                        // typing a name without picking it from the list leaves the id unchanged.
                        SaveLedger.AccountHeadId = Convert.ToInt32(txtParentName.Tag);                        
                        
                        // Normalised to upper case, so " Debit" is saved as "DEBIT".
                        SaveLedger.DrOrCr = cmbDebitOrCredit.Text.ToString().ToUpper().Trim();
                        
                        // Takes its date from the company's books-from date, not from today.
                        SaveLedger.trndate = HorizonMainClass.CompanyInfo.BooksFromDate;

                        // A financial year code that is not numeric throws here. The message has
                        // no "##" prefix, so it is logged and nothing is saved.
                        SaveLedger.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                        // An empty opening balance is saved as 0; a non-numeric one throws here.
                        // It is not "##"-prefixed, so it is logged and nothing is saved.
                        SaveLedger.Amount = Convert.ToDouble(txtOpnBal.Text.Trim() == "" ? "0" : txtOpnBal.Text.Trim());
                        SaveLedger.IsActive = WinCntrl.ChkBoxVal(chkIsActive);

                        // With the voucher box unchecked, all four voucher flags are forced to
                        // false whatever the radio buttons show, so stale selections are never
                        // saved.
                        if (WinCntrl.ChkBoxVal(chkShowInTransactionVouchers))
                        { 
                            // Inside this branch the check box is known to be true, so the flag is
                            // always saved as true here.
                            SaveLedger.ShowInTransactionVouchers = WinCntrl.ChkBoxVal(chkShowInTransactionVouchers);
                            SaveLedger.ShowInPurchaseVch = WinCntrl.RadioButtonVal(optShowInPurchaseVch);
                            SaveLedger.ShowInSalesVch = WinCntrl.RadioButtonVal(optShowInSalesVch);
                            SaveLedger.ShowInCreditNoteVch = WinCntrl.RadioButtonVal(optShowInCreditNoteVch);
                            SaveLedger.ShowInDebitNoteVch = WinCntrl.RadioButtonVal(optShowInDebitNoteVch);
                        }
                        else
                        {
                            SaveLedger.ShowInTransactionVouchers = false;
                            SaveLedger.ShowInPurchaseVch = false;
                            SaveLedger.ShowInSalesVch = false;
                            SaveLedger.ShowInCreditNoteVch = false;
                            SaveLedger.ShowInDebitNoteVch = false;
                        }

                        // Surcharge values are kept only when surcharge is on; otherwise the
                        // percent and the parent ledger are both zeroed.
                        if (WinCntrl.ChkBoxVal(chkIsSurcharge))
                        {
                            SaveLedger.IsSurcharge = WinCntrl.ChkBoxVal(chkIsSurcharge);
                            // The percent is parsed only when surcharge is on. If it is empty, the
                            // save fails in the same way as a non-numeric opening balance.
                            SaveLedger.SurchargePercent = Convert.ToDouble(txtSurchargePercent.Text.Trim());
                            // The parent ledger id comes from the Tag of the Surcharge On Ledger
                            // lookup box.
                            SaveLedger.SurchargeParentLedger = Convert.ToInt32(txtParentLedger.Tag);
                        }
                        else 
                        {
                            SaveLedger.IsSurcharge = false;
                            SaveLedger.SurchargePercent = 0;
                            SaveLedger.SurchargeParentLedger = 0;
                        }
                        
                        SaveLedger.ListName = LstName.Trim();


                        // The comparison is exact and case-sensitive: any caption other than
                        // "Save" gives UPDATE.
                        if (ButnName == "Save")
                        { 
                            SaveLedger.SaveMode = "SAVE";
                        }
                        else
                        {
                            SaveLedger.SaveMode = "UPDATE";
                        }

                        // Delete overrides both Save and Update. It must be checked after the
                        // Save/Update choice, or that choice would overwrite it. A box disabled by
                        // LoadScreenData does not count.
                        if (chkDelete.IsChecked == true && chkDelete.IsEnabled)
                        {
                            SaveLedger.SaveMode = "DELETE";
                        }
                            
                        // Rights are checked against the caption ("Save" or "Update"), or against
                        // "Delete" when the record is to be deleted.
                        if(Util.ValidateRights(UserAccessLevel, SaveLedger.SaveMode == "DELETE" ? "Delete" : ButnName.ToString()))
                        {
                            // SaveData receives the whole object, SaveMode included, and acts on
                            // that mode.
                            Save.SaveLedger(SaveLedger);
                        }
                        else
                        {
                            // A refused save still reaches ReFreshScreen below, so the values the
                            // user entered are cleared.
                            MessageBox.Show("Insufficient Rights");
                        }

                        // Runs after a save or a refusal, but not after an exception, so a failed
                        // save leaves the entries on screen for correction.
                        ReFreshScreen();
                    }
                }
                catch (Exception ex)
                {
                    // Messages that begin with "##" are shown to the user as they are; every other
                    // exception message is only logged.
                    if (ex.Message.ToString().Substring(0, 2) == "##")
                    {
                        MessageBox.Show(ex.Message.ToString());
                    }
                    else
                    {
                        Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                    }
                }
          
        }
        #endregion

        #region "TextBox - KeyPressHandler"
        /// <summary>
        /// Enter, Backspace and Down are passed to WindowControlFlow with DisplayGrid. Any other
        /// key re-filters the list, but only for boxes bound to a grid, and with no extra filter
        /// text.
        /// </summary>
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if ((e.Key == Key.Enter))
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                }
                else if ((e.Key == Key.Back))
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData, "");
                }
                else if ((e.Key == Key.Down))
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else
                {
                    if (sender is HTextBox)
                    {
                        HTextBox TxtBox = (HTextBox)sender;
                        if (TxtBox.BoundToDataGrid == true)
                        {
                            WinCntrl.FilterDTableData(TxtBox, DisplayGrid, DispGridData, "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion

        #region "TextBox - GotFocusHandler"
        /// <summary>
        /// Resets the grid's row count, marks the box as not empty and selects its text. For a
        /// bound box, it then loads and binds the list named by GridDataName.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;

                    HTextBox textBox = (HTextBox)sender;
                    textBox.IsEmpty = false;                    
                    textBox.SelectAll();

                    if (textBox.BoundToDataGrid == true)
                    {
                        // DataTable.Clear empties the current table; in the else branch the grid
                        // stays bound to it and so shows no rows.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = textBox.GridDataName;
                        // LookupSource is set together with GridContentName, because
                        // KeyPressHandlerDataGrid finds its box only while the two names match.
                        LookupSource = textBox;
                        // The zero arguments are passed unchanged; the list that comes back
                        // replaces the shared table and is then shown and filtered.
                        DispGridData = GetData.GetInv_Name_Id_List(textBox.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(textBox, DisplayGrid, DispGridData, "");                       
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }

            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion

        #region "Grid - Object - SearChTexBox - Object - KeyPressHandler"
        /// <summary>
        /// Works the same way as KeyPressHandler but drives SearchDataGrid. Back and filtering add
        /// GetFilterStr, which matches the typed text on ListName or Code.
        /// </summary>
        private void SearChTexBoxKeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if ((e.Key == Key.Enter))
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, SearchDataGrid);
                }
                else if ((e.Key == Key.Back))
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                }
                else if ((e.Key == Key.Down))
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, SearchDataGrid, DispGridData);
                }
                else
                {
                    if (sender is HTextBox)
                    {
                        HTextBox TxtBox = (HTextBox)sender;

                        if (TxtBox.BoundToDataGrid == true)
                        {
                            WinCntrl.FilterDTableData(TxtBox, SearchDataGrid, DispGridData, GetFilterStr(TxtBox));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion

        #region "Grid - Object - SearchTxtBox - Object - GotFocusHandler"
        /// <summary>
        /// Loads the search list through GetItemSearchList instead. Unlike GotFocusHandler, it does
        /// not format the grid and does not set LookupSource.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;

                    HTextBox textBox = (HTextBox)sender;
                    textBox.IsEmpty = false;
                    textBox.SelectAll();

                    if (textBox.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = textBox.GridDataName;
                                               
                        DispGridData = GetData.GetItemSearchList(textBox.GridDataName);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                                               
                        WinCntrl.FilterDTableData(textBox, SearchDataGrid, DispGridData, GetFilterStr(textBox));
                    }
                    else 
                    {
                        DispGridData.Clear();
                    }
                }
            }

            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion

        #region "Refresh All Objects in the Screen ReFreshScreen "
        /// <summary>
        /// Called when the window loads, on Clear and after a save attempt, so it is the one place
        /// that returns the screen to a new, empty record.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList Childs = new GetChildControlsList();
                // Every child returned for MainGrid gets WindowControlFlow's defaults, so clearing
                // a new control needs no code here.
                foreach (object item in Childs.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(item);
                }

                // Shows the next code for a new ledger and returns the caption to "Save", so the
                // next save inserts a record.
                txtCode.Text = GetData.GetMast_NewId("Ledger");
                cmdSave.Content = "Save";                
                txtName.Focus();
            }

            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion

        #region "Data Grid KeyPress Handler - KeyPressHandlerDataGrid"

        // Function is commonly used by the to pick up a Box Id(Transaction Id) and loading the data to the Screen 
        // when the user presses Enter in the GRID VIEW.

        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                // The source box is the lookup box that last took the grid, while the grid still
                // holds its list. GridContentName is cleared after a load, so a later key press finds no box.
                HTextBox textBox = DisplayGrid.GridContentName == LookupSource?.GridDataName ? LookupSource : null;
                // The Enter handler returns the picked id, and 0 means nothing was picked. A
                // record loads only for a box flagged IsPrimaryData; other lookups load nothing
                // here.
                if ((e.Key == Key.Enter))
                {
                    int intTxnBoxId = 0;
                    e.Handled = true;
                    intTxnBoxId = WinCntrl.DataGridEnterKeyFlowHandler(textBox, DisplayGrid);

                    if (intTxnBoxId != 0 && textBox.IsPrimaryData)
                    {
                        // GridContentName names the list to load from, for example "Ledger" for
                        // the Name box.
                        LoadScreenData(Convert.ToInt32(intTxnBoxId), DisplayGrid.GridContentName);

                        cmdSave.Content = "Update";
                        // Clearing the name breaks the match with LookupSource, so further keys in
                        // this grid find no box until a lookup box takes focus again.
                        DisplayGrid.GridContentName = string.Empty;

                        textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }

                else if ((e.Key == Key.Back))
                {
                    // Backspace marks the grid with IsEnterKeyPressed and sends focus back to the
                    // lookup box that filled it.
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    textBox.Focus();
                }
            }

            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion


        #region "Search Data Grid KeyPress Handler - KeyPressHandlerSearchDataGrid"

        // Function is commonly used by the to pick up a Box Id(Transaction Id) and loading the data to the Screen 
        // when the user presses Enter in the GRID VIEW.

        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                // The search grid always sends focus back to txtSearch, whichever search box
                // filled it.
                HTextBox textBox = txtSearch;
                if ((e.Key == Key.Enter))
                {
                    e.Handled = true;

                    // The row under the current cell is used; with no current cell the cast gives
                    // null and Enter does nothing.
                    DataRowView item = SearchDataGrid.CurrentCell.Item as DataRowView;
                    if (item != null)
                    {
                        int intTxnBoxId = 0;
                        AddData.Focus();

                        // The id is read from the row's ledgerId column and always loaded as a
                        // "Ledger" record, whatever list the search grid shows. The caption is set
                        // before the load, so it reads "Update" even if the load finds no rows.
                        intTxnBoxId = Convert.ToInt32(item.Row["ledgerId"].ToString());

                        cmdSave.Content = "Update";

                        LoadScreenData(Convert.ToInt32(intTxnBoxId),"Ledger");

                        SearchDataGrid.GridContentName = string.Empty;

                        AddData.Focus();
                    }
                }

                else if ((e.Key == Key.Back))
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    textBox.Focus();
                }
            }

            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion

        #region "LoadScreenData"
        /// <summary>
        /// Copies a fetched ledger row into the controls and Tags that the save handler later reads
        /// back. Each row overwrites the last, so with several rows the last one wins; with none
        /// the screen is left as it was. An exception part-way leaves some controls filled.
        /// </summary>
        private void LoadScreenData(int Id, string GridContent)
        {
            try
            {
                MastDataViewEdit.Clear();

                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent,Id, 1, 24, 1);

                foreach (DataRow item in MastDataViewEdit.Rows)
                {
                    txtCode.Tag = Convert.ToInt32(item["ledgerId"].ToString());
                    txtCode.Text = item["LedgerCode"].ToString().Trim();
                    txtName.Text = item["LedgerName"].ToString().Trim();
                    txtParentName.Tag = Convert.ToInt32(item["AccountHeadId"].ToString());
                    txtParentName.Text = item["AccountHeadName"].ToString().Trim();
                    // LstName is filled from the stored value but recomputed from the name on
                    // save.
                    LstName = item["ListName"].ToString().Trim();
                    cmbDebitOrCredit.Text = item["DebitOrCredit"].ToString().Trim();
                    txtOpnBal.Text = item["OpeningBalance"].ToString().Trim();
                    chkShowInTransactionVouchers.IsChecked = Convert.ToBoolean(item["ShowInTransactionVouchers"].ToString());
                    chkIsSurcharge.IsChecked = Convert.ToBoolean(item["IsSurcharge"].ToString());
                    txtParentLedger.Tag = Convert.ToInt32(item["SurchargeParentLedger"].ToString());
                    txtParentLedger.Text = item["SurchargeParentLedgerName"].ToString().Trim();
                    txtSurchargePercent.Text = item["SurchargePercent"].ToString().Trim();
                    chkIsActive.IsChecked = Convert.ToBoolean(item["IsActive"].ToString());
                    optShowInCreditNoteVch.IsChecked = Convert.ToBoolean(item["ShowInCreditNoteVch"].ToString());
                    optShowInDebitNoteVch.IsChecked = Convert.ToBoolean(item["ShowInDebitNoteVch"].ToString());
                    optShowInPurchaseVch.IsChecked = Convert.ToBoolean(item["ShowInPurchaseVch"].ToString());
                    optShowInSalesVch.IsChecked = Convert.ToBoolean(item["ShowInSalesVch"].ToString());
                    // When TransationFlg is false the delete box is disabled, so the save handler
                    // ignores it even if it is checked.
                    chkDelete.IsEnabled = Convert.ToBoolean(item["TransationFlg"].ToString());

                }
            }

            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion

        #region "ButoonClear_Click - Clears the Screen"
        /// <summary>
        /// Clearing is the same as the reset done after saving.
        /// </summary>
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }
        #endregion

        #region "Form Loaded - Event HorizonErpWindowTmpl_Loaded "
        /// <summary>
        /// The first reset on load gives the screen its first new code and the "Save" caption.
        /// </summary>
        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }
        #endregion

        #region "Get Filter String"

        /// <summary>
        /// Builds a filter in DataColumn expression syntax: the list name contains the converted
        /// text, or the code starts with the raw text. For "ab" it gives ListName like '%' +
        /// Listname("ab") + '%' Or Code Like 'ab%'.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            return "ListName like '%" + EscapeFilterValue(Util.Listname(Input.Text)) + "%' Or Code Like '" + EscapeFilterValue(Input.Text) + "%'";
        }

        /// <summary>
        /// Escapes text for a LIKE filter: *, %, [ and ] are wrapped in brackets so they match
        /// literally, and a single quote is doubled. "50%" becomes "50[%]", "it's" becomes "it''s",
        /// and null becomes an empty string.
        /// </summary>
        private string EscapeFilterValue(string Value)
        {
            StringBuilder Escaped = new StringBuilder();
            foreach (char Ch in Value ?? "")
            {
                if (Ch == '*' || Ch == '%' || Ch == '[' || Ch == ']')
                {
                    Escaped.Append('[').Append(Ch).Append(']');
                }
                else if (Ch == '\'')
                {
                    Escaped.Append("''");
                }
                else
                {
                    Escaped.Append(Ch);
                }
            }
            return Escaped.ToString();
        }
        #endregion
    }
}
