using System;
using System.Data.SqlClient;
using System.Data;

namespace Cynevex.DataAccessHelper
{
    public class DataAccessSqlHelper
    {
        //INIT:VARIABLE DEFINATION
        private string connectionString = string.Empty;
        /// <summary>
        /// This connection is opened lazily for each command run through this instance and closed after it.
        /// </summary>
        private SqlConnection dbConnection = null;

        public string Database = string.Empty;
        public string DataSource = string.Empty;
        //END: VARIABLE DEFINATION

        //INIT: CONSTRUCTOR

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="connectionString">Connection string require to made connection with database</param>
        public DataAccessSqlHelper(string connectionString)
        {
            // The string is stored without any check. A bad connection string only fails on the
            // first Connect.
            this.connectionString = connectionString;
        }

        //END: CONSTRUCTOR

        //INIT: PRIVATE METHOD

        /// <summary>
        /// Function forconnecting to database based on given connection string.
        /// </summary>
        /// <returns>return true(connected) or false(not connected)</returns>
        private bool Connect()
        {
            bool isConnected = false;
            try
            {
                if (dbConnection != null)
                {
                    // Only Closed or Broken counts as unusable. Open, Connecting, Executing and
                    // Fetching all count as connected, so a busy connection is reused as is.
                    if (dbConnection.State == ConnectionState.Closed || dbConnection.State == ConnectionState.Broken)
                    {
                        // DisConnect skips the Close call when the state is Closed, so this only
                        // closes a Broken connection before it is replaced.
                        DisConnect();
                        dbConnection = null;  //RESET
                    }
                    else
                    {
                        isConnected = true;
                    }
                }

                //If connection is null
                if (!isConnected)
                {
                    // A new connection is built only when there was none or the old one was
                    // dropped. Database and DataSource are set only after Open succeeds, so they
                    // stay empty until the first successful connect.
                    dbConnection = new SqlConnection(this.connectionString);
                    dbConnection.Open();
                    //SET ATTRIBUTE
                    Database = dbConnection.Database;
                    DataSource = dbConnection.DataSource;
                    //RETURN
                    isConnected = true;
                }

                // This returns true or throws, so the callers' "Connect() == true" checks never
                // take the false path.
                return isConnected;
            }
            catch (SqlException sqlException)
            {
                throw sqlException;
            }
        }//END:Connect()

        //END: PRIVATE METHOD

        //INIT: METHODS

        //To Create SqlCommand Object
        public SqlCommand CreateCommand(CommandType commandType)
        {
            // The command has no text and no connection yet. The caller sets CommandText, and each
            // Execute method attaches the shared connection.
            SqlCommand command = new SqlCommand();
            command.CommandType = commandType;
            return command;
        }

        //To Add parameters To SqlCommand Object
        public void AddParameter(SqlCommand command, string paramName, string paramValue, ParameterDirection paramDirection)
        {
            // The size of an Input parameter is taken from the value's length. For example, "abc"
            // gives VarChar(3), and an empty string gives size 0. A null Input value throws before
            // the parameter is added. Other directions use size -1 so the returned value is whole.
            SqlParameter parameter = command.Parameters.Add(paramName, SqlDbType.VarChar, paramDirection == ParameterDirection.Input ? paramValue.Length : -1);
            parameter.Value = paramValue;
            parameter.Direction = paramDirection;
        }
        public void AddParameter(SqlCommand command, string paramName, int paramValue, ParameterDirection paramDirection)
        {
            SqlParameter parameter = command.Parameters.Add(paramName, SqlDbType.Int);
            parameter.Value = paramValue;
            parameter.Direction = paramDirection;
        }
        public void AddParameter(SqlCommand command, string paramName, bool paramValue, ParameterDirection paramDirection)
        {
            SqlParameter parameter = command.Parameters.Add(paramName, SqlDbType.Bit);
            parameter.Value = paramValue;
            parameter.Direction = paramDirection;
        }
        public void AddParameter(SqlCommand command, string paramName, byte paramValue, ParameterDirection paramDirection)
        {
            SqlParameter parameter = command.Parameters.Add(paramName, SqlDbType.TinyInt);
            parameter.Value = paramValue;
            parameter.Direction = paramDirection;
        }
        public void AddParameter(SqlCommand command, string paramName, DateTime paramValue, ParameterDirection paramDirection)
        {
            SqlParameter parameter = command.Parameters.Add(paramName, SqlDbType.DateTime);
            parameter.Value = paramValue;
            parameter.Direction = paramDirection;
        }
        public void AddParameter(SqlCommand command, string paramName, decimal paramValue, ParameterDirection paramDirection)
        {
            // No precision or scale is set, so SqlClient infers them from the value.
            SqlParameter parameter = command.Parameters.Add(paramName, SqlDbType.Decimal);
            parameter.Value = paramValue;
            parameter.Direction = paramDirection;
        }
        public void AddParameter(SqlCommand command, string paramName, double paramValue, ParameterDirection paramDirection)
        {
            SqlParameter parameter = command.Parameters.Add(paramName, SqlDbType.Float);
            parameter.Value = paramValue;
            parameter.Direction = paramDirection;
        }        

        /// <summary>
        /// Function is to close the connection to the datbase if it is opened    
        /// </summary>
        private void DisConnect()
        {
            // This only closes the connection. The object is kept, so Connect can see the Closed
            // state and replace it.
            if (!(dbConnection == null || dbConnection.State == ConnectionState.Closed))
            {
                dbConnection.Close();
            }
        }//END:DisConnect()

        /// <summary>
        /// Function is to execute the give command and return result in dataset        
        /// </summary>
        /// <param name="command">Command to be executed</param>
        /// <returns>return resulted data in dataset</returns>
        public DataSet ExecuteDataSet(SqlCommand command)
        {
            DataSet dataSet = new DataSet();
            try
            {
                if (Connect() == true)
                {
                    SqlDataAdapter dataAdapter = new SqlDataAdapter();
                    command.Connection = dbConnection;
                    dataAdapter.SelectCommand = command;
                    // Fill runs on the already open connection, which is closed once it is done.
                    dataAdapter.Fill(dataSet);
                }
                return dataSet;
            }
            catch (SqlException sqlException)
            {
                throw sqlException;
            }
            finally
            {
                DisConnect();
            }
        }//END:ExecuteDataSet()

        /// <summary>
        /// Function is to execute the give command and return result in sqlDatareader
        /// </summary>
        /// <param name="command">Command to be executed</param>
        /// <returns>return resulted data in sqlDataReader</returns>
        public SqlDataReader ExecuteReader(SqlCommand command)
        {
            SqlDataReader sqlDataReader = null;
            try
            {
                if (Connect() == true)
                {
                    command.Connection = dbConnection;
                    // The reader is left open on the shared connection, and this class never
                    // closes it. SqlClient allows only one open reader per connection unless MARS
                    // is enabled, so the caller must close the reader before running the next
                    // command through this helper.
                    sqlDataReader = command.ExecuteReader(CommandBehavior.CloseConnection);
                }
                return sqlDataReader;
            }
            catch (SqlException sqlException)
            {
                throw sqlException;
            }
        }//ExecuteReader


        /// <summary>
        /// This Function is used to execute non query like "update","Insert","Delete"
        /// </summary>
        /// <param name="command">command to be Executed</param>
        /// <returns>number of row updated</returns>
        public int ExecuteNonQuery(SqlCommand command)
        {
            // This stays 0 only if Connect were to report no connection. Otherwise it holds the
            // count from ExecuteNonQuery, which is -1 for statements that report no rows affected.
            int noOfRowUpdated = 0;
            try
            {
                if (Connect() == true)
                {
                    command.Connection = dbConnection;
                    noOfRowUpdated = command.ExecuteNonQuery();
                }
                return noOfRowUpdated;
            }
            catch (SqlException sqlException)
            {
                throw sqlException;
            }
            finally
            {
                DisConnect();
            }
        }//ExecuteNonQuery()


        /// <summary>
        /// This function is used to execute the sqlCommand and return value of first column in first rwo of the resultset        
        /// </summary>
        /// <param name="command">sqlCommand</param>
        /// <returns>First column of the first row in the result set</returns>
        public object ExecuteScalar(SqlCommand command)
        {
            // ExecuteScalar returns null when there are no rows and DBNull.Value when the first
            // column is NULL, so callers must handle both.
            object returnValue = null;
            try
            {
                if (Connect() == true)
                {
                    command.Connection = dbConnection;
                    returnValue = command.ExecuteScalar();
                }
                return returnValue;
            }
            catch (SqlException sqlException)
            {
                throw sqlException;
            }
            finally
            {
                DisConnect();
            }
        }//ExecuteScalar

        //END: METHODS
    }//END: CLASS DataAccessSqlHelper

}//END: NAMESPACE DataAccessHelper
