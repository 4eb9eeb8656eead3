/*
 * An in-window modal overlay shows one ledger's credit figures from a sales-voucher ledger record
 * and a summary table, and blocks its caller until OK or Cancel is pressed. ShowHandlerDialog
 * copies the record's fields into dependency properties so the markup can bind to them. It then
 * makes the control visible, disables the element given to SetParent, and pumps the dispatcher in
 * a loop. The loop ends when a button handler calls HideHandlerDialog, which raises the shared
 * hide flag and restores the parent. SetParent must be called before the first show, since both
 * the show and hide paths dereference the parent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Data;
using System.Threading;
using System.Windows.Markup;
using System.CodeDom.Compiler;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for CalculatorDialog.xaml
    /// </summary>
    public partial class CalculatorDialog : UserControl
    {
        #region Private fields
        /// <summary>
        /// Raised only by HideHandlerDialog; the wait loop in ShowHandlerDialog polls it and exits
        /// once it is true.
        /// </summary>
        private bool _hideRequest = false;
        /// <summary>
        /// Returned by ShowHandlerDialog and never reset at the start of a show, so a loop ended by
        /// dispatcher shutdown returns whatever the previous OK or Cancel left here.
        /// </summary>
        private bool _result = false;
        /// <summary>
        /// Disabled while the dialog is showing and re-enabled on hide; a null value makes
        /// ShowHandlerDialog throw NullReferenceException.
        /// </summary>
        private UIElement _parent;
        #endregion

        #region Ctor
        public CalculatorDialog()
        {
            InitializeComponent();
            // Starts hidden; only ShowHandlerDialog makes it visible.
            this.Visibility = Visibility.Hidden;
        }
        #endregion

        /// <summary>
        /// These are plain CLR properties, so setting them raises no change notification to
        /// bindings, unlike the dependency properties below.
        /// </summary>
        public string LedgerName { get; set; }
        public bool SeriesWiseBlocking { get; set; }
        public int PriceListId { get; set; }
        public string PriceListName { get; set; }

        public void SetParent(UIElement parent)
        {
            _parent = parent;
        }

        #region Public properties
        // Using a DependencyProperty as the backing store for Message.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(CalculatorDialog), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Each numeric figure, counts and days included, is registered as double with a 0.00
        /// default, and keeps that default until the first ShowHandlerDialog call.
        /// </summary>
        public static readonly DependencyProperty BillWiseCreditLimitProperty =
            DependencyProperty.Register("BillWiseCreditLimit", typeof(double), typeof(CalculatorDialog), new UIPropertyMetadata(0.00));
        public static readonly DependencyProperty OverallCreditLimitProperty =
            DependencyProperty.Register("OverallCreditLimit", typeof(double), typeof(CalculatorDialog), new UIPropertyMetadata(0.00));
        public static readonly DependencyProperty BillWiseCreditDaysProperty =
            DependencyProperty.Register("BillWiseCreditDays", typeof(double), typeof(CalculatorDialog), new UIPropertyMetadata(0.00));
        public static readonly DependencyProperty MaxNoOfPendingBillsProperty =
            DependencyProperty.Register("MaxNoOfPendingBills", typeof(double), typeof(CalculatorDialog), new UIPropertyMetadata(0.00));
        public static readonly DependencyProperty BalAmtProperty =
            DependencyProperty.Register("BalAmt", typeof(double), typeof(CalculatorDialog), new UIPropertyMetadata(0.00));
        public static readonly DependencyProperty PendingBillCountProperty =
            DependencyProperty.Register("PendingBillCount", typeof(double), typeof(CalculatorDialog), new UIPropertyMetadata(0.00));
        public static readonly DependencyProperty PendingBillDayCountProperty =
            DependencyProperty.Register("PendingBillDayCount", typeof(double), typeof(CalculatorDialog), new UIPropertyMetadata(0.00));
        public static readonly DependencyProperty BillAmtProperty =
            DependencyProperty.Register("BillAmt", typeof(double), typeof(CalculatorDialog), new UIPropertyMetadata(0.00));
        /// <summary>
        /// Stays null until ShowHandlerDialog stores the caller's record.
        /// </summary>
        public static readonly DependencyProperty LedgerInfoProperty =
            DependencyProperty.Register("LedgerInfo", typeof(DataStructs.LedgerInfoSalesVoucher), typeof(CalculatorDialog), new UIPropertyMetadata(null));
        public static readonly DependencyProperty LedgerSummaryProperty =
            DependencyProperty.Register("LedgerSummary", typeof(DataTable), typeof(CalculatorDialog), new UIPropertyMetadata(null));


        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public double BillWiseCreditLimit
        {
            get { return (double)GetValue(BillWiseCreditLimitProperty); }
            set { SetValue(BillWiseCreditLimitProperty, value); }
        }
        public double OverallCreditLimit
        {
            get { return (double)GetValue(OverallCreditLimitProperty); }
            set { SetValue(OverallCreditLimitProperty, value); }
        }
        public double BillWiseCreditDays
        {
            get { return (double)GetValue(BillWiseCreditDaysProperty); }
            set { SetValue(BillWiseCreditDaysProperty, value); }
        }
        public double MaxNoOfPendingBills
        {
            get { return (double)GetValue(MaxNoOfPendingBillsProperty); }
            set { SetValue(MaxNoOfPendingBillsProperty, value); }
        }
        public double BalAmt
        {
            get { return (double)GetValue(BalAmtProperty); }
            set { SetValue(BalAmtProperty, value); }
        }
        public double PendingBillCount
        {
            get { return (double)GetValue(PendingBillCountProperty); }
            set { SetValue(PendingBillCountProperty, value); }
        }
        public double PendingBillDayCount
        {
            get { return (double)GetValue(PendingBillDayCountProperty); }
            set { SetValue(PendingBillDayCountProperty, value); }
        }
        public double BillAmt
        {
            get { return (double)GetValue(BillAmtProperty); }
            set { SetValue(BillAmtProperty, value); }
        }
        public DataStructs.LedgerInfoSalesVoucher LedgerInfo
        {
            get { return (DataStructs.LedgerInfoSalesVoucher)GetValue(LedgerInfoProperty); }
            set { SetValue(LedgerInfoProperty, value); }
        }
        public DataTable LedgerSummary
        {
            get { return (DataTable)GetValue(LedgerSummaryProperty); }
            set { SetValue(LedgerSummaryProperty, value); }
        }
        #endregion

        /// <summary>
        /// Blocks on the UI thread while still processing input, and returns true for OK or false
        /// for Cancel.
        /// </summary>
        public bool ShowHandlerDialog(string message, DataStructs.LedgerInfoSalesVoucher LedInfo, DataTable ledgerSum)
        {
            Message = message;
            LedgerSummary = ledgerSum;
            LedgerInfo = LedInfo;
            // Reads go back through the LedgerInfo getter, i.e. the record just stored, so a null
            // LedInfo throws here before anything is shown.
            LedgerName = LedgerInfo.LedgerName;
            BillWiseCreditLimit = LedgerInfo.BillWiseCreditLimit;
            BillWiseCreditDays = LedgerInfo.BillWiseCreditDays;
            OverallCreditLimit = LedgerInfo.OverallCreditLimit;
            MaxNoOfPendingBills = LedgerInfo.MaxNoOfPendingBills;
            SeriesWiseBlocking = LedgerInfo.SeriesWiseBlocking;
            BalAmt = LedgerInfo.BalAmt;
            PendingBillCount = LedgerInfo.PendingBillCount;
            PendingBillDayCount = LedgerInfo.PendingBillDayCount;
            BillAmt = LedgerInfo.BillAmt;

            // Show, focus OK, then disable the parent, so keyboard input lands on the dialog while
            // the rest of the window is locked.
            this.Visibility = Visibility.Visible;
            OkButton.Focus();
            _parent.IsEnabled = false;

            // Cleared before looping, because the previous hide left it true and the loop would
            // otherwise exit at once.
            _hideRequest = false;

            // The button click handlers run inside the dispatcher pump below, which is how they
            // can set the flag that ends this loop.
            while (!_hideRequest)
            {
                // HACK: Stop the thread if the application is about to close
                if (this.Dispatcher.HasShutdownStarted || this.Dispatcher.HasShutdownFinished)
                {
                    break;
                }

                // HACK: Simulate "DoEvents"
                this.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));

                // Pauses 20 ms between pumps, so the loop wakes at most about 50 times a second
                // instead of spinning the CPU.
                Thread.Sleep(20);
            }
            return _result;
        }

        #region Private Helpers
        /// <summary>
        /// Sets the flag before hiding, so the next pass of the wait loop exits and
        /// ShowHandlerDialog returns the result set by the caller of this method.
        /// </summary>
        private void HideHandlerDialog()
        {
            _hideRequest = true;
            this.Visibility = Visibility.Hidden;
            _parent.IsEnabled = true;
        }
        #endregion

        #region Event Handlers
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Set before hiding so the value is in place when the wait loop returns it.
            _result = true;
            HideHandlerDialog();
        }
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel always yields false.
            _result = false;
            HideHandlerDialog();
        }

        #endregion

    }
}
