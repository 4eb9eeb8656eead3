using System;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Security.Principal;
using System.ServiceProcess;
using System.IO;
using System.Management;
using System.Threading;



namespace PostInstallationApplication
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        /// 
        [STAThread]

        static void Main(String[] args)
        {
            
            // Without the Windows principal policy the thread principal is not the Windows user,
            // so the role check below would fail for everyone.
            AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
            PrincipalPermission permisssion = new PrincipalPermission(null, @"BUILTIN\ADMINISTRATORS");
            // Throws a SecurityException unless the user is in the built-in Administrators group;
            // it is caught so the elevation relaunch below can still run.
            try
            {
                permisssion.Demand();
            }
            catch (System.Security.SecurityException)
            {
            }
            String path = Application.StartupPath.ToString();
            /*
             * The "PostInstallationApplication" is called from the product.wsx file in the last installer dialog box
             * when No parameters are passed to the function the control is directed to the else part
             * or when the Install SQL Check Box si checked in the installer then there will be parameters passed to the exe 
             */
            if (args.Length != 0)
            {
                // Gives the calling msi installer five seconds to finish before anything here
                // starts an installer.
                Thread.Sleep(5000);//Waits for 5 sec until the msi installer gets completed execution
                /*
                 * Checks if SqlConfig.INI file is present in the installer root folder if yes then runs the sql installer 
                 * else if the files is not present directly executes the horizon erp installer.
                 */
                if (CheckSqlConfigFile(path + "\\SqlConfig.INI"))
                {
                    /*
                     * 1. it checks if the current user has admin privilages if not it restarts itself by passing the parameters to itself .
                     * 2. if yes it terminates the msi installer service and starts the sql installer in silent mode and the control returns back 
                     *    to the program class after completion of the sql installer.
                     */
                    if (VistaSecurity.IsAdmin()) 
                    {
                        // Short-circuit order matters: if the service restart fails the database
                        // installer never runs, and the application installer starts only when
                        // both succeed.
                        if (RestartMSIService() && InstallSQL(path))
                        {
                            StartApplication(path);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Trying For Admin Privilages");
                        // After relaunching elevated, this instance falls through to
                        // Environment.Exit, so the elevated copy carries on alone.
                        VistaSecurity.RestartElevated();
                    }
                }
                else
                {
                    /*
                     * if SQL Installer configration file is not present no sql installer will not be executed
                     * and proceed to install the horizon erp application
                     */
                    StartApplication(path);
                }
            }
            else
            {
                /*
                 * If no parameters are sent by the msi installer then this function restarts the current process
                 * by passing along the parameters
                 */
                MessageBox.Show("Restarting The Application");
                // A launch with no arguments always relaunches itself and exits; only a launch
                // with arguments does the install work.
                VistaSecurity.RestartElevated();
            }
                   
            // Exits with code 0 on every path, so a caller cannot tell a failed install from a
            // successful one by the exit code.
            Environment.Exit(0);
        }

        private static bool MSIRunning()
        {
            bool isRunning = false;
        
            try
            {
                // Only whether the named mutex can be opened is checked; any failure to open it,
                // including lack of access, reads as not running.
                using (Mutex m = Mutex.OpenExisting(@"Global\_MSIExecute"))
                {
                    isRunning = true;
                }
            }
            catch (Exception e)
            {
        
            }
        
        
            return isRunning;
        }
        /*
         * This function returns the parent process thare in this case it returns 
         * the process associated with the msi installer (msiexec.exe)
         */
        private static Process GetParentProcess()
        {
            Process parentProcess = null;
            using (Process currentProcess = Process.GetCurrentProcess())
            {
                string query = string.Format(
                "ProcessId={0}",
                currentProcess.Id);
                // Matches only this process's own Win32_Process row, then reads its
                // ParentProcessId.
                using (ManagementObjectSearcher search = new ManagementObjectSearcher(new SelectQuery("Win32_Process", query)))
                {
                    using (ManagementObjectCollection results = search.Get())
                    {
                        if (results.Count > 0)
                        {
                            if (results.Count > 1)
                            {
                                // A process id identifies one live process, so more than one match
                                // is treated as an invalid state.
                                throw new InvalidOperationException();
                            }
                            var enumerator = results.GetEnumerator();
                            enumerator.MoveNext();
                            using (ManagementObject managementObject = (ManagementObject)enumerator.Current)
                            {
                                // WMI returns ParentProcessId as uint, so it is unboxed as uint
                                // before the int conversion; GetProcessById throws if that parent
                                // has already exited.
                                parentProcess = Process.GetProcessById((int)(uint)managementObject.Properties["ParentProcessId"].Value);
                            }
                        }
                    }
                }
            }
            return parentProcess;
        }
        /*
         * This function checks if the SQLConfig file is present
         */
        private static Boolean CheckSqlConfigFile(String path)
        {
            if (System.IO.File.Exists(path))
                return true;
            return false;
        }
        /*
        * This function runs the sql installer witht the help of sqlconfig.INI 
        */
        private static Boolean InstallSQL(String path)
        {
            Boolean status = false;
            Process process = new Process();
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
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.Verb = "runas";
                process.Start();
                // Blocks until the database installer exits so its exit code can be checked before
                // the application installer starts.
                process.WaitForExit();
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
                process.Close();
            }
            return status;
        }
        /*
         * this function runs the horizon erps installer
         */
        private static Boolean StartApplication(String path)
        {
            Boolean status = false;
            Process process = new Process();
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
                process.Start();
            }
            catch (Exception E)
            {
                MessageBox.Show(E.Message.ToString());
            }
            return status;
        }
        /*
         * Restart the service once when executing the sql installer to avoid 1719 error of msi installer,
         * as the msi service is restarted, it doesn't affect the progres of current process
         */
        private static Boolean RestartMSIService()
        {
            Boolean status = false;
            try
            {
                ServiceController service = new ServiceController("msiserver");
                ServiceControllerStatus serviceStatus = service.Status;
                if (serviceStatus == ServiceControllerStatus.Running)
                {
                    service.Stop();
                    // Waits with no timeout, so a service that never reaches Stopped blocks this
                    // call indefinitely.
                    service.WaitForStatus(ServiceControllerStatus.Stopped);
                    // Start is not awaited; true is returned as soon as it is requested.
                    service.Start();
                    status = true;
                }
                else if (serviceStatus == ServiceControllerStatus.Stopped)
                {
                    // A stopped service counts as success without being started; any other state,
                    // such as pending, returns false.
                    return true;
                }

            }
            catch (Exception E)
            {
                // Any failure, including lack of rights over the service, shows this message and
                // returns false, which stops the database install.
                MessageBox.Show("Unable to Stop MSI Service");
            }
            return status;
        }
    }
}
