/*
 * Moves data between the accounting books and the SQLite file named by the constructor. Upload
 * methods clear device tables and refill them from DataTables: routes, price lists and customers
 * first, then categories, items and prices, and outstanding bills. Later loads resolve their keys
 * by looking up rows that earlier loads inserted. Download methods read orders and receipts from
 * the device, join them to CustomerTable and ItemTable to get back the books' ids kept in
 * SourceId, and save them through SalesOrderObj and ReceiptObject. They then clear the device
 * tables. Each database call opens and closes its own connection, so the only state shared between
 * calls is DbName and the HUtil instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using TouchBridge;

namespace LanvoLor
{
    /// <summary>
    /// UploadCustomersData must run before UploadCustomerOutstandingData and UploadItemData.
    /// Outstanding rows look up customers, and prices look up PriceListMaster, which only
    /// UploadCustomersData fills. Otherwise their lookups fall back to defaults: 1 for a customer,
    /// and 0 for a price list, which skips the price row.
    /// </summary>
    class SaveDataSqlLite
    {
        /// <summary>
        /// The Data Source of every connection string built in this class; it stays empty until the
        /// constructor sets it.
        /// </summary>
        string DbName = string.Empty;        
        /// <summary>
        /// Shared helper used for ToDataTable and for the Removecomma and Listname calls. These are
        /// applied to names both when rows are stored and when they are looked up.
        /// </summary>
        HUtil Util = new HUtil();

        /// <summary>
        /// Only records the path; no connection is opened until a method runs, so a bad path first
        /// shows up at the first call.
        /// </summary>
        public SaveDataSqlLite(string Db)
        {
            DbName = Db;
        }

        /// <summary>
        /// Runs a single statement with no parameters on its own connection and discards any
        /// result; only TruncateTable calls it here.
        /// </summary>
        void ExecuteQuery(string txtQuery)
        {
            SQLiteConnection sqlite_conn;
            sqlite_conn = new SQLiteConnection("Data Source=" + DbName + ";Version=3;New=False;Compress=True;");
            sqlite_conn.Open();
            SQLiteCommand sqlite_cmd = sqlite_conn.CreateCommand();
            sqlite_cmd.CommandText = txtQuery;
            sqlite_cmd.ExecuteNonQuery();
            sqlite_conn.Close();
        }

        /// <summary>
        /// Returns every row of TableName whose FieldName equals the value. The value is bound as a
        /// parameter, while the table and column names are spliced into the text; every caller
        /// passes them as literals. A null value is bound as an empty string, so it matches rows
        /// whose field is empty rather than matching nothing.
        /// </summary>
        DataTable RetireveValue(string TableName, string FieldName,string ConditionValue)
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            SQLiteConnection sqlite_conn;
            sqlite_conn = new SQLiteConnection("Data Source=" + DbName + ";Version=3;New=False;Compress=True;");
            sqlite_conn.Open();
            SQLiteCommand sqlite_cmd = sqlite_conn.CreateCommand();
            SQLiteDataAdapter sqlite_datadapter = new SQLiteDataAdapter("SELECT * FROM " + TableName + " WHERE " + FieldName + "=@ConditionValue", sqlite_conn);
            sqlite_datadapter.SelectCommand.Parameters.AddWithValue("@ConditionValue", ConditionValue ?? string.Empty);
            ds.Reset();
            sqlite_datadapter.Fill(ds);
            // The adapter puts the result of the single SELECT in the first table of the set.
            dt = ds.Tables[0];
            sqlite_conn.Close();
            return dt;
        }

        /// <summary>
        /// Reads each order header on the device, attaches its item lines, saves it to the books
        /// and deletes it from the device only when the save produced an id. Every field goes
        /// through ToString and Convert, so a null column becomes an empty string and its
        /// conversion throws. That stops the loop, and the orders not yet handled stay on the
        /// device.
        /// </summary>
        void DownloadAndSaveOrders(int SalesManId)
        {
            string OrderSeries;
            int OrderNo;
            DateTime OrderDate;
            int CustomerId;
            int eSalesManId;
            bool IsCash = false;

            DataTable dtOrders = new DataTable();
            // The join replaces the device's customer key with the books' ledger id in SourceId.
            // An order whose customer row is missing is not returned, so it is never saved or
            // deleted.
            dtOrders = RetireveOrderMasterDet();
            if (dtOrders.Rows.Count > 0)
            {
                foreach (DataRow row in dtOrders.Rows)
                {
                    OrderSeries = row["OrderSeries"].ToString().Trim();
                    OrderNo = Convert.ToInt32(row["OrderNo"].ToString().Trim());
                    OrderDate = Convert.ToDateTime(row["OrderDate"].ToString().Trim());
                    CustomerId = Convert.ToInt32(row["SourceId"].ToString().Trim());
                    // Every order is credited to the salesman passed in, not to any value stored
                    // on the device.
                    eSalesManId = SalesManId;
                    IsCash = Convert.ToBoolean(row["IsCash"].ToString().Trim());

                    SalesOrderObj obj = new SalesOrderObj(OrderSeries, OrderNo, OrderDate, CustomerId, eSalesManId, IsCash);
                    // Id is the device's own key, used both to fetch this order's lines and later
                    // to delete the order.
                    obj.AddOrderItem(DownLoadOrderItemList(Convert.ToInt32(row["Id"].ToString().Trim())));
                    obj.SaveOrder();
                    // SaveOrder logs a failed save and leaves SalesOrderId at 0; that order stays
                    // on the device.
                    if (obj.SalesOrderId != 0)
                    {
                        DeleteOrder(Convert.ToInt32(row["Id"].ToString().Trim()));
                    }
                }
            }
        }

        /// <summary>
        /// Builds and saves one receipt per device row, with its bill adjustments attached. Nothing
        /// is deleted per row; DownLoadReciepts clears the receipt tables after this returns.
        /// </summary>
        void DownloadAndSaveReceipts(int SalesManId)
        {
            // One ReceiptObject serves every row; each field below is set again before that row's
            // SaveRcpt.
            ReceiptObject RecptObj = new ReceiptObject();
            DataTable dtReceipts = new DataTable();
            dtReceipts = RetireveReceiptMasterDet();
            if (dtReceipts.Rows.Count > 0)
            {
                foreach (DataRow row in dtReceipts.Rows)
                {
                    RecptObj.Series = row["RCPTSeries"].ToString().Trim();
                    RecptObj.Vno = Convert.ToInt32(row["RCPTNo"].ToString().Trim());
                    // The financial year comes from the shared company info, not from the device
                    // row, and must hold an integer.
                    RecptObj.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                    RecptObj.RecptDate = Convert.ToDateTime(row["RCPTDate"].ToString().Trim());
                    RecptObj.LedgerId = Convert.ToInt32(row["SourceId"].ToString().Trim());
                    RecptObj.RecAmt = Convert.ToDouble(row["Amount"].ToString().Trim());
                    // IsCash is the inverse of IsCheque; for example, IsCheque "False" gives
                    // IsCash true.
                    RecptObj.IsCash = (Convert.ToBoolean(row["IsCheque"].ToString().Trim())) ? false : true;
                    RecptObj.Narration = string.Empty;
                    // Cash receipts take the receipt date as their cheque date, so ChequeDate is
                    // parsed only for cheque rows and may be empty on cash rows.
                    RecptObj.ChqDate = (RecptObj.IsCash) ? RecptObj.RecptDate : Convert.ToDateTime(row["ChequeDate"].ToString().Trim());
                    RecptObj.ChqNo = row["ChequeNo"].ToString().Trim();
                    RecptObj.EmplId = SalesManId;
                    RecptObj.Bank = 2;
                    // IsOnAcc is the inverse of IsMannual, in the same way that IsCash inverts
                    // IsCheque.
                    RecptObj.IsOnAcc = (Convert.ToBoolean(row["IsMannual"].ToString().Trim())) ? false : true;
                    RecptObj.SaveMode = "SAVE";
                    RecptObj.AddRefDetList(DownLoadRcptRefItemList(Convert.ToInt32(row["Id"].ToString().Trim())));
                    RecptObj.SaveRcpt();   
                }
            }
        }

        /// <summary>
        /// A new OrderItemDet is made for each row, so no value from one line leaks into the next.
        /// </summary>
        List<DataStructs.OrderItemDet> DownLoadOrderItemList(int OrderId)
        {
            List<DataStructs.OrderItemDet> OrderItmLst = new List<DataStructs.OrderItemDet>();
            DataTable dt = new DataTable();
            DataStructs.OrderItemDet OrderItm;
            // Each line comes back with ItemTable.SourceId, the books' item id stored at item
            // upload, which becomes ItemId below.
            dt = RetireveOrderItemDet(OrderId);
            foreach (DataRow row in dt.Rows)
            {
                OrderItm = new DataStructs.OrderItemDet();
                OrderItm.ItemId = Convert.ToInt32(row["SourceId"].ToString().Trim());
                OrderItm.Qty = Convert.ToDouble(row["Orderquantity"].ToString().Trim());
                // These column names must match the spellings selected in RetireveOrderItemDet,
                // such as Repalcementquantity and schemeAmout.
                OrderItm.RplQty = Convert.ToDouble(row["Repalcementquantity"].ToString().Trim());
                OrderItm.FreeQty = Convert.ToDouble(row["FreeQuantity"].ToString().Trim());
                OrderItm.SchAmount = Convert.ToDouble(row["schemeAmout"].ToString().Trim());
                OrderItm.SchPercent = Convert.ToDouble(row["schemePercent"].ToString().Trim());
                OrderItm.DiscPercent = Convert.ToDouble(row["discountPercent"].ToString().Trim());
                OrderItm.DiscAmount = Convert.ToDouble(row["discountAmount"].ToString().Trim());
                OrderItmLst.Add(OrderItm);
            }
            return OrderItmLst;
        }

        /// <summary>
        /// Turns each RecieptChildTable row of one receipt into a new ReceiptRefDetail; FinYear
        /// again comes from the company info instead of the row.
        /// </summary>
        List<ReceiptRefDetail> DownLoadRcptRefItemList(int RcptId)
        {
            List<ReceiptRefDetail> RcptRefItmLst = new List<ReceiptRefDetail>();
            DataTable dt = new DataTable();
            ReceiptRefDetail RcptRefItm;
            dt = RetireveRcptRefItemDet(RcptId);
            foreach (DataRow row in dt.Rows)
            {
                RcptRefItm = new ReceiptRefDetail();
                RcptRefItm.Series = row["Series"].ToString().Trim();
                RcptRefItm.Vno = Convert.ToInt32(row["Vno"].ToString().Trim());
                RcptRefItm.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                RcptRefItm.Trn = Convert.ToInt32(row["Trn"].ToString().Trim());
                RcptRefItm.ReferenceId = Convert.ToInt32(row["ReferenceId"].ToString().Trim());
                RcptRefItm.TranDate = Convert.ToDateTime(row["TranDate"].ToString().Trim());
                RcptRefItm.PendingAmt = Convert.ToDouble(row["PendingAmound"].ToString().Trim());
                RcptRefItm.AdjAmt = Convert.ToDouble(row["AdjustedAmount"].ToString().Trim());
                RcptRefItm.BalAmt = Convert.ToDouble(row["BalanceAmount"].ToString().Trim());
                RcptRefItmLst.Add(RcptRefItm);
            }
            return RcptRefItmLst;
        }

        /// <summary>
        /// There is no WHERE clause, so every order header on the device is returned, whoever
        /// entered it.
        /// </summary>
        DataTable RetireveOrderMasterDet()
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            SQLiteConnection sqlite_conn;
            sqlite_conn = new SQLiteConnection("Data Source=" + DbName + ";Version=3;New=False;Compress=True;");
            sqlite_conn.Open();
            SQLiteCommand sqlite_cmd = sqlite_conn.CreateCommand();
            SQLiteDataAdapter sqlite_datadapter = new SQLiteDataAdapter("SELECT OrderMasterTable.Id,OrderMasterTable.OrderSeries,OrderMasterTable.OrderNo," +
                "OrderMasterTable.OrderDate,customerTable.SourceId,OrderMasterTable.IsCash " +
                "FROM OrderMasterTable INNER JOIN CUstomerTable ON OrderMasterTable.CustomerId = CustomerTable._id", sqlite_conn);
            ds.Reset();
            sqlite_datadapter.Fill(ds);
            dt = ds.Tables[0];

            sqlite_conn.Close();
            return dt;
        }

        /// <summary>
        /// Same shape as the order query. CutomerId is the receipt table's column name as written
        /// in the join, and receipts without a matching customer are left out.
        /// </summary>
        DataTable RetireveReceiptMasterDet()
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            SQLiteConnection sqlite_conn;
            sqlite_conn = new SQLiteConnection("Data Source=" + DbName + ";Version=3;New=False;Compress=True;");
            sqlite_conn.Open();
            SQLiteCommand sqlite_cmd = sqlite_conn.CreateCommand();
            SQLiteDataAdapter sqlite_datadapter = new SQLiteDataAdapter("SELECT RecieptMasterTable.Id,RecieptMasterTable.RCPTSeries,RecieptMasterTable.RCPTNo," +
                "RecieptMasterTable.RCPTDate,CustomerTable.SourceId,RecieptMasterTable.Amount, " +
                "RecieptMasterTable.IsCheque,RecieptMasterTable.ChequeNo,RecieptMasterTable.IsMannual,RecieptMasterTable.ChequeDate " +
                "FROM RecieptMasterTable " +
                " INNER JOIN CustomerTable ON RecieptMasterTable.CutomerId = CustomerTable._id ", sqlite_conn);
            ds.Reset();
            sqlite_datadapter.Fill(ds);
            dt = ds.Tables[0];
            sqlite_conn.Close();
            return dt;
        }

        /// <summary>
        /// Joins each order line to ItemTable so the line carries the item's books id; lines whose
        /// itemId has no item row are dropped. OrderId is an int, so only its digits enter the
        /// query text.
        /// </summary>
        DataTable RetireveOrderItemDet(int OrderId)
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            SQLiteConnection sqlite_conn;
            sqlite_conn = new SQLiteConnection("Data Source=" + DbName + ";Version=3;New=False;Compress=True;");
            sqlite_conn.Open();
            SQLiteCommand sqlite_cmd = sqlite_conn.CreateCommand();
            SQLiteDataAdapter sqlite_datadapter = new SQLiteDataAdapter("SELECT ItemTable.SourceId,orderChildTable.Orderquantity,orderChildTable.FreeQuantity,orderChildTable.Repalcementquantity, " +
                "orderChildTable.discountPercent,orderChildTable.discountAmount,orderChildTable.schemePercent,orderChildTable.schemeAmout " +
                "FROM ORDERChildTable INNER JOIN ItemTable ON OrderChildTable.itemId = itemTable._id "+
                "WHERE OrderChildTable.orderId =" + OrderId.ToString(), sqlite_conn);
            ds.Reset();
            sqlite_datadapter.Fill(ds);
            dt = ds.Tables[0];
            sqlite_conn.Close();
            return dt;
        }

        /// <summary>
        /// Reads one receipt's bill adjustments straight from RecieptChildTable without any join,
        /// so the values reach the books as stored on the device.
        /// </summary>
        DataTable RetireveRcptRefItemDet(int Rcpt)
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            SQLiteConnection sqlite_conn;
            sqlite_conn = new SQLiteConnection("Data Source=" + DbName + ";Version=3;New=False;Compress=True;");
            sqlite_conn.Open();
            SQLiteCommand sqlite_cmd = sqlite_conn.CreateCommand();
            SQLiteDataAdapter sqlite_datadapter = new SQLiteDataAdapter("SELECT Series,Vno,TranDate,Trn,ReferenceId,PendingAmound,AdjustedAmount,BalanceAmount FROM RecieptChildTable " +
                "WHERE RecieptId =" + Rcpt.ToString(), sqlite_conn);
            ds.Reset();
            sqlite_datadapter.Fill(ds);
            dt = ds.Tables[0];
            sqlite_conn.Close();
            return dt;
        }

        /// <summary>
        /// Empties the table and removes its SQLITE_SEQUENCE entry, so an AUTOINCREMENT key
        /// restarts at 1 on the next insert; for a table without AUTOINCREMENT the second statement
        /// deletes nothing. Because ids restart, the lookups in this class match against fresh ids
        /// after each upload.
        /// </summary>
        void TruncateTable(string TableName)
        {
            ExecuteQuery("DELETE FROM " + TableName);
            ExecuteQuery("DELETE FROM SQLITE_SEQUENCE WHERE name='" + TableName + "'");            
        }

        /// <summary>
        /// Gives one display row per device order. VoucherNo is the series with trailing spaces
        /// removed, followed by the number, so series "SO " and number 15 give "SO15". Orders whose
        /// customer is missing are not shown.
        /// </summary>
        public DataTable GetOrderPreview()
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            SQLiteConnection sqlite_conn;
            SQLiteCommand sqlite_cmd;
            sqlite_conn = new SQLiteConnection("Data Source=" + DbName + ";Version=3;New=False;Compress=True;");
            sqlite_conn.Open();
            sqlite_cmd = sqlite_conn.CreateCommand();SQLiteDataAdapter sqlite_datadapter = new SQLiteDataAdapter("SELECT RTRIM(OrderMasterTable.OrderSeries) || OrderMasterTable.orderNo As VoucherNo,OrderMasterTable.OrderDate " +
                ",customerTable.Name,CustomerTable.Address,OrderMasterTable.Total " +
                "FROM orderMasterTable INNER JOIN CustomerTable ON OrderMasterTable.CustomerId= customerTable._id", sqlite_conn);
            ds.Reset();
            sqlite_datadapter.Fill(ds);
            dt = ds.Tables[0];
            sqlite_conn.Close();
            return dt;
        }

        /// <summary>
        /// Builds the same preview for receipts: series with trailing spaces removed, joined to the
        /// receipt number, plus date, customer and amount.
        /// </summary>
        public DataTable GetReceiptPreview()
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            SQLiteConnection sqlite_conn;
            SQLiteCommand sqlite_cmd;
            sqlite_conn = new SQLiteConnection("Data Source=" + DbName + ";Version=3;New=False;Compress=True;");
            sqlite_conn.Open();
            sqlite_cmd = sqlite_conn.CreateCommand();SQLiteDataAdapter sqlite_datadapter = new SQLiteDataAdapter("SELECT RTRIM(recieptMasterTable.RCPTSeries) || recieptMasterTable.RCPTNo As VoucherNo " +
                ",recieptMasterTable.RCPTDate,CustomerTable.Name,CustomerTable.Address,recieptMasterTable.Amount FROM recieptMasterTable INNER JOIN "+
                "CustomerTable ON recieptMasterTable.CutomerId =CustomerTable._id", sqlite_conn);
            ds.Reset();
            sqlite_datadapter.Fill(ds);
            dt = ds.Tables[0];
            sqlite_conn.Close();
            return dt;
        }
        
        /// <summary>
        /// Copies DeviceInfoTable into a DeviceInfo. With several rows the last one read wins, and
        /// with none the newly made object is returned as constructed. DeviceId is set to 0 rather
        /// than read, and DeviceUID and DeviceRegKey come from the DeviceID and DeviceKey columns.
        /// </summary>
        public DataStructs.DeviceInfo GetDeviceInfo()
        {
            DataStructs.DeviceInfo DevInfo = new DataStructs.DeviceInfo();
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            SQLiteConnection sqlite_conn;
            sqlite_conn = new SQLiteConnection("Data Source=" + DbName + ";Version=3;New=False;Compress=True;");
            sqlite_conn.Open();
            SQLiteCommand sqlite_cmd = sqlite_conn.CreateCommand();
            SQLiteDataAdapter sqlite_datadapter = new SQLiteDataAdapter("SELECT * FROM DeviceInfoTable", sqlite_conn);
            ds.Reset();
            sqlite_datadapter.Fill(ds);
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                DevInfo.DeviceId = 0;
                DevInfo.DeviceName = dr["DeviceName"].ToString().Trim();
                DevInfo.DeviceUID = dr["DeviceID"].ToString().Trim();
                DevInfo.DeviceRegKey = dr["DeviceKey"].ToString().Trim();
                DevInfo.OrderSeries = dr["OrderSeries"].ToString().Trim();
                DevInfo.ReturnSeries = dr["SalesReturnSeries"].ToString().Trim();
                DevInfo.ReceiptSeries = dr["ReceiptSeries"].ToString().Trim();
            }
            sqlite_conn.Close();
            return DevInfo;
        }
            
        /// <summary>
        /// Clearing first means outstanding data is replaced, not merged. LoadOutStandingData
        /// inserts into Outstanding, which is the same table because SQLite table names ignore
        /// case.
        /// </summary>
        public void UploadCustomerOutstandingData(DataTable CustomerDet)
        {
            TruncateTable("OutStanding");
            LoadOutStandingData(CustomerDet);
        }
     
        /// <summary>
        /// Loads routes and price lists before customers, because each customer row looks up its
        /// RouteId and PriceListId among the rows just inserted. The same DataTable feeds all three
        /// loads; routes and price lists are its distinct RouteName and PriceListName values.
        /// </summary>
        public void UploadCustomersData(DataTable CustomerDet)
        {
            TruncateTable("RouteTable");
            TruncateTable("CustomerTable");
            TruncateTable("PriceListMaster");
            LoadRoutes(CustomerDet);
            LoadPriceListMaster(CustomerDet);            
            LoadCustomertMaster(CustomerDet);
        }

        /// <summary>
        /// The order matters. Categories must exist before items, which look up CategoryId, and
        /// items must exist before prices, which look up ItemId. PriceListMaster is not cleared
        /// here, so prices resolve against the list loaded with customers.
        /// </summary>
        public void UploadItemData(DataTable ItemDet, DataTable PriceDet)
        {
            TruncateTable("ItemTable");
            TruncateTable("ItemCategoryTable");
            // ItemCategoryFilterTable is cleared here, and nothing in this class inserts into it.
            TruncateTable("ItemCategoryFilterTable");
            TruncateTable("PriceListTable");
            LoadItemCatMaster(ItemDet);
            LoadItemMaster(ItemDet);
            LoadItemPriceList(PriceDet);
        }

        void DeleteOrder(int OrderId)
        {
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + DbName + ";Version=3;New=False;Compress=True;"))
            {
                conn.Open();
                SQLiteCommand cmd = new SQLiteCommand("DELETE FROM OrderMasterTable WHERE Id=@Id; DELETE FROM OrderChildTable WHERE orderId=@Id", conn);
                cmd.Parameters.AddWithValue("@Id", OrderId);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the row count of the named table; only DownLoadSalesOrder uses it, to see
        /// whether any order is left after the download.
        /// </summary>
        int CountRows(string TableName)
        {
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + DbName + ";Version=3;New=False;Compress=True;"))
            {
                conn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand("SELECT COUNT(*) FROM " + TableName, conn))
                {
                    return Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
        }

        /// <summary>
        /// Orders are saved to the books before the device tables are cleared, and each saved order
        /// is removed from the device. If saving throws or fails, the unsaved orders stay on the
        /// device. The tables are cleared only when no order is left.
        /// </summary>
        public void DownLoadSalesOrder(int SalesmanId)
        {
            DownloadAndSaveOrders(SalesmanId);
            // Any order that failed to save, or that the customer join left out, keeps both tables
            // intact. With none left, truncation also resets their id sequences.
            if (CountRows("OrderMasterTable") == 0)
            {
                TruncateTable("OrderMasterTable");
                TruncateTable("OrderChildTable");
            }
        }

        /// <summary>
        /// Only clears the sales return tables; SalesmanId is not used, and no return is passed to
        /// the books before the rows are removed.
        /// </summary>
        public void DownLoadSalesReturn(int SalesmanId)
        {
            TruncateTable("SalesReturnMasterTable");
            TruncateTable("SalesReturnChildTable");
        }

        /// <summary>
        /// The receipt tables are cleared once the save loop returns, with no per-receipt check. If
        /// the loop throws, the clearing is skipped and every receipt stays on the device.
        /// </summary>
        public void DownLoadReciepts(int SalesmanId)
        {
            DownloadAndSaveReceipts(SalesmanId);
            TruncateTable("RecieptMasterTable");
            TruncateTable("RecieptChildTable");
        }

        /// <summary>
        /// Clears master data, pending vouchers, LastVchNoTable and LoginTable and resets their
        /// sequences. ItemCategoryTable, ItemCategoryFilterTable, Outstanding and DeviceInfoTable
        /// are not touched here.
        /// </summary>
        public void DeviceWipe()
        {
            TruncateTable("RouteTable");
            TruncateTable("CustomerTable");
            TruncateTable("PriceListMaster");
            TruncateTable("ItemTable");            
            TruncateTable("PriceListTable");
            TruncateTable("OrderMasterTable");
            TruncateTable("OrderChildTable");
            TruncateTable("SalesReturnMasterTable");
            TruncateTable("SalesReturnChildTable");
            TruncateTable("RecieptMasterTable");
            TruncateTable("RecieptChildTable");     
            TruncateTable("LastVchNoTable");
            TruncateTable("LoginTable");
            
        }

        /// <summary>
        /// Clears LoginTable first, so afterwards it holds just the one row inserted here; null
        /// arguments are stored as empty strings.
        /// </summary>
        public void CreateLogin(string UserName,string Password)
        {
            TruncateTable("LoginTable");
            SQLiteConnection sqlite_conn;
            sqlite_conn = new SQLiteConnection("Data Source=" + DbName + ";Version=3;New=False;Compress=True;");
            sqlite_conn.Open();
            SQLiteCommand sqlite_cmd = sqlite_conn.CreateCommand();
            string query = "INSERT INTO LoginTable (Username,Password) Values (@UserName,@Password)";
            sqlite_cmd.CommandText = query;
            sqlite_cmd.Parameters.AddWithValue("@UserName", UserName ?? string.Empty);
            sqlite_cmd.Parameters.AddWithValue("@Password", Password ?? string.Empty);
            sqlite_cmd.ExecuteNonQuery();
            sqlite_conn.Close();
        }

        /// <summary>
        /// The UPDATE has no WHERE clause, so it sets these columns on every row of
        /// DeviceInfoTable; with an empty table it changes nothing and adds no row. DeviceID and
        /// DeviceKey are not written, and null strings are stored as empty.
        /// </summary>
        public void UpdateDeviceInfo(DataStructs.DeviceInfo SaveDs,string SalesManName)
        {
            SQLiteConnection sqlite_conn;
            sqlite_conn = new SQLiteConnection("Data Source=" + DbName + ";Version=3;New=False;Compress=True;");
            sqlite_conn.Open();
            SQLiteCommand sqlite_cmd = sqlite_conn.CreateCommand();
            string query = "UPDATE DeviceInfoTable SET DeviceName =@DeviceName,";
            query = query + "SalesManName =@SalesManName, OrderSeries =@OrderSeries,";
            query = query + "ReceiptSeries =@ReceiptSeries, SalesReturnSeries =@SalesReturnSeries";
            sqlite_cmd.CommandText = query;
            sqlite_cmd.Parameters.AddWithValue("@DeviceName", SaveDs.DeviceName ?? string.Empty);
            sqlite_cmd.Parameters.AddWithValue("@SalesManName", SalesManName ?? string.Empty);
            sqlite_cmd.Parameters.AddWithValue("@OrderSeries", SaveDs.OrderSeries ?? string.Empty);
            sqlite_cmd.Parameters.AddWithValue("@ReceiptSeries", SaveDs.ReceiptSeries ?? string.Empty);
            sqlite_cmd.Parameters.AddWithValue("@SalesReturnSeries", SaveDs.ReturnSeries ?? string.Empty);
            sqlite_cmd.ExecuteNonQuery();
            sqlite_conn.Close();
        }

        /// <summary>
        /// Distinct on the anonymous type compares RouteName values, so each name appears once,
        /// compared case-sensitively. LoadRoutes reads a column named RouteName, matching the
        /// property name here.
        /// </summary>
        DataTable GetRouteList(DataTable CustomerData)
        {
            DataTable dt = new DataTable();
            var routeList = (from row in CustomerData.AsEnumerable()
                                    select new { RouteName = row.Field<string>("RouteName")}).Distinct().ToList();            
            return Util.ToDataTable(routeList);
        }

        /// <summary>
        /// The distinct price list names travel in a property called RouteName, the column name
        /// LoadPriceListMaster reads, so the two names must change together.
        /// </summary>
        DataTable GetPriceListMasterDet(DataTable CustomerData)
        {
            DataTable dt = new DataTable();
            var plist = (from row in CustomerData.AsEnumerable()
                                    select new { RouteName = row.Field<string>("PriceListName")}).Distinct().ToList();            
            return Util.ToDataTable(plist);
        }

        /// <summary>
        /// Produces one row per distinct category name, read by LoadItemCatMaster as ItemCatName.
        /// </summary>
        DataTable GetItemCatMasterDet(DataTable ItemData)
        {
            DataTable dt = new DataTable();
            var icat = (from row in ItemData.AsEnumerable()
                                    select new { ItemCatName = row.Field<string>("ItemCatName")}).Distinct().ToList();            
            return Util.ToDataTable(icat);
        }

        /// <summary>
        /// Inserts each distinct route inside one transaction and returns true only when there was
        /// at least one route. If an insert throws, the transaction is disposed uncommitted and
        /// rolled back, and RouteTable stays empty because it was cleared beforehand.
        /// </summary>
        bool LoadRoutes(DataTable CustomerData)
        {
            bool ret = false;
            DataTable dt = GetRouteList(CustomerData);
            if (dt.Rows.Count > 0)
            {
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + DbName + ";Version=3;New=False;Compress=True;"))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction trn = conn.BeginTransaction())
                        {
                            foreach (DataRow row in dt.Rows)
                            {
                                string query = "INSERT INTO RouteTable (Name,ListName) Values (@Name,@ListName)";
                                cmd.CommandText = query;
                                // Clearing drops the previous row's values, so each insert binds
                                // only its own two parameters.
                                cmd.Parameters.Clear();
                                cmd.Parameters.AddWithValue("@Name", Util.Removecomma(row["RouteName"].ToString().Trim()));
                                // ListName is the key that GetRouteId later matches, so both the
                                // stored value and the lookup pass through Util.Listname.
                                cmd.Parameters.AddWithValue("@ListName", Util.Listname(row["RouteName"].ToString().Trim()));
                                cmd.ExecuteNonQuery();
                            }
                            trn.Commit();
                        }
                    }
                    conn.Close();
                }
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Follows the same pattern as LoadRoutes for price list names; the Id column of these rows
        /// is what GetPriceListId returns.
        /// </summary>
        bool LoadPriceListMaster(DataTable CustomerData)
        {
            bool ret = false;
            DataTable dt = GetPriceListMasterDet(CustomerData);
            if (dt.Rows.Count > 0)
            {
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + DbName + ";Version=3;New=False;Compress=True;"))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction trn = conn.BeginTransaction())
                        {
                            foreach (DataRow row in dt.Rows)
                            {
                                string query = "INSERT INTO PriceListMaster (Name,ListName) Values (@Name,@ListName)";
                                cmd.CommandText = query;
                                cmd.Parameters.Clear();
                                cmd.Parameters.AddWithValue("@Name", Util.Removecomma(row["RouteName"].ToString().Trim()));
                                cmd.Parameters.AddWithValue("@ListName", Util.Listname(row["RouteName"].ToString().Trim()));
                                cmd.ExecuteNonQuery();
                            }
                            trn.Commit();
                        }
                    }
                    conn.Close();
                }
            }
            return ret;
        }

        /// <summary>
        /// Stores each distinct category in its Removecomma form, the same form LoadItemMaster
        /// passes to GetItemCatId, so both sides must keep the same call.
        /// </summary>
        bool LoadItemCatMaster(DataTable ItemData)
        {
            bool ret = false;
            DataTable dt = GetItemCatMasterDet(ItemData);
            if (dt.Rows.Count > 0)
            {
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + DbName + ";Version=3;New=False;Compress=True;"))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction trn = conn.BeginTransaction())
                        {
                            foreach (DataRow row in dt.Rows)
                            {
                                string query = "INSERT INTO ItemCategoryTable (CatName) Values (@CatName)";
                                cmd.CommandText = query;
                                cmd.Parameters.Clear();
                                cmd.Parameters.AddWithValue("@CatName", Util.Removecomma(row["ItemCatName"].ToString().Trim()));
                                cmd.ExecuteNonQuery();
                            }
                            trn.Commit();
                        }
                    }
                    conn.Close();
                }
            }
            return ret;
        }

        /// <summary>
        /// Inserts every customer row in one transaction. Each row runs two lookups on separate
        /// connections, reading the routes and price lists committed earlier. A route name with no
        /// match gives RouteId 1, and a price list with no match gives PriceListId 0, from the
        /// lookups' defaults.
        /// </summary>
        bool LoadCustomertMaster(DataTable CustomerData)
        {
            bool ret = false;
            if (CustomerData.Rows.Count > 0)
            {
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + DbName + ";Version=3;New=False;Compress=True;"))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction trn = conn.BeginTransaction())
                        {
                            foreach (DataRow row in CustomerData.Rows)
                            {
                                string query = "INSERT INTO CustomerTable (Name,RouteId,Address,OutStanding,LastBillDate,PriceListId,ListName,SourceId) Values (@Name,@RouteId,@Address,@OutStanding,@LastBillDate,@PriceListId,@ListName,@SourceId)";
                                cmd.CommandText = query;
                                cmd.Parameters.Clear();
                                cmd.Parameters.AddWithValue("@Name", Util.Removecomma(row["LedgerName"].ToString().Trim()));
                                cmd.Parameters.AddWithValue("@RouteId", GetRouteId(Util.Listname(row["RouteName"].ToString().Trim())).ToString());
                                cmd.Parameters.AddWithValue("@Address", Util.Removecomma(row["Address"].ToString().Trim()));
                                cmd.Parameters.AddWithValue("@OutStanding", row["BalAmt"].ToString().Trim());
                                cmd.Parameters.AddWithValue("@LastBillDate", row["LastBillDate"].ToString().Trim());
                                cmd.Parameters.AddWithValue("@PriceListId", GetPriceListId(Util.Listname(row["PriceListName"].ToString().Trim())).ToString());
                                cmd.Parameters.AddWithValue("@ListName", Util.Listname(row["LedgerName"].ToString().Trim()));
                                // SourceId keeps the books' LedgerId, which the order and receipt
                                // downloads return in place of the device key.
                                cmd.Parameters.AddWithValue("@SourceId", row["LedgerId"].ToString().Trim());
                                cmd.ExecuteNonQuery();
                            }
                            trn.Commit();
                        }
                    }
                    conn.Close();
                }
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Inserts one row per outstanding bill, so a customer can appear many times. CustomerId
        /// comes from matching the ledger name's Listname form, and an unmatched name falls back to
        /// 1.
        /// </summary>
        bool LoadOutStandingData(DataTable CustomerData)
        {
            bool ret = false;
            if (CustomerData.Rows.Count > 0)
            {
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + DbName + ";Version=3;New=False;Compress=True;"))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction trn = conn.BeginTransaction())
                        {
                            foreach (DataRow row in CustomerData.Rows)
                            {
                                string query = "INSERT INTO Outstanding (CustomerId,Trn,ReferenceId,Vno,Series,BillAmount,BillDate,NoOfDays,Balance) Values (@CustomerId,@Trn,@ReferenceId,@Vno,@Series,@BillAmount,@BillDate,@NoOfDays,@Balance)";
                                cmd.CommandText = query;
                                cmd.Parameters.Clear();
                                cmd.Parameters.AddWithValue("@CustomerId", GetCoustomerId(Util.Listname(row["LedgerName"].ToString().Trim())).ToString());
                                cmd.Parameters.AddWithValue("@Trn", row["Trn"].ToString().Trim());
                                cmd.Parameters.AddWithValue("@ReferenceId", row["ReferenceId"].ToString().Trim());
                                cmd.Parameters.AddWithValue("@Vno", row["Vno"].ToString().Trim());
                                cmd.Parameters.AddWithValue("@Series", row["Series"].ToString().Trim());
                                cmd.Parameters.AddWithValue("@BillAmount", row["BillAmt"].ToString().Trim());
                                cmd.Parameters.AddWithValue("@BillDate", row["TrnDate"].ToString().Trim());
                                cmd.Parameters.AddWithValue("@NoOfDays", row["NoOfDays"].ToString().Trim());
                                cmd.Parameters.AddWithValue("@Balance", row["Balance"].ToString().Trim());
                                cmd.ExecuteNonQuery();
                            }
                            trn.Commit();
                        }
                    }
                    conn.Close();
                }
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Returns the _id of the last RouteTable row whose ListName matches, or 1 when none does;
        /// several matches are not an error.
        /// </summary>
        int GetRouteId(string RouteName)
        {
            int Rtid = 1;
            DataTable dt = new DataTable();
            dt = RetireveValue("RouteTable", "ListName", RouteName);
            foreach (DataRow row in dt.Rows)
            {
                Rtid = Convert.ToInt32(row["_id"].ToString());
            }
            return Rtid;
        }

        /// <summary>
        /// Does the same lookup in CustomerTable, also returning the last match and defaulting to
        /// 1.
        /// </summary>
        int GetCoustomerId(string CustomerName)
        {
            int Cid = 1;
            DataTable dt = new DataTable();
            dt = RetireveValue("CustomerTable", "ListName", CustomerName);
            foreach (DataRow row in dt.Rows)
            {
                Cid = Convert.ToInt32(row["_id"].ToString());
            }
            return Cid;
        }

        /// <summary>
        /// Reads the Id column, not _id, and defaults to 0; LoadItemPriceList treats 0 as an
        /// unknown price list and skips the row.
        /// </summary>
        int GetPriceListId(string PriceListName)
        {
            int Pid = 0;
            DataTable dt = new DataTable();
            dt = RetireveValue("PriceListMaster", "ListName", PriceListName);
            foreach (DataRow row in dt.Rows)
            {
                Pid = Convert.ToInt32(row["Id"].ToString());
            }
            return Pid;
        }

        /// <summary>
        /// Matches on CatName and defaults to 0 when the category is missing.
        /// </summary>
        int GetItemCatId(string CategoryName)
        {
            int Catid = 0;
            DataTable dt = new DataTable();
            dt = RetireveValue("ItemCategoryTable", "CatName", CategoryName);
            foreach (DataRow row in dt.Rows)
            {
                Catid = Convert.ToInt32(row["_id"].ToString());
            }
            return Catid;
        }

        /// <summary>
        /// Matches ItemTable.ListName against the raw ListName text and defaults to 1.
        /// </summary>
        int GetItemId(string ItemName)
        {
            int Itmid = 1;
            DataTable dt = new DataTable();
            dt = RetireveValue("ItemTable", "ListName", ItemName);
            foreach (DataRow row in dt.Rows)
            {
                Itmid = Convert.ToInt32(row["_id"].ToString());
            }
            return Itmid;
        }

        /// <summary>
        /// Inserts every item in one transaction. Categories must already be committed, since each
        /// row looks up its CategoryId on its own connection.
        /// </summary>
        bool LoadItemMaster(DataTable ItemData)
        {
            bool ret = false;
            if (ItemData.Rows.Count > 0)
            {
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + DbName + ";Version=3;New=False;Compress=True;"))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction trn = conn.BeginTransaction())
                        {
                            foreach (DataRow row in ItemData.Rows)
                            {
                                string query = "INSERT INTO ItemTable (Name,Code,Mrp,Stock,TaxPercent,Unit,CategoryId,GroupName,ListName,SourceId) Values (@Name,@Code,@Mrp,@Stock,@TaxPercent,@Unit,@CategoryId,@GroupName,@ListName,@SourceId)";
                                cmd.CommandText = query;
                                cmd.Parameters.Clear();
                                cmd.Parameters.AddWithValue("@Name", Util.Removecomma(row["ItemName"].ToString().Trim()));
                                cmd.Parameters.AddWithValue("@Code", Util.Removecomma(row["Itemcode"].ToString().Trim()));
                                cmd.Parameters.AddWithValue("@Mrp", row["Mrp"].ToString().Trim());
                                cmd.Parameters.AddWithValue("@Stock", row["StockBalance"].ToString().Trim());
                                cmd.Parameters.AddWithValue("@TaxPercent", row["TaxPer"].ToString().Trim());
                                cmd.Parameters.AddWithValue("@Unit", Util.Removecomma(row["UnitName"].ToString().Trim()));
                                cmd.Parameters.AddWithValue("@CategoryId", GetItemCatId(Util.Removecomma(row["ItemCatName"].ToString().Trim())).ToString());
                                cmd.Parameters.AddWithValue("@GroupName", Util.Removecomma(row["ItemGroupName"].ToString().Trim()));
                                // ListName is stored as sent, without Util.Listname, and GetItemId
                                // later matches that same raw text.
                                cmd.Parameters.AddWithValue("@ListName", row["ListName"].ToString().Trim());
                                // SourceId keeps the books' ItemId, which the order item query
                                // returns for each line.
                                cmd.Parameters.AddWithValue("@SourceId", row["ItemId"].ToString().Trim());
                                cmd.ExecuteNonQuery();
                            }
                            trn.Commit();
                        }
                    }
                    conn.Close();
                }
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Inserts one price per row, skipping rows whose price list name is not in
        /// PriceListMaster. For example, a row naming a list loaded with customers gets that list's
        /// Id, while an unknown list gives 0 and the row is skipped. Returns true when the input
        /// had rows, even if every one was skipped.
        /// </summary>
        bool LoadItemPriceList(DataTable ItemData)
        {
            bool ret = false;
            if (ItemData.Rows.Count > 0)
            {
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + DbName + ";Version=3;New=False;Compress=True;"))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction trn = conn.BeginTransaction())
                        {
                            foreach (DataRow row in ItemData.Rows)
                            {
                                int Pid = GetPriceListId(Util.Listname(row["PriceListName"].ToString().Trim()));
                                if (Pid != 0)
                                {
                                    string query = "INSERT INTO PriceListTable (ItemId,PricelistName,Mrp,Rate,DiscountPercent,DiscountAmount) Values (@ItemId,@PricelistName,@Mrp,@Rate,@DiscountPercent,@DiscountAmount)";
                                    cmd.CommandText = query;
                                    cmd.Parameters.Clear();
                                    // An item whose ListName is not found gets ItemId 1 from
                                    // GetItemId's default.
                                    cmd.Parameters.AddWithValue("@ItemId", GetItemId(row["ListName"].ToString().Trim()).ToString());
                                    // The PricelistName column holds the price list's numeric Id
                                    // as text, not its name.
                                    cmd.Parameters.AddWithValue("@PricelistName", Pid.ToString());
                                    cmd.Parameters.AddWithValue("@Mrp", row["Mrp"].ToString().Trim());
                                    cmd.Parameters.AddWithValue("@Rate", row["Rate"].ToString().Trim());
                                    cmd.Parameters.AddWithValue("@DiscountPercent", row["DiscountPercent"].ToString().Trim());
                                    cmd.Parameters.AddWithValue("@DiscountAmount", row["DiscountAmount"].ToString().Trim());
                                    cmd.ExecuteNonQuery();
                                }
                            }
                            trn.Commit();
                        }
                    }
                    conn.Close();
                }
                ret = true;
            }
            return ret;
        }
    }
}
