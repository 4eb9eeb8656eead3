/*
 * Holds one customer row as plain string properties. SyncCustomers fills each property from the
 * DataTable column of the same name, and JavaScriptSerializer writes the list as JSON keyed by
 * these property names. Renaming a property therefore changes the JSON sent to the service.
 */
namespace FieldMaxHorizonConnector.List
{
    /// <summary>
    /// Create a List as like FM Definition[Shop]
    /// </summary>
    public class Shop
    {
        /// <summary>
        /// Every property is a string, so values keep the text produced by Convert.ToString, and a
        /// DBNull cell arrives as an empty string.
        /// </summary>
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string Address { get; set; }
        public string ShopType { get; set; }
        public string ShopClass { get; set; }
        public string Location { get; set; }
        public string District { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string Continent { get; set; }
        public string Distributor { get; set; }
        public string CustomerGroup { get; set; }
        public string ContactPerson { get; set; }
        public string ContactNo { get; set; }
        public string MobileNo { get; set; }
        public string Email { get; set; }
        public string PINCode { get; set; }
        public string TINNo { get; set; }
        public string CSTNo { get; set; }
        public string ThirdPartyShopCode { get; set; }
        public string Route { get; set; }
        public string Beat { get; set; }
        public string SalesPerson { get; set; }
        public string PriceType { get; set; }
        
    }
}
