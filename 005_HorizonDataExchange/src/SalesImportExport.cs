/*
 * Moves sales bills from source DataTables into a destination SQL Server database, one bill at a
 * time. Bill headers are first sent through the ConvSalesMaster procedure. Each bill's item rows
 * are then picked out by Series and Vno, sent through ConvSalesItemDet, and built into item view
 * models that carry item master data and tax configuration. From those items the code works out
 * header totals, round-off and account lines. The SaveSales procedure then receives the scalar
 * header fields plus three table-valued parameters. Each database call opens its own connection to
 * HorizonMainClass.SftInfo.ServerName, and most methods log failures through HUtil.ErrLogger
 * instead of throwing, so callers get empty tables back.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using LanvoLor;

namespace HorizonDataExchange
{
    /// <summary>
    /// Holds no per-bill state between calls, apart from the Util helper. Each bill's tables and
    /// structs are local to one pass of the MigrateSalesVouchers loop.
    /// </summary>
    public class SalesImportExport
    {
        /// <summary>
        /// Serves two purposes: error logging, and converting anonymous-type lists into DataTables
        /// through ToDataTable. Some catch blocks create their own HUtil instead of using this one.
        /// </summary>
        HUtil Util = new HUtil();

        /// <summary>
        /// The books registered in the Horizon database, for the import's book list, with each
        /// book's database (DbName) and financial year (FinYrCd).
        /// </summary>
        public DataTable GetBookDet()
        {
            DataTable dt = new DataTable();
            try
            {
                // Always reads the catalog named Horizon. Every other query in this class connects
                // to the destination catalog passed in by the caller.
                string MyConnectionString = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=DB_PASSWORD_PLACEHOLDER;Initial Catalog=Horizon";

                using (SqlConnection MyCon = new SqlConnection(MyConnectionString))
                {
                    MyCon.Open();
                    SqlDataAdapter da = new SqlDataAdapter("SELECT company,FirmName,DbName,FinYrCd FROM mCompany", MyCon);
                    da.Fill(dt);
                    MyCon.Close();
                }
            }
            catch (Exception e)
            {
                // The error is logged and not rethrown, so the caller gets the table as it stands:
                // with no columns or rows if the failure came before Fill.
                Util.ErrLogger(e.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
            }
            return dt;
        }

        #region Sales Migrate

        /// <summary>
        /// Drives the whole migration: normalise the headers, then for each normalised header
        /// gather its items, build the struct and item collection, compute totals and account
        /// lines, and save. Nothing in this method catches exceptions, so a parse error or a
        /// First() with no match in a helper stops the loop, and bills already saved stay
        /// committed. Returns true whenever the loop finishes.
        /// </summary>
        public bool MigrateSalesVouchers(DataTable BillMastDet, DataTable BillItemChildDet, string DestinationDb, int FinYear)
        {
            DataTable dtRelationResults = new DataTable();
            // FinYear is stamped on every header row before normalisation. The loop then walks the
            // rows that ConvSalesMaster returns, not the raw source rows.
            DataTable SalMastDatTable = GetNormalisedSalesMaster(GetSalesBillMasterDetFromSourceDt(BillMastDet, FinYear), DestinationDb);
            foreach (DataRow Dr in SalMastDatTable.Rows)
            {
                DataStructs.SaveSales SalesSrct;
                SalesSrct = new DataStructs.SaveSales();

                SalesItemsCollection SalesItems = new SalesItemsCollection();

                DataTable dtSetAccounts = new DataTable();

                // The account heads are fetched again for every bill. UpdateDiscAftTaxAmt and
                // ComputeSubLedgerValues write into this table, so one bill's amounts do not carry
                // over into the next.
                DataTable MyAccountDet = GetScreenAccountHeads("SALES", DestinationDb);

                string strSeries = string.Empty;
                int IntVno = 0;
                DataTable dtSalesItemDet = new DataTable();

                strSeries = Dr["Series"].ToString().Trim();
                // Convert.ToInt32 throws on a blank or non-numeric Vno, and no catch here stops
                // that from ending the run.
                IntVno = Convert.ToInt32(Dr["Vno"].ToString().Trim());

                // The raw item rows are matched on Series and Vno only; FinYear is copied in but
                // not compared. They are then normalised in the destination database.
                dtSalesItemDet = GetNormalisedSalesItemDet(GetSalesBillsItemsFromSourceDt(BillItemChildDet, strSeries, IntVno, FinYear), DestinationDb);

                // A bill whose items normalise to no rows is skipped without saving or logging.
                if (dtSalesItemDet.Rows.Count > 0)
                {
                    SalesSrct.SaveMode = "SAVE";

                    // This call replaces the whole struct, so the SaveMode that reaches SaveSales
                    // comes from the row's SaveMode column.
                    SalesSrct = FillSalesMasterDet(Dr);
                    // The bill's LedgerId is passed as SupId, so tax configuration is looked up
                    // for this customer ledger and each item.
                    SalesItems = GetSalesItemsCollection(dtSalesItemDet, DestinationDb, SalesSrct.LedgerId);
                    // Throws if the account heads have no row whose LedgerName is exactly "Disc
                    // AftTax Paid", and nothing in this loop catches it.
                    MyAccountDet = UpdateDiscAftTaxAmt(MyAccountDet, SalesSrct.DiscAftTaxAmt, "Disc AftTax Paid");

                    // The struct is passed by ref, so its totals, SalesAccountVal, RoundOff and
                    // GrandTotal are set before it is saved. The returned table becomes the
                    // @AccountDet parameter.
                    dtSetAccounts = SalesAccountTotalsCalc(ref SalesSrct, MyAccountDet, SalesItems);

                    // Saving only goes ahead when at least one item has a nonzero ItemId, because
                    // GetSalesItemDet filters the rest out. The tax table is built from every item
                    // without that filter.
                    if (GetSalesItemDet(SalesItems).Rows.Count != 0)
                    {
                        SaveSales(SalesSrct, GetSalesItemDet(SalesItems), GetSalesItemTaxDet(SalesItems), dtSetAccounts, DestinationDb);
                    }
                }


            }
            return true;
        }


        /// <summary>
        /// UserId and MachineName are set on the struct before its members are turned into
        /// parameters, so every migrated bill is saved under user 1 and the machine name
        /// DATAMIGRATION.
        /// </summary>
        private int SaveSales(DataStructs.SaveSales SalesSrct, DataTable ItemDet, DataTable ItemTaxDet, DataTable PurchAccDet, string DestinationDbName)
        {
            SalesSrct.UserId = 1;
            SalesSrct.MachineName = "DATAMIGRATION";

            int IRetVal = 0;

            try
            {
                SqlCommand MySqlCommand = new SqlCommand();

                // The scalar parameters come from the struct's members by name. Their names must
                // match the SaveSales procedure's parameters, because nothing here checks them.
                MySqlCommand.CommandText = "SaveSales";
                MySqlCommand.CommandType = CommandType.StoredProcedure;
                //---------
                GetStructToSqlCommand(SalesSrct, MySqlCommand);


                //--------- Table Parameters

                SqlParameter pItemDet = new SqlParameter();
                // Table-valued parameters built from a DataTable are matched to the SQL table type
                // by column position. The column order of the projection in GetSalesItemDet must
                // therefore match dbo.tSalesItemDetailType.
                pItemDet.ParameterName = "@ItemDet";
                pItemDet.SqlDbType = SqlDbType.Structured;
                pItemDet.TypeName = "dbo.tSalesItemDetailType";
                pItemDet.Direction = ParameterDirection.Input;
                pItemDet.Value = ItemDet;
                MySqlCommand.Parameters.Add(pItemDet);

                SqlParameter pItemTaxDet = new SqlParameter();
                pItemTaxDet.ParameterName = "@ItemTaxDet";
                pItemTaxDet.SqlDbType = SqlDbType.Structured;
                pItemTaxDet.TypeName = "dbo.tSalesItemTaxDetailType";
                pItemTaxDet.Direction = ParameterDirection.Input;
                pItemTaxDet.Value = ItemTaxDet;
                MySqlCommand.Parameters.Add(pItemTaxDet);

                SqlParameter pAccountDet = new SqlParameter();
                pAccountDet.ParameterName = "@AccountDet";
                pAccountDet.SqlDbType = SqlDbType.Structured;
                pAccountDet.TypeName = "dbo.tSalesAccountDetailType";
                pAccountDet.Direction = ParameterDirection.Input;
                // Receives the combined account table from SalesAccountTotalsCalc, including the
                // appended account-head rows.
                pAccountDet.Value = PurchAccDet;
                MySqlCommand.Parameters.Add(pAccountDet);

                // Each bill is committed in its own transaction. A failure in one bill is rolled
                // back and logged inside SaveDataToDestinationDb, and the loop carries on with the
                // next bill.
                SaveDataToDestinationDb(MySqlCommand, DestinationDbName);

                return IRetVal;
            }
            catch (Exception e)
            {
                // Catches failures that happen while the command is being built, such as a member
                // type AddPropertyParameters cannot handle. These are logged, and 0 is returned.
                HUtil Hu1 = new HUtil();
                Hu1.ErrLogger(e.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg");
                return 0;
            }
        }


        /// <summary>
        /// Flattens the item view models into the row layout of dbo.tSalesItemDetailType. Items
        /// with ItemId 0 are dropped. sOrdId, sOrdTrnId and sDeptId are always 0 or empty because
        /// no sales order is linked during migration.
        /// </summary>
        private DataTable GetSalesItemDet(SalesItemsCollection SalesItems)
        {
            DataTable dt = new DataTable();
            var Join2 = from a in SalesItems.AsEnumerable() where a.ItemId != 0
                        select new
                        {
                            // Do not reorder these members. The property order becomes the column
                            // order, and the table type matches columns by position.
                            a.Slno,
                            a.ItemId,
                            a.MRP,
                            a.Unit,
                            a.Qty,
                            a.InputRate,
                            a.LineDiscountPercent,
                            a.LineDiscountAmount,
                            a.LineSchemePercent,
                            a.CashDiscPercentAmt,
                            a.LineSchemeAmount,
                            a.ItemTotal,
                            a.LineDiscountAmountTot,
                            a.LineSchemeAmountTot,
                            a.Taxable,
                            a.TaxTot,
                            a.LineTotal,
                            a.SellinPriceOnLc,
                            a.SellinPriceOnMrp,
                            a.ItemBaseUnitId,
                            a.ItemTaxConfId,
                            a.SalesMargin,
                            a.MarginOnMrp,
                            a.OuterPerCase,
                            a.NosPerOuter,
                            a.MaintainBatch,
                            a.MaintainPartNo,
                            a.MrpTax,
                            a.MrpInclOfTax,
                            a.OrdSeries,
                            a.OrdVno,
                            a.OrdFinYear,
                            a.OrderMrp,
                            a.OrderQty,
                            a.OrderRate,
                            a.OuterRate,
                            a.CaseRate,
                            a.BaseUnitRate,
                            a.BaseUnitQty,
                            a.OuterQty,
                            a.CaseQty,
                            a.TaxableInclusiveOfScheme,
                            a.StockException,
                            a.CostException,
                            a.LandingCost,
                            a.FQty,
                            a.RplQty,
                            a.PriceListId,
                            a.SchemeId,
                            sOrdId = 0,
                            sOrdTrnId = 0,
                            sDeptId = string.Empty,
                            a.BatchId,
                            a.IsReverseCharge
                        };
            // The list becomes a DataTable through the shared helper, so column names and types
            // follow the anonymous type's properties.
            dt = Util.ToDataTable(Join2.ToList());
            return dt;
        }


        /// <summary>
        /// Collects every item's tax component rows into one table shaped for
        /// dbo.tSalesItemTaxDetailType. Unlike the item table, rows from items with ItemId 0 are
        /// kept.
        /// </summary>
        private DataTable GetSalesItemTaxDet(SalesItemsCollection SalesItems)
        {
            DataTable dtItemTaxdetail = new DataTable();
            SalesItemsViewModel SIvm = new SalesItemsViewModel();
            // Clone copies only the schema of a fresh view model's TaxConf, so the merged table
            // starts empty but has the same columns as each item's TaxConf.
            dtItemTaxdetail = SIvm.TaxConf.Clone();

            foreach (SalesItemsViewModel item in SalesItems)
            {
                // Merge adds each item's tax rows to the combined table, one item after another in
                // collection order.
                dtItemTaxdetail.Merge(item.TaxConf);
            }

            DataTable dtResult = new DataTable();

            var Join2 = from r in dtItemTaxdetail.AsEnumerable()
                        select new
                        {
                            // Field<int>, Field<decimal> and Field<bool> throw on DBNull, so every
                            // one of these columns must be filled in the tax configuration the
                            // procedure returns. Their order again fixes the table type's column
                            // order.
                            TaxComponentSlNo = r.Field<int>("TaxComponentSlNo"),
                            ItemId = r.Field<int>("ItemId"),
                            ItemSlno = r.Field<int>("ItemSlno"),
                            TaxComponentId = r.Field<int>("TaxComponentId"),
                            TaxComponentName = r.Field<string>("TaxComponentName"),
                            TaxComponentHashString = r.Field<string>("TaxComponentHashString"),
                            AssesableValueFormula = r.Field<string>("AssesableValueFormula"),
                            AssesablePercentage = r.Field<decimal>("AssesablePercentage"),
                            ComponentPercentage = r.Field<decimal>("ComponentPercentage"),
                            AssesableAmount = r.Field<decimal>("AssesableAmount"),
                            ComputedAmount = r.Field<decimal>("ComputedAmount"),
                            IsBaseTax = r.Field<bool>("IsBaseTax"),
                            IsTax = r.Field<bool>("IsTax"),
                            IsLedger = r.Field<bool>("IsLedger"),
                            IsDisplayed = r.Field<bool>("IsDisplayed"),
                            LedgerId = r.Field<int>("LedgerId")
                        };

            dtResult = Util.ToDataTable(Join2.ToList());
            return dtResult;
        }


        /// <summary>
        /// Works out the bill's ledger lines from the items' displayed tax components, sets the
        /// header money fields on the ref struct, and returns those lines merged with the screen's
        /// account heads. The header totals are set even when no line passes the filter below.
        /// SalesAccountVal, RoundOff and GrandTotal are set only when at least one line passes.
        /// </summary>
        private DataTable SalesAccountTotalsCalc(ref DataStructs.SaveSales SaveSales, DataTable AccTotals, SalesItemsCollection SalesItems)
        {
            DataTable dtCombinAccTotals = new DataTable();
            SalesItemsViewModel SIvm = new SalesItemsViewModel();
            DataTable dtTaxdetail;
            // As in GetSalesItemTaxDet, an empty clone collects every item's TaxConf rows so they
            // can be grouped in a single query.
            dtTaxdetail = SIvm.TaxConf.Clone();

            foreach (SalesItemsViewModel item in SalesItems)
            {
                dtTaxdetail.Merge(item.TaxConf);
            }

            // The header totals are the sums over items with a nonzero ItemId, rounded to 2 places. They are assigned through
            // the ref parameter, so the caller's struct receives them.
            SaveSales.ItemTotal = Math.Round(SalesItems.Where(Pi => Pi.ItemId != 0).Sum(Pi => Pi.ItemTotal), 2);
            SaveSales.TaxAbleAmt = Math.Round(SalesItems.Where(Pi => Pi.ItemId != 0).Sum(Pi => Pi.Taxable), 2);
            SaveSales.TaxTotal = Math.Round(SalesItems.Where(Pi => Pi.ItemId != 0).Sum(Pi => Pi.TaxTot), 2);
            SaveSales.LineDiscountTotalAmt = Math.Round(SalesItems.Where(Pi => Pi.ItemId != 0).Sum(Pi => Pi.LineDiscountAmountTot), 2);
            SaveSales.LineSchemeTotalAmt = Math.Round(SalesItems.Where(Pi => Pi.ItemId != 0).Sum(Pi => Pi.LineSchemeAmountTot), 2);


            // Only rows with IsDisplayed true are grouped, keyed by LedgerId, TaxComponentName and
            // IsLedger, with Amount being the group's summed ComputedAmount. For example, two
            // items whose displayed rows share one ledger, with ComputedAmount 40 and 60, become a
            // single line with Amount 100 and ValueConverter 1.
            var Join2 = from b in dtTaxdetail.AsEnumerable().Where(b => b.Field<bool>("IsDisplayed").Equals(true))
                        group b by new { LedgerId = b.Field<int>("LedgerId"), LedgerName = b.Field<string>("TaxComponentName") , IsLedger = b.Field<bool>("IsLedger")} into g
                        select new { g, list = g.ToList() } into b
                        select new
                        {
                            b.g.Key.LedgerId,
                            b.g.Key.LedgerName,
                            b.g.Key.IsLedger,
                            ValueConverter = Convert.ToDecimal(1),
                            Amount = b.list.Sum(x => x.Field<decimal>("ComputedAmount")),
                            FinalAmount = Convert.ToDecimal(0)
                        };

            DataTable dtJoin2Result = new DataTable();
            // FinalAmount starts at 0. It becomes a computed column only after filtering, on the
            // copy made below.
            dtJoin2Result = Util.ToDataTable(Join2.ToList());

            // Select("") returns every row, so this only checks that the grouped table is not
            // empty before searching it.
            if (dtJoin2Result.Select("").Count() > 0)
            {
                // When no displayed tax row is named LINESCHEMEAMOUNT, nothing is changed. The -1
                // makes the scheme amount subtract
                // from the ledger sum through the FinalAmount expression.
                DataRow drLineScheme = dtJoin2Result.AsEnumerable().Where(r => ((string)r["LedgerName"]).Equals("LINESCHEMEAMOUNT")).FirstOrDefault();
                if (drLineScheme != null)
                {
                    drLineScheme["ValueConverter"] = Convert.ToDecimal(-1);
                }
            }


            DataTable dtJoin2Result2 = new DataTable();
            // Keeps lines with a positive Amount, plus every ledger line even when its amount is 0
            // or negative. When nothing passes, the method returns an empty table and leaves the
            // round-off fields unset.
            if (dtJoin2Result.Select("Amount > '0' or IsLedger=1").Count() > 0)
            {
                dtJoin2Result2 = dtJoin2Result.Select("Amount > '0' or IsLedger=1").CopyToDataTable();
                // Setting Expression makes FinalAmount computed per row. A LINESCHEMEAMOUNT line
                // with Amount 20 and ValueConverter -1 shows -20, and every other line shows its
                // Amount.
                dtJoin2Result2.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
                object objSalesAccSum = dtJoin2Result2.Compute("Sum(FinalAmount)", "LedgerName='SALES ACCOUNT'");
                // Compute returns DBNull when no line is named exactly 'SALES ACCOUNT'; that case
                // gives 0.
                SaveSales.SalesAccountVal = objSalesAccSum == DBNull.Value ? 0 : Math.Round(Convert.ToDouble(objSalesAccSum.ToString()), 2);


                // Only lines flagged IsLedger count toward the bill total. For example, ledger
                // lines with FinalAmount 1000, 50 and -20 give 1030.
                double dSumIsLedger = Math.Round(Convert.ToDouble(dtJoin2Result2.Compute("Sum(FinalAmount)", "IsLedger=1").ToString()), 2);
                double TotalLedgerWithoutRoundOff;
                if (AccTotals.Select("").Count() > 0)
                {
                    // Surcharge amounts are recalculated from their parent ledgers before the
                    // expression is applied, so the sum below uses the updated amounts.
                    ComputeSubLedgerValues(AccTotals);
                    AccTotals.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
                    // Account-head rows with LedgerId 0 are left out of the total. The head with
                    // LedgerName "Disc AftTax Paid" adds its Amount times its ValueConverter.
                    TotalLedgerWithoutRoundOff = dSumIsLedger + Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(FinalAmount)", "LedgerId<>0").ToString()), 2);
                }
                else
                {
                    TotalLedgerWithoutRoundOff = dSumIsLedger + 0;
                }
                // Math.Round with no mode rounds half to even. A total of 1234.56 rounds to 1235,
                // giving RoundOff 0.44; 1234.50 rounds to 1234, giving -0.50; 1235.50 rounds to
                // 1236, giving 0.50.
                SaveSales.RoundOff = Math.Round(Math.Round(TotalLedgerWithoutRoundOff) - TotalLedgerWithoutRoundOff, 2);
                // GrandTotal is the whole-number total, kept as a double without further rounding.
                // The 1234.56 example gives 1235.
                SaveSales.GrandTotal = TotalLedgerWithoutRoundOff + SaveSales.RoundOff;

                // These lines are reshaped to the account layout. IsLedger is reset to false, and
                // the surcharge fields are 0 because tax lines carry no surcharge.
                var Join3 = from r in dtJoin2Result2.AsEnumerable()
                            select new
                            {
                                PiId = 0,
                                LedgerId = r.Field<int>("LedgerId"),
                                LedgerName = r.Field<string>("LedgerName"),
                                Amount = r.Field<decimal>("Amount"),
                                ValueConverter = r.Field<decimal>("ValueConverter"),
                                FinalAmount = r.Field<decimal>("FinalAmount"),
                                IsLedger = Convert.ToBoolean(0),
                                IsSurcharge = Convert.ToBoolean(0),
                                SurchargeParentLedger = 0,
                                SurchargePercent = Convert.ToDecimal(0)
                            };

                DataTable dtResult = new DataTable();

                dtResult = Util.ToDataTable(Join3.ToList());

                dtCombinAccTotals = dtResult;
                // Merge appends the account-head rows after the tax lines. Columns the two tables
                // share are filled by name, and any extra columns in AccTotals are added to the
                // result.
                dtCombinAccTotals.Merge(AccTotals);
            }
            return dtCombinAccTotals;
        }

        /// <summary>
        /// Recalculates the Amount of every row flagged IsSurcharge from its parent ledger's Amount
        /// and its SurchargePercent. The table is changed in place.
        /// </summary>
        private void ComputeSubLedgerValues(DataTable AccTotals)
        {
            if (AccTotals.Rows.Count != 0)
            {
                string query = "IsSurcharge = 1";
                DataRow[] Drs = AccTotals.Select(query);

                // Rows are processed in Select order. A surcharge whose parent is itself a
                // surcharge uses the parent's new Amount only if the parent row was updated
                // earlier in this loop.
                for (int i = 0; i < Drs.Length; i++)
                {
                    int iLedger = 0;
                    iLedger = Convert.ToInt32(Drs[i]["LedgerId"].ToString());
                    // The value is rounded to 2 places here and again inside GetSubLedgerVal.
                    Drs[i]["Amount"] = Math.Round(GetSubLedgerVal(AccTotals, iLedger), 2);
                }
            }
        }
        /// <summary>
        /// Returns the parent ledger's Amount times this ledger's SurchargePercent over 100,
        /// rounded to 2 places. A parent Amount of 250 with SurchargePercent 4 gives 10.00.
        /// </summary>
        private double GetSubLedgerVal(DataTable Dat, int LedgerId)
        {
            int PLedgId = 0;
            double Per = 0;
            string result = string.Empty; 
            // First() throws InvalidOperationException if no row has this LedgerId. With duplicate
            // LedgerIds, the first row wins. The cast requires LedgerId to be stored as an int.
            DataRow First = (from r in Dat.AsEnumerable() where ((int)r["LedgerId"]).Equals(LedgerId) select r).First();
            PLedgId = Convert.ToInt32(First["SurchargeParentLedger"].ToString());
            Per = Convert.ToDouble((from r in Dat.AsEnumerable() where ((int)r["LedgerId"]).Equals(LedgerId) select r).First()["SurchargePercent"].ToString());
            // The parent is the first row whose LedgerId equals SurchargeParentLedger. If none
            // exists this also throws, and that failure reaches MigrateSalesVouchers uncaught.
            return Math.Round(Convert.ToDouble((from r in Dat.AsEnumerable() where ((int)r["LedgerId"]).Equals(PLedgId) select r).First()["Amount"].ToString()) * Per / 100, 2);
        }

        /// <summary>
        /// Writes Amt into the Amount of the first row whose LedgerName equals LedgerName exactly.
        /// It returns the same table instance it was given, so the caller's table is changed too.
        /// </summary>
        private DataTable UpdateDiscAftTaxAmt(DataTable AccDet, double Amt, string LedgerName)
        {
            DataTable dtResult = new DataTable();
            AccDet.AsEnumerable().Where(r => ((string)r["LedgerName"]).Equals(LedgerName)).First()["Amount"] = Amt;
            dtResult = AccDet;
            return dtResult;
        }

        /// <summary>
        /// Builds the save struct from a normalised header row. Every value is read as trimmed text
        /// and then converted, so a blank or malformed column throws here. IsCash must read "True"
        /// or "False".
        /// </summary>
        private DataStructs.SaveSales FillSalesMasterDet(DataRow Dr)
        {
            // Apart from the columns read from the row, every field gets a fixed value.
            // SalesmanId, DeliverymanId, PriceListId and BillingAddressId are the same for every
            // migrated bill, and PurchaseOrderDate repeats BillDate.
            DataStructs.SaveSales mySaveSales = new DataStructs.SaveSales()
            {
                SalesId = 0,
                Series = Dr["Series"].ToString().Trim(),
                Vno = Convert.ToInt32(Dr["Vno"].ToString().Trim()),
                FinYear = Convert.ToInt32(Dr["FinYear"].ToString().Trim()),

                BillDate = Convert.ToDateTime(Dr["BillDate"].ToString().Trim()),
                LedgerId = Convert.ToInt32(Dr["LedgerId"].ToString().Trim()),
                GodownId = Convert.ToInt32(Dr["GodownId"].ToString().Trim()),
                SaveMode = Dr["SaveMode"].ToString().Trim(),

                IsVatOnMrp = false,

                AutoRoundOff = true,

                Narration = Dr["Narration"].ToString().Trim(),

                AgnstSeries = "",
                AgnstVno = 0,
                AgnstFinYear = 0,

                SalesmanId = 25,
                DeliverymanId = 26,
                PriceListId = 1,

                IsCash = Convert.ToBoolean(Dr["IsCash"].ToString().Trim()),

                BalancePaid = 0,

                CashRecived = 0,

                CreditCardHolderName = string.Empty,
                CreditCardNumber = string.Empty,
                PrivilageCardCode = 0,
                PurchaseOrderNumber = string.Empty,
                PurchaseOrderDate = Convert.ToDateTime(Dr["BillDate"].ToString().Trim()),
                DispatchThrough = string.Empty,
                VehicleNumber = string.Empty,
                DriverName = string.Empty,
                DeliveryNoteNumber = string.Empty,
                GatePassNumber = string.Empty,

                BillCashDiscPer = 0,

                UseAdditionalInfoOnBill = false,
                BillingAddressId = 1,
                DiscAftTaxAmt = Convert.ToDouble(Dr["DiscAftTax"].ToString().Trim()),
                OtherCharges = 0,
                OtherDiscounts = 0
            };

            return mySaveSales;
        }
        /// <summary>
        /// Turns the normalised item rows of one bill into view models, numbering them 1, 2, 3 in
        /// row order through idx. SupId is passed through for the tax configuration lookup.
        /// </summary>
        private SalesItemsCollection GetSalesItemsCollection(DataTable ChidDet, string DestDb, int SupId)
        {
            int idx = 1;
            int ItemId = 0;
            double dQty = 0;
            double dFreeQty = 0;
            double dMRP = 0;
            double dRate = 0;
            double dDiscAmt = 0;
            double dSchemeAmt = 0;
            double dRplQty = 0;

            SalesItemsCollection SalesItems = new SalesItemsCollection();
            SalesItemsViewModel objSalesIVM = new SalesItemsViewModel();

            foreach (DataRow drChild in ChidDet.Rows)
            {
                // These column names (Quantity, FreeQty, DiscountAmount and so on) are read from
                // the rows ConvSalesItemDet returns.
                ItemId = Convert.ToInt32(drChild["ItemId"].ToString().Trim());
                dQty = Convert.ToDouble(drChild["Quantity"].ToString().Trim());
                dFreeQty = Convert.ToDouble(drChild["FreeQty"].ToString().Trim());
                dMRP = Convert.ToDouble(drChild["Mrp"].ToString().Trim());
                dRate = Convert.ToDouble(drChild["Rate"].ToString().Trim());
                dDiscAmt = Convert.ToDouble(drChild["DiscountAmount"].ToString().Trim());
                dSchemeAmt = Convert.ToDouble(drChild["SchemeAmount"].ToString().Trim());
                dRplQty = Convert.ToDouble(drChild["RplQty"].ToString().Trim());

                // The item master supplies unit, margins, tax configuration, stock and cost. The
                // bill's own MRP, rate, quantities and line discount and scheme amounts then
                // overwrite the master's rate and MRP.
                objSalesIVM = SalesItemsVM(ItemId, idx, DestDb, SupId);
                objSalesIVM.MRP = dMRP;
                objSalesIVM.Qty = dQty;
                objSalesIVM.InputRate = dRate;
                objSalesIVM.FQty = dFreeQty;
                objSalesIVM.RplQty = dRplQty;
                objSalesIVM.LineDiscountAmount = dDiscAmt;
                objSalesIVM.LineSchemeAmount = dSchemeAmt;
                // Called only after all of the bill's inputs are assigned. The header totals and
                // tax sums later read ItemTotal, Taxable, TaxTot and each item's TaxConf from
                // these objects.
                objSalesIVM.CalculateValues();
                idx += 1;
                SalesItems.Add(objSalesIVM);
            }
            return SalesItems;

        }
        /// <summary>
        /// Fills one view model from the destination's item master. If GetSalesItemDet returns
        /// several rows, each row overwrites the fields and the last one wins. If it returns none,
        /// the model comes back with none of these fields set.
        /// </summary>
        private SalesItemsViewModel SalesItemsVM(int Id, int i, string DestDb, int SupId)
        {
            SalesItemsViewModel SIVM = new SalesItemsViewModel();

            DataTable dt = new DataTable();

            dt.Clear();
            foreach (DataRow drChild in GetSalesItemDet(Id, DestDb).Rows)
            {
                SIVM.Slno = i;
                SIVM.ItemName = (string)drChild["ItemName"];
                SIVM.ItemId = Convert.ToInt32(drChild["ItemId"].ToString());
                SIVM.ItemBaseUnitId = (int)drChild["UnitId"];
                SIVM.ItemBaseUnitName = (string)drChild["UnitName"];
                // Each row adds the base unit plus OUTER and CASES to the input unit list, so
                // several master rows leave repeated entries.
                SIVM._InputUnitList.Add((string)drChild["UnitName"]);
                SIVM._InputUnitList.Add("OUTER");
                SIVM._InputUnitList.Add("CASES");
                SIVM.Unit = (string)drChild["LastSInputUnit"];
                SIVM.InputRate = Convert.ToDouble(drChild["SelRate"]);
                SIVM.MRP = Convert.ToDouble(drChild["Mrp"]);
                SIVM.ItemTaxConfId = (int)drChild["TaxConfId"];
                SIVM.SalesMargin = Convert.ToDouble(drChild["SalesMargin"]);
                SIVM.MarginOnMrp = Convert.ToDouble(drChild["MarginOnMrp"]);
                SIVM.OuterPerCase = (int)drChild["OuterPerCase"];
                SIVM.NosPerOuter = (int)drChild["NosPerOuter"];
                SIVM.MaintainBatch = (bool)drChild["MaintainBatch"];
                SIVM.MaintainPartNo = (bool)drChild["MaintainPartNo"];
                SIVM.MrpTax = (bool)drChild["MrpTax"];
                SIVM.MrpInclOfTax = (bool)drChild["MrpIncTax"];
                SIVM.TaxableInclusiveOfScheme = (bool)drChild["TaxableInclusiveOfScheme"];
                // Tax configuration is fetched with transaction type "S", using the bill's ledger
                // and this item's tax configuration id.
                SIVM.TaxConf = GetTaxConf(SupId, SIVM.ItemId, SIVM.ItemTaxConfId, "S", DestDb);
                SIVM.BaseUnitRate = Convert.ToDouble(drChild["DefaultSelRate"]);
                SIVM.AllowDecimalQty = (bool)drChild["AllowDecimal"];
                SIVM.OrdSeries = string.Empty;
                SIVM.Stock = Convert.ToDouble(drChild["StockBalance"]);
                SIVM.Cost = Convert.ToDouble(drChild["Cost"]);

            }

            return SIVM;
        }

        /// <summary>
        /// Runs GetSalableItemDET in the destination catalog and returns the item's master row or
        /// rows. On failure it logs and returns an empty table, which leaves SalesItemsVM with an
        /// unfilled model.
        /// </summary>
        private DataTable GetSalesItemDet(int ItemId, string DestDb = "")
        {
            DataTable DatSrc = new DataTable();

            try
            {
                string MyConnectionString = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=DB_PASSWORD_PLACEHOLDER;Initial Catalog=" + DestDb;

                // Only the integer ItemId is concatenated into the SQL text. The remaining
                // arguments are fixed.
                string strSql = "GetSalableItemDET " + ItemId.ToString() + ",1,24,1 ";

                using (SqlConnection MyCon = new SqlConnection(MyConnectionString))
                {
                    MyCon.Open();
                    SqlCommand comm = new SqlCommand(strSql, MyCon);
                    SqlDataAdapter da = new SqlDataAdapter(comm);
                    // A CommandTimeout of 0 lets the fill wait with no time limit.
                    comm.CommandTimeout = 0;
                    da.Fill(DatSrc);
                    MyCon.Close();
                }
            }
            catch (Exception e)
            {
                Util.ErrLogger(e.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
            }
            return DatSrc;
        }

        /// <summary>
        /// Sends the projected source headers to ConvSalesMaster as a table-valued parameter and
        /// returns whatever rows it produces. Despite its name, PurchaseMasterDet holds sales
        /// headers.
        /// </summary>
        private DataTable GetNormalisedSalesMaster(DataTable PurchaseMasterDet, string DestinationDbName)
        {
            DataTable dtData = new DataTable();
            try
            {
                SqlCommand MySqlCommand = new SqlCommand();
                MySqlCommand.CommandText = "ConvSalesMaster";
                MySqlCommand.CommandType = CommandType.StoredProcedure;

                //--------- Table Parameters

                SqlParameter pPurMaster = new SqlParameter();
                pPurMaster.ParameterName = "@SalesMasterToConvert";
                pPurMaster.SqlDbType = SqlDbType.Structured;
                pPurMaster.TypeName = "dbo.SalesMasterMigrateType";
                pPurMaster.Direction = ParameterDirection.Input;
                pPurMaster.Value = PurchaseMasterDet;
                MySqlCommand.Parameters.Add(pPurMaster);

                // GetDataWithCmd logs and swallows its own failures, so the catch below only sees
                // errors raised while the command is being built.
                dtData = GetDataWithCmd(MySqlCommand, DestinationDbName);
            }
            catch (Exception e)
            {
                HUtil Hu1 = new HUtil();
                Hu1.ErrLogger(e.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
            }
            return dtData;
        }

        /// <summary>
        /// Sends one bill's projected item rows to ConvSalesItemDet and returns the normalised
        /// rows, or an empty table on failure.
        /// </summary>
        private DataTable GetNormalisedSalesItemDet(DataTable PurchaseItemDet, string DestinationDbName)
        {
            DataTable dtData = new DataTable();
            try
            {
                #region "Fetch Normalized Item Details"
                SqlCommand MySqlCommand = new SqlCommand();
                MySqlCommand.CommandText = "ConvSalesItemDet";
                MySqlCommand.CommandType = CommandType.StoredProcedure;

                //--------- Table Parameters

                SqlParameter myParameter = new SqlParameter();
                myParameter.ParameterName = "@SalesItemsToConvert";
                myParameter.SqlDbType = SqlDbType.Structured;
                myParameter.TypeName = "dbo.SalesItemDetMasterMigrateType";
                myParameter.Direction = ParameterDirection.Input;
                myParameter.Value = PurchaseItemDet;
                MySqlCommand.Parameters.Add(myParameter);

                dtData = GetDataWithCmd(MySqlCommand, DestinationDbName);

                // The success path returns from inside the try; the return after the catch is
                // reached only when an exception was logged.
                return dtData;
                #endregion
            }
            catch (Exception e)
            {
                HUtil Hu1 = new HUtil();
                Hu1.ErrLogger(e.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
            }
            return dtData;
        }

        /// <summary>
        /// Picks out one bill's lines from the source item table and reshapes them into the column
        /// layout sent to ConvSalesItemDet. Any error is logged and an empty table is returned.
        /// </summary>
        private DataTable GetSalesBillsItemsFromSourceDt(DataTable BillItemChildDet, string Series, int Vno, int FinYear)
        {
            DataTable dtBillsItemsFromSource = new DataTable();

            try
            {
                // Rows match on Series and Vno only. If the source table holds the same Series and
                // Vno for several years, all of those lines are taken.
                var Join2 = from b in BillItemChildDet.AsEnumerable()
                            where b.Field<string>("Series").Equals(Series) && b.Field<int>("Vno").Equals(Vno)
                            select new
                            {
                                // SlNo is sent as 0 for every line, and FinYear comes from the
                                // parameter, not the source row.
                                Series = b.Field<string>("Series"),
                                Vno = b.Field<int>("Vno"),
                                FinYear = FinYear,
                                SlNo = 0,
                                Iname = b.Field<string>("Iname"),
                                UnitName = b.Field<string>("UnitName"),
                                Rate = b.Field<decimal>("Rate"),
                                Quantity = b.Field<decimal>("Quantity"),
                                FreeProdQty = b.Field<decimal>("FreeProdQty"),
                                VatPer = b.Field<decimal>("VatPer"),
                                Mrp = b.Field<decimal>("Mrp"),
                                Discount = b.Field<decimal>("Discount"),
                                SchemeAmount = b.Field<decimal>("SchemeAmount"),
                                RplQty = b.Field<decimal>("RplQty")
                            };
                dtBillsItemsFromSource = Util.ToDataTable(Join2.ToList());
            }
            catch (Exception e)
            {
                Util.ErrLogger(e.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
            }
            return dtBillsItemsFromSource;
        }


        /// <summary>
        /// Reshapes the source bill headers into the column layout of dbo.SalesMasterMigrateType,
        /// stamping FinYear on each. A missing column or a null in a non-nullable field makes the
        /// whole projection fail, and a table with no columns is returned.
        /// </summary>
        private DataTable GetSalesBillMasterDetFromSourceDt(DataTable BillMastDet, int FinYear)
        {
            DataTable dtSalesBillMasterDet = new DataTable();

            try
            {
                var Join2 = from b in BillMastDet.AsEnumerable()
                            select new
                            {
                                // BillDate is sent as month/day/year text, not as a DateTime
                                // value.
                                Series = b.Field<string>("Series"),
                                Vno = b.Field<int>("Vno"),
                                FinYear = FinYear,
                                BillDate = b.Field<DateTime>("BillDate").ToString("MM/dd/yyyy"),
                                LedgerName = b.Field<string>("LedgerName"),
                                Add1 = b.Field<string>("Add1"),
                                Add2 = b.Field<string>("Add2"),
                                Add3 = b.Field<string>("Add3"),
                                Add4 = b.Field<string>("Add4"),
                                ContPerson = b.Field<string>("ContPerson"),
                                Mobile = b.Field<string>("Mobile"),
                                Phone = b.Field<string>("Phone"),
                                TinNo = b.Field<string>("TinNo"),
                                sname = b.Field<string>("sname"),
                                IsCash = b.Field<bool>("IsCash"),
                                ItemTotal = b.Field<decimal>("ItemTotal"),
                                TaxableAmt = b.Field<decimal>("TaxableAmt"),
                                TaxTotal = b.Field<decimal>("TaxTotal"),
                                Cess = b.Field<decimal>("Cess"),
                                Discount = b.Field<decimal>("Discount"),
                                SchemeAmt = b.Field<decimal>("SchemeAmt"),
                                DiscAftTaxAmt = b.Field<decimal>("DiscAftTaxAmt"),
                                DiscAftTaxPerAmt = b.Field<decimal>("DiscAftTaxPerAmt"),
                                GrandTotal = b.Field<decimal>("GrandTotal"),
                                RoundOff = b.Field<decimal>("RoundOff"),
                                IsCanceled = b.Field<bool>("IsCanceled"),
                                Narration = b.Field<string>("Narration"),
                                FormType = b.Field<string>("FormType"),
                                DeliveryPerson = b.Field<string>("DeliveryPerson")
                            };

                dtSalesBillMasterDet = Util.ToDataTable(Join2.ToList());

            }
            catch (Exception e)
            {
                Util.ErrLogger(e.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
            }
            return dtSalesBillMasterDet;
        }

        /// <summary>
        /// Runs GetItemTaxConfiguration in the destination catalog with the ledger, item, tax
        /// configuration id and transaction type as real parameters. The result becomes an item's
        /// TaxConf. On failure it is an empty table.
        /// </summary>
        private DataTable GetTaxConf(int LedgerId = 0, int ItemID = 0, int TaxConfId = 1, string TransactionType = "P", string DestDb = "")
        {
            DataTable DatSrc = new DataTable();

            try
            {
                string MyConnectionString = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=DB_PASSWORD_PLACEHOLDER;Initial Catalog=" + DestDb;

                string strSql = "GetItemTaxConfiguration @LedgerId, @ItemID, @TaxConfId, @TransactionType";

                using (SqlConnection MyCon = new SqlConnection(MyConnectionString))
                {
                    MyCon.Open();
                    SqlCommand comm = new SqlCommand(strSql, MyCon);
                    comm.Parameters.AddWithValue("@LedgerId", LedgerId);
                    comm.Parameters.AddWithValue("@ItemID", ItemID);
                    comm.Parameters.AddWithValue("@TaxConfId", TaxConfId);
                    // A null TransactionType is sent as DBNull rather than leaving the parameter
                    // without a value.
                    comm.Parameters.AddWithValue("@TransactionType", (object)TransactionType ?? DBNull.Value);
                    SqlDataAdapter da = new SqlDataAdapter(comm);
                    comm.CommandTimeout = 0;
                    da.Fill(DatSrc);
                    MyCon.Close();
                }
            }
            catch (Exception e)
            {
                Util.ErrLogger(e.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
            }
            return DatSrc;
        }

        /// <summary>
        /// Returns the account heads the destination defines for the named screen, called here with
        /// "SALES". On failure it returns an empty table, in which case UpdateDiscAftTaxAmt will
        /// find no row.
        /// </summary>
        private DataTable GetScreenAccountHeads(string ScreenName, string DestinationDb)
        {
            DataTable dt = new DataTable();

            try
            {
                string MyConnectionString = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=DB_PASSWORD_PLACEHOLDER;Initial Catalog=" + DestinationDb;

                string strSql = "GetScreenAccountHeads @ScreenName";

                using (SqlConnection MyCon = new SqlConnection(MyConnectionString))
                {
                    MyCon.Open();
                    SqlCommand comm = new SqlCommand(strSql, MyCon);
                    comm.Parameters.AddWithValue("@ScreenName", (object)ScreenName ?? DBNull.Value);
                    SqlDataAdapter da = new SqlDataAdapter(comm);
                    da.Fill(dt);
                    MyCon.Close();
                }
            }
            catch (Exception e)
            {
                Util.ErrLogger(e.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
            }
            return dt;
        }

        /// <summary>
        /// Executes the prepared command on a new connection inside its own transaction. The
        /// command's Connection and Transaction are replaced, so one command object should not be
        /// shared between concurrent calls.
        /// </summary>
        private static void SaveDataToDestinationDb(SqlCommand command, string DestinationDbName)
        {
            string MyConnectionString = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=DB_PASSWORD_PLACEHOLDER;Initial Catalog=" + DestinationDbName;

            using (SqlConnection connection = new SqlConnection(MyConnectionString))
            {
                connection.Open();
                // Start a local transaction.
                SqlTransaction transaction = connection.BeginTransaction("SaveData");
                // Must assign both transaction object and connection object to Command object for a pending local transaction
                command.Connection = connection;
                command.Transaction = transaction;

                try
                {
                    command.CommandTimeout = 0;
                    // CommandTimeout 0 lets the procedure run with no time limit.
                    command.ExecuteNonQuery();                    

                    // Attempt to commit the transaction.
                    transaction.Commit();
                }

                catch (Exception e)
                {
                    // The failure is logged and the transaction rolled back, but the exception is
                    // not rethrown, so callers cannot tell a failed save from a successful one.
                    HUtil Hu1 = new HUtil();
                    Hu1.ErrLogger(e.Message.ToString(), MethodBase.GetCurrentMethod().Name);

                    // Attempt to roll back the transaction.
                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception e2)
                    {
                        // This catch block will handle any errors that may have occurred
                        // on the server that would cause the rollback to fail, such as
                        // a closed connection.
                        Hu1.ErrLogger(e2.Message.ToString(), "SaveData.SaveDataSqlTransaction : RollBack Error Msg");
                    }
                }
            }
        }

        /// <summary>
        /// Fills a table named RetData from the command inside a transaction that is committed
        /// after the read. Procedures that write during normalisation therefore keep their changes
        /// only when the whole fill succeeds.
        /// </summary>
        private DataTable GetDataWithCmd(SqlCommand command, string DestinationDbName)
        {
            DataTable dtblDataWithCmd = new DataTable("RetData");

            string MyConnectionString = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=DB_PASSWORD_PLACEHOLDER;Initial Catalog=" + DestinationDbName;

            using (SqlConnection connection = new SqlConnection(MyConnectionString))
            {
                connection.Open();
                // Start a local transaction.
                SqlTransaction transaction = connection.BeginTransaction("FetchData");
                // Must assign both transaction object and connection object to Command object for a pending local transaction
                command.Connection = connection;
                command.Transaction = transaction;

                try
                {
                    command.CommandTimeout = 0;
                    SqlDataAdapter da = new SqlDataAdapter(command);
                    // The adapter uses the command's own connection and transaction, both set
                    // above.
                    da.Fill(dtblDataWithCmd);
                    // Attempt to commit the transaction.
                    transaction.Commit();
                }

                catch (Exception e)
                {
                    HUtil Hu1 = new HUtil();
                    // After logging and rollback, the method still returns the table, which may
                    // have no rows or columns.
                    Hu1.ErrLogger(e.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);

                    // Attempt to roll back the transaction.
                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception e2)
                    {
                        // This catch block will handle any errors that may have occurred
                        // on the server that would cause the rollback to fail, such as
                        // a closed connection.
                        Hu1.ErrLogger(e2.Message.ToString(), "SaveData.SaveDataSqlTransaction : RollBack Error Msg");
                    }
                }
            }
            return dtblDataWithCmd;
        }

        #region "Helper Functions"

        /// <summary>
        /// Adds one parameter for each public instance field of the object, then lets the helper
        /// add parameters for its properties. The command is changed in place and also returned.
        /// </summary>
        private SqlCommand GetStructToSqlCommand(object DataStr, SqlCommand StructToCommand)
        {
            // Obtain the public instance fields of the structure:
            FieldInfo[] myFieldInfo = DataStr.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);

            foreach (FieldInfo myFieldInfoItem in myFieldInfo)
            {
                // A public int field named Vno becomes parameter @Vno of type Int, with the
                // field's current value.
                StructToCommand.Parameters.Add(getFldName(myFieldInfoItem), getFldType(myFieldInfoItem)).Value = myFieldInfoItem.GetValue(DataStr);
            }
            // DataStructs.SaveSales carries properties, not fields.
            Util.AddPropertyParameters(DataStr, StructToCommand);
            return StructToCommand;
        }

        /// <summary>
        /// Prefixes the field name with @, giving the parameter name the procedure is expected to
        /// declare.
        /// </summary>
        private string getFldName(FieldInfo Fld)
        {
            string retVal = "";
            retVal = Fld.Name.ToString();
            retVal = "@" + retVal.Trim();
            return retVal;
        }

        /// <summary>
        /// Maps the field's CLR type name to an SQL type. Any type not listed here, such as decimal
        /// or a nullable type, falls back to NVarChar.
        /// </summary>
        private SqlDbType getFldType(FieldInfo Fld)
        {
            SqlDbType retVal = SqlDbType.NVarChar;
            string FldType = "";
            FldType = Fld.FieldType.ToString().Trim();
            if (FldType == "System.String")
            {
                retVal = SqlDbType.NVarChar;
            }
            else if (FldType == "System.Int32")
            {
                retVal = SqlDbType.Int;
            }
            else if (FldType == "System.Double")
            {
                // Double fields are sent as SQL Decimal, so the parameter's precision and scale
                // are left for SqlClient to infer from the value.
                retVal = SqlDbType.Decimal;
            }
            else if (FldType == "System.Boolean")
            {
                retVal = SqlDbType.Bit;
            }
            else if (FldType == "System.DateTime")
            {
                retVal = SqlDbType.DateTime;
            }
            return retVal;
        }

        #endregion

        #endregion
    }

}
