/*
 * Runs the screen for picking, editing, restoring and seeding company books, then hands control to
 * the login window once a book is opened. Opening a book copies the stored company row into the
 * global HorizonMainClass.CompanyInfo, points SftInfo.DBName and CnString at that book's database
 * and shows frmLogin; the constructor can do this at once for a configured auto-load name. Entry
 * and search text boxes share DispGridData as the lookup source for whichever popup grid is open,
 * and MastDataViewEdit as scratch space for each company fetch. The restore and migrate buttons
 * rely on database names captured earlier by Enter-key handlers on their selection lists, so a
 * selection must come first; ReFreshScreen clears those names again. Year change and copy save a
 * new book and then run the SplitData migration steps in a fixed order from the source database
 * into the new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Data;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Diagnostics;
using System.Text.RegularExpressions;
using HorizonDeviceConnector;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using System.IO;
using System.Management;
using static LanvoLor.frmCompanyUAE;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmCompany.xaml
    /// </summary>
    public partial class frmCompany : MahApps.Metro.Controls.MetroWindow
    {
        /// <summary>
        /// Record passed to Ap.SaveCompany. cmdSave_Click rewrites most fields on each save, but
        /// StateCode and DBname come only from the State grid pick, LoadScreenData or ReFreshScreen
        /// (which sets StateCode to "NA"), so they carry over into the next save.
        /// </summary>
        private DataStructs.Company SaveCompany = new DataStructs.Company();
        /// <summary>
        /// Lookup rows behind whichever popup grid (DisplayGrid or SearchDataGrid) is active; the
        /// got-focus handlers replace it and the key handlers filter it.
        /// </summary>
        private DataTable DispGridData = new DataTable();
        /// <summary>
        /// Holds the rows of the latest company fetch; every handler that reads a company clears
        /// and then replaces it, so its contents are only meaningful right after that fetch.
        /// </summary>
        private DataTable MastDataViewEdit = new DataTable();
        /// <summary>
        /// Company id of the restore target, set together with DestinationDb by
        /// SelectFirmToRestore; zero means none chosen.
        /// </summary>
        private int DestinationCmpId = 0;
        /// <summary>
        /// Filled with the FinYrCd of the firm picked in SelectDestinationFirm, together with
        /// SourceDbOpnDate, and passed to the ledger and item migration steps in cmdMigrate_Click.
        /// </summary>
        private int SourceDbFinYear = 0;

        private WindowControlFlow WinCntrl = new WindowControlFlow();
        private ApplicationLoader Ap = new ApplicationLoader();
        private SplitData Mig = new SplitData();
        private HUtil Util = new HUtil();
        private SaveData Save = new SaveData();

        /// <summary>
        /// Result of Util.Listname on a book name; becomes the ListName of saved books and, for
        /// year change and copy, also the new database name.
        /// </summary>
        private string LstName = "";
        /// <summary>
        /// Database of the restore target; cmdRestore_Click refuses to run while it is empty.
        /// </summary>
        private string DestinationDb = string.Empty;
        /// <summary>
        /// Database that cmdMigrate_Click migrates into and makes the active connection; set by
        /// SelectDestinationFirm.
        /// </summary>
        private string MigrateToDb = string.Empty;
        /// <summary>
        /// Database that cmdMigrate_Click reads from; set by SelectSourceFirm.
        /// </summary>
        private string MigrateFromDb = string.Empty;
        /// <summary>
        /// Books-from date of the firm picked as migration destination; reset to the current time
        /// by ReFreshScreen.
        /// </summary>
        private DateTime SourceDbOpnDate = System.DateTime.Now;

        /// <summary>
        /// Loads the application, appends release and version text to the status bar, and chooses
        /// the first screen. A configured auto-load book that is found hands over to login
        /// immediately; otherwise a zero result from AppLoader shows tab 0 and any other result
        /// shows tab 2 with the book lists bound.
        /// </summary>
        public frmCompany()
        {
            int VarRetun = 0;
            this.InitializeComponent();
            // Insert code required on object creation below this point.
            DlgNewFirm.SetParent(MainGrid);
            VarRetun = Ap.AppLoader();
            // The label text from the markup acts as a prefix and the version data is appended
            // after it.
            StbReleaseDate.Content = StbReleaseDate.Content.ToString() + HorizonMainClass.VerInfo.ReleaseDate;
            StbVerName.Content = StbVerName.Content.ToString() + HorizonMainClass.VerInfo.Version;
            if (HorizonMainClass.SftInfo.AUTOLOADCOMPANY != "")
            {
                // When AutoLoadFirm finds the book it has already opened frmLogin and closed this
                // window, so the rest of the setup is skipped.
                if (AutoLoadFirm(HorizonMainClass.SftInfo.AUTOLOADCOMPANY)) { return; }
            }
            if (VarRetun == 0)
            {
                this.MainTabMenu.SelectedIndex = 0;
            }
            else
            {
                this.MainTabMenu.SelectedIndex = 2;
                // Each list gets its own AppBookDet call, so the two lists hold separate tables
                // here, unlike in ReFreshScreen.
                SelectFirm.ItemsSource = Ap.AppBookDet(HorizonMainClass.SftInfo.ServerName).DefaultView;
                SelectFirmToRestore.ItemsSource = Ap.AppBookDet(HorizonMainClass.SftInfo.ServerName).DefaultView;
            }
        }

        /// <summary>
        /// Copies the entry form into SaveCompany and sends it to Ap.SaveCompany. The mode comes
        /// from the button caption: "Save" gives SAVE, any other caption (LoadScreenData paths set
        /// "Update") gives UPDATE, and a ticked delete box overrides both with DELETE. A blank book
        /// name skips the whole save.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            AddProgress.Visibility = Visibility.Visible;

            string strpst = "";
            strpst = this.cmdSave.Content.ToString();
            try
            {
                if (txtNewBookName.Text.Trim() != "")
                {
                    LstName = Util.Listname(txtNewBookName.Text.ToString());
                    // Tag holds the integer id written by LoadScreenData for an existing book;
                    // Convert.ToInt32 on a null Tag gives 0.
                    SaveCompany.Id = Convert.ToInt32(txtCode.Tag);
                    SaveCompany.CompanyName = txtNewBookName.Text.Trim();
                    SaveCompany.ListName = LstName;
                    SaveCompany.FirmName = txtNewFirm.Text.Trim();
                    SaveCompany.DoorNo = txtDoorNo.Text.Trim();
                    SaveCompany.Street = txtStreet.Text.Trim();
                    SaveCompany.City = txtCity.Text.Trim();
                    SaveCompany.District = txtDistrict.Text.Trim();
                    SaveCompany.State = txtState.Text.Trim();
                    SaveCompany.StateName = txtState.Text.Trim();
                    // Tag is "1" after ReFreshScreen and is replaced by the State grid pick or
                    // LoadScreenData; a non-numeric value throws here and lands in the catch.
                    SaveCompany.StateId = Convert.ToInt32(txtState.Tag.ToString());
                    SaveCompany.Country = txtCountry.Text.Trim();
                    SaveCompany.PinCode = txtPinCode.Text.Trim();
                    SaveCompany.Phone1 = txtPhone1.Text.Trim();
                    SaveCompany.Phone2 = txtPhone2.Text.Trim();
                    SaveCompany.Phone3 = txtPhone3.Text.Trim();
                    SaveCompany.Fax = txtFax.Text.Trim();
                    SaveCompany.Email = txtEmail.Text.Trim();
                    SaveCompany.WebSite = txtWebSite.Text.Trim();
                    SaveCompany.Tin = txtTin.Text.Trim();
                    SaveCompany.Cst = txtCst.Text.Trim();
                    SaveCompany.FoodLic = txtFoodLicNo.Text.Trim();
                    SaveCompany.DrugLic = txtDrugLicNo.Text.Trim();
                    SaveCompany.ExciseRegNo = txtExciseLicNo.Text.Trim();
                    SaveCompany.GSTIN = txtGSTIN.Text.Trim();
                    // SelectedDate is a nullable date; an empty picker converts to
                    // DateTime.MinValue rather than failing.
                    SaveCompany.FinYearBegining = Convert.ToDateTime(DtpFinancialYearFromDate.SelectedDate);
                    SaveCompany.BooksFromDate = Convert.ToDateTime(DtpBooksFromDate.SelectedDate);
                    // The code is only the calendar year of the financial-year start, e.g. a start
                    // in year N gives FinYrCd "N"; year change and copy later parse it back to an
                    // integer.
                    SaveCompany.FinYrCd = SaveCompany.FinYearBegining.Year.ToString();
                    if (strpst == "Save")
                    {
                        SaveCompany.SaveMode = "SAVE";
                    }
                    else
                    {
                        SaveCompany.SaveMode = "UPDATE";
                    }
                    // The window is disabled for the synchronous save and re-enabled both after it
                    // and in the catch, so a failure does not leave the form locked.
                    this.IsEnabled = false;
                    if (chkDelete.IsChecked == true)
                    {
                        SaveCompany.SaveMode = "DELETE";
                    }
                    bool saved = Ap.SaveCompany(SaveCompany, HorizonMainClass.SftInfo.ServerName);
                    this.IsEnabled = true;
                    AddProgress.Visibility = Visibility.Hidden;
                    // Only a successful save resets the form to new-book state and returns to the
                    // book list on tab 2; on failure the entered data stays on screen.
                    if (saved)
                    {
                        ReFreshScreen();
                        MainTabMenu.SelectedIndex = 2;
                    }
                }
            }
            catch (Exception ex)
            {
                this.IsEnabled = true;
                AddProgress.Visibility = Visibility.Hidden;
                // Messages starting with "##" are shown to the user as they are; every other
                // message is written through ErrLogger instead.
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
        /// <summary>
        /// Keyboard routing for entry-form text boxes: Enter, Backspace and Down go to the shared
        /// WindowControlFlow handlers with DisplayGrid, and any other key re-filters DispGridData
        /// for grid-bound boxes with an empty extra filter.
        /// </summary>
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, this.DisplayGrid);
                }
                else if (e.Key == Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, this.DisplayGrid, DispGridData, "");
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, this.DisplayGrid, DispGridData);
                }
                else if (sender is HTextBox)
                {
                    HTextBox txt = (HTextBox)sender;
                    if (txt.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(txt, this.DisplayGrid, DispGridData, "");
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// On focus, selects the box text and, for a grid-bound box, reloads DispGridData by
        /// GridDataName: "Company" loads CompanyList, "State" loads StateList. Any other name
        /// leaves the just-cleared table in place. The grid is then rebound, formatted and filtered
        /// by the box's current text.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    // Resets the grid's row counter before new data is bound.
                    DisplayGrid.GridRowCount = 0;
                    HTextBox txt = (HTextBox)sender;
                    txt.IsEmpty = false;
                    txt.SelectAll();
                    if (txt.BoundToDataGrid)
                    {
                        // Clears the rows of the table the grid is still showing before the field
                        // is pointed at a new one.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = txt.GridDataName;
                        if (txt.GridDataName == "Company")
                        {
                            DispGridData = Ap.CompanyList(HorizonMainClass.SftInfo.ServerName);
                        }
                        else if (txt.GridDataName == "State")
                        {
                            DispGridData = Ap.StateList(HorizonMainClass.SftInfo.ServerName);
                        }
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid); WinCntrl.FilterDTableData(txt, DisplayGrid, DispGridData, "");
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

        /// <summary>
        /// Same routing as KeyPressHandler but for SearchDataGrid, and every filtering path adds
        /// the ListName condition from GetFilterStr.
        /// </summary>
        private void SearChTexBoxKeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, this.SearchDataGrid);
                }
                else if (e.Key == Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, this.SearchDataGrid, DispGridData, GetFilterStr((HTextBox)sender));
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, this.SearchDataGrid, DispGridData);
                }
                else if (sender is HTextBox)
                {
                    HTextBox txt = (HTextBox)sender;
                    if (txt.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(txt, this.SearchDataGrid, DispGridData, GetFilterStr(txt));
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Unlike GotFocusHandler, always loads CompanySearchList whatever the box's GridDataName
        /// is, then formats the search grid and filters it by ListName.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox txt = (HTextBox)sender;
                    txt.IsEmpty = false;
                    txt.SelectAll();
                    if (txt.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = txt.GridDataName;
                        DispGridData = Ap.CompanySearchList(HorizonMainClass.SftInfo.ServerName);
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;
                        SearchTxtBoxFormatDisplayGrid();
                        WinCntrl.FilterDTableData(txt, this.SearchDataGrid, DispGridData, GetFilterStr(txt));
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
        /// <summary>
        /// Assumes the search list has at least six columns: 0, 2, 3 and 4 get fixed widths and 1
        /// and 5 are hidden. A shorter table throws and is logged.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                SearchDataGrid.Columns[0].Width = 200;
                SearchDataGrid.Columns[1].Visibility = Visibility.Collapsed;
                SearchDataGrid.Columns[2].Width = 100;
                SearchDataGrid.Columns[3].Width = 100;
                SearchDataGrid.Columns[4].Width = 100;
                SearchDataGrid.Columns[5].Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Returns the form to new-book state. It applies control defaults under MainGrid, sets
        /// every date picker to now, shows the next book id, clears the restore and migrate
        /// selections, rebinds the four book lists and sets the caption to "Save" so the next save
        /// inserts. Called after save, restore, migrate, year change, copy, clear and on load.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                DataTable dtBkDetail = new DataTable();
                dtBkDetail = Ap.AppBookDet(HorizonMainClass.SftInfo.ServerName);

                GetChildControlsList getChilds = new GetChildControlsList();
                // The second argument to GetChildren is passed through as given;
                // WinCntrl.ApplyDefaults is applied to each child it returns.
                foreach (object child in getChilds.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(child);
                }

                DtpBooksFromDate.DisplayDate = System.DateTime.Now;
                DtpFinancialYearFromDate.DisplayDate = System.DateTime.Now;
                DtpBooksFromDate.SelectedDate = System.DateTime.Now;
                DtpFinancialYearFromDate.SelectedDate = System.DateTime.Now;
                DtpEntryDate.SelectedDate = System.DateTime.Now;
                DtpEntryDate.DisplayDate = System.DateTime.Now;
                
                AddProgress.Visibility = Visibility.Hidden;
                // Only the displayed code changes here; the id used by cmdSave_Click is read from
                // txtCode.Tag.
                txtCode.Text = Ap.GetNextBookId(HorizonMainClass.SftInfo.ServerName).ToString();

                // Default state id, so a new book can be saved without picking a state; StateCode
                // is set to "NA" to match.
                txtState.Tag = "1";
                SaveCompany.StateCode = "NA";
                SourceDbFinYear = 0;
                SourceDbOpnDate = System.DateTime.Now;
                DestinationCmpId = 0;
                DestinationDb = string.Empty;
                MigrateFromDb = string.Empty;
                MigrateToDb = string.Empty;
                // All four lists are bound to the same DataView instance of one AppBookDet result,
                // so a sort or filter on that view shows up in every list.
                SelectFirm.ItemsSource = dtBkDetail.DefaultView;
                SelectFirmToRestore.ItemsSource  = dtBkDetail.DefaultView;
                SelectDestinationFirm.ItemsSource = dtBkDetail.DefaultView;
                SelectSourceFirm.ItemsSource = dtBkDetail.DefaultView;
                // cmdSave_Click reads this caption to choose SAVE; the grid Enter handlers switch
                // it to "Update".
                cmdSave.Content = "Save";
                SelectFirm.Focus();
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Enter or Backspace inside DisplayGrid. For "Company", the row id from
        /// DataGridEnterKeyFlowHandler loads that book for editing; a zero id does nothing. For
        /// "State", the row fills the state box and the state code. Backspace marks the grid and
        /// returns focus to its source box.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                // Finds the text box inside AddDataGrid that opened this grid, using the grid's
                // current content name.
                HTextBox txt = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    int TagVal = 0;
                    e.Handled = true;
                    if (DisplayGrid.GridContentName == "Company")
                    {
                        TagVal = WinCntrl.DataGridEnterKeyFlowHandler(txt, DisplayGrid);

                        if (TagVal != 0)
                        {
                            // After loading, the caption becomes "Update" and the content name is
                            // cleared, so a second Enter is not treated as another company pick.
                            LoadScreenData(Convert.ToInt32(TagVal), DisplayGrid.GridContentName);
                            cmdSave.Content = "Update";
                            DisplayGrid.GridContentName = string.Empty;
                            txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                    }
                    else if (DisplayGrid.GridContentName == "State")
                    {
                        // The state row is read by position: column 0 is the shown name, column 1
                        // the id stored in Tag (later parsed by cmdSave_Click), column 3 the state
                        // code written to both the global CompanyInfo and SaveCompany.
                        DataRowView selRow = DisplayGrid.CurrentCell.Item as DataRowView;
                        string Txtval = string.Empty;
                        string Codeval = string.Empty;
                        Txtval = selRow.Row[0].ToString();
                        Codeval = selRow.Row[1].ToString();
                        txt.Text = Txtval.Trim();
                        txt.Tag = Codeval.Trim();
                        HorizonMainClass.CompanyInfo.StateCode = selRow.Row[3].ToString().Trim();
                        SaveCompany.StateCode = selRow.Row[3].ToString().Trim();
                    }


                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    // Marks the grid before focus returns to the source text box.
                    DisplayGrid.IsEnterKeyPressed = true;
                    txt.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Enter in the search grid always treats the row as a company: it sets the content name to
        /// "Company", loads the book for update when the returned id is non-zero, and moves focus
        /// to AddData. Backspace returns focus to txtSearch.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox txt = this.txtSearch;
                if (e.Key == Key.Return)
                {
                    int TagVal = 0;
                    e.Handled = true;
                    this.SearchDataGrid.GridContentName = "Company";
                    TagVal = WinCntrl.DataGridEnterKeyFlowHandler(txt, this.SearchDataGrid);

                    if (TagVal != 0)
                    {
                        LoadScreenData(Convert.ToInt32(TagVal), "Company");
                        cmdSave.Content = "Update";
                        SearchDataGrid.GridContentName = string.Empty;
                        AddData.Focus();
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    txt.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Fetches the book by id and copies its row into the entry form, keeping the id in
        /// txtCode.Tag and the state code and database name in SaveCompany for a later UPDATE or
        /// DELETE. With several rows the last one wins; with none the form is left as it was.
        /// </summary>
        private void LoadScreenData(int Id, string GridContent)
        {
            try
            {
                MastDataViewEdit.Clear();
                MastDataViewEdit = Ap.CompanyEditData(HorizonMainClass.SftInfo.ServerName, Id);
                foreach (DataRow dr in MastDataViewEdit.Rows)
                {
                    txtCode.Tag = Convert.ToInt32(dr["Id"].ToString());
                    txtCode.Text = dr["Id"].ToString().Trim();
                    LstName = dr["ListName"].ToString().Trim();
                    txtNewBookName.Text = dr["Company"].ToString().Trim();
                    txtNewFirm.Text = dr["FirmName"].ToString().Trim();
                    txtDoorNo.Text = dr["DoorNo"].ToString().Trim();
                    txtStreet.Text = dr["Street"].ToString().Trim();
                    txtCity.Text = dr["City"].ToString().Trim();
                    txtDistrict.Text = dr["District"].ToString().Trim();
                    txtState.Text = dr["State"].ToString().Trim();
                    txtCountry.Text = dr["Country"].ToString().Trim();
                    txtPinCode.Text = dr["PinCode"].ToString().Trim();
                    txtPhone1.Text = dr["Phone1"].ToString().Trim();
                    txtPhone2.Text = dr["Phone2"].ToString().Trim();
                    txtPhone3.Text = dr["Phone3"].ToString().Trim();
                    txtFax.Text = dr["Fax"].ToString().Trim();
                    txtEmail.Text = dr["Email"].ToString().Trim();
                    txtWebSite.Text = dr["WebSite"].ToString().Trim();
                    txtTin.Text = dr["TIN"].ToString().Trim();
                    txtCst.Text = dr["CST"].ToString().Trim();
                    txtFoodLicNo.Text = dr["FlicNo"].ToString().Trim();
                    txtDrugLicNo.Text = dr["DlicNo"].ToString().Trim();
                    txtExciseLicNo.Text = dr["ExciseRegNo"].ToString().Trim();
                    txtGSTIN.Text = dr["GSTIN"].ToString().Trim();
                    // Overwrites the State text set above with StateName, and puts the state id in
                    // Tag for cmdSave_Click.
                    txtState.Text = dr["StateName"].ToString().Trim();
                    txtState.Tag = dr["StateId"].ToString().Trim();
                    SaveCompany.StateCode = dr["StateCode"].ToString().Trim();
                    SaveCompany.DBname = dr["DbName"].ToString().Trim();
                    DtpBooksFromDate.SelectedDate = Convert.ToDateTime(dr["BooksFromDate"].ToString());
                    DtpFinancialYearFromDate.SelectedDate = Convert.ToDateTime(dr["FinYearBegining"].ToString());
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Resets the form and then closes this window.
        /// </summary>
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            txtCode.Focus();
            this.Close();
        }

        /// <summary>
        /// Each time the window loads, the form is reset to new-book state and the code box gets
        /// focus.
        /// </summary>
        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            txtCode.Focus();
        }
        /// <summary>
        /// Builds a DataView-style filter on the ListName column from the normalized box text; if
        /// Util.Listname returns X, the result is "ListName like '%X%'".
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            return "ListName like '%" + Util.Listname(Input.Text) + "%'";
        }
        /// <summary>
        /// Enter on the book list opens the selected book and moves on to login.
        /// </summary>
        private void SelectFirm_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                LoadFirm(true);
            }
        }
        /// <summary>
        /// Returns the bool ParVal of the row whose Parameter matches FldName, or false when no row
        /// matches. The first matching row is used.
        /// </summary>
        private bool GetStrVal(DataTable Dt, string FldName)
        {
            bool tmp = false;
            if (Dt.Select("Parameter ='" + FldName.ToString().Trim() + "'").Count() > 0)
            {
                tmp = (bool)(from r in Dt.AsEnumerable()
                       where r["Parameter"].Equals(FldName)
                       select r).First()["ParVal"];
            }
            else
            {
                tmp = false;
            }

            return tmp;
        }
        /// <summary>
        /// Returns the reflected field's name, trimmed.
        /// </summary>
        private string getFldName(System.Reflection.FieldInfo Fld)
        {
            return Fld.Name.ToString().Trim();
        }
        /// <summary>
        /// Lets the user pick a .bak file and puts its path in txtBkpFilePath; a cancelled dialog
        /// leaves the box unchanged.
        /// </summary>
        private void cmdBrowse_Click_1(object sender, RoutedEventArgs e)
        {
            // Configure open file dialog box
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = ".BAK"; // Default file extension
            dlg.Filter = "BAK Files (*.BAK)|*.bak"; // Filter files by extension

            // Show open file dialog box
            Nullable<bool> result = dlg.ShowDialog();

            // Process open file dialog box results
            if (result == true)
            {
                string filename = dlg.FileName;
                txtBkpFilePath.Text = filename;
            }
        }
        /// <summary>
        /// Enter on the restore list captures the target: the target database and id are cleared
        /// first, then set from the fetched row. With no selection both stay empty, which
        /// cmdRestore_Click treats as missing input.
        /// </summary>
        private void SelectFirmToRestore_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                DestinationDb = string.Empty;
                DestinationCmpId = 0;
                DataRowView SelRow = (DataRowView)SelectFirmToRestore.SelectedItem;
                if (SelRow == null) { return; }
                MastDataViewEdit.Clear();
                MastDataViewEdit = Ap.CompanyEditData(HorizonMainClass.SftInfo.ServerName, (int)SelRow["Id"]);
                foreach (DataRow dr in MastDataViewEdit.Rows)
                {
                    this.txtFirmName.Text = dr["Company"].ToString().Trim();
                    DestinationDb = dr["DBname"].ToString().Trim();
                    DestinationCmpId = (int)SelRow["Id"];
                }
            }
        }
        /// <summary>
        /// Needs both a backup path and a target database. It restores the backup into that
        /// database and checks its structure against the first reference, migrating if the check
        /// fails. It then restores the book details for DestinationCmpId and checks against the
        /// second reference, migrating again if needed. Either way the form is reset and tab 2
        /// shown.
        /// </summary>
        private void cmdRestore_Click_1(object sender, RoutedEventArgs e)
        {
            if (this.txtBkpFilePath.Text.Trim() != "" && DestinationDb != string.Empty)
            {
                Ap.RestoreBackUp(HorizonMainClass.SftInfo.ServerName, this.txtBkpFilePath.Text.Trim(), DestinationDb);
                if (!(Ap.ValidateDbStructure(HorizonMainClass.SftInfo.ServerName, DestinationDb, "HORIZON")))
                {
                    Ap.MigrateDbToNewVersion(HorizonMainClass.SftInfo.ServerName, DestinationDb, "HORIZON");
                }
                // Runs between the two structure checks, after the first reference has been
                // brought up to date.
                Ap.RestoreBookDetails(HorizonMainClass.SftInfo.ServerName, DestinationDb, DestinationCmpId);
                if (!(Ap.ValidateDbStructure(HorizonMainClass.SftInfo.ServerName, DestinationDb, "HORIZONModelDb")))
                {
                    Ap.MigrateDbToNewVersion(HorizonMainClass.SftInfo.ServerName, DestinationDb, "HORIZONModelDb");
                }
                MessageBox.Show("Process Complete");
            }
            else
            {
                MessageBox.Show("Insufficient Parameters");
            }
            this.ReFreshScreen();
            this.MainTabMenu.SelectedIndex = 2;
        }
        /// <summary>
        /// Starts a new book from the selected one. LoadFirm(false) fills the global CompanyInfo
        /// without logging in, and its database becomes the source. The new-book dialog is seeded
        /// with that info. If confirmed, the new book is saved, the connection is switched to it,
        /// and masters, users, series, ledgers, items and stock are migrated in order.
        /// </summary>
        private void YearChange_Click(object sender, RoutedEventArgs e)
        {
            string SrcDb = string.Empty;
            LoadFirm(false);
            SrcDb = HorizonMainClass.CompanyInfo.DBname;
            // Cleared so a true value from an earlier run is not carried into the dialog's seed
            // and mistaken for a new confirmation.
            HorizonMainClass.CompanyInfo.CreatFlg = false;
            // CompanyName stays null only if no book has been loaded into CompanyInfo; with no
            // list selection LoadFirm changes nothing, so an earlier loaded book would still pass
            // this check.
            if (HorizonMainClass.CompanyInfo.CompanyName != null)
            {
                DataStructs.Company nwCmp = new DataStructs.Company();
                nwCmp = DlgNewFirm.ShowHandlerDialog("New Book Info", HorizonMainClass.CompanyInfo);
                if (nwCmp.CreatFlg)
                {
                    LstName = Util.Listname(nwCmp.CompanyName);
                    nwCmp.ListName = LstName;
                    nwCmp.SaveMode = "SAVE";
                    MessageBox.Show("Please Wait");
                    // The new book is always inserted (SAVE), with ListName built from the name
                    // typed in the dialog.
                    if (Ap.SaveCompany(nwCmp, HorizonMainClass.SftInfo.ServerName))
                    {
                        MessageBox.Show("Database Created / Updating Masters");
                        // The new database is addressed by the book's ListName, so the config load
                        // and all migration steps below target it.
                        HorizonMainClass.SftInfo.DBName = nwCmp.ListName;
                        // CnString is rebuilt with the new database as Initial Catalog and a
                        // 7200-second connection timeout.
                        HorizonMainClass.CnString = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + HorizonMainClass.SftInfo.DBName + ";Connection Timeout=7200";
                        HorizonMainClass.CompanyConfig = LoadComapnyConf(HorizonMainClass.CompanyConfig);
                        if (Mig.MigrateUserList(SrcDb, nwCmp.ListName)) { LblMigrateStatus.Content = "User List"; }
                        if (Mig.MigrateCompanyConfig(SrcDb, nwCmp.ListName)) { LblMigrateStatus.Content = "Company Configuration"; }
                        if (Mig.MigrateUserScreenRights(SrcDb, nwCmp.ListName)) { LblMigrateStatus.Content = "User Screen Access Rights"; }
                        if (Mig.MigrateUserSplRights(SrcDb, nwCmp.ListName)) { LblMigrateStatus.Content = "User Special Rights"; }
                        if (Mig.MigrateTransactionSeries(SrcDb, nwCmp.ListName)) { LblMigrateStatus.Content = "Series"; }
                        // The ledger, item and stock steps receive the new book's BooksFromDate
                        // and its FinYrCd parsed as an integer, so FinYrCd must be numeric here.
                        if (Mig.MigrateLedgerMaster(SrcDb, nwCmp.ListName, nwCmp.BooksFromDate, Convert.ToInt32(nwCmp.FinYrCd))) { LblMigrateStatus.Content = "Ledgers Complete"; }
                        if (Mig.MigrateItemMaster(SrcDb, nwCmp.ListName, nwCmp.BooksFromDate, Convert.ToInt32(nwCmp.FinYrCd))) { LblMigrateStatus.Content = "Items Complete"; }
                        if (Mig.MigrateItemWiseStock(SrcDb, nwCmp.ListName, nwCmp.BooksFromDate, Convert.ToInt32(nwCmp.FinYrCd))) { LblMigrateStatus.Content = "Item Batch Wise Stock"; }
                        if (Mig.MigrateItemBarCode(SrcDb, nwCmp.ListName)) { LblMigrateStatus.Content = "Item Barcode"; }
                        if (Mig.MigrateItemPriceList(SrcDb, nwCmp.ListName)) { LblMigrateStatus.Content = "Item Price List"; }
                        if (Mig.MigrateItemBatchWiseStock(SrcDb, nwCmp.ListName, nwCmp.BooksFromDate, Convert.ToInt32(nwCmp.FinYrCd))) { LblMigrateStatus.Content = "Item Batch Wise Stock"; }
                        if (Mig.MigrateUnitList(SrcDb, nwCmp.ListName)) { LblMigrateStatus.Content = "Update Units"; }
                        MessageBox.Show("Process Complete");
                    }
                    // The form is reset whenever the dialog was confirmed, whether or not the save
                    // succeeded.
                    ReFreshScreen();
                }
            }
            else
            {
                MessageBox.Show("Please Select The Firm");
            }
        }
        /// <summary>
        /// Starts the update check; ShowProgressDialog is async void, so this handler returns
        /// before the check finishes.
        /// </summary>
        private void cmdUpdateChk_Click(object sender, RoutedEventArgs e)
        {
            ShowProgressDialog(sender, e);
        }
        /// <summary>
        /// Update check with a progress dialog. It downloads C:\Version.INI and compares its
        /// version with the running one. If newer, it removes any installed updater, downloads
        /// C:\HorizonUpdaterInstaller.msi, installs and launches it, and exits. A missing installer
        /// or no newer version also exits the process. Only a missing version file leaves the
        /// application running.
        /// </summary>
        private async void ShowProgressDialog(object sender, RoutedEventArgs e)
        {
            Updater Updt = new Updater();
            MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            var controller = await this.ShowProgressAsync("Please wait...", "Initiating Update Process");
            await Task.Delay(500);
            try
            {
                controller.SetProgress(0.2);
                controller.SetMessage("Checking For Updates");
                Updt.DownloadVersionFile();
                await Task.Delay(500);
                Util.ErrLogger("Version File Downloaded", "UPDATER", false);
                if (File.Exists("C:\\Version.INI"))
                {
                    // Versions are compared as decimal numbers, not segment by segment, so "2.10"
                    // counts as 2.1 and is lower than "2.9".
                    if (Convert.ToDecimal(Util.ReadVersionFile("C:\\").Version) > Convert.ToDecimal(HorizonMainClass.VerInfo.Version))
                    {
                        controller.SetProgress(0.25);
                        controller.SetMessage("New Version Found");
                        await Task.Delay(500);
                        Util.ErrLogger("New Version Found", "UPDATER", false);
                        // Any installed updater is removed before the new installer is downloaded.
                        if (Updt.CheckIfUpdaterApplicationIsInstalled())
                        {
                            Updt.UninstallProgram("Horizon Application Updater");
                        }
                        controller.SetProgress(0.5);
                        controller.SetMessage("Removed Older Versions of the updater");
                        await Task.Delay(500);
                        Util.ErrLogger("Removed Older Versions of the updater", "UPDATER", false);
                        Updt.DownloadUpdateFile();
                        controller.SetProgress(0.75);
                        controller.SetMessage("Downloaded New Updater Application");
                        await Task.Delay(500);
                        Util.ErrLogger("Downloaded New Updater Application", "UPDATER", false);
                        if (File.Exists("C:\\HorizonUpdaterInstaller.msi"))
                        {
                            Updt.Update();
                            controller.SetProgress(0.85);
                            controller.SetMessage("Updater Install Intiated");
                            await Task.Delay(50);
                            Util.ErrLogger("Updater Install Intiated", "UPDATER", false);
                            controller.SetProgress(0.95);
                            controller.SetMessage("Launching Updater");
                            await Task.Delay(50);
                            Util.ErrLogger("Launching Updater", "UPDATER", false);
                            Updt.LaunchUpdater(Updt.GetUpdaterPath());
                            await controller.CloseAsync();
                            // The process ends here, so nothing after this call runs on the update
                            // path.
                            Environment.Exit(0);
                        }
                        else
                        {
                            controller.SetProgress(0.99);
                            controller.SetMessage("Updater Install File Corrupt Please try again");
                            await Task.Delay(500);
                            Util.ErrLogger("Updater Install File Corrupt Please try again", "UPDATER", false);
                            await controller.CloseAsync();
                            Environment.Exit(0);
                        }
                    }
                    else
                    {
                        controller.SetProgress(0.99);
                        controller.SetMessage("No New Updates Available");
                        await Task.Delay(500);
                        Util.ErrLogger("No New Updates Available", "UPDATER", false);
                        await controller.CloseAsync();
                        Environment.Exit(0);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged under "UPDATER"; the progress dialog is closed after the catch.
                HUtil ErrUtil = new HUtil();
                ErrUtil.ErrLogger(ex.Message.ToString(), "UPDATER", true);
            }
            // Reached only when the version file is missing or an exception was logged; every
            // other path has already exited the process.
            await controller.CloseAsync();
        }

        /// <summary>
        /// Fetches a book by name and, if at least one row comes back, copies it into the global
        /// CompanyInfo, switches DBName and CnString to its database, loads its config, opens
        /// frmLogin and closes this window. Returns whether a row was found, so the constructor
        /// knows to stop its own setup.
        /// </summary>
        private bool AutoLoadFirm(string CompanyName)
        {
            bool chknext = false;
            DataRowView SelRow = (DataRowView)SelectFirm.SelectedItem;
            MastDataViewEdit.Clear();
            MastDataViewEdit = Ap.CompanyEditData(HorizonMainClass.SftInfo.ServerName, CompanyName);
            foreach (DataRow dr in MastDataViewEdit.Rows)
            {
                HorizonMainClass.CompanyInfo.CompanyName = dr["Company"].ToString().Trim();
                HorizonMainClass.CompanyInfo.FirmName = dr["FirmName"].ToString().Trim();
                HorizonMainClass.CompanyInfo.DoorNo = dr["DoorNo"].ToString().Trim();
                HorizonMainClass.CompanyInfo.Street = dr["Street"].ToString().Trim();
                HorizonMainClass.CompanyInfo.City = dr["City"].ToString().Trim();
                HorizonMainClass.CompanyInfo.District = dr["District"].ToString().Trim();
                HorizonMainClass.CompanyInfo.State = dr["State"].ToString().Trim();
                HorizonMainClass.CompanyInfo.StateCode = dr["StateCode"].ToString().Trim();
                HorizonMainClass.CompanyInfo.StateId = Convert.ToInt32(dr["StateId"].ToString().Trim());
                HorizonMainClass.CompanyInfo.Country = dr["Country"].ToString().Trim();

                HorizonMainClass.CompanyInfo.PinCode = dr["PinCode"].ToString().Trim();
                HorizonMainClass.CompanyInfo.Phone1 = dr["Phone1"].ToString().Trim();
                HorizonMainClass.CompanyInfo.Phone2 = dr["Phone2"].ToString().Trim();
                HorizonMainClass.CompanyInfo.Phone3 = dr["Phone3"].ToString().Trim();
                HorizonMainClass.CompanyInfo.Fax = dr["Fax"].ToString().Trim();
                HorizonMainClass.CompanyInfo.Email = dr["Email"].ToString().Trim();
                HorizonMainClass.CompanyInfo.WebSite = dr["WebSite"].ToString().Trim();
                HorizonMainClass.CompanyInfo.Tin = dr["TIN"].ToString().Trim();
                HorizonMainClass.CompanyInfo.Cst = dr["CST"].ToString().Trim();
                HorizonMainClass.CompanyInfo.FoodLic = dr["FlicNo"].ToString().Trim();
                HorizonMainClass.CompanyInfo.DrugLic = dr["DlicNo"].ToString().Trim();
                HorizonMainClass.CompanyInfo.ExciseRegNo = dr["ExciseRegNo"].ToString().Trim();
                HorizonMainClass.CompanyInfo.GSTIN = dr["GSTIN"].ToString().Trim();
                HorizonMainClass.CompanyInfo.BooksFromDate = Convert.ToDateTime(dr["BooksFromDate"].ToString()); ;
                HorizonMainClass.CompanyInfo.FinYearBegining = Convert.ToDateTime(dr["FinYearBegining"].ToString());
                HorizonMainClass.CompanyInfo.FinYrCd = dr["FinYrCd"].ToString().Trim();
                HorizonMainClass.CompanyInfo.DBname = dr["DBname"].ToString().Trim();
                HorizonMainClass.CompanyInfo.TallySyncName = "";
                HorizonMainClass.CompanyInfo.CurrentDatabaseVersion = "";
                HorizonMainClass.CompanyInfo.CurrentExecutableVersion = "";
                HorizonMainClass.CompanyInfo.LastUpdateDate = "";

                HorizonMainClass.CompanyInfo.FldMaxlicencekey = "";
                HorizonMainClass.CompanyInfo.FldMaxcustomerIdentification = "";
                HorizonMainClass.CompanyInfo.FldMaxwebserviceAddress = "";
                HorizonMainClass.CompanyInfo.FldMaxDistributorName = "";
                HorizonMainClass.CompanyInfo.ListName = "";
                // chknext is set inside the loop, so only a fetch that returns rows leads to the
                // switch and login below.
                HorizonMainClass.CompanyInfo.SaveMode = ""; chknext = true;
            }
            if (chknext)
            {
                // DBName must be set before CnString is rebuilt, since the string is built from
                // it.
                HorizonMainClass.SftInfo.DBName = HorizonMainClass.CompanyInfo.DBname;
                HorizonMainClass.CnString = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + HorizonMainClass.SftInfo.DBName + ";Connection Timeout=7200";
                HorizonMainClass.CompanyConfig = LoadComapnyConf(HorizonMainClass.CompanyConfig);
                frmLogin frmLog = new frmLogin();
                Application.Current.MainWindow = frmLog;
                frmLog.Show();
                this.Close();
            }
            return chknext;
        }

        /// <summary>
        /// Double-clicking a book opens it and moves on to login, the same as pressing Enter.
        /// </summary>
        private void SelectFirm_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            LoadFirm(true);
        }
        /// <summary>
        /// Loads the selected book into the global CompanyInfo, clearing the sync, version,
        /// licence, list-name and save-mode fields, and switches DBName and CnString to its
        /// database. With Loginflg true it also loads the company config and hands over to
        /// frmLogin. With false (year change and copy) it stays on this screen without reloading
        /// config. No selection changes nothing.
        /// </summary>
        private void LoadFirm(bool Loginflg = true)
        {
            if (SelectFirm.SelectedItem != null)
            {
                DataRowView SelRow = (DataRowView)SelectFirm.SelectedItem;
                MastDataViewEdit.Clear();
                MastDataViewEdit = Ap.CompanyEditData(HorizonMainClass.SftInfo.ServerName, (int)SelRow["Id"]);
                foreach (DataRow dr in MastDataViewEdit.Rows)
                {
                    HorizonMainClass.CompanyInfo.CompanyName = dr["Company"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.FirmName = dr["FirmName"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.DoorNo = dr["DoorNo"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.Street = dr["Street"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.City = dr["City"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.District = dr["District"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.State = dr["State"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.Country = dr["Country"].ToString().Trim();

                    HorizonMainClass.CompanyInfo.PinCode = dr["PinCode"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.Phone1 = dr["Phone1"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.Phone2 = dr["Phone2"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.Phone3 = dr["Phone3"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.Fax = dr["Fax"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.Email = dr["Email"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.WebSite = dr["WebSite"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.Tin = dr["TIN"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.Cst = dr["CST"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.FoodLic = dr["FlicNo"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.DrugLic = dr["DlicNo"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.ExciseRegNo = dr["ExciseRegNo"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.GSTIN = dr["GSTIN"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.StateCode = dr["StateCode"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.StateName = dr["StateName"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.StateId = Convert.ToInt32(dr["StateId"].ToString().Trim());
                    HorizonMainClass.CompanyInfo.BooksFromDate = Convert.ToDateTime(dr["BooksFromDate"].ToString()); ;
                    HorizonMainClass.CompanyInfo.FinYearBegining = Convert.ToDateTime(dr["FinYearBegining"].ToString());
                    HorizonMainClass.CompanyInfo.FinYrCd = dr["FinYrCd"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.DBname = dr["DBname"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.TallySyncName = "";
                    HorizonMainClass.CompanyInfo.CurrentDatabaseVersion = "";
                    HorizonMainClass.CompanyInfo.CurrentExecutableVersion = "";
                    HorizonMainClass.CompanyInfo.LastUpdateDate = "";

                    HorizonMainClass.CompanyInfo.FldMaxlicencekey = "";
                    HorizonMainClass.CompanyInfo.FldMaxcustomerIdentification = "";
                    HorizonMainClass.CompanyInfo.FldMaxwebserviceAddress = "";
                    HorizonMainClass.CompanyInfo.FldMaxDistributorName = "";
                    HorizonMainClass.CompanyInfo.ListName = "";
                    HorizonMainClass.CompanyInfo.SaveMode = "";
                }
                // Shows the loaded book's name on this screen, which matters when Loginflg is
                // false and the window stays open.
                this.txtBookName.Text = HorizonMainClass.CompanyInfo.CompanyName;
                HorizonMainClass.SftInfo.DBName = HorizonMainClass.CompanyInfo.DBname;
                HorizonMainClass.CnString = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + HorizonMainClass.SftInfo.DBName + ";Connection Timeout=7200";
                
                if (Loginflg)
                {
                    HorizonMainClass.CompanyConfig = LoadComapnyConf(HorizonMainClass.CompanyConfig);
                    frmLogin frmLog = new frmLogin();
                    // The login window is made the application's main window before this one
                    // closes.
                    Application.Current.MainWindow = frmLog;
                    frmLog.Show();
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Enter on the destination list captures the migration target: its database name, plus the
        /// BooksFromDate and FinYrCd later passed to the ledger and item steps.
        /// </summary>
        private void SelectDestinationFirm_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                MigrateToDb = string.Empty;
                DataRowView SelRow = (DataRowView)SelectDestinationFirm.SelectedItem;
                if (SelRow == null) { return; }
                MastDataViewEdit.Clear();
                MastDataViewEdit = Ap.CompanyEditData(HorizonMainClass.SftInfo.ServerName, (int)SelRow["Id"]);
                foreach (DataRow dr in MastDataViewEdit.Rows)
                {
                    this.txtMirateToFirmName.Text = dr["Company"].ToString().Trim();
                    MigrateToDb = dr["DBname"].ToString().Trim();
                    SourceDbOpnDate = Convert.ToDateTime(dr["BooksFromDate"].ToString());
                    // FinYrCd must hold an integer string, or this conversion throws.
                    SourceDbFinYear = Convert.ToInt32(dr["FinYrCd"].ToString().Trim());
                }
            }
        }

        /// <summary>
        /// Enter on the source list captures the database to migrate from and shows its name.
        /// </summary>
        private void SelectSourceFirm_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                MigrateFromDb = string.Empty;
                DataRowView SelRow = (DataRowView)SelectSourceFirm.SelectedItem;
                if (SelRow == null) { return; }
                MastDataViewEdit.Clear();
                MastDataViewEdit = Ap.CompanyEditData(HorizonMainClass.SftInfo.ServerName, (int)SelRow["Id"]);
                foreach (DataRow dr in MastDataViewEdit.Rows)
                {
                    this.txtMigrateFromFirmName.Text = dr["Company"].ToString().Trim();
                    MigrateFromDb = dr["DBname"].ToString().Trim();
                }
            }
        }

        /// <summary>
        /// Copies data from the source book's database into the destination's. The check looks at
        /// the two name boxes, not the captured database names. The active connection and config
        /// are switched to the destination first. Each step runs in turn; a true return only
        /// updates the status label, and a false one does not stop later steps. Ends by resetting
        /// the form and showing tab 2.
        /// </summary>
        private void cmdMigrate_Click(object sender, RoutedEventArgs e)
        {
            if (this.txtMigrateFromFirmName.Text.Trim() != ""
                && this.txtMirateToFirmName.Text.Trim() != "")
            {
                HorizonMainClass.SftInfo.DBName = MigrateToDb;
                HorizonMainClass.CnString = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + HorizonMainClass.SftInfo.DBName + ";Connection Timeout=7200";
                // The config load follows the CnString rebuild, so the destination's configuration
                // is the one loaded.
                HorizonMainClass.CompanyConfig = LoadComapnyConf(HorizonMainClass.CompanyConfig);

                if (Mig.MigrateKVatGroups(MigrateFromDb, MigrateToDb)) { LblMigrateStatus.Content = "KVAT Group"; }
                if (Mig.MigrateUserList(MigrateFromDb, MigrateToDb)) { LblMigrateStatus.Content = "User List"; }
                if (Mig.MigrateCompanyConfig(MigrateFromDb, MigrateToDb)) { LblMigrateStatus.Content = "Company Configuration"; }
                if (Mig.MigrateUserScreenRights(MigrateFromDb, MigrateToDb)) { LblMigrateStatus.Content = "User Screen Access Rights"; }
                if (Mig.MigrateUserSplRights(MigrateFromDb, MigrateToDb)) { LblMigrateStatus.Content = "User Special Rights"; }
                if (Mig.MigrateTransactionSeries(MigrateFromDb, MigrateToDb)) { LblMigrateStatus.Content = "Series"; }
                // Ledger and item steps get the opening date and year captured from the
                // destination firm's row.
                if (Mig.MigrateLedgerMaster(MigrateFromDb, MigrateToDb, SourceDbOpnDate, SourceDbFinYear)) { LblMigrateStatus.Content = "Ledgers Complete"; }
                if (Mig.MigrateTaxConfig(MigrateFromDb, MigrateToDb)) { LblMigrateStatus.Content = "Tax Config"; }
                if (Mig.MigrateItemMaster(MigrateFromDb, MigrateToDb, SourceDbOpnDate, SourceDbFinYear)) { LblMigrateStatus.Content = "Items Complete"; }
                if (Mig.MigrateItemBarCode(MigrateFromDb, MigrateToDb)) { LblMigrateStatus.Content = "Item Barcode"; }
                if (Mig.MigrateItemPriceList(MigrateFromDb, MigrateToDb)) { LblMigrateStatus.Content = "Item Price List"; }
                if (Mig.MigrateUnitList(MigrateFromDb, MigrateToDb)) { LblMigrateStatus.Content = "Update Units"; }
                if (Mig.MigrateSalesOrderVouchers(MigrateFromDb, MigrateToDb)) { LblMigrateStatus.Content = "Sales Order Complete"; }
                MessageBox.Show("Process Complete");
                // The status label is cleared once the completion message is dismissed.
                LblMigrateStatus.Content = string.Empty;
            }
            else
            {
                MessageBox.Show("Insufficient Parameters");
            }
            this.ReFreshScreen();
            this.MainTabMenu.SelectedIndex = 2;
        }
        /// <summary>
        /// Same flow as YearChange_Click with a different step list. A KVAT group step runs first,
        /// the item-wise stock step is left out, and batch-wise stock runs after the price list.
        /// </summary>
        private void CreateCopy_Click(object sender, RoutedEventArgs e)
        {
            string SrcDb = string.Empty;
            LoadFirm(false);
            SrcDb = HorizonMainClass.CompanyInfo.DBname;
            // Cleared before the dialog so only a fresh confirmation sets it again.
            HorizonMainClass.CompanyInfo.CreatFlg = false;
            if (HorizonMainClass.CompanyInfo.CompanyName != null)
            {
                DataStructs.Company nwCmp = new DataStructs.Company();
                nwCmp = DlgNewFirm.ShowHandlerDialog("New Book Info", HorizonMainClass.CompanyInfo);
                if (nwCmp.CreatFlg)
                {
                    LstName = Util.Listname(nwCmp.CompanyName);
                    nwCmp.ListName = LstName;
                    nwCmp.SaveMode = "SAVE";
                    MessageBox.Show("Please Wait");
                    if (Ap.SaveCompany(nwCmp, HorizonMainClass.SftInfo.ServerName))
                    {
                        MessageBox.Show("Database Created / Updating Masters");
                        // From here on, DBName, CnString and CompanyConfig point at the new book's
                        // database rather than the source one.
                        HorizonMainClass.SftInfo.DBName = nwCmp.ListName;
                        HorizonMainClass.CnString = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + HorizonMainClass.SftInfo.DBName + ";Connection Timeout=7200";
                        HorizonMainClass.CompanyConfig = LoadComapnyConf(HorizonMainClass.CompanyConfig);
                        if (Mig.MigrateKVatGroups(SrcDb, nwCmp.ListName)) { LblMigrateStatus.Content = "KVAT Group"; }                         
                        if (Mig.MigrateUserList(SrcDb, nwCmp.ListName)) { LblMigrateStatus.Content = "User List"; }
                        if (Mig.MigrateCompanyConfig(SrcDb, nwCmp.ListName)) { LblMigrateStatus.Content = "Company Configuration"; }
                        if (Mig.MigrateUserScreenRights(SrcDb, nwCmp.ListName)) { LblMigrateStatus.Content = "User Screen Access Rights"; }
                        if (Mig.MigrateUserSplRights(SrcDb, nwCmp.ListName)) { LblMigrateStatus.Content = "User Special Rights"; }
                        if (Mig.MigrateTransactionSeries(SrcDb, nwCmp.ListName)) { LblMigrateStatus.Content = "Series"; }
                        if (Mig.MigrateLedgerMaster(SrcDb, nwCmp.ListName, nwCmp.BooksFromDate, Convert.ToInt32(nwCmp.FinYrCd))) { LblMigrateStatus.Content = "Ledgers Complete"; }
                        if (Mig.MigrateItemMaster(SrcDb, nwCmp.ListName, nwCmp.BooksFromDate, Convert.ToInt32(nwCmp.FinYrCd))) { LblMigrateStatus.Content = "Items Complete"; }
                        if (Mig.MigrateItemBarCode(SrcDb, nwCmp.ListName)) { LblMigrateStatus.Content = "Item Barcode"; }
                        if (Mig.MigrateItemPriceList(SrcDb, nwCmp.ListName)) { LblMigrateStatus.Content = "Item Price List"; }
                        // Batch-wise stock is migrated using the new book's opening date and year
                        // code.
                        if (Mig.MigrateItemBatchWiseStock(SrcDb, nwCmp.ListName, nwCmp.BooksFromDate, Convert.ToInt32(nwCmp.FinYrCd))) { LblMigrateStatus.Content = "Item Batch Wise Stock"; }
                        if (Mig.MigrateUnitList(SrcDb, nwCmp.ListName)) { LblMigrateStatus.Content = "Update Units"; }
                        MessageBox.Show("Process Complete");
                    }
                    // Runs after any confirmed dialog, even when the save failed.
                    ReFreshScreen();
                }
            }
            else
            {
                MessageBox.Show("Please Select The Firm");
            }
        }
    }
}
