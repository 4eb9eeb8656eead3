/*
 * Runs the login window. When the window loads, and again when Clear is clicked, it resets the
 * controls and fills cmbUser with the user list. On login it checks the password for the selected
 * user id. If the check passes, it loads special rights and the user's record into UserInfo. It
 * then opens either the main window or the retail sales window, depending on
 * HorizonMainClass.SftInfo.Pos, and closes itself. A wrong password shows a message and shuts the
 * application down.
 */
using MahApps.Metro.Controls;
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static LanvoLor.frmCompanyUAE;

namespace LanvoLor
{
    public partial class frmLogin : MetroWindow
    {
        /// <summary>
        /// Name/id list bound to cmbUser; replaced on every ReFreshScreen call.
        /// </summary>
        DataTable ComboUserData = new DataTable();
        DataTable MastDataViewEdit = new DataTable();
        /// <summary>
        /// Filled by LoadScreenData after a successful password check, then handed to whichever
        /// window opens next.
        /// </summary>
        DataStructs.CurrentUser UserInfo = new DataStructs.CurrentUser();
        WindowControlFlow WinCntrl = new WindowControlFlow();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        public frmLogin()
        {
            InitializeComponent();
        }
        private void cmdSave_Click(object sender, RoutedEventArgs e)
        {
            // With no user selected, the click does nothing.
            if (cmbUser.SelectedValue != null)
            {
                int UserId = 0;
                // SelectedValue is read as the user id; Convert.ToInt32 throws if it is not
                // numeric text.
                UserId = Convert.ToInt32(cmbUser.SelectedValue.ToString());
                if (GetData.GetUserAuthenticity(UserId, txtPassword.Password.Trim()) == true)
                {
                    HorizonMainClass.UserSplRights = LoadUserSplRights(HorizonMainClass.UserSplRights, UserId);
                    LoadScreenData(UserId, "User");
                    // This is an exact string match, so any value other than "FALSE", including
                    // "false" or empty, opens the retail sales window.
                    if (HorizonMainClass.SftInfo.Pos == "FALSE")
                    {
                        MainWindow mn = new MainWindow(UserInfo);
                        // Reassigned before this.Close(), so closing the login form does not end
                        // the application when it shuts down on main-window close.
                        System.Windows.Application.Current.MainWindow = mn;
                        mn.Show();
                    }
                    else
                    {
                        frmSalesRetail frmSalesRetail = new frmSalesRetail(UserInfo);
                        System.Windows.Application.Current.MainWindow = frmSalesRetail;
                        frmSalesRetail.Show();
                    }
                    this.Close();
                }
                else
                {
                    System.Windows.MessageBox.Show("Invalid Password");
                    // A single wrong password ends the application with no retry.
                    this.Close();
                    System.Windows.Application.Current.Shutdown();
                }
            }
        }
        private void LoadScreenData(int Id, string GridContent)
        {
            try
            {
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1, 24, 1);
                // Each row overwrites UserInfo, so the last row wins. With no rows, UserInfo keeps
                // its earlier values.
                foreach (DataRow DR in MastDataViewEdit.Rows)
                {
                    UserInfo.UserId = Convert.ToInt32(DR["Id"].ToString());
                    UserInfo.UserName = DR["UserName"].ToString().Trim();
                    UserInfo.IsAdmin = Convert.ToBoolean(DR["IsAdministrator"].ToString());
                    UserInfo.IsTech = false;
                    UserInfo.MachineName = System.Environment.MachineName;
                }
            }
            catch (Exception Ex)
            {
                // Errors are logged with the class and method name and not rethrown, so UserInfo
                // may be left partly filled.
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList ls = new GetChildControlsList();
                // Walks MainGrid's child controls, with 5 passed as the depth argument, and resets
                // each one to its defaults before the user list is reloaded.
                foreach (object ctrl in ls.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(ctrl);
                }
                ComboUserData = GetData.GetInv_Name_Id_List("User", 0, 0, 0, 0);
                cmbUser.ItemsSource = ComboUserData.DefaultView;
                cmbUser.Focus();
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }
        private void frmAreaDet_Loaded_1(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }
        bool GetStrVal(DataTable Dt, string FldName)
        {
            bool RetVal = false;
            // Returns the ParaVal of the first row whose Parameter equals FldName, cast to bool,
            // or false when no row matches.
            if(Dt.Select("Parameter ='" + FldName.ToString().Trim() + "'").Count() > 0)
            {
                RetVal =(bool) Dt.AsEnumerable().Where(r => ((string)r["Parameter"]).Equals(FldName)).First()["ParaVal"];                
            }
            else
            {
                RetVal = false;
            }
            return RetVal;
        }
        string getFldName(FieldInfo Fld)
        {
            // Returns the field name with surrounding spaces removed.
            return Fld.Name.ToString().Trim();
        }
        private void cmbUser_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbUser.SelectedValue != null)
            {
                txtPassword.Focus();
            }
        }
        private void txtPassword_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter with a non-blank password only moves focus to cmdLogin; it does not
                // trigger the login.
                if (txtPassword.Password.Trim() != "")
                {
                    cmdLogin.Focus();
                }
            }
        }
    }
}
