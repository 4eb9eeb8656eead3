namespace FieldMaxHorizonConnector.List
{
    /// <summary>
    /// Create a List as like FM Definition[Stock]
    /// </summary>
   public  class Stock
    {
        /// <summary>
        /// All fields are strings, so quantities and dates go out exactly as the source table
        /// formats them.
        /// </summary>
        public string ThirdPartyProductCode { get; set; }
        public string StoreCode { get; set; }
        public string UnitName { get; set; }
        public string StockQuantity { get; set; }
        public string StockDate { get; set; }
    }
}
