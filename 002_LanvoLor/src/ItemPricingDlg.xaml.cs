/*
 * Shows an item's price list rows in a grid and blocks the caller until OK or Cancel is pressed.
 * ShowHandlerDialog binds the collection and disables the parent element given to SetParent. It
 * then runs a dispatcher-pumping loop until HideHandlerDialog sets _hideRequest. Return-key
 * navigation only cycles through columns 4 to 6, and other non-arrow keys start editing the
 * current cell. Both buttons return the collection passed in, unless PriceList was replaced while
 * the dialog was open.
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
    /// Interaction logic for ItemPricingDlg.xaml
    /// </summary>
    public partial class ItemPricingDlg : UserControl
    {

        bool _hideRequest = false;
        ObservableCollection<PriceList> _result = new ObservableCollection<PriceList>();
        UIElement _parent;
        DataGridHelper Dg = new DataGridHelper();
        public ItemPricingDlg()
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
            DependencyProperty.Register("Message", typeof(String), typeof(ItemPricingDlg),
                new UIPropertyMetadata(String.Empty));


        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }
        /// <summary>
        /// The PriceList.
        /// </summary>
        public static readonly DependencyProperty PriceListProperty =
DependencyProperty.Register("PriceList", typeof(ObservableCollection<PriceList>), typeof(ItemPricingDlg),
    new UIPropertyMetadata(null));

        public ObservableCollection<PriceList> PriceList
        {
            get { return (ObservableCollection<PriceList>)GetValue(PriceListProperty); }
            set { SetValue(PriceListProperty, value); }
        }
        public ObservableCollection<PriceList> ShowHandlerDialog(string message, ObservableCollection<PriceList> _PriceList)
        {
            Message = message;
            // _result is seeded with the caller's collection, so Cancel returns that same
            // reference.
            _result = _PriceList;
            this.PriceList = _PriceList;
            this.Visibility = Visibility.Visible;
            _parent.IsEnabled = false;
            _hideRequest = false;


            DispGrid.Focus();
            // Runs pending dispatcher work at Background priority and sleeps 20 ms per pass, so
            // the UI keeps handling input while this call blocks. It exits on a hide request or on
            // dispatcher shutdown.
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

            // Nothing selected means there is no row to work with.
            if (DispGrid.SelectedCells.Count == 0)
                return;
            DataGridCell _cell = Dg.GetCell(DispGrid.SelectedCells[0]);

            NxtCell = Dg.GetFocusCell(sender, e);
            rowIndex = Dg.GetRowIndex(_cell);


            // NxtCell serves as the column index and rowIndex as the row of the first selected
            // cell.
            DataGridCell objDGCell3 = Dg.GetCell(rowIndex, NxtCell, DispGrid);

            if (objDGCell3.Content is TextBox)
            {

                focusCellValue = ((TextBox)objDGCell3.Content).Text;
            }
            if (e.Key == Key.Return)
            {
                // Return in column 4 or 5 moves one column right and is marked handled so the grid
                // does not act on it too; for example, column 5 goes to column 6.
                if ( ((NxtCell >= 4)  && (NxtCell <= 5)))
                {
                    e.Handled = true;
                    DataGridCell objDGCell = Dg.GetCell(rowIndex, (NxtCell + 1), DispGrid);
                    objDGCell.IsSelected = true;
                    objDGCell.Focus();

                }
                else 
                     if (NxtCell == 6)
                    {
                        // Column 6 wraps back to column 4 without marking the key handled. Return
                        // in columns below 4 gets no custom movement at all.
                        DataGridCell objDGCell = Dg.GetCell(rowIndex, (4), DispGrid);
                        objDGCell.IsSelected = true;
                        objDGCell.Focus();
                    }
            }
            else
            {
                // Every key except the arrows starts editing the current cell.
                if (e.Key != Key.Up && e.Key != Key.Down && e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up)
                    DispGrid.BeginEdit();
            }
        }
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // OK returns whatever collection PriceList holds now.
            _result = this.PriceList;
            HideHandlerDialog();
        }
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel leaves _result as set in ShowHandlerDialog.
            HideHandlerDialog();
        }
    }
}
