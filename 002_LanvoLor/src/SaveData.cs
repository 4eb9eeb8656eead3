/*
 * Turns in-memory business records into SQL Server stored-procedure calls and runs each call as
 * one committed unit of work. Most public savers build a SqlCommand for one named procedure from
 * three kinds of input. Scalar arguments become typed parameters. A struct or class is flattened
 * into one parameter per public field or property by GetStructToSqlCommand. Each DataTable is sent
 * as a table-valued parameter under a named server table type. The finished command goes to
 * SaveDataSqlTransaction when nothing comes back, or to SaveDataSqlTransactionWithRet when the
 * procedure selects an id. Both read the shared connection string HorizonMainClass.CnString and
 * open a fresh connection and transaction per call, so two saver calls are never atomic together.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Reflection;

namespace LanvoLor
{
    /// <summary>
    /// Holds no per-save state beyond the helper in Util; every saver builds its own command, so
    /// one instance can serve any number of saves one after another.
    /// </summary>
    class SaveData
    {
        /// <summary>
        /// Helper used only by GetStructToSqlCommand to add a record's properties as parameters,
        /// after that method has added the record's fields.
        /// </summary>
        HUtil Util = new HUtil();
        /// <summary>
        /// Saves any object whose properties carry ObjectPropertyAttributes and returns the integer
        /// the procedure selects. ObjectToSqlCommand reads the attributes to choose the procedure
        /// and its parameters, then the command runs inside its own transaction. Any failure,
        /// whether in reflection, connecting or executing, reaches the caller unchanged.
        /// </summary>
        public Int32 SaveObjectToDataBase(Object Data)
        {
            Int32 RetValue = 0;
            try
            {
                // The command is built completely before a connection is opened, so a reflection
                // error never leaves a transaction half begun.
                RetValue= SaveDataSqlTransactionWithRet(ObjectToSqlCommand(Data));
                return RetValue;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Runs a command that returns nothing inside a transaction on its own connection. The
        /// caller's command has no connection yet, and this method attaches one. On success the
        /// work is committed. On any exception it is rolled back and the exception is rethrown, so
        /// the caller never sees a partial save.
        /// </summary>
        static private void SaveDataSqlTransaction(SqlCommand command)
        {

            // The using block disposes the connection on every exit path, including the rethrows
            // below, which also ends an uncommitted transaction.
            using (SqlConnection connection = new SqlConnection(HorizonMainClass.CnString))
            {
                connection.Open();

                // Start a local transaction.
                SqlTransaction sqlTran = connection.BeginTransaction("SaveData");

                // Enlist a command in the current transaction.
                command.Connection = connection;
                // SqlClient requires a command on a connection with an open local transaction to
                // be enlisted in it. The transaction must also belong to the same connection that
                // was just attached.
                command.Transaction = sqlTran;

                try
                {
                    // In ADO.NET a timeout of 0 means wait without limit, so long saves and bulk
                    // imports are never cut off by the client. A blocked procedure therefore also
                    // waits indefinitely.
                    command.CommandTimeout = 0;
                    // The affected-row count is discarded; success means only that the procedure
                    // raised no error.
                    command.ExecuteNonQuery();
                    // Commit the transaction.
                    sqlTran.Commit();
                }
                catch (Exception ex)
                {
                    // Rollback runs in its own try because it can fail too, for example when the
                    // connection has already broken. If it throws, that rollback exception is the
                    // one that propagates.
                    try
                    {
                        sqlTran.Rollback();
                    }
                    catch (Exception ext2)
                    {
                        throw;
                    }
                    // A bare throw rethrows the command's exception with its original stack trace,
                    // so callers and their loggers see where the database call failed.
                    throw;
                }
            }
        }
        /// <summary>
        /// Runs a command on its own connection with no explicit transaction, so each statement in
        /// it commits as it completes. BackUpDatabase is the only caller shown.
        /// </summary>
        static private void ExecuteCommand(SqlCommand command)
        {

            using (SqlConnection connection = new SqlConnection(HorizonMainClass.CnString))
            {
                connection.Open();
                command.Connection = connection;
                try
                {
                    command.CommandTimeout = 0;
                    // Exceptions from the command pass straight to the caller; the using block
                    // still closes the connection.
                    command.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    HUtil Util = new HUtil();
                    throw;
                }
            }
        }
        /// <summary>
        /// Same transactional flow as SaveDataSqlTransaction, but runs the command with
        /// ExecuteScalar and returns the first column of the first row as an Int32. The savers that
        /// hand back a new voucher or record id use this path.
        /// </summary>
        static private Int32 SaveDataSqlTransactionWithRet(SqlCommand command)
        {
            Int32 RetVal=0;
            using (SqlConnection connection = new SqlConnection(HorizonMainClass.CnString))
            {
                
                connection.Open();

                // Start a local transaction.
                SqlTransaction sqlTran = connection.BeginTransaction("SaveData");

                // Enlist a command in the current transaction.
                command.Connection = connection;
                command.Transaction = sqlTran;

                try
                {
                    command.CommandTimeout = 0;
                    // ExecuteScalar returns null when the procedure produces no result rows, and
                    // DBNull.Value when the first column of the first row holds SQL NULL.
                    object Result = command.ExecuteScalar();
                    // Only the no-row case maps to 0. The cast is an unboxing, so the value must
                    // come back as SQL int exactly. A bigint, decimal or NULL first column makes
                    // the cast throw, and the catch below then rolls back the whole save even
                    // though the procedure itself succeeded.
                    RetVal = Result == null ? 0 : (Int32)Result;
                    // Commit the transaction.
                    sqlTran.Commit();

                    // Returning from inside the using block still disposes the connection after
                    // the commit has finished.
                    return RetVal;
                }
                catch (Exception ex)
                {
                    try
                    {
                        sqlTran.Rollback();
                    }
                    catch (Exception ext2)
                    {
                        throw;
                    }
                    throw;
                }
            }
        }
        /// <summary>
        /// Builds a stored-procedure command from attributes on the object's public properties.
        /// Each property can carry an ObjectPropertyAttributes instance. A non-empty DbProcdName
        /// makes that property the carrier of the procedure name. Otherwise the property becomes a
        /// parameter named DbProcFieldName of type DbProcFieldType. Properties without the
        /// attribute are ignored. If no property names a procedure, CommandText stays empty.
        /// </summary>
        private SqlCommand ObjectToSqlCommand(Object Data)
        {
            SqlCommand SeqCommand = new SqlCommand();
            SeqCommand.CommandType = CommandType.StoredProcedure;
            String FldName;
            try
            {

                // Every public instance property is visited, readable or not. A property with the
                // attribute but no getter makes GetValue throw, and the catch rethrows it to the
                // caller.
                foreach (PropertyInfo prop in Data.GetType().GetProperties())
                {

                    foreach (var attribute in prop.GetCustomAttributes(true))
                    {
                        ObjectPropertyAttributes objAttr = attribute as ObjectPropertyAttributes;
                        // Attributes of other types on the same property are skipped, so a
                        // property can carry unrelated attributes too.
                        if (objAttr != null)
                        {
                            FldName = prop.Name;
                            // When several properties name a procedure, the last one visited sets
                            // CommandText.
                            if (objAttr.DbProcdName != string.Empty)
                            {
                                SeqCommand.CommandText = objAttr.DbProcdName;
                            }

                            // A property that names the procedure adds no parameter unless its
                            // type is Structured. For example, a property with DbProcdName set and
                            // type Int only sets CommandText. A property with an empty DbProcdName
                            // and type Int becomes a plain parameter.
                            if (objAttr.DbProcFieldType != SqlDbType.Structured && objAttr.DbProcdName == string.Empty)
                            {
                                
                                // The value is sent as its ToString text and SQL Server converts
                                // it to the declared type. A null property is sent as a
                                // database null. Dates and decimals are formatted with
                                // the current culture, so the server must accept that text.
                                object PropValue = prop.GetValue(Data, null);
                                SeqCommand.Parameters.Add(objAttr.DbProcFieldName, objAttr.DbProcFieldType).Value = PropValue == null ? (object)DBNull.Value : PropValue.ToString();
                            }
                            else if (objAttr.DbProcFieldType == SqlDbType.Structured)
                            {
                                // A Structured property becomes a table-valued parameter. Its
                                // value is usually a DataTable, and the server table type
                                // DbProcFieldTypeName decides how its columns are read.
                                SqlParameter Param1 = new SqlParameter();
                                Param1.ParameterName = objAttr.DbProcFieldName;
                                Param1.SqlDbType = SqlDbType.Structured;
                                Param1.TypeName = objAttr.DbProcFieldTypeName;
                                // Unlike the scalar branch, the direction comes from the
                                // attribute, so a table or value can be marked for the procedure's
                                // own use of direction.
                                Param1.Direction = objAttr.DbProcParameterDirection;
                                // The property value goes over as is, with no ToString conversion.
                                // For a DataTable the columns are matched to the table type by
                                // position, not by column name.
                                Param1.Value = prop.GetValue(Data, null);
                                SeqCommand.Parameters.Add( Param1);
                            }

                        }
                    }
                }
                // The command has no connection yet; the caller's execution helper attaches one.
                return SeqCommand;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Flattens a record into parameters on an existing command and returns that same command.
        /// First, each public instance field becomes a parameter named by getFldName and typed by
        /// getFldType. Then Util adds the properties. Callers add their own extra parameters after
        /// this call. A field named like one of those extras, such as RptConfigId, would add a
        /// second parameter with the same name.
        /// </summary>
        private SqlCommand GetStructToSqlCommand(Object DataStr,SqlCommand StructToCommand)
        {
            // Value-type records are boxed when passed in, so GetValue reads the values as they
            // stood at the call. That is why every caller stamps UserId and MachineName before
            // calling here.
            foreach (FieldInfo fld in DataStr.GetType().GetFields())
            {
                // A field DateTime Date becomes parameter @Date of SqlDbType.DateTime holding the
                // field's value. A null reference field is passed as a null Value, which SqlClient
                // does not send as a database null.
                StructToCommand.Parameters.Add(getFldName(fld), getFldType(fld)).Value = fld.GetValue(DataStr);
                
            }
            // The DataStructs types kept as classes carry properties, not fields.
            Util.AddPropertyParameters(DataStr, StructToCommand);
            // Returning the command only allows chaining; callers also keep using their own
            // reference to it.
            return StructToCommand;
        }
        /// <summary>
        /// Derives the procedure parameter name from a field name by prefixing "@", so the field
        /// names must match the procedure's parameter names exactly, apart from surrounding spaces.
        /// </summary>
        private string getFldName(FieldInfo Fld)
        {    
            String FldName = "";
            FldName = Fld.Name.ToString();
            // Example: a field named ItemId gives "@ItemId". Trim only removes surrounding
            // whitespace; it never changes the name's case.
            FldName = "@" + FldName.Trim();
            return FldName;
        }
        /// <summary>
        /// Maps a field's CLR type to a SQL type by comparing the full type name. It recognises
        /// five names exactly, and any other type keeps the NVarChar default.
        /// </summary>
        private SqlDbType getFldType(FieldInfo Fld)
        {
            // NVarChar is the fallback for every unmatched type, so the server must be able to
            // convert the value from text-like input.
            SqlDbType FldType=SqlDbType.NVarChar;
            String Type="";
            // Type.ToString gives the full name, such as "System.Int32". Nullable and array fields
            // read as "System.Nullable`1[System.Int32]" or "System.Int32[]", match nothing and
            // fall back to NVarChar.
            Type=Fld.FieldType.ToString().Trim();

            if (Type == "System.String")
            {
                FldType = SqlDbType.NVarChar;
            }
            else if (Type == "System.Int32")
            {
                FldType = SqlDbType.Int;
            }
            else if (Type == "System.Double")
            {
                // A double is sent as Decimal with no explicit precision or scale set here, so
                // SqlClient derives them from the value.
                FldType = SqlDbType.Decimal;
            }
            else if (Type == "System.Boolean")
            {
                FldType = SqlDbType.Bit;
            }
            else if (Type == "System.DateTime")
            {
                FldType = SqlDbType.DateTime;
            }
            
            // Example: a System.Int64 or System.Decimal field matches no branch and returns
            // NVarChar.
            return FldType;
        }

        /// <summary>
        /// Saves a link between a customer category and a price list through the procedure of the
        /// same name. SaveMode is passed through as text for the procedure to interpret, and LinkId
        /// identifies the existing link.
        /// </summary>
        public void SaveCustCatPListLink(int LinkId, int CustCatId, int PlistId,string SaveMode)
        {
            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveCustCatPListLink";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter prmCustCatId = new SqlParameter();
                prmCustCatId.ParameterName = "@CustCatId";
                prmCustCatId.SqlDbType = SqlDbType.Int;
                prmCustCatId.Direction = ParameterDirection.Input;
                prmCustCatId.Value = CustCatId;
                command.Parameters.Add(prmCustCatId);

                SqlParameter prmPListId = new SqlParameter();
                prmPListId.ParameterName = "@PlistId";
                prmPListId.SqlDbType = SqlDbType.Int;
                prmPListId.Direction = ParameterDirection.Input;
                prmPListId.Value = PlistId;
                command.Parameters.Add(prmPListId);

                SqlParameter prmUserId = new SqlParameter();
                prmUserId.ParameterName = "@UserId";
                prmUserId.SqlDbType = SqlDbType.Int;
                prmUserId.Direction = ParameterDirection.Input;
                // The current user's id and machine name come from HorizonMainClass.UserInfo at
                // call time, not from the caller's arguments, so the procedure always sees who is
                // signed in.
                prmUserId.Value = HorizonMainClass.UserInfo.UserId;
                command.Parameters.Add(prmUserId);

                SqlParameter prmMachineName = new SqlParameter();
                prmMachineName.ParameterName = "@MachineName";
                prmMachineName.SqlDbType = SqlDbType.VarChar;
                prmMachineName.Direction = ParameterDirection.Input;
                prmMachineName.Value =HorizonMainClass.UserInfo.MachineName;
                command.Parameters.Add(prmMachineName);

                SqlParameter prmSaveMode = new SqlParameter();
                prmSaveMode.ParameterName = "@SaveMode";
                prmSaveMode.SqlDbType = SqlDbType.VarChar;
                prmSaveMode.Direction = ParameterDirection.Input;
                prmSaveMode.Value = SaveMode;
                command.Parameters.Add(prmSaveMode);

                SqlParameter prmLinkId = new SqlParameter();
                prmLinkId.ParameterName = "@LinkId";
                prmLinkId.SqlDbType = SqlDbType.Int;
                prmLinkId.Direction = ParameterDirection.Input;
                prmLinkId.Value = LinkId;
                command.Parameters.Add(prmLinkId);

                // All six parameters are bound by name because the command is a stored procedure,
                // so the order they are added in does not matter.
                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                // The failure is logged with the method name before the rethrow, so the caller
                // still gets the original exception and the log keeps the message.
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }

        public void SaveCustItemCatPListLink(int LinkId,int CustId, int ItemCatId, int PlistId, string SaveMode)
        {
            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveCustItemCatPListLink";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter prmCustId = new SqlParameter();
                prmCustId.ParameterName = "@CustId";
                prmCustId.SqlDbType = SqlDbType.Int;
                prmCustId.Direction = ParameterDirection.Input;
                prmCustId.Value = CustId;
                command.Parameters.Add(prmCustId);

                SqlParameter prmPListId = new SqlParameter();
                prmPListId.ParameterName = "@PlistId";
                prmPListId.SqlDbType = SqlDbType.Int;
                prmPListId.Direction = ParameterDirection.Input;
                prmPListId.Value = PlistId;
                command.Parameters.Add(prmPListId);

                SqlParameter prmUserId = new SqlParameter();
                prmUserId.ParameterName = "@UserId";
                prmUserId.SqlDbType = SqlDbType.Int;
                prmUserId.Direction = ParameterDirection.Input;
                prmUserId.Value = HorizonMainClass.UserInfo.UserId;
                command.Parameters.Add(prmUserId);

                SqlParameter prmMachineName = new SqlParameter();
                prmMachineName.ParameterName = "@MachineName";
                prmMachineName.SqlDbType = SqlDbType.VarChar;
                prmMachineName.Direction = ParameterDirection.Input;
                prmMachineName.Value = HorizonMainClass.UserInfo.MachineName;
                command.Parameters.Add(prmMachineName);

                SqlParameter prmSaveMode = new SqlParameter();
                prmSaveMode.ParameterName = "@SaveMode";
                prmSaveMode.SqlDbType = SqlDbType.VarChar;
                prmSaveMode.Direction = ParameterDirection.Input;
                prmSaveMode.Value = SaveMode;
                command.Parameters.Add(prmSaveMode);

                SqlParameter prmLinkId = new SqlParameter();
                prmLinkId.ParameterName = "@LinkId";
                prmLinkId.SqlDbType = SqlDbType.Int;
                prmLinkId.Direction = ParameterDirection.Input;
                prmLinkId.Value = LinkId;
                command.Parameters.Add(prmLinkId);

                SqlParameter prmItemCatId = new SqlParameter();
                prmItemCatId.ParameterName = "@ItemCatId";
                prmItemCatId.SqlDbType = SqlDbType.Int;
                prmItemCatId.Direction = ParameterDirection.Input;
                prmItemCatId.Value = ItemCatId;
                // @ItemCatId is added last yet still binds by name, since stored-procedure
                // parameters are matched by name and not by position.
                command.Parameters.Add(prmItemCatId);

                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }

        /// <summary>
        /// Saves an item master record together with its opening-stock rows and price-list rows in
        /// one procedure call and one transaction. Either all three parts are stored or none is.
        /// </summary>
        public void SaveItemDetail(DataStructs.itemStruct SaveItems, System.Data.DataTable ItemOpening,
                                                          System.Data.DataTable ItemPricing)
        {
            // The record is stamped with the signed-in user before it is flattened, so the stamped
            // values, not whatever the caller put there, become the @UserId and @MachineName
            // parameters.
            SaveItems.UserId= HorizonMainClass.UserInfo.UserId;
            SaveItems.MachineName= HorizonMainClass.UserInfo.MachineName;
            

            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveItemDetail";
                command.CommandType = CommandType.StoredProcedure;
                // The item record's fields and properties become the leading parameters; the two
                // tables follow.
                GetStructToSqlCommand(SaveItems, command);


                SqlParameter prmItemOpening = new SqlParameter();
                prmItemOpening.ParameterName = "@ItemOpening";
                prmItemOpening.SqlDbType = SqlDbType.Structured;
                // The DataTable's columns must line up by position with this server table type; an
                // empty table sends an empty set.
                prmItemOpening.TypeName = "dbo.OpeningStockEntryType";
                prmItemOpening.Direction = ParameterDirection.Input;
                prmItemOpening.Value = ItemOpening;
                command.Parameters.Add(prmItemOpening);


                SqlParameter prmItemPricing = new SqlParameter();
                prmItemPricing.ParameterName = "@ItemPriceList";
                prmItemPricing.SqlDbType = SqlDbType.Structured;
                prmItemPricing.TypeName = "dbo.PListEntryType";
                prmItemPricing.Direction = ParameterDirection.Input;
                prmItemPricing.Value = ItemPricing;
                command.Parameters.Add(prmItemPricing);

                // Item, opening stock and pricing all commit or roll back together.
                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
        }
        
        /// <summary>
        /// Stores orders and receipts downloaded for one profile, along with the sync marker, in a
        /// single transaction.
        /// </summary>
        public void SaveDownloadedOrderRecieptDate(int ProfileId, String SyncDate,
                                                    System.Data.DataTable OrderData,
                                                          System.Data.DataTable ReceiptData)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveDownloadedOrderRecieptDate";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter prmProfileId = new SqlParameter();
                prmProfileId.ParameterName = "@ProfileId";
                prmProfileId.SqlDbType = SqlDbType.Int;
                prmProfileId.Direction = ParameterDirection.Input;
                prmProfileId.Value = ProfileId;
                command.Parameters.Add(prmProfileId);


                SqlParameter prmSyncDate = new SqlParameter();
                prmSyncDate.ParameterName = "@SyncDate";
                prmSyncDate.SqlDbType = SqlDbType.NVarChar;
                prmSyncDate.Direction = ParameterDirection.Input;
                // The sync date travels as NVarChar text, so the procedure receives the string
                // exactly as the caller formatted it.
                prmSyncDate.Value = SyncDate;
                command.Parameters.Add(prmSyncDate);

                SqlParameter prmOrderData = new SqlParameter();
                prmOrderData.ParameterName = "@OrderData";
                prmOrderData.SqlDbType = SqlDbType.Structured;
                // Order rows and receipt rows use two different server table types; each
                // DataTable's column order must match its own type.
                prmOrderData.TypeName = "dbo.FMSalesOrderType";
                prmOrderData.Direction = ParameterDirection.Input;
                prmOrderData.Value = OrderData;
                command.Parameters.Add(prmOrderData);


                SqlParameter prmReceiptData = new SqlParameter();
                prmReceiptData.ParameterName = "@RecieptData";
                prmReceiptData.SqlDbType = SqlDbType.Structured;
                prmReceiptData.TypeName = "dbo.FMCollectionType";
                prmReceiptData.Direction = ParameterDirection.Input;
                prmReceiptData.Value = ReceiptData;
                command.Parameters.Add(prmReceiptData);

                // Order rows, receipt rows and the sync marker are stored as one unit, so a
                // failure leaves none of them saved.
                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
        }
        
        /// <summary>
        /// Keeps the console registration of this book: the registering e-mail, the console
        /// database and the registration id the console gave.
        /// </summary>
        public void SaveConsoleAuthInfo(string AuthEmail, string ConsoleDB, int RegistrationId)
        {
            // Stores the console registration through the procedure SaveConsoleAuthInfo. It has no
            // catch of its own, so failures reach the caller without being logged here.
            SqlCommand command = new SqlCommand();
            command.CommandText = "SaveConsoleAuthInfo";
            command.CommandType = CommandType.StoredProcedure;
            // AddWithValue infers the SQL type from the CLR value: string becomes NVarChar and int
            // becomes Int.
            command.Parameters.AddWithValue("@AuthEmail", AuthEmail);
            command.Parameters.AddWithValue("@ConsoleDB", ConsoleDB);
            command.Parameters.AddWithValue("@RegistrationId", RegistrationId);
            SaveDataSqlTransaction(command);
        }

        /// <summary>
        /// Records on a mobile collection the receipt voucher id it was posted as.
        /// </summary>
        public void UpdateVoucherIdForMobCollection(int CollectionId, int RecieptId)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "UpdateVoucherIdForMobCollection";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter prmCollectionId = new SqlParameter();
                prmCollectionId.ParameterName = "@CollectionId";
                prmCollectionId.SqlDbType = SqlDbType.Int;
                prmCollectionId.Direction = ParameterDirection.Input;
                prmCollectionId.Value = CollectionId;
                command.Parameters.Add(prmCollectionId);


                SqlParameter prmRecieptId = new SqlParameter();
                prmRecieptId.ParameterName = "@RecieptId";
                prmRecieptId.SqlDbType = SqlDbType.Int;
                prmRecieptId.Direction = ParameterDirection.Input;
                prmRecieptId.Value = RecieptId;
                command.Parameters.Add(prmRecieptId);
                
                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
        }
        
        /// <summary>
        /// Records on a mobile order, identified by its order number, the sales order id it was
        /// saved as.
        /// </summary>
        public void UpdateVoucherIdForMobOrder(string SalesOrderNo, int SalesOrderId)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "UpdateVoucherIdForMobOrder";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter prmSalesOrderNo = new SqlParameter();
                prmSalesOrderNo.ParameterName = "@SalesOrderNo";
                prmSalesOrderNo.SqlDbType = SqlDbType.NVarChar;
                prmSalesOrderNo.Direction = ParameterDirection.Input;
                prmSalesOrderNo.Value = SalesOrderNo;
                command.Parameters.Add(prmSalesOrderNo);


                SqlParameter prmSalesOrderId = new SqlParameter();
                prmSalesOrderId.ParameterName = "@SalesOrderId";
                // The int argument is sent as BigInt; widening cannot lose a value.
                prmSalesOrderId.SqlDbType = SqlDbType.BigInt;
                prmSalesOrderId.Direction = ParameterDirection.Input;
                prmSalesOrderId.Value = SalesOrderId;
                command.Parameters.Add(prmSalesOrderId);
                
                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
        }
        
        /// <summary>
        /// Saves a sales-register filter under a report configuration id and name. The filter
        /// record's members come first as parameters. SaveMode is sent as Char for the procedure to
        /// read.
        /// </summary>
        public void SaveSalesRegConFig(DataStructs.SalesRegFilter SaveConf, int RptConfigId, string RptConfigName, string SaveMode)
        {
            try
            {
                //Save Sales Register Condition
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveSalesRegFilter";
                command.CommandType = CommandType.StoredProcedure;
                // The filter record's members are added before the three fixed parameters. None of
                // its fields may be named RptConfigId, RptConfigName or SaveMode.
                GetStructToSqlCommand(SaveConf, command);

                SqlParameter prmRptConfigId = new SqlParameter();
                prmRptConfigId.ParameterName = "@RptConfigId";
                prmRptConfigId.SqlDbType = SqlDbType.Int;
                prmRptConfigId.Direction = ParameterDirection.Input;
                prmRptConfigId.Value = RptConfigId;
                command.Parameters.Add(prmRptConfigId);

                SqlParameter prmRptConfigName = new SqlParameter();
                prmRptConfigName.ParameterName = "@RptConfigName";
                prmRptConfigName.SqlDbType = SqlDbType.VarChar;
                prmRptConfigName.Direction = ParameterDirection.Input;
                prmRptConfigName.Value = RptConfigName;
                command.Parameters.Add(prmRptConfigName);

                SqlParameter prmSaveMode = new SqlParameter();
                prmSaveMode.ParameterName = "@SaveMode";
                // With no size set, SqlClient sizes the Char parameter from the string's length.
                prmSaveMode.SqlDbType = SqlDbType.Char;
                prmSaveMode.Direction = ParameterDirection.Input;
                prmSaveMode.Value = SaveMode;
                command.Parameters.Add(prmSaveMode);

                SaveDataSqlTransaction(command);

            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
        }
        
        /// <summary>
        /// Saves a purchase-register filter in the same way as the sales one, through
        /// SavePurchaseRegFilter.
        /// </summary>
        public void SavePurchaseRegConFig(DataStructs.PurchaseRegFilter SaveConf, int RptConfigId, string RptConfigName, string SaveMode)
        {
            try
            {
                //Save Purchase Register Condition
                SqlCommand command = new SqlCommand();
                command.CommandText = "SavePurchaseRegFilter";
                command.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(SaveConf, command);

                SqlParameter prmRptConfigId = new SqlParameter();
                prmRptConfigId.ParameterName = "@RptConfigId";
                prmRptConfigId.SqlDbType = SqlDbType.Int;
                prmRptConfigId.Direction = ParameterDirection.Input;
                prmRptConfigId.Value = RptConfigId;
                command.Parameters.Add(prmRptConfigId);

                SqlParameter prmRptConfigName = new SqlParameter();
                prmRptConfigName.ParameterName = "@RptConfigName";
                prmRptConfigName.SqlDbType = SqlDbType.VarChar;
                prmRptConfigName.Direction = ParameterDirection.Input;
                prmRptConfigName.Value = RptConfigName;
                command.Parameters.Add(prmRptConfigName);

                SqlParameter prmSaveMode = new SqlParameter();
                prmSaveMode.ParameterName = "@SaveMode";
                prmSaveMode.SqlDbType = SqlDbType.Char;
                prmSaveMode.Direction = ParameterDirection.Input;
                prmSaveMode.Value = SaveMode;
                command.Parameters.Add(prmSaveMode);

                SaveDataSqlTransaction(command);

            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
        }
        /// <summary>
        /// Delegates to SaveRegConFig with the sales-order filter procedure.
        /// </summary>
        public void SaveSalesOrderRegConFig(DataStructs.SalesRegFilter SaveConf, int RptConfigId, string RptConfigName, string SaveMode)
        {
            SaveRegConFig("SaveSalesOrderRegFilter", SaveConf, RptConfigId, RptConfigName, SaveMode);
        }
        /// <summary>
        /// Delegates to SaveRegConFig with the purchase-order filter procedure.
        /// </summary>
        public void SavePurchaseOrderRegConFig(DataStructs.PurchaseRegFilter SaveConf, int RptConfigId, string RptConfigName, string SaveMode)
        {
            SaveRegConFig("SavePurchaseOrderRegFilter", SaveConf, RptConfigId, RptConfigName, SaveMode);
        }
        /// <summary>
        /// Delegates to SaveRegConFig with the credit-note filter procedure.
        /// </summary>
        public void SaveCreditNoteRegConFig(DataStructs.CreditNoteRegFilter SaveConf, int RptConfigId, string RptConfigName, string SaveMode)
        {
            SaveRegConFig("SaveCreditNoteRegFilter", SaveConf, RptConfigId, RptConfigName, SaveMode);
        }
        /// <summary>
        /// Shared form of the register-filter savers. It flattens the filter record, then adds the
        /// configuration id, name and save mode with the same types as the long-hand versions
        /// above. It has no catch, so errors reach the caller without being logged.
        /// </summary>
        private void SaveRegConFig(string ProcName, object SaveConf, int RptConfigId, string RptConfigName, string SaveMode)
        {
            // The constructor's string argument sets CommandText, so ProcName is the procedure
            // that runs.
            SqlCommand command = new SqlCommand(ProcName) { CommandType = CommandType.StoredProcedure };
            GetStructToSqlCommand(SaveConf, command);
            command.Parameters.Add("@RptConfigId", SqlDbType.Int).Value = RptConfigId;
            command.Parameters.Add("@RptConfigName", SqlDbType.VarChar).Value = RptConfigName;
            command.Parameters.Add("@SaveMode", SqlDbType.Char).Value = SaveMode;
            SaveDataSqlTransaction(command);
        }
        
        public void SaveItemPriceDetail(System.Data.DataTable ItemPricing)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SavePriceListValues";
                command.CommandType = CommandType.StoredProcedure;


                SqlParameter prmItemPricing = new SqlParameter();
                prmItemPricing.ParameterName = "@PriceDet";
                prmItemPricing.SqlDbType = SqlDbType.Structured;
                prmItemPricing.TypeName = "dbo.PListEntryType";
                prmItemPricing.Direction = ParameterDirection.Input;
                prmItemPricing.Value = ItemPricing;
                command.Parameters.Add(prmItemPricing);

                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
        }

        
        /// <summary>
        /// Sends the delivery-incentive rows as one table-valued parameter.
        /// </summary>
        public void SaveSalesDeliveryIncentive(System.Data.DataTable SalesDeliveryIncentive)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveSalesDeliveryIncentive";
                command.CommandType = CommandType.StoredProcedure;


                SqlParameter prmItemDelIncent = new SqlParameter();
                prmItemDelIncent.ParameterName = "@SalesDeliveryIncentive";
                prmItemDelIncent.SqlDbType = SqlDbType.Structured;
                prmItemDelIncent.TypeName = "dbo.SalesDeliveryIncentiveType";
                prmItemDelIncent.Direction = ParameterDirection.Input;
                prmItemDelIncent.Value = SalesDeliveryIncentive;
                command.Parameters.Add(prmItemDelIncent);

                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
        }
        
        /// <summary>
        /// Sends item barcode rows as one table-valued parameter.
        /// </summary>
        public void SaveItemBarcode(System.Data.DataTable ItemBarcode)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveItemBarcode";
                command.CommandType = CommandType.StoredProcedure;


                SqlParameter prmItemBarCode = new SqlParameter();
                prmItemBarCode.ParameterName = "@ItemBarcode";
                prmItemBarCode.SqlDbType = SqlDbType.Structured;
                prmItemBarCode.TypeName = "dbo.ItemBarcodeType";
                prmItemBarCode.Direction = ParameterDirection.Input;
                prmItemBarCode.Value = ItemBarcode;
                command.Parameters.Add(prmItemBarCode);

                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
        }
        
        /// <summary>
        /// Saves cash-collection rows for one transaction date.
        /// </summary>
        public void SaveCashStatement(System.Data.DataTable CashStat, DateTime EntryDate)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveCashCollectionStat";
                command.CommandType = CommandType.StoredProcedure;


                SqlParameter prmCashCollection = new SqlParameter();
                prmCashCollection.ParameterName = "@CashCollection";
                prmCashCollection.SqlDbType = SqlDbType.Structured;
                prmCashCollection.TypeName = "dbo.CashCollectionType";
                prmCashCollection.Direction = ParameterDirection.Input;
                prmCashCollection.Value = CashStat;
                command.Parameters.Add(prmCashCollection);

                SqlParameter prmTrnDate = new SqlParameter();
                prmTrnDate.ParameterName = "@TrnDate";
                // The Date type keeps only the calendar day of EntryDate; any time of day is not
                // sent.
                prmTrnDate.SqlDbType = SqlDbType.Date;
                prmTrnDate.Direction = ParameterDirection.Input;
                prmTrnDate.Value = EntryDate;
                command.Parameters.Add(prmTrnDate);

                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
        }
        
        /// <summary>
        /// Sends ledger reconciliation rows as one table-valued parameter. The argument name
        /// CashStat is only a name here; the rows must match dbo.tLedgerReconciliation.
        /// </summary>
        public void SaveLedgerWiseReconciliation(System.Data.DataTable CashStat)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveLedgerReconciliation";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter prmCashCollection = new SqlParameter();
                prmCashCollection.ParameterName = "@LedgerRecon";
                prmCashCollection.SqlDbType = SqlDbType.Structured;
                prmCashCollection.TypeName = "dbo.tLedgerReconciliation";
                prmCashCollection.Direction = ParameterDirection.Input;
                prmCashCollection.Value = CashStat;
                command.Parameters.Add(prmCashCollection);

                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
        }

        /// <summary>
        /// Saves screen access rights rows through their own table type.
        /// </summary>
        public void SaveScreenAccessRights(System.Data.DataTable ScreenAccessRights)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveScreenAccessRights";
                command.CommandType = CommandType.StoredProcedure;


                SqlParameter prmScrenAcess = new SqlParameter();
                prmScrenAcess.ParameterName = "@ScreenAccessRights";
                prmScrenAcess.SqlDbType = SqlDbType.Structured;
                prmScrenAcess.TypeName = "dbo.ScreenAccessSettingsType";
                prmScrenAcess.Direction = ParameterDirection.Input;
                prmScrenAcess.Value = ScreenAccessRights;
                command.Parameters.Add(prmScrenAcess);

                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
        }
        
        public void SaveUserSplRights(System.Data.DataTable ScreenAccessRights)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveUserSplRights";
                command.CommandType = CommandType.StoredProcedure;


                SqlParameter prmScrenAcess = new SqlParameter();
                prmScrenAcess.ParameterName = "@ScreenAccessRights";
                prmScrenAcess.SqlDbType = SqlDbType.Structured;
                prmScrenAcess.TypeName = "dbo.SpecialRightsSettingsType";
                prmScrenAcess.Direction = ParameterDirection.Input;
                prmScrenAcess.Value = ScreenAccessRights;
                command.Parameters.Add(prmScrenAcess);

                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
        }

        public void SaveCompanyConfig(System.Data.DataTable CompanyConfig)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveCompanyConfig";
                command.CommandType = CommandType.StoredProcedure;


                SqlParameter prmCompanyConfig = new SqlParameter();
                prmCompanyConfig.ParameterName = "@ConfigPara";
                prmCompanyConfig.SqlDbType = SqlDbType.Structured;
                prmCompanyConfig.TypeName = "dbo.ConfigParaType";
                prmCompanyConfig.Direction = ParameterDirection.Input;
                prmCompanyConfig.Value = CompanyConfig;
                command.Parameters.Add(prmCompanyConfig);

                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
        }
        
        /// <summary>
        /// Saves a receipt voucher with its bill-reference rows and returns the integer the
        /// procedure selects, or 0 when it selects no row.
        /// </summary>
        public Int32 SaveReciept(DataStructs.SaveReciept  SaveRcpt,System.Data.DataTable BillRef)
        {
            SaveRcpt.UserId = HorizonMainClass.UserInfo.UserId;
            SaveRcpt.MachineName = HorizonMainClass.UserInfo.MachineName;

            Int32 RetValue=0;
            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveReciept";
                command.CommandType = CommandType.StoredProcedure;

                GetStructToSqlCommand(SaveRcpt, command);

                SqlParameter prmBillRef = new SqlParameter();
                prmBillRef.ParameterName = "@BillRef";
                prmBillRef.SqlDbType = SqlDbType.Structured;
                prmBillRef.TypeName = "dbo.RecieptVchRefDetailType";
                prmBillRef.Direction = ParameterDirection.Input;
                prmBillRef.Value = BillRef;
                command.Parameters.Add(prmBillRef);
                
                // The scalar result is read before commit. If the procedure returns a non-int
                // value, the cast fails and the receipt is rolled back.
                RetValue=SaveDataSqlTransactionWithRet(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
            // Reached only on success, because every failure rethrows.
            return RetValue;
        }
        /// <summary>
        /// Saves a payment voucher built entirely from the record's members; there are no table
        /// parameters. Returns the procedure's selected integer.
        /// </summary>
        public Int32 SavePayment(DataStructs.SavePayment SavePayment)
        {
            SavePayment.UserId = HorizonMainClass.UserInfo.UserId;
            SavePayment.MachineName = HorizonMainClass.UserInfo.MachineName;

            Int32 RetValue = 0;
            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "SavePayment";
                command.CommandType = CommandType.StoredProcedure;

                GetStructToSqlCommand(SavePayment, command);
                RetValue = SaveDataSqlTransactionWithRet(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
            return RetValue;
        }

        /// <summary>
        /// Saves a ledger record through SaveLedgerDetail after stamping the signed-in user on it.
        /// </summary>
        public void SaveLedgerDetail(DataStructs.LedgerStruct SaveCust)
        {
            SaveCust.UserId = HorizonMainClass.UserInfo.UserId;
            SaveCust.MachineName = HorizonMainClass.UserInfo.MachineName;

            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveLedgerDetail";
                command.CommandType = CommandType.StoredProcedure;

                GetStructToSqlCommand(SaveCust, command);

                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
        }

        /// <summary>
        /// Saves a mobile order profile record after stamping the signed-in user on it.
        /// </summary>
        public void SaveMobProfileSettings(DataStructs.SaveMobileOrderProfile SaveMobSet)
        {
            SaveMobSet.UserId = HorizonMainClass.UserInfo.UserId;
            SaveMobSet.MachineName = HorizonMainClass.UserInfo.MachineName;

            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveMobileOrderProfile";
                command.CommandType = CommandType.StoredProcedure;

                GetStructToSqlCommand(SaveMobSet, command);

                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
        }
        
        /// <summary>
        /// Saves a purchase voucher as a header record plus three tables: items, item taxes and
        /// accounts. All of it goes in one transaction, and the integer the procedure selects is
        /// returned.
        /// </summary>
        public Int32 SavePurchase(DataStructs.SavePurchase  PrchSrct,System.Data.DataTable  ItemDet,
                                                          System.Data.DataTable ItemTaxDet,
                                                          System.Data.DataTable PurchAccDet)
        {
            PrchSrct.UserId = HorizonMainClass.UserInfo.UserId;
            PrchSrct.MachineName = HorizonMainClass.UserInfo.MachineName;
            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "SavePurchase";
                command.CommandType = CommandType.StoredProcedure;

                GetStructToSqlCommand(PrchSrct, command);
                SqlParameter prmItemDet = new SqlParameter();
                prmItemDet.ParameterName  = "@ItemDet";
                prmItemDet.SqlDbType = SqlDbType.Structured;
                prmItemDet.TypeName = "dbo.tPurchaseItemDetailType";
                prmItemDet.Direction = ParameterDirection.Input;
                prmItemDet.Value = ItemDet;
                command.Parameters.Add(prmItemDet);

                SqlParameter prmItemTaxDet = new SqlParameter();
                prmItemTaxDet.ParameterName  = "@ItemTaxDet";
                prmItemTaxDet.SqlDbType = SqlDbType.Structured;
                prmItemTaxDet.TypeName = "dbo.tPurchaseItemTaxDetailType";
                prmItemTaxDet.Direction = ParameterDirection.Input;
                prmItemTaxDet.Value = ItemTaxDet;
                command.Parameters.Add(prmItemTaxDet);

                SqlParameter prmAccDet = new SqlParameter();
                prmAccDet.ParameterName = "@AccountDet";
                prmAccDet.SqlDbType = SqlDbType.Structured;
                prmAccDet.TypeName = "dbo.tPurchaseAccountDetailType";
                prmAccDet.Direction = ParameterDirection.Input;
                prmAccDet.Value = PurchAccDet;
                command.Parameters.Add(prmAccDet);


                // Returning from inside try still lets the catch rethrow failures; a successful
                // save returns the scalar directly.
                return SaveDataSqlTransactionWithRet(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
            
        }
        /// <summary>
        /// Same shape as SavePurchase, with the goods-receipt procedure and table types.
        /// </summary>
        public Int32 SaveGoodsReceipt(DataStructs.GoodsReceipt  PrchSrct, System.Data.DataTable ItemDet,
                                                          System.Data.DataTable ItemTaxDet,
                                                          System.Data.DataTable PurchAccDet)
        {
            PrchSrct.UserId = HorizonMainClass.UserInfo.UserId;
            PrchSrct.MachineName = HorizonMainClass.UserInfo.MachineName;
            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveGoodsReceipt";
                command.CommandType = CommandType.StoredProcedure;

                GetStructToSqlCommand(PrchSrct, command);
                SqlParameter prmItemDet = new SqlParameter();
                prmItemDet.ParameterName = "@ItemDet";
                prmItemDet.SqlDbType = SqlDbType.Structured;
                prmItemDet.TypeName = "dbo.tGoodsReceiptItemDetailType";
                prmItemDet.Direction = ParameterDirection.Input;
                prmItemDet.Value = ItemDet;
                command.Parameters.Add(prmItemDet);

                SqlParameter prmItemTaxDet = new SqlParameter();
                prmItemTaxDet.ParameterName = "@ItemTaxDet";
                prmItemTaxDet.SqlDbType = SqlDbType.Structured;
                prmItemTaxDet.TypeName = "dbo.tGoodsReceiptItemTaxDetailType";
                prmItemTaxDet.Direction = ParameterDirection.Input;
                prmItemTaxDet.Value = ItemTaxDet;
                command.Parameters.Add(prmItemTaxDet);

                SqlParameter prmAccDet = new SqlParameter();
                prmAccDet.ParameterName = "@AccountDet";
                prmAccDet.SqlDbType = SqlDbType.Structured;
                prmAccDet.TypeName = "dbo.tGoodsReceiptAccountDetailType";
                prmAccDet.Direction = ParameterDirection.Input;
                prmAccDet.Value = PurchAccDet;
                command.Parameters.Add(prmAccDet);


                return SaveDataSqlTransactionWithRet(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }

        }

        public Int32 SaveSales(DataStructs.SaveSales  SalesSrct, System.Data.DataTable ItemDet,
                                                          System.Data.DataTable ItemTaxDet,
                                                          System.Data.DataTable PurchAccDet)
        {
            SalesSrct.UserId = HorizonMainClass.UserInfo.UserId;
            SalesSrct.MachineName = HorizonMainClass.UserInfo.MachineName;

            Int32 RetValue=0;
            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveSales";
                command.CommandType = CommandType.StoredProcedure;

                GetStructToSqlCommand(SalesSrct, command);
                SqlParameter prmItemDet = new SqlParameter();
                prmItemDet.ParameterName = "@ItemDet";
                prmItemDet.SqlDbType = SqlDbType.Structured;
                prmItemDet.TypeName = "dbo.tSalesItemDetailType";
                prmItemDet.Direction = ParameterDirection.Input;
                prmItemDet.Value = ItemDet;
                command.Parameters.Add(prmItemDet);

                SqlParameter prmItemTaxDet = new SqlParameter();
                prmItemTaxDet.ParameterName = "@ItemTaxDet";
                prmItemTaxDet.SqlDbType = SqlDbType.Structured;
                prmItemTaxDet.TypeName = "dbo.tSalesItemTaxDetailType";
                prmItemTaxDet.Direction = ParameterDirection.Input;
                prmItemTaxDet.Value = ItemTaxDet;
                command.Parameters.Add(prmItemTaxDet);

                SqlParameter prmAccDet = new SqlParameter();
                prmAccDet.ParameterName = "@AccountDet";
                prmAccDet.SqlDbType = SqlDbType.Structured;
                prmAccDet.TypeName = "dbo.tSalesAccountDetailType";
                prmAccDet.Direction = ParameterDirection.Input;
                prmAccDet.Value = PurchAccDet;
                command.Parameters.Add(prmAccDet);


               RetValue= SaveDataSqlTransactionWithRet(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
            return RetValue;
        }
        /// <summary>
        /// Same shape as SaveSales, with the delivery-note procedure and table types.
        /// </summary>
        public Int32 SaveDeliveryNote(DataStructs.SaveDeliveryNote  SalesSrct,   System.Data.DataTable ItemDet,
                                                          System.Data.DataTable ItemTaxDet,
                                                          System.Data.DataTable PurchAccDet)
        {
            SalesSrct.UserId = HorizonMainClass.UserInfo.UserId;
            SalesSrct.MachineName = HorizonMainClass.UserInfo.MachineName;

            Int32 RetValue = 0;
            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveDeliveryNote";
                command.CommandType = CommandType.StoredProcedure;

                GetStructToSqlCommand(SalesSrct, command);
                SqlParameter prmItemDet = new SqlParameter();
                prmItemDet.ParameterName = "@ItemDet";
                prmItemDet.SqlDbType = SqlDbType.Structured;
                prmItemDet.TypeName = "dbo.tDeliveryNoteItemDetailType";
                prmItemDet.Direction = ParameterDirection.Input;
                prmItemDet.Value = ItemDet;
                command.Parameters.Add(prmItemDet);

                SqlParameter prmItemTaxDet = new SqlParameter();
                prmItemTaxDet.ParameterName = "@ItemTaxDet";
                prmItemTaxDet.SqlDbType = SqlDbType.Structured;
                prmItemTaxDet.TypeName = "dbo.tDeliveryNoteItemTaxDetailType";
                prmItemTaxDet.Direction = ParameterDirection.Input;
                prmItemTaxDet.Value = ItemTaxDet;
                command.Parameters.Add(prmItemTaxDet);

                SqlParameter prmAccDet = new SqlParameter();
                prmAccDet.ParameterName = "@AccountDet";
                prmAccDet.SqlDbType = SqlDbType.Structured;
                prmAccDet.TypeName = "dbo.tDeliveryNoteAccountDetailType";
                prmAccDet.Direction = ParameterDirection.Input;
                prmAccDet.Value = PurchAccDet;
                command.Parameters.Add(prmAccDet);


                RetValue = SaveDataSqlTransactionWithRet(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
            return RetValue;
        }
        /// <summary>
        /// Saves a physical stock adjustment voucher from separate arguments rather than a record,
        /// with the adjusted items as a table. The user id and machine name are not added here.
        /// </summary>
        public Int32 SavePhysicalStkAdjVoucher(int Id, DateTime VchDate, string Discription,
                                                          DataTable ItemDet,string SaveMode)
        {
            
            Int32 RetValue = 0;
            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "SavePhysicalStkAdjVoucher";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter prmId = new SqlParameter();
                prmId.ParameterName = "@Id";
                // The int Id is sent as BigInt, which widens without loss.
                prmId.SqlDbType = SqlDbType.BigInt;
                prmId.Direction = ParameterDirection.Input;
                prmId.Value = Id;
                command.Parameters.Add(prmId);


                SqlParameter prmVchDate = new SqlParameter();
                prmVchDate.ParameterName = "@TrnDate";
                // The voucher date goes as Date, so any time of day in VchDate is not sent to the
                // server.
                prmVchDate.SqlDbType = SqlDbType.Date;
                prmVchDate.Direction = ParameterDirection.Input;
                prmVchDate.Value = VchDate;
                command.Parameters.Add(prmVchDate);

                SqlParameter prmDiscription = new SqlParameter();
                prmDiscription.ParameterName = "@Discription";
                prmDiscription.SqlDbType = SqlDbType.NVarChar;
                prmDiscription.Direction = ParameterDirection.Input;
                prmDiscription.Value = Discription;
                command.Parameters.Add(prmDiscription);


                SqlParameter prmSaveMode = new SqlParameter();
                prmSaveMode.ParameterName = "@SaveMode";
                prmSaveMode.SqlDbType = SqlDbType.NVarChar;
                prmSaveMode.Direction = ParameterDirection.Input;
                prmSaveMode.Value = SaveMode;
                command.Parameters.Add(prmSaveMode);
               
                SqlParameter prmItemDet = new SqlParameter();
                prmItemDet.ParameterName = "@PhysicalStkAdjItems";
                prmItemDet.SqlDbType = SqlDbType.Structured;
                prmItemDet.TypeName = "dbo.PhysicalStkAdjItemsType";
                prmItemDet.Direction = ParameterDirection.Input;
                prmItemDet.Value = ItemDet;
                command.Parameters.Add(prmItemDet);
                
                RetValue = SaveDataSqlTransactionWithRet(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
            return RetValue;
        }
        public Int32 SaveScheme(DataStructs.Scheme SchemeSrct, System.Data.DataTable ItemDet)
        {
            SchemeSrct.UserId = HorizonMainClass.UserInfo.UserId;
            SchemeSrct.MachineName = HorizonMainClass.UserInfo.MachineName;

            Int32 RetValue = 0;
            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveScheme";
                command.CommandType = CommandType.StoredProcedure;

                GetStructToSqlCommand(SchemeSrct, command);
                
                

                SqlParameter prmItemDet = new SqlParameter();
                prmItemDet.ParameterName = "@SchemeDet";
                prmItemDet.SqlDbType = SqlDbType.Structured;
                prmItemDet.TypeName = "dbo.SchemeDetType";
                prmItemDet.Direction = ParameterDirection.Input;
                prmItemDet.Value = ItemDet;
                command.Parameters.Add(prmItemDet);

                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
            return RetValue;
        }

        /// <summary>
        /// Saves a loading sheet as a header record, its bill rows and the item rows of those
        /// bills, and returns the procedure's selected integer.
        /// </summary>
        public Int32 SaveLoadingSheet(DataStructs.SaveLoadingSheet LoadingSrct,
                                                          System.Data.DataTable BillDet,
                                                          System.Data.DataTable BillItemDet)
        {
            LoadingSrct.UserId = HorizonMainClass.UserInfo.UserId;
            LoadingSrct.MachineName = HorizonMainClass.UserInfo.MachineName;

            Int32 RetValue = 0;
            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveLoadingSheet";
                command.CommandType = CommandType.StoredProcedure;

                GetStructToSqlCommand(LoadingSrct, command);

                SqlParameter prmBillDet = new SqlParameter();
                prmBillDet.ParameterName = "@BillDet";
                prmBillDet.SqlDbType = SqlDbType.Structured;
                prmBillDet.TypeName = "dbo.LoadingSheetBillDetType";
                prmBillDet.Direction = ParameterDirection.Input;
                prmBillDet.Value = BillDet;
                command.Parameters.Add(prmBillDet);

                SqlParameter prmBillItemDet = new SqlParameter();
                prmBillItemDet.ParameterName = "@BillItemDet";
                prmBillItemDet.SqlDbType = SqlDbType.Structured;
                prmBillItemDet.TypeName = "dbo.LoadingSheetBillItemDetType";
                prmBillItemDet.Direction = ParameterDirection.Input;
                prmBillItemDet.Value = BillItemDet;
                command.Parameters.Add(prmBillItemDet);

                RetValue = SaveDataSqlTransactionWithRet(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
            return RetValue;
        }
        /// <summary>
        /// Saves a sales order with item, item-tax and account rows and returns the procedure's
        /// selected integer.
        /// </summary>
        public Int32 SaveSalesOrder(DataStructs.SaveSalesOrder  SalesSrct, System.Data.DataTable ItemDet,
                                                          System.Data.DataTable ItemTaxDet,
                                                          System.Data.DataTable PurchAccDet)
        {
            SalesSrct.UserId = HorizonMainClass.UserInfo.UserId;
            SalesSrct.MachineName = HorizonMainClass.UserInfo.MachineName;
            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveSalesOrder";
                command.CommandType = CommandType.StoredProcedure;

                GetStructToSqlCommand(SalesSrct, command);
                SqlParameter prmItemDet = new SqlParameter();
                prmItemDet.ParameterName = "@ItemDet";
                prmItemDet.SqlDbType = SqlDbType.Structured;
                // The table type name here has no schema prefix, unlike the others, so the server
                // resolves it by its own name-resolution rules.
                prmItemDet.TypeName = "tSalesOrderItemDetailType";
                prmItemDet.Direction = ParameterDirection.Input;
                prmItemDet.Value = ItemDet;
                command.Parameters.Add(prmItemDet);

                SqlParameter prmItemTaxDet = new SqlParameter();
                prmItemTaxDet.ParameterName = "@ItemTaxDet";
                prmItemTaxDet.SqlDbType = SqlDbType.Structured;
                prmItemTaxDet.TypeName = "dbo.tSalesOrderItemTaxDetailType";
                prmItemTaxDet.Direction = ParameterDirection.Input;
                prmItemTaxDet.Value = ItemTaxDet;
                command.Parameters.Add(prmItemTaxDet);

                SqlParameter prmAccDet = new SqlParameter();
                prmAccDet.ParameterName = "@AccountDet";
                prmAccDet.SqlDbType = SqlDbType.Structured;
                prmAccDet.TypeName = "dbo.tSalesOrderAccountDetailType";
                prmAccDet.Direction = ParameterDirection.Input;
                prmAccDet.Value = PurchAccDet;
                command.Parameters.Add(prmAccDet);


                return SaveDataSqlTransactionWithRet(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }

        }
        /// <summary>
        /// Same shape as SaveSalesOrder, with the purchase-order procedure and table types.
        /// </summary>
        public Int32 SavePurchaseOrder(DataStructs.SavePurchaseOrder  PrchSrct, System.Data.DataTable ItemDet,
                                                          System.Data.DataTable ItemTaxDet,
                                                          System.Data.DataTable PurchAccDet)
        {
            PrchSrct.UserId = HorizonMainClass.UserInfo.UserId;
            PrchSrct.MachineName = HorizonMainClass.UserInfo.MachineName;
            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "SavePurchaseOrder";
                command.CommandType = CommandType.StoredProcedure;

                GetStructToSqlCommand(PrchSrct, command);
                SqlParameter prmItemDet = new SqlParameter();
                prmItemDet.ParameterName = "@ItemDet";
                prmItemDet.SqlDbType = SqlDbType.Structured;
                prmItemDet.TypeName = "dbo.tPurchaseOrderItemDetailType";
                prmItemDet.Direction = ParameterDirection.Input;
                prmItemDet.Value = ItemDet;
                command.Parameters.Add(prmItemDet);

                SqlParameter prmItemTaxDet = new SqlParameter();
                prmItemTaxDet.ParameterName = "@ItemTaxDet";
                prmItemTaxDet.SqlDbType = SqlDbType.Structured;
                prmItemTaxDet.TypeName = "dbo.tPurchaseOrderItemTaxDetailType";
                prmItemTaxDet.Direction = ParameterDirection.Input;
                prmItemTaxDet.Value = ItemTaxDet;
                command.Parameters.Add(prmItemTaxDet);

                SqlParameter prmAccDet = new SqlParameter();
                prmAccDet.ParameterName = "@AccountDet";
                prmAccDet.SqlDbType = SqlDbType.Structured;
                prmAccDet.TypeName = "dbo.tPurchaseOrderAccountDetailType";
                prmAccDet.Direction = ParameterDirection.Input;
                prmAccDet.Value = PurchAccDet;
                command.Parameters.Add(prmAccDet);


                return SaveDataSqlTransactionWithRet(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }

        }
        
        public Int32 SaveCreditNote(DataStructs.SaveCreditNote CNoteSrct, System.Data.DataTable ItemDet,
                                                          System.Data.DataTable ItemTaxDet,
                                                          System.Data.DataTable PurchAccDet,
                                                          System.Data.DataTable RefDet)
        {
            CNoteSrct.UserId = HorizonMainClass.UserInfo.UserId;
            CNoteSrct.MachineName = HorizonMainClass.UserInfo.MachineName;

            Int32 RetValue=0;
            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveCreditNote";
                command.CommandType = CommandType.StoredProcedure;

                GetStructToSqlCommand(CNoteSrct, command);
                SqlParameter prmItemDet = new SqlParameter();
                prmItemDet.ParameterName = "@ItemDet";
                prmItemDet.SqlDbType = SqlDbType.Structured;
                prmItemDet.TypeName = "dbo.tCreditNoteItemDetailType";
                prmItemDet.Direction = ParameterDirection.Input;
                prmItemDet.Value = ItemDet;
                command.Parameters.Add(prmItemDet);

                SqlParameter prmItemTaxDet = new SqlParameter();
                prmItemTaxDet.ParameterName = "@ItemTaxDet";
                prmItemTaxDet.SqlDbType = SqlDbType.Structured;
                prmItemTaxDet.TypeName = "dbo.tCreditNoteItemTaxDetailType";
                prmItemTaxDet.Direction = ParameterDirection.Input;
                prmItemTaxDet.Value = ItemTaxDet;
                command.Parameters.Add(prmItemTaxDet);

                SqlParameter prmAccDet = new SqlParameter();
                prmAccDet.ParameterName = "@AccountDet";
                prmAccDet.SqlDbType = SqlDbType.Structured;
                prmAccDet.TypeName = "dbo.tCreditNoteAccountDetailType";
                prmAccDet.Direction = ParameterDirection.Input;
                prmAccDet.Value = PurchAccDet;
                command.Parameters.Add(prmAccDet);


                SqlParameter prmBillRef = new SqlParameter();
                prmBillRef.ParameterName = "@BillRef";
                prmBillRef.SqlDbType = SqlDbType.Structured;
                prmBillRef.TypeName = "dbo.RecieptVchRefDetailType";
                prmBillRef.Direction = ParameterDirection.Input;
                prmBillRef.Value = RefDet;
                command.Parameters.Add(prmBillRef);

                RetValue=SaveDataSqlTransactionWithRet(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
            return RetValue;
        }
        /// <summary>
        /// Saves a debit note with item, item-tax and account rows and returns the procedure's
        /// selected integer.
        /// </summary>
        public Int32 SaveDebitNote(DataStructs.SaveDebitNote DNoteSrct, System.Data.DataTable ItemDet,
                                                          System.Data.DataTable ItemTaxDet,
                                                          System.Data.DataTable PurchAccDet)
        {
            DNoteSrct.UserId = HorizonMainClass.UserInfo.UserId;
            DNoteSrct.MachineName = HorizonMainClass.UserInfo.MachineName;

            Int32 RetValue = 0;
            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveDebitNote";
                command.CommandType = CommandType.StoredProcedure;

                GetStructToSqlCommand(DNoteSrct, command);
                SqlParameter prmItemDet = new SqlParameter();
                prmItemDet.ParameterName = "@ItemDet";
                prmItemDet.SqlDbType = SqlDbType.Structured;
                prmItemDet.TypeName = "dbo.tDebitNoteItemDetailType";
                prmItemDet.Direction = ParameterDirection.Input;
                prmItemDet.Value = ItemDet;
                command.Parameters.Add(prmItemDet);

                SqlParameter prmItemTaxDet = new SqlParameter();
                prmItemTaxDet.ParameterName = "@ItemTaxDet";
                prmItemTaxDet.SqlDbType = SqlDbType.Structured;
                prmItemTaxDet.TypeName = "dbo.tDebitNoteItemTaxDetailType";
                prmItemTaxDet.Direction = ParameterDirection.Input;
                prmItemTaxDet.Value = ItemTaxDet;
                command.Parameters.Add(prmItemTaxDet);

                SqlParameter prmAccDet = new SqlParameter();
                prmAccDet.ParameterName = "@AccountDet";
                prmAccDet.SqlDbType = SqlDbType.Structured;
                prmAccDet.TypeName = "dbo.tDebitNoteAccountDetailType";
                prmAccDet.Direction = ParameterDirection.Input;
                prmAccDet.Value = PurchAccDet;
                command.Parameters.Add(prmAccDet);

                RetValue=SaveDataSqlTransactionWithRet(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
            return RetValue;
        }
        public Int32 SaveJournal(DataStructs.SaveJournal JournalSrct,
                                                          System.Data.DataTable LedgerDet)
        {
            JournalSrct.UserId = HorizonMainClass.UserInfo.UserId;
            JournalSrct.MachineName = HorizonMainClass.UserInfo.MachineName;

            Int32 RetValue = 0;
            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveJournal";
                command.CommandType = CommandType.StoredProcedure;

                GetStructToSqlCommand(JournalSrct, command);

                SqlParameter prmLedgerDet = new SqlParameter();
                prmLedgerDet.ParameterName = "@AccountDet";
                prmLedgerDet.SqlDbType = SqlDbType.Structured;
                prmLedgerDet.TypeName = "dbo.tJournalVoucherDetType";
                prmLedgerDet.Direction = ParameterDirection.Input;
                prmLedgerDet.Value = LedgerDet;
                command.Parameters.Add(prmLedgerDet);

                RetValue=SaveDataSqlTransactionWithRet(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
            return RetValue;
        }
        /// <summary>
        /// Saves a stock journal header with its item rows; nothing is returned.
        /// </summary>
        public void SaveStkJournal(DataStructs.SaveStockJournal DNoteSrct, System.Data.DataTable ItemDet)
        {
            DNoteSrct.UserId = HorizonMainClass.UserInfo.UserId;
            DNoteSrct.MachineName = HorizonMainClass.UserInfo.MachineName;

            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveStkJournal";
                command.CommandType = CommandType.StoredProcedure;

                GetStructToSqlCommand(DNoteSrct, command);
                SqlParameter prmItemDet = new SqlParameter();
                prmItemDet.ParameterName = "@ItemDet";
                prmItemDet.SqlDbType = SqlDbType.Structured;
                prmItemDet.TypeName = "dbo.tStkJournalItemDetailType";
                prmItemDet.Direction = ParameterDirection.Input;
                prmItemDet.Value = ItemDet;
                command.Parameters.Add(prmItemDet);

                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
        }
        /// <summary>
        /// Saves a manufacturing voucher with its item rows and the composition rows of the
        /// products made, all in one transaction.
        /// </summary>
        public void SaveManufacturingVch(DataStructs.SaveManufacturingVch DNoteSrct, System.Data.DataTable ItemDet,
                                                          System.Data.DataTable ItemComposition)
        {
            DNoteSrct.UserId = HorizonMainClass.UserInfo.UserId;
            DNoteSrct.MachineName = HorizonMainClass.UserInfo.MachineName;

            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveManufacturingVch";
                command.CommandType = CommandType.StoredProcedure;

                GetStructToSqlCommand(DNoteSrct, command);
                SqlParameter prmItemDet = new SqlParameter();
                prmItemDet.ParameterName = "@ItemDet";
                prmItemDet.SqlDbType = SqlDbType.Structured;
                prmItemDet.TypeName = "dbo.tManufacturingVchItemDetailType";
                prmItemDet.Direction = ParameterDirection.Input;
                prmItemDet.Value = ItemDet;
                command.Parameters.Add(prmItemDet);

                SqlParameter prmItemComposition = new SqlParameter();
                prmItemComposition.ParameterName = "@ItemComposition";
                prmItemComposition.SqlDbType = SqlDbType.Structured;
                prmItemComposition.TypeName = "dbo.tManufacturingVchProductCompositionDetailType";
                prmItemComposition.Direction = ParameterDirection.Input;
                prmItemComposition.Value = ItemComposition;
                command.Parameters.Add(prmItemComposition);

                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
        }
        /// <summary>
        /// Saves a product composition record and its component rows.
        /// </summary>
        public void SaveProductComposition(DataStructs.ProductComposition  PCSrct,   System.Data.DataTable ItemDet)
        {
            PCSrct.UserId = HorizonMainClass.UserInfo.UserId;
            PCSrct.MachineName = HorizonMainClass.UserInfo.MachineName;

            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveProductComposition";
                command.CommandType = CommandType.StoredProcedure;

                GetStructToSqlCommand(PCSrct, command);
                SqlParameter prmItemDet = new SqlParameter();
                prmItemDet.ParameterName = "@ItemDet";
                prmItemDet.SqlDbType = SqlDbType.Structured;
                prmItemDet.TypeName = "dbo.ProductCompositionDetailType";
                prmItemDet.Direction = ParameterDirection.Input;
                prmItemDet.Value = ItemDet;
                command.Parameters.Add(prmItemDet);
                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
        }
        /// <summary>
        /// Saves VAT group rows as a table-valued parameter. A failure is logged with the full
        /// class name and the method name.
        /// </summary>
        public void SaveKvatGroup(System.Data.DataTable KvatGrp)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveKVatGroups";
                command.CommandType = CommandType.StoredProcedure;


                SqlParameter prmKvatGrp = new SqlParameter();
                prmKvatGrp.ParameterName = "@KvatGrp";
                prmKvatGrp.SqlDbType = SqlDbType.Structured;
                prmKvatGrp.TypeName = "dbo.KvatGrpTypeType";
                prmKvatGrp.Direction = ParameterDirection.Input;
                prmKvatGrp.Value = KvatGrp;
                command.Parameters.Add(prmKvatGrp);

                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                // The log tag is built from GetType().FullName plus the method name, so it names
                // the namespace-qualified class as well.
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                throw;
            }
        }
        
        /// <summary>
        /// Imports item master rows in bulk. The financial year and the books-from date come from
        /// HorizonMainClass.CompanyInfo, not from the caller.
        /// </summary>
        public void SaveItemMasteDetBulkImport(System.Data.DataTable ItemMasterDet)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveItemMasteDetBulkImport";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter prmFin= new SqlParameter();
                prmFin.ParameterName = "@FinYear";
                prmFin.SqlDbType = SqlDbType.Int;
                prmFin.Direction = ParameterDirection.Input;
                // The financial year is read from the shared company state at call time, so it has
                // to be loaded before an import.
                prmFin.Value = HorizonMainClass.CompanyInfo.FinYrCd;
                command.Parameters.Add(prmFin);

                SqlParameter prmOpnDate = new SqlParameter();
                prmOpnDate.ParameterName = "@OpnDate";
                prmOpnDate.SqlDbType = SqlDbType.Date;
                prmOpnDate.Direction = ParameterDirection.Input;
                // The books-from date is sent as Date, so only its day part reaches the procedure.
                prmOpnDate.Value = HorizonMainClass.CompanyInfo.BooksFromDate;
                command.Parameters.Add(prmOpnDate);

                SqlParameter prmItemMasterDet = new SqlParameter();
                prmItemMasterDet.ParameterName = "@ItemMasterDet";
                prmItemMasterDet.SqlDbType = SqlDbType.Structured;
                prmItemMasterDet.TypeName = "dbo.ItemMasterDetType";
                prmItemMasterDet.Direction = ParameterDirection.Input;
                prmItemMasterDet.Value = ItemMasterDet;
                command.Parameters.Add(prmItemMasterDet);

                SqlParameter prmUserId = new SqlParameter();
                prmUserId.ParameterName = "@UserId";
                prmUserId.SqlDbType = SqlDbType.Int;
                prmUserId.Direction = ParameterDirection.Input;
                prmUserId.Value = HorizonMainClass.UserInfo.UserId;
                command.Parameters.Add(prmUserId);

                SqlParameter prmMachineName = new SqlParameter();
                prmMachineName.ParameterName = "@MachineName";
                prmMachineName.SqlDbType = SqlDbType.VarChar;
                prmMachineName.Direction = ParameterDirection.Input;
                prmMachineName.Value = HorizonMainClass.UserInfo.MachineName;
                command.Parameters.Add(prmMachineName);

                // A single transaction covers the whole import, so one bad row rolls back every
                // imported row.
                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                throw;
            }
        }
        
        /// <summary>
        /// Imports ledger master rows in bulk, with the same company-derived year and date and the
        /// same user stamping as the item import.
        /// </summary>
        public void SaveLedgerMasteDetBulkImport(System.Data.DataTable LedgerMasterDet)
        {
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveLedgerMasteDetBulkImport";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter prmFin = new SqlParameter();
                prmFin.ParameterName = "@FinYear";
                prmFin.SqlDbType = SqlDbType.Int;
                prmFin.Direction = ParameterDirection.Input;
                prmFin.Value = HorizonMainClass.CompanyInfo.FinYrCd;
                command.Parameters.Add(prmFin);

                SqlParameter prmOpnDate = new SqlParameter();
                prmOpnDate.ParameterName = "@OpnDate";
                prmOpnDate.SqlDbType = SqlDbType.Date;
                prmOpnDate.Direction = ParameterDirection.Input;
                prmOpnDate.Value = HorizonMainClass.CompanyInfo.BooksFromDate;
                command.Parameters.Add(prmOpnDate);

                SqlParameter prmLedgerMasterDet = new SqlParameter();
                prmLedgerMasterDet.ParameterName = "@LedgerMasterDet";
                prmLedgerMasterDet.SqlDbType = SqlDbType.Structured;
                prmLedgerMasterDet.TypeName = "dbo.LedgerMasterDetType";
                prmLedgerMasterDet.Direction = ParameterDirection.Input;
                prmLedgerMasterDet.Value = LedgerMasterDet;
                command.Parameters.Add(prmLedgerMasterDet);

                SqlParameter prmUserId = new SqlParameter();
                prmUserId.ParameterName = "@UserId";
                prmUserId.SqlDbType = SqlDbType.Int;
                prmUserId.Direction = ParameterDirection.Input;
                prmUserId.Value = HorizonMainClass.UserInfo.UserId;
                command.Parameters.Add(prmUserId);

                SqlParameter prmMachineName = new SqlParameter();
                prmMachineName.ParameterName = "@MachineName";
                prmMachineName.SqlDbType = SqlDbType.VarChar;
                prmMachineName.Direction = ParameterDirection.Input;
                prmMachineName.Value = HorizonMainClass.UserInfo.MachineName;
                command.Parameters.Add(prmMachineName);

                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                throw;
            }
        }
        
        /// <summary>
        /// Saves a reward slab of a customer category (frmRewardsMaster); the procedure reads
        /// SaveMode for save, update or delete.
        /// </summary>
        public void SaveRewardsSlab(DataStructs.RewardsSlab SaveDs)
        {
            // The user stamp has to come before GetStructToSqlCommand for it to appear among the
            // parameters.
            SaveDs.UserId = HorizonMainClass.UserInfo.UserId;
            SaveDs.MachineName = HorizonMainClass.UserInfo.MachineName;
            SqlCommand command = new SqlCommand();
            command.CommandText = "SaveRewardsSlab";
            command.CommandType = CommandType.StoredProcedure;
            GetStructToSqlCommand(SaveDs, command);
            // There is no catch here, so errors reach the caller without being logged.
            SaveDataSqlTransaction(command);
        }
        /// <summary>
        /// Saves a unit record after stamping the signed-in user on it; failures are logged, then
        /// rethrown.
        /// </summary>
        public void SaveUnit(DataStructs.Unit SaveDs)
        {
            SaveDs.UserId = HorizonMainClass.UserInfo.UserId;
            SaveDs.MachineName = HorizonMainClass.UserInfo.MachineName;
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveUnit";
                command.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(SaveDs, command);
                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }
        /// <summary>
        /// Saves a connected-banking registration and returns its id as the procedure selects it.
        /// </summary>
        public Int32 SaveConnectedBankingReg(DataStructs.ConnectedBankingRegStruct SaveDs)
        {
            SaveDs.UserId = HorizonMainClass.UserInfo.UserId;
            SaveDs.MachineName = HorizonMainClass.UserInfo.MachineName;
            SqlCommand command = new SqlCommand();
            command.CommandText = "SaveConnectedBankingReg";
            command.CommandType = CommandType.StoredProcedure;
            GetStructToSqlCommand(SaveDs, command);
            // Returns the scalar straight through; a failure reaches the caller without a log
            // entry.
            return SaveDataSqlTransactionWithRet(command);
        }

        /// <summary>
        /// Saves a device record as the caller filled it in; it does not stamp the signed-in user,
        /// unlike most savers here.
        /// </summary>
        public void SaveDevice(DataStructs.DeviceInfo SaveDs)
        {
           
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveDeviceInfo";
                command.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(SaveDs, command);
                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }
        /// <summary>
        /// Saves a simple entity record through one shared procedure after stamping the signed-in
        /// user on it.
        /// </summary>
        public void SaveSimpleObjects(DataStructs.SimpleEntityStruct  SaveDs)
        {
            SaveDs.UserId = HorizonMainClass.UserInfo.UserId;
            SaveDs.MachineName = HorizonMainClass.UserInfo.MachineName;
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveSimpleObjects";
                command.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(SaveDs, command);
                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }
        /// <summary>
        /// Saves a billing name and address record and returns the integer the procedure selects,
        /// or 0 when none is selected.
        /// </summary>
        public int SaveBillingName(DataStructs.BillingAddress SaveBillAdd)
        {
            int Retvalue=0;
            SaveBillAdd.UserId = HorizonMainClass.UserInfo.UserId;
            SaveBillAdd.MachineName = HorizonMainClass.UserInfo.MachineName;
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveBillingName";
                command.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(SaveBillAdd, command);
                Retvalue = SaveDataSqlTransactionWithRet(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
            return Retvalue;
        }
        public void SaveUser(DataStructs.UserInfo SaveDs)
        {
            SaveDs.UserId = HorizonMainClass.UserInfo.UserId;
            SaveDs.MachineName = HorizonMainClass.UserInfo.MachineName;
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveUser";
                command.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(SaveDs, command);
                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }
        /// <summary>
        /// Saves a service master record through SaveServiceMaster after stamping the signed-in
        /// user on it.
        /// </summary>
        public void SaveService(DataStructs.ServiceMaster SaveDs)
        {
            SaveDs.UserId = HorizonMainClass.UserInfo.UserId;
            SaveDs.MachineName = HorizonMainClass.UserInfo.MachineName;
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveServiceMaster";
                command.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(SaveDs, command);
                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }
        /// <summary>
        /// Saves an entity that has a parent through one shared procedure after stamping the
        /// signed-in user on it.
        /// </summary>
        public void SaveObjectsWithParent(DataStructs.EntityWithParentStruct SaveDs)
        {
            SaveDs.UserId = HorizonMainClass.UserInfo.UserId;
            SaveDs.MachineName = HorizonMainClass.UserInfo.MachineName;
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveObjectsWithParent";
                command.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(SaveDs, command);
                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }
        /// <summary>
        /// Saves the company record as the caller filled it in, with no user stamping.
        /// </summary>
        public void SaveCompanyInfo(DataStructs.Company SaveDs)
        {
            
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveCompanyInfo";
                command.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(SaveDs, command);
                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }
        /// <summary>
        /// Saves a ledger record through SaveLedger. This is a different procedure and record type
        /// from SaveLedgerDetail above.
        /// </summary>
        public void SaveLedger(DataStructs.Ledger SaveDs)
        {
            SaveDs.UserId = HorizonMainClass.UserInfo.UserId;
            SaveDs.MachineName = HorizonMainClass.UserInfo.MachineName;
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveLedger";
                command.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(SaveDs, command);
                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }
        /// <summary>
        /// Saves a voucher series record after stamping the signed-in user on it.
        /// </summary>
        public void SaveSeries(DataStructs.SaveSeries SaveDs)
        {
            SaveDs.UserId = HorizonMainClass.UserInfo.UserId;
            SaveDs.MachineName = HorizonMainClass.UserInfo.MachineName;
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SaveSeries";
                command.CommandType = CommandType.StoredProcedure;
                GetStructToSqlCommand(SaveDs, command);
                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }
        
        /// <summary>
        /// Saves a price-list master record through the procedure SavePriceList.
        /// </summary>
        public void SavePriceListMaster(DataStructs.PriceListMaster SaveCust)
        {
            SaveCust.UserId = HorizonMainClass.UserInfo.UserId;
            SaveCust.MachineName = HorizonMainClass.UserInfo.MachineName;

            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "SavePriceList";
                command.CommandType = CommandType.StoredProcedure;

                GetStructToSqlCommand(SaveCust, command);

                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                throw;
            }
        }

        /// <summary>
        /// Runs the caller's SQL text through ExecuteCommand with no parameters and no wrapping
        /// transaction, and with no time limit.
        /// </summary>
        public void BackUpDatabase(string query)
        {
            try
            {
                // CommandType.Text sends the string to the server verbatim; nothing in it is
                // parameterised here.
                ExecuteCommand(new SqlCommand { CommandText = query, CommandType = CommandType.Text, CommandTimeout = 0 });
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Sets a user's password through UpdateUserPassWord. It updates whichever UserId is passed
        /// in, not the signed-in user.
        /// </summary>
        public void UpdateUserPassWord(Int32 UserId,string NewPassWord)
        {
            try
            {
                // Create the Command and Parameter objects.
                SqlCommand command = new SqlCommand();
                command.CommandText = "UpdateUserPassWord";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter prmUserId = new SqlParameter();
                prmUserId.ParameterName = "@UserId";
                prmUserId.SqlDbType = SqlDbType.Int;
                prmUserId.Direction = ParameterDirection.Input;
                prmUserId.Value = UserId;
                command.Parameters.Add(prmUserId);

                SqlParameter prmNewPassWord = new SqlParameter();
                prmNewPassWord.ParameterName = "@NewPassWord";
                // The new password is sent as NVarChar exactly as given; no transformation is
                // applied here.
                prmNewPassWord.SqlDbType = SqlDbType.NVarChar;
                prmNewPassWord.Direction = ParameterDirection.Input;
                prmNewPassWord.Value = NewPassWord;
                command.Parameters.Add(prmNewPassWord);
                SaveDataSqlTransaction(command);
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                // Only the exception message and method name are logged; the password itself is
                // not part of the log call.
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }
    }
}
