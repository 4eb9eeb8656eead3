/*
 * Shows a UserControl as a dialog inside its window and blocks the caller until OK or Cancel is
 * pressed. ShowHandlerDialog fills Message and LedgerSum, makes the control visible, disables the
 * parent given to SetParent and then loops, pumping the dispatcher, until a button handler hides
 * the control and sets the result. SetParent must be called before ShowHandlerDialog, because both
 * showing and hiding change _parent.IsEnabled.
 */
using System.Data;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for VoucherRefDialog.xaml
    /// </summary>
    public partial class VoucherRefDialog : UserControl
    {
        #region Variables & constants
        /// <summary>
        /// Set by HideHandlerDialog; it ends the wait loop in ShowHandlerDialog.
        /// </summary>
        private bool _hideRequest;
        /// <summary>
        /// True after OK, false after Cancel; ShowHandlerDialog returns it.
        /// </summary>
        private bool _result;
        private UIElement _parent;
        #endregion

        #region DependencyProperty definitions

        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(VoucherRefDialog),
              new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty LedgerSumProperty =
            DependencyProperty.Register("LedgerSum", typeof(System.Data.DataTable), typeof(VoucherRefDialog),
              new UIPropertyMetadata((PropertyChangedCallback)null));
        #endregion

        public VoucherRefDialog()
        {
            InitializeComponent();

            // The control stays hidden until ShowHandlerDialog is called.
            Visibility = Visibility.Hidden;
        }

        #region Functions

        public void SetParent(UIElement parent)
        {
            _parent = parent;
        }

        #endregion

        #region Properties

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public DataTable LedgerSum
        {
            get { return (DataTable)GetValue(LedgerSumProperty); }
            set { SetValue(LedgerSumProperty, value); }
        }

        #endregion

        #region Public methods

        public bool ShowHandlerDialog(string message,System.Data.DataTable LedSum)
        {
            Message = message;

            LedgerSum = LedSum;

            this.Visibility = Visibility.Visible;

            OkButton.Focus();

            _parent.IsEnabled = false;

            _hideRequest = false;

            // Each pass invokes an empty delegate at Background priority, which returns only after
            // queued work of higher priority, such as input and rendering, has run, so the buttons
            // still respond while this call waits; it then sleeps 20 ms.
            while (!_hideRequest)
            {
                // HACK: Stop the thread if the application is about to close
                if (this.Dispatcher.HasShutdownStarted ||
                    this.Dispatcher.HasShutdownFinished)
                {
                    // When the dispatcher shuts down, the loop ends without a button press and the
                    // last stored _result is returned.
                    break;
                }

                // HACK: Simulate "DoEvents"
                Dispatcher.Invoke(
                    DispatcherPriority.Background,
                    new ThreadStart(delegate { }));
                Thread.Sleep(20);
            }

            return _result;
        }

        #endregion
        #region Private methods

        private void HideHandlerDialog()
        {
            _hideRequest = true;

            this.Visibility = Visibility.Hidden;

            // Re-enables the window content that ShowHandlerDialog disabled.
            _parent.IsEnabled = true;
        }
        #endregion

        #region Events

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            _result = true;
            HideHandlerDialog();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            _result = false;
            HideHandlerDialog();
        }
        #endregion
    }
}
