using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace LanvoLor
{
    /// <summary>
    /// Entry box of the screens. A box with BoundToDataGrid fills and filters a lookup grid with the
    /// list named by GridDataName; the chosen row's name goes to Text and its id to Tag.
    /// </summary>
    public class HTextBox : TextBox
    {
        public bool BoundToDataGrid { get; set; }
        public string GridDataName { get; set; } = "";
        /// <summary>
        /// Set once Back has emptied the box, so the next Back moves focus to the previous control.
        /// </summary>
        public bool IsEmpty { get; set; }
        /// <summary>
        /// The box holds the screen's own record (not a quick-creatable master).
        /// </summary>
        public bool IsPrimaryData { get; set; }
    }

    /// <summary>
    /// Lookup grid: GridContentName names the list it shows (the source box's GridDataName),
    /// GridRowCount the rows left after the last filter.
    /// </summary>
    public class HDataGrid : DataGrid
    {
        public string GridContentName { get; set; } = "";
        public int GridRowCount { get; set; }
        public bool IsEnterKeyPressed { get; set; }
        /// <summary>
        /// Background of the current cell, when given.
        /// </summary>
        public Brush CurrentCellBackground { get; set; }
        private DataGridCell LastCurrentCell;

        protected override void OnCurrentCellChanged(EventArgs e)
        {
            base.OnCurrentCellChanged(e);
            if (CurrentCellBackground == null)
            {
                return;
            }
            if (LastCurrentCell != null)
            {
                LastCurrentCell.ClearValue(BackgroundProperty);
            }
            LastCurrentCell = new DataGridHelper().GetCell(CurrentCell);
            if (LastCurrentCell != null)
            {
                LastCurrentCell.Background = CurrentCellBackground;
            }
        }
    }

    public class HCheckBox : CheckBox
    {
        public bool Accepts_Return { get; set; }
    }

    /// <summary>
    /// DefaultRadioState is the IsChecked the markup gives; ApplyDefaults sets it back.
    /// </summary>
    public class HRadioButton : RadioButton
    {
        public bool BoundToDataGrid { get; set; }
        public bool DefaultRadioState { get; set; }

        public override void EndInit()
        {
            base.EndInit();
            DefaultRadioState = IsChecked == true;
        }
    }

    public class ExtendedDataGrid : DataGrid
    {
    }

    public class ExtendedDataGridTextColumn : DataGridTextColumn
    {
    }
}
