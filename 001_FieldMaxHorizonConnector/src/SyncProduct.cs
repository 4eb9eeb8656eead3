/*
 * Sends product rows from a DataTable to the web service as a JSON array. GetProducts builds
 * Product objects through GetProductList and serializes them with JavaScriptSerializer. It then
 * initializes a WebServiceAddress with the given URL and posts the JSON with the customer and
 * license codes. Exceptions from mapping, serialization or the call are logged and not rethrown,
 * so callers cannot tell whether the sync succeeded.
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
    public class SyncProduct
    {
        public void GetProducts(DataTable productTable, string customerCode, string licenseCode, string distribuorName, string webServiceURL)
        {
            try
            {
                string json = string.Empty;
                JavaScriptSerializer ser = new JavaScriptSerializer();
                List<Product> products = GetProductList(productTable);
                json = ser.Serialize(products);

                WebServiceAddress webServiceAddress = new WebServiceAddress();
                webServiceAddress.Initialize(webServiceURL);
                webServiceAddress.FieldmaxHorizonWebservice.GetHorizonProductMaster(json, customerCode, licenseCode);
            }
            catch (Exception ex)
            { ActivityLogWritter.LogWriter(ex.Message); }
        }

        private List<Product> GetProductList(DataTable dt)
        {
            // Each of the thirteen named columns must exist, or the row indexer throws and the
            // whole sync stops. Every value is sent as a string whatever its column type, and
            // DBNull becomes an empty string. An empty table yields an empty list, which
            // serializes as [].
            List<Product> productList = dt.AsEnumerable().Select(rw => new Product
            {
                ProductCode = Convert.ToString(rw["ProductCode"]),
                ProductName = Convert.ToString(rw["ProductName"]),
                Description = Convert.ToString(rw["Description"]),
                BaseUnit = Convert.ToString(rw["BaseUnit"]),
                SalesUnit = Convert.ToString(rw["SalesUnit"]),
                OneSalesUnit = Convert.ToString(rw["OneSalesUnit"]),
                NoofBaseUnit = Convert.ToString(rw["NoofBaseUnit"]),
                ProdCategory = Convert.ToString(rw["ProdCategory"]),
                ProdClassification = Convert.ToString(rw["ProdClassification"]),
                ThirdPartyProductCode = Convert.ToString(rw["ThirdPartyProductCode"]),
                ReorderLevel = Convert.ToString(rw["ReorderLevel"]),
                TriggerLevel = Convert.ToString(rw["TriggerLevel"]),
                MinimumOrderQuantity = Convert.ToString(rw["MinimumOrderQuantity"])
            }).ToList();

            return productList;
        }
    }
}
