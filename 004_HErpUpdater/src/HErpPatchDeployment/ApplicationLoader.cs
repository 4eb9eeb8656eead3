/*
 * Sets up and maintains the SQL Server databases behind the application: a central "Horizon"
 * catalog holding the mCompany register, one database per company, and a RestoreDb2005 procedure
 * in master. AppLoader runs first: it checks that the server answers, creates whatever part of the
 * central catalog is missing, stores the Horizon connection string in HorizonMainClass.CnString
 * and returns the number of registered companies. The other public methods list and edit register
 * rows, create company databases from .Sql files in HorizonMainClass.SftInfo.AppPath, migrate or
 * check schemas through server-side procedures, and restore backups. Each call opens its own
 * SqlConnection from a server name. Most failures are logged through Util.ErrLogger and turned
 * into a default result, while the script runners show a message box and some of them rethrow.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Windows;

namespace HErpPatchDeployment
{
    /// <summary>
    /// Holds no database state between calls; every method builds its connection string from the
    /// server or database name it is given, so methods can be called in any order once the central
    /// catalog exists.
    /// </summary>
    class ApplicationLoader
    {
        /// <summary>
        /// The shared helper that the instance methods use for reading configuration, logging
        /// errors and, in LoadFirmDet, turning a company name into a list name.
        /// </summary>
        HUtil Util = new HUtil();
        string DbName = string.Empty;

        /// <summary>
        /// Returns the row count of Horizon.mCompany when the server, the Horizon database and the
        /// table all exist. It returns 0 when the table or database has just been created, or when
        /// anything fails. For example, a reachable server with Horizon and three mCompany rows
        /// returns 3. A server without Horizon gets the database, the table and the restore
        /// procedure, and the call returns 0.
        /// </summary>
        public int AppLoader()
        {
            int NoOfCmp = 0;
            string ServerName = string.Empty;
            try
            {
                Util.readconfig();
                ServerName = HorizonMainClass.SftInfo.ServerName;
                DataStructs.SoftwareInfo Sft = HorizonMainClass.SftInfo;

                // Each check returns false both when the object is missing and when the check
                // itself fails, so an error in a check leads into the matching creation branch.
                if (chkServer(ServerName)) //Check For Server
                {
                    if (chkAppDatabase(ServerName)) // Check for Horizon DB Existance
                    {
                        // When the Horizon database exists but mCompany does not, only the table
                        // is created here. RestoreDb2005 is created only in the branch where the
                        // whole database was missing.
                        if (chkAppCmpTbl(ServerName)) //Check For Component Table Existance in Horizon Db
                        {
                            NoOfCmp = NoOfFirms(ServerName); // No. of Firms
                        }
                        else // Create Company Table
                        {
                            // A table that has just been created has no rows, so the count is set
                            // to 0 directly instead of being queried.
                            CreateAppCmpTble(ServerName);
                            NoOfCmp = 0;
                        }
                    }
                    else // if Horizon DB Not found
                    {
                        // The order matters: CreateAppCmpTble connects with Initial Catalog
                        // Horizon, so it can only succeed after the database exists.
                        // CreateRestoreDbProc connects to master, which places the procedure where
                        // RestoreBackUp later calls it from a master connection.
                        CreateAppDatabase(ServerName); // Create Horizon Db
                        CreateAppCmpTble(ServerName); //Create Company Table
                        CreateRestoreDbProc(ServerName); // Crete RESTORE stored Proc
                        NoOfCmp = 0;
                    }
                }
                else
                {
                    // Application.Shutdown only asks WPF to close. Execution continues to the
                    // connection-string assignment and the return below.
                    MessageBox.Show("Server Not Found");
                    System.Windows.Application.Current.Shutdown();
                }
            }
            catch (Exception ex)
            {
                // The check and create helpers catch and log their own exceptions, so this handler
                // is mainly reached by failures outside them, such as in Util.readconfig or in
                // reading HorizonMainClass.SftInfo.
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                NoOfCmp = 0;
                System.Windows.Application.Current.Shutdown();
            }

            // This runs on every path, including failures. If the exception happened before
            // ServerName was read, the Data Source part stays empty.
            HorizonMainClass.CnString = "Data Source=" + ServerName + "; User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + "Horizon" + ";";
            return NoOfCmp;
        }

        /// <summary>
        /// Succeeds only if a connection to master opens with the fixed login. Any failure is
        /// logged and reported as false, whether the host is unknown, the login is refused or the
        /// attempt times out.
        /// </summary>
        protected bool chkServer(string ServerName)
        {
            bool ChkSer = false;
            try
            {
                using (SqlConnection conn = new SqlConnection("Data Source=" + ServerName + "; User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + "Master" + ";"))
                {
                    conn.Open();
                    ChkSer = true;
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                ChkSer = false;
            }
            return ChkSer;
        }
        /// <summary>
        /// Counts the sys.databases rows named Horizon; one or more means present. A query error
        /// also yields false, and AppLoader then tries to create the database.
        /// </summary>
        protected bool chkAppDatabase(string ServerName)
        {
            bool Status = false;
            try
            {
                using (SqlConnection conn = new SqlConnection("Data Source=" + ServerName + "; User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + "Master" + ";"))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand();
                    int count;
                    cmd.CommandText = "SELECT count(*) FROM sys.databases WHERE name = N'Horizon'";
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    // COUNT(*) comes back as a SQL int, so the unboxing cast to int is valid.
                    count = (int)cmd.ExecuteScalar();
                    if (count == 0)
                    {
                        Status = false;
                    }
                    else
                    {
                        Status = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                Status = false;
            }
            return Status;
        }
        /// <summary>
        /// The name is passed as a parameter, and a null DbName becomes an empty string through
        /// AddSqlParameter, which matches no database. Because errors also give false, SaveCompany
        /// treats a failed check as "database absent" and goes on to CREATE DATABASE. RetValInfo,
        /// by contrast, writes its register row only when this returns true.
        /// </summary>
        public bool chkDbName(string ServerName, string DbName)
        {
            bool Status = false;
            try
            {
                using (SqlConnection conn = new SqlConnection("Data Source=" + ServerName + "; User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + "Master" + ";"))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand();
                    int count;
                    cmd.CommandText = "SELECT count(*) FROM sys.databases WHERE name = @DbName";
                    AddSqlParameter(cmd, "@DbName", DbName);
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    count = (int)cmd.ExecuteScalar();
                    if (count == 0)
                    {
                        Status = false;
                    }
                    else
                    {
                        Status = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                Status = false;
            }
            return Status;
        }
        /// <summary>
        /// The check connects with Initial Catalog Horizon, so it returns false when that database
        /// is missing. Type U restricts the match to a user table, so a view named mCompany would
        /// not count.
        /// </summary>
        protected bool chkAppCmpTbl(string ServerName)
        {
            bool Status = false;
            try
            {
                using (SqlConnection conn = new SqlConnection("Data Source=" + ServerName + "; User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + "Horizon" + ";"))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand();
                    int count;
                    // OBJECT_ID resolves the schema-qualified name in the current database, which
                    // is Horizon because of the connection's Initial Catalog.
                    cmd.CommandText = "SELECT COUNT(*) FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[mCompany]') AND type in (N'U')";
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    count = (int)cmd.ExecuteScalar();
                    if (count == 0)
                    {
                        Status = false;
                    }
                    else
                    {
                        Status = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                Status = false;
            }
            return Status;

        }
        /// <summary>
        /// Returns how many rows mCompany holds, not an identifier; with Ids 1, 2 and 5 the result
        /// is 3. On any error the logged result is 0, the same value a fresh empty table gives.
        /// </summary>
        protected int NoOfFirms(string ServerName)
        {
            int NxtCmpId = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection("Data Source=" + ServerName + "; User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + "Horizon" + ";"))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand();

                    cmd.CommandText = "SELECT COUNT(*) FROM mcompany";
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    NxtCmpId = (int)cmd.ExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }

            return NxtCmpId;
        }
        /// <summary>
        /// Reads every register row for a list display. BooksFromDate is turned into text by
        /// CONVERT style 103 (dd/mm/yyyy) cut to CHAR(10), so 2023-04-01 arrives as the string
        /// "01/04/2023". On error the returned table is empty and has no columns.
        /// </summary>
        public DataTable AppBookDet(string ServerName)
        {
            DataTable BkList = new DataTable();
            try
            {
                string ServerConStr = "Data Source=" + ServerName + "; User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + "Horizon" + ";";
                string StrSql = "SELECT company,FirmName,CONVERT(CHAR(10),BooksFromDate,103) As BooksFromDate,Id,DbName FROM mcompany";

                using (SqlConnection conn = new SqlConnection(ServerConStr))
                {
                    conn.Open();
                    SqlDataAdapter adapter2 = new SqlDataAdapter(new SqlCommand(StrSql, conn));
                    adapter2.Fill(BkList);
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return BkList;
        }
        /// <summary>
        /// Creates the central database from a master connection. A failure is only logged, so in
        /// AppLoader the following CreateAppCmpTble still runs and logs its own failure.
        /// </summary>
        protected void CreateAppDatabase(string ServerName)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection("Data Source=" + ServerName + "; User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + "Master" + ";"))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandText = "CREATE DATABASE HORIZON";
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Creates the register table. There is no existence test in the statement, so it is only
        /// called after chkAppCmpTbl reported the table missing, or on a newly created database. Id
        /// is an IDENTITY starting at 1 with step 1, so the server assigns Ids on insert. The
        /// column names must stay in step with the INSERT in RetValInfo, the UPDATE in
        /// UpdateCompanyInfo and the SELECT lists in this class.
        /// </summary>
        protected void CreateAppCmpTble(string ServerName)
        {
            try
            {
                string Crstr = string.Empty;

                Crstr = "CREATE TABLE [dbo].[mCompany]( ";
                Crstr += "[Id] [int] IDENTITY(1,1) NOT NULL, ";
                Crstr += "[Company] [nvarchar](50) NOT NULL, ";
                Crstr += "[FirmName] [nvarchar](50) NULL, ";
                Crstr += "[DoorNo] [nvarchar](50) NULL, ";
                Crstr += "[Street] [nvarchar](50) NULL, ";
                Crstr += "[City] [nvarchar](50) NULL, ";
                Crstr += "[District] [nvarchar](50) NULL, ";
                Crstr += "[State] [nvarchar](50) NULL, ";
                Crstr += "[Country] [nvarchar](50) NULL, ";
                Crstr += "[PinCode] [nvarchar](50) NULL, ";
                Crstr += "[Phone1] [nvarchar](50) NULL, ";
                Crstr += "[Phone2] [nvarchar](50) NULL, ";
                Crstr += "[Phone3] [nvarchar](50) NULL, ";
                Crstr += "[Fax] [nvarchar](50) NULL, ";
                Crstr += "[Email] [nvarchar](50) NULL, ";
                Crstr += "[WebSite] [nvarchar](50) NULL, ";
                Crstr += "[TIN] [nvarchar](50) NULL, ";
                Crstr += "[CST] [nvarchar](50) NULL, ";
                Crstr += "[FlicNo] [nvarchar](50) NULL, ";
                Crstr += "[DlicNo] [nvarchar](50) NULL, ";
                Crstr += "[ExciseRegNo] [nvarchar](50) NULL, ";
                Crstr += "[ListName] [nvarchar](50) NULL, ";
                Crstr += "[DbName] [nvarchar](50) NULL, ";
                Crstr += "[TallySyncName] [nvarchar](50) NULL, ";
                // These two columns are SQL date, with no time part. RetValInfo and
                // UpdateCompanyInfo strip the time with .Date before sending the values.
                Crstr += "[FinYearBegining] [date] NULL, ";
                Crstr += "[BooksFromDate] [date] NULL, ";
                Crstr += "[FinYrCd] [int] NULL, ";
                Crstr += "[DatabaseVersion] [nvarchar](50) NULL, ";
                Crstr += "[ExecutableVersion] [nvarchar](50) NULL, ";
                Crstr += "[LastUpdateDate] [date] NULL, ";
                Crstr += "[FldMaxlicencekey] [nvarchar](50) NULL, ";
                Crstr += "[FldMaxcustomerIdentification] [nvarchar](50) NULL, ";
                Crstr += "[FldMaxwebserviceAddress] [nvarchar](50) NULL, ";
                Crstr += "[FldMaxDistributorName] [nvarchar](50) NULL ";
                Crstr += ") ON [PRIMARY] ";


                using (SqlConnection conn = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + "Horizon" + ";"))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand();

                    cmd.CommandText = Crstr;
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Installs RestoreDb2005 in master. Given a target database name and a backup path, it
        /// reads the logical file names from the backup, looks up where the target's data and log
        /// files currently live, and restores the backup over the target with MOVE to those paths
        /// and REPLACE. The target database must therefore already exist, because its current file
        /// locations supply the MOVE destinations.
        /// </summary>
        protected void CreateRestoreDbProc(string ServerName)
        {
            try
            {
                string Crstr = string.Empty;

                Crstr = "CREATE  PROCEDURE RestoreDb2005 ";
                Crstr += "@DbName NVARCHAR(255), ";
                Crstr += "@Bkpfile NVARCHAR(255) ";
                Crstr += "As ";
                Crstr += "DECLARE ";
                Crstr += "@BkpDbLogName NVARCHAR(255), ";
                Crstr += "@BkpDbName NVARCHAR(255), ";
                Crstr += "@DbLogDir NVARCHAR(255), ";
                Crstr += "@DbDir NVARCHAR(255), ";
                Crstr += "@BkpfileLit NVARCHAR(MAX), ";
                Crstr += "@sql NVARCHAR(MAX) ";
                // Single quotes in the path are doubled so it can sit inside a quoted literal in
                // the dynamic SQL; C:\O'Neil\a.bak becomes C:\O''Neil\a.bak.
                Crstr += "SET @BkpfileLit = REPLACE(@Bkpfile, '''', '''''') ";
                // INSERT ... EXEC only works when this temp table's columns are compatible in
                // number and type with the result set that RESTORE FILELISTONLY returns on the
                // server in use.
                Crstr += "CREATE TABLE #bdev( ";
                Crstr += "LogicalName NVARCHAR(128) ";
                Crstr += ",PhysicalName   NVARCHAR(255) ";
                Crstr += ",Type       CHAR(1) ";
                Crstr += ",FileGroupName  CHAR(50) ";
                Crstr += ",Size       numeric(25,0) ";
                Crstr += ",MaxSize    numeric(25,0) ";
                Crstr += ",FileId    INT ";
                Crstr += ",CreateLsn    INT ";
                Crstr += ",DropLsn    INT ";
                Crstr += ",UniqueId    NVARCHAR(255) ";
                Crstr += ",ReadOnlyLsn    INT ";
                Crstr += ",ReadWriteLsn    INT ";
                Crstr += ",BackupSize    numeric(25,2) ";
                Crstr += ",SourceFileBlockSize    numeric(25,2) ";
                Crstr += ",FileGroupId    INT ";
                Crstr += ",LogGroupId    UNIQUEIDENTIFIER ";
                Crstr += ",DiffBaseLsn    NVARCHAR(255) ";
                Crstr += ",DiffBaseGuid    NVARCHAR(255) ";
                Crstr += ",IsReadOnly    numeric(25,0) ";
                Crstr += ",IsPresent    numeric(25,0) ";
                Crstr += ",TDEThumprint    NVARCHAR(255) ";
                Crstr += ") ";
                Crstr += "TRUNCATE TABLE #bdev ";
                Crstr += "INSERT #bdev ";
                // The backup's file list is captured into #bdev so the logical data and log names
                // can be selected from it below.
                Crstr += "EXEC('RESTORE FILELISTONLY FROM DISK = ''' + @BkpfileLit + '''') ";
                // A SET from a subquery needs at most one row, so this expects exactly one data
                // file (Type D) and one log file (Type L) in the backup.
                Crstr += "SET @BkpDbName = (SELECT LogicalName FROM #bdev Where Type='D') ";
                Crstr += "Set @BkpDbLogName = (SELECT LogicalName FROM #bdev Where Type='L') ";
                // The data file path comes from master..sysdatabases for the target database;
                // RTRIM later removes the fixed-width padding before the path is embedded.
                Crstr += "SET @DbDir = (SELECT filename FROM master..sysdatabases where name=@DbName) ";
                // File id 2 is the first log file of a database. Its physical path becomes the
                // destination for the backup's log file.
                Crstr += "SET @DbLogDir = (select b.filename from master..sysdatabases a inner join master..sysaltfiles b on a.dbid = b.dbid where fileid = 2 And a.name=@DbName) ";
                // QUOTENAME brackets the target database name. The other embedded values have
                // their single quotes doubled, so names and paths containing quotes still form a
                // valid RESTORE statement.
                Crstr += "SET @sql = 'RESTORE DATABASE ' + QUOTENAME(@DbName) + ' FROM DISK = ''' + @BkpfileLit + ''' ";
                Crstr += "With Move '''+ REPLACE(@BkpDbName, '''', '''''') + ''' To '''+ REPLACE(RTRIM(@DbDir), '''', '''''') +''', ";
                // REPLACE lets the restore overwrite the existing target database even though it
                // holds a different database.
                Crstr += "Move '''+ REPLACE(@BkpDbLogName, '''', '''''') + '''To '''+ REPLACE(RTRIM(@DbLogDir), '''', '''''') +''',REPLACE' ";
                Crstr += "EXEC (@sql) ";

                // The connection catalog is master, so the procedure is created there and can be
                // run from any master connection.
                using (SqlConnection conn = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + "Master" + ";"))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand();

                    cmd.CommandText = Crstr;
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Returns the register in a fixed shape for a picker: Company is renamed Name, and an
        /// empty-string Code column is added to every row. The DataTable is named BookList.
        /// </summary>
        public DataTable CompanyList(string ServerName)
        {
            DataTable BkList = new DataTable("BookList");
            try
            {
                string StrSql = string.Empty;
                StrSql = "SELECT Company As Name,Id,Listname,'' As Code  FROM mCompany";

                using (SqlConnection conn = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + "Horizon" + ";"))
                {
                    conn.Open();

                    SqlDataAdapter adapter2 = new SqlDataAdapter(new SqlCommand() { CommandText = StrSql, CommandType = CommandType.Text, Connection = conn });
                    adapter2.Fill(BkList);
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return BkList;
        }
        /// <summary>
        /// The query takes the largest Id whose successor Id is not in the table and adds 1. The
        /// largest Id always qualifies, so the result is max(Id)+1: Ids 1, 2, 3, 5 give 6, and an
        /// empty table gives ISNULL(NULL,0)+1 = 1. On error it returns 0. The number is only
        /// computed, not reserved, and the IDENTITY column may hand out a different Id on insert.
        /// </summary>
        public int GetNextBookId(string ServerName)
        {
            int NxtMastId = 0;
            try
            {
                string StrSql = string.Empty;
                StrSql = "select Isnull(max(Id),0)+1 As NxtMastId from mCompany WHERE convert(char(10),(Id)+1) not in (select Id from mCompany)";

                using (SqlConnection conn = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + "Horizon" + ";"))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand();

                    cmd.CommandText = StrSql;
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;

                    NxtMastId = (Int32)cmd.ExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return NxtMastId;
        }
        /// <summary>
        /// Same source rows as AppBookDet, but BooksFromDate is returned as a date value rather
        /// than as formatted text.
        /// </summary>
        public DataTable CompanySearchList(string ServerName)
        {
            DataTable BkList = new DataTable("BookList");
            try
            {
                string StrSql = string.Empty;
                StrSql = "SELECT Company,Id,FirmName,TIN,BooksFromDate,listName FROM mCompany ";

                using (SqlConnection conn = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + "Horizon" + ";"))
                {
                    conn.Open();

                    SqlDataAdapter adapter2 = new SqlDataAdapter(new SqlCommand() { CommandText = StrSql, CommandType = CommandType.Text, Connection = conn });
                    adapter2.Fill(BkList);
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return BkList;
        }
        /// <summary>
        /// Fetches the full editable record for one company. CmpId is an int, so the WHERE clause
        /// receives only digits. Since Id is an identity column, at most one row comes back. An
        /// unknown Id gives an empty table that still has all the columns.
        /// </summary>
        public DataTable CompanyEditData(string ServerName, int CmpId)
        {
            DataTable BkList = new DataTable("BookList");
            try
            {
                string StrSql = string.Empty;
                StrSql = "SELECT Company,Id,FirmName,DoorNo,Street,City,District,State,Country,PinCode,Phone1,Phone2, ";
                StrSql += "Phone3,Fax,Email,WebSite,TIN,CST,FlicNo,DlicNo,ExciseRegNo,DbName,TallySyncName, ";
                StrSql += "FinYearBegining,BooksFromDate,FinYrCd,ListName ";
                StrSql += "FROM mCompany WHERE Id= " + CmpId.ToString();

                using (SqlConnection conn = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + "Horizon" + ";"))
                {
                    conn.Open();

                    SqlDataAdapter adapter2 = new SqlDataAdapter(new SqlCommand() { CommandText = StrSql, CommandType = CommandType.Text, Connection = conn });
                    adapter2.Fill(BkList);
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return BkList;
        }
        /// <summary>
        /// Runs DbScript.Sql from the application folder against the given connection. Lines are
        /// collected into a batch, and a line beginning with "GO" sends the collected batch through
        /// ExcStrSql, which uses a new connection for each batch. Blank lines are dropped. Text
        /// after the last GO line is never sent, so the script must end with GO.
        /// </summary>
        public void CreateDbFromScript(string connectionString)
        {
            try
            {
                string FilePath = HorizonMainClass.SftInfo.AppPath + @"\DbScript.Sql";

                string StrSql = string.Empty;
                string TabSqlValue = string.Empty;

                using (StreamReader sr = File.OpenText(FilePath))
                {
                    string s = "";

                    while ((s = sr.ReadLine()) != null)
                    {
                        // Any line whose first two characters are exactly "GO" ends a batch,
                        // whatever follows them. A lowercase "go" or a GO with leading spaces is
                        // kept as ordinary text. The length test keeps Substring from going out of
                        // range on one-character lines.
                        if (s.Length >= 2 && s.Substring(0, 2) == "GO")
                        {
                            ExcStrSql(connectionString, TabSqlValue);
                            TabSqlValue = string.Empty;
                        }
                        else if (s.Length != 0)
                        {
                            if (TabSqlValue == string.Empty)
                            {
                                TabSqlValue = TabSqlValue + s + System.Environment.NewLine;
                            }
                            else
                            {
                                TabSqlValue = TabSqlValue + s + System.Environment.NewLine;
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                // The error is shown and not rethrown. In SaveCompany this means LoadDefaultValues
                // and RetValInfo still run after a failed schema script.
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Calls SysValidateTableAndColumnCount in model, through a three-part name, to compare
        /// SourceDbName (model by default) with DbName. It returns true only when the first result
        /// row reports zero new columns and zero new tables. With counts "0" and "2" it returns
        /// false. It also returns false when no row comes back or any step throws.
        /// </summary>
        public bool ValidateDbStructure(string ServerName, string DbName, string SourceDbName = "model")
        {
            try
            {
                DataTable BkList = new DataTable("BookList");
                string StrSql = string.Empty;
                StrSql = "EXEC model.dbo.SysValidateTableAndColumnCount @SourceDbName, @DbName";

                using (SqlConnection conn = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + "master"))
                {
                    conn.Open();

                    SqlCommand cmd = new SqlCommand() { CommandText = StrSql, CommandType = CommandType.Text, Connection = conn };
                    AddSqlParameter(cmd, "@SourceDbName", SourceDbName);
                    AddSqlParameter(cmd, "@DbName", DbName);
                    SqlDataAdapter adapter2 = new SqlDataAdapter(cmd);
                    adapter2.Fill(BkList);
                    conn.Close();
                }

                // The loop returns on its first iteration, so only the first row of the result
                // decides the outcome.
                foreach (DataRow row in BkList.Rows)
                {
                    // Both counts are logged before the comparison, so the log shows them whether
                    // the check passes or fails.
                    Util.ErrLogger("New Columns :" + row["NewColumnCount"].ToString().Trim(), "UPDATER", false);
                    Util.ErrLogger("New Tables :" + row["NewTableCount"].ToString().Trim(), "UPDATER", false);
                    if (Convert.ToInt32(row["NewColumnCount"].ToString().Trim()) != 0 || Convert.ToInt32(row["NewTableCount"].ToString().Trim()) != 0)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return false;
        }
        /// <summary>
        /// Runs SysMigrateDb from a model connection with no command timeout, copying structure
        /// from SourceDbName into DbName. When the source is model, it also runs DbBLScript.Sql in
        /// the target and then SysLoadEWBDefaults. It returns true once these steps finish. The
        /// result of UpdateDefaultValues is ignored, but UpdateDbFromBLScript rethrows, so a failed
        /// BL batch makes this return false.
        /// </summary>
        public bool MigrateDbToNewVersion(string ServerName, string DbName, string SourceDbName = "model")
        {
            try
            {
                DataTable BkList = new DataTable("BookList");
                string StrSql = string.Empty;
                StrSql = "EXEC SysMigrateDb @SourceDbName, @DbName";

                using (SqlConnection conn = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + "model "))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand();
                    // A CommandTimeout of 0 removes the client-side limit, so a long migration is
                    // not cut off after the default 30 seconds.
                    cmd.CommandTimeout = 0;
                    cmd.CommandText = StrSql;
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    AddSqlParameter(cmd, "@SourceDbName", SourceDbName);
                    AddSqlParameter(cmd, "@DbName", DbName);
                    cmd.ExecuteNonQuery();

                    if(SourceDbName == "model")
                    {
                        // String concatenation binds tighter than ??, so ?? applies to the
                        // finished message. A null DbName simply concatenates as empty text.
                        Util.ErrLogger("UPDATING DB BL : " + DbName??"", "UPDATER", false);
                        UpdateDbFromBLScript("Data Source=" + ServerName + ";" + "User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + DbName + ";");
                        // The server name here comes from HorizonMainClass.SftInfo, not from the
                        // ServerName parameter. The two must name the same server for the defaults
                        // to reach the database that was just migrated.
                        UpdateDefaultValues(HorizonMainClass.SftInfo.ServerName, DbName);
                        Util.ErrLogger("UPDATING DB DEFAULT VALUES : " + DbName??"", "UPDATER", false);
                        Util.ErrLogger("UPDATING DB BL COMPLETE : " + DbName??"", "UPDATER", false);
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return false;
        }
        /// <summary>
        /// Executes SysLoadEWBDefaults inside DbName with no timeout. The command type is Text, but
        /// a batch consisting only of a procedure name is run by SQL Server as a call to that
        /// procedure. It returns true on success and false after logging any failure, including the
        /// NullReferenceException that DbName.Trim() throws for a null name.
        /// </summary>
        public bool UpdateDefaultValues(string ServerName, string DbName)
        {
            try
            {
                string StrSql = "SysLoadEWBDefaults";
                using (SqlConnection conn = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + DbName.Trim()))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandTimeout = 0;
                    cmd.CommandText = StrSql;
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    cmd.ExecuteNonQuery();

                    return true;
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
            return false;
        }
        /// <summary>
        /// Runs DbBLScript.Sql in order through one connection and one reused command, with no
        /// timeout. The split on "GO" lines works as in CreateDbFromScript, but empty batches are
        /// skipped. There is no transaction, so batches that ran before a failure stay applied and
        /// the rest are not run. The error is shown and then rethrown to the caller.
        /// </summary>
        public void UpdateDbFromBLScript(string connectionString)
        {
            try
            {
                string FilePath = HorizonMainClass.SftInfo.AppPath + @"\DbBLScript.Sql";

                string StrSql = string.Empty;
                string TabSqlValue = string.Empty;

                using (StreamReader sr = File.OpenText(FilePath))
                {
                    string s = "";

                    using (SqlConnection conn = new SqlConnection(connectionString))
                    {
                        conn.Open();
                        SqlCommand cmd = new SqlCommand();

                        while ((s = sr.ReadLine()) != null)
                        {
                            if (s.Length >= 2 && s.Substring(0, 2) == "GO")
                            {
                                // Two GO lines with nothing between them leave the batch empty,
                                // and this test stops an empty command from being executed.
                                if (TabSqlValue != string.Empty)
                                {
                                    cmd.CommandTimeout = 0;
                                    cmd.CommandText = TabSqlValue;
                                    cmd.CommandType = CommandType.Text;
                                    cmd.Connection = conn;
                                    cmd.ExecuteNonQuery();
                                    TabSqlValue = string.Empty;
                                }
                            }
                            else if (s.Length != 0)
                            {
                                if (TabSqlValue == string.Empty)
                                {
                                    TabSqlValue = TabSqlValue + s + System.Environment.NewLine;
                                }
                                else
                                {
                                    TabSqlValue = TabSqlValue + s + System.Environment.NewLine;
                                }
                            }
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
        /// Runs DbUpdate.Sql with the same batching and rethrow behaviour as UpdateDbFromBLScript.
        /// It does not change CommandTimeout, so each batch has the SqlCommand default of 30
        /// seconds.
        /// </summary>
        public void UpdateDbFromScript(string connectionString)
        {
            try
            {
                string FilePath = HorizonMainClass.SftInfo.AppPath + @"\DbUpdate.Sql";

                string StrSql = string.Empty;
                string TabSqlValue = string.Empty;

                using (StreamReader sr = File.OpenText(FilePath))
                {
                    string s = "";

                    using (SqlConnection conn = new SqlConnection(connectionString))
                    {
                        conn.Open();
                        SqlCommand cmd = new SqlCommand();

                        while ((s = sr.ReadLine()) != null)
                        {
                            if (s.Length >= 2 && s.Substring(0, 2) == "GO")
                            {
                                if (TabSqlValue != string.Empty)
                                {
                                    cmd.CommandText = TabSqlValue;
                                    cmd.CommandType = CommandType.Text;
                                    cmd.Connection = conn;
                                    cmd.ExecuteNonQuery();
                                    TabSqlValue = string.Empty;
                                }
                            }
                            else if (s.Length != 0)
                            {
                                if (TabSqlValue == string.Empty)
                                {
                                    TabSqlValue = TabSqlValue + s + System.Environment.NewLine;
                                }
                                else
                                {
                                    TabSqlValue = TabSqlValue + s + System.Environment.NewLine;
                                }
                            }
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
        /// Treats DefaultValues.Sql as one statement per line: each non-empty line is sent on its
        /// own through ExcStrSql, so a statement cannot span lines. The first failing line stops
        /// the remaining ones, and the error is shown and swallowed.
        /// </summary>
        public void LoadDefaultValues(string connectionString)
        {
            try
            {
                string FilePath = HorizonMainClass.SftInfo.AppPath + @"\\DefaultValues.Sql";

                string StrSql = string.Empty;
                string TabSqlValue = string.Empty;

                using (StreamReader sr = File.OpenText(FilePath))
                {
                    string s = "";

                    while ((s = sr.ReadLine()) != null)
                    {
                        if (s.Length != 0)

                        {
                            TabSqlValue = TabSqlValue + s + System.Environment.NewLine;
                            ExcStrSql(connectionString, TabSqlValue);
                            TabSqlValue = string.Empty;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Opens a fresh connection for a single statement and lets any exception reach the
        /// caller's handler. With the default ADO.NET connection pooling, the repeated opens reuse
        /// pooled connections.
        /// </summary>
        protected void ExcStrSql(string connectionString, string StrSql)
        {

            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand();

                cmd.CommandText = StrSql;
                cmd.CommandType = CommandType.Text;
                cmd.Connection = conn;
                cmd.ExecuteNonQuery();
            }

        }
        /// <summary>
        /// A null value is sent as an empty string, so missing text fields are stored as '' rather
        /// than NULL. AddWithValue infers the SQL type from the runtime value: strings become
        /// nvarchar and DateTime becomes datetime.
        /// </summary>
        private static void AddSqlParameter(SqlCommand cmd, string Name, object Value)
        {
            cmd.Parameters.AddWithValue(Name, Value ?? string.Empty);
        }
        /// <summary>
        /// Wraps a database name in brackets and doubles any closing bracket, so Acme]Co becomes
        /// [Acme]]Co], and a null name becomes []. Used for the CREATE and DROP DATABASE statements
        /// in SaveCompany.
        /// </summary>
        private static string QuoteDbName(string Name)
        {
            return "[" + (Name ?? string.Empty).Replace("]", "]]") + "]";
        }
        /// <summary>
        /// Adds the company's row to Horizon.mCompany, but only when a database named ListName
        /// already exists; in SaveCompany this runs after that database was created. ListName is
        /// written to both the DbName and ListName columns, and the server assigns Id. Errors are
        /// logged with the method name and swallowed.
        /// </summary>
        protected void RetValInfo(DataStructs.Company SaveCmp, string ServerName)
        {
            string StrSql = string.Empty;
            try
            {
                if (chkDbName(ServerName, SaveCmp.ListName) == true)
                {
                    using (SqlConnection conn = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + "Horizon" + ";"))
                    {
                        // The dates are sent as date values, so no text conversion takes place
                        // on the client or the server.
                        DateTime FinDtStr = Convert.ToDateTime(SaveCmp.FinYearBegining).Date;
                        DateTime FrmDtStr = Convert.ToDateTime(SaveCmp.BooksFromDate).Date;

                        StrSql = " INSERT INTO mCompany (Company,FirmName,DoorNo,Street,City,District,State,Country,PinCode,Phone1,Phone2,Phone3,Fax,Email,WebSite,TIN,CST,FlicNo,DlicNo,ExciseRegNo,DbName,FinYearBegining,BooksFromDate,FinYrCd,ListName) Values (";

                        StrSql = StrSql + "@Company,@FirmName,@DoorNo,@Street,@City,@District,@State,@Country,@PinCode,@Phone1,@Phone2,@Phone3,@Fax," +
                            "@Email,@WebSite,@Tin,@Cst,@FlicNo,@DlicNo,@ExciseRegNo,@DbName," +
                            "@FinYearBegining,@BooksFromDate,@FinYrCd,@ListName)";

                        conn.Open();
                        SqlCommand cmd = new SqlCommand();
                        cmd.CommandText = StrSql;
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = conn;
                        AddSqlParameter(cmd, "@Company", SaveCmp.CompanyName);
                        AddSqlParameter(cmd, "@FirmName", SaveCmp.FirmName);
                        AddSqlParameter(cmd, "@DoorNo", SaveCmp.DoorNo);
                        AddSqlParameter(cmd, "@Street", SaveCmp.Street);
                        AddSqlParameter(cmd, "@City", SaveCmp.City);
                        AddSqlParameter(cmd, "@District", SaveCmp.District);
                        AddSqlParameter(cmd, "@State", SaveCmp.State);
                        AddSqlParameter(cmd, "@Country", SaveCmp.Country);
                        AddSqlParameter(cmd, "@PinCode", SaveCmp.PinCode);
                        AddSqlParameter(cmd, "@Phone1", SaveCmp.Phone1);
                        AddSqlParameter(cmd, "@Phone2", SaveCmp.Phone2);
                        AddSqlParameter(cmd, "@Phone3", SaveCmp.Phone3);
                        AddSqlParameter(cmd, "@Fax", SaveCmp.Fax);
                        AddSqlParameter(cmd, "@Email", SaveCmp.Email);
                        AddSqlParameter(cmd, "@WebSite", SaveCmp.WebSite);
                        AddSqlParameter(cmd, "@Tin", SaveCmp.Tin);
                        AddSqlParameter(cmd, "@Cst", SaveCmp.Cst);
                        AddSqlParameter(cmd, "@FlicNo", SaveCmp.FoodLic);
                        AddSqlParameter(cmd, "@DlicNo", SaveCmp.DrugLic);
                        AddSqlParameter(cmd, "@ExciseRegNo", SaveCmp.ExciseRegNo);
                        AddSqlParameter(cmd, "@DbName", SaveCmp.ListName);
                        AddSqlParameter(cmd, "@FinYearBegining", FinDtStr);
                        AddSqlParameter(cmd, "@BooksFromDate", FrmDtStr);
                        AddSqlParameter(cmd, "@FinYrCd", SaveCmp.FinYrCd);
                        AddSqlParameter(cmd, "@ListName", SaveCmp.ListName);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
        }
        /// <summary>
        /// Overwrites the row whose Id equals SaveCmp.Id. The DbName and FinYrCd columns are left
        /// untouched. The Id is an int turned into digits for the WHERE clause. An Id with no row
        /// updates nothing and raises no error.
        /// </summary>
        protected void UpdateCompanyInfo(DataStructs.Company SaveCmp, string ServerName)
        {
            string StrSql = string.Empty;
            try
            {
                // .Date drops any time part, because the target columns are SQL date.
                DateTime FinDtStr = Convert.ToDateTime(SaveCmp.FinYearBegining).Date;
                DateTime FrmDtStr = Convert.ToDateTime(SaveCmp.BooksFromDate).Date;

                using (SqlConnection conn = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + "Horizon" + ";"))
                {
                    StrSql = "UPDATE mCompany SET Company=@Company,FirmName=@FirmName,DoorNo=@DoorNo,Street=@Street" +
                        ",City=@City,District=@District,State=@State,Country=@Country,PinCode=@PinCode,Phone1=" +
                        "@Phone1,Phone2=@Phone2,Phone3=@Phone3,Fax=@Fax,Email=@Email,WebSite=@WebSite" +
                        ",Tin=@Tin,Cst=@Cst,FlicNo=@FlicNo,DlicNo=@DlicNo,ExciseRegNo=@ExciseRegNo" +
                        ",FinYearBegining=@FinYearBegining,BooksFromDate=@BooksFromDate,ListName=@ListName WHERE Id=" + SaveCmp.Id.ToString();

                    conn.Open();
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandText = StrSql;
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    AddSqlParameter(cmd, "@Company", SaveCmp.CompanyName);
                    AddSqlParameter(cmd, "@FirmName", SaveCmp.FirmName);
                    AddSqlParameter(cmd, "@DoorNo", SaveCmp.DoorNo);
                    AddSqlParameter(cmd, "@Street", SaveCmp.Street);
                    AddSqlParameter(cmd, "@City", SaveCmp.City);
                    AddSqlParameter(cmd, "@District", SaveCmp.District);
                    AddSqlParameter(cmd, "@State", SaveCmp.State);
                    AddSqlParameter(cmd, "@Country", SaveCmp.Country);
                    AddSqlParameter(cmd, "@PinCode", SaveCmp.PinCode);
                    AddSqlParameter(cmd, "@Phone1", SaveCmp.Phone1);
                    AddSqlParameter(cmd, "@Phone2", SaveCmp.Phone2);
                    AddSqlParameter(cmd, "@Phone3", SaveCmp.Phone3);
                    AddSqlParameter(cmd, "@Fax", SaveCmp.Fax);
                    AddSqlParameter(cmd, "@Email", SaveCmp.Email);
                    AddSqlParameter(cmd, "@WebSite", SaveCmp.WebSite);
                    AddSqlParameter(cmd, "@Tin", SaveCmp.Tin);
                    AddSqlParameter(cmd, "@Cst", SaveCmp.Cst);
                    AddSqlParameter(cmd, "@FlicNo", SaveCmp.FoodLic);
                    AddSqlParameter(cmd, "@DlicNo", SaveCmp.DrugLic);
                    AddSqlParameter(cmd, "@ExciseRegNo", SaveCmp.ExciseRegNo);
                    AddSqlParameter(cmd, "@FinYearBegining", FinDtStr);
                    AddSqlParameter(cmd, "@BooksFromDate", FrmDtStr);
                    AddSqlParameter(cmd, "@ListName", SaveCmp.ListName);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
        }
        /// <summary>
        /// Removes only the register row for SaveCmp.Id. Dropping the company's database is done
        /// separately in SaveCompany before this is called.
        /// </summary>
        protected void DeleteCompanyInfo(DataStructs.Company SaveCmp, string ServerName)
        {
            string StrSql = string.Empty;
            try
            {
                using (SqlConnection conn = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + "Horizon" + ";"))
                {
                    StrSql = "DELETE FROM mCompany WHERE Id=" + SaveCmp.Id.ToString();

                    conn.Open();
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandText = StrSql;
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
        }
        /// <summary>
        /// Chooses the action from SaveMode, which must be exactly "SAVE", "UPDATE" or "DELETE";
        /// any other value does nothing. SAVE creates the ListName database, runs DbScript.Sql and
        /// DefaultValues.Sql in it, then registers the company. DELETE drops the DBname database
        /// and then removes the row. If CREATE or DROP fails, the exception lands in this method's
        /// handler and the following steps are skipped.
        /// </summary>
        public void SaveCompany(DataStructs.Company SaveCmp, string ServerName)
        {
            string StrSql = string.Empty;
            try
            {
                if (SaveCmp.SaveMode == "SAVE")
                {
                    // Proceeds only when no database with that name exists. A failed check also
                    // counts as absent, and in that case CREATE DATABASE reports the real problem
                    // through the handler.
                    if (chkDbName(ServerName, SaveCmp.ListName) == false)
                    {
                        using (SqlConnection conn = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + "Master" + ";"))
                        {
                            if (SaveCmp.SaveMode == "SAVE")
                            {
                                StrSql = "CREATE DATABASE " + QuoteDbName(SaveCmp.ListName);
                                conn.Open();
                                SqlCommand cmd = new SqlCommand();
                                cmd.CommandText = StrSql;
                                cmd.CommandType = CommandType.Text;
                                cmd.Connection = conn;
                                cmd.ExecuteNonQuery();

                                // Both script runners catch their own errors, so RetValInfo still
                                // registers the company even if a script failed partway through.
                                CreateDbFromScript("Data Source=" + ServerName + ";" + "User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + SaveCmp.ListName + ";");
                                LoadDefaultValues("Data Source=" + ServerName + ";" + "User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + SaveCmp.ListName + ";");

                                RetValInfo(SaveCmp, ServerName);
                            }
                        }
                    }
                    else
                    {
                        // An existing database of that name is not reused or registered; the user
                        // only sees this message.
                        MessageBox.Show("Database Already Exists");
                    }
                }
                else if (SaveCmp.SaveMode == "UPDATE")
                {
                    UpdateCompanyInfo(SaveCmp, ServerName);
                }
                else if (SaveCmp.SaveMode == "DELETE")
                {
                    // DELETE uses SaveCmp.DBname while SAVE uses ListName. The database is dropped
                    // first, so a failed drop leaves the register row in place.
                    using (SqlConnection conn = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + "Master" + ";"))
                    {
                        StrSql = "DROP DATABASE " + QuoteDbName(SaveCmp.DBname);
                        conn.Open();
                        SqlCommand cmd = new SqlCommand();
                        cmd.CommandText = StrSql;
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = conn;
                        cmd.ExecuteNonQuery();
                    }
                    DeleteCompanyInfo(SaveCmp, ServerName);
                }
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
            }
        }
        /// <summary>
        /// Calls RestoreDb2005 in master with the target name and the backup path, with no timeout,
        /// since a restore can take long. The procedure is installed only when AppLoader builds the
        /// Horizon database from scratch.
        /// </summary>
        public void RestoreBackUp(string ServerName, string BkpPath, string DbName)
        {
            try
            {
                string StrSql = string.Empty;
                StrSql = "EXEC RestoreDb2005 @DbName, @BkpPath";
                using (SqlConnection conn = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog=" + "Master" + ";"))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandText = StrSql;
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    cmd.CommandTimeout = 0;
                    AddSqlParameter(cmd, "@DbName", DbName);
                    AddSqlParameter(cmd, "@BkpPath", BkpPath);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Copies the company details stored inside a company database back into its Horizon
        /// register row. It reads that database's own mCompany table, which has a CompanyId column,
        /// reduces the rows to one Company with LoadFirmDet, and saves it in UPDATE mode under
        /// CmpId. The read uses the ServerName parameter, while the save uses
        /// HorizonMainClass.SftInfo.ServerName.
        /// </summary>
        public void RestoreBookDetails(string ServerName, string DbName, int CmpId)
        {
            try
            {
                DataTable Master = new DataTable("BookList");
                DataStructs.Company SaveCmp = new DataStructs.Company();
                string StrSql = string.Empty;

                StrSql = "SELECT Company,CompanyId,FirmName,DoorNo,Street,City,District,State,Country,PinCode,Phone1,Phone2, ";
                StrSql += "Phone3,Fax,Email,WebSite,TIN,CST,FlicNo,DlicNo,ExciseRegNo,DbName,TallySyncName, ";
                StrSql += "FinYearBegining,BooksFromDate,FinYrCd ";
                StrSql += "FROM mCompany ";

                using (SqlConnection conn = new SqlConnection("Data Source=" + ServerName + ";" + "User Id=sa;Password=SA_PASSWORD_PLACEHOLDER;Initial Catalog= " + DbName.ToString()))
                {
                    conn.Open();

                    SqlDataAdapter adapter2 = new SqlDataAdapter(new SqlCommand() { CommandText = StrSql, CommandType = CommandType.Text, Connection = conn });
                    adapter2.Fill(Master);
                    conn.Close();
                }

                // An empty table gives a Company that no row has filled in. The UPDATE below then
                // writes whatever defaults that object holds.
                SaveCmp = LoadFirmDet(Master);

                SaveCmp.SaveMode = "UPDATE";
                // The Id read from CompanyId is replaced here, so the UPDATE targets the caller's
                // register row.
                SaveCmp.Id = CmpId;

                SaveCompany(SaveCmp, HorizonMainClass.SftInfo.ServerName);
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
            }
        }
        /// <summary>
        /// Each row overwrites every field, so with several rows the last one wins. ListName is
        /// derived from the company name through Util.Listname, not read from the DbName column.
        /// The dates pass through text in the current culture and are parsed back the same way.
        /// FinYrCd becomes the year of FinYearBegining as text, so 2023-04-01 gives "2023".
        /// </summary>
        private DataStructs.Company LoadFirmDet(DataTable CmpDet)
        {
            DataStructs.Company CmpData = new DataStructs.Company();

            foreach (DataRow dr in CmpDet.Rows)
            {
                // CompanyId is read as text and converted. A NULL value becomes an empty string,
                // which Convert.ToInt32 rejects, and that exception reaches RestoreBookDetails'
                // handler.
                CmpData.Id = Convert.ToInt32(dr["CompanyId"].ToString().Trim());
                CmpData.CompanyName = dr["Company"].ToString().Trim();
                CmpData.ListName = Util.Listname(dr["Company"].ToString().Trim());
                CmpData.FirmName = dr["FirmName"].ToString().Trim();
                CmpData.DoorNo = dr["DoorNo"].ToString().Trim();
                CmpData.Street = dr["Street"].ToString().Trim();
                CmpData.City = dr["City"].ToString().Trim();
                CmpData.District = dr["District"].ToString().Trim();
                CmpData.State = dr["State"].ToString().Trim();
                CmpData.Country = dr["Country"].ToString().Trim();
                CmpData.PinCode = dr["PinCode"].ToString().Trim();
                CmpData.Phone1 = dr["Phone1"].ToString().Trim();
                CmpData.Phone2 = dr["Phone2"].ToString().Trim();
                CmpData.Phone3 = dr["Phone3"].ToString().Trim();
                CmpData.Fax = dr["Fax"].ToString().Trim();
                CmpData.Email = dr["Email"].ToString().Trim();
                CmpData.WebSite = dr["WebSite"].ToString().Trim();
                CmpData.Tin = dr["Tin"].ToString().Trim();
                CmpData.Cst = dr["Cst"].ToString().Trim();
                CmpData.FoodLic = dr["FlicNo"].ToString().Trim();
                CmpData.DrugLic = dr["DlicNo"].ToString().Trim();
                CmpData.ExciseRegNo = dr["ExciseRegNo"].ToString().Trim();
                CmpData.FinYearBegining = Convert.ToDateTime(dr["FinYearBegining"].ToString().Trim());
                CmpData.BooksFromDate = Convert.ToDateTime(dr["BooksFromDate"].ToString().Trim());
                CmpData.FinYrCd = CmpData.FinYearBegining.Year.ToString();
            }
            return CmpData;
        }
    }
}
