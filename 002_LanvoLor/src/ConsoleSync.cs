/*
 * Moves master data and transactions between the local company database and a remote console
 * service. DownloadSyncRulesAndSync fetches the sync rules registered for AuthEmail and uploads
 * the CNSMAPPED ledger masters. For each rule, Sync then runs upload and download routines that
 * end in MasterUpload, MasterUploadSecondaryInfo, MasterDownload, SalesUpload or
 * PurchaseOrderUpload. Local reads and writes use SQL stored procedures when
 * HorizonMainClass.SftInfo.RemoteLogin is "FALSE", and the WebFetch service handler otherwise.
 * Console calls go through ConsoleWebFetch, built from DbName. Uploads write the console ids
 * returned for each record back to the local side.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Data;
using System.Reflection;
using Newtonsoft.Json;
using System.Windows;
using System.Web.Script.Serialization;

namespace LanvoLor
{
    /// <summary>
    /// Calls made at the same time on one instance would overwrite each other's ConsoleClientId and
    /// ConsoleWebFetch, because many methods reassign these fields and nothing locks them.
    /// </summary>
    public class ConsoleSync
    {
        /// <summary>
        /// Handler for the console database. It is null after the parameterless constructor until
        /// some console method rebuilds it from DbName; the methods that use it without rebuilding
        /// depend on that having happened.
        /// </summary>
        WebApiHandler ConsoleWebFetch;
        /// <summary>
        /// Set only by OpenCon; every query and save helper in this class opens its own local
        /// connection instead.
        /// </summary>
        public object Con;
        /// <summary>
        /// Shared helper for error logging and list/JSON to DataTable conversion; several catch
        /// blocks declare a local HUtil of the same name, which hides this field inside that block.
        /// </summary>
        HUtil Util = new HUtil();
        /// <summary>
        /// Client id used to stamp uploaded sales and to ask for invoices addressed to this client;
        /// loaded by GetAuthInfo and then replaced by each rule row in DownloadSyncRulesAndSync.
        /// </summary>
        public int ConsoleClientId;
        /// <summary>
        /// Field initializers run before either constructor body, so this handler reads
        /// HorizonMainClass.CompanyInfo and UserInfo at construction and both must already be
        /// populated. It is bound to the company database and replaces direct SQL access when
        /// RemoteLogin is not FALSE.
        /// </summary>
        WebApiHandler WebFetch = new WebApiHandler(HorizonMainClass.CompanyInfo.DBname, 1, HorizonMainClass.UserInfo.MachineName);
        /// <summary>
        /// Captured once at construction; GetData, GetDataSet and OpenCon use this copy, while
        /// GetDataWithCmd and the save helpers read HorizonMainClass.CnString again on each call.
        /// </summary>
        public string ConString = HorizonMainClass.CnString;
        /// <summary>
        /// Console database name passed to every ConsoleWebFetch that is rebuilt, and saved into
        /// the local auth record by ConsoleRegister.
        /// </summary>
        public string DbName = "";
        /// <summary>
        /// Email used to look up the sync rules for this client; stays empty with the constructor
        /// that takes a database name.
        /// </summary>
        public string AuthEmail = "";
        /// <summary>
        /// Binds ConsoleWebFetch to the given console database but does not call GetAuthInfo, so
        /// AuthEmail stays empty and ConsoleClientId stays 0. ConsoleRegister needs this form,
        /// because it uses ConsoleWebFetch without rebuilding it and stores DbName in the local
        /// auth record.
        /// </summary>
        public ConsoleSync(string _DbName)
        {
            ConsoleWebFetch = new WebApiHandler(_DbName, 1, HorizonMainClass.UserInfo.MachineName);
            DbName = _DbName;
        }

        /// <summary>
        /// Loads DbName, AuthEmail and ConsoleClientId from the stored auth record but leaves
        /// ConsoleWebFetch null. ConsoleRegister, cnsUpdateTransactionsClientTransactionId and the
        /// two cnsSyncDownloadSales detail methods use the handler without rebuilding it, so with
        /// this form they need an earlier console call to have set it.
        /// </summary>
        public ConsoleSync()
        {
            GetAuthInfo();
        }

        public object OpenCon()
        {
            // Creates a new, unopened connection each call and replaces any previous one in Con
            // without closing it.
            Con = new SqlConnection(ConString);
            return Con;
        }

        // Get data in the form of datatable
        public DataTable GetDataWithCmd(SqlCommand command, string tblName)
        {
            // Runs the caller's command on a fresh connection from HorizonMainClass.CnString,
            // overwriting whatever Connection and Transaction the command already had. On any
            // failure the error is logged, the transaction is rolled back, and the empty or partly
            // filled table is still returned, so callers never see an exception from here.
            DataTable ReturnData = new DataTable(tblName);
            using (SqlConnection Con = new SqlConnection(HorizonMainClass.CnString))
            {
                Con.Open();
                SqlTransaction SingleTransport = Con.BeginTransaction("FetchData");
                command.Connection = Con;
                // The command must carry the transaction explicitly, because SqlClient refuses to
                // execute a command on a connection that has a pending local transaction the
                // command is not enlisted in.
                command.Transaction = SingleTransport;
                try
                {
                    // A CommandTimeout of 0 removes the client-side time limit, so long stored
                    // procedures are never cut off by SqlClient.
                    command.CommandTimeout = 0;
                    SqlDataAdapter DataReturn = new SqlDataAdapter(command);
                    DataReturn.Fill(ReturnData);
                    // Commit follows a complete Fill, so the transaction ends only after all rows
                    // have been read.
                    SingleTransport.Commit();
                }
                catch (Exception ex)
                {
                    HUtil util = new HUtil();
                    util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                    // A rollback failure, for example on a connection that has already broken, is
                    // logged separately and swallowed, so the method still returns the table.
                    try
                    {
                        SingleTransport.Rollback();
                    }
                    catch (Exception rex)
                    {
                        util.ErrLogger(rex.Message.ToString(), "SaveData.SaveDataSqlTransaction : RollBack Error Msg", true);
                    }
                }
            }
            return ReturnData;
        }

        // Get data in the form of datatable
        public DataTable GetData(string Query, string tblName)
        {
            DataTable ReturnData = new DataTable(tblName);
            try
            {
                // Query runs as plain command text, so callers pass a procedure name followed by
                // its arguments, as in cnsSyncUploadSalesItemDet 42. Fill opens the closed
                // connection itself and closes it again, so no explicit Open is needed.
                SqlConnection Con = new SqlConnection(ConString);
                SqlCommand command = new SqlCommand(Query, Con);
                command.CommandTimeout = 0;
                SqlDataAdapter DataReturn = new SqlDataAdapter(command);
                DataReturn.Fill(ReturnData);
                Con.Close();
            }
            catch (Exception ex)
            {
                // Errors are logged with class and method name and then swallowed; a failure
                // before any row arrives leaves the caller with a table that has no columns and no
                // rows.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return ReturnData;
        }

        // Get dataSet
        public DataSet GetDataSet(string Query)
        {
            // Unlike GetData this returns every result set of the query, since Fill adds one table
            // per result set, named Table, Table1 and so on by the adapter.
            DataSet ds = new DataSet();
            try
            {
                SqlConnection Con = new SqlConnection(ConString);
                SqlCommand command = new SqlCommand(Query, Con);
                command.CommandTimeout = 0;
                SqlDataAdapter DataReturn = new SqlDataAdapter(command);
                DataReturn.Fill(ds);
                Con.Close();
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return ds;
        }

        // Convert object to Sqlcommand
        private SqlCommand GetStructToSqlCommand(object DataStr, SqlCommand StructToCommand)
        {
            // Get properties 
            foreach (PropertyInfo StructValues in DataStr.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                // Each public instance property becomes a parameter named @ plus its name, typed
                // by getFldType and holding the property's current value; a property Vno holding 5
                // adds @Vno with value 5 to the caller's command, which is also returned.
                StructToCommand.Parameters.Add(getFldName(StructValues), getFldType(StructValues)).Value = StructValues.GetValue(DataStr);
            }

            return StructToCommand;
        }

        // Convert object to Sqlcommand
        private SqlCommand GetStructToSqlCommandOld(object DataStr, SqlCommand StructToCommand)
        {
            // Get Fields
            foreach (FieldInfo StructValues in DataStr.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                // Same mapping as GetStructToSqlCommand but over public instance fields, so any
                // properties on DataStr are ignored here.
                StructToCommand.Parameters.Add(getFldName(StructValues), getFldType(StructValues)).Value = StructValues.GetValue(DataStr);
            }

            return StructToCommand;
        }

        // Get Field Name
        string getFldName(FieldInfo Fld)
        {
            string FldVal = "";
            FldVal = Fld.Name.ToString();
            // Trim strips only whitespace around the member name, so a field FinYear yields the
            // parameter name @FinYear.
            FldVal = "@" + FldVal.Trim();
            return FldVal;
        }

        // Get Field Name
        string getFldName(PropertyInfo Fld)
        {
            string FldVal = "";
            FldVal = Fld.Name.ToString();
            // Identical naming rule for properties: a property Series yields @Series.
            FldVal = "@" + FldVal.Trim();
            return FldVal;
        }

        // Get Field Type
        SqlDbType getFldType(PropertyInfo Fld)
        {
            SqlDbType TypeVal = SqlDbType.NVarChar;
            string FldValType = "";
            // Matches the full runtime type name as text: System.Double maps to Decimal,
            // System.Boolean to Bit and System.DateTime to DateTime. Any type with no matching
            // branch, such as System.Decimal or a nullable type whose name is
            // System.Nullable`1[...], keeps the NVarChar default.
            FldValType = Fld.PropertyType.ToString().Trim();
            if (FldValType == "System.String")
            {
                TypeVal = SqlDbType.NVarChar;
            }
            else if (FldValType == "System.int")
            {
                TypeVal = SqlDbType.Int;
            }
            else if (FldValType == "System.Double")
            {
                TypeVal = SqlDbType.Decimal;
            }
            else if (FldValType == "System.Boolean")
            {
                TypeVal = SqlDbType.Bit;
            }
            else if (FldValType == "System.DateTime")
            {
                TypeVal = SqlDbType.DateTime;
            }

            return TypeVal;
        }

        // Get Field Type
        SqlDbType getFldType(FieldInfo Fld)
        {
            SqlDbType TypeVal = SqlDbType.NVarChar;
            string FldValType = "";
            // Same text-based mapping as the property overload, reading FieldType instead of
            // PropertyType.
            FldValType = Fld.FieldType.ToString().Trim();
            if (FldValType == "System.String")
            {
                TypeVal = SqlDbType.NVarChar;
            }
            else if (FldValType == "System.int")
            {
                TypeVal = SqlDbType.Int;
            }
            else if (FldValType == "System.Double")
            {
                TypeVal = SqlDbType.Decimal;
            }
            else if (FldValType == "System.Boolean")
            {
                TypeVal = SqlDbType.Bit;
            }
            else if (FldValType == "System.DateTime")
            {
                TypeVal = SqlDbType.DateTime;
            }

            return TypeVal;
        }

        // Save Object to DataBase
        public int SaveObjectToDataBase(object Data)
        {
            int Ret = 0;
            try
            {
                // ObjectToSqlCommand takes the procedure name and parameters from
                // ObjectPropertyAttributes on Data's properties, and the result is the first cell
                // the procedure returns, or 0 when it returns no rows. Failures from building or
                // running the command reach the caller unchanged.
                Ret = SaveDataSqlTransactionWithRet(ObjectToSqlCommand(Data));
            }
            catch (Exception)
            {
                throw;
            }
            return Ret;
        }

        //// Save or Update Data Using SqlCommand, no return
        private static void SaveDataSqlTransaction(SqlCommand command)
        {
            // Writes in one transaction named SaveData: it commits only after ExecuteNonQuery
            // succeeds, and otherwise rolls back and rethrows the original exception. If the
            // rollback itself throws, that exception is raised in place of the original one.
            using (SqlConnection Con = new SqlConnection(HorizonMainClass.CnString))
            {
                Con.Open();
                SqlTransaction SingleTransport = Con.BeginTransaction("SaveData");
                command.Connection = Con;
                command.Transaction = SingleTransport;
                try
                {
                    command.CommandTimeout = 0;
                    command.ExecuteNonQuery();
                    SingleTransport.Commit();
                }
                catch (Exception)
                {
                    try
                    {
                        SingleTransport.Rollback();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    throw;
                }
            }
        }

        //// Save or Update Data Using SqlCommand, no return
        private static void ExecuteCommand(SqlCommand command)
        {
            // Runs the command without a transaction, so nothing is rolled back on failure; the
            // exception propagates after the using block has closed the connection.
            using (SqlConnection Con = new SqlConnection(HorizonMainClass.CnString))
            {
                Con.Open();
                command.Connection = Con;
                try
                {
                    command.CommandTimeout = 0;
                    command.ExecuteNonQuery();
                }
                catch (Exception)
                {
                    HUtil util = new HUtil();
                    throw;
                }
            }
        }

        // Save or Update Data Using SqlCommand, with return value indicates DocId
        private static int SaveDataSqlTransactionWithRet(SqlCommand command)
        {
            int Ret = 0;
            using (SqlConnection Con = new SqlConnection(HorizonMainClass.CnString))
            {
                Con.Open();
                SqlTransaction SingleTransport = Con.BeginTransaction("SaveData");
                command.Connection = Con;
                command.Transaction = SingleTransport;
                try
                {
                    command.CommandTimeout = 0;
                    object Returned = command.ExecuteScalar();
                    // ExecuteScalar gives null only when there is no result row, which becomes 0.
                    // Otherwise the unboxing cast accepts only a boxed int, so the first column
                    // must be a SQL int; a bigint or decimal would throw here and the write is
                    // rolled back.
                    Ret = (Returned == null ? 0 : (int)Returned);
                    // Commit comes after the scalar has been read and cast, so a failed cast still
                    // rolls the whole write back.
                    SingleTransport.Commit();
                }
                catch (Exception)
                {
                    try
                    {
                        SingleTransport.Rollback();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    throw;
                }
            }
            return Ret;
        }

        // store object data to sql command object parameters
        private SqlCommand ObjectToSqlCommand(object Data)
        {
            // Each public instance property that carries ObjectPropertyAttributes adds to the
            // command. A non-empty DbProcdName sets CommandText, and the last such property wins.
            // A non-structured type with no procedure name becomes a plain parameter, and a
            // Structured type becomes a table-valued parameter. Properties without the attribute
            // are skipped; if none names a procedure, CommandText stays empty.
            SqlCommand Ret = new SqlCommand();
            Ret.CommandType = CommandType.StoredProcedure;
            try
            {
                // Get properties 
                foreach (PropertyInfo StructValues in Data.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
                {
                    // Every matching attribute instance on a property is processed, so a property
                    // with two of them adds two parameters.
                    foreach (var attribute in StructValues.GetCustomAttributes(true))
                    {
                        ObjectPropertyAttributes attributeAux = attribute as ObjectPropertyAttributes;
                        if (attributeAux != null)
                        {
                            string AttribValue = StructValues.Name;
                            if (attributeAux.DbProcdName != String.Empty)
                            {
                                Ret.CommandText = attributeAux.DbProcdName;
                            }
                            // For all Normal Parameters 
                            if (attributeAux.DbProcFieldType != SqlDbType.Structured && attributeAux.DbProcdName == String.Empty)
                            {
                                // Ordinary parameters are always sent as text through ToString().
                                // A null property value is sent as a database null.
                                object PropValue = StructValues.GetValue(Data, null);
                                Ret.Parameters.Add(attributeAux.DbProcFieldName, attributeAux.DbProcFieldType).Value = PropValue == null ? (object)DBNull.Value : PropValue.ToString();
                            }
                            // For Table parameters anc processed with SqlStructure
                            else if (attributeAux.DbProcFieldType == SqlDbType.Structured)
                            {
                                SqlParameter SqlParam = new SqlParameter();
                                SqlParam.ParameterName = attributeAux.DbProcFieldName;
                                SqlParam.SqlDbType = SqlDbType.Structured;
                                SqlParam.TypeName = attributeAux.DbProcFieldTypeName;
                                SqlParam.Direction = attributeAux.DbProcParameterDirection;
                                // The value is passed as-is, so it must be something SqlClient
                                // accepts for a table-valued parameter, such as a DataTable.
                                SqlParam.Value = StructValues.GetValue(Data, null);
                                Ret.Parameters.Add(SqlParam);
                            }

                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                throw;
            }
            return Ret;
        }

        // Get Console Uploadable Masters 
        private DataTable cnsUploadMasters(string ViewName)
        {
            DataTable ReturnVal = new DataTable();
            try
            {
                // RemoteLogin must be exactly the upper-case text FALSE for direct SQL; any other
                // value, including lower-case false or an empty string, goes to the web service.
                if (HorizonMainClass.SftInfo.RemoteLogin == "FALSE")
                {
                    // The view name is embedded in the command text as a quoted literal, with null
                    // treated as empty and each single quote doubled; a name A'B is sent as
                    // cnsUploadMasters 'A''B'.
                    ReturnVal = GetData("cnsUploadMasters '" + (ViewName ?? string.Empty).Replace("'", "''") + "'", "cnsUploadMasters");
                }
                else
                {
                    ReturnVal = cnsUploadMastersWebFetch(ViewName);
                }
            }
            catch (Exception Ex)
            {
                // Failures on either path are logged and an empty table is returned, which
                // MasterUploadSecondaryInfo reads as nothing to upload.
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ReturnVal;
        }

        /// <summary>
        /// Returns the local records of a view with their console ids; MasterDownload sends this
        /// table as the request body to cnsDownloadMasters.
        /// </summary>
        private DataTable cnsUploadMastersConsoleId(string ViewName)
        {
            DataTable ReturnVal = new DataTable();
            try
            {
                if (HorizonMainClass.SftInfo.RemoteLogin == "FALSE")
                {
                    // Uses the same quoting as cnsUploadMasters and names the result table
                    // cnsUploadMasters as well.
                    ReturnVal = GetData("cnsUploadMastersConsoleIdList '" + (ViewName ?? string.Empty).Replace("'", "''") + "'", "cnsUploadMasters");
                }
                else
                {
                    // In remote mode a null ViewName makes ToString throw; the exception is logged
                    // below and an empty table is returned.
                    List<cnsMasterConsoleIdType> ret = WebFetch.FetchService<List<cnsMasterConsoleIdType>>("cnsUploadMastersConsoleIdList", "ViewName=" + ViewName.ToString(), "FetchData");
                    ReturnVal = Util.ToDataTable(ret);
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ReturnVal;
        }

        /// <summary>
        /// Picks the service endpoint and the list type by exact, case-sensitive view name; the
        /// list type's properties become the DataTable columns. LEDGERSYNCRULE and
        /// CNSMAPPEDLEDGERSYNCRULE names share an endpoint and differ only in the ViewName
        /// argument. A name with no branch, such as USERRIGHTSYNCRULE-USERSPECIALRIGHTS, returns a
        /// table with no columns or rows.
        /// </summary>
        private DataTable cnsUploadMastersWebFetch(string ViewName)
        {
            DataTable ReturnVal = new DataTable();
            try
            {
                if (ViewName == "LEDGERSYNCRULE-AREA" || ViewName == "CNSMAPPEDLEDGERSYNCRULE-AREA")
                {
                    // For LEDGERSYNCRULE-AREA the request goes to cnsUploadMasters_Area with
                    // ViewName=LEDGERSYNCRULE-AREA, and the reply is read as a list of
                    // cnsUploadMastersType_Area.
                    ReturnVal = Util.ToDataTable(WebFetch.FetchService<List<cnsUploadMastersType_Area>>("cnsUploadMasters_Area", "ViewName=" + ViewName.ToString(), "FetchData"));
                }
                else if (ViewName == "LEDGERSYNCRULE-ROUTE" || ViewName == "CNSMAPPEDLEDGERSYNCRULE-ROUTE")
                {
                    ReturnVal = Util.ToDataTable(WebFetch.FetchService<List<cnsUploadMastersType_Route>>("cnsUploadMasters_Route", "ViewName=" + ViewName.ToString(), "FetchData"));
                }
                else if (ViewName == "LEDGERSYNCRULE-CUSTOMERCATEGORY" || ViewName == "CNSMAPPEDLEDGERSYNCRULE-CUSTOMERCATEGORY")
                {
                    ReturnVal = Util.ToDataTable(WebFetch.FetchService<List<cnsUploadMastersType_CustCat>>("cnsUploadMasters_CustCat", "ViewName=" + ViewName.ToString(), "FetchData"));
                }
                else if (ViewName == "LEDGERSYNCRULE-CUSTOMERGROUP" || ViewName == "CNSMAPPEDLEDGERSYNCRULE-CUSTOMERGROUP")
                {
                    ReturnVal = Util.ToDataTable(WebFetch.FetchService<List<cnsUploadMastersType_CustGroup>>("cnsUploadMasters_CustGroup", "ViewName=" + ViewName.ToString(), "FetchData"));
                }
                else if (ViewName == "LEDGERSYNCRULE-LEDGER" || ViewName == "CNSMAPPEDLEDGERSYNCRULE-LEDGER")
                {
                    ReturnVal = Util.ToDataTable(WebFetch.FetchService<List<cnsUploadMastersType_Ledger>>("cnsUploadMasters_Ledger", "ViewName=" + ViewName.ToString(), "FetchData"));
                }
                else if (ViewName == "ITEMSYNCRULE-ITEMCATEGORY")
                {
                    ReturnVal = Util.ToDataTable(WebFetch.FetchService<List<cnsUploadMastersType_ItemCat>>("cnsUploadMasters_ItemCat", "ViewName=" + ViewName.ToString(), "FetchData"));
                }
                else if (ViewName == "ITEMSYNCRULE-GROUP")
                {
                    ReturnVal = Util.ToDataTable(WebFetch.FetchService<List<cnsUploadMastersType_ItemGroup>>("cnsUploadMasters_ItemGroup", "ViewName=" + ViewName.ToString(), "FetchData"));
                }
                else if (ViewName == "ITEMSYNCRULE-UNIT")
                {
                    ReturnVal = Util.ToDataTable(WebFetch.FetchService<List<cnsUploadMastersType_Unit>>("cnsUploadMasters_Unit", "ViewName=" + ViewName.ToString(), "FetchData"));
                }
                else if (ViewName == "ITEMSYNCRULE-ITEM")
                {
                    ReturnVal = Util.ToDataTable(WebFetch.FetchService<List<cnsUploadMastersType_Item>>("cnsUploadMasters_Item", "ViewName=" + ViewName.ToString(), "FetchData"));
                }
                else if (ViewName == "ITEMSYNCRULE-ITEMBATCH")
                {
                    ReturnVal = Util.ToDataTable(WebFetch.FetchService<List<cnsUploadMastersType_Batch>>("cnsUploadMasters_Batch", "ViewName=" + ViewName.ToString(), "FetchData"));
                }
                else if (ViewName == "USERRIGHTSYNCRULE-SCREENS")
                {
                    ReturnVal = Util.ToDataTable(WebFetch.FetchService<List<cnsUploadMastersType_Screen>>("cnsUploadMasters_Screen", "ViewName=" + ViewName.ToString(), "FetchData"));
                }
                else if (ViewName == "USERRIGHTSYNCRULE-USERS")
                {
                    ReturnVal = Util.ToDataTable(WebFetch.FetchService<List<cnsUploadMastersType_User>>("cnsUploadMasters_User", "ViewName=" + ViewName.ToString(), "FetchData"));
                }
                else if (ViewName == "USERRIGHTSYNCRULE-USERRIGHTS")
                {
                    ReturnVal = Util.ToDataTable(WebFetch.FetchService<List<cnsUploadMastersType_UserRights>>("cnsUploadMasters_UserRights", "ViewName=" + ViewName.ToString(), "FetchData"));
                }
                else if (ViewName == "USERRIGHTSYNCRULE-SPECIALRIGHTS")
                {
                    // USERRIGHTSYNCRULE-SPECIALRIGHTS is served by the SpecialRightsParameters
                    // endpoint and list type.
                    ReturnVal = Util.ToDataTable(WebFetch.FetchService<List<cnsUploadMastersType_SpecialRightsParameters>>("cnsUploadMasters_SpecialRightsParameters", "ViewName=" + ViewName.ToString(), "FetchData"));
                }
                else if (ViewName == "PRICELISTSYNCRULE-PRICELIST")
                {
                    ReturnVal = Util.ToDataTable(WebFetch.FetchService<List<cnsUploadMastersType_PriceList>>("cnsUploadMasters_PriceList", "ViewName=" + ViewName.ToString(), "FetchData"));
                }
                else if (ViewName == "PRICELISTSYNCRULE-PRICELISTMAPPING")
                {
                    ReturnVal = Util.ToDataTable(WebFetch.FetchService<List<cnsUploadMastersType_PriceListMapping>>("cnsUploadMasters_PriceListMapping", "ViewName=" + ViewName.ToString(), "FetchData"));
                }
                else if (ViewName == "PRICELISTSYNCRULE-REWARDSLAB")
                {
                    ReturnVal = Util.ToDataTable(WebFetch.FetchService<List<cnsUploadMastersType_RewardSlab>>("cnsUploadMasters_RewardSlab", "ViewName=" + ViewName.ToString(), "FetchData"));
                }
                else if (ViewName == "PRICELISTSYNCRULE-FIXEDPRICELISTDATA")
                {
                    ReturnVal = Util.ToDataTable(WebFetch.FetchService<List<cnsUploadMastersType_FixedPriceListData>>("cnsUploadMasters_FixedPriceListData", "ViewName=" + ViewName.ToString(), "FetchData"));
                }
                else if (ViewName == "PRICELISTSYNCRULE-REGULARPRICELISTDATA")
                {
                    ReturnVal = Util.ToDataTable(WebFetch.FetchService<List<cnsUploadMastersType_RegularPriceListData>>("cnsUploadMasters_RegularPriceListData", "ViewName=" + ViewName.ToString(), "FetchData"));
                }
                else if (ViewName == "CONFIGURATIONSYNCRULE-COMPANYCONFIGURATION")
                {
                    ReturnVal = Util.ToDataTable(WebFetch.FetchService<List<cnsUploadMastersType_CompanyConfiguration>>("cnsUploadMasters_CompanyConfiguration", "ViewName=" + ViewName.ToString(), "FetchData"));
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ReturnVal;
        }


        // TO Save Console Uploaded Masters In Horizon Database
        public int SavecnsSyncMasters(cnsSave_Master Data)
        {
            // Saves masters received from the console into the local database. Locally it runs
            // Data.ProcedureName with the rows as a table-valued parameter of type
            // Data.BulkDataType; remotely it posts through SavecnsSyncMastersClientMode. The
            // return value is always 0, so failure surfaces only as an exception.
            int Ret = 0;
            try
            {

                if (HorizonMainClass.SftInfo.RemoteLogin == "FALSE")
                {
                    SqlCommand command = new SqlCommand()
                    {
                        CommandText = Data.ProcedureName,
                        CommandType = CommandType.StoredProcedure
                    };

                    SqlParameter SqlParam = new SqlParameter();
                    SqlParam.ParameterName = "@Destination";
                    SqlParam.SqlDbType = SqlDbType.NVarChar;
                    SqlParam.Direction = ParameterDirection.Input;
                    SqlParam.Value = Data.Destination;
                    command.Parameters.Add(SqlParam);

                    SqlParameter SqlParam2 = new SqlParameter();
                    SqlParam2.ParameterName = "@BulkData";
                    SqlParam2.SqlDbType = SqlDbType.Structured;
                    SqlParam2.TypeName = Data.BulkDataType;
                    SqlParam2.Direction = ParameterDirection.Input;
                    // BulkData is JSON text and is parsed back into a DataTable; table-valued
                    // parameters match columns by position, so the parsed columns must follow the
                    // column order of the SQL table type.
                    SqlParam2.Value = Util.JSONToDataTableWithJSONNet(Data.BulkData);
                    command.Parameters.Add(SqlParam2);

                    // To Save Console Masters Data
                    SaveDataSqlTransaction(command);
                }
                else
                {
                    // The service replies with quoted text. Quotes become spaces and are trimmed,
                    // so a reply of "0" reads as 0 and counts as failure, while any other text
                    // counts as success.
                    if (WebFetch.SaveDataService<cnsSave_Master>(Data, "SavecnsSyncMastersClientMode", "SaveData").Replace('"', ' ').Trim() != "0")
                    {

                    }
                    else
                    {
                        throw new System.Exception("Transaction Failed");
                    }
                }
            }
            catch (Exception Ex)
            {
                // This path rethrows without logging, so the log entry comes from the calling
                // upload or download routine.
                HUtil Util = new HUtil();
                throw;
            }
            return Ret;

        }

        // Update Console Ids of Uploaded Masters In Horizon Database
        public int UpdatecnsSyncMastersConsoleId(cnsUpdate_MasterConsoleId Data)
        {
            // Stores the console ids returned by an upload against the local records of
            // Data.ViewName. Locally this runs cnsUpdateMastersConsoleId with the fixed table type
            // dbo.cnsUploadMastersReturnType; remotely it calls the service of the same name.
            // Errors are logged here and rethrown, so a calling routine that also logs records the
            // same failure twice.
            int Ret = 0;
            try
            {

                if (HorizonMainClass.SftInfo.RemoteLogin == "FALSE")
                {
                    SqlCommand command = new SqlCommand()
                    {
                        CommandText = "cnsUpdateMastersConsoleId",
                        CommandType = CommandType.StoredProcedure
                    };

                    SqlParameter SqlParam = new SqlParameter();
                    SqlParam.ParameterName = "@ViewName";
                    SqlParam.SqlDbType = SqlDbType.NVarChar;
                    SqlParam.Direction = ParameterDirection.Input;
                    SqlParam.Value = Data.ViewName;
                    command.Parameters.Add(SqlParam);

                    SqlParameter SqlParam2 = new SqlParameter();
                    SqlParam2.ParameterName = "@BulkData";
                    SqlParam2.SqlDbType = SqlDbType.Structured;
                    SqlParam2.TypeName = "dbo.cnsUploadMastersReturnType";
                    SqlParam2.Direction = ParameterDirection.Input;
                    SqlParam2.Value = Util.JSONToDataTableWithJSONNet(Data.BulkData);
                    command.Parameters.Add(SqlParam2);

                    // To Save Console Masters Data
                    SaveDataSqlTransaction(command);
                }
                else
                {
                    if (WebFetch.SaveDataService<cnsUpdate_MasterConsoleId>(Data, "UpdatecnsSyncMastersConsoleId", "SaveData").Replace('"', ' ').Trim() != "0")
                    {

                    }
                    else
                    {
                        throw new System.Exception("Transaction Failed");
                    }
                }
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
                throw;
            }
            return Ret;

        }

        // Update Client Transaction Ids of Transactions on Console
        public int cnsUpdateTransactionsClientTransactionId(cnsUpdate_TransactionsClientTransactionId Data)
        {
            // Talks only to the console, through a ConsoleWebFetch that this method does not
            // rebuild, so an earlier call must have set it. A null handler shows up as a logged
            // and rethrown NullReferenceException. A reply of 0 after quote stripping raises
            // Transaction Failed.
            int Ret = 0;
            try
            {
                if (ConsoleWebFetch.SaveDataService<cnsUpdate_TransactionsClientTransactionId>(Data, "UpdatecnsTransactionsClientTransactionId", "SaveData").Replace('"', ' ').Trim() != "0")
                {

                }
                else
                {
                    throw new System.Exception("Transaction Failed");
                }
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
                throw;
            }
            return Ret;

        }

        // Console Registration
        public bool ConsoleRegister(ConsoleRegistration Dat)
        {
            // Posts the registration to the console, which replies with the new registration id as
            // quoted text. A reply of 0 raises an exception whose message is 0; any other reply is
            // parsed as an int and saved locally with Dat.Email and DbName. The method returns
            // false on every path that completes, so success is judged by the absence of an
            // exception.
            bool ret = false;
            SaveData zc = new SaveData();
            string RegistrationId = ConsoleWebFetch.SaveDataService<ConsoleRegistration>(Dat, "cnsSaveRegistration", "SaveData");
            // A reply of "57" with quotes becomes " 57 " and then 57 after Trim; a non-numeric
            // reply makes Convert.ToInt32 throw FormatException before anything is saved.
            RegistrationId = RegistrationId.Replace('"', ' ').Trim();
            if (RegistrationId == "0")
            {
                throw new System.Exception(RegistrationId);
            }
            else
            {
                // Save Cnsole Record in Local DataBase
                zc.SaveConsoleAuthInfo(Dat.Email, DbName, Convert.ToInt32(RegistrationId));
            }
            return ret;
        }

        // Get Authentication Info
        private void GetAuthInfo()
        {
            // Copies the stored auth record into DbName, AuthEmail and ConsoleClientId. With
            // several rows each one overwrites the last, so the final row wins; with none, a
            // message box is shown and the fields keep their empty and 0 defaults. RegistrationId
            // must be numeric text, or Convert.ToInt32 throws out of the constructor.
            FetchData Fd = new FetchData();
            DataTable dt = new DataTable();

            dt = Fd.GetConsoleAuthInfo();
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow Dr in dt.Rows)
                {
                    DbName = Dr["ConsoleDB"].ToString().Trim();
                    AuthEmail = Dr["AuthEmail"].ToString().Trim();
                    ConsoleClientId = Convert.ToInt32(Dr["RegistrationId"].ToString().Trim());
                }
            }
            else
            {
                MessageBox.Show("Authentication Info Not found");
            }
        }

        // Download Sync Rules & Sync Data
        public void DownloadSyncRulesAndSync()
        {
            // Runs one full sync pass for the client identified by AuthEmail.
            string RuleName = string.Empty;
            bool Download = false; bool Upload = false; int RegistrationId = 0;
            FetchData Fd = new FetchData();
            DataTable dt = new DataTable();

            // A failed lookup is logged inside cnsGetSyncRuleforSync and arrives here as an empty
            // table, which leads to the Sync Rules Not found message.
            dt = cnsGetSyncRuleforSync(AuthEmail);

            // Upload Ledger Masters Mapped with the Console Client Id, on Client Side
            LedgerUpload_CNSMAPPED();

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow Dr in dt.Rows)
                {
                    RuleName = Dr["SyncRuleName"].ToString().Trim();
                    // Convert.ToBoolean on text accepts only True or False in any letter case; a
                    // value such as 1 throws FormatException and stops the run.
                    Download = Convert.ToBoolean(Dr["Download"].ToString().Trim());
                    Upload = Convert.ToBoolean(Dr["Upload"].ToString().Trim());
                    // ConsoleClientId is replaced by each rule row before Sync, so the sales
                    // uploaded under this rule are stamped with that rule's id.
                    ConsoleClientId = Convert.ToInt32(Dr["RegistrationId"].ToString().Trim());
                    // Upload and download routines log and rethrow, so an exception in one rule
                    // ends the loop and later rules are not synced.
                    Sync(RuleName, Download, Upload);
                }
            }
            else
            {
                MessageBox.Show("Sync Rules Not found");
            }
        }

        // Sync by Rule
        private void Sync(string RuleName, bool Download, bool Upload)
        {
            // Within each rule the upload runs before the download. Rule names must match exactly;
            // SALESSYNCRULE and PURCHASEORDERSYNCRULE ignore the Download flag, and an unknown
            // name does nothing.
            switch (RuleName)
            {
                case "LEDGERSYNCRULE":
                    if (Upload)
                    {
                        LedgerUpload();
                    }
                    if (Download)
                    {
                        LedgerDownload();
                    }
                    break;
                case "ITEMSYNCRULE":
                    if (Upload)
                    {
                        ItemUpload();
                    }
                    if (Download)
                    {
                        ItemDownload();
                    }
                    break;
                case "USERRIGHTSYNCRULE":
                    if (Upload)
                    {
                        UserAccountControlUpload();
                    }
                    if (Download)
                    {
                        UserAccountControlDownload();
                    }
                    break;
                case "PRICELISTSYNCRULE":
                    if (Upload)
                    {
                        PriceListUpload();
                    }
                    if (Download)
                    {
                        PriceListDownload();
                    }
                    break;

                case "CONFIGURATIONSYNCRULE":
                    if (Upload)
                    {
                        ConfigurationSettingsUpload();
                    }
                    if (Download)
                    {
                        ConfigurationSettingsDownload();
                    }
                    break;
                case "SALESSYNCRULE":
                    if (Upload)
                    {
                        SalesUpload();
                    }
                    break;

                case "PURCHASEORDERSYNCRULE":
                    if (Upload)
                    {
                        PurchaseOrderUpload();
                    }
                    break;

            }
        }

        // Ledger Upload
        private void LedgerUpload()
        {
            try
            {
                // The five ledger masters go up in this fixed order, each through MasterUpload. If
                // a step throws, the remaining steps are skipped and the exception is logged under
                // this method's name and rethrown.
                MasterUpload("LEDGERSYNCRULE-AREA", "cnsSave_Area", "dbo.cnsUploadMastersType_Area");
                MasterUpload("LEDGERSYNCRULE-ROUTE", "cnsSave_Route", "dbo.cnsUploadMastersType_Route");
                MasterUpload("LEDGERSYNCRULE-CUSTOMERCATEGORY", "cnsSave_CustCat", "dbo.cnsUploadMastersType_CustCat");
                MasterUpload("LEDGERSYNCRULE-CUSTOMERGROUP", "cnsSave_CustGroup", "dbo.cnsUploadMastersType_CustGroup");
                MasterUpload("LEDGERSYNCRULE-LEDGER", "cnsSave_ledger", "dbo.cnsUploadMastersType_ledger");
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }

        // Ledger Upload for CNSMAPPED
        private void LedgerUpload_CNSMAPPED()
        {
            try
            {
                // Uses the same save procedures and table types as LedgerUpload; only the
                // CNSMAPPED view name given to cnsUploadMasters differs.
                MasterUpload("CNSMAPPEDLEDGERSYNCRULE-AREA", "cnsSave_Area", "dbo.cnsUploadMastersType_Area");
                MasterUpload("CNSMAPPEDLEDGERSYNCRULE-ROUTE", "cnsSave_Route", "dbo.cnsUploadMastersType_Route");
                MasterUpload("CNSMAPPEDLEDGERSYNCRULE-CUSTOMERCATEGORY", "cnsSave_CustCat", "dbo.cnsUploadMastersType_CustCat");
                MasterUpload("CNSMAPPEDLEDGERSYNCRULE-CUSTOMERGROUP", "cnsSave_CustGroup", "dbo.cnsUploadMastersType_CustGroup");
                MasterUpload("CNSMAPPEDLEDGERSYNCRULE-LEDGER", "cnsSave_ledger", "dbo.cnsUploadMastersType_ledger");
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }

        // Item Upload
        private void ItemUpload()
        {
            try
            {
                // Item masters go up in the order category, group, unit, item, batch; a failure
                // stops the steps after it and is logged and rethrown.
                MasterUpload("ITEMSYNCRULE-ITEMCATEGORY", "cnsSave_ItemCat", "dbo.cnsUploadMastersType_ItemCat");
                MasterUpload("ITEMSYNCRULE-GROUP", "cnsSave_ItemGroup", "dbo.cnsUploadMastersType_ItemGroup");
                MasterUpload("ITEMSYNCRULE-UNIT", "cnsSave_Unit", "dbo.cnsUploadMastersType_Unit");
                MasterUpload("ITEMSYNCRULE-ITEM", "cnsSave_Item", "dbo.cnsUploadMastersType_Item");
                MasterUpload("ITEMSYNCRULE-ITEMBATCH", "cnsSave_ItemBatch", "dbo.cnsUploadMastersType_ItemBatch");
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }

        // User Account Control
        private void UserAccountControlUpload()
        {
            try
            {
                // Screens, users and special rights go through MasterUpload and get console ids
                // written back. User rights and user special rights go through
                // MasterUploadSecondaryInfo, which uploads them with no id write-back.
                MasterUpload("USERRIGHTSYNCRULE-SCREENS", "cnsSave_Screen", "dbo.cnsUploadMastersType_Screen");
                MasterUpload("USERRIGHTSYNCRULE-USERS", "cnsSave_User", "dbo.cnsUploadMastersType_User");
                MasterUpload("USERRIGHTSYNCRULE-SPECIALRIGHTS", "cnsSave_SplRights", "dbo.cnsUploadMastersType_SplRights");
                MasterUploadSecondaryInfo("USERRIGHTSYNCRULE-USERRIGHTS", "cnsSave_UserRights", "dbo.cnsUploadMastersType_UserRights");
                MasterUploadSecondaryInfo("USERRIGHTSYNCRULE-USERSPECIALRIGHTS", "cnsSave_UserSplRights", "dbo.cnsUploadMastersType_UserSplRights");
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }

        // Price List Upload
        private void PriceListUpload()
        {
            try
            {
                // Only the price list master takes part in console-id write-back; reward slabs and
                // fixed and regular price list data are sent as secondary info.
                MasterUpload("PRICELISTSYNCRULE-PRICELIST", "cnsSave_PriceListMaster", "dbo.cnsUploadMastersType_PriceListMaster");
                MasterUploadSecondaryInfo("PRICELISTSYNCRULE-REWARDSLAB", "cnsSave_RewardSlab", "dbo.cnsUploadMastersType_RewardSlab");
                MasterUploadSecondaryInfo("PRICELISTSYNCRULE-FIXEDPRICELISTDATA", "cnsSave_FixedPriceListData", "dbo.cnsUploadMastersType_FixedPriceListData");
                MasterUploadSecondaryInfo("PRICELISTSYNCRULE-REGULARPRICELISTDATA", "cnsSave_RegularPriceListData", "dbo.cnsUploadMastersType_RegularPriceListData");
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }

        // Configuration Settings Upload
        private void ConfigurationSettingsUpload()
        {
            try
            {
                // A single step, so a failure here is logged under this method's name and rethrown
                // to Sync.
                MasterUpload("CONFIGURATIONSYNCRULE-COMPANYCONFIGURATION", "cnsSave_CompanyConfig", "dbo.cnsUploadMastersType_CompanyConfig");
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }
        // Ledger Download
        private void LedgerDownload()
        {
            try
            {
                // Downloads run in the same order as the uploads, each through MasterDownload, and
                // save locally with the same save procedures and table types used for upload.
                MasterDownload("LEDGERSYNCRULE-AREA", "cnsSave_Area", "dbo.cnsUploadMastersType_Area");
                MasterDownload("LEDGERSYNCRULE-ROUTE", "cnsSave_Route", "dbo.cnsUploadMastersType_Route");
                MasterDownload("LEDGERSYNCRULE-CUSTOMERCATEGORY", "cnsSave_CustCat", "dbo.cnsUploadMastersType_CustCat");
                MasterDownload("LEDGERSYNCRULE-CUSTOMERGROUP", "cnsSave_CustGroup", "dbo.cnsUploadMastersType_CustGroup");
                MasterDownload("LEDGERSYNCRULE-LEDGER", "cnsSave_ledger", "dbo.cnsUploadMastersType_ledger");
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }

        // Item Download
        private void ItemDownload()
        {
            try
            {

                // Item masters come down in the order category, group, unit, item, batch; a
                // failure stops the steps after it.
                MasterDownload("ITEMSYNCRULE-ITEMCATEGORY", "cnsSave_ItemCat", "dbo.cnsUploadMastersType_ItemCat");
                MasterDownload("ITEMSYNCRULE-GROUP", "cnsSave_ItemGroup", "dbo.cnsUploadMastersType_ItemGroup");
                MasterDownload("ITEMSYNCRULE-UNIT", "cnsSave_Unit", "dbo.cnsUploadMastersType_Unit");
                MasterDownload("ITEMSYNCRULE-ITEM", "cnsSave_Item", "dbo.cnsUploadMastersType_Item");
                MasterDownload("ITEMSYNCRULE-ITEMBATCH", "cnsSave_ItemBatch", "dbo.cnsUploadMastersType_ItemBatch");
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }

        // User Account Control Download
        private void UserAccountControlDownload()
        {
            try
            {
                // Unlike the upload side, user rights and user special rights are fetched through
                // MasterDownload like any other master.
                MasterDownload("USERRIGHTSYNCRULE-SCREENS", "cnsSave_Screen", "dbo.cnsUploadMastersType_Screen");
                MasterDownload("USERRIGHTSYNCRULE-USERS", "cnsSave_User", "dbo.cnsUploadMastersType_User");
                MasterDownload("USERRIGHTSYNCRULE-SPECIALRIGHTS", "cnsSave_SplRights", "dbo.cnsUploadMastersType_SplRights");
                MasterDownload("USERRIGHTSYNCRULE-USERRIGHTS", "cnsSave_UserRights", "dbo.cnsUploadMastersType_UserRights");
                MasterDownload("USERRIGHTSYNCRULE-USERSPECIALRIGHTS", "cnsSave_UserSplRights", "dbo.cnsUploadMastersType_UserSplRights");
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }

        // Price List Download
        private void PriceListDownload()
        {
            try
            {
                // All four price list sets come down through MasterDownload, including those
                // uploaded as secondary info.
                MasterDownload("PRICELISTSYNCRULE-PRICELIST", "cnsSave_PriceListMaster", "dbo.cnsUploadMastersType_PriceListMaster");
                MasterDownload("PRICELISTSYNCRULE-REWARDSLAB", "cnsSave_RewardSlab", "dbo.cnsUploadMastersType_RewardSlab");
                MasterDownload("PRICELISTSYNCRULE-FIXEDPRICELISTDATA", "cnsSave_FixedPriceListData", "dbo.cnsUploadMastersType_FixedPriceListData");
                MasterDownload("PRICELISTSYNCRULE-REGULARPRICELISTDATA", "cnsSave_RegularPriceListData", "dbo.cnsUploadMastersType_RegularPriceListData");
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }

        // Configuration Settings Download
        private void ConfigurationSettingsDownload()
        {
            try
            {
                // A single step, logged under this method's name and rethrown on failure.
                MasterDownload("CONFIGURATIONSYNCRULE-COMPANYCONFIGURATION", "cnsSave_CompanyConfig", "dbo.cnsUploadMastersType_CompanyConfig");
            }
            catch (Exception Ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", true);
                throw;
            }
        }

        // Master Upload
        private void MasterUpload(string SyncRule, string Procname, string ProcDataType)
        {
            // Reads the local rows for SyncRule and packs them into a cnsSave_Master with
            // destination SERVER, the console-side save procedure and its table type.
            cnsSave_Master SaveMasterDat = new cnsSave_Master("SERVER", Procname, ProcDataType, cnsUploadMasters(SyncRule));
            // BulkData holds the rows as JSON text, so "[]", an empty array, means there is
            // nothing to send and the console is not called.
            if (SaveMasterDat.BulkData != "[]")
            {
                // The console replies with the console id assigned to each uploaded record; the
                // ids are wrapped under the same SyncRule so the local write-back targets the
                // right view.
                cnsUpdate_MasterConsoleId cnsUpdate_MasterConsoleIdDat = new cnsUpdate_MasterConsoleId(SyncRule, ConsoleUploadMaster(SaveMasterDat));
                if (cnsUpdate_MasterConsoleIdDat.BulkData != "[]")
                {
                    // Write-back runs only after a successful upload and only when the console
                    // returned at least one id.
                    UpdatecnsSyncMastersConsoleId(cnsUpdate_MasterConsoleIdDat);
                }
            }
        }

        // Sales upload
        private void SalesUpload()
        {
            // Collects uploadable bills, each with its item and ledger lines, posts them to
            // cnsSaveSales and writes the returned console ids back under SALESSYNCRULE-SALES.
            // There is no empty check before posting, so an empty list is still sent.
            cnsUpdate_MasterConsoleId cnsUpdate_MasterConsoleIdDat = new cnsUpdate_MasterConsoleId("SALESSYNCRULE-SALES", ConsoleUploadSales(cnsSyncUploadSalesMaster()));
            if (cnsUpdate_MasterConsoleIdDat.BulkData != "[]")
            {
                UpdatecnsSyncMastersConsoleId(cnsUpdate_MasterConsoleIdDat);
            }
        }

        // Purchase Order upload
        private void PurchaseOrderUpload()
        {
            // Same flow as SalesUpload for purchase orders, posting to cnsPurchaseOrder and
            // writing ids back under PURCHASEORDERSYNCRULE-PURCHASEORDER.
            cnsUpdate_MasterConsoleId cnsUpdate_MasterConsoleIdDat = new cnsUpdate_MasterConsoleId("PURCHASEORDERSYNCRULE-PURCHASEORDER", ConsoleUploadPurchaseOrders(cnsSyncUploadPurchaseOrderMaster()));
            if (cnsUpdate_MasterConsoleIdDat.BulkData != "[]")
            {
                UpdatecnsSyncMastersConsoleId(cnsUpdate_MasterConsoleIdDat);
            }
        }

        // Master Download
        private void MasterDownload(string SyncRule, string Procname, string ProcDataType)
        {
            cnsUpdate_MasterConsoleId cnsUpdate_MasterConsoleIdDat;
            // The local records and console ids for the rule become the request, and the console
            // replies with the rows this client should save.
            cnsUpdate_MasterConsoleIdDat = new cnsUpdate_MasterConsoleId(SyncRule, cnsUploadMastersConsoleId(SyncRule));

            // The JSON reply is parsed into a DataTable before cnsSave_Master is built with
            // destination CLIENT, which holds it again as BulkData text for the empty check below.
            cnsSave_Master SaveMasterDat = new cnsSave_Master("CLIENT", Procname, ProcDataType, Util.JSONToDataTableWithJSONNet(cnsDownloadMasters(cnsUpdate_MasterConsoleIdDat)));
            if (SaveMasterDat.BulkData != "[]")
            {
                // SavecnsSyncMasters rethrows, so a failed save stops the calling download routine
                // and the steps after it.
                SavecnsSyncMasters(SaveMasterDat);
            }
        }

        // Master Upload Secondary Info, Master Console Id Update Not Required When Uploading Secondary Info, ie UserRights, UserSpecialRights, RewardSlab etc.......
        private void MasterUploadSecondaryInfo(string SyncRule, string Procname, string ProcDataType)
        {
            DataTable dtUpl = new DataTable();
            dtUpl = cnsUploadMasters(SyncRule);
            // Emptiness is judged here by row count rather than BulkData text, and the console
            // reply is checked only for success, with no ids written back.
            if (dtUpl.Rows.Count > 0)
            {
                cnsSave_Master SaveMasterDat = new cnsSave_Master("SERVER", Procname, ProcDataType, dtUpl);
                ConsoleUploadMasterSecondaryInfo(SaveMasterDat);
            }
        }

        // To Upload Masters to Console
        public DataTable ConsoleUploadMaster(cnsSave_Master Dat)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            List<cnsMasterConsoleIdReturnType> lstMasConsoleReturnType = new List<cnsMasterConsoleIdReturnType>();
            SaveData zc = new SaveData();
            // JavaScriptSerializer's default length limit would reject large replies, so it is
            // raised close to Int32.MaxValue before the id list is deserialized.
            serializer.MaxJsonLength = Int32.MaxValue - 3;
            // ConsoleWebFetch is rebuilt from DbName on every call, so it always targets the
            // database currently held in DbName.
            ConsoleWebFetch = new WebApiHandler(DbName, 1, HorizonMainClass.UserInfo.MachineName);
            string RegistrationId = ConsoleWebFetch.SaveDataService<cnsSave_Master>(Dat, "SavecnsSyncMasters", "SaveData");
            // The reply is read as a list of cnsMasterConsoleIdReturnType and turned into a
            // DataTable; a reply that is not a JSON array of that shape makes Deserialize throw,
            // and the exception reaches MasterUpload's caller.
            lstMasConsoleReturnType = (List<cnsMasterConsoleIdReturnType>)serializer.Deserialize(RegistrationId, typeof(List<cnsMasterConsoleIdReturnType>));
            return Util.ToDataTable(lstMasConsoleReturnType);
        }

        // To Upload Sales to Console
        public DataTable ConsoleUploadSales(List<cnsSyncUploadSalesMasterType> Dat)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            List<cnsMasterConsoleIdReturnType> lstMasConsoleReturnType = new List<cnsMasterConsoleIdReturnType>();
            SaveData zc = new SaveData();
            serializer.MaxJsonLength = Int32.MaxValue - 3;
            ConsoleWebFetch = new WebApiHandler(DbName, 1, HorizonMainClass.UserInfo.MachineName);
            // Posts the whole sales list in one request; the reply has the same id-list shape as a
            // master upload reply, so MasterUpload's write-back path can take it.
            string ret = ConsoleWebFetch.SaveDataService<List<cnsSyncUploadSalesMasterType>>(Dat, "cnsSaveSales", "SaveData");
            lstMasConsoleReturnType = (List<cnsMasterConsoleIdReturnType>)serializer.Deserialize(ret, typeof(List<cnsMasterConsoleIdReturnType>));
            return Util.ToDataTable(lstMasConsoleReturnType);
        }

        // To Upload Purchase Orders to Console
        public DataTable ConsoleUploadPurchaseOrders(List<cnsSyncUploadPurchaseOrderMasterType> Dat)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            List<cnsMasterConsoleIdReturnType> lstMasConsoleReturnType = new List<cnsMasterConsoleIdReturnType>();
            SaveData zc = new SaveData();
            serializer.MaxJsonLength = Int32.MaxValue - 3;
            ConsoleWebFetch = new WebApiHandler(DbName, 1, HorizonMainClass.UserInfo.MachineName);
            // Posts all purchase orders in one request and reads the reply as the same console-id
            // list.
            string ret = ConsoleWebFetch.SaveDataService<List<cnsSyncUploadPurchaseOrderMasterType>>(Dat, "cnsPurchaseOrder", "SaveData");
            lstMasConsoleReturnType = (List<cnsMasterConsoleIdReturnType>)serializer.Deserialize(ret, typeof(List<cnsMasterConsoleIdReturnType>));
            return Util.ToDataTable(lstMasConsoleReturnType);
        }

        // To Upload Masters Secondary Info to Console
        public void ConsoleUploadMasterSecondaryInfo(cnsSave_Master Dat)
        {
            ConsoleWebFetch = new WebApiHandler(DbName, 1, HorizonMainClass.UserInfo.MachineName);
            // Success is a reply of exactly 1 once quotes become spaces and are trimmed, so "1" in
            // quotes passes; 0, an empty reply or any other text throws Transaction Failed.
            if (ConsoleWebFetch.SaveDataService<cnsSave_Master>(Dat, "SavecnsSyncMastersSecondaryInfo", "SaveData").Replace('"', ' ').Trim() == "1")
            {
            }
            else
            {
                throw new System.Exception("Transaction Failed");
            }
        }

        // To Download Ledgers, Items to Destination Database from Console
        public string cnsDownloadMasters(cnsUpdate_MasterConsoleId Dat)
        {
            ConsoleWebFetch = new WebApiHandler(DbName, 1, HorizonMainClass.UserInfo.MachineName);
            string Ret = "";
            // Returns the raw reply text with no parsing or error handling; MasterDownload parses
            // it as JSON, and transport errors reach its caller.
            Ret = ConsoleWebFetch.FetchService<cnsUpdate_MasterConsoleId>(Dat, "cnsDownloadMasters", "FetchData");
            return Ret;
        }


        // To Get Sync Rules for Sync
        public DataTable cnsGetSyncRuleforSync(string EmailId)
        {
            ConsoleWebFetch = new WebApiHandler(DbName, 1, HorizonMainClass.UserInfo.MachineName);
            DataTable ReturnVal = new DataTable();
            try
            {
                // DownloadSyncRulesAndSync reads SyncRuleName, Download, Upload and RegistrationId
                // from each row, so the list type must expose those properties. A null EmailId
                // throws in ToString, is logged, and yields an empty table.
                ReturnVal = Util.ToDataTable(ConsoleWebFetch.FetchService<List<cnsGetRegistrationSyncRulesType>>("cnsGetSyncRuleforSync", "EmailId=" + EmailId.ToString(), "FetchData"));
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ReturnVal;
        }

        // To Get Name Id List
        public DataTable GetInv_Name_Id_List(string ViewName, Int32 CatId = 0, Int32 GrpId = 0, Int32 AreaId = 0, Int32 RouteId = 0)
        {
            ConsoleWebFetch = new WebApiHandler(DbName, 1, HorizonMainClass.UserInfo.MachineName);
            DataTable ReturnVal = new DataTable();
            try
            {
                // Every filter is put in the query string even at its default, so a call with only
                // a view name X sends ViewName=X&CatId=0&GrpId=0&AreaId=0&RouteId=0.
                ReturnVal = Util.ToDataTable(ConsoleWebFetch.FetchService<List<GetInv_Name_Id_ListType>>("GetInv_Name_Id_List", "ViewName=" + ViewName.ToString() + "&CatId=" + CatId.ToString() + "&GrpId=" + GrpId.ToString() + "&AreaId=" + AreaId.ToString() + "&RouteId=" + RouteId.ToString(), "FetchData"));
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ReturnVal;
        }

        // To Get Registration Detail
        public DataTable cnsGetRegistrationDetail(int RegistrationId)
        {
            ConsoleWebFetch = new WebApiHandler(DbName, 1, HorizonMainClass.UserInfo.MachineName);
            DataTable ReturnVal = new DataTable();
            try
            {
                // Errors are logged and an empty table is returned, so callers cannot tell a
                // failed call from an unknown registration.
                ReturnVal = Util.ToDataTable(ConsoleWebFetch.FetchService<List<cnsGetRegistrationDetailType>>("cnsGetRegistrationDetail", "RegistrationId=" + RegistrationId.ToString(), "FetchData"));
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ReturnVal;
        }

        // To Get Uploadable Sales
        public List<cnsSyncUploadSalesMasterType> cnsSyncUploadSalesMaster()
        {
            // For n bills the local path runs 1 + 2n queries, because each row fetches its item
            // lines and ledger lines; 50 bills mean 101 round trips.
            List<cnsSyncUploadSalesMasterType> ReturnVal = new List<cnsSyncUploadSalesMasterType>();
            ConsoleWebFetch = new WebApiHandler(DbName, 1, HorizonMainClass.UserInfo.MachineName);
            DataTable _DataTable = new DataTable();

            try
            {
                if (HorizonMainClass.SftInfo.RemoteLogin == "FALSE")
                {
                    // Field<T> needs each column's exact CLR type: SalesId must be bigint, the int
                    // columns int, and a database null in any non-string value column throws. An
                    // id above 2,147,483,647 overflows the int conversion. Any such failure
                    // abandons the whole list, which is logged and returned empty. Every bill is
                    // stamped with the instance's ConsoleClientId.
                    ReturnVal = GetData("cnsSyncUploadSalesMaster ", "cnsSyncUploadSalesMaster").AsEnumerable().Select(r => new cnsSyncUploadSalesMasterType()
                    {
                        SalesId = Convert.ToInt32(r.Field<Int64>("SalesId")),
                        Series = r.Field<string>("Series"),
                        Vno = Convert.ToInt32(r.Field<int>("Vno")),
                        FinYear = Convert.ToInt32(r.Field<int>("FinYear")),
                        BillDate = r.Field<DateTime>("BillDate"),
                        LedgerId = Convert.ToInt32(r.Field<int>("LedgerId")),
                        AgnstSeries = r.Field<string>("AgnstSeries"),
                        AgnstVno = Convert.ToInt32(r.Field<int>("AgnstVno")),
                        AgnstFinYear = Convert.ToInt32(r.Field<int>("AgnstFinYear")),
                        ItemTotal = r.Field<decimal>("ItemTotal"),
                        TaxAbleAmt = r.Field<decimal>("TaxAbleAmt"),
                        SalesAccountVal = r.Field<decimal>("SalesAccountVal"),
                        TaxTotal = r.Field<decimal>("TaxTotal"),
                        LineDiscountTotalAmt = r.Field<decimal>("LineDiscountTotalAmt"),
                        LineSchemeTotalAmt = r.Field<decimal>("LineSchemeTotalAmt"),
                        DiscAftTaxAmt = r.Field<decimal>("DiscAftTaxAmt"),
                        GrandTotal = r.Field<decimal>("GrandTotal"),
                        RoundOff = r.Field<decimal>("RoundOff"),
                        Narration = r.Field<string>("Narration"),
                        DispatchThrough = r.Field<string>("DispatchThrough"),
                        VehicleNumber = r.Field<string>("VehicleNumber"),
                        DriverName = r.Field<string>("DriverName"),
                        BillCashDiscPer = r.Field<decimal>("BillCashDiscPer"),
                        OtherDiscounts = r.Field<decimal>("OtherDiscounts"),
                        OtherCharges = r.Field<decimal>("OtherCharges"),
                        TransportMode = Convert.ToInt32(r.Field<int>("TransportMode")),
                        TransportDistance = Convert.ToInt32(r.Field<int>("TransportDistance")),
                        TransporterName = r.Field<string>("TransporterName"),
                        TransportDocNumber = r.Field<string>("TransportDocNumber"),
                        TransportDocDate = r.Field<DateTime>("TransportDocDate"),
                        EwayBillNo = r.Field<string>("EwayBillNo"),
                        ConsoleClientId = ConsoleClientId,
                        DestinationConsoleClientId = Convert.ToInt32(r.Field<int>("DestinationConsoleClientId")),
                        BillItemDet = cnsSyncUploadSalesItemDet(Convert.ToInt32(r.Field<Int64>("SalesId"))),
                        BillLedgerDet = cnsSyncUploadSalesAccountDetail(Convert.ToInt32(r.Field<Int64>("SalesId")))
                    }).ToList();
                }
                else
                {
                    // In remote mode the service receives ConsoleClientId and returns the bills
                    // already in upload shape, detail lines included.
                    ReturnVal = WebFetch.FetchService<List<cnsSyncUploadSalesMasterType>>("cnsSyncUploadSalesMaster", "ConsoleClientId=" + ConsoleClientId.ToString(), "FetchData");
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ReturnVal;
        }

        // To Get Uploadable Sales Item Det
        public List<cnsSyncUploadSalesItemDetType> cnsSyncUploadSalesItemDet(int SalesId)
        {
            List<cnsSyncUploadSalesItemDetType> ReturnVal = new List<cnsSyncUploadSalesItemDetType>();
            ConsoleWebFetch = new WebApiHandler(DbName, 1, HorizonMainClass.UserInfo.MachineName);
            DataTable _DataTable = new DataTable();
            try
            {
                if (HorizonMainClass.SftInfo.RemoteLogin == "FALSE")
                {
                    // SalesId is an int, so appending it to the command text needs no quoting, as
                    // in cnsSyncUploadSalesItemDet 42. Each mapped column must have the exact CLR
                    // type requested, and nulls in value columns throw.
                    ReturnVal = GetData("cnsSyncUploadSalesItemDet " + SalesId, "cnsSyncUploadSalesItemDet").AsEnumerable().Select(r => new cnsSyncUploadSalesItemDetType()
                    {
                        Slno = Convert.ToInt32(r.Field<int>("Slno")),
                        ItemId = Convert.ToInt32(r.Field<int>("ItemId")),
                        MRP = r.Field<decimal>("MRP"),
                        Unit = r.Field<string>("Unit"),
                        Qty = r.Field<decimal>("Qty"),
                        InputRate = r.Field<decimal>("InputRate"),
                        LineDiscountPercent = r.Field<decimal>("LineDiscountPercent"),
                        LineDiscountAmount = r.Field<decimal>("LineDiscountAmount"),
                        BillCashDiscPerAmt = r.Field<decimal>("BillCashDiscPerAmt"),
                        LineSchemePercent = r.Field<decimal>("LineSchemePercent"),
                        LineSchemeAmount = r.Field<decimal>("LineSchemeAmount"),
                        ItemTotal = r.Field<decimal>("ItemTotal"),
                        LineDiscountAmountTot = r.Field<decimal>("LineDiscountAmountTot"),
                        LineSchemeAmountTot = r.Field<decimal>("LineSchemeAmountTot"),
                        Taxable = r.Field<decimal>("Taxable"),
                        TaxTot = r.Field<decimal>("TaxTot"),
                        LineTotal = r.Field<decimal>("LineTotal"),
                        SellinPriceOnLc = r.Field<decimal>("SellinPriceOnLc"),
                        SellinPriceOnMrp = r.Field<decimal>("SellinPriceOnMrp"),
                        ItemBaseUnitId = Convert.ToInt32(r.Field<int>("ItemBaseUnitId")),
                        ItemTaxConfId = Convert.ToInt32(r.Field<int>("ItemTaxConfId")),
                        SalesMargin = r.Field<decimal>("SalesMargin"),
                        MarginOnMrp = r.Field<decimal>("MarginOnMrp"),
                        OuterPerCase = Convert.ToInt32(r.Field<int>("OuterPerCase")),
                        NosPerOuter = Convert.ToInt32(r.Field<int>("NosPerOuter")),
                        MaintainBatch = Convert.ToBoolean(r.Field<Boolean>("MaintainBatch")),
                        MaintainPartNo = Convert.ToBoolean(r.Field<Boolean>("MaintainPartNo")),
                        MrpTax = Convert.ToBoolean(r.Field<Boolean>("MrpTax")),
                        MrpInclOfTax = Convert.ToBoolean(r.Field<Boolean>("MrpInclOfTax")),
                        OrdSeries = r.Field<string>("OrdSeries"),
                        OrdVno = Convert.ToInt32(r.Field<int>("OrdVno")),
                        OrdFinYear = Convert.ToInt32(r.Field<int>("OrdFinYear")),
                        OrderMrp = r.Field<decimal>("OrderMrp"),
                        OrderQty = r.Field<decimal>("OrderQty"),
                        OrderRate = r.Field<decimal>("OrderRate"),
                        OuterRate = r.Field<decimal>("OuterRate"),
                        CaseRate = r.Field<decimal>("CaseRate"),
                        BaseUnitRate = r.Field<decimal>("BaseUnitRate"),
                        BaseUnitQty = r.Field<decimal>("BaseUnitQty"),
                        OuterQty = Convert.ToInt32(r.Field<int>("OuterQty")),
                        CaseQty = Convert.ToInt32(r.Field<int>("CaseQty")),
                        TaxableInclusiveOfScheme = Convert.ToBoolean(r.Field<Boolean>("TaxableInclusiveOfScheme")),
                        ExcessSupply = Convert.ToBoolean(r.Field<Boolean>("ExcessSupply")),
                        MarginMismatch = Convert.ToBoolean(r.Field<Boolean>("MarginMismatch")),
                        LandingCost = r.Field<decimal>("LandingCost"),
                        FreeQty = r.Field<decimal>("FreeQty"),
                        RplQty = r.Field<decimal>("RplQty"),
                        PriceListId = Convert.ToInt32(r.Field<int>("PriceListId")),
                        SchemeId = Convert.ToInt32(r.Field<int>("SchemeId")),
                        AgainstDelNote = Convert.ToBoolean(r.Field<Boolean>("AgainstDelNote")),
                        DelNoteId = Convert.ToInt32(r.Field<int>("DelNoteId")),
                        DelNoteVno = r.Field<string>("DelNoteVno"),
                        SalesOrderItemUID = Convert.ToInt32(r.Field<int>("SalesOrderItemUID")),
                        DelNoteItemUID = Convert.ToInt32(r.Field<int>("DelNoteItemUID")),
                        BatchId = Convert.ToInt32(r.Field<int>("BatchId")),
                        IsReverseCharge = Convert.ToBoolean(r.Field<Boolean>("IsReverseCharge")),
                        AddlDiscription = r.Field<string>("AddlDiscription")
                    }).ToList();
                }
                else
                {
                    ReturnVal = WebFetch.FetchService<List<cnsSyncUploadSalesItemDetType>>("cnsSyncUploadSalesItemDet", "SalesId=" + SalesId.ToString(), "FetchData");
                }
            }
            catch (Exception Ex)
            {
                // Errors are caught here, so a failing detail query leaves that bill with an empty
                // BillItemDet instead of stopping the master list.
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ReturnVal;
        }

        // To Get Uploadable Sales Account Detail
        public List<cnsSyncUploadSalesAccountDetailType> cnsSyncUploadSalesAccountDetail(int SalesId)
        {
            List<cnsSyncUploadSalesAccountDetailType> ReturnVal = new List<cnsSyncUploadSalesAccountDetailType>();
            DataTable _DataTable = new DataTable();
            try
            {
                if (HorizonMainClass.SftInfo.RemoteLogin == "FALSE")
                {
                    // IsSurcharge and SurchargePercent are read as int columns; a decimal column
                    // there would throw InvalidCastException and return no ledger lines.
                    ReturnVal = GetData("cnsSyncUploadSalesAccountDetail " + SalesId, "cnsSyncUploadSalesAccountDetail").AsEnumerable().Select(r => new cnsSyncUploadSalesAccountDetailType()
                    {
                        Slno = Convert.ToInt32(r.Field<int>("Slno")),
                        LedgerId = Convert.ToInt32(r.Field<int>("LedgerId")),
                        Amount = r.Field<decimal>("Amount"),
                        ValueConverter = r.Field<decimal>("ValueConverter"),
                        FinalAmount = r.Field<decimal>("FinalAmount"),
                        AcGridDat = Convert.ToBoolean(r.Field<Boolean>("AcGridDat")),
                        IsSurcharge = Convert.ToInt32(r.Field<int>("IsSurcharge")),
                        SurchargeParentLedger = Convert.ToInt32(r.Field<int>("SurchargeParentLedger")),
                        SurchargePercent = Convert.ToInt32(r.Field<int>("SurchargePercent"))
                    }).ToList();
                }
                else
                {
                    ReturnVal = WebFetch.FetchService<List<cnsSyncUploadSalesAccountDetailType>>("cnsSyncUploadSalesAccountDetail", "SalesId=" + SalesId.ToString(), "FetchData");
                }
            }
            catch (Exception Ex)
            {
                // As with item lines, a failure leaves the bill with an empty BillLedgerDet rather
                // than stopping the master list.
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ReturnVal;
        }

        // To Get Uploadable Purchase Order Item Det
        public List<cnsSyncUploadPurchaseOrderItemDetType> cnsSyncUploadPurchaseOrderItemDet(int PurchaseId)
        {
            List<cnsSyncUploadPurchaseOrderItemDetType> ReturnVal = new List<cnsSyncUploadPurchaseOrderItemDetType>();
            DataTable _DataTable = new DataTable();
            {
                try
                {
                    if (HorizonMainClass.SftInfo.RemoteLogin == "FALSE")
                    {
                        // Same column mapping rules as the sales item lines, ending with
                        // PurchaseOrderItemUid instead of the delivery-note and batch fields.
                        ReturnVal = GetData("cnsSyncUploadPurchaseOrderItemDet " + PurchaseId, "cnsSyncUploadPurchaseOrderItemDet").AsEnumerable().Select(r => new cnsSyncUploadPurchaseOrderItemDetType()
                        {
                            Slno = Convert.ToInt32(r.Field<int>("Slno")),
                            ItemId = Convert.ToInt32(r.Field<int>("ItemId")),
                            MRP = r.Field<decimal>("MRP"),
                            Unit = r.Field<string>("Unit"),
                            Qty = r.Field<decimal>("Qty"),
                            InputRate = r.Field<decimal>("InputRate"),
                            LineDiscountPercent = r.Field<decimal>("LineDiscountPercent"),
                            LineDiscountAmount = r.Field<decimal>("LineDiscountAmount"),
                            LineSchemePercent = r.Field<decimal>("LineSchemePercent"),
                            LineSchemeAmount = r.Field<decimal>("LineSchemeAmount"),
                            ItemTotal = r.Field<decimal>("ItemTotal"),
                            LineDiscountAmountTot = r.Field<decimal>("LineDiscountAmountTot"),
                            LineSchemeAmountTot = r.Field<decimal>("LineSchemeAmountTot"),
                            Taxable = r.Field<decimal>("Taxable"),
                            TaxTot = r.Field<decimal>("TaxTot"),
                            LineTotal = r.Field<decimal>("LineTotal"),
                            SellinPriceOnLc = r.Field<decimal>("SellinPriceOnLc"),
                            SellinPriceOnMrp = r.Field<decimal>("SellinPriceOnMrp"),
                            ItemBaseUnitId = Convert.ToInt32(r.Field<int>("ItemBaseUnitId")),
                            ItemTaxConfId = Convert.ToInt32(r.Field<int>("ItemTaxConfId")),
                            SalesMargin = r.Field<decimal>("SalesMargin"),
                            MarginOnMrp = r.Field<decimal>("MarginOnMrp"),
                            OuterPerCase = Convert.ToInt32(r.Field<int>("OuterPerCase")),
                            NosPerOuter = Convert.ToInt32(r.Field<int>("NosPerOuter")),
                            MaintainBatch = Convert.ToBoolean(r.Field<Boolean>("MaintainBatch")),
                            MaintainPartNo = Convert.ToBoolean(r.Field<Boolean>("MaintainPartNo")),
                            MrpTax = Convert.ToBoolean(r.Field<Boolean>("MrpTax")),
                            MrpInclOfTax = Convert.ToBoolean(r.Field<Boolean>("MrpInclOfTax")),
                            OrdSeries = r.Field<string>("OrdSeries"),
                            OrdVno = Convert.ToInt32(r.Field<int>("OrdVno")),
                            OrdFinYear = Convert.ToInt32(r.Field<int>("OrdFinYear")),
                            OrderMrp = r.Field<decimal>("OrderMrp"),
                            OrderQty = r.Field<decimal>("OrderQty"),
                            OrderRate = r.Field<decimal>("OrderRate"),
                            OuterRate = r.Field<decimal>("OuterRate"),
                            CaseRate = r.Field<decimal>("CaseRate"),
                            BaseUnitRate = r.Field<decimal>("BaseUnitRate"),
                            BaseUnitQty = r.Field<decimal>("BaseUnitQty"),
                            OuterQty = Convert.ToInt32(r.Field<int>("OuterQty")),
                            CaseQty = Convert.ToInt32(r.Field<int>("CaseQty")),
                            TaxableInclusiveOfScheme = Convert.ToBoolean(r.Field<Boolean>("TaxableInclusiveOfScheme")),
                            ExcessSupply = Convert.ToBoolean(r.Field<Boolean>("ExcessSupply")),
                            MarginMismatch = Convert.ToBoolean(r.Field<Boolean>("MarginMismatch")),
                            LandingCost = r.Field<decimal>("LandingCost"),
                            FreeQty = r.Field<decimal>("FreeQty"),
                            RplQty = r.Field<decimal>("RplQty"),
                            PurchaseOrderItemUid = Convert.ToInt32(r.Field<int>("PurchaseOrderItemUid"))
                        }).ToList();
                    }
                    else
                    {
                        ReturnVal = WebFetch.FetchService<List<cnsSyncUploadPurchaseOrderItemDetType>>("cnsSyncUploadPurchaseOrderItemDet", "PurchaseId=" + PurchaseId.ToString(), "FetchData");
                    }
                }
                catch (Exception Ex)
                {
                    // A failure is logged and the order is sent with an empty OrderItemDet.
                    Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
                }
            }
            return ReturnVal;
        }

        // To Get Uploadable Purchase Orders
        public List<cnsSyncUploadPurchaseOrderMasterType> cnsSyncUploadPurchaseOrderMaster()
        {
            List<cnsSyncUploadPurchaseOrderMasterType> ReturnVal = new List<cnsSyncUploadPurchaseOrderMasterType>();
            DataTable _DataTable = new DataTable();

            try
            {
                if (HorizonMainClass.SftInfo.RemoteLogin == "FALSE")
                {
                    // Unlike sales, each order takes ConsoleClientId from its own row rather than
                    // from the instance field. Each row also runs its own item query, so n orders
                    // cost 1 + n queries, and any mapping failure empties the whole list.
                    ReturnVal = GetData("cnsSyncUploadPurchaseOrderMaster ", "cnsSyncUploadPurchaseOrderMaster").AsEnumerable().Select(r => new cnsSyncUploadPurchaseOrderMasterType()
                    {
                        PurchaseId = Convert.ToInt32(r.Field<Int64>("PurchaseId")),
                        Series = r.Field<string>("Series"),
                        Vno = Convert.ToInt32(r.Field<int>("Vno")),
                        FinYear = Convert.ToInt32(r.Field<int>("FinYear")),
                        BillDate = r.Field<DateTime>("BillDate"),
                        InvDate = r.Field<DateTime>("InvDate"),
                        SupInvNo = r.Field<string>("SupInvNo"),
                        LedgerId = Convert.ToInt32(r.Field<int>("LedgerId")),
                        GodownId = Convert.ToInt32(r.Field<int>("GodownId")),
                        AgnstSeries = r.Field<string>("AgnstSeries"),
                        AgnstVno = Convert.ToInt32(r.Field<int>("AgnstVno")),
                        AgnstFinYear = Convert.ToInt32(r.Field<int>("AgnstFinYear")),
                        ItemTotal = r.Field<decimal>("ItemTotal"),
                        TaxAbleAmt = r.Field<decimal>("TaxAbleAmt"),
                        PurchaseAccountVal = r.Field<decimal>("PurchaseAccountVal"),
                        TaxTotal = r.Field<decimal>("TaxTotal"),
                        LineDiscountTotalAmt = r.Field<decimal>("LineDiscountTotalAmt"),
                        LineSchemeTotalAmt = r.Field<decimal>("LineSchemeTotalAmt"),
                        DiscAftTaxAmt = r.Field<decimal>("DiscAftTaxAmt"),
                        GrandTotal = r.Field<decimal>("GrandTotal"),
                        RoundOff = r.Field<decimal>("RoundOff"),
                        IsVatOnMrp = r.Field<Boolean>("IsVatOnMrp"),
                        Narration = r.Field<string>("Narration"),
                        AutoRoundOff = r.Field<Boolean>("AutoRoundOff"),
                        ConsoleClientId = Convert.ToInt32(r.Field<int>("ConsoleClientId")),
                        DestinationConsoleClientId = Convert.ToInt32(r.Field<int>("DestinationConsoleClientId")),
                        OrderItemDet = cnsSyncUploadPurchaseOrderItemDet(Convert.ToInt32(r.Field<Int64>("PurchaseId")))
                    }).ToList();
                }
                else // Client mode
                {
                    // get data from Service In JSON format, Withour ConsoleClientd input parameter
                    ReturnVal = WebFetch.FetchService<List<cnsSyncUploadPurchaseOrderMasterType>>("cnsSyncUploadPurchaseOrderMaster", "", "FetchData");
                }

            }
            catch (Exception Ex)
            {
                // Errors are logged and an empty list is returned, which PurchaseOrderUpload still
                // posts to the console.
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ReturnVal;
        }
        // To Get Invoices to Download From Console to Distributor Client
        public DataTable cnsGetInvoicesForDownload()
        {
            DataTable ReturnVal = new DataTable();
            List<cnsGetInvoicesForDownloadType> lstInvoices = new List<cnsGetInvoicesForDownloadType>();
            ConsoleWebFetch = new WebApiHandler(DbName, 1, HorizonMainClass.UserInfo.MachineName);
            DataTable _DataTable = new DataTable();
            try
            {
                // Asks the console for invoices addressed to this client by sending
                // ConsoleClientId as DestinationConsoleClientId; without auth info that id is 0.
                lstInvoices = ConsoleWebFetch.FetchService<List<cnsGetInvoicesForDownloadType>>("cnsGetInvoicesForDownload", "DestinationConsoleClientId=" + ConsoleClientId.ToString(), "FetchData");
                ReturnVal = Util.ToDataTable(lstInvoices);
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ReturnVal;
        }

        // cnsSyncDownloadSalesItemDet
        public DataTable cnsSyncDownloadSalesItemDet(int SalesId)
        {
            DataTable ReturnVal = new DataTable();
            List<cnsSyncDownloadSalesItemDetType> ReturnValItemDet = new List<cnsSyncDownloadSalesItemDetType>();
            DataTable _DataTable = new DataTable();
            try
            {
                // Uses ConsoleWebFetch as the last console call left it, for example after
                // cnsGetInvoicesForDownload rebuilt it from DbName; on an instance made without a
                // database name it is null until such a call.
                ReturnValItemDet = ConsoleWebFetch.FetchService<List<cnsSyncDownloadSalesItemDetType>>("cnsSyncDownloadSalesItemDet", "SalesId=" + SalesId.ToString(), "FetchData");
                // The console lines pass through the local mapping step before being returned. A
                // mapping failure is logged there, rethrown, logged again here, and replaced by an
                // empty table.
                ReturnVal = cnsSyncMapVariablesSalesItemDet(ReturnValItemDet);
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ReturnVal;
        }

        // cnsSyncDownloadSalesAccountDetail
        public DataTable cnsSyncDownloadSalesAccountDetail(int SalesId)
        {
            DataTable ReturnVal = new DataTable();
            List<cnsSyncDownloadSalesAccountDetailType> ReturnValItemDet = new List<cnsSyncDownloadSalesAccountDetailType>();
            DataTable _DataTable = new DataTable();
            try
            {
                // Same reliance on an already built ConsoleWebFetch as the item-detail download.
                ReturnValItemDet = ConsoleWebFetch.FetchService<List<cnsSyncDownloadSalesAccountDetailType>>("cnsSyncDownloadSalesAccountDetail", "SalesId=" + SalesId.ToString(), "FetchData");
                // Ledger lines go through their own mapping step, with the same double logging and
                // empty-table result on failure.
                ReturnVal = cnsSyncMapVariablesSalesAccountDetail(ReturnValItemDet);
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ReturnVal;
        }

        private DataTable cnsSyncMapVariablesSalesItemDet(List<cnsSyncDownloadSalesItemDetType> ItemDet)
        {
            DataTable dt = new DataTable();
            try
            {
                if (HorizonMainClass.SftInfo.RemoteLogin == "FALSE")
                {
                    // Locally the console lines go as one table-valued parameter to the mapping
                    // procedure, and its result set becomes the returned table. GetDataWithCmd
                    // supplies the connection and transaction and swallows SQL errors, so only
                    // errors raised while building the parameter reach the catch below.
                    SqlCommand command = new SqlCommand();
                    command.CommandText = "cnsSyncMapVariablesSalesItemDet";
                    command.CommandType = CommandType.StoredProcedure;

                    SqlParameter SqlParam = new SqlParameter();
                    SqlParam.ParameterName = "@ItemDet";
                    SqlParam.SqlDbType = SqlDbType.Structured;
                    SqlParam.TypeName = "dbo.cnsSyncDownloadSalesItemDetType";
                    SqlParam.Direction = ParameterDirection.Input;
                    // Util.ToDataTable builds the columns from the list type's properties;
                    // table-valued parameters match by position, so their order must follow
                    // dbo.cnsSyncDownloadSalesItemDetType.
                    SqlParam.Value = Util.ToDataTable(ItemDet);
                    command.Parameters.Add(SqlParam);

                    dt = GetDataWithCmd(command, "SyncMapVariablesSalesItemDet");
                }
                else
                {
                    // Remotely the same list is posted to the service, and the JSON reply is
                    // parsed into the returned table.
                    dt = Util.JSONToDataTableWithJSONNet(WebFetch.FetchService<List<cnsSyncDownloadSalesItemDetType>>(ItemDet, "cnsSyncMapVariablesSalesItemDet", "FetchData"));
                }
            }
            catch (Exception Ex)
            {
                // Unlike most read helpers here, errors are rethrown after logging, so
                // cnsSyncDownloadSalesItemDet decides what to return.
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
                throw;
            }
            return dt;
        }

        private DataTable cnsSyncMapVariablesSalesAccountDetail(List<cnsSyncDownloadSalesAccountDetailType> ItemDet)
        {
            DataTable dt = new DataTable();
            try
            {
                if (HorizonMainClass.SftInfo.RemoteLogin == "FALSE")
                {
                    // Mirrors the item-line mapper, sending the ledger lines as @AccDet of type
                    // dbo.cnsSyncDownloadSalesAccountDetailType.
                    SqlCommand command = new SqlCommand();
                    command.CommandText = "cnsSyncMapVariablesSalesAccountDetail";
                    command.CommandType = CommandType.StoredProcedure;

                    SqlParameter SqlParam = new SqlParameter();
                    SqlParam.ParameterName = "@AccDet";
                    SqlParam.SqlDbType = SqlDbType.Structured;
                    SqlParam.TypeName = "dbo.cnsSyncDownloadSalesAccountDetailType";
                    SqlParam.Direction = ParameterDirection.Input;
                    // Column order from the list type must follow the SQL table type, as with the
                    // item lines.
                    SqlParam.Value = Util.ToDataTable(ItemDet);
                    command.Parameters.Add(SqlParam);
                    dt = GetDataWithCmd(command, "SyncMapVariablesSalesItemDet");
                }
                else
                {
                    // Remotely the ledger lines are posted to
                    // cnsSyncMapVariablesSalesAccountDetail, and the JSON reply becomes the table.
                    dt = Util.JSONToDataTableWithJSONNet(WebFetch.FetchService<List<cnsSyncDownloadSalesAccountDetailType>>(ItemDet, "cnsSyncMapVariablesSalesAccountDetail", "FetchData"));
                }
            }
            catch (Exception Ex)
            {
                // Logged and rethrown, so cnsSyncDownloadSalesAccountDetail logs again and returns
                // an empty table.
                HUtil Util = new HUtil();
                Util.ErrLogger(Ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
                throw;
            }
            return dt;
        }

    }
}
