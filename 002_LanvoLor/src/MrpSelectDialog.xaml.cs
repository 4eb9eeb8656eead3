/*
 * Shows a grid as an overlay inside the parent window and returns the ItemId and Mrp of the row
 * the user confirms with Return. ShowHandlerDialog disables the parent, then blocks in a loop that
 * keeps the dispatcher pumping until the key handler fills _result and calls HideHandlerDialog,
 * which sets _hideRequest. SetParent must be called before ShowHandlerDialog, because both it and
 * HideHandlerDialog use _parent.
 */
namespace LanvoLor {
    using System;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Data;
    using Microsoft.Win32;

    /// <summary>
    /// Interaction logic for MrpSelectDialog.xaml
    /// </summary>    
    public partial class MrpSelectDialog : UserControl 
    {
        public static readonly DependencyProperty MessageProperty = System.Windows.DependencyProperty.Register("Message", typeof(string), typeof(MrpSelectDialog), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Holds the table passed to ShowHandlerDialog, exposed as LedgerSum.
        /// </summary>
        public static readonly DependencyProperty LedgerSumProperty = DependencyProperty.Register("LedgerSum", typeof(System.Data.DataTable), typeof(MrpSelectDialog), new UIPropertyMetadata(null));
        private DataGridHelper Dg = new DataGridHelper();
        private bool _hideRequest;
        /// <summary>
        /// Written by the key handler and returned once the wait loop ends.
        /// </summary>
        private ItemIdMrp _result;
        private UIElement _parent;
        public MrpSelectDialog()
        {
            this.InitializeComponent();
            // Starts hidden and is only shown for the duration of ShowHandlerDialog.
            this.Visibility = Visibility.Hidden;
        }
       
        public void SetParent(UIElement parent)
        {
            this._parent = parent;
        }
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
        public ItemIdMrp ShowHandlerDialog(string message ,DataTable LedSum)
        {
            this.Message = message;
            LedgerSum = LedSum;
            this.Visibility = Visibility.Visible;
            // Disabling the parent keeps input on this overlay; HideHandlerDialog turns it back
            // on.
            this._parent.IsEnabled = false;
            this._hideRequest = false;
            DispGrid.Focus();
            // Places the current cell on the first row and column, so Return pressed at once picks
            // the first row; GetItemAt(0) throws if the grid has no items.
            DispGrid.CurrentCell = new System.Windows.Controls.DataGridCellInfo(DispGrid.Items.GetItemAt(0), DispGrid.Columns[0]);
            // Blocks the caller without freezing the UI: each empty Background-priority Invoke
            // returns only after queued higher-priority work such as input and rendering has run,
            // and the 20 ms sleep limits the spin. The shutdown check ends the loop when the
            // application closes.
            while (!this._hideRequest)
            {
                if (this.Dispatcher.HasShutdownStarted || this.Dispatcher.HasShutdownFinished)
                {
                    break;
                }
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate { }));
                Thread.Sleep(20);              
              
            }
            return _result;
        }
      
        private void HideHandlerDialog()
        {
            this._hideRequest = true;
            this.Visibility = Visibility.Hidden;
            this._parent.IsEnabled = true;
        }

        private void DispGrid_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Every key press clears the result first, so only a Return on a DataRowView row
            // leaves non-zero values.
            _result.ItemId = 0; _result.Mrp = 0;
            if (e.Key == System.Windows.Input.Key.Return)
            {
                DataRowView row = DispGrid.CurrentCell.Item as DataRowView;
                if (row != null)
                {
                    string itemnm = string.Empty;
                     itemnm = row.Row["Mrp"].ToString();
                    _result.Mrp = Convert.ToDouble(itemnm);
                    _result.ItemId = Convert.ToInt64(row.Row["ItemId"].ToString() );
                    // Sets _hideRequest, which ends the loop in ShowHandlerDialog.
                    HideHandlerDialog();
                }
            }
        }
    }
}
