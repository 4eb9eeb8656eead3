/*
 * A WPF window that gathers items into a grid for barcode label generation, saves their item, MRP
 * and barcode combinations, and can print labels. Rows arrive by three paths: a filter combo (all
 * items, category or group), the item search grid, whose picks add to the rows already loaded, and
 * the search grid behind txtSearchName, whose pick replaces the rows with that invoice's items.
 * Each path fills ItemData, and LoadGridData turns those rows into BarcodeGenViewModel objects in
 * GridData, bound to the grid of the selected tab. The save handler stores the checked rows,
 * prints through one of two printers chosen by company configuration, then ReFreshScreen resets
 * all shared ids and collections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmBarcodeCreation.xaml
    /// </summary>
    public partial class frmBarcodeCreation : HWindow
    {
        private WindowControlFlow WinCntrl = new WindowControlFlow();
        private FetchData GetData = new FetchData();
        private ExcelHelper Exc = new ExcelHelper();
        private SaveData Save = new SaveData();
        private HUtil Util = new HUtil();
        /// <summary>
        /// Source table for cmbFilterList; its contents depend on which filter radio button is
        /// checked.
        /// </summary>
        private DataTable ComboData = new DataTable();
        /// <summary>
        /// Holds the "Supplier" list shown in cmbPriceList.
        /// </summary>
        private DataTable ComboPlistData = new DataTable();
        /// <summary>
        /// Rows behind the search popups (DisplayGrid or DisplayItemsGrid), re-filtered as the user
        /// types in the bound text box.
        /// </summary>
        private DataTable DispGridData = new DataTable();
        /// <summary>
        /// Rows fetched for labelling; the item search path merges into it so picks accumulate,
        /// while the other paths clear or replace it.
        /// </summary>
        private DataTable ItemData = new DataTable();

        private string BarcodeTemplateName = string.Empty;
        /// <summary>
        /// Each filter handler zeroes ItemId, CatId and GrpId, then sets only the one matching the
        /// current mode. In the search grid path ItemId instead receives the value returned by
        /// DisplayGrid's Enter handling, which is passed to GetPurchInvItemDet.
        /// </summary>
        private int ItemId;
        private int CatId;
        private int GrpId;
        /// <summary>
        /// Set from cmbPriceList and used to restrict the list loaded when txtSearchName gets
        /// focus; zero when no supplier is chosen.
        /// </summary>
        private int SupplierId;
        /// <summary>
        /// Zero means no template is chosen, and the save handler then refuses to save.
        /// </summary>
        private int BarcodeTemplateId;
        /// <summary>
        /// Passed with the save button's caption to Util.ValidateRights before anything is saved.
        /// </summary>
        private string UserAccessLevel = "";

        /// <summary>
        /// Replaced rather than cleared on every reload, which is why each reload also reassigns
        /// the grids' ItemsSource.
        /// </summary>
        BarcodeGenCollection GridData = new BarcodeGenCollection();

        /// <summary>
        /// Prn prints by template id when TSPLBarcodePrinting is on; WPrn prints by template name
        /// otherwise.
        /// </summary>
        PrintClass Prn = new PrintClass();
        WindowsPrint WPrn = new WindowsPrint();

        /// <summary>
        /// ReFreshScreen does not read UserAccessLevel, so assigning it after the first refresh
        /// changes nothing in that refresh.
        /// </summary>
        public frmBarcodeCreation(string UserAccessLevel)
        {
            InitializeComponent();
            ReFreshScreen();
            this.UserAccessLevel = UserAccessLevel;
        }

        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        /// <summary>
        /// Returns the window to its starting state: control defaults, today's dates, an empty
        /// grid, no template, zeroed ids and reloaded template and supplier lists.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList gccl = new GetChildControlsList();
                // Applies WinCntrl defaults to each object GetChildren returns for MainGrid
                // (called with the argument 5).
                foreach (object c in gccl.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(c);
                }

                // These dates reach only the print table built in GetItemDet, as FromDate and
                // ToDate.
                DtpSrchFrom.DisplayDate = DateTime.Now;
                DtpSrchFrom.SelectedDate = DateTime.Now;
                DtpSrchTo.DisplayDate = DateTime.Now;
                DtpSrchTo.SelectedDate = DateTime.Now;

                GridData = new BarcodeGenCollection();
                DgPListDet.ItemsSource = GridData;

                BarcodeTemplateId = 0;
                BarcodeTemplateName = string.Empty;

                ItemData.Clear();

                // BarcodeTemplateId was just reset, so a template must be picked again before the
                // next save.
                cmbBarcodeTemplate.ItemsSource = GetData.GetInv_Name_Id_List("BarcodeTemplate", 0, 0, 0, 0).DefaultView;
                ComboPlistData = GetData.GetInv_Name_Id_List("Supplier", 0, 0, 0, 0);
                cmbPriceList.ItemsSource = ComboPlistData.DefaultView;

                SupplierId = 0;
                ItemId = 0;
                CatId = 0;
                GrpId = 0;

                DgPListDet.ItemsSource = GridData;
                DgItemWiseListDet1.ItemsSource = GridData;

                // cmbFilterList stays bound to this same table's DefaultView, so it shows no
                // entries until a filter option is checked again.
                ComboData.Clear();
            }
            catch (Exception ex)
            {
                // Logs the exception message with a "FullTypeName:MethodName" location; the other
                // handlers log the same way.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name.ToString(), true);
            }
        }

        /// <summary>
        /// Swaps the filter combo's list to "Items", "ICat" or "IGrp" by the checked radio button,
        /// zeroing the ids first so a choice made under another mode is not carried over.
        /// </summary>
        private void optFilter_Checked_1(object sender, RoutedEventArgs e)
        {
            ItemId = 0;
            CatId = 0;
            GrpId = 0;

            //Whole List 
            if (optAll.IsChecked == true)
            {
                ComboData = GetData.GetInv_Name_Id_List("Items", 0, 0, 0, 0);
                cmbFilterList.ItemsSource = ComboData.DefaultView;
            }

            //Category
            else if (optCategoryWise.IsChecked == true)
            {
                ComboData = GetData.GetInv_Name_Id_List("ICat", 0, 0, 0, 0);
                cmbFilterList.ItemsSource = ComboData.DefaultView;
            }

            //Group
            else if (optGroupWise.IsChecked == true)
            {
                ComboData = GetData.GetInv_Name_Id_List("IGrp", 0, 0, 0, 0);
                cmbFilterList.ItemsSource = ComboData.DefaultView;
            }
        }

        /// <summary>
        /// Loads rows for the chosen filter entry. Example: with category mode on and entry 7
        /// selected, CatId is 7, ItemId and GrpId stay 0, and GetItemDetForBarcode(0, 7, 0, flag)
        /// fills the grid. A null selection leaves all ids at zero and loads nothing.
        /// </summary>
        private void cmbFilterList_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            bool listAllMrp = false;
            ItemId = 0;
            CatId = 0;
            GrpId = 0;

            // IsChecked is a nullable bool; an unset state counts as false here.
            if (chkListAllMRP.IsChecked == true)
            {
                listAllMrp = true;
            }
            else
            {
                listAllMrp = false;
            }
            //Whole List 
            if (optAll.IsChecked == true)
            {
                if (cmbFilterList.SelectedValue != null)
                {
                    ItemData.Clear();
                    ItemId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
                    // With chkLItemWise checked the id is recorded but no rows are loaded here;
                    // rows then come from the item search grid.
                    if (chkLItemWise.IsChecked != true)
                    {
                        ItemData = GetData.GetItemDetForBarcode(ItemId, CatId, GrpId, listAllMrp);
                        LoadGridData(ItemData);
                    }

                }
            }

            //Category
            else if (optCategoryWise.IsChecked == true)
            {
                if (cmbFilterList.SelectedValue != null)
                {
                    ItemData.Clear();
                    CatId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
                    if (chkLItemWise.IsChecked != true)
                    {
                        ItemData = GetData.GetItemDetForBarcode(ItemId, CatId, GrpId, listAllMrp);
                        LoadGridData(ItemData);
                    }
                }
            }

            //Group
            else if (optGroupWise.IsChecked == true)
            {
                if (cmbFilterList.SelectedValue != null)
                {
                    ItemData.Clear();
                    GrpId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
                    if (chkLItemWise.IsChecked != true)
                    {
                        ItemData = GetData.GetItemDetForBarcode(ItemId, CatId, GrpId, listAllMrp);
                        LoadGridData(ItemData);
                    }
                }
            }
        }

        private void cmdSFlowExport_Click_1(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Prepares a text box when it gains focus: it clears the popup row count, selects the
        /// text, and for boxes bound to a data grid it loads the popup list.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    DisplayGrid.GridRowCount = 0;

                    HTextBox txt = (HTextBox)sender;
                    txt.IsEmpty = false;
                    txt.SelectAll();

                    if (txt.BoundToDataGrid)
                    {
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = txt.GridDataName;
                        // txtSearchName fills DisplayGrid from its GridDataName list, restricted
                        // by SupplierId; other bound boxes fill DisplayItemsGrid, restricted by
                        // CatId and GrpId.
                        if (txt.Name == "txtSearchName")
                        {
                            DispGridData = GetData.GetInv_Name_Id_List(txt.GridDataName, SupplierId, 0, 0, 0);
                            DisplayGrid.ItemsSource = DispGridData.DefaultView;
                            WinCntrl.FormatDisplayGrid(DisplayGrid);
                            // Applies the same filter that KeyPressHandler runs on each ordinary
                            // key.
                            WinCntrl.FilterDTableData(txt, DisplayGrid, DispGridData, "");
                        }
                        else
                        {
                            // Focusing the item search drops any rows already picked, because both
                            // ItemData and GridData are replaced. The grids are bound to the new,
                            // empty collection, so they show what a save would store.
                            DispGridData = GetData.GetInv_Name_Id_List(txt.GridDataName, CatId, GrpId, 0, 0);
                            ItemData.Clear();
                            GridData = new BarcodeGenCollection();
                            DgPListDet.ItemsSource = GridData;
                            DgItemWiseListDet1.ItemsSource = GridData;
                            DisplayItemsGrid.ItemsSource = DispGridData.DefaultView;
                            WinCntrl.FormatDisplayGrid(DisplayItemsGrid);
                            WinCntrl.FilterDTableData(txt, DisplayItemsGrid, DispGridData, "");
                        }
                    }
                    else
                    {
                        // Boxes not bound to a data grid empty the shared popup rows.
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name.ToString(), true);
            }
        }

        /// <summary>
        /// Enter, Backspace and Down go to WinCntrl's flow handlers with DisplayGrid; any other key
        /// on a bound HTextBox re-filters the popup rows.
        /// </summary>
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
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
                    HTextBox txt = (HTextBox)sender;
                    if (txt.BoundToDataGrid)
                    {
                        WinCntrl.FilterDTableData(txt, DisplayGrid, DispGridData, "");
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name.ToString(), true);
            }
        }

        /// <summary>
        /// Enter in DisplayItemsGrid adds the picked item's rows to ItemData and rebuilds the grid
        /// from all rows. For example, picking item A and then item B leaves rows for both. Enter
        /// in the other grid clears ItemData and loads the items returned by GetPurchInvItemDet.
        /// Backspace sends focus back to the matching search box.
        /// </summary>
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            bool ListAllMrp = false;
            HDataGrid dg = (HDataGrid)sender;

            if (chkListAllMRP.IsChecked == true)
            {
                ListAllMrp = true;
            }
            else
            {
                ListAllMrp = false;
            }
            try
            {
                if (e.Key == Key.Return)
                {
                    if (dg.Name == "DisplayItemsGrid")
                    {
                        int ReturnValue = 0;
                        // Marks the key as handled so the DataGrid does not also apply its own
                        // Enter row navigation.
                        e.Handled = true;
                        DisplayItemsGrid.GridContentName = "ItemWithFilter";
                        ReturnValue = WinCntrl.DataGridEnterKeyFlowHandler(txtSearchItem, DisplayItemsGrid);
                        ItemId = ReturnValue;
                        ItemData.Merge(GetData.GetItemDetForBarcode(ItemId, 0, 0, ListAllMrp));

                        LoadGridData(ItemData);
                    }
                    else
                    {
                        ItemData.Clear();
                        int ReturnValue = 0;
                        e.Handled = true;
                        DisplayGrid.GridContentName = "PurchaseBills";
                        ReturnValue = WinCntrl.DataGridEnterKeyFlowHandler(txtSearchName, DisplayGrid);
                        ItemId = ReturnValue;

                        ItemData = GetData.GetPurchInvItemDet(ItemId);

                        LoadGridData(ItemData);
                    }
                }
                else if (e.Key == Key.Back)
                {
                    // IsEnterKeyPressed is set on DisplayGrid whichever grid raised the key.
                    e.Handled = true;
                    DisplayGrid.IsEnterKeyPressed = true;
                    if (dg.Name == "DisplayItemsGrid")
                    {
                        txtSearchItem.Focus();
                    }
                    else
                    {
                        txtSearchName.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name.ToString(), true);
            }
        }

        /// <summary>
        /// Works as a reset button by rebuilding the whole screen.
        /// </summary>
        private void cmdStkLedgerExport_Click_1(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        /// <summary>
        /// Clears ItemData but does not rebuild GridData, so rows already shown stay until the next
        /// load.
        /// </summary>
        private void cmbPriceList_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            SupplierId = 0;
            if (cmbPriceList.SelectedValue != null)
            {
                ItemData.Clear();
                SupplierId = Convert.ToInt32(cmbPriceList.SelectedValue.ToString());
            }
        }

        /// <summary>
        /// Keeps both the id, used for TSPL printing and the save check, and the template name used
        /// by Windows printing.
        /// </summary>
        private void cmbBarcodeTemplate_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            BarcodeTemplateId = 0;
            if (cmbBarcodeTemplate.SelectedValue != null)
            {
                BarcodeTemplateId = Convert.ToInt32(cmbBarcodeTemplate.SelectedValue.ToString());
                BarcodeTemplateName = GetData.GetLabelTemplateName(BarcodeTemplateId);
            }
        }

        /// <summary>
        /// Builds a new GridData from every row of the given table and binds it only to the grid of
        /// tab 0 or tab 1. The direct casts need BarCode as long, PrintBarcode as bool, TaxConfId
        /// as int and the text columns as string; a DBNull or other type there throws. The
        /// parameter shadows the ItemData field.
        /// </summary>
        private void LoadGridData(DataTable ItemData)
        {
            GridData = new BarcodeGenCollection();

            if(MainTabMenu.SelectedIndex==0)
                DgPListDet.ItemsSource = GridData;
            else if(MainTabMenu.SelectedIndex==1)
                DgItemWiseListDet1.ItemsSource = GridData;

            foreach(DataRow dr in ItemData.Rows)
            {
                BarcodeGenViewModel bvm = new BarcodeGenViewModel();
                bvm.ItemId = Convert.ToInt32(dr["ItemId"].ToString());
                bvm.ItemName = (string)dr["ItemName"];
                bvm.MRP = Convert.ToDouble(dr["MRP"]);
                bvm.Qty = Convert.ToDouble(dr["Qty"]);
                bvm.BarCode = (long)dr["BarCode"];
                bvm.PrintBarcode = (bool)dr["PrintBarcode"];
                bvm.InputRate = Convert.ToDouble(dr["DefaultRate"]);
                bvm.ItemTaxConfId = (int)dr["TaxConfId"];
                bvm.PrintName = (string)dr["PrintName"];
                bvm.Discription = (string)dr["Discription"];
                
                // TaxConf and the other fields are assigned before CalculateValues is called on
                // the row.
                bvm.TaxConf = GetTaxConf(24, bvm.ItemId, bvm.ItemTaxConfId, "S");
                bvm.CalculateValues();

                GridData.Add(bvm);
            }
        }

        /// <summary>
        /// Builds a command string and passes it to PurchaseWindowTaxConf. Example: (24, 15, 3,
        /// "S") gives "GetItemTaxConfiguration 24, 15, 3,'S'".
        /// </summary>
        private DataTable GetTaxConf(int LedgerId = 0, int ItemID = 0, int TaxConfId = 1, string TransactionType = "P")
        {
            DataTable TaxConf = new DataTable();
            TaxConf = GetData.PurchaseWindowTaxConf("GetItemTaxConfiguration " + LedgerId.ToString() + ", " + ItemID.ToString() + ", " + TaxConfId.ToString() + ",'" + TransactionType + "'");
            return TaxConf;
        }

        /// <summary>
        /// Save handler. Checked rows are grouped by ItemId, MRP and BarCode, so two checked rows
        /// for item 15 at MRP 50 with one barcode save once, while a second MRP adds another row.
        /// Saving needs rights and a template; printing follows the save only when chkPrintBarcode
        /// is checked.
        /// </summary>
        private void cmdStkLedgerRefresh_Click_1(object sender, RoutedEventArgs e)
        {
            DataTable Dt = new DataTable();
            
            var anon = from b in GridData.AsEnumerable()
                    where b.PrintBarcode == true
                    group b by new { b.ItemId, Mrp = b.MRP, b.BarCode } into g
                    select new { g.Key.ItemId, g.Key.Mrp, g.Key.BarCode };

            Dt = Util.ToDataTable(anon.ToList());
            if (Util.ValidateRights(UserAccessLevel, cmdSave.Content.ToString()))
            {
                if (BarcodeTemplateId != 0)
                {
                    Save.SaveItemBarcode(Dt);

                    if (chkPrintBarcode.IsChecked == true)
                    {
                        if (HorizonMainClass.CompanyConfig.TSPLBarcodePrinting)
                        {
                            Prn.PrintBarcode(GetItemDet(), BarcodeTemplateId);
                        }
                        else
                        {
                            WPrn.PrintBarcode(GetItemDet(), BarcodeTemplateName);
                        }
                    }
                    // Resetting after a save empties the grid and clears the template choice, so
                    // each batch starts over.
                    ReFreshScreen();
                }
                else
                {
                    MessageBox.Show("Select Barcode Template");
                }
            }
            else
            {
                MessageBox.Show("Insufficient Rights");
            }
        }

        /// <summary>
        /// Builds the print table from checked rows, one row per grid line rather than grouped as
        /// in the save, with Qty and the two dates as dd/MM/yyyy. An unset date picker gives
        /// DateTime.MinValue, printed as "01/01/0001".
        /// </summary>
        private DataTable GetItemDet()
        {
            DataTable BarcodeData = new DataTable();

            var anon = from b in GridData.Where(b => b.PrintBarcode == true)
                       select new
                       {
                           SlNo = b.Slno,
                           ItemName = b.ItemName,
                           Mrp = b.MRP,
                           LineTotal = b.LineTotal,
                           Barcode = b.BarCode,
                           Qty = b.Qty,
                           PrintName = b.PrintName,
                           Description = b.Discription,
                           FromDate = Convert.ToDateTime(DtpSrchFrom.SelectedDate).ToString("dd/MM/yyyy"),
                           ToDate = Convert.ToDateTime(DtpSrchTo.SelectedDate).ToString("dd/MM/yyyy")
                       };

            BarcodeData = Util.ToDataTable(anon.ToList());
            return BarcodeData;
        }
    }
}
