/*
 * Maintains Area master records (code and name) through a WPF form whose save button caption
 * decides between inserting and updating, with a delete check box that can turn either into a
 * delete. Text boxes bound to a lookup grid refill the shared DispGridData table on focus and
 * re-filter it as keys are typed. The search box does the same against SearchDataGrid with an
 * extra name-or-code filter. Pressing Enter on a grid row loads that record through LoadScreenData
 * and switches the caption to "Update". ReFreshScreen resets every control, fetches the next code
 * and restores the "Save" caption; it runs on load, on Clear and after each save attempt.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MahApps.Metro.Controls;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmArea.xaml
    /// </summary>
    public partial class frmArea : HWindow
    {
        /// <summary>
        /// One instance is reused for every save, so each field is overwritten in cmdSave_Click
        /// before being passed to SaveSimpleObjects.
        /// </summary>
        DataStructs.SimpleEntityStruct SaveArea = new DataStructs.SimpleEntityStruct();
        /// <summary>
        /// Shared by both DisplayGrid and SearchDataGrid; whichever bound text box last gained
        /// focus replaces it with its own list.
        /// </summary>
        DataTable DispGridData = new DataTable();
        DataTable MastDataViewEdit = new DataTable();
        WindowControlFlow WinCntrl = new WindowControlFlow();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();
        /// <summary>
        /// Holds the list form of the name, set from a loaded record or recomputed from txtName on
        /// save.
        /// </summary>
        string LstName = "";
        /// <summary>
        /// Passed to Util.ValidateRights on every save, together with the action name.
        /// </summary>
        string UserAccessLevel = "";
        public frmArea(string UserAccessLevel)
        {
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
        }

        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            string ControlName = "";
            // The caption is "Save" after ReFreshScreen and "Update" after a grid row is loaded,
            // so it tells a new record from an edited one.
            ControlName = cmdSave.Content.ToString();
            try
            {
                // A blank or whitespace-only name does nothing at all: no save, no message and no
                // screen refresh.
                if ((txtName.Text.Trim() != ""))
                {
                    LstName = Util.Listname(txtName.Text.ToString());
                    // Tag carries the record Id written by LoadScreenData; when Tag is null,
                    // Convert.ToInt32 yields 0.
                    SaveArea.Id = Convert.ToInt32(txtCode.Tag);
                    SaveArea.Code = txtCode.Text.Trim();
                    SaveArea.Name = txtName.Text.Trim();
                    SaveArea.ListName = LstName.Trim();
                    SaveArea.TableName = "AREA";
                    // Any caption other than exactly "Save" is treated as an update.
                    if (ControlName == "Save")
                    { SaveArea.SaveMode = "SAVE"; }
                    else {SaveArea.SaveMode = "UPDATE"; }
                    // The delete check box, unless LoadScreenData disabled it, overrides the mode
                    // chosen from the caption, whether that was SAVE or UPDATE.
                    if(chkDelete.IsChecked == true && chkDelete.IsEnabled)
                    {SaveArea.SaveMode = "DELETE";}

                    // Rights are checked against the caption text ("Save" or "Update"), or against
                    // "Delete" when the delete box is ticked.
                    if (Util.ValidateRights(UserAccessLevel, (chkDelete.IsChecked == true) ? "Delete" : ControlName.ToString()))
                    {
                        // Runs only when the rights check passes; if it throws, ReFreshScreen is
                        // skipped and the catch block handles the message.
                        Save.SaveSimpleObjects(SaveArea);
                    }
                    else {
                        MessageBox.Show("Insufficient Rights");
                    }
                    // Reached whether or not the rights check passed, so the form is reset either
                    // way.
                    ReFreshScreen();
                }
            }
            catch (Exception ex)
            {
                // Messages that begin with "##" are shown to the user as they are; every other
                // exception is logged with the class and method name instead.
                if (ex.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(ex.Message.ToString());
                }
                else { Util.ErrLogger(ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true); }
            }
        }

        #region Generic_Textbox_EventCalls
        /// <summary>
        /// Enter, Backspace and Down are handed to WinCntrl for focus movement between the text box
        /// and DisplayGrid. Any other key on a grid-bound HTextBox re-filters DispGridData by the
        /// current text, with no extra filter string.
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
                        WinCntrl.FilterDTableData(textbox, DisplayGrid, DispGridData,"");
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true);
            }

        }
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            ///=============
            /// When Control gets focus and is also a databound control
            /// All other data should be removed with each new focus
            /// Display only data with filtered content based on premise
            /// Format data based ob bounded column
            /// Finally select all in the bounded text box
            ///=============
            try
            {
                if (sender is HTextBox)
                {
                    // Resets the grid's row counter before new data is loaded, so counts from an
                    // earlier text box do not carry over.
                    DisplayGrid.GridRowCount = 0;
                    HTextBox textbox = (HTextBox)sender;
                    textbox.IsEmpty = false;
                    textbox.SelectAll();
                    if (textbox.BoundToDataGrid)
                    {
                        // Clearing the old table before replacing it also empties any grid whose
                        // ItemsSource is still that table's view, such as SearchDataGrid.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = textbox.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(textbox.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        // Filters right away, so the grid already matches any text left in the box
                        // when it regains focus.
                        WinCntrl.FilterDTableData(textbox, DisplayGrid, DispGridData, "");
                    }
                    else { DispGridData.Clear(); }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true);
            }

        }
        #endregion Generic_Textbox_EventCalls

        #region Search_TextBox_EventCalls
        /// <summary>
        /// Mirrors KeyPressHandler for the search box, but targets SearchDataGrid and adds the
        /// name-or-code filter from GetFilterStr to Backspace handling and to filtering.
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
                Util.ErrLogger(ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true);
            }

        }
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            ///=============
            /// When Control gets focus and is also a databound control
            /// All other data should be removed with each new focus
            /// Display only data with filtered content based on premise
            /// Format data based ob bounded column
            /// Finally select all in the bounded text box
            ///=============
            try
            {
                if (sender is HTextBox)
                {

                    SearchDataGrid.GridRowCount = 0;
                    HTextBox textbox = (HTextBox)sender;
                    textbox.IsEmpty = false;
                    textbox.SelectAll();
                    if (textbox.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = textbox.GridDataName;
                        // The search list comes from a different fetch than the lookup list in
                        // GotFocusHandler, and it is formatted by SearchTxtBoxFormatDisplayGrid
                        // rather than by WinCntrl.FormatDisplayGrid.
                        DispGridData = GetData.GetItemSearchList(textbox.GridDataName);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData(textbox, SearchDataGrid, DispGridData, GetFilterStr(textbox));
                    }
                    else { DispGridData.Clear(); }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true);
            }
        }
        /// <summary>
        /// Expects at least four columns: the first is widened to 200, and the next three are
        /// hidden from view while staying in the table. With fewer columns the index throws and the
        /// error is logged.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[2].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[3].Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true);
            }
        }
        #endregion Search_TextBox_EventCalls

        /// <summary>
        /// Called from the Loaded event, from the Clear button and after each save attempt, so
        /// these three paths leave the form in the same state.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList GetChildcontrols = new GetChildControlsList();
                ///===================
                /// Get the parent grid that has all the page controls
                /// Parse the grid into the the getchild entity to return a list of all child controls and fields.
                /// Loop throgh each control in the list and set the screen to defauilt states which next level wise is also controlled by control itself ie. in the entityu code textbox
                /// Finally set focus to desired control.
                ///===================
                foreach (var Control in GetChildcontrols.GetChildren(MainGrid, 5))
                {
                    // Each control's own defaults decide how it is reset; this loop only visits
                    // the children found under MainGrid.
                    WinCntrl.ApplyDefaults(Control);
                }
                // A new code is fetched on every refresh, so the form always shows the code an
                // insert would use.
                txtCode.Text = GetData.GetMast_NewId("Area");
                // Restoring the caption is what makes the next cmdSave_Click choose SAVE mode.
                cmdSave.Content = "Save";
                txtName.Focus();
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true);
            }
        }

        #region DataGrid_EventHandlers
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                // The source text box is looked up through the grid's current content name, so
                // that name must still be set when this handler runs.
                HTextBox SourceTextBox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    Int32 Id = 0;
                    // Marking the key handled stops the DataGrid's own Enter and Backspace
                    // behaviour, such as moving to the next row.
                    e.Handled = true;
                    Id = WinCntrl.DataGridEnterKeyFlowHandler(SourceTextBox, DisplayGrid);
                    // An Id of 0 means no row was chosen, and the form is left unchanged.
                    if (Id != 0)
                    {
                        #region On_Enter_Of_Selected_DataGridRow
                        // Must run before GridContentName is cleared on the next lines, because
                        // the content name is passed as the entity to load.
                        LoadScreenData(Convert.ToInt32(Id),DisplayGrid.GridContentName);
                        cmdSave.Content = "Update";
                        DisplayGrid.GridContentName = string.Empty;
                        SourceTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        #endregion On_Enter_Of_Selected_DataGridRow
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    // Backspace hands focus back to the source text box instead of editing the
                    // grid.
                    DisplayGrid.IsEnterKeyPressed = true;
                    SourceTextBox.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true);
            }
        }

        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox SourceTextBox = txtSearch;
                if (e.Key == Key.Return)
                {
                    Int32 Id = 0;
                    e.Handled = true;
                    // The content name is set to "Area" before the Enter handler runs, because
                    // this grid is filled from the search list rather than from a focused lookup
                    // box.
                    SearchDataGrid.GridContentName = "Area";
                    Id = WinCntrl.DataGridEnterKeyFlowHandler(SourceTextBox, SearchDataGrid);
                    if (Id != 0)
                    {
                        #region On_Enter_Of_Selected_DataGridRow
                        LoadScreenData(Convert.ToInt32(Id), "Area");
                        cmdSave.Content = "Update";
                        SearchDataGrid.GridContentName = string.Empty;
                        // Focus moves to AddData rather than to the next control after the search
                        // box.
                        AddData.Focus();
                        #endregion On_Enter_Of_Selected_DataGridRow
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    SourceTextBox.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true);
            }
        }

        /// <summary>
        /// Copies the fetched record into the form and stores its Id in txtCode.Tag for the next
        /// save. If several rows come back, the last one wins; if none do, the form keeps its
        /// current values.
        /// </summary>
        private void LoadScreenData(int Id, string GridContent)
        {
            try
            {
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1, 24, 1);
                foreach (DataRow Row in MastDataViewEdit.Rows)
                {
                    txtCode.Tag = Convert.ToInt32(Row["Id"].ToString());
                    txtCode.Text = Row["Code"].ToString().Trim();
                    txtName.Text = Row["Name"].ToString().Trim();
                    LstName = Row["ListName"].ToString().Trim();
                    // The delete box is enabled only when the row's flag string converts to true,
                    // and cmdSave_Click ignores a ticked box that is disabled.
                    chkDelete.IsEnabled = Convert.ToBoolean(Row["TransationFlg"].ToString());
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true);
            }
        }
        #endregion DataGrid_EventHandlers

        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        /// <summary>
        /// Builds a row filter in which the list-name form of the text may appear anywhere in
        /// ListName, and Code must start with the raw text. Single quotes are doubled so the text
        /// stays inside its quoted literal; for example, typing O'K gives Code Like 'O''K%'.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            string ListText = (Util.Listname(Input.Text) ?? "").Replace("'", "''");
            string CodeText = (Input.Text ?? "").Replace("'", "''");
            return "ListName like '%" + ListText + "%' Or Code Like '" + CodeText + "%'";
        }
    }
}
