/*
 * Shows a message with a grid of portable devices as an in-window modal popup and returns the
 * device the user picks. ShowHandlerDialog makes the control visible and disables the parent
 * element. It then blocks the calling code by pumping the dispatcher until a key or button handler
 * calls HideHandlerDialog. The caller gets back whatever string the handlers last stored in
 * _result. SetParent must be called before ShowHandlerDialog, because both showing and hiding
 * touch the parent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using HorizonDeviceConnector;
using System.Threading;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for PopUpMessageTemplate.xaml
    /// </summary>
    public partial class PopUpMessageTemplate : UserControl
    {
        #region -- Fields --

        private DataGridHelper Dg = new DataGridHelper();
        private bool _hideRequest;
        private string _result;
        private UIElement _parent;

        #endregion

        #region -- Constructor --

        public PopUpMessageTemplate()
        {
            InitializeComponent();

            // The popup starts hidden; only ShowHandlerDialog makes it visible.
            Visibility = Visibility.Collapsed;
        }

        #endregion

        /// <summary>
        /// Must be set before ShowHandlerDialog, which disables this element while the popup is
        /// open; HideHandlerDialog re-enables it.
        /// </summary>
        public void SetParent(UIElement parent)
        {
            _parent = parent;
        }


        #region -- Dependency Property --

        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(PopUpMessageTemplate), new UIPropertyMetadata(string.Empty));

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public static readonly DependencyProperty DeviceListProperty =
            DependencyProperty.Register("DeviceList", typeof(PortableDeviceCollection), typeof(PopUpMessageTemplate), new UIPropertyMetadata(null));

        public PortableDeviceCollection DeviceList
        {
            get { return (PortableDeviceCollection)GetValue(DeviceListProperty); }
            set { SetValue(DeviceListProperty, value); }
        }

        #endregion

        #region -- Events --

        public string ShowHandlerDialog(string message, PortableDeviceCollection Devices)
        {
            Message = message;
            DeviceList = Devices;
            Visibility = Visibility.Visible;
            _parent.IsEnabled = false;
            _hideRequest = false;
            DispGrid.Focus();
            // Each pass runs an empty delegate at Background priority, so queued input and
            // rendering at higher priority get processed first. That lets the key and button
            // handlers set _hideRequest while the caller stays blocked here, and the loop also
            // ends if the dispatcher shuts down.
            while (!_hideRequest)
            {
                if (Dispatcher.HasShutdownStarted || Dispatcher.HasShutdownFinished)
                    break;
                Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
                Thread.Sleep(20);
            }
            return _result;
        }

        private void HideHandlerDialog()
        {
            _hideRequest = true;
            Visibility = Visibility.Collapsed;
            _parent.IsEnabled = true;
        }

        private void DispGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Every key press clears the result first. Only Return on a current row that holds a
            // PortableDevice stores its DeviceId and closes, so any other key leaves the popup
            // open with an empty result.
            _result = string.Empty;
            if (e.Key == Key.Return)
            {
                PortableDevice SelItem = DispGrid.CurrentCell.Item as PortableDevice;
                if (SelItem != null)
                {
                    _result = SelItem.DeviceId;
                    HideHandlerDialog();
                }
            }
            
        }

        /// <summary>
        /// OK and Cancel both return an empty string, so a device id comes back only through the
        /// Return key.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            _result = "";
            HideHandlerDialog();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            _result = "";
            HideHandlerDialog();
        }

        #endregion

    }
}
