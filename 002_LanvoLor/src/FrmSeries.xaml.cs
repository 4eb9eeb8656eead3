/*
 * Runs a WPF screen for adding, updating and deleting document number series, with search grids
 * for picking an existing series to edit. Focus on a grid-bound text box loads a lookup list into
 * the one shared DispGridData table and shows it in DisplayGrid or SearchDataGrid. Typed keys
 * filter that list, and Enter in a grid loads the chosen id into the fields through
 * LoadScreenData. Loading a record switches the save button caption to "Update". cmdSave_Click
 * turns that caption, plus the delete check box, into the save mode, and ReFreshScreen resets the
 * fields and caption to "Save" afterwards.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.IO;
using System.Windows.Xps;
using System.Reflection;
using System.Windows.Markup;




namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmSeries.xaml
    /// </summary>
    public partial class frmSeries
    {
        /// <summary>
        /// One SaveSeries instance is reused for every save; cmdSave_Click overwrites all its
        /// fields before each call, so no value carries over between saves.
        /// </summary>
        private DataStructs.SaveSeries SaveSeries = new DataStructs.SaveSeries();
        /// <summary>
        /// Lookup rows for whichever grid-bound box last had focus; both DisplayGrid and
        /// SearchDataGrid read this same table, so focusing a box replaces the other grid's data.
        /// </summary>
        private System.Data.DataTable DispGridData = new System.Data.DataTable();
        /// <summary>
        /// Rows for the record being viewed or edited, refilled by LoadScreenData on each pick.
        /// </summary>
        private System.Data.DataTable MastDataViewEdit = new System.Data.DataTable();

        #region NameSpaceInitializations

        private WindowControlFlow WinCntrl = new WindowControlFlow();
        private HUtil Util = new HUtil();
        private FetchData GetData = new FetchData();
        private SaveData Save = new SaveData();

        #endregion

        #region Variables

        private string LstName = "";
        /// <summary>
        /// Access level given by the caller, passed to Util.ValidateRights on every save, update or
        /// delete.
        /// </summary>
        private string UserAccessLevel = "";


        #endregion

        public frmSeries(string UserAccessLevel)
        {
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
        }

        #region AddScreen
        
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            string SaveMode = "";

            // The caption is "Save" for a new record and "Update" once LoadScreenData has filled
            // the fields, so it stands for the insert or edit state.
            SaveMode = cmdSave.Content.ToString();
            try
            {
                // With a blank series nothing is saved and the screen is not reset.
                if (txtSeries.Text.Trim() != "")
                {
                    SaveSeries.Series = txtSeries.Text.Trim();
                    // Convert.ToInt32 on a null Tag gives 0, so an unpicked transaction saves with
                    // code 0; a pick in LoadScreenData sets the Tag to an int.
                    SaveSeries.TrnCode = Convert.ToInt32(txtTransactionName.Tag);
                    SaveSeries.IsActive = WinCntrl.ChkBoxVal(chkIsActive);
                    SaveSeries.IsManual = WinCntrl.ChkBoxVal(chkIsManual);
                    SaveSeries.FormType = cmbFormType.Text.Trim();
                    // An empty or non-numeric starting number makes Convert.ToInt32 throw, and the
                    // catch below handles it.
                    SaveSeries.StartingNo = Convert.ToInt32(txtStartingNumber.Text);
                    SaveSeries.BillTemplateFile = txtTemplatePath.Text.ToString();
                    SaveSeries.Declaration = "";

                    if (SaveMode == "Save")
                    {
                        SaveSeries.SaveMode = "SAVE";
                    }
                    else
                    {
                        SaveSeries.SaveMode = "UPDATE";
                    }

                    // The delete box wins over the caption, e.g. caption "Update" with delete
                    // checked gives DELETE, and the rights check below then receives "Delete".
                    if (chkDelete.IsChecked == true)
                    {
                        SaveSeries.SaveMode = "DELETE";
                    }

                    // The rights check is given the button caption ("Save" or "Update"), or
                    // "Delete" when the DELETE mode is set above.
                    if (Util.ValidateRights(UserAccessLevel, SaveSeries.SaveMode == "DELETE" ? "Delete" : SaveMode.ToString()))
                    {
                        Save.SaveSeries(SaveSeries);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Insufficient Rights");
                    }
                    // The screen is reset after both a save and a refused right.
                    ReFreshScreen();
                }
            }

            catch (System.Exception Ex)
            {
                // Messages starting with "##" are shown to the user as they stand; every other
                // error goes to the logger with the class and method name.
                if (Ex.Message.ToString().Substring(0, 2) == "##")
                {
                    System.Windows.MessageBox.Show(Ex.Message.ToString());
                }
                else
                {
                    Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
                }
            }
        }

        /// <summary>
        /// Keys for the main entry boxes: Return, Back and Down are handed to WinCntrl with
        /// DisplayGrid, and any other key re-filters the shared list for a grid-bound box with an
        /// empty extra filter.
        /// </summary>
        private void KeyPressHandler(System.Object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == System.Windows.Input.Key.Return)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                }
                else if (e.Key == System.Windows.Input.Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData, "");
                }
                else if (e.Key == System.Windows.Input.Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else
                {
                    if (sender is HTextBox)
                    {
                        HTextBox TxtBxSrc = (HTextBox)sender;
                        if (TxtBxSrc.BoundToDataGrid)
                        {
                            WinCntrl.FilterDTableData(TxtBxSrc, DisplayGrid, DispGridData, "");
                        }
                    }
                }
            }
            catch (System.Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Readies a box on focus. GridRowCount is reset, and for a grid-bound box the list named
        /// by its GridDataName is fetched into DispGridData and bound to DisplayGrid. That name is
        /// also stored in GridContentName, which KeyPressHandlerDataGrid uses to find this box
        /// again.
        /// </summary>
        private void GotFocusHandler(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;
                    HTextBox TxtBxSrc = (HTextBox)sender;
                    TxtBxSrc.IsEmpty = false;
                    TxtBxSrc.SelectAll();
                    if (TxtBxSrc.BoundToDataGrid)
                    {
                        // The old table is cleared before a new one is fetched in its place;
                        // non-bound boxes leave the shared table empty.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = TxtBxSrc.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(TxtBxSrc.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(TxtBxSrc, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (System.Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Same key routing as KeyPressHandler, but against SearchDataGrid and with GetFilterStr
        /// narrowing the search list by the typed text.
        /// </summary>
        private void SearChTexBoxKeyPressHandler(System.Object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == System.Windows.Input.Key.Return)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, SearchDataGrid);
                }
                else if (e.Key == System.Windows.Input.Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                }
                else if (e.Key == System.Windows.Input.Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, SearchDataGrid, DispGridData);
                }
                else
                {
                    if (sender is HTextBox)
                    {
                        HTextBox TxtBxSrc = (HTextBox)sender;
                        if (TxtBxSrc.BoundToDataGrid)
                        {
                            WinCntrl.FilterDTableData(TxtBxSrc, SearchDataGrid, DispGridData, GetFilterStr(TxtBxSrc));
                        }
                    }
                }
            }
            catch (System.Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Focus setup for the search box: fills DispGridData from GetItemSearchList instead of
        /// GetInv_Name_Id_List and applies its own column layout before filtering.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox txtBoxSrc = (HTextBox)sender;
                    txtBoxSrc.IsEmpty = false;
                    txtBoxSrc.SelectAll();
                    if (txtBoxSrc.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = txtBoxSrc.GridDataName;
                        DispGridData = GetData.GetItemSearchList(txtBoxSrc.GridDataName);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData(txtBoxSrc, SearchDataGrid, DispGridData, GetFilterStr(txtBoxSrc));
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (System.Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Assumes the search list has at least four columns; only the first stays visible at width
        /// 200, and fewer columns throw into the logger.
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
            catch (System.Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        #endregion

        /// <summary>
        /// Resets every control found under MainGrid (searched with a depth argument of 5) to its
        /// default. It then re-enables the series box that LoadScreenData locks and puts the
        /// caption back to "Save", so the next save inserts.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList MyGetChild = new GetChildControlsList();
                foreach (object TxtBox in MyGetChild.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(TxtBox);
                }
                
                txtSeries.IsEnabled = true;
                cmdSave.Content = "Save";
                txtSeries.Focus();
            }

            catch (System.Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        private void KeyPressHandlerDataGrid(System.Object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // The source box is looked up in AddDataGrid by the list name GotFocusHandler
                // stored in DisplayGrid.GridContentName.
                HTextBox TxtBxSrc = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == System.Windows.Input.Key.Return)
                {
                    int ReturnVal = 0;
                    // Marking the key handled keeps the grid from acting on Enter itself.
                    e.Handled = true;
                    ReturnVal = WinCntrl.DataGridEnterKeyFlowHandler(TxtBxSrc, DisplayGrid);

                    // A return value of 0 means no row was taken. Only a non-zero id picked in the
                    // screen's own (IsPrimaryData) box loads the record.
                    if (ReturnVal != 0 && TxtBxSrc.IsPrimaryData)
                    {
                        LoadScreenData(Convert.ToInt32(ReturnVal), DisplayGrid.GridContentName);
                        cmdSave.Content = "Update";
                        // Clearing the name after a load ends the pick until a box sets it again
                        // on focus.
                        DisplayGrid.GridContentName = string.Empty;
                        TxtBxSrc.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    // Backspace in the grid sets IsEnterKeyPressed and sends focus back to the box
                    // that fed the grid.
                    DisplayGrid.IsEnterKeyPressed = true;
                    TxtBxSrc.Focus();
                }
            }
            catch (System.Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Enter and Back handling for the search grid, whose source is always txtSearch.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(System.Object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                HTextBox TxtBxSrc = txtSearch;
                if (e.Key == System.Windows.Input.Key.Return)
                {
                    int ReturnVal = 0;
                    e.Handled = true;
                    // The content name is forced to "Series" here because the search box never
                    // sets it, and the same name is used for the load.
                    SearchDataGrid.GridContentName = "Series";
                    ReturnVal = WinCntrl.DataGridEnterKeyFlowHandler(TxtBxSrc, SearchDataGrid);

                    if (ReturnVal != 0)
                    {
                        LoadScreenData(Convert.ToInt32(ReturnVal), "Series");
                        cmdSave.Content = "Update";
                        SearchDataGrid.GridContentName = string.Empty;
                        // After a search pick, focus goes to AddData instead of the next control.
                        AddData.Focus();
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    TxtBxSrc.Focus();
                }
            }
            catch (System.Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Fills the entry fields from GetMastDataForViewEdit for the given list name and id. Each
        /// row overwrites the fields, so with several rows the last one wins, and with none the
        /// fields keep their values.
        /// </summary>
        private void LoadScreenData(int Id,string GridContent )
        {
            try
            {
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1, 24 , 1);

                foreach (DataRow dr in MastDataViewEdit.Rows)
                {
                    txtSeries.Text = dr["Series"].ToString().Trim();
                    txtTransactionName.Tag = Convert.ToInt32(dr["TrnCode"].ToString().Trim());
                    txtTransactionName.Text = dr["TrnName"].ToString().Trim();
                    cmbFormType.Text = dr["FormType"].ToString().Trim();
                    txtStartingNumber.Text = dr["StartingNo"].ToString().Trim();
                    // Convert.ToBoolean needs "True" or "False" text here; any other value throws
                    // and is logged, leaving the fields filled so far.
                    chkIsManual.IsChecked = Convert.ToBoolean(dr["IsManual"].ToString());
                    chkIsActive.IsChecked = Convert.ToBoolean(dr["IsActive"].ToString());
                    txtTemplatePath.Text = dr["BillTemplateFile"].ToString().Trim();
                    // The series box is locked once a record is loaded, so an update keeps the
                    // same series.
                    txtSeries.IsEnabled = false;
                 }
            }
            catch (System.Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            txtSeries.Focus();
        }

        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            txtSeries.Focus();
        }

        /// <summary>
        /// Builds a row filter in DataTable syntax: ListName contains Util.Listname of the text, or
        /// Code starts with the raw text. Single quotes in the code part are doubled, e.g. ab'c
        /// gives Code Like 'ab''c%'.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            return "ListName like '%" + Util.Listname(Input.Text) + "%' Or Code Like '" + Input.Text.Replace("'", "''") + "%'";
        }

        private void cmdBrowse_Click(object sender, RoutedEventArgs e)
        {
            string path = string.Empty;
            System.Data.DataTable dt = new System.Data.DataTable();
            // Only .xaml template files are offered; an empty result from the dialog leaves the
            // current path in place.
            path = Util.OpenDialog(".xaml", "Template File (*.xaml)|*.xaml");
            if (path != string.Empty)
            {
                txtTemplatePath.Text = path;
            }
        }
    }
}
