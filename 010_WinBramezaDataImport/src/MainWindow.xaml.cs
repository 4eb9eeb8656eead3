/*
 * Lets the user pick a book and a date range, then moves sales bills into that book. At startup
 * the book list is filled from GetBookDet. A key-up or double-click on the list stores the chosen
 * book's database name and financial year code in DbName and Finyear. Export reads bill masters
 * dated within the range and every bill item row from the SQL Server database named in SftInfo,
 * then passes both tables with the stored book to MigrateSalesVouchers. The two reads log their
 * errors and rethrow, so Export reports them in a message box.
 */
namespace WinBramezaDataImport
{
    using System;
    using System.Data;
    using HDataExchange = HorizonDataExchange.SalesImportExport;
    using System.Data.Odbc;
    using System.Data.SqlClient;
    using System.Windows;
    using System.Windows.Input;
    using static LanvoLor.HorizonMainClass;
    public partial class MainWindow 
    {
      
        HUtil Util = new HUtil();
        ApplicationLoader Ap = new ApplicationLoader();
          
        /// <summary>
        /// PushData and PushSales are separate instances of the same type: one fills the book list
        /// and the other runs the migration.
        /// </summary>
        HDataExchange   PushData = new HDataExchange();
        HorizonDataExchange.SalesImportExport   PushSales = new HorizonDataExchange.SalesImportExport();
        string DbName = string.Empty;
        /// <summary>
        /// Stays 0 until a book is chosen; Export checks only DbName to detect that no book has
        /// been picked.
        /// </summary>
        int Finyear;
		
        public MainWindow()
        {
            DataTable dt =new DataTable();
            InitializeComponent();
             // The loader runs before the book list is read from PushData.
             Ap.AppLoader();
            // Both pickers start on today, so an untouched range covers only the current day.
            DtpFromDate.DisplayDate = DateTime.Now;
            DtpFromDate.SelectedDate = DateTime.Now;
            DtpToDate.DisplayDate = DateTime.Now;
            DtpToDate.SelectedDate = DateTime.Now;

            dt = PushData.GetBookDet();
            // Binding to DefaultView makes each list item a DataRowView, which the selection
            // handlers cast back to read its columns.
            LstBookDet.DataContext=dt.DefaultView;
        }

        private void CmdExport_Click(object sender, RoutedEventArgs e)
        {

            
            // Both tables are read before the migration starts. DbName and Finyear hold whatever
            // the list handlers last set; with no book chosen, Export asks for one and stops. A
            // failed read shows its error and stops here, with nothing migrated and the window
            // left open.
            if (DbName == string.Empty)
            {
                MessageBox.Show("Please Select The Book");
                return;
            }
            try
            {
                PushSales.MigrateSalesVouchers(GetBillMaster(), GetBillItemDet(), DbName, Finyear);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
            MessageBox.Show("Process Complete"); 
            // A successful export ends the application, so each run migrates at most one range.
            Application.Current.Shutdown();
        }

        private void LstBookDet_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Key up comes after an arrow key has moved the selection, so the book now selected
            // is the one stored.
            if(LstBookDet.SelectedItem != null)
            {
               DataRowView dr = (DataRowView)LstBookDet.SelectedItem;
               txtFirmName.Text = (string)dr["company"];
               DbName = (string)dr["DbName"];
               Finyear = (int)dr["FinYrCd"];
            }
        }

        private void LstBookDet_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (LstBookDet.SelectedItem != null)
            {
                DataRowView dr = (DataRowView)LstBookDet.SelectedItem;
                // Double-click stores the same book fields as key-up, but the shown name comes
                // from the FirmName column rather than company.
                txtFirmName.Text = (string)dr["FirmName"];
                DbName = (string)dr["DbName"];
                Finyear = (int)dr["FinYrCd"];
            }
        }

        private DataTable GetBillMaster()
        {
            DataTable dt = new DataTable();
            try
            {
                // The connection targets the server and database held in SftInfo, not the book
                // chosen in the list; the book's DbName only goes to the migration.
                string connectionString = "Data Source=" + SftInfo.ServerName + "; User Id=sa;Password=" + SftInfo.Password + ";Initial Catalog=" + SftInfo.DBName;
                string sqlselectquery = "SELECT * FROM XBillMasterFromat WHERE BillDate >= @FromDate And BillDate <= @ToDate";

                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand(sqlselectquery, conn);
                    // Only the date part of each picker is used, and a cleared picker converts to
                    // DateTime.MinValue.
                    cmd.Parameters.AddWithValue("@FromDate", Convert.ToDateTime(DtpFromDate.SelectedDate).Date);
                    cmd.Parameters.AddWithValue("@ToDate", Convert.ToDateTime(DtpToDate.SelectedDate).Date);
                    SqlDataAdapter adp = new SqlDataAdapter(cmd);
                    adp.Fill(dt);
                    conn.Close();
                }
               
            }
            catch (Exception ex)
            {
                // A failure is logged and rethrown, so the export stops instead of going on
                // with an empty or partly filled table.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw;
            }
            return dt;
        }

        private DataTable GetBillItemDet()
        {
           DataTable dt = new DataTable();
            try
            {
                string connectionString = "Data Source=" + SftInfo.ServerName + "; User Id=sa;Password=" + SftInfo.Password + ";Initial Catalog=" + SftInfo.DBName;
                // No date filter is applied here, so every item row is read whichever bills fall
                // in the range.
                string sqlselectquery = "SELECT * FROM BillItemDet";
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand(sqlselectquery, conn);
                    SqlDataAdapter adp = new SqlDataAdapter(cmd);
                    adp.Fill(dt);
                    conn.Close();
                }

            }
            catch (Exception ex)
            {
                // Same handling as the bill master: the error is logged and rethrown.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw;
            }
            return dt;
        }
    }
    
}
