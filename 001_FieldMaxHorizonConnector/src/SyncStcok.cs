/*
 * Sends stock rows to the service. The DataTable is mapped to Stock objects, serialized to JSON
 * and passed with the customer and licence codes to the stock master method through a client built
 * for the given URL. As in the other sync classes, errors are written to the activity log and not
 * rethrown, and an empty table still results in a call that sends "[]".
 */
using FieldMaxHorizonConnector.ActivityLog;
using FieldMaxHorizonConnector.FieldMaxWebService;
using FieldMaxHorizonConnector.List;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;

namespace FieldMaxHorizonConnector
{

    /// <summary>
    /// Class to Sync the Stock data
    /// </summary>
    public class SyncStcok
    {
        /// <summary>
        /// Get's the stock from Horizon  to FM
        /// </summary>
        /// <param name="dtStock">DataTable</param>
        /// <param name="customerCode">string</param>
        /// <param name="licenseCode">string</param>
        ///  <param name="webServiceURL">string</param>

        public void GetStock(DataTable dtStock, string customerCode, string licenseCode, string webServiceURL)
        {
            try
            {
                string sjson = string.Empty;
                JavaScriptSerializer serializer = new JavaScriptSerializer();

                // The table needs the columns ThirdPartyProductCode, StoreCode, UnitName,
                // StockBalance and StockDate. A missing one throws ArgumentException before any
                // service work.
                List<Stock> stockList = GetStockList(dtStock);
                sjson = serializer.Serialize(stockList);
                WebServiceAddress swebSrv = new WebServiceAddress();
                swebSrv.Initialize(webServiceURL);
                swebSrv.FieldmaxHorizonWebservice.GetHorizonStockMaster(sjson, customerCode, licenseCode);
                
            }
            catch (Exception ex)
            {
                ActivityLogWritter.LogWriter(ex.Message);
            }
        }

        /// <summary>
        /// Maps the stock rows to the FM stock list
        /// </summary>
        /// <param name="dt">stock data</param>
        /// <returns></returns>
        private List<Stock> GetStockList(DataTable dt)
        {
            // StockQuantity is the only property filled from a column with a different name,
            // StockBalance, so the source table must use that name.
            List<Stock> sales = dt.AsEnumerable().Select(rw => new Stock()
            {
                ThirdPartyProductCode = Convert.ToString(rw["ThirdPartyProductCode"]),
                StoreCode = Convert.ToString(rw["StoreCode"]),
                UnitName = Convert.ToString(rw["UnitName"]),
                StockQuantity = Convert.ToString(rw["StockBalance"]),
                StockDate = Convert.ToString(rw["StockDate"])
            }).ToList();

            return sales;
        }
    }
}
