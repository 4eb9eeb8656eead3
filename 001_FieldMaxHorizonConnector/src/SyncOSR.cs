/*
 * Sends bill rows from a DataTable to the web service as JSON. GetOSR maps the rows to OSR objects
 * through GetOSRList and serializes the list with JavaScriptSerializer. It then points a
 * WebServiceAddress at the URL and sends the JSON with the customer, license and distributor
 * values. Any failure is logged and swallowed, including a missing column.
 */
using FieldMaxHorizonConnector.ActivityLog;
using FieldMaxHorizonConnector.List;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;

namespace FieldMaxHorizonConnector
{
    public class SyncOSR
    {
        public void GetOSR(DataTable osrTable, string customerCode, string licenseCode, string distribuorName, string webServiceURL)
        {
            try
            {
                string json = string.Empty;
                JavaScriptSerializer ser = new JavaScriptSerializer();
                List<OSR> osrs = GetOSRList(osrTable);
                json = ser.Serialize(osrs);

                WebServiceAddress webServiceAddress = new WebServiceAddress();
                webServiceAddress.Initialize(webServiceURL);
                webServiceAddress.FieldmaxHorizonWebservice.GetHorizonOSRMaster(json, customerCode, licenseCode, distribuorName);
            }
            catch (Exception ex)
            { ActivityLogWritter.LogWriter(ex.Message); }
        }

        private List<OSR> GetOSRList(DataTable dt)
        {
            // The table must have all six named columns, or the row indexer throws.
            // Convert.ToString turns DBNull into an empty string, and dates and amounts travel as
            // text.
            List<OSR> osrs = dt.AsEnumerable().Select(rw => new OSR
            {
                BillDate = Convert.ToString(rw["BillDate"]),
                BillNo = Convert.ToString(rw["BillNo"]),
                ThirdPartyShopCode = Convert.ToString(rw["ThirdPartyShopCode"]),
                Amount = Convert.ToString(rw["Amount"]),
                DueDate = Convert.ToString(rw["DueDate"]),
                Days = Convert.ToString(rw["Days"])
            }).ToList();

            return osrs;
        }
    }
}
