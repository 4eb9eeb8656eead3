/*
 * Runs the private GetStructToSqlCommand of both the import's saver and the program's SaveData on
 * one bill that sets only BillDate. It then checks the parameters each adds to a fresh SqlCommand:
 * the unset transport name and date must be DBNull, while the bill date must pass through
 * unchanged.
 */
using System;
using System.Data.SqlClient;
using System.Reflection;
using HorizonDataExchange;
using Xunit;

namespace Enterprise.Tests.Import
{
    /// <summary>
    /// A bill with no transport details reaches SaveSales with values SQL Server accepts.
    /// </summary>
    public class SaveSalesParameterTests
    {
        [Fact]
        public void Unset_strings_and_dates_go_as_DBNull_from_the_import_and_from_the_program()
        {
            DataStructs.SaveSales Bill = new DataStructs.SaveSales { BillDate = new DateTime(2019, 4, 1) };
            foreach (object Saver in new object[] { new SalesImportExport(), new LanvoLor.SaveData() })
            {
                SqlCommand Cmd = new SqlCommand();
                // Each saver adds its parameters to the command passed in, and the assertions read
                // them by name.
                Saver.GetType().GetMethod("GetStructToSqlCommand", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Saver, new object[] { Bill, Cmd });

                Assert.Equal(DBNull.Value, Cmd.Parameters["@TransporterName"].Value);
                Assert.Equal(DBNull.Value, Cmd.Parameters["@TransportDocDate"].Value);
                Assert.Equal(new DateTime(2019, 4, 1), Cmd.Parameters["@BillDate"].Value);
            }
        }
    }
}
