/*
 * Shows a list of item batches inside the parent window and blocks the caller until exactly one
 * batch is confirmed or the dialog is cancelled. SetParent must be called first, because showing
 * the dialog disables that parent element and hiding it enables it again. ShowHandlerDialog keeps
 * the dispatcher running in a polling loop. Meanwhile the button handlers store the outcome in
 * _result and end the loop through HideHandlerDialog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Input;
using System.Linq;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for ItemBatchSelectionDialog.xaml
    /// </summary>
    public partial class ItemBatchSelectionDialog : UserControl
    {

        /// <summary>
        /// Set to true only by HideHandlerDialog, which makes it the exit condition of the wait
        /// loop in ShowHandlerDialog.
        /// </summary>
        bool _hideRequest = false;
        ItemBatchWiseInfo _result;
        UIElement _parent;
        DataGridHelper Dg = new DataGridHelper();

        public ItemBatchSelectionDialog()
        {
            InitializeComponent();
            // The control starts hidden and becomes visible only while ShowHandlerDialog is
            // waiting.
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
            DependencyProperty.Register("Message", typeof(String), typeof(ItemBatchSelectionDialog),
                new UIPropertyMetadata(String.Empty));


        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }
        /// <summary>
        /// The BatchInfo.
        /// </summary>
        public static readonly DependencyProperty BatchInfoProperty =
DependencyProperty.Register("BatchInfo", typeof(List<ItemBatchWiseInfo>), typeof(ItemBatchSelectionDialog),
    new UIPropertyMetadata(null));

        public List<ItemBatchWiseInfo> BatchInfo
        {
            get { return (List<ItemBatchWiseInfo>)GetValue(BatchInfoProperty); }
            set { SetValue(BatchInfoProperty, value); }
        }
        public ItemBatchWiseInfo ShowHandlerDialog(string message, List<ItemBatchWiseInfo> _BatchInfo)
        {
            this.Message = message;
            this.BatchInfo = _BatchInfo;
            this.Visibility = Visibility.Visible;
            _parent.IsEnabled = false;
            _hideRequest = false;


            DispGrid.Focus();

            // Each pass runs pending dispatcher work at Background priority, so clicks and
            // bindings are processed while this call stays on the stack, then sleeps 20 ms. The
            // loop also ends once the dispatcher shuts down, returning whatever _result holds at
            // that moment.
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
        }
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // OK is refused until exactly one row has IsSelected set.
            if (BatchInfo.Count(p => p.IsSelected == true) == 1)
            {
                _result = GetSelectedBatch();
                HideHandlerDialog();

            }

            else
                MessageBox.Show("Select A Batch");

        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel yields a new default ItemBatchWiseInfo instead of one of the listed rows.
            _result = new ItemBatchWiseInfo();
            HideHandlerDialog();
        }
        private ItemBatchWiseInfo GetSelectedBatch()
        {
            // Single throws unless exactly one row has IsSelected true; OkButton_Click checks that
            // count before calling here.
            return this.BatchInfo.Single(x => x.IsSelected);
        }
    }
}
