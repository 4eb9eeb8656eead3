using System.Windows;

namespace LanvoLor
{
    /// <summary>
    /// Starts on the company screen, which loads the settings and the books. With an auto-load
    /// book it opens the next window itself and closes while it is being made, so it is shown
    /// only while it is still the main window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            frmCompanyUAE Company = new frmCompanyUAE();
            if (MainWindow == Company)
                Company.Show();
        }
    }
}
