/*
 * Shows an in-window modal panel that creates a customer ledger from a privilege card code and
 * returns the saved ledger's id. ShowHandlerDialog builds a fresh LedgersViewModel, makes it the
 * DataContext, disables the parent and pumps the dispatcher until OK or Cancel hides the panel.
 * The focus and key handlers share DisplayGrid and DispGridData: focus loads a name and id list
 * for a grid-bound text box, and later keys filter or navigate it. SetParent must run before
 * ShowHandlerDialog.
 */
using System;
using System.Data;
using System.Threading;
using System.Reflection;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
namespace LanvoLor
{
    public partial class CreateCustomerDialog : UserControl
    {

        public CreateCustomerDialog()
        {
            InitializeComponent();
            this.Visibility = Visibility.Collapsed;
        }
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(
    "Message", typeof(string), typeof(CreateCustomerDialog),
            new UIPropertyMetadata(string.Empty));
        public static readonly DependencyProperty CustomerInfoProperty = DependencyProperty.Register(
    "CustomerInfo", typeof(LedgersViewModel), typeof(CreateCustomerDialog),
    new UIPropertyMetadata(null));

        #region "Local Variables" 
        private HUtil Util = new HUtil();
        private DataGridHelper Dg = new DataGridHelper();
        private WindowControlFlow WinCntrl = new WindowControlFlow();
        /// <summary>
        /// DispGridData is reloaded each time a grid-bound text box gets focus, and later key
        /// presses in that box filter it.
        /// </summary>
        private HDataGrid DisplayGrid = new HDataGrid();
        private DataTable DispGridData = new DataTable();
        private FetchData GetData = new FetchData();

        #endregion

        #region "Public Declaration"

        public string LedgerName { get; set; }
        public bool SeriesWiseBlocking { get; set; }
        public int PriceListId { get; set; }
        public string PriceListName { get; set; }

        #endregion

        #region "Partial Variable Declaration" 

        private System.Windows.UIElement _parent;
        private bool _hideRequest;
        /// <summary>
        /// The ledger id that ShowHandlerDialog returns. OK sets it to the saved id, and Cancel
        /// sets it to the view model's current ledgerId.
        /// </summary>
        private int _result;


        #endregion
        public void SetParent(System.Windows.UIElement parent)
        {
            this._parent = parent;
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public LedgersViewModel CustomerInfo
        {
            get { return (LedgersViewModel)GetValue(CustomerInfoProperty); }
            set { SetValue(CustomerInfoProperty, value); }
        }

        /// <summary>
        /// PrivCode fills both PrivilageCardCode and Mobile, and OkButton_Click later appends it to
        /// the entered name. The wait loop runs an empty Background-priority delegate every 20 ms
        /// so clicks and keys still get handled. It stops when HideHandlerDialog sets _hideRequest
        /// or the dispatcher shuts down.
        /// </summary>
        public int ShowHandlerDialog(string message,string PrivCode, string UserAccessLevel)
        {
            this.Message = message;
            this.CustomerInfo = new LedgersViewModel(UserAccessLevel);
            this.CustomerInfo.PrivilageCardCode = PrivCode;
            this.CustomerInfo.Mobile = PrivCode;
            // Set after the view model is filled, so data bindings on the panel resolve against
            // this CustomerInfo.
            this.DataContext = CustomerInfo;
            this.Visibility = Visibility.Visible;
            txtName.Focus();
            this._parent.IsEnabled = false;
            this._hideRequest = false;
            while (!this._hideRequest)
            {
                if (this.Dispatcher.HasShutdownStarted ||
                    this.Dispatcher.HasShutdownFinished)
                {
                    break;
                }

                this.Dispatcher.Invoke(DispatcherPriority.Background,
                    new ThreadStart(delegate { }));
                Thread.Sleep(20);
            }

            return this._result;
        }

        private void HideHandlerDialog()
        {
            this._hideRequest = true;
            this.Visibility = Visibility.Collapsed;
            this._parent.IsEnabled = true;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // The saved name becomes "Name-Code". For example, "Ravi " with code "123" gives
            // "Ravi-123". A failed Save restores the entered name, so pressing Save again builds
            // it afresh. A null name counts as empty; a null code throws.
            string enteredName = this.CustomerInfo.LedgerName;
            this.CustomerInfo.LedgerName = (enteredName ?? string.Empty).Trim() + '-' + this.CustomerInfo.PrivilageCardCode.Trim();
            if (this.CustomerInfo.Save())
            {
                // ObjSaveId holds the id assigned by Save, and it becomes both the view model's
                // ledgerId and the dialog's return value.
                this.CustomerInfo.ledgerId = this.CustomerInfo.ObjSaveId;
                this._result = this.CustomerInfo.ledgerId;
                this.HideHandlerDialog();
            }
            else
            {
                this.CustomerInfo.LedgerName = enteredName;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is saved here. The result is the fresh view model's ledgerId, which OK has
            // not set during this showing.
            this._result = this.CustomerInfo.ledgerId;
            this.HideHandlerDialog();
        }

        /// <summary>
        /// Enter and Backspace pass to the WindowControlFlow flow handlers, Down passes to its
        /// down-arrow handler, and any other key re-filters DispGridData when the sender is a
        /// grid-bound HTextBox. Backspace takes the back-key path, so this method does not
        /// re-filter after it. Exceptions are logged rather than rethrown, with a source such as
        /// "LanvoLor.CreateCustomerDialog:KeyPressHandler".
        /// </summary>
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    if (sender is HTextBox)
                    {
                        HTextBox txtBox = (HTextBox)sender;
                        WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                    }
                    else
                    {
                        WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                    }
                }
                else if (e.Key == Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, this.DisplayGrid, this.DispGridData, string.Empty);
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, this.DispGridData);
                }
                else
                {
                    if (sender is HTextBox)
                    {
                        HTextBox txtBox = (HTextBox)sender;
                        if (txtBox.BoundToDataGrid)
                        {
                            WinCntrl.FilterDTableData((HTextBox)sender, DisplayGrid, this.DispGridData, string.Empty);
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                this.Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Resets the grid's row count and selects the box's text. For a grid-bound box it reloads
        /// DispGridData with the list named by GridDataName, binds and formats DisplayGrid, and
        /// filters by the box's current text. Any other HTextBox empties the table, so later keys
        /// have no earlier list to filter.
        /// </summary>
        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    this.DisplayGrid.GridRowCount = 0;
                    HTextBox txtBox = (HTextBox)sender;
                    txtBox.IsEmpty = false;
                    txtBox.SelectAll();
                    if (txtBox.BoundToDataGrid)
                    {
                        this.DispGridData.Clear();
                        this.DisplayGrid.GridContentName = txtBox.GridDataName;
                        this.DispGridData = this.GetData.GetInv_Name_Id_List(txtBox.GridDataName, 0, 0, 0, 0);
                        this.DisplayGrid.ItemsSource = this.DispGridData.DefaultView;
                        WinCntrl.FormatDisplayGrid(this.DisplayGrid);
                        WinCntrl.FilterDTableData((HTextBox)sender, DisplayGrid, this.DispGridData, string.Empty);
                    }
                    else
                    {
                        this.DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                this.Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

     
    }
}
