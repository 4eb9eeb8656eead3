/*
 * Shows a ledger summary table inside the parent window as a confirmation and blocks the caller
 * until OK (true) or Cancel (false). SetParent must be called first, since ShowHandlerDialog
 * disables that parent and HideHandlerDialog enables it again. The wait loop runs pending
 * dispatcher work at Background priority and sleeps 20 ms until a button sets _hideRequest or the
 * dispatcher shuts down.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;
using System.Data;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for LedgerDialog.xaml
    /// </summary>
    public partial class LedgerDialog : UserControl
    {
        bool _hideRequest = false;
        /// <summary>
        /// Only the two button handlers write this field; ShowHandlerDialog does not reset it
        /// between showings.
        /// </summary>
        bool _result = false;
        UIElement _parent;

        public LedgerDialog()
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
            DependencyProperty.Register("Message", typeof(String), typeof(LedgerDialog),
                new UIPropertyMetadata(String.Empty));


        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }
        /// <summary>
        /// The LedgerSum.
        /// </summary>
        public static readonly DependencyProperty LedgerSumProperty =
DependencyProperty.Register("LedgerSum", typeof(DataTable), typeof(LedgerDialog),
    new UIPropertyMetadata(null));

        public DataTable LedgerSum
        {
            get { return (DataTable)GetValue(LedgerSumProperty); }
            set { SetValue(LedgerSumProperty, value); }
        }
        public bool ShowHandlerDialog(string message, DataTable LedSum)
        {
            Message = message;
            LedgerSum = LedSum;
            this.Visibility = Visibility.Visible;
            // OK receives keyboard focus as soon as the dialog becomes visible.
            OkButton.Focus();
            _parent.IsEnabled = false;
            _hideRequest = false;


            // Each pass lets queued input and bindings run, then sleeps 20 ms. Dispatcher shutdown
            // also ends the wait.
            while (!_hideRequest)
            {
                if ((Dispatcher.HasShutdownStarted) || (Dispatcher.HasShutdownFinished))
                {
                    break;
                }
                Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
                System.Threading.Thread.Sleep(20);
            }

            // Returns true only if OK was the last button pressed.
            return _result;
        }
        private void HideHandlerDialog()
        {
            _hideRequest = true;
            this.Visibility = Visibility.Collapsed;
            _parent.IsEnabled = true;
        }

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
    }
}
