namespace FieldMaxHorizonConnector.List
{
    /// <summary>
    /// Create a List as like FM Definition [OSR]
    /// </summary>
    public class OSR
    {
        /// <summary>
        /// This class is not used by any of the sync classes shown.
        /// </summary>
        public string BillDate { get; set; }
        public string BillNo { get; set; }
        public string ThirdPartyShopCode { get; set; }
        public string Amount { get; set; }
        public string DueDate { get; set; }
        public string Days { get; set; }
    }
}
