/*
 * Runs the window that fetches a licence validation list, searches it for the current customer,
 * emails that customer's KYC details and, when allowed, writes a licence file tied to this
 * machine. cmdBrowse_Click downloads a CSV through DownloadFile, passes it to KycManager.loadData,
 * deletes it and then calls SearchList. cmdUpdateKyc_Click sends the KYC mail through SendKyc,
 * checks the selected customer's UPDATEFlag18, then builds and saves an encoded key through
 * CreateLICFile. Both handlers share KycDat, which RefreshScreen replaces.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Windows;
using MahApps.Metro.Controls;
using Scrypt;
using System.Net.NetworkInformation;

namespace LanvoLor
{
    public partial class KYCValidation : HWindow
    {
        /// <summary>
        /// The click handlers read SelectedCust from whichever instance RefreshScreen last bound.
        /// </summary>
        KycManager KycDat;

        /// <summary>
        /// Each catch block in this window logs through this helper and does not rethrow.
        /// </summary>
        HUtil Util = new HUtil();

        public KYCValidation()
        {
            InitializeComponent();
            RefreshScreen();
        }

        /// <summary>
        /// Replaces the manager and rebinds it, so any earlier selection or loaded list is dropped
        /// from the UI.
        /// </summary>
        public void RefreshScreen()
        {
            KycDat = new KycManager();
            this.DataContext = KycDat;
        }

        private void SendEmail(string FirmList)
        {
            string email_host = HorizonMainClass.AppConf.EmailSenderHost;
            int email_port = 587;
            bool isSSL = false;
            string fromEmail = HorizonMainClass.AppConf.EmailSenderId;
            string fromemail_pwd = HorizonMainClass.AppConf.EmailSenderPwd;
            string subject = "VERSION 1.3 UPDATE COMPLETE";
            string body = string.Empty;

            string toEmail = "updatetracker@vendor.example";

            // The list is appended with no separator, so a FirmList of "A,B" gives
            // "...Books\FirmsA,B".
            body = "Update completed for the following Books\\Firms" + FirmList;

            try
            {
                SmtpClient smtpClient = new SmtpClient();
                smtpClient.Host = email_host;
                smtpClient.Port = email_port;
                smtpClient.EnableSsl = isSSL;
                smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;

                smtpClient.Credentials = new System.Net.NetworkCredential(fromEmail, fromemail_pwd);
                smtpClient.Timeout = 0;

                MailMessage message = new MailMessage(HorizonMainClass.AppConf.EmailSenderId, toEmail, subject, body);

                smtpClient.Send(message);

                Console.WriteLine("Email Sent");
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + ":", false);
            }
        }

        /// <summary>
        /// Builds one "Label :value" line per field of KycDat.SelectedCust. The body is built
        /// before the try, so a null SelectedCust or EMAIL throws out to the caller instead of
        /// being logged.
        /// </summary>
        private void SendKyc()
        {
            string email_host = HorizonMainClass.AppConf.EmailSenderHost;
            int email_port = 587;
            // Any casing of "true" enables SSL, so "True" gives true, while "yes" or "1" gives
            // false.
            bool isSSL = HorizonMainClass.AppConf.EmailSenderEnableSSl.ToUpper() == "TRUE";
            string fromEmail = HorizonMainClass.AppConf.EmailSenderId;
            string fromemail_pwd = HorizonMainClass.AppConf.EmailSenderPwd;
            string subject = "Customer KYC";
            string body = string.Empty;

            string toEmail = "kyc@vendor.example";

            body = "";
            body = body + "Firm Name :" + KycDat.SelectedCust.FIRM_NAME + Environment.NewLine;
            body = body + "Land Line Number :" + KycDat.SelectedCust.LAND_PHONE + Environment.NewLine;
            body = body + "Registered Mobile Number :" + KycDat.SelectedCust.Registered_Mobile + Environment.NewLine;
            body = body + "Contact Person :" + KycDat.SelectedCust.CONTACT_PERSON_NAME + Environment.NewLine;
            body = body + "Contact Person Mobile No. :" + KycDat.SelectedCust.CONTACT_PERSON_MOB_NO + Environment.NewLine;
            body = body + "Address :" + KycDat.SelectedCust.ADDRESS + Environment.NewLine;
            body = body + "City :" + KycDat.SelectedCust.BILLING_ADDRESS_CITY + Environment.NewLine;
            body = body + "District :" + KycDat.SelectedCust.DISTRICT + Environment.NewLine;
            body = body + "E-Mail :" + KycDat.SelectedCust.EMAIL.ToLower() + Environment.NewLine;
            body = body + "GSTIN :" + KycDat.SelectedCust.GSTIN_ + Environment.NewLine;

            try
            {
                SmtpClient smtpClient = new SmtpClient();
                smtpClient.Host = email_host;
                smtpClient.Port = email_port;
                smtpClient.EnableSsl = isSSL;
                smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;

                smtpClient.Credentials = new System.Net.NetworkCredential(fromEmail, fromemail_pwd);
                smtpClient.Timeout = 0;

                // The message is sent from the customer's lowercased address, not from the
                // configured sender id.
                MailMessage message = new MailMessage(KycDat.SelectedCust.EMAIL.ToLower(), toEmail, subject, body);

                smtpClient.Send(message);

                Console.WriteLine("Email Sent");
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + ":", false);
            }
        }

        /// <summary>
        /// DownloadFile deletes any earlier copy before it fetches, so a leftover file is not taken
        /// for a fresh download. If the download fails, no file exists and the failure message is
        /// shown.
        /// </summary>
        private void cmdBrowse_Click(object sender, RoutedEventArgs e)
        {
            DownloadFile("LicenceValidationList.csv", "C:\\");
            if (File.Exists("C:\\LicenceValidationList.csv"))
            {
                // The CSV is loaded and then deleted before searching, so SearchList works only on
                // what KycDat now holds.
                KycDat.loadData("C:\\LicenceValidationList.csv");
                if (File.Exists("C:\\LicenceValidationList.csv"))
                    File.Delete("C:\\LicenceValidationList.csv");
                bool isfound = KycDat.SearchList();

                // Nothing is shown when no match is found.
                if (isfound)
                {
                    MessageBox.Show("Search Results Found");
                    if (File.Exists("C:\\LicenceValidationList.csv"))
                        File.Delete("C:\\LicenceValidationList.csv");
                }


                if (File.Exists("C:\\LicenceValidationList.csv"))
                {
                    File.Delete("C:\\LicenceValidationList.csv");
                }
            }
            else
            {
                MessageBox.Show("License Fetch Failed");
            }
        }

        private void cmdUpdateKyc_Click(object sender, RoutedEventArgs e)
        {
            string validationkey = string.Empty;
            string hwserialkey = string.Empty;
            string encodedkey = string.Empty;
            // The KYC mail is sent before the flag check, so it goes out even when no licence is
            // created.
            SendKyc();
            // The check is case-sensitive. Only exactly "YES" leads to a licence, and any other
            // value shows txtAlert.
            if (KycDat.SelectedCust.UPDATEFlag18 == "YES")
            {
                validationkey = "<VALIDATION_KEY>";

                HardWareInfo objHW = new HardWareInfo();

                ScryptEncoder encoder = new ScryptEncoder();

                try
                {
                    hwserialkey = Convert.ToString(objHW.GetHardSerial()).Trim();

                    // A blank serial after trimming gives the error message and no licence.
                    if (hwserialkey != "")
                    {
                        // The key and the serial are joined with "-" and then Scrypt-hashed. The
                        // stored value is therefore tied to this machine's serial.
                        encodedkey = encoder.Encode(validationkey + "-" + hwserialkey);
                        CreateLICFile(encodedkey);
                        // The status is set only after the file is written. An exception in the
                        // steps above leaves it unchanged.
                        HorizonMainClass.SftInfo.LICStatus = true;
                        this.Close();
                    }
                    else
                    {
                        MessageBox.Show("Windows is either corrupt or certain files are missing");
                    }
                }
                catch (Exception ex1)
                {
                    Util.ErrLogger(ex1.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + ":", false);
                }
            }
            else
            {
                txtAlert.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// The file is saved to Path + FileName and fetched from LicFileURL + FileName. Both are
        /// plain concatenations, so Path needs a trailing separator and the configured URL needs a
        /// trailing slash.
        /// </summary>
        private void DownloadFile(string FileName, string Path)
        {
            string AWSPATH = HorizonMainClass.AppConf.LicFileURL;
            string _URL = null;

            ServicePointManager.Expect100Continue = true;
            // ServicePointManager settings are process-wide, so every later request in the app
            // also uses TLS 1.2.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            using (WebClient wc = new WebClient())
            {

                try
                {
                    // NoCacheNoStore makes every fetch go to the server, so an older cached list
                    // is never reused.
                    wc.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);

                    if (File.Exists(Path + FileName))
                    {
                        File.Delete(Path + FileName);
                    }

                    _URL = AWSPATH + FileName;
                    wc.DownloadFile(_URL, Path + FileName);

                }
                catch (Exception ex)
                {
                    Util.ErrLogger((ex).Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
            }
        }

        /// <summary>
        /// Writes AppPath\LIC as two lines: the trimmed key, then the current local time in the
        /// culture's default format.
        /// </summary>
        private void CreateLICFile(string LicKey)
        {
            string FilePath = HorizonMainClass.SftInfo.AppPath + @"\LIC";

            string FileData1 = Convert.ToString(DateTime.Now);

            // Deleting first means the second check always passes, so each call replaces the file
            // instead of appending to it.
            if (File.Exists(FilePath)) { File.Delete(FilePath); }
            if (!File.Exists(FilePath))
            {
                using (StreamWriter sw = File.CreateText(FilePath))
                {
                    sw.WriteLine(LicKey.Trim());
                    sw.WriteLine(FileData1);
                    sw.Close();
                }
            }
        }
    }
}
