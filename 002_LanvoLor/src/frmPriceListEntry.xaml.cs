/*
 * Edits item prices within a chosen price list. The price-list combo, the filter options and
 * filter combo, and the item lookup grid each set the shared PlistId, ItemId, CatId and GrpId
 * fields. Each change reloads PListDataData from GetPriceListForEdit with all four values and
 * binds it to DgPListDet. cmdStkLedgerRefresh_Click_1 projects those rows into a typed table and,
 * if the user has the rights, saves it with SaveItemPriceDetail and then refreshes. Print and
 * export both use the same table when it has rows, and ReFreshScreen resets the controls and ids
 * and reloads the price lists.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using System.Data;
using System.Reflection;

namespace LanvoLor
{
    public partial class frmPriceListEntry : HWindow
    {
        /// <summary>
        /// Source for cmbFilterList; reloaded with items, categories or groups depending on which
        /// filter option is checked.
        /// </summary>
        private DataTable ComboData = new DataTable(); //Combo box Data
        /// <summary>
        /// Source for cmbPriceList, reloaded on every ReFreshScreen.
        /// </summary>
        private DataTable ComboPlistData = new DataTable(); //Combo box Data
        private DataTable DispGridData = new DataTable();   //Within Page Function Call
        /// <summary>
        /// The price rows shown in DgPListDet; the same table is used by save, print and export.
        /// </summary>
        private DataTable PListDataData = new DataTable();
        private WindowControlFlow WinCntrl = new WindowControlFlow();
        private FetchData GetData = new FetchData();
        private ExcelHelper Exc = new ExcelHelper();
        private SaveData Save = new SaveData();
        private HUtil Util = new HUtil();
        /// <summary>
        /// These ids are passed unchanged to GetPriceListForEdit. The filter handlers zero all
        /// three before setting one, but the lookup grid sets ItemId and keeps CatId and GrpId.
        /// </summary>
        int ItemId = 0;
        int CatId = 0;
        int GrpId = 0;
        /// <summary>
        /// Set from the price-list combo; it is 0 until a list is picked and again after a refresh.
        /// </summary>
        int PlistId = 0;
        private string UserAccessLevel = "";
        public frmPriceListEntry(string UserAccessLevel)
        {
            InitializeComponent();
            // Runs before UserAccessLevel is assigned; ReFreshScreen does not read it, and it runs
            // again on Loaded.
            ReFreshScreen();
            this.UserAccessLevel = UserAccessLevel;
        }
        #region Page Events
        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }
        // Refresh Screen
        public void ReFreshScreen()
        {
            // Resets MainGrid's child controls, empties the bound detail rows and reloads the
            // price lists.
            try
            {
            //Clear All Controls
            GetChildControlsList ControlList = new GetChildControlsList();
            foreach (object item in ControlList.GetChildren(this.MainGrid, 5))
            {
                WinCntrl.ApplyDefaults(item);
            }

            PListDataData.Clear();
            ComboPlistData = GetData.GetInv_Name_Id_List("PriceList", 0, 0, 0, 0);
            cmbPriceList.ItemsSource = ComboPlistData.DefaultView;
            // All ids go back to 0 so no earlier selection carries into the next
            // GetPriceListForEdit call.
            PlistId = 0;
            ItemId = 0; CatId = 0; GrpId = 0;
            ComboData.Clear();
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }

        }
        #endregion
        #region Form Events
        /// <summary>
        /// Only reloads the filter combo, from the "Items", "ICat" or "IGrp" list; the detail grid
        /// is not reloaded until a filter value is picked.
        /// </summary>
        private void optFilter_Checked_1(object sender, RoutedEventArgs e)
        {
            ItemId = 0; CatId = 0; GrpId = 0;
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

        /// <summary>
        /// All three ids are cleared first, then only the one that matches the checked option is
        /// set. For example, with the category option and a selected value of 7, the call is
        /// GetPriceListForEdit(PlistId, 0, 7, 0). A null selection, such as after the source
        /// changes, leaves the ids at zero and the grid unchanged.
        /// </summary>
        private void cmbFilterList_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {

            ItemId = 0; CatId = 0; GrpId = 0;

            if (optAll.IsChecked == true)
            {
                if (cmbFilterList.SelectedValue != null)
                {
                    PListDataData.Clear();
                    ItemId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
                    PListDataData = GetData.GetPriceListForEdit(PlistId, ItemId, CatId, GrpId);
                    DgPListDet.ItemsSource = PListDataData.DefaultView;
                }
                return;
            }
            else if (optCategoryWise.IsChecked == true)
            {
                if (cmbFilterList.SelectedValue != null)
                {
                    PListDataData.Clear();
                    CatId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
                    PListDataData = GetData.GetPriceListForEdit(PlistId, ItemId, CatId, GrpId);
                    DgPListDet.ItemsSource = PListDataData.DefaultView;
                }
                return;
            }
            else if (optGroupWise.IsChecked == true)
            {
                if (cmbFilterList.SelectedValue != null)
                {
                    PListDataData.Clear();
                    GrpId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
                    PListDataData = GetData.GetPriceListForEdit(PlistId, ItemId, CatId, GrpId);
                    DgPListDet.ItemsSource = PListDataData.DefaultView;
                }
                return;
            }
        }

        private void cmdSFlowExport_Click_1(object sender, RoutedEventArgs e)
        {

        }
        #region "Key Events"
        /// <summary>
        /// Passes the current CatId and GrpId to GetInv_Name_Id_List, so the lookup list is fetched
        /// for the active category or group.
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
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = txt.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(txt.GridDataName, CatId, GrpId, 0, 0);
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
        /// <summary>
        /// Enter, Backspace and Down are handed to WindowControlFlow for DisplayGrid. Other keys
        /// filter the list from the text of a bound box, with no extra filter.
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
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData,"");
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
        #endregion
        #region "Display Grid KeyPress"
        //Display Item
        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                // The text box that opened the grid is found in StkLedgerGrid by the grid's
                // GridContentName.
                HTextBox source = WinCntrl.GetSourceTextbox(StkLedgerGrid, this.DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    PListDataData.Clear();
                    int id = 0;
                    e.Handled = true;
                    id = WinCntrl.DataGridEnterKeyFlowHandler(source, DisplayGrid);
                    // The id is used even when it is 0. CatId and GrpId are kept, so the item is
                    // looked up within the current category or group filter.
                    ItemId = id;
                    PListDataData = GetData.GetPriceListForEdit(PlistId, ItemId, CatId, GrpId);
                    DgPListDet.ItemsSource = PListDataData.DefaultView;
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
        #endregion
        #endregion
        #region Stk Ledger Events

        private void cmdStkLedgerRefresh_Click_1(object sender, RoutedEventArgs e)
        {
            System.Data.DataTable dt = new DataTable();
            // Field<T> needs each column's exact stored type (int PlistId, long ItemId, decimal
            // amounts) and throws InvalidCastException on a mismatch; an empty amount is taken as 0.
            var result = from r in PListDataData.AsEnumerable()
                         select new
                         {
                             PlistId = r.Field<int>("PlistId"),
                             ItemId = r.Field<long> ("ItemId"),
                             Mrp = r.Field<decimal?>("Mrp") ?? 0m,
                             Rate = r.Field<decimal?>("Rate") ?? 0m,
                             DiscountPercent = r.Field<decimal?>("DiscountPercent") ?? 0m,
                             DiscountAmount = r.Field<decimal?>("DiscountAmount") ?? 0m,
                         };
            // Util.ToDataTable turns the projected rows into the table handed to
            // SaveItemPriceDetail.
            dt = Util.ToDataTable(result.ToList());
            if (Util.ValidateRights(UserAccessLevel, this.cmdSave.ToString()))
            {
                Save.SaveItemPriceDetail(dt);
                // A successful save refreshes the screen, which empties the grid and resets every
                // id and selection.
                ReFreshScreen();
            }
            else
            {
                MessageBox.Show("Insufficient Rights");
            }

        }
        #endregion
        #region "Export Button Event' 
        private void cmdStkLedgerExport_Click_1(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }
        #endregion

        /// <summary>
        /// Only PlistId changes; the current item, category or group ids stay, so the new list is
        /// shown through the same filter. A null selection leaves PlistId at 0 and the grid
        /// unchanged.
        /// </summary>
        private void cmbPriceList_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            PlistId = 0;
            if (cmbPriceList.SelectedValue != null)
            {
                PListDataData.Clear();
                PlistId = Convert.ToInt32(cmbPriceList.SelectedValue.ToString());
                PListDataData = GetData.GetPriceListForEdit(PlistId, ItemId, CatId, GrpId);
                DgPListDet.ItemsSource = PListDataData.DefaultView;
            }
        }
        /// <summary>
        /// Print Button Enevt
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmdPrint_Click_1(object sender, RoutedEventArgs e)
        {
            // Printing happens only when the default view has rows. The table is named "Pricelist"
            // before it is passed to the report.
            if (PListDataData.DefaultView.Count != 0)
            {
                WindowsPrint PrintTheReport = new WindowsPrint();
                PListDataData.TableName = "Pricelist";
                PrintTheReport.PrintPriceListRpt(PListDataData);
            }
        }
        /// <summary>
        /// Button Export to Excel 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmdExport_Click(object sender, RoutedEventArgs e)
        {
            // Exporting happens only when there are rows. The table is converted to a recordset
            // and written as "Book1.xls" under the application path.
            if (PListDataData.DefaultView.Count != 0)
            {
                ExcelHelper Excel = new ExcelHelper();
                Excel.RecordSetToExcel(Util.ConvertToRecordset(PListDataData), HorizonMainClass.SftInfo.AppPath, "Book1.xls", "", "", true, false);
            }
        }
    }
}
