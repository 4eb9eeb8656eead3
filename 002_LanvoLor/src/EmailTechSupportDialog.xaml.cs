/*
 * A form that blocks its caller while the user describes an issue for tech support and picks files
 * to attach. ShowHandlerDialog resets the description and attachment list, reads IsServer from
 * HorizonMainClass.SftInfo, and makes the control its own DataContext. It then pumps the
 * dispatcher until OK or Cancel calls HideHandlerDialog. OK first hands the description, the
 * AttachDb flag and the attached paths to EmailSender, and the method returns true. Cancel returns
 * false without sending.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Microsoft.Win32;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for EmailTechSupportDialog.xaml
    /// </summary>
    public partial class EmailTechSupportDialog : System.Windows.Controls.UserControl
    {
        #region MessageProperty
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(EmailTechSupportDialog), new System.Windows.UIPropertyMetadata(string.Empty));
        #endregion

        public static readonly DependencyProperty IssueDiscriptionProperty = DependencyProperty.Register("IssueDiscription", typeof(string), typeof(EmailTechSupportDialog), new System.Windows.UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty AttachDbProperty = DependencyProperty.Register("AttachDb", typeof(bool), typeof(EmailTechSupportDialog), new System.Windows.UIPropertyMetadata(false));

        public static readonly DependencyProperty IsServerProperty = DependencyProperty.Register("IsServer", typeof(bool), typeof(EmailTechSupportDialog), new System.Windows.UIPropertyMetadata(false));

        /// <summary>
        /// Holds the full paths of the picked files. ShowHandlerDialog replaces it with a new empty
        /// collection, so attachments from an earlier showing do not carry over.
        /// </summary>
        public static readonly DependencyProperty AttachmentLstProperty = DependencyProperty.Register("AttachmentLst", typeof(ObservableCollection<string>), typeof(EmailTechSupportDialog), new System.Windows.UIPropertyMetadata(null));


        private bool _hideRequest;
        #region Result
        /// <summary>
        /// True only when the form was closed with OK; Cancel sets it back to false.
        /// </summary>
        private bool _result;
        #endregion
        #region Message_m

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public string IssueDiscription
        {
            get { return (string)GetValue(IssueDiscriptionProperty); }
            set { SetValue(IssueDiscriptionProperty, value); }

        }

        public bool AttachDb
        {
            get { return (bool)GetValue(AttachDbProperty); }
            set { SetValue(AttachDbProperty, value); }

        }

        public bool IsServer
        {
            get { return (bool)GetValue(IsServerProperty); }
            set { SetValue(IsServerProperty, value); }

        }

        public ObservableCollection<string> AttachmentLst
        {
            get { return (ObservableCollection<string>)GetValue(AttachmentLstProperty); }
            set { SetValue(AttachmentLstProperty, value); }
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

        DataGridHelper Dg = new DataGridHelper();

        public bool ShowHandlerDialog(string message)
        {
            // Clears the description on each showing. AttachDb is not reset here, so it keeps
            // whatever value it was last given.
            IssueDiscription = "";
            IsServer = HorizonMainClass.SftInfo.IsServer;
            AttachmentLst = new ObservableCollection<string>();

            Message = message;

            this.Visibility = Visibility.Visible;
            this._parent.IsEnabled = false;
            this._hideRequest = false;
            // With the control as its own DataContext, XAML bindings that name no source resolve
            // against these dependency properties.
            this.DataContext = this;

            // Same blocking wait as the other dialogs: it pumps Background-priority work every 20
            // ms until HideHandlerDialog sets the flag or the dispatcher shuts down.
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
        public EmailTechSupportDialog()
        {
            InitializeComponent();
            this.Visibility = Visibility.Collapsed;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this._result = true;
            // The email is sent before hiding, so the form stays visible and the parent stays
            // disabled while sending. If SendEmail throws, HideHandlerDialog is skipped.
            SendEmail();
            HideHandlerDialog();
            
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this._result = false;
            HideHandlerDialog();
        }

        private void DispGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

      

        private void cmdAttachment_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // ShowDialog returns a nullable bool, and only true (a file was chosen) adds a path.
            // Picking the same file twice adds it twice.
            if (openFileDialog.ShowDialog() == true)
            {
                string filename = openFileDialog.FileName;
                this.AttachmentLst.Add(filename);
                // This assigns the same collection each time. Because it is an
                // ObservableCollection, FileList also shows later additions made to it.
                this.FileList.ItemsSource = this.AttachmentLst;
            }
        }


        private void SendEmail()
        {
            EmailSender objEmailSender = new EmailSender();
            // Copies the paths into a plain list, so EmailSender gets a snapshot rather than the
            // bound collection.
            List<string> LstAttachments = AttachmentLst.ToList<string>();
            objEmailSender.SendEmailToTechSupport(IssueDiscription, AttachDb, LstAttachments);
        }
    }
}
