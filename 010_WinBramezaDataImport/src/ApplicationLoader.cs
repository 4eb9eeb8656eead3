/*
 * Manages a SQL Server company register and the per-company databases it lists. It checks the
 * server and the Horizon database, creates Horizon and its mCompany table, and creates, updates,
 * deletes and restores company databases. Every method that builds a connection string uses the sa
 * login against the server name passed in, with master for server-level work and Horizon for the
 * register. SaveCompany drives the main path: for a new company it creates a database named by
 * ListName, runs DbScript.Sql and DefaultValues.Sql from the program's folder into it, then adds
 * the mCompany row. Restores call the RestoreDb2005 procedure, which CreateRestoreDbProc must
 * first put in master, and RestoreBookDetails then copies the details out of the restored database
 * into the register. Most methods log errors through HUtil.ErrLogger and return a default value
 * rather than throw.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using LanvoLor;

namespace WinBramezaDataImport
{
    /// <summary>
    /// Keeps no connection open between calls, so each method stands alone, except where one needs
    /// a database, table or procedure that another creates.
    /// </summary>
    class ApplicationLoader
    {
        /// <summary>
        /// Used by most methods for logging; RetValInfo, UpdateCompanyInfo, DeleteCompanyInfo and
        /// SaveCompany create their own HUtil instead.
        /// </summary>
        HUtil Util = new HUtil();
        string DbName = string.Empty;

        /// <summary>
        /// Reads the configuration, copies the server name, database name and password out of
        /// HorizonMainClass.SftInfo, and tries a connection to master with them. AppFnd is returned
        /// on both the normal and the error path.
        /// </summary>
        public int AppLoader()
        {
            int AppFnd = 0;
            string ServerName = string.Empty;
            string DbName = string.Empty;
            string Password = string.Empty;
            try
            {
                // Called before SftInfo is read; an exception here skips the connection test and
                // goes straight to the log.
                Util.readconfig();
                ServerName = HorizonMainClass.SftInfo.ServerName;
                DbName = HorizonMainClass.SftInfo.DBName;                
                Password = HorizonMainClass.SftInfo.Password;

                // chkServer catches and logs its own errors, so a failed login never reaches the
                // catch below.
                chkServer(ServerName,Password);
            }
            catch (Exception excep)
            {
                // The log tag is the full class name and the method name, e.g.
                // WinBramezaDataImport.ApplicationLoader:AppLoader.
                Util.ErrLogger(excep.Message.ToString(),GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
                return AppFnd;
            }
            return AppFnd;
        }

        /// <summary>
        /// Tests whether the sa login with Password can open master on ServerName. Returns true
        /// only when Open succeeds; any exception, such as an unknown server, a wrong password or a
        /// timeout, is logged and gives false. The using block closes the connection at once.
        /// </summary>
        protected Boolean chkServer(string ServerName, string Password)
        {
            Boolean Cnnstatus = false;
            try
            {
                string ConnStr = string.Empty;
                SqlConnection Conn;
                // The catalog is master, which exists on every SQL Server instance, so only the
                // server name and the login are being tested.
                ConnStr = "Data Source=" + ServerName + "; User Id=sa;Password=" + Password + "; Initial Catalog=Master;";
                Conn = new SqlConnection(ConnStr);
                using (Conn)
                {
                    Conn.Open();
                    Cnnstatus = true;
                }
            }
            catch (Exception excep)
            {
                Util.ErrLogger(excep.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
                Cnnstatus = false;
            }
            return Cnnstatus;
        }
        /// <summary>
        /// Counts the rows in sys.databases named Horizon. A count of 0 gives false and any other
        /// count true; an error is logged and also gives false, so the caller cannot tell an absent
        /// database from an unreachable server.
        /// </summary>
        protected Boolean chkAppDatabase(string ServerName)
        {
            Boolean chkFlg = false;
            int DataExist = 0;
            try
            {
                string ConnStr = string.Empty;
                ConnStr = "Data Source=" + ServerName + "; User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Master;";
                using (SqlConnection Conn = new SqlConnection(ConnStr))
                {
                    Conn.Open();
                    SqlCommand cmdSql = new SqlCommand();
                    cmdSql.CommandText = "SELECT count(*) FROM sys.databases WHERE name = N'Horizon'";
                    cmdSql.CommandType = CommandType.Text;
                    cmdSql.Connection = Conn;

                    // COUNT(*) comes back as an int, so the direct cast to Int32 holds;
                    // ExecuteScalar returns the first column of the first row.
                    DataExist = (Int32)cmdSql.ExecuteScalar();
                    if (DataExist == 0)
                    {
                        chkFlg = false;
                    }
                    else
                    {
                        chkFlg = true;
                    }
                }
            }
            catch (Exception excep)
            {
                Util.ErrLogger(excep.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
                chkFlg = false;
            }
            return chkFlg;
        }


        /// <summary>
        /// The same test as chkAppDatabase for any name. The name is sent as a parameter, and a
        /// null DbName becomes DBNull; name = NULL matches no row, so the count is 0 and the result
        /// is false.
        /// </summary>
        protected Boolean chkDbName(string ServerName,string DbName)
        {
            Boolean chkFlg = false;
            int DataExist = 0;
            try
            {
                string ConnStr = string.Empty;
                ConnStr = "Data Source=" + ServerName + "; User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Master;";
                using (SqlConnection Conn = new SqlConnection(ConnStr))
                {
                    Conn.Open();
                    SqlCommand cmdSql = new SqlCommand();
                    cmdSql.CommandText = "SELECT count(*) FROM sys.databases WHERE name = @DbName";
                    cmdSql.Parameters.AddWithValue("@DbName", (object)DbName ?? DBNull.Value);
                    cmdSql.CommandType = CommandType.Text;
                    cmdSql.Connection = Conn;

                    // For example, DbName "Shop2015" with that database present gives a count of 1
                    // and true; SaveCompany uses this to decide whether to create the database.
                    DataExist = (Int32)cmdSql.ExecuteScalar();
                    if (DataExist == 0)
                    {
                        chkFlg = false;
                    }
                    else
                    {
                        chkFlg = true;
                    }
                }
            }
            catch (Exception excep)
            {
                Util.ErrLogger(excep.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
                chkFlg = false;
            }
            return chkFlg;
        }
        /// <summary>
        /// Checks inside the Horizon database for a user table dbo.mCompany: OBJECT_ID resolves the
        /// name, and type 'U' limits the match to user tables. If Horizon itself is missing, Open
        /// fails, the error is logged and the result is false.
        /// </summary>
        protected Boolean chkAppCmpTbl(string ServerName)
        {
            Boolean chkFlg = false;
            int DataExist = 0;
            try
            {
                string ConnStr = string.Empty;
                ConnStr = "Data Source=" + ServerName + "; User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Horizon;";
                using (SqlConnection Conn = new SqlConnection(ConnStr))
                {
                    Conn.Open();
                    SqlCommand cmdSql = new SqlCommand();
                    cmdSql.CommandText = "SELECT COUNT(*) FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[mCompany]') AND type in (N'U')";
                    cmdSql.CommandType = CommandType.Text;
                    cmdSql.Connection = Conn;

                    DataExist = (Int32)cmdSql.ExecuteScalar();
                    if (DataExist == 0)
                    {
                        chkFlg = false;
                    }
                    else
                    {
                        chkFlg = true;
                    }
                }
            }
            catch (Exception excep)
            {
                Util.ErrLogger(excep.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
                chkFlg = false;
            }

            return chkFlg;
        }

        /// <summary>
        /// Returns the number of rows in Horizon's mCompany. On any error the count stays 0, the
        /// same value an empty table gives.
        /// </summary>
        protected Int32 NoOfFirms(string ServerName)
        {
            Int32 NoOfFirms = 0;
            try
            {
                string ConnStr = string.Empty;
                ConnStr = "Data Source=" + ServerName + "; User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Horizon;";
                using (SqlConnection Conn = new SqlConnection(ConnStr))
                {
                    Conn.Open();
                    SqlCommand cmdSql = new SqlCommand();
                    cmdSql.CommandText = "SELECT COUNT(*) FROM mcompany";
                    cmdSql.CommandType = CommandType.Text;
                    cmdSql.Connection = Conn;

                    NoOfFirms = (Int32)cmdSql.ExecuteScalar();
                }
            }
            catch (Exception excep)
            {
                Util.ErrLogger(excep.Message.ToString(),GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
            }
            return NoOfFirms;
        }

        /// <summary>
        /// Returns the company, firm name, books-from date and Id of every register row; an error
        /// leaves the table empty, with no columns.
        /// </summary>
        public DataTable AppBookDet(string ServerName)
        {
            DataTable dtBkDet = new DataTable();
            try
            {
                // Style 103 formats the date as dd/mm/yyyy in a CHAR(10), so 1 April 2015 comes
                // back as the text "01/04/2015" rather than as a date value.
                string BookStr = "SELECT company,FirmName,CONVERT(CHAR(10),BooksFromDate,103) As BooksFromDate,Id FROM mcompany";                                
                string ConnStr = "Data Source=" + ServerName + "; User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Horizon;";
                using (SqlConnection Conn = new SqlConnection(ConnStr))
                {
                    Conn.Open();                    
                    SqlCommand cmdSql = new SqlCommand(BookStr, Conn);
                    SqlDataAdapter adptrSql = new SqlDataAdapter(cmdSql);
                    adptrSql.Fill(dtBkDet);
                    Conn.Close();
                }
            }
            catch (Exception excep)
            {
                Util.ErrLogger(excep.Message.ToString(),GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
            }
            return dtBkDet;
        }

        /// <summary>
        /// Creates the Horizon database through master with the server's default settings. If it
        /// already exists, SQL Server raises an error, which is logged and swallowed, so a second
        /// call leaves the first database as it was.
        /// </summary>
        protected void CreateAppDatabase(string ServerName)
        {
            try
            {
                string ConnStr = "Data Source=" + ServerName + "; User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Master;";
                using (SqlConnection Conn = new SqlConnection(ConnStr))
                {
                    Conn.Open();
                    SqlCommand cmdSql = new SqlCommand();
                    cmdSql.CommandText = "CREATE DATABASE HORIZON";
                    cmdSql.CommandType = CommandType.Text;
                    cmdSql.Connection = Conn;

                    cmdSql.ExecuteNonQuery();
                }
            }
            catch (Exception excep)
            {
                Util.ErrLogger(excep.Message.ToString(),GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
            }
        }


        /// <summary>
        /// Creates the mCompany register table. It connects with Initial Catalog=Horizon, so
        /// CreateAppDatabase must have run first, or Open fails and the error is logged. A second
        /// call fails because the table exists, and that error is likewise only logged.
        /// </summary>
        protected void CreateAppCmpTble(string ServerName)
        {
            try
            {
                string sqlSq = string.Empty;
                sqlSq = "CREATE TABLE [dbo].[mCompany]( ";
                // Id is an identity column starting at 1 and growing by 1, so inserts never name
                // it, and RetValInfo's column list leaves it out.
                sqlSq = sqlSq + "[Id] [int] IDENTITY(1,1) NOT NULL, ";
                sqlSq = sqlSq + "[Company] [nvarchar](50) NOT NULL, ";
                sqlSq = sqlSq + "[FirmName] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[DoorNo] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[Street] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[City] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[District] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[State] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[Country] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[PinCode] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[Phone1] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[Phone2] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[Phone3] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[Fax] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[Email] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[WebSite] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[TIN] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[CST] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[FlicNo] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[DlicNo] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[ExciseRegNo] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[ListName] [nvarchar](50) NULL, ";
                // On insert, RetValInfo fills both DbName and ListName from the company's
                // ListName.
                sqlSq = sqlSq + "[DbName] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[TallySyncName] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[FinYearBegining] [date] NULL, ";
                // The date columns have no time part; the insert and update code strip the time
                // before sending.
                sqlSq = sqlSq + "[BooksFromDate] [date] NULL, ";
                sqlSq = sqlSq + "[FinYrCd] [int] NULL, ";
                sqlSq = sqlSq + "[DatabaseVersion] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[ExecutableVersion] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[LastUpdateDate] [date] NULL, ";
                sqlSq = sqlSq + "[FldMaxlicencekey] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[FldMaxcustomerIdentification] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[FldMaxwebserviceAddress] [nvarchar](50) NULL, ";
                sqlSq = sqlSq + "[FldMaxDistributorName] [nvarchar](50) NULL ";
                sqlSq = sqlSq + ") ON [PRIMARY] ";

                string ConnStr = "Data Source=" + ServerName + ";User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Horizon;";
                using (SqlConnection Conn = new SqlConnection(ConnStr))
                {
                    Conn.Open();
                    SqlCommand cmdSql = new SqlCommand();
                    cmdSql.CommandText = sqlSq;
                    cmdSql.CommandType = CommandType.Text;
                    cmdSql.Connection = Conn;
                    cmdSql.ExecuteNonQuery();
                }
            }
            catch (Exception excep)
            {
                Util.ErrLogger(excep.Message.ToString(),GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Installs the stored procedure RestoreDb2005 in master, which RestoreBackUp later calls
        /// by name. The procedure restores a backup file over an existing database and moves the
        /// backup's data and log files onto that database's current file paths. CREATE PROCEDURE
        /// fails if the procedure already exists; that error is logged and the existing procedure
        /// stays.
        /// </summary>
        protected void CreateRestoreDbProc(string ServerName)
        {
            try
            {
                string sqlSq = string.Empty;
                sqlSq = "CREATE  PROCEDURE RestoreDb2005 ";
                sqlSq = sqlSq + "@DbName NVARCHAR(255), ";
                sqlSq = sqlSq + "@Bkpfile NVARCHAR(255) ";
                sqlSq = sqlSq + "As ";
                sqlSq = sqlSq + "DECLARE ";
                sqlSq = sqlSq + "@BkpDbLogName NVARCHAR(255), ";
                sqlSq = sqlSq + "@BkpDbName NVARCHAR(255), ";
                sqlSq = sqlSq + "@DbLogDir NVARCHAR(255), ";
                sqlSq = sqlSq + "@DbDir NVARCHAR(255) ";
                // INSERT ... EXEC maps columns by position, so #bdev must have the same number and
                // order of columns as the result of RESTORE FILELISTONLY on the server; a
                // different column count makes the insert fail.
                sqlSq = sqlSq + "CREATE TABLE #bdev( ";
                sqlSq = sqlSq + "LogicalName NVARCHAR(128) ";
                sqlSq = sqlSq + ",PhysicalName   NVARCHAR(255) ";
                sqlSq = sqlSq + ",Type       CHAR(1) ";
                sqlSq = sqlSq + ",FileGroupName  CHAR(50) ";
                sqlSq = sqlSq + ",Size       numeric(25,0) ";
                sqlSq = sqlSq + ",MaxSize    numeric(25,0) ";
                sqlSq = sqlSq + ",FileId    INT ";
                sqlSq = sqlSq + ",CreateLsn    INT ";
                sqlSq = sqlSq + ",DropLsn    INT ";
                sqlSq = sqlSq + ",UniqueId    NVARCHAR(255) ";
                sqlSq = sqlSq + ",ReadOnlyLsn    INT ";
                sqlSq = sqlSq + ",ReadWriteLsn    INT ";
                sqlSq = sqlSq + ",BackupSize    numeric(25,2) ";
                sqlSq = sqlSq + ",SourceFileBlockSize    numeric(25,2) ";
                sqlSq = sqlSq + ",FileGroupId    INT ";
                sqlSq = sqlSq + ",LogGroupId    UNIQUEIDENTIFIER ";
                sqlSq = sqlSq + ",DiffBaseLsn    NVARCHAR(255) ";
                sqlSq = sqlSq + ",DiffBaseGuid    NVARCHAR(255) ";
                sqlSq = sqlSq + ",IsReadOnly    numeric(25,0) ";
                sqlSq = sqlSq + ",IsPresent    numeric(25,0) ";
                sqlSq = sqlSq + ",TDEThumprint    NVARCHAR(255) ";
                sqlSq = sqlSq + ") ";
                sqlSq = sqlSq + "TRUNCATE TABLE #bdev ";
                sqlSq = sqlSq + "INSERT #bdev ";
                // The file path goes through sp_executesql as a parameter; FILELISTONLY only lists
                // the files in the backup and restores nothing.
                sqlSq = sqlSq + "EXEC sp_executesql N'RESTORE FILELISTONLY FROM DISK = @Bkpfile', N'@Bkpfile NVARCHAR(255)', @Bkpfile = @Bkpfile ";
                // Type 'D' marks the data file and 'L' the log file. Each SET takes a single
                // value, so a backup with more than one data or log file makes the subquery return
                // several rows and stops the procedure.
                sqlSq = sqlSq + "SET @BkpDbName = (SELECT LogicalName FROM #bdev Where Type='D') ";
                sqlSq = sqlSq + "Set @BkpDbLogName = (SELECT LogicalName FROM #bdev Where Type='L') ";
                // The target paths come from the database already named @DbName: its primary file
                // from sysdatabases and its log, file id 2, from sysaltfiles. If no database has
                // that name, both stay NULL and the files cannot be moved, so the target must
                // exist before the restore.
                sqlSq = sqlSq + "SET @DbDir = (SELECT RTRIM(filename) FROM master..sysdatabases where name=@DbName) ";
                sqlSq = sqlSq + "SET @DbLogDir = (select RTRIM(b.filename) from master..sysdatabases a inner join master..sysaltfiles b on a.dbid = b.dbid where fileid = 2 And a.name=@DbName) ";
                // REPLACE lets the restore overwrite the existing database even when the backup
                // came from a database with another name.
                sqlSq = sqlSq + "RESTORE DATABASE @DbName FROM DISK = @Bkpfile ";
                sqlSq = sqlSq + "With Move @BkpDbName To @DbDir, ";
                sqlSq = sqlSq + "Move @BkpDbLogName To @DbLogDir, REPLACE ";
                string ConnStr = "Data Source=" + ServerName + ";User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Master;";
                using (SqlConnection Conn = new SqlConnection(ConnStr))
                {
                    Conn.Open();
                    SqlCommand cmdSql = new SqlCommand();
                    cmdSql.CommandText = sqlSq;
                    cmdSql.CommandType = CommandType.Text;
                    cmdSql.Connection = Conn;
                    // Only the procedure definition is sent here; nothing is restored until
                    // RestoreBackUp calls it.
                    cmdSql.ExecuteNonQuery();
                }
            }
            catch (Exception excep)
            {
                Util.ErrLogger(excep.Message.ToString(),GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
            }
        }


        /// <summary>
        /// Returns the register as Name, Id and Listname in a table named BookList; Code is a
        /// constant empty string on every row, not a stored column.
        /// </summary>
        public DataTable CompanyList(string ServerName)
        {
            DataTable dtCmpList = new DataTable("BookList");
            try
            {
                string Query = string.Empty;
                Query = "SELECT Company As Name,Id,Listname,'' As Code  FROM mCompany";
                string ConnStr = "Data Source=" + ServerName + ";User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Horizon;";
                {
                    using (SqlConnection Conn = new SqlConnection(ConnStr))
                    {
                        Conn.Open();
                        SqlCommand cmdSql = new SqlCommand();
                        cmdSql.CommandText = Query;
                        cmdSql.CommandType = CommandType.Text;
                        cmdSql.Connection = Conn;
                        SqlDataAdapter adptrSql = new SqlDataAdapter(cmdSql);
                        adptrSql.Fill(dtCmpList);
                        Conn.Close();
                    }
                }
            }
            catch (Exception excep)
            {
                Util.ErrLogger(excep.Message.ToString(),GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
            }
            return dtCmpList;
        }

        /// <summary>
        /// Returns one more than the highest Id in mCompany, or 1 when the table is empty, since
        /// ISNULL turns the NULL MAX into 0. The WHERE keeps rows whose Id + 1 is not in use; the
        /// highest Id always qualifies, so the maximum is unchanged. Example: Ids 1, 2 and 4 keep
        /// rows 2 and 4, MAX is 4, and the result is 5. On error the result is 0.
        /// </summary>
        public int GetNextBookId(string ServerName)
        {
            int nextVal = 0;
            try
            {
                string Query = string.Empty;
                // Id + 1 is turned into text and compared with the int Id column; SQL Server
                // converts the text back to int for the comparison.
                Query = "select Isnull(max(Id),0)+1 As NxtMastId from mCompany WHERE convert(char(10),(Id)+1) not in (select Id from mCompany)";
                string ConnStr = "Data Source=" + ServerName + ";User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Horizon;";
                {
                    using (SqlConnection Conn = new SqlConnection(ConnStr))
                    {
                        Conn.Open();
                        SqlCommand cmdSql = new SqlCommand();
                        cmdSql.CommandText = Query;
                        cmdSql.CommandType = CommandType.Text;
                        cmdSql.Connection = Conn;
                        // An aggregate with no GROUP BY always returns one row, even for an empty
                        // table, and its value is an int, so the cast holds.
                        nextVal = (Int32)cmdSql.ExecuteScalar();
                    }
                }
            }
            catch (Exception excep)
            {
                Util.ErrLogger(excep.Message.ToString(),GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
            }
            return nextVal;
        }

        /// <summary>
        /// Returns the columns used for searching the register; BooksFromDate stays a date here,
        /// unlike the text form in AppBookDet. Errors leave an empty table.
        /// </summary>
        public DataTable CompanySearchList(string ServerName)
        {
            DataTable dtCmpList = new DataTable("BookList");
            try
            {
                string Query = string.Empty;
                Query = "SELECT Company,Id,FirmName,TIN,BooksFromDate,listName FROM mCompany ";
                string ConnStr = "Data Source=" + ServerName + ";User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Horizon;";
                {
                    using (SqlConnection Conn = new SqlConnection(ConnStr))
                    {
                        Conn.Open();
                        SqlCommand cmdSql = new SqlCommand();
                        cmdSql.CommandText = Query;
                        cmdSql.CommandType = CommandType.Text;
                        cmdSql.Connection = Conn;
                        SqlDataAdapter adptrSql = new SqlDataAdapter(cmdSql);
                        adptrSql.Fill(dtCmpList);
                        Conn.Close();
                    }
                }

            }
            catch (Exception excep)
            {
                Util.ErrLogger(excep.Message.ToString(),GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
            }
            return dtCmpList;
        }

        /// <summary>
        /// Returns the full editable record of the company with Id CmpId; an unknown Id gives a
        /// table with the columns and no rows.
        /// </summary>
        public DataTable CompanyEditData(string ServerName, int CmpId)
        {
            DataTable dtCmp = new DataTable("BookList");
            try
            {
                string Query = string.Empty;
                Query = "SELECT Company,Id,FirmName,DoorNo,Street,City,District,State,Country,PinCode,Phone1,Phone2, ";
                Query = Query + "Phone3,Fax,Email,WebSite,TIN,CST,FlicNo,DlicNo,ExciseRegNo,DbName,TallySyncName, ";
                Query = Query + "FinYearBegining,BooksFromDate,FinYrCd,ListName ";
                // CmpId is an int, so its text holds only digits and an optional minus sign, e.g.
                // 7 gives WHERE Id= 7.
                Query = Query + "FROM mCompany WHERE Id= " + CmpId.ToString();
                string ConnStr = "Data Source=" + ServerName + ";User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Horizon;";
                {
                    using (SqlConnection Conn = new SqlConnection(ConnStr))
                    {
                        Conn.Open();
                        SqlCommand cmdSql = new SqlCommand();
                        cmdSql.CommandText = Query;
                        cmdSql.CommandType = CommandType.Text;
                        cmdSql.Connection = Conn;
                        SqlDataAdapter adptrSql = new SqlDataAdapter(cmdSql);
                        adptrSql.Fill(dtCmp);
                        Conn.Close();
                    }
                }

            }
            catch (Exception excep)
            {
                Util.ErrLogger(excep.Message.ToString(),GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
            }
            return dtCmp;
        }

        /// <summary>
        /// Runs DbScript.Sql against connectionString batch by batch, splitting on GO lines as the
        /// SQL Server tools do, since GO is not a T-SQL statement and fails if sent. Non-empty
        /// lines are gathered until a line that starts with GO, then the batch goes to ExcStrSql on
        /// a new connection. Text after the last GO is never sent. Errors, including a missing
        /// file, are rethrown to the caller.
        /// </summary>
        protected void CreateDbFromScript(string connectionString)
        {            
            try
            {
                string SqlStmt = string.Empty;
                string SQLPath = string.Empty;                
                string SqlstrSql = string.Empty;

                // Location is the full path of the startup executable; GetDirectoryName strips the
                // file name from it.
                SQLPath = System.Reflection.Assembly.GetEntryAssembly().Location;
                // The script is looked for next to the program.
                SQLPath = Path.GetDirectoryName(SQLPath) + @"\DbScript.Sql";

                using (StreamReader sr = File.OpenText(SQLPath))
                {

                    while ((SqlStmt = sr.ReadLine()) != null)
                    {
                        // Only the first two characters are checked, case-sensitively, so "GO" and
                        // "GO 5" both end a batch, once, while "go" does not.
                        if (SqlStmt.Length >= 2 && SqlStmt.Substring(0, 2) == "GO")
                        {
                            this.ExcStrSql(connectionString, SqlstrSql);
                            SqlstrSql = string.Empty;
                        }
                        else
                        {
                            // Blank lines are dropped; each kept line gets a newline so that
                            // statements and -- comments on neighbouring lines stay apart.
                            if (SqlStmt.Length != 0)
                                if (SqlstrSql == string.Empty)
                                    SqlstrSql = SqlstrSql + SqlStmt + Environment.NewLine;
                                else
                                    SqlstrSql = SqlstrSql + SqlStmt + Environment.NewLine;
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Runs DefaultValues.Sql from the program's folder one line at a time: each non-empty line
        /// is sent on its own connection as a whole statement, so a statement split over several
        /// lines would be sent in pieces. The first failing line is logged and the rest of the file
        /// is skipped; lines already run stay applied.
        /// </summary>
        protected void LoadDefaultValues(string connectionString)
        {
            try
            {
                string SqlStmt = string.Empty;
                string SQLPath = string.Empty;                
                string SqlstrSql = string.Empty;

                SQLPath = System.Reflection.Assembly.GetEntryAssembly().Location;
                SQLPath = Path.GetDirectoryName(SQLPath) + @"\DefaultValues.Sql";

                using (StreamReader sr = File.OpenText(SQLPath))
                {
                    while ((SqlStmt = sr.ReadLine()) != null)
                    {
                        if (SqlStmt.Length != 0)
                        {
                            SqlstrSql = SqlstrSql + SqlStmt + Environment.NewLine;
                            this.ExcStrSql(connectionString, SqlstrSql);
                            SqlstrSql = string.Empty;
                        }
                    }
                }
            }
            catch (Exception excep)
            {
                Util.ErrLogger(excep.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
                return;
            }
        }

        /// <summary>
        /// Sends StrSql as one batch on a connection of its own and then closes it. There is no
        /// catch, so errors go to the caller, and nothing joins separate batches into one
        /// transaction.
        /// </summary>
        protected void ExcStrSql(string connectionString, string StrSql)
        {
            using (SqlConnection SqlCn = new SqlConnection(connectionString))
            {
                SqlCn.Open();
                SqlCommand Sqlcmd = new SqlCommand();
                Sqlcmd.CommandText = StrSql;
                Sqlcmd.CommandType = CommandType.Text;
                Sqlcmd.Connection = SqlCn;
                Sqlcmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// AddWithValue infers the SQL type from the value; a null value is sent as an empty
        /// string, so missing text fields are stored as '' rather than NULL.
        /// </summary>
        private void AddParam(SqlCommand Sqlcmd, string ParamName, object ParamValue)
        {
            Sqlcmd.Parameters.AddWithValue(ParamName, ParamValue ?? string.Empty);
        }

        /// <summary>
        /// Brackets a name for use as an identifier in CREATE or DROP DATABASE and doubles any ']'
        /// inside; for example a]b becomes [a]]b], and null becomes [].
        /// </summary>
        private string QuoteName(string Name)
        {
            return "[" + (Name ?? string.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Adds the register row for a new company to Horizon.mCompany, but only when a database
        /// named ListName already exists on the server; otherwise nothing is written. Errors are
        /// logged and not rethrown, so the caller sees no failure.
        /// </summary>
        protected void RetValInfo(DataStructs.Company SaveCmp,string ServerName)
        {
            string strSql = string.Empty;
            string SqlPath;
            
            try
            {
                if (chkDbName(ServerName,SaveCmp.ListName))
                {
                    SqlPath = "Data Source=" + ServerName + ";User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Horizon;";
                    using (SqlConnection SqlCn = new SqlConnection(SqlPath))
                    {
                        // .Date drops the time of day, e.g. 1 April 2015 10:30 becomes 1 April
                        // 2015 00:00, to match the date columns.
                        DateTime dvalue = Convert.ToDateTime (SaveCmp.FinYearBegining);
                        // Dates are sent as date values, so no text conversion takes place on the
                        // client or the server.
                        DateTime FYrBgn = dvalue.Date;
                        DateTime dvalue1 = Convert.ToDateTime (SaveCmp.BooksFromDate);
                        DateTime BFrom = dvalue1.Date;

                        strSql = " INSERT INTO mCompany (Company,FirmName,DoorNo,Street,City,District,State,Country,PinCode,Phone1,Phone2,Phone3,Fax,Email,WebSite,TIN,CST,FlicNo,DlicNo,ExciseRegNo,DbName,FinYearBegining,BooksFromDate,FinYrCd,ListName) Values (";
                        strSql = strSql + "@Company,@FirmName,@DoorNo,@Street,@City,@District,@State,@Country,@PinCode,@Phone1,@Phone2,@Phone3,@Fax,@Email,@WebSite"
                                + ",@Tin,@Cst,@FlicNo,@DlicNo,@ExciseRegNo,@DbName,@FinYearBegining,@BooksFromDate,@FinYrCd,@ListName)";
                        SqlCn.Open();
                        SqlCommand Sqlcmd = new SqlCommand();
                        Sqlcmd.CommandText = strSql;
                        Sqlcmd.CommandType = CommandType.Text;
                        Sqlcmd.Connection = SqlCn;
                        AddParam(Sqlcmd, "@Company", SaveCmp.CompanyName);
                        AddParam(Sqlcmd, "@FirmName", SaveCmp.FirmName);
                        AddParam(Sqlcmd, "@DoorNo", SaveCmp.DoorNo);
                        AddParam(Sqlcmd, "@Street", SaveCmp.Street);
                        AddParam(Sqlcmd, "@City", SaveCmp.City);
                        AddParam(Sqlcmd, "@District", SaveCmp.District);
                        AddParam(Sqlcmd, "@State", SaveCmp.State);
                        AddParam(Sqlcmd, "@Country", SaveCmp.Country);
                        AddParam(Sqlcmd, "@PinCode", SaveCmp.PinCode);
                        AddParam(Sqlcmd, "@Phone1", SaveCmp.Phone1);
                        AddParam(Sqlcmd, "@Phone2", SaveCmp.Phone2);
                        AddParam(Sqlcmd, "@Phone3", SaveCmp.Phone3);
                        AddParam(Sqlcmd, "@Fax", SaveCmp.Fax);
                        AddParam(Sqlcmd, "@Email", SaveCmp.Email);
                        AddParam(Sqlcmd, "@WebSite", SaveCmp.WebSite);
                        AddParam(Sqlcmd, "@Tin", SaveCmp.Tin);
                        AddParam(Sqlcmd, "@Cst", SaveCmp.Cst);
                        AddParam(Sqlcmd, "@FlicNo", SaveCmp.FoodLic);
                        AddParam(Sqlcmd, "@DlicNo", SaveCmp.DrugLic);
                        AddParam(Sqlcmd, "@ExciseRegNo", SaveCmp.ExciseRegNo);
                        // The DbName column also gets ListName, the name SaveCompany created the
                        // company's database under.
                        AddParam(Sqlcmd, "@DbName", SaveCmp.ListName);
                        AddParam(Sqlcmd, "@FinYearBegining", FYrBgn);
                        AddParam(Sqlcmd, "@BooksFromDate", BFrom);
                        AddParam(Sqlcmd, "@FinYrCd", SaveCmp.FinYrCd);
                        AddParam(Sqlcmd, "@ListName", SaveCmp.ListName);
                        Sqlcmd.ExecuteNonQuery();
                    }
                }
            }
            catch(Exception excep)
            {
                HUtil oUtil = new HUtil();
                // Unlike the handlers that use Util, the tag is the method name followed by " :
                // Error Msg", without the class name.
                oUtil.ErrLogger(excep.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
            }
        }

        /// <summary>
        /// Overwrites the register row whose Id is SaveCmp.Id with the struct's fields; DbName,
        /// FinYrCd and TallySyncName keep their stored values. An Id with no row updates nothing
        /// and raises no error; other errors are logged and swallowed.
        /// </summary>
        protected void UpdateCompanyInfo(DataStructs.Company SaveCmp,string ServerName)
        {
            string StrSql = string.Empty;
            try
            {
                // The dates are converted before any connection opens, so a bad date fails without
                // touching the server.
                DateTime dvalue = Convert.ToDateTime(SaveCmp.FinYearBegining);
                DateTime FYrBgn = dvalue.Date;
                DateTime dvalue1 = Convert.ToDateTime(SaveCmp.BooksFromDate);
                DateTime BFrom = dvalue1.Date;

                string SqlPath = "Data Source=" + ServerName + ";User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Horizon;";
                using (SqlConnection SqlCn = new SqlConnection(SqlPath))
                {
                    StrSql = "UPDATE mCompany SET Company=@Company,FirmName=@FirmName" +
                                ",DoorNo=@DoorNo,Street=@Street,City=@City,District=@District" +
                                ",State=@State,Country=@Country,PinCode=@PinCode" +
                                ",Phone1=@Phone1,Phone2=@Phone2,Phone3=@Phone3,Fax=@Fax" +
                                ",Email=@Email,WebSite=@WebSite,Tin=@Tin,Cst=@Cst" +
                                ",FlicNo=@FlicNo,DlicNo=@DlicNo,ExciseRegNo=@ExciseRegNo" +
                                ",FinYearBegining=@FinYearBegining,BooksFromDate=@BooksFromDate,ListName=@ListName " +
                                "WHERE Id=" + SaveCmp.Id.ToString();

                    SqlCn.Open();
                    SqlCommand Sqlcmd = new SqlCommand();
                    Sqlcmd.CommandText = StrSql;
                    Sqlcmd.CommandType = CommandType.Text;
                    Sqlcmd.Connection = SqlCn;
                    AddParam(Sqlcmd, "@Company", SaveCmp.CompanyName);
                    AddParam(Sqlcmd, "@FirmName", SaveCmp.FirmName);
                    AddParam(Sqlcmd, "@DoorNo", SaveCmp.DoorNo);
                    AddParam(Sqlcmd, "@Street", SaveCmp.Street);
                    AddParam(Sqlcmd, "@City", SaveCmp.City);
                    AddParam(Sqlcmd, "@District", SaveCmp.District);
                    AddParam(Sqlcmd, "@State", SaveCmp.State);
                    AddParam(Sqlcmd, "@Country", SaveCmp.Country);
                    AddParam(Sqlcmd, "@PinCode", SaveCmp.PinCode);
                    AddParam(Sqlcmd, "@Phone1", SaveCmp.Phone1);
                    AddParam(Sqlcmd, "@Phone2", SaveCmp.Phone2);
                    AddParam(Sqlcmd, "@Phone3", SaveCmp.Phone3);
                    AddParam(Sqlcmd, "@Fax", SaveCmp.Fax);
                    AddParam(Sqlcmd, "@Email", SaveCmp.Email);
                    AddParam(Sqlcmd, "@WebSite", SaveCmp.WebSite);
                    AddParam(Sqlcmd, "@Tin", SaveCmp.Tin);
                    AddParam(Sqlcmd, "@Cst", SaveCmp.Cst);
                    AddParam(Sqlcmd, "@FlicNo", SaveCmp.FoodLic);
                    AddParam(Sqlcmd, "@DlicNo", SaveCmp.DrugLic);
                    AddParam(Sqlcmd, "@ExciseRegNo", SaveCmp.ExciseRegNo);
                    AddParam(Sqlcmd, "@FinYearBegining", FYrBgn);
                    AddParam(Sqlcmd, "@BooksFromDate", BFrom);
                    AddParam(Sqlcmd, "@ListName", SaveCmp.ListName);
                    Sqlcmd.ExecuteNonQuery();
                }
            }
            catch(Exception excep)
            {
                HUtil oUtil = new HUtil();
                oUtil.ErrLogger(excep.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
            }
        }

        /// <summary>
        /// Removes the register row with SaveCmp.Id and leaves the company's database alone;
        /// SaveCompany drops that database first.
        /// </summary>
        protected void DeleteCompanyInfo(DataStructs.Company SaveCmp, string ServerName)
        {
            string StrSql = string.Empty;
            try
            {
                string SqlPath = "Data Source=" + ServerName + ";User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Horizon;";
                using (SqlConnection SqlCn = new SqlConnection(SqlPath))
                {
                    StrSql = "DELETE FROM mCompany WHERE Id=" + SaveCmp.Id.ToString();
                    SqlCn.Open();
                    SqlCommand Sqlcmd = new SqlCommand();
                    Sqlcmd.CommandText = StrSql;
                    Sqlcmd.CommandType = CommandType.Text;
                    Sqlcmd.Connection = SqlCn;
                    Sqlcmd.ExecuteNonQuery();

                }
            }
            catch(Exception excep)
            {
                HUtil oUtil = new HUtil();
                oUtil.ErrLogger(excep.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
            }
        }

        /// <summary>
        /// Dispatches on SaveMode. SAVE creates a database named ListName, builds it from the
        /// scripts and adds the register row, but only if no such database exists yet; otherwise
        /// the call does nothing. UPDATE rewrites the register row. DELETE drops the database named
        /// by DBname, then removes the row. Any other mode, null included, does nothing. Errors are
        /// logged, not rethrown.
        /// </summary>
        public void SaveCompany(DataStructs.Company SaveCmp,string ServerName)
        {
            string StrSql = string.Empty;
            string SqlPath;
            try
            {
                if (SaveCmp.SaveMode == "SAVE")
                {
                    // chkDbName also returns false when the server cannot be reached; in that case
                    // the CREATE below fails and is logged.
                    if (!chkDbName(ServerName,SaveCmp.ListName))
                    {
                        SqlPath = "Data Source=" + ServerName + ";User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Master;";
                        using (SqlConnection SqlCn = new SqlConnection(SqlPath))
                        {
                            if (SaveCmp.SaveMode == "SAVE")
                            {
                                // CREATE DATABASE cannot take its name as a parameter, so the name
                                // is bracketed by QuoteName instead.
                                StrSql = "CREATE DATABASE " + QuoteName(SaveCmp.ListName);
                                SqlCn.Open();
                                SqlCommand Sqlcmd = new SqlCommand();
                                Sqlcmd.CommandText = StrSql;
                                Sqlcmd.CommandType = CommandType.Text;
                                Sqlcmd.Connection = SqlCn;
                                Sqlcmd.ExecuteNonQuery();

                                // Initial Catalog names the new database, so the script's objects
                                // are created in it and not in master.
                                CreateDbFromScript("Data Source=" + ServerName + ";User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=" +  SaveCmp.ListName + ";");
                                // A script failure stops the save before the register row is added.
                                // A failure in the default values is logged, and the row is still added.
                                LoadDefaultValues("Data Source=" + ServerName + ";User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=" + SaveCmp.ListName + ";");                                
                                // RetValInfo repeats the existence check, which passes now that
                                // the database has been created.
                                RetValInfo(SaveCmp, ServerName);                               
                            }
                        }                        
                    }
                }
                else if (SaveCmp.SaveMode ==  "UPDATE")
                {
                        // This path creates and renames no database, even when ListName has
                        // changed.
                        UpdateCompanyInfo(SaveCmp,ServerName);
                }
                else if (SaveCmp.SaveMode == "DELETE")
                {
                    SqlPath = "Data Source=" + ServerName + ";User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Master;";
                    using (SqlConnection SqlCn = new SqlConnection(SqlPath))
                    {
                        // The drop comes before the row delete: if it fails, the exception skips
                        // DeleteCompanyInfo and the row stays, so the register still lists the
                        // company.
                        StrSql = "DROP DATABASE " + QuoteName(SaveCmp.DBname);
                        SqlCn.Open();
                        SqlCommand Sqlcmd = new SqlCommand();
                        Sqlcmd.CommandText = StrSql;
                        Sqlcmd.CommandType = CommandType.Text;
                        Sqlcmd.Connection = SqlCn;
                        Sqlcmd.ExecuteNonQuery();

                    }
                    DeleteCompanyInfo(SaveCmp,ServerName);

                }
            }
            catch (Exception excep)
            {
                HUtil oUtil = new HUtil();
                oUtil.ErrLogger(excep.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg");
            }
        }

        /// <summary>
        /// Calls RestoreDb2005 in master to restore the backup at BkpPath over the existing
        /// database DbName. A CommandTimeout of 0 makes ADO.NET wait with no limit, where the
        /// default is 30 seconds and a large restore can take longer. AddParam sends a null path or
        /// name as an empty string.
        /// </summary>
        public void RestoreBackUp(string ServerName, string BkpPath, string DbName)
        {
            try
            {
                string StrSql = string.Empty;
                StrSql = "RestoreDb2005";
                string SqlPath;
                SqlPath = "Data Source=" + ServerName + ";User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog=Master;";
                using (SqlConnection SqlCn = new SqlConnection(SqlPath))
                {
                    SqlCn.Open();
                    SqlCommand Sqlcmd = new SqlCommand();
                    Sqlcmd.CommandText = StrSql;
                    Sqlcmd.CommandType = CommandType.StoredProcedure;
                    Sqlcmd.Connection = SqlCn;
                    Sqlcmd.CommandTimeout = 0;
                    AddParam(Sqlcmd, "@DbName", DbName);
                    AddParam(Sqlcmd, "@Bkpfile", BkpPath);
                    Sqlcmd.ExecuteNonQuery();
                }

            }
            catch (Exception excep)
            {
                Util.ErrLogger(excep.Message.ToString(),GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Copies the company details stored inside the restored database DbName into register row
        /// CmpId. It reads that database's own mCompany, whose key column is CompanyId, turns it
        /// into a Company through LoadFirmDet, and saves it in UPDATE mode, so only the register
        /// row changes. The read uses ServerName, while the save uses the server in
        /// HorizonMainClass.SftInfo.
        /// </summary>
        public void RestoreBookDetails(string ServerName, string DbName, int CmpId)
        {
            try
            { 
                DataTable dtCmp = new DataTable("BookList");
                DataStructs.Company SaveCmp = default(DataStructs.Company);
                string Query = string.Empty;
                Query = "SELECT Company,CompanyId,FirmName,DoorNo,Street,City,District,State,Country,PinCode,Phone1,Phone2, ";
                Query = Query + "Phone3,Fax,Email,WebSite,TIN,CST,FlicNo,DlicNo,ExciseRegNo,DbName,TallySyncName, ";
                Query = Query + "FinYearBegining,BooksFromDate,FinYrCd ";
                Query = Query + "FROM mCompany ";
                // DbName goes into Initial Catalog, so the query reads the restored database, not
                // Horizon.
                string ConnStr = "Data Source=" + ServerName + ";User Id=sa;Password=YOUR_SA_PASSWORD;Initial Catalog= " + DbName.ToString();
                {
                    using (SqlConnection Conn = new SqlConnection(ConnStr))
                    {
                        Conn.Open();
                        SqlCommand cmdSql = new SqlCommand();
                        cmdSql.CommandText = Query;
                        cmdSql.CommandType = CommandType.Text;
                        cmdSql.Connection = Conn;
                        SqlDataAdapter adptrSql = new SqlDataAdapter(cmdSql);
                        adptrSql.Fill(dtCmp);
                        Conn.Close();
                    }
                }
                SaveCmp = LoadFirmDet(dtCmp);
                // SaveMode and Id replace what LoadFirmDet set, so the register Id CmpId, not the
                // CompanyId read from the backup, picks the row to update.
                SaveCmp.SaveMode = "UPDATE";
                SaveCmp.Id = CmpId ;               
                SaveCompany(SaveCmp, HorizonMainClass.SftInfo.ServerName);
            }
            catch (Exception excep)
            {
                Util.ErrLogger(excep.Message.ToString(),GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Maps mCompany rows into one Company value. Each row overwrites the previous one, so with
        /// several rows the last wins, and an empty table returns default(DataStructs.Company)
        /// unchanged. ListName is rebuilt from the company name through Util.Listname rather than
        /// read from a column. A NULL date column becomes an empty string, which Convert.ToDateTime
        /// rejects with a FormatException that reaches the catch in RestoreBookDetails.
        /// </summary>
        private DataStructs.Company LoadFirmDet(DataTable CmpDet)
        {
            DataStructs.Company infoFirm = default(DataStructs.Company);
            foreach (DataRow dr in CmpDet.Rows)
            {
                infoFirm.Id = Convert.ToInt32(dr["CompanyId"].ToString().Trim());
                infoFirm.CompanyName = dr["Company"].ToString().Trim();
                infoFirm.ListName = Util.Listname (dr["Company"].ToString().Trim());
                infoFirm.FirmName = dr["FirmName"].ToString().Trim();
                infoFirm.DoorNo = dr["DoorNo"].ToString().Trim();
                infoFirm.Street = dr["Street"].ToString().Trim();
                infoFirm.City = dr["City"].ToString().Trim();
                infoFirm.District = dr["District"].ToString().Trim();
                infoFirm.State = dr["State"].ToString().Trim();
                infoFirm.Country = dr["Country"].ToString().Trim();
                infoFirm.PinCode = dr["PinCode"].ToString().Trim();
                infoFirm.Phone1 = dr["Phone1"].ToString().Trim();
                infoFirm.Phone2 = dr["Phone2"].ToString().Trim();
                infoFirm.Phone3 = dr["Phone3"].ToString().Trim();
                infoFirm.Fax = dr["Fax"].ToString().Trim();
                infoFirm.Email = dr["Email"].ToString().Trim();
                infoFirm.WebSite = dr["WebSite"].ToString().Trim();
                infoFirm.Tin = dr["Tin"].ToString().Trim();
                infoFirm.Cst = dr["Cst"].ToString().Trim();
                infoFirm.FoodLic = dr["FlicNo"].ToString().Trim();
                infoFirm.DrugLic = dr["DlicNo"].ToString().Trim();
                infoFirm.ExciseRegNo = dr["ExciseRegNo"].ToString().Trim();
                // The date is turned into text and parsed again, both times with the current
                // culture.
                infoFirm.FinYearBegining = Convert.ToDateTime (dr["FinYearBegining"].ToString().Trim());
                infoFirm.BooksFromDate = Convert.ToDateTime(dr["BooksFromDate"].ToString().Trim());
                // FinYrCd holds the calendar year of the financial-year start as text; a start of
                // 1 April 2015 gives "2015".
                infoFirm.FinYrCd = infoFirm.FinYearBegining.Year.ToString();                
               
            }
            return infoFirm;
        }

    }
}
