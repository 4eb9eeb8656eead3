/*
 * Edits special rights for one user. ReFreshScreen loads the user list into cmbUser, and choosing
 * a user loads that user's special-rights rows into DgPListDet through GetUserSplRightsForEdit.
 * The save button copies each row's user id, id and ParaVal flag into a new DataTable for
 * SaveUserSplRights, then resets the screen. Because the grid is bound straight to UserRightsData,
 * the values saved are the ones shown.
 */
using MahApps.Metro.Controls;
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmUserSplRights.xaml
    /// </summary>
    public partial class frmUserSplRights : HWindow
    {
        WindowControlFlow WinCntrl = new WindowControlFlow();
        FetchData GetData = new FetchData();
        ExcelHelper Exc = new ExcelHelper();
        SaveData Save = new SaveData();
        HUtil Util = new HUtil();
        private int ItemId = 0;
        private int CatId = 0;
        private int GrpId = 0;
        DataTable ComboData = new DataTable();
        DataTable ComboUserData = new DataTable();
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Zero means no user is chosen; saving is refused while it stays zero.
        /// </summary>
        private int UserId = 0;
        private DataTable UserRightsData = new DataTable();
        String UserAccessLevel = "";

        public frmUserSplRights(String UserAccessLevel)
        {
            InitializeComponent();
            // ReFreshScreen runs here and again on Loaded, so the user list is fetched twice as
            // the window opens.
            ReFreshScreen();
            this.UserAccessLevel = UserAccessLevel;
        }

        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }
        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList GetChilds = new GetChildControlsList();

                foreach (object C in GetChilds.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(C);
                }
                // Clearing the rights table also empties the grid bound to it.
                UserRightsData.Clear();
                ComboUserData = (GetData.GetInv_Name_Id_List("User"));
                cmbUser.ItemsSource = ComboUserData.DefaultView;
                UserId = 0;
                ItemId = 0;
                CatId = 0;
                GrpId = 0;
                ComboData.Clear();
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Copies every row, changed or not, into a new table. The row's "Id" column is renamed
        /// ScreenId in the projection. Field&lt;int&gt; and Field&lt;bool&gt; require non-null
        /// values of those types.
        /// </summary>
        private void cmdStkLedgerRefresh_Click_1(Object sender, RoutedEventArgs e)
        {
            DataTable DtSaveUserRights = new DataTable();
            var _query = from pList in UserRightsData.AsEnumerable()
                         select new
                         {
                             UserId = pList.Field<int>("UserId"),
                             ScreenId = pList.Field<int>("Id"),
                             ParaVal = pList.Field<bool>("ParaVal")
                         };


            // The query runs only here, when ToList enumerates it.
            DtSaveUserRights = Util.ToDataTable(_query.ToList());

            if (Util.ValidateRights(UserAccessLevel, cmdSave.ToString()))
            {
                // Rights are validated first, so a user without rights sees "Insufficient Rights"
                // even when no user is selected.
                if (UserId != 0)
                {
                    Save.SaveUserSplRights(DtSaveUserRights);
                    ReFreshScreen();
                }
                else
                    MessageBox.Show("Please Select PriceList");


            }
            else
                MessageBox.Show("Insufficient Rights");
        }

        private void cmdStkLedgerExport_Click_1(object sender, RoutedEventArgs e)
        {
            // This button only resets the screen.
            ReFreshScreen();
        }
        /// <summary>
        /// UserId is zeroed first, so a cleared selection leaves nothing to save. A real selection
        /// loads that user's special rights and rebinds the grid to the new table.
        /// </summary>
        private void cmbUser_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            UserId = 0;
            if (cmbUser.SelectedValue != null)
            {
                UserRightsData.Clear();
                UserId = Convert.ToInt32(cmbUser.SelectedValue.ToString());
                UserRightsData = GetData.GetUserSplRightsForEdit(UserId);
                DgPListDet.ItemsSource = UserRightsData.DefaultView;
            }
        }

        
    }
}
