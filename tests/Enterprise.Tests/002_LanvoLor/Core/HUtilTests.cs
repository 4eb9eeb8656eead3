/*
 * Exercises HUtil through real files and the static HorizonMainClass settings: configuration
 * reading, number spelling on the Indian scale, rights and financial-year checks, table, JSON and
 * recordset conversion, and saved defaults. Files a test writes are deleted in a finally block, so
 * later runs start without them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using LanvoLor;
using Xunit;

namespace Enterprise.Tests.Core
{
    /// <summary>
    /// Sharing the Settings collection with the server-call tests makes xUnit run them one at a
    /// time, since both change the same static settings.
    /// </summary>
    [Collection("Settings")]
    public class HUtilTests
    {
        private readonly HUtil Util = new HUtil();

        [Fact]
        public void ReadconfigTakesTheInstallersConfigIniAndTheVersionFile()
        {
            // With ApplicationPath empty, readconfig looks in the base directory, so both INI
            // files are written there.
            string Dir = AppDomain.CurrentDomain.BaseDirectory;
            // The lines 003_CustomWindow's ApplicationConfig.WriteConfig writes, and some the program adds.
            File.WriteAllLines(Path.Combine(Dir, "Config.INI"), new[] { ";setting the data path", "ServerName=127.0.0.1", "BackupPath=/tmp/HBackup", "POS=FALSE", "LOGO=", "AUTOLOADCOMPANY=ACME TRADERS", "HalfPageLineCount=33",
                "EmailSenderHost=127.0.0.1", "EmailSenderPort=2525", "SupportEmail=support@127.0.0.1", "SMSURL=http://127.0.0.1/sms?to=#PhoneNo#&text=#Message#" });
            File.WriteAllLines(Path.Combine(Dir, "Version.INI"), new[] { "Version=2.5", "ReleaseDate=01-04-2019" });
            try
            {
                Util.readconfig();
                Assert.Equal("127.0.0.1", HorizonMainClass.SftInfo.ServerName);
                Assert.Equal("/tmp/HBackup", HorizonMainClass.SftInfo.BackupPath);
                Assert.Equal("FALSE", HorizonMainClass.SftInfo.Pos);
                Assert.Equal("ACME TRADERS", HorizonMainClass.SftInfo.AUTOLOADCOMPANY);
                Assert.Equal(33, HorizonMainClass.SftInfo.HalfPageLineCount);
                // AppPath ends in exactly one separator, so appending the file name matches
                // Path.Combine whether or not the base directory already ended in one.
                Assert.Equal(Path.Combine(Dir, "Config.INI"), HorizonMainClass.SftInfo.AppPath + "Config.INI");
                Assert.Equal("2.5", HorizonMainClass.VerInfo.Version);
                Assert.Equal("127.0.0.1", HorizonMainClass.AppConf.EmailSenderHost);
                Assert.Equal("2525", HorizonMainClass.AppConf.EmailSenderPort);
                Assert.Equal("support@127.0.0.1", HorizonMainClass.AppConf.SupportEmail);
                Assert.Equal("http://127.0.0.1/sms?to=#PhoneNo#&text=#Message#", HorizonMainClass.SMSConf.Url);

                // The updater (004) runs from its own folder and reads the program folder it is told.
                string Program = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Program);
                File.WriteAllLines(Path.Combine(Program, "Config.INI"), new[] { "ServerName=localhost" });
                // The second read goes to this folder instead; it has no Version.INI, so
                // ReadVersionFile sets the version to "0.0".
                HorizonMainClass.ApplicationPath = Program;
                Util.readconfig();
                Assert.Equal(Path.Combine(Program, "Config.INI"), HorizonMainClass.SftInfo.AppPath + "Config.INI");
                Assert.Equal("localhost", HorizonMainClass.SftInfo.ServerName);
                Directory.Delete(Program, true);
            }
            finally
            {
                // Clearing ApplicationPath restores the base-directory fallback for the tests that
                // follow.
                HorizonMainClass.ApplicationPath = "";
                File.Delete(Path.Combine(Dir, "Config.INI"));
                File.Delete(Path.Combine(Dir, "Version.INI"));
            }
        }

        [Fact]
        public void ListnameAndAmountInWords()
        {
            Assert.Equal("AB1C", Util.Listname("ab-1.c"));
            // For 12345, case 5 spells 12 with "thousand", case 3 makes 345 "Three hundred and",
            // and case 2 gives "Fourty Five". For 5020 the hundreds digit is 0, so only "and" goes
            // before "Twenty".
            Assert.Equal("Twelve thousand Three hundred  and  Fourty Five Only.", Util.TOWORDS(12345));
            Assert.Equal("Five thousand and Twenty Only.", Util.TOWORDS(5020));
            // 100 crore and above has more digits than the groups; the call must still return.
            var Call = System.Threading.Tasks.Task.Run(() => Util.TOWORDS(1234567890));
            // Ten digits take the default case: 123 is spelled by a recursive call with " Only."
            // cut and "crore" added, and 4567890 goes on through the lakh, thousand and hundred
            // cases; the bounded Wait fails the test instead of hanging it.
            Assert.True(Call.Wait(5000), "TOWORDS(1234567890) did not return");
            Assert.Equal("One hundred  and  Twenty Three crore Fourty Five lakh Sixty Seven thousand Eight hundred  and  Ninety  Only.", Call.Result);
        }

        [Fact]
        public void RightsAndFinancialYearChecks()
        {
            Assert.True(Util.ValidateRights("ADDVIEW", "Save"));
            Assert.False(Util.ValidateRights("ADDVIEW", "Update"));
            // Rights are matched case-sensitively while the action is upper-cased, so "addview"
            // grants nothing.
            Assert.False(Util.ValidateRights("addview", "Save"));
            DateTime YearStart = new DateTime(2019, 4, 1);
            Assert.True(Util.ValidateInputDate(new DateTime(2020, 3, 31), YearStart));
            // The year end is exclusive: the start date plus one year already fails.
            Assert.False(Util.ValidateInputDate(new DateTime(2020, 4, 1), YearStart));
            Assert.False(Util.ValidateInputDate(new DateTime(2019, 3, 31), YearStart));
        }

        private class Line
        {
            public string Item { get; set; }
            public double? Qty { get; set; }
        }

        [Fact]
        public void ListToTableToJsonAndRecordset()
        {
            DataTable Table = Util.ToDataTable(new List<Line> { new Line { Item = "SOAP", Qty = 2.5 }, new Line { Item = "OIL", Qty = null } });
            // The double? property becomes a plain double column, and the null Qty is stored as
            // DBNull.
            Assert.Equal(typeof(double), Table.Columns["Qty"].DataType);

            DataTable Back = Util.JSONToDataTableWithJSONNet(Util.DataTableToJSONWithJSONNet(Table));
            Assert.Equal(2, Back.Rows.Count);
            Assert.Equal("OIL", Back.Rows[1]["Item"]);
            Assert.Equal(2.5, Convert.ToDouble(Back.Rows[0]["Qty"]));

            ADODB.Recordset Rs = Util.ConvertToRecordset(Table);
            Assert.Equal(2, Rs.RecordCount);
            // After AddNew the recordset sits on the last added record, so it is moved back to the
            // first.
            Rs.MoveFirst();
            Assert.Equal("SOAP", Rs.Fields[0].Value);
        }

        [Fact]
        public void SavedDefaultsReadBackAndMissingFileGivesNew()
        {
            string FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + "-AppDefaults.tmf");
            // A missing file yields a new empty list, not null.
            Assert.NotNull(Util.ReadJSONObjectFromFile<List<string>>(FilePath));
            Util.CreateJSONFromGenericObject(new List<string> { "CASH", "DEF" }, FilePath);
            try
            {
                Assert.Equal(new List<string> { "CASH", "DEF" }, Util.ReadJSONObjectFromFile<List<string>>(FilePath));
            }
            finally
            {
                File.Delete(FilePath);
            }
        }
    }
}
