/*
 * Maintains customer categories as a master record with a code, a name and a parent category, in a
 * WPF window. Text boxes bound to a data grid load a lookup list when they get focus and filter it
 * as keys are typed. Enter in either grid returns the picked row's Id, which LoadScreenData uses
 * to fill the fields and switch the save button to "Update". cmdSave_Click builds an
 * EntityWithParentStruct from the fields, chooses SAVE, UPDATE or DELETE, checks rights and hands
 * it to SaveData, then ReFreshScreen resets the controls and fetches a fresh code. DispGridData is
 * shared by the display grid and the search grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmCustomerCategory.xaml
    /// </summary>
    public partial class frmCustomerCategory : HWindow
    {
        #region "Decalaration"
        /// <summary>
        /// Rows of whichever lookup grid was last loaded. The focus handlers replace this table,
        /// and the key handlers filter it.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Rows of the record picked for editing, refilled by each LoadScreenData call.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();
        /// <summary>
        /// Filled from the text boxes on each save click before being passed to
        /// SaveObjectsWithParent.
        /// </summary>
        DataStructs.EntityWithParentStruct SaveCustGrp;
        WindowControlFlow WinCntrl = new WindowControlFlow();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();
        /// <summary>
        /// Set from Util.Listname of the typed name when saving, or from the ListName column when a
        /// record is loaded.
        /// </summary>
        String LstName = "";
        /// <summary>
        /// The level that ValidateRights checks on every save, update or delete.
        /// </summary>
        string UserAccessLevel = "";
        /// <summary>
        /// The master this screen keeps: its list name (the search list adds "P") and its table.
        /// fmCustomerGroup keeps the customer groups with the same screen.
        /// </summary>
        protected string MastName = "CustCat";
        protected string MastTableName = "CUSTOMERCAT";
        #endregion
        
        #region "Constructor and events"
        /// <summary>
        /// Only stores the access level. The fields get their first values later, from the Loaded
        /// handler through ReFreshScreen.
        /// </summary>
        public frmCustomerCategory(string UserAccessLevel)
        {
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
        }

        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            string Content = "";
            // The caption is read before the try block, so a later change to the caption does not
            // affect this click.
            Content = cmdSave.Content.ToString();
            try
            {
                // A blank or whitespace-only name skips the save and leaves the screen as it is,
                // without a refresh.
                if (txtName.Text.Trim() != "")
                {
                    LstName = Util.Listname(txtName.Text.ToString());// Generating Listname

                    // The Id comes from the Tag that LoadScreenData sets. Convert.ToInt32 turns a
                    // null Tag into 0.
                    SaveCustGrp.Id = Convert.ToInt32(txtCode.Tag);
                    SaveCustGrp.Code = txtCode.Text.Trim();
                    SaveCustGrp.Name = txtName.Text.Trim();
                    // The parent Id is read from the parent box's Tag in the same way, with null
                    // giving 0.
                    SaveCustGrp.ParentId = Convert.ToInt32(txtParentCategory.Tag);
                    SaveCustGrp.ParentName = txtParentCategory.Text.Trim();
                    SaveCustGrp.ListName = LstName.Trim();

                    // Tells the saver which master table the struct belongs to.
                    SaveCustGrp.TableName = MastTableName;

                    // The mode comes from the button caption, which ReFreshScreen sets to "Save"
                    // and picking a row from the search grid sets to "Update".
                    if (Content == "Save")
                    {
                        SaveCustGrp.SaveMode = "SAVE";
                    }
                    else
                    {
                        SaveCustGrp.SaveMode = "UPDATE";
                    }

                    // A ticked Delete box overrides both Save and Update, so delete always wins
                    // when the box is ticked and enabled.
                    if (chkDelete.IsChecked == true && chkDelete.IsEnabled)
                    {
                        SaveCustGrp.SaveMode = "DELETE";
                        Content = "Delete";
                    }
                    // Rights are checked against the button caption, or against "Delete" when the
                    // Delete box is ticked. The screen is refreshed whether
                    // or not the save ran.
                    if (Util.ValidateRights(UserAccessLevel, Content.ToString())) { Save.SaveObjectsWithParent(SaveCustGrp); } else { MessageBox.Show("Insufficient Rights"); }
                    ReFreshScreen();
                }
            }
            catch (Exception ex)
            {
                // Messages that start with "##" are shown to the user as they are. Any other error
                // goes to ErrLogger, tagged with the class and method name.
                if (ex.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(ex.Message.ToString());
                }
                else
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Enter, Backspace and Down are passed to WinCntrl together with DisplayGrid. Any other
        /// key on a grid-bound box refilters DispGridData by the box text, with no extra filter
        /// string.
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
                    HTextBox textbox = (HTextBox)sender;
                    if (textbox.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(textbox, DisplayGrid, DispGridData, "");
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }

        }

        /// <summary>
        /// Each focus reloads the whole list named by the box's GridDataName. The grid is bound to
        /// its DefaultView, formatted, and then filtered by whatever text the box already holds.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                //Load Corresponding Master Data In To Grid
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;
                    HTextBox TxtBox = (HTextBox)sender;
                    TxtBox.IsEmpty = false;
                    TxtBox.SelectAll();
                    if (TxtBox.BoundToDataGrid)
                    {
                        // Clearing the old table before it is replaced also empties any grid still
                        // bound to it, such as the search grid.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = TxtBox.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(TxtBox.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(TxtBox, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        // A box not bound to a grid leaves no stale lookup rows behind.
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Same key flow as KeyPressHandler, but against SearchDataGrid. Typing filters with
        /// GetFilterStr, so a row matches on its list name or on the start of its code.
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
                    HTextBox textbox = (HTextBox)sender;
                    if (textbox.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(textbox, SearchDataGrid, DispGridData, GetFilterStr(textbox));
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }

        }

        /// <summary>
        /// Loads the item search list by the box's GridDataName into SearchDataGrid, hides its
        /// extra columns, then applies the code or list-name filter.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                //Load Corresponding Master Data In To Grid
                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox TxtBox = (HTextBox)sender;
                    TxtBox.IsEmpty = false;
                    TxtBox.SelectAll();
                    if (TxtBox.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = TxtBox.GridDataName;
                        DispGridData = GetData.GetItemSearchList(TxtBox.GridDataName);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData(TxtBox, SearchDataGrid, DispGridData, GetFilterStr(TxtBox));
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Expects the search list to have at least four columns. Only the first stays visible, at
        /// 200 wide.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                DataGrid tmp = SearchDataGrid;
                tmp.Columns[0].Width = 200;
                tmp.Columns[1].Visibility = Visibility.Collapsed;
                tmp.Columns[2].Visibility = Visibility.Collapsed;
                tmp.Columns[3].Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }

        }
        #endregion

        #region "Form Level Functions"

        /// <summary>
        /// Resets the screen to new-record mode. Defaults are applied to the child controls that
        /// GetChildren returns for MainGrid, a new code is shown, the caption goes back to "Save"
        /// and the name box gets focus.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList ListofControls = new GetChildControlsList();
                IList Controls = ListofControls.GetChildren(MainGrid, 5);
                foreach (object obj in Controls)
                {
                    WinCntrl.ApplyDefaults(obj);
                }
                
                // The next code for this master is fetched by MastName, so a screen using another
                // MastName gets its own numbering.
                txtCode.Text = GetData.GetMast_NewId(MastName);

                cmdSave.Content = "Save";
                txtName.Focus();
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// The source text box is looked up in AddDataGrid by the grid's current content name. This
        /// works only while that name is still set, and it is cleared after a successful load.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox Source = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    int Id = 0;
                    e.Handled = true;
                    Id = WinCntrl.DataGridEnterKeyFlowHandler(Source, DisplayGrid);
                    // An Id of 0, or a source box not flagged IsPrimaryData, loads nothing and
                    // keeps the current mode.
                    if (Id != 0 && Source.IsPrimaryData)
                    {
                        LoadScreenData(Convert.ToInt32(Id), DisplayGrid.GridContentName);
                        cmdSave.Content = "Update";
                        // Clearing the content name after the load means a later Enter or
                        // Backspace in this grid does not resolve against the loaded master.
                        DisplayGrid.GridContentName = string.Empty;
                        Source.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back)
                {
                    // Backspace in the grid returns focus to the text box that opened it, without
                    // changing the fields.
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    Source.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Handles Enter and Backspace in the search grid, which always belongs to txtSearch.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox Source = txtSearch;
                if (e.Key == Key.Return)
                {
                    int Id = 0;
                    e.Handled = true;
                    // The search grid must carry MastName + "P" as its content name before the Enter
                    // handler runs, because the handler resolves the picked row through it.
                    SearchDataGrid.GridContentName = MastName + "P";
                    Id = WinCntrl.DataGridEnterKeyFlowHandler(Source,SearchDataGrid);

                    if (Id != 0)
                    {
                        // For example, with MastName "CustCat" the record is loaded through
                        // "CustCatP". The button then turns to "Update" and focus moves to AddData
                        // for editing.
                        LoadScreenData(Convert.ToInt32(Id), MastName + "P");
                        cmdSave.Content = "Update";
                        SearchDataGrid.GridContentName = string.Empty;
                        AddData.Focus();
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    Source.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Fetches the record for the given grid content and Id, then copies its columns into the
        /// fields. With several rows the last one wins, and with none the fields stay unchanged.
        /// </summary>
        private void LoadScreenData(int Id, string GridContent)
        {
            try
            {
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1, 24, 1);

                foreach (DataRow Dr in MastDataViewEdit.Rows)
                {
                    // This Tag is what cmdSave_Click reads back as the Id to update or delete.
                    txtCode.Tag = Convert.ToInt32(Dr["Id"].ToString());
                    txtCode.Text = Dr["Code"].ToString().Trim();
                    txtName.Text = Dr["Name"].ToString().Trim();
                    txtParentCategory.Tag = Convert.ToInt32(Dr["Pid"].ToString());
                    txtParentCategory.Text = Dr["ParentName"].ToString().Trim();
                    LstName = Dr["ListName"].ToString().Trim();
                    // cmdSave_Click honours a ticked Delete box only while it is enabled, so this
                    // flag decides whether the loaded record can be deleted.
                    chkDelete.IsEnabled = Convert.ToBoolean(Dr["TransationFlg"].ToString());
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Discards any edits and goes back to new-record mode with a fresh code.
        /// </summary>
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        /// <summary>
        /// The first refresh runs here, so the code, caption and focus are set before the user
        /// types.
        /// </summary>
        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        /// <summary>
        /// Builds a filter in DataTable expression syntax, with single quotes doubled. For example,
        /// text "ab" gives "ListName like '%&lt;Listname of ab&gt;%' Or Code Like 'ab%'", and "O'K"
        /// gives Code Like 'O''K%'.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            return "ListName like '%" + Util.Listname(Input.Text).Replace("'", "''") + "%' Or Code Like '" + Input.Text.Replace("'", "''") + "%'";
        }
        #endregion
    }
}
