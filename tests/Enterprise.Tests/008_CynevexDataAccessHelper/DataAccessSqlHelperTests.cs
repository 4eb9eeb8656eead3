/*
 * Checks that a helper built for an unreachable server fails when its first command runs and that
 * Database is still empty afterwards.
 */
using System.Data;
using System.Data.SqlClient;
using Cynevex.DataAccessHelper;
using Xunit;

namespace Enterprise.Tests.DataAccessHelper
{
    public class DataAccessSqlHelperTests
    {
        [Fact]
        public void ServerThatCannotBeReachedFailsOnFirstCommand()
        {
            // Loopback port 1 with a one-second connect timeout makes the connection attempt fail
            // quickly.
            var helper = new DataAccessSqlHelper("Data Source=127.0.0.1,1;Initial Catalog=Horizon;User ID=sa;Password=x;Connect Timeout=1");
            SqlCommand command = helper.CreateCommand(CommandType.Text);
            command.CommandText = "SELECT 1";
            Assert.ThrowsAny<SqlException>(() => helper.ExecuteScalar(command));
            Assert.Equal(string.Empty, helper.Database);
        }
    }
}
