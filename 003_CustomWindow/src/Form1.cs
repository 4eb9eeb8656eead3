/*
 * Drives a setup dialog where the user picks an application role and the matching config files are
 * written to the install directory. The three role radio buttons share one click handler. That
 * handler enables the data group only for Network Server and the server group only for Network
 * Client, and lists SQL Server instances for a client. Picking a drive fills in the data and
 * backup paths. Next calls WriteConfigFiles and closes with OK only when it succeeds. The server
 * path renames any existing data folder before writing SqlConfig.INI.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Configuration.Install;
using System.Data.Sql;
using System.Diagnostics;

namespace CustomWindow
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Set only by the InstallContext constructor; the other constructors leave it null.
        /// </summary>
        InstallContext InsContext;
        /// <summary>
        /// Directory that receives Config.INI and SqlConfig.INI. It stays empty when the
        /// parameterless constructor is used.
        /// </summary>
        public string InstallPath = string.Empty;

        public Form1()
        {
            InitializeComponent();
            LoadDriveList();
        }

        public Form1(string _InstallPath)
        {
            InitializeComponent();
            InstallPath = _InstallPath;
            LoadDriveList();
        }
        public Form1(InstallContext _InsContext)
        {
            InsContext = _InsContext;
            InitializeComponent();
            // Takes the target directory from the "targetdir" installer parameter.
            InstallPath = InsContext.Parameters["targetdir"];

            LoadDriveList();
        }

        /// <summary>
        /// Adds drive root names such as "C:\", which already end in a backslash;
        /// cmbDriveList_SelectedValueChanged relies on that trailing backslash.
        /// </summary>
        private void LoadDriveList()
        {
            cmbDriveList.Items.Clear();
            foreach (DriveInfo s in DriveInfo.GetDrives())
            {
                cmbDriveList.Items.Add(s.Name);
            }

        }

        /// <summary>
        /// Handles clicks on all three role buttons. Web Client disables both groups, and
        /// WriteConfigFiles then matches neither branch, so Next does nothing.
        /// </summary>
        private void optNetworkClient_Click(object sender, EventArgs e)
        {
            GrpDataConf.Enabled = (optNetworkServer.Checked == true) ? true : false;
            grpServerConf.Enabled = (optNetworkClient.Checked == true) ? true : false;

            if (optNetworkClient.Checked == true)
            {
                SearchServerInstances();
            }

        }
        /// <summary>
        /// For drive "C:\" this gives backup "C:\Horizon ERP\BACK UP\" and data "C:\Horizon ERP".
        /// Both text boxes are read-only, so this handler is the only way they get filled.
        /// </summary>
        private void cmbDriveList_SelectedValueChanged(object sender, EventArgs e)
        {
            txtBackUpPath.Text = cmbDriveList.Text.ToString() + @"Horizon ERP\BACK UP\";
            txtDataPath.Text = cmbDriveList.Text.ToString() + @"Horizon ERP";


        }
        /// <summary>
        /// Blocks while the network is queried. Each row becomes "server\instance", e.g. SRV1 and
        /// HORIZON2013 give "SRV1\HORIZON2013".
        /// </summary>
        private void SearchServerInstances()
        {
            DataTable servers = SqlDataSourceEnumerator.Instance.GetDataSources();
            cmbNetworkServer.Items.Clear();
            foreach (DataRow server in servers.Rows)
            {

                cmbNetworkServer.Items.Add(server[servers.Columns["ServerName"]].ToString() + @"\" + server[servers.Columns["InstanceName"]].ToString());

            }
        }

        /// <summary>
        /// Returns true only when files were written: always for Network Server, and for Network
        /// Client only when a server name is present. Any other role returns false.
        /// </summary>
        private bool WriteConfigFiles()
        {
            bool res = false;
            string InstallDir = InstallPath;
            if (optNetworkServer.Checked == true)
            {
                ApplicationConfig appconfig = new ApplicationConfig(txtBackUpPath.Text.ToString());
                appconfig.WriteConfig(InstallDir);
              
                 // Runs before SqlConfig.INI is written, so an existing folder at the data path is
                 // moved aside before it is named as INSTANCEDIR.
                 DataFolderValidation(txtDataPath.Text.ToString()); 
                SQLServerConfig sql = new SQLServerConfig(txtDataPath.Text.ToString());
                sql.WriteConfig(InstallDir,txtBackUpPath.Text.ToString());

                res = true;
            }

            else if (optNetworkClient.Checked == true)
            {
                if (cmbNetworkServer.Text.ToString() != "")
                {
                    // A client config carries the chosen server and an empty backup path; no SQL
                    // config is written.
                    ApplicationConfig appconfig = new ApplicationConfig(cmbNetworkServer.Text.ToString(), "");
                    appconfig.WriteConfig(InstallDir);
                    res = true;
                }
                else
                {
                    MessageBox.Show("Select Server Name");
                    res = false;
                }
                
            }
            return res;
        }
        
        /// <summary>
        /// Both branches set OK and close, so the outcome depends only on WriteConfigFiles
        /// returning true.
        /// </summary>
        private void cmdNext_Click(object sender, EventArgs e)
        {
            if (WriteConfigFiles())
            {
                if (optNetworkServer.Checked == true)
                {
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
                else
                {
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }

            }
        }

        /// <summary>
        /// path must end with a backslash, because the file names are appended directly: "C:\App\"
        /// gives "C:\App\SQLEXPR_x86_ENU.exe" and /CONFIGURATIONFILE="C:\App\SqlConfig.INI". Shell
        /// execute with "runas" asks for elevation. A non-zero exit code is shown in a message box
        /// and the method returns false.
        /// </summary>
        private bool InstallSQL(string path)
        {
            bool res = false;
            Process process = new Process();
            StringBuilder sb = new StringBuilder();
            string filename = "SQLEXPR_x86_ENU.exe";  
            
            string Arg = "/CONFIGURATIONFILE=\"" + path + "SqlConfig.INI\" " + "/HIDECONSOLE=0"  ;
             
            string workdir = path;
            try
            {
                process.StartInfo.FileName = path + filename;
                process.StartInfo.WorkingDirectory = workdir;
                process.StartInfo.Arguments = Arg;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.Verb = "runas";
                process.Start();
                
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new Exception("Sql Installation Failed Please Refer Log for more information ");
                }
                else
                {
                    res = true;
                }

            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }
            finally
            {
                process.Close();
            }

            return res;
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        #region Code
        /// <summary>
        /// If the data folder exists, it is moved to DataPath + "-" + the letters and digits of
        /// today's short date. A failure, such as the target name already existing, is caught and
        /// written to the console, leaving the folder where it was.
        /// </summary>
        private void DataFolderValidation(string  DataPath)
        {
            try 
            {
         
                if (Directory.Exists(DataPath) )
                {
                 
                    var newDirPath = DataPath+"-"+Listname(DateTime.Today.ToShortDateString());
                    if (newDirPath != string.Empty)
                    {
                        Directory.Move(DataPath, newDirPath);

                        if (Directory.Exists(newDirPath))
                        {
                            Console.WriteLine("The directory was renamed to " + newDirPath);
                            Console.ReadKey();

                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("The process failed: {0}", e.ToString());
            }
        }

        /// <summary>
        /// Returns the input in upper case with only letters and digits kept, e.g. "a-b.1" gives
        /// "AB1". An empty string returns an empty string.
        /// </summary>
        private string Listname(string FullName)
        {
            char Chrstr;
            int i;
            string retval = string.Empty;

            if (FullName != "")
            {
                for (i = 0; i <= FullName.Length - 1; i++)
                {
                    Chrstr = Convert.ToChar(FullName.Substring(i, 1).ToUpper());
                    if (char.IsLetterOrDigit(Chrstr) && Chrstr.ToString() != "-" && Chrstr.ToString() != "." && Chrstr.ToString() != "+" && Chrstr.ToString() != "," && Chrstr.ToString() != "*")
                    {
                        retval = retval + Convert.ToString(Chrstr);
                    }
                }
            }
            return retval;
        }
        #endregion

      

    }
}
