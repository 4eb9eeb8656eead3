/*
 * Fetches payments from the SOAP service at the given address and returns them as a DataTable. A
 * new client is built on every call. On any exception the message is logged and the empty table
 * created at the start is returned instead, so callers cannot tell a failure from a lack of data.
 */
using FieldMaxHorizonConnector.ActivityLog;
using System;
using System.Data;

namespace FieldMaxHorizonConnector
{
    public class Payment
    {
        /// <summary>
        /// Get's the payments from HORIZON to FM
        /// </summary>
        /// <param name="customerCode">string</param>
        /// <param name="licenseCode">string</param>
        ///  <param name="webServiceURL">string</param>
        public DataTable GetPayments(string customerCode, string licenseCode, string webServiceURL)
        {
            DataTable dtPayments = new DataTable();
            try
            {
                WebServiceAddress swebSrv = new WebServiceAddress();
                swebSrv.Initialize(webServiceURL);
                dtPayments = swebSrv.FieldmaxHorizonWebservice.GetPayments(customerCode, licenseCode);
                return dtPayments;
                
            }
            catch (Exception ex)
            {
                ActivityLogWritter.LogWriter(ex.Message);
                return dtPayments;
            }
        }

    }
}
