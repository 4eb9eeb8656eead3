/*
 * Writes business records to SQL Server by calling stored procedures, one public method per
 * procedure. Each public method builds a SqlCommand and fills its parameters in one of three ways:
 * one by one, from the public fields of a data struct through GetStructToSqlCommand, or from
 * DataTables sent as table-valued parameters. It then hands the command to one of three private
 * static runners. The runners open a fresh connection from HorizonMainClass.CnString and execute
 * with no timeout, and two of them wrap the call in a transaction that commits or rolls back. Many
 * methods first stamp the current UserId and MachineName from HorizonMainClass.UserInfo, and
 * failures are logged through HUtil.ErrLogger and rethrown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;

namespace HorizonDataExchange
{
    /// <summary>
    /// Callers create an instance and call one Save or Update method per write. Each call builds
    /// its own command and its own connection, so calls share no connection or transaction with
    /// each other. Two separate saves therefore never commit or roll back together; only what one
    /// procedure call does is atomic.
    /// </summary>
    class SaveData
    {
        HUtil Util = new HUtil();

        /// <summary>
        /// Runs a fully built command inside its own connection and transaction. The caller
        /// supplies CommandText, CommandType and parameters, and this method sets Connection,
        /// Transaction and the timeout, overwriting any the caller set. On success the work is
        /// committed before the connection is disposed. On failure the error is logged under this
        /// method's name, the transaction is rolled back and the exception goes back to the caller,
        /// whose own catch logs it a second time.
        /// </summary>
        static void SaveDataSqlTransaction(SqlCommand command)
        {
            // A new connection is opened for every call, and the using block closes it on every
            // path, including after a rethrow from the catch below.
            using (SqlConnection Cn = new SqlConnection(HorizonMainClass.CnString))
            {
                Cn.Open();
                // The transaction is begun and attached before execution because SqlClient refuses
                // to run a command on a connection with a pending local transaction unless the
                // command's Transaction points to it. Without the next two assignments,
                // ExecuteNonQuery would throw before reaching the server.
                SqlTransaction SqlTrn = Cn.BeginTransaction("SaveData");
                command.Connection = Cn;
                command.Transaction = SqlTrn;
                try
                {
                    // Zero removes the client-side time limit, so a long procedure is never cut
                    // off by the default 30 seconds. It also means a blocked call waits until the
                    // server finishes or the connection fails.
                    command.CommandTimeout = 0;
                    // The affected-row count returned here is discarded, so callers learn only
                    // whether the procedure raised an error, not how many rows it touched.
                    command.ExecuteNonQuery();
                    // Commit runs only after ExecuteNonQuery returns. An error raised inside the
                    // procedure surfaces as an exception before this line, so nothing is committed
                    // in that case.
                    SqlTrn.Commit();
                }
                catch (Exception ex)
                {
                    // A fresh HUtil is created for logging here because this method is static and
                    // cannot use an instance field.
                    HUtil Util = new HUtil();
                    // GetCurrentMethod().Name is evaluated inside this helper, so this entry is
                    // labelled SaveDataSqlTransaction. The public method that called it adds its
                    // own entry under its own name.
                    Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    //---> Roll Back
                    try
                    {
                        // Rollback has its own try because it can itself throw, for example when
                        // the connection has broken and the server has already ended the
                        // transaction.
                        SqlTrn.Rollback();
                    }
                    catch (Exception r_ex)
                    {
                        // The log records the rollback failure separately from the original error,
                        // which was already logged above.
                        Util.ErrLogger(r_ex.Message.ToString(), "SaveData.SaveDataSqlTransaction : RollBack Error Msg");
                        // When rollback fails, this rethrows the rollback exception. The caller
                        // then sees that error, and the original failure survives only in the log.
                        throw;
                    }
                    // A bare throw keeps the original exception and stack trace for the caller,
                    // after the rollback has completed.
                    throw;
                }
            }
        }

        /// <summary>
        /// Uses the same connection and timeout handling as SaveDataSqlTransaction but begins no
        /// transaction. Each statement the command runs is applied under the server's autocommit,
        /// and nothing is undone here on failure. In this class only BackUpDatabase uses it. A
        /// plain command is needed for statements such as BACKUP DATABASE, which SQL Server does
        /// not allow inside a user transaction.
        /// </summary>
        static void ExecuteCommand(SqlCommand command)
        {
            // The connection lives only for this one command and is closed by the using block
            // whether execution succeeds or throws.
            using (SqlConnection Cn = new SqlConnection(HorizonMainClass.CnString))
            {
                Cn.Open();
                command.Connection = Cn;
                try
                {
                    // No client time limit, which matters for a backup that can run far longer
                    // than the 30-second default.
                    command.CommandTimeout = 0;
                    // No Transaction is assigned. This works because the connection is new and has
                    // no pending transaction.
                    command.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    // A local HUtil is used because the method is static.
                    HUtil Util = new HUtil();
                    // The log entry is labelled ExecuteCommand; the caller decides whether to log
                    // again.
                    Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    // Rethrows after logging, so the caller still sees the failure.
                    throw;
                }
            }
        }

        /// <summary>
        /// Transactional runner for procedures that report a new key. ExecuteScalar returns the
        /// first column of the first row of the first result set, and the result is unboxed to int.
        /// No rows gives null and a result of 0. The value must be boxed exactly as int: a bigint,
        /// an unconverted SCOPE_IDENTITY() (numeric) or a NULL (DBNull) makes the cast throw. That
        /// exception is caught below, rolls the save back and is rethrown.
        /// </summary>
        static int SaveDataSqlTransactionWithRet(SqlCommand command)
        {
            // Stays 0 unless both execution and commit succeed. On failure the method throws
            // instead of returning.
            int NewId = 0;
            using (SqlConnection Cn = new SqlConnection(HorizonMainClass.CnString))
            {
                Cn.Open();
                // Same named local transaction as the non-returning runner; each call gets its
                // own.
                SqlTransaction SqlTrn = Cn.BeginTransaction("SaveData");
                command.Connection = Cn;
                command.Transaction = SqlTrn;
                try
                {
                    // No time limit, as in the other runners.
                    command.CommandTimeout = 0;
                    // Only the first column of the first row is read. Other rows, columns or
                    // result sets the procedure produces are discarded, but the procedure still
                    // runs to completion.
                    object ExecRet = command.ExecuteScalar();
                    // Example: a procedure ending with SELECT CAST(SCOPE_IDENTITY() AS int) after
                    // inserting row 42 gives ExecRet 42 and NewId 42. A procedure that selects
                    // nothing gives ExecRet null and NewId 0, so 0 does not by itself signal a
                    // failure.
                    NewId = (ExecRet == null) ? 0 : (int)ExecRet;
                    // The cast runs before Commit, so a result of the wrong type aborts and rolls
                    // back the whole save. Committed data is never left behind without the id
                    // being returned.
                    SqlTrn.Commit();
                }
                catch (Exception ex)
                {
                    // Logged under this runner's own name, separately from the public caller's
                    // entry.
                    HUtil Util = new HUtil();
                    Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);

                    //---> Roll Back
                    try
                    {
                        // Undoes everything the procedure did in this call, including any rows it
                        // inserted before selecting the id.
                        SqlTrn.Rollback();
                    }
                    catch (Exception r_ex)
                    {
                        Util.ErrLogger(r_ex.Message.ToString(), "SaveData.SaveDataSqlTransaction : RollBack Error Msg");
                        // A rollback failure replaces the original exception for the caller.
                        throw;
                    }
                    // Rethrows the original error after a successful rollback.
                    throw;
                }
            }
            // Returned only after the using block has closed the connection and the transaction
            // has committed.
            return NewId;
        }

        /// <summary>
        /// Turns each public instance field of DataStr into an input parameter on the given command
        /// and returns that same command. The callers here ignore the return value and rely on the
        /// mutation. Properties, static fields and non-public fields are not read. Field values are
        /// read at call time, so anything that must be sent, such as the stamped UserId and
        /// MachineName, has to be set first. The procedure must declare a parameter for every
        /// public field, because all of them are sent.
        /// </summary>
        SqlCommand GetStructToSqlCommand(object DataStr, SqlCommand StructToCommand)
        {
            // Reflection gives fields in no guaranteed order. That is harmless here because stored
            // procedure parameters are bound by name, not by position.
            FieldInfo[] Fields = DataStr.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
            foreach (FieldInfo field in Fields)
            {
                // Example: a public string field Remarks holding abc becomes parameter @Remarks,
                // type NVarChar, value abc. A field holding null leaves the parameter's Value
                // null, which SqlClient treats as not supplied. The procedure's default is then
                // used, or the call fails if the parameter has no default.
                StructToCommand.Parameters.Add(getFldName(field), getFldType(field)).Value = field.GetValue(DataStr);
            }

            // The same command instance that came in, now with extra parameters; callers add their
            // table-valued parameters to it afterwards.
            return StructToCommand;
        }

        string getFldName(FieldInfo Fld)
        {
            string FldName = "";
            FldName = Fld.Name.ToString();
            FldName = "@" + FldName.Trim();
            return FldName;
        }
        /// <summary>
        /// Maps a field's CLR type to a SqlDbType by comparing the full type name as text. Only
        /// five types are recognised. Anything else, such as decimal, long, float, byte[] or a
        /// nullable like int? (whose name is System.Nullable`1[System.Int32]), falls through to the
        /// NVarChar default.
        /// </summary>
        SqlDbType getFldType(FieldInfo Fld)
        {
            // This is the result for any type that none of the branches below matches.
            SqlDbType FldType = SqlDbType.NVarChar;
            string FldSysType = "";
            // Type.ToString gives the namespace-qualified name, which is why the comparisons use
            // System.String and System.Int32 rather than the C# keywords.
            FldSysType = Fld.FieldType.ToString().Trim();

            if (FldSysType == "System.String")
            {
                // Strings are sent as Unicode NVarChar with a size inferred from each value.
                FldType = SqlDbType.NVarChar;
            }
            else if (FldSysType == "System.Int32")
            {
                // A 32-bit int maps directly to SQL int.
                FldType = SqlDbType.Int;
            }
            else if (FldSysType == "System.Double")
            {
                // A double field is declared as a Decimal parameter, so SqlClient converts the
                // value to decimal before sending. The matching procedure parameter is then a
                // decimal rather than a float.
                FldType = SqlDbType.Decimal;
            }
            else if (FldSysType == "System.Boolean")
            {
                // A bool goes as bit: true becomes 1 and false becomes 0.
                FldType = SqlDbType.Bit;
            }
            else if (FldSysType == "System.DateTime")
            {
                // DateTime fields keep both date and time here. The hand-built SqlDbType.Date
                // parameters elsewhere in this class drop the time.
                FldType = SqlDbType.DateTime;
            }
            return FldType;
        }

        /// <summary>
        /// Calls procedure SaveCustCatPListLink with six scalar inputs built one by one: the
        /// category and price list ids, LinkId, SaveMode, and the user's UserId and MachineName.
        /// The user values are read from HorizonMainClass.UserInfo, so that object must be
        /// populated before this is called. Everything runs in one transaction through
        /// SaveDataSqlTransaction, and nothing is returned.
        /// </summary>
        public void SaveCustCatPListLink(int LinkId, int CustCatId, int PlistId, string SaveMode)
        {
            try
            {
                // A new command per call, so no parameters carry over from a previous save.
                SqlCommand SqlExec = new SqlCommand();


                SqlParameter CustCatIdParam = new System.Data.SqlClient.SqlParameter();
                CustCatIdParam.ParameterName = "@CustCatId";
                CustCatIdParam.SqlDbType = System.Data.SqlDbType.Int;
                CustCatIdParam.Direction = System.Data.ParameterDirection.Input;
                // The int argument is boxed into Value; the Int type was set explicitly, so no
                // inference from the value happens.
                CustCatIdParam.Value = CustCatId;

                SqlParameter PlistIdParam = new System.Data.SqlClient.SqlParameter();
                PlistIdParam.ParameterName = "@PlistId";
                PlistIdParam.SqlDbType = System.Data.SqlDbType.Int;
                PlistIdParam.Direction = System.Data.ParameterDirection.Input;
                PlistIdParam.Value = PlistId;

                SqlParameter UserIdParam = new System.Data.SqlClient.SqlParameter();
                UserIdParam.ParameterName = "@UserId";
                UserIdParam.SqlDbType = System.Data.SqlDbType.Int;
                UserIdParam.Direction = System.Data.ParameterDirection.Input;
                // The user identity comes from the shared login state, not from the arguments, so
                // every link saved in a session is attributed to whoever is logged in.
                UserIdParam.Value = HorizonMainClass.UserInfo.UserId;

                SqlParameter MachineNameParam = new System.Data.SqlClient.SqlParameter();
                MachineNameParam.ParameterName = "@MachineName";
                // No Size is set on the VarChar parameters, so SqlClient takes the length from
                // each value.
                MachineNameParam.SqlDbType = System.Data.SqlDbType.VarChar;
                MachineNameParam.Direction = System.Data.ParameterDirection.Input;
                MachineNameParam.Value = HorizonMainClass.UserInfo.MachineName;

                SqlParameter SaveModeParam = new System.Data.SqlClient.SqlParameter();
                SaveModeParam.ParameterName = "@SaveMode";
                SaveModeParam.SqlDbType = System.Data.SqlDbType.VarChar;
                SaveModeParam.Direction = System.Data.ParameterDirection.Input;
                // SaveMode is passed through unchanged; how each value is interpreted is decided
                // inside the procedure.
                SaveModeParam.Value = SaveMode;

                SqlParameter LinkIdParam = new System.Data.SqlClient.SqlParameter();
                LinkIdParam.ParameterName = "@LinkId";
                LinkIdParam.SqlDbType = System.Data.SqlDbType.Int;
                LinkIdParam.Direction = System.Data.ParameterDirection.Input;
                LinkIdParam.Value = LinkId;

                // The order of these Add calls does not matter for a stored procedure call, since
                // parameters are matched by name.
                SqlExec.Parameters.Add(CustCatIdParam);
                SqlExec.Parameters.Add(PlistIdParam);
                SqlExec.Parameters.Add(UserIdParam);
                SqlExec.Parameters.Add(MachineNameParam);
                SqlExec.Parameters.Add(SaveModeParam);
                SqlExec.Parameters.Add(LinkIdParam);

                // With CommandType.StoredProcedure, CommandText holds only the procedure name;
                // SqlClient builds the call from it and the parameter list.
                SqlExec.CommandText = "SaveCustCatPListLink";
                SqlExec.CommandType = CommandType.StoredProcedure;

                // An exception from here is logged twice, once by the runner and once by the catch
                // below.
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                // This entry uses the method name followed by a colon as its label.
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + ":");
                // Rethrows so the caller can react; the transaction has already been rolled back
                // by the runner.
                throw;
            }
        }

        public void SaveCustItemCatPListLink(int LinkId, int CustId, int ItemCatId, int PlistId, string SaveMode)
        {
            try
            {
                SqlCommand SqlExec = new SqlCommand();


                SqlParameter CustIdParam = new System.Data.SqlClient.SqlParameter();
                CustIdParam.ParameterName = "@CustId";
                CustIdParam.SqlDbType = System.Data.SqlDbType.Int;
                CustIdParam.Direction = System.Data.ParameterDirection.Input;
                CustIdParam.Value = CustId;

                SqlParameter PlistIdParam = new System.Data.SqlClient.SqlParameter();
                PlistIdParam.ParameterName = "@PlistId";
                PlistIdParam.SqlDbType = System.Data.SqlDbType.Int;
                PlistIdParam.Direction = System.Data.ParameterDirection.Input;
                PlistIdParam.Value = PlistId;

                SqlParameter UserIdParam = new System.Data.SqlClient.SqlParameter();
                UserIdParam.ParameterName = "@UserId";
                UserIdParam.SqlDbType = System.Data.SqlDbType.Int;
                UserIdParam.Direction = System.Data.ParameterDirection.Input;
                // The user id is read from shared login state at call time, so it reflects whoever
                // is logged in when the save runs.
                UserIdParam.Value = HorizonMainClass.UserInfo.UserId;

                SqlParameter MachineNameParam = new System.Data.SqlClient.SqlParameter();
                MachineNameParam.ParameterName = "@MachineName";
                MachineNameParam.SqlDbType = System.Data.SqlDbType.VarChar;
                MachineNameParam.Direction = System.Data.ParameterDirection.Input;
                MachineNameParam.Value = HorizonMainClass.UserInfo.MachineName;

                SqlParameter SaveModeParam = new System.Data.SqlClient.SqlParameter();
                SaveModeParam.ParameterName = "@SaveMode";
                SaveModeParam.SqlDbType = System.Data.SqlDbType.VarChar;
                SaveModeParam.Direction = System.Data.ParameterDirection.Input;
                SaveModeParam.Value = SaveMode;

                SqlParameter LinkIdParam = new System.Data.SqlClient.SqlParameter();
                LinkIdParam.ParameterName = "@LinkId";
                LinkIdParam.SqlDbType = System.Data.SqlDbType.Int;
                LinkIdParam.Direction = System.Data.ParameterDirection.Input;
                LinkIdParam.Value = LinkId;

                // Created last but added second below; position is irrelevant for named procedure
                // parameters.
                SqlParameter ItemCatIdParam = new System.Data.SqlClient.SqlParameter();
                ItemCatIdParam.ParameterName = "@ItemCatId";
                ItemCatIdParam.SqlDbType = System.Data.SqlDbType.Int;
                ItemCatIdParam.Direction = System.Data.ParameterDirection.Input;
                ItemCatIdParam.Value = ItemCatId;

                SqlExec.Parameters.Add(CustIdParam);
                SqlExec.Parameters.Add(ItemCatIdParam);
                SqlExec.Parameters.Add(PlistIdParam);
                SqlExec.Parameters.Add(UserIdParam);
                SqlExec.Parameters.Add(MachineNameParam);
                SqlExec.Parameters.Add(SaveModeParam);
                SqlExec.Parameters.Add(LinkIdParam);

                SqlExec.CommandText = "SaveCustItemCatPListLink";
                SqlExec.CommandType = CommandType.StoredProcedure;

                // Runs in its own transaction; a procedure error rolls back only this link.
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + ":");
                throw;
            }
        }

        /// <summary>
        /// Saves an item together with two row sets in a single transaction. The struct's public
        /// fields become scalar parameters, ItemOpening is sent as table type
        /// dbo.OpeningStockEntryType, and ItemPricing is sent as dbo.PListEntryType. Because one
        /// command carries all three, the procedure can write the item, its opening stock and its
        /// prices atomically. A failure in any part rolls back all of them.
        /// </summary>
        public void SaveItemDetail(DataStructs.itemStruct SaveItems, DataTable ItemOpening, DataTable ItemPricing)
        {
            // Stamping happens before GetStructToSqlCommand reads the fields. The logged-in user's
            // id and machine name therefore overwrite whatever the caller put there, and they are
            // what the procedure receives.
            SaveItems.UserId = HorizonMainClass.UserInfo.UserId;
            SaveItems.MachineName = HorizonMainClass.UserInfo.MachineName;

            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveItemDetail";
                SqlExec.CommandType = CommandType.StoredProcedure;
                // Adds one parameter per public field of SaveItems to the command created above.
                GetStructToSqlCommand(SaveItems, SqlExec);

                SqlParameter ItemOpeningParam = new System.Data.SqlClient.SqlParameter();
                ItemOpeningParam.ParameterName = "@ItemOpening";
                // A Structured parameter streams the DataTable's rows to the server as a
                // table-valued parameter. The columns are matched to the table type by position,
                // so the DataTable's column order and types must follow dbo.OpeningStockEntryType.
                ItemOpeningParam.SqlDbType = System.Data.SqlDbType.Structured;
                ItemOpeningParam.TypeName = "dbo.OpeningStockEntryType";
                ItemOpeningParam.Direction = System.Data.ParameterDirection.Input;
                ItemOpeningParam.Value = ItemOpening;
                SqlExec.Parameters.Add(ItemOpeningParam);

                SqlParameter ItemPriceListParam = new System.Data.SqlClient.SqlParameter();
                ItemPriceListParam.ParameterName = "@ItemPriceList";
                ItemPriceListParam.SqlDbType = System.Data.SqlDbType.Structured;
                // The same table type is used by SaveItemPriceDetail, so price rows are shaped
                // identically for both.
                ItemPriceListParam.TypeName = "dbo.PListEntryType";
                ItemPriceListParam.Direction = System.Data.ParameterDirection.Input;
                ItemPriceListParam.Value = ItemPricing;
                SqlExec.Parameters.Add(ItemPriceListParam);

                // The table-valued parameters are sent in the same round trip as the scalar
                // fields, inside one transaction.
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                // This label appends Error Msg to the method name, unlike the colon-only labels
                // used in some other methods.
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
        }

        /// <summary>
        /// Stores one download batch for a profile. ProfileId and SyncDate go as scalars, and the
        /// order rows (dbo.FMSalesOrderType) and receipt rows (dbo.FMCollectionType) go as
        /// table-valued parameters. Everything runs in one transaction, so orders and receipts from
        /// the same batch are either both stored or neither is.
        /// </summary>
        public void SaveDownloadedOrderRecieptDate(int ProfileId, string SyncDate, DataTable OrderData, DataTable ReceiptData)
        {
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveDownloadedOrderRecieptDate";
                SqlExec.CommandType = CommandType.StoredProcedure;

                SqlParameter ProfileIdParam = new System.Data.SqlClient.SqlParameter();
                ProfileIdParam.ParameterName = "@ProfileId";
                ProfileIdParam.SqlDbType = System.Data.SqlDbType.Int;
                ProfileIdParam.Direction = System.Data.ParameterDirection.Input;
                ProfileIdParam.Value = ProfileId;
                // Unlike the struct-based saves, each parameter here is added right after it is
                // built.
                SqlExec.Parameters.Add(ProfileIdParam);

                SqlParameter SyncDateParam = new System.Data.SqlClient.SqlParameter();
                SyncDateParam.ParameterName = "@SyncDate";
                // SyncDate travels as text in an NVarChar parameter. Its format is whatever the
                // caller produced, and any parsing happens in the procedure.
                SyncDateParam.SqlDbType = System.Data.SqlDbType.NVarChar;
                SyncDateParam.Direction = System.Data.ParameterDirection.Input;
                SyncDateParam.Value = SyncDate;
                SqlExec.Parameters.Add(SyncDateParam);

                SqlParameter OrderDataParam = new System.Data.SqlClient.SqlParameter();
                OrderDataParam.ParameterName = "@OrderData";
                OrderDataParam.SqlDbType = System.Data.SqlDbType.Structured;
                // Order rows must match dbo.FMSalesOrderType column by column, in order.
                OrderDataParam.TypeName = "dbo.FMSalesOrderType";
                OrderDataParam.Direction = System.Data.ParameterDirection.Input;
                OrderDataParam.Value = OrderData;
                SqlExec.Parameters.Add(OrderDataParam);

                SqlParameter ReceiptDataParam = new System.Data.SqlClient.SqlParameter();
                // The parameter name is spelled @RecieptData and must match the procedure's
                // declaration exactly, even though the C# variable is spelled ReceiptDataParam.
                ReceiptDataParam.ParameterName = "@RecieptData";
                ReceiptDataParam.SqlDbType = System.Data.SqlDbType.Structured;
                ReceiptDataParam.TypeName = "dbo.FMCollectionType";
                ReceiptDataParam.Direction = System.Data.ParameterDirection.Input;
                ReceiptDataParam.Value = ReceiptData;
                SqlExec.Parameters.Add(ReceiptDataParam);

                // One transaction covers both row sets and the sync date.
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
        }

        /// <summary>
        /// Links a collection record to a receipt by passing both ids to procedure
        /// UpdateVoucherIdForMobCollection inside a transaction. The affected-row count is
        /// discarded by the runner, so this method cannot report whether any row matched.
        /// </summary>
        public void UpdateVoucherIdForMobCollection(int CollectionId, int RecieptId)
        {
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "UpdateVoucherIdForMobCollection";
                SqlExec.CommandType = CommandType.StoredProcedure;


                SqlParameter CollectionIdParam = new System.Data.SqlClient.SqlParameter();
                CollectionIdParam.ParameterName = "@CollectionId";
                CollectionIdParam.SqlDbType = System.Data.SqlDbType.Int;
                CollectionIdParam.Direction = System.Data.ParameterDirection.Input;
                CollectionIdParam.Value = CollectionId;
                // Two int inputs only, with no user stamping.
                SqlExec.Parameters.Add(CollectionIdParam);

                SqlParameter RecieptIdParam = new System.Data.SqlClient.SqlParameter();
                RecieptIdParam.ParameterName = "@RecieptId";
                RecieptIdParam.SqlDbType = System.Data.SqlDbType.Int;
                RecieptIdParam.Direction = System.Data.ParameterDirection.Input;
                RecieptIdParam.Value = RecieptId;
                SqlExec.Parameters.Add(RecieptIdParam);

                // A failed update is rolled back and rethrown; success returns nothing.
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
        }

        /// <summary>
        /// Works like UpdateVoucherIdForMobCollection but is keyed by the sales order number string
        /// and sets the order id through procedure UpdateVoucherIdForMobOrder. It runs in one
        /// transaction and returns nothing.
        /// </summary>
        public void UpdateVoucherIdForMobOrder(string SalesOrderNo, int SalesOrderId)
        {
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "UpdateVoucherIdForMobOrder";
                SqlExec.CommandType = CommandType.StoredProcedure;


                SqlParameter SalesOrderNoParam = new System.Data.SqlClient.SqlParameter();
                SalesOrderNoParam.ParameterName = "@SalesOrderNo";
                // The order number is sent as Unicode text with a size inferred from its length.
                SalesOrderNoParam.SqlDbType = System.Data.SqlDbType.NVarChar;
                SalesOrderNoParam.Direction = System.Data.ParameterDirection.Input;
                SalesOrderNoParam.Value = SalesOrderNo;
                SqlExec.Parameters.Add(SalesOrderNoParam);

                SqlParameter SalesOrderIdParam = new System.Data.SqlClient.SqlParameter();
                SalesOrderIdParam.ParameterName = "@SalesOrderId";
                // The int argument is widened into a BigInt parameter; every int value fits, so no
                // range handling is needed.
                SalesOrderIdParam.SqlDbType = System.Data.SqlDbType.BigInt;
                SalesOrderIdParam.Direction = System.Data.ParameterDirection.Input;
                SalesOrderIdParam.Value = SalesOrderId;
                SqlExec.Parameters.Add(SalesOrderIdParam);

                // Runs in its own short transaction like every other transactional save.
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
        }

        public void SaveSalesRegConFig(DataStructs.SalesRegFilter SaveConf, int RptConfigId, string RptConfigName, string SaveMode)
        {
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveSalesRegFilter";
                SqlExec.CommandType = CommandType.StoredProcedure;
                // Struct fields go in first; the three hand-built parameters are appended
                // afterwards to the same collection.
                GetStructToSqlCommand(SaveConf, SqlExec);

                SqlParameter RptConfigIdParam = new System.Data.SqlClient.SqlParameter();
                RptConfigIdParam.ParameterName = "@RptConfigId";
                RptConfigIdParam.SqlDbType = System.Data.SqlDbType.Int;
                RptConfigIdParam.Direction = System.Data.ParameterDirection.Input;
                RptConfigIdParam.Value = RptConfigId;
                SqlExec.Parameters.Add(RptConfigIdParam);

                SqlParameter RptConfigNameParam = new System.Data.SqlClient.SqlParameter();
                RptConfigNameParam.ParameterName = "@RptConfigName";
                // VarChar with a size inferred from the name's length.
                RptConfigNameParam.SqlDbType = System.Data.SqlDbType.VarChar;
                RptConfigNameParam.Direction = System.Data.ParameterDirection.Input;
                RptConfigNameParam.Value = RptConfigName;
                SqlExec.Parameters.Add(RptConfigNameParam);

                SqlParameter SaveModeParam = new System.Data.SqlClient.SqlParameter();
                SaveModeParam.ParameterName = "@SaveMode";
                // Char with no Size: SqlClient takes the length from the string, so a one-letter
                // mode is sent as a one-character value.
                SaveModeParam.SqlDbType = System.Data.SqlDbType.Char;
                SaveModeParam.Direction = System.Data.ParameterDirection.Input;
                SaveModeParam.Value = SaveMode;
                SqlExec.Parameters.Add(SaveModeParam);

                // Commits the filter and its config name together.
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
        }
        public void SaveItemPriceDetail(DataTable ItemPricing)
        {
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SavePriceListValues";
                SqlExec.CommandType = CommandType.StoredProcedure;

                SqlParameter ItemPriceListParam = new System.Data.SqlClient.SqlParameter();
                ItemPriceListParam.ParameterName = "@PriceDet";
                ItemPriceListParam.SqlDbType = System.Data.SqlDbType.Structured;
                ItemPriceListParam.TypeName = "dbo.PListEntryType";
                ItemPriceListParam.Direction = System.Data.ParameterDirection.Input;
                // The DataTable is passed as-is; its rows are read when the command executes.
                ItemPriceListParam.Value = ItemPricing;
                SqlExec.Parameters.Add(ItemPriceListParam);

                // All price rows are written in one transaction, so a bad row rolls back the whole
                // table.
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
        }

        /// <summary>
        /// Passes the incentive rows as one table-valued parameter, dbo.SalesDeliveryIncentiveType,
        /// to procedure SaveSalesDeliveryIncentive. There are no scalar parameters and no user
        /// stamping, so the procedure gets no user or machine identity from this call.
        /// </summary>
        public void SaveSalesDeliveryIncentive(DataTable SalesDeliveryIncentive)
        {
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveSalesDeliveryIncentive";
                SqlExec.CommandType = CommandType.StoredProcedure;

                SqlParameter SalesDeliveryIncentiveParam = new System.Data.SqlClient.SqlParameter();
                SalesDeliveryIncentiveParam.ParameterName = "@SalesDeliveryIncentive";
                SalesDeliveryIncentiveParam.SqlDbType = System.Data.SqlDbType.Structured;
                SalesDeliveryIncentiveParam.TypeName = "dbo.SalesDeliveryIncentiveType";
                SalesDeliveryIncentiveParam.Direction = System.Data.ParameterDirection.Input;
                SalesDeliveryIncentiveParam.Value = SalesDeliveryIncentive;
                SqlExec.Parameters.Add(SalesDeliveryIncentiveParam);

                // All rows commit or roll back together.
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
        }

        /// <summary>
        /// Sends barcode rows as table type dbo.ItemBarcodeType to procedure SaveItemBarcode in one
        /// transaction. There are no scalar parameters, so any item identity must travel inside the
        /// rows.
        /// </summary>
        public void SaveItemBarcode(DataTable ItemBarcode)
        {
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveItemBarcode";
                SqlExec.CommandType = CommandType.StoredProcedure;

                SqlParameter ItemBarcodeParam = new System.Data.SqlClient.SqlParameter();
                ItemBarcodeParam.ParameterName = "@ItemBarcode";
                ItemBarcodeParam.SqlDbType = System.Data.SqlDbType.Structured;
                ItemBarcodeParam.TypeName = "dbo.ItemBarcodeType";
                ItemBarcodeParam.Direction = System.Data.ParameterDirection.Input;
                ItemBarcodeParam.Value = ItemBarcode;
                SqlExec.Parameters.Add(ItemBarcodeParam);

                // Logged and rolled back on failure, like the other transactional saves.
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
        }

        /// <summary>
        /// Saves cash collection rows as dbo.CashCollectionType to procedure
        /// SaveCashCollectionStat, together with the transaction date. The rows and the date go in
        /// one transaction.
        /// </summary>
        public void SaveCashStatement(DataTable CashStat, DateTime EntryDate)
        {
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveCashCollectionStat";
                SqlExec.CommandType = CommandType.StoredProcedure;

                SqlParameter CashStatParam = new System.Data.SqlClient.SqlParameter();
                CashStatParam.ParameterName = "@CashCollection";
                CashStatParam.SqlDbType = System.Data.SqlDbType.Structured;
                CashStatParam.TypeName = "dbo.CashCollectionType";
                CashStatParam.Direction = System.Data.ParameterDirection.Input;
                CashStatParam.Value = CashStat;
                SqlExec.Parameters.Add(CashStatParam);

                SqlParameter TrnDateParam = new System.Data.SqlClient.SqlParameter();
                TrnDateParam.ParameterName = "@TrnDate";
                // SqlDbType.Date sends only the date part. An EntryDate carrying a time of 17:45
                // arrives with the time dropped, so any time the caller passes has no effect.
                TrnDateParam.SqlDbType = System.Data.SqlDbType.Date;
                TrnDateParam.Direction = System.Data.ParameterDirection.Input;
                TrnDateParam.Value = EntryDate;
                SqlExec.Parameters.Add(TrnDateParam);

                // One round trip carries both the rows and the date.
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
        }

        /// <summary>
        /// Despite the parameter name CashStat, this sends ledger reconciliation rows as table type
        /// dbo.tLedgerReconciliation to procedure SaveLedgerReconciliation. It is the only input.
        /// </summary>
        public void SaveLedgerWiseReconciliation(DataTable CashStat)
        {
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveLedgerReconciliation";
                SqlExec.CommandType = CommandType.StoredProcedure;

                SqlParameter CashStatParam = new System.Data.SqlClient.SqlParameter();
                CashStatParam.ParameterName = "@LedgerRecon";
                CashStatParam.SqlDbType = System.Data.SqlDbType.Structured;
                // The DataTable's columns must line up by position with dbo.tLedgerReconciliation.
                CashStatParam.TypeName = "dbo.tLedgerReconciliation";
                CashStatParam.Direction = System.Data.ParameterDirection.Input;
                CashStatParam.Value = CashStat;
                SqlExec.Parameters.Add(CashStatParam);

                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
        }

        /// <summary>
        /// Sends screen access rows as dbo.ScreenAccessSettingsType to procedure
        /// SaveScreenAccessRights in one transaction. No user identity is added here, so the rows
        /// themselves carry whatever users or screens they refer to.
        /// </summary>
        public void SaveScreenAccessRights(DataTable ScreenAccessRights)
        {
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveScreenAccessRights";
                SqlExec.CommandType = CommandType.StoredProcedure;

                SqlParameter ScreenAccessRightsParam = new System.Data.SqlClient.SqlParameter();
                ScreenAccessRightsParam.ParameterName = "@ScreenAccessRights";
                ScreenAccessRightsParam.SqlDbType = System.Data.SqlDbType.Structured;
                ScreenAccessRightsParam.TypeName = "dbo.ScreenAccessSettingsType";
                ScreenAccessRightsParam.Direction = System.Data.ParameterDirection.Input;
                ScreenAccessRightsParam.Value = ScreenAccessRights;
                SqlExec.Parameters.Add(ScreenAccessRightsParam);

                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
        }
        public void SaveUserSplRights(DataTable ScreenAccessRights)
        {
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveUserSplRights";
                SqlExec.CommandType = CommandType.StoredProcedure;

                SqlParameter ScreenAccessRightsParam = new System.Data.SqlClient.SqlParameter();
                ScreenAccessRightsParam.ParameterName = "@ScreenAccessRights";
                ScreenAccessRightsParam.SqlDbType = System.Data.SqlDbType.Structured;
                // The table type here is what distinguishes special rights from screen rights; the
                // parameter name alone does not.
                ScreenAccessRightsParam.TypeName = "dbo.SpecialRightsSettingsType";
                ScreenAccessRightsParam.Direction = System.Data.ParameterDirection.Input;
                ScreenAccessRightsParam.Value = ScreenAccessRights;
                SqlExec.Parameters.Add(ScreenAccessRightsParam);

                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
        }

        public void SaveCompanyConfig(DataTable CompanyConfig)
        {
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveCompanyConfig";
                SqlExec.CommandType = CommandType.StoredProcedure;

                SqlParameter CompanyConfigParam = new System.Data.SqlClient.SqlParameter();
                CompanyConfigParam.ParameterName = "@ConfigPara";
                CompanyConfigParam.SqlDbType = System.Data.SqlDbType.Structured;
                CompanyConfigParam.TypeName = "dbo.ConfigParaType";
                CompanyConfigParam.Direction = System.Data.ParameterDirection.Input;
                CompanyConfigParam.Value = CompanyConfig;
                SqlExec.Parameters.Add(CompanyConfigParam);

                // A rejected row rolls back every config row in the table.
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
        }

        /// <summary>
        /// Saves a receipt from the struct's public fields and returns the int key that procedure
        /// SaveReciept selects, or 0 if it selects no row. The id comes from
        /// SaveDataSqlTransactionWithRet, so the transaction is already committed when the caller
        /// receives it.
        /// </summary>
        public int SaveReciept(DataStructs.SaveReciept SaveRcpt)
        {
            int RecieptId = 0;
            // Stamped before the fields are read, so these values reach the procedure.
            SaveRcpt.UserId = HorizonMainClass.UserInfo.UserId;
            SaveRcpt.MachineName = HorizonMainClass.UserInfo.MachineName;

            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveReciept";
                SqlExec.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(SaveRcpt, SqlExec);

                // A wrongly typed result from the procedure throws inside the runner, rolls back
                // the receipt and is rethrown from the catch below.
                RecieptId = SaveDataSqlTransactionWithRet(SqlExec);

            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
            // Reached only on success; failures leave through throw.
            return RecieptId;
        }

        /// <summary>
        /// Saves a payment the same way SaveReciept saves a receipt. The struct's fields go to
        /// procedure SavePayment, and the int key the procedure selects is returned after commit,
        /// or 0 if it selects no row.
        /// </summary>
        public int SavePayment(DataStructs.SavePayment SavePayment)
        {
            int PaymentId = 0;

            SavePayment.UserId = HorizonMainClass.UserInfo.UserId;
            SavePayment.MachineName = HorizonMainClass.UserInfo.MachineName;

            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SavePayment";
                SqlExec.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(SavePayment, SqlExec);

                // The returned id is whatever the procedure's first selected value is, unboxed to
                // int.
                PaymentId = SaveDataSqlTransactionWithRet(SqlExec);

            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
            return PaymentId;
        }
        /// <summary>
        /// Saves ledger details from the struct's fields through procedure SaveLedgerDetail in one
        /// transaction, after stamping the logged-in user's identity. Nothing is returned.
        /// </summary>
        public void SaveLedgerDetail(DataStructs.LedgerStruct SaveCust)
        {
            SaveCust.UserId = HorizonMainClass.UserInfo.UserId;
            SaveCust.MachineName = HorizonMainClass.UserInfo.MachineName;

            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveLedgerDetail";
                SqlExec.CommandType = CommandType.StoredProcedure;
                // Every public field of SaveCust becomes a parameter, so the procedure must accept
                // them all.
                GetStructToSqlCommand(SaveCust, SqlExec);
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
        }

        /// <summary>
        /// Saves mobile order profile settings from the struct's fields through procedure
        /// SaveMobileOrderProfile, with the logged-in user's identity stamped in first.
        /// </summary>
        public void SaveMobProfileSettings(DataStructs.SaveMobileOrderProfile SaveMobSet)
        {
            SaveMobSet.UserId = HorizonMainClass.UserInfo.UserId;
            SaveMobSet.MachineName = HorizonMainClass.UserInfo.MachineName;

            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveMobileOrderProfile";
                SqlExec.CommandType = CommandType.StoredProcedure;
                // The stamped UserId and MachineName are sent as @UserId and @MachineName, like
                // any other field.
                GetStructToSqlCommand(SaveMobSet, SqlExec);
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
        }

        /// <summary>
        /// Saves a purchase voucher header from the struct, together with three detail sets: item
        /// lines, per-item tax lines and account lines. All of it goes in one procedure call and
        /// one transaction, and the new id is returned. The return sits inside the try, so a
        /// failure skips it and is logged and rethrown with no fallback value.
        /// </summary>
        public int SavePurchase(DataStructs.SavePurchase PrchSrct, DataTable ItemDet, DataTable ItemTaxDet, DataTable PurchAccDet)
        {
            PrchSrct.UserId = HorizonMainClass.UserInfo.UserId;
            PrchSrct.MachineName = HorizonMainClass.UserInfo.MachineName;

            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SavePurchase";
                SqlExec.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(PrchSrct, SqlExec);

                SqlParameter ItemDetParam = new System.Data.SqlClient.SqlParameter();
                ItemDetParam.ParameterName = "@ItemDet";
                ItemDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                // Item lines must match dbo.tPurchaseItemDetailType by column position.
                ItemDetParam.TypeName = "dbo.tPurchaseItemDetailType";
                ItemDetParam.Direction = System.Data.ParameterDirection.Input;
                ItemDetParam.Value = ItemDet;
                SqlExec.Parameters.Add(ItemDetParam);

                SqlParameter ItemTaxDetParam = new System.Data.SqlClient.SqlParameter();
                ItemTaxDetParam.ParameterName = "@ItemTaxDet";
                ItemTaxDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                // Tax rows are a separate set so each item can carry several tax lines; they must
                // follow dbo.tPurchaseItemTaxDetailType.
                ItemTaxDetParam.TypeName = "dbo.tPurchaseItemTaxDetailType";
                ItemTaxDetParam.Direction = System.Data.ParameterDirection.Input;
                ItemTaxDetParam.Value = ItemTaxDet;
                SqlExec.Parameters.Add(ItemTaxDetParam);

                SqlParameter PurchAccDetParam = new System.Data.SqlClient.SqlParameter();
                PurchAccDetParam.ParameterName = "@AccountDet";
                PurchAccDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                // Account rows follow dbo.tPurchaseAccountDetailType and are written in the same
                // transaction as the items.
                PurchAccDetParam.TypeName = "dbo.tPurchaseAccountDetailType";
                PurchAccDetParam.Direction = System.Data.ParameterDirection.Input;
                PurchAccDetParam.Value = PurchAccDet;
                SqlExec.Parameters.Add(PurchAccDetParam);

                // Returns straight from the runner; the transaction has committed by the time the
                // value comes back.
                return SaveDataSqlTransactionWithRet(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
        }

        /// <summary>
        /// Saves a sales voucher the same way SavePurchase saves a purchase, with header fields
        /// from the struct and item, tax and account rows as sales table types. The new id is
        /// returned through a local variable after the try.
        /// </summary>
        public int SaveSales(DataStructs.SaveSales SalesSrct, DataTable ItemDet, DataTable ItemTaxDet, DataTable PurchAccDet)
        {
            SalesSrct.UserId = HorizonMainClass.UserInfo.UserId;
            SalesSrct.MachineName = HorizonMainClass.UserInfo.MachineName;
            int NewId = 0;
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveSales";
                SqlExec.CommandType = CommandType.StoredProcedure;
                // Header fields become parameters before the three table-valued parameters are
                // added.
                GetStructToSqlCommand(SalesSrct, SqlExec);

                SqlParameter ItemDetParam = new System.Data.SqlClient.SqlParameter();
                ItemDetParam.ParameterName = "@ItemDet";
                ItemDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                // The sales item table type differs from the purchase one, so purchase DataTables
                // cannot be reused here.
                ItemDetParam.TypeName = "dbo.tSalesItemDetailType";
                ItemDetParam.Direction = System.Data.ParameterDirection.Input;
                ItemDetParam.Value = ItemDet;
                SqlExec.Parameters.Add(ItemDetParam);

                SqlParameter ItemTaxDetParam = new System.Data.SqlClient.SqlParameter();
                ItemTaxDetParam.ParameterName = "@ItemTaxDet";
                ItemTaxDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                ItemTaxDetParam.TypeName = "dbo.tSalesItemTaxDetailType";
                ItemTaxDetParam.Direction = System.Data.ParameterDirection.Input;
                ItemTaxDetParam.Value = ItemTaxDet;
                SqlExec.Parameters.Add(ItemTaxDetParam);

                SqlParameter PurchAccDetParam = new System.Data.SqlClient.SqlParameter();
                PurchAccDetParam.ParameterName = "@AccountDet";
                PurchAccDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                PurchAccDetParam.TypeName = "dbo.tSalesAccountDetailType";
                PurchAccDetParam.Direction = System.Data.ParameterDirection.Input;
                PurchAccDetParam.Value = PurchAccDet;
                SqlExec.Parameters.Add(PurchAccDetParam);

                // Set only if the runner succeeds; otherwise the catch rethrows and the value is
                // never returned.
                NewId = SaveDataSqlTransactionWithRet(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
            // Returns the id that procedure SaveSales selected, or 0 if it selected none.
            return NewId;
        }

        public int SavePhysicalStkAdjVoucher(int Id, DateTime VchDate, string Discription, DataTable ItemDet, string SaveMode)
        {
            int NewId = 0;
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SavePhysicalStkAdjVoucher";
                SqlExec.CommandType = CommandType.StoredProcedure;

                SqlParameter IdParam = new System.Data.SqlClient.SqlParameter();
                IdParam.ParameterName = "@Id";
                // The int Id is widened into a BigInt parameter, which holds any int.
                IdParam.SqlDbType = System.Data.SqlDbType.BigInt;
                IdParam.Direction = System.Data.ParameterDirection.Input;
                IdParam.Value = Id;
                SqlExec.Parameters.Add(IdParam);

                SqlParameter TrnDateParam = new System.Data.SqlClient.SqlParameter();
                TrnDateParam.ParameterName = "@TrnDate";
                // Date type, so any time in VchDate is dropped before it reaches the procedure.
                TrnDateParam.SqlDbType = System.Data.SqlDbType.Date;
                TrnDateParam.Direction = System.Data.ParameterDirection.Input;
                TrnDateParam.Value = VchDate;
                SqlExec.Parameters.Add(TrnDateParam);

                SqlParameter DiscriptionParam = new System.Data.SqlClient.SqlParameter();
                // The parameter name is spelled @Discription and must match the procedure as
                // written.
                DiscriptionParam.ParameterName = "@Discription";
                DiscriptionParam.SqlDbType = System.Data.SqlDbType.NVarChar;
                DiscriptionParam.Direction = System.Data.ParameterDirection.Input;
                DiscriptionParam.Value = Discription;
                SqlExec.Parameters.Add(DiscriptionParam);

                SqlParameter SaveModeParam = new System.Data.SqlClient.SqlParameter();
                SaveModeParam.ParameterName = "@SaveMode";
                // Here SaveMode is NVarChar, while other methods send it as VarChar or Char; each
                // follows its own procedure.
                SaveModeParam.SqlDbType = System.Data.SqlDbType.NVarChar;
                SaveModeParam.Direction = System.Data.ParameterDirection.Input;
                SaveModeParam.Value = SaveMode;
                SqlExec.Parameters.Add(SaveModeParam);

                SqlParameter ItemDetParam = new System.Data.SqlClient.SqlParameter();
                ItemDetParam.ParameterName = "@PhysicalStkAdjItems";
                ItemDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                // Adjustment rows must follow dbo.PhysicalStkAdjItemsType column order.
                ItemDetParam.TypeName = "dbo.PhysicalStkAdjItemsType";
                ItemDetParam.Direction = System.Data.ParameterDirection.Input;
                ItemDetParam.Value = ItemDet;
                SqlExec.Parameters.Add(ItemDetParam);

                // A failure rolls back the voucher and its items together.
                NewId = SaveDataSqlTransactionWithRet(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
            // Returned only after a successful commit.
            return NewId;
        }

        /// <summary>
        /// Saves a scheme header from the struct and its detail rows as dbo.SchemeDetType through
        /// procedure SaveScheme. Header and details are sent in one transaction, with the logged-in
        /// user's identity stamped first.
        /// </summary>
        public int SaveScheme(DataStructs.Scheme SchemeSrct, DataTable ItemDet)
        {
            SchemeSrct.UserId = HorizonMainClass.UserInfo.UserId;
            SchemeSrct.MachineName = HorizonMainClass.UserInfo.MachineName;
            int NewId = 0;
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveScheme";
                SqlExec.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(SchemeSrct, SqlExec);

                SqlParameter ItemDetParam = new System.Data.SqlClient.SqlParameter();
                ItemDetParam.ParameterName = "@SchemeDet";
                ItemDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                // Detail rows must match dbo.SchemeDetType by column position.
                ItemDetParam.TypeName = "dbo.SchemeDetType";
                ItemDetParam.Direction = System.Data.ParameterDirection.Input;
                ItemDetParam.Value = ItemDet;
                SqlExec.Parameters.Add(ItemDetParam);

                // Uses the runner that executes without reading back a result.
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
            return NewId;
        }

        /// <summary>
        /// Saves a loading sheet header from the struct with its bill rows
        /// (dbo.LoadingSheetBillDetType) and bill item rows (dbo.LoadingSheetBillItemDetType).
        /// Everything goes in one transaction, and the id that procedure SaveLoadingSheet selects
        /// is returned.
        /// </summary>
        public int SaveLoadingSheet(DataStructs.SaveLoadingSheet LoadingSrct, DataTable BillDet, DataTable BillItemDet)
        {
            LoadingSrct.UserId = HorizonMainClass.UserInfo.UserId;
            LoadingSrct.MachineName = HorizonMainClass.UserInfo.MachineName;
            int NewId = 0;
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveLoadingSheet";
                SqlExec.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(LoadingSrct, SqlExec);

                SqlParameter ItemDetParam = new System.Data.SqlClient.SqlParameter();
                // The variable is named ItemDetParam but carries the bill rows as @BillDet.
                ItemDetParam.ParameterName = "@BillDet";
                ItemDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                ItemDetParam.TypeName = "dbo.LoadingSheetBillDetType";
                ItemDetParam.Direction = System.Data.ParameterDirection.Input;
                ItemDetParam.Value = BillDet;
                SqlExec.Parameters.Add(ItemDetParam);

                SqlParameter BillItemDetParam = new System.Data.SqlClient.SqlParameter();
                BillItemDetParam.ParameterName = "@BillItemDet";
                BillItemDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                BillItemDetParam.TypeName = "dbo.LoadingSheetBillItemDetType";
                BillItemDetParam.Direction = System.Data.ParameterDirection.Input;
                BillItemDetParam.Value = BillItemDet;
                SqlExec.Parameters.Add(BillItemDetParam);

                // Bills and bill items commit or roll back together with the header.
                NewId = SaveDataSqlTransactionWithRet(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
            return NewId;
        }

        /// <summary>
        /// Saves a sales order header from the struct with item, tax and account rows as sales
        /// order table types. It returns the id that procedure SaveSalesOrder selects, directly
        /// from inside the try.
        /// </summary>
        public int SaveSalesOrder(DataStructs.SaveSalesOrder SalesSrct, DataTable ItemDet, DataTable ItemTaxDet, DataTable PurchAccDet)
        {
            SalesSrct.UserId = HorizonMainClass.UserInfo.UserId;
            SalesSrct.MachineName = HorizonMainClass.UserInfo.MachineName;

            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveSalesOrder";
                SqlExec.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(SalesSrct, SqlExec);

                SqlParameter ItemDetParam = new System.Data.SqlClient.SqlParameter();
                ItemDetParam.ParameterName = "@ItemDet";
                ItemDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                // The table type for the item rows is given without a schema prefix here, while
                // the other two parameters name dbo explicitly.
                ItemDetParam.TypeName = "tSalesOrderItemDetailType";
                ItemDetParam.Direction = System.Data.ParameterDirection.Input;
                ItemDetParam.Value = ItemDet;
                SqlExec.Parameters.Add(ItemDetParam);

                SqlParameter ItemTaxDetParam = new System.Data.SqlClient.SqlParameter();
                ItemTaxDetParam.ParameterName = "@ItemTaxDet";
                ItemTaxDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                ItemTaxDetParam.TypeName = "dbo.tSalesOrderItemTaxDetailType";
                ItemTaxDetParam.Direction = System.Data.ParameterDirection.Input;
                ItemTaxDetParam.Value = ItemTaxDet;
                SqlExec.Parameters.Add(ItemTaxDetParam);

                SqlParameter PurchAccDetParam = new System.Data.SqlClient.SqlParameter();
                PurchAccDetParam.ParameterName = "@AccountDet";
                PurchAccDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                PurchAccDetParam.TypeName = "dbo.tSalesOrderAccountDetailType";
                PurchAccDetParam.Direction = System.Data.ParameterDirection.Input;
                PurchAccDetParam.Value = PurchAccDet;
                SqlExec.Parameters.Add(PurchAccDetParam);

                // Returns the runner's id directly after commit; failures fall through to the
                // catch and are rethrown.
                return SaveDataSqlTransactionWithRet(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
        }

        /// <summary>
        /// Saves a purchase order in the same shape as SaveSalesOrder, with header fields, item,
        /// tax and account rows as purchase order table types. It returns the id that procedure
        /// SavePurchaseOrder selects.
        /// </summary>
        public int SavePurchaseOrder(DataStructs.SavePurchaseOrder PrchSrct, DataTable ItemDet, DataTable ItemTaxDet, DataTable PurchAccDet)
        {
            PrchSrct.UserId = HorizonMainClass.UserInfo.UserId;
            PrchSrct.MachineName = HorizonMainClass.UserInfo.MachineName;

            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SavePurchaseOrder";
                SqlExec.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(PrchSrct, SqlExec);

                SqlParameter ItemDetParam = new System.Data.SqlClient.SqlParameter();
                ItemDetParam.ParameterName = "@ItemDet";
                ItemDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                // Purchase order item rows must follow dbo.tPurchaseOrderItemDetailType.
                ItemDetParam.TypeName = "dbo.tPurchaseOrderItemDetailType";
                ItemDetParam.Direction = System.Data.ParameterDirection.Input;
                ItemDetParam.Value = ItemDet;
                SqlExec.Parameters.Add(ItemDetParam);

                SqlParameter ItemTaxDetParam = new System.Data.SqlClient.SqlParameter();
                ItemTaxDetParam.ParameterName = "@ItemTaxDet";
                ItemTaxDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                ItemTaxDetParam.TypeName = "dbo.tPurchaseOrderItemTaxDetailType";
                ItemTaxDetParam.Direction = System.Data.ParameterDirection.Input;
                ItemTaxDetParam.Value = ItemTaxDet;
                SqlExec.Parameters.Add(ItemTaxDetParam);

                SqlParameter PurchAccDetParam = new System.Data.SqlClient.SqlParameter();
                PurchAccDetParam.ParameterName = "@AccountDet";
                PurchAccDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                PurchAccDetParam.TypeName = "dbo.tPurchaseOrderAccountDetailType";
                PurchAccDetParam.Direction = System.Data.ParameterDirection.Input;
                PurchAccDetParam.Value = PurchAccDet;
                SqlExec.Parameters.Add(PurchAccDetParam);

                // The whole order is one transaction; the id comes back only after commit.
                return SaveDataSqlTransactionWithRet(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
        }

        /// <summary>
        /// Saves a credit note header with item, tax and account rows as credit note table types.
        /// It returns the id that procedure SaveCreditNote selects, or 0 if it selects none.
        /// </summary>
        public int SaveCreditNote(DataStructs.SaveCreditNote CNoteSrct, DataTable ItemDet, DataTable ItemTaxDet, DataTable PurchAccDet)
        {
            CNoteSrct.UserId = HorizonMainClass.UserInfo.UserId;
            CNoteSrct.MachineName = HorizonMainClass.UserInfo.MachineName;
            int NewId = 0;
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveCreditNote";
                SqlExec.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(CNoteSrct, SqlExec);

                SqlParameter ItemDetParam = new System.Data.SqlClient.SqlParameter();
                ItemDetParam.ParameterName = "@ItemDet";
                ItemDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                // Credit note rows have their own table types, distinct from sales and purchase.
                ItemDetParam.TypeName = "dbo.tCreditNoteItemDetailType";
                ItemDetParam.Direction = System.Data.ParameterDirection.Input;
                ItemDetParam.Value = ItemDet;
                SqlExec.Parameters.Add(ItemDetParam);

                SqlParameter ItemTaxDetParam = new System.Data.SqlClient.SqlParameter();
                ItemTaxDetParam.ParameterName = "@ItemTaxDet";
                ItemTaxDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                ItemTaxDetParam.TypeName = "dbo.tCreditNoteItemTaxDetailType";
                ItemTaxDetParam.Direction = System.Data.ParameterDirection.Input;
                ItemTaxDetParam.Value = ItemTaxDet;
                SqlExec.Parameters.Add(ItemTaxDetParam);

                SqlParameter PurchAccDetParam = new System.Data.SqlClient.SqlParameter();
                PurchAccDetParam.ParameterName = "@AccountDet";
                PurchAccDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                PurchAccDetParam.TypeName = "dbo.tCreditNoteAccountDetailType";
                PurchAccDetParam.Direction = System.Data.ParameterDirection.Input;
                PurchAccDetParam.Value = PurchAccDet;
                SqlExec.Parameters.Add(PurchAccDetParam);

                // A cast or procedure failure rolls back the note and all its rows.
                NewId = SaveDataSqlTransactionWithRet(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
            return NewId;
        }

        /// <summary>
        /// Saves a debit note exactly as SaveCreditNote does, but with debit note table types and
        /// procedure SaveDebitNote. The selected id is returned after commit.
        /// </summary>
        public int SaveDebitNote(DataStructs.SaveDebitNote DNoteSrct, DataTable ItemDet, DataTable ItemTaxDet, DataTable PurchAccDet)
        {
            DNoteSrct.UserId = HorizonMainClass.UserInfo.UserId;
            DNoteSrct.MachineName = HorizonMainClass.UserInfo.MachineName;
            int NewId = 0;
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveDebitNote";
                SqlExec.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(DNoteSrct, SqlExec);

                SqlParameter ItemDetParam = new System.Data.SqlClient.SqlParameter();
                ItemDetParam.ParameterName = "@ItemDet";
                ItemDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                // Item rows must follow dbo.tDebitNoteItemDetailType by position.
                ItemDetParam.TypeName = "dbo.tDebitNoteItemDetailType";
                ItemDetParam.Direction = System.Data.ParameterDirection.Input;
                ItemDetParam.Value = ItemDet;
                SqlExec.Parameters.Add(ItemDetParam);

                SqlParameter ItemTaxDetParam = new System.Data.SqlClient.SqlParameter();
                ItemTaxDetParam.ParameterName = "@ItemTaxDet";
                ItemTaxDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                ItemTaxDetParam.TypeName = "dbo.tDebitNoteItemTaxDetailType";
                ItemTaxDetParam.Direction = System.Data.ParameterDirection.Input;
                ItemTaxDetParam.Value = ItemTaxDet;
                SqlExec.Parameters.Add(ItemTaxDetParam);

                SqlParameter PurchAccDetParam = new System.Data.SqlClient.SqlParameter();
                PurchAccDetParam.ParameterName = "@AccountDet";
                PurchAccDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                PurchAccDetParam.TypeName = "dbo.tDebitNoteAccountDetailType";
                PurchAccDetParam.Direction = System.Data.ParameterDirection.Input;
                PurchAccDetParam.Value = PurchAccDet;
                SqlExec.Parameters.Add(PurchAccDetParam);

                // Only assigned when execution and commit both succeed.
                NewId = SaveDataSqlTransactionWithRet(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
            return NewId;
        }

        public int SaveJournal(DataStructs.SaveJournal JournalSrct, DataTable LedgerDet)
        {
            JournalSrct.UserId = HorizonMainClass.UserInfo.UserId;
            JournalSrct.MachineName = HorizonMainClass.UserInfo.MachineName;
            int NewId = 0;
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveJournal";
                SqlExec.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(JournalSrct, SqlExec);

                SqlParameter PurchAccDetParam = new System.Data.SqlClient.SqlParameter();
                PurchAccDetParam.ParameterName = "@AccountDet";
                PurchAccDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                // The ledger lines are sent under the parameter name @AccountDet, which is shared
                // with the voucher methods above but uses the journal's own table type.
                PurchAccDetParam.TypeName = "dbo.tJournalVoucherDetType";
                PurchAccDetParam.Direction = System.Data.ParameterDirection.Input;
                PurchAccDetParam.Value = LedgerDet;
                SqlExec.Parameters.Add(PurchAccDetParam);

                // Header and lines commit together; any failure rolls back both.
                NewId = SaveDataSqlTransactionWithRet(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
            return NewId;
        }

        /// <summary>
        /// Saves a stock journal header from the struct with its item rows as
        /// dbo.tStkJournalItemDetailType in one transaction. Nothing is returned.
        /// </summary>
        public void SaveStkJournal(DataStructs.SaveStockJournal DNoteSrct, DataTable ItemDet)
        {
            DNoteSrct.UserId = HorizonMainClass.UserInfo.UserId;
            DNoteSrct.MachineName = HorizonMainClass.UserInfo.MachineName;
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveStkJournal";
                SqlExec.CommandType = CommandType.StoredProcedure;
                // The stamped user fields travel with the header fields.
                GetStructToSqlCommand(DNoteSrct, SqlExec);

                SqlParameter ItemDetParam = new System.Data.SqlClient.SqlParameter();
                ItemDetParam.ParameterName = "@ItemDet";
                ItemDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                ItemDetParam.TypeName = "dbo.tStkJournalItemDetailType";
                ItemDetParam.Direction = System.Data.ParameterDirection.Input;
                ItemDetParam.Value = ItemDet;
                SqlExec.Parameters.Add(ItemDetParam);

                // Runs without reading back any result.
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
        }

        /// <summary>
        /// Saves a manufacturing voucher header with two row sets: item rows
        /// (dbo.tManufacturingVchItemDetailType) and the product composition rows
        /// (dbo.tManufacturingVchProductCompositionDetailType). All of it goes in one transaction
        /// through procedure SaveManufacturingVch.
        /// </summary>
        public void SaveManufacturingVch(DataStructs.SaveManufacturingVch DNoteSrct, DataTable ItemDet, DataTable ItemComposition)
        {
            DNoteSrct.UserId = HorizonMainClass.UserInfo.UserId;
            DNoteSrct.MachineName = HorizonMainClass.UserInfo.MachineName;
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveManufacturingVch";
                SqlExec.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(DNoteSrct, SqlExec);

                SqlParameter ItemDetParam = new System.Data.SqlClient.SqlParameter();
                ItemDetParam.ParameterName = "@ItemDet";
                ItemDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                ItemDetParam.TypeName = "dbo.tManufacturingVchItemDetailType";
                ItemDetParam.Direction = System.Data.ParameterDirection.Input;
                ItemDetParam.Value = ItemDet;
                SqlExec.Parameters.Add(ItemDetParam);

                SqlParameter ItemCompositionParam = new System.Data.SqlClient.SqlParameter();
                ItemCompositionParam.ParameterName = "@ItemComposition";
                ItemCompositionParam.SqlDbType = System.Data.SqlDbType.Structured;
                // Composition rows go in the same call, so items and their composition are stored
                // atomically.
                ItemCompositionParam.TypeName = "dbo.tManufacturingVchProductCompositionDetailType";
                ItemCompositionParam.Direction = System.Data.ParameterDirection.Input;
                ItemCompositionParam.Value = ItemComposition;
                SqlExec.Parameters.Add(ItemCompositionParam);

                // Nothing is returned; success is signalled only by the absence of an exception.
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
        }

        /// <summary>
        /// Saves a product composition header from the struct and its detail rows as
        /// dbo.ProductCompositionDetailType through procedure SaveProductComposition. The logged-in
        /// user's identity is stamped first.
        /// </summary>
        public void SaveProductComposition(DataStructs.ProductComposition PCSrct, DataTable ItemDet)
        {
            PCSrct.UserId = HorizonMainClass.UserInfo.UserId;
            PCSrct.MachineName = HorizonMainClass.UserInfo.MachineName;
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveProductComposition";
                SqlExec.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(PCSrct, SqlExec);

                SqlParameter ItemDetParam = new System.Data.SqlClient.SqlParameter();
                ItemDetParam.ParameterName = "@ItemDet";
                ItemDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                ItemDetParam.TypeName = "dbo.ProductCompositionDetailType";
                ItemDetParam.Direction = System.Data.ParameterDirection.Input;
                ItemDetParam.Value = ItemDet;
                SqlExec.Parameters.Add(ItemDetParam);

                // Header and detail rows commit together.
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
        }

        /// <summary>
        /// Sends group rows as dbo.KvatGrpTypeType to procedure SaveKVatGroups in one transaction,
        /// with no scalar parameters.
        /// </summary>
        public void SaveKvatGroup(DataTable KvatGrp)
        {
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveKVatGroups";
                SqlExec.CommandType = CommandType.StoredProcedure;


                SqlParameter KvatGrpParam = new System.Data.SqlClient.SqlParameter();
                KvatGrpParam.ParameterName = "@KvatGrp";
                KvatGrpParam.SqlDbType = System.Data.SqlDbType.Structured;
                // Rows must follow dbo.KvatGrpTypeType column order.
                KvatGrpParam.TypeName = "dbo.KvatGrpTypeType";
                KvatGrpParam.Direction = System.Data.ParameterDirection.Input;
                KvatGrpParam.Value = KvatGrp;
                SqlExec.Parameters.Add(KvatGrpParam);

                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                // The log label is the class's full type name plus the method name, giving
                // HorizonDataExchange.SaveData:SaveKvatGroup. Most other methods log only the
                // method name.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw;
            }
        }

        /// <summary>
        /// Imports item masters in bulk. Besides the item rows, it sends the financial year code
        /// and books-from date from HorizonMainClass.CompanyInfo and the user identity from
        /// UserInfo as separate scalar parameters. Both shared objects must therefore be loaded
        /// before the import. The no-timeout runner lets a large import finish, and a single bad
        /// row rolls back the whole batch.
        /// </summary>
        public void SaveItemMasteDetBulkImport(DataTable ItemMasterDet)
        {
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveItemMasteDetBulkImport";
                SqlExec.CommandType = CommandType.StoredProcedure;

                SqlParameter FinYearParam = new System.Data.SqlClient.SqlParameter();
                FinYearParam.ParameterName = "@FinYear";
                FinYearParam.SqlDbType = System.Data.SqlDbType.Int;
                FinYearParam.Direction = System.Data.ParameterDirection.Input;
                // The financial year comes from the open company, so the import applies to
                // whichever year is currently loaded.
                FinYearParam.Value = HorizonMainClass.CompanyInfo.FinYrCd;
                SqlExec.Parameters.Add(FinYearParam);

                SqlParameter OpnDateParam = new System.Data.SqlClient.SqlParameter();
                OpnDateParam.ParameterName = "@OpnDate";
                OpnDateParam.SqlDbType = System.Data.SqlDbType.Date;
                OpnDateParam.Direction = System.Data.ParameterDirection.Input;
                // Date type, so only the date part of BooksFromDate is sent and used as the
                // opening date.
                OpnDateParam.Value = HorizonMainClass.CompanyInfo.BooksFromDate;
                SqlExec.Parameters.Add(OpnDateParam);

                SqlParameter ItemMasterDetParam = new System.Data.SqlClient.SqlParameter();
                ItemMasterDetParam.ParameterName = "@ItemMasterDet";
                ItemMasterDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                // Item master rows must follow dbo.ItemMasterDetType column order.
                ItemMasterDetParam.TypeName = "dbo.ItemMasterDetType";
                ItemMasterDetParam.Direction = System.Data.ParameterDirection.Input;
                ItemMasterDetParam.Value = ItemMasterDet;
                SqlExec.Parameters.Add(ItemMasterDetParam);


                SqlParameter UserIdParam = new System.Data.SqlClient.SqlParameter();
                UserIdParam.ParameterName = "@UserId";
                UserIdParam.SqlDbType = System.Data.SqlDbType.Int;
                UserIdParam.Direction = System.Data.ParameterDirection.Input;
                // Identity is added as plain parameters because this method has no struct to
                // stamp.
                UserIdParam.Value = HorizonMainClass.UserInfo.UserId;
                SqlExec.Parameters.Add(UserIdParam);

                SqlParameter MachineNameParam = new System.Data.SqlClient.SqlParameter();
                MachineNameParam.ParameterName = "@MachineName";
                MachineNameParam.SqlDbType = System.Data.SqlDbType.VarChar;
                MachineNameParam.Direction = System.Data.ParameterDirection.Input;
                MachineNameParam.Value = HorizonMainClass.UserInfo.MachineName;
                SqlExec.Parameters.Add(MachineNameParam);

                // The whole import is a single transaction.
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                // Logs with the full type name and method name, like SaveKvatGroup.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw;
            }
        }

        /// <summary>
        /// Imports ledger masters in bulk exactly as SaveItemMasteDetBulkImport does for items,
        /// with the same year, opening date and user parameters. The rows are sent as
        /// dbo.LedgerMasterDetType to procedure SaveLedgerMasteDetBulkImport.
        /// </summary>
        public void SaveLedgerMasteDetBulkImport(DataTable LedgerMasterDet)
        {
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveLedgerMasteDetBulkImport";
                SqlExec.CommandType = CommandType.StoredProcedure;

                SqlParameter FinYearParam = new System.Data.SqlClient.SqlParameter();
                FinYearParam.ParameterName = "@FinYear";
                FinYearParam.SqlDbType = System.Data.SqlDbType.Int;
                FinYearParam.Direction = System.Data.ParameterDirection.Input;
                // Read from shared company state at call time.
                FinYearParam.Value = HorizonMainClass.CompanyInfo.FinYrCd;
                SqlExec.Parameters.Add(FinYearParam);

                SqlParameter OpnDateParam = new System.Data.SqlClient.SqlParameter();
                OpnDateParam.ParameterName = "@OpnDate";
                OpnDateParam.SqlDbType = System.Data.SqlDbType.Date;
                OpnDateParam.Direction = System.Data.ParameterDirection.Input;
                OpnDateParam.Value = HorizonMainClass.CompanyInfo.BooksFromDate;
                SqlExec.Parameters.Add(OpnDateParam);

                SqlParameter LedgerMasterDetParam = new System.Data.SqlClient.SqlParameter();
                LedgerMasterDetParam.ParameterName = "@LedgerMasterDet";
                LedgerMasterDetParam.SqlDbType = System.Data.SqlDbType.Structured;
                // Ledger rows must follow dbo.LedgerMasterDetType column order.
                LedgerMasterDetParam.TypeName = "dbo.LedgerMasterDetType";
                LedgerMasterDetParam.Direction = System.Data.ParameterDirection.Input;
                LedgerMasterDetParam.Value = LedgerMasterDet;
                SqlExec.Parameters.Add(LedgerMasterDetParam);


                SqlParameter UserIdParam = new System.Data.SqlClient.SqlParameter();
                UserIdParam.ParameterName = "@UserId";
                UserIdParam.SqlDbType = System.Data.SqlDbType.Int;
                UserIdParam.Direction = System.Data.ParameterDirection.Input;
                UserIdParam.Value = HorizonMainClass.UserInfo.UserId;
                SqlExec.Parameters.Add(UserIdParam);

                SqlParameter MachineNameParam = new System.Data.SqlClient.SqlParameter();
                MachineNameParam.ParameterName = "@MachineName";
                MachineNameParam.SqlDbType = System.Data.SqlDbType.VarChar;
                MachineNameParam.Direction = System.Data.ParameterDirection.Input;
                MachineNameParam.Value = HorizonMainClass.UserInfo.MachineName;
                SqlExec.Parameters.Add(MachineNameParam);

                // One transaction for all imported ledgers.
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw;
            }
        }
        /// <summary>
        /// Saves a unit from the struct's fields through procedure SaveUnit after stamping the
        /// logged-in user's identity. Nothing is returned.
        /// </summary>
        public void SaveUnit(DataStructs.Unit SaveDs)
        {
            SaveDs.UserId = HorizonMainClass.UserInfo.UserId;
            SaveDs.MachineName = HorizonMainClass.UserInfo.MachineName;

            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveUnit";
                SqlExec.CommandType = CommandType.StoredProcedure;
                // Each public field of the unit struct becomes a named parameter.
                GetStructToSqlCommand(SaveDs, SqlExec);
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + ":");
                throw;
            }
        }
        /// <summary>
        /// Saves a simple entity from the struct's fields through procedure SaveSimpleObjects.
        /// Which kind of entity is saved depends on what the struct's fields carry, since this
        /// method adds nothing else.
        /// </summary>
        public void SaveSimpleObjects(DataStructs.SimpleEntityStruct SaveDs)
        {
            SaveDs.UserId = HorizonMainClass.UserInfo.UserId;
            SaveDs.MachineName = HorizonMainClass.UserInfo.MachineName;

            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveSimpleObjects";
                SqlExec.CommandType = CommandType.StoredProcedure;
                // The procedure must accept every public field of the struct, including the
                // stamped identity fields.
                GetStructToSqlCommand(SaveDs, SqlExec);

                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + ":");
                throw;
            }
        }

        /// <summary>
        /// Saves a billing name from the struct's fields through procedure SaveBillingName and
        /// returns the int the procedure selects, or 0 if it selects no row.
        /// </summary>
        public int SaveBillingName(DataStructs.BillingAddress SaveBillAdd)
        {
            int NewId = 0;
            SaveBillAdd.UserId = HorizonMainClass.UserInfo.UserId;
            SaveBillAdd.MachineName = HorizonMainClass.UserInfo.MachineName;
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveBillingName";
                SqlExec.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(SaveBillAdd, SqlExec);

                // The returned value must be an int exactly, or the runner's cast throws and the
                // save is rolled back.
                NewId = SaveDataSqlTransactionWithRet(SqlExec);

            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + ":");
                throw;
            }
            return NewId;
        }

        public void SaveUser(DataStructs.UserInfo SaveDs)
        {
            SaveDs.UserId = HorizonMainClass.UserInfo.UserId;
            SaveDs.MachineName = HorizonMainClass.UserInfo.MachineName;

            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveUser";
                SqlExec.CommandType = CommandType.StoredProcedure;
                // The struct is read after stamping, so the overwritten UserId is what is sent.
                GetStructToSqlCommand(SaveDs, SqlExec);
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + ":");
                throw;
            }
        }
        /// <summary>
        /// Saves a service master from the struct's fields through procedure SaveServiceMaster,
        /// with the logged-in user's identity stamped first.
        /// </summary>
        public void SaveService(DataStructs.ServiceMaster SaveDs)
        {
            SaveDs.UserId = HorizonMainClass.UserInfo.UserId;
            SaveDs.MachineName = HorizonMainClass.UserInfo.MachineName;

            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveServiceMaster";
                SqlExec.CommandType = CommandType.StoredProcedure;
                // Every public field of ServiceMaster is sent, and the procedure must declare each
                // of them.
                GetStructToSqlCommand(SaveDs, SqlExec);
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + ":");
                throw;
            }
        }

        /// <summary>
        /// Saves an entity that has a parent, using the struct's fields and procedure
        /// SaveObjectsWithParent, after stamping the logged-in user's identity.
        /// </summary>
        public void SaveObjectsWithParent(DataStructs.EntityWithParentStruct SaveDs)
        {
            SaveDs.UserId = HorizonMainClass.UserInfo.UserId;
            SaveDs.MachineName = HorizonMainClass.UserInfo.MachineName;

            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveObjectsWithParent";
                SqlExec.CommandType = CommandType.StoredProcedure;
                // The parent reference travels as one of the struct's public fields.
                GetStructToSqlCommand(SaveDs, SqlExec);
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + ":");
                throw;
            }
        }

        /// <summary>
        /// Saves company information from the struct's fields through procedure SaveCompanyInfo.
        /// Unlike the neighbouring saves, it stamps no UserId or MachineName.
        /// </summary>
        public void SaveCompanyInfo(DataStructs.Company SaveDs)
        {
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveCompanyInfo";
                SqlExec.CommandType = CommandType.StoredProcedure;
                // Only the caller-set fields are sent.
                GetStructToSqlCommand(SaveDs, SqlExec);
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + ":");
                throw;
            }
        }
        /// <summary>
        /// Saves a ledger from the struct's fields through procedure SaveLedger after stamping the
        /// logged-in user's identity.
        /// </summary>
        public void SaveLedger(DataStructs.Ledger SaveDs)
        {
            SaveDs.UserId = HorizonMainClass.UserInfo.UserId;
            SaveDs.MachineName = HorizonMainClass.UserInfo.MachineName;

            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveLedger";
                SqlExec.CommandType = CommandType.StoredProcedure;
                // Field names of DataStructs.Ledger become the parameter names the procedure must
                // accept.
                GetStructToSqlCommand(SaveDs, SqlExec);
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + ":");
                throw;
            }
        }

        /// <summary>
        /// Saves a voucher series definition from the struct's fields through procedure SaveSeries,
        /// with the logged-in user's identity stamped first.
        /// </summary>
        public void SaveSeries(DataStructs.SaveSeries SaveDs)
        {
            SaveDs.UserId = HorizonMainClass.UserInfo.UserId;
            SaveDs.MachineName = HorizonMainClass.UserInfo.MachineName;

            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SaveSeries";
                SqlExec.CommandType = CommandType.StoredProcedure;
                // Runs in its own transaction, like the other struct-based saves.
                GetStructToSqlCommand(SaveDs, SqlExec);
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + ":");
                throw;
            }
        }
        /// <summary>
        /// Saves a price list master from the struct's fields. The procedure called is
        /// SavePriceList, which differs from the method's name.
        /// </summary>
        public void SavePriceListMaster(DataStructs.PriceListMaster SaveCust)
        {
            SaveCust.UserId = HorizonMainClass.UserInfo.UserId;
            SaveCust.MachineName = HorizonMainClass.UserInfo.MachineName;

            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = "SavePriceList";
                SqlExec.CommandType = CommandType.StoredProcedure;
                // The stamped identity fields are read here together with the rest.
                GetStructToSqlCommand(SaveCust, SqlExec);
                SaveDataSqlTransaction(SqlExec);
            }
            catch (Exception ex)
            {

                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
                throw;
            }
        }

        /// <summary>
        /// Runs the given text unchanged as a single Text command through ExecuteCommand, with no
        /// transaction and no time limit. The caller supplies the complete statement.
        /// ExecuteCommand already logs a failure, and the catch here only rethrows, so a failure is
        /// logged once rather than twice.
        /// </summary>
        public void BackUpDatabase(string query)
        {
            try
            {
                SqlCommand SqlExec = new SqlCommand();
                SqlExec.CommandText = query;
                SqlExec.CommandType = CommandType.Text;
                // The timeout is set here and again inside ExecuteCommand; both set zero, so the
                // command has no client time limit.
                SqlExec.CommandTimeout = 0;
                ExecuteCommand(SqlExec);

            }
            catch (Exception)
            {
                // Passes the exception to the caller unchanged; no second log entry is written.
                throw;
            }
        }
    }
}
