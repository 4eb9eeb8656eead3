/*
 * Drives Form1 through SetupDialogs.Run, which plays each step when the modal form's message loop
 * is idle and collects the text of any message box. Choosing network server must write Config.INI
 * and SqlConfig.INI into the target folder, record the target folder in the HTemp file, and move
 * an existing data folder on the chosen drive aside. The client choices write only the server
 * name, and Cancel writes nothing. Classes in the SetupChain collection share the HTemp file, so
 * they run one at a time.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CustomWindow;
using Xunit;
using static Enterprise.Tests.SetupChain.SetupDialogs;

namespace Enterprise.Tests.SetupChain
{
    [Collection("SetupChain")]
    public class ServerConfigurationTests
    {
        [Fact]
        public void NetworkServerInstallWritesConfigFilesAndMovesOldDataAside()
        {
            // The drive is a scratch folder with a trailing slash, so paths built from it look
            // like they start at a drive root.
            string target = Scratch(), drive = Scratch() + "/", htemp = HTemp();
            // An existing data folder with a file in it, used to show that the folder is renamed
            // rather than overwritten.
            Directory.CreateDirectory(drive + "Horizon ERP");
            File.WriteAllText(drive + "Horizon ERP/old.mdf", "");
            // Install reads the target folder from Context.Parameters, so the context must be
            // filled before the call.
            Installer1 installer = new Installer1 { Context = new InstallContext() };
            installer.Context.Parameters["targetdir"] = target;

            Run<Form1>(() => installer.Install(new Hashtable()), form =>
            {
                Control<RadioButton>(form, "optNetworkServer").PerformClick();
                ComboBox drives = Control<ComboBox>(form, "cmbDriveList");
                // Items.Add returns the new index, which makes the scratch folder the selected
                // drive.
                drives.SelectedIndex = drives.Items.Add(drive);
                Control<Button>(form, "cmdNext").PerformClick();
            });

            // The server name is this machine's name plus the named instance. The backup path sits
            // under the data folder on the chosen drive, and the last three settings are FALSE or
            // empty.
            Assert.Equal(new[] { ";setting the data path", "ServerName=" + Environment.MachineName + @"\HORIZON2013", "BackupPath=" + drive + @"Horizon ERP\BACK UP\", "POS=FALSE", "LOGO=", "AUTOLOADCOMPANY=" },
                File.ReadAllLines(Path.Combine(target, "Config.INI")));
            string[] sql = File.ReadAllLines(Path.Combine(target, "SqlConfig.INI"));
            Assert.Contains("INSTANCENAME=\"HORIZON2013\"", sql);
            Assert.Contains("INSTANCEDIR=\"" + drive + "Horizon ERP\"", sql);
            Assert.Contains("FEATURES=SQLENGINE", sql);
            Assert.Equal(target, File.ReadAllText(htemp).Trim());
            // The old folder gets a dash and a suffix and still holds old.mdf. The new data folder
            // holds only the empty backup folder.
            Assert.True(File.Exists(Directory.GetDirectories(drive, "Horizon ERP-*").Single() + "/old.mdf"));
            Assert.Equal(new[] { drive + "Horizon ERP/BACK UP" }, Directory.GetFileSystemEntries(drive + "Horizon ERP"));
        }

        [Fact]
        public void ClientRolesWriteOnlyTheServerAndCancelWritesNothing()
        {
            string target = Scratch(), config = Path.Combine(target, "Config.INI");
            HTemp();
            // Form1 is opened directly, without Installer1, with the target folder passed to its
            // constructor.
            Form1 dialog = new Form1(target);
            var messages = Run<Form1>(() => dialog.ShowDialog(),
                form =>
                {
                    Control<RadioButton>(form, "optWebClient").PerformClick();
                    Control<Button>(form, "cmdNext").PerformClick();
                },
                form =>
                {
                    // After the web client step nothing has been written yet, and the same dialog
                    // is still open for the next step.
                    Assert.False(File.Exists(config));
                    // Checked, not clicked: the click also looks up SQL servers on the network, which Mono doesn't implement.
                    Control<RadioButton>(form, "optNetworkClient").Checked = true;
                    Control<Button>(form, "cmdNext").PerformClick();
                },
                form =>
                {
                    Control<ComboBox>(form, "cmbNetworkServer").Text = @"SRV01\HORIZON2013";
                    Control<Button>(form, "cmdNext").PerformClick();
                });
            // Exactly one message box, asking for a server name, appears during the run. Run
            // closes it and returns its text.
            Assert.Equal(new[] { "Select Server Name" }, messages);
            Assert.Equal(DialogResult.OK, dialog.DialogResult);
            // Client roles write the server name with an empty BackupPath and no SqlConfig.INI.
            Assert.Contains(@"ServerName=SRV01\HORIZON2013", File.ReadAllLines(config));
            Assert.Contains("BackupPath=", File.ReadAllLines(config));
            Assert.False(File.Exists(Path.Combine(target, "SqlConfig.INI")));

            string cancelled = Scratch();
            Form1 second = new Form1(cancelled);
            // Cancel must set DialogResult.Cancel and leave the folder empty.
            Run<Form1>(() => second.ShowDialog(), form => Control<Button>(form, "cmdCancel").PerformClick());
            Assert.Equal(DialogResult.Cancel, second.DialogResult);
            Assert.Empty(Directory.GetFileSystemEntries(cancelled));
        }
    }
}
