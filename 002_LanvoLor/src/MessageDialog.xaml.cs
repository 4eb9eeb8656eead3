/*
 * Shows a modal message inside a window instead of as a separate one. ShowHandlerDialog disables
 * the parent given to SetParent, then blocks while pumping the dispatcher until OkButton_Click
 * sets the hide flag, hides the control and re-enables the parent. SetParent must be called before
 * the first ShowHandlerDialog, since both methods use the parent directly.
 */
namespace LanvoLor {
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// An in-window message box: ShowHandlerDialog shows the text over the parent, keeps the parent
    /// disabled and returns when OK is pressed.
    /// </summary>
    public partial class MessageDialog : UserControl {
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(MessageDialog), new UIPropertyMetadata(string.Empty));

        private bool _hideRequest;
        private UIElement _parent;

        public MessageDialog() {
            this.InitializeComponent();
            this.Visibility = Visibility.Hidden;
        }

        public void SetParent(UIElement parent) {
            this._parent = parent;
        }
        public string Message {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }
        public void ShowHandlerDialog(string message) {
            this.Message = message;
            this.Visibility = Visibility.Visible;
            this.OkButton.Focus();
            this._parent.IsEnabled = false;
            this._hideRequest = false;
            // The method spins instead of returning. Each pass runs queued dispatcher work at
            // Background priority so the window still renders and can handle the OK click, then
            // sleeps 20 ms to keep the wait from using the whole CPU.
            while (!this._hideRequest) {
                // Stops waiting once the application is shutting down; the parent is then left
                // disabled.
                if (this.Dispatcher.HasShutdownStarted || this.Dispatcher.HasShutdownFinished) {
                    break;
                }
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate { }));
                Thread.Sleep(20);
            }
        }
        private void OkButton_Click(object sender, RoutedEventArgs e) {
            this._hideRequest = true;
            this.Visibility = Visibility.Hidden;
            this._parent.IsEnabled = true;
        }
    }
}
