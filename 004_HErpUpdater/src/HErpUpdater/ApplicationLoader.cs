/*
 * Keeps a catalog database named Horizon on a SQL Server instance and manages the per-company
 * databases that its mCompany table lists. AppLoader runs at startup: it loads configuration,
 * probes the server through master, creates the Horizon database, the mCompany table and a restore
 * procedure if they are missing, and returns how many company rows exist. The list, search and
 * edit methods read mCompany into DataTables. SaveCompany dispatches on SaveMode to create, update
 * or drop a company database together with its catalog row. New databases are built from script
 * files split at GO lines, and backups are restored through the stored procedure created alongside
 * Horizon.
 */
using System;
using System.Data;
using System.Windows;
using System.Data.SqlClient;
using System.IO;

namespace HErpUpdater
{
    /// <summary>
    /// No state is shared between calls apart from the helper below. Connections are never shared
    /// between methods: each call builds its own connection string from a server name, or takes one
    /// as an argument. Most methods log failures through Util.ErrLogger and return a default value
    /// instead of throwing.
    /// </summary>
    class ApplicationLoader
    {
        /// <summary>
        /// Helper used for reading configuration, logging errors and deriving list names; a single
        /// instance serves every method.
        /// </summary>
        private HUtil Util = new HUtil();

        string DbName = string.Empty;

        ///// <summary>
        //// Description: This Method Launch Application
        //// Returns:      
        /// </summary>
        public int AppLoader()
        {
            // Holds the result. It stays 0 on every path except the one where both Horizon and
            // mCompany already exist.
            int FirmCount;
            string ServerName;
            FirmCount = 0;
            ServerName = string.Empty;
            string DbPath = string.Empty;
            try
            {
                // ServerName and AppPath are read from HorizonMainClass.SftInfo only after
                // readconfig has run, so they see whatever it loaded.
                Util.readconfig();
                ServerName = HorizonMainClass.SftInfo.ServerName;
                DbPath = HorizonMainClass.SftInfo.AppPath;
                //Check If Server Configured Correctly
                if (chkServer(ServerName))
                {
                    // 3) Check For Horizon Database If Not Create Horizon Database,ConfigTbl,Restore Procedure
                    if (chkAppDatabase(ServerName))
                    {
                        // 4) Check For Configuration Table
                        if (chkAppCmpTbl(ServerName))
                        {
                            // 5) No Of Books In Horizon Database
                            FirmCount = NoOfFirms(ServerName);
                        }
                        else
                        {
                            // Horizon exists but has no mCompany table, so the table is created
                            // empty. The count is therefore 0 and nothing is queried.
                            CreateAppCmpTble(ServerName);
                            FirmCount = 0; //Creating Configuration Table
                        }
                    }
                    else
                    {
                        // Horizon is missing, so it is created first. CreateAppCmpTble connects
                        // with Initial Catalog=Horizon and would fail if the database did not
                        // exist yet. The restore procedure is created in master at the same time.
                        CreateAppDatabase(ServerName);
                        CreateAppCmpTble(ServerName);
                        CreateRestoreDbProc(ServerName);
                        FirmCount = 0; //Creating Database
                    }
                }
                else
                {
                    // chkServer returns false whenever a connection to master cannot be opened.
                    // Shutdown only requests the exit, so execution still continues to the
                    // connection-string assignment and returns 0.
                    MessageBox.Show("Server Not Found");
                    Application.Current.Shutdown();
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown here, for example by readconfig, is logged with the class
                // and method name, and the method returns 0.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                FirmCount = 0;
                Application.Current.Shutdown();
            }

            // Stores the Horizon connection string in shared static state for other code to use.
            // It is assigned on every path, including after a shutdown request.
            HorizonMainClass.CnString = "Data Source=" + ServerName + "; User Id=sa;Password=YOUR_PASSWORD;Initial Catalog=Horizon;";
            return (FirmCount);
        }

        /// <summary>
        // Description: check server is available
        // Returns:     true if server found
        /// </summary>
        protected bool chkServer(string ServerName)
        {
            // Success is defined purely by whether Open completes against master. No query is
            // sent.
            bool retvalue = false;
            try
            {
                using (SqlConnection cn = new SqlConnection("Data Source=" + ServerName + "; User Id=sa;Password=YOUR_PASSWORD;Initial Catalog=Master;"))
                {
                    cn.Open();
                    retvalue = true;
                }
            }
            catch (Exception ex)
            {
                // A wrong server name, a rejected login or a timeout all end here and become
                // false. The reason is only visible in the log.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                retvalue = false;
            }
            return retvalue;
        }

        /// <summary>
        // Description: check For Horizon Database are available
        // Returns:     true if Horizon Database found
        /// </summary>
        protected bool chkAppDatabase(string ServerName)
        {
            bool retvalue = false;
            try
            {
                using (SqlConnection cn = new SqlConnection("Data Source=" + ServerName + "; User Id=sa;Password=YOUR_PASSWORD;Initial Catalog=Master;"))
                {
                    string strsql = string.Empty;
                    // Compares against the literal name Horizon in sys.databases, so it must be
                    // run with master as the catalog.
                    strsql = "SELECT count(*) FROM sys.databases WHERE name = N'Horizon'";
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandText = strsql;
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = cn;
                    cn.Open();
                    // COUNT(*) comes back as an int, so the cast holds. A result of 1 gives true.
                    if ((int)cmd.ExecuteScalar() == 0)
                    {
                        retvalue = false;
                    }
                    else
                    {
                        retvalue = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // A query error also returns false. AppLoader treats that result as "database
                // missing" and goes on to create it.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                retvalue = false;
            }
            return retvalue;
        }

        /// <summary>
        // Description: check For Any Database are available
        // Returns:     true if  Database found
        /// </summary>
        public bool chkDbName(string ServerName, string DbName)
        {
            bool retvalue = false;
            try
            {
                using (SqlConnection cn = new SqlConnection("Data Source=" + ServerName + "; User Id=sa;Password=YOUR_PASSWORD;Initial Catalog=Master;"))
                {
                    string strsql = string.Empty;
                    // The same test as chkAppDatabase, but the name is passed as a parameter.
                    // SaveCompany and RetValInfo use it to decide whether a company database
                    // already exists.
                    strsql = "SELECT count(*) FROM sys.databases WHERE name = @DbName";
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandText = strsql;
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = cn;
                    // A null name is sent as an empty string, so it never reaches the server as
                    // NULL.
                    cmd.Parameters.AddWithValue("@DbName", DbName ?? string.Empty);
                    cn.Open();
                    if ((int)cmd.ExecuteScalar() == 0)
                    {
                        retvalue = false;
                    }
                    else
                    {
                        retvalue = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors return false, which SaveCompany reads as "database absent" and then
                // attempts to create it.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                retvalue = false;
            }
            return retvalue;
        }

        /// <summary>
        // Description: check For Company Table In Horizon Database
        // Returns:     true if Company Table found
        /// </summary>
        protected bool chkAppCmpTbl(string ServerName)
        {
            bool retvalue = false;
            try
            {
                // Connects straight into Horizon. If that database does not exist, Open throws and
                // the method returns false.
                using (SqlConnection cn = new SqlConnection("Data Source=" + ServerName + "; User Id=sa;Password=YOUR_PASSWORD;Initial Catalog=Horizon;"))
                {
                    string strsql = string.Empty;
                    // OBJECT_ID resolves inside the current database, and type U restricts the
                    // match to user tables.
                    strsql = "SELECT COUNT(*) FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[mCompany]') AND type in (N'U')";
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandText = strsql;
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = cn;
                    cn.Open();
                    if ((int)cmd.ExecuteScalar() == 0)
                    {
                        retvalue = false;
                    }
                    else
                    {
                        retvalue = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                retvalue = false;
            }
            return retvalue;
        }

        /// <summary>
        // Description: No Of Firms Configured In Application
        // Returns:     No Of Firms Configured
        /// </summary>
        protected int NoOfFirms(string ServerName)
        {
            // Stays 0 on error, so a failed query and an empty mCompany table look the same to the
            // caller.
            int NoOfFirms = 0;
            try
            {
                using (SqlConnection cn = new SqlConnection("Data Source=" + ServerName + "; User Id=sa;Password=YOUR_PASSWORD;Initial Catalog=Horizon;"))
                {
                    string strsql = string.Empty;
                    strsql = "SELECT COUNT(*) FROM mcompany";
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandText = strsql;
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = cn;
                    cn.Open();
                    NoOfFirms = (int)cmd.ExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            return NoOfFirms;
        }

        /// <summary>
        // Description: Load Book Details
        // Returns:     Datatable
        /// </summary>
        public DataTable AppBookDet(string ServerName)
        {
            // On failure an empty table with no columns is returned, not null.
            DataTable FirmDet = new DataTable();
            try
            {
                string CnString = "Data Source=" + ServerName + "; User Id=sa;Password=YOUR_PASSWORD;Initial Catalog=Horizon;";
                // Style 103 turns BooksFromDate into dd/mm/yyyy text, so 1 April 2023 arrives as
                // the string 01/04/2023 rather than as a date column.
                string StrSql = "SELECT company,FirmName,CONVERT(CHAR(10),BooksFromDate,103) As BooksFromDate,Id,DbName FROM mcompany";
                using (SqlConnection cn = new SqlConnection(CnString))
                {
                    cn.Open();
                    SqlDataAdapter da = new SqlDataAdapter(new SqlCommand(StrSql, cn));
                    da.Fill(FirmDet);
                    // Close is redundant inside using, because disposing the connection closes it
                    // anyway.
                    cn.Close();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            return FirmDet;
        }

        /// <summary>
        // Description: Create Application Database
        // Returns:     
        /// </summary>
        protected void CreateAppDatabase(string ServerName)
        {
            try
            {
                using (SqlConnection cn = new SqlConnection("Data Source=" + ServerName + "; User Id=sa;Password=YOUR_PASSWORD;Initial Catalog=Master;"))
                {
                    string strsql = string.Empty;
                    // The statement runs against master. The name is fixed, and the checks
                    // elsewhere compare against Horizon.
                    strsql = "CREATE DATABASE HORIZON";
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandText = strsql;
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = cn;
                    cn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        // Description: Create Application Configuration Table
        // Returns:     
        /// </summary>
        protected void CreateAppCmpTble(string ServerName)
        {
            try
            {
                string Strsql = string.Empty;
                // This schema is what the other queries in this class read and write. Id is an
                // identity column starting at 1, so inserts never supply it.
                Strsql = "CREATE TABLE [dbo].[mCompany]( ";
                Strsql = Strsql + "[Id] [int] IDENTITY(1,1) NOT NULL, ";
                Strsql = Strsql + "[Company] [nvarchar](50) NOT NULL, ";
                Strsql = Strsql + "[FirmName] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[DoorNo] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[Street] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[City] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[District] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[State] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[Country] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[PinCode] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[Phone1] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[Phone2] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[Phone3] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[Fax] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[Email] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[WebSite] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[TIN] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[CST] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[FlicNo] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[DlicNo] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[ExciseRegNo] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[ListName] [nvarchar](50) NULL, ";
                // DbName and ListName both receive the ListName value when a row is inserted
                // through AddCompanyParams.
                Strsql = Strsql + "[DbName] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[TallySyncName] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[FinYearBegining] [date] NULL, ";
                Strsql = Strsql + "[BooksFromDate] [date] NULL, ";
                Strsql = Strsql + "[FinYrCd] [int] NULL, ";
                Strsql = Strsql + "[DatabaseVersion] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[ExecutableVersion] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[LastUpdateDate] [date] NULL, ";
                Strsql = Strsql + "[FldMaxlicencekey] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[FldMaxcustomerIdentification] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[FldMaxwebserviceAddress] [nvarchar](50) NULL, ";
                Strsql = Strsql + "[FldMaxDistributorName] [nvarchar](50) NULL ";
                Strsql = Strsql + ") ON [PRIMARY] ";
                // Must run after the Horizon database exists, because the table is created in
                // whatever catalog the connection opens.
                using (SqlConnection cn = new SqlConnection("Data Source=" + ServerName + ";User Id=sa;Password=YOUR_PASSWORD;Initial Catalog=Horizon;"))
                {
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandText =Strsql;
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = cn;
                    cn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        // Description: Create Store Procedure To Point IMDB From Backup
        // Returns:     
        /// </summary>
        protected void CreateRestoreDbProc(string ServerName)
        {
            try
            {
                string Strsql = string.Empty;
                // The procedure body is assembled as one batch and created in master, since the
                // connection uses Initial Catalog=Master. RestoreBackUp later calls it from master
                // by this name.
                Strsql = "CREATE  PROCEDURE RestoreDb2005 ";
                Strsql = Strsql + "@DbName NVARCHAR(255), ";
                Strsql = Strsql + "@Bkpfile NVARCHAR(255) ";
                Strsql = Strsql + "As ";
                Strsql = Strsql + "DECLARE ";
                Strsql = Strsql + "@BkpDbLogName NVARCHAR(255), ";
                Strsql = Strsql + "@BkpDbName NVARCHAR(255), ";
                Strsql = Strsql + "@DbLogDir NVARCHAR(255), ";
                Strsql = Strsql + "@DbDir NVARCHAR(255), ";
                Strsql = Strsql + "@sql NVARCHAR(1000) ";
                // INSERT ... EXEC needs this temp table to match the column count and order of
                // RESTORE FILELISTONLY output for the server version in use. A mismatch makes the
                // insert fail.
                Strsql = Strsql + "CREATE TABLE #bdev( ";
                Strsql = Strsql + "LogicalName NVARCHAR(128) ";
                Strsql = Strsql + ",PhysicalName   NVARCHAR(255) ";
                Strsql = Strsql + ",Type       CHAR(1) ";
                Strsql = Strsql + ",FileGroupName  CHAR(50) ";
                Strsql = Strsql + ",Size       numeric(25,0) ";
                Strsql = Strsql + ",MaxSize    numeric(25,0) ";
                Strsql = Strsql + ",FileId    INT ";
                Strsql = Strsql + ",CreateLsn    INT ";
                Strsql = Strsql + ",DropLsn    INT ";
                Strsql = Strsql + ",UniqueId    NVARCHAR(255) ";
                Strsql = Strsql + ",ReadOnlyLsn    INT ";
                Strsql = Strsql + ",ReadWriteLsn    INT ";
                Strsql = Strsql + ",BackupSize    numeric(25,2) ";
                Strsql = Strsql + ",SourceFileBlockSize    numeric(25,2) ";
                Strsql = Strsql + ",FileGroupId    INT ";
                Strsql = Strsql + ",LogGroupId    UNIQUEIDENTIFIER ";
                Strsql = Strsql + ",DiffBaseLsn    NVARCHAR(255) ";
                Strsql = Strsql + ",DiffBaseGuid    NVARCHAR(255) ";
                Strsql = Strsql + ",IsReadOnly    numeric(25,0) ";
                Strsql = Strsql + ",IsPresent    numeric(25,0) ";
                Strsql = Strsql + ",TDEThumprint    NVARCHAR(255) ";
                Strsql = Strsql + ") ";
                Strsql = Strsql + "TRUNCATE TABLE #bdev ";
                Strsql = Strsql + "INSERT #bdev ";
                // The backup path is passed as a parameter to sp_executesql rather than spliced
                // into the text.
                Strsql = Strsql + "EXEC sp_executesql N'RESTORE FILELISTONLY FROM DISK = @Bkpfile', N'@Bkpfile NVARCHAR(255)', @Bkpfile ";
                // Type D marks the data file and type L the log file in the backup's file list.
                // Each assignment expects exactly one row of its type.
                Strsql = Strsql + "SET @BkpDbName = (SELECT LogicalName FROM #bdev Where Type='D') ";
                Strsql = Strsql + "Set @BkpDbLogName = (SELECT LogicalName FROM #bdev Where Type='L') ";
                // Takes the target database's current primary file path from master..sysdatabases.
                // The target database must therefore already exist, or the path is NULL.
                Strsql = Strsql + "SET @DbDir = (SELECT filename FROM master..sysdatabases where name=@DbName) ";
                // fileid 2 selects the target database's log file from sysaltfiles.
                Strsql = Strsql + "SET @DbLogDir = (select b.filename from master..sysdatabases a inner join master..sysaltfiles b on a.dbid = b.dbid where fileid = 2 And a.name=@DbName) ";
                Strsql = Strsql + "SET @DbDir = RTRIM(@DbDir) ";
                Strsql = Strsql + "SET @DbLogDir = RTRIM(@DbLogDir) ";
                // Each logical file in the backup is moved onto the existing database's physical
                // paths. REPLACE lets the restore overwrite that database.
                Strsql = Strsql + "RESTORE DATABASE @DbName FROM DISK = @Bkpfile ";
                Strsql = Strsql + "With Move @BkpDbName To @DbDir, ";
                Strsql = Strsql + "Move @BkpDbLogName To @DbLogDir, REPLACE ";
                using (SqlConnection cn = new SqlConnection("Data Source=" + ServerName + ";User Id=sa;Password=YOUR_PASSWORD;Initial Catalog=Master;"))
                {
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandText = Strsql;
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = cn;
                    cn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        // Description: Getting Company Details
        // Returns:     DataTable
        /// </summary>
        public DataTable CompanyList(string ServerName)
        {
            // The table is named BookList even though it holds company rows. Callers that look it
            // up by name depend on this.
            DataTable BookList = new DataTable("BookList");
            try
            {
                string Strsql = string.Empty;
                // Name is an alias for Company, and Code is always an empty string column, so the
                // result has a fixed shape for the list control.
                Strsql = "SELECT Company As Name,Id,Listname,'' As Code  FROM mCompany";
                using (SqlConnection cn = new SqlConnection("Data Source=" + ServerName + ";User Id=sa;Password=YOUR_PASSWORD;Initial Catalog=Horizon;"))
                {
                    cn.Open();
                    SqlDataAdapter da = new SqlDataAdapter(new SqlCommand() { CommandText = Strsql, CommandType = CommandType.Text, Connection = cn });
                    da.Fill(BookList);
                    cn.Close();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            return BookList;
        }

        /// <summary>
        // Description: Getting Next Book Id
        // Returns:     No of Book Configurated
        /// </summary>
        public int GetNextBookId(string ServerName)
        {
            int MastID = 0;
            try
            {
                string Strsql = string.Empty;
                // Takes the highest Id among rows whose successor Id is unused, then adds 1. With
                // Ids 1, 2 and 5, rows 2 and 5 qualify, 5 is the maximum, and the result is 6. On
                // an empty table MAX is NULL, so ISNULL gives 0 and the result is 1.
                Strsql = "select Isnull(max(Id),0)+1 As NxtMastId from mCompany WHERE convert(char(10),(Id)+1) not in (select Id from mCompany)";
                using (SqlConnection cn = new SqlConnection("Data Source=" + ServerName + ";User Id=sa;Password=YOUR_PASSWORD;Initial Catalog=Horizon;"))
                {
                    cn.Open();
                    SqlCommand cmd = new SqlCommand(Strsql, cn);
                    // Returns 0 when the query fails, which a caller can tell apart from a real Id
                    // because real Ids start at 1.
                    MastID = (int)cmd.ExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            return MastID;
        }

        /// <summary>
        // Description: Getting Company Detail For Search Control
        // Returns:     DataTable
        /// </summary>
        public DataTable CompanySearchList(string ServerName)
        {
            DataTable BookList = new DataTable("BookList");
            try
            {
                string Strsql = string.Empty;
                // Unlike AppBookDet, BooksFromDate is returned as a date value here, not as
                // dd/mm/yyyy text.
                Strsql = "SELECT Company,Id,FirmName,TIN,BooksFromDate,listName FROM mCompany ";
                using (SqlConnection cn = new SqlConnection("Data Source=" + ServerName + ";User Id=sa;Password=YOUR_PASSWORD;Initial Catalog=Horizon;"))
                {
                    cn.Open();
                    SqlDataAdapter da = new SqlDataAdapter(new SqlCommand() { CommandText = Strsql, CommandType = CommandType.Text, Connection = cn });
                    da.Fill(BookList);
                    cn.Close();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            return BookList;
        }

        /// <summary>
        // Description: Getting Company Detail For Edit
        // Returns:     DataTable
        /// </summary>
        public DataTable CompanyEditData(string ServerName, int CmpId)
        {
            DataTable BookList = new DataTable("BookList");
            try
            {
                string Strsql = string.Empty;
                Strsql = "SELECT Company,Id,FirmName,DoorNo,Street,City,District,State,Country,PinCode,Phone1,Phone2, ";
                Strsql = Strsql + "Phone3,Fax,Email,WebSite,TIN,CST,FlicNo,DlicNo,ExciseRegNo,DbName,TallySyncName, ";
                Strsql = Strsql + "FinYearBegining,BooksFromDate,FinYrCd,ListName ";
                // CmpId is an int, so the concatenation can only add digits. An unknown Id yields
                // an empty table with the columns still present.
                Strsql = Strsql + "FROM mCompany WHERE Id= " + CmpId.ToString();
                using (SqlConnection cn = new SqlConnection("Data Source=" + ServerName + ";User Id=sa;Password=YOUR_PASSWORD;Initial Catalog=Horizon;"))
                {
                    cn.Open();
                    SqlDataAdapter da = new SqlDataAdapter(new SqlCommand() { CommandText = Strsql, CommandType = CommandType.Text, Connection = cn });
                    da.Fill(BookList);
                    cn.Close();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
            return BookList;
        }

        /// <summary>
        // Description: Create Database For New Company Configured
        // Returns:     
        /// </summary>
        public void CreateDbFromScript(string connectionString)
        {
            try
            {

                String physicalFiles = String.Empty;
                String logFiles = String.Empty;
                String strQuery = string.Empty;
                // The script DbScript.Sql is read from the folder of the entry executable, not
                // from the configured AppPath.
                using (StreamReader sr = File.OpenText(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location) + @"\DbScript.Sql"))
                {
                    String CmpDatabase = "";

                    // Non-empty lines build up into a batch. A line beginning with GO sends that
                    // batch through ExcStrSql, each batch on a fresh connection. Blank lines are
                    // dropped, and a batch only runs when a GO line follows it.
                    while ((CmpDatabase = sr.ReadLine()) != null)
                    {
                        if (CmpDatabase.Length >= 2 && CmpDatabase.Substring(0, 2) == "GO")
                        {
                            ExcStrSql(connectionString, strQuery);
                            strQuery = string.Empty;
                        }
                        else if (CmpDatabase.Length == 0)
                        {

                        }
                        else if (strQuery == string.Empty)
                        {
                            // Both branches append the same way, so a new batch and a continuing
                            // batch are handled identically.
                            strQuery = strQuery + CmpDatabase + Environment.NewLine;
                        }
                        else
                        {
                            strQuery = strQuery + CmpDatabase + Environment.NewLine;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The first failing batch or a missing file stops the rest of the script, and the
                // error is only shown. SaveCompany therefore still goes on to LoadDefaultValues
                // and RetValInfo.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Applies DbUpdate.Sql from the configured AppPath to an existing database. The script is
        /// split at GO lines like CreateDbFromScript, but every batch runs over one open
        /// connection.
        /// </summary>
        public void UpdateDbFromScript(string connectionString)
        {
            try
            {

                String physicalFiles = String.Empty;
                String logFiles = String.Empty;
                String strQuery = string.Empty;
                using (StreamReader sr = File.OpenText(HorizonMainClass.SftInfo.AppPath + @"\DbUpdate.Sql"))
                {
                    String CmpDatabase = "";
                    using (SqlConnection cn = new SqlConnection(connectionString))
                    {
                        cn.Open();
                        SqlCommand cmd = new SqlCommand();

                        while ((CmpDatabase = sr.ReadLine()) != null)
                        {
                            if (CmpDatabase.Length >= 2 && CmpDatabase.Substring(0, 2) == "GO")
                            {
                                // Consecutive GO lines or a leading GO would give an empty batch,
                                // and those are skipped here rather than sent.
                                if (strQuery != string.Empty)
                                {
                                    cmd.CommandText = strQuery;
                                    cmd.CommandType = CommandType.Text;
                                    cmd.Connection = cn;
                                    cmd.ExecuteNonQuery();
                                    strQuery = string.Empty;
                                }
                            }
                            else if (CmpDatabase.Length == 0)
                            {

                            }
                            else if (strQuery == string.Empty)
                            {
                                strQuery = strQuery + CmpDatabase + Environment.NewLine;
                            }
                            else
                            {
                                strQuery = strQuery + CmpDatabase + Environment.NewLine;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
                // After showing the message the exception is rethrown, so the caller knows the
                // update did not complete, unlike the create path.
                throw;
            }
        }

        /// <summary>
        // Description: Default Values Needed For All Database
        // Returns:     
        /// </summary>
        public void LoadDefaultValues(string connectionString)
        {
            try
            {
                string executionPath = string.Empty;
                String CmpDatabase = "";
                String strQuery = string.Empty;
                // DefaultValues.Sql sits beside the entry executable, the same folder that
                // DbScript.Sql comes from.
                executionPath = System.Reflection.Assembly.GetEntryAssembly().Location;
                // Reads DefaultValues.Sql from the folder of the entry assembly.
                using (StreamReader sr = File.OpenText(Path.GetDirectoryName(executionPath) + @"\DefaultValues.Sql"))
                {
                    while ((CmpDatabase = sr.ReadLine()) != null)
                    {
                        {
                            if (CmpDatabase.Length == 0)
                            {
                            }
                            else
                            {
                                // Each non-empty line is executed on its own as a complete
                                // statement. A statement therefore cannot span lines, and no GO
                                // separators are needed.
                                strQuery = strQuery + CmpDatabase + Environment.NewLine;
                                ExcStrSql(connectionString, strQuery);
                                strQuery = string.Empty;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        // Description: Execution Of String
        // Returns:     
        /// </summary>
        protected void ExcStrSql(string connectionString, string StrSql)
        {
            // This method has no catch. Errors reach the caller's handler, which stops the
            // caller's loop at the first failing statement.
            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                cn.Open();
                SqlCommand cmd = new SqlCommand();
                cmd.CommandText = StrSql;
                cmd.CommandType = CommandType.Text;
                cmd.Connection = cn;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        // Description: Add Company Details To Application Database
        // Returns:     
        /// </summary>
        protected void RetValInfo(DataStructs.Company SaveCmp, string ServerName)
        {

            string StrSql = string.Empty;
            try
            {
                // The catalog row is written only if the company database named by ListName
                // exists. SaveCompany creates it just before this call.
                if (chkDbName(ServerName, SaveCmp.ListName))
                {
                    using (SqlConnection cn = new SqlConnection("Data Source=" + ServerName + ";User Id=sa;Password=YOUR_PASSWORD;Initial Catalog=Horizon;"))
                    {
                        // Dates are sent as date values, so no text conversion takes place on the
                        // client or the server.
                        DateTime FinYearBegining = Convert.ToDateTime(SaveCmp.FinYearBegining).Date;
                        // Convert.ToDateTime followed by .Date keeps only the day, so a time part
                        // on the input is dropped before it is stored in the date column.
                        DateTime BooksFromDate = Convert.ToDateTime(SaveCmp.BooksFromDate).Date;
                        // Id is left out because the identity column assigns it. The @DbName value
                        // comes from ListName.
                        StrSql = " INSERT INTO mCompany (Company,FirmName,DoorNo,Street,City,District,State,Country,PinCode,Phone1,Phone2,Phone3,Fax,Email,WebSite,TIN,CST,FlicNo,DlicNo,ExciseRegNo,DbName,FinYearBegining,BooksFromDate,FinYrCd,ListName) Values (";
                        StrSql = StrSql + "@Company,@FirmName,@DoorNo,@Street,@City,@District,@State,@Country,@PinCode,@Phone1,@Phone2,@Phone3,@Fax,@Email,@WebSite,@Tin,@Cst,@FlicNo,@DlicNo,@ExciseRegNo,@DbName,@FinYearBegining,@BooksFromDate,@FinYrCd,@ListName)";
                        cn.Open();
                        SqlCommand cmd = new SqlCommand();
                        cmd.CommandText = StrSql;
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = cn;
                        AddCompanyParams(cmd, SaveCmp, FinYearBegining, BooksFromDate);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs with a fresh HUtil and a method-name tag, without the class name that
                // Util's calls include.
                HUtil hutil = new HUtil();
                hutil.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
        }

        /// <summary>
        // Description: Update Company Details
        // Returns:     
        /// </summary>
        protected void UpdateCompanyInfo(DataStructs.Company SaveCmp, string ServerName)
        {
            string StrSql = string.Empty;
            try
            {
                DateTime FinYearBegining = Convert.ToDateTime(SaveCmp.FinYearBegining).Date;
                DateTime BooksFromDate = Convert.ToDateTime(SaveCmp.BooksFromDate).Date;
                using (SqlConnection cn = new SqlConnection("Data Source=" + ServerName + ";User Id=sa;Password=YOUR_PASSWORD;Initial Catalog=Horizon;"))
                {
                    // Id is an int, so concatenating it adds only digits. @DbName and @FinYrCd are
                    // added by AddCompanyParams but this text does not use them, so DbName and
                    // FinYrCd keep their stored values.
                    StrSql = "UPDATE mCompany SET Company=@Company,FirmName=@FirmName,DoorNo=@DoorNo,Street=@Street,City=@City,District=@District,State=@State,Country=@Country,PinCode=@PinCode,Phone1=@Phone1,Phone2=@Phone2,Phone3=@Phone3,Fax=@Fax,Email=@Email,WebSite=@WebSite,Tin=@Tin,Cst=@Cst,FlicNo=@FlicNo,DlicNo=@DlicNo,ExciseRegNo=@ExciseRegNo,FinYearBegining=@FinYearBegining,BooksFromDate=@BooksFromDate,ListName=@ListName WHERE Id=" + SaveCmp.Id.ToString();
                    cn.Open();
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandText = StrSql;
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = cn;
                    AddCompanyParams(cmd, SaveCmp, FinYearBegining, BooksFromDate);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                HUtil hutil = new HUtil();
                hutil.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
        }

        /// <summary>
        // Description: Add Company Details As Command Parameters
        // Returns:     
        /// </summary>
        private void AddCompanyParams(SqlCommand cmd, DataStructs.Company SaveCmp, DateTime FinYearBegining, DateTime BooksFromDate)
        {
            // Shared by the insert and the update, so every parameter name here must match the
            // placeholders in both SQL texts.
            AddParam(cmd, "@Company", SaveCmp.CompanyName);
            AddParam(cmd, "@FirmName", SaveCmp.FirmName);
            AddParam(cmd, "@DoorNo", SaveCmp.DoorNo);
            AddParam(cmd, "@Street", SaveCmp.Street);
            AddParam(cmd, "@City", SaveCmp.City);
            AddParam(cmd, "@District", SaveCmp.District);
            AddParam(cmd, "@State", SaveCmp.State);
            AddParam(cmd, "@Country", SaveCmp.Country);
            AddParam(cmd, "@PinCode", SaveCmp.PinCode);
            AddParam(cmd, "@Phone1", SaveCmp.Phone1);
            AddParam(cmd, "@Phone2", SaveCmp.Phone2);
            AddParam(cmd, "@Phone3", SaveCmp.Phone3);
            AddParam(cmd, "@Fax", SaveCmp.Fax);
            AddParam(cmd, "@Email", SaveCmp.Email);
            AddParam(cmd, "@WebSite", SaveCmp.WebSite);
            AddParam(cmd, "@Tin", SaveCmp.Tin);
            AddParam(cmd, "@Cst", SaveCmp.Cst);
            // The FoodLic and DrugLic fields map onto the FlicNo and DlicNo columns.
            AddParam(cmd, "@FlicNo", SaveCmp.FoodLic);
            AddParam(cmd, "@DlicNo", SaveCmp.DrugLic);
            AddParam(cmd, "@ExciseRegNo", SaveCmp.ExciseRegNo);
            // DbName is filled from ListName, which makes the two columns equal for every row
            // inserted here.
            AddParam(cmd, "@DbName", SaveCmp.ListName);
            AddParam(cmd, "@FinYearBegining", FinYearBegining);
            AddParam(cmd, "@BooksFromDate", BooksFromDate);
            AddParam(cmd, "@FinYrCd", SaveCmp.FinYrCd);
            AddParam(cmd, "@ListName", SaveCmp.ListName);
        }

        private static void AddParam(SqlCommand cmd, string Name, object Value)
        {
            // A null value is sent as an empty string, so blank fields are stored as '' and never
            // as NULL. AddWithValue infers the SQL type from the value's runtime type.
            cmd.Parameters.AddWithValue(Name, Value ?? string.Empty);
        }

        private static string QuoteName(string Name)
        {
            // Wraps the name in brackets and doubles any closing bracket, so a]b becomes [a]]b]. A
            // null name gives [].
            return "[" + (Name ?? string.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        // Description: Delete Company Details
        // Returns:     
        /// </summary>
        protected void DeleteCompanyInfo(DataStructs.Company SaveCmp, string ServerName)
        {
            string StrSql = string.Empty;
            try
            {
                using (SqlConnection cn = new SqlConnection("Data Source=" + ServerName + ";User Id=sa;Password=YOUR_PASSWORD;Initial Catalog=Horizon;"))
                {
                    // The Id is an int, so the statement can only remove the row with that Id.
                    StrSql = "DELETE FROM mCompany WHERE Id=" + SaveCmp.Id.ToString();
                    cn.Open();
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandText = StrSql;
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = cn;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                HUtil hutil = new HUtil();
                hutil.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
        }

        /// <summary>
        /// Dispatches on SaveMode. SAVE creates a database and its catalog row, UPDATE rewrites the
        /// row, and DELETE drops the database and then removes the row. The mode strings are
        /// matched case-sensitively, and any other value does nothing.
        /// </summary>
        public void SaveCompany(DataStructs.Company SaveCmp,string ServerName)
        {
            string StrSql=string.Empty;
            try
            {
                if (SaveCmp.SaveMode == "SAVE")
                {
                    // A new company proceeds only when no database named ListName exists yet.
                    // Otherwise the user is told it already exists and nothing is written.
                    if (!chkDbName(ServerName, SaveCmp.ListName))
                    {
                        using (SqlConnection cn = new SqlConnection("Data Source=" + ServerName + ";User Id=sa;Password=YOUR_PASSWORD;Initial Catalog=Master;"))
                        {
                            if (SaveCmp.SaveMode == "SAVE")
                            {
                                // The name is bracket-quoted through QuoteName, but the follow-up
                                // connection strings below embed ListName unquoted.
                                StrSql = "CREATE DATABASE " + QuoteName(SaveCmp.ListName);
                                cn.Open();
                                SqlCommand cmd = new SqlCommand();
                                cmd.CommandText = StrSql;
                                cmd.CommandType = CommandType.Text;
                                cmd.Connection = cn;
                                cmd.ExecuteNonQuery();
                                // The order matters: first the schema script, then the default
                                // rows, then the catalog row. RetValInfo checks that the database
                                // exists before inserting.
                                CreateDbFromScript("Data Source=" + ServerName + ";User Id=sa;Password=YOUR_PASSWORD;Initial Catalog=" + SaveCmp.ListName + ";");
                                LoadDefaultValues("Data Source=" + ServerName + ";User Id=sa;Password=YOUR_PASSWORD;Initial Catalog=" + SaveCmp.ListName + ";");
                                RetValInfo(SaveCmp, ServerName);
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
                    UpdateCompanyInfo(SaveCmp, ServerName);
                }
                else if (SaveCmp.SaveMode == "DELETE")
                {
                    using (SqlConnection cn = new SqlConnection("Data Source=" + ServerName + ";User Id=sa;Password=YOUR_PASSWORD;Initial Catalog=Master;"))
                    {
                        // The drop uses the DBname field, whereas creation uses ListName. The
                        // statement runs from master, because a database cannot be dropped while
                        // the connection is using it.
                        StrSql = "DROP DATABASE " + QuoteName(SaveCmp.DBname);
                        cn.Open();
                        SqlCommand cmd = new SqlCommand();
                        cmd.CommandText = StrSql;
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = cn;
                        cmd.ExecuteNonQuery();
                    }
                    // Runs only if the drop succeeded. When the drop throws, the catch is reached
                    // first and the mCompany row is kept.
                    DeleteCompanyInfo(SaveCmp, ServerName);
                }
            }
            catch (Exception ex)
            {
                HUtil hutil = new HUtil();
                hutil.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
        }

        /// <summary>
        // Description: Restore Database From Backup
        // Returns:     
        /// </summary>
        public void RestoreBackUp(string ServerName, string BkpPath, string DbName)
        {
            try
            {
                string StrSql = string.Empty;
                // Calls the procedure created by CreateRestoreDbProc, passing its two arguments by
                // position. It runs from master, where that procedure was created.
                StrSql = "RestoreDb2005 @DbName,@Bkpfile";
                using (SqlConnection cn = new SqlConnection("Data Source=" + ServerName + ";User Id=sa;Password=YOUR_PASSWORD;Initial Catalog=Master;"))
                {
                    cn.Open();
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandText = StrSql;
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = cn;
                    // A timeout of 0 means no limit, because a restore can take far longer than
                    // the default 30 seconds.
                    cmd.CommandTimeout = 0;
                    AddParam(cmd, "@DbName", DbName);
                    AddParam(cmd, "@Bkpfile", BkpPath);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        // Description: Retoring Book Details From Backup To Application Places
        // Returns:     
        /// </summary>
        public void RestoreBookDetails(string ServerName, string DbName, int CmpId)
        {
            try
            {
                DataTable CmpDet = new DataTable("BookList");
                DataStructs.Company SaveCmp = new DataStructs.Company();
                string Strsql = string.Empty;
                // Reads the company table inside the restored company database, where the key
                // column is CompanyId rather than Id as in Horizon.
                Strsql = "SELECT Company,CompanyId,FirmName,DoorNo,Street,City,District,State,Country,PinCode,Phone1,Phone2, ";
                Strsql = Strsql + "Phone3,Fax,Email,WebSite,TIN,CST,FlicNo,DlicNo,ExciseRegNo,DbName,TallySyncName, ";
                Strsql = Strsql + "FinYearBegining,BooksFromDate,FinYrCd ";
                Strsql = Strsql + "FROM mCompany ";
                using (SqlConnection cn = new SqlConnection("Data Source=" + ServerName + ";User Id=sa;Password=YOUR_PASSWORD;Initial Catalog= " + DbName.ToString()))
                {
                    cn.Open();
                    SqlDataAdapter da = new SqlDataAdapter(new SqlCommand() { CommandText = Strsql, CommandType = CommandType.Text, Connection = cn});
                    da.Fill(CmpDet);
                    cn.Close();
                }
                // The details are rebuilt from the restored row and saved as an UPDATE under
                // CmpId, so the Horizon row takes on the restored company's values.
                SaveCmp = LoadFirmDet(CmpDet);
                SaveCmp.SaveMode = "UPDATE";
                SaveCmp.Id = CmpId;
                // Saves through the configured server name from SftInfo, not the ServerName
                // argument used for the read above.
                SaveCompany(SaveCmp, HorizonMainClass.SftInfo.ServerName);
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Every row overwrites the same object, so with several rows the last one wins. An empty
        /// table returns a default Company.
        /// </summary>
        private DataStructs.Company LoadFirmDet(DataTable CmpDet)
        {
            DataStructs.Company SaveCmp = new DataStructs.Company();
            foreach (DataRow sdrow in CmpDet.Rows)
            {
                // Id is taken from CompanyId, but RestoreBookDetails replaces it with the Horizon
                // Id before saving.
                SaveCmp.Id = Convert.ToInt32(sdrow["CompanyId"].ToString().Trim());
                SaveCmp.CompanyName = sdrow["Company"].ToString().Trim();
                // ListName is not read from the row but derived from the company name through
                // Util.Listname.
                SaveCmp.ListName = Util.Listname(sdrow["Company"].ToString().Trim());
                SaveCmp.FirmName = sdrow["FirmName"].ToString().Trim();
                SaveCmp.DoorNo = sdrow["DoorNo"].ToString().Trim();
                SaveCmp.Street = sdrow["Street"].ToString().Trim();
                SaveCmp.City = sdrow["City"].ToString().Trim();
                SaveCmp.District = sdrow["District"].ToString().Trim();
                SaveCmp.State = sdrow["State"].ToString().Trim();
                SaveCmp.Country = sdrow["Country"].ToString().Trim();
                SaveCmp.PinCode = sdrow["PinCode"].ToString().Trim();
                SaveCmp.Phone1 = sdrow["Phone1"].ToString().Trim();
                SaveCmp.Phone2 = sdrow["Phone2"].ToString().Trim();
                SaveCmp.Phone3 = sdrow["Phone3"].ToString().Trim();
                SaveCmp.Fax = sdrow["Fax"].ToString().Trim();
                SaveCmp.Email = sdrow["Email"].ToString().Trim();
                SaveCmp.WebSite = sdrow["WebSite"].ToString().Trim();
                SaveCmp.Tin = sdrow["Tin"].ToString().Trim();
                SaveCmp.Cst = sdrow["Cst"].ToString().Trim();
                SaveCmp.FoodLic = sdrow["FlicNo"].ToString().Trim();
                SaveCmp.DrugLic = sdrow["DlicNo"].ToString().Trim();
                SaveCmp.ExciseRegNo = sdrow["ExciseRegNo"].ToString().Trim();
                SaveCmp.FinYearBegining = Convert.ToDateTime(sdrow["FinYearBegining"].ToString().Trim());
                SaveCmp.BooksFromDate = Convert.ToDateTime(sdrow["BooksFromDate"].ToString().Trim());
                // FinYrCd becomes the four-digit year of FinYearBegining, so 2023-04-01 gives
                // 2023.
                SaveCmp.FinYrCd = SaveCmp.FinYearBegining.Year.ToString();
            }
            return SaveCmp;
        }
    }
}
