/*
 * Maintains user accounts. A form holds a code, a name, a password pair and admin and active
 * flags, filled either with a fresh id or from a user picked in a lookup grid. cmdSave_Click sends
 * the form as a SAVE, UPDATE or DELETE request. Two lookup flows share the DispGridData table:
 * text boxes flagged BoundToDataGrid fill DisplayGrid from GetInv_Name_Id_List when focused, and
 * the search box fills SearchDataGrid from GetItemSearchList with a LIKE filter built by
 * GetFilterStr. Enter in either grid yields an id that LoadScreenData loads into the form,
 * switching the save button to "Update"; ReFreshScreen returns it to "Save" with a new id.
 */
using MahApps.Metro.Controls;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmUser.xaml
    /// </summary>
    public partial class frmUser : HWindow
    {
        /// <summary>
        /// Rows behind whichever lookup grid is in use; shared by both grids and replaced each time
        /// a bound text box gains focus.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Result of the last GetMastDataForViewEdit call, read row by row in LoadScreenData.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();
        WindowControlFlow WinCntrl = new WindowControlFlow();
        HUtil Util = new HUtil();
        private FetchData GetData = new FetchData();
        private SaveData Save = new SaveData();
        /// <summary>
        /// Reused across saves; cmdSave_Click overwrites every field it sends before calling
        /// SaveUser.
        /// </summary>
        DataStructs.UserInfo SaveUser = new DataStructs.UserInfo();
        private String LstName = "";
        /// <summary>
        /// Access level handed in by the caller and checked by Util.ValidateRights before any save,
        /// update or delete.
        /// </summary>
        String UserAccessLevel = "";
        public frmUser(String UserAccessLevel)
        {
            // Only stores the access level; the form is reset by the Loaded handler, not here.
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
        }

        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            string c = "";
            // The caption decides the mode: "Save" means a new record, and any other caption (the
            // "Update" set after a load) means an update.
            c = cmdSave.Content.ToString();
            try
            {
                // A blank or whitespace-only name does nothing: no save and no message.
                if (txtName.Text.Trim() != "")
                {
                    LstName = Util.Listname(txtName.Text.ToString());


                    // txtCode.Tag holds the numeric id of a loaded user; Convert.ToInt32 turns a
                    // null Tag into 0.
                    SaveUser.Id = Convert.ToInt32(txtCode.Tag);
                    SaveUser.UserName = txtName.Text.Trim();
                    // The stored password is trimmed, while the match test below compares the
                    // untrimmed contents of both boxes.
                    SaveUser.PassWord = txtPassword.Password.Trim();
                    SaveUser.IsAdministrator = WinCntrl.ChkBoxVal(chkIsAdmin);
                    SaveUser.IsActive = WinCntrl.ChkBoxVal(chkIsActive);
                    if (c == "Save")
                        SaveUser.SaveMode = "SAVE";
                    else SaveUser.SaveMode = "UPDATE";
                    // A ticked chkDelete overrides both Save and Update.
                    if (chkDelete.IsChecked == true) SaveUser.SaveMode = "DELETE";
                    // Deletions are checked against the "Delete" right, and anything else against
                    // the caption text ("Save" or "Update").
                    if (Util.ValidateRights(UserAccessLevel, SaveUser.SaveMode == "DELETE" ? "Delete" : c.ToString()))
                    {
                        // Only a matching retype reaches SaveUser; on a mismatch a message is
                        // shown and the screen is still reset below.
                        if (txtPassword.Password == txtRetypePassword.Password)
                            Save.SaveUser(SaveUser);
                        else
                            MessageBox.Show("Password Mismatch");
                    }
                    else
                        MessageBox.Show("Insufficient Rights");
                    // Runs after every attempt with a non-blank name, whether it was saved,
                    // refused or mismatched, so the form returns to Save mode with a new id.
                    ReFreshScreen();
                }
            }
            catch (Exception ex)
            {
                // Messages beginning with "##" are shown to the user as they are; any other
                // exception goes to the error log.
                if (ex.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(ex.Message.ToString());
                }
                else
                {
                    
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }

        /// <summary>
        /// Routes keys from the form's text boxes. WindowControlFlow handles Enter, Backspace and
        /// Down for focus movement and for navigation in DisplayGrid. Any other key re-filters the
        /// grid on the box's text when the box is bound to it. Unlike the search box, no extra
        /// filter expression is passed.
        /// </summary>
        private void KeyPressHandler(object sender, System.Windows.Input.KeyEventArgs e)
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
                    {
                        HTextBox Input = (HTextBox)sender;
                        if (Input.BoundToDataGrid)
                        {
                            WinCntrl.FilterDTableData(Input, DisplayGrid, DispGridData, "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
               Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// When a bound text box gets focus, DispGridData is reloaded from GetInv_Name_Id_List by
        /// the box's GridDataName, DisplayGrid is rebound and formatted, and the current text is
        /// applied as a filter. An unbound box only empties the shared table.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;
                    HTextBox CurrentlyFocussedTextBox = (HTextBox)sender;
                    CurrentlyFocussedTextBox.IsEmpty = false;
                    // Selecting all lets the first keystroke replace the old text.
                    CurrentlyFocussedTextBox.SelectAll();
                    if (CurrentlyFocussedTextBox.BoundToDataGrid)
                    {
                        // Clearing the old table also empties any grid still bound to it before
                        // the new list arrives.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = CurrentlyFocussedTextBox.GridDataName;
                        // The table is replaced rather than refilled, so the grid must be pointed
                        // at the new DefaultView on the next line.
                        DispGridData = (GetData.GetInv_Name_Id_List(CurrentlyFocussedTextBox.GridDataName));
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(CurrentlyFocussedTextBox, DisplayGrid, DispGridData, "");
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

        /// <summary>
        /// Same key routing as KeyPressHandler, but over SearchDataGrid. Backspace and typing also
        /// pass the LIKE expression from GetFilterStr, so the search-option filter stays applied
        /// while the text changes.
        /// </summary>
        private void SearChTexBoxKeyPressHandler(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {

                if (e.Key == Key.Enter)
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
                    {
                        HTextBox Input = (HTextBox)sender;
                        if (Input.BoundToDataGrid)
                        {
                            WinCntrl.FilterDTableData(Input, SearchDataGrid, DispGridData, GetFilterStr(Input));
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// The search box's counterpart to GotFocusHandler: it loads GetItemSearchList instead,
        /// formats the grid with SearchTxtBoxFormatDisplayGrid and filters with GetFilterStr.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox CurrentlyFocussedTextBox = (HTextBox)sender;
                    CurrentlyFocussedTextBox.IsEmpty = false;
                    CurrentlyFocussedTextBox.SelectAll();
                    if (CurrentlyFocussedTextBox.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = CurrentlyFocussedTextBox.GridDataName;
                        DispGridData = (GetData.GetItemSearchList(CurrentlyFocussedTextBox.GridDataName));
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData(CurrentlyFocussedTextBox, SearchDataGrid, DispGridData, GetFilterStr(CurrentlyFocussedTextBox));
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
        /// <summary>
        /// Shows only the first column, 200 wide, and hides columns 1 to 3. The search list must
        /// have at least four columns, or the index error goes to the log.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[2].Visibility = System.Windows.Visibility.Hidden;
                SearchDataGrid.Columns[3].Visibility = System.Windows.Visibility.Hidden;

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Lets ApplyDefaults reset each child control found under MainGrid. It then takes the next
        /// user id from GetMast_NewId, restores the Save caption and puts the cursor in the name
        /// box.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList GetChilds = new GetChildControlsList();

                foreach (object C in GetChilds.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(C);
                }
                txtCode.Text = GetData.GetMast_NewId("User");
                // Restoring "Save" makes the next click insert instead of update.
                cmdSave.Content = "Save";
                txtName.Focus();
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Enter in DisplayGrid asks DataGridEnterKeyFlowHandler for the chosen row's id. A
        /// non-zero id loads that user, switches to Update mode, clears the grid's content name and
        /// moves focus past the source box. Backspace flags the grid and returns focus to the box
        /// that fed it.
        /// </summary>
        private void KeyPressHandlerDataGrid(Object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // The source box is looked up in AddDataGrid by the grid's current content name.
                HTextBox TrgtTextBox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Enter)
                {
                    int Id = 0;
                    // Marking Enter handled stops the DataGrid from also moving its selection down
                    // a row.
                    e.Handled = true;
                    Id = WinCntrl.DataGridEnterKeyFlowHandler(TrgtTextBox, DisplayGrid);
                    if (Id != 0)
                    {
                        LoadScreenData(Convert.ToInt32(Id), DisplayGrid.GridContentName);
                        cmdSave.Content = "Update";
                        DisplayGrid.GridContentName = string.Empty;
                        TrgtTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    TrgtTextBox.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Search-grid version: the content name is forced to "User" before the id lookup, the row
        /// is loaded as a user record, and focus then goes to AddData instead of the next box.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(Object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                HTextBox TrgtTextBox = txtSearch;
                if (e.Key == Key.Enter)
                {
                    int Id = 0;
                    e.Handled = true;
                    SearchDataGrid.GridContentName = "User";
                    Id = WinCntrl.DataGridEnterKeyFlowHandler(TrgtTextBox, SearchDataGrid);
                    if (Id != 0)
                    {
                        LoadScreenData(Convert.ToInt32(Id), "User");
                        cmdSave.Content = "Update";
                        SearchDataGrid.GridContentName = string.Empty;
                        AddData.Focus();
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    TrgtTextBox.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Fetches the record by content name and id, then copies each row's fields into the form.
        /// With several rows the last one wins; with none the form is left as it was.
        /// </summary>
        private void LoadScreenData(int Id, String GridContent)
        {

            try
            {
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1, 24, 1);


                foreach (DataRow R in MastDataViewEdit.Rows)
                {
                    // The id goes into Tag as an int so cmdSave_Click targets this record, and
                    // into Text for display.
                    txtCode.Tag = Convert.ToInt32(R["Id"].ToString());
                    txtCode.Text = R["Id"].ToString().Trim();
                    txtName.Text = R["UserName"].ToString().Trim();
                    LstName = R["UserName"].ToString().Trim();
                    // Both password boxes get the stored value, so the retype check passes unless
                    // one of them is edited.
                    txtPassword.Password = R["PassWord"].ToString().Trim();
                    txtRetypePassword.Password = R["PassWord"].ToString().Trim();
                    // Convert.ToBoolean on a string accepts only "True" or "False" (any case);
                    // other text throws and is logged, and the rest of that row is not loaded.
                    chkIsAdmin.IsChecked = Convert.ToBoolean(R["IsAdministrator"].ToString());
                    chkIsActive.IsChecked = Convert.ToBoolean(R["IsActive"].ToString());

                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        /// <summary>
        /// Resetting on load opens the form on a new record with a fresh id.
        /// </summary>
        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }
        /// <summary>
        /// Builds a row-filter expression only when optCustomerWise is checked; otherwise it
        /// returns an empty string. For typed text "ab" the result is ListName like '%' +
        /// Listname("ab") + '%' Or Code Like 'ab%', which matches the list name anywhere but the
        /// code only as a prefix.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            string Filter = "";
            if (optCustomerWise.IsChecked == true)
            {
                Filter = "ListName like '%" + EscapeFilterValue(Util.Listname(Input.Text)) + "%' Or Code Like '" + EscapeFilterValue(Input.Text) + "%'";
            }
            return Filter;
        }

        /// <summary>
        /// Makes user text literal inside a DataColumn LIKE expression. The wildcards * and % and
        /// the bracket characters are each wrapped in brackets, and a single quote is doubled so it
        /// stays inside the quoted value. Example: 5%'x becomes 5[%]''x. Null or empty input is
        /// returned unchanged.
        /// </summary>
        private static string EscapeFilterValue(string Value)
        {
            if (string.IsNullOrEmpty(Value)) return Value;
            StringBuilder Escaped = new StringBuilder();
            foreach (char Ch in Value)
            {
                if (Ch == '*' || Ch == '%' || Ch == '[' || Ch == ']')
                    Escaped.Append('[').Append(Ch).Append(']');
                else if (Ch == '\'')
                    Escaped.Append("''");
                else
                    Escaped.Append(Ch);
            }
            return Escaped.ToString();
        }
    }
}
