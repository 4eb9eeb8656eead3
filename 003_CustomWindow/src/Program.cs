using System;
using System.Windows.Forms;

namespace CustomWindow
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // No install context here, so InstallPath stays empty and config files land at the
            // current drive root.
            Application.Run(new Form1());

        }
    }


}
