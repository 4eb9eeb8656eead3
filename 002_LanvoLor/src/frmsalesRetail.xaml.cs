/*
 * Runs a retail sales billing window. Bill lines live in SalesItems, which is bound to ItemsGrid,
 * and come from barcode or item-list lookups, scheme free items, a saved bill or a pending sales
 * order. Each line computes its own values through CalculateValues. AccountTotalsCalc then merges
 * every line's TaxConf rows, groups them by ledger, adds the account-head rows held in AccTotals,
 * rounds to a whole amount, and writes the grand total, bill total and balance. Saving copies
 * those totals and the header controls into SaveSales and passes it to SaveData with item, tax and
 * AccDetail tables, then prints if asked and resets through ReFreshScreen. The grid key, edit and
 * popup handlers share IsEditingRow, _currentEditingRow and ItemLookUp to keep one row in edit
 * until its item is settled, and AccountTotalsCalc has to run before a save because AccDetail and
 * the total fields come only from it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MahApps.Metro.Controls;

namespace LanvoLor
{
    public partial class frmSalesRetail : MetroWindow
    {
        /// <summary>
        /// Item list behind the lookup popup ItemsChildDisplayGrid. Its DefaultView is filtered as
        /// the user types in column 1. It is reloaded when the unfiltered view is empty, on F5, or
        /// when column 1 starts editing in lookup mode. Several methods declare a local named Dt
        /// that hides this field inside their loops.
        /// </summary>
        DataTable Dt = new DataTable();
        /// <summary>
        /// Account-head rows shown in LedgerDisplayGrid. They start from
        /// ScreenAccountHeads("SALES") or from a loaded bill's or order's account rows.
        /// AccountTotalsCalc refreshes their surcharge amounts, gives FinalAmount an Amount *
        /// ValueConverter expression, adds them into the grand total and merges them into
        /// AccDetail.
        /// </summary>
        DataTable AccTotals = new DataTable();
        /// <summary>
        /// Rows behind DisplayGrid and SearchDataGrid; they are replaced each time a bound text box
        /// gets focus, and filtered as the user types.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Reused both for the loaded bill or order header rows and for the voucher number rows
        /// read by GetVoucherNo.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();
        /// <summary>
        /// Util logs errors, turns lists into tables, checks rights and cleans search text for the
        /// filters used on this screen.
        /// </summary>
        readonly HUtil Util = new HUtil();
        readonly FetchData GetData = new FetchData();
        readonly SaveData Save = new SaveData();
        /// <summary>
        /// Dg finds cells, rows and column indexes in the grids for the key and focus handlers.
        /// </summary>
        readonly DataGridHelper Dg = new DataGridHelper();
        /// <summary>
        /// WinCntrl moves focus between controls, applies control defaults and filters the lookup
        /// lists.
        /// </summary>
        readonly WindowControlFlow WinCntrl = new WindowControlFlow();
        /// <summary>
        /// Lines of the bill. ReFreshScreen swaps in a new instance, so ItemsGrid.ItemsSource has
        /// to be bound again each time it does.
        /// </summary>
        SalesRetailItemsCollection SalesItems = new SalesRetailItemsCollection();
        /// <summary>
        /// Account summary sent with a save. AccountTotalsCalc builds it from the grouped tax rows
        /// plus the AccTotals rows, and leaves it as it was when it finds no group to keep.
        /// </summary>
        DataTable AccDetail = new DataTable();

        /// <summary>
        /// Zero for a new bill. After a save it holds the id returned by SaveData.SaveSales, and
        /// printing runs only when that id is non-zero.
        /// </summary>
        int SalesId;
        /// <summary>
        /// With AgnstVno and AgnstFinYear, this is the order a bill was raised against. It is set
        /// when a bill or a pending order is loaded, saved in SaveSales, and cleared by
        /// ReFreshScreen.
        /// </summary>
        string AgnstSeries = string.Empty;
        int AgnstVno = 0;
        int AgnstFinYear = 0;
        /// <summary>
        /// Last voucher number read for the selected series.
        /// </summary>
        int Vno = 1;
        private string DataString = String.Empty;
        private string DataId = string.Empty;
        private string FormType = string.Empty;
        private string LstName = string.Empty;
        DataStructs.SaveSales SaveSales = new DataStructs.SaveSales();
        DataStructs.BillingScrTempValues TempVal = new DataStructs.BillingScrTempValues();
        /// <summary>
        /// Amount added to reach a whole grand total. AccountTotalsCalc sets it and the save stores
        /// it with the bill.
        /// </summary>
        double RoundOff = 0;
        /// <summary>
        /// Set by the print button so the shared save path prints after storing. It is cleared
        /// after printing, on a rights refusal and on refresh.
        /// </summary>
        bool PrnFlg = false;

        /// <summary>
        /// Row that began editing column 1. While IsEditingRow is true no other row may begin
        /// editing that column. The popup handler uses this row to find where a chosen item goes.
        /// </summary>
        DataGridRow _currentEditingRow;
        /// <summary>
        /// True while column 1 holds text that is not all digits, or after F5 turns it on. It
        /// decides whether Enter in column 1 looks up a barcode or moves focus on.
        /// </summary>
        bool ItemLookUp;
        /// <summary>
        /// Number of popup rows left by the current filter; Down moves into the popup only when
        /// this is above zero.
        /// </summary>
        int ItemFilterCount;
        /// <summary>
        /// Read from the voucher number rows; when false, the voucher number box is disabled.
        /// </summary>
        bool IsManual;
        /// <summary>
        /// True while a row is editing its item, and ItemsGrid_RowEditEnding_1 cancels commits
        /// while it holds. ApplyScheme, the Up key, editing another column and the MRP dialog path
        /// clear it.
        /// </summary>
        bool IsEditingRow;
        int ItemGridCurCol;
        /// <summary>
        /// ItemTotal through DiscAftTaxAmt are set by AccountTotalsCalc and copied into SaveSales
        /// on save.
        /// </summary>
        double ItemTotal;
        double TaxAbleAmt;
        double SalesAccountVal;
        double TaxTotal;
        double LineDiscountTotalAmt;
        double LineSchemeTotalAmt;
        double DiscAftTaxAmt;

        HDataGrid DisplayGrid = new HDataGrid();
        /// <summary>
        /// Rights string from UserRgtd, tested by Util.ValidateRights against the save button's
        /// caption.
        /// </summary>
        private string UserAccessLevel = "";

        #region FormEvents
        /// <summary>
        /// Sets the static user and reads rights before the controls are built. It then binds the
        /// line collection and the default account heads and adds the keyboard gestures.
        /// </summary>
        public frmSalesRetail(DataStructs.CurrentUser UserInfo)
        {
            // The static user must be set first, because UserRgtd reads its IsTech flag and
            // UserId.
            HorizonMainClass.UserInfo = UserInfo;
            UserAccessLevel = UserRgtd("frmSalesRetail");//Here, Form Name should be Menu Child Name

            InitializeComponent();

            // The MRP choice dialog is attached to MainGrid so it can be shown over the window
            // when a barcode matches more than one MRP.
            DlgMrpSelect.SetParent(MainGrid);
            //*** Main Grid DataGrid Binding ***//
            ItemsGrid.ItemsSource = SalesItems;

            // Account heads are loaded here already; ReFreshScreen, which the Loaded handler runs,
            // loads them again.
            AccTotals = GetData.ScreenAccountHeads("SALES");
            LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;

            Title = Title.ToString() + " - Current Firm :" + HorizonMainClass.CompanyInfo.CompanyName + " // Current User :" + HorizonMainClass.UserInfo.UserName;
            // Alt+S and Alt+P go on the static commands, whose handlers call the save and print
            // paths.
            cmdSaveSales.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Alt));
            cmdPrintSales.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Alt));
        }

        public static RoutedCommand cmdSaveSales = new RoutedCommand();
        private void cmdSaveSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Keyboard save runs the same checks and save path as the button.
            this.cmdSave_Click(sender, e);
        }

        public static RoutedCommand cmdPrintSales = new RoutedCommand();
        private void cmdPrintSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.cmdPrint_Click_1(sender, e);
        }

        #endregion

        #region Data Modifying Methods
        /// <summary>
        /// Fills the screen from a saved bill, or from a pending sales order when IsSalesOrder is
        /// true. ReFreshScreen runs first, so anything on screen is dropped before loading. A saved
        /// bill keeps its own series, number and SalesId, so a later save updates it. An order
        /// takes a new voucher number for its series and keeps the order's series, number and year
        /// only as the Agnst reference. Errors are logged and not rethrown, so a partly loaded
        /// screen can remain.
        /// </summary>
        void LoadScreenData(int Id, bool IsSalesOrder = false)
        {
            try
            {
                ReFreshScreen();
                MastDataViewEdit.Clear();

                if (!IsSalesOrder)
                {
                    MastDataViewEdit = GetData.GetMastDataForViewEdit("SalesMaster", Id, 1, 24, 1);
                    // Each header row sets the controls and keeps the bill's SalesId in
                    // cmbSeries.Tag, where cmdSave_Click reads it back as SaveSales.SalesId so an
                    // update targets this bill. It then loads the bill's lines and its saved
                    // account rows.
                    foreach (DataRow Row in MastDataViewEdit.Rows)
                    {
                        //***** Bind Data to Controls from DataTable(Copied Data by passing Original Bill No to Stored Procedure) ****//                    
                        cmbSeries.Tag = Convert.ToInt32(Row["SalesId"].ToString());
                        cmbSeries.SelectedValue = Row["Series"].ToString().Trim();
                        txtVno.Text = Row["Vno"].ToString().Trim();
                        txtReceivedAmt.Text = Row["CashRecived"].ToString().Trim();
                        // BillDate must parse as a date, and AgnstVno and AgnstFinYear as whole
                        // numbers; otherwise the load stops in the catch below.
                        DtpEntryDate.SelectedDate = Convert.ToDateTime(Row["BillDate"].ToString());
                        AgnstSeries = Row["AgnstSeries"].ToString().Trim();
                        AgnstVno = Convert.ToInt32(Row["AgnstVno"].ToString().Trim());
                        AgnstFinYear = Convert.ToInt32(Row["AgnstFinYear"].ToString().Trim());
                        txtCardHolderName.Text = Row["CreditCardHolderName"].ToString().Trim();
                        txtCardNumber.Text = Row["CreditCardNumber"].ToString().Trim();
                        txtPCardNumber.Text = Row["PrivilageCardCode"].ToString().Trim();

                        LoadScreenChildData(Id);

                        // The saved account rows replace the default heads, and AccountTotalsCalc
                        // then recomputes the totals from the loaded lines and these rows.
                        AccTotals = GetData.GetMastDataForViewEdit("SalesAccChild", Id, 1, 24, 1);
                        LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                        AccountTotalsCalc();

                    }
                }
                else
                {
                    // An order's header gives only the series and the Agnst reference. The bill
                    // itself is new, so no SalesId is stored in cmbSeries.Tag here.
                    MastDataViewEdit = GetData.GetMastDataForViewEdit("SalesOrderMaster", Id, 1, 24, 1);
                    foreach (DataRow Row in MastDataViewEdit.Rows)
                    {
                        cmbSeries.SelectedValue = Row["Series"].ToString().Trim();
                        AgnstSeries = Row["Series"].ToString().Trim();
                        AgnstVno = Convert.ToInt32(Row["Vno"].ToString().Trim());
                        AgnstFinYear = Convert.ToInt32(Row["FinYear"].ToString().Trim());

                        // cmbSeries.Text reflects the series just selected. An empty text skips
                        // the voucher lookup and leaves txtVno as ReFreshScreen left it.
                        if (cmbSeries.Text != System.String.Empty)
                        {
                            // If several rows come back, the last one sets Vno and IsManual.
                            foreach (DataRow Row1 in GetData.GetVoucherNo(cmbSeries.Text.Trim(), 1, Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd)).Rows)
                            {
                                Vno = Convert.ToInt32(Row1["Vno"].ToString());
                                IsManual = Convert.ToBoolean(Row1["IsManual"].ToString());
                                txtVno.Text = Vno.ToString();
                            }
                            // A series without manual numbering locks the box, so the fetched
                            // number is saved as it is.
                            if (!IsManual)
                            {
                                txtVno.IsEnabled = false;
                            }
                        }

                        LoadScreenChildData(Id, true);

                        AccTotals = GetData.GetMastDataForViewEdit("SalesOrderAccChild", Id, 1, 24, 1);
                        LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;
                        AccountTotalsCalc();

                    }
                }

            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Adds one SalesRetailItemsViewModel per saved line of a bill or order to SalesItems. It
        /// copies the stored quantities, rates, discounts and scheme values and attaches that
        /// line's stored tax rows. The direct (int) and (bool) casts need the columns to arrive
        /// with exactly those types; otherwise an InvalidCastException ends the load in the catch
        /// below.
        /// </summary>
        void LoadScreenChildData(int Id, bool IsSalesOrder = false)
        {
            try
            {
                DataTable ChildItemDet = new DataTable();
                ChildItemDet.Clear();
                if (!IsSalesOrder)
                {
                    ChildItemDet = GetData.GetMastDataForViewEdit("SalesItemChild", Id, 1, 24, 1);
                }
                else
                {
                    ChildItemDet = GetData.GetMastDataForViewEdit("SalesOrderItemChild", Id, 1, 24, 1);
                }

                // The loop variable Dt hides the field of the same name only inside this loop.
                foreach (DataRow Dt in ChildItemDet.Rows)
                {
                    SalesRetailItemsViewModel Values = new SalesRetailItemsViewModel();
                    Values.Slno = (int)Dt["Slno"];
                    Values.ItemName = Dt["ItemName"].ToString().Trim();
                    Values.ItemId = (int)Dt["ItemId"];
                    Values.ItemBaseUnitId = (int)Dt["ItemBaseUnitId"];
                    Values.ItemBaseUnitName = Dt["ItemBaseUnitName"].ToString().Trim();
                    // Each line offers three units: the item's base unit, OUTER and CASES. The
                    // rate code further down converts OUTER and CASES rates to a base-unit rate.
                    Values._InputUnitList.Add(Dt["ItemBaseUnitName"].ToString().Trim());
                    Values._InputUnitList.Add("OUTER");
                    Values._InputUnitList.Add("CASES");
                    Values.Unit = Dt["Unit"].ToString().Trim();
                    Values.MRP = Convert.ToDouble(Dt["Mrp"]);
                    Values.ItemTaxConfId = (int)Dt["ItemTaxConfId"];
                    Values.SalesMargin = Convert.ToDouble(Dt["SalesMargin"]);
                    Values.MarginOnMrp = Convert.ToDouble(Dt["MarginOnMrp"]);
                    Values.OuterPerCase = (int)Dt["OuterPerCase"];
                    Values.NosPerOuter = (int)Dt["NosPerOuter"];
                    Values.MaintainBatch = (bool)Dt["MaintainBatch"];
                    Values.MaintainPartNo = (bool)Dt["MaintainPartNo"];
                    Values.MrpTax = (bool)Dt["MrpTax"];
                    Values.MrpInclOfTax = (bool)Dt["MrpInclOfTax"];

                    // A saved bill carries its own order reference columns. An order's lines use
                    // the order's own series, number, year, MRP, rate and quantity as that
                    // reference, so a bill built from it points back at the order.
                    if (!IsSalesOrder)
                    {
                        Values.OrdSeries = Dt["OrdSeries"].ToString().Trim();
                        Values.OrdVno = (int)Dt["OrdVno"];
                        Values.OrdFinYear = (int)Dt["OrdFinYear"];
                        Values.OrderMrp = Convert.ToDouble(Dt["OrderMrp"]);
                        Values.OrderRate = Convert.ToDouble(Dt["OrderRate"]);
                        Values.OrderQty = Convert.ToDouble(Dt["OrderQty"]);
                    }
                    else
                    {
                        Values.OrdSeries = Dt["Series"].ToString().Trim();
                        Values.OrdVno = (int)Dt["Vno"];
                        Values.OrdFinYear = (int)Dt["FinYear"];
                        Values.OrderMrp = Convert.ToDouble(Dt["Mrp"]);
                        Values.OrderRate = Convert.ToDouble(Dt["InputRate"]);
                        Values.OrderQty = Convert.ToDouble(Dt["Qty"]);
                    }

                    Values.TaxableInclusiveOfScheme = (bool)Dt["TaxableInclusiveOfScheme"];
                    Values.FQty = Convert.ToDouble(Dt["FreeQty"]);
                    Values.RplQty = Convert.ToDouble(Dt["RplQty"]);
                    Values.Qty = Convert.ToDouble(Dt["Qty"]);
                    Values.InputRate = Convert.ToDouble(Dt["InputRate"]);
                    Values.LineDiscountPercent = Convert.ToDouble(Dt["LineDiscountPercent"]);
                    Values.LineDiscountAmount = Convert.ToDouble(Dt["LineDiscountAmount"]);
                    Values.LineSchemePercent = Convert.ToDouble(Dt["LineSchemePercent"]);
                    Values.LineSchemeAmount = Convert.ToDouble(Dt["LineSchemeAmount"]);
                    Values.PriceListId = (int)Dt["PriceListId"];
                    Values.SchemeId = (int)Dt["SchemeId"];
                    Values.Cost = Convert.ToDouble(Dt["Cost"]);

                    // Stored tax rows are fetched per line by document id, item id and line
                    // number, from the bill side or the order side to match the source.
                    if (!IsSalesOrder)
                    {
                        Values.TaxConf = GetItemTaxConf(Id, Values.ItemId, Values.Slno);
                    }
                    else
                    {
                        Values.TaxConf = GetPoItemTaxConf(Id, Values.ItemId, Values.Slno);
                    }

                    // Runs after every input is set, so the line's totals, taxable value and tax
                    // amounts come from the loaded values.
                    Values.CalculateValues();

                    SalesItems.Add(Values);
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Fills the grid's selected row, not a new object, from each row of ChildItemDet. With
        /// several rows, each one overwrites the same line and the last row's values stay. The line
        /// starts at quantity 1, with the unit last used for the item, the price-list rate and
        /// discount, and tax rows from GetTaxConf for transaction type "S". Totals are recomputed
        /// after each row.
        /// </summary>
        void AddItemToGrid(DataTable ChildItemDet)
        {
            foreach (DataRow Dt in ChildItemDet.Rows)
            {
                SalesRetailItemsViewModel SelVmod = (SalesRetailItemsViewModel)ItemsGrid.SelectedItem;
                // A provisional number; ReCalculateSlno renumbers all lines before a save.
                SelVmod.Slno = SalesItems.Count;
                SelVmod.ItemName = (string)Dt["ItemName"];
                SelVmod.OrdSeries = string.Empty;
                SelVmod.ItemId = Convert.ToInt32(Dt["ItemId"].ToString());
                SelVmod.ItemBaseUnitId = (int)Dt["UnitId"];
                SelVmod.ItemBaseUnitName = (string)Dt["UnitName"];
                // The unit list is appended to, giving the item's unit, OUTER and CASES as the
                // choices.
                SelVmod._InputUnitList.Add((string)Dt["UnitName"]);
                SelVmod._InputUnitList.Add("OUTER");
                SelVmod._InputUnitList.Add("CASES");
                SelVmod.Qty = 1;
                SelVmod.Unit = (string)Dt["LastSInputUnit"];
                SelVmod.InputRate = Convert.ToDouble(Dt["SelRate"]);
                SelVmod.MRP = Convert.ToDouble(Dt["Mrp"]);
                SelVmod.ItemTaxConfId = (int)Dt["TaxConfId"];
                SelVmod.SalesMargin = Convert.ToDouble(Dt["SalesMargin"]);
                SelVmod.MarginOnMrp = Convert.ToDouble(Dt["MarginOnMrp"]);
                SelVmod.OuterPerCase = (int)Dt["OuterPerCase"];
                SelVmod.NosPerOuter = (int)Dt["NosPerOuter"];
                SelVmod.MaintainBatch = (bool)Dt["MaintainBatch"];
                SelVmod.MaintainPartNo = (bool)Dt["MaintainPartNo"];
                SelVmod.MrpTax = (bool)Dt["MrpTax"];
                SelVmod.MrpInclOfTax = (bool)Dt["MrpIncTax"];
                SelVmod.TaxableInclusiveOfScheme = (bool)Dt["TaxableInclusiveOfScheme"];
                // Passes 24 as the LedgerId argument, TaxConfId from the item row, and "S" as the
                // transaction type.
                SelVmod.TaxConf = GetTaxConf(24, SelVmod.ItemId, SelVmod.ItemTaxConfId, "S");
                SelVmod.BaseUnitRate = Convert.ToDouble(Dt["DefaultSelRate"]);
                SelVmod.LineDiscountAmount = Convert.ToDouble(Dt["DiscountAmt"]);
                SelVmod.LineDiscountPercent = Convert.ToDouble(Dt["DiscountPer"]);
                SelVmod.AllowDecimalQty = (bool)Dt["AllowDecimal"];
                SelVmod.Stock = Convert.ToDouble(Dt["StockBalance"]);

                // Committing the cell pushes the new values through the grid before the totals
                // run.
                ItemsGrid.CommitEdit(DataGridEditingUnit.Cell, true);

                AccountTotalsCalc();
            }
        }

        #endregion

        #region Screen Control Events

        /// <summary>
        /// Screen Control Events
        /// </summary>
        private void cmdPrint_Click_1(object sender, RoutedEventArgs e)
        {
            // Printing reuses the save path; the flag tells cmdSave_Click to print once the bill
            // is stored.
            PrnFlg = true;
            cmdSave_Click(sender, e);
        }

        /// <summary>
        /// Saves or updates the bill. It refuses a negative grand total, and a bill whose quantity,
        /// free quantity and replacement quantity sum to zero. It then renumbers lines, recomputes
        /// totals, and copies the header controls and totals into SaveSales. The button caption
        /// picks SAVE or UPDATE and is also the right tested by Util.ValidateRights.
        /// </summary>
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            if (Convert.ToDouble(txtGrandTotal.Text.Trim()) < 0)
            {
                MessageBox.Show("Grand Total Less Than Zero");
                return;
            }

            // getQtyTot adds Qty, FQty and RplQty over lines that have an item, so a bill of only
            // free quantity still passes; for example, Qty 0 with FQty 2 gives 2.
            if (getQtyTot() == 0)
            {
                MessageBox.Show("No Items to Save");
                return;
            }

            double CashRecvdVar;
            String BtnContVar = "";
            // The caption is "Save" after a refresh and "Update" after a saved bill is loaded.
            BtnContVar = cmdSave.Content.ToString();

            // Renumbering and recomputing here makes the saved totals and AccDetail match the
            // current lines, even if the last edit did not trigger AccountTotalsCalc.
            ReCalculateSlno();
            AccountTotalsCalc();

            try
            {
                if (cmbSeries.SelectedValue != null)
                {
                    // cmbSeries.Tag holds the loaded bill's SalesId; Convert.ToInt32 of a null Tag
                    // gives 0.
                    SalesId = Convert.ToInt32(cmbSeries.Tag);
                    SaveSales.SalesId = Convert.ToInt32(cmbSeries.Tag);
                    SaveSales.Series = cmbSeries.SelectedValue.ToString().Trim();
                    SaveSales.Vno = Convert.ToInt32(txtVno.Text.Trim());
                    SaveSales.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                    SaveSales.BillDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
                    // Ledger, salesman, deliveryman, price list, billing address and godown are
                    // saved as fixed ids on this screen, and IsCash is always set to true.
                    SaveSales.LedgerId = 24;
                    SaveSales.SalesmanId = 25;
                    SaveSales.DeliverymanId = 26;
                    SaveSales.PriceListId = 1;
                    SaveSales.UseAdditionalInfoOnBill = false;
                    SaveSales.BillingAddressId = 1;
                    SaveSales.GodownId = 1;
                    SaveSales.ItemTotal = ItemTotal;
                    SaveSales.TaxAbleAmt = TaxAbleAmt;
                    SaveSales.SalesAccountVal = SalesAccountVal;
                    SaveSales.TaxTotal = TaxTotal;
                    SaveSales.LineDiscountTotalAmt = LineDiscountTotalAmt;
                    SaveSales.LineSchemeTotalAmt = LineSchemeTotalAmt;
                    // DiscAftTaxAmt is saved as 0 whatever the field of the same name holds.
                    SaveSales.DiscAftTaxAmt = 0;
                    SaveSales.GrandTotal = Convert.ToDouble(txtGrandTotal.Text.Trim());
                    // The received amount is parsed with AllowDecimalPoint only, so text with a
                    // leading minus fails and 0.00 is saved. For example, "150.50" saves 150.5
                    // where the installed culture uses a point, and "-20" saves 0.
                    SaveSales.CashRecived = Convert.ToDouble(double.TryParse(txtReceivedAmt.Text.ToString(), NumberStyles.AllowDecimalPoint, CultureInfo.InstalledUICulture, out CashRecvdVar) ? txtReceivedAmt.Text : "0.00");
                    SaveSales.BalancePaid = Convert.ToDouble(txtBalancePayable.Text.Trim());
                    SaveSales.RoundOff = RoundOff;
                    SaveSales.IsVatOnMrp = false;
                    SaveSales.Narration = string.Empty;
                    SaveSales.AutoRoundOff = true;
                    SaveSales.IsCash = true;
                    SaveSales.AgnstSeries = AgnstSeries;
                    SaveSales.AgnstVno = AgnstVno;
                    SaveSales.AgnstFinYear = AgnstFinYear;
                    SaveSales.CreditCardHolderName = txtCardHolderName.Text.Trim();
                    SaveSales.CreditCardNumber = txtCardNumber.Text.Trim();
                    // The privilege card code must parse as an integer, or else 0 is saved. The
                    // double out value is discarded and the text itself is converted to Int64.
                    SaveSales.PrivilageCardCode = Convert.ToInt64(double.TryParse(txtPCardNumber.Text.ToString(), NumberStyles.Integer, CultureInfo.InstalledUICulture, out CashRecvdVar) ? txtPCardNumber.Text : "0");
                    SaveSales.PurchaseOrderNumber = string.Empty;
                    SaveSales.PurchaseOrderDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
                    SaveSales.DispatchThrough = string.Empty;
                    SaveSales.VehicleNumber = string.Empty;
                    SaveSales.DriverName = string.Empty;
                    SaveSales.DeliveryNoteNumber = string.Empty;
                    SaveSales.GatePassNumber = string.Empty;
                    SaveSales.BillCashDiscPer = 0;
                    // Keeps the series and date so the refresh after the save can bring the series
                    // back.
                    SaveTempValues();

                    if (BtnContVar == "Save")
                    {
                        SaveSales.SaveMode = "SAVE";
                    }
                    else
                    {
                        SaveSales.SaveMode = "UPDATE";
                    }

                    // The same rights string is tested with the caption, "Save" or "Update", so
                    // each mode is checked on its own.
                    if (Util.ValidateRights(UserAccessLevel, BtnContVar.ToString()))
                    {
                        // SaveData receives the header, the line table, every line's tax rows and
                        // the account summary; the id it returns drives printing.
                        SalesId = Save.SaveSales(SaveSales, GetItemDet(), GetItemTaxDet(), AccDetail);
                    }
                    else
                    {
                        MessageBox.Show("Insufficient Rights");
                        PrnFlg = false;
                        return;
                    }

                    // A save refused for rights returns above, so nothing is printed and the
                    // screen keeps its entered data.
                    if (PrnFlg)
                    {
                        if (SalesId != 0)
                        {
                            // The company configuration chooses between Windows printing and
                            // PrintClass.
                            if (HorizonMainClass.CompanyConfig.WINDOWSPRINT)
                            {
                                WindowsPrint WinPrint = new WindowsPrint();
                                WinPrint.PrintSalesBill(SalesId, "", 0);
                            }
                            else
                            {
                                PrintClass Prn = new PrintClass();
                                Prn.PrintBill(SalesId);
                            }
                        }
                        PrnFlg = false;
                    }
                    // The screen refreshes after every save that gets this far.
                    ReFreshScreen();
                }
                else
                {
                    MessageBox.Show("Please Select Series");
                    cmbSeries.Focus();
                }
            }
            catch (Exception Ex)
            {
                // Messages starting with "##" are shown as they are; anything else goes to the
                // error log, and the screen keeps its data.
                if (Ex.Message.ToString().Substring(0, 2) == "##")
                {
                    MessageBox.Show(Ex.Message.ToString());
                }
                else
                {
                    Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
                }
            }
        }

        #endregion // Screen Control Events

        #region Misc Methods

        /// <summary>
        /// Recomputes the bill totals from the lines and the account heads. It merges each line's
        /// TaxConf rows, groups the displayed ones by ledger, component name, IsLedger flag and
        /// account head, and sums ComputedAmount per group. Groups with a positive amount or the
        /// ledger flag form Dat1, which is shown in TaxSummaryDisplayGrid. The ledger-flagged part
        /// of Dat1 plus the AccTotals rows gives the grand total, rounded to a whole amount. If no
        /// group qualifies, the line-sum fields are still set, but the text boxes, RoundOff and
        /// AccDetail keep their earlier values.
        /// </summary>
        private void AccountTotalsCalc()
        {
            DataTable ItemTaxDat = new DataTable();
            // A fresh view model is created only so its TaxConf can be cloned, giving an empty
            // table with the tax schema to merge into.
            SalesRetailItemsViewModel T = new SalesRetailItemsViewModel();

            double Non_Ledger = 0, Grand_Total = 0, Bill_Total = 0, Balance = 0, LsVal = 0;

            ItemTaxDat = T.TaxConf.Clone();
            foreach (SalesRetailItemsViewModel Di in SalesItems)
            {
                ItemTaxDat.Merge(Di.TaxConf);
            }

            // Line sums are rounded to two places after summing; for example, 10.005 and 20.004
            // sum to 30.009, which is stored as 30.01.
            ItemTotal = Math.Round(SalesItems.Sum(Pi => Pi.ItemTotal), 2);

            TaxAbleAmt = Math.Round(SalesItems.Sum(Pi => Pi.Taxable), 2);

            TaxTotal = Math.Round(SalesItems.Sum(Pi => Pi.TaxTot), 2);

            LineDiscountTotalAmt = Math.Round(SalesItems.Sum(Pi => Pi.LineDiscountAmountTot), 2);

            LineSchemeTotalAmt = Math.Round(SalesItems.Sum(Pi => Pi.LineSchemeAmountTot), 2);

            // For example, two lines each with a displayed component under the same ledger and
            // head, with ComputedAmount 9.00 and 4.50, give one group with Amount 13.50.
            // Components with IsDisplayed false never reach these totals, but GetItemTaxDet still
            // saves them.
            var NewTaxDuplRemove =
                from r in ItemTaxDat.AsEnumerable()
                where r.Field<bool>("IsDisplayed").Equals(true)
                group r by new { LedgerId = r.Field<int>("LedgerId"), LedgerName = r.Field<string>("TaxComponentName"), IsLedger = r.Field<bool>("IsLedger"), TaxHead = r.Field<int>("AccountHeadId") } into g1 //Group By LedgeId and LedgerName
                let list = g1.ToList()
               select
                    new
                    {
                        // ValueConverter starts at 1 for every group, and FinalAmount is a
                        // placeholder that becomes an expression column below.
                        LedgerId = g1.Key.LedgerId,
                        LedgerName = g1.Key.LedgerName,
                        IsLedger = g1.Key.IsLedger,
                        ValueConverter = Convert.ToDecimal(1),
                        Amount = list.Sum(x => x.Field<decimal>("ComputedAmount")),
                        FinalAmount = Convert.ToDecimal(0),
                        AccountHeadId = g1.Key.TaxHead
                    };

            DataTable wOne = new DataTable(); // Linq Result To DataTable Conversion
            wOne = Util.ToDataTable(NewTaxDuplRemove.ToList());

            // The line scheme group's converter is set to -1 so it subtracts; Amount 20.00 then
            // gives FinalAmount -20.00.
            DataRow PrinItm = wOne.Select("LedgerName = 'LINESCHEMEAMOUNT'").Count() > 0 ? wOne.Select("LedgerName = 'LINESCHEMEAMOUNT'").AsEnumerable().First(r => r.Field<string>("LedgerName").Equals("LINESCHEMEAMOUNT")) : null;
            if (PrinItm != null) { PrinItm["ValueConverter"] = Convert.ToDecimal(-1); }

            DiscAftTaxAmt = 0;
            DataTable Dat1 = new DataTable();


            // The literal '0' is converted to the Amount column's type. Positive groups are kept,
            // and so is any IsLedger group even at zero.
            if (wOne.Select("Amount > '0' or IsLedger=1").Count() > 0)
            {
                Dat1 = wOne.Select("Amount > '0' or IsLedger=1").CopyToDataTable();
                TaxSummaryDisplayGrid.ItemsSource = Dat1.DefaultView;
                // The expression is set after Dat1 is bound, and from then on it fills FinalAmount
                // for every row.
                Dat1.Columns["FinalAmount"].Expression = "Amount * ValueConverter";

                //Computing Sales Account Value                
                object SalesAccSum = Dat1.Compute("Sum(FinalAmount)", "AccountHeadId=26");
                // Account head 26 totals the sales account value. Compute gives DBNull when no row
                // matches, which is read as 0.
                SalesAccountVal = SalesAccSum == DBNull.Value ? 0 : Math.Round(Convert.ToDouble(SalesAccSum.ToString()), 2);
                //Computing Fixed Ledger Amount
                Non_Ledger = Math.Round(Convert.ToDouble(Dat1.Compute("Sum(FinalAmount)", "IsLedger=1").ToString()), 2);

                // Only the ledger-flagged groups, summed just above, feed the grand total; the
                // other groups show in the summary and in Bill_Total. Surcharge rows are refreshed
                // before AccTotals is summed, so they use their parents' current amounts.
                if ((AccTotals.Select().Count()) > 0)
                {
                    ComputeSubLedgerValues();
                    AccTotals.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
                    // Only account rows with a non-zero LedgerId are added.
                    LsVal = Non_Ledger + Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(FinalAmount)", "LedgerId<>0").ToString()), 2);
                }
                else { LsVal = Non_Ledger + 0; }

                // For example, LsVal 1234.56 rounds to 1235, giving RoundOff 0.44 and a grand
                // total of 1235.00, while LsVal 1234.40 gives RoundOff -0.40. Math.Round sends a
                // half to the even number, so 1234.50 gives 1234 and RoundOff -0.50.
                RoundOff = Math.Round(Math.Round(LsVal) - LsVal, 2);

                Grand_Total = LsVal + RoundOff;
                txtGrandTotal.Text = Grand_Total.ToString("0.00");

                // Each summary row becomes a BillAmountSummaryInfo carrying ledger id, name,
                // amount, converter and signed final amount, with the remaining fields zero or
                // false.
                EnumerableRowCollection<BillAmountSummaryInfo> ModDat = from b in Dat1.AsEnumerable() select new BillAmountSummaryInfo(0, b.Field<int>("LedgerId"), b.Field<string>("LedgerName"), b.Field<decimal>("Amount"), b.Field<decimal>("ValueConverter"), b.Field<decimal>("FinalAmount"), Convert.ToBoolean(0), Convert.ToBoolean(0), 0, Convert.ToDecimal(0));

                if (Dat1.Select().Count() > 0)
                {
                    // Bill_Total is the signed sum of every kept group, ledger-flagged or not,
                    // without the account heads or the round off.
                    Bill_Total = Math.Round(Convert.ToDouble(Dat1.Compute("Sum(FinalAmount)", "").ToString()), 2);
                }

                double CashRecvdVar;
                double CheckCashVar;
                CheckCashVar = Convert.ToDouble(double.TryParse(txtReceivedAmt.Text.ToString(), NumberStyles.AllowDecimalPoint, CultureInfo.InstalledUICulture, out CashRecvdVar) ? txtReceivedAmt.Text : "0.00");
                // A positive balance is change due. A grand total of 1235.00 with 1500 received
                // shows 265.00; an empty or unparsable received amount shows -1235.00.
                Balance = (Grand_Total - CheckCashVar) * -1;
                txtBillTotal.Text = Bill_Total.ToString("0.00");
                txtBalancePayable.Text = Balance.ToString("0.00");

                // The summary rows and the account-head rows together form AccDetail for the next
                // save.
                AccDetail = Util.ToDataTable(ModDat.ToList());
                AccDetail.Merge(AccTotals);
            }

        }

        /// <summary>
        /// Sets each surcharge row in AccTotals to its percentage of its parent ledger's Amount.
        /// Rows are visited in Select order, and each one uses the parent's Amount as it stands at
        /// that moment.
        /// </summary>
        private void ComputeSubLedgerValues()
        {
            if (AccTotals.Rows.Count == 0) { return; }

            String Exp = "IsSurcharge = 1";

            DataRow[] Rows;
            Rows = AccTotals.Select(Exp);

            for (int i = 0; i < Rows.Length; i++)
            {
                int Ledg = 0;  // Ledger
                Ledg = Convert.ToInt32(Rows[i]["LedgerId"].ToString());
                Rows[i]["Amount"] = Math.Round(GetSubLedgerVal(AccTotals, Ledg), 2);
            }
        }

        /// <summary>
        /// Returns the surcharge for LedgerId: its SurchargePercent of the Amount on the row named
        /// by SurchargeParentLedger, rounded to two places. For example, a parent Amount of 200.00
        /// at 5 percent gives 10.00. Both rows must exist in Dat, since First throws
        /// InvalidOperationException when none matches.
        /// </summary>
        private double GetSubLedgerVal(DataTable Dat, int LedgerId)
        {
            // Got Parent Ledger
            int PLedgId = 0;
            double DbTotVal = 0;

            DataRow DRow = Dat.AsEnumerable().Where(r => r.Field<int>("LedgerId").Equals(LedgerId)).First();
            PLedgId = Convert.ToInt32(DRow["SurchargeParentLedger"].ToString());
            DbTotVal = Convert.ToDouble(Dat.AsEnumerable().Where(r => r.Field<int>("LedgerId").Equals(LedgerId)).First()["SurchargePercent"].ToString());

            return Math.Round((Convert.ToDouble(Dat.AsEnumerable().Where(r => r.Field<int>("LedgerId").Equals(PLedgId)).First()["Amount"].ToString())) * DbTotVal / 100, 2);
        }

        /// <summary>
        /// Sums Qty, FQty and RplQty over lines that have an item, each sum rounded to two places.
        /// For example, lines with Qty 3 and 2, FQty 1 and RplQty 0 give 6. With no such lines the
        /// result is 0. Each GetItemDet call builds a fresh table.
        /// </summary>
        private double getQtyTot()
        {
            double qtyTot = 0;

            if (GetItemDet().Select().Count() > 0)
            {
                qtyTot += Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(Qty)", "").ToString()), 2);
                qtyTot += Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(FQty)", "").ToString()), 2);
                qtyTot += Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(RplQty)", "").ToString()), 2);
            }

            return qtyTot;
        }

        /// <summary>
        /// Projects every line with a non-zero ItemId into SalesItemsInfo and converts the list to
        /// a table for the save. The blank new-item row and any line without an item are left out.
        /// The literal false, 0, 0, 1 arguments fill the same constructor slots for every line.
        /// </summary>
        private DataTable GetItemDet()
        {
            DataTable Dt = new DataTable();

            var ItemDet = from Pi in SalesItems.AsEnumerable()
                          where Pi.ItemId != 0
                          select new SalesItemsInfo(Pi.Slno, Pi.ItemId, Pi.MRP, Pi.Unit,
                          Pi.Qty, Pi.InputRate, Pi.LineDiscountPercent, Pi.LineDiscountAmount,
                          0, Pi.LineSchemePercent, Pi.LineSchemeAmount, Pi.ItemTotal,
                          Pi.LineDiscountAmountTot, Pi.LineSchemeAmountTot, Pi.Taxable, Pi.TaxTot,
                          Pi.LineTotal, Pi.SellinPriceOnLc, Pi.SellinPriceOnMrp, Pi.ItemBaseUnitId,
                          Pi.ItemTaxConfId, Pi.SalesMargin, Pi.MarginOnMrp, Pi.OuterPerCase,
                          Pi.NosPerOuter, Pi.MaintainBatch, Pi.MaintainPartNo, Pi.MrpTax,
                          Pi.MrpInclOfTax, Pi.OrdSeries, Pi.OrdVno,
                          Pi.OrdFinYear, Pi.OrderMrp, Pi.OrderQty, Pi.OrderRate, Pi.OuterRate, Pi.CaseRate,
                          Pi.BaseUnitRate, Pi.BaseUnitQty, Pi.OuterQty, Pi.CaseQty,
                          Pi.TaxableInclusiveOfScheme, Pi.ExcessSupply, Pi.MarginMismatch,
                          Pi.LandingCost, Pi.FQty, Pi.RplQty, Pi.PriceListId, Pi.SchemeId, false, 0, 0, 1, Pi.IsReverseCharge);
            Dt = Util.ToDataTable(ItemDet.ToList());
            return Dt;
        }

        /// <summary>
        /// Collects every line's tax rows, displayed or not, into one table with the TaxConf
        /// schema. It then projects them into SalesTaxInfo for the save, each row keeping its own
        /// ItemId and ItemSlno.
        /// </summary>
        private DataTable GetItemTaxDet()
        {
            DataTable Dt = new DataTable();

            Dt = new SalesRetailItemsViewModel().TaxConf.Clone();

            foreach (SalesRetailItemsViewModel Di in SalesItems)
            {
                Dt.Merge(Di.TaxConf);
            }

            var DbTat = from b in Dt.AsEnumerable()
                        select new SalesTaxInfo(b.Field<int>("TaxComponentSlNo"),
                                                b.Field<int>("ItemId"),
                                                b.Field<int>("ItemSlno"),
                                                b.Field<int>("TaxComponentId"),
                                                b.Field<string>("TaxComponentName"),
                                                b.Field<string>("TaxComponentHashString"),
                                                b.Field<string>("AssesableValueFormula"),
                                                b.Field<decimal>("AssesablePercentage"),
                                                b.Field<decimal>("ComponentPercentage"),
                                                b.Field<decimal>("AssesableAmount"),
                                                b.Field<decimal>("ComputedAmount"),
                                                b.Field<bool>("IsBaseTax"),
                                                b.Field<bool>("IsTax"),
                                                b.Field<bool>("IsLedger"),
                                                b.Field<bool>("IsDisplayed"),
                                                b.Field<int>("LedgerId"));
            Dt = Util.ToDataTable(DbTat.ToList());

            return Dt;
        }

        private void ReCalculateSlno()
        {
            int slno = 1;
            foreach (SalesRetailItemsViewModel Ele in SalesItems)
            {
                Ele.Slno = slno;
                slno++;
            }
        }

        /// <summary>
        /// Key handler for ItemsGrid. It finds the focused column and row, reads the text of the
        /// cell's TextBox when the cell is editing, and acts by key and column. Escape hides the
        /// popup. Enter adds an item by barcode or moves to the account heads in column 1, reprices
        /// by MRP in column 2, and applies schemes in column 5. Up and Down manage row editing and
        /// the popup. Other keys drive the item search in column 1 and begin an edit elsewhere.
        /// </summary>
        private void KeyPressItemDetDataGrid(object sender, KeyEventArgs e)
        {
            string T = string.Empty;
            int curCol = 0;
            int curRow = 0;
            // With no selected cell, nothing happens.
            if (ItemsGrid.SelectedCells.Count == 0) return;
            DataGridCell Cell = Dg.GetCell((DataGridCellInfo)ItemsGrid.SelectedCells[0]);

            curCol = Dg.GetFocusCell(sender, e);
            ItemGridCurCol = curCol;
            curRow = Dg.GetRowIndex(Cell);
            DataGridCell _cell = Dg.GetCell(curRow, curCol, ItemsGrid);
            // T stays empty unless the focused cell is in edit and holds a TextBox.
            if (_cell.Content is TextBox)
            {
                T = ((TextBox)_cell.Content).Text;
            }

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
                switch (curCol)
                {
                    case 1:
                        if (!ItemLookUp)
                        {
                            long lTemp = 0;
                            // Enter on the new-item row ends item entry. With lines present it
                            // moves to the third column of the first account head, or to the
                            // received amount when there are no heads. With no lines it does
                            // nothing.
                            if (ItemsGrid.SelectedItem.ToString() == "{NewItemPlaceholder}")
                            {
                                if (SalesItems.Count != 0)
                                {
                                    e.Handled = true;
                                    if (AccTotals.DefaultView.Count != 0)
                                    {
                                        LedgerDisplayGrid.Focus();
                                        LedgerDisplayGrid.CurrentCell = new DataGridCellInfo(LedgerDisplayGrid.Items[0], LedgerDisplayGrid.Columns[2]);
                                        DataGridCell cell3 = Dg.GetCell(0, 2, LedgerDisplayGrid);
                                        cell3.IsSelected = true;
                                        cell3.Focus();
                                    }
                                    else
                                    {
                                        txtReceivedAmt.Focus();
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                SalesRetailItemsViewModel SelVmod = (SalesRetailItemsViewModel)ItemsGrid.SelectedItem;
                                // Text that parses as a long is taken as a barcode; non-numeric
                                // text in this mode only swallows the key.
                                if (long.TryParse(SelVmod.ItemName, out lTemp))
                                {
                                    DataTable Dtable = new DataTable();
                                    lTemp = Convert.ToInt64(SelVmod.ItemName);
                                    Dtable = GetData.GetItemMrpListFromEAN(lTemp);
                                    ItemIdMrp TmpVar;
                                    TmpVar.Mrp = 0;
                                    TmpVar.ItemId = 0;

                                    DataTable ChildItemDet = new DataTable();

                                    if (Dtable.Rows.Count > 0)
                                    {
                                        // One match adds the item at once. With several matches,
                                        // the row edit is closed with IsEditingRow cleared so the
                                        // commit is allowed, the user picks an MRP in the dialog,
                                        // and the flag is set again for the row.
                                        if (Dtable.Rows.Count == 1)
                                        {
                                            foreach (DataRow Dt in Dtable.Rows)
                                            {
                                                TmpVar.Mrp = Convert.ToDouble(Dt["Mrp"].ToString());
                                                TmpVar.ItemId = Convert.ToInt32(Dt["ItemId"].ToString());
                                            }

                                            ChildItemDet = GetData.GetSalableItemDETFromItemIdNdMrp(TmpVar, Convert.ToInt32(cmbPriceList.SelectedValue.ToString()), 24);
                                        }
                                        else
                                        {
                                            IsEditingRow = false;
                                            ItemsGrid.CommitEdit(DataGridEditingUnit.Row, true);
                                            TmpVar = DlgMrpSelect.ShowHandlerDialog("MRP List", Dtable);
                                            ChildItemDet = GetData.GetSalableItemDETFromItemIdNdMrp(TmpVar, Convert.ToInt32(cmbPriceList.SelectedValue.ToString()), 24);
                                            IsEditingRow = true;
                                        }

                                        // After the item fills the row, focus jumps to column 5
                                        // for the quantity.
                                        AddItemToGrid(ChildItemDet);
                                        DataGridCell cell2 = Dg.GetCell(curRow, 5, ItemsGrid);
                                        cell2.IsSelected = true;
                                        cell2.Focus();

                                    }
                                    else
                                    {
                                        // When no row matches the code, "Invalid Code" is shown
                                        // and the line stays as typed.
                                        MessageBox.Show("Invalid Code");
                                    }

                                }
                                e.Handled = true;
                                return;
                            }
                        }
                        else
                        {
                            // In lookup mode, Enter leaves the column: to the account heads when
                            // lines exist, otherwise to column 5 of this row.
                            if (SalesItems.Count != 0)
                            {
                                e.Handled = true;
                                LedgerDisplayGrid.Focus();
                                LedgerDisplayGrid.CurrentCell = new DataGridCellInfo(LedgerDisplayGrid.Items[0], LedgerDisplayGrid.Columns[2]);
                                DataGridCell cell = Dg.GetCell(0, 2, LedgerDisplayGrid);
                                cell.IsSelected = true;
                                cell.Focus();
                            }
                            else
                            {
                                e.Handled = true;
                                DataGridCell cell1 = Dg.GetCell(curRow, 5, ItemsGrid);
                                cell1.IsSelected = true;
                                cell1.Focus();
                                return;
                            }
                        }
                        break;
                    case 2:
                        {
                            e.Handled = true;
                            // Enter on column 2 fetches the rate and cost for the line's item, MRP
                            // and unit, then stores the rate per base unit. For example, rate 120
                            // for an OUTER of 12 gives 10, and for CASES of 4 outers of 12 it
                            // gives 2.5. Totals are recomputed and focus moves to column 3.
                            if (ItemsGrid.SelectedItem.ToString() != "{NewItemPlaceholder}")
                            {
                                SalesRetailItemsViewModel OwnItemRow = (SalesRetailItemsViewModel)ItemsGrid.SelectedItem;
                                DataRow MrpDt;
                                double Rate = 0.00;

                                MrpDt = GetData.GetMrpWiseSelRate(OwnItemRow.ItemId, OwnItemRow.MRP, 1, OwnItemRow.Unit, 24);
                                Rate = Convert.ToDouble(MrpDt["DisplayRate"].ToString());
                                OwnItemRow.Cost = Convert.ToDouble(MrpDt["Cost"].ToString());

                                OwnItemRow.InputRate = Rate;
                                if (OwnItemRow.Unit == "OUTER")
                                {
                                    OwnItemRow.BaseUnitRate = Rate / OwnItemRow.NosPerOuter;
                                }
                                else if (OwnItemRow.Unit == "CASES")
                                {
                                    OwnItemRow.BaseUnitRate = Rate / (OwnItemRow.NosPerOuter * OwnItemRow.OuterPerCase);
                                }
                                else
                                {
                                    OwnItemRow.BaseUnitRate = Rate;
                                }

                                AccountTotalsCalc();

                                DataGridCell cell1 = Dg.GetCell(curRow, curCol + 1, ItemsGrid);
                                cell1.IsSelected = true;
                                cell1.Focus();

                            }
                        }
                        break;
                    case 5:
                        {
                            SalesRetailItemsViewModel Svm = (SalesRetailItemsViewModel)ItemsGrid.SelectedItem;
                            // Enter on column 5 applies schemes only for a line with an item and a
                            // positive quantity; otherwise the key is swallowed and focus stays.
                            if (Svm.ItemId != 0)
                            {
                                if (Svm.Qty > 0)
                                {
                                    ApplyScheme(Convert.ToDateTime(DtpEntryDate.SelectedDate), Svm, curRow);
                                    // ApplyScheme may have changed the line's scheme values or
                                    // added a free line, so the line and the totals are recomputed
                                    // after it returns.
                                    Svm.CalculateValues();
                                    AccountTotalsCalc();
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
                        break;

                    default:

                        break;
                }

            }
            else
            {
                if (e.Key == Key.Up)
                {
                    // Moving up ends the row edit so the row can commit.
                    IsEditingRow = false;
                    return;
                }
                else if (e.Key == Key.Down)
                {
                    // Down moves from column 1 into the popup's first row only while the popup is
                    // shown and the filter matched something.
                    if (curCol == 1 && ItemsChildDisplayGrid.Visibility == Visibility.Visible && ItemFilterCount > 0)
                    {
                        e.Handled = true;
                        ItemsChildDisplayGrid.Focus();
                        ItemsChildDisplayGrid.CurrentCell = new DataGridCellInfo(ItemsChildDisplayGrid.Items[0], ItemsChildDisplayGrid.Columns[0]);
                        return;
                    }
                }
                else
                {
                    if (curCol == 1)
                    {
                        // Text that is not all digits after Listname switches to name search and
                        // shows the popup, loading the list only when its unfiltered view is
                        // empty. All-digit text is taken as a barcode and hides the popup.
                        if (!Util.AreAllValidNumericChars(Util.Listname(T.Trim())))
                        {
                            ItemLookUp = true;
                            DataView dw = Dt.DefaultView;
                            ((System.ComponentModel.IBindingListView)dw).RemoveFilter();
                            if (dw.Count == 0)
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
                        // F5 flips the mode decided above and reloads the list when it turns
                        // search on.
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

                        if (ItemsChildDisplayGrid.Visibility == Visibility.Visible)
                        {
                            DataView dw = Dt.DefaultView;
                            // The filter matches the name anywhere in the text, and the item code
                            // or barcode from the start. Util.Listname keeps only letters and
                            // digits, so no quote character reaches the filter expression.
                            dw.RowFilter = "ListName like '%" + Util.Listname(T.Trim()) + "%' Or ItemCode Like '" + Util.Listname(T.Trim()) + "%' Or BarCode Like '" + Util.Listname(T.Trim()) + "%'";
                            // Kept for the check made by the Down key.
                            ItemFilterCount = dw.Count;
                        }
                    }
                    else if (e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up)
                    {                            
                        // In any column other than column 1, every key except the arrows puts the
                        // cell into edit, so typing goes into it.
                        ItemsGrid.BeginEdit();
                    }
                }
            }
        }

        /// <summary>
        /// Shows the selected line's unit in a message box.
        /// </summary>
        private void RowColorButton_Click(object sender, RoutedEventArgs e)
        {
            SalesRetailItemsViewModel SelVmod = (SalesRetailItemsViewModel)ItemsGrid.SelectedItem;
            MessageBox.Show(SelVmod.Unit.ToString());
        }

        /// <summary>
        /// When the grid gets focus with no selection and focus at its first cell, the first row is
        /// selected and its column 1 cell is focused. If that row's container is not generated yet,
        /// nothing happens.
        /// </summary>
        private void ItemsGrid_GotFocus_1(object sender, RoutedEventArgs e)
        {
            int CIdx = 0, RIdx = 0;
            CIdx = Dg.GetFocusColIndex(sender, e);
            RIdx = Dg.GetFocusRowIndex(sender, e);

            if (ItemsGrid.SelectedItem == null && CIdx == 0 && RIdx == 0)
            {
                DataGridRow dgruser = ItemsGrid.ItemContainerGenerator.ContainerFromItem(ItemsGrid.Items[0]) as DataGridRow;
                if (dgruser != null)
                {
                    dgruser.IsSelected = true;
                    DataGridCell cell1 = Dg.GetCell(0, 1, ItemsGrid);
                    cell1.IsSelected = true;
                    cell1.Focus();
                }
            }
        }

        /// <summary>
        /// Guards editing of column 1. The first row to begin editing it becomes
        /// _currentEditingRow, and while IsEditingRow is true any other row's attempt is cancelled.
        /// Editing any other column clears IsEditingRow. In lookup mode, the popup is shown with a
        /// freshly loaded item list.
        /// </summary>
        private void ItemsGrid_BeginningEdit_1(object sender, DataGridBeginningEditEventArgs e)
        {
            int ColIndex = Dg.FindColIndex(e.Column);
            int RowIndex = Dg.FindRowIndex(e.Row);

            if (ColIndex == 1)
            {
                if (IsEditingRow == false)
                {
                    IsEditingRow = true;
                    _currentEditingRow = e.Row;
                }
                else
                {
                    if (e.Row != _currentEditingRow)
                    {
                        e.Cancel = true;
                    }
                }
                if (ItemLookUp)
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
        /// A cancelled edit clears IsEditingRow. A commit is cancelled while the flag is true, so
        /// the row stays in edit until ApplyScheme, the Up key or an edit in another column clears
        /// it.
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

        #endregion //Screen Control Events

        #region DisplayGrid Handlers

        /// <summary>
        /// Sizes the first three columns and collapses columns 3 to 16. The grid must have at least
        /// 17 columns, or indexing throws ArgumentOutOfRangeException.
        /// </summary>
        public void FormatDisplayGrid(DataGrid DisplayGrid)
        {
            DisplayGrid.Columns[0].Width = 270;
            DisplayGrid.Columns[1].Width = 50;
            DisplayGrid.Columns[2].Width = 90;
            DisplayGrid.Columns[3].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[4].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[5].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[6].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[7].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[8].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[9].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[10].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[11].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[12].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[13].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[14].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[15].Visibility = Visibility.Collapsed;
            DisplayGrid.Columns[16].Visibility = Visibility.Collapsed;

        }

        /// <summary>
        /// Key handler for the item popup. Enter takes the popup's current row and hides the popup.
        /// It then focuses column 5 of the editing row, reads the popup row's Barcode as a long,
        /// loads that item for the selected price list and fills the editing line. Backspace hides
        /// the popup and returns to column 1 of that row. Every key leaves lookup mode at the end.
        /// </summary>
        private void DisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            int curRow = 0;
            if (e.Key == Key.Return)
            {
                // Without a row in edit there is no line to fill, so Enter only ends lookup mode.
                if (_currentEditingRow != null)
                {
                    DataTable ChildItemDet = new DataTable();
                    DataRowView writeRow = ItemsChildDisplayGrid.CurrentCell.Item as DataRowView;

                    long itmBcode = 0;

                    ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                    curRow = Dg.FindRowIndex(_currentEditingRow);
                    DataGridCell cell = Dg.GetCell(curRow, 5, ItemsGrid);
                    cell.IsSelected = true;
                    cell.Focus();
                    itmBcode = Convert.ToInt64(writeRow.Row["Barcode"].ToString());
                    // The item is fetched by barcode with the price list chosen in cmbPriceList.
                    ChildItemDet = GetData.GetMastDataForViewEdit("SalesBCodeItemAdd", itmBcode, Convert.ToInt32(cmbPriceList.SelectedValue.ToString()), 24, 1);

                    ReCalculateSlno();
                    AddItemToGrid(ChildItemDet);
                    ItemLookUp = false;
                }

            }
            else if (e.Key == Key.Back)
            {
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                curRow = Dg.FindRowIndex(_currentEditingRow);
                DataGridCell cell = Dg.GetCell(curRow, 1, ItemsGrid);
                cell.IsSelected = true;
                cell.Focus();
            }

            ItemLookUp = false;
        }
        #endregion // Display Grid Handlers         

        #region TextBoxHandlers
        /// <summary>
        /// Shared key handler for the header text boxes. Enter moves focus on, except in the
        /// received amount box, where it moves only when the amount covers the grand total; for
        /// example, 1000 received against 1235.00 keeps focus there. Backspace and Down go to
        /// WindowControlFlow with DisplayGrid. Other keys filter DisplayGrid for bound boxes and
        /// recompute the totals for the rest.
        /// </summary>
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    if (sender is HTextBox)
                    {
                        if (((HTextBox)sender).Name == "txtReceivedAmt")
                        {
                            if (Convert.ToDouble(txtReceivedAmt.Text.ToString()) >= Convert.ToDouble(txtGrandTotal.Text.ToString()))
                            {
                                WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                            }
                        }
                        else
                        {
                            WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                        }
                    }
                    else
                    {
                        WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                    }
                }
                else if (e.Key == Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData, string.Empty);
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else
                {
                    if (sender is HTextBox)
                    {
                        HTextBox AsTxt = (HTextBox)sender;
                        if (AsTxt.BoundToDataGrid)
                        {
                            WinCntrl.FilterDTableData(AsTxt, DisplayGrid, DispGridData, string.Empty);
                        }
                        else
                        {
                            AccountTotalsCalc();
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Shared focus handler for the header text boxes, which first selects the text. A bound
        /// box loads the list named by GridDataName into DispGridData, shows it in DisplayGrid and
        /// applies the box's current filter. Focusing the voucher number box fetches the next
        /// number and, for a series without manual numbering, disables the box and passes focus to
        /// the date.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;
                    HTextBox AsTxt = (HTextBox)sender;
                    AsTxt.IsEmpty = false;
                    AsTxt.SelectAll();

                    if (AsTxt.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = AsTxt.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(AsTxt.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(AsTxt, DisplayGrid, DispGridData, string.Empty);
                    }
                    else
                    {
                        DispGridData.Clear();
                        if (AsTxt.Name == "txtVno")
                        {
                            GetVoucherNo();

                            if (IsManual == false)
                            {
                                txtVno.IsEnabled = false;
                                DtpEntryDate.Focus();
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Same key flow as KeyPressHandler, but for the search box, driving SearchDataGrid with
        /// the filter from GetFilterStr.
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
                else
                {
                    if (sender is HTextBox)
                    {
                        HTextBox AsTxt = (HTextBox)sender;
                        if (AsTxt.BoundToDataGrid)
                        {
                            WinCntrl.FilterDTableData(AsTxt, SearchDataGrid, DispGridData, GetFilterStr(AsTxt));
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Loads the search list for the date range and the chosen ledger, godown or item option.
        /// It shows the item column for an item-wise search and the godown column otherwise.
        /// </summary>
        private void SearchTxtBoxGotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // An unset picker gives DateTime.MinValue through Convert.ToDateTime. In the
                // custom format, "/" becomes the current culture's date separator.
                string StartDat = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("MM/dd/yyyy");
                string EndDat = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("MM/dd/yyyy");

                if (sender is HTextBox)
                {
                    SearchDataGrid.GridRowCount = 0;
                    HTextBox AsTxt = (HTextBox)sender;
                    AsTxt.IsEmpty = false;
                    AsTxt.SelectAll();

                    if (AsTxt.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        SearchDataGrid.GridContentName = AsTxt.GridDataName;
                        DispGridData = GetData.GetSalesSearchList(StartDat, EndDat, WinCntrl.RadioButtonVal(optLedgerWise), WinCntrl.RadioButtonVal(optGodownWise), WinCntrl.RadioButtonVal(optItemWise));
                        SearchDataGrid.ItemsSource = DispGridData.DefaultView;

                        if (WinCntrl.RadioButtonVal(optItemWise))
                        {
                            GridClmnGodown.Visibility = Visibility.Collapsed;
                            GridClmnItem.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            GridClmnGodown.Visibility = Visibility.Visible;
                            GridClmnItem.Visibility = Visibility.Collapsed;
                        }

                        WinCntrl.FilterDTableData(AsTxt, SearchDataGrid, DispGridData, GetFilterStr(AsTxt));
                    }
                    else
                    {
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }

        }

        /// <summary>
        /// Widens the ledger column and collapses the helper columns of the search grid.
        /// </summary>
        private void SearchTxtBoxFormatDisplayGrid()
        {
            try
            {
                SearchDataGrid.Columns[0].Width = 200; // Ledger
                SearchDataGrid.Columns[1].Visibility = Visibility.Collapsed; // LedgerListName
                SearchDataGrid.Columns[2].Visibility = Visibility.Collapsed; // Vno                                                                                        
                SearchDataGrid.Columns[3].Visibility = Visibility.Collapsed; // LedgerId
                SearchDataGrid.Columns[4].Visibility = Visibility.Collapsed; // IfAgnst
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        #endregion

        #region ScreenRefreshing

        /// <summary>
        /// Resets the screen for a new bill. ApplyDefaults runs on MainGrid's children up to depth
        /// 5, fields and totals are cleared, and a new line collection is bound. Dates are set to
        /// today, the series and price lists are reloaded, fresh account heads are loaded and the
        /// caption becomes "Save". LoadTempValues runs before GetVoucherNo, so the next number is
        /// read for the series restored from the last save. Errors are logged and can leave the
        /// screen partly reset.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList GetChildLst = new GetChildControlsList();
                List<object> Lst = GetChildLst.GetChildren(MainGrid, 5);
                foreach (object Obj in Lst) { WinCntrl.ApplyDefaults(Obj); }

                RoundOff = 0;
                PrnFlg = false;
                SalesId = 0;

                // The old collection is emptied and replaced, and the grid is bound to the new
                // one.
                SalesItems.Clear();
                SalesItems = new SalesRetailItemsCollection();
                ItemsGrid.ItemsSource = SalesItems;


                AgnstSeries = string.Empty;
                AgnstVno = 0;
                AgnstFinYear = 0;

                ItemTotal = 0;
                TaxAbleAmt = 0;
                SalesAccountVal = 0;
                TaxTotal = 0;
                LineDiscountTotalAmt = 0;
                LineSchemeTotalAmt = 0;
                DiscAftTaxAmt = 0;

                DtpEntryDate.DisplayDate = System.DateTime.Now;
                DtpEntryDate.SelectedDate = System.DateTime.Now;

                DtpSrchFrom.DisplayDate = System.DateTime.Now;
                DtpSrchFrom.SelectedDate = System.DateTime.Now;
                DtpSrchTo.DisplayDate = System.DateTime.Now;
                DtpSrchTo.SelectedDate = System.DateTime.Now;
                cmbSeries.ItemsSource = GetData.GetInv_Name_Id_List("SeriesSales", 0, 0, 0, 0).DefaultView;
                cmbPriceList.ItemsSource = GetData.GetInv_Name_Id_List("PriceList", 0, 0, 0, 0).DefaultView;
                // Price list 1 is the default. If this changes the selection, its handler reprices
                // lines, which does nothing here because the collection is already empty.
                cmbPriceList.SelectedValue = 1;

                AccDetail.Clear();
                txtReceivedAmt.Text = "0.00";
                AccTotals.Clear();
                // The default heads replace any loaded bill's account rows.
                AccTotals = GetData.ScreenAccountHeads("SALES");
                LedgerDisplayGrid.ItemsSource = AccTotals.DefaultView;

                cmdSave.Content = "Save";

                LoadTempValues();
                GetVoucherNo();

                ItemLookUp = false;
                ItemsChildDisplayGrid.Visibility = Visibility.Hidden;
                IsEditingRow = false;
                _currentEditingRow = null;
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Enter in DisplayGrid gets the chosen id through WindowControlFlow. A non-zero id loads
        /// that bill and switches the caption to "Update", so the next save updates it; the grid's
        /// content name is then cleared and focus moves on. Backspace returns focus to the source
        /// box.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox SourceTxt = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    int SelId = 0;
                    e.Handled = true;
                    SelId = WinCntrl.DataGridEnterKeyFlowHandler(SourceTxt, DisplayGrid);
                    if (SelId != 0)
                    {
                        LoadScreenData(SelId);
                        cmdSave.Content = "Update";
                        DisplayGrid.GridContentName = string.Empty;
                        SourceTxt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    SourceTxt.Focus();
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Enter in the search results closes the history flyout and loads the current row's bill
        /// for update; Backspace goes back to the search box.
        /// </summary>
        private void KeyPressHandlerSearchDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox SourceTxt = txtSearch;
                if (e.Key == Key.Return)
                {
                    FlOSalesHistory.IsOpen = false;
                    DataRowView writeRow = SearchDataGrid.CurrentCell.Item as DataRowView;

                    if (writeRow != null)
                    {
                        int LocId = 0;
                        AddData.Focus();
                        LocId = Convert.ToInt32(writeRow.Row["SalesId"].ToString());
                        LoadScreenData(LocId);
                        cmdSave.Content = "Update";
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    SearchDataGrid.IsEnterKeyPressed = true;
                    SourceTxt.Focus();
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Clear discards the current bill and returns focus to the series box.
        /// </summary>
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            cmbSeries.Focus();
        }

        #endregion

        #region PageLoadAndEvents
        /// <summary>
        /// Each load starts from a fully reset screen.
        /// </summary>
        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            cmbSeries.Focus();
        }
        #endregion

        #region Window Exit

        /// <summary>
        /// Unloading or closing this window shuts down the whole application.
        /// </summary>
        private void Htpl_Unloaded_1(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }
        private void Htpl_Closing_1(object sender, System.ComponentModel.CancelEventArgs e) { Application.Current.Shutdown(); }

        #endregion

        #region FlyOuts
        /// <summary>
        /// Thin wrappers that fetch the item list with barcodes, the sales history, a ledger's
        /// transactions and the pending orders.
        /// </summary>
        private DataTable ItemList()
        {
            DataTable Dt = new DataTable();
            Dt.Clear();
            Dt = GetData.ItemListWithBarCode();
            return Dt;
        }

        private DataTable SalesHistory()
        {
            DataTable Dt = new DataTable();
            Dt.Clear();
            Dt = GetData.SalesHistorySummary();
            return Dt;
        }
        private DataTable TransactionHistory(int LedgerId)
        {
            DataTable Dt = new DataTable();
            Dt.Clear();
            Dt = GetData.TransactionHistory(LedgerId);
            return Dt;
        }
        private DataTable PendingOrders()
        {
            DataTable Dt = new DataTable();
            Dt.Clear();
            Dt = GetData.PendingSaleseOrder();
            return Dt;
        }
        /// <summary>
        /// Builds the command text by appending the arguments; for example, GetTaxConf(24, 501, 3,
        /// "S") sends GetItemTaxConfiguration 24, 501, 3,'S' to PurchaseWindowTaxConf.
        /// </summary>
        private DataTable GetTaxConf(int LedgerId = 0, int ItemID = 0, int TaxConfId = 1, string TransactionType = "P")
        {
            DataTable TaxDat = new DataTable();
            TaxDat.Clear();
            TaxDat = GetData.PurchaseWindowTaxConf("GetItemTaxConfiguration " + LedgerId + ", " + ItemID + ", " + TaxConfId + ",'" + TransactionType + "'");
            return TaxDat;
        }

        /// <summary>
        /// Fetches a saved bill line's tax rows, with the first argument carrying the sales id; for
        /// example, 7, 501, 2 gives GetSalesItemTaxConf 7, 501, 2.
        /// </summary>
        private DataTable GetItemTaxConf(int PurchaseId = 0, int ItemId = 0, int ItemSlno = 1)
        {
            DataTable ItemTaxDat = new DataTable();
            ItemTaxDat.Clear();
            ItemTaxDat = GetData.PurchaseWindowTaxConf("GetSalesItemTaxConf " + PurchaseId + ", " + ItemId + ", " + ItemSlno);
            return ItemTaxDat;
        }

        /// <summary>
        /// Same lookup for a sales order line, by order id, item id and line number.
        /// </summary>
        private DataTable GetPoItemTaxConf(int PurchaseId = 0, int ItemId = 0, int ItemSlno = 1)
        {
            DataTable ItemTaxDat = new DataTable();
            ItemTaxDat.Clear();
            ItemTaxDat = GetData.PurchaseWindowTaxConf("GetSalesOrderItemTaxConf " + PurchaseId + ", " + ItemId + ", " + ItemSlno);
            return ItemTaxDat;
        }
        #endregion

        #region HelperMethods
        /// <summary>
        /// Builds the search filter from the checked option: ListName, GodownListName or
        /// ItemListName containing the cleaned text. With no option checked it returns an empty
        /// string.
        /// </summary>
        private string GetFilterStr(HTextBox Input)
        {
            string _Str = "";
            if (optLedgerWise.IsChecked == true)
            {
                _Str = "ListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            else if (optGodownWise.IsChecked == true)
            {
                _Str = "GodownListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            else if (optItemWise.IsChecked == true)
            {
                _Str = "ItemListName like '%" + Util.Listname(Input.Text) + "%'";
            }
            return _Str;
        }

        #endregion


        /// <summary>
        /// Fly Out Handling
        /// </summary>
        private void cmdPendingOrder_Click_1(object sender, RoutedEventArgs e)
        {
            // The pending order list is reloaded on every click, whether the flyout opens or
            // closes.
            FlOPendingOrders.IsOpen = !FlOPendingOrders.IsOpen;
            POrdDisplayGrid.ItemsSource = PendingOrders().DefaultView;
        }

        private void cmdTranSummary_Click_1(object sender, RoutedEventArgs e)
        {
            // Opening either summary flyout closes the other one.
            FlOCustomerSummary.IsOpen = false;
            FlOSalesHistory.IsOpen = !FlOSalesHistory.IsOpen;
            PurchaseHistoryDisplayGrid.ItemsSource = SalesHistory().DefaultView;
        }

        private void cmdLedgerSummary_Click_1(object sender, RoutedEventArgs e)
        {
            FlOSalesHistory.IsOpen = false;
            FlOCustomerSummary.IsOpen = !FlOCustomerSummary.IsOpen;
        }

        /// <summary>
        /// Enter in the account-head grid recomputes the totals so edited amounts apply, and on the
        /// last row moves focus to the received amount.
        /// </summary>
        private void LedgerDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            int curRow, cnt;
            if (LedgerDisplayGrid.SelectedCells.Count == 0) return;
            DataGridCell Cell = Dg.GetCell((DataGridCellInfo)LedgerDisplayGrid.SelectedCells[0]);

            Dg.GetFocusCell(sender, e);
            curRow = Dg.GetRowIndex(Cell);
            cnt = AccTotals.Rows.Count;

            if (e.Key == Key.Return)
            {
                AccountTotalsCalc();
                if (curRow == cnt - 1)
                {
                    txtReceivedAmt.Focus();
                    e.Handled = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Enter on a history row closes the flyout and loads that bill for update.
        /// </summary>
        private void PurchaseHistoryDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FlOSalesHistory.IsOpen = false;
                DataRowView writeRow = PurchaseHistoryDisplayGrid.CurrentCell.Item as DataRowView;

                if (writeRow != null)
                {
                    int LocId = 0;
                    AddData.Focus();
                    LocId = Convert.ToInt32(writeRow.Row["SalesId"].ToString());
                    LoadScreenData(LocId);
                    cmdSave.Content = "Update";
                }
            }
        }

        /// <summary>
        /// Enter on a pending order loads it as a new bill. The caption stays "Save", so saving
        /// creates a bill that keeps the order as its Agnst reference.
        /// </summary>
        private void POrdDisplayGrid_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FlOPendingOrders.IsOpen = false;
                DataRowView writeRow = POrdDisplayGrid.CurrentCell.Item as DataRowView;

                if (writeRow != null)
                {
                    int LocId = 0;
                    AddData.Focus();
                    LocId = Convert.ToInt32(writeRow.Row["SalesOrderId"].ToString());
                    LoadScreenData(LocId, true);
                }
            }
        }

        /// <summary>
        /// Reads the next voucher number and the manual flag for the selected series and financial
        /// year into Vno, IsManual and txtVno; with several rows, the last one wins. Nothing
        /// happens when there is no series text or no selected value.
        /// </summary>
        private void GetVoucherNo()
        {
            if (cmbSeries.Text != System.String.Empty)
            {
                try
                {
                    if (cmbSeries.SelectedValue != null)
                    {
                        MastDataViewEdit.Clear();
                        MastDataViewEdit = GetData.GetVoucherNo(cmbSeries.SelectedValue.ToString().Trim(), 1, Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd));
                        foreach (DataRow Row in MastDataViewEdit.Rows)
                        {
                            Vno = Convert.ToInt32(Row["Vno"].ToString());
                            IsManual = Convert.ToBoolean(Row["IsManual"].ToString());
                            txtVno.Text = Vno.ToString();
                        }
                    }
                }
                catch (Exception Ex)
                {
                    Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
                }
            }

        }

        /// <summary>
        /// Keeps the series and entry date used by the last save.
        /// </summary>
        private void SaveTempValues()
        {
            TempVal.Series = cmbSeries.Text.Trim();
            TempVal.EntryDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
        }

        /// <summary>
        /// Puts the saved series back in cmbSeries. The date is copied from the picker into TempVal
        /// before being written back, so the picker keeps the date it already shows.
        /// </summary>
        private void LoadTempValues()
        {
            cmbSeries.Text = TempVal.Series;
            TempVal.EntryDate = Convert.ToDateTime(DtpEntryDate.SelectedDate);
            DtpEntryDate.SelectedDate = TempVal.EntryDate;
        }

        /// <summary>
        /// A newly chosen series gets its next voucher number, and focus moves to the date.
        /// </summary>
        private void cmbSeries_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if (cmbSeries.SelectedValue != null)
            {
                GetVoucherNo();
                DtpEntryDate.Focus();
            }
        }

        /// <summary>
        /// Getting User Rights
        /// </summary>

        private string UserRgtd(string ScreenName)
        {
            // Users flagged IsTech get "FULLRIGHTS"; others get the rights string stored for this
            // screen and user.
            string rslt = "";
            if (HorizonMainClass.UserInfo.IsTech == false)
            {
                rslt = GetData.GetUserRight(ScreenName, HorizonMainClass.UserInfo.UserId);
            }
            else
            {
                rslt = "FULLRIGHTS";
            }
            return rslt;
        }

        /// <summary>
        /// Recomputes on key up, so the balance uses the text after the key has taken effect.
        /// </summary>
        private void txtReceivedAmt_PreviewKeyUp_1(object sender, KeyEventArgs e)
        {
            AccountTotalsCalc();
        }

        /// <summary>
        /// Totals are refreshed whenever focus arrives in the received amount.
        /// </summary>
        private void txtReceivedAmt_GotFocus_1(object sender, RoutedEventArgs e)
        {
            AccountTotalsCalc();
        }

        /// <summary>
        /// Auto Applied Scheme
        /// </summary>
        /// <param name="BillDate"></param>
        /// <param name="CurRow"></param>
        /// <param name="RowIndex"></param>

        private void ApplyScheme(DateTime BillDate, SalesRetailItemsViewModel CurRow, int RowIndex)
        {
            // Looks up a scheme for the line's item, quantity, bill date and item total, and
            // applies it only when exactly one row comes back. The scheme id and discount go on
            // the line. Free quantity of the same item goes into FQty, and free quantity of
            // another item adds a new line through NewFreeItem. With no row or several rows, a
            // scheme applied earlier is removed. Every path clears IsEditingRow and focuses column
            // 1 of the row for the next entry.
            string Strdat = Convert.ToDateTime(BillDate).ToString("MM/dd/yyyy");

            DataTable result = new DataTable();
            result = GetData.GetItemSchemeDet(CurRow.ItemId, CurRow.Qty, Strdat, CurRow.ItemTotal);

            if (result.Rows.Count == 1) // if scheme exists
            {
                foreach (DataRow SchemeRow in result.Rows)
                {
                    CurRow.SchemeId = Convert.ToInt32(SchemeRow["SchemeId"].ToString());
                    CurRow.LineSchemeAmount = Convert.ToDouble(SchemeRow["DiscAmt"].ToString());
                    CurRow.LineSchemePercent = Convert.ToDouble(SchemeRow["DiscPer"].ToString());
                    //Same Free Item
                    if ((CurRow.ItemId == Convert.ToInt32(SchemeRow["FreeProdId"].ToString())) && (Convert.ToDouble(SchemeRow["FreeQty"].ToString()) != 0))
                    {
                        CurRow.FQty = Convert.ToDouble(SchemeRow["FreeQty"].ToString());

                        CurRow.CalculateValues();
                        AccountTotalsCalc();
                        IsEditingRow = false;
                        DataGridCell cell = Dg.GetCell(RowIndex, 1, ItemsGrid);
                        cell.IsSelected = true;
                        cell.Focus();
                    }
                        //This Scheme Item is Free Product is Other itemid
                    else if ((CurRow.ItemId != Convert.ToInt32(SchemeRow["FreeProdId"].ToString())) && (Convert.ToDouble(SchemeRow["FreeQty"].ToString()) != 0))
                    {
                        CurRow.CalculateValues();
                        AccountTotalsCalc();
                        IsEditingRow = false;
                        DataGridCell cell = Dg.GetCell(RowIndex, 1, ItemsGrid);
                        cell.IsSelected = true;
                        cell.Focus();
                        // The free line is added after focus moves to column 1; the caller
                        // recomputes the totals after this method returns.
                        NewFreeItem(Convert.ToInt32(SchemeRow["FreeProdId"].ToString()), Convert.ToDouble(SchemeRow["FreeQty"].ToString()), Convert.ToInt32(SchemeRow["SchemeId"].ToString()));
                    }
                    else
                    {
                        // A scheme with no free quantity gives only the discount set above.
                        AccountTotalsCalc();
                        IsEditingRow = false;
                        DataGridCell cell = Dg.GetCell(RowIndex, 1, ItemsGrid);
                        cell.IsSelected = true;
                        cell.Focus();
                    }
                }
            }
            else
            {
                // Zero or several scheme rows reset a scheme applied earlier, including its free
                // quantity.
                if (CurRow.SchemeId != 0)
                {
                    CurRow.SchemeId = 0;
                    CurRow.LineSchemeAmount = 0;
                    CurRow.LineSchemePercent = 0;
                    CurRow.FQty = 0;
                }
                CurRow.CalculateValues();
                AccountTotalsCalc();
                IsEditingRow = false;
                DataGridCell cell = Dg.GetCell(RowIndex, 1, ItemsGrid);
                cell.IsSelected = true;
                cell.Focus();
            }

        }

        /// <summary>
        /// Appends a free line for another item, filled like AddItemToGrid but on a new view model.
        /// It uses price list 1, puts the scheme's free quantity in FQty and stores the SchemeId.
        /// Qty is not set, so it keeps the view model's default. Its Slno equals the line count
        /// before adding and is renumbered on save.
        /// </summary>
        private void NewFreeItem(long ItemId, double FreeQty, int SchemeId)
        {
            DataTable ChildItemDet = new DataTable();

            ChildItemDet.Clear();
            // The item is fetched by its id with price list 1, whatever cmbPriceList shows.
            ChildItemDet = GetData.GetMastDataForViewEdit("SalesItemAdd", ItemId, 1, 24, 1);

            ReCalculateSlno();
            foreach (DataRow Dt in ChildItemDet.Rows)
            {
                SalesRetailItemsViewModel SelVmod = new SalesRetailItemsViewModel();
                SelVmod.Slno = SalesItems.Count;
                SelVmod.ItemName = (string)Dt["ItemName"];
                SelVmod.OrdSeries = string.Empty;
                SelVmod.ItemId = Convert.ToInt32(Dt["ItemId"].ToString());
                SelVmod.ItemBaseUnitId = (int)Dt["UnitId"];
                SelVmod.ItemBaseUnitName = (string)Dt["UnitName"];
                SelVmod._InputUnitList.Add((string)Dt["UnitName"]);
                SelVmod._InputUnitList.Add("OUTER");
                SelVmod._InputUnitList.Add("CASES");
                SelVmod.Unit = (string)Dt["LastSInputUnit"];
                SelVmod.InputRate = Convert.ToDouble(Dt["SelRate"]);
                SelVmod.MRP = Convert.ToDouble(Dt["Mrp"]);
                SelVmod.ItemTaxConfId = (int)Dt["TaxConfId"];
                SelVmod.SalesMargin = Convert.ToDouble(Dt["SalesMargin"]);
                SelVmod.MarginOnMrp = Convert.ToDouble(Dt["MarginOnMrp"]);
                SelVmod.OuterPerCase = (int)Dt["OuterPerCase"];
                SelVmod.NosPerOuter = (int)Dt["NosPerOuter"];
                SelVmod.MaintainBatch = (bool)Dt["MaintainBatch"];
                SelVmod.MaintainPartNo = (bool)Dt["MaintainPartNo"];
                SelVmod.MrpTax = (bool)Dt["MrpTax"];
                SelVmod.MrpInclOfTax = (bool)Dt["MrpIncTax"];
                SelVmod.TaxableInclusiveOfScheme = (bool)Dt["TaxableInclusiveOfScheme"];
                SelVmod.TaxConf = GetTaxConf(24, SelVmod.ItemId, SelVmod.ItemTaxConfId, "S");
                SelVmod.BaseUnitRate = Convert.ToDouble(Dt["DefaultSelRate"]);
                SelVmod.LineDiscountAmount = Convert.ToDouble(Dt["DiscountAmt"]);
                SelVmod.LineDiscountPercent = Convert.ToDouble(Dt["DiscountPer"]);
                SelVmod.AllowDecimalQty = (bool)Dt["AllowDecimal"];
                SelVmod.FQty = FreeQty;
                SelVmod.SchemeId = SchemeId;

                SalesItems.Add(SelVmod);
            }
        }
        /// <summary>
        /// Reprices every line for the selected price list and its MRP. If the list has no row for
        /// an item, that line keeps its own rate and discounts.
        /// </summary>
        private void ReCalculatePricelistRate()
        {
            // Rate and discounts start from the line's own values so they survive when the price
            // list returns no row; with several rows, the last one wins.
            double Rate = 0, DPer = 0, DAmt = 0;
            if (SalesItems.Count > 0)
            {
                foreach (SalesRetailItemsViewModel Svm in SalesItems)
                {
                    Rate = Svm.InputRate;
                    DPer = Svm.LineDiscountPercent;
                    DAmt = Svm.LineDiscountAmount;
                    foreach (DataRow R in GetData.GetItemMRPWiseListRate(Convert.ToInt32(cmbPriceList.SelectedValue.ToString()), Svm.ItemId, Svm.MRP).Rows)
                    {
                        Rate = Convert.ToDouble(R["SelRate"].ToString().Trim());
                        DPer = Convert.ToDouble(R["DiscountPercent"].ToString().Trim());
                        DAmt = Convert.ToDouble(R["DiscountAmount"].ToString().Trim());
                    }
                    Svm.InputRate = Rate;
                    Svm.LineDiscountAmount = DAmt;
                    Svm.LineDiscountPercent = DPer;
                    // Same base-unit conversion as Enter on column 2; for example, rate 48 for
                    // CASES of 2 outers of 6 gives 4.
                    if (Svm.Unit == "OUTER")
                    {
                        Svm.BaseUnitRate = Rate / Svm.NosPerOuter;
                    }
                    else if (Svm.Unit == "CASES")
                    {
                        Svm.BaseUnitRate = Rate / (Svm.NosPerOuter * Svm.OuterPerCase);
                    }
                    else
                    {
                        Svm.BaseUnitRate = Rate;
                    }
                    // Totals are recomputed after each line.
                    AccountTotalsCalc();
                }
            }
        }

        /// <summary>
        /// Changing the price list reprices every line.
        /// </summary>
        private void cmbPriceList_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            ReCalculatePricelistRate();
        }
    }
}
