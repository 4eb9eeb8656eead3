/*
 * Works as a modal overlay inside its parent window. ShowHandlerDialog disables the parent, then
 * keeps the dispatcher running in a loop until a handler calls HideHandlerDialog, so the caller
 * waits while the buttons and grid stay live. SetParent has to be called first, because both
 * methods use the parent. Sign-in fills ClientLicenses for the grid, and a successful mapping ends
 * the loop with true.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace LanvoLor
{
    /// <summary>
    /// Overlay that signs a cloud user in (or creates one), lists the user's client access
    /// licences and maps the one picked with Enter to this machine, writing the cloud access
    /// config. ShowHandlerDialog returns true once a licence is mapped.
    /// </summary>
    public partial class CloudUserManagementDialog : UserControl
    {
        /// <summary>
        /// Lets the licence grid bind to the list; it stays null until a sign-in succeeds.
        /// </summary>
        public static readonly DependencyProperty ClientLicensesProperty = DependencyProperty.Register(
            "ClientLicenses", typeof(ObservableCollection<ClientAccessLicenseInfo>), typeof(CloudUserManagementDialog),
            new UIPropertyMetadata(null));

        private UIElement _parent;
        private bool _hideRequest;
        private bool _result;
        /// <summary>
        /// Created anew by each ShowHandlerDialog, so the button and grid handlers depend on that
        /// call having run.
        /// </summary>
        private CloudAccessManager CloudManager;
        HUtil Util = new HUtil();

        public CloudUserManagementDialog()
        {
            InitializeComponent();
            // Starts hidden; only ShowHandlerDialog makes it visible.
            this.Visibility = Visibility.Collapsed;
        }

        public ObservableCollection<ClientAccessLicenseInfo> ClientLicenses
        {
            get { return (ObservableCollection<ClientAccessLicenseInfo>)GetValue(ClientLicensesProperty); }
            set { SetValue(ClientLicensesProperty, value); }
        }

        public void SetParent(UIElement parent)
        {
            this._parent = parent;
        }

        public bool ShowHandlerDialog()
        {
            // Resets the manager, the list and the result, so one show never carries state from an
            // earlier one.
            CloudManager = new CloudAccessManager();
            ClientLicenses = null;
            _result = false;
            this.Visibility = Visibility.Visible;
            this._parent.IsEnabled = false;
            this._hideRequest = false;
            txtCloudUserName.Focus();
            // Each pass runs an empty delegate at Background priority, which first lets the
            // waiting input and render work run, and then sleeps 20 ms. The loop ends when a
            // handler sets _hideRequest or the dispatcher shuts down, and in the second case the
            // result stays false.
            while (!this._hideRequest)
            {
                if (this.Dispatcher.HasShutdownStarted || this.Dispatcher.HasShutdownFinished)
                {
                    break;
                }
                this.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
                Thread.Sleep(20);
            }
            return this._result;
        }

        private void HideHandlerDialog()
        {
            // Setting the flag lets the loop in ShowHandlerDialog leave on its next pass and
            // return _result.
            this._hideRequest = true;
            this.Visibility = Visibility.Collapsed;
            this._parent.IsEnabled = true;
        }

        private void cmdSignIn_Click(object sender, RoutedEventArgs e)
        {
            // Any non-zero result counts as signed in; zero leaves the list as it was.
            if (CloudManager.AuthenticateUser(txtCloudUserName.Text.Trim(), txtCloudPassword.Password) != 0)
            {
                ClientLicenses = CloudManager.GetDataClientLicInfo();
                LicGrid.Focus();
            }
        }

        private void cmdCreateUser_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty name or password stops the check before CreateCloudUser is called. A
                // false result shows nothing, and an exception shows its message.
                if (txtCloudUserName.Text.Trim() != "" && txtCloudPassword.Password != "" && CloudManager.CreateCloudUser(txtCloudUserName.Text.Trim(), txtCloudPassword.Password))
                {
                    MessageBox.Show("Cloud User Created");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmdCancel_Click(object sender, RoutedEventArgs e)
        {
            this._result = false;
            this.HideHandlerDialog();
        }

        private void LicGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The item of the current cell is its row; without a licence row, Enter goes on to
                // the grid.
                ClientAccessLicenseInfo Lic = LicGrid.CurrentCell.Item as ClientAccessLicenseInfo;
                if (Lic != null)
                {
                    // Marks the key as handled so the grid does not also act on Enter.
                    e.Handled = true;
                    try
                    {
                        // When mapping returns false, the dialog stays open and shows no message.
                        if (CloudManager.MapClientToLic(Lic))
                        {
                            // The config is written to the program folder before the dialog
                            // reports success.
                            CloudManager.GenerateCloudAccessConfig(HorizonMainClass.SftInfo.AppPath);
                            this._result = true;
                            this.HideHandlerDialog();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logs under "type:method" and keeps the dialog open so another row can be
                        // tried.
                        Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                        MessageBox.Show("Licence Activation Failed");
                    }
                }
            }
        }
    }
}
