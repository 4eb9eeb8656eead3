/*
 * Drives a tabbed stock-report window. Each report is fetched from FetchData as a DataTable for
 * the two date pickers and bound to its DataGrid, and most reports have Refresh, Export to Excel
 * and Print handlers that re-run the same query. The shared filter fields ItemId, CatId, GrpId and
 * SupplierId are written by the filter options, the filter list and three type-ahead lookups, each
 * pairing an HTextBox with a lookup grid. The queries then read these fields. ReFreshScreen resets
 * the pickers, filters and godown combos, and it runs from both the constructor and the Loaded
 * handler.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Data;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmStockRpt.xaml
    /// </summary>
    public partial class frmStockRpt : MetroWindow
    {
        /// <summary>
        /// WinCntrl applies control defaults and runs the keyboard flow between each lookup text
        /// box and its lookup grid. One instance serves all three lookups.
        /// </summary>
        WindowControlFlow WinCntrl = new WindowControlFlow();
        /// <summary>
        /// GetData runs every report and list query in this window. Each result is bound to a grid
        /// through its DefaultView.
        /// </summary>
        FetchData GetData = new FetchData();
        /// <summary>
        /// Exc writes a recordset built from a DataTable into an Excel workbook. Every Export
        /// handler uses it.
        /// </summary>
        ExcelHelper Exc = new ExcelHelper();
        HUtil Util = new HUtil();
       
        /// <summary>
        /// ComboData backs cmbFilterList. optFilter_Checked_1 replaces it with the item, category
        /// or group list, and ReFreshScreen empties it.
        /// </summary>
        DataTable ComboData = new System.Data.DataTable();
        /// <summary>
        /// DispGridData is one table shared by all three lookups. Whichever lookup text box last
        /// got focus loads it, and the key handlers of all three lookups filter it. The lookup
        /// being typed in must therefore be the one that last loaded it.
        /// </summary>
        DataTable DispGridData = new System.Data.DataTable();
        /// <summary>
        /// GodownList feeds both godown combos through the same DefaultView, so both combos list
        /// the same godowns.
        /// </summary>
        DataTable GodownList = new System.Data.DataTable();
        /// <summary>
        /// ItemId, CatId and GrpId hold the current item, category and group filter. They start at
        /// 0, and ReFreshScreen and the filter-list handler reset all three to 0 before any one of
        /// them is set.
        /// </summary>
        int ItemId;
        int CatId;
        int GrpId;
        /// <summary>
        /// SupplierId is written by both supplier lookups. The supplier stock and supplier closing
        /// stock Refresh, Export and Print handlers read it.
        /// </summary>
        int SupplierId;
        /// <summary>
        /// ItemDiscription receives column 0 of the row picked in the stock ledger lookup. The same
        /// text goes to lblDispcription, which titles the ledger export and print.
        /// </summary>
        string ItemDiscription = string.Empty;
        string UserAccessLevel = "";

        /// <summary>
        /// ReFreshScreen runs here while UserAccessLevel still holds its empty initial value; the
        /// argument is stored only afterwards.
        /// </summary>
        public frmStockRpt(string UserAccessLevel)
        {
            // InitializeComponent must come first, because ReFreshScreen uses the named controls
            // it creates.
            InitializeComponent();
            ReFreshScreen();
            this.UserAccessLevel = UserAccessLevel;
           
        }

        /// <summary>
        /// Runs ReFreshScreen again once the window has loaded. The window therefore starts from
        /// the same reset state after loading as it had after construction.
        /// </summary>
        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        /// <summary>
        /// Puts the window back into its starting state. It applies control defaults, sets both
        /// pickers to today, shows the description and short-name columns when the company setting
        /// asks for them, reloads the godown combos and clears the filters. If any step throws, the
        /// remaining steps are skipped and the error is logged.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList GetChilds = new GetChildControlsList();
                // ApplyDefaults is called on each object that GetChildren returns for MainGrid.
                foreach (object Ctrl in GetChilds.GetChildren(this.MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(Ctrl);
                }

                // Both the From and To pickers get today's date, so the first reports cover a
                // single day.
                DtpSrchFrom.DisplayDate = System.DateTime.Now;
                DtpSrchFrom.SelectedDate = System.DateTime.Now;
                DtpSrchTo.DisplayDate = System.DateTime.Now;
                DtpSrchTo.SelectedDate = System.DateTime.Now;

                // Columns are only ever made visible here. When the setting is false, their
                // visibility is left as it was.
                if (HorizonMainClass.CompanyConfig.DISPLAYDISCRIPTIONINSTOCKREPORTS == true)
                {
                    ClstkDiscription.Visibility = System.Windows.Visibility.Visible;
                    ClstkShortName.Visibility = System.Windows.Visibility.Visible;
                    stkFlowDiscription.Visibility = System.Windows.Visibility.Visible;
                    stkFlowShortName.Visibility = System.Windows.Visibility.Visible;
                }

                GodownList = GetData.GetInv_Name_Id_List("Godown", 0, 0, 0, 0);
                // The ids are reset before the godown combos are selected below. Any report that
                // the selection raises therefore runs without item, category or group filters.
                ItemId = 0;
                CatId = 0;
                GrpId = 0;
                SupplierId = 0;
                cmbGodown.ItemsSource = GodownList.DefaultView;
                cmbGodown1.ItemsSource = GodownList.DefaultView;
                // Selecting index 0 picks the first godown in each combo. If the index actually
                // changes, SelectionChanged is raised, and the godown combo handlers answer it by
                // loading their report.
                cmbGodown.SelectedIndex = 0;
                cmbGodown1.SelectedIndex = 0;
                // Empties the table behind the filter list. The list then shows no entries until a
                // filter option is checked again.
                ComboData.Clear();
            }
            catch (Exception E)
            {
                // The log entry pairs the exception message with the class name and method name,
                // joined by a colon.
                Util.ErrLogger(E.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);

            }

        }
        /// <summary>
        /// Runs when a filter option is checked. It clears all three filter ids and binds
        /// cmbFilterList to the item, category or group list. The new source drops the previous
        /// pick, so an old filter id does not survive a switch of option. If none of the three
        /// options is checked, the list keeps its current source.
        /// </summary>
        private void optFilter_Checked_1(object sender, RoutedEventArgs e)
        {
            ItemId = 0;
            CatId = 0;
            GrpId = 0;

            if (optAll.IsChecked == true)
            {
                ComboData = GetData.GetInv_Name_Id_List("Items", 0, 0, 0, 0);
                cmbFilterList.ItemsSource = ComboData.DefaultView;
            }
            else if (optCategoryWise.IsChecked == true)
            {
                ComboData = GetData.GetInv_Name_Id_List("ICat", 0, 0, 0, 0);
                cmbFilterList.ItemsSource = ComboData.DefaultView;
            }
            else if (optGroupWise.IsChecked == true)
            {
                ComboData = GetData.GetInv_Name_Id_List("IGrp", 0, 0, 0, 0);
                cmbFilterList.ItemsSource = ComboData.DefaultView;
            }
        }

        private void cmbFilterList_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {

            string FromDate;
            string ToDate;
            DataTable DTab = new System.Data.DataTable();

            // Convert.ToDateTime on an empty picker returns DateTime.MinValue rather than
            // throwing. Every query in this window receives its dates as month-first MM/dd/yyyy
            // strings.
            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            DTab = new System.Data.DataTable();

            // All three ids are cleared first, so at most one filter is non-zero. For example,
            // with the category option checked and a value of "7", the queries get ItemId 0, CatId
            // 7 and GrpId 0.
            ItemId = 0;
            CatId = 0;
            GrpId = 0;

            if (optAll.IsChecked == true)
            {
                // A null SelectedValue, as after the list source is replaced, leaves the id at 0.
                // Otherwise the value must be a numeric string, or Convert.ToInt32 throws.
                if (cmbFilterList.SelectedValue != null)
                {
                    ItemId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
                }
            }
            else if (optCategoryWise.IsChecked == true)
            {
                if (cmbFilterList.SelectedValue != null)
                {
                    CatId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
                }
            }
            else if (optGroupWise.IsChecked == true)
            {
                if (cmbFilterList.SelectedValue != null)
                {
                    GrpId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
                }
            }

            // Only the closing stock tab (index 0) and the stock flow tab (index 1) reload when a
            // new filter is picked. Other tabs keep their rows until their own refresh or a switch
            // to them.
            if (RptTab.SelectedIndex == 0)
            {
                DTab = GetData.GetRptStockReport(FromDate, ToDate, ItemId, CatId, GrpId);
                this.DgClosingStock.ItemsSource = DTab.DefaultView;
            }

            if (RptTab.SelectedIndex == 1)
            {
                // The stock flow query takes no item id, so only a category or group pick narrows
                // it.
                DTab = GetData.GetRptStockFlow(FromDate, ToDate, false, false, CatId, GrpId);
                DgStockFlow.ItemsSource = DTab.DefaultView;
            }
        }
       
        
        /// <summary>
        /// Loads the report for the tab that has just become active. SelectionChanged is a routed
        /// event that bubbles up, so selection changes in combos and grids inside the tabs also
        /// reach this handler; those are ignored and cause no reload.
        /// </summary>
        private void TabControl_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != RptTab)
            {
                return;
            }

            // Each switch fetches the tab's rows again, using the dates and filters current at
            // that moment.
            string FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            string ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            DataTable DTab = new System.Data.DataTable();

            if (RptTab.SelectedIndex == 0)
            {
                // Closing stock passes ItemId with the category and group, so a single-item
                // filter still narrows it.
                DTab = GetData.GetRptStockReport(FromDate, ToDate, ItemId, CatId, GrpId);
                this.DgClosingStock.ItemsSource = DTab.DefaultView;
            }

            if (RptTab.SelectedIndex == 1)
            {
                DTab = GetData.GetRptStockFlow(FromDate, ToDate, false, false, CatId, GrpId);
                DgStockFlow.ItemsSource = DTab.DefaultView;
            }

            // Indexes 2, 3 and 4 have no branch, so switching to them loads nothing here.
            if (RptTab.SelectedIndex == 5)
            {
                // The godown tabs load only when their combo holds a value. Without one, the grid
                // keeps its last rows.
                if (cmbGodown.SelectedValue != null)
                {
                    DTab = GetData.GetRptStockReportGodownWise(FromDate, ToDate, ItemId, CatId, GrpId, Convert.ToInt32(cmbGodown.SelectedValue));
                    this.DgClosingStockGodownWise.ItemsSource = DTab.DefaultView;
                }
            }

            else if (RptTab.SelectedIndex == 6)
            {
                if (cmbGodown1.SelectedValue != null)
                {
                    DTab = GetData.GetRptStockFlowGodownWise(FromDate, ToDate, false, false, CatId, GrpId, Convert.ToInt32(cmbGodown1.SelectedValue));
                    DgStockFlowGodownWise.ItemsSource = DTab.DefaultView;
                }
            }

            else if (RptTab.SelectedIndex == 7)
            {
                // Profitability and non-billed items take only category and group, so a picked
                // item does not narrow them.
                DTab = GetData.GetRptGetItemWiseProfitablity(FromDate, ToDate, CatId, GrpId);
                this.DgItemWiseProfitability.ItemsSource = DTab.DefaultView;
            }
            else if (RptTab.SelectedIndex == 8)
            {
                DTab = GetData.GetRptGetNonBilledItems(FromDate, ToDate, CatId, GrpId);
                this.DgNonBilledItems.ItemsSource = DTab.DefaultView;
            }

            else if (RptTab.SelectedIndex == 9)
            {
                // The summary and transfer queries also pass ItemId, so an item pick narrows them
                // as well.
                DTab = GetData.GetRptStockSummary(FromDate, ToDate, ItemId, CatId, GrpId);
                DgStkSummary.ItemsSource = DTab.DefaultView;

            }
            else if (RptTab.SelectedIndex == 10)
            {
                DTab = GetData.GetRptItemWiseStockTransfer(FromDate, ToDate, ItemId, CatId, GrpId);
                DgStkTransferSummary.ItemsSource = DTab.DefaultView;

            }

        }



        /// <summary>
        /// Prepares the main lookup when one of its text boxes gets focus. It resets the lookup
        /// grid's row count and selects the text so that typing replaces it. For a grid-bound box,
        /// it loads the list named by GridDataName, narrowed by the current CatId and GrpId, and
        /// filters that list by the box's text. Senders that are not HTextBox are ignored.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;
                    HTextBox CurrTxt = (HTextBox)sender;
                    CurrTxt.IsEmpty = false;

                    CurrTxt.SelectAll();

                    if (CurrTxt.BoundToDataGrid == true)
                    {
                        // Clearing empties the table the previous lookup loaded, which may still
                        // be bound to another lookup grid. The field is then pointed at the new
                        // list.
                        DispGridData.Clear();
                        // GridContentName records which list the grid holds.
                        // KeyPressHandlerDataGrid uses it to find this text box again.
                        DisplayGrid.GridContentName = CurrTxt.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(CurrTxt.GridDataName, CatId, GrpId, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;

                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        // Filtering right away with the current text means that a box already
                        // holding text opens with its list narrowed to match.
                        WinCntrl.FilterDTableData(CurrTxt, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        // A box not bound to a grid only empties the shared lookup data.
                        DispGridData.Clear();
                    }

                }

            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Routes keys from the main lookup text box. Enter, Backspace and Down go to WinCntrl's
        /// flow handlers together with DisplayGrid. Any other key on a grid-bound HTextBox
        /// refilters DispGridData by the box's text. Because of the branch order, Enter, Backspace
        /// and Down never reach the filter.
        /// </summary>
        private void KeyPressHandler(object sender, KeyEventArgs e)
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
                    HTextBox CurrTxt = (HTextBox)sender;

                    if (CurrTxt.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData((HTextBox)sender, DisplayGrid, DispGridData, "");
                    }
                }

            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Handles keys on the stock ledger lookup grid. Enter picks the current row: its first
        /// column becomes the shown description, the id returned by WinCntrl becomes ItemId, and
        /// the item ledger loads for the date range. Backspace sends focus back to the text box
        /// that opened the grid.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                DataTable DTab = new DataTable();
                // The source text box is searched for inside StkLedgerGrid by the name that
                // GotFocusHandler stored in GridContentName.
                HTextBox Txt = WinCntrl.GetSourceTextbox(StkLedgerGrid, this.DisplayGrid.GridContentName);

                if (e.Key == Key.Enter)
                {
                    // If the current cell's item is not a DataRowView, DR is null and the next
                    // line throws. The catch logs the error, and no ledger is loaded.
                    DataRowView DR = this.DisplayGrid.CurrentCell.Item as DataRowView;

                    ItemDiscription = DR.Row[0].ToString();
                    lblDispcription.Content = ItemDiscription;

                    int CallBackId = 0;
                    // Marking the key handled keeps the grid from also acting on Enter.
                    e.Handled = true;
                    CallBackId = WinCntrl.DataGridEnterKeyFlowHandler(Txt, this.DisplayGrid);
                    // ItemId is set without clearing CatId or GrpId. The closing stock, summary,
                    // transfer and godown closing stock queries read the same field, so a ledger
                    // pick also narrows those reports.
                    ItemId = CallBackId;

                    string FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                    string ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");


                    DTab = GetData.GetRptItemLedgerStatement(FromDate, ToDate, ItemId);
                    DgStkLedger.ItemsSource = DTab.DefaultView;

                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    // If no matching text box was found, Txt is null and Focus throws. The catch
                    // logs the error.
                    Txt.Focus();
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Applies the same key routing as KeyPressHandler to the supplier stock lookup and
        /// StSupkLedgerDisplayGrid. It filters the shared DispGridData, so it relies on
        /// StSupkLedgerGotFocusHandler having loaded it last.
        /// </summary>
        private void StSupkLedgerKeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {

                if (e.Key == Key.Enter)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, StSupkLedgerDisplayGrid);
                }

                else if (e.Key == Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, StSupkLedgerDisplayGrid, DispGridData, "");
                }

                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, StSupkLedgerDisplayGrid, DispGridData);
                }

                else if (sender is HTextBox)
                {
                    HTextBox CurrTxt = (HTextBox)sender;

                    if (CurrTxt.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData((HTextBox)sender, StSupkLedgerDisplayGrid, DispGridData, "");
                    }
                }

            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Prepares the supplier stock lookup in the same way as GotFocusHandler. The list is still
        /// narrowed by the CatId and GrpId left by the item filters.
        /// </summary>
        private void StSupkLedgerGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    StSupkLedgerDisplayGrid.GridRowCount = 0;
                    HTextBox CurrTxt = (HTextBox)sender;
                    CurrTxt.IsEmpty = false;

                    CurrTxt.SelectAll();

                    if (CurrTxt.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        StSupkLedgerDisplayGrid.GridContentName = CurrTxt.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(CurrTxt.GridDataName, CatId, GrpId, 0, 0);
                        StSupkLedgerDisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(StSupkLedgerDisplayGrid);

                        WinCntrl.FilterDTableData(CurrTxt, StSupkLedgerDisplayGrid, DispGridData, "");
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

        /// <summary>
        /// Handles keys on the supplier stock lookup grid. Enter stores the picked id in SupplierId
        /// and loads that supplier's stock; Backspace returns focus to the text box. The dates are
        /// formatted but not passed, so this report does not depend on the pickers.
        /// </summary>
        private void KeyPressHandlerSupStkLedgerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                DataTable DTab = new DataTable();
                // The text box is found under SupStkLedgerGrid by the name that
                // StSupkLedgerGotFocusHandler stored in GridContentName.
                HTextBox Txt = WinCntrl.GetSourceTextbox(SupStkLedgerGrid, this.StSupkLedgerDisplayGrid.GridContentName);

                if (e.Key == Key.Enter)
                {
                    int CallBackId = 0;
                    e.Handled = true;
                    CallBackId = WinCntrl.DataGridEnterKeyFlowHandler(Txt, this.StSupkLedgerDisplayGrid);
                    SupplierId = CallBackId;

                    string FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                    string ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");


                    // Only the supplier id reaches this query. A SupplierId of 0 is what it
                    // receives before any supplier has been picked.
                    DTab = GetData.GetRptGetSupplierWiseStock(SupplierId);
                    DgStSupkLedger.ItemsSource = DTab.DefaultView;

                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    StSupkLedgerDisplayGrid.IsEnterKeyPressed = true;
                    Txt.Focus();
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Applies the same key routing as KeyPressHandler to the supplier closing stock lookup and
        /// SupplierClStkDisplayGrid, filtering the shared DispGridData.
        /// </summary>
        private void SupplierClStkKeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {

                if (e.Key == Key.Enter)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, SupplierClStkDisplayGrid);
                }

                else if (e.Key == Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, SupplierClStkDisplayGrid, DispGridData, "");
                }

                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, SupplierClStkDisplayGrid, DispGridData);
                }

                else if (sender is HTextBox)
                {
                    HTextBox CurrTxt = (HTextBox)sender;

                    if (CurrTxt.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData((HTextBox)sender, SupplierClStkDisplayGrid, DispGridData, "");
                    }
                }

            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Prepares the supplier closing stock lookup in the same way as GotFocusHandler, loading
        /// its list into SupplierClStkDisplayGrid.
        /// </summary>
        private void SupplierClStkGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    SupplierClStkDisplayGrid.GridRowCount = 0;
                    HTextBox CurrTxt = (HTextBox)sender;
                    CurrTxt.IsEmpty = false;

                    CurrTxt.SelectAll();

                    if (CurrTxt.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        SupplierClStkDisplayGrid.GridContentName = CurrTxt.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(CurrTxt.GridDataName, CatId, GrpId, 0, 0);
                        SupplierClStkDisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(SupplierClStkDisplayGrid);

                        WinCntrl.FilterDTableData(CurrTxt, SupplierClStkDisplayGrid, DispGridData, "");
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

        /// <summary>
        /// Handles keys on the supplier closing stock lookup grid. Enter picks a supplier and loads
        /// supplier-wise closing stock for the date range; Backspace returns focus to the text box.
        /// </summary>
        private void KeyPressHandlerSupplierClStkDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                string FromDate;
                string ToDate;
                // This local variable hides the SupplierId field. A supplier picked here is also
                // stored in the field, so the Refresh, Export and Print buttons on this tab use
                // the supplier picked.
                int SupplierId = 0;
                DataTable DTab = new DataTable();
                HTextBox Txt = WinCntrl.GetSourceTextbox(SupplierClStkGrid, this.SupplierClStkDisplayGrid.GridContentName);

                if (e.Key == Key.Enter)
                {
                    e.Handled = true;
                    // The chained assignment gives the local and the field the same returned id.
                    // For example, a return of 15 sets both to 15.
                    SupplierId = this.SupplierId = WinCntrl.DataGridEnterKeyFlowHandler(Txt, this.SupplierClStkDisplayGrid);

                    FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                    ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

                    DTab = GetData.GetRptSupplierWiseClStockReport(FromDate, ToDate, SupplierId);
                    this.DgSupplierClStk.ItemsSource = DTab.DefaultView;

                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SupplierClStkDisplayGrid.IsEnterKeyPressed = true;
                    Txt.Focus();
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Reloads godown closing stock for the chosen godown, using the current dates, item,
        /// category and group. A null SelectedValue, as while the godown list is rebound, does
        /// nothing.
        /// </summary>
        private void cmbGodown_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if (cmbGodown.SelectedValue != null)
            {
                string FromDate;
                string ToDate;
                DataTable DTab = new DataTable();

                FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

                DTab = GetData.GetRptStockReportGodownWise(FromDate, ToDate, ItemId, CatId, GrpId, Convert.ToInt32(cmbGodown.SelectedValue));
                this.DgClosingStockGodownWise.ItemsSource = DTab.DefaultView;
            }
        }

        /// <summary>
        /// Reloads godown stock flow for the godown chosen in the second combo. It takes category
        /// and group but no item id.
        /// </summary>
        private void cmbGodown1_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if (cmbGodown1.SelectedValue != null)
            {
                string FromDate;
                string ToDate;
                DataTable DTab = new DataTable();

                FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

                DTab = GetData.GetRptStockFlowGodownWise(FromDate, ToDate, false, false, CatId, GrpId, Convert.ToInt32(cmbGodown1.SelectedValue));
                DgStockFlowGodownWise.ItemsSource = DTab.DefaultView;
            }
        }

        /// <summary>
        /// Exports closing stock by running the query again rather than reading the grid. It writes
        /// the result to Excel under "Closing Stock" and then rebinds the grid to the same table.
        /// Nothing happens unless tab index 0 is active.
        /// </summary>
        private void cmdClsExport_Click_1(object sender, RoutedEventArgs e)
        {
            string FromDate;
            string ToDate;
            DataTable DTab = new DataTable();
            string RptPath = string.Empty;
            string RptTitle = "Closing Stock";
            // RptPath carries the header text. Closing stock shows only the To date, in day-first
            // dd/MM/yyyy order, while the queries use month-first dates.
            RptPath = "As On : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");

            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            DTab = new System.Data.DataTable();

            if (RptTab.SelectedIndex == 0)
            {
                DTab = GetData.GetRptStockReport(FromDate, ToDate, ItemId, CatId, GrpId);
                Exc.RecordSetToExcel(Util.ConvertToRecordset(DTab), HorizonMainClass.SftInfo.AppPath, "Book1.xls", RptTitle, RptPath, true, false);
                this.DgClosingStock.ItemsSource = DTab.DefaultView;
            }
        }

        /// <summary>
        /// Exports stock flow only while tab index 1 is active. Its header shows both dates, day
        /// first.
        /// </summary>
        private void cmdSFlowExport_Click_1(object sender, RoutedEventArgs e)
        {
            string FromDate;
            string ToDate;
            DataTable DTab = new DataTable();
            string RptPath = string.Empty;
            string RptTitle = "Stock Flow";
            RptPath = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") + " To : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");

            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            DTab = new System.Data.DataTable();

            if (RptTab.SelectedIndex == 1)
            {
                DTab = GetData.GetRptStockFlow(FromDate, ToDate, false, false, CatId, GrpId);
                Exc.RecordSetToExcel(Util.ConvertToRecordset(DTab), HorizonMainClass.SftInfo.AppPath, "Book1.xls", RptTitle, RptPath, true, false);
                this.DgStockFlow.ItemsSource = DTab.DefaultView;
            }
        }

        /// <summary>
        /// Passes ItemId with the category and group, as on the other closing stock paths.
        /// </summary>
        private void cmdClsRefresh_Click_1(object sender, RoutedEventArgs e)
        {
            string FromDate;
            string ToDate;
            DataTable DTab = new DataTable();

            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DTab = GetData.GetRptStockReport(FromDate, ToDate, ItemId, CatId, GrpId);
            this.DgClosingStock.ItemsSource = DTab.DefaultView;
        }

        /// <summary>
        /// Reloads stock flow with the current dates, category and group.
        /// </summary>
        private void cmdSFlowRefresh_Click_1(object sender, RoutedEventArgs e)
        {
            string FromDate;
            string ToDate;
            DataTable DTab = new DataTable();

            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DTab = GetData.GetRptStockFlow(FromDate, ToDate, false, false, CatId, GrpId);
            this.DgStockFlow.ItemsSource = DTab.DefaultView;
        }

        /// <summary>
        /// Reloads the item ledger for the current ItemId. Both the ledger lookup and the filter
        /// list write that field, so the last of the two to run decides the item.
        /// </summary>
        private void cmdStkLedgerRefresh_Click_1(object sender, RoutedEventArgs e)
        {
            string FromDate;
            string ToDate;
            DataTable DTab = new DataTable();

            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DTab = GetData.GetRptItemLedgerStatement(FromDate, ToDate, ItemId);
            DgStkLedger.ItemsSource = DTab.DefaultView;
        }

        /// <summary>
        /// Exports the item ledger. The title uses the text in lblDispcription, which names the
        /// item last picked in the ledger lookup, even if the filter list has changed ItemId since
        /// then. If the label's Content is null, ToString throws.
        /// </summary>
        private void cmdStkLedgerExport_Click_1(object sender, RoutedEventArgs e)
        {
            string FromDate;
            string ToDate;
            DataTable DTab = new DataTable();
            string RptTitle = string.Empty;
            string RptPath= string.Empty;

            RptTitle = "Stock Ledger For - :" + lblDispcription.Content.ToString().Trim();
            RptPath = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") + " To : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");

            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DTab = GetData.GetRptItemLedgerStatement(FromDate, ToDate, ItemId);
            Exc.RecordSetToExcel(Util.ConvertToRecordset(DTab), HorizonMainClass.SftInfo.AppPath, "Book1.xls", RptTitle, RptPath, true, false);
            DgStkLedger.ItemsSource = DTab.DefaultView;
        }

        /// <summary>
        /// Reloads godown stock flow. Nothing happens when no godown is chosen.
        /// </summary>
        private void cmdSFlowGodownWiseRefresh_Click_1(object sender, RoutedEventArgs e)
        {
            if (cmbGodown1.SelectedValue != null)
            {
                string FromDate;
                string ToDate;
                DataTable DTab = new DataTable();

                FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

                DTab = GetData.GetRptStockFlowGodownWise(FromDate, ToDate, false, false, CatId, GrpId, Convert.ToInt32(cmbGodown1.SelectedValue));
                DgStockFlowGodownWise.ItemsSource = DTab.DefaultView;
            }
        }

        /// <summary>
        /// Exports godown stock flow for the chosen godown with both dates in the header, then
        /// rebinds the grid.
        /// </summary>
        private void cmdSFlowGodownWiseExport_Click_1(object sender, RoutedEventArgs e)
        {
            if (cmbGodown1.SelectedValue != null)
            {
                string FromDate;
                string ToDate;
                DataTable DTab = new DataTable();
                string RptTitle = string.Empty;
                string RptPath = string.Empty;

                RptTitle = "Stock Flow Godown Wise";
                RptPath = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") + " To : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");

                FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

                DTab = GetData.GetRptStockFlowGodownWise(FromDate, ToDate, false, false, CatId, GrpId, Convert.ToInt32(cmbGodown1.SelectedValue));
                Exc.RecordSetToExcel(Util.ConvertToRecordset(DTab), HorizonMainClass.SftInfo.AppPath, "Book1.xls", RptTitle, RptPath, true, false);
                DgStockFlowGodownWise.ItemsSource = DTab.DefaultView;
            }
        }

        /// <summary>
        /// Reloads godown closing stock for the chosen godown with the current filters.
        /// </summary>
        private void cmdClsGodownWiseRefresh_Click_1(object sender, RoutedEventArgs e)
        {
            if (cmbGodown.SelectedValue != null)
            {
                string FromDate;
                string ToDate;
                DataTable DTab = new DataTable();

                FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

                DTab = GetData.GetRptStockReportGodownWise(FromDate, ToDate, ItemId, CatId, GrpId, Convert.ToInt32(cmbGodown.SelectedValue));
                DgClosingStockGodownWise.ItemsSource = DTab.DefaultView;
            }
        }

        /// <summary>
        /// Exports godown closing stock. Like closing stock, its header shows only the To date.
        /// </summary>
        private void cmdClsGodownWiseExport_Click_1(object sender, RoutedEventArgs e)
        {
            if (cmbGodown.SelectedValue != null)
            {
                string FromDate;
                string ToDate;
                DataTable DTab = new DataTable();
                string RptTitle = string.Empty;
                string RptPath= string.Empty;

                RptTitle = "Closing Stock Godown Wise";
                RptPath = "As On : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");

                FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

                DTab = GetData.GetRptStockReportGodownWise(FromDate, ToDate, ItemId, CatId, GrpId, Convert.ToInt32(cmbGodown.SelectedValue));
                Exc.RecordSetToExcel(Util.ConvertToRecordset(DTab), HorizonMainClass.SftInfo.AppPath, "Book1.xls", RptTitle, RptPath, true, false);
                DgClosingStockGodownWise.ItemsSource = DTab.DefaultView;
            }
        }

        /// <summary>
        /// Uses the SupplierId field: the supplier last picked in either supplier lookup.
        /// </summary>
        private void cmdSupplierClStkRefresh_Click(object sender, RoutedEventArgs e)
        {
            DataTable DTab = new DataTable();
            string FromDate;
            string ToDate;

            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DTab = GetData.GetRptSupplierWiseClStockReport(FromDate, ToDate,SupplierId);
            this.DgSupplierClStk.ItemsSource = DTab.DefaultView;

        }

        /// <summary>
        /// Exports supplier-wise closing stock for the last picked supplier, with both dates in the
        /// header.
        /// </summary>
        private void cmdSupplierClStkExport_Click(object sender, RoutedEventArgs e)
        {
            DataTable DTab = new DataTable();
            string FromDate;
            string ToDate;
            string RptPath = string.Empty;
            string RptTitle = string.Empty;

            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");
            RptTitle = "Supplier Wise Stock";
            RptPath = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") + " To : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");


            DTab = GetData.GetRptSupplierWiseClStockReport(FromDate, ToDate, SupplierId);
            Exc.RecordSetToExcel(Util.ConvertToRecordset(DTab), HorizonMainClass.SftInfo.AppPath, "Book1.xls", RptTitle, RptPath, true, false);
            this.DgSupplierClStk.ItemsSource = DTab.DefaultView;
        }

        /// <summary>
        /// Reloads supplier stock for SupplierId alone. The formatted dates are not passed to the
        /// query.
        /// </summary>
        private void cmdStSupkLedgerRefresh_Click(object sender, RoutedEventArgs e)
        {
            DataTable DTab = new DataTable();
            string FromDate;
            string ToDate;

            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DTab = GetData.GetRptGetSupplierWiseStock(SupplierId);
            DgStSupkLedger.ItemsSource = DTab.DefaultView;
        }

        /// <summary>
        /// Exports supplier stock. The header shows the picker dates, but the query itself takes
        /// only the supplier.
        /// </summary>
        private void cmdStSupkLedgerExport_Click(object sender, RoutedEventArgs e)
        {
            DataTable DTab = new DataTable();
            string FromDate;
            string ToDate;
            string RptPath=string.Empty ;
            string RptTitle= string.Empty;

            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            RptPath = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") + " To : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");
            RptTitle = "Supplier Wise Stock Ledger";

            DTab = GetData.GetRptGetSupplierWiseStock(SupplierId);
            Exc.RecordSetToExcel(Util.ConvertToRecordset(DTab), HorizonMainClass.SftInfo.AppPath, "Book1.xls", RptTitle, RptPath , true, false);
            DgStSupkLedger.ItemsSource = DTab.DefaultView;
        }

        /// <summary>
        /// Reloads item-wise profitability for the date range, narrowed only by category and group.
        /// </summary>
        private void cmdItemWiseProfitabilityRefresh_Click(object sender, RoutedEventArgs e)
        {
            DataTable DTab = new DataTable();
            string FromDate;
            string ToDate;

            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DTab = GetData.GetRptGetItemWiseProfitablity(FromDate, ToDate, CatId, GrpId);
            this.DgItemWiseProfitability.ItemsSource = DTab.DefaultView;
        }

        /// <summary>
        /// Exports item-wise profitability, querying again with the same arguments as the refresh.
        /// </summary>
        private void cmdItemWiseProfitabilityExport_Click(object sender, RoutedEventArgs e)
        {
            DataTable DTab = new DataTable();
            string FromDate;
            string ToDate;
            string RptPath = string.Empty;
            string RptTitle = string.Empty;

            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            RptTitle = "Item Wise Profitability";
            RptPath = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") + " To : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");

            DTab = GetData.GetRptGetItemWiseProfitablity(FromDate, ToDate, CatId, GrpId);
            Exc.RecordSetToExcel(Util.ConvertToRecordset(DTab), HorizonMainClass.SftInfo.AppPath, "Book1.xls", RptTitle, RptPath, true, false);
            DgItemWiseProfitability.ItemsSource = DTab.DefaultView;
        }

        /// <summary>
        /// Reloads non-billed items for the date range, narrowed only by category and group.
        /// </summary>
        private void cmdDgNonBilledItemsRefresh_Click(object sender, RoutedEventArgs e)
        {
            DataTable DTab = new DataTable();
            string FromDate;
            string ToDate;

            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DTab = GetData.GetRptGetNonBilledItems(FromDate, ToDate, CatId, GrpId);
            this.DgNonBilledItems.ItemsSource = DTab.DefaultView;
        }

        /// <summary>
        /// Exports non-billed items with both dates in the header, then rebinds the grid.
        /// </summary>
        private void cmdDgNonBilledItemsExport_Click(object sender, RoutedEventArgs e)
        {
            DataTable DTab = new DataTable();
            string FromDate;
            string ToDate;
            string RptPath = string.Empty;
            string RptTitle = string.Empty;
            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            RptPath = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") + " To : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");
            RptTitle = "Non Billed Items";

            DTab = GetData.GetRptGetNonBilledItems(FromDate, ToDate, CatId, GrpId);
            Exc.RecordSetToExcel(Util.ConvertToRecordset(DTab), HorizonMainClass.SftInfo.AppPath, "Book1.xls", RptTitle, RptPath, true, false);
            this.DgNonBilledItems.ItemsSource = DTab.DefaultView;
        }

        /// <summary>
        /// Prints non-billed items. It fetches the table again and hands it to WindowsPrint along
        /// with the date range, report name and template name. The grid is not changed.
        /// </summary>
        private void cmdDgNonBilledItemsPrint_Click(object sender, RoutedEventArgs e)
        {
            
            DataTable DTab = new DataTable();
            string FromDate;
            string ToDate;
            
            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");


            DTab = GetData.GetRptGetNonBilledItems(FromDate, ToDate, CatId, GrpId);

            WindowsPrint RPT = new WindowsPrint();
            DataStructs.ReportProperties RepProp = new DataStructs.ReportProperties();
            // The print properties take DateTime values rather than formatted strings, so an empty
            // picker gives DateTime.MinValue.
            RepProp.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            RepProp.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            RepProp.ReportName = "Non Billed Items";
            RepProp.ReportTemplateName = "RptNonBilledItems";
            RPT.PrintReport(DTab, RepProp, 0);
        }

        private void cmdItemWiseProfitabilityPrint_Click(object sender, RoutedEventArgs e)
        {

            DataTable DTab = new DataTable();
            string FromDate;
            string ToDate;
            
            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DTab = GetData.GetRptGetItemWiseProfitablity(FromDate, ToDate, CatId, GrpId);

            WindowsPrint RPT = new WindowsPrint();
            DataStructs.ReportProperties RepProp = new DataStructs.ReportProperties();
            RepProp.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            RepProp.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            RepProp.ReportName = "Item Wise Profitability";
            RepProp.ReportTemplateName = "RptItemWiseProfitability";
            RPT.PrintReport(DTab, RepProp, 0);
        }

        /// <summary>
        /// Prints supplier stock for SupplierId. The dates passed here reach the print properties
        /// only, not the query.
        /// </summary>
        private void cmdStSupkLedgerPrint_Click(object sender, RoutedEventArgs e)
        {

            DataTable DTab = new DataTable();
            string FromDate;
            string ToDate;


            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DTab = GetData.GetRptGetSupplierWiseStock(SupplierId);

            WindowsPrint RPT = new WindowsPrint();
            DataStructs.ReportProperties RepProp = new DataStructs.ReportProperties();
            RepProp.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            RepProp.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            RepProp.ReportName = "Supplier Wise Stock";
            RepProp.ReportTemplateName = "RptSupplierWiseStock";
            RPT.PrintReport(DTab, RepProp, 0);
        }

        /// <summary>
        /// Prints supplier-wise closing stock for the last picked supplier, over the date range.
        /// </summary>
        private void cmdSupplierClStkPrint_Click(object sender, RoutedEventArgs e)
        {

            DataTable DTab = new DataTable();
            string FromDate;
            string ToDate;

            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");


            DTab = GetData.GetRptSupplierWiseClStockReport(FromDate, ToDate, SupplierId);

            WindowsPrint RPT = new WindowsPrint();
            DataStructs.ReportProperties RepProp = new DataStructs.ReportProperties();
            RepProp.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            RepProp.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            RepProp.ReportName = "Supplier Wise Closing Stock";
            RepProp.ReportTemplateName = "RptSupplierWiseClosingStock";
            RPT.PrintReport(DTab, RepProp, 0);
        }

        /// <summary>
        /// Prints godown closing stock for the chosen godown. Nothing is printed when no godown is
        /// chosen.
        /// </summary>
        private void cmdClsGodownWisePrint_Click_1(object sender, RoutedEventArgs e)
        {
            if (cmbGodown.SelectedValue != null)
            {
                string FromDate;
                string ToDate;
                DataTable DTab = new DataTable();

                FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

                DTab = GetData.GetRptStockReportGodownWise(FromDate, ToDate, ItemId, CatId, GrpId, Convert.ToInt32(cmbGodown.SelectedValue));

                WindowsPrint RPT = new WindowsPrint();
                DataStructs.ReportProperties RepProp = new DataStructs.ReportProperties();
                RepProp.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
                RepProp.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
                RepProp.ReportName = "Godown Wise Closing Stock";
                RepProp.ReportTemplateName = "RptGodownWiseClosingStock";
                RPT.PrintReport(DTab, RepProp, 0);
            }
        }

        /// <summary>
        /// Prints godown stock flow for the godown in the second combo. Nothing is printed when no
        /// godown is chosen.
        /// </summary>
        private void cmdSFlowGodownWisePrint_Click_1(object sender, RoutedEventArgs e)
        {
            if (cmbGodown1.SelectedValue != null)
            {
                string FromDate;
                string ToDate;
                DataTable DTab = new DataTable();

                FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

                DTab = GetData.GetRptStockFlowGodownWise(FromDate, ToDate, false, false, CatId, GrpId, Convert.ToInt32(cmbGodown1.SelectedValue));


                WindowsPrint RPT = new WindowsPrint();
                DataStructs.ReportProperties RepProp = new DataStructs.ReportProperties();
                RepProp.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
                RepProp.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
                RepProp.ReportName = "Godown Wise Stock Flow";
                RepProp.ReportTemplateName = "RptGodownWiseStockFlow";
                RPT.PrintReport(DTab, RepProp, 0);
            }
        }

        /// <summary>
        /// Prints the item ledger for ItemId. The report name takes the label text, as the ledger
        /// export title does, so it throws if the label's Content is null.
        /// </summary>
        private void cmdStkLedgerPrint_Click_1(object sender, RoutedEventArgs e)
        {
            string FromDate;
            string ToDate;
            DataTable DTab = new DataTable();   

            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DTab = GetData.GetRptItemLedgerStatement(FromDate, ToDate, ItemId);


            WindowsPrint RPT = new WindowsPrint();
            DataStructs.ReportProperties RepProp = new DataStructs.ReportProperties();
            RepProp.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            RepProp.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            RepProp.ReportName = "Stock Ledger For - :" + lblDispcription.Content.ToString().Trim();
            RepProp.ReportTemplateName = "RptStockLedger";
            RPT.PrintReport(DTab, RepProp, 0);

        }

        /// <summary>
        /// Prints stock flow with the current category and group filters, whichever tab is active.
        /// </summary>
        private void cmdSFlowPrint_Click_1(object sender, RoutedEventArgs e)
        {
            string FromDate;
            string ToDate;
            DataTable DTab = new DataTable();

            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DTab = GetData.GetRptStockFlow(FromDate, ToDate, false, false, CatId, GrpId);
            
            WindowsPrint RPT = new WindowsPrint();
            DataStructs.ReportProperties RepProp = new DataStructs.ReportProperties();
            RepProp.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            RepProp.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            RepProp.ReportName = "Stock Flow";
            RepProp.ReportTemplateName = "RptStockFlow";
            RPT.PrintReport(DTab, RepProp, 0);
        }

        /// <summary>
        /// Prints closing stock only while tab index 0 is active.
        /// </summary>
        private void cmdClsPrint_Click_1(object sender, RoutedEventArgs e)
        {
            string FromDate;
            string ToDate;
            DataTable DTab = new DataTable();

            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            if (RptTab.SelectedIndex == 0)
            {
                DTab = GetData.GetRptStockReport(FromDate, ToDate, ItemId, CatId, GrpId);

                WindowsPrint RPT = new WindowsPrint();
                DataStructs.ReportProperties RepProp = new DataStructs.ReportProperties();
                RepProp.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
                RepProp.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
                RepProp.ReportName = "Closing Stock";
                RepProp.ReportTemplateName = "RptClosingStock";
                RPT.PrintReport(DTab, RepProp, 0);
            }
        }

        /// <summary>
        /// Like closing stock, the summary passes ItemId, so a single-item filter narrows it.
        /// </summary>
        private void cmdDgStkSummaryRefresh_Click(object sender, RoutedEventArgs e)
        {
            DataTable DTab = new DataTable();
            string FromDate;
            string ToDate;

            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DTab = GetData.GetRptStockSummary(FromDate, ToDate, ItemId, CatId, GrpId);
            this.DgStkSummary.ItemsSource = DTab.DefaultView;
        }

        /// <summary>
        /// Exports the stock summary. The header shows only the To date, as the closing stock
        /// export does.
        /// </summary>
        private void cmdDgStkSummaryExport_Click(object sender, RoutedEventArgs e)
        {
            DataTable DTab = new DataTable();
            string FromDate;
            string ToDate;
            string RptPath = string.Empty;
            string RptTitle = string.Empty;
            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            RptPath = "As On : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");
            RptTitle = "Stock Summary";

            DTab = GetData.GetRptStockSummary(FromDate, ToDate, ItemId, CatId, GrpId);
            Exc.RecordSetToExcel(Util.ConvertToRecordset(DTab), HorizonMainClass.SftInfo.AppPath, "Book1.xls", RptTitle, RptPath, true, false);
            this.DgStkSummary.ItemsSource = DTab.DefaultView;
        }

        /// <summary>
        /// Prints the stock summary with the same item, category and group arguments as its
        /// refresh.
        /// </summary>
        private void cmdDgStkSummaryPrint_Click(object sender, RoutedEventArgs e)
        {

            DataTable DTab = new DataTable();
            string FromDate;
            string ToDate;

            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DTab = GetData.GetRptStockSummary(FromDate, ToDate, ItemId, CatId, GrpId);


            WindowsPrint RPT = new WindowsPrint();
            DataStructs.ReportProperties RepProp = new DataStructs.ReportProperties();
            RepProp.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            RepProp.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            RepProp.ReportName = "Stock Summary";
            RepProp.ReportTemplateName = "RptStockSummary";
            RPT.PrintReport(DTab, RepProp, 0);
        }
        /// <summary>
        /// Reloads the item-wise stock transfer rows. The query takes the item id, so a single-item
        /// filter narrows it.
        /// </summary>
        private void cmdDgStkTransferSummaryRefresh_Click(object sender, RoutedEventArgs e)
        {
            DataTable DTab = new DataTable();
            string FromDate;
            string ToDate;

            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DTab = GetData.GetRptItemWiseStockTransfer(FromDate, ToDate, ItemId, CatId, GrpId);
            this.DgStkTransferSummary.ItemsSource = DTab.DefaultView;
        }

        private void cmdDgStkTransferSummaryExport_Click(object sender, RoutedEventArgs e)
        {
            DataTable DTab = new DataTable();
            string FromDate;
            string ToDate;
            string RptPath = string.Empty;
            string RptTitle = string.Empty;
            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            RptPath = "As On : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");
            // The transfer export reuses the "Stock Summary" title and the To-date-only header.
            RptTitle = "Stock Summary";

            DTab = GetData.GetRptItemWiseStockTransfer(FromDate, ToDate, ItemId, CatId, GrpId);
            Exc.RecordSetToExcel(Util.ConvertToRecordset(DTab), HorizonMainClass.SftInfo.AppPath, "Book1.xls", RptTitle, RptPath, true, false);
            this.DgStkTransferSummary.ItemsSource = DTab.DefaultView;
        }

        private void cmdDgStkTransferSummaryPrint_Click(object sender, RoutedEventArgs e)
        {

            DataTable DTab = new DataTable();
            string FromDate;
            string ToDate;

            FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
            ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

            DTab = GetData.GetRptItemWiseStockTransfer(FromDate, ToDate, ItemId, CatId, GrpId);


            WindowsPrint RPT = new WindowsPrint();
            DataStructs.ReportProperties RepProp = new DataStructs.ReportProperties();
            RepProp.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            RepProp.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            // The transfer print passes the same report name and RptStockSummary template as the
            // stock summary print.
            RepProp.ReportName = "Stock Summary";
            RepProp.ReportTemplateName = "RptStockSummary";
            RPT.PrintReport(DTab, RepProp, 0);
        }

    }
}
