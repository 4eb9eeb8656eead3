using System;
using System.Collections.ObjectModel;
using System.Data;

namespace LanvoLor
{
    /// <summary>
    /// View model of frmSalesOrderProcessing: turns the pending sales orders into draft sales bills
    /// (one SalesMaster per order), dated EntryDate and given to delivery man DeliveryManId. With
    /// RouteWise set only the orders of route RouteId are taken.
    /// </summary>
    class SalesOrderProcessing
    {
        FetchData GetData = new FetchData();

        public ObservableCollection<SalesMaster> SalesBillList { get; } = new ObservableCollection<SalesMaster>();
        public DateTime EntryDate { get; set; } = DateTime.Now;
        public int DeliveryManId { get; set; } = 1;
        public bool RouteWise { get; set; }
        public int RouteId { get; set; }
        public DataView DeliveryManList { get; } = new FetchData().GetInv_Name_Id_List("Employee", 0, 0, 0, 0).DefaultView;
        public DataView RouteList { get; } = new FetchData().GetInv_Name_Id_List("Route", 0, 0, 0, 0).DefaultView;

        public void LoadOrders()
        {
            SalesBillList.Clear();
            NameIdListObjList Series = new NameIdListObjList(GetData.GetInv_Name_Id_List("SeriesSales", 0, 0, 0, 0));
            NameIdListObjList Ledgers = new NameIdListObjList(GetData.GetInv_Name_Id_List("Customer", 0, 0, 0, 0));
            NameIdListObjList SalesMen = new NameIdListObjList(GetData.GetInv_Name_Id_List("Employee", 0, 0, 0, 0));
            NameIdListObjList PriceLists = new NameIdListObjList(GetData.GetInv_Name_Id_List("PriceList", 0, 0, 0, 0));
            NameIdListObjList Godowns = new NameIdListObjList(GetData.GetInv_Name_Id_List("Godown", 0, 0, 0, 0));
            DataTable Orders = RouteWise ? GetData.PendingSaleseOrder(RouteId) : GetData.PendingSaleseOrder();
            foreach (DataRow dr in Orders.Rows)
            {
                // Each bill gets its own copy of the account heads, as their amounts are per bill.
                SalesBillList.Add(new SalesMaster(Series, Ledgers, SalesMen, SalesMen, PriceLists, Godowns, GetData.ScreenAccountHeads("SALES"), Convert.ToInt32(dr["SalesOrderId"].ToString()), EntryDate, DeliveryManId));
            }
        }
    }
}
