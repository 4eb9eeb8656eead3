/*
 * Runs the setup exe as its own process under MONO_IOMAP=all, with shell scripts in place of the
 * installer package and the post-installation program, and checks what each script records. It
 * then calls InstallMSI in process with a package that fails, and collects the message box it
 * shows. The C: folder inside the setup folder serves as the C: drive for the HTemp file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static Enterprise.Tests.SetupChain.SetupDialogs;

namespace Enterprise.Tests.SetupChain
{
    [Collection("SetupChain")]
    public class HorizonSetUPTests
    {
        [Fact]
        public void SetupOpensThePackageThenStartsPostInstallationAndShowsAFailedStep()
        {
            string setup = Scratch(), app = Path.Combine(setup, "app");
            Directory.CreateDirectory(Path.Combine(setup, "C:"));
            Directory.CreateDirectory(app);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HorizonSetUP.exe"), Path.Combine(setup, "HorizonSetUP.exe"));
            // Placeholders: the package records the install folder as the installer dialog does; 006 records how it was started.
            Placeholder(Path.Combine(setup, "HorizonInstaller.msi"), "echo '" + app + "' > C:/HTemp.txt");
            // Records its working directory and arguments in started.log.
            Placeholder(Path.Combine(app, "PostInstallationApplication.exe"), "echo \"$(pwd) $@\" > started.log");

            // Standard output is redirected so the target folder the setup reports can be read.
            // ReadToEnd runs before WaitForExit so a full pipe cannot block the process.
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(setup, "HorizonSetUP.exe")) { WorkingDirectory = setup, UseShellExecute = false, RedirectStandardOutput = true };
            // With this setting, C:/HTemp.txt resolves into the C: subfolder of the setup folder.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process setUp = Process.Start(start))
            {
                Assert.Contains("Target Directory :" + app, setUp.StandardOutput.ReadToEnd());
                setUp.WaitForExit();
            }
            // Post-installation must have been started in the app folder read from HTemp, with the
            // argument InstallSql.
            Assert.Equal(app + " InstallSql", File.ReadAllText(Path.Combine(app, "started.log")).Trim());

            // This package exits with code 3, which must count as a failed install.
            Placeholder(Path.Combine(setup, "HorizonInstaller.msi"), "exit 3");
            MethodInfo installMsi = Assembly.Load("HorizonSetUP").GetType("HorizonSetUP.Program").GetMethod("InstallMSI", BindingFlags.NonPublic | BindingFlags.Static);
            object opened = null;
            // InstallMSI must return false and show exactly one failure message, which Run closes
            // and returns.
            Assert.Equal(new[] { "Horizon Erp Installation Failed Please Refer Log for more information " }, Run<Form>(() => opened = installMsi.Invoke(null, new object[] { setup })));
            Assert.Equal(false, opened);
        }
    }
}
