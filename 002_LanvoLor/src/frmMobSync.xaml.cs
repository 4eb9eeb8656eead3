/*
 * Pushes chosen master data to a mobile ordering service, pulls its orders and payments back,
 * stores them, and then turns the stored pending rows into receipts and sales orders. Picking a
 * profile in cmbUser fills the connection fields that both sync paths read. ReFreshScreen clears
 * those fields again. The click handler picks the sync path from company configuration flags.
 * ConvertAndSaveReceipts and ConvertAndSaveSalesOrder then build vouchers from stored rows and
 * write each new voucher id back against its mobile row. The grids are filled only when a
 * conversion reports that it processed something.
 */
using System;
using System.Windows.Controls;
using System.Data;
using System.Linq;
using TouchBridge;

namespace LanvoLor
{
    public partial class frmMobSync
    {
        WindowControlFlow WinCntrl = new WindowControlFlow();
        FetchData GetData = new FetchData();
        ExcelHelper Exc = new ExcelHelper();
        SaveData Save = new SaveData();
        HUtil Util = new HUtil();
        /// <summary>
        /// Profile list bound to cmbUser; reloaded on every refresh.
        /// </summary>
        DataTable ComboData = new DataTable();
        DataTable ComboUserData = new DataTable();
        DataTable DispGridData = new DataTable();
        /// <summary>
        /// Settings rows for the selected profile, replaced on each selection.
        /// </summary>
        DataTable MobileProfileData = new DataTable();
        /// <summary>
        /// Client used only by UniflexSync; its Login must succeed before any of its sync calls are
        /// made.
        /// </summary>
        Bridge MobApp = new Bridge();
        /// <summary>
        /// Connection settings of the selected profile. Only cmbUser_SelectionChanged_1 fills them,
        /// and ReFreshScreen resets them, so a sync run before any profile is picked sends
        /// ProfileId 0 and empty strings.
        /// </summary>
        int ProfileId = 0;
        string ProfileName = string.Empty;
        string Licensekey = string.Empty;
        string CustomerIdentification = string.Empty;
        string WebServiceUrl = string.Empty;
        string DistributionName = string.Empty;
        string LoginName = string.Empty;
        string LoginPassword = string.Empty;
        string LastSyncDate = string.Empty;
        string UserAccessLevel = "";

        /// <summary>
        /// The screen is refreshed before the access level is stored, so the field still holds its
        /// empty default during that first refresh.
        /// </summary>
        public frmMobSync(string UserAccessLevel)
        {
            InitializeComponent();
            ReFreshScreen();
            this.UserAccessLevel = UserAccessLevel;
        }
        /// <summary>
        /// Runs a second refresh once the window is loaded, which reloads the profile list and
        /// clears any profile state set in between.
        /// </summary>
        private void HorizonErpWindowTmpl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        /// <summary>
        /// Resets the screen to its starting state: each child control gets its defaults, the
        /// profile list is reloaded, and all profile connection values are emptied. Any exception
        /// is logged instead of thrown, so a failed refresh can leave the screen half reset.
        /// </summary>
        public void ReFreshScreen()
        {
            try
            {
                //Getting Children
                GetChildControlsList ControlList = new GetChildControlsList();
                // Each control returned by GetChildren for MainGrid is passed to ApplyDefaults.
                foreach (var item in ControlList.GetChildren(MainGrid, 5))
                {
                    WinCntrl.ApplyDefaults(item);
                }

                MobileProfileData.Clear();

                // Binding to the default view lets the combo show the profiles; choosing one fires
                // cmbUser_SelectionChanged_1.
                ComboUserData = GetData.GetInv_Name_Id_List("MobileOrderProfile", 0, 0, 0, 0);
                cmbUser.ItemsSource = ComboUserData.DefaultView;

                // Default Binding
                ProfileId = 0;
                ProfileName = string.Empty;
                Licensekey = string.Empty;
                CustomerIdentification = string.Empty;
                WebServiceUrl = string.Empty;
                DistributionName = string.Empty;
                LoginName = string.Empty;
                LoginPassword = string.Empty;
                LastSyncDate = string.Empty;
                ComboData.Clear();
            }
            catch (Exception e)
            {
                // The log entry names the type and the current method, so the failing step can be
                // found.
                Util.ErrLogger(e.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Uniflex is tested first, so when both flags are set only UniflexSync runs; when neither
        /// is set the click does nothing.
        /// </summary>
        private void cmdStkLedgerRefresh_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            if (HorizonMainClass.CompanyConfig.UNIFLEXMOBILESYNC)
            {
                UniflexSync();
            }
            else if (HorizonMainClass.CompanyConfig.FIELDMAXMOBILESYNC)
            { 
                FieldMaxSync();
            }
        }

        /// <summary>
        /// Sends each checked upload with the profile's identification, key and URL, then always
        /// runs the full master sync. It then downloads orders and payments as typed tables, maps
        /// them and saves them under ProfileId with today's date. After that it converts all
        /// pending stored rows, and shows this download's mapped rows only when a conversion
        /// processed something. No login step happens here, and any exception from the connector
        /// calls propagates to the click handler.
        /// </summary>
        private void FieldMaxSync()
        {
            // Today's date as MM/dd/yyyy; it is stored with the download, not written to
            // LastSyncDate here.
            string SyncDate = System.DateTime.Now.ToString("MM/dd/yyyy"); ;
            DataTable MobSales = new DataTable(), MobSalesDisplay = new DataTable(), MobReciepts = new DataTable(), MobRcptDisplay = new DataTable();
            DataTable FMSales = new DataTable(), FMReciepts = new DataTable();

            // IsChecked is a nullable bool, so comparing with true treats an indeterminate
            // checkbox as unchecked.
            if (chkUpldCust.IsChecked == true)
            {
                FieldMaxHorizonConnector.SyncCustomers SyncCust = new FieldMaxHorizonConnector.SyncCustomers();
                // Each upload reads only data changed since the profile's LastSyncDate; the value
                // is empty when no profile was picked.
                SyncCust.GetCustomers(GetData.GetMobUploadDataCustomer(LastSyncDate), CustomerIdentification, Licensekey, DistributionName, WebServiceUrl);
            }

            if (chkUpldItems.IsChecked == true)
            {
                FieldMaxHorizonConnector.SyncProduct SyncProduct = new FieldMaxHorizonConnector.SyncProduct();
                SyncProduct.GetProducts(GetData.GetMobUploadDataItem(LastSyncDate), CustomerIdentification, Licensekey, DistributionName, WebServiceUrl);
            }

            if (chkUpldStock.IsChecked == true)
            {
                FieldMaxHorizonConnector.SyncStcok SyncStock = new FieldMaxHorizonConnector.SyncStcok();
                // The stock and price connector calls take no distribution name, unlike the
                // customer, product and outstanding ones.
                SyncStock.GetStock(GetData.GetMobUploadDataStock(LastSyncDate), CustomerIdentification, Licensekey, WebServiceUrl);
            }

            if (chkUpldRates.IsChecked == true)
            {
                FieldMaxHorizonConnector.SyncProductPrice SyncPrice = new FieldMaxHorizonConnector.SyncProductPrice();
                SyncPrice.GetProductPrices(GetData.GetMobUploadDataPriceList(LastSyncDate), CustomerIdentification, Licensekey, WebServiceUrl);
            }

            if (chkUpldOutStanding.IsChecked == true)
            {
                FieldMaxHorizonConnector.SyncOSR SyncOSR = new FieldMaxHorizonConnector.SyncOSR();
                SyncOSR.GetOSR(GetData.GetMobUploadDataOutStanding(LastSyncDate), CustomerIdentification, Licensekey, DistributionName, WebServiceUrl);
            }
            // Runs on every sync, whatever the checkboxes say.
            FieldMaxHorizonConnector.SyncHorizonToFieldMax syncall = new FieldMaxHorizonConnector.SyncHorizonToFieldMax();
            syncall.GetSyncAllMasterData(CustomerIdentification, Licensekey, DistributionName, WebServiceUrl);

            FieldMaxHorizonConnector.Order SalesOrders = new FieldMaxHorizonConnector.Order();
            FieldMaxHorizonConnector.Payment Reciepts = new FieldMaxHorizonConnector.Payment();
           
            FMSales = SalesOrders.GetOrders(CustomerIdentification, Licensekey, WebServiceUrl);
            FMReciepts = Reciepts.GetPayments(CustomerIdentification, Licensekey, WebServiceUrl);
            // Orders and payments are mapped with the typed FM mappers, because the connector
            // returns DateTime and decimal columns here.
            Save.SaveDownloadedOrderRecieptDate(ProfileId, SyncDate, SalesOrderFromMobileFM(FMSales), RecieptsOrderFromMobileFM(FMReciepts));

            // MessageBox.Show is modal, so conversion starts only after the user dismisses it.
            System.Windows.MessageBox.Show("Process Complete");

            // Conversion works on every pending stored receipt, not just this download's. The grid
            // shows this download's payments only when at least one pending row was converted.
            if (ConvertAndSaveReceipts())
            {
                MobRcptDisplay = RecieptsOrderFromMobileFM(FMReciepts);
                DgReceipts.ItemsSource = MobRcptDisplay.DefaultView;
            }

            if (ConvertAndSaveSalesOrder())
            {
                // FieldMax order dates come typed, so its lines are shown as mapped.
                MobSalesDisplay = SalesOrderFromMobileFM(FMSales);
                DgSaleOrders.ItemsSource = MobSalesDisplay.DefaultView;
            }
        }

            /// <summary>
            /// Logs in with the profile credentials. Only on success does it send each checked
            /// upload, download orders and payments as text columns, save them, convert pending
            /// rows and fill the grids. On a failed login nothing is uploaded, downloaded or
            /// converted. The uploads run in the order customers, items, outstanding, rates, stock.
            /// </summary>
            private void UniflexSync()
            {
            string SyncDate = System.DateTime.Now.ToString("MM/dd/yyyy"); ;
            DataTable MobSales = new DataTable(), MobSalesDisplay = new DataTable(), MobReciepts = new DataTable(), MobRcptDisplay = new DataTable();

            if (MobApp.Login(LoginName, LoginPassword, DistributionName, WebServiceUrl))
            {
               
                if (chkUpldCust.IsChecked == true)
                {
                    MobApp.SyncCustomers(GetData.GetMobUploadDataCustomer(LastSyncDate));
                }

                if (chkUpldItems.IsChecked == true)
                {
                    MobApp.SyncProducts(GetData.GetMobUploadDataItem(LastSyncDate));
                }

                if (chkUpldOutStanding.IsChecked == true)
                {
                    MobApp.SyncOutstanding(GetData.GetMobUploadDataOutStanding(LastSyncDate));
                }

                if (chkUpldRates.IsChecked == true)
                {
                    MobApp.SyncPrice(GetData.GetMobUploadDataPriceList(LastSyncDate));
                }

                if (chkUpldStock.IsChecked == true)
                {
                    MobApp.SyncStock(GetData.GetMobUploadDataStock(LastSyncDate));
                }

                MobSales = MobApp.getorders();
                MobReciepts = MobApp.getpayments();

                // The text-based mappers are used because this client returns dates and amounts as
                // strings.
                Save.SaveDownloadedOrderRecieptDate(ProfileId, SyncDate, SalesOrderFromMobile(MobSales), RecieptsOrderFromMobile(MobReciepts));

                System.Windows.MessageBox.Show("Download Complete");

                if (ConvertAndSaveReceipts())
                {
                    MobRcptDisplay = RecieptsOrderFromMobile(MobReciepts);
                    DgReceipts.ItemsSource = MobRcptDisplay.DefaultView;
                }
                
                if (ConvertAndSaveSalesOrder())
                {
                    // Orders are shown one row per order header, built from the grouped display
                    // mapper.
                    MobSalesDisplay = SalesOrderFromMobileDisplay(MobSales);
                    DgSaleOrders.ItemsSource = MobSalesDisplay.DefaultView;
                }
                
                System.Windows.MessageBox.Show("Process Complete");
               
            }
            else
            {
                System.Windows.MessageBox.Show("Login Failed");
            }

        }

        /// <summary>
        /// Reduces order lines to one row per order, grouped by order number, customer, formatted
        /// date and salesman. For example, three lines of one order with the same customer, day and
        /// salesman give one row. Lines of one order that differ in salesman give separate rows.
        /// DateTime.Parse uses the current culture and throws on text it cannot read.
        /// </summary>
        private DataTable SalesOrderFromMobileDisplay(DataTable SalesOrders)
        {
            DataTable Data = new DataTable();

            var results = from b in SalesOrders.AsEnumerable()
                          group b by new { SalesOrderNo = b.Field<string>("SalesOrderNo"), CustomerCode = b.Field<string>("CustomerCode"), OrderDate =DateTime.Parse(b.Field<string>("OrderDate")).ToString("MM/dd/yyyy"), SalesmanCode = b.Field<string>("SalesmanCode") } into g
                          select new { g, list = g.ToList() } into b
                          select new { b.g.Key.SalesOrderNo, b.g.Key.CustomerCode, b.g.Key.OrderDate, b.g.Key.SalesmanCode }
                ;

            return Util.ToDataTable(results.ToList());
        }

        /// <summary>
        /// Maps each downloaded order line to one row. The date is normalised to MM/dd/yyyy, while
        /// quantity and the return flag stay as strings. The return flag is read from the
        /// lower-case "return" column. Field&lt;string&gt; throws if a column is typed as something
        /// other than string.
        /// </summary>
        private DataTable SalesOrderFromMobile(DataTable SalesOrders)
        {
            DataTable Data = new DataTable();

            var ord = from Ord in SalesOrders.AsEnumerable().
                        Select(b => new
                        {
                            CustomerCode = b.Field<string>("CustomerCode"),
                            SalesOrderNo = b.Field<string>("SalesOrderNo"),
                            OrderDate = DateTime.Parse(b.Field<string>("OrderDate")).ToString("MM/dd/yyyy"),
                            ProductCode = b.Field<string>("ProductCode"),
                            Quantity = b.Field<string>("Quantity"),
                            SalesmanCode = b.Field<string>("SalesmanCode"),
                            Return = b.Field<string>("return")
                        })
                      select Ord;
                
            return Util.ToDataTable(ord.ToList());
        }

        /// <summary>
        /// Typed counterpart of SalesOrderFromMobile: the date and quantity keep their DateTime and
        /// decimal types. Return is always 0 because no return column is read. A DBNull in a
        /// DateTime or decimal column makes Field&lt;T&gt; throw.
        /// </summary>
        private DataTable SalesOrderFromMobileFM(DataTable SalesOrders)
        {
            DataTable Data = new DataTable();

            var ord = from Ord in SalesOrders.AsEnumerable().
                        Select(b => new
                        {
                            CustomerCode = b.Field<string>("CustomerCode"),
                            SalesOrderNo = b.Field<string>("SalesOrderNo"),
                            OrderDate = b.Field<DateTime>("OrderDate"),
                            ProductCode = b.Field<string>("ProductCode"),
                            Quantity = b.Field<decimal>("Quantity"),
                            SalesmanCode = b.Field<string>("SalesmanCode"),
                            Return = 0
                        })
                      select Ord;

            return Util.ToDataTable(ord.ToList());
        }

        /// <summary>
        /// Maps each text payment row to a collection row. InstrumentNo and SaveMode are empty and
        /// InstrumentDate is today, because this source supplies none of them.
        /// ConvertAndSaveReceipts later reads back the same column names from stored rows.
        /// </summary>
        private DataTable RecieptsOrderFromMobile(DataTable Reciepts)
        {
            DataTable Data = new DataTable();

            var Rcpt = from Ord in Reciepts.AsEnumerable().
                         Select(b => new
                         {
                             CustomerCode = b.Field<string>("CustomerCode"),
                             CollectionNo = b.Field<string>("CollectionNo"),
                             CollectionDate = DateTime.Parse(b.Field<string>("CollectionDate")).ToString("MM/dd/yyyy"),
                             Amount = b.Field<string>("Amount"),
                             SalesmanCode = b.Field<string>("SalesmanCode"),
                             InstrumentNo = string.Empty,
                             InstrumentDate = DateTime.Now.ToString("MM/dd/yyyy"),
                             SaveMode = string.Empty
                         })
                       select Ord;

            return Util.ToDataTable(Rcpt.ToList());
        }

        /// <summary>
        /// Typed payment mapper: the collection date is read as DateTime and then formatted as
        /// text, and the amount stays decimal. Field&lt;string&gt; returns null for DBNull, and
        /// that case is replaced with "0", so InstrumentNo is never null.
        /// </summary>
        private DataTable RecieptsOrderFromMobileFM(DataTable Reciepts)
        {
            DataTable Data = new DataTable();

            var Rcpt = from Ord in Reciepts.AsEnumerable().
                         Select(b => new
                         {
                             CustomerCode = b.Field<string>("CustomerCode"),
                             CollectionNo = b.Field<string>("CollectionNo"),
                             CollectionDate = b.Field<DateTime>("CollectionDate").ToString("MM/dd/yyyy"),
                             Amount = b.Field<decimal>("Amount"),
                             SalesmanCode = b.Field<string>("SalesmanCode"),
                             InstrumentNo = b.Field<string>("InstrumentNo")!=null ? b.Field<string>("InstrumentNo") : "0",
                             InstrumentDate = DateTime.Now.ToString("MM/dd/yyyy"),
                             SaveMode = string.Empty
                         })
                       select Ord;

            return Util.ToDataTable(Rcpt.ToList());
        }

        /// <summary>
        /// This button only resets the screen, which also drops the selected profile's settings.
        /// </summary>
        private void cmdStkLedgerExport_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            ReFreshScreen();
        }

        /// <summary>
        /// Loads the chosen profile's settings into the connection fields. ProfileId is zeroed
        /// first, so clearing the selection leaves 0, but the other fields keep their previous
        /// values. When the settings query returns several rows, the last one wins. When it returns
        /// none, the fields keep the previous profile's values while ProfileId is the new id.
        /// </summary>
        private void cmbUser_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            ProfileId = 0;

            if (cmbUser.SelectedValue != null)
            {
                MobileProfileData.Clear();

                // SelectedValue holds the profile id; Convert.ToInt32 throws if its text is not an
                // integer.
                ProfileId = Convert.ToInt32(cmbUser.SelectedValue.ToString());
                MobileProfileData = GetData.GetMobileOrderProfileSetting(ProfileId);
                foreach (DataRow item in MobileProfileData.Rows)
                {
                    ProfileName = item["ProfileName"].ToString().Trim();
                    Licensekey = item["Licensekey"].ToString().Trim();
                    CustomerIdentification = item["CustomerIdentification"].ToString().Trim();
                    WebServiceUrl = item["WebServiceUrl"].ToString().Trim();
                    DistributionName = item["DistributionName"].ToString().Trim();
                    LoginName = item["LoginName"].ToString().Trim();
                    LoginPassword = item["LoginPassword"].ToString().Trim();
                    LastSyncDate = item["LastSyncDate"].ToString().Trim();
                }
            }
        }

        /// <summary>
        /// Turns each pending stored collection row into a receipt voucher and saves it with
        /// reference details from getRefDet. It then links the new voucher id to the row's
        /// FMCollectionId so the row is marked converted. It returns true if at least one row was
        /// processed: for example, two rows give two saves and true, and no rows give false. A
        /// conversion error stops the loop with earlier rows already saved.
        /// </summary>
        private bool ConvertAndSaveReceipts()
        {
            DataTable MobRcpt = new DataTable();
            // A single receipt object is reused for every row; each listed field is assigned on
            // every pass, so values do not carry over.
            DataStructs.SaveReciept Reciept = new DataStructs.SaveReciept();
            bool status = false;
            int RecieptId = 0, FMCollectionId=0;

            MobRcpt = GetData.GetFMRecieptToConvert();

            if (MobRcpt.Rows.Count != 0)
            {
                foreach (DataRow item in MobRcpt.Rows)
                {
                    FMCollectionId = Convert.ToInt32(item["FMCollectionId"].ToString().Trim());
                    Reciept.RecieptId = Convert.ToInt32(item["VoucherId"].ToString().Trim());
                    Reciept.Series = item["Series"].ToString().Trim();
                    Reciept.Vno = Convert.ToInt32(item["Vno"].ToString().Trim());
                    // The financial year comes from the open company, not from the row.
                    Reciept.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                    Reciept.RecptDate = Convert.ToDateTime(item["CollectionDate"].ToString().Trim());
                    Reciept.LedgerId = Convert.ToInt32(item["LederId"].ToString().Trim());
                    Reciept.RecAmt = Convert.ToDouble(item["Amount"].ToString().Trim());
                    // Every converted receipt is saved as cash and not on account, with an empty
                    // narration.
                    Reciept.IsCash = true;
                    Reciept.Narration = "";
                    Reciept.ChqDate = Convert.ToDateTime(item["InstrumentDate"].ToString().Trim());
                    Reciept.ChqNo = item["InstrumentNo"].ToString().Trim();
                    Reciept.EmplId = Convert.ToInt32(item["SalesmanId"].ToString().Trim());
                    Reciept.IsOnAcc = false;
                    Reciept.Bank = 2;
                    Reciept.SaveMode = item["SaveMode"].ToString().Trim();

                    // Reference details are fetched again for each receipt.
                    RecieptId = Save.SaveReciept(Reciept, getRefDet());
                    Save.UpdateVoucherIdForMobCollection(FMCollectionId, RecieptId);
                    status = true;
                }
            }

            return status;
        }

        /// <summary>
        /// Takes the template rows from GetEmptyRefRecord, keeps only those flagged IsAdjusted, and
        /// projects them into the reference shape that SaveReciept receives. BillDate is stored as
        /// text and converted here, so an unparsable date throws. Field&lt;bool&gt; throws on a
        /// DBNull IsAdjusted.
        /// </summary>
        private DataTable getRefDet()
        {
            var refDet = (from b in GetData.GetEmptyRefRecord().AsEnumerable().Where
                          (b => b.Field<bool>("IsAdjusted").Equals(true))
                          select new
                          {
                              Series = b.Field<string>("Series"),
                              Vno = b.Field<int>("Vno"),
                              FinYear = b.Field<int>("FinYear"),
                              Trn = b.Field<int>("Trn"),
                              ReferenceId = b.Field<Int64>("ReferenceId"),
                              BillDate = System.Convert.ToDateTime(b.Field<string>("BillDate")),
                              balance = b.Field<decimal>("balance"),
                              AdjAmt = b.Field<decimal>("AdjAmt"),
                              BalAmt = b.Field<decimal>("BalAmt")
                          }).ToList();

            return Util.ToDataTable(refDet);
        }

        /// <summary>
        /// Builds and saves a sales order for each pending order header. Table 0 holds the headers
        /// and table 1 the lines, so with fewer than two tables nothing is processed and false is
        /// returned. For each header, its lines are gathered by Series and Vno, turned into priced
        /// item models, and totalled into ledger rows. The order is saved only when it has items.
        /// The new transaction id is then written back against the mobile order key.
        /// </summary>
        private bool ConvertAndSaveSalesOrder()
        {
            bool status = false;

            // Default values, overwritten from each header row before use.
            string Series = "DEF";
            string Vno = "0";
            int LedgerId = 0, PriceListId = 0;

            DataTable MobRoEnt = new DataTable();
            DataTable MobRoEntDet = new DataTable();
            DataSet MobRoEntSet = new DataSet();
             
            SalesItemsCollection SalItems = new SalesItemsCollection();

            MobRoEntSet = GetData.GetFMSalesOrderMasterToConvert();

            // Renaming the tables gives the master and detail parts fixed names before they are
            // used.
            if (MobRoEntSet.Tables.Count > 1)
            {
                MobRoEnt = MobRoEntSet.Tables[0];
                MobRoEnt.TableName = "MasterDet";
                MobRoEntDet = MobRoEntSet.Tables[1];
                MobRoEntDet.TableName = "ItemDet";
            }

            if (MobRoEnt.Rows.Count != 0)
            {
                foreach (DataRow item in MobRoEnt.Rows)
                {
                    int TransId = 0;
                    DataStructs.SaveSalesOrder SaveSalesOrder = new DataStructs.SaveSalesOrder();
                    // Account heads are fetched fresh for each order, because AccountTotalsCalc
                    // changes the table (surcharge amounts and the FinalAmount expression).
                    DataTable AccHeads = GetData.ScreenAccountHeads("SALES"), AccTotalsDt = new DataTable();
                    Series = item["Series"].ToString().Trim();
                    Vno = item["Vno"].ToString().Trim();
                    LedgerId = Convert.ToInt32(item["LedgerId"].ToString().Trim());
                    PriceListId = Convert.ToInt32(item["PriceList"].ToString().Trim());
                    SalItems = GetOrdItemCollection(GetOrdItemList(MobRoEntDet, Series, Vno), LedgerId, PriceListId);
                    // AccountTotalsCalc fills ItemTotal, tax, discount, scheme, round-off and
                    // grand-total fields on the order through ref; the lines after it set only the
                    // remaining header fields.
                    AccTotalsDt = AccountTotalsCalc(SalItems, AccHeads, ref SaveSalesOrder);

                    SaveSalesOrder.SalesOrderId = 0;
                    SaveSalesOrder.Series = Series;
                    SaveSalesOrder.Vno = Convert.ToInt32(Vno);
                    SaveSalesOrder.FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
                    SaveSalesOrder.BillDate = Convert.ToDateTime(item["orderdate"].ToString().Trim());
                    SaveSalesOrder.LedgerId = LedgerId;
                    SaveSalesOrder.SalesmanId = Convert.ToInt32(item["SalesManId"].ToString().Trim());
                    SaveSalesOrder.DeliverymanId = Convert.ToInt32(item["DeliveryManId"].ToString().Trim());
                    SaveSalesOrder.PriceListId = PriceListId;
                    SaveSalesOrder.UseAdditionalInfoOnBill = Convert.ToBoolean(0);
                    SaveSalesOrder.BillingAddressId = 1;
                    SaveSalesOrder.GodownId = 1;
                    SaveSalesOrder.IsVatOnMrp = false;
                    SaveSalesOrder.AutoRoundOff = true;
                    SaveSalesOrder.AgnstSeries = "";
                    SaveSalesOrder.AgnstVno = 0;
                    SaveSalesOrder.AgnstFinYear = 0;
                    SaveSalesOrder.Narration = "";
                    SaveSalesOrder.BillCashDiscPer = 0;
                    SaveSalesOrder.SaveMode = "SAVE";


                    // GetItemDet drops lines whose ItemId is 0, so an order with no such lines is
                    // skipped but still counts towards the returned status.
                    if (GetItemDet(SalItems).Rows.Count != 0)
                    {
                        TransId = Save.SaveSalesOrder(SaveSalesOrder, GetItemDet(SalItems), GetItemTaxDet(SalItems), AccTotalsDt);
                        // The mobile order key is Series plus Vno unless Series is "DEF": "A" and
                        // "12" give "A12", while "DEF" and "12" give "12".
                        Save.UpdateVoucherIdForMobOrder(Series.Trim() != "DEF" ? (Series.Trim() + Vno).ToString() : Vno.ToString(), TransId);
                    }

                    status = true;
                }
            }

            return status;
        }

        /// <summary>
        /// Picks the detail rows of one order by string match on Series and Vno, and collapses them
        /// to one row per ItemId, summing Quantity and RQuantity. For example, item 7 with
        /// quantities 2 and 3 and RQuantity 0 and 1 gives one row with Quantity 5 and RQuantity 1.
        /// Both columns must be decimal or Field&lt;decimal&gt; throws.
        /// </summary>
        private DataTable GetOrdItemList(DataTable ChildDet, string Series, string Vno)
        {
            DataTable temp = new DataTable();
           
                var srt = from b in ChildDet.AsEnumerable()
                          .Where(b => b.Field<string>("Series").Equals(Series) && b.Field<string>("Vno").Equals(Vno))
                          group b by new { ItemId = b.Field<Int32>("ItemId") } into g
                          select new { g, list = g.ToList() } into b
                          select new
                          {
                               ItemId = b.g.Key.ItemId,
                               Quantity = b.list.Sum(x => x.Field<decimal>("Quantity")),
                               RQuantity = b.list.Sum(x => x.Field<decimal>("RQuantity"))
                          }
                ;
           
            return Util.ToDataTable(srt.ToList());
        }

        /// <summary>
        /// Builds one item model per grouped line, with serial numbers starting at 1. Each model is
        /// priced from the item master by AddData, then given its ordered and replacement
        /// quantities. CalculateValues is called only after both quantities are set, so it works
        /// from the final figures.
        /// </summary>
        private SalesItemsCollection GetOrdItemCollection(DataTable OrdChildDet, int LedgerId, int PlistId)
        {
            int ItemId = 0;
            double Qty = 0;
            int i = 1;

            // Replaced on every pass by the new instance that AddData returns, so each collection
            // entry is a separate object.
            SalesItemsViewModel PrintIt = new SalesItemsViewModel();
            SalesItemsCollection SalCol = new SalesItemsCollection();

            foreach (DataRow r in OrdChildDet.Rows)
            {
                ItemId = System.Convert.ToInt32(r["ItemId"].ToString().Trim());
                Qty = System.Convert.ToDouble(r["Quantity"].ToString().Trim());
                PrintIt = AddData(ItemId, PlistId, LedgerId, i);
                
                PrintIt.Qty = Qty;
                PrintIt.RplQty = System.Convert.ToDouble(r["RQuantity"].ToString().Trim());
                PrintIt.CalculateValues();
                i = i + 1;

                SalCol.Add(PrintIt);
            }

            return SalCol;
        }

        /// <summary>
        /// Fills a new item model from the item, price list and ledger settings row. This covers
        /// name, units, rates, MRP, margins, pack sizes, flags, discounts, stock and cost, plus the
        /// item's sales tax setup. When no row comes back, the model is returned with defaults only
        /// and Slno unset. Several rows would overwrite each other and add their units to the list
        /// again. Direct casts such as (int) and (bool) throw on DBNull or on a differently typed
        /// column.
        /// </summary>
        private SalesItemsViewModel AddData(int ItemId, int PlistId, int LedgerId, int i)
        {
            SalesItemsViewModel SalData = new SalesItemsViewModel();
            DataTable GetData1 = new DataTable();

            GetData1 = GetData.GetFMSalesOrderChildToConvert(ItemId, PlistId, LedgerId, 1);

            foreach (DataRow dr in GetData1.Rows)
            {
                SalData.Slno = i;
                SalData.ItemName = (string)dr["ItemName"];
                SalData.ItemId = Convert.ToInt32(dr["ItemId"].ToString());
                SalData.ItemBaseUnitId = (int)dr["UnitId"];
                SalData.ItemBaseUnitName = (string)dr["UnitName"];
                // The unit list holds the base unit followed by "OUTER" and "CASES"; Unit is then
                // set from the last sales input unit.
                SalData._InputUnitList.Add((string)dr["UnitName"]);
                
                SalData._InputUnitList.Add("OUTER");
                SalData._InputUnitList.Add("CASES");
                
                SalData.Unit = (string)dr["LastSInputUnit"];
                SalData.InputRate = Convert.ToDouble(dr["SelRate"]);
                SalData.MRP = Convert.ToDouble(dr["Mrp"]);
                SalData.ItemTaxConfId = (int)dr["TaxConfId"];
                SalData.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                SalData.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                SalData.OuterPerCase = (int)dr["OuterPerCase"];
                SalData.NosPerOuter = (int)dr["NosPerOuter"];
                SalData.MaintainBatch = (bool)dr["MaintainBatch"];
                SalData.MaintainPartNo = (bool)dr["MaintainPartNo"];
                SalData.MrpTax = (bool)dr["MrpTax"];
                SalData.MrpInclOfTax = (bool)dr["MrpIncTax"];
                SalData.TaxableInclusiveOfScheme = (bool)dr["TaxableInclusiveOfScheme"];
                // Uses transaction type "S", unlike the "P" default of GetTaxConf.
                SalData.TaxConf = GetTaxConf(LedgerId, SalData.ItemId, SalData.ItemTaxConfId, "S");
                SalData.BaseUnitRate = Convert.ToDouble(dr["DefaultSelRate"]);
                SalData.LineDiscountAmount = Convert.ToDouble(dr["DiscountAmt"]);
                SalData.LineDiscountPercent = Convert.ToDouble(dr["DiscountPer"]);
                SalData.AllowDecimalQty = (bool)dr["AllowDecimal"];
                SalData.OrdSeries = string.Empty;
                
                SalData.Stock = Convert.ToDouble(dr["StockBalance"]);
                SalData.Cost = Convert.ToDouble(dr["Cost"]);

            }

            return SalData;
        }

        /// <summary>
        /// Builds a command text from the arguments and asks PurchaseWindowTaxConf for the item's
        /// tax rows. For example, ledger 5, item 7, configuration 1 and type "S" give
        /// "GetItemTaxConfiguration 5, 7, 1,'S'". Only TransactionType is quoted.
        /// </summary>
        private DataTable GetTaxConf(int LedgerId = 0, int ItemID = 0, int TaxConfId = 1, string TransactionType = "P")
        {
            DataTable DT = new DataTable();
            DT = GetData.PurchaseWindowTaxConf("GetItemTaxConfiguration " + LedgerId.ToString() + ", " + ItemID.ToString()
                   + ", " + TaxConfId.ToString() + ",'" + TransactionType + "'");

            return DT;
        }

        /// <summary>
        /// Flattens each item model with a non-zero ItemId into one row carrying its entered,
        /// computed, pack, order and pricing fields, in the shape passed to SaveSalesOrder. Lines
        /// left at ItemId 0, such as those AddData found no settings for, are excluded here and in
        /// the save check.
        /// </summary>
        private DataTable GetItemDet(SalesItemsCollection SalesItems)
        {
            DataTable Dattble = new DataTable();
            var ed = from Pu in SalesItems
                             .AsEnumerable().Where(b => b.ItemId != 0)
                         select new
                         {
                             Slno = Pu.Slno,
                             ItemId = Pu.ItemId,
                             MRP = Pu.MRP,
                             Unit = Pu.Unit,
                             Qty = Pu.Qty,
                             InputRate = Pu.InputRate,
                             LineDiscountPercent = Pu.LineDiscountPercent,
                             LineDiscountAmount = Pu.LineDiscountAmount,
                             CashDiscPercentAmt = Pu.CashDiscPercentAmt,
                             LineSchemePercent = Pu.LineSchemePercent,
                             LineSchemeAmount = Pu.LineSchemeAmount,
                             ItemTotal = Pu.ItemTotal,
                             LineDiscountAmountTot = Pu.LineDiscountAmountTot,
                             LineSchemeAmountTot = Pu.LineSchemeAmountTot,
                             Taxable = Pu.Taxable,
                             TaxTot = Pu.TaxTot,
                             LineTotal = Pu.LineTotal,
                             SellinPriceOnLc = Pu.SellinPriceOnLc,
                             SellinPriceOnMrp = Pu.SellinPriceOnMrp,
                             ItemBaseUnitId = Pu.ItemBaseUnitId,
                             ItemTaxConfId = Pu.ItemTaxConfId,
                             SalesMargin = Pu.SalesMargin,
                             MarginOnMrp = Pu.MarginOnMrp,
                             OuterPerCase = Pu.OuterPerCase,
                             NosPerOuter = Pu.NosPerOuter,
                             MaintainBatch = Pu.MaintainBatch,
                             MaintainPartNo = Pu.MaintainPartNo,
                             MrpTax = Pu.MrpTax,
                             MrpInclOfTax = Pu.MrpInclOfTax,
                             OrdSeries = Pu.OrdSeries,
                             OrdVno = Pu.OrdVno,
                             OrdFinYear = Pu.OrdFinYear,
                             OrderMrp = Pu.OrderMrp,
                             OrderQty = Pu.OrderQty,
                             OrderRate = Pu.OrderRate,
                             OuterRate = Pu.OuterRate,
                             CaseRate = Pu.CaseRate,
                             BaseUnitRate = Pu.BaseUnitRate,
                             BaseUnitQty = Pu.BaseUnitQty,
                             OuterQty = Pu.OuterQty,
                             CaseQty = Pu.CaseQty,
                             TaxableInclusiveOfScheme = Pu.TaxableInclusiveOfScheme,
                             StockException = Pu.StockException,
                             CostException = Pu.CostException,
                             LandingCost = Pu.LandingCost,
                             FQty = Pu.FQty,
                             RplQty = Pu.RplQty,
                             PriceListId = Pu.PriceListId,
                             SchemeId = Pu.SchemeId,
                         };

            Dattble = Util.ToDataTable(ed.ToList());
            return Dattble;
        }

        /// <summary>
        /// Combines every item's tax rows into one table and projects the typed tax columns for
        /// saving. Cloning a fresh model's TaxConf copies only its schema, giving an empty table
        /// with matching columns. Each item's rows are merged into it. A row with DBNull in a
        /// value-typed column makes Field&lt;T&gt; throw.
        /// </summary>
        private DataTable GetItemTaxDet(SalesItemsCollection SalesItems)
        {
            DataTable ItemTaxDet = new DataTable();
            DataTable TempSetVat = new DataTable();

            SalesItemsViewModel SetVat = new SalesItemsViewModel();

            TempSetVat = SetVat.TaxConf.Clone();
            foreach (SalesItemsViewModel item in SalesItems)
            {
                TempSetVat.Merge(item.TaxConf);
            }

            var hjt = from Pj in TempSetVat.AsEnumerable()
                      select new
                      {
                          TaxComponentSlNo = Pj.Field<Int32>("TaxComponentSlNo"),
                          ItemId = Pj.Field<Int32>("ItemId"),
                          ItemSlno = Pj.Field<Int32>("ItemSlno"),
                          TaxComponentId = Pj.Field<Int32>("TaxComponentId"),
                          TaxComponentName = Pj.Field<string>("TaxComponentName"),
                          TaxComponentHashString = Pj.Field<string>("TaxComponentHashString"),
                          AssesableValueFormula = Pj.Field<string>("AssesableValueFormula"),
                          AssesablePercentage = Pj.Field<decimal>("AssesablePercentage"),
                          ComponentPercentage = Pj.Field<decimal>("ComponentPercentage"),
                          AssesableAmount = Pj.Field<decimal>("AssesableAmount"),
                          ComputedAmount = Pj.Field<decimal>("ComputedAmount"),
                          IsBaseTax = Pj.Field<bool>("IsBaseTax"),
                          IsTax = Pj.Field<bool>("IsTax"),
                          IsLedger = Pj.Field<bool>("IsLedger"),
                          IsDisplayed = Pj.Field<bool>("IsDisplayed"),
                          LedgerId = Pj.Field<Int32>("LedgerId"),
                      };

            ItemTaxDet = Util.ToDataTable(hjt.ToList());
            return ItemTaxDet;
        }

        /// <summary>
        /// Fills the order's item, taxable, tax, discount and scheme totals, each rounded to 2
        /// places. Displayed tax rows are grouped by ledger and summed. Rows with an amount, or
        /// that are ledgers, form the posting table, and the SALES ACCOUNT total and ledger total
        /// are derived from it. Surcharged account-head values are added, then the round-off and
        /// grand total are set. The account-head rows are appended to the result. When no tax row
        /// qualifies, an empty table is returned and the round-off and grand total are left
        /// untouched.
        /// </summary>
        private DataTable AccountTotalsCalc(SalesItemsCollection SalesItems, DataTable AccTotals, ref DataStructs.SaveSalesOrder SaveSalesOrder)
        {
            DataTable DistinctTax = new DataTable();
            DataTable GetLedger = new DataTable();
            DataTable TaxTable = new DataTable();

            double SalesBillLedgAmt = 0;
            double TotAmt = 0;
            double RndTmt = 0;
            double FinTmt = 0;

            SalesItemsViewModel SetVat = new SalesItemsViewModel();
            DistinctTax = SetVat.TaxConf.Clone();

            foreach (SalesItemsViewModel item in SalesItems)
            {
                DistinctTax.Merge(item.TaxConf);
            }

            SaveSalesOrder.ItemTotal = Math.Round(SalesItems.Sum(Pi => Pi.ItemTotal), 2);
            SaveSalesOrder.TaxAbleAmt = Math.Round(SalesItems.Sum(Pi => Pi.Taxable), 2);
            SaveSalesOrder.TaxTotal = Math.Round(SalesItems.Sum(Pi => Pi.TaxTot), 2);
            SaveSalesOrder.LineDiscountTotalAmt = Math.Round(SalesItems.Sum(Pi => Pi.LineDiscountAmountTot), 2);
            SaveSalesOrder.LineSchemeTotalAmt = Math.Round(SalesItems.Sum(Pi => Pi.LineSchemeAmountTot), 2);

            // Only displayed tax components count; rows are grouped by ledger id, component name
            // and ledger flag, and each group's ComputedAmount values are summed.
            var s = from b in DistinctTax.AsEnumerable().Where(b => b.Field<bool>("IsDisplayed").Equals(true))
                    group b by new { LedgerId = b.Field<Int32>("LedgerId"), LedgerName = b.Field<string>("TaxComponentName"), IsLedger = b.Field<bool>("IsLedger") } into g
                    select new { g, list = g.ToList() } into b
                    select new
                    {
                        LedgerId = b.g.Key.LedgerId,
                        LedgerName = b.g.Key.LedgerName,
                        IsLedger = b.g.Key.IsLedger,
                        MultipliedBy = 1,
                        Amount = b.list.Sum(x => x.Field<decimal>("ComputedAmount"))
                    }
                    ;

            TaxTable = new DataTable();
            TaxTable = Util.ToDataTable(s.ToList());

            GetLedger = new DataTable();
            if (TaxTable.Select("Amount > '0' or IsLedger=1").Count() > 0)
            {
                GetLedger = TaxTable.Select("Amount > '0' or IsLedger=1").CopyToDataTable();
                SaveSalesOrder.SalesAccountVal = Math.Round(Convert.ToDouble(GetLedger.Compute("Sum(Amount)", "LedgerName='SALES ACCOUNT'").ToString()), 2);
                // Only rows flagged IsLedger make up the bill's own ledger amount.
                SalesBillLedgAmt = Math.Round(Convert.ToDouble(GetLedger.Compute("Sum(Amount)", "IsLedger=1").ToString()), 2);

                if (AccTotals.Select().Count() > 0)
                {
                    // Surcharge amounts are derived from their parent ledgers' Amount, so they
                    // must be filled before FinalAmount is summed.
                    ComputeSubLedgerValues(AccTotals);
                    // FinalAmount becomes a computed column, so the sum below uses Amount times
                    // ValueConverter for each head with a non-zero LedgerId.
                    AccTotals.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
                    TotAmt = SalesBillLedgAmt + Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(FinalAmount)", "LedgerId<>0").ToString()), 2);
                }
                else
                    TotAmt = SalesBillLedgAmt + 0;

                // Round-off brings the total to a whole number: 1234.56 gives 0.44 and a grand
                // total of 1235, and 1234.40 gives -0.40. Math.Round rounds halves to even, so
                // 1234.50 gives -0.50 and 1234.
                RndTmt = Math.Round(Math.Round(TotAmt) - TotAmt, 2);
                SaveSalesOrder.RoundOff = RndTmt;
                FinTmt = TotAmt + RndTmt;
                SaveSalesOrder.GrandTotal = FinTmt;

                // Each posting row gets a zero TransId, 1 as PreviousLedgerValue, its own amount
                // as PreviousLedgerAmount, and no cash or cheque link.
                var Temp = from Pu in GetLedger.AsEnumerable()
                           select new
                           {
                               TransId = 0,
                               LedgerId = Pu.Field<Int32>("LedgerId"),
                               LedgerName = Pu.Field<string>("LedgerName"),
                               Amount = Pu.Field<decimal>("Amount"),
                               PreviousLedgerValue = Convert.ToDecimal(1),
                               PreviousLedgerAmount = Pu.Field<decimal>("Amount"),
                               IsCash = Convert.ToBoolean(0),
                               IsCheque = Convert.ToBoolean(0),
                               ChequeId = 0,
                               ChequeAmt = Convert.ToDecimal(0)
                           };

                GetLedger = Util.ToDataTable(Temp.ToList());

                // Merge appends the account-head rows and, by default, adds any of their columns
                // that the posting table lacks.
                GetLedger.Merge(AccTotals);
                
            }

            return GetLedger;
        }

        /// <summary>
        /// Sets the Amount of each account head flagged IsSurcharge to a percentage of its parent
        /// ledger's Amount, rounded to 2 places. Rows are done in Select order. A surcharge whose
        /// parent is itself a surcharge reads the parent's Amount as it stands at that point.
        /// </summary>
        private void ComputeSubLedgerValues(DataTable AccTotals)
        {
            if (AccTotals.Rows.Count != 0)
            {
                string SurchargeLedgers = "IsSurcharge = 1";

                DataRow[] filteredRows = AccTotals.Select(SurchargeLedgers);

                for (int i = 0; i < filteredRows.Length; i++)
                {
                    int SurChargeLedgerId = 0;
                    SurChargeLedgerId = Convert.ToInt32(filteredRows[i]["LedgerId"].ToString());
                    filteredRows[i]["Amount"] = Math.Round(GetSubLedgerVal(AccTotals, SurChargeLedgerId), 2);
                }
            }
        }

        /// <summary>
        /// Looks up the surcharge row by LedgerId, reads its parent ledger id and percentage, and
        /// returns that percentage of the parent's Amount, rounded to 2 places. For example, a
        /// parent Amount of 200 at 5 percent gives 10.00. First throws when either row is missing,
        /// and the (int) cast needs LedgerId to be an int column.
        /// </summary>
        private double GetSubLedgerVal(DataTable Dat, int LedgerId)
        {
            int PLedgId = 0;
            double Percentage = 0;
            DataRow row = Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(LedgerId)).First();
            PLedgId = Convert.ToInt32(row["SurchargeParentLedger"].ToString());
            Percentage = Convert.ToDouble(Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(LedgerId)).First()["SurchargePercent"].ToString());
            return Math.Round(Convert.ToDouble((Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(PLedgId)).First()["Amount"].ToString())) * Percentage / 100, 2);
        }
    }
}
