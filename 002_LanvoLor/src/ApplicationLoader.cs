/*
 * Checks and prepares the SQL Server databases the application needs at start-up, then reads and
 * writes the company rows ("books") kept in the central Horizon catalog. AppLoader tests the
 * server and makes sure the Horizon catalog exists. It also ensures the mCompany and mState
 * tables, the RestoreDb2005 procedure and the HORIZONModelDb template, upgrades an older mCompany,
 * and returns the firm count. SaveCompany creates, updates or drops a book database and its
 * mCompany row, and builds new books from script files placed beside the program. Restore,
 * validation and migration methods work on those book databases. Database work opens a new
 * short-lived connection per call with the fixed SQL login, and most methods log their errors and
 * return a fallback value.
 */
using System;
using System.Data;
using System.Linq;
using System.IO;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;
using System.Data.SqlClient;

namespace LanvoLor
{
    /// <summary>
    /// Its only state is the helper fields below. The query methods need the Horizon catalog, its
    /// tables and the master procedure that AppLoader creates, so AppLoader has to have run against
    /// the same server first.
    /// </summary>
    class ApplicationLoader
    {
        /// <summary>
        /// Helper used to read the configuration, log errors and derive list names; the error
        /// handlers of RetValInfo, UpdateCompanyInfo, DeleteCompanyInfo and SaveCompany create
        /// their own HUtil instead of using this one.
        /// </summary>
        HUtil Util = new HUtil();
        string DbName = string.Empty;
        
        /// <summary>
        /// Returns the number of company rows when both the Horizon catalog and mCompany already
        /// existed, and 0 on every other path, including first installs and errors. For example, a
        /// server holding three books returns 3, while a server where mCompany or the catalog had
        /// to be created returns 0.
        /// </summary>
        public int AppLoader()
        {
            int SaveMode = 0;
            
            string ServerName = string.Empty;
            string InstallType = string.Empty;
            try
            {
                Util.readconfig();
                
                ServerName = HorizonMainClass.SftInfo.ServerName;

                DataStructs.SoftwareInfo ConfigServDet = HorizonMainClass.SftInfo;
                
                // Everything below depends on this check; chkServer logs its own error before
                // returning false, and the else branch then stops the application.
                if (chkServer(ServerName))
                { 
                    // HORIZONModelDb is ensured first on every start that reaches the server.
                    // CreateModelDb returns at once when that database exists, so the second call
                    // in the first-install branch only repeats the lookup.
                    CreateModelDb(ServerName);

                    if (chkAppDatabase(ServerName))
                    {
                        if (chkAppCmpTbl(ServerName))
                        {
                            // A count of 0 means mCompany has no GSTIN column, so the table is
                            // rebuilt with the newer columns. ChkForGSTFlds also returns 0 when
                            // its query fails, which leads to the same rebuild.
                            if (ChkForGSTFlds(ServerName) == 0)
                                GSTAlteration(ServerName);

                            // mState is created and seeded only when it is missing, so a catalog
                            // that already has state rows never gets them a second time.
                            if (!chkStateTbl(ServerName))
                            {
                                CreateStateTble(ServerName);
                                LoadStateTbleValues(ServerName);
                            }

                            // The firm count becomes the return value; NoOfFirms gives 0 if its
                            // query fails, the same as an empty table.
                            SaveMode = NoOfFirms(ServerName);
                        }
                        else
                        {
                            // The catalog exists but mCompany does not, so the tables are created
                            // and the states seeded. RestoreDb2005 is created only in the
                            // first-install branch below.
                            CreateAppCmpTble(ServerName);
                            CreateStateTble(ServerName);
                            LoadStateTbleValues(ServerName);
                            SaveMode = 0;

                        }
                    }
                    else
                    {
                        // First install. The order is needed: the tables need the catalog, the
                        // state rows need mState, and the procedure goes into master so that
                        // RestoreBackUp can call it from there.
                        CreateAppDatabase(ServerName);
                        CreateAppCmpTble(ServerName);
                        CreateStateTble(ServerName);
                        LoadStateTbleValues(ServerName);
                        CreateRestoreDbProc(ServerName);

                        CreateModelDb(ServerName);
                        SaveMode = 0;
                    }
                   

                   
                }
                else
                {
                    // With no reachable server the user is told and the application is asked to
                    // shut down. The method still goes on to set the connection string and return
                    // 0.
                    MessageBox.Show("Server Not Found");

                    System.Windows.Application.Current.Shutdown();
                }
            }
            catch (Exception ex)
            {
                // Any exception that escapes the steps above ends up here, logged with class and
                // method name, and the application is shut down. This includes a failed CREATE
                // DATABASE in CreateModelDb, which has no handler of its own.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);
                SaveMode = 0;
                System.Windows.Application.Current.Shutdown();

            }
            // The shared connection string for the Horizon catalog of the configured server is set
            // on every path out of the try block, on success and on failure alike.
            HorizonMainClass.CnString = "Data Source=" + ServerName + "; User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Horizon;";
            return SaveMode;
        }
        
        /// <summary>
        /// Reachability test. It returns true only when a connection to master opens; any failure,
        /// such as an unknown server name or a refused login, is logged and gives false.
        /// </summary>
        protected Boolean chkServer(string ServerName)
        {
            Boolean blServer = false;
            try 
	        {
                // master is present on every SQL Server instance, so opening it tests the server
                // and the login without needing the application catalog to exist yet.
                using (SqlConnection storeconnection = new SqlConnection("Data Source=" + ServerName + "; User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Master;"))
                {
                    storeconnection.Open();
                    blServer = true;

                    
                }
	        }
	        catch (Exception ex)
	        {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);
                blServer = false;
	        }
            return blServer;
        } 
        
        /// <summary>
        /// Looks the Horizon catalog up in sys.databases through master, so the check works before
        /// the catalog exists. A failure to connect also gives false, which sends AppLoader down
        /// the create-everything branch.
        /// </summary>
        protected Boolean chkAppDatabase(string ServerName)
        {
            
            Boolean blAppDatabase = false;
            
	        try 
	        {
                using (SqlConnection storeconnection = new SqlConnection("Data Source=" + ServerName + "; User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Master;"))
                {
                    storeconnection.Open();
                    string StrSql = "SELECT count(*) FROM sys.databases WHERE name = N'Horizon'";

                    SqlCommand ObjCmd = new SqlCommand();
                    ObjCmd.CommandText = StrSql;
                    ObjCmd.CommandType = CommandType.Text;
                    ObjCmd.Connection = storeconnection;

                    // COUNT(*) always returns one int row, so the cast cannot meet a null here; 0
                    // means no database of that name.
                    if ((Int32)ObjCmd.ExecuteScalar() == 0)
                    {
                        blAppDatabase = false;
                    }
                    else
                    {
                        blAppDatabase = true;
                    }

                }
	        }
	        catch (Exception ex )
	        {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);
                blAppDatabase = false;
	        }

            return blAppDatabase;
        }

        protected Boolean chkDbName(string ServerName,string DbName)
        {

            Boolean blAppDatabase = false;
	        try 
	        {
                using (SqlConnection storeconnection = new SqlConnection("Data Source=" + ServerName + "; User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Master;"))
                {
                    storeconnection.Open();
                    string StrSql = "SELECT count(*) FROM sys.databases WHERE name = @p0";

                    SqlCommand ObjCmd = new SqlCommand();
                    ObjCmd.CommandText = StrSql;
                    ObjCmd.CommandType = CommandType.Text;
                    ObjCmd.Connection = storeconnection;
                    AddParams(ObjCmd, DbName);
                    
                    if ((Int32)ObjCmd.ExecuteScalar() == 0)
                    {
                        blAppDatabase = false;
                    }
                    else
                    {
                        blAppDatabase = true;
                    }

                }
	        }
	        catch (Exception ex )
	        {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);
                blAppDatabase = false;
	        }

	        return blAppDatabase;
        }
        
        /// <summary>
        /// Counts only a user table (type U) named dbo.mCompany in the Horizon catalog; a view of
        /// that name does not count. If the catalog is missing, the connection fails and false is
        /// returned.
        /// </summary>
        protected Boolean chkAppCmpTbl(string ServerName)
        {
            Boolean blTableExists = false;
	        try 
	        {
                using (SqlConnection storeconnection = new SqlConnection("Data Source=" + ServerName + "; User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Horizon;"))
                {
                    storeconnection.Open();
                    string StrSql = "SELECT COUNT(*) FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[mCompany]') AND type in (N'U')";

                    SqlCommand ObjCmd = new SqlCommand();
                    ObjCmd.CommandText = StrSql;
                    ObjCmd.CommandType = CommandType.Text;
                    ObjCmd.Connection = storeconnection;

                    if ((int)ObjCmd.ExecuteScalar() == 0)
                    {
                        blTableExists = false;
                    }
                    else
                    {
                        blTableExists = true;
                    }

                }
	        }
	        catch (Exception ex )
	        {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);
                blTableExists = false;
	        }
            return blTableExists;
        }


        /// <summary>
        /// Same test as chkAppCmpTbl, applied to dbo.mState; AppLoader uses the result to decide
        /// whether the state table must be created and seeded.
        /// </summary>
        protected Boolean chkStateTbl(string ServerName)
        {
            Boolean blTableExists = false;
            try
            {
                using (SqlConnection storeconnection = new SqlConnection("Data Source=" + ServerName + "; User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Horizon;"))
                {
                    storeconnection.Open();
                    string StrSql = "SELECT COUNT(*) FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[mState]') AND type in (N'U')";

                    SqlCommand ObjCmd = new SqlCommand();
                    ObjCmd.CommandText = StrSql;
                    ObjCmd.CommandType = CommandType.Text;
                    ObjCmd.Connection = storeconnection;

                    if ((int)ObjCmd.ExecuteScalar() == 0)
                    {
                        blTableExists = false;
                    }
                    else
                    {
                        blTableExists = true;
                    }

                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);
                blTableExists = false;
            }
            return blTableExists;
        }

        /// <summary>
        /// Cheking whether more than one firm exists
        /// </summary>
        /// <param name="ServerName"></param>
        /// <returns>(Int32) Record count</returns>
        protected int NoOfFirms(string ServerName)
        {
            
            // Returns the raw row count of mcompany, one per book, for example 2 for two books.
            // AppLoader uses the number directly as its return value, and 0 stands both for an
            // empty table and for a failed query.
            int intNofFirms = 0;
	        try 
	        {
                using (SqlConnection storeconnection = new SqlConnection("Data Source=" + ServerName + "; User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Horizon;"))
                {
                    storeconnection.Open();
                    string StrSql = "SELECT COUNT(*) FROM mcompany";

                    SqlCommand ObjCmd = new SqlCommand();
                    ObjCmd.CommandText = StrSql;
                    ObjCmd.CommandType = CommandType.Text;
                    ObjCmd.Connection = storeconnection;
                    
                    intNofFirms = (int)ObjCmd.ExecuteScalar();

                }
	        }
	         catch (Exception ex )
	        {
                 Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);
	        }
	        return intNofFirms;
        }
 
        /// <summary>
        /// Returns how many columns named GSTIN the mCompany table has: 1 once the newer layout is
        /// in place and 0 before it. A failed query also returns 0.
        /// </summary>
        protected int ChkForGSTFlds(string ServerName)
        {

            int intNofFirms = 0;
            try
            {
                using (SqlConnection storeconnection = new SqlConnection("Data Source=" + ServerName + "; User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Horizon;"))
                {
                    storeconnection.Open();
                    // The table and column are matched by name in INFORMATION_SCHEMA.COLUMNS, so
                    // the count works without reading any mCompany row.
                    string StrSql = "SELECT COUNT(*) FROM   INFORMATION_SCHEMA.COLUMNS WHERE  TABLE_NAME = 'mCompany' AND COLUMN_NAME = 'GSTIN'";

                    SqlCommand ObjCmd = new SqlCommand();
                    ObjCmd.CommandText = StrSql;
                    ObjCmd.CommandType = CommandType.Text;
                    ObjCmd.Connection = storeconnection;

                    intNofFirms = (int)ObjCmd.ExecuteScalar();

                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);
            }
            return intNofFirms;
        }

        /// <summary>
        /// Upgrades an existing mCompany in place. It builds a copy with the GSTIN, StateCode,
        /// StateName and StateId columns, copies the rows, drops the old table and renames the
        /// copy. The whole script goes to the server as one command text, and a failure is only
        /// logged.
        /// </summary>
        protected void GSTAlteration(string ServerName)
        {
            try
            {
                string l_Newline = System.Environment.NewLine;
                string Sql_Query = "";
                // The first transaction only sets session options for the statements that follow
                // in the same command. The table rebuild is in the second transaction.
                Sql_Query = Sql_Query + "BEGIN TRANSACTION; " + l_Newline;
                Sql_Query = Sql_Query + "SET QUOTED_IDENTIFIER ON; " + l_Newline;
                Sql_Query = Sql_Query + "SET ARITHABORT ON; ";
                Sql_Query = Sql_Query + "SET NUMERIC_ROUNDABORT OFF; " + l_Newline; ;
                Sql_Query = Sql_Query + "SET CONCAT_NULL_YIELDS_NULL ON; " + l_Newline;
                Sql_Query = Sql_Query + "SET ANSI_NULLS ON; " + l_Newline;
                Sql_Query = Sql_Query + "SET ANSI_PADDING ON; " + l_Newline;
                Sql_Query = Sql_Query + "SET ANSI_WARNINGS ON; " + l_Newline;
                Sql_Query = Sql_Query + "COMMIT; " + l_Newline;
                Sql_Query = Sql_Query + "BEGIN TRANSACTION; " + l_Newline;
                Sql_Query = Sql_Query + "CREATE TABLE dbo.Tmp_mCompany " + l_Newline;
                Sql_Query = Sql_Query + "( " + l_Newline;
                Sql_Query = Sql_Query + "Id int NOT NULL IDENTITY(1, 1), " + l_Newline;
                Sql_Query = Sql_Query + "Company nvarchar(50) NOT NULL, " + l_Newline;
                Sql_Query = Sql_Query + "FirmName nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "DoorNo nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "Street nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "City nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "District nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "State nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "Country nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "PinCode nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "Phone1 nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "Phone2 nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "Phone3 nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "Fax nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "Email nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "WebSite nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "TIN nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "CST nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "FlicNo nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "DlicNo nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "ExciseRegNo nvarchar(50) NULL, " + l_Newline;
                // The new columns are NOT NULL with defaults, because the copied rows supply no
                // value for them. Text columns get '' and StateId gets 1, the StateId of the first
                // seeded mState row.
                Sql_Query = Sql_Query + "GSTIN nvarchar(20) NOT NULL DEFAULT '', " + l_Newline;
                Sql_Query = Sql_Query + "StateCode nvarchar(20) NOT NULL DEFAULT '', " + l_Newline;
                Sql_Query = Sql_Query + "StateName nvarchar(100) NOT NULL DEFAULT '', " + l_Newline;
                Sql_Query = Sql_Query + "StateId int NOT NULL DEFAULT 1, " + l_Newline;
                Sql_Query = Sql_Query + "ListName nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "DbName nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "TallySyncName nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "FinYearBegining date NULL, " + l_Newline;
                Sql_Query = Sql_Query + "BooksFromDate date NULL, " + l_Newline;
                Sql_Query = Sql_Query + "FinYrCd int NULL, " + l_Newline;
                Sql_Query = Sql_Query + "DatabaseVersion nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "ExecutableVersion nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "LastUpdateDate date NULL, " + l_Newline;
                Sql_Query = Sql_Query + "FldMaxlicencekey nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "FldMaxcustomerIdentification nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "FldMaxwebserviceAddress nvarchar(50) NULL, " + l_Newline;
                Sql_Query = Sql_Query + "FldMaxDistributorName nvarchar(50) NULL " + l_Newline;
                Sql_Query = Sql_Query + ")  ON[PRIMARY]; " + l_Newline;
                Sql_Query = Sql_Query + "ALTER TABLE dbo.Tmp_mCompany SET (LOCK_ESCALATION = TABLE); " + l_Newline;
                // IDENTITY_INSERT lets the copy keep each row's existing Id. For example, rows
                // with Id 1, 2 and 5 keep 1, 2 and 5 instead of becoming 1, 2 and 3, and the
                // identity continues after the highest copied value.
                Sql_Query = Sql_Query + "SET IDENTITY_INSERT dbo.Tmp_mCompany ON; " + l_Newline;
                // The copy runs only when the old table has rows. For an empty table the IF skips
                // the EXEC, and the new empty table simply replaces the old one.
                Sql_Query = Sql_Query + "IF EXISTS(SELECT * FROM dbo.mCompany) " + l_Newline;  
                Sql_Query = Sql_Query + " " + l_Newline;

                // The column list names only the columns the old layout has; the four new ones are
                // left out so their defaults apply. TABLOCKX with HOLDLOCK keeps the old table
                // exclusively locked until the transaction commits.
                Sql_Query = Sql_Query + "EXEC('INSERT INTO dbo.Tmp_mCompany (Id, Company, FirmName, DoorNo, Street, City, District, State, Country, PinCode, Phone1, Phone2, Phone3, Fax, Email, WebSite, TIN, CST, FlicNo, DlicNo, ExciseRegNo, ListName, DbName, TallySyncName, FinYearBegining, BooksFromDate, FinYrCd, DatabaseVersion, ExecutableVersion, LastUpdateDate, FldMaxlicencekey, FldMaxcustomerIdentification, FldMaxwebserviceAddress, FldMaxDistributorName) ";
                Sql_Query = Sql_Query + "SELECT Id, Company, FirmName, DoorNo, Street, City, District, State, Country, PinCode, Phone1, Phone2, Phone3, Fax, Email, WebSite, TIN, CST, FlicNo, DlicNo, ExciseRegNo, ListName, DbName, TallySyncName, FinYearBegining, BooksFromDate, FinYrCd, DatabaseVersion, ExecutableVersion, LastUpdateDate, FldMaxlicencekey, FldMaxcustomerIdentification, FldMaxwebserviceAddress, FldMaxDistributorName FROM dbo.mCompany WITH(HOLDLOCK TABLOCKX)'); " + l_Newline;
                
                Sql_Query = Sql_Query + "SET IDENTITY_INSERT dbo.Tmp_mCompany OFF; " + l_Newline;
                // The drop and the rename happen in the same transaction as the copy, so after
                // COMMIT a table named mCompany exists again with the new layout and the old rows.
                Sql_Query = Sql_Query + "DROP TABLE dbo.mCompany; " + l_Newline;
                Sql_Query = Sql_Query + "EXECUTE sp_rename N'dbo.Tmp_mCompany', N'mCompany', 'OBJECT' ; " + l_Newline;
                Sql_Query = Sql_Query + "COMMIT; " + l_Newline;
                // This trailing SELECT returns permission flags, but ExecuteNonQuery discards
                // result rows, so the values are never read here.
                Sql_Query = Sql_Query + "select Has_Perms_By_Name(N'dbo.mCompany', 'Object', 'ALTER') as ALT_Per, Has_Perms_By_Name(N'dbo.mCompany', 'Object', 'VIEW DEFINITION') as View_def_Per, Has_Perms_By_Name(N'dbo.mCompany', 'Object', 'CONTROL') as Contr_Per " + l_Newline;


                using (SqlConnection dbConn = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=Horizon;"))
                {
                    dbConn.Open();
                    SqlCommand ObjCmd = new SqlCommand();
                    ObjCmd.CommandText = Sql_Query;
                    ObjCmd.CommandType = CommandType.Text;
                    ObjCmd.Connection = dbConn;
                    ObjCmd.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);

            }
        }

        /// <summary>
        /// Retreve book details from horison database
        /// </summary>
        /// <param name="ServerName"></param>
        /// <returns>(Datatable)Company,FirmName,BookFromDate,Id</returns>
        public DataTable AppBookDet(string ServerName)
        {
            
            DataTable dt = new DataTable();
	        try
	        {

                String ConString = "Data Source=" + ServerName + "; User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Horizon;";
                // Style 103 turns BooksFromDate into text of day, month and four-digit year
                // separated by slashes, ten characters wide. A NULL date stays NULL.
                String Sql = "SELECT company,FirmName,CONVERT(CHAR(10),BooksFromDate,103) As BooksFromDate,Id FROM mcompany";

                using (SqlConnection sqlCon = new SqlConnection(ConString))
                {
                    sqlCon.Open();

                    SqlCommand sqlCmd = new SqlCommand(Sql, sqlCon);
                    SqlDataAdapter sqlDap = new SqlDataAdapter(sqlCmd);
                    // If the query fails, the error is logged and the DataTable is still returned,
                    // possibly with no rows, so callers never receive null.
                    sqlDap.Fill(dt);
                    sqlCon.Close();
                }
	        }
	         catch (Exception ex)
	        {
                 Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);
	        }
	        return dt;
        }

        /// <summary>
        /// Creates the central catalog from master with the server's default file settings.
        /// AppLoader runs it only after chkAppDatabase found no Horizon database, and an error is
        /// only logged.
        /// </summary>
        protected void CreateAppDatabase(string ServerName)
        {
	        try 
	        {
                using (SqlConnection storeconnection = new SqlConnection("Data Source=" + ServerName + "; User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Master;"))
                {
                    string StrSql = "CREATE DATABASE HORIZON";

                    storeconnection.Open();
                    SqlCommand ObjCmd = new SqlCommand();
                    ObjCmd.CommandText = StrSql;
                    ObjCmd.CommandType = CommandType.Text;
                    ObjCmd.Connection = storeconnection;
                    ObjCmd.ExecuteNonQuery();
                }
	             
	        }
	         catch (Exception ex)
	        {
                 Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);
	        }
        }
        
        /// <summary>
        /// Creates mCompany with the same columns GSTAlteration produces. GSTIN, StateCode and
        /// StateName have no default here, so every insert must supply them, as RetValInfo does;
        /// StateId defaults to 1.
        /// </summary>
        protected void CreateAppCmpTble(string ServerName)
        {
            try
            {

                string StrSql = "CREATE TABLE [dbo].[mCompany]( ";
                StrSql = StrSql + "[Id] [int] IDENTITY(1,1) NOT NULL, ";
                StrSql = StrSql + "[Company] [nvarchar](50) NOT NULL, ";
                StrSql = StrSql + "[FirmName] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[DoorNo] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[Street] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[City] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[District] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[State] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[Country] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[PinCode] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[Phone1] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[Phone2] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[Phone3] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[Fax] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[Email] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[WebSite] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[TIN] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[CST] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[FlicNo] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[DlicNo] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[ExciseRegNo] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[GSTIN] nvarchar(20) NOT NULL, ";
                StrSql = StrSql + "[StateCode] nvarchar(20) NOT NULL, ";
                StrSql = StrSql + "[StateName] nvarchar(100) NOT NULL, ";
                StrSql = StrSql + "[StateId] int NOT NULL DEFAULT 1, ";
                StrSql = StrSql + "[ListName] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[DbName] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[TallySyncName] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[FinYearBegining] [date] NULL, ";
                StrSql = StrSql + "[BooksFromDate] [date] NULL, ";
                StrSql = StrSql + "[FinYrCd] [int] NULL, ";
                StrSql = StrSql + "[DatabaseVersion] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[ExecutableVersion] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[LastUpdateDate] [date] NULL, ";
                StrSql = StrSql + "[FldMaxlicencekey] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[FldMaxcustomerIdentification] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[FldMaxwebserviceAddress] [nvarchar](50) NULL, ";
                StrSql = StrSql + "[FldMaxDistributorName] [nvarchar](50) NULL ";
                StrSql = StrSql + ") ON [PRIMARY] ";
                
                using (SqlConnection storeconnection = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=Horizon;"))
                {
                    storeconnection.Open();
                    SqlCommand ObjCmd = new SqlCommand();
                    ObjCmd.CommandText = StrSql;
                    ObjCmd.CommandType = CommandType.Text;
                    ObjCmd.Connection = storeconnection;
                    ObjCmd.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);
                
            }
        }

        /// <summary>
        /// mState uses fixed-width char columns, so values are padded with spaces: 'AP' is stored
        /// in StateCode followed by eight spaces. The audit columns all have defaults, which lets
        /// the seed inserts name only StateCode, StateName and ListName.
        /// </summary>
        protected void CreateStateTble(string ServerName)
        {
            try
            {

                string StrSql = "CREATE TABLE [dbo].[mState]( ";
                StrSql = StrSql + "[StateId] [int] IDENTITY(1,1) NOT NULL, ";
                StrSql = StrSql + "[StateCode] [char](10) NOT NULL, ";
                StrSql = StrSql + "[StateName] [char](50) NOT NULL, ";
                StrSql = StrSql + "[ListName] [char](50) NOT NULL, ";
                StrSql = StrSql + "[CreatedDate] [date] NOT NULL DEFAULT GETDATE(), ";
                StrSql = StrSql + "[ModifiedDate] [date] NOT NULL DEFAULT GETDATE(), ";
                StrSql = StrSql + "[CreatedBy] [int] NOT NULL DEFAULT 1, ";
                StrSql = StrSql + "[ApprovedBy] [int] NOT NULL  DEFAULT 1, ";
                StrSql = StrSql + "[ModifiedBy] [int] NOT NULL  DEFAULT 1, ";
                StrSql = StrSql + "[NofMod] [int] NOT NULL  DEFAULT 0, ";
                StrSql = StrSql + "[IsAudited] [bit] NOT NULL  DEFAULT 1, ";
                StrSql = StrSql + "[CreatedFrom] [varchar](50) NULL  DEFAULT 'SYS', ";
                StrSql = StrSql + "[ModifiedFrom] [varchar](50) NULL DEFAULT 'SYS', ";
                StrSql = StrSql + ") ON [PRIMARY] ";

                using (SqlConnection storeconnection = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=Horizon;"))
                {
                    storeconnection.Open();
                    SqlCommand ObjCmd = new SqlCommand();
                    ObjCmd.CommandText = StrSql;
                    ObjCmd.CommandType = CommandType.Text;
                    ObjCmd.Connection = storeconnection;
                    ObjCmd.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);

            }
        }

        /// <summary>
        /// Inserts 38 state rows in one command. On a freshly created table the identity hands out
        /// StateId 1 to 38 in insert order, so the first row, 'NA', gets 1, the value
        /// mCompany.StateId defaults to.
        /// </summary>
        protected void LoadStateTbleValues(string ServerName)
        {
            try
            {
                String NewLine = System.Environment.NewLine;
                string StrSql = string.Empty;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('NA', 'Not Applicable', 'Not Applicable') ;" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('AN', 'Andaman and Nicobar Islands', 'Andaman and Nicobar Islands');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('AP', 'Andhra Pradesh', 'Andhra Pradesh');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('AD', 'Andhra Pradesh (New)', 'Andhra Pradesh (New)');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('AR', 'Arunachal Pradesh', 'Arunachal Pradesh');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('AS', 'Assam', 'Assam');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('BH', 'Bihar', 'Bihar');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('CH', 'Chandigarh', 'Chandigarh');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('CT', 'Chattisgarh', 'Chattisgarh');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('DN', 'Dadra and Nagar Haveli', 'Dadra and Nagar Haveli');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('DD', 'Daman and Diu', 'Daman and Diu');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('DL', 'Delhi', 'Delhi');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('GA', 'Goa', 'Goa');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('GJ', 'Gujarat', 'Gujarat');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('HR', 'Haryana', 'Haryana');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('HP', 'Himachal Pradesh', 'Himachal Pradesh');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('JK', 'Jammu and Kashmir', 'Jammu and Kashmir');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('JH', 'Jharkhand', 'Jharkhand');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('KA', 'Karnataka', 'Karnataka');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('KL', 'Kerala', 'Kerala');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('LD', 'Lakshadweep Islands', 'Lakshadweep Islands');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('MP', 'Madhya Pradesh', 'Madhya Pradesh');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('MH', 'Maharashtra', 'Maharashtra');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('MN', 'Manipur', 'Manipur');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('ME', 'Meghalaya', 'Meghalaya');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('MI', 'Mizoram', 'Mizoram');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('NL', 'Nagaland', 'Nagaland');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('OR', 'Odisha', 'Odisha');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('PY', 'Pondicherry', 'Pondicherry');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('PB', 'Punjab', 'Punjab');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('RJ', 'Rajasthan', 'Rajasthan');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('SK', 'Sikkim', 'Sikkim');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('TN', 'Tamil Nadu', 'Tamil Nadu');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('TS', 'Telangana', 'Telangana');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('TR', 'Tripura', 'Tripura');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('UP', 'Uttar Pradesh', 'Uttar Pradesh');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('UT', 'Uttarakhand', 'Uttarakhand');" + NewLine;
                StrSql = StrSql + "INSERT INTO mState(StateCode, StateName, ListName)Values('WB', 'West Bengal', 'West Bengal');" + NewLine;

                // AppLoader runs this only right after CreateStateTble, so the inserts meet an
                // empty table. Running it again would add a second copy of every state.
                using (SqlConnection storeconnection = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=Horizon;"))
                {
                    storeconnection.Open();
                    SqlCommand ObjCmd = new SqlCommand();
                    ObjCmd.CommandText = StrSql;
                    ObjCmd.CommandType = CommandType.Text;
                    ObjCmd.Connection = storeconnection;
                    ObjCmd.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);

            }
        }

        /// <summary>
        /// Installs RestoreDb2005 in master. Given a target database and a backup file, the
        /// procedure reads the backup's file list and takes the logical names of its data and log
        /// files. It then finds where the target's current files are and restores the backup over
        /// the target, moving the files to those places.
        /// </summary>
        protected void CreateRestoreDbProc(string ServerName)
        {
            try
            {

                string StrSql = "CREATE  PROCEDURE RestoreDb2005 ";
                StrSql = StrSql + "@DbName NVARCHAR(255), ";
                StrSql = StrSql + "@Bkpfile NVARCHAR(255) ";
                StrSql = StrSql + "As ";
                StrSql = StrSql + "DECLARE ";
                StrSql = StrSql + "@BkpDbLogName NVARCHAR(255), ";
                StrSql = StrSql + "@BkpDbName NVARCHAR(255), ";
                StrSql = StrSql + "@DbLogDir NVARCHAR(255), ";
                StrSql = StrSql + "@DbDir NVARCHAR(255), ";
                StrSql = StrSql + "@sql NVARCHAR(MAX) ";

                // #bdev mirrors the column set returned by RESTORE FILELISTONLY. INSERT ... EXEC
                // needs the same number of columns in the same order, so a server returning a
                // different column set makes the insert fail.
                StrSql = StrSql + "CREATE TABLE #bdev( ";
                StrSql = StrSql + "LogicalName NVARCHAR(128) ";
                StrSql = StrSql + ",PhysicalName   NVARCHAR(255) ";
                StrSql = StrSql + ",Type       CHAR(1) ";
                StrSql = StrSql + ",FileGroupName  CHAR(50) ";
                StrSql = StrSql + ",Size       numeric(25,0) ";
                StrSql = StrSql + ",MaxSize    numeric(25,0) ";
                StrSql = StrSql + ",FileId    INT ";
                StrSql = StrSql + ",CreateLsn    INT ";
                StrSql = StrSql + ",DropLsn    INT ";
                StrSql = StrSql + ",UniqueId    NVARCHAR(255) ";
                StrSql = StrSql + ",ReadOnlyLsn    INT ";
                StrSql = StrSql + ",ReadWriteLsn    INT ";
                StrSql = StrSql + ",BackupSize    numeric(25,2) ";
                StrSql = StrSql + ",SourceFileBlockSize    numeric(25,2) ";
                StrSql = StrSql + ",FileGroupId    INT ";
                StrSql = StrSql + ",LogGroupId    UNIQUEIDENTIFIER ";
                StrSql = StrSql + ",DiffBaseLsn    NVARCHAR(255) ";
                StrSql = StrSql + ",DiffBaseGuid    NVARCHAR(255) ";
                StrSql = StrSql + ",IsReadOnly    numeric(25,0) ";
                StrSql = StrSql + ",IsPresent    numeric(25,0) ";
                StrSql = StrSql + ",TDEThumprint    NVARCHAR(255) ";
                StrSql = StrSql + ") ";

                // Empties the temp table just created, so each call of the procedure starts with
                // no file rows.
                StrSql = StrSql + "TRUNCATE TABLE #bdev ";

                // Single quotes in the backup path are doubled before it is placed in the dynamic
                // SQL, so a path containing an apostrophe stays one string literal.
                StrSql = StrSql + "SET @sql = 'RESTORE FILELISTONLY FROM DISK = ''' + REPLACE(@Bkpfile, '''', '''''') + '''' ";
                StrSql = StrSql + "INSERT #bdev ";
                StrSql = StrSql + "EXEC(@sql) ";

                // Each SET with a subquery needs at most one matching row. A backup with one data
                // file and one log file works, while one with two data files raises an error here.
                StrSql = StrSql + "SET @BkpDbName = (SELECT LogicalName FROM #bdev Where Type='D') ";
                StrSql = StrSql + "Set @BkpDbLogName = (SELECT LogicalName FROM #bdev Where Type='L') ";

                // The target's paths come from master..sysdatabases and sysaltfiles, with file id
                // 2 taken for the log file. The target database must therefore already exist, and
                // the restore reuses its current file locations.
                StrSql = StrSql + "SET @DbDir = (SELECT filename FROM master..sysdatabases where name=@DbName) ";
                StrSql = StrSql + "SET @DbLogDir = (select b.filename from master..sysdatabases a inner join master..sysaltfiles b on a.dbid = b.dbid where fileid = 2 And a.name=@DbName) ";

                // QUOTENAME brackets the target name; the REPLACE option at the end of the command
                // lets the restore overwrite the existing target database.
                StrSql = StrSql + "SET @sql = 'RESTORE DATABASE ' + QUOTENAME(@DbName) + ' FROM DISK = ''' + REPLACE(@Bkpfile, '''', '''''') + ''' ";
                StrSql = StrSql + "With Move '''+ REPLACE(@BkpDbName, '''', '''''') + ''' To '''+ REPLACE(RTRIM(@DbDir), '''', '''''') +''', ";

                // Both file paths are right-trimmed and quote-doubled before being embedded, the
                // same way the backup path is.
                StrSql = StrSql + "Move '''+ REPLACE(@BkpDbLogName, '''', '''''') + '''To '''+ REPLACE(RTRIM(@DbLogDir), '''', '''''') +''',REPLACE' ";
                StrSql = StrSql + "EXEC (@sql) ";


                // The procedure is created in master, where RestoreBackUp later connects to call
                // it. If a procedure of that name already exists, CREATE PROCEDURE fails and the
                // error is only logged.
                using (SqlConnection storeconnection = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=Master;"))
                {
                    storeconnection.Open();
                    SqlCommand ObjCmd = new SqlCommand();
                    ObjCmd.CommandText = StrSql;
                    ObjCmd.CommandType = CommandType.Text;
                    ObjCmd.Connection = storeconnection;
                    ObjCmd.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);

            }
        }

        /// <summary>
        /// Retreve list of books available in Horizon database
        /// </summary>
        /// <param name="ServerName"></param>
        /// <returns>(DataTable)Name,Id</returns>
        public DataTable CompanyList(string ServerName)
        {
            DataTable dt = new DataTable("BookList"); 
            try
            {
                string StrSql=string.Empty;            
                // The columns are aliased Name, Id, Listname and an empty Code, the same names
                // StateList returns, so both tables have the same shape.
                StrSql = "SELECT Company As Name,Id,Listname,'' As Code  FROM mCompany";

                using (SqlConnection SqlCon = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=Horizon;"))
                {
                    SqlCon.Open();

                    SqlDataAdapter SqlDap = new SqlDataAdapter(new SqlCommand(StrSql, SqlCon));
                    SqlDap.Fill(dt);
                    SqlCon.Close();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);
            }

            return dt;
        }

        /// <summary>
        /// Retreve list of states available in Horizon database
        /// </summary>
        /// <param name="ServerName"></param>
        /// <returns>(DataTable)Name,Id</returns>
        public DataTable StateList(string ServerName)
        {
            DataTable dt = new DataTable("BookList");
            try
            {
                string StrSql = string.Empty;
                // StateName and StateCode come from char columns and keep their trailing space
                // padding in the returned table.
                StrSql = "SELECT StateName As Name,StateId As Id,Listname,StateCode As Code  FROM mState";

                using (SqlConnection SqlCon = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=Horizon;"))
                {
                    SqlCon.Open();

                    SqlDataAdapter SqlDap = new SqlDataAdapter(new SqlCommand(StrSql, SqlCon));
                    SqlDap.Fill(dt);
                    SqlCon.Close();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name, true);
            }

            return dt;
        }
        
        /// <summary>
        /// Get next availabl id
        /// </summary>
        /// <param name="ServerName"></param>
        /// <returns>(Int32)MasterId</returns>
        public int GetNextBookId(string ServerName)
        {
            int NextMasterId = 0;
            try
            {
                string StrSql=string.Empty;
               
                // The filter keeps Ids whose successor is missing. The highest Id always passes
                // it, so the result is the largest Id plus one. Example: Ids 1, 2, 3 and 5 filter
                // to 3 and 5, giving max 5 and result 6.
                StrSql = "select Isnull(max(Id),0)+1 As NxtMastId from mCompany WHERE convert(char(10),(Id)+1) not in (select Id from mCompany)";
              

                using (SqlConnection SqlCon = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=Horizon;"))
                {
                    SqlCon.Open();

                    SqlCommand SqlCmd = new SqlCommand();
                    SqlCmd.CommandText = StrSql;
                    SqlCmd.CommandType = CommandType.Text;
                    SqlCmd.Connection = SqlCon;

                    // MAX over no rows still returns one NULL row, which ISNULL turns into 0, so
                    // an empty table yields 1. On error 0 is returned, a value the identity seed
                    // of 1 never hands out.
                    NextMasterId = (int)SqlCmd.ExecuteScalar();
                    
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);
            }
            return NextMasterId;
        }

        /// <summary>
        /// Retreve list of companies available in Horizon database
        /// </summary>
        /// <param name="ServerName"></param>
        /// <returns>companyList</returns>
        public DataTable CompanySearchList(string ServerName)
        {
            DataTable dt = new DataTable("BookList"); 
            try
            {
                string StrSql=string.Empty;
                // BooksFromDate comes back as a date value here, unlike AppBookDet, which formats
                // it as text.
                StrSql = "SELECT Company,Id,FirmName,TIN,BooksFromDate,listName FROM mCompany ";

                using (SqlConnection SqlCon = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=Horizon;"))
                {
                    SqlCon.Open();

                    SqlDataAdapter SqlDap = new SqlDataAdapter(new SqlCommand(StrSql, SqlCon));
                    SqlDap.Fill(dt);
                    SqlCon.Close();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);
            }

            return dt;
        }
        
        /// <summary>
        /// Retreve book details for individual books in Horizon database
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="CmpId"></param>
        /// <returns>CmpDet
        /// DataTable Column Header Details
        /// Company,Id,FirmName,DoorNo,Street,City,District,State,Country,
        /// PinCode,Phone1,Phone2,Phone3,Fax,Email,WebSite,TIN,CST,FlicNo,DlicNo,ExciseRegNo,GSTIN,StateCode,StateName,DbName,TallySyncName, 
        /// FinYearBegining,BooksFromDate,FinYrCd,ListName,StateId
        /// </returns>
        public DataTable CompanyEditData(string ServerName, Int32 CmpId)
        {
            DataTable dt = new DataTable("BookList"); 
            try
            {
                string StrSql=string.Empty;

                StrSql = "SELECT Company,Id,FirmName,DoorNo,Street,City,District,State,Country,PinCode,Phone1,Phone2, ";
                StrSql += "Phone3,Fax,Email,WebSite,TIN,CST,FlicNo,DlicNo,ExciseRegNo,GSTIN,StateCode,StateName,DbName,TallySyncName, ";
                StrSql += "FinYearBegining,BooksFromDate,FinYrCd,ListName,StateId ";
                // CmpId is an Int32, so its text holds only digits and a possible minus sign. The
                // result has one row for a matching Id and none otherwise, and this overload also
                // returns StateId.
                StrSql = StrSql + "FROM mCompany WHERE Id= " + CmpId.ToString() ;

                using (SqlConnection SqlCon = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=Horizon;"))
                {
                    SqlCon.Open();

                    SqlDataAdapter SqlDap = new SqlDataAdapter(new SqlCommand(StrSql, SqlCon));
                    SqlDap.Fill(dt);
                    SqlCon.Close();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);
            }

            return dt;
        }

        /// <summary>
        /// Retreve book details for individual books in Horizon database
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="CmpName"></param>
        /// <returns>CmpDet
        /// DataTable Column Header Details
        /// Company,Id,FirmName,DoorNo,Street,City,District,State,Country,
        /// PinCode,Phone1,Phone2,Phone3,Fax,Email,WebSite,TIN,CST,FlicNo,DlicNo,ExciseRegNo,GSTIN,StateCode,StateName,DbName,TallySyncName, 
        /// FinYearBegining,BooksFromDate,FinYrCd,ListName
        /// </returns>
        public DataTable CompanyEditData(string ServerName, string CmpName)
        {
            DataTable dt = new DataTable("BookList");
            try
            {
                
                string StrSql = string.Empty;

                StrSql = "SELECT Company,Id,FirmName,DoorNo,Street,City,District,State,Country,PinCode,Phone1,Phone2, ";
                StrSql += "Phone3,Fax,Email,WebSite,TIN,CST,FlicNo,DlicNo,ExciseRegNo,GSTIN,StateCode,StateName,DbName,TallySyncName, ";
                StrSql += "FinYearBegining,BooksFromDate,FinYrCd,ListName ";
                StrSql = StrSql + "FROM mCompany WHERE ListName= @p0";

                using (SqlConnection SqlCon = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=Horizon;"))
                {
                    SqlCon.Open();

                    SqlCommand SqlCmd = new SqlCommand(StrSql, SqlCon);
                    // The book is found by ListName, derived from the passed name through
                    // Util.Listname and bound as @p0. StateId is not in this column list, unlike
                    // in the Id overload.
                    AddParams(SqlCmd, Util.Listname(CmpName));
                    SqlDataAdapter SqlDap = new SqlDataAdapter(SqlCmd);
                    SqlDap.Fill(dt);
                    SqlCon.Close();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);
            }

            return dt;
        }


        /// <summary>
        /// Runs DbScript.Sql, found beside the entry assembly, against the given database batch by
        /// batch. Lines collect into a batch until a line beginning with GO; that line sends the
        /// batch through ExcStrSql on a new connection and starts an empty one. Blank lines are
        /// dropped.
        /// </summary>
        protected void CreateDbFromScript(String connectionString)
        {
            try
            {
                String assemblyPath = string.Empty;
                String srcFilePath = string.Empty;
                string sql = string.Empty;

                assemblyPath = System.Reflection.Assembly.GetEntryAssembly().Location;
                // The last 19 characters of the entry assembly's full path are cut off before the
                // script name is appended. For a path 40 characters long, the first 21 are kept.
                using (StreamReader reader = File.OpenText(assemblyPath.Substring(0, assemblyPath.Length - 19) + "DbScript.Sql"))
                {
                    String selectCommand = "";
                    while ((selectCommand = reader.ReadLine()) != null)
                    {
                        // A batch runs only when a GO line closes it. The GO line itself is never
                        // sent, since it is a batch separator and not T-SQL.
                        if (selectCommand.Length >= 2 && selectCommand.Substring(0, 2) == "GO")
                        {
                            ExcStrSql(connectionString, sql);
                            sql = string.Empty;
                        }
                        else
                        {
                            ///Ignoring Blank Lines
                            if (selectCommand.Length > 0)
                            {
                                if (sql == string.Empty)
                                {
                                    sql = sql + selectCommand + System.Environment.NewLine;
                                }
                                else
                                {
                                    sql = sql + selectCommand + System.Environment.NewLine;
                                }
                            }
                        }
                    }
                    
                }
                
                 
               
            }
            catch (Exception ex)
            {
                // The error is shown and rethrown. SaveCompany therefore stops creating the book
                // at this point, while CreateModelDb's empty handler absorbs it.
                MessageBox.Show(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Applies DbBLScript.Sql to one book database. It splits on GO lines like
        /// CreateDbFromScript, but keeps one connection and one command open for every batch.
        /// </summary>
        public void UpdateDbFromScript(String connectionString)
        {
            try
            {
                string selectCommand = string.Empty;
                string sql = string.Empty;
                string strD = string.Empty;


                // The script path comes from HorizonMainClass.SftInfo.AppPath, not from the
                // entry-assembly folder used by the other two loaders.
                using (StreamReader reader = File.OpenText(HorizonMainClass.SftInfo.AppPath + @"\DbBLScript.Sql"))
                {
                    selectCommand = "";

                    using (System.Data.SqlClient.SqlConnection SqlCon = new System.Data.SqlClient.SqlConnection(connectionString))
                    {
                        SqlCon.Open();
                        System.Data.SqlClient.SqlCommand SqlCmd = new System.Data.SqlClient.SqlCommand();
                        // Batches run in file order, so a later batch can rely on objects created
                        // by an earlier one. An error stops the loop and leaves the earlier
                        // batches applied.
                        while ((selectCommand = reader.ReadLine()) != null)
                        {
                            if (selectCommand.Length >= 2 && selectCommand.Substring(0, 2) == "GO")
                            {
                                SqlCmd.CommandText = sql;
                                SqlCmd.CommandType = CommandType.Text;
                                SqlCmd.Connection = SqlCon;
                                SqlCmd.ExecuteNonQuery();
                                sql = string.Empty;
                            }
                            else
                            {
                                //Ignoring Blank Lines
                                if (selectCommand.Length > 0)
                                {
                                    if (sql == string.Empty)
                                    {
                                        sql = sql + selectCommand + System.Environment.NewLine;
                                    }
                                    else
                                    {
                                        sql = sql + selectCommand + System.Environment.NewLine;
                                    }
                                }
                            }
                        }
                    }
                }
              
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                // Like the other script loaders, this one rethrows after showing the message, so
                // the migration reports failure.
                throw;
            }
        }


        /// <summary>
        /// Unlike the GO-based loaders, each non-blank line of DefaultValues.Sql is one complete
        /// statement run on its own connection, so every statement in that file must fit on one
        /// line.
        /// </summary>
        protected void LoadDefaultValues(String connectionString)
        {
            try
            {
                String assemblyPath = string.Empty;
                String srcFilePath = string.Empty;
                string sql = string.Empty;
                string strD = string.Empty;

                assemblyPath = System.Reflection.Assembly.GetEntryAssembly().Location;
                
                // Uses the same 19-character path cut as CreateDbFromScript, so DefaultValues.Sql
                // must sit in the same folder as DbScript.Sql.
                using (StreamReader reader = File.OpenText(assemblyPath.Substring(0, assemblyPath.Length - 19) + "DefaultValues.Sql"))
                {
                    String selectCommand = "";
                    while ((selectCommand = reader.ReadLine()) != null)
                    {
                        //Ignoring Blank Lines
                        if (selectCommand.Length > 0)
                        {
                            // sql is reset after every line, so each ExcStrSql call carries
                            // exactly one line of the file.
                            sql = sql + selectCommand + System.Environment.NewLine;
                            ExcStrSql(connectionString, sql);
                            sql = string.Empty;
                        }
                    }
                    

                }


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                throw;
            }
        }


        /// <summary>
        /// There is no handler here: errors go straight to the caller, which lets the script
        /// loaders show and rethrow them.
        /// </summary>
        protected void ExcStrSql(String connectionString, string StrSql)
        {
            using (System.Data.SqlClient.SqlConnection SqlCon = new System.Data.SqlClient.SqlConnection(connectionString))
            {
                SqlCon.Open();
                System.Data.SqlClient.SqlCommand SqlCmd = new System.Data.SqlClient.SqlCommand();
                SqlCmd.CommandText = StrSql;
                SqlCmd.CommandType = CommandType.Text;
                SqlCmd.Connection = SqlCon;
                SqlCmd.ExecuteNonQuery();
            }
        }

        private static void AddParams(SqlCommand Cmd, params object[] Values)
        {
            for (int i = 0; i < Values.Length; i++)
            {
                // Dates are sent as date values; every other parameter is a string, which the
                // server converts to the column type, for example the numeric FinYrCd and StateId.
                Cmd.Parameters.AddWithValue("@p" + i.ToString(), Values[i] is DateTime ? Values[i] : Convert.ToString(Values[i]));
            }
        }

        /// <summary>
        /// Inserts the new book's row into Horizon's mCompany, but only when a database named after
        /// its ListName exists, which SaveCompany has just created. If none exists, nothing is
        /// inserted and no error is raised.
        /// </summary>
        protected void RetValInfo(DataStructs.Company SaveCmp, string ServerName)
        {
            ///Insert New Company Details 
            string StrSql = string.Empty;

            try
            {
                if (chkDbName(ServerName, SaveCmp.ListName))
                {
                    using (System.Data.SqlClient.SqlConnection SqlCon = new System.Data.SqlClient.SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=Horizon;"))
                    {

                        // FinYearBegining and BooksFromDate are sent as date values, so no text
                        // conversion takes place on the client or the server.
                        DateTime BookFromDate = Convert.ToDateTime(SaveCmp.FinYearBegining).Date;
                        DateTime BooksToDate = Convert.ToDateTime(SaveCmp.BooksFromDate).Date;

                        // There are 29 placeholders, @p0 to @p28, in column-list order. ListName
                        // fills both DbName (@p23) and ListName (@p27), and FinYearBegining and
                        // BooksFromDate take the two dates computed above.
                        StrSql = " INSERT INTO mCompany (Company,FirmName,DoorNo,Street,City,District,State,Country,PinCode,Phone1,Phone2,Phone3,Fax,Email,WebSite,TIN,CST,FlicNo,DlicNo,ExciseRegNo,GSTIN,StateCode,StateName,DbName,FinYearBegining,BooksFromDate,FinYrCd,ListName,StateId) Values (";
                        StrSql = StrSql + "@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,@p13,@p14,@p15,@p16,@p17,@p18,@p19,@p20,@p21,@p22,@p23,@p24,@p25,@p26,@p27,@p28)";

                        SqlCon.Open();
                        System.Data.SqlClient.SqlCommand SqlCmd1 = new System.Data.SqlClient.SqlCommand();
                        SqlCmd1.CommandText = StrSql;
                        SqlCmd1.CommandType = CommandType.Text;
                        SqlCmd1.Connection = SqlCon;
                        // StateId is passed as text, and the server converts it to the int column.
                        AddParams(SqlCmd1, SaveCmp.CompanyName, SaveCmp.FirmName, SaveCmp.DoorNo, SaveCmp.Street, SaveCmp.City, SaveCmp.District, SaveCmp.State, SaveCmp.Country, SaveCmp.PinCode, SaveCmp.Phone1, SaveCmp.Phone2, SaveCmp.Phone3, SaveCmp.Fax, SaveCmp.Email, SaveCmp.WebSite, SaveCmp.Tin, SaveCmp.Cst, SaveCmp.FoodLic, SaveCmp.DrugLic, SaveCmp.ExciseRegNo, SaveCmp.GSTIN, SaveCmp.StateCode, SaveCmp.StateName, SaveCmp.ListName, BookFromDate, BooksToDate, SaveCmp.FinYrCd, SaveCmp.ListName, SaveCmp.StateId.ToString());
                        SqlCmd1.ExecuteNonQuery();
                    }

                }
            }
            catch (Exception ex)
            {
                HUtil Util1 = new HUtil();
                Util1.ErrLogger(ex.Message.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name + " : Error Msg",true);

                // The error is rethrown after logging, so SaveCompany's handler sees the failure
                // and returns false.
                throw;
            }
        }

        /// <summary>
        /// Builds HORIZONModelDb once. It creates the database from master, then loads the same
        /// schema script and default values that SaveCompany uses for a new book. An error from
        /// CREATE DATABASE reaches the caller.
        /// </summary>
        protected void CreateModelDb(string ServerName)
        {
            if (!chkDbName(ServerName, "HORIZONModelDb"))
            {
                string StrSql1 = string.Empty;
                using (System.Data.SqlClient.SqlConnection SqlCon = new System.Data.SqlClient.SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=Master;"))
                {
                    // The database is created with the server's default options; the scripts below
                    // then run inside it through their own connection strings.
                    StrSql1 = "CREATE DATABASE HORIZONModelDb";

                    SqlCon.Open();
                    
                    System.Data.SqlClient.SqlCommand SqlCmd12 = new System.Data.SqlClient.SqlCommand();
                    SqlCmd12.CommandText = StrSql1;
                    SqlCmd12.CommandType = CommandType.Text;
                    SqlCmd12.Connection = SqlCon;
                    SqlCmd12.ExecuteNonQuery();
                    // A failing script has shown its error; the start goes on, as only a new
                    // book's creation must stop there.
                    try
                    {
                        CreateDbFromScript("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=HORIZONModelDb;");
                        LoadDefaultValues("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=HORIZONModelDb;");
                    }
                    catch (Exception)
                    {
                    }

                }

            }
        }

        protected void UpdateCompanyInfo(DataStructs.Company SaveCmp, string ServerName)
        {
            string StrSql1 = string.Empty;

            try
            {
                DateTime BookFromDate = Convert.ToDateTime(SaveCmp.FinYearBegining).Date;
                DateTime BooksToDate = Convert.ToDateTime(SaveCmp.BooksFromDate).Date;
                using (System.Data.SqlClient.SqlConnection SqlCon = new System.Data.SqlClient.SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=Horizon;"))
                {
                    StrSql1 = "UPDATE mCompany SET FirmName=@p0,DoorNo=@p1,Street=@p2,City=@p3,District=@p4,State=@p5,Country=@p6,PinCode=@p7,Phone1=@p8,Phone2=@p9,Phone3=@p10,Fax=@p11,Email=@p12,WebSite=@p13,Tin=@p14,Cst=@p15,FlicNo=@p16,DlicNo=@p17,ExciseRegNo=@p18,GSTIN=@p19,StateCode=@p20,StateName=@p21,FinYearBegining=@p22,BooksFromDate=@p23,ListName=@p24,FinYrCd=@p25,StateId=@p26 WHERE Id=" + SaveCmp.Id.ToString();

                    SqlCon.Open();
                    
                    System.Data.SqlClient.SqlCommand SqlCmd12 = new System.Data.SqlClient.SqlCommand();
                    SqlCmd12.CommandText = StrSql1;
                    SqlCmd12.CommandType = CommandType.Text;
                    SqlCmd12.Connection = SqlCon;
                    AddParams(SqlCmd12, SaveCmp.FirmName, SaveCmp.DoorNo, SaveCmp.Street, SaveCmp.City, SaveCmp.District, SaveCmp.State, SaveCmp.Country, SaveCmp.PinCode, SaveCmp.Phone1, SaveCmp.Phone2, SaveCmp.Phone3, SaveCmp.Fax, SaveCmp.Email, SaveCmp.WebSite, SaveCmp.Tin, SaveCmp.Cst, SaveCmp.FoodLic, SaveCmp.DrugLic, SaveCmp.ExciseRegNo, SaveCmp.GSTIN, SaveCmp.StateCode, SaveCmp.StateName, BookFromDate, BooksToDate, SaveCmp.ListName, SaveCmp.FinYrCd, SaveCmp.StateId);
                    // An Id that matches no row updates nothing and raises no error.
                    SqlCmd12.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                HUtil Util1 = new HUtil();
                Util1.ErrLogger(ex.Message.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name + " : Error Msg",true);

                throw;
            }
        }

        /// <summary>
        /// Removes only the mCompany row by Id; SaveCompany drops the book database before calling
        /// this. Errors are logged, not rethrown, so SaveCompany still returns true when this step
        /// fails.
        /// </summary>
        protected void DeleteCompanyInfo(DataStructs.Company SaveCmp, string ServerName)
        {
            string StrSql = string.Empty;

            try
            {
                using (System.Data.SqlClient.SqlConnection SqlCon = new System.Data.SqlClient.SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=Horizon;"))
                {

                        StrSql = "DELETE FROM mCompany WHERE Id=" + SaveCmp.Id.ToString();

                        SqlCon.Open();
                        System.Data.SqlClient.SqlCommand SqlCmd1 = new System.Data.SqlClient.SqlCommand();
                        SqlCmd1.CommandText = StrSql;
                        SqlCmd1.CommandType = CommandType.Text;
                        SqlCmd1.Connection = SqlCon;
                        SqlCmd1.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                HUtil Util1 = new HUtil();
                Util1.ErrLogger(ex.Message.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name + " : Error Msg",true);

            }
        }

        /// <summary>
        /// Save Company Information
        /// </summary>
        /// <param name="SaveCmp"></param>
        /// <param name="ServerName"></param>
        /// <returns></returns>
        public Boolean SaveCompany(DataStructs.Company SaveCmp, string ServerName)
        {
            // Dispatches on SaveMode: SAVE creates a book, UPDATE rewrites its row, and DELETE
            // drops its database and row. It returns true when the chosen steps finish. An
            // unrecognized mode, an existing database name on SAVE, or any exception gives false.
            Boolean blTableExists = false;
            string StrSql = string.Empty;
            try
            {
                // Modes are compared exactly, so a lower-case "save" matches none of the branches
                // and the method returns false.
                if (SaveCmp.SaveMode == "SAVE")
                {

                    // SAVE refuses a ListName that already names any database on the server, not
                    // only a book database, and shows a message instead.
                    if (!chkDbName(ServerName, SaveCmp.ListName))
                    {
                        using (System.Data.SqlClient.SqlConnection SqlCon = new System.Data.SqlClient.SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=Master;"))
                        {
                            if (SaveCmp.SaveMode == "SAVE")
                            {
                                // The name is bracket-quoted with every ] doubled, so a ListName
                                // of A]B becomes [A]]B]. The connection strings below use the raw
                                // name.
                                StrSql = "CREATE DATABASE [" + Convert.ToString(SaveCmp.ListName).Replace("]", "]]") + "]";
                                SqlCon.Open();
                                System.Data.SqlClient.SqlCommand SqlCmd = new System.Data.SqlClient.SqlCommand();
                                SqlCmd.CommandText = StrSql;
                                SqlCmd.CommandType = CommandType.Text;
                                SqlCmd.Connection = SqlCon;
                                SqlCmd.ExecuteNonQuery();
                                // The order matters: the empty database must exist before the
                                // schema script, the schema before the default values, and
                                // RetValInfo inserts the row only after chkDbName finds the new
                                // database. A failure at any step is caught below; steps already
                                // done, such as creating the database, are kept.
                                CreateDbFromScript("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=" + SaveCmp.ListName + ";");
                                LoadDefaultValues("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=" + SaveCmp.ListName + ";");
                                RetValInfo(SaveCmp, ServerName);
                                blTableExists = true;
                            }
                        }
                    }
                    else 
                    {
                         MessageBox.Show("Database Already Exists");
                    }
                }
                else if (SaveCmp.SaveMode == "UPDATE")
                {
                    // UpdateCompanyInfo rethrows, so a failed update is caught below and false is
                    // returned.
                    UpdateCompanyInfo(SaveCmp, ServerName);
                    blTableExists = true;
                }
                else if (SaveCmp.SaveMode == "DELETE")
                {
                    using (System.Data.SqlClient.SqlConnection SqlCon = new System.Data.SqlClient.SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=Master;"))
                    {

                        // DELETE drops the database named by DBname, not ListName. If the drop
                        // fails, the exception skips the row removal and false is returned, so the
                        // row stays.
                        StrSql = "DROP DATABASE [" + Convert.ToString(SaveCmp.DBname).Replace("]", "]]") + "]";
                        SqlCon.Open();
                        System.Data.SqlClient.SqlCommand SqlCmd = new System.Data.SqlClient.SqlCommand();
                        SqlCmd.CommandText = StrSql;
                        SqlCmd.CommandType = CommandType.Text;
                        SqlCmd.Connection = SqlCon;
                        SqlCmd.ExecuteNonQuery();
                    }

                    DeleteCompanyInfo(SaveCmp, ServerName);
                    blTableExists = true;
                }

            }
            catch (Exception ex)
            {
                HUtil Util1 = new HUtil();
                Util1.ErrLogger(ex.Message.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name + " : Error Msg",true);
            }

            return blTableExists;
        }

        public void RestoreBackUp(string ServerName, string BkpPath, string DbName)
        {

            try
            {
                String sql = string.Empty;

                sql = "EXEC RestoreDb2005 @p0, @p1";

                using (SqlConnection storeconnection = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=Master;"))
                {
                    storeconnection.Open();
                    SqlCommand ObjCmd = new SqlCommand();
                    ObjCmd.CommandText = sql;
                    ObjCmd.CommandType = CommandType.Text;
                    ObjCmd.Connection = storeconnection;
                    // A CommandTimeout of 0 lets the restore run without any client-side time
                    // limit.
                    ObjCmd.CommandTimeout = 0;
                    AddParams(ObjCmd, DbName, BkpPath);
                    ObjCmd.ExecuteNonQuery();
                }


            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);
            }
        }

        /// <summary>
        /// Same flow as RestoreBookDetails, but its column list ends at FinYrCd.
        /// </summary>
        public void RestoreBookDetailsOld(String ServerName, string DbName, int CmpId)
        {
            //Retreving Company Details in Book Restored
            DataTable CmpDet = new DataTable("BookList"); 
            DataStructs.Company SaveCmp;

            try
            {
                SaveCmp = new DataStructs.Company();
                ///Retreving Book Details 
                String StrSql = string.Empty;


                StrSql = "SELECT Company,CompanyId,FirmName,DoorNo,Street,City,District,State,Country,PinCode,Phone1,Phone2, ";
                StrSql += "Phone3,Fax,Email,WebSite,TIN,CST,FlicNo,DlicNo,ExciseRegNo,DbName,TallySyncName, ";
                StrSql += "FinYearBegining,BooksFromDate,FinYrCd ";
                StrSql += "FROM mCompany ";
               
               

                using (SqlConnection SqlCon = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog= " + DbName.ToString()))
                {
                    SqlCon.Open();

                    SqlDataAdapter SqlDap = new SqlDataAdapter(new SqlCommand(StrSql, SqlCon));
                    SqlDap.Fill(CmpDet);
                    SqlCon.Close();
                }
                SaveCmp = LoadFirmDet(CmpDet);
                SaveCmp.SaveMode = "UPDATE";
                SaveCmp.Id = CmpId;
                SaveCompany(SaveCmp, HorizonMainClass.SftInfo.ServerName);

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);
            }
        }

        /// <summary>
        /// After a restore, copies the company details stored in the restored book's own mCompany
        /// back onto the Horizon row CmpId. Errors at any step, including in LoadFirmDet, are
        /// logged and end the method.
        /// </summary>
        public void RestoreBookDetails(String ServerName, string DbName, int CmpId)
        {
            //Retreving Company Details in Book Restored
            DataTable CmpDet = new DataTable("BookList");
            DataStructs.Company SaveCmp;

            try
            {
                SaveCmp = new DataStructs.Company();
                ///Retreving Book Details 
                String StrSql = string.Empty;


                // The book table keys its row by CompanyId; the other names match the columns
                // LoadFirmDet reads.
                StrSql = "SELECT Company,CompanyId,FirmName,DoorNo,Street,City,District,State,Country,PinCode,Phone1,Phone2, ";
                StrSql += "Phone3,Fax,Email,WebSite,TIN,CST,FlicNo,DlicNo,ExciseRegNo,DbName,TallySyncName, ";
                StrSql += "FinYearBegining,BooksFromDate,FinYrCd,GSTIN,StateCode,StateName,StateId ";
                StrSql += "FROM mCompany ";



                // Reads from the book database DbName on the passed server, while SaveCompany
                // below writes to the server named in the shared configuration.
                using (SqlConnection SqlCon = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog= " + DbName.ToString()))
                {
                    SqlCon.Open();

                    SqlDataAdapter SqlDap = new SqlDataAdapter(new SqlCommand(StrSql, SqlCon));
                    SqlDap.Fill(CmpDet);
                    SqlCon.Close();
                }
                // The Id from CompanyId is replaced with CmpId, and SaveMode UPDATE routes
                // SaveCompany to UpdateCompanyInfo. The Horizon row's Company and DbName therefore
                // stay unchanged.
                SaveCmp = LoadFirmDet(CmpDet);
                SaveCmp.SaveMode = "UPDATE";
                SaveCmp.Id = CmpId;
                SaveCompany(SaveCmp, HorizonMainClass.SftInfo.ServerName);

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);
            }
        }
        /// <summary>
        /// Asks SysValidateTableAndColumnCount, run inside HORIZONModelDb, to compare SourceDbName
        /// with DbName. Only the first result row is read: true when both its NewColumnCount and
        /// NewTableCount are 0, false otherwise, so counts of 0 and 2 give false. No rows or an
        /// error also give false.
        /// </summary>
        public Boolean ValidateDbStructure(string ServerName, string DbName, string SourceDbName = "HORIZONModelDb")
        {
            ///Retreving Book Details 
            String StrSql = string.Empty;
            DataTable dt = new DataTable("BookList"); 
            try
            {
                StrSql = "EXEC SysValidateTableAndColumnCount @p0, @p1";

                // The procedure is called in HORIZONModelDb, whatever SourceDbName names.
                using (SqlConnection SqlCon = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=HORIZONModelDb"))
                {
                    SqlCon.Open();

                    SqlCommand SqlCmd = new SqlCommand(StrSql, SqlCon);
                    // @p0 is the source database and @p1 the book being checked, in the
                    // procedure's parameter order.
                    AddParams(SqlCmd, SourceDbName, DbName);
                    SqlDataAdapter SqlDap = new SqlDataAdapter(SqlCmd);
                    SqlDap.Fill(dt);
                    SqlCon.Close();
                }

                foreach (DataRow dr in dt.Rows)
                {
                    if (Convert.ToInt32(dr["NewColumnCount"].ToString().Trim()) != 0 || Convert.ToInt32(dr["NewTableCount"].ToString().Trim()) != 0)
                    {
                        return false;
                        // Validation Failed
                    }
                    else
                    {
                        return true;
                    }
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);
            }

            return false;
            // Validation Failed
        }

        /// <summary>
        /// Runs SysMigrateDb from HORIZONModelDb with the source and target names, then applies
        /// DbBLScript.Sql to the target when the source is the model database. It returns true
        /// after both steps. An error in either, including one rethrown by UpdateDbFromScript, is
        /// logged and gives false.
        /// </summary>
        public Boolean MigrateDbToNewVersion(string ServerName, string DbName, string SourceDbName = "HORIZONModelDb")
        {
            //Copy New tables and columns from Source to Destension Database

            DataTable dt = new DataTable("BookList"); 
            try
            {
                String StrSql = string.Empty;
                StrSql = "EXEC SysMigrateDb @p0, @p1";

                using (SqlConnection SqlCon = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=HORIZONModelDb "))
                {
                    SqlCon.Open();

                    SqlCommand SqlCmd = new SqlCommand();
                    SqlCmd.CommandText = StrSql;
                    SqlCmd.CommandType = CommandType.Text;
                    SqlCmd.Connection = SqlCon;
                    AddParams(SqlCmd, SourceDbName, DbName);
                    SqlCmd.ExecuteNonQuery();

                    // The comparison is exact and case-sensitive, so passing "horizonmodeldb"
                    // migrates the schema but skips the script.
                    if (SourceDbName == "HORIZONModelDb")
                    {
                        UpdateDbFromScript("Data Source=" + ServerName + ";" + "User Id=sa;" + "Password=YOUR_SA_PASSWORD;" + "Initial Catalog=" + DbName + ";");
                    }
                    return true;
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name,true);
            }

            return false;
        }



        /// <summary>
        /// Maps mCompany rows from a book database into a Company object. Each row overwrites the
        /// same object, so the last row wins, and an empty table returns a new Company with default
        /// values. ListName is recomputed from Company through Util.Listname, not read from the
        /// row.
        /// </summary>
        private DataStructs.Company LoadFirmDet(DataTable CmpDet)
        {

            DataStructs.Company SaveCmp = new DataStructs.Company();
            foreach (DataRow dr in CmpDet.Rows)
            {
                // Id comes from the book table's CompanyId column; both restore methods replace it
                // with the Horizon Id afterwards.
                SaveCmp.Id = Convert.ToInt32(dr["CompanyId"].ToString().Trim());
                SaveCmp.CompanyName = dr["Company"].ToString().Trim();
                SaveCmp.ListName = Util.Listname(dr["Company"].ToString().Trim());
                SaveCmp.FirmName = dr["FirmName"].ToString().Trim();
                SaveCmp.DoorNo = dr["DoorNo"].ToString().Trim();
                SaveCmp.Street = dr["Street"].ToString().Trim();
                SaveCmp.City = dr["City"].ToString().Trim();
                SaveCmp.District = dr["District"].ToString().Trim();
                SaveCmp.State = dr["State"].ToString().Trim();
                SaveCmp.Country = dr["Country"].ToString().Trim();
                SaveCmp.PinCode = dr["PinCode"].ToString().Trim();
                SaveCmp.Phone1 = dr["Phone1"].ToString().Trim();
                SaveCmp.Phone2 = dr["Phone2"].ToString().Trim();
                SaveCmp.Phone3 = dr["Phone3"].ToString().Trim();
                SaveCmp.Fax = dr["Fax"].ToString().Trim();
                SaveCmp.Email = dr["Email"].ToString().Trim();
                SaveCmp.WebSite = dr["WebSite"].ToString().Trim();
                SaveCmp.Tin = dr["Tin"].ToString().Trim();
                SaveCmp.Cst = dr["Cst"].ToString().Trim();
                // FlicNo and DlicNo fill FoodLic and DrugLic, the fields RetValInfo and
                // UpdateCompanyInfo write back to those columns.
                SaveCmp.FoodLic = dr["FlicNo"].ToString().Trim();
                SaveCmp.DrugLic = dr["DlicNo"].ToString().Trim();
                SaveCmp.ExciseRegNo = dr["ExciseRegNo"].ToString().Trim();
                SaveCmp.GSTIN = dr["GSTIN"].ToString().Trim();
                SaveCmp.StateCode = dr["StateCode"].ToString().Trim();
                SaveCmp.StateName = dr["StateName"].ToString().Trim();
                // Values are trimmed, which also strips char padding. Numbers and dates go through
                // their text form, so a NULL becomes an empty string and Convert.ToInt32 or
                // Convert.ToDateTime throws a FormatException.
                SaveCmp.StateId = Convert.ToInt32(dr["StateId"].ToString().Trim());
                SaveCmp.FinYearBegining = Convert.ToDateTime(dr["FinYearBegining"].ToString().Trim());
                SaveCmp.BooksFromDate = Convert.ToDateTime(dr["BooksFromDate"].ToString().Trim());
                SaveCmp.FinYrCd = dr["FinYrCd"].ToString().Trim();
            }
            return SaveCmp;
        }
    }
}
