/*
 * A modal credit-control prompt shown inside the window: a hidden user control that
 * ShowHandlerDialog fills from a ledger info object and a data table, makes visible, disables the
 * parent element, then blocks in a loop that pumps the dispatcher until the OK or Cancel handler
 * hides it. The value returned is the bool set by whichever button was clicked. SetParent must be
 * called before ShowHandlerDialog, because both showing and hiding dereference the stored parent.
 * The displayed values are dependency properties, so WPF bindings see each change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Data;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for CreditControlDialog.xaml
    /// </summary>
    public partial class CreditControlDialog : UserControl
    {
        #region Dependency Properties
        /// <summary>
        /// Message defaults to an empty string and each numeric figure to 0.00, but every one is
        /// overwritten from the ledger info on each ShowHandlerDialog call.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(
            "Message", typeof(string), typeof(CreditControlDialog), new UIPropertyMetadata(string.Empty));
        public static readonly DependencyProperty BillWiseCreditLimitProperty = DependencyProperty.Register(
           "BillWiseCreditLimit", typeof(double), typeof(CreditControlDialog), new UIPropertyMetadata(0.00));
        public static readonly DependencyProperty OverallCreditLimitProperty = DependencyProperty.Register(
           "OverallCreditLimit", typeof(double), typeof(CreditControlDialog), new UIPropertyMetadata(0.00));
        public static readonly DependencyProperty BillWiseCreditDaysProperty = DependencyProperty.Register(
           "BillWiseCreditDays", typeof(double), typeof(CreditControlDialog), new UIPropertyMetadata(0.00));
        public static readonly DependencyProperty MaxNoOfPendingBillsProperty = DependencyProperty.Register(
           "MaxNoOfPendingBills", typeof(double), typeof(CreditControlDialog), new UIPropertyMetadata(0.00));
        public static readonly DependencyProperty BalAmtProperty = DependencyProperty.Register(
           "BalAmt", typeof(double), typeof(CreditControlDialog), new UIPropertyMetadata(0.00));
        public static readonly DependencyProperty PendingBillCountProperty = DependencyProperty.Register(
           "PendingBillCount", typeof(double), typeof(CreditControlDialog), new UIPropertyMetadata(0.00));
        public static readonly DependencyProperty PendingBillDayCountProperty = DependencyProperty.Register(
           "PendingBillDayCount", typeof(double), typeof(CreditControlDialog), new UIPropertyMetadata(0.00));
        public static readonly DependencyProperty BillAmtProperty = DependencyProperty.Register(
           "BillAmt", typeof(double), typeof(CreditControlDialog), new UIPropertyMetadata(0.00));

        /// <summary>
        /// Defaults to null; ShowHandlerDialog reads fields from it right after assigning it, so
        /// passing null there throws.
        /// </summary>
        public static readonly DependencyProperty LedgerInfoProperty = DependencyProperty.Register(
            "LedgerInfo", typeof(DataStructs.LedgerInfoSalesVoucher), typeof(CreditControlDialog), new UIPropertyMetadata(null));

        public static readonly DependencyProperty LedgerSummaryProperty = DependencyProperty.Register(
            "LedgerSummary", typeof(DataTable), typeof(CreditControlDialog), new UIPropertyMetadata(null));

        #endregion

        #region Properties
        /// <summary>
        /// Unlike the dependency properties above, these auto-properties raise no change
        /// notification when ShowHandlerDialog sets them.
        /// </summary>
        public string LedgerName { get; set; }
        public bool SeriesWiseBlocking { get; set; }

        /// <summary>
        /// PriceListId and PriceListName are not assigned anywhere in this class.
        /// </summary>
        public int PriceListId { get; set; }

        public string PriceListName { get; set; }

        #endregion
        public CreditControlDialog()
        {
            InitializeComponent();
            // The control starts hidden and only becomes visible while ShowHandlerDialog is
            // waiting.
            this.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// _hideRequest ends the wait loop, _result carries the button outcome back to
        /// ShowHandlerDialog, and _parent is disabled while the prompt is open.
        /// </summary>
        private bool _hideRequest;
        private bool _result;
        private UIElement _parent;
        public void SetParent(UIElement parent) { _parent = parent; }

        #region DependencyProperty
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
        /// Blocks the caller without leaving the UI thread, returning true for OK and false for
        /// Cancel. If dispatcher shutdown breaks the loop, it returns whatever _result last held:
        /// false on first use, or the outcome of the previous prompt.
        /// </summary>
        public bool ShowHandlerDialog(string message, DataStructs.LedgerInfoSalesVoucher LedInfo, DataTable ledgerSum)
        {
            Message = message;
            LedgerSummary = ledgerSum;
            LedgerInfo = LedInfo;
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

            this.Visibility = Visibility.Visible;
            OkButton.Focus();
            // Disabling the parent keeps input away from the rest of the window while the prompt
            // is up; a NullReferenceException is thrown here if SetParent was never called.
            _parent.IsEnabled = false;
            // Reset before looping, since a previous close left it true and the loop would
            // otherwise exit at once.
            _hideRequest = false;
            while (!_hideRequest)
            {
                // HACK: Stop the thread if the application is about to close
                if (this.Dispatcher.HasShutdownStarted || this.Dispatcher.HasShutdownFinished)
                    break;

                // HACK: Simulate "DoEvents"
                this.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Background,
                    new ThreadStart(delegate { }));
                // Invoking an empty delegate at Background priority returns only after
                // higher-priority work such as input and rendering has run, which lets the button
                // clicks get through; the 20 ms sleep keeps the loop from spinning a core.
                Thread.Sleep(20);
            }
            return _result;
        }

        /// <summary>
        /// The flag is only checked on the loop's next pass, after the click handler returns, so
        /// hiding and re-enabling the parent happen before ShowHandlerDialog returns.
        /// </summary>
        private void HideHandlerDialog()
        {
            _hideRequest = true;
            Visibility = Visibility.Hidden;
            _parent.IsEnabled = true;

        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // _result must be set before HideHandlerDialog, because the wait loop can return as
            // soon as the flag is raised.
            _result = true;
            HideHandlerDialog();
        }


        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            _result = false;
            HideHandlerDialog();
        }
    }
}
