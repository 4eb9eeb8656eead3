/*
 * Shows an in-window modal panel listing databases from a DataTable and returns the DbName of the
 * row picked with Enter. ShowHandlerDialog disables the parent given to SetParent and pumps the
 * dispatcher until the grid's key handler hides the panel.
 */
using System.Data;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
namespace LanvoLor
{
    public partial class DatabaseSelectDialog : UserControl
    {

        public DatabaseSelectDialog()
        {
            InitializeComponent();
            this.Visibility = Visibility.Collapsed;
        }
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(
    "Message", typeof(string), typeof(DatabaseSelectDialog),
            new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty DatabaseListProperty = DependencyProperty.Register(
"DatabaseList", typeof(DataTable), typeof(DatabaseSelectDialog),
new UIPropertyMetadata(null));

        #region "Partial Variable Declaration" 

        private System.Windows.UIElement _parent;
        private bool _hideRequest;
        /// <summary>
        /// Holds the chosen DbName, or an empty string if the last key seen was not a successful
        /// Enter. It is null if the dispatcher shuts down before any key reaches the grid.
        /// </summary>
        private string _result;


        #endregion

        #region "Private User Defined Variables"
        private DataGridHelper Dg = new DataGridHelper();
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

        public DataTable DatabaseList
        {
            get { return (DataTable)GetValue(DatabaseListProperty); }
            set { SetValue(DatabaseListProperty, value); }
        }

        public string ShowHandlerDialog(string message,DataTable _DatabaseList)
        {
            this.Message = message;
            this.DatabaseList = _DatabaseList;
            this.Visibility = Visibility.Visible;
            this._parent.IsEnabled = false;
            this._hideRequest = false;
            // Focus goes to the grid so its PreviewKeyDown receives Enter. The loop then handles
            // input every 20 ms until the panel is hidden or the dispatcher shuts down.
            DispGrid.Focus();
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

        /// <summary>
        /// Each key first clears the result. Enter on a row whose item is a DataRowView takes its
        /// DbName column and closes the panel. Enter with no such current item leaves the panel
        /// open with an empty result.
        /// </summary>
        private void DispGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            this._result = string.Empty;
            if (e.Key == Key.Return)
            {
                DataRowView drv = DispGrid.CurrentCell.Item as DataRowView;
                if (drv != null)
                {
                    this._result = drv.Row["DbName"].ToString();
                    this.HideHandlerDialog();
                }
            }
        }
    }
}
