/*
 * An in-window modal overlay lets the user in a CurrentUser record change their password, and
 * blocks its caller until OK or Cancel. ShowHandlerDialog fills in the user name, clears both
 * password boxes, shows the control, disables the parent set by SetParent, and pumps the
 * dispatcher until a button handler raises the hide flag. OK checks the typed current password
 * through FetchData.GetUserAuthenticity. If that returns true, it writes the trimmed new password
 * through SaveData.UpdateUserPassWord; otherwise it shows a message box. Either way OK makes the
 * call return true, and Cancel makes it return false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Markup;
using System.CodeDom.Compiler;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for ChangePasswordDialog.xaml
    /// </summary>
    public partial class ChangePasswordDialog : UserControl
    {
        #region Private fields
        private bool _hideRequest = false;
        private bool _result = false;
        /// <summary>
        /// Must be set before ShowHandlerDialog, which disables it while showing; HideHandlerDialog
        /// re-enables it.
        /// </summary>
        private UIElement _parent;
        #endregion

        #region Ctor
        public ChangePasswordDialog()
        {
            InitializeComponent();
            this.Visibility = Visibility.Hidden;
        }
        #endregion

        public void SetParent(UIElement parent)
        {
            _parent = parent;
        }

        #region Public properties
        // Using a DependencyProperty as the backing store for Message.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(ChangePasswordDialog), new UIPropertyMetadata(string.Empty));
        public static readonly DependencyProperty UserInfoProperty =
            DependencyProperty.Register("UserInfo", typeof(DataStructs.CurrentUser), typeof(ChangePasswordDialog), new UIPropertyMetadata(null));



        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }
        public DataStructs.CurrentUser UserInfo
        {
            get { return (DataStructs.CurrentUser)GetValue(UserInfoProperty); }
            set { SetValue(UserInfoProperty, value); }
        }
        #endregion

        public bool ShowHandlerDialog(string message, DataStructs.CurrentUser _UserInfo)
        {
            UserInfo = _UserInfo;
            txtUserName.Text = UserInfo.UserName;
            // Cleared on every show so entries from an earlier use of the dialog are not carried
            // over.
            txtCurrentPassword.Password = "";
            txtNewPassword.Password = "";
            Message = message;

            this.Visibility = Visibility.Visible;
            OkButton.Focus();
            _parent.IsEnabled = false;

            // Reset because the previous hide left it true, which would end the loop immediately.
            _hideRequest = false;

            while (!_hideRequest)
            {
                // HACK: Stop the thread if the application is about to close
                if (this.Dispatcher.HasShutdownStarted || this.Dispatcher.HasShutdownFinished)
                {
                    break;
                }

                // HACK: Simulate "DoEvents"
                this.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));

                // 20 ms between dispatcher pumps keeps the wait loop at about 50 passes per
                // second.
                Thread.Sleep(20);
            }
            return _result;
        }

        #region Private Helpers
        private void HideHandlerDialog()
        {
            _hideRequest = true;
            this.Visibility = Visibility.Hidden;
            _parent.IsEnabled = true;
        }
        #endregion

        #region Event Handlers
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // ValidatePassword runs first, so the new password is written only when the current
            // one is accepted.
            if (ValidatePassword())
            {
                SaveData _Sd = new SaveData();
                // The new password is trimmed, so " abc " is stored as "abc", matching the
                // trimming applied to the current password in ValidatePassword.
                _Sd.UpdateUserPassWord(UserInfo.UserId, txtNewPassword.Password.Trim());
            }
            else
            {
                System.Windows.MessageBox.Show("Invalid Password");
            }
            // Set regardless of the validation outcome, so a true return tells the caller only
            // that OK was pressed.
            _result = true;
            HideHandlerDialog();
        }
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            _result = false;
            HideHandlerDialog();
        }

        /// <summary>
        /// Returns GetUserAuthenticity's verdict for this user id and the trimmed current-password
        /// text.
        /// </summary>
        private bool ValidatePassword()
        {
            FetchData _Sd = new FetchData();
            return _Sd.GetUserAuthenticity(UserInfo.UserId, txtCurrentPassword.Password.Trim());
        }

        #endregion

    }
}
