/*
 * Maps a product price DataTable to ProductPrice objects, serializes them to JSON and posts that
 * JSON with the customer and licence codes to the service's product price master method. The order
 * of steps and the error handling match the customer sync, but no distributor name is passed.
 * Failures are logged and swallowed, so the caller cannot tell whether the prices arrived.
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
    /// Class to Sync the ProductPrice data
    /// </summary>
    public class SyncProductPrice
    {
        /// <summary>
        /// Get's the ProductPrices from Horizon  to FM
        /// </summary>
        /// <param name="dtproductPrice">DataTable</param>
        /// <param name="customerCode">string</param>
        /// <param name="licenseCode">string</param>
        /// <param name="webServiceURL">string</param>
        public void GetProductPrices(DataTable dtproductPrice, string customerCode, string licenseCode, string webServiceURL)
        {
            try
            {
                string sjson = string.Empty;
                JavaScriptSerializer serializer = new JavaScriptSerializer();

                // A table missing any of the six expected columns throws here, before the client
                // is created.
                List<ProductPrice> productPriceList = GetProductPriceList(dtproductPrice);
                sjson = serializer.Serialize(productPriceList);
                WebServiceAddress swebSrv = new WebServiceAddress();
                swebSrv.Initialize(webServiceURL);
                swebSrv.FieldmaxHorizonWebservice.GetHorizonProductPriceMaster(sjson, customerCode, licenseCode);
            }
            catch (Exception ex)
            {
                ActivityLogWritter.LogWriter(ex.Message);
            }
        }

        /// <summary>
        /// Maps the price rows to the FM product price list
        /// </summary>
        /// <param name="dt">product price data</param>
        /// <returns></returns>
        private List<ProductPrice> GetProductPriceList(DataTable dt)
        {
            // Numeric and date cells become text in the current culture. For example, a decimal
            // Rate of 12.5 becomes "12.5" under en-US but "12,5" under a culture that uses a comma
            // for decimals, and the service receives that text unchanged.
            List<ProductPrice> productPrice = dt.AsEnumerable().Select(rw => new ProductPrice()
            {
                ThirdPartyProductCode = Convert.ToString(rw["ThirdPartyProductCode"]),
                PriceType = Convert.ToString(rw["PriceType"]),
                PriceDate = Convert.ToString(rw["PriceDate"]),
                Rate = Convert.ToString(rw["Rate"]),
                Tax = Convert.ToString(rw["Tax"]),
                UnitDescription = Convert.ToString(rw["UnitDescription"])
            }).ToList();

            return productPrice;
        }
    }
}
