/*
 * Runs the company-book screen, which lets the user create, edit and delete company records, open
 * a company, restore a backup into one, copy masters from one company database to another, start a
 * new year or a copy from an existing book, and check for updates. The constructor loads the
 * application and licence state and then either opens the auto-load company or picks a tab. Focus
 * handlers fill the shared DispGridData with a company or state list, key handlers filter it, and
 * Enter on a grid row fills the form through LoadScreenData; cmdSave_Click reads the form back
 * into SaveCompany. LoadFirm and AutoLoadFirm copy a book row into HorizonMainClass.CompanyInfo,
 * point HorizonMainClass.CnString at its database and hand over to the login or main window.
 * Restore and migration need their Enter-key selection handlers to run first, because those
 * handlers set the database-name fields the buttons read.
 */
using Scrypt;
using Horizon_Iris_GST_Connector;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace LanvoLor
{
    public partial class frmCompanyUAE : HWindow
    {
        /// <summary>
        /// Static, so one routed command instance is shared by every instance of this window.
        /// </summary>
        public static RoutedCommand cmdHotKeysHandler = new RoutedCommand();

        /// <summary>
        /// Lookup table behind both DisplayGrid and SearchDataGrid. Each focus handler replaces it
        /// and each key handler filters it, so its contents depend on which bound text box last
        /// took focus.
        /// </summary>
        private DataTable DispGridData = new DataTable();

        /// <summary>
        /// Company Id of the restore target. SelectFirmToRestore_PreviewKeyDown_1 sets it,
        /// cmdRestore_Click reads it and ReFreshScreen sets it back to 0.
        /// </summary>
        private int DestinationCmpId = 0;

        /// <summary>
        /// Database name of the restore target. cmdRestore_Click refuses to run while it is empty,
        /// and it starts empty again after every ReFreshScreen.
        /// </summary>
        private string DestinationDb = string.Empty;

        /// <summary>
        /// Target database for cmdMigrate_Click, set when Enter is pressed in
        /// SelectDestinationFirm.
        /// </summary>
        private string MigrateToDb = string.Empty;

        /// <summary>
        /// Source database for cmdMigrate_Click, set when Enter is pressed in SelectSourceFirm.
        /// </summary>
        private string MigrateFromDb = string.Empty;

        /// <summary>
        /// Financial-year code passed to the ledger and item migrations. It is read from the
        /// destination firm's row in SelectDestinationFirm_PreviewKeyDown, not from the source
        /// firm's row.
        /// </summary>
        private int SourceDbFinYear = 0;

        /// <summary>
        /// Opening date passed to the ledger and item migrations. It comes from the destination
        /// row's BooksFromDate, and ReFreshScreen resets it to the current time.
        /// </summary>
        private DateTime SourceDbOpnDate = DateTime.Now;

        /// <summary>
        /// Scratch table reused by every company or user lookup in this window. Each lookup clears
        /// it and then replaces it, so a row loaded by one handler does not survive the next
        /// lookup.
        /// </summary>
        private DataTable MastDataViewEdit = new DataTable();

        /// <summary>
        /// Helper for keyboard focus flow, grid formatting and row filtering, shared by all
        /// text-box and grid handlers.
        /// </summary>
        private WindowControlFlow WinCntrl = new WindowControlFlow();

        /// <summary>
        /// Data access for the book list, company save, restore and database structure checks.
        /// Every call passes HorizonMainClass.SftInfo.ServerName.
        /// </summary>
        private ApplicationLoader Ap = new ApplicationLoader();

        /// <summary>
        /// Runs the per-table migration steps used by cmdMigrate_Click, YearChange_Click and
        /// CreateCopy_Click.
        /// </summary>
        private SplitData Mig = new SplitData();

        /// <summary>
        /// Supplies Listname, the error logger and the version-file reader.
        /// </summary>
        private HUtil Util = new HUtil();

        /// <summary>
        /// Filled by LoadUserData and passed to whichever main window LoadFirm opens in the Lite
        /// path.
        /// </summary>
        private CurrentUser UserInfo = new CurrentUser();

        /// <summary>
        /// Save helper held by the window.
        /// </summary>
        private SaveData Save = new SaveData();

        /// <summary>
        /// One Company object is reused across saves. StateCode and DBname on it are set only by
        /// ReFreshScreen, the state grid and LoadScreenData, because cmdSave_Click has no form
        /// fields for them.
        /// </summary>
        private Company SaveCompany = new Company();

        /// <summary>
        /// Most recent list name, worked out from a company name with Util.Listname.
        /// </summary>
        private string LstName = "";

        /// <summary>
        /// Sets up the window, licence status and captions, then either opens the configured
        /// company directly or shows the tab that suits the loader result.
        /// </summary>
        public frmCompanyUAE()
        {
            // Result of Ap.AppLoader. Zero selects tab 0; any other value selects tab 2 and binds
            // the book list to both firm combos.
            int AppFlag = 0;
            InitializeComponent();
            // Gives the new-book dialog its host grid; YearChange_Click and CreateCopy_Click open
            // that dialog later.
            this.DlgNewFirm.SetParent(this.MainGrid);
            AppFlag = this.Ap.AppLoader();
            LocalLicValidation Lic = new LocalLicValidation();
            // The licence result is stored globally. When it is false, the title gets the "
            // Educational Version" suffix a few lines below.
            HorizonMainClass.SftInfo.LICStatus = Lic.CheckLic();
            base.Title = HorizonMainClass.AppConf.ApplicationName;
            // The version and release date are appended to whatever text the XAML gave these
            // status-bar labels.
            this.StbReleaseDate.Content = this.StbReleaseDate.Content.ToString() + HorizonMainClass.VerInfo.ReleaseDate;
            this.StbVerName.Content = this.StbVerName.Content.ToString() + HorizonMainClass.VerInfo.Version;
            this.StbUpdateURl.Content = HorizonMainClass.AppConf.CompanyDomain.ToLower();
            if (!HorizonMainClass.SftInfo.LICStatus)
            {
                base.Title = base.Title.ToString() + " Educational Version";
            }
            // An empty AUTOLOADCOMPANY skips straight to the tab choice. If a name is set,
            // AutoLoadFirm looks it up and closes this window when it finds a row, so the tab
            // choice inside only runs when no row came back.
            if (HorizonMainClass.SftInfo.AUTOLOADCOMPANY != "")
            {
                if (!AutoLoadFirm(HorizonMainClass.SftInfo.AUTOLOADCOMPANY))
                {
                    if (AppFlag == 0)
                    {
                        this.MainTabMenu.SelectedIndex = 0;
                    }
                    else
                    {
                        this.MainTabMenu.SelectedIndex = 2;
                        this.SelectFirm.ItemsSource = Ap.AppBookDet(HorizonMainClass.SftInfo.ServerName).DefaultView;
                        this.SelectFirmToRestore.ItemsSource = Ap.AppBookDet(HorizonMainClass.SftInfo.ServerName).DefaultView;
                    }
                }
            }
            else
            {
                // Same tab choice as in the auto-load branch, used when no auto-load company is
                // configured.
                if (AppFlag == 0)
                {
                    this.MainTabMenu.SelectedIndex = 0;
                }
                else
                {
                    this.MainTabMenu.SelectedIndex = 2;
                    this.SelectFirm.ItemsSource = Ap.AppBookDet(HorizonMainClass.SftInfo.ServerName).DefaultView;
                    this.SelectFirmToRestore.ItemsSource = Ap.AppBookDet(HorizonMainClass.SftInfo.ServerName).DefaultView;
                }
            }
        }

        /// <summary>
        /// Writes the form into SaveCompany and sends it to Ap.SaveCompany as SAVE, UPDATE or
        /// DELETE. The mode follows the button caption, which ReFreshScreen sets to "Save" and a
        /// loaded row sets to "Update"; a ticked delete box overrides both. On success the form is
        /// reset and tab 2 is shown.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            // The progress ring is shown for the whole save; the finally block hides it on every
            // path, including an early return or an exception.
            this.AddProgress.Visibility = Visibility.Visible;
            string ActionCall = "";
            ActionCall = this.cmdSave.Content.ToString();
            try
            {
                // With a blank company name nothing is saved, but the finally block still runs.
                if (this.txtNewBookName.Text.Trim() != "")
                {
                    // The list name comes from the same Util.Listname helper that GetFilterStr
                    // uses, so search filters compare against stored names in the same form.
                    this.LstName = this.Util.Listname(this.txtNewBookName.Text.ToString());
                    // txtCode.Tag holds the record Id set by LoadScreenData. Convert.ToInt32 turns
                    // a null Tag into 0.
                    SaveCompany.Id = Convert.ToInt32(this.txtCode.Tag);
                    SaveCompany.CompanyName = this.txtNewBookName.Text.Trim();
                    SaveCompany.ListName = LstName;
                    SaveCompany.FirmName = this.txtNewFirm.Text.Trim();
                    SaveCompany.DoorNo = this.txtDoorNo.Text.Trim();
                    SaveCompany.Street = this.txtStreet.Text.Trim();
                    SaveCompany.City = this.txtCity.Text.Trim();
                    SaveCompany.District = this.txtDistrict.Text.Trim();
                    SaveCompany.State = this.txtState.Text.Trim();
                    // State and StateName both take the text of the state box. LoadScreenData
                    // fills that box from StateName last, so a loaded record round-trips its state
                    // name.
                    SaveCompany.StateName = this.txtState.Text.Trim();
                    // StateId comes from the Tag, which is "1" after ReFreshScreen, column 1 of a
                    // picked state row, or StateId from a loaded record. A null Tag throws here;
                    // the catch below logs it.
                    SaveCompany.StateId = Convert.ToInt32(this.txtState.Tag.ToString());
                    SaveCompany.Country = this.txtCountry.Text.Trim();
                    SaveCompany.PinCode = this.txtPinCode.Text.Trim();
                    SaveCompany.Phone1 = this.txtPhone1.Text.Trim();
                    SaveCompany.Phone2 = this.txtPhone2.Text.Trim();
                    SaveCompany.Phone3 = this.txtPhone3.Text.Trim();
                    SaveCompany.Fax = this.txtFax.Text.Trim();
                    SaveCompany.Email = this.txtEmail.Text.Trim();
                    SaveCompany.WebSite = this.txtWebSite.Text.Trim();
                    SaveCompany.Tin = this.txtTin.Text.Trim();
                    SaveCompany.Cst = txtCst.Text.Trim();
                    SaveCompany.FoodLic = this.txtFoodLicNo.Text.Trim();
                    SaveCompany.DrugLic = this.txtDrugLicNo.Text.Trim();
                    SaveCompany.ExciseRegNo = txtExciseLicNo.Text.Trim();
                    SaveCompany.GSTIN = txtGSTIN.Text.Trim();
                    // Convert.ToDateTime on an unset picker value gives DateTime.MinValue instead
                    // of throwing.
                    SaveCompany.FinYearBegining = Convert.ToDateTime(this.DtpFinancialYearFromDate.SelectedDate);
                    SaveCompany.BooksFromDate = Convert.ToDateTime(this.DtpBooksFromDate.SelectedDate);
                    // The year code is the calendar year of the financial-year start; for example,
                    // a start of 1 April 2024 gives "2024".
                    SaveCompany.FinYrCd = SaveCompany.FinYearBegining.Year.ToString();
                    if (ActionCall == "Save")
                    {
                        SaveCompany.SaveMode = "SAVE";
                    }
                    else
                    {
                        SaveCompany.SaveMode = "UPDATE";
                    }
                    // The window is disabled while the save runs and is enabled again in the
                    // finally block, which also hides the progress ring.
                    this.IsEnabled = false;
                    // Checked after the Save/Update choice, so a ticked delete box wins over
                    // either caption.
                    if (this.chkDelete.IsChecked == true)
                    {
                        SaveCompany.SaveMode = "DELETE";
                    }
                    // On failure the message is shown and the method returns early; the finally
                    // block still re-enables the window and hides the ring, but the form is not
                    // reset.
                    if (!this.Ap.SaveCompany(this.SaveCompany, HorizonMainClass.SftInfo.ServerName))
                    {
                        MessageBox.Show("Save Failed");
                        return;
                    }
                    this.IsEnabled = true;
                    // Resets the form for a new entry and rebinds every firm combo, so a new or
                    // deleted book shows up in the lists.
                    this.ReFreshScreen();
                    this.MainTabMenu.SelectedIndex = 2;
                }
            }
            catch (Exception aEc)
            {
                // Messages that start with "##" are shown to the user as they are; any other
                // exception text goes to the error log.
                if (aEc.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(aEc.Message.ToString());
                }
                else
                {
                    this.Util.ErrLogger(aEc.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                }
            }
            finally
            {
                this.IsEnabled = true;
                this.AddProgress.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Handles keys on the form's text boxes. Enter moves to the next control, Back and Down
        /// hand control to DisplayGrid, and any other key on a grid-bound HTextBox re-filters
        /// DispGridData by the box's text, with no extra filter string.
        /// </summary>
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    this.WinCntrl.ControlEnterKeyFlowHandler(sender, this.DisplayGrid);
                }
                else if (e.Key == Key.Back)
                {
                    this.WinCntrl.ControlBackKeyFlowHandler(sender, this.DisplayGrid, this.DispGridData, "");
                }
                else if (e.Key == Key.Down)
                {
                    this.WinCntrl.ControlDownArrowFlowHandler(sender, this.DisplayGrid, this.DispGridData);
                }
                else if (sender is HTextBox)
                {
                    HTextBox SourceObj = (HTextBox)sender;
                    if (SourceObj.BoundToDataGrid)
                    {
                        this.WinCntrl.FilterDTableData(SourceObj, this.DisplayGrid, this.DispGridData, "");
                    }
                }
            }
            catch (Exception aEc)
            {
                this.Util.ErrLogger(aEc.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// When a bound HTextBox gets focus, loads the company or state list into DispGridData and
        /// shows it in DisplayGrid. GridContentName records which list it is, and
        /// KeyPressHandlerDataGrid uses that name to choose its Enter branch.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    // Resets the grid's row count before the new list is bound.
                    this.DisplayGrid.GridRowCount = 0;
                    HTextBox SourceObj = (HTextBox)sender;
                    // Selecting all the text means the first key typed replaces the old value.
                    SourceObj.IsEmpty = false;
                    SourceObj.SelectAll();
                    if (SourceObj.BoundToDataGrid)
                    {
                        // Clearing empties the rows of the previous table object, including any
                        // grid still bound to that object, before the field is pointed at a new
                        // list.
                        this.DispGridData.Clear();
                        this.DisplayGrid.GridContentName = SourceObj.GridDataName;
                        // Only "Company" and "State" load a list. For any other name the cleared
                        // table stays in place and the grid binds to it with no rows.
                        if (SourceObj.GridDataName == "Company")
                        {
                            this.DispGridData = this.Ap.CompanyList(HorizonMainClass.SftInfo.ServerName);
                        }
                        if (SourceObj.GridDataName == "State")
                        {
                            this.DispGridData = this.Ap.StateList(HorizonMainClass.SftInfo.ServerName);
                        }
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        // Formatting runs before filtering, so the column layout is set on the
                        // full list and the filter then narrows the rows to the current text.
                        this.WinCntrl.FormatDisplayGrid(this.DisplayGrid);
                        this.WinCntrl.FilterDTableData(SourceObj, this.DisplayGrid, this.DispGridData, "");
                        // Returning here skips the clear below, which is meant only for text boxes
                        // not bound to the grid.
                        return;
                    }
                    // A text box not bound to the grid empties the lookup rows, so the previous
                    // list does not stay visible while that box has focus.
                    this.DispGridData.Clear();
                }
            }
            catch (Exception aEc)
            {
                this.Util.ErrLogger(aEc.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Works like KeyPressHandler but for SearchDataGrid, and adds the ListName filter from
        /// GetFilterStr to both the Back-key flow and the per-key filtering.
        /// </summary>
        private void SearChTexBoxKeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    this.WinCntrl.ControlEnterKeyFlowHandler(sender, this.SearchDataGrid);
                }
                else if (e.Key == Key.Back)
                {
                    // The sender is cast to HTextBox without a type check here, unlike the
                    // filtering branch below.
                    this.WinCntrl.ControlBackKeyFlowHandler(sender, this.SearchDataGrid, this.DispGridData, this.GetFilterStr((HTextBox)sender));
                }
                else if (e.Key == Key.Down)
                {
                    this.WinCntrl.ControlDownArrowFlowHandler(sender, this.SearchDataGrid, this.DispGridData);
                }
                else if (sender is HTextBox)
                {
                    HTextBox SourceObj = (HTextBox)sender;
                    if (SourceObj.BoundToDataGrid)
                    {
                        this.WinCntrl.FilterDTableData(SourceObj, this.SearchDataGrid, this.DispGridData, this.GetFilterStr(SourceObj));
                    }
                }
            }
            catch (Exception aEc)
            {
                this.Util.ErrLogger(aEc.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// When the search box gets focus, loads the company search list into DispGridData, binds
        /// it to SearchDataGrid, sets its column layout and filters it by the box's current text.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    this.SearchDataGrid.GridRowCount = 0;
                    HTextBox SourceObj = (HTextBox)sender;
                    SourceObj.IsEmpty = false;
                    SourceObj.SelectAll();
                    if (SourceObj.BoundToDataGrid)
                    {
                        // Clears the rows of the table the other grid may still show before the
                        // field is replaced.
                        this.DispGridData.Clear();
                        this.SearchDataGrid.GridContentName = SourceObj.GridDataName;
                        this.DispGridData = this.Ap.CompanySearchList(HorizonMainClass.SftInfo.ServerName);
                        this.SearchDataGrid.ItemsSource = this.DispGridData.DefaultView;
                        // Must run after ItemsSource is set, because the columns it sizes only
                        // exist once the grid has generated them from the new table.
                        this.SearchTxtBoxFormatDisplayGrid();
                        this.WinCntrl.FilterDTableData(SourceObj, this.SearchDataGrid, this.DispGridData, this.GetFilterStr(SourceObj));
                    }
                    else
                    {
                        this.DispGridData.Clear();
                    }
                }
            }
            catch (Exception aEc)
            {
                this.Util.ErrLogger(aEc.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Applies a fixed layout by column position: columns 0, 2, 3 and 4 are sized and columns 1
        /// and 5 are hidden. It expects at least six columns; with fewer, the index throws, the
        /// error is logged, and the widths set before that point remain.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                this.SearchDataGrid.Columns[0].Width = 200.0;
                this.SearchDataGrid.Columns[1].Visibility = Visibility.Collapsed;
                this.SearchDataGrid.Columns[2].Width = 100.0;
                this.SearchDataGrid.Columns[3].Width = 100.0;
                this.SearchDataGrid.Columns[4].Width = 100.0;
                this.SearchDataGrid.Columns[5].Visibility = Visibility.Collapsed;
            }
            catch (Exception aEc)
            {
                this.Util.ErrLogger(aEc.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Returns the window to a blank new-entry state: control defaults, today's dates, the next
        /// book Id, the default state, cleared restore and migration selections, all four firm
        /// combos rebound to a fresh book list, and the button set back to "Save".
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                DataTable AppList = new DataTable();
                // A single book list is fetched and bound to all four firm combos below, so they
                // show the same rows.
                AppList = this.Ap.AppBookDet(HorizonMainClass.SftInfo.ServerName);
                GetChildControlsList GetControls = new GetChildControlsList();
                foreach (object ctrl in GetControls.GetChildren(this.MainGrid, 5))
                {
                    // ApplyDefaults runs on each control that GetChildren returns for MainGrid.
                    this.WinCntrl.ApplyDefaults(ctrl);
                }
                this.DtpBooksFromDate.DisplayDate = DateTime.Now;
                this.DtpFinancialYearFromDate.DisplayDate = DateTime.Now;
                this.DtpBooksFromDate.SelectedDate = DateTime.Now;
                this.DtpFinancialYearFromDate.SelectedDate = DateTime.Now;
                this.DtpEntryDate.SelectedDate = DateTime.Now;
                this.DtpEntryDate.DisplayDate = DateTime.Now;
                this.AddProgress.Visibility = Visibility.Hidden;
                // Only the Text of the code box is set to the next Id; cmdSave_Click reads the Id
                // from Tag, not from Text.
                this.txtCode.Text = Ap.GetNextBookId(HorizonMainClass.SftInfo.ServerName).ToString();
                // Default state Id "1" with state code "NA" holds until a state row is picked or a
                // record is loaded.
                this.txtState.Tag = "1";
                SaveCompany.StateCode = "NA";
                // Clearing these means a restore or migration cannot use a database picked before
                // the reset.
                this.SourceDbFinYear = 0;
                this.SourceDbOpnDate = DateTime.Now;
                this.DestinationCmpId = 0;
                this.DestinationDb = string.Empty;
                this.MigrateFromDb = string.Empty;
                this.MigrateToDb = string.Empty;
                this.SelectFirm.ItemsSource = AppList.DefaultView;
                this.SelectFirmToRestore.ItemsSource = AppList.DefaultView;
                this.SelectDestinationFirm.ItemsSource = AppList.DefaultView;
                this.SelectSourceFirm.ItemsSource = AppList.DefaultView;
                // Resetting the caption puts the next cmdSave_Click into SAVE mode.
                this.cmdSave.Content = "Save";
                this.SelectFirm.Focus();
            }
            catch (Exception aEc)
            {
                this.Util.ErrLogger(aEc.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Handles keys in DisplayGrid. Enter on a company row loads that company into the form for
        /// editing; Enter on a state row copies the state's name, Id and code into the state box
        /// and the save record. Back returns focus to the text box that owns the list.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                // Finds the text box inside AddDataGrid whose list is showing, using the grid's
                // current content name.
                HTextBox SourceObj = this.WinCntrl.GetSourceTextbox(this.AddDataGrid, this.DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    int DataGridSelId = 0;
                    e.Handled = true;
                    if (this.DisplayGrid.GridContentName == "Company")
                    {
                        // The flow handler returns the chosen row's Id; 0 means no company is
                        // loaded and the form is left unchanged.
                        DataGridSelId = this.WinCntrl.DataGridEnterKeyFlowHandler(SourceObj, this.DisplayGrid);
                        if (DataGridSelId != 0)
                        {
                            this.LoadScreenData(Convert.ToInt32(DataGridSelId), this.DisplayGrid.GridContentName);
                            // Switching the caption makes the next save an UPDATE of this record.
                            this.cmdSave.Content = "Update";
                            // Clearing the content name stops a later Enter in the grid from
                            // loading the same company again.
                            this.DisplayGrid.GridContentName = string.Empty;
                            SourceObj.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                    }
                    else if (this.DisplayGrid.GridContentName == "State")
                    {
                        // State rows are read by position: column 0 is the name shown in the box,
                        // column 1 the Id kept in its Tag, and column 3 the state code. If the
                        // current cell's item is not a DataRowView, dr is null and the exception
                        // is logged.
                        DataRowView dr = this.DisplayGrid.CurrentCell.Item as DataRowView;
                        string Str = string.Empty;
                        string Str1 = string.Empty;
                        Str = dr.Row[0].ToString();
                        Str1 = dr.Row[1].ToString();
                        SourceObj.Text = Str.Trim();
                        SourceObj.Tag = Str1.Trim();
                        // The state code goes both to the global CompanyInfo and to SaveCompany,
                        // so the next save carries it even though the form has no field for it.
                        HorizonMainClass.CompanyInfo.StateCode = dr.Row[3].ToString().Trim();
                        SaveCompany.StateCode = dr.Row[3].ToString().Trim();
                    }
                }
                else if (e.Key == Key.Back)
                {
                    // Marking the key handled stops the grid's own Back handling; the flag on the
                    // grid is set before focus goes back to the text box.
                    e.Handled = true;
                    this.DisplayGrid.IsEnterKeyPressed = true;
                    SourceObj.Focus();
                }
            }
            catch (Exception aEc)
            {
                this.Util.ErrLogger(aEc.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Handles keys in SearchDataGrid. Its source box is always txtSearch and its rows are
        /// treated as companies, so Enter loads the chosen company into the form for editing and
        /// moves focus to AddData.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox SourceObj = this.txtSearch;
                if (e.Key == Key.Return)
                {
                    int DataGridSelId = 0;
                    e.Handled = true;
                    // The content name is forced to "Company" before the flow handler runs,
                    // because search rows always stand for companies.
                    this.SearchDataGrid.GridContentName = "Company";
                    DataGridSelId = this.WinCntrl.DataGridEnterKeyFlowHandler(SourceObj, this.SearchDataGrid);
                    if (DataGridSelId != 0)
                    {
                        this.LoadScreenData(Convert.ToInt32(DataGridSelId), "Company");
                        this.cmdSave.Content = "Update";
                        // Cleared after loading so a second Enter does not reload the same row.
                        this.SearchDataGrid.GridContentName = string.Empty;
                        this.AddData.Focus();
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    this.SearchDataGrid.IsEnterKeyPressed = true;
                    SourceObj.Focus();
                }
            }
            catch (Exception aEc)
            {
                this.Util.ErrLogger(aEc.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Fetches one company by Id and copies its columns into the form, the code box's Tag,
        /// LstName and SaveCompany. If several rows come back, the last one wins; if none come
        /// back, the form keeps its current values.
        /// </summary>
        private void LoadScreenData(int Id, string GridContent)
        {
            try
            {
                this.MastDataViewEdit.Clear();
                this.MastDataViewEdit = this.Ap.CompanyEditData(HorizonMainClass.SftInfo.ServerName, Id);
                foreach (DataRow dr in this.MastDataViewEdit.Rows)
                {
                    // The Id goes into Tag as an int and into Text as a string; cmdSave_Click
                    // reads the Tag.
                    this.txtCode.Tag = Convert.ToInt32(dr["Id"].ToString());
                    this.txtCode.Text = dr["Id"].ToString().Trim();
                    this.LstName = dr["ListName"].ToString().Trim();
                    this.txtNewBookName.Text = dr["Company"].ToString().Trim();
                    this.txtNewFirm.Text = dr["FirmName"].ToString().Trim();
                    this.txtDoorNo.Text = dr["DoorNo"].ToString().Trim();
                    this.txtStreet.Text = dr["Street"].ToString().Trim();
                    this.txtCity.Text = dr["City"].ToString().Trim();
                    this.txtDistrict.Text = dr["District"].ToString().Trim();
                    // The state box is written twice; the StateName value below overwrites this
                    // State value.
                    this.txtState.Text = dr["State"].ToString().Trim();
                    this.txtCountry.Text = dr["Country"].ToString().Trim();
                    this.txtPinCode.Text = dr["PinCode"].ToString().Trim();
                    this.txtPhone1.Text = dr["Phone1"].ToString().Trim();
                    this.txtPhone2.Text = dr["Phone2"].ToString().Trim();
                    this.txtPhone3.Text = dr["Phone3"].ToString().Trim();
                    this.txtFax.Text = dr["Fax"].ToString().Trim();
                    this.txtEmail.Text = dr["Email"].ToString().Trim();
                    this.txtWebSite.Text = dr["WebSite"].ToString().Trim();
                    this.txtTin.Text = dr["TIN"].ToString().Trim();
                    this.txtCst.Text = dr["CST"].ToString().Trim();
                    this.txtFoodLicNo.Text = dr["FlicNo"].ToString().Trim();
                    this.txtDrugLicNo.Text = dr["DlicNo"].ToString().Trim();
                    this.txtExciseLicNo.Text = dr["ExciseRegNo"].ToString().Trim();
                    this.txtGSTIN.Text = dr["GSTIN"].ToString().Trim();
                    this.txtState.Text = dr["StateName"].ToString().Trim();
                    // Tag holds the state Id as a string; cmdSave_Click converts it back with
                    // Convert.ToInt32.
                    this.txtState.Tag = dr["StateId"].ToString().Trim();
                    SaveCompany.StateCode = dr["StateCode"].ToString().Trim();
                    // The database name and state code have no form field, so they are kept on
                    // SaveCompany for the next update.
                    SaveCompany.DBname = dr["DbName"].ToString().Trim();
                    // A DBNull date becomes an empty string, and Convert.ToDateTime throws on it;
                    // the error is logged, and the fields set before this line keep their new
                    // values.
                    this.DtpBooksFromDate.SelectedDate = Convert.ToDateTime(dr["BooksFromDate"].ToString());
                    this.DtpFinancialYearFromDate.SelectedDate = Convert.ToDateTime(dr["FinYearBegining"].ToString());
                }
            }
            catch (Exception aEc)
            {
                this.Util.ErrLogger(aEc.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Resets the form and then closes the window.
        /// </summary>
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            this.ReFreshScreen();
            this.txtCode.Focus();
            this.Close();
        }

        /// <summary>
        /// Puts the window into its new-entry state when it loads. ReFreshScreen gives focus to
        /// SelectFirm, and this handler then moves it to txtCode.
        /// </summary>
        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            this.ReFreshScreen();
            this.txtCode.Focus();
        }

        /// <summary>
        /// Builds a DataTable row filter on ListName. The typed text goes through the same Listname
        /// conversion used when companies are saved, and is wrapped in % wildcards so it matches
        /// anywhere in the stored name.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            return "ListName like '%" + this.Util.Listname(Input.Text) + "%'";
        }

        /// <summary>
        /// Enter on the firm list opens the selected company and continues to login.
        /// </summary>
        private void SelectFirm_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                LoadFirm(true);
            }
        }

        /// <summary>
        /// Fills a CompanyConf by reflection: each public property takes the boolean stored under
        /// its own name in the company configuration table, and a missing parameter gives false.
        /// Convert.ChangeType adapts that boolean to the property's type. Every caller in this file
        /// sets HorizonMainClass.CnString just before calling.
        /// </summary>
        internal static CompanyConf LoadComapnyConf(CompanyConf DataStr)
        {
            FetchData fd = new FetchData();
            DataTable tblConfig = new DataTable();
            string val = string.Empty;
            tblConfig = fd.GetCompConfig();
            foreach (PropertyInfo prop in DataStr.GetType().GetProperties())
            {
                val = prop.Name;
                // For example, a property named AllowMinusStock takes ParVal from the row whose
                // Parameter is "AllowMinusStock", or false when no such row exists.
                prop.SetValue(DataStr, Convert.ChangeType(GetStrVal(tblConfig, val), prop.PropertyType), null);
            }
            return DataStr;
        }

        /// <summary>
        /// Looks up the ParVal column of the row whose Parameter equals FldName and casts it to
        /// bool. An absent parameter returns false; a DBNull value would fail the cast.
        /// </summary>
        private static bool GetStrVal(DataTable Dt, string FldName)
        {
            bool RetVal = false;
            // The Select call is only an existence check; the LINQ query below then fetches the
            // matching row.
            if (Dt.Select("Parameter ='" + FldName.ToString().Trim() + "'").Count() > 0)
            {
                RetVal = (bool)Dt.AsEnumerable().Where(r => ((string)r["Parameter"]).Equals(FldName)).First()["ParVal"];
            }
            else
            {
                RetVal = false;
            }
            return RetVal;
        }

        /// <summary>
        /// Same lookup as GetStrVal, but it reads the ParaVal column, which is the column the
        /// special-rights table uses.
        /// </summary>
        private static bool GetStrValLite(DataTable Dt, string FldName)
        {
            bool RetVal = false;
            if (Dt.Select("Parameter ='" + FldName.ToString().Trim() + "'").Count() > 0)
            {
                RetVal = (bool)Dt.AsEnumerable().Where(r => ((string)r["Parameter"]).Equals(FldName)).First()["ParaVal"];
            }
            else
            {
                RetVal = false;
            }
            return RetVal;
        }

        /// <summary>
        /// Returns the field's name, trimmed.
        /// </summary>
        private string getFldName(FieldInfo Fld)
        {
            return Fld.Name.ToString().Trim();
        }

        /// <summary>
        /// Lets the user pick a .bak backup file and puts its full path into the restore path box;
        /// cancelling leaves the box unchanged.
        /// </summary>
        private void cmdBrowse_Click_1(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog1 = new Microsoft.Win32.OpenFileDialog();
            openFileDialog1.DefaultExt = ".BAK";
            openFileDialog1.Filter = "BAK Files (*.BAK)|*.bak";
            bool? result = openFileDialog1.ShowDialog();
            if (result == true)
            {
                string filename = openFileDialog1.FileName;
                this.txtBkpFilePath.Text = filename;
            }
        }

        /// <summary>
        /// Enter in the restore-target list picks the book to restore into. The target database and
        /// Id are cleared first, so if the lookup returns no row, restore stays blocked.
        /// </summary>
        private void SelectFirmToRestore_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && SelectFirmToRestore.SelectedItem != null)
            {
                DestinationDb = string.Empty;
                DestinationCmpId = 0;
                DataRowView drv = (DataRowView)SelectFirmToRestore.SelectedItem;
                MastDataViewEdit.Clear();
                // The unboxing cast needs the list's Id column to hold an int.
                MastDataViewEdit = Ap.CompanyEditData(HorizonMainClass.SftInfo.ServerName, (int)drv["Id"]);
                foreach (DataRow dr in MastDataViewEdit.Rows)
                {
                    this.txtFirmName.Text = dr["Company"].ToString().Trim();
                    DestinationDb = dr["DBname"].ToString().Trim();
                    DestinationCmpId = Convert.ToInt32(drv["Id"]);
                }
            }
        }

        /// <summary>
        /// Restores the chosen backup into the target database and brings its structure up to date.
        /// The order is: restore the file, check against the "HORIZON" reference and migrate if it
        /// differs, write the book details for the target Id, then check against "model" and
        /// migrate if it differs, otherwise run the update script. The form is reset and tab 2
        /// shown whether or not parameters were missing.
        /// </summary>
        private void cmdRestore_Click_1(object sender, RoutedEventArgs e)
        {
            // A backup path and a target chosen with Enter are both required; otherwise only
            // "Insufficient Parameters" is shown.
            if (txtBkpFilePath.Text.Trim() != "" && DestinationDb != string.Empty)
            {
                Ap.RestoreBackUp(HorizonMainClass.SftInfo.ServerName, txtBkpFilePath.Text.Trim(), DestinationDb);
                if (Ap.ValidateDbStructure(HorizonMainClass.SftInfo.ServerName, DestinationDb, "HORIZON") == false)
                {
                    Ap.MigrateDbToNewVersion(HorizonMainClass.SftInfo.ServerName, DestinationDb, "HORIZON");
                }
                Ap.RestoreBookDetails(HorizonMainClass.SftInfo.ServerName, DestinationDb, DestinationCmpId);
                if (Ap.ValidateDbStructure(HorizonMainClass.SftInfo.ServerName, DestinationDb, "model") == false)
                {
                    Ap.MigrateDbToNewVersion(HorizonMainClass.SftInfo.ServerName, DestinationDb, "model");
                }
                else
                {
                    // The update script runs only when the second structure check passes, using a
                    // connection string that points at the restored database.
                    Ap.UpdateDbFromScript("Data Source=" + HorizonMainClass.SftInfo.ServerName + ";User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + DestinationDb + ";");
                }
                MessageBox.Show("Process Complete");
            }
            else
            {
                MessageBox.Show("Insufficient Parameters");
            }
            ReFreshScreen();
            MainTabMenu.SelectedIndex = 2;
        }

        /// <summary>
        /// Copies the selected book's row into the global CompanyInfo and points SftInfo.DBName and
        /// CnString at its database. With Loginflg false it stops there, which is how
        /// YearChange_Click and CreateCopy_Click read the current firm. With true, a non-Lite setup
        /// goes to the login window, while Lite loads the rights and data for user 1 and opens the
        /// sales or main window directly. With no selection nothing changes.
        /// </summary>
        private void LoadFirm(bool Loginflg = true)
        {
            if (this.SelectFirm.SelectedItem != null)
            {
                DataRowView drv = (DataRowView)this.SelectFirm.SelectedItem;
                this.MastDataViewEdit.Clear();
                // The unboxing cast needs the list's Id column to hold an int.
                this.MastDataViewEdit = this.Ap.CompanyEditData(HorizonMainClass.SftInfo.ServerName, (int)drv["Id"]);
                foreach (DataRow dr in this.MastDataViewEdit.Rows)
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
                    HorizonMainClass.CompanyInfo.BooksFromDate = Convert.ToDateTime(dr["BooksFromDate"].ToString());
                    HorizonMainClass.CompanyInfo.FinYearBegining = Convert.ToDateTime(dr["FinYearBegining"].ToString());
                    HorizonMainClass.CompanyInfo.FinYrCd = dr["FinYrCd"].ToString().Trim();
                    HorizonMainClass.CompanyInfo.DBname = dr["DBname"].ToString().Trim();
                    // Fields the book row does not carry are set to empty strings, so values from
                    // a previously opened company do not carry over.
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
                this.txtBookName.Text = HorizonMainClass.CompanyInfo.CompanyName;
                HorizonMainClass.SftInfo.DBName = HorizonMainClass.CompanyInfo.DBname;
                // The global connection string now targets this book's database with a 7200-second
                // connection timeout; later data access in the application is expected to use it.
                HorizonMainClass.CnString = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + HorizonMainClass.SftInfo.DBName + ";Connection Timeout=7200";
                if (Loginflg)
                {
                    // Non-Lite setups load the company configuration, hand over to the login
                    // window and close this one; the Lite code below is skipped.
                    if (!HorizonMainClass.SftInfo.IsLite)
                    {
                        HorizonMainClass.CompanyConfig = LoadComapnyConf(HorizonMainClass.CompanyConfig);
                        frmLogin fl = new frmLogin();
                        Application.Current.MainWindow = fl;
                        fl.Show();
                        this.Close();
                        return;
                    }
                    // Lite setups skip login, loading special rights and user data for Id 1.
                    HorizonMainClass.UserSplRights = LoadUserSplRights(HorizonMainClass.UserSplRights, 1);
                    this.LoadUserData(1, "User");
                    // Pos and TouchScreen are compared with the exact string "FALSE". Pos "FALSE"
                    // opens the main window; otherwise TouchScreen "FALSE" opens the retail sales
                    // window, and any other value opens the touch-screen sales window.
                    if (HorizonMainClass.SftInfo.Pos == "FALSE")
                    {
                        MainWindow mw = new MainWindow(this.UserInfo);
                        Application.Current.MainWindow = mw;
                        mw.Show();
                    }
                    else if (HorizonMainClass.SftInfo.TouchScreen == "FALSE")
                    {
                        frmSalesRetail fs = new frmSalesRetail(this.UserInfo);
                        Application.Current.MainWindow = fs;
                        fs.Show();
                    }
                    else
                    {
                        frmSalesRetailTouchScr fs2 = new frmSalesRetailTouchScr(this.UserInfo);
                        Application.Current.MainWindow = fs2;
                        fs2.Show();
                    }
                    // These overrides are set after the window opens and replace whatever
                    // LoadUserSplRights returned for the three sales checks; they also switch on
                    // minus stock and Windows printing in the configuration.
                    HorizonMainClass.UserSplRights.OverRideCostCheckInSales = true;
                    HorizonMainClass.UserSplRights.OverRideCreditCheckInSales = true;
                    HorizonMainClass.UserSplRights.OverRideStockCheckInSales = true;
                    HorizonMainClass.CompanyConfig.AllowMinusStock = true;
                    HorizonMainClass.CompanyConfig.WINDOWSPRINT = true;
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Reads one user row and fills UserInfo from it: Id, name and admin flag, with IsTech set
        /// to false and MachineName set to this computer. When no row comes back, UserInfo keeps
        /// its current values.
        /// </summary>
        private void LoadUserData(int Id, string GridContent)
        {
            try
            {
                FetchData fd = new FetchData();
                this.MastDataViewEdit.Clear();
                this.MastDataViewEdit = fd.GetMastDataForViewEdit(GridContent, Id, 1, 24, 1);
                foreach (DataRow dr in this.MastDataViewEdit.Rows)
                {
                    this.UserInfo.UserId = Convert.ToInt32(dr["Id"].ToString());
                    this.UserInfo.UserName = dr["UserName"].ToString().Trim();
                    this.UserInfo.IsAdmin = Convert.ToBoolean(dr["IsAdministrator"].ToString());
                    this.UserInfo.IsTech = false;
                    this.UserInfo.MachineName = Environment.MachineName;
                }
            }
            catch (Exception aEc)
            {
                this.Util.ErrLogger(aEc.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Fills a UserSplRights by reflection in the same way as LoadComapnyConf, using the
        /// special-rights table for UserId. Each property takes the boolean stored under its own
        /// name, or false when that name is missing.
        /// </summary>
        internal static UserSplRights LoadUserSplRights(UserSplRights DataStr, int UserId)
        {
            FetchData fd = new FetchData();
            DataTable tblConfig = new DataTable();
            string val = string.Empty;
            tblConfig = fd.GetUserSplRights(UserId);
            foreach (PropertyInfo prop in DataStr.GetType().GetProperties())
            {
                val = prop.Name;
                // The special-rights rows carry their flag in ParaVal, as frmLogin and frmUserSplRights read it.
                prop.SetValue(DataStr, Convert.ChangeType(GetStrValLite(tblConfig, val), prop.PropertyType), null);
            }
            return DataStr;
        }

        /// <summary>
        /// Opens a company by name without user selection. If the lookup returns at least one row,
        /// it fills CompanyInfo like LoadFirm, sets the connection string, loads the company
        /// configuration, opens the login window and closes this one. Unlike LoadFirm, this path
        /// does not check IsLite. Returns whether a row was found.
        /// </summary>
        private bool AutoLoadFirm(string CompanyName)
        {
            bool LoadFlg = false;
            DataRowView drv = (DataRowView)this.SelectFirm.SelectedItem;
            this.MastDataViewEdit.Clear();
            // This overload of CompanyEditData looks the book up by company name instead of by Id.
            this.MastDataViewEdit = this.Ap.CompanyEditData(HorizonMainClass.SftInfo.ServerName, CompanyName);
            foreach (DataRow dr in this.MastDataViewEdit.Rows)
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
                HorizonMainClass.CompanyInfo.BooksFromDate = Convert.ToDateTime(dr["BooksFromDate"].ToString());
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
                // The flag becomes true as soon as one row is read, so any match, even a single
                // row, leads to the login hand-off below.
                LoadFlg = true;
            }
            if (LoadFlg)
            {
                HorizonMainClass.SftInfo.DBName = HorizonMainClass.CompanyInfo.DBname;
                HorizonMainClass.CnString = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + HorizonMainClass.SftInfo.DBName + ";Connection Timeout=7200";
                HorizonMainClass.CompanyConfig = LoadComapnyConf(HorizonMainClass.CompanyConfig);
                frmLogin fl = new frmLogin();
                Application.Current.MainWindow = fl;
                fl.Show();
                this.Close();
            }
            return LoadFlg;
        }

        /// <summary>
        /// Double-click on the firm list works like Enter: the company is opened and login follows.
        /// </summary>
        private void SelectFirm_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.LoadFirm(true);
        }

        /// <summary>
        /// Enter in the destination list sets the migration target database and also takes its
        /// BooksFromDate and FinYrCd as the opening date and year for the ledger and item
        /// migrations. MigrateToDb is cleared first, so a lookup with no rows leaves it empty.
        /// </summary>
        private void SelectDestinationFirm_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && SelectDestinationFirm.SelectedItem != null)
            {
                MigrateToDb = string.Empty;
                DataRowView drv = (DataRowView)SelectDestinationFirm.SelectedItem;
                MastDataViewEdit.Clear();
                MastDataViewEdit = Ap.CompanyEditData(HorizonMainClass.SftInfo.ServerName, (int)drv["Id"]);
                foreach (DataRow dr in MastDataViewEdit.Rows)
                {
                    this.txtMirateToFirmName.Text = dr["Company"].ToString().Trim();
                    MigrateToDb = dr["DBname"].ToString().Trim();
                    this.SourceDbOpnDate = Convert.ToDateTime(dr["BooksFromDate"].ToString());
                    // FinYrCd must hold a whole number; for example, "2024" becomes 2024.
                    this.SourceDbFinYear = Convert.ToInt32(dr["FinYrCd"].ToString().Trim());
                }
            }
        }

        /// <summary>
        /// Enter in the source list sets the database that masters are copied from; it is cleared
        /// first, so a lookup with no rows leaves it empty.
        /// </summary>
        private void SelectSourceFirm_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && SelectSourceFirm.SelectedItem != null)
            {
                MigrateFromDb = string.Empty;
                DataRowView drv = (DataRowView)SelectSourceFirm.SelectedItem;
                MastDataViewEdit.Clear();
                MastDataViewEdit = Ap.CompanyEditData(HorizonMainClass.SftInfo.ServerName, (int)drv["Id"]);
                foreach (DataRow dr in MastDataViewEdit.Rows)
                {
                    this.txtMigrateFromFirmName.Text = dr["Company"].ToString().Trim();
                    MigrateFromDb = dr["DBname"].ToString().Trim();
                }
            }
        }

        /// <summary>
        /// Copies masters from the source database into the target in a fixed order. The check is
        /// on the two firm-name boxes, not on the database fields. The global connection and
        /// company configuration are switched to the target first. Each step that returns true
        /// updates the status label; a step that returns false is passed over and the later steps
        /// still run. Afterwards CnString stays pointed at the target database.
        /// </summary>
        private void cmdMigrate_Click(object sender, RoutedEventArgs e)
        {
            if (this.txtMigrateFromFirmName.Text.Trim() != "" && this.txtMirateToFirmName.Text.Trim() != "")
            {
                HorizonMainClass.SftInfo.DBName = MigrateToDb;
                HorizonMainClass.CnString = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + HorizonMainClass.SftInfo.DBName + ";Connection Timeout=7200";
                // The configuration is loaded after CnString has been switched, so it comes from
                // the target database.
                HorizonMainClass.CompanyConfig = LoadComapnyConf(HorizonMainClass.CompanyConfig);
                if (this.Mig.MigrateKVatGroups(MigrateFromDb, MigrateToDb))
                {
                    this.LblMigrateStatus.Content = "KVAT Group";
                }
                if (this.Mig.MigrateUserList(MigrateFromDb, MigrateToDb))
                {
                    this.LblMigrateStatus.Content = "User List";
                }
                if (this.Mig.MigrateCompanyConfig(MigrateFromDb, MigrateToDb))
                {
                    this.LblMigrateStatus.Content = "Company Configuration";
                }
                if (this.Mig.MigrateUserScreenRights(MigrateFromDb, MigrateToDb))
                {
                    this.LblMigrateStatus.Content = "User Screen Access Rights";
                }
                if (this.Mig.MigrateUserSplRights(MigrateFromDb, MigrateToDb))
                {
                    this.LblMigrateStatus.Content = "User Special Rights";
                }
                if (this.Mig.MigrateTransactionSeries(MigrateFromDb, MigrateToDb))
                {
                    this.LblMigrateStatus.Content = "Series";
                }
                // The ledger and item steps take the opening date and year code captured from the
                // destination row.
                if (this.Mig.MigrateLedgerMaster(MigrateFromDb, MigrateToDb, this.SourceDbOpnDate, this.SourceDbFinYear))
                {
                    this.LblMigrateStatus.Content = "Ledgers Complete";
                }
                if (this.Mig.MigrateTaxConfig(MigrateFromDb, MigrateToDb))
                {
                    this.LblMigrateStatus.Content = "Tax Config";
                }
                if (this.Mig.MigrateItemMaster(MigrateFromDb, MigrateToDb, this.SourceDbOpnDate, this.SourceDbFinYear))
                {
                    this.LblMigrateStatus.Content = "Items Complete";
                }
                if (this.Mig.MigrateItemBarCode(MigrateFromDb, MigrateToDb))
                {
                    this.LblMigrateStatus.Content = "Item Barcode";
                }
                if (this.Mig.MigrateItemPriceList(MigrateFromDb, MigrateToDb))
                {
                    this.LblMigrateStatus.Content = "Item Price List";
                }
                if (this.Mig.MigrateUnitList(MigrateFromDb, MigrateToDb))
                {
                    this.LblMigrateStatus.Content = "Update Units";
                }
                if (this.Mig.MigrateSalesOrderVouchers(MigrateFromDb, MigrateToDb))
                {
                    this.LblMigrateStatus.Content = "Sales Order Complete";
                }
                MessageBox.Show("Process Complete");
                // The label is cleared only after the completion message is dismissed.
                this.LblMigrateStatus.Content = "";
            }
            else
            {
                MessageBox.Show("Insufficient Parameters");
            }
            // Resets the form and clears both migration selections whether or not the migration
            // ran.
            this.ReFreshScreen();
            this.MainTabMenu.SelectedIndex = 2;
        }

        /// <summary>
        /// Starts a new book from the selected firm: the current firm's details seed the new-book
        /// dialog, and a confirmed dialog creates the book with SaveCompany in SAVE mode. The
        /// masters, stock and sales orders are then copied from the old database into the new one,
        /// using the new book's start date and year code. If the dialog is not confirmed, nothing
        /// is saved and the form is not reset.
        /// </summary>
        private void YearChange_Click(object sender, RoutedEventArgs e)
        {
            string OldDbName = string.Empty;
            // Passing false reads the selected firm into CompanyInfo without going on to login.
            LoadFirm(false);
            // The old database name has to be captured before CnString is repointed at the new
            // book.
            OldDbName = HorizonMainClass.CompanyInfo.DBname;
            // Cleared before the dialog opens, so only a confirmation in the dialog sets it on the
            // returned object.
            HorizonMainClass.CompanyInfo.CreatFlg = false;
            // If no firm is selected, CompanyInfo keeps its earlier values, so this check passes
            // whenever any company name was loaded before.
            if (HorizonMainClass.CompanyInfo.CompanyName != null)
            {
                Company NewCy = this.DlgNewFirm.ShowHandlerDialog("New Book Info", HorizonMainClass.CompanyInfo);
                if (NewCy.CreatFlg)
                {
                    // The new book's list name comes from its company name in the same form that
                    // cmdSave_Click uses.
                    this.LstName = this.Util.Listname(NewCy.CompanyName);
                    NewCy.ListName = LstName;
                    NewCy.SaveMode = "SAVE";
                    MessageBox.Show("Please Wait");
                    if (this.Ap.SaveCompany(NewCy, HorizonMainClass.SftInfo.ServerName))
                    {
                        MessageBox.Show("Database Created / Updating Masters");
                        // The new book's database is addressed by its ListName, so the connection
                        // and every migration target below use NewCy.ListName.
                        HorizonMainClass.SftInfo.DBName = NewCy.ListName;
                        HorizonMainClass.CnString = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + HorizonMainClass.SftInfo.DBName + ";Connection Timeout=7200";
                        HorizonMainClass.CompanyConfig = LoadComapnyConf(HorizonMainClass.CompanyConfig);
                        if (this.Mig.MigrateKVatGroups(OldDbName, NewCy.ListName))
                        {
                            this.LblMigrateStatus.Content = "KVAT Group";
                        }
                        if (this.Mig.MigrateUserList(OldDbName, NewCy.ListName))
                        {
                            this.LblMigrateStatus.Content = "User List";
                        }
                        if (this.Mig.MigrateCompanyConfig(OldDbName, NewCy.ListName))
                        {
                            this.LblMigrateStatus.Content = "Company Configuration";
                        }
                        if (this.Mig.MigrateUserScreenRights(OldDbName, NewCy.ListName))
                        {
                            this.LblMigrateStatus.Content = "User Screen Access Rights";
                        }
                        if (this.Mig.MigrateUserSplRights(OldDbName, NewCy.ListName))
                        {
                            this.LblMigrateStatus.Content = "User Special Rights";
                        }
                        if (this.Mig.MigrateTransactionSeries(OldDbName, NewCy.ListName))
                        {
                            this.LblMigrateStatus.Content = "Series";
                        }
                        // FinYrCd from the dialog must be numeric; for example, "2025" passes 2025
                        // to the ledger migration along with the new BooksFromDate.
                        if (this.Mig.MigrateLedgerMaster(OldDbName, NewCy.ListName, NewCy.BooksFromDate, Convert.ToInt32(NewCy.FinYrCd)))
                        {
                            this.LblMigrateStatus.Content = "Ledgers Complete";
                        }
                        if (this.Mig.MigrateTaxConfig(OldDbName, NewCy.ListName))
                        {
                            this.LblMigrateStatus.Content = "Tax Config";
                        }
                        if (this.Mig.MigrateItemMaster(OldDbName, NewCy.ListName, NewCy.BooksFromDate, Convert.ToInt32(NewCy.FinYrCd)))
                        {
                            this.LblMigrateStatus.Content = "Items Complete";
                        }
                        // This sequence has both an item-wise and a batch-wise stock step, and
                        // both set the same status text.
                        if (this.Mig.MigrateItemWiseStock(OldDbName, NewCy.ListName, NewCy.BooksFromDate, Convert.ToInt32(NewCy.FinYrCd)))
                        {
                            this.LblMigrateStatus.Content = "Item Batch Wise Stock";
                        }
                        if (this.Mig.MigrateItemBarCode(OldDbName, NewCy.ListName))
                        {
                            this.LblMigrateStatus.Content = "Item Barcode";
                        }
                        if (this.Mig.MigrateItemPriceList(OldDbName, NewCy.ListName))
                        {
                            this.LblMigrateStatus.Content = "Item Price List";
                        }
                        if (this.Mig.MigrateItemBatchWiseStock(OldDbName, NewCy.ListName, NewCy.BooksFromDate, Convert.ToInt32(NewCy.FinYrCd)))
                        {
                            this.LblMigrateStatus.Content = "Item Batch Wise Stock";
                        }
                        if (this.Mig.MigrateUnitList(OldDbName, NewCy.ListName))
                        {
                            this.LblMigrateStatus.Content = "Update Units";
                        }
                        if (this.Mig.MigrateSalesOrderVouchers(OldDbName, NewCy.ListName))
                        {
                            this.LblMigrateStatus.Content = "Sales Order Complete";
                        }
                        MessageBox.Show("Process Complete");
                    }
                    // Runs only when the dialog was confirmed, whether or not the save succeeded.
                    this.ReFreshScreen();
                    return;
                }
            }
            else
            {
                MessageBox.Show("Please Select The Firm");
            }
        }

        /// <summary>
        /// Starts the update check.
        /// </summary>
        private void cmdUpdateChk_Click(object sender, RoutedEventArgs e)
        {
            this.ShowProgressDialog(sender, e);
        }

        /// <summary>
        /// Runs the update check behind a progress dialog: download the version file, compare its
        /// version with the running one, remove any installed updater, download the new installer,
        /// install it, launch it and exit. The application also exits when no newer version exists
        /// and when the installer file is missing after download. Only a missing version file or an
        /// exception closes the dialog and leaves the application running.
        /// </summary>
        private async void ShowProgressDialog(object sender, RoutedEventArgs e)
        {
            Updater Updt = new Updater();
            base.MetroDialogOptions.ColorScheme = MahApps.Metro.Controls.Dialogs.MetroDialogColorScheme.Theme;
            // The dialog is created with cancel disabled, so the user cannot stop the check
            // partway.
            MahApps.Metro.Controls.Dialogs.ProgressDialogController controller = await MahApps.Metro.Controls.Dialogs.DialogManager.ShowProgressAsync(this, "Please wait...", "Initiating Update Process", false, null);
            // The short delays let each progress message render before the next blocking call
            // runs.
            await Task.Delay(500);
            try
            {
                controller.SetProgress(0.2);
                controller.SetMessage("Checking For Updates");
                Updt.DownloadVersionFile();
                await Task.Delay(500);
                this.Util.ErrLogger("Version File Downloaded", "UPDATER", false);
                // The version file is looked for at a fixed path, C:\Version.INI. If the file is
                // missing, the dialog is closed and the method ends.
                if (File.Exists("C:\\Version.INI"))
                {
                    // Both versions are compared as decimals. For example, 2.15 against 2.9
                    // compares as 2.15 < 2.90, so no update is found.
                    if (Convert.ToDecimal(this.Util.ReadVersionFile("C:\\").Version) > Convert.ToDecimal(HorizonMainClass.VerInfo.Version))
                    {
                        controller.SetProgress(0.25);
                        controller.SetMessage("New Version Found");
                        await Task.Delay(500);
                        this.Util.ErrLogger("New Version Found", "UPDATER", false);
                        // An installed updater is removed before the new installer is downloaded,
                        // so the new one installs over a clean state.
                        if (Updt.CheckIfUpdaterApplicationIsInstalled())
                        {
                            Updt.UninstallProgram("Horizon Application Updater");
                        }
                        controller.SetProgress(0.5);
                        controller.SetMessage("Removed Older Versions of the updater");
                        await Task.Delay(500);
                        this.Util.ErrLogger("Removed Older Versions of the updater", "UPDATER", false);
                        Updt.DownloadUpdateFile();
                        controller.SetProgress(0.75);
                        controller.SetMessage("Downloaded New Updater Application");
                        await Task.Delay(500);
                        this.Util.ErrLogger("Downloaded New Updater Application", "UPDATER", false);
                        // The downloaded installer is expected at a fixed path on C:. If it is
                        // missing, the message reports a corrupt file and the application exits.
                        if (File.Exists("C:\\HorizonUpdaterInstaller.msi"))
                        {
                            Updt.Update();
                            controller.SetProgress(0.85);
                            controller.SetMessage("Updater Install Intiated");
                            await Task.Delay(50);
                            this.Util.ErrLogger("Updater Install Intiated", "UPDATER", false);
                            controller.SetProgress(0.95);
                            controller.SetMessage("Launching Updater");
                            await Task.Delay(50);
                            this.Util.ErrLogger("Launching Updater", "UPDATER", false);
                            // The updater is launched from the path the updater helper reports;
                            // this process then exits so it does not keep running alongside the
                            // updater.
                            Updt.LaunchUpdater(Updt.GetUpdaterPath());
                            await controller.CloseAsync();
                            Environment.Exit(0);
                        }
                        else
                        {
                            controller.SetProgress(0.99);
                            controller.SetMessage("Updater Install File Corrupt Please try again");
                            await Task.Delay(500);
                            this.Util.ErrLogger("Updater Install File Corrupt Please try again", "UPDATER", false);
                            await controller.CloseAsync();
                            Environment.Exit(0);
                        }
                    }
                    else
                    {
                        controller.SetProgress(0.99);
                        controller.SetMessage("No New Updates Available");
                        await Task.Delay(500);
                        this.Util.ErrLogger("No New Updates Available", "UPDATER", false);
                        await controller.CloseAsync();
                        Environment.Exit(0);
                    }
                }
                else
                {
                    await controller.CloseAsync();
                }
            }
            catch (Exception exc)
            {
                // Errors are logged under the "UPDATER" source with the error flag set, and the
                // dialog is closed so the window stays usable.
                HUtil Utility = new HUtil();
                Utility.ErrLogger(exc.Message.ToString(), "UPDATER", true);
                await controller.CloseAsync();
            }
        }

        /// <summary>
        /// Creates a copy of the selected firm as a new book. It follows YearChange_Click step for
        /// step, except that the tax configuration, item-wise stock and sales order steps are left
        /// out. The copy uses the new book's BooksFromDate and FinYrCd for the ledger, item and
        /// batch-wise stock steps.
        /// </summary>
        private void CreateCopy_Click(object sender, RoutedEventArgs e)
        {
            string OldDbName = string.Empty;
            // Reads the selected firm into CompanyInfo without starting login, so its database can
            // serve as the copy source.
            LoadFirm(false);
            OldDbName = HorizonMainClass.CompanyInfo.DBname;
            HorizonMainClass.CompanyInfo.CreatFlg = false;
            if (HorizonMainClass.CompanyInfo.CompanyName != null)
            {
                Company NewCy = this.DlgNewFirm.ShowHandlerDialog("New Book Info", HorizonMainClass.CompanyInfo);
                if (NewCy.CreatFlg)
                {
                    this.LstName = this.Util.Listname(NewCy.CompanyName);
                    NewCy.ListName = LstName;
                    NewCy.SaveMode = "SAVE";
                    MessageBox.Show("Please Wait");
                    // The new database exists only after this save succeeds; every migration below
                    // writes into it.
                    if (this.Ap.SaveCompany(NewCy, HorizonMainClass.SftInfo.ServerName))
                    {
                        MessageBox.Show("Database Created / Updating Masters");
                        // The connection and configuration switch to the new book before copying,
                        // and stay pointed at it afterwards.
                        HorizonMainClass.SftInfo.DBName = NewCy.ListName;
                        HorizonMainClass.CnString = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + HorizonMainClass.SftInfo.DBName + ";Connection Timeout=7200";
                        HorizonMainClass.CompanyConfig = LoadComapnyConf(HorizonMainClass.CompanyConfig);
                        if (this.Mig.MigrateKVatGroups(OldDbName, NewCy.ListName))
                        {
                            this.LblMigrateStatus.Content = "KVAT Group";
                        }
                        if (this.Mig.MigrateUserList(OldDbName, NewCy.ListName))
                        {
                            this.LblMigrateStatus.Content = "User List";
                        }
                        if (this.Mig.MigrateCompanyConfig(OldDbName, NewCy.ListName))
                        {
                            this.LblMigrateStatus.Content = "Company Configuration";
                        }
                        if (this.Mig.MigrateUserScreenRights(OldDbName, NewCy.ListName))
                        {
                            this.LblMigrateStatus.Content = "User Screen Access Rights";
                        }
                        if (this.Mig.MigrateUserSplRights(OldDbName, NewCy.ListName))
                        {
                            this.LblMigrateStatus.Content = "User Special Rights";
                        }
                        if (this.Mig.MigrateTransactionSeries(OldDbName, NewCy.ListName))
                        {
                            this.LblMigrateStatus.Content = "Series";
                        }
                        if (this.Mig.MigrateLedgerMaster(OldDbName, NewCy.ListName, NewCy.BooksFromDate, Convert.ToInt32(NewCy.FinYrCd)))
                        {
                            this.LblMigrateStatus.Content = "Ledgers Complete";
                        }
                        if (this.Mig.MigrateItemMaster(OldDbName, NewCy.ListName, NewCy.BooksFromDate, Convert.ToInt32(NewCy.FinYrCd)))
                        {
                            this.LblMigrateStatus.Content = "Items Complete";
                        }
                        if (this.Mig.MigrateItemBarCode(OldDbName, NewCy.ListName))
                        {
                            this.LblMigrateStatus.Content = "Item Barcode";
                        }
                        if (this.Mig.MigrateItemPriceList(OldDbName, NewCy.ListName))
                        {
                            this.LblMigrateStatus.Content = "Item Price List";
                        }
                        if (this.Mig.MigrateItemBatchWiseStock(OldDbName, NewCy.ListName, NewCy.BooksFromDate, Convert.ToInt32(NewCy.FinYrCd)))
                        {
                            this.LblMigrateStatus.Content = "Item Batch Wise Stock";
                        }
                        if (this.Mig.MigrateUnitList(OldDbName, NewCy.ListName))
                        {
                            this.LblMigrateStatus.Content = "Update Units";
                        }
                        MessageBox.Show("Process Complete");
                    }
                    // Reached only after a confirmed dialog, whether or not the save succeeded.
                    this.ReFreshScreen();
                    return;
                }
            }
            else
            {
                MessageBox.Show("Please Select The Firm");
            }
        }

        /// <summary>
        /// Double-clicking in DisplayGrid runs the same grid Enter flow as the Enter key. A state
        /// row picked this way does not copy its name, Id or code into the state box the way the
        /// Enter key does.
        /// </summary>
        private void MouseDoubleClickHandlerDataGrid(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Double-click uses the Enter-key path; only company rows load a company.
                HTextBox SourceObj = this.WinCntrl.GetSourceTextbox(this.AddDataGrid, this.DisplayGrid.GridContentName);
                {
                    int DataGridSelId = 0;
                    e.Handled = true;
                    DataGridSelId = this.WinCntrl.DataGridEnterKeyFlowHandler(SourceObj, this.DisplayGrid);
                    // The Id and the content name are both checked, so a double-click on a state
                    // row or on empty space loads nothing.
                    if (DataGridSelId != 0 && this.DisplayGrid.GridContentName == "Company")
                    {
                        this.LoadScreenData(Convert.ToInt32(DataGridSelId), this.DisplayGrid.GridContentName);
                        this.cmdSave.Content = "Update";
                        // Cleared so a repeat double-click does not reload the same company.
                        this.DisplayGrid.GridContentName = string.Empty;
                        SourceObj.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
            }
            catch (Exception aEc)
            {
                this.Util.ErrLogger(aEc.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
    }
}
