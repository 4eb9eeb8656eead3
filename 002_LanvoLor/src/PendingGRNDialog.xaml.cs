/*
 * Lists pending goods receipts and returns the GoodsReceiptId of each row whose ConvertToPurch
 * column is true. ShowHandlerDialog binds the table to LedgerSum, disables the parent and keeps
 * the dispatcher pumping until OK or Cancel sets _result and calls HideHandlerDialog to end the
 * loop. OK returns the marked ids, and Cancel returns an empty list. SetParent must be called
 * before the dialog is shown.
 */
namespace LanvoLor {
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;
    using DataStructs;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Data;
    using Microsoft.Win32;




    /// <summary>
    /// Interaction logic for PendingGRNDialog.xaml
    /// </summary>    
    public partial class PendingGRNDialog : UserControl {
        public static readonly DependencyProperty MessageProperty = System.Windows.DependencyProperty.Register("Message", typeof(string), typeof(PendingGRNDialog), new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty LedgerSumProperty = DependencyProperty.Register("LedgerSum", typeof(System.Data.DataTable), typeof(PendingGRNDialog), new UIPropertyMetadata(null));

        private bool _hideRequest;
        /// <summary>
        /// Returned as is if the dispatcher shuts down before either button runs.
        /// </summary>
        private List<long> _result = new List<long>();
        private UIElement _parent;

        public PendingGRNDialog() {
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
        public DataTable LedgerSum {
            get { return (DataTable)GetValue(LedgerSumProperty); }
            set { SetValue(LedgerSumProperty, value); }
        }
        public List<long> ShowHandlerDialog(string message, DataTable GrnList) {
            this.Message = message;
            LedgerSum = GrnList;
            this.Visibility = Visibility.Visible;
            this.OkButton.Focus();
            // The parent stays disabled until HideHandlerDialog runs from a button handler.
            this._parent.IsEnabled = false;
            this._hideRequest = false;
            // Each empty Invoke at Background priority lets pending input and rendering run before
            // the next 20 ms sleep, and the shutdown check stops the loop when the application
            // exits.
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
        private List<long> GetGrnList() {
            HUtil hu = new HUtil();
            List<long> _GrnList = new List<long>();
            // Filters on the ConvertToPurch flag and projects the receipt id, preserving row
            // order. A DBNull flag throws InvalidCastException, and a table with no marked rows
            // yields an empty list.
            _GrnList = LedgerSum.AsEnumerable().Where(b => b.Field<bool>("ConvertToPurch").Equals(true)).Select(b => b.Field<Int64>("GoodsReceiptId")).ToList();
            return _GrnList;
        }
        private void OkButton_Click(object sender, RoutedEventArgs e) {
            _result = GetGrnList();
            HideHandlerDialog();
        }
        private void CancelButton_Click(object sender, RoutedEventArgs e) {
            // An empty list tells the caller that nothing is to be converted.
            _result = new List<Int64>();
            HideHandlerDialog();
        }
    }
}
