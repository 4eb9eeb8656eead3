/*
 * Shows an in-window modal panel for confirming a connected-banking payment. ShowHandlerDialog
 * copies the caller's transaction into display properties, disables the parent and pumps the
 * dispatcher until OK or Cancel hides the panel. Requesting an OTP stores the returned UNIQUEID on
 * the transaction, and OK needs a six-character OTP plus that UNIQUEID before it posts the
 * payment. SetParent must run before ShowHandlerDialog, because showing and hiding both toggle the
 * parent's IsEnabled.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Web.Script.Serialization;

namespace LanvoLor
{
    public partial class ConnectedBankingDialog : UserControl
    {

        public ConnectedBankingDialog()
        {
            InitializeComponent();
            this.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Message and the payee fields below hold copies taken in ShowHandlerDialog. Changing them
        /// does not change PaymentTrans, which is the object that gets posted.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(
    "Message", typeof(string), typeof(ConnectedBankingDialog),
            new UIPropertyMetadata(string.Empty));
        public static readonly DependencyProperty PaymentTransDataProperty = DependencyProperty.Register(
    "PaymentTransData", typeof(PAYMENTTRANSACTION), typeof(ConnectedBankingDialog),
    new UIPropertyMetadata(null));

        public static readonly DependencyProperty PAYEENAMEProperty = DependencyProperty.Register(
    "PAYEENAME", typeof(string), typeof(ConnectedBankingDialog),
            new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty CREDITACCProperty = DependencyProperty.Register(
    "CREDITACC", typeof(string), typeof(ConnectedBankingDialog),
            new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty IFSCProperty = DependencyProperty.Register(
    "IFSC", typeof(string), typeof(ConnectedBankingDialog),
            new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty AMOUNTProperty = DependencyProperty.Register(
    "AMOUNT", typeof(string), typeof(ConnectedBankingDialog),
            new UIPropertyMetadata(string.Empty));
        public static readonly DependencyProperty OTPProperty = DependencyProperty.Register(
    "OTP", typeof(string), typeof(ConnectedBankingDialog),
            new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty TXNTYPEProperty = DependencyProperty.Register(
    "TXNTYPE", typeof(string), typeof(ConnectedBankingDialog),
            new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Disabled while the panel is shown and re-enabled by HideHandlerDialog. It is null until
        /// SetParent is called.
        /// </summary>
        private System.Windows.UIElement _parent;
        /// <summary>
        /// _hideRequest ends the wait loop in ShowHandlerDialog, and _result is the value that
        /// method returns.
        /// </summary>
        private bool _hideRequest;
        private bool _result;

        /// <summary>
        /// Supplies the body of the OTP request and the credentials that the balance check reuses.
        /// </summary>
        private OTPGENERATION OTPGen = new OTPGENERATION();
        /// <summary>
        /// Replaced in ShowHandlerDialog by the caller's own object. The UNIQUEID, OTP, REMARKS,
        /// TXNTYPE and IFSC set by the handlers therefore land on the caller's transaction.
        /// </summary>
        private PAYMENTTRANSACTION PaymentTrans = new PAYMENTTRANSACTION();

        public void SetParent(System.Windows.UIElement parent)
        {
            this._parent = parent;
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public PAYMENTTRANSACTION PaymentTransData
        {
            get { return (PAYMENTTRANSACTION)GetValue(PaymentTransDataProperty); }
            set { SetValue(PaymentTransDataProperty, value); }
        }

        public string PAYEENAME
        {
            get { return (string)GetValue(PAYEENAMEProperty); }
            set { SetValue(PAYEENAMEProperty, value); }
        }

        public string CREDITACC
        {
            get { return (string)GetValue(CREDITACCProperty); }
            set { SetValue(CREDITACCProperty, value); }
        }

        public string IFSC
        {
            get { return (string)GetValue(IFSCProperty); }
            set { SetValue(IFSCProperty, value); }
        }

        public string AMOUNT
        {
            get { return (string)GetValue(AMOUNTProperty); }
            set { SetValue(AMOUNTProperty, value); }
        }

        public string OTP
        {
            get { return (string)GetValue(OTPProperty); }
            set { SetValue(OTPProperty, value); }
        }

        public string TXNTYPE
        {
            get { return (string)GetValue(TXNTYPEProperty); }
            set { SetValue(TXNTYPEProperty, value); }
        }

        /// <summary>
        /// Returns _result, which OK sets to true after a successful payment and Cancel sets to
        /// false.
        /// </summary>
        public bool ShowHandlerDialog(string message,PAYMENTTRANSACTION PaymentTransData , OTPGENERATION OTPGenData)
        {
            this.Message = message;
            this.PaymentTrans = PaymentTransData;
            this.OTPGen = OTPGenData;
            this.PAYEENAME = PaymentTransData.PAYEENAME;
            this.CREDITACC = PaymentTransData.CREDITACC;
            this.IFSC = PaymentTransData.IFSC;
            this.AMOUNT = PaymentTransData.AMOUNT;
            this.TXNTYPE = PaymentTransData.TXNTYPE;
            this.OTP = PaymentTransData.OTP;
            // Only the first four characters of the displayed IFSC are compared, so a null IFSC or
            // one shorter than four characters throws here. On a match only the transaction's IFSC
            // is replaced by the fixed code, and the displayed IFSC keeps its original value.
            if (IFSC.Substring(0,4) == "ICIC")
            {
                PaymentTransData.IFSC = "ICIC0000011";
            }
            // An item already selected in the combo box overrides the TXNTYPE that came with the
            // transaction. The IFSC rule in the selection handler is not applied on this path.
            if (cmbTransactionType.SelectedItem != null)
            {
                ComboBoxItem selectedItem = (ComboBoxItem)cmbTransactionType.SelectedItem;
                this.PaymentTrans.TXNTYPE = selectedItem.Tag.ToString();
            }

            this.Visibility = Visibility.Visible;
            OkButton.Focus();
            this._parent.IsEnabled = false;
            this._hideRequest = false;
            // Each pass runs an empty delegate at Background priority, so the dispatcher first
            // handles pending input and rendering, such as button clicks, and then the loop sleeps
            // 20 ms. The loop ends when HideHandlerDialog sets _hideRequest or when the dispatcher
            // starts shutting down.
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

        /// <summary>
        /// Setting the flag ends the wait loop in ShowHandlerDialog, so each close path goes
        /// through here to release the caller and re-enable the parent.
        /// </summary>
        private void HideHandlerDialog()
        {
            this._hideRequest = true;
            this.Visibility = Visibility.Collapsed;
            this._parent.IsEnabled = true;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // cmdOTP_Click stores the UNIQUEID from a successful OTP reply, and MakePayment resets
            // it to "0" on failure, so a failed payment needs a new OTP. The length test uses the
            // untrimmed text: " 12345" (a space and five digits) passes and is posted as "12345".
            if (txtOTP.Text.Length == 6 && PaymentTrans.UNIQUEID != "0")
            {
                PaymentTrans.OTP = txtOTP.Text.Trim();
                PaymentTrans.REMARKS = "NA";
                // A failed payment leaves the panel open with _result unchanged, so the user can
                // request a new OTP and retry.
                if (MakePayment())
                {
                    this._result = true;
                    this.HideHandlerDialog();

                }
            }
            else
            {
                // Also shown when no OTP has been obtained yet, because both conditions share this
                // branch.
                System.Windows.MessageBox.Show("Invalid OTP");
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this._result = false;
            this.HideHandlerDialog();
        }

        /// <summary>
        /// Posts OTPGen to the GenrateOTP endpoint and deserializes the JSON reply.
        /// Convert.ChangeType to the type the object already has returns it unchanged, so it works
        /// as a cast. Only a UNIQUEID of "0" counts as failure; any other value, null included, is
        /// stored on the transaction.
        /// </summary>
        private void cmdOTP_Click(object sender, RoutedEventArgs e)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            HVASConnectedBanking hvas = new HVASConnectedBanking();
            OTPGENERATION OTPRes = new OTPGENERATION();
            string PostResponse = hvas.PostRequestToVAS<OTPGENERATION>(this.OTPGen, "ConnectedBanking/GenrateOTP");
            OTPRes = (OTPGENERATION)Convert.ChangeType(js.Deserialize(PostResponse, typeof(OTPGENERATION)),typeof(OTPGENERATION));
            if (OTPRes.UNIQUEID != "0")
            {
                System.Windows.MessageBox.Show("OTP has been sent to the registered mobile number");
                PaymentTrans.UNIQUEID = OTPRes.UNIQUEID;
            }
            else 
            {
                System.Windows.MessageBox.Show("OTP request failed");
            }
        }

        /// <summary>
        /// Only a RESPONSE of "SUCCESS", in any letter case, counts as success. A null
        /// RESPONSE throws.
        /// </summary>
        private bool MakePayment()
        {
            bool result = false;
            JavaScriptSerializer js = new JavaScriptSerializer();
            HVASConnectedBanking hvas = new HVASConnectedBanking();
            PAYMENTTRANSACTIONResponse PaymentRes = new PAYMENTTRANSACTIONResponse();
            string PostResponse = hvas.PostRequestToVAS<PAYMENTTRANSACTION>(PaymentTrans, "ConnectedBanking/PaymentTransaction");
            PaymentRes = (PAYMENTTRANSACTIONResponse)Convert.ChangeType(js.Deserialize(PostResponse, typeof(PAYMENTTRANSACTIONResponse)), typeof(PAYMENTTRANSACTIONResponse));
            if (PaymentRes.RESPONSE.ToUpper() == "SUCCESS")
            {
                result = true;
                System.Windows.MessageBox.Show("Payment Success");
            }
            else
            {
                System.Windows.MessageBox.Show("Payment Failed");
                // Resetting UNIQUEID makes OkButton_Click refuse further attempts until a new OTP
                // is requested.
                PaymentTrans.UNIQUEID = "0";
                result = false;
            }

            return result;
        }

        private void KeyPressHandler(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// The Tag of the selected item is the transaction type code. For OWN and TPA the IFSC is
        /// forced to the fixed code; other types keep the current IFSC, which may already be the
        /// fixed code from an earlier selection.
        /// </summary>
        private void cmbTransactionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbTransactionType.SelectedItem != null)
            {
                ComboBoxItem selectedItem = (ComboBoxItem)cmbTransactionType.SelectedItem;
                this.PaymentTrans.TXNTYPE = selectedItem.Tag.ToString();
                if (PaymentTrans.TXNTYPE == "OWN" || PaymentTrans.TXNTYPE == "TPA")
                {
                    PaymentTrans.IFSC = "ICIC0000011";
                }
            }
        }

        /// <summary>
        /// Builds a balance request from the OTP credentials and the transaction's debit account.
        /// Unlike MakePayment, this check compares "SUCCESS" case-sensitively.
        /// </summary>
        private void cmdBalanceCheck_Click(object sender, RoutedEventArgs e)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            HVASConnectedBanking hvas = new HVASConnectedBanking();
            BALANCEFETCHResponse balance_response = new BALANCEFETCHResponse();
            BALANCEFETCH getbal = new BALANCEFETCH ();
            getbal.AGGRID = this.OTPGen.AGGRID;
            getbal.CORPID = this.OTPGen.CORPID;
            getbal.USERID = this.OTPGen.USERID;
            getbal.URN = this.OTPGen.URN;
            getbal.ACCOUNTNO = this.PaymentTrans.DEBITACC;
            string PostResponse = hvas.PostRequestToVAS<BALANCEFETCH>(getbal, "ConnectedBanking/BalanceInquiry");
            balance_response = (BALANCEFETCHResponse)Convert.ChangeType(js.Deserialize(PostResponse, typeof(BALANCEFETCHResponse)), typeof(BALANCEFETCHResponse));
            if(balance_response.Response == "SUCCESS")
            {
                // For example, ACCOUNTNO "1234", CURRENCY "INR" and EFFECTIVEBAL "500.00" display
                // as ":-1234 is INR.500.00", with a dot joining currency and amount.
                System.Windows.MessageBox.Show("Effective Balance in Account :-" + balance_response.ACCOUNTNO+ " is " + balance_response.CURRENCY +"."+ balance_response.EFFECTIVEBAL);
            }
            else
            {
                System.Windows.MessageBox.Show("Balance Enquiry Failed");
            }
        }
    }
}
