/*
 * Creates, updates and deletes a price list master record. cmdSave_Click copies the form fields
 * into the shared SavePriceList structure. It picks SAVE, UPDATE or DELETE from the button caption
 * and the delete box, checks the user's rights, passes the record to SaveData and then refreshes
 * the screen. A lookup grid (DisplayGrid) and a search grid (SearchDataGrid) both lead to
 * LoadScreenData, which fills the fields from a fetched row and turns the caption to Update. The
 * two grids share DispGridData: each bound text box reloads it when it gets focus and filters it
 * as keys are typed. ReFreshScreen resets the controls, fetches the next code and sets the caption
 * back to Save.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using System.Data;
using System.Reflection;

namespace LanvoLor
{
    public partial class frmPriceList : HWindow
    {
        /// <summary>
        /// Row source shared by the lookup grid and the search grid; it is replaced each time a
        /// bound text box gets focus, so it only holds the list for the box that last had focus.
        /// </summary>
        private DataTable DispGridData = new DataTable();   //Within Page Function Call
        /// <summary>
        /// Holds the rows that GetMastDataForViewEdit returns for the record being loaded.
        /// </summary>
        private DataTable MastDataViewEdit = new DataTable();   //Within Page Function Call
        private WindowControlFlow WinCntrl = new WindowControlFlow();
        private HUtil Util = new HUtil();
        private FetchData GetData = new FetchData();
        private SaveData Save = new SaveData();
        /// <summary>
        /// One structure reused for every save; each field and SaveMode is written again before
        /// each SavePriceListMaster call, so nothing from an earlier save is sent.
        /// </summary>
        private DataStructs.PriceListMaster SavePriceList = new DataStructs.PriceListMaster();
        /// <summary>
        /// Set from the name through Util.Listname when saving, and from the stored ListName column
        /// when a record is loaded.
        /// </summary>
        private string LstName = "";
        /// <summary>
        /// Passed to Util.ValidateRights together with the action name before any save, update or
        /// delete.
        /// </summary>
        private string UserAccessLevel = "";
        public frmPriceList(string UserAccessLevel)
        {
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
        }
        #region Private Methods
        //Control Events Here
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            string Tbut = "";
            // The caption is "Save" after ReFreshScreen and "Update" after a record is loaded from
            // either grid, so it tells a new record from an existing one.
            Tbut = cmdSave.Content.ToString();
            try
            {
                // A blank or whitespace-only name skips the whole block: nothing is saved, no
                // message is shown and the screen is not cleared.
                if (txtName.Text.Trim() != "")
                {
                    LstName = Util.Listname(txtName.Text.ToString());
                    // The tag holds the id that LoadScreenData stored; if the tag is null,
                    // Convert.ToInt32 returns 0.
                    SavePriceList.PriceListId = Convert.ToInt32(txtCode.Tag);   //Id
                    SavePriceList.PriceListCode = txtCode.Text.Trim();  //Code
                    SavePriceList.PriceListName = txtName.Text.Trim();  //Name
                    SavePriceList.IncDcrPercent = Convert.ToDouble(txtIncrDcrPercentage.Text);
                    SavePriceList.DiscountAmount = Convert.ToDouble(txtDiscountAmt.Text);
                    SavePriceList.DiscountPercent = Convert.ToDouble(txtDiscountPer.Text);
                    SavePriceList.IsIncr = WinCntrl.ChkBoxVal(chkIsIncr);
                    SavePriceList.FixedPriceList = WinCntrl.ChkBoxVal(chkIsFixed);
                    SavePriceList.IsActive = WinCntrl.ChkBoxVal(chkIsActive);
                    SavePriceList.ListName = LstName.Trim();

                    //Save/Update Main Data
                    if (Tbut == "Save")
                    {
                        SavePriceList.SaveMode = "SAVE";
                    }
                    else
                    {
                        SavePriceList.SaveMode = "UPDATE";
                    }
                    // A checked delete box overrides both SAVE and UPDATE, so a delete only goes
                    // ahead on a record whose fields are on screen.
                    if (chkDelete.IsChecked == true)
                    {
                        SavePriceList.SaveMode = "DELETE";
                    }
                    // Rights are checked against the caption ("Save" or "Update"), or against
                    // "Delete" when the delete box sets the final mode.
                    if (Util.ValidateRights(UserAccessLevel, SavePriceList.SaveMode == "DELETE" ? "Delete" : Tbut.ToString()))
                    {
                        // Exceptions raised during the save fall to the catch below. Messages that
                        // begin with "##" are shown to the user instead of logged.
                        Save.SavePriceListMaster(SavePriceList);
                    }
                    else
                    {
                        // The screen is still cleared after this message, so anything typed into
                        // the form is lost.
                        MessageBox.Show("Insufficient Rights");
                    }
                    //After Save --> Clear Screen
                    ReFreshScreen();
                }
            }
            catch (Exception ex)
            {
                // A leading "##" marks a message meant for the user. Any other exception is sent
                // to ErrLogger with this type's full name and the method name.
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
        #region "Key Events"
        /// <summary>
        /// Enter, Backspace and Down are each handed to WindowControlFlow with the lookup grid and
        /// the shared table. Any other key re-filters the grid from the box's text, but only for
        /// boxes bound to the grid. This handler passes an empty extra filter, while the search box
        /// handler passes GetFilterStr.
        /// </summary>
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                    return;
                }
                if (e.Key == Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData, "");
                    return;
                }
                if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                    return;
                }

                if (sender is HTextBox)
                {
                    HTextBox txt = (HTextBox)sender;
                    if (txt.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(txt, DisplayGrid, DispGridData, "");
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Resetting GridRowCount, selecting the text and reloading the list by the box's
        /// GridDataName lets one DisplayGrid serve every bound box. An unbound box only empties the
        /// shared table.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    this.DisplayGrid.GridRowCount = 0;
                    HTextBox txt = (HTextBox)sender;
                    txt.IsEmpty = false;
                    txt.SelectAll();
                    if (txt.BoundToDataGrid)
                    {
                        // The old rows are cleared before the table is replaced by a fresh fetch,
                        // so the grid never shows another box's list.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = txt.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(txt.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(txt, DisplayGrid, DispGridData, "");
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
        #endregion
        #region "Display Grid KeyPress"
        /// <summary>
        /// The grid's GridContentName is used to find the text box that opened it. Enter loads the
        /// chosen record. Backspace sets IsEnterKeyPressed and returns focus to that box without
        /// loading anything.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox source = WinCntrl.GetSourceTextbox(AddDataGrid, this.DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    e.Handled = true;
                    int id = 0;
                    id = WinCntrl.DataGridEnterKeyFlowHandler(source, DisplayGrid);
                    // A zero id means no row was picked, so the form and caption are left as they
                    // are.
                    if (id != 0)    //Not Zero
                    {
                        LoadScreenData(Convert.ToInt32(id), DisplayGrid.GridContentName);
                        cmdSave.Content = "Update";
                        // GridContentName is cleared once the load is done, so the next bound box
                        // that gets focus sets it again.
                        this.DisplayGrid.GridContentName = string.Empty;
                        source.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                    return;
                }
                if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    this.DisplayGrid.IsEnterKeyPressed = true;
                    source.Focus();
                    return;
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Works like KeyPressHandlerDataGrid but always for price lists. After a load, focus goes
        /// to AddData instead of the next control.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox source = txtSearch;
                if (e.Key == Key.Return)
                {
                    e.Handled = true;
                    int id = 0;
                    // The content name is set again here because it is cleared after every load
                    // and the focus handler sets it to the box's GridDataName.
                    SearchDataGrid.GridContentName = "PriceList";
                    id = WinCntrl.DataGridEnterKeyFlowHandler(source, SearchDataGrid);
                    if (id != 0)    //Not Zero
                    {
                        LoadScreenData(Convert.ToInt32(id), "PriceList");
                        cmdSave.Content = "Update";
                        SearchDataGrid.GridContentName = string.Empty;
                        AddData.Focus();
                    }
                    return;
                }
                if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    this.SearchDataGrid.IsEnterKeyPressed = true;
                    source.Focus();
                    return;
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion
        /// <summary>
        /// Fetches the record's rows and copies each one into the form, so with several rows the
        /// last one wins. With no rows, the fields keep their old values while the caller still
        /// switches the caption to Update.
        /// </summary>
        private void LoadScreenData(int Id, string GridContent)
        {
            try
            {
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Convert.ToInt32(Id), 1, 24, 1);
                foreach (DataRow Row in MastDataViewEdit.Rows)
                {
                    // cmdSave_Click reads this tag back as PriceListId, so an Update or Delete
                    // targets this record.
                    txtCode.Tag = Convert.ToInt32(Row["PriceListId"].ToString());   //Id
                    txtCode.Text = Row["PriceListCode"].ToString().Trim();    //Code
                    txtName.Text = Row["PriceListName"].ToString().Trim();    //Name
                    txtIncrDcrPercentage.Text = Row["IncDcrPercent"].ToString().Trim();
                    txtDiscountAmt.Text = Row["DiscountAmount"].ToString().Trim();
                    txtDiscountPer.Text = Row["DiscountPercent"].ToString().Trim();
                    LstName = Row["ListName"].ToString().Trim();
                    // Convert.ToBoolean on a string accepts only "True" or "False" (in any case).
                    // Other text such as "1" throws, the error is logged, and the fields after it
                    // are not filled.
                    chkIsIncr.IsChecked = Convert.ToBoolean(Row["IsIncr"].ToString());
                    chkIsFixed.IsChecked = Convert.ToBoolean(Row["FixedPriceList"].ToString());
                    chkIsActive.IsChecked = Convert.ToBoolean(Row["IsActive"].ToString());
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
        #endregion
        #region Page Events
        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }
        #endregion
        //Form Generic/Local Methods
        #region Form Generic/Local Methods
        private string GetFilterStr(HTextBox Input)
        {
            // Single quotes are doubled so the text can sit inside quoted LIKE literals. For
            // example, "O'K" becomes "O''K", giving "... Or Code Like 'O''K%'". ListName is
            // matched anywhere after Util.Listname is applied, while Code is matched by prefix.
            string text = Input.Text.Replace("'", "''");
            return "ListName like '%" +  Util.Listname(text) + "%' Or Code Like '" + text + "%'";
        }
        /// <summary>
        /// Every child control of MainGrid is reset to its default. The next code comes from
        /// GetMast_NewId, and the caption goes back to Save so the following click inserts a new
        /// record.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {


                //Clear All Controls
                GetChildControlsList ControlList = new GetChildControlsList();
                foreach (object item in ControlList.GetChildren(this.MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(item);
                }

                txtCode.Text = GetData.GetMast_NewId("PriceList");
                cmdSave.Content = "Save";  //Write Save Button Here
                txtName.Focus();
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #region "Search Controls"
        /// <summary>
        /// Works like KeyPressHandler but drives SearchDataGrid, and each filter call adds the
        /// code/list-name condition from GetFilterStr.
        /// </summary>
        private void SearChTexBoxKeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, SearchDataGrid);
                    return;
                }
                if (e.Key == Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                    return;
                }
                if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, SearchDataGrid, DispGridData);
                    return;
                }

                if (sender is HTextBox)
                {
                    HTextBox txt = (HTextBox)sender;
                    if (txt.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(txt, SearchDataGrid, DispGridData, GetFilterStr(txt));
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Loads the list from GetItemSearchList instead of the lookup list, and formats the grid
        /// with SearchTxtBoxFormatDisplayGrid instead of the shared formatter.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    this.SearchDataGrid.GridRowCount = 0;//Becuase This Control Is Reused
                    HTextBox txt = (HTextBox)sender;
                    txt.IsEmpty = false;
                    txt.SelectAll();
                    if (txt.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = txt.GridDataName;
                        DispGridData = GetData.GetItemSearchList(txt.GridDataName);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData(txt, SearchDataGrid, DispGridData, GetFilterStr(txt));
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
        /// Widens the first column to 200 and hides columns 1 to 3, so only the first column shows.
        /// A source with fewer than four columns throws ArgumentOutOfRangeException, which is
        /// logged.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                // Width Adjust Fo SearchDataGrid
                SearchDataGrid.Columns[0].Width = 200d;
                SearchDataGrid.Columns[1].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[2].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[3].Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion
        #endregion
    }
}
