/*
 * Runs a quick sales-order entry panel that behaves like a modal dialog: ShowHandlerDialog starts
 * a fresh SalesOrderMaster, disables the parent and keeps the dispatcher running until OK (after a
 * successful Save) or Cancel hides the panel. In the item grid, column 1 takes either a numeric
 * code, optionally with a five-digit quantity suffix, or text that filters a lookup list in
 * ItemsChildDisplayGrid. Either path fills the selected SalesItemsViewModel through AddItemToGrid.
 * Enter on column 5 applies any quantity scheme, which may add a free-item line. Every rate or
 * quantity change ends in SalesOrdData.AccountTotalsCalc, and the shared flags ItemLookUp,
 * IsEditingRow and _currentEditingRow tie the key, edit and lookup handlers together.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Threading;
using System.Threading;
using System.Data;
namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for SalesOrderQuickDialog.xaml
    /// </summary>
    public partial class SalesOrderQuickDialog : UserControl
    {
        /// <summary>
        /// Routed command declared for hot-key bindings.
        /// </summary>
        public static RoutedCommand cmdHotKeysHandler = new RoutedCommand();
        /// <summary>
        /// Cached item lookup list. It is bound to ItemsChildDisplayGrid and filtered by the
        /// column-1 text; it is replaced whenever ItemList is called.
        /// </summary>
        DataTable Dt = new DataTable();
        DataTable AccTotals = new DataTable();
        /// <summary>
        /// Rows behind DisplayGrid for the bound HTextBox controls. GotFocusHandler reloads it, and
        /// the key handlers filter it.
        /// </summary>
        DataTable DispGridData = new DataTable();
        DataTable MastDataViewEdit = new DataTable();
        /// <summary>
        /// Grid row whose item cell (column 1) is being edited. The lookup selection handlers use
        /// it to find which row to focus after an item is picked.
        /// </summary>
        DataGridRow _currentEditingRow;
        Boolean PrnFlg = false;
        /// <summary>
        /// True while the column-1 text is being treated as a name search in the lookup list rather
        /// than as a numeric code.
        /// </summary>
        Boolean ItemLookUp = false;
        /// <summary>
        /// Toggled with F12 in column 1. When true, a scanned code carries a five-digit quantity at
        /// its end.
        /// </summary>
        Boolean ScanCodeWithQty = false;
        HUtil Util = new HUtil();
        /// <summary>
        /// i holds the number of lookup rows left after the last filter; a Down key moves into the
        /// lookup list only when it is above zero.
        /// </summary>
        int AgnstVno = 0, AgnstFinYear = 0, i = 0;
        /// <summary>
        /// Set from the voucher-number lookup. When false, GotFocusHandler disables the voucher box
        /// and skips it.
        /// </summary>
        Boolean IsManual = false;
        /// <summary>
        /// While true, RowEditEnding refuses to commit the row, so the row stays in edit mode on
        /// the item it started with.
        /// </summary>
        Boolean IsEditingRow;
        FetchData GetData = new FetchData();
        DataGridHelper Dg = new DataGridHelper();
        WindowControlFlow WinCntrl = new WindowControlFlow();
        SaveSales SaveSales = new SaveSales();
        DataTable AccDetail = new DataTable();
        BillingScrTempValues TempVal = new BillingScrTempValues();
        string AgnstSeries = string.Empty;
        string DataString = string.Empty;
        string DataId = string.Empty;
        string FormType = string.Empty;
        string LstName = string.Empty;
        int ItemGridCurCol = 0;
        double ItemTotal = 0;
        double TaxAbleAmt = 0;
        double SalesAccountVal = 0;
        double TaxTotal = 0;
        double LineDiscountTotalAmt = 0;
        double LineSchemeTotalAmt = 0;
        double DiscAftTaxAmt = 0;
        /// <summary>
        /// Ends the dispatcher loop in ShowHandlerDialog.
        /// </summary>
        bool _hideRequest;
        /// <summary>
        /// Value ShowHandlerDialog returns: true only after a successful save from OK.
        /// </summary>
        bool _result;
        /// <summary>
        /// Element disabled while the dialog is shown. SetParent must supply it before
        /// ShowHandlerDialog runs.
        /// </summary>
        UIElement _parent;
        /// <summary>
        /// Helper grid used by WindowControlFlow for the bound text boxes.
        /// </summary>
        HDataGrid DisplayGrid = new HDataGrid();
  
        /// <summary>
        /// Access level passed into each SalesOrderMaster that this control creates.
        /// </summary>
        private string UserAccessLevel = "";

        /// <summary>
        /// Starts hidden. SalesOrdData still holds its null default here, so the real DataContext
        /// is set later, in ShowHandlerDialog or when a pending order is picked.
        /// </summary>
        public SalesOrderQuickDialog()
        {
            InitializeComponent();
            this.Visibility = Visibility.Hidden;
            this.DataContext = SalesOrdData;
        }

        /// <summary>
        /// Must be called before ShowHandlerDialog, which reads the parent's IsEnabled without a
        /// null check.
        /// </summary>
        public void SetParent(UIElement parent)
        {

            _parent = parent;
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public DataTable LedgerSummary
        {
            get { return (DataTable)GetValue(LedgerSummaryProperty); }
            set { SetValue(LedgerSummaryProperty, value); }
        }

        public static readonly DependencyProperty MessageProperty =
          DependencyProperty.Register("Message", typeof(string), typeof(SalesOrderQuickDialog), new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty LedgerSummaryProperty =
        DependencyProperty.Register("LedgerSummary", typeof(DataTable), typeof(SalesOrderQuickDialog), new UIPropertyMetadata(null));

        public SalesOrderMaster SalesOrdData
        {
            get { return (SalesOrderMaster)GetValue(SalesOrdDataProperty); }
            set { SetValue(SalesOrdDataProperty, value); }
        }

        public static readonly DependencyProperty SalesOrdDataProperty =
          DependencyProperty.Register("SalesOrdData", typeof(SalesOrderMaster), typeof(SalesOrderQuickDialog), new UIPropertyMetadata(null));

     
        /// <summary>
        /// Shows the panel for a new order and blocks the caller until HideHandlerDialog runs, then
        /// returns _result. The order is: create and default the order, reset the controls, fetch
        /// the voucher number, show, focus the series box and disable the parent. The loop pushes
        /// an empty delegate at Background priority so that input and rendering queued at higher
        /// priority run first, then sleeps 20 ms. It also quits if the dispatcher begins shutting
        /// down, so a closing application does not hang here.
        /// </summary>
        public bool ShowHandlerDialog(string message, string UserAccessLevel)
        {
            this.UserAccessLevel = UserAccessLevel;
            this.Message = message;
            SalesOrdData = new SalesOrderMaster();
            SalesOrdData.LoadDefaults();
            SalesOrdData.UserAccessLevel = UserAccessLevel;
            this.DataContext = SalesOrdData;
            ReFreshScreen();
            GetVoucherNo();
            this.Visibility = Visibility.Visible;
            this.cmbSeries.Focus();
            _parent.IsEnabled = false;
            _hideRequest = false;
            while (!_hideRequest)
            {
                if (this.Dispatcher.HasShutdownStarted || this.Dispatcher.HasShutdownFinished)
                {
                    break;
                }

                this.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
                System.Threading.Thread.Sleep(20);
            }
            return _result;
        }

        /// <summary>
        /// Setting the flag first lets the waiting loop in ShowHandlerDialog exit on its next pass;
        /// the parent is enabled again.
        /// </summary>
        private void HideHandlerDialog()
        {
            _hideRequest = true;
            this.Visibility = Visibility.Hidden;
            _parent.IsEnabled = true;
        }

        #region Events

        /// <summary>
        /// Marks the order for printing before saving. If Save returns false, the dialog stays open
        /// and _result keeps its previous value.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            SalesOrdData.PrintFlg = true;
            if (SalesOrdData.Save() == true)
            {
                _result = true;
                HideHandlerDialog();
            }
        }

        /// <summary>
        /// Closes without saving and makes ShowHandlerDialog return false.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            _result = false;
            HideHandlerDialog();
        }

        /// <summary>
        /// On-screen letter buttons: the button's caption is sent upper-cased as a key press to
        /// whichever control has focus.
        /// </summary>
        private void cmdAlphabet_Click(object sender, RoutedEventArgs e)
        {
            KeyConverter kc = new KeyConverter();
            HorizonMainClass.sendKey(((Button)sender).Content.ToString().ToUpper());
        }

        /// <summary>
        /// Key handling for the item lookup list. Enter takes the Barcode of the chosen lookup row
        /// and hides the list. It focuses column 5 of the row being edited, fetches the item's
        /// details using the price list chosen in cmbPriceList, renumbers the lines and fills the
        /// selected row. Backspace hides the list and returns focus to column 1 of the same row. In
        /// every case the handler leaves name-search mode off.
        /// </summary>
        private void DisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            int RInd = 0;
            if (e.Key == Key.Return)
            {
                if (_currentEditingRow != null)
                {
                    DataTable ChildItemDet = new DataTable();
                    DataRowView MastDetails = ItemsChildDisplayGrid.CurrentCell.Item as DataRowView;
                    long ProdId = 0;
                    ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                    RInd = Dg.FindRowIndex(_currentEditingRow);
                    DataGridCell LocCell = Dg.GetCell(RInd, 5, ItemsGrid);
                    LocCell.IsSelected = true;
                    LocCell.Focus();
                    DataTable ChildItemDetBC = new DataTable();
                    ProdId = Convert.ToInt64(MastDetails.Row["Barcode"].ToString());
                    ChildItemDetBC = GetData.GetMastDataForViewEdit("SalesBCodeItemAdd", ProdId, Convert.ToInt32(cmbPriceList.SelectedValue.ToString()), 24, 1);
                    ReCalculateSlno();
                    AddItemToGrid(ChildItemDetBC);
                    ItemLookUp = false;
                }
            }
            else if (e.Key == Key.Back)
            {
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                RInd = Dg.FindRowIndex(_currentEditingRow);
                DataGridCell LocCell = Dg.GetCell(RInd, 1, ItemsGrid);
                LocCell.IsSelected = true;
                LocCell.Focus();
            }
            ItemLookUp = false;
        }

        private void ReCalculateSlno()
        {
            int i = 1;

            foreach (SalesItemsViewModel rw in SalesOrdData.SalesItems)
            {
                rw.Slno = i;
                i = i + 1;
            }
        }

        /// <summary>
        /// Copies each returned item row into the grid row that is currently selected; no new line
        /// is created, so with several rows the last one wins. The base unit, OUTER and CASES are
        /// added to the row's unit choices. The scanned quantity is read in thousandths and rounded
        /// to two places: "01250" gives 1250 / 1000 = 1.25. With no scanned quantity, Qty is 1.
        /// Committing the cell pushes the values into the row before the order totals are
        /// recalculated.
        /// </summary>
        private void AddItemToGrid(DataTable ChildItemDet , string Qty = "")
        {
            foreach (DataRow Var in ChildItemDet.Rows)
            {
                SalesItemsViewModel s = (SalesItemsViewModel)ItemsGrid.SelectedItem;
                s.ItemName = (string)Var["ItemName"];
                s.OrdSeries = string.Empty;
                s.ItemId = Convert.ToInt32(Var["ItemId"].ToString());
                s.ItemBaseUnitId = (int)Var["UnitId"];
                s.ItemBaseUnitName = (string)Var["UnitName"];
                s._InputUnitList.Add((string)Var["UnitName"]);
                s._InputUnitList.Add("OUTER");
                s._InputUnitList.Add("CASES");
                if (Qty != "")
                {
                    s.Qty = Math.Round( Convert.ToDouble(Qty ) / 1000, 2);
                }else
                {
                    s.Qty = 1;
                }
                
                s.Unit = (string)Var["LastSInputUnit"];
                s.InputRate = Convert.ToDouble(Var["SelRate"]);
                s.MRP = Convert.ToDouble(Var["Mrp"]);
                s.ItemTaxConfId = (int)Var["TaxConfId"];
                s.SalesMargin = Convert.ToDouble(Var["SalesMargin"]);
                s.MarginOnMrp = Convert.ToDouble(Var["MarginOnMrp"]);
                s.OuterPerCase = (int)Var["OuterPerCase"];
                s.NosPerOuter = (int)Var["NosPerOuter"];
                s.MaintainBatch = (bool)Var["MaintainBatch"];
                s.MaintainPartNo = (bool)Var["MaintainPartNo"];
                s.MrpTax = (bool)Var["MrpTax"];
                s.MrpInclOfTax = (bool)Var["MrpIncTax"];
                s.TaxableInclusiveOfScheme = (bool)Var["TaxableInclusiveOfScheme"];
                s.TaxConf = GetTaxConf(24, s.ItemId, s.ItemTaxConfId, "S");
                s.BaseUnitRate = Convert.ToDouble(Var["DefaultSelRate"]);
                s.LineDiscountAmount = Convert.ToDouble(Var["DiscountAmt"]);
                s.LineDiscountPercent = Convert.ToDouble(Var["DiscountPer"]);
                s.AllowDecimalQty = (bool)Var["AllowDecimal"];
                s.Stock = Convert.ToDouble(Var["StockBalance"]);
                ItemsGrid.CommitEdit(DataGridEditingUnit.Cell, true);

                SalesOrdData.AccountTotalsCalc();

            }
        }

        /// <summary>
        /// In UPDATE mode, a series change keeps the loaded order's voucher number; otherwise a new
        /// number is fetched and focus moves on to the date.
        /// </summary>
        private void cmbSeries_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if (cmbSeries.SelectedValue != null && SalesOrdData.SaveMode != "UPDATE")
            {
                GetVoucherNo();
                DtpEntryDate.Focus();
            }
        }

        /// <summary>
        /// Looks up the next voucher number for the selected series and the company's financial
        /// year. If several rows come back, the last one sets Vno and IsManual. Failures are logged
        /// rather than thrown, leaving Vno unchanged.
        /// </summary>
        private void GetVoucherNo()
        {
            if (cmbSeries.Text != string.Empty)
            {
                try
                {
                    if (cmbSeries.SelectedValue != null)
                    {
                        DataTable Dt = new DataTable();
                        Dt = GetData.GetVoucherNo(cmbSeries.SelectedValue.ToString().Trim(), 7, Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd));
                        foreach (DataRow Dr in Dt.Rows)
                        {
                            SalesOrdData.Vno = Convert.ToInt32(Dr["Vno"].ToString());
                            IsManual = Convert.ToBoolean(Dr["IsManual"].ToString());
                        }
                    }

                }
                catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true);
                }

            }
        }

        #region "Row Add & Edit..."

        /// <summary>
        /// Central key handler for the item grid; the column index decides the action. Enter on
        /// column 1 adds an item by code or leaves the grid. Enter on column 2 reprices the row for
        /// its MRP and unit. Enter on column 5 applies schemes. Other keys on column 1 drive the
        /// name lookup list, and on other columns they start editing. _Value is the text in the
        /// focused cell's TextBox, or empty when the cell is not in edit mode.
        /// </summary>
        private void KeyPressItemDetDataGrid(object sender, KeyEventArgs e)
        {
            string _Value = string.Empty;
            int ColIndex = 0;
            int RowIndex = 0;
            string _scanQty = "";
            DataGridRow _currentRow = _currentEditingRow;
            if (ItemsGrid.SelectedCells.Count == 0) return;
            DataGridCell ActCell = Dg.GetCell(ItemsGrid.SelectedCells[0]);
            ColIndex = Dg.GetFocusCell(sender, e);
            ItemGridCurCol = ColIndex;
            RowIndex = Dg.GetRowIndex(ActCell);
            DataGridCell LocCell = Dg.GetCell(RowIndex, ColIndex, ItemsGrid);

            if (LocCell.Content is TextBox)
            {
                _Value = ((TextBox)LocCell.Content).Text;
            }

            // Escape closes an open lookup list and stops there; otherwise it is left to the grid.
            if (e.Key == Key.Escape)
            {
                if (ItemsChildDisplayGrid.Visibility == Visibility.Visible)
                {
                    ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                    return;
                }
            }
            else if (e.Key == Key.Return)
            {
                // Enter on the item column.
                if (ColIndex == 1)
                {
                    if (!ItemLookUp)
                    {
                        long _prodId = 0;
                        // The placeholder is the grid's blank new-item row. Enter on it means item
                        // entry is finished, so focus moves on to the salesman box.
                        if (ItemsGrid.SelectedItem.ToString() != "{NewItemPlaceholder}")
                        {
                            SalesItemsViewModel C = (SalesItemsViewModel)ItemsGrid.SelectedItem;
                            // Only a cell whose text parses as a whole number is treated as a
                            // code. The key is swallowed even when the text is not numeric.
                            if (Int64.TryParse(C.ItemName, out _prodId))
                            {
                                DataTable ChildItemDet = new DataTable();
                                if (ScanCodeWithQty == false)
                                {
                                    _prodId = Convert.ToInt64(C.ItemName); 
                                }
                                else
                                {
                                    // Scan-with-quantity mode: the last five characters are the
                                    // quantity and the rest is the code. For example,
                                    // "890123401250" splits into code 8901234 and quantity
                                    // "01250", which is 1.25. Text shorter than six characters is
                                    // used whole, with no quantity.
                                    if (C.ItemName.Length >= 6)
                                    {
                                        _prodId = Convert.ToInt64(C.ItemName.Substring(0, (C.ItemName.Length - 5)));
                                        _scanQty = C.ItemName.Substring(C.ItemName.Length - 5);
                                    }
                                }
                                ItemIdMrp Im;
                                Im.Mrp = 0;
                                Im.ItemId = 0;
                                DataTable ChildItemDetBC = new DataTable();
                                // A code may map to several item/MRP pairs. The last row returned
                                // decides which item and MRP are used.
                                ChildItemDet = GetData.GetItemMrpListFromEAN(_prodId);
                                if (ChildItemDet.Rows.Count > 0)
                                {
                                    foreach (DataRow Mst in ChildItemDet.Rows)
                                    {
                                        Im.Mrp = Convert.ToDouble(Mst["Mrp"].ToString());
                                        Im.ItemId = Convert.ToInt32(Mst["ItemId"].ToString());
                                    }

                                    // Fetches the sellable details for that item at that MRP under
                                    // the selected price list, fills the row and moves focus to
                                    // column 5.
                                    ChildItemDetBC = GetData.GetSalableItemDETFromItemIdNdMrp(Im, Convert.ToInt32(cmbPriceList.SelectedValue.ToString()), 24);
                                    AddItemToGrid(ChildItemDetBC , _scanQty);
                                    _scanQty = "";

                                    DataGridCell LocQCell = Dg.GetCell(RowIndex, 5, ItemsGrid);
                                    LocQCell.IsSelected = true;
                                    LocQCell.Focus();
                                }
                                else
                                {
                                    System.Windows.MessageBox.Show("Invalid Code");
                                }
                            }

                            e.Handled = true;
                        }
                        else
                        {
                            DisplayGrid.IsEnterKeyPressed = true;
                            cmbSalesMan.Focus();
                        }
                    }
                    else
                    {
                        // While in name-search mode, Enter on column 1 leaves the grid if the
                        // order already has lines; with no lines, focus goes to column 5 of the
                        // current row.
                        if (SalesOrdData.SalesItems.Count() != 0)
                        {
                            DisplayGrid.IsEnterKeyPressed = true;
                            cmbSalesMan.Focus();
                        }
                        else
                        {
                            e.Handled = true;
                            DataGridCell LocQCell = Dg.GetCell(RowIndex, 5, ItemsGrid);
                            LocQCell.IsSelected = true;
                            LocQCell.Focus();
                        }
                    }
                }
                else if (ColIndex == 2)
                {
                    // Enter on column 2 is always swallowed. For a real row it fetches the display
                    // rate and cost for the row's item, MRP and unit, then focuses the next
                    // column.
                    e.Handled = true;
                    if (ItemsGrid.SelectedItem.ToString() != "{NewItemPlaceholder}")
                    {
                        SalesItemsViewModel cRow = (SalesItemsViewModel)ItemsGrid.SelectedItem;                                                
                        DataRow dR = GetData.GetMrpWiseSelRate(cRow.ItemId, cRow.MRP, 1, cRow.Unit, 24);
                        double l_SelRate = Convert.ToDouble(dR["DisplayRate"].ToString());
                        cRow.Cost = Convert.ToDouble(dR["Cost"].ToString());
                        cRow.InputRate = l_SelRate;
                        // BaseUnitRate is the price of one base unit. For example, with an OUTER
                        // rate of 240 and NosPerOuter 12, it is 20. For a CASE with OuterPerCase
                        // 4, it is 240 / (12 * 4) = 5. Any other unit takes the rate as it is.
                        if (cRow.Unit == "OUTER")
                        {
                            cRow.BaseUnitRate = l_SelRate / cRow.NosPerOuter;
                        }
                        else if (cRow.Unit == "CASE" || cRow.Unit == "CASES")
                        {
                            cRow.BaseUnitRate = l_SelRate / (cRow.NosPerOuter * cRow.OuterPerCase);
                        }
                        else
                        {
                            cRow.BaseUnitRate = l_SelRate;
                        }
                        SalesOrdData.AccountTotalsCalc();
                        DataGridCell QtyLocCell = Dg.GetCell(RowIndex, ColIndex + 1, ItemsGrid);
                        QtyLocCell.IsSelected = true;
                        QtyLocCell.Focus();
                    }
                }
                else if (ColIndex == 5)
                {
                    // Enter on column 5 applies schemes and recalculates only for a row that has
                    // an item and a quantity above zero. Otherwise the key is swallowed and focus
                    // stays put.
                    SalesItemsViewModel cRow = (SalesItemsViewModel)ItemsGrid.SelectedItem;
                    if (cRow.ItemId != 0)
                    {
                        if (cRow.Qty > 0)
                        {
                            ApplyScheme(Convert.ToDateTime(DtpEntryDate.SelectedDate), cRow, RowIndex);
                            cRow.CalculateValues();
                            SalesOrdData.AccountTotalsCalc();
                        }
                        else
                        {
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
            }
            else
            {
                if (e.Key == Key.Up)
                {
                    // Moving up ends the single-row edit lock, so the row can be committed.
                    IsEditingRow = false;
                }
                else if (e.Key == Key.Down)
                {
                    // Down in the item column moves into the first lookup row, but only when the
                    // list is shown and the last filter left at least one match.
                    if (ColIndex == 1 && ItemsChildDisplayGrid.Visibility == Visibility.Visible && i > 0)
                    {
                        e.Handled = true;
                        ItemsChildDisplayGrid.Focus();
                        ItemsChildDisplayGrid.CurrentCell = new DataGridCellInfo(ItemsChildDisplayGrid.Items[0], ItemsChildDisplayGrid.Columns[0]);
                    }
                }
                else if (ColIndex == 1)
                {
                    // Text that is not all numeric after Util.Listname switches on name-search
                    // mode. The list is loaded only if the cached table is empty once its filter
                    // is cleared. Numeric text hides the list, since it will be handled as a code
                    // on Enter.
                    if (!(Util.AreAllValidNumericChars(Util.Listname(_Value.Trim()))))
                    {
                        ItemLookUp = true;
                        DataView sda = Dt.DefaultView;
                        sda.RowFilter = string.Empty;
                        if (sda.Count == 0)
                        {
                            Dt = ItemList();
                            ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
                        }
                        ItemsChildDisplayGrid.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        ItemLookUp = false;
                        ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                    }

                    
                    // F5 toggles name-search mode by hand and always reloads the list when
                    // switching on; F12 toggles the scan-with-quantity mode used on Enter.
                    if (e.Key == Key.F5)
                    {
                        ItemLookUp = !ItemLookUp;
                        if (ItemLookUp)
                        {
                            Dt = ItemList();
                            ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
                            ItemsChildDisplayGrid.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                        }
                    }
                    else if(e.Key == Key.F12)
                    {
                        ScanCodeWithQty = !ScanCodeWithQty;
                    }

                    // The filter matches the search text anywhere in ListName, and at the start of
                    // ItemCode or BarCode. The text is escaped so that quotes and wildcard
                    // characters match literally. The match count goes into i for the Down-key
                    // check.
                    if (ItemsChildDisplayGrid.Visibility == Visibility.Visible)
                    {
                        DataView ItmDv = new DataView();
                        ItmDv = Dt.DefaultView;
                        ItmDv.RowFilter = "ListName like '%" + EscapeFilterValue(Util.Listname(_Value.Trim())) + "%' Or ItemCode Like '" + EscapeFilterValue(Util.Listname(_Value.Trim())) + "%' Or BarCode Like '" + EscapeFilterValue(Util.Listname(_Value.Trim())) + "%'";
                        i = ItmDv.Count;
                    }
                }
                else if (e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up)
                {
                    // Any other key on a column other than the item column puts the grid into edit
                    // mode.
                    ItemsGrid.BeginEdit();
                }
            }
        }

        /// <summary>
        /// Escapes text for a DataView RowFilter LIKE: [, ], * and % are wrapped in brackets, and a
        /// single quote is doubled. For example, "50%" becomes "50[%]" and "O'Neil" becomes
        /// "O''Neil". A null value gives an empty string.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (value == null) return string.Empty;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (char ch in value)
            {
                if (ch == '[' || ch == ']' || ch == '*' || ch == '%') sb.Append('[').Append(ch).Append(']');
                else if (ch == '\'') sb.Append("''");
                else sb.Append(ch);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Shows the unit of the selected line in a message box.
        /// </summary>
        private void RowColorButton_Click(object sender, RoutedEventArgs e)
        {
            int c = SalesOrdData.SalesItems.Count();
            MessageBox.Show(((SalesItemsViewModel)ItemsGrid.SelectedItem).Unit.ToString());
        }

        /// <summary>
        /// When the grid gets focus with nothing selected at cell 0,0, it selects the first row and
        /// puts focus on its item column. The first row's container may not exist yet, in which
        /// case nothing happens.
        /// </summary>
        private void ItemsGrid_GotFocus_1(object sender, RoutedEventArgs e)
        {
            int ColumnIndex = 0;
            int RowIndex = 0;
            ColumnIndex = Dg.GetFocusColIndex(sender, e);
            RowIndex = Dg.GetFocusRowIndex(sender, e);
            if (ItemsGrid.SelectedItem == null && ColumnIndex == 0 && RowIndex == 0)
            {
                DataGridRow row1 = ItemsGrid.ItemContainerGenerator.ContainerFromItem(ItemsGrid.Items[0]) as DataGridRow;

                if (row1 != null)
                {
                    row1.IsSelected = true;
                    DataGridCell LocCell = Dg.GetCell(0, 1, ItemsGrid);
                    LocCell.IsSelected = true;
                    LocCell.Focus();
                }
            }
        }
  
      
        /// <summary>
        /// Editing column 1 locks editing to one row. The first such edit records the row and sets
        /// IsEditingRow, and a column-1 edit on a different row is cancelled until the lock is
        /// cleared. Beginning an edit on any other column clears the lock. In name-search mode, the
        /// item list is reloaded and shown each time column 1 is edited.
        /// </summary>
        private void ItemsGrid_BeginningEdit_1(object sender, DataGridBeginningEditEventArgs e)
        {
      
                int c = Dg.FindColIndex(e.Column);
                int r = Dg.FindRowIndex(e.Row);
                if (c == 1)
                {
                    if (!IsEditingRow)
                    {
                        IsEditingRow = true;
                        _currentEditingRow = e.Row;
                    }
                    else if (e.Row != _currentEditingRow)
                    {
                        e.Cancel = true;
                    }
                    if (ItemLookUp == true)
                    {
                        ItemsChildDisplayGrid.Visibility = Visibility.Visible;
                        Dt = ItemList();
                        ItemsChildDisplayGrid.ItemsSource = Dt.DefaultView;
                    }
                }
                else
                {
                    IsEditingRow = false;
                }
           
        }

        /// <summary>
        /// A cancelled edit clears the lock. A commit is refused while the lock is set, which keeps
        /// the row in edit until Up, another column or ApplyScheme clears IsEditingRow.
        /// </summary>
        private void ItemsGrid_RowEditEnding_1(object sender, DataGridRowEditEndingEventArgs e)
        {
          
                if (e.EditAction == DataGridEditAction.Cancel)
                {
                    IsEditingRow = false;
                }
                else if (e.EditAction == DataGridEditAction.Commit)
                {
                    e.Cancel = IsEditingRow;
                }
           
        }

        #endregion

        /// <summary>
        /// Fetches the full item list with barcodes from the database on every call; callers put
        /// the result into the shared Dt cache.
        /// </summary>
        private DataTable ItemList()
        {
            DataTable Dt = new DataTable();
            Dt = GetData.ItemListWithBarCode();
            return Dt;
        }

        /// <summary>
        /// Mouse version of Enter in the lookup list. It takes the same steps, but the price list
        /// comes from SalesOrdData.PriceListId rather than from cmbPriceList. Name-search mode ends
        /// whether or not a row was being edited.
        /// </summary>
        private void ItemsChildDisplayGrid_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            int RInd = 0;
            if (_currentEditingRow != null)
            {
                DataTable ChildItemDet = new DataTable();
                DataRowView MastDetails = ItemsChildDisplayGrid.CurrentCell.Item as DataRowView;
                long ProdId = 0;
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                RInd = Dg.FindRowIndex(_currentEditingRow);
                DataGridCell LocCell = Dg.GetCell(RInd, 5, ItemsGrid);
                LocCell.IsSelected = true;
                LocCell.Focus();
                DataTable ChildItemDetBC = new DataTable();
                ProdId = Convert.ToInt64(MastDetails.Row["Barcode"].ToString());
                ChildItemDetBC = GetData.GetMastDataForViewEdit("SalesBCodeItemAdd", ProdId, SalesOrdData.PriceListId, 24, 1);
                ReCalculateSlno();
                AddItemToGrid(ChildItemDetBC);
                ItemLookUp = false;
            }
            ItemLookUp = false;
        }

        private void cmbPriceList_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            ReCalculatePricelistRate();
        }

        /// <summary>
        /// Reprices every line for the order's current price list at the line's item and MRP. When
        /// several rows match, the last row's rate and discounts are used. The base-unit rate is
        /// then converted as on Enter in column 2, and the totals are recalculated after each line.
        /// </summary>
        private void ReCalculatePricelistRate()
        {
            double SelRate = 0;
            double DiscPer = 0;
            double DiscAmt = 0;
            if (SalesOrdData.SalesItems.Count > 0)
            {
                foreach (SalesItemsViewModel cRow in SalesOrdData.SalesItems)
                {
                    DataTable dtRateDetail = new DataTable();
                    // A line the list has no rate for keeps its own rate and discounts.
                    SelRate = cRow.InputRate;
                    DiscPer = cRow.LineDiscountPercent;
                    DiscAmt = cRow.LineDiscountAmount;
                    dtRateDetail = GetData.GetItemMRPWiseListRate(SalesOrdData.PriceListId, cRow.ItemId, cRow.MRP);
                    foreach (DataRow SrRow in dtRateDetail.Rows)
                    {
                        SelRate = Convert.ToDouble(SrRow["SelRate"].ToString().Trim());
                        DiscPer = Convert.ToDouble(SrRow["DiscountPercent"].ToString().Trim());
                        DiscAmt = Convert.ToDouble(SrRow["DiscountAmount"].ToString().Trim());
                    }
                    cRow.InputRate = SelRate;                    
                    cRow.LineDiscountAmount = DiscAmt;
                    cRow.LineDiscountPercent = DiscPer;
                    if (cRow.Unit == "OUTER")
                    {
                        cRow.BaseUnitRate = SelRate / cRow.NosPerOuter;
                    }
                    else if (cRow.Unit == "CASE" || cRow.Unit == "CASES")
                    {
                        cRow.BaseUnitRate = SelRate / (cRow.NosPerOuter * cRow.OuterPerCase);
                    }
                    else
                    {
                        cRow.BaseUnitRate = SelRate;
                    }

                    SalesOrdData.AccountTotalsCalc();
                }

            }
        }

        private void ApplyScheme(DateTime BillDate, SalesItemsViewModel CurRow, int RowIndex)
        {
            // The scheme lookup receives the bill date as text in month/day/year order, together
            // with the line's quantity and total.
            String FormatDate = Convert.ToDateTime(BillDate).ToString("MM/dd/yyyy");
            DataTable ChildItemDet = new DataTable();
            ChildItemDet = GetData.GetItemSchemeDet(CurRow.ItemId, CurRow.Qty, FormatDate, CurRow.ItemTotal);
            // A scheme applies only when the lookup returns exactly one row. With none or several,
            // an earlier scheme is cleared from the row and it is recalculated.
            if (ChildItemDet.Rows.Count == 1)
            {
                // When the scheme gives a free quantity of the same item, FQty goes on this line.
                // When it gives a free quantity of another item, a separate line is added for that
                // item. When there is no free quantity, only the scheme discount is set. Each path
                // ends the row-edit lock and returns focus to column 1 of the row. The column-5
                // caller then recalculates the line and the totals again.
                foreach (DataRow Var in ChildItemDet.Rows)
                {
                    CurRow.SchemeId = Convert.ToInt32(Var["SchemeId"].ToString());
                    CurRow.LineSchemeAmount = Convert.ToDouble(Var["DiscAmt"].ToString());
                    CurRow.LineSchemePercent = Convert.ToDouble(Var["DiscPer"].ToString());
                    if (CurRow.ItemId == Convert.ToInt32(Var["FreeProdId"].ToString()) && Convert.ToDouble(Var["FreeQty"].ToString()) != 0)
                    {
                        CurRow.FQty = Convert.ToDouble(Var["FreeQty"].ToString());
                        CurRow.CalculateValues();
                        SalesOrdData.AccountTotalsCalc();
                        IsEditingRow = false;
                        DataGridCell QtyLocCell = Dg.GetCell(RowIndex, 1, ItemsGrid);
                        QtyLocCell.IsSelected = true;
                        QtyLocCell.Focus();
                    }
                    else if (CurRow.ItemId != Convert.ToInt32(Var["FreeProdId"].ToString()) && Convert.ToDouble(Var["FreeQty"].ToString()) != 0)
                    {
                        CurRow.CalculateValues();
                        IsEditingRow = false;
                        SalesOrdData.AccountTotalsCalc();
                        DataGridCell QtyLocCell = Dg.GetCell(RowIndex, 1, ItemsGrid);
                        QtyLocCell.IsSelected = true;
                        QtyLocCell.Focus();
                        NewFreeItem(Convert.ToInt32(Var["FreeProdId"].ToString()), Convert.ToDouble(Var["FreeQty"].ToString()), Convert.ToInt32(Var["SchemeId"].ToString()));
                    }
                    else
                    {
                        SalesOrdData.AccountTotalsCalc();
                        IsEditingRow = false;
                        DataGridCell QtyLocCell = Dg.GetCell(RowIndex, 1, ItemsGrid);
                        QtyLocCell.IsSelected = true;
                        QtyLocCell.Focus();
                    }
                }
            }
            else
            {
                if (CurRow.SchemeId != 0)
                {
                    CurRow.SchemeId = 0;
                    CurRow.LineSchemeAmount = 0;
                    CurRow.LineSchemePercent = 0;
                    CurRow.FQty = 0;
                }
                CurRow.CalculateValues();
                SalesOrdData.AccountTotalsCalc();
                IsEditingRow = false;
                DataGridCell QtyLocCell = Dg.GetCell(RowIndex, 1, ItemsGrid);
                QtyLocCell.IsSelected = true;
                QtyLocCell.Focus();
            }
        }

        /// <summary>
        /// Appends a new line for a scheme's free item, with details fetched for price list 1.
        /// Unlike AddItemToGrid, it sets the free quantity and scheme id but no Qty or Stock. Lines
        /// are renumbered before the add, and Slno for the new line is taken from the line count
        /// before it is added.
        /// </summary>
        private void NewFreeItem(long ItemId, double FreeQty, int SchemeId)
        {
            DataTable ChildItemDet = new DataTable();
            ChildItemDet.Clear();
            DataTable ChildItemDetBC = new DataTable();
            ChildItemDetBC = GetData.GetMastDataForViewEdit("SalesItemAdd", ItemId, 1, 24, 1);
            ReCalculateSlno();
            foreach (DataRow Var in ChildItemDetBC.Rows)
            {
                SalesItemsViewModel s = new SalesItemsViewModel();
                s.Slno = SalesOrdData.SalesItems.Count;
                s.ItemName = (string)Var["ItemName"];
                s.OrdSeries = string.Empty;
                s.ItemId = Convert.ToInt32(Var["ItemId"].ToString());
                s.ItemBaseUnitId = (int)Var["UnitId"];
                s.ItemBaseUnitName = (string)Var["UnitName"];
                s._InputUnitList.Add((string)Var["UnitName"]);
                s._InputUnitList.Add("OUTER");
                s._InputUnitList.Add("CASES");
                s.Unit = (string)Var["LastSInputUnit"];
                s.InputRate = Convert.ToDouble(Var["SelRate"]);
                s.MRP = Convert.ToDouble(Var["Mrp"]);
                s.ItemTaxConfId = (int)Var["TaxConfId"];
                s.SalesMargin = Convert.ToDouble(Var["SalesMargin"]);
                s.MarginOnMrp = Convert.ToDouble(Var["MarginOnMrp"]);
                s.OuterPerCase = (int)Var["OuterPerCase"];
                s.NosPerOuter = (int)Var["NosPerOuter"];
                s.MaintainBatch = (bool)Var["MaintainBatch"];
                s.MaintainPartNo = (bool)Var["MaintainPartNo"];
                s.MrpTax = (bool)Var["MrpTax"];
                s.MrpInclOfTax = (bool)Var["MrpIncTax"];
                s.TaxableInclusiveOfScheme = (bool)Var["TaxableInclusiveOfScheme"];
                s.TaxConf = GetTaxConf(24, s.ItemId, s.ItemTaxConfId, "S");
                s.BaseUnitRate = Convert.ToDouble(Var["DefaultSelRate"]);
                s.LineDiscountAmount = Convert.ToDouble(Var["DiscountAmt"]);
                s.LineDiscountPercent = Convert.ToDouble(Var["DiscountPer"]);
                s.AllowDecimalQty = (bool)Var["AllowDecimal"];
                s.FQty = FreeQty;
                s.SchemeId = SchemeId;
                SalesOrdData.SalesItems.Add(s);
            }
        }

        #region "Tax Conf"
        /// <summary>
        /// Builds the text of a GetItemTaxConfiguration call from the arguments and runs it through
        /// PurchaseWindowTaxConf. For example, (24, 15, 3, "S") gives "GetItemTaxConfiguration 24,
        /// 15, 3,'S'". Both callers here pass "S" as the transaction type.
        /// </summary>
        private DataTable GetTaxConf(int LedgerId = 0, int ItemID = 0, int TaxConfId = 1, string TransactionType = "P")
        {
            DataTable ChildItemDet = new DataTable();
            ChildItemDet = GetData.PurchaseWindowTaxConf("GetItemTaxConfiguration " + LedgerId + ", " + ItemID + ", " + TaxConfId + ",'" + TransactionType + "'");
            return ChildItemDet;
        }
        #endregion

        #endregion


        /// <summary>
        /// Picking a pending order replaces the bound SalesOrderMaster with one loaded for that
        /// order id, and rebinds the panel to it.
        /// </summary>
        private void cmbPendingOrderList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(cmbPendingOrderList.SelectedValue != null)
            {
                SalesOrdData = new SalesOrderMaster(Convert.ToInt32(cmbPendingOrderList.SelectedValue), UserAccessLevel);
                this.DataContext = SalesOrdData;
            }
        }

        /// <summary>
        /// Shared key handler for header controls. Enter and Backspace move focus forward or back
        /// through WindowControlFlow. Down moves into DisplayGrid. Other keys in a grid-bound
        /// HTextBox filter its list, and in an unbound one recalculate the order totals. Exceptions
        /// are logged, not thrown.
        /// </summary>
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    if (sender is HTextBox)
                    {
                        HTextBox val = (HTextBox)sender;
                        WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                    }
                    else
                    {
                        WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                    }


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
                    HTextBox tb = (HTextBox)sender;
                    if (tb.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(tb, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        SalesOrdData.AccountTotalsCalc();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true);
            }
        }

        /// <summary>
        /// On entering an HTextBox, DisplayGrid's row count is reset and the text is selected. A
        /// grid-bound box reloads its named list into DisplayGrid, formats it and filters it by the
        /// current text. The voucher box refetches the number; when numbering is not manual, it
        /// disables itself and passes focus on to the date.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;
                    HTextBox tb = (HTextBox)sender;
                    tb.IsEmpty = false;
                    tb.SelectAll();
                    if (tb.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = tb.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(tb.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(tb, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        DispGridData.Clear();
                        if(tb.Name =="txtVno")
                        {
                            GetVoucherNo();



                            if (IsManual != true)
                            {
                                this.txtVno.IsEnabled = false;
                                this.DtpEntryDate.Focus();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true);
            }
        }

        /// <summary>
        /// Resets the header for a new order: today's date, customer and price list id 1, and the
        /// cleared account details. It also clears the lookup, scan-quantity and row-edit state so
        /// that no earlier entry carries over. Exceptions are logged.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                DtpEntryDate.DisplayDate = DateTime.Now;
                DtpEntryDate.SelectedDate = DateTime.Now;
                cmbCustomer.SelectedValue = 1;
                cmbPriceList.SelectedValue = 1;
                AccDetail.Clear();
                ItemLookUp = false;
                ScanCodeWithQty = false;
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                IsEditingRow = false;
                _currentEditingRow = null;
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), (this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name), true);
            }
        }


    }
}
