using System;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;


namespace PostInstallationApplication
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Resolved once when the form is constructed, so every check and launch below uses the
        /// folder this executable was started from.
        /// </summary>
        String path = Application.StartupPath.ToString();
        public Form1()
        {
            InitializeComponent();
            /*
             * Checks if SqlConfig.INI file is present in the installer root folder if yes then runs the sql installer 
             * else if the files is not present directly executes the horizon erp installer.
             */
            if (CheckSqlConfigFile(path+"\\SqlConfig.INI"))
            { 
                // The business application installer runs only after a successful database install.
                if (InstallSQL(path))
                {
                    StartApplication(path);
                }
            }
            else
            {
                StartApplication(path);
            }
            // No message loop is running yet while the constructor executes, so closing is deferred
            // to Load and work happens only through the constructor.
            Load += (s, e) => Close();
        }
        /*
         * This function Runs the sql installer witht the help of sqlconfig.INI 
         */
        private bool InstallSQL(String path)
        {
            Boolean status = false;
            Process process = new Process();
            StringBuilder output = new StringBuilder();
            String ExeName = "\\SQLEXPR_x86_ENU.exe";
            // The configuration file path is quoted so a startup folder containing spaces still
            // reaches the database installer as one argument.
            String args = "/CONFIGURATIONFILE=\"" + path + "\\SqlConfig.INI\" /HIDECONSOLE=0";
            String workingDirectory = path;
            try
            {
                process.StartInfo.FileName = path + ExeName;
                process.StartInfo.WorkingDirectory = workingDirectory;
                process.StartInfo.Arguments = args;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.CreateNoWindow = true;
                // The runas verb only takes effect when UseShellExecute is true, and with shell
                // execution the output cannot be redirected.
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.Verb = "runas";
                process.Start();
                process.WaitForExit();
                // Any nonzero exit code counts as failure; a thrown message is shown and the
                // method returns false.
                if (process.ExitCode != 0)
                {
                    throw new Exception("Sql Installation Failed Please Refer Log for more information ");
                }
                status = true;
            }
            catch (Exception E)
            {
                MessageBox.Show(E.Message.ToString());
            }
            finally
            {
                // Close runs on both success and failure, so the handle is released even when
                // Start throws.
                process.Close();
            }
            return status;
        }
        /*
         * this function runs the horizon erps installer
         */
        private bool StartApplication(String path)
        {
            Boolean status = false;
            Process process = new Process();
            StringBuilder output = new StringBuilder();
            String ExeName = "\\HorizonERP 2013.exe";
            String args = "";
            String workingDirectory = path;
            try
            {
                process.StartInfo.FileName = path + ExeName;
                process.StartInfo.WorkingDirectory = workingDirectory;
                process.StartInfo.Arguments = args;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.Verb = "runas";
                // Not awaited, so this method returns while the launched installer may still be
                // running, and it returns false even on success.
                process.Start();
            }
            catch (Exception E)
            {
                MessageBox.Show(E.Message.ToString());
            }
            return status;
        }
        private bool CheckSqlConfigFile(String path)
        {
            if (System.IO.File.Exists(path))
                return true;
            return false;
        }
    }
}
