using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace LanvoLor
{
    /// <summary>
    /// The main window after login: its menu lists WindowLoader's screens, each opened through
    /// WindowLoader with this window as parent.
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        WindowLoader Loader = new WindowLoader();

        public MainWindow(CurrentUser UserInfo)
        {
            InitializeComponent();
            // WindowLoader checks each screen's rights for this user.
            HorizonMainClass.UserInfo = UserInfo;
            Title = HorizonMainClass.AppConf.ApplicationName + " - Current Firm :" + HorizonMainClass.CompanyInfo.CompanyName;
            StbUser.Content = "Current User : " + UserInfo.UserName;
            DlgEmailTechSupport.SetParent(MainGrid);
        }

        private void Menu_Click(object sender, RoutedEventArgs e)
        {
            MenuItem Item = e.OriginalSource as MenuItem;
            if (Item != null && Item.Tag != null && Item.Tag.ToString() == "EmailTechSupport")
            {
                DlgEmailTechSupport.ShowHandlerDialog("Email Tech Support");
            }
            else if (Item != null && Item.Tag != null)
            {
                // -1 opens a screen for plain entry; it stays open after a save.
                Loader.OpenWindow(Item.Tag.ToString(), -1, this);
            }
        }
    }
}
