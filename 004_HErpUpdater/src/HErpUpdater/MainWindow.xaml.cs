/*
 * Updates an installed application from an archive file and, on a server, its company databases.
 * The constructor loads the database list into DbDet and registers the .updt file type. A load
 * handler then compares the version file beside this executable with the one in the installed
 * folder, and runs the update only when the update is newer. ShowProgressDialog, and the
 * synchronous UpdateProcess, follow one order: end the running application, back up each database,
 * delete DLLs and extract the archive over the application folder, run schema scripts, email the
 * firm list, then restart the application. Progress goes to a MahApps progress dialog, the log
 * text box and HUtil.ErrLogger.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using NUnrar.Archive;
using NUnrar.Common;
using System.Net.Mail;
using System.Reflection;
using System.Net;

namespace HErpUpdater
{
    public partial class MainWindow : MetroWindow
    {
        private BackgroundWorker worker;
        /// <summary>
        /// Supplies the startup check, the list of company databases and the script runners that
        /// the database steps use.
        /// </summary>
        private ApplicationLoader Ap = new ApplicationLoader();
        private HUtil Util = new HUtil();
        /// <summary>
        /// Filled once in the constructor for the configured server. Each row must carry DbName,
        /// company and FirmName columns. An empty table makes the backup and schema steps skip,
        /// though the email step still runs on a server.
        /// </summary>
        DataTable DbDet = new DataTable();
        public MainWindow()
        {
            InitializeComponent();

            string appName = AppDomain.CurrentDomain.FriendlyName;
            // A result of 0 shows a message and returns early, so DbDet stays empty, the path box
            // stays unset and no file association is made.
            int result = Ap.AppLoader();
            if (result == 0)
            {
                MessageBox.Show("Update Complete");
                return;
            }
            // Loaded before any Loaded event can start the update, so the backup and schema steps
            // see the database list.
            DbDet = Ap.AppBookDet(HorizonMainClass.SftInfo.ServerName);
            // The text box, not the static path, is what both update entry points pass on as the
            // archive to extract.
            txtUpdateFilePath.Text = HorizonMainClass.UpdateFilePath;

            // Registers .updt files to open with this executable, creating each registry part only
            // when it is missing.
            CreateFileAssociation();
        }

        /// <summary>
        /// Starts the version check and update as soon as the window loads, exactly as a click on
        /// the update button would.
        /// </summary>
        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            cmdUpdate_Click(sender, e);
        }
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Same behaviour as MetroWindow_Loaded: the update starts without waiting for user
            // input.
            cmdUpdate_Click(sender, e);
        }

        /// <summary>
        /// Only the text box changes here; HorizonMainClass.UpdateFilePath keeps its value, so
        /// StartUpdate's checks still use the original path.
        /// </summary>
        private void cmdBrowse_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog()
            {
                DefaultExt = ".updt",
                Filter = "Update Files (*.UPDT)|*.updt"
            };
            bool? result = dialog.ShowDialog();

            if (result == true)
            {
                string fileName = dialog.FileName;
                txtUpdateFilePath.Text = fileName;
            }
        }
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        private void StartUpdate(object sender, DoWorkEventArgs e)
        {
            // Proceeds only when a static update path is set and FirstRun is 0; otherwise nothing
            // happens.
            if (HorizonMainClass.UpdateFilePath != "")
            {
                if (HorizonMainClass.FirstRun == 0)
                {
                    // A version that is not newer ends the process at once with exit code 0, after
                    // a message.
                    if (ValidateVersion())
                    {
                        ShowProgressDialog(sender, null, txtUpdateFilePath.Text.ToString());
                    }
                    else {
                        MessageBox.Show("Application Updated");
                        System.Environment.Exit(0);
                    }
                }
            }
        }
        private void cmdUpdate_Click(object sender, RoutedEventArgs e)
        {
            // ValidateVersion is true only when the update version is strictly greater. Equal or
            // lower means the install is current, so the process exits without touching any files.
            if (ValidateVersion())
            {
                ShowProgressDialog(sender, e, txtUpdateFilePath.Text.ToString());
                return;
            }
            else {
                MessageBox.Show("Application Updated");
                // Environment.Exit ends the process here, so the return after it does not run.
                System.Environment.Exit(0);
                return;
            }
        }
        private void ExtractFiles(string FilePath)
        {
            // Writes every archive entry under the application folder and overwrites files of the
            // same name. Files the archive lacks and DeleteDllFiles did not remove stay in place.
            RarArchive.WriteToDirectory(FilePath, HorizonMainClass.SftInfo.AppPath + "\\", ExtractOptions.Overwrite);
        }
        private void DeleteDllFiles()
        {
            string path = HorizonMainClass.SftInfo.AppPath + "\\";
            string searchPattern = "*.dll";

            // A missing application folder is not an error; extraction is left to create whatever
            // it needs.
            if (!Directory.Exists(path))
                return;

            var directory = new DirectoryInfo(path);
            // On Windows a three-letter pattern like *.dll also matches longer extensions such as
            // .dllx, so the Where clause keeps only names whose extension is exactly .dll in any
            // case.
            foreach (var file in directory.GetFiles(searchPattern).Where(p => p.Extension.ToLowerInvariant() == ".dll").ToArray())
            {
                // Clearing attributes first lets File.Delete remove read-only DLLs instead of
                // throwing UnauthorizedAccessException.
                file.Attributes = FileAttributes.Normal;
                File.Delete(file.FullName);
            }
        }
        private void StartApplication()
        {
            Util.ErrLogger("Starting Application", "UPDATER", false);
            this.txtUpdateLog.Text = this.txtUpdateLog.Text + " " + "Starting Application" + Environment.NewLine;
            // The full path is used so the launch does not depend on the updater's working
            // directory.
            Process.Start(HorizonMainClass.SftInfo.AppPath + "\\HorizonERP 2013.exe"); //To start new instance of application / to run use full path of exe.
            Util.ErrLogger("Application Updation Complete", "UPDATER", false);
            this.txtUpdateLog.Text = this.txtUpdateLog.Text + " " + "Application Updation Complete" + Environment.NewLine;
        }

        private void KillApplication()
        {
            // ProcessName has no .exe suffix, so this matches the main application's executable by
            // name. Every matching instance is killed, so the files about to be replaced are no
            // longer held open.
            var processes = Process.GetProcesses().Where(pr => pr.ProcessName == "HorizonERP 2013");
            foreach (Process p in processes)
            {
                p.Kill();
            }
        }

        /// <summary>
        /// Runs the schema script against each listed database in table order. The first failure is
        /// logged and rethrown, which stops the remaining databases and sends control to the
        /// caller's catch, skipping the email and the restart.
        /// </summary>
        private void UpdateExistingData(DataTable DBdet)
        {
            string DbName = string.Empty;
            string Company = string.Empty;
            foreach (DataRow dr in DBdet.Rows)
            {
                DbName = dr["DbName"].ToString().Trim();
                Company = dr["company"].ToString().Trim();
                try
                {
                        Util.ErrLogger("UPDATING DATABASE : " + Company + "(" + DbName + ")", "UPDATER", false);
                        this.txtUpdateLog.Text = this.txtUpdateLog.Text + " " + "UPDATING DATABASE : " + Company + "(" + DbName + ")" + Environment.NewLine;

                        try
                        {
                            // Each row gets its own connection string: the configured server, with
                            // the row's database as Initial Catalog.
                            Ap.UpdateDbFromScript("Data Source=" + HorizonMainClass.SftInfo.ServerName + ";User Id=sa;Password=<sql-password>;" + "Initial Catalog=" + DbName + ";");
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                        
                        Util.ErrLogger("UPDATING DATABASE : " + Company + "(" + DbName + ") Completed", "UPDATER", false);
                        this.txtUpdateLog.Text = this.txtUpdateLog.Text + " " + "UPDATING DATABASE : " + Company + "(" + DbName + ") Completed" + Environment.NewLine;
                }
                catch (Exception ex)
                {
                    HUtil Huti = new HUtil();
                    Huti.ErrLogger(ex.Message.ToString(), "UPDATER", true);
                    throw;
                }
            }


        }
        /// <summary>
        /// Backs up each listed database into one dated folder. Unlike the schema step, a failed
        /// backup is only logged, so the other databases and the rest of the update still proceed.
        /// </summary>
        private void BackUpExistingData(DataTable DBdet)
        {
            string FilePath = string.Empty;
            string[] FileDetails;
            string query = string.Empty;
            string DbName = string.Empty;
            string Company = string.Empty;
            // The folder name is BackupPath, a dash and a date-based suffix from Util.Listname. A
            // second run on the same day reuses the folder.
            string TPath = HorizonMainClass.SftInfo.BackupPath + "-" + Util.Listname(DateTime.Today.ToShortDateString());
            if (!Directory.Exists(TPath))
            {
                System.IO.Directory.CreateDirectory(TPath);
            }
            foreach (DataRow dr in DBdet.Rows)
            {
                DbName = dr["DbName"].ToString().Trim();
                Company = dr["company"].ToString().Trim();
                // One file per database per day, named from the database and the same date suffix
                // as the folder.
                FilePath = TPath + "\\" + DbName + "-" + Util.Listname(DateTime.Today.ToShortDateString()) + ".BAK";
                // An older file of the same name is removed first. Together with INIT this leaves
                // one fresh backup set rather than appended ones.
                if (File.Exists(FilePath))
                {
                    File.Delete(FilePath);
                }
                try
                {
                        Util.ErrLogger("BACKING UP :" + Company + "(" + DbName + ")", "UPDATER", false);
                        this.txtUpdateLog.Text = this.txtUpdateLog.Text + " " + "BACKING UP :" + Company + "(" + DbName + ") Completed" + Environment.NewLine;

                        // Doubling ] keeps the name inside the bracketed identifier, and doubling
                        // ' keeps paths and names inside their string literals. For example, a]b
                        // becomes [a]]b]. INIT overwrites existing backup sets, SKIP skips the
                        // expiry check and STATS = 10 reports progress every ten percent.
                        query = "BACKUP DATABASE [" + DbName.Replace("]", "]]") + "] TO DISK='" + FilePath.Replace("'", "''") + "' WITH NOFORMAT, INIT,  NAME = '" + DbName.TrimEnd().Replace("'", "''") + " Full Backup', SKIP, NOREWIND, NOUNLOAD,  STATS = 10";
                        BackUpDatabase(query);
                        Util.ErrLogger("BACKING UP :" + Company + "(" + DbName + "): Completed", "UPDATER", false);
                        this.txtUpdateLog.Text = this.txtUpdateLog.Text + " " + "BACKING UP :" + Company + "(" + DbName + "): Completed" + Environment.NewLine;
                }
                catch (Exception ex)
                {
                    HUtil Huti = new HUtil();
                    Huti.ErrLogger(ex.Message.ToString(), "Db Back Up", true);
                }
            }


        }
        private void BackUpDatabase(string query)
        {
            try
            {
                // CommandTimeout 0 means no time limit, since backing up a large database can
                // exceed the default thirty seconds.
                ExecuteCommand(new SqlCommand { CommandText = query, CommandType = CommandType.Text, CommandTimeout = 0 });

            }
            catch (Exception)
            {
                throw;
            }
        }
        private static void ExecuteCommand(SqlCommand command)
        {
            // Uses the shared HorizonMainClass.CnString, not a per-database string. This works
            // because the BACKUP statement names its database itself.
            using (var connection = new SqlConnection(HorizonMainClass.CnString))
            {
                connection.Open();
                command.Connection = connection;
                try
                {

                    // Forces no timeout on every command passed in, whatever the caller set.
                    command.CommandTimeout = 0;
                    command.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    HUtil Huti = new HUtil();
                    // Logs under this method's name and then rethrows, so BackUpExistingData's
                    // per-database catch still sees the failure.
                    Huti.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds the association in two parts: the extension points to a ProgID, and the ProgID
        /// holds the Open verb and the icon. A part that already exists is left as it is, even if
        /// it names another executable path.
        /// </summary>
        private void CreateFileAssociation()
        {
            var fileAssociation = new FileAssociationInfo(".updt");

            if (!fileAssociation.Exists)
            {
                //Create the file association
                fileAssociation.Create("HorizonUpdate");

                fileAssociation.ContentType = "application/HorizonUpdate";
                fileAssociation.OpenWithList = new[] { "HErpUpdater.exe" };
            }

            var programAssociation = new ProgramAssociationInfo(fileAssociation.ProgID);

            if (!programAssociation.Exists)
            {
                //Create the program association
                programAssociation.Create
                (
                    "Horizon Update File",
                    new ProgramVerb("Open", Process.GetCurrentProcess().MainModule.FileName + " %1")
                );

                programAssociation.DefaultIcon = new ProgramIcon(HorizonMainClass.SftInfo.AppPath + "\\Settings.ico");
            }
        }

        /// <summary>
        /// Performs the same sequence as ShowProgressDialog, but synchronously and with no progress
        /// dialog, and it also rebuilds the model database first. Any exception is only logged,
        /// because the finally block always shows a message, uninstalls the updater product and
        /// shuts down.
        /// </summary>
        private void UpdateProcess(string UpdateFilePath)
        {
            string FirmList = string.Empty;
            try
            {
                Util.ErrLogger("Update Process Initiated", "UPDATER", false);
                this.txtUpdateLog.Text = this.txtUpdateLog.Text + " " + "Update Process Initiated" + Environment.NewLine;
                #region Terminate Current Instance Of The Application If Running

                // Killing the application comes first, so extraction can overwrite files the
                // running application would hold open.
                KillApplication();
                Util.ErrLogger("Application Terminated", "UPDATER", false);
                this.txtUpdateLog.Text = this.txtUpdateLog.Text + " " + "Application Terminated" + Environment.NewLine;
                #endregion
                #region Backup Databases
                if (HorizonMainClass.SftInfo.IsServer)
                {
                    // On a server the model database is recreated before backups. An exception
                    // here skips every later step, restart included.
                    CreateModelDb(HorizonMainClass.SftInfo.ServerName);
                    if (DbDet.Rows.Count > 0)
                    {
                        Util.ErrLogger("BACKING UP DATA", "UPDATER", false);
                        this.txtUpdateLog.Text = this.txtUpdateLog.Text + " " + "BACKING UP DATA" + Environment.NewLine;
                        BackUpExistingData(DbDet);
                        Util.ErrLogger("BACKING UP COMPLETE", "UPDATER", false);
                        this.txtUpdateLog.Text = this.txtUpdateLog.Text + " " + "BACKING UP COMPLETE" + Environment.NewLine;
                    }
                }
                #endregion
                #region Delete Files From Application Directory and Extract The Rar File
                Util.ErrLogger("EXTRACTING DATA", "UPDATER", false);
                this.txtUpdateLog.Text = this.txtUpdateLog.Text + " " + "EXTRACTING DATA" + Environment.NewLine;
                // Deleting DLLs before extraction means a DLL that the new archive no longer ships
                // does not survive the update.
                DeleteDllFiles();
                ExtractFiles(UpdateFilePath);
                Util.ErrLogger("EXTRACTING DATA COMPLETE", "UPDATER", false);
                this.txtUpdateLog.Text = this.txtUpdateLog.Text + " " + "EXTRACTING DATA COMPLETE" + Environment.NewLine;
                #endregion

                #region Update New Tables and View in Database
                // The schema scripts run after extraction, so they run from the newly extracted
                // application folder.
                if (HorizonMainClass.SftInfo.IsServer)
                {
                    if (DbDet.Rows.Count > 0)
                    {
                        Util.ErrLogger("UPDATING DATABASES", "UPDATER", false);
                        this.txtUpdateLog.Text = this.txtUpdateLog.Text + " " + "UPDATING DATABASES" + Environment.NewLine;
                        UpdateExistingData(DbDet);
                        Util.ErrLogger("UPDATING DATABASES COMPLETE", "UPDATER", false);
                        this.txtUpdateLog.Text = this.txtUpdateLog.Text + " " + "UPDATING DATABASES COMPLETE" + Environment.NewLine;
                    }
                    foreach (DataRow drow in DbDet.Rows)
                    {
                        // Each firm is prefixed with a semicolon; rows A and B give ";A;B". With
                        // no rows the list is empty, but the email is still sent.
                        FirmList = FirmList + ";" + drow["FirmName"].ToString().Trim();
                    }
                    SendEmail(FirmList);
                }

                #endregion

                StartApplication();
            }
            catch (Exception ex)
            {
                HUtil Huti = new HUtil();
                Huti.ErrLogger(ex.Message.ToString(), "UPDATER", true);
            }
            finally
            {
                MessageBox.Show("Update Complete Please Wait");
                // Inside finally, so the uninstall and shutdown happen after failures as well as
                // after success.
                UninstallProgram("Horizon Application Updater");
                Application.Current.Shutdown();
            }
        }
        /// <summary>
        /// Connects to master, because a database cannot be dropped while it is the connection's
        /// current database. Any existing model database is dropped, a new one is created, and then
        /// Ap fills it with the creation script and the default values. Errors are not caught here.
        /// </summary>
        protected void CreateModelDb(string ServerName)
        {
            string query = string.Empty;
            string connectionString = "Data Source=" + ServerName + ";User Id=sa;Password=<sql-password>;Initial Catalog=Master;";
            if (Ap.chkDbName(ServerName, "HORIZONModelDb") == true)
            {
                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    query = "DROP DATABASE HORIZONModelDb";
                    connection.Open();
                    SqlCommand com = new SqlCommand();
                    com.CommandText = query;
                    com.CommandType = CommandType.Text;
                    com.Connection = connection;
                    com.ExecuteNonQuery();
                    connection.Close();
                }
            }
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                query = "CREATE DATABASE HORIZONModelDb";
                connection.Open();
                SqlCommand com = new SqlCommand();
                com.CommandText = query;
                com.CommandType = CommandType.Text;
                com.Connection = connection;
                com.ExecuteNonQuery();
                connection.Close();
                Ap.CreateDbFromScript("Data Source=" + ServerName + ";User Id=sa;Password=<sql-password>;Initial Catalog=HORIZONModelDb;");
                Ap.LoadDefaultValues("Data Source=" + ServerName + ";User Id=sa;Password=<sql-password>;Initial Catalog=HORIZONModelDb;");
            }
        }
        


        /// <summary>
        /// Runs on the UI thread as async void. The awaited delays let the dialog repaint between
        /// steps, while the backup, extraction and script calls themselves run synchronously
        /// between awaits. Progress steps through 0.2, 0.25, 0.3, 0.5, 0.6 and 0.95.
        /// </summary>
        private async void ShowProgressDialog(object sender, RoutedEventArgs e, string UpdateFilePath)
        {
            string FirmList = string.Empty;
            string UpdateError = null;
            // Set before the dialog is shown, so the progress and message dialogs use the window
            // theme's colours.
            MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            // The last argument makes the progress dialog non-cancelable.
            var controller = await DialogManager.ShowProgressAsync(this, "Please wait...", "Initiating Update Process", false);
            await Task.Delay(1000);
            try
            {
                controller.SetProgress(.2);
                controller.SetMessage("Update Process Initiated...");
                await Task.Delay(1000);

                Util.ErrLogger("Update Process Initiated", "UPDATER", false);
                this.txtUpdateLog.Text = this.txtUpdateLog.Text + " " + "Update Process Initiated" + Environment.NewLine;
                #region Terminate Current Instance Of The Application If Running

                KillApplication();
                controller.SetProgress(.25);
                controller.SetMessage("Application Terminated...");
                await Task.Delay(1000);

                Util.ErrLogger("Application Terminated", "UPDATER", false);
                this.txtUpdateLog.Text = this.txtUpdateLog.Text + " " + "Application Terminated" + Environment.NewLine;
                #endregion
                #region Backup Databases
                // The backup and schema steps apply only to a server install that has databases
                // listed. A client install just replaces files and restarts.
                if (HorizonMainClass.SftInfo.IsServer)
                {
                    if (DbDet.Rows.Count > 0)
                    {
                        controller.SetProgress(.3);
                        controller.SetMessage("BACKING UP DATA...");
                        await Task.Delay(2000);

                        Util.ErrLogger("BACKING UP DATA", "UPDATER", false);
                        this.txtUpdateLog.Text = this.txtUpdateLog.Text + " " + "BACKING UP DATA" + Environment.NewLine;
                        BackUpExistingData(DbDet);
                        Util.ErrLogger("BACKING UP COMPLETE", "UPDATER", false);
                        this.txtUpdateLog.Text = this.txtUpdateLog.Text + " " + "BACKING UP COMPLETE" + Environment.NewLine;
                    }
                }
                #endregion
                #region Delete Files From Application Directory and Extract The Rar File
                controller.SetProgress(.5);
                controller.SetMessage("EXTRACTING DATA...");
                await Task.Delay(1000);

                Util.ErrLogger("EXTRACTING DATA", "UPDATER", false);
                this.txtUpdateLog.Text = this.txtUpdateLog.Text + " " + "EXTRACTING DATA" + Environment.NewLine;
                DeleteDllFiles();
                ExtractFiles(UpdateFilePath);
                Util.ErrLogger("EXTRACTING DATA COMPLETE", "UPDATER", false);
                this.txtUpdateLog.Text = this.txtUpdateLog.Text + " " + "EXTRACTING DATA COMPLETE" + Environment.NewLine;
                #endregion
                #region Update New Tables and View in Database
                if (HorizonMainClass.SftInfo.IsServer)
                {
                    if (DbDet.Rows.Count > 0)
                    {
                        controller.SetProgress(.6);
                        controller.SetMessage("UPDATING DATABASES...");
                        await Task.Delay(2000);

                        Util.ErrLogger("UPDATING DATABASES", "UPDATER", false);
                        this.txtUpdateLog.Text = this.txtUpdateLog.Text + " " + "UPDATING DATABASES" + Environment.NewLine;
                        UpdateExistingData(DbDet);
                        Util.ErrLogger("UPDATING DATABASES COMPLETE", "UPDATER", false);
                        this.txtUpdateLog.Text = this.txtUpdateLog.Text + " " + "UPDATING DATABASES COMPLETE" + Environment.NewLine;
                    }
                    foreach (DataRow drow in DbDet.Rows)
                    {
                        FirmList = FirmList + ";" + drow["FirmName"].ToString().Trim();
                    }
                    SendEmail(FirmList);
                }

                #endregion
                controller.SetProgress(.95);
                controller.SetMessage("Starting Application...");
                await Task.Delay(1000);
                StartApplication();
            }

            catch (Exception ex)
            {
                HUtil Huti = new HUtil();
                Huti.ErrLogger(ex.Message.ToString(), "UPDATER", true);
                // The message is kept so that, after the progress dialog closes, the failure is
                // shown and the window stays open instead of shutting down.
                UpdateError = ex.Message;
            }
            // Runs after both success and failure, so the progress dialog never stays open over
            // the result message.
            await controller.CloseAsync();

            if (controller.IsCanceled)
            {
                await DialogManager.ShowMessageAsync(this, "No cupcakes!", "You stopped baking!");
            }
            else if (UpdateError != null)
            {
                await DialogManager.ShowMessageAsync(this, "!!!", "Update Failed: " + UpdateError);
            }
            else
            {
                await DialogManager.ShowMessageAsync(this, "!!!", "Process Complete");
                // Only the success path shuts the application down.
                Application.Current.Shutdown();
            }
        }
        private void SendEmail(string FirmList)
        {
            // The SMTP settings come from the application configuration (HorizonMainClass.AppConf).
            string SMTP = HorizonMainClass.AppConf.EmailSenderHost;
            // Parsed outside the try, so a non-numeric port throws to the caller instead of being
            // logged here.
            int PORT = Convert.ToInt32(HorizonMainClass.AppConf.EmailSenderPort);
            // SSL is on only when the setting reads true in any letter case; any other text turns
            // it off.
            Boolean SSL = HorizonMainClass.AppConf.EmailSenderEnableSSl.ToUpper() == "TRUE";
            string UserName = HorizonMainClass.AppConf.EmailSenderId;
            string Password = HorizonMainClass.AppConf.EmailSenderPwd;
            string Subject = "VERSION 1.1 UPDATE COMPLETE";
            string Message = string.Empty;
            string toEmailAddress = HorizonMainClass.AppConf.SupportEmail;
            // The firm list is appended directly; with firms A and B the body ends in
            // "Books\Firms;A;B".
            Message = "Update completed for the following Books\\Firms" + FirmList;

            try
            {
                SmtpClient smtp = new SmtpClient();
                smtp.Host = SMTP;
                smtp.Port = PORT;
                smtp.EnableSsl = SSL;
                smtp.DeliveryMethod = SmtpDeliveryMethod.Network;
                // The credentials are the configured sender account and password.
                smtp.Credentials = new NetworkCredential(UserName, Password);
                smtp.Timeout = 0;
                // The sender address is fixed in code, while the recipient is the configured
                // support address.
                MailMessage msg = new MailMessage("itservices@vendor.example", toEmailAddress, Subject, Message);
                smtp.Send(msg);
                Console.WriteLine("Email Sent");
            }
            catch (Exception ex)
            {
                // Failures are logged with the error flag false, and the update continues as if
                // the email had been sent.
                Util.ErrLogger(ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", false);

            }
        }

        private void Mainwindow_Unloaded_1(object sender, RoutedEventArgs e)
        {
            // Ends the whole application when this window unloads, so no hidden process is left
            // behind.
            Application.Current.Shutdown();
        }

        private void Mainwindow_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing the window shuts the application down as well.
            Application.Current.Shutdown();
        }


        /// <summary>
        /// Finds installed products through WMI Win32_Product with the given name and calls
        /// Uninstall on the first exact match. It returns false when nothing matches or the query
        /// itself throws. An exception for a single product is swallowed, and the loop moves on to
        /// the next one.
        /// </summary>
        private bool UninstallProgram(string ProgramName)
        {

            try
            {

                // Backslashes and single quotes are escaped, so the name stays one WQL string
                // literal.
                ManagementObjectSearcher MOS = new ManagementObjectSearcher("SELECT * FROM Win32_Product WHERE Name = '" + ProgramName.Replace("\\", "\\\\").Replace("'", "\\'") + "'");

                foreach (ManagementObject MO in MOS.Get())
                {
                    try
                    {
                        if (MO["Name"].ToString() == ProgramName)
                        {
                            return (bool)MO.InvokeMethod("Uninstall", null);
                        }
                    }
                    catch
                    {
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;

            }


        }
        /// <summary>
        /// The path must end with a separator, because the file name is appended directly to it.
        /// Each line is upper-cased, and a line containing a key takes everything after its first
        /// "="; for example, "Version=1.2" gives "1.2". A missing file gives version "0.0", and
        /// read errors show a message box and return whatever was filled in. ValidateVersion calls
        /// Util.ReadVersionFile rather than this method.
        /// </summary>
        public VersionInfo ReadVersionFile(string Path)
        {
            VersionInfo VerInfo = new VersionInfo();
            try
            {
                string txtFile = string.Empty;
                txtFile = Path + "Version.INI";
                if (File.Exists(txtFile))
                {
                    using (StreamReader sr = File.OpenText(txtFile))
                    {
                        string s = "";
                        while ((s = sr.ReadLine()) != null)
                        {
                            s = s.ToUpper();
                            if (s.IndexOf("VERSION") != -1)
                            {
                                for (int j = 0; j < s.Length; ++j)
                                {
                                    if (s.Substring(j, 1) == "=")
                                    {
                                        // The length (s.Length - 1) - j takes everything after
                                        // "=". For "VERSION=1.2" j is 7, so the length is 11 - 1 -
                                        // 7 = 3, giving "1.2".
                                        VerInfo.Version = s.Substring(j + 1, (s.Length - 1) - j);
                                        break;
                                    }

                                }
                            }
                            if (s.IndexOf("RELEASEDATE") != -1)
                            {
                                for (int j = 0; j < s.Length; ++j)
                                {
                                    if (s.Substring(j, 1) == "=")
                                    {
                                        VerInfo.ReleaseDate = s.Substring(j + 1, (s.Length - 1) - j);
                                        break;
                                    }

                                }
                            }
                            if (s.IndexOf("UPDATEURL") != -1)
                            {
                                for (int j = 0; j < s.Length; ++j)
                                {
                                    if (s.Substring(j, 1) == "=")
                                    {
                                        VerInfo.UpdateUrl = s.Substring(j + 1, (s.Length - 1) - j);
                                        break;
                                    }

                                }
                            }
                        }
                    }
                }
                else
                    VerInfo.Version = "0.0";
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message);
            }
            return VerInfo;
        }
        #region Validate Version
        /// <summary>
        /// UPdate The Software Only If its a new Version.
        /// </summary>
        /// <returns></returns>
        private bool ValidateVersion()
        {

            // The folder of the running updater executable, where the update's version file is
            // read from.
            string FullPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);

            VersionInfo UpdateVer = Util.ReadVersionFile(FullPath + "\\");
            VersionInfo InstalledVer = Util.ReadVersionFile(HorizonMainClass.ApplicationPath + "\\");
            // The versions are compared as decimals, not as dotted parts. So "1.10" (1.10) counts
            // as older than "1.9" (1.9), and a value with two dots, such as "1.2.3", throws
            // FormatException.
            if (Convert.ToDecimal(UpdateVer.Version) > Convert.ToDecimal(InstalledVer.Version))
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        #endregion
    }
}
