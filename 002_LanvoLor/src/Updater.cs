/*
 * Manages the separate updater program. It downloads a version file and the updater's MSI package
 * from the configured update URL to fixed paths on C:\, finds the installed product through WMI's
 * Win32_Product class, installs the package silently with msiexec, and starts the updater
 * executable. Update installs from the fixed package path, so DownloadUpdateFile has to have
 * written the package first. Download and uninstall failures are logged and swallowed, so callers
 * get no exception from them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Net;

namespace LanvoLor
{
    /// <summary>
    /// Replaces the application updater (004, installed as "Horizon Application Updater"): fetches
    /// Version.INI and the updater installer from AppConf.UpdateURL into C:\, installs the
    /// installer with msiexec and starts HErpUpdater.exe from where it was installed.
    /// </summary>
    public class Updater
    {
        const string UpdaterName = "Horizon Application Updater";
        const string InstallerFile = "C:\\HorizonUpdaterInstaller.msi";
        HUtil Util = new HUtil();

        public void DownloadVersionFile()
        {
            DownloadFile("Version.INI", "C:\\Version.INI");
        }

        public void DownloadUpdateFile()
        {
            DownloadFile("HorizonUpdaterInstaller.msi", InstallerFile);
        }

        public bool CheckIfUpdaterApplicationIsInstalled()
        {
            return GetInstalledProduct(UpdaterName) != null;
        }

        public bool UninstallProgram(string ProgramName)
        {
            try
            {
                ManagementObject Product = GetInstalledProduct(ProgramName);
                // The WMI Uninstall method's return code is checked for 0. Any other code, or no
                // matching product, gives false.
                return Product != null && Convert.ToUInt32(Product.InvokeMethod("Uninstall", null)) == 0;
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), "UPDATER", false);
                return false;
            }
        }

        /// <summary>
        /// Installs the downloaded installer quietly and waits for msiexec to finish.
        /// </summary>
        public void Update()
        {
            // /qn runs msiexec with no user interface. WaitForExit blocks the caller until the
            // install finishes, so a following GetUpdaterPath can find the installed product.
            using (Process Installer = Process.Start("msiexec", "/i \"" + InstallerFile + "\" /qn"))
            {
                Installer.WaitForExit();
            }
        }

        /// <summary>
        /// HErpUpdater.exe in the updater's install folder, or in the application folder when the
        /// installer records none.
        /// </summary>
        public string GetUpdaterPath()
        {
            ManagementObject Product = GetInstalledProduct(UpdaterName);
            // InstallLocation can be missing or empty. In either case the application folder is
            // used instead.
            string Folder = Product == null ? null : Convert.ToString(Product["InstallLocation"]);
            if (string.IsNullOrEmpty(Folder))
                Folder = HorizonMainClass.SftInfo.AppPath;
            return Path.Combine(Folder, "HErpUpdater.exe");
        }

        public void LaunchUpdater(string UpdaterPath)
        {
            Process.Start(UpdaterPath);
        }

        private void DownloadFile(string FileName, string Destination)
        {
            try
            {
                // Deleting first means a failed download leaves no file from an earlier run at the
                // destination.
                if (File.Exists(Destination))
                    File.Delete(Destination);
                using (WebClient wc = new WebClient())
                {
                    // NoCacheNoStore bypasses any cached copy, so the file is fetched from the
                    // server each time.
                    wc.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                    // The URL is a plain concatenation, so UpdateURL must end with a separator for
                    // the file name to form a valid address.
                    wc.DownloadFile(HorizonMainClass.AppConf.UpdateURL + FileName, Destination);
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), "UPDATER", false);
            }
        }

        private ManagementObject GetInstalledProduct(string ProgramName)
        {
            // Backslashes and single quotes are escaped for the WQL string literal. Only the first
            // match is returned, and null is returned when there is none.
            using (ManagementObjectSearcher Searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Product WHERE Name = '" + ProgramName.Replace("\\", "\\\\").Replace("'", "\\'") + "'"))
            {
                foreach (ManagementObject Product in Searcher.Get())
                    return Product;
            }
            return null;
        }
    }
}
