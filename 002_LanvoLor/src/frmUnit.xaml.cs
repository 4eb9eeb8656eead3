using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmUnit.xaml
    /// </summary>
    public partial class frmUnit
    {
        #region Local Variables

        public frmUnit(string UserAccessLevel)
        {
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
        }

        DataStructs.Unit SaveUnit = new DataStructs.Unit();
        private DataTable DispGridData = new DataTable();
        private DataTable MastDataViewEdit = new DataTable();
        private WindowControlFlow WinCntrl = new WindowControlFlow();
        private HUtil Util = new HUtil();
        private FetchData GetData = new FetchData();
        private SaveData Save = new SaveData();
        private string LstName = "";
        private string UserAccessLevel = "";

        #endregion Local Variables

        #region Event Handler

        /// <summary>
        /// Handles Click Event on Save Button , Saved edited data back to database
        /// Save button supports save for both addnew & edit existing
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            string ButtonLableStr = "";

            ButtonLableStr = cmdSave.Content.ToString();
            // Start Exception block
            try
            {

                // Validate Mandatory fields
                if (txtName.Text.Trim() != "")
                {
                  

                    #region Gather Data From Form

                    LstName = Util.Listname(txtName.Text.ToString());
                    // Convert.ToInt32 turns a null Tag into 0, so a record that was never loaded
                    // is saved with Id 0.
                    SaveUnit.Id = Convert.ToInt32(txtCode.Tag);
                    SaveUnit.Code = txtCode.Text.Trim();
                    SaveUnit.Name = txtName.Text.Trim();
                    SaveUnit.ListName = LstName.Trim();
                    SaveUnit.AllowDecimal = WinCntrl.ChkBoxVal(chkAllowDecimal);

                    // The button caption picks the mode: ReFreshScreen sets "Save" for a new
                    // record, and LoadScreenData paths set "Update" for an existing one.
                    if (ButtonLableStr == "Save")
                    { SaveUnit.SaveMode  = "SAVE"; }
                    else { SaveUnit.SaveMode  = "UPDATE"; }

                    // A ticked Delete box overrides both modes, unless LoadScreenData disabled it.
                    if (chkDelete.IsChecked == true && chkDelete.IsEnabled)
                    { SaveUnit.SaveMode  = "DELETE"; ButtonLableStr = "Delete"; }

                    #endregion Gather Data From Form

                    // Validate user access rights
                    if (Util.ValidateRights(UserAccessLevel, ButtonLableStr.ToString()) == true)
                    { Save.SaveUnit(SaveUnit); }
                    else { MessageBox.Show("Insufficient Rights"); }
                    // Refresh Form
                    ReFreshScreen();
                }
            }
            // Copy the information to the exception variable
            catch (Exception ex)
            {
                // Messages starting with "##" are shown to the user as they are. All other errors
                // are only logged.
                if (ex.Message.ToString().Substring(0, 2) == "##")
                { MessageBox.Show(ex.Message.ToString()); }
                else
                { Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true); }
            }
            finally
            {
                // Nothing
            }
        }

        #region HTextBox Keyboard Handling

        /// <summary>
        /// Handles KeyDown eventon the Textboxes , Function  Keys , Lookup enter key etc
        /// </summary>
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            // Start Exception block
            try
            {
                if (e.Key == Key.Return)
                { WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid); }
                else if (e.Key == Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData, "");
                }
                else if (e.Key == Key.Down)
                { WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData); }
                else if (sender is HTextBox)
                {
                    HTextBox TempTextBox = (HTextBox)sender;
                    if (TempTextBox.BoundToDataGrid == true)
                    { WinCntrl.FilterDTableData(TempTextBox, DisplayGrid, DispGridData, ""); }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            finally
            {
                // Nothing
            }
        }

        /// <summary>
        /// Handles Got Focus event of the Textboxes.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            // Start Exception block
            try
            {
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;
                    HTextBox TempTextBox = (HTextBox)sender;
                    TempTextBox.IsEmpty = false;
                    TempTextBox.SelectAll();
                    if (TempTextBox.BoundToDataGrid == true)
                    {
                        // Each focus fetches a fresh lookup list for the box's GridDataName and
                        // replaces DispGridData. Filtering and arrow handling then work on that
                        // table.
                        DispGridData.Clear();
                        // GridContentName records which text box owns the grid.
                        // KeyPressHandlerDataGrid uses it to find that box again.
                        DisplayGrid.GridContentName = TempTextBox.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(TempTextBox.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(TempTextBox, DisplayGrid, DispGridData, "");
                    }
                    else
                    { DispGridData.Clear(); }
                }
            }
            // Copy the information to the exception variable
            catch (Exception ex)
            {
                // Show Error Message
                // Show Debug Message
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            finally
            {
                // Nothing
            }
        }

        /// <summary>
        /// Handles KeyDown eventon the Textboxes , Function  Keys , Lookup enter key etc
        /// </summary>
        private void SearChTexBoxKeyPressHandler(object sender, KeyEventArgs e)
        {
            // Start Exception block
            try
            {
                if (e.Key == Key.Return)
                { WinCntrl.ControlEnterKeyFlowHandler(sender, SearchDataGrid); }
                else if (e.Key == Key.Back)
                { WinCntrl.ControlBackKeyFlowHandler(sender, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender)); }

                else if (e.Key == Key.Down)
                { WinCntrl.ControlDownArrowFlowHandler(sender, SearchDataGrid, DispGridData); }
                else if (sender is HTextBox)
                {
                    HTextBox TempTextBox = (HTextBox)sender;
                    if (TempTextBox.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(TempTextBox, SearchDataGrid, DispGridData, GetFilterStr(TempTextBox));
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            finally
            {
                // Nothing
            }
        }

        /// <summary>
        /// Handles Got Focus event of the Textboxes.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            // Start Exception block
            try
            {
                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox TempTextBox = (HTextBox)sender;
                    TempTextBox.IsEmpty = false;
                    TempTextBox.SelectAll();
                    if (TempTextBox.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = TempTextBox.GridDataName;
                        DispGridData = GetData.GetItemSearchList(TempTextBox.GridDataName);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData(TempTextBox, SearchDataGrid, DispGridData, GetFilterStr(TempTextBox));
                    }
                    else
                    { DispGridData.Clear(); }
                }
            }
            // Copy the information to the exception variable
            catch (Exception ex)
            {
                // Show Error Message
                // Show Debug Message
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            finally
            {
                // Nothing
            }
        }

        /// <summary>
        /// Format display grid when it is displayed , asper module
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                // This assumes the search list has at least four columns. Only the first is shown,
                // at 200 wide.
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[2].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[3].Visibility = Visibility.Collapsed;
            }
            // Copy the information to the exception variable
            catch (Exception ex)
            {
                // Show Error Message
                // Show Debug Message
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            finally
            {
                // Nothing
            }
        }

        #endregion HTextBox Keyboard Handling

        #region Procedure

        /// <summary>
        /// Load textboxes,datagrids, etc with default values,
        /// </summary>
        public void ReFreshScreen()
        {
            // Start Exception block
            try
            {
                GetChildControlsList C = new GetChildControlsList();

                // Defaults are applied to every control under MainGrid before the new code and
                // caption are set, so those two values are not overwritten.
                foreach (Object Child in C.GetChildren(MainGrid, ControlTypeFlags.AllControls))
                { WinCntrl.ApplyDefaults(Child); }

                // Load New Code
                txtCode.Text = GetData.GetMast_NewId("IUnit");
                // Change button text to Save
                cmdSave.Content = "Save";
                txtName.Focus();
            }
            // Copy the information to the exception variable
            catch (Exception ex)
            {
                // Show Error Message
                // Show Debug Message
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            finally
            {
                // Nothing
            }
        }

        #endregion Procedure

        #region DataGrid Keyboard Handling

        #region Display/Add DataGrid

        /// <summary>
        /// Handles KeyDown event on the Datagrid , Enterkey used for select value, Bakspace & other alphabets to filter
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            // Start Exception block
            try
            {
                // The source box is found by the grid content name stored when the box took focus.
                HTextBox ParentTextBox = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);

                if (e.Key == Key.Return)
                {
                    int RetVal = 0;
                    e.Handled = true;
                    // The flow handler returns 0 when nothing was chosen, and the screen is then
                    // left as it is.
                    RetVal = WinCntrl.DataGridEnterKeyFlowHandler(ParentTextBox, DisplayGrid);

                    if (RetVal != 0)
                    {
                        LoadScreenData(Convert.ToInt32(RetVal), DisplayGrid.GridContentName);
                        cmdSave.Content = "Update";
                        // Clearing the content name detaches the grid from the text box once a
                        // value has been taken.
                        DisplayGrid.GridContentName = string.Empty;
                        ParentTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    // Backspace sends focus back to the owning text box. IsEnterKeyPressed is set
                    // before focus moves so that the grid's state is updated first.
                    DisplayGrid.IsEnterKeyPressed = true;
                    ParentTextBox.Focus();
                }
            }
            // Copy the information to the exception variable
            catch (Exception ex)
            {
                // Show Error Message
                // Show Debug Message
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            finally
            {
                // Nothing
            }
        }

        #endregion Display/Add DataGrid

        #region Search Datagrid

        /// <summary>
        /// Handles KeyDown event on the Datagrid , Enterkey used for select value, Bakspace & other alphabets to filter
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            // Start Exception block
            try
            {
                HTextBox ParentTextBox = txtSearch;

                if (e.Key == Key.Return)
                {
                    int RetVal = 0;
                    e.Handled = true;
                    // The search grid always looks up units, so its content name is forced before
                    // the Enter handler reads it.
                    SearchDataGrid.GridContentName = "IUnit";
                    RetVal = WinCntrl.DataGridEnterKeyFlowHandler(ParentTextBox, SearchDataGrid);
                    if (RetVal != 0)
                    {
                        LoadScreenData(Convert.ToInt32(RetVal), "IUnit");
                        cmdSave.Content = "Update";
                        SearchDataGrid.GridContentName = string.Empty;
                        // After a pick the form switches back to the Add / Edit tab with the
                        // record loaded in update mode.
                        AddData.Focus();
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    ParentTextBox.Focus();
                }
            }
            // Copy the information to the exception variable
            catch (Exception ex)
            {
                // Show Error Message
                // Show Debug Message
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            finally
            {
                // Nothing
            }
        }

        #endregion Search Datagrid

        /// <summary>
        /// Load Screen with all datan for the selected code
        /// Used in selecting data from datagrid
        /// </summary>
        private void LoadScreenData(int Id, string GridContent)
        {
            // Start Exception block
            try
            {
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1, 24, 1);

                // Every returned row is written to the same controls, so if several come back the
                // last one wins.
                foreach (DataRow MastDataRow in MastDataViewEdit.Rows)
                {
                    // Load the details
                    txtCode.Tag = Convert.ToInt32(MastDataRow["Id"].ToString());
                    txtCode.Text = MastDataRow["Code"].ToString().Trim();
                    txtName.Text = MastDataRow["Name"].ToString().Trim();
                    LstName = MastDataRow["ListName"].ToString().Trim();
                    chkAllowDecimal.IsChecked =Convert.ToBoolean(MastDataRow["AllowDecimal"].ToString());
                    // TransationFlg controls both deleting and renaming. When it is false, the
                    // Delete box and the name field are disabled.
                    chkDelete.IsEnabled = Convert.ToBoolean(MastDataRow["TransationFlg"].ToString());
                    txtName.IsEnabled = Convert.ToBoolean(MastDataRow["TransationFlg"].ToString());
                }
            }
            // Copy the information to the exception variable
            catch (Exception ex)
            {
                // Show Error Message
                // Show Debug Message
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            finally
            {
                // Nothing
            }
        }

        /// <summary>
        /// Handles click on Clear button, Clears the form to default values
        /// </summary>
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        #endregion DataGrid Keyboard Handling

        #region Misc Function
        /// <summary>
        /// pass the input text , method returns the filter string to filter the gridview
        /// Input transactional masters also have code field to be searched
        /// Others have only Name , ListName fields to be searched
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            // Single quotes are doubled for the DataView filter syntax. For example, 5'x becomes
            // 5''x.
            string ListNameText = (Util.Listname(Input.Text) ?? "").Replace("'", "''");
            string CodeText = (Input.Text ?? "").Replace("'", "''");
            // ListName matches anywhere in the text, while Code matches only as a prefix. For
            // example, "12" matches code 123 but not code 512.
            return "ListName like '%" + ListNameText + "%' Or Code Like '" + CodeText + "%'";
        }

        #endregion
        #endregion Event Handler
    }
}
