/*
 * A reusable device picker that blocks its caller until the user picks a device. ShowHandlerDialog
 * shows the control with a message and device collection, disables the parent given earlier to
 * SetParent, and pumps the dispatcher in a loop. Pressing Return on a device row stores that
 * device's id and calls HideHandlerDialog, which ends the loop and re-enables the parent, so
 * ShowHandlerDialog returns the id. SetParent has to be called first, because showing and hiding
 * both dereference the parent.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Threading;
using HorizonDeviceConnector;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for DeviceSelectDialog.xaml
    /// </summary>
    public partial class DeviceSelectDialog : System.Windows.Controls.UserControl
    {
        #region MessageProperty
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(DeviceSelectDialog), new System.Windows.UIPropertyMetadata(string.Empty));
        #endregion

        /// <summary>
        /// Set only by HideHandlerDialog, and polled by the wait loop in ShowHandlerDialog to know
        /// when to return.
        /// </summary>
        private bool _hideRequest;
        #region Result
        /// <summary>
        /// Stays null until the first key press in the grid, so a loop ended by dispatcher shutdown
        /// before any key press returns null.
        /// </summary>
        private string _result;
        #endregion
        #region Message_m

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        #endregion Message

        #region Dialog_UI_Utility_Methods_Implementation
        #region DialogParent
        private UIElement _parent;
        #endregion

        #region SetParent

        public void SetParent(UIElement parent)
        {
            this._parent = parent;
        }
        #endregion

        #region ShowHandlerDialog
        public static readonly DependencyProperty DeviceListProperty = DependencyProperty.Register("DeviceList", typeof(PortableDeviceCollection), typeof(DeviceSelectDialog), new System.Windows.UIPropertyMetadata(null));

        public PortableDeviceCollection DeviceList
        {
            get { return (PortableDeviceCollection)GetValue(DeviceListProperty); }
            set { SetValue(DeviceListProperty, value); }
        }

        DataGridHelper Dg = new DataGridHelper();

        public string ShowHandlerDialog(string message, PortableDeviceCollection Devices)
        {
            Message = message;
            DeviceList = Devices;
            
            this.Visibility = Visibility.Visible;
            this._parent.IsEnabled = false;
            this._hideRequest = false;
            this.DispGrid.Focus();
            // Invoking an empty delegate at Background priority on the UI thread returns only
            // after higher-priority work such as input and rendering has run. This keeps the UI
            // responsive while this call blocks, and the 20 ms sleep limits CPU use between
            // passes.
            while (!this._hideRequest)
            {
                if (Dispatcher.HasShutdownStarted || Dispatcher.HasShutdownFinished)
                {
                    break;
                }

                Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
                Thread.Sleep(20);
            }
            return this._result;
        }

        #endregion

        #region HideHandlerDialog

        private void HideHandlerDialog()
        {
            this._hideRequest = true;
            this.Visibility = Visibility.Collapsed;
            this._parent.IsEnabled = true;
        }
        #endregion HideHandlerDialog
        #endregion Dialog_UI_Utility_Methods_Implementation
        public DeviceSelectDialog()
        {
            InitializeComponent();
            this.Visibility = Visibility.Collapsed;
        }

        private void DispGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Every key press clears the result first, so only a Return on a device row leaves an
            // id behind.
            _result = string.Empty;
            if (e.Key == Key.Return)
            {
                // CurrentCell.Item is the row object under the focused cell; if it is not a
                // PortableDevice, the cast yields null and Return does nothing.
                var TransSelected = this.DispGrid.CurrentCell.Item as HorizonDeviceConnector.PortableDevice;
                if (TransSelected != null)
                {
                    _result = TransSelected.DeviceId;
                    HideHandlerDialog();
                }
            }
        }
    }
}
