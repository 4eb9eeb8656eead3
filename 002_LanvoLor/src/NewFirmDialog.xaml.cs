/*
 * Lets the user edit a firm's name, books-from date and financial-year start, then returns the
 * Company object with the edited values. ShowHandlerDialog fills the controls from the passed
 * Company, disables the parent and pumps the dispatcher until OkButton_Click or CancelButton_Click
 * sets _result and calls HideHandlerDialog. SetParent has to be called before the dialog is shown.
 * OK writes the edited values into the object read from CompanyInfo and sets CreatFlg. Cancel
 * returns what CompanyInfo holds and does not read the controls.
 */
namespace LanvoLor {    
    using System;
    using System.Data.SqlClient ;
    using DataStructs;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Win32;
    using System.Printing;
    using System.Windows.Xps;
    using System.Windows.Xps.Packaging;
  
    /// <summary>
    /// Interaction logic for NewFirmDialog.xaml
    /// </summary>    
    public partial class NewFirmDialog : UserControl 
    {
        public static readonly DependencyProperty MessageProperty = System.Windows.DependencyProperty.Register("Message", typeof(string), typeof(NewFirmDialog), new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty CompanyInfoProperty = DependencyProperty.Register("CompanyInfo", typeof(Company), typeof(NewFirmDialog), new UIPropertyMetadata(null));

        private bool _hideRequest;
        private Company _result;
        private UIElement _parent;
        public NewFirmDialog()
        {
            this.InitializeComponent();          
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
      public Company CompanyInfo
      {
          get { return (Company)GetValue(CompanyInfoProperty); }
          set { SetValue(CompanyInfoProperty, value); }
      }
        public Company ShowHandlerDialog(string message , Company _CompanyInfo)
        {
            this.CompanyInfo = _CompanyInfo;
            // Builds the default name from the start year. For a year Y the text reads FirmName -
            // GST - (Y-Y+1), and AddYears(0) leaves the date unchanged.
            txtUserName.Text = CompanyInfo.FirmName + " - GST - (" + CompanyInfo.FinYearBegining.AddYears(0).Year.ToString() + "-" + CompanyInfo.FinYearBegining.AddYears(1).Year.ToString() + ")";
            // Both pickers open on the financial-year start; setting DisplayDate as well makes
            // each calendar show that month.
            DtpBooksFromDate.SelectedDate = CompanyInfo.FinYearBegining.AddYears(0);
            DtpFinancialYearFromDate.SelectedDate = CompanyInfo.FinYearBegining.AddYears(0);
            DtpBooksFromDate.DisplayDate = CompanyInfo.FinYearBegining.AddYears(0);
            DtpFinancialYearFromDate.DisplayDate = CompanyInfo.FinYearBegining.AddYears(0);
            this.Message = message;
            this.Visibility = Visibility.Visible;
           this.OkButton.Focus();               
            this._parent.IsEnabled = false;
            this._hideRequest = false;
                // Same wait loop as the other dialogs: pumps queued UI work at Background priority
                // every 20 ms until _hideRequest is set or the dispatcher shuts down.
                while (!this._hideRequest )
                {
                    if (this.Dispatcher.HasShutdownStarted || this.Dispatcher.HasShutdownFinished )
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



        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Company _CompanyInfo = this.CompanyInfo;

            // The edited text is stored in CompanyName, while FirmName only fed the default text.
            _CompanyInfo.CompanyName = txtUserName.Text.ToString();
            // If no date is selected, Convert.ToDateTime receives null and yields
            // DateTime.MinValue.
            _CompanyInfo.BooksFromDate = Convert.ToDateTime(DtpBooksFromDate.SelectedDate);
            _CompanyInfo.FinYearBegining = Convert.ToDateTime(DtpFinancialYearFromDate.SelectedDate);
            // The year code is the start year as text, so a year beginning in 2020 gives "2020".
            _CompanyInfo.FinYrCd = _CompanyInfo.FinYearBegining.Year.ToString();          
            // Only the OK path sets CreatFlg; Cancel returns the flag as it was passed in.
            _CompanyInfo.CreatFlg = true;
            _result = _CompanyInfo;
            HideHandlerDialog();
        }
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            
            this._result = this.CompanyInfo ;
            HideHandlerDialog();
        }  
    }
}
