/*
 * Lets a user pick a fixed price list, narrow it by item, category or group, edit its rows in a
 * grid and save them back. Ids are held in four fields that the selection handlers set and that
 * every GetFxdPriceListForEdit fetch reads, so what the grid shows depends on the latest price
 * list choice and filter. A text box can also drive a lookup grid whose Enter key sets the item id
 * and reloads. Saving projects the edited rows into a six-column table and sends it to
 * SaveItemPriceDetail, then ReFreshScreen resets all ids to 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;


namespace LanvoLor
{
    public partial class frmFxdPriceListEntry
    {
        WindowControlFlow WinCntrl = new WindowControlFlow();
        FetchData GetData = new FetchData();
        ExcelHelper Exc = new ExcelHelper();
        SaveData Save = new SaveData();
        HUtil Util = new HUtil();
        /// <summary>
        /// Source for cmbFilterList, reloaded with items, categories or groups depending on which
        /// filter option is checked.
        /// </summary>
        DataTable ComboData = new DataTable();
        DataTable ComboPlistData = new DataTable();
        /// <summary>
        /// Rows shown in the lookup DisplayGrid for the text box that has focus; filtered as the
        /// user types.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Rows of the selected price list that DgPListDet edits through its DefaultView; the save
        /// button reads its rows, so grid edits reach the save through this table.
        /// </summary>
        DataTable PListDataData = new DataTable();
        /// <summary>
        /// Only one of ItemId, CatId and GrpId is set by a filter choice; the filter handlers zero
        /// all three before setting one, so a fetch never combines two filters.
        /// </summary>
        int ItemId = 0;
        int CatId = 0;
        int GrpId = 0;
        /// <summary>
        /// 0 means no price list is chosen; the save button refuses to save in that state.
        /// </summary>
        int PlistId=0;
        private string UserAccessLevel = "";
        
        public frmFxdPriceListEntry(string UserAccessLevel)
        {
            InitializeComponent();
            // ReFreshScreen does not read UserAccessLevel, so assigning it afterwards has no
            // effect on the refresh.
            ReFreshScreen();
            this.UserAccessLevel= UserAccessLevel;

        }

        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs the same reset again once the window is loaded.
            ReFreshScreen();
        }
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList GetChildTextBox = new GetChildControlsList();
                // Looks through MainGrid's child controls, to a depth argument of 5, and resets
                // every text box found.
                IEnumerable<System.Windows.Controls.TextBox> CTextBox = GetChildTextBox.GetChildren(MainGrid, 5).OfType<System.Windows.Controls.TextBox>();
                foreach (var c in CTextBox)
                {
                    WinCntrl.ApplyDefaults(c);
                }

                // Clearing the rows also empties DgPListDet, which is bound to this table's view.
                PListDataData.Clear();
                ComboPlistData = GetData.GetInv_Name_Id_List("FxdPriceList", 0, 0, 0, 0);
                cmbPriceList.ItemsSource = ComboPlistData.DefaultView;
                // Resetting PlistId to 0 means a new price list must be chosen before the next
                // save.
                PlistId = 0;
                ItemId = 0;
                CatId = 0;
                GrpId = 0;

                ComboData.Clear();

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        private void optFilter_Checked_1(object sender, RoutedEventArgs e)
        {
            // Switching filter mode drops any previous id so the next fetch uses only the new
            // filter.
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
            // Each selection starts from zero ids; the branch below sets only the id that matches
            // the checked option, while PlistId keeps the current price list. For example,
            // choosing category 7 fetches with ItemId 0, CatId 7, GrpId 0.
            ItemId = 0;
            CatId = 0;
            GrpId = 0;

            if (optAll.IsChecked == true)
            {
                // A null SelectedValue, as when the list is cleared or reloaded, leaves the ids at
                // 0 and the grid unchanged.
                if (cmbFilterList.SelectedValue != null)
                {

                    PListDataData.Clear();
                    ItemId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
                    PListDataData = GetData.GetFxdPriceListForEdit(PlistId, ItemId, CatId, GrpId);
                    DgPListDet.ItemsSource = PListDataData.DefaultView;
                }
            }
            else if (optCategoryWise.IsChecked == true)
            {
                if (cmbFilterList.SelectedValue != null)
                {
                    PListDataData.Clear();
                    CatId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
                    PListDataData = GetData.GetFxdPriceListForEdit(PlistId, ItemId, CatId, GrpId);
                    DgPListDet.ItemsSource = PListDataData.DefaultView;
                }
            }
            else if (optGroupWise.IsChecked == true)
            {
                if (cmbFilterList.SelectedValue != null)
                {
                    PListDataData.Clear();
                    GrpId = Convert.ToInt32(cmbFilterList.SelectedValue.ToString());
                    PListDataData = GetData.GetFxdPriceListForEdit(PlistId, ItemId, CatId, GrpId);
                    DgPListDet.ItemsSource = PListDataData.DefaultView;
                }
            }

        }

        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    // Resets the lookup grid's row count before it is refilled for the newly
                    // focused box.
                    DisplayGrid.GridRowCount = 0;

                    HTextBox Httxt = (HTextBox)sender;
                    Httxt.IsEmpty = false;
                    Httxt.SelectAll();

                    if (Httxt.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = Httxt.GridDataName;

                        // The lookup list is narrowed by the current category and group ids, so a
                        // chosen category limits which names appear.
                        DispGridData = GetData.GetInv_Name_Id_List(Httxt.GridDataName, CatId, GrpId, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        // Applies the box's current text as the initial filter on the lookup rows.
                        WinCntrl.FilterDTableData(Httxt, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        DispGridData.Clear();
                    }

                }
            }
            catch (Exception ex)
            {        
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Enter, Backspace and Down go to the shared flow handlers; any other key refilters the
        /// lookup rows when the box is bound to the grid.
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
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData,"");
                }
                 else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else if (sender is HTextBox)
                {
                    HTextBox Httxt = (HTextBox)sender;
                    
                    if (Httxt.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(Httxt, DisplayGrid, DispGridData,"");
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }

        }


        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                // Finds the text box inside StkLedgerGrid whose lookup content name matches the
                // grid, so focus can return to it.
                HTextBox txt = WinCntrl.GetSourceTextbox(StkLedgerGrid, DisplayGrid.GridContentName);

                if (e.Key == Key.Return)
                {
                    PListDataData.Clear();
                    int SelectedVal = 0;
                    // Marks the key handled so the grid does not also act on Enter.
                    e.Handled = true;
                    SelectedVal = WinCntrl.DataGridEnterKeyFlowHandler(txt, DisplayGrid);
                    // The value picked in the lookup becomes the item filter; CatId and GrpId keep
                    // their earlier values and are passed to the fetch as well.
                    ItemId = SelectedVal;
                    PListDataData = GetData.GetFxdPriceListForEdit(PlistId, ItemId, CatId, GrpId);
                    DgPListDet.ItemsSource = PListDataData.DefaultView;
                    
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    // Flags the grid before focus returns to the source text box.
                    DisplayGrid.IsEnterKeyPressed = true;
                    txt.Focus();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        private void cmdStkLedgerRefresh_Click_1(object sender, RoutedEventArgs e)
        {
            DataTable DgData = new DataTable();

            // Projects each row to the six columns the save expects. Field<T> throws if a column's
            // type differs from the one named here or if a value is DBNull, and the catch-free
            // handler does not trap that.
            var m = from a in PListDataData.AsEnumerable()
                    select new
                    {
                        PlistId=a.Field<int>("PlistId"),
                        ItemId=a.Field<Int64>("ItemId"),
                        Mrp=a.Field<decimal>("Mrp"),
                        Rate=a.Field<decimal>("Rate"),
                        DiscountPercent=a.Field<decimal>("DiscountPercent"),
                        DiscountAmount=a.Field<decimal>("DiscountAmount")
                    };

            DgData = Util.ToDataTable(m.ToList());

            // Checks the user's rights against the save button's string form before anything is
            // written.
            if (Util.ValidateRights(UserAccessLevel, cmdSave.ToString()))
            {
                if (PlistId != 0)
                {
                    Save.SaveItemPriceDetail(DgData);
                    // Reloads the screen after saving, which clears the grid and resets PlistId,
                    // ItemId, CatId and GrpId to 0.
                    ReFreshScreen();
                }
                else
                {
                    MessageBox.Show("Please Select PriceList");
                }
            }
            else
            {
                MessageBox.Show("Insufficient Rights");
            }

        }

        private void cmdStkLedgerExport_Click_1(object sender, RoutedEventArgs e)
        {
            // Only resets the screen.
            ReFreshScreen();
        }

        private void cmbPriceList_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // Zeroed first so an empty selection leaves no price list chosen and saving is
            // refused.
            PlistId = 0;

            if (cmbPriceList.SelectedValue != null)
            {
                PListDataData.Clear();
                PlistId = Convert.ToInt32(cmbPriceList.SelectedValue.ToString());
                // Uses whatever item, category or group filter is already set, so switching price
                // lists keeps the current filter.
                PListDataData = GetData.GetFxdPriceListForEdit(PlistId, ItemId, CatId, GrpId); 
                DgPListDet.ItemsSource = PListDataData.DefaultView;

            }
        }
    }
}
