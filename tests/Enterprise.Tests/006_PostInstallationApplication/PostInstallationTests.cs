/*
 * Runs the post-installation program's InstallSQL and then StartApplication in process, by
 * reflection, on one scratch folder. The folder holds the SQL setup exe from the test output, a
 * SqlConfig.INI written by SQLServerConfig, and a shell script named as the ERP exe. The test then
 * checks SqlSetup.log for how the setup was run and erp.log for where the ERP was started.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CustomWindow;
using Xunit;
using static Enterprise.Tests.SetupChain.SetupDialogs;

namespace Enterprise.Tests.SetupChain
{
    [Collection("SetupChain")]
    public class PostInstallationTests
    {
        [Fact]
        public void InstallSqlRunsTheSqlSetupWithItsConfigurationThenStartsTheErp()
        {
            string folder = Scratch(), erpLog = Path.Combine(folder, "erp.log");
            // SQLEXPR_x86_ENU.exe is copied from the test output directory into the folder that
            // InstallSQL is given.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SQLEXPR_x86_ENU.exe"), Path.Combine(folder, "SQLEXPR_x86_ENU.exe"));
            new SQLServerConfig(folder + "/Horizon ERP").WriteConfig(folder, folder + "/Horizon ERP/BACK UP/");
            // The script writes its working directory, so erp.log shows where StartApplication
            // started the program.
            Placeholder(Path.Combine(folder, "HorizonERP 2013.exe"), "pwd > erp.log");
            Type program = typeof(PostInstallationApplication.VistaSecurity).Assembly.GetType("PostInstallationApplication.Program");
            // Both methods are private static and take the folder as their only argument.
            Func<string, object> call = name => program.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { folder });

            object installed = null;
            // Run is given no steps, so it only collects message boxes, and none may appear.
            Assert.Empty(Run<Form>(() => { installed = call("InstallSQL"); call("StartApplication"); }));

            Assert.Equal(true, installed);
            string record = File.ReadAllText(Path.Combine(folder, "SqlSetup.log"));
            // The log must show the instance, feature and data folder from the config, and that
            // the setup was pointed at SqlConfig.INI in the folder.
            Assert.Contains(@"Install " + Environment.MachineName + @"\HORIZON2013 FEATURES=SQLENGINE INSTANCEDIR=" + folder + "/Horizon ERP", record);
            Assert.Contains("CONFIGURATIONFILE=" + folder + @"\SqlConfig.INI", record);
            // The ERP script may finish after StartApplication returns, so the test polls for up
            // to ten seconds.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(erpLog) && new FileInfo(erpLog).Length > 0, 10000));
            Assert.Equal(folder, File.ReadAllText(erpLog).Trim());
        }
    }
}
