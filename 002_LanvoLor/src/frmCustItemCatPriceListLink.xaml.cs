/*
 * Edits link records that tie together one value from each of three combo boxes, filled from the
 * "Customer", "ICatP" and "PriceList" lists, on a screen with a lookup grid. ReFreshScreen runs on
 * load and on Clear; it resets the controls, refills the grid and combos, shows a new code and
 * captions the button "Save". A grid-bound text box loads its list into DisplayGrid when it gets
 * focus, typing filters that list, and Enter on a row loads the record and changes the caption to
 * "Update". cmdSave_Click derives a save mode from the caption and the Delete box, checks rights,
 * saves and refreshes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Media.Effects;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using MahApps.Metro.Controls;
using System.Windows.Media.Animation;
namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmCustItemCatPriceListLink.xaml
    /// </summary>
    public partial class frmCustItemCatPriceListLink : HWindow
    {
        #region "  Variables  "

        /// <summary>
        /// Lookup rows shown in DisplayGrid for the focused bound text box; it is replaced on each
        /// such focus.
        /// </summary>
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Rows fetched for the record chosen in the grid, copied into the controls by
        /// LoadScreenData.
        /// </summary>
        DataTable MastDataViewEdit = new DataTable();

        WindowControlFlow WinCntrl = new WindowControlFlow();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();
        string LstName = "";
        DataStructs.EntityWithParentStruct SaveItemCat;
        /// <summary>
        /// Access level checked by Util.ValidateRights against the command name on every save
        /// click.
        /// </summary>
        string UserAccessLevel = "";
        #endregion
        #region "  Constructor  "

        public frmCustItemCatPriceListLink(string UserAccessLevel)
        {
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
        }
        #endregion
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            string CmdName = "";
            int Id = 0;
            int Cust = 1;
            int PList = 1;
            int ItemCat = 1;
            string SaveMode=string.Empty;
            // The caption picks the mode: "Save" inserts, and any other caption, such as "Update"
            // after a record is loaded, updates.
            CmdName = cmdSave.Content.ToString();
            try
            {
           
            // All three selections are required; otherwise the click does nothing, with no message
            // and no refresh.
            if (cmbCust.SelectedValue != null && cmbPList.SelectedValue != null && cmbItemCat.SelectedValue != null)
            {
                // LoadScreenData sets Tag to the loaded record's id; if Tag is null,
                // Convert.ToInt32 returns 0.
                Id = Convert.ToInt32(txtCode.Tag);
                Cust = Convert.ToInt32(cmbCust.SelectedValue.ToString());
                PList = Convert.ToInt32(cmbPList.SelectedValue.ToString());
                ItemCat = Convert.ToInt32(cmbItemCat.SelectedValue.ToString());



                if (CmdName == "Save")
                {
                    SaveMode = "SAVE";
                }
                else
                {
                    SaveMode = "UPDATE";
                }

                // A ticked Delete box overrides the caption's mode, but CmdName keeps the caption.
                if (this.chkDelete.IsChecked == true)
                {
                    SaveMode = "DELETE";
                }


                // The rights check is given "Delete" in delete mode, and otherwise the caption,
                // "Save" or "Update".
                if (Util.ValidateRights(UserAccessLevel, SaveMode == "DELETE" ? "Delete" : CmdName.ToString()))
                {
                    // The save call takes the item category before the price list, in a different
                    // order from the reads above.
                    Save.SaveCustItemCatPListLink(Id, Cust, ItemCat, PList, SaveMode);

                }
                else
                    System.Windows.MessageBox.Show("Insufficient Rights");

                // The refresh runs even when rights are refused, clearing the selections.
                ReFreshScreen();
                }
            }
            catch (Exception ex)
            {
                // Messages starting with "##" are shown to the user; any other exception is only
                // logged with this class and method name.
                if (ex.Message.ToString().Substring(0, 2) == "##")
                {
                    System.Windows.MessageBox.Show(ex.Message.ToString());
                }
                else
                    Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        private void KeyPressHandler(object sender, KeyEventArgs e)
        { // For KeyBoard
            try
            {
                // Navigation keys go to their handlers; every other key on a grid-bound text box
                // re-filters DispGridData by its text.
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
                    HTextBox txtItem = (HTextBox)sender;
                    if (txtItem.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData(txtItem, DisplayGrid, DispGridData, "");
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    // Resets the grid row count, marks the box as not empty and selects its text
                    // so new typing replaces it.
                    DisplayGrid.GridRowCount = 0;
                    HTextBox txtItem = (HTextBox)sender;
                    txtItem.IsEmpty = false;
                    txtItem.SelectAll();
                    if (txtItem.BoundToDataGrid == true)
                    {
                        DispGridData.Clear();

                        // Recording the list name lets the grid key handler find the source box
                        // and lets LoadScreenData fetch from the right list.
                        DisplayGrid.GridContentName = txtItem.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(txtItem.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData(txtItem, DisplayGrid, DispGridData, "");
                    }
                    else
                    {
                        // Boxes not bound to the grid empty the list so old rows are not filtered
                        // later.
                        DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList GtChld = new GetChildControlsList();
                // Each child control gathered from MainGrid is put back to its default state.
                List<object> MyControls = GtChld.GetChildren(MainGrid, 5);
                foreach (var item in MyControls)
                {
                    WinCntrl.ApplyDefaults(item);
                }
                // The grid and the new code both use "CustItemPriceLink", and all three combos are
                // refilled.
                this.DisplayGrid.ItemsSource = GetData.GetInv_Name_Id_List("CustItemPriceLink", 0, 0, 0, 0).DefaultView;
                this.cmbCust.ItemsSource = GetData.GetInv_Name_Id_List("Customer", 0, 0, 0, 0).DefaultView;
                this.cmbItemCat.ItemsSource = GetData.GetInv_Name_Id_List("ICatP", 0, 0, 0, 0).DefaultView;
                this.cmbPList.ItemsSource = GetData.GetInv_Name_Id_List("PriceList", 0, 0, 0, 0).DefaultView;
                // This text is only shown; saves send the id held in txtCode.Tag.
                this.txtCode.Text = GetData.GetMast_NewId("CustItemPriceLink");
                // Resetting the caption makes the next save an insert until a grid row is loaded.
                this.cmdSave.Content = "Save";
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                // The source box is looked up in AddDataGrid by the name GotFocusHandler stored.
                HTextBox txtItem = WinCntrl.GetSourceTextbox(AddDataGrid, DisplayGrid.GridContentName);
                if (e.Key == Key.Return)
                {
                    int Id = 0;
                    // Handling Enter here stops the grid acting on the key itself.
                    e.Handled = true;
                    Id = WinCntrl.DataGridEnterKeyFlowHandler(txtItem, DisplayGrid);
                    // A returned Id of 0 means no row was chosen, so nothing is loaded.
                    if (Id != 0)
                    {
                        LoadScreenData(Convert.ToInt32(Id), DisplayGrid.GridContentName);
                        this.cmdSave.Content = "Update";
                        // Clearing the content name ends this lookup before focus leaves the
                        // source box.
                        DisplayGrid.GridContentName = String.Empty;
                        txtItem.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true;
                    // Backspace flags the grid and returns focus to the source box.
                    DisplayGrid.IsEnterKeyPressed = true;
                    txtItem.Focus();


                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        private void LoadScreenData(int Id, string GridContent)
        {
            try
            {
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1, 24, 1);

                // Every row overwrites the controls, so the last row wins and an empty result
                // leaves the form unchanged; an id of "5 " gives Tag 5 and text "5".
                foreach (DataRow dRow in MastDataViewEdit.Rows)
                {
                    txtCode.Tag = Convert.ToInt32(dRow["CustProdCatWisePlistLinkId"].ToString());
                    txtCode.Text = dRow["CustProdCatWisePlistLinkId"].ToString().Trim();
                    // Each combo is selected by the row's trimmed id text, LedgerId for the
                    // customer combo.
                    cmbCust.SelectedValue = dRow["LedgerId"].ToString().Trim();
                    cmbPList.SelectedValue = dRow["PriceListId"].ToString().Trim();
                    cmbItemCat.SelectedValue = dRow["ItemCatId"].ToString().Trim();

                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }
        }

        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            // Clear repeats the window-load steps: rebuild the screen, then focus txtCode.
            ReFreshScreen();
            txtCode.Focus();
        }

        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
            txtCode.Focus();
        }
    }
}
