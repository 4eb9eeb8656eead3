using System;
using System.IO;
using System.Linq;
using System.Windows;

namespace HErpUpdater
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // Opened from a .updt file: the file association passes its path as %1. Started by the
            // program (002's Updater) with none, it takes the package installed beside it.
            if (e.Args.Length > 0)
                HorizonMainClass.UpdateFilePath = e.Args[0];
            else
                HorizonMainClass.UpdateFilePath = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.updt").FirstOrDefault() ?? "";
            // The installed program's folder, recorded by its installer (003) in C:\HTemp.txt.
            if (File.Exists(@"C:\HTemp.txt"))
                HorizonMainClass.ApplicationPath = File.ReadAllText(@"C:\HTemp.txt").Trim();
            base.OnStartup(e);
        }
    }
}
