// Stand-in for the SQL Server Express setup: reads the /CONFIGURATIONFILE it is given and records the instance it would make in SqlSetup.log in its working folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SQLEXPR_x86_ENU
{
    /// <summary>
    /// Unlike the real SQL Server Express setup, this installs nothing. It only reads the settings
    /// file, then appends the action, instance and folders it was given to SqlSetup.log and prints
    /// the same line.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            const string option = "/CONFIGURATIONFILE=";
            string configFile = args.Where(a => a.StartsWith(option, StringComparison.OrdinalIgnoreCase)).Select(a => a.Substring(option.Length).Trim('"')).FirstOrDefault();
            if (configFile == null || !File.Exists(configFile))
            {
                Console.Error.WriteLine("Configuration file not found: " + configFile);
                return 1;
            }
            Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in File.ReadAllLines(configFile).Where(l => l.Contains("=") && !l.StartsWith(";")))
            {
                int eq = line.IndexOf('=');
                settings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Trim('"');
            }
            string instance, accepted;
            settings.TryGetValue("IAcceptSQLServerLicenseTerms", out accepted);
            if (!settings.TryGetValue("INSTANCENAME", out instance) || accepted != "True")
            {
                Console.Error.WriteLine("INSTANCENAME and IAcceptSQLServerLicenseTerms=True are required");
                return 1;
            }
            string record = string.Format("{0} {1}\\{2} FEATURES={3} INSTANCEDIR={4} CONFIGURATIONFILE={5}", settings["ACTION"], Environment.MachineName, instance, settings["FEATURES"], settings["INSTANCEDIR"], configFile);
            File.AppendAllText("SqlSetup.log", record + Environment.NewLine);
            Console.WriteLine(record);
            return 0;
        }
    }
}
