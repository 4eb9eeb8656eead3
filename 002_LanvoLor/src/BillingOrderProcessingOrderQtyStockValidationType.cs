/*
 * Plain data models for order-quantity stock checks. ItemIdAndOrderQtyType pairs an item id with a
 * requested quantity held as a double. GetSalesOrderProcessingOrderQtyStockValidationType carries
 * a decimal order quantity beside current stock, a flag, item and ledger names, and a last
 * supplier id.
 */
namespace LanvoLor
{
    /// <summary>
    /// ItemIdAndOrderQtyType Model definition
    /// </summary>
    public class ItemIdAndOrderQtyType
    {
        public ItemIdAndOrderQtyType()
        {
        }
        public int ItemId { get; set; }
        public double OrderQuantity { get; set; }
    }

    /// <summary>
    /// GetSalesOrderProcessingOrderQtyStockValidationType Model definition
    /// </summary>
    public class GetSalesOrderProcessingOrderQtyStockValidationType
    {
        public GetSalesOrderProcessingOrderQtyStockValidationType()
        {

        }
        public int ItemId { get; set; }
        public decimal OrderQuantity { get; set; }
        public decimal CurrentStock { get; set; }
        public bool StockFlag { get; set; }
        public string ItemName { get; set; }
        public string LedgerName { get; set; }
        public int LastSupplierId { get; set; }
    }
}
