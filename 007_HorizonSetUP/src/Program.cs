/*
 * Runs an installer package from the folder this executable starts in and waits for it to finish.
 * Then, if a marker text file exists at a fixed path on the C drive, it reads the install
 * directory from that file and launches a post-install program there with the "InstallSql"
 * argument, requesting elevation. Each launcher builds its full path by appending a
 * backslash-prefixed file name to a directory. A launch failure or a nonzero exit code is shown in
 * a message box instead of being rethrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace HorizonSetUP
{
    class Program
    {
        /// <summary>
        /// Set once in Main before any launch, and used as the base directory for the installer
        /// package.
        /// </summary>
        static string AppPath = string.Empty;

        static void Main(string[] args)
        {
            AppPath = System.Windows.Forms.Application.StartupPath.ToString();
            Console.WriteLine("Current Directory :" + AppPath);
            // The result is discarded, so the marker-file check below runs whether or not the
            // installer reported success.
            InstallMSI(AppPath);
            // The full path is the same on Windows; under Mono (MONO_IOMAP) only full paths have their backslashes mapped.
            if (File.Exists(Path.GetFullPath(@"C:\HTemp.txt")))
            {
                // Reads the same marker file that the check above just found.
                string installPath = GetInstallPath();
                Console.WriteLine("Target Directory :" + installPath);              
                 StartPostInstallProcess(installPath);
                Console.WriteLine("Please Wait for the Application to start ......");
            }
        }

        /// <summary>
        /// Returns true only when the program starts and then exits with code 0. WaitForExit blocks
        /// until the elevated process ends, so Main's next message prints only after that.
        /// </summary>
        static bool StartPostInstallProcess(string path)
        {
            
            bool isSuccess = false;
            Process prc = new Process();      
            string appFilePath = @"\PostInstallationApplication.exe";
            string arguments = "InstallSql";
            string directory = path;

            try
            {

                prc.StartInfo.FileName = path + appFilePath;
                prc.StartInfo.WorkingDirectory = directory;
                prc.StartInfo.Arguments = arguments;
                prc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                prc.StartInfo.CreateNoWindow = true;
                // Shell execution is required for the "runas" verb, which asks Windows to elevate
                // the process.
                prc.StartInfo.UseShellExecute = true;
                prc.StartInfo.Verb = "runas";
                prc.Start();
                prc.WaitForExit();
                // A nonzero exit is turned into an exception, so one catch block reports both a
                // failed start and a failed run.
                if (prc.ExitCode != 0)
                {
                    throw new Exception("Horizon Erp Installation Failed Please Refer Log for more information ");
                }
                isSuccess = true;
                    
            }
            catch(Exception e)
            {
                MessageBox.Show(e.Message.ToString());
            }
            finally
            {
                // Runs on success and on failure, so the process handle is released either way.
                prc.Close();
            }
                
           
                return isSuccess;
        }
      /// <summary>
      /// Starts the program without waiting for it or checking its exit code.
      /// </summary>
      static bool StartApplication(string path)
        {

            bool isSuccess = false;
            Process prc = new Process();
            string appFilePath = @"\HorizonERP 2013.exe";
            string arguments = "";
            string directory = path;

            try
            {

                prc.StartInfo.FileName = path + appFilePath;
                prc.StartInfo.WorkingDirectory = directory;
                prc.StartInfo.Arguments = arguments;
                prc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                prc.StartInfo.CreateNoWindow = true;
                prc.StartInfo.UseShellExecute = true;
                prc.StartInfo.Verb = "runas";
                prc.Start();
 }
            catch (Exception e)
            {
                MessageBox.Show(e.Message.ToString());
            }
            return isSuccess;

        }

        /// <summary>
        /// The "Open" verb hands the package to whatever the shell associates with it. The exit
        /// code of that process decides success, with 0 meaning success.
        /// </summary>
        static bool InstallMSI(string path)
        {

            bool isSuccess = false;
            Process prc = new Process();

             string msiFilePath = @"\HorizonInstaller.msi";            
            string arguments = "";
            string directory = path;

            try
            {

                prc.StartInfo.FileName = path + msiFilePath;
                prc.StartInfo.WorkingDirectory = directory;
                prc.StartInfo.Arguments = arguments;
                prc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                prc.StartInfo.CreateNoWindow = true;
                prc.StartInfo.UseShellExecute = true;
                prc.StartInfo.Verb = "Open";
                prc.Start();
                prc.WaitForExit();
                if (prc.ExitCode != 0)
                {
                    throw new Exception("Horizon Erp Installation Failed Please Refer Log for more information ");
                }
                isSuccess = true;

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message.ToString());
            }
            finally
            {
                prc.Close();
            }


            return isSuccess;


        }
        /// <summary>
        /// Reads every line and keeps only the last one. For a file with lines "C:\A" and "C:\B" it
        /// returns "C:\B". An empty file gives an empty string, which leaves the post-install path
        /// as just the backslash-prefixed file name.
        /// </summary>
        static string GetInstallPath()
        {
            string path = string.Empty;

            using (StreamReader sr = File.OpenText(@"C:\HTemp.txt"))
            {
                string s = "";
                while ((s = sr.ReadLine()) != null)
                {
                    path=s;
                }
            }
            return path;
        }
    }
}
