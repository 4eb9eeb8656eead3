/*
 * Lets the user edit an item's opening stock rows in a grid and blocks the caller until OK or
 * Cancel is pressed. ShowHandlerDialog binds the given collection, stores MaintainBatch and
 * disables the parent set through SetParent. It then pumps the dispatcher until HideHandlerDialog
 * raises _hideRequest. DispGrid_PreviewKeyDown moves focus between columns on Return, with
 * MaintainBatch deciding whether columns after the fourth are reached, and starts editing on other
 * keys. The collection returned is the one passed in, unless OpeningStockList was replaced before
 * OK.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Input;
using System.Collections.ObjectModel;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for ItemOpnStockDlg.xaml
    /// </summary>
    public partial class ItemOpnStockDlg : UserControl
    {

        bool _hideRequest = false;
        ObservableCollection<OpeningStock> _result = new ObservableCollection<OpeningStock>();
        UIElement _parent;
        DataGridHelper Dg = new DataGridHelper();
        public ObservableCollection<OpeningStock> OriData = new ObservableCollection<OpeningStock>();
        public ItemOpnStockDlg()
        {
            InitializeComponent();
            this.Visibility = Visibility.Collapsed;
        }
        public void SetParent(UIElement parent)
        {
            _parent = parent;
        }
        /// <summary>
        /// The Message.
        /// </summary>
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(String), typeof(ItemOpnStockDlg),
                new UIPropertyMetadata(String.Empty));


        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        /// <summary>
        /// When false, Return on column 3 wraps to column 0, so key navigation never reaches the
        /// columns from index 4 on.
        /// </summary>
        public static readonly DependencyProperty MaintainBatchProperty =
DependencyProperty.Register("MaintainBatch", typeof(bool), typeof(ItemOpnStockDlg),
        new UIPropertyMetadata(false));


        public bool MaintainBatch
        {
            get { return (bool)GetValue(MaintainBatchProperty); }
            set { SetValue(MaintainBatchProperty, value); }
        }
        /// <summary>
        /// The OpeningStockList.
        /// </summary>
        public static readonly DependencyProperty OpeningStockListProperty =
DependencyProperty.Register("OpeningStockList", typeof(ObservableCollection<OpeningStock>), typeof(ItemOpnStockDlg),
    new UIPropertyMetadata(null));

        public ObservableCollection<OpeningStock> OpeningStockList
        {
            get { return (ObservableCollection<OpeningStock>)GetValue(OpeningStockListProperty); }
            set { SetValue(OpeningStockListProperty, value); }
        }
        public ObservableCollection<OpeningStock> ShowHandlerDialog(string message, ObservableCollection<OpeningStock> _OpeningStockList,bool _MaintainBatch)
        {
            // _result starts as the caller's collection, so Cancel, which leaves _result alone,
            // hands that same collection back.
            _result = _OpeningStockList;
            MaintainBatch = _MaintainBatch;
            this.Message = message;
            this.OpeningStockList = _OpeningStockList;
            this.Visibility = Visibility.Visible;
            _parent.IsEnabled = false;
            _hideRequest = false;


            DispGrid.Focus();

            // Keeps input flowing while this call waits: pending dispatcher work runs at
            // Background priority and the thread then sleeps 20 ms. The loop stops on a hide
            // request or on dispatcher shutdown.
            while (!_hideRequest)
            {
                if ((Dispatcher.HasShutdownStarted) || (Dispatcher.HasShutdownFinished))
                {
                    break;
                }
                Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
                System.Threading.Thread.Sleep(20);
            }
            return _result;
        }
        private void HideHandlerDialog()
        {
            _hideRequest = true;
            this.Visibility = Visibility.Collapsed;
            _parent.IsEnabled = true;
        }
        private void DispGrid_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            string focusCellValue = string.Empty;
            int NxtCell=0;
            int rowIndex = 0;

            // With no selected cell there is no row to navigate from.
            if (DispGrid.SelectedCells.Count == 0)
                return;
            DataGridCell _cell = Dg.GetCell(DispGrid.SelectedCells[0]);

            // NxtCell is used below as the current column index, and rowIndex as the row of the
            // first selected cell.
            NxtCell = Dg.GetFocusCell(sender, e);
            rowIndex = Dg.GetRowIndex(_cell);


            DataGridCell objDGCell3 = Dg.GetCell(rowIndex, NxtCell, DispGrid);

            if (objDGCell3.Content is TextBox)
            {

                focusCellValue = ((TextBox)objDGCell3.Content).Text;

            }
            if (e.Key == Key.Return)
            {
                // Columns 0 to 2 and 4 to 5 move one column right; for example, Return in column 2
                // selects and focuses column 3. Marking the key handled keeps the grid from also
                // processing Return.
                if (((NxtCell >= 0) && (NxtCell <= 2)) || ((NxtCell >= 4)  && (NxtCell <= 5)))
                {
                    e.Handled = true;
                    DataGridCell objDGCell = Dg.GetCell(rowIndex, (NxtCell + 1), DispGrid);
                    objDGCell.IsSelected = true;
                    objDGCell.Focus();

                }
                else if (NxtCell == 3 || NxtCell == 6)
                {
                    // Without batches, column 3 ends the row and focus goes back to column 0. The
                    // key is left unhandled here, so the grid still applies its own Return
                    // handling.
                    if (NxtCell == 3 && !MaintainBatch)
                    {
                        DataGridCell objDGCell = Dg.GetCell(rowIndex, (0), DispGrid);
                        objDGCell.IsSelected = true;
                        objDGCell.Focus();
                    }
                    else
                        if (NxtCell == 3 && MaintainBatch)
                    {
                        // With MaintainBatch, column 3 continues to column 4 like the middle
                        // columns.
                        e.Handled = true;
                        DataGridCell objDGCell = Dg.GetCell(rowIndex, (NxtCell + 1), DispGrid);
                        objDGCell.IsSelected = true;
                        objDGCell.Focus();
                    }
                    else if (NxtCell == 6)
                    {
                        // Column 6 is the last column reached and wraps to column 0, again without
                        // marking Return handled.
                        DataGridCell objDGCell = Dg.GetCell(rowIndex, (0), DispGrid);
                        objDGCell.IsSelected = true;
                        objDGCell.Focus();
                    }
                }

            }
            else
            {
                // Any key other than the arrows puts the current cell into edit mode, so typing
                // starts an edit directly.
                if (e.Key != Key.Up && e.Key != Key.Down && e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up)
                    DispGrid.BeginEdit();
            }
        }
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // OK takes the current OpeningStockList, which is the collection passed in unless it
            // was replaced while the dialog was shown.
            _result = OpeningStockList;
            HideHandlerDialog();
        }
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel keeps _result exactly as ShowHandlerDialog set it.
            HideHandlerDialog();
        }
    }
}
