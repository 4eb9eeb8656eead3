/*
 * Holds installer settings in public string fields and writes them out as INI-style text files.
 * ApplicationConfig writes Config.INI into the given directory, and also records that directory in
 * C:\HTemp.txt. SQLServerConfig writes SqlConfig.INI by reflecting over its own public fields,
 * then makes sure the backup directory exists. Each WriteConfig call deletes any existing file of
 * the same name first, so every run fully replaces the previous output.
 */
using System;
using System.IO;
using System.Reflection;

namespace CustomWindow
{
    /// <summary>
    /// Application-level settings, written out as one Key=Value line per field by WriteConfig.
    /// </summary>
    public class ApplicationConfig
    {
        /// <summary>
        /// Defaults to a named instance on the local machine, e.g. machine "PC01" gives
        /// "PC01\HORIZON2013". Only the two-argument constructor replaces it.
        /// </summary>
        public string ServerName = Environment.MachineName + @"\HORIZON2013";
        public string BackupPath = "";
        public string POS = "FALSE";
        public string LOGO = "";
        public string AUTOLOADCOMPANY = ""; 

        /// <summary>
        /// Keeps the default local ServerName and sets only the backup path.
        /// </summary>
        public ApplicationConfig( string _BackUpPath)
        {
            BackupPath = _BackUpPath;
        }
        /// <summary>
        /// Used when the server is a remote instance picked by the user rather than the local
        /// default.
        /// </summary>
        public ApplicationConfig(string _ServerName, string _BackUpPath)
        {
            ServerName = _ServerName;
            BackupPath = _BackUpPath;
        }

        /// <summary>
        /// Given "C:\App", writes "C:\App\Config.INI" with a comment line followed by five
        /// Key=Value lines, written without quotes.
        /// </summary>
        public void WriteConfig(string path)
        {
            // Keeps the directory as passed in, before the file name is appended, so it can be
            // written to the temp file below.
            string data = path;
            path += "\\Config.INI";
            // Deletes before creating so the file is rewritten from scratch rather than appended
            // to.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            if (!File.Exists(path))
            {
                using (StreamWriter sw = File.CreateText(path))
                {
                    sw.WriteLine(";setting the data path");
                    sw.WriteLine("ServerName=" + ServerName);
                    sw.WriteLine("BackupPath=" + BackupPath);
                    sw.WriteLine("POS=" + POS);
                    sw.WriteLine("LOGO=" + LOGO);
                    sw.WriteLine("AUTOLOADCOMPANY=" + AUTOLOADCOMPANY);
                    
                    sw.Close();
                }

            }
            // Writes the install directory on its own as the only line of a fixed file at the root
            // of drive C, replacing any earlier copy.
            if (File.Exists(@"C:\HTemp.txt"))
            {
                File.Delete(@"C:\HTemp.txt");
            }
            if (!File.Exists(@"C:\HTemp.txt"))
            {
                using (StreamWriter sw = File.CreateText(@"C:\HTemp.txt"))
                {
                    sw.WriteLine(data);
                    sw.Close();
                }
            }

        }

    }

    /// <summary>
    /// Each public instance field becomes one setting line in SqlConfig.INI. Adding or removing a
    /// public field changes the file without touching WriteConfig.
    /// </summary>
    public class SQLServerConfig
    {
        public string INSTANCEID = "HORIZON2015";
        public string ACTION = "Install";
        public string FEATURES = "SQLENGINE";
        public string HELP = "False";
        public string INDICATEPROGRESS = "True";
        public string QUIET = "False";
        public string QUIETSIMPLE = "True";
        public string X86 = "False";
        public string ROLE = "AllFeatures_WithDefaults";
        public string ENU = "True";
        public string ERRORREPORTING = "False";
        public string IAcceptSQLServerLicenseTerms = "True";
        public string INSTALLSHAREDDIR = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Microsoft SQL Server";
        public string INSTANCEDIR = @"C:\Horizon ERP";
        public string SQMREPORTING = "False";
        public string INSTANCENAME = "HORIZON2013";
        public string AGTSVCACCOUNT = "NT AUTHORITY\\NETWORK SERVICE";
        public string AGTSVCSTARTUPTYPE = "Disabled";
        public string ISSVCSTARTUPTYPE = "Automatic";
        public string ISSVCACCOUNT = "NT AUTHORITY\\NetworkService";
        public string ASSVCSTARTUPTYPE = "Automatic";
        public string ASCOLLATION = "Latin1_General_CI_AS";
        public string ASDATADIR = "Data";
        public string ASLOGDIR = "Log";
        public string ASBACKUPDIR = "Backup";
        public string ASTEMPDIR = "Temp";
        public string ASCONFIGDIR = "Config";
        public string ASPROVIDERMSOLAP = "1";
        public string FARMADMINPORT = "0";
        public string SQLSVCSTARTUPTYPE = "Automatic";
        public string FILESTREAMLEVEL = "0";
        public string ENABLERANU = "True";
        public string SQLCOLLATION = "SQL_Latin1_General_CP1_CI_AS";
        public string SQLSVCACCOUNT = "NT AUTHORITY\\NETWORK SERVICE";
        public string SQLSYSADMINACCOUNTS = "BUILTIN\\ADMINISTRATORS";
        public string SECURITYMODE = "SQL";
        public string ADDCURRENTUSERASSQLADMIN = "True";
        public string SAPWD = "<SA_PASSWORD>";
        public string TCPENABLED = "1";
        public string NPENABLED = "1";
        public string BROWSERSVCSTARTUPTYPE = "Automatic";
        public string RSSVCACCOUNT = "NT AUTHORITY\\NETWORK SERVICE";
        public string RSSVCSTARTUPTYPE = "Automatic";
        public string RSINSTALLMODE = "FilesOnlyMode";

        /// <summary>
        /// Only INSTANCEDIR is taken from the caller; all other settings keep the defaults declared
        /// above.
        /// </summary>
        public SQLServerConfig(string DataDirectory)
        {
            INSTANCEDIR = DataDirectory;
        }
        /// <summary>
        /// Writes "[path]\SqlConfig.INI" with a header and section line, then one line per public
        /// field, and afterwards creates BackUpPath if it is missing.
        /// </summary>
        public void WriteConfig(string path,string BackUpPath)
        {
        
            path += "\\SqlConfig.INI";
         
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            if (!File.Exists(path))
            {
                using (StreamWriter sw = File.CreateText(path))
                {
                    sw.WriteLine(";SQLSERVER2008 Configuration File");
                    sw.WriteLine("[SQLSERVER2008]");

                    // Lines come out in the order reflection returns the fields. Only public
                    // instance fields are included, so private helpers never reach the file.
                    foreach (FieldInfo finfi in (this.GetType()).GetFields(BindingFlags.Instance | BindingFlags.Public))
                    {
                        string fname = finfi.Name.ToString();
                        string fvalue = finfi.GetValue(this).ToString();
                        string strline = string.Empty;
                        // Most values are written quoted, e.g. INSTANCENAME="HORIZON2013".
                        // FEATURES and IAcceptSQLServerLicenseTerms are written bare, e.g.
                        // FEATURES=SQLENGINE.
                        if (fname != "FEATURES" && fname != "IAcceptSQLServerLicenseTerms")
                        {
                             strline = fname + "=" + "\"" + fvalue + "\"";
                        }
                        else
                        {
                             strline = fname + "=" + fvalue ;
                        }
                           
  
                        sw.WriteLine(strline);
                    }
                    sw.Close();
                }
                CreateBackUpDir(BackUpPath);
            }
  
        }
        /// <summary>
        /// Any failure while creating the directory is caught and written to the console, so
        /// WriteConfig still returns normally.
        /// </summary>
        private void CreateBackUpDir(string BackupPath)
        {
            try
            {
                
                if (!Directory.Exists(BackupPath))
                {
                    Directory.CreateDirectory(BackupPath);

                    Console.WriteLine("The directory was created successfully at {0}.", Directory.GetCreationTime(BackupPath));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("The process failed: {0}", e.ToString());
            }
        }

    }
}
