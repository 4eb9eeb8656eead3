namespace LanvoLor
{
    /// <summary>
    /// One price list line of an item (ItemPricingDlg, ItemsViewModel). The rates come priced from
    /// the database against the item's Mrp; SelRate and the discounts are edited in the dialog.
    /// </summary>
    public class PriceList
    {
        public int PriceListId { get; set; }
        public string PriceListName { get; set; }
        public double IncDcrPercent { get; set; }
        public bool IsIncr { get; set; }
        public double Mrp { get; set; }
        public double SelRate { get; set; }
        public double DiscountPercent { get; set; }
        public double DiscountAmount { get; set; }
    }
}
