/*
 * Shows the company configuration parameters in a grid and writes the edited flags back.
 * ReFreshScreen applies default settings to the controls under MainGrid, reloads the configuration
 * table and binds the grid to it. It runs at construction, on load and after each save. The save
 * handler sends each row's Id and ParVal flag, checks the caller's access level, saves, then
 * reloads both the grid and the shared HorizonMainClass.CompanyConfig.
 */
using MahApps.Metro;
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using static LanvoLor.frmCompanyUAE;


namespace LanvoLor
{
    public partial class frmCompanyConfig
    {
        WindowControlFlow WinCntrl = new WindowControlFlow();
        FetchData GetData = new FetchData();
        ExcelHelper Exc = new ExcelHelper();
        SaveData Save = new SaveData();
        HUtil Util = new HUtil();     
        System.Data.DataTable ComboData = new System.Data.DataTable();
        System.Data.DataTable ComboUserData = new System.Data.DataTable();
        System.Data.DataTable DispGridData = new System.Data.DataTable();

        int ItemId = 0; int CatId = 0; int GrpId = 0; int UserId = 0;
        System.Data.DataTable CompanyConfig = new System.Data.DataTable();

        /// <summary>
        /// Access level supplied by the caller; it is checked before any save is allowed.
        /// </summary>
        string UserAccessLevel = "";
        public frmCompanyConfig(string UserAccessLevel)
        {
            InitializeComponent();
            ReFreshScreen();
            this.UserAccessLevel = UserAccessLevel;           
        }
        private void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {                       
            ReFreshScreen();
        }

        public void ReFreshScreen()
        {
            try
            {
                GetChildControlsList g = new GetChildControlsList();
                // Applies default control settings to each child found under MainGrid.
                foreach (object c in g.GetChildren(MainGrid, 5))
                    WinCntrl.ApplyDefaults(c);
                 
                // The grid is bound to this table's view, so clearing it empties the grid before
                // the fresh table replaces it.
                CompanyConfig.Clear();
                CompanyConfig = GetData.GetCompConfig();
                DgPListDet.ItemsSource = CompanyConfig.DefaultView;                                           
            }
            catch (Exception ex)
            {
                // Errors are logged with the class and method name rather than rethrown, so a
                // failed load leaves the grid bound to the cleared table.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        private void cmdStkLedgerRefresh_Click_1(object sender, RoutedEventArgs e)
        {
            System.Data.DataTable D1 = new System.Data.DataTable();      
            // Only Id and the boolean ParVal are sent; Field<T> throws if any row holds a null or
            // a differently typed value in either column.
            var data = from b in CompanyConfig.AsEnumerable()
                       select new
                       {
                           Id = b.Field<int>("Id"),
                           IsApp = b.Field<Boolean>("ParVal")
                       };
         
            D1 = Util.ToDataTable(data.ToList());
            
            // The save, the grid reload and the global refresh happen only when the access level
            // grants the save button's right.
            if (Util.ValidateRights(UserAccessLevel, cmdSave.ToString()))
            {
                Save.SaveCompanyConfig(D1);
                ReFreshScreen();
                // Keeps the app-wide copy of the configuration in step with the values just saved.
                HorizonMainClass.CompanyConfig = LoadComapnyConf(HorizonMainClass.CompanyConfig);
            }
            else
                MessageBox.Show("Insufficient Rights");                  
        }       
        private void cmdStkLedgerExport_Click_1(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }
        private bool GetStrVal(DataTable Dt, string FldName)

        {
            bool ret = false;
            // Single quotes are doubled so the name fits inside the Select filter literal, e.g.
            // A'B becomes A''B; the first matching row's ParVal is returned, or false if no row
            // matches.
            if (Dt.Select("Parameter ='" + FldName.ToString().Trim().Replace("'", "''") + "'").Count() > 0)
                ret = (bool)(from r in Dt.AsEnumerable()
                             where ((string)r["Parameter"]).Equals(FldName)
                             select r).First()["ParVal"];
            else
                ret = false;

            return ret;
        }
        private string getFldName(System.Reflection.FieldInfo Fld)
        {
            return Fld.Name.ToString().Trim();
        }
    }
}
