/*
 * Shows the sales and delivery incentive definitions in an editable grid and saves them.
 * ReFreshScreen applies control defaults, reloads the table into the Incentive field and binds the
 * grid to it. The save handler reads Incentive back and reduces it to three columns. After a
 * rights check it stores the result and reloads.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using System.Reflection;
namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmSalesDeliveryIncentive.xaml
    /// </summary>
    public partial class frmSalesDeliveryIncentive : HWindow
    {
        
        WindowControlFlow WinCntrl = new WindowControlFlow();
        FetchData GetData = new FetchData();
        ExcelHelper Exc = new ExcelHelper();
        SaveData Save = new SaveData();
        int ItemId, CatId, GrpId, PlistId;
        HUtil Util = new HUtil();

        /// <summary>
        /// The grid is bound to this table's DefaultView, so grid edits land in its rows and the
        /// save handler reads them from here.
        /// </summary>
        DataTable Incentive = new DataTable();

        string UserAccessLevel = "";

        public frmSalesDeliveryIncentive(string UserAccessLevel)
        {
            InitializeComponent();
          
            ReFreshScreen();
            // Only the save handler reads this, so setting it after the first refresh does not
            // affect loading.
            this.UserAccessLevel = UserAccessLevel;
		}



        void HorizonErpWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        #region Function _________________________________
        public void ReFreshScreen()
        {
            try
            {

                //Fill defaults values in various controls.
				GetChildControlsList Obj = new GetChildControlsList();
				foreach (Object i in Obj.GetChildren(MainGrid, 5))
				{
					WinCntrl.ApplyDefaults(i);
				}

                // Replacing the table and rebinding drops any unsaved grid edits.
                Incentive = GetData.GetSalesDeliveryIncentiveDefnition();
                DgDisplayData.ItemsSource = Incentive.DefaultView; 
            }
            catch (Exception e)
            {
                // On failure the error is logged and the previously bound data stays on screen.
                Util.ErrLogger(e.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        #endregion

        private void cmdStkLedgerRefresh_Click_1(object sender, RoutedEventArgs e)
        {
            
            DataTable Ib = new DataTable();

            // Field<int> and Field<decimal> throw if a cell is DBNull, and this handler has no
            // catch.
            var tempElectronics = Incentive.AsEnumerable()
            .Select(a => new { ItemCatId = a.Field<int>("ItemCatId"), SManIncPer = a.Field<decimal>("SManIncPer"), DManIncPer = a.Field<decimal>("DManIncPer") }
            );

            Ib = Util.ToDataTable(tempElectronics.ToList());


            // Rights are checked against the save button's ToString text.
            if (Util.ValidateRights(UserAccessLevel, cmdSave.ToString()))
            {
                Save.SaveSalesDeliveryIncentive(Ib);
                // Reloading makes the grid show the stored values.
                ReFreshScreen();
            }
            else
            {
                MessageBox.Show("Insufficient Rights");
            }
        }

        private void cmdStkLedgerExport_Click_1(object sender, RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        private void cmdClear_Click(object sender, RoutedEventArgs e)
        {
            
        }

    }
}
