namespace LanvoLor
{
    /// <summary>
    /// One stocked batch of an item, listed in ItemBatchSelectionDialog; IsSelected marks the pick.
    /// </summary>
    public class ItemBatchWiseInfo
    {
        public bool IsSelected { get; set; }
        public int BatchId { get; set; }
        public string BatchName { get; set; } = string.Empty;
        public string ManufacturingDate { get; set; } = string.Empty;
        public string ExpiryDate { get; set; } = string.Empty;
        public double Mrp { get; set; }
        public double SellingRate { get; set; }
        public double Quantity { get; set; }
    }
}
