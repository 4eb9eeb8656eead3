using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LanvoLor
{
    /// <summary>
    /// The keyboard flow the screens share. A grid-bound HTextBox lists its GridDataName list in
    /// a lookup HDataGrid (column 0 the name, column 1 the id), filtered as the user types; Down
    /// (or Enter while rows are listed) goes into the grid, Enter there puts the row's name in the
    /// box's Text and its id in its Tag. Enter elsewhere moves to the next control; Back in an
    /// emptied box moves to the previous one. IsEnterKeyPressed marks a key that went down in the
    /// grid, so its key-up in the box is not taken as typing.
    /// </summary>
    public class WindowControlFlow
    {
        HUtil Util = new HUtil();

        public void ControlEnterKeyFlowHandler(object sender, HDataGrid DisplayGrid)
        {
            if (DisplayGrid.IsEnterKeyPressed)
            {
                DisplayGrid.IsEnterKeyPressed = false;
                return;
            }
            HTextBox TxtBox = sender as HTextBox;
            HCheckBox ChkBox = sender as HCheckBox;
            if (TxtBox != null && TxtBox.BoundToDataGrid && DisplayGrid.GridRowCount > 0)
            {
                FocusGrid(DisplayGrid);
            }
            else if (ChkBox != null && ChkBox.Accepts_Return)
            {
                ChkBox.IsChecked = ChkBox.IsChecked != true;
            }
            else if (sender is UIElement)
            {
                ((UIElement)sender).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        public void ControlBackKeyFlowHandler(object sender, HDataGrid DisplayGrid, DataTable DispGridData, string FilterStr = "")
        {
            if (DisplayGrid.IsEnterKeyPressed)
            {
                DisplayGrid.IsEnterKeyPressed = false;
                return;
            }
            HTextBox TxtBox = sender as HTextBox;
            if (TxtBox == null)
            {
                if (sender is UIElement)
                {
                    ((UIElement)sender).MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                }
                return;
            }
            if (TxtBox.Text == "")
            {
                if (TxtBox.IsEmpty)
                {
                    TxtBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                    return;
                }
                TxtBox.IsEmpty = true;
            }
            if (TxtBox.BoundToDataGrid)
            {
                FilterDTableData(TxtBox, DisplayGrid, DispGridData, FilterStr);
            }
        }

        public void ControlDownArrowFlowHandler(object sender, HDataGrid DisplayGrid, DataTable DispGridData)
        {
            HTextBox TxtBox = sender as HTextBox;
            if (TxtBox != null && TxtBox.BoundToDataGrid && DisplayGrid.GridRowCount > 0)
            {
                FocusGrid(DisplayGrid);
            }
        }

        /// <summary>
        /// Takes the grid's current row into the source box and moves on past the box. Returns the
        /// row's id, or 0 when no row is current.
        /// </summary>
        public int DataGridEnterKeyFlowHandler(HTextBox SourceTextBox, HDataGrid DisplayGrid)
        {
            DataRowView SelRow = (DisplayGrid.CurrentCell.Item as DataRowView) ?? (DisplayGrid.SelectedItem as DataRowView);
            if (SelRow == null || SourceTextBox == null)
            {
                return 0;
            }
            SourceTextBox.Text = SelRow.Row[0].ToString().Trim();
            SourceTextBox.Tag = SelRow.Row[1].ToString().Trim();
            DisplayGrid.IsEnterKeyPressed = true;
            DisplayGrid.GridRowCount = 0;
            SourceTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            return Convert.ToInt32(SelRow.Row[1]);
        }

        /// <summary>
        /// Shows the rows that match the box: FilterStr when given, otherwise the box's text in the
        /// list's ListName column (or its first column).
        /// </summary>
        public void FilterDTableData(HTextBox TxtBox, HDataGrid DisplayGrid, DataTable DispGridData, string FilterStr = "")
        {
            if (FilterStr == "")
            {
                if (DispGridData.Columns.Contains("ListName"))
                {
                    FilterStr = "ListName like '%" + Util.Listname(TxtBox.Text ?? "") + "%'";
                }
                else if (DispGridData.Columns.Count > 0)
                {
                    FilterStr = "[" + DispGridData.Columns[0].ColumnName + "] like '%" + EscapeLike(TxtBox.Text ?? "") + "%'";
                }
            }
            DispGridData.DefaultView.RowFilter = FilterStr;
            DisplayGrid.ItemsSource = DispGridData.DefaultView;
            DisplayGrid.GridRowCount = DispGridData.DefaultView.Count;
            if (DisplayGrid.GridRowCount > 0)
            {
                DisplayGrid.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Shows the name column across the grid and hides the id (column 1) and ListName.
        /// </summary>
        public void FormatDisplayGrid(HDataGrid DisplayGrid)
        {
            for (int i = 0; i < DisplayGrid.Columns.Count; i++)
            {
                DataGridColumn Col = DisplayGrid.Columns[i];
                if (i == 1 || Convert.ToString(Col.Header) == "ListName")
                {
                    Col.Visibility = Visibility.Collapsed;
                }
            }
            if (DisplayGrid.Columns.Count > 0)
            {
                DisplayGrid.Columns[0].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            }
        }

        /// <summary>
        /// The grid-bound box under Parent whose GridDataName is GridContentName.
        /// </summary>
        public HTextBox GetSourceTextbox(DependencyObject Parent, string GridContentName)
        {
            GetChildControlsList ChildList = new GetChildControlsList();
            foreach (object Child in ChildList.GetChildren(Parent, ControlTypeFlags.AllControls))
            {
                HTextBox TxtBox = Child as HTextBox;
                if (TxtBox != null && TxtBox.GridDataName == GridContentName)
                {
                    return TxtBox;
                }
            }
            return null;
        }

        /// <summary>
        /// Puts a control back to its state for a new entry.
        /// </summary>
        public void ApplyDefaults(object Control)
        {
            if (Control is HTextBox)
            {
                HTextBox TxtBox = (HTextBox)Control;
                TxtBox.Text = "";
                TxtBox.Tag = null;
                TxtBox.IsEmpty = false;
            }
            else if (Control is HRadioButton)
            {
                ((HRadioButton)Control).IsChecked = ((HRadioButton)Control).DefaultRadioState;
            }
            else if (Control is CheckBox)
            {
                ((CheckBox)Control).IsChecked = false;
            }
            else if (Control is ComboBox)
            {
                ((ComboBox)Control).Tag = null;
            }
            else if (Control is DatePicker)
            {
                ((DatePicker)Control).SelectedDate = DateTime.Now;
            }
            else if (Control is PasswordBox)
            {
                ((PasswordBox)Control).Clear();
            }
            else if (Control is HDataGrid)
            {
                ((HDataGrid)Control).GridContentName = "";
                ((HDataGrid)Control).GridRowCount = 0;
            }
        }

        public bool ChkBoxVal(CheckBox ChkBox)
        {
            return ChkBox.IsChecked == true;
        }

        public bool RadioButtonVal(RadioButton OptButton)
        {
            return OptButton.IsChecked == true;
        }

        private void FocusGrid(HDataGrid DisplayGrid)
        {
            if (DisplayGrid.Items.Count == 0 || DisplayGrid.Columns.Count == 0)
            {
                return;
            }
            DisplayGrid.SelectedIndex = 0;
            DisplayGrid.CurrentCell = new DataGridCellInfo(DisplayGrid.Items[0], DisplayGrid.Columns[0]);
            DisplayGrid.Focus();
        }

        internal static string EscapeLike(string Value)
        {
            return Value.Replace("'", "''").Replace("[", "[[]").Replace("*", "[*]").Replace("%", "[%]");
        }
    }

    public enum ControlTypeFlags
    {
        AllControls
    }

    /// <summary>
    /// Lists the controls under a panel by walking its logical tree.
    /// </summary>
    public class GetChildControlsList
    {
        /// <summary>
        /// Every element down to Depth levels below Parent (all levels when not given), parents
        /// before their children.
        /// </summary>
        public List<object> GetChildren(DependencyObject Parent, int Depth = int.MaxValue)
        {
            List<object> Children = new List<object>();
            AddChildren(Parent, Depth, Children);
            return Children;
        }

        public List<object> GetChildren(DependencyObject Parent, ControlTypeFlags Flags)
        {
            return GetChildren(Parent, int.MaxValue);
        }

        private void AddChildren(DependencyObject Parent, int Depth, List<object> Children)
        {
            if (Depth <= 0)
            {
                return;
            }
            foreach (object Child in LogicalTreeHelper.GetChildren(Parent))
            {
                DependencyObject ChildObj = Child as DependencyObject;
                if (ChildObj != null)
                {
                    Children.Add(ChildObj);
                    AddChildren(ChildObj, Depth - 1, Children);
                }
            }
        }
    }
}
