/*
 * Turns method arguments into SQL Server stored-procedure calls and returns the results as a
 * DataTable, DataSet, DataRow or single value. Nearly every public method builds one of three
 * things: a text batch (a procedure name followed by literal arguments), a batch with
 * @-placeholders plus SqlParameters, or a prepared SqlCommand. It then hands that to one of four
 * runners: GetData, its private SqlParameter overload, GetDataSet or GetDataWithCmd. The first
 * three connect with the ConString copied when the instance was built, while GetDataWithCmd reads
 * HorizonMainClass.CnString on each call and runs inside a local transaction. Query errors are
 * caught and passed to ErrLogger, so callers get an empty table, zero, false or an empty string
 * instead of an exception.
 */
using System;
using System.Collections.Generic;
using ADODB;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Windows.Controls;
using System.Windows;

namespace LanvoLor
{
    public class FetchData
    {
        /// <summary>
        /// One HUtil per FetchData instance, created with it and shared by the catch blocks that
        /// call Util.ErrLogger. GetDataWithCmd and the stored-procedure wrappers near the top
        /// create a fresh HUtil in their catch blocks instead, but both routes end in the same
        /// ErrLogger call shape: message, source label, true.
        /// </summary>
        HUtil Util = new HUtil();
        /// <summary>
        /// Copied from HorizonMainClass.CnString once, when this instance is constructed. GetData,
        /// its parameter overload, GetDataSet and OpenCon all use this copy. GetDataWithCmd reads
        /// the static afresh on every call, so a change to HorizonMainClass.CnString after
        /// construction reaches only the command-based methods, and the two routes can then talk to
        /// different databases.
        /// </summary>
        public string ConString = HorizonMainClass.CnString;
        /// <summary>
        /// Holds the connection most recently made by OpenCon. It is typed as object, so a caller
        /// must cast it to SqlConnection before opening it. No other method of this class reads it.
        /// </summary>
        public object Con;
        /// <summary>
        /// Builds a new, unopened SqlConnection from ConString, stores it in Con and returns it.
        /// Opening, closing and disposing belong to the caller. Each call replaces Con with a new
        /// connection and leaves the earlier object to whoever still holds it.
        /// </summary>
        public object OpenCon()
        {
            Con = new SqlConnection(ConString);
            return Con;
        }
        /// <summary>
        /// Runs a caller-built SqlCommand on a fresh connection inside a local transaction named
        /// "FetchData" and fills a DataTable named tblName. The caller owns CommandText,
        /// CommandType and Parameters. This method overwrites Connection, Transaction and
        /// CommandTimeout, so the same command can be passed in again later. Open and
        /// BeginTransaction run before the try, so their exceptions reach the caller. Failures
        /// during Fill are logged here and the table is returned as it stands.
        /// </summary>
        public DataTable GetDataWithCmd(SqlCommand command, string tblName)
        {
            // The table is created before the connection so the same object is returned whether
            // Fill succeeds, fails part-way or finds no rows. tblName only sets
            // DataTable.TableName and has no effect on the query.
            DataTable resTable = new DataTable(tblName);
            // The using block disposes the connection on every exit path. Disposing a connection
            // that still has an uncommitted local transaction makes the server roll that
            // transaction back.
            using (SqlConnection cn = new SqlConnection(HorizonMainClass.CnString))
            {
                cn.Open();
                // The transaction is begun before the command is bound, because the next two lines
                // must attach both the connection and this exact transaction. SqlClient refuses to
                // execute a command on a connection with a pending local transaction unless the
                // command's Transaction property points to it.
                SqlTransaction trn = cn.BeginTransaction("FetchData");
                command.Connection = cn;
                command.Transaction = trn;
                try
                {
                    // A CommandTimeout of 0 removes the client-side time limit, so a long-running
                    // procedure blocks this thread until the server finishes or the connection
                    // fails.
                    command.CommandTimeout = 0;
                    SqlDataAdapter da = new SqlDataAdapter(command);
                    // Fill reads the first result set of the command into resTable, adding columns
                    // from the result schema and one DataRow per returned row. Other result sets
                    // are not kept here; GetDataSet exists for procedures that return several.
                    da.Fill(resTable);
                    // Commit runs only after Fill has read everything. If Fill throws, control
                    // skips this line and the catch rolls the transaction back instead.
                    trn.Commit();
                }
                catch (Exception Ex)
                {
                    HUtil HU = new HUtil();
                    // The source label is the class's full name, a colon and the method name, e.g.
                    // "LanvoLor.FetchData:GetDataWithCmd". The message is the exception text only,
                    // without a stack trace.
                    HU.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                    // Rollback gets its own try because it can throw as well, for example when the
                    // connection already broke and the server ended the transaction. Without this
                    // inner catch, that second exception would escape the method and hide the
                    // first.
                    try
                    {
                        trn.Rollback();
                    }
                    catch (Exception Ex2)
                    {
                        HU.ErrLogger(Ex2.Message.ToString(), "SaveData.SaveDataSqlTransaction : RollBack Error Msg", true);
                    }
                }
            }
            // The returned table may be empty after a failure. Callers cannot tell a logged error
            // from a query that matched no rows, except through whatever ErrLogger recorded.
            return resTable;
        }
        /// <summary>
        /// Executes Query as a text batch on a new connection made from ConString and returns a
        /// DataTable named tblName. Most wrappers pass a procedure name followed by comma-separated
        /// literal arguments, e.g. "GetTaxConfigDetails 7". SQL Server runs a procedure named as
        /// the first statement of a batch without needing EXEC. Any exception is handed to
        /// ErrLogger, and the table is returned as it stands.
        /// </summary>
        public DataTable GetData(string Query, string tblName)
        {
            DataTable resTable = new DataTable(tblName);
            try
            {
                // The connection is not opened here. SqlDataAdapter.Fill opens a closed connection
                // itself and closes it again when it finishes, so the Close call afterwards meets
                // an already closed connection.
                SqlConnection Cn = new SqlConnection(ConString);
                // CommandType is left at its default of Text, so Query may be any T-SQL. That
                // includes the literal SELECT batches used by GetNewItemOpenigStock and
                // GetEmptyRefRecord as well as the "procedure argument, argument" form used
                // everywhere else.
                SqlDataAdapter da = new SqlDataAdapter(new SqlCommand(Query, Cn) { CommandTimeout = 0 });
                da.Fill(resTable);
                Cn.Close();
            }
            catch (Exception Ex)
            {
                // For this overload the label reads "LanvoLor.FetchData:GetData", whichever
                // wrapper called it. The wrapper's own catch rarely fires, because this one
                // absorbs query errors first.
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            return resTable;
        }
        private DataTable GetData(string Query, string tblName, params SqlParameter[] Params)
        {
            DataTable resTable = new DataTable(tblName);
            try
            {
                SqlConnection Cn = new SqlConnection(ConString);
                SqlCommand Cmd = new SqlCommand(Query, Cn) { CommandTimeout = 0 };
                // AddRange with an empty array adds nothing and Query runs with no bound values.
                // Passing null in place of the array makes AddRange throw, and that exception
                // lands in the catch below.
                Cmd.Parameters.AddRange(Params);
                SqlDataAdapter da = new SqlDataAdapter(Cmd);
                da.Fill(resTable);
                Cn.Close();
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            return resTable;
        }
        /// <summary>
        /// Like GetData, but fills a DataSet so that a batch returning several result sets yields
        /// one DataTable per set. They are named "Table", "Table1", "Table2" and so on in the order
        /// the server sends them. Callers of the Prn and report methods built on this must pick
        /// tables by that position or name. On error the DataSet is returned holding whatever
        /// tables were already added.
        /// </summary>
        public DataSet GetDataSet(string Query)
        {
            DataSet resTable = new DataSet();
            try
            {
                SqlConnection Cn = new SqlConnection(ConString);
                SqlDataAdapter da = new SqlDataAdapter(new SqlCommand(Query, Cn) { CommandTimeout = 0 });
                da.Fill(resTable);
                Cn.Close();
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            return resTable;
        }
        /// <summary>
        /// Adds one parameter to StructToCommand for every public instance field and every public
        /// instance property of DataStr, then returns the same command object. Returning it lets
        /// GetSalesOrderReg and similar callers nest the call inside GetDataWithCmd. Fields get
        /// their SqlDbType from getFldType and their name from getFldName. A null DataStr throws at
        /// GetType, and the caller's catch receives that exception.
        /// </summary>
        private SqlCommand GetStructToSqlCommand(Object DataStr, SqlCommand StructToCommand)
        {
            var Type = DataStr.GetType();
            // Only public instance fields are read; static, private and protected fields are never
            // sent. When DataStr is a struct it arrives boxed, and GetValue reads from that boxed
            // copy.
            System.Reflection.FieldInfo[] AllFields= Type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            foreach(System.Reflection.FieldInfo Fld in AllFields)
            {
                // Example: a public double field Amount holding 12.5 becomes parameter "@Amount"
                // of SqlDbType.Decimal with value 12.5. A field whose value is null produces a
                // parameter with a null Value, which SqlClient leaves out of the call, so the
                // procedure treats it as not supplied.
                StructToCommand.Parameters.Add(getFldName(Fld), getFldType(Fld)).Value = Fld.GetValue(DataStr);
            }
            // The register filters are classes with properties, not fields: each one goes as "@"
            // plus its name, as SaveData sends them.
            foreach (System.Reflection.PropertyInfo Prop in Type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            {
                // AddWithValue infers the SqlDbType from the runtime value, e.g. long gives BigInt
                // and decimal gives Decimal. This differs from the field path, which goes through
                // getFldType's fixed table. A property whose getter throws surfaces here as a
                // TargetInvocationException and lands in the caller's catch.
                StructToCommand.Parameters.AddWithValue("@" + Prop.Name.Trim(), Prop.GetValue(DataStr, null));
            }
            // The command is mutated in place, so callers that ignore this return value, like
            // GetSalesReg, still get the added parameters.
            return StructToCommand;
        }
        private String getFldName(System.Reflection.FieldInfo Fld)
        {
            String FldName = "";
            FldName = Fld.Name.ToString();
            FldName = "@" + FldName.Trim();
            return FldName;
        }
        /// <summary>
        /// Maps a field's CLR type to a SqlDbType by comparing the type's full name as text. string
        /// gives NVarChar, int gives Int, double gives Decimal, bool gives Bit and DateTime gives
        /// DateTime. Any other type falls back to NVarChar, including long, decimal, enums and
        /// nullable types such as int?, whose full name begins "System.Nullable`1".
        /// </summary>
        private SqlDbType  getFldType(System.Reflection.FieldInfo Fld)
        {
            // NVarChar is set up front so that the unmatched case needs no final else. It is also
            // the result for System.String, which the first test repeats explicitly.
            SqlDbType FldType = SqlDbType.NVarChar;
            String TypeStr = "";
            // FieldType.ToString gives the full name, e.g. "System.Int32" for an int field. Trim
            // cannot change a type name, so the comparisons below see that exact text.
            TypeStr=Fld.FieldType.ToString().Trim();
            if(TypeStr== "System.String")
                FldType = SqlDbType.NVarChar;
            else if(TypeStr== "System.Int32")
                FldType = SqlDbType.Int;
            else if (TypeStr == "System.Double")
                FldType = SqlDbType.Decimal;
            else if (TypeStr == "System.Boolean")
                FldType = SqlDbType.Bit;
            else if (TypeStr == "System.DateTime")
                FldType = SqlDbType.DateTime;
            return FldType;
        }
        /// <summary>
        /// Calls the stored procedure whose name is RptName, with no parameters, through
        /// GetDataWithCmd, and names the resulting table "SummaryReport". Because CommandType is
        /// StoredProcedure, RptName must be a bare procedure name, not a batch with arguments.
        /// </summary>
        public DataTable GetSumReports(string RptName)
        {
            DataTable ResTable = new DataTable();
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = RptName;
                command.CommandType = System.Data.CommandType.StoredProcedure;
                ResTable = GetDataWithCmd(command, "SummaryReport"); 
            }
            catch (Exception Ex)
            {
                // Exceptions raised by GetDataWithCmd's Open or BeginTransaction sit outside that
                // method's try and arrive in this catch. The label here is the method name plus "
                // : Error Msg", e.g. "GetSumReports : Error Msg", with no class name.
                HUtil HU = new HUtil();

                HU.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs the parameterless MobGetItemPrices procedure in a transaction via GetDataWithCmd.
        /// The table carries the procedure's name as its TableName.
        /// </summary>
        public DataTable MobGetItemPrices()
        {
            DataTable ResTable = new DataTable();
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "MobGetItemPrices";
                command.CommandType = System.Data.CommandType.StoredProcedure;
                ResTable = GetDataWithCmd(command, "MobGetItemPrices");
            }
            catch (Exception Ex)
            {
                HUtil HU = new HUtil();

                HU.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Same transactional pattern for the MobGetCustomerData procedure. Nothing is bound, so
        /// the procedure decides which customers it returns.
        /// </summary>
        public DataTable MobGetCustomerData()
        {
            DataTable ResTable = new DataTable();
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "MobGetCustomerData";
                command.CommandType = System.Data.CommandType.StoredProcedure;
                ResTable = GetDataWithCmd(command, "MobGetCustomerData");
            }
            catch (Exception Ex)
            {
                HUtil HU = new HUtil();

                HU.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Same transactional pattern for MobCustOutstandingDet. The result table is named after
        /// the procedure.
        /// </summary>
        public DataTable MobCustOutstandingDet()
        {
            DataTable ResTable = new DataTable();
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "MobCustOutstandingDet";
                command.CommandType = System.Data.CommandType.StoredProcedure;
                ResTable = GetDataWithCmd(command, "MobCustOutstandingDet");
            }
            catch (Exception Ex)
            {
                HUtil HU = new HUtil();

                HU.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Same transactional pattern for MobGetItemDet, with no parameters.
        /// </summary>
        public DataTable MobGetItemDet()
        {
            DataTable ResTable = new DataTable();
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "MobGetItemDet";
                command.CommandType = System.Data.CommandType.StoredProcedure;
                ResTable = GetDataWithCmd(command, "MobGetItemDet");
            }
            catch (Exception Ex)
            {
                HUtil HU = new HUtil();

                HU.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends every public field and property of the sales-register filter as a named parameter
        /// to the SalesRegisterFilter procedure, then reads the result through GetDataWithCmd. Each
        /// member's name must match a parameter of that procedure. A member with no matching
        /// parameter makes the server reject the call, and the empty table is returned after
        /// logging.
        /// </summary>
        public DataTable GetSalesReg(DataStructs.SalesRegFilter GetSalesReg)
        {
            DataTable ResTable = new DataTable();
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "SalesRegisterFilter";
                command.CommandType = System.Data.CommandType.StoredProcedure;
                // The return value is not needed here, because GetStructToSqlCommand adds the
                // parameters to this same command object.
                GetStructToSqlCommand(GetSalesReg, command);
                ResTable = GetDataWithCmd(command, "SalesRegister");
            }
            catch (Exception Ex)
            {
                HUtil HU = new HUtil();

                HU.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Purchase-register counterpart of GetSalesReg. The PurchaseRegFilter passed in under the
        /// parameter name GetSalesReg is expanded into named parameters for PurchaseRegisterFilter.
        /// </summary>
        public DataTable GetPurchaseReg(DataStructs.PurchaseRegFilter GetSalesReg)
        {
            DataTable ResTable = new DataTable();
            try
            {
                SqlCommand command = new SqlCommand();
                command.CommandText = "PurchaseRegisterFilter";
                command.CommandType = System.Data.CommandType.StoredProcedure;
                GetStructToSqlCommand(GetSalesReg, command);
                ResTable = GetDataWithCmd(command, "PurchaseRegister");
            }
            catch (Exception Ex)
            {
                HUtil HU = new HUtil();

                HU.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        public DataTable GetPendingGRNItemList(List<long> GrnLst)
        {
            DataTable ResTable = new DataTable();
            try
            {
                DataTable tblDet = new DataTable();
                tblDet.Columns.Add("Id", typeof(long));
                // Rows are added in list order. A list of 101, 102, 101 sends three rows, and the
                // procedure sees the duplicate 101 twice.
                for (int i = 0; i < GrnLst.Count; i++)
                {
                    DataRow dr = tblDet.NewRow();
                    dr["Id"] = GrnLst[i];
                    tblDet.Rows.Add(dr);
                }
                SqlCommand command = new SqlCommand();
                command.CommandText = "GetPendingGRNItemList";
                command.CommandType = System.Data.CommandType.StoredProcedure;
                SqlParameter param = new SqlParameter();
                param.ParameterName = "@ItemDet";
                // SqlDbType.Structured together with TypeName tells SqlClient to send the
                // DataTable as a table-valued parameter of that user-defined table type, not as a
                // scalar.
                param.SqlDbType = System.Data.SqlDbType.Structured;
                param.TypeName = "dbo.IdListType";
                param.Direction = System.Data.ParameterDirection.Input;
                param.Value = tblDet;
                command.Parameters.Add(param);
                ResTable = GetDataWithCmd(command, "PendingGRNItemList");
            }
            catch (Exception Ex)
            {
                HUtil HU = new HUtil();

                HU.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }

        public DataTable GetPendingDeliveryNoteItemList(List<long> GrnLst)
        {
            DataTable ResTable = new DataTable();
            try
            {
                DataTable tblDet = new DataTable();
                tblDet.Columns.Add("Id", typeof(long));
                for (int i = 0; i < GrnLst.Count; i++)
                {
                    DataRow dr = tblDet.NewRow();
                    dr["Id"] = GrnLst[i];
                    tblDet.Rows.Add(dr);
                }
                SqlCommand command = new SqlCommand();
                command.CommandText = "GetPendingDeliveryNoteItemList";
                command.CommandType = System.Data.CommandType.StoredProcedure;
                SqlParameter param = new SqlParameter();
                param.ParameterName = "@ItemDet";
                param.SqlDbType = System.Data.SqlDbType.Structured;
                param.TypeName = "dbo.IdListType";
                param.Direction = System.Data.ParameterDirection.Input;
                param.Value = tblDet;
                command.Parameters.Add(param);
                ResTable = GetDataWithCmd(command, "PendingDeliveryNoteItemList");
            }
            catch (Exception Ex)
            {
                HUtil HU = new HUtil();

                HU.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Same table-valued-parameter pattern, feeding GetTaxConfigComponentsList. Here the Id
        /// column is typed int, following the List&lt;int&gt; argument, while the other callers of
        /// dbo.IdListType type it long.
        /// </summary>
        public DataTable GetTaxConfigComponentsList(List<int> GrnLst)
        {
            DataTable ResTable = new DataTable();
            try
            {
                DataTable tblDet = new DataTable();
                tblDet.Columns.Add("Id", typeof(int));
                for (int i = 0; i < GrnLst.Count; i++)
                {
                    DataRow dr = tblDet.NewRow();
                    dr["Id"] = GrnLst[i];
                    tblDet.Rows.Add(dr);
                }
                SqlCommand command = new SqlCommand();
                command.CommandText = "GetTaxConfigComponentsList";
                command.CommandType = System.Data.CommandType.StoredProcedure;
                SqlParameter param = new SqlParameter();
                param.ParameterName = "@ItemDet";
                param.SqlDbType = System.Data.SqlDbType.Structured;
                param.TypeName = "dbo.IdListType";
                param.Direction = System.Data.ParameterDirection.Input;
                param.Value = tblDet;
                command.Parameters.Add(param);
                ResTable = GetDataWithCmd(command, "TaxConfigComponentsList");
            }
            catch (Exception Ex)
            {
                HUtil HU = new HUtil();

                HU.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs GetFMRecieptToConvert inside GetDataWithCmd's transaction, with no parameters. The
        /// result table is named after the procedure.
        /// </summary>
        public DataTable GetFMRecieptToConvert()
        {
            DataTable ResTable = new DataTable();
            try
            {
                SqlCommand command=new SqlCommand();
                command.CommandText = "GetFMRecieptToConvert";
                command.CommandType = System.Data.CommandType.StoredProcedure;
                ResTable=GetDataWithCmd(command,"GetFMRecieptToConvert");
            }
            catch (Exception Ex)
            {
                HUtil HU = new HUtil();

                HU.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Mrp is appended as text in the form double.ToString produces under the current culture,
        /// e.g. 25.5 gives "GetPriceListAll 25.5". The result table is labelled
        /// "PurchaseWindowItemList", a label several unrelated methods also use.
        /// </summary>
        public DataTable GetAllPriceList(double Mrp)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetPriceListAll " + Mrp ?? "", "PurchaseWindowItemList");

            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// LedgerId is appended as the only argument, e.g. 12 gives "GetLedgerwisePendingGRNList
        /// 12".
        /// </summary>
        public DataTable GetLedgerwisePendingGRNList(int LedgerId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetLedgerwisePendingGRNList " + LedgerId ?? "", "LedgerwisePendingGRNList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Delivery-note counterpart of GetLedgerwisePendingGRNList, appending LedgerId to
        /// GetLedgerwisePendingDNList.
        /// </summary>
        public DataTable GetLedgerwisePendingDNList(int LedgerId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetLedgerwisePendingDNList " + LedgerId ?? "", "LedgerwisePendingDNList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Returns the Vno column of the last row GetSalesInvVoucherNo yields, or 0 when there are
        /// no rows or the query fails. Example: a Vno of 105 reads as "105" and converts to 105. A
        /// DBNull reads as "" and makes Convert.ToInt32 throw FormatException, which is caught, and
        /// the method returns the value from any earlier row (0 for the first).
        /// </summary>
        public int GetSalesInvVoucherNo(int SalesId)
        {
            DataTable ResTable = new DataTable();
            int Vno = 0;
            try
            {
                ResTable = GetData("GetSalesInvVoucherNo " + SalesId ?? "", "GetSalesInvVoucherNo");
                if(ResTable.Rows.Count>0)
                {
                    foreach (DataRow ItemRow in ResTable.Rows)
                    {
                        // Each row overwrites Vno, so with several rows only the last one counts.
                        Vno = Convert.ToInt32(ItemRow["Vno"].ToString().Trim());
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return Vno;
        }
        /// <summary>
        /// Argument order in the batch is ItemId, then BillDate in quotes, then ItemQty and
        /// ItemTot, which differs from the method's own parameter order. For example (7, 2,
        /// &lt;BillDate&gt;, 150) gives "GetItemSchemeDet 7,'&lt;BillDate&gt;',2,150". BillDate is
        /// placed between the quotes unchanged.
        /// </summary>
        public DataTable GetItemSchemeDet(long ItemId, double ItemQty, string BillDate, double ItemTot)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetItemSchemeDet " + ItemId.ToString() + ",'" + BillDate + "'," + ItemQty.ToString() + "," + ItemTot.ToString(), "GetItemSchemeDet");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Appends LedgId to GetLedgerWiseRecivableRef and labels the table
        /// "LedgerWiseRecivableRef".
        /// </summary>
        public DataTable GetLedgerWiseRecivableRef(int LedgId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetLedgerWiseRecivableRef " + LedgId ?? "", "LedgerWiseRecivableRef");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Appends DeviceId to GetDeviceInfo. The table label "LedgerWiseRecivableRef" only sets
        /// TableName and does not affect what is returned.
        /// </summary>
        public DataTable GetDeviceInfo(int DeviceId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetDeviceInfo " + DeviceId ?? "", "LedgerWiseRecivableRef");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }

        public DataTable GetDeviceInfoFromUid(string DeviceUID)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetDeviceInfoFromUid @DeviceUID", "DeviceDet", new SqlParameter("@DeviceUID", DeviceUID ?? ""));
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }

        /// <summary>
        /// The stored console registration (ConsoleDB, AuthEmail, RegistrationId).
        /// </summary>
        public DataTable GetConsoleAuthInfo()
        {
            // No try is needed here, since GetData catches and logs its own query errors. On
            // failure this returns an empty "ConsoleAuthInfo" table.
            return GetData("GetConsoleAuthInfo", "ConsoleAuthInfo");
        }

        /// <summary>
        /// Runs GetAndroidDeviceList without arguments and names the table "DeviceDet", the same
        /// label GetDeviceInfoFromUid uses.
        /// </summary>
        public DataTable GetAndroidDeviceList()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetAndroidDeviceList", "DeviceDet");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Despite its name, this runs GetSalableItemDET with ItemId, PlistId, LedgerId and
        /// GodownId in that order; GodownId is 1 when omitted. For example (5, 2, 30) gives
        /// "GetSalableItemDET 5,2,30,1". GetMastDataForViewEdit calls the same procedure with the
        /// same argument order for its item-add views.
        /// </summary>
        public DataTable GetFMSalesOrderChildToConvert(int ItemId, int PlistId, int LedgerId, int GodownId = 1)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetSalableItemDET " + ItemId.ToString() + "," + PlistId.ToString() + "," + LedgerId.ToString() + "," + GodownId.ToString(), "GetSalableItemDET");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Appends RptId to GetSalesRegFilter. The result holds whatever that procedure returns for
        /// the report id.
        /// </summary>
        public DataTable GetSalesRegFilter(int RptId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetSalesRegFilter " + RptId ?? "", "GetSalesRegFilter");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Purchase counterpart of GetSalesRegFilter, appending RptId to GetPurchaseRegFilter.
        /// </summary>
        public DataTable GetPurchaseRegFilter(int RptId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetPurchaseRegFilter " + RptId ?? "", "GetPurchaseRegFilter");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// The procedure name is passed through the SqlCommand constructor and the filter is
        /// expanded inline. GetSalesOrderReg takes the same SalesRegFilter type as GetSalesReg, so
        /// SalesOrderRegisterFilter receives the same set of named parameters.
        /// </summary>
        public DataTable GetSalesOrderReg(DataStructs.SalesRegFilter GetSalesOrderReg)
        {
            DataTable ResTable = new DataTable();
            try
            {
                SqlCommand command = new SqlCommand("SalesOrderRegisterFilter") { CommandType = System.Data.CommandType.StoredProcedure };
                ResTable = GetDataWithCmd(GetStructToSqlCommand(GetSalesOrderReg, command), "SalesOrderRegister");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        public DataTable GetSalesOrderRegFilter(int RptId)
        {
            return GetData("GetSalesOrderRegFilter @RptId", "GetSalesOrderRegFilter", new SqlParameter("@RptId", RptId));
        }
        /// <summary>
        /// Purchase-order counterpart of GetSalesOrderReg. It expands a PurchaseRegFilter into
        /// named parameters for PurchaseOrderRegisterFilter.
        /// </summary>
        public DataTable GetPurchaseOrderReg(DataStructs.PurchaseRegFilter GetPurchaseOrderReg)
        {
            DataTable ResTable = new DataTable();
            try
            {
                SqlCommand command = new SqlCommand("PurchaseOrderRegisterFilter") { CommandType = System.Data.CommandType.StoredProcedure };
                ResTable = GetDataWithCmd(GetStructToSqlCommand(GetPurchaseOrderReg, command), "PurchaseOrderRegister");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        public DataTable GetPurchaseOrderRegFilter(int RptId)
        {
            return GetData("GetPurchaseOrderRegFilter @RptId", "GetPurchaseOrderRegFilter", new SqlParameter("@RptId", RptId));
        }
        /// <summary>
        /// Expands a CreditNoteRegFilter into named parameters for CreditNoteRegisterFilter and
        /// runs it through GetDataWithCmd's transaction.
        /// </summary>
        public DataTable GetCreditNoteReg(DataStructs.CreditNoteRegFilter GetCreditNoteReg)
        {
            DataTable ResTable = new DataTable();
            try
            {
                SqlCommand command = new SqlCommand("CreditNoteRegisterFilter") { CommandType = System.Data.CommandType.StoredProcedure };
                ResTable = GetDataWithCmd(GetStructToSqlCommand(GetCreditNoteReg, command), "CreditNoteRegister");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        public DataTable GetCreditNoteRegFilter(int RptId)
        {
            return GetData("GetCreditNoteRegFilter @RptId", "GetCreditNoteRegFilter", new SqlParameter("@RptId", RptId));
        }
        /// <summary>
        /// The trailing space after the procedure name is ignored by the server. The procedure runs
        /// with no arguments.
        /// </summary>
        public DataTable GetSalesDeliveryIncentiveDefnition()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetSalesDeliveryIncentiveDefnition ", "GetSalesDeliveryIncentiveDefnition");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends LedgerId, then ToDate in quotes, e.g. (9, &lt;ToDate&gt;) gives "GetSalesManSum
        /// 9,'&lt;ToDate&gt;'". The table label "GetSalesRegFilter" is shared with another method
        /// and is only a name.
        /// </summary>
        public DataTable GetSalesManSum(int LedgerId, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetSalesManSum " + LedgerId.ToString() + ",'" + ToDate + "'", "GetSalesRegFilter");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// ToDate is the only argument and goes between single quotes unchanged. If the procedure
        /// declares a date parameter, the server converts this text using its own date-format
        /// settings.
        /// </summary>
        public DataTable GetMobUploadDataCustomer(string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetMobUploadDataCustomer '" + ToDate + "'", "GetMobUploadDataCustomer");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Same single quoted-date pattern for the item upload data.
        /// </summary>
        public DataTable GetMobUploadDataItem(string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetMobUploadDataItem '" + ToDate + "'", "GetMobUploadDataItem");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Same single quoted-date pattern for the outstanding upload data.
        /// </summary>
        public DataTable GetMobUploadDataOutStanding(string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetMobUploadDataOutStanding '" + ToDate + "'", "GetMobUploadDataOutStanding");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Same single quoted-date pattern for the price-list upload data.
        /// </summary>
        public DataTable GetMobUploadDataPriceList(string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetMobUploadDataPriceList '" + ToDate + "'", "GetMobUploadDataPriceList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Same single quoted-date pattern for the stock upload data.
        /// </summary>
        public DataTable GetMobUploadDataStock(string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetMobUploadDataStock '" + ToDate + "'", "GetMobUploadDataStock");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Payable counterpart of GetLedgerWiseRecivableRef, appending LedgId to
        /// GetLedgerWisePayableRef.
        /// </summary>
        public DataTable GetLedgerWisePayableRef(int LedgId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetLedgerWisePayableRef " + LedgId ?? "", "LedgerWisePayableRef");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends ItemId then Mrp, e.g. (3, 25.5) gives "GetPriceListItemWise 3,25.5". Mrp is
        /// formatted with the current culture like any other double concatenated into a string.
        /// </summary>
        public DataTable GetPriceListItemWise(int ItemId,double Mrp)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetPriceListItemWise " + ItemId + "," + Mrp ?? "", "PurchaseWindowItemList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs GetCompanyConfiguration with no arguments; the trailing space in the text is
        /// ignored. The table is named "CompanyConfiguration".
        /// </summary>
        public DataTable GetCompConfig()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetCompanyConfiguration ", "CompanyConfiguration");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Appends UserId to GetUserSplRights, e.g. 4 gives "GetUserSplRights 4".
        /// </summary>
        public DataTable GetUserSplRights(int UserId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetUserSplRights " + UserId.ToString(), "GetUserSplRights");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Despite the method name, this calls the procedure GetOpeningStock with ItemId as its
        /// only argument.
        /// </summary>
        public DataTable GetItemOpeningStock(int ItemId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetOpeningStock " + ItemId ?? "", "PurchaseWindowItemList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Returns a one-row template table built by a literal SELECT, with columns Mrp,
        /// LandingCost, SelRate and Quantity, all zero. The literals 0.00 are numeric on the
        /// server, so the DataTable columns come back as Decimal and callers can edit the row
        /// without type conversion.
        /// </summary>
        public DataTable GetNewItemOpenigStock()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("SELECT 0.00 as Mrp,0.00 as LandingCost,0.00 as SelRate,0.00 as Quantity", "PurchaseWindowItemList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Returns a one-row blank reference record built by a literal SELECT. The CONVERTs fix the
        /// column types: INT becomes Int32, BIGINT becomes Int64, DECIMAL(18,2) becomes Decimal and
        /// BIT becomes Boolean. Series and BillDate come back as strings, and IsAdjusted is true.
        /// Changing a CONVERT changes the .NET type that callers find in that column.
        /// </summary>
        public DataTable GetEmptyRefRecord()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("SELECT '' as Series,CONVERT(INT,0) as Vno,CONVERT(INT,0) as FinYear,'04/01/2014' as BillDate,CONVERT(DECIMAL(18,2),0.00) as Balance,CONVERT(INT,0) as Trn,CONVERT(INT,0) As LedgId,CONVERT(BIGINT,0) As ReferenceID,CONVERT(DECIMAL(18,2),0.00) as AdjAmt,CONVERT(DECIMAL(18,2),0.00) as BalAmt,CONVERT(BIT,1) As IsAdjusted", "EmptyRefDet");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// ScreenName is passed in quotes to GetScreenAccountHeads, e.g. "Sales" gives
        /// "GetScreenAccountHeads 'Sales'".
        /// </summary>
        public DataTable ScreenAccountHeads(string ScreenName)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetScreenAccountHeads '" + ScreenName + "'", "PurchaseWindowItemList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs GetItemList without arguments. This is the call whose "PurchaseWindowItemList"
        /// label many other methods reuse.
        /// </summary>
        public DataTable PurchaseWindowItemList()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetItemList", "PurchaseWindowItemList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs GetItemListWithBarCode with no arguments into a table of the same name without the
        /// "Get" prefix.
        /// </summary>
        public DataTable ItemListWithBarCode()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetItemListWithBarCode", "ItemListWithBarCode");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends LedgerId then CurDate in quotes to GetCrItemList, e.g. (12, &lt;CurDate&gt;) gives
        /// "GetCrItemList 12,'&lt;CurDate&gt;'".
        /// </summary>
        public DataTable CreditNoteWindowItemList(int LedgerId, string CurDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetCrItemList " + LedgerId + ",'" + CurDate + "'", "PurchaseWindowItemList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }

        /// <summary>
        /// Debit-note counterpart, sending LedgerId and the quoted CurDate to GetDrItemList.
        /// </summary>
        public DataTable DebitNoteWindowItemList(int LedgerId, string CurDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetDrItemList " + LedgerId + ",'" + CurDate + "'", "PurchaseWindowItemList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends DelManId, then CurDate in quotes, to GetDelManWiseBillDet.
        /// </summary>
        public DataTable GetDelManWiseBillDet(int DelManId,string CurDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetDelManWiseBillDet " + DelManId + ",'"+CurDate+"'", "PurchaseWindowItemList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// SalesId is a long and is appended in full, e.g. 123456 gives "GetBillWiseLoadingQty
        /// 123456".
        /// </summary>
        public DataTable GetBillWiseLoadingQty(long SalesId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetBillWiseLoadingQty " + SalesId.ToString(), "PurchaseWindowItemList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Appends the long CrnId to GetCRWiseLoadingQty.
        /// </summary>
        public DataTable GetCRWiseLoadingQty(long CrnId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetCRWiseLoadingQty " + CrnId.ToString(), "PurchaseWindowItemList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs GetLast50Purchase with no arguments. Any row limit lives in the procedure; nothing
        /// here restricts the count.
        /// </summary>
        public DataTable PurchaseHistorySummary()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetLast50Purchase", "GetLast50Purchase");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs GetLast50GoodsReceipt, reusing the table label "GetLast50Purchase". TableName has
        /// no effect on the rows returned.
        /// </summary>
        public DataTable GoodsReceiptHistorySummary()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetLast50GoodsReceipt", "GetLast50Purchase");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs GetLast50Sales with no arguments, under the shared "GetLast50Purchase" label.
        /// </summary>
        public DataTable SalesHistorySummary()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetLast50Sales", "GetLast50Purchase");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs GetLast50DeliveryNote with no arguments, under the shared "GetLast50Purchase"
        /// label.
        /// </summary>
        public DataTable DeliveryNoteHistorySummary()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetLast50DeliveryNote", "GetLast50Purchase");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs SearchPhysicalStkAdjVoucher with no arguments into a table of the same name.
        /// </summary>
        public DataTable SearchPhysicalStkAdjVoucher()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("SearchPhysicalStkAdjVoucher", "SearchPhysicalStkAdjVoucher");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }

        /// <summary>
        /// Appends LedgerId to GetLedgerTransactionHistory, e.g. 12 gives
        /// "GetLedgerTransactionHistory 12".
        /// </summary>
        public DataTable TransactionHistory(int LedgerId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetLedgerTransactionHistory " + LedgerId.ToString(), "GetLast50Purchase");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Appends LedgerId to GetCustomerBillWiseRef. Its error label uses the class-name form,
        /// "LanvoLor.FetchData:GetCustomerBillWiseRef", unlike most wrappers.
        /// </summary>
        public DataTable GetCustomerBillWiseRef(int LedgerId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetCustomerBillWiseRef " + LedgerId.ToString(), "GetLast50Purchase");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            return ResTable;
        }
        /// <summary>
        /// Appends LedgerId to GetSupplierWisePurchOrdList and reuses the "GetLast50Purchase"
        /// label.
        /// </summary>
        public DataTable GetSupplierWisePurchOrdList(int LedgerId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetSupplierWisePurchOrdList " + LedgerId.ToString(), "GetLast50Purchase");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs GetLast50CreditNote with no arguments into a table of the same name.
        /// </summary>
        public DataTable CreditNoteHistorySummary()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetLast50CreditNote", "GetLast50CreditNote");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }

            return ResTable;
        }
        /// <summary>
        /// Runs GetLast50DebitNote with no arguments. Receipt and payment history reuse this table
        /// label.
        /// </summary>
        public DataTable DebitNoteHistorySummary()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetLast50DebitNote", "GetLast50DebitNote");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }

        /// <summary>
        /// Runs GetLast50Journal with no arguments into a table of the same name.
        /// </summary>
        public DataTable JournalHistorySummary()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetLast50Journal", "GetLast50Journal");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }

        /// <summary>
        /// Runs GetLast50StkJournal with no arguments into a table of the same name.
        /// </summary>
        public DataTable StkJournalHistorySummary()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetLast50StkJournal", "GetLast50StkJournal");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
		/// <summary>
		/// Runs GetLast50ManufacturingVch with no arguments into a table of the same name.
		/// </summary>
		public DataTable ManufacturingVchHistorySummary()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetLast50ManufacturingVch", "GetLast50ManufacturingVch");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs GetLast50Reciept, labelled "GetLast50DebitNote" like the payment history.
        /// </summary>
        public DataTable RecieptHistorySummary()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetLast50Reciept", "GetLast50DebitNote");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs SearchScheme with no arguments into a table of the same name.
        /// </summary>
        public DataTable SearchScheme()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("SearchScheme", "SearchScheme");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs GetLast50Payment, labelled "GetLast50DebitNote".
        /// </summary>
        public DataTable PaymentHistorySummary()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetLast50Payment", "GetLast50DebitNote");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs GetLast50SalesOrder with no arguments, under the shared "GetLast50Purchase" label.
        /// </summary>
        public DataTable SalesOrderHistorySummary()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetLast50SalesOrder", "GetLast50Purchase");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs GetPendingPurchaseOrder with no arguments. Both PendingSaleseOrder overloads reuse
        /// this table label.
        /// </summary>
        public DataTable PendingPurchaseOrder()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetPendingPurchaseOrder", "GetPendingPurchaseOrder");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// The parameterless overload runs GetPendingSalesOrder for all routes.
        /// </summary>
        public DataTable PendingSaleseOrder()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetPendingSalesOrder", "GetPendingPurchaseOrder");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// The route overload switches to a different procedure, GetPendingSalesOrderRouteWise,
        /// with RouteId as its only argument, e.g. 3 gives "GetPendingSalesOrderRouteWise 3".
        /// </summary>
        public DataTable PendingSaleseOrder(int RouteId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetPendingSalesOrderRouteWise " + RouteId.ToString(), "GetPendingPurchaseOrder");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        
        /// <summary>
        /// Runs GetLast50PurchaseOrder with no arguments into a table of the same name.
        /// </summary>
        public DataTable PurchaseOrderHistorySummary()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetLast50PurchaseOrder", "GetLast50PurchaseOrder");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends Series in quotes, then TrnCode and FinYear, e.g. ("A", 5, 2) gives
        /// "GetVoucherNo'A',5,2". The server's parser separates the procedure name from the quoted
        /// string. The voucher number arrives as a table, not a scalar, so the caller reads it from
        /// a row.
        /// </summary>
        public DataTable GetVoucherNo(string Series,int TrnCode,int FinYear)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetVoucherNo'" + Series + "'," + TrnCode.ToString() + "," + FinYear.ToString(), "PurchaseWindowItemList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        
        /// <summary>
        /// Returns every result set of RptVatReportForm10 for the quoted date range as separate
        /// tables of a DataSet, named Table, Table1 and so on.
        /// </summary>
        public DataSet RptGetForm10(string FromDate, string ToDate)
        {
            DataSet ResTable = new DataSet();
            try
            {
                ResTable = GetDataSet("RptVatReportForm10 '" + FromDate + "','" + ToDate + "'");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Returns all result sets of PrnSalesBill for one bill id as a DataSet. A print layout
        /// typically takes header and line data from different tables by position.
        /// </summary>
        public DataSet GetPrnSalesBillDet(long Id)
        {
            DataSet ResTable = new DataSet();
            try
            {
                ResTable = GetDataSet("PrnSalesBill " + Id.ToString());
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Returns all result sets of PrnDeliveryNote for the given long id.
        /// </summary>
        public DataSet GetPrnDeliveryNoteDet(long Id)
        {
            DataSet ResTable = new DataSet();
            try
            {
                ResTable = GetDataSet("PrnDeliveryNote " + Id.ToString());
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }

        /// <summary>
        /// Returns all result sets of PrnJournalVoucher for the given long id.
        /// </summary>
        public DataSet GetPrnJournalVoucher(long Id)
        {
            DataSet ResTable = new DataSet();
            try
            {
                ResTable = GetDataSet("PrnJournalVoucher " + Id.ToString());
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        
        /// <summary>
        /// Runs GetFMSalesOrderMasterToConvert with no arguments and keeps every result set it
        /// returns.
        /// </summary>
        public DataSet GetFMSalesOrderMasterToConvert()
        {
            DataSet ResTable = new DataSet();
            try
            {
                ResTable = GetDataSet("GetFMSalesOrderMasterToConvert");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Returns all result sets of PrnReciept for the given int id.
        /// </summary>
        public DataSet GetPrnRecieptDet(int Id)
        {
            DataSet ResTable = new DataSet();
            try
            {
                ResTable = GetDataSet("PrnReciept " + Id.ToString());
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Returns all result sets of PrnPayment for the given int id.
        /// </summary>
        public DataSet GetPrnPaymentDet(int Id)
        {
            DataSet ResTable = new DataSet();
            try
            {
                ResTable = GetDataSet("PrnPayment " + Id.ToString());
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Returns all result sets of PrnSalesOrder for the given int id.
        /// </summary>
        public DataSet GetPrnSalesOrderDet(int Id)
        {
            DataSet ResTable = new DataSet();
            try
            {
                ResTable = GetDataSet("PrnSalesOrder " + Id.ToString());
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Despite the method name, the procedure called is PrnPurchase; all its result sets come
        /// back.
        /// </summary>
        public DataSet GetPrnPurchaseBillDet(int Id)
        {
            DataSet ResTable = new DataSet();
            try
            {
                ResTable = GetDataSet("PrnPurchase " + Id.ToString());
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Calls PrnGoodsReceipt with the int id and keeps all result sets.
        /// </summary>
        public DataSet GetPrnGRNoteDet(int Id)
        {
            DataSet ResTable = new DataSet();
            try
            {
                ResTable = GetDataSet("PrnGoodsReceipt " + Id.ToString());
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Calls PrnCreditNote with a long id and keeps all result sets.
        /// </summary>
        public DataSet GetPrnCreditNote(long Id)
        {
            DataSet ResTable = new DataSet();
            try
            {
                ResTable = GetDataSet("PrnCreditNote " + Id.ToString());
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Calls PrnDebitNote with an int id and keeps all result sets.
        /// </summary>
        public DataSet GetPrnDebitNote(int Id)
        {
            DataSet ResTable = new DataSet();
            try
            {
                ResTable = GetDataSet("PrnDebitNote " + Id.ToString());
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Calls PrnPurchaseOrder with an int id and keeps all result sets.
        /// </summary>
        public DataSet GetPrnPurchaseOrder(int Id)
        {
            DataSet ResTable = new DataSet();
            try
            {
                ResTable = GetDataSet("PrnPurchaseOrder " + Id.ToString());
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Returns all result sets of GetLedgerIdInfoForSales for the long id as a DataSet, not a
        /// single table.
        /// </summary>
        public DataSet GetLedgerIdInfoForSales(long Id)
        {
            DataSet ResTable = new DataSet();
            try
            {
                ResTable = GetDataSet("GetLedgerIdInfoForSales " + Id.ToString());
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs the caller's Qry text verbatim. The caller must supply the whole batch, procedure
        /// name and arguments included.
        /// </summary>
        public DataTable PurchaseWindowTaxConf(string Qry)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData(Qry, "PurchaseWindowTaxConf");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Appends TaxConfId to GetTaxConfigDetails, e.g. 7 gives "GetTaxConfigDetails 7".
        /// </summary>
        public DataTable GetTaxConfigDetails(int TaxConfId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetTaxConfigDetails " + TaxConfId.ToString(), "TaxConfigDetails");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs GetTaxConfigComponents with no arguments, labelled "PurchaseWindowTaxConf" like
        /// PurchaseWindowTaxConf's results.
        /// </summary>
        public DataTable GetTaxConfigComponents( )
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetTaxConfigComponents", "PurchaseWindowTaxConf");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends ViewName in quotes followed by four ids, each 0 when omitted. For example
        /// ("Route", 0, 0, 3) gives "GetInv_Name_Id_List 'Route',0,0,3,0". The result table is
        /// named after ViewName, so callers can tell lists apart by TableName.
        /// </summary>
        public DataTable GetInv_Name_Id_List(string ViewName,int CatId=0,int GrpId=0,int AreaId=0,int RouteId=0)
        {
            DataTable ResTable = new DataTable();
            try
            {
                string Qry = string.Empty;
                 Qry = "GetInv_Name_Id_List '" + ViewName + "'," + CatId.ToString() + "," + GrpId.ToString()+ "," + AreaId.ToString()+ "," + RouteId.ToString();
                 ResTable = GetData(Qry, ViewName);
            }
            catch (Exception Ex)
            {
                 Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends PlistId (default 1), ItemId, CatId and GrpId in that order. The zero defaults
        /// leave the item, category and group filters at 0.
        /// </summary>
        public DataTable GetPriceListForEdit(int PlistId=1, int ItemId = 0, int CatId = 0, int GrpId = 0)
        {
            DataTable ResTable = new DataTable();
            try
            {
                string Qry = string.Empty;
                Qry = "GetPriceListForEdit " + PlistId  + "," + ItemId.ToString()  + "," + CatId.ToString() + "," + GrpId.ToString();
                ResTable = GetData(Qry, "GetPriceListForEdit");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// AllMrp chooses between two procedures with the same three arguments:
        /// GetItemDetForBarcode when false and GetItemDetForBarcodeAllMRP when true. The table is
        /// named after whichever one ran, e.g. (5, 0, 0, true) gives "GetItemDetForBarcodeAllMRP
        /// 5,0,0".
        /// </summary>
        public DataTable GetItemDetForBarcode(int ItemId = 0, int CatId = 0, int GrpId = 0,bool AllMrp=false)
        {
            DataTable ResTable = new DataTable();
            try
            {
                string Qry = string.Empty;
                if (!AllMrp)
                {
                    Qry = "GetItemDetForBarcode " + ItemId.ToString() + "," + CatId.ToString() + "," + GrpId.ToString();
                    ResTable = GetData(Qry, "GetItemDetForBarcode");
                }
                else
                {
                    Qry = "GetItemDetForBarcodeAllMRP " + ItemId.ToString() + "," + CatId.ToString() + "," + GrpId.ToString();
                    ResTable = GetData(Qry, "GetItemDetForBarcodeAllMRP");
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends ItemId, CatId and GrpId, each defaulting to 0, to GetItemDetForScheme.
        /// </summary>
        public DataTable GetItemDetForScheme(int ItemId = 0, int CatId = 0, int GrpId = 0)
        {
            DataTable ResTable = new DataTable();
            try
            {
                string Qry = string.Empty;
                Qry = "GetItemDetForScheme " + ItemId.ToString() + "," + CatId.ToString() + "," + GrpId.ToString();
                ResTable = GetData(Qry, "GetItemDetForScheme");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Appends PurchaseId to GetPurchInvItemDet; it is 1 when the caller passes nothing.
        /// </summary>
        public DataTable GetPurchInvItemDet(int PurchaseId = 1)
        {
            DataTable ResTable = new DataTable();
            try
            {
                string Qry = string.Empty;
                Qry = "GetPurchInvItemDet " + PurchaseId.ToString();
                ResTable = GetData(Qry, "GetPurchInvItemDet");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Appends BarcodeTemplateId, default 1, to GetBarcodeTemplateDef and names the table
        /// "BarcodeTemplateDef".
        /// </summary>
        public DataTable GetBarcodeTemplateDef(int BarcodeTemplateId = 1)
        {
            DataTable ResTable = new DataTable();
            try
            {
                string Qry = string.Empty;
                Qry = "GetBarcodeTemplateDef " + BarcodeTemplateId.ToString();
                ResTable = GetData(Qry, "BarcodeTemplateDef");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Same argument layout as GetPriceListForEdit, sent to GetFxdPriceListForEdit.
        /// </summary>
        public DataTable GetFxdPriceListForEdit(int PlistId = 1, int ItemId = 0, int CatId = 0, int GrpId = 0)
        {
            DataTable ResTable = new DataTable();
            try
            {
                string Qry = string.Empty;
                Qry = "GetFxdPriceListForEdit " + PlistId.ToString() + "," + ItemId.ToString() + "," + CatId.ToString() + "," + GrpId.ToString();
                ResTable = GetData(Qry, "GetFxdPriceListForEdit");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Appends UserId, default 1, to GetUserRightsForEdit.
        /// </summary>
        public DataTable GetUserRightsForEdit(int UserId = 1)
        {
            DataTable ResTable = new DataTable();
            try
            {
                string Qry = string.Empty;
                Qry = "GetUserRightsForEdit " + UserId.ToString();
                ResTable = GetData(Qry, "GetUserRightsForEdit");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
       
        /// <summary>
        /// Appends ProId, default 1, to GetMobileOrderProfileSetting. GetMastDataForViewEdit's
        /// "MobileOrderProfile" branch calls the same procedure with its Id.
        /// </summary>
        public DataTable GetMobileOrderProfileSetting(int ProId = 1)
        {
            DataTable ResTable = new DataTable();
            try
            {
                string Qry = string.Empty;
                Qry = "GetMobileOrderProfileSetting " + ProId.ToString();
                ResTable = GetData(Qry, "GetMobileOrderProfileSetting");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs GetUserSplRightsForEdit for UserId but labels the table "GetUserRightsForEdit", the
        /// same as the non-special rights.
        /// </summary>
        public DataTable GetUserSplRightsForEdit(int UserId = 1)
        {
            DataTable ResTable = new DataTable();
            try
            {
                string Qry = string.Empty;
                Qry = "GetUserSplRightsForEdit " + UserId.ToString();
                ResTable = GetData(Qry, "GetUserRightsForEdit");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Maps a view name to a search procedure by exact, case-sensitive string comparison, so
        /// "items" matches nothing. A name in no branch returns the empty table without touching
        /// the database. The result table is named after ViewName.
        /// </summary>
        public DataTable GetItemSearchList(string ViewName)
        {
            DataTable ResTable = new DataTable();
            try
            {
                if (ViewName == "Items")
                {
                    ResTable = GetData("SearchItemMaster", ViewName);
                }
                else if (ViewName == "Customer")
                {
                    ResTable = GetData("SearchCustomerMaster", ViewName);
                }
                else if (ViewName == "Supplier")
                {
                    ResTable = GetData("SearchSupplierMasterDet", ViewName);
                }
                else if (ViewName == "Employee")
                {
                    ResTable = GetData("SearchEmployeeMasterDet", ViewName);
                }
                else if (ViewName == "Service")
                {
                    ResTable = GetData("SearchServiceMaster", ViewName);
                }
                else if (ViewName == "Purchase")
                {
                    ResTable = GetData("SearchPurchase", ViewName);
                }
                else if (ViewName == "SearchLedger")
                {
                    ResTable = GetData("SearchLedger", ViewName);
                }
                else if (ViewName == "User")
                {
                    ResTable = GetData("SearchUser", ViewName);
                }
                else if(ViewName=="PriceList")
                {
                    ResTable = GetData("SearchPriceList", ViewName);
                }
                else if(ViewName == "Area" || ViewName=="IUnit" || ViewName=="Route" || ViewName=="Godown" || ViewName=="CustCatP"
                    || ViewName=="CustGroupP" || ViewName=="ICatP" || ViewName=="IGrpP" || ViewName=="ServiceCatP" || ViewName=="ServiceGroupP"
                    || ViewName  == "Ledger" || ViewName == "Series"  || ViewName=="ProductComposition"	  || ViewName=="MobileOrderProfile")
                {
                    // These simple lookup views share GetInv_Name_Id_List, which here receives
                    // only the quoted view name. GetInv_Name_Id_List above sends all five
                    // arguments.
                    ResTable = GetData("GetInv_Name_Id_List '" + ViewName + "'", ViewName);
                }                
            }
            catch(Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Dates go in quotes and each bool becomes 1 or 0 through Convert.ToInt32, e.g.
        /// SupplierWise true, GodownWise false, ItemWise true gives "SearchPurchase
        /// '&lt;FrmDate&gt;','&lt;ToDate&gt;',1,0,1".
        /// </summary>
        public DataTable GetPurchSearchList(string FrmDate,string ToDate,bool SupplierWise, bool GodownWise,bool ItemWise)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("SearchPurchase '" + FrmDate+"','"+ToDate+"'," + Convert.ToInt32(SupplierWise).ToString() + "," + Convert.ToInt32(GodownWise).ToString() + "," + Convert.ToInt32(ItemWise).ToString()  ?? "", "PurchSearchList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Same date-and-three-flags layout as GetPurchSearchList, sent to SearchGoodsReceipt under
        /// the "PurchSearchList" label.
        /// </summary>
        public DataTable GetGoodsReceiptSearchList(string FrmDate,string ToDate,bool SupplierWise, bool GodownWise,bool ItemWise)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("SearchGoodsReceipt '" + FrmDate + "','" + ToDate + "'," + Convert.ToInt32(SupplierWise).ToString() + "," + Convert.ToInt32(GodownWise).ToString() + "," + Convert.ToInt32(ItemWise).ToString()  ?? "", "PurchSearchList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Same date-and-flags layout, sent to SearchPurchaseOrder.
        /// </summary>
        public DataTable GetPurchOrdSearchList(string FrmDate,string ToDate,bool SupplierWise, bool GodownWise,bool ItemWise)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("SearchPurchaseOrder '" + FrmDate+"','"+ToDate+"'," + Convert.ToInt32(SupplierWise).ToString() + "," + Convert.ToInt32(GodownWise).ToString() + "," + Convert.ToInt32(ItemWise).ToString()  ?? "", "PurchSearchList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Same layout sent to SearchCreditNote. The flag named SupplierWise is passed in the first
        /// flag position whatever the procedure calls it.
        /// </summary>
        public DataTable GetCreditNoteSearchList(string FrmDate,string ToDate,bool SupplierWise, bool GodownWise,bool ItemWise)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("SearchCreditNote '" + FrmDate+"','"+ToDate+"'," + Convert.ToInt32(SupplierWise).ToString() + "," + Convert.ToInt32(GodownWise).ToString() + "," + Convert.ToInt32(ItemWise).ToString()  ?? "", "SearchSalesList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }        
        /// <summary>
        /// Same date-and-flags layout, sent to SearchSales.
        /// </summary>
        public DataTable GetSalesSearchList(string FrmDate,string ToDate,bool SupplierWise, bool GodownWise,bool ItemWise)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("SearchSales '" + FrmDate+"','"+ToDate+"'," + Convert.ToInt32(SupplierWise).ToString() + "," + Convert.ToInt32(GodownWise).ToString() + "," + Convert.ToInt32(ItemWise).ToString()  ?? "", "SearchSalesList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Same date-and-flags layout, sent to SearchDeliveryNote into its own table label.
        /// </summary>
        public DataTable GetDeliveryNoteSearchList(string FrmDate,string ToDate,bool SupplierWise, bool GodownWise,bool ItemWise)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("SearchDeliveryNote '" + FrmDate + "','" + ToDate + "'," + Convert.ToInt32(SupplierWise).ToString() + "," + Convert.ToInt32(GodownWise).ToString() + "," + Convert.ToInt32(ItemWise).ToString()  ?? "", "SearchDeliveryNoteList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Same date-and-flags layout, sent to SearchDebitNote.
        /// </summary>
        public DataTable GetDebitNoteSearchList(string FrmDate, string ToDate, bool SupplierWise, bool GodownWise, bool ItemWise)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("SearchDebitNote '" + FrmDate+"','"+ToDate+"'," + Convert.ToInt32(SupplierWise).ToString() + "," + Convert.ToInt32(GodownWise).ToString() + "," + Convert.ToInt32(ItemWise).ToString()  ?? "", "SearchSalesList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends only the two quoted dates to the procedure named SearchJoournal; journals take no
        /// flags.
        /// </summary>
        public DataTable GetJournalSearchList(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("SearchJoournal '" + FrmDate + "','" + ToDate + "'", "SearchSalesList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Same date-and-flags layout, sent to SearchStkJournal.
        /// </summary>
        public DataTable GetStkJournalSearchList(string FrmDate, string ToDate, bool SupplierWise, bool GodownWise, bool ItemWise)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("SearchStkJournal '" + FrmDate + "','" + ToDate + "'," + Convert.ToInt32(SupplierWise).ToString() + "," + Convert.ToInt32(GodownWise).ToString() + "," + Convert.ToInt32(ItemWise).ToString()  ?? "", "SearchStkJournal");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Same date-and-flags layout, sent to SearchManufacturingVch, reusing the
        /// "SearchStkJournal" label.
        /// </summary>
        public DataTable GetManufacturingVchSearchList(string FrmDate, string ToDate, bool SupplierWise, bool GodownWise, bool ItemWise)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("SearchManufacturingVch '" + FrmDate + "','" + ToDate + "'," + Convert.ToInt32(SupplierWise).ToString() + "," + Convert.ToInt32(GodownWise).ToString() + "," + Convert.ToInt32(ItemWise).ToString()  ?? "", "SearchStkJournal");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends the two quoted dates to SearchReciept.
        /// </summary>
        public DataTable GetRecieptSearchList(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("SearchReciept '" + FrmDate + "','" + ToDate + "'", "SearchReciept");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends the two quoted dates to SearchLoadingSheet.
        /// </summary>
        public DataTable GetLoadingSheetSearchList(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("SearchLoadingSheet '" + FrmDate + "','" + ToDate + "'", "SearchLoadingSheet");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends the two quoted dates to SearchPayment.
        /// </summary>
        public DataTable GetPaymentSearchList(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("SearchPayment '" + FrmDate + "','" + ToDate + "'", "SearchPayment");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Same date-and-flags layout, sent to SearchSalesOrder.
        /// </summary>
        public DataTable GetSalesOrderSearchList(string FrmDate,string ToDate,bool SupplierWise, bool GodownWise,bool ItemWise)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("SearchSalesOrder '" + FrmDate + "','" + ToDate + "'," + Convert.ToInt32(SupplierWise).ToString() + "," + Convert.ToInt32(GodownWise).ToString() + "," + Convert.ToInt32(ItemWise).ToString()  ?? "", "SearchSalesList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends the two quoted dates and then LedgerId to GetLedgerReconciliation.
        /// </summary>
        public DataTable GetLedgerReconciliation(string FrmDate, string ToDate,int LedgerId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetLedgerReconciliation '" + FrmDate + "','"+ToDate+"'," + LedgerId.ToString(), "SearchSalesList");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }

        /// <summary>
        /// Returns the NxtMastId value of the last row GetMast_NewId yields for the quoted view
        /// name, trimmed. It returns "" when no row comes back or the query fails, so callers must
        /// treat "" as no id.
        /// </summary>
        public string GetMast_NewId(string ViewName)
        {
            DataTable ResTable=new DataTable();
            string NewId = "";
            try
            {
                ResTable = GetData("GetMast_NewId '" + ViewName + "'",ViewName);
                foreach (DataRow Item in ResTable.Rows)
                {
                    NewId = Item["NxtMastId"].ToString().Trim();
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name  + " : Error Msg", true);
            }
            return NewId;
        }
        /// <summary>
        /// Returns the NoOfLables column (spelled that way in the result) of the last row,
        /// converted to int. It returns 0 when there is no row or the value is not a whole number,
        /// e.g. "4" gives 4 but "4.0" makes Convert.ToInt32 throw and the catch leaves 0.
        /// </summary>
        public int GetLabelsPerPrint(int BarcodeTemplateId)
        {
            DataTable ResTable = new DataTable();
            int NoOfLabels = 0;
            try
            {
                ResTable = GetData("GetLabelsPerPrint " + BarcodeTemplateId.ToString(), "LabelsPerPrint");
                foreach (DataRow Item in ResTable.Rows)
                {
                    NoOfLabels = Convert.ToInt32(Item["NoOfLables"].ToString().Trim());
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return NoOfLabels;
        }
        /// <summary>
        /// Returns the trimmed BTemplateName of the last row for the template id, or an empty
        /// string when nothing comes back.
        /// </summary>
        public string GetLabelTemplateName(int BarcodeTemplateId)
        {
            DataTable ResTable = new DataTable();
            string TempName = string.Empty;
            try
            {
                ResTable = GetData("GetLabelTemplateName " + BarcodeTemplateId.ToString(), "LabelTemplateName");
                foreach (DataRow Item in ResTable.Rows)
                {
                    TempName = Item["BTemplateName"].ToString().Trim();
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return TempName;
        }
        /// <summary>
        /// Sends UserId, then ScreenName in quotes, to GetUserRights, e.g. (3, "Sales") gives
        /// "GetUserRights 3,'Sales'". It returns the trimmed UserRight of the last row, or "" when
        /// the user has no row for that screen.
        /// </summary>
        public string GetUserRight(string ScreenName,int UserId)
        {
            DataTable ResTable = new DataTable();
            string Right="";
            try
            {
                ResTable = GetData("GetUserRights " +UserId.ToString()+",'" + ScreenName + "'", ScreenName);
                foreach (DataRow Item in ResTable.Rows)
                {
                    Right = Item["UserRight"].ToString().Trim();
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return Right;
        }
        /// <summary>
        /// UserId and PassWord travel as bound parameters, and a null password is sent as "". Valid
        /// is read through Convert.ToBoolean of its text: a bit column gives "True" or "False" and
        /// converts cleanly, while text such as "1" throws FormatException and the method returns
        /// false. No row also gives false.
        /// </summary>
        public bool GetUserAuthenticity(int UserId,string PassWord)
        {
            DataTable ResTable = new DataTable();
            bool Right = false;
            try
            {
                ResTable = GetData("GetUserAthenticity @UserId,@PassWord", "UserAuthenticate", new SqlParameter("@UserId", UserId), new SqlParameter("@PassWord", PassWord ?? ""));
                foreach (DataRow Item in ResTable.Rows)
                {
                    Right = Convert.ToBoolean(Item["Valid"].ToString());
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return Right;
        }
        /// <summary>
        /// Sends SchemeName and SchemeId as bound parameters and reads Valid the same way as
        /// GetUserAuthenticity. A null SchemeName throws at ToString before the query and ends in
        /// the catch with false.
        /// </summary>
        public bool ValidateSchemeName(string SchemeName,long SchemeId)
        {
            DataTable ResTable = new DataTable();
            bool Data = false;
            try
            {
                ResTable = GetData("ValidateSchemeName @SchemeName,@SchemeId", "ValidateSchemeName", new SqlParameter("@SchemeName", SchemeName.ToString()), new SqlParameter("@SchemeId", SchemeId));
                foreach (DataRow Item in ResTable.Rows)
                {
                    Data = Convert.ToBoolean(Item["Valid"].ToString());
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return Data;
        }
        /// <summary>
        /// Sends ItemId, Mrp, PListId, LId, then Unit in quotes, e.g. (5, 25.5, 1, "PCS") gives
        /// "GetMrpWiseSelRate 5,25.5,1,24,'PCS'", with LId at 24 when omitted. It returns the last
        /// row of the result.
        /// </summary>
        public DataRow GetMrpWiseSelRate(int ItemId,double Mrp,int PListId,string Unit,int LId=24)
        {
            DataTable ResTable = new DataTable();
            // The fallback is a detached row of the still-empty table, so it has no columns. If
            // the query returns nothing, indexing that row by any column name throws
            // ArgumentException in the caller.
            DataRow Items = ResTable.NewRow();
            try
            {
                ResTable = GetData("GetMrpWiseSelRate " + ItemId + "," + Mrp + "," + PListId + "," +LId+",'"+Unit+"'", "DisplayRate");
                foreach (DataRow Item in ResTable.Rows)
                {
                    Items = Item;
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return Items;
        }
        /// <summary>
        /// Same arguments and fallback row as GetMrpWiseSelRate, sent to
        /// GetMrpWiseSelRateAndPurchaseRate. The returned row is the last one of the result.
        /// </summary>
        public DataRow GetMrpWiseSelRateAndPurchaseRate(int ItemId, double Mrp, int PListId, string Unit, int LId = 24)
        {
            DataTable ResTable = new DataTable();
            DataRow Items = ResTable.NewRow();
            try
            {
                ResTable = GetData("GetMrpWiseSelRateAndPurchaseRate " + ItemId + "," + Mrp + "," + PListId + "," + LId + ",'" + Unit + "'", "DisplayRate");
                foreach (DataRow Item in ResTable.Rows)
                {
                    Items = Item;
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return Items;
        }
        /// <summary>
        /// No try here, because GetData already absorbs query errors. Id is appended as a number,
        /// e.g. 8901234 gives "GetItemMrpListFromEAN 8901234".
        /// </summary>
        public DataTable GetItemMrpListFromEAN(long Id)
        {
            DataTable ResTable=new DataTable();
            ResTable = GetData("GetItemMrpListFromEAN " + Id ?? "", "MRPList");
            return ResTable;
        }
        /// <summary>
        /// Sends IDet.ItemId, IDet.Mrp, PList and LedgerId in that order. Mrp is formatted by its
        /// own ToString as it is concatenated.
        /// </summary>
        public DataTable GetSalableItemDETFromItemIdNdMrp(ItemIdMrp IDet,int PList,int LedgerId)
        {
            DataTable ResTable=new DataTable();
            ResTable = GetData("GetSalableItemDETFromItemIdNdMrp " + IDet.ItemId + "," + IDet.Mrp + "," + PList + "," + LedgerId, "MRPItemDet");
            return ResTable;
        }
        /// <summary>
        /// Sends the four category, group and tax ids in parameter order. Errors are absorbed
        /// inside GetData.
        /// </summary>
        public DataTable GetItemMasterDetBulkEdit(int ItemCategoryId, int ItemGroupId, int TaxGroupId, int TaxConfigurationId)
        {
            DataTable ResTable = new DataTable();
            ResTable = GetData("GetItemMasterDetBulkEdit " + ItemCategoryId+ "," + ItemGroupId + "," + TaxGroupId+ "," + TaxConfigurationId, "ItemMasterDetBulkEdit");
            return ResTable;
        }
        /// <summary>
        /// Runs GetItemOpeningStockBulkEdit with no arguments and relies on GetData's own catch.
        /// </summary>
        public DataTable GetItemOpeningStockBulkEdit()
        {
            DataTable ResTable = new DataTable();
            ResTable = GetData("GetItemOpeningStockBulkEdit", "ItemOpeningStockBulkEdit");
            return ResTable;
        }

        /// <summary>
        /// Routes a view name to a detail procedure by exact, case-sensitive comparison and appends
        /// Id. Most branches pass Id alone. The item-add branches also pass PId, LId and GodownId,
        /// which default to 1, 24 and 1. A name in no branch returns the empty table without a
        /// query, and the table is always named after ViewName.
        /// </summary>
        public DataTable GetMastDataForViewEdit(string ViewName, long Id, int PId = 1, int LId = 24, int GodownId = 1)
        {
            DataTable ResTable = new DataTable();
            try
            {
                // The branches are tested top to bottom, so a name also listed in the final
                // catch-all group only reaches GetCatGrpDet if no earlier branch claims it.
                if (ViewName == "Items")
                {
                    ResTable = GetData("GetItemMasterDet " + Id ?? "", ViewName);
                }
                else if (ViewName == "Customer")
                {
                    ResTable = GetData("GetCustomerMasterDet " + Id ?? "", ViewName);
                }
                else if (ViewName == "Supplier")
                {
                    ResTable = GetData("GetSupplierMasterDet " + Id ?? "", ViewName);
                }
                else if (ViewName == "Employee")
                {
                    ResTable = GetData("GetEmployeeMasterDet " + Id ?? "", ViewName);
                }
                else if (ViewName == "Service")
                {
                    ResTable = GetData("GetServiceMasterDet " + Id ?? "", ViewName);
                }                
                else if (ViewName == "Ledger")
                {
                    ResTable = GetData("GetLedgerMaster " + Id ?? "", ViewName);
                }                
                else if (ViewName == "PurchaseMaster")
                {
                    ResTable = GetData("GetPurchaseMasterDET " + Id ?? "", ViewName);
                }
                else if (ViewName == "PurchaseItemChild")
                {
                    ResTable = GetData("GetPurchaseItemDet " + Id ?? "", ViewName);
                }
                else if (ViewName == "PurchaseAccChild")
                {
                    ResTable = GetData("GetPurchaseAccountsDET " + Id ?? "", ViewName);
                }
                else if (ViewName == "GoodsReceiptMaster")
                {
                    ResTable = GetData("GetGoodsReceiptMasterDET " + Id ?? "", ViewName);
                }
                else if (ViewName == "GoodsReceiptItemChild")
                {
                    ResTable = GetData("GetGoodsReceiptItemDet " + Id ?? "", ViewName);
                }
                else if (ViewName == "GoodsReceiptAccChild")
                {
                    ResTable = GetData("GetGoodsReceiptAccountsDET " + Id ?? "", ViewName);
                }
                else if (ViewName == "PurchaseOrderMaster")
                {
                    ResTable = GetData("GetPurchaseOrderMasterDET " + Id ?? "", ViewName);
                }
                else if (ViewName == "PurchaseOrderItemChild")
                {
                    ResTable = GetData("GetPurchaseOrderItemDet " + Id ?? "", ViewName);
                }
                else if (ViewName == "PurchaseOrderAccChild")
                {
                    ResTable = GetData("GetPurchaseOrderAccountsDET " + Id ?? "", ViewName);
                }
                else if (ViewName == "SalesMaster")
                {
                    ResTable = GetData("GetSalesMasterDET " + Id ?? "", ViewName);
                }
                else if (ViewName == "DeliveryNote")
                {
                    ResTable = GetData("GetDeliveryNoteMasterDET " + Id ?? "", ViewName);
                }
                else if (ViewName == "SalesItemChild")
                {
                    ResTable = GetData("GetSalesItemDet " + Id ?? "", ViewName);
                }
                else if (ViewName == "DelNoteItemChild")
                {
                    ResTable = GetData("GetDeliveryNoteItemDet " + Id ?? "", ViewName);
                }
                else if (ViewName == "SalesAccChild")
                {
                    ResTable = GetData("GetSalesAccountsDET " + Id ?? "", ViewName);
                }
                else if (ViewName == "DelNoteAccChild")
                {
                    ResTable = GetData("GetDeliveryNoteAccountsDET " + Id ?? "", ViewName);
                }
                else if (ViewName == "SalesOrderMaster")
                {
                    ResTable = GetData("GetSalesOrderMasterDET " + Id ?? "", ViewName);
                }
                else if (ViewName == "SalesOrderItemChild")
                {
                    ResTable = GetData("GetSalesOrderItemDet " + Id ?? "", ViewName);
                }
                else if (ViewName == "SalesOrderAccChild")
                {
                    ResTable = GetData("GetSalesOrderAccountsDET " + Id ?? "", ViewName);
                }
                else if (ViewName == "CreditNoteMaster")
                {
                    ResTable = GetData("GetCreditNoteMasterDET " + Id ?? "", ViewName);
                }
                else if (ViewName == "CreditNoteItemChild")
                {
                    ResTable = GetData("GetCreditNoteItemDet " + Id ?? "", ViewName);
                }
                else if (ViewName == "CreditNoteAccChild")
                {
                    ResTable = GetData("GetCreditNoteAccountsDET " + Id ?? "", ViewName);
                }
                else if (ViewName == "JournalMaster")
                {
                    ResTable = GetData("GetJournalMasterDet " + Id ?? "", ViewName);
                }
                else if (ViewName == "JournalChild")
                {
                    ResTable = GetData("GetJournalChild " + Id ?? "", ViewName);
                }
                else if (ViewName == "DebitNoteMaster")
                {
                    ResTable = GetData("GetDebitNoteMasterDET " + Id ?? "", ViewName);
                }
                else if (ViewName == "DebitNoteItemChild")
                {
                    ResTable = GetData("GetDebitNoteItemDet " + Id ?? "", ViewName);
                }
                else if (ViewName == "DebitNoteAccChild")
                {
                    ResTable = GetData("GetDebitNoteAccountsDET " + Id ?? "", ViewName);
                }

                else if (ViewName == "RecieptMaster")
                {
                    ResTable = GetData("GetRecieptMasterDET " + Id ?? "", ViewName);
                }
                else if (ViewName == "PaymentMaster")
                {
                    ResTable = GetData("GetPaymentMasterDET " + Id ?? "", ViewName);
                }
                else if (ViewName == "PurchaseItemAdd" || ViewName == "PurchaseOrdItemAdd")
                {
                    // Purchase-side item adds send Id and PId only, e.g. (5, 1) gives "GetItemDET
                    // 5,1".
                    ResTable = GetData("GetItemDET " + Id + "," + PId ?? "", ViewName);
                }
                else if (ViewName == "SalesItemAdd" || ViewName == "SalesOrdItemAdd" ||
                        ViewName == "StkJournalAdd" || ViewName == "CreditNoteItemAdd")
                {
                    // Sales, sales-order, stock-journal and credit-note item adds share
                    // GetSalableItemDET with Id, PId, LId and GodownId, e.g. (5, 1, 24, 1) gives
                    // "GetSalableItemDET 5,1,24,1".
                    ResTable = GetData("GetSalableItemDET " + Id + "," + PId + "," + LId + "," + GodownId, ViewName);
                }
                else if (ViewName == "SalesBCodeItemAdd")
                {
                    // This branch sends Id, PId and LId but no GodownId, to
                    // GetSalableItemDETFromBarcode.
                    ResTable = GetData("GetSalableItemDETFromBarcode " + Id + "," + PId + "," + LId, ViewName);
                }
                else if (ViewName == "StkJournalMaster")
                {
                    ResTable = GetData("GetStkJournalsMasterDET " + Id ?? "", ViewName);
                }
                else if (ViewName == "StkJournalItemChild")
                {
                    ResTable = GetData("GetStkJournalItemDet " + Id ?? "", ViewName);
                }
                else if (ViewName == "ProductComposition")
                {
                    ResTable = GetData("GetProductComposition " + Id ?? "", ViewName);
                }
                else if (ViewName == "ProductCompositionDet")
                {
                    ResTable = GetData("GetProductCompositionDet " + Id ?? "", ViewName);
                }
                else if (ViewName == "ManufacturingVchMaster")
                {
                    ResTable = GetData("GetManufacturingVchsMasterDET " + Id ?? "", ViewName);
                }
                else if (ViewName == "ManufacturingVchItemChild")
                {
                    ResTable = GetData("GetManufacturingVchItemDet " + Id ?? "", ViewName);
                }
                else if (ViewName == "ManufacturingVchItemCmpDet")
                {
                    ResTable = GetData("GetManufacturingVchItemCmpDet " + Id ?? "", ViewName);
                }
                else if (ViewName == "User")
                {
                    ResTable = GetData("GetUserInfo " + Id ?? "", ViewName);
                }
                else if (ViewName == "CustCatPListLink")
                {
                    ResTable = GetData("GetCustCatPListLinkDet " + Id ?? "", ViewName);
                }
                else if(ViewName=="CustItemPriceLink")
                {
                    ResTable = GetData("GetCustItemCatPListLink " + Id ?? "", ViewName);
                }
                else if(ViewName=="LoadingSheet")
                {
                    ResTable = GetData("GetLoadingSheeetMasterDet " + Id ?? "", ViewName);
                }
                else if(ViewName=="LoadingSheetBillDet")
                {
                    ResTable = GetData("GetLoadingSheetBillDet " + Id ?? "", ViewName);
                }
               
                else if (ViewName == "BillingAddress")
                {
                    ResTable = GetData("GetmBillingAddress " + Id ?? "", ViewName);
                }
                else if (ViewName == "MobileOrderProfile")
                {
                    ResTable = GetData("GetMobileOrderProfileSetting " + Id ?? "", ViewName);
                }
                else if (ViewName == "GetPhysicalStkAdjItems")
                {
                    ResTable = GetData("GetPhysicalStkAdjItems " + Id ?? "", ViewName);
                }
                else if (ViewName == "GetStockJournalItemsFromPhysicalStkAdj")
                {
                    ResTable = GetData("GetStockJournalItemsFromPhysicalStkAdj " + Id ?? "", ViewName);
                }
                else if (ViewName == "Area" || ViewName == "IUnit" || ViewName == "Route" || ViewName == "Godown" || ViewName == "CustCatP"
                || ViewName == "CustGroupP" || ViewName == "ItemCatP" || ViewName == "IGrpP" || ViewName == "ICatP" || ViewName == "ServiceCatP"
				|| ViewName == "ServiceGroupP" || ViewName == "PriceList" || ViewName == "Series" || ViewName == "RewardsSlab")
                {
                    // Category and group style views pass their own name in quotes before Id, e.g.
                    // ("Area", 3) gives "GetCatGrpDet 'Area',3". The procedure therefore chooses
                    // the source by that first argument.
                    ResTable = GetData("GetCatGrpDet '" + ViewName + "'," + Id ?? "", ViewName);
                }
            }
            catch(Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends LoadingSheetId, TrniD and ISInvoice as three plain numbers in that order.
        /// </summary>
        public DataTable GetLoadingSheetEntryWiseItemDet(int LoadingSheetId,long TrniD,int ISInvoice)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable= GetData("GetLoadingSheetEntryWiseItemDet " + LoadingSheetId.ToString()+","+TrniD.ToString()+","+ISInvoice.ToString(), "GetLoadingSheetEntryWiseItemDet");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }

        /// <summary>
        /// Despite the method name, this calls GetUnloadingSheet with LoadingSheetId as its only
        /// argument.
        /// </summary>
        public DataTable GetUnloadingStatement(int LoadingSheetId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetUnloadingSheet " + LoadingSheetId.ToString(), "UnloadingSheet");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs PrnLoadingSheet into a single table, unlike the Prn methods that return DataSets.
        /// Any result set after the first is dropped.
        /// </summary>
        public DataTable GetPrnLoadingSheet(int LoadingSheetId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("PrnLoadingSheet " + LoadingSheetId.ToString(), "loadingSheet");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs PrnVanStatement into a single table, so only its first result set is kept.
        /// </summary>
        public DataTable GetPrnVanStatement(int LoadingSheetId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("PrnVanStatement " + LoadingSheetId.ToString(), "VanStatement");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends the two quoted dates, then ItemId, CatId, GroupId and GodownId. A 0 is sent as the
        /// literal 0, and what 0 means is up to the procedure.
        /// </summary>
        public DataTable GetRptStockReportGodownWise(string FrmDate, string ToDate,int ItemId, int CatId, int GroupId, int GodownId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptStockReportGodownWise '" + FrmDate + "','" + ToDate + "'," + ItemId.ToString() + "," + CatId.ToString() + "," + GroupId.ToString() + "," + GodownId.ToString(), "RptStockReportGodownWise");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Same layout as the godown-wise report minus GodownId, sent to RptStockReport.
        /// </summary>
        public DataTable GetRptStockReport(string FrmDate, string ToDate, int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptStockReport '" + FrmDate + "','" + ToDate + "'," + ItemId.ToString() + "," + CatId.ToString() + "," + GroupId.ToString(), "RptStockReportGodownWise");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends the two quoted dates and the supplier's LedgerId to RptSupplierWiseClStockReport.
        /// </summary>
        public DataTable GetRptSupplierWiseClStockReport(string FrmDate, string ToDate,int LedgerId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptSupplierWiseClStockReport '" + FrmDate + "','" + ToDate + "'," + LedgerId.ToString() , "RptSupplierWiseClStockReport");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends ToDate in quotes, then ItemId, CatId and GroupId. There is no from-date; the
        /// procedure works from ToDate alone.
        /// </summary>
        public DataTable GetRptMonthlySalesLedgerWiseSummary(string ToDate, int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptMonthlySalesLedgerWiseSummary '" + ToDate + "'," + ItemId.ToString() + "," + CatId.ToString() + "," + GroupId.ToString() ?? "", "RptMonthlySalesLedgerWiseSummary");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Purchase counterpart of the monthly sales ledger-wise summary, with the same four
        /// arguments.
        /// </summary>
        public DataTable GetRptMonthlyPurchaseLedgerWiseSummary(string ToDate, int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptMonthlyPurchaseLedgerWiseSummary '" + ToDate + "'," + ItemId.ToString() + "," + CatId.ToString() + "," + GroupId.ToString() ?? "", "RptMonthlyPurchaseLedgerWiseSummary");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Debit-note counterpart with the same quoted ToDate and three ids.
        /// </summary>
        public DataTable GetRptMonthlyDebitNoteLedgerWiseSummary(string ToDate, int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptMonthlyDebitNoteLedgerWiseSummary '" + ToDate + "'," + ItemId.ToString() + "," + CatId.ToString() + "," + GroupId.ToString() ?? "", "RptMonthlyDebitNoteLedgerWiseSummary");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Credit-note break-up summary with the same quoted ToDate and three ids.
        /// </summary>
        public DataTable GetRptMonthlyCreditNoteBreakUpSummary(string ToDate, int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptMonthlyCreditNoteBreakUpSummary '" + ToDate + "'," + ItemId.ToString() + "," + CatId.ToString() + "," + GroupId.ToString() ?? "", "RptMonthlyCreditNoteBreakUpSummary");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Credit-note ledger-wise summary with the same four arguments.
        /// </summary>
        public DataTable GetRptMonthlyCreditNoteLedgerWiseSummary(string ToDate, int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptMonthlyCreditNoteLedgerWiseSummary '" + ToDate + "'," + ItemId.ToString() + "," + CatId.ToString() + "," + GroupId.ToString() ?? "", "RptMonthlyCreditNoteLedgerWiseSummary");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sales break-up summary with the same four arguments.
        /// </summary>
        public DataTable GetRptMonthlySalesBreakUpSummary(string ToDate, int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptMonthlySalesBreakUpSummary '" + ToDate + "'," + ItemId.ToString() + "," + CatId.ToString() + "," + GroupId.ToString() ?? "", "RptMonthlySalesBreakUpSummary");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Day-wise monthly sales break-up with the same four arguments.
        /// </summary>
        public DataTable GetRptDayWiseMonthlySalesBreakUpSummary(string ToDate, int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptDayWiseMonthlySalesBreakUpSummary '" + ToDate + "'," + ItemId.ToString() + "," + CatId.ToString() + "," + GroupId.ToString() ?? "", "RptDayWiseMonthlySalesBreakUpSummary");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Day-wise monthly purchase break-up with the same four arguments.
        /// </summary>
        public DataTable GetRptDayWiseMonthlyPurchaseBreakUpSummary(string ToDate, int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptDayWiseMonthlyPurchaseBreakUpSummary '" + ToDate + "'," + ItemId.ToString() + "," + CatId.ToString() + "," + GroupId.ToString() ?? "", "RptDayWiseMonthlyPurchaseBreakUpSummary");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends the from and to dates in quotes to RptUserSalesStat.
        /// </summary>
        public DataTable GetRptUserSalesStat(string FromDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptUserSalesStat '" + FromDate + "','" + ToDate + "'", "RptUserSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Day-wise purchase break-up with the quoted ToDate and three ids.
        /// </summary>
        public DataTable GetRptDayWisePurchaseBreakUpSummary(string ToDate, int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptDayWisePurchaseBreakUpSummary '" + ToDate + "'," + ItemId.ToString() + "," + CatId.ToString() + "," + GroupId.ToString() ?? "", "RptDayWisePurchaseBreakUpSummary");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Day-wise sales break-up with the quoted ToDate and three ids.
        /// </summary>
        public DataTable GetRptDayWiseSalesBreakUpSummary(string ToDate, int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptDayWiseSalesBreakUpSummary '" + ToDate + "'," + ItemId.ToString() + "," + CatId.ToString() + "," + GroupId.ToString() ?? "", "RptDayWiseSalesBreakUpSummary");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Monthly purchase break-up summary with the quoted ToDate and three ids.
        /// </summary>
        public DataTable GetRptMonthlyPurchaseBreakUpSummary(string ToDate, int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptMonthlyPurchaseBreakUpSummary '" + ToDate + "'," + ItemId.ToString() + "," + CatId.ToString() + "," + GroupId.ToString() ?? "", "RptMonthlyPurchaseBreakUpSummary");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Monthly debit-note break-up summary with the quoted ToDate and three ids.
        /// </summary>
        public DataTable GetRptMonthlyDebitNoteBreakUpSummary(string ToDate, int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptMonthlyDebitNoteBreakUpSummary '" + ToDate + "'," + ItemId.ToString() + "," + CatId.ToString() + "," + GroupId.ToString() ?? "", "RptMonthlyDebitNoteBreakUpSummary");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Appends the long SchemeId to GetSchemeDetForEdit.
        /// </summary>
        public DataTable GetSchemeDetForEdit(long SchemeId)
        {
            DataTable ResTable=new DataTable();
            try
            {
                ResTable = GetData("GetSchemeDetForEdit " + SchemeId, "GetSchemeDetForEdit");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        
        /// <summary>
        /// Unlike the Summary variants, this sends no date, only ItemId, CatId and GroupId, e.g.
        /// (0, 2, 0) gives "RptMonthlySalesBreakUp 0,2,0".
        /// </summary>
        public DataTable GetRptMonthlySalesBreakUp(int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptMonthlySalesBreakUp " + ItemId + "," + CatId + "," + GroupId, "RptMonthlySalesBreakUp");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Purchase counterpart with the same three ids and no date.
        /// </summary>
        public DataTable GetRptMonthlyPurchaseBreakUp(int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptMonthlyPurchaseBreakUp " + ItemId + "," + CatId + "," + GroupId, "RptMonthlyPurchaseBreakUp");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Debit-note counterpart with the same three ids and no date.
        /// </summary>
        public DataTable GetRptMonthlyDebitNoteBreakUp(int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptMonthlyDebitNoteBreakUp " + ItemId + "," + CatId + "," + GroupId, "RptMonthlyDebitNoteBreakUp");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Credit-note counterpart with the same three ids and no date.
        /// </summary>
        public DataTable GetRptMonthlyCreditNoteBreakUp(int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptMonthlyCreditNoteBreakUp " + ItemId + "," + CatId + "," + GroupId, "RptMonthlyCreditNoteBreakUp");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Ledger-wise sales by month, sending the three ids only.
        /// </summary>
        public DataTable GetRptMonthlySalesLedgerWise(int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptMonthlySalesLedgerWise " + ItemId + "," + CatId + "," + GroupId, "RptMonthlySalesLedgerWise");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Ledger-wise purchase by month, sending the three ids only.
        /// </summary>
        public DataTable GetRptMonthlyPurchaseLedgerWise(int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptMonthlyPurchaseLedgerWise " + ItemId + "," + CatId + "," + GroupId, "RptMonthlyPurchaseLedgerWise");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Ledger-wise debit notes by month, sending the three ids only.
        /// </summary>
        public DataTable GetRptMonthlyDebitNoteLedgerWise(int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptMonthlyDebitNoteLedgerWise " + ItemId + "," + CatId + "," + GroupId, "RptMonthlyDebitNoteLedgerWise");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Ledger-wise credit notes by month, sending the three ids only.
        /// </summary>
        public DataTable GetRptMonthlyCreditNoteLedgerWise(int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptMonthlyCreditNoteLedgerWise " + ItemId + "," + CatId + "," + GroupId, "RptMonthlyCreditNoteLedgerWise");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends the two quoted dates and ItemId to RptItemLedgerStatement.
        /// </summary>
        public DataTable GetRptItemLedgerStatement(string FrmDate, string ToDate,int ItemId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptItemLedgerStatement '" + FrmDate + "','"+ToDate+"'," + ItemId.ToString(), "RptItemLedgerStatement");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// The third argument, named ItemId here, is appended after the two quoted dates for
        /// RptEmplWiseReciepts. Errors carry the class-name label form.
        /// </summary>
        public DataTable GetRptEmplWiseReciepts(string FrmDate, string ToDate, int ItemId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptEmplWiseReciepts '" + FrmDate + "','" + ToDate + "'," + ItemId.ToString(), "RptEmplWiseReciepts");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends LedgerId alone to RptGetSupplierWiseStock and reuses the "RptItemLedgerStatement"
        /// label.
        /// </summary>
        public DataTable GetRptGetSupplierWiseStock(int LedgerId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGetSupplierWiseStock " + LedgerId.ToString() , "RptItemLedgerStatement");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends the two quoted dates and the value named ItemId to RptLedgerStatement.
        /// </summary>
        public DataTable GetRptLedgerStatement(string FrmDate, string ToDate, int ItemId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptLedgerStatement '" + FrmDate + "','"+ToDate+"'," + ItemId.ToString(), "RptItemLedgerStatement");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends AsOnDate in quotes, then AreaId, RouteId and ShowCreditBal, e.g.
        /// (&lt;AsOnDate&gt;, 0, 3, 1) gives "RptGetCustomerWiseOutstanding
        /// '&lt;AsOnDate&gt;',0,3,1".
        /// </summary>
        public DataTable GetRptGetCustomerWiseOutstanding(string AsOnDate,int AreaId,int RouteId,int ShowCreditBal)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGetCustomerWiseOutstanding '" + AsOnDate + "'," + AreaId.ToString() + "," + RouteId.ToString()+","+ShowCreditBal.ToString(), "RptGetCustomerWiseOutstanding");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends the quoted AsOnDate alone to GetCashCollectionStat.
        /// </summary>
        public DataTable GetGetCashCollectionStat(string AsOnDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetCashCollectionStat '" + AsOnDate + "'", "GetCashCollectionStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Calls RptGetCustomerBillWiseOutstanding with the quoted date, AreaId and RouteId; there
        /// is no credit-balance switch here.
        /// </summary>
        public DataTable GetRptGetCustomerWiseBillOutstanding(string AsOnDate, int AreaId, int RouteId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGetCustomerBillWiseOutstanding '" + AsOnDate + "'," + AreaId.ToString() + "," + RouteId.ToString() ?? "", "RptGetCustomerBillWiseOutstanding");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Supplier counterpart with the quoted date, AreaId and RouteId, reusing the customer
        /// table label.
        /// </summary>
        public DataTable GetRptGetSupplierWiseOutstanding(string AsOnDate, int AreaId, int RouteId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGetSupplierWiseOutstanding '" + AsOnDate + "'," + AreaId.ToString() + "," + RouteId.ToString() ?? "", "RptGetCustomerWiseOutstanding");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Supplier bill-wise outstanding with the same three arguments.
        /// </summary>
        public DataTable GetRptGetSupplierBillWiseOutstanding(string AsOnDate, int AreaId, int RouteId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGetSupplierBillWiseOutstanding '" + AsOnDate + "'," + AreaId.ToString() + "," + RouteId.ToString() ?? "", "RptGetSupplierBillWiseOutstanding");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Customer bill-wise ageing with the quoted date, AreaId and RouteId.
        /// </summary>
        public DataTable GetRptGetCustomerBillWiseAgeing(string AsOnDate, int AreaId, int RouteId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGetCustomerBillWiseAgeing '" + AsOnDate + "'," + AreaId.ToString() + "," + RouteId.ToString() ?? "", "RptGetCustomerBillWiseAgeing");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Second ageing variant with the same three arguments but the procedure
        /// RptGetCustomerBillWiseAgeing2.
        /// </summary>
        public DataTable GetRptGetCustomerBillWiseAgeing2(string AsOnDate, int AreaId, int RouteId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGetCustomerBillWiseAgeing2 '" + AsOnDate + "'," + AreaId.ToString() + "," + RouteId.ToString() ?? "", "RptGetCustomerBillWiseAgeing2");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends the two quoted dates and five int switches in a fixed order: IsInterState,
        /// IsBranch, IsForm45, IsTaxExempted, AllVouchers. Swapping two arguments at a call site
        /// changes the filter silently, since all five are plain ints.
        /// </summary>
        public DataTable GetRptSaleStat(string FrmDate, string ToDate,int IsInterState,int IsBranch,int IsForm45,int IsTaxExempted,int AllVouchers)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptSalesStat '" + FrmDate + "','"+ToDate+"'," + IsInterState.ToString()+ "," + IsBranch + "," + IsForm45 + "," + IsTaxExempted + "," + AllVouchers, "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends the two quoted dates and LedgerId to RptRecieptStatLedgerWise.
        /// </summary>
        public DataTable GetRecieptStatLedgerWise(string FrmDate,string ToDate,int LedgerId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptRecieptStatLedgerWise '" + FrmDate + "','" + ToDate + "'," + LedgerId.ToString(), "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Ledger-wise sales statement with the same date-and-ledger layout.
        /// </summary>
        public DataTable GetRptSalesStatLedgerWise(string FrmDate, string ToDate, int LedgerId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptSalesStatLedgerWise '" + FrmDate + "','" + ToDate + "'," + LedgerId.ToString(), "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Ledger-wise debit-note statement with the same layout.
        /// </summary>
        public DataTable GetRptDebitNoteStatLedgerWise(string FrmDate, string ToDate, int LedgerId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptDebitNoteStatLedgerWise '" + FrmDate + "','" + ToDate + "'," + LedgerId.ToString(), "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Ledger-wise credit-note statement with the same layout.
        /// </summary>
        public DataTable GetRptCreditNoteStatLedgerWise(string FrmDate, string ToDate, int LedgerId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptCreditNoteStatLedgerWise '" + FrmDate + "','" + ToDate + "'," + LedgerId.ToString(), "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Ledger-wise payment statement with the same layout.
        /// </summary>
        public DataTable GetRptPaymentStatLedgerWise(string FrmDate, string ToDate, int LedgerId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptPaymentStatLedgerWise '" + FrmDate + "','" + ToDate + "'," + LedgerId.ToString(), "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Ledger-wise sales summary with the same layout.
        /// </summary>
        public DataTable GetRptSalesStatSummaryLedgerWise(string FrmDate, string ToDate, int LedgerId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptSalesStatSummaryLedgerWise '" + FrmDate + "','" + ToDate + "'," + LedgerId.ToString(), "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Ledger-wise purchase summary with the same layout, under the shared "RptSalesStat"
        /// label.
        /// </summary>
        public DataTable GetRptPurchaseStatSummaryLedgerWise(string FrmDate, string ToDate, int LedgerId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptPurchaseStatSummaryLedgerWise '" + FrmDate + "','" + ToDate + "'," + LedgerId.ToString(), "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        
        /// <summary>
        /// Delivery-note item status report with the two quoted dates and LedgerId.
        /// </summary>
        public DataTable GetRptDelNoteItemwiseStatusReport(string FrmDate, string ToDate, int LedgerId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptDelNoteItemwiseStatusReport '" + FrmDate + "','" + ToDate + "'," + LedgerId.ToString(), "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        
        /// <summary>
        /// Goods-receipt item status report with the two quoted dates and LedgerId.
        /// </summary>
        public DataTable GetRptGRNItemwiseStatusReport(string FrmDate, string ToDate, int LedgerId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGRNItemwiseStatusReport '" + FrmDate + "','" + ToDate + "'," + LedgerId.ToString(), "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends only the two quoted dates to RptSalesInvoiceWiseTax.
        /// </summary>
        public DataTable GetRptSalesInvoiceWiseTax(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptSalesInvoiceWiseTax '" + FrmDate + "','" + ToDate +  "'", "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Returns the invoice-level rows for the quoted date range; RptGSTSalesItemDet fetches the
        /// lines of one of them.
        /// </summary>
        public DataTable RptGSTSalesMaster(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGSTSalesMaster '" + FrmDate + "','" + ToDate + "'", "RptGSTSalesMaster");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Appends SalesId to RptGSTSalesItemDet and reuses the master's table label.
        /// </summary>
        public DataTable RptGSTSalesItemDet(int SalesId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGSTSalesItemDet " + SalesId.ToString(), "RptGSTSalesMaster");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Category-wise sales tax for the two quoted dates.
        /// </summary>
        public DataTable GetRptSalesCategoryWiseTax(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptSalesCategoryWiseTax '" + FrmDate + "','" + ToDate + "'", "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Category-wise purchase tax for the two quoted dates.
        /// </summary>
        public DataTable GetRptPurchaseCategoryWiseTax(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptPurchaseCategoryWiseTax '" + FrmDate + "','" + ToDate + "'", "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Category-wise credit-note tax for the two quoted dates.
        /// </summary>
        public DataTable GetRptCreditNoteCategoryWiseTax(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptCreditNoteCategoryWiseTax '" + FrmDate + "','" + ToDate + "'", "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Category-wise debit-note tax for the two quoted dates.
        /// </summary>
        public DataTable GetRptDebitNoteCategoryWiseTax(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptDebitNoteCategoryWiseTax '" + FrmDate + "','" + ToDate + "'", "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        
        /// <summary>
        /// Purchase invoice tax broken down by percentage for the two quoted dates.
        /// </summary>
        public DataTable GetRptPurchaseInvoiceWiseTaxPercentageWise(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptPurchaseInvoiceWiseTaxPercentageWise '" + FrmDate + "','" + ToDate  + "'", "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends the two quoted dates to RptVatClosingStk under its own table label.
        /// </summary>
        public DataTable GetRptVatClosingStk(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptVatClosingStk '" + FrmDate + "','" + ToDate + "'", "RptVatClosingStk");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sales invoice tax broken down by percentage for the two quoted dates.
        /// </summary>
        public DataTable GetRptSalesInvoiceWiseTaxPercentageWise(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptSalesInvoiceWiseTaxPercentageWise '" + FrmDate + "','" + ToDate + "'", "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Purchase invoice-wise tax for the two quoted dates.
        /// </summary>
        public DataTable GetRptPurchaseInvoiceWiseTax(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptPurchaseInvoiceWiseTax '" + FrmDate + "','" + ToDate +  "'", "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Credit-note voucher-wise tax for the two quoted dates.
        /// </summary>
        public DataTable GetRptCreditNoteVoucherWiseTax(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptCreditNoteVoucherWiseTax '" + FrmDate + "','" + ToDate + "'", "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Debit-note voucher-wise tax for the two quoted dates.
        /// </summary>
        public DataTable GetRptDebitNoteVoucherWiseTax(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptDebitNoteVoucherWiseTax '" + FrmDate + "','" + ToDate + "'", "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Summary form of GetRptSaleStat, with the same dates and five switches in the same order.
        /// </summary>
        public DataTable GetRptSalesStatSummary(string FrmDate, string ToDate, int IsInterState, int IsBranch, int IsForm45, int IsTaxExempted, int AllVouchers)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptSalesStatSummary '" + FrmDate + "','"+ToDate+"'," + IsInterState.ToString()+ "," + IsBranch + "," + IsForm45 + "," + IsTaxExempted + "," + AllVouchers, "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends the two quoted dates to RptStockJournalStat.
        /// </summary>
        public DataTable GetRptStockJournalStat(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptStockJournalStat '" + FrmDate + "','" + ToDate + "'", "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends the two quoted dates to RptJournalStat under its own label.
        /// </summary>
        public DataTable GetRptJournalStat(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptJournalStat '" + FrmDate + "','" + ToDate + "'", "RptJournalStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Purchase statement with the same dates and five switches as GetRptSaleStat.
        /// </summary>
        public DataTable GetRptPurchaseStat(string FrmDate, string ToDate, int IsInterState, int IsBranch, int IsForm45, int IsTaxExempted, int AllVouchers)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptPurchaseStat '" + FrmDate + "','"+ToDate+"'," + IsInterState.ToString() + "," + IsBranch + "," + IsForm45 + "," + IsTaxExempted + "," + AllVouchers, "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Ledger-wise purchase statement, labelled "RptPurchaseStat" where most siblings use
        /// "RptSalesStat".
        /// </summary>
        public DataTable GetRptPurchaseStatLedgerWise(string FrmDate, string ToDate, int LedgerId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptPurchaseStatLedgerWise '" + FrmDate + "','" + ToDate + "'," + LedgerId.ToString(), "RptPurchaseStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Purchase summary with the dates and five switches in GetRptSaleStat's order.
        /// </summary>
        public DataTable GetRptPurchaseStatSummary(string FrmDate, string ToDate,int IsInterState,int IsBranch,int IsForm45,int IsTaxExempted,int AllVouchers)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptPurchaseStatSummary '" + FrmDate + "','"+ToDate+"'," + IsInterState.ToString() + "," + IsBranch + "," + IsForm45 + "," + IsTaxExempted + "," + AllVouchers, "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Calls RptCreditNoteStat with the dates and five switches.
        /// </summary>
        public DataTable GetRptCreditNoteStatStat(string FrmDate, string ToDate, int IsInterState, int IsBranch, int IsForm45, int IsTaxExempted, int AllVouchers)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptCreditNoteStat '" + FrmDate + "','" + ToDate + "'," + IsInterState.ToString() + "," + IsBranch + "," + IsForm45 + "," + IsTaxExempted + "," + AllVouchers, "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Calls RptDebitNoteStat with the dates and five switches.
        /// </summary>
        public DataTable GetRptDebitNoteStat(string FrmDate, string ToDate, int IsInterState, int IsBranch, int IsForm45, int IsTaxExempted, int AllVouchers)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptDebitNoteStat '" + FrmDate + "','" + ToDate + "'," + IsInterState.ToString() + "," + IsBranch + "," + IsForm45 + "," + IsTaxExempted + "," + AllVouchers, "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Calls RptRecieptStat with the dates and five switches.
        /// </summary>
        public DataTable GetRptRecieptStat(string FrmDate, string ToDate, int IsInterState, int IsBranch, int IsForm45, int IsTaxExempted, int AllVouchers)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptRecieptStat '" + FrmDate + "','" + ToDate + "'," + IsInterState.ToString() + "," + IsBranch + "," + IsForm45 + "," + IsTaxExempted + "," + AllVouchers, "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends the two quoted dates to RptDayBook.
        /// </summary>
        public DataTable GetRptDayBook(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptDayBook '" + FrmDate + "','" + ToDate + "'", "RptDayBook");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Summary day book for the same quoted dates, reusing the "RptDayBook" label.
        /// </summary>
        public DataTable GetRptDayBookSum(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptDayBookSum '" + FrmDate + "','" + ToDate + "'", "RptDayBook");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends the two quoted dates to RptCatwizeSalDelIncentive.
        /// </summary>
        public DataTable GetRptCatwizeSalDelIncentive(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptCatwizeSalDelIncentive '" + FrmDate + "','" + ToDate + "'", "RptCatwizeSalDelIncentive");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Bill-wise form of the incentive report with the same dates.
        /// </summary>
        public DataTable GetRptCatwizeSalDelIncentiveBillWise(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptCatwizeSalDelIncentiveBillWise '" + FrmDate + "','" + ToDate + "'", "RptCatwizeSalDelIncentive");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends the two quoted dates to RptCashBook.
        /// </summary>
        public DataTable GetRptCashBook(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptCashBook '" + FrmDate + "','" + ToDate + "'", "RptCashBook");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends the two quoted dates to RptGetEmployeeCashSatement.
        /// </summary>
        public DataTable GetRptGetEmployeeCashSatement(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGetEmployeeCashSatement '" + FrmDate + "','" + ToDate + "'", "RptGetEmployeeCashSatement");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends the two quoted dates to RptConsolidatedLedgerStatement.
        /// </summary>
        public DataTable GetRptConsolidatedLedgerStatement(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptConsolidatedLedgerStatement '" + FrmDate + "','" + ToDate + "'", "RptConsolidatedLedgerStatement");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Ledger transaction totals for the quoted range, under the consolidated-statement label.
        /// </summary>
        public DataTable GetRptGetLedgerTransSum(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGetLedgerTransSum '" + FrmDate + "','" + ToDate + "'", "RptConsolidatedLedgerStatement");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// The trial balance takes only ToDate, in quotes.
        /// </summary>
        public DataTable GetRptGetTrial(string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGetTrial '" + ToDate + "'", "RptGetTrial");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Summary trial balance, also taking only the quoted ToDate.
        /// </summary>
        public DataTable GetRptGetTrialSummary(string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGetTrialSummary '" + ToDate + "'", "RptGetTrial");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends three quoted strings: the two dates and RPType. RPType is passed through as text,
        /// so its accepted values are whatever RptGetBalanceSheet checks.
        /// </summary>
        public DataTable GetRptGetBalanceSheet(string FrmDate, string ToDate,string RPType)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGetBalanceSheet '" + FrmDate + "','"+ToDate+"','"+RPType+"'", "RptGetBalanceSheet");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Payment statement with the dates and five switches in GetRptSaleStat's order.
        /// </summary>
        public DataTable GetRptPaymentStat(string FrmDate, string ToDate, int IsInterState, int IsBranch, int IsForm45, int IsTaxExempted, int AllVouchers)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptPaymentStat '" + FrmDate + "','" + ToDate + "'," + IsInterState.ToString() + "," + IsBranch + "," + IsForm45 + "," + IsTaxExempted + "," + AllVouchers, "RptSalesStat");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends the two quoted dates, AreaId and RouteId to RptGetNonBilledCustomers.
        /// </summary>
        public DataTable GetRptGetNonBilledCustomers(string FrmDate, string ToDate, int AreaId, int RouteId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGetNonBilledCustomers '" + FrmDate + "','" + ToDate + "'," + AreaId.ToString() + "," + RouteId.ToString(), "RptGetNonBilledCustomers");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Route-wise retailer collection with the same dates, AreaId and RouteId.
        /// </summary>
        public DataTable GetRptGetRoutwiseWiseRetailerCollection(string FrmDate, string ToDate, int AreaId, int RouteId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGetRoutwiseWiseRetailerCollection '" + FrmDate + "','" + ToDate + "'," + AreaId.ToString() + "," + RouteId.ToString(), "RptGetNonBilledCustomers");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Route-wise collection summary with the same four arguments.
        /// </summary>
        public DataTable GetRptGetRoutwiseWiseCollectionSummary(string FrmDate, string ToDate, int AreaId, int RouteId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGetRoutwiseWiseCollectionSummary '" + FrmDate + "','" + ToDate + "'," + AreaId.ToString() + "," + RouteId.ToString(), "RptGetNonBilledCustomers");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Bill-wise profitability with the two dates, AreaId and RouteId.
        /// </summary>
        public DataTable GetRptGetBillWiseProfitablity(string FrmDate, string ToDate, int AreaId, int RouteId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGetBillWiseProfitablity '" + FrmDate + "','" + ToDate + "'," + AreaId.ToString() + "," + RouteId.ToString(), "RptGetNonBilledCustomers");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Day-wise profitability with the same four arguments.
        /// </summary>
        public DataTable GetRptGetDayWiseProfitablity(string FrmDate, string ToDate, int AreaId, int RouteId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGetDayWiseProfitablity '" + FrmDate + "','" + ToDate + "'," + AreaId.ToString() + "," + RouteId.ToString(), "RptGetNonBilledCustomers");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Customer net sales by item with the two dates, AreaId and RouteId, into its own table
        /// label.
        /// </summary>
        public DataTable GetRptCustomerNetSalesItemWise(string FrmDate, string ToDate, int AreaId, int RouteId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptCustomerNetSalesItemWise '" + FrmDate + "','" + ToDate + "'," + AreaId.ToString() + "," + RouteId.ToString(), "RptCustomerNetSalesItemWise");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Customer net sales with outstanding, with the same four arguments.
        /// </summary>
        public DataTable GetRptCustomerNetSalesAndOutStanding(string FrmDate, string ToDate, int AreaId, int RouteId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptCustomerNetSalesAndOutStanding '" + FrmDate + "','" + ToDate + "'," + AreaId.ToString() + "," + RouteId.ToString(), "RptCustomerNetSalesAndOutStanding");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends only the two quoted dates to RptSupplierWisePurchaseStatement.
        /// </summary>
        public DataTable GetRptSupplierWisePurchaseStatement(string FrmDate, string ToDate)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptSupplierWisePurchaseStatement '" + FrmDate + "','"+ToDate+"'", "RptGetNonBilledCustomers");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Item-wise profitability filtered by CatId and GroupId after the two quoted dates.
        /// </summary>
        public DataTable GetRptGetItemWiseProfitablity(string FrmDate, string ToDate, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGetItemWiseProfitablity '" + FrmDate + "','" + ToDate + "'," + CatId.ToString() + "," + GroupId.ToString(), "RptGetNonBilledCustomers");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Items with no billing in the range, filtered by CatId and GroupId.
        /// </summary>
        public DataTable GetRptGetNonBilledItems(string FrmDate, string ToDate, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGetNonBilledItems '" + FrmDate + "','" + ToDate + "'," + CatId.ToString() + "," + GroupId.ToString(), "RptGetNonBilledCustomers");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// RptStockSummary receives ToDate in quotes followed by ItemId, CatId and GroupId. FrmDate
        /// is not placed in the batch.
        /// </summary>
        public DataTable GetRptStockSummary(string FrmDate, string ToDate, int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptStockSummary '" + ToDate + "'," + ItemId.ToString() + "," + CatId.ToString() + "," + GroupId.ToString(), "RptStockSummary");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }

        /// <summary>
        /// Sends FrmDate, ToDate, ItemId, CatId and GroupId to RptItemWiseStockTransfer.
        /// ToDate.ToString() on a string returns the same text.
        /// </summary>
        public DataTable GetRptItemWiseStockTransfer(string FrmDate, string ToDate, int ItemId, int CatId, int GroupId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptItemWiseStockTransfer '" + FrmDate + "','" + ToDate.ToString() + "'," + ItemId.ToString() + "," + CatId.ToString() + "," + GroupId.ToString(), "RptStockSummary");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs GetItemsDefinitionData with no arguments.
        /// </summary>
        public DataTable GetItemsDefinitionData()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetItemsDefinitionData", "GetItemsDefinitionData");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Runs GetLedgerMasterDet with no arguments, reusing the items-definition table label.
        /// </summary>
        public DataTable GetLedgerssDefinitionData()
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetLedgerMasterDet", "GetItemsDefinitionData");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Dates go in quotes, and the two bools become 1 or 0, e.g. IsDamaged true and IsFree
        /// false give "...,1,0,0,0" with default CatId and GroupId. Convert.ToInt32 on the int
        /// arguments returns them unchanged.
        /// </summary>
        public DataTable GetRptStockFlow(string FrmDate, string ToDate, bool IsDamaged, bool IsFree, int CatId=0, int GroupId=0)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptStockFlow '" + FrmDate + "','" + ToDate + "'," + Convert.ToInt32(IsDamaged).ToString() + "," + Convert.ToInt32(IsFree).ToString() + "," + Convert.ToInt32(CatId).ToString() + "," + Convert.ToInt32(GroupId).ToString()  ?? "", "RptStockReport");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Same layout as GetRptStockFlow with GodownId appended last. The spaces around that comma
        /// are ignored by the server, and GodownId 0 is sent as 0.
        /// </summary>
        public DataTable GetRptStockFlowGodownWise(string FrmDate, string ToDate, bool IsDamaged, bool IsFree, int CatId = 0, int GroupId = 0, int GodownId = 0)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptStockFlowGodownWise '" + FrmDate + "','" + ToDate + "'," + Convert.ToInt32(IsDamaged).ToString() + "," + Convert.ToInt32(IsFree).ToString() + "," + Convert.ToInt32(CatId).ToString() + "," + Convert.ToInt32(GroupId).ToString() + " , " + GodownId.ToString() ?? "", "RptStockReport");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Appends PlistId, default 1, to GetItemListWithPrice.
        /// </summary>
        public DataTable GetItemListWithPrice(int PlistId=1)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetItemListWithPrice "+PlistId.ToString() ?? "", "GetItemListWithPrice");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// The batch order is ItemId, PlistId, Mrp, which differs from the method's parameter
        /// order. For example (2, 5, 25.5) gives "GetItemMRPWiseListRate 5,2,25.5".
        /// </summary>
        public DataTable GetItemMRPWiseListRate(int PlistId,int ItemId,double Mrp)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetItemMRPWiseListRate " + ItemId.ToString() + "," + PlistId.ToString() + "," + Mrp.ToString() , "GetItemMRPWiseListRate");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        
        /// <summary>
        /// Month-wise profit and loss comparison with three quoted strings: both dates and RPType.
        /// </summary>
        public DataTable GetRptGetPLMonthWiseComparison(string FrmDate, string ToDate, string RPType)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGetPLMonthWiseComparison '" + FrmDate + "','" + ToDate + "','" + RPType + "'", "RptGetBalanceSheet");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Summary form of the month-wise comparison, with the same three quoted strings.
        /// </summary>
        public DataTable GetRptGetPLMonthWiseComparisonSummary(string FrmDate, string ToDate, string RPType)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("RptGetPLMonthWiseComparisonSummary '" + FrmDate + "','" + ToDate + "','" + RPType + "'", "RptGetBalanceSheet");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Sends LedgerId then ItemId, both long, to GetItemBillingHistory.
        /// </summary>
        public DataTable GetItemBillingHistory(long LedgerId, long ItemId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetItemBillingHistory " + LedgerId + "," + ItemId, "RptGetBalanceSheet");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Appends ItemId to GetMrpWiseStock. Errors carry the class-name label form.
        /// </summary>
        public DataTable GetMrpWiseStock(long ItemId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetMrpWiseStock " + ItemId , "GetMrpWiseStock");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            return ResTable;
        }
        /// <summary>
        /// This overload sends only ItemId. The overload below binds ItemId and GodownId as
        /// parameters to the same procedure name.
        /// </summary>
        public DataTable GetItemBatchWiseStock(long ItemId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetItemBatchWiseStock " + ItemId, "GetItemBatchWiseStock");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            return ResTable;
        }
        /// <summary>
        /// Batch-wise stock of an item in one godown (retail touch screen).
        /// </summary>
        public DataTable GetItemBatchWiseStock(long ItemId, int GodownId)
        {
            // ItemId and GodownId travel as the bound parameters @ItemId and @GodownId rather than
            // as text.
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetItemBatchWiseStock @ItemId,@GodownId", "GetItemBatchWiseStock", new SqlParameter("@ItemId", ItemId), new SqlParameter("@GodownId", GodownId));
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            return ResTable;
        }
        /// <summary>
        /// The customer holding a privilege card, with the card's points balance and point value.
        /// </summary>
        public DataTable GetCustomerPrivilageInfo(string CardNumber)
        {
            // CardNumber is sent as @CardNumber, with null replaced by "" so the parameter is
            // still sent.
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetCustomerPrivilageInfo @CardNumber", "GetCustomerPrivilageInfo", new SqlParameter("@CardNumber", CardNumber ?? ""));
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            return ResTable;
        }
        /// <summary>
        /// Pending sales-order lines up to a date (MM/dd/yyyy), of one customer when CustWise is set.
        /// </summary>
        public DataTable GetPendingSalesOrderDayCustItemWise(string BillDate, int LedgerId, bool CustWise)
        {
            // The three values are bound as @BillDate, @LedgerId and @CustWise. CustWise is a
            // bool, so SqlClient infers a bit parameter carrying 1 or 0. A null BillDate is sent
            // as "".
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetPendingSalesOrderDayCustItemWise @BillDate,@LedgerId,@CustWise", "PendingSalesOrderItems", new SqlParameter("@BillDate", BillDate ?? ""), new SqlParameter("@LedgerId", LedgerId), new SqlParameter("@CustWise", CustWise));
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            return ResTable;
        }
        /// <summary>
        /// Full line details of the given sales-order lines (SalesOrderItemUID list).
        /// </summary>
        public DataTable GetSalesOrderItemDetOrderItemWise(List<int> OrderItemLst)
        {
            // Sends the order-line ids as a dbo.IdListType table-valued parameter named @ItemDet,
            // the same way the pending-GRN lookup does. An empty list sends no rows, and a null
            // list throws in the foreach and ends in the catch.
            DataTable ResTable = new DataTable();
            try
            {
                DataTable tblDet = new DataTable();
                tblDet.Columns.Add("Id", typeof(long));
                foreach (int Id in OrderItemLst)
                {
                    // Rows.Add with one value fills the single Id column. The cast to long matches
                    // the column's declared type.
                    tblDet.Rows.Add((long)Id);
                }
                SqlCommand command = new SqlCommand();
                command.CommandText = "GetSalesOrderItemDetOrderItemWise";
                command.CommandType = System.Data.CommandType.StoredProcedure;
                // Direction is not set, so it stays at Input, the SqlParameter default.
                SqlParameter param = new SqlParameter("@ItemDet", System.Data.SqlDbType.Structured);
                param.TypeName = "dbo.IdListType";
                param.Value = tblDet;
                command.Parameters.Add(param);
                ResTable = GetDataWithCmd(command, "SalesOrderItemDet");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            return ResTable;
        }

        /// <summary>
        /// Sends LedgerId then ItemId to GetItemPurchaseHistory under the shared balance-sheet
        /// label.
        /// </summary>
        public DataTable GetItemPurchaseHistory(long LedgerId, long ItemId)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetItemPurchaseHistory " + LedgerId + "," + ItemId, "RptGetBalanceSheet");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }

        /// <summary>
        /// Sends Series in quotes, then the from and to voucher numbers, e.g. ("A", 10, 20) gives
        /// "GetBillIdListToPrint 'A',10,20". The result is the list of ids to feed into the Prn
        /// methods.
        /// </summary>
        public DataTable GetBillIdListToPrint(string Series, long FromVno,long ToVno)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetBillIdListToPrint '" + Series + "'," + FromVno+","+ToVno, "RptGetBalanceSheet");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Delivery-note counterpart with the same series and voucher-range layout.
        /// </summary>
        public DataTable GetDlNoteIdListToPrint(string Series, long FromVno, long ToVno)
        {
            DataTable ResTable = new DataTable();
            try
            {
                ResTable = GetData("GetDlNoteIdListToPrint '" + Series + "'," + FromVno + "," + ToVno, "RptGetBalanceSheet");
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResTable;
        }
        /// <summary>
        /// Fills a SalesBillSMSData from the last row of SMSBillDet for SalesId, trimming each
        /// column. BalAmt goes into OutStanding, Mobile into PartyPhoneNo and LedgerName into
        /// PartyName. With no row or an error, every field stays "".
        /// </summary>
        public SalesBillSMSData GetSMSInfoSales(int SalesId)
        {
            SalesBillSMSData ResData;
            DataTable ResTable = new DataTable();
            // The struct local is declared without new, so every field must be definitely assigned
            // before it is returned. These defaults also become the result when the query returns
            // nothing.
            ResData.BillType = "";
            ResData.Amount = "";
            ResData.BillNumber = "";
            ResData.OutStanding = "";
            ResData.PartyPhoneNo = "";
            ResData.PartyName = "";
            ResData.BillDate = "";
            try
            {
                ResTable = GetData("SMSBillDet " + SalesId.ToString(), "SMSInfoSales");
                if (ResTable.Rows.Count > 0)
                {
                    foreach (DataRow Item in ResTable.Rows)
                    {
                        ResData.BillType = Item["BillType"].ToString().Trim();
                        ResData.Amount = Item["Amount"].ToString().Trim();
                        ResData.BillNumber = Item["BillNumber"].ToString().Trim();
                        ResData.OutStanding = Item["BalAmt"].ToString().Trim();
                        ResData.PartyPhoneNo = Item["Mobile"].ToString().Trim();
                        ResData.PartyName = Item["LedgerName"].ToString().Trim();
                        ResData.BillDate = Item["BillDate"].ToString().Trim();
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResData;
        }
        /// <summary>
        /// Fills a ReceiptSMSData from the last row that SMSRecptDet returns for the value passed
        /// as SalesId. RecptNumber maps to ReceiptNumber and BalAmt to OutStanding. Every field
        /// stays "" when nothing comes back.
        /// </summary>
        public ReceiptSMSData GetSMSInfoReceipt(int SalesId)
        {
            ReceiptSMSData ResData;
            DataTable ResTable = new DataTable();
            // As in GetSMSInfoSales, all six fields are set up front, because a struct local
            // declared without new must be fully assigned before it can be returned.
            ResData.PaymentType = "";
            ResData.Amount = "";
            ResData.ReceiptNumber = "";
            ResData.OutStanding = "";
            ResData.PartyPhoneNo = "";
            ResData.PartyName = "";
            try
            {
                ResTable = GetData("SMSRecptDet " + SalesId.ToString(), "SMSInfoReceipt");
                if (ResTable.Rows.Count > 0)
                {
                    foreach (DataRow Item in ResTable.Rows)
                    {
                        ResData.PaymentType = Item["PaymentType"].ToString().Trim();
                        ResData.Amount = Item["Amount"].ToString().Trim();
                        ResData.ReceiptNumber = Item["RecptNumber"].ToString().Trim();
                        ResData.OutStanding = Item["BalAmt"].ToString().Trim();
                        ResData.PartyPhoneNo = Item["Mobile"].ToString().Trim();
                        ResData.PartyName = Item["LedgerName"].ToString().Trim();
                    }
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
            return ResData;
        }
    }
}
