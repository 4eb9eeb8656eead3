/*
 * Copies master data, stock, configuration and sales orders from a source catalog to a destination
 * catalog, both on the server named by HorizonMainClass.SftInfo.ServerName. Each public Migrate
 * method passes a reader's result straight to a writer. A reader runs a procedure or SELECT on the
 * source and returns a filled DataTable, or logs an error and returns an empty one. A writer sends
 * that table as a table-valued parameter to a destination procedure through
 * SaveDataToDestinationDb, which commits or rolls back one transaction. Writer errors are logged
 * and rethrown, so the Migrate wrapper logs again and returns false. Sales orders are normalized
 * in the destination, rebuilt item by item, totalled and then saved one order at a time.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Linq;

namespace LanvoLor
{
    class SplitData
    {
        /// <summary>
        /// Shared helper for logging and table conversion. The Migrate wrappers log through it, and
        /// the LINQ projection helpers use its ToDataTable to turn anonymous-type lists into
        /// DataTables. Most catch blocks declare a local HUtil that is also named Util, and inside
        /// those blocks it hides this field.
        /// </summary>
        private HUtil Util = new HUtil();
        private string DbName = string.Empty;
        /// <summary>
        /// Returns false only when an exception escapes the nested calls. The read and save helpers
        /// log their own errors, and the save helpers then rethrow them.
        /// </summary>
        public bool MigrateItemMaster(string SourceDb, string DestinationDb, DateTime OpnDate, int Finyear)
        {
            bool Results = false;

            try
            {
                // The reader runs first, because it is an argument. If it fails, it logs and
                // returns an empty table instead of throwing, so the writer still runs with zero
                // rows and this method can still return true. OpnDate and Finyear reach the
                // procedure unchanged as @OpnDate and @FinYear.
                this.SaveItemMasteDetBulkImport(this.GetItemMasterFromSourceDb(SourceDb), DestinationDb, OpnDate, Finyear);
                Results = true;
            }
            catch (Exception Ex)
            {
                // The log source is the class's full name joined to this method's name with a
                // colon, for example LanvoLor.SplitData:MigrateItemMaster.
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                Results = false;
            }
            return Results;
        }
        /// <summary>
        /// Follows the same read-then-write pattern as MigrateItemMaster, but with no opening date
        /// or year. True means only that SaveItemBarCodeDetBulkImport returned without throwing, so
        /// an empty source read still gives true.
        /// </summary>
        public bool MigrateItemBarCode(string SourceDb, string DestinationDb)
        {
            bool Results = false;

            try
            {
                this.SaveItemBarCodeDetBulkImport(this.GetItemBarcodeFromSourceDb(SourceDb), DestinationDb);
                Results = true;
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                Results = false;
            }
            return Results;
        }

        /// <summary>
        /// Series rows are sent to ConvTransactionSeries in the destination. The series reader
        /// leaves CommandTimeout at its 30-second default, while most readers here set 0, meaning
        /// no limit. A source procedure that runs longer is logged as an error, and an empty table
        /// is saved instead.
        /// </summary>
        public bool MigrateTransactionSeries(string SourceDb, string DestinationDb)
        {
            bool Results = false;

            try
            {
                this.SaveSeriesBulkImport(this.GetSeriesDetFromSourceDb(SourceDb), DestinationDb);
                Results = true;
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                Results = false;
            }
            return Results;
        }

        /// <summary>
        /// Units come from a plain SELECT of UnitCode, UnitName and AllowDecimal. A structured
        /// parameter maps DataTable columns to dbo.UnitListTableType by position, so the order of
        /// the SELECT's columns must match that type.
        /// </summary>
        public bool MigrateUnitList(string SourceDb, string DestinationDb)
        {
            bool Results = false;

            try
            {
                this.TransferUnitList(this.GetUnitListFromSourceDb(SourceDb), DestinationDb);
                Results = true;
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                Results = false;
            }
            return Results;
        }

        /// <summary>
        /// Tax groups are read with a SELECT and saved through TransferKVatGroups. The returned
        /// columns go into dbo.KvatGrpTypeType by position, so the select list and the table type
        /// must agree column for column.
        /// </summary>
        public bool MigrateKVatGroups(string SourceDb, string DestinationDb)
        {
            bool Results = false;

            try
            {
                this.TransferKVatGroups(this.GetKVatGroupFromSourceDb(SourceDb), DestinationDb);
                Results = true;
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                Results = false;
            }
            return Results;
        }

        /// <summary>
        /// Users are copied with UserName, Password, IsAdministrator and IsTechSupport exactly as
        /// stored in the source sUsers table. Nothing here changes the password value before
        /// TransferUserList receives it.
        /// </summary>
        public bool MigrateUserList(string SourceDb, string DestinationDb)
        {
            bool Results = false;

            try
            {
                this.TransferUserList(this.GetUserListFromSourceDb(SourceDb), DestinationDb);
                Results = true;
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                Results = false;
            }
            return Results;
        }

        /// <summary>
        /// Configuration rows arrive with Parameter trimmed on the right by the SELECT and ordered
        /// by Discription. They go to TransferCompanyConfiguration as dbo.ConfigurationTableType.
        /// </summary>
        public bool MigrateCompanyConfig(string SourceDb, string DestinationDb)
        {
            bool Results = false;

            try
            {
                this.TransferCompanyConfiguration(this.GetCompanyConfigFromSourceDb(SourceDb), DestinationDb);
                Results = true;
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                Results = false;
            }
            return Results;
        }
        
        /// <summary>
        /// Screen rights come from the source procedure ExtractUserScreenRights and are written by
        /// TransferUserScreenRights. As with the other wrappers, a failed read still leads to a
        /// save of an empty table.
        /// </summary>
        public bool MigrateUserScreenRights(string SourceDb, string DestinationDb)
        {
            bool Results = false;

            try
            {
                this.TransferUserScreenRights(this.GetUserScreenRightsFromSourceDb(SourceDb), DestinationDb);
                Results = true;
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                Results = false;
            }
            return Results;
        }
     
        /// <summary>
        /// Special rights take the same path through ExtractUserSplRights and
        /// TransferUserSplRights. The method returns false only when the save throws.
        /// </summary>
        public bool MigrateUserSplRights(string SourceDb, string DestinationDb)
        {
            bool Results = false;

            try
            {
                this.TransferUserSplRights(this.GetUserSplRightsFromSourceDb(SourceDb), DestinationDb);
                Results = true;
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                Results = false;
            }
            return Results;
        }
        public bool MigrateItemPriceList(string SourceDb, string DestinationDb)
        {
            bool Results = false;

            try
            {
                // Both source reads run before the save, master first, because C# evaluates
                // arguments from left to right. Master and detail go into a single ImportPriceList
                // call, so they commit or roll back in the same transaction. A failed detail read
                // still sends the master rows, together with an empty detail table.
                this.SavePriceListBulkImport(this.GetPListMasterFromSourceDb(SourceDb),this.GetPListDetailsFromSourceDb(SourceDb), DestinationDb);
                Results = true;
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                Results = false;
            }
            return Results;
        }
        public bool MigrateItemBatchWiseStock(string SourceDb, string DestinationDb,DateTime OpnDate,int Finyear)
        {
            bool Results = false;

            try
            {
                // The opening date and financial year come from the caller, not from the source
                // rows. They are sent as separate scalar parameters next to the batch table.
                this.SaveItemBatchWiseStockDetBulkImport(this.GetItemBatchWiseStockFromSourceDb(SourceDb),DestinationDb,OpnDate,Finyear);
                Results = true;
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                Results = false;
            }
            return Results;
        }
        public bool MigrateItemWiseStock(string SourceDb, string DestinationDb, DateTime OpnDate, int Finyear)
        {
            bool Results = false;

            try
            {
                // Item-wise stock uses ImportItemWiseStockFromOldFirm with dbo.StockTransferType,
                // plus the caller's @FinYear and @OpnDate.
                this.SaveItemWiseStockDetBulkImport(this.GetItemWiseStockFromSourceDb(SourceDb), DestinationDb, OpnDate, Finyear);
                Results = true;
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                Results = false;
            }
            return Results;
        }
        public bool MigrateLedgerMaster(string SourceDb, string DestinationDb, DateTime OpnDate, int Finyear)
        {
            bool Results = false;

            try
            {
                // Ledger masters follow the item-master path: one table plus @FinYear, @OpnDate, a
                // fixed @UserId of 1 and an @MachineName of DATAMIGRATION.
                this.SaveLedgerMasteDetBulkImport(this.GetLedgerMasterFromSourceDb(SourceDb), DestinationDb, OpnDate, Finyear);
                Results = true;
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                Results = false;
            }
            return Results;
        }

        public bool MigrateTaxConfig(string SourceDb, string DestinationDb)
        {
            bool Results = false;

            try
            {
                // The tax reader returns a DataSet, and SaveTaxConfBulkImport reads Tables[0] to
                // Tables[3]. If the source procedure gives fewer than four result sets, or the
                // read failed and the DataSet is empty, the indexer throws inside the writer. The
                // writer logs and rethrows, and this method returns false.
                this.SaveTaxConfBulkImport(this.GetTaxConfFromSourceDb(SourceDb), DestinationDb);
                Results = true;
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                Results = false;
            }
            return Results;
        }

        /// <summary>
        /// Migrates every sales order found in the source, with one destination transaction per
        /// order. This method has no try/catch. A failure in a per-order step that doesn't catch,
        /// such as a master-field conversion or a missing discount row, leaves the method by
        /// exception and stops the loop. Failures inside SaveSalesOrder are logged and swallowed,
        /// so the loop goes on. When the loop finishes, the method returns true no matter how many
        /// orders were saved.
        /// </summary>
        public bool MigrateSalesOrderVouchers(string SourceDb,string DestinationDb)
        {
            DataStructs.SaveSalesOrder SalesSrct;
            SalesSrct = default(DataStructs.SaveSalesOrder);

            DataTable dtOrderNos = new DataTable();

            SalesItemsCollection Dci = new SalesItemsCollection();
            DataTable dtAmount = new DataTable();

            string sSeries = string.Empty;
            int iVno = 0;
            int iFinYear=0;
          
            dtOrderNos = GetSalesOrderssFromSourceDb(SourceDb);
            // Source masters first pass through ConvSalesOrderMaster in the destination, which
            // returns the rows this loop walks. Each normalized row must carry Series, Vno,
            // FinYear, BillDate, LedgerId, GodownId, SalesManId, DelManId, PriceListId and
            // Narration, because these are read by name below and in FillSalesMasterDet.
            DataTable dtNormalizedOrderMaster = this.GetNormalisedSalesOrderMaster(dtOrderNos,DestinationDb);

            foreach(DataRow drOrderMaster in dtNormalizedOrderMaster.Rows)
            {
                // The screen account heads are fetched again for every order because the
                // calculation changes this table in place. UpdateDiscAftTaxAmt writes an Amount,
                // ComputeSubLedgerValues rewrites the surcharge Amounts, and FinalAmount becomes
                // an expression column. Reusing one table across orders would carry these values
                // into the next order.
                DataTable dtScreenAcHalfs = GetScreenAccountHeads("SALES",DestinationDb);

                sSeries = drOrderMaster["Series"].ToString().Trim();
                // Series, Vno and FinYear together identify the order in the source and are used
                // to fetch its items. Convert.ToInt32 throws FormatException on blank or
                // non-numeric text, which ends the whole loop.
                iVno = Convert.ToInt32(drOrderMaster["Vno"].ToString().Trim());
                iFinYear = Convert.ToInt32(drOrderMaster["FinYear"].ToString().Trim());

                DataTable dtOrderDet = new DataTable();
                // Items are read from the source for this order only, then normalized by
                // ConvSalesOrderItems in the destination. An order with no normalized item rows is
                // skipped and nothing is saved for it.
                dtOrderDet = GetNormalisedSalesOrderItemDet(GetSalesOrderItemsFromSourceDb(SourceDb,sSeries,iVno, iFinYear),DestinationDb);

                if (dtOrderDet.Rows.Count > 0)
                {
                    SalesSrct = FillSalesMasterDet(drOrderMaster);

                    // The order's LedgerId is passed as the ledger for each item's tax lookup. The
                    // tax components therefore depend on the order's ledger as well as on the item
                    // and its TaxConfId.
                    Dci = GetSalesItemsCollection(dtOrderDet, DestinationDb, SalesSrct.LedgerId);
                    // Writes SalesSrct.DiscAftTaxAmt into the screen head named Disc AftTax Paid.
                    // First() throws when the destination returns no head with that LedgerName,
                    // and the exception ends the loop.
                    dtScreenAcHalfs = UpdateDiscAftTaxAmt(dtScreenAcHalfs, SalesSrct.DiscAftTaxAmt, "Disc AftTax Paid"); //Update Discount After Tax Amt
                    // Runs after the item collection is built. It sums the items into the header
                    // totals on SalesSrct, which is passed by ref, and returns the account rows to
                    // save. It returns an empty table when no tax component is kept, and that
                    // empty table is still passed to SaveSalesOrder.
                    dtAmount = SalesOrderAccountTotalsCalc(ref SalesSrct, dtScreenAcHalfs, Dci);
                    SalesSrct.SaveMode = "SAVE";

                    // GetSalesOrderItemDet drops lines whose ItemId is zero, and if no line
                    // remains the order is not saved. The item table is built once for this check
                    // and once more for the save.
                    if (this.GetSalesOrderItemDet(Dci).Rows.Count > 0)
                    {
                        this.SaveSalesOrder(SalesSrct, this.GetSalesOrderItemDet(Dci), this.GetSalesItemTaxDet(Dci),
                            dtAmount,DestinationDb);

                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Stamps the header with UserId 1 and MachineName DATAMIGRATION, turns each public header
        /// field into a parameter of the same name, adds the three detail tables and runs the
        /// SaveSalesOrder procedure in one transaction. It returns 0 both on success and on
        /// failure. On failure, SaveDataToDestinationDb logs, rolls back and rethrows; this method
        /// logs again and swallows the error, so the calling loop moves on to the next order.
        /// </summary>
        public int SaveSalesOrder(DataStructs.SaveSalesOrder SalesSrct, DataTable ItemDet, DataTable ItemTaxDet, DataTable PurchAccDet, string DestinationDbName)
        {
            SalesSrct.UserId = 1;
            SalesSrct.MachineName = "DATAMIGRATION";
            int ReturnValue = 0;

            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveSalesOrder";
                command.CommandType = CommandType.StoredProcedure;

                // Parameter names come from the header's field names with an @ prefix, so each
                // public field must match a parameter of the SaveSalesOrder procedure by name.
                this.GetStructToSqlCommand(SalesSrct, command);

                SqlParameter paramItemDet = new SqlParameter();
                paramItemDet.ParameterName = "@ItemDet";
                paramItemDet.SqlDbType = SqlDbType.Structured;
                // TypeName must name a user-defined table type in the destination database. A
                // structured parameter matches DataTable columns to the type's columns by
                // position, not by name, so the table from GetSalesOrderItemDet must line up with
                // this type.
                paramItemDet.TypeName = "dbo.tSalesOrderItemDetailType";
                paramItemDet.Direction = ParameterDirection.Input;
                paramItemDet.Value = ItemDet;
                command.Parameters.Add(paramItemDet);

                SqlParameter paramItemTaxDet = new SqlParameter();
                paramItemTaxDet.ParameterName = "@ItemTaxDet";
                paramItemTaxDet.SqlDbType = SqlDbType.Structured;
                // The tax table built by GetSalesItemTaxDet has to line up the same way with
                // dbo.tSalesOrderItemTaxDetailType.
                paramItemTaxDet.TypeName = "dbo.tSalesOrderItemTaxDetailType";
                paramItemTaxDet.Direction = ParameterDirection.Input;
                paramItemTaxDet.Value = ItemTaxDet;
                command.Parameters.Add(paramItemTaxDet);

                SqlParameter paramPurchAccDet = new SqlParameter();
                paramPurchAccDet.ParameterName = "@AccountDet";
                paramPurchAccDet.SqlDbType = SqlDbType.Structured;
                // The table from SalesOrderAccountTotalsCalc, with the bill-sundry rows followed
                // by the merged screen account heads, is sent here as @AccountDet.
                paramPurchAccDet.TypeName = "dbo.tSalesOrderAccountDetailType";
                paramPurchAccDet.Direction = ParameterDirection.Input;
                paramPurchAccDet.Value = PurchAccDet;
                command.Parameters.Add(paramPurchAccDet);

                SaveDataToDestinationDb(command, DestinationDbName);

                return ReturnValue;
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
                return 0;
            }
        }
        private DataTable GetSalesItemTaxDet(SalesItemsCollection SalesItems)
        {
            DataTable dtTaxConf = new DataTable();

            // Clone copies only the schema of an empty view model's TaxConf, which gives Merge a
            // typed table to append to. Each item's rows are appended in item order, and Merge
            // adds to the schema any extra columns those rows carry.
            dtTaxConf = new SalesItemsViewModel().TaxConf.Clone();

            foreach (SalesItemsViewModel Pi in SalesItems)
            {
                dtTaxConf.Merge(Pi.TaxConf);
            }

            DataTable ItemTaxDet = new DataTable();

            var QryTaxTrans =
                                   from b in dtTaxConf.AsEnumerable()
                                   select new { TaxComponentSlNo = b.Field<int>("TaxComponentSlNo"), ItemId = b.Field<int>("ItemId"), ItemSlno = b.Field<int>("ItemSlno"), TaxComponentId = b.Field<int>("TaxComponentId"), 
                                       TaxComponentName = b.Field<string>("TaxComponentName"), TaxComponentHashString = b.Field<string>("TaxComponentHashString"), 
                                       AssesableValueFormula = b.Field<string>("AssesableValueFormula"), AssesablePercentage = b.Field<decimal>("AssesablePercentage"),
                                       ComponentPercentage = b.Field<decimal>("ComponentPercentage"), AssesableAmount = b.Field<decimal>("AssesableAmount"),
                                       ComputedAmount = b.Field<decimal>("ComputedAmount"), IsBaseTax = b.Field<bool>("IsBaseTax"), IsTax = b.Field<bool>("IsTax"),
                                       IsLedger = b.Field<bool>("IsLedger"), IsDisplayed = b.Field<bool>("IsDisplayed"), LedgerId = b.Field<int>("LedgerId")};


            // The anonymous list becomes the DataTable that SaveSalesOrder passes as
            // dbo.tSalesOrderItemTaxDetailType.
            return Util.ToDataTable(QryTaxTrans.ToList());
        }
        private DataTable GetSalesOrderItemDet(SalesItemsCollection SalesItems)
        {
            DataTable dtItemsCollectionData = new DataTable();

            var QryItemTrans =
                                   from b in SalesItems.AsEnumerable()
                                   where b.ItemId != 0
                                   select new { Slno = b.Slno, ItemId = b.ItemId, MRP = b.MRP, Unit = b.Unit, Qty = b.Qty, InputRate = b.InputRate,
                                       LineDiscountPercent = b.LineDiscountPercent, LineDiscountAmount = b.LineDiscountAmount,
                                       CashDiscPercentAmt = b.CashDiscPercentAmt, LineSchemePercent = b.LineSchemePercent, LineSchemeAmount = b.LineSchemeAmount,
                                       ItemTotal = b.ItemTotal, LineDiscountAmountTot = b.LineDiscountAmountTot, LineSchemeAmountTot = b.LineSchemeAmountTot,
                                       Taxable = b.Taxable, TaxTot = b.TaxTot, LineTotal = b.LineTotal, SellinPriceOnLc = b.SellinPriceOnLc, SellinPriceOnMrp = b.SellinPriceOnMrp,
                                       ItemBaseUnitId = b.ItemBaseUnitId, ItemTaxConfId = b.ItemTaxConfId, SalesMargin = b.SalesMargin, MarginOnMrp = b.MarginOnMrp,
                                       OuterPerCase = b.OuterPerCase, NosPerOuter = b.NosPerOuter, MaintainBatch = b.MaintainBatch, MaintainPartNo = b.MaintainPartNo,
                                       MrpTax = b.MrpTax, MrpInclOfTax = b.MrpInclOfTax, OrdSeries = b.OrdSeries, OrdVno = b.OrdVno, OrdFinYear = b.OrdFinYear,
                                       OrderMrp = b.OrderMrp, OrderQty = b.OrderQty, OrderRate = b.OrderRate, OuterRate = b.OuterRate, CaseRate = b.CaseRate,
                                       BaseUnitRate = b.BaseUnitRate, BaseUnitQty = b.BaseUnitQty, OuterQty = b.OuterQty, CaseQty = b.CaseQty,
                                       TaxableInclusiveOfScheme = b.TaxableInclusiveOfScheme, StockException = b.StockException, CostException = b.CostException,
                                       LandingCost = b.LandingCost, FQty = b.FQty, RplQty = b.RplQty, PriceListId = b.PriceListId,SchemeId=b.SchemeId
                                   };

            return Util.ToDataTable(QryItemTrans.ToList());
        }
        private DataTable SalesOrderAccountTotalsCalc(ref DataStructs.SaveSalesOrder SaveSales, DataTable AccTotals, SalesItemsCollection SalesItems)
        {
            DataTable dtCompnentsTotals = new DataTable();
            SalesItemsViewModel pi = new SalesItemsViewModel();
            DataTable dtTaxConf;

            double dAmtInLedgerCurr = 0;
            double dAccAmtInLedgerCurr = 0;

            // The same clone-then-merge step as in GetSalesItemTaxDet, giving one table of every
            // item's tax component rows.
            dtTaxConf = pi.TaxConf.Clone();

            foreach (SalesItemsViewModel Pi in SalesItems)
                dtTaxConf.Merge(Pi.TaxConf);

            // Each header total is the sum over lines with a nonzero ItemId, rounded to 2 decimals.
            SaveSales.ItemTotal = Math.Round(SalesItems.Where(Pi => Pi.ItemId != 0).Sum(Pi => Pi.ItemTotal), 2);
            SaveSales.TaxAbleAmt = Math.Round(SalesItems.Where(Pi => Pi.ItemId != 0).Sum(Pi => Pi.Taxable), 2);
            SaveSales.TaxTotal = Math.Round(SalesItems.Where(Pi => Pi.ItemId != 0).Sum(Pi => Pi.TaxTot), 2);

            SaveSales.LineDiscountTotalAmt = Math.Round(SalesItems.Where(Pi => Pi.ItemId != 0).Sum(Pi => Pi.LineDiscountAmountTot), 2);
            SaveSales.LineSchemeTotalAmt = Math.Round(SalesItems.Where(Pi => Pi.ItemId != 0).Sum(Pi => Pi.LineSchemeAmountTot), 2);
            
            
            
            // Only displayed components are grouped, by LedgerId, TaxComponentName and IsLedger,
            // and their ComputedAmount values are summed. For example, two displayed rows with the
            // same key and amounts 5.00 and 7.50 become one row with Amount 12.50. ValueConverter
            // starts at 1 and FinalAmount at 0, and FinalAmount later becomes a computed column.
            var query = (from b in dtTaxConf.AsEnumerable().Where(b => b.Field<bool>("IsDisplayed").Equals(true))
                         group b by new { LedgerId = b.Field<Int32>("LedgerId"), LedgerName = b.Field<string>("TaxComponentName"), IsLedger = b.Field<bool>("IsLedger") } into g
                         select new { g, list = g.ToList() }).Select(b =>
                                new
                                {
                                    LedgerId = b.g.Key.LedgerId,
                                    LedgerName = b.g.Key.LedgerName,
                                    IsLedger = b.g.Key.IsLedger,
                                    ValueConverter = Convert.ToDecimal(1),
                                    Amount = b.list.Sum(x => x.Field<decimal>("ComputedAmount")),
                                    FinalAmount = Convert.ToDecimal(0),
                                }).ToList();

            dtCompnentsTotals = new DataTable();
            dtCompnentsTotals = Util.ToDataTable(query);

            // Select("") returns every row, so this only checks that at least one component group
            // exists before searching it.
            if (dtCompnentsTotals.Select("").Count() > 0)
            {
                // Flips the sign of the scheme total so it is subtracted in FinalAmount. For
                // example, a scheme of 50 becomes -50. When no component is named
                // LINESCHEMEAMOUNT, nothing is changed.
                DataRow drLineScheme = dtCompnentsTotals.AsEnumerable().Where(r => ((string)r["LedgerName"]).Equals("LINESCHEMEAMOUNT")).FirstOrDefault();
                if (drLineScheme != null)
                {
                    drLineScheme["ValueConverter"] = Convert.ToDecimal(-1);
                }
            }

            DataTable dtBillSundry = new DataTable();
            // Keeps components with a positive Amount, and keeps every ledger component even when
            // its amount is zero or negative. Non-ledger components at zero or below are dropped.
            // The string '0' is converted to the Amount column's type for the comparison.
            if (dtCompnentsTotals.Select("Amount > '0' or IsLedger=1").Count() > 0)
            {
                dtBillSundry = dtCompnentsTotals.Select("Amount > '0' or IsLedger=1").CopyToDataTable();
            
                // From here the table computes FinalAmount itself from Amount and ValueConverter.
                // A normal Amount of 12.50 gives 12.50, and the flipped scheme row with Amount 20
                // gives -20.
                dtBillSundry.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
            
                object SalesAccSum = dtBillSundry.Compute("Sum(FinalAmount)", "LedgerName='SALES ACCOUNT'");
                // Compute returns DBNull when no row is named SALES ACCOUNT, and that case is
                // mapped to 0. Otherwise the sum is rounded to 2 decimals.
                SaveSales.SalesAccountVal = SalesAccSum == DBNull.Value ? 0 : Math.Round(Convert.ToDouble(SalesAccSum.ToString()), 2);
            
                // The net amount of all ledger components, rounded to 2 decimals. The screen
                // account heads are added to this base below.
                dAmtInLedgerCurr = Math.Round(Convert.ToDouble(dtBillSundry.Compute("Sum(FinalAmount)", "IsLedger=1").ToString()), 2);
            
                // When the destination has no account heads for the screen, the account total is
                // the ledger component total alone.
                if (AccTotals.Select("").Count() > 0)
                {
                    // Surcharge amounts are filled in from their parent heads before the sum
                    // below, so that the total includes them.
                    this.ComputeSubLedgerValues(AccTotals);
           
                    AccTotals.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
          
                    // Adds the screen heads' FinalAmount, for rows with a nonzero LedgerId, to the
                    // component total. For example, components of 1000.00 and heads adding 34.56
                    // give 1034.56.
                    dAccAmtInLedgerCurr = dAmtInLedgerCurr + Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(FinalAmount)", "LedgerId<>0").ToString()), 2);
                }
                else
                {
                    dAccAmtInLedgerCurr = dAmtInLedgerCurr + 0;
                }
           
                // Rounds the account total to a whole number and stores the difference. Math.Round
                // rounds halves to even: 1034.56 becomes 1035, so RoundOff is 0.44 and GrandTotal
                // is 1035.00; 1034.50 becomes 1034, so RoundOff is -0.50 and GrandTotal is
                // 1034.00.
                SaveSales.RoundOff = Math.Round(Math.Round(dAccAmtInLedgerCurr) - dAccAmtInLedgerCurr, 2);
                SaveSales.GrandTotal = dAccAmtInLedgerCurr + SaveSales.RoundOff;
           
                // Reshapes the bill sundries into the account-detail layout. SerialNo, TransId and
                // Qty are set to zero and CashOnDelivery to false. IsLedger is written as false on
                // every row, whatever the component's own flag was.
                var qry =
                    from b in dtBillSundry.AsEnumerable()
                    select new { SerialNo = 0, LedgerId = (int)b.Field<Int32>("LedgerId"), LedgerName = b.Field<string>("LedgerName"),
                        Amount = b.Field<decimal>("Amount"), ValueConverter = b.Field<decimal>("ValueConverter"),
                        FinalAmount = b.Field<decimal>("FinalAmount"), CashOnDelivery = Convert.ToBoolean(0),
                        IsLedger = Convert.ToBoolean(0),TransId = 0,Qty=Convert.ToDecimal(0)};
                
                DataTable dtAmount = new DataTable();
                dtAmount = Util.ToDataTable(qry.ToList());

                // Appends the screen account head rows after the bill sundries. Merge matches
                // columns by name, and with its default schema action it adds any AccTotals column
                // that dtAmount lacks, so the head rows keep their own values in those columns.
                dtAmount.Merge(AccTotals);


                return dtAmount;
            }
            else {
                return new DataTable();
            }
        }

        /// <summary>
        /// Sets the Amount of each head flagged IsSurcharge to a percentage of its parent head's
        /// Amount, rounded to 2 decimals. Heads are handled in Select order, and each reads its
        /// parent's current Amount. A surcharge whose parent is itself a surcharge therefore
        /// depends on which of the two is updated first.
        /// </summary>
        private void ComputeSubLedgerValues(DataTable AccTotals)
        {
            if (AccTotals.Rows.Count > 0)
            {
                string Expr = "IsSurcharge = 1";
                DataRow[] foundRows;

                foundRows = AccTotals.Select(Expr);

                for (int i = 0; i < foundRows.Length; i++)
                {
                    int iLedgerId = 0;
                    iLedgerId = Convert.ToInt32(foundRows[i]["LedgerId"].ToString());
                    foundRows[i]["Amount"] = Math.Round(GetSubLedgerVal(AccTotals, iLedgerId), 2);
                }
            }
        }
        /// <summary>
        /// Finds the surcharge head by LedgerId, reads its SurchargeParentLedger and
        /// SurchargePercent, and returns the parent's Amount times the percent divided by 100. For
        /// example, a parent Amount of 200 and a percent of 2.5 give 5.00. First() throws if either
        /// ledger id is missing, and the (int) casts require LedgerId to be an Int32 column.
        /// </summary>
        private double GetSubLedgerVal(DataTable Dat, int LedgerId)
        {
            int PLedgId = 0;
            double rate = 0;
            DataRow dr;

            dr = Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(LedgerId)).First();
            PLedgId = Convert.ToInt32(dr["SurchargeParentLedger"].ToString());

            rate = Convert.ToDouble(Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(LedgerId)).First()["SurchargePercent"].ToString());

            return Math.Round(Convert.ToDouble(Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(PLedgId)).First()["Amount"].ToString()) * rate / 100, 2);
        }
        /// <summary>
        /// Sets Amount on the first row whose LedgerName equals the given name and returns the same
        /// table object, changed in place. First() throws InvalidOperationException when no row has
        /// that name.
        /// </summary>
        private DataTable UpdateDiscAftTaxAmt(DataTable AccDet, double Amt,string LedgerName)
        {
            DataTable dtAccDetNew = new DataTable();
            AccDet.AsEnumerable().Where(r => ((string)r["LedgerName"]).Equals(LedgerName)).First()["Amount"] = Amt;
            return AccDet;
        }
        /// <summary>
        /// Turns normalized item rows into view models numbered 1, 2, 3 in row order. Each model
        /// starts from the destination's item data and tax configuration, then takes MRP, quantity,
        /// rate, discount and scheme amounts and TaxConfId from the order row. Free and replacement
        /// quantities stay 0. CalculateValues runs only after all of these are set, so the derived
        /// line values use the order's figures.
        /// </summary>
        private SalesItemsCollection GetSalesItemsCollection(DataTable ChidDet,string DestDb,int SupId)
        {
            int i = 1;
            int ItemId = 0;
            double Qty = 0;
            double Mrp = 0;
            double FQty = 0;
            double RplQty = 0;
            double InputRate = 0;
            double LDiscAmt;
            double LSchAmt;
            SalesItemsCollection SalesItemsC = new SalesItemsCollection();
            SalesItemsViewModel SalesItems = new SalesItemsViewModel();

            foreach (DataRow drChild in ChidDet.Rows)
            {
                ItemId = Convert.ToInt32(drChild["ItemId"].ToString().Trim());
                Qty = Convert.ToDouble(drChild["Qty"].ToString().Trim());
                Mrp = Convert.ToDouble(drChild["MRP"].ToString().Trim());
                InputRate = Convert.ToDouble(drChild["InputRate"].ToString().Trim());
                // The order row's line totals, LineDiscountAmountTot and LineSchemeAmountTot, are
                // assigned below to the per-line inputs LineDiscountAmount and LineSchemeAmount.
                LDiscAmt = Convert.ToDouble(drChild["LineDiscountAmountTot"].ToString().Trim());
                LSchAmt =  Convert.ToDouble(drChild["LineSchemeAmountTot"].ToString().Trim());

                // SupId is the order's ledger, which SalesItemsVM uses for the tax lookup. Each
                // call returns a new model, so each entry in the collection is a separate object.
                SalesItems = this.SalesItemsVM(ItemId, i,DestDb,SupId);
                SalesItems.MRP = Mrp;
                SalesItems.Qty = Qty;
                SalesItems.InputRate = InputRate;
                SalesItems.FQty = FQty;
                SalesItems.RplQty = RplQty;
                SalesItems.LineDiscountAmount = LDiscAmt;
                SalesItems.LineSchemeAmount = LSchAmt;
                SalesItems.ItemTaxConfId = Convert.ToInt32(drChild["TaxConfId"].ToString().Trim());
                SalesItems.CalculateValues();
                i = i + 1;
                SalesItemsC.Add(SalesItems);

            }
            return SalesItemsC;
        }
        /// <summary>
        /// Builds one view model from the destination's salable-item query. If the query returns
        /// several rows, the last row's values remain, but the unit list gains three entries per
        /// row. If it returns no rows, the model comes back as newly constructed and Slno is never
        /// set.
        /// </summary>
        private SalesItemsViewModel SalesItemsVM(int Id,int i, string DestDb ,int SupId)
        {
            SalesItemsViewModel vm = new SalesItemsViewModel();
            DataTable dat = new DataTable();
            dat.Clear();

            foreach (DataRow dr in this.GetSalesItemDet(Id, DestDb).Rows)
            {
                vm.Slno = i;
                vm.ItemName = (string)dr["ItemName"];
                vm.ItemId = Convert.ToInt32(dr["ItemId"].ToString());
                // These direct casts require the exact column types, such as Int32, String and
                // Boolean. A DBNull or differently typed column throws InvalidCastException, which
                // leaves MigrateSalesOrderVouchers by exception.
                vm.ItemBaseUnitId = (int)dr["UnitId"];
                vm.ItemBaseUnitName = (string)dr["UnitName"];
                // The input units offered are the item's base unit name followed by the fixed
                // names OUTER and CASES.
                vm._InputUnitList.Add((string)dr["UnitName"]);
                vm._InputUnitList.Add("OUTER");
                vm._InputUnitList.Add("CASES");
                // The unit and rate start from the item's last sales input unit and selling rate.
                // GetSalesItemsCollection then overwrites InputRate and MRP with the order row's
                // values.
                vm.Unit = (string)dr["LastSInputUnit"];
                vm.InputRate = Convert.ToDouble(dr["SelRate"]);
                vm.MRP = Convert.ToDouble(dr["Mrp"]);
                vm.ItemTaxConfId = (int)dr["TaxConfId"];
                vm.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                vm.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                vm.OuterPerCase = (int)dr["OuterPerCase"];
                vm.NosPerOuter = (int)dr["NosPerOuter"];
                vm.MaintainBatch = (bool)dr["MaintainBatch"];
                vm.MaintainPartNo = (bool)dr["MaintainPartNo"];
                vm.MrpTax = (bool)dr["MrpTax"];
                vm.MrpInclOfTax = (bool)dr["MrpIncTax"];
                vm.TaxableInclusiveOfScheme = (bool)dr["TaxableInclusiveOfScheme"];
                // Tax configuration is fetched with transaction type "S" for the order's ledger,
                // the item and the item's destination TaxConfId, one query per item.
                vm.TaxConf = this.GetTaxConf(SupId, vm.ItemId, vm.ItemTaxConfId,"S",DestDb);
                vm.BaseUnitRate = Convert.ToDouble(dr["DefaultSelRate"]);
                vm.AllowDecimalQty = (bool)dr["AllowDecimal"];
                vm.OrdSeries = string.Empty;
                vm.Stock = Convert.ToDouble(dr["StockBalance"]);
                vm.Cost = Convert.ToDouble(dr["Cost"]);

            }
            return vm;
        }
        /// <summary>
        /// Runs GetSalableItemDET in the destination catalog, with the item id and fixed further
        /// arguments written into the command text. On error it logs and returns whatever was
        /// filled, possibly nothing, and SalesItemsVM reads that table as it stands.
        /// </summary>
        private DataTable GetSalesItemDet(int ItemId,string DestDb="")
        {
            DataTable DtItems = new DataTable();
            
            try
            {
                string ConStr =   "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + DestDb;

                string CmdText = "GetSalableItemDET " + ItemId.ToString() + ",1,24,1 ";

                using (SqlConnection ConAmount = new System.Data.SqlClient.SqlConnection(ConStr))
                {
                    ConAmount.Open();
                    SqlCommand CmdAmount = new SqlCommand(CmdText, ConAmount);
                    SqlDataAdapter DaItems = new SqlDataAdapter(CmdAmount);
                    // This is set after the adapter is created, which still takes effect because
                    // the adapter holds the same command object. A value of 0 removes the time
                    // limit.
                    CmdAmount.CommandTimeout = 0;
                    DaItems.Fill(DtItems);

                    ConAmount.Close();
                }

            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return DtItems;
        }
        private DataTable GetTaxConf(int LedgerId = 0, int ItemID = 0, int TaxConfId = 1, string TransactionType = "P",string DestDb="")
        {
            DataTable DtTaxConf = new DataTable();
            try
            {

                string ConStr = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + DestDb;
                string CmdText = "GetItemTaxConfiguration " + LedgerId.ToString() + ", " + ItemID.ToString() + ", " + TaxConfId.ToString() + ", @TransactionType";

                using (SqlConnection ConAmount = new System.Data.SqlClient.SqlConnection(ConStr))
                {
                    ConAmount.Open();
                    SqlCommand CmdAmount = new SqlCommand(CmdText, ConAmount);
                    CmdAmount.Parameters.AddWithValue("@TransactionType", (object)TransactionType ?? string.Empty);
                    SqlDataAdapter DaTaxConf = new SqlDataAdapter(CmdAmount);
                    CmdAmount.CommandTimeout = 0;
                    DaTaxConf.Fill(DtTaxConf);

                    ConAmount.Close();
                }

            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return DtTaxConf;
        }
        /// <summary>
        /// Copies the order header from a normalized master row and sets the other header fields to
        /// fixed values: SalesOrderId 0, VAT on MRP off, auto round-off on, no against-voucher
        /// reference, billing address 1 and no bill cash discount. Every value is read through
        /// ToString and Convert, so blank numeric or date text throws FormatException.
        /// </summary>
        private DataStructs.SaveSalesOrder FillSalesMasterDet(DataRow Dr)
        {
            DataStructs.SaveSalesOrder OrderMaster = new DataStructs.SaveSalesOrder();
            OrderMaster.SalesOrderId = 0;
            OrderMaster.Series = Dr["Series"].ToString().Trim();
            OrderMaster.Vno = Convert.ToInt32(Dr["Vno"].ToString().Trim());
            OrderMaster.FinYear = Convert.ToInt32(Dr["FinYear"].ToString().Trim());
            // The date is turned into text and parsed back using the current culture. This
            // round-trips as long as formatting and parsing run under the same culture.
            OrderMaster.BillDate = Convert.ToDateTime(Dr["BillDate"].ToString().Trim());
            OrderMaster.LedgerId = Convert.ToInt32(Dr["LedgerId"].ToString().Trim());
            OrderMaster.GodownId = Convert.ToInt32(Dr["GodownId"].ToString().Trim());
            OrderMaster.SalesmanId = Convert.ToInt32(Dr["SalesManId"].ToString().Trim());
            OrderMaster.DeliverymanId = Convert.ToInt32(Dr["DelManId"].ToString().Trim());
            OrderMaster.PriceListId = Convert.ToInt32(Dr["PriceListId"].ToString().Trim());
            OrderMaster.IsVatOnMrp = false;
            OrderMaster.AutoRoundOff = true;
            OrderMaster.Narration = Dr["Narration"].ToString().Trim();
            OrderMaster.AgnstSeries = "";
            OrderMaster.AgnstVno = 0;
            OrderMaster.AgnstFinYear = 0;
            OrderMaster.UseAdditionalInfoOnBill = false;
            OrderMaster.BillingAddressId = 1;
            OrderMaster.BillCashDiscPer = 0d;

            return OrderMaster;
        }
        private DataTable GetSalesOrderItemsFromSourceDb(string SourceDb, string Series,int Vno, int Finyear)
        {
            DataTable DtVouchers = new DataTable();

            try
            {
                string ConStr = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;
                string CmdText = "XportSalesOrderItemToNewFirm @Series," + Vno.ToString() + "," + Finyear.ToString();

                using (SqlConnection ConVouchers = new System.Data.SqlClient.SqlConnection(ConStr))
                {
                    ConVouchers.Open();
                    SqlCommand CmdVouchers = new SqlCommand(CmdText, ConVouchers);
                    CmdVouchers.Parameters.AddWithValue("@Series", (object)Series ?? string.Empty);
                    SqlDataAdapter DaVouchers = new SqlDataAdapter(CmdVouchers);
                    CmdVouchers.CommandTimeout = 0;
                    DaVouchers.Fill(DtVouchers);

                    ConVouchers.Close();
                }

            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return DtVouchers;
        }
        /// <summary>
        /// Sends the raw source item rows to ConvSalesOrderItems in the destination as
        /// dbo.SalesOrderItemsMigrateType and returns the procedure's result set. GetDataWithCmd
        /// logs and swallows errors raised while the procedure runs, so this catch only sees errors
        /// from building the command. Either way, the caller gets a table, possibly empty.
        /// </summary>
        private DataTable GetNormalisedSalesOrderItemDet(DataTable PurchaseItemDet, string DestinationDbName)
        {
            DataTable ExtractedData = new DataTable();

            try
            {

                SqlCommand command = new SqlCommand();
                command.CommandText = "ConvSalesOrderItems";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter paramPurchaseItemDet = new SqlParameter();
                paramPurchaseItemDet.ParameterName = "@SalesOrderItemToConvert";
                paramPurchaseItemDet.SqlDbType = SqlDbType.Structured;
                paramPurchaseItemDet.TypeName = "dbo.SalesOrderItemsMigrateType";
                paramPurchaseItemDet.Direction = ParameterDirection.Input;
                paramPurchaseItemDet.Value = PurchaseItemDet;
                command.Parameters.Add(paramPurchaseItemDet);

                ExtractedData = GetDataWithCmd(command, DestinationDbName);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return ExtractedData;
        }
        /// <summary>
        /// Lists all sales orders in the source through XportSalesOrderToNewFirm, with no
        /// arguments. A failure is logged and gives an empty table, and the migration then saves no
        /// orders.
        /// </summary>
        private DataTable GetSalesOrderssFromSourceDb(string SourceDb)
        {
            DataTable DtVouchers = new DataTable();

            try
            {
                string ConStr = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;
                string CmdText = "XportSalesOrderToNewFirm";
                using (SqlConnection ConVouchers = new System.Data.SqlClient.SqlConnection(ConStr))
                {
                    ConVouchers.Open();
                    SqlCommand CmdVouchers = new SqlCommand(CmdText, ConVouchers);
                    SqlDataAdapter DaVouchers = new SqlDataAdapter(CmdVouchers);
                    CmdVouchers.CommandTimeout = 0;
                    DaVouchers.Fill(DtVouchers);

                    ConVouchers.Close();
                }

            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return DtVouchers;
        }
        /// <summary>
        /// Takes the same normalization path as the item conversion, using ConvSalesOrderMaster and
        /// dbo.SalesOrderMasterMigrateType. The returned table drives the per-order loop.
        /// </summary>
        private DataTable GetNormalisedSalesOrderMaster(DataTable PurchaseMasterDet, string DestinationDbName)
        {
            DataTable ExtractedData = new DataTable();

            try
            {

                SqlCommand command = new SqlCommand();
                command.CommandText = "ConvSalesOrderMaster";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter paramPurchaseItemDet = new SqlParameter();
                paramPurchaseItemDet.ParameterName = "@SalesOrderMasterToConvert";
                paramPurchaseItemDet.SqlDbType = SqlDbType.Structured;
                paramPurchaseItemDet.TypeName = "dbo.SalesOrderMasterMigrateType";
                paramPurchaseItemDet.Direction = ParameterDirection.Input;
                paramPurchaseItemDet.Value = PurchaseMasterDet;
                command.Parameters.Add(paramPurchaseItemDet);

                ExtractedData = GetDataWithCmd(command, DestinationDbName);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return ExtractedData;
        }
        /// <summary>
        /// Reads the account heads configured for a screen, here "SALES", from the destination. No
        /// CommandTimeout is set, so the 30-second default applies. The returned table must carry
        /// LedgerName, Amount, ValueConverter, FinalAmount, LedgerId, IsSurcharge,
        /// SurchargeParentLedger and SurchargePercent, because the totals calculation reads them by
        /// name.
        /// </summary>
        private DataTable GetScreenAccountHeads(string ScreenName, string DestinationDb)
        {
            DataTable dtScreenAcHeads = new DataTable();
            try
            {

                string ConStr = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + DestinationDb;
                string CmdText = "GetScreenAccountHeads @ScreenName";

                using (SqlConnection ConDataGrid = new SqlConnection(ConStr))
                {
                    ConDataGrid.Open();
                    SqlCommand CmdDataGrid = new SqlCommand(CmdText, ConDataGrid);
                    CmdDataGrid.Parameters.AddWithValue("@ScreenName", (object)ScreenName ?? string.Empty);
                    SqlDataAdapter DaDataGrid = new SqlDataAdapter(CmdDataGrid);
                    DaDataGrid.Fill(dtScreenAcHeads);
                    ConDataGrid.Close();
                }

            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }

            return dtScreenAcHeads;
        }
        /// <summary>
        /// Projects item columns into a fixed list of typed fields. Field&lt;double&gt; is used for
        /// counts such as OuterPerCase and NosPerOuter and for TransId, so those columns must be
        /// non-null doubles, or the read throws InvalidCastException.
        /// </summary>
        private DataTable GetItemData(DataTable dt)
        {
           
          var QryItemTrans =
                                    from b in dt.AsEnumerable()
                                    select new
                                    {
                                        Itemcode = b.Field<string>("Itemcode"), ItemName = b.Field<string>("ItemName"), ShortName = b.Field<string>("ShortName"),
                                        PrintName = b.Field<string>("PrintName"), ThirdPartyName = b.Field<string>("ThirdPartyName"), Discription = b.Field<string>("Discription"),
                                        ItemGroupName = b.Field<string>("ItemGroupName"), ItemCatName = b.Field<string>("ItemCatName"), TaxConfName = b.Field<string>("TaxConfName"),
                                        TaxGrpName = b.Field<string>("TaxGrpName"), UnitName = b.Field<string>("UnitName"), NetWeight = b.Field<double>("NetWeight"),
                                        IsDrug = b.Field<bool>("IsDrug"), IsActive = b.Field<bool>("IsActive"), IsBlocked = b.Field<bool>("IsBlocked"),
                                        IsRawMaterial = b.Field<bool>("IsRawMaterial"), MRP = b.Field<double>("Mrp"), SalesMargin = b.Field<double>("SalesMargin"),
                                        MarginOnMRP = b.Field<double>("MarginOnMrp"), MinOrderQty = b.Field<double>("MinOrderQty"), MrpTax = b.Field<bool>("MrpTax"),
                                        MrpIncTax = b.Field<bool>("MrpIncTax"), MaintainBatch = b.Field<bool>("MaintainBatch"), MaintainPartNo = b.Field<bool>("MaintainPartNo"),
                                        IsSemiProcessed = b.Field<bool>("IsSemiProcessed"), IsFxdPriceList = b.Field<bool>("IsFxdPriceList"), IsService = b.Field<bool>("IsService"),
                                        UseEANForScanning = b.Field<bool>("UseEANForScanning"), EANCode = b.Field<string>("EANCode"), OuterPerCase = b.Field<double>("OuterPerCase"),
                                        NosPerOuter = b.Field<double>("NosPerOuter"), LastPurchaseRate = b.Field<double>("LastPurchaseRate"), LastSellingRate = b.Field<double>("LastSellingRate"),
                                        OpeningStock = b.Field<double>("OpeningStock"), DamagedStockBalance = b.Field<double>("DamagedStockBalance"), 
                                        FreeStockBalance = b.Field<double>("FreeStockBalance"), TransId = b.Field<double>("TransId")
                                    };

            return Util.ToDataTable(QryItemTrans.ToList());
        }
        /// <summary>
        /// Reads all items for migration with the source procedure XportToNewFirmItem. Like the
        /// other readers, it logs an error and returns whatever was filled instead of throwing. The
        /// resulting columns must fit dbo.ItemMasterDetType by position.
        /// </summary>
        private DataTable GetItemMasterFromSourceDb(string SourceDb)
        {
            DataTable DtItems = new DataTable();

            try
            {
                string ConStr = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;
                string CmdText = "XportToNewFirmItem";
                using (SqlConnection ConItems = new System.Data.SqlClient.SqlConnection(ConStr))
                {
                    ConItems.Open();
                    SqlCommand CmdItems = new SqlCommand(CmdText, ConItems);
                    CmdItems.CommandTimeout = 0;
                    SqlDataAdapter DaItems = new SqlDataAdapter(CmdItems);
                    DaItems.Fill(DtItems);

                    ConItems.Close();
                }

            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return DtItems;
        }
        /// <summary>
        /// The ledger counterpart of the item reader, using XportToNewFirmLedger. Its columns must
        /// fit dbo.LedgerMasterDetType by position.
        /// </summary>
        private DataTable GetLedgerMasterFromSourceDb(string SourceDb)
        {
            DataTable DtItems = new DataTable();

            try
            {
                string ConStr = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;
                string CmdText = "XportToNewFirmLedger";
                using (SqlConnection ConItems = new System.Data.SqlClient.SqlConnection(ConStr))
                {
                    ConItems.Open();
                    SqlCommand CmdItems = new SqlCommand(CmdText, ConItems);
                    CmdItems.CommandTimeout = 0;
                    SqlDataAdapter DaItems = new SqlDataAdapter(CmdItems);
                    DaItems.Fill(DtItems);

                    ConItems.Close();
                }

            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return DtItems;
        }
        /// <summary>
        /// Reads barcode rows from XportToNewFirmItemBarcode; their columns must fit
        /// dbo.ItemBarcodeType in the destination.
        /// </summary>
        private DataTable GetItemBarcodeFromSourceDb(string SourceDb)
        {
            DataTable DtItems = new DataTable();

            try
            {
                string ConStr = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;
                string CmdText = "XportToNewFirmItemBarcode";
                using (SqlConnection ConItems = new System.Data.SqlClient.SqlConnection(ConStr))
                {
                    ConItems.Open();
                    SqlCommand CmdItems = new SqlCommand(CmdText, ConItems);
                    CmdItems.CommandTimeout = 0;
                    SqlDataAdapter DaItems = new SqlDataAdapter(CmdItems);
                    DaItems.Fill(DtItems);

                    ConItems.Close();
                }

            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return DtItems;
        }
        /// <summary>
        /// Reads batch-level stock from XportToNewFirmItemBatchWiseStock; its columns must fit
        /// dbo.ItemBatchWiseStockType.
        /// </summary>
        private DataTable GetItemBatchWiseStockFromSourceDb(string SourceDb)
        {
            DataTable DtItems = new DataTable();

            try
            {
                string ConStr = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;
                string CmdText = "XportToNewFirmItemBatchWiseStock";
                using (SqlConnection ConItems = new System.Data.SqlClient.SqlConnection(ConStr))
                {
                    ConItems.Open();
                    SqlCommand CmdItems = new SqlCommand(CmdText, ConItems);
                    CmdItems.CommandTimeout = 0;
                    SqlDataAdapter DaItems = new SqlDataAdapter(CmdItems);
                    DaItems.Fill(DtItems);

                    ConItems.Close();
                }

            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return DtItems;
        }
        /// <summary>
        /// Reads item-level stock from XportToNewFirmItemStock; its columns must fit
        /// dbo.StockTransferType.
        /// </summary>
        private DataTable GetItemWiseStockFromSourceDb(string SourceDb)
        {
            DataTable DtItems = new DataTable();

            try
            {
                string ConStr = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;
                string CmdText = "XportToNewFirmItemStock";
                using (SqlConnection ConItems = new System.Data.SqlClient.SqlConnection(ConStr))
                {
                    ConItems.Open();
                    SqlCommand CmdItems = new SqlCommand(CmdText, ConItems);
                    CmdItems.CommandTimeout = 0;
                    SqlDataAdapter DaItems = new SqlDataAdapter(CmdItems);
                    DaItems.Fill(DtItems);

                    ConItems.Close();
                }

            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return DtItems;
        }
        private DataTable GetUnitListFromSourceDb(string SourceDb)
        {
            DataTable DtItems = new DataTable();

            try
            {
                string ConStr = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;
                string CmdText = "SELECT UnitCode,UnitName,AllowDecimal FROM mUnit";
                using (SqlConnection ConItems = new System.Data.SqlClient.SqlConnection(ConStr))
                {
                    ConItems.Open();
                    SqlCommand CmdItems = new SqlCommand(CmdText, ConItems);
                    CmdItems.CommandTimeout = 0;
                    SqlDataAdapter DaItems = new SqlDataAdapter(CmdItems);
                    DaItems.Fill(DtItems);

                    ConItems.Close();
                }

            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return DtItems;
        }
        private DataTable GetUserListFromSourceDb(string SourceDb)
        {
            DataTable DtItems = new DataTable();

            try
            {
                string ConStr = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;
                string CmdText = "SELECT UserName,Password,IsAdministrator,IsTechSupport FROM sUsers";
                using (SqlConnection ConItems = new System.Data.SqlClient.SqlConnection(ConStr))
                {
                    ConItems.Open();
                    SqlCommand CmdItems = new SqlCommand(CmdText, ConItems);
                    CmdItems.CommandTimeout = 0;
                    SqlDataAdapter DaItems = new SqlDataAdapter(CmdItems);
                    DaItems.Fill(DtItems);

                    ConItems.Close();
                }

            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return DtItems;
        }
        private DataTable GetKVatGroupFromSourceDb(string SourceDb)
        {
            DataTable DtItems = new DataTable();

            try
            {
                string ConStr = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;
                string CmdText = "SELECT TaxGrpCode,TaxGrpName,TaxPer,TaxGrpCode,TaxGrpCode FROM mItemTaxGrps";
                using (SqlConnection ConItems = new System.Data.SqlClient.SqlConnection(ConStr))
                {
                    ConItems.Open();
                    SqlCommand CmdItems = new SqlCommand(CmdText, ConItems);
                    CmdItems.CommandTimeout = 0;
                    SqlDataAdapter DaItems = new SqlDataAdapter(CmdItems);
                    DaItems.Fill(DtItems);

                    ConItems.Close();
                }

            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return DtItems;
        }

        private DataTable GetCompanyConfigFromSourceDb(string SourceDb)
        {
            DataTable DtItems = new DataTable();

            try
            {
                string ConStr = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;
                string CmdText = "SELECT RTRIM(Parameter) As Parameter,ParVal,Discription FROM sConfiguration ORDER BY Discription";
                using (SqlConnection ConItems = new System.Data.SqlClient.SqlConnection(ConStr))
                {
                    ConItems.Open();
                    SqlCommand CmdItems = new SqlCommand(CmdText, ConItems);
                    CmdItems.CommandTimeout = 0;
                    SqlDataAdapter DaItems = new SqlDataAdapter(CmdItems);
                    DaItems.Fill(DtItems);

                    ConItems.Close();
                }

            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return DtItems;
        }
        /// <summary>
        /// Special rights are produced by the source procedure ExtractUserSplRights. A failure is
        /// logged and gives an empty table for TransferUserSplRights.
        /// </summary>
        private DataTable GetUserSplRightsFromSourceDb(string SourceDb)
        {
            DataTable DtItems = new DataTable();

            try
            {
                string ConStr = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;
                string CmdText = "ExtractUserSplRights";
                using (SqlConnection ConItems = new System.Data.SqlClient.SqlConnection(ConStr))
                {
                    ConItems.Open();
                    SqlCommand CmdItems = new SqlCommand(CmdText, ConItems);
                    CmdItems.CommandTimeout = 0;
                    SqlDataAdapter DaItems = new SqlDataAdapter(CmdItems);
                    DaItems.Fill(DtItems);

                    ConItems.Close();
                }

            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return DtItems;
        }
        /// <summary>
        /// Screen rights are produced by the source procedure ExtractUserScreenRights, and errors
        /// are handled the same way as for the special rights.
        /// </summary>
        private DataTable GetUserScreenRightsFromSourceDb(string SourceDb)
        {
            DataTable DtItems = new DataTable();

            try
            {
                string ConStr = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;
                string CmdText = "ExtractUserScreenRights";
                using (SqlConnection ConItems = new System.Data.SqlClient.SqlConnection(ConStr))
                {
                    ConItems.Open();
                    SqlCommand CmdItems = new SqlCommand(CmdText, ConItems);
                    CmdItems.CommandTimeout = 0;
                    SqlDataAdapter DaItems = new SqlDataAdapter(CmdItems);
                    DaItems.Fill(DtItems);

                    ConItems.Close();
                }

            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return DtItems;
        }
        /// <summary>
        /// Reads price list headers on their own. MigrateItemPriceList pairs them with the entries
        /// from GetPListDetailsFromSourceDb in a single save.
        /// </summary>
        private DataTable GetPListMasterFromSourceDb(string SourceDb)
        {
            DataTable DtItems = new DataTable();

            try
            {
                string ConStr = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;
                string CmdText = "XportToNewFirmPriceListMaster";
                using (SqlConnection ConItems = new System.Data.SqlClient.SqlConnection(ConStr))
                {
                    ConItems.Open();
                    SqlCommand CmdItems = new SqlCommand(CmdText, ConItems);
                    CmdItems.CommandTimeout = 0;
                    SqlDataAdapter DaItems = new SqlDataAdapter(CmdItems);
                    DaItems.Fill(DtItems);

                    ConItems.Close();
                }

            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return DtItems;
        }
        private DataTable GetPListDetailsFromSourceDb(string SourceDb)
        {
            DataTable DtItems = new DataTable();

            try
            {
                string ConStr = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;
                string CmdText = "XportToNewFirmPriceDet";
                using (SqlConnection ConItems = new System.Data.SqlClient.SqlConnection(ConStr))
                {
                    ConItems.Open();
                    SqlCommand CmdItems = new SqlCommand(CmdText, ConItems);
                    CmdItems.CommandTimeout = 0;
                    SqlDataAdapter DaItems = new SqlDataAdapter(CmdItems);
                    DaItems.Fill(DtItems);

                    ConItems.Close();
                }

            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return DtItems;
        }
        /// <summary>
        /// Reads the transaction series through XportSeriesToNewFirm, whose columns must fit
        /// dbo.SeriesMigrateType.
        /// </summary>
        private DataTable GetSeriesDetFromSourceDb(string SourceDb)
        {
            DataTable DtItems = new DataTable();

            try
            {
                string ConStr = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;
                string CmdText = "XportSeriesToNewFirm";
                using (SqlConnection ConItems = new System.Data.SqlClient.SqlConnection(ConStr))
                {
                    ConItems.Open();
                    SqlCommand CmdItems = new SqlCommand(CmdText, ConItems);
                    SqlDataAdapter DaItems = new SqlDataAdapter(CmdItems);
                    DaItems.Fill(DtItems);
                    ConItems.Close();
                }

            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return DtItems;
        }
        /// <summary>
        /// Fills a DataSet with every result set of ExtractTaxConfiguration. SqlDataAdapter names
        /// them Table, Table1, Table2 and so on, in order, and SaveTaxConfBulkImport relies on that
        /// order for its four parameters. On error it logs and returns the DataSet as filled so
        /// far.
        /// </summary>
        public DataSet GetTaxConfFromSourceDb(string SourceDb)
        {
            DataSet dsTaxConf = new DataSet();
            string ConStr = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;
            string CmdText = "ExtractTaxConfiguration";

            try
            {
                using (SqlConnection ConItems = new System.Data.SqlClient.SqlConnection(ConStr))
                {
                    ConItems.Open();
                    SqlCommand CmdItems = new SqlCommand(CmdText, ConItems);
                    CmdItems.CommandTimeout = 0;
                    SqlDataAdapter DaItems = new SqlDataAdapter(CmdItems);
                    DaItems.Fill(dsTaxConf);

                    ConItems.Close();
                }

            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return dsTaxConf;
        }
        /// <summary>
        /// The writers from here on share one shape. Each builds a stored-procedure command with a
        /// structured parameter whose TypeName is a destination table type, adds any scalar
        /// parameters and runs the command through SaveDataToDestinationDb. A failure there is
        /// logged there, logged again here, rethrown and logged once more by the Migrate wrapper
        /// before it returns false.
        /// </summary>
        private void SaveItemBatchWiseStockDetBulkImport(DataTable ItemMasterDet, string DestinationDbName,DateTime OpnDate,int Finyear)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "ImportBatchWiseStockFromOldFirm";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter paramItemMasterDet = new SqlParameter();
                paramItemMasterDet.ParameterName = "@BatchDet";
                paramItemMasterDet.SqlDbType = SqlDbType.Structured;
                paramItemMasterDet.TypeName = "dbo.ItemBatchWiseStockType";
                paramItemMasterDet.Direction = ParameterDirection.Input;
                paramItemMasterDet.Value = ItemMasterDet;
                command.Parameters.Add(paramItemMasterDet);

                SqlParameter paramFinyear = new SqlParameter();
                paramFinyear.ParameterName = "@FinYear";
                paramFinyear.SqlDbType = SqlDbType.Int;
                paramFinyear.Direction = ParameterDirection.Input;
                paramFinyear.Value = Finyear;
                command.Parameters.Add(paramFinyear);

                SqlParameter paramOpnDate = new SqlParameter();
                paramOpnDate.ParameterName = "@OpnDate";
                // SqlDbType.Date sends only the date part of OpnDate, so any time of day is
                // dropped.
                paramOpnDate.SqlDbType = SqlDbType.Date;
                paramOpnDate.Direction = ParameterDirection.Input;
                paramOpnDate.Value = OpnDate;
                command.Parameters.Add(paramOpnDate);

                SaveDataToDestinationDb(command, DestinationDbName);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                throw;
            }
        }
        private void SaveItemWiseStockDetBulkImport(DataTable ItemMasterDet, string DestinationDbName, DateTime OpnDate, int Finyear)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "ImportItemWiseStockFromOldFirm";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter paramItemMasterDet = new SqlParameter();
                paramItemMasterDet.ParameterName = "@StockDet";
                paramItemMasterDet.SqlDbType = SqlDbType.Structured;
                paramItemMasterDet.TypeName = "dbo.StockTransferType";
                paramItemMasterDet.Direction = ParameterDirection.Input;
                paramItemMasterDet.Value = ItemMasterDet;
                command.Parameters.Add(paramItemMasterDet);

                SqlParameter paramFinyear = new SqlParameter();
                paramFinyear.ParameterName = "@FinYear";
                paramFinyear.SqlDbType = SqlDbType.Int;
                paramFinyear.Direction = ParameterDirection.Input;
                paramFinyear.Value = Finyear;
                command.Parameters.Add(paramFinyear);

                SqlParameter paramOpnDate = new SqlParameter();
                paramOpnDate.ParameterName = "@OpnDate";
                paramOpnDate.SqlDbType = SqlDbType.Date;
                paramOpnDate.Direction = ParameterDirection.Input;
                paramOpnDate.Value = OpnDate;
                command.Parameters.Add(paramOpnDate);

                SaveDataToDestinationDb(command, DestinationDbName);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                throw;
            }
        }

        /// <summary>
        /// Sends only the barcode table; no date, year or user parameters are added.
        /// </summary>
        private void SaveItemBarCodeDetBulkImport(DataTable ItemMasterDet, string DestinationDbName)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "ImportBarcodeFromOldFirm";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter paramItemMasterDet = new SqlParameter();
                paramItemMasterDet.ParameterName = "@BarcodeDet";
                paramItemMasterDet.SqlDbType = SqlDbType.Structured;
                paramItemMasterDet.TypeName = "dbo.ItemBarcodeType";
                paramItemMasterDet.Direction = ParameterDirection.Input;
                paramItemMasterDet.Value = ItemMasterDet;
                command.Parameters.Add(paramItemMasterDet);

                SaveDataToDestinationDb(command, DestinationDbName);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                throw;
            }
        }
        /// <summary>
        /// The transfer writers that follow differ only in procedure name, parameter name and table
        /// type. Each passes exactly one structured parameter and nothing else.
        /// </summary>
        private void TransferCompanyConfiguration(DataTable ItemMasterDet, string DestinationDbName)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "TransferCompanyConfiguration";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter paramItemMasterDet = new SqlParameter();
                paramItemMasterDet.ParameterName = "@ConfData";
                paramItemMasterDet.SqlDbType = SqlDbType.Structured;
                paramItemMasterDet.TypeName = "dbo.ConfigurationTableType";
                paramItemMasterDet.Direction = ParameterDirection.Input;
                paramItemMasterDet.Value = ItemMasterDet;
                command.Parameters.Add(paramItemMasterDet);

                SaveDataToDestinationDb(command, DestinationDbName);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                throw;
            }
        }
        private void TransferKVatGroups(DataTable ItemMasterDet, string DestinationDbName)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "TransferKVatGroups";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter paramItemMasterDet = new SqlParameter();
                paramItemMasterDet.ParameterName = "@KvatGrp";
                paramItemMasterDet.SqlDbType = SqlDbType.Structured;
                paramItemMasterDet.TypeName = "dbo.KvatGrpTypeType";
                paramItemMasterDet.Direction = ParameterDirection.Input;
                paramItemMasterDet.Value = ItemMasterDet;
                command.Parameters.Add(paramItemMasterDet);

                SaveDataToDestinationDb(command, DestinationDbName);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                throw;
            }
        }
        private void TransferUnitList(DataTable ItemMasterDet, string DestinationDbName)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "TransferUnitList";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter paramItemMasterDet = new SqlParameter();
                paramItemMasterDet.ParameterName = "@UnitList";
                paramItemMasterDet.SqlDbType = SqlDbType.Structured;
                paramItemMasterDet.TypeName = "dbo.UnitListTableType";
                paramItemMasterDet.Direction = ParameterDirection.Input;
                paramItemMasterDet.Value = ItemMasterDet;
                command.Parameters.Add(paramItemMasterDet);

                SaveDataToDestinationDb(command, DestinationDbName);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                throw;
            }
        }
        private void TransferUserList(DataTable ItemMasterDet, string DestinationDbName)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "TransferUserList";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter paramItemMasterDet = new SqlParameter();
                paramItemMasterDet.ParameterName = "@Users";
                paramItemMasterDet.SqlDbType = SqlDbType.Structured;
                paramItemMasterDet.TypeName = "dbo.UsersTransferTableType";
                paramItemMasterDet.Direction = ParameterDirection.Input;
                paramItemMasterDet.Value = ItemMasterDet;
                command.Parameters.Add(paramItemMasterDet);

                SaveDataToDestinationDb(command, DestinationDbName);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                throw;
            }
        }
        private void TransferUserScreenRights(DataTable ItemMasterDet, string DestinationDbName)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "TransferUserScreenRights";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter paramItemMasterDet = new SqlParameter();
                paramItemMasterDet.ParameterName = "@UserScreenRights";
                paramItemMasterDet.SqlDbType = SqlDbType.Structured;
                paramItemMasterDet.TypeName = "dbo.UserScreenRightTransferTableType";
                paramItemMasterDet.Direction = ParameterDirection.Input;
                paramItemMasterDet.Value = ItemMasterDet;
                command.Parameters.Add(paramItemMasterDet);

                SaveDataToDestinationDb(command, DestinationDbName);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                throw;
            }
        }
        private void TransferUserSplRights(DataTable ItemMasterDet, string DestinationDbName)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "TransferUserSplRights";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter paramItemMasterDet = new SqlParameter();
                paramItemMasterDet.ParameterName = "@UserSplRights";
                paramItemMasterDet.SqlDbType = SqlDbType.Structured;
                paramItemMasterDet.TypeName = "dbo.UserSplRightTransferTableType";
                paramItemMasterDet.Direction = ParameterDirection.Input;
                paramItemMasterDet.Value = ItemMasterDet;
                command.Parameters.Add(paramItemMasterDet);

                SaveDataToDestinationDb(command, DestinationDbName);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                throw;
            }
        }
        /// <summary>
        /// Master and detail tables travel in one command, so ImportPriceList gets both in the same
        /// transaction, and a failure rolls both back.
        /// </summary>
        private void SavePriceListBulkImport(DataTable PriceListMaster, DataTable PriceListDet, string DestinationDbName)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "ImportPriceList";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter paramMaster = new SqlParameter();
                paramMaster.ParameterName = "@PriceMaster";
                paramMaster.SqlDbType = SqlDbType.Structured;
                paramMaster.TypeName = "dbo.PListMasterType";
                paramMaster.Direction = ParameterDirection.Input;
                paramMaster.Value = PriceListMaster;
                command.Parameters.Add(paramMaster);

                SqlParameter paramDet = new SqlParameter();
                paramDet.ParameterName = "@PriceDet";
                paramDet.SqlDbType = SqlDbType.Structured;
                paramDet.TypeName = "dbo.PListEntryType";
                paramDet.Direction = ParameterDirection.Input;
                paramDet.Value = PriceListDet;
                command.Parameters.Add(paramDet);

                SaveDataToDestinationDb(command, DestinationDbName);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                throw;
            }
        }
        /// <summary>
        /// Maps the four result sets of the source tax extract, by position, to four structured
        /// parameters. Tables[0] goes to the tax type, [1] to the components, [2] to the
        /// configurations and [3] to the configuration details. Tables[n] throws
        /// IndexOutOfRangeException when the DataSet holds fewer tables, and that is logged and
        /// rethrown like any other failure.
        /// </summary>
        private void SaveTaxConfBulkImport(DataSet TaxConfDet, string DestinationDbName)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveTaxConfBulkImport";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter paramTaxConfTransferTaxType = new SqlParameter();
                paramTaxConfTransferTaxType.ParameterName = "@TaxConfTransferTaxType";
                paramTaxConfTransferTaxType.SqlDbType = SqlDbType.Structured;
                paramTaxConfTransferTaxType.TypeName = "dbo.TaxConfTransferTypeTaxType";
                paramTaxConfTransferTaxType.Direction = ParameterDirection.Input;
                paramTaxConfTransferTaxType.Value = TaxConfDet.Tables[0];
                command.Parameters.Add(paramTaxConfTransferTaxType);

                SqlParameter paramTaxConfTransferTaxConfComponents = new SqlParameter();
                paramTaxConfTransferTaxConfComponents.ParameterName = "@TaxConfTransferTaxConfComponents";
                paramTaxConfTransferTaxConfComponents.SqlDbType = SqlDbType.Structured;
                paramTaxConfTransferTaxConfComponents.TypeName = "dbo.TaxConfTransferTypeTaxConfComponents";
                paramTaxConfTransferTaxConfComponents.Direction = ParameterDirection.Input;
                paramTaxConfTransferTaxConfComponents.Value = TaxConfDet.Tables[1];
                command.Parameters.Add(paramTaxConfTransferTaxConfComponents);

                SqlParameter paramTaxConfTransferTaxConfiguration = new SqlParameter();
                paramTaxConfTransferTaxConfiguration.ParameterName = "@TaxConfTransferTaxConfiguration";
                paramTaxConfTransferTaxConfiguration.SqlDbType = SqlDbType.Structured;
                paramTaxConfTransferTaxConfiguration.TypeName = "dbo.TaxConfTransferTypeTaxConfiguration";
                paramTaxConfTransferTaxConfiguration.Direction = ParameterDirection.Input;
                paramTaxConfTransferTaxConfiguration.Value = TaxConfDet.Tables[2];
                command.Parameters.Add(paramTaxConfTransferTaxConfiguration);

                SqlParameter paramTaxConfTransferTaxConfDetail = new SqlParameter();
                paramTaxConfTransferTaxConfDetail.ParameterName = "@TaxConfTransferTaxConfDetail";
                paramTaxConfTransferTaxConfDetail.SqlDbType = SqlDbType.Structured;
                paramTaxConfTransferTaxConfDetail.TypeName = "dbo.TaxConfTransferTypeTaxConfDetail";
                paramTaxConfTransferTaxConfDetail.Direction = ParameterDirection.Input;
                paramTaxConfTransferTaxConfDetail.Value = TaxConfDet.Tables[3];
                command.Parameters.Add(paramTaxConfTransferTaxConfDetail);

                SaveDataToDestinationDb(command, DestinationDbName);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                throw;
            }
        }
        private void SaveItemMasteDetBulkImport(DataTable ItemMasterDet, string DestinationDbName,DateTime OpnDate, int Finyear)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveItemMasteDetBulkImport";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter paramFinYear = new SqlParameter();
                paramFinYear.ParameterName = "@FinYear";
                paramFinYear.SqlDbType = SqlDbType.Int;
                paramFinYear.Direction = ParameterDirection.Input;
                paramFinYear.Value = Finyear;
                command.Parameters.Add(paramFinYear);

                SqlParameter paramOpnDate = new SqlParameter();
                paramOpnDate.ParameterName = "@OpnDate";
                paramOpnDate.SqlDbType = SqlDbType.Date;
                paramOpnDate.Direction = ParameterDirection.Input;
                paramOpnDate.Value = OpnDate;
                command.Parameters.Add(paramOpnDate);

                SqlParameter paramItemMasterDet = new SqlParameter();
                paramItemMasterDet.ParameterName = "@ItemMasterDet";
                paramItemMasterDet.SqlDbType = SqlDbType.Structured;
                paramItemMasterDet.TypeName = "dbo.ItemMasterDetType";
                paramItemMasterDet.Direction = ParameterDirection.Input;
                paramItemMasterDet.Value = ItemMasterDet;
                command.Parameters.Add(paramItemMasterDet);

                SqlParameter paramUserId = new SqlParameter();
                paramUserId.ParameterName = "@UserId";
                paramUserId.SqlDbType = SqlDbType.Int;
                paramUserId.Direction = ParameterDirection.Input;
                paramUserId.Value = 1;
                command.Parameters.Add(paramUserId);


                SqlParameter paramMachineName = new SqlParameter();
                paramMachineName.ParameterName = "@MachineName";
                paramMachineName.SqlDbType = SqlDbType.VarChar;
                paramMachineName.Direction = ParameterDirection.Input;
                paramMachineName.Value = "DATAMIGRATION";
                command.Parameters.Add(paramMachineName);

                SaveDataToDestinationDb(command, DestinationDbName);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                throw;
            }
        }

        /// <summary>
        /// The ledger writer, with the same scalar parameters as the item-master writer.
        /// </summary>
        private void SaveLedgerMasteDetBulkImport(DataTable LedgerMasterDet, string DestinationDbName, DateTime OpnDate, int Finyear)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveLedgerMasteDetBulkImport";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter paramFinYear = new SqlParameter();
                paramFinYear.ParameterName = "@FinYear";
                paramFinYear.SqlDbType = SqlDbType.Int;
                paramFinYear.Direction = ParameterDirection.Input;
                paramFinYear.Value = Finyear;
                command.Parameters.Add(paramFinYear);

                SqlParameter paramOpnDate = new SqlParameter();
                paramOpnDate.ParameterName = "@OpnDate";
                paramOpnDate.SqlDbType = SqlDbType.Date;
                paramOpnDate.Direction = ParameterDirection.Input;
                paramOpnDate.Value = OpnDate;
                command.Parameters.Add(paramOpnDate);

                SqlParameter paramItemMasterDet = new SqlParameter();
                paramItemMasterDet.ParameterName = "@LedgerMasterDet";
                paramItemMasterDet.SqlDbType = SqlDbType.Structured;
                paramItemMasterDet.TypeName = "dbo.LedgerMasterDetType";
                paramItemMasterDet.Direction = ParameterDirection.Input;
                paramItemMasterDet.Value = LedgerMasterDet;
                command.Parameters.Add(paramItemMasterDet);

                SqlParameter paramUserId = new SqlParameter();
                paramUserId.ParameterName = "@UserId";
                paramUserId.SqlDbType = SqlDbType.Int;
                paramUserId.Direction = ParameterDirection.Input;
                paramUserId.Value = 1;
                command.Parameters.Add(paramUserId);


                SqlParameter paramMachineName = new SqlParameter();
                paramMachineName.ParameterName = "@MachineName";
                paramMachineName.SqlDbType = SqlDbType.VarChar;
                paramMachineName.Direction = ParameterDirection.Input;
                paramMachineName.Value = "DATAMIGRATION";
                command.Parameters.Add(paramMachineName);

                SaveDataToDestinationDb(command, DestinationDbName);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                throw;
            }
        }

        /// <summary>
        /// Series rows go to ConvTransactionSeries as dbo.SeriesMigrateType, in one transaction
        /// like the other writers.
        /// </summary>
        private void SaveSeriesBulkImport(DataTable SeriesMasterDet, string DestinationDbName)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "ConvTransactionSeries";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter paramItemMasterDet = new SqlParameter();
                paramItemMasterDet.ParameterName = "@SeriesToConvert";
                paramItemMasterDet.SqlDbType = SqlDbType.Structured;
                paramItemMasterDet.TypeName = "dbo.SeriesMigrateType";
                paramItemMasterDet.Direction = ParameterDirection.Input;
                paramItemMasterDet.Value = SeriesMasterDet;
                command.Parameters.Add(paramItemMasterDet);

                SaveDataToDestinationDb(command, DestinationDbName);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                throw;
            }
        }
        /// <summary>
        /// Runs a single command in its own transaction: it commits on success and rolls back on
        /// failure. The error is logged and then rethrown to the caller.
        /// </summary>
        private static void SaveDataToDestinationDb(SqlCommand command,string DestinationDbName)
        {
            // Opens a new connection to the destination catalog on each call and disposes it at
            // the end of the using block. Disposing the connection also rolls back any transaction
            // still open.
            using (SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection("Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + DestinationDbName))
            {
                sqlConn.Open();
                // The transaction is started and assigned to the command before execution, because
                // SqlClient refuses to run a command on a connection with a pending transaction
                // unless the command's Transaction property is set.
                System.Data.SqlClient.SqlTransaction transaction = sqlConn.BeginTransaction("SaveData");
                command.Connection = sqlConn;
                command.Transaction = transaction;
                try
                {
                    // A value of 0 removes the command time limit for the import.
                    command.CommandTimeout = 0;
                    command.ExecuteNonQuery();
                    transaction.Commit();
                }
                catch (Exception e)
                {
                     HUtil Util = new HUtil();
                     Util.ErrLogger(e.Message.ToString(), MethodBase.GetCurrentMethod().Name, true);

                    // Attempt to roll back the transaction.
                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception ex2)
                    {
                        // This catch block will handle any errors that may have occurred
                        // on the server that would cause the rollback to fail, such as
                        // a closed connection.
                        Util.ErrLogger(ex2.Message.ToString(), "SaveData.SaveDataSqlTransaction : RollBack Error Msg", true);
                    }
                    throw;
                }
            }
        }
        /// <summary>
        /// Runs a command that returns rows inside a transaction on the destination catalog and
        /// returns them in a table named RetData. Unlike SaveDataToDestinationDb, it does not
        /// rethrow. An error is logged, the transaction is rolled back and whatever rows were
        /// filled are returned. The transaction makes any writes by the conversion procedure commit
        /// together with the fetch.
        /// </summary>
        public DataTable GetDataWithCmd(SqlCommand command, string DestinationDbName)
        {
            DataTable ReturnData = new DataTable("RetData");

            using (SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection("Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + DestinationDbName))
            {

                sqlConn.Open();
                System.Data.SqlClient.SqlTransaction transaction = sqlConn.BeginTransaction("FetchData");
                command.Connection = sqlConn;
                command.Transaction = transaction;
                try
                {
                    command.CommandTimeout = 0;
                    SqlDataAdapter da = new SqlDataAdapter(command);
                    // Fill runs the command under the transaction set above and reads its first
                    // result set into ReturnData.
                    da.Fill(ReturnData);
                    transaction.Commit();

                }
                catch (Exception e)
                {
                    HUtil Util = new HUtil();
                    Util.ErrLogger(e.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);

                    // Attempt to roll back the transaction.
                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception ex2)
                    {
                        // This catch block will handle any errors that may have occurred
                        // on the server that would cause the rollback to fail, such as
                        // a closed connection.
                        Util.ErrLogger(ex2.Message.ToString(), "SaveData.SaveDataSqlTransaction : RollBack Error Msg", true);
                    }
                }
            }
            return ReturnData;
        }
        /// <summary>
        /// Adds one parameter for each public instance field of the given object. The parameter is
        /// named @ plus the field name, typed by getFldType and given the field's current value.
        /// Properties and non-public fields are skipped. GetFields does not promise an order, which
        /// does no harm here because stored procedure parameters are matched by name. The method
        /// returns the same command it was given.
        /// </summary>
        private System.Data.SqlClient.SqlCommand GetStructToSqlCommand(object DataStr, System.Data.SqlClient.SqlCommand StructToCommand)
        {
            foreach (FieldInfo fld in DataStr.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                StructToCommand.Parameters.Add(this.getFldName(fld), this.getFldType(fld)).Value = fld.GetValue(DataStr);
            }
            return StructToCommand;
        }
        private string getFldName(FieldInfo Fld)
        {
            string getFldNameRet = "";
            getFldNameRet = Fld.Name.ToString();
            getFldNameRet = "@" + getFldNameRet.Trim();
            return getFldNameRet;
        }
        /// <summary>
        /// Maps a field's CLR type to a SqlDbType by the full type name returned from
        /// FieldType.ToString: String to NVarChar, Int32 to Int, Double to Decimal, Boolean to Bit
        /// and DateTime to DateTime. Any other type falls back to NVarChar, including nullable
        /// types, whose names read like System.Nullable`1[System.Int32].
        /// </summary>
        private SqlDbType getFldType(FieldInfo Fld)
        {
            SqlDbType getFldTypeRet = SqlDbType.NVarChar;
            string Type = "";
            Type = Fld.FieldType.ToString().Trim();
            if (Type == "System.String")
            {
                getFldTypeRet = SqlDbType.NVarChar;
            }
            else if (Type == "System.Int32")
            {
                getFldTypeRet = SqlDbType.Int;
            }
            else if (Type == "System.Double")
            {
                // Doubles go out typed as Decimal, so a value such as 12.5 reaches the procedure
                // as a decimal parameter, not a float.
                getFldTypeRet = SqlDbType.Decimal;
            }
            else if (Type == "System.Boolean")
            {
                getFldTypeRet = SqlDbType.Bit;
            }
            else if (Type == "System.DateTime")
            {
                getFldTypeRet = SqlDbType.DateTime;
            }
            return getFldTypeRet;
        }



    }
}
