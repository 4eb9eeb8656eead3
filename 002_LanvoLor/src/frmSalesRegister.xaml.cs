/*
 * Runs a sales register report window. Lookup text boxes share one DisplayGrid: focusing a
 * grid-bound box loads its list into DispGridData, typing filters it, and Enter, Back and Down
 * move between the box and the grid. Get Report copies every filter box and display checkbox into
 * the shared ParaVal and binds the returned table to ResultGrid. Saved configurations are listed
 * in SelectReport; Enter on one loads it back into the controls and switches the Save button
 * caption to "Update", and that caption then picks SAVE or UPDATE. Export and Print both send
 * whatever ResultData currently holds, and ReFreshScreen resets everything on load and on Clear.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.IO.Compression;
using System.Xml;
using Microsoft.Win32;
using HorizonPDF;
using System.Security.Cryptography;
using System.Printing;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmSalesRegister.xaml
    /// </summary>
    /// 
    public partial class frmSalesRegister : MahApps.Metro.Controls.MetroWindow
    {
        /// <summary>
        /// Created once with the window and filled field by field: every field
        /// keeps its last assigned value between Get Report and Save, and each handler below
        /// reassigns all of them before use.
        /// </summary>
        DataStructs.SalesRegFilter ParaVal = new DataStructs.SalesRegFilter();
        /// <summary>
        /// Id of the saved configuration being edited. ReFreshScreen sets it to 0 for a new report,
        /// loading a saved report sets it to that row's Id, and the Save handler passes it to
        /// SaveSalesRegConFig.
        /// </summary>
        int RptId;
        #region "VARIABLES"
        /// <summary>
        /// Lookup list shown in DisplayGrid for the grid-bound text box that has focus.
        /// GotFocusHandler replaces it, and the key handlers filter and navigate it.
        /// </summary>
        DataTable DispGridData = new DataTable();
       
        /// <summary>
        /// Rows of the saved configuration fetched for the report picked in SelectReport.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();

        /// <summary>
        /// Shared helper instances. WinCntrl drives key flow between text boxes and DisplayGrid and
        /// reads checkbox values, GetData returns DataTables for lists and reports, and Save writes
        /// configurations.
        /// </summary>
        WindowControlFlow WinCntrl = new WindowControlFlow();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();
        DataGridHelper Dg = new DataGridHelper();
        /// <summary>
        /// Current report result, shared by Get Report, Save, Export and Print. ReFreshScreen
        /// clears its rows, so an export or print after Clear or Save has columns but no rows.
        /// </summary>
        DataTable ResultData = new DataTable();
        ExcelHelper Exc = new ExcelHelper();
        string LstName = "";

        string UserAccessLevel = "";
        #endregion

        #region "CONSTRUCTOR"
        /****************************CONSTRUCTOR***********************************/
        public frmSalesRegister(string UserAccessLevel)
        {
            // Must run before the constructor or any handler touches the named controls, which it
            // creates from the XAML.
            InitializeComponent();
            // Makes the window itself the binding source, so XAML bindings resolve against this
            // window's members.
            this.DataContext = this;
            this.UserAccessLevel = UserAccessLevel;
        }
        /**************************************************************************/
        #endregion

        #region "USEFUL PROCEDURE"
        /****************************USEFUL PROCEDURE******************************/

        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            // Keys from filter text boxes: Enter, Back and Down go to WinCntrl together with
            // DisplayGrid, and any other key refilters the list if the box is grid-bound.
            try
            {
                if (e.Key == Key.Enter) //<=============ENTER KEY TRAP
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                }
                else if (e.Key == Key.Back) //<=============BACK KEY TRAP
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData, "");

                }
                else if (e.Key == Key.Down) //<============DOWN ARROW TRAP
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else
                {
                    // Only HTextBox sources with BoundToDataGrid set get filtering; other senders
                    // and plain boxes ignore the remaining keys.
                    if (sender is HTextBox)
                    {
                        HTextBox sourceTextbox = (HTextBox)sender;
                        if (sourceTextbox.BoundToDataGrid == true)
                        {
                            WinCntrl.FilterDTableData((HTextBox)sourceTextbox, DisplayGrid, DispGridData, "");
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with the class and method name instead of reaching the
                // window.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Prepares DisplayGrid for the text box that just took focus: it loads the box's list when
        /// the box is grid-bound and empties the grid otherwise.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    // Zeroing the row count before the grid is rebound keeps no count from the
                    // previous box's list.
                    DisplayGrid.GridRowCount = 0; //<<=Resetting display grid to be on safer side
                    //============================
                    HTextBox textBox = (HTextBox)sender;
                    textBox.IsEmpty = false; //<<=Make flag is empty false
                    // Selecting the whole text means the first key typed replaces the old value
                    // instead of appending to it.
                    textBox.SelectAll(); //<<Select all text in text box
                    //============================
                    if (textBox.BoundToDataGrid == true)
                    {
                        // Clears the rows of the old list before the variable is pointed at a
                        // freshly fetched table.
                        DispGridData.Clear();
                        // GridContentName is how KeyPressHandlerDataGrid later finds this text box
                        // again through GetSourceTextbox, so it must be set before the user enters
                        // the grid.
                        DisplayGrid.GridContentName = textBox.GridDataName; //<=========ASSOCIATING TEXT BOX WITH DATA SET~~~~~~~~
                        // Fetches the list named by the box's GridDataName, with the four numeric
                        // arguments left at zero.
                        DispGridData = GetData.GetInv_Name_Id_List(textBox.GridDataName, 0, 0, 0, 0);
                        this.DisplayGrid.ItemsSource = DispGridData.DefaultView; //<<Re bind New Filtered Data in Grid
                        WinCntrl.FormatDisplayGrid(DisplayGrid);//<<Formatting Data Grid Header
                        // Applies the box's current text as an initial filter, so a box that
                        // already holds a value opens with a narrowed list.
                        WinCntrl.FilterDTableData((HTextBox)textBox, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        //<<=Clear Display Grid Source By Clearing Data Set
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
        /// Returns the window to a blank new-report state. Both the Loaded event and Clear call it,
        /// and so does a successful Save.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList P = new GetChildControlsList();
                // Collects child controls of MainGrid so each one can be given its defaults by
                // WinCntrl.ApplyDefaults.
                List<object> AllObjects = P.GetChildren(MainGrid, 5);

                foreach (object Child in AllObjects)
                {
                    WinCntrl.ApplyDefaults(Child);
                }                
                // Both date pickers start on today, so a report run straight away covers the
                // current day only.
                DtpSrchFrom.DisplayDate = DateTime.Now;
                DtpSrchFrom.SelectedDate = DateTime.Now;
                DtpSrchTo.DisplayDate = DateTime.Now;
                DtpSrchTo.SelectedDate = DateTime.Now;
                // RptId 0 and the "Save Report" caption together mean new-report mode. The Save
                // handler compares the caption text exactly, so these two must change together.
                RptId = 0;
                cmdSaveReportConf.Content = "Save Report";
                // The rows are cleared in place, so a ResultGrid still bound to this table's view
                // empties as well.
                ResultData.Clear();
                // Reloads the saved configurations under the "SalesRegFilter" list name, so a
                // report saved a moment ago shows up in the picker.
                SelectReport.ItemsSource = GetData.GetInv_Name_Id_List("SalesRegFilter", 0, 0, 0, 0).DefaultView;
                
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Keys pressed while DisplayGrid has focus. Enter takes the chosen row back to the source
        /// text box, and Back returns focus to that box.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {

                // The source box is found from the list name the grid currently holds, which
                // GotFocusHandler recorded.
                HTextBox TxtSource = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Enter) //<=============ENTER KEY TRAP
                {
                    // Marking the key handled stops the DataGrid's own Enter behaviour of moving
                    // down a row.
                    e.Handled = true;
                    //=================================
                    if (WinCntrl.DataGridEnterKeyFlowHandler(TxtSource, DisplayGrid) != 0)
                    {
                        // Clearing the list name detaches the grid from this box, so later grid
                        // keys are not routed back to it.
                        DisplayGrid.GridContentName = string.Empty; //Important
                        TxtSource.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back) //<=============BACK KEY TRAP
                {
                    e.Handled = true;
                    // The flag records that focus is returning to the box from the grid. WinCntrl
                    // uses it to trace text box focus.
                    DisplayGrid.IsEnterKeyPressed = true; //Helper  to trace Textbox focus
                    TxtSource.Focus();

                }
                
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }


        #endregion

        #region "BUTTON CLICK EVENTS"
        /****************************BUTTON CLICK EVENTS***************************/

        //=====================CLEAR=======================


        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }
        //===================CUSTOM BUTTONS END============================

        //=============================FORM LOAD EVENT===========================
        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }
        //=======================================================================

        private void cmdGetRpt_Click_1(object sender, RoutedEventArgs e)
        {
            // Builds ParaVal from the screen and runs the report. Any conversion failure in the
            // block is caught and logged, and no new result is bound.
            try
            {
            ParaVal.Series = txtSeries.Text.ToString().Trim();
            // A blank voucher box becomes 0. For example, "  " trims to length 0 and gives "0",
            // while "125" gives 125. Non-numeric text throws and lands in the catch.
            ParaVal.FromVno = Convert.ToInt32(txtFromVno.Text.ToString().Trim().Length == 0 ? "0" : txtFromVno.Text.ToString().Trim());
            ParaVal.ToVno = Convert.ToInt32(txtToVno.Text.ToString().Trim().Length == 0 ? "0" : txtToVno.Text.ToString().Trim());
            // SelectedDate is nullable. Passed as an object, a null converts to DateTime.MinValue,
            // so an unset picker yields the minimum date rather than an error.
            ParaVal.FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            ParaVal.ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            // A blank box gives 0. Otherwise the id comes from Tag, not from the visible text, so
            // Tag must hold a numeric id whenever the box has text; a null Tag throws and is
            // caught.
            ParaVal.AreaNameId = txtArea.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtArea.Tag.ToString());//<=====TAG CONTAINS ID================
            ParaVal.RouteNameId = txtRoute.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtRoute.Tag.ToString());//<=====TAG CONTAINS ID================
            ParaVal.LedgerId = txtCustomer.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtCustomer.Tag.ToString());//<=====TAG CONTAINS ID================
            ParaVal.LedgerCat = txtCustCat.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtCustCat.Tag.ToString());//<=====TAG CONTAINS ID================
            ParaVal.LedgerGrp = txtCustGroup.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtCustGroup.Tag.ToString());//<=====TAG CONTAINS ID================
            ParaVal.SalesManCode = txtSalesMan.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtSalesMan.Tag.ToString());//<=====TAG CONTAINS ID================
            ParaVal.DelManCode = txtDeliveryMan.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtDeliveryMan.Tag.ToString());//<=====TAG CONTAINS ID================
            ParaVal.Plist = txtPriceList.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtPriceList.Tag.ToString());//<=====TAG CONTAINS ID================
            ParaVal.ItemId = txtItem.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItem.Tag.ToString());//<=====TAG CONTAINS ID================
            ParaVal.ItemCat = txtItemCat.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItemCat.Tag.ToString());//<=====TAG CONTAINS ID================
            ParaVal.ItemGrp = txtItemGrp.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItemGrp.Tag.ToString());//<=====TAG CONTAINS ID================
            // Each display flag below is read from its checkbox through WinCntrl.ChkBoxVal. The
            // same list is repeated in the Save handler and mirrored by the load handler, so a new
            // column needs all three updated.
            ParaVal.DSeries = WinCntrl.ChkBoxVal(chkSeries);
            ParaVal.DVno = WinCntrl.ChkBoxVal(ChkVoucherNumber);
            ParaVal.DBillDate = WinCntrl.ChkBoxVal(ChkBillDate);
            ParaVal.DLedgerName = WinCntrl.ChkBoxVal(chkPartyName);
            ParaVal.DRouteName = WinCntrl.ChkBoxVal(chkRoute);
            ParaVal.DAreaName = WinCntrl.ChkBoxVal(chkArea);
            ParaVal.DLedgerCat = WinCntrl.ChkBoxVal(chkCustomerCategory);
            ParaVal.DLedgerGrp = WinCntrl.ChkBoxVal(chkCustomerGroup);
            ParaVal.DSalesMan = WinCntrl.ChkBoxVal(chkSalesMan);
            ParaVal.DDeliveryMan = WinCntrl.ChkBoxVal(chkDeliveryMan);
            ParaVal.DPriceListName = WinCntrl.ChkBoxVal(chkPriceList);
            ParaVal.DSalesAccountVal = WinCntrl.ChkBoxVal(chkItemTotal);
            ParaVal.DInvoiceTax = WinCntrl.ChkBoxVal(chkTaxTotal);
            ParaVal.DInvoiceLineDiscountTotalAmt = WinCntrl.ChkBoxVal(chkLineDiscountTotal);
            ParaVal.DInvoiceLineSchemeTotalAmt = WinCntrl.ChkBoxVal(chkLineSchemeTotal);
            ParaVal.DCash = WinCntrl.ChkBoxVal(chkIsCash);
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
            // TaxConfId is filled from a checkbox like the display flags, and the load handler
            // reads it back as a boolean.
            ParaVal.TaxConfId = WinCntrl.ChkBoxVal(chkItemTaxConf);
            ParaVal.DBillTotal = WinCntrl.ChkBoxVal(chkBillTotal);
            ParaVal.DPurchaseOrderNumber = WinCntrl.ChkBoxVal(chkPurchaseOrderNumber);
            ParaVal.DPurchaseOrderDate = WinCntrl.ChkBoxVal(chkPurchaseOrderDate);
            ParaVal.DGodown = WinCntrl.ChkBoxVal(chkGodown);
            // Clearing and unbinding first means that if the fetch throws, the grid is left empty
            // rather than showing the previous result.
            ResultData.Clear();
            ResultGrid.ItemsSource = null;
            ResultData= GetData.GetSalesReg(ParaVal);
            // With no rows, the grid stays unbound and focus does not move. With rows, the view is
            // bound and focus jumps to SearchData.
            if (ResultData.Rows.Count != 0)
            {
                ResultGrid.ItemsSource = ResultData.DefaultView;
                SearchData.Focus();
            }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Enter on SelectReport, with an item selected, loads that saved configuration into every
        /// filter box and checkbox. Other keys, or no selection, do nothing.
        /// </summary>
        private void SelectFirm_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && SelectReport.SelectedItem != null)
            {
                DataRowView row = (DataRowView)SelectReport.SelectedItem;
                MastDataViewEdit.Clear();
                // The "Id" column of the selected row must hold a boxed int for this cast to
                // succeed.
                MastDataViewEdit = GetData.GetSalesRegFilter((int)row["Id"]);
                // Every returned row is applied in turn, so with several rows the last one wins.
                // With none, the screen and the Save caption are left unchanged.
                foreach (DataRow drow in MastDataViewEdit.Rows)
                {
                    // The "Update" caption makes the next Save send UPDATE, together with the
                    // RptId stored on the next line.
                    cmdSaveReportConf.Content = "Update";
                    RptId = Convert.ToInt32(drow["Id"].ToString().Trim());
                    txtReportName.Text = drow["ReportName"].ToString().Trim();
                    txtSeries.Text= drow["Series"].ToString().Trim();
                    txtFromVno.Text = drow["FromVno"].ToString().Trim();
                    txtToVno.Text= drow["ToVno"].ToString().Trim();
                    // Each lookup box gets its id in Tag and its name in Text, which is the
                    // pairing Get Report and Save read back: a non-blank text with a numeric Tag.
                    txtArea.Tag = Convert.ToInt32(drow["AreaNameId"].ToString().Trim());
                    txtArea.Text = drow["AreaName"].ToString().Trim();
                    txtRoute.Tag = Convert.ToInt32(drow["RouteNameId"].ToString().Trim());
                    txtRoute.Text = drow["RouteName"].ToString().Trim();
                    txtCustomer.Tag = Convert.ToInt32(drow["LedgerId"].ToString().Trim());
                    txtCustomer.Text = drow["LedgerName"].ToString().Trim();
                    txtCustCat.Tag = Convert.ToInt32(drow["LedgerCat"].ToString().Trim());
                    txtCustCat.Text = drow["CustCatName"].ToString().Trim();
                    txtCustGroup.Tag = Convert.ToInt32(drow["LedgerGrp"].ToString().Trim());
                    txtCustGroup.Text = drow["CustGroupName"].ToString().Trim();
                    txtSalesMan.Tag = Convert.ToInt32(drow["SalesManCode"].ToString().Trim());
                    txtSalesMan.Text = drow["SalesMan"].ToString().Trim();
                    txtDeliveryMan.Tag = Convert.ToInt32(drow["DelManCode"].ToString().Trim());
                    txtDeliveryMan.Text = drow["DeliveryMan"].ToString().Trim();
                    txtPriceList.Tag = Convert.ToInt32(drow["Plist"].ToString().Trim());
                    txtPriceList.Text = drow["PriceListName"].ToString().Trim();
                    txtItem.Tag = Convert.ToInt32(drow["ItemId"].ToString().Trim());
                    txtItem.Text = drow["ItemName"].ToString().Trim();
                    txtItemCat.Tag = Convert.ToInt32(drow["ItemCat"].ToString().Trim());
                    txtItemCat.Text = drow["ItemCatName"].ToString().Trim();
                    txtItemGrp.Tag = Convert.ToInt32(drow["ItemGrp"].ToString().Trim());
                    txtItemGrp.Text = drow["ItemGroupName"].ToString().Trim();
                    // Convert.ToBoolean on the string form accepts "True" or "False" in any case,
                    // so each flag column must convert to one of those strings. The date pickers
                    // are not restored from the saved row.
                    chkSeries.IsChecked = Convert.ToBoolean(drow["DSeries"].ToString());
                    ChkVoucherNumber.IsChecked= Convert.ToBoolean(drow["DVno"].ToString());
                    ChkBillDate.IsChecked= Convert.ToBoolean(drow["DBillDate"].ToString());
                    chkPartyName.IsChecked= Convert.ToBoolean(drow["DLedgerName"].ToString());
                    chkRoute.IsChecked= Convert.ToBoolean(drow["DRouteName"].ToString());
                    chkArea.IsChecked= Convert.ToBoolean(drow["DAreaName"].ToString());
                    chkCustomerCategory.IsChecked= Convert.ToBoolean(drow["DLedgerCat"].ToString());
                    chkCustomerGroup.IsChecked= Convert.ToBoolean(drow["DLedgerGrp"].ToString());
                    chkSalesMan.IsChecked= Convert.ToBoolean(drow["DSalesMan"].ToString());
                    chkDeliveryMan.IsChecked= Convert.ToBoolean(drow["DDeliveryMan"].ToString());
                    chkPriceList.IsChecked= Convert.ToBoolean(drow["DPriceListName"].ToString());
                    chkItemTotal.IsChecked= Convert.ToBoolean(drow["DSalesAccountVal"].ToString());
                    chkTaxTotal.IsChecked= Convert.ToBoolean(drow["DInvoiceTax"].ToString());
                    chkLineDiscountTotal.IsChecked= Convert.ToBoolean(drow["DInvoiceLineDiscountTotalAmt"].ToString());
                    chkLineSchemeTotal.IsChecked= Convert.ToBoolean(drow["DInvoiceLineSchemeTotalAmt"].ToString());
                    chkIsCash.IsChecked= Convert.ToBoolean(drow["DCash"].ToString());
                    chkItemName.IsChecked= Convert.ToBoolean(drow["DItemName"].ToString());
                    chkItemMrp.IsChecked= Convert.ToBoolean(drow["DMRP"].ToString());
                    chkQuantity.IsChecked= Convert.ToBoolean(drow["DBaseUnitQty"].ToString());
                    chkItemRate.IsChecked= Convert.ToBoolean(drow["DBaseUnitRate"].ToString());
                    chkFreeQty.IsChecked= Convert.ToBoolean(drow["DFreeQty"].ToString());
                    chkItemRplQty.IsChecked= Convert.ToBoolean(drow["DRplQty"].ToString());
                    chkQtyInCase.IsChecked= Convert.ToBoolean(drow["DQtyIncase"].ToString());
                    chkQtyInNetWeight.IsChecked= Convert.ToBoolean(drow["DQtyInNetWeight"].ToString());
                    chkItemDiscPer.IsChecked= Convert.ToBoolean(drow["DLineDiscountPer"].ToString());
                    chkItemDiscAmt.IsChecked= Convert.ToBoolean(drow["DLineDiscountAmount"].ToString());
                    chkItemDiscTot.IsChecked= Convert.ToBoolean(drow["DLineDiscountAmountTot"].ToString());
                    chkItemSchPer.IsChecked= Convert.ToBoolean(drow["DLineSchemePer"].ToString());
                    chkItemSchAmt.IsChecked= Convert.ToBoolean(drow["DLineSchemeAmount"].ToString());
                    chkItemSchTot.IsChecked= Convert.ToBoolean(drow["DLineSchemeAmountTot"].ToString());
                    chkItemTaxableamt.IsChecked= Convert.ToBoolean(drow["DItemTaxable"].ToString());
                    chkItemTaxamt.IsChecked= Convert.ToBoolean(drow["DItemTax"].ToString());
                    chkLineWiseItemTotal.IsChecked= Convert.ToBoolean(drow["DLineTotal"].ToString());
                    chkItemCategory.IsChecked= Convert.ToBoolean(drow["DItemCatName"].ToString());
                    chkItemGroup.IsChecked= Convert.ToBoolean(drow["DItemGroupName"].ToString());
                    chkItemTaxConf.IsChecked= Convert.ToBoolean(drow["TaxConfId"].ToString());
                    chkBillTotal.IsChecked= Convert.ToBoolean(drow["DBillTotal"].ToString());
                    chkPurchaseOrderNumber.IsChecked= Convert.ToBoolean(drow["DPurchaseOrderNumber"].ToString());
                    chkPurchaseOrderDate.IsChecked= Convert.ToBoolean(drow["DPurchaseOrderDate"].ToString());
                    chkGodown.IsChecked= Convert.ToBoolean(drow["DGodown"].ToString());
                }
            }
        }

        /// <summary>
        /// Saves or updates the current configuration under the entered report name. With a blank
        /// name nothing happens.
        /// </summary>
        private void cmdSaveReportConf_Click_1(object sender, RoutedEventArgs e)
        {
            if (txtReportName.Text.ToString().Length != 0)
            {
                try
                {
                string Message = string.Empty;
                string ActionType=string.Empty;
                // Holds the Save button caption, which decides the action type further down.
                string CustomerCode=cmdSaveReportConf.Content.ToString();

                // Same screen-to-ParaVal mapping as Get Report, and it needs the same non-blank
                // text and numeric Tag pairs. ParaVal is what gets stored.
                ParaVal.Series = txtSeries.Text.ToString().Trim();
                ParaVal.FromVno = Convert.ToInt32(txtFromVno.Text.ToString().Trim().Length == 0 ? "0" : txtFromVno.Text.ToString().Trim());
                ParaVal.ToVno = Convert.ToInt32(txtToVno.Text.ToString().Trim().Length == 0 ? "0" : txtToVno.Text.ToString().Trim());
                ParaVal.FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
                ParaVal.ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
                ParaVal.AreaNameId = txtArea.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtArea.Tag.ToString());//<=====TAG CONTAINS ID================
                ParaVal.RouteNameId = txtRoute.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtRoute.Tag.ToString());//<=====TAG CONTAINS ID================
                ParaVal.LedgerId = txtCustomer.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtCustomer.Tag.ToString());//<=====TAG CONTAINS ID================
                ParaVal.LedgerCat = txtCustCat.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtCustCat.Tag.ToString());//<=====TAG CONTAINS ID================
                ParaVal.LedgerGrp = txtCustGroup.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtCustGroup.Tag.ToString());//<=====TAG CONTAINS ID================
                ParaVal.SalesManCode = txtSalesMan.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtSalesMan.Tag.ToString());//<=====TAG CONTAINS ID================
                ParaVal.DelManCode = txtDeliveryMan.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtDeliveryMan.Tag.ToString());//<=====TAG CONTAINS ID================
                ParaVal.Plist = txtPriceList.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtPriceList.Tag.ToString());//<=====TAG CONTAINS ID================
                ParaVal.ItemId = txtItem.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItem.Tag.ToString());//<=====TAG CONTAINS ID================
                ParaVal.ItemCat = txtItemCat.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItemCat.Tag.ToString());//<=====TAG CONTAINS ID================
                ParaVal.ItemGrp = txtItemGrp.Text.ToString().Trim().Length == 0 ? 0 : Convert.ToInt32(txtItemGrp.Tag.ToString());//<=====TAG CONTAINS ID================
                ParaVal.DSeries = WinCntrl.ChkBoxVal(chkSeries);
                ParaVal.DVno = WinCntrl.ChkBoxVal(ChkVoucherNumber);
                ParaVal.DBillDate = WinCntrl.ChkBoxVal(ChkBillDate);
                ParaVal.DLedgerName = WinCntrl.ChkBoxVal(chkPartyName);
                ParaVal.DRouteName = WinCntrl.ChkBoxVal(chkRoute);
                ParaVal.DAreaName = WinCntrl.ChkBoxVal(chkArea);
                ParaVal.DLedgerCat = WinCntrl.ChkBoxVal(chkCustomerCategory);
                ParaVal.DLedgerGrp = WinCntrl.ChkBoxVal(chkCustomerGroup);
                ParaVal.DSalesMan = WinCntrl.ChkBoxVal(chkSalesMan);
                ParaVal.DDeliveryMan = WinCntrl.ChkBoxVal(chkDeliveryMan);
                ParaVal.DPriceListName = WinCntrl.ChkBoxVal(chkPriceList);
                ParaVal.DSalesAccountVal = WinCntrl.ChkBoxVal(chkItemTotal);
                ParaVal.DInvoiceTax = WinCntrl.ChkBoxVal(chkTaxTotal);
                ParaVal.DInvoiceLineDiscountTotalAmt = WinCntrl.ChkBoxVal(chkLineDiscountTotal);
                ParaVal.DInvoiceLineSchemeTotalAmt = WinCntrl.ChkBoxVal(chkLineSchemeTotal);
                ParaVal.DCash = WinCntrl.ChkBoxVal(chkIsCash);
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
                // Replaces ResultData with a fresh query but leaves ResultGrid unbound, and
                // ReFreshScreen then clears its rows.
                ResultData.Clear();
                ResultGrid.ItemsSource = null;
                ResultData = GetData.GetSalesReg(ParaVal);

                // Only the exact caption "Save Report" gives SAVE, with RptId 0 from the last
                // refresh. Any other caption, such as "Update" after loading, gives UPDATE with
                // the loaded RptId.
                if(CustomerCode == "Save Report")
                {
                    ActionType = "SAVE";
                }
                else
                {
                    ActionType = "UPDATE"; 
                }

                Save.SaveSalesRegConFig(ParaVal, RptId, txtReportName.Text.ToString().Trim(), ActionType);
                // Refreshing afterwards returns to new-report mode and reloads the picker, so the
                // saved or renamed report appears in the list.
                ReFreshScreen();
                }
                catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }

        /// <summary>
        /// Exports ResultData as it stands, titled with the report name. The subtitle gives the
        /// picker dates in dd/MM/yyyy form.
        /// </summary>
        private void cmdExport_Click_1(object sender, RoutedEventArgs e)
        {
            string Msg = string.Empty;
            string StrReportName = txtReportName.Text.ToString();
            // An unset picker converts to DateTime.MinValue here, so the subtitle shows the
            // minimum date rather than failing.
            Msg = "From : " + Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy") + " To : " + Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy");
            // ResultData is converted to a recordset and handed to ExcelHelper with the
            // application path and the "Book1.xls" file name.
            Exc.RecordSetToExcel(Util.ConvertToRecordset(ResultData), HorizonMainClass.SftInfo.AppPath, "Book1.xls", StrReportName, Msg, true, false);
        }

        /// <summary>
        /// Prints ResultData through the "RptSalesRegister" template, with the picker date range
        /// and the entered report name as extra information. With no rows fetched since the last
        /// refresh, it prints an empty result.
        /// </summary>
        private void cmdPrint_Click(object sender, RoutedEventArgs e)
        {

            WindowsPrint Printer = new WindowsPrint();
            DataStructs.ReportProperties rptPro = new DataStructs.ReportProperties();
            rptPro.RptFromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate);
            rptPro.RptToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate);
            rptPro.ReportName = "Dynamic Sales Reports";
            rptPro.ReportTemplateName = "RptSalesRegister";
            rptPro.ReportAdditionalInfo  = txtReportName.Text.ToString(); ;
            Printer.PrintDynamicReport(ResultData, rptPro);
        }
        #endregion
    }
}
