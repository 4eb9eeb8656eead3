/*
 * Builds a purchase register report from filters and column choices entered on this window, and
 * lets the user save, reload and export those settings. Get Report copies the series, voucher
 * range, dates, lookup ids and many column checkboxes into the shared ParaVal filter, then asks
 * GetData.GetPurchaseReg for a DataTable that fills ResultGrid. Text boxes bound to a lookup grid
 * fill DisplayGrid with a name/id list when they gain focus, and each keystroke narrows that list
 * through WinCntrl. Choosing a saved report in SelectReport and pressing Enter loads its settings,
 * stores its id in RptId and changes the save button's caption to "Update". Saving reads that
 * caption to choose between SAVE and UPDATE, so ReFreshScreen must reset both the caption and
 * RptId after every save or clear.
 */
#pragma warning disable 1591

namespace LanvoLor
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Data;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using System.Runtime.CompilerServices;
    using System.Resources;
    using System.Reflection;

    public partial class frmPurchaseRegister : MahApps.Metro.Controls.MetroWindow 
    {
        /// <summary>
        /// Shared helper for keyboard flow between controls, lookup grid filtering, control
        /// defaults and reading checkbox values.
        /// </summary>
        WindowControlFlow WinCntrl = new WindowControlFlow();
        /// <summary>
        /// Lookup list now shown in DisplayGrid. It is replaced each time a grid-bound text box
        /// gains focus, and the key handlers filter it.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Rows of the saved report settings loaded by id when a report is picked in SelectReport.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();
        DataGridHelper Dg = new DataGridHelper();
        /// <summary>
        /// One filter object shared by Get Report and Save. Both handlers refill the same set of
        /// members before use, so values from an earlier run are overwritten.
        /// </summary>
        private DataStructs.PurchaseRegFilter ParaVal = new DataStructs.PurchaseRegFilter();
        /// <summary>
        /// Last report fetched. ResultGrid shows it and Export writes it out.
        /// </summary>
        private DataTable ResultData = new DataTable();
        private ExcelHelper Exc = new ExcelHelper();
        private String LstName = "";
        private String UserAccessLevel = ""; 
        /// <summary>
        /// Id of the saved report now loaded, or 0 when none is. It is passed to the save call
        /// along with SAVE or UPDATE.
        /// </summary>
        private int RptId;
        
       

        #region UserDefinedFunctions
        /// <summary>
        /// The window sets itself as DataContext, so XAML bindings resolve against its own members.
        /// It keeps the access level passed in by the caller.
        /// </summary>
        public frmPurchaseRegister(String UserAccessLevel)
        {
            InitializeComponent();
            this.DataContext = this;
            this.UserAccessLevel = UserAccessLevel;
        }

        /// <summary>
        /// Shared key handler for the filter inputs. Enter, Backspace and Down are handed to
        /// WinCntrl together with DisplayGrid, and Backspace and Down also get the lookup data. Any
        /// other key on a grid-bound HTextBox re-filters the lookup list by the box's current text.
        /// Backspace is caught by its own branch, so it never reaches the filter branch.
        /// </summary>
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                    WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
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
                    HTextBox tBox1 = (HTextBox)sender;
                    if (tBox1.BoundToDataGrid == true)
                        WinCntrl.FilterDTableData(tBox1, DisplayGrid, DispGridData, "");
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with the class name and the failing method's name, and are not
                // rethrown, so the window stays open.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + 
                ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }  

        /// <summary>
        /// When an HTextBox gains focus, its text is selected and the lookup grid is prepared for
        /// it. Focus on any other control leaves the grid alone.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    // Reset the grid's row count before it gets new contents.
                    DisplayGrid.GridRowCount = 0;
                    HTextBox tb = (HTextBox)sender;
                    tb.IsEmpty = false;
                    tb.SelectAll();
                    if (tb.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = tb.GridDataName;
                        // The list named by the box's GridDataName is read again on every focus,
                        // so it reflects records added since the last lookup.
                        DispGridData = GetData.GetInv_Name_Id_List(tb.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        // The box's existing text is applied at once, so a box that already holds
                        // a value opens with a narrowed list.
                        WinCntrl.FilterDTableData(tb, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        // A box that isn't grid-bound empties the lookup table, so DisplayGrid
                        // shows no list left over from another box.
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + 
                ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }  

        /// <summary>
        /// Returns the window to a fresh state. It is called on load, by Clear, and after a save.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
               GetChildControlsList ChildView = new GetChildControlsList();
               // Each child control found under MainGrid gets its default value from WinCntrl.
               foreach (var Crtl in ChildView.GetChildren(this.MainGrid,5))
                {
                    WinCntrl.ApplyDefaults(Crtl);
                }
               // Both date filters start at today, so an untouched search covers only the current
               // day.
               DtpSrchFrom.DisplayDate = System.DateTime.Now;
               DtpSrchFrom.SelectedDate = System.DateTime.Now;
               DtpSrchTo.DisplayDate = System.DateTime.Now;
               DtpSrchTo.SelectedDate = System.DateTime.Now;
               // Resetting RptId and the caption together puts Save back into insert mode. Without
               // this, the next save after a loaded report would update that report.
               RptId = 0;
               cmdSaveReportConf.Content = "Save Report";
               // The table is emptied in place, and ResultGrid still points at its view, so the
               // grid shows no rows.
               ResultData.Clear();
               // Reloads the list of saved reports, so a name saved a moment ago appears.
               SelectReport.ItemsSource = GetData.GetInv_Name_Id_List("PurchaseRegFilter",0,0,0,0).DefaultView;
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + 
                ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Keys pressed inside DisplayGrid. The source text box is found in AddDataGrid by matching
        /// DisplayGrid.GridContentName.
        /// </summary>
        void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                HTextBox SrcTextBox = WinCntrl.GetSourceTextbox(this.AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    // Marking the key handled stops the DataGrid's own Enter behaviour of moving
                    // down a row.
                    e.Handled = true;
                    // A non-zero result from WinCntrl means the choice was taken. The grid is then
                    // freed from that box, and focus moves past the box to the next control.
                    if (WinCntrl.DataGridEnterKeyFlowHandler(SrcTextBox, DisplayGrid) != 0)
                    {
                        DisplayGrid.GridContentName = String.Empty;
                        SrcTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back)
                {
                    // Backspace sends focus back to the source box, with IsEnterKeyPressed set on
                    // the grid first.
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    SrcTextBox.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + 
                ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion

        #region ControlEvents
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        /// <summary>
        /// The window's Loaded event runs the same reset as Clear.
        /// </summary>
        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        /// <summary>
        /// Gathers every filter and column choice into ParaVal, then fetches and shows the report.
        /// </summary>
        private void cmdGetRpt_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
            ParaVal.Series = txtSeries.Text.ToString().Trim();
            // An empty voucher box is sent as 0. Any non-numeric text makes Convert.ToInt32 throw,
            // and the error is logged.
            ParaVal.FromVno = txtFromVno.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtFromVno.Text.ToString().Trim());
            ParaVal.ToVno = txtToVno.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtToVno.Text.ToString().Trim());
            // SelectedDate is nullable. Convert.ToDateTime turns a cleared picker into
            // DateTime.MinValue instead of throwing.
            ParaVal.FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            ParaVal.ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            // Lookup filters take their id from Tag, not from the text. An empty box gives 0, so
            // clearing the text drops the filter even if Tag still holds an old id. A box with
            // text but no usable Tag throws, and the error is logged.
            ParaVal.LedgerId = txtCustomer.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtCustomer.Tag.ToString());
            // This window has no inputs for ledger category or group, so both are always sent as
            // 0.
            ParaVal.LedgerCat = 0;
            ParaVal.LedgerGrp = 0;
            ParaVal.ItemId = txtItem.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItem.Tag.ToString());
            ParaVal.ItemCat = txtItemCat.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItemCat.Tag.ToString());
            ParaVal.ItemGrp = txtItemGrp.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItemGrp.Tag.ToString());

            // Each D member takes one checkbox's state through WinCntrl.ChkBoxVal. These are the
            // same flags that picking a saved report restores, and TaxConfId is filled the same
            // way from chkItemTaxConf.
            ParaVal.DSeries = WinCntrl.ChkBoxVal(chkSeries);
            ParaVal.DVno = WinCntrl.ChkBoxVal(ChkVoucherNumber);
            ParaVal.DBillDate = WinCntrl.ChkBoxVal(ChkBillDate);
            ParaVal.DLedgerName = WinCntrl.ChkBoxVal(chkPartyName);
            ParaVal.DPurchaseAccountVal = WinCntrl.ChkBoxVal(chkItemTotal);
            ParaVal.DInvoiceTax = WinCntrl.ChkBoxVal(chkTaxTotal);
            ParaVal.DInvoiceLineDiscountTotalAmt = WinCntrl.ChkBoxVal(chkLineDiscountTotal);
            ParaVal.DInvoiceLineSchemeTotalAmt = WinCntrl.ChkBoxVal(chkLineSchemeTotal);
            ParaVal.DItemName = WinCntrl.ChkBoxVal(chkItemName);
            ParaVal.DMRP = WinCntrl.ChkBoxVal(chkItemMrp);
            ParaVal.DBaseUnitQty = WinCntrl.ChkBoxVal(chkQuantity);
            ParaVal.DBaseUnitRate = WinCntrl.ChkBoxVal(chkItemRate);
            ParaVal.DFreeQty = WinCntrl.ChkBoxVal(chkFreeQty);
            ParaVal.DRplQty = WinCntrl.ChkBoxVal(chkItemRplQty);
            ParaVal.DQtyIncase = WinCntrl.ChkBoxVal(chkQtyInCase);
            ParaVal.DQtyInNetWeight = WinCntrl.ChkBoxVal(chkQtyInNetWeight);
            ParaVal.DLineDiscountPer = WinCntrl.ChkBoxVal(chkItemDiscPer);
            ParaVal.DLineDiscountAmount = WinCntrl.ChkBoxVal(chkItemDiscAmt);
            ParaVal.DLineDiscountAmountTot = WinCntrl.ChkBoxVal(chkItemDiscTot);
            ParaVal.DLineSchemePer = WinCntrl.ChkBoxVal(chkItemSchPer);
            ParaVal.DLineSchemeAmount = WinCntrl.ChkBoxVal(chkItemSchAmt);
            ParaVal.DLineSchemeAmountTot = WinCntrl.ChkBoxVal(chkItemSchTot);
            ParaVal.DItemTaxable = WinCntrl.ChkBoxVal(chkItemTaxableamt);
            ParaVal.DItemTax = WinCntrl.ChkBoxVal(chkItemTaxamt);
            ParaVal.DLineTotal = WinCntrl.ChkBoxVal(chkLineWiseItemTotal);
            ParaVal.DItemCatName = WinCntrl.ChkBoxVal(chkItemCategory);
            ParaVal.DItemGroupName = WinCntrl.ChkBoxVal(chkItemGroup);
            ParaVal.TaxConfId = WinCntrl.ChkBoxVal(chkItemTaxConf);
            ParaVal.DBillTotal = WinCntrl.ChkBoxVal(chkBillTotal);
            ParaVal.DPurchaseOrderNumber = WinCntrl.ChkBoxVal(chkPurchaseOrderNumber);
            ParaVal.DPurchaseOrderDate = WinCntrl.ChkBoxVal(chkPurchaseOrderDate);
            ParaVal.DGodown = WinCntrl.ChkBoxVal(chkGodown);
            ParaVal.DInvDate = WinCntrl.ChkBoxVal(ChkInvDate);
            ParaVal.DSupInvNo = WinCntrl.ChkBoxVal(chkSupInvoNo);
            
            // The old results and the grid binding are cleared before the fetch. If the fetch
            // throws or returns no rows, the grid stays empty and shows nothing stale.
            ResultData.Clear();
            ResultGrid.ItemsSource = null;
            ResultData = GetData.GetPurchaseReg(ParaVal);
            if (ResultData.Rows.Count != 0)
            {
                ResultGrid.ItemsSource = ResultData.DefaultView;
                // Focus goes to the search box only when there are rows to search.
                SearchData.Focus();
            }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + 
                ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
       
        /// <summary>
        /// Enter on the saved-report list loads that report's settings into the form. With no
        /// selection, nothing happens.
        /// </summary>
        private void SelectFirm_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                DataRowView SelRowView = (DataRowView)(SelectReport.SelectedItem);
                if (SelRowView == null)
                    return;
                MastDataViewEdit.Clear();
                // Every matching row is applied in turn, so the last one wins. If no rows come
                // back, the form and caption stay as they were. Dates are not restored, so the
                // pickers keep their current values.
                MastDataViewEdit = GetData.GetPurchaseRegFilter((int)SelRowView["Id"]);
                foreach (DataRow dRow in MastDataViewEdit.Rows)
                {
                    // The "Update" caption is what makes the next Save send UPDATE with this
                    // RptId.
                    cmdSaveReportConf.Content = "Update";
                    RptId = Convert.ToInt32(dRow["Id"].ToString().Trim());
                    txtReportName.Text = dRow["ReportName"].ToString().Trim();
                    txtSeries.Text = dRow["Series"].ToString().Trim();
                    txtFromVno.Text = dRow["FromVno"].ToString().Trim();
                    txtToVno.Text = dRow["ToVno"].ToString().Trim();
                    // Ids go into Tag, and Get Report and Save read them there whenever the
                    // matching text is non-empty.
                    txtCustomer.Tag = Convert.ToInt32(dRow["LedgerId"].ToString().Trim());
                    txtCustomer.Text = dRow["LedgerName"].ToString().Trim();
                    txtItem.Tag = Convert.ToInt32(dRow["ItemId"].ToString().Trim());
                    txtItem.Text = dRow["ItemName"].ToString().Trim();
                    txtItemCat.Tag = Convert.ToInt32(dRow["ItemCat"].ToString().Trim());
                    txtItemCat.Text = dRow["ItemCatName"].ToString().Trim();
                    txtItemGrp.Tag = Convert.ToInt32(dRow["ItemGrp"].ToString().Trim());
                    txtItemGrp.Text = dRow["ItemGroupName"].ToString().Trim();

                    // Convert.ToBoolean on the column text accepts only "True" or "False" in any
                    // letter case. Text such as "1" throws a FormatException, and this handler has
                    // no try/catch around it.
                    chkSeries.IsChecked = Convert.ToBoolean(dRow["DSeries"].ToString());
                    ChkVoucherNumber.IsChecked = Convert.ToBoolean(dRow["DVno"].ToString());
                    ChkBillDate.IsChecked = Convert.ToBoolean(dRow["DBillDate"].ToString());
                    chkPartyName.IsChecked = Convert.ToBoolean(dRow["DLedgerName"].ToString());
                    chkItemTotal.IsChecked = Convert.ToBoolean(dRow["DPurchaseAccountVal"].ToString());
                    chkTaxTotal.IsChecked = Convert.ToBoolean(dRow["DInvoiceTax"].ToString());
                    chkLineDiscountTotal.IsChecked = Convert.ToBoolean(dRow["DInvoiceLineDiscountTotalAmt"].ToString());
                    chkLineSchemeTotal.IsChecked = Convert.ToBoolean(dRow["DInvoiceLineSchemeTotalAmt"].ToString());
                    chkItemName.IsChecked = Convert.ToBoolean(dRow["DItemName"].ToString());
                    chkItemMrp.IsChecked = Convert.ToBoolean(dRow["DMRP"].ToString());
                    chkQuantity.IsChecked = Convert.ToBoolean(dRow["DBaseUnitQty"].ToString());
                    chkItemRate.IsChecked = Convert.ToBoolean(dRow["DBaseUnitRate"].ToString());
                    chkFreeQty.IsChecked = Convert.ToBoolean(dRow["DFreeQty"].ToString());
                    chkItemRplQty.IsChecked = Convert.ToBoolean(dRow["DRplQty"].ToString());
                    chkQtyInCase.IsChecked = Convert.ToBoolean(dRow["DQtyIncase"].ToString());
                    chkQtyInNetWeight.IsChecked = Convert.ToBoolean(dRow["DQtyInNetWeight"].ToString());
                    chkItemDiscPer.IsChecked = Convert.ToBoolean(dRow["DLineDiscountPer"].ToString());
                    chkItemDiscAmt.IsChecked = Convert.ToBoolean(dRow["DLineDiscountAmount"].ToString());
                    chkItemDiscTot.IsChecked = Convert.ToBoolean(dRow["DLineDiscountAmountTot"].ToString());
                    chkItemSchPer.IsChecked = Convert.ToBoolean(dRow["DLineSchemePer"].ToString());
                    chkItemSchAmt.IsChecked = Convert.ToBoolean(dRow["DLineSchemeAmount"].ToString());
                    chkItemSchTot.IsChecked = Convert.ToBoolean(dRow["DLineSchemeAmountTot"].ToString());
                    chkItemTaxableamt.IsChecked = Convert.ToBoolean(dRow["DItemTaxable"].ToString());
                    chkItemTaxamt.IsChecked = Convert.ToBoolean(dRow["DItemTax"].ToString());
                    chkLineWiseItemTotal.IsChecked = Convert.ToBoolean(dRow["DLineTotal"].ToString());
                    chkItemCategory.IsChecked = Convert.ToBoolean(dRow["DItemCatName"].ToString());
                    chkItemGroup.IsChecked = Convert.ToBoolean(dRow["DItemGroupName"].ToString());
                    chkItemTaxConf.IsChecked = Convert.ToBoolean(dRow["TaxConfId"].ToString());
                    chkBillTotal.IsChecked = Convert.ToBoolean(dRow["DBillTotal"].ToString());
                    chkPurchaseOrderNumber.IsChecked = Convert.ToBoolean(dRow["DPurchaseOrderNumber"].ToString());
                    chkPurchaseOrderDate.IsChecked = Convert.ToBoolean(dRow["DPurchaseOrderDate"].ToString());
                    chkGodown.IsChecked = Convert.ToBoolean(dRow["DGodown"].ToString());
                    chkSupInvoNo.IsChecked = Convert.ToBoolean(dRow["DSupInvNo"].ToString());
                    ChkInvDate.IsChecked = Convert.ToBoolean(dRow["DInvDate"].ToString());
                }
            }
        }

        /// <summary>
        /// Saves the current filters and column choices under the report name. The check uses the
        /// untrimmed length, so a name made only of spaces passes and is saved trimmed to an empty
        /// name.
        /// </summary>
        private void cmdSaveReportConf_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
            if (txtReportName.Text.ToString().Length != 0)
            {
                String CURValue = String.Empty;

                // The caption is read before ReFreshScreen resets it. It is the only thing that
                // decides between insert and update.
                String RequestType = cmdSaveReportConf.Content.ToString();

                ParaVal.Series = txtSeries.Text.ToString().Trim();
                ParaVal.FromVno = txtFromVno.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtFromVno.Text.ToString().Trim());
                ParaVal.ToVno = txtToVno.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtToVno.Text.ToString().Trim());
                ParaVal.FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
                ParaVal.ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
                ParaVal.LedgerId = txtCustomer.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtCustomer.Tag.ToString());
                ParaVal.LedgerCat = 0;
                ParaVal.LedgerGrp = 0;
                ParaVal.ItemId = txtItem.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItem.Tag.ToString());
                ParaVal.ItemCat = txtItemCat.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItemCat.Tag.ToString());
                ParaVal.ItemGrp = txtItemGrp.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItemGrp.Tag.ToString());

                ParaVal.DSeries = WinCntrl.ChkBoxVal(chkSeries);
                ParaVal.DVno = WinCntrl.ChkBoxVal(ChkVoucherNumber);
                ParaVal.DBillDate = WinCntrl.ChkBoxVal(ChkBillDate);
                ParaVal.DLedgerName = WinCntrl.ChkBoxVal(chkPartyName);
                ParaVal.DPurchaseAccountVal = WinCntrl.ChkBoxVal(chkItemTotal);
                ParaVal.DInvoiceTax = WinCntrl.ChkBoxVal(chkTaxTotal);
                ParaVal.DInvoiceLineDiscountTotalAmt = WinCntrl.ChkBoxVal(chkLineDiscountTotal);
                ParaVal.DInvoiceLineSchemeTotalAmt = WinCntrl.ChkBoxVal(chkLineSchemeTotal);
                ParaVal.DItemName = WinCntrl.ChkBoxVal(chkItemName);
                ParaVal.DMRP = WinCntrl.ChkBoxVal(chkItemMrp);
                ParaVal.DBaseUnitQty = WinCntrl.ChkBoxVal(chkQuantity);
                ParaVal.DBaseUnitRate = WinCntrl.ChkBoxVal(chkItemRate);
                ParaVal.DFreeQty = WinCntrl.ChkBoxVal(chkFreeQty);
                ParaVal.DRplQty = WinCntrl.ChkBoxVal(chkItemRplQty);
                ParaVal.DQtyIncase = WinCntrl.ChkBoxVal(chkQtyInCase);
                ParaVal.DQtyInNetWeight = WinCntrl.ChkBoxVal(chkQtyInNetWeight);
                ParaVal.DLineDiscountPer = WinCntrl.ChkBoxVal(chkItemDiscPer);
                ParaVal.DLineDiscountAmount = WinCntrl.ChkBoxVal(chkItemDiscAmt);
                ParaVal.DLineDiscountAmountTot = WinCntrl.ChkBoxVal(chkItemDiscTot);
                ParaVal.DLineSchemePer = WinCntrl.ChkBoxVal(chkItemSchPer);
                ParaVal.DLineSchemeAmount = WinCntrl.ChkBoxVal(chkItemSchAmt);
                ParaVal.DLineSchemeAmountTot = WinCntrl.ChkBoxVal(chkItemSchTot);
                ParaVal.DItemTaxable = WinCntrl.ChkBoxVal(chkItemTaxableamt);
                ParaVal.DItemTax = WinCntrl.ChkBoxVal(chkItemTaxamt);
                ParaVal.DLineTotal = WinCntrl.ChkBoxVal(chkLineWiseItemTotal);
                ParaVal.DItemCatName = WinCntrl.ChkBoxVal(chkItemCategory);
                ParaVal.DItemGroupName = WinCntrl.ChkBoxVal(chkItemGroup);
                ParaVal.TaxConfId = WinCntrl.ChkBoxVal(chkItemTaxConf);
                ParaVal.DBillTotal = WinCntrl.ChkBoxVal(chkBillTotal);
                ParaVal.DPurchaseOrderNumber = WinCntrl.ChkBoxVal(chkPurchaseOrderNumber);
                ParaVal.DPurchaseOrderDate = WinCntrl.ChkBoxVal(chkPurchaseOrderDate);
                ParaVal.DGodown = WinCntrl.ChkBoxVal(chkGodown);
                ParaVal.DInvDate = WinCntrl.ChkBoxVal(ChkInvDate);
                ParaVal.DSupInvNo = WinCntrl.ChkBoxVal(chkSupInvoNo);

                ResultData.Clear();
                ResultGrid.ItemsSource = null;
                ResultData = GetData.GetPurchaseReg(ParaVal);
               
                // "Save Report" maps to SAVE. Any other caption, which is "Update" once a report
                // has been loaded, maps to UPDATE.
                if (RequestType == "Save Report")
                    CURValue = "SAVE";
                else
                    CURValue = "UPDATE";

                // RptId is 0 for a new report and the loaded report's id for an update.
                Save.SavePurchaseRegConFig(ParaVal, RptId, txtReportName.Text.ToString().Trim(), CURValue);
                // Clears the form, puts the button back to insert mode and reloads SelectReport so
                // the saved name shows.
                ReFreshScreen();
            }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + 
                ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Converts whatever ResultData holds into a recordset and writes Book1.xls under the
        /// application path. After a Clear or a save, that table is empty.
        /// </summary>
        private void cmdExport_Click_1(object sender, RoutedEventArgs e)
        {
            Exc.RecordSetToExcel(Util.ConvertToRecordset(this.ResultData), HorizonMainClass.SftInfo.AppPath, "Book1.xls", "", "", true, false);
        }
        #endregion
    }
}

#pragma warning restore 1591
