/*
 * Tests three local settings parts against scratch files: SaveDataSqlLite on a handheld SQLite
 * database, KycManager on a CSV list, and LocalLicValidation on a licence file. Each handheld test
 * builds its own database with MakeHandheldDb in a fresh TempDir folder, drives the device class,
 * and then reads the tables back over a separate connection. The licence test sets the static
 * HorizonMainClass.SftInfo.AppPath, which is shared global state, so the class runs in the
 * Settings collection.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using LanvoLor;
using Scrypt;
using Xunit;

namespace Enterprise.Tests.Settings
{
    /// <summary>
    /// The handheld's SQLite file, the KYC list and the local licence check.
    /// </summary>
    [Collection("Settings")]
    public class HandheldAndLicenceTests
    {
        /// <summary>
        /// Each call makes a new GUID-named folder, so no test sees another test's database, CSV or
        /// licence file.
        /// </summary>
        static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Builds the handheld schema in a new SQLite file, which opening the connection creates.
        /// DeviceInfoTable gets one row with device ID UID-7 and empty strings elsewhere, so
        /// GetDeviceInfo has a row to read and UpdateDeviceInfo has one to change. Every other
        /// table starts empty.
        /// </summary>
        static string MakeHandheldDb(string dir)
        {
            string db = Path.Combine(dir, "STOCKMGMT");
            using (SQLiteConnection c = new SQLiteConnection("Data Source=" + db))
            {
                c.Open();
                // All the CREATE and INSERT statements go in one command, and System.Data.SQLite
                // runs each semicolon-separated statement in turn.
                new SQLiteCommand(
                    "CREATE TABLE RouteTable (_id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, ListName TEXT);" +
                    "CREATE TABLE PriceListMaster (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, ListName TEXT);" +
                    "CREATE TABLE CustomerTable (_id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, RouteId INTEGER, Address TEXT, OutStanding TEXT, LastBillDate TEXT, PriceListId INTEGER, ListName TEXT, SourceId INTEGER);" +
                    "CREATE TABLE OrderMasterTable (Id INTEGER PRIMARY KEY AUTOINCREMENT, OrderSeries TEXT, OrderNo INTEGER, OrderDate TEXT, CustomerId INTEGER, IsCash TEXT, Total REAL);" +
                    "CREATE TABLE DeviceInfoTable (DeviceName TEXT, DeviceID TEXT, DeviceKey TEXT, SalesManName TEXT, OrderSeries TEXT, SalesReturnSeries TEXT, ReceiptSeries TEXT);" +
                    "INSERT INTO DeviceInfoTable VALUES ('', 'UID-7', 'K', '', '', '', '');" +
                    "CREATE TABLE LoginTable (_id INTEGER PRIMARY KEY AUTOINCREMENT, Username TEXT, Password TEXT);", c).ExecuteNonQuery();
            }
            return db;
        }

        [Fact]
        public void Customer_upload_links_routes_and_price_lists_and_orders_preview_by_customer()
        {
            string db = MakeHandheldDb(TempDir());
            // The column order must match the values in the Rows.Add calls below: name, route,
            // address, balance, last bill date, price list and ledger id. Every value is a string.
            DataTable cust = new DataTable();
            foreach (string col in new[] { "LedgerName", "RouteName", "Address", "BalAmt", "LastBillDate", "PriceListName", "LedgerId" })
                cust.Columns.Add(col, typeof(string));
            cust.Rows.Add("Anand Stores", "North", "Main St", "150", "2024-01-05", "Retail", "41");
            // This name contains a comma, and the assertion below expects it to be stored with the
            // comma removed.
            cust.Rows.Add("Bala, Traders", "South", "Mill Rd", "0", "2024-01-06", "Retail", "42");
            SaveDataSqlLite dev = new SaveDataSqlLite(db);

            // The same table is uploaded twice to show that the second call replaces the data
            // rather than appending to it. Afterwards there are still two routes and one shared
            // price list, and the second customer is again at _id 2, linked to route 2, price list
            // 1 and source ledger 42.
            dev.UploadCustomersData(cust);
            dev.UploadCustomersData(cust);

            using (SQLiteConnection c = new SQLiteConnection("Data Source=" + db))
            {
                c.Open();
                // The second upload replaces the first, and ids start again from 1.
                Assert.Equal(2L, new SQLiteCommand("SELECT COUNT(*) FROM RouteTable", c).ExecuteScalar());
                Assert.Equal(1L, new SQLiteCommand("SELECT COUNT(*) FROM PriceListMaster", c).ExecuteScalar());
                Assert.Equal("Bala Traders|2|1|42", new SQLiteCommand("SELECT Name || '|' || RouteId || '|' || PriceListId || '|' || SourceId FROM CustomerTable WHERE _id = 2", c).ExecuteScalar());
                // This order is for customer 2 and has a trailing space in its series. The preview
                // is expected to show SO15, so the series is trimmed before the number is
                // appended, and the name comes from CustomerTable through CustomerId. The using
                // block closes this connection before GetOrderPreview opens its own.
                new SQLiteCommand("INSERT INTO OrderMasterTable (OrderSeries, OrderNo, OrderDate, CustomerId, IsCash, Total) VALUES ('SO ', 15, '2024-02-01', 2, 'True', 99.5)", c).ExecuteNonQuery();
            }
            DataTable preview = dev.GetOrderPreview();
            Assert.Single(preview.Rows);
            Assert.Equal("SO15", preview.Rows[0]["VoucherNo"]);
            Assert.Equal("Bala Traders", preview.Rows[0]["Name"]);
        }

        [Fact]
        public void Device_info_and_login_are_written_to_the_handheld()
        {
            string db = MakeHandheldDb(TempDir());
            SaveDataSqlLite dev = new SaveDataSqlLite(db);
            // DeviceUID is read from the DeviceID column, which is seeded as UID-7.
            DataStructs.DeviceInfo info = dev.GetDeviceInfo();
            Assert.Equal("UID-7", info.DeviceUID);

            info.DeviceName = "Van 2";
            info.OrderSeries = "SO";
            info.ReturnSeries = "SR";
            info.ReceiptSeries = "RC";
            dev.UpdateDeviceInfo(info, "Ravi");
            // Two logins are created for the same user. LoginTable is expected to end with one
            // row, _id 1, holding the later password, so each CreateLogin replaces the table and
            // restarts its ids.
            dev.CreateLogin("ravi", "old");
            dev.CreateLogin("ravi", "pw1");

            DataStructs.DeviceInfo back = dev.GetDeviceInfo();
            Assert.Equal("Van 2|SO|SR|RC", back.DeviceName + "|" + back.OrderSeries + "|" + back.ReturnSeries + "|" + back.ReceiptSeries);
            using (SQLiteConnection c = new SQLiteConnection("Data Source=" + db))
            {
                c.Open();
                Assert.Equal("1|ravi|pw1", new SQLiteCommand("SELECT group_concat(_id || '|' || Username || '|' || Password) FROM LoginTable", c).ExecuteScalar());
            }
        }

        [Fact]
        public void Kyc_list_is_parsed_and_searched_by_email_or_mobile()
        {
            string csv = Path.Combine(TempDir(), "LicenceValidationList.csv");
            // The header has 21 columns. Each data row fills 13 fields through EMAIL, then
            // string.Join over seven nulls adds six commas, giving seven empty fields, and the
            // last value lands in FLAG18: 13 + 7 + 1 = 21. The first address is quoted because it
            // contains a comma.
            File.WriteAllLines(csv, new[]
            {
                "FIRM_NAME,LICENSE_DETAILS,LICENSE_USED,LAND_PHONE,MOBILE,CONTACT,CONTACT_MOB,CATEGORY,ADDRESS,CITY,DISTRICT,STATUS,EMAIL,EDITION,INSTALLED,APP,UPDATED,GST,GSTIN,FLAG,FLAG18",
                "Anand Stores,L1,1,0471,9847011111,Anand,9847011111,A,\"Main St, Pune\",Pune,Pune,ACTIVE,anand@GMAIL.com," + string.Join(",", new string[7]) + ",YES",
                "Bala Traders,L2,1,0471,9898022222,Bala,9898022222,B,Mill Rd,Pune,Pune,ACTIVE,bala@gmail.com," + string.Join(",", new string[7]) + ",NO",
            });
            KycManager kyc = new KycManager();
            kyc.loadData(csv);

            Assert.Equal(2, kyc.KYCList.Count);
            // The quoted address stays one field with its comma kept, and the FLAG18 column maps
            // to UPDATEFlag18.
            Assert.Equal("Main St, Pune", kyc.KYCList[0].ADDRESS);
            Assert.Equal("YES", kyc.KYCList[0].UPDATEFlag18);

            // Both e-mails contain the search text. The first row is selected even though its
            // domain is in capitals, so the e-mail search ignores case and takes the first match.
            kyc.SearchString = "gmail";
            Assert.True(kyc.SearchList());
            Assert.Equal("Anand Stores", kyc.SelectedCust.FIRM_NAME);

            // With SearchByPhone set, the text is matched against the mobile numbers, and 98980
            // occurs only in the second row's 9898022222.
            kyc.SearchByPhone = true;
            kyc.SearchString = "98980";
            Assert.True(kyc.SearchList());
            Assert.Equal("Bala Traders", kyc.SelectedCust.FIRM_NAME);

            // No match leaves the earlier selection.
            kyc.SearchString = "12345";
            Assert.False(kyc.SearchList());
            Assert.Equal("Bala Traders", kyc.SelectedCust.FIRM_NAME);
        }

        [Fact]
        public void Licence_file_that_is_missing_or_not_for_this_machine_is_refused()
        {
            // CheckLic opens the WPF registration window for a missing file, so the file check
            // itself is called.
            MethodInfo validate = typeof(LocalLicValidation).GetMethod("ValidateLicFile", BindingFlags.NonPublic | BindingFlags.Instance);
            string dir = TempDir();
            // AppPath is static and is read by the licence check. A fresh empty folder holds no
            // LIC file, so the first call returns false.
            HorizonMainClass.SftInfo.AppPath = dir;
            LocalLicValidation lic = new LocalLicValidation();

            Assert.False((bool)validate.Invoke(lic, null));

            // The file has three lines: a scrypt hash of a key built for another disk, a line that
            // is not a hash, and the current time. The check must still refuse it because the key
            // does not match this machine.
            File.WriteAllLines(dir + "\\LIC", new[]
            {
                new ScryptEncoder().Encode("<LICENSE_SECRET>-ANOTHER-DISK"),
                "not a hash",
                DateTime.Now.ToString()
            });
            Assert.False((bool)validate.Invoke(lic, null));
        }
    }
}
