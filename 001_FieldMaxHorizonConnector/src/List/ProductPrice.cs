namespace FieldMaxHorizonConnector.List
{
    /// <summary>
    /// Create a List as like FM Definition [ProductPrice]
    /// </summary>
    public class ProductPrice
    {
        /// <summary>
        /// Rate and Tax are strings, so numbers keep whatever culture formatting Convert.ToString
        /// applied to the source value.
        /// </summary>
        public string ThirdPartyProductCode { get; set; }
        public string PriceType { get; set; }
        public string PriceDate { get; set; }
        public string Rate { get; set; }
        public string Tax { get; set; }
        public string UnitDescription { get; set; }
    }
}
