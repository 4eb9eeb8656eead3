// Stand-in for the HorizonInstaller.msi setup package: copies the programs beside it into the install folder and runs CustomWindow's installer step there.
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace HorizonInstaller
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // The folder named "C:" in the working directory stands for the C: drive.
            string target = Path.GetFullPath(Path.Combine("C:", "Program Files", "Horizon ERP 2013"));
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(Application.StartupPath).Where(f => !f.EndsWith(".msi")))
            {
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            }
            // The custom action: each [RunInstaller(true)] installer of the installed CustomWindow gets "targetdir".
            foreach (Type type in Assembly.LoadFrom(Path.Combine(target, "CustomWindow.exe")).GetTypes())
            {
                RunInstallerAttribute run = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
                if (run == null || !run.RunInstaller || !type.IsSubclassOf(typeof(Installer)))
                    continue;
                Installer installer = (Installer)Activator.CreateInstance(type);
                installer.Context = new InstallContext();
                installer.Context.Parameters["targetdir"] = target;
                installer.Install(new Hashtable());
            }
        }
    }
}
