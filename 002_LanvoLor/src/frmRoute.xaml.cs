/*
 * Maintains route master records in a WPF window: a code, a name and a derived list name are
 * entered, looked up through two grids, and saved, updated or deleted. Focus handlers fill the
 * shared DispGridData table and bind it to DisplayGrid or SearchDataGrid, and key handlers filter
 * it as the user types. Enter on a grid row loads that record through LoadScreenData, which stores
 * its Id in txtCode.Tag and switches the Save button caption to "Update". cmdSave_Click reads that
 * caption, the Tag and the Delete box to fill SaveRoute, checks rights and saves, and
 * ReFreshScreen then resets the form for a new entry.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DataStructs;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmRoute.xaml
    /// </summary>
    public partial class frmRoute : HWindow
    {
        /// <summary>
        /// One instance is reused for every save; each field is overwritten in cmdSave_Click before
        /// the object is passed on.
        /// </summary>
        SimpleEntityStruct SaveRoute = new SimpleEntityStruct();
        /// <summary>
        /// Shared by both lookup grids and replaced whenever a bound text box gains focus, so it
        /// only ever holds the list for the box last focused.
        /// </summary>
        DataTable DispGridData = new DataTable();
        DataTable MastDataViewEdit = new DataTable();
        WindowControlFlow WinCntrl = new WindowControlFlow();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();
        /// <summary>
        /// Set from the typed name on save and from the loaded row in LoadScreenData.
        /// </summary>
        string LstName = "";
        string UserAccessLevel = "";
        public frmRoute(string UserAccessLevel)
        {
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
        }

        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            string SaveMode = "";
            // The caption doubles as the mode: ReFreshScreen sets it to "Save" and loading a
            // record sets it to "Update".
            SaveMode = this.cmdSave.Content.ToString();
            try
            {
                // With a blank name the click does nothing at all: no message is shown and the
                // screen is not refreshed.
                if (this.txtName.Text.Trim() != "")
                {
                    LstName = Util.Listname(this.txtName.Text.ToString());
                    // Tag holds the Id placed there by LoadScreenData; Convert.ToInt32 turns a
                    // null Tag into 0.
                    SaveRoute.Id = Convert.ToInt32(this.txtCode.Tag);
                    SaveRoute.Code = this.txtCode.Text.Trim();
                    SaveRoute.Name = this.txtName.Text.Trim();
                    SaveRoute.ListName = LstName.Trim();
                    SaveRoute.TableName = "ROUTE";
                    // Any caption other than exactly "Save" is treated as an update.
                    if (SaveMode == "Save")
                    {
                        SaveRoute.SaveMode = "SAVE";
                    }
                    else
                    {
                        SaveRoute.SaveMode = "UPDATE";
                    }
                    // A ticked Delete box overrides both modes, and SaveMode is changed as well so
                    // the rights check below tests delete rights.
                    if (this.chkDelete.IsChecked == true)
                    {
                        SaveRoute.SaveMode = "DELETE";
                        SaveMode = "Delete";
                    }
                    
                    // Rights are checked against the button caption ("Save" or "Update"), or
                    // against "Delete" when the Delete box is ticked.
                    if (Util.ValidateRights(UserAccessLevel, SaveMode.ToString()))
                    { Save.SaveSimpleObjects(SaveRoute); }
                    else
                    { MessageBox.Show("Insufficient Rights"); }
                    // The form is reset whether or not the save ran, so a refused save also clears
                    // what was typed.
                    ReFreshScreen();
                }
            }
            catch (Exception Ex)
            {
                // Messages beginning with "##" are shown to the user; any other exception is only
                // logged.
                if (Ex.Message.ToString().Substring(0, 2) == "##")
                { MessageBox.Show(Ex.Message.ToString()); }
                else
                { Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true); }
            }
        }

        private void KeyPressHandler(Object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                }
                else if (e.Key == Key.Back)
                {
                    // The main lookup passes an empty filter, unlike the search box, which passes
                    // GetFilterStr.
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData,"");
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else
                {
                    if (sender is HTextBox)
                    {
                        HTextBox Tb = (HTextBox)sender;
                        if (Tb.BoundToDataGrid == true)
                        {
                           // Any other key re-filters the shared table from the box's current
                           // text.
                           WinCntrl.FilterDTableData(Tb, DisplayGrid, DispGridData, "");
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void GotFocusHandler(Object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    // The row count is reset before the table is replaced so the grid does not
                    // keep a count from the previous list.
                    this.DisplayGrid.GridRowCount = 0;
                    HTextBox TB = (HTextBox)sender;
                    TB.IsEmpty = false;
                    TB.SelectAll();
                    if (TB.BoundToDataGrid == true)
                    {
                        // Clearing first empties whatever the grid still shows from the previous
                        // box before the new list replaces the table.
                        DispGridData.Clear();
                        // GridContentName records which list is on show; KeyPressHandlerDataGrid
                        // uses it to find the source box and the record type to load.
                        this.DisplayGrid.GridContentName = TB.GridDataName;
                        DispGridData =GetData.GetInv_Name_Id_List(TB.GridDataName, 0, 0, 0, 0);
                        this.DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        // Filtering straight after binding makes text already in the box narrow
                        // the fresh list at once.
                        WinCntrl.FilterDTableData(TB, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        // A box that is not bound to the grid empties the shared table, so the
                        // grid shows no rows.
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

        }


        private void SearChTexBoxKeyPressHandler(Object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, SearchDataGrid);
                }
                else if (e.Key == Key.Back)
                {
                    // The sender is cast without a type check; any other control throws here and
                    // the error is logged.
                    WinCntrl.ControlBackKeyFlowHandler(sender, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, SearchDataGrid, DispGridData);
                }
                else
                {
                    if (sender is HTextBox)
                    {
                        HTextBox Tb = (HTextBox)sender;
                        if (Tb.BoundToDataGrid == true)
                        {
                            // The search box matches on list name anywhere or on code prefix, as
                            // built by GetFilterStr.
                            WinCntrl.FilterDTableData(Tb, SearchDataGrid, DispGridData,GetFilterStr(Tb));
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void SearchTxtBoxGotFocusHandler(Object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    this.SearchDataGrid.GridRowCount = 0;
                    HTextBox TB = (HTextBox)sender;
                    TB.IsEmpty = false;
                    TB.SelectAll();
                    if (TB.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        this.SearchDataGrid.GridContentName = TB.GridDataName;
                        // Unlike the main lookup, the search list comes from GetItemSearchList and
                        // is formatted by SearchTxtBoxFormatDisplayGrid instead of the shared
                        // formatter.
                        DispGridData = GetData.GetItemSearchList(TB.GridDataName);
                        this.SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData(TB, SearchDataGrid, DispGridData,GetFilterStr(TB));
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

        }

        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                // Assumes the search list has at least four columns; only the first stays visible.
                // With fewer, the index throws and the error is logged.
                this.SearchDataGrid.Columns[0].Width = 200;
                this.SearchDataGrid.Columns[1].Visibility = Visibility.Collapsed;
                this.SearchDataGrid.Columns[2].Visibility = Visibility.Collapsed;
                this.SearchDataGrid.Columns[3].Visibility = Visibility.Collapsed;
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList GetChild = new GetChildControlsList();
                // Every child control found under MainGrid is put back to its default value.
                foreach (object Control in GetChild.GetChildren(MainGrid, 5))
                { WinCntrl.ApplyDefaults(Control); }
                // A fresh code for a new route is fetched each time the form is reset.
                this.txtCode.Text = GetData.GetMast_NewId("Route");
                this.cmdSave.Content = "Save";
                this.txtName.Focus();
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }


        private void KeyPressHandlerDataGrid(Object sender, KeyEventArgs e)
        {
            try
            {
                // The text box that opened the lookup is found in AddDataGrid by the grid's
                // content name, so GridContentName must still be set when this runs.
                HTextBox sTB = WinCntrl.GetSourceTextbox(this.AddDataGrid, this.DisplayGrid.GridContentName);
                if (e.Key == Key.Enter)
                {
                    Int32 Id = 0;
                    e.Handled = true;
                    Id = WinCntrl.DataGridEnterKeyFlowHandler(sTB, DisplayGrid);
                    // An Id of 0 means no record was picked, and the form is left unchanged.
                    if (Id != 0)
                    {
                        LoadScreenData(Convert.ToInt32(Id), DisplayGrid.GridContentName);
                        this.cmdSave.Content = "Update";
                        // Clearing the content name ends this lookup; the next bound box to gain
                        // focus sets it again.
                        DisplayGrid.GridContentName = string.Empty;
                        sTB.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    // Backspace on the grid sets this flag and sends focus back to the source text
                    // box.
                    this.DisplayGrid.IsEnterKeyPressed = true;
                    sTB.Focus();
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void KeyPressHandlerSearchDataGrid(Object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox sTB = this.txtSearch;
                if (e.Key == Key.Enter)
                {
                    Int32 Id = 0;
                    e.Handled = true;
                    // The search grid's content name is forced to "Route" here because the focus
                    // handler set it from the search box's GridDataName.
                    SearchDataGrid.GridContentName = "Route";
                    Id = WinCntrl.DataGridEnterKeyFlowHandler(sTB, SearchDataGrid);
                    if (Id != 0)
                    {
                        LoadScreenData(Convert.ToInt32(Id), "Route");
                        this.cmdSave.Content = "Update";
                        SearchDataGrid.GridContentName = string.Empty;
                        AddData.Focus();
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    this.SearchDataGrid.IsEnterKeyPressed = true;
                    sTB.Focus();
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void LoadScreenData(Int32 Id, string GridContent)
        {
            try
            {
                MastDataViewEdit.Clear();
                // Any previous result is discarded and the table is replaced with the rows for
                // this Id.
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1, 24, 1);
                // If several rows come back the last one wins; with none, the fields keep their
                // old values.
                foreach (DataRow Row in MastDataViewEdit.Rows)
                {
                    // Storing the Id in Tag is what lets a later save update or delete this record
                    // rather than add a new one.
                    this.txtCode.Tag = Convert.ToInt32(Row["Id"].ToString());
                    this.txtCode.Text = Row["Code"].ToString().Trim();
                    this.txtName.Text = Row["Name"].ToString().Trim();
                    LstName = Row["ListName"].ToString().Trim();
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        private string GetFilterStr(HTextBox Input)
        {
            // Single quotes are doubled so typed text cannot break the quoted filter; for example
            // O'Neil becomes O''Neil.
            string InputText = (Input.Text ?? "").Replace("'", "''");
            // For input AB the result is "ListName like '%X%' Or Code Like 'AB%'", where X is
            // Util.Listname of AB with its quotes doubled; a null list name counts as empty.
            return "ListName like '%" + (Util.Listname(Input.Text) ?? "").Replace("'", "''") + "%' Or Code Like '" + InputText + "%'";
        }
    }
}
