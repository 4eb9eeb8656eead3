using System.Windows.Forms;
using DataStructs;

namespace LanvoLor
{
    /// <summary>
    /// The program's state for the session: the settings read from Config.INI, the open book,
    /// the signed-in user, the book's configuration and the connection string of the open book.
    /// </summary>
    public static class HorizonMainClass
    {
        public static SoftwareInfo SftInfo = new SoftwareInfo();
        public static Company CompanyInfo = new Company();
        public static CurrentUser UserInfo = new CurrentUser();
        public static ApplicationConfig AppConf = new ApplicationConfig();
        public static CompanyConf CompanyConfig = new CompanyConf();
        public static UserSplRights UserSplRights = new UserSplRights();
        public static CloudAccessConfig CloudAccessConf = new CloudAccessConfig();
        public static SMSConfig SMSConf = new SMSConfig();
        public static VersionInfo VerInfo;
        public static string CnString = "";
        /// <summary>
        /// The updater (004): the .updt file it was opened with, its first-run flag, and the folder of
        /// the installed program whose Version.INI it compares with its own.
        /// </summary>
        public static string UpdateFilePath = "";
        public static int FirstRun;
        public static string ApplicationPath = "";
        /// <summary>
        /// When set, every logged error is also announced in a message box.
        /// </summary>
        public static bool RaiseMsgOnError;

        /// <summary>
        /// Sends the caption of an on-screen key as a key press to the focused control.
        /// </summary>
        public static void sendKey(string Key)
        {
            SendKeys.SendWait(Key);
        }
    }
}
