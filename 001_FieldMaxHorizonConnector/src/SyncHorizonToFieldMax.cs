using FieldMaxHorizonConnector.ActivityLog;
using System;

namespace FieldMaxHorizonConnector
{
    /// <summary>
    /// Class to Sync the Horizon data to FieldMax Actual data
    /// </summary>
    public class SyncHorizonToFieldMax
    {
        /// <summary>
        /// Moves the synced Horizon data to the FM actual data
        /// </summary>
        /// <param name="customerCode">string</param>
        /// <param name="licenseCode">string</param>
        /// <param name="distribuorName">string</param>
        ///  <param name="webServiceURL">string</param>
        public void GetSyncAllMasterData(string customerCode, string licenseCode, string distribuorName, string webServiceURL)
        {
            // This only tells the service to move the staged data into live data; it sends none
            // itself, so it belongs after the master uploads.
            try
            {
                WebServiceAddress swebSrv = new WebServiceAddress();
                swebSrv.Initialize(webServiceURL);
                swebSrv.FieldmaxHorizonWebservice.GetHorizonMoveToActual(customerCode, licenseCode, distribuorName);
            }
            catch (Exception ex)
            {
                // A failed move is only logged, and the staged data remains in place.
                ActivityLogWritter.LogWriter(ex.Message);
            }
        }

    }
}
