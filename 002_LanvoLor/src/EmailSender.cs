/*
 * Builds and sends three kinds of email: a sales bill with its PDF, a party ledger statement with
 * its PDF, and a support request that can carry a zipped database backup. Each public method first
 * prepares what to attach, by printing the bill or report or by making the backup zip. It then
 * sets the shared Recipient, Subject, Content and attachment fields and calls sendEmail, which
 * reads those fields, builds the SMTP client and message, and sends. The bill and ledger methods
 * run sendEmail on a new thread and return at once, while the support method calls it directly and
 * waits. Send failures are logged through HUtil.ErrLogger and never reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Data;
using System.Windows.Forms;
using System.Net.Mail;
using System.Net;
using System.IO;
using System.Data.SqlClient;
using System.Drawing.Printing;
using System.IO.Compression;
using System.Reflection;
namespace LanvoLor
{
    /// <summary>
    /// Message state lives in instance fields that each public method overwrites and sendEmail
    /// reads. For the threaded sends, the fields are read when the thread runs, so they hold
    /// whatever the most recent call on this instance has set by then.
    /// </summary>
    public class EmailSender
    {
        /// <summary>
        /// Used for error logging by the public methods; sendEmail and the backup catch make their
        /// own local HUtil.
        /// </summary>
        HUtil Util = new HUtil();
        // The SMTP settings come from the application configuration (HorizonMainClass.AppConf).
        string HostName = HorizonMainClass.AppConf.EmailSenderHost;
        /// <summary>
        /// Convert.ToInt32 turns a null setting into 0 and throws FormatException on non-numeric
        /// text, so a bad port setting fails when the EmailSender is constructed.
        /// </summary>
        int Port = Convert.ToInt32(HorizonMainClass.AppConf.EmailSenderPort);
        string UserId = HorizonMainClass.AppConf.EmailSenderId;
        string UserPassword = HorizonMainClass.AppConf.EmailSenderPwd;
        /// <summary>
        /// An empty value means no single-file attachment. The bill and ledger methods set it to
        /// their PDF path, and nothing clears it, so on a reused instance it stays set for later
        /// sends, including support requests.
        /// </summary>
        string AttachmentPath = "";
        /// <summary>
        /// The setting is compared case-insensitively with "TRUE", so "True" or "true" turns SSL
        /// on, while any other text, such as "yes" or "1", turns it off.
        /// </summary>
        bool EnableSSl = HorizonMainClass.AppConf.EmailSenderEnableSSl.ToUpper() == "TRUE";
        string Subject;
        string Content;
        string Recipient;
        /// <summary>
        /// Extra file paths to attach. The support method points this field at the caller's list
        /// for one send and then replaces it with an empty list.
        /// </summary>
        List<string> Attachments = new List<string>();
        
        /// <summary>
        /// Sends one message from the current field values. Every exception, including a missing
        /// attachment file or an SMTP error, is caught and logged under this method's name, so a
        /// thread running it never ends with an unhandled exception.
        /// </summary>
        private void sendEmail()
        {
            HUtil Util = new HUtil();
            try
            {
                // The nested using blocks dispose the client, the message and its attachment
                // collection once Send returns or throws. The sender address falls back to a fixed
                // address only when the company email is exactly the empty string.
                using (SmtpClient Sclient = new SmtpClient()
                {
                    Host = HostName,
                    Port = Port,
                    EnableSsl = EnableSSl,
                    DeliveryMethod = SmtpDeliveryMethod.Network,
                    Credentials = new NetworkCredential(UserId, UserPassword),
                    Timeout = 0
                })
                using (MailMessage message = new MailMessage(HorizonMainClass.CompanyInfo.Email == ""? "itservices@vendor.example" : HorizonMainClass.CompanyInfo.Email, Recipient, Subject, Content))
                // The attachments are closed here too, as Mono's MailMessage.Dispose leaves them open.
                using (message.Attachments)
                {
                // This path is not checked with File.Exists, unlike the list below. If the PDF is
                // missing, the Attachment constructor throws, the exception is logged, and no
                // email goes out.
                if (AttachmentPath != "")
                {
                    Attachment attach = new Attachment(AttachmentPath);
                    message.Attachments.Add(attach);
                }
                if (Attachments.Count > 0)
                {
                    foreach (string path in Attachments)
                    {
                        // List entries whose files don't exist are skipped without any log entry,
                        // and the message is still sent with the remaining attachments.
                        if (File.Exists(path))
                        {
                            Attachment attach = new Attachment(path);
                            message.Attachments.Add(attach);
                        }
                    }
                }
                // Send blocks this thread until the server accepts the message, so "Email Sent" is
                // printed only after a successful hand-off.
                Sclient.Send(message);
                Console.WriteLine("Email Sent");
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), MethodInfo.GetCurrentMethod().Name + ":", false);
            }
        }
        /// <summary>
        /// Prints the bill and then attaches AppPath + "BillPrint.Pdf", the file this code expects
        /// the print call to leave behind. It then fills the subject and body from the bill's data
        /// and the company details, and sends on a background thread.
        /// </summary>
        public void SendEmailForSalesBill(string RecepientEmail, int BillId)
        {
            FetchData FD = new FetchData();
            Recipient = RecepientEmail;
            WindowsPrint wp = new WindowsPrint();
            wp.PrintSalesBill(BillId, "", 1);
            AttachmentPath = HorizonMainClass.SftInfo.AppPath + "BillPrint.Pdf";

            // The bill number, date and amount come from FetchData.GetSMSInfoSales, not from the
            // printed document.
            SalesBillSMSData data = FD.GetSMSInfoSales(BillId);
            // For example, an Amount of 1500 yields a subject ending "of value Rs.1500/- has been
            // generated".
            Subject = "Invoice Dated : " + data.BillDate + " of value Rs." + data.Amount + "/- has been generated";
            Content = "Dear Customer." + Environment.NewLine;
            Content = Content + "An Invoice with number : " + data.BillNumber + " has been generated." + Environment.NewLine;
            Content = Content + "Please go through the attached PDF document." + Environment.NewLine;
            Content = Content + Environment.NewLine;
            Content = Content + Environment.NewLine;
            Content = Content + Environment.NewLine;
            Content = Content + Environment.NewLine;
            Content = Content + "Thank you" + Environment.NewLine;
            // Each ternary yields the field itself whether or not it is empty, so these are plain
            // copies. A null field is also concatenated as nothing.
            string Firm = HorizonMainClass.CompanyInfo.FirmName != ""? HorizonMainClass.CompanyInfo.FirmName : "";
            string D_No = HorizonMainClass.CompanyInfo.DoorNo != "" ? HorizonMainClass.CompanyInfo.DoorNo : "";
            string Street = HorizonMainClass.CompanyInfo.Street != "" ? HorizonMainClass.CompanyInfo.Street : "";
            string City = HorizonMainClass.CompanyInfo.City != "" ? HorizonMainClass.CompanyInfo.City : "";
            string District = HorizonMainClass.CompanyInfo.District != "" ? HorizonMainClass.CompanyInfo.District : "";
            string State = HorizonMainClass.CompanyInfo.State != "" ? HorizonMainClass.CompanyInfo.State : "";
            string Country = HorizonMainClass.CompanyInfo.Country != "" ? HorizonMainClass.CompanyInfo.Country : "";
            string Mobile = HorizonMainClass.CompanyInfo.Phone1 != "" ? HorizonMainClass.CompanyInfo.Phone1 : "";
            string Mobile2 = HorizonMainClass.CompanyInfo.Phone2 != "" ? HorizonMainClass.CompanyInfo.Phone2 : "";
            string Email = HorizonMainClass.CompanyInfo.Email != "" ? HorizonMainClass.CompanyInfo.Email : "";
            string Website = HorizonMainClass.CompanyInfo.WebSite != "" ? HorizonMainClass.CompanyInfo.WebSite : "";
            // The firm and address lines are always written, so empty parts leave blank lines.
            // Phone, email and website lines are added only when they are non-empty.
            Content = Content + Firm + Environment.NewLine;
            Content = Content + "Address : " + D_No + Environment.NewLine;
            Content = Content + Street + Environment.NewLine;
            Content = Content + City + Environment.NewLine;
            Content = Content + District + Environment.NewLine;
            Content = Content + State + Environment.NewLine;
            Content = Content + Country + Environment.NewLine;
            if (Mobile != "")
            {
                Content = Content + "Phone 1 : " + Mobile + Environment.NewLine;
            }
            if (Mobile2 != "")
            {
                Content = Content + "Phone 2 : " + Mobile2 + Environment.NewLine;
            }
            if (Email != "")
            {
                Content = Content + "Email : " + Email + Environment.NewLine;
            }
            if (Website != "")
            {
                Content = Content + "Website : " + Website + Environment.NewLine;
            }
            Content = Content + Environment.NewLine;
            Content = Content + "Powered by: www.vendor.example" + Environment.NewLine;
            try
            {
                // The method returns as soon as the thread starts. Exceptions during sending are
                // caught inside sendEmail on that thread, so this catch covers only creating or
                // starting the thread.
                Thread THRAsync = new Thread(new ThreadStart(sendEmail));
                THRAsync.Start();
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Queries the ledger from the books' start date up to now, prints it through the
        /// "RptPartyLedgerStatement" template, and attaches AppPath + "LedgerStatement.Pdf". It
        /// then sends on a background thread, in the same way as the sales bill.
        /// </summary>
        public void SendEmailForLedgerStatement(string RecepientEmail,string RecepientName, int LedgerId)
        {
            FetchData FD = new FetchData();
            Recipient = RecepientEmail;
            // BooksFromDate is parsed with the current culture. This step is outside any try, so
            // an unparseable value throws straight to the caller before anything is printed or
            // sent.
            string ValFromDate = Convert.ToDateTime(HorizonMainClass.CompanyInfo.BooksFromDate).ToString("MM/dd/yyyy");
            string ValToDate = Convert.ToDateTime(System.DateTime.Now).ToString("MM/dd/yyyy");
            DataTable Dt = new DataTable();
            Dt = FD.GetRptLedgerStatement(ValFromDate, ValToDate,LedgerId);
            WindowsPrint wp = new WindowsPrint();
            DataStructs.ReportProperties RptProps = new DataStructs.ReportProperties();
            RptProps.RptFromDate = Convert.ToDateTime(HorizonMainClass.CompanyInfo.BooksFromDate);
            RptProps.RptToDate = Convert.ToDateTime(System.DateTime.Now);
            RptProps.ReportName = "Party Ledger Statement";
            RptProps.ReportTemplateName = "RptPartyLedgerStatement";
            // The recipient's name is passed to the report as additional information.
            RptProps.ReportAdditionalInfo = RecepientName;
            wp.PrintReport(Dt, RptProps, 1);
            AttachmentPath = HorizonMainClass.SftInfo.AppPath + "LedgerStatement.Pdf";
            // The subject shows the start date as dd/MM/yyyy, while the query strings above use
            // MM/dd/yyyy.
            Subject = "Ledger Statement for the Current Financial Year starting :" + Convert.ToDateTime(HorizonMainClass.CompanyInfo.BooksFromDate).ToString("dd/MM/yyyy");
            Content = "Dear Customer." + Environment.NewLine;
            Content = Content + "Ledger Statement for the Financial Year has been attached" + Environment.NewLine;
            Content = Content + Environment.NewLine;
            Content = Content + Environment.NewLine;
            Content = Content + Environment.NewLine;
            Content = Content + Environment.NewLine;
            Content = Content + "Thank you" + Environment.NewLine;
            string Firm = HorizonMainClass.CompanyInfo.FirmName != "" ? HorizonMainClass.CompanyInfo.FirmName : "";
            string D_No = HorizonMainClass.CompanyInfo.DoorNo != "" ? HorizonMainClass.CompanyInfo.DoorNo : "";
            string Street = HorizonMainClass.CompanyInfo.Street != "" ? HorizonMainClass.CompanyInfo.Street : "";
            string City = HorizonMainClass.CompanyInfo.City != "" ? HorizonMainClass.CompanyInfo.City : "";
            string District = HorizonMainClass.CompanyInfo.District != "" ? HorizonMainClass.CompanyInfo.District : "";
            string State = HorizonMainClass.CompanyInfo.State != "" ? HorizonMainClass.CompanyInfo.State : "";
            string Country = HorizonMainClass.CompanyInfo.Country != "" ? HorizonMainClass.CompanyInfo.Country : "";
            string Mobile = HorizonMainClass.CompanyInfo.Phone1 != "" ? HorizonMainClass.CompanyInfo.Phone1 : "";
            string Mobile2 = HorizonMainClass.CompanyInfo.Phone2 != "" ? HorizonMainClass.CompanyInfo.Phone2 : "";
            string Email = HorizonMainClass.CompanyInfo.Email != "" ? HorizonMainClass.CompanyInfo.Email : "";
            string Website = HorizonMainClass.CompanyInfo.WebSite != "" ? HorizonMainClass.CompanyInfo.WebSite : "";
            Content = Content + Firm + Environment.NewLine;
            Content = Content + "Address : " + D_No + Environment.NewLine;
            Content = Content + Street + Environment.NewLine;
            Content = Content + City + Environment.NewLine;
            Content = Content + District + Environment.NewLine;
            Content = Content + State + Environment.NewLine;
            Content = Content + Country + Environment.NewLine;
            if (Mobile != "")
            {
                Content = Content + "Phone 1 : " + Mobile + Environment.NewLine;
            }
            if (Mobile2 != "")
            {
                Content = Content + "Phone 2 : " + Mobile2 + Environment.NewLine;
            }
            if (Email != "")
            {
                Content = Content + "Email : " + Email + Environment.NewLine;
            }
            if (Website != "")
            {
                Content = Content + "Website : " + Website + Environment.NewLine;
            }
            Content = Content + Environment.NewLine;
            Content = Content + "Powered by: www.vendor.example" + Environment.NewLine;
            try
            {
                // As with the sales bill, this catch covers only starting the thread; failures
                // while sending are logged inside sendEmail.
                Thread THRAsync = new Thread(new ThreadStart(sendEmail));
                THRAsync.Start();
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Optionally saves company info, backs up the database to a .BAK file, zips it, and adds
        /// the zip to OtherFiles. It then builds the support message and sends it on the calling
        /// thread, so it returns only after sendEmail finishes.
        /// </summary>
        public void SendEmailToTechSupport(string _Content, bool AttachBackUp, List<string> OtherFiles)
        {
            SaveData SD = new SaveData();
            string Batch = String.Empty;
            string backup = string.Empty;
            if (AttachBackUp)
            {
                // The backup name is AppPath + DBname + "-" + Util.Listname(today's short date) +
                // ".BAK". The same name, without the folder, is used for the zip entry.
                Batch = HorizonMainClass.SftInfo.AppPath + HorizonMainClass.CompanyInfo.DBname + "-" + Util.Listname(System.DateTime.Today.ToShortDateString()) + ".BAK";
                // Removing any older file first means the File.Exists check after the backup is
                // true only if this run's backup produced the file.
                if (File.Exists(Batch))
                {
                    File.Delete(Batch);
                }
                try
                {
                    SD.SaveCompanyInfo(HorizonMainClass.CompanyInfo);
                    // Inside the brackets, ']' is doubled, and inside the quoted literals, single
                    // quotes are doubled; for example, a name "Shop]A" becomes [Shop]]A]. INIT
                    // overwrites any backup sets in the file, and STATS = 10 reports progress
                    // every 10 percent.
                    backup = "BACKUP DATABASE [" + HorizonMainClass.CompanyInfo.DBname.Replace("]", "]]") + "] TO DISK='" + Batch.Replace("'", "''") + "' WITH NOFORMAT, INIT,  NAME = '" + HorizonMainClass.CompanyInfo.DBname.TrimEnd().Replace("'", "''") + " Full Backup', SKIP, NOREWIND, NOUNLOAD,  STATS = 10";
                    SD.BackUpDatabase(backup);
                    // If the backup produced no file, no zip is made and nothing is added to
                    // OtherFiles, yet the body below still says the backup is attached.
                    if (File.Exists(Batch))
                    {
                        if(File.Exists(HorizonMainClass.SftInfo.AppPath + "Back Up.zip"))
                        {
                            File.Delete(HorizonMainClass.SftInfo.AppPath + "Back Up.zip");
                        }
                        // FileMode.Create together with the earlier delete makes sure the zip
                        // holds only this run's entry.
                        using (FileStream zipToOpen = new FileStream(HorizonMainClass.SftInfo.AppPath + "Back Up.zip", FileMode.Create))
                        {
                            using (ZipArchive archive = new ZipArchive(zipToOpen, ZipArchiveMode.Create))
                            {
                                archive.CreateEntryFromFile(Batch, HorizonMainClass.CompanyInfo.DBname + "-" + Util.Listname(System.DateTime.Today.ToShortDateString()) + ".BAK");

                            }
                        }
                        // The .BAK file is deleted only after the archive and its stream have been
                        // closed by the using blocks, so only the zip stays on disk.
                        File.Delete(Batch);
                        // This adds the zip to the caller's own list. If OtherFiles is null, the
                        // exception is caught below and logged as "Db Back Up".
                        OtherFiles.Add(HorizonMainClass.SftInfo.AppPath + "Back Up.zip");
                    }
                }
                catch (Exception ex)
                {
                    HUtil Util = new HUtil();
                    Util.ErrLogger(ex.Message.ToString(), "Db Back Up", true);
                }
            }
            string Firm = HorizonMainClass.CompanyInfo.FirmName != "" ? HorizonMainClass.CompanyInfo.FirmName : "";
            string D_No = HorizonMainClass.CompanyInfo.DoorNo != "" ? HorizonMainClass.CompanyInfo.DoorNo : "";
            string Street = HorizonMainClass.CompanyInfo.Street != "" ? HorizonMainClass.CompanyInfo.Street : "";
            string City = HorizonMainClass.CompanyInfo.City != "" ? HorizonMainClass.CompanyInfo.City : "";
            string District = HorizonMainClass.CompanyInfo.District != "" ? HorizonMainClass.CompanyInfo.District : "";
            string State = HorizonMainClass.CompanyInfo.State != "" ? HorizonMainClass.CompanyInfo.State : "";
            string Country = HorizonMainClass.CompanyInfo.Country != "" ? HorizonMainClass.CompanyInfo.Country : "";
            string Mobile = HorizonMainClass.CompanyInfo.Phone1 != "" ? HorizonMainClass.CompanyInfo.Phone1 : "";
            string Mobile2 = HorizonMainClass.CompanyInfo.Phone2 != "" ? HorizonMainClass.CompanyInfo.Phone2 : "";
            string Email = HorizonMainClass.CompanyInfo.Email != "" ? HorizonMainClass.CompanyInfo.Email : "";
            string Website = HorizonMainClass.CompanyInfo.WebSite != "" ? HorizonMainClass.CompanyInfo.WebSite : "";
            // The recipient is the support address from the application configuration, not a
            // customer.
            Recipient = HorizonMainClass.AppConf.SupportEmail;
            Subject = Firm + ": SUPPORT REQUEST";
            Content = "Team." + Environment.NewLine;
            Content = Content + "Software Genrated Tech SUpport Request Id: -" + Environment.NewLine;
            Content = Content + "Issue Discription : - " + _Content + Environment.NewLine;
            // This line depends only on the flag, not on whether the zip was actually created.
            if(AttachBackUp)
            {
                Content = Content + "Back Up Attached" + Environment.NewLine;
            }
            Content = Content + Environment.NewLine;
            Content = Content + Environment.NewLine;
            Content = Content + Environment.NewLine;
            Content = Content + Environment.NewLine;
            Content = Content + "Thank you" + Environment.NewLine;
            Content = Content + Firm + Environment.NewLine;
            Content = Content + "Address : " + D_No + Environment.NewLine;
            Content = Content + Street + Environment.NewLine;
            Content = Content + City + Environment.NewLine;
            Content = Content + District + Environment.NewLine;
            Content = Content + State + Environment.NewLine;
            Content = Content + Country + Environment.NewLine;
            if (Mobile != "")
            {
                Content = Content + "Phone 1 : " + Mobile + Environment.NewLine;
            }
            if (Mobile2 != "")
            {
                Content = Content + "Phone 2 : " + Mobile2 + Environment.NewLine;
            }
            if (Email != "")
            {
                Content = Content + "Email : " + Email + Environment.NewLine;
            }
            if (Website != "")
            {
                Content = Content + "Website : " + Website + Environment.NewLine;
            }
            Content = Content + Environment.NewLine;
            Content = Content + "Powered by: www.vendor.example" + Environment.NewLine;
            try
            {
                // Attachments refers to the caller's list itself for this send only.
                Attachments = OtherFiles;
                // A null OtherFiles reaches sendEmail here, where Attachments.Count throws and the
                // failure is logged there.
                sendEmail();
                // After this reset, later bill or ledger sends from this instance attach only
                // their PDF and not the support files.
                Attachments = new List<string>();
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodInfo.GetCurrentMethod().Name, true);
            }
        }
    }
}
