/*
 * Turns a customer DataTable into a list of Shop objects, serializes the list to JSON and sends it
 * with the customer code, licence code and distributor name to the service's shop master method at
 * the given address. The rows are mapped before the client is created, so a bad table fails before
 * any connection work starts. Every exception is logged and swallowed, and the method returns
 * nothing, so the caller gets no signal of success or failure.
 */
using FieldMaxHorizonConnector.ActivityLog;
using FieldMaxHorizonConnector.List;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Script.Serialization;

namespace FieldMaxHorizonConnector
{
    /// <summary>
    /// Class to Sync the Customers from Horizon to FM
    /// </summary>
    public class SyncCustomers
    {
        /// <summary>
        /// Get's the customers from Horizon  to FM
        /// </summary>
        /// <param name="customerTable">DataTable</param>
        /// <param name="customerCode">string</param>
        /// <param name="licenseCode">string</param>
        /// <param name="distribuorName">string</param>
        ///  <param name="webServiceURL">string</param>

        public void GetCustomers(DataTable customerTable, string customerCode, string licenseCode, string distribuorName, string webServiceURL)
        {
            try
            {
             

                string sjson = string.Empty;
                JavaScriptSerializer serializer = new JavaScriptSerializer();

                // GetShopList reads 25 named columns. If the table lacks any one of them, the row
                // indexer throws ArgumentException, the catch below logs it and nothing is sent.
                List<Shop> shopList = GetShopList(customerTable);
                // JavaScriptSerializer throws when the output exceeds its MaxJsonLength, which
                // also ends the sync through the catch block.
                sjson = serializer.Serialize(shopList);
                WebServiceAddress swebSrv = new WebServiceAddress();
                swebSrv.Initialize(webServiceURL);
                // The service's return value is discarded.
                swebSrv.FieldmaxHorizonWebservice.GetHorizonShopMaster(sjson, customerCode, licenseCode, distribuorName);
            }
            catch (Exception ex)
            {
                ActivityLogWritter.LogWriter(ex.Message);
            }
        }

        /// <summary>
        /// Maps the customer rows to the FM shop list
        /// </summary>
        /// <param name="dt">customer data</param>
        /// <returns></returns>
        private List<Shop> GetShopList(DataTable dt)
        {
            // Each DataRow becomes one Shop in table order. An empty table yields an empty list,
            // which serializes to "[]" and is still sent. Convert.ToString turns DBNull into an
            // empty string and formats other values with the current culture.
            List<Shop> sales = dt.AsEnumerable().Select(rw => new Shop()
            {
                Name = Convert.ToString(rw["Name"]),
                ShortName = Convert.ToString(rw["ShortName"]),
                Address = Convert.ToString(rw["Address"]),
                ShopType = Convert.ToString(rw["ShopType"]),
                ShopClass = Convert.ToString(rw["ShopClass"]),
                Location = Convert.ToString(rw["Location"]),
                District = Convert.ToString(rw["District"]),
                City = Convert.ToString(rw["City"]),
                State = Convert.ToString(rw["State"]),
                Country = Convert.ToString(rw["Country"]),
                Continent = Convert.ToString(rw["Continent"]),
                Distributor = Convert.ToString(rw["Distributor"]),
                CustomerGroup = Convert.ToString(rw["CustomerGroup"]),
                ContactPerson = Convert.ToString(rw["ContactPerson"]),
                ContactNo = Convert.ToString(rw["ContactNo"]),
                MobileNo = Convert.ToString(rw["MobileNo"]),
                Email = Convert.ToString(rw["Email"]),
                PINCode = Convert.ToString(rw["PINCode"]),
                TINNo = Convert.ToString(rw["TINNo"]),
                CSTNo = Convert.ToString(rw["CSTNo"]),
                ThirdPartyShopCode = Convert.ToString(rw["ThirdPartyShopCode"]),
                Route = Convert.ToString(rw["Route"]),
                Beat = Convert.ToString(rw["Beat"]),
                SalesPerson = Convert.ToString(rw["SalesPerson"]),
                PriceType = Convert.ToString(rw["PriceType"])
            }).ToList();

            return sales;
        }
    }
}
