using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;

namespace PostInstallationApplication
{
    public static class VistaSecurity
    {
        public static bool IsAdmin()
        {
            WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /*
         * Starts this program again with the "runas" verb. The parameters it was given are passed along,
         * or "InstallSql" when it had none, so the new copy takes the install path instead of restarting again.
         */
        public static void RestartElevated()
        {
            string[] args = Environment.GetCommandLineArgs().Skip(1).ToArray();
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.UseShellExecute = true;
            startInfo.WorkingDirectory = Environment.CurrentDirectory;
            startInfo.FileName = Application.ExecutablePath;
            startInfo.Arguments = args.Length != 0 ? string.Join(" ", args) : "InstallSql";
            startInfo.Verb = "runas";
            try
            {
                Process.Start(startInfo);
            }
            catch (Win32Exception)
            {
                // The user refused the elevation prompt.
            }
        }
    }
}
