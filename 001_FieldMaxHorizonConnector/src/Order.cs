/*
 * Fetches orders for a customer and license code from the web service at the given URL and returns
 * them as a DataTable.
 */
using FieldMaxHorizonConnector.ActivityLog;
using System;
using System.Data;
using System.Web;

namespace FieldMaxHorizonConnector
{
    public class Order
    {
        public DataTable GetOrders(string customerCode, string licenseCode, string webServiceURL)
        {
            DataTable dt = new DataTable();
            try
            {
                WebServiceAddress webServiceAddress = new WebServiceAddress();
                webServiceAddress.Initialize(webServiceURL);
                dt = webServiceAddress.FieldmaxHorizonWebservice.GetOrders(customerCode, licenseCode);
                return dt;
            }
            catch (Exception ex)
            { ActivityLogWritter.LogWriter(ex.Message); }
            // This line is reached only after an exception, which is logged. The empty table
            // created at the start is returned, so callers see no rows rather than an error.
            return dt;
        }
    }
}
