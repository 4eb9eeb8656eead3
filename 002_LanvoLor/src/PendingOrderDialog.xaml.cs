/*
 * Lets the user pick which pending sales-order lines to convert. ShowHandlerDialog turns each
 * DataTable row into a SalesPendingOrderInf in OrderList for the bound list, disables the parent
 * from SetParent, and blocks, pumping the dispatcher, until OK or Cancel hides it. The result
 * field carries the choice from the button handlers back to the waiting call: OK keeps the UIDs of
 * lines whose ConvertToSales is set, and Cancel gives an empty list.
 */
namespace LanvoLor {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Lists a customer's pending sales-order lines (SalesPendingOrderInf) and returns the
    /// SalesOrderItemUID of each line ticked; Cancel returns an empty list.
    /// </summary>
    public partial class PendingOrderDialog : UserControl {
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(PendingOrderDialog), new UIPropertyMetadata(string.Empty));
        public static readonly DependencyProperty OrderListProperty = DependencyProperty.Register("OrderList", typeof(ObservableCollection<SalesPendingOrderInf>), typeof(PendingOrderDialog), new UIPropertyMetadata(null));

        private bool _hideRequest;
        /// <summary>
        /// ShowHandlerDialog reads this only after its loop ends and never resets it on opening. If
        /// the loop ends because of shutdown, the previous call's list is returned.
        /// </summary>
        private List<int> _result = new List<int>();
        private UIElement _parent;

        public PendingOrderDialog() {
            this.InitializeComponent();
            this.Visibility = Visibility.Hidden;
        }

        public void SetParent(UIElement parent) {
            this._parent = parent;
        }
        public string Message {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }
        public ObservableCollection<SalesPendingOrderInf> OrderList {
            get { return (ObservableCollection<SalesPendingOrderInf>)GetValue(OrderListProperty); }
            set { SetValue(OrderListProperty, value); }
        }
        public List<int> ShowHandlerDialog(string message, DataTable PendingOrders) {
            this.Message = message;
            OrderList = new ObservableCollection<SalesPendingOrderInf>(PendingOrders.AsEnumerable().Select(r => new SalesPendingOrderInf {
                SalesOrderItemUID = Convert.ToInt32(r["SalesOrderItemUID"]),
                OrderNo = r["OrderNo"].ToString().Trim(),
                EntryDate = r["EntryDate"].ToString().Trim(),
                ItemName = r["ItemName"].ToString().Trim(),
                OrderQty = Convert.ToDouble(r["OrderQty"])
            }));
            this.Visibility = Visibility.Visible;
            this.OkButton.Focus();
            this._parent.IsEnabled = false;
            this._hideRequest = false;
            // The wait works like the in-window message box: dispatcher work is pumped at
            // Background priority every 20 ms, so the list stays clickable while this call blocks.
            while (!this._hideRequest) {
                if (this.Dispatcher.HasShutdownStarted || this.Dispatcher.HasShutdownFinished) {
                    break;
                }
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate { }));
                Thread.Sleep(20);
            }
            return _result;
        }

        private void HideHandlerDialog() {
            this._hideRequest = true;
            this.Visibility = Visibility.Hidden;
            this._parent.IsEnabled = true;
        }
        private void OkButton_Click(object sender, RoutedEventArgs e) {
            // Example: lines with UIDs 11, 12 and 13, with only 12 ticked, return a list holding
            // 12. With nothing ticked the list is empty, the same as Cancel.
            _result = OrderList.Where(o => o.ConvertToSales).Select(o => o.SalesOrderItemUID).ToList();
            HideHandlerDialog();
        }
        private void CancelButton_Click(object sender, RoutedEventArgs e) {
            _result = new List<int>();
            HideHandlerDialog();
        }
    }
}
