/*
 * Shows an order summary table as an in-window modal dialog and returns the items the user chose
 * to order. ShowHandlerDialog binds the message and table, disables the parent element and blocks
 * by pumping the dispatcher until OK or Cancel hides the dialog. OK returns a table built from the
 * summary rows with a positive OrderQty, while Cancel returns an empty table. SetParent must be
 * called first, because showing and hiding enable and disable that element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;
using System.Data;
using System.Linq;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for PurchaseOrderDialog.xaml
    /// </summary>
    public partial class PurchaseOrderDialog : UserControl
    {
        #region -- Fields --

        private HUtil Util = new HUtil();
        /// <summary>
        /// Starts as an empty table, so a first show that ends by dispatcher shutdown, before any
        /// button is pressed, returns no rows rather than null.
        /// </summary>
        private DataTable _result = new DataTable();
        private bool _hideRequest;
        private UIElement _parent;

        #endregion

        #region -- Constructor --

        public PurchaseOrderDialog()
        {
            InitializeComponent();

            Visibility = Visibility.Collapsed;
        }

        #endregion

        public void SetParent(UIElement parent)
        {
            _parent = parent;
        }


        #region -- Dependency Property --

        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(PurchaseOrderDialog), new UIPropertyMetadata(string.Empty));

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public static readonly DependencyProperty OrderSummaryProperty =
            DependencyProperty.Register("OrderSummary", typeof(DataTable), typeof(PurchaseOrderDialog), new UIPropertyMetadata(null));

        public DataTable OrderSummary
        {
            get { return (DataTable)GetValue(OrderSummaryProperty); }
            set { SetValue(OrderSummaryProperty, value); }
        }

        #endregion

        #region -- Events --

        public DataTable ShowHandlerDialog(string message, DataTable OrderSum)
        {
            Message = message;
            OrderSummary = OrderSum;
            Visibility = Visibility.Visible;
            OkButton.Focus();
            _parent.IsEnabled = false;
            _hideRequest = false;
            // Each pass runs an empty delegate at Background priority, so pending input and
            // rendering are handled before it returns. This lets the button handlers set
            // _hideRequest while the caller waits here.
            while (!_hideRequest)
            {
                if (Dispatcher.HasShutdownStarted || Dispatcher.HasShutdownFinished)
                    break;
                Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
                Thread.Sleep(20);
            }
            return _result;
        }

        /// <summary>
        /// Keeps the OrderSummary rows whose OrderQty is above zero and projects each one to ItemId
        /// and Qty before converting the list with Util.ToDataTable. For example, rows (ItemId 7,
        /// OrderQty 2) and (ItemId 9, OrderQty 0) leave one entry: ItemId 7, Qty 2.
        /// Field&lt;decimal&gt; and Field&lt;long&gt; throw on a DBNull value.
        /// </summary>
        private DataTable GetOrderedItems()
        {
            var OrdedItems = from b in OrderSummary.AsEnumerable()
                             where (decimal)b.Field<decimal>("OrderQty") > 0
                             select new
                             {
                                 ItemId = (long)b.Field<long>("ItemId"),
                                 Qty = (decimal)b.Field<decimal>("OrderQty")
                             };

            return Util.ToDataTable(OrdedItems.ToList());
        }

        private void HideHandlerDialog()
        {
            _hideRequest = true;
            Visibility = Visibility.Collapsed;
            _parent.IsEnabled = true;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            _result = GetOrderedItems();
            HideHandlerDialog();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel replaces the result with a fresh empty table, not null, so callers can check
            // its row count.
            _result = new DataTable();
            HideHandlerDialog();
        }

        #endregion

    }
}
