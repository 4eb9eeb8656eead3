using System;
using System.Windows;
using System.Windows.Input;

namespace LanvoLor
{   
    /// <summary>
    /// HWindow is a custom window class.
    /// </summary>
    public class HWindow : MahApps.Metro.Controls.MetroWindow
    {
        /// <summary>
        /// Each identifier defaults to -1, which marks it as not yet assigned.
        /// </summary>
        public static readonly DependencyProperty TransactionIdProperty = DependencyProperty.Register("TransactionId", typeof(int),
            typeof(HWindow), new UIPropertyMetadata(-1));

        public static readonly DependencyProperty ConsoleClientIdProperty = DependencyProperty.Register("ConsoleClientId", typeof(int),
            typeof(HWindow), new UIPropertyMetadata(-1));

        public static readonly DependencyProperty ConsoleIdProperty = DependencyProperty.Register("ConsoleId", typeof(int),
            typeof(HWindow), new UIPropertyMetadata(-1));

        public static readonly DependencyProperty ServerIdProperty = DependencyProperty.Register("ServerId", typeof(int),
            typeof(HWindow), new UIPropertyMetadata(-1));

        /// <summary>
        /// The create/alter shortcut of lookup boxes (Alt+C, Alt+A), shared by the screens that
        /// bind it.
        /// </summary>
        public static RoutedCommand txtHotKeysHandler = new RoutedCommand();

        /// <summary>
        /// The styling and behaviour come from MetroWindow; this class adds only the identifier
        /// properties.
        /// </summary>
        public HWindow() : base()
        {

        }

        #region Custom DPs
        /// <summary>
        /// These wrappers go through GetValue and SetValue so the values also take part in binding
        /// and styling.
        /// </summary>
        public int TransactionId
        {
            get { return (int)GetValue(TransactionIdProperty); }
            set { SetValue(TransactionIdProperty, value); }
        }

        public int ConsoleClientId
        {
            get { return (int)GetValue(ConsoleClientIdProperty); }
            set { SetValue(ConsoleClientIdProperty, value); }
        }

        public int ConsoleId
        {
            get { return (int)GetValue(ConsoleIdProperty); }
            set { SetValue(ConsoleIdProperty, value); }
        }

        public int ServerId
        {
            get { return (int)GetValue(ServerIdProperty); }
            set { SetValue(ServerIdProperty, value); }
        }

        #endregion


        /// <summary>
        /// Activates the owner window after this window closes, so this window must have an Owner
        /// set.
        /// </summary>
        private void HWindow_Closed(object sender, EventArgs e)
        {
            //To bring focus back to the parent window
            Owner.Activate();
        }
    }

    /// <summary>
    /// TransactionId for the screens whose root is a plain MetroWindow, kept in the same
    /// property HWindow uses, so WindowLoader sets it on every screen alike.
    /// </summary>
    public static class WindowTransactionId
    {
        extension(Window Win)
        {
            public int TransactionId
            {
                get { return (int)Win.GetValue(HWindow.TransactionIdProperty); }
                set { Win.SetValue(HWindow.TransactionIdProperty, value); }
            }
        }
    }
}
