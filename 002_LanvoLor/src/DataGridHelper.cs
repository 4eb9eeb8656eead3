/*
 * Works from the WPF visual tree. GetCell by index builds missing containers on demand by updating
 * layout, scrolling and applying templates, because virtualized rows and cells may not exist yet.
 * The focus methods walk up from the focused element to its DataGridCell, then fall back to the
 * event source and then to the grid's current cell. A lookup that finds no cell returns null, and
 * the index methods that build on it return -1.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace LanvoLor
{
    /// <summary>
    /// Finds the cells of a DataGrid and their row and column indexes.
    /// </summary>
    public class DataGridHelper
    {
        public DataGridCell GetCell(DataGridCellInfo CellInfo)
        {
            // With no column (no current cell) the result is null. The cell content is null for a
            // row that has not been built yet, and the content's Parent is the DataGridCell
            // itself.
            FrameworkElement Content = CellInfo.Column == null ? null : CellInfo.Column.GetCellContent(CellInfo.Item);
            return Content == null ? null : Content.Parent as DataGridCell;
        }

        /// <summary>
        /// The cell at Row, Column; the row is scrolled into view when it has no container yet.
        /// </summary>
        public DataGridCell GetCell(int Row, int Column, DataGrid Grid)
        {
            DataGridRow RowContainer = Grid.ItemContainerGenerator.ContainerFromIndex(Row) as DataGridRow;
            if (RowContainer == null)
            {
                // Row must be a valid item index, since Grid.Items[Row] is read. Layout is updated
                // first and the row scrolled into view so that the second lookup finds a generated
                // container.
                Grid.UpdateLayout();
                Grid.ScrollIntoView(Grid.Items[Row]);
                RowContainer = Grid.ItemContainerGenerator.ContainerFromIndex(Row) as DataGridRow;
            }
            if (RowContainer == null)
            {
                return null;
            }
            DataGridCellsPresenter Presenter = FindChild<DataGridCellsPresenter>(RowContainer);
            if (Presenter == null)
            {
                // Building the row's template creates the cells presenter when it is not there
                // yet.
                RowContainer.ApplyTemplate();
                Presenter = FindChild<DataGridCellsPresenter>(RowContainer);
            }
            if (Presenter == null)
            {
                return null;
            }
            DataGridCell Cell = Presenter.ItemContainerGenerator.ContainerFromIndex(Column) as DataGridCell;
            if (Cell == null)
            {
                // Scrolls to the column as well, so a cell not yet created under column
                // virtualization gets generated; Column must be within Grid.Columns.
                Grid.ScrollIntoView(RowContainer.Item, Grid.Columns[Column]);
                Cell = Presenter.ItemContainerGenerator.ContainerFromIndex(Column) as DataGridCell;
            }
            return Cell;
        }

        public int GetRowIndex(DataGridCell Cell)
        {
            DataGridRow Row = FindParent<DataGridRow>(Cell);
            // Returns -1 when the cell is not inside a row.
            return Row == null ? -1 : Row.GetIndex();
        }

        public int FindRowIndex(DataGridRow Row)
        {
            return Row.GetIndex();
        }

        public int FindColIndex(DataGridColumn Column)
        {
            // DisplayIndex is the column's position on screen, which can differ from its index in
            // Columns once the user reorders columns.
            return Column.DisplayIndex;
        }

        /// <summary>
        /// Column index of the cell that has the keyboard focus (or the event came from).
        /// </summary>
        public int GetFocusCell(object sender, RoutedEventArgs e)
        {
            return GetFocusColIndex(sender, e);
        }

        public int GetFocusColIndex(object sender, RoutedEventArgs e)
        {
            DataGridCell Cell = FocusedCell(sender, e);
            return Cell == null ? -1 : Cell.Column.DisplayIndex;
        }

        public int GetFocusRowIndex(object sender, RoutedEventArgs e)
        {
            DataGridCell Cell = FocusedCell(sender, e);
            return Cell == null ? -1 : GetRowIndex(Cell);
        }

        private DataGridCell FocusedCell(object sender, RoutedEventArgs e)
        {
            // Focus in a TextBox of a cell being edited walks up to that cell. When the focus is
            // elsewhere, the event's source and then the grid's current cell are tried, in that
            // order.
            DataGridCell Cell = FindParent<DataGridCell>(Keyboard.FocusedElement as DependencyObject);
            if (Cell == null && e != null)
            {
                Cell = FindParent<DataGridCell>(e.OriginalSource as DependencyObject);
            }
            DataGrid Grid = sender as DataGrid;
            if (Cell == null && Grid != null && Grid.CurrentCell.Column != null)
            {
                Cell = GetCell(Grid.CurrentCell);
            }
            return Cell;
        }

        private static T FindParent<T>(DependencyObject Child) where T : DependencyObject
        {
            while (Child != null && !(Child is T))
            {
                // Non-visual elements have no visual parent, so their logical parent continues the
                // walk.
                Child = (Child is Visual) ? VisualTreeHelper.GetParent(Child) : LogicalTreeHelper.GetParent(Child);
            }
            return Child as T;
        }

        private static T FindChild<T>(DependencyObject Parent) where T : Visual
        {
            // Searches depth-first in child order and returns the first match.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(Parent); i++)
            {
                DependencyObject Child = VisualTreeHelper.GetChild(Parent, i);
                T Found = (Child as T) ?? FindChild<T>(Child);
                if (Found != null)
                {
                    return Found;
                }
            }
            return null;
        }
    }
}
