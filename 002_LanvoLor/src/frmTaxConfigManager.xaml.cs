/*
 * Runs a tax configuration window whose state lives in one TaxConfManagerViewModel, set as the
 * DataContext. ReFreshScreen builds that view model, and the constructor, the Loaded event and the
 * Clear button all call it. The components grid saves one component per row and then reloads the
 * list, while the configuration pane saves or deletes through TaxConfig.Save(). Pressing Enter in
 * the configuration list loads the selected configuration into a new TaxConfigurationViewModel. In
 * both grids Enter moves focus one cell right and wraps to the first column from the last one,
 * other non-arrow keys start an edit, and F2 opens the formula dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmTaxConfigManager.xaml
    /// </summary>
    public partial class frmTaxConfigManager
    {
        #region Local Variables

        public frmTaxConfigManager(string UserAccessLevel)
        {
            InitializeComponent();
            this.UserAccessLevel = UserAccessLevel;
            // The formula dialog that F2 opens from the details grid is attached to WindowGrid
            // once, here, before the first refresh.
            DlgFormulaGen.SetParent(this.WindowGrid);
            ReFreshScreen();
        }

        /// <summary>
        /// Replaced whole by each ReFreshScreen, never reset in place, so the handlers below always
        /// reach the current configuration and component list through this field.
        /// </summary>
        private TaxConfManagerViewModel TaxConfManager;
        private DataTable DispGridData = new DataTable();
        private DataTable MastDataViewEdit = new DataTable();
        private WindowControlFlow WinCntrl = new WindowControlFlow();
        private HUtil Util = new HUtil();
        private FetchData GetData = new FetchData();
        private SaveData Save = new SaveData();
        private string LstName = "";
        private string UserAccessLevel = "";
        private DataGridHelper Dg = new DataGridHelper();

        #endregion Local Variables

        #region Procedure

        public void ReFreshScreen()
        {
            // Start Exception block
            try
            {
                // A new view model, not a cleared one, drops every unsaved edit. Assigning it to
                // DataContext rebinds the whole window. If construction throws, the error is
                // logged and the previous DataContext stays.
                TaxConfManager = new TaxConfManagerViewModel(UserAccessLevel);
                DataContext = TaxConfManager;
            }
            // Copy the information to the exception variable
            catch (Exception ex)
            {
                // Show Error Message
                // Show Debug Message
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            finally
            {
                // Nothing
            }
        }

        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            // The constructor has already refreshed once, so on first display the window is
            // rebuilt from a fresh view model a second time.
            ReFreshScreen();
        }

        #endregion Procedure

        #region Event Handler

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // The row's Save button runs against the row it sits in, taken from the button's
            // data context as the component view model.
            TaxConfigurationComponentViewModel Component = ((FrameworkElement)sender).DataContext as TaxConfigurationComponentViewModel;
            if (Component != null && Component.Save())
            {
                MessageBox.Show("Component has been Saved");
            }
            // The list is reloaded whether the save succeeded, failed or never ran because the
            // sender carried no component view model.
            TaxConfManager.LoadTaxConfigComponents();
        }

        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            // TaxConfig.Save() decides success. On success the bound configuration is replaced by
            // an empty one, so the right-hand pane clears. On failure the edits stay on screen for
            // correction.
            // The Delete box turns the save of the loaded configuration into its delete.
            if (chkDelete.IsChecked == true) { TaxConfManager.TaxConfig.SaveMode = "DELETE"; }
            if (TaxConfManager.TaxConfig.Save())
            {
                MessageBox.Show("Configuration has been Saved");
                TaxConfManager.TaxConfig = new TaxConfigurationViewModel(UserAccessLevel);
            }
        }

        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        #region DataGrid Keyboard Handling

        private void TaxConfigComponents_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            string InputStr = string.Empty;
            int CellIndex = 0; int RowIndex = 0;
            // The row comes from the first selected cell, but the column comes from
            // Dg.GetFocusCell, and the target cell is then found from that row and column pair.
            if (TaxConfigComponents.SelectedCells.Count == 0) return;
            DataGridCell cell = Dg.GetCell(TaxConfigComponents.SelectedCells[0]);
            CellIndex = Dg.GetFocusCell(sender, e);
            RowIndex = Dg.GetRowIndex(cell);
            DataGridCell TempCell = Dg.GetCell(RowIndex, CellIndex, TaxConfigComponents);

            if (TempCell.Content is TextBox)
            { InputStr = ((TextBox)(TempCell.Content)).Text; }

            if (e.Key == Key.Return)
            {
                // Columns 0 to 3 step right and mark the key handled. For example, Enter on column
                // 2 selects and focuses column 3 of the same row. Column 4 wraps back to column 0.
                if (CellIndex >= 0 && CellIndex <= 3)
                {
                    e.Handled = true;
                    DataGridCell NewCell = Dg.GetCell(RowIndex, (CellIndex + 1), TaxConfigComponents);
                    NewCell.IsSelected = true;
                    NewCell.Focus();
                    return;
                }
                else if (CellIndex == 4)
                {
                    DataGridCell NewCell = Dg.GetCell(RowIndex, 0, TaxConfigComponents);
                    NewCell.IsSelected = true;
                    NewCell.Focus();
                    return;
                }
            }
            else if (e.Key != Key.Up && e.Key != Key.Down && e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up)
            {
                // Any key other than Enter and the arrows puts the grid into edit mode, so typing
                // lands in the current cell.
                TaxConfigComponents.BeginEdit();
            }
        }

        private void TaxConfig_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter with nothing selected in the configuration list does nothing.
                NameIdListObj SelectedItem = TaxConfig.SelectedItem as NameIdListObj;
                if (SelectedItem == null) return;
                // The view model is built from the selected Id, and the displayed name is then
                // copied from the list entry itself.
                TaxConfManager.TaxConfig = new TaxConfigurationViewModel(UserAccessLevel, SelectedItem.Id);
                TaxConfManager.TaxConfig.TaxConfigurationName = SelectedItem.Name;
            }
        }

        private void TaxConfigDetails_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            DataGrid SenderGrid = (DataGrid)sender;

            string InputStr = string.Empty;
            int CellIndex = 0; int RowIndex = 0;
            if (SenderGrid.SelectedCells.Count == 0) return;
            DataGridCell cell = Dg.GetCell(SenderGrid.SelectedCells[0]);
            CellIndex = Dg.GetFocusCell(sender, e);
            RowIndex = Dg.GetRowIndex(cell);

            DataGridCell TempCell = Dg.GetCell(RowIndex, CellIndex, SenderGrid);

            if (TempCell.Content is TextBox)
            { InputStr = ((TextBox)(TempCell.Content)).Text; }

            if (e.Key == Key.Return)
            {
                // The same step-right rule as the components grid, over nine columns. Columns 0 to
                // 7 advance one cell, and column 8 wraps to column 0.
                if (CellIndex >= 0 && CellIndex <= 7)
                {
                    e.Handled = true;
                    DataGridCell NewCell = Dg.GetCell(RowIndex, (CellIndex + 1), SenderGrid);
                    NewCell.IsSelected = true;
                    NewCell.Focus();
                    return;
                }
                else if (CellIndex == 8)
                {
                    DataGridCell NewCell = Dg.GetCell(RowIndex, 0, SenderGrid);
                    NewCell.IsSelected = true;
                    NewCell.Focus();
                    return;
                }
            }
            else if (e.Key == Key.F2)
            {
                // F2 acts only on column index 2, whose selected row gets the assessable value
                // formula. F2 on any other column does nothing and does not start an edit.
                if (CellIndex == 2)
                {
                    TaxConfigurationDetailViewModel TaxCompFormulaRow = (TaxConfigurationDetailViewModel)SenderGrid.SelectedItem;
                    ObservableCollection<TaxConfigurationDetailViewModel> AllCompRows = new ObservableCollection<TaxConfigurationDetailViewModel>();
                    // The cast expects ItemsSource to be an ObservableCollection of detail view
                    // models. Any other source throws here, and nothing in this handler catches
                    // it.
                    AllCompRows = (ObservableCollection<TaxConfigurationDetailViewModel>)SenderGrid.ItemsSource;

                    List<int> ConfComponents = new List<int>();
                    // The component ids of every detail row, including the row being edited,
                    // become the variables the formula dialog offers.
                    ConfComponents = (from C in AllCompRows.AsEnumerable() select C.TaxComponentId).ToList();
                    TaxConfVariableList V = new TaxConfVariableList(GetData.GetTaxConfigComponentsList(ConfComponents));

                    string RetVal = DlgFormulaGen.ShowHandlerDialog("", V);
                    // An empty return from the dialog leaves the row's existing formula untouched.
                    if (RetVal != "")
                    { TaxCompFormulaRow.AssesableValueFormula = RetVal; }
                }
            }
            else if (e.Key != Key.Up && e.Key != Key.Down && e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up)
            {
                SenderGrid.BeginEdit();
            }
        }

        #endregion DataGrid Keyboard Handling

        #endregion Event Handler
    }
}
